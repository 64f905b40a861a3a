using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one character from a prebuilt set and gives it an animator that plays a random clip.
/// </summary>
public class CurrentPlayer : MonoBehaviour
{
    public Transform charactersParent;                          //used to store the instantiation of the current player
    public int currentPlayer;                                   //current player number
    public RuntimeAnimatorController controller;                //controller to connect all the animations
    public Avatar avatar;                                       //stores avtar
    Animator currAnimator;                                      //used to set the animation

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public IEnumerator ActivateCharacter(int characterIndex)
    {
        currentPlayer = characterIndex;
        // characterIndex must be a valid child index of charactersParent, or GetChild throws.
        charactersParent.GetChild(currentPlayer).gameObject.SetActive(true);
        // The chosen child is moved out before the parent is destroyed, so only that character
        // survives.
        charactersParent.GetChild(currentPlayer).SetParent(transform);
        Destroy(charactersParent.gameObject);
        // Waits a short moment before the Animator is added, once the reparenting and Destroy have
        // taken effect.
        yield return new WaitForSeconds(0.01f);
        currAnimator = gameObject.AddComponent<Animator>();
        currAnimator.runtimeAnimatorController = controller;
        currAnimator.avatar = avatar;
        // Random.Range with ints excludes the upper bound, so the state is named "1" to "6"; the
        // controller needs states with those names.
        currAnimator.Play(Random.Range(1, 7).ToString());
    }
}
