/*
 * Checks that saving writes the blocks to world.dat, the objects to obdata.txt and the pose to
 * PlayerPrefs. It also checks that continuing brings all three back and reports bad files. Each
 * test works in Play's own temporary data folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : Play
{
	[Fact]
	public void SaveWritesTheWorldThePoseAndTheObjects ()
	{
		// Move takes a position and then rotations; only x, y and the first two rotations are read
		// back from PlayerPrefs.
		Run ("move 30 20 30 10 20 0", "button Landscape SaveTerrainToFile");
		// One byte per block.
		Assert.Equal (World.blocks.Length, File.ReadAllBytes (Path.Combine (data, "world.dat")).Length);
		Assert.True (File.Exists (Path.Combine (data, "obdata.txt")));
		Assert.Equal (new[] { 30f, 20f, 10f, 20f }, new[] { "pos_x", "pos_y", "rot_x", "rot_y" }.Select (PlayerPrefs.GetFloat));
		Assert.Equal ("world saved", Message);
	}

	[Fact]
	public void ContinueBringsBackTheSavedWorldPoseAndObjects ()
	{
		LookDown ();
		Run ("button ManageUI SetPanel pnl_running", "click objects1/box1/item", "button Landscape SaveTerrainToFile");
		byte[] blocks = World.blocks.Cast<byte> ().ToArray ();
		Vector3 pose = World.player.transform.position;
		Vector3 table = Placed ().Single ().transform.position;

		// A block, a second table and a move come after the save; continuing must undo all three.
		Run ("click panel1/box2/item", "click objects1/box1/item", "move 10 25 10", "button GameCore ContinueWorld", "frames 1");
		Assert.Equal (blocks, World.blocks.Cast<byte> ());
		Assert.Equal (pose, World.player.transform.position);
		Assert.Equal (table, Placed ().Single ().transform.position);
	}

	[Fact]
	public void ContinueShowsLoadErrorsAndKeepsTheObjectsBeforeABadLine ()
	{
		// With nothing saved, "load error" must be logged before "objects load error"; the world
		// stays all empty and chunk (0, 0, 0) is still queued for drawing.
		Run ("button GameCore ContinueWorld", "frames 1");
		string[] lines = log.ToString ().Split ('\n').Select (l => l.Trim ()).ToArray ();
		Assert.InRange (System.Array.IndexOf (lines, "load error"), 0, System.Array.IndexOf (lines, "objects load error"));
		Assert.Equal ("objects load error", Message);
		Assert.True (World.blocks.Cast<byte> ().All (b => b == 0));
		Assert.Contains (Vector3.zero, World.chunks_to_draw);

		Run ("button Landscape SaveTerrainToFile");
		// The second line can't be parsed; only the object from the line before it loads, at the
		// position given by fields two to four.
		File.WriteAllLines (Path.Combine (data, "obdata.txt"), new[] { "1 5 20 5 270 0 0", "1 x", "1 6 20 6 270 0 0" });
		Run ("button GameCore ContinueWorld", "frames 1");
		Assert.Equal ("objects load error", Message);
		Assert.Equal (new Vector3 (5, 20, 5), Placed ().Single ().transform.position);
	}
}
