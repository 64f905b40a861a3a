using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Main menu controller; the round time, mode and name it edits are kept in GameConstants and
/// PlayerPrefs for the next scene.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    public CanvasScaler canvasScaler;
    public Transform timeParentTransform;
    public int selectedCharacter;
    public GameObject player;                          //current character position
    public InputField nameField;                       //used to set the Name          
    public Text roundtime;                             //current Round Time text
    public GameObject incRoundTimeButton, decRoundTimeButton, leaderboardButton;  //used to change the roundtime
    /// <summary>
    /// modeNameArray is not read anywhere in this class.
    /// </summary>
    string[] modeNameArray = new string[] { "Normal Mode", "Unlimited Time", "Battle Royale", "Solo - Capture The Flag", "Team Domination", "Capture The Flag" };
    string playerName;
    public Image muteConditionImage;                   //current mute image to display
    public Sprite soundOfImage, soundOnImage;          //2 possible images of the mute image
    string tempPlayerName;                             //used to store the name temporarily
    bool isLeaderboardConnected;
    public Text[] gameModeTextArray;                   //current selected game mode text array
    public Image[] gameModeImageArray;                 //current game mode image array
    public Text gameModeText;                          //Current selected game mode text
    RaycastHit hit;                                     //raycast for Upgrade
    Ray ray;
    Vector2 touchPos;                                   //storing current touch position
    PointerEventData eventDataCurrentPosition;          //used for understanding inbtn press
    List<RaycastResult> results;

    //Setting the player's values before start
    void Awake()
    {
        // Started first so the leaderboard button is hidden before any other setup runs.
        StartCoroutine(IsLeaderboardConnected());
        //setting data according to the ones stored in the player prefs 
        if (PlayerPrefs.HasKey("PlayerName"))
        {
            playerName = PlayerPrefs.GetString("PlayerName");
            nameField.text = playerName;
        }
        else
        {
            // Without a saved key the field shows "Player" but nothing is written to PlayerPrefs
            // until NameChanged runs.
            nameField.text = "Player";
        }
        ActivateCharacter();
    }
    void Start()
    {
        // Only these exact resolutions get a smaller canvas scale; every other size keeps the
        // inspector value.
        if (Screen.width == 1024 && Screen.height == 768 || (Screen.width == 1136 && Screen.height == 640) || (Screen.width == 960 && Screen.height == 640))
        {
            canvasScaler.scaleFactor = 0.6f;
        }
        else if (Screen.width == 1334 && Screen.height == 750)
        {
            canvasScaler.scaleFactor = 0.7f;
        }
        SetRoundTimeVars();
        CheckMuteCondition();
        if(GameConstants.Instance.GAMEMODE == GameModes.Normal || GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal)
        {
            timeParentTransform.gameObject.SetActive(true);
        }
        else if (GameConstants.Instance.GAMEMODE == GameModes.CaptureFlag)
        {
            timeParentTransform.gameObject.SetActive(false);
        }
        UpdateGameMode();

        // Coming back from another scene the doors start shut and animate open; on first entry
        // they open at once and the flag is cleared so later returns animate.
        if (!GameConstants.Instance.isGameEntrance)
        {
            SceneTransection.Instance.CloseDoorInstantly();
            StartCoroutine(SceneTransection.Instance.AnimateDoors(true));
        }
        else
        {
            SceneTransection.Instance.OpenDoorsInstantly();
            GameConstants.Instance.isGameEntrance = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
        // Clicks over UI are ignored so menu buttons do not also trigger character selection; any
        // 3D hit within 100 units opens it.
        if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject())
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 100f))
            {
                ChangeCharacterButtonPressed();
            }
        }
    }

    //This is called when the mute button is pressed
    public void MuteButtonPressed()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);
        SoundManager.Instance.ChangeMuteCondition();
        CheckMuteCondition();
    }

    //This is called on pressing the "-" button
    public void DecreaseRoundTime()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);
        // Moving down always makes room to go up again, so the opposite button is re-enabled
        // before the limit check.
        incRoundTimeButton.SetActive(true);
        // Steps of 0.25 are exact in binary, so the == 0.5 and == 2 checks in SetRoundTimeVars are
        // reached exactly.
        GameConstants.Instance.ROUNDTIMEMULTIPLIER -= 0.25f;
        SetRoundTimeVars();
    }

    //This is called on pressing the "+" button
    public void IncreaseRoundTime()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);
        decRoundTimeButton.SetActive(true);
        GameConstants.Instance.ROUNDTIMEMULTIPLIER += 0.25f;
        SetRoundTimeVars();
    }

    //This is for updating the image and text alongwith time of each mode
    private void UpdateGameMode()
    {
        switch (GameConstants.Instance.GAMEMODE)
        {
            case GameModes.Normal:
                break;
            case GameModes.BattleRoyal:
                break;
            case GameModes.CaptureFlag:
                break;
        }
        ActivateGameModeButton(); //Activating the selected button

        //Deciding the position of the time
        if(GameConstants.Instance.GAMEMODE == GameModes.Normal)
        {
            // The time panel is aligned to the row of the selected mode's button, at a fixed x of
            // -520.
            timeParentTransform.localPosition = new Vector3(-520, gameModeImageArray[1].transform.parent.transform.localPosition.y, 0);
        }
        else if (GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal)
        {
            timeParentTransform.localPosition = new Vector3(-520, gameModeImageArray[2].transform.parent.transform.localPosition.y, 0);
        }

        //updating visibility of the time based on the mode
        if (GameConstants.Instance.GAMEMODE == GameModes.Normal || GameConstants.Instance.GAMEMODE == GameModes.BattleRoyal)
        {
            timeParentTransform.gameObject.SetActive(true);
        }
        else
        {
            timeParentTransform.gameObject.SetActive(false);
        }
    }

    //This is used to select a particular game mode image
    public void ActivateGameModeButton()
    {
        // Every image and text is reset first, so only the selected mode stays highlighted
        // afterwards.
        for (int i = 0; i < gameModeImageArray.Length; i++)
        {
            gameModeImageArray[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < gameModeTextArray.Length; i++)
        {
            // DOKill stops a colour tween still running from an earlier click so it cannot
            // override the new colour.
            gameModeTextArray[i].DOKill();
            gameModeTextArray[i].DOColor(Color.black, 0.1f);
        }

        switch (GameConstants.Instance.GAMEMODE)
        {
            // Mode to slot mapping: Normal uses index 1, BattleRoyal 2, CaptureFlag 0; the arrays
            // need at least three entries.
            case GameModes.Normal:
                gameModeImageArray[1].gameObject.SetActive(true);
                gameModeTextArray[1].DOKill();
                gameModeTextArray[1].DOColor(new Color(200f/255f,58f/255f,69f/255f,1), 0.1f);
                break;
            case GameModes.BattleRoyal:
                gameModeImageArray[2].gameObject.SetActive(true);
                gameModeTextArray[2].DOKill();
                gameModeTextArray[2].DOColor(new Color(200f/255f,58f/255f,69f/255f,1), 0.1f);
                break;
            case GameModes.CaptureFlag:
                gameModeImageArray[0].gameObject.SetActive(true);
                gameModeTextArray[0].DOKill();
                gameModeTextArray[0].DOColor(new Color(200f/255f,58f/255f,69f/255f,1), 0.1f);
                break;
        }
    }

    //This is called on pressing a particular game mode button
    public void OnClickGameMode(GameModes selectedGameMode)
    {
        GameConstants.Instance.GAMEMODE = selectedGameMode;
        UpdateGameMode();
    }

    //This is called when the leaderboard button is pressed
    public void LeaderboardButtonPressed()
    {
        Debug.Log("Showing Leaderboard");
        GameServicesManager.Instance.DisplayLeaderboard();
    }

    //this is called when the name is changed
    public void NameChanged()
    {
        tempPlayerName = nameField.text;
        // Saved on every change, so an empty field is stored as an empty name.
        PlayerPrefs.SetString("PlayerName", tempPlayerName);
    }

    //This is called when the play buttom is pressed
    public void PlayButtonPressed()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);
        StartCoroutine(SceneTransectionProgress("GameScene"));
        
    }

    //This is called when the player btn is pressed
    public void ChangeCharacterButtonPressed()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);
        StartCoroutine(SceneTransectionProgress("CharacterSelection"));
    }

    IEnumerator SceneTransectionProgress(string nextSceneName)
    {
        // The scene loads only after the closing door animation has finished.
        yield return StartCoroutine(SceneTransection.Instance.AnimateDoors(false));
        SceneManager.LoadScene(nextSceneName);
    }

    //decides which character is to be activated at startup based on the last character selected
    void ActivateCharacter()
    {
        // Falls back to 0 when no character was ever saved.
        selectedCharacter = PlayerPrefs.GetInt("SelectedCharacter");
        StartCoroutine(player.GetComponent<CurrentPlayer>().ActivateCharacter(selectedCharacter));
    }

    IEnumerator IsLeaderboardConnected()
    {
        leaderboardButton.SetActive(false);
        // Polls every 0.5 seconds until connected; the button stays hidden for as long as that
        // takes.
        while (!isLeaderboardConnected)
        {
            yield return new WaitForSeconds(0.5f);
            if (GameServicesManager.Instance.IsPlayerConnected())
            {
                isLeaderboardConnected = true;
            }
        }
        leaderboardButton.SetActive(true);
    }

    //Setting the roundtime vars when changed
    void SetRoundTimeVars()
    {
        // The multiplier is in minutes; for example 1.25 gives 75 seconds, shown as "1:15".
        roundtime.text = TimeIndentation((int)(GameConstants.Instance.ROUNDTIMEMULTIPLIER * 60));
        // Only the button at the limit is hidden here; the other one is re-enabled by the press
        // handlers.
        if (GameConstants.Instance.ROUNDTIMEMULTIPLIER == 0.5f)
        {
            decRoundTimeButton.SetActive(false);
        }
        else if (GameConstants.Instance.ROUNDTIMEMULTIPLIER == 2f)
        {
            incRoundTimeButton.SetActive(false);
        }
    }

    //simple time(120 secs) --> more specific(2:00)
    string TimeIndentation(int time)
    {
        // 125 gives "2:05"; 45 gives "0:45". Values below 10 seconds would show one digit, e.g.
        // "0:5".
        if (time >= 60)
        {
            int sec = time % 60;
            int min = time / 60;

            if (sec < 10)
            {
                return min + ":0" + sec;
            }
            else
            {
                return min + ":" + sec;
            }
        }
        else
        {
            return "0:" + time;
        }
    }

    //this is to check the current mute condition
    void CheckMuteCondition()
    {
        // A value of 1 means muted, so the sound-off sprite is shown.
        if (SoundManager.Instance.CheckMuteCondition() == 1)
        {
            muteConditionImage.sprite = soundOfImage;
        }
        else
        {
            muteConditionImage.sprite = soundOnImage;
        }
    }

    bool IsPointerOverUIObject()
    {
        // Raycasts against all UI at the mouse position; any hit counts as being over UI.
        eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
