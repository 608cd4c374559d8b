using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TodoUICallbacks : MonoBehaviour
{
    public GameObject handler = null;
	private EzPageLoader ezPageLoader = null;
	public UIButton		FreeCoinBtn = null;
	
	public UIScrollList todo_scroll = null;
	public UIScrollList achieve_scroll = null;
	
	public GameObject todoConPrefab = null;
	public GameObject achieveConPrefab = null;
	
	/// <summary>
	/// Reply handle set in EzLoaderOpen; its packetBundle stays null until the server answers,
	/// which is what Achievement_MakeScroll_ polls for.
	/// </summary>
	private ServerReply achieveList_reply = null;
	/// <summary>
	/// Achievement id to row controller, filled when the achievement tab is first built and read by
	/// OnClick_AchieveComplete.
	/// </summary>
	private Dictionary<int, AchieveController> achieveControllerMap = new Dictionary<int, AchieveController>();
	/// <summary>
	/// Server-side progress per achievement id; database ids absent from this map are shown with
	/// zero progress and status.
	/// </summary>
	private Dictionary<int, PacketBundle.ac_> acMap = new Dictionary<int, PacketBundle.ac_>();
	
	/// <summary>
	/// The DoingList seen at the last build; CompleteWait_ adds rows only for items not in it, then
	/// replaces it.
	/// </summary>
	private List<TodoInvenItem> lastDoingList = null;
	
	/// <summary>
	/// Id to scroll row, so a row can be removed or refreshed without searching the list; created
	/// in Awake so it exists before any callback.
	/// </summary>
	private Dictionary<int, UIListItemContainer> containerMap = null;

    /// <summary>
    /// Latch for the Escape release: set on the first key-up and cleared on the next key-down,
    /// because OnGUI can run several times in one frame and GetKeyUp stays true for that whole
    /// frame.
    /// </summary>
    private bool keyUp = false;

	void Awake()
	{
		containerMap = new Dictionary<int, UIListItemContainer>();
	}
	
	void Start()
	{
		GameObject objBtns = GameObject.Find("Todo_BtnManager");
		// The object must exist in the scene, since the Find result is used without a null check.
		objBtns.SetActiveRecursively(false);
	}

    void OnGUI()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            keyUp = false;
            return;
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // 입력 처리 
            if (keyUp == true)
            {
                return;
            }

            keyUp = true;

            // While a coroutine holds an input block, such as during a server wait, the back key
            // does nothing.
            if (InputDataManagerReal.instance.IsBlocked == true)
            {
                return;
            }

            if (ConfirmWidgetManager.instance.IsShowing == true)
            {
                // 경고창 띄우지 마 제발~!!!
                if (ConfirmWidgetManager.instance.IsErrorMsg == true)
                {
                    return;
                }

                Debug.LogWarning("!!!! Close dialog by todo UI");

                // 레벨업 체크
                bool isLevelup = false;

                // The panel name is captured before ProcessCloseConfirm so the level-up follow-up
                // can still run after the dialog is gone.
                if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus")
                {
                    isLevelup = true;
                }

                Debug.LogWarning("!!!! isLevelup : " + isLevelup);

                // 닫기
                ConfirmWidgetManager.instance.ProcessCloseConfirm();

                if (isLevelup == true)
                {
                    // 레벨업 이벤트 체크
                    EventSequenceManager.instance.OnLevelUp();
                }
            }
            else
            {
                Debug.LogWarning("!!!! Close todo UI by back key");

                if (TutorialSequenceManager.instance.IsActive == true)
                {
                    TutorialSequenceManager.instance.StopTutorial();
                }

                OnClick_Close();
            }
        }
    }

	public void EzLoaderOpen(EzPageLoader loader)
    {
        // OnClick_Close uses ezPageLoader, so this must run before the page can be closed.
        ezPageLoader = loader;
        handler = loader.handler;

		// open achievement page
		achieveList_reply = RequestInterface.Req_AchieveList();

        // free coin button
        if ((DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") || DRATADEXHubAndroid.MARKET_NAME.Equals("tstore")) && GalrarexHub.adTapjoySwitchLock == false)
        {
            FreeCoinBtn.gameObject.SetActiveRecursively(true);
        }
        else
        {
            FreeCoinBtn.gameObject.SetActiveRecursively(false);
        }

        // open windows shadow
        BackgroundShadowManager.instance.ShowShadowTag(gameObject.transform);

        // Stopping by name before starting keeps a reopen from running two waiters at once.
        StopCoroutine("WaitingOpenPage");
        StartCoroutine("WaitingOpenPage");
		
		// coroutine initialize
		StartCoroutine_Auto(Initialize());
		
	}

    /// <summary>
    /// Polls each frame until the page's y position is exactly 0, that is, the open tween has
    /// ended, then passes false to the device ad-visibility call unless a tutorial is running.
    /// </summary>
    IEnumerator WaitingOpenPage()
    {
        // tween wait
        while (gameObject.transform.position.y != 0.0f)
        {
            yield return 0;
        }

        if (TutorialSequenceManager.instance.IsActive == false)
        {
            DRATADEXMopubScript.DeviceMoPubIsHidden(false);
        }

        yield break;
    }
	
	public void OnClick_Close()
	{
        // Every coroutine on this component stops here, including any still waiting on a server
        // reply, before the loader closes the page.
        StopAllCoroutines();

        containerMap.Clear();
        ezPageLoader.Close();
    }

    // 초기화 
    IEnumerator Initialize()
	{
		while(VillageInitializer.instance == null)
		{
			yield return 0;
		}
	
		while(VillageInitializer.instance.Complete == false)
		{
			yield return 0;
		}
		
		while(TodoInventory.instance.Connected == false)
		{
			yield return 0;
		}
		
		Todo_MakeScroll();
	}
	
	void Todo_MakeScroll()
	{
		List<TodoInvenItem> items = TodoInventory.instance.DoingList;
		
		// Holds the same list reference that DoingList returned here.
		lastDoingList = items;
		
		 foreach(TodoInvenItem titem in items)
        {
            GameObject inst = GameObject.Instantiate(todoConPrefab) as GameObject;
			UIListItemContainer con = inst.GetComponent<UIListItemContainer>();
            TodoSlot ts = inst.GetComponent<TodoSlot>();
			
            ts.SetItem(titem);

			ts.SetDelegate_main(OnClick_Detail);
			// Inserting at Count appends, so rows keep the inventory's order.
			todo_scroll.InsertItem(con, todo_scroll.Count);
			
			// Dictionary.Add throws on a duplicate key, so each item id may appear only once in
			// the doing list.
			containerMap.Add(titem.item.iid, con);
        }
	}
	
	public void Achievement_MakeScroll()
	{	
		StartCoroutine("Achievement_MakeScroll_");
	}
	
	IEnumerator Achievement_MakeScroll_()
	{
		// Rows are built once; a non-empty list means the tab was already filled.
		if(achieve_scroll.Count > 0)
		{
			yield break;
		}
		
		// Input stays blocked while waiting and building; the returned key must be handed back to
		// UnBlockInput.
		int key = InputDataManagerReal.instance.BlockInput();
		DatabaseHolder holder = GlobalDataStore.instance.GetAchievement();
		
		while(achieveList_reply.packetBundle == null)
		{
			yield return 0;
		}

        PacketBundle.ac_[] achieve_list = achieveList_reply.packetBundle.aclist.acs;
		foreach(PacketBundle.ac_ ac in achieve_list)
		{
			acMap.Add(ac.acid, ac);
		}
		
		// Rows follow the local achievement database rather than the server list, so every known
		// achievement gets a row; for example, an id the server did not send is shown as
		// SetAid(id, 0, 0).
		foreach(int acid in holder._database.Keys)
		{
			GameObject inst = GameObject.Instantiate(achieveConPrefab) as GameObject;
			UIListItemContainer con = inst.GetComponent<UIListItemContainer>();
            AchieveController ts = inst.GetComponent<AchieveController>();
			
			if(acMap.ContainsKey(acid) == true)
			{
				ts.SetAid(acid, acMap[acid].cur, acMap[acid].status);
				ts.SetDelegate_complete(OnClick_AchieveComplete);
				achieve_scroll.InsertItem(con, achieve_scroll.Count);
			}
			else
			{
				ts.SetAid(acid, 0, 0);
				ts.SetDelegate_complete(OnClick_AchieveComplete);
				achieve_scroll.InsertItem(con, achieve_scroll.Count);
			}
			
			achieveControllerMap.Add(acid, ts);
		}

        InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	void OnClick_AchieveComplete(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;	
		int aid = (int)(btn.Data);
		// The row's ActiveComplete decides whether the claim may proceed.
		bool ret = achieveControllerMap[aid].ActiveComplete;
		
		// 완료하고 보상을 받는 기능을 금지시킨다.
		if(ret == false)
		{
			return;
		}
		// Sends the current progress with the claim and sets the row's status to 1 locally without
		// waiting for the reply.
		RequestInterface.Req_AchieveComplete(aid, acMap[aid].cur);
		achieveControllerMap[aid].SetAid(aid, acMap[aid].cur, 1);
	}
	
	public void OnClick_TabTodo()
	{
	}
	
	public void OnClick_TabAchieve()
	{	
		Achievement_MakeScroll();
	}
	
	TodoConfirmController		currentController = null;
	
	void OnClick_Detail(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;
		
		// Completed items open the completion popup with a yes handler, and the others open the
		// detail popup with three unlock handlers.
		if(titem.IsComplete == true)
		{
			currentController = ConfirmWidgetManager.instance.ShowConfirmTodo("Todo_CompletePopup");
			currentController.SetDelegate_yes(OnClick_Complete);
			currentController.SetItem(titem);
		}
		else
		{
			currentController = ConfirmWidgetManager.instance.ShowConfirmTodo("Todo_DetailPopup");
			currentController.SetItem(titem);
			
			// setting unlock list
			currentController.SetDelegate_unlock1(Request_Popup1);
			currentController.SetDelegate_unlock2(Request_Popup2);
			currentController.SetDelegate_unlock3(Request_Popup3);
		}
	}
		
	void OnClick_Complete(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;

        EventSequenceManager.instance.AddEvent(EventSequenceManager.EventSeqType.TodoFinish, titem.item.iid);
		
		// server request
		UIListItemContainer container = containerMap[titem.todoid];
		todo_scroll.RemoveItem(container, true);

        // CompleteTodo returns a handle whose packetBundle is filled later; CompleteWait_ polls
        // it.
        ServerReply reply = TodoInventory.instance.CompleteTodo(titem);
		
		StartCoroutine_Auto(CompleteWait_(reply));

        if (GameObject.Find("Invite_page_pad(Clone)") != null || GameObject.Find("Invite_page(Clone)") != null)
        {
            GalrarexHub.DeviceOpenTextFieldSearchFriend();
        }
	}
	
	/// <summary>
	/// Once the reply arrives, rows are appended for items in the new doing list that were not in
	/// lastDoingList; for example, an old list of A and B and a new list of B and C gives a row
	/// only for C.
	/// </summary>
	IEnumerator CompleteWait_(ServerReply reply)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		while(reply.packetBundle == null)
		{
			yield return 0;
		}

        List<TodoInvenItem> invenItems = TodoInventory.instance.DoingList;
		
		foreach(TodoInvenItem titem in invenItems)
        {
            if(lastDoingList.Contains(titem) == false)
            {
                GameObject inst = GameObject.Instantiate(todoConPrefab) as GameObject;

                TodoSlot ts = inst.GetComponent<TodoSlot>();
                ts.SetItem(titem);
                ts.SetDelegate_main(OnClick_Detail);

                // conatiner
                UIListItemContainer con = inst.GetComponent<UIListItemContainer>();
                todo_scroll.InsertItem(con, todo_scroll.Count);

                // The guard keeps Add from throwing when the id is already mapped.
                if (containerMap.ContainsKey(titem.item.iid) == false)
                {
                    containerMap.Add(titem.item.iid, con);
                }
            }
        }
		
		lastDoingList = invenItems;

        InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	/// <summary>
	/// Each popup variant passes its slot index 1, 2 or 3 to the unlock confirm and wires the
	/// matching yes handler.
	/// </summary>
	void Request_Popup1(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;
		
		TodoUnlockConfirmController ctrl = ConfirmWidgetManager.instance.ShowConfirmTodoUnlock("Confirm_TodoUnlock");
		ctrl.SetItem(titem, 1);
		ctrl.SetDelegate_yes(OnClick_UnLock1);
	}
	
	void Request_Popup2(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;
		
		TodoUnlockConfirmController ctrl = ConfirmWidgetManager.instance.ShowConfirmTodoUnlock("Confirm_TodoUnlock");
		ctrl.SetItem(titem, 2);
		ctrl.SetDelegate_yes(OnClick_UnLock2);
	}
	
	void Request_Popup3(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;

		TodoUnlockConfirmController ctrl = ConfirmWidgetManager.instance.ShowConfirmTodoUnlock("Confirm_TodoUnlock");
		ctrl.SetItem(titem, 3);
		ctrl.SetDelegate_yes(OnClick_UnLock3);
	}
	
	void OnClick_UnLock1(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;
		
		StartCoroutine_Auto(Unlock_Wait(titem, 1, btn));
	}
	
	void OnClick_UnLock2(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;
		
		StartCoroutine_Auto(Unlock_Wait(titem, 2, btn));
	}
	
	void OnClick_UnLock3(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;
		
		StartCoroutine_Auto(Unlock_Wait(titem, 3, btn));
	}

    IEnumerator Unlock_Wait(TodoInvenItem titem, int index, UIButton btn)
    {
        // UnlockPrice gives the star cost; with fewer stars than that, the confirm closes and the
        // special market page opens instead of sending anything.
        int star = titem.UnlockPrice(index);
        if (AccountDataStore.accountData.Star < star)
        {
            // 돈이 없으니까 눈깔고 닫아
            ConfirmWidgetManager.instance.ProcessCloseConfirm();

            // 상품으로 이동
            EventBroadCaster.instance.RefMainUI.OpenEvenPage_market(MarketCategory.Special);

            yield break;
        }

        // disable button
        btn.controlIsEnabled = false;

        // server send
        ServerReply reply = RequestInterface.Req_TodoUnlock(titem, index, star);

        while (reply.packetBundle == null)
        {
            yield return 0;
        }

        // The server's tdinfo replaces the item's info, so both the popup and the slot show the
        // new state.
        titem.info = reply.packetBundle.tdinfo;
        
        // change popup info
        currentController.SetItem(titem);
		
		UIListItemContainer container = containerMap[titem.todoid];
		TodoSlot scp = container.GetComponent<TodoSlot>();
		scp.SetItem(titem);

        // 에러 수정
        if (titem.IsComplete)
        {
            EventBroadCaster.instance.TodoCompleteNoti(titem);
        }

        // The row is rescanned after its slot content changes.
        container.ScanChildren();
    }

    public void OnClick_OpenLeaderBoard()
    {
        GalrarexHub.DeviceOpenLeaderBoard();
    }

    public void OnClick_OpenAchievement()
    {
        GalrarexHub.DeviceOpenAchievement();
    }

	public void OnClick_FreeCoin()
	{		
		int iCurrentMyUID = GalrarexHub.HubGetUniqueUserID();	
		string strUID = iCurrentMyUID.ToString();
		// The user id is passed as a string when the offerwall plugin starts, before it is shown.
		OfferwallSampleScripts.offerwallPlugin.initialize(strUID,false,OfferwallSampleScripts.offerwallCallback);
		OfferwallSampleScripts.offerwallPlugin.show();
		// The shadow is placed at x 1000 and 50 units nearer in z than this page; its key goes to
		// the coroutine for removal.
		Vector3 vecTemp2 = new Vector3(1000.0f, 0.0f, gameObject.transform.position.z - 50.0f);
		int iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(vecTemp2);

        StartCoroutine_Auto(OnClick_FreeCoin_(iCurrentShadowKey));
	}

    /// <summary>
    /// Blocks touch input for 4 seconds, then unblocks it and removes the shadow, whatever the
    /// offerwall is doing.
    /// </summary>
    IEnumerator OnClick_FreeCoin_(int key)
    {
        int Block_key = InputDataManagerReal.instance.OnlyTouchBlockInput();

        yield return new WaitForSeconds(4.0f);

        InputDataManagerReal.instance.UnBlockInput(Block_key);
        BackgroundShadowManager.instance.DestroyShadow(key);
    }

    public void OnClick_GalrarexBanner()
    {
        GalrarexHub.DeviceOpentheSafari("http://m.galrarex.com");
    }
}
