/*
 * Forwards a click on the attached Button to the main menu manager, passing this object's
 * configured game mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeButton : MonoBehaviour
{
    public MainMenuManager mainMenuManager;
    public GameModes currGameMode;
    private Button currButton;
    // Start is called before the first frame update
    void Start()
    {
        // Uses the Button on the same object and registers the listener in code at Start.
        if (!currButton)
        {
            currButton = this.GetComponent<Button>();
        }
        currButton.onClick.AddListener(GameModeButtonPressed);
    }

    public void GameModeButtonPressed()
    {
        mainMenuManager.OnClickGameMode(currGameMode);
    }

}
