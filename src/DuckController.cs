/*
 * Drives one simulated duck: its traits, energy budget, mating, movement and location. OnEnable
 * rebuilds the duck from m_data and m_parentLocation, choosing sex, sprite colour, animator and a
 * first target. Each Tick spends the energy from CalculateExcessEnergy on up to four priorities
 * such as migrating and mating, then picks a new target, while Update moves the duck every frame
 * as long as m_manager is simulating. Ducks affect one another through m_mateAvailable, m_babyMate
 * and ChangeState, which a male calls on the female he picks. Trigger and collision callbacks
 * switch a duck between land and water or turn it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuckController : MonoBehaviour
{
    public enum Location
    {
        Land,
        Water,
        Air
    }
    public enum DuckState
    {
        Idle,
        Walking,
        Travelling,
        Pregnant,
        Dead
    }
    /// <summary>
    /// A value type, so assigning it, as FindMate does to m_babyMate, copies the fields; the
    /// Priorities and Selection arrays are references, though, and both copies share them.
    /// </summary>
    public struct DuckData
    {
        public int Lifespan;
        public float MutationRt;
        public int Size;
        public int Agility_Land;
        public int Agility_Water;
        public int Agility_Air;
        public int DiseaseResist;
        public int Parenting;
        public bool Huddle;
        public bool PlantDigestion;
        public bool InsectDigestion;

        /// <summary>
        /// Tick reads four entries: 1 holds a pregnant duck, 2 migrates and 3 mates; any other code
        /// does nothing and costs nothing.
        /// </summary>
        public int[] Priorities;
        /// <summary>
        /// Ten weights that FindMate reads at indexes 0 to 9, in this order: Lifespan, Size, the
        /// three agilities, DiseaseResist, Parenting, Huddle, PlantDigestion, InsectDigestion.
        /// </summary>
        public int[] Selection;
    }

    /// <summary>
    /// Every CalculateExcessEnergy call overwrites this from the current location, so the starting
    /// value lasts only until the first Tick.
    /// </summary>
    public float m_energyCapacity = 100;

    public AnimatorOverrideController[] SpecialDuckAnims;

    /// <summary>
    /// Energy left after upkeep but before any priority spends it.
    /// </summary>
    public float m_lastEnergy;
    public int m_life;

    //Movement
    private float m_walkdistance = 50f;
    /// <summary>
    /// Set by GetRandomTargetPoint and GoBack to a point m_walkdistance (50 units) away from the
    /// current position.
    /// </summary>
    private Vector3 m_targetPoint;

    public bool m_isMigrating = false;
    /// <summary>
    /// Read by other ducks in FindMate; the start of every Tick clears it.
    /// </summary>
    public bool m_mateAvailable = false;
    public bool m_isFemale;
    /// <summary>
    /// While this is true, Update moves along the last m_moveVec instead of walking to
    /// m_targetPoint, and Tick stops choosing new targets; entering or leaving a LandTrigger clears
    /// it.
    /// </summary>
    public bool m_isTravelling = false;
    /// <summary>
    /// The chosen male's trait data, set on the female by FindMate when she becomes pregnant.
    /// </summary>
    public DuckData m_babyMate;
    public bool m_isKilled;

    private Button m_button;

    /// <summary>
    /// Last heading from WalkToPoint, reused unchanged while travelling, so a travelling duck goes
    /// straight in the direction it last walked.
    /// </summary>
    private Vector3 m_moveVec;
    /// <summary>
    /// Location the duck starts in each time it is enabled.
    /// </summary>
    public Location m_parentLocation;
    public DuckData m_data;
    public DuckState m_state;
    public Location m_location;
    public SimulationManager m_manager;

    /// <summary>
    /// Runs every time the component is enabled, so re-enabling a duck resets its life, flags, sex
    /// and target from m_data.
    /// </summary>
    private void OnEnable()
    {
        m_state = DuckState.Idle;
        m_location = m_parentLocation;
        // Layer 8 is used for walking and swimming ducks and layer 10 for flying or travelling
        // ones; later code switches between the two.
        this.gameObject.layer = 8;

        if (m_location == Location.Air)
        {
            this.GetComponent<Animator>().SetTrigger("Fly");
            
            this.gameObject.layer = 10;
        } else if (m_location == Location.Water)
        {
            this.GetComponent<Animator>().SetTrigger("Swim");
        }
        

        m_life = m_data.Lifespan;
        m_isMigrating = false;
        m_isTravelling = false;
        m_mateAvailable = false;
        // The integer overload of Random.Range excludes its maximum, so this yields 0 or 1 with
        // even odds.
        m_isFemale = (Random.Range(0, 2) > 0) ? true : false;

        if (m_isFemale)
        {
            this.GetComponent<SpriteRenderer>().color = SimulationSettings.Instance.femaleColor;
        }
        else
        {
            this.GetComponent<SpriteRenderer>().color = SimulationSettings.Instance.maleColor;
        }

        // Each matching trait overwrites the controller, so the last match wins: Agility_Air 9
        // with Size 6 ends on SpecialDuckAnims[3]. abilityCount tallies the matches for the check
        // below.
        int abilityCount = 0;

        if(m_data.Agility_Land >= 8)
        {
            GetComponent<Animator>().runtimeAnimatorController = SpecialDuckAnims[0];
            ++abilityCount;
        }
        if (m_data.Agility_Water >= 8)
        {
            GetComponent<Animator>().runtimeAnimatorController = SpecialDuckAnims[1];
            ++abilityCount;
        }
        if (m_data.Agility_Air >= 8)
        {
            GetComponent<Animator>().runtimeAnimatorController = SpecialDuckAnims[2];
            ++abilityCount;
        }

        if(m_data.Size >= 5)
        {
            GetComponent<Animator>().runtimeAnimatorController = SpecialDuckAnims[3];
            ++abilityCount;
        }
        if (m_data.Size <= 1)
        {
            GetComponent<Animator>().runtimeAnimatorController = SpecialDuckAnims[4];
            ++abilityCount;
        }

        if(m_data.DiseaseResist >= 8)
        {
            GetComponent<Animator>().runtimeAnimatorController = SpecialDuckAnims[5];
            ++abilityCount;
        }

        if(m_data.Parenting >= 8)
        {
            GetComponent<Animator>().runtimeAnimatorController = SpecialDuckAnims[6];
            ++abilityCount;
        }

        if(m_data.InsectDigestion && m_data.PlantDigestion && m_data.Huddle)
        {
            // Index 7 needs Huddle and both diets plus at least one of the trait matches above; a
            // duck with only the three flags keeps its current animator.
            if(abilityCount >= 1)
            {
                GetComponent<Animator>().runtimeAnimatorController = SpecialDuckAnims[7];
            }
        }

        // Checks a circle of radius 10 centred 8.66 units below the duck; with no LandTrigger
        // inside it a duck that is not flying starts in water.
        Collider2D[] CheckLand = Physics2D.OverlapCircleAll(new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y- 8.66f), 10f); //test for land with an overlap circle below the starting location

        bool isLand = false;
        for(int i = 0; i < CheckLand.Length; i++)
        {
            // A single LandTrigger collider anywhere in the circle marks the start as land.
            if(CheckLand[i].tag == "LandTrigger")
            {
                isLand = true;
            }
        }
        // Flying ducks keep flying wherever they start.
        if (!isLand && m_location != Location.Air) {
            this.GetComponent<Animator>().SetTrigger("Swim");
            this.gameObject.layer = 8;
            m_location = Location.Water;
        }
        GetRandomTargetPoint();
    }

    // Use this for initialization
    void Start ()
	{

    }

    public void Tick()
    {
        //Life
        m_life--;

        // ChangeState(Dead) starts the kill coroutine but does not return, so the rest of this
        // Tick still runs for the dying duck.
        if (m_life <= 0)
        {
            ChangeState(DuckState.Dead);
        }

        //Calculate energy
        float remainingEnergy = CalculateExcessEnergy();

        m_lastEnergy = remainingEnergy;
        m_mateAvailable = false;
        //Check priorities
        for (int i = 0; i < 4; ++i)
        {
            // Energy is checked before each priority, so one that drives energy negative still
            // finishes: with 30 left, migrating costs 20, mating costs 20 to reach -10, and the
            // next priority is skipped.
            if(remainingEnergy <= 0)
            {
                remainingEnergy = 0;
                break;
            }
            
            int priority = m_data.Priorities[i];

            switch (priority)
            {
                case 1:
                    {
                        // Zeroing energy stops the loop at the next iteration, so a pregnant duck
                        // skips every later priority; a duck that is not pregnant passes through
                        // at no cost.
                        if (m_state == DuckState.Pregnant)
                        {
                            remainingEnergy = 0;
                        }
                    }
                    break;
                case 2:
                    {
                        //Migrate

                        SimulationSettings settings = SimulationSettings.Instance;

                        // Each habitat is scored as food times agility. With land food 2 and
                        // agility 5 (10) against water food 4 and agility 3 (12), a land duck
                        // starts travelling; water is tried before air.
                        int waterValue = settings.m_foodWater * m_data.Agility_Water;
                        int airValue = settings.m_foodAir * m_data.Agility_Air;
                        int landValue = settings.m_foodLand * m_data.Agility_Land;
                        if (m_location == Location.Land)
                        {
                            // m_location stays Land here and becomes Water only when the duck
                            // leaves a LandTrigger.
                            if (waterValue > landValue)
                            {
                                this.gameObject.layer = 10;
                                m_isTravelling = true;
                            }
                            else if (airValue > landValue)
                            {
                                this.GetComponent<Animator>().SetTrigger("Fly");
                                this.gameObject.layer = 10;
                                m_location = Location.Air;
                            }
                        }
                        else if (m_location == Location.Water)
                        {
                            if (landValue > waterValue)
                            {
                                this.gameObject.layer = 10;
                                m_isTravelling = true;
                            }
                            else if (airValue > waterValue)
                            {
                                this.GetComponent<Animator>().SetTrigger("Fly");
                                this.gameObject.layer = 10;
                                m_location = Location.Air;
                            }
                        }
                        else
                        {
                            // From the air, water is tried before land; the duck comes down and
                            // travels as a land duck bound for water, or a water duck bound for
                            // land, would.
                            if (waterValue > airValue)
                            {
                                this.gameObject.layer = 10;
                                m_isTravelling = true;
                                m_location = Location.Land;
                            }
                            else if (landValue > airValue)
                            {
                                this.gameObject.layer = 10;
                                m_isTravelling = true;
                                m_location = Location.Water;
                            }
                        }

                        // Charged whether or not the duck moved.
                        remainingEnergy -= 20f;
                    }
                    break;
                case 3:
                    {
                        //Mate
                        if (!m_isFemale)
                        {
                            // Only males search; females only signal through m_mateAvailable.
                            FindMate();
                        }

                        remainingEnergy -= 20f;

                        // This is set after FindMate, so a female is only open to males that Tick
                        // after her in the same step, and never while she is pregnant.
                        m_mateAvailable = m_state != DuckState.Pregnant;

                        break;
                    }
            }
        }
        switch (m_state)
        {
            case DuckState.Idle:
                {
                    
                }
                break;
            case DuckState.Walking:
                {
                    
                }
                break;
            case DuckState.Travelling:
                {
                    
                }
                break;
            case DuckState.Pregnant:
                {
                    
                }
                break;
            case DuckState.Dead:
                {
                    
                }
                break;
        }

        // Walking ducks get a fresh random target every step, so they wander rather than reach a
        // destination.
        if (!m_isTravelling)
        {
            GetRandomTargetPoint();
        }
    }

    /// <summary>
    /// Applies the entry effects of the new state, then stores it.
    /// </summary>
    public void ChangeState(DuckState state)
    {
        switch (m_state)
        {
            case DuckState.Idle:
                {

                }
                break;
            case DuckState.Walking:
                {

                }
                break;
            case DuckState.Travelling:
                {

                }
                break;
            case DuckState.Pregnant:
                {

                }
                break;
            case DuckState.Dead:
                {

                }
                break;
        }


        switch (state)
        {
            case DuckState.Idle:
                {
                    // Returning to Idle reopens mating and restores the colour for the duck's sex.
                    m_mateAvailable = true;
                    if (m_isFemale)
                    {
                        this.GetComponent<SpriteRenderer>().color = SimulationSettings.Instance.femaleColor;
                    }
                    else
                    {
                        this.GetComponent<SpriteRenderer>().color = SimulationSettings.Instance.maleColor;
                    }
                }
                break;
            case DuckState.Pregnant:
                {
                    m_mateAvailable = false;
                }
                break;
            case DuckState.Dead:
                {
                    //Kill the duck from natural causes
                    StartCoroutine(m_manager.KillDuck(this, SimulationManager.DeathCause.Natural));
                }
                break;
        }

        m_state = state;
    }

    /// <summary>
    /// Movement speed is m_walkdistance / 5, or 10 units per second, scaled by frame time; nothing
    /// moves while the manager is not simulating.
    /// </summary>
    void Update()
    {
        //Move to target point
        if (!m_manager.m_isSimulating)
        {
            return;
        }
        if (!m_isTravelling)
        {
            WalkToPoint();
        } else
        {
            Vector3 pos = this.gameObject.transform.localPosition;
            // Normalizing a zero vector gives zero, so a travelling duck that has not yet walked
            // stays put here.
            this.gameObject.transform.localPosition = pos + m_moveVec.normalized * m_walkdistance / 5 * Time.deltaTime;
        }
    }
    private void WalkToPoint()
    {
        Vector3 pos = this.gameObject.transform.localPosition;

        // Recomputed every frame from the current position, so the heading follows a changed
        // target at once.
        m_moveVec = m_targetPoint - pos;

        this.gameObject.transform.localPosition = pos + m_moveVec.normalized * m_walkdistance / 5 * Time.deltaTime;

        Vector3 scale = transform.localScale;
        // The x scale is positive when moving left and negative otherwise, including straight up
        // or down.
        if (m_moveVec.x < 0)
            scale.x = Mathf.Abs(scale.x);
        else
            scale.x = -Mathf.Abs(scale.x);

        transform.localScale = scale;
    }

    /// <summary>
    /// Turns (0, 50, 0) by a random angle about z, so the target always lies exactly 50 units away:
    /// 90 degrees gives an offset of (-50, 0, 0).
    /// </summary>
    private void GetRandomTargetPoint()
    {
        //Random Angle
        float angle = Random.Range(0.0f, 360.0f);

        Quaternion turn = Quaternion.Euler(new Vector3(0, 0, angle));

        Vector3 dir = new Vector3(0, m_walkdistance, 0);
        dir = turn * dir;

        m_targetPoint = this.transform.localPosition + dir;
    }

    /// <summary>
    /// A 180-degree turn of (0, 50, 0) gives (0, -50, 0), so turning back always aims 50 units
    /// below the current position, whatever the previous heading.
    /// </summary>
    private void GoBack()
    {
        //Normal Angle
        float angle = 180;

        Quaternion turn = Quaternion.Euler(new Vector3(0, 0, angle));

        Vector3 dir = new Vector3(0, m_walkdistance, 0);
        dir = turn * dir;

        m_targetPoint = this.transform.localPosition + dir;
    }

    /// <summary>
    /// Scans a 200-unit circle for available females, scores each one by this male's Selection
    /// weights and makes the best one pregnant.
    /// </summary>
    private void FindMate()
    {
        float detectRadius = 200f;

        Collider2D[] suitors = Physics2D.OverlapCircleAll(transform.position, detectRadius);

        float topScore = 0;
        DuckController topSuitor = null;
        Debug.Log("Suiters:" + suitors.Length);

        for (int i = 0; i < suitors.Length; ++i)
        {
            if (suitors[i].tag == "Duck")
            {
                DuckController suitor = suitors[i].GetComponent<DuckController>();

                if (suitor.m_isFemale && suitor.m_mateAvailable)
                {
                    //Sum of the traits weighted by the selection factors
                    float score =
                        m_data.Selection[0] * suitor.m_data.Lifespan +
                        m_data.Selection[1] * suitor.m_data.Size +
                        m_data.Selection[2] * suitor.m_data.Agility_Land +
                        m_data.Selection[3] * suitor.m_data.Agility_Water +
                        m_data.Selection[4] * suitor.m_data.Agility_Air +
                        m_data.Selection[5] * suitor.m_data.DiseaseResist +
                        m_data.Selection[6] * suitor.m_data.Parenting +
                        m_data.Selection[7] * (suitor.m_data.Huddle ? 1 : 0) +
                        m_data.Selection[8] * (suitor.m_data.PlantDigestion ? 1 : 0) +
                        m_data.Selection[9] * (suitor.m_data.InsectDigestion ? 1 : 0) ;

                    // topScore starts at 0 and the test is strict, so a female scoring 0 or less
                    // is never picked, and the first of several equal scorers wins.
                    if(score > topScore)
                    {
                        topScore = score;
                        topSuitor = suitors[i].GetComponent<DuckController>();
                    }
                    
                }
            }
        }

        if (topSuitor != null)
        {
            // ChangeState(Pregnant) also clears her availability, so later males in this step skip
            // her; m_babyMate receives this male's data.
            topSuitor.m_mateAvailable = false;
            topSuitor.m_babyMate = this.m_data;
            topSuitor.ChangeState(DuckState.Pregnant);
        }
    }

    /// <summary>
    /// Returns capacity plus intake minus upkeep. Example on land with agility 5, food 10, size 2,
    /// resist 3, no diet: capacity 5, intake 2.5, upkeep 4 + 3, result 0.5.
    /// </summary>
    float CalculateExcessEnergy()
    {
        SimulationSettings settings = SimulationSettings.Instance;

        float energyIn = 0f;
        switch (m_location)
        {
            case Location.Land:
                {
                    // Capacity uses only the current location's agility and food, scaled by 0.1;
                    // intake is half that agility.
                    m_energyCapacity = 0.1f * m_data.Agility_Land * settings.m_foodLand;
                    energyIn = 0.5f * m_data.Agility_Land;
                }
                break;
            case Location.Water:
                {
                    m_energyCapacity = 0.1f * m_data.Agility_Water * settings.m_foodWater;
                    energyIn = 0.5f * m_data.Agility_Water;
                }
                break;
            case Location.Air:
                {
                    m_energyCapacity = 0.1f * m_data.Agility_Air * settings.m_foodAir;
                    energyIn = 0.5f * m_data.Agility_Air;
                }
                break;
        }

        //PLANT/INSECT BONUS
        float capacityBonus = m_energyCapacity * 0.15f;

        // The bonus is 15% of the base capacity, taken before either diet adds to it, so having
        // both diets gives 30%: a base of 10 becomes 13.
        if (m_data.PlantDigestion)
        {
            m_energyCapacity += capacityBonus;
        }
        if (m_data.InsectDigestion)
        {
            m_energyCapacity += capacityBonus;
        }

        // Despite its name, this is a net value: intake minus upkeep of twice Size, plus
        // DiseaseResist, plus 5 per diet. It can be negative.
        float energyOut =
            energyIn
            - 2.0f * m_data.Size - m_data.DiseaseResist
            - ((m_data.PlantDigestion)?5:0) - ((m_data.InsectDigestion) ? 5 : 0);

        
        Debug.Log(this.gameObject.name + " intake: " + m_energyCapacity + " | output: " + energyOut);

        return m_energyCapacity + energyOut;
    }

    /// <summary>
    /// Leaving a LandTrigger turns a non-flying duck into a swimmer and ends its travel; because
    /// that clears m_isTravelling first, the last check then turns that duck back as well.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (m_location == Location.Land)
        {
            if (collision.tag == "Land")
            {
                GoBack();
            }
        }

        if(m_location != Location.Air && collision.tag == "LandTrigger")
        {
            Debug.Log("Exitting LandTrigger");
            this.GetComponent<Animator>().SetTrigger("Swim");
            m_isTravelling = false;
            this.gameObject.layer = 8;
            m_location = Location.Water;
        }

        if(!m_isTravelling && collision.tag == "LandTrigger")
        {
            GoBack();
        }
    }

    /// <summary>
    /// Hitting Land turns walking and swimming ducks back while flying ducks pass over; MapBlock
    /// turns back any duck.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (m_location == Location.Land || m_location == Location.Water)
        {
            if (collision.gameObject.tag == "Land")
            {
                GoBack();
            }
        }

        if (collision.gameObject.tag == "MapBlock")
        {
            GoBack();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Entering a LandTrigger lands any non-flying duck and ends its travel; the else branch
        // only reaches flying ducks, which turn back unless they are travelling.
        if (m_location != Location.Air && collision.tag == "LandTrigger")
        {
            this.GetComponent<Animator>().SetTrigger("Walk");
            m_isTravelling = false;
            this.gameObject.layer = 8;
            m_location = Location.Land;
            
        }
        else if (!m_isTravelling && collision.tag == "LandTrigger")
        {
            GoBack();
        }
    }

    private void OnClick()
    {
        m_manager.OpenDuckDetails(m_data, this.GetComponent<SpriteRenderer>().sprite);
        AudioManager.Instance.PlaySound(AudioManager.Sounds.Duck);
    }

    /// <summary>
    /// Unity calls this when the mouse is released over the same collider it was pressed on.
    /// </summary>
    void OnMouseUpAsButton()
    {
        OnClick();
    }
}
