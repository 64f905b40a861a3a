/*
 * Turns a name label to face away from the current main camera, so its text reads correctly from
 * the camera's side.
 */
using UnityEngine;


public class PlayerNameLookAtMainCam : MonoBehaviour {
    PlayerController playerController;

    void Start() {
        playerController = GameManager.Instance.playerController;
    }

    void Update() {
        if (playerController) {
            // Mirroring the camera position through this object places the look target directly
            // behind it, relative to the camera.
            transform.LookAt(2 * transform.position - playerController.currentMainCam.transform.position);
        }
    }
}
