// Stand-in for the Unity engine's Component (headless): a part attached to a GameObject, with the lookup helpers.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return (object)m_GameObject == null ? null : m_GameObject.m_Transform; }
		}

		internal override string GetName()
		{
			return (object)m_GameObject == null ? base.GetName() : m_GameObject.name;
		}

		internal override void SetName(string zName)
		{
			if ((object)m_GameObject == null)
			{
				base.SetName(zName);
			}
			else
			{
				m_GameObject.name = zName;
			}
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type zType)
		{
			return m_GameObject.GetComponent(zType);
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool zIncludeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(zIncludeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}

		// Removes this component from its GameObject (Destroy / DestroyImmediate).
		internal virtual void DestroyComponent(bool zCallbacks)
		{
			if ((object)m_GameObject != null)
			{
				m_GameObject.m_Components.Remove(this);
			}
			m_Destroyed = true;
		}
	}
}
