/*
 * Plays the example's scenes through Play and Host and checks the game's rules by asserting on
 * score texts, Host.Markers strings, which buttons show, GameManager fields and saved PlayerPrefs
 * keys. Most tests open with Play.Start, which rewrites the prefs file, seeds the random generator
 * with 7 and loads a scene, so each run starts from the same seed and prefs. The assembly
 * attribute in Play keeps tests from running side by side, since they share Engine state and
 * statics. Time moves through Host.Wait or Engine.Frame, so each wait's length decides what the
 * next assertion sees.
 */
using System;
using System.Linq;
using MSP_Input;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The rules the jobs rest on.
public class ScoringRules
{
    [Fact]
    public void ASecondBarrelHitScoresOneAndAHalfMarker()
    {
        Play.Start("Clay");
        Play.Tap("Call");
        Host.Wait(0.6f);
        // The heading is set by hand instead of by Aim, so this first shot is expected to miss and
        // leave one spent shell. Aim then finds the clay for the second barrel.
        Play.Tilt(-60, 0);
        Play.Tap("Shoot");
        Assert.Equal("shell, -", Host.Markers("Shells"));
        Host.Wait(0.25f);
        Assert.True(Play.Aim());
        Play.Tap("Shoot");
        Assert.Equal("1", Play.Text("Score"));
        Assert.Equal("halfHit, blackShot x24", Host.Markers("Hits"));
    }

    [Fact]
    public void InDoublesEachClayScoresTwoAndThePairEndsOnTheSecond()
    {
        Play.Start("Clay2");
        Play.Tap("Call");
        Host.Wait(0.8f);
        Assert.True(Play.Aim());
        Play.Tap("Shoot");
        // Call stays hidden after the first clay of the pair is hit. Two hits worth two each give
        // 2 + 2 = 4, and Call comes back only then.
        Assert.False(Play.Shows("Call"));
        Host.Wait(0.25f);
        Assert.True(Play.Aim());
        Play.Tap("Shoot");
        Assert.Equal("4", Play.Text("Score"));
        Assert.Equal("emptyShell x2, blackShot x48", Host.Markers("Hits"));
        Assert.True(Play.Shows("Call"));
        Assert.Equal("shell x2", Host.Markers("Shells"));
    }

    [Fact]
    public void AnEmptyGunDoesNotShoot()
    {
        Play.Start("Clay");
        Play.Tap("Call");
        // Three taps against a gun holding two shells: the markers must show only two spent and
        // shotsPerRound must still read 2, so the third tap fires nothing.
        for (int i = 0; i < 3; i++)
        {
            Play.Tap("Shoot");
            Host.Wait(0.25f);
        }
        Assert.Equal("- x2", Host.Markers("Shells"));
        Assert.Equal(2, Play.Game.mspFps.shotsPerRound);
    }
}

public class SurvivalRules
{
    // Shoots every clay in sight until the given number of hits, or lets them land when hits is 0.
    static void PlayUntil(Func<bool> done, bool shoot)
    {
        // Time.time < 200 ends a loop whose condition never comes true, so the test fails on its
        // asserts instead of hanging.
        while (!done() && Time.time < 200)
        {
            Host.Wait(0.1f);
            // Aim is tried only while some clay is in front of the camera (z > 0), and Shoot is
            // tapped only once Aim has the crosshair within 4 pixels. With shoot false, the clays
            // are left to land.
            if (shoot && Host.Clays().Any(c => c.z > 0) && Play.Aim())
            {
                Play.Tap("Shoot");
            }
        }
    }

    [Fact]
    public void FiveHitsInARowClearAMissAndAddTen()
    {
        Play.Start("Survival");
        var ground = Play.Game.nextShotEvent;
        PlayUntil(() => ground.totalMisses == 1, false);
        Assert.Equal("fullHit, blackShot x2", Host.Markers("Hits"));
        // Stopping also when totalMisses leaves 1 ends the loop if another clay lands first, so
        // the asserts below fail rather than the loop running on.
        PlayUntil(() => Play.Game.shothsInARow == 5 || ground.totalMisses != 1, true);
        Assert.Equal(110, Play.Game.playerScore);
        Assert.Equal(0, ground.totalMisses);
        Assert.Equal("blackShot x3", Host.Markers("Hits"));
    }

