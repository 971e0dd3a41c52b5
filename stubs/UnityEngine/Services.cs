// Stand-in for the Unity engine: time, keys, the log, saved settings and the application.
// Not part of Unity's API: Input.Press/Release and PlayerPrefs.Load/Save(file), for the host and tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static float timeScale = 1f;
	}

	public enum KeyCode { A, D, S, W }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyUp(KeyCode k) => up.Contains(k);
		public static void Press(KeyCode k) => held.Add(k);
		public static void Release(KeyCode k)
		{
			if (held.Remove(k)) up.Add(k);
		}
		internal static void EndFrame() => up.Clear();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>
		/// DrawLine does nothing in this stub, while Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll() => values.Clear();

		// One "key value" pair a line.
		public static void Load(string file)
		{
			if (!File.Exists(file)) return;
			foreach (string[] kv in File.ReadAllLines(file).Select(l => l.Split(' ')).Where(kv => kv.Length == 2))
				values[kv[0]] = int.Parse(kv[1]);
		}
		public static void Save(string file) => File.WriteAllLines(file, values.Select(p => p.Key + " " + p.Value));
	}

	public static class Application
	{
		public static void LoadLevel(int index) => Engine.pendingLevel = index;
		/// <summary>
		/// OpenURL only writes "Opened" and the address to the console here, where Unity opens the
		/// address in a browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("Opened " + url);
		public static void Quit()
		{
			Console.WriteLine("Quit");
			Engine.quit = true;
		}
	}
}
