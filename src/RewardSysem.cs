/*
 * Fills the end-of-round results panel. SetPlayerResults runs as a coroutine: it adds the round's
 * kills, gems and score to the totals in GameConstants and decides which ads to show. It then
 * displays the pre-round totals and counts the gain and the totals up in sequence before turning
 * on the end-game buttons. killBonus and orderBonus are kept so that a watched rewarded ad can pay
 * the same amount again through AdWatchedForReward. Disabling the object turns the end-game
 * buttons back off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RewardSysem : MonoBehaviour
{
    public GameObject doubleRewardButton;

    public Text currentKills;
    public Text currentOrder;
    public Text gainedKanji;
    public Text currentKanji;
    public Text gainedKanjiTextInWatchButton;
    public Text currentScore;

    public GameObject incomeInfoPanel;

    public GameObject LeaderboardPanelGameObject;
    public RectTransform topRectTransform;


    private int killBonus = 0;
    /// <summary>
    /// SetPlayerResults adds to this value rather than assigning it, so it carries over if that
    /// method runs more than once on this component.
    /// </summary>
    public int orderBonus = 0;
    private int gainedKanjiOnLastGame;

    /// <summary>
    /// Limits the leaderboard score submission to once per component instance.
    /// </summary>
    private bool isUserPostScore;

    void Start()
    {

    }

    void OnEnable()
    {
    }


    void OnDisable()
    {
        GameManager.Instance.inGameUIManager.ActivateEndGameButtons(false);
    }
    public void DoubleYourRewardButtonPressed()
    {
        AdsManager.Instance.ShowRewardedAd(RewardedAdRewardTypes.DoubleReward);
    }

    public void AdWatchedForReward()
    {
        // Adds the same kill and order bonus again, so watching the ad doubles this round's gems.
        // The button is then hidden so it cannot pay twice.
        GameConstants.Instance.KANJI += killBonus + orderBonus;
        currentKanji.text = GameConstants.Instance.KANJI.ToString();

        doubleRewardButton.SetActive(false);
    }

    public void ShowLeaderBoard()
    {
        if (GameServicesManager.Instance.IsPlayerConnected())
        {
            GameServicesManager.Instance.DisplayLeaderboard();
        }

    }

    public IEnumerator SetPlayerResults(int playerOrder, int playerKill, int playerScore)
    {

        //Ad Reward to double your rewards.
        if (!AdsManager.Instance.IsRewardedAdReady())
        {
            doubleRewardButton.SetActive(false);
        }
        else
        {

            doubleRewardButton.SetActive(true);
            // Pulses the button toward 1.2 scale and back, repeating without end.
            doubleRewardButton.transform.DOScale(Vector3.one * 1.2f, 1.0f).SetLoops(-1, LoopType.Yoyo);

        }

        //Playin Interstitial AD
        if (GameConstants.Instance.ROUNDWITHOUTADS < 2)
        {
            // Starting from 0, the first two rounds only count up; the third shows an interstitial
            // and resets the counter to 0.
            GameConstants.Instance.ROUNDWITHOUTADS++;
        }
        else
        {
            Debug.Log("Showing Interstitial ad");
            AdsManager.Instance.ShowInterstitial();
            GameConstants.Instance.ROUNDWITHOUTADS = 0;
        }



        // TOTALKILLONROUND keeps only this round's kills, while TOTALKILL accumulates. The
        // character screen's kill unlock rules read both values.
        GameConstants.Instance.TOTALKILLONROUND = playerKill;
        GameConstants.Instance.TOTALKILL += playerKill;
        currentKills.text = playerKill.ToString();
        if (GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal)
        {
            // A keepAlive of -1 is replaced by 1 before it is shown as the Battle Royal placing.
            if (GameManager.Instance.playerController.playerStats.keepAlive == -1)
            {
                GameManager.Instance.playerController.playerStats.keepAlive = 1;
            }

            currentOrder.text = GameManager.Instance.playerController.playerStats.keepAlive.ToString();
        }
        else
        {
            currentOrder.text = playerOrder.ToString();
        }


        //Earned all rewards
        killBonus = playerKill * 10;
        // The order reward is 1000 minus 100 per place below first, floored at 0, times
        // ROUNDTIMEMULTIPLIER, truncated to int. Third place at multiplier 1.5 gives 800 * 1.5 =
        // 1200, and 11th or lower gives 0. Kills pay 10 each, so 4 kills add 40.
        orderBonus += (int)(((1000 - (playerOrder - 1) * 100 > 0) ? 1000 - (playerOrder - 1) * 100 : 0) * GameConstants.Instance.ROUNDTIMEMULTIPLIER);


        gainedKanjiOnLastGame = killBonus + orderBonus;
        GameConstants.Instance.KANJI += gainedKanjiOnLastGame;
        GameConstants.Instance.SCORE += playerScore;
        // The totals are already updated, so the labels first show the values from before this
        // round and the animations count up from there.
        currentScore.text = (GameConstants.Instance.SCORE - playerScore).ToString();
        currentKanji.text = (GameConstants.Instance.KANJI - gainedKanjiOnLastGame).ToString();
        gainedKanjiTextInWatchButton.text = "+" + gainedKanjiOnLastGame.ToString();

        // Skipped in the Windows editor; elsewhere the new total score is submitted once.
        if (Application.platform != RuntimePlatform.WindowsEditor && !isUserPostScore)
        {
            Debug.Log("Post User Score Here");
            GameServicesManager.Instance.SumbitScore(GameConstants.Instance.SCORE, 0);
            isUserPostScore = true;
        }


        // The leaderboard panel is created under topRectTransform only for modes other than
        // Capture Flag, Battle Royal and Team Domination.
        if (
            GameConstants.Instance.GAMEMODE != GameModes.CaptureFlag
            && GameConstants.Instance.GAMEMODE != GameModes.BattleRoyal
            && GameConstants.Instance.GAMEMODE != GameModes.TeamDomination
            )
        {
            GameObject sa = Instantiate(LeaderboardPanelGameObject, topRectTransform);
            sa.transform.localPosition = new Vector3(-30, -200, 0);
        }


        // With no gain, the counters are skipped, the final total is shown directly, and the
        // double-reward offer is removed.
        if (gainedKanjiOnLastGame <= 0)
        {
            doubleRewardButton.SetActive(false);
            incomeInfoPanel.SetActive(false);
            currentKanji.text = GameConstants.Instance.KANJI.ToString();
        }
        else
        {
            yield return StartCoroutine(AnimateGainedKanji(gainedKanjiOnLastGame, 1.5f));
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(AnimateTotalKanji(gainedKanjiOnLastGame, GameConstants.Instance.KANJI, 1.5f));
            yield return new WaitForSeconds(0.5f);
        }


        // The score always animates, whether or not gems were gained.
        yield return StartCoroutine(AnimateTotalScore(playerScore, GameConstants.Instance.SCORE, 1.5f));

        // This coroutine is not awaited, so SetPlayerResults ends while the buttons' short delay
        // runs.
        StartCoroutine(ActivateEndGameButtons(0.2f));
    }

    /// <summary>
    /// Counts the score label from the pre-round total to the new total over the given duration
    /// using frame time. The loop stops before progress reaches 1, so the exact final value is set
    /// after it.
    /// </summary>
    IEnumerator AnimateTotalScore(int currGainedScore, int totalScore, float duration)
    {
        float currScore = 0;

        int oldScore = totalScore - currGainedScore;
        for (float timer = 0; timer < duration; timer += Time.deltaTime)
        {
            float progress = timer / duration;
            currScore = (int)Mathf.Lerp(oldScore, totalScore, progress);
            currentScore.text = ((int)currScore).ToString();
            yield return null;
        }
        currScore = totalScore;
        currentScore.text = ((int)currScore).ToString();
    }

    IEnumerator AnimateGainedKanji(int currGainedKanji, float duration)
    {
        float currKanji = 0;
        for (float timer = 0; timer < duration; timer += Time.deltaTime)
        {

            float progress = timer / duration;

            currKanji = (int)Mathf.Lerp(0, currGainedKanji, progress);
            gainedKanji.text = ((int)currKanji).ToString();
            yield return null;
        }
        currKanji = currGainedKanji;
        // The plus sign is added only to the final value; while counting, the label shows bare
        // numbers.
        gainedKanji.text = "+ " + ((int)currKanji).ToString();
    }

    /// <summary>
    /// Moves the gain into the total. The total counts up from totalKanji minus the gain to
    /// totalKanji while the gain label counts down to 0, and then the income panel is hidden. With
    /// a gain of 1240 and a total of 5000, the total starts at 3760.
    /// </summary>
    IEnumerator AnimateTotalKanji(int currGainedKanji, int totalKanji, float duration)
    {
        float currKanji = 0.0f, currGainedKanji2 = 0.0f;
        int oldKanji = totalKanji - currGainedKanji;

        for (float timer = 0; timer < duration; timer += Time.deltaTime)
        {

            float progress = timer / duration;

            currKanji = (int)Mathf.Lerp(oldKanji, totalKanji, progress);
            currGainedKanji2 = (int)Mathf.Lerp(currGainedKanji, 0f, progress);

            currentKanji.text = ((int)currKanji).ToString();
            gainedKanji.text = ((int)currGainedKanji2).ToString();

            yield return null;
        }
        currKanji = totalKanji;
        gainedKanji.text = (0).ToString();
        incomeInfoPanel.SetActive(false);
        currentKanji.text = ((int)currKanji).ToString();
    }


    IEnumerator ActivateEndGameButtons(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Turns on the end-game buttons that OnDisable turns off.
        GameManager.Instance.inGameUIManager.ActivateEndGameButtons(true);
    }
}
