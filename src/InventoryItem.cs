/*
 * Makes a UI inventory icon that shows either one tile of the shared block texture or a standalone
 * object's image. The player can drag it between inventory boxes, and a plain click places the
 * matching block or item. A box flagged to generate gives its icon a number from the panel and box
 * names. It refills itself with a copy when its icon is dragged out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class InventoryItem : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IPointerClickHandler
{
	/// <summary>
	/// When true, the icon stands for an entry of ObjectManager.standalone_objects instead of a
	/// texture tile.
	/// </summary>
	public bool standalone;
    /// <summary>
    /// Index into Landscape.uvtables for tiles, or a 1-based index into standalone_objects for
    /// standalone icons.
    /// </summary>
    public int num = 1;
    Rect r;
    int uvx, uvy;
    float size;
    float uvxmin, uvymin;
    bool drag;
    RectTransform rt;
    /// <summary>
    /// Box the icon was taken from, so a refused drop can return it and an emptied generating box
    /// can be refilled.
    /// </summary>
    public Transform generator_transform;
    /// <summary>
    /// Position at Start, restored after each drop so the icon sits at the same offset inside its
    /// new parent.
    /// </summary>
    public Vector2 startPos;
    /// <summary>
    /// Set when the icon is dropped outside any box; LateUpdate then destroys the object.
    /// </summary>
    bool destroy;
    bool npc = false;
    

    void Start()
    {
        
        rt = GetComponent<RectTransform>();
        startPos = rt.anchoredPosition;

        SetUV();

        if (!standalone)
        {
            GetComponent<RawImage>().texture = GameCore.instance.main_material.mainTexture;
        }


        if (transform.parent.gameObject.GetComponent<InventoryBox>().generate && !standalone)
        {
            string box_name = this.transform.parent.gameObject.name;
            string panel_name = this.transform.parent.parent.gameObject.name;
            // Example: panel "panel2" and box "box3" give (2-1)*5 + 3 = 8, so the numbering
            // assumes five boxes per panel.
            int res_1 = int.Parse(Regex.Replace(panel_name, "[^0-9]", string.Empty));
            res_1 = (res_1-1) * 5;
            int res_2 = int.Parse(Regex.Replace(box_name, "[^0-9]", string.Empty));
            num = res_1 + res_2;

            // Slots past the end of the table turn generation off and remove the icon, leaving
            // that box empty.
            if (num < Landscape.uvtables.Length)
            {
                SetUV();
            }
            else
            {
                transform.parent.gameObject.GetComponent<InventoryBox>().generate = false;
                Destroy(this.gameObject);
            }
        }

        if (transform.parent.gameObject.GetComponent<InventoryBox>().generate && standalone)
        {
            string panel_name = this.transform.parent.parent.gameObject.name;
            int res_1 = int.Parse(Regex.Replace(panel_name, "[^0-9]", string.Empty));

            // Only the panel number counts here, and panel 1 maps to list entry 0.
            if (res_1 <= ObjectManager.instance.standalone_objects.Count)
            {
                GetComponent<RawImage>().texture = ObjectManager.instance.standalone_objects[res_1 - 1].GetComponent<StandaloneObject>().img.texture;
                npc = ObjectManager.instance.standalone_objects[res_1 - 1].GetComponent<StandaloneObject>().npc;
                num = res_1;
            }
            else
            {
                transform.parent.gameObject.GetComponent<InventoryBox>().generate = false;
                Destroy(this.gameObject);
            }
        }



    }

    public void SetUV()
    {
        if (!standalone)
        {
            int[] a = Landscape.uvtables[num];
            uvx = a[0];
            uvy = a[1];

            // Tiles form a uvsize by uvsize grid; with uvsize 16, size is 0.0625 and tile (3,2)
            // starts at u 0.1875, v 0.125.
            size = 1.0f / Landscape.instance.uvsize; // normalized size

            uvxmin = uvx * size;
            uvymin = uvy * size;

            r = new Rect(uvxmin, uvymin, size, size);
            GetComponent<RawImage>().uvRect = r;
        }


    }
    // Update is called once per frame
    void Update()
    {

    }

    void LateUpdate()
    {
        // Destruction flagged in OnPointerUp happens here.
        if (destroy)
        {
            Destroy(this.gameObject);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Reparenting to drag_anchor while keeping world position lifts the icon out of its box;
        // drag is reset so a press without movement counts as a click.
        InventoryManager.instance.curr_drag_item = this.gameObject;
        generator_transform = this.transform.parent;
        drag = false;
        this.transform.SetParent(InventoryManager.instance.drag_anchor, true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Stops the icon catching raycasts while dragged, so the pointer can hit what lies beneath
        // it.
        GetComponent<RawImage>().raycastTarget = false;
        this.transform.position = eventData.position;
        drag = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GetComponent<RawImage>().raycastTarget = true;

        // An empty box takes the item, an occupied box sends it back to its source, and no box
        // marks it for destruction.
        if (InventoryManager.instance.hovering_over_box != null && InventoryManager.instance.hovering_over_box.childCount==0)
        {
            InventoryManager.instance.curr_drag_item.transform.SetParent(InventoryManager.instance.hovering_over_box, true);
        }
        else if(InventoryManager.instance.hovering_over_box != null && InventoryManager.instance.hovering_over_box.childCount>0)
        {
            InventoryManager.instance.curr_drag_item.transform.SetParent(generator_transform, true);
        }
        else
        {
            destroy = true;
        }

        rt.anchoredPosition = startPos;

        InventoryManager.instance.curr_drag_item = null;

        // If the source box generates and is now empty, a clone fills it; the clone's Start
        // renumbers it from the box names.
        if(generator_transform != null && generator_transform.gameObject.GetComponent<InventoryBox>().generate && generator_transform.childCount == 0)
        {
            GameObject dupe = Instantiate(this.gameObject, Vector3.zero, Quaternion.identity);
            dupe.name = this.gameObject.name;
            dupe.transform.SetParent(generator_transform, true);
            dupe.GetComponent<RectTransform>().anchoredPosition = startPos;
            // Scale is reset because SetParent with worldPositionStays keeps the world scale.
            dupe.GetComponent<RectTransform>().localScale = Vector3.one;
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Acts only on the panel named pnl_running, and only when no drag happened since the
        // press.
        if(FindObjectOfType<ManageUI>().curr_pnl=="pnl_running" && drag == false)
        {
            if (standalone == false)
            {
                // Tiles set the block index and then call AddCube; standalone icons pass num to
                // AddItemNPC or AddItem according to their npc flag.
                FindObjectOfType<AddDelCubes>().current_block = num;
                FindObjectOfType<AddDelCubes>().AddCube();
            }
            else
            {
                if(npc == true)
                {
                    FindObjectOfType<AddDelCubes>().AddItemNPC(num);
                }
                else
                {
                   FindObjectOfType<AddDelCubes>().AddItem(num);
                }
                
            }
        }
    }
}
