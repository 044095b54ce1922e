/*
 * Checks the generated world against its rules: column layers, water, clouds, trees, the hut and
 * borders. It also checks block UV tables, the order chunks are built in, and which faces a chunk
 * mesh holds. World and chunk state come from the scene that Play starts for each test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldTests : Play
{
	static List<Chunk> Chunks () => GameObject.FindGameObjectsWithTag ("Chunk").Select (o => o.GetComponent<Chunk> ()).ToList ();

	[Fact]
	public void NewWorldHoldsTerrainTreesCloudsTheHutAndBorders ()
	{
		Assert.Contains ("0 Mbytes for map", log.ToString ());
		Assert.Contains ("read blocks: 12", log.ToString ());
		Landscape l = World;
		int rock = Landscape.BLOCK_ROCK, dirt = Landscape.BLOCK_DIRT, sand = Landscape.BLOCK_SAND, snow = Landscape.BLOCK_SNOW;
		int[] ground = { rock, dirt, Landscape.BLOCK_DIRT_TOP, sand, snow };
		Vector3 hut = l.structures_offsets [0];
		int trees = 0;
		// Columns with leaves (trees) and the 3×3 hut footprint are skipped; every other column
		// must follow the layer rules.
		for (int x = 0; x < l.size_x; x++) {
			for (int z = 0; z < l.size_z; z++) {
				int[] column = Enumerable.Range (0, l.size_y).Select (y => l.GetCube (x, y, z)).ToArray ();
				if (column.Contains (Landscape.BLOCK_LEAVES)) {
					trees++;
					continue;
				}
				if (x >= hut.x && x < hut.x + 3 && z >= hut.z && z < hut.z + 3) {
					continue;
				}
				// Climbs from y 1 while the cell above is ground, so top ends on the highest
				// ground block.
				int top = 1;
				while (ground.Contains (column [top + 1])) {
					top++;
				}
				// Snow above level_snow, dirt top from level_grass upward, sand below it.
				Assert.Equal (top > l.level_snow ? snow : top >= l.level_grass ? Landscape.BLOCK_DIRT_TOP : sand, column [top]);
				for (int y = 1; y < top; y++) {
					// The four blocks under the top may be dirt or rock; anything deeper is rock.
					Assert.Contains (column [y], top - y > 4 ? new[] { rock } : new[] { dirt, rock });
				}
				for (int y = top + 1; y < l.size_y; y++) {
					// Above ground, cells are empty, or water over sand below level_water; snow at
					// cloudLevel is a cloud and is let through.
					if (y != l.cloudLevel || column [y] != snow) {
						Assert.Equal (column [top] == sand && y < l.level_water ? Landscape.BLOCK_WATER : 0, column [y]);
					}
				}
			}
		}
		Assert.True (trees > 0);
		Assert.Contains (snow, Enumerable.Range (0, l.size_x * l.size_z).Select (i => l.GetCube (i % l.size_x, l.cloudLevel, i / l.size_x)));

		int hx = (int)hut.x, hy = (int)hut.y, hz = (int)hut.z;
		// Rock under and at the hut's corner, trunk above it, a window higher up, and an empty
		// cell inside.
		Assert.Equal (new[] { rock, rock, Landscape.BLOCK_OAK_TRUNK, Landscape.BLOCK_WINDOW, 0 },
			new[] { l.GetCube (hx, hy - 1, hz), l.GetCube (hx, hy, hz), l.GetCube (hx, hy + 1, hz), l.GetCube (hx + 1, hy + 2, hz), l.GetCube (hx + 1, hy + 1, hz + 1) });
		Assert.Equal (4, GameObject.FindGameObjectsWithTag ("Border").Length);
	}

	[Fact]
	public void BlockTableLinesGiveTheirFacesAndUnknownNamesMapToEmpty ()
	{
		// Six pairs of atlas cells, one pair per face; rock uses the same pair on all six.
		Assert.Equal (new[] { 0, 1, 2, 0, 3, 0, 3, 0, 3, 0, 3, 0 }, Landscape.uvtables [Landscape.BLOCK_DIRT_TOP]);
		Assert.Equal (Enumerable.Repeat (new[] { 1, 0 }, 6).SelectMany (c => c), Landscape.uvtables [Landscape.BLOCK_ROCK]);

		World.uvfile = new TextAsset ("0,0;empty\n1,2,3;grass\n0,2;sand\n");
		// ParseUVTables is private and is reached by reflection; the line with three numbers is
		// logged as a parse error, and block ids follow line order, so rock, which is not listed,
		// maps to 0.
		typeof (Landscape).GetMethod ("ParseUVTables", BindingFlags.NonPublic | BindingFlags.Instance).Invoke (World, null);
		Assert.Contains ("UV parse error", log.ToString ());
		Assert.Equal (0, Landscape.BLOCK_ROCK);
		Assert.Equal (2, Landscape.BLOCK_SAND);
	}

	[Fact]
	public void ChunksAroundThePlayerAreBuiltNearestFirstAndFollowHim ()
	{
		Run ("frames 6");
		List<Vector3> built = Chunks ().Select (c => c.chunk_xyz).ToList ();
		Assert.InRange (built.Count, 1, World.chunks_to_draw.Count - 1);
		// After 6 frames the chunks built so far are a prefix of chunks_to_draw, in the same
		// order.
		Assert.Equal (World.chunks_to_draw.Take (built.Count), built);
		Run ("frames 20");
		Assert.Equal (World.chunks_to_draw, Chunks ().Select (c => c.chunk_xyz));
		Assert.All (Chunks (), c => Assert.Equal (c.chunk_xyz * 16, c.transform.position));

		// Near the corner only 8 chunks are wanted; the lists are sorted so order doesn't matter.
		Run ("move 8 24 8", "frames 20");
		Assert.Equal (8, World.chunks_to_draw.Count);
		Assert.Equal (World.chunks_to_draw.OrderBy (v => v.ToString ()), Chunks ().Select (c => c.chunk_xyz).OrderBy (v => v.ToString ()));
	}

	[Fact]
	public void ChunkMeshHoldsOnlyFacesThatTouchAnEmptyCell ()
	{
		Run ("frames 20");
		// Chunk (2, 1, 2) covers x 32–47, y 16–31 and z 32–47.
		Chunk chunk = Chunks ().Single (c => c.chunk_xyz == new Vector3 (2, 1, 2));
		int Faces ()
		{
			chunk.Reuse (chunk.transform.position);
			// Each face is two triangles of three indices, so 6 indices make one face.
			return chunk.GetComponent<MeshFilter> ().mesh.triangles.Length / 6;
		}
		for (int i = 0; i < 16 * 16 * 16; i++) {
			// i % 16 gives x, i / 16 % 16 gives y and i / 256 gives z, clearing all 4096 cells.
			World.SetCube (32 + i % 16, 16 + i / 16 % 16, 32 + i / 256, 0);
		}
		World.SetCube (40, 20, 40, Landscape.BLOCK_DIRT_TOP);
		Assert.Equal (6, Faces ());
		Vector2[] uv = chunk.GetComponent<MeshFilter> ().mesh.uv;
		Assert.Equal (new[] { new Vector2 (0, 0.25f), new Vector2 (0.5f, 0) }, new[] { uv [0], uv [4] });

		World.SetCube (41, 20, 40, Landscape.BLOCK_ROCK);
		// Two touching blocks hide one face each: 12 − 2 = 10.
		Assert.Equal (10, Faces ());
		World.SetCube (47, 20, 40, Landscape.BLOCK_ROCK);
		// Cell 48 lies in the next chunk, yet it still hides the +x face of 47: 10 + 6 − 1 = 15.
		World.SetCube (48, 20, 40, Landscape.BLOCK_ROCK);
		Assert.Equal (15, Faces ());
	}
}
