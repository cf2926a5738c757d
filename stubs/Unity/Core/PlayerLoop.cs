// Stand-in for Unity (UnityEngine): the player loop that drives the game, one frame of 1/60 s per call, with its messages found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static List<GameObject> s_GameObjects = new List<GameObject>();
		static List<Component> s_Components = new List<Component>();
		static List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static bool s_QuitRequested;
		static bool s_QuitSent;
		static bool s_FocusSent;
		internal static bool s_InFrame;

		public static bool QuitRequested
		{
			get { return s_QuitRequested; }
		}

		internal static void RequestQuit()
		{
			s_QuitRequested = true;
			if (!s_InFrame)
				SendQuit();
		}

		// Advances one frame of 1/60 s. OnGUI runs once a frame, after the cameras render.
		public static void Frame()
		{
			s_InFrame = true;
			try {
				Time.Advance();
				Input.NewFrame();
				RunStarts();
				if (!s_FocusSent) {
					s_FocusSent = true;
					SendApplicationFocus(true);
				}
				while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6) {
					Time.s_FixedTime += Time.fixedDeltaTime;
					Time.s_InFixed = true;
					try {
						RunStarts();
						Broadcast("FixedUpdate");
						Coroutines.s_FixedStep++;
						Coroutines.RunFixed();
					} finally {
						Time.s_InFixed = false;
					}
				}
				RunStarts();
				Broadcast("Update");
				Coroutines.RunFrame();
				Broadcast("LateUpdate");
				RenderCameras();
				// Unity calls OnGUI once per GUI event, at least for Layout and Repaint, so it
				// runs more than once in a Unity frame.
				Broadcast("OnGUI");
				Coroutines.RunEndOfFrame();
				// Pending destroys run after OnGUI and end-of-frame coroutines; Unity finishes
				// them after the Update loop but before rendering, so cameras and OnGUI here still
				// see objects that Unity would already have removed.
				ProcessDestroys();
				SceneManagement.SceneManager.ProcessPending();
				if (s_QuitRequested)
					SendQuit();
			} finally {
				s_InFrame = false;
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		// Tests: forgets every object (no messages), clears the scenes, sets Time to 0, clears input and the quit flag.
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects) {
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			foreach (Component c in s_Components)
				c.m_Destroyed = true;
			s_GameObjects.Clear();
			s_Components.Clear();
			s_PendingDestroy.Clear();
			Coroutines.Reset();
			Time.Reset();
			Input.Reset();
			GUI.s_ClickUsedFrame = -1;
			SceneManagement.SceneManager.Reset();
			Application.ResetEvents();
			Resources.ForgetLoaded();
			s_QuitRequested = false;
			s_QuitSent = false;
			s_FocusSent = false;
			s_InFrame = false;
		}

		// Sends OnApplicationFocus(hasFocus) to every live component.
		public static void SendApplicationFocus(bool hasFocus)
		{
			foreach (Component c in s_Components.ToArray()) {
				if (!c.m_Destroyed && c.m_Awoken)
					Call(c, "OnApplicationFocus", hasFocus);
			}
		}

		static void SendQuit()
		{
			if (s_QuitSent)
				return;
			s_QuitSent = true;
			foreach (Component c in s_Components.ToArray()) {
				if (!c.m_Destroyed && c.m_Awoken)
					Message(c, "OnApplicationQuit");
			}
		}

		// ---- registry ----

		internal static void Register(GameObject go)
		{
			go.m_SceneHandle = SceneManagement.SceneManager.ActiveHandle;
			s_GameObjects.Add(go);
		}

		internal static void RegisterComponent(Component c)
		{
			s_Components.Add(c);
		}

		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_GameObjects) {
				if (!go.m_Destroyed)
					list.Add(go);
			}
			return list;
		}

		internal static List<GameObject> RootObjects(int sceneHandle)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_GameObjects) {
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_SceneHandle == sceneHandle)
					list.Add(go);
			}
			return list;
		}

		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			List<Object> list = new List<Object>();
			if (type == typeof(GameObject)) {
				foreach (GameObject go in s_GameObjects) {
					if (!go.m_Destroyed && go.activeInHierarchy) {
						list.Add(go);
						if (firstOnly)
							return list;
					}
				}
				return list;
			}
			foreach (GameObject go in s_GameObjects) {
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components) {
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) {
						list.Add(c);
						if (firstOnly)
							return list;
					}
				}
			}
			foreach (ScriptableObject so in ScriptableObject.s_Live) {
				if (!so.m_Destroyed && type.IsInstanceOfType(so)) {
					list.Add(so);
					if (firstOnly)
						return list;
				}
			}
			return list;
		}

		// ---- activation ----

		internal static void AwakeAndEnable(Component c)
		{
			if (c.m_Destroyed || (object)c.m_GameObject == null || !c.m_GameObject.IsLive)
				return;
			if (!c.m_Awoken) {
				c.m_Awoken = true;
				Message(c, "Awake");
			}
			if (!c.m_Destroyed && c.IsEnabledFlag && !c.m_OnEnableCalled && c.m_GameObject.IsLive && c is Behaviour) {
				c.m_OnEnableCalled = true;
				Message(c, "OnEnable");
			}
		}

		static void Disable(Component c)
		{
			if (c.m_OnEnableCalled) {
				c.m_OnEnableCalled = false;
				Message(c, "OnDisable");
			}
		}

		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			if (active)
				ActivateTree(go);
			else
				DeactivateTree(go);
		}

		internal static void ActivateTree(GameObject go)
		{
			if (go.m_Destroyed || !go.IsLive)
				return;
			foreach (Component c in go.m_Components.ToArray()) {
				if (!(c is Transform))
					AwakeAndEnable(c);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				ActivateTree(child.m_GameObject);
		}

		static void DeactivateTree(GameObject go)
		{
			if (go.m_Destroyed)
				return;
			foreach (Component c in go.m_Components.ToArray()) {
				Disable(c);
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
					Coroutines.StopAll(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) {
				if (child.m_GameObject.m_ActiveSelf)
					DeactivateTree(child.m_GameObject);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if ((object)b.m_GameObject == null || !b.m_GameObject.IsLive || b.m_Destroyed)
				return;
			if (b.enabled)
				AwakeAndEnable(b);
			else
				Disable(b);
		}

		// ---- per-frame messages ----

		static void RunStarts()
		{
			foreach (Component c in s_Components.ToArray()) {
				if (c.m_Started || c.m_Destroyed || !c.m_Awoken || !c.IsEnabledFlag || !c.m_GameObject.IsLive)
					continue;
				c.m_Started = true;
				object r = Message(c, "Start");
				IEnumerator e = r as IEnumerator;
				MonoBehaviour mb = c as MonoBehaviour;
				if (e != null && (object)mb != null)
					Coroutines.Start(mb, e, "Start");
			}
		}

		/// <summary>
		/// Components get each message in the order they were registered; Unity also applies the
		/// script execution order (such as DefaultExecutionOrder), which is not read here.
		/// </summary>
		static void Broadcast(string message)
		{
			foreach (Component c in s_Components.ToArray()) {
				if (!c.m_Destroyed && c.m_Started && c.IsEnabledFlag && c.m_GameObject.IsLive)
					Message(c, message);
			}
		}

		static object[] s_RenderArgs;

		static void RenderCameras()
		{
			foreach (GameObject go in s_GameObjects.ToArray()) {
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				bool isCamera = false;
				foreach (Component c in go.m_Components) {
					if (c.GetType().FullName == "UnityEngine.Camera" && c.IsEnabledFlag)
						isCamera = true;
				}
				if (!isCamera)
					continue;
				// Only OnRenderImage and OnPostRender are sent; Unity also sends OnPreCull and
				// OnPreRender to scripts on a camera, and renders into the source texture before
				// OnRenderImage.
				foreach (Component c in go.m_Components.ToArray()) {
					if (c.m_Destroyed || !c.IsEnabledFlag || !c.m_Awoken)
						continue;
					MethodInfo m = FindMethod(c.GetType(), "OnRenderImage");
					if (m != null && m.GetParameters().Length == 2)
						Invoke(c, m, RenderArgs(m.GetParameters()[0].ParameterType));
					Message(c, "OnPostRender");
				}
			}
		}

		/// <summary>
		/// Both textures are made once, at the screen size when first needed, and reused every
		/// frame; if the type cannot be built from width, height and depth, both stay null, while
		/// Unity always passes real render textures.
		/// </summary>
		static object[] RenderArgs(Type textureType)
		{
			if (s_RenderArgs == null) {
				object src = null, dst = null;
				try {
					src = Activator.CreateInstance(textureType, Screen.width, Screen.height, 24);
					dst = Activator.CreateInstance(textureType, Screen.width, Screen.height, 24);
				} catch (Exception) {
				}
				s_RenderArgs = new object[] { src, dst };
			}
			return s_RenderArgs;
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
		}

		static void ProcessDestroys()
		{
			bool any = true;
			while (any) {
				any = false;
				for (int i = 0; i < s_PendingDestroy.Count; i++) {
					KeyValuePair<Object, double> p = s_PendingDestroy[i];
					if (p.Value > Time.s_Time + 1e-6)
						continue;
					s_PendingDestroy.RemoveAt(i);
					i--;
					any = true;
					if (p.Key)
						DestroyNow(p.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null) {
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null) {
				if (c is Transform) {
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				DestroyComponent(c);
				return;
			}
			ScriptableObject so = obj as ScriptableObject;
			if ((object)so != null) {
				Message(so, "OnDisable");
				Message(so, "OnDestroy");
				ScriptableObject.s_Live.Remove(so);
			}
			obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			Disable(c);
			if (c.m_Awoken)
				Message(c, "OnDestroy");
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) {
				Coroutines.StopAll(mb);
				Coroutines.CancelInvokes(mb);
			}
			c.m_Destroyed = true;
			if ((object)c.m_GameObject != null)
				c.m_GameObject.m_Components.Remove(c);
			s_Components.Remove(c);
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed)
				return;
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree) {
				if (g.activeInHierarchy && !g.isAsset) {
					foreach (Component c in g.m_Components.ToArray())
						Disable(c);
				}
			}
			foreach (GameObject g in tree) {
				foreach (Component c in g.m_Components.ToArray()) {
					if (c.m_Awoken && !c.m_Destroyed)
						Message(c, "OnDestroy");
				}
			}
			if (go.m_Transform.m_Parent != null)
				go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
			foreach (GameObject g in tree) {
				foreach (Component c in g.m_Components) {
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null) {
						Coroutines.StopAll(mb);
						Coroutines.CancelInvokes(mb);
					}
					c.m_Destroyed = true;
					s_Components.Remove(c);
				}
				g.m_Destroyed = true;
				s_GameObjects.Remove(g);
			}
		}

		static void CollectTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.m_Transform.m_Children)
				CollectTree(t.m_GameObject, list);
		}

		// ---- messages by reflection ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_Methods.TryGetValue(type, out byName)) {
				byName = new Dictionary<string, MethodInfo>();
				s_Methods[type] = byName;
			}
			MethodInfo found;
			if (byName.TryGetValue(name, out found))
				return found;
			found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition || m.IsAbstract)
						continue;
					int n = m.GetParameters().Length;
					if (n > 2)
						continue;
					if (found == null || n < found.GetParameters().Length)
						found = m;
				}
			}
			byName[name] = found;
			return found;
		}

		// Calls a message on a component (or any object): no parameter, or the one value given. Exceptions are logged.
		internal static object Call(object target, string name, object value)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null)
				return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args;
			if (ps.Length == 0)
				args = null;
			else if (ps.Length == 1)
				args = new object[] { value != null ? value : DefaultOf(ps[0].ParameterType) };
			else
				return null;
			return Invoke(target, m, args);
		}

		// Calls a message that takes no parameter (Awake, Start, Update...); one declared with parameters is not called.
		internal static object Message(object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null || m.GetParameters().Length != 0)
				return null;
			return Invoke(target, m, null);
		}

		static object DefaultOf(Type t)
		{
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException != null ? e.InnerException : e);
			} catch (ArgumentException e) {
				Debug.LogException(e);
			}
			return null;
		}

		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			if (go.m_Destroyed || !go.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray()) {
				if (c.m_Destroyed || c is Transform)
					continue;
				MethodInfo m = FindMethod(c.GetType(), methodName);
				if (m == null || m.GetParameters().Length > 1)
					continue;
				received = true;
				Call(c, methodName, value);
			}
			return received;
		}
	}
}
