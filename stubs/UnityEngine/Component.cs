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

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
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

		public bool CompareTag(string zTag)
		{
			return m_GameObject.tag == zTag;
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

		public void SendMessage(string zMethodName)
		{
			m_GameObject.SendMessage(zMethodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string zMethodName, object zValue)
		{
			m_GameObject.SendMessage(zMethodName, zValue, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string zMethodName, object zValue, SendMessageOptions zOptions)
		{
			m_GameObject.SendMessage(zMethodName, zValue, zOptions);
		}

		public void SendMessage(string zMethodName, SendMessageOptions zOptions)
		{
			m_GameObject.SendMessage(zMethodName, null, zOptions);
		}

		public void BroadcastMessage(string zMethodName, SendMessageOptions zOptions)
		{
			m_GameObject.BroadcastMessage(zMethodName, null, zOptions);
		}

		public void BroadcastMessage(string zMethodName, object zParameter, SendMessageOptions zOptions)
		{
			m_GameObject.BroadcastMessage(zMethodName, zParameter, zOptions);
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
