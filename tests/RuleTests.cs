/*
 * Tests the game's rules by booting the scene, driving it with scripted presses, taps and waits,
 * and checking saved constants, UI text and player state. Each test starts from Boot or
 * StartRound, then mixes direct calls on game objects with timed steps, so the asserted values
 * depend on the waits passing in order. Results plays the end-of-round reward sequence, and Rows
 * reads the five leaderboard cells of one column.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void GameConstantsMapTheModesKeepTheBestRoundAndSeedOnce()
    {
        Boot();
        GameConstants constants = GameConstants.Instance;
        constants.GAMEMODE = GameModes.CaptureFlag;
        Assert.Equal(GameModes.CaptureFlag, constants.GAMEMODE);
        constants.GAMEMODE = GameModes.UnlimitedTime;
        // Choosing UnlimitedTime saves 0 under the "GameMode" key.
        Assert.Equal(0, PlayerPrefs.GetInt("GameMode"));
        // A saved value of 5 matches no mode, and it reads back as Normal.
        PlayerPrefs.SetInt("GameMode", 5);
        Assert.Equal(GameModes.Normal, constants.GAMEMODE);
        // TOTALKILLONROUND keeps only the highest value: 3 after 5 leaves 5, and 7 then replaces
        // it.
        constants.TOTALKILLONROUND = 5;
        constants.TOTALKILLONROUND = 3;
        Assert.Equal(5, constants.TOTALKILLONROUND);
        constants.TOTALKILLONROUND = 7;
        Assert.Equal(7, constants.TOTALKILLONROUND);
        constants.ROUNDTIMEMULTIPLIER = 1.5f;
        // The multiplier must still be there after a second Boot, so it is read from PlayerPrefs
        // and not only held in memory.
        Boot();
        Assert.Equal(1.5f, GameConstants.Instance.ROUNDTIMEMULTIPLIER);
    }

    [Fact]
    public void ResultsScaleThePlacingBonusAndSkipTheCountersWhenNothingIsGained()
    {
        // Two TimeUp presses change the round length before the round starts, and that scales the
        // placing bonus.
        StartRound("NormalButton", "press TimeUpButton", "press TimeUpButton");
        Results(4, 3, 500);
        Do("wait 7");
        // Three kills at 10 gems each give 30, plus a placing bonus of 1050 for fourth place.
        Assert.Equal(30 + 1050, GameConstants.Instance.KANJI);
        Assert.Equal("1080", TextOf("GemsText"));
        Assert.Equal("500", TextOf("ScoreText"));
        // After the 7-second wait the income panel is gone.
        Assert.Null(Find("IncomePanel"));

        StartRound("NormalButton");
        int gems = GameConstants.Instance.KANJI;
        // Eleventh place with no kills and no score gains nothing, so the gem text keeps the old
        // total and neither the income panel nor the double-reward button appears.
        Results(11, 0, 0);
        Assert.Equal(gems.ToString(), TextOf("GemsText"));
        Assert.Null(Find("IncomePanel"));
        Assert.Null(Find("DoubleRewardButton"));
    }

    [Fact]
    public void EveryThirdRoundAndQuitShowAnInterstitial()
    {
        StartRound("NormalButton");
        // Setting the counter to 2 makes this round end the third one, which shows an ad and
        // resets the counter to 0.
        GameConstants.Instance.ROUNDWITHOUTADS = 2;
        Results(5, 0, 0);
        Assert.Equal(0, GameConstants.Instance.ROUNDWITHOUTADS);
        Assert.Contains("InterstitialAd shown", Log);
        Do("wait 0.1");
        Assert.Contains("Non Rewarded Ads closed", Log);
        Assert.True(AdsManager.Instance.IsInterstitialReady());
        GameConstants.Instance.ROUNDWITHOUTADS = 2;
        // Quitting through the pause menu also shows an ad. Splitting the log on the message
        // counts two showings in this test.
        Do("press PauseButton", "press QuitButton");
        Assert.Equal(0, GameConstants.Instance.ROUNDWITHOUTADS);
        Assert.Equal(2, Log.Split("InterstitialAd shown").Length - 1);
    }

    [Fact]
    public void LastOneStandingWinsTheBonus()
    {
        StartRound("BattleRoyaleButton", "press TimeDownButton", "press TimeDownButton");
        // All opponents are moved to x 90, so after the wait the local player is the only one left
        // and places first.
        foreach (PlayerStats opponent in Game.oppManager.players.Where(p => !p.isLocalPlayer).ToList())
            Put(opponent, new Vector3(90, 0, 0));
        Do("wait 12");
        Assert.Equal("1", TextOf("OrderText"));
        // Two TimeDown presses halve both bonuses, 1000 to 500 and 500 to 250, and the cast to int
        // truncates them. Kill gems of 10 each are added on top.
        Assert.Equal(Player.playerStats.kills * 10 + (int)(1000 * 0.5f) + (int)(500 * 0.5f), GameConstants.Instance.KANJI);
    }

    [Fact]
    public void KillingPriceCapsTheStreakPaysScoreAndFillsRage()
    {
        StartRound("NormalButton");
        PlayerStats me = Player.playerStats;
        int score = me.playerScore;
        // The streak stops at 7. Each kill pays 100 plus 10 for every earlier kill in the streak,
        // so the eighth pays 160 like the seventh, and rage grows by the streak value.
        for (int i = 0; i < 8; i++)
            me.KillingPrice();
        Assert.Equal(7, me.consecutiveKills);
        Assert.Equal(score + 100 + 110 + 120 + 130 + 140 + 150 + 160 + 160, me.playerScore);
        Assert.Equal(1 + 2 + 3 + 4 + 5 + 6 + 7 + 7, me.rage);
        Assert.True(Game.inGameUIManager.powerAttackButton.interactable);
        // A streak ends after about four seconds with no kill.
        Do("wait 4.1");
        Assert.Equal(0, me.consecutiveKills);
        Do("press PowerAttackButton");
        Assert.True(me.isPlayerOnPowerAttack);
        // During a power attack the rage is spent, and the streak starts again from these two
        // kills. Eight plus two makes 10 kills.
        me.KillingPrice();
        me.KillingPrice();
        Assert.Equal(1, me.consecutiveKills);
        Assert.Equal(0, me.rage);
        Assert.Equal(10, me.kills);

        PlayerStats opponent = Opponent(0).playerStats;
        for (int i = 0; i < 3; i++)
            opponent.KillingPrice();
        // The opponent's streak is only checked to lie in the range 3 to 6, but three kills are
        // enough to make its rage ready.
        Assert.InRange(opponent.consecutiveKills, 3, 6);
        Assert.True(opponent.isRageReady);
    }

    [Fact]
    public void IncomeTextNamesTheStreak()
    {
        StartRound("NormalButton");
        // Streaks 6 and 7 both show "Mega Kill", and the payout still grows by 10 each time.
        string[] texts = { "+100", "Double Kill\n+110", "Triple Kill\n+120", "Quadra Kill\n+130", "Penta Kill\n+140", "Mega Kill\n+150", "Mega Kill\n+160" };
        for (int streak = 1; streak <= texts.Length; streak++)
        {
            Game.inGameUIManager.DisplayIncome(streak);
            Assert.Equal(texts[streak - 1], TextOf("IncomeText"));
        }
    }

    [Fact]
    public void LeaderboardShowsTheTopRowsAroundThePlayer()
    {
        StartRound("NormalButton");
        var players = Game.oppManager.players;
        // Players get scores 0, 10, 20 and so on. A score of -1 puts the local player last, as
        // rank 11.
        for (int i = 0; i < players.Count; i++)
            players[i].playerScore = 10 * i;
        Player.playerStats.playerScore = -1;
        Game.oppManager.SortOpponents();
        // When the player is outside the top five, the fifth row shows the player's own rank under
        // the top four.
        Assert.Equal(new[] { "1", "2", "3", "4", "11" }, Rows("Rank"));
        Assert.Equal(Player.playerStats.playerName, TextOf("Name4"));

        Player.playerStats.playerScore = players[5].playerScore + 1;
        Game.oppManager.SortOpponents();
        // The player ranks sixth, so the top three are followed by ranks 6 and 7, with the player
        // in the fourth row.
        Assert.Equal(new[] { "1", "2", "3", "6", "7" }, Rows("Rank"));
        Assert.Equal(Player.playerStats.playerName, TextOf("Name3"));

        Player.playerStats.playerScore = 1000;
        Game.oppManager.SortOpponents();
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Rows("Rank"));
        // At rank 1 the plain top five is shown, and the first row uses the player's background
        // sprite.
        Assert.Same(Game.inGameUIManager.singleLbItem[0].playerBg, Game.inGameUIManager.singleLbItem[0].itemBg.sprite);
        Do("wait 0.5");
        Assert.Equal("You Are 1st", TextOf("RankText"));
    }

    [Fact]
    public void ThreeSecondsOutsideTheBordersKillAndTheDeadRespawnAndDropCoins()
    {
        StartRound("NormalButton");
        // Filling the bar lets PowerAttackButton be pressed. Both sides start a power attack, and
        // the bot is moved away before the border checks.
        Game.inGameUIManager.UpdateFillBar(1);
        OpponentController bot = Opponent(0);
        Do("press PowerAttackButton");
        bot.PowerAttack();
        Put(bot, new Vector3(90, 0, 0));
        Transform wall = Game.wallTransformArray[3];
        // A position exactly on the wall's x counts as outside, while 0.1 inside it counts as
        // inside.
        Put(Player, new Vector3(wall.position.x, 0, 0));
        Assert.False(Game.CheckIfInsideBorders(Player.transform));
        Put(Player, new Vector3(wall.position.x - 0.1f, 0, 0));
        Assert.True(Game.CheckIfInsideBorders(Player.transform));
        Put(Player, new Vector3(wall.position.x + 5, 0, 0));
        // At 2.8 seconds outside, the player is still alive and the alert shows 1. By 3.2 seconds
        // the player is dead.
        Do("wait 2.8");
        Assert.False(Player.isDead);
        Assert.Equal("1", TextOf("AlertTime"));
        Do("wait 0.4");
        Assert.True(Player.isDead);
        Do("wait 2");
        int coins = 0;
        foreach (Transform child in Game.coinsParent)
            if (child.GetComponent<Coin>() && child.GetComponent<Coin>().targetTransform == Player.transform)
                coins++;
        // Death drops one to three coins aimed at the player.
        Assert.InRange(coins, 1, 3);
        Do("wait 2.5");
        Assert.False(Player.isDead);
        Assert.True(Game.CheckIfInsideBorders(Player.transform));
        // After respawning inside the borders, each player appears only once among the active
        // players.
        Assert.Single(Game.oppManager.activePlayers, p => p == Player.playerStats);
        Assert.Single(Game.oppManager.activePlayers, p => p == bot.playerStats);
    }

    [Fact]
    public void TeamMatesSpareEachOtherFlagsGoHomeAndTheDeadWaitTenSeconds()
    {
        StartRound("CaptureFlagButton");
        int team = Player.playerStats.teamNumber;
        PlayerStats mate = Game.oppManager.players.First(p => !p.isLocalPlayer && p.teamNumber == team);
        // A hit from a teammate's sword does not kill.
        Player.StartDeath(mate.sword.gameObject);
        Assert.False(Player.isDead);

        Flag ownFlag = Game.flagCaptureArray[team];
        // Touching your own moved flag sends it back to its spawn point.
        ownFlag.transform.position = Vector3.zero;
        Put(Player, Vector3.zero);
        Assert.Equal(Game.flagSpawnPointArray[team].position, ownFlag.transform.position);

        Flag enemyFlag = Game.flagCaptureArray[1 - team];
        Put(Player, enemyFlag.transform.position);
        Assert.True(Player.playerStats.isFlag);
        Put(Player, Vector3.zero);
        // Dying drops the carried flag, so it is unparented and the player no longer holds it.
        Player.StartDeath(null);
        Assert.Null(enemyFlag.transform.parent);
        Assert.False(Player.playerStats.isFlag);
        Do("wait 2.2");
        // The respawn counter starts at 10. The player is still dead after about 11 seconds and
        // alive again after about 12.7.
        Assert.Equal("10", TextOf("RespawnText"));
        Do("wait 9");
        Assert.True(Player.isDead);
        Do("wait 1.5");
        Assert.False(Player.isDead);
    }

    [Fact]
    public void CharacterUnlocksFollowTheirConditions()
    {
        Boot();
        GameConstants.Instance.KANJI = 100;
        GameConstants.Instance.TOTALKILL = 5;
        // The tap at the screen centre leaves the start screen, and NextButton moves to character
        // 1.
        Do("wait 1", "tap 960 540", "wait 2", "press NextButton");
        Assert.Equal("500 Gems", TextOf("SelectText"));
        Do("press SelectButton");
        // With only 100 gems, the 500-gem price is refused and nothing is taken.
        Assert.Equal(100, GameConstants.Instance.KANJI);
        Assert.Equal(0, PlayerPrefs.GetInt("IsCharacter1Unlocked"));
        GameConstants.Instance.KANJI = 600;
        Do("press SelectButton");
        // With 600 gems, the purchase takes 500, leaving 100, and saves the unlock.
        Assert.Equal(100, GameConstants.Instance.KANJI);
        Assert.Equal(1, PlayerPrefs.GetInt("IsCharacter1Unlocked"));
        Assert.Equal("Select", TextOf("SelectText"));

        Do("press NextButton");
        // Character 2 is already unlocked when shown, while character 3 still needs 2 kills in one
        // round.
        Assert.Equal(1, PlayerPrefs.GetInt("IsCharacter2Unlocked"));
        Do("press NextButton");
        Assert.Equal("Kill 0/2 opponent on single Round", TextOf("SelectText"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsCharacter3Unlocked"));

        // Pressing Rate Us opens the store link, unlocks character 4 and closes the panel.
        Do("press NextButton", "press SelectButton", "press RateUsButton");
        Assert.Contains("Application.OpenURL: market://", Log);
        Assert.Equal(1, PlayerPrefs.GetInt("IsCharacter4Unlocked"));
        Assert.Null(Find("RateUsPanel"));

        Do("press NextButton", "press SelectButton");
        Assert.Equal(1, PlayerPrefs.GetInt("IsCharacter5Unlocked"));

        Do("press NextButton", "press SelectButton");
        // Character 6 goes through the in-app purchase path and stays locked.
        Assert.Contains("In app Executions", Log);
        Assert.Equal(0, PlayerPrefs.GetInt("IsCharacter6Unlocked"));

        // On the last character NextButton is removed.
        for (int i = 6; i < 28; i++)
            Do("press NextButton");
        Assert.Null(Find("NextButton"));
    }

    void Results(int order, int kills, int score)
    {
        // The end panel is turned on before the reward coroutine runs on the UI manager, as
        // happens when a round ends.
        Game.inGameUIManager.endGamePanel.SetActive(true);
        Game.inGameUIManager.StartCoroutine(Game.inGameUIManager.rewardSystem.SetPlayerResults(order, kills, score));
    }

    string[] Rows(string text)
    {
        // Reads the cells named text0 to text4, one per visible leaderboard row.
        return Enumerable.Range(0, 5).Select(i => TextOf(text + i)).ToArray();
    }
}
