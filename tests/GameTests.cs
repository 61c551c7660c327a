/*
 * Runs the example's scenes through Scenes.Load and Scenes.Step and checks the returned screen
 * lines and the objects and components left in the world. Every test shares the static state of
 * Host, so a test loads its own scene before stepping, and one resets Host.quit after setting it.
 * Run loads and steps, and Play steps whatever is loaded. Voice writes a WAV and points MICROPHONE
 * at it; the constructor clears that variable before each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one world per process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the example's scenes frame by frame, as the start does.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts with no microphone device
    /// unless it calls Voice.
    /// </summary>
    public GameTests() => Environment.SetEnvironmentVariable("MICROPHONE", null);

    static string Run(string scene, params string[] lines)
    {
        Scenes.Load(scene);
        return Play(lines);
    }

    /// <summary>
    /// Aggregate throws away every line but the last, so the result is the screen after the final
    /// frame, or "" when no lines are given.
    /// </summary>
    static string Play(params string[] lines) => lines.Aggregate("", (_, line) => Scenes.Step(line));
    /// <summary>
    /// The default empty line is a frame with no key held.
    /// </summary>
    static string[] Times(int frames, string line = "") => Enumerable.Repeat(line, frames).ToArray();
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// Unlike Find, this also counts inactive objects. Prefab templates are not in Host.objects, so
    /// only waves that have been instantiated are counted.
    /// </summary>
    static List<Sonic> Waves() => Host.objects.SelectMany(o => o.components).OfType<Sonic>().ToList();
    static playerctrl Player => GameManager.Instance.player;

    /// <summary>
    /// The console is restored in finally even if the action throws. Debug.Log writes to Console,
    /// so this captures what the game logs.
    /// </summary>
    static string Logged(Action action)
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    // A WAV for the microphone: silence, then samples whose mean loudness at sensitivity 2000 is as given.
    static void Voice(float loudness, float silence = 0)
    {
        var path = Path.Combine(Path.GetTempPath(), $"voice{loudness}.wav");
        // Worked example: loudness 100 gives 100 / 2000 × 32768 = 1638.4, stored as 1638. The stub
        // reads that back as 1638 / 32768 ≈ 0.05, and 0.05 × 2000 ≈ 100. The sign alternates per
        // sample, so the mean absolute value is still the level.
        short level = (short)Math.Round(loudness / 2000 * 32768);
        // Four seconds at 44100 Hz. The first `quiet` samples are left at zero.
        int count = 44100 * 4, quiet = (int)(44100 * silence);
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write("RIFF"u8);
            // RIFF size is the 36 header bytes after this field plus 2 bytes per 16-bit sample.
            w.Write(36 + count * 2);
            w.Write("WAVEfmt "u8);
            // fmt chunk of 16 bytes: PCM format 1, one channel, 44100 Hz, byte rate 88200 = 44100
            // × 2, block align 2, 16 bits.
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(44100);
            w.Write(88200);
            w.Write((short)2);
            w.Write((short)16);
            w.Write("data"u8);
            w.Write(count * 2);
            for (int i = 0; i < count; i++) w.Write((short)(i < quiet ? 0 : i % 2 == 0 ? level : -level));
        }
        Environment.SetEnvironmentVariable("MICROPHONE", path);
    }

    [Fact]
    public void MenuStartLoadsMainAndExitQuits()
    {
        Assert.StartsWith("Main", Run("Menu", "start"));
        // Host.quit is static, and Load does not reset it. It is cleared here so later tests and
        // the Main loop are not stopped.
        Run("Menu", "exit");
        Assert.True(Host.quit);
        Host.quit = false;
    }

    [Fact]
    public void EscapeAndTheMenuButtonLoadMenuAndMainStartsAfresh()
    {
        Run("Main", "");
        var first = GameManager.Instance;
        Assert.StartsWith("Menu", Play("escape"));
        Play("start", "");
        Assert.NotSame(first, GameManager.Instance);
        Assert.Equal(9, Player.health);
        Player.Damaged(9);
        Assert.Contains("[menu]", Play(""));
        Assert.StartsWith("Menu", Play("menu"));
    }

    [Fact]
    public void KeysWalkAndTurnThePlayerAndTheCameraFollows()
    {
        Run("Main", "w", "w", "s");
        // The test expects w, w, s to leave z at 0.1: two steps forward and one back at moveSpeed
        // 1 over 0.1 s frames.
        Assert.Equal(0.1f, Player.transform.position.z, 3);
        Play(Times(9, "d"));
        // Nine d frames turn the player to face +x, which is 10° a frame. One a frame afterwards
        // leaves it at 80°, checked below.
        Assert.Equal(1, Player.transform.forward.x, 3);
        Play("a", "w");
        Assert.Equal(MathF.Sin(80 * MathF.PI / 180), Player.transform.forward.x, 3);
        // The camera keeps the (0, 10, -6) offset that MainScene set.
        Assert.Equal(Player.transform.position + new Vector3(0, 10, -6), Find<aa>().transform.position);
    }

    [Fact]
    public void HealthDrainsTheBarFollowsAndZeroIsGameOver()
    {
        Run("Main", "");
        Assert.Equal(9, Player.health);
        Play(Times(19));
        Assert.Equal(9, Player.health);
        Play("");
        Assert.Equal(8, Player.health);
        // 188 is 235 × 8 / 10. rgb(0.2, 0.8, 0) is Color.Lerp from red to green at t = 0.8.
        Assert.Contains("hp=8 bar=188 rgb(0.2,0.8,0.0)", Play(""));
        string line = null;
        // Health drops one point every 20 frames (2 s of 0.1 s frames), so 160 frames take the
        // remaining 8 points to 0.
        Assert.Contains("Game Over", Logged(() => line = Play(Times(160))));
        Assert.Contains("hp=0 bar=0 rgb(1.0,0.0,0.0) \"0/2\" \"Game Over\" [menu]", line);
    }

    [Fact]
    public void SpaceSendsASenseWaveUnderTheCooldown()
    {
        Run("Main", "space");
        var wave = Assert.Single(Waves());
        Assert.Equal(SonicType.Sense, wave.type);
        Assert.Equal(60, wave.GetPower());
        // The waves here are sent at frame 1, then refused at frames 3 and 7. The space at frame
        // 11 is a full second (SonicTimer_CD 1) after the first and is accepted.
        Play("", "space");
        Assert.Single(Waves());
        Play("", "", "", "space");
        Assert.Single(Waves());
        Play("", "", "", "space");
        Assert.Equal(2, Waves().Count);
    }

    [Fact]
    public void AWaveBouncesOffTheWallFadesAndGoes()
    {
        Run("Main", "space");
        var wave = Find<Sonic>();
        var particles = wave.GetComponent<ParticleSystem>();
        int frame = 1, fading = 0;
        float farthest = 0;
        while (wave != null)
        {
            farthest = Math.Max(farthest, wave.transform.position.z);
            Play("");
            frame++;
            if (particles.stopped && fading == 0) fading = frame;
        }
        // The wall's near face is at z 3.5, and contact needs the centres closer than (1 + 0.5) /
        // 2 = 0.75. So the wave turns back with its centre between 3.25 and 3.5.
        Assert.InRange(farthest, 3.25f, 3.5f);
        Assert.Equal(-1.2f, wave.GetComponent<Rigidbody>().velocity.z, 3);
        Assert.Equal(36, fading);
        Assert.Equal(42, frame);
    }

    [Fact]
    public void ASenseWaveFlashesTheWallOnceUntilItGoesIdle()
    {
        Run("Main", "space");
        Play(Times(9));
        // Moves the player up to z = 1 so that the second wave's bounce timing differs from the
        // first's.
        Player.transform.position = new Vector3(0, 0, 1);
        Play("space");
        var second = Waves()[1];
        var animator = Find<Animator>();
        Play(Times(22));
        Assert.Equal(new[] { "Gone", "flash" }, animator.triggers);
        Play(Times(15));
        Assert.Equal(new[] { "Gone", "flash", "idel" }, animator.triggers);
        Assert.True(second.GetComponent<Rigidbody>().velocity.z > 0);
    }

    [Fact]
    public void TheEnemyWandersChasesAndHurtsOnTouch()
    {
        Run("Main", "");
        var destination = Find<NavMeshAgent>().destination.Value;
        // The first wander target lies within wanderRadius 2 of the spawn. NavMesh.SamplePosition
        // flattens it onto y = 0.
        Assert.InRange((destination - new Vector3(-8, 0, -8)).magnitude, 0, 2);
        Assert.Equal(0, destination.y);

        Scenes.Load("Main");
        // Puts the player 2 units from the enemy, inside senseRadius 3.
        Player.transform.position = new Vector3(-6, 0, -8);
        Play(Times(15));
        Assert.Equal(7, Player.health);
    }

    [Fact]
    public void EnergyPickupsCountSpinAndGo()
    {
        Run("Main", Times(9, "d"));
        // particleRot turns at 90° per second, which is 9° per 0.1 s frame, so nine frames give
        // 81°.
        Assert.Equal(MathF.Sin(81 * MathF.PI / 180), Find<particleRot>().transform.forward.x, 3);
        // After nine d frames the player faces +x, so w walks it toward the energy objects at x =
        // 2 and then x = 4.
        Assert.Contains("\"1/2\"", Play(Times(12, "w")));
        Assert.Contains("\"2/2\"", Play(Times(20, "w")));
        Assert.True(Find<EnergyObject>() == null);
    }

    [Fact]
    public void ALifePickupHealsUpToMaxHealth()
    {
        Run("Main", "");
        Player.Damaged(5);
        Play(Times(12, "s"));
        Assert.Equal(7, Player.health);
        // A fresh load puts the player at full health, and the pickup's 3 points do not raise it
        // past maxHealth 10.
        Run("Main", Times(12, "s"));
        Assert.Equal(10, Player.health);
    }

    [Fact]
    public void TheShipWinsOnlyWithEnoughEnergy()
    {
        // Forty backward frames reach the ship at z = -5 while no energy has been collected, and
        // the player stays active.
        Run("Main", Times(40, "s"));
        Assert.True(Player.gameObject.activeSelf);
        Play(Times(8, "w"));
        // Two calls reach goalEnergy 2 without walking to the energy objects.
        GameManager.Instance.GetEnergy();
        GameManager.Instance.GetEnergy();
        string line = null;
        Assert.Contains("Victory", Logged(() => line = Play(Times(8, "s"))));
        Assert.False(Player.gameObject.activeSelf);
        Assert.Contains("\"Victory\" [menu]", line);
        Player.Damaged(100);
        // Once Victory has been shown, lethal damage no longer produces Game Over.
        Assert.DoesNotContain("Game Over", Play(""));
    }

    [Fact]
    public void AQuietVoiceSendsAScaledSenseWaveAndSilenceNothing()
    {
        // With no microphone the scene starts and stays silent.
        Assert.True(Task.Run(() => Run("Main", Times(20))).Wait(5000));
        Assert.Empty(Waves());
        Voice(7);
        Run("Main", "", "");
        var wave = Assert.Single(Waves());
        Assert.Equal(SonicType.Sense, wave.type);
        // Precision 0 compares after rounding to whole numbers, so a power that is close to 60
        // passes.
        Assert.Equal(60, wave.GetPower(), 0);
        Play(Times(34));
        Assert.False(wave.GetComponent<ParticleSystem>().stopped);
        Play("");
        Assert.True(wave.GetComponent<ParticleSystem>().stopped);
    }

    [Fact]
    public void ALoudVoiceSendsAnAttackWaveAfterTheSharedCooldown()
    {
        Voice(100);
        Run("Main", "space", "");
        Assert.Single(Waves());
        Play(Times(8, "w"));
        Assert.Single(Waves());
        Play("w");
        var attack = Waves().Single(w => w.type == SonicType.Attack);
        Assert.Equal(80, attack.GetPower());
        Assert.Equal(Player.transform.position, Player.mat.vectors["_PlayerPos"]);
        // Nine w frames after the first two frames put the player at z 0.9, and the material holds
        // the same position.
        Assert.Equal(0.9f, Player.transform.position.z, 3);
    }

    [Fact]
    public void AnAttackWaveKillsTheEnemyAndASenseWaveDoesNot()
    {
        // The clip starts with 1.5 s of silence before the loud part.
        Voice(100, silence: 1.5f);
        Scenes.Load("Main");
        var enemy = Find<Enemy>();
        enemy.transform.position = new Vector3(0, 0, 2);
        Play("space");
        Play(Times(10));
        Assert.Equal(80, enemy.health);
        Play(Times(10));
        Assert.True(enemy == null);
    }

    [Fact]
    public void TheMicPlayerWalksTurnsAndFiresByVoiceAndSpace()
    {
        Assert.True(Task.Run(() => Run("Mic", "space")).Wait(5000));
        // ShootForce 100 through the stub's AddForce gives a velocity of 100 × 0.02 = 2.
        Assert.Equal(2, Find<destory>().GetComponent<Rigidbody>().velocity.z, 3);
        Play("w", "d");
        var mic = Find<M_mic_1>();
        Assert.Equal(0.1f, mic.transform.position.z, 3);
        Assert.Equal(MathF.Sin(10 * MathF.PI / 180), mic.transform.forward.x, 3);
        Assert.Equal(mic.transform.position, mic.mat.vectors["_PlayerPos"]);
        Voice(10);
        Run("Mic", "", "");
        Assert.Equal(2, Find<destory>().GetComponent<Rigidbody>().velocity.z, 3);
        Voice(100);
        Run("Mic", "", "");
        // A loud voice doubles the bullet speed to 4, while loudness 10 above leaves it at 2.
        Assert.Equal(4, Find<destory>().GetComponent<Rigidbody>().velocity.z, 3);
    }

    [Fact]
    public void MicBulletsVanishAtTheWallOrAfterTheirTime()
    {
        Run("Mic", "space");
        var bullet = Find<destory>();
        Play(Times(17));
        Assert.True(bullet == null);
        Play(Times(9, "d"));
        Play("space");
        bullet = Find<destory>();
        // Facing +x, the bullet misses the wall and lasts its CD_Timer of 3 s, which is 30 frames.
        // It is gone after one more frame.
        Play(Times(30));
        Assert.False(bullet == null);
        Play("");
        Assert.True(bullet == null);
    }

    [Fact]
    public void TouchingPrgeCountsWrappingAndSettingsLogOutOfRange()
    {
        // The three solid prge cubes are reached by walking back. With p_Maxprge 2 the count reads
        // 1, wraps to 0, then reads 1.
        Run("Mic", Times(12, "s"));
        var counter = Find<G_get>();
        Assert.Equal(1, counter.p_prge);
        Play(Times(20, "s"));
        Assert.Equal(0, counter.p_prge);
        Play(Times(20, "s"));
        Assert.Equal(1, counter.p_prge);
        Assert.DoesNotContain(Host.objects, o => o.tag == "prge");
        var log = Logged(() =>
        {
            M_mic_1.SetSensitivity(1000);
            M_mic_1.SetSensitivity(100);
            M_mic_1.SetThreshold(9);
            M_mic_1.SetThreshold(3);
        });
        // Only one setting of each pair logs.
        Assert.Equal("sensitivity out of range\nThreshold out of range\n", log);
    }
}
