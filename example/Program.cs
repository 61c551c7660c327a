// The start: does the host's part. It builds the scenes Menu, Main and Mic in code, as the engine's
// scene files would hold them (no art), loads one and runs one frame of 0.1 s for each line of
// standard input, whose words are the keys held (w a s d space escape) or the buttons pressed
// (start exit menu), then prints one line of what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Maps each button name, which is also the input word that clicks it, to the button and its
    /// action. Entries outlive their scene. After a load the old Button is destroyed and compares
    /// equal to null, so Step skips it until a later Press of the same name replaces the entry.
    /// </summary>
    static readonly Dictionary<string, (Button button, Action click)> buttons = new Dictionary<string, (Button, Action)>();

    /// <summary>
    /// Registers the three builders again on every call, overwriting the same keys. Host.Load then
    /// removes the old world, runs the named builder and calls Awake. Any other name fails at the
    /// host's dictionary lookup.
    /// </summary>
    public static void Load(string scene)
    {
        Host.scenes["Menu"] = MenuScene;
        Host.scenes["Main"] = MainScene;
        Host.scenes["Mic"] = MicScene;
        Host.Load(scene);
    }

    /// <summary>
    /// Empty entries are dropped, so "  w   space " gives w and space. Clicks run before the frame,
    /// and every word, button name or not, is also held as a key for this frame.
    /// </summary>
    public static string Step(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A hidden button, such as menu before it is shown, ignores its word.
        foreach (var w in words)
            if (buttons.TryGetValue(w, out var b) && b.button != null && b.button.gameObject.activeSelf) b.click();
        Host.Frame(0.1f, words);
        return Screen();
    }

    /// <summary>
    /// A box collider is added only when size.x is positive. With the default zero size an object
    /// gets no contacts and is left out of Screen's object list. A prefab stays out of the scene
    /// and serves only as an Instantiate template.
    /// </summary>
    static GameObject Make(string name, float x, float z, string tag = "Untagged", Vector3 size = default, bool trigger = false, bool prefab = false)
    {
        var go = new GameObject(name, prefab) { tag = tag };
        go.transform.position = new Vector3(x, 0, z);
        if (size.x > 0)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
        }
        return go;
    }

    static Vector3 Cube(float side) => new Vector3(side, side, side);

    static Text Label(string name, string text, bool shown = true)
    {
        var label = Make(name, 0, 0).AddComponent<Text>();
        label.text = text;
        label.gameObject.SetActive(shown);
        return label;
    }

    static Button Press(string name, Action click, bool shown = true)
    {
        var button = Make(name, 0, 0).AddComponent<Button>();
        button.gameObject.SetActive(shown);
        buttons[name] = (button, click);
        return button;
    }

    static void MenuScene()
    {
        var ui = Make("Canvas", 0, 0).AddComponent<UI>();
        ui.gameObject.AddComponent<Menu>();
        Press("start", ui.start);
        Press("exit", ui.exit);
    }

    /// <summary>
    /// The template is a prefab with a 0.5 trigger cube. Instantiate copies its fields, including
    /// the type set here, into each live wave.
    /// </summary>
    static Sonic Wave(string name, SonicType type)
    {
        var wave = Make(name, 0, 0, "sonic", Cube(0.5f), true, true);
        wave.AddComponent<Rigidbody>();
        wave.AddComponent<ParticleSystem>();
        var sonic = wave.AddComponent<Sonic>();
        sonic.type = type;
        return sonic;
    }

    static void MainScene()
    {
        var player = Make("Player", 0, 0, "Player", new Vector3(1, 2, 1));
        player.AddComponent<Rigidbody>();
        player.AddComponent<AudioSource>();
        var pc = player.AddComponent<playerctrl>();
        pc.maxHealth = 10;
        pc.moveSpeed = 1;
        pc.SonicTimer_CD = 1;
        pc.mat = new Material();
        pc.Name = "_PlayerPos";
        pc.player = player.transform;

        var cam = Make("Camera", 0, -6).AddComponent<aa>();
        // Make put the camera at (0, 0, -6). This moves it to its offset, (0, 10, -6).
        cam.transform.position = cam.offset = new Vector3(0, 10, -6);
        cam.PlayerPos = player.transform;

        var gm = Make("GameManager", 0, 0).AddComponent<GameManager>();
        gm.lifeLossFrequency = 2;
        gm.goalEnergy = 2;
        gm.player = pc;
        gm.senseSonic = Wave("SenseWave", SonicType.Sense);
        gm.attackSonic = Wave("AttackWave", SonicType.Attack);

        var ui = Make("Canvas", 0, 0).AddComponent<UIManager>();
        var bar = Make("HPBar", 0, 0);
        // Screen prints this width as bar=. The tests expect 188 at 8 of 10 health, which is 235 ×
        // 8 / 10.
        bar.AddComponent<RectTransform>().sizeDelta = new Vector2(235, 45);
        ui.HPBar = bar.AddComponent<Image>();
        ui.HPBar.color = Color.green;
        ui.energy = Label("Energy", "0/2");
        ui.victory = Label("Victory", "Victory", false);
        ui.gameOver = Label("GameOver", "Game Over", false);
        ui.menu = Press("menu", gm.LoadMenu, false);

        // The wall spans x -5 to 5 and z 3.5 to 4.5, across the path ahead of the start.
        var wall = Make("Wall", 0, 4, "wall", new Vector3(10, 4, 1));
        wall.AddComponent<Animator>();
        wall.AddComponent<flashingCOL>().Timer_FlashCD = 1;

        var enemy = Make("Enemy", -8, -8, "enemy", new Vector3(1, 2, 1));
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<NavMeshAgent>().speed = 1;
        var e = enemy.AddComponent<Enemy>();
        e.health = 80;
        e.attackPower = 2;
        var ai = enemy.AddComponent<MovingAI>();
        ai.wanderRadius = 2;
        ai.senseRadius = 3;
        ai.sensePeriod = 2;

        foreach (var x in new[] { 2f, 4f })
        {
            var energy = Make("Energy", x, 0, "energy", Cube(1), true);
            energy.AddComponent<EnergyObject>();
            energy.AddComponent<particleRot>().speed = new Vector3(0, 90, 0);
        }
        Make("Life", 0, -2, "life", Cube(1), true).AddComponent<LifeObject>().value = 3;
        Make("Ship", 0, -5, "ship", Cube(2), true).AddComponent<Ship>();
    }

    static void MicScene()
    {
        var bullet = Make("Bullet", 0, 0, "bullet", Cube(0.3f), true, true);
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<destory>().CD_Timer = 3;

        var player = Make("Player", 0, 0, "Player", new Vector3(1, 2, 1));
        player.AddComponent<G_get>().p_Maxprge = 2;
        var mic = player.AddComponent<M_mic_1>();
        mic.moveSpeed = 1;
        mic.ShootForce = 100;
        mic.SonicTimer_CD = 1;
        mic.sonic = bullet;
        mic.mat = new Material();
        mic.Name = "_PlayerPos";
        mic.player = player.transform;

        Make("Wall", 0, 4, "wall", new Vector3(10, 4, 1));
        // Solid prge cubes at z -2, -4 and -6, reached by walking back.
        foreach (var z in new[] { -2f, -4f, -6f }) Make("Prge", 0, z, "prge", Cube(1));
    }

    /// <summary>
    /// One or two decimals per coordinate: 2 gives 2.0, and 1.256 gives 1.26.
    /// </summary>
    static string At(Vector3 v) => $"({v.x:0.0#},{v.y:0.0#},{v.z:0.0#})";

    // One line: scene, time, health and HP bar, texts and buttons showing, camera, then each object
    // in the world with its position and heading, and what it holds.
    public static string Screen()
    {
        var line = new List<string> { Host.scene, $"t={Host.time:0.0}" };
        // Only Main builds a UIManager, so Menu and Mic lines have no health part. When one
        // exists, GameManager.Instance must be set too.
        var ui = Object.FindObjectOfType<UIManager>();
        if (ui != null)
        {
            var c = ui.HPBar.color;
            line.Add($"hp={GameManager.Instance.player.health} bar={ui.HPBar.GetComponent<RectTransform>().sizeDelta.x:0.#} rgb({c.r:0.0#},{c.g:0.0#},{c.b:0.0#})");
        }
        // Inactive objects are dropped, so hidden labels and buttons and a deactivated player
        // leave the line.
        var shown = Host.objects.Where(o => o.activeSelf).ToList();
        line.AddRange(shown.SelectMany(o => o.components).OfType<Text>().Select(t => $"\"{t.text}\""));
        line.AddRange(shown.SelectMany(o => o.components).OfType<Button>().Select(b => $"[{b.gameObject.name}]"));
        line.AddRange(shown.SelectMany(o => o.components).OfType<aa>().Select(a => "camera" + At(a.transform.position)));
        // Only objects with a box collider are listed, in creation order.
        foreach (var o in shown.Where(o => o.GetComponent<BoxCollider>() != null))
        {
            var f = o.transform.forward;
            // The angle runs from +z toward +x: forward (0, 0, 1) gives 0°, and (1, 0, 0) gives
            // 90°.
            var text = $"{o.name}{At(o.transform.position)}{MathF.Round(MathF.Atan2(f.x, f.z) * 180 / MathF.PI)}°";
            if (o.GetComponent<Sonic>() is Sonic s) text += $" {s.type}:{s.GetPower():0.#}" + (o.GetComponent<ParticleSystem>().stopped ? " fading" : "");
            if (o.GetComponent<Enemy>() is Enemy e) text += $" hp={e.health}";
            if (o.GetComponent<Animator>() is Animator a) text += " anim=" + (a.triggers.LastOrDefault() ?? "-");
            if (o.GetComponent<G_get>() is G_get g) text += $" prge={g.p_prge}";
            line.Add(text);
        }
        return string.Join(" ", line);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // The loop ends when Application.Quit sets Host.quit, or when standard input ends.
        Scenes.Load(args.Length > 0 ? args[0] : "Menu");
        string input;
        while (!Host.quit && (input = Console.ReadLine()) != null) Console.WriteLine(Scenes.Step(input));
    }
}
