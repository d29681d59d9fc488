/*
 * Prepares a game-mode run before it starts. Start shows the iteration number, fills in the
 * objective, the event text and the environment sliders for the chosen scenario, and then seeds
 * the candidate ducks. MoveDuck and UnMoveDuck move the selected duck's button between the
 * candidate list and the chosen scroll view, and track the chosen ducks by index. BeginSim copies
 * the chosen traits and the environment values from experimentSettings into SimulationSettings,
 * then loads the simulation scene. Start must run before MoveDuck because it creates the index
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayModeSettingsScreen : MonoBehaviour
{
    public ExperimentSettingsScreen experimentSettings;
    public Text iterationCount;
    public Text objective;
    public Text events;
    public GameObject scrollviewContents;
    /// <summary>
    /// Zero-based indices into experimentSettings.ducks, kept in the order ducks were picked, and
    /// it may hold repeats.
    /// </summary>
    List<int> addedDucks;
    public List<GameObject> addedDuckButtons;

    public void AddStartingDucks()
    {
        SimulationSettings sm = SimulationSettings.Instance;
        // The first iteration gets 12 new random ducks, and later ones re-add the traits held in
        // m_seedPopTraits.
        if (sm.m_iterationCount == 1){
            for (int i = 0; i < 12; i++){
                experimentSettings.AddDuck();
                experimentSettings.RandomizeDuck();
            }
        }
        else
        {
            for (int i = 0; i < sm.m_seedPopTraits.Count; i++)
            {
                experimentSettings.AddPopulatedDuck(sm.m_seedPopTraits[i]);
            }
        }
    }

    public void MoveDuck()
    {
        var _gameObject = experimentSettings.duckSelectButtons[experimentSettings.selectedDuck];
        _gameObject.transform.SetParent(scrollviewContents.transform);
        var _textComp = _gameObject.GetComponentInChildren<Text>();
        var _tStr = _textComp.text;

        // The text after '#' is the 1-based duck number, so a label ending "#3" gives 3 - 1 = 2.
        // Without '#', IndexOf returns -1 and the whole text is parsed, and non-digits throw
        // FormatException.
        int index = int.Parse(_tStr.Substring(_tStr.IndexOf('#') + 1)) - 1;

        // Picking the same duck twice adds its index twice.
        addedDucks.Add(index);
    }

    public void UnMoveDuck()
    {
        var _gameObject = experimentSettings.duckSelectButtons[experimentSettings.selectedDuck];
        _gameObject.transform.SetParent(experimentSettings.duckSelectViewportContent.transform);
        var _textComp = _gameObject.GetComponentInChildren<Text>();
        var _tStr = _textComp.text;

        int index = int.Parse(_tStr.Substring(_tStr.IndexOf('#') + 1)) - 1;

        // Removes only the first matching index, and an index not in the list is ignored.
        addedDucks.Remove(index);
    }

    public void BeginSim()
    {
        var _simMgr = SimulationSettings.Instance;
        List<DuckTraits> list = new List<DuckTraits>();
        // Traits are collected in pick order, so the seed population follows that order.
        for(int i = 0; i < addedDucks.Count; i++)
        {
            list.Add(experimentSettings.ducks[addedDucks[i]]);
        }

        
        _simMgr.LifeSpan = experimentSettings.lifespan;
        _simMgr.MutationRate = experimentSettings.mtnRate;
        // A new list is stored, so later changes to the local list don't reach the settings.
        _simMgr.m_seedPopTraits = new List<DuckTraits>(list.ToArray());
        _simMgr.m_predatorLand = experimentSettings.predGround;
        _simMgr.m_predatorWater = experimentSettings.predWater;
        _simMgr.m_predatorAir = experimentSettings.predAir;
        _simMgr.m_disease = experimentSettings.disease;
        _simMgr.m_foodLand = experimentSettings.foodGround;
        _simMgr.m_foodWater = experimentSettings.foodWater;
        _simMgr.m_foodAir = experimentSettings.foodAir;
        _simMgr.m_cold = experimentSettings.cold;

        // Each run starts with population unlock and mating switched off.
        _simMgr.m_isPopulationUnlocked = false;
        _simMgr.m_isMatingOn = false;
        SceneManager.LoadScene("SimulationGame");
    }

    // Start is called before the first frame update
    void Start()
    {
        // Created here, so MoveDuck, UnMoveDuck and BeginSim must not run before Start.
        addedDucks = new List<int>();
        SimulationSettings sm = SimulationSettings.Instance;
        iterationCount.text = "#" + sm.m_iterationCount;

        // Scenarios 1 to 3 come from PlayModeStart's dropdown, where the first option is 1; 0 or
        // any other value leaves the texts and sliders as they are.
        switch (sm.m_gameModeScenario)
        {
            case 1:
                objective.text = "Survive a devastating event at Cycle 25, then reach at least 150 Ducks by the Cycle 35";
                events.text = "Cycle 25 - Major Catastrophe";
                // Setting each slider's value presets the scenario's environment, and Unity raises
                // onValueChanged when the value differs.
                experimentSettings.predGroundObj.GetComponentInChildren<Slider>().value = 20.0f;
                experimentSettings.predWaterObj.GetComponentInChildren<Slider>().value = 20.0f;
                experimentSettings.predAirObj.GetComponentInChildren<Slider>().value = 10.0f;
                experimentSettings.foodGroundObj.GetComponentInChildren<Slider>().value = 40.0f;
                experimentSettings.foodWaterObj.GetComponentInChildren<Slider>().value = 30.0f;
                experimentSettings.foodAirObj.GetComponentInChildren<Slider>().value = 30.0f;
                experimentSettings.diseaseObj.GetComponentInChildren<Slider>().value = 10.0f;
                experimentSettings.coldObj.GetComponentInChildren<Slider>().value = 0.0f;
                break;
            case 2:
                objective.text = "A deadly epidemic will threaten the ducks. Survive the wave of illness and reach Cycle 35";
                events.text = "Cycle ?? - Epidemic Breakout";
                experimentSettings.predGroundObj.GetComponentInChildren<Slider>().value = 20.0f;
                experimentSettings.predWaterObj.GetComponentInChildren<Slider>().value = 20.0f;
                experimentSettings.predAirObj.GetComponentInChildren<Slider>().value = 10.0f;
                experimentSettings.foodGroundObj.GetComponentInChildren<Slider>().value = 30.0f;
                experimentSettings.foodWaterObj.GetComponentInChildren<Slider>().value = 40.0f;
                experimentSettings.foodAirObj.GetComponentInChildren<Slider>().value = 30.0f;
                experimentSettings.diseaseObj.GetComponentInChildren<Slider>().value = 0.0f;
                experimentSettings.coldObj.GetComponentInChildren<Slider>().value = 10.0f;
                break;
            case 3:
                objective.text = "The ducks happen upon an idyllic setting, but danger lurks. Survive 35 cycles.";
                events.text = "Cycle 9 - We Duck Too Deep ";
                experimentSettings.predGroundObj.GetComponentInChildren<Slider>().value = 5.0f;
                experimentSettings.predWaterObj.GetComponentInChildren<Slider>().value = 20.0f;
                experimentSettings.predAirObj.GetComponentInChildren<Slider>().value = 20.0f;
                experimentSettings.foodGroundObj.GetComponentInChildren<Slider>().value = 60.0f;
                experimentSettings.foodWaterObj.GetComponentInChildren<Slider>().value = 50.0f;
                experimentSettings.foodAirObj.GetComponentInChildren<Slider>().value = 40.0f;
                experimentSettings.diseaseObj.GetComponentInChildren<Slider>().value = 5.0f;
                experimentSettings.coldObj.GetComponentInChildren<Slider>().value = 5.0f;
                break;
            default:
                break;
        }
        // Seeding comes last, after addedDucks exists and the scenario sliders are set.
        AddStartingDucks();
    }
}
