/*
 * Holds a scene singleton reference that reads as null during scene loads and after quit.
 */
using UnityEngine;

public class GlobalUIManager : MonoBehaviour {
	
	static GlobalUIManager s_Instance = null;
	public static GlobalUIManager instance {
		get { return (SceneLoadFunctions.LoadStarted) ? null : s_Instance; }
	}
	
	void OnApplicationQuit() {
		s_Instance = null;
	}
}
