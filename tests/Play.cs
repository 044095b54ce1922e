using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scene anew, with a data folder of its own, as a new player would.
/// </summary>
public abstract class Play
{
	protected StringWriter log = new StringWriter ();
	protected string data = Directory.CreateTempSubdirectory ().FullName;

	protected Play ()
	{
		Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", data);
		GlobalVars.first_launch = true;
		GlobalVars.saved_exists = false;
		Console.SetOut (log);
		Example.Start ();
	}

	protected static Landscape World => Landscape.instance;

	protected static string Message => Get<Text> ("pnl_message/message").text;

	protected static void Run (params string[] commands) => Array.ForEach (commands, Example.Command);

	protected static T Get<T> (string path) where T : class => GameObject.Find (path)?.GetComponent<T> ();

	protected static StandaloneObject[] Placed () => UnityEngine.Object.FindObjectsOfType<StandaloneObject> ();

	/// <summary>
	/// Builds the chunks, then puts the player above column (40, 40) looking straight down; gives
	/// the height of the column's top block.
	/// </summary>
	protected static int LookDown ()
	{
		Run ("frames 20");
		int top = World.size_y - 1;
		while (World.GetCube (40, top, 40) == 0) {
			top--;
		}
		Run ($"move 40.5 {top + 3.5} 40.5 90 0 0");
		return top;
	}
}
