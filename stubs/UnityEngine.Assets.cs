// Stand-in for Unity's assets and storage: Resources, TextAsset, AudioClip, AudioSource,
// AudioListener and PlayerPrefs. Resources are read from the Resources folder beside the binaries;
// PlayerPrefs live in PlayerPrefs.txt in the working directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Component
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			Debug.Log("AudioSource.Play " + (clip == null ? "(no clip)" : clip.name));
		}
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}

	/// <summary>
	/// A path without its extension finds a .txt or .json file (TextAsset), a .wav file (AudioClip,
	/// length from its header) or a .prefab file, which names one component class a line.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out var asset))
				return asset;
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			var name = Path.GetFileName(path);
			if (File.Exists(file + ".txt"))
				asset = new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
			else if (File.Exists(file + ".json"))
				asset = new TextAsset { name = name, text = File.ReadAllText(file + ".json") };
			else if (File.Exists(file + ".wav"))
				asset = new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file + ".wav")) };
			else if (File.Exists(file + ".prefab"))
				asset = LoadPrefab(name, File.ReadAllLines(file + ".prefab"));
			if (asset != null)
				loaded[path] = asset;
			return asset;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var found = new List<T>();
			foreach (var go in Engine.objects)
			{
				if (go is T self)
					found.Add(self);
				found.AddRange(go.components.OfType<T>());
			}
			return found.ToArray();
		}

		static GameObject LoadPrefab(string name, string[] lines)
		{
			var prefab = new GameObject(name, false);
			foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
			{
				var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line)).FirstOrDefault(t => t != null);
				if (type == null)
					Debug.LogError("Prefab " + name + ": unknown component " + line);
				else
					prefab.AddComponent(type);
			}
			return prefab;
		}

		// Seconds of sound: the data chunk's size over the format chunk's bytes per second.
		static float WavLength(byte[] wav)
		{
			int byteRate = 0;
			for (int pos = 12; pos + 8 <= wav.Length;)
			{
				var id = Encoding.ASCII.GetString(wav, pos, 4);
				int size = BitConverter.ToInt32(wav, pos + 4);
				if (id == "fmt ")
					byteRate = BitConverter.ToInt32(wav, pos + 16);
				else if (id == "data" && byteRate > 0)
					return (float)size / byteRate;
				pos += 8 + size + (size & 1);
			}
			return 0;
		}
	}

	/// <summary>
	/// Values are kept by type, one a line in PlayerPrefs.txt as "int key=value", "float key=value"
	/// or "string key=value", read on first use and written by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		public const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FileName))
					{
						foreach (var line in File.ReadAllLines(FileName))
						{
							int space = line.IndexOf(' ');
							int eq = line.IndexOf('=');
							if (space < 0 || eq < space)
								continue;
							var type = line.Substring(0, space);
							var key = line.Substring(space + 1, eq - space - 1);
							var text = line.Substring(eq + 1);
							if (type == "int")
								values[key] = int.Parse(text, CultureInfo.InvariantCulture);
							else if (type == "float")
								values[key] = float.Parse(text, CultureInfo.InvariantCulture);
							else
								values[key] = text;
						}
					}
				}
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			var lines = Values.Select(kv => (kv.Value is int ? "int " : kv.Value is float ? "float " : "string ")
				+ kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
			File.WriteAllLines(FileName, lines);
		}
	}
}
