using UnityEngine;

/// <summary>
/// Bottom bar of ButtonInfo: the title's buttons on the title screen, the back button on the other screens.
/// </summary>
public class BottomButton : UIButton {
	public GameObject titleGroup;
	public GameObject backGroup;

	public override void Init(bool _isOn, GameSceneManager.TYPE scene = GameSceneManager.TYPE.NONE) {
		base.Init(_isOn, scene);

		bool isTitle = scene == GameSceneManager.TYPE.TITLE;
		if (titleGroup != null)
			titleGroup.SetActive(isTitle);
		if (backGroup != null)
			backGroup.SetActive(!isTitle);
	}
}
