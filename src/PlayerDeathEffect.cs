/*
 * Spins the object endlessly around its local y axis, one turn every 2 s.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerDeathEffect : MonoBehaviour {

	private void OnEnable()
	{
        transform.DORotate(new Vector3(0,360,0), 2, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
    }

    private void OnDestroy()
    {
        // Kills this transform's tweens so the endless loop stops with the object.
        transform.DOKill();
    }
}
