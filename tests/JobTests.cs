/*
 * Drives the example's scenes through the Play, Host and Engine helpers under xUnit. Each fact
 * starts a scene, taps buttons, tilts or swipes, and moves game time forward with Host.Wait. It
 * then asserts on scene objects, HUD text, PlayerPrefs and log lines. Time.timeScale, PlayerPrefs
 * and GameManager.pigeonCount are static, so some facts read a value first and compare against it
 * rather than against a fixed number.
 */
using System.Linq;
using MSP_Input;
using UnityEngine;
using Xunit;

// One short test a job, played through the example's scenes.
public class JobTests
{
    [Fact]
    public void StartPlacesThePlayerFillsTheHudAndShowsTheTutorialOnce()
    {
        // An empty prefs string starts from no saved settings, so the first-run tutorial is
        // expected here.
        Play.Start("Clay", prefs: "");
        Assert.Equal(Play.Game.shootingPos[0].position, Play.Game.player.transform.position);
        Assert.Equal("shell x2", Host.Markers("Shells"));
        Assert.Equal("Clay Bronze", Play.Text("GameType"));
        Assert.All(Enumerable.Range(0, 5), i => Assert.NotEqual("", Play.Text("Name" + i)));
        // The same 2.1 s wait is used after both starts, so the second check covers the same delay
        // that showed the title the first time.
        Host.Wait(2.1f);
        Assert.True(Play.Shows("TutorialTitle"));

        // This restart passes no prefs, so whatever the first run saved decides that the tutorial
        // stays hidden.
        Host.Start("Clay", "Bronze");
        Host.Wait(2.1f);
        Assert.False(Play.Shows("Tutorial"));
    }

    [Fact]
    public void CallThrowsAClayFromTheHouse()
    {
        Play.Start("Clay");
        Play.Tap("Call");
        Assert.Single(Host.Clays());
        // The clay is found by its scene tag, spelled "Pigion" as the scene uses it.
        var clay = Engine.sceneObjects.First(o => o.tag == "Pigion");
        float start = clay.transform.position.y;
        Host.Wait(0.5f);
        Assert.True(clay.transform.position.y > start + 2);
        Assert.True(Play.Shows("Shoot"));
        Assert.False(Play.Shows("Call"));

        // A house turned in the scene throws along its own forward.
        Host.Wait(4);
        Play.Game.trapMachines[0].trapHouse.rotation = Quaternion.Euler(0, 90, 0);
        Play.Tap("Call");
        var velocity = Engine.sceneObjects.First(o => o.tag == "Pigion").GetComponent<Rigidbody>().velocity;
        // Quaternion.Euler(0, 90, 0) turns forward (0, 0, 1) into (1, 0, 0). The throw must
        // therefore run mostly along +x, beating |z| by more than 10.
        Assert.True(velocity.x > System.Math.Abs(velocity.z) + 10);
    }

