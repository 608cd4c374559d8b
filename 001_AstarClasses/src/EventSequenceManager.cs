using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventSequenceManager : MonoBehaviour
{
    public enum EventSeqType
    {
        None = 0,
        TodoFinish,
        TodoPopup,
        Monster,
        LevelUp,
        Tutorial,
		CollectionComplete
    }

    public class EventStruct
    {
        public EventSeqType	type;
        public System.Object param;
    }
    /// <summary>
    /// Set in Start and cleared on quit, so instance is null before this component has started.
    /// </summary>
    private static EventSequenceManager s_Instance = null;
    public static EventSequenceManager instance
    {
        get { return s_Instance; }
    }
    EventStruct currentEvent_ = null;
    public EventStruct CurrentEvent
    {
        get { return currentEvent_; }
    }

    /// <summary>
    /// True while an event is running or any event is still waiting.
    /// </summary>
    public bool IsActive
    {
        get { return eventList.Count > 0 || currentEvent_ != null; }
    }

    /// <summary>
    /// While true, CheckNextSeq starts nothing, and queued events wait until SetBlock(false).
    /// </summary>
    bool blocked = false;

    /// <summary>
    /// Start of the current real-time wait, shared by both timed pauses of the monster routine.
    /// </summary>
    float waitStartTime;

    /// <summary>
    /// Unblocking immediately tries to start the next queued event.
    /// </summary>
    public void SetBlock( bool b )
    {
        blocked = b;

        if (!b)
            CheckNextSeq();
    }

    List<EventStruct> eventList = new List<EventStruct>();

    // Use this for initialization
    void Start()
    {

        s_Instance = this;

        Debug.Log("EventSequenceManager Created");

        DontDestroyOnLoad(this);

    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }


    /// <summary>
    /// Update steps this routine, not Unity's coroutine runner, so a yielded value only marks one
    /// frame. Every routine assigned here yields only 0 or breaks. A finished routine stays
    /// assigned, and MoveNext simply returns false.
    /// </summary>
    IEnumerator currentRoutine = null;
    // Update is called once per frame
    void Update()
    {
        if (currentRoutine != null)
        {
            currentRoutine.MoveNext();
        }
    }

    /// <summary>
    /// Empties the queue and forgets the running event so CheckNextSeq can start fresh.
    /// StopAllCoroutines halts only a pending StartEvent_, not the routine Update is stepping.
    /// </summary>
    public void ClearAll()
    {
        StopAllCoroutines();
        currentEvent_ = null;
        eventList.Clear();
    }

    /// <summary>
    /// An event starts only when the queue is unblocked, not empty and nothing is current. The head
    /// of the sorted queue is removed before it starts.
    /// </summary>
    public void CheckNextSeq()
    {
        if (blocked) {
            return;
        }

        if (eventList.Count == 0) {
            return;
        }

        if (currentEvent_ == null)
        {
            currentEvent_ = eventList[0];
            eventList.RemoveAt(0);
            StartEvent( currentEvent_ );
            return;
        }
    }

    int EventSort(EventStruct A, EventStruct B)
    {
        if (B.type < A.type)
            return 1;
        else if (B.type > A.type)
            return -1;

        return 0;
    }

    public void AddEvent(EventSeqType type, System.Object param)
    {
        EventStruct es = new EventStruct();
        es.type = type;
        es.param = param;
        eventList.Add( es );

        // Sorting only reorders waiting events; a running event is never interrupted by one that
        // sorts ahead of it.
        eventList.Sort(EventSort);
        CheckNextSeq();
    }

    void StartEvent(EventStruct es)
    {
        StartCoroutine_Auto( StartEvent_(es) );
    }

    /// <summary>
    /// Runs as a Unity coroutine only to wait out a playing friend-help scenario. It then hands the
    /// chosen routine to Update through currentRoutine.
    /// </summary>
    IEnumerator StartEvent_(EventStruct es)
    {
        while (FriendHelpScenarioHandler.instance.IsPlaying)
            yield return 0;

		currentRoutine = null;

		if (es.type == EventSeqType.Monster) {
			currentRoutine = EventProcessing_Monster(es);
		}
		if (es.type == EventSeqType.LevelUp) {
			currentRoutine = EventProcessing_LevelUp(es);
		}
		if (es.type == EventSeqType.Tutorial) {
			currentRoutine = EventProcessing_Tutorial(es);
		}
		if (es.type == EventSeqType.TodoPopup) {
			currentRoutine = EventProcessing_TodoPopup(es);
		}
		if (es.type == EventSeqType.TodoFinish) {
			currentRoutine = EventProcessing_TodoFinish(es);
		}
		if (es.type == EventSeqType.CollectionComplete) {
			currentRoutine = EventProcessing_CollectionComplete(es);
		}

    }

    IEnumerator EventProcessing_Monster(EventStruct es)
    {
        Debug.Log("Monster Creation routine");

        // A monster event's param must be a PacketBundle.ms_, or the cast throws.
        PacketBundle.ms_ ms = (PacketBundle.ms_)es.param;

        VilObject vo = new VilObject(ms);

        PlaceableObject po = VillageSceneHandler.instance.InsertPlaceableObject(vo.obj_stat, false);
        // When the object cannot be placed the event ends here and the queue moves on.
        if (po == null)
        {
            currentEvent_ = null;
            CheckNextSeq();
            yield break;
        }

        GeneralItem item = MarketDataInterface.GetGeneralItem(vo.obj_stat.iid);

        PlaceableObjectMonster pom = (PlaceableObjectMonster)po;

        po.OnLoad(vo, item);
        po.RefreshState();
        PlaceableObject.CheckDisturbArea();

        EffectBucket.Effect_TreeCreating(pom.Monster.transform.position);

		yield return 0;

        AvatarController ac = CharacterMoveHandler.instance.avatarController;
        MonsterDisplay md = pom.placeableDisplay.GetComponent<MonsterDisplay>();

        // The avatar is dropped at the offset (-0.25, 0, 0.25) from the monster, and the monster
        // turns to face it.
        CharacterMoveHandler.instance.Drop(ac, pom.transform, new Vector3(-0.25f, 0f, 0.25f));
        md.LookAt(ac.avatarDataAccess);

        // 일단 y 축 회전만 신경 쓰겠습니다.
        Vector3 direction = md.Monster.transform.position;
        // Giving the target the avatar's own height keeps LookAt from tilting the avatar up or
        // down.
        direction.y = ac.avatarDataAccess.gameObject.transform.position.y;
        ac.avatarDataAccess.gameObject.transform.LookAt(direction);

        CamController camCon = po.gameObject.GetComponent<CamController>();

        camCon.PlayCam("Cam_Monster");

        // Touch input stays blocked only for the 1.5 s monster shot and is released before the 2.5
        // s level-up camera, so the sequence lasts about 4 s of real time.
        int blockkey = InputDataManagerReal.instance.OnlyTouchBlockInput();

        // realtimeSinceStartup ignores Time.timeScale, so these waits hold even when game time is
        // paused or scaled.
        waitStartTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - waitStartTime < 1.5f)
        {
            yield return 0;
        }

        camCon.CancelCam();

        AvatarCamController acamCon = ac.avatarDataAccess.avatarCamController;

        ac.Surprise();
        acamCon.SetCamOn_Levelup();

        InputDataManagerReal.instance.UnBlockInput(blockkey);

        waitStartTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - waitStartTime < 2.5f)
        {
            yield return 0;
        }

        acamCon.SetCamOff_Levelup();

        ac.enabled = true;

        currentEvent_ = null;
        CheckNextSeq();

        yield break;
    }

    IEnumerator EventProcessing_LevelUp(EventStruct es)
    {
        while (FriendHelpScenarioHandler.instance.IsPlaying)
            yield return 0;

		AvatarController ac = CharacterMoveHandler.instance.avatarController;
        if(ac != null) {

            ac.MotionLevelUp();

            // The reward dialog appears only once the reserved level-up flag and any cutscene have
            // cleared.
            while (ac.LevelUpFuckingReserved || ac.InCutScene) {
                yield return 0;
            }

            // The event stays current after this routine ends. It finishes when the dialog's yes
            // button reaches OnLevelUp; the publish button leaves it running.
            GeneralRewardConfirmController con = ConfirmWidgetManager.instance.ShowConfirmGeneralReward("Confirm_LevelupBonus");
            // A level-up event's param must be a PacketBundle.rewards_.
            con.SetReward((PacketBundle.rewards_)es.param);
            con.SetDelegate_yes(OnClick_LevelUp);
            con.SetDelegate_publish(OnClicl_Publish);

            GalrarexHub.DeviceSendScoreToGameCenter(AccountDataStore.accountData.Exp, LanguagePack.Lang.MsgString(25));
        }
        else {
            // Without an avatar controller the event ends at once, with no reward dialog and no
            // UserLevel progress check.
            currentEvent_ = null;
            CheckNextSeq();
        }

	    yield break;
    }

    public void OnLevelUp()
    {
        TodoInventory.instance.CheckProgress(TodoCompleteType.UserLevel);
        currentEvent_ = null;
        CheckNextSeq();
    }

    void OnClick_LevelUp(IUIObject obj)
    {
        OnLevelUp();
    }

    void OnClicl_Publish(IUIObject obj)
    {
        string title = LanguagePack.Lang.Publish_Title(1);
        string description = LanguagePack.Lang.Publish_Description(1);
        // The "[FacebookName]" placeholder in the description is replaced with the account name
        // before posting.
        description = description.Replace("[FacebookName]", AccountDataStore.accountData.Name);

        string caption = LanguagePack.Lang.Publish_InfoText(1);
        string actionLinkText = LanguagePack.Lang.Publish_ActionlinksText(1);
        SnsManager.SnsFacebookPublish(title, "http://m.example/r?c=1548",
            description, "http://download.example/magictree/Texture/Publish.png", caption, "http://m.example/r?c=1550", actionLinkText, "http://m.example/r?c=1551");
    }

    void OnClick_TwitterPublish(IUIObject obj)
    {
        SnsManager.SnsTwitterPublish();
    }

    IEnumerator EventProcessing_Tutorial(EventStruct es)
    {
        // Waits until no other tutorial is running and redesign mode is off, then waits again for
        // the started tutorial to finish.
        while (TutorialSequenceManager.instance.IsActive || PlaceableObject.IsRedesignMode)
        {
            yield return 0;
        }

        TodoInvenItem item = (TodoInvenItem)es.param;

        TutorialSequenceManager.instance.StartTutorial(item);

        DRATADEXMopubScript.DeviceMoPubIsFriendVillage(false);

        while (TutorialSequenceManager.instance.IsActive)
        {
            yield return 0;
        }

        currentEvent_ = null;
        CheckNextSeq();

        // By now CheckNextSeq may already have started the next event synchronously. In a friend's
        // village, the friend-village ad state set false before the tutorial is set back to true.
        if ( ! VillageObjectManager.instance.IsMyVillage )
        {
            GalrarexHub.adMoPubSwitchLock = false;
            DRATADEXMopubScript.DeviceMoPubIsFriendVillage(true);
        }
    }

    IEnumerator EventProcessing_TodoFinish(EventStruct es)
    {
        while (EventBroadCaster.instance.RefMainUI.somethingOpened != null)
            yield return 0;


        int tid = (int)es.param;

        while (ConfirmWidgetManager.instance.IsShowing)
            yield return 0;

        TutorMessegeHandler.instance.OpenFinish(tid);

        // The event ends only once the finish message reports Completed.
        while (!TutorMessegeHandler.instance.Completed)
            yield return 0;

        currentEvent_ = null;
        CheckNextSeq();
    }

    IEnumerator EventProcessing_TodoPopup(EventStruct es)
    {
        TodoInvenItem item = (TodoInvenItem)es.param;

        instance.AddEvent(EventSeqType.TodoFinish, item.item.iid);

        while (ConfirmWidgetManager.instance.IsShowing)
            yield return 0;

		TodoConfirmController controller = ConfirmWidgetManager.instance.ShowConfirmTodo("Todo_CompletePopup");

		PlaceableObject.DestroyAllCreatingObjects();

        // The routine ends here with the event still current; OnClick_Complete ends it.
        controller.SetDelegate_yes(OnClick_Complete);
        controller.SetItem(item);
    }


	IEnumerator EventProcessing_CollectionComplete(EventStruct es)
	{
        Debug.LogWarning("EventProcessing_CollectionComplete Enter");
        if( FriendHelpScenarioHandler.instance.IsPlaying)
        {
            yield break;
        }

        while(ConfirmWidgetManager.instance.IsShowing || EventBroadCaster.instance.RefMainUI.somethingOpened)
        {
            yield return 0;
        }

        Debug.LogWarning("EventProcessing_CollectionComplete leave waiting");

        // The param must be a boxed int table iid.
        int table_iid = (int) es.param;

        CollectTable ctable = CollectionsInventory.instance.GetTableByIID(table_iid);
        // If the table is not found, no view opens, but duplicates are still removed and the event
        // still ends.
        if( ctable != null )
        {
            EventBroadCaster.instance.RefMainUI.OnMadeOpen_Collections(ctable);

            while(EventBroadCaster.instance.RefMainUI.somethingOpened)
            {
                yield return 0;
            }
        }


        // Drops every queued CollectionComplete for the same table. For example, with tables 7, 7
        // and 9 queued while table 7 runs, only 9 remains. A second list is used because changing
        // eventList inside foreach throws.
        List<EventStruct> delList = new List<EventStruct>();
        foreach(EventStruct st in eventList)
        {
            if( ! st.type.Equals(EventSeqType.CollectionComplete) )
            {
                continue;
            }

            int tableiid = (int) st.param;
            if( tableiid != table_iid)
            {
                continue;
            }

            delList.Add(st);
        }

        foreach(EventStruct st in delList)
        {
            eventList.Remove(st);
        }

        currentEvent_ = null;
        CheckNextSeq();
    }

    void OnClick_Complete(IUIObject obj)
    {
        UIButton b = (UIButton)obj;
        TodoInvenItem item = (TodoInvenItem)b.Data;
        TodoInventory.instance.CompleteTodo(item);

        currentEvent_ = null;
        CheckNextSeq();

        if( GameObject.Find("Invite_page_pad(Clone)") != null
            ||  GameObject.Find("Invite_page(Clone)") != null )
        {
            GalrarexHub.DeviceOpenTextFieldSearchFriend();
        }
    }

}
