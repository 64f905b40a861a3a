/*
 * Hides characters who stand inside a patch of bushes. Start collects every child object as a
 * bush. Trigger events then keep playersInTheBush, the characters currently inside, free of
 * duplicates, and switch each one's visibility as it enters or leaves. When the "Player"-tagged
 * character enters, the bushes fade out and the other occupants become transparent. isPlayerInside
 * also changes how opponents who enter later are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BushSet : MonoBehaviour {

    public GameObject[] bushes;
    public List<PlayerStats> playersInTheBush;

    public bool isPlayerInside = false;

    // Use this for initialization
    void Start()
    {
        playersInTheBush = new List<PlayerStats>();
        InitBushes();
    }
    /// <summary>
    /// With true, each bush's current material fades back to full alpha over 0.5 s. With false, the
    /// shared invisible material is swapped in and reset to opaque white, so the fade always starts
    /// from alpha 1, then fades to 0.2. Children without a MeshRenderer are skipped.
    /// </summary>
    public void ActivateBushes(bool isActive) {
        for (int i = 0; i < bushes.Length; i++) {
            if (bushes[i].GetComponent<MeshRenderer>()) {
                if (isActive) {
                    bushes[i].GetComponent<MeshRenderer>().material.DOFade(1, 0.5f);
                }
                else {
                    bushes[i].GetComponent<MeshRenderer>().material = GameResources.Instance.plantsInvisibleMat;
                    bushes[i].GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 1);
                    bushes[i].GetComponent<MeshRenderer>().material.DOFade(0.2f, 0.5f);
                }
            }
        }
    }

    private void InitBushes()
    {
        // The array is rebuilt from the current children, so any bushes assigned in the Inspector
        // are replaced.
        bushes = new GameObject[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            bushes[i] = transform.GetChild(i).gameObject;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) {
            isPlayerInside = true;
            // The Contains check keeps a second trigger from the same character from hiding it or
            // adding it again.
            if (!playersInTheBush.Contains(other.GetComponent<PlayerStats>())) {
                other.GetComponent<PlayerController>().PlayerVisible(false);
                ActivateBushes(false);
                playersInTheBush.Add(other.GetComponent<PlayerStats>());
                // This loop covers every occupant, so opponents already inside when the player
                // arrives also get the transparent material.
                foreach (PlayerStats ps in playersInTheBush) {
                    if (!ps.isLocalPlayer) {
                        ps.opponentController.playerMesh.material = GameResources.Instance.playerTransparentMat;
                    }

                }
            }
        }
        else if (other.CompareTag("Opponent")) {
            if (!playersInTheBush.Contains(other.GetComponent<PlayerStats>())) {
                // An opponent who enters while the player is inside passes true as the second
                // argument to PlayerVisible.
                if (isPlayerInside) {
                    other.GetComponent<OpponentController>().PlayerVisible(false, true);
                }
                else {
                    other.GetComponent<OpponentController>().PlayerVisible(false);
                }
                playersInTheBush.Add(other.GetComponent<PlayerStats>());
            }
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player")) {
            isPlayerInside = false;
            ActivateBushes(true);
            if (playersInTheBush.Contains(other.GetComponent<PlayerStats>())) {
                other.GetComponent<PlayerController>().PlayerVisible(true);
                playersInTheBush.Remove(other.GetComponent<PlayerStats>());
            }
        }
        else if (other.CompareTag("Opponent")) {
            // Only opponents recorded on entry are made visible again and removed.
            if (playersInTheBush.Contains(other.GetComponent<PlayerStats>())) {
                other.GetComponent<OpponentController>().PlayerVisible(true, true);
                playersInTheBush.Remove(other.GetComponent<PlayerStats>());
            }
        }

    }


}
