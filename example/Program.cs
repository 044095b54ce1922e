// The start: does the engine's part. It builds the scene, runs the frames and hands the scripts
// the player's input, one command a line on standard input (see README.md).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drives the engine from standard input. Main starts the scene, passes each line to Command until
/// input ends, then sends every component OnApplicationQuit. Command maps a line's first word to a
/// pointer press, key press, player move or reflected method call, then runs one frame so the
/// scripts react. Errors and unknown words print one line and run no frame.
/// </summary>
public static class Example
{
	public static void Main ()
	{
		Start ();
		for (string line; (line = Console.ReadLine ()) != null;) {
			Command (line);
		}
		Engine.Quit ();
	}

	public static void Start () => Engine.Begin (Scene.Build);

	/// <summary>
	/// Runs one command; each but frames and show is followed by one frame.
	/// </summary>
	public static void Command (string line)
	{
		string[] a = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) {
			return;
		}
		// Numbers are read with the invariant culture, so "1.5" parses the same on any system.
		float F (int i) => float.Parse (a [i], CultureInfo.InvariantCulture);
		try {
			switch (a [0]) {
			case "frames":
				for (int i = int.Parse (a [1]); i > 0; i--) {
					Engine.Frame ();
				}
				return;
			case "show":
				Show (Find (a [1]));
				return;
			case "move":
				Transform player = Landscape.instance.player.transform;
				player.position = new Vector3 (F (1), F (2), F (3));
				if (a.Length > 4) {
					// The rotation is set only when a fourth number follows the position, as Euler
					// angles from words four to six.
					player.rotation = Quaternion.Euler (F (4), F (5), F (6));
				}
				break;
			case "click":
				EventSystem.Press (Find (a [1]), Find (a [1]));
				break;
			case "drag":
				// A "-" releases over no object, so the pointer leaves every hovered object and no
				// click follows.
				EventSystem.Press (Find (a [1]), a [2] == "-" ? null : Find (a [2]));
				break;
			case "key":
				Input.Press (Enum.Parse<KeyCode> (a [1]));
				break;
			case "button":
				Button (Find (a [1]), a [2], a.Skip (3).ToArray ());
				break;
			default:
				Console.WriteLine ("unknown command: " + line);
				return;
			}
		} catch (Exception e) {
			// Reflected calls wrap the script's exception, so the inner message is printed when
			// there is one.
			Console.WriteLine ("cannot run '" + line + "': " + (e.InnerException ?? e).Message);
			return;
		}
		Engine.Frame ();
	}

	static GameObject Find (string path) => GameObject.Find (path) ?? throw new ArgumentException ("no object " + path);

	// What a UI button's OnClick does: calls the method on a component of the object.
	static void Button (GameObject o, string method, string[] args)
	{
		foreach (Component c in o.GetComponents<Component> ()) {
			// The first component, in order, with a public method of this name and argument count
			// wins. Each word is converted to its parameter type, so "button box AddItem 3" passes
			// the int 3.
			MethodInfo m = c.GetType ().GetMethods ().FirstOrDefault (n => n.Name == method && n.GetParameters ().Length == args.Length);
			if (m != null) {
				m.Invoke (c, m.GetParameters ().Select ((p, i) => Convert.ChangeType (args [i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray ());
				return;
			}
		}
		throw new ArgumentException ("no method " + method);
	}

	static void Show (GameObject o)
	{
		Transform t = o.transform;
		Console.WriteLine (o.name + " tag " + o.tag + ", parent " + (t.parent?.gameObject.name ?? "-") + ", children: " +
			string.Join (" ", Enumerable.Range (0, t.childCount).Select (i => t.GetChild (i).gameObject.name)));
		foreach (Component c in o.GetComponents<Component> ()) {
			foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
				object v = f.GetValue (c);
				// A chunk mesh adds six indices per quad, so the triangle index count divided by
				// six gives the faces.
				Console.WriteLine ("  " + c.GetType ().Name + "." + f.Name + " = " + (v is ICollection list ? list.Count + " items" :
					v is Mesh m ? m.triangles.Length / 6 + " faces" : v is Component k ? k.gameObject.name : v is UnityEngine.Object u ? u.name : v));
			}
		}
	}
}
