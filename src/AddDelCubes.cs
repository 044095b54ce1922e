using UnityEngine;

/// <summary>
/// Places the chosen block, object or character in the empty cell in front of the first block
/// that the player looks at within reach.
/// </summary>
public class AddDelCubes : MonoBehaviour {

	public int current_block = 1;
	const float reach = 8;

	public void AddCube () {
		Vector3 cell;
		if (!FindCell (out cell)) {
			return;
		}
		Landscape l = Landscape.instance;
		l.SetCube ((int)cell.x, (int)cell.y, (int)cell.z, current_block);

		// Chunks are placed at chunk_size_x steps on every axis.
		Vector3 chunk = new Vector3 ((int)cell.x / l.chunk_size_x, (int)cell.y / l.chunk_size_x, (int)cell.z / l.chunk_size_x);
		foreach (GameObject o in GameObject.FindGameObjectsWithTag ("Chunk")) {
			if (o.GetComponent<Chunk> ().chunk_xyz == chunk) {
				o.GetComponent<Chunk> ().Reuse (o.transform.position);
			}
		}
	}

	public void AddItem (int num) {
		Vector3 cell;
		if (FindCell (out cell)) {
			ObjectManager.instance.Spawn (num, cell, Quaternion.identity, true);
		}
	}

	public void AddItemNPC (int num) {
		AddItem (num);
	}

	/// <summary>
	/// Walks the player's view in small steps; the last empty cell before the first block is the
	/// one in front of it.
	/// </summary>
	bool FindCell (out Vector3 cell) {
		Transform p = Landscape.instance.player.transform;
		Vector3 view = p.rotation * Vector3.forward;
		bool found = false;
		cell = Vector3.zero;
		for (float d = 0; d <= reach; d += 0.05f) {
			Vector3 v = p.position + view * d;
			Vector3 c = new Vector3 (Mathf.FloorToInt (v.x), Mathf.FloorToInt (v.y), Mathf.FloorToInt (v.z));
			if (Landscape.instance.GetCube ((int)c.x, (int)c.y, (int)c.z) != 0) {
				return found;
			}
			cell = c;
			found = true;
		}
		return false;
	}
}
