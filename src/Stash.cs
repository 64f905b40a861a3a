/*
 * A chest that lowers to ground level and opens once when a player or opponent touches it. Opening
 * disables its collider, plays the open animation and waits about 1 s. It then throws one or two
 * gifts along arcs, waits another second and removes itself with a spin, rise and shrink. Gifts
 * are parented under GameManager's coinsParent, so they count toward its coin and powerup caps.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class Stash : MonoBehaviour {
    public StashGifts currentGift;
    public Animator chestAnimator;
    public BoxCollider boxCollider;

    int randomGiftNum;
    GameObject createdGift;

    int randomGiftCount;
    int maxRandomGiftCount = 2;

    void Start() {
        // Only y is tweened, so the chest drops or rises to 0 over 0.5 s from wherever it was
        // spawned.
        transform.DOMoveY(0, 0.5f);
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            StartCoroutine(StashOpened());
        }
        else if (other.CompareTag("Opponent")) {
            StartCoroutine(StashOpened());
        }

    }

    IEnumerator StashOpened() {
        // The collider is disabled first, so further contacts cannot start a second opening.
        boxCollider.enabled = false;
        chestAnimator.Play("ChestOpen");

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(1);

        StartCoroutine(SpreadGifts());
    }

    IEnumerator SpreadGifts() {
        // Random.Range(0, 2) returns 0 or 1. Because the loop uses <=, this spawns one or two
        // gifts.
        randomGiftCount = Random.Range(0, maxRandomGiftCount);
        for (int i = 0; i <= randomGiftCount; i++) {
            createdGift = Instantiate(RandomGift(), transform.position, Quaternion.identity, GameManager.Instance.coinsParent);
            // Each gift animates along its own random arc for 1 s.
            StartCoroutine(createdGift.GetComponent<StashGiftSpell>().Init(DeclareSpreadPath(), 1f));
        }
        yield return new WaitForSeconds(1);

        StartCoroutine(DestroyStash());
    }

    /// <summary>
    /// Same as SpreadGifts, but every gift is of the given type.
    /// </summary>
    IEnumerator SpreadGift(StashGifts giftType) {
        randomGiftCount = Random.Range(0, maxRandomGiftCount);
        for (int i = 0; i <= randomGiftCount; i++) {
            createdGift = Instantiate(GetGift(giftType), transform.position, Quaternion.identity, GameManager.Instance.coinsParent);
            StartCoroutine(createdGift.GetComponent<StashGiftSpell>().Init(DeclareSpreadPath(), 1f));
        }
        yield return new WaitForSeconds(1);

        StartCoroutine(DestroyStash());
    }

    /// <summary>
    /// The path is the start point, a peak and a landing point. The landing point is within ±3
    /// units on x and z. The peak is the midpoint raised by 4. For example, a start at (0,0,0) and
    /// a landing at (2,0,-2) give a peak at (1,4,-1).
    /// </summary>
    Vector3[] DeclareSpreadPath() {
        Vector3[] path = new Vector3[3];
        path[0] = transform.position;
        path[2] = transform.position + new Vector3(Random.Range(-3f, 3f), 0, Random.Range(-3f, 3f));
        path[1] = path[0] + ((path[2] - path[0]) / 2 + new Vector3(0, 4, 0));
        return path;
    }

    /// <summary>
    /// The chest spins ten turns and rises to local y 5 over 2 s. Scaling to zero starts at 1.5 s
    /// and ends at 2 s, when the object is destroyed.
    /// </summary>
    IEnumerator DestroyStash() {
        transform.DORotate(new Vector3(0, 360 * 10, 0), 2f, RotateMode.LocalAxisAdd);
        transform.DOLocalMoveY(5, 2);

        yield return new WaitForSeconds(1.5f);
        transform.DOScale(0, 0.5f);

        yield return new WaitForSeconds(0.5f);

        Destroy(gameObject);
    }

    /// <summary>
    /// Picks FireBall or SphereArmor with equal odds and stores it in currentGift.
    /// </summary>
    private void DeclareGift() {
        randomGiftNum = Random.Range(0, 2);
        switch (randomGiftNum) {
            case 0:
                currentGift = StashGifts.FireBall;
                break;
            case 1:
                currentGift = StashGifts.SphereArmor;
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Both gift types are equally likely. The default case returns the fireball.
    /// </summary>
    private GameObject RandomGift() {
        randomGiftNum = Random.Range(0, 2);
        switch (randomGiftNum) {
            case 0:
                return GameResources.Instance.fireBall;
            case 1:
                return GameResources.Instance.sphereArmor;
            default:
                return GameResources.Instance.fireBall;
        }
    }
    /// <summary>
    /// Maps a gift type to its prefab. Any other value falls back to the fireball.
    /// </summary>
    private GameObject GetGift(StashGifts currGift) {
        switch (currGift) {
            case StashGifts.FireBall:
                return GameResources.Instance.fireBall;
            case StashGifts.SphereArmor:
                return GameResources.Instance.sphereArmor;
            default:
                return GameResources.Instance.fireBall;
        }
    }

}
