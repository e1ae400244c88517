using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Command queue run on the frame loop, one command at a time: each command starts when the one before it has
/// completed (CommandComplete), either by itself (waits) or by the code it started (scene loads, the countdown).
/// </summary>
public class Batch : MonoBehaviour {
	public enum CommandType {
		NONE = 0,
		LOAD_SCENE,
		WAIT_FOR_SECONDS,
		WAIT_FOR_END_OF_FRAME,
		STATE_GO_BACK,
		TUTORIAL_TILT,
		COUNTDOWN_ANI,
		MOVE_NEXT_STAGE,
		MOVE_NEXT_FIELD,
		STAGE_MOVE_COMPLETE,
	}

	class Command {
		public CommandType type;
		public object param;
	}

	private static Batch _instance = null;
	public static Batch instance {
		get {
			if (_instance == null)
				Create();
			return _instance;
		}
	}

	public static bool instanceEnabled {
		get { return _instance != null; }
	}

	public static Batch Create() {
		if (_instance == null) {
			GameObject go = new GameObject("Batch");
			go.AddComponent<Batch>();
		}
		return _instance;
	}

	Queue<Command> commands = new Queue<Command>();
	Command current = null;
	bool isRun = false;

	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy() {
		if (_instance == this)
			_instance = null;
	}

	public void AddCommand(CommandType type, object param = null) {
		commands.Enqueue(new Command { type = type, param = param });
	}

	/// <summary>
	/// Starts the queue if it is not running already.
	/// </summary>
	public void RunCommand() {
		if (isRun)
			return;
		isRun = true;
		NextCommand();
	}

	public bool IsRun() {
		return isRun;
	}

	public CommandType GetCurrentCommand() {
		return current == null ? CommandType.NONE : current.type;
	}

	/// <summary>
	/// Ends the running command and starts the next one.
	/// </summary>
	public void CommandComplete() {
		if (current == null)
			return;
		current = null;
		NextCommand();
	}

	void NextCommand() {
		if (commands.Count == 0) {
			isRun = false;
			return;
		}
		current = commands.Dequeue();
		Execute(current);
	}

	void Execute(Command command) {
		switch (command.type) {
		case CommandType.LOAD_SCENE:
			// GameSceneManager completes it when the scene has loaded.
			if (command.param is GameSceneManager.TYPE)
				GameSceneManager.LoadScene((GameSceneManager.TYPE)command.param);
			else if (command.param is string)
				GameSceneManager.LoadScene((string)command.param);
			else
				CommandComplete();
			break;
		case CommandType.STATE_GO_BACK:
			// Completed by GameSceneManager like a scene load.
			if (!GameSceneManager.GoPreviewScene())
				GameSceneManager.LoadScene(GameSceneManager.TYPE.STAGE_MAP);
			break;
		case CommandType.WAIT_FOR_SECONDS:
			StartCoroutine(WaitSeconds(command, command.param == null ? 0f : System.Convert.ToSingle(command.param)));
			break;
		case CommandType.WAIT_FOR_END_OF_FRAME:
			StartCoroutine(WaitEndOfFrame(command));
			break;
		case CommandType.TUTORIAL_TILT:
			if (PlayManager.instanceEnabled)
				PlayManager.instance.TutorialTiltView();
			CommandComplete();
			break;
		case CommandType.COUNTDOWN_ANI:
			// GameStartCount completes it when the countdown animation ends.
			if (PlayManager.instanceEnabled)
				PlayManager.instance.CountGame();
			else
				CommandComplete();
			break;
		case CommandType.MOVE_NEXT_STAGE:
			// Completed when the cursor has walked to the next stage.
			StageMapManager.instance.MoveNextStage(CommandComplete);
			break;
		case CommandType.MOVE_NEXT_FIELD:
			StageMapManager.instance.MoveNextField(CommandComplete);
			break;
		case CommandType.STAGE_MOVE_COMPLETE:
			GameManager.instance.LockScreen(false, "stage_pass");
			CommandComplete();
			break;
		default:
			CommandComplete();
			break;
		}
	}

	IEnumerator WaitSeconds(Command command, float seconds) {
		yield return new WaitForSeconds(seconds);
		if (current == command)
			CommandComplete();
	}

	IEnumerator WaitEndOfFrame(Command command) {
		yield return new WaitForEndOfFrame();
		if (current == command)
			CommandComplete();
	}
}
