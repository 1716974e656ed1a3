// Stand-in for the Unity engine's Object (headless): name, identity, null-after-destroy, Instantiate (deep copy), Destroy and the Find helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextInstanceID;

		private string m_Name;
		internal readonly int m_InstanceID = ++s_NextInstanceID;
		internal bool m_Destroyed;
		internal bool m_DontDestroyOnLoad;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_Name;
		}

		internal virtual void SetName(string zName)
		{
			m_Name = zName;
		}

		#region identity and null
		private static bool IsNull(Object zObj)
		{
			return (object)zObj == null || zObj.m_Destroyed;
		}

		public static bool operator ==(Object zA, Object zB)
		{
			bool aNull = IsNull(zA);
			bool bNull = IsNull(zB);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(zA, zB);
		}

		public static bool operator !=(Object zA, Object zB)
		{
			return !(zA == zB);
		}

		public static implicit operator bool(Object zObj)
		{
			return !IsNull(zObj);
		}

		public override bool Equals(object zOther)
		{
			if (zOther == null)
			{
				return m_Destroyed;
			}
			Object other = zOther as Object;
			return (object)other != null && this == other;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return GetName() + " (" + GetType().FullName + ")";
		}
		#endregion

		#region destroy
		public static void Destroy(Object zObj)
		{
			Destroy(zObj, 0f);
		}

		public static void Destroy(Object zObj, float zDelay)
		{
			if (IsNull(zObj))
			{
				return;
			}
			// Outside a frame the object goes at once here; Unity always holds a zero-delay
			// Destroy until after the current Update loop.
			if (zDelay > 0f || EngineLoop.InFrame)
			{
				EngineLoop.QueueDestroy(zObj, zDelay);
			}
			else
			{
				DestroyNow(zObj, true);
			}
		}

		public static void DestroyImmediate(Object zObj)
		{
			if (!IsNull(zObj))
			{
				DestroyNow(zObj, true);
			}
		}

		public static void DestroyObject(Object zObj)
		{
			Destroy(zObj, 0f);
		}

		// Destroys at once; zCallbacks false skips OnDisable/OnDestroy (Host.Reset).
		internal static void DestroyNow(Object zObj, bool zCallbacks)
		{
			if (IsNull(zObj))
			{
				return;
			}
			GameObject go = zObj as GameObject;
			if ((object)go != null)
			{
				go.DestroyHierarchy(zCallbacks);
				return;
			}
			Component comp = zObj as Component;
			if ((object)comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'. Destroy the GameObject instead.");
					return;
				}
				comp.DestroyComponent(zCallbacks);
				return;
			}
			ScriptableObject so = zObj as ScriptableObject;
			if ((object)so != null && zCallbacks)
			{
				EngineLoop.CallMessage(so, "OnDisable");
				EngineLoop.CallMessage(so, "OnDestroy");
			}
			zObj.m_Destroyed = true;
			EngineLoop.s_ScriptableObjects.Remove(so);
		}

		/// <summary>
		/// This stub sets the flag on any live object without a check; Unity logs a warning when
		/// the target is not a root GameObject or a component on one.
		/// </summary>
		public static void DontDestroyOnLoad(Object zTarget)
		{
			if (!IsNull(zTarget))
			{
				zTarget.m_DontDestroyOnLoad = true;
			}
		}
		#endregion

		#region find
		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type zType)
		{
			Object[] all = FindObjectsOfType(zType);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type zType)
		{
			return EngineLoop.CollectObjects(zType, false);
		}
		#endregion

		#region instantiate
		public static Object Instantiate(Object zOriginal)
		{
			return CloneObject(zOriginal, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object zOriginal, Vector3 zPosition, Quaternion zRotation)
		{
			return CloneObject(zOriginal, true, zPosition, zRotation);
		}

		public static T Instantiate<T>(T zOriginal) where T : Object
		{
			return (T)CloneObject(zOriginal, false, default(Vector3), default(Quaternion));
		}

		private static Object CloneObject(Object zOriginal, bool zPlace, Vector3 zPosition, Quaternion zRotation)
		{
			if (IsNull(zOriginal))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcGO = zOriginal as GameObject;
			Component srcComp = zOriginal as Component;
			if ((object)srcComp != null)
			{
				srcGO = srcComp.gameObject;
			}
			if ((object)srcGO == null)
			{
				// an asset or a ScriptableObject: a copy of its fields
				Object copy = (Object)Activator.CreateInstance(zOriginal.GetType(), true);
				Dictionary<Object, Object> none = new Dictionary<Object, Object>();
				CopyFields(zOriginal, copy, none);
				copy.name = zOriginal.name + "(Clone)";
				ScriptableObject so = copy as ScriptableObject;
				if ((object)so != null)
				{
					EngineLoop.CallMessage(so, "Awake");
					EngineLoop.CallMessage(so, "OnEnable");
				}
				return copy;
			}

			// a GameObject hierarchy: build the copies first, then copy fields with references remapped
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneHierarchy(srcGO, null, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			root.name = srcGO.name + "(Clone)";
			Transform rt = root.transform;
			Transform st = srcGO.transform;
			if (zPlace)
			{
				rt.m_LocalPosition = zPosition;
				rt.m_LocalRotation = zRotation;
			}
			else
			{
				// the copy is a root object keeping the original's world placement
				rt.m_LocalPosition = st.position;
				rt.m_LocalRotation = st.rotation;
			}
			rt.m_LocalScale = st.localScale;
			if (root.activeInHierarchy)
			{
				EngineLoop.RefreshHierarchy(root);
			}
			return (object)srcComp != null ? map[srcComp] : root;
		}

		private static GameObject CloneHierarchy(GameObject zSrc, Transform zParent, Dictionary<Object, Object> zMap, List<KeyValuePair<Component, Component>> zPairs)
		{
			GameObject copy = new GameObject(zSrc.name);
			copy.m_ActiveSelf = zSrc.m_ActiveSelf;
			copy.tag = zSrc.tag;
			copy.layer = zSrc.layer;
			zMap[zSrc] = copy;
			Transform st = zSrc.transform;
			Transform ct = copy.transform;
			zMap[st] = ct;
			ct.m_LocalPosition = st.m_LocalPosition;
			ct.m_LocalRotation = st.m_LocalRotation;
			ct.m_LocalScale = st.m_LocalScale;
			if ((object)zParent != null)
			{
				ct.m_Parent = zParent;
				zParent.m_Children.Add(ct);
			}
			foreach (Component c in zSrc.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				Behaviour b = c as Behaviour;
				if ((object)b != null)
				{
					((Behaviour)cc).m_Enabled = b.m_Enabled;
				}
				copy.AttachComponent(cc);
				zMap[c] = cc;
				zPairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in st.m_Children.ToArray())
			{
				CloneHierarchy(child.gameObject, ct, zMap, zPairs);
			}
			return copy;
		}

		// Copies what Unity would serialise: public or [SerializeField] fields of the game's types;
		// every field of the stand-ins' own types. Object references inside the copied hierarchy are remapped.
		private static void CopyFields(object zSrc, object zDst, Dictionary<Object, Object> zMap)
		{
			for (Type t = zSrc.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				if (IsCoreType(t))
				{
					continue;
				}
				bool standIn = IsStandInType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialised(f, standIn))
					{
						continue;
					}
					object value;
					if (TryCopyValue(f.GetValue(zSrc), f.FieldType, zMap, 0, out value))
					{
						f.SetValue(zDst, value);
					}
				}
			}
		}

		private static bool IsCoreType(Type zType)
		{
			return zType == typeof(Object) || zType == typeof(Component) || zType == typeof(Behaviour)
				|| zType == typeof(MonoBehaviour) || zType == typeof(GameObject) || zType == typeof(Transform)
				|| zType == typeof(ScriptableObject);
		}

		private static bool IsStandInType(Type zType)
		{
			Assembly a = zType.Assembly;
			return a == typeof(Object).Assembly || a.GetName().Name == "Plugins";
		}

		private static bool IsSerialised(FieldInfo zField, bool zStandIn)
		{
			if (zField.IsInitOnly || zField.IsLiteral || zField.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			if (typeof(Delegate).IsAssignableFrom(zField.FieldType))
			{
				return false;
			}
			return zStandIn || zField.IsPublic || zField.IsDefined(typeof(SerializeField), true);
		}

		private static bool IsSerialisableClass(Type zType)
		{
			return !zType.IsAbstract && !typeof(Delegate).IsAssignableFrom(zType)
				&& (zType.IsDefined(typeof(SerializableAttribute), false) || IsStandInType(zType));
		}

		// false: the value is not copied (Unity would not serialise it); the copy keeps its own.
		private static bool TryCopyValue(object zValue, Type zFieldType, Dictionary<Object, Object> zMap, int zDepth, out object zResult)
		{
			zResult = zValue;
			if (zDepth > 7)
			{
				return false;
			}
			// A null reference copies as null in this stub; Unity's serialiser stores no null for
			// a field of array, List or [Serializable] class type, so its copy gets an empty array
			// or list or a new default instance.
			if (zValue == null)
			{
				return !zFieldType.IsValueType;
			}
			// This stub copies by the value's own runtime type; Unity's serialiser goes by the
			// declared field type, so a derived instance would come back as the declared class.
			Type vt = zValue.GetType();
			if (vt.IsPrimitive || vt.IsEnum || vt == typeof(string) || vt == typeof(decimal))
			{
				return true;
			}
			Object obj = zValue as Object;
			if ((object)obj != null)
			{
				Object mapped;
				if (zMap.TryGetValue(obj, out mapped))
				{
					zResult = mapped;
				}
				return true;
			}
			// Every struct is copied whole here, private fields included; Unity copies a struct
			// only when it is [Serializable] or one of its own built-in types, and then only its
			// serialised fields.
			if (vt.IsValueType)
			{
				return true;
			}
			if (vt.IsArray)
			{
				Array src = (Array)zValue;
				// Unity does not serialise multidimensional arrays, so its copy keeps its own
				// value; this stub gives the copy a shallow clone of the array.
				if (src.Rank != 1)
				{
					zResult = src.Clone();
					return true;
				}
				Type et = vt.GetElementType();
				Array dst = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					object e;
					if (!TryCopyValue(src.GetValue(i), et, zMap, zDepth + 1, out e))
					{
						return false;
					}
					dst.SetValue(e, i);
				}
				zResult = dst;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = vt.GetGenericArguments()[0];
				IList src = (IList)zValue;
				IList dst = (IList)Activator.CreateInstance(vt);
				foreach (object item in src)
				{
					object e;
					if (!TryCopyValue(item, et, zMap, zDepth + 1, out e))
					{
						return false;
					}
					dst.Add(e);
				}
				zResult = dst;
				return true;
			}
			if (vt.IsGenericType || !IsSerialisableClass(vt))
			{
				return false;
			}
			object copy;
			try
			{
				copy = Activator.CreateInstance(vt, true);
			}
			catch (MissingMethodException)
			{
				copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
			}
			for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
			{
				bool standIn = IsStandInType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialised(f, standIn))
					{
						continue;
					}
					object value;
					if (TryCopyValue(f.GetValue(zValue), f.FieldType, zMap, zDepth + 1, out value))
					{
						f.SetValue(copy, value);
					}
				}
			}
			zResult = copy;
			return true;
		}
		#endregion
	}
}
