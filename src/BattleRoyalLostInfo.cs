/*
 * Shows the player's finishing place, such as "# 3", on the Battle Royale loss panel and passes
 * taps to the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleRoyalLostInfo : MonoBehaviour {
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
