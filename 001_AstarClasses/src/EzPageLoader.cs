/*
 * Instantiates a named page prefab under this object and passes itself to the page through an
 * "EzLoaderOpen" message. It registers TransitionComplete_del on the parent UIPanel, so the page
 * is destroyed after transition 2 or 3 of that panel completes. The market page is pooled instead:
 * Start and Close hand it to PreLoader, and Open takes it back. Open overloads store the context
 * the page reads from these fields. Close notifies the close handler, may bring back the main UI
 * and selects the space camera, and leaves destruction to the transition callback.
 */
using UnityEngine;
using System.Collections;

public class EzPageLoader : MonoBehaviour {

	/// <summary>
	/// Static, so one loader setting it suppresses cleanup in every loader until some loader's
	/// parameterless Open resets it.
	/// </summary>
	public static bool skipCloseCleanup = false;

	public bool DontDestroyWhenClose;

	public string prefabName;
	public string FriendName = string.Empty;
	public int cid = 0;
	public int GiftType = 0;
	public GeneralItem GiftItem;
	public MagicClothItem MCitem;
	
	public bool whenOpenHideMainCamera;

	public UIPanelManager panelManager;
	public UIPanel        onCloseBringPanel_my;
	public UIPanel        onCloseBringPanel_friend;
	
	public GameObject loadedPage;

	/// <summary>
	/// Receives "EzLoaderClosed" with the prefab name when Close runs.
	/// </summary>
	private GameObject closeCallbackHandler;
	


	public ConfirmWidgetManager confirmManager;
	
	public GameObject handler;

	public bool dontHaveToBringMainUI = false;

	public object Data;
	public object Data2;

	public bool preload;

	/// <summary>
	/// Unity runs this as a coroutine. It waits for DontDestroyRoot; then, for a preloading loader,
	/// it builds a page only when PreLoader holds none, gives it to PreLoader and keeps no
	/// reference itself.
	/// </summary>
	private IEnumerator Start()
	{
        while (!DontDestroyRoot.Exist)
        {
            yield return 0;
        }
		
		if(preload
		   && !PreLoader.instance.PreloadedMarketPage)
		{
			loadedPage = SizeDependentPageLoader.LoadPageForEzLoader(prefabName);
			loadedPage.transform.parent = gameObject.transform;
			loadedPage.transform.localPosition = Vector3.zero;
			// On pads, a prefab whose name lacks "_pad" is scaled 1.4 times in x and y; every open
			// path repeats this rule.
			if (AndroidDevice.IsPad && !prefabName.Contains("_pad"))
			{
				loadedPage.transform.localScale = new Vector3(1.4f, 1.4f, 1.0f) ;
			}
			
			while(PreLoader.instance == null)
			{
				yield return 0;
			}
			PreLoader.instance.SetterMarketPage(loadedPage);
			loadedPage = null;		
		}
	}
	
	public void CreateMarketPage()
	{
		// Starting the coroutine by name repeats the preload pass.
		StartCoroutine("Start");
	}

	/// <summary>
	/// Shared by all loaders and incremented each time a page is destroyed on transition.
	/// </summary>
	private static int closingNumber = 0;

