// The start: loads the main menu, reads the player's keys and clicks from standard input line by
// line, runs frames, and prints the screen as text after each line.
using System;
using System.Globalization;
using System.Linq;
using Enemies;
using Inventory;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Debug lines are indented and tagged so they stand apart from the echoed "> " commands
        // and from the screen dump.
        Engine.LogOutput = line => Console.WriteLine("  log: " + line);
        // A fixed seed makes the game's random rolls repeat from run to run, so the same input
        // gives the same output.
        UnityEngine.Random.InitState(1);
        // Scenes must be registered before LoadFirst, because loading MainMenu runs the builder
        // registered under that name.
        Scenes.Register();
        Engine.LoadFirst("MainMenu");
        // Starts run at the head of a frame, so the first frame runs the menu's Start and Update
        // and the second reaches anything those Starts created.
        Engine.RunFrames(2);
        Print();
        string line;
        // The quit check comes before ReadLine, so once the game asks to quit no further input
        // line is consumed.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped silently: no echo, no frames, no
            // print.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // A bad command, such as an unknown key, a missing number or a button not on screen,
            // throws here and only its message is printed. Script errors inside a frame are logged
            // by the engine and never reach this catch.
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("  " + e.Message);
            }

            // After a quit request the screen is not printed again.
            if (!Engine.QuitRequested) Print();
        }

        if (Engine.QuitRequested) Console.WriteLine("The game asked to quit.");
    }

    /// <summary>
    /// wait N | scroll N | click LABEL | slider NAME VALUE | KEY[+KEY...] [N]: hold the keys for N
    /// frames (default 1). Keys: a letter or digit, esc, space, lmb, rmb.
    /// </summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // This keeps everything after the first word with its inner spaces, so "click Level up"
        // looks for the label "Level up".
        var rest = line.Substring(words[0].Length).Trim();
        switch (words[0].ToLowerInvariant())
        {
            case "wait":
                Engine.RunFrames(int.Parse(words[1]));
                return;
            case "scroll":
                // SetControl is only seen by the next frame, so the scroll value is live for
                // exactly one frame and then reads 0 again, giving a single wheel notch.
                Engine.SetControl("<Mouse>/scroll/y", float.Parse(words[1], CultureInfo.InvariantCulture));
                Engine.Frame();
                Engine.SetControl("<Mouse>/scroll/y", 0);
                Engine.Frame();
                return;
            case "click":
                // FindButton gives null when nothing matches, which becomes the message printed by
                // Main.
                Engine.Click(FindButton(rest) ?? throw new ArgumentException($"No button '{rest}' on screen."));
                Engine.Frame();
                return;
            case "slider":
                // The slider is matched by object name, ignoring case, and the frame after setting
                // it lets scripts react.
                var slider = Engine.All<Slider>().FirstOrDefault(s => Is(s.name, words[1])) ??
                             throw new ArgumentException($"No slider '{words[1]}' on screen.");
                slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
                Engine.Frame();
                return;
        }

        // For "w+lmb 3" this gives "<Keyboard>/w" and "<Mouse>/leftButton". Both are held for
        // three frames and then released. The release is queued but no frame runs here, so scripts
        // only see it in the first frame of the next command.
        var paths = words[0].Split('+').Select(Path).ToList();
        paths.ForEach(p => Engine.SetControl(p, 1));
        Engine.RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1);
        paths.ForEach(p => Engine.SetControl(p, 0));
    }

    /// <summary>
    /// Names are lowered first, so "W" and "w" give the same path. Any other name longer than one
    /// character, such as "shift", throws.
    /// </summary>
    private static string Path(string key) => key.ToLowerInvariant() switch
    {
        "lmb" => "<Mouse>/leftButton",
        "rmb" => "<Mouse>/rightButton",
        "esc" => "<Keyboard>/escape",
        "space" => "<Keyboard>/space",
        var k when k.Length == 1 && char.IsLetterOrDigit(k[0]) => "<Keyboard>/" + k,
        _ => throw new ArgumentException($"Unknown key '{key}'.")
    };

    private static bool Is(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>A button on screen by its name, or by its label or the label's start.</summary>
    private static Button FindButton(string label) =>
        Engine.All<Button>().FirstOrDefault(b => Is(b.name, label) ||
            b.GetComponentInChildren<TextMeshProUGUI>()?.text.StartsWith(label, StringComparison.OrdinalIgnoreCase) == true);

    /// <summary>
    /// Invariant culture keeps a dot as the decimal mark: a position of (2, -0.46) prints as "(2.0,
    /// -0.5)".
    /// </summary>
    private static string At(Component c) =>
        string.Create(CultureInfo.InvariantCulture, $"({c.transform.position.x:0.0}, {c.transform.position.y:0.0})");

    /// <summary>
    /// Objects without a Health component print nothing after their position.
    /// </summary>
    private static string Hp(Component c) => c.GetComponent<Health.Health>() is { } h ? $" health {h.currentHealth:0}" : "";

    public static void Print()
    {
        Console.WriteLine("  scenes: " + string.Join(", ", Engine.LoadedScenes) + (Time.timeScale == 0 ? "  (time stopped)" : ""));
        // Engine.All only yields active objects, so menu buttons appear here only while they are
        // shown.
        var menu = Engine.All<Button>().Where(b => Engine.SceneOf(b.gameObject) == "MainMenu").Select(b => b.name);
        if (menu.Any()) Console.WriteLine("  menu: " + string.Join(" | ", menu));

        var player = GameObject.FindWithTag("Player");
        var bars = GameObject.FindWithTag("PlayerUI")?.GetChildByName("Bars")?.GetComponentsInChildren<Slider>();
        // The first slider under Bars is read as health and the second as XP. The player line is
        // printed only when the player exists and exactly two bars have been built.
        if (player != null && bars?.Length == 2)
        {
            // level is a private instance field of PlayerStats, so it is read through reflection
            // from PlayerStats.Instance.
            var level = typeof(PlayerStats).GetField("level", System.Reflection.BindingFlags.NonPublic |
                                                               System.Reflection.BindingFlags.Instance)!.GetValue(PlayerStats.Instance);
            Console.WriteLine($"  player {At(player.transform)} facing {player.GetComponent<PlayerMovement>().GetPlayerDirection()}" +
                              $"  health bar {bars[0].value:0}/{bars[0].maxValue:0}  XP bar {bars[1].value:0}/{bars[1].maxValue:0}  level {level}");
        }

        var slots = GameObject.FindWithTag("PlayerUI")?.GetChildByName("Items")?.transform.Cast<Transform>().ToList();
        if (slots?.Count > 0)
            Console.WriteLine("  slots: " + string.Join(" ", slots.Select((slot, i) =>
            {
                // The slot's own background Image comes first in GetComponentsInChildren, so index
                // 1 is the Icon child's Image.
                var icon = slot.GetComponentsInChildren<Image>()[1];
                var count = slot.gameObject.GetChildComponentByName<TextMeshProUGUI>("Count")?.text;
                // An enabled Torch icon with count "3" in the third slot gives "3:Torchx3". A
                // disabled icon gives "3:-".
                var text = $"{i + 1}:{(icon.enabled ? icon.sprite?.name : "-")}{(string.IsNullOrEmpty(count) ? "" : "x" + count)}";
                // A white outline marks the selected slot, which is printed in brackets.
                return slot.GetComponent<Outline>().effectColor.Equals(Color.white) ? $"[{text}]" : text;
            })));

        void List(string label, System.Collections.Generic.IEnumerable<string> items)
        {
            var all = items.ToList();
            if (all.Count > 0) Console.WriteLine($"  {label}: " + string.Join(", ", all));
        }

        List("skeletons", Engine.All<Enemy>().Select(e => $"{At(e)}{Hp(e)}"));
        List("skulls", Engine.All<SkullBahaviour>().Select(s => $"{At(s)}{Hp(s)}"));
        List("trees", Engine.All<TreeLayerFix>().Select(t => $"{At(t)}{Hp(t)}"));
        List("ground items", Engine.All<GroundItem>().Select(g => $"{g.itemDetails.name} x{g.dropCount} {At(g)}"));
        // Placed torches are Instantiate copies named "Torch(Clone)", which sets them apart from
        // the scene's fixed "TorchLight".
        List("torches placed", Engine.All<TorchLightEffect>().Where(t => t.name.StartsWith("Torch(")).Select(At));
        List("level-up buttons", Engine.All<Button>().Where(b => b.name.StartsWith("LevelUpButton"))
            .Select(b => b.GetComponentInChildren<TextMeshProUGUI>().text));
        // GameObject.Find only finds active objects, so the overlay line appears only while the
        // pause overlay is open.
        if (GameObject.Find("EscMenu") is { } overlay)
            Console.WriteLine("  pause overlay shows: sliders " + string.Join(", ",
                overlay.GetComponentsInChildren<Slider>().Select(s => $"{s.name} {s.value:0}")) + " | Quit");
        if (GameObject.Find("GameOverScreen") != null) Console.WriteLine("  GAME OVER: press any key");
    }
}
