/*
 * Each test starts a fresh Game with the first screen discarded, then drives the game only through
 * Game.Command and reads back the printed screen. Do runs commands in order and keeps the output
 * of the last one alone. Until steps 0.02 s at a time until a text appears, failing after 3000
 * frames, which is 60 s of game time. Engine and the scripts keep static state, so each test loads
 * Level or Demo before it relies on a scene.
 */
using System;
using System.IO;
using Xunit;

// Each test starts the game as play/ does and types commands; Do gives the last one's screen.
public class GameTests
{
    public GameTests()
    {
        // Swallows the Menu screen that Start prints.
        Console.SetOut(new StringWriter());
        Game.Start();
    }

    static string Do(params string[] commands)
    {
        var screen = new StringWriter();
        foreach (string command in commands)
        {
            // A new writer for each command drops the output of the earlier ones.
            Console.SetOut(screen = new StringWriter());
            Game.Command(command);
        }
        return screen.ToString();
    }

    static void Until(string text)
    {
        for (int frame = 0; !Do("wait 0.02").Contains(text); frame++)
        {
            Assert.True(frame < 3000, text);
        }
    }

    [Theory]
    [InlineData("esc")]
    [InlineData("Quit")]
    public void MenuSetsVolumePlaysAnimationOpensLevelAndQuits(string quit)
    {
        // setVol and LoadAnim are Menu methods reached through UIEvent, the first with its
        // argument converted to -20.
        Assert.Contains("Vol -20 dB, animation played", Do("setVol -20", "LoadAnim"));
        Assert.StartsWith("Level", Do("LoadScene Level"));
        // Both the Escape key and the Quit method must set Application.quitting, which shows as ",
        // quit".
        Assert.Contains("Menu, time scale 1, quit", Do("LoadScene Menu", quit));
    }

    [Fact]
    public void ClickOnFreeSpotBuildsChosenTowerAndNothingElseBuilds()
    {
        Assert.Contains("standard tower on spot 8,7", Do("LoadScene Level", "click 8 7"));
        // A UI event clicks where the pointer is: over spot 8,7, free in the fresh level.
        Assert.DoesNotContain("tower on", Do("LoadScene Level", "selMissile true"));
        // The second click on 8,7 hits an occupied spot, and 11.5,7 is 3.5 from the nearest spots,
        // outside their radius of 1, so neither builds.
        string screen = Do("selStandard false", "click 8 7", "selLaser true", "click 8 7", "click 11.5 7", "click 15 7");
        Assert.Contains("panels:\nmissile tower on spot 8,7\nlaser tower on spot 15,7\nlaser beam", screen);
    }

    [Fact]
    public void EnemiesComeAtTheirIntervalEachAtTheEndCostsALifeAndTheLastLoses()
    {
        Assert.Contains("alive 2\n", Do("LoadScene Level", "click 8 7", "wait 1.1"));
        string screen = Do("wait 12.9");
        Assert.Contains("alive 3\nlives 3\n", screen);
        // Splitting on "enemy at" gives 4 parts, so exactly 3 enemies are on screen.
        Assert.Equal(4, screen.Split("enemy at").Length);
        Assert.Contains("alive 2\nlives 2\n", Do("wait 1"));
        // Reloading restores 3 lives and starts the first enemy at once.
        Assert.Contains("time scale 1\nalive 1\nlives 3\npanels:\nenemy at", Do("LoadScene Level"));
        // After all 5 enemies reach the end, no lives are left, time stops and only the fail panel
        // is shown.
        Assert.Contains("time scale 0\nalive 0\nlives 0\npanels: fail\n", Do("wait 17"));
        Assert.Contains("quit", Do("LoadScene Level", "Quit"));
    }

    [Fact]
    public void BulletTowersHitTheEnemyMetAndKillWithExplosionGone1sLater()
    {
        Assert.Contains("HP bar 0.88, speed 2", Do("LoadScene Level", "selLaser true", "click 8 13", "selStandard true", "click 8 7", "wait 4.5"));
        Do("LoadScene Level", "click 8 7", "click 8 13");
        Until("HP bar 0.88");
        Until("explosions 1");
        // The explosion is still there 0.9 s after it appears and gone 0.2 s later, so its
        // lifetime lies between them.
        Assert.Contains("explosions 1", Do("wait 0.9"));
        Assert.Contains("explosions 0", Do("wait 0.2"));
    }

    [Fact]
    public void BulletWhoseTargetDiedDisappearsAndTowerTakesNextEnemy()
    {
        Do("LoadScene Level", "click 8 7");
        Until("bullets 1");
        // Kills the targeted enemy directly, outside any command, while a bullet is on its way.
        UnityEngine.Object.FindObjectsOfType<Mon>()[0].GetDam(1000);
        // Two frames later the orphaned bullet has disappeared and the explosion is showing.
        Assert.Contains("bullets 0, explosions 1", Do("wait 0.04"));
        Until("HP bar 0.88");
    }

    [Fact]
    public void LaserDamagesAndSlowsNearestEnemyFor3sAndStopsWithNoTarget()
    {
        Do("LoadScene Level", "selLaser true", "click 8 7");
        Until("laser beam on, sound on");
        // Only the nearest enemy is hurt and slowed to speed 1, while the one behind it keeps
        // speed 2.
        Assert.Matches(@"on\nenemy at .*HP bar 0\.9\d, speed 1\nenemy at .*speed 2\n", Do("wait 0.5"));
        Assert.Contains("HP bar 0.75, speed 1\n", Do("wait 2.4"));
        Assert.Contains("HP bar 0.75, speed 2\n", Do("wait 0.2"));
        Assert.Contains("laser beam off, sound off", Do("wait 20"));
    }

    [Fact]
    public void ClearingLastWaveWithLivesLeftShowsWinPanel1sLater()
    {
        Do("LoadScene Level", "click 8 7", "selMissile true", "click 8 13", "selLaser true", "click 15 7");
        // Steps until the spawner's static flag says that the last wave has been sent.
        for (int frame = 0; !Spawn.isDone; frame++)
        {
            Assert.True(frame < 3000);
            Do("wait 0.02");
        }
        // The win panel must appear between 0.9 s and 1.1 s after that.
        Assert.DoesNotContain("win", Do("wait 0.9"));
        Assert.Contains("lives 3\npanels: win\n", Do("wait 0.2"));
    }

    [Fact]
    public void EscPausesWithNothingMovingOrCountingDownAndEscOrBackToGameGoesOn()
    {
        string paused = Do("LoadScene Level", "wait 0.5", "esc");
        Assert.Contains("time scale 0\nalive 1\nlives 3\npanels: pause\n", paused);
        // With time scale 0 every deltaTime is 0, so 5 s of frames print the very same screen.
        Assert.Equal(paused, Do("wait 5"));
        Assert.Contains("time scale 1\nalive 1\nlives 3\npanels:\n", Do("esc"));
        Assert.Contains("time scale 1\nalive 1\nlives 3\npanels:\n", Do("esc", "backToGame"));
    }

    [Fact]
    public void DemoBuildsOnFreeBaseSpotAndPrintsEveryHit()
    {
        // Demo prints the object it hit, as "name (type)", before the screen is printed.
        Assert.StartsWith("spot 5,5 (UnityEngine.GameObject)\nDemo", Do("LoadScene Demo", "click 5 5"));
        string tower = "demo (UnityEngine.GameObject)\n";
        // A click on the occupied spot prints the demo object twice and builds nothing new.
        Assert.Equal(tower + tower + "Demo, time scale 1\ndemo tower on spot 5,5\n", Do("click 5 5"));
    }
}
