using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LanguagePack;

public class NetworkHandler : MonoBehaviour
{
    public ConfirmWidgetManager confirmManager;
    private    string ServerAddress = "http://203.0.113.10:8000/mt/";
    /// <summary>
    /// Session id from the last login reply; Request_ adds it to every form as mtsid.
    /// </summary>
    public    string      mtsid = string.Empty;
    /// <summary>
    /// Character id from the login seed; Request_ sends it, and the packetBundle setter matches
    /// avatar owners against it.
    /// </summary>
    public    int            cid;
	
    /// <summary>
    /// Whole seconds added to the truncated local uptime to give server time; written only through
    /// the Tick setter.
    /// </summary>
    private int                    serverTickDiff;

    /// <summary>
    /// connecting_ is raised only during a hub login, so ConnectLoginHub can refuse overlapping
    /// calls; ConnectLogin sets connected_ without touching it.
    /// </summary>
    private bool                connected_ = false;
    private bool                connecting_ = false;
    /// <summary>
    /// Set when a login reply shows a nonzero avatar sex; OnApplicationPause resyncs account
    /// figures only when it is true.
    /// </summary>
    private bool                avatarCreated_ = false;
    private Dictionary<int, IEnumerator> requestList = new Dictionary<int, IEnumerator>();
    private List<int> delKeys = new List<int>();

		
    /// <summary>
    /// Server time in whole seconds, from truncated uptime plus the stored offset. For example,
    /// setting 50000 at uptime 12.7 stores 49988, and at uptime 20.3 Tick reads 20 + 49988 = 50008.
    /// </summary>
    public int Tick {
        get
        {
            return (int)Time.realtimeSinceStartup + serverTickDiff;
        }
        set
        {
            serverTickDiff = value - (int)(Time.realtimeSinceStartup);
            Debug.Log("NetTick Set serverDiff : " + serverTickDiff);
        }
    }

    public bool Connected
    {
        get { return connected_; }
    }

    public bool AvatarCreated
    {
        get { return avatarCreated_; }
    }

    /// <summary>
    /// Assigned in Start, so instance stays null until this component's Start has run, and it is
    /// cleared again on quit.
    /// </summary>
    static NetworkHandler s_Instance = null;
    public static NetworkHandler instance {
		get {
			return s_Instance;
		}
	}
	
	
	/// <summary>
	/// Resets the session flags and keeps the object across scene loads, so the singleton and its
	/// session survive level changes.
	/// </summary>
	void Start() {
		Debug.Log("NetworkHandler Created");
		s_Instance = this;
        ping_ = 0;
        connected_ = false;
        connecting_ = false;
        avatarCreated_ = false;
		DontDestroyOnLoad(this);
	}
	
	void OnApplicationQuit() {
		s_Instance = null;
	}
	
	public string MTSID {
		get { return mtsid; }
	}
	
	public int CID {
		get { return cid; }
	}

    /// <summary>
    /// Next sequence number. Each Request or RequestZipped call passes the current value and then
    /// increments it, so sqn rises by one per request, starting at 0.
    /// </summary>
    int seqNum = 0;
    /// <summary>
    /// A single empty bundle, reused for every level-0 notice, so a polling caller sees a non-null
    /// packetBundle and stops waiting.
    /// </summary>
    PacketBundle dummyPacketBundle;
    void Awake()
    {
        dummyPacketBundle = new PacketBundle();
    }
    /// <summary>
    /// Server seconds since start; for example, start 50000 with Tick 50045 gives 45.
    /// </summary>
    public int ElapsedTick(int start)
    {
        return Tick - start;
    }

    /// <summary>
    /// Returns null without sending anything when a session exists or a hub login is running.
    /// Otherwise it returns a reply that stays empty until the coroutine below fills it.
    /// </summary>
    public ServerReply ConnectLoginHub(int uid, int did, string skey, string udid ,string macaddress,int type, string devicename)
    {
        if (connected_) {
            return null;
        }
        if (connecting_) {
            return null;
        }
        ServerReply reply = new ServerReply();
        StartCoroutine(ConnectLoginHub_(uid, did, skey, udid, macaddress, type, devicename, reply));
        return reply;
    }

