/*
 * Menu and settings tests that play the game through TestGame and then read the state recorded by
 * the engine stubs. Each test calls TestGame.Start, then TestGame.Do with commands such as "click
 * Settings" or "set Male Color #FF0000". Results are read from the scene name, from singletons
 * such as SimulationSettings, AudioManager and GameOptions, and from stub statics such as Screen,
 * PlayerPrefs, AudioListener, Graphics.blits and the Shader globals.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ATabOpensTheSideBarWithOnePageAndHighlightsItsButton()
    {
        TestGame.Start();
        TestGame.Do("click Quit", "click About");
        MainMenuController menu = TestGame.Get<MainMenuController>("Menu");
        Assert.True(menu.sideBar.activeSelf);
        // After Quit then About, only index 4 is active in both lists, so the second tab click
        // replaces the first page rather than adding to it.
        Assert.Equal(new[] { false, false, false, false, true }, menu.tabContents.Select(p => p.activeSelf));
        Assert.Equal(new[] { false, false, false, false, true }, menu.goldleaf.Select(p => p.activeSelf));
        Assert.Equal(new Color(1, 0.639f, 0.239f), menu.buttonsTexts[4].color);
        Assert.Same(menu.textOnClick, menu.buttonsTexts[4].font);
        Assert.Same(menu.defaultMat, menu.buttonsTexts[3].font);
    }

    [Fact]
    public void QuitStopsTheGame()
    {
        TestGame.Start();
        TestGame.Do("click Quit", "click Confirm Quit");
        Assert.True(Application.isQuitRequested);
    }

    [Fact]
    public void TheMenuStartsExperimentAndPlayMode()
    {
        TestGame.Start();
        TestGame.Do("click Play", "set Scenario 2", "click Start Play Mode");
        Assert.Equal("PlayModeSettings", TestGame.Scene);
        Assert.True(SimulationSettings.Instance.m_isGameMode);
        Assert.Equal(3, SimulationSettings.Instance.m_gameModeScenario);

        // After play mode, the experiment starts out of it.
        TestGame.Do("click Main Menu", "click Experiment", "click Start Experiment");
        Assert.Equal("SimulationSettings", TestGame.Scene);
        Assert.False(SimulationSettings.Instance.m_isGameMode);
        Assert.Equal(0, SimulationSettings.Instance.m_gameModeScenario);
    }

    [Fact]
    public void OneSoundManagerPlaysButtonsAndMusicAndMutes()
    {
        TestGame.Start();
        AudioManager audio = AudioManager.Instance;
        TestGame.Do("click Experiment", "click Start Experiment", "click Main Menu", "click Settings");
        Assert.Same(audio, AudioManager.Instance);
        // The AudioManager survives both scene loads as the same instance, and no second one
        // appears among the root objects.
        Assert.Single(EngineLoop.Roots, t => t.GetComponent<AudioManager>() != null);
        // Only the first three one-shots are compared, so the sounds of the later clicks don't
        // matter here.
        Assert.Equal(new[] { "Button1", "Start", "Button1" }, audio.audiosource.playedOneShots.Select(c => c.name).Take(3));
        TestGame.Do("click Full Screen");
        Assert.Equal("Toggle", audio.audiosource.playedOneShots.Last().name);

        TestGame.Do("click Music On");
        Assert.True(audio.audiosource.isPlaying);
        TestGame.Do("click Music Off", "click Mute");
        Assert.False(audio.audiosource.isPlaying);
        // Mute sets the global listener volume to 0 and swaps its icon to the sprite named Off,
        // while clicking Audio sets the volume back to 1 with the On sprite.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("Off", TestGame.Get<Image>("Mute").sprite.name);
        TestGame.Do("click Audio");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("On", TestGame.Get<Image>("Audio").sprite.name);
    }

    [Fact]
    public void DuckColoursComeFromHtmlColourText()
    {
        TestGame.Start();
        // "#FF0000" takes the seven-character path, which appends alpha 255, giving (1, 0, 0).
        // "#00F" takes the #RGB path, 0/15, 0/15 and 15/15, giving (0, 0, 1).
        TestGame.Do("click Settings", "set Male Color #FF0000", "set Female Color #00F");
        Assert.Equal(new Color(1f, 0f, 0f), SimulationSettings.Instance.maleColor);
        Assert.Equal(new Color(0f, 0f, 1f), SimulationSettings.Instance.femaleColor);
        Assert.Equal(new Color(1f, 0f, 0f), TestGame.Get<Image>("Male Swatch").color);

        // A bad colour changes nothing.
        TestGame.Do("set Female Color nonsense", "set Male Color #12");
        Assert.Equal(new Color(1f, 0f, 0f), SimulationSettings.Instance.maleColor);
        Assert.Equal(new Color(0f, 0f, 1f), SimulationSettings.Instance.femaleColor);

        // The colours show again when the panel reopens after a scene change.
        TestGame.Do("click Close", "click Experiment", "click Start Experiment", "click Main Menu", "click Settings");
        Assert.Equal(new Color(0f, 0f, 1f), TestGame.Get<Image>("Female Swatch").color);
    }

    [Fact]
    public void TheWindowIsSetConfirmedAndReverted()
    {
        TestGame.Start();
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        TestGame.Do("click Settings", "set Window Size 0", "click Confirm Resolution");
        Assert.Equal((1366, 768), (Screen.width, Screen.height));
        Assert.Equal(0, PlayerPrefs.GetInt("WindowSize", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("Fullscreen", -1));

        TestGame.Do("click Full Screen");
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        // Revert goes back to the last confirmed window, 1366 by 768 windowed, not to the launch
        // size.
        TestGame.Do("click Revert Resolution");
        Assert.Equal((1366, 768, false), (Screen.width, Screen.height, Screen.fullScreen));

        // The next launch reads the confirmed pair back from the saved prefs.
        Player.Start();
        Assert.Equal((1366, 768), (Screen.width, Screen.height));
    }

    [Fact]
    public void AnUndefinedWindowOptionIsRejectedAndKeepsTheRevertTarget()
    {
        TestGame.Start();
        GameOptions.Instance.SetResolution(2, false);
        // Option 2 gives a width of 1920. Option 3 is rejected and leaves that width in place, and
        // the revert target stays the launch size.
        GameOptions.Instance.SetResolution(3, false);
        Assert.Equal(1920, Screen.width);
        GameOptions.Instance.RevertScreenResolution();
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
    }

    [Fact]
    public void TheViewKeeps16By9()
    {
        TestGame.Start();
        TestGame.Do("click Experiment", "click Start Experiment");
        Screen.SetResolution(1024, 768, false);
        // The empty command only lets the game run before the camera rect is read.
        TestGame.Do("");
        // A 16:9 view 1024 wide is 576 high, and 576/768 = 0.75, which leaves bars of 0.125 above
        // and below.
        Assert.Equal(new Rect(0f, 0.125f, 1f, 0.75f), Camera.main.rect);
        Screen.SetResolution(2560, 1080, false);
        TestGame.Do("");
        // At 1080 high, a 16:9 view is 1920 wide, and 1920/2560 = 0.75, so x = (1 - 0.75) / 2 =
        // 0.125, with the bars at the sides.
        Assert.Equal(0.75f, Camera.main.rect.width, 3);
        Assert.Equal(0.125f, Camera.main.rect.x, 3);
    }

    [Fact]
    public void TheScreenEffectsBlitEachFrame()
    {
        TestGame.Start();
        ImageEffectController effect = TestGame.Get<ImageEffectController>("Main Camera");
        TestGame.Do("");
        // The frame's blits are expected in order: the post material's pass 0, then a plain copy
        // with no material, then the ScanlineEffect's material.
        Material post = Graphics.blits[0].material;
        Assert.Equal(0, Graphics.blits[0].pass);
        Assert.Same(effect.postShader, post.shader);
        Assert.Equal(effect.screenTint, post.values["_screenTint"]);
        Assert.Null(Graphics.blits[1].material);
        Assert.Same(TestGame.Get<ScanlineEffect>("Main Camera").material, Graphics.blits[2].material);
        Assert.Equal((effect.waveLength, effect.waveNumber), (Shader.GetGlobalFloat("_waveLength"), Shader.GetGlobalFloat("_waveNumber")));
    }

    [Fact]
    public void TheMarkerFollowsTheRadarItemUnderTheMouseAndThePointerTestLogs()
    {
        TestGame.Start();
        TestGame.Do("click About", "click Radar Water");
        TestGame.Get<ChartAndGraph.RadarChart>("Radar").ItemToWorldPosition("Water", 8.0, out Vector3 water);
        Vector3 marker = TestGame.Get<Transform>("Marker").position;
        Assert.Equal(water.x, marker.x, 3);
        Assert.Equal(water.y, marker.y, 3);

        Assert.Contains("Test", TestGame.Output("click Pointer Test"));
    }

    [Fact]
    public void SettingsTabsHighlightTheClickedOneAndTheCloseButtonHidesThePanel()
    {
        TestGame.Start();
        TestGame.Do("click Settings", "click Display Tab");
        // The clicked tab's label takes (1, 0.64, 0.26) while the other tab stays white.
        Assert.Equal(new Color(1, 0.64f, 0.26f), Player.Find("Display Tab").GetComponentInChildren<TMP_Text>().color);
        Assert.Equal(new Color(1, 1, 1), Player.Find("Sound Tab").GetComponentInChildren<TMP_Text>().color);
        TestGame.Do("click Close");
        // GameObject.Find skips inactive objects, and a null or destroyed Object converts to
        // false, so this holds whether Close hid the panel or destroyed it.
        Assert.False(GameObject.Find("Settings Panel"));
    }
}
