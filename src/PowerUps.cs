/*
 * A pickup that gives a timed shield, speed or magnet effect to the first Player or Opponent that
 * touches it. On the first touch the collider is disabled so the pickup fires once. If the toucher
 * already holds a power-up of the same type, that one's timer restarts and this pickup is
 * destroyed. Otherwise this object attaches under the toucher's powerUpsParent, sets the matching
 * controller flag or speed scale, joins the controller's powerUpsList and schedules timeDone after
 * time seconds. timeDone undoes the effect, leaves the list and destroys the object; any other
 * type string attaches and times out with no effect.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class PowerUps : MonoBehaviour
{
    /// <summary>
    /// Effect duration in seconds, also used when a repeat pickup restarts the timer.
    /// </summary>
    public float time = 10;
    public string type = "";
    public new Collider collider;
    public PlayerController playerController;
    public OpponentController opponentController;
    public MagnetCollect magnetCollect;

    void Start()
    {
        if (type == "shield")
        {
            transform.eulerAngles = new Vector3(-90, 0, 0);
            // A DOMoveY tween with duration 0 sets the world y position at once: -2 for a shield,
            // -0.5 for speed.
            transform.DOMoveY(-2f, 0);
        }
        else if(type == "speed")
        {
            transform.DOMoveY(-0.5f, 0);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Opponent") || other.CompareTag("Player"))
        {
            
            if (collider.enabled)
            {
                // Disabled before anything else so any later touch skips this whole block.
                collider.enabled = false;

                if (other.CompareTag("Player"))
                {
                    playerController = other.GetComponent<PlayerController>();
                }
                if (other.CompareTag("Opponent"))
                {
                    opponentController = other.GetComponent<OpponentController>();
                }
         
                // A repeat pickup does not stack: the held power-up's timer restarts from its full
                // time, so 3 s left on a 10 s speed becomes 10 s.
                if (playerController && playerController.powerUpsList.Count > 0 && playerController.powerUpsList.Exists(x => x.type == type))
                {
                    PowerUps _powerUp =  playerController.powerUpsList.Find(x => x.type == type);
                    if(_powerUp)
                    {
                        _powerUp.CancelInvoke("timeDone");
                        _powerUp.Invoke("timeDone", _powerUp.time);
                    }

                    Destroy(gameObject);

                }
                else if(opponentController && opponentController.powerUpsList.Count > 0 && opponentController.powerUpsList.Exists(x => x.type == type))
                {
                    PowerUps _powerUp = opponentController.powerUpsList.Find(x => x.type == type);
                    if (_powerUp)
                    {
                        _powerUp.CancelInvoke("timeDone");
                        _powerUp.Invoke("timeDone", _powerUp.time);
                    }

                    Destroy(gameObject);
                }
                else
                {
                    if (other.CompareTag("Player"))
                    {
                        // Parenting makes the local position and rotation offsets below relative
                        // to the holder.
                        transform.SetParent(other.GetComponent<PlayerController>().powerUpsParent);
                    }
                    if (other.CompareTag("Opponent"))
                    {
                        transform.SetParent(other.GetComponent<OpponentController>().powerUpsParent);
                    }

                    if (type == "shield")
                    {
                        transform.localPosition = new Vector3(0f, -1.7f, 0f);
                        transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
                    }
                    else if (type == "speed")
                    {
                        transform.localPosition = new Vector3(0.9f, 0, 0.3f);
                        transform.localEulerAngles = new Vector3(0f, 0, 0f);
                    }
                    else if(type == "magnet")
                    {
                        transform.localPosition = new Vector3(0f, 0.3f, 0);
                        transform.localEulerAngles = new Vector3(0f, 0, 0f);
                    }
                    

                    if (playerController)
                    {
                        if (type == "shield")
                        {
                            playerController.isShieldPowerUpUsed = true;
                        }
                        else if (type == "speed")
                        {
                            // Speed is scaled by 1.5 while the effect is active, and timeDone sets
                            // it back to 1.
                            playerController.speedScalePowerUpUsed = 1.5f;
                        }
                        else if(type == "magnet")
                        {
                            playerController.isMagnetPowerUpUsed = true;
                            // Turns on the MagnetCollect object, whose trigger pulls coins toward
                            // the holder.
                            magnetCollect.gameObject.SetActive(true);
                        }
                        playerController.powerUpsList.Add(this);
                    }
                    else if(opponentController)
                    {
                        if (type == "shield")
                        {
                            opponentController.isShieldPowerUpUsed = true;
                        }
                        else if (type == "speed")
                        {
                            opponentController.speedScalePowerUpUsed = 1.5f;
                        }
                        else if (type == "magnet")
                        {
                            opponentController.isMagnetPowerUpUsed = true;
                            magnetCollect.gameObject.SetActive(true);
                        }
                        opponentController.powerUpsList.Add(this);
                    }
                    

                    // Scheduled by name; the refresh path cancels and reschedules the same name on
                    // the held power-up.
                    Invoke("timeDone", time);
                }


            }

        }
    }

    public void timeDone()
    {
        // Reverts the effect on the recorded controller, checking the player first, then the
        // opponent.
        if (playerController)
        {
            if (type == "shield")
            {
                playerController.isShieldPowerUpUsed = false;
            }
            else if (type == "speed")
            {
                playerController.speedScalePowerUpUsed = 1;
            }
            else if (type == "magnet")
            {
                playerController.isMagnetPowerUpUsed = false;
                magnetCollect.gameObject.SetActive(false);
            }
            playerController.powerUpsList.Remove(this);
        }
        else if (opponentController)
        {
            if (type == "shield")
            {
                opponentController.isShieldPowerUpUsed = false;
            }
            else if (type == "speed")
            {
                opponentController.speedScalePowerUpUsed = 1;
            }
            else if (type == "magnet")
            {
                opponentController.isMagnetPowerUpUsed = false;
                magnetCollect.gameObject.SetActive(false);
            }
            opponentController.powerUpsList.Remove(this);
        }
       
        // Destroyed only after removal, so the holder's list keeps no destroyed entry.
        Destroy(gameObject);
    }
   
}
