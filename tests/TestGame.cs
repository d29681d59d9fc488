using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helper: a fresh engine for each test (the engine is static), and objects built as a scene
/// would hold them.
/// </summary>
public static class TestGame
{
    public static void Reset(int seed = 1)
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        Random.InitState(seed);
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    public static SimulationSettings Settings()
    {
        return Add<SimulationSettings>("SimulationSettings");
    }
}
