/*
 * While the magnet object is active, each coin entering its trigger that is not already being
 * pulled is put into pull mode, aimed at whoever holds the PowerUps. The coin gets a random speed
 * between 25 and 35, and its Coin component is enabled.
 */
using UnityEngine;

public class MagnetCollect : MonoBehaviour
{
    public PowerUps powerUps;
   
    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Bonus") )
        {
            // The Bonus-tagged collider sits on a child; the Coin component is read from its
            // parent.
            Coin _coin = other.transform.parent.GetComponent<Coin>();
            // The isMovePull guard keeps a coin that is already being pulled from being retargeted
            // or re-speeded.
            if (!_coin.isMovePull)
            {
                Transform target = null;
                // The player is checked before the opponent; target stays null when neither is
                // set.
                if (powerUps.playerController)
                {
                    target = powerUps.playerController.transform;
                }
                else if (powerUps.opponentController)
                {
                    target = powerUps.opponentController.transform;
                }

                _coin.isMovePush = false;
                _coin.isMovePull = true;
                _coin.speed = Random.Range(25.0f, 35.0f);
                _coin.targetTransform = target;
                _coin.enabled = true;
            }
            

        }
    }
}
