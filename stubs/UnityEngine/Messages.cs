// Stand-in for the engine's by-name message calls (Awake, Update, SendMessage, ...): cached reflection lookups.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>Methods of that name with at most one parameter, most derived first, declared on the type or its bases.</summary>
		internal static MethodInfo[] Find(Type type, string name)
		{
			lock (s_cache)
			{
				if (s_cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Flags))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
							&& !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
							list.Add(m);
				found = list.ToArray();
				s_cache[(type, name)] = found;
				return found;
			}
		}

		internal static bool Has(Type type, string name) { return Find(type, name).Length > 0; }

		/// <summary>Calls the method on one target; a thrown exception is reported and swallowed.</summary>
		internal static object Invoke(object target, string name, object arg, bool hasArg, out bool found)
		{
			found = false;
			MethodInfo[] ms = Find(target.GetType(), name);
			if (ms.Length == 0) return null;
			MethodInfo pick = null;
			object[] args = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (hasArg && ps.Length == 1 && TryConvert(arg, ps[0].ParameterType, out object conv)) { pick = m; args = new[] { conv }; break; }
				if (!hasArg && ps.Length == 0) { pick = m; args = null; break; }
			}
			if (pick == null)
			{
				foreach (MethodInfo m in ms)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) { pick = m; args = null; break; }
					if (!hasArg && ps.Length == 1)
					{
						Type pt = ps[0].ParameterType;
						pick = m; args = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null }; break;
					}
				}
			}
			if (pick == null) return null;
			found = true;
			EngineHost.EnterMainThread();
			try { return pick.Invoke(target, args); }
			catch (TargetInvocationException e) { EngineHost.ReportException(e.InnerException ?? e); }
			catch (Exception e) { EngineHost.ReportException(e); }
			return null;
		}

		internal static object Invoke(object target, string name) { return Invoke(target, name, null, false, out bool _); }

		/// <summary>Calls the method on every behaviour of the object; true when any had it.</summary>
		internal static bool Send(GameObject go, string name, object arg, bool hasArg)
		{
			// Returns false without logging when no behaviour has the method, while
			// GameObject.SendMessage, under its default RequireReceiver option, logs an error for
			// a message that finds no receiver.
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is Behaviour) || c.m_destroyed) continue;
				object r = Invoke(c, name, arg, hasArg, out bool found);
				any |= found;
				if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb && go.ComputeActive()) Coroutines.Start(mb, e, name);
			}
			return any;
		}

		internal static bool TryConvert(object value, Type to, out object result)
		{
			result = value;
			if (value == null) return !to.IsValueType;
			if (to.IsInstanceOfType(value)) return true;
			try
			{
				Type under = Nullable.GetUnderlyingType(to) ?? to;
				if (under.IsEnum)
				{
					result = value is string s ? Enum.Parse(under, s, true) : Enum.ToObject(under, value);
					return true;
				}
				if (value is string str)
				{
					if (under == typeof(bool)) { result = str == "1" || str.Equals("true", StringComparison.OrdinalIgnoreCase); return true; }
					if (under.IsPrimitive || under == typeof(decimal)) { result = Convert.ChangeType(str, under, CultureInfo.InvariantCulture); return true; }
					return false;
				}
				if (value is IConvertible && (under.IsPrimitive || under == typeof(decimal) || under == typeof(string)))
				{
					result = Convert.ChangeType(value, under, CultureInfo.InvariantCulture);
					return true;
				}
			}
			catch (Exception) { }
			return false;
		}
	}
}
