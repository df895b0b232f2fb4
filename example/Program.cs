// A console program that does Unity's part for the game. It builds the assets, prefabs and scenes,
// runs the frames, feeds input from a script and prints what the screen would show.
//   dotnet run --project example [--scene Game] [script.txt]     (no script file: standard input)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    /// <summary>
    /// Each watch holds a label, a getter and the last value the getter gave. Frame prints a watch
    /// only when the getter's result differs from that last value. A null result means the thing is
    /// absent, so it is stored but not printed. Since every watch starts at null, its first
    /// non-null value always prints.
    /// </summary>
    static readonly List<(string label, Func<string> value, string last)> watches = new List<(string, Func<string>, string)>();
    /// <summary>
    /// These are the components Frame has already reported, so a hurt text, effect or rocket prints
    /// once while it stays active. Frame removes those whose object went inactive, so the same
    /// pooled object rented again is reported again.
    /// </summary>
    static readonly HashSet<Component> shown = new HashSet<Component>();
    /// <summary>
    /// This is the world point set by the aim command. It is turned into a screen position again
    /// before every frame, so the aim stays on that point while the camera moves.
    /// </summary>
    static Vector3? aim;

    /// <summary>
    /// Every output line starts with game time, right-aligned in seven characters with two
    /// decimals: Time.time 3.5 gives "   3.50 ". The tests match on this prefix.
    /// </summary>
    static void Print(string text) => Console.WriteLine($"{Time.time,7:F2} {text}");

    static string V(Vector3 v) => $"({v.x:F1}, {v.y:F1})";

    static int Main(string[] args)
    {
        // Invariant culture is set for this thread and for threads made later, so floats print and
        // parse with a dot on any host.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var rest = args.ToList();
        string first = "Boot";
        // --scene is recognised only as the first two arguments. The next argument, if there is
        // one, is the script path, and any after it are ignored.
        if (rest.Count > 1 && rest[0] == "--scene")
        {
            first = rest[1];
            rest.RemoveRange(0, 2);
        }
        TextReader script = rest.Count > 0 ? new StreamReader(rest[0]) : Console.In;

        // With a fixed seed, the same script gives the same output on every run.
        UnityEngine.Random.InitState(7);
        // These handlers are added before anything is built or loaded, so the log of Content.Build
        // and the first scene's load are printed. Delegates run in the order they were added, so
        // "scene X loaded" prints before Scenes.Build fills that scene.
        Application.logMessageReceived += (text, stack, type) => Print(type == LogType.Log ? text : $"{type}: {text}");
        SceneManager.sceneLoaded += (scene, mode) => Print($"scene {scene.name} loaded");
        SceneManager.sceneLoaded += Scenes.Build;
        Content.Build();
        Watch();
        SceneManager.LoadScene(first);

        string line;
        while ((line = script.ReadLine()) != null)
        {
            // Everything after a '#' is dropped and the rest is split on whitespace, since a null
            // separator array means whitespace. "wait 2 # note" gives ["wait", "2"], and a line
            // holding only a comment is skipped.
            string[] w = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            // The loop ends on quit or at the end of input; either way Application.Quit runs and
            // "quit" is printed.
            if (w[0] == "quit") break;
            if (!Command(w)) Print($"unknown command: {line.Trim()}");
        }
        Application.Quit();
        Print("quit");
        return 0;
    }

    static bool F(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

    static bool Command(string[] w)
    {
        switch (w[0])
        {
            // Game time runs at a fixed 60 frames a second. wait 2.15 runs 129 frames, and a
            // negative wait or one under 1/120 second runs none.
            case "wait" when w.Length == 2 && F(w[1], out float seconds):
                for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--) Frame();
                return true;
            // An axis keeps its value on every later frame until another axis command changes it;
            // hold and release do the same for a button.
            case "axis" when w.Length == 3 && F(w[2], out float value):
                Input.SetAxis(w[1], value);
                return true;
            case "hold" when w.Length == 2:
                Input.SetButton(w[1], true);
                return true;
            case "release" when w.Length == 2:
                Input.SetButton(w[1], false);
                return true;
            // press marks the button as pressed for one frame and runs that frame at once, so
            // every press also moves game time on by 1/60 second.
            case "press" when w.Length == 2:
                Input.PressButton(w[1]);
                Frame();
                return true;
            case "aim" when w.Length == 3 && F(w[1], out float x) && F(w[2], out float y):
                aim = new Vector3(x, y, 0);
                return true;
            case "start":
                // start calls InitStart directly instead of clicking a button, and only while the
                // Menu scene is active and a MainManager exists.
                if (MainManager.Instance == null || SceneManager.GetActiveScene().name != "Menu") Print("no start button on screen");
                else MainManager.Instance.InitStart();
                return true;
            case "restart":
                // restart clicks the lose panel's button, but only while that button's object is
                // active in the hierarchy.
                if (Scenes.loseButton == null || !Scenes.loseButton.gameObject.activeInHierarchy) Print("no restart button on screen");
                else Scenes.loseButton.onClick.Invoke();
                return true;
            case "status":
                Status();
                return true;
        }
        // A known command whose arguments are wrong or do not parse also ends here, for example
        // "wait x", and Main reports it as unknown.
        return false;
    }

    static void Frame()
    {
        // The aim is converted before the engine frame runs, so code in this frame reads the
        // current mouse position.
        if (aim.HasValue && Camera.main != null) Input.mousePosition = Camera.main.WorldToScreenPoint(aim.Value);
        EngineLoop.Frame();
        // shown.Add returns false for a component already reported, so this one filter both picks
        // out new components and records them.
        foreach (HurtText h in UnityEngine.Object.FindObjectsOfType<HurtText>().Where(h => shown.Add(h)))
        {
            Print($"{(h is ItemTextEffect ? "heal" : "hurt")} text {h.text.text} {ColorName(h.text.color)} at {V(h.transform.position)}");
        }
        foreach (AnimEffect e in UnityEngine.Object.FindObjectsOfType<AnimEffect>().Where(e => shown.Add(e)))
        {
            Print($"effect {e.name.Replace("(Clone)", "")} at {V(e.transform.position)}");
        }
        foreach (RocketEffect r in UnityEngine.Object.FindObjectsOfType<RocketEffect>().Where(r => shown.Add(r))) Print("rocket");
        // This runs after reporting, so a component that appears and goes inactive within one
        // frame is still printed once.
        shown.RemoveWhere(c => !c.gameObject.activeInHierarchy);
        for (int i = 0; i < watches.Count; i++)
        {
            var (label, value, last) = watches[i];
            string now = value();
            if (now == last) continue;
            // The new value is stored even when it is null, so a thing that disappears and then
            // returns prints again.
            watches[i] = (label, value, now);
            if (now != null) Print($"{label}: {now}");
        }
    }

    /// <summary>
    /// White needs all three channels above 0.9, yellow needs red and green, and green needs green
    /// only. Every other colour, blue included, is named red: (1, 1, 0.5) gives yellow.
    /// </summary>
    static string ColorName(Color c) =>
        c.r > 0.9f && c.g > 0.9f && c.b > 0.9f ? "white" : c.r > 0.9f && c.g > 0.9f ? "yellow" : c.g > 0.9f ? "green" : "red";

    static void Watch()
    {
        void Add(string label, Func<string> value) => watches.Add((label, value, null));
        Content.gameStatus.gameState.Subscribe(s => Print($"state {s}"));
        Content.playerHP.prop.Subscribe(v => Print($"hp {v:0.#}"));
        Content.playerMaxHP.prop.Subscribe(v => Print($"max hp {v:0.#}"));
        Content.playerMoney.prop.Subscribe(v => Print($"money {v}"));
        Content.playerLevel.prop.Subscribe(v => Print($"level {v}"));
        Content.playerExp.prop.Subscribe(v => Print($"exp {v}"));
        Content.bossHP.prop.Subscribe(v => Print($"boss hp {v:0.#}"));
        Add("items", () => PlayerItem.Instance == null ? null : string.Join(", ", PlayerItem.Instance.itemList.Select(i => i.name)));
        Add("weapon", () => WeaponManager.Instance == null ? null : WeaponManager.Instance.weapon.Value?.cfg.name ?? "none");
        Add("recharging", () => PlayerControl.Instance == null ? null : PlayerControl.Instance.recharge.activeSelf.ToString());
        Add("E note", () => PlayerControl.Instance == null ? null : PlayerControl.Instance.eButton.activeSelf.ToString());
        Add("level up", () => PlayerControl.Instance?.GetComponent<LevelUpTrigger>().levelText.text);
        Add("HUD", () =>
        {
            GameUI ui = UnityEngine.Object.FindObjectOfType<GameUI>();
            return ui == null ? null : $"HP {ui.hpText.text} | {ui.moneyText.text}" + (ui.itemNameText.text == "" ? "" : $" | {ui.itemNameText.text}: {ui.itemDescText.text}");
        });
        // This getter never returns null. With no enemies left it gives an empty string, so
        // "enemies: " prints once when the last one goes.
        Add("enemies", () => string.Join(", ", UnityEngine.Object.FindObjectsOfType<EnemyController>().Select(e => $"{e.cfg.name} {e.state.Value}")));
        Add("on map", () => string.Join(", ", UnityEngine.Object.FindObjectsOfType<ItemOnMap>().Where(i => i.cfg != null).Select(i => i is GoldOnMap ? "gold" : i.cfg.name)));
        Add("lose panel", () => Scenes.loseButton == null ? null : Scenes.loseButton.gameObject.activeInHierarchy ? "shown" : "hidden");
        Add("shake camera", () => UnityEngine.Object.FindObjectOfType<VCamSwitch>()?.ShakeVcam.gameObject.activeSelf.ToString());
    }

    static void Status()
    {
        Print($"status: scene {SceneManager.GetActiveScene().name}, state {Content.gameStatus.gameState.Value}");
        PlayerControl p = PlayerControl.Instance;
        if (p != null)
        {
            // A WeaponManager is expected to exist whenever a player does; a null weapon prints as
            // none.
            Weapon w = WeaponManager.Instance.weapon.Value;
            Print($"  player {(p.onMobileMotion.gameObject.activeSelf ? "riding" : "on foot")} at {V(p.transform.position)} hp {Content.playerHP.prop.Value:0.#}/{Content.playerMaxHP.prop.Value:0.#} money {Content.playerMoney.prop.Value} level {Content.playerLevel.prop.Value} exp {Content.playerExp.prop.Value}");
            Print($"  items [{string.Join(", ", p.playerItem.itemList.Select(i => i.name))}] weapon {(w == null ? "none" : $"{w.cfg.name} clip {w.clipNum.Value}")}");
        }
        // Five and four decimals are enough to show the exact multiples of 1/64 unit that the
        // tests compare.
        if (Camera.main != null) Print($"  camera at {Camera.main.transform.position.x:F5}, {Camera.main.transform.position.y:F5} size {Camera.main.orthographicSize:F4}");
        foreach (EnemyController e in UnityEngine.Object.FindObjectsOfType<EnemyController>())
        {
            Print($"  enemy {e.cfg.name} hp {e.hp.Value:0.#} {e.state.Value} at {V(e.transform.position)}");
        }
        foreach (ItemOnMap i in UnityEngine.Object.FindObjectsOfType<ItemOnMap>().Where(i => i.cfg != null))
        {
            Print($"  {(i is GoldOnMap ? "gold" : "item " + i.cfg.name)} at {V(i.transform.position)}");
        }
        foreach (Box b in UnityEngine.Object.FindObjectsOfType<Box>()) Print($"  box {b.priceText.text} at {V(b.transform.position)}");
        foreach (EKeyDoor d in UnityEngine.Object.FindObjectsOfType<EKeyDoor>())
        {
            // Keys are listed only for a MapDoor whose config names at least one key; any other
            // door prints without a key part.
            string keys = d is MapDoor m && m.cfg.keys.Length > 0 ? $" needs {string.Join(", ", m.cfg.keys.Select(k => k.name))}" : "";
            Print($"  door {d.name}{keys} at {V(d.transform.position)}");
        }
        foreach (CoverScrollObj c in UnityEngine.Object.FindObjectsOfType<CoverScrollObj>()) Print($"  scenery at {V(c.transform.position)}");
    }
}
