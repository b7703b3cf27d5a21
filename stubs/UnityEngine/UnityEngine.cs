// Stands in for the Unity engine, which can't run here: only the members that Easy Save 2 calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer,
		OSXWebPlayer,
		WindowsWebPlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public class Component
	{
	}

	public class GameObject
	{
		private List<Component> components = new List<Component>();

		public T GetComponent<T>() where T : Component
		{
			return this.components.Find(c => c is T) as T;
		}

		public T AddComponent<T>() where T : Component
		{
			T component = Activator.CreateInstance<T>();
			this.components.Add(component);
			return component;
		}
	}

	// Kept in memory for as long as the program runs.
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values = new Dictionary<string, string>();

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static string GetString(string key)
		{
			// A missing key throws KeyNotFoundException in this stub, unlike Unity, which returns
			// an empty string.
			return values[key];
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}
	}

	public class TextAsset
	{
		public byte[] bytes;
	}

	public static class Resources
	{
		// Resources/<path>.bytes under the current directory.
		public static object Load(string path)
		{
			string file = Path.Combine("Resources", path + ".bytes");
			return File.Exists(file) ? new TextAsset { bytes = File.ReadAllBytes(file) } : null;
		}
	}
}
