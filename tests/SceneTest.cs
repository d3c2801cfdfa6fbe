/*
 * Base class of every scene test. The constructor clears the engine, resets time scale, task
 * flags, preferences and input, builds the city scene and plays one frame; Dispose clears the
 * engine again. Run turns seconds into frames at 60 per second, and Play starts the example
 * program as its own process with commands on its input.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's city scene through the frame loop, one test at a time.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Engine.Clear();
        Time.timeScale = 1;
        Constants.isTaskAssigned = false;
        Constants.currentTask = TaskName.none;
        Constants.userCanControl = true;
        Constants.isRun = false;
        UserPrefs.currentLevel = 1;
        UserPrefs.currentEpisode = 1;
        UserPrefs.accelerometerFactor = 2;
        Input.SetAxis("Vertical", 0);
        Input.acceleration = Vector3.zero;
        foreach (KeyCode key in Enum.GetValues(typeof(KeyCode))) Input.SetKey(key, false);
        CityScene.Build();
        Engine.Frame();
    }

    public void Dispose()
    {
        Engine.Clear();
    }

    protected static GameObject Find(string name)
    {
        return CityScene.Find(name);
    }

    protected static T Get<T>(string name)
    {
        return CityScene.Find(name).GetComponent<T>();
    }

    /// <summary>What the example prints for these commands, played in a process of its own.</summary>
    protected static string Play(string commands)
    {
        var example = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        { RedirectStandardInput = true, RedirectStandardOutput = true });
        // Closing the input before reading output lets the example see the end of its commands.
        example.StandardInput.Write(commands);
        example.StandardInput.Close();
        var shown = example.StandardOutput.ReadToEnd();
        example.WaitForExit();
        return shown;
    }

    protected static void Run(float seconds)
    {
        // Math.Round makes 0.1 s six frames and 1.9 s 114 frames.
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame();
    }
}
