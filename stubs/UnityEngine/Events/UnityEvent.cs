// Stand-in for UnityEngine.Events.UnityEventBase / UnityEvent / UnityEvent<T0>: persistent calls
// (target object, method name, optional argument) that are delivered by name, as SendMessage does, also to an inactive target.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
	/// <summary>One call set up in the prefab/scene data: target.SendMessage(methodName[, argument]).</summary>
	[Serializable]
	public sealed class PersistentCall
	{
		public GameObject target;
		public string methodName;
		/// <summary>The argument as written in the data; null for none.</summary>
		public string argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		// Persistent calls are copied (with their targets remapped) when the owner is instantiated.
		internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary>Adds a persistent call: on Invoke, target.SendMessage(method, argument converted to the method's parameter type).</summary>
		public void AddPersistentCall(GameObject target, string method, string argument)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = method, argument = argument });
		}

		/// <summary>Runs the persistent calls. dynamicArg is the event's own argument (UnityEvent&lt;T0&gt;), used when the data gives none.</summary>
		protected void InvokePersistentCalls(bool hasDynamicArg, object dynamicArg)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
				Type paramType;
				bool hasOneParam = FindParameterType(call.target, call.methodName, out paramType);
				if (call.argument != null)
				{
					object value = hasOneParam ? ConvertArgument(call.argument, paramType) : call.argument;
					Deliver(call, value);
				}
				else if (hasDynamicArg && hasOneParam && (dynamicArg == null || paramType.IsInstanceOfType(dynamicArg)))
				{
					Deliver(call, dynamicArg);
				}
				else
				{
					Deliver(call, null);
				}
			}
		}

		/// <summary>As in the engine, a persistent call reaches its target's method even while the target is inactive.</summary>
		static void Deliver(PersistentCall call, object arg)
		{
			if (!Messages.Send(call.target, call.methodName, arg, arg != null))
				Console.Error.WriteLine("UnityEvent: " + call.methodName + " has no receiver on " + call.target.name);
		}

		/// <summary>True when a behaviour on the target has a one-parameter method of that name; gives its parameter type.</summary>
		static bool FindParameterType(GameObject target, string method, out Type paramType)
		{
			paramType = null;
			foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
			{
				for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != method) continue;
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 1) { paramType = ps[0].ParameterType; return true; }
					}
				}
			}
			return false;
		}

		/// <summary>Converts the data's text to int, float, bool, an enum or keeps it a string.</summary>
		public static object ConvertArgument(string text, Type type)
		{
			if (type == null || type == typeof(string) || type == typeof(object)) return text;
			try
			{
				if (type == typeof(int)) return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
				if (type == typeof(float)) return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
				if (type == typeof(bool)) return bool.Parse(text);
				if (type.IsEnum) return Enum.Parse(type, text, true);
				return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				Debug.LogError("UnityEvent: cannot convert \"" + text + "\" to " + type.Name + ": " + e.Message);
				return text;
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void Invoke()
		{
			InvokePersistentCalls(false, null);
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		/// <summary>A persistent call without a data argument gets arg0.</summary>
		public void Invoke(T0 arg0)
		{
			InvokePersistentCalls(true, arg0);
		}
	}
}