    [Fact]
    public void TiltAndSwipeTurnTheViewResetViewRecalibratesAndTheArmsSway()
    {
        Play.Start("Clay");
        Play.Tap("Call");
        Host.Wait(0.3f);
        float before = Host.Clays()[0].x;
        Play.Tilt(10, 0);
        // A tilt of 10 must shift the first clay's reported x down by more than 80 from where it
        // was 0.3 s after the call.
        Assert.True(Host.Clays()[0].x < before - 80);

        Host.Swipe(300, 0);
        // A 300-unit sideways swipe must leave the player's yaw between 10 and 90 degrees.
        Assert.InRange(Play.Game.player.transform.eulerAngles.y, 10, 90);

        var pivot = Play.Find<GyroAccel>("Pivot").transform;
        Play.Tap("ResetView");
        Host.Wait(2.2f);
        // The yaw is passed through Play.Signed before the ±0.5 check, so a recalibrated pivot is
        // tested as near zero.
        Assert.InRange(Play.Signed(pivot.localRotation.eulerAngles.y), -0.5f, 0.5f);

        var arms = Play.Find<ArmsDelay>("Arms").transform;
        float rest = arms.localPosition.y;
        Play.Tilt(10, -40);
        Host.Wait(2);
        // Holding a tilt of (10, -40) for 2 s must lift the arms more than 0.02 above their rest
        // height.
        Assert.True(arms.localPosition.y > rest + 0.02f);

        // Swiping far up stops at the pitch limit instead of turning the view over.
        var cam = Play.Find<Camera>("Camera").transform;
        Host.Swipe(0, 1000);
        Host.Wait(2);
        // A camera pitched 60 degrees has an up vector with y = cos 60° = 0.5. The long swipe must
        // therefore stop at that pitch, checked to 2 decimals.
        Assert.Equal(0.5f, (cam.localRotation * Vector3.up).y, 2);

        // A swipe-turned body keeps the heading it was placed at.
        var body = new GameObject("Body");
        body.transform.rotation = Quaternion.Euler(0, 30, 0);
        body.AddComponent<RotatePlayer>().PlayerCam = new GameObject("BodyCam").transform;
        Host.Wait(1);
        // One second after the body is placed, its heading must still be 30 degrees within 1
        // degree.
        Assert.Equal(30, body.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void AHitBreaksTheClayScoresTwoAndReloads()
    {
        Play.Start("Clay");
        Play.CallAndHit();
        Assert.Empty(Host.Clays());
        Assert.Equal("2", Play.Text("Score"));
        // One hit leaves one emptyShell marker and 24 blackShot markers. The shells return to two,
        // which is how the reload is checked.
        Assert.Equal("emptyShell, blackShot x24", Host.Markers("Hits"));
        Assert.Equal("shell x2", Host.Markers("Shells"));
        Assert.True(Play.Shows("Call"));
    }

    [Fact]
    public void AMissedClayLandsAndTheNextThrowComes()
    {
        Play.Start("Clay");
        Play.CallAndMiss();
        Assert.Empty(Host.Clays());
        Assert.Equal("0", Play.Text("Score"));
        Play.Tap("Call");
        Assert.Single(Host.Clays());
        // After one missed throw and a new call, the round counter reads 2.
        Assert.Equal(2, Play.Game.roundNumber);
    }

    [Fact]
    public void EveryFiveRoundsTheScorePanelRanksEveryoneAndThePlayerMovesOn()
    {
        Play.Start("Clay");
        for (int i = 0; i < 5; i++)
        {
            Play.CallAndMiss();
        }
        Assert.True(Play.Shows("Scores"));
        var points = Enumerable.Range(0, 5).Select(i => int.Parse(Play.Text("Points" + i))).ToList();
        Assert.Equal(points.OrderByDescending(p => p), points);
        // The player missed every throw, so a positive top score means another shooter leads the
        // ranking.
        Assert.True(points[0] > 0);
        int row = Enumerable.Range(0, 5).First(i => Play.Text("Name" + i) == "Player");
        Assert.Equal(Color.red, Play.Find<UnityEngine.UI.Text>("Name" + row).color);
        Assert.Equal(Play.Game.shootingPos[1].position, Play.Game.player.transform.position);
        // After five rounds the player stands at the second shooting position with a heading
        // offset of -5.
        Assert.Equal(-5, GyroAccel.GetHeadingOffset());

        Play.Tap("Continue");
        Assert.False(Play.Shows("Scores"));
        Assert.True(Play.Shows("Call"));
    }

    [Fact]
    public void WinningTheTournamentUnlocksTheNextLevel()
    {
        Play.Start("Clay");
        // Every fifth round the score panel must be dismissed with Continue before the next call
        // can go out.
        for (int round = 1; round <= 25; round++)
        {
            Play.CallAndHit();
            Host.Wait(4);
            if (round % 5 == 0)
            {
                Play.Tap("Continue");
            }
        }
        // Twenty-five hits at 2 points each give the expected 50.
        Assert.Equal(50, Play.Game.playerScore);
        Assert.True(Play.Shows("Win"));
        Assert.Equal("50", Play.Text("FinalScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("ClayShootingSilver"));
        Assert.Equal(1, PlayerPrefs.GetInt("ClayBronzeAchievment"));
    }

    [Fact]
    public void PauseFreezesPlayAndRetryAndMenuLeaveIt()
    {
        Play.Start("Clay");
        Play.Tap("Call");
        Play.Tap("Pause");
        var frozen = Host.Clays()[0];
        Host.Wait(1);
        Assert.Equal(frozen, Host.Clays()[0]);
        Assert.True(Play.Shows("PauseMenu"));
        // A second Pause tap resumes play, so the clay must have moved within 0.2 s.
        Play.Tap("Pause");
        Host.Wait(0.2f);
        Assert.NotEqual(frozen, Host.Clays()[0]);

        Play.Tap("Pause");
        Play.Tap("Retry");
        Assert.Equal(0, Play.Game.roundNumber);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Game.pauseMenu.blocksRaycasts);
        Play.Tap("Pause");
        // Pausing after Retry sets timeScale to 0 again, so Retry leaves the pause logic working.
        Assert.Equal(0, Time.timeScale);

        Play.Start("Skeet");
        Play.Tap("Pause");
        Play.Tap("Menu");
        Assert.Equal("MenuInicial", Engine.sceneName);
        // Leaving through Menu must restore timeScale to 1, since the pause had set it to 0.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SurvivalThrowsByItselfScoresHitsAndEndsOnTheLastMiss()
    {
        Play.Start("Survival");
        // The loop shoots only when some clay has z > 0 and Play.Aim succeeds. It stops at the
        // first score or at 60 s of game time.
        while (Play.Game.playerScore == 0 && Time.time < 60)
        {
            Host.Wait(0.1f);
            if (Host.Clays().Any(c => c.z > 0) && Play.Aim())
            {
                Play.Tap("Shoot");
            }
        }
        // One hit in Survival scores 20, against 2 in the clay game.
        Assert.Equal("20", Play.Text("Score"));
        // With no more shooting, 40 s of throws must end the run on the lose panel.
        Host.Wait(40);
        Assert.True(Play.Shows("Lose"));
        Assert.Equal("Score : 20", Play.Text("FinalText"));
        Assert.True(Play.Logged("Ad: interstitial shown"));
        Host.Wait(10);
        Assert.Empty(Host.Clays());
        Play.Tap("Retry");
        // Retry must stop the lose panel from blocking raycasts, or the new run could not be
        // tapped.
        Assert.False(UIManager.instance.finalPanelLoose.blocksRaycasts);

        // Retry from the pause menu starts the run again, with one throw at a time.
        Play.Start("Survival");
        Host.Wait(6);
        Play.Tap("Pause");
        Play.Tap("Retry");
        Assert.Equal(1, Time.timeScale);
        int thrown = GameManager.pigeonCount;
        Host.Wait(6);
        // GameManager.pigeonCount is static, so it is read right after Retry. Exactly one throw
        // must follow in the next 6 s.
        Assert.Equal(1, GameManager.pigeonCount - thrown);
    }

    [Fact]
    public void SavedControlTypeAndSensitivityApplyAtTheStart()
    {
        // Prefs are given as key=value lines. Control type 1 disables the gyro pivot and hides its
        // two buttons, and touch sensitivity 3 must reach mspFps.
        Play.Start("Clay", prefs: "showTut=1\ncontrolTypeInt=1\nSensativityTouch=3\n");
        Assert.False(Play.Find<GyroAccel>("Pivot").enabled);
        Assert.False(Play.Shows("ResetView"));
        Assert.False(Play.Shows("Calibrate"));
        Assert.Equal(3, Play.Game.mspFps.Sensitivity);
    }

    [Fact]
    public void TheStoreAnswersUnpaidSoAdsStay()
    {
        Play.Start("MenuInicial");
        Play.Tap("NoAds");
        Assert.True(Play.Logged("OnPurchaseFailed"));
        // A failed purchase must not write the hasAds key.
        Assert.False(PlayerPrefs.HasKey("hasAds"));
        Play.Tap("Restore");
        Assert.True(Play.Logged("RestorePurchases FAIL. Not supported on this platform"));
    }

    [Fact]
    public void LeaderboardMenuScenesAndSceneryWork()
    {
        Play.Start("MenuInicial");
        Play.Tap("Rabbit");
        Assert.Equal("Rabbit", Engine.sceneName);
        Play.Tap("Pause");
        Play.Tap("Leaderboard");
        Assert.True(Play.Logged("Leaderboard shown"));

        var mill = Play.Find<Windmil>("Windmill").transform;
        var flag = Play.Find<simpleRotate>("Flag").transform;
        // This Pause tap resumes play, so the scenery turns during the following second.
        Play.Tap("Pause");
        float millX = mill.localRotation.eulerAngles.x, flagY = flag.localRotation.eulerAngles.y;
        Host.Wait(1);
        // The windmill turns about 2.5 degrees per second on x, and the flag about 50 degrees per
        // second on y.
        Assert.InRange(mill.localRotation.eulerAngles.x - millX, 2.4f, 2.6f);
        Assert.InRange(flag.localRotation.eulerAngles.y - flagY, 49, 51);
        // The target's x rotation must stay within 1 degree of zero.
        Assert.Equal(0, Play.Signed(Play.Find<TargetMSP>("Target").transform.localRotation.eulerAngles.x), 1);
    }
}