	/// <summary>
	/// Resets skipCloseCleanup and the context fields, so any earlier friend, gift or cloth item is
	/// dropped.
	/// </summary>
	public void Open( GameObject closeHandler )
	{
		skipCloseCleanup = false;
		
		dontHaveToBringMainUI = false;
		
		closeCallbackHandler = closeHandler;
		FriendName = string.Empty;
		cid = 0;
		GiftItem = null;
		MCitem = null;
		if(prefabName == "Market_page")
		{
			// Input stays blocked while the market page is fetched or instantiated.
			int nBlockinputNum =InputDataManagerReal.instance.BlockInput();

			
			// PreLoader's cached page is reused only when this loader holds none; otherwise a new
			// page is instantiated.
			if(loadedPage == null && PreLoader.instance.PreloadedMarketPage)
			{
				loadedPage = PreLoader.instance.GetterMarketPage();
				loadedPage.transform.parent = gameObject.transform;
				loadedPage.transform.localPosition = Vector3.zero;
			}
			else
			{
				loadedPage = SizeDependentPageLoader.LoadPageForEzLoader(prefabName);
				loadedPage.transform.parent = gameObject.transform;
				loadedPage.transform.localPosition = Vector3.zero;

				Debug.LogError("Make New ezPageObject : " + loadedPage.name );
			}

			InputDataManagerReal.instance.UnBlockInput(nBlockinputNum);


			if (AndroidDevice.IsPad && !prefabName.Contains("_pad"))
			{
				loadedPage.transform.localScale = new Vector3(1.4f, 1.4f, 1.0f) ;
			}
		}
		else if(! preload && loadedPage == null)
		{
			loadedPage = SizeDependentPageLoader.LoadPageForEzLoader(prefabName);
			loadedPage.transform.parent = gameObject.transform;
			loadedPage.transform.localPosition = Vector3.zero;
			if (AndroidDevice.IsPad && !prefabName.Contains("_pad"))
			{
				loadedPage.transform.localScale = new Vector3(1.4f, 1.4f, 1.0f) ;
			}

			Debug.LogError("Make New ezPageObject : " + loadedPage.name );
		}
		
		loadedPage.SendMessage("EzLoaderOpen", this);
		
		// The parent must carry a UIPanel, whose temporary transition delegate points back here.
		UIPanel loadedPageLinker = gameObject.transform.parent.gameObject.GetComponent<UIPanel>();
		loadedPageLinker.SetTempTransitionDelegate_blindfly( TransitionComplete_del );
	}

	public void TransitionComplete_del( UIPanelBase panel, EZTransition transition )
	{
		if (skipCloseCleanup)
			return;

		// Market pages are left in place because Close returns them to PreLoader.
		if(prefabName == "Market_page")
		{
			return;
		}

		// Only transitions 2 and 3 of the panel trigger teardown. The delegate is cleared first,
		// so later transitions of this panel no longer call back.
		if (transition == panel.Transitions.list[2] || transition == panel.Transitions.list[3] )
        {


            panel.SetTempTransitionDelegate_blindfly(null);

			// CloseProcess reaches the page and its children before the page is destroyed, with no
			// error if nothing handles it.
			gameObject.BroadcastMessage("CloseProcess", SendMessageOptions.DontRequireReceiver);

			Data = null;
			Data2 = null;

			Destroy(loadedPage);
			loadedPage = null;

			++closingNumber;
		}

	}

	IEnumerator OpenWaitFrame()
	{
		yield break;
	}

	
	public void Close()
	{
        // Except for these option, friend, invite and salon pages, closing hides the ad and forces
        // it to refresh.
        if (prefabName != "Option_page" && prefabName != "Friends_page" && prefabName != "Invite_page" 
            && prefabName != "Friends_page_pad" && prefabName != "Invite_page_pad"
            && prefabName != "BeautySalon_page" && prefabName != "BeautySalon_page_pad"
            && prefabName != "HairSalon_page" && prefabName != "HairSalon_page_pad"
            )
        {
            DRATADEXMopubScript.DeviceMoPubIsHidden(true);
            DRATADEXMopubScript.DeviceMoPubForceRefreshAD();
        }

        if (closeCallbackHandler != null)
		{
			closeCallbackHandler.SendMessage ("EzLoaderClosed", prefabName);
		}

		// The main UI comes back only when this loader has a panel manager and the flag is unset;
		// every Open resets the flag to false.
		if(  ! dontHaveToBringMainUI && panelManager != null )
		{
			EventBroadCaster.instance.BringMainUI();
		}

		// The market page goes back to PreLoader only if PreLoader's cache is empty, and this
		// loader then drops its reference.
		if(prefabName == "Market_page" && !PreLoader.instance.PreloadedMarketPage)
		{
			PreLoader.instance.SetterMarketPage(loadedPage);
			loadedPage = null;
		}

		GlobalCameraReference.instance.SelectCamera(GlobalCameraReference.instance.SpaceCamera);
	}


