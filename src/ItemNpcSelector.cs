/*
 * Shows a standalone object's image and, when clicked, adds that object as an NPC by its number.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemNpcSelector : MonoBehaviour, IPointerClickHandler
{
    public int num = 1;
    Rect r;
    int uvx, uvy;
    float size;
    float uvxmin, uvymin;

    // Use this for initialization
    void Start()
    {
        SetUV();
    }

    public void SetUV()
    {
        // num is 1-based, so 1 reads list entry 0.
        GetComponent<Image>().sprite = ObjectManager.instance.standalone_objects[num-1].GetComponent<StandaloneObject>().img;
    }

    public void OnPointerClick(PointerEventData e)
    {
        FindObjectOfType<AddDelCubes>().AddItemNPC(num);
    }
}
