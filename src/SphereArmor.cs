using DG.Tweening;
using UnityEngine;

/// <summary>
/// A protective sphere that pushes any player or opponent touching it, except its owner.
/// </summary>
public class SphereArmor : MonoBehaviour {
	public GameObject owner;
	public Tween particleTween;
	public Tween sphereTween;
	public float sphereAmorTime = 10;
	public GameObject innerSphere;
	public GameObject innerParticle;

	/// <summary>
	/// Centres the sphere on its parent and turns it 90° around x. Until this runs, owner is unset
	/// and triggers only log.
	/// </summary>
	public void Init(GameObject armorOwner) {
		owner = armorOwner;
		transform.localPosition = Vector3.zero;
		transform.localEulerAngles = new Vector3(90,0,0);
	}

	private void OnEnable() {
		ActivateAnim(true);
	}

	private void OnDisable() {
		ActivateAnim(false);
	}

	private void ActivateAnim(bool isActive) {
		if (isActive) {
			// Each enable starts a new endless 10 s rotation on both inner objects; disable kills them.
			sphereTween = innerSphere.transform.DORotate(new Vector3(360, 360, 360), 10, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
			particleTween = innerParticle.transform.DORotate(new Vector3(360, 360, 360), 10, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
		}
		else {
			particleTween?.Kill();
			sphereTween?.Kill();
		}
	}

	private void OnTriggerEnter(Collider other) {
		if (owner) {
			if (other.CompareTag("Player")) {
				if (other.gameObject != owner) {
					// The owner is passed along, so the pushed character knows who pushed it.
					other.GetComponent<PlayerController>().PushedBySphereArmor(owner);
				}
			}
			else if (other.CompareTag("Opponent")) {
				if (other.gameObject != owner) {
					other.GetComponent<OpponentController>().PushedBySphereArmor(owner);
				}
			}
		}
		else {
			Debug.Log("No Owner");
		}
	}
}
