/*
 * Shows the Capture the Flag result, swapping the happy and sad leaf decorations and the message
 * for a win or a loss, and passes taps to the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptureFlagGameEnd : MonoBehaviour {
    public Text infoText;
    public InGameUIManager inGameUIManager;
    public GameObject sadLeaves,happyLeaves;
    public void Init(bool isGameWon)
    {
        // Each branch turns one leaf set on and the other off, so the panel looks right even if it
        // is shown again with a different result.
        if (isGameWon)
        {
            happyLeaves.SetActive(true);
            sadLeaves.SetActive(false);
            infoText.text = "Your Team Has Won";
        }
        else
        {
            happyLeaves.SetActive(false);
            sadLeaves.SetActive(true);
            infoText.text = "Opponent Team Has Won";
        }
    }

    public void PanelPressed()
    {
        inGameUIManager.EndGameInfoPanelPassed();
    }
}
