/*
 * Records the chosen mode and scenario in SimulationSettings, then loads the matching settings
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayModeStart : MonoBehaviour
{
    public Dropdown scenarios;
    public void StartPlayMode()
    {
        SimulationSettings sm = SimulationSettings.Instance;
        sm.m_isGameMode = true;
        // The dropdown value is zero-based, so the first option becomes scenario 1, while
        // simulation mode uses 0.
        sm.m_gameModeScenario = scenarios.value + 1;
        SceneManager.LoadScene("PlayModeSettings");
    }

    public void StartSimulationMode()
    {
        SimulationSettings sm = SimulationSettings.Instance;
        sm.m_isGameMode = false;
        sm.m_gameModeScenario = 0;
        SceneManager.LoadScene("SimulationSettings");
    }
}
