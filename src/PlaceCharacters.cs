using System.Collections.Generic;
using UnityEngine;

public class PlaceCharacters : MonoBehaviour {

	public List<Vector3> character_pos;


	// Use this for initialization
	void Start () {
		int active_id = 0;
		if (character_pos.Count > 0) {
			Wander[] list = FindObjectsOfType<Wander> ();
			foreach (Wander o in list) {
				// Stored positions are taken in FindObjectsOfType order; Wander objects past the
				// end of the list keep their own.
				if (active_id < character_pos.Count) {
					o.gameObject.transform.position = this.character_pos [active_id++];
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.F11))
		{
			// F11 records the current Wander positions for later use.
			this.character_pos.Clear ();
			Wander[] list = FindObjectsOfType<Wander> ();
			foreach (Wander o in list) {
				this.character_pos.Add (o.gameObject.transform.position);
			}
		}
	}
}
