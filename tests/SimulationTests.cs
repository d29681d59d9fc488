/*
 * Runs the duck simulation scene with hand-built seed populations and checks movement, breeding,
 * mutation, deaths, the end graph and the hand-over to the next iteration. Settings restarts the
 * game and fills the SimulationSettings singleton, and Run then loads the scene, which reads it.
 * Tests may change settings before Run or between frames, and later frames see the change. Time
 * advances with EngineLoop.Step for whole seconds or with wait commands. Live ducks are found as
 * active root objects that carry a DuckController.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SimulationTests
{
    /// <summary>
    /// Every agility, parenting and disease value equals value, and all three flags equal flag.
    /// Body size is clamped to 1..5, so Traits(10) has size 5 and Traits(0) has size 1. Priorities
    /// fall back to 0,1,2,3 unless exactly four are given.
    /// </summary>
    static DuckTraits Traits(int value, bool flag, params int[] priorities)
    {
        return new DuckTraits
        {
            bodySize = Mathf.Clamp(value, 1, 5), agilityGround = value, agilityWater = value, agilityAir = value,
            parenting = value, diseaseResist = value, insectDigestion = flag, plantDigestion = flag, huddle = flag,
            priorities = priorities.Length == 4 ? priorities : new[] { 0, 1, 2, 3 },
        };
    }

    /// <summary>
    /// Lifespan 50 and mutation 0 unless a test overrides them before Run.
    /// </summary>
    static SimulationSettings Settings(params DuckTraits[] seeds)
    {
        TestGame.Start();
        SimulationSettings settings = SimulationSettings.Instance;
        settings.m_seedPopTraits = new List<DuckTraits>(seeds);
        settings.LifeSpan = 50;
        settings.MutationRate = 0;
        return settings;
    }

    /// <summary>
    /// Loads the game scene; its first frame starts the run.
    /// </summary>
    static SimulationManager Run()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("SimulationGame");
        // A step of 0 runs that first frame with no simulated time passing.
        EngineLoop.Step(0f);
        return TestGame.Get<SimulationManager>("SimulationManager");
    }

    static List<DuckController> LiveDucks()
    {
        // Only active roots count, so ducks that have left play drop out of the list.
        return EngineLoop.Roots.Select(t => t.GetComponent<DuckController>()).Where(d => d != null && d.gameObject.activeSelf).ToList();
    }

    static List<Vector2> Graph(SimulationManager manager)
    {
        return Graph(manager.m_endGraph);
    }

    static List<Vector2> Graph(EndGraphController graph)
    {
        // The population series is the one named Data.
        return graph.m_graph.DataSource.Shown["Data"];
    }

    /// <summary>
    /// One migrant duck, of agility 5, size 2 and disease resistance 3, on poor land.
    /// </summary>
    static SimulationSettings Migrant()
    {
        DuckTraits traits = Traits(5, false, 1, 2, 0, 3);
        traits.bodySize = 2;
        traits.diseaseResist = 3;
        SimulationSettings settings = Settings(traits);
        // Land food of 10 lets each test make another place richer.
        settings.m_foodLand = 10;
        return settings;
    }

    /// <summary>
    /// Runs frames while the duck travels, for 30 seconds at most.
    /// </summary>
    static void Travel(DuckController duck)
    {
        // The loop stops as soon as m_isTravelling clears.
        for (int i = 0; i < 300 && duck.m_isTravelling; i++)
        {
            TestGame.Do("");
        }
    }

    [Fact]
    public void ARunFromTheExperimentScreenEndsInItsGraph()
    {
        TestGame.Start();
        // Three ducks with lifespan 3 and no predators or disease must all die of age within the
        // 20 seconds waited.
        TestGame.Do("click Experiment", "click Start Experiment", "click Add Duck", "click Add Duck", "set Lifespan Field 3",
            "set Ground Predators Field 0", "set Water Predators Field 0", "set Air Predators Field 0", "set Disease Field 0", "click Begin");
        SimulationManager manager = TestGame.Get<SimulationManager>("SimulationManager");
        List<DuckController> seeds = LiveDucks();
        Assert.Equal(3, seeds.Count);
        Assert.True(manager.m_isSimulating);

        // The console log is captured so the cause of death can be checked.
        string log = TestGame.Output("wait 20");

        Assert.False(manager.m_isSimulating);
        Assert.Empty(LiveDucks());
        Assert.All(seeds, d => Assert.True(d.m_isKilled));
        Assert.Contains("Duck 1 died: Natural", log);
        Assert.True(manager.m_endGraph.gameObject.activeSelf);
        // The series starts at 3 ducks and ends at 0, with no zero before the last point, so the
        // run must stop on the first empty count.
        List<Vector2> counts = Graph(manager);
        Assert.Equal(3f, counts[0].y);
        Assert.Equal(0f, counts.Last().y);
        Assert.DoesNotContain(0f, counts.Take(counts.Count - 1).Select(p => p.y));
        // A finished run advances the iteration from 1 to 2 and plays the End clip last.
        Assert.Equal(2, SimulationSettings.Instance.m_iterationCount);
        Assert.Equal("End", AudioManager.Instance.audiosource.playedOneShots.Last().name);

        TestGame.Do("click Back To Menu");
        Assert.Equal("MainMenu", TestGame.Scene);
    }

    [Fact]
    public void ClickingADuckShowsItsDetails()
    {
        // With all three flags on, the details must show lifespan 50, air agility 7, 0% mutation,
        // parenting 7 and a white huddle image.
        Settings(Traits(7, true));
        Run();
        TestGame.Do("click Duck 1");
        DuckDetails details = TestGame.Get<DuckDetails>("Duck Details");
        Assert.Equal(("50", "7", "0%"), (details.m_life.text, details.m_agiair.text, details.m_mtnrt.text));
        Assert.Equal(7f, details.m_parentingSlider.value);
        Assert.Equal(new Color(1f, 1f, 1f), details.m_huddleImage.color);
        Assert.Equal("Duck", TestGame.Get<Image>("Duck Image").sprite.name);
        Assert.Equal("Duck", AudioManager.Instance.audiosource.playedOneShots.Last().name);

        TestGame.Do("click Close");
        Assert.False(details.gameObject.activeSelf);
    }

    [Fact]
    public void TheEndGraphShowsItsSeriesAndLeadsToTheNextIteration()
    {
        SimulationSettings settings = Settings(Traits(0, false), Traits(3, true));
        // With lifespan 1 the run is over within the second waited, and the graph holds the single
        // point 0.
        settings.LifeSpan = 1;
        Run();
        // After DestroyMe and one more second, the splash must be gone.
        GameObject.Find("Splash").SendMessage("DestroyMe");
        TestGame.Do("wait 1");
        Assert.False(GameObject.Find("Splash"));
        EndGraphController graph = TestGame.Get<EndGraphController>("End Graph");
        Assert.Equal(new[] { 0f }, Graph(graph).Select(p => p.y));

        // MultipleGraph fills the three series with 3, 1 and 0 points. PopulateData then refills
        // the first series and empties the other two.
        graph.MultipleGraph(new[] { 1, 2, 3 }, new[] { 4 }, new int[0]);
        Assert.Equal(new[] { 3, 1, 0 }, new[] { "Data", "Data2", "Data3" }.Select(c => graph.m_graph.DataSource.Shown[c].Count));
        graph.PopulateData(new[] { 5, 6 });
        Assert.Equal(new[] { 2, 0, 0 }, new[] { "Data", "Data2", "Data3" }.Select(c => graph.m_graph.DataSource.Shown[c].Count));
        Assert.Contains("Select Graph: 2", TestGame.Output("set Graph Selector 2"));

        // The next iteration rebuilds the carried-over ducks.
        TestGame.Do("click Next Iteration");
        PlayModeSettingsScreen screen = TestGame.Get<PlayModeSettingsScreen>("Play Mode Settings");
        Assert.Equal("#2", screen.iterationCount.text);
        // The first duck on the rebuilt screen is not one of the seeds. The two carried-over ducks
        // follow it, numbered on from #2.
        Assert.Equal(settings.m_seedPopTraits, screen.experimentSettings.ducks.Skip(1));
        Assert.Equal("Duck #3", screen.experimentSettings.duckSelectButtons[2].GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void ADuckWalksSpendsEnergyAndMigratesToRicherWater()
    {
        SimulationSettings settings = Migrant();
        // Water food 100 against land food 10 makes the water richer.
        settings.m_foodWater = 100;
        Run();
        DuckController duck = LiveDucks()[0];
        Vector3 start = duck.transform.position;
        Assert.Equal(DuckController.Location.Land, duck.m_location);

        TestGame.Do("wait 1");
        Assert.NotEqual(start, duck.transform.position);
        // After one second the last energy cost reads 0.5 to three places, and the travelling duck
        // sits on layer 10.
        Assert.Equal(0.5f, duck.m_lastEnergy, 3);
        Assert.True(duck.m_isTravelling);
        Assert.Equal(10, duck.gameObject.layer);

        // It travels straight on until it leaves the land.
        Travel(duck);
        Assert.Equal(DuckController.Location.Water, duck.m_location);
        Assert.False(duck.m_isTravelling);
        Assert.Equal("Swim", duck.GetComponent<Animator>().lastTrigger);
    }

    [Fact]
    public void AFlyingDuckComesDownOnRicherWater()
    {
        SimulationSettings settings = Migrant();
        // Air food 50 beats land food 10, so the duck takes off first. Raising water food to 100
        // mid-run must then bring it down onto water.
        settings.m_foodAir = 50;
        Run();
        DuckController duck = LiveDucks()[0];
        TestGame.Do("wait 1");
        Assert.Equal(DuckController.Location.Air, duck.m_location);

        settings.m_foodWater = 100;
        TestGame.Do("wait 1");
        Assert.True(duck.m_isTravelling);
        Travel(duck);
        Assert.False(duck.m_isTravelling);
        Assert.Equal(DuckController.Location.Water, duck.m_location);
    }

    [Fact]
    public void SeedPrioritiesBecomeActionCodesByRow()
    {
        // The codes are the inverse of the editor order. Since 0 sits at index 1 of 2,0,3,1, code
        // 1 comes first, and the full result is 1,3,0,2.
        Settings(Traits(5, false, 2, 0, 3, 1));
        Run();
        Assert.Equal(new[] { 1, 3, 0, 2 }, LiveDucks()[0].m_data.Priorities);
    }

    [Fact]
    public void APregnantDuckLaysADucklingOfItsTwoParentsAndIsIdleAgain()
    {
        // The father made below differs from the mother's tens and her lifespan of 50 in every
        // trait, so each duckling trait shows which parent gave it.
        Settings(Traits(10, true, 0, 3, 1, 2));
        Run();
        DuckController mother = LiveDucks()[0];
        DuckController.DuckData m = mother.m_data;
        DuckController.DuckData f = m;
        f.Lifespan = 20;
        f.Size = 1;
        f.Agility_Land = f.Agility_Water = f.Agility_Air = f.DiseaseResist = f.Parenting = 0;
        f.Huddle = f.PlantDigestion = f.InsectDigestion = false;
        f.Priorities = new[] { 3, 2, 1, 0 };
        mother.m_babyMate = f;
        mother.ChangeState(DuckController.DuckState.Pregnant);

        // Within one second the mother must lay and return to Idle.
        EngineLoop.Step(1f);

        DuckController duckling = Assert.Single(LiveDucks(), x => x != mother);
        DuckController.DuckData d = duckling.m_data;
        Assert.Equal(DuckController.DuckState.Idle, mother.m_state);
        // Each trait comes whole from one parent, and the duckling is laid where the mother stands.
        foreach ((int child, int mothers, int fathers) in new[] { (d.Lifespan, m.Lifespan, f.Lifespan), (d.Size, m.Size, f.Size),
            (d.Agility_Land, m.Agility_Land, f.Agility_Land), (d.Agility_Water, m.Agility_Water, f.Agility_Water),
            (d.Agility_Air, m.Agility_Air, f.Agility_Air), (d.DiseaseResist, m.DiseaseResist, f.DiseaseResist), (d.Parenting, m.Parenting, f.Parenting) })
        {
            Assert.Contains(child, new[] { mothers, fathers });
        }
        Assert.Contains(d.Priorities, new[] { m.Priorities, f.Priorities });
        Assert.InRange((duckling.transform.position - mother.transform.position).magnitude, 0f, 20.01f);
    }

    [Fact]
    public void MutationStaysWithinTheEditorsRanges()
    {
        // Both parents are identical and mutation is 100. Each number may move only one step and
        // never leaves the range: size 1 may reach 2, and agility 10 may drop to 9. Every flag
        // must end up false.
        foreach (int edge in new[] { 0, 10 })
        {
            SimulationSettings settings = Settings(Traits(edge, true, 0, 3, 1, 2));
            settings.MutationRate = 100;
            Run();
            DuckController mother = LiveDucks()[0];
            mother.m_data.Parenting = 10;
            mother.m_babyMate = mother.m_data;
            mother.ChangeState(DuckController.DuckState.Pregnant);

            EngineLoop.Step(1f);

            // Exactly one duckling is laid.
            Assert.Equal(2, LiveDucks().Count);
            foreach (DuckController duckling in LiveDucks().Where(d => d != mother))
            {
                DuckController.DuckData data = duckling.m_data;
                Assert.InRange(data.Size, edge == 0 ? 1 : 4, edge == 0 ? 2 : 5);
                foreach (int trait in new[] { data.Agility_Land, data.Agility_Water, data.Agility_Air, data.DiseaseResist })
                {
                    Assert.InRange(trait, edge == 0 ? 0 : 9, edge == 0 ? 1 : 10);
                }
                Assert.False(data.Huddle || data.PlantDigestion || data.InsectDigestion);
            }
        }
    }

    [Fact]
    public void APressureKillsADuckWithoutTheTraitAndSparesOneWithIt()
    {
        // With one pressure at 100 and the others at 0, the all-zero duck must die within a
        // second. The all-ten duck with every flag must survive predators and disease, but cold
        // may still kill it.
        foreach (string pressure in new[] { "predator", "disease", "cold" })
        {
            SimulationSettings settings = Settings(Traits(0, false), Traits(10, true));
            settings.m_predatorLand = pressure == "predator" ? 100 : 0;
            settings.m_disease = pressure == "disease" ? 100 : 0;
            settings.m_cold = pressure == "cold" ? 100 : 0;
            Run();
            DuckController weak = LiveDucks()[0];
            DuckController strong = LiveDucks()[1];

            EngineLoop.Step(1f);

            Assert.True(weak.m_isKilled, pressure);
            if (pressure != "cold")
            {
                Assert.False(strong.m_isKilled, pressure);
            }
        }

        // Huddling halves the cold's toll.
        SimulationSettings cold = Settings(Enumerable.Range(0, 40).Select(i => Traits(10, true)).ToArray());
        cold.m_cold = 100;
        Run();
        EngineLoop.Step(1f);
        Assert.InRange(LiveDucks().Count, 10, 30);
    }

    [Fact]
    public void PlayModeEndsAtCycle35()
    {
        SimulationSettings settings = Settings(Traits(10, false));
        // In game mode the run must still be going after 34 one-second steps and stop on the 35th,
        // with 35 graph points and one duck at the last.
        settings.m_isGameMode = true;
        SimulationManager manager = Run();

        for (int i = 0; i < 34; i++)
        {
            EngineLoop.Step(1f);
        }
        Assert.True(manager.m_isSimulating);
        EngineLoop.Step(1f);

        Assert.False(manager.m_isSimulating);
        Assert.Equal(35, Graph(manager).Count);
        Assert.Equal(1f, Graph(manager)[34].y);
    }

    [Fact]
    public void FindMatePicksTheBetterScoringFemale()
    {
        // The male has priorities 1,2,3,0. Of the two available females, one has trait 2 and no
        // flags, and the other has trait 8 and every flag.
        Settings(Traits(2, false, 1, 2, 3, 0), Traits(2, false), Traits(8, true)).m_foodLand = 50;
        Run();
        DuckController male = LiveDucks()[0];
        DuckController plain = LiveDucks()[1];
        DuckController fine = LiveDucks()[2];
        male.m_isFemale = false;
        foreach (DuckController female in new[] { plain, fine })
        {
            female.m_isFemale = true;
            female.m_mateAvailable = true;
        }

        // One tick of the male must make the higher-trait female pregnant with his data as her
        // mate, while the plainer one is not made pregnant.
        male.Tick();

        Assert.Equal(DuckController.DuckState.Pregnant, fine.m_state);
        Assert.Equal(male.m_data.Agility_Air, fine.m_babyMate.Agility_Air);
        Assert.NotEqual(DuckController.DuckState.Pregnant, plain.m_state);
    }
}
