using UnityEngine;

public class StandaloneObject : MonoBehaviour {

	// Set by ObjectManager from the object's place in its list.
	public int block_index;
	// A character stands upright where it is placed.
	public bool npc;
	public Sprite img;
}
