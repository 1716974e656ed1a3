// Stand-in for NGUI's EventDelegate (headless): a call to a named method of a target behaviour, run when a widget fires its list.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	MonoBehaviour m_target;
	string m_methodName;

	public EventDelegate(MonoBehaviour zTarget, string zMethodName)
	{
		m_target = zTarget;
		m_methodName = zMethodName;
	}

	/// <summary>
	/// Calls the target's method of that name (any visibility, no parameters). Returns false when there is nothing to call.
	/// </summary>
	public bool Execute()
	{
		if (m_target == null || string.IsNullOrEmpty(m_methodName))
		{
			return false;
		}
		for (Type t = m_target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo method = t.GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(m_target, null);
				return true;
			}
		}
		Debug.LogWarning("EventDelegate: " + m_target.GetType().Name + " has no method " + m_methodName + "()");
		return false;
	}

	/// <summary>
	/// Runs every delegate of the list, in order (a copy, so a delegate may change the list).
	/// </summary>
	public static void Execute(List<EventDelegate> zList)
	{
		if (zList == null)
		{
			return;
		}
		EventDelegate[] copy = zList.ToArray();
		for (int i = 0; i < copy.Length; i++)
		{
			if (copy[i] != null)
			{
				copy[i].Execute();
			}
		}
	}
}
