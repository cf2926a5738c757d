// Stand-in for Unity (UnityEngine): PlayerPrefs, a key/value store kept in the file PlayerPrefs.txt under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// file format: one entry a line, "i|f|s <TAB> key <TAB> value", with \\, \t and \n escaped
		static Dictionary<string, KeyValuePair<char, string>> s_Values;
		static string s_LoadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, KeyValuePair<char, string>> Values
		{
			get {
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path) {
					s_Values = new Dictionary<string, KeyValuePair<char, string>>();
					s_LoadedFrom = path;
					if (File.Exists(path)) {
						foreach (string line in File.ReadAllLines(path)) {
							string[] parts = line.Split('\t');
							if (parts.Length == 3 && parts[0].Length == 1)
								s_Values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
						}
					}
				}
				return s_Values;
			}
		}

		internal static void Reload()
		{
			s_Values = null;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		static void Set(string key, char type, string value)
		{
			Values[key] = new KeyValuePair<char, string>(type, value);
			Save();
		}

		static string Get(string key, char type)
		{
			KeyValuePair<char, string> v;
			if (Values.TryGetValue(key, out v) && v.Key == type)
				return v.Value;
			return null;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string s = Get(key, 'i');
			return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string s = Get(key, 'f');
			return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			Set(key, 's', value ?? "");
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string s = Get(key, 's');
			return s == null ? defaultValue : s;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> e in Values)
				lines.Add(e.Value.Key + "\t" + Escape(e.Key) + "\t" + Escape(e.Value.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}
}
