// The host's part of Unity: it boots the three scenes, runs frames and turns a player's typed
// commands into touches, clicks and keys. Tests drive the same commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class GameHost
    {
        /// <summary>
        /// The assets of this boot; scenes and tests share them, as Unity shares loaded assets.
        /// </summary>
        public static GameAssets Assets { get; private set; }

        /// <summary>
        /// True once "quit" was typed or the game asked to quit.
        /// </summary>
        public static bool Quit => quitTyped || Engine.QuitRequested;

        static bool quitTyped;

        /// <summary>
        /// A fresh engine whose data (PlayerPrefs, cloud store, images) lives in dataDir, the time
        /// server stand-in answering for the game's time server, the three scenes registered and
        /// scene 0 "Splash" loaded. No frame has run yet.
        /// </summary>
        public static void Boot(string dataDir)
        {
            // Objects of an earlier boot are destroyed as a scene change would, so they leave the
            // game's static events.
            foreach (GameObject go in new List<GameObject>(Engine.LiveObjects()))
            {
                if (go.transform.parent == null)
                {
                    UnityEngine.Object.DestroyImmediate(go);
                }
            }
            DOTween.KillAll();
            Directory.CreateDirectory(dataDir);
            Engine.DataPath = dataDir;
            Engine.Reset();
            quitTyped = false;
            WWW.HostMap["unblip.com"] = TimeServerStandIn.Start();

            Assets = GameAssets.Make();
            GameAssets a = Assets;
            Engine.RegisterScene(0, "Splash", () => Scenes.Splash(a));
            Engine.RegisterScene(1, "Start", () => Scenes.Start(a));
            Engine.RegisterScene(2, "Game", () => Scenes.Game(a));
            Engine.LoadSceneNow(0);
        }

        /// <summary>
        /// Runs one command line and returns what it prints ("" for none). Commands:
        /// frames N, wait SECONDS, tap, hold N, click NAME, key escape, focus off|on, net off|on,
        /// show, where NAME, quit.
        /// </summary>
        public static string Command(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return "";
            }
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "frames":
                        Frames(int.Parse(arg));
                        return "";
                    case "wait":
                        Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Engine.FrameTime));
                        return "";
                    case "tap":
                        Input.SimulateTouch();
                        Frames(1);
                        return "";
                    case "hold":
                        int n = int.Parse(arg);
                        for (int i = 0; i < n && !Quit; i++)
                        {
                            Input.SimulateTouch(i == 0);
                            Frames(1);
                        }
                        return "";
                    case "click":
                        return Click(arg);
                    case "key":
                        if (arg != "escape")
                        {
                            return "unknown key: " + arg + "\n";
                        }
                        Input.SimulateKeyDown(KeyCode.Escape);
                        Frames(1);
                        return "";
                    case "focus":
                        Engine.SendFocus(arg == "on");
                        return "";
                    case "net":
                        Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                        return "";
                    case "show":
                        return Show();
                    case "where":
                        return Where(arg);
                    case "quit":
                        PlayerPrefs.Save();
                        quitTyped = true;
                        return "";
                    default:
                        return "unknown command: " + parts[0] + "\n";
                }
            }
            catch (FormatException)
            {
                return "bad argument: " + line + "\n";
            }
        }

        static void Frames(int n)
        {
            for (int i = 0; i < n && !Engine.QuitRequested; i++)
            {
                Engine.Frame();
            }
            if (Engine.QuitRequested)
            {
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Pointer down, pointer up and, when interactable, onClick on the first active button
        /// named name; then one frame.
        /// </summary>
        static string Click(string name)
        {
            foreach (Button b in Engine.Live<Button>())
            {
                if (b.name == name && b.isActiveAndEnabled && OnScreen(b.transform))
                {
                    bool clicked = b.Press();
                    Frames(1);
                    return clicked ? "" : name + " is not interactable\n";
                }
            }
            return "no active button " + name + "\n";
        }

        /// <summary>
        /// Every text on screen as "path: text", each image whose sprite has a name as
        /// "path: [sprite]" (with its tint as #RRGGBB when not white), then the active buttons
        /// (those not interactable marked "(off)") and the music's clip and state.
        /// </summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Graphic g in Engine.Live<Graphic>())
            {
                if (!g.isActiveAndEnabled || !OnScreen(g.transform))
                {
                    continue;
                }
                string text = g is Text t ? t.text : g is TMP_Text tmp ? tmp.text : null;
                if (g is Image img && img.sprite != null && !string.IsNullOrEmpty(img.sprite.name))
                {
                    Color c = img.color;
                    text = "[" + img.sprite.name + (c == Color.white ? "" : " #" + Hex(c.r) + Hex(c.g) + Hex(c.b) + (c.a < 1f ? Hex(c.a) : "")) + "]";
                }
                if (!string.IsNullOrEmpty(text))
                {
                    sb.Append(Build.Path(g.transform)).Append(": ").Append(text).Append('\n');
                }
            }
            List<string> buttons = new List<string>();
            foreach (Button b in Engine.Live<Button>())
            {
                if (b.isActiveAndEnabled && OnScreen(b.transform))
                {
                    buttons.Add(b.interactable ? b.name : b.name + " (off)");
                }
            }
            sb.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
            if (AudioController.instance != null)
            {
                AudioSource music = (AudioSource)Build.Get(AudioController.instance, "musicSource");
                sb.Append("music: ").Append(music.clip != null ? music.clip.name : "none").Append(music.isPlaying ? " playing" : " paused").Append('\n');
            }
            return sb.ToString();
        }

        static string Hex(float v)
        {
            return ((int)Math.Round(Mathf.Clamp01(v) * 255)).ToString("X2");
        }

        /// <summary>
        /// A UI object lies on screen unless a panel holding it is parked off the canvas, as the
        /// game parks its continue panel at x -2500.
        /// </summary>
        static bool OnScreen(Transform t)
        {
            if (!(t is RectTransform))
            {
                return true;
            }
            return Math.Abs(t.position.x - 540f) < 1500f;
        }

        /// <summary>
        /// The world position and z angle of each active object named name.
        /// </summary>
        public static string Where(string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    Vector3 p = go.transform.position;
                    sb.Append(Build.Path(go.transform)).Append(": ")
                        .Append(string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}) z {3:F1}", p.x, p.y, p.z, go.transform.eulerAngles.z))
                        .Append('\n');
                }
            }
            return sb.Length > 0 ? sb.ToString() : "no active " + name + "\n";
        }
    }
}
