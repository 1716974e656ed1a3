// Stand-in for the Unity engine's player loop (headless, internal): the object registry, script messages, coroutines and the frame order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives a headless frame loop over shared static lists. GameObject constructors and
	/// AttachComponent register objects and scripts. Each frame, RunFrame first runs pending Start
	/// calls. It then runs FixedUpdate as many times as fixed steps fit before Time.s_Time,
	/// followed by Update, coroutines waiting a frame, LateUpdate, due destroys, end-of-frame
	/// coroutines and due destroys again. Messages are found by reflection on the script's own
	/// classes and cached per type, name and argument type, including lookups that found nothing.
	/// They are invoked through Call, which logs exceptions rather than letting them escape.
	/// RunPhase runs pending Starts again before each phase, so a script made live mid-frame gets
	/// Start before that phase reaches it. Reset empties every list without running messages.
	/// </summary>
	internal static class EngineLoop
	{
		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<(Type, string, Type), MethodInfo> s_MethodCache = new Dictionary<(Type, string, Type), MethodInfo>();

		internal static bool InFrame;

		#region registry
		internal static void CollectHierarchy(GameObject zRoot, List<GameObject> zList)
		{
			zList.Add(zRoot);
			foreach (Transform child in zRoot.m_Transform.m_Children.ToArray())
			{
				CollectHierarchy(child.m_GameObject, zList);
			}
		}

		// Runs Awake/OnEnable/OnDisable on a hierarchy whose active state may have changed.
		internal static void RefreshHierarchy(GameObject zRoot)
		{
			List<GameObject> list = new List<GameObject>();
			CollectHierarchy(zRoot, list);
			foreach (GameObject go in list)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null)
					{
						mb.Refresh();
					}
				}
			}
		}

		internal static void Forget(MonoBehaviour zBehaviour)
		{
			s_Behaviours.Remove(zBehaviour);
			StopCoroutines(zBehaviour, c => true);
		}

		// Live objects of a type, in creation order: components and GameObjects (active ones unless zAll), ScriptableObjects.
		internal static Object[] CollectObjects(Type zType, bool zAll)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in s_GameObjects)
			{
				if (go.m_Destroyed || (!zAll && !go.activeInHierarchy))
				{
					continue;
				}
				if (zType.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_Components)
				{
					if (zType.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			foreach (ScriptableObject so in s_ScriptableObjects)
			{
				if (zType.IsInstanceOfType(so))
				{
					found.Add(so);
				}
			}
			Array result = Array.CreateInstance(zType, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}
		#endregion

		#region messages
		// A method by name on the script's own classes (any visibility), taking nothing or one argument that fits zArg.
		internal static MethodInfo FindMethod(Type zType, string zName, object zArg)
		{
			(Type, string, Type) key = (zType, zName, zArg == null ? null : zArg.GetType());
			MethodInfo found;
			if (s_MethodCache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = zType; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo none = null;
				MethodInfo one = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != zName || m.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0)
					{
						none = m;
					}
					else if (ps.Length == 1 && (zArg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(zArg)))
					{
						one = m;
					}
				}
				found = zArg == null ? (none ?? one) : (one ?? none);
				if (found != null)
				{
					break;
				}
			}
			s_MethodCache[key] = found;
			return found;
		}

		internal static object Call(Object zTarget, MethodInfo zMethod, object[] zArgs)
		{
			try
			{
				return zMethod.Invoke(zTarget, zArgs);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, zTarget);
			}
			catch (Exception e)
			{
				Debug.LogException(e, zTarget);
			}
			return null;
		}

		// Calls a parameterless message if the script declares it; an IEnumerator result runs as a coroutine.
		internal static void CallMessage(Object zTarget, string zName)
		{
			MethodInfo m = FindMethod(zTarget.GetType(), zName, null);
			if (m == null || m.GetParameters().Length != 0)
			{
				return;
			}
			object result = Call(zTarget, m, null);
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = zTarget as MonoBehaviour;
			if (routine != null && (object)mb != null && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
			{
				Start(mb, routine, zName);
			}
		}

		// A message (OnApplicationQuit) to every live script.
		internal static void SendToAll(string zName, object zArg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
				{
					continue;
				}
				MethodInfo m = FindMethod(mb.GetType(), zName, zArg);
				if (m != null)
				{
					Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { zArg });
				}
			}
		}
		#endregion

		#region coroutines
		internal static Coroutine Start(MonoBehaviour zOwner, IEnumerator zRoutine, string zMethodName)
		{
			Coroutine c = new Coroutine(zOwner, zRoutine, zMethodName);
			s_Coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void Track(Coroutine zCoroutine)
		{
			s_Coroutines.Add(zCoroutine);
		}

		internal static void StopCoroutines(MonoBehaviour zOwner, Predicate<Coroutine> zWhich)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if (ReferenceEquals(c.m_Owner, zOwner) && zWhich(c))
				{
					c.m_Done = true;
				}
			}
		}

		private static void ResumeCoroutines(Coroutine.Wait zPhase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!c.m_Done && c.IsReady(zPhase))
				{
					c.Step();
				}
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}
		#endregion

		#region destroy queue
		internal static void QueueDestroy(Object zObj, float zDelay)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(zObj, Time.s_Time + zDelay));
		}

		private static void RunDestroyQueue()
		{
			if (s_DestroyQueue.Count == 0)
			{
				return;
			}
			List<KeyValuePair<Object, float>> due = s_DestroyQueue.FindAll(p => p.Value <= Time.s_Time);
			s_DestroyQueue.RemoveAll(p => p.Value <= Time.s_Time);
			foreach (KeyValuePair<Object, float> p in due)
			{
				Object.DestroyNow(p.Key, true);
			}
		}
		#endregion

		#region frame
		private static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started && mb.m_Live && !mb.m_Destroyed)
				{
					mb.m_Started = true;
					CallMessage(mb, "Start");
				}
			}
		}

		private static void RunPhase(string zName)
		{
			RunStarts();
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.m_Live && !mb.m_Destroyed)
				{
					CallMessage(mb, zName);
				}
			}
		}

		internal static void RunFrame()
		{
			InFrame = true;
			try
			{
				Time.BeginFrame(Host.FrameTime);
				RunStarts();
				while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-5f && Time.fixedDeltaTime > 0f)
				{
					Time.s_FixedTime += Time.fixedDeltaTime;
					Time.s_InFixedStep = true;
					RunPhase("FixedUpdate");
					Time.s_InFixedStep = false;
				}
				RunPhase("Update");
				ResumeCoroutines(Coroutine.Wait.Frame);
				RunPhase("LateUpdate");
				RunDestroyQueue();
				ResumeCoroutines(Coroutine.Wait.EndOfFrame);
				RunDestroyQueue();
			}
			finally
			{
				Time.s_InFixedStep = false;
				InFrame = false;
			}
		}

		// Host.Reset: every object goes without messages; time, coroutines and caches start afresh.
		internal static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if ((object)go.m_Transform.m_Parent == null)
				{
					Object.DestroyNow(go, false);
				}
			}
			foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
			{
				so.m_Destroyed = true;
			}
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_ScriptableObjects.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			InFrame = false;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			Application.Reset();
		}
		#endregion
	}
}
