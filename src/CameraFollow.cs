/*
 * Keeps the camera at the offset from the player that was measured in Awake. InitCam snaps the
 * camera to that offset. Unless the fast debug game is on, it then starts 100 units back and
 * glides in over 3 s. isInited is set only after the glide, so Update does not fight the tween.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CameraFollow : MonoBehaviour {

    public GameObject player;
    private Vector3 firstPosDiff;
    private bool isInited;

    private void Awake() {

        if (player) {
            firstPosDiff = player.transform.position - transform.position;
        }
    }

    private void OnEnable() {
        // This runs only when a GameManager exists, because AnimateCam reads its debug flag.
        if (!isInited && GameManager.Instance) {
            InitCam(true);
        }

    }

    void Update() {
        if (isInited && player) {
            transform.position = player.transform.position - firstPosDiff;
        }
    }

    public void InitCam(bool isZooming) {

        transform.position = player.transform.position - firstPosDiff;
        StartCoroutine(AnimateCam(isZooming));

    }
    private IEnumerator AnimateCam(bool isZooming) {
        if (isZooming && !GameManager.Instance.isDebugfastGame) {
            Vector3 targetPos = transform.position;
            transform.position -= transform.forward * 100;
            transform.DOMove(targetPos, 3f).SetEase(Ease.InOutQuad);
            yield return new WaitForSeconds(3);
        }
        isInited = true;
    }
}
