using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An inventory slot. A generating box refills with a copy of its item when the item is dragged
/// away; the box under the pointer is InventoryManager.hovering_over_box.
/// </summary>
public class InventoryBox : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public bool generate;

	public void OnPointerEnter (PointerEventData e) {
		InventoryManager.instance.hovering_over_box = transform;
	}

	public void OnPointerExit (PointerEventData e) {
		if (InventoryManager.instance.hovering_over_box == transform) {
			InventoryManager.instance.hovering_over_box = null;
		}
	}
}
