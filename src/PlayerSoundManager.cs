/*
 * Plays a random attack or death clip on one AudioSource, taking the male or female clip lists
 * according to isMale, and plays nothing unless SoundManager's MUTECONDITION is 0. CheckGender
 * sets isMale from the character index held by this object's OpponentController, or by its
 * PlayerController when there is no OpponentController. Only indices listed in femalePlayers give
 * a female voice.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSoundManager : MonoBehaviour
{
    public bool isMale;
    public AudioSource playerAudioSource;

    [Header("Player Sounds")]
    public List<AudioClip> maleAttackClips;
    public List<AudioClip> femaleAttackClips;
    public List<AudioClip> maleDeathClips;
    public List<AudioClip> femaleDeathClips;

    [Header("Sex Checker")]
    int[] femalePlayers = new int[] { 0, 9, 14, 17, 28 };
    int[] malePlayers = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 10, 11, 12, 13, 15, 16, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27};
    int currentPlayer;
    bool isSexFound;

    #region //Default Methods And Custom Methods

    // Start is called before the first frame update
    void Start()
    {
    }

    #endregion

    #region //Player Sound Manager

    public void PlayAttackSound()
    {
        if (SoundManager.Instance.MUTECONDITION == 0)
        {
            if (isMale)
            {
                // The integer Random.Range excludes its upper bound, so this picks an index from 0
                // to Count - 1, and an empty list throws.
                playerAudioSource.clip = maleAttackClips[Random.Range(0, maleAttackClips.Count)];
            }
            else
            {
                playerAudioSource.clip = femaleAttackClips[Random.Range(0, femaleAttackClips.Count)];
            }
            playerAudioSource.Play();
        }
    }

    public void PlayDeathSound()
    {
        if (SoundManager.Instance.MUTECONDITION == 0)
        {
            if (isMale)
            {
                playerAudioSource.clip = maleDeathClips[Random.Range(0, maleDeathClips.Count)];
            }
            else
            {
                playerAudioSource.clip = femaleDeathClips[Random.Range(0, femaleDeathClips.Count)];
            }
            playerAudioSource.Play();
        }
    }

    #endregion

    public void CheckGender()
    {
        // OpponentController is checked first and wins if both components exist.
        if (GetComponent<OpponentController>())
        {
            currentPlayer = GetComponent<OpponentController>().currentPlayer;
        }
        else
        {
            currentPlayer = GetComponent<PlayerController>().currentPlayer;
        }

        for (int i = 0; i < femalePlayers.Length; i++)
        {
            if (currentPlayer == femalePlayers[i])
            {
                isMale = false;
                isSexFound = true;
                // Setting i to the array length ends the loop after the first match.
                i = femalePlayers.Length;
            }
        }

        // Any index not in femalePlayers, such as 3, leaves isSexFound false and is treated as
        // male.
        if (!isSexFound)
        {
            isMale = true;
        }
    }
}
