using UnityEngine;
using Xunit;

public class GameOptionsTests
{
    [Fact]
    public void SetConfirmAndRevertTheWindow()
    {
        TestGame.Reset();
        GameOptions options = TestGame.Add<GameOptions>("GameOptions");
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));

        options.SetResolution(0, false);
        options.ConfirmScreenResolution();
        Assert.Equal((1366, 768), (Screen.width, Screen.height));
        Assert.Equal(0, PlayerPrefs.GetInt("WindowSize", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("Fullscreen", -1));

        options.SetResolution(2, true);
        Assert.True(Screen.fullScreen);
        options.RevertScreenResolution();
        Assert.Equal((1366, 768, false), (Screen.width, Screen.height, Screen.fullScreen));

        // The next launch starts from the confirmed pair.
        EngineLoop.Reset();
        TestGame.Add<GameOptions>("GameOptions");
        Assert.Equal((1366, 768), (Screen.width, Screen.height));
    }

    [Fact]
    public void AnUndefinedOptionIsRejectedAndKeepsTheRevertTarget()
    {
        TestGame.Reset();
        GameOptions options = TestGame.Add<GameOptions>("GameOptions");
        options.SetResolution(2, false);

        options.SetResolution(3, false);
        Assert.Equal(1920, Screen.width);

        options.RevertScreenResolution();
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
    }
}
