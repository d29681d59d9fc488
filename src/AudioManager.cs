/*
 * Keeps one persistent sound player across scenes and plays effects through a single AudioSource.
 * Awake registers the first instance in the static Instance and destroys any later duplicate, so
 * callers of AudioManager.Instance reach the one that survived. StartBGM and EndBGM play and stop
 * the source's own assigned clip, while PlaySound maps a Sounds value to its clip field.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }
    public enum Sounds
    {
        Button1, 
        Button2,
        Start,
        Event,
        Toggle,
        Duck,
        End
    }
    public AudioSource audiosource;

    public AudioClip BGM, Button1, Button2, Start, Event, Toggle, Duck, End;

    private void Awake()
    {
        // If there is an instance, and it's not me, delete myself.
        if (Instance != null && Instance != this)
        {
            // Destroys the whole duplicate GameObject, not only this component, so everything else
            // on it goes too.
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public void StartBGM()
    {
        audiosource.Play();
    }

    public void EndBGM()
    {
        audiosource.Stop();
    }

    public void PlaySound(Sounds sound)
    {
        // PlayOneShot layers each effect over whatever the source is already playing, so effects
        // don't cut off the background clip.
        switch (sound)
        {
            case Sounds.Button1:
                audiosource.PlayOneShot(Button1);
                break;
            case Sounds.Button2:
                audiosource.PlayOneShot(Button2);
                break;
            case Sounds.Start:
                audiosource.PlayOneShot(Start);
                break;
            case Sounds.End:
                audiosource.PlayOneShot(End);
                break;
            case Sounds.Duck:
                audiosource.PlayOneShot(Duck);
                break;
            case Sounds.Event:
                audiosource.PlayOneShot(Event);
                break;
            case Sounds.Toggle:
                audiosource.PlayOneShot(Toggle);
                break;
        }
    }
}
