/*
 * Unity component whose only action forwards a Facebook connect request to SnsManager's login.
 */
using UnityEngine;

public class Invite_Page_Controller: MonoBehaviour {
	
	private UIPanelTab Facebook_Tab;

	// Use this for initialization
	void Start () {

	}

	public void FacebookConnect()
	{   
		SnsManager.SnsFacebookLogin();
	}

}
