// Stand-in for the Unity engine: meshes, materials and text assets as plain holders, and the
// engine's time, input, log, player preferences and scene loading.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];

		public Bounds bounds {
			get {
				Vector3 min = new Vector3 (vertices.Min (v => v.x), vertices.Min (v => v.y), vertices.Min (v => v.z));
				Vector3 max = new Vector3 (vertices.Max (v => v.x), vertices.Max (v => v.y), vertices.Max (v => v.z));
				return new Bounds { extents = (max - min) / 2 };
			}
		}

		public void RecalculateBounds () { }

		public void RecalculateNormals () { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class MeshCollider : Component
	{
		public Mesh sharedMesh;
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Sprite : Object
	{
		public Texture texture;
	}

	public class TextAsset : Object
	{
		public TextAsset (string text)
		{
			this.text = text;
		}

		public string text { get; }
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { F11 }

	public static class Input
	{
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode> ();

		public static bool GetKeyDown (KeyCode key) => keys.Contains (key);

		/// <summary>
		/// The player presses the key: it is down until the end of the next frame.
		/// </summary>
		public static void Press (KeyCode key) => keys.Add (key);
	}

	public static class Application
	{
		/// <summary>
		/// PERSISTENT_DATA_PATH points it elsewhere.
		/// </summary>
		public static string persistentDataPath =>
			Directory.CreateDirectory (Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH") ??
				Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "block_game")).FullName;
	}

	/// <summary>
	/// Keys and values in a file of persistentDataPath, written by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs {
			get {
				string f = Path.Combine (Application.persistentDataPath, "playerprefs.txt");
				if (f != file) {
					file = f;
					prefs = File.Exists (f) ? File.ReadAllLines (f).Select (l => l.Split ('=')).ToDictionary (l => l [0], l => l [1]) : new Dictionary<string, string> ();
				}
				return prefs;
			}
		}

		public static bool HasKey (string key) => Prefs.ContainsKey (key);

		public static float GetFloat (string key) => Prefs.TryGetValue (key, out string v) ? float.Parse (v, CultureInfo.InvariantCulture) : 0;

		public static void SetFloat (string key, float value) => Prefs [key] = value.ToString (CultureInfo.InvariantCulture);

		public static void Save () => File.WriteAllLines (file, Prefs.Select (p => p.Key + "=" + p.Value));
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// At the end of the frame the scene is destroyed and built again.
		/// </summary>
		public static void LoadScene (int sceneBuildIndex) => Engine.reload = true;
	}
}
