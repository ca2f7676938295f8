/*
 * Holds the helpers every test uses to load scenes, isolate saved data, find root objects and
 * capture log text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Starts scenes as the example does, each test with saved data of its own.</summary>
public static class Play
{
    /// <summary>
    /// Scenes.Register runs before every load, then the host advances the given number of frames,
    /// each Scenes.FrameLength long.
    /// </summary>
    public static void Load(string scene, int frames = 1)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        for (int i = 0; i < frames; ++i)
            Host.Frame(Scenes.FrameLength);
    }

    public static void FreshSave()
    {
        // Each call makes a new GUID folder, so prefs saved by earlier tests are never read. The
        // folder itself is not created here.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "rolling-islands-tests", Guid.NewGuid().ToString("N"));
    }

    public static T Root<T>(string name)
    {
        // First throws if no root object has that name.
        return SceneManager.GetActiveScene().GetRootGameObjects().First(go => go.name == name).GetComponent<T>();
    }

    public static string Output(Action action)
    {
        var writer = new StringWriter();
        var console = Console.Out;
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            // Runs even if the action throws, so later output is never lost to a dropped writer.
            Console.SetOut(console);
        }
        return writer.ToString();
    }
}
