/*
 * Login scene bootstrap: Start registers the singleton, loads the Login_Hub_Scene page and clears
 * the screen blocker; instance reads null during scene loads.
 */
using UnityEngine;

public class SceneLoader_Login : MonoBehaviour
{
    private static SceneLoader_Login s_Instance = null;
    public static SceneLoader_Login instance
    {
        get { return SceneLoadFunctions.LoadStarted ? null : s_Instance; }
    }

	public Camera UiCamera;

	private GameObject uiInstance;

	void Start()
	{
        s_Instance = this;
        
		uiInstance = SizeDependentPageLoader.LoadPage("Login_Hub_Scene");
		ScreenBlocker.instance.SetBlockState( ScreenBlocker.LayerState.None );
	}
}
