// Stand-in for the Unity engine's GameObject (headless): components, active state, tag, layer, Find and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each object adds itself to EngineLoop's list when built and starts with a Transform as its
	/// first component. Lookups walk the component list in order, and active state is read up the
	/// parent chain. SetActive and AddComponent call Refresh on scripts so that Awake and enable
	/// messages run. Destruction marks the whole hierarchy and drops its scripts from the loop.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		private string m_Tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineLoop.s_GameObjects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			if (components != null)
			{
				foreach (Type t in components)
				{
					AddComponent(t);
				}
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored here, whereas Unity rejects a tag that is not in the project's
			// tag list with an error.
			set { m_Tag = value; }
		}

		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }

		#region active state
		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy)
			{
				EngineLoop.RefreshHierarchy(this);
			}
		}
		#endregion

		#region components
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: '" + componentType + "' cannot be added to '" + name + "'.");
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type rt in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (rt != null && !rt.IsAbstract && GetComponent(rt) == null)
					{
						AddComponent(rt);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			FillSerializedFields(c, 0);
			AttachComponent(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && activeInHierarchy)
			{
				mb.Refresh();
			}
			return c;
		}

		// As the engine's serializer does, a script's serialized fields of a [Serializable] class, a
		// list or an array type are never null: a null one gets a new, empty value (to a depth of 7).
		static void FillSerializedFields(object zTarget, int zDepth)
		{
			if (zDepth > 7)
			{
				return;
			}
			for (Type t = zTarget.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
			{
				foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.IsInitOnly || f.GetValue(zTarget) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					{
						continue;
					}
					if (ft.IsArray && ft.GetArrayRank() == 1)
					{
						f.SetValue(zTarget, Array.CreateInstance(ft.GetElementType(), 0));
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						f.SetValue(zTarget, Activator.CreateInstance(ft));
					}
					else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft != typeof(string) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object value = Activator.CreateInstance(ft);
						f.SetValue(zTarget, value);
						FillSerializedFields(value, zDepth + 1);
					}
				}
			}
		}

		// Adds without running any message (AddComponent and Instantiate).
		internal void AttachComponent(Component zComp)
		{
			zComp.m_GameObject = this;
			m_Components.Add(zComp);
			MonoBehaviour mb = zComp as MonoBehaviour;
			if ((object)mb != null)
			{
				EngineLoop.s_Behaviours.Add(mb);
			}
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T)
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		private static void CollectInChildren<T>(GameObject zGO, bool zIncludeInactive, List<T> zList)
		{
			if (!zIncludeInactive && !zGO.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in zGO.m_Components)
			{
				if (c is T)
				{
					zList.Add((T)(object)c);
				}
			}
			foreach (Transform child in zGO.m_Transform.m_Children)
			{
				CollectInChildren(child.m_GameObject, zIncludeInactive, zList);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (t.m_GameObject.activeInHierarchy)
				{
					T c = t.m_GameObject.GetComponent<T>();
					if (c != null)
					{
						return c;
					}
				}
			}
			return default(T);
		}
		#endregion

		#region find and create
		// By name, or by path ("Parent/Child", "/Root/Child"); active objects only.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineLoop.s_GameObjects)
			{
				if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
				{
					continue;
				}
				Transform t = go.m_Transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.m_Parent;
					match = (object)t != null && t.m_GameObject.name == parts[i];
				}
				if (match && (!fromRoot || (object)t.m_Parent == null))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			MeshFilter filter = go.AddComponent<MeshFilter>();
			filter.sharedMesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			switch (type)
			{
				case PrimitiveType.Cube:
					go.AddComponent<BoxCollider>();
					break;
				case PrimitiveType.Cylinder:
					go.AddComponent<CapsuleCollider>();
					break;
				// Sphere and Capsule fall here and get a MeshCollider, unlike Unity, which gives
				// them a SphereCollider and a CapsuleCollider. The mesh set above is also empty,
				// where Unity's holds the shape.
				default:
					go.AddComponent<MeshCollider>();
					break;
			}
			return go;
		}
		#endregion

		#region messages
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			List<GameObject> list = new List<GameObject>();
			EngineLoop.CollectHierarchy(this, list);
			bool received = false;
			foreach (GameObject go in list)
			{
				if (go.activeInHierarchy && !go.m_Destroyed)
				{
					received |= go.DeliverMessage(methodName);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		private bool DeliverMessage(string zMethodName)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed)
				{
					continue;
				}
				MethodInfo m = EngineLoop.FindMethod(mb.GetType(), zMethodName, null);
				if (m == null)
				{
					continue;
				}
				received = true;
				EngineLoop.Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { null });
			}
			return received;
		}
		#endregion

		#region destroy
		internal void DestroyHierarchy(bool zCallbacks)
		{
			if (m_Destroyed)
			{
				return;
			}
			List<GameObject> list = new List<GameObject>();
			EngineLoop.CollectHierarchy(this, list);
			if (zCallbacks)
			{
				foreach (GameObject go in list)
				{
					foreach (Component c in go.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if ((object)mb != null)
						{
							mb.SetLive(false);
						}
					}
				}
				foreach (GameObject go in list)
				{
					foreach (Component c in go.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if ((object)mb != null && mb.m_Awakened && !mb.m_Destroyed)
						{
							EngineLoop.CallMessage(mb, "OnDestroy");
						}
					}
				}
			}
			foreach (GameObject go in list)
			{
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null)
					{
						EngineLoop.Forget(mb);
					}
				}
				go.m_Destroyed = true;
				EngineLoop.s_GameObjects.Remove(go);
			}
			Transform parent = m_Transform.m_Parent;
			if ((object)parent != null)
			{
				parent.m_Children.Remove(m_Transform);
				m_Transform.m_Parent = null;
			}
		}
		#endregion
	}
}
