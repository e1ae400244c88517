using UnityEngine;

/// <summary>
/// Searches of an object hierarchy.
/// </summary>
public static class TransformUtil
{
	/// <summary>
	/// The first component T on root or below it (depth first, inactive objects included) whose
	/// object is named name; a null name matches any object. Null when none.
	/// </summary>
	public static T FindInChildren<T>(GameObject root, string name) where T : Component
	{
		if (root == null)
		{
			return null;
		}
		return FindInChildren<T>(root.transform, name);
	}

	static T FindInChildren<T>(Transform node, string name) where T : Component
	{
		if (name == null || node.gameObject.name == name)
		{
			T found = node.GetComponent<T>();
			if (found != null)
			{
				return found;
			}
		}

		for (int i = 0; i < node.childCount; i++)
		{
			T found = FindInChildren<T>(node.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The first object named name anywhere below root (depth first, root itself excluded). Null
	/// when none.
	/// </summary>
	public static Transform FindChildToTerminal(Transform root, string name)
	{
		if (root == null)
		{
			return null;
		}

		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child.gameObject.name == name)
			{
				return child;
			}

			Transform found = FindChildToTerminal(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