    /// <summary>
    /// The ServerReply handed in here, the one ConnectLoginHub returned, is filled last, once the
    /// session is set.
    /// </summary>
    IEnumerator ConnectLoginHub_(int uid, int did, string skey, string udid, string macaddress, int type, string devicename, ServerReply reply)
    {
        // Raised before the first yield; StartCoroutine runs this part at once, so a second call
        // in the same frame is already refused.
        connecting_ = true;
        WWWForm form = new WWWForm();
        form.AddField("uid", uid);
        form.AddField("did", did);
        form.AddField("skey", skey);
        form.AddField("dvid", udid);
        form.AddField("mac", macaddress);
        form.AddField("type", type);
        form.AddField("version", MagicConstants.B_Version);
        form.AddField("lang", GlobalOptions.SelectedLanguageCode);
        form.AddField("devicename", devicename);
        form.AddField("appid", DRATADEXHubAndroid.APP_ID);
        Debug.Log( "DRATADEXHubAndroid.APP_ID : " + DRATADEXHubAndroid.APP_ID );
        ServerReply sent = Request("ReqLoginNew.php", form);
        // The loop ends once Request_ assigns packetBundle: either a parsed bundle or the shared
        // empty bundle of a level-0 notice.
        while (sent.packetBundle == null)
        {
            yield return 0;
        }
        // A level-0 notice answers with the empty shared bundle, so the login ends unconnected.
        if (sent.errorReported)
        {
            connecting_ = false;
            yield break;
        }

        Debug.Log("ConnectLoginHub_1");
        PacketBundle pbundle = sent.packetBundle;

        Debug.Log("ConnectLoginHub_2");
        Debug.Log("mtsid : " + (string.IsNullOrEmpty(pbundle.seed.mtsid) ? "empty" : "received"));
        // The session id and cid are stored before connected_ is raised, so any request issued
        // after the login already carries them.
        mtsid = pbundle.seed.mtsid;

        Debug.Log("ConnectLoginHub_3");
        Debug.Log("cid : " + pbundle.seed.cid);
        cid = pbundle.seed.cid;

        Debug.Log("ConnectLoginHub_4");
        Debug.Log("tick: " + pbundle.login.tick);
        // Goes through the Tick setter, which recomputes serverTickDiff so Tick follows the server
        // clock from here on.
        Tick = pbundle.login.tick;

        Debug.Log("gender: " + pbundle.avatar.sex);
        if (pbundle.avatar.sex != 0)
        {
            avatarCreated_ = true;
        }

        Debug.Log("ConnectLoginHub_5");

        // The flags flip only after every session field is stored, and the reply is filled after
        // that, so a caller that sees the bundle also sees Connected as true.
        connecting_ = false;
        connected_ = true;
        Debug.Log("NetworkHandler Connected using HUB");
        reply.packetBundle = pbundle;
        yield break;
    }

    /// <summary>
    /// Unlike ConnectLoginHub, this has no connected or connecting guard and returns a fresh reply
    /// on every call.
    /// </summary>
    public ServerReply ConnectLogin(string account) {

		ServerReply reply = new ServerReply();
		StartCoroutine(ConnectLogin_(account, reply));
		return reply;
    }
	
	/// <summary>
	/// Polls its own inner reply from Request, stores the session fields, then copies the bundle
	/// into _reply. The caller's reply therefore fills only after the session is set.
	/// </summary>
	IEnumerator ConnectLogin_(string account, ServerReply _reply) {

        WWWForm form = new WWWForm();

        form.AddField("account", account);

        form.AddField("version", MagicConstants.B_Version);
        form.AddField("appid", "com.galrarex.magictree");
        form.AddField("lang", GlobalOptions.SelectedLanguageCode);

        ServerReply reply = Request("ReqLogin.php", form);
		while (reply.packetBundle == null) {
            yield return 0;
        }
		
		PacketBundle pbundle = reply.packetBundle;
		
		Debug.Log("mtsid : " + (string.IsNullOrEmpty(pbundle.seed.mtsid) ? "empty" : "received"));
		mtsid = pbundle.seed.mtsid;
		
		Debug.Log("cid : " + pbundle.seed.cid);
		cid = pbundle.seed.cid;
		
		Debug.Log("tick: " + pbundle.login.tick);
		Tick =  pbundle.login.tick;

        Debug.Log("gender: " + pbundle.avatar.sex);
        if (pbundle.avatar.sex != 0)
        {
            avatarCreated_ = true;
        }

        connected_ = true;
		Debug.Log("NetworkHandler Connected");
        _reply.packetBundle = reply.packetBundle;
        yield break;
    }
    public IEnumerator ConnectWait(string account)
    {
        yield break;
    }

    /// <summary>
    /// Starts Request_ with the current sequence number and then increments it. The returned reply
    /// fills later, once the exchange ends with a bundle or a level-0 notice.
    /// </summary>
    public ServerReply Request(string url, string protocol, WWWForm form) {

		ServerReply reply = new ServerReply();
        StartCoroutine(Request_(url, protocol, form, reply, seqNum, false));
        seqNum++;
        return reply;
    }

    /// <summary>
    /// Sends to the game server URL, uncompressed.
    /// </summary>
    public ServerReply Request(string protocol, WWWForm form)
    {
        return Request(URLS.GAMESERVER_URL, protocol, form);
    }

    /// <summary>
    /// Same as Request, but sends mtcomp=1. Request_ then reads the raw body as a length-prefixed
    /// GZip stream through Zipper.UnzipString_GZip(byte[]).
    /// </summary>
    public ServerReply RequestZipped(string protocol, WWWForm form)
    {
        ServerReply reply = new ServerReply();
        StartCoroutine(Request_(URLS.GAMESERVER_URL, protocol, form, reply, seqNum, true));
        seqNum++;
        return reply;
    }

