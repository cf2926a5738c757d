// Stand-in for Unity (UnityEngine.SceneManagement): SceneManager and Scene; scenes are not written, so a loaded scene starts empty.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal int m_Handle;

		internal Scene(int handle)
		{
			m_Handle = handle;
		}

		public string name
		{
			get {
				SceneManager.SceneInfo info = SceneManager.Info(m_Handle);
				return info == null ? null : info.Name;
			}
		}

		public int buildIndex
		{
			get {
				SceneManager.SceneInfo info = SceneManager.Info(m_Handle);
				return info == null ? -1 : info.BuildIndex;
			}
		}

		public GameObject[] GetRootGameObjects()
		{
			return PlayerLoop.RootObjects(m_Handle).ToArray();
		}

		public static bool operator ==(Scene lhs, Scene rhs)
		{
			return lhs.m_Handle == rhs.m_Handle;
		}

		public static bool operator !=(Scene lhs, Scene rhs)
		{
			return lhs.m_Handle != rhs.m_Handle;
		}

		public override bool Equals(object other)
		{
			return other is Scene && ((Scene)other).m_Handle == m_Handle;
		}

		public override int GetHashCode()
		{
			return m_Handle;
		}
	}

	public static class SceneManager
	{
		internal class SceneInfo
		{
			public string FixedName;
			public int FixedIndex = -2;

			// the first scene takes its name from buildScenes when it is asked for, since data may fill it later
			public string Name
			{
				get { return FixedName != null ? FixedName : NameOf(FixedIndex == -2 ? 0 : FixedIndex); }
			}

			public int BuildIndex
			{
				get { return FixedIndex != -2 ? FixedIndex : IndexOf(Name); }
			}
		}

		class Pending
		{
			public string Name;
			public int Index;
			public LoadSceneMode Mode;
			public AsyncOperation Operation;
		}

		internal const int DontDestroyHandle = -1;

		// The scenes of the build settings, by build index (data or a test fills it). An index past its end loads "Scene<n>".
		public static string[] buildScenes = new string[0];

		static Dictionary<int, SceneInfo> s_Scenes = new Dictionary<int, SceneInfo>();
		static List<int> s_Loaded = new List<int>();
		static List<Pending> s_Pending = new List<Pending>();
		static int s_Active;
		static int s_NextHandle;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager()
		{
			Reset();
		}

		internal static void Reset()
		{
			s_Scenes.Clear();
			s_Loaded.Clear();
			s_Pending.Clear();
			SceneInfo ddol = new SceneInfo();
			ddol.FixedName = "DontDestroyOnLoad";
			ddol.FixedIndex = -1;
			s_Scenes[DontDestroyHandle] = ddol;
			s_NextHandle = 1;
			s_Active = s_NextHandle++;
			s_Scenes[s_Active] = new SceneInfo();
			s_Loaded.Add(s_Active);
			sceneLoaded = null;
		}

		static string NameOf(int index)
		{
			if (buildScenes != null && index >= 0 && index < buildScenes.Length)
				return buildScenes[index];
			return "Scene" + index;
		}

		static int IndexOf(string name)
		{
			if (buildScenes != null) {
				int i = Array.IndexOf(buildScenes, name);
				if (i >= 0)
					return i;
			}
			if (name != null && name.StartsWith("Scene")) {
				int n;
				if (int.TryParse(name.Substring(5), out n))
					return n;
			}
			return -1;
		}

		internal static SceneInfo Info(int handle)
		{
			SceneInfo info;
			return s_Scenes.TryGetValue(handle, out info) ? info : null;
		}

		internal static int ActiveHandle
		{
			get { return s_Active; }
		}

		internal static bool IsLoading
		{
			get { return s_Pending.Count > 0; }
		}

		internal static void MoveToDontDestroyOnLoad(GameObject root)
		{
			root.m_SceneHandle = DontDestroyHandle;
		}

		public static int sceneCount
		{
			get { return s_Loaded.Count; }
		}

		public static Scene GetActiveScene()
		{
			return new Scene(s_Active);
		}

		// The load happens at the end of the current frame (or of the next frame when called outside one).
		public static void LoadScene(string sceneName)
		{
			Queue(sceneName, IndexOf(sceneName), LoadSceneMode.Single, null);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			Queue(NameOf(sceneBuildIndex), sceneBuildIndex, LoadSceneMode.Single, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Queue(sceneName, IndexOf(sceneName), LoadSceneMode.Single, op);
			return op;
		}

		static void Queue(string name, int index, LoadSceneMode mode, AsyncOperation op)
		{
			Pending p = new Pending();
			p.Name = name;
			p.Index = index;
			p.Mode = mode;
			p.Operation = op;
			s_Pending.Add(p);
		}

		// called by the player loop at the end of each frame
		internal static void ProcessPending()
		{
			while (s_Pending.Count > 0) {
				Pending p = s_Pending[0];
				if (p.Operation != null && !p.Operation.allowSceneActivation) {
					p.Operation.progress = 0.9f;
					return;
				}
				s_Pending.RemoveAt(0);
				Load(p);
			}
		}

		static void Load(Pending p)
		{
			if (p.Mode == LoadSceneMode.Single) {
				foreach (int h in s_Loaded.ToArray()) {
					foreach (GameObject go in PlayerLoop.RootObjects(h))
						PlayerLoop.DestroyNow(go);
				}
				s_Loaded.Clear();
			}
			SceneInfo info = new SceneInfo();
			info.FixedName = p.Name;
			info.FixedIndex = p.Index;
			int handle = s_NextHandle++;
			s_Scenes[handle] = info;
			s_Loaded.Add(handle);
			Scene scene = new Scene(handle);
			// The console is the only display: a loaded scene (empty, as scenes are not part of the project) says so.
			Debug.Log("Scene loaded: " + scene.name);
			if (p.Mode == LoadSceneMode.Single) {
				s_Active = handle;
				Time.s_LevelLoadTime = Time.s_Time;
			}
			if (p.Operation != null)
				p.Operation.Complete();
			if (sceneLoaded != null)
				sceneLoaded(scene, p.Mode);
		}
	}
}
