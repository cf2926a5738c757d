// Stand-in for Unity (UnityEngine): PlayerPrefs, a key/value store kept in the file PlayerPrefs.txt under Application.persistentDataPath.
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// file format: one entry a line, "i|f|s <TAB> key <TAB> value", with \\, \t and \n escaped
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

		public static int GetInt(string key)
		{
			string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (File.Exists(path)) {
				foreach (string line in File.ReadAllLines(path)) {
					string[] parts = line.Split('\t');
					if (parts.Length == 3 && parts[0] == "i" && Unescape(parts[1]) == key)
						return int.Parse(Unescape(parts[2]), CultureInfo.InvariantCulture);
				}
			}
			return 0;
		}
	}
}
