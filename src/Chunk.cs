using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One chunk of the map: a mesh of the faces of its blocks that touch an empty cell, for its
/// MeshFilter and MeshCollider.
/// </summary>
public class Chunk : MonoBehaviour {

	public Vector3 chunk_xyz;

	// A twelve-number line of the block table gives the faces in this order.
	static Vector3[] faces = { Vector3.up, Vector3.down, Vector3.forward, Vector3.back, Vector3.left, Vector3.right };

	void Awake () {
		Reuse (transform.position);
	}

	public void Reuse (Vector3 pos) {
		Landscape l = Landscape.instance;
		transform.position = pos;
		chunk_xyz = pos / l.chunk_size_x;

		float size = 1f / l.uvsize;
		List<Vector3> vertices = new List<Vector3> ();
		List<int> triangles = new List<int> ();
		List<Vector2> uv = new List<Vector2> ();
		for (int x = 0; x < l.chunk_size_x; x++) {
			for (int y = 0; y < l.chunk_size_y; y++) {
				for (int z = 0; z < l.chunk_size_z; z++) {
					int wx = (int)pos.x + x, wy = (int)pos.y + y, wz = (int)pos.z + z;
					int cube = l.GetCube (wx, wy, wz);
					if (cube == 0) {
						continue;
					}
					for (int f = 0; f < 6; f++) {
						Vector3 d = faces [f];
						if (l.GetCube (wx + (int)d.x, wy + (int)d.y, wz + (int)d.z) != 0) {
							continue;
						}
						// The corners go round the face's centre, wound so that it looks out along d.
						Vector3 u = new Vector3 (d.y, d.z, d.x) * 0.5f;
						Vector3 v = Vector3.Cross (d, u);
						Vector3 c = new Vector3 (x + 0.5f, y + 0.5f, z + 0.5f) + d * 0.5f;
						int n = vertices.Count;
						vertices.AddRange (new Vector3[] { c - u - v, c - u + v, c + u + v, c + u - v });
						triangles.AddRange (new int[] { n, n + 2, n + 1, n, n + 3, n + 2 });

						float umin = Landscape.uvtables [cube] [f * 2] * size;
						float vmin = Landscape.uvtables [cube] [f * 2 + 1] * size;
						uv.AddRange (new Vector2[] {
							new Vector2 (umin, vmin), new Vector2 (umin, vmin + size),
							new Vector2 (umin + size, vmin + size), new Vector2 (umin + size, vmin)
						});
					}
				}
			}
		}

		Mesh mesh = new Mesh ();
		mesh.vertices = vertices.ToArray ();
		mesh.triangles = triangles.ToArray ();
		mesh.uv = uv.ToArray ();
		mesh.RecalculateBounds ();
		mesh.RecalculateNormals ();
		GetComponent<MeshFilter> ().mesh = mesh;
		GetComponent<MeshCollider> ().sharedMesh = mesh;
	}
}
