/*
 * Resets the isCastingSpell animator flag when the attached spell state exits.
 */
using UnityEngine;

public class SpellAnimBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("isCastingSpell", false);
    }
}
