/*
 * Switches between UI panels by moving them: the named panel goes to anchored position zero and
 * every other one goes 1100 units to the right. It remembers one previous panel for a back action,
 * shows messages on their own panel, and can move the inventory bar to another parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManageUI : MonoBehaviour {

	public List<GameObject> panels;
	Vector2 v_off = new Vector2(1100,0);
	Vector2 v_on = Vector2.zero;
	public string prev_pnl = "pnl_title";
	public string curr_pnl = "pnl_title";
	public Text message;

	public Transform[] inventory_bar_parents;
	public Transform inventory_bar;

	// Use this for initialization
	void Start () {
		if (GlobalVars.first_launch) {
			SetPanel ("pnl_title");
			GlobalVars.first_launch = false;
		}

	}


	public void SetPanel(string pnl_name)
	{
		prev_pnl = curr_pnl;
		curr_pnl = pnl_name;
		foreach (GameObject o in this.panels) {
			if (o.name == pnl_name) {
				o.GetComponent<RectTransform> ().anchoredPosition = v_on;
			} else {
				o.GetComponent<RectTransform> ().anchoredPosition = v_off;
			}
		}
	}

	/// <summary>
	/// Only one level is kept, so calling this twice returns to the panel it started from.
	/// </summary>
	public void SetPrevPanel()
	{
		SetPanel (prev_pnl);
	}

	public void SetMessage(string str)
	{
		message.text = str;
		SetPanel ("pnl_message");
	}



	public void SetInventoryBarTransform(int i)
	{
		inventory_bar.SetParent (inventory_bar_parents [i], false);
	}


}
