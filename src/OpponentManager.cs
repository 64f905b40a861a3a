/*
 * Spawns the bot opponents, keeps every competitor in a score-ordered list and the still-alive
 * ones in a second list, and answers target queries for bots. The SpawnOpponents coroutine creates
 * maxOpponent bots, copies players into activePlayers, then sorts. OpponentDeath rewards the
 * killer, drops or hands over a carried flag, removes the dead from activePlayers and sorts again.
 * SortOpponents orders by score, updates the local player's rank and the leaderboard, and RankStar
 * keeps a star above the leader every frame. getOrCreate pools floating score texts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class OpponentManager : MonoBehaviour
{
    public Transform opponentsParent;
    public GameObject opponent;
    public GameObject spawnEffect;
    /// <summary>
    /// Every competitor, kept in descending score order by SortOpponents. Dead players stay in this
    /// list.
    /// </summary>
    public List<PlayerStats> players = new List<PlayerStats>();
    /// <summary>
    /// Only the competitors still alive. Kills remove entries, and GetClosestOpponent searches this
    /// list.
    /// </summary>
    public List<PlayerStats> activePlayers = new List<PlayerStats>();
    public GameObject firstPlayerStar;
    public Flag flag;
    public GameObject scoreTextPrefab;
    public int maxOpponent = 10;
    private GameObject createdOpponent;
    /// <summary>
    /// A pool of unused bot names. Each spawn takes one and removes it, so bot names do not repeat.
    /// </summary>
    public List<string> duplicatedRandomNames;
    private int totalOppCount;
    private string selectedRandomName;
    private List<ScoreTextAnimation> scoreTextList = new List<ScoreTextAnimation>();

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        RankStar();
    }

    public IEnumerator SpawnOpponents()
    {
        // Spawning waits until the end of the current frame.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < maxOpponent; ++i)
            SpawnOpponent(i);
        // A separate copy is made after spawning, so removing dead players from activePlayers
        // leaves players untouched.
        activePlayers = new List<PlayerStats>(players);
        SortOpponents();
    }

    public void RoundEnd()
    {
        foreach (PlayerStats player in players)
        {
            if (player.GetComponent<PlayerController>())
                player.GetComponent<PlayerController>().GameEnd();
            else if (player.GetComponent<OpponentController>())
                player.GetComponent<OpponentController>().GameEnd();
        }
    }

    public void OpponentDeath(PlayerStats killedOpponent, PlayerStats winnerPlayer)
    {
        // The killer may be null. Then no reward is given, and in Solo Capture the Flag the flag
        // is dropped instead of handed over.
        if (winnerPlayer)
            winnerPlayer.KillingPrice();

        // In Solo Capture the Flag there is one shared flag. It moves straight to an active
        // killer. Otherwise it is unparented and, if it lies outside the borders, moved to a
        // random position.
        if (GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag && killedOpponent.isFlag)
        {
            killedOpponent.isFlag = false;
            if (winnerPlayer && winnerPlayer.isPlayerActive)
                flag.SetTransform(winnerPlayer.gameObject);
            else
            {
                flag.transform.parent = null;
                if (!GameManager.Instance.CheckIfInsideBorders(flag.transform))
                    flag.transform.position = GameManager.Instance.GetRandomPos();
            }
        }
        else if (GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag && killedOpponent.isFlag)
        {
            // In team Capture the Flag a dropped flag outside the borders goes back to the spawn
            // point of the team that owns it, found by the Flag's teamNumber. Inside the borders
            // it stays where the carrier died.
            if (!GameManager.Instance.CheckIfInsideBorders(killedOpponent.flagTransform))
            {
                killedOpponent.isFlag = false;
                killedOpponent.flagTransform.parent = null;
                killedOpponent.flagTransform.position = GameManager.Instance.flagSpawnPointArray[killedOpponent.flagTransform.GetComponent<Flag>().teamNumber].transform.position;
                killedOpponent.flagTransform = null;
            }
            else
            {
                killedOpponent.isFlag = false;
                killedOpponent.flagTransform.parent = null;
                killedOpponent.flagTransform = null;
            }
        }

        activePlayers.Remove(killedOpponent);
        SortOpponents();
    }

    public void SpawnOpponent(int oppOrder)
    {
        int opponentTeamNumber = -1;
        if (GameConstants.Instance.GAMEMODE == GameModes.TeamDomination || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
        {
            // Bots are split into two teams by spawn order. With maxOpponent 10, orders 0 to 4
            // join team 0 and orders 5 to 9 join team 1. With 5 bots the split point is 2.5, so
            // orders 0 to 2 join team 0 and orders 3 and 4 join team 1.
            if (oppOrder < (maxOpponent / 2f))
                opponentTeamNumber = 0;
            else
                opponentTeamNumber = 1;
        }

        Vector3 spawningPos;

        if (GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
        {
            spawningPos = GameManager.Instance.TeamGetRandomPos(opponentTeamNumber);
        }
        else
        {
            spawningPos = GameManager.Instance.GetRandomPos();
        }

        createdOpponent = Instantiate(opponent, spawningPos, Quaternion.identity, opponentsParent);
        createdOpponent.name = "Opponent" + oppOrder.ToString();
        selectedRandomName = duplicatedRandomNames[Random.Range(0, duplicatedRandomNames.Count)];
        createdOpponent.GetComponent<PlayerStats>().playerName = selectedRandomName;
        createdOpponent.GetComponent<OpponentController>().AdjustBotDifficulty();
        duplicatedRandomNames.Remove(selectedRandomName);

        if (GameConstants.Instance.GAMEMODE == GameModes.SoloDeathmatch || GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal)
            Instantiate(spawnEffect, createdOpponent.transform.position + new Vector3(0.0f, 2.0f, 0.0f), Quaternion.identity);

        players.Add(createdOpponent.GetComponent<PlayerStats>());
        if (GameConstants.Instance.GAMEMODE == GameModes.TeamDomination || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
        {
            // The chained assignment gives the stats, the sword and the tornado sword the same
            // team number.
            players[players.Count - 1].tornadoSword.teamNumber = players[players.Count - 1].sword.teamNumber = players[players.Count - 1].teamNumber = opponentTeamNumber;
            createdOpponent.GetComponent<OpponentController>().nameText.color = GameManager.Instance.teamColor[opponentTeamNumber];
        }

    }

    public GameObject GetOppToAttack(GameObject opp)
    {
        GameObject oppToAttack;
        // Random.Range on ints excludes the upper bound, so it returns 0 to 9. Nine draws in ten
        // pick any entry of players, which may be the caller itself. One draw in ten picks the
        // local player.
        if (Random.Range(0, 10) < 9)
            oppToAttack = players[Random.Range(0, players.Count)].gameObject;
        else
            oppToAttack = GameManager.Instance.playerController.gameObject;
        return oppToAttack;
    }

    public GameObject GetClosestOpponent(PlayerStats player, float choice = 7.0f)
    {
        // The start value of 1000 means competitors farther away than that are never picked.
        float minDist = 1000f;
        GameObject closestOpp = null;
        foreach (PlayerStats opp in activePlayers)
        {
            if (opp != player)
            {
                // In team modes teammates are skipped. Bots and the player are also skipped while
                // their controller says they are not visible to others.
                if (GameConstants.Instance.GAMEMODE == GameModes.TeamDomination && opp.teamNumber == player.teamNumber) continue;
                if (GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag && opp.teamNumber == player.teamNumber) continue;
                if (opp.opponentController)
                {
                    if (opp.opponentController.isPlayerVisibleToOthers)
                    {
                        if (Vector3.Distance(player.transform.position, opp.transform.position) < minDist)
                        {
                            closestOpp = opp.gameObject;
                            minDist = Vector3.Distance(player.transform.position, opp.transform.position);
                        }
                    }
                }
                else if (opp.playerController)
                {
                    if (opp.playerController.isPlayerVisibleToOthers)
                    {
                        if (Vector3.Distance(player.transform.position, opp.transform.position) < minDist)
                        {
                            closestOpp = opp.gameObject;
                            minDist = Vector3.Distance(player.transform.position, opp.transform.position);
                        }
                    }
                }
            }
        }
        // Only a target inside the choice range is returned. With the default of 7, a nearest
        // visible target at 5 units is returned, but one at 8 units gives null.
        if (minDist < choice)
            return closestOpp;
        else
            return null;
    }

    public void SortOpponents()
    {
        // Sorting ascending and then reversing gives descending score, so index 0 is the leader.
        // Players with equal scores end up in reversed order.
        players.Sort((PlayerStats p1, PlayerStats p2) => p1.playerScore.CompareTo(p2.playerScore));
        players.Reverse();
        RankStar();

        // The rank info popup appears only when the local player moves up (new index below the
        // stored rank), lands in the top five (index 0 to 4), has a positive score, and the mode
        // is Solo Deathmatch or Capture the Flag. For example, a stored rank of 6, a new index of
        // 3 and a score of 12 show it. The rank is always updated to the zero-based index.
        if ((GameManager.Instance.playerController.playerCurrentRank > players.IndexOf(GameManager.Instance.playerController.playerStats)) && (players.IndexOf(GameManager.Instance.playerController.playerStats) < 5 && GameManager.Instance.playerController.playerStats.playerScore > 0)&&
            (GameConstants.Instance.GAMEMODE == GameModes.SoloDeathmatch || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag))
        {
            GameManager.Instance.playerController.playerCurrentRank = players.IndexOf(GameManager.Instance.playerController.playerStats);
            GameManager.Instance.inGameUIManager.DisplayPLayerRankInfo();
        }
        else
            GameManager.Instance.playerController.playerCurrentRank = players.IndexOf(GameManager.Instance.playerController.playerStats);
        GameManager.Instance.inGameUIManager.UpdateLeaderBoard(players.IndexOf(GameManager.Instance.playerController.playerStats));
    }

    void RankStar()
    {
        // The star is shown only while the leader is alive and floats three units above them.
        if (players.Count > 0 && firstPlayerStar)
        {   
            firstPlayerStar.SetActive(players[0].isPlayerActive);
            firstPlayerStar.transform.position = players[0].transform.position + new Vector3(0, 3, 0);
        }
    }

    /// <summary>
    /// Reuses the first free score text in the pool and moves it to pos. If none is free, a new one
    /// is created from the prefab and added, so the pool only grows.
    /// </summary>
    public void getOrCreate(Vector3 pos)
    {
        bool check = false;
        foreach (ScoreTextAnimation item in scoreTextList)
        {
            if (item.isFree)
            {
                item.transform.position = pos;
                item.startMove();
                check = true;
                break;
            }
        }
        if (!check)
        {
            GameObject newObj = Instantiate(GameManager.Instance.oppManager.scoreTextPrefab, pos, Quaternion.identity);
            ScoreTextAnimation scrText = newObj.GetComponent<ScoreTextAnimation>();
            scrText.startMove();
            scoreTextList.Add(scrText);
        }
    }


}
