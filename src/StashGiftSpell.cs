/*
 * Moves a collectible spell object with DOTween and switches its sphere collider on and off. Init
 * flies it along a curved path with the collider off and turns the collider on once the path time
 * has passed. InitStashGiftSpell stores the gift type, the caster and the caster's stats, then
 * starts CastSpell, which sends it in a straight line and destroys it when the move ends.
 * SpellReachedOpponent stops its tweens and destroys it early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StashGiftSpell : MonoBehaviour
{
    public StashGifts giftType;
    public Transform relatedPlayer;
    public PlayerStats relatedPlayerStats;
    private Tween moveTween;
    private SphereCollider col;

    void Start()
    {
        col = GetComponent<SphereCollider>();
    }

    public IEnumerator Init(Vector3[] path, float animTime) {
        // The collider is fetched here as well, since Unity runs Start only before the object's
        // first frame, and this may be called right after Instantiate.
        if(!col) col = GetComponent<SphereCollider>();
        col.enabled = false;
        transform.DOPath(path, animTime, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InOutQuad);
        yield return new WaitForSeconds(animTime);
        col.enabled = true;
    }

    public void InitStashGiftSpell(StashGifts collectedGift, Transform giftUser, PlayerStats ownerPlayerStats) {
        relatedPlayerStats = ownerPlayerStats;
        giftType = collectedGift;
        relatedPlayer = giftUser;
        StartCoroutine(CastSpell());
    }

    public void SpellReachedOpponent() 
    {
        if(!col) col = GetComponent<SphereCollider>();
        col.enabled = false;
        transform.DOKill();
        Destroy(this.gameObject);
    }

    IEnumerator CastSpell()
    {
        if(!col) col = GetComponent<SphereCollider>();
        col.enabled = true;
        // The target is fixed at cast time, 100 units ahead of the caster's facing, so later turns
        // by the caster do not steer it. SetSpeedBased makes the 30 a speed in units per second,
        // so the full flight takes about 3.3 seconds.
        moveTween = transform.DOMove(relatedPlayer.position + relatedPlayer.forward * 100f, 30).SetSpeedBased().SetEase(Ease.Linear);
        yield return moveTween.WaitForCompletion();
        Destroy(this.gameObject);
        
    }

}