    IEnumerator Request_(string url, string protocol, WWWForm form, ServerReply reply, int seq, bool zippedFlag)
    {
        
		int mySeq = seq;
		// Cleared at the start, so a reply object reused for another exchange does not keep an
		// earlier failure flag.
		reply.errorReported = false;
		
        // A null form is replaced so the session fields below can always be added.
        if (form == null) 
		{
			form = new WWWForm();
        }
        form.AddField("mtsid", mtsid);
        form.AddField("cid", cid);
        // Read from the singleton, which is this component once Start has run.
        form.AddField("ctick", NetworkHandler.instance.Tick);
        // Round-trip time in milliseconds of the last non-notice exchange; it is 0 after Start or
        // ReStartNetwork.
        form.AddField("ping", ping_);
        form.AddField("sqn", seq);
        int zipped = zippedFlag ? 1 : 0;
        form.AddField("mtcomp", zipped);

        Debug.Log("Request : " + protocol+ " " + cid);

        // Set before any result is assigned, because the packetBundle setter branches on
        // packetName.
        reply.packetName = protocol;
        float requestStartTime = Time.realtimeSinceStartup;

        WWW www = new WWW(url + protocol, form);
    	float sendTime = Time.realtimeSinceStartup ;
        // Checks the 120-second limit once per frame. On timeout the request is dropped, an error
        // dialog opens, and the device text fields and indicator are closed. packetBundle and
        // errorReported are left as they were.
        while (!www.isDone)
        {
        	if (Time.realtimeSinceStartup - sendTime > 120) {
                // Each error dialog here and below is held back while the scene named gcScene is
                // loaded; the coroutine waits one frame at a time until another scene is active.
                while (Application.loadedLevelName == "gcScene"){
                    yield return 0;
                }
        		www.Dispose();
        		www = null;
        		ConfirmController mc = GlobalMessegeHandler.instance.OpenCriticalMsg(0);
        		mc.SetMsg(string.Empty, LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR_TIMEOUT) + "(TimeOut)");
				GalrarexHub.DeviceCloseTextFieldSearchFriend();
				GalrarexHub.DeviceShowOrHideResetConfirmTextview( false );
                GalrarexHub.DeviceStopIndicator();
                yield break;
        	}        		
            yield return true;
        }
		
		Debug.Log("----reply web text(" + protocol + ") : " + (www.bytes != null ? "" + www.bytes.Length : "NULLBYTES") + "   " + www.text);