    [Fact]
    public void AMissEndsTheStreakAndTheRunEndsWithTheAchievementAtAThousand()
    {
        Play.Start("Survival");
        PlayUntil(() => Play.Game.shothsInARow == 1, true);
        PlayUntil(() => Play.Game.nextShotEvent.totalMisses == 1, false);
        Assert.Equal(0, Play.Game.shothsInARow);
        // The score is set straight to 1000, so the threshold is already met when the run ends in
        // Lose after further misses.
        Play.Game.playerScore = 1000;
        PlayUntil(() => Play.Shows("Lose"), false);
        Assert.Equal("fullHit x3", Host.Markers("Hits"));
        Assert.Equal(1, PlayerPrefs.GetInt("SurvivalAchievment"));
    }

    [Fact]
    public void TheDelaysAndTheDoubleChanceKeepTheirLimits()
    {
        Play.Start("Survival");
        var game = Play.Game;
        // Each value written lies outside what its property keeps, so the reads give back 4, 1.5
        // and 5. The third argument of Assert.Equal is the number of decimal places compared.
        game.DelayForSurvival = 1.9f;
        game.DelayForSurvivalInit = 0.4f;
        game.ChanceForDoubleSurvival = 15.1f;
        Assert.Equal(4, game.DelayForSurvival, 3);
        Assert.Equal(1.5f, game.DelayForSurvivalInit, 3);
        Assert.Equal(5, game.ChanceForDoubleSurvival, 3);
        // After 100 seconds of play the delay is expected to have fallen to 3.6 and the double
        // chance to have risen to 6.
        Host.Wait(100);
        Assert.Equal(3.6f, game.DelayForSurvival, 1);
        Assert.Equal(6, game.ChanceForDoubleSurvival, 1);
    }

    [Fact]
    public void FiveShellsThenATimedReload()
    {
        Play.Start("Survival");
        for (int i = 0; i < 5; i++)
        {
            Host.Wait(0.25f);
            Play.Tap("Shoot");
        }
        Assert.Equal("emptyShell x5", Host.Markers("Shells"));
        Assert.True(Play.Shows("Reload"));
        Host.Wait(1.6f);
        Assert.Equal("shell x5", Host.Markers("Shells"));
        Assert.False(Play.Shows("Reload"));
    }
}

public class TournamentRules
{
    [Fact]
    public void ATieWithTheBestScoreWinsAndOneLessLoses()
    {
        Play.Start("Clay");
        var game = Play.Game;
        // Every opponent but one is zeroed, so the best score is 30 and only the player's score
        // decides. Round 25 makes ContinueBtn open a final panel: 29 loses, then the same game
        // continued with 30 ties and wins.
        game.opponents.ForEach(o => o.currentScore = 0);
        game.opponents[1].currentScore = 30;
        game.roundNumber = 25;
        game.playerScore = 29;
        game.ContinueBtn();
        Assert.True(game.finalPanelLoose.activeSelf);
        Assert.False(PlayerPrefs.HasKey("ClayShootingSilver"));

        game.playerScore = 30;
        game.ContinueBtn();
        Assert.True(game.finalPanelWin.activeSelf);
        Assert.Equal(30, game.ReturnHighestScore());
    }

    [Theory]
    [InlineData("Clay2", "Bronze", 25, "ClayDoubleSilver")]
    [InlineData("Skeet", "Silver", 35, "SkeetGold")]
    [InlineData("Skeet2", "Gold", 35, "SkeetDoubleGoldAchievment")]
    [InlineData("Rabbit", "Silver", 25, "RabbitsGold")]
    public void AWinUnlocksTheKeyOfItsDisciplineAndLevel(string scene, string level, int rounds, string key)
    {
        // Each row ends its tournament at its last round with a score of 1 and expects the row's
        // key saved as 1. Bronze unlocks a Silver key, Silver a Gold key, and Gold its Gold key.
        Play.Start(scene, level);
        Play.Game.roundNumber = rounds;
        Play.Game.playerScore = 1;
        Play.Game.ContinueBtn();
        Assert.Equal(1, PlayerPrefs.GetInt(key));
    }

    [Fact]
    public void OpponentsScoreTwoAHitAndFourAPairInDoubles()
    {
        foreach (var (scene, gain) in new[] { ("Clay", 2), ("Clay2", 4) })
        {
            Play.Start(scene);
            // One opponent always hits and one never does, so a single missed throw shows an
            // opponent's gain per throw: 2 in Clay, 4 in Clay2.
            var sure = Play.Game.opponents.First(o => o.name != "Player");
            var never = Play.Game.opponents.Last();
            sure.accuracy = 100;
            never.accuracy = 0;
            Play.CallAndMiss();
            Assert.Equal(gain, sure.currentScore);
            Assert.Equal(0, never.currentScore);
        }
    }

