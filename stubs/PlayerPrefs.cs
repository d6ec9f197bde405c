// Replacement for PreviewLabs.PlayerPrefs (file-backed player preferences): the values are kept in
// a file under Application.persistentDataPath, read on first use and written by Flush.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace PreviewLabs {

public static class PlayerPrefs {
	static Dictionary<string, string> m_values;

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

	static Dictionary<string, string> Values {
		get {
			if(m_values == null){
				m_values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			}
			return m_values;
		}
	}

	public static int GetInt(string key, int defaultValue){ return Values.ContainsKey(key) ? int.Parse(Values[key]) : defaultValue; }
	public static void SetInt(string key, int value){ Values[key] = value.ToString(); }
	public static bool GetBool(string key){ return GetBool(key, false); }
	public static bool GetBool(string key, bool defaultValue){ return Values.ContainsKey(key) ? bool.Parse(Values[key]) : defaultValue; }
	public static void SetBool(string key, bool value){ Values[key] = value.ToString(); }

	public static void Flush(){
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
	}
}
}
