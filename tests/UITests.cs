/*
 * Checks panel switching, the message panel, the fading hint and the walking characters. Panels
 * are read by their anchored x: 0 for the one showing, 1100 for the others.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UITests : Play
{
	static float X (string panel) => Get<RectTransform> (panel).anchoredPosition.x;

	[Fact]
	public void TitleShowsAtFirstLaunchAndPanelsSwitch ()
	{
		// At first launch only the title is at 0.
		Assert.Equal (new[] { 0f, 1100f, 1100f }, new[] { X ("pnl_title"), X ("pnl_running"), X ("pnl_message") });
		Run ("button ManageUI SetPanel pnl_running");
		Assert.Equal (new[] { 1100f, 0f }, new[] { X ("pnl_title"), X ("pnl_running") });
		// SetPrevPanel goes back to the panel before, not to a fixed one.
		Run ("button ManageUI SetPrevPanel");
		Assert.Equal (new[] { 0f, 1100f }, new[] { X ("pnl_title"), X ("pnl_running") });
		// Index 1 puts the bar under bar_parent2.
		Run ("button ManageUI SetInventoryBarTransform 1");
		Assert.Equal ("bar_parent2", Get<Transform> ("inventory_bar").parent.gameObject.name);
	}

	[Fact]
	public void MessageShowsThenGoesBackToThePanelBefore ()
	{
		// After a message, going back returns to the running panel, not the title.
		Run ("button ManageUI SetPanel pnl_running", "button GameCore ShowMessage hello");
		Assert.Equal ("hello", Message);
		Assert.Equal (new[] { 1100f, 0f }, new[] { X ("pnl_running"), X ("pnl_message") });
		Run ("button ManageUI SetPrevPanel");
		Assert.Equal (new[] { 0f, 1100f }, new[] { X ("pnl_running"), X ("pnl_message") });
	}

	[Fact]
	public void HintFadesOverItsTimeAndGoes ()
	{
		// About halfway through its fade the hint's alpha is near 0.5; it is removed a few dozen
		// frames later.
		Run ("frames 29");
		Assert.InRange (Get<Text> ("hint").color.a, 0.45f, 0.55f);
		Run ("frames 32");
		Assert.Null (GameObject.Find ("hint"));
	}

	[Fact]
	public void CharactersStartAtTheirPlacesThenWalkOnTheGround ()
	{
		PlaceCharacters place = Get<PlaceCharacters> ("Characters");
		Transform[] walkers = { Get<Transform> ("character1"), Get<Transform> ("character2") };
		for (int i = 0; i < 2; i++) {
			// Only x and z are compared, within 0.1, because the height can differ from the stored
			// place.
			Assert.InRange (Vector2.Distance (new Vector2 (walkers [i].position.x, walkers [i].position.z), new Vector2 (place.character_pos [i].x, place.character_pos [i].z)), 0, 0.1f);
		}

		Run ("frames 150");
		foreach (Transform w in walkers) {
			Vector3 p = w.position;
			Assert.InRange (p.x, 0, World.size_x - 1);
			Assert.InRange (p.z, 0, World.size_z - 1);
			// A walker stands on a filled cell with its own cell empty.
			Assert.NotEqual (0, World.GetCube ((int)p.x, (int)p.y - 1, (int)p.z));
			Assert.Equal (0, World.GetCube ((int)p.x, (int)p.y, (int)p.z));
		}
		Vector3[] standing = walkers.Select (w => w.position).ToArray ();
		Assert.NotEqual (standing, place.character_pos);

		// F11 stores the current positions as the characters' places.
		Run ("key F11");
		Assert.Equal (standing, place.character_pos);
	}
}
