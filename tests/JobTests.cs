/*
 * Plays the game end to end: each fact boots the scenes through GameTest, which gives it a fresh
 * temporary PlayerPrefs file and a seeded Random. It then feeds typed commands such as press,
 * wait, tap, drag, type, key and message, and checks scene names, on-screen texts, PlayerPrefs
 * keys, singleton fields and the captured console output. Waits add up across one test's commands,
 * so a later check is timed from everything before it. The assembly attribute in GameTest runs the
 * tests one at a time, since they share static singletons and the console.
 */
using System.Linq;
using System.Text.RegularExpressions;
using SA.Android.Firebase.Messaging;
using SA.CrossPlatform;
using SA.Foundation.Patterns;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, played through the start's scenes as the typed commands play them.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void LaunchOpensTheMenuWithItsServices()
    {
        // Zeroed before booting, so the check for 30 below can only pass if the boot writes the
        // timeout itself.
        SA_ScriptableSingleton<UM_Settings>.Instance.Analytics.FirebaseClient.SessionTimeoutDuration = 0;
        Boot();
        Assert.Equal("MainMenu", Scene);
        Assert.Equal("1:00", TextOf("RoundTime"));
        Assert.Contains("RewardedAds loaded", Log);
        Assert.Contains("NonRewardedAds loaded", Log);
        Assert.Equal(30, SA_ScriptableSingleton<UM_Settings>.Instance.Analytics.FirebaseClient.SessionTimeoutDuration);
        Assert.Contains("FB Token: ", Log);
        RectTransform door = SceneTransection.Instance.leftDoor;
        // The left door's anchored x is minus its own width, one full width to the left.
        Assert.Equal(-door.sizeDelta.x, door.anchoredPosition.x);
        // Read before Play, so the check after the load proves the same StaticsParent instance
        // lives on into GameScene.
        StaticsParent statics = StaticsParent.Instance;
        Do("press PlayButton", "wait 2");
        Assert.Equal("GameScene", Scene);
        Assert.True(statics && statics == StaticsParent.Instance);
        Assert.True(GameConstants.Instance && AdsManager.Instance && SoundManager.Instance && GameResources.Instance);
        Boot();
        Do("key Escape", "wait 0.1");
        // The log holds everything since the test began, so a single match also shows the first
        // session never quit.
        Assert.Single(Regex.Matches(Log, "Application.Quit"));
    }

    [Fact]
    public void PlayerNameIsSavedShownAgainAndAboveThePlayer()
    {
        Boot();
        Do("type NameField Bob");
        // The second boot reads the name back from the same prefs file, so it was saved.
        Boot();
        Assert.Equal("Bob", Find("NameField").GetComponent<InputField>().text);
        Do("press PlayButton", "wait 2");
        Assert.Equal("Bob", Player.nameText.text);
        Boot();
        // Typing no text still keeps the key, holding an empty string.
        Do("type NameField");
        Assert.True(PlayerPrefs.HasKey("PlayerName"));
        Assert.Equal("", PlayerPrefs.GetString("PlayerName"));
    }

    [Fact]
    public void RoundTimeStepsBetweenItsLimitsAndTimesTheRound()
    {
        Boot();
        // Each TimeUp adds 15 s: 1:00 becomes 1:15, and three more reach the 2:00 limit, where the
        // up button is no longer found.
        Do("press TimeUpButton");
        Assert.Equal("1:15", TextOf("RoundTime"));
        Do("press TimeUpButton", "press TimeUpButton", "press TimeUpButton");
        Assert.Equal("2:00", TextOf("RoundTime"));
        Assert.Null(Find("TimeUpButton"));
        Do("press TimeDownButton");
        Assert.Equal("1:45", TextOf("RoundTime"));
        // From 1:45, five presses give 1:30, 1:15, 1:00, 0:45 and 0:30, the lower limit.
        for (int i = 0; i < 5; i++)
            Do("press TimeDownButton");
        Assert.Equal("0:30", TextOf("RoundTime"));
        Assert.Null(Find("TimeDownButton"));
        Assert.NotNull(Find("TimeUpButton"));
        // After the 4.5 s lead-in seen in the normal-round test, the 30 s round has run 28.5 s at
        // 33 s and is still on; at 37 s it has run 32.5 s and is over.
        Do("press NormalButton", "press PlayButton", "wait 33");
        Assert.True(Game.isRoundActive);
        Do("wait 4");
        Assert.False(Game.isRoundActive);
        // The 1-based place in players sets the bonus: half of 1000 less 100 per place, never
        // below 0. Third place gives (1000 - 200) * 0.5 = 400.
        int order = Game.oppManager.players.IndexOf(Player.playerStats) + 1;
        Assert.Equal((int)(Mathf.Max(0, 1000 - (order - 1) * 100) * 0.5f), Game.inGameUIManager.rewardSystem.orderBonus);
    }

    [Fact]
    public void GameModeButtonsSelectHighlightAndStoreTheMode()
    {
        Boot();
        Color highlight = new Color(200f / 255f, 58f / 255f, 69f / 255f, 1);
        Do("press BattleRoyaleButton", "wait 0.2");
        Assert.Equal(GameModes.BattleRoyal, GameConstants.Instance.GAMEMODE);
        // Stored mode numbers, per this test: Normal 0, CaptureFlag 1, BattleRoyale 2.
        Assert.Equal(2, PlayerPrefs.GetInt("GameMode"));
        Assert.Equal(highlight, Find("BattleRoyaleText").GetComponent<Text>().color);
        Assert.NotNull(Find("BattleRoyaleImage"));
        Assert.Equal(Color.black, Find("NormalText").GetComponent<Text>().color);
        Assert.Null(Find("NormalImage"));
        Assert.NotNull(Find("TimePanel"));
        Do("press CaptureFlagButton", "wait 0.2");
        Assert.Equal(1, PlayerPrefs.GetInt("GameMode"));
        Assert.Equal(highlight, Find("CaptureFlagText").GetComponent<Text>().color);
        // The round time panel is absent for capture the flag and returns with Normal.
        Assert.Null(Find("TimePanel"));
        Do("press NormalButton");
        Assert.Equal(0, PlayerPrefs.GetInt("GameMode"));
        Assert.NotNull(Find("TimePanel"));
    }

    [Fact]
    public void MuteTogglesAndSavesItsStateAndSilencesSounds()
    {
        Boot();
        MainMenuManager menu = Find("Canvas").GetComponent<MainMenuManager>();
        // The stored 1 carries the muted state into GameScene, where the teleport sound must stay
        // silent.
        Do("press MuteButton");
        Assert.Equal(1, PlayerPrefs.GetInt("MUTECONDITION"));
        Assert.Same(menu.soundOfImage, menu.muteConditionImage.sprite);
        Do("press PlayButton", "wait 4.5", "press TeleportButton");
        Assert.False(SoundManager.Instance.soundSources[(int)Sound.Teleport].isPlaying);
        // The pause screen's mute button unmutes, storing 0 and showing the sound-on icon; after
        // the wait the teleport sound plays.
        Do("press PauseButton", "press MuteButton");
        Assert.Equal(0, PlayerPrefs.GetInt("MUTECONDITION"));
        Assert.Same(Game.inGameUIManager.soundOnImage, Game.inGameUIManager.muteConditionImage.sprite);
        Do("wait 1.5", "press TeleportButton");
        Assert.True(SoundManager.Instance.soundSources[(int)Sound.Teleport].isPlaying);
    }

    [Fact]
    public void LeaderboardButtonAppearsOnceSignedInAndTheRoundSubmitsTheScore()
    {
        Boot();
        // Absent right after boot; it can be pressed one second later.
        Assert.Null(Find("LeaderboardButton"));
        Do("wait 1", "press LeaderboardButton");
        Assert.Contains("Showing Leaderboard", Log);
        // Two TimeDown presses give a 30 s round; 37 s covers the 4.5 s lead-in plus the round,
        // with 2.5 s to spare.
        Do("press TimeDownButton", "press TimeDownButton", "press PlayButton", "wait 37");
        // The panel shows only for some results, so it is dismissed only when present.
        if (Find("CongratsPanel"))
            Do("press CongratsPanel");
        Do("wait 1", "press EndLeaderboardButton");
        Assert.Contains("Leaderboard 0 best score: " + GameConstants.Instance.SCORE, Log);
    }

    [Fact]
    public void CharacterSelectionOpensByTappingTheCharacterAndSelectsOne()
    {
        Boot();
        Do("wait 1", "tap 960 540", "wait 2");
        Assert.Equal("CharacterSelection", Scene);
        // PrevButton is hidden on the first character and appears once seven Next presses reach
        // index 7.
        Assert.Null(Find("PrevButton"));
        for (int i = 0; i < 7; i++)
            Do("press NextButton");
        Assert.NotNull(Find("PrevButton"));
        // The scene stays on selection for over a second after Select; by 4 s the menu shows and
        // stores character 7.
        Do("press SelectButton", "wait 1");
        Assert.Equal("CharacterSelection", Scene);
        Do("wait 3");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(7, PlayerPrefs.GetInt("SelectedCharacter"));
        Assert.Equal(7, Find("Character").GetComponent<CurrentPlayer>().currentPlayer);
        // Browsing with Next and leaving through Back stores nothing, so the choice stays 7.
        Do("wait 1", "tap 960 540", "wait 2", "press NextButton", "press BackButton", "wait 2");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(7, PlayerPrefs.GetInt("SelectedCharacter"));
    }

    [Fact]
    public void NormalRoundCountsDownFightsAndEndsOnTime()
    {
        Boot();
        Do("press TimeDownButton", "press TimeDownButton", "press PlayButton", "wait 1.5");
        // Two TimeDowns make a 30 s round; 1.5 s after Play the countdown reads 3, and 3 s later
        // the round is on.
        Assert.Equal("3", TextOf("CountdownText"));
        Do("wait 3");
        Assert.True(Game.isRoundActive);
        var opponents = Game.oppManager.players.Where(p => !p.isLocalPlayer).ToList();
        Assert.Equal(10, opponents.Count);
        Assert.Equal(10, opponents.Select(p => p.playerName).Distinct().Count());
        Assert.True(Game.coinsParent.childCount >= 80);
        Vector3 start = Player.transform.position;
        // Holding the joystick 150 to the right for 0.5 s must move the player more than 3 units
        // along x.
        Do("drag Joystick 150 0", "wait 0.5", "release Joystick");
        Assert.True(Player.transform.position.x - start.x > 3);
        start = Player.transform.position;
        Do("press TeleportButton", "wait 0.3");
        Assert.True(Vector3.Distance(start, Player.transform.position) > 2.5f);
        OpponentController target = Opponent(0);
        // At 1.5 units ahead, the attack kills within 0.07 s, counts one kill and shows +100.
        Put(target, Player.transform.position + Player.transform.forward * 1.5f);
        Do("press AttackButton", "wait 0.07");
        Assert.True(target.isDead);
        Assert.Equal(1, Player.playerStats.kills);
        Assert.Contains("+100", TextOf("IncomeText"));
        Do("wait 1");
        // The first leaderboard row names players[0], so the rows follow that list's order.
        Assert.Equal(Game.oppManager.players[0].playerName, TextOf("Name0"));
        // Elapsed time reaches 4.5 + 0.5 + 0.3 + 0.03 + 0.07 + 1 + 30 = 36.4 s, past the 34.5 s
        // end.
        Do("wait 30");
        Assert.False(Game.isRoundActive);
        Assert.True(Find("CongratsPanel") || Find("EndGamePanel"));
    }

    [Fact]
    public void BattleRoyaleClosesTheWallsWithNoRespawnAndShowsThePlace()
    {
        StartRound("BattleRoyaleButton", "press TimeDownButton", "press TimeDownButton");
        // A 30 s battle royale starts with 11 counted alive.
        Assert.Equal("11", TextOf("LiveText"));
        float wall = Game.wallTransformArray[3].position.x;
        OpponentController fallen = Opponent(0);
        // Held at x = 90, the opponent dies within 10 s while wall 3 moves toward smaller x. It is
        // not respawned, so it leaves activePlayers and LiveText drops with it.
        Put(fallen, new Vector3(90, 0, 0));
        Do("wait 10");
        Assert.True(Game.wallTransformArray[3].position.x < wall);
        Assert.True(fallen.isDead);
        Assert.DoesNotContain(fallen.playerStats, Game.oppManager.activePlayers);
        Assert.Equal(Game.oppManager.activePlayers.Count.ToString(), TextOf("LiveText"));
        // The player dies at the same spot; since others survive, the place in keepAlive is above
        // 1 and is shown after "# ".
        Put(Player, new Vector3(90, 0, 0));
        Do("wait 7");
        Assert.True(Player.playerStats.keepAlive > 1);
        Assert.Equal("# " + Player.playerStats.keepAlive, TextOf("LostText"));
    }

    [Fact]
    public void CaptureTheFlagCarriesTheEnemyFlagHomeAndWinsAtThree()
    {
        // Seeded with 10 instead of the default 1.
        Boot(10);
        Do("press CaptureFlagButton", "press PlayButton", "wait 4.5");
        int team = Player.playerStats.teamNumber;
        Assert.Equal(5, Game.oppManager.players.Count(p => !p.isLocalPlayer && p.teamNumber == 0));
        Assert.Equal(Game.teamColor[team], Player.nameText.color);
        // With the player standing still, a computer player walks to a far flag and carries it.
        bool CarriedByComputer(Flag flag) => flag.transform.parent && flag.transform.parent.CompareTag("Opponent");
        // Polls each second, for up to 10 s, until a flag hangs under a transform tagged Opponent.
        for (int second = 0; second < 10 && !Game.flagCaptureArray.Any(CarriedByComputer); second++)
            Do("wait 1");
        Assert.Contains(Game.flagCaptureArray, CarriedByComputer);
        // There are two flags indexed by team, so the enemy's is 1 - team.
        Flag enemyFlag = Game.flagCaptureArray[1 - team];
        for (int i = 0; i < 3; i++)
        {
            int captures = Game.scoreFlagCaptureList[team];
            // Standing on the flag parents it to the player, and standing on the team's spawn
            // point scores a capture; each is seen after the one frame Put runs.
            Put(Player, enemyFlag.transform.position);
            Assert.Same(Player.transform, enemyFlag.transform.parent);
            Put(Player, Game.flagSpawnPointArray[team].position);
            Assert.Equal(captures + 1, Game.scoreFlagCaptureList[team]);
        }
        Do("wait 2");
        Assert.Equal("Your Team Has Won", TextOf("FlagEndText"));
    }

    [Fact]
    public void PowerUpsLastTheirTimeAndDoNotStack()
    {
        StartRound("NormalButton");
        // Power-up 0 is a shield: a sword death is absorbed, leaving the player alive and the
        // shield spent.
        Drop(Game.powerupsPrefabArray[0]);
        Assert.True(Player.isShieldPowerUpUsed);
        Player.StartDeath(Opponent(0).swordCollider.gameObject);
        Assert.False(Player.isDead);
        Assert.False(Player.isShieldPowerUpUsed);
        Drop(Game.powerupsPrefabArray[1]);
        Assert.Equal(1.5f, Player.speedScalePowerUpUsed);
        Do("wait 6");
        // A second speed pickup 6 s later adds no entry; the boost still holds 12 s after the
        // first pickup and is gone 5 s later.
        Drop(Game.powerupsPrefabArray[1]);
        Assert.Single(Player.powerUpsList);
        Do("wait 6");
        Assert.Equal(1.5f, Player.speedScalePowerUpUsed);
        Do("wait 5");
        Assert.Equal(1f, Player.speedScalePowerUpUsed);
        Assert.Empty(Player.powerUpsList);
        // With power-up 2, a coin 4 units aside and 1 up is gone within 0.5 s.
        Drop(Game.powerupsPrefabArray[2]);
        GameObject coin = Object.Instantiate(Game.coinPrefabArray[0], Player.transform.position + new Vector3(4, 1, 0), Quaternion.identity, Game.coinsParent);
        Do("wait 0.5");
        Assert.True(coin == null);
    }

    [Fact]
    public void ChestThrowsGiftsAndGiftsCastSpells()
    {
        StartRound("NormalButton");
        int gifts = Gifts();
        // The chest, power-up 3, throws one or two gifts within 1.2 s and is destroyed by 4.2 s.
        GameObject chest = Drop(Game.powerupsPrefabArray[3]);
        Do("wait 1.2");
        Assert.InRange(Gifts() - gifts, 1, 2);
        Do("wait 3");
        Assert.True(chest == null);

        Drop(GameResources.Instance.fireBall);
        Assert.Equal(StashGifts.FireBall, Player.collectedGift);
        gifts = Gifts();
        // While a fireball is held, a second one stays on the ground as one more gift.
        Drop(GameResources.Instance.fireBall);
        Assert.Equal(gifts + 1, Gifts());
        Do("press GiftButton", "wait 0.55");
        Transform fireBall = EngineHost.Objects.First(o => o.name == "FireBall(Clone)").transform;
        OpponentController target = Opponent(1);
        // The cast fireball is found 0.55 s after the press; an opponent 2 units ahead of it along
        // the player's facing dies within 0.1 s.
        Put(target, fireBall.position + Player.playerParent.transform.forward * 2);
        Do("wait 0.1");
        Assert.True(target.isDead);

        Drop(GameResources.Instance.sphereArmor);
        Do("press GiftButton", "wait 0.6");
        Assert.True(Player.isSphereArmorPowerUpUsed);
        OpponentController pushed = Opponent(2);
        // An opponent 3 units ahead of the armor is pushed beyond 8 units within a second.
        Put(pushed, Player.transform.position + Player.playerParent.transform.forward * 3);
        Do("wait 1");
        Assert.True(Vector3.Distance(pushed.transform.position, Player.transform.position) > 8);
        Transform sphere = EngineHost.Objects.First(o => o.name == "SphereArmor(Clone)").GetComponent<SphereArmor>().innerSphere.transform;
        // Inside a bush, the armor's inner sphere keeps its local rotation over 0.5 s.
        Put(Player, Game.environmentManager.createdBushSets[0].transform.position);
        Quaternion hidden = sphere.localRotation;
        Do("wait 0.5");
        Assert.Equal(hidden, sphere.localRotation);
    }

    [Fact]
    public void BushesHideFightersAndFadeForThePlayerInside()
    {
        StartRound("NormalButton");
        BushSet bush = Game.environmentManager.createdBushSets[0];
        Put(Player, bush.transform.position);
        Assert.False(Player.isPlayerVisibleToOthers);
        OpponentController hidden = Opponent(0);
        // An opponent in the bush is hidden too, and its mesh takes the transparent material.
        Put(hidden, bush.transform.position);
        Assert.False(hidden.isPlayerVisibleToOthers);
        Assert.Same(GameResources.Instance.playerTransparentMat, hidden.playerMesh.material);
        Do("wait 0.5");
        // The first bush mesh fades to alpha 0.2, compared to 3 decimal places.
        Assert.Equal(0.2f, bush.bushes[0].GetComponent<MeshRenderer>().material.color.a, 3);
        Put(Player, bush.transform.position + new Vector3(10, 0, 0));
        Assert.True(Player.isPlayerVisibleToOthers);
    }

    [Fact]
    public void ResultsPayGemsForKillsAndPlaceAndDoubleThemForAnAd()
    {
        StartRound("NormalButton", "press TimeDownButton", "press TimeDownButton");
        Put(Opponent(0), Player.transform.position + Player.transform.forward * 1.5f);
        // Elapsed 4.5 + 0.03 + 32.5 = 37 s passes the 34.5 s round end; then 7 s more allows for
        // the results.
        Do("press AttackButton", "wait 32.5");
        if (Find("CongratsPanel"))
            Do("press CongratsPanel");
        Do("wait 7");
        int kills = int.Parse(TextOf("KillsText")), order = int.Parse(TextOf("OrderText"));
        Assert.True(kills > 0);
        // Each kill pays 10 gems, plus the place bonus: one kill in second place gives 10 + 900 *
        // 0.5 = 460.
        int gems = kills * 10 + (int)(Mathf.Max(0, 1000 - (order - 1) * 100) * 0.5f);
        // The prefs are fresh, so the stored KANJI equals this round's gems.
        Assert.Equal(gems, GameConstants.Instance.KANJI);
        Assert.Equal(gems.ToString(), TextOf("GemsText"));
        Assert.Equal(GameConstants.Instance.SCORE.ToString(), TextOf("ScoreText"));
        Assert.Equal(1, GameConstants.Instance.ROUNDWITHOUTADS);
        Assert.NotNull(Find("LeaderboardPanel(Clone)"));
        Assert.NotNull(Find("EndRestartButton"));
        // The double reward doubles the stored total to 2 * gems.
        Do("press DoubleRewardButton");
        Assert.Equal(2 * gems, GameConstants.Instance.KANJI);
    }

    [Fact]
    public void PauseOpensAndClosesAndTheCameraSwitches()
    {
        StartRound("NormalButton");
        Do("press PauseButton");
        Assert.NotNull(Find("PausePanel"));
        Do("press PauseButton");
        Assert.Null(Find("PausePanel"));
        // The first press removes FarCamera and makes PlayerCam the main camera; a second press
        // restores FarCamera as main.
        Do("press CamButton");
        Assert.Null(Find("FarCamera"));
        Assert.Same(Find("PlayerCam"), Camera.main.gameObject);
        Do("press CamButton");
        Assert.Same(Find("FarCamera"), Camera.main.gameObject);
    }

    [Fact]
    public void PushMessagesAreLoggedAndDataOnlyOnesStopBeforeTheNotification()
    {
        Boot();
        // The part before | is logged as the title and the part after it as the body.
        Do("message Hello|World");
        Assert.Contains("msg.Notification.Title Hello", Log);
        Assert.Contains("msg.Body World", Log);
        // A data-only message, raised directly, logs its id and TimeToLive but no title, giving
        // two TimeToLive lines and one title line.
        AN_FirebaseMessaging.OnFbMessageReceived.Invoke(new AN_RemoteMessage { MessageId = "data-only" });
        Assert.Contains("msg.MessageId data-only", Log);
        Assert.Equal(2, Regex.Matches(Log, "msg.TimeToLive").Count);
        Assert.Single(Regex.Matches(Log, "msg.Notification.Title"));
    }

    [Fact]
    public void AnalyticsSendsEventsAndTransactions()
    {
        Boot();
        AnalyticsManager.Instance.SendEvent("round_won");
        AnalyticsManager.Instance.SendTransectionEvent("gems_pack", 0.99f, "USD");
        Assert.Contains("Analytics event: round_won", Log);
        // The transaction line joins product, price and currency with spaces.
        Assert.Contains("Analytics transaction: gems_pack 0.99 USD", Log);
    }

    [Fact]
    public void BannerLoadsShowsHidesAndIsDestroyed()
    {
        Boot();
        AdsManager ads = AdsManager.Instance;
        ads.LoadBanner();
        Assert.Contains("Banner ad loaded", Log);
        Assert.True(ads.IsBannerReady());
        ads.ShowBanner();
        Assert.Contains("Banner Appeared", Log);
        ads.HideBanner();
        Assert.Contains("Banner hidden", Log);
        ads.DestroyBanner();
        // Destroying the banner makes it not ready again.
        Assert.False(ads.IsBannerReady());
    }

    int Gifts()
    {
        int count = 0;
        // Counts only the direct children of the coins parent tagged SpellPowerUp, which tells
        // gifts apart from coins.
        foreach (Transform child in Game.coinsParent)
            if (child.CompareTag("SpellPowerUp"))
                count++;
        return count;
    }

    GameObject Drop(GameObject prefab)
    {
        // Spawns the prefab at the player under the coins parent and waits 0.1 s so a physics step
        // can fire its trigger. The instance is returned so callers can check later whether it was
        // destroyed.
        GameObject dropped = Object.Instantiate(prefab, Player.transform.position, Quaternion.identity, Game.coinsParent);
        Do("wait 0.1");
        return dropped;
    }
}
