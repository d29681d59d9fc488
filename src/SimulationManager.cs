using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the ducks of the "SimulationGame" scene and opens the details of a clicked duck.
/// </summary>
public class SimulationManager : MonoBehaviour
{
    public enum DeathCause
    {
        Natural
    }

    public bool m_isSimulating;

    public DuckDetails m_duckDetails;
    public Image m_duckDetailsImage;

    /// <summary>
    /// Started as a coroutine; the duck is gone from the scene before the first yield.
    /// </summary>
    public IEnumerator KillDuck(DuckController duck, DeathCause cause)
    {
        duck.m_isKilled = true;
        Debug.Log(duck.name + " died: " + cause);
        duck.gameObject.SetActive(false);
        yield break;
    }

    public void OpenDuckDetails(DuckController.DuckData data, Sprite sprite)
    {
        m_duckDetails.gameObject.SetActive(true);
        m_duckDetails.Populate(data);
        m_duckDetailsImage.sprite = sprite;
    }
}
