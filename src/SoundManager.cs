using UnityEngine;

/// <summary>
/// Plays the game's sounds, one AudioSource per Sound, while the stored mute state is 0.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioClip[] soundClips;                      //indexed by Sound
    private AudioSource[] audioSources;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
        }
        else
            Destroy(this.gameObject);
    }

    private void Init()
    {
        audioSources = new AudioSource[soundClips.Length];
        for (int i = 0; i < soundClips.Length; i++)
        {
            audioSources[i] = gameObject.AddComponent<AudioSource>();
            audioSources[i].clip = soundClips[i];
        }
    }

    /// <summary>
    /// 0 is sound on, 1 is muted.
    /// </summary>
    public int MUTECONDITION
    {
        get
        {
            return PlayerPrefs.GetInt("MUTECONDITION");
        }
        set
        {
            PlayerPrefs.SetInt("MUTECONDITION", value);
        }
    }

    public void ChangeMuteCondition()
    {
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
            audioSources[(int)sound].Play();
        }
    }

    public void StopSound(Sound sound)
    {
        audioSources[(int)sound].Stop();
    }
}
