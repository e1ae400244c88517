/*
 * Holds animator, icon and label references, with a virtual OnBtnSelect that does nothing until
 * overridden.
 */
using UnityEngine;

public class IceButton : MonoBehaviour {
	public Animator ani;
	public UnityEngine.UI.Image btnIcon;
	public UnityEngine.UI.Text btnText;

	public virtual void OnBtnSelect(){

	}
}
