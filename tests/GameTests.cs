// Tests on the example's own scene, driven by the stand-in's frames and touches. The engine's
// state is static, so the tests are in one class, which xunit runs one test at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Example;

public class GameTests
{
    GameManager manager;

    /// <summary>
    /// xunit makes a new instance for each test, so this reset and Load run before every test.
    /// timeScale goes back to 1 because an earlier test may have ended a round at 0.
    /// </summary>
    public GameTests()
    {
        Time.timeScale = 1;
        Load();
        manager = Manager();
    }

    static void Until(Func<bool> done)
    {
        for (int frames = 0; !done(); frames++)
        {
            // 2000 frames is 100 s of game time, so a condition that never comes true fails the
            // test rather than hanging it.
            Assert.True(frames < 2000);
            Step();
        }
    }

    static void Tap(GameObject target, TouchPhase phase = TouchPhase.Began) =>
        Example.Tap(Camera.main.WorldToScreenPoint(target.transform.position), phase);

    /// <summary>
    /// SingleOrDefault makes the test fail if two bullets exist at once.
    /// </summary>
    static GameObject Bullet() => Engine.objects.SingleOrDefault(g => g.tag == "Tiro");
    /// <summary>
    /// Still(0) and Still(1) are Target0 and Target2; the drifting Target1 is skipped.
    /// </summary>
    static GameObject Still(int i) => Targets().Where(t => t.GetComponent<TargetDispersal>() == null).ElementAt(i);

    // A target that has just turned to the tag, so that it keeps it for 3 s.
    static GameObject Turned(int still, string tag)
    {
        var target = Still(still);
        // If the target already has the tag, this first wait lets that spell run out, so the next
        // wait catches a fresh flip.
        Until(() => target.tag != tag);
        Until(() => target.tag == tag);
        return target;
    }

    void AssertShown(bool score, bool over, bool clear)
    {
        Assert.Equal(score, manager.ScoreCanvas.gameObject.activeSelf);
        Assert.Equal(over, manager.GameOverCanvas.gameObject.activeSelf);
        Assert.Equal(clear, manager.GameClearCanvas.gameObject.activeSelf);
    }

