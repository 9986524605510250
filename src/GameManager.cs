/*
 * Runs a shotgun-range match in Unity. It chooses how targets spawn by GameType, tracks the shell
 * and hit icons, scores the player and simulated opponents, and moves the player between shooting
 * positions. In the round-based modes, CallTrapHouse launches one round's targets. Events from
 * NextShotEvent and MSPFps then call StartSpawningPigeons or StartSpawningPigeonsDouble, which
 * roll opponent shots, reload, and at round milestones show the score panel, turn the gyro heading
 * and change skeet settings. ContinueBtn then either ends the match on the last round or hides the
 * panel again. Survival instead runs an endless coroutine whose delays shrink over time. Shared
 * counters such as roundNumber, playerScore and currentPosition are cleared by ResetLevel or
 * ResetLevelSurvival.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using MSP_Input;
using System.Linq;
using System;

public class GameManager : MonoBehaviour
{
    private const string INTERSTITIAL_ID = "YOUR_AD_UNIT_ID";
    /// <summary>
    /// Seconds the Survival loop waits after spawning before it whitens the cube and starts the
    /// next cycle. Update lowers it by 1/250 per second of play, so going from 4 down to the floor
    /// of 2 takes about 500 seconds.
    /// </summary>
    private  float delayForSurvival=4f;
    public float DelayForSurvival
    {
        get { return delayForSurvival; }
        // Values below 2 are ignored rather than clamped, so the field stays at the last accepted
        // value, which can sit just above 2.
        set { if (value >= 2)
            {
                delayForSurvival = value;
            }
             }
    }
    /// <summary>
    /// Warning time in Survival between turning a spawn cube red and spawning from it. It drops by
    /// 1/300 per second, so going from 1.5 to the floor of 0.5 takes about 300 seconds.
    /// </summary>
    private float delayForSurvivalInit = 1.5f;
    public float DelayForSurvivalInit
    {
        get { return delayForSurvivalInit; }
        set { if (value >= 0.5f)
            {
                delayForSurvivalInit = value;
            }
                 }
    }
    /// <summary>
    /// Percent threshold for a double spawn in Survival. It grows by 0.01 per second, so going from
    /// 5 to the cap of 15 takes about 1000 seconds. With Random.Range(0, 100) rolls of 0–99, a
    /// value of 5 makes rolls 0–5 double, which is 6 outcomes in 100.
    /// </summary>
    private float chanceForDoubleSurvival = 5f;
    public float ChanceForDoubleSurvival
    {
        get { return chanceForDoubleSurvival; }
        set
        {
            // Increases past 15 are dropped, so once the cap is reached Update's additions have no
            // effect.
            if (value <= 15)
            {
                chanceForDoubleSurvival = value;
            }
        }
    }

    /// <summary>
    /// Clay, Skeet and Rabbit launch one target per call. Clay2 and Skeet2 launch two and report
    /// through the double events. Survival ignores rounds and runs its own spawn loop.
    /// </summary>
    public enum GameType
    {
        Clay,
        Clay2,
        Skeet,
        Skeet2,
        Rabbit,
        Survival
    }

    public GameConditions dataType;

    public AudioClip shotgunSound;

    public GameType gameType;

    /// <summary>
    /// Matched exactly against names in ContinueBtn to unlock the next tier. It is also checked
    /// with EndsWith("Gold") to choose the skeet target index at later milestones.
    /// </summary>
    public string difficultyLevel;

    public string nextLevelName;

    /// <summary>
    /// FillUIShell writes the shell sprite into the first bulletperClip entries, so the array needs
    /// at least that many images. In Survival that is 5.
    /// </summary>
    public Image[] shellsArr;

    /// <summary>
    /// Per-shot result icons. Single modes index them by roundNumber - 1 and double modes by
    /// mspFps.shotsFired. Survival uses them as miss slots indexed by totalMisses - 1.
    /// </summary>
    public Image[] hits;

    public GameObject shellHolder;

    public bool gameIsRunning;

    public Text scoreTxt;

    public GameObject reloadTxt;

    public int score;

    /// <summary>
    /// Survival starts at index 2, other modes at index 0. CallPanel steps through the array using
    /// currentPosition.
    /// </summary>
    public Transform[] shootingPos;

    public GameObject player;

    public Transform trapHouse;

    public int playerScore;

    public int roundNumber;

    public int totalRounds;

    public int shotsPerRound;

    public Button callBtn;

    public Button shootBtn;

    public GameObject panel_scores;

    public GameObject panel2;

    public GameObject playerScoreHolder;

    /// <summary>
    /// The list includes an entry named "Player" whose score is copied from playerScore.
    /// FillScorePanel sorts the list in place, so its order changes at every panel.
    /// </summary>
    public List<Opponent> opponents = new List<Opponent>();

    /// <summary>
    /// In Survival this list is indexed with the same random number as spawnCubes, so the two must
    /// line up entry for entry.
    /// </summary>
    public List<TrapHouse> trapMachines = new List<TrapHouse>();

    /// <summary>
    /// Paired by index with spawnCubesDouble in the Survival loop.
    /// </summary>
    public List<TrapHouse> trapMachinesDouble = new List<TrapHouse>();

    public int[] scores;

    /// <summary>
    /// Needs at least trapMachines.Count entries, because the Survival loop indexes both with one
    /// random value.
    /// </summary>
    public GameObject[] spawnCubes;

    public GameObject[] spawnCubesDouble;

    /// <summary>
    /// Index into shootingPos. CallPanel increments it at each milestone, and ResetLevel sets it
    /// back to 0.
    /// </summary>
    public int currentPosition;

    /// <summary>
    /// Set while the pause menu or a score panel is showing, and cleared when play resumes.
    /// </summary>
    public bool hideCrossHair;

    public Vector2 HalfScreen;

    public Vector2 ScreenSize;

    private float CrossHairS;

    public float DPI;

    public Texture CrossHairGui;

    public float CrossHSizeCorrector = 1;

    public MSP mspControl;

    private float PadSize;

    public MSPFps mspFps;


    public Sprite blackShot, shell, emptyShell, halfHit;

    public static int pigeonCount = 0;

    private static GameManager _instance;

    /// <summary>
    /// Index into trapMachines for Clay, Clay2, Skeet and Skeet2. The skeet modes switch it to 1 at
    /// round 18, and ResetLevel returns it to 0 for skeet.
    /// </summary>
    public int currentSpawnHouse = 0;

    private int randomSpawnHouse;

    /// <summary>
    /// Falls back to FindObjectOfType when another script asks before this Awake has run.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    public int doubleClaycount = 0;

    public int doubleHitCount = 0;

    /// <summary>
    /// Passed to the skeet spawn methods as the target variant. It changes at the 10, 15, 20, 25,
    /// 30 and 35 round milestones, with different values when difficultyLevel ends in "Gold".
    /// </summary>
    public int currentPigeonSkeet = 0;

    /// <summary>
    /// Counts Survival hits so that every fifth one can clear a miss. ResetLevelSurvival does not
    /// zero it.
    /// </summary>
    public int shothsInARow;

    public NextShotEvent nextShotEvent;

    public Text finalScore;

    public GameObject finalPanelWin;

    public GameObject allScoresHolder;

    public GameObject finalPanelLoose;

    public GameObject resetViewBtn;

    public bool isPaused;

    public CanvasGroup pauseMenu;

    public Animator menuAnimator;

    public GameObject survivalPanelScore;

    public Text survivalScoreTxt;

    /// <summary>
    /// Static, so the count survives scene reloads. Start adds one on each scene load.
    /// </summary>
    static int countForAds = 0;

    static int countForChartboost = 0;

    public int lastActivatedTrap;

    public GameObject brokenPigeon;

    public GameObject calibratingTxt;

    private bool timeForAltAd;

    private int failedChartboostCount;

    public string zoneID;

    private PersistentData persistentData;

    public Vector3 pigeonDir;

    public int shotOffsetMin;

    public int shotOffsetMax;

    public float maxXAngle;

    public float minXAngle;

    public float maxYAngle;

    public float minYAngle;

    public float throwForce;

    /// <summary>
    /// The first manager becomes the shared instance, and any later one destroys its own
    /// GameObject. The calibrating text is found by tag before GetSettingsValues may deactivate it.
    /// Unity's FindGameObjectWithTag only returns active objects, so the lookup has to come first.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }

        calibratingTxt = GameObject.FindGameObjectWithTag("CalibrateTxt");

        GetSettingsValues();
    }

    /// <summary>
    /// These events are static. Every subscription here is removed in OnDisable so that a disabled
    /// or destroyed manager is not called later.
    /// </summary>
    public void OnEnable()
    {
        NextShotEvent.OnShotTrigger += StartSpawningPigeons;
        NextShotEvent.OnShotTriggerDouble += StartSpawningPigeonsDouble;
        MSPFps.OnShotTriggerDouble += StartSpawningPigeonsDouble;
        MSPFps.OnShotTrigger += StartSpawningPigeons;
        MSPFps.OnHitTrigger += UpdateHitPanel;
    }

    public void OnDisable()
    {
        NextShotEvent.OnShotTrigger -= StartSpawningPigeons;
        NextShotEvent.OnShotTriggerDouble -= StartSpawningPigeonsDouble;
        MSPFps.OnShotTriggerDouble -= StartSpawningPigeonsDouble;
        MSPFps.OnShotTrigger -= StartSpawningPigeons;
        MSPFps.OnHitTrigger -= UpdateHitPanel;
    }

    /// <summary>
    /// Rabbit gets a narrower pitch offset range of 40 instead of 70. Survival places the player at
    /// position 2, starts the spawn loop and forces a 5-shell clip. FillUIShell runs a second time
    /// so that all 5 shell icons show. It then returns before FillScorePanel, because Survival has
    /// no opponents' ranking.
    /// </summary>
    public void Start()
    {
        adWasPlayed = false;

        countForAds++;

        Application.targetFrameRate = 60;

        if (gameType == GameType.Rabbit)
        {
            GyroAccel.SetPitchOffsetMinumumMaximum(40, 40);
        }
        else
        {
            GyroAccel.SetPitchOffsetMinumumMaximum(70, 70);
        }

        FillUIShell();
        if (gameType == GameType.Survival)
        {
            player.transform.position = shootingPos[2].position;
            StartCoroutine(StartSpawningPigeonsSurvival());
            mspFps.WeaponList[0].bulletperClip = 5;
            FillUIShell();
            return;
        }
        else
        {
            player.transform.position = shootingPos[0].position;
        }
        FillScorePanel();
    }

    /// <summary>
    /// Settings are applied only when an object named PersistentData exists. A stored
    /// controlTypeInt of 1 turns GyroAccel off and hides the reset-view button and calibrating
    /// text. Any other stored value turns the gyro on.
    /// </summary>
    private void GetSettingsValues()
    {
        if (GameObject.Find("PersistentData") != null)
        {
            persistentData = GameObject.Find("PersistentData").GetComponent<PersistentData>();
        }

        if (GameObject.Find("PersistentData") != null)
        {
            if (PlayerPrefs.HasKey("controlTypeInt"))
            {
                if (PlayerPrefs.GetInt("controlTypeInt") == 1)
                {
                    mspFps.GetComponentInChildren<GyroAccel>().enabled = false;
                    resetViewBtn.SetActive(false);
                    calibratingTxt.SetActive(false);
                }
                else
                {
                    mspFps.GetComponentInChildren<GyroAccel>().enabled = true;
                    resetViewBtn.SetActive(true);
                }
            }

            if (PlayerPrefs.HasKey("SensativityTouch"))
            {
                mspFps.Sensitivity = PlayerPrefs.GetFloat("SensativityTouch");
            }

            // PlayerPrefs.GetInt returns 0 for a missing key, so gyro sensitivity is applied
            // unless controlTypeInt is exactly 1. One value sets both pitch and heading.
            if (PlayerPrefs.HasKey("SensativityGyro") && PlayerPrefs.GetInt("controlTypeInt") != 1)
            {
                GyroAccel.SetGyroPitchAmplifier(PlayerPrefs.GetFloat("SensativityGyro"));
                GyroAccel.SetGyroHeadingAmplifier(PlayerPrefs.GetFloat("SensativityGyro"));
            }
        }
    }

    private bool adWasPlayed;
    /// <summary>
    /// Handler for MSPFps.OnHitTrigger. It updates the icons and score for the current mode, then
    /// refreshes the score text.
    /// </summary>
    public void UpdateHitPanel()
    {

        if (gameType == GameType.Clay || gameType == GameType.Rabbit || gameType == GameType.Skeet)
        {
            // The number of shells still loaded shows which shot hit. One left means the first
            // shot hit, worth 2 points and an empty-shell icon. None left means the second shot
            // hit, worth 1 point and a half-hit icon. The index is roundNumber - 1 because
            // CallTrapHouse increments the round before targets fly.
            if (mspFps.WeaponList[0].bulletinMagasine == 1)
            {
                hits[roundNumber - 1].sprite = emptyShell;
                playerScore += 2;
            }
            else if (mspFps.WeaponList[0].bulletinMagasine == 0)
            {
                hits[roundNumber - 1].sprite = halfHit;
                playerScore += 1;
            }


        }
        if (gameType == GameType.Clay2 || gameType == GameType.Skeet2)
        {
            hits[mspFps.shotsFired].sprite = emptyShell;
            playerScore += 2;
        }

        // Each Survival hit earns 20 points. Every fifth consecutive count restores the newest
        // miss icon and gives 10 more. For example, the 10th hit with totalMisses at 2 resets
        // hits[1], leaves totalMisses at 1 and adds 30 in all.
        if (gameType == GameType.Survival)
        {
            playerScore += 20;
            shothsInARow++;
            if (shothsInARow % 5 == 0)
            {
                if (nextShotEvent.totalMisses >= 1)
                {
                    hits[nextShotEvent.totalMisses - 1].sprite = blackShot;
                    nextShotEvent.totalMisses--;
                    playerScore += 10;
                }

            }
        }



        scoreTxt.text = playerScore.ToString();
    }

    /// <summary>
    /// Only refills the first bulletperClip slots and leaves any later slots as they are.
    /// </summary>
    public void FillUIShell()
    {
        for (int i = 0; i < mspFps.WeaponList[0].bulletperClip; i++)
        {
            shellsArr[i].sprite = shell;
        }
    }

    public bool retry = false;

   
    /// <summary>
    /// The Survival ramp goes through the properties, so the floors of 2 and 0.5 and the cap of 15
    /// stop it. gameEnd is a one-frame flag: EndGame clears it at the end of the frame.
    /// </summary>
    public void Update()
    {
        if (gameType == GameType.Survival)
        {
            DelayForSurvival -= Time.deltaTime / 250;
            DelayForSurvivalInit -= Time.deltaTime / 300;
            ChanceForDoubleSurvival += Time.deltaTime / 100;
        }
        if (gameEnd)
        {
            StartCoroutine(EndGame());
        }
    }

    public bool resetView;

    public bool gameEnd;

    IEnumerator EndGame()
    {
        yield return new WaitForEndOfFrame();
        gameEnd = false;
    }

    /// <summary>
    /// resetView stays true while ResetView runs. The coroutine clears it when it finishes.
    /// </summary>
    public void ChangeRotClay()
    {
        StartCoroutine(ResetView());
        resetView = true;
    }

    /// <summary>
    /// Switches the gyro off for half a second to restart it, waits 1.5 s more, then reapplies the
    /// heading turn for the current round band. For example, Clay at round 12 falls in the 10–14
    /// band, and AdjustRot(10) subtracts 10 from the heading offset after its own one-second wait.
    /// </summary>
    IEnumerator ResetView()
    {
        mspFps.GetComponentInChildren<GyroAccel>().enabled = false;

        yield return new WaitForSeconds(0.5f);

        mspFps.GetComponentInChildren<GyroAccel>().enabled = true;

        yield return new WaitForSeconds(1.5f);

        // These Clay totals equal the sums the milestones apply in turn: 5, then 5+5=10, then
        // +10=20, then +5=25 from round 20.
        if ((gameType == GameType.Clay || gameType == GameType.Clay2))
        {
            if (roundNumber >= 5 && roundNumber < 10)
            {
                yield return StartCoroutine(AdjustRot(5));
            }
            else if (roundNumber >= 10 && roundNumber < 15)
            {
                yield return StartCoroutine(AdjustRot(10));
            }
            else if (roundNumber >= 15 && roundNumber < 20)
            {
                yield return StartCoroutine(AdjustRot(20));
            }
            else if (roundNumber >= 20)
            {
                yield return StartCoroutine(AdjustRot(25));
            }
        }



        if ((gameType == GameType.Skeet || gameType == GameType.Skeet2))
        {
            if (roundNumber >= 5 && roundNumber < 10)
            {
                yield return StartCoroutine(AdjustRot(10));
            }
            else if (roundNumber >= 10 && roundNumber < 15)
            {
                yield return StartCoroutine(AdjustRot(30));
            }
            else if (roundNumber >= 15 && roundNumber < 20)
            {
                yield return StartCoroutine(AdjustRot(70));
            }
            else if (roundNumber >= 20 && roundNumber < 25)
            {
                yield return StartCoroutine(AdjustRot(110));
            }
            else if (roundNumber >= 25 && roundNumber < 30)
            {
                yield return StartCoroutine(AdjustRot(130));
            }
            else if (roundNumber >= 30 && roundNumber < 35)
            {
                yield return StartCoroutine(AdjustRot(140));
            }
            else if (roundNumber >= 25 && roundNumber < 30)
            {
                yield return StartCoroutine(AdjustRot(110));
            }
        }

        resetView = false;
    }

    /// <summary>
    /// Toggles pause. Setting timeScale to 0 also freezes every WaitForSeconds coroutine, including
    /// the spawn and reset timers, until play resumes.
    /// </summary>
    public void PauseMenu()
    {
        if (isPaused)
        {
            pauseMenu.blocksRaycasts = false;
            hideCrossHair = false;
            pauseMenu.alpha = 0;
            Time.timeScale = 1;
            isPaused = false;
        }
        else
        {
            pauseMenu.blocksRaycasts = true;
            hideCrossHair = true;
            pauseMenu.alpha = 1;
            Time.timeScale = 0;
            isPaused = true;
        }
    }

    /// <summary>
    /// StopAllCoroutines first cancels every coroutine running on this manager, including trap
    /// spawns started here and pending panel or heading coroutines. Rabbit picks a random trap each
    /// round. roundNumber is incremented here, so the hit and milestone code sees 1 after the first
    /// call.
    /// </summary>
    public void CallTrapHouse()
    {
        StopAllCoroutines();
        if (gameType == GameType.Clay2)
        {
            StartCoroutine(trapMachines[currentSpawnHouse].SpawnDoublePigeons(2));
        }

        if (gameType == GameType.Skeet2)
        {
            StartCoroutine(trapMachines[currentSpawnHouse].SpawnDoublePigeonsSkeet(2, currentPigeonSkeet));
        }

        if (gameType == GameType.Rabbit)
        {
            int randomRabbit = UnityEngine.Random.Range(0, trapMachines.Count);
            StartCoroutine(trapMachines[randomRabbit].SpawnRabbits(1, randomRabbit));
        }
        else if (gameType == GameType.Clay)
        {
            StartCoroutine(trapMachines[currentSpawnHouse].SpawnPigeons(1, Vector3.right, 0));
        }
        else if (gameType == GameType.Skeet)
        {
            StartCoroutine(trapMachines[currentSpawnHouse].SpawnPigeonsSkeet(1, currentPigeonSkeet));
        }



        callBtn.gameObject.SetActive(false);
        shootBtn.gameObject.SetActive(true);

        roundNumber++;
        mspFps.shotsPerRound = 0;
    }

    /// <summary>
    /// Handler for single-shot events. Opponents roll their shots first so that a milestone panel
    /// shows updated scores. A reload starts when fewer than 2 shells remain. Every fifth round
    /// opens the score panel and, except in Rabbit, turns the heading.
    /// </summary>
    public void StartSpawningPigeons()
    {
        ShootAll();

        if (gameType == GameType.Survival)
        {
            return;
        }

        if (gameType == GameType.Clay || gameType == GameType.Rabbit)
        {
            if (mspFps.WeaponList[0].bulletinMagasine < 2)
            {
                StartCoroutine(mspFps.Reload());
                FillUIShell();
            }

            if (roundNumber == 5 || roundNumber == 10 || roundNumber == 15 || roundNumber == 20 || roundNumber == 25)
            {
                StartCoroutine(CallPanel());
            }

            if (gameType != GameType.Rabbit)
            {
                if (roundNumber == 5)
                {
                    StartCoroutine(AdjustRot(5));
                }

                if (roundNumber == 10)
                {
                    StartCoroutine(AdjustRot(5));
                }

                if (roundNumber == 15)
                {
                    StartCoroutine(AdjustRot(10));
                }

                if (roundNumber == 20)
                {
                    StartCoroutine(AdjustRot(5));
                }
            }
            callBtn.gameObject.SetActive(true);
        }

        // At the 5, 15, 20, 25, 30 and 35 milestones, coroutines still running on this manager are
        // stopped before the panel opens. At round 20 a non-Gold level keeps its current target
        // variant, which is 2 from round 15.
        if (gameType == GameType.Skeet)
        {
            if (mspFps.WeaponList[0].bulletinMagasine < 2)
            {
                StartCoroutine(mspFps.Reload());
                FillUIShell();
            }

            if (roundNumber == 5)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                StartCoroutine(AdjustRot(10));
            }

            if (roundNumber == 10)
            {
                StartCoroutine(CallPanel());
                StartCoroutine(AdjustRot(20));
                currentPigeonSkeet = 1;
            }

            if (roundNumber == 15)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                StartCoroutine(AdjustRot(50));
                currentPigeonSkeet = 2;
            }

            if (roundNumber == 18)
            {
                currentSpawnHouse = 1;
            }

            if (roundNumber == 20)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                StartCoroutine(AdjustRot(30));
                currentPigeonSkeet = difficultyLevel.EndsWith("Gold") ? 5 : currentPigeonSkeet;
            }

            if (roundNumber == 25)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                StartCoroutine(AdjustRot(20));
                currentPigeonSkeet = difficultyLevel.EndsWith("Gold") ? 4 : 1;
            }

            if (roundNumber == 30)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                currentPigeonSkeet = difficultyLevel.EndsWith("Gold") ? 4 : 2;
            }

            if (roundNumber == 35)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                currentPigeonSkeet = difficultyLevel.EndsWith("Gold") ? 3 : 0;
            }
            callBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Double-target counterpart of StartSpawningPigeons. It resets doubleHitCount for the next
    /// pair and uses the same milestone schedule for Clay2 and Skeet2. The call button is shown
    /// again for every mode.
    /// </summary>
    void StartSpawningPigeonsDouble()
    {
        ShootAllDouble();
        doubleHitCount = 0;
        if (mspFps.WeaponList[0].bulletinMagasine < 2)
        {
            StartCoroutine(mspFps.Reload());
            FillUIShell();
        }

        if (gameType == GameType.Clay2)
        {
            if (mspFps.WeaponList[0].bulletinMagasine < 2)
            {
                StartCoroutine(mspFps.Reload());
                FillUIShell();
            }

            if (roundNumber == 5 || roundNumber == 10 || roundNumber == 15 || roundNumber == 20 || roundNumber == 25)
            {
                StartCoroutine(CallPanel());
            }

            if (roundNumber == 5)
            {
                StartCoroutine(AdjustRot(5));
            }

            if (roundNumber == 10)
            {
                StartCoroutine(AdjustRot(5));
            }

            if (roundNumber == 15)
            {
                StartCoroutine(AdjustRot(10));
            }

            if (roundNumber == 20)
            {
                StartCoroutine(AdjustRot(5));
            }
        }

        if (gameType == GameType.Skeet2)
        {
            if (mspFps.WeaponList[0].bulletinMagasine < 2)
            {
                StartCoroutine(mspFps.Reload());
                FillUIShell();
            }

            if (roundNumber == 5)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                StartCoroutine(AdjustRot(10));
            }

            if (roundNumber == 10)
            {
                StartCoroutine(CallPanel());
                StartCoroutine(AdjustRot(20));
                currentPigeonSkeet = 1;
            }

            if (roundNumber == 15)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                StartCoroutine(AdjustRot(50));
                currentPigeonSkeet = 2;
            }

            if (roundNumber == 18)
            {
                currentSpawnHouse = 1;
            }

            if (roundNumber == 20)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                StartCoroutine(AdjustRot(30));
                currentPigeonSkeet = difficultyLevel.EndsWith("Gold") ? 5 : currentPigeonSkeet;
            }

            if (roundNumber == 25)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                StartCoroutine(AdjustRot(20));
                currentPigeonSkeet = difficultyLevel.EndsWith("Gold") ? 4 : 1;
            }

            if (roundNumber == 30)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                currentPigeonSkeet = difficultyLevel.EndsWith("Gold") ? 4 : 2;
            }

            if (roundNumber == 35)
            {
                StopAllCoroutines();
                StartCoroutine(CallPanel());
                currentPigeonSkeet = difficultyLevel.EndsWith("Gold") ? 3 : 0;
            }
        }

        callBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Public entry point so that other objects can stop the coroutines this manager started.
    /// </summary>
    public void StopCourotines()
    {
        StopAllCoroutines();
    }



    /// <summary>
    /// Each cycle lights a cube, waits the warning delay, spawns, waits DelayForSurvival and
    /// whitens the cube. A cycle takes 1.5 + 4 = 5.5 s at first and approaches 0.5 + 2 = 2.5 s. The
    /// loop never exits by itself and ends only through StopAllCoroutines on this manager.
    /// </summary>
    public IEnumerator StartSpawningPigeonsSurvival()
    {
        yield return new WaitForSeconds(4f);
        while (true)
        {
            int randomChance = UnityEngine.Random.Range(0, 100);
            int randomTrap = UnityEngine.Random.Range(0, trapMachines.Count);
            int randomTrapDouble = UnityEngine.Random.Range(0, trapMachinesDouble.Count);
            // A roll at or below the chance picks a double house; otherwise a single one. The pick
            // is kept for lighting the cube, spawning and clearing the cube, so all three steps
            // pick the same house while the chance grows.
            bool single = randomChance > chanceForDoubleSurvival;
            if (single)
            {
                spawnCubes[randomTrap].GetComponent<Renderer>().material.color = Color.red;
            }
            else
            {
                spawnCubesDouble[randomTrapDouble].GetComponent<Renderer>().material.color = Color.red;
            }
            // Only the single-house index is stored. ResetLevelSurvival whitens spawnCubes at this
            // index and every double-house cube.
            lastActivatedTrap = randomTrap;
            yield return new WaitForSeconds(delayForSurvivalInit);
            if (single)
            {
                StartCoroutine(trapMachines[randomTrap].SpawnPigeonsSurvival(1, randomTrap));
            }
            else
            {
                StartCoroutine(trapMachinesDouble[randomTrapDouble].SpawnDoublePigeonsSurvival(2, randomTrap));
            }
            yield return new WaitForSeconds(DelayForSurvival);
            if (single)
            {
                spawnCubes[randomTrap].GetComponent<Renderer>().material.color = Color.white;
            }
            else
            {
                spawnCubesDouble[randomTrapDouble].GetComponent<Renderer>().material.color = Color.white;
            }
        }
    }

    /// <summary>
    /// After one second it subtracts rotEulers from the current heading offset, so repeated calls
    /// add up.
    /// </summary>
    IEnumerator AdjustRot(int rotEulers)
    {
        yield return new WaitForSeconds(1f);
        GyroAccel.SetHeadingOffset(GyroAccel.GetHeadingOffset() - rotEulers);
        yield return null;
    }

    /// <summary>
    /// Hides the HUD and shows the score panel with the Survival score, all in the same frame.
    /// </summary>
    public IEnumerator CallPanelSurvival()
    {
        playerScoreHolder.SetActive(false);
        panel2.SetActive(false);
        shellHolder.SetActive(false);
        panel_scores.SetActive(true);
        hideCrossHair = true;
        survivalScoreTxt.text = playerScore.ToString();
        yield return null;
    }

    /// <summary>
    /// The ranking is refreshed before the HUD is hidden, and the panel appears half a second
    /// later. currentPosition is advanced first. The move happens only while it stays below 5 for
    /// Clay or below 7 for Skeet. For example, the fifth Clay milestone at round 25 reaches 5, so
    /// the player does not move.
    /// </summary>
    IEnumerator CallPanel()
    {
        FillScorePanel();
        playerScoreHolder.SetActive(false);
        panel2.SetActive(false);
        shellHolder.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        panel_scores.SetActive(true);
        hideCrossHair = true;
        currentPosition++;
        if (gameType == GameType.Clay || gameType == GameType.Clay2)
        {
            if (currentPosition < 5)
            {
                yield return StartCoroutine(MoveToNextPosition(shootingPos[currentPosition].transform));
            }
        }

        if (gameType == GameType.Skeet || gameType == GameType.Skeet2)
        {
            if (currentPosition < 7)
            {
                yield return StartCoroutine(MoveToNextPosition(shootingPos[currentPosition].transform));
            }
        }
        yield return new WaitForSeconds(0.5f);
        yield return null;
    }

    /// <summary>
    /// Returns a round-based match to its start without reloading the scene. Skeet also turns the
    /// heading by 220 and resets its spawn house and target variant. Rabbit keeps its position.
    /// timeScale is restored in case the reset came from the pause menu.
    /// </summary>
    public void ResetLevel()
    {
        if (gameType == GameType.Clay || gameType == GameType.Clay2)
        {
            mspFps.shotsFired = 0;
        }
        if (gameType == GameType.Skeet || gameType == GameType.Skeet2)
        {
            StartCoroutine(AdjustRot(220));
            mspFps.shotsFired = 0;
            currentSpawnHouse = 0;
            currentPigeonSkeet = 0;
        }
        roundNumber = 0;
        currentPosition = 0;
        playerScore = 0;
        ClearHitsArray();
        ResetOtherPlayersScore();
        scoreTxt.text = 0.ToString();
        panel_scores.SetActive(false);
        finalPanelLoose.SetActive(false);
        hideCrossHair = false;
        panel2.SetActive(true);
        shellHolder.SetActive(true);
        playerScoreHolder.SetActive(true);
        allScoresHolder.SetActive(true);
        pauseMenu.alpha = 0;
        pauseMenu.blocksRaycasts = false;
        isPaused = false;
        if (gameType != GameType.Rabbit)
        {
            StartCoroutine(MoveToNextPosition(shootingPos[currentPosition].transform));
        }
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
        }

        // The gyro is restarted only when the stored control type is not 1, the same test
        // GetSettingsValues uses.
        if (PlayerPrefs.GetInt("controlTypeInt") != 1)
            StartCoroutine(DisableAndEnableScript());

    }

    /// <summary>
    /// The gyro stays off for one second of scaled time, so the timer does not advance while
    /// timeScale is 0.
    /// </summary>
    public IEnumerator DisableAndEnableScript()
    {
        mspFps.GetComponentInChildren<GyroAccel>().enabled = false;
        yield return new WaitForSeconds(1);
        mspFps.GetComponentInChildren<GyroAccel>().enabled = true;
    }

    IEnumerator DisableAndEnableScriptTouch()
    {
        mspFps.enabled = false;
        yield return new WaitForSeconds(1);
        mspFps.enabled = true;
    }

    public void ResetOtherPlayersScore()
    {
        foreach (var opponent in opponents)
        {
            opponent.currentScore = 0;
        }
    }

    /// <summary>
    /// blackShot is also the sprite Survival restores when a miss is cleared.
    /// </summary>
    private void ClearHitsArray()
    {
        foreach (var image in hits)
        {
            image.sprite = blackShot;
        }
    }

    /// <summary>
    /// Survival restarts through its own reset path; all other modes use ResetLevel.
    /// </summary>
    public void RetryBtn(string sceneName)
    {
        retry = true;
        if (gameType == GameType.Survival)
        {
            ResetLevelSurvival();
            return;
        }

        ResetLevel();
    }

    /// <summary>
    /// The loop is stopped first so that no earlier cycle recolors cubes or spawns after the
    /// restart. The setters accept the start values because 4 ≥ 2, 1.5 ≥ 0.5 and 5 ≤ 15. Only the
    /// last single cube is whitened, but every double cube is.
    /// </summary>
    public void ResetLevelSurvival()
    {
        StopAllCoroutines();
        ClearHitsArray();
        StartCoroutine(mspFps.ReloadSurvivalForRetry());
        panel2.SetActive(true);
        scoreTxt.text = 0.ToString();

        DelayForSurvival = 4f;
        DelayForSurvivalInit = 1.5f;
        ChanceForDoubleSurvival = 5f;

        playerScore = 0;
        nextShotEvent.totalMisses = 0;
        hideCrossHair = false;
        panel_scores.SetActive(false);
        playerScoreHolder.SetActive(true);
        shellHolder.SetActive(true);
        spawnCubes[lastActivatedTrap].GetComponent<Renderer>().material.color = Color.white;
        foreach (var cube in spawnCubesDouble)
        {
            cube.GetComponent<Renderer>().material.color = Color.white;
        }
        if (isPaused)
        {
            pauseMenu.alpha = 0;
            pauseMenu.blocksRaycasts = false;
            Time.timeScale = 1;
            isPaused = false;
        }

        StartCoroutine(StartSpawningPigeonsSurvival());
    }

   
    /// <summary>
    /// Loads the scene named "MenuInicial" through MainController.
    /// </summary>
    public  void MenuBtn()
    {
        MainController.SwitchScene("MenuInicial");
        isPaused = false;
    }

    IEnumerator WaitOneSec()
    {
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Round 25 ends Clay, Clay2 and Rabbit matches, and round 35 ends Skeet matches. A win writes
    /// PlayerPrefs flags: Bronze unlocks Silver, Silver unlocks Gold, and each writes its own
    /// achievement key. Any other level name writes nothing. Before the last round, it hides the
    /// panel and restores the HUD.
    /// </summary>
    public void ContinueBtn()
    {

        if ((gameType == GameType.Clay || gameType == GameType.Clay2 || gameType == GameType.Rabbit))
        {
            if (roundNumber == 25)
            {
                gameEnd = true;
                if (playerScore >= ReturnHighestScore())
                {
                    switch (difficultyLevel)
                    {
                        case "ClayBronze":
                            PlayerPrefs.SetInt("ClayShootingSilver", 1);
                            PlayerPrefs.SetInt("ClayBronzeAchievment", 1);
                            break;
                        case "ClaySilver":
                            PlayerPrefs.SetInt("ClayShootingGold", 1);
                            PlayerPrefs.SetInt("ClaySilverAchievment", 1);
                            break;
                        case "ClayGold":
                            PlayerPrefs.SetInt("ClayGoldAchievment", 1);
                            break;
                        case "ClayDoubleSilver":
                            PlayerPrefs.SetInt("ClayDoubleGold", 1);
                            PlayerPrefs.SetInt("ClayDoubleSilverAchievment", 1);
                            break;
                        case "ClayDoubleBronze":
                            PlayerPrefs.SetInt("ClayDoubleSilver", 1);
                            PlayerPrefs.SetInt("ClayDoubleBronzeAchievment", 1);
                            break;
                        case "ClayDoubleGold":
                            PlayerPrefs.SetInt("ClayDoubleGoldAchievment", 1);
                            break;

                        case "RabbitsBronze":
                            PlayerPrefs.SetInt("RabbitsSilver", 1);
                            PlayerPrefs.SetInt("RabbitsBronzeAchievment", 1);
                            break;
                        case "RabbitsSilver":
                            PlayerPrefs.SetInt("RabbitsGold", 1);
                            PlayerPrefs.SetInt("RabbitsSilverAchievment", 1);
                            break;
                        case "RabbitsGold":
                            PlayerPrefs.SetInt("RabbitsGoldAchievment", 1);
                            break;
                        default: break;
                    }
                    allScoresHolder.SetActive(false);
                    finalPanelWin.SetActive(true);
                    finalScore.text = playerScore.ToString();
                }
                else
                {
                    allScoresHolder.SetActive(false);
                    finalPanelLoose.SetActive(true);
                }
                return;
            }
        }

        if ((gameType == GameType.Skeet || gameType == GameType.Skeet2))
        {
            if (roundNumber == 35)
            {
                gameEnd = true;
                if (playerScore >= ReturnHighestScore())
                {
                    switch (difficultyLevel)
                    {
                        case "SkeetBronze":
                            PlayerPrefs.SetInt("SkeetSilver", 1);
                            PlayerPrefs.SetInt("SkeetBronzeAchievment", 1);
                            break;
                        case "SkeetSilver":
                            PlayerPrefs.SetInt("SkeetGold", 1);
                            PlayerPrefs.SetInt("SkeetSilverAchievment", 1);
                            break;
                        case "SkeetGold":
                            PlayerPrefs.SetInt("SkeetGoldAchievment", 1);
                            break;
                        case "SkeetDoubleSilver":
                            PlayerPrefs.SetInt("SkeetDoubleGold", 1);
                            PlayerPrefs.SetInt("SkeetDoubleSilverAchievment", 1);
                            break;
                        case "SkeetDoubleBronze":
                            PlayerPrefs.SetInt("SkeetDoubleSilver", 1);
                            PlayerPrefs.SetInt("SkeetDoubleBronzeAchievment", 1);
                            break;
                        case "SkeetDoubleGold":
                            PlayerPrefs.SetInt("SkeetDoubleGoldAchievment", 1);
                            break;
                        default: break;
                    }
                    allScoresHolder.SetActive(false);
                    finalPanelWin.SetActive(true);
                    finalScore.text = playerScore.ToString();
                }
                else
                {
                    allScoresHolder.SetActive(false);
                    finalPanelLoose.SetActive(true);
                }
                return;
            }
        }
        playerScoreHolder.SetActive(true);
        hideCrossHair = false;
        panel_scores.SetActive(false);
        panel2.SetActive(true);
        shellHolder.SetActive(true);
    }

    /// <summary>
    /// Sorts opponents from highest to lowest score, with y compared before x to give descending
    /// order. It then fills one name and score slot per UI row in that order, marking the row named
    /// "Player" in red.
    /// </summary>
    private void FillScorePanel()
    {
        opponents.Sort(delegate (Opponent x, Opponent y) { return y.currentScore.CompareTo(x.currentScore); });
        for (int i = 0; i < UIManager.instance.namesUiArray.Length; i++)
        {
            if (opponents[i] == null)
                break;

            UIManager.instance.namesUiArray[i].GetComponent<Text>().text = opponents[i].name;
            UIManager.instance.scoreUiArray[i].GetComponent<Text>().text = opponents[i].currentScore.ToString();

            if (UIManager.instance.namesUiArray[i].GetComponent<Text>().text == "Player")
            {
                UIManager.instance.namesUiArray[i].GetComponent<Text>().color = Color.red;
            }
            else
            {
                UIManager.instance.namesUiArray[i].GetComponent<Text>().color = Color.white;
            }
        }
    }

    /// <summary>
    /// Every opponent rolls its shots. The entry named "Player" then has its rolled score
    /// overwritten with playerScore, so the player's ranking comes only from UpdateHitPanel.
    /// </summary>
    void ShootAll()
    {
        foreach (var opponent in opponents)
        {
            PerformShooting(opponent);

            if (opponent.name == "Player")
            {
                opponent.currentScore = playerScore;
            }
        }
    }

    void ShootAllDouble()
    {
        foreach (var opponent in opponents)
        {
            PerformShootingDouble(opponent);

            if (opponent.name == "Player")
            {
                opponent.currentScore = playerScore;
            }
        }
    }

    public int ReturnHighestScore()
    {
        int highestScore = 0;
        foreach (var opponent in opponents)
        {
            if (opponent.currentScore > highestScore)
            {
                highestScore = opponent.currentScore;
                break;
            }
        }
        return highestScore;
    }

    /// <summary>
    /// Rolls up to shotsToFire times and stops at the first hit. Random.Range(1, 100) gives 1–99,
    /// so an accuracy of 50 hits on 49 of 99 outcomes. A first-shot hit adds 2, and a later hit
    /// adds 2 - 1 = 1. For example, with 2 shots, a roll of 70 followed by 30 adds 1.
    /// </summary>
    int PerformShooting(Opponent opponent)
    {
        int random = 0;

        for (int i = 0; i < opponent.shotsToFire; i++)
        {

            random = UnityEngine.Random.Range(1, 100);

            if (random < opponent.accuracy)
            {
                opponent.currentScore = opponent.currentScore + 2;

                if (i > 0)
                {
                    opponent.currentScore--;
                }
                break;
            }
        }

        if (opponent.currentScore == 0)
        {
            return 0;
        }

        return opponent.currentScore;
    }
    /// <summary>
    /// Unlike the single version, every roll counts and there is no stop. Each hit adds 2, so two
    /// hits from two shots add 4.
    /// </summary>
    int PerformShootingDouble(Opponent opponent)
    {
        int random = 0;

        for (int i = 0; i < opponent.shotsToFire; i++)
        {

            random = UnityEngine.Random.Range(1, 100);

            if (random < opponent.accuracy)
            {
                opponent.currentScore += 2;
            }
        }
        if (opponent.currentScore == 0)
        {
            return 0;
        }
        return opponent.currentScore;
    }

    /// <summary>
    /// Starts the move on this manager, so StopAllCoroutines here can cancel it.
    /// </summary>
    public void CallMoveToNextPostion(Transform pos)
    {
        StartCoroutine(MoveToNextPosition(pos));
    }

    /// <summary>
    /// Teleports the player at once. The single yield only lets callers wait on it as a coroutine.
    /// </summary>
    public IEnumerator MoveToNextPosition(Transform pos)
    {
        player.transform.position = pos.transform.position;
        yield return null;
    }


}
