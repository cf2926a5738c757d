// Stand-in for Unity (UnityEngine): GameObject, its components, activation, tags, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool isAsset;
		internal int m_SceneHandle;
		string m_Tag = "Untagged";

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool asAsset)
		{
			m_Name = name;
			isAsset = asAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asAsset)
				PlayerLoop.Register(this);
		}

		// An asset object (a prefab loaded by Resources.Load): it gets no messages, is not found by Find or
		// FindObjectOfType and is not destroyed by scene loads; Instantiate of it makes a live copy.
		internal static GameObject CreateAsset(string name)
		{
			return new GameObject(name, true);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored here (null or empty as Untagged), while Unity throws for a tag
			// that is not defined in the project's tag list.
			set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag(string tag)
		{
			// Compares the strings only; Unity also reports a tag that is not defined.
			return m_Tag == tag;
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform t = m_Transform;
				while (t != null) {
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
					t = t.m_Parent;
				}
				return true;
			}
		}

		// live: a scene object (not an asset) that is active in the hierarchy and not destroyed
		internal bool IsLive
		{
			get { return !isAsset && !m_Destroyed && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now && !isAsset)
				PlayerLoop.HierarchyActiveChanged(this, now);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1 }) {
					if (req != null && !req.IsAbstract && GetComponent(req) == null)
						AddComponent(req);
				}
			}
			if (componentType == typeof(RectTransform) || componentType.IsSubclassOf(typeof(RectTransform))) {
				if (m_Transform is RectTransform)
					return m_Transform;
				RectTransform rt = (RectTransform)Activator.CreateInstance(componentType, true);
				rt.m_GameObject = this;
				m_Transform.ReplaceWith(rt);
				m_Components[0] = rt;
				m_Transform = rt;
				return rt;
			}
			if (componentType == typeof(Transform))
				return m_Transform;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			// As Unity's serializer leaves a new component: no null string, array, list or serializable class field.
			SerializedFields.FillNulls(c, 0);
			AttachComponent(c);
			return c;
		}

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (!isAsset) {
				PlayerLoop.RegisterComponent(c);
				if (activeInHierarchy)
					PlayerLoop.AwakeAndEnable(c);
			}
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) {
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components) {
				if (c is T)
					list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return null;
			Component c = GetComponent(type);
			if (c != null)
				return c;
			foreach (Transform child in m_Transform.m_Children) {
				c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
				if (c != null)
					return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive))
				list.Add((T)(object)c);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_Components) {
				if (type.IsInstanceOfType(c))
					list.Add(c);
			}
			foreach (Transform child in m_Transform.m_Children)
				child.m_GameObject.CollectInChildren(type, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent) {
				if (!t.m_GameObject.activeInHierarchy)
					continue;
				Component c = t.m_GameObject.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = PlayerLoop.SendMessageTo(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			string path = name;
			bool rooted = path.StartsWith("/");
			if (rooted)
				path = path.Substring(1);
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject go in PlayerLoop.LiveObjects()) {
				if (go.m_Name != first)
					continue;
				if (rooted && go.transform.m_Parent != null)
					continue;
				if (!go.activeInHierarchy)
					continue;
				if (rest == null)
					return go;
				Transform t = go.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}
	}
}
