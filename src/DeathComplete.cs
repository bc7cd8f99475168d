/*
 * Animator state behaviour that logs a message each time its state is entered.
 */
using UnityEngine;

public class DeathComplete : StateMachineBehaviour {
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log("Complete");
    }
}
