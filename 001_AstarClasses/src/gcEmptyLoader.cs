/*
 * Intermediate loading scene: it waits frames, releases DontDestroyRoot only when the target is
 * Scene_Base or Login, then loads SceneLoadFunctions.instance.LoadSceneName.
 */
using UnityEngine;
using System.Collections;

public class gcEmptyLoader : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start()
	{
        Debug.LogError("gcScene Loaded : " + SceneLoadFunctions.instance.LoadSceneName + "  " + Time.renderedFrameCount);
		
		yield return 0;

		if(SceneLoadFunctions.instance.LoadSceneName == "Scene_Base" || SceneLoadFunctions.instance.LoadSceneName == "Login")
		{
			DontDestroyRoot.Release();
		}

		Debug.Log("gcEmptyLoader unload start : " + Time.realtimeSinceStartup);
        // Each yield gives one frame between the release, the logs and the final load.
        yield return 0;
		Debug.Log("gcEmptyLoader unload end : " + Time.realtimeSinceStartup);

        yield return 0;

        Application.LoadLevel(SceneLoadFunctions.instance.LoadSceneName);
	}
}
