/*
 * Plays the chosen AudioManager sound through its shared instance when invoked.
 */
using UnityEngine;

public class PlaySoundOnClick : MonoBehaviour
{
    public AudioManager.Sounds sound;

    public void PlaySound()
    {
        AudioManager.Instance.PlaySound(sound);
    }
}
