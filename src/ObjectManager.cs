/*
 * Holds the prefabs that can be placed as standalone objects and spawns copies of them by index.
 * Awake numbers the prefabs from 1 in list order. Spawn, used both for placing and for reloading
 * saved objects, finds the prefab with that number, enforces a count limit, and can adjust the new
 * copy's pose.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectManager : MonoBehaviour {

	public List<GameObject> standalone_objects;
	public static ObjectManager instance;

	public int objects_limit;
	public int objects_num;

	void Awake()
	{
		instance = this;
		for (int i = 0; i < standalone_objects.Count; i++) {
			standalone_objects [i].GetComponent<StandaloneObject> ().block_index = (i+1);
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public bool isStandalone(int num)
	{
		foreach (GameObject o in standalone_objects) {
			if (o.GetComponent<StandaloneObject> ().block_index == num) {
				return true;
			}
		}


		return false;
	}


	public void Spawn(int num, Vector3 pos, Quaternion rotation, bool adjust_pos_and_rot)
	{
		foreach (GameObject o in standalone_objects) {

			if (o.GetComponent<StandaloneObject> ().block_index == num) {
				// objects_num counts every spawn, loaded ones included. At the limit, nothing is
				// created and a message is shown instead.
				if (this.objects_num < this.objects_limit) {

					GameObject o1 = Instantiate (o, pos, rotation);
					if (adjust_pos_and_rot) {
						// modify position and rotation (unless pos and rot given)
						if (o1.GetComponent<StandaloneObject> ().npc) {
							o1.transform.rotation = Quaternion.identity;
							o1.transform.position += Vector3.up * 0.1f;
						} else {
							o1.transform.position += o1.GetComponent<MeshFilter> ().mesh.bounds.extents;

							// The placed object's yaw is chosen from the player's yaw: 45–135
							// gives 90, 225–315 gives −90, 135–225 gives 0, and any other value
							// gives 180. Exact boundaries such as 45 fall to the last case.
							float y = Landscape.instance.player.transform.rotation.eulerAngles.y;
							if (y > 45 && y < 135) {
								o1.transform.rotation = Quaternion.Euler (-90, 90, 0);
							} else if (y < 315 && y > 225) {
								o1.transform.rotation = Quaternion.Euler (-90, -90, 0);
							} else if (y > 135 && y < 225) {					
								o1.transform.rotation = Quaternion.Euler (-90, 0, 0);
							} else {
								o1.transform.rotation = Quaternion.Euler (-90, 180, 0);
							}
						}
					}
					this.objects_num++;
				} else {
					GameCore.instance.ShowMessage ("no more objects allowed");
				}
				return;
			}

		}

	}
}
