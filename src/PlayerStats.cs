/*
 * Tracks one fighter's score, kill streak, rage and flag state, and grows the sword with the
 * score. KillingPrice runs for each kill: it updates the streak, restarts a 4-second timer that
 * resets the streak, adds points and fills rage. addScore scales the sword for every point, and
 * DeathProcess restores the scale captured in Start. In solo capture mode, a flag holder earns 3
 * points roughly every 0.1 s in Update. Start registers the local player in the opponent manager's
 * players list, and OnDestroy removes this component from that list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerStats: MonoBehaviour
{
    public bool isLocalPlayer = false;
    public PlayerController playerController;
    public OpponentController opponentController;
    public string playerName = "";
    public bool isPlayerActive = true;
    public int playerScore = 0;
    public int kills = 0;
    public bool isPlayerOnPowerAttack = false;
    public int consecutiveKills = 0;
    private Coroutine consecutiveCoroutine;
    /// <summary>
    /// Seconds without a kill before ConsecutiveKillChecker drops the streak to 0.
    /// </summary>
    private float consecutiveKillTreshold = 4;
    public Sword tornadoSword;
    public Sword sword;
    Vector3 keepSwordScale;
    public bool isRageReady = false;
    public int rage = 0;
    /// <summary>
    /// A float, so rage / rageTreshold is float division; Start overrides it by game mode.
    /// </summary>
    private float rageTreshold = 20;
    public int keepAlive = -1;
    int oppRandomKillMultiplier;
    public int teamNumber = -1;
    public bool isFlag;
    public Transform flagTransform;
    float keepTime;

    void Start()
    {
        if (isLocalPlayer)
        {
            GameManager.Instance.oppManager.players.Add(this);
        }

        // Captured before any addScore so DeathProcess can restore the starting size.
        keepSwordScale = sword.transform.localScale;

        if (GameConstants.Instance.GAMEMODE == GameModes.Multiplayer || GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal) // Multiplayer or battle royal
        {
            // Scales with round time; for example, a multiplier of 3 gives a threshold of 30.
            rageTreshold = 10 * GameConstants.Instance.ROUNDTIMEMULTIPLIER;
        }
        else if (GameConstants.Instance.GAMEMODE == GameModes.UnlimitedTime || GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag || GameConstants.Instance.GAMEMODE == GameModes.TeamDomination || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag) // unlimited time and solo capture flag
        {
            rageTreshold = 25;
        }

        if (isLocalPlayer)
        {
            if (PlayerPrefs.HasKey("PlayerName"))
            {
                playerName = PlayerPrefs.GetString("PlayerName");
            }
            else
            {
                playerName =  "Player";
            }
        }
    }

    public void OnDestroy()
    {
        GameManager.Instance.oppManager.players.Remove(this);
    }

    void Update()
    {
        if(GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag)
        {
            // keepTime rate-limits this to one tick per interval longer than 0.1 s.
            if(isFlag && Time.time - keepTime > 0.1f)
            {
                keepTime = Time.time;
                // Only the object named "Players" calls getOrCreate, at a point 3 units above the
                // flag.
                if (transform.name == "Players")
                {
                    var pos = GameManager.Instance.oppManager.flag.transform.position;

                    GameManager.Instance.oppManager.getOrCreate(new Vector3(pos.x, pos.y+3, pos.z));

                }
                addScore(3);
            }

        }
       
    }
    public void KillingPrice()
    {
        if(isPlayerOnPowerAttack)
        {
            // A kill made during a power attack resets the streak to 1.
            consecutiveKills = 1;
        }
        else
        {
            if (isLocalPlayer)
            {
                consecutiveKills++;
                consecutiveKills = Mathf.Min(consecutiveKills, 7);
            }
                
            else
            {
                // Opponents add 1 or 2 per kill, capped at 7; for example, a streak of 6 plus 2
                // becomes 8, which is clamped to 7.
                if (consecutiveKills <= 7 )
                {
                    oppRandomKillMultiplier = Random.Range(1, 3);
                    consecutiveKills += oppRandomKillMultiplier;
                    consecutiveKills = Mathf.Min(consecutiveKills, 7);

                }
                else
                {
                    consecutiveKills = 7;
                }
            }
        }

        // The previous timer is stopped so each kill restarts the full 4-second window.
        if (consecutiveCoroutine != null)
        {
            StopCoroutine(consecutiveCoroutine);
            consecutiveCoroutine = null;
        }
        consecutiveCoroutine = StartCoroutine(ConsecutiveKillChecker());

        // A streak of 1 gives 100 points and a streak of 3 gives 120.
        addScore(100 + (10 * (consecutiveKills - 1)));

        kills++;

        if (isLocalPlayer)
            GameManager.Instance.inGameUIManager.DisplayIncome(consecutiveKills);

        if(!isPlayerOnPowerAttack)
        {
            if(isLocalPlayer)
            {
                if (consecutiveKills > 1)
                {
                    rage += consecutiveKills;
                }
                else
                {
                    rage++;
                }

                // The local player's fill bar receives the rage fraction, which can go above 1.
                GameManager.Instance.inGameUIManager.UpdateFillBar(rage / rageTreshold);
            }
            else if (!isLocalPlayer)
            {
                if (consecutiveKills > 1)
                    rage += consecutiveKills;
                else
                    rage++;

                // For AI fighters, reaching the threshold marks rage ready; for example, a rage of
                // 25 against 25 gives 1.0.
                if (rage / rageTreshold >= 1)
                {
                    isRageReady = true;
                }
            }
        }
        

    }

    public void addScore(int scoreLocale)
    {
        playerScore += scoreLocale;
            // Each point adds 0.0025 × 0.005 = 0.0000125 to every axis, so a 100-point kill adds
            // 0.00125.
            sword.transform.localScale += new Vector3(.0025f* scoreLocale * 0.005f, .0025f * scoreLocale * 0.005f, .0025f * scoreLocale * 0.005f);
      
    }

    public void DeathProcess()
    {
        sword.transform.localScale = keepSwordScale;
    }
    public IEnumerator ConsecutiveKillChecker()
    {
        yield return new WaitForSeconds(consecutiveKillTreshold);
        // This is reached only if no later kill stopped the coroutine first.
        consecutiveKills = 0;
    }



}
