using System.IO;
using UnityEngine;
using Xunit;

// The engine is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene as the host does, on saved data of its own, and runs the host's commands on it.
/// A second Play on the same saved data is the game started again.
/// </summary>
public sealed class Play
{
    readonly Commands commands = new Commands();
    readonly StringWriter log = new StringWriter();

    public string Prefs { get; }

    static Play()
    {
        Scenes.Register();
    }

    public Play(string scene, string prefs = null)
    {
        Engine.Reset();
        Engine.Log = log.WriteLine;
        Prefs = prefs ?? Path.GetTempFileName();
        PlayerPrefs.FilePath = Prefs;
        LevelController.noStop = false;
        DataController.LoadPlayer();
        Engine.LoadScene(scene);
    }

    /// <summary>Runs the commands; returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines)
        {
            commands.Run(line, output);
        }
        return output.ToString();
    }

    /// <summary>What Debug.Log, scene loads and errors wrote so far.</summary>
    public string Log => log.ToString();

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
}
