// Stand-in for the Unity engine's MonoBehaviour (headless): script messages (found by name) and coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awakened;
		internal bool m_Live;      // OnEnable has run and OnDisable has not
		internal bool m_Started;

		internal override void OnEnabledChanged()
		{
			Refresh();
		}

		// Runs Awake once the object is active, then OnEnable/OnDisable as the live state changes.
		internal void Refresh()
		{
			if (m_Destroyed || (object)m_GameObject == null)
			{
				return;
			}
			bool active = m_GameObject.activeInHierarchy;
			if (active && !m_Awakened)
			{
				m_Awakened = true;
				EngineLoop.CallMessage(this, "Awake");
				if (m_Destroyed)
				{
					return;
				}
				active = m_GameObject.activeInHierarchy;
			}
			SetLive(active && m_Enabled);
			if (!active)
			{
				// an inactive object runs no coroutines, even those of a disabled script
				StopAllCoroutines();
			}
		}

		internal void SetLive(bool zLive)
		{
			if (m_Live == zLive || (zLive && m_Destroyed))
			{
				return;
			}
			m_Live = zLive;
			if (zLive)
			{
				EngineLoop.CallMessage(this, "OnEnable");
			}
			else
			{
				EngineLoop.CallMessage(this, "OnDisable");
			}
		}

		internal override void DestroyComponent(bool zCallbacks)
		{
			if (zCallbacks)
			{
				SetLive(false);
				if (m_Awakened && !m_Destroyed)
				{
					EngineLoop.CallMessage(this, "OnDestroy");
				}
			}
			base.DestroyComponent(zCallbacks);
			EngineLoop.Forget(this);
		}

		#region coroutines
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartRoutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return StartRoutine(routine, methodName);
		}

		private Coroutine StartRoutine(IEnumerator zRoutine, string zMethodName)
		{
			if (zRoutine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (m_Destroyed || (object)m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.Start(this, zRoutine, zMethodName);
		}

		public void StopCoroutine(string methodName)
		{
			EngineLoop.StopCoroutines(this, c => c.m_MethodName == methodName);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this, c => true);
		}
		#endregion
	}
}