        #region www result text is html string...
        // A body containing an html tag is treated as a web-server page rather than game data and
        // reported as not found.
        if (www.text.Contains("<html>"))
        {
            while (Application.loadedLevelName == "gcScene")
            {
                yield return 0;
            }
            Debug.LogError("Net Error " + www.error + " when send packet (" + protocol + ")");
            ConfirmController mc = GlobalMessegeHandler.instance.OpenCriticalMsg(0);
            mc.SetMsg(string.Empty, LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR_CONNECT_SERVER) + "(Not Found)");
            GalrarexHub.DeviceCloseTextFieldSearchFriend();
            GalrarexHub.DeviceShowOrHideResetConfirmTextview( false );
            GalrarexHub.DeviceStopIndicator();
            www.Dispose();
            www = null;
            reply.errorReported = true;
            yield break;
        }
        #endregion


		// A transport error from WWW is reported after the HTML check, with the receive-failed
		// text, and also sets errorReported.
		if (www.error != null)
        {
            while (Application.loadedLevelName == "gcScene")
            {
                yield return 0;
            }
            Debug.LogError("Net Error " + www.error + " when send packet (" + protocol + ")");
            ConfirmController mc = GlobalMessegeHandler.instance.OpenCriticalMsg(0);
			mc.SetMsg(string.Empty, LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR_TIMEOUT) + "(Receive Failed)");
            GalrarexHub.DeviceCloseTextFieldSearchFriend();
            GalrarexHub.DeviceShowOrHideResetConfirmTextview( false );
            GalrarexHub.DeviceStopIndicator();
			www.Dispose();
			www = null;
			reply.errorReported = true;
			yield break;
        }
		PacketBundle pbundle = null;

        // zipped mirrors the mtcomp flag that was sent, so the body is decoded the same way it was
        // requested.
        if (zipped == 1) {
            string unzipped = Zipper.UnzipString_GZip(www.bytes);
            pbundle = PacketHelper.ParsePacketBundle(unzipped);
        }
        else
        {
            // Answers from the patcher URL are not PacketBundle text. The UTF-8 body is re-encoded
            // to UTF-16 and read as JSON two arrays deep, and each entry supplies ten positional
            // fields in the order below.
            if (url.Equals(URLS.PATCHER_URL))
            {
                byte[] buf = www.bytes;
                byte[] unicodeByte = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Unicode, buf);
                string unicodeStr = System.Text.Encoding.Unicode.GetString(unicodeByte);
                JSONObject obj = new JSONObject(unicodeStr);
                 
                if (obj != null)
                {
                    pbundle = new PacketBundle();
                    obj = obj.list[0];
                    obj = obj.list[0];

                    pbundle.noticemsgs = new PacketBundle.noticemsgs_();
                    
                    // The array is sized from the entry count, so idx fills it exactly.
                    pbundle.noticemsgs.msgs = new PacketBundle.noticemsg_[obj.list.Count];
                    int idx = 0;
                    foreach (JSONObject msg in obj.list)
                    {
                        pbundle.noticemsgs.msgs[idx] = new PacketBundle.noticemsg_();
                        pbundle.noticemsgs.msgs[idx].id = (int)msg.list[0].n;
                        pbundle.noticemsgs.msgs[idx].isAlways = msg.list[1].str;
                        pbundle.noticemsgs.msgs[idx].toDate = msg.list[2].str;
                        pbundle.noticemsgs.msgs[idx].msg_ko = msg.list[3].str;
                        pbundle.noticemsgs.msgs[idx].msg_en = msg.list[4].str;
                        pbundle.noticemsgs.msgs[idx].msg_de = msg.list[5].str;
                        pbundle.noticemsgs.msgs[idx].msg_fr = msg.list[6].str;
                        pbundle.noticemsgs.msgs[idx].msg_jp = msg.list[7].str;
                        pbundle.noticemsgs.msgs[idx].msg_chh = msg.list[8].str;
                        pbundle.noticemsgs.msgs[idx].msg_chs = msg.list[9].str;
                        idx++;
                    }
                } 
                else 
                {
                    pbundle = null;
                }
            }
            else if (www.text != null)
            {
                pbundle = PacketHelper.ParsePacketBundle(www.text);
            }
            else
            {
                pbundle = null;
            }
        }



		// A notice block takes priority over the rest of the bundle: only the first notice entry
		// is read, and the bundle itself is never handed to the reply.
		if (pbundle!=null && pbundle.notibundle != null && pbundle.notibundle.noti != null)
		{
			Debug.Log("Request_5");

			www.Dispose();
			www = null;
			
			int errorLevel = pbundle.notibundle.noti[0].errlv;
			int errorNum   = pbundle.notibundle.noti[0].num;
			string errorString = pbundle.notibundle.noti[0].msg;
			
			// Open panels on the main UI are cleared before any notice is shown.
			if (EventBroadCaster.instance != null) 
            {
				EventBroadCaster.instance.mainui.ClearAllEzPanels();
			}				
			
			// Level 0 is silent. It opens no dialog and sets the shared empty bundle with
			// errorReported, so pollers stop and can tell the call failed.
			if (errorLevel == 0)
			{
				reply.packetBundle = dummyPacketBundle;
				reply.errorReported = true;
                yield break;
			}
			else if (errorLevel == 1)
			{
                while (Application.loadedLevelName == "gcScene")
                {
                    yield return 0;
                }
				// Level 1 shows the generic report dialog with the level and number, then falls
				// through to the indicator stop below.
				ConfirmController mc = GlobalMessegeHandler.instance.OpenCriticalMsg(errorNum);
				mc.SetMsg(LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR), LanguagePack.Lang.MsgString(MessageNumber.kREPORT_MSG_NET_ERR) + "\n(Err.[" + errorLevel + "] Id.[" + errorNum + "])");
			}
			else if (errorLevel == 2)
			{
                while (Application.loadedLevelName == "gcScene")
                {
                    yield return 0;
                }
                // Numbers 3, 5250, 5996 and 8394 open their own dialog and stop. Number 33000 may
                // open one and then also reaches the generic dialog below, as does any unlisted
                // number.
                if (errorNum == 3)
                {
                    ConfirmController mc = GlobalMessegeHandler.instance.OpenCriticalMsg(errorNum);
                    mc.SetMsg(LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR), LanguagePack.Lang.MsgString(MessageNumber.kNOTIC_SERVER_MAINTENANCE));
                    GalrarexHub.DeviceStopIndicator();
                    GalrarexHub.bNoticeUserInformation_1 = true;
                    yield break;
                }
                else if (errorNum == 5250)
                {
                    ConfirmController mc = GlobalMessegeHandler.instance.OpenGeneralMsg();
                    mc.SetMsg(LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR), LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR_IN_ACCEPT_INTIVE));
                    EventBroadCaster.instance.RefMainUI.ClearAllEzPanels();
                    GalrarexHub.DeviceStopIndicator();
                    yield break;
                }
                else if (errorNum == 5996)
                {
                    ConfirmController mc = GlobalMessegeHandler.instance.OpenGeneralMsg();
                    mc.SetMsg(LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR), LanguagePack.Lang.MsgString(MessageNumber.kGUEST_USER_ACCOUNT_MESSAGE));
                    EventBroadCaster.instance.RefMainUI.ClearAllEzPanels();
                    GalrarexHub.DeviceCloseTextFieldSearchFriend();
                    GalrarexHub.DeviceShowOrHideResetConfirmTextview( false );
                    GalrarexHub.DeviceStopIndicator();
                    yield break;
                }
                else if (errorNum == 8394)//골든밀림악당 이벤트 오류
                {
                    string message = string.Empty;
                    // The markers are tested in this order, and "[-10]" does not contain "[-1]".
                    // If no marker matches, message stays empty and the dialog shows only the
                    // title.
                    if( errorString.Contains( "[-1]" ) )
                    {
                        message = LanguagePack.Lang.MsgString( MessageNumber.kGOLDENE_BREADMAN_EVENT_MESSAGE_1 );
                    }
                    else if( errorString.Contains( "[-2]" ) )
                    {
                        message = LanguagePack.Lang.MsgString( MessageNumber.kGOLDENE_BREADMAN_EVENT_MESSAGE_2 );
                    }
                    else if( errorString.Contains( "[-3]" ) )
                    {
                        message = LanguagePack.Lang.MsgString( MessageNumber.kGOLDENE_BREADMAN_EVENT_MESSAGE_3 );
                    }
                    else if( errorString.Contains( "[-4]" ) )
                    {
                        message = LanguagePack.Lang.MsgString( MessageNumber.kGOLDENE_BREADMAN_EVENT_MESSAGE_4 );
                    }
                    else if( errorString.Contains( "[-5]" ) )
                    {
                        message = LanguagePack.Lang.MsgString( MessageNumber.kGOLDENE_BREADMAN_EVENT_MESSAGE_5 );
                    }
                    else if( errorString.Contains( "[-6]" ) )
                    {
                        message = LanguagePack.Lang.MsgString( MessageNumber.kGOLDENE_BREADMAN_EVENT_MESSAGE_6 );
                    }
                    else if( errorString.Contains( "[-10]" ) )
                    {
                        message = LanguagePack.Lang.MsgString( MessageNumber.kGOLDENE_BREADMAN_EVENT_MESSAGE_8 );
                    }

                    ConfirmController mc = GlobalMessegeHandler.instance.OpenGeneralMsg();
                    mc.SetMsg(LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR), message );
                    EventBroadCaster.instance.RefMainUI.ClearAllEzPanels();
                    GalrarexHub.DeviceStopIndicator();
                    yield break;
                }
                else if (errorNum == 33000)//radar
                {
                    // This is a plain substring test, so any text containing -31 or -32 anywhere
                    // matches.
                    if (errorString.Contains("-31") || errorString.Contains("-32"))
                    {
                        ConfirmController mc = GlobalMessegeHandler.instance.OpenGeneralMsg();
                        mc.SetMsg(LanguagePack.Lang.MsgString(MessageNumber.kRADAR_ANNIV_TITLE), LanguagePack.Lang.MsgString(MessageNumber.kRADAR_ANNIV_END_MESSAGE));
                        EventBroadCaster.instance.RefMainUI.ClearAllEzPanels();
                    }
                }


				ConfirmController mc2 = GlobalMessegeHandler.instance.OpenCriticalMsg(errorNum);
                    mc2.SetMsg(LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR), LanguagePack.Lang.MsgString(MessageNumber.kREPORT_MSG_NET_ERR) + "\n(Err.[" + errorLevel + "] Id.[" + errorNum + "])");
			}
			else if (errorLevel == - 1)
			{
                // Level -1 shows the server's own notice text instead of a localized message.
                while (Application.loadedLevelName == "gcScene")
                {
                    yield return 0;
                }
                ConfirmController mc = GlobalMessegeHandler.instance.OpenGeneralMsg();

                mc.SetMsg(LanguagePack.Lang.MsgString(MessageNumber.kNET_ERROR), errorString + "\n(Err.[" + errorLevel + "] Id.[" + errorNum + "])");
			}
            // Reached by levels 1, -1, unhandled level-2 numbers and any other level. In these
            // cases the reply's packetBundle is left unassigned.
            GalrarexHub.DeviceStopIndicator();
			yield break;
			
		}
		else
		{
			// Round-trip time in milliseconds; for example, 0.35 s elapsed gives 350, which goes
			// out as ping on the next request.
			ping_ = (int) ((Time.realtimeSinceStartup - requestStartTime) * 1000);
		}
		
     	// A missing or unreadable body is flagged. The null is still assigned, so the setter's
     	// ReqFriAdd hook runs even without data.
     	if (pbundle == null) {
     		reply.errorReported = true;
     	} 
        reply.packetBundle = pbundle;
     
     	www.Dispose();
     	www = null;
        
     	yield return false;
    }
