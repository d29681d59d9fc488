/*
 * Keeps one persistent settings object that applies a window size option and fullscreen flag,
 * saves them to PlayerPrefs on confirm, and can step back to the previous pair.
 */
using UnityEngine;

public class GameOptions : MonoBehaviour
{
    public static GameOptions Instance { get; private set; }
    public bool isFullscreen = false;
    private int windowSize;
    private bool prevFS;
    private int prevWS;

    private void Awake()
    {
        // Any later copy destroys its own object and stops, so only the first instance survives
        // scene loads.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
        }
        DontDestroyOnLoad(gameObject);
        int ws = PlayerPrefs.GetInt("WindowSize", -1);
        int fs = PlayerPrefs.GetInt("Fullscreen", -1);
        isFullscreen = fs == 1;
        // With no saved size, option 1 (1600x900) windowed is used; a missing fullscreen key reads
        // -1, which gives false.
        if (ws == -1)
            SetResolution(1, false);
        else 
            SetResolution(ws, isFullscreen);
        // Nothing was changed yet, so a revert keeps the size just set.
        prevWS = windowSize;
    }

    public void SetResolution(int option, bool fullscreen)
    {
        // Out-of-range options log an error and return before anything changes, including the pair
        // used by revert.
        if (option < 0 || option > 2)
        {
            Debug.LogError("Window Size option " + option + " is not defined");
            return;
        }
        // The current pair is saved first, so a revert goes back one call; reverting twice swaps
        // back again.
        prevFS = isFullscreen;
        prevWS = windowSize;
        windowSize = option;
        this.isFullscreen = fullscreen;
        // Fullscreen ignores the option's size and uses the monitor's current resolution, though
        // the option is still stored.
        if (fullscreen)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, fullscreen);
            return;
        }
        switch (option)
        {
            case 0:
                Screen.SetResolution(1366, 768, fullscreen);
                break;
            case 1:
                Screen.SetResolution(1600, 900, fullscreen);
                break;
            case 2:
                Screen.SetResolution(1920, 1080, fullscreen);
                break;
            default:
                break;
        }
    }

    public void ConfirmScreenResolution()
    {
        PlayerPrefs.SetInt("WindowSize", windowSize);
        PlayerPrefs.SetInt("Fullscreen", isFullscreen? 1:0);
    }

    public void RevertScreenResolution()
    {
        SetResolution(prevWS, prevFS);
    }
}
