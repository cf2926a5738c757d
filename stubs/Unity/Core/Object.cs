// Stand-in for Unity (UnityEngine): Object, the base of every engine object (name, id, null when destroyed, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId = 0;

		internal int m_InstanceID;
		internal string m_Name = "";
		internal bool m_Destroyed;

		public Object()
		{
			m_InstanceID = --s_NextId;
		}

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return CompareBaseObjects(this, (Object)other);
		}

		public override string ToString()
		{
			if (m_Destroyed)
				return "null";
			return name + " (" + GetType().FullName + ")";
		}

		internal virtual bool IsAlive()
		{
			return !m_Destroyed;
		}

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = (object)a == null || !a.IsAlive();
			bool bNull = (object)b == null || !b.IsAlive();
			if (aNull && bNull)
				return true;
			if (aNull || bNull)
				return false;
			return ReferenceEquals(a, b);
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && exists.IsAlive();
		}

		public static bool operator ==(Object x, Object y)
		{
			return CompareBaseObjects(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !CompareBaseObjects(x, y);
		}

		internal Object ShallowCloneObject()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = --s_NextId;
			copy.m_Destroyed = false;
			return copy;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Cloner.Instantiate(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, null, true, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!obj)
				return;
			PlayerLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj)
				return;
			PlayerLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null) {
				Component c = target as Component;
				if ((object)c != null)
					go = c.gameObject;
			}
			if (go == null)
				return;
			// The whole root of the given object is moved, so a child carries its hierarchy along;
			// Unity only accepts root GameObjects, or components on them, and logs a warning
			// otherwise.
			Transform root = go.transform.root;
			SceneManagement.SceneManager.MoveToDontDestroyOnLoad(root.gameObject);
		}

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in PlayerLoop.FindObjects(type, true))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in PlayerLoop.FindObjects(typeof(T), false))
				list.Add((T)o);
			return list.ToArray();
		}
	}
}
