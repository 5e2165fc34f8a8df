using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program as a player does, in a fresh save folder, and plays it by the
/// example's commands. The engine is static, so the tests run one at a time, and the game's own
/// statics are set back as a new process would have them.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        NewSaveFolder();
        Application.platform = RuntimePlatform.Android;
        Advertisement.isInitialized = false;
        Input.acceleration = Vector3.zero;
        typeof(LevelsScript).GetField("time", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        typeof(UI_Controller).GetField("countForAds", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Console.SetOut(output);
        Program.Start();
    }

    public void Dispose() => Console.SetOut(console);

    protected static void NewSaveFolder() => Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);

    /// <summary>
    /// Types the lines and returns what the game printed meanwhile.
    /// </summary>
    protected string Play(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines)
        {
            Program.Run(line);
        }
        return output.ToString();
    }

    /// <summary>
    /// Loads a scene as the game does, and lets it run its first frame.
    /// </summary>
    protected string Load(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        return Play("");
    }

    protected static GameObject Find(string name) => Program.Find(name);

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<Text>(name).text;

    protected static int Number(string name) => int.Parse(Text(name));

    protected static List<GameObject> All(string tag) => Engine.Active().Where(o => o.tag == tag).ToList();

    protected static bool Near(Color a, Color b, float within) =>
        Math.Abs(a.r - b.r) < within && Math.Abs(a.g - b.g) < within && Math.Abs(a.b - b.b) < within && Math.Abs(a.a - b.a) < within;
}
