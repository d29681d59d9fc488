// The scenes, standing in for the Unity scene files: built in plain code when each loads.
using System.Collections.Generic;
using ChartAndGraph;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene, when it loads, from the objects that the scripts look up, with every public
/// handler on a named control, wired as the Unity scene wires it. Art and sound are blank.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Hooked to sceneLoaded by the host and chosen by scene name; an unknown name builds nothing.
    /// MainMenu builds its own camera inside MainMenu, the other scenes get one first here.
    /// </summary>
    public static void Build(Scene scene, LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case "MainMenu":
                MainMenu();
                break;
            case "SimulationSettings":
                MainCamera();
                // The stand-alone experiment screen keeps its own Begin button, as playMode is
                // false.
                ExperimentScreen(Make("Canvas", null).transform, false);
                break;
            case "PlayModeSettings":
                MainCamera();
                PlayModeSettings();
                break;
            case "SimulationGame":
                MainCamera();
                SimulationGame();
                break;
        }
    }

    /// <summary>
    /// Passing false keeps local values when parenting; a null parent makes the object a root,
    /// which is where the host's search and show begin.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Returns the new component rather than the object, so callers can set its fields in one line.
    /// </summary>
    static T Make<T>(string name, Transform parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button labelled with its name that plays a sound, then calls the handler.
    /// </summary>
    static Button Button(string name, Transform parent, UnityAction onClick, bool labelled = true, AudioManager.Sounds clip = AudioManager.Sounds.Button1)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        PlaySoundOnClick sound = go.AddComponent<PlaySoundOnClick>();
        sound.sound = clip;
        button.onClick.AddListener(sound.PlaySound);
        button.onClick.AddListener(onClick);
        if (labelled)
        {
            // Buttons built with labelled false get a TMP_Text child instead, which Player's Label
            // still reads when no Text is present.
            Label("Label", go.transform, name);
        }
        return button;
    }

    /// <summary>
    /// The scene's pointer-down event on a toggle: a click plays the toggle's sound.
    /// </summary>
    class ClickSound : MonoBehaviour, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            GetComponent<PlaySoundOnClick>().PlaySound();
        }
    }

    /// <summary>
    /// A toggle that plays its sound when clicked.
    /// </summary>
    static Toggle Toggle(string name, Transform parent, bool isOn)
    {
        Toggle toggle = Make<Toggle>(name, parent);
        // isOn is set before the sound components exist, so the starting state plays nothing.
        toggle.isOn = isOn;
        toggle.gameObject.AddComponent<PlaySoundOnClick>().sound = AudioManager.Sounds.Toggle;
        toggle.gameObject.AddComponent<ClickSound>();
        return toggle;
    }

    /// <summary>
    /// The constraint admits any subtype of Dropdown, which is how the end graph's TMP_Dropdown is
    /// built the same way; options are appended after any already present and the value is left
    /// unchanged.
    /// </summary>
    static T Dropdown<T>(string name, Transform parent, params string[] options) where T : Dropdown, new()
    {
        T dropdown = Make<T>(name, parent);
        foreach (string option in options)
        {
            dropdown.options.Add(new Dropdown.OptionData(option));
        }
        return dropdown;
    }

    static Slider Slider(string name, Transform parent, float min, float max, float value)
    {
        Slider slider = Make<Slider>(name, parent);
        // The bounds and wholeNumbers are set before value, so the starting value is not clamped
        // to the default range or left fractional.
        slider.minValue = min;
        slider.maxValue = max;
        slider.wholeNumbers = true;
        slider.value = value;
        return slider;
    }

    /// <summary>
    /// A setting's row: an InputField "NAME Field" and a whole-number Slider "NAME Slider".
    /// </summary>
    static GameObject Row(string name, Transform parent, int min, int max, int value)
    {
        GameObject row = Make(name, parent);
        // Both children start at the same value: Row("Lifespan", t, 1, 20, 5) gives "Lifespan
        // Field" showing 5 and "Lifespan Slider" at 5, whose bounds are 1 to 20; nothing here
        // links the two.
        Make<InputField>(name + " Field", row.transform).text = value.ToString();
        Slider(name + " Slider", row.transform, min, max, value);
        return row;
    }

    /// <summary>
    /// Every scene's camera: kept at 16:9, with the two screen effects.
    /// </summary>
    static void MainCamera()
    {
        GameObject camera = Make("Main Camera", null);
        // The tag makes this camera Camera.main, whose rect the host's show prints.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<ForceScreenRatio>();
        ImageEffectController effect = camera.AddComponent<ImageEffectController>();
        // The shader names "PostEffect" and "Scanlines" are what the host's effects list prints
        // for these two screen effects.
        effect.postShader = new Shader { name = "PostEffect" };
        effect.screenTint = new Color(1f, 1f, 1f);
        effect.waveNumber = 3f;
        effect.waveLength = 0.5f;
        camera.AddComponent<ScanlineEffect>().material = new Material(new Shader { name = "Scanlines" });
    }

    static void MainMenu()
    {
        // SimulationSettings, AudioManager and GameOptions are created here as roots, which only
        // the main menu scene does.
        Make<SimulationSettings>("SimulationSettings", null);
        AudioManager audio = Make<AudioManager>("AudioManager", null);
        audio.audiosource = audio.gameObject.AddComponent<AudioSource>();
        // Each clip is named after its sound, so the host's show lists one-shots by these names.
        audio.BGM = new AudioClip { name = "BGM" };
        audio.Button1 = new AudioClip { name = "Button1" };
        audio.Button2 = new AudioClip { name = "Button2" };
        audio.Start = new AudioClip { name = "Start" };
        audio.Event = new AudioClip { name = "Event" };
        audio.Toggle = new AudioClip { name = "Toggle" };
        audio.Duck = new AudioClip { name = "Duck" };
        audio.End = new AudioClip { name = "End" };
        // The music source starts with BGM as its clip.
        audio.audiosource.clip = audio.BGM;
        Make<GameOptions>("GameOptions", null);

        MainCamera();
        Transform canvas = Make("Canvas", null).transform;
        MainMenuController menu = Make<MainMenuController>("Menu", canvas);
        menu.defaultMat = new TMP_FontAsset { name = "Default" };
        menu.textOnClick = new TMP_FontAsset { name = "Highlight" };
        menu.sideBar = Make("SideBar", canvas, false);
        Transform side = menu.sideBar.transform;
        string[] tabs = { "Play", "Experiment", "Credits", "Quit", "About" };
        // These arrays run parallel to tabs: index i ties together the tab's button, its handler,
        // its text, its gold leaf and its page.
        UnityAction[] opens = { menu.PlayButton, menu.ExperimentButton, menu.CreditsButton, menu.QuitButton, menu.AboutButton };
        menu.goldleaf = new GameObject[5];
        menu.buttonsTexts = new TMP_Text[5];
        menu.tabContents = new GameObject[5];
        // All five arrays must stay length 5 to match tabs and opens.
        for (int i = 0; i < 5; i++)
        {
            Button tab = Button(tabs[i], menu.transform, opens[i], false);
            menu.buttonsTexts[i] = Make<TMP_Text>("Text", tab.transform);
            menu.buttonsTexts[i].text = tabs[i];
            menu.goldleaf[i] = Make("Gold Leaf", tab.transform, false);
            // Pages start inactive under the side bar, which is itself inactive.
            menu.tabContents[i] = Make(tabs[i] + " Page", side, false);
        }

        Transform play = menu.tabContents[0].transform;
        PlayModeStart start = play.gameObject.AddComponent<PlayModeStart>();
        start.scenarios = Dropdown<Dropdown>("Scenario", play, "Catastrophe", "Epidemic", "Idyll");
        // After the start sound, two handlers run in order: start.StartPlayMode, then
        // menu.PlayButtonStart.
        Button("Start Play Mode", play, start.StartPlayMode, true, AudioManager.Sounds.Start).onClick.AddListener(menu.PlayButtonStart);
        Button("Start Experiment", menu.tabContents[1].transform, start.StartSimulationMode, true, AudioManager.Sounds.Start);
        Label("Credits Text", menu.tabContents[2].transform, "Made by the duck team");
        Button("Confirm Quit", menu.tabContents[3].transform, menu.QuitConfirm);

        Transform about = menu.tabContents[4].transform;
        Label("About Text", about, "Set up a duck population and its pressures, then watch it evolve");
        // The radar's four categories each get a clickable "Radar" button placed where the chart
        // puts the value 8.0, so a click moves the mouse to that point.
        RadarChart chart = Make<RadarChart>("Radar", about);
        chart.categories.AddRange(new[] { "Size", "Land", "Water", "Air" });
        testMarker marker = chart.gameObject.AddComponent<testMarker>();
        marker.Place = Make("Marker", about);
        foreach (string category in chart.categories)
        {
            chart.ItemToWorldPosition(category, 8.0, out Vector3 point);
            Make<Button>("Radar " + category, chart.transform).transform.position = point;
        }
        // The collider gives the pointer test a shape; a click reaches its script through the
        // OnMouseUpAsButton message.
        Make<MouseCollidertest>("Pointer Test", about).gameObject.AddComponent<CircleCollider2D>();

        GameObject panel = Make("Settings Panel", canvas, false);
        // The panel starts inactive and only this button opens it; Close shuts it again through
        // SetActiveScript.
        Button("Settings", canvas, () => panel.SetActive(true));
        MainMenuSettings settings = panel.AddComponent<MainMenuSettings>();
        AudioMuteButton mute = panel.AddComponent<AudioMuteButton>();
        // Both scripts receive the same two sprites through chained assignment.
        settings.toggleOn = mute.toggleOn = new Sprite { name = "On" };
        settings.toggleOff = mute.toggleOff = new Sprite { name = "Off" };
        // Each script receives the Image of its own button.
        settings.audioToggleBtn = Button("Audio", panel.transform, settings.ToggleAudio).GetComponent<Image>();
        mute.audioToggleBtn = Button("Mute", panel.transform, mute.ToggleMute).GetComponent<Image>();
        Button("Music On", panel.transform, () => AudioManager.Instance.StartBGM());
        Button("Music Off", panel.transform, () => AudioManager.Instance.EndBGM());
        // onEndEdit is what the host's set fires, so typing a color calls the matching setter.
        Make<InputField>("Male Color", panel.transform).onEndEdit.AddListener(settings.SetMaleColor);
        settings.maleColorPicker = Make<Image>("Male Swatch", panel.transform);
        Make<InputField>("Female Color", panel.transform).onEndEdit.AddListener(settings.SetFemaleColor);
        settings.femaleColorPicker = Make<Image>("Female Swatch", panel.transform);

        MenuTabButtons tabButtons = panel.AddComponent<MenuTabButtons>();
        string[] settingTabs = { "Sound", "Display", "Ducks" };
        tabButtons.texts = new TMP_Text[3];
        for (int i = 0; i < 3; i++)
        {
            // Each button's lambda captures its own copy; capturing i directly would leave every
            // tab calling ButtonClicked(3), the loop's final value.
            int index = i;
            Button tab = Button(settingTabs[i] + " Tab", panel.transform, () => tabButtons.ButtonClicked(index), false);
            tabButtons.texts[i] = Make<TMP_Text>("Text", tab.transform);
            tabButtons.texts[i].text = settingTabs[i];
        }

        Dropdown size = Dropdown<Dropdown>("Window Size", panel.transform, "1366x768", "1600x900", "1920x1080");
        // The size starts at index 1, "1600x900", and is set before any listener exists, so this
        // starting value calls nothing.
        size.value = 1;
        Toggle fullScreen = Toggle("Full Screen", panel.transform, false);
        // Either control applies both current values; the changed value v itself is ignored.
        size.onValueChanged.AddListener(v => GameOptions.Instance.SetResolution(size.value, fullScreen.isOn));
        fullScreen.onValueChanged.AddListener(v => GameOptions.Instance.SetResolution(size.value, fullScreen.isOn));
        Button("Confirm Resolution", panel.transform, () => GameOptions.Instance.ConfirmScreenResolution());
        Button("Revert Resolution", panel.transform, () => GameOptions.Instance.RevertScreenResolution());
        Button("Close", panel.transform, panel.AddComponent<SetActiveScript>().SetActiveFalse, true, AudioManager.Sounds.Button2);
    }

    /// <summary>
    /// The experiment settings screen; play mode adds its own Begin.
    /// </summary>
    static ExperimentSettingsScreen ExperimentScreen(Transform canvas, bool playMode)
    {
        ExperimentSettingsScreen screen = Make<ExperimentSettingsScreen>("Experiment Settings", canvas);
        Transform t = screen.transform;
        screen.duckSelectButtons = new List<GameObject>();
        // The prefab container is inactive, so the "Duck Button" template stays hidden and out of
        // the host's search.
        GameObject prefabs = Make("Prefabs", t, false);
        screen.duckSelectBtnPrefab = Make("Duck Button", prefabs.transform);
        GameObject select = Make("Button", screen.duckSelectBtnPrefab.transform);
        select.AddComponent<Button>();
        select.AddComponent<Text>();
        Make("DeleteAnchor", select.transform);
        // The "Ducks" container is the screen's duckSelectViewportContent.
        screen.duckSelectViewportContent = Make("Ducks", t);
        screen.removeDuckBtn = Button("Remove Duck", t, screen.RemoveDuck);
        Button("Add Duck", t, screen.AddDuck);
        Button("Randomize Duck", t, screen.RandomizeDuck);
        Button("Default Duck", t, screen.SetDefaultDuck);

        screen.lifespanObj = Row("Lifespan", t, 1, 20, 5);
        // The mutation rate row runs 0 to 100 and starts at 10, while the other trait rows use 0
        // to 10 or 1 to 20.
        screen.mutationRtObj = Row("Mutation Rate", t, 0, 100, 10);
        screen.bodySizeObj = Row("Body Size", t, 1, 5, 3);
        screen.agilityGrdObj = Row("Ground Agility", t, 0, 10, 4);
        screen.agilityWaterObj = Row("Water Agility", t, 0, 10, 4);
        screen.agilityAirObj = Row("Air Agility", t, 0, 10, 4);
        screen.parentingObj = Row("Parenting", t, 0, 10, 4);
        screen.diseaseResistObj = Row("Disease Resistance", t, 0, 10, 5);
        screen.plantDigestObj = Toggle("Plant Digestion", t, false).gameObject;
        screen.insectDigestObj = Toggle("Insect Digestion", t, false).gameObject;
        screen.huddleObj = Toggle("Huddle", t, false).gameObject;

        Transform priorities = Make("Priorities", t).transform;
        string[] actions = { "Rest", "Nest", "Migrate", "Mate" };
        screen.duckPriorities = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // A per-iteration copy, as in the settings tabs, so button i reports i rather than 4.
            int index = i;
            // Button i stands for action i in this order: Rest, Nest, Migrate, Mate.
            screen.duckPriorities[i] = Button(actions[i], priorities, () => screen.PrioritiesButtonPressed(index)).gameObject;
        }
        // The Up and Down arrows sit in an inactive container, so they can't be found until it is
        // activated.
        screen.duckPrioritiesMoveObj = Make("Priority Arrows", t, false);
        Button("Up", screen.duckPrioritiesMoveObj.transform, screen.PriorityMoveUp);
        Button("Down", screen.duckPrioritiesMoveObj.transform, screen.PriorityMoveDown);
        Button("Clear Priority", t, screen.ResetPriorityUI);

        screen.predGroundObj = Row("Ground Predators", t, 0, 100, 0);
        screen.predWaterObj = Row("Water Predators", t, 0, 100, 0);
        screen.predAirObj = Row("Air Predators", t, 0, 100, 0);
        screen.foodGroundObj = Row("Ground Food", t, 0, 100, 0);
        screen.foodWaterObj = Row("Water Food", t, 0, 100, 0);
        screen.foodAirObj = Row("Air Food", t, 0, 100, 0);
        screen.diseaseObj = Row("Disease", t, 0, 100, 0);
        screen.coldObj = Row("Cold", t, 0, 100, 0);
        Button("Randomize Pressures", t, screen.RandomizePressures);
        Button("Default Pressures", t, screen.SetDefaultPressures);

        // This list starts with "Free Experiment", so its indexes sit one above the main menu's
        // "Scenario" list, which starts at "Catastrophe".
        screen.scenarioDropdown = Dropdown<Dropdown>("Scenario", t, "Free Experiment", "Catastrophe", "Epidemic", "Idyll").gameObject;
        screen.populationUnlockCheckbox = Toggle("Unlock Population", t, false).gameObject;
        screen.averageEnergyToggle = Toggle("Average Energy", t, false).gameObject;
        screen.matingToggle = Toggle("Mating Season", t, false).gameObject;
        // The toggle's new value is ignored; the screen reads the state itself in SetMatingSeason.
        screen.matingToggle.GetComponent<Toggle>().onValueChanged.AddListener(v => screen.SetMatingSeason());
        // Play mode leaves this Begin out, so "Begin" resolves to the play-mode screen's own
        // button; with both present, a search by name would find the experiment's first.
        if (!playMode)
        {
            Button("Begin", t, screen.BeginSimulation, true, AudioManager.Sounds.Start);
        }
        Button("Main Menu", t, screen.MainMenu);
        return screen;
    }

    static void PlayModeSettings()
    {
        Transform canvas = Make("Canvas", null).transform;
        // The experiment screen is built first, so the play-mode screen can take it as
        // experimentSettings.
        ExperimentSettingsScreen experiment = ExperimentScreen(canvas, true);
        PlayModeSettingsScreen screen = Make<PlayModeSettingsScreen>("Play Mode Settings", canvas);
        Transform t = screen.transform;
        screen.experimentSettings = experiment;
        // The three labels start empty.
        screen.iterationCount = Label("Iteration", t, "");
        screen.objective = Label("Objective", t, "");
        screen.events = Label("Events", t, "");
        screen.scrollviewContents = Make("Chosen Ducks", t);
        screen.addedDuckButtons = new List<GameObject>();
        Button("Choose Duck", t, screen.MoveDuck);
        Button("Return Duck", t, screen.UnMoveDuck);
        Button("Begin", t, screen.BeginSim, true, AudioManager.Sounds.Start);
    }

    static void SimulationGame()
    {
        // The duck template is an inactive root, so it is never shown or searched itself;
        // SimulationManager spawns active copies of it.
        GameObject duck = Make("Duck", null, false);
        duck.tag = "Duck";
        duck.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Duck" };
        duck.AddComponent<Animator>();
        duck.AddComponent<CircleCollider2D>().radius = 4f;
        DuckController controller = duck.AddComponent<DuckController>();
        // Eight override controllers, named "Special 0" through "Special 7".
        controller.SpecialDuckAnims = new AnimatorOverrideController[8];
        for (int i = 0; i < 8; i++)
        {
            controller.SpecialDuckAnims[i] = new AnimatorOverrideController { name = "Special " + i };
        }

        CircleCollider2D land = Make<CircleCollider2D>("Land", null);
        land.tag = "LandTrigger";
        land.isTrigger = true;
        // The land trigger is centered on the origin with radius 150, so the whole spawn area lies
        // inside it: its corner (80, 80) is about 113 from the center.
        land.radius = 150f;
        string[] edges = { "North Edge", "South Edge", "East Edge", "West Edge" };
        // Each edge blocker sits 300 up or down or 400 left or right, and its radius of 120 brings
        // its inner side to 180 and 280 from the origin.
        Vector3[] at = { new Vector3(0f, 300f), new Vector3(0f, -300f), new Vector3(400f, 0f), new Vector3(-400f, 0f) };
        for (int i = 0; i < 4; i++)
        {
            CircleCollider2D edge = Make<CircleCollider2D>(edges[i], null);
            edge.tag = "MapBlock";
            edge.radius = 120f;
            edge.transform.position = at[i];
        }
        GameObject splash = Make("Splash", null);
        splash.AddComponent<SpriteRenderer>();
        splash.AddComponent<Animator>();
        splash.AddComponent<DestroySprite>();

        SimulationManager manager = Make<SimulationManager>("SimulationManager", null);
        manager.m_duckPrefab = duck;
        // A 1-second cycle is about ten of the host's 0.1-second frames.
        manager.m_cycleLength = 1f;
        manager.m_spawnArea = new Rect(-80f, -80f, 160f, 160f);
        Transform canvas = Make("Canvas", null).transform;

        DuckDetails details = Make<DuckDetails>("Duck Details", canvas);
        Transform d = details.transform;
        // The details panel starts hidden; OpenDuckDetails shows it when a duck is opened.
        details.gameObject.SetActive(false);
        manager.m_duckDetails = details;
        manager.m_duckDetailsImage = Make<Image>("Duck Image", d);
        details.m_life = Make<InputField>("Life", d);
        details.m_lifeSlider = Slider("Life Slider", d, 0f, 20f, 0f);
        details.m_size = Make<InputField>("Size", d);
        details.m_sizeSlider = Slider("Size Slider", d, 1f, 5f, 1f);
        details.m_agiland = Make<InputField>("Ground Agility", d);
        details.m_agilandSlider = Slider("Ground Agility Slider", d, 0f, 10f, 0f);
        details.m_agiwater = Make<InputField>("Water Agility", d);
        details.m_agiwaterSlider = Slider("Water Agility Slider", d, 0f, 10f, 0f);
        details.m_agiair = Make<InputField>("Air Agility", d);
        details.m_agiairSlider = Slider("Air Agility Slider", d, 0f, 10f, 0f);
        details.m_mtnrt = Make<InputField>("Mutation Rate", d);
        details.m_mtnrtSlider = Slider("Mutation Rate Slider", d, 0f, 1f, 0f);
        // This slider keeps fractions because a duck's MutationRt is the settings' rate divided by
        // 100, a value from 0 to 1.
        details.m_mtnrtSlider.wholeNumbers = false;
        details.m_parenting = Make<InputField>("Parenting", d);
        details.m_parentingSlider = Slider("Parenting Slider", d, 0f, 10f, 0f);
        details.m_diseaseRst = Make<InputField>("Disease Resistance", d);
        details.m_diseaseRstSlider = Slider("Disease Resistance Slider", d, 0f, 10f, 0f);
        details.m_plantImage = Make<Image>("Plant Digestion", d);
        details.m_insectImage = Make<Image>("Insect Digestion", d);
        details.m_huddleImage = Make<Image>("Huddle", d);
        Button("Close", d, details.gameObject.AddComponent<SetActiveScript>().SetActiveFalse, true, AudioManager.Sounds.Button2);

        EndGraphController graph = Make<EndGraphController>("End Graph", canvas);
        // The end graph stays hidden until SimulationManager ends the run and fills it with the
        // live counts.
        graph.gameObject.SetActive(false);
        manager.m_endGraph = graph;
        graph.m_graph = Make<GraphChart>("Graph", graph.transform);
        graph.m_graphSelector = Dropdown<TMP_Dropdown>("Graph Selector", graph.transform, "Population", "Traits", "Deaths");
        graph.m_graphSelector.onValueChanged.AddListener(v => graph.OnSelectGraph());
        GoToScene go = graph.gameObject.AddComponent<GoToScene>();
        // Both buttons leave through GoToScene: the next iteration returns to play mode settings,
        // the other to the main menu.
        Button("Next Iteration", graph.transform, () => go.Change("PlayModeSettings"));
        Button("Back To Menu", graph.transform, () => go.Change("MainMenu"));
    }
}
