// Stand-in for the engine's coroutine machinery: YieldInstruction and its kinds, Coroutine, and the scheduler run by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
		public WaitForEndOfFrame() { }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	/// <summary>
	/// Unlike Unity's AsyncOperation, this stub has no public progress, priority or completed
	/// event: the value in m_progress is never exposed, and isDone becomes true only through
	/// Complete.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_isDone;
		internal float m_progress;

		public bool isDone { get { return m_isDone; } }
		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			m_isDone = true;
			m_progress = 1f;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { None, Frame, Seconds, EndOfFrame, Custom, Async, Routine }

		internal MonoBehaviour m_owner;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal Wait m_wait;
		internal int m_waitFrame;
		internal double m_until;
		internal object m_waitOn;

		internal Coroutine() { }

		internal bool Ready(bool endOfFrame)
		{
			if (m_done) return false;
			if (m_wait == Wait.EndOfFrame) return endOfFrame;
			if (endOfFrame || Time.s_frameCount <= m_waitFrame) return false;
			switch (m_wait)
			{
				case Wait.Seconds: return Time.s_time >= m_until - 1e-6;
				case Wait.Custom: return !((CustomYieldInstruction)m_waitOn).keepWaiting;
				case Wait.Async: return ((AsyncOperation)m_waitOn).isDone;
				case Wait.Routine: return ((Coroutine)m_waitOn).m_done;
				default: return true;
			}
		}

		/// <summary>Runs the routine until its next yield (or its end).</summary>
		internal void Advance()
		{
			while (!m_done)
			{
				IEnumerator top = m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					EngineHost.ReportException(e);
					Coroutines.Finish(this);
					return;
				}
				if (m_done) return;
				if (!moved)
				{
					m_stack.Pop();
					if (m_stack.Count == 0) { Coroutines.Finish(this); return; }
					continue;
				}
				object y = top.Current;
				m_waitFrame = Time.s_frameCount;
				m_waitOn = y;
				if (y is CustomYieldInstruction) m_wait = Wait.Custom;
				else if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
				else if (y is WaitForSeconds w) { m_wait = Wait.Seconds; m_until = Time.s_time + w.m_Seconds; }
				else if (y is WaitForEndOfFrame) m_wait = Wait.EndOfFrame;
				else if (y is AsyncOperation) m_wait = Wait.Async;
				else if (y is Coroutine) m_wait = Wait.Routine;
				else m_wait = Wait.Frame;
				return;
			}
		}
	}

	/// <summary>The scheduler: every running coroutine, resumed by EngineHost in the coroutine and end-of-frame phases.</summary>
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> s_all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { m_owner = owner, m_methodName = methodName };
			c.m_stack.Push(routine);
			s_all.Add(c);
			c.Advance();
			return c;
		}

		internal static void Finish(Coroutine c)
		{
			c.m_done = true;
			c.m_stack.Clear();
		}

		internal static void Stop(Coroutine c) { Finish(c); }

		internal static void StopWhere(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_all.ToArray())
				if (!c.m_done && ReferenceEquals(c.m_owner, owner) && match(c)) Finish(c);
		}

		/// <summary>Resumes every coroutine whose wait is over; endOfFrame selects the WaitForEndOfFrame ones.</summary>
		internal static void Run(bool endOfFrame)
		{
			Coroutine[] snapshot = s_all.ToArray();
			foreach (Coroutine c in snapshot)
			{
				if (c.m_done) continue;
				MonoBehaviour o = c.m_owner;
				if (o.m_destroyed || o.m_gameObject == null || o.m_gameObject.m_destroyed) { Finish(c); continue; }
				bool ready;
				try { ready = c.Ready(endOfFrame); }
				catch (Exception e) { EngineHost.ReportException(e); Finish(c); continue; }
				if (ready) c.Advance();
			}
			s_all.RemoveAll(c => c.m_done);
		}

		internal static void Clear()
		{
			foreach (Coroutine c in s_all) c.m_done = true;
			s_all.Clear();
		}
	}
}
