// SceneCutAnimation: the cut scene manager, the cut's caption and the skip button.
using UnityEngine;

public static partial class Host {
	static partial void BuildCutScene() {
		GameObject manager = Make("SceneManager");
		GameObject canvas = Make("Canvas");
		manager.AddComponent<CutSceneManager>().cutText = MakeText("CutText", canvas.transform);
		MakeButton("BtnSkip", canvas.transform, manager, "OnBtnSelect_Skip");
	}
}
