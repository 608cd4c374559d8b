/*
 * Shows dbg_exp and dbg_exp_max from the shared account data as black text "a/b" in a rectangle
 * set at start.
 */
using UnityEngine;

public class dbg_EXP : MonoBehaviour {
	public Rect rect;
	// Use this for initialization
	void Start () {
		rect = new Rect (290, 15, 500, 50);
	}
	
	void OnGUI(){
		GUI.contentColor = Color.black;
		string tmp = string.Empty;
		tmp += AccountDataStore.accountData.dbg_exp;
		tmp += "/";
		tmp += AccountDataStore.accountData.dbg_exp_max;
		GUI.Label(rect, tmp);
	}
}
