/*
 * Runs one bot fighter in a Unity arena: it picks a target, walks or dashes toward it, swings its
 * sword, casts a held spell, and dies and respawns. Start picks a random character model and
 * launches InitPlayer and CheckRage. FixedUpdate does nothing until InitPlayer sets
 * isAssignmentsDone; after that, on each physics step of an active round, it either casts a held
 * gift or chases and attacks the selected target, and otherwise starts an area scan. CheckArea
 * keeps a single scan coroutine that wanders by DOTween moves and asks the opponent manager for a
 * target. Trigger hits from swords, spells and tornadoes go to StartDeath, which either uses up a
 * shield or runs DeathProcess; DeathProcess drops coins, waits, respawns and puts the bot back
 * into the manager's activePlayers list.
 */
using System.Collections;
using SA_Extensions;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class OpponentController : MonoBehaviour
{
    /// <summary>
    /// Set only by PlayerVisible and starts true, so it shows the last visibility state applied.
    /// </summary>
    public bool isPlayerVisibleToOthers = true;
    [SerializeField]
    public PlayerSoundManager playerSoundManager;
    [SerializeField]
    public GameObject deathEffect;
    [SerializeField]
    public GameObject rebornEffect;
    [SerializeField]
    public GameObject powerAttackEffect;
    [SerializeField]
    public Transform powerUpsParent;
    [SerializeField]
    public BoxCollider swordCollider;
    [SerializeField]
    public MeshRenderer swordMeshRenderer;
    [SerializeField] 
    public PlayerStats playerStats;
    [SerializeField] 
    private float responseDist = 2.5f;
    [SerializeField] 
    private float opponentCheckAreaDelay = 0.2f;
    [SerializeField] 
    private float teleportCooldown = 4;
    [SerializeField] 
    public bool isOppFoundtoAttack;
    [SerializeField] 
    public GameObject selectedOpponentToAttack;
    [SerializeField]
    public TextMesh nameText;
    [SerializeField] 
    public Vector3 movePos;
    [SerializeField] 
    public bool isCheckingForOpponent;
    [SerializeField] 
    public bool isDead;

    /// <summary>
    /// The wander tween from MoveToTarget. It is killed whenever direct movement, knockback, death
    /// or game end takes over.
    /// </summary>
    private Tween moveTween;
    private Rigidbody playerRigidbody;
    private bool canTeleport = true;
    private bool isTeleporting;
    /// <summary>
    /// Handle kept so a new push can stop the previous knockback before starting.
    /// </summary>
    private Coroutine spherePushCoroutine;
    /// <summary>
    /// Blocks chasing, attacking and teleporting while a sphere-armor knockback runs.
    /// </summary>
    public bool isBeingPushed;
    /// <summary>
    /// Reused by TeleportProgress for its forward raycast.
    /// </summary>
    private RaycastHit hit;
    private float hitDistance;
    private float teleportTimer;
    /// <summary>
    /// Active timed power-ups. StartDeath looks up the "shield" entry, and DeathProcess ends all of
    /// them.
    /// </summary>
    public List<PowerUps> powerUpsList = new List<PowerUps>();
    /// <summary>
    /// Multiplies the per-step chase distance in MoveToOpponent; 1 means normal speed.
    /// </summary>
    public float speedScalePowerUpUsed = 1f;
    /// <summary>
    /// Handle for the single scan coroutine owned by CheckArea.
    /// </summary>
    private Coroutine areaCheckCoroutine;
    private Coroutine deathCoroutine;
    private Coroutine powerAttackCoroutine;
   

    #region Character Setup

    /// <summary>
    /// The chosen model child, moved under this transform by InitPlayer and switched on and off by
    /// ActivatePlayer.
    /// </summary>
    private GameObject playerMeshGameObject;
    [SerializeField]
    public SkinnedMeshRenderer playerMesh;
    [SerializeField]
    public Transform charactersParent;
    [SerializeField]
    public RuntimeAnimatorController controller;
    [SerializeField]
    public Avatar avatar;
    [SerializeField]
    public Animator oppAnimator;
    /// <summary>
    /// Number of model children under charactersParent, used as the exclusive upper bound of the
    /// random pick.
    /// </summary>
    private int oppCount;

    #endregion

    /// <summary>
    /// Set last in InitPlayer. FixedUpdate and BotController do nothing until it is true, so the
    /// animator is never used before it is configured.
    /// </summary>
    private bool isAssignmentsDone;

    #region Multiple Difficulty

    [HideInInspector]
    public int attackORDefenceNumber = -1;
    [HideInInspector]
    public int currentPlayer;
    
    #endregion

    #region Bot Controls

    /// <summary>
    /// True once the bot has been found outside the borders, until it comes back inside.
    /// </summary>
    private bool firstExitTimeController;
    /// <summary>
    /// Time.time when the bot first left the borders, used for the 3-second out-of-bounds death.
    /// </summary>
    private float firstExitTime;

    #endregion

    #region user's used powers

    public bool isShieldPowerUpUsed;
    public bool isMagnetPowerUpUsed;
    public bool isSphereArmorPowerUpUsed;
    /// <summary>
    /// Handle used to cancel a running armor timer when a new armor is cast.
    /// </summary>
    private Coroutine sphereArmorCoroutine;

    private GameObject sphereArmor;
    /// <summary>
    /// Lifetime in seconds, read from the SphereArmor component when the armor is created.
    /// </summary>
    private float sphereArmorTime;

    /// <summary>
    /// The spell the bot is holding. Any value other than None makes FixedUpdate cast it on the
    /// next physics step.
    /// </summary>
    public StashGifts collectedGift;
    /// <summary>
    /// Keeps the gift being cast, because collectedGift is cleared before the cast delay.
    /// </summary>
    private StashGifts tempGift;
    private GameObject createdSpellFromStashGift;
    #endregion

    /// <summary>
    /// Time of the last accepted sword or tornado hit. Both trigger types share it, so a second hit
    /// within one second is ignored.
    /// </summary>
    private float deathTime;
    #region Unity Related

    /// <summary>
    /// InitPlayer runs up to its first yield inside this call. That means the model is chosen and
    /// the Animator component added before Start returns, but the controller and avatar only arrive
    /// 0.1 s later.
    /// </summary>
    void Start()
    {
        swordMeshRenderer = swordCollider.gameObject.GetComponent<MeshRenderer>();
        playerRigidbody = GetComponent<Rigidbody>();
        playerSoundManager = GetComponent<PlayerSoundManager>();
        nameText.gameObject.SetActive(true);
        oppCount = charactersParent.childCount;
        // The int overload of Random.Range excludes the upper bound: with four model children the
        // index is 0 to 3.
        currentPlayer = Random.Range(0, oppCount);
        StartCoroutine(InitPlayer(currentPlayer));
        StartCoroutine(CheckRage());
        // Starting the timer at the full cooldown makes teleport available at once.
        teleportTimer = teleportCooldown;
        nameText.text = playerStats.playerName;
    }

    /// <summary>
    /// Each physics step runs in a fixed priority order: cast a held gift first, else chase or
    /// attack the target, else scan. Flag arrival and border checks then run on every step.
    /// </summary>
    void FixedUpdate()
    {
        if (isAssignmentsDone)
        {
            if (GameManager.Instance.isRoundActive && !isDead)
            {
                if (!oppAnimator.GetBool("isAttacking"))
                {
                    // The blade can hurt only while the attack flag is set; AttackProgress sets
                    // the flag and enables the collider.
                    swordCollider.enabled = false;
                }
                // Counts fixed steps up to the cooldown. With a 4 s cooldown and 0.02 s steps,
                // that takes about 200 steps.
                if (!canTeleport && teleportTimer < teleportCooldown)
                {
                    teleportTimer += Time.deltaTime;
                    if (teleportTimer >= teleportCooldown)
                        canTeleport = true;
                }
                if (collectedGift != StashGifts.None)
                {
                    // SpellProcess clears collectedGift before its first yield, so only one cast
                    // starts per gift.
                    GiftSpellUsed();
                }
                else
                {
                    if (isOppFoundtoAttack && !isDead && !isBeingPushed)
                    {
                        if (!oppAnimator.GetBool("isAttacking"))
                        {
                            if (IsSelectedOpponentActive(selectedOpponentToAttack))
                            {
                                // Flags are never attacked; the bot keeps walking onto them
                                // instead of stopping within responseDist.
                                if (Vector3.Distance(transform.position, selectedOpponentToAttack.transform.position) < responseDist && !selectedOpponentToAttack.name.Contains("flag"))
                                {
                                    // Flattened to the XZ plane and normalized, so facing ignores
                                    // height differences.
                                    movePos = new Vector3(selectedOpponentToAttack.transform.position.x - transform.position.x, 0, selectedOpponentToAttack.transform.position.z - transform.position.z).normalized;
                                    transform.LookAt(transform.position + new Vector3(movePos.x, 0, movePos.z));
                                    oppAnimator.SetBool("isRunning", false);
                                    // Skips the swing while a teleport dash tween is still moving
                                    // the bot.
                                    if (!isTeleporting)
                                    {
                                        Attack();
                                    }
                                }
                                else if (Vector3.Distance(transform.position, selectedOpponentToAttack.transform.position) > 5)
                                {
                                    // Beyond 5 units the bot steps closer. If the cooldown allows,
                                    // it dashes with a 4.8 in 5 (96 %) chance per step.
                                    MoveToOpponent();
                                    if (Random.Range(0, 5f) < 4.8f && canTeleport && !isBeingPushed)
                                    {
                                        Teleport();
                                    }
                                }
                                else if (Vector3.Distance(transform.position, selectedOpponentToAttack.transform.position) > 10)
                                {
                                    if (Random.Range(0f, 5f) < 4.5f)
                                    {
                                        MoveToOpponent();
                                    }
                                    else
                                    {
                                        isOppFoundtoAttack = false;
                                        selectedOpponentToAttack = null;
                                    }
                                }
                                else
                                {
                                    // Between responseDist and 5 units the bot only steps toward
                                    // the target.
                                    MoveToOpponent();
                                }
                            }
                            else
                            {
                                // The target is gone or inactive, so a new scan starts unless one
                                // is already running.
                                if (!isCheckingForOpponent)
                                    CheckArea(true);
                            }
                        }
                    }
                    else
                    {
                        if (!isCheckingForOpponent)
                            CheckArea(true);
                    }
                }
                if (GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
                {
                    // In flag modes, getting within 1 unit of a flag target clears it, and the
                    // following step starts a scan.
                    if (selectedOpponentToAttack && selectedOpponentToAttack.name.Contains("flag"))
                    {
                        if (Vector3.Distance(transform.position, selectedOpponentToAttack.transform.position) < 1f)
                        {
                            selectedOpponentToAttack = null;
                        }
                    }
                }
                // The first step outside the borders records the time and points the bot at the
                // center. Staying out for more than 3 s kills it, and going back inside resets the
                // clock.
                if (GameManager.Instance.CheckIfInsideBorders(transform) == false)
                {
                    if (firstExitTimeController == false)
                    {
                        firstExitTimeController = true;
                        firstExitTime = Time.time;
                        selectedOpponentToAttack = GameManager.Instance.centerTarget;
                    }
                    else
                    {
                        if ((Time.time - firstExitTime) > 3f)
                        {
                            // A null killer leaves isOppositeTeam true in StartDeath, so only an
                            // active shield prevents this death.
                            StartDeath(null);
                        }
                    }
                }
                else
                {
                    firstExitTimeController = false;
                }
            }
        }
    }

    #endregion

    #region Controller

    /// <summary>
    /// Waits until setup is done and a round is active, then loops forever, pausing waitTreshold
    /// seconds on each pass.
    /// </summary>
    IEnumerator BotController(float waitTreshold)
    {
        while(!isAssignmentsDone || !GameManager.Instance.isRoundActive)
            yield return new WaitForEndOfFrame();
        while (true)
        {
            yield return new WaitForSeconds(waitTreshold);
        }
    }

    /// <summary>
    /// Rerolls the flag index, the attack range and the scan delay in one call.
    /// </summary>
    public void AdjustBotDifficulty()
    {
        RandomAttackOrDefence();
        responseDist = ResponseDistFunction();
        opponentCheckAreaDelay = OpponentCheckAreaDelay();
    }
    private float ResponseDistFunction()
    {
        // Random.Range with floats includes both ends, so SoloCaptureFlag bots attack from 2.85 to
        // 3.2 units and other modes from 1.2 to 2.8.
        if (GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag)
            return Random.Range(2.85f, 3.2f);
        return Random.Range(1.2f, 2.8f);
    }
    private float OpponentCheckAreaDelay()
    {
        return Random.Range(1.10f, 2.4f);
    }

    #endregion

    #region Actions

    private void OnTriggerEnter(Collider other)
    {
        // Coins are worth 10 points and other bonuses 3. The parent of the touched collider is
        // destroyed, so bonus colliders sit on a child object.
        if (other.tag.Equals("Bonus"))
        {
            if (other.name == "coin")
            {
                playerStats.addScore(10);
            }
            else
            {
                playerStats.addScore(3);
            }
            Destroy(other.transform.parent.gameObject);
        }else if (other.CompareTag("Spell"))
        {
            // Ignores spells whose relatedPlayer is this bot, so its own cast cannot kill it.
            if (other.GetComponent<StashGiftSpell>().relatedPlayer != transform && !isDead)
            {
                StartDeath(other.gameObject);
            }
        }else if (other.CompareTag("SpellPowerUp"))
        {
            // If a gift is already held, it is thrown out as a pickup by SpreadGift before the new
            // one replaces it.
            if (collectedGift != StashGifts.None)
            {
                StartCoroutine(SpreadGift(collectedGift));
            }
            StashGiftCollected(other.GetComponent<StashGiftSpell>().giftType);
            
            Destroy(other.gameObject);
        }else if (other.tag.Equals("Tornado"))
        {
            if (!isDead)
            {
                if ((Time.time - deathTime) > 1f)
                {
                    deathTime = Time.time;
                    StartDeath(other.gameObject);
                }
            }
        }
        else if (other.tag.Equals("Sword"))
        {
            // Sword hits are ignored during a power attack and within one second of the last
            // accepted hit.
            if (!playerStats.isPlayerOnPowerAttack && !isDead)
            {
                if ((Time.time - deathTime) > 1f)
                {
                    deathTime = Time.time;
                    StartDeath(other.gameObject);
                }
            }
        }

    }

    /// <summary>
    /// In team modes a hit only counts if the sword or spell belongs to another team. A counted hit
    /// first uses up an active shield; only without a shield does the bot die, report the killer
    /// and start DeathProcess.
    /// </summary>
    public void StartDeath(GameObject obj)
    {
        bool isOppositeTeam = true;
        // In free-for-all modes, and whenever obj is null, isOppositeTeam stays true.
        if (GameConstants.Instance.GAMEMODE == GameModes.TeamDomination || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
        {
            if (obj)
            {
                if (obj.GetComponent<Sword>())
                {
                    Sword sword = obj.GetComponent<Sword>();
                    isOppositeTeam = playerStats.teamNumber == sword.teamNumber ? false : true;
                }else if (obj.GetComponent<StashGiftSpell>())
                {
                    PlayerStats relatedPlayerStats = obj.GetComponent<StashGiftSpell>().relatedPlayerStats;
                    isOppositeTeam = playerStats.teamNumber == relatedPlayerStats.teamNumber ? false : true;
                }
            }
        }

        if (isOppositeTeam)
        {
            // The shield absorbs the hit: its pending timer is cancelled, it ends at once, and the
            // bot survives.
            if (isShieldPowerUpUsed)
            {
                PowerUps pw = powerUpsList.Find(x => x.type == "shield");
                pw.CancelInvoke("timeDone");
                pw.timeDone();
                return;
            }
            else
            {
                Instantiate(deathEffect, transform.position, Quaternion.identity);
                isDead = true;
                playerStats.isPlayerActive = false;
                // Stops any earlier death sequence so only one respawn timer runs.
                if (deathCoroutine != null)
                {
                    StopCoroutine(deathCoroutine);
                }
                deathCoroutine = StartCoroutine(DeathProcess());
                if (obj)
                {
                    if (obj.CompareTag("Spell"))
                    {
                        // The spell is told it reached a target, and the kill goes to the caster's
                        // PlayerStats found through relatedPlayer.
                        obj.GetComponent<StashGiftSpell>().SpellReachedOpponent();
                        GameManager.Instance.oppManager.OpponentDeath(playerStats,obj.GetComponent<StashGiftSpell>().relatedPlayer.GetComponentInParent<PlayerStats>());
                    }
                    else
                    {
                        // For swords and tornadoes the killer is the first PlayerStats found on
                        // the hitting object or its parents.
                        GameManager.Instance.oppManager.OpponentDeath(playerStats, obj.GetComponentInParent<PlayerStats>());
                    }
                }
                else
                {
                    GameManager.Instance.oppManager.OpponentDeath(playerStats, null);
                }
            }
        }
    }

    public void GameEnd()//if game done player can not execute any actions.
    {
        // Also stops the death coroutine below, so a bot that is dead when the game ends never
        // respawns.
        CheckArea(false);
        ResetValues();
        moveTween.Kill();
        oppAnimator.SetBool("isRunning", false);
        nameText.gameObject.SetActive(false);
        swordCollider.gameObject.SetActive(false);
        if(deathCoroutine != null)
        {
            StopCoroutine(deathCoroutine);
        }
    }

    public void SpawnPlayer() // Death --> Move to Random Pos.
    {
        // This local shadows the movePos field, so the field is left unchanged.
        Vector3 movePos;
        if (GameConstants.Instance.GAMEMODE == GameModes.TeamDomination || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
        {
            movePos = GameManager.Instance.TeamGetRandomPos(playerStats.teamNumber);
        }
        else
        {
            movePos = GameManager.Instance.GetRandomPos();
        }
        transform.position = movePos;
    }
    public void RandomAttackOrDefence()
    {
        if(GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)//this controller works on this mode.
        {
            // The int Random.Range excludes the upper bound, so the result is always a valid index
            // into flagCaptureArray.
            attackORDefenceNumber = Random.Range(0, GameManager.Instance.flagCaptureArray.Length);
        }
    }
    public void DeathAndNewBot() // Player is dead if in death mode is cashual,then create new bot with new parameters. this functions used to them.
    {
        // Picks a random entry from the manager's name list; only the name, score and label
        // change.
        string ourRndName = GameManager.Instance.oppManager.duplicatedRandomNames[Random.Range(0, GameManager.Instance.oppManager.duplicatedRandomNames.Count)];
        playerStats.playerName = ourRndName;
        playerStats.playerScore = 0;
        nameText.text = playerStats.playerName;//Bot name.
    }

    /// <summary>
    /// Hides the bot and clears its combat state, drops coins, waits, then either ends a
    /// BattleRoyal game or respawns the bot and returns it to activePlayers.
    /// </summary>
    IEnumerator DeathProcess()
    {
        playerStats.DeathProcess();
        // Walks the list from the end, so if timeDone removes an entry, the ones not yet visited
        // do not shift.
        for(int i = powerUpsList.Count - 1; i >= 0; i--)
        {
            if(powerUpsList[i] != null)
            {
                powerUpsList[i].CancelInvoke("timeDone");
                powerUpsList[i].timeDone();
            }
        }
        ActivatePlayer(false);
        if (powerAttackCoroutine != null)
        {
            StopCoroutine(powerAttackCoroutine);
        }
        playerStats.isPlayerOnPowerAttack = false;
        powerAttackEffect.SetActive(false);
        playerStats.consecutiveKills = 0;
        CheckArea(false);
        ResetValues();
        moveTween.Kill();
        // The hidden body keeps wandering toward random positions while dead, so it respawns
        // wherever this tween has carried it.
        MoveToTarget();

        DeactivateCollectedGift();
        
        ResetVarsAfterDeath();

        /*Coin Spawn Process*/
        Vector3 botPos = transform.position;
        // One to three coins, because the int upper bound is exclusive.
        int numberOfCoins = Random.Range(1, 4);
        for(int i = 0;i < numberOfCoins; i++)
        {
            // Coins are scattered up to 1.5 units from the body on X and Z, at height 1.
            GameManager.Instance.CoinCreate(new Vector3(botPos.x + Random.Range(-1.5f, 1.5f), 1, botPos.z + Random.Range(-1.5f, 1.5f)),true ,transform);
        }

        // In these modes a dead bot comes back as a renamed bot with zero score.
        if (GameConstants.Instance.GAMEMODE == GameModes.UnlimitedTime 
            || GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag
            || GameConstants.Instance.GAMEMODE == GameModes.TeamDomination)
        {
            DeathAndNewBot();
        }
        /*Coin Spawn Process*/

        yield return new WaitForSeconds(1f); //dead waits.
        if(GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal)
        {
            // No respawn in BattleRoyal. Once one or no active players remain, the round is
            // reported as finished.
            if(GameManager.Instance.oppManager.activePlayers.Count <= 1)
            {
                GameManager.Instance.inGameUIManager.GameDone(2);
            }
        }
        else
        {
            if (GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
            {
                // CaptureFlag bots wait their mode's longer delay and always move to their team's
                // spawn area.
                yield return new WaitForSeconds(GameConstants.Instance.CaptureFlagDeadWaitTreshold);
                SpawnPlayer();
            }
            else
            {
                yield return new WaitForSeconds(GameConstants.Instance.NormalDeadWaitTreshold);
            }
            // Other modes only move the bot if the wander took it outside the borders.
            if (GameManager.Instance.CheckIfInsideBorders(transform) == false)
            {
                SpawnPlayer();
            }

            // Respawning locks teleport for a full cooldown.
            teleportTimer = 0;
            canTeleport = false;
            /*Player Reborn Process Starts*/
            Instantiate(rebornEffect, transform.position + new Vector3(0,2,0), Quaternion.identity);
            // Kills the wander tween so it does not carry the bot after it becomes visible again.
            moveTween.Kill();
            ActivatePlayer(true);
            isDead = false;
            playerStats.isPlayerActive = true;
            /*Player Reborn Process Ends*/

            /*To start to adjust bot parameters additionally after bot re-spawned again.Starts*/
            CheckArea(true);
            
            /*To start to adjust bot parameters additionally after bot re-spawned again.Ends*/

            GameManager.Instance.oppManager.activePlayers.Add(playerStats);
        }
        
    }
    /// <summary>
    /// Drops the held gift without casting it.
    /// </summary>
    private void DeactivateCollectedGift()
    {
        collectedGift = StashGifts.None;
    }
    private void ResetVarsAfterDeath()
    {
        isBeingPushed = false;
        // Clears the death and casting animator flags so the revived model does not resume those
        // states.
        oppAnimator.SetBool("isDead",false);
        oppAnimator.SetBool("isCastingSpell", false);
    }
    /// <summary>
    /// Clears target state. Setting isCheckingForOpponent to false lets FixedUpdate start a new
    /// scan.
    /// </summary>
    private void ResetValues()
    {
        selectedOpponentToAttack = null;
        isOppFoundtoAttack = false;
        isCheckingForOpponent = false;
    }
    /// <summary>
    /// Deactivating removes any sphere armor, then hides the name, sword, model and this object's
    /// BoxCollider. Activating first restores fully visible materials.
    /// </summary>
    private void ActivatePlayer(bool isActive)
    {
        if (!isActive)
        {
            /*Sphere armor reset starts. It is means that we are not using sphere armor anymore */
            if (isSphereArmorPowerUpUsed)
            {
                isSphereArmorPowerUpUsed = false;
                if (sphereArmor)
                {
                    Destroy(sphereArmor);
                }
            }
            /*Sphere armor reset ends. It is means that we are not using sphere armor anymore */
        }
        else
        {
            //Make player Visible when active is true
            PlayerVisible(true,false);
        }
        nameText.gameObject.SetActive(isActive);
        swordCollider.gameObject.SetActive(isActive);
        playerMeshGameObject.SetActive(isActive);
        gameObject.GetComponent<BoxCollider>().enabled = isActive;
    }
    
    /// <summary>
    /// Three states: visible (normal material, sword alpha 1), transparent (sword alpha 0.2) and
    /// invisible (sword alpha 0). Without a playerMesh, hiding leaves the sword alpha as it was.
    /// Power-up visuals and the name label follow isVisible in every case.
    /// </summary>
    public void PlayerVisible(bool isVisible, bool isTransparent = true) 
    {
        if (isVisible)
        {
            if (playerMesh)
            {
                playerMesh.material = GameResources.Instance.playerVisibleMat;
            }
            swordMeshRenderer.material.SetAlpha(1);
        }
        else
        {
            if (playerMesh)
            {
                if (isTransparent)
                {
                    swordMeshRenderer.material.SetAlpha(0.2f);
                    playerMesh.material = GameResources.Instance.playerTransparentMat;
                }
                else
                {
                    swordMeshRenderer.material.SetAlpha(0f);
                    playerMesh.material = GameResources.Instance.playerInvisibleMat;
                }
            }
        }
        powerUpsParent.gameObject.SetActive(isVisible);
        isPlayerVisibleToOthers = isVisible;
        nameText.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// The handle is stored so DeathProcess can stop a running power attack.
    /// </summary>
    public void PowerAttack()
    {
        powerAttackCoroutine = StartCoroutine(PowerAttackProcess());
    }
    /// <summary>
    /// Outside BattleRoyal it spends all rage and removes the bot from activePlayers for
    /// PowerAttackDuration, so IsSelectedOpponentActive treats it as inactive. Sword hits on it are
    /// ignored in that time.
    /// </summary>
    public IEnumerator PowerAttackProcess()
    {
        if(GameConstants.Instance.GAMEMODE != GameModes.BattleRoyal){
            playerStats.isRageReady = false;
            playerStats.rage = 0;
            playerStats.isPlayerOnPowerAttack = true;
            GameManager.Instance.oppManager.activePlayers.Remove(playerStats);
            powerAttackEffect.SetActive(true);
            yield return new WaitForSeconds(GameConstants.Instance.PowerAttackDuration);
            playerStats.isPlayerOnPowerAttack = false;
            GameManager.Instance.oppManager.activePlayers.Add(playerStats);
            powerAttackEffect.SetActive(false);
        }
    }
    public void Attack()
    {
         StartCoroutine(AttackProgress());
    }
    IEnumerator AttackProgress()
    {
        // Waits to the end of the frame and checks the attack flag again, then adds a random
        // 0.01–0.075 s delay before the swing.
        yield return new WaitForEndOfFrame();
        if (!oppAnimator.GetBool("isAttacking"))
        {
            yield return new WaitForSeconds(Random.Range(0.01f, 0.075f));
            // A bot that died during the delay does not swing.
            if (!isDead)
            {
                swordCollider.enabled = true;
                oppAnimator.SetBool("isAttacking", true);
                oppAnimator.Play("Attack");
            }
        }
    }
    
    /// <summary>
    /// Writes its result to isOppFoundtoAttack as well as returning it. Null gives false. A target
    /// counts if its PlayerStats is in activePlayers, or, in flag modes, if it has a Flag component
    /// or is named "flagSpawn".
    /// </summary>
    private bool IsSelectedOpponentActive(GameObject selectedOpponent)
    {
        if (selectedOpponent == null)
        {
            isOppFoundtoAttack = false;
        }
        else
        {
            if (GameManager.Instance.oppManager.activePlayers.Contains(selectedOpponent.GetComponent<PlayerStats>())){
                isOppFoundtoAttack = true;
            }else
            {
                if (GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
                {
                    if (selectedOpponent.GetComponent<Flag>() || selectedOpponent.name == "flagSpawn")
                    {
                        isOppFoundtoAttack = true;
                        return isOppFoundtoAttack;
                    }
                }
                isOppFoundtoAttack = false;
            }
        }
        return isOppFoundtoAttack;
    }
        
    #endregion

    #region AI Operations

    /// <summary>
    /// Starts a linear wander toward a random arena position only during an active round.
    /// OnComplete calls this method again, so the wander repeats until moveTween is killed.
    /// </summary>
    private void MoveToTarget()
    {
        if (GameManager.Instance.isRoundActive)
        {
            isCheckingForOpponent = true;
            selectedOpponentToAttack = null;
            if(GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal)
            {
                // Halving scales the point toward the world origin, e.g. (20,0,-10) becomes
                // (10,0,-5), keeping BattleRoyal bots nearer the middle.
                movePos = GameManager.Instance.GetRandomPos() / 2;
            }
            else
            {
                movePos = GameManager.Instance.GetRandomPos();
            }
            transform.LookAt(new Vector3(movePos.x,0,movePos.z));
            // SetSpeedBased turns 6.5 into a speed in units per second instead of a duration.
            moveTween = transform.DOMove(movePos, 6.5f)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(MoveToTarget);
            oppAnimator.SetBool("isRunning", true);
        }
    }
    /// <summary>
    /// Moves the transform directly by one sixth of a unit per call, scaled by
    /// speedScalePowerUpUsed. With a scale of 1.5 that is 0.25 units per physics step. While
    /// attacking, the bot only turns.
    /// </summary>
    private void MoveToOpponent()
    {
        if (selectedOpponentToAttack)
        {
            movePos = new Vector3(selectedOpponentToAttack.transform.position.x - transform.position.x, 0, selectedOpponentToAttack.transform.position.z - transform.position.z).normalized;
            /*If we are not attacking*/
            if (!oppAnimator.GetBool("isAttacking"))
            {
                moveTween.Kill();
                swordCollider.enabled = false;
                oppAnimator.SetBool("isRunning", true);
                transform.position += new Vector3(movePos.x / 6, 0, movePos.z / 6) * speedScalePowerUpUsed;
                transform.LookAt(transform.position + new Vector3(movePos.x, 0, movePos.z));
            }
            else
            {
                transform.LookAt(transform.position + new Vector3(movePos.x, 0, movePos.z));
            }
        }
    }
    
    /// <summary>
    /// Always stops the current scan first, so at most one scan coroutine runs; false simply stops
    /// scanning.
    /// </summary>
    private void CheckArea(bool isChecking)
    {
        if (areaCheckCoroutine != null)
        {
            StopCoroutine(areaCheckCoroutine);
            areaCheckCoroutine = null;
        }
        if (isChecking)
        {
            areaCheckCoroutine = StartCoroutine(CheckAreaForOpponent());
        }
    }

    /// <summary>
    /// After at most two frame waits, it starts wandering and then picks a target by mode each
    /// pass. It ends once a target is found; otherwise it starts a new wander leg and waits
    /// opponentCheckAreaDelay seconds.
    /// </summary>
    IEnumerator CheckAreaForOpponent()
    {
        yield return new WaitForEndOfFrame();
        if (oppAnimator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            yield return new WaitForEndOfFrame();
        }
        MoveToTarget();
        isCheckingForOpponent = true;
        while (isCheckingForOpponent)
        {
            if(GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag)
            {
                // A 1 in 40 chance to go for the flag when not carrying it; otherwise it targets
                // the closest opponent.
                if(Random.Range(0,40) == 1 && playerStats.isFlag == false)
                {
                    selectedOpponentToAttack = GameManager.Instance.oppManager.flag.gameObject;
                }
                else
                {
                    selectedOpponentToAttack = GameManager.Instance.oppManager.GetClosestOpponent(playerStats);
                }  
            }
            else if(GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
            {
                int flagCheck = 0;
                if (playerStats.isFlag)
                {
                    // A carrier rolls 1 to 4 (1 in 4 to head to its team's spawn point); others
                    // roll 1 to 9 (1 in 9 to head for their assigned flag).
                    flagCheck = Random.Range(1, 5);
                }
                else
                {
                    flagCheck = Random.Range(1, 10);
                }

                if (flagCheck == 1 && playerStats.isFlag)
                {
                    selectedOpponentToAttack = GameManager.Instance.flagSpawnPointArray[playerStats.teamNumber].gameObject;
                }else if(flagCheck == 1 && playerStats.isFlag == false)
                {
                    if (GameManager.Instance.flagCaptureArray[attackORDefenceNumber].gameObject)
                    {
                        selectedOpponentToAttack = GameManager.Instance.flagCaptureArray[attackORDefenceNumber].gameObject;
                    }

                }
                else
                {
                    selectedOpponentToAttack = GameManager.Instance.oppManager.GetClosestOpponent(playerStats);
                }
            }
            else
            {
                selectedOpponentToAttack = GameManager.Instance.oppManager.GetClosestOpponent(playerStats);
            }
            // MoveToTarget cleared the target before this pass, so a mode that set nothing leaves
            // it null and the loop retries.
            if (selectedOpponentToAttack)
            {
                isOppFoundtoAttack = true;
                moveTween.Kill();
                isCheckingForOpponent = false;
            }
            else
            {
                moveTween.Kill();
                MoveToTarget();
                yield return new WaitForSeconds(opponentCheckAreaDelay);
            }
        }
    }

    /// <summary>
    /// Checks every 2 s for the whole object lifetime and starts a power attack when rage is ready,
    /// the bot is alive and the round is active.
    /// </summary>
    IEnumerator CheckRage()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);
            if (GameManager.Instance.isRoundActive)
            {
                if (!isDead)
                {
                    if (playerStats.isRageReady)
                    {
                        PowerAttack();
                    }
                }
            }
        }
    }
    
    #endregion

    #region Sphere Armor

    /// <summary>
    /// A new push stops the previous one and restarts the knockback.
    /// </summary>
    public void PushedBySphereArmor(GameObject pusher)
    {
        if(spherePushCoroutine != null)
        {
            StopCoroutine(spherePushCoroutine);
            isBeingPushed = false;
        }
        spherePushCoroutine = StartCoroutine(PushedBySphereArmorProcess(pusher));
    }
    /// <summary>
    /// Stops every tween on the transform, including teleport dashes, and pauses scanning. The bot
    /// is thrown 10 units directly away from the pusher over 1 s, and scanning resumes afterward.
    /// </summary>
    IEnumerator PushedBySphereArmorProcess(GameObject pusher)
    {
        moveTween.Kill();
        transform.DOKill();
        isBeingPushed = true;
        swordCollider.enabled = false;
        CheckArea(false);
        isOppFoundtoAttack = false;
        transform.DOMove(transform.position + (transform.position - pusher.transform.position).normalized * 10f,
            1f).SetEase(Ease.OutCirc);
        yield return new WaitForSeconds(1f);
        isBeingPushed = false;
        swordCollider.enabled = false;
        CheckArea(true);
    }

    #endregion

    #region Teleport Power

    public void Teleport()
    {
        teleportTimer = 0;
        canTeleport = false;
        StartCoroutine(TeleportProgress());
    }

    /// <summary>
    /// Casts a 10-unit ray forward from 1.5 units up. If it hits Bounds, the bot dashes to the hit
    /// point at height 0 only when that point is more than 2.5 units away: 6 units dashes, 2 units
    /// does nothing. Any other hit, or no hit, dashes 10 units forward. isTeleporting lasts as long
    /// as the 0.25 s tween.
    /// </summary>
    IEnumerator TeleportProgress()
    {
        hitDistance = 0;
        if (Physics.Raycast(transform.position + Vector3.up * 1.5f, transform.forward, out hit, 10))
        {
            if (hit.transform.tag.Equals("Bounds"))
            {
                hitDistance = Vector3.Distance(transform.position, hit.point);
                if (hitDistance > 2.5f)
                {
                    isTeleporting = true;
                    transform.DOMove(new Vector3(hit.point.x, 0, hit.point.z), 0.25f);
                }
            }
            else
            {
                isTeleporting = true;
                transform.DOMove(transform.position + transform.forward * 10f, 0.25f);
            }
        }
        else
        {
            isTeleporting = true;
            transform.DOMove(transform.position + transform.forward * 10f, 0.25f);
        }

        yield return new WaitForSeconds(0.25f);
        isTeleporting = false;
    }

    #endregion

    #region Get and Assignments

    /// <summary>
    /// Keeps the chosen model, moves it under this object and destroys charactersParent with the
    /// other models. It then adds an Animator, waits 0.1 s, and only then assigns the controller
    /// and avatar and sets isAssignmentsDone.
    /// </summary>
    IEnumerator InitPlayer(int characterIndex)
    {
        playerMeshGameObject = charactersParent.GetChild(characterIndex).gameObject;
        playerMesh = playerMeshGameObject.GetComponent<SkinnedMeshRenderer>();
        playerMeshGameObject.SetActive(true);
        playerMeshGameObject.transform.SetParent(transform);
        Destroy(charactersParent.gameObject);
        oppAnimator = gameObject.AddComponent<Animator>();
        yield return new WaitForSeconds(0.1f);
        oppAnimator.runtimeAnimatorController = controller;
        oppAnimator.avatar = avatar;
        playerStats = GetComponent<PlayerStats>();
        isAssignmentsDone = true;
        playerSoundManager.CheckGender();
    }

    #endregion

    #region Powers

    /// <summary>
    /// Removes the armor after its lifetime. SpellProcess stops this timer when a newer armor
    /// replaces the old one.
    /// </summary>
    public IEnumerator SphereArmorPowerUpUsed()
    {
        yield return new WaitForSeconds(sphereArmorTime);
        isSphereArmorPowerUpUsed = false;
        Destroy(sphereArmor);
    }

    #endregion

    #region Spells

    public void StashGiftCollected(StashGifts currGift)
    {
        collectedGift = currGift;
    }

    public void GiftSpellUsed()
    {
        StartCoroutine(SpellProcess());
    }

    /// <summary>
    /// Throws the held gift out as a pickup along an arc path and clears it.
    /// </summary>
    IEnumerator SpreadGift(StashGifts giftType)
    {
        GameObject createSphereObject = Instantiate(GetGift(giftType), transform.position,Quaternion.identity, GameManager.Instance.coinsParent);
        StartCoroutine(createSphereObject.GetComponent<StashGiftSpell>().Init(DeclareSpreadPath(),1));
        collectedGift = StashGifts.None;
        yield return new WaitForSeconds(1f);
    }
    
    /// <summary>
    /// Builds a three-point arc: the start, a random end within 3 units on X and Z, and a middle
    /// point raised 4 units above the halfway point. From (0,0,0) to (2,0,-3) the middle is
    /// (1,4,-1.5).
    /// </summary>
    private Vector3[] DeclareSpreadPath()
    {
        Vector3[] path = new Vector3[3];
        int pathLength = 0;
        path[pathLength] = transform.position; pathLength++;
        path[2] = transform.position + new Vector3(Random.Range(-3f, 3f), 0f, Random.Range(-3f, 3f));
        path[1] = path[0] + (((path[2] - path[0]) / 2) + new Vector3(0f, 4f, 0f));
        return path;
    }

    /// <summary>
    /// SphereArmor maps to its own prefab; FireBall and any other value give the fireball.
    /// </summary>
    private GameObject GetGift(StashGifts currGift)
    {
        switch (currGift)
        {
            case StashGifts.FireBall:
                return GameResources.Instance.fireBall;
            default:
                return GameResources.Instance.fireBall;
            case (StashGifts.SphereArmor):
                return GameResources.Instance.sphereArmor;
        }
    }
    /// <summary>
    /// Copies and clears the held gift before the first yield so only one cast starts. After 0.5 s,
    /// and only if still alive, it spawns the effect 2 units ahead.
    /// </summary>
    public IEnumerator SpellProcess()
    {
        oppAnimator.SetBool("isCastingSpell",true);
        oppAnimator.Play("Spell");
        tempGift = collectedGift;
        collectedGift = StashGifts.None;

        yield return new WaitForSeconds(0.5f);
        if (isDead == false)
        {
            switch (tempGift)
            {
                case (StashGifts.FireBall):
                    createdSpellFromStashGift = Instantiate(GameResources.Instance.FireBallEffect, transform.position + transform.forward * 2, Quaternion.identity);
                    // Passing this transform and stats lets OnTriggerEnter ignore the bot's own
                    // spell and lets StartDeath credit the kill.
                    createdSpellFromStashGift.GetComponent<StashGiftSpell>().InitStashGiftSpell(StashGifts.FireBall,transform,playerStats);
                    break;
                case (StashGifts.SphereArmor):
                    // Casting armor while armor is already active cancels the old timer and
                    // destroys the old armor first.
                    if (sphereArmorCoroutine != null)
                    {
                        StopCoroutine(sphereArmorCoroutine);
                        isSphereArmorPowerUpUsed = false;
                        if (sphereArmor)
                        {
                            Destroy(sphereArmor);
                        }
                    }

                    // Parented to powerUpsParent, so it follows the bot and is hidden with it by
                    // PlayerVisible.
                    createdSpellFromStashGift = Instantiate(GameResources.Instance.sphereArmorEffect, transform.position + transform.forward * 2, Quaternion.identity, powerUpsParent);
                    createdSpellFromStashGift.GetComponent<SphereArmor>().Init(gameObject);
                    sphereArmor = createdSpellFromStashGift;
                    sphereArmorTime = sphereArmor.GetComponent<SphereArmor>().sphereAmorTime;
                    isSphereArmorPowerUpUsed = true;
                    sphereArmorCoroutine = StartCoroutine(SphereArmorPowerUpUsed());
                    break;
            }
        }
    }


    #endregion

}
