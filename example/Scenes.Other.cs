// Scenes of their own, played directly with `scene NAME` as the engine's editor plays a scene: the map editor, the
// preference scene, the acceleration display, and SceneComponents with the components no given screen opens.
using UnityEngine;
using UnityEngine.UI;

public static partial class Host {
	static partial void BuildOtherScene(string name) {
		switch (name) {
		case "SceneMapEditor": BuildMapEditor(); break;
		case "ScenePreference": BuildPreference(); break;
		case "SceneAccelerationDisplay": Make("AccelerationDisplay").AddComponent<AccelerationDisplay>(); break;
		case "SceneComponents": BuildComponents(); break;
		default: return;
		}
		// One DataManager is kept: a creator in a later scene removes its own object.
		Make("DataManagerCreator", Make("DataManagerRoot").transform).AddComponent<DataManagerCreator>();
	}

	// The editor: fields where a piece is typed ("TYPE X Y") and a map's name to save or load; buttons undo, clear, list
	// the saved maps (StageList/Caption shows the chosen one).
	static void BuildMapEditor() {
		GameObject editor = Make("MapEditor");
		MapEditManager edit = editor.AddComponent<MapEditManager>();
		edit.footHoldManager = Make("FootHolds").AddComponent<FootHoldManager>();
		edit.mapLoader = Make("MapLoader", editor.transform).AddComponent<MapLoader>();
		edit.villiansParent = Make("Villians").transform;
		edit.eventFlagParent = Make("EventFlags").transform;
		GameObject canvas = Make("Canvas");
		MakeField("Piece", canvas.transform, editor, "OnBtnSelect_Create");
		MakeField("SaveName", canvas.transform, editor, "OnBtnSelect_Save");
		MakeField("LoadName", canvas.transform, editor, "OnBtnSelect_Load");
		MakeButton("BtnUndo", canvas.transform, editor, "OnBtnSelect_Undo");
		MakeButton("BtnClear", canvas.transform, editor, "OnBtnSelect_Clear");
		GameObject list = Make("StageList", canvas.transform);
		ChangeStage change = list.AddComponent<ChangeStage>();
		change.dropdown = list.AddComponent<Dropdown>();
		change.dropdown.captionText = MakeText("Caption", list.transform);
		MakeButton("BtnFiles", canvas.transform, list, "SetFileListInDropDown");
		MakeButton("BtnChange", canvas.transform, list, "OnChaneStage");
	}

	static void BuildPreference() {
		GameObject manager = Make("SceneManager");
		manager.AddComponent<PreferenceScene>();
		GameObject canvas = Make("Canvas");
		MakeButton("BtnDefault", canvas.transform, manager, "OnBtnSelect_SetDefaultValue");
		MakeButton("BtnBack", canvas.transform, manager, "OnBtnSelect_Back");
	}

	// Toast, PopMessage, FadeInOut through `demo Toast|Pop|Fade ARG`; the igloo list; a trigger forwarding to Demo by
	// name (`demo Move X` moves the body off it); a button with the click sound.
	static void BuildComponents() {
		GameObject canvas = Make("Canvas");
		ComponentsDemo demo = Make("Demo", canvas.transform).AddComponent<ComponentsDemo>();
		demo.status = MakeText("Status", demo.transform);
		demo.igloos = Make("IglooList", canvas.transform).transform;
		for (int i = 0; i < Iglu.needStageforUpgrade.Length; i++) {
			IglooNode node = Make("IglooNode" + i, demo.igloos).AddComponent<IglooNode>();
			node.imageIgloo = node.gameObject.AddComponent<Image>();
			node.sprIgloo = node.sprIglooAlready = new Sprite[Iglu.needStageforUpgrade.Length];
			node.textUnlock = MakeText("Unlock", node.transform);
			node.textUnlockStage = MakeText("Stage", node.transform);
		}
		GameObject trigger = Make("Trigger", canvas.transform);
		trigger.AddComponent<BoxCollider2D>().isTrigger = true;
		CollideSender sender = trigger.AddComponent<CollideSender>();
		sender.Reciever = demo.gameObject;
		sender.methodName = "OnHit";
		sender.methodExitName = "OnLeave";
		demo.body = Make("Body", canvas.transform).transform;
		demo.body.gameObject.AddComponent<BoxCollider2D>();
		Make("BtnSound", canvas.transform).AddComponent<Button>().gameObject.AddComponent<UIButtonSoundEvent>();
	}
}

// Stands in for the screens that would open these components (no given file calls them).
public class ComponentsDemo : MonoBehaviour {
	public Text status;
	public Transform igloos, body;

	void Start() {
		for (int i = 0; i < igloos.childCount; i++) igloos.GetChild(i).GetComponent<IglooNode>().SetNode(i);
	}

	void Toast(string msg) { ButtonInfo.instance.CreateToast(msg, 2f); }

	void Pop(string msg) {
		GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("UI/PopMessage"), transform);
		go.GetComponent<PopMessage>().SetData(msg, PopMessage.POSITION.MIDDLE, 1f);
	}

	void Fade(string how) {
		FadeInOut fade = ((GameObject)Instantiate(Resources.Load<GameObject>("UI/FadeInOut"), transform)).GetComponent<FadeInOut>();
		if (how == "in") fade.FadeIn(() => status.text = "faded in");
		else fade.FadeOut(() => status.text = "faded out");
	}

	void Move(float x) { body.localPosition = new Vector3(x, 0f, 0f); }
	void OnHit(Collider2D other) { status.text = "entered by " + other.name; }
	void OnLeave(Collider2D other) { status.text = "left by " + other.name; }
}
