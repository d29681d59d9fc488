/*
 * Runs a duck population from the seed ducks in SimulationSettings, each spawned as an active copy
 * of an inactive prefab somewhere inside m_spawnArea. Update adds up frame time and runs one cycle
 * per m_cycleLength. A cycle lets pregnant ducks lay, ticks each duck that is not killed, then
 * rolls the predator, disease and cold deaths. It then records the live count and ends the run
 * when no duck is left, or after 35 cycles in game mode, by showing the end graph with those
 * counts. m_liveDucks is shared by the cycle and KillDuck, so each pass loops over a snapshot from
 * ToArray and can remove ducks as it goes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the ducks of the "SimulationGame" scene cycle by cycle, ends the run, and opens the
/// details of a clicked duck.
/// </summary>
public class SimulationManager : MonoBehaviour
{
    public enum DeathCause
    {
        Natural,
        Predator,
        Disease,
        Cold
    }

    /// <summary>
    /// Update does nothing while this is false; Start sets it and the end of a run clears it, so no
    /// further cycles run.
    /// </summary>
    public bool m_isSimulating;

    /// <summary>
    /// An inactive duck; each spawned duck is a copy, activated once its data is set.
    /// </summary>
    public GameObject m_duckPrefab;
    public DuckDetails m_duckDetails;
    public Image m_duckDetailsImage;
    public EndGraphController m_endGraph;
    public float m_cycleLength = 1f;
    public Rect m_spawnArea;

    private List<DuckController> m_liveDucks = new List<DuckController>();
    /// <summary>
    /// One entry per cycle: the number of live ducks after that cycle's deaths.
    /// </summary>
    private List<int> m_liveCounts = new List<int>();
    private float m_cycleTime;
    /// <summary>
    /// Used only for names, so spawned ducks are called "Duck 1", "Duck 2" and so on, in spawn
    /// order.
    /// </summary>
    private int m_spawnCount;

    void Start()
    {
        SimulationSettings settings = SimulationSettings.Instance;
        foreach (DuckTraits traits in settings.m_seedPopTraits)
        {
            DuckController.DuckData data = new DuckController.DuckData
            {
                Lifespan = settings.LifeSpan,
                MutationRt = settings.MutationRate / 100f,
                Size = traits.bodySize,
                Agility_Land = traits.agilityGround,
                Agility_Water = traits.agilityWater,
                Agility_Air = traits.agilityAir,
                DiseaseResist = traits.diseaseResist,
                Parenting = traits.parenting,
                Huddle = traits.huddle,
                PlantDigestion = traits.plantDigestion,
                InsectDigestion = traits.insectDigestion,
                Priorities = new int[4],
                Selection = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }
            };
            // priorities[i] is the row of button i, and button i stands for action code i.
            for (int i = 0; i < traits.priorities.Length; i++)
            {
                // Inverts row-by-button into action-by-rank: priorities {2, 0, 3, 1} put action 0
                // at rank 2, 1 at 0, 2 at 3 and 3 at 1, giving Priorities {1, 3, 0, 2}; ranks not
                // covered stay 0.
                data.Priorities[traits.priorities[i]] = i;
            }
            // Every seed duck gets its own uniform random point in the spawn rectangle and starts
            // on land.
            Vector3 position = new Vector3(Random.Range(m_spawnArea.xMin, m_spawnArea.xMax), Random.Range(m_spawnArea.yMin, m_spawnArea.yMax), 0f);
            SpawnDuck(data, DuckController.Location.Land, position);
        }
        m_isSimulating = true;
    }

    void Update()
    {
        if (!m_isSimulating)
        {
            return;
        }
        m_cycleTime += Time.deltaTime;
        if (m_cycleTime >= m_cycleLength)
        {
            // Subtracting keeps the overshoot for the next cycle, and at most one cycle runs per
            // frame however long the frame is.
            m_cycleTime -= m_cycleLength;
            RunCycle();
        }
    }

    /// <summary>
    /// Pregnant ducks lay, every live duck Ticks, the pressures take their toll, and the live
    /// count is recorded.
    /// </summary>
    private void RunCycle()
    {
        SimulationSettings settings = SimulationSettings.Instance;
        // Laying runs first, so ducklings born this cycle join m_liveDucks in time for the tick
        // snapshot below.
        foreach (DuckController duck in m_liveDucks.ToArray())
        {
            if (duck.m_state == DuckController.DuckState.Pregnant)
            {
                Lay(duck);
            }
        }
        foreach (DuckController duck in m_liveDucks.ToArray())
        {
            // Ducks killed earlier but still in a snapshot are skipped.
            if (!duck.m_isKilled)
            {
                duck.Tick();
            }
        }
        foreach (DuckController duck in m_liveDucks.ToArray())
        {
            int predator = settings.m_predatorLand;
            int agility = duck.m_data.Agility_Land;
            if (duck.m_location == DuckController.Location.Water)
            {
                predator = settings.m_predatorWater;
                agility = duck.m_data.Agility_Water;
            }
            else if (duck.m_location == DuckController.Location.Air)
            {
                predator = settings.m_predatorAir;
                agility = duck.m_data.Agility_Air;
            }
            float cold = settings.m_cold / 100f * (duck.m_data.Huddle ? 0.5f : 1f);
            // The chance is predator% times (10 - agility)/10 at the duck's location: 50 predators
            // and agility 4 give 0.5 × 6/10 = 0.3; agility 10 makes it 0.
            if (Random.value < predator / 100f * (10 - agility) / 10f)
            {
                StartCoroutine(KillDuck(duck, DeathCause.Predator));
            }
            else if (Random.value < settings.m_disease / 100f * (10 - duck.m_data.DiseaseResist) / 10f)
            {
                StartCoroutine(KillDuck(duck, DeathCause.Disease));
            }
            else if (Random.value < cold)
            {
                StartCoroutine(KillDuck(duck, DeathCause.Cold));
            }
        }
        // KillDuck removes the duck before its first yield, so this count already leaves out this
        // cycle's deaths.
        m_liveCounts.Add(m_liveDucks.Count);
        // In game mode a run also ends once 35 cycles have been recorded.
        if (m_liveDucks.Count == 0 || (settings.m_isGameMode && m_liveCounts.Count >= 35))
        {
            m_isSimulating = false;
            m_endGraph.gameObject.SetActive(true);
            m_endGraph.PopulateData(m_liveCounts.ToArray());
            settings.m_iterationCount++;
            AudioManager.Instance.PlaySound(AudioManager.Sounds.End);
        }
    }

    private DuckController SpawnDuck(DuckController.DuckData data, DuckController.Location location, Vector3 position)
    {
        // The copy comes from an inactive template, so it stays inactive while its data, manager,
        // location and position are set, and is activated last.
        GameObject go = Instantiate(m_duckPrefab);
        go.name = "Duck " + (++m_spawnCount);
        DuckController duck = go.GetComponent<DuckController>();
        duck.m_data = data;
        duck.m_manager = this;
        duck.m_parentLocation = location;
        go.transform.position = position;
        m_liveDucks.Add(duck);
        go.SetActive(true);
        return duck;
    }

    /// <summary>
    /// Lays one duckling of the mother's and m_babyMate's traits, then makes the mother available
    /// again.
    /// </summary>
    private void Lay(DuckController mother)
    {
        DuckController.DuckData m = mother.m_data;
        DuckController.DuckData f = mother.m_babyMate;
        DuckController.DuckData data = new DuckController.DuckData
        {
            Lifespan = Pick(m.Lifespan, f.Lifespan),
            MutationRt = Pick(m.MutationRt, f.MutationRt),
            Size = Pick(m.Size, f.Size),
            Agility_Land = Pick(m.Agility_Land, f.Agility_Land),
            Agility_Water = Pick(m.Agility_Water, f.Agility_Water),
            Agility_Air = Pick(m.Agility_Air, f.Agility_Air),
            DiseaseResist = Pick(m.DiseaseResist, f.DiseaseResist),
            Parenting = Pick(m.Parenting, f.Parenting),
            Huddle = Pick(m.Huddle, f.Huddle),
            PlantDigestion = Pick(m.PlantDigestion, f.PlantDigestion),
            InsectDigestion = Pick(m.InsectDigestion, f.InsectDigestion),
            Priorities = Pick(m.Priorities, f.Priorities),
            Selection = Pick(m.Selection, f.Selection)
        };
        // The child's own picked rate drives its mutations; Lifespan and MutationRt are inherited
        // unchanged.
        float rate = data.MutationRt;
        data.Size = Mutate(data.Size, 1, 5, rate);
        data.Agility_Land = Mutate(data.Agility_Land, 0, 10, rate);
        data.Agility_Water = Mutate(data.Agility_Water, 0, 10, rate);
        data.Agility_Air = Mutate(data.Agility_Air, 0, 10, rate);
        data.DiseaseResist = Mutate(data.DiseaseResist, 0, 10, rate);
        data.Parenting = Mutate(data.Parenting, 0, 10, rate);
        // Each flag flips with probability rate.
        data.Huddle ^= Random.value < rate;
        data.PlantDigestion ^= Random.value < rate;
        data.InsectDigestion ^= Random.value < rate;
        // The duckling appears at the mother's location and position, and the mother then goes
        // back to Idle.
        SpawnDuck(data, mother.m_location, mother.transform.position);
        mother.ChangeState(DuckController.DuckState.Idle);
    }

    private static T Pick<T>(T mother, T father)
    {
        return Random.Range(0, 2) == 0 ? mother : father;
    }

    private static int Mutate(int value, int min, int max, float rate)
    {
        // With probability rate the value moves one step down or up; the clamp always applies, so
        // Size 5 stepping up stays 5.
        if (Random.value < rate)
        {
            value += Random.Range(0, 2) == 0 ? -1 : 1;
        }
        return Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// Started as a coroutine; the duck is gone from the scene and the live ducks before the
    /// first yield.
    /// </summary>
    public IEnumerator KillDuck(DuckController duck, DeathCause cause)
    {
        // The flag lets a snapshot still holding this duck skip its Tick.
        duck.m_isKilled = true;
        m_liveDucks.Remove(duck);
        Debug.Log(duck.name + " died: " + cause);
        duck.gameObject.SetActive(false);
        yield break;
    }

    public void OpenDuckDetails(DuckController.DuckData data, Sprite sprite)
    {
        // The panel is activated before Populate fills it, and the duck's sprite then goes on the
        // details image.
        m_duckDetails.gameObject.SetActive(true);
        m_duckDetails.Populate(data);
        m_duckDetailsImage.sprite = sprite;
    }
}
