/*
 * Runs the game's scripts from the console. Start registers the two scene builders with Engine,
 * opens the menu and runs one frame. Main then prints Screen once, and again after each line of
 * standard input, which Play turns into button clicks and a run of frames with keys and axes held.
 * The builders only make objects and fill script fields, because Engine wakes the scripts after a
 * builder returns. Screen reads the running scene and GlobalLogic's game, so it needs Start to
 * have run first: before that, Camera.main finds no camera.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ZentaVia.Games.BCB.Asteroids;

/// <summary>
/// Does Unity's part for the game's scripts: builds the two scenes as the scene files would, runs
/// the frames with the player's input read from standard input, and prints what the screen shows.
/// </summary>
public static class Program
{
    /// <summary>
    /// Maps the short axis names used on an input line to the names that Input.GetAxis is asked
    /// for; any other name before '=' throws KeyNotFoundException in Play.
    /// </summary>
    static readonly Dictionary<string, string> _AxisNames = new Dictionary<string, string>
    {
        ["MouseX"] = "Mouse X",
        ["MouseY"] = "Mouse Y",
        ["Scroll"] = "Mouse ScrollWheel"
    };

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        // Reading stops at the end of input, when ReadLine returns null.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Play(line);
            Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// Registers the scenes, opens the menu and shows its first frame.
    /// </summary>
    public static void Start()
    {
        // Makes the F2 and F0 formats in Screen and the number parsing use '.' on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Engine.Open and SceneManager.LoadScene find the builders by these names; any other name
        // throws KeyNotFoundException.
        Engine.Scenes["MenuScene"] = BuildMenuScene;
        Engine.Scenes["GameScene"] = BuildGameScene;
        Engine.Open("MenuScene");
        // One frame with no input, so the menu's scripts get Start and Update before the first
        // Screen.
        Play("1");
    }

    /// <summary>
    /// One line of input: a number of frames, then what the player holds during them (key names,
    /// Mouse0, MouseX=, MouseY=, Scroll=) and click:NAME for a button.
    /// </summary>
    public static void Play(string line)
    {
        // "5 W MouseX=0.5 click:NewGameButton" clicks NewGameButton, then runs 5 frames with W
        // held and "Mouse X" at 0.5. A blank line leaves words empty, so words[0] throws.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var held = new HashSet<KeyCode>();
        var axes = new Dictionary<string, float>();
        foreach (var word in words.Skip(1))
        {
            // Splitting on both signs gives two parts for "click:X" and "MouseX=0.5", and one part
            // for a key name.
            var parts = word.Split('=', ':');
            if (parts[0] == "click")
            {
                // Only active objects match, the first in scene order; a name with no such object,
                // or with no Button, is passed over.
                var button = Engine.Objects.FirstOrDefault(o => o.name == parts[1] && o.activeInHierarchy)?.GetComponent<Button>();
                if (button != null && button.interactable)
                {
                    // Listeners run at once, before any of the line's frames.
                    button.onClick.Invoke();
                }
            }
            else if (parts.Length == 2)
            {
                axes[_AxisNames[parts[0]]] = float.Parse(parts[1], CultureInfo.InvariantCulture);
            }
            else
            {
                // The whole word must match a KeyCode name exactly, such as Space or Mouse0; any
                // other word throws.
                held.Add(Enum.Parse<KeyCode>(word));
            }
        }
        // Engine.Run counts the held keys as pressed only on the first of these frames.
        Engine.Run(int.Parse(words[0]), held, axes);
    }

    static void BuildMenuScene()
    {
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 10, -20);

        var belt = new GameObject("AsteroidBelt");
        belt.transform.position = new Vector3(0, 0, 5);
        // The three RealisticAsteroid scripts sit on prefabs that are outside the scene, so they
        // get no frames themselves.
        belt.AddComponent<AsteroidBelt>().AsteroidPrefabs = Enumerable.Range(1, 3)
            .Select(i => Engine.Prefab("RealisticAsteroid" + i).AddComponent<RealisticAsteroid>()).ToList();
        camera.AddComponent<OrbitAroundObject>().center = belt.transform;
        camera.AddComponent<LookAtObject>().ObjectToLookAt = belt.transform;

        var menu = new GameObject("SystemController").AddComponent<SystemController>();
        menu.ProgressBar = new GameObject("ProgressBar").AddComponent<RectTransform>();
        menu.ContinueButton = new GameObject("ContinueButton").AddComponent<Button>();
        menu.NewGameButton = new GameObject("NewGameButton").AddComponent<Button>();
        menu.NewGameText = new GameObject("NewGameText").AddComponent<Text>();
        menu.NewGameText.text = "Generating a new star system...";
    }

    static void BuildGameScene()
    {
        // The camera is also a moving body: Engine's physics step moves it by its Rigidbody and
        // checks its Collider for overlaps.
        var ship = new GameObject("ShipCamera") { tag = "MainCamera" };
        ship.AddComponent<Camera>();
        ship.AddComponent<Rigidbody>();
        ship.AddComponent<Collider>();
        ship.AddComponent<CameraScript>();
        var mount = new GameObject("MiningLaserMount");
        mount.transform.SetParent(ship.transform);
        // Set after SetParent, so this is the offset from the ship, and the mount moves and turns
        // with it.
        mount.transform.localPosition = new Vector3(0, -0.5f, 1);

        var laser = Engine.Prefab("MiningLaser");
        laser.AddComponent<Rigidbody>();
        laser.AddComponent<Collider>();
        var particles = Engine.Prefab("Particles");
        particles.AddComponent<DestroyOverTime>();
        var asteroid = Engine.Prefab("Asteroid").AddComponent<AsteroidGenerator>();
        // Seven parts, AsteroidPart0 to AsteroidPart6, each with AsteroidType equal to its index;
        // they have a Collider but no Rigidbody, so only moving bodies can start an overlap with
        // them.
        asteroid.AsteroidPrefabs = Enumerable.Range(0, 7).Select(type =>
        {
            var part = Engine.Prefab("AsteroidPart" + type);
            part.tag = "Asteroid";
            part.AddComponent<Collider>();
            var script = part.AddComponent<Asteroid>();
            script.AsteroidType = type;
            script.Particles = particles;
            return script;
        }).ToList();

        var controller = new GameObject("GameController").AddComponent<GameController>();
        controller.Asteroid = asteroid;
        controller.MiningLaserMount = mount.transform;
        controller.MiningLaserPrefab = laser.AddComponent<MiningLaser>();
        // Ten Images; Screen prints them in scene order, [G] for each one that is green.
        controller.ItemBorders = Enumerable.Range(0, 10).Select(i => new GameObject("ItemBorder" + i).AddComponent<Image>()).ToList();

        // One object for each InfoDisplays value, named after it, with its Text on the same
        // object.
        foreach (InfoDisplays display in Enum.GetValues(typeof(InfoDisplays)))
        {
            var info = new GameObject(display.ToString()).AddComponent<InfoDisplay>();
            info.Display = display;
            info.Mesh = info.gameObject.AddComponent<Text>();
        }
    }

    /// <summary>
    /// What the screen shows, and what the game holds.
    /// </summary>
    public static string Screen()
    {
        var game = GlobalLogic.Instance.Game;
        var camera = Camera.main.transform;
        var lines = new List<string> { $"scene {Engine.SceneName}, state {game.State}, time {Time.time:F2}, cursor {Cursor.lockState}" };
        foreach (var gameObject in Engine.Objects)
        {
            var text = gameObject.GetComponent<Text>();
            var button = gameObject.GetComponent<Button>();
            var bar = gameObject.GetComponent<RectTransform>();
            if (text != null)
            {
                // Replacing "\r\n" keeps multi-line text on a single output line; a disabled Text
                // is marked "(hidden)".
                lines.Add($"{gameObject.name}: {(text.enabled ? "" : "(hidden) ")}\"{text.text.Replace("\r\n", " ")}\"");
            }
            if (button != null)
            {
                lines.Add($"{gameObject.name}: {(button.interactable ? "enabled" : "disabled")}");
            }
            if (bar != null)
            {
                lines.Add($"{gameObject.name}: width {bar.sizeDelta.x:F0}");
            }
        }
        var borders = Engine.Objects.Select(o => o.GetComponent<Image>()).Where(i => i != null).ToList();
        if (borders.Count > 0)
        {
            lines.Add("items: " + string.Join(" ", borders.Select(i => i.color == Color.green ? "[G]" : "[ ]")));
        }
        lines.Add($"camera at {camera.position}, heading {camera.forward}");

        // Prefabs are not in Engine.Objects, so only Asteroid parts in the scene are counted here
        // and set against the game model's counts.
        var parts = Engine.Objects.Select(o => o.GetComponent<Asteroid>()).Where(a => a != null).ToList();
        lines.Add($"model: {game.Asteroids.Count} asteroids, {game.Asteroids.Sum(a => a.Parts.Count)} parts; scene: "
            + $"{Engine.Objects.Count(o => o.GetComponent<AsteroidGenerator>() != null)} asteroids, {parts.Count} parts, {parts.Count(p => p.gameObject.activeInHierarchy)} shown");
        // Sorted by cargo key, each shown as its CargoTypes name, e.g. "cargo: 3 of 10, <type> 3".
        lines.Add($"cargo: {game.TotalCargo} of {game.MaxCargo}" + string.Concat(game.Cargo.OrderBy(c => c.Key).Select(c => $", {(CargoTypes)c.Key} {c.Value}")));
        // Hidden parts are included when the nearest part is chosen.
        var nearest = parts.OrderBy(p => Vector3.Distance(p.transform.position, camera.position)).FirstOrDefault();
        if (nearest != null)
        {
            lines.Add($"nearest part: {(CargoTypes)nearest.AsteroidType} at {nearest.transform.position}, {Vector3.Distance(nearest.transform.position, camera.position):F1} away");
        }
        // GroupBy keeps the order in which names first appear; a name used 4 times shows as "NAME
        // x4".
        lines.Add("objects: " + string.Join(", ", Engine.Objects.GroupBy(o => o.name).Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key)));
        return string.Join(Environment.NewLine, lines);
    }
}
