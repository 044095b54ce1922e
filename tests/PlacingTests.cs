/*
 * Checks how blocks and objects get chosen and placed, driving the example's UI through Play's
 * text commands. Block tiles set the current block. Inventory items carry numbers and can be
 * dragged between boxes and slots. Item clicks change the world only once the running panel is
 * active. ObjectManager.Spawn turns and lifts new objects and stops at its limit. Each test starts
 * from the fresh scene that Play's constructor loads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlacingTests : Play
{
	/// <summary>
	/// Sprite of the standalone prefab at this index in ObjectManager's list, so UI images can be
	/// compared with the prefabs they stand for.
	/// </summary>
	static Sprite Image (int index) => ObjectManager.instance.standalone_objects [index].GetComponent<StandaloneObject> ().img;

	[Fact]
	public void BlockTileChoosesTheCurrentBlock ()
	{
		// The atlas region from x 0.25 to 0.5 and y 0 to 0.25; block2's tile shows it, and after
		// the click the current-block image must copy it.
		Rect rock = new Rect (0.25f, 0, 0.25f, 0.25f);
		Assert.Equal (rock, Get<RawImage> ("block2").uvRect);
		Run ("click block2");
		Assert.Equal (2, Get<AddDelCubes> ("AddDelCubes").current_block);
		Assert.Equal (rock, Get<RawImage> ("img_curr").uvRect);
	}

	[Fact]
	public void InventoryItemsAreNumberedAndDraggedIntoSlots ()
	{
		// Boxes are preset: panel3/box2 has generate off and so holds no item; objects1 and
		// objects2 show prefabs 0 and 1, and objects3 stays empty.
		Assert.Equal (8, Get<InventoryItem> ("panel2/box3/item").num);
		Assert.NotNull (GameObject.Find ("panel3/box1/item"));
		Assert.Null (GameObject.Find ("panel3/box2/item"));
		Assert.False (Get<InventoryBox> ("panel3/box2").generate);
		Assert.Same (Image (0).texture, Get<RawImage> ("objects1/box1/item").texture);
		Assert.Same (Image (1).texture, Get<RawImage> ("objects2/box1/item").texture);
		Assert.Null (GameObject.Find ("objects3/box1/item"));

		// Dropping on a slot copies the item: after one frame the slot and the source both hold
		// number 3.
		Run ("drag panel1/box3/item slot1", "frames 1");
		Assert.Equal (new[] { 3, 3 }, new[] { Get<InventoryItem> ("slot1/item").num, Get<InventoryItem> ("panel1/box3/item").num });
		// A second drop on a filled slot still leaves one child in the slot and one in the source
		// box.
		Run ("drag panel1/box4/item slot1");
		Assert.Equal (new[] { 1, 1 }, new[] { Get<Transform> ("slot1").childCount, Get<Transform> ("panel1/box4").childCount });
		GameObject dragged = GameObject.Find ("panel1/box5/item");
		// Dropping on nothing ("-") removes the dragged copy from the Canvas and makes a new item
		// in box5 that keeps number 5.
		Run ("drag panel1/box5/item -", "frames 1");
		Assert.Null (GameObject.Find ("Canvas/item"));
		Assert.NotSame (dragged, GameObject.Find ("panel1/box5/item"));
		Assert.Equal (5, Get<InventoryItem> ("panel1/box5/item").num);
	}

	[Fact]
	public void ItemClicksPlaceBlocksAndObjectsWhereThePlayerLooksWhileRunning ()
	{
		int top = LookDown ();
		// Before the running panel is set, these clicks change nothing: the cell above the column
		// stays 0 and nothing is placed.
		Run ("click panel1/box2/item", "click objects1/box1/item");
		Assert.Equal (0, World.GetCube (40, top + 1, 40));
		Assert.Empty (Placed ());

		Run ("button ManageUI SetPanel pnl_running");
		// Chunk coordinates are world cells divided by 16, so cell 40 falls in chunk 2; the
		// vertices are kept to show the mesh is rebuilt after placing.
		MeshFilter chunk = GameObject.FindGameObjectsWithTag ("Chunk").Select (o => o.GetComponent<Chunk> ()).Single (c => c.chunk_xyz == new Vector3 (2, (top + 1) / 16, 2)).GetComponent<MeshFilter> ();
		Vector3[] faces = chunk.mesh.vertices;
		Run ("click panel1/box2/item");
		Assert.Equal (2, World.GetCube (40, top + 1, 40));
		Assert.NotEqual (faces, chunk.mesh.vertices);
		Run ("click objects1/box1/item", "click objects2/box1/item");
		Assert.Equal (new[] { "table(Clone)", "villager(Clone)" }, Placed ().Select (o => o.gameObject.name));
	}

	[Fact]
	public void ItemSelectorShowsObjectsAndPlacesCharacters ()
	{
		Assert.Same (Image (0), Get<Image> ("itemnpc1").sprite);
		LookDown ();
		Run ("click itemnpc2");
		Assert.Equal ("villager(Clone)", Placed ().Single ().gameObject.name);
	}

	[Fact]
	public void SpawnTurnsTablesByYawStandsVillagersAndKeepsTheLimit ()
	{
		ObjectManager objects = ObjectManager.instance;
		// Each pair is the player's yaw and the table's expected y angle: 90 gives 90, 180 gives
		// 0, 270 gives 270 and 45 gives 180; every table also gets x 270 and is moved half a cell
		// from the origin.
		foreach ((float yaw, float turned) in new[] { (90f, 90f), (180f, 0f), (270f, 270f), (45f, 180f) }) {
			Run ($"move 40 24 40 0 {yaw} 0");
			objects.Spawn (1, Vector3.zero, Quaternion.identity, true);
			Transform table = Placed ().Last ().transform;
			Assert.Equal (new Vector3 (270, turned, 0), table.rotation.eulerAngles);
			Assert.Equal (new Vector3 (0.5f, 0.5f, 0.5f), table.position);
		}
		// Kind 2 is lifted 0.1 and its given 45-degree turn is dropped.
		objects.Spawn (2, Vector3.zero, Quaternion.Euler (0, 45, 0), true);
		Transform villager = Placed ().Last ().transform;
		Assert.Equal (new Vector3 (0, 0.1f, 0), villager.position);
		Assert.Equal (Vector3.zero, villager.rotation.eulerAngles);

		// Five objects exist here; the loop fills up to objects_limit, and the extra spawn after
		// it is refused with a message, leaving 10.
		while (objects.objects_num < objects.objects_limit) {
			objects.Spawn (1, Vector3.zero, Quaternion.identity, true);
		}
		objects.Spawn (1, Vector3.zero, Quaternion.identity, true);
		Assert.Equal (10, Placed ().Length);
		Assert.Equal ("no more objects allowed", Message);
		// Of kinds 0 to 3, only 1 and 2 count as standalone.
		Assert.Equal (new[] { false, true, true, false }, new[] { 0, 1, 2, 3 }.Select (objects.isStandalone));
	}
}
