// Stand-in for Unity (UnityEngine.SceneManagement): SceneManager and Scene; scenes are not written, so a loaded scene starts empty.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0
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
			public AsyncOperation Operation;
		}

		internal const int DontDestroyHandle = -1;

		// The scenes of the build settings, by build index (data or a test fills it). An index past its end loads "Scene<n>".
		public static string[] buildScenes = new string[0];

		static Dictionary<int, SceneInfo> s_Scenes = new Dictionary<int, SceneInfo>();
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
			s_Pending.Clear();
			SceneInfo ddol = new SceneInfo();
			ddol.FixedName = "DontDestroyOnLoad";
			ddol.FixedIndex = -1;
			s_Scenes[DontDestroyHandle] = ddol;
			s_NextHandle = 1;
			s_Active = s_NextHandle++;
			s_Scenes[s_Active] = new SceneInfo();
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

		// every load is a single one: one scene is loaded at a time
		public static int sceneCount
		{
			get { return 1; }
		}

		public static int sceneCountInBuildSettings
		{
			get { return buildScenes.Length; }
		}

		public static Scene GetActiveScene()
		{
			return new Scene(s_Active);
		}

		// The load happens at the end of the current frame (or of the next frame when called outside one).
		public static void LoadScene(string sceneName)
		{
			Queue(sceneName, IndexOf(sceneName), null);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			Queue(NameOf(sceneBuildIndex), sceneBuildIndex, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Queue(sceneName, IndexOf(sceneName), op);
			return op;
		}

		static void Queue(string name, int index, AsyncOperation op)
		{
			Pending p = new Pending();
			p.Name = name;
			p.Index = index;
			p.Operation = op;
			s_Pending.Add(p);
		}

		// called by the player loop at the end of each frame
		internal static void ProcessPending()
		{
			while (s_Pending.Count > 0) {
				Pending p = s_Pending[0];
				s_Pending.RemoveAt(0);
				Load(p);
			}
		}

		static void Load(Pending p)
		{
			foreach (GameObject go in PlayerLoop.RootObjects(s_Active))
				PlayerLoop.DestroyNow(go);
			SceneInfo info = new SceneInfo();
			info.FixedName = p.Name;
			info.FixedIndex = p.Index;
			int handle = s_NextHandle++;
			s_Scenes[handle] = info;
			Scene scene = new Scene(handle);
			// The console is the only display: a loaded scene (empty, as scenes are not part of the project) says so.
			Debug.Log("Scene loaded: " + scene.name);
			s_Active = handle;
			if (p.Operation != null)
				p.Operation.isDone = true;
			if (sceneLoaded != null)
				sceneLoaded(scene, LoadSceneMode.Single);
		}
	}
}
