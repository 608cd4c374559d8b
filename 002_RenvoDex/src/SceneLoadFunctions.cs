/*
 * Singleton component, kept across scene loads, that starts scene changes and keeps a static flag.
 * LoadLevel calls ClearAll on BackgroundShadowManager, blocks touch and marks a pending load. The
 * next LateUpdate sets LoadStarted, and OnLevelWasLoaded clears it for every scene except gcScene.
 */
using UnityEngine;

public class SceneLoadFunctions : MonoBehaviour {
	private static bool loadStarted_ = false;
	
	public static bool LoadStarted{
		get{return loadStarted_;}
	}

	private bool 		load_ = false;
	private string 		sceneNameForLoad_ = string.Empty;
	public string LoadSceneName{
		get{return sceneNameForLoad_;}
	}

	private static SceneLoadFunctions s_Instance = null;	

	public static SceneLoadFunctions instance{
		get{		
			return s_Instance;
		}		
	}
	
	void Start() {
		// The instance is assigned only in Start, so instance is null until this component's first
		// frame.
		s_Instance = this;
        DontDestroyOnLoad(this);
	}

    void OnApplicationQuit() {
        s_Instance = null;
    }

	void OnLevelWasLoaded(){
		if( Application.loadedLevelName == "gcScene" ) return;
		loadStarted_ = false;
	}
	
	public void LoadLevel(string sceneName)
	{
		if( BackgroundShadowManager.instance != null ){
			BackgroundShadowManager.instance.ClearAll();
		}
		
        if (TouchManager.instance != null) {
			TouchManager.instance.SetBlock(true);
		}
		
		Debug.LogError("SceneLoadFunctions LoadLevel : "+sceneName);
		Application.LoadLevel( sceneName );	
		load_ = true;
	}
	
	void LateUpdate(){
		if( load_ == false ) return;
		load_ = false;
		loadStarted_ = true;
        Debug.LogError("SceneLoadFunctions gcScene load called : " + Time.renderedFrameCount);
	}
}
