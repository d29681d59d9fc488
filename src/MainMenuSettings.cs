/*
 * Settings tab that shows and edits the global audio volume and the two duck colors held in
 * SimulationSettings.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuSettings : MonoBehaviour
{
    public Image audioToggleBtn;
    public Sprite toggleOn;
    public Sprite toggleOff;
    public Image maleColorPicker;
    public Image femaleColorPicker;

    /// <summary>
    /// Runs each time the tab is shown, so the icon and pickers match changes made elsewhere.
    /// </summary>
    public void OnEnable()
    {
        if(AudioListener.volume > 0.0f)
        {
            audioToggleBtn.sprite = toggleOn;
        }
        else
        {
            audioToggleBtn.sprite = toggleOff;
        }
        maleColorPicker.color = SimulationSettings.Instance.maleColor;
        femaleColorPicker.color = SimulationSettings.Instance.femaleColor;
    }

    public void ToggleAudio()
    {
        // Flips between 1 and 0; a volume of 0.3 would become 0.7 and still count as on.
        AudioListener.volume = 1.0f - AudioListener.volume;
        if (AudioListener.volume > 0.0f)
        {
            audioToggleBtn.sprite = toggleOn;
        }
        else
        {
            audioToggleBtn.sprite = toggleOff;
        }
    }

    public void SetFemaleColor(string color)
    {
        // Accepts HTML color strings such as "#FF8800"; input that fails to parse changes nothing.
        if(ColorUtility.TryParseHtmlString(color, out Color c))
        {
            Debug.Log("New F-Color - " + c.ToString());
            // The male color is passed back unchanged, so only the female color is replaced.
            SimulationSettings.Instance.SetDuckColor(SimulationSettings.Instance.maleColor, c);
            femaleColorPicker.color = c;
        }    
    }

    public void SetMaleColor(string color)
    {
        if(ColorUtility.TryParseHtmlString(color, out Color c))
        {
            Debug.Log("New M-Color - " + c.ToString());
            SimulationSettings.Instance.SetDuckColor(c, SimulationSettings.Instance.femaleColor);
            maleColorPicker.color = c;
        }
    }
}
