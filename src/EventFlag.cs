/*
 * Base type for stage objects that react to the hero. Subclasses override the OnFlagOn hooks.
 * SetData and ToJsonData load and save the local position, and ToJsonData also writes the type.
 */
using UnityEngine;

public class EventFlag : MonoBehaviour 
{
	public enum TYPE
	{
		/// <summary>
		/// Starting at -1 puts fish at 0, and max is the count of regular kinds.
		/// </summary>
		bonus_score_mark = -1,

		fish,
		fish_fly,
		fish_surface,
		max
	}

	public TYPE type = TYPE.fish;

	public virtual void OnFlagOn()
	{
		EFDebug.Log("EventFlag :: OnFlagOn()");
	}

	public virtual void OnFlagOn(Collider2D collision)
	{
		EFDebug.Log("EventFlag :: OnFlagOn()");
	}

	public virtual void SetData(LitJson.JsonData data)
	{
		int type = JsonIO.getIntValue(data, "type");
		float x = JsonIO.getFloatValue(data, "x");
		float y = JsonIO.getFloatValue(data, "y");


		transform.localPosition = new Vector3(x, y);
	}

	public virtual void ToJsonData(LitJson.JsonWriter writer)
	{
		EventFlag ef = transform.GetComponent<EventFlag>();

		writer.WritePropertyName("type");
		writer.Write((int)ef.type);
		writer.WritePropertyName("x");
		// Rounds through text to two decimals. For example, 1.234 is formatted as "1.23" and
		// written as 1.23.
		writer.Write(double.Parse(transform.localPosition.x.ToString("0.00")));
		writer.WritePropertyName("y");
		writer.Write(double.Parse(transform.localPosition.y.ToString("0.00")));
	}
}