    [Fact]
    public void SkeetMovesTurnsSwitchesHouseAndGoldThrowsItsOwnTargets()
    {
        Play.Start("Skeet", "Gold");
        for (int round = 1; round <= 20; round++)
        {
            Play.Tap("Call");
            if (round == 19)
            {
                Assert.True(Engine.sceneObjects.First(o => o.tag == "Pigion").transform.position.x > 0);
            }
            Host.Wait(4);
            // Round 5's checks run after its throw and before Continue: the player must stand at
            // the second shooting position with a heading offset of -10.
            if (round == 5)
            {
                Assert.Equal(Play.Game.shootingPos[1].position, Play.Game.player.transform.position);
                Assert.Equal(-10, GyroAccel.GetHeadingOffset());
            }
            // Continue is expected after every fifth round, and Tap fails the test if the button
            // is not visible.
            if (round % 5 == 0)
            {
                Play.Tap("Continue");
            }
        }
        Assert.Equal(5, Play.Game.currentPigeonSkeet);
    }

    [Fact]
    public void RabbitStaysAtItsStation()
    {
        Play.Start("Rabbit");
        for (int round = 1; round <= 5; round++)
        {
            Play.CallAndMiss();
        }
        // After five missed throws the scores show, and the player must still be at the first
        // position with no heading offset.
        Assert.True(Play.Shows("Scores"));
        Assert.Equal(Play.Game.shootingPos[0].position, Play.Game.player.transform.position);
        Assert.Equal(0, GyroAccel.GetHeadingOffset());
    }
}

public class ThrowRules
{
    [Fact]
    public void TrapPicksItsSixThrowsByWeight()
    {
        Play.Start("Clay");
        var house = Play.Game.trapMachines[0];
        // The first six targets get throw forces 1 to 6, so each clay's rounded z velocity tells
        // which target was picked.
        for (int i = 0; i < 6; i++)
        {
            house.clayTargets[i] = new ClayTarget { throwForce = i + 1 };
        }
        // 3000 throws: dividing a group's count by 30 gives its percentage, so 930 clays at force
        // 1 read as 31, within 3 of the expected weight.
        for (int n = 0; n < 3000; n++)
        {
            house.StartCoroutine(house.SpawnPigeons(1, Vector3.right, 0));
        }
        var counts = Engine.sceneObjects.Where(o => o.tag == "Pigion").GroupBy(o => (int)Math.Round(o.GetComponent<Rigidbody>().velocity.z))
            .OrderBy(g => g.Key).Select(g => g.Count() / 30f).ToArray();
        var expected = new[] { 31f, 15, 15, 15, 10, 14 };
        // counts follows the order of the keys, so all six forces must appear for index i to mean
        // force i + 1.
        Assert.All(Enumerable.Range(0, 6), i => Assert.InRange(counts[i], expected[i] - 3, expected[i] + 3));
    }

    [Fact]
    public void RabbitThrowsFromARandomHouse()
    {
        Play.Start("Rabbit");
        // Select is lazy, so the twelve throws run in turn only when Distinct().Count() walks
        // them. The house whose spawn point is nearest the clay just after Call counts as its
        // start.
        var starts = Enumerable.Range(0, 12).Select(i =>
        {
            Play.Tap("Call");
            var clay = Engine.sceneObjects.First(o => o.tag == "Pigion").transform.position;
            var house = Play.Game.trapMachines.OrderBy(h => Vector3.Distance(h.spawnPoint.position, clay)).First();
            Host.Wait(4);
            if (Play.Shows("Continue"))
            {
                Play.Tap("Continue");
            }
            return house;
        }).Distinct().Count();
        Assert.Equal(3, starts);
    }

    [Fact]
    public void AMissedPairEndsOnItsSecondClay()
    {
        Play.Start("Clay2");
        Play.Tap("Call");
        Host.Wait(0.6f);
        var clays = Engine.sceneObjects.Where(o => o.tag == "Pigion").ToList();
        // A destroyed clay converts to false, so this steps one 1/60-second frame at a time until
        // the first clay is gone.
        while (clays[0])
        {
            Host.Wait(1 / 60f);
        }
        Assert.Equal(1, Play.Game.doubleClaycount);
        Assert.False(Play.Shows("Call"));
        Host.Wait(1);
        Assert.Equal(2, Play.Game.doubleClaycount);
        Assert.True(Play.Shows("Call"));
    }

