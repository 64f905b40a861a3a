/*
 * Sets up and runs a round. Awake keeps the first GameManager as the shared Instance and destroys
 * any duplicates. Start runs InitGame, which collects spawn points, spawns opponents, starts the
 * coin and powerup loops and sets the mode's UI and boundary scale. It then opens the scene doors
 * and starts either StartGame directly (debug) or the UI countdown. StartGame marks the round
 * active and turns on the features of the selected mode. The four walls in wallTransformArray mark
 * the play area for spawning and border checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Random = UnityEngine.Random;


public class GameManager : MonoBehaviour {

    public static GameManager Instance;
    public GameObject[] coinPrefabArray;
    public GameObject[] powerupsPrefabArray;

    public OpponentManager oppManager;
    public EnvironmentManager environmentManager;
    public RandomNames randomNames;

    public Transform coinsParent;
    public PlayerController playerController;
    public InGameUIManager inGameUIManager;
    public Transform spawningPointParent;

    public Vector2 maxSpawnableArea;
    public Vector2 minSpawnableArea;
    public int currentCharacter;
    public int winnerTeam;

    public List<Vector3> spawningPoints = new List<Vector3>();
    public float roundCountdown = 60 * 100f;
    public CameraFollow cameraFollow;
    public Color[] teamColor;

    //!!!!!!!! for BattleRoyal
    public Transform[] endPositionTransform3Array;
    public Transform[] wallTransformArray;

    //!!!!!!!! for CaptureFlag 
    public Flag[] flagCaptureArray;
    public Transform[] flagSpawnPointArray;
    public List<int> scoreFlagCaptureList;

    public bool isRoundActive = false;
    public bool isDebugfastGame = false;
    public GameObject centerTarget;

    public GameObject flagCaptureParticlePrefab;

    // for CTF-FIX Round area size
    public GameObject boundaries;
    public GameObject moveBoundaries;    

    void Awake() {

        if (Instance == null) {
            Instance = this;
            // PlayerPrefs.GetInt returns 0 when the key was never saved.
            currentCharacter = PlayerPrefs.GetInt("SelectedCharacter");
        }
        else {
            Destroy(gameObject);
        }
    }

    void Start() {

        InitGame();
        SceneTransection.Instance.CloseDoorInstantly();
        StartCoroutine(SceneTransection.Instance.AnimateDoors(true));
        if (isDebugfastGame) {
            StartGame();
        }
        else {
            StartCoroutine(inGameUIManager.StartGameCoolDown());
        }
    }

    /// <summary>
    /// The parent of the first wall is enabled, then each wall is tweened to the position and scale
    /// of the end transform at the same index. endPositionTransform3Array therefore needs at least
    /// as many entries as there are walls. The walls take the whole round time, so the area shrinks
    /// until the round ends.
    /// </summary>
    public void BattleRoyaleMode() {
        wallTransformArray[0].transform.parent.gameObject.SetActive(true);
        for (int i = 0; i < wallTransformArray.Length; i++) {

            // For example, a ROUNDTIMEMULTIPLIER of 1.5 gives 90 s. The cast truncates any
            // fraction.
            int roundTime = (int) (60 * GameConstants.Instance.ROUNDTIMEMULTIPLIER);
            wallTransformArray[i].transform.DOMove(endPositionTransform3Array[i].transform.position, roundTime);
            wallTransformArray[i].transform.DOScale(endPositionTransform3Array[i].transform.localScale, roundTime);
        }
    }

    private void InitGame() {
        playerController.gameObject.SetActive(true);
        roundCountdown = (int) (60 * GameConstants.Instance.ROUNDTIMEMULTIPLIER);
        DeclareSpawnableAreas();
        SpawnOpponents();
        StartCoroutine(SpawnCoins(70));
        StartCoroutine(SpawnPowerups(10));

        if (GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag) {

            // One zero score is added per flag, so the score list lines up with flagCaptureArray.
            foreach (Flag currentFlag in flagCaptureArray) {
                scoreFlagCaptureList.Add(0);
            }
            // Called with the default arguments, so both team texts start at 0.
            flagCaptureControllerAndUpdate();

            inGameUIManager.flagCaptureParent.SetActive(true);
            boundaries.transform.localScale = Vector3.one; // this value has made by hand to fix the UI size
            moveBoundaries.transform.localScale = Vector3.one * 0.84f; // this value has made by hand to fix the UI size

        }
        else {
            inGameUIManager.flagCaptureParent.SetActive(false);
            boundaries.transform.localScale = Vector3.one * 1.723123f;
            moveBoundaries.transform.localScale = Vector3.one * 1.45f;
        }

        // The leaderboard is hidden only in BattleRoyal.
        if (GameConstants.Instance.GAMEMODE != GameModes.BattleRoyal) {
            inGameUIManager.LeaderboardPanelGameObject.SetActive(true);
        }
        else {
            inGameUIManager.LeaderboardPanelGameObject.SetActive(false);
        }

    }

    public void SpawnOpponents() {
        randomNames.DeclareNames();
        StartCoroutine(oppManager.SpawnOpponents());
    }


    public void StartGame() {
        isRoundActive = true;
        if (oppManager) {
            oppManager.SortOpponents();
        }
        if (GameConstants.Instance.GAMEMODE == GameModes.Classic) {
            StartCoroutine(inGameUIManager.RoundTimer());
        }
        if (GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal) {
            BattleRoyaleMode();
            inGameUIManager.liveText.transform.parent.gameObject.SetActive(true);
            inGameUIManager.liveText.text = oppManager.activePlayers.Count.ToString();
        }

        // In SoloCaptureFlag, the flag is given to the first non-local player in
        // oppManager.players. Every other mode hides the flag.
        if (GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag) {
            oppManager.flag.parent.SetActive(true);
            for (int i = 0; i < oppManager.players.Count; i++) {
                if (!oppManager.players[i].isLocalPlayer) {
                    oppManager.flag.SetTransform(oppManager.players[i].gameObject);
                    break;
                }
            }
        }
        else {
            oppManager.flag.parent.SetActive(false);
        }

        if (GameConstants.Instance.GAMEMODE == GameModes.TeamDomination) {
            inGameUIManager.UpdateTeam();
            inGameUIManager.teamParent.SetActive(true);
        }
        else {
            inGameUIManager.teamParent.SetActive(false);
        }

    }


    /// <summary>
    /// Wall 2 holds the minimum x and wall 3 the maximum x. Wall 0 holds the minimum z and wall 1
    /// the maximum z. The comparisons are strict, so a point exactly on a wall counts as outside.
    /// </summary>
    public bool CheckIfInsideBorders(Transform relatedTransform) {


        if (wallTransformArray[2].transform.position.x < relatedTransform.position.x &&
            relatedTransform.position.x < wallTransformArray[3].transform.position.x &&
            wallTransformArray[0].transform.position.z < relatedTransform.position.z &&
            relatedTransform.position.z < wallTransformArray[1].transform.position.z) {

            return true;
        }
        return false;
    }

    public void flagCaptureControllerAndUpdate(int team1 = 0, int team2 = 0) {

        inGameUIManager.team1FlagCaptureText.text = team1.ToString();
        inGameUIManager.team2FlagCaptureText.text = team2.ToString();

    }


    /// <summary>
    /// Uses the same wall bounds, with y at 0. Because BattleRoyaleMode moves the walls, spawns
    /// follow the shrinking area.
    /// </summary>
    public Vector3 GetRandomPos() {
        return new Vector3(Random.Range(wallTransformArray[2].transform.position.x, wallTransformArray[3].transform.position.x),
            0,
            Random.Range(wallTransformArray[0].transform.position.z, wallTransformArray[1].transform.position.z));
    }

    /// <summary>
    /// Team 0 draws each axis from the band between 22 and 37 units on the negative side. Team 1,
    /// and any other value, draws from the positive side.
    /// </summary>
    public Vector3 TeamGetRandomPos(int team) {
        int lim = 1;
        if (team == 0) {
            lim = -1;
        }
        else if (team == 1) {
            lim = 1;
        }
        return new Vector3(Random.Range(37f * lim, 22f * lim),
            0,
            Random.Range(37f * lim, 22f * lim));
    }

    /// <summary>
    /// Child positions are collected as spawn points. A ray is then cast forward from 1.5 units
    /// above the manager. The hit's z gives a square area that is symmetric about the origin. For
    /// example, a hit at z = 40 makes the max (40, 40) and the min (-40, -40).
    /// </summary>
    private void DeclareSpawnableAreas() {
        foreach (Transform currentTransform in spawningPointParent) {
            spawningPoints.Add(currentTransform.position);
        }

        Physics.Raycast(transform.position + Vector3.up * 1.5f, transform.forward, out RaycastHit hit);
        maxSpawnableArea = new Vector2(hit.point.z, hit.point.z);
        minSpawnableArea = maxSpawnableArea * -1;
    }

    /// <summary>
    /// After 70 initial coins, one more is added each second while coinsParent has fewer than 150
    /// children. Powerups and stash gifts share that parent, so they count toward the cap.
    /// </summary>
    private IEnumerator SpawnCoins(int initialCoinCount) {

        for (int i = 0; i < initialCoinCount; i++) {

            CoinCreate(GetRandomPos() + Vector3.up);
        }

        while (true) {

            if (coinsParent.childCount < 150) {
                CoinCreate(GetRandomPos() + Vector3.up);
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// The initial powerups spawn at once. The loop then polls every 0.5 s until the round is
    /// active, and afterwards adds one powerup every 4.5 s while coinsParent has fewer than 200
    /// children. It exits as soon as isRoundActive turns false.
    /// </summary>
    private IEnumerator SpawnPowerups(int initialPowerUpCount) {
        for (int i = 0; i < initialPowerUpCount; i++) {
            PowerupsCreate(GetRandomPos() + Vector3.up);
        }

        while (!isRoundActive) {
            yield return new WaitForSeconds(0.5f);
        }

        while (true) {
            if (isRoundActive) {
                if (coinsParent.childCount < 200) {
                    PowerupsCreate(GetRandomPos() + Vector3.up);
                }
            }
            else {
                break;
            }

            yield return new WaitForSeconds(4.5f);
        }

    }

    /// <summary>
    /// Pushed coins skip prefab index 0, because the integer Random.Range excludes its maximum.
    /// With three prefabs, a normal coin picks 0–2 and a pushed coin picks 1 or 2. A pushed coin
    /// that has a target is set up to move toward it at a speed of 9–14 and is enabled.
    /// </summary>
    public void CoinCreate(Vector3 possition, bool isPush = false, Transform targetTransform = null) {
        int randomCoinNum = 0;
        if (!isPush) {
            randomCoinNum = Random.Range(0, coinPrefabArray.Length);
        }
        else {
            randomCoinNum = Random.Range(1, coinPrefabArray.Length);
        }

        GameObject createdCoin = Instantiate(coinPrefabArray[randomCoinNum], possition, Quaternion.identity, coinsParent);
        if (isPush) {
            if (targetTransform) {
                Coin coin = createdCoin.GetComponent<Coin>();
                if (coin) {
                    coin.isMovePush = true;
                    coin.speed = Random.Range(9f, 14f);
                    coin.targetTransform = targetTransform;
                    coin.enabled = true;
                }
            }
        }
    }
    public void PowerupsCreate(Vector3 possition) {
        int randomPowerupNum = Random.Range(0, powerupsPrefabArray.Length);

        Instantiate(powerupsPrefabArray[randomPowerupNum], possition, Quaternion.identity, coinsParent);
    }
}
