// Stand-in for Unity (UnityEngine): Application, RuntimePlatform, SystemLanguage and SystemInfo, values the start or a test sets (a PC player by default).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxEditor = 16
	}

	public enum SystemLanguage
	{
		Danish = 8,
		English = 10
	}

	public enum DeviceType
	{
		Handheld = 1,
		Desktop = 3
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static string s_PersistentDataPath;
		static string s_DataPath;

		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

		public static bool isEditor
		{
			get {
				return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor
					|| platform == RuntimePlatform.LinuxEditor;
			}
		}

		public static bool isMobilePlatform
		{
			get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
		}

		public static bool isPlaying
		{
			// Always true in this stub; Unity gives false in the editor outside Play mode.
			get { return true; }
		}

		public static bool isLoadingLevel
		{
			get { return SceneManagement.SceneManager.IsLoading; }
		}

		public static string version { get; } = "1.0";

		public static string buildGUID { get; } = "00000000000000000000000000000000";

		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		// Where the game keeps its saves; a test points it at a folder of its own. Made when first asked for.
		public static string persistentDataPath
		{
			get {
				if (s_PersistentDataPath == null) {
					string baseDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					if (string.IsNullOrEmpty(baseDir))
						baseDir = Path.GetTempPath();
					s_PersistentDataPath = Path.Combine(baseDir, "Game");
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			// Unity's persistentDataPath is read-only, but this stub lets the path be set.
			set { s_PersistentDataPath = value; }
		}

		public static string dataPath
		{
			get {
				if (s_DataPath == null)
					s_DataPath = Path.Combine(AppContext.BaseDirectory, "Game_Data");
				return s_DataPath;
			}
			set { s_DataPath = value; }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		public static void Quit()
		{
			PlayerLoop.RequestQuit();
		}

		public static void OpenURL(string url)
		{
			// Only logs the URL, where Unity opens it with the system's default handler.
			Debug.Log("Application.OpenURL: " + url);
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = logMessageReceived;
			if (cb != null)
				cb(condition, stackTrace, type);
		}

		internal static void ResetEvents()
		{
			logMessageReceived = null;
		}
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType
		{
			get { return Application.isMobilePlatform ? DeviceType.Handheld : DeviceType.Desktop; }
		}

		/// <summary>
		/// A fixed value here; Unity reports the device's model.
		/// </summary>
		public static string deviceModel { get; } = "PC";

		public static string operatingSystem { get; } = Environment.OSVersion.ToString();
	}
}
