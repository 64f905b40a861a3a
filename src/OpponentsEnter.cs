/*
 * Lets an AI opponent pick attack targets from its trigger volume. When a Player or Opponent of
 * another team enters, there is an even chance it becomes the opponent's attack target.
 */
using UnityEngine;

public class OpponentsEnter : MonoBehaviour
{
    public OpponentController opponentController;

    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Opponent") || other.CompareTag("Player"))
        {

            PlayerStats _playerStats = other.GetComponent<PlayerStats>();
            if(_playerStats)
            {
                // Entries from the opponent's own team are ignored.
                if(_playerStats.teamNumber != opponentController.playerStats.teamNumber )
                {
                    // An enemy carrying a flag is never picked as a target here.
                    if( _playerStats.isFlag )
                    {
                        return;
                    }
                    // Integer Random.Range excludes its maximum, so this yields 1 or 2, a 50%
                    // chance on each entry.
                    if(Random.Range(1, 3) == 1)
                    {
                        opponentController.isOppFoundtoAttack = true;
                        opponentController.selectedOpponentToAttack = other.gameObject;
                    }
                   


                }
            }

           
        }
    }
}
