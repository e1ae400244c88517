using System.Collections.Generic;
using UnityEngine;

namespace GG
{
	/// <summary>
	/// Map editor's undo history shared by every object manager: the objects in the order they were
	/// placed.
	/// </summary>
	public static class AllObjectManager
	{
		static List<GameObject> history = new List<GameObject>();

		public static void AddObjectToLast(GameObject obj)
		{
			history.Add(obj);
		}

		/// <summary>
		/// Drops the last entry; the manager that placed the object removes the object itself.
		/// </summary>
		public static void RemoveLastObject()
		{
			if (history.Count > 0)
			{
				history.RemoveAt(history.Count - 1);
			}
		}

		public static void Clear()
		{
			history.Clear();
		}
	}
}
