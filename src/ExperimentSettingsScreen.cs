/*
 * Runs a settings screen where the user builds a seed population of ducks and sets the pressures
 * for a simulation run. One trait record per duck sits in a list and is edited through a single
 * shared panel of sliders, input fields and toggles. selectedDuck picks which record the panel
 * shows and writes to, and a parallel list of buttons labelled "Duck #n" maps back to list indices
 * by parsing the label. Listeners registered in Start keep each slider and its input field in
 * step, so editing either side updates the other and the backing field or selected duck.
 * BeginSimulation copies everything into the SimulationSettings instance and loads the simulation
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class ExperimentSettingsScreen : MonoBehaviour
{
    public InputField duckpopField;
    public Button removeDuckBtn;
    /// <summary>
    /// One instantiated button per entry in ducks, kept in the same order and length; entry i is
    /// labelled "Duck #(i+1)", which SelectDuck parses back to index i.
    /// </summary>
    public List<GameObject> duckSelectButtons;

    /// <summary>
    /// Index into both ducks and duckSelectButtons of the duck the trait panel shows; every trait
    /// listener reads and writes ducks at this index, so it must be valid whenever a trait control
    /// fires.
    /// </summary>
    public int selectedDuck;
    public GameObject duckSelectBtnPrefab;
    public GameObject duckSelectViewportContent;

    /// <summary>
    /// Shared move control that PrioritiesButtonPressed reparents under the pressed priority entry
    /// and ResetPriorityUI hides again.
    /// </summary>
    public GameObject duckPrioritiesMoveObj;

    /// <summary>
    /// Each of these objects is searched with GetComponentInChildren, which returns the first match
    /// in its hierarchy, so each is expected to hold one control of each kind it is queried for.
    /// </summary>
    public GameObject lifespanObj;
    public GameObject mutationRtObj;
    public GameObject bodySizeObj;
    public GameObject agilityGrdObj;
    public GameObject agilityWaterObj;
    public GameObject agilityAirObj;
    public GameObject parentingObj;
    public GameObject plantDigestObj;
    public GameObject insectDigestObj;
    public GameObject huddleObj;
    public GameObject diseaseResistObj;
    public GameObject predGroundObj;
    public GameObject predWaterObj;
    public GameObject predAirObj;
    public GameObject foodGroundObj;
    public GameObject foodWaterObj;
    public GameObject foodAirObj;
    public GameObject diseaseObj;
    public GameObject coldObj;

    /// <summary>
    /// Priority entries whose order among their siblings is the priority order; a duck stores it as
    /// priorities[i] = sibling index of entry i. AddDuck allocates four slots and PriorityMoveDown
    /// treats index 3 as the bottom, so the code expects four entries.
    /// </summary>
    public GameObject[] duckPriorities;
    /// <summary>
    /// -1 means no priority entry is selected; PriorityMoveUp and PriorityMoveDown index with it,
    /// so they need a PrioritiesButtonPressed call first.
    /// </summary>
    private int selectedDuckPriority = -1;

    public GameObject scenarioDropdown;
    public GameObject populationUnlockCheckbox;
    public GameObject matingToggle;
    public GameObject averageEnergyToggle;

    /// <summary>
    /// Seed population trait records; Start gives it one entry and RemoveDuck never lets it drop
    /// below one, which Update and the trait listeners rely on.
    /// </summary>
    public List<DuckTraits> ducks;
    /// <summary>
    /// Run-wide values mirrored from their controls by the listeners below and copied out in
    /// BeginSimulation.
    /// </summary>
    public int lifespan;
    public int mtnRate;
    public int predGround;
    public int predWater;
    public int predAir;
    public int foodGround;
    public int foodWater;
    public int foodAir;
    public int disease;
    public int cold;
    /// <summary>
    /// Scenario options start at 0 and false and change only when their handlers run.
    /// </summary>
    private int Scenario;
    private bool IsPopulationUnlocked;
    private bool IsMatingOn;
    private bool IsAveEnergyOn;

    void Start()
    {
        // int.Parse here and in AddDuck throws unless the lifespan, mutation rate and trait fields
        // already hold whole-number text when the screen starts.
        lifespan = int.Parse(lifespanObj.GetComponentInChildren<InputField>().text);
        mtnRate = int.Parse(mutationRtObj.GetComponentInChildren<InputField>().text);
        ducks = new List<DuckTraits>();
        // AddDuck runs before any listener is attached: the trait listeners index
        // ducks[selectedDuck], which would fail on the still-empty list if setting the sliders
        // inside AddDuck fired them.
        AddDuck();
        // Text listeners clamp typed values into the slider range and push them to the slider;
        // slider listeners write the value back as text, so each pair stays in step whichever side
        // the user edits.
        lifespanObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateLifespanText(); });
        mutationRtObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateMtnRtText(); });

        bodySizeObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateBodySizeText(); });
        agilityGrdObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateAgiGrdText(); });
        agilityWaterObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateAgiWaterText(); });
        agilityAirObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateAgiAirText(); });
        diseaseResistObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateDiseaseText(); });
        parentingObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateParentingText(); });

        lifespanObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateLifespanSlider(); });
        mutationRtObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateMtnRtSlider(); });

        bodySizeObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateBodySizeSlider(); });
        agilityGrdObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateAgiGrdSlider(); });
        agilityWaterObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateAgiWaterSlider(); });
        agilityAirObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateAgiAirSlider(); });
        diseaseResistObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateDiseaseResSlider(); });
        parentingObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateParentingSlider(); });

        // Passing true also searches inactive children, so these toggles are found even while
        // hidden; the same flag is used wherever these toggles are read.
        plantDigestObj.GetComponentInChildren<Toggle>(true).onValueChanged.AddListener(delegate { UpdatePlantDigestion(); });
        insectDigestObj.GetComponentInChildren<Toggle>(true).onValueChanged.AddListener(delegate { UpdateInsectDigestion(); });
        huddleObj.GetComponentInChildren<Toggle>(true).onValueChanged.AddListener(delegate { UpdateHuddle(); });

        // The starting state of these toggles is not read here, so IsPopulationUnlocked and
        // IsAveEnergyOn stay false until the user changes a toggle.
        populationUnlockCheckbox.GetComponentInChildren<Toggle>().onValueChanged.AddListener(delegate { UpdatePopulationCheckbox(); });
        averageEnergyToggle.GetComponentInChildren<Toggle>().onValueChanged.AddListener(delegate { UpdateAveEnergyToggle(); });

        predGroundObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdatePredGround(); });
        predWaterObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdatePredWater(); });
        predAirObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdatePredAir(); });
        foodGroundObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateFoodGround(); });
        foodWaterObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateFoodWater(); });
        foodAirObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateFoodAir(); });
        diseaseObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateDisease(); });
        coldObj.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate { UpdateCold(); });

        predGroundObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdatePredGroundSlider(); });
        predWaterObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdatePredWaterSlider(); });
        predAirObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdatePredAirSlider(); });
        foodGroundObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateFoodGroundSlider(); });
        foodWaterObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateFoodWaterSlider(); });
        foodAirObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateFoodAirSlider(); });
        diseaseObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateDiseaseSlider(); });
        coldObj.GetComponentInChildren<InputField>().onValueChanged.AddListener(delegate { UpdateColdSlider(); });

        // The listener is found through GetComponentInChildren, but UpdateScenario reads with
        // GetComponent, so the Dropdown has to sit on scenarioDropdown itself for both to reach
        // it.
        scenarioDropdown.GetComponentInChildren<Dropdown>().onValueChanged.AddListener(delegate { UpdateScenario(); });

        SetDefaultPressures();
        // A slider raises onValueChanged only when its value differs, so a slider already at its
        // default would not pass through UpdatePredGround and the like; these explicit reads copy
        // all eight values regardless.
        predGround = (int)predGroundObj.GetComponentInChildren<Slider>().value;
        predWater = (int)predWaterObj.GetComponentInChildren<Slider>().value;
        predAir = (int)predAirObj.GetComponentInChildren<Slider>().value;
        foodGround = (int)foodGroundObj.GetComponentInChildren<Slider>().value;
        foodWater = (int)foodWaterObj.GetComponentInChildren<Slider>().value;
        foodAir = (int)foodAirObj.GetComponentInChildren<Slider>().value;
        disease = (int)diseaseObj.GetComponentInChildren<Slider>().value;
        cold = (int)coldObj.GetComponentInChildren<Slider>().value;
    }

    public void AddDuck()
    {
        // Builds a new duck from whatever the trait panel shows, appends it and selects it. With
        // one duck present it becomes ducks[1], gets a button labelled "Duck #2", and SelectDuck
        // parses that label back to index 1.
        DuckTraits newDuck = new DuckTraits();
        newDuck.bodySize = int.Parse(bodySizeObj.GetComponentInChildren<InputField>().text);
        newDuck.agilityGround = int.Parse(agilityGrdObj.GetComponentInChildren<InputField>().text);
        newDuck.agilityWater = int.Parse(agilityWaterObj.GetComponentInChildren<InputField>().text);
        newDuck.agilityAir = int.Parse(agilityAirObj.GetComponentInChildren<InputField>().text);
        newDuck.parenting = int.Parse(parentingObj.GetComponentInChildren<InputField>().text);
        newDuck.diseaseResist = int.Parse(diseaseResistObj.GetComponentInChildren<InputField>().text);
        newDuck.insectDigestion = insectDigestObj.GetComponentInChildren<Toggle>(true).isOn;
        newDuck.plantDigestion = plantDigestObj.GetComponentInChildren<Toggle>(true).isOn;
        newDuck.huddle = huddleObj.GetComponentInChildren<Toggle>(true).isOn;
        // A fresh array per duck, so shuffling or reordering one duck's priorities never touches
        // another's; the loop below then overwrites it with the on-screen sibling order.
        newDuck.priorities = new int[] { 0, 1, 2, 3 };

        // Assigning these sliders can raise their listeners, which write into the duck at
        // selectedDuck, that is the previously selected one and not newDuck; the values come from
        // the fields that panel already shows.
        bodySizeObj.GetComponentInChildren<Slider>().value = newDuck.bodySize;
        agilityGrdObj.GetComponentInChildren<Slider>().value = newDuck.agilityGround;
        agilityWaterObj.GetComponentInChildren<Slider>().value = newDuck.agilityWater;
        agilityAirObj.GetComponentInChildren<Slider>().value = newDuck.agilityAir;
        parentingObj.GetComponentInChildren<Slider>().value = newDuck.parenting;
        diseaseResistObj.GetComponentInChildren<Slider>().value = newDuck.diseaseResist;

        // The new duck inherits the priority order currently on screen.
        for (int i = 0; i < duckPriorities.Length; i++)
        {
            newDuck.priorities[i] = duckPriorities[i].transform.GetSiblingIndex();
        }

        ducks.Add(newDuck);
        GameObject newButton = Instantiate(duckSelectBtnPrefab, duckSelectViewportContent.transform);
        // The label is built after ducks.Add, so ducks.Count already equals the new duck's 1-based
        // number that SelectDuck turns back into its index.
        newButton.GetComponentInChildren<Text>().text = "Duck #" + ducks.Count.ToString();
        // The lambda captures this button, so a click reselects the duck by reparsing its label at
        // click time.
        newButton.GetComponentInChildren<Button>().onClick.AddListener(() => SelectDuck(newButton));
        duckSelectButtons.Add(newButton);
        SelectDuck(newButton);
    }

    public void AddDuck(DuckTraits newDuck)
    {
        // Behaves as AddDuck() but fills the passed object: every trait and the priorities are
        // overwritten from the panel, so values the caller set on it beforehand are replaced.
        newDuck.bodySize = int.Parse(bodySizeObj.GetComponentInChildren<InputField>().text);
        newDuck.agilityGround = int.Parse(agilityGrdObj.GetComponentInChildren<InputField>().text);
        newDuck.agilityWater = int.Parse(agilityWaterObj.GetComponentInChildren<InputField>().text);
        newDuck.agilityAir = int.Parse(agilityAirObj.GetComponentInChildren<InputField>().text);
        newDuck.parenting = int.Parse(parentingObj.GetComponentInChildren<InputField>().text);
        newDuck.diseaseResist = int.Parse(diseaseResistObj.GetComponentInChildren<InputField>().text);
        newDuck.insectDigestion = insectDigestObj.GetComponentInChildren<Toggle>(true).isOn;
        newDuck.plantDigestion = plantDigestObj.GetComponentInChildren<Toggle>(true).isOn;
        newDuck.huddle = huddleObj.GetComponentInChildren<Toggle>(true).isOn;
        newDuck.priorities = new int[] { 0, 1, 2, 3 };

        bodySizeObj.GetComponentInChildren<Slider>().value = newDuck.bodySize;
        agilityGrdObj.GetComponentInChildren<Slider>().value = newDuck.agilityGround;
        agilityWaterObj.GetComponentInChildren<Slider>().value = newDuck.agilityWater;
        agilityAirObj.GetComponentInChildren<Slider>().value = newDuck.agilityAir;
        parentingObj.GetComponentInChildren<Slider>().value = newDuck.parenting;
        diseaseResistObj.GetComponentInChildren<Slider>().value = newDuck.diseaseResist;

        for (int i = 0; i < duckPriorities.Length; i++)
        {
            newDuck.priorities[i] = duckPriorities[i].transform.GetSiblingIndex();
        }

        ducks.Add(newDuck);
        GameObject newButton = Instantiate(duckSelectBtnPrefab, duckSelectViewportContent.transform);
        newButton.GetComponentInChildren<Text>().text = "Duck #" + ducks.Count.ToString();
        newButton.GetComponentInChildren<Button>().onClick.AddListener(() => SelectDuck(newButton));
        duckSelectButtons.Add(newButton);
        SelectDuck(newButton);
    }
    
    public void AddPopulatedDuck(DuckTraits newDuck)
    {      
        // Keeps the passed traits as given and reads nothing from the panel. SelectDuck then loads
        // them into the controls, whose listeners write the shown values back into this entry, so
        // a value outside a slider's range comes back clamped to it.
        ducks.Add(newDuck);
        GameObject newButton = Instantiate(duckSelectBtnPrefab, duckSelectViewportContent.transform);
        newButton.GetComponentInChildren<Text>().text = "Duck #" + ducks.Count.ToString();
        newButton.GetComponentInChildren<Button>().onClick.AddListener(() => SelectDuck(newButton));
        duckSelectButtons.Add(newButton);
        SelectDuck(newButton);
    }

    public void RemoveDuck()
    {
        // With one duck left the call returns at once, so ducks and duckSelectButtons never become
        // empty, which Update and the trait listeners need.
        if (ducks.Count <= 1)
        {
            return;     // Currently doesn't work with only 1 selected group. Do not allow deletion.
        }

        // Remove selected duck from our list of population duck traits, array of buttons, and duck group selection.
        ducks.RemoveAt(selectedDuck);
        // The last button is destroyed rather than the selected one: removing from ducks shifts
        // later entries down one, and the remaining buttons still read "Duck #1" to "Duck #n-1",
        // matching the new indices. With three ducks and selectedDuck 1, ducks[2] moves to index 1
        // and the "Duck #3" button goes.
        int ducksLeft = duckSelectButtons.Count;
        Destroy(duckSelectButtons[ducksLeft - 1]);
        duckSelectButtons.RemoveAt(ducksLeft - 1);
        // Clamps the selection when the removed duck was the last one, so removing index 2 of 3
        // leaves selectedDuck 1; otherwise the same index now holds the duck that followed.
        if (selectedDuck >= ducks.Count)
        {
            selectedDuck = ducks.Count - 1;
        }
        // Reloads the panel with the duck now at the selected index and moves the delete button
        // onto that duck's button.
        SelectDuck(duckSelectButtons[selectedDuck]);
    }

    void Update()
    {
        // Selecting every frame keeps the current duck's button as the EventSystem's selected
        // object, so it keeps its selected look after clicks elsewhere; this needs a non-empty
        // button list and a valid selectedDuck.
        duckSelectButtons[selectedDuck].GetComponentInChildren<Button>().Select();
    }

    public void SelectDuck(GameObject button)
    {
        // The label is the only link from a button to its duck. For "Duck #3" the '#' is at index
        // 5, the substring from 6 is "3", and selectedDuck becomes 2; labels with more digits
        // parse the same way.
        string btnnum = button.GetComponentInChildren<Text>().text;
        // select the (int)(char) after the '#', subtract 1 because arrays are 0-based    
        int num = int.Parse(btnnum.Substring(btnnum.IndexOf('#') + 1));
        // selectedDuck is set before the controls change: the slider and toggle listeners fired by
        // the assignments below write into ducks[selectedDuck], so setting it later would copy
        // this duck's traits over the previous one.
        selectedDuck = num - 1;
        DuckTraits duck = ducks[selectedDuck];

        // Slider.value clamps to the slider's range and notifies only on change; the listeners
        // then refresh the text fields and write the possibly clamped value back into this duck.
        bodySizeObj.GetComponentInChildren<Slider>().value = duck.bodySize;
        agilityGrdObj.GetComponentInChildren<Slider>().value = duck.agilityGround;
        agilityWaterObj.GetComponentInChildren<Slider>().value = duck.agilityWater;
        agilityAirObj.GetComponentInChildren<Slider>().value = duck.agilityAir;
        parentingObj.GetComponentInChildren<Slider>().value = duck.parenting;
        diseaseResistObj.GetComponentInChildren<Slider>().value = duck.diseaseResist;

        insectDigestObj.GetComponentInChildren<Toggle>(true).isOn = duck.insectDigestion;
        plantDigestObj.GetComponentInChildren<Toggle>(true).isOn = duck.plantDigestion;
        huddleObj.GetComponentInChildren<Toggle>(true).isOn = duck.huddle;

        for (int i = 0; i < duckPriorities.Length; i++)
        {
            // Places each priority entry at the sibling index this duck stored for it.
            duckPriorities[i].transform.SetSiblingIndex(duck.priorities[i]);
        }

        if (removeDuckBtn) 
        { 
            // The prefab needs a child at Button/DeleteAnchor, since Find returns null otherwise.
            // Passing false keeps local coordinates, and zeroing the position then puts the delete
            // button on the anchor.
            var deleteButton = button.transform.Find("Button/DeleteAnchor");
            removeDuckBtn.transform.SetParent(deleteButton.transform, false);
            removeDuckBtn.transform.localPosition = Vector3.zero;
        }
        // Clears any priority highlight and hides the move control, since a selected priority
        // entry belonged to the previously shown duck.
        ResetPriorityUI();
    }

    public void BeginSimulation()
    {
        // Copies the screen's state into the SimulationSettings instance, then loads the
        // simulation scene by name, which LoadScene can only find if it is in the build's scene
        // list.
        SimulationSettings settings = SimulationSettings.Instance;
        // One seed duck per trait record, which is also one per duck button.
        settings.SeedPopulation = ducks.Count;
        settings.LifeSpan = lifespan;
        settings.MutationRate = mtnRate;
        // A new list object, so later additions to or removals from ducks do not change the
        // settings' list.
        settings.m_seedPopTraits = new List<DuckTraits>(ducks.ToArray());

        //Pressures
        settings.m_predatorLand = predGround;
        settings.m_predatorWater = predWater;
        settings.m_predatorAir = predAir;
        settings.m_disease = disease;
        settings.m_foodLand = foodGround;
        settings.m_foodWater = foodWater;
        settings.m_foodAir = foodAir;
        settings.m_cold = cold;
        
        //Scenario options
        settings.m_gameModeScenario = Scenario;
        settings.m_isPopulationUnlocked = IsPopulationUnlocked;
        settings.m_isMatingOn  = IsMatingOn;
        settings.m_isAverageEnergyOn = IsAveEnergyOn;


        SceneManager.LoadScene("SimulationGame");   // ASSUMING this was loaded from the main menu.
    }

    public void MainMenu()
    {
        // Sets the iteration count to 1 before loading the main menu scene.
        SimulationSettings.Instance.m_iterationCount = 1;
        SceneManager.LoadScene("MainMenu");
    }

    void UpdateLifespanText()
    {
        // A field that holds no whole number yet, e.g. empty or a lone "-", is skipped so the user
        // can go on typing.
        if (!int.TryParse(lifespanObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // With a slider range of 1 to 10, typing "15" clamps to 10, the field is rewritten as "10"
        // and the slider moves to 10. Rewriting the text raises onValueChanged and re-enters this
        // handler, but "10" is already in range, so that pass changes nothing further.
        lifespan = int.Parse(lifespanObj.GetComponentInChildren<InputField>().text);
        Slider slider = lifespanObj.GetComponentInChildren<Slider>();
        lifespan = (int)Mathf.Clamp(lifespan, slider.minValue, slider.maxValue);    // Keep the value in range

        lifespanObj.GetComponentInChildren<InputField>().text = lifespan.ToString();
        // Moving the slider fires UpdateLifespanSlider when the value changed, which writes the
        // same number back as text.
        slider.GetComponentInChildren<Slider>().value = lifespan;
    }

    void UpdateMtnRtText()
    {
        if (!int.TryParse(mutationRtObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // Same parse, clamp and write-back as UpdateLifespanText, applied to the mutation rate.
        mtnRate = int.Parse(mutationRtObj.GetComponentInChildren<InputField>().text);
        Slider slider = mutationRtObj.GetComponentInChildren<Slider>();
        mtnRate = (int)Mathf.Clamp(mtnRate, slider.minValue, slider.maxValue);    // Keep the value in range

        mutationRtObj.GetComponentInChildren<InputField>().text = mtnRate.ToString();
        slider.GetComponentInChildren<Slider>().value = mtnRate;
    }

    void UpdateBodySizeText() // also updates the selected duck
    {
        if (!int.TryParse(bodySizeObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // Reads the selected duck, updates one trait clamped to the slider range and stores the
        // record back at the same index, so the list holds the change whether DuckTraits is copied
        // on read or shared. With a range of 1 to 5, the text "0" gives bodySize 1.
        DuckTraits duck = ducks[selectedDuck];
        duck.bodySize = int.Parse(bodySizeObj.GetComponentInChildren<InputField>().text);
        Slider slider = bodySizeObj.GetComponentInChildren<Slider>();
        duck.bodySize = (int)Mathf.Clamp(duck.bodySize, slider.minValue, slider.maxValue);  // Keep the value in range

        bodySizeObj.GetComponentInChildren<InputField>().text = duck.bodySize.ToString();
        slider.GetComponentInChildren<Slider>().value = duck.bodySize;
        ducks[selectedDuck] = duck;
    }

    void UpdateAgiGrdText() // also updates the selected duck
    {
        if (!int.TryParse(agilityGrdObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // Same pattern as UpdateBodySizeText for ground agility; empty or partial text leaves the
        // duck unchanged until it parses.
        DuckTraits duck = ducks[selectedDuck];
        duck.agilityGround = int.Parse(agilityGrdObj.GetComponentInChildren<InputField>().text);
        Slider slider = agilityGrdObj.GetComponentInChildren<Slider>();
        duck.agilityGround = (int)Mathf.Clamp(duck.agilityGround, slider.minValue, slider.maxValue);  // Keep the value in range

        agilityGrdObj.GetComponentInChildren<InputField>().text = duck.agilityGround.ToString();
        slider.GetComponentInChildren<Slider>().value = duck.agilityGround;
        ducks[selectedDuck] = duck;
    }

    void UpdateAgiWaterText() // also updates the selected duck
    {
        if (!int.TryParse(agilityWaterObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // Same pattern for water agility, writing only into the selected duck.
        DuckTraits duck = ducks[selectedDuck];
        duck.agilityWater = int.Parse(agilityWaterObj.GetComponentInChildren<InputField>().text);
        Slider slider = agilityWaterObj.GetComponentInChildren<Slider>();
        duck.agilityWater = (int)Mathf.Clamp(duck.agilityWater, slider.minValue, slider.maxValue);    // Keep the value in range

        agilityWaterObj.GetComponentInChildren<InputField>().text = duck.agilityWater.ToString();
        slider.GetComponentInChildren<Slider>().value = duck.agilityWater;
        ducks[selectedDuck] = duck;
    }

    void UpdateAgiAirText() // also updates the selected duck
    {
        if (!int.TryParse(agilityAirObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // Same pattern for air agility, writing only into the selected duck.
        DuckTraits duck = ducks[selectedDuck];
        duck.agilityAir = int.Parse(agilityAirObj.GetComponentInChildren<InputField>().text);
        Slider slider = agilityAirObj.GetComponentInChildren<Slider>();
        duck.agilityAir = (int)Mathf.Clamp(duck.agilityAir, slider.minValue, slider.maxValue);    // Keep the value in range

        agilityAirObj.GetComponentInChildren<InputField>().text = duck.agilityAir.ToString();
        slider.GetComponentInChildren<Slider>().value = duck.agilityAir;
        ducks[selectedDuck] = duck;
    }

    void UpdateDiseaseText() // also updates the selected duck
    {
        if (!int.TryParse(diseaseResistObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // Same pattern for the duck's disease resistance; the run-wide disease pressure is handled
        // separately by UpdateDiseaseSlider.
        DuckTraits duck = ducks[selectedDuck];
        duck.diseaseResist = int.Parse(diseaseResistObj.GetComponentInChildren<InputField>().text);
        Slider slider = diseaseResistObj.GetComponentInChildren<Slider>();
        duck.diseaseResist = (int)Mathf.Clamp(duck.diseaseResist, slider.minValue, slider.maxValue);    // Keep the value in range

        diseaseResistObj.GetComponentInChildren<InputField>().text = duck.diseaseResist.ToString();
        slider.GetComponentInChildren<Slider>().value = duck.diseaseResist;
        ducks[selectedDuck] = duck;
    }

    void UpdateParentingText() // also updates the selected duck
    {
        if (!int.TryParse(parentingObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // Same pattern for parenting; the slider's interactable state is set by SetMatingSeason,
        // but typed values still reach the duck through this handler.
        DuckTraits duck = ducks[selectedDuck];
        duck.parenting = int.Parse(parentingObj.GetComponentInChildren<InputField>().text);
        Slider slider = parentingObj.GetComponentInChildren<Slider>();
        duck.parenting = (int)Mathf.Clamp(duck.parenting, slider.minValue, slider.maxValue);    // Keep the value in range

        parentingObj.GetComponentInChildren<InputField>().text = duck.parenting.ToString();
        slider.GetComponentInChildren<Slider>().value = duck.parenting;
        ducks[selectedDuck] = duck;
    }

    void UpdateLifespanSlider()
    {
        // The cast truncates toward zero, so a fractional slider value such as 4.7 would be stored
        // as 4. Setting the text then re-enters UpdateLifespanText, which finds the value already
        // in range.
        lifespan = (int)lifespanObj.GetComponentInChildren<Slider>().value;
        lifespanObj.GetComponentInChildren<InputField>().text = lifespan.ToString();
    }
    void UpdateMtnRtSlider()
    {
        mtnRate = (int)mutationRtObj.GetComponentInChildren<Slider>().value;
        mutationRtObj.GetComponentInChildren<InputField>().text = mtnRate.ToString();
    }
    void UpdateBodySizeSlider() // also updates the selected duck
    {
        // Writes into the duck at selectedDuck, so that index must already point at the duck the
        // panel shows; SelectDuck and AddDuck depend on this when they move the sliders.
        DuckTraits duck = ducks[selectedDuck];
        duck.bodySize = (int)bodySizeObj.GetComponentInChildren<Slider>().value;
        bodySizeObj.GetComponentInChildren<InputField>().text = duck.bodySize.ToString();
        ducks[selectedDuck] = duck;

    }
    void UpdateAgiGrdSlider() // also updates the selected duck
    {
        DuckTraits duck = ducks[selectedDuck];
        duck.agilityGround = (int)agilityGrdObj.GetComponentInChildren<Slider>().value;
        agilityGrdObj.GetComponentInChildren<InputField>().text = duck.agilityGround.ToString();
        ducks[selectedDuck] = duck;
    }
    void UpdateAgiWaterSlider() // also updates the selected duck
    {
        DuckTraits duck = ducks[selectedDuck];
        duck.agilityWater = (int)agilityWaterObj.GetComponentInChildren<Slider>().value;
        agilityWaterObj.GetComponentInChildren<InputField>().text = duck.agilityWater.ToString();
        ducks[selectedDuck] = duck;
    }
    void UpdateAgiAirSlider() // also updates the selected duck
    {
        DuckTraits duck = ducks[selectedDuck];
        duck.agilityAir = (int)agilityAirObj.GetComponentInChildren<Slider>().value;
        agilityAirObj.GetComponentInChildren<InputField>().text = duck.agilityAir.ToString();
        ducks[selectedDuck] = duck;
    }
    void UpdateDiseaseResSlider() // also updates the selected duck
    {
        DuckTraits duck = ducks[selectedDuck];
        duck.diseaseResist = (int)diseaseResistObj.GetComponentInChildren<Slider>().value;
        diseaseResistObj.GetComponentInChildren<InputField>().text = duck.diseaseResist.ToString();
        ducks[selectedDuck] = duck;
    }
    void UpdateParentingSlider() // also updates the selected duck
    {
        DuckTraits duck = ducks[selectedDuck];
        duck.parenting = (int)parentingObj.GetComponentInChildren<Slider>().value;
        parentingObj.GetComponentInChildren<InputField>().text = duck.parenting.ToString();
        ducks[selectedDuck] = duck;
    }
    void UpdatePlantDigestion() // also updates the selected duck
    {
        // Toggle handlers store only the flag on the selected duck; these toggles have no paired
        // text field.
        DuckTraits duck = ducks[selectedDuck];
        duck.plantDigestion = plantDigestObj.GetComponentInChildren<Toggle>(true).isOn;
        ducks[selectedDuck] = duck;
    }
    void UpdateInsectDigestion() // also updates the selected duck
    {
        DuckTraits duck = ducks[selectedDuck];
        duck.insectDigestion = insectDigestObj.GetComponentInChildren<Toggle>(true).isOn;
        ducks[selectedDuck] = duck;
    }
    void UpdateHuddle() // also updates the selected duck
    {
        DuckTraits duck = ducks[selectedDuck];
        duck.huddle = huddleObj.GetComponentInChildren<Toggle>(true).isOn;
        ducks[selectedDuck] = duck;
    }

    void UpdatePredGround()
    {
        // Pressure handlers update the shared pressure fields rather than a duck, so they work the
        // same whichever duck is selected.
        predGround = (int)predGroundObj.GetComponentInChildren<Slider>().value;
        predGroundObj.GetComponentInChildren<InputField>().text = predGround.ToString();
    }

    void UpdatePredWater()
    {
        predWater = (int)predWaterObj.GetComponentInChildren<Slider>().value;
        predWaterObj.GetComponentInChildren<InputField>().text = predWater.ToString();
    }

    void UpdatePredAir()
    {
        predAir = (int)predAirObj.GetComponentInChildren<Slider>().value;
        predAirObj.GetComponentInChildren<InputField>().text = predAir.ToString();
    }

    void UpdateFoodGround()
    {
        foodGround = (int)foodGroundObj.GetComponentInChildren<Slider>().value;
        foodGroundObj.GetComponentInChildren<InputField>().text = foodGround.ToString();
    }

    void UpdateFoodWater()
    {
        foodWater = (int)foodWaterObj.GetComponentInChildren<Slider>().value;
        foodWaterObj.GetComponentInChildren<InputField>().text = foodWater.ToString();
    }

    void UpdateFoodAir()
    {
        foodAir = (int)foodAirObj.GetComponentInChildren<Slider>().value;
        foodAirObj.GetComponentInChildren<InputField>().text = foodAir.ToString();
    }

    void UpdateDisease()
    {
        disease = (int)diseaseObj.GetComponentInChildren<Slider>().value;
        diseaseObj.GetComponentInChildren<InputField>().text = disease.ToString();
    }

    void UpdateCold()
    {
        cold = (int)coldObj.GetComponentInChildren<Slider>().value;
        coldObj.GetComponentInChildren<InputField>().text = cold.ToString();
    }

    /// <summary>
    /// Text-side counterparts for the pressures. They clamp typed values to the slider's range, as
    /// the per-duck text handlers do.
    /// </summary>
    void UpdatePredGroundSlider()
    {
        if (!int.TryParse(predGroundObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        predGround = int.Parse(predGroundObj.GetComponentInChildren<InputField>().text);
        // Same clamp and write-back as the lifespan handler; setting the slider then runs
        // UpdatePredGround, which rewrites the text with the same value.
        Slider RandomizeDucksslider = predGroundObj.GetComponentInChildren<Slider>();
        predGround = (int)Mathf.Clamp(predGround, RandomizeDucksslider.minValue, RandomizeDucksslider.maxValue);    // Keep the value in range

        predGroundObj.GetComponentInChildren<InputField>().text = predGround.ToString();
        RandomizeDucksslider.GetComponentInChildren<Slider>().value = predGround;
    }

    void UpdatePredWaterSlider()
    {
        if (!int.TryParse(predWaterObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // Same pattern for water predators; out-of-range text is replaced by the nearest bound.
        predWater = int.Parse(predWaterObj.GetComponentInChildren<InputField>().text);
        Slider slider = predWaterObj.GetComponentInChildren<Slider>();
        predWater = (int)Mathf.Clamp(predWater, slider.minValue, slider.maxValue);    // Keep the value in range

        predWaterObj.GetComponentInChildren<InputField>().text = predWater.ToString();
        slider.GetComponentInChildren<Slider>().value = predWater;
    }

    void UpdatePredAirSlider()
    {
        if (!int.TryParse(predAirObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        predAir = int.Parse(predAirObj.GetComponentInChildren<InputField>().text);
        Slider slider = predAirObj.GetComponentInChildren<Slider>();
        predAir = (int)Mathf.Clamp(predAir, slider.minValue, slider.maxValue);    // Keep the value in range

        predAirObj.GetComponentInChildren<InputField>().text = predAir.ToString();
        slider.GetComponentInChildren<Slider>().value = predAir;
    }

    void UpdateFoodGroundSlider()
    {
        if (!int.TryParse(foodGroundObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        foodGround = int.Parse(foodGroundObj.GetComponentInChildren<InputField>().text);
        Slider slider = foodGroundObj.GetComponentInChildren<Slider>();
        foodGround = (int)Mathf.Clamp(foodGround, slider.minValue, slider.maxValue);    // Keep the value in range

        foodGroundObj.GetComponentInChildren<InputField>().text = foodGround.ToString();
        slider.GetComponentInChildren<Slider>().value = foodGround;
    }

    void UpdateFoodWaterSlider()
    {
        if (!int.TryParse(foodWaterObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        foodWater = int.Parse(foodWaterObj.GetComponentInChildren<InputField>().text);
        Slider slider = foodWaterObj.GetComponentInChildren<Slider>();
        foodWater = (int)Mathf.Clamp(foodWater, slider.minValue, slider.maxValue);    // Keep the value in range

        foodWaterObj.GetComponentInChildren<InputField>().text = foodWater.ToString();
        slider.GetComponentInChildren<Slider>().value = foodWater;
    }

    void UpdateFoodAirSlider()
    {
        if (!int.TryParse(foodAirObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // Same pattern for air food; once clamped, the text and slider hold the same whole number.
        foodAir = int.Parse(foodAirObj.GetComponentInChildren<InputField>().text);
        Slider slider = foodAirObj.GetComponentInChildren<Slider>();
        foodAir = (int)Mathf.Clamp(foodAir, slider.minValue, slider.maxValue);    // Keep the value in range

        foodAirObj.GetComponentInChildren<InputField>().text = foodAir.ToString();
        slider.GetComponentInChildren<Slider>().value = foodAir;
    }

    void UpdateDiseaseSlider()
    {
        if (!int.TryParse(diseaseObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        disease = int.Parse(diseaseObj.GetComponentInChildren<InputField>().text);
        Slider slider = diseaseObj.GetComponentInChildren<Slider>();
        disease = (int)Mathf.Clamp(disease, slider.minValue, slider.maxValue);    // Keep the value in range

        diseaseObj.GetComponentInChildren<InputField>().text = disease.ToString();
        slider.GetComponentInChildren<Slider>().value = disease;
    }
    
    void UpdateColdSlider()
    {
        if (!int.TryParse(coldObj.GetComponentInChildren<InputField>().text, out _)) { return; }

        // Same pattern for cold, whose random range in RandomizePressures starts at 0 rather than
        // 1.
        cold = int.Parse(coldObj.GetComponentInChildren<InputField>().text);
        Slider slider = coldObj.GetComponentInChildren<Slider>();
        cold = (int)Mathf.Clamp(cold, slider.minValue, slider.maxValue);    // Keep the value in range

        coldObj.GetComponentInChildren<InputField>().text = cold.ToString();
        slider.GetComponentInChildren<Slider>().value = cold;
    }


    // Lab page 2 - scenario options functions
    public void UpdateScenario()
    {
        // Stores the dropdown's option index; BeginSimulation passes it on as m_gameModeScenario
        // without interpreting it here.
        Scenario = scenarioDropdown.GetComponent<Dropdown>().value;
    }

    void UpdatePopulationCheckbox()
    {
        // Reads the Toggle on populationUnlockCheckbox itself, not a child, although Start
        // attached the listener through GetComponentInChildren.
        IsPopulationUnlocked = populationUnlockCheckbox.GetComponent<Toggle>().isOn;
    }

    void UpdateAveEnergyToggle()
    {
        IsAveEnergyOn = averageEnergyToggle.GetComponent<Toggle>().isOn;
    }
	
    public void RandomizeDuck()
    {
        // Random.Range with int arguments excludes the upper bound, so body size lands in 1 to 5
        // and the other traits in 0 to 10; each assignment fires the slider listener, which stores
        // the value on the selected duck and updates its text.
        bodySizeObj.GetComponentInChildren<Slider>().value = Random.Range(1, 6);
        agilityGrdObj.GetComponentInChildren<Slider>().value = Random.Range(0, 11);
        agilityWaterObj.GetComponentInChildren<Slider>().value = Random.Range(0, 11);
        agilityAirObj.GetComponentInChildren<Slider>().value = Random.Range(0, 11);
        diseaseResistObj.GetComponentInChildren<Slider>().value = Random.Range(0, 11);
        parentingObj.GetComponentInChildren<Slider>().value = Random.Range(0, 11);
        // Random.value lies between 0 and 1, so each flag comes out on about half the time; the
        // toggle listeners store it on the selected duck.
        plantDigestObj.GetComponentInChildren<Toggle>(true).isOn = (Random.value > 0.5f);
        insectDigestObj.GetComponentInChildren<Toggle>(true).isOn = (Random.value > 0.5f);
        huddleObj.GetComponentInChildren<Toggle>(true).isOn = (Random.value > 0.5f);

        DuckTraits duck = ducks[selectedDuck];
        // The array is shuffled in place; arrays are references, so the list entry sees the new
        // order without being stored back.
        Shuffle(duck.priorities);  // shuffle priorities
        for (int i = 0; i < duckPriorities.Length; i++)
        {
            duckPriorities[i].transform.SetSiblingIndex(duck.priorities[i]);
        }        
    }

    // fisher-yates shuffle
    void Shuffle(int[] array)
    {
        // Walks from the end, swapping each slot with a random slot at or before it; the int upper
        // bound is exclusive, so i + 1 lets an element stay put. For length 4, i takes 3, 2 and 1
        // with j drawn from 0-3, 0-2 and 0-1.
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int temp = array[j];
            array[j] = array[i];
            array[i] = temp;
        }
    }

    public void SetDefaultDuck()
    {
        // Drives the defaults through the sliders and toggles so their listeners update lifespan,
        // the mutation rate and the selected duck; only controls whose value changes raise a
        // listener. The duck's priorities are left as they are.
        lifespanObj.GetComponentInChildren<Slider>().value = 5;
        mutationRtObj.GetComponentInChildren<Slider>().value = 10;
        bodySizeObj.GetComponentInChildren<Slider>().value = 3;
        agilityGrdObj.GetComponentInChildren<Slider>().value = 4;
        agilityWaterObj.GetComponentInChildren<Slider>().value = 4;
        agilityAirObj.GetComponentInChildren<Slider>().value = 4;
        diseaseResistObj.GetComponentInChildren<Slider>().value = 5;
        parentingObj.GetComponentInChildren<Slider>().value = 4;
        plantDigestObj.GetComponentInChildren<Toggle>(true).isOn = false;
        insectDigestObj.GetComponentInChildren<Toggle>(true).isOn = false;
        huddleObj.GetComponentInChildren<Toggle>(true).isOn = false;		
    }

    public void RandomizePressures()
    {
        // Predators, food and disease get 1 to 100 and cold 0 to 100, since the int upper bound is
        // exclusive; the slider listeners copy each value into its field and text.
        predGroundObj.GetComponentInChildren<Slider>().value = Random.Range(1, 101);
        predWaterObj.GetComponentInChildren<Slider>().value = Random.Range(1, 101);
        predAirObj.GetComponentInChildren<Slider>().value = Random.Range(1, 101);
        foodGroundObj.GetComponentInChildren<Slider>().value = Random.Range(1, 101);
        foodWaterObj.GetComponentInChildren<Slider>().value = Random.Range(1, 101);
        foodAirObj.GetComponentInChildren<Slider>().value = Random.Range(1, 101);
        diseaseObj.GetComponentInChildren<Slider>().value = Random.Range(1, 101);
        coldObj.GetComponentInChildren<Slider>().value = Random.Range(0, 101);
    }

    public void SetDefaultPressures()
    {
        // Start calls this after registering the slider listeners, so changed values flow into the
        // pressure fields; Start reads the sliders afterwards for any that did not change.
        predGroundObj.GetComponentInChildren<Slider>().value = 12;
        predWaterObj.GetComponentInChildren<Slider>().value = 12;
        predAirObj.GetComponentInChildren<Slider>().value = 12;
        foodGroundObj.GetComponentInChildren<Slider>().value = 60;
        foodWaterObj.GetComponentInChildren<Slider>().value = 60;
        foodAirObj.GetComponentInChildren<Slider>().value = 60;
        diseaseObj.GetComponentInChildren<Slider>().value = 10;
        coldObj.GetComponentInChildren<Slider>().value = 0;
    }

    // Called when a priority button is clicked
    public void PrioritiesButtonPressed(int btn)
    {
        for (int i = 0; i < duckPriorities.Length; i++)  // reset all buttons highlights to 0
        {
            duckPriorities[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.01f); // ugly hack - don't overdraw image (causing outline to not show up) but image can't be 0, so we make it nearly transparent
        }

        duckPriorities[btn].GetComponent<Image>().color = new Color(1, 1, 1, 0.13f);  // pressed-button = highlighted button
        // Remembers which entry the move controls act on; btn indexes duckPriorities, not the
        // sibling position on screen.
        selectedDuckPriority = btn;

        // Passing false keeps the move control's local offset, so it appears at the same spot
        // inside whichever entry was pressed.
        duckPrioritiesMoveObj.transform.SetParent(duckPriorities[btn].transform, false);
        duckPrioritiesMoveObj.SetActive(true);
    }

    // Move the selected traits object down in the priorties list, corresponds to move up due to arrow directions
    public void PriorityMoveUp()
    {
        // Needs a pressed entry, because the lookup with -1 throws. Sibling index 0 is the top, so
        // nothing moves there.
        int oldIdx = duckPriorities[selectedDuckPriority].transform.GetSiblingIndex();
        if (oldIdx == 0)
        {
            return;
        }

        // SetSiblingIndex shifts the displaced neighbour down one, so two entries change position
        // and the loop records every entry. With A at 1 and B at 2, moving B gives B 1 and A 2.
        duckPriorities[selectedDuckPriority].transform.SetSiblingIndex(oldIdx - 1);

        DuckTraits duck = ducks[selectedDuck];
        for (int i = 0; i < duckPriorities.Length; i++)
        {
            // Writes into the array the list entry references, so the new order is kept without
            // storing the duck back.
            duck.priorities[i] = duckPriorities[i].transform.GetSiblingIndex();
        }
    }

    // Move the selected traits object up in the priorties list, corresponds to move down due to arrow directions
    public void PriorityMoveDown()
    {
        int oldIdx = duckPriorities[selectedDuckPriority].transform.GetSiblingIndex();
        // 3 is the bottom position with four entries; the bound is not taken from
        // duckPriorities.Length.
        if (oldIdx == 3)
        {
            return;
        }

        duckPriorities[selectedDuckPriority].transform.SetSiblingIndex(oldIdx + 1);

        DuckTraits duck = ducks[selectedDuck];

        // copy to duck object so it's saved for later
        for (int i = 0; i < duckPriorities.Length; i++)
        {
            // Records every entry because the swap also moved the entry that was below the
            // selected one.
            duck.priorities[i] = duckPriorities[i].transform.GetSiblingIndex();
        }
    }

    public void ResetPriorityUI()
    {
        for (int i = 0; i < duckPriorities.Length; i++)  // reset all buttons highlights to 0
        {
            // Same near-transparent colour that PrioritiesButtonPressed gives unpressed entries.
            duckPriorities[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.01f);
        }
        // With no entry selected, the move methods need another press before use.
        selectedDuckPriority = -1;

        duckPrioritiesMoveObj.SetActive(false);
    }


    /// <summary>
    /// Reads the mating toggle into the scenario flag. The parenting slider is interactive only
    /// while mating is on.
    /// </summary>
    public void SetMatingSeason()
    {
        // Start registers no listener for matingToggle, so IsMatingOn changes only when this
        // method is called.
        IsMatingOn = matingToggle.GetComponent<Toggle>().isOn;
        parentingObj.GetComponentInChildren<Slider>().interactable = IsMatingOn;
    }
}
