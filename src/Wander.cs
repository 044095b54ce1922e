using UnityEngine;

/// <summary>
/// Walks at speed, turning to a random heading every few seconds, inside the map and on top of the
/// ground under it.
/// </summary>
public class Wander : MonoBehaviour {

	public float speed = 1.5f;
	float turn_timer;

	void Update () {
		turn_timer -= Time.deltaTime;
		if (turn_timer <= 0) {
			turn_timer = Random.Range (2f, 5f);
			transform.rotation = Quaternion.Euler (0, Random.Range (0f, 360f), 0);
		}

		Landscape l = Landscape.instance;
		Vector3 p = transform.position + transform.rotation * Vector3.forward * speed * Time.deltaTime;
		p.x = Mathf.Clamp (p.x, 0, l.size_x - 1);
		p.z = Mathf.Clamp (p.z, 0, l.size_z - 1);

		// Climbs out of a block it walked into, then drops onto the ground.
		int y = Mathf.FloorToInt (p.y);
		while (y < l.size_y && l.GetCube ((int)p.x, y, (int)p.z) != 0) {
			y++;
		}
		while (y > 0 && l.GetCube ((int)p.x, y - 1, (int)p.z) == 0) {
			y--;
		}
		p.y = y;
		transform.position = p;
	}
}
