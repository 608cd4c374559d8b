/*
 * Keeps the village scene instance and a preloaded market page. Init restarts a coroutine that
 * waits for DontDestroyRoot, GlobalCameraReference and InputDataManagerReal, then instantiates the
 * village prefab under this object. SetterMarketPage and GetterMarketPage hand the page over with
 * a one-shot flag, and AllClear destroys both, releases DontDestroyRoot and asks ezLoader for a
 * fresh market page.
 */
using UnityEngine;
using System.Collections;

public class PreLoader : MonoBehaviour {
	static private PreLoader s_Instance = null;
	static public PreLoader instance
	{
		get { return SceneLoadFunctions.LoadStarted ? null : s_Instance; }
	}
	
	public Transform root;
	public Transform WebViewRoot;
	public Transform ResourcesRoot;
	public Texture WebViewTopBarTex;
	public Texture WebViewTopInfo;
	public Texture WebViewTopExit;
	public EzPageLoader ezLoader = null;
	
	GameObject sceneInstance;
	GameObject uiInstance;
	GameObject marketPage = null;
	bool preloadedMarketPage_ = false;
	public bool ReLoadAllPages = false;
	
	public string scenePrefabName = "VillageScene_Prefab";
	
	public bool PreloadedMarketPage { get { return preloadedMarketPage_; } }
	
	IEnumerator Start ()
	{
		s_Instance = this;
		yield break;
	}
	
	public void Init()
	{
		// Stopping by name first keeps repeated Init calls from running two loaders at once.
		StopCoroutine("Init_");
		StartCoroutine("Init_");
	}
	
	IEnumerator Init_()
	{
		while(!DontDestroyRoot.Exist) yield return 0;
		while (GlobalCameraReference.instance == null) yield return 0;
		while (InputDataManagerReal.instance == null) yield return 0;
		
		// Loads "Village/" plus scenePrefabName through ResourcesBundle and places it at the
		// origin.
		sceneInstance = Instantiate(ResourcesBundle.Load("Village/" + scenePrefabName , typeof(GameObject)) as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
		sceneInstance.transform.parent = this.transform;
		
		yield break;
	}
	public void SetMainUI(bool b)
	{
		// Hides the UI by shifting it 10000 units along x rather than deactivating it.
		if(b)
		{
			uiInstance.transform.localPosition = new Vector3(0f,0f,0f);
		}
		else
		{
			uiInstance.transform.localPosition = new Vector3(10000f,0f,0f);
		}
	}
	
	public GameObject GetterMarketPage()
	{
		// Reading clears PreloadedMarketPage, so it stays true only until the page is first taken.
		preloadedMarketPage_ = false;
		return marketPage;
	}
	
	public void SetterMarketPage(GameObject obj)
	{
		marketPage = obj;
		marketPage.transform.parent = root.gameObject.transform;
		marketPage.transform.localPosition = Vector3.zero;
		preloadedMarketPage_= true;
		
		Debug.LogError("Set Market Page");
	}
	
	public void AllClear()
	{
		if(marketPage != null)
		{
			Destroy(marketPage);
			marketPage = null;
		}
		if(sceneInstance != null)
		{
			Destroy(sceneInstance);
			sceneInstance = null;
		}
		
		preloadedMarketPage_= false;
		ReLoadAllPages = false;
		
		// The market page is rebuilt through ezLoader only after the root is released.
		DontDestroyRoot.Release();
		
		if(ezLoader != null)
		{
			ezLoader.CreateMarketPage();
		}
		
	}
}
