/*
 * Drives the experiment and play-mode settings screens through player commands and checks the
 * state they leave behind. Each test starts the game afresh through the Experiment or PlayMode
 * helper, which clicks through the menus and returns the screen component. Later commands edit
 * ducks, priority rows or pressures. Assertions then read the screen's fields, its widgets found
 * by name, and, after Begin, the SimulationSettings singleton. Commands within one Do call run in
 * order, and each acts on whatever duck or row the one before it selected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsScreenTests
{
    /// <summary>
    /// Restarts the game and opens the experiment screen from the main menu, so each test begins
    /// with one duck in the population.
    /// </summary>
    static ExperimentSettingsScreen Experiment()
    {
        TestGame.Start();
        TestGame.Do("click Experiment", "click Start Experiment");
        return TestGame.Get<ExperimentSettingsScreen>("Experiment Settings");
    }

    static List<string> Labels(ExperimentSettingsScreen screen)
    {
        // Reads the visible label of each duck button in list order, so a test can check that
        // labels are renumbered after a removal.
        return screen.duckSelectButtons.Select(b => b.GetComponentInChildren<Text>().text).ToList();
    }

    [Fact]
    public void ThePopulationIsEditedDuckByDuck()
    {
        ExperimentSettingsScreen screen = Experiment();
        // The edits after Add Duck land on ducks[1], so adding must select the new duck. Moving
        // the slider must also rewrite the matching field's text.
        TestGame.Do("click Add Duck", "set Body Size Field 2", "set Ground Agility Slider 7", "click Huddle");
        Assert.Equal(2, screen.ducks.Count);
        DuckTraits second = screen.ducks[1];
        Assert.Equal((2, 7, true), (second.bodySize, second.agilityGround, second.huddle));
        Assert.Equal("7", TestGame.Get<InputField>("Ground Agility Field").text);

        // Selecting duck #1 loads its traits back into the editor, body size 3 and huddle off, and
        // its button must become the current selection.
        TestGame.Do("click Duck #1");
        Assert.Equal(0, screen.selectedDuck);
        Assert.Equal("3", TestGame.Get<InputField>("Body Size Field").text);
        Assert.False(TestGame.Get<Toggle>("Huddle").isOn);
        Assert.Same(Player.Find("Duck #1").GetComponent<Button>(), Selectable.currentSelected);

        // Randomizing must leave the model and the water agility slider in agreement. Default then
        // resets only the selected first duck, and the second keeps its 2 and 7.
        TestGame.Do("click Randomize Duck");
        Assert.Equal(TestGame.Get<Slider>("Water Agility Slider").value, screen.ducks[0].agilityWater);
        TestGame.Do("click Default Duck");
        Assert.Equal((3, 4, 5, false), (screen.ducks[0].bodySize, screen.ducks[0].agilityAir, screen.ducks[0].diseaseResist, screen.ducks[0].plantDigestion));
        Assert.Equal((2, 7), (second.bodySize, second.agilityGround));

        // Removing the selected first duck must leave the very same object that was the second
        // duck, checked by reference.
        TestGame.Do("click Remove Duck");
        Assert.Same(second, Assert.Single(screen.ducks));
    }

    [Fact]
    public void ATypedTraitClampsToItsSliderAndAnEmptyFieldIsIgnored()
    {
        ExperimentSettingsScreen screen = Experiment();
        // 99 is above the body size slider's top of 5, so the model, the field and the slider all
        // read 5. A lifespan of 0 is raised to 1.
        TestGame.Do("set Body Size Field 99");
        Assert.Equal(5, screen.ducks[0].bodySize);
        Assert.Equal("5", TestGame.Get<InputField>("Body Size Field").text);
        Assert.Equal(5f, TestGame.Get<Slider>("Body Size Slider").value);
        TestGame.Do("set Lifespan Field 0");
        Assert.Equal(1, screen.lifespan);

        // A set command with no value leaves the field empty, and the duck must keep its last size
        // rather than be reset.
        TestGame.Do("set Body Size Field");
        Assert.Equal(5, screen.ducks[0].bodySize);
    }

    [Fact]
    public void TheLastDuckStaysAndRemovingTheSelectedOneKeepsTheLabelsInOrder()
    {
        ExperimentSettingsScreen screen = Experiment();
        // Removing the only duck is refused, so the population never drops below one.
        TestGame.Do("click Remove Duck");
        Assert.Single(screen.ducks);

        // Builds sizes 3, 1 and 5, selects the middle duck and removes it. The third duck must
        // then be relabelled #2 and stay selected at index 1, and the remove button must move
        // under its delete anchor.
        TestGame.Do("click Add Duck", "set Body Size Field 1", "click Add Duck", "set Body Size Field 5", "click Duck #2", "click Remove Duck");
        Assert.Equal(new[] { "Duck #1", "Duck #2" }, Labels(screen));
        Assert.Equal(new[] { 3, 5 }, screen.ducks.Select(d => d.bodySize));
        Assert.Equal(1, screen.selectedDuck);
        Assert.Equal("5", TestGame.Get<InputField>("Body Size Field").text);
        Assert.Same(screen.duckSelectButtons[1].transform.Find("Button/DeleteAnchor"), screen.removeDuckBtn.transform.parent);
    }

    [Fact]
    public void APriorityRowMovesWithinTheList()
    {
        ExperimentSettingsScreen screen = Experiment();
        // Clicking a row parents the move control under it. Up on Migrate must change the duck's
        // stored order to 0,2,1,3.
        TestGame.Do("click Migrate", "click Up");
        Assert.Equal(new[] { 0, 2, 1, 3 }, screen.ducks[0].priorities);
        Assert.Same(Player.Find("Migrate").transform, screen.duckPrioritiesMoveObj.transform.parent);

        // Up on Rest and Down on Mate must leave the stored order as it was.
        TestGame.Do("click Rest", "click Up", "click Mate", "click Down");
        Assert.Equal(new[] { 0, 2, 1, 3 }, screen.ducks[0].priorities);

        // Each duck keeps its own order.
        TestGame.Do("click Add Duck", "click Mate", "click Up", "click Duck #1");
        // Going back to duck #1 must lay its rows out again by its own stored order, read here
        // from their sibling indices.
        Assert.Equal(new[] { 0, 2, 1, 3 }, screen.duckPriorities.Select(p => p.transform.GetSiblingIndex()));
        Assert.Equal(new[] { 0, 3, 1, 2 }, screen.ducks[1].priorities);
    }

    [Fact]
    public void PressuresAreSetByTextOrSliderRandomOrDefault()
    {
        ExperimentSettingsScreen screen = Experiment();
        // The pressures a fresh screen opens with.
        Assert.Equal((12, 60, 10, 0), (screen.predGround, screen.foodAir, screen.disease, screen.cold));
        // A typed 150 clamps to the cold slider's 100. A slider move must update both the model
        // and the field text.
        TestGame.Do("set Cold Field 150", "set Air Predators Slider 30");
        Assert.Equal((100, 30), (screen.cold, screen.predAir));
        Assert.Equal(100f, TestGame.Get<Slider>("Cold Slider").value);
        Assert.Equal("30", TestGame.Get<InputField>("Air Predators Field").text);

        // Typed disease moves the disease slider, not the duck's ground agility.
        TestGame.Do("set Disease Field 55");
        Assert.Equal(55, screen.disease);
        Assert.Equal(55f, TestGame.Get<Slider>("Disease Slider").value);
        // The duck's ground agility must stay at 4, so the disease field writes only to the
        // disease value.
        Assert.Equal(4, screen.ducks[0].agilityGround);

        // With the start seed of 1, randomizing must move cold off 100, and each value must be
        // written to both the slider and the model.
        TestGame.Do("click Randomize Pressures");
        Assert.NotEqual(100, screen.cold);
        Assert.Equal(TestGame.Get<Slider>("Water Food Slider").value, screen.foodWater);
        TestGame.Do("click Default Pressures");
        Assert.Equal((12, 60, 10, 0), (screen.predGround, screen.foodAir, screen.disease, screen.cold));
    }

    [Fact]
    public void BeginSimulationHandsEverySettingOn()
    {
        ExperimentSettingsScreen screen = Experiment();
        // Each value is distinct, so a field handed on to the wrong setting would show in the
        // asserts.
        TestGame.Do("click Add Duck", "set Lifespan Field 7", "set Mutation Rate Slider 20",
            "set Ground Predators Field 1", "set Water Predators Field 2", "set Air Predators Field 3", "set Ground Food Field 4",
            "set Water Food Field 5", "set Air Food Field 6", "set Disease Field 7", "set Cold Field 8",
            "set Scenario 2", "click Unlock Population", "click Average Energy", "click Mating Season");
        List<DuckTraits> ducks = screen.ducks;
        TestGame.Do("click Begin");

        SimulationSettings s = SimulationSettings.Instance;
        Assert.Equal("SimulationGame", TestGame.Scene);
        // Seed population is the duck count, 2 after one Add.
        Assert.Equal((2, 7, 20), (s.SeedPopulation, s.LifeSpan, s.MutationRate));
        Assert.Equal(ducks, s.m_seedPopTraits);
        // Begin must store an equal list, but not the screen's own list object.
        Assert.NotSame(ducks, s.m_seedPopTraits);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new[] { s.m_predatorLand, s.m_predatorWater, s.m_predatorAir, s.m_foodLand, s.m_foodWater, s.m_foodAir, s.m_disease, s.m_cold });
        Assert.Equal((2, true, true, true), (s.m_gameModeScenario, s.m_isPopulationUnlocked, s.m_isAverageEnergyOn, s.m_isMatingOn));
    }

    [Fact]
    public void MatingSeasonLocksAndUnlocksParenting()
    {
        Experiment();
        Slider parenting = TestGame.Get<Slider>("Parenting Slider");
        // After two clicks the parenting slider must be locked, and after a third it must be
        // unlocked again.
        TestGame.Do("click Mating Season", "click Mating Season");
        Assert.False(parenting.interactable);
        TestGame.Do("click Mating Season");
        Assert.True(parenting.interactable);
    }

    [Fact]
    public void TheMainMenuButtonRestartsTheIterations()
    {
        Experiment();
        // A count other than 1, so that Main Menu's reset to 1 can be seen.
        SimulationSettings.Instance.m_iterationCount = 4;
        TestGame.Do("click Main Menu");
        Assert.Equal("MainMenu", TestGame.Scene);
        Assert.Equal(1, SimulationSettings.Instance.m_iterationCount);
    }

    static PlayModeSettingsScreen PlayMode(int scenario)
    {
        TestGame.Start();
        // The scenario selector is zero-based, hence scenario minus one. The play-mode screen
        // wraps an experiment screen that holds the population.
        TestGame.Do("click Play", "set Scenario " + (scenario - 1), "click Start Play Mode");
        return TestGame.Get<PlayModeSettingsScreen>("Play Mode Settings");
    }

    [Fact]
    public void PlayModeSetsUpChosenDucksAndBegins()
    {
        PlayModeSettingsScreen screen = PlayMode(1);
        ExperimentSettingsScreen experiment = screen.experimentSettings;
        Assert.Equal("#1", screen.iterationCount.text);
        Assert.Equal(13, experiment.ducks.Count);

        // Chooses #3, #5 and #4, then returns #4, so #3 and #5 must remain in the chosen list in
        // the order they were picked.
        TestGame.Do("click Duck #3", "click Choose Duck", "click Duck #5", "click Choose Duck", "click Duck #4", "click Choose Duck", "click Return Duck");
        Transform chosen = screen.scrollviewContents.transform;
        Assert.Equal(new[] { "Duck #3", "Duck #5" }, Enumerable.Range(0, chosen.childCount).Select(i => chosen.GetChild(i).GetComponentInChildren<Text>().text));
        List<DuckTraits> ducks = experiment.ducks;
        TestGame.Do("click Begin");

        SimulationSettings s = SimulationSettings.Instance;
        Assert.Equal("SimulationGame", TestGame.Scene);
        // Only the chosen ducks seed the run, in pick order. Lifespan, mutation rate and pressures
        // come from scenario 1.
        Assert.Equal(new[] { ducks[2], ducks[4] }, s.m_seedPopTraits);
        Assert.Equal((5, 10), (s.LifeSpan, s.MutationRate));
        Assert.Equal(new[] { 20, 20, 10, 40, 30, 30, 10, 0 }, new[] { s.m_predatorLand, s.m_predatorWater, s.m_predatorAir, s.m_foodLand, s.m_foodWater, s.m_foodAir, s.m_disease, s.m_cold });
        Assert.False(s.m_isPopulationUnlocked || s.m_isMatingOn);
    }

    [Fact]
    public void EachScenarioSetsItsObjectiveAndPressures()
    {
        // Per scenario: ground, water and air predators, then ground, water and air food, then
        // disease and cold.
        int[][] pressures = { new[] { 20, 20, 10, 40, 30, 30, 10, 0 }, new[] { 20, 20, 10, 30, 40, 30, 0, 10 }, new[] { 5, 20, 20, 60, 50, 40, 5, 5 } };
        // Expected verbatim, trailing space included.
        string[] events = { "Cycle 25 - Major Catastrophe", "Cycle ?? - Epidemic Breakout", "Cycle 9 - We Duck Too Deep " };
        for (int scenario = 1; scenario <= 3; scenario++)
        {
            // Each pass restarts the game, so no scenario sees another's settings.
            PlayModeSettingsScreen screen = PlayMode(scenario);
            ExperimentSettingsScreen e = screen.experimentSettings;
            Assert.Equal(events[scenario - 1], screen.events.text);
            Assert.NotEmpty(screen.objective.text);
            Assert.Equal(pressures[scenario - 1], new[] { e.predGround, e.predWater, e.predAir, e.foodGround, e.foodWater, e.foodAir, e.disease, e.cold });
        }
    }
}
