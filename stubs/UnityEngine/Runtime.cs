// Stand-in for the game engine's runtime services and scene components (Debug, PlayerPrefs,
// Application, Input, Screen, Cursor, Camera, audio, colliders, line renderer): not the engine.
// Headless: there is no window, sound or renderer, so these hold what the scripts set and read.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}

	/// <summary>Kept in memory for the life of the process.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		static T Get<T>(string key, T fallback) { object v; return prefs.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { prefs[key] = value; }
	}

	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, IPhonePlayer }

	public static class Application
	{
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>The last level asked for; there are no scenes to load here.</summary>
		public static string requestedLevel { get; private set; }
		public static void LoadLevel(string name) { requestedLevel = name; Debug.Log("LoadLevel " + name); }
		public static void CaptureScreenshot(string filename) { File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG()); }
	}

	public enum KeyCode { None, Escape, F1, F12, SysReq, LeftArrow, RightArrow, Return, Space }

	public static class Input
	{
		/// <summary>Keys a host presses for the next frame.</summary>
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// This is always 0 for any name; Unity reads the configured axis and throws an
		/// ArgumentException for an axis name that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen;
		public static bool lockCursor;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
	}

	public static class LayerMask
	{
		static readonly List<string> layers = new List<string> { "Default" };
		public static int NameToLayer(string name)
		{
			// An unknown name is added as a new layer and gets the next index; Unity returns -1
			// for a layer name that is not defined.
			if (!layers.Contains(name)) layers.Add(name);
			return layers.IndexOf(name);
		}
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		/// <summary>
		/// The point comes back unchanged rather than projected to screen pixels as in Unity.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float time;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; time = 0f; }
	}

	public class Collider : Component
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size;
		public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		readonly List<Vector3> positions = new List<Vector3>();
		public void SetVertexCount(int count) { positions.Clear(); for (int i = 0; i < count; i++) positions.Add(Vector3.zero); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetColors(Color start, Color end) { }
		public void SetWidth(float start, float end) { }
	}
}
