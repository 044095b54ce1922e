// Stand-in for the Unity engine: the scene, its objects and components, and the frame loop that
// sends the scripts their messages. Nothing is drawn and there is no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		/// <summary>
		/// Copies the object, its children and its components' public fields; references inside
		/// the copy point at the copy.
		/// </summary>
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object> ();
			GameObject o = Engine.Copy (original, copies);
			foreach (KeyValuePair<Object, Object> p in copies) {
				foreach (FieldInfo f in p.Key.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
					object v = f.GetValue (p.Key);
					f.SetValue (p.Value, v is Object u && copies.ContainsKey (u) ? copies [u] : v);
				}
			}
			o.name = original.name + "(Clone)";
			o.transform.position = position;
			o.transform.rotation = rotation;
			foreach (Component c in copies.Values.OfType<Component> ().ToList ()) {
				Engine.Awake (c);
			}
			return o;
		}

		public static void Destroy (GameObject o) => Engine.doomed.Add (o);

		public static T FindObjectOfType<T> () where T : Object => FindObjectsOfType<T> ().FirstOrDefault ();

		public static T[] FindObjectsOfType<T> () where T : Object => Engine.Components ().OfType<T> ().ToArray ();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> components = new List<Component> ();

		public Transform transform { get; }

		public GameObject (string name, params Type[] components)
		{
			this.name = name;
			transform = Array.IndexOf (components, typeof (RectTransform)) < 0 ? new Transform () : new RectTransform ();
			transform.gameObject = this;
			this.components.Add (transform);
			Engine.objects.Add (this);
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			if (Engine.running && Engine.objects.Contains (this)) {
				Engine.Awake (c);
			}
			return c;
		}

		public T GetComponent<T> () where T : class => components.OfType<T> ().FirstOrDefault ();

		public T[] GetComponents<T> () where T : class => components.OfType<T> ().ToArray ();

		/// <summary>
		/// Takes a name, or a path such as "panel1/box3/item" whose last names are the object's and
		/// its parents'.
		/// </summary>
		public static GameObject Find (string path) => Engine.objects.Find (o => Named (o.transform, path.Split ('/'), path.Count (c => c == '/')));

		static bool Named (Transform t, string[] names, int i) => t != null && t.gameObject.name == names [i] && (i == 0 || Named (t.parent, names, i - 1));

		public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.objects.Where (o => o.tag == tag).ToArray ();
	}

	public class Component : Object
	{
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T> () where T : class => gameObject.GetComponent<T> ();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = Vector3.one;
		internal List<Transform> children = new List<Transform> ();

		public Transform parent { get; private set; }

		public int childCount => children.Count;

		public Transform GetChild (int index) => children [index];

		public void SetParent (Transform p, bool worldPositionStays = true)
		{
			parent?.children.Remove (this);
			parent = p;
			p?.children.Add (this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	public class MonoBehaviour : Component
	{
		List<IEnumerator> routines = new List<IEnumerator> ();

		/// <summary>
		/// Runs the routine to its first yield; the frame loop resumes it after Update.
		/// </summary>
		public void StartCoroutine (IEnumerator routine)
		{
			if (Step (routine)) {
				routines.Add (routine);
			}
		}

		public void StopAllCoroutines () => routines.Clear ();

		internal void RunCoroutines ()
		{
			foreach (IEnumerator r in routines.ToList ()) {
				if (!(r.Current is WaitForSeconds w && w.until > Time.time) && !Step (r)) {
					routines.Remove (r);
				}
			}
		}

		static bool Step (IEnumerator routine)
		{
			try {
				return routine.MoveNext ();
			} catch (Exception e) {
				Debug.Log (e);
				return false;
			}
		}
	}

	public class WaitForSeconds
	{
		internal float until;

		public WaitForSeconds (float seconds)
		{
			until = Time.time + seconds;
		}
	}

	/// <summary>
	/// The frame loop. The example builds the scene with Begin, runs frames and quits.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<GameObject> doomed = new List<GameObject> ();
		internal static bool running, reload;
		static Action build;

		/// <summary>
		/// Builds the scene, then runs its first frame. A scene load builds it again.
		/// </summary>
		public static void Begin (Action build_scene)
		{
			build = build_scene;
			Time.time = 0;
			Load ();
			Frame ();
		}

		static void Load ()
		{
			objects.Clear ();
			doomed.Clear ();
			running = false;
			build ();
		}

		/// <summary>
		/// Takes the object and its children out of the scene: a prefab, kept to be instantiated, or
		/// a destroyed object at the end of the frame.
		/// </summary>
		public static void Prefab (GameObject o)
		{
			objects.Remove (o);
			o.transform.children.ForEach (t => Prefab (t.gameObject));
		}

		internal static List<Component> Components () => objects.SelectMany (o => o.components).ToList ();

		internal static GameObject Copy (GameObject original, Dictionary<Object, Object> copies)
		{
			GameObject o = new GameObject (original.name, original.transform.GetType ());
			copies [original] = o;
			copies [original.transform] = o.transform;
			foreach (Component c in original.components.Skip (1)) {
				Component n = (Component)Activator.CreateInstance (c.GetType ());
				n.gameObject = o;
				o.components.Add (n);
				copies [c] = n;
			}
			foreach (Transform t in original.transform.children) {
				Copy (t.gameObject, copies).transform.SetParent (o.transform);
			}
			return o;
		}

		internal static void Awake (Component c)
		{
			if (!c.awoken) {
				c.awoken = true;
				Send (c, "Awake");
			}
		}

		/// <summary>
		/// Calls the message method, private ones too; an exception is logged and the frame goes on.
		/// </summary>
		static void Send (Component c, string message)
		{
			MethodInfo m = c.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			try {
				m?.Invoke (c, null);
			} catch (TargetInvocationException e) {
				Debug.Log (e.InnerException);
			}
		}

		public static void Frame ()
		{
			Time.deltaTime = 1 / 30f;
			Time.time += Time.deltaTime;
			List<Component> list = Components ();
			if (!running) {
				running = true;
				list.ForEach (Awake);
			}
			foreach (Component c in list.Where (n => !n.started)) {
				c.started = true;
				Send (c, "Start");
			}
			list.ForEach (c => Send (c, "Update"));
			list.OfType<MonoBehaviour> ().ToList ().ForEach (m => m.RunCoroutines ());
			list.ForEach (c => Send (c, "LateUpdate"));
			foreach (GameObject o in doomed) {
				o.transform.SetParent (null);
				Prefab (o);
			}
			doomed.Clear ();
			Input.keys.Clear ();
			if (reload) {
				reload = false;
				Load ();
			}
		}

		public static void Quit () => Components ().ForEach (c => Send (c, "OnApplicationQuit"));
	}
}
