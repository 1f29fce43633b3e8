using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The game keeps static instances, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the scene through the start class with its own save and cloud folders, drives it as the
/// example does, and unloads it afterwards.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected string cloudPath => dataPath + "-cloud";

    protected SceneTest()
    {
        Application.persistentDataPath = dataPath;
        GooglePlayGames.PlayGamesPlatform.CloudPath = cloudPath;
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Finished;
    }

    /// Loads the scene and runs its first frame, as the player does before any input.
    protected void Load()
    {
        MainScene.Load();
        EngineHost.Frame();
    }

    /// Loads the scene again from the same save folder.
    protected void Reload()
    {
        EngineHost.Unload();
        Load();
    }

    /// Presses an active button by name, then lets a frame pass.
    protected void Click(string name)
    {
        Assert.True(EngineHost.Click(name), "no active button " + name);
        EngineHost.Frame();
    }

    protected static void Wait(float seconds) => EngineHost.Run(seconds);

    /// The active object of that name, or null.
    protected static GameObject Active(string name)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.name == name) return t.gameObject;
        return null;
    }

    /// The text of the active Text of that name, or null when none shows.
    protected static string TextOf(string name) => Active(name)?.GetComponent<Text>()?.text;

    protected static PlayerController Player => UnityEngine.Object.FindObjectOfType<PlayerController>();

    protected static GameData Data => MainGameController.gameData;

    public void Dispose()
    {
        EngineHost.Unload();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
        if (Directory.Exists(cloudPath)) Directory.Delete(cloudPath, true);
    }
}
