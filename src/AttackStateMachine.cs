/*
 * Whenever the animator state carrying this behaviour is entered, the Attacking bool is cleared so
 * the attack plays once instead of re-entering.
 */
using System.Collections.Generic; using Lockstep;
using UnityEngine;
 
 //用来确保普通攻击的agent可以正常切换状态
public class AttackStateMachine : StateMachineBehaviour {

   public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Attacking",false);
    }

}