	/// <summary>
	/// Does nothing while a page is loaded, so the earlier close handler and context stay. Unlike
	/// the parameterless Open, it leaves skipCloseCleanup, GiftType and MCitem as they were.
	/// </summary>
	public void Open( GameObject closeHandler, string _FriendName, int _cid  )
	{
		dontHaveToBringMainUI = false;
		
		if(loadedPage != null)
			return;

		closeCallbackHandler = closeHandler;
		FriendName = _FriendName;
		cid = _cid;

		GiftItem = null;

		loadedPage = SizeDependentPageLoader.LoadPageForEzLoader(prefabName);
		loadedPage.transform.parent = gameObject.transform;
		loadedPage.transform.localPosition = Vector3.zero;

		// SendMessage is synchronous, so the page handles EzLoaderOpen before the pad scale is
		// applied.
		loadedPage.SendMessage("EzLoaderOpen",  this);

		if (AndroidDevice.IsPad && !prefabName.Contains("_pad"))
		{
			loadedPage.transform.localScale = new Vector3(1.4f, 1.4f, 1.0f) ;
		}

		UIPanel loadedPageLinker = gameObject.transform.parent.gameObject.GetComponent<UIPanel>();
		loadedPageLinker.SetTempTransitionDelegate_blindfly( TransitionComplete_del );
	}

    
    /// <summary>
    /// Has the same early return. It clears friend and cid and sets the gift fields, but keeps
    /// MCitem.
    /// </summary>
    public void Open(GameObject closeHandler, GeneralItem item, int iGiftType)
    {
		dontHaveToBringMainUI = false;
		
		if(loadedPage != null)
			return;

		closeCallbackHandler = closeHandler;
		FriendName = string.Empty;
		cid = 0;
		GiftType = iGiftType;
		GiftItem = item;

		loadedPage = SizeDependentPageLoader.LoadPageForEzLoader(prefabName);
		loadedPage.transform.parent = gameObject.transform;
		loadedPage.transform.localPosition = Vector3.zero;

		loadedPage.SendMessage("EzLoaderOpen", this);

		if (AndroidDevice.IsPad && !prefabName.Contains("_pad"))
		{
			loadedPage.transform.localScale = new Vector3(1.4f, 1.4f, 1.0f) ;
		}

		UIPanel loadedPageLinker = gameObject.transform.parent.gameObject.GetComponent<UIPanel>();
		loadedPageLinker.SetTempTransitionDelegate_blindfly( TransitionComplete_del );
	}    
	/// <summary>
	/// Sets both friend and gift context, while MCitem and skipCloseCleanup keep their earlier
	/// values.
	/// </summary>
	public void Open(GameObject closeHandler, string _FriendName, int _cid, GeneralItem item, int iGiftType)
    {
		dontHaveToBringMainUI = false;
		
		if(loadedPage != null)
			return;

		closeCallbackHandler = closeHandler;
		FriendName = _FriendName;
		cid = _cid;
		GiftType = iGiftType;
		GiftItem = item;

		loadedPage = SizeDependentPageLoader.LoadPageForEzLoader(prefabName);
		loadedPage.transform.parent = gameObject.transform;
		loadedPage.transform.localPosition = Vector3.zero;

		loadedPage.SendMessage("EzLoaderOpen", this);

		if (AndroidDevice.IsPad && !prefabName.Contains("_pad"))
		{
			loadedPage.transform.localScale = new Vector3(1.4f, 1.4f, 1.0f) ;
		}

		UIPanel loadedPageLinker = gameObject.transform.parent.gameObject.GetComponent<UIPanel>();
		loadedPageLinker.SetTempTransitionDelegate_blindfly( TransitionComplete_del );
	}


	/// <summary>
	/// Sets only the close handler and MCitem; friend, cid and gift values from earlier opens
	/// remain.
	/// </summary>
	public void Open(GameObject closeHandler, MagicClothItem item)
    {
		dontHaveToBringMainUI = false;
		
		if(loadedPage != null)
			return;

		closeCallbackHandler = closeHandler;
		MCitem = item;

		loadedPage = SizeDependentPageLoader.LoadPageForEzLoader(prefabName);
		loadedPage.transform.parent = gameObject.transform;
		loadedPage.transform.localPosition = Vector3.zero;

		loadedPage.SendMessage("EzLoaderOpen", this);

		if (AndroidDevice.IsPad && !prefabName.Contains("_pad"))
		{
			loadedPage.transform.localScale = new Vector3(1.4f, 1.4f, 1.0f) ;
		}

		UIPanel loadedPageLinker = gameObject.transform.parent.gameObject.GetComponent<UIPanel>();
		loadedPageLinker.SetTempTransitionDelegate_blindfly( TransitionComplete_del );
	}
}
