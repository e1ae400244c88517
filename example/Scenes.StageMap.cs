// SceneStageMap_Story: the stage map manager with its field map (stage buttons made from UI/StageButton),
// the hero cursor, the selected stage's title and lock image, and the stage pass button.
using UnityEngine;

public static partial class Host {
	static partial void BuildStageMap() {
		GameObject manager = Make("SceneManager");
		StageMapSceneManager map = manager.AddComponent<StageMapSceneManager>();
		GameObject canvas = Make("Canvas");
		map.canvas = canvas.transform;
		map.fieldMap = Make("FieldMap", canvas.transform).AddComponent<FieldMap>();
		map.heroCursor = Make("HeroCursor", canvas.transform).AddComponent<HeroCursor>();
		map.stageTitleText = MakeText("StageTitle", canvas.transform);
		map.imgLock = Make("ImgLock", canvas.transform);
		map.bottomContents = (RectTransform)Make("BottomContents", canvas.transform).transform;
		UnityEngine.UI.Button pass = Make("BtnStagePass", canvas.transform).AddComponent<UnityEngine.UI.Button>();
		pass.onClick.AddPersistentCall(manager, "OnBtnSelect_StagePassCheat", "false");
		MakeText("BtnNameText", pass.transform, "Stage Pass");
	}
}
