using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A foothold the hero lands on and jumps from. A sliding foothold moves from side to side, a
/// breaking one gives way after one landing. Every active foothold is listed in `all` so the hero
/// can find where it lands.
/// </summary>
public class FootHold : MonoBehaviour
{
	public enum TYPE
	{
		NORMAL = 0,
		SLIDE,
		BREAK,
		MAX
	}

	public static List<FootHold> all = new List<FootHold>();

	/// <summary>
	/// Kept in footHoldType, the name prefab data sets it by.
	/// </summary>
	public TYPE type
	{
		get { return footHoldType; }
		set { footHoldType = value; }
	}
	public TYPE footHoldType = TYPE.NORMAL;
	public int objId;

	/// <summary>
	/// Width of the top the hero can land on, centred on the foothold's x.
	/// </summary>
	public float width = 2f;

	public float slideSpeed = 1.5f;
	public float slideRange = 2f;

	public bool isBroken;
	public int trampleCount;

	float slideOriginX;
	float slideDir = 1f;

	void Awake()
	{
		slideOriginX = transform.localPosition.x;
	}

	void OnEnable()
	{
		if (!all.Contains(this))
		{
			all.Add(this);
		}
	}

	void OnDisable()
	{
		all.Remove(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	void Update()
	{
		// slides only in play, not while placed in the map editor
		if (type != TYPE.SLIDE || isBroken || !PlayManager.instanceEnabled)
		{
			return;
		}

		Vector3 pos = transform.localPosition;
		pos.x += slideDir * slideSpeed * Time.deltaTime;
		if (pos.x > slideOriginX + slideRange)
		{
			pos.x = slideOriginX + slideRange;
			slideDir = -1f;
		}
		else if (pos.x < slideOriginX - slideRange)
		{
			pos.x = slideOriginX - slideRange;
			slideDir = 1f;
		}
		transform.localPosition = pos;
	}

	public float topY
	{
		get { return transform.position.y; }
	}

	public bool CanLand()
	{
		return !isBroken && gameObject.activeInHierarchy;
	}

	/// <summary>
	/// True when x lies over the top of this foothold.
	/// </summary>
	public bool IsOver(float x)
	{
		float half = width * 0.5f;
		float cx = transform.position.x;
		return x >= cx - half && x <= cx + half;
	}

	/// <summary>
	/// The hero landed on this foothold.
	/// </summary>
	public void OnTrample()
	{
		trampleCount++;
		if (type == TYPE.BREAK)
		{
			isBroken = true;
			Destroy(gameObject, 0.3f);
		}
	}

	public void SetData(LitJson.JsonData data)
	{
		float x = JsonIO.getFloatValue(data, "x");
		float y = JsonIO.getFloatValue(data, "y");
		transform.localPosition = new Vector3(x, y, 0f);
		slideOriginX = x;
		if (data.Keys.Contains("w"))
		{
			width = JsonIO.getFloatValue(data, "w", width);
		}
	}

	public void ToJsonData(LitJson.JsonWriter writer)
	{
		writer.WritePropertyName("type");
		writer.Write((int)type);
		writer.WritePropertyName("x");
		writer.Write(double.Parse(transform.localPosition.x.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture));
		writer.WritePropertyName("y");
		writer.Write(double.Parse(transform.localPosition.y.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture));
	}
}