#region REMAIN_STAMINA
	/// <summary>
	/// Base recharge period, in seconds of Tick.
	/// </summary>
	int FIVE_MIN = 300;
	/// <summary>
	/// Server tick at which the next stamina point is due; 0 means no recharge is pending.
	/// </summary>
	int nextRechargeStartTick = 0;
	int snapshot_stamina = 0;
	int snapshot_stamina_tick = 0;
	/// <summary>
	/// FIVE_MIN minus the server's decrease value, so FIVE_MIN - REDUCE_TIME is the real period
	/// between points.
	/// </summary>
	int REDUCE_TIME = 0;

	/// <summary>
	/// Returns -1 when nothing is pending, otherwise seconds until the next point. It can briefly
	/// go negative before FixedUpdate catches up.
	/// </summary>
	public int AutoRemainTick
	{
		get 
		  {
   			if (nextRechargeStartTick == 0)
				return -1;
			return nextRechargeStartTick - Tick;
		  }
	}
		
	/// <summary>
	/// Rebuilds the recharge schedule from a server snapshot and advances it to the present, adding
	/// one point for every period already elapsed.
	/// </summary>
	public void SetStaminaSnapshot(int stamia, int maxstamina, int tick, int decreaseTick)
	{

		snapshot_stamina = stamia;
		snapshot_stamina_tick = tick;

        // The period between points works out to decreaseTick, since FIVE_MIN - REDUCE_TIME = 300
        // - (300 - decreaseTick).
        REDUCE_TIME = FIVE_MIN - decreaseTick; // stamina_autorecharge_decrease value

		// not require
		if (stamia >= maxstamina) {
			nextRechargeStartTick = 0;
			return;
		}

        // A zero snapshot tick leaves nothing scheduled; the snapshot values are still stored
        // above.
        if (tick == 0)
        {
            nextRechargeStartTick = 0;
			return;
		}

        // With decreaseTick 60, REDUCE_TIME is 240 and the first point is due at tick + 60; with
        // decreaseTick 300, it is due at tick + 300. For example, tick 1000, decreaseTick 60 and
        // Tick 1130 give 1060, which the loop moves to 1120 and then 1180, adding 2 points.
        nextRechargeStartTick = (FIVE_MIN - decreaseTick) != 0 ? snapshot_stamina_tick + FIVE_MIN - REDUCE_TIME : snapshot_stamina_tick + FIVE_MIN + REDUCE_TIME;
        Debug.LogError("current Tick = " + nextRechargeStartTick + " Tick = " + FIVE_MIN);
		while (nextRechargeStartTick < Tick) {
			nextRechargeStartTick += (FIVE_MIN - REDUCE_TIME);
			snapshot_stamina++;
		}
		
		// Catch-up points are capped at the stored MaxStamina rather than the maxstamina argument,
		// so callers store the new maximum before calling here.
		if (snapshot_stamina > AccountDataStore.accountData.MaxStamina) {
			snapshot_stamina = AccountDataStore.accountData.MaxStamina;
			nextRechargeStartTick = 0;
		}
		
		AccountDataStore.accountData.Stamina = snapshot_stamina;
		
	}
	
	/// <summary>
	/// Adds at most one point per fixed step. It then moves the due tick one period on, or clears
	/// it at the cap, and marks the three stamina fields dirty so listeners refresh.
	/// </summary>
	void FixedUpdate() {
		
		if (nextRechargeStartTick != 0 && nextRechargeStartTick <= Tick) {
			
			AccountDataStore.accountData.Stamina++;
			
			if (AccountDataStore.accountData.Stamina >= AccountDataStore.accountData.MaxStamina) {
				AccountDataStore.accountData.Stamina = AccountDataStore.accountData.MaxStamina;
				nextRechargeStartTick = 0;
				
			} else {
				nextRechargeStartTick += (FIVE_MIN - REDUCE_TIME);
				
			}
			
			AccountDataStore.accountData.CallDirty(AccountDataField.DirtyType.Stamina);
            AccountDataStore.accountData.CallDirty(AccountDataField.DirtyType.StaminaProgress);
            AccountDataStore.accountData.CallDirty(AccountDataField.DirtyType.MaxStamina);
            
		}
		
	}
	
