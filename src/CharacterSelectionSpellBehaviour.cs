/*
 * Clears the animator's isCastingSpell flag whenever the animation state this behaviour is
 * attached to is exited.
 */
using UnityEngine;

public class CharacterSelectionSpellBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("isCastingSpell", false);
    }
}
