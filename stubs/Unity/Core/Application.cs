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
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Hungarian = 18,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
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
			get { return true; }
		}

		public static bool isLoadingLevel
		{
			get { return SceneManagement.SceneManager.IsLoading; }
		}

		public static string version { get; set; } = "1.0";

		public static string buildGUID { get; set; } = "00000000000000000000000000000000";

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

		public static string deviceModel { get; set; } = "PC";

		public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
	}
}
