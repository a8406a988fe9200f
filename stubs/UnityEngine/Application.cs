// Stand-in for Unity's engine (UnityEngine): Application, Time, PlayerPrefs and the Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		/// <summary>
		/// This stub always reports LinuxPlayer, so checks for IPhonePlayer or Android are false;
		/// Unity reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		// At the end of the frame.
		public static void LoadLevel(string name)
		{
			Host.RequestLoad(name);
		}

		// No browser here.
		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("Open URL: " + url);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time => (float)Host.clock;
		public static float timeScale { get; set; } = 1;
	}

	// Kept in memory; read from the file named by LUDO3D_PREFS on first use, written on Save.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string file;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					Load();
				}
				return values;
			}
		}

		internal static void Forget()
		{
			values = null;
		}

		static void Load()
		{
			file = Environment.GetEnvironmentVariable("LUDO3D_PREFS");
			if (string.IsNullOrEmpty(file))
			{
				file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ludo3D", "PlayerPrefs.txt");
			}
			values = new Dictionary<string, object>();
			if (!File.Exists(file))
			{
				return;
			}
			// a line: kind (i, f or s), tab, key, tab, value
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				switch (parts[0])
				{
					case "i": values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture); break;
					case "f": values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture); break;
					case "s": values[key] = Unescape(parts[2]); break;
				}
			}
		}

		public static void Save()
		{
			var text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is string s ? Escape(s) : ((IFormattable)pair.Value).ToString(null, CultureInfo.InvariantCulture);
				text.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(value).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, text.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s)
		{
			var text = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					text.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					text.Append(s[i]);
				}
			}
			return text.ToString();
		}

		static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object value) && value is T t ? t : defaultValue;

		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value;
		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}

	// There is no Android device: making a Java object fails.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw NoDevice();
		}

		static Exception NoDevice() => new PlatformNotSupportedException("There is no Android device.");

		public void Call(string methodName, params object[] args) => throw NoDevice();
		public T Call<T>(string methodName, params object[] args) => throw NoDevice();
		public T CallStatic<T>(string methodName, params object[] args) => throw NoDevice();

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
