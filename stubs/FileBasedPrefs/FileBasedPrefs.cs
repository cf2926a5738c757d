// Small working replacement for the "File Based Player Prefs" asset: a key/value store kept in one JSON file in SaveDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

public static class FileBasedPrefs
{
	const string SAVE_FILE_NAME = "saveData.txt";

	// What the file holds: one table per value type, as the asset keeps them.
	class SaveData
	{
		public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
		public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
		public Dictionary<string, bool> bools { get; set; } = new Dictionary<string, bool>();
	}

	static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions {
		WriteIndented = true,
		NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
	};

	static string saveDataPath;
	static SaveData data;
	static string loadedFrom;

	/// <summary>
	/// The folder of the save file, ending with a separator (the game appends "<profile>.png" to it).
	/// Defaults to a folder under Application.persistentDataPath; setting it makes the next access read
	/// the file of the new folder.
	/// </summary>
	public static string SaveDataPath {
		get {
			if (string.IsNullOrEmpty(saveDataPath))
				return WithSeparator(Path.Combine(Application.persistentDataPath, "SaveData"));
			return saveDataPath;
		}
		set {
			saveDataPath = string.IsNullOrEmpty(value) ? null : WithSeparator(value);
			data = null;
		}
	}

	static string WithSeparator(string folder)
	{
		if (folder.EndsWith("/") || folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
			return folder;
		return folder + Path.DirectorySeparatorChar;
	}

	static string SaveFilePath {
		get { return Path.Combine(SaveDataPath, SAVE_FILE_NAME); }
	}

	// Reads the file on first use, and again when the folder changed since.
	static SaveData Data {
		get {
			string path = SaveFilePath;
			if (data == null || loadedFrom != path) {
				data = File.Exists(path) ? JsonSerializer.Deserialize<SaveData>(File.ReadAllText(path), jsonOptions) : new SaveData();
				loadedFrom = path;
			}
			return data;
		}
	}

	#region Getters
	public static string GetString(string key, string defaultValue = "")
	{
		string value;
		return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		int value;
		return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
	}

	public static float GetFloat(string key, float defaultValue = 0f)
	{
		float value;
		return Data.floats.TryGetValue(key, out value) ? value : defaultValue;
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		bool value;
		return Data.bools.TryGetValue(key, out value) ? value : defaultValue;
	}
	#endregion

	#region Setters (kept in memory until ManualySave)
	public static void SetString(string key, string value)
	{
		Data.strings[key] = value;
	}

	public static void SetInt(string key, int value)
	{
		Data.ints[key] = value;
	}

	public static void SetFloat(string key, float value)
	{
		Data.floats[key] = value;
	}

	public static void SetBool(string key, bool value)
	{
		Data.bools[key] = value;
	}
	#endregion

	public static bool HasKey(string key)
	{
		SaveData d = Data;
		return d.strings.ContainsKey(key) || d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.bools.ContainsKey(key);
	}

	public static void DeleteKey(string key)
	{
		SaveData d = Data;
		d.strings.Remove(key);
		d.ints.Remove(key);
		d.floats.Remove(key);
		d.bools.Remove(key);
	}

	/// <summary>
	/// Removes every key and writes the emptied file at once.
	/// </summary>
	public static void DeleteAll()
	{
		data = new SaveData();
		loadedFrom = SaveFilePath;
		ManualySave();
	}

	/// <summary>
	/// Writes every value to the save file. Returns false when the file could not be written.
	/// </summary>
	public static bool ManualySave()
	{
		SaveData d = Data;
		try {
			Directory.CreateDirectory(SaveDataPath);
			File.WriteAllText(SaveFilePath, JsonSerializer.Serialize(d, jsonOptions));
			return true;
		} catch (Exception e) {
			Debug.LogError("FileBasedPrefs: could not save " + SaveFilePath + ": " + e.Message);
			return false;
		}
	}
}