    [Fact]
    public void FirstFrameStartsARound()
    {
        Assert.Equal(0, manager.GetScore());
        Assert.Equal("Score: 0", manager.scoreText.text);
        AssertShown(true, false, false);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ATapOnATargetFiresAtIt()
    {
        var player = GameObject.Find("Player").GetComponent<Shooting>();
        var target = Still(1);
        Tap(target, TouchPhase.Moved);
        Tap(player.gameObject);
        // A Moved touch on a target and a Began touch on the player itself fire nothing.
        Assert.Null(Bullet());

        Tap(target);
        var toTarget = (target.transform.position - player.transform.position).normalized;
        var velocity = Bullet().GetComponent<Rigidbody>().velocity;
        // In the tap's own frame the bullet is still at the player, since physics ran before the
        // Update that fired it.
        Assert.Equal(player.transform.position, Bullet().transform.position);
        Assert.True((velocity - toTarget * player.projectileSpeed).magnitude < 1);
        Assert.True((player.gunTransform.rotation.forward - toTarget).magnitude < 0.1f);
    }

    [Fact]
    public void ABulletScoresOnlyOnGreenAndEndsOnAWall()
    {
        var blue = Turned(0, "Comum");
        Tap(blue);
        // Passing 1 above the blue target shows the bullet went through it; after that it is left
        // to run until a wall ends it.
        Until(() => Bullet() == null || Bullet().transform.position.y > blue.transform.position.y + 1);
        Assert.NotNull(Bullet());
        Until(() => Bullet() == null);
        Assert.Equal(0, manager.GetScore());

        Tap(Turned(1, "Tesouro"));
        Until(() => manager.GetScore() == 1);
        Assert.Null(Bullet());
        Assert.Equal("Score: 1", manager.scoreText.text);
    }

    [Fact]
    public void AHitTargetHidesFor3Seconds()
    {
        var target = Still(0);
        Tap(target);
        Until(() => !target.GetComponent<Renderer>().enabled);
        Assert.False(target.GetComponent<SphereCollider>().enabled);
        // 2.9 s is 58 frames and 0.2 s adds 4 more, so the target comes back between 2.9 and 3.1 s
        // after the hit.
        Run(2.9f);
        Assert.False(target.GetComponent<Renderer>().enabled);
        Run(0.2f);
        Assert.True(target.GetComponent<Renderer>().enabled && target.GetComponent<SphereCollider>().enabled);
    }

    [Fact]
    public void TargetsFlipTagAndColourEvery3Seconds()
    {
        string[] Tags() => Targets().Select(t =>
        {
            Assert.Equal(t.tag == "Tesouro" ? Color.green : Color.blue, t.GetComponent<Renderer>().material.color);
            return t.tag;
        }).ToArray();
        // 1.5 s reads the tags midway between flips, away from any frame in which a flip happens.
        Run(1.5f);
        var first = Tags();
        Assert.All(first, tag => Assert.Contains(tag, new[] { "Comum", "Tesouro" }));
        Run(3);
        Assert.All(Tags().Zip(first), pair => Assert.NotEqual(pair.First, pair.Second));

        var target = Targets()[0];
        target.GetComponent<TargetStateChanger>().GameIsOnChanger(false);
        Run(3);
        Assert.Equal(first[0], target.tag);
        Run(3);
        Assert.Equal(first[0], target.tag);
    }

    [Fact]
    public void ADriftingTargetTurnsBackOnTargetsAndWalls()
    {
        var drift = Targets().Select(t => t.GetComponent<TargetDispersal>()).Single(d => d != null);
        var start = drift.transform.position;
        Step();
        Assert.Equal(1f, drift.direction.magnitude, 3);
        // One 0.05 s frame moved it 0.25 along its unit direction, a speed of 5 units per second.
        Assert.True((drift.transform.position - start - drift.direction * 0.25f).magnitude < 1e-4f);

        drift.direction = new Vector3(1, 0, 0);
        Until(() => drift.direction.x < 0);
        // It turned back short of x = 2.5, on meeting the target at x = 3 rather than the wall
        // edge at x = 5.
        Assert.True(drift.transform.position.x < 2.5f);
        drift.direction = new Vector3(0, 1, 0);
        // No target lies straight above, so this turn comes from the top wall.
        Until(() => drift.direction.y < 0);
    }

    [Fact]
    public void SixtySecondsLose()
    {
        // Calling the routine directly with 2 hides all three canvases and stops time; Load then
        // starts a full round for the timed part.
        manager.EndGameRoutine(2);
        AssertShown(false, false, false);
        Assert.Equal(0f, Time.timeScale);

        Load();
        manager = Manager();
        // 59.9 s is 1198 frames and 0.2 s adds four more, on either side of the 60 s limit.
        Run(59.9f);
        AssertShown(true, false, false);
        Run(0.2f);
        AssertShown(false, true, false);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void TheTenthPointWinsEvenInTheLastFrame()
    {
        // The frame in which 60 s pass, counted from the load.
        int last = 1;
        for (; Manager().ScoreCanvas.gameObject.activeSelf; last++) Step();

        // The 10th point comes from a bullet on a green target, in the physics of that frame.
        GameObject green;
        do
        {
            Time.timeScale = 1;
            Load();
            manager = Manager();
            // Nine points given directly leave one to win.
            for (int i = 0; i < 9; i++) manager.ScoreIncreaser();
            // Brings the round to just before its final frame, reloading until some target is
            // green at that point.
            for (int frame = 2; frame < last; frame++) Step();
            green = Targets().FirstOrDefault(t => t.tag == "Tesouro");
        } while (green == null);
        // A bullet copied straight onto the green target overlaps it in the next frame's physics,
        // which runs before Update.
        UnityEngine.Object.Instantiate(GameObject.Find("Player").GetComponent<Shooting>().projectilePrefab, green.transform.position, Quaternion.identity);
        Step();
        Assert.Equal(10, manager.GetScore());
        AssertShown(false, false, true);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void RestartStartsANewRound()
    {
        manager.EndGameRoutine(0);
        manager.Restart();
        Step();
        // The manager is fetched again after the frame, as the scene may have been rebuilt.
        manager = Manager();
        Assert.Equal("Score: 0", manager.scoreText.text);
        AssertShown(true, false, false);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void QuitLogsAndQuits()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        var log = new StringWriter();
        // Debug.Log writes to standard error, so swapping in a StringWriter captures the log.
        Console.SetError(log);
        manager.Quit();
        Assert.True(quit);
        Assert.Contains("Saindo do jogo...", log.ToString());
    }
}
