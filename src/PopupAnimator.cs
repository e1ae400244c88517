/*
 * On leaving its state, destroys the animated object unless it has a CommonPopupPanel with
 * isDontDestroy set. Objects without a panel are always destroyed.
 */
using UN = UnityEngine;
public class PopupAnimator : UN.StateMachineBehaviour {
    
    public override void OnStateExit(UN.Animator animator, UN.AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator != null && animator.gameObject != null && animator.gameObject.GetComponent<CommonPopupPanel>() != null)
        {
            if (!animator.gameObject.GetComponent<CommonPopupPanel>().isDontDestroy)
            {
                Destroy(animator.gameObject);
            }
        }
        else
        {
            Destroy(animator.gameObject);
        }
    }
}
