// Stand-in for iTween (the tweening library): MoveTo/ScaleTo/FadeTo/ValueTo as time-based tweens run by a component on the target, with onupdate/oncomplete sent by SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch
	}

	public enum LoopType { none, loop, pingPong }

	private enum Kind { Move, Scale, Fade, Value }

	private enum ValueKind { Float, Vector2, Vector3, Color }

	private static readonly List<iTween> running = new List<iTween>();

	// The tween's settings, read from the Hashtable.
	private Kind kind;
	private Hashtable args;
	private float duration;
	private float delay;
	private EaseType easeType;
	private LoopType loopType;
	private bool ignoreTimeScale;
	private bool isLocal;

	// Progress.
	private float elapsed;
	private bool started;
	private bool reverse;
	private bool finished;

	// Start and end values, taken when the tween starts (after its delay).
	private Vector3 fromVector, toVector;
	private Color fromColor, toColor;
	private float fromFloat, toFloat;
	private ValueKind valueKind;
	private List<KeyValuePair<Component, float>> fadeTargets;

	public static Hashtable Hash(params object[] args)
	{
		// An odd number of arguments throws here, where iTween itself logs an error and returns
		// null.
		if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs key/value pairs");
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.Fade, args); }

	public static void ValueTo(GameObject target, Hashtable args)
	{
		if (args == null || !args.ContainsKey("from") || !args.ContainsKey("to"))
			throw new ArgumentException("iTween.ValueTo needs \"from\" and \"to\"");
		Launch(target, Kind.Value, args);
	}

	/// <summary>Stops and removes every tween on the object.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in Running()) {
			if (t.gameObject == target) t.Dispose();
		}
	}

	private static List<iTween> Running()
	{
		running.RemoveAll(t => t == null);
		return new List<iTween>(running);
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null) throw new ArgumentNullException("target");
		Hashtable table = new Hashtable();
		if (args != null) {
			// Keys are matched without regard to case, as the library does.
			foreach (DictionaryEntry e in args) table[e.Key.ToString().ToLowerInvariant()] = e.Value;
		}
		// A new tween replaces a running tween of the same kind on the same object.
		foreach (iTween t in Running()) {
			if (t.gameObject == target && t.kind == kind && !t.finished) t.Dispose();
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(kind, table);
		running.Add(tween);
		if (tween.duration <= 0f && tween.delay <= 0f) tween.Tick(0f);
	}

	private void Setup(Kind kind, Hashtable table)
	{
		this.kind = kind;
		args = table;
		duration = ToFloat(Get("time"), 1f);
		// With "speed" and no "time", the tween lasts one second here, while iTween works out the
		// time from the distance divided by the speed.
		if (args.ContainsKey("speed") && !args.ContainsKey("time")) duration = 1f;
		delay = ToFloat(Get("delay"), 0f);
		easeType = ParseEnum(Get("easetype"), EaseType.easeOutExpo);
		loopType = ParseLoop(Get("looptype"));
		ignoreTimeScale = ToBool(Get("ignoretimescale"), false);
		isLocal = ToBool(Get("islocal"), false);
	}

	void Update()
	{
		if (finished) return;
		if (args == null) { Destroy(this); return; } // a copy made by Instantiate: the tween is not carried over
		Tick(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
	}

	void OnDestroy()
	{
		running.Remove(this);
	}

	private void Tick(float dt)
	{
		elapsed += dt;
		if (elapsed < delay) return;
		if (!started) {
			started = true;
			TakeValues();
		}
		float t = duration > 0f ? (elapsed - delay) / duration : 1f;
		bool reachedEnd = t >= 1f;
		if (reachedEnd) t = 1f;
		Apply(Ease(easeType, reverse ? 1f - t : t));
		if (!reachedEnd) return;

		switch (loopType) {
		case LoopType.loop:
			elapsed = delay;
			SendCallback("oncomplete", "oncompletetarget", Get("oncompleteparams"));
			break;
		case LoopType.pingPong:
			elapsed = delay;
			reverse = !reverse;
			SendCallback("oncomplete", "oncompletetarget", Get("oncompleteparams"));
			break;
		default:
			finished = true;
			Dispose();
			SendCallback("oncomplete", "oncompletetarget", Get("oncompleteparams"));
			break;
		}
	}

	private void Dispose()
	{
		finished = true;
		running.Remove(this);
		Destroy(this);
	}

	private void TakeValues()
	{
		Transform tr = transform;
		switch (kind) {
		case Kind.Move:
			fromVector = isLocal ? tr.localPosition : tr.position;
			toVector = TargetVector("position", fromVector, true);
			break;
		case Kind.Scale:
			fromVector = tr.localScale;
			toVector = TargetVector("scale", fromVector, false);
			break;
		case Kind.Fade:
			// The end alpha here is each target's starting alpha times the amount, so a sprite at
			// 0.5 faded to 1 stays at 0.5, where iTween tweens the alpha to the given value
			// itself.
			fromFloat = 1f;
			toFloat = ToFloat(args.ContainsKey("alpha") ? Get("alpha") : Get("amount"), 0f);
			fadeTargets = new List<KeyValuePair<Component, float>>();
			CollectFadeTargets(tr, ToBool(Get("includechildren"), true));
			break;
		case Kind.Value:
			object from = Get("from"), to = Get("to");
			if (from is Vector3 || to is Vector3) {
				valueKind = ValueKind.Vector3;
				fromVector = (Vector3)from; toVector = (Vector3)to;
			} else if (from is Vector2 || to is Vector2) {
				valueKind = ValueKind.Vector2;
				Vector2 a = (Vector2)from, b = (Vector2)to;
				fromVector = new Vector3(a.x, a.y, 0f); toVector = new Vector3(b.x, b.y, 0f);
			} else if (from is Color || to is Color) {
				valueKind = ValueKind.Color;
				fromColor = (Color)from; toColor = (Color)to;
			} else {
				// Numbers of any type (the game passes ints) tween as float.
				valueKind = ValueKind.Float;
				fromFloat = ToFloat(from, 0f); toFloat = ToFloat(to, 0f);
			}
			break;
		}
	}

	private Vector3 TargetVector(string key, Vector3 current, bool position)
	{
		Vector3 result = current;
		object v = Get(key);
		if (v is Vector3) result = (Vector3)v;
		else if (v is Vector2) { Vector2 v2 = (Vector2)v; result = new Vector3(v2.x, v2.y, current.z); }
		else if (v is Transform) {
			Transform other = (Transform)v;
			result = position ? (isLocal ? other.localPosition : other.position) : other.localScale;
		}
		if (args.ContainsKey("x")) result.x = ToFloat(Get("x"), result.x);
		if (args.ContainsKey("y")) result.y = ToFloat(Get("y"), result.y);
		if (args.ContainsKey("z")) result.z = ToFloat(Get("z"), result.z);
		return result;
	}

	private void Apply(float p)
	{
		switch (kind) {
		case Kind.Move: {
			Vector3 v = Lerp(fromVector, toVector, p);
			if (isLocal) transform.localPosition = v; else transform.position = v;
			SendCallback("onupdate", "onupdatetarget", Get("onupdateparams"));
			break;
		}
		case Kind.Scale:
			transform.localScale = Lerp(fromVector, toVector, p);
			SendCallback("onupdate", "onupdatetarget", Get("onupdateparams"));
			break;
		case Kind.Fade:
			float factor = fromFloat + (toFloat - fromFloat) * p;
			foreach (KeyValuePair<Component, float> target in fadeTargets) {
				if (target.Key == null) continue;
				Color c = ColorOf(target.Key);
				c.a = target.Value * factor;
				SetColor(target.Key, c);
			}
			SendCallback("onupdate", "onupdatetarget", Get("onupdateparams"));
			break;
		case Kind.Value:
			object value;
			switch (valueKind) {
			case ValueKind.Vector3: value = Lerp(fromVector, toVector, p); break;
			case ValueKind.Vector2: { Vector3 v = Lerp(fromVector, toVector, p); value = new Vector2(v.x, v.y); break; }
			case ValueKind.Color:
				value = new Color(fromColor.r + (toColor.r - fromColor.r) * p, fromColor.g + (toColor.g - fromColor.g) * p,
					fromColor.b + (toColor.b - fromColor.b) * p, fromColor.a + (toColor.a - fromColor.a) * p);
				break;
			default: value = fromFloat + (toFloat - fromFloat) * p; break;
			}
			SendCallback("onupdate", "onupdatetarget", value);
			break;
		}
	}

	// Fading works on the colour of the object's sprite renderers and UI graphics (children included
	// unless "includechildren" is false): the alpha becomes its starting value times the tweened amount.
	private void CollectFadeTargets(Transform tr, bool children)
	{
		AddFadeTarget(tr.gameObject.GetComponent<SpriteRenderer>());
		AddFadeTarget(tr.gameObject.GetComponent<UnityEngine.UI.Graphic>());
		if (!children) return;
		for (int i = 0; i < tr.childCount; i++) CollectFadeTargets(tr.GetChild(i), true);
	}

	private void AddFadeTarget(Component c)
	{
		if (c == null) return;
		if (c.GetType().GetProperty("color") == null) return;
		fadeTargets.Add(new KeyValuePair<Component, float>(c, ColorOf(c).a));
	}

	private static Color ColorOf(Component c)
	{
		System.Reflection.PropertyInfo p = c.GetType().GetProperty("color");
		return p != null && p.PropertyType == typeof(Color) ? (Color)p.GetValue(c) : new Color(1f, 1f, 1f, 1f);
	}

	private static void SetColor(Component c, Color color)
	{
		System.Reflection.PropertyInfo p = c.GetType().GetProperty("color");
		if (p != null && p.PropertyType == typeof(Color) && p.CanWrite) p.SetValue(c, color);
	}

	private void SendCallback(string nameKey, string targetKey, object argument)
	{
		string method = Get(nameKey) as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = Get(targetKey) as GameObject;
		if (target == null) target = gameObject;
		if (target == null) return;
		target.SendMessage(method, argument, SendMessageOptions.DontRequireReceiver);
	}

	private object Get(string key) { return args.ContainsKey(key) ? args[key] : null; }

	private static Vector3 Lerp(Vector3 a, Vector3 b, float p)
	{
		return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
	}

	private static float ToFloat(object v, float fallback)
	{
		if (v == null) return fallback;
		if (v is string) {
			float f;
			return float.TryParse((string)v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : fallback;
		}
		try { return Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture); }
		catch (InvalidCastException) { return fallback; }
	}

	private static bool ToBool(object v, bool fallback)
	{
		if (v is bool) return (bool)v;
		if (v is string) { bool b; return bool.TryParse((string)v, out b) ? b : fallback; }
		return fallback;
	}

	private static EaseType ParseEnum(object v, EaseType fallback)
	{
		if (v is EaseType) return (EaseType)v;
		EaseType e;
		if (v is string && Enum.TryParse((string)v, true, out e)) return e;
		return fallback;
	}

	private static LoopType ParseLoop(object v)
	{
		if (v is LoopType) return (LoopType)v;
		LoopType l;
		if (v is string && Enum.TryParse((string)v, true, out l)) return l;
		return LoopType.none;
	}

	/// <summary>Maps linear progress t (0..1) through the easing curve.</summary>
	private static float Ease(EaseType type, float t)
	{
		const float back = 1.70158f;
		switch (type) {
		case EaseType.linear: return t;
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
		case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		case EaseType.easeInCubic: return t * t * t;
		case EaseType.easeOutCubic: return 1f - (float)Math.Pow(1f - t, 3);
		case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
		case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
		case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
		case EaseType.easeInOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
		case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
		case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		case EaseType.easeInOutExpo:
			if (t <= 0f || t >= 1f) return t;
			return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
		case EaseType.easeInBack: return t * t * ((back + 1f) * t - back);
		case EaseType.easeOutBack: { float u = t - 1f; return u * u * ((back + 1f) * u + back) + 1f; }
		case EaseType.easeInOutBack: {
			float s = back * 1.525f;
			return t < 0.5f
				? (float)(Math.Pow(2 * t, 2) * ((s + 1) * 2 * t - s)) / 2f
				: (float)(Math.Pow(2 * t - 2, 2) * ((s + 1) * (t * 2 - 2) + s) + 2) / 2f;
		}
		default: return t; // the remaining curves run linearly here
		}
	}
}
