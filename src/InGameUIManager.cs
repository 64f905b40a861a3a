/*
 * Drives the in-game HUD and the end-of-round flow for one match scene, working through the shared
 * GameManager, GameConstants and SoundManager singletons. Start hides the transient widgets and
 * launches two polling coroutines: one re-sorts opponents and one watches the round according to
 * the game mode. Button handlers forward input to the player controller. They also run the
 * teleport cooldown, which FixedUpdate refills, and the rage bar, which UpdateFillBar feeds. Round
 * end always goes through GameDone and GameDoneProcess, which pick a result panel and store
 * playerOrder for EndGameInfoPanelPassed to use when it opens the reward screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

/// <summary>
/// Expects every serialized reference to be assigned in the scene, because Start touches most of
/// them without null checks.
/// </summary>
public class InGameUIManager : MonoBehaviour
{
    //***** UI MANAGER *****

    // ***** INGAME BUTTONS

    public Button teleportButton;
    /// <summary>
    /// Counts up from 0 after a teleport; FixedUpdate copies it straight into
    /// teleportImage.fillAmount, so 0 to 1 reads as an empty to full dial.
    /// </summary>
    private float teleportCoolDown = 1f;    // pre-setted for starting timer
    /// <summary>
    /// Threshold the cooldown must pass before the teleport button is enabled again.
    /// </summary>
    private float teleportTimer = 1f;
    public Button powerAttackButton;
    public GameObject changeCamButton;
    public Image teleportImage;
    public Image rageFillBar;
    public GameObject incomeTextGO;
    public GameObject stashGiftButton;

    // ***** END GAME INFO PANELS *****

    public Text roundCountDownText;

    public GameObject endGamePanel;     // Manager for all end game panels

    public CongratulationsInfo congratulationsPanel;    // First 3 panel for info
    public BattleRoyalLostInfo battleRoyalLostPanel;    // When lost panel GameObject for battle royal

    public CaptureFlagGameEnd capturFlagGameEndPanel;   // When game is over panel GameObject
    public GameObject pausePanel;       // In game PausePanel
    public RewardSysem rewardSystem;
    public GameObject[] endGameButtons;

    // ***** TEAM GAME *****

    public List<GameObject> teamFlagIndicators; // [0] for team0, [1] for team1 - Indicate player's team

    //------------- TEAM INDICATORS ---------------

    public Text baseFlagCapturedInfo;
    public Text gameStartingCooldown;
    public Text playerRespawnCooldown;

    // ***** RANK UI PANEL *****

    public GameObject playerCurrentRankInfo;
    /// <summary>
    /// Handle to the running rank animation, kept so a new call can stop the old one first.
    /// </summary>
    private Coroutine animCoroutine;

    // MUTE BUTTON

    public Image muteConditionImage;
    public Sprite soundOfImage;
    public Sprite soundOnImage;

    // ***********************

    public GameObject LeaderboardPanelGameObject;
    /// <summary>
    /// UpdateLeaderBoard writes to indices 0 through 4, so at least five rows must be assigned.
    /// </summary>
    public List<InGameLBItem> singleLbItem;     // [0] for first row etc

    // ***** PRIVATE PART *****

    private Text incomeText;
    /// <summary>
    /// Handle to the running income popup, kept so a new kill restarts the popup instead of
    /// overlapping it.
    /// </summary>
    private Coroutine displayIncomeCoroutime;

    // flags

    public bool isTeleportUSed;

    /// <summary>
    /// One-based finishing position set by GameDoneProcess and read again by
    /// EndGameInfoPanelPassed.
    /// </summary>
    private int playerOrder;
    /// <summary>
    /// Whole seconds elapsed in the round; RoundTimer raises it by one each second and compares it
    /// with GameManager.Instance.roundCountdown.
    /// </summary>
    public float roundTimer;

    // flags card

    public Text alertTime;
    public Text liveText;
    public RectTransform alertEndPanel;     // if player fall

    // Team Game
    public GameObject teamParent;
    public Slider teamSlider;
    public Text team1Text;
    public Text team2Text;

    // CTF

    public GameObject flagCaptureParent;
    public Text team1FlagCaptureText;
    public Text team2FlagCaptureText;
    public Image team1FlagCaptureImage;
    public Image team2FlagCaptureImage;

    private void Start()
    {
        // for warning about opponent's team captured flag
        baseFlagCapturedInfo.gameObject.SetActive(false);
        gameStartingCooldown.gameObject.SetActive(false);
        playerRespawnCooldown.gameObject.SetActive(false);

        // Scale zero keeps the rank text invisible while its GameObject stays active, so
        // AnimatePlayerRankText can grow it from nothing.
        playerCurrentRankInfo.transform.localScale = Vector3.zero;  // initially hide user rank win panel

        changeCamButton.SetActive(false);

        ActivateEndGameButtons(false);

        // Checking Sound Mute Condition
        CheckMuteCondition();

        pausePanel.SetActive(false);

        // StashGifts.None leaves the sprite as it is and only hides the button.
        ACtivateStashGiftButton(false, StashGifts.None);

        powerAttackButton.interactable = false;

        rageFillBar.fillAmount = 0;

        endGamePanel.SetActive(false);
        roundCountDownText.gameObject.SetActive(false);

        // Cached here, before any kill can call DisplayIncome, which writes to it without fetching
        // it again.
        incomeText = incomeTextGO.GetComponent<Text>();

        // Starting the cooldown at the threshold means the first round tick pushes it past 1 and
        // enables the button, so the player does not wait for a first teleport.
        teleportTimer = teleportCoolDown;

        // Both pollers start here and keep running for the life of the scene; their intervals (0.7
        // s and 0.5 s) are how often sorting and status checks happen.
        StartCoroutine(SortOpponentsWithTime(0.7f));

        // Game Progress and Status Checking
        StartCoroutine(GameStatusCheckingsAccordingToGameMode(0.5f));

    }

    private void FixedUpdate()
    {
        // The cooldown only advances while a round is active, so pausing or ending the round
        // freezes the dial.
        if(GameManager.Instance.isRoundActive)
        {
            // for teleport button
            if (teleportCoolDown <= teleportTimer)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step. At a 0.02 s step,
                // going from 0 past the threshold of 1 takes about 50 ticks, roughly one second.
                teleportCoolDown += Time.deltaTime;
                teleportImage.fillAmount = teleportCoolDown;
            }
            else
            {
                teleportButton.interactable = true;
            }
            //--------------
        }
    }
    /// <summary>
    /// Re-sorts the opponent list every waitTreshold seconds for as long as the coroutine lives,
    /// and skips any tick where the manager or opponent manager is missing.
    /// </summary>
    IEnumerator SortOpponentsWithTime(float waitTreshold)
    {
        while(true)
        {
            if (GameManager.Instance && GameManager.Instance.oppManager)
            {
                GameManager.Instance.oppManager.SortOpponents();
            }
            yield return new WaitForSeconds(waitTreshold);
        }
    }
    /// <summary>
    /// Runs a mode-specific polling loop. Modes other than BattleRoyal and TeamDomination fall
    /// through the switch, so the coroutine ends at once for them.
    /// </summary>
    IEnumerator GameStatusCheckingsAccordingToGameMode(float waitTreshold)
    {
        switch(GameConstants.Instance.GAMEMODE)
        {
            case GameModes.BattleRoyal:
            while(true)
                {
                    if (GameManager.Instance.isRoundActive)
                    {
                        if (GameManager.Instance && GameManager.Instance.inGameUIManager)
                        {
                            // Shows how many players are still alive in battle royal.
                            GameManager.Instance.inGameUIManager.liveText.text = GameManager.Instance.oppManager.activePlayers.Count.ToString();
                        }
                        // One or zero players left ends the round. The break leaves the while
                        // loop, so this poller stops after requesting the end once.
                        if (GameManager.Instance.oppManager.activePlayers.Count <= 1)
                        {
                            // The 2-second delay lets the last elimination play out before the
                            // result panels appear.
                            GameDone(2);
                            break;
                        }
                    }
                    yield return new WaitForSeconds(waitTreshold);
                }
            break;

            case GameModes.TeamDomination:
            // The team share is recomputed every half second and never stops on its own. It relies
            // on the isRoundActive check to go idle after the round ends.
            while(true)
                {
                    if(GameManager.Instance.isRoundActive)
                    {
                        UpdateTeam();
                    }
                    yield return new WaitForSeconds(waitTreshold);
                }
            
        }
    }

    public void ActivateEndGameButtons(bool isActive)
    {
        foreach (GameObject endGameButton in endGameButtons)
        {
            endGameButton.SetActive(isActive);
        }
    }

    /// <summary>
    /// Toggles the pause panel, and isPausePanel mirrors its active state. Start hides the panel
    /// while the flag defaults to false, so the two agree from the first press.
    /// </summary>
    public void PauseButtonPressed()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);

        if (isPausePanel)
        {
            pausePanel.SetActive(false);
        }
        else
        {
            pausePanel.SetActive(true);
        }
        isPausePanel = !isPausePanel;
    }
    public void QuitButtonPressed()
    {
        // QUIT BUTTON
        if (GameConstants.Instance.ROUNDWITHOUTADS < 2)
        {
            GameConstants.Instance.ROUNDWITHOUTADS += 1;
        }
        else
        {
            Debug.Log("Showing Interstitial ad");
            AdsManager.Instance.ShowInterstitial();
            GameConstants.Instance.ROUNDWITHOUTADS = 0;
        }

        // Call Pop Sound
        SoundManager.Instance.PlaySound(Sound.ButtonClick);

        // Loads the main menu only after the closing door animation completes.
        StartCoroutine(SceneTransectionProgress("MainMenu"));
    }

    public void MuteButtonPressed()
    {
        // Call Pop Sound
        SoundManager.Instance.PlaySound(Sound.ButtonClick);

        SoundManager.Instance.ChangeMuteCondition();
        // Refreshes the icon after toggling so it matches the new state.
        CheckMuteCondition();
    }

    public void RestartButtonPressed()
    {
        // Same every-third-press interstitial counter as QuitButtonPressed, and both share one
        // count.
        if(GameConstants.Instance.ROUNDWITHOUTADS < 2)
        {
            GameConstants.Instance.ROUNDWITHOUTADS ++;
        }
        else
        {
            Debug.Log("Showing Interstitial ad");
            AdsManager.Instance.ShowInterstitial();
            GameConstants.Instance.ROUNDWITHOUTADS = 0;
        }

        // Call Pop Sound
        SoundManager.Instance.PlaySound(Sound.ButtonClick);

        // Reloads the current scene by name, which restarts the match from scratch.
        StartCoroutine(SceneTransectionProgress(SceneManager.GetActiveScene().name));
    }
    IEnumerator SceneTransectionProgress(string nextSceneName)
    {
        // Yielding on the nested coroutine makes LoadScene wait until the doors have fully closed.
        yield return StartCoroutine(SceneTransection.Instance.AnimateDoors(false));
        SceneManager.LoadScene(nextSceneName);
    }

    public void AttackButtonPressed()
    {
        // in game check
        if (!GameManager.Instance.playerController.isDead && GameManager.Instance.isRoundActive)
        {
            GameManager.Instance.playerController.Attack();
        }
    }

    #region Player Specific Gift Button

    /// <summary>
    /// Any gift type other than FireBall or SphereArmor keeps the button's current sprite.
    /// </summary>
    public void ACtivateStashGiftButton(bool isActive, StashGifts giftType)
    {
        switch (giftType)
        {
            case StashGifts.FireBall:
                stashGiftButton.GetComponent<Image>().sprite = GameResources.Instance.fireBallImage;
                break;
            case StashGifts.SphereArmor:
                stashGiftButton.GetComponent<Image>().sprite = GameResources.Instance.sphereArmorImage;
                break;
        }

        stashGiftButton.SetActive(isActive);
    }

    public void PlayerUsedStashGift()
    {
        // The only case that does nothing is a collected SphereArmor whose power-up is already
        // active; the button then stays visible. Any other gift is consumed and the button is
        // hidden.
        if (!(GameManager.Instance.playerController.collectedGift == StashGifts.SphereArmor && GameManager.Instance.playerController.isSphereArmorPowerUpUsed))
        {
            GameManager.Instance.playerController.GiftSpellUsed();
            ACtivateStashGiftButton(false, StashGifts.None);
        }
    }

    #endregion

    public void CamButtonPressed()
    {
        GameManager.Instance.playerController.ChangeCam();
    }

    /// <summary>
    /// Ignored when the player is dead or no round is running.
    /// </summary>
    public void PowerAttackButtonPressed()
    {
        if (!GameManager.Instance.playerController.isDead && GameManager.Instance.isRoundActive)
        {
            isPowerAttackReady = false;
            powerAttackButton.interactable = false;
            GameManager.Instance.playerController.PowerAttack();
            // Drains the rage bar to empty over the length of the power attack, so the bar doubles
            // as a duration indicator.
            rageFillBar.DOFillAmount(0, GameConstants.Instance.PowerAttackDuration);
        }
    }
    /// <summary>
    /// Resetting the cooldown to 0 is what makes FixedUpdate start refilling the dial and keep the
    /// button disabled until it passes the threshold.
    /// </summary>
    public void TeleportButtonPressed()
    {
        if (!GameManager.Instance.playerController.isDead && GameManager.Instance.isRoundActive)
        {
            teleportButton.interactable = false;
            teleportCoolDown = 0;
            GameManager.Instance.playerController.Teleport();
        }
    }

    /// <summary>
    /// Values of 1 or more are clamped to a full bar and enable the Button on the rage bar itself.
    /// Lower values animate to that amount over 0.1 s and disable it.
    /// </summary>
    public void UpdateFillBar(float fillAmount)
    {
        if (fillAmount >= 1)
        {
            rageFillBar.GetComponent<Button>().interactable = true;
            rageFillBar.DOFillAmount(1, 0.1f);
            isPowerAttackReady = true;
        }
        else
        {
            rageFillBar.GetComponent<Button>().interactable = false;
            rageFillBar.DOFillAmount(fillAmount, 0.1f);
            isPowerAttackReady = false;
        }
    }

    /// <summary>
    /// Sums player scores by team and shows team 0's share on the slider. Players on any team other
    /// than 0 or 1 are left out. Example: red 30, blue 10 gives max 40, slider 0.75, and texts
    /// "%75.0" and "%25.0".
    /// </summary>
    public void UpdateTeam()
    {
        float red = 0;
        float blue = 0;
        float max = 0;


        for (int i = 0; i < GameManager.Instance.oppManager.players.Count; i++)
        {
            if (GameManager.Instance.oppManager.players[i].teamNumber == 0)
            {
                red += GameManager.Instance.oppManager.players[i].playerScore;
            }
            else if (GameManager.Instance.oppManager.players[i].teamNumber == 1)
            {
                blue += GameManager.Instance.oppManager.players[i].playerScore;
            }
        }

        max = red + blue;

        teamSlider.value = red / max;
        team1Text.text = "%" + ((red / max)*100).ToString("F1");
        team2Text.text = "%" + ((blue / max)*100).ToString("F1");
    }    

    /// <summary>
    /// Stops any running rank animation and its tweens before starting again, so repeated calls
    /// restart cleanly from scale zero.
    /// </summary>
    public void DisplayPLayerRankInfo()
    {
        if (animCoroutine != null)
        {
            StopCoroutine(animCoroutine);
        }

        playerCurrentRankInfo.transform.DOKill();

        animCoroutine = StartCoroutine(AnimatePlayerRankText());
    }

    IEnumerator AnimatePlayerRankText()
    {
        // WIN PANEL animation
        playerCurrentRankInfo.transform.localScale = Vector3.zero;

        // playerCurrentRank is zero-based, so 1 is added for display. Ranks 1 to 5 get an ordinal
        // suffix and higher ranks show the bare number.
        if(GameManager.Instance.playerController.playerCurrentRank + 1 == 1)
        {
            playerCurrentRankInfo.GetComponent<Text>().text = "You Are " + (GameManager.Instance.playerController.playerCurrentRank + 1) + "st";
        }
        else if(GameManager.Instance.playerController.playerCurrentRank + 1 == 2)
        {
            playerCurrentRankInfo.GetComponent<Text>().text = "You Are " + (GameManager.Instance.playerController.playerCurrentRank + 1) + "nd";
        }
        else if(GameManager.Instance.playerController.playerCurrentRank + 1 == 3)
        {
            playerCurrentRankInfo.GetComponent<Text>().text = "You Are " + (GameManager.Instance.playerController.playerCurrentRank + 1) + "rd";
        }
        else if(GameManager.Instance.playerController.playerCurrentRank + 1 == 4)
        {
            playerCurrentRankInfo.GetComponent<Text>().text = "You Are " + (GameManager.Instance.playerController.playerCurrentRank + 1) + "th";
        }
        else if(GameManager.Instance.playerController.playerCurrentRank + 1 == 5)
        {
            playerCurrentRankInfo.GetComponent<Text>().text = "You Are " + (GameManager.Instance.playerController.playerCurrentRank + 1) + "th";
        }
        else
        {
            playerCurrentRankInfo.GetComponent<Text>().text = "You Are " + (GameManager.Instance.playerController.playerCurrentRank + 1);
        }

        // Grows over 0.5 s, holds 0.5 s, then starts the shrink; the coroutine ends without
        // waiting for the shrink to finish.
        yield return playerCurrentRankInfo.transform.DOScale(1, 0.5f).WaitForCompletion();
        yield return new WaitForSeconds(0.5f);
        playerCurrentRankInfo.transform.DOScale(0, 0.5f).WaitForCompletion();
    }

    /// <summary>
    /// Fills the five leaderboard rows around the local player's zero-based index. Rows are only
    /// switched on here, never off.
    /// </summary>
    public void UpdateLeaderBoard(int playerIndex)
    {
        int rowCount = 5;

        // The player is in the top three, so the first five players are shown in order and the
        // player's row is highlighted. The loop stops early when there are fewer than five
        // players.
        if (playerIndex < 3)
        {
            for (int i = 0; i < rowCount; i++)
            {
                if(GameManager.Instance.oppManager.players.Count <= i)
                {
                    break;
                }
                else
                {
                    singleLbItem[i].gameObject.SetActive(true);
                    if (i == playerIndex)
                    {
                        singleLbItem[i].UpdateTexts((i + 1).ToString(),
                        GameManager.Instance.oppManager.players[i].playerName,
                        GameManager.Instance.oppManager.players[i].playerScore.ToString(), true, GameManager.Instance.oppManager.players[i].teamNumber);
                    }
                    else
                    {
                        singleLbItem[i].UpdateTexts((i + 1).ToString()
                        , GameManager.Instance.oppManager.players[i].playerName,
                        GameManager.Instance.oppManager.players[i].playerScore.ToString(), false, GameManager.Instance.oppManager.players[i].teamNumber);
                    }

                }
            }
        }
        else if (playerIndex + 1 == GameManager.Instance.oppManager.players.Count)
        {
            // The player is last, so rows 0 to 3 show the top four and row 4 shows the player.
            // With 10 players and index 9, the rows read 1, 2, 3, 4, 10.
            for (int i = 0; i < 4; i++)
            {
                singleLbItem[i].gameObject.SetActive(true);
                singleLbItem[i].UpdateTexts((i + 1).ToString(),
                    GameManager.Instance.oppManager.players[i].playerName,
                    GameManager.Instance.oppManager.players[i].playerScore.ToString(), false, GameManager.Instance.oppManager.players[i].teamNumber);
            }
            singleLbItem[4].gameObject.SetActive(true);
            singleLbItem[4].UpdateTexts((playerIndex + 1).ToString(), GameManager.Instance.oppManager.players[playerIndex].playerName,
                GameManager.Instance.oppManager.players[playerIndex].playerScore.ToString(), true, GameManager.Instance.oppManager.players[playerIndex].teamNumber);
        }
        else
        {
            // The player is fourth or lower but not last. The top three are followed by the player
            // and the player just below. With 10 players and index 6, the rows read 1, 2, 3, 7, 8.
            for (int i = 0; i < 3; i++)
            {
                singleLbItem[i].gameObject.SetActive(true);
                singleLbItem[i].UpdateTexts((i + 1).ToString(),
                    GameManager.Instance.oppManager.players[i].playerName,
                    GameManager.Instance.oppManager.players[i].playerScore.ToString(), false, GameManager.Instance.oppManager.players[i].teamNumber);
            }
            singleLbItem[3].gameObject.SetActive(true);
            singleLbItem[3].UpdateTexts((playerIndex + 1).ToString(), GameManager.Instance.oppManager.players[playerIndex].playerName,
                GameManager.Instance.oppManager.players[playerIndex].playerScore.ToString(), true, GameManager.Instance.oppManager.players[playerIndex].teamNumber);

            singleLbItem[4].gameObject.SetActive(true);
            singleLbItem[4].UpdateTexts((playerIndex + 2).ToString(), GameManager.Instance.oppManager.players[playerIndex + 1].playerName,
                GameManager.Instance.oppManager.players[playerIndex + 1].playerScore.ToString(), false, GameManager.Instance.oppManager.players[playerIndex + 1].teamNumber);
        }
    }

    /// <summary>
    /// Mirrors whether the pause panel is shown; only PauseButtonPressed flips it.
    /// </summary>
    private bool isPausePanel;
    /// <summary>
    /// True once the rage bar is full, and cleared by a power attack or a lower fill.
    /// </summary>
    private bool isPowerAttackReady;

    // Used for Kill Reward Income
    public void DisplayIncome(int consecutive)
    {
        // Shifted to zero-based, so a first kill gives 0 and the reward is 100 + 10 × (kill streak
        // − 1). Example: a third kill in a row gives 2, showing "Triple Kill" and "+120".
        consecutive--;

        if (consecutive == 0)
        {
            incomeText.text = "+" + (100 + (consecutive * 10));
        }
        else if (consecutive == 1)
        {
            incomeText.text = "Double Kill" + "\n+" + (100 + (consecutive * 10));
        }
        else if (consecutive == 2)
        {
            incomeText.text = "Triple Kill" + "\n+" + (100 + (consecutive * 10));
        }
        else if (consecutive == 3)
        {
            incomeText.text = "Quadra Kill" + "\n+" + (100 + (consecutive * 10));
        }
        else if (consecutive == 4)
        {
            incomeText.text = "Penta Kill" + "\n+" + (100 + (consecutive * 10));
        }
        else if (consecutive == 5)
        {
            incomeText.text = "Mega Kill" + "\n+" + (100 + (consecutive * 10));
        }
        else
        {
            // Streaks of seven kills and more keep the "Mega Kill" label while the amount keeps
            // rising by 10 per kill.
            incomeText.text = "Mega Kill" + "\n+" + (100 + (consecutive * 10));
        }

        // Stopping the previous popup first means a fast streak restarts the animation instead of
        // leaving two coroutines fighting over the same text.
        if (displayIncomeCoroutime != null)
        {
            StopCoroutine(displayIncomeCoroutime);
            displayIncomeCoroutime = null;
        }
        displayIncomeCoroutime = StartCoroutine(DisplayIncomeProcess());
    }

    public IEnumerator DisplayIncomeProcess()
    {
        // Kills leftover scale tweens from an interrupted popup before resetting to zero.
        incomeTextGO.transform.DOKill();
        incomeTextGO.transform.localScale = Vector3.zero;
        incomeTextGO.SetActive(true);
        incomeTextGO.transform.DOScale(1, 0.25f);
        // The one-second wait counts from the start of the 0.25 s grow, so the text stays at full
        // size for about 0.75 s before shrinking and hiding.
        yield return new WaitForSeconds(1);
        incomeTextGO.transform.DOScale(0, 0.25f);
        yield return new WaitForSeconds(0.25f);
        incomeTextGO.SetActive(false);
    }

    /// <summary>
    /// Pre-round phase that must finish before GameManager.Instance.StartGame is called. Modes not
    /// named in either branch skip straight to the start.
    /// </summary>
    public IEnumerator StartGameCoolDown()
    {
        gameStartingCooldown.gameObject.SetActive(true);
        gameStartingCooldown.transform.localScale = Vector3.zero;

        // Timed modes show a visible 3-2-1-0 count, about three seconds.
        if (GameConstants.Instance.GAMEMODE == GameModes.Normal || GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal)
        {
            gameStartingCooldown.gameObject.SetActive(true);
            gameStartingCooldown.transform.DOScale(2, 0.25f);
            gameStartingCooldown.text = "3";
            yield return new WaitForSeconds(1);
            gameStartingCooldown.text = "2";
            yield return new WaitForSeconds(1);
            gameStartingCooldown.text = "1";
            yield return new WaitForSeconds(1);
            gameStartingCooldown.text = "0";
            gameStartingCooldown.transform.DOScale(0, 0.25f);
        }
        else if (GameConstants.Instance.GAMEMODE == GameModes.UnlimitedTime || GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag
            || GameConstants.Instance.GAMEMODE == GameModes.TeamDomination || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
        {
            // In the other named modes there is no visible countdown; after 0.8 s the AI players
            // get random starting scores.
            yield return new WaitForSeconds(0.8f);

            int factor = 1;

            if(GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag)
            {
                // Solo capture the flag doubles the upper bound of the random starting scores.
                factor = 2;
            }

            PlayerRandomScore(factor);
        }

        // The camera switch button only becomes available once the game is actually starting.
        changeCamButton.SetActive(true);
        gameStartingCooldown.gameObject.SetActive(false);
        GameManager.Instance.StartGame();
    }

    /// <summary>
    /// Shows time, time − 1, down to 1, each for one second, then hides. Example: 3 shows "3", "2",
    /// "1" and hides after three seconds. With 0 or less it hides at once.
    /// </summary>
    public IEnumerator StartRespawnCooldown(int time)
    {
        int currentTime = time;

        playerRespawnCooldown.gameObject.SetActive(true);
        playerRespawnCooldown.transform.localScale = Vector3.one;

        for (int i = 0; i < time; i++)
        {
            playerRespawnCooldown.text = (currentTime).ToString();
            yield return new WaitForSeconds(1);
            currentTime--;
        }
        playerRespawnCooldown.transform.localScale = Vector3.zero;
        playerRespawnCooldown.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows alertInfo for 0.25 s of growth, screenWaitTime seconds, and 0.25 s of shrinking, then
    /// hides it.
    /// </summary>
    public IEnumerator OpponentTeamCapturedFlagWarning(string alertInfo, float screenWaitTime)
    {
        baseFlagCapturedInfo.transform.localScale = Vector3.zero;
        baseFlagCapturedInfo.text = alertInfo;

        baseFlagCapturedInfo.gameObject.SetActive(true);

        yield return baseFlagCapturedInfo.transform.DOScale(1, 0.25f).WaitForCompletion();
        yield return new WaitForSeconds(screenWaitTime);
        yield return baseFlagCapturedInfo.transform.DOScale(0, 0.25f).WaitForCompletion();
        baseFlagCapturedInfo.gameObject.SetActive(false);
    }

    public void AnimateFlagIndicatorArrow(bool isActive)
    {

        if (isActive)
        {
            // Team 0 pulses indicator 0 and any other team pulses indicator 1, scaling endlessly
            // between the current size and 2.
            if (GameManager.Instance.playerController.playerStats.teamNumber == 0)
            {
                teamFlagIndicators[0].transform.DOScale(2, 0.25f).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                teamFlagIndicators[1].transform.DOScale(2, 0.25f).SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            // Turning off kills the tweens on both indicators and resets their scale, whichever
            // team was pulsing.
            teamFlagIndicators[0].transform.DOKill();
            teamFlagIndicators[1].transform.DOKill();
            teamFlagIndicators[0].transform.localScale = Vector3.one;
            teamFlagIndicators[1].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Adds a random score to every non-local player. The inner Range gives an integer 1 to 5 and
    /// the outer integer Range excludes its maximum. Example: 3 with factor 2 gives Range(0, 900),
    /// a score of 0 to 899.
    /// </summary>
    public void PlayerRandomScore(int factor)
    {
        for (int i = 0; i < GameManager.Instance.oppManager.players.Count; i++)
        {
            if (!GameManager.Instance.oppManager.players[i].isLocalPlayer)
            {
                GameManager.Instance.oppManager.players[i].addScore(UnityEngine.Random.Range(0, 150 * UnityEngine.Random.Range(1, 6) * factor));
            }
        }
    }

    /// <summary>
    /// Counts roundTimer up once per second and shows the time remaining. Below 10 seconds left,
    /// each tick also punches the text's scale.
    /// </summary>
    public IEnumerator RoundTimer()
    {
        roundCountDownText.gameObject.SetActive(true);
        while (roundTimer < GameManager.Instance.roundCountdown)
        {
            if ((GameManager.Instance.roundCountdown - roundTimer) < 10)
            {
                roundCountDownText.gameObject.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.2f), 1, 1, 1);
            }
            // Example: roundCountdown 75 with roundTimer 0 shows "1:15".
            roundCountDownText.text = TimeIndentation((int)(GameManager.Instance.roundCountdown - roundTimer));
            yield return new WaitForSeconds(1);
            roundTimer++;
        }
        // When the time runs out, only Normal mode ends the round here; battle royal just clears
        // the text and keeps playing until its live-player check ends it.
        if (GameConstants.Instance.GAMEMODE == GameModes.Normal)
        {
            GameDone(2);
        }
        else if (GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal)
        {
            roundCountDownText.text = "";
        }
    }
    /// <summary>
    /// Single entry point for ending a round. The delay lets the final moment finish before the
    /// result screens appear.
    /// </summary>
    public void GameDone(float waitTreshold)
    {
        StartCoroutine(GameDoneProcess(waitTreshold));
    }

    /// <summary>
    /// The isRoundActive check comes after the wait, and the flag is cleared right after it, so of
    /// several calls ending the round in the same wait only the first ends it. Later status polls
    /// and timers then see the round as over.
    /// </summary>
    public IEnumerator GameDoneProcess(float waitTreshold)
    {
        yield return new WaitForSeconds(waitTreshold);

        if (GameManager.Instance.isRoundActive)
        {
            SoundManager.Instance.PlaySound(Sound.RoundComplete);

            GameManager.Instance.isRoundActive = false;
            GameManager.Instance.oppManager.RoundEnd();
            roundCountDownText.gameObject.SetActive(false);

            // One-based position of the local player in the players list. If the player's stats
            // are not in the list, IndexOf gives -1 and playerOrder becomes 0.
            playerOrder = GameManager.Instance.oppManager.players.IndexOf(GameManager.Instance.playerController.playerStats) + 1;

            if (GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal)
            {
                // A keepAlive of -1 is treated as finishing first, and that position then replaces
                // the list-based playerOrder.
                if (GameManager.Instance.playerController.playerStats.keepAlive == -1)
                {
                    GameManager.Instance.playerController.playerStats.keepAlive = 1;
                }
                playerOrder = GameManager.Instance.playerController.playerStats.keepAlive;

                if (playerOrder > 1)
                {
                    // player did not win the game
                    battleRoyalLostPanel.gameObject.SetActive(true);
                    battleRoyalLostPanel.Init(playerOrder);
                    GameManager.Instance.playerController.PlayerDefeated(battleRoyalLostPanel.transform);
                }
                else
                {
                    // player win the game
                    // adding bonus
                    rewardSystem.orderBonus += (int)(500f * GameConstants.Instance.ROUNDTIMEMULTIPLIER);
                    endGamePanel.SetActive(true);
                    StartCoroutine(rewardSystem.SetPlayerResults(playerOrder, GameManager.Instance.playerController.playerStats.kills, GameManager.Instance.playerController.playerStats.playerScore));
                }
            }
            else if(GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
            {
                capturFlagGameEndPanel.gameObject.SetActive(true);

                if(GameManager.Instance.winnerTeam == GameManager.Instance.playerController.playerStats.teamNumber)
                {
                    rewardSystem.orderBonus += (int)(500f * GameConstants.Instance.ROUNDTIMEMULTIPLIER);
                    capturFlagGameEndPanel.Init(true);
                    GameManager.Instance.playerController.PlayerVictory(capturFlagGameEndPanel.transform);
                }
                else
                {
                    capturFlagGameEndPanel.Init(false);
                    GameManager.Instance.playerController.PlayerDefeated(capturFlagGameEndPanel.transform);
                }
            }
            else
            {
                // Positions below 5, including the 0 case above, first get the congratulations
                // panel. The reward screen then waits for EndGameInfoPanelPassed. Lower finishers
                // go straight to results.
                if (playerOrder < 5)
                {
                    // Viewing End Game stats
                    congratulationsPanel.gameObject.SetActive(true);
                    congratulationsPanel.Init(playerOrder);
                    GameManager.Instance.playerController.PlayerVictory(congratulationsPanel.transform);
                }
                else
                {
                    endGamePanel.SetActive(true);
                    StartCoroutine(rewardSystem.SetPlayerResults(playerOrder, GameManager.Instance.playerController.playerStats.kills, GameManager.Instance.playerController.playerStats.playerScore));
                }
            }
        }
    }
    /// <summary>
    /// Closes whichever info panel was shown and opens the reward screen. It uses the playerOrder
    /// stored by GameDoneProcess, so it must come after that has run.
    /// </summary>
    public void EndGameInfoPanelPassed()
    {
        congratulationsPanel.gameObject.SetActive(false);
        battleRoyalLostPanel.gameObject.SetActive(false);
        capturFlagGameEndPanel.gameObject.SetActive(false);

        endGamePanel.SetActive(true);
        StartCoroutine(rewardSystem.SetPlayerResults(playerOrder, GameManager.Instance.playerController.playerStats.kills, GameManager.Instance.playerController.playerStats.playerScore));
    }

    /// <summary>
    /// Formats seconds as minutes:seconds with a two-digit seconds field. Examples: 7 gives "0:07",
    /// 45 gives "0:45" and 125 gives "2:05".
    /// </summary>
    string TimeIndentation(int time)
    {
        if (time < 60)
        {
            if (time < 10)
            {
                return ("0:0" + time.ToString());
            }
            else
            {
                return ("0:" + time.ToString());
            }
        }
        else
        {
            int seconds = time % 60;
            int minutes = time / 60;
            if (seconds < 10)
            {
                return (minutes.ToString() + ":0" + seconds.ToString());
            }
            else
            {
                return (minutes.ToString() + ":" + seconds.ToString());
            }
        }
    }

    // Check mute condition and apply  the related sprite
    private void CheckMuteCondition()
    {
        // A result of 1 selects the sound-off sprite and any other value the sound-on sprite.
        if (SoundManager.Instance.CheckMuteCondition() == 1)
        {
            muteConditionImage.sprite = soundOfImage;
        }
        else
        {
            muteConditionImage.sprite = soundOnImage;
        }
    }
}
