/*
 * Fades a Text's alpha linearly from its starting color to transparent over fade_time seconds,
 * then destroys the object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class FadeTextAlpha : MonoBehaviour {
		
	Color clr_start;
	Color clr_end;
	public float fade_time;
	float perc;
	float timer;


	void Start () {
		timer = 0;
		clr_start = GetComponent<Text>().color;
		clr_end = new Color (clr_start.r,clr_start.g,clr_start.b,0);
	}

	void Update(){

		timer += Time.deltaTime;

		perc = timer / fade_time;

		GetComponent<Text>().color = Color.Lerp(clr_start, clr_end, perc);

		// Lerp clamps perc at 1, so the text stays transparent until it is destroyed.
		if (perc > 1) {
			Destroy (this.gameObject);
		}

	}




}
