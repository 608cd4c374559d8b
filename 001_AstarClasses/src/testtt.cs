using UnityEngine;

public class testtt : MonoBehaviour {
	public GUISkin customSkin;
	public GUIStyle[] style;

	public Rect btn1;
	public Rect btn2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI(){
		if(GUI.Button(btn1,"button1")) {
			Debug.Log("button1");
		}

		// Window id 10 must be unique among the windows drawn in the same OnGUI pass.
		GUI.Window(10,btn2,wnd,string.Empty);
	}

	void wnd(int d) {
		// Window contents use coordinates local to the window, so this button fills the whole of
		// btn2.
		if(GUI.Button(new Rect(0,0,btn2.width,btn2.height),"button2")) {
			Debug.Log("button2");
		}
	}
}
