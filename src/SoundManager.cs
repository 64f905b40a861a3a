using UnityEngine;

/// <summary>
/// Plays the game's sounds while the stored mute state is 0.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioSource[] soundSources;                  //one per Sound, with its clip

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this.gameObject);
    }

    /// <summary>
    /// 0 is sound on, 1 is muted.
    /// </summary>
    public int MUTECONDITION
    {
        get
        {
            // An unset key reads as 0, so a fresh install starts with sound on.
            return PlayerPrefs.GetInt("MUTECONDITION");
        }
        set
        {
            PlayerPrefs.SetInt("MUTECONDITION", value);
        }
    }

    public void ChangeMuteCondition()
    {
        // Any stored value other than 0 counts as muted and toggles to 0.
        MUTECONDITION = MUTECONDITION == 0 ? 1 : 0;
    }

    public int CheckMuteCondition()
    {
        return MUTECONDITION;
    }

    public void PlaySound(Sound sound)
    {
        if (MUTECONDITION == 0)
        {
            // Throws if soundSources has fewer entries than there are Sound values.
            soundSources[(int)sound].Play();
        }
    }

    public void StopSound(Sound sound)
    {
        // Unlike PlaySound, this stops the sound even while muted.
        soundSources[(int)sound].Stop();
    }
}
