using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The host's part of Unity: it starts scene "App", runs the player loop at a fixed frame time and
// plays the input lines read from standard input until they end. `show` lists the texts, the lobby zombies and camera.
//   click NAME [N] | tap X Y | drag X1 Y1 X2 Y2 [SECONDS] | hold X Y SECONDS | key KEYCODE | wait SECONDS
//   pause | resume | show          (X, Y are world coordinates; '#' starts a comment)
public static class Program
{
    public static int Main()
    {
        UnityEngine.Random.InitState(1); // the same run every time
        StandIn.Boot("App");
        StandIn.Wait(1f);
        string line;
        while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Func<int, float> num = i => float.Parse(words[i], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "click": // a last word that is a number N picks the N-th active object of the name
                    int nth = words.Length > 2 && int.TryParse(words[^1], out int n) ? n : 0;
                    if (!StandIn.Click(string.Join(" ", words.Skip(1).SkipLast(nth > 0 ? 1 : 0)), nth)) Console.WriteLine("no active object: " + words[1]);
                    break;
                case "tap": StandIn.Tap(new Vector3(num(1), num(2), 0f)); break;
                case "drag": StandIn.Drag(new Vector3(num(1), num(2), 0f), new Vector3(num(3), num(4), 0f), words.Length > 5 ? (int)Math.Ceiling(num(5) / StandIn.FrameTime) : 10); break;
                case "hold": StandIn.Hold(new Vector3(num(1), num(2), 0f), num(3)); break;
                case "key": StandIn.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
                case "wait": StandIn.Wait(num(1)); break;
                case "pause": StandIn.ApplicationPause(true); break;
                case "resume": StandIn.ApplicationPause(false); break;
                case "show": show(); break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
            StandIn.Step();
        }
        StandIn.ApplicationQuit(); // at end of input or once the game called Application.Quit, as Unity does
        return 0;
    }

    // The stand-in for the screen: the current page and the text of every active Text.
    static void show()
    {
        var page = App.Instance.CurrentPage;
        Console.WriteLine("== page: " + (page == null ? "(none)" : page.GetType().Name));
        foreach (var go in StandIn.ActiveObjects())
        {
            var text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + go.name + ": " + text.text.Replace("\n", " / "));
        }
        if (page is BattlePage)
        {
            // The monsters, and the zombies out on the field with what a boss's skill left on them.
            foreach (var m in CommonResources.CurrentMonsters) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  monster {0} at {1:0.0} {2:0.0}", m.MonsterID, m.transform.position.x, m.transform.position.y));
            foreach (var z in CommonResources.GetFieldZombies()) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  zombie {0} {1} at {2:0.0} {3:0.0} charges {4}{5}", z.ZombieID, z.CurrentState, z.transform.position.x, z.transform.position.y, z.RemainAttCount, z.IsFreeze ? " (frozen)" : z.IsPushed ? " (pushed)" : ""));
        }
        if (App.Instance.CurrentScene != eScene.Lobby) return;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  camera at {0:0.00} {1:0.00}", App.Instance.MainCamera.transform.position.x, App.Instance.MainCamera.transform.position.y));
        foreach (var z in App.Instance.GetCurrentZombies()) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  zombie {0} at {1:0.0} {2:0.0}{3}", z.ZombieID, z.transform.position.x, z.transform.position.y, z.LobbyData.IsLock ? " (locked)" : ""));
    }
}
