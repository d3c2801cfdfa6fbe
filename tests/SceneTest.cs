using System;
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

    protected static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame();
    }
}