    [Fact]
    public void SpwanManagerWaitsForNextPigeon()
    {
        Play.Start("Clay");
        // Built by hand: four spawn points at (0, 1, 10), a cube with a Renderer for each, and the
        // first house's pigeon as the clay.
        var spawner = new GameObject("Spawner").AddComponent<SpwanManager>();
        spawner.spwanPointsArr = Enumerable.Range(0, 4).Select(i => new GameObject("SpawnPoint").transform).ToArray();
        Array.ForEach(spawner.spwanPointsArr, p => p.position = new Vector3(0, 1, 10));
        spawner.spawnCubes = spawner.spwanPointsArr.Select(p => new GameObject("SpawnCube").AddComponent<Renderer>().gameObject).ToArray();
        spawner.pigion = Play.Game.trapMachines[0].pigeon.transform;
        Func<int> lit = () => spawner.spawnCubes.Count(c => c.GetComponent<Renderer>().material.color.Equals(Color.red));
        Host.Wait(1.05f);
        Assert.Equal(1, lit());
        Assert.Single(Host.Clays());
        // Five seconds on, the clay is gone but the cube stays lit until NextPigeon. After that
        // call, all cubes go dark within 0.1 seconds and one lights with a new clay a second
        // later.
        Host.Wait(5);
        Assert.Equal(1, lit());
        Assert.Empty(Host.Clays());
        spawner.NextPigeon();
        Host.Wait(0.1f);
        Assert.Equal(0, lit());
        Host.Wait(1);
        Assert.Equal(1, lit());
        Assert.Single(Host.Clays());
    }
}

public class SettingsAndStoreRules
{
    [Fact]
    public void GyroControlIgnoresSwipesAndAmplifiesTheTilt()
    {
        // Under gyro control, sensitivity 2 turns a 10-degree tilt into 20 on the pivot, and a
        // 300-pixel swipe leaves the player unturned.
        Play.Start("Clay", prefs: "showTut=1\ncontrolTypeInt=0\nSensativityGyro=2\n");
        Assert.True(Play.Shows("ResetView"));
        Host.Swipe(300, 0);
        Assert.Equal(0, Play.Game.player.transform.eulerAngles.y, 1);
        Play.Tilt(10, 0);
        Assert.Equal(20, Play.Find<GyroAccel>("Pivot").transform.localRotation.eulerAngles.y, 1);
    }

    [Fact]
    public void TouchControlSkipsTheGyroSensitivity()
    {
        // GyroAccel is switched on by hand so the tilt is read, and touch control must leave 10
        // degrees at 10. Play.Start resets the amplifiers to 1, so the gyro test's 2 cannot leak
        // in.
        Play.Start("Clay", prefs: "showTut=1\ncontrolTypeInt=1\nSensativityGyro=2\n");
        Play.Find<GyroAccel>("Pivot").enabled = true;
        Play.Tilt(10, 0);
        Assert.Equal(10, Play.Find<GyroAccel>("Pivot").transform.localRotation.eulerAngles.y, 1);
    }

    [Fact]
    public void AnApprovedNoAdsPurchaseStopsTheAds()
    {
        Play.Start("MenuInicial");
        UnityPurchasing.ApprovePurchase(Purchaser.productNoADS);
        Assert.Equal(1, PlayerPrefs.GetInt("hasAds"));
        // Host.Start keeps the prefs the purchase wrote, which Play.Start would overwrite. Sixty
        // seconds without shooting reach Lose, and no log line may contain Ad:.
        Host.Start("Survival", "Bronze");
        Host.Wait(60);
        Assert.True(Play.Shows("Lose"));
        Assert.False(Play.Logged("Ad:"));
    }
}

public class HelperRules
{
    [Fact]
    public void MultiKeyDictionaryGrowsOnReadButNotOnCheck()
    {
        // ContainsKey only looks, while reading map[key] creates the inner map, so b is found
        // after being read even though it is empty.
        var map = new MultiKeyDictionary<string, int, string>();
        Assert.False(map.ContainsKey("a", 1));
        Assert.False(map.ContainsKey("a"));
        map["a"][1] = "x";
        Assert.True(map.ContainsKey("a", 1));
        Assert.False(map.ContainsKey("a", 2));
        Assert.Empty(map["b"]);
        Assert.True(map.ContainsKey("b"));
    }

    [Fact]
    public void NoiseDriftsSmoothlyWithinOne()
    {
        Play.Start("MenuInicial");
        // Two Noise objects built alike must still differ at some frame. Over 120 frames of 1/60
        // second, each value stays within -1 to 1 and moves less than 0.1 per frame.
        var noise = new Noise(1);
        var other = new Noise(1);
        float last = noise.Update(), first = last;
        bool differs = false;
        for (int i = 0; i < 120; i++)
        {
            Engine.Frame(1 / 60f);
            float v = noise.Update();
            Assert.InRange(v, -1, 1);
            Assert.True(Math.Abs(v - last) < 0.1f);
            differs |= Math.Abs(v - other.Update()) > 0.01f;
            last = v;
        }
        Assert.NotEqual(first, last);
        Assert.True(differs);
    }
}
