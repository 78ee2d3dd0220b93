// Shared test steps: a fresh game in its own data folder, the host's commands, what is on screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test ends by checking that no script threw inside the engine's messages or coroutines.
/// </summary>
public abstract class GameTest : IDisposable
{
    public void Dispose()
    {
        Assert.DoesNotContain(G.Log, l => l.StartsWith("Exception:") || l.StartsWith("Error:"));
    }
}

public static class G
{
    public static readonly List<string> Log = new List<string>();

    static string dir;

    public static DataManager Dm => DataManager.instance;

    /// <summary>
    /// A fresh engine and data folder, scene 0 loaded, Random seeded; prefs are saved values set
    /// before the first frame.
    /// </summary>
    public static void Boot(params (string key, object value)[] prefs)
    {
        if (dir != null && Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
        dir = Path.Combine(Path.GetTempPath(), "gun-tests", Guid.NewGuid().ToString("N"));
        Log.Clear();
        Engine.Log = Log.Add;
        GameHost.Boot(dir);
        foreach (var p in prefs)
        {
            if (p.value is string s)
            {
                PlayerPrefs.SetString(p.key, s);
            }
            else
            {
                PlayerPrefs.SetInt(p.key, (int)p.value);
            }
        }
        UnityEngine.Random.InitState(7);
    }

    /// <summary>
    /// A fresh engine whose scene is cleared away (the assets stay), for a component no scene holds.
    /// </summary>
    public static void Bare()
    {
        Boot();
        foreach (GameObject go in Engine.LiveObjects().Where(g => g.transform.parent == null).ToList())
        {
            UnityEngine.Object.DestroyImmediate(go);
        }
    }

    /// <summary>
    /// Boots and waits on the menu until its entrance is over.
    /// </summary>
    public static void Menu(params (string key, object value)[] prefs)
    {
        Boot(prefs);
        Until(() => Engine.CurrentScene == 1, 10);
        Do("wait 2");
    }

    public static string Do(params string[] lines)
    {
        return string.Concat(lines.Select(GameHost.Command));
    }

    /// <summary>
    /// Runs frames until cond holds; false when it did not within the simulated seconds.
    /// </summary>
    public static bool Until(Func<bool> cond, float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            if (cond())
            {
                return true;
            }
            Engine.Frame();
        }
        return cond();
    }

    public static GameObject Active(string name)
    {
        return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    /// <summary>
    /// The text Show() prints for the path, or null when it is not on screen.
    /// </summary>
    public static string Text(string path)
    {
        string line = GameHost.Show().Split('\n').FirstOrDefault(l => l.StartsWith(path + ": "));
        return line?.Substring(path.Length + 2);
    }

    public static bool Button(string name)
    {
        string line = GameHost.Show().Split('\n').First(l => l.StartsWith("buttons: "));
        return line.Substring(9).Split(", ").Contains(name);
    }
}

public static class P
{
    /// <summary>
    /// The player's gun: the first Gun made in the level; the screen-wrap copies come after it.
    /// </summary>
    public static GameObject Gun => Engine.Live<Gun>().First().gameObject;

    /// <summary>
    /// From the menu into the game scene, as the play button does.
    /// </summary>
    public static void Enter()
    {
        G.Do("click PlayPressed");
        G.Until(() => Engine.CurrentScene == 2, 5);
        G.Do("wait 0.5");
    }

    /// <summary>
    /// Plays as a player would: the tutorial's button when it shows, else a tap each time the gun
    /// points down, until stop holds, the scene changes or the seconds run out.
    /// </summary>
    public static void Play(Func<bool> stop, float seconds)
    {
        int last = -100;
        for (int i = 0; i < seconds * 60 && !stop() && Engine.CurrentScene == 2; i++)
        {
            float z = Gun.transform.eulerAngles.z;
            if (G.Button("TutorController.TutorPressed"))
            {
                G.Do("click TutorController.TutorPressed");
            }
            else if (z > 245 && z < 295 && i - last > 15)
            {
                last = i;
                G.Do("tap");
            }
            else
            {
                Engine.Frame();
            }
        }
    }

    public const string Title = "GameCanvas/Continue/Title";

    /// <summary>
    /// One shot and no more: the gun falls out of view; true once the continue panel is in.
    /// </summary>
    public static bool Fall()
    {
        G.Do("tap");
        bool shown = G.Until(() => G.Text(Title) != null, 6);
        G.Do("wait 0.5");
        return shown;
    }
}
