/*
 * Builds and holds a voxel world as one byte array of block indices, and keeps chunk objects alive
 * around the player. Awake sizes the array and reads the block texture table, which also rebinds
 * the block constants. Start then either loads a saved world or generates terrain, clouds and
 * structures, and starts a coroutine that spawns chunks. Each frame, Update finds the chunk the
 * player is in; when that changes, it rebuilds the lists of chunks to draw and to spawn, and the
 * coroutine takes from the spawn list one chunk at a time. GetCube and SetCube give bounds-checked
 * access to the array, and the save and load methods write and read the array, the player pose and
 * placed objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

public class Landscape : MonoBehaviour
{

	public bool read_from_file;
	public bool create_border_colliders;
	/// <summary>
	/// Radius in chunks. UpdateChunks keeps chunks whose XZ distance from the player's chunk is
	/// below this, over a vertical band of the same half-height.
	/// </summary>
	public int chunk_draw_distance;
	/// <summary>
	/// Delay between two chunk spawns in the SpawnChunk coroutine.
	/// </summary>
	public float spawn_pace_secs;

	/// <summary>
	/// World size in blocks. Awake recomputes it as chunk count times chunk size, so any value set
	/// here is overwritten.
	/// </summary>
	public int size_x;
	public int size_y;
	public int size_z;

	public int chunk_size_x;
	public int chunk_size_y;
	public int chunk_size_z;

	public int chunks_x;
	public int chunks_y;
	public int chunks_z;

	public int uvsize;

	/// <summary>
	/// The noise value, roughly 0 to 1, is multiplied by this to give the hill height above base_y.
	/// </summary>
	public int heightScale;
	/// <summary>
	/// Block coordinates are divided by this before sampling noise, so larger values give broader
	/// hills.
	/// </summary>
	public float detailScale = 25f;

	public GameObject chunk_prefab;
	public Transform chunks_transform;
	/// <summary>
	/// Chunk coordinates, not world positions, wanted around the player; UpdateChunks sorts them
	/// nearest first.
	/// </summary>
	public List<Vector3> chunks_to_draw = new List<Vector3>();

	public Vector3 current_chunk;
	public Vector3 previous_chunk;
	public string file_save_name;
	/// <summary>
	/// Default indices. ParseUVTables replaces each one with the row whose name matches, or 0 if no
	/// row matches, before any generation runs.
	/// </summary>
	public static byte BLOCK_GRASS = 1;
	public static byte BLOCK_ROCK = 2;
	public static byte BLOCK_DIRT = 3;
	public static byte BLOCK_DIRT_TOP = 4;
	public static byte BLOCK_OAK_TRUNK = 12;
	public static byte BLOCK_BIRCH_TRUNK = 13;
	public static byte BLOCK_WATER = 16;
	public static byte BLOCK_SAND = 11;
	public static byte BLOCK_SNOW = 21;
	public static byte BLOCK_LEAVES = 22;
	public static byte BLOCK_WINDOW = 19;


	/// <summary>
	/// Chunk coordinates still waiting to be created; SpawnChunk takes them from the front.
	/// </summary>
	public List<Vector3> chunk_spawn_list = new List<Vector3>();

	public List<GameObject> chunk_pool = new List<GameObject> ();

	/// <summary>
	/// Every block of the world, indexed [x, y, z]. Value 0 is what out-of-range reads return and
	/// what structure clearing writes.
	/// </summary>
	public byte[,,] blocks;

	/// <summary>
	/// Set in Awake so that other classes can reach the world and its player.
	/// </summary>
	public static Landscape instance;

	public Vector3[] directions_to_check;

	public GameObject player;

	/// <summary>
	/// Added to every noise height, so the lowest surface sits near this level.
	/// </summary>
	public int base_y;

	/// <summary>
	/// A surface above level_snow is snow, a surface from level_grass up to level_snow is grass,
	/// and a lower one is sand. Sand columns get water up to level_water - 1.
	/// </summary>
	public int level_snow;
	public int level_grass;
	public int level_water;

	public int cloudNum;
	public int cloudSize;
	public int cloudLevel;

	public TextAsset uvfile;
	List<string> block_names;

	/// <summary>
	/// One row per block index, in uvfile line order, with twelve ints per row: two for each face.
	/// </summary>
	public static int[][] uvtables;

	/// <summary>
	/// One entry per structure asset, in the same order as structures_data. It gives the block
	/// offset; its y is also the height where clearing of the footprint starts.
	/// </summary>
	public Vector3[] structures_offsets;
	public Vector3[] structures_clear;


	public TextAsset[] structures_data;



	bool keep_spawning = true;



	void Awake()
	{
		instance = this;
		current_chunk = Vector3.zero;
		// No chunk is at infinity, so the first Update builds the chunks wherever the player starts.
		previous_chunk = Vector3.positiveInfinity;

		// Each size is in blocks: for example, 16 chunks of 16 blocks give 256 blocks.
		size_x = chunks_x*chunk_size_x;
		size_y = chunks_y*chunk_size_y;
		size_z = chunks_z*chunk_size_z;

		blocks = new byte[size_x, size_y, size_z];

		// Integer division: 256×64×256 = 4,194,304 bytes logs as 4.
		Debug.Log(blocks.Length/1024/1024 + " Mbytes for map");


		// Must run here, before Start, because generation and structure loading use the block
		// constants it rebinds.
		ParseUVTables();
	}


	void Start () {
		if (GlobalVars.saved_exists) {
			LoadWorldFromFile ();
		} else {
			GenerateWorld ();
		}

		// The coroutine starts with an empty spawn list; the first Update fills it.
		StartCoroutine (SpawnChunk ());
		if (create_border_colliders) {
			CreateBorderColliders ();
		}
	}

	void LoadWorldFromFile ()
	{
		LoadTerrainFromFile ();
		// Cleared after loading, so the next Start generates a new world unless something sets the
		// flag again.
		GlobalVars.saved_exists = false;
	}


	void GenerateWorld ()
	{
		
		// A single random shift for both axes, so each generated world samples a different patch
		// of the noise.
		int randomOffset = UnityEngine.Random.Range (0, 100000);

		for (int z = 0; z < size_z; z++) {
			for (int x = 0; x < size_x; x++) {
				// Example: noise 0.5, heightScale 20 and base_y 10 give 0.5×20 = 10, and then y =
				// 20 after the next line.
				int y = (int)(Mathf.PerlinNoise ((x + randomOffset) / detailScale, (z + randomOffset) / detailScale) * heightScale);

				y += base_y;

				// Clamp, so that a tall base_y or heightScale cannot index outside the array.
				if (y >= size_y) {
					y = size_y - 1;
				}
				if (y < 0) {
					y = 0;
				}


				if (y > level_snow) {
					blocks [x, y, z] = BLOCK_SNOW;
				} else if (y >= level_grass) {
					blocks [x, y, z] = BLOCK_GRASS;
				} else {
					blocks [x, y, z] = BLOCK_SAND;
				}



				// Fills heights y down to 1. For yy 0, grass becomes dirt_top; for yy 1 to 4 the
				// block is dirt three times in four, otherwise rock; deeper cells are rock.
				for (int yy = 0; yy < y; yy++) {

					if (yy == 0 && blocks [x, y - yy, z] == BLOCK_GRASS) {
						blocks [x, y - yy, z] = BLOCK_DIRT_TOP;
					}
					if (yy >= 1) {
						blocks [x, y - yy, z] = (new byte[]{ BLOCK_DIRT, BLOCK_DIRT, BLOCK_DIRT, BLOCK_ROCK })[UnityEngine.Random.Range (0, 4)];
					}
					if (yy > 4) { // rock cores
						SetCube (x, y - yy, z, BLOCK_ROCK);
					}

				}


				// Roughly 1 column in 100 with a dirt_top surface gets a tree.
				if (this.GetCube (x, y, z) == BLOCK_DIRT_TOP && UnityEngine.Random.Range (0, 100) == 1) {
					this.PlaceTree (x, y, z);
				}
				// Sand columns are topped with water from y+1 up to level_water - 1; the loop adds
				// nothing if the sand is already at or above that level.
				if (this.GetCube (x, y, z) == BLOCK_SAND) {
					for (int yy = y + 1; yy < level_water; yy++) {
						blocks [x, yy, z] = BLOCK_WATER;
					}
				}


			}
		}

		// Clouds and structures come after the terrain, so they overwrite the cells they touch.
		DrawClouds (cloudNum, cloudSize, cloudLevel);


		AddStructures ();
	}

	// read redefined blocks from file
	void ParseUVTables()
	{
		// Each line is "u,v;name" or twelve comma-separated numbers then ";name". The line order
		// gives the block index; a line of another count gets tile 0,0 on every face.
		string[] ar = uvfile.text.Split(new string[] { "\n" },  StringSplitOptions.RemoveEmptyEntries);
		List<int[]> tables = new List<int[]> ();
		block_names = new List<string> ();
		for (int i = 0; i < ar.Length; i++)
		{
			// str1[1] must exist, so a line without a ";name" part throws.
			string[] str1 = ar [i].Split (new string[]{ ";" }, StringSplitOptions.RemoveEmptyEntries);
			block_names.Add (str1 [1]);
			string[] str2 = str1 [0].Split (new string[]{ "," }, StringSplitOptions.RemoveEmptyEntries);

			// Two numbers mean the same tile is used on all six faces.
			if (str2.Length == 2) {
				tables.Add (new int[] {
					int.Parse(str2[0]),int.Parse(str2[1]),
					int.Parse(str2[0]),int.Parse(str2[1]),
					int.Parse(str2[0]),int.Parse(str2[1]),
					int.Parse(str2[0]),int.Parse(str2[1]),
					int.Parse(str2[0]),int.Parse(str2[1]),
					int.Parse(str2[0]),int.Parse(str2[1])
				});
			} else if(str2.Length == 12) {
				tables.Add (new int[] {
					int.Parse (str2 [0]), int.Parse (str2 [1]),
					int.Parse (str2 [2]), int.Parse (str2 [3]),
					int.Parse (str2 [4]), int.Parse (str2 [5]),
					int.Parse (str2 [6]), int.Parse (str2 [7]),
					int.Parse (str2 [8]), int.Parse (str2 [9]),
					int.Parse (str2 [10]), int.Parse (str2 [11])
				});
			} else {
				Debug.Log ("UV parse error");
				tables.Add (new int[12]);
			}
		}

		uvtables = tables.ToArray ();
		Debug.Log("read blocks: " + block_names.Count);


		// Names must match the uvfile exactly; a missing name maps the constant to 0.
		BLOCK_GRASS = GetBlockIndex ("grass");
		BLOCK_ROCK = GetBlockIndex ("rock");
		BLOCK_DIRT = GetBlockIndex ("dirt");
		BLOCK_DIRT_TOP = GetBlockIndex ("dirt_top");
		BLOCK_OAK_TRUNK = GetBlockIndex ("trunk");
		BLOCK_BIRCH_TRUNK = GetBlockIndex ("birch_trunk");
		BLOCK_WATER = GetBlockIndex ("water");
		BLOCK_SAND = GetBlockIndex ("sand");
		BLOCK_SNOW = GetBlockIndex ("snow");
		BLOCK_LEAVES = GetBlockIndex ("leaves");
		BLOCK_WINDOW = GetBlockIndex ("window");
	}

	/// <summary>
	/// Linear search that returns the first index whose name matches, or 0 when none matches.
	/// </summary>
	byte GetBlockIndex(string str)
	{
		for (byte i = 0; i < block_names.Count; i++)
		{
			if (block_names [i].Equals (str))
				return i;
		}
		return 0;
	}



	/// <summary>
	/// Creates four full-height quads with mesh colliders, tagged Border. Two lie in the XY plane
	/// and two in the YZ plane. Each is then moved 2 blocks in from the origin or from the far
	/// edge: z=2, x=2, z=size_z-2 and x=size_x-2.
	/// </summary>
	public void CreateBorderColliders()
	{
		Vector3[][] vert = new Vector3[][] {
			new Vector3[]{
				new Vector3(0,0,0),
				new Vector3(0,size_y,0),
				new Vector3(size_x,size_y,0),
				new Vector3(size_x,0,0)
			},
			new Vector3[]{
				new Vector3(0,0,0),
				new Vector3(0,size_y,0 ),
				new Vector3(0,size_y,size_z ),
				new Vector3(0,0,size_z)
			},
			new Vector3[]{
				new Vector3(0,0,0),
				new Vector3(0,size_y,0),
				new Vector3(size_x,size_y,0),
				new Vector3(size_x,0,0)
			},
			new Vector3[]{
				new Vector3(0,0,0),
				new Vector3(0,size_y,0 ),
				new Vector3(0,size_y,size_z ),
				new Vector3(0,0,size_z)
			}
			};
		Vector3[] poss = new Vector3[]{ 
			new Vector3(0,0,2),
			new Vector3(2,0,0),
			new Vector3 (0, 0, size_z - 2),
			new Vector3 (size_x - 2, 0, 0)
		};

		for (int i = 0; i < 4; i++) {
			GameObject obj = new GameObject ("border" + (i + 1));
			obj.AddComponent<MeshFilter> ();


			// Two triangles cover the quad; their winding decides which side the normals face.
			int[] tri = new int[6];
			tri [0] = 0;
			tri [1] = 2;
			tri [2] = 1;
			tri [3] = 0;
			tri [4] = 3;
			tri [5] = 2;

			Mesh msh = new Mesh ();
			msh.vertices = vert[i];
			msh.triangles = tri;
			msh.RecalculateBounds ();
			msh.RecalculateNormals ();
			obj.GetComponent<MeshFilter> ().mesh = msh;

			obj.AddComponent<MeshCollider>();
			obj.transform.position = poss [i];
			obj.tag = "Border";

		}


	}



	void Update()
	{

		// Floor division gives the chunk coordinate: x = 37 with chunk size 16 gives 2, and x = -1
		// gives -1.
		int roundX = Mathf.FloorToInt(player.transform.position.x / chunk_size_x);
		int roundY = Mathf.FloorToInt(player.transform.position.y / chunk_size_y);
		int roundZ = Mathf.FloorToInt(player.transform.position.z / chunk_size_z);

		current_chunk.Set(roundX, roundY, roundZ);

		// Only crossing into another chunk triggers a rebuild, which keeps the tag scans in
		// UpdateChunks off most frames.
		if (current_chunk != previous_chunk)
		{
			previous_chunk = current_chunk;
			UpdateChunks ();
		}
	}

	bool first_ad_shown;
	void LateUpdate()
	{
		if (!first_ad_shown)
		{
			first_ad_shown = true;
		}
	}

	/// <summary>
	/// Rebuilds the wanted set, destroys chunk objects outside it, and queues the missing ones
	/// nearest first.
	/// </summary>
	void UpdateChunks()
	{
		chunks_to_draw.Clear ();

		// Ranges are half-open: at chunk x 5 with distance 3, x runs from 2 to 7. The XZ circle
		// test then trims the corners, while y is only limited by the band and the world bounds.
		for (int x = (int)current_chunk.x - chunk_draw_distance; x < current_chunk.x + chunk_draw_distance; x++) {
			for (int z = (int)current_chunk.z - chunk_draw_distance; z < current_chunk.z + chunk_draw_distance; z++) {
				for (int y = (int)current_chunk.y - chunk_draw_distance; y < current_chunk.y + chunk_draw_distance; y++) {

					if( x >= 0 && x < instance.chunks_x 
						&& y >= 0 && y < instance.chunks_y
						&& z >= 0 && z < instance.chunks_z 
						&& Vector2.Distance(new Vector2(current_chunk.x,current_chunk.z), new Vector2(x,z)) < chunk_draw_distance)
					{
						chunks_to_draw.Add (new Vector3 (x, y, z));
					}
				}
			}
		}

		// sort by distance
		chunks_to_draw.Sort(delegate(Vector3 v1, Vector3 v2) {return (v1 - current_chunk).sqrMagnitude.CompareTo((v2 - current_chunk).sqrMagnitude);}); 

		// destroy useless chunks
		GameObject[] list = GameObject.FindGameObjectsWithTag("Chunk");
		// Chunks are matched by their chunk_xyz field.
		foreach (GameObject o in list) {
			if (!isOnNeededList (o.GetComponent<Chunk> ().chunk_xyz)) {
				Destroy (o);
			}
		}


		// build list of chunks to spawn
		this.chunk_spawn_list.Clear ();
		// This keeps the distance order, so SpawnChunk creates the nearest chunks first.
		foreach (Vector3 v in this.chunks_to_draw) {
			if (!isSpawned (v)) {
				chunk_spawn_list.Add (v);
			}
		}
	}

	/// <summary>
	/// Scans every object tagged Chunk on each call.
	/// </summary>
	bool isSpawned(Vector3 v)
	{
		GameObject[] list = GameObject.FindGameObjectsWithTag("Chunk");
		foreach (GameObject o in list) {
			if (o.GetComponent<Chunk> ().chunk_xyz == v) {
				return true;
			}
		}
		return false;
	}

	bool isOnNeededList(Vector3 v)
	{
		foreach (Vector3 vec in this.chunks_to_draw) {
			if (vec == v) return true;

		}

		return false;
	}

	/// <summary>
	/// Creates at most one chunk per tick, reusing a pooled chunk when there is one. The world
	/// position is the chunk coordinates times chunk_size_x: (2,0,3) with size 16 gives (32,0,48).
	/// </summary>
	IEnumerator SpawnChunk()
	{
		while (keep_spawning)
		{
			if (chunk_spawn_list.Count > 0)
			{
				if (chunk_pool.Count > 0)
				{
					chunk_pool[0].GetComponent<Chunk>().Reuse(chunk_spawn_list[0] * chunk_size_x);
					chunk_pool.RemoveAt(0);
				}
				else
				{
					Instantiate(chunk_prefab, chunk_spawn_list[0] * chunk_size_x, Quaternion.identity);
				}

				chunk_spawn_list.RemoveAt(0);

			}

			yield return new WaitForSeconds(spawn_pace_secs);
		}
	}

	void OnApplicationQuit ()
	{
		// Stops SpawnChunk, whose loop otherwise keeps running.
		StopAllCoroutines ();
	}



	// access world coordinates
	public int GetCube(int x, int y, int z)
	{
		// Reads past any edge return 0 instead of throwing, so neighbour checks at the border need
		// no extra test.
		if (x < 0 || y < 0 || z < 0)
			return 0;
		if (x >= size_x || y >= size_y || z >= size_z)
			return 0;

		return blocks[x, y, z];
	}

	/// <summary>
	/// Writes out of range are ignored, so trees and clouds near an edge are clipped. The value is
	/// cast to byte, which keeps its low 8 bits.
	/// </summary>
	public void SetCube(int x, int y, int z, int cube)
	{
		if (x < 0 || y < 0 || z < 0)
			return;
		if (x >= size_x || y >= size_y || z >= size_z)
			return;

		blocks[x, y, z] = (byte)cube;
	}



	/// <summary>
	/// Puts a two-block trunk above surface cell y, birch about 1 time in 10. Then it adds 3×3 leaf
	/// layers at y+3 and y+4 and one leaf at y+5.
	/// </summary>
	void PlaceTree(int x, int y, int z)
	{

		// there's a chance for a birch tree
		if (UnityEngine.Random.Range(0, 10) == 1)
		{
			SetCube(x, y + 1, z, BLOCK_BIRCH_TRUNK);
			SetCube(x, y + 2, z, BLOCK_BIRCH_TRUNK);
		}
		else
		{
			SetCube(x, y + 1, z, BLOCK_OAK_TRUNK);
			SetCube(x, y + 2, z, BLOCK_OAK_TRUNK);
		}


		SetCube(x, y + 3, z, BLOCK_LEAVES);
		SetCube(x + 1, y + 3, z, BLOCK_LEAVES);
		SetCube(x - 1, y + 3, z, BLOCK_LEAVES);
		SetCube(x, y + 3, z + 1, BLOCK_LEAVES);
		SetCube(x, y + 3, z - 1, BLOCK_LEAVES);
		SetCube(x + 1, y + 3, z + 1, BLOCK_LEAVES);
		SetCube(x - 1, y + 3, z + 1, BLOCK_LEAVES);
		SetCube(x + 1, y + 3, z - 1, BLOCK_LEAVES);
		SetCube(x - 1, y + 3, z - 1, BLOCK_LEAVES);

		SetCube(x, y + 4, z, BLOCK_LEAVES);
		SetCube(x + 1, y + 4, z, BLOCK_LEAVES);
		SetCube(x - 1, y + 4, z, BLOCK_LEAVES);
		SetCube(x, y + 4, z + 1, BLOCK_LEAVES);
		SetCube(x, y + 4, z - 1, BLOCK_LEAVES);
		SetCube(x + 1, y + 4, z + 1, BLOCK_LEAVES);
		SetCube(x - 1, y + 4, z + 1, BLOCK_LEAVES);
		SetCube(x + 1, y + 4, z - 1, BLOCK_LEAVES);
		SetCube(x - 1, y + 4, z - 1, BLOCK_LEAVES);

		SetCube(x, y + 5, z, BLOCK_LEAVES);
	}


	/// <summary>
	/// Each cloud is a random walk of cSize steps at height cloudLevel that writes snow blocks; the
	/// walk can revisit cells.
	/// </summary>
	private void DrawClouds(int numClouds, int cSize, int cloudLevel)
	{

		for (int c = 0; c < numClouds; c++)   {
			// start a cloudy walk at this point
			int cloudX = UnityEngine.Random.Range (0, size_x);
			int cloudZ = UnityEngine.Random.Range (0, size_z);
			for (int x = 0; x < cSize; x++) {
				SetCube (cloudX, cloudLevel, cloudZ, BLOCK_SNOW);
				// The integer Range has an exclusive top, so each step is -1, 0 or 1.
				cloudX += UnityEngine.Random.Range (-1, 2);
				cloudZ += UnityEngine.Random.Range (-1, 2);

				// A walk that leaves the map jumps to the middle of that axis instead of stopping.
				if (cloudX < 0 || cloudX >= size_x) {
					cloudX = size_x / 2;
				}
				if (cloudZ < 0 || cloudZ >= size_z) {
					cloudZ = size_z / 2;
				}
			}		
		}
	}




	/// <summary>
	/// Stamps each structure asset into the world at its offset. A first pass clears the footprint
	/// columns, and a second pass reads the name header and places the blocks.
	/// </summary>
	void AddStructures ()
	{
		int struct_id = 0;
		foreach (TextAsset o in structures_data)
		{
			string[] ar = o.text.Split(new string[] { "\n" },  StringSplitOptions.RemoveEmptyEntries);

			// create clear area
			for (int i = 0; i < ar.Length; i++)
			{
				string[] str1 = ar [i].Split (new string[]{ " " }, StringSplitOptions.RemoveEmptyEntries);
				if (str1.Length == 5)
				{
					int x = int.Parse (str1 [0]);
					int y = int.Parse (str1 [1]);
					int z = int.Parse (str1 [2]);
					int block = int.Parse (str1 [3]);
					// Only lines with y 0 define the footprint: the column under each is filled
					// with rock below the offset's y and cleared to 0 from there up.
					if (y == 0) {
						
						for (int i1 = 0; i1 < (int)structures_offsets[struct_id].y; i1++)
						{
							SetCube(x + (int)this.structures_offsets[struct_id].x,
								i1,
								z + (int)this.structures_offsets[struct_id].z,
								BLOCK_ROCK);

						}
						for (int i1 = (int)structures_offsets[struct_id].y; i1 < size_y; i1++)
						{
							SetCube(x + (int)this.structures_offsets[struct_id].x,
								i1,
								z + (int)this.structures_offsets[struct_id].z,
								0);

						}

					
					}


				}
			}


			// read block names, having block indexes from file may cause problems after update
			int undone_header = 0;
			List<string> ar1 = new List<string>();
			// The first line must be a bare integer: the number of header lines that follow, each
			// naming one block.
			undone_header = int.Parse(ar [0]);
			for (int i = 0; i < ar.Length; i++)
			{
				
				string[] str1 = ar [i].Split (new string[]{ " " }, StringSplitOptions.RemoveEmptyEntries);
				// For a header line, the first token without its last character becomes the name
				// for the next local index.
				if (undone_header > 0 && i > 0) {
					undone_header--;
					string ss = str1 [0];
					ss = ss.Remove (ss.Length - 1);
					ar1.Add(ss);
				}
				if (str1.Length == 5)
				{
					int x = int.Parse (str1 [0]);
					int y = int.Parse (str1 [1]);
					int z = int.Parse (str1 [2]);
					int block = int.Parse(str1[3]);
					// The fourth field indexes the header names, and GetBlockIndex maps that name
					// to this run's uvfile index.
					SetCube (x + (int)this.structures_offsets[struct_id].x,
						y + (int)this.structures_offsets[struct_id].y,
						z + (int)this.structures_offsets[struct_id].z,
						GetBlockIndex(ar1[block]));

				}
			}
			struct_id++;
		}
	}





	/// <summary>
	/// Reads the block array and the player pose, then respawns saved objects. A read failure shows
	/// a message and leaves the defaults.
	/// </summary>
	public void LoadTerrainFromFile ()
	{
		// Sized for the whole world, so a failed read leaves a zero-filled array of the right
		// length.
		byte[] data = new byte[size_x*size_y*size_z];

		string fn = Application.persistentDataPath + "/" + file_save_name;
	
		try
		{
			data = File.ReadAllBytes (fn);
			Debug.Log ("load ok");
		}
		catch
		{
			Debug.Log ("load error");
			GameCore.instance.ShowMessage ("load error");
			GlobalVars.saved_exists = false;
		}

		// Each missing key falls back to 0.
		float xr = PlayerPrefs.HasKey ("pos_x") ? PlayerPrefs.GetFloat ("pos_x") : 0;
		float yr = PlayerPrefs.HasKey ("pos_y") ? PlayerPrefs.GetFloat ("pos_y") : 0;
		float zr = PlayerPrefs.HasKey ("pos_z") ? PlayerPrefs.GetFloat ("pos_z") : 0;
		float xra = PlayerPrefs.HasKey ("rot_x") ? PlayerPrefs.GetFloat ("rot_x") : 0;
		float yra = PlayerPrefs.HasKey ("rot_y") ? PlayerPrefs.GetFloat ("rot_y") : 0;
		float zra = PlayerPrefs.HasKey ("rot_z") ? PlayerPrefs.GetFloat ("rot_z") : 0;

		player.transform.position = new Vector3 (xr, yr, zr);
		player.transform.rotation = Quaternion.Euler (xra, yra, zra);


		// Order x, then z, then y innermost, which must match SaveTerrainToFile.
		int i1 = 0;
		for (int x = 0; x < size_x; x++)
		{
			for (int z = 0; z < size_z; z++)
			{
				for (int y = 0; y < size_y; y++)
				{
					blocks [x, y, z] = data [i1++];
				}
			}
		}


		// objects
		try
		{
			// Each line holds the object index, then position x y z, then Euler angles x y z,
			// separated by spaces. Passing false keeps the saved pose as it is.
			string[] lines = File.ReadAllLines (Application.persistentDataPath+"/obdata.txt");
			Debug.Log ("Objects read: " + lines.Length);
			foreach (string s in lines) {
				string[] str1 = s.Split (new string[]{ " " }, StringSplitOptions.RemoveEmptyEntries);
				ObjectManager.instance.Spawn (
					int.Parse (str1 [0]), 
					new Vector3 (float.Parse (str1 [1]), float.Parse (str1 [2]), float.Parse (str1 [3])), 
					Quaternion.Euler( float.Parse (str1 [4]), float.Parse (str1 [5]), float.Parse (str1 [6]))
					, false);
			}
		}
		catch
		{
			Debug.Log ("objects load error");
			GameCore.instance.ShowMessage ("objects load error");
		}


	}







	/// <summary>
	/// Writes the block array, the player pose through PlayerPrefs and one line per standalone
	/// object. The block file, PlayerPrefs and the object file are separate steps, so one can fail
	/// while the others succeed.
	/// </summary>
	public void SaveTerrainToFile ()
	{
		byte[] data = new byte[size_x*size_y*size_z];

		string fn = Application.persistentDataPath + "/" + file_save_name;
		int i1 = 0;

		// The same x, z, y order that LoadTerrainFromFile reads back.
		for (int x = 0; x < size_x; x++)
		{
			for (int z = 0; z < size_z; z++)
			{
				for (int y = 0; y < size_y; y++)
				{
					data [i1++] = blocks [x, y, z];
				}
			}
		}
		try
		{
			File.WriteAllBytes (fn, data);
			Debug.Log ("write ok");
			GameCore.instance.ShowMessage ("world saved");
		}
		catch
		{
			Debug.Log ("write error");
			GameCore.instance.ShowMessage ("write error");
		}
	
		PlayerPrefs.SetFloat ("pos_x", player.transform.position.x);
		PlayerPrefs.SetFloat ("pos_y", player.transform.position.y);
		PlayerPrefs.SetFloat ("pos_z", player.transform.position.z);
		PlayerPrefs.SetFloat ("rot_x", player.transform.rotation.eulerAngles.x);
		PlayerPrefs.SetFloat ("rot_y", player.transform.rotation.eulerAngles.y);
		PlayerPrefs.SetFloat ("rot_z", player.transform.rotation.eulerAngles.z);

		PlayerPrefs.Save ();


		// objects
		List<string> ar = new List<string> ();
		// Writes the same space-separated layout that LoadTerrainFromFile parses.
		StandaloneObject[] list = FindObjectsOfType<StandaloneObject> ();
		foreach (StandaloneObject o in list) {
			string si = string.Empty;
			si += o.block_index.ToString ();
			si += " ";
			si += o.gameObject.transform.position.x.ToString ();
			si += " ";
			si += o.gameObject.transform.position.y.ToString ();
			si += " ";
			si += o.gameObject.transform.position.z.ToString ();
			si += " ";
			si += o.gameObject.transform.rotation.eulerAngles.x.ToString ();
			si += " ";
			si += o.gameObject.transform.rotation.eulerAngles.y.ToString ();
			si += " ";
			si += o.gameObject.transform.rotation.eulerAngles.z.ToString ();
			ar.Add (si);
		}

		try{
			File.WriteAllLines (Application.persistentDataPath+"/obdata.txt", ar.ToArray());
		}
		catch
		{
			Debug.Log ("write objects error");
			GameCore.instance.ShowMessage ("write objects error");
		}

	}





}
