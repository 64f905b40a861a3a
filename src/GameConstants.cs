/*
 * Singleton that keeps fixed gameplay tuning values and persists player progress in PlayerPrefs.
 * The uppercase properties read PlayerPrefs directly on every get. Their setters write both a
 * private field and PlayerPrefs, and the getters read only PlayerPrefs. Awake runs
 * FirstTimeExecutions, which seeds the round time multiplier on the first launch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameConstants : MonoBehaviour {

	public static GameConstants Instance;

	int currentKanji;

	int currentScore;

	float currentRoundTimeMultiplier;

    public bool isGameEntrance=true;

    int totalKillOnRound;

    int roundWithoutAds;

    int totalKill;

    /// <summary>
    /// Fixed tuning values exposed through the read-only properties below; they are not persisted.
    /// </summary>
    private float powerAttackDuration=7f;

    private int captureFlagWinTreshold=3;

    private float captureFlagDeadWaitTreshold = 10f;

    private float normalDeadWaitTreshold=2f;


    GameModes gameMode;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            FirstTimeExecutions();
                
        }
        else
            Destroy(this.gameObject);
        
    }

    public float CaptureFlagDeadWaitTreshold
    {
        get { return captureFlagDeadWaitTreshold; }
    }

    public float NormalDeadWaitTreshold
    {
        get { return normalDeadWaitTreshold; }
    }

    public int CaptureFlagWinTreshold
    {
        get { return captureFlagWinTreshold; }
    }

    public float PowerAttackDuration
    {
        get { return powerAttackDuration; }
    }

    /// <summary>
    /// PlayerPrefs.GetFloat returns 0 for a missing key, so this property reads 1 only after
    /// FirstTimeExecutions or an explicit set.
    /// </summary>
    public float ROUNDTIMEMULTIPLIER
    {
        get
        {
            return PlayerPrefs.GetFloat("RoundTimeMultiplier");
        }
        set
        {
            currentRoundTimeMultiplier = value;
            PlayerPrefs.SetFloat("RoundTimeMultiplier",currentRoundTimeMultiplier);
        }
    }

    public int KANJI
    {
        get
        {
            return PlayerPrefs.GetInt("Kanji");
        }
        set
        {
            currentKanji = value;
            PlayerPrefs.SetInt("Kanji",currentKanji);
        }
    }

    public int SCORE
    {
        get
        {
            return PlayerPrefs.GetInt("Score");
        }
        set
        {
            currentScore = value;

            PlayerPrefs.SetInt("Score", currentScore);
        }
    }

    public int TOTALKILL
    {
        get
        {
            return PlayerPrefs.GetInt("TotalKill");
        }
        set
        {
            totalKill = value;


            PlayerPrefs.SetInt("TotalKill", totalKill);
        }
    }

    public int TOTALKILLONROUND
    {
        get
        {
            return PlayerPrefs.GetInt("TotalKillOnRound");
        }
        set
        {
            // The stored value only grows: with 5 stored, setting 3 is ignored and setting 7
            // stores 7.
            if(value >= PlayerPrefs.GetInt("TotalKillOnRound"))
            {
                totalKillOnRound = value;


                PlayerPrefs.SetInt("TotalKillOnRound", totalKillOnRound);  
            }
            
        }
    }

    public int ROUNDWITHOUTADS
    {
        get
        {
            return PlayerPrefs.GetInt("RoundWithoutAds");
        }
        set
        {
            roundWithoutAds = value;


            PlayerPrefs.SetInt("RoundWithoutAds", roundWithoutAds);
        }
    }

    public void FirstTimeExecutions()
    {
        // Keyed on the presence of this flag, so the block runs once per device's PlayerPrefs
        // unless those are cleared.
        if (!PlayerPrefs.HasKey("FirstTimeExecutions"))
        {
            //Only Gets Executed Upon Starting Game First Time
            PlayerPrefs.SetInt("FirstTimeExecutions",1);
            ROUNDTIMEMULTIPLIER = 1;
        }
    }

    /// <summary>
    /// The stored integer maps as 0 to Normal, 1 to CaptureFlag and 2 to BattleRoyal, and any other
    /// value, including a missing key read as 0, falls back to Normal.
    /// </summary>
    public GameModes GAMEMODE
    {
        get
        {
            if(PlayerPrefs.GetInt("GameMode")==0)
            {
                gameMode = GameModes.Normal;

                return GameModes.Normal;
            }

           else if (PlayerPrefs.GetInt("GameMode") == 1)
            {
                gameMode = GameModes.CaptureFlag;

                return GameModes.CaptureFlag;
            }

            else if (PlayerPrefs.GetInt("GameMode") == 2)
            {
                gameMode = GameModes.BattleRoyal;

                return GameModes.BattleRoyal;
            }

            else
            {
                gameMode = GameModes.Normal;
                return GameModes.Normal;
            }
        }
        // The setter is the inverse mapping, and any other enum value is stored as 0, so it reads
        // back as Normal.
        set
        {
            gameMode = value;

            if (gameMode == GameModes.Normal)
            {
                PlayerPrefs.SetInt("GameMode", 0);
            
            }
            else if (gameMode == GameModes.CaptureFlag)
            {
                PlayerPrefs.SetInt("GameMode", 1);
            
            }
            else if (gameMode == GameModes.BattleRoyal)
            {
                PlayerPrefs.SetInt("GameMode", 2);
             
            }
            else
            {
                PlayerPrefs.SetInt("GameMode", 0);
            }
        }
    }

}
