// Stand-in for Unity's PlayerPrefs: the player's saved values, kept in a plain text file (one
// "key<TAB>int|float<TAB>value" a line) so that progress survives a restart, as on a phone.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object> ();
		static string file;

		/// <summary>
		/// Reads the values kept in path; later changes are written back to it. No path keeps them in
		/// memory only.
		/// </summary>
		public static void Open (string path)
		{
			file = path;
			values = new Dictionary<string, object> ();
			if (path == null || !File.Exists (path))
				return;
			foreach (string line in File.ReadAllLines (path)) {
				string[] parts = line.Split ('\t');
				if (parts.Length == 3)
					values [parts [0]] = parts [1] == "float" ? float.Parse (parts [2], CultureInfo.InvariantCulture) : (object)int.Parse (parts [2]);
			}
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			return values.TryGetValue (key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat (string key, float defaultValue = 0)
		{
			return values.TryGetValue (key, out object v) && v is float f ? f : defaultValue;
		}

		public static bool HasKey (string key)
		{
			return values.ContainsKey (key);
		}

		public static void SetInt (string key, int value)
		{
			values [key] = value;
			Save ();
		}

		public static void SetFloat (string key, float value)
		{
			values [key] = value;
			Save ();
		}

		static void Save ()
		{
			if (file != null)
				File.WriteAllLines (file, values.Select (p => p.Key + "\t" + (p.Value is float ? "float" : "int") + "\t" + string.Format (CultureInfo.InvariantCulture, "{0}", p.Value)));
		}
	}
}
