/*
 * Makes a flag follow whoever picks it up, and sends it home when its own team touches it.
 * OnTriggerEnter accepts a touch from a Player or Opponent that is not dead, but only while the
 * flag has no parent, or a parent tagged neither Player nor Opponent, so a carried flag cannot be
 * taken from its carrier. It may show a warning and the indicator arrow, then passes the toucher
 * to SetTransform. SetTransform acts by game mode: in solo capture any toucher carries the flag;
 * in team capture only an enemy-team toucher carries it, while a same-team toucher returns it to
 * its spawn point. While target is set, Update copies the flag's position onto it every frame.
 */
using UnityEngine;

public class Flag : MonoBehaviour
{
    public GameObject parent;
    public Transform target;
    /// <summary>
    /// The new modifier hides the inherited Component.collider member.
    /// </summary>
    public new Collider collider;
    public PlayerController playerController;
    public OpponentController opponentController;
    /// <summary>
    /// Owning team; compared with the toucher's teamNumber and used as the index into
    /// flagSpawnPointArray.
    /// </summary>
    public int teamNumber = -1;

    void Update()
    {

        if (target)
        {
            target.position = transform.position;
        }

    }

    public void SetTransform(GameObject go)
    {
        // Both are cleared first so only the current toucher's controller remains; a toucher
        // tagged neither way leaves both null.
        playerController = null;
        opponentController = null;

        if (go.CompareTag("Player"))
        {
            playerController = go.GetComponent<PlayerController>();
        }
        if (go.CompareTag("Opponent"))
        {
            opponentController = go.GetComponent<OpponentController>();
        }



        // In solo mode any toucher carries the flag with no team test, and the return keeps the
        // team-mode code below from running.
        if (GameConstants.Instance.GAMEMODE == GameModes.SoloCaptureFlag)
        {
            if (playerController)
            {
                playerController.playerStats.isFlag = true;
            }
            else if ( opponentController)
            {
                opponentController.playerStats.isFlag = true;
                // An opponent that picks up the flag drops its current attack target.
                opponentController.selectedOpponentToAttack = null;
            }
            transform.SetParent(go.transform);
            // Set after parenting, so the offset is in the carrier's local space.
            transform.localPosition = new Vector3(-0.150f, 0.5f, 0f);
            return;
        }


        if (GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
        {
            bool isInversedTeam = false;
            if (playerController)
            {
                // True when the toucher is on a different team from the flag's owner, meaning they
                // are stealing it.
                isInversedTeam = playerController.playerStats.teamNumber != teamNumber;
                
            }
            else if (opponentController)
            {
                isInversedTeam = opponentController.playerStats.teamNumber != teamNumber;
                
            }


            if (isInversedTeam)
            {
                if(playerController)
                {
                    playerController.playerStats.isFlag = true;
                    // flagTransform lets the carrier's stats reach the flag it carries.
                    playerController.playerStats.flagTransform = transform;
                }
                else if(opponentController)
                {
                    opponentController.playerStats.isFlag = true;
                    opponentController.playerStats.flagTransform = transform;
                    opponentController.selectedOpponentToAttack = null;
                }
               
                transform.SetParent(go.transform);
                transform.localPosition = new Vector3(-0.150f, 0.5f, 0f);
            }
            else
            {
                // A teammate touching their own flag sends it home; with no parent, localPosition
                // is the world position, so the spawn point's world position can be assigned
                // directly.
                transform.parent = null;
                transform.localPosition = GameManager.Instance.flagSpawnPointArray[teamNumber].transform.position;
                if (opponentController)
                {
                    // For an opponent, the arrow is hidden only if it is on both the flag's team
                    // and the local player's team; for the player, any own-team return hides it.
                    if(opponentController.playerStats.teamNumber == teamNumber && 
                        opponentController.playerStats.teamNumber == GameManager.Instance.playerController.playerStats.teamNumber)
                            
                    {
                        GameManager.Instance.inGameUIManager.AnimateFlagIndicatorArrow(false);
                    }
                                        
                }
                else if(playerController)
                {
                    if(playerController.playerStats.teamNumber == teamNumber)
                    {
                        GameManager.Instance.inGameUIManager.AnimateFlagIndicatorArrow(false);
                    }
                }


                Instantiate(GameManager.Instance.flagCaptureParticlePrefab, transform.position, Quaternion.Euler(-90, 0, 0));

            }
        }




    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Opponent") || other.CompareTag("Player"))
        {

            // The parent test appears twice; taken together, the condition is true when the flag
            // has no parent or has a parent tagged neither Opponent nor Player.
            if ((transform.parent && transform.parent && (!transform.parent.CompareTag("Opponent") && !transform.parent.CompareTag("Player"))) || !transform.parent)
            {

                if (other.CompareTag("Player"))
                {
                    PlayerController _playerController = other.GetComponent<PlayerController>();
                    if (!_playerController.isDead)
                    {
                        SetTransform(other.gameObject);
                    }

                }
                else if (other.CompareTag("Opponent"))
                {

                    OpponentController _oppController = other.GetComponent<OpponentController>();
                    if (!_oppController.isDead)
                    {
                        // Example: local player on team 0 and flag on team 0, touched by a team 1
                        // opponent. Both tests pass, so the warning shows for 2 and the arrow
                        // appears.
                        if (other.GetComponent<PlayerStats>().teamNumber != GameManager.Instance.playerController.playerStats.teamNumber && 
                            other.GetComponent<PlayerStats>().teamNumber != teamNumber)
                        {
                            StartCoroutine(GameManager.Instance.inGameUIManager.OpponentTeamCapturedFlagWarning("Opponent has Captured your Flag", 2));

                            GameManager.Instance.inGameUIManager.AnimateFlagIndicatorArrow(true);
                        }
                           
                        SetTransform(other.gameObject);
                    }
                }
                
            }

        }
    }
}
