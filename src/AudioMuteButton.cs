/*
 * Toggles global volume between 1 and 0 and swaps the button sprite to match; a volume of 0.3
 * would become 0.7.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioMuteButton : MonoBehaviour
{
    public Sprite toggleOn, toggleOff;
    public Image audioToggleBtn;
    public void ToggleMute()
    {
        AudioListener.volume = 1-(AudioListener.volume);
        if (AudioListener.volume > 0) { audioToggleBtn.sprite = toggleOn; }
        else { audioToggleBtn.sprite = toggleOff; }
    }
}
