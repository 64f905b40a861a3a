using UnityEngine;

public class AttackAnimBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clears the flag on exit so the fighter can move and attack again.
        animator.SetBool("isAttacking", false);
    }
}
