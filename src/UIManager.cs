/*
 * Drives the shooting game's HUD and result panels from GameManager state. Hits raised by
 * PlayerController's static OnHitTrigger event update the hit icons and add points according to
 * the game type; CallPanel or CallPanelSurvival then opens a score panel, and ContinueBtn either
 * hands control back to play or, on the last round, shows the win or loss panel and records
 * unlocks and achievements. The private panelOpen flag is set when a panel opens and cleared by
 * ContinueBtn and both reset methods, and PauseMenu does nothing while it is set. Panels are shown
 * and hidden through CanvasGroup alpha and blocksRaycasts, so a hidden panel stays active and must
 * also be told to stop taking clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Shell icons; FillUIShell indexes this from 0 to playerController.bulletperClip - 1, so it
    /// needs at least that many entries.
    /// </summary>
    public Image[] shellsArr;
    /// <summary>
    /// Hit icons: indexed by roundNumber - 1 in Clay, Rabbit and Skeet, by shotsFired in Clay2 and
    /// Skeet2, and by totalMisses - 1 in Survival; ClearHitsArray sets every entry to emptyHit.
    /// </summary>
    public Image[] hits;
    /// <summary>
    /// Parallel to scoreUiArray; FillScorePanel fills entry i of both from the i-th sorted
    /// opponent, so GameManager.opponents needs at least as many entries as this array.
    /// </summary>
    public GameObject[] namesUiArray;
    public GameObject[] scoreUiArray;
    public Button callBtn;
    public Button shootBtn;
    public Sprite shell;
    public Sprite emptyShell;

    /// <summary>
    /// fullHit marks a hit scored with bulletinMagasine at 1 (2 points), halfHit one scored with it
    /// at 0 (1 point), emptyHit a cleared slot.
    /// </summary>
    public Sprite halfHit;
    public Sprite emptyHit;
    public Sprite fullHit;

    public Text survivalScoreTxt;
    public Text scoreTxt;
    public Text finalScore;
    public Text calibratingTxt;
    public Text TextFinalGame;
    public Text reloadTxt;
    public Text gameTypeTxt;
    public Text areaTouchTutText;
    public Text titlTutText;

    public CanvasGroup tutorialPanel;
    public CanvasGroup pauseMenu;
    public CanvasGroup continueHolder;
    public CanvasGroup middlePanelFinalGame;
    public CanvasGroup panel_scores;
    public CanvasGroup crossHairPanel;
    public GameObject buttonsPanel;
    public GameObject playerScoreHolder;
    public GameObject shellHolder;
    public CanvasGroup panelScoresMiddle;
    public CanvasGroup finalPanelLoose;
    public CanvasGroup finalPanelWin;
    public GameObject resetViewBtn;
    /// <summary>
    /// Only MenuBtn writes this field in this class; PauseMenu, ContinueAfterPause and the resets
    /// use GameManager.instance.isPaused instead.
    /// </summary>
    public bool isPaused;
    public bool hideCrossHair;
    /// <summary>
    /// True while a round or final panel is open; PauseMenu returns early while it is set.
    /// </summary>
    bool panelOpen;

    public PlayerController playerController;
    public NextShotEvent nextShotEvent;
    public MSP_Input.VirtualButton callBtn2;
    public RotationsManager rotationsManager;

    private static UIManager _instance;
    /// <summary>
    /// Returns the instance set in Awake, or searches the scene with FindObjectOfType when read
    /// before any Awake has run.
    /// </summary>
    public static UIManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<UIManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        // The first UIManager to wake becomes the instance; any later one destroys its whole
        // GameObject so the static reference keeps pointing at the first.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        if (this != _instance)
        {
            Destroy(this.gameObject);
        }

        // Needs a GameObject tagged Player carrying a PlayerController; FindGameObjectWithTag
        // returns null when none exists, and GetComponent on that throws.
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

    }

    void Start()
    {
        // Reads PersistentData, so that singleton must already exist when this scene starts.
        gameTypeTxt.text = PersistentData.instance.gameType + " " + PersistentData.instance.difficultyLevel;
        // Outside Survival the tutorial runs only while the showTut key is absent; ShowTut writes
        // the key at once, so later scenes skip it even if this one is left mid-sequence.
        if (GameManager.instance.gameType != GameManager.GameType.Survival && !PlayerPrefs.HasKey("showTut")) {
            StartCoroutine(ShowTut());
        }
    }

    //@---------------------UPDATE HITS TO SCREEN--------------------------@

    public void OnEnable()
    {
        // Pairing the subscribe here with the unsubscribe in OnDisable keeps the static event from
        // calling into a disabled or destroyed UIManager.
        PlayerController.OnHitTrigger += UpdateHitPanel;
    }

    public void OnDisable()
    {
        PlayerController.OnHitTrigger -= UpdateHitPanel;
    }

    /// <summary>
    /// The three game-type blocks test disjoint types, so at most one applies per hit; the score
    /// text is refreshed in every case, including a type that matches none.
    /// </summary>
    public void UpdateHitPanel()
    {
        if (GameManager.instance.gameType == GameManager.GameType.Clay ||
           GameManager.instance.gameType == GameManager.GameType.Rabbit ||
           GameManager.instance.gameType == GameManager.GameType.Skeet)

        {
            // roundNumber must be at least 1 here. For example, round 3 with bulletinMagasine 0
            // sets hits[2] to halfHit and adds 1 point; any value other than 0 or 1 changes
            // neither icon nor score.
            if (playerController.bulletinMagasine == 1)
            {
                hits[GameManager.instance.roundNumber - 1].sprite = fullHit;
                GameManager.instance.playerScore += 2;

            }
            else if (playerController.bulletinMagasine == 0)
            {
                hits[GameManager.instance.roundNumber - 1].sprite = halfHit;
                GameManager.instance.playerScore += 1;
            }
        }

        if (GameManager.instance.gameType == GameManager.GameType.Clay2 ||
           GameManager.instance.gameType == GameManager.GameType.Skeet2)

        {
            // The icon at the current shotsFired count is marked, so shotsFired must stay below
            // hits.Length.
            hits[playerController.shotsFired].sprite = fullHit;
            GameManager.instance.playerScore += 2;
        }

        if (GameManager.instance.gameType == GameManager.GameType.Survival)
        {
            // Each Survival hit is worth 20 points. When the streak reaches a multiple of 5 and at
            // least one miss is recorded, the icon at totalMisses - 1 is cleared and 10 more
            // points are added: going from 9 to 10 in a row with totalMisses 2 empties hits[1],
            // leaves totalMisses at 1 and earns 30 in total.
            GameManager.instance.playerScore += 20;
            GameManager.instance.shothsInARow += 1;

            if (GameManager.instance.shothsInARow % 5 == 0 && nextShotEvent.totalMisses >= 1)
            {
                hits[nextShotEvent.totalMisses - 1].sprite = emptyHit;
                nextShotEvent.totalMisses -= 1;
                GameManager.instance.playerScore += 10;
            }
        }

        scoreTxt.text = GameManager.instance.playerScore.ToString();

    }

    //@---------------------------------------------------------------------@

    public void FillUIShell()
    {
        // Sets icons 0 to bulletperClip - 1 to the full shell sprite; any entries beyond that keep
        // their current sprite.
        for (var i = 0; i < playerController.bulletperClip; i++)
        {
            shellsArr[i].sprite = shell;
        }
    }

    //@--------------Pausa---------------@

    public void PauseMenu()
    {
        // Returning here leaves timeScale and the open panel untouched, so a pause cannot stack on
        // top of a result panel.
        if (panelOpen)
        {
            return;
        }

        // timeScale 0 stops everything driven by Time.deltaTime, such as Noise and Windmil, and
        // also stalls WaitForSeconds in coroutines, until ContinueAfterPause or a reset sets it
        // back to 1.
        Time.timeScale = 0;
        // Alpha alone would only make the menu visible; blocksRaycasts lets its buttons receive
        // clicks.
        pauseMenu.blocksRaycasts = true;
        crossHairPanel.alpha = 0;
        pauseMenu.alpha = 1f;
        GameManager.instance.isPaused = true;
    }

    public void ContinueAfterPause()
    {
        // Undoes each change PauseMenu made: time runs again, the crosshair returns and the menu
        // is hidden from both view and clicks.
        GameManager.instance.isPaused = false;
        Time.timeScale = 1;
        crossHairPanel.alpha = 1f;
        pauseMenu.alpha = 0;
        pauseMenu.blocksRaycasts = false;
    }
    //@------------------------------------@

    public IEnumerator CallPanelSurvival()
    {
        // panelOpen is set first so a pause during the wait below is ignored; hiding both action
        // buttons prevents further shots or calls while the end panel opens.
        panelOpen = true;
        shootBtn.gameObject.SetActive(false);
        callBtn.gameObject.SetActive(false);
        crossHairPanel.alpha = 0;
        panelScoresMiddle.alpha = 0;
        continueHolder.alpha = 0;

        // WaitForSeconds uses scaled time, so this delay only elapses while timeScale is above
        // zero.
        yield return new WaitForSeconds(0.2f);

        // The PlayerPrefs flag is written inside the ReportProgress callback without checking
        // success, so it is set whenever the callback runs.
        if (GameManager.instance.playerScore >= 1000)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SURVIVAL", 100.0f, (bool success) => {
                PlayerPrefs.SetInt("SurvivalAchievment", 1);
            });

        }


        // Only the presence of the hasAds key is tested; its stored value is never read.
        if (!PlayerPrefs.HasKey("hasAds"))
        {
            Heyzap.HZInterstitialAd.Show();
        }

        middlePanelFinalGame.alpha = 1f;
        panel_scores.alpha = 1;
        finalPanelLoose.alpha = 1;
        // blocksRaycasts lets the loss panel's buttons take clicks now that it is visible.
        finalPanelLoose.blocksRaycasts = true;

        TextFinalGame.text = "Score : " + GameManager.instance.playerScore.ToString();

        yield return null;
    }


    /// <summary>
    /// Round-end panel for the tournament modes: fills and shows the standings, then advances
    /// currentPosition and, while positions remain, moves the player to the next shooting position
    /// before a final half-second wait.
    /// </summary>
    public IEnumerator CallPanel()
    {
        panelOpen = true;
        FillScorePanel();
        crossHairPanel.alpha = 0;
        shootBtn.gameObject.SetActive(false);
        panel_scores.alpha = 1;
        // continueHolder keeps taking clicks until ContinueBtn or a reset turns blocksRaycasts
        // off.
        continueHolder.blocksRaycasts = true;

        // The position rises on every call, but only Clay types below 5 and Skeet types below 7
        // start a move; Rabbit, and any position at or past the limit, skip the move and go
        // straight to the wait.
        GameManager.instance.currentPosition += 1;

        if (GameManager.instance.gameType == GameManager.GameType.Clay || GameManager.instance.gameType == GameManager.GameType.Clay2)
        {
            if (GameManager.instance.currentPosition < 5)
            {
                // Yielding the nested coroutine waits for the move to finish before the 0.5 s wait
                // below starts.
                yield return StartCoroutine(GameManager.instance.MoveToNextPosition(GameManager.instance.shootingPos[GameManager.instance.currentPosition].transform));
            }
        }

        if (GameManager.instance.gameType == GameManager.GameType.Skeet || GameManager.instance.gameType == GameManager.GameType.Skeet2)
        {
            if (GameManager.instance.currentPosition < 7)
            {
                yield return StartCoroutine(GameManager.instance.MoveToNextPosition(GameManager.instance.shootingPos[GameManager.instance.currentPosition].transform));
            }
        }

        yield return new WaitForSeconds(0.5f);

    }

    public void MenuBtn()
    {
        MainController.SwitchScene("MenuInicial");
        isPaused = false;
    }

    /// <summary>
    /// Shows the title for 5 s after a 2 s delay, then the touch-area hint for 5 s, then fades the
    /// panel out.
    /// </summary>
    IEnumerator ShowTut()
    {
        // Saved before any wait so the tutorial is not repeated even if the scene is left before
        // it finishes.
        PlayerPrefs.SetInt("showTut", 1);

        yield return new WaitForSeconds(2f);
        tutorialPanel.alpha = 1;
        titlTutText.gameObject.SetActive(true);
        yield return new WaitForSeconds(5f);
        titlTutText.gameObject.SetActive(false);
        areaTouchTutText.gameObject.SetActive(true);
        yield return new WaitForSeconds(5f);
        tutorialPanel.alpha = 0;
    }

    public void ClearHitsArray()
    {
        foreach (var item in hits)
        {
            item.sprite = emptyHit;
        }
    }

    //@----------------------Continue, OK----------------------@

    public void ContinueBtn()
    {
        // On the final round of a tournament, compares the player with the best score, shows the
        // win or loss panel and returns early; on any other round, or for a game type not listed,
        // it falls through to the bottom and restores the HUD for play.
        if (GameManager.instance.gameType == GameManager.GameType.Clay ||
            GameManager.instance.gameType == GameManager.GameType.Clay2 ||
            GameManager.instance.gameType == GameManager.GameType.Rabbit)

        {
            // Round 25 ends Clay, Clay2 and Rabbit; the Skeet types end at round 35 further down.
            if (GameManager.instance.roundNumber == 25)
            {
                continueHolder.alpha = 0;
                continueHolder.blocksRaycasts = false;

                // A score equal to ReturnHighestScore() counts as first place.
                if (GameManager.instance.playerScore >= GameManager.instance.ReturnHighestScore())
                {
                    if (GameManager.instance.gameType == GameManager.GameType.Clay)
                    {
                        // Bronze and Silver wins set the PlayerPrefs key for the next tier and
                        // report their achievement; Gold only reports. A difficulty string
                        // matching no case records nothing.
                        switch (GameManager.instance.difficultyLevel)
                        {
                            case "Bronze":

                                PlayerPrefs.SetInt("ClayShootingSilver", 1);
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CLAY_BRONZE", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("ClayBronzeAchievment", 1);
                                });


                                break;
                            case "Silver":

                                PlayerPrefs.SetInt("ClayShootingGold", 1);
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CLAY_SILVER", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("ClaySilverAchievment", 1);
                                });


                                break;

                            case "Gold":

                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CLAY_GOLD", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("ClayGoldAchievment", 1);
                                });

                                break;
                        }

                    }

                    // Same tier pattern as Clay, but it sets the ClayDouble unlock keys while
                    // reporting the same achievements and flags as Clay.
                    if (GameManager.instance.gameType == GameManager.GameType.Clay2)
                    {
                        switch (GameManager.instance.difficultyLevel)
                        {
                            case "Bronze":
                                PlayerPrefs.SetInt("ClayDoubleSilver", 1);
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CLAY_BRONZE", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("ClayBronzeAchievment", 1);
                                });
                                break;
                            case "Silver":
                                PlayerPrefs.SetInt("ClayDoubleGold", 1);
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CLAY_SILVER", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("ClaySilverAchievment", 1);
                                });
                                break;

                            case "Gold":
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CLAY_GOLD", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("ClayGoldAchievment", 1);
                                });
                                break;
                        }

                    }

                    // Rabbit follows the same tier pattern with its own unlock keys and
                    // achievement flags.
                    if (GameManager.instance.gameType == GameManager.GameType.Rabbit)
                    {
                        switch (GameManager.instance.difficultyLevel)
                        {
                            case "Bronze":
                                PlayerPrefs.SetInt("RabbitsSilver", 1);
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_RABBITS_BRONZE", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("RabbitsBronzeAchievment", 1);
                                });
                                break;
                            case "Silver":
                                PlayerPrefs.SetInt("RabbitsGold", 1);
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_RABBITS_SILVER", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("RabbitsSilverAchievment", 1);
                                });
                                break;
                            case "Gold":
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_RABBITS_GOLD", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("RabbitsGoldAchievment", 1);
                                });
                                break;
                        }

                    }




                    // A win plays a video ad only when one is available and the hasAds key is
                    // absent.
                    if (!PlayerPrefs.HasKey("hasAds") && Heyzap.HZVideoAd.IsAvailable())
                    {
                        Heyzap.HZVideoAd.Show();
                    }

                    // The win panel takes clicks and the loss panel stops taking them, so only the
                    // win panel's buttons respond.
                    finalPanelLoose.blocksRaycasts = false;
                    finalPanelWin.alpha = 1;
                    finalPanelWin.blocksRaycasts = true;
                    panelScoresMiddle.alpha = 0;
                    middlePanelFinalGame.alpha = 1;

                    // Bronze and Silver add a line naming the tournament in nextLevelName; Gold
                    // gets the medal line alone.
                    if (GameManager.instance.difficultyLevel == "Bronze" || GameManager.instance.difficultyLevel == "Silver")
                        TextFinalGame.text = "Congratulations, you won " + GameManager.instance.difficultyLevel + " medal! \r\n" + GameManager.instance.nextLevelName + " tournament unlocked";
                    else
                        TextFinalGame.text = "Congratulations, you won " + GameManager.instance.difficultyLevel + " medal! ";
                    // Returning skips the fall-through at the end, which would reopen the HUD for
                    // play after the final round.
                    return;
                }
                else
                {
                    // Loss path: the same swap as the win path but to finalPanelLoose, followed by
                    // an interstitial ad unless hasAds exists.
                    finalPanelLoose.blocksRaycasts = true;
                    continueHolder.alpha = 0;
                    continueHolder.blocksRaycasts = false;
                    finalPanelWin.blocksRaycasts = false;
                    finalPanelLoose.alpha = 1;
                    panelScoresMiddle.alpha = 0;
                    middlePanelFinalGame.alpha = 1;
                    TextFinalGame.text = "Failed to reach first place";

                    if (!PlayerPrefs.HasKey("hasAds"))
                    {
                        Heyzap.HZInterstitialAd.Show();
                    }
                    return;
                }
            }
        }

        // Skeet and Skeet2 repeat the Clay logic with 35 rounds; Skeet2 reports its own double
        // achievements and sets its own flags.
        if (GameManager.instance.gameType == GameManager.GameType.Skeet || GameManager.instance.gameType == GameManager.GameType.Skeet2)
        {

            if (GameManager.instance.roundNumber == 35)
            {
                continueHolder.alpha = 0;
                continueHolder.blocksRaycasts = false;

                if (GameManager.instance.playerScore >= GameManager.instance.ReturnHighestScore())
                {

                    if (GameManager.instance.gameType == GameManager.GameType.Skeet)
                    {
                        switch (GameManager.instance.difficultyLevel)
                        {
                            case "Bronze":
                                PlayerPrefs.SetInt("SkeetSilver", 1);
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SKEET_BRONZE", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("SkeetBronzeAchievment", 1);
                                });
                                break;
                            case "Silver":
                                PlayerPrefs.SetInt("SkeetGold", 1);
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SKEET_SILVER", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("SkeetSilverAchievment", 1);
                                });
                                break;
                            case "Gold":

                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SKEET_GOLD", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("SkeetGoldAchievment", 1);
                                });
                                break;
                        }

                    }

                    if (GameManager.instance.gameType == GameManager.GameType.Skeet2)
                    {
                        switch (GameManager.instance.difficultyLevel)
                        {
                            case "Bronze":
                                PlayerPrefs.SetInt("SkeetDoubleSilver", 1);
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SKEET_DOUBLE_BRONZE", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("SkeetDoubleBronzeAchievment", 1);
                                });
                                break;
                            case "Silver":
                                PlayerPrefs.SetInt("SkeetDoubleGold", 1);
                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SKEET_DOUBLE_SILVER", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("SkeetDoubleSilverAchievment", 1);
                                });
                                break;
                            case "Gold":

                                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SKEET_DOUBLE_GOLD", 100.0f, (bool success) => {
                                    PlayerPrefs.SetInt("SkeetDoubleGoldAchievment", 1);
                                });
                                break;
                        }

                    }

                    if (!PlayerPrefs.HasKey("hasAds") && Heyzap.HZVideoAd.IsAvailable())
                    {
                        Heyzap.HZVideoAd.Show();
                    }

                    finalPanelLoose.blocksRaycasts = false;
                    finalPanelWin.alpha = 1;
                    finalPanelWin.blocksRaycasts = true;
                    panelScoresMiddle.alpha = 0;
                    middlePanelFinalGame.alpha = 1;

                    if (GameManager.instance.difficultyLevel == "Bronze" || GameManager.instance.difficultyLevel == "Silver")
                        TextFinalGame.text = "Congratulations, you won " + GameManager.instance.difficultyLevel + " medal! \r\n" + GameManager.instance.nextLevelName + " tournament unlocked";
                    else
                        TextFinalGame.text = "Congratulations, you won " + GameManager.instance.difficultyLevel + " medal! ";
                    return;
                }
                else
                {
                    finalPanelLoose.blocksRaycasts = true;
                    continueHolder.alpha = 0;
                    continueHolder.blocksRaycasts = false;
                    finalPanelWin.blocksRaycasts = false;
                    finalPanelLoose.alpha = 1;
                    // Unlike the loss path for Clay, Clay2 and Rabbit, this one also makes
                    // panel_scores visible.
                    panel_scores.alpha = 1;
                    panelScoresMiddle.alpha = 0;
                    middlePanelFinalGame.alpha = 1;
                    TextFinalGame.text = "Failed to reach first place";

                    if (!PlayerPrefs.HasKey("hasAds"))
                    {
                        Heyzap.HZInterstitialAd.Show();
                    }
                    return;
                }
            }
        }

        // Non-final round: the continue panel stops taking clicks, the HUD and buttons return, and
        // clearing panelOpen lets PauseMenu work again.
        continueHolder.blocksRaycasts = false;
        playerScoreHolder.SetActive(true);
        crossHairPanel.alpha = 1;
        panel_scores.alpha = 0;
        buttonsPanel.SetActive(true);
        panelOpen = false;
    }
    //@--------------------------------------------------------------@

    public void ResetLevel()
    {
        panelOpen = false;

        // The move back to the first position runs as a coroutine, so the rest of this method
        // continues while it plays out.
        if (GameManager.instance.gameType == GameManager.GameType.Clay || GameManager.instance.gameType == GameManager.GameType.Clay2)
        {
            playerController.shotsFired = 0;
            StartCoroutine(GameManager.instance.MoveToNextPosition(GameManager.instance.shootingPos[0].transform));
            RotationsManager.instance.ChangetRotClay();
        }

        if (GameManager.instance.gameType == GameManager.GameType.Skeet || GameManager.instance.gameType == GameManager.GameType.Skeet2)
        {
            StartCoroutine(GameManager.instance.MoveToNextPosition(GameManager.instance.shootingPos[0].transform));
            RotationsManager.instance.ChangetRotSkeet();
            playerController.shotsFired = 0;
            // Skeet also rewinds its spawn house and pigeon counters to the start of the course.
            GameManager.instance.currentSpawnHouse = 0;
            GameManager.instance.currentPigeonSkeet = 0;
        }

        // Shared by every tournament type: round, position and score go back to zero, hit icons
        // are cleared and GameManager resets the opponents' scores.
        GameManager.instance.roundNumber = 0;
        GameManager.instance.currentPosition = 0;
        GameManager.instance.playerScore = 0;
        ClearHitsArray();

        GameManager.instance.ResetOtherPlayersScore();

        scoreTxt.text = 0.ToString();

        panel_scores.alpha = 0;
        middlePanelFinalGame.alpha = 0;
        crossHairPanel.alpha = 1;
        callBtn.gameObject.SetActive(true);
        panelScoresMiddle.alpha = 1;
        finalPanelLoose.alpha = 0;
        finalPanelLoose.blocksRaycasts = false;
        continueHolder.alpha = 1;
        continueHolder.blocksRaycasts = false;

        // Resetting from the pause menu closes it; timeScale is restored separately below.
        if (GameManager.instance.isPaused)
        {
            pauseMenu.alpha = 0;
            pauseMenu.blocksRaycasts = false;
            GameManager.instance.isPaused = false;
        }

        // Rabbit moves to currentPosition, which the lines above have just set to 0.
        if (GameManager.instance.gameType == GameManager.GameType.Rabbit)
        {

            StartCoroutine(GameManager.instance.MoveToNextPosition(GameManager.instance.shootingPos[GameManager.instance.currentPosition].transform));
        }

        // Only a timeScale of exactly 0 is restored; any other value is left as it is.
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so DisableAndEnableScript also runs when
        // no control type has been saved.
        if (PlayerPrefs.GetInt("controlTypeInt") != 1)
        {
            StartCoroutine(GameManager.instance.DisableAndEnableScript());
        }
    }

    public void ResetLevelSurvival()
    {
        panelOpen = false;

        // The throws run on GameManager, or here after an earlier retry; both stop before the new
        // spawn loop is started at the end.
        StopAllCoroutines();
        GameManager.instance.StopCourotines();

        ClearHitsArray();
        // Started after StopAllCoroutines above, so this reload on the same component is not
        // cancelled by it.
        StartCoroutine(playerController.ReloadSurvivalForRetry());
        crossHairPanel.alpha = 1;
        middlePanelFinalGame.alpha = 0;
        panel_scores.alpha = 0;
        finalPanelLoose.alpha = 0;
        finalPanelLoose.blocksRaycasts = false;
        middlePanelFinalGame.alpha = 0;
        shootBtn.gameObject.SetActive(true);

        scoreTxt.text = 0.ToString();

        // Puts GameManager's Survival delay and double-throw values back to their starting numbers
        // before the spawn loop restarts.
        GameManager.instance.DelayForSurvival = 4;
        GameManager.instance.DelayForSurvivalInit = 1.5f;
        GameManager.instance.ChanceForDoubleSurvival = 5;
        GameManager.instance.playerScore = 0;
        // Must return to 0 because UpdateHitPanel indexes hits with totalMisses - 1.
        nextShotEvent.totalMisses = 0;

        // Only the cube at lastActivatedTrap in spawnCubes is recoloured, while every entry of
        // spawnCubesDouble is; lastActivatedTrap must be a valid index into spawnCubes.
        GameManager.instance.spawnCubes[GameManager.instance.lastActivatedTrap].GetComponent<Renderer>().material.color = Color.white;
        foreach (var cube in GameManager.instance.spawnCubesDouble)
        {
            cube.GetComponent<Renderer>().material.color = Color.white;
        }


        // Unlike ResetLevel, timeScale is restored only inside this pause branch.
        if (GameManager.instance.isPaused)
        {
            pauseMenu.alpha = 0;
            pauseMenu.blocksRaycasts = false;
            Time.timeScale = 1;
            GameManager.instance.isPaused = false;
        }

        // Started last, after every value above has been reset, so the new spawn loop begins from
        // the fresh state.
        StartCoroutine(GameManager.instance.StartSpawningPigeonsSurvival());
    }

    //@-------------LoadLevelsForExtras-------------@
    public void LoadLevel(string levelName)
    {
        MainController.SwitchScene2(levelName);
    }

    public void ResetRotation()
    {
    }


    //@---------------Show Leaderboard---------------@
    public void ShowLeaderBoardUI()
    {
        // Opens the Google Play Games leaderboard screen for a single leaderboard ID.
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    //@-----------------Fill Score Panel-----------------@

    void FillScorePanel()
    {
        // Sorts GameManager's list in place by descending currentScore, comparing y to x, so
        // scores 12, 30, 18 become 30, 18, 12 and index 0 is the leader; List.Sort is unstable, so
        // opponents with equal scores may swap places.
        GameManager.instance.opponents.Sort((x, y) => y.currentScore.CompareTo(x.currentScore));

        for (int i = 0; i < namesUiArray.Length; i++)
        {
            namesUiArray[i].GetComponent<Text>().text = GameManager.instance.opponents[i].name;
            scoreUiArray[i].GetComponent<Text>().text = GameManager.instance.opponents[i].currentScore.ToString();

            // The row named exactly Player turns red; every other row is set back to white because
            // the same rows are reused each round.
            if (namesUiArray[i].GetComponent<Text>().text == "Player") { namesUiArray[i].GetComponent<Text>().color = Color.red; }
            else { namesUiArray[i].GetComponent<Text>().color = Color.white; }
        }

    }
}
