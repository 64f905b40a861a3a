/*
 * Drives the locally controlled character: each physics step it reads keyboard or virtual-joystick
 * input, moves and turns the character, and sets animator flags, while trigger events turn sword,
 * tornado and spell contacts into deaths or pickups. Start loads the chosen character mesh in a
 * coroutine, and FixedUpdate skips input, movement and border checks until that coroutine sets
 * isAssignmentsDone. A death goes through StartDeath, which applies team and shield rules, and
 * then DeathProcess, which strips power-ups, waits for the animator's isDead flag to clear, drops
 * coins, and then ends the game or respawns depending on GAMEMODE. The isFarCam flag picks both
 * the active camera and the movement and animation scheme. One stash gift is held at a time in
 * collectedGift and is cast through SpellProcess.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public int playerCurrentRank = 1; // In GAMEMODE.BattleRoyal to display lose pop in order
    public PlayerSoundManager playerSoundManager;
    public PlayerStats playerStats;
    public GameObject deathEffect;

    public GameObject rebornEffect;
    public GameObject powerAttackEffect;
    public Transform powerUpsParent;
    public GameObject playerDeathEffect;
    public float rotationAmount = 5.0f;
    public float verticalInput;
    public float horizontalInput;
    public BoxCollider swordCollider;
    public bool isPlayerVisibleToOthers = true;
    public bool isDead = false;
    /// <summary>
    /// True only while TeleportProgress's 0.25 s tween runs; FixedUpdate blocks walking during that
    /// time.
    /// </summary>
    private bool isTeleporting = false;
    /// <summary>
    /// Kept so a new push can stop a knockback that is still running instead of stacking two
    /// tweens.
    /// </summary>
    private Coroutine spherePushCoroutine;

    /// <summary>
    /// Set for the one-second knockback in PushedBySphereArmorProcess; FixedUpdate skips movement
    /// while it is true, and ResetVarsAfterDeath clears it.
    /// </summary>
    public bool isBeingPushed = false;
    /// <summary>
    /// Shared by the movement raycast in FixedUpdate and the teleport raycast. Physics.Raycast
    /// resets it on a miss, so hit.collider is then null.
    /// </summary>
    private RaycastHit hit;
    private float hitDistance;
    private Rigidbody playerRigidbody;


    /// <summary>
    /// StartDeath searches this list for the "shield" entry, and DeathProcess ends every entry when
    /// the player dies.
    /// </summary>
    public List<PowerUps> powerUpsList = new List<PowerUps>();
    /// <summary>
    /// Scales movement only in the far-camera branch of MovePlayer; the player-camera branch
    /// ignores it.
    /// </summary>
    public float speedScalePowerUpUsed = 1f;

    public GameObject playerParent;

    public SkinnedMeshRenderer playerRenderer;
    private Coroutine deathCoroutine;
    private Coroutine powerAttackCoroutine;
    /// <summary>
    /// Becomes -1 only with the player camera and backward input, so the wall raycast and the
    /// teleport point behind the character.
    /// </summary>
    private float moveDirectionMultiplier = 1;

    public Transform charactersParent;

    // MESH LOAD RELATED FIELDS
    public int currentPlayer;
    /// <summary>
    /// Assigned to the Animator that InitPlayer adds at runtime, together with avatar.
    /// </summary>
    public RuntimeAnimatorController controller;
    public Avatar avatar;
    public Animator playerAnimator;

    private GameObject playerMesh;

    /// <summary>
    /// Set at the end of InitPlayer; until then FixedUpdate does no input, movement or border
    /// handling.
    /// </summary>
    private bool isAssignmentsDone = false;


    // PowerUp & SpellPowerUp Related
    public TextMesh nameText;
    #region POWER_UP_AND_SPELL_POWER_UP

    public bool isShieldPowerUpUsed = false;
    public bool isMagnetPowerUpUsed = false;
    public bool isSphereArmorPowerUpUsed = false;

    private Coroutine sphereArmorCoroutine;
    private GameObject sphereArmor;
    /// <summary>
    /// Copied from the SphereArmor component when the armor is cast, and used as the wait in
    /// SphereArmorPowerUpUsed.
    /// </summary>
    private float sphereArmorTime;


    // Stash Gift Binded
    public StashGifts collectedGift = StashGifts.None;
    /// <summary>
    /// Last object spawned by SpellProcess; for SphereArmor it is also stored in sphereArmor.
    /// </summary>
    private GameObject createdSpellFromStashGift;

    #endregion POWER_UP_AND_SPELL_POWER_UP

    // Out Of Game Play Time
    private bool firstExitTimeController = false;
    /// <summary>
    /// Time.time at which the player left the borders; firstExitTimeController ensures it is
    /// stamped only once per exit.
    /// </summary>
    private float firstExitTime = 0f;

    // Avoid same frame kill
    private float deathTime = 0;

    // CAM RELATED
    public bool isFarCam = true;
    /// <summary>
    /// Always one of cams: index 0 is the far camera and index 1 is the player camera.
    /// </summary>
    public GameObject currentMainCam;
    public GameObject[] cams;
    private GameObject playerCamParent;

    /// <summary>
    /// Touch state reused by RotatePlayerCam on each physics step.
    /// </summary>
    private Vector3 lastTouch;
    private float touchXDif;
    private float touchYDif;
    private Vector3 touchDifference = Vector3.zero;
    private Touch[] touchs;

    /// <summary>
    /// InitPlayer runs synchronously up to its first yield, so the mesh is reparented and the
    /// Animator is added before Start continues, but playerStats and playerRenderer are only
    /// reassigned 0.1 s later.
    /// </summary>
    private void Start() {
        // get player objects
        playerRigidbody = GetComponent<Rigidbody>();
        playerSoundManager = GetComponent<PlayerSoundManager>();

        // Mesh load stuff
        StartCoroutine(InitPlayer(GameManager.Instance.currentCharacter));
        nameText.text = PlayerPrefs.GetString("PlayerName");


        // Team Mode Stuff
        if(GameConstants.Instance.GAMEMODE == GameModes.TeamDomination || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag) {
            // Integer Random.Range excludes the upper bound, so the team is 0 or 1; it is copied
            // to both swords so StartDeath can ignore friendly hits.
            playerStats.teamNumber = Random.Range(0, 2);
            playerStats.tornadoSword.teamNumber = playerStats.sword.teamNumber = playerStats.teamNumber;
            nameText.color = GameManager.Instance.teamColor[playerStats.teamNumber];
        }

        // Runs after the team is chosen, so that TeamGetRandomPos in team modes gets the right
        // team number.
        SpawnPlayer(true);
    }

    /// <summary>
    /// Looks cameras up by name only when fewer than two are assigned. It leaves the far camera as
    /// the main camera, which matches isFarCam's initial true.
    /// </summary>
    private void InitCams() {
        if(cams.Length < 2) {
            cams = new GameObject[2];
            cams[0] = GameObject.Find("FarCamera");
            cams[1] = GameObject.Find("PlayerCam");
        }
        cams[1].SetActive(false);
        playerCamParent = cams[1].transform.parent.gameObject;
        currentMainCam = cams[0];
    }

    private void FixedUpdate() {
        // The sword collider stays on only while the animator reports attacking; it is switched
        // off on every physics step otherwise.
        if(!playerAnimator.GetBool("isAttacking")) {
            swordCollider.enabled = false;
        }
        if(isAssignmentsDone && GameManager.Instance.isRoundActive) {

            // Buttons Binding
            if((Application.isEditor || Application.platform == RuntimePlatform.OSXPlayer)) {
                // The editor and the macOS player read the input axes; every other platform reads
                // the virtual joystick, whose z component means forward.
                verticalInput = Input.GetAxis("Vertical");
                horizontalInput = Input.GetAxis("Horizontal");
            }

            else {
                horizontalInput = VirtualJoystick.Instance.InputDirection.x;
                verticalInput = VirtualJoystick.Instance.InputDirection.z;
            }

            // Cam calculations 
            if(!isFarCam) {
                RotatePlayerCam();
            }

            // Walking is allowed only when no attack, spell cast, knockback, death or teleport is
            // running.
            if(!playerAnimator.GetBool("isAttacking") && !playerAnimator.GetBool("isCastingSpell") && !isBeingPushed && !playerAnimator.GetBool("isDead") && !isTeleporting) {
                if(verticalInput != 0 || horizontalInput != 0) {
                    if(!isFarCam) {
                        // In player-camera mode there is a 0.5 dead zone on forward input: for
                        // example, vertical 0.3 with horizontal 0.8 becomes a pure strafe.
                        if(Mathf.Abs(verticalInput) < 0.5f) {
                            verticalInput = 0;
                        }
                    }

                    if(!isFarCam) {
                        if(verticalInput < 0) {
                            moveDirectionMultiplier = -1f;
                        }
                        else {
                            moveDirectionMultiplier = 1f;
                        }
                    }
                    else {
                        moveDirectionMultiplier = 1f;
                    }

                    if(!isTeleporting) {
                        if(isFarCam) {
                            RotatePlayer();
                        }

                        // Collision checking
                        Physics.Raycast(playerParent.transform.position + Vector3.up * 1.5f, playerParent.transform.forward * moveDirectionMultiplier, out hit, 2);

                        if(hit.collider) {
                            if(hit.collider.tag.Equals("Bounds")) {
                                SetRunning(false);
                            }

                            else {
                                SetRunning(true);
                                MovePlayer();
                            }
                        }

                        else {
                            SetRunning(true);
                            MovePlayer();
                        }
                    }
                }

                else {
                    SetRunning(false);
                }
            }

            #region CHECK_BORDERS


            // After the player leaves the borders, a 3-second countdown runs. For example, 1.4 s
            // outside gives (int)1.4 = 1, and the alert shows 2. Once more than 3 s have passed,
            // StartDeath(null) kills the player with no killer credited. Coming back inside resets
            // the flag, so the next exit restarts the countdown.
            if(!isDead) {
                if(GameManager.Instance.CheckIfInsideBorders(transform)) {
                    firstExitTimeController = false;
                    GameManager.Instance.inGameUIManager.alertTime.transform.parent.gameObject.SetActive(false);
                }

                else {
                    if(!firstExitTimeController) {
                        firstExitTimeController = true;
                        firstExitTime = Time.time;
                    }

                    GameManager.Instance.inGameUIManager.alertTime.text = Mathf.Clamp(3 - (int)(Time.time - firstExitTime), 0, 3).ToString();
                    GameManager.Instance.inGameUIManager.alertTime.transform.parent.gameObject.SetActive(true);

                    if(Time.time - firstExitTime > 3) {
                        StartDeath(null);
                        GameManager.Instance.inGameUIManager.alertTime.transform.parent.gameObject.SetActive(false);
                    }
                }
            }

            #endregion

        }
    }

    /// <summary>
    /// Swaps which camera is active and which carries the MainCamera tag before reading
    /// Camera.main, so the in-game canvas gets the newly active camera. It also resets
    /// playerParent's lean so no yaw from the player-camera mode carries over.
    /// </summary>
    public void ChangeCam() {
        isFarCam = !isFarCam;
        if(isFarCam) {
            playerParent.transform.localEulerAngles = new Vector3(0, 0, 0);
            cams[0].SetActive(true);
            cams[1].SetActive(false);


            cams[1].transform.tag = "Untagged";
            cams[0].transform.tag = "MainCamera";
            currentMainCam = cams[0];

            GameManager.Instance.inGameUIManager.GetComponent<Canvas>().worldCamera = Camera.main;
        }

        else {
            playerParent.transform.localEulerAngles = new Vector3(0, 0, 0);
            cams[1].SetActive(true);
            cams[0].SetActive(false);


            cams[0].transform.tag = "Untagged";
            cams[1].transform.tag = "MainCamera";
            currentMainCam = cams[1];

            GameManager.Instance.inGameUIManager.GetComponent<Canvas>().worldCamera = Camera.main;

        }
    }

    /// <summary>
    /// Translates the movement state into animator booleans. With forward input the character runs
    /// forward. With backward input the player camera runs backwards, while the far camera runs
    /// forward because the character has already turned to face the input. With pure sideways input
    /// the player camera plays strafe states directly.
    /// </summary>
    private void SetRunning(bool isMoving) {
        if(!isDead) {
            if(!isMoving) {
                playerAnimator.SetBool("isRunningBackwards", isMoving);
                playerAnimator.SetBool("isRunning", isMoving);
                playerAnimator.SetBool("isIdle", true);
            }

            else {

                if(verticalInput > 0) {
                    playerAnimator.SetBool("isIdle", false);
                    playerAnimator.SetBool("isRunningBackwards", !isMoving);
                    playerAnimator.SetBool("isRunning", isMoving);
                }

                else if(verticalInput < 0) {
                    playerAnimator.SetBool("isIdle", false);

                    if(!isFarCam) {
                        playerAnimator.SetBool("isRunning", !isMoving);
                        playerAnimator.SetBool("isRunningBackwards", isMoving);
                    }
                    else {

                        playerAnimator.SetBool("isRunning", isMoving);
                    }
                }

                else if(verticalInput == 0) {
                    playerAnimator.SetBool("isIdle", false);

                    if(!isFarCam) {
                        playerAnimator.SetBool("isRunning", !isMoving);
                        playerAnimator.SetBool("isRunningBackwards", !isMoving);

                        if(horizontalInput < 0) {
                            // Plays the strafe state only when it is not already current;
                            // otherwise it would restart from its first frame on every physics
                            // step.
                            if(!playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("StrafeLeft")) {
                                playerAnimator.Play("StrafeLeft");
                            }
                        }
                        else if(horizontalInput > 0) {
                            if(!playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("StrafeRight")) {
                                playerAnimator.Play("StrafeRight");
                            }
                        }
                    }
                    else {
                        playerAnimator.SetBool("isRunning", isMoving);
                    }

                }
                else if(horizontalInput != 0) {
                    playerAnimator.SetBool("isIdle", false);
                    playerAnimator.SetBool("isRunning", isMoving);
                }
            }
        }

    }

    /// <summary>
    /// Handles contacts by tag: bonus pickups, enemy spells, gift pickups, tornadoes and swords.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if(other.tag.Equals("Bonus")) {
            SoundManager.Instance.PlaySound(Sound.CoinCollect);
            // A trigger named "coin" is worth 10 points and any other bonus is worth 3. The parent
            // object is destroyed because the trigger sits on a child.
            if(other.name == "coin")
                playerStats.addScore(10);
            else
                playerStats.addScore(3);
            Destroy(other.transform.parent.gameObject);
        }

        else if(other.CompareTag("Spell")) {
            // A spell whose relatedPlayer is this player's own playerParent never kills its
            // caster.
            if(other.GetComponent<StashGiftSpell>().relatedPlayer != playerParent.transform && !isDead) {
                StartDeath(other.gameObject);
            }
        }

        else if(other.CompareTag("SpellPowerUp")) {
            // Only one gift can be held, so a held gift is first thrown out as a pickup by
            // SpreadGift before the new one replaces it.
            if(collectedGift != StashGifts.None) {
                StartCoroutine(SpreadGift(collectedGift));
            }
            StashGiftCollected(other.GetComponent<StashGiftSpell>().giftType);
            Destroy(other.gameObject);

        }

        else if(other.tag.Equals("Tornado")) {
            if(!isDead) {
                // Tornado hits skip the one-second window that sword hits use, but they still
                // stamp deathTime so a sword hit right after is ignored.
                deathTime = Time.time;
                StartDeath(other.gameObject);
            }

        }

        else if(other.tag.Equals("Sword")) {
            // Swords do nothing during a power attack or within 1 s of the last deathTime stamp.
            if(!playerStats.isPlayerOnPowerAttack && !isDead && (Time.time - deathTime > 1) && !isDead) {
                deathTime = Time.time;
                StartDeath(other.gameObject);
            }
        }
    }

    /// <summary>
    /// obj is null for border deaths. In team modes, only Sword and StashGiftSpell sources are
    /// checked for same-team hits, so other sources such as tornadoes kill whatever their team.
    /// </summary>
    public void StartDeath(GameObject obj) {

        bool goDead = true;

        if(GameConstants.Instance.GAMEMODE == GameModes.TeamDomination || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag) {
            if(obj != null) {
                if(obj.GetComponent<Sword>()) {
                    Sword sw = obj.GetComponent<Sword>();
                    goDead = playerStats.teamNumber == sw.teamNumber ? false : true;
                }
                else if(obj.GetComponent<StashGiftSpell>()) {
                    PlayerStats pl = obj.GetComponent<StashGiftSpell>().relatedPlayerStats;
                    goDead = playerStats.teamNumber == pl.teamNumber ? false : true;
                }
            }

        }


        if(goDead) {
            // An active shield absorbs the hit: the shield power-up is ended at once and the
            // player survives.
            if(isShieldPowerUpUsed) {
                PowerUps p = powerUpsList.Find(x => x.type == "shield");
                p.CancelInvoke("timeDone");
                p.timeDone();
            }

            else {
                Instantiate(deathEffect, transform.position, Quaternion.identity);
                isDead = true;
                GameManager.Instance.environmentManager.PlayerDeadResetBushSets();
                playerStats.isPlayerActive = false;
                // Any death coroutine that is still running is stopped, so two death sequences
                // never overlap.
                if(deathCoroutine != null) {
                    StopCoroutine(deathCoroutine);
                }
                deathCoroutine = StartCoroutine(DeathProcess());
                if(obj) {
                    // For spells, the killer's stats come from the caster's transform. For other
                    // sources they come from the hitting object's own parent chain.
                    if(obj.CompareTag("Spell")) {
                        obj.GetComponent<StashGiftSpell>().SpellReachedOpponent();
                        GameManager.Instance.oppManager.OpponentDeath(playerStats, obj.GetComponent<StashGiftSpell>().relatedPlayer.GetComponentInParent<PlayerStats>());
                    }
                    else {
                        GameManager.Instance.oppManager.OpponentDeath(playerStats, obj.GetComponentInParent<PlayerStats>());
                    }
                }

                else
                    GameManager.Instance.oppManager.OpponentDeath(playerStats, null);

            }
        }


    }

    #region PLAYER_RESPAWN


    /// <summary>
    /// Moves the player to a random spawn point, or to a team spawn point in team modes. Only the
    /// first call sets up the cameras and the follow camera; InitCam gets true only for
    /// UnlimitedTime and BattleRoyal.
    /// </summary>
    public void SpawnPlayer(bool isFirst) {
        if(isFirst) {
            InitCams();
        }
        Vector3 src;

        if(GameConstants.Instance.GAMEMODE == GameModes.TeamDomination || GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag) {
            src = GameManager.Instance.TeamGetRandomPos(playerStats.teamNumber);

        }
        else {
            src = GameManager.Instance.GetRandomPos();
        }

        transform.position = src;
        Instantiate(GameManager.Instance.oppManager.spawnEffect, transform.position, Quaternion.identity);

        if(isFirst) {
            if(GameConstants.Instance.GAMEMODE == GameModes.UnlimitedTime || GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal) {
                cams[0].GetComponent<CameraFollow>().InitCam(true);
            }
            else {
                cams[0].GetComponent<CameraFollow>().InitCam(false);
            }
        }
    }

    /// <summary>
    /// Stopping the death coroutine prevents a later GameDone call or respawn after the round has
    /// already ended.
    /// </summary>
    public void GameEnd() {
        SetRunning(false);
        if(deathCoroutine != null) {
            StopCoroutine(deathCoroutine);
        }
    }

    /// <summary>
    /// Order matters here: all power-ups are ended while the player is still active, then the death
    /// animation runs, and only after it ends does the player become a ghost and drop coins. After
    /// that, GAMEMODE decides between ending the game and respawning.
    /// </summary>
    private IEnumerator DeathProcess() {
        playerStats.DeathProcess();

        // Hide All PowerUps
        for(int i = powerUpsList.Count - 1; i >= 0; --i) {
            // Walks the list from the end, which stays correct even if timeDone removes its entry
            // from powerUpsList.
            if(powerUpsList[i] != null) {
                powerUpsList[i].CancelInvoke("timeDone");
                powerUpsList[i].timeDone();
            }
        }

        playerSoundManager.PlayDeathSound();

        // Deactivate Other Power-ups
        if(powerAttackCoroutine != null) {
            StopCoroutine(powerAttackCoroutine);
            SoundManager.Instance.StopSound(Sound.PowerAttack);
        }
        playerStats.isPlayerOnPowerAttack = false;
        powerAttackEffect.SetActive(false);
        playerStats.consecutiveKills = 0;
        DeactivateCollectedGift();

        if(isSphereArmorPowerUpUsed) {
            isSphereArmorPowerUpUsed = false;
            if(sphereArmor)
                Destroy(sphereArmor);
        }

        playerAnimator.SetBool("isDead", true);
        playerAnimator.Play("Death");

        if(GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal) {
            // Stores how many players are still active at the moment of death.
            playerStats.keepAlive = GameManager.Instance.oppManager.activePlayers.Count;
        }

        // Yields once per frame until the animator's isDead flag turns false; this loop cannot end
        // until the flag is cleared from outside this coroutine.
        while(playerAnimator.GetBool("isDead")) {
            yield return new WaitForEndOfFrame();
        }

        ResetVarsAfterDeath();
        ActivatePlayer(false);

        // Spawn Coins
        Vector3 deathPos = transform.position;

        // The integer range excludes 4, so 1 to 3 coins are dropped, each within ±1.5 units of the
        // death spot at height 1.
        int howManyCoins = Random.Range(1, 4);

        for(int i = 0; i < howManyCoins; ++i) {
            GameManager.Instance.CoinCreate(new Vector3(deathPos.x + Random.Range(-1.5f, 1.5f), 1f, deathPos.z + Random.Range(-1.5f, 1.5f)), true, transform);
        }

        yield return new WaitForSeconds(1f);

        // In these four modes, death ends the game: BattleRoyal ends at once with a wait of 0, and
        // the others wait NormalDeadWaitTreshold. CaptureFlag and any other mode respawn the
        // player instead.
        if(GameConstants.Instance.GAMEMODE == GameModes.UnlimitedTime || GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal || GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag || GameConstants.Instance.GAMEMODE == GameModes.TeamDomination) {

            if(GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal) {
                GameManager.Instance.inGameUIManager.GameDone(0);

            }
            else {
                GameManager.Instance.inGameUIManager.GameDone(GameConstants.Instance.NormalDeadWaitTreshold);
            }

        }

        else {

            if(GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag) {

                StartCoroutine(GameManager.Instance.inGameUIManager.StartRespawnCooldown((int)GameConstants.Instance.CaptureFlagDeadWaitTreshold));
                yield return new WaitForSeconds(GameConstants.Instance.CaptureFlagDeadWaitTreshold);

                // Capture-the-flag deaths respawn the player at a team spawn point after the
                // cooldown. Other respawning modes keep the death spot unless it lies outside the
                // borders.
                SpawnPlayer(false);

            }

            else {
                yield return new WaitForSeconds(GameConstants.Instance.NormalDeadWaitTreshold);

            }

            if(!GameManager.Instance.CheckIfInsideBorders(transform)) {
                SpawnPlayer(false);
            }

            playerAnimator.Play("Idle");
            Instantiate(rebornEffect, transform.position + new Vector3(0f, 2f, 0f), Quaternion.identity);
            ActivatePlayer(true);
            isDead = false;
            playerStats.isPlayerActive = true;
            // The player is added back to activePlayers so that opponents and counts include them
            // again.
            GameManager.Instance.oppManager.activePlayers.Add(playerStats);
        }
    }

    /// <summary>
    /// Clears the flags that would otherwise keep blocking movement in FixedUpdate after a respawn.
    /// </summary>
    private void ResetVarsAfterDeath() {
        isBeingPushed = false;
        playerAnimator.SetBool("isDead", false);
        playerAnimator.SetBool("isCastingSpell", false);
    }

    /// <summary>
    /// Drops the held gift and hides its button.
    /// </summary>
    private void DeactivateCollectedGift() {
        collectedGift = StashGifts.None;
        GameManager.Instance.inGameUIManager.ACtivateStashGiftButton(false, collectedGift);
    }

    /// <summary>
    /// While the player is dead, the character is drawn transparent, the name is hidden, and both
    /// the sword object and the body BoxCollider are disabled, so the ghost can neither hit nor be
    /// hit.
    /// </summary>
    private void ActivatePlayer(bool isActive) {
        nameText.gameObject.SetActive(isActive);
        playerDeathEffect.SetActive(!isActive);

        if(isActive) {
            playerRenderer.material = GameResources.Instance.playerVisibleMat;
        }

        else {
            playerRenderer.material = GameResources.Instance.playerTransparentMat;
        }

        swordCollider.gameObject.SetActive(isActive);
        gameObject.GetComponent<BoxCollider>().enabled = isActive;
    }
    #endregion

    /// <summary>
    /// Also hides the power-up visuals while the player is invisible. The renderer is null-checked
    /// before each material change.
    /// </summary>
    public void PlayerVisible(bool isVisible) {
        isPlayerVisibleToOthers = isVisible;
        powerUpsParent.gameObject.SetActive(isVisible);
        if(isVisible) {
            if(playerRenderer) {
                playerRenderer.material = GameResources.Instance.playerVisibleMat;
            }
        }

        else {
            if(playerRenderer) {
                playerRenderer.material = GameResources.Instance.playerTransparentMat;
            }
        }
    }

    /// <summary>
    /// The coroutine handle is stored so that DeathProcess can stop a power attack midway.
    /// </summary>
    public void PowerAttack() {
        powerAttackCoroutine = StartCoroutine(PowerAttackProcess());
    }

    /// <summary>
    /// For PowerAttackDuration the player is out of activePlayers and ignores sword hits. Rage is
    /// reset at the start, and the player is re-added when the attack ends.
    /// </summary>
    public IEnumerator PowerAttackProcess() {

        SoundManager.Instance.PlaySound(Sound.PowerAttack);

        playerStats.rage = 0;
        playerStats.isPlayerOnPowerAttack = true;
        GameManager.Instance.oppManager.activePlayers.Remove(playerStats);
        powerAttackEffect.SetActive(true);

        yield return new WaitForSeconds(GameConstants.Instance.PowerAttackDuration);

        SoundManager.Instance.StopSound(Sound.PowerAttack);

        playerStats.isPlayerOnPowerAttack = false;
        GameManager.Instance.oppManager.activePlayers.Add(playerStats);
        powerAttackEffect.SetActive(false);
    }

    #region PLAYER_MOVE_FUNCTIONS

    public void Attack() {
        StartCoroutine(AttackProgress());
    }

    /// <summary>
    /// Waits until the end of the frame, then starts an attack only if the Attack state isn't
    /// already playing. The sword collider enabled here is switched off again by FixedUpdate once
    /// isAttacking is false.
    /// </summary>
    private IEnumerator AttackProgress() {
        yield return new WaitForEndOfFrame();
        if(!playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
            playerSoundManager.PlayAttackSound();
            swordCollider.enabled = true;
            playerAnimator.SetBool("isAttacking", true);
            playerAnimator.Play("Attack");
        }

    }

    public void Teleport() {
        StartCoroutine(TeleportProgress());
    }

    /// <summary>
    /// Dashes up to 10 units along the facing direction, or backwards in player-camera mode with
    /// backward input. If a "Bounds" collider lies within 10 units, the player moves to the hit
    /// point at y = 0, but only when it is more than 2.5 units away. For example, a wall 6 units
    /// away means a jump to the wall, while a wall 2 units away means no move and no sound-only
    /// lockout. Any other hit, or no hit, gives the full 10-unit dash.
    /// </summary>
    private IEnumerator TeleportProgress() {
        SoundManager.Instance.PlaySound(Sound.Teleport);
        hitDistance = 0f;

        if(!isFarCam) {
            if(verticalInput < 0) {
                moveDirectionMultiplier = -1f;
            }
            else {
                moveDirectionMultiplier = 1f;
            }
        }
        else {
            moveDirectionMultiplier = 1f;
        }

        if(Physics.Raycast(playerParent.transform.position + Vector3.up * 1.5f, playerParent.transform.forward * moveDirectionMultiplier, out hit, 10f)) {

            if(hit.transform.tag.Equals("Bounds")) {
                hitDistance = Vector3.Distance(transform.position, hit.point);
                if(hitDistance > 2.5f) {
                    isTeleporting = true;
                    transform.DOMove(new Vector3(hit.point.x, 0f, hit.point.z), 0.25f);
                }
            }

            else {
                isTeleporting = true;
                transform.DOMove(playerParent.transform.position + playerParent.transform.forward * 10 * moveDirectionMultiplier, 0.25f);
            }
        }

        else {
            isTeleporting = true;
            transform.DOMove(playerParent.transform.position + playerParent.transform.forward * 10 * moveDirectionMultiplier, 0.25f);

        }


        // Matches the 0.25 s tween duration, so movement unlocks as the dash finishes.
        yield return new WaitForSeconds(0.25f);

        isTeleporting = false;
    }

    #endregion

    #region PLAYER_MOVE

    /// <summary>
    /// In far-camera mode, movement follows world axes at input/6 per physics step times the speed
    /// scale; for example, full up input moves 1/6 unit per step, about 8.3 units/s at Unity's
    /// default 0.02 s step. In player-camera mode, movement is relative to the character, and the
    /// visual child leans ±30° by horizontal input, mirrored when moving backwards.
    /// </summary>
    private void MovePlayer() {
        if(isFarCam) {
            transform.position += new Vector3(horizontalInput / 6, 0, verticalInput / 6) * speedScalePowerUpUsed;
        }

        else {
            if(verticalInput > 0) {
                playerParent.transform.localEulerAngles = new Vector3(0, horizontalInput * 30, 0);
            }



            else if(verticalInput < 0) {
                playerParent.transform.localEulerAngles = new Vector3(0, horizontalInput * -30, 0);
            }

            else {
                playerParent.transform.localEulerAngles = new Vector3(0, 0, 0);
            }

            transform.position += transform.forward * (verticalInput / 6) + transform.right * (horizontalInput / 6);
        }
    }

    /// <summary>
    /// Turns the character to face the input direction; this is only called when some input is
    /// non-zero.
    /// </summary>
    private void RotatePlayer() {
        transform.LookAt(transform.position + new Vector3(horizontalInput, 0, verticalInput));
    }

    /// <summary>
    /// Only a moving touch on the right half of the screen turns the player camera, and only the
    /// first such touch counts. Each pixel of horizontal delta adds 1/6 degree of yaw, so a
    /// 60-pixel drag turns 10°.
    /// </summary>
    private void RotatePlayerCam() {

        touchs = Input.touches;

        foreach(Touch t in touchs) {
            Debug.Log(t.position);
            if(t.position.x >= Screen.width / 2.0f && t.phase == TouchPhase.Moved) {
                if(t.phase != TouchPhase.Stationary) {
                    touchXDif = t.deltaPosition.x;
                    touchYDif = t.deltaPosition.y;

                    transform.eulerAngles = transform.eulerAngles + new Vector3(0f, (touchXDif / 6.0f), 0f);

                    break;
                }
            }
        }

    }
    #endregion

    #region PLAYER_THROWN
    /// <summary>
    /// A new push restarts the knockback rather than running alongside an older one.
    /// </summary>
    public void PushedBySphereArmor(GameObject pusher) {
        if(spherePushCoroutine != null) {
            StopCoroutine(spherePushCoroutine);
            isBeingPushed = false;
        }
        spherePushCoroutine = StartCoroutine(PushedBySphereArmorProcess(pusher));
    }

    /// <summary>
    /// Kills running tweens first, such as a teleport, then slides the player 10 units directly
    /// away from the pusher over 1 s, with the sword disabled.
    /// </summary>
    private IEnumerator PushedBySphereArmorProcess(GameObject pusher) {
        transform.DOKill();
        isBeingPushed = true;
        swordCollider.enabled = false;
        transform.DOMove(transform.position + (transform.position - pusher.transform.position).normalized * 10, 1).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(1);
        isBeingPushed = false;
        swordCollider.enabled = false;
        yield return new WaitForEndOfFrame();
    }

    #endregion
    #region POWER_UPS

    /// <summary>
    /// Removes the sphere armor after its duration; SpellProcess stops this coroutine when a new
    /// armor replaces the old one.
    /// </summary>
    public IEnumerator SphereArmorPowerUpUsed() {
        yield return new WaitForSeconds(sphereArmorTime);
        isSphereArmorPowerUpUsed = false;
        Destroy(sphereArmor);
    }

    public void StashGiftCollected(StashGifts currGift) {
        collectedGift = currGift;
        GameManager.Instance.inGameUIManager.ACtivateStashGiftButton(true, collectedGift);
    }

    public void GiftSpellUsed() {
        StartCoroutine(SpellProcess());
    }

    /// <summary>
    /// The gift is read after the 0.5 s cast delay, and the spell spawns 2 units in front of the
    /// character. A new sphere armor first removes any armor still active. The held gift is cleared
    /// in every case.
    /// </summary>
    public IEnumerator SpellProcess() {
        playerAnimator.SetBool("isCastingSpell", true);
        playerAnimator.Play("Spell");

        yield return new WaitForSeconds(0.5f);

        switch(collectedGift) {
            case StashGifts.FireBall:
                createdSpellFromStashGift = Instantiate(GameResources.Instance.FireBallEffect, playerParent.transform.position + playerParent.transform.forward * 2, Quaternion.identity);
                createdSpellFromStashGift.GetComponent<StashGiftSpell>().InitStashGiftSpell(StashGifts.FireBall, playerParent.transform, playerStats);

                break;
            case StashGifts.SphereArmor:
                if(sphereArmorCoroutine != null) {
                    StopCoroutine(sphereArmorCoroutine);
                    isSphereArmorPowerUpUsed = false;
                    if(sphereArmor)
                        Destroy(sphereArmor);
                }
                createdSpellFromStashGift = Instantiate(GameResources.Instance.sphereArmorEffect, playerParent.transform.position + playerParent.transform.forward * 2, Quaternion.identity, powerUpsParent);
                createdSpellFromStashGift.GetComponent<SphereArmor>().Init(gameObject);
                sphereArmor = createdSpellFromStashGift;
                sphereArmorTime = sphereArmor.GetComponent<SphereArmor>().sphereAmorTime;
                isSphereArmorPowerUpUsed = true;
                sphereArmorCoroutine = StartCoroutine(SphereArmorPowerUpUsed());
                break;
        }

        collectedGift = StashGifts.None;
    }

    /// <summary>
    /// Throws the held gift out as a pickup that flies along a short arc, parented under the coins
    /// container.
    /// </summary>
    private IEnumerator SpreadGift(StashGifts giftType) {
        GameObject g = Instantiate(GetGift(giftType), transform.position, Quaternion.identity, GameManager.Instance.coinsParent);
        StartCoroutine(g.GetComponent<StashGiftSpell>().Init(DeclareSpreadPath(), 1f));
        collectedGift = StashGifts.None;

        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// The arc runs from the player to a random point within ±3 units in x and z, with the middle
    /// point raised 4 units above the halfway point. For example, start (0,0,0) and end (2,0,-2)
    /// give a middle point of (1,4,-1).
    /// </summary>
    private Vector3[] DeclareSpreadPath() {
        Vector3[] path = new Vector3[3];

        path[0] = transform.position;
        path[2] = transform.position + new Vector3(Random.Range(-3f, 3f), 0, Random.Range(-3f, 3f));
        path[1] = path[0] + ((path[2] - path[0]) / 2 + new Vector3(0, 4, 0));

        return path;
    }

    /// <summary>
    /// Any gift type other than SphereArmor falls back to the fireball prefab.
    /// </summary>
    private GameObject GetGift(StashGifts currGift) {
        switch(currGift) {

            case StashGifts.FireBall:
                return GameResources.Instance.fireBall;


            case StashGifts.SphereArmor:
                return GameResources.Instance.sphereArmor;


            default:
                return GameResources.Instance.fireBall;

        }
    }
    #endregion POWER_UPS

    #region PLAYER_SKIN_LOAD
    /// <summary>
    /// Keeps only the selected skin: that child is moved under this object and the rest of
    /// charactersParent is destroyed. The Animator is added at runtime and configured after a 0.1 s
    /// wait. isAssignmentsDone is set near the end, which unlocks FixedUpdate.
    /// </summary>
    private IEnumerator InitPlayer(int characterIndex) {
        currentPlayer = characterIndex;
        playerMesh = charactersParent.GetChild(currentPlayer).gameObject;

        playerMesh.gameObject.SetActive(true);
        playerMesh.transform.SetParent(transform);
        Destroy(charactersParent.gameObject);

        playerAnimator = gameObject.AddComponent<Animator>();

        yield return new WaitForSeconds(0.1f);
        playerRenderer = playerMesh.GetComponent<SkinnedMeshRenderer>();
        playerAnimator.runtimeAnimatorController = controller;
        playerAnimator.avatar = avatar;

        playerRenderer.material = GameResources.Instance.playerVisibleMat;

        playerStats = GetComponent<PlayerStats>();
        playerStats.isLocalPlayer = true;
        playerStats.playerController = this;
        isAssignmentsDone = true;

        playerSoundManager.CheckGender();
    }

    #endregion PLAYER_SKIN_LOAD

    #region BATTLE_ROYAL_FINISH_SCREEN
    /// <summary>
    /// Stages the character inside a UI panel for the end screen: any carried flag is removed, the
    /// player is switched to the far camera, scaled by 200, and placed a quarter screen width to
    /// the left. Random.Range(0, 3) picks one of three victory animations.
    /// </summary>
    public void PlayerVictory(Transform parentPanel) {
        if(playerStats.isFlag) {
            Destroy(playerStats.flagTransform.gameObject);
        }
        int rand = Random.Range(0, 3);

        playerRenderer.material = GameResources.Instance.playerVisibleMat;
        playerDeathEffect.SetActive(false);
        swordCollider.gameObject.SetActive(false);
        nameText.gameObject.SetActive(false);
        cams[0].GetComponent<CameraFollow>().enabled = false;
        if(!isFarCam) {
            ChangeCam();
        }
        transform.SetParent(parentPanel);
        transform.localScale = new Vector3(200, 200, 200);
        transform.localPosition = new Vector3(-Screen.width / 4f, -200, -100);
        transform.localEulerAngles = new Vector3(0, 160, -0);

        switch(rand) {
            case 0:
                playerAnimator.Play("Victory1");
                break;
            case 1:
                playerAnimator.Play("Victory2");
                break;
            case 2:
                playerAnimator.Play("Victory3");
                break;
        }
    }

    /// <summary>
    /// Uses the same staging as PlayerVictory, but always plays the Defeated animation.
    /// </summary>
    public void PlayerDefeated(Transform parentPanel) {
        if(playerStats.isFlag) {
            Destroy(playerStats.flagTransform.gameObject);
        }
        playerRenderer.material = GameResources.Instance.playerVisibleMat;
        playerDeathEffect.SetActive(false);
        swordCollider.gameObject.SetActive(false);
        nameText.gameObject.SetActive(false);
        cams[0].GetComponent<CameraFollow>().enabled = false;
        if(!isFarCam) {
            ChangeCam();
        }
        transform.SetParent(parentPanel);
        transform.localScale = new Vector3(200, 200, 200);
        transform.localPosition = new Vector3(-Screen.width / 4f, -200, -100);
        transform.localEulerAngles = new Vector3(0, 160, -0);
        playerAnimator.Play("Defeated");
    }

    #endregion BATTLE_ROYAL
}
