// Plays the engine's part for the game's scripts: the frame loop, the scenes as the engine would load them, and input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Host {
	public static GameServer.GameServerStandIn server;
	public static TextWriter output = Console.Out;

	// Starts the server stand-in, points the game's REST client at it and loads the first scene.
	public static void Start(string dataDir = null) {
		EngineHost.Reset();
		EngineHost.DataPath = dataDir ?? Path.Combine(Environment.CurrentDirectory, "playdata");
		Directory.CreateDirectory(EngineHost.DataPath);
		if (server == null) {
			server = new GameServer.GameServerStandIn(EngineHost.DataPath);
			server.Start();
		}
		MadRalvarenRest.address = server.Address;
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
		SceneManager.LoadSceneAsync("_SceneSplash");
		EngineHost.Step();
	}

	public static void Stop() {
		SceneManager.sceneLoaded -= OnSceneLoaded;
		if (server != null) server.Stop();
		server = null;
	}

	// Runs one command line; false on quit.
	public static bool Command(string line) {
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0]) {
		case "wait": EngineHost.RunSeconds(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
		case "tap": output.WriteLine(Tap(w[1]) ? "tapped" : "not tapped: " + w[1]); EngineHost.Step(); break;
		case "type": output.WriteLine(Type(w[1], Rest(w, 2) ?? "") ? "typed" : "not typed: " + w[1]); EngineHost.Step(); break;
		case "choose": output.WriteLine(Choose(w[1], int.Parse(w[2])) ? "chosen" : "not chosen: " + w[1]); EngineHost.Step(); break;
		case "joystick": output.WriteLine(Joystick(F(w[1])) ? "dragged" : "no joystick shown"); EngineHost.Step(); break;
		case "demo": output.WriteLine(Demo(w[1], Rest(w, 2)) ? "done" : "no demo here"); EngineHost.Step(); break;
		case "tilt": Input.acceleration = new Vector3(F(w[1]), F(w[2]), F(w[3])); break;
		case "pause": EngineHost.SendApplicationPause(w[1] == "on"); EngineHost.Step(); break;
		case "scene": SceneManager.LoadSceneAsync(w[1]); EngineHost.Step(); EngineHost.Step(); break;
		case "show": output.Write(Show(w.Length > 1 ? w[1] : null)); break;
		case "quit": return false;
		default: output.WriteLine("unknown command: " + w[0]); break;
		}
		return true;
	}

	// The words from the given one on, or null.
	static string Rest(string[] w, int from) { return w.Length > from ? string.Join(" ", w, from, w.Length - from) : null; }

	static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	// The object at PATH: a root object's name followed by child names; else any active object whose path ends with PATH
	// (a child whose name an earlier sibling shares is named "Name#N").
	public static GameObject Find(string path) {
		string[] parts = path.Split('/');
		foreach (GameObject root in EngineHost.RootObjects()) {
			if (root == null || root.name != parts[0]) continue;
			if (parts.Length == 1) return root;
			Transform t = root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
			if (t != null) return t.gameObject;
		}
		foreach (GameObject root in EngineHost.RootObjects()) {
			GameObject found = FindEnding(root.transform, "/" + path);
			if (found != null) return found;
		}
		return null;
	}

	static GameObject FindEnding(Transform t, string suffix) {
		if (!t.gameObject.activeInHierarchy) return null;
		if (PathOf(t).EndsWith(suffix, StringComparison.Ordinal)) return t.gameObject;
		for (int i = 0; i < t.childCount; i++) {
			GameObject found = FindEnding(t.GetChild(i), suffix);
			if (found != null) return found;
		}
		return null;
	}

	static string PathOf(Transform t) { return t.parent == null ? "/" + NameOf(t) : PathOf(t.parent) + "/" + NameOf(t); }

	// A name shared with earlier siblings gets "#N", so that `tap` can pick each of them.
	static string NameOf(Transform t) {
		int same = 0;
		for (int i = 0; t.parent != null && t.parent.GetChild(i) != t; i++) {
			if (t.parent.GetChild(i).name == t.name) same++;
		}
		return same == 0 ? t.name : t.name + "#" + same;
	}

	// Whether a LockScreen object or the loading overlay covers the screen.
	public static bool IsLocked() {
		if (Loading.isLoading) return true;
		foreach (LockScreen l in UnityEngine.Object.FindObjectsOfType<LockScreen>()) {
			if (l != null && l.gameObject.activeInHierarchy) return true;
		}
		return false;
	}

	// Presses the button at PATH as a touch would.
	public static bool Tap(string path) {
		UnityEngine.UI.Selectable selectable = Usable<UnityEngine.UI.Selectable>(path);
		return selectable != null && UnityEngine.EventSystems.Pointer.Tap(selectable.gameObject);
	}

	// The selectable of type T at PATH, if a touch could reach it: active, interactable, not under a lock screen.
	static T Usable<T>(string path) where T : UnityEngine.UI.Selectable {
		GameObject go = Find(path);
		if (go == null || !go.activeInHierarchy || IsLocked()) return null;
		T selectable = go.GetComponent<T>();
		return selectable != null && selectable.IsInteractable() ? selectable : null;
	}

	// Types TEXT into the input field at PATH (replacing what it held) and ends the edit, as a player's keyboard does.
	public static bool Type(string path, string text) {
		UnityEngine.UI.InputField field = Usable<UnityEngine.UI.InputField>(path);
		if (field == null) return false;
		field.text = text;
		field.onEndEdit.Invoke(field.text);
		return true;
	}

	// Picks entry N of the list (dropdown) at PATH, as a touch on its item does.
	public static bool Choose(string path, int n) {
		UnityEngine.UI.Dropdown list = Usable<UnityEngine.UI.Dropdown>(path);
		if (list == null) return false;
		list.value = n;
		return true;
	}

	// Holds a finger on the shown joystick, X (-1 .. 1) of its half width from its centre; refused while it is hidden.
	public static bool Joystick(float x) {
		GameObject stick = Find("JoyStick");
		if (stick == null || IsLocked()) return false;
		Vector3 centre = stick.transform.position;
		return UnityEngine.EventSystems.Pointer.Drag(stick, new Vector2(centre.x + x * ((RectTransform)stick.transform).rect.width * 0.5f, centre.y));
	}

	// The example's own Demo object (SceneComponents) runs one of its commands: Toast, Pop, Fade, Move.
	static bool Demo(string command, string arg) {
		GameObject go = Find("Demo");
		if (go == null || go.GetComponent<ComponentsDemo>() == null) return false;
		if (arg == null) go.SendMessage(command);
		else go.SendMessage(command, arg);
		return true;
	}

	// The active objects under PATH (or the whole scene) with their texts.
	public static string Show(string path = null) {
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene " + SceneManager.GetActiveScene().name + (IsLocked() ? " (locked)" : ""));
		if (path != null) {
			GameObject go = Find(path);
			if (go == null) sb.AppendLine("not found: " + path);
			else ShowTree(go.transform, 0, sb);
		} else {
			foreach (GameObject root in EngineHost.RootObjects()) ShowTree(root.transform, 0, sb);
		}
		foreach (GUI.LabelRecord label in GUI.labels) sb.AppendLine("label \"" + label.text + "\"");
		return sb.ToString();
	}

	static void ShowTree(Transform t, int depth, StringBuilder sb) {
		if (!t.gameObject.activeSelf) return;
		sb.Append(' ', depth * 2).Append(NameOf(t));
		foreach (Component c in t.gameObject.GetComponents<Component>()) {
			if (c is UnityEngine.UI.Text) sb.Append(" \"").Append(((UnityEngine.UI.Text)c).text).Append('"');
			else if (c is TMPro.TMP_Text) sb.Append(" \"").Append(((TMPro.TMP_Text)c).text).Append('"');
			else if (c is UnityEngine.UI.Button) sb.Append(((UnityEngine.UI.Button)c).interactable ? " [button]" : " [button, off]");
			else if (c is UnityEngine.UI.Toggle) sb.Append(((UnityEngine.UI.Toggle)c).isOn ? " [on]" : " [off]");
			else if (c is OnOffButtonObject) sb.Append(((OnOffButtonObject)c).isOn ? " [on]" : " [off]");
		}
		sb.AppendLine();
		for (int i = 0; i < t.childCount; i++) ShowTree(t.GetChild(i), depth + 1, sb);
	}
}
