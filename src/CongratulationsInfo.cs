/*
 * Shows the player's finishing place, such as "# 1", on the congratulations panel and passes taps
 * to the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CongratulationsInfo : MonoBehaviour
{
    public Text infoText;
    public InGameUIManager inGameUIManager;
    public void Init(int playerOrder)
    {
        infoText.text = "# " + playerOrder.ToString();
    }

    public void PanelPressed()
    {
        inGameUIManager.EndGameInfoPanelPassed();
    }
}
