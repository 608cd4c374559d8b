/*
 * Draws one sample line of digits, letters and symbols for each font size through the assigned GUI
 * skin, so the sizes can be compared in one column.
 */
using UnityEngine;

public class FontTest : MonoBehaviour
{
	public GUISkin customSkin;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnGUI(){
		// The skin is reassigned on every OnGUI pass and applies to each control drawn after it in
		// that pass.
		GUI.skin = customSkin;
		GUILayout.BeginArea(new Rect(20f, 20f, 480f, 320f));
		GUILayout.BeginVertical(GUILayout.Width(480));
		
		// Each style name must exist in customSkin; the number at the start of each label repeats
		// the size in its style name.
		GUILayout.Label("12 123456789ABCDEFGabcdefg!@#$%^&*", customSkin.GetStyle("s12"));
		GUILayout.Label("14 123456789ABCDEFGabcdefg!@#$%^&*", customSkin.GetStyle("s14"));
		GUILayout.Label("16 123456789ABCDEFGabcdefg!@#$%^&*", customSkin.GetStyle("s16"));
		GUILayout.Label("18 123456789ABCDEFGabcdefg!@#$%^&*", customSkin.GetStyle("s18"));
		GUILayout.Label("24 123456789ABCDEFGabcdefg!@#$%^&*", customSkin.GetStyle("s24"));
		GUILayout.Label("36 123456789ABCDEFGabcdefg!@#$%^&*", customSkin.GetStyle("s36"));
		GUILayout.Label("48 123456789ABCDEFGabcdefg!@#$%^&*", customSkin.GetStyle("s48"));
		
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
