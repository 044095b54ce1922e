/*
 * Holds the shared drag state for inventory icons: the dragged item, the drag parent and the box
 * under the pointer.
 */
using UnityEngine;

public class InventoryManager : MonoBehaviour {
    public GameObject curr_drag_item;
    public Transform drag_anchor;
    public Transform hovering_over_box;

    public static InventoryManager instance;

    void Start () {
        instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
