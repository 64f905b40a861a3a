/*
 * Runs the character selection screen. It spawns one copy of the players object per character in a
 * row along the x axis, slides the main camera between them, and sets the select button's label
 * and icon for the character in view from its unlock rule. Unlock and selection state lives in
 * PlayerPrefs under "SelectedCharacter" and "IsCharacter{n}Unlocked" keys, and the gem total comes
 * from GameConstants. Start must run first, because it captures the camera's starting position and
 * the character count that every navigation method uses. Selecting an unlocked character saves it,
 * plays a spell animation, then animates the door transition and loads the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelectionManager : MonoBehaviour
{
    /// <summary>
    /// Holds one entry per character, indexed by character index. Every lookup here indexes it
    /// directly, so it needs at least as many entries as there are characters to browse.
    /// </summary>
    public CharacterUnlockCondition unlockConditionAsset;

    public GameObject rateUsPanel;

    public GameObject nextButton;
    public GameObject prevButton;
    public GameObject backButton;
    public GameObject players;

    public Text unlockButtonText;

    /// <summary>
    /// This is public, but Start overwrites it with the child count of the players object's
    /// charactersParent, and that count bounds Next/Prev navigation.
    /// </summary>
    public int characterCount;
    public Text totalKanjiText;

    public GameObject selectedCharacterEffect;
    /// <summary>
    /// Holds the spawned clones in index order, so createdCharacters[i] is character i, and the
    /// select animation looks up the chosen one by currentCharacter.
    /// </summary>
    private List<GameObject> createdCharacters;
    private Animator selectedCharacterAnimator;

    /// <summary>
    /// Index of the character in view. It starts at the saved selection and moves by one per
    /// Next/Prev press.
    /// </summary>
    private int currentCharacter;
    private GameObject createdCharacter;
    private GameObject mainCam;

    public Image selectButtonConditionalImage;

    public Sprite check;
    public Sprite select;
    public Sprite death;
    public Sprite watchAd;
    public Sprite rateUs;
    public Sprite kanji;

    void Start()
    {
        // The door transition is closed at once and then animated with true as the scene appears;
        // leaving the scene animates it with false before loading.
        SceneTransection.Instance.CloseDoorInstantly();
        rateUsPanel.SetActive(false);
        StartCoroutine(SceneTransection.Instance.AnimateDoors(true));

        createdCharacters = new List<GameObject>();

        // PlayerPrefs.GetInt returns 0 when the key is absent, so on a first run character 0 is
        // shown.
        currentCharacter = PlayerPrefs.GetInt("SelectedCharacter");

        totalKanjiText.text = GameConstants.Instance.KANJI.ToString();
        CheckUnlockConditionForCharacter(currentCharacter);
        mainCam = Camera.main.gameObject;
        // The camera position must be read before CreateCharacters and the final camera move,
        // because both place things relative to it. The field initializers at the bottom are
        // replaced here.
        characterCount = players.GetComponent<CurrentPlayer>().charactersParent.childCount;
        camStartingX = mainCam.transform.position.x;
        camStartingZ = mainCam.transform.position.z;
        camStartingY = mainCam.transform.position.y;

        CreateCharacters();


        InitButtonsButtons();

        // Jumps to the saved character without a tween. With spacing 1.5 and currentCharacter 2,
        // the camera sits 3 units left of its start.
        mainCam.transform.position = new Vector3(camStartingX - (currentCharacter * characterSpacing), camStartingY, camStartingZ);
    }

    void CreateCharacters()
    {
        for (int i = 0; i < characterCount; i++)
        {
            // Character i sits i * characterSpacing left of the camera start, plus one more unit.
            // Moving the camera by the same step keeps each viewed character at the same spot on
            // screen; for i = 3 the character is at startX - 5.5.
            createdCharacter = Instantiate(players, new Vector3(camStartingX - (i * characterSpacing) - 1, 0.55f, camStartingZ), Quaternion.identity);
            createdCharacter.transform.eulerAngles = new Vector3(0, 90, 0);
            createdCharacter.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
            createdCharacters.Add(createdCharacter);
            // Each clone runs ActivateCharacter with its own index, which is what makes the clones
            // differ from one another.
            StartCoroutine(createdCharacter.GetComponent<CurrentPlayer>().ActivateCharacter(i));
        }
    }

    public void BackButtonPressed()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);

        // Passing false skips the selection animation and only plays the door transition before
        // loading the main menu.
        StartCoroutine(AnimateSelectedCharAndGoToMainMenu(false));
    }

    public void SelectButtonPressed()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);

        SelectButtonExecutions(currentCharacter);

    }

    public void NextButtonPressed()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);
        // The index is clamped to the last character. A press at the end still refreshes the label
        // and re-targets the camera, but the view does not move.
        if (currentCharacter < characterCount - 1)
        {
            currentCharacter += 1;
        }

        CheckUnlockConditionForCharacter(currentCharacter);


        // DOMove tweens the camera over 0.25 seconds to the same x formula Start uses.
        mainCam.transform.DOMove(new Vector3(camStartingX - (currentCharacter * characterSpacing), camStartingY, camStartingZ), 0.25f);
        // A forward move always leaves a previous character, so Prev is shown. Next hides once
        // index + 1 reaches characterCount.
        prevButton.SetActive(true);

        if (currentCharacter + 1 >= characterCount)
        {
            nextButton.SetActive(false);
        }
    }

    public void PrevButtonPressed()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);


        // Mirrors NextButtonPressed: the index is clamped at 0, Next is shown again, and Prev
        // hides at the first character.
        if (currentCharacter > 0)
        {
            currentCharacter -= 1;
        }
        CheckUnlockConditionForCharacter(currentCharacter);

        mainCam.transform.DOMove(new Vector3(camStartingX - (currentCharacter * characterSpacing), camStartingY, camStartingZ), 0.25f);
        nextButton.SetActive(true);

        if (currentCharacter <= 0)
        {
            prevButton.SetActive(false);
        }
    }

    public void RateUsConfirmed()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);
        Application.OpenURL("market://details?id=com.lanrotro.samurai.io.sword.master");
        // The character is marked unlocked as soon as the store page is requested. The button is
        // switched to Select directly here rather than by rerunning
        // CheckUnlockConditionForCharacter.
        PlayerPrefs.SetInt("IsCharacter" + currentCharacter + "Unlocked", 1);
        unlockButtonText.text = "Select";
        selectButtonConditionalImage.sprite = select;
        RateUsClosed();
    }
    public void RateUsClosed()
    {
        SoundManager.Instance.PlaySound(Sound.ButtonClick);
        rateUsPanel.SetActive(false);
    }

    /// <summary>
    /// Sets the initial arrow visibility from the saved index. With 5 characters and index 4, Prev
    /// shows and Next hides.
    /// </summary>
    void InitButtonsButtons()
    {
        if (currentCharacter <= 0)
        {
            prevButton.SetActive(false);
        }
        else
        {
            prevButton.SetActive(true);
        }

        if (currentCharacter + 1 >= characterCount)
        {
            nextButton.SetActive(false);
        }
        else
        {
            nextButton.SetActive(true);
        }
    }

    /// <summary>
    /// The parameter shadows the field, and all callers pass currentCharacter. The method only sets
    /// the button text and icon, except for the two kill rules, which also write the unlock flag
    /// once their threshold is met.
    /// </summary>
    void CheckUnlockConditionForCharacter(int currentCharacter)
    {
        // Characters with rule NONE skip every unlock check and always show as Select or Selected.
        if (unlockConditionAsset.characterUnlockConditions[currentCharacter].unlockCondition != CharacterUnlockConditions.NONE)
        {
            // The saved selection is checked before the unlock flag, so the current pick reads
            // Selected.
            if (PlayerPrefs.GetInt("SelectedCharacter") == currentCharacter)
            {
                unlockButtonText.text = "Selected";
                selectButtonConditionalImage.sprite = check;
            }
            else if (PlayerPrefs.GetInt("IsCharacter" + currentCharacter + "Unlocked") == 1)
            {
                unlockButtonText.text = "Select";
                selectButtonConditionalImage.sprite = select;
            }
            else
            {
                switch (unlockConditionAsset.characterUnlockConditions[currentCharacter].unlockCondition)
                {
                    case CharacterUnlockConditions.INAPP:
                        unlockButtonText.text = "Unlock for 1$";
                        selectButtonConditionalImage.sprite = select;
                        break;
                    case CharacterUnlockConditions.KANJI:
                        unlockButtonText.text = unlockConditionAsset.characterUnlockConditions[currentCharacter].totalKanjiCount + " Gems";
                        selectButtonConditionalImage.sprite = kanji;
                        break;
                    case CharacterUnlockConditions.RATE:
                        unlockButtonText.text = "Rate Us";
                        selectButtonConditionalImage.sprite = select;
                        break;
                    case CharacterUnlockConditions.TOTALKILL:
                        // Kill rules unlock when the character is viewed. With totalKillCount 50
                        // and 30 lifetime kills, the label reads "Kill 30/50 opponents"; at 50 or
                        // more, the flag is saved and the label becomes Select.
                        if (GameConstants.Instance.TOTALKILL >= unlockConditionAsset.characterUnlockConditions[currentCharacter].totalKillCount)
                        {
                            PlayerPrefs.SetInt("IsCharacter" + currentCharacter + "Unlocked", 1);
                            unlockButtonText.text = "Select";
                            selectButtonConditionalImage.sprite = select;
                        }
                        else
                        {
                            unlockButtonText.text = "Kill " + GameConstants.Instance.TOTALKILL + "/" + unlockConditionAsset.characterUnlockConditions[currentCharacter].totalKillCount + " opponents";
                            selectButtonConditionalImage.sprite = death;
                        }
                        break;
                    case CharacterUnlockConditions.TOTALKILLINROUND:
                        // Same pattern, but checked against the kills of the last round rather
                        // than the lifetime total.
                        if (GameConstants.Instance.TOTALKILLONROUND >= unlockConditionAsset.characterUnlockConditions[currentCharacter].totalKillInRoundCount)
                        {
                            PlayerPrefs.SetInt("IsCharacter" + currentCharacter + "Unlocked", 1);
                            unlockButtonText.text = "Select";
                            selectButtonConditionalImage.sprite = select;
                        }
                        else
                        {
                            unlockButtonText.text = "Kill " + GameConstants.Instance.TOTALKILLONROUND + "/" + unlockConditionAsset.characterUnlockConditions[currentCharacter].totalKillInRoundCount + " opponent on single Round";
                            selectButtonConditionalImage.sprite = death;

                        }
                        break;
                    case CharacterUnlockConditions.WATCHAD:
                        unlockButtonText.text = "Watch Ad";
                        selectButtonConditionalImage.sprite = watchAd;
                        break;
                }
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("SelectedCharacter") == currentCharacter)
            {
                unlockButtonText.text = "Selected";
                selectButtonConditionalImage.sprite = check;
            }
            else
            {
                unlockButtonText.text = "Select";
                selectButtonConditionalImage.sprite = select;
            }
        }
    }

    /// <summary>
    /// Saves the unlock for whichever character currentCharacter points at when this runs, and
    /// switches its button to Select.
    /// </summary>
    public void VideoCompleted()
    {
        Debug.Log("Video completed for character " + currentCharacter);
        PlayerPrefs.SetInt("IsCharacter" + currentCharacter + "Unlocked", 1);
        unlockButtonText.text = "Select";
        selectButtonConditionalImage.sprite = select;
    }

    /// <summary>
    /// Handles the select button. Unlocked or NONE characters are saved as the selection and the
    /// exit sequence starts; locked ones act on their unlock rule. A successful gem unlock only
    /// changes the button, so a second press is needed to select the character.
    /// </summary>
    void SelectButtonExecutions(int currentCharacter)
    {
        if (unlockConditionAsset.characterUnlockConditions[currentCharacter].unlockCondition != CharacterUnlockConditions.NONE)
        {
            if (PlayerPrefs.GetInt("IsCharacter" + currentCharacter + "Unlocked") == 1)
            {
                // The selection is saved before the animation starts, so the main menu reads the
                // new index.
                PlayerPrefs.SetInt("SelectedCharacter", currentCharacter);
                StartCoroutine(AnimateSelectedCharAndGoToMainMenu(true));
            }
            else
            {
                switch (unlockConditionAsset.characterUnlockConditions[currentCharacter].unlockCondition)
                {
                    // The in-app rule and both kill rules only log here. Kill unlocks are written
                    // in CheckUnlockConditionForCharacter when the character is viewed.
                    case CharacterUnlockConditions.INAPP:
                        Debug.Log("In app Executions");
                        break;
                    case CharacterUnlockConditions.KANJI:
                        Debug.Log("Check Kanji Condition");
                        // Spends the gem cost only when it is affordable. With a cost of 500 and
                        // 700 held, 200 remain and the new total is shown.
                        if (GameConstants.Instance.KANJI >= unlockConditionAsset.characterUnlockConditions[currentCharacter].totalKanjiCount)
                        {
                            GameConstants.Instance.KANJI -= unlockConditionAsset.characterUnlockConditions[currentCharacter].totalKanjiCount;
                            totalKanjiText.text = GameConstants.Instance.KANJI.ToString();
                            PlayerPrefs.SetInt("IsCharacter" + currentCharacter + "Unlocked", 1);
                            unlockButtonText.text = "Select";
                            selectButtonConditionalImage.sprite = select;
                        }
                        else
                        {
                            // DOComplete finishes any running punch first, so rapid taps do not
                            // leave the text offset.
                            totalKanjiText.transform.DOComplete();
                            totalKanjiText.transform.DOPunchPosition(new Vector3(0, 50, 0), 0.5f, 10, 0.5f);
                            selectButtonConditionalImage.sprite = kanji;
                        }
                        break;
                    case CharacterUnlockConditions.RATE:
                        // Only opens the panel; the unlock is written in RateUsConfirmed.
                        rateUsPanel.SetActive(true);
                        break;
                    case CharacterUnlockConditions.TOTALKILL:
                        Debug.Log("Check Total Kill condition");
                        break;
                    case CharacterUnlockConditions.TOTALKILLINROUND:
                        Debug.Log("Check Total kill on round Condition");
                        break;
                    case CharacterUnlockConditions.WATCHAD:
                        Debug.Log("Watch Ad");
                        // Only requests a rewarded ad tagged CharacterSelected; nothing is
                        // unlocked here.
                        AdsManager.Instance.ShowRewardedAd(RewardedAdRewardTypes.CharacterSelected);
                        break;
                }
            }
        }
        else
        {
            PlayerPrefs.SetInt("SelectedCharacter", currentCharacter);
            StartCoroutine(AnimateSelectedCharAndGoToMainMenu(true));
        }
    }

    /// <summary>
    /// Shared exit path for Back and Select. With true, the back and arrow buttons are hidden so
    /// currentCharacter cannot change mid-animation, the chosen clone plays its spell with the
    /// effect moved onto it, and the coroutine polls once per frame until isCastingSpell is false
    /// on that animator.
    /// </summary>
    IEnumerator AnimateSelectedCharAndGoToMainMenu(bool isNewCharacterSelected)
    {
        if (isNewCharacterSelected)
        {
            backButton.SetActive(false);
            prevButton.SetActive(false);
            nextButton.SetActive(false);

            selectedCharacterAnimator = createdCharacters[currentCharacter].GetComponent<Animator>();
            selectedCharacterAnimator.Play("CharacterSelectedSpell");
            selectedCharacterAnimator.SetBool("isCastingSpell", true);
            selectedCharacterEffect.transform.position = selectedCharacterAnimator.gameObject.transform.position;
            selectedCharacterEffect.SetActive(true);


            // This class only ever sets isCastingSpell to true, so the loop ends when something on
            // the animator side clears it.
            while (selectedCharacterAnimator.GetBool("isCastingSpell"))
            {
                yield return new WaitForEndOfFrame();
            }

        }
        // Yielding on the nested coroutine makes the scene load happen only after the door
        // animation ends.
        yield return StartCoroutine(SceneTransection.Instance.AnimateDoors(false));
        SceneManager.LoadScene("MainMenu");

    }


    /// <summary>
    /// These are defaults only; Start replaces the three camera values with the main camera's
    /// position before any use. characterSpacing is both the x gap between characters and the
    /// camera step per press.
    /// </summary>
    float camStartingX = -200f, camStartingZ = -100f, camStartingY = 1;
    float characterSpacing = 1.5f;
}