#endregion

    private int ping_ = 0;

	/// <summary>
	/// On resume with a session and a finished village, this blocks input, waits out any guest
	/// transfer, refreshes the server clock and account figures, settles ad rewards and then
	/// unblocks input. The plugin is always told about pause or resume unless one of the early
	/// exits below is taken.
	/// </summary>
	IEnumerator  OnApplicationPause( bool pause )
	{
		Debug.Log("NetworkHandler_OnApplicationPause( " + pause + " );");
		yield return 0;

        FontAssetLoader.instance.SelectLanguagePack(GlobalOptions.SelectedLanguage);
		
		// These early exits also skip the plugin calls at the end.
		if (instance == null) { yield break; }
		if (!instance.Connected) { yield break; }
        if (VillageInitializer.instance == null || !VillageInitializer.instance.Complete) { yield break; }
		
		
		if (!pause)
        {
			// The key must be passed back to UnBlockInput; both ways out of this block do so.
			int blockKey = InputDataManagerReal.instance.BlockInput();
			
			// During a guest transfer the hub connecting flag is cleared, and the refresh waits
			// for the transfer to finish.
			if (GalrarexHub.transferingFormGuest)
				DRATADEXHubAndroid.isHubConnecting = false;
				
			while (GalrarexHub.transferingFormGuest)
			{
				yield return 0;
			}
			
			// Asset unloading runs alongside the network calls and is awaited just before input is
			// unblocked.
			AsyncOperation unloadAssets = Resources.UnloadUnusedAssets();
			
			WWWForm param = new WWWForm();
			param.AddField("clinfo", 1);
			ServerReply reply = RequestInterface.Req_RefreshCurrentTick();
            while (reply.packetBundle == null)
            {
                yield return 0;
            }
			// A level-0 notice brings no clock, so the stores stay as they are.
			if (reply.errorReported)
			{
				InputDataManagerReal.instance.UnBlockInput(blockKey);
				yield break;
			}
			// The server time resets the clock offset before the stamina snapshot below is rebuilt
			// against it.
			Tick = reply.packetBundle.answer.val;
			Debug.LogWarning("Refreshed NetTick : " + instance.Tick + "  Ctick : " + reply.packetBundle.answer.val);
		
            // Account figures are synced only when the login saw an avatar. MaxStamina is stored
            // before SetStaminaSnapshot, because the snapshot caps against it.
            if (instance.AvatarCreated)
            {
    			AccountDataStore.accountData.Stamina = reply.packetBundle.clinfo.sc;
				AccountDataStore.accountData.MaxStamina = reply.packetBundle.clinfo.sm;
				AccountDataStore.accountData.Coin = reply.packetBundle.clinfo.gd;
				AccountDataStore.accountData.MaxAdded = reply.packetBundle.clinfo.sa;
				SetStaminaSnapshot(reply.packetBundle.clinfo.sc, reply.packetBundle.clinfo.sm, reply.packetBundle.clinfo.st, reply.packetBundle.clinfo.srt);
                AccountDataStore.accountData.Refresh();
                
                bool ADMoPubReward = GalrarexHub.DeviceADMoPubUserClicked();
                bool ADChartBoostReward = GalrarexHub.DeviceADChartBoostUserClicked();
                
                // The config string is split on commas. Entry 0 gates the first device click flag
                // and entry 1 the second, and each must equal "on" exactly.
                if (ADMoPubReward || ADChartBoostReward) {
    				reply = RequestInterface.Req_GetCommonConf(1);
                    while (reply.packetBundle == null)
                    {
                        yield return 0;
                    }
    				
    				string temp = reply.packetBundle.config.data;
    				string[] AdRewardSwitch = temp.Split(',');
    				
    				Debug.Log(temp);
    				if (ADMoPubReward && AdRewardSwitch[0] == "on") {
    					Debug.Log("AD Reward [MoPub]");
    					reply = RequestInterface.Req_AdReward(1,1,0);
    					while (reply.packetBundle == null) {
    	                    yield return 0;
    	                }
    				}
    				if (ADChartBoostReward && AdRewardSwitch[1] == "on") {
    					Debug.Log("AD Reward [ChartBoost]");
    					reply = RequestInterface.Req_AdReward(1,1,0);
    					while (reply.packetBundle == null) {
    	                    yield return 0;
    	                }
    				}
                }
            }
			
			while (!unloadAssets.isDone)
			{
				yield return 0;
			}
			
			InputDataManagerReal.instance.UnBlockInput(blockKey);
			
		}
		
		if( pause )
		{
			InAppUnityScript.inAppUnityPlugin.onActivityPaused();
		}
		else
		{
			InAppUnityScript.inAppUnityPlugin.onActivityResumed();
		}

    }

    /// <summary>
    /// Clears the session flags and ping, leaving mtsid, cid and the clock offset untouched, so a
    /// new login can be started.
    /// </summary>
    public void ReStartNetwork()
    {
        ping_ = 0;
        connected_ = false;
        connecting_ = false;
        avatarCreated_ = false;
    }
}

