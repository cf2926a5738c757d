// Stand-in for Unity (UnityEngine): AssetBundle over a plain file, WWW, and the UnityEngine.Networking namespace.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// A bundle file is plain text: one asset name a line, the first being the main asset. An asset it names is loaded through Resources.
	public class AssetBundle : Object
	{
		private List<string> names = new List<string>();

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
				return null;
			AssetBundle bundle = new AssetBundle();
			bundle.name = Path.GetFileNameWithoutExtension(path);
			foreach (string line in File.ReadAllLines(path))
			{
				string entry = line.Trim();
				if (entry.Length > 0)
					bundle.names.Add(entry);
			}
			return bundle;
		}

		public Object mainAsset
		{
			get { return names.Count > 0 ? Resources.Load(names[0]) : null; }
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			names.Clear();
		}
	}

	// Only local files are reached (a path or a file:// url), at once; anything else fails with an error.
	public class WWW
	{
		private string path;

		public WWW(string url)
		{
			this.url = url;
			path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
			if (!File.Exists(path))
				path = null;
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return true; }
		}

		public string error
		{
			get { return path == null ? "Cannot connect to destination host" : null; }
		}

		public AssetBundle assetBundle
		{
			get { return path == null ? null : AssetBundle.LoadFromFile(path); }
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}
	}
}

namespace UnityEngine.Networking
{
}
