/*
 * Destroys the animated object whenever its state or its state machine is exited, with no checks.
 */
using UN = UnityEngine;


public class PopupDestroyer : UN.StateMachineBehaviour {

    public override void OnStateExit(UN.Animator animator, UN.AnimatorStateInfo stateInfo, int layerIndex)
    {
        UN.Object.Destroy(animator.gameObject);
    }

    public override void OnStateMachineExit(UN.Animator animator, int stateMachinePathHash)
    {
        UN.Object.Destroy(animator.gameObject);
    }
}
