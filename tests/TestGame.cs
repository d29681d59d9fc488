using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helper: the game started afresh through the player (the engine is static), commands, and
/// look-ups of what is on screen.
/// </summary>
public static class TestGame
{
    public static void Start(int seed = 1)
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(seed);
        Player.Start();
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Player.Command(command);
        }
    }

    public static T Get<T>(string name)
    {
        return Player.Find(name).GetComponent<T>();
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>
    /// What the commands print.
    /// </summary>
    public static string Output(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Do(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
