// Stand-in for the Unity engine's Coroutine (headless): one running IEnumerator and what it waits on.
using System;
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			Frame,
			EndOfFrame
		}

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal bool m_Done;

		private Wait m_Phase;
		private int m_ReadyFrame;
		private float m_ResumeTime;
		private Coroutine m_Nested;
		private AsyncOperation m_Async;
		private WWW m_WWW;
		private Coroutine m_Waiter;

		internal Coroutine(MonoBehaviour zOwner, IEnumerator zRoutine, string zMethodName)
		{
			m_Owner = zOwner;
			m_Routine = zRoutine;
			m_MethodName = zMethodName;
		}

		internal bool IsReady(Wait zPhase)
		{
			if (m_Owner.m_Destroyed)
			{
				m_Done = true;
				return false;
			}
			if (zPhase != m_Phase || Time.s_FrameCount < m_ReadyFrame)
			{
				return false;
			}
			if (m_Nested != null)
			{
				return m_Nested.m_Done;
			}
			if (m_Async != null)
			{
				return m_Async.isDone;
			}
			if (m_WWW != null)
			{
				return m_WWW.isDone;
			}
			return Time.s_Time >= m_ResumeTime;
		}

		// Runs the routine to its next yield and notes what that yield waits for.
		internal void Step()
		{
			if (m_Done)
			{
				return;
			}
			bool more;
			try
			{
				more = m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e, m_Owner);
				more = false;
			}
			if (!more || m_Done)
			{
				m_Done = true;
				// the coroutine waiting on this one goes on at once, as in the engine
				Coroutine waiter = m_Waiter;
				m_Waiter = null;
				if (waiter != null && !waiter.m_Done && waiter.m_Nested == this && !waiter.m_Owner.m_Destroyed)
				{
					waiter.Step();
				}
				return;
			}
			object y = m_Routine.Current;
			m_Phase = Wait.Frame;
			m_ReadyFrame = Time.s_FrameCount + 1;
			m_ResumeTime = 0f;
			m_Nested = null;
			m_Async = null;
			m_WWW = null;
			// Only the yield types below are told apart: any other value, null included, resumes
			// on the next frame, whereas in the engine WaitForFixedUpdate, for one, waits for the
			// next physics step instead.
			if (y is WaitForSeconds)
			{
				m_ResumeTime = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				m_Phase = Wait.EndOfFrame;
				m_ReadyFrame = EngineLoop.InFrame ? Time.s_FrameCount : Time.s_FrameCount + 1;
			}
			else if (y is Coroutine || y is IEnumerator)
			{
				Coroutine nested = y as Coroutine;
				if (nested == null)
				{
					nested = new Coroutine(m_Owner, (IEnumerator)y, null);
					EngineLoop.Track(nested);
					nested.m_Waiter = this;
					m_Nested = nested;
					nested.Step();
					return;
				}
				m_Nested = nested;
				if (!nested.m_Done)
				{
					nested.m_Waiter = this;
				}
			}
			else if (y is AsyncOperation)
			{
				m_Async = (AsyncOperation)y;
			}
			else if (y is WWW)
			{
				m_WWW = (WWW)y;
			}
		}
	}
}
