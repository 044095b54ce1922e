// The scene that Unity's scene file would hold: its objects, their components and the values set
// in the inspector. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code: a Landscape with its world settings, the player, a chunk
/// template, two standalone object templates, the managers, and a UI tree under one canvas.
/// Templates are passed to Engine.Prefab, so they leave the scene and serve only as originals for
/// later copies. UI objects get RectTransforms and are parented to canvas unless a parent is given,
/// so canvas must be set before the first UI call. Data files are read from a Data folder beside
/// the program.
/// </summary>
static class Scene
{
	static Transform canvas;

	public static void Build ()
	{
		Landscape l = new GameObject ("Landscape").AddComponent<Landscape> ();
		l.chunks_x = l.chunks_z = 4;
		l.chunks_y = 2;
		l.chunk_size_x = l.chunk_size_y = l.chunk_size_z = 16;
		l.uvsize = 4;
		l.heightScale = 16;
		l.detailScale = 25;
		l.base_y = 4;
		l.level_grass = 8;
		l.level_water = 9;
		l.level_snow = 15;
		l.cloudNum = 3;
		l.cloudSize = 20;
		l.cloudLevel = 28;
		l.chunk_draw_distance = 2;
		l.spawn_pace_secs = 0.02f;
		l.create_border_colliders = true;
		l.file_save_name = "world.dat";
		l.uvfile = Data ("blocks.txt");
		l.structures_data = new[] { Data ("hut.txt") };
		l.structures_offsets = new[] { new Vector3 (36, 12, 36) };

		l.player = new GameObject ("player");
		l.player.transform.position = new Vector3 (40, 24, 40);
		// The stub's rotation turns forward (0, 0, 1) into about (0, -0.5, 0.87), so the player
		// looks along +z and tilted down, and AddDelCubes searches along this line.
		l.player.transform.rotation = Quaternion.Euler (30, 0, 0);

		l.chunk_prefab = new GameObject ("Chunk");
		l.chunk_prefab.AddComponent<Chunk> ();
		l.chunk_prefab.AddComponent<MeshFilter> ();
		l.chunk_prefab.AddComponent<MeshCollider> ();
		// AddDelCubes finds the chunks to rebuild by this tag, and Instantiate copies public
		// fields, so each copy keeps it.
		l.chunk_prefab.tag = "Chunk";
		Engine.Prefab (l.chunk_prefab);

		GameObject table = new GameObject ("table");
		// Bit 0 of i gives x, bit 1 gives y and bit 2 gives z, so the eight vertices are the
		// corners of a unit cube about the origin: i = 5 gives (0.5, -0.5, 0.5).
		table.AddComponent<MeshFilter> ().mesh = new Mesh {
			vertices = Enumerable.Range (0, 8).Select (i => new Vector3 ((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f)).ToArray ()
		};
		Standalone (table, false);
		GameObject villager = new GameObject ("villager");
		villager.AddComponent<Wander> ();
		Standalone (villager, true);
		ObjectManager objects = new GameObject ("ObjectManager").AddComponent<ObjectManager> ();
		objects.objects_limit = 10;
		objects.standalone_objects = new List<GameObject> { table, villager };

		new GameObject ("GameCore").AddComponent<GameCore> ().main_material = new Material { mainTexture = new Texture () };
		new GameObject ("AddDelCubes").AddComponent<AddDelCubes> ();
		canvas = new GameObject ("Canvas", typeof (RectTransform)).transform;
		new GameObject ("InventoryManager").AddComponent<InventoryManager> ().drag_anchor = canvas;

		// The running panel is the one on screen; the title covers it at first launch.
		ManageUI ui = new GameObject ("ManageUI").AddComponent<ManageUI> ();
		ui.panels = new List<GameObject> { UI ("pnl_title"), UI ("pnl_running"), UI ("pnl_message") };
		ui.panels.ForEach (p => p.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (p.name == "pnl_running" ? 0 : 1100, 0));
		ui.prev_pnl = ui.curr_pnl = "pnl_running";
		// panels[2] is pnl_message because of the order of the list built above.
		ui.message = UI ("message", ui.panels [2].transform).AddComponent<Text> ();
		ui.inventory_bar_parents = new[] { UI ("bar_parent1").transform, UI ("bar_parent2").transform };
		ui.inventory_bar = UI ("inventory_bar", ui.inventory_bar_parents [0]).transform;
		for (int i = 1; i <= 5; i++) {
			UI ("slot" + i, ui.inventory_bar).AddComponent<InventoryBox> ();
		}

		for (int p = 1; p <= 3; p++) {
			Transform panel = UI ("panel" + p).transform;
			for (int b = 1; b <= 5; b++) {
				Item (UI ("box" + b, panel), false);
			}
			// Each panel has its own box1, so these names repeat, and GameObject.Find tells them
			// apart by a path such as "panel1/box3/item".
			Item (UI ("box1", UI ("objects" + p).transform), true);
			GameObject block = UI ("block" + p);
			block.AddComponent<RawImage> ();
			block.AddComponent<BlockSelector> ().num = p;
		}
		UI ("img_curr").AddComponent<RawImage> ();
		for (int i = 1; i <= 2; i++) {
			GameObject tile = UI ("itemnpc" + i);
			tile.AddComponent<Image> ();
			tile.AddComponent<ItemNpcSelector> ().num = i;
		}
		GameObject hint = UI ("hint");
		hint.AddComponent<Text> ().text = "drag blocks to the bar";
		hint.AddComponent<FadeTextAlpha> ().fade_time = 2;

		PlaceCharacters characters = new GameObject ("Characters").AddComponent<PlaceCharacters> ();
		characters.character_pos = new List<Vector3> { new Vector3 (20, 16, 20), new Vector3 (24, 16, 24) };
		for (int i = 1; i <= 2; i++) {
			new GameObject ("character" + i).AddComponent<Wander> ();
		}
	}

	/// <summary>
	/// File.ReadAllText throws if the file is missing, which stops the build.
	/// </summary>
	static TextAsset Data (string file) => new TextAsset (File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "Data", file)));

	static GameObject UI (string name, Transform parent = null)
	{
		GameObject o = new GameObject (name, typeof (RectTransform));
		o.transform.SetParent (parent ?? canvas);
		return o;
	}

	static void Standalone (GameObject o, bool npc)
	{
		StandaloneObject s = o.AddComponent<StandaloneObject> ();
		s.npc = npc;
		s.img = new Sprite { name = o.name, texture = new Texture () };
		// Copies made later by Instantiate get Awake, but the template itself never does, because
		// it is no longer among the scene's objects.
		Engine.Prefab (o);
	}

	static void Item (GameObject box, bool standalone)
	{
		box.AddComponent<InventoryBox> ().generate = true;
		GameObject item = UI ("item", box.transform);
		item.AddComponent<RawImage> ();
		item.AddComponent<InventoryItem> ().standalone = standalone;
	}
}
