/*
 * Shows one block type's atlas tile on this RawImage, and a click makes that type the current
 * block and copies the tile to "img_curr".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BlockSelector : MonoBehaviour , IPointerClickHandler {

	public int num = 1; 

	Rect r;
	int uvx,uvy;
	float size;
	float uvxmin,uvymin;


	void Start () {
		SetUV ();
	}

	public void SetUV() {
		int[] uv = Landscape.uvtables[num];

		uvx = uv[0];
		uvy = uv[1];
		
		size = 1f / Landscape.instance.uvsize;
		
		// With uvsize 4, size is 0.25, so tile (1,2) starts at (0.25,0.5).
		uvxmin = uvx * size;
		uvymin = uvy * size;

		r = new Rect (uvxmin, uvymin, size, size);
		GetComponent<RawImage> ().uvRect = r;
	}
	
	public void OnPointerClick (PointerEventData e) {
			
		FindObjectOfType<AddDelCubes>().current_block = num;
		
		r = new Rect (uvxmin, uvymin, size, size);
		GameObject.Find ("img_curr").GetComponent<RawImage> ().uvRect = r;
	}
}
