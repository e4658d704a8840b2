// Stand-in for UnityEngine's YieldInstruction, Coroutine, WaitForSeconds, WaitForFixedUpdate and WaitForEndOfFrame (Unity 4 API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> s_Running = new List<Coroutine>();
		readonly MonoBehaviour m_Owner;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		double m_Until;
		int m_Frame;
		bool m_Done;

		// Runs at once up to the first yield, as Unity does.
		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
			s_Running.Add(this);
			Advance();
		}

		void Advance()
		{
			m_Frame = Time.frameCount;
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(); return; }
				if (m_Done) return;
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) { Finish(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
				m_Wait = y;
				if (y is WaitForSeconds w) m_Until = Time.time + w.m_Seconds;
				return;
			}
		}

		void Finish() { m_Done = true; s_Running.Remove(this); }

		// phase 0: after Update; 1: after a fixed step; 2: end of frame.
		bool Due(int phase)
		{
			if (m_Wait is WaitForFixedUpdate) return phase == 1;
			if (m_Wait is WaitForEndOfFrame) return phase == 2;
			if (phase != 0 || m_Frame == Time.frameCount) return false;
			if (m_Wait is WaitForSeconds) return Time.s_Time >= m_Until - 1e-6;
			if (m_Wait is Coroutine c) return c.m_Done;
			PropertyInfo done = m_Wait == null ? null : m_Wait.GetType().GetProperty("isDone");
			return done == null || done.PropertyType != typeof(bool) || (bool)done.GetValue(m_Wait);
		}

		internal static void Resume(int phase)
		{
			foreach (Coroutine c in s_Running.ToArray())
				if (!c.m_Done && c.Due(phase)) c.Advance();
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Running.ToArray())
				if (ReferenceEquals(c.m_Owner, owner)) c.Finish();
		}
	}
}