/// <summary>
/// A result holder that a request returns at once. Callers poll packetBundle until Request_ assigns
/// it, and the assignment itself applies the data to the shared stores.
/// </summary>
public class ServerReply {



	public string packetName;
	/// <summary>
	/// The differences between the reply's account figures and the stored ones as they stood before
	/// this reply was applied; they stay 0 when the reply has no clinfo.
	/// </summary>
	public int earnExp = 0;
	public int earnGold = 0;
	public int earnStar = 0;
	public int earnStamina = 0;

    public int id = 0;

	private PacketBundle packetBundle_;
    public bool errorReported;
	
	public ServerReply()
	{
		earnExp = 0;
		earnGold = 0;
		earnStar = 0;
		earnStamina = 0;
	}
    /// <summary>
    /// With fake set to true, the reply starts with an empty bundle, so a poller returns at once;
    /// the setter's side effects do not run.
    /// </summary>
    public ServerReply(bool fake)
    {
        if (fake)
        {
            packetBundle_ = new PacketBundle();
        }
		earnExp = 0;
		earnGold = 0;
		earnStar = 0;
		earnStamina = 0;
    }
	
	/// <summary>
	/// gets or sets the packetBundle_.(네트워크 응답을 담고 있는 객체의 핸들러)
	/// </summary>
	/// <value>The packet bundle.</value>
	public PacketBundle packetBundle {
		get { 
			return packetBundle_; 
		} 
		set { 
            // A refused or unreadable reply carries no tdinfo; the report's sender releases its entry.
            if ( packetName == "ReqTodoProgress.php" && value != null && value.tdinfo != null )
            {
				string tidStr = value.tdinfo.tid;
                Debug.LogWarning( "Reply  -- >  Req_TodoProgress   :   " + tidStr );
				TodoInvenItem item = RequestInterface.todoSeqCheckList[tidStr];
                RequestInterface.todoSeqCheckList.Remove(tidStr);
				item.CompleteReported = true;
            }
            if (packetName == "ReqFriAdd.php")
            {
                // Runs for ReqFriAdd even when value is null, because it comes before the null
                // check.
                TodoInventory.instance.CheckProgress(TodoCompleteType.FriendAdd);
            }
			
			// Stored before the null check, so assigning null clears any earlier bundle.
			packetBundle_ = value;

			if (value == null) 
				return;

			if (value.clinfo != null) {
				// Each difference is taken before the store is overwritten; for example, stored
				// Coin 100 and clinfo.gd 130 give earnGold 30.
				earnExp = value.clinfo.ex - AccountDataStore.accountData.Exp;
				earnGold = value.clinfo.gd - AccountDataStore.accountData.Coin;
				earnStamina = value.clinfo.sc - AccountDataStore.accountData.Stamina;
				earnStar = value.clinfo.cs - AccountDataStore.accountData.Star;
                            
				AccountDataStore.accountData.Exp = value.clinfo.ex;
				AccountDataStore.accountData.Stamina = value.clinfo.sc;
				AccountDataStore.accountData.MaxStamina = value.clinfo.sm;
				AccountDataStore.accountData.Coin = value.clinfo.gd;
				AccountDataStore.accountData.MaxAdded = value.clinfo.sa;
				AccountDataStore.accountData.Star = value.clinfo.cs;
				// Called after MaxStamina is stored, because SetStaminaSnapshot caps catch-up
				// points against the stored maximum.
				NetworkHandler.instance.SetStaminaSnapshot(value.clinfo.sc, value.clinfo.sm, value.clinfo.st, value.clinfo.srt);
				
			}
				
			// Avatar data reaches the store only when it belongs to the logged-in character's cid.
			if (value.avatar != null && value.avatar.ownercid == NetworkHandler.instance.CID) {
						
				Gender gender = (Gender) value.avatar.sex;
                
				AvatarDataStore.SelectAvatar(gender);
				AvatarDataStore.SetAvatar_name(gender, value.avatar.name);
				AvatarDataStore.SetAvatar_hair(gender, value.avatar.hair, value.avatar.hair_opt);
				AvatarDataStore.SetAvatar_face(gender, value.avatar.face, value.avatar.face_opt);
				AvatarDataStore.SetAvatar_body(gender, value.avatar.body);
				AvatarDataStore.SetAvatar_acc1(gender, value.avatar.acc1);
				AvatarDataStore.SetAvatar_acc2(gender, value.avatar.acc2);
				AvatarDataStore.SetAvatar_hat(gender, value.avatar.hat);

			}
		
			if (value.frvact != null) {
				AccountDataStore.accountData.RemainHelp = value.frvact.fact;
				AccountDataStore.accountData.RemainPowder = value.frvact.fpow;
			}

			// Applied after frvact, so when both are present, frvinfo's help and powder counts
			// win.
			if (value.frvinfo != null) {
				AccountDataStore.accountData.RemainHelp = value.frvinfo.fact;
				AccountDataStore.accountData.RemainPowder = value.frvinfo.fpow;
				AccountDataStore.accountData.RemainSocial = value.frvinfo.rapcnt;
				AccountDataStore.accountData.SocialExp = value.frvinfo.rapexp;
				AccountDataStore.accountData.RapAct = value.frvinfo.rapact;
			}


			if (value.nexttds != null && value.nexttds.todoids != null)
			{
				foreach (PacketBundle.tdinfo_ id in value.nexttds.todoids)
				{
					TodoInventory.instance.AddTodoInfo(id, id.todoid);
				}
			}
		}

	}

}
