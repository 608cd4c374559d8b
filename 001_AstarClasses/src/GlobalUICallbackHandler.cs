using UnityEngine;

/** flow
 * 1. button => GlobalUICallbackHandler => marketViewHandler, trading, replement
 * 2. button => 마켓뷰 혹은 트레이딩 뷰 => GlobalUICallbackHandler
 */ 

public class GlobalUICallbackHandler : MonoBehaviour 
{
    public GameObject marketHandler;
 

    static GlobalUICallbackHandler s_Instance = null;

	public static GlobalUICallbackHandler instance {
		get {
			// Uses the first component in the scene, or makes one on a new GameObject so the
			// getter never returns null for a missing handler.
			if (s_Instance == null)
			{
				// Search for existing instance.
				s_Instance = (GlobalUICallbackHandler) FindObjectOfType(typeof(GlobalUICallbackHandler));				
				// Create new instance if one doesn't already exist.
				if (s_Instance == null)
				{
					// Need to create a new GameObject to attach the singleton to.
					GameObject singletonObject = new GameObject("GlobalUICallbackHandler");
					s_Instance = (GlobalUICallbackHandler) singletonObject.AddComponent(typeof(GlobalUICallbackHandler));
					Debug.Log("Could not locate an AManager object.  AManager was Generated Automaticly.");
				}
			}

			// 로딩 시작 시 LoadStarted를 통해 잘못된 callback 메세지 전달을 미리 막는다.
			if (SceneLoadFunctions.LoadStarted)
				return null;
			return s_Instance;
		}
	}

	void OnApplicationQuit() {
		s_Instance = null;
	}


	public void MarketScrollClicked(int type)
	{
		Debug.Log("GlobalUICallbackHandler " + type + " clicked");
		if(marketHandler != null)
			marketHandler.SendMessage("MarketScrollClicked", type, SendMessageOptions.DontRequireReceiver);
	}
}
