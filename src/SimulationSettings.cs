using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything the settings screens hand to the simulation, kept alive across scene loads; other
/// scripts reach it through Instance.
/// </summary>
public class SimulationSettings : MonoBehaviour
{
    public static SimulationSettings Instance { get; private set; }

    public int SeedPopulation;
    public int LifeSpan = 5;
    public int MutationRate = 10;
    public List<DuckTraits> m_seedPopTraits = new List<DuckTraits>();

    public int m_predatorLand;
    public int m_predatorWater;
    public int m_predatorAir;
    public int m_disease;
    public int m_foodLand;
    public int m_foodWater;
    public int m_foodAir;
    public int m_cold;

    public int m_gameModeScenario;
    // 1 is the first run; the settings screens treat later values as carried-over runs.
    public int m_iterationCount = 1;
    public bool m_isGameMode;
    public bool m_isPopulationUnlocked;
    public bool m_isMatingOn;
    public bool m_isAverageEnergyOn;

    public Color maleColor = new Color(0.2f, 0.6f, 0.3f);
    public Color femaleColor = new Color(0.6f, 0.45f, 0.3f);

    private void Awake()
    {
        // Only the first instance survives, as GameOptions does.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetDuckColor(Color male, Color female)
    {
        maleColor = male;
        femaleColor = female;
    }
}
