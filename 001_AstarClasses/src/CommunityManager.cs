/*
 * Keeps the player's social data: friend and follow accounts from the server, search results, and
 * external friend lists from a hub service and from Facebook. Connect starts Connect_, which
 * requests account info, friend titles and follow titles in turn, indexes every account by cid,
 * gathers external IDs into uids, then asks the hub for profiles in batches of 20 and builds the
 * hub friend map. Each request is awaited by polling its ServerReply.packetBundle once per frame.
 * The search coroutines fill a shared search_result, skipping known cids and the player's own cid,
 * and AddFriend and DelFriend keep the local lists in step with the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CommunityManager : MonoBehaviour
{
    private static CommunityManager s_Instance = null;
    public static CommunityManager instance
    {
        get {
            return CommunityManager.s_Instance;
        }
    }

    /// <summary>
    /// One account row from the server; a single instance is shared by account_title_list, the
    /// friend or follow list and account_titles_map, so a change made through the map shows in
    /// every list.
    /// </summary>
    public class account_title
    {
        public int cid;            ////! 캐릭터 아이디
        public string account;    ////! 닉네임
        public int level;        ////! 레벨
        public int on;            ////! 온라인 여부
        /// <summary>
        /// bd and rapexp are the ZSort keys once the login rule does not apply.
        /// </summary>
        public int bd;            ////! 랩 가능 해덩
        public int rapexp;        ////! 랩
        /// <summary>
        /// AddFriend treats 1 as a follow-only account and sets it to 0 when the account becomes a
        /// friend.
        /// </summary>
        public int follow;        ////! 팔로우 체크
        public int req;            ////! 요청사항
        public string extid;    ////! Friends Network External ID
        public string photoURL;
        /// <summary>
        /// Compared with NetworkHandler.instance.Tick in ZSort; a value of 0 skips the recency
        /// rule.
        /// </summary>
        public int lastlogin;    ////! 마지막 접속ㅇㅣ 기간
        /// <summary>
        /// photoURL is not among the parameters and stays null here.
        /// </summary>
        public account_title(int _cid, string _account, int lv, int on , int bd , int flw, string _extid, int _rapexp, int _req, int _lastlogin)
        {
            this.cid = _cid;
            this.account = _account;
            this.level = lv;
            this.on = on;
            this.bd = bd;
            this.rapexp = _rapexp;
            this.follow = flw;
            this.req = _req;
            this.extid = _extid;
            this.lastlogin = _lastlogin;
        }
    }

    public class account_info {
        public bool    isDone;        ////! 끝났어?
        public int        lev;        ////! 레벨
        public int        exp;        ////! 경험치
        public int        coin;        ////! 코인양

        public account_info(int _lev, int _exp, int _coin, bool _isDone)
        {
            this.lev = _lev;
            this.exp = _exp;
            this.coin = _coin;
            this.isDone = _isDone;
        }
    }

    public int[] iUserFriendExtId;
    /// <summary>
    /// Comma-separated hub friend IDs built by GetHubFriendData, duplicates included.
    /// </summary>
    public string sUserFriendExtId;
    public string[] sArrayUserFriendPhotoURL;

    public string[] sArrayFacebookUserFriendUserId;
    public string[] sArrayFacebookUserFriendUserPhotoURL;
    public bool bSuccessFacebookFri_List = false;

    /// <summary>
    /// Distinct numeric external IDs of friends and follows, excluding "0"; Connect_ fills it and
    /// sends it to the hub in batches.
    /// </summary>
    public List<long>    uids;

    /// <summary>
    /// connecting_ is true only while Connect_ runs; connected_ turns true once the follow list is
    /// stored, before the hub lookup finishes.
    /// </summary>
    private bool connected_    = false;    ////! 컨텍 걸었어?
    private bool connecting_ = false;    ////! 컨텍중이야?
    private List<account_title>        account_title_list;        ////! 커뮤니티에서 사용할 고정데이터. 
    private List<account_title>        account_title_friendlist;    ////! 커뮤니티에서 사용할 고정데이터. 
    private List<account_title>        account_title_followlist; //! 커뮤니티에서 사용할 고정데이터. 
    /// <summary>
    /// Keyed by cid across friends and follows; Connect_ fills it with Dictionary.Add, which throws
    /// on a repeated cid, so each cid must arrive only once.
    /// </summary>
    private Dictionary<int, account_title>    account_titles_map;        ////! 고정데이터 임시 Map

    private Dictionary<int, account_info>    account_infos_map;        ////! 커뮤니티에서 사용할 오픈 데이터.
    public Dictionary<string, string>    account_hubfriends_map;        ////! 허브 친구 (ID, 사진 URL)
    public Dictionary<string, string>    account_facebookfriends_map; //! 페이스북 친구 (ID, 사진 URL)

    public Dictionary<int, Texture2D>    Texture_hubfriends_Map; //! UID값을 가지고 있는 HUB friends 에서 [CID를 key값]으로 변환해서 관리. 하나당 평균 50~60k 차지(50x50),
    public Dictionary<int, Texture2D>    Texture_facebookfriends_Map; //! facebook friends 에서 [CID를 key값]으로 변환해서 관리. 하나당 평균 50~60k 차지(50x50),

    public string sFacebookUserId = string.Empty;
    public string sFacebookUserFriendUserId = string.Empty;

    /// <summary>
    /// Shared by all four search coroutines; each clears it when it starts and appends to it once
    /// its own reply arrives.
    /// </summary>
    private List<account_title>        search_result;

    public bool Connected {
        get {
            return this.connected_;
        }
    }

    /// <summary>
    /// False from the end of the server part of Connect_ until the hub batches and GetHubFriendData
    /// have finished.
    /// </summary>
    private bool searched_ = false;
    public bool Searched {
        get {
            return this.searched_;
        }
    }

    /// <summary>
    /// The list properties return ToArray copies: adding to or removing from an array leaves the
    /// lists intact, but the elements are the shared account_title objects.
    /// </summary>
    public account_title[] AccountTitleList {
        get {
            return this.account_title_list.ToArray();
        }
    }

    public account_title[] AccountTitlefriendList {
        get {
            return this.account_title_friendlist.ToArray();
        }
    }

    public account_title[] AccountTitlefollowList {
        get {
            return this.account_title_followlist.ToArray();
        }
    }

    public account_title[] SearchResult {
        get {
            return this.search_result.ToArray();
        }
    }

    /// <summary>
    /// True while SearchFriends waits for its reply; the other searches leave it unchanged.
    /// </summary>
    private bool waitBlock_ = false;
    public bool WaitBlocked {
        get  {
            return this.waitBlock_;
        }
    }



    /// <summary>
    /// instance stays null until this runs, so other objects must not reach it from their own
    /// Awake.
    /// </summary>
    void Start()
    {
        Debug.Log("CommunityManager Created");
        this.connected_    = false;
        this.connecting_ = false;

        this.account_title_list                = new List<account_title>();
        this.account_title_friendlist        = new List<account_title>();
        this.account_title_followlist        = new List<account_title>();
        this.account_titles_map                = new Dictionary<int, account_title>();
        this.account_infos_map                = new Dictionary<int, account_info>();
        this.account_hubfriends_map            = new Dictionary<string, string>();
        this.account_facebookfriends_map    = new Dictionary<string, string>();
        this.Texture_hubfriends_Map            = new Dictionary<int, Texture2D>();
        this.Texture_facebookfriends_Map    = new Dictionary<int, Texture2D>();

        this.search_result = new List<account_title>();


        // Passing the component keeps its whole GameObject across scene loads, so these caches
        // survive scene changes.
        GameObject.DontDestroyOnLoad(this);

        this.Texture_hubfriends_Map.Clear();
        this.Texture_facebookfriends_Map.Clear();

        this.uids = new List<long>();

        s_Instance = this;
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    /// <summary>
    /// Comparer for friend sorting.
    /// </summary>
    private int ZSort(account_title A, account_title B)
    {
        // List.Sort reads only the sign, so 2 and 1 rank alike. First rule: when neither account
        // has the fixed name, both lastlogin values are nonzero and either is at least 604800
        // (7*24*60*60) Tick units old, the more recent login comes first. Example: Tick 1,000,000,
        // A at 300,000 and B at 900,000; A is at or below 395,200 and A < B, so the result is 2
        // and B sorts first.
        if (A.account != "Ahri" && B.account != "Ahri") {
            if (A.lastlogin != 0 && B.lastlogin != 0) {
                if (A.lastlogin <= NetworkHandler.instance.Tick  - 1 * 7 * 24 * 60 * 60 || B.lastlogin <= NetworkHandler.instance.Tick  - 1 * 7 * 24 * 60 * 60) {
                    if (A.lastlogin > B.lastlogin) {
                        return -2;
                    }
                    return (A.lastlogin < B.lastlogin) ? 2 : 0;
                }
            }
        }

        // Otherwise, when both bd are 1 or both are 0, higher rapexp comes first; if bd differs,
        // the larger bd comes first. Equal keys return 0, and List.Sort is not stable, so such
        // pairs may swap.
        if (A.bd == 1 && B.bd == 1) {
            if (A.rapexp < B.rapexp) {
                return 1;
            }
            if (A.rapexp > B.rapexp) {
                return -1;
            }
        }
        else if (A.bd == 0 && B.bd == 0) {
            if (A.rapexp < B.rapexp) {
                return 1;
            }
            if (A.rapexp > B.rapexp) {
                return -1;
            }
        } else if (A.bd > B.bd) {

            return -2;
        } else if (A.bd < B.bd) {
            return 2;
        }

        return 0;
    }

    /// <summary>
    /// Needs NetworkHandler to be connected. With reconnect it proceeds only from a finished
    /// connection: it resets the flags and clears the lists, the cid map, the search results and
    /// uids, but not the hub or Facebook maps or the textures, then falls through to start Connect_
    /// again.
    /// </summary>
    public void Connect(bool reconnect)
    {
        if (!NetworkHandler.instance.Connected) {
            Debug.LogError("Can not Connect CommunityManager, NetworkHandler is not connected");
            return;
        }

        if (reconnect) {
            Debug.Log("Try Reconnect CommunityManager");

            if (!this.connected_) {
                Debug.LogWarning("CommunityManager Not connected. can not reconnect!");
                return;
            }

            if (this.connecting_) {
                Debug.LogWarning("CommunityManager Is connecting. can not reconnect!");
                return;
            }

            this.connected_         = false;
            this.connecting_     = false;

            this.account_title_list.Clear();
            this.account_title_friendlist.Clear();
            this.account_title_followlist.Clear();
            this.account_titles_map.Clear();
            this.account_infos_map.Clear();
            this.search_result.Clear();
            this.uids.Clear();
        }
        // Without reconnect, a finished or running connection is left alone, so repeated calls
        // start at most one Connect_.
        if (this.connected_) {
            return;
        }

        if (this.connecting_) {
            return;
        }

        this.StartCoroutine_Auto(this.Connect_());
    }

    public System.Collections.IEnumerator Connect_()
    {
        this.connecting_ = true;

        ServerReply reply;

        //////////////////// 리퀘 서버에게 내정보 알려 달라고 해요
        reply = RequestInterface.Req_MyAccountInfo2();
        // Waits one frame at a time until packetBundle is set; connecting_ stays true for as long
        // as this waits.
        while (reply.packetBundle == null) {
            yield return 0;
        }

        PacketBundle pbundle = reply.packetBundle;

        //////////////////// 받아온 자료 저장
        AccountDataStore.accountData.Name = pbundle.account_info.avatarName;
        AccountDataStore.accountData.Star = pbundle.account_info.star;
        AccountDataStore.accountData.Neighbors = pbundle.account_info.neighbors;
        
        reply.packetBundle = null;

        //////////////////// 사용자 정보를 받아 옴
        reply = RequestInterface.Req_FriTitles();
        while (reply.packetBundle == null) {
            yield return 0;
        }
        pbundle = reply.packetBundle;

        if (pbundle.account_titles != null) {
            // Each friend goes into the full list, the friend list and the cid map as one shared
            // object.
            foreach (PacketBundle.account_title_ title in pbundle.account_titles.accounts) {
                account_title atitle = new account_title(title.cid, title.acc, title.lv, title.on, title.bd, title.follow, title.extid, title.rapexp, title.req, title.lastlogin);
                this.account_title_list.Add(atitle);
                this.account_title_friendlist.Add(atitle);
                this.account_titles_map.Add(title.cid, atitle);
                // "0" marks an account with no external ID; any other value must parse as Int64,
                // and each ID enters uids only once.
                if (!atitle.extid.Equals("0") && !this.uids.Contains(System.Int64.Parse(atitle.extid))) {
                    this.uids.Add((long)(System.Int64.Parse(atitle.extid)));
                }
            }
        }
        reply.packetBundle = null;

        //////////////////// 사용자 정보를 받아 옴 - 팔로우
        reply = RequestInterface.Req_FriFollow();
        while (reply.packetBundle == null) {
            yield return 0;
        }
        pbundle = reply.packetBundle;

        if (pbundle.account_titles != null) {
            foreach (PacketBundle.account_title_ title in pbundle.account_titles.accounts) {
                account_title atitle = new account_title(title.cid, title.acc, title.lv, title.on, title.bd, title.follow, title.extid, title.rapexp, title.req, title.lastlogin);
                // Follows go into the full list and the follow list, never into the friend list.
                this.account_title_list.Add(atitle);
                this.account_title_followlist.Add(atitle);
                this.account_titles_map.Add(title.cid, atitle);
                Debug.Log(atitle.account + "  " + atitle.cid);
                if (!atitle.extid.Equals("0") && !this.uids.Contains(System.Int64.Parse(atitle.extid))) {
                    this.uids.Add((long)(System.Int64.Parse(atitle.extid)));
                }
            }
        }

		AccountDataStore.accountData.Refresh();
        this.connecting_ = false;
        // Set before the hub lookup, so Connected can be true while Searched is still false.
        this.connected_ = true;

        UnityEngine.Debug.Log("AndroidHubCallback_jarrFriends.uids.Count : " + this.uids.Count);

        this.searched_ = false;

        if (this.uids.Count > 0) {
            // Runs Count/20 + 1 batches: with 45 uids, batches 0 and 1 take 20 each and batch 2
            // takes 45 % 20 = 5; an empty last batch sends no profile request.
            for (int i = 0; i < this.uids.Count / 20 + 1 ; i++) {
                List<long> tempUids = null;
                if (i < this.uids.Count / 20) {
                    tempUids = this.uids.GetRange(20 * i, 20);
                } else {
                    tempUids = this.uids.GetRange(20 * i, this.uids.Count % 20);
                }
                for (int j = 0; j < tempUids.Count; j++) {
                    UnityEngine.Debug.Log("AndroidHubCallback_jarrFriends.tempUids[" + j + "] : " + tempUids[j]);
                }

                if (tempUids.Count > 0) {
                    DRATADEXHubAndroid.GetUserBasicProfiles(null, null, tempUids.ToArray());
                }

                // Each batch waits until the hub callback handler reports true before the next
                // batch is requested.
                while (!GalrarexHub.HubSearchedFriendListCallbackHandler()) {
                    yield return 0;
                }
            }


                // Reached only when uids is non-empty, so with no external IDs the hub map keeps
                // its previous contents.
                GetHubFriendData();


        }
        searched_ = true;

        UnityEngine.Debug.Log("CommunityManager Connected");
    }

    /// <summary>
    /// Returns the ServerReply at once so the caller can poll it; the local lists change only in
    /// AddFriend_ after the reply arrives.
    /// </summary>
    public ServerReply AddFriend(int cid, bool IsFriend)
    {
        ServerReply arp = RequestInterface.Req_FriAdd(cid);
        this.StartCoroutine(this.AddFriend_(arp, cid, IsFriend));

        return arp;
    }

    private System.Collections.IEnumerator AddFriend_(ServerReply reply, int cid, bool IsFriend)
    {
        while (reply.packetBundle == null) {
            yield return 0;
        }

        // IsFriend only decides whether the neighbour count rises.
        if (IsFriend) {
            AccountDataStore.accountData.Neighbors++;
        }

        account_title acc = null;
        foreach (account_title a in this.search_result) {
            if (a.cid == cid) {
                acc = a;
                break;
            }
        }
        // A followed account becomes a friend: it moves from the follow list to the friend list
        // and follow drops to 0; because it stays in the map, the next branch skips it.
        if (this.account_titles_map.ContainsKey(cid) && this.account_titles_map[cid].follow == 1) {
            this.account_title_followlist.Remove(this.account_titles_map[cid]);
            this.account_title_friendlist.Add(this.account_titles_map[cid]);
            this.account_titles_map[cid].follow = 0;
        }
        // A new account is added only if it is still in search_result; if a search started
        // meanwhile has cleared that list, nothing is added locally.
        if (acc != null && !this.account_titles_map.ContainsKey(cid)) {
            this.account_title_list.Add(acc);
            this.account_title_friendlist.Add(acc);
            this.account_titles_map.Add(cid, acc);
        }
    }

    /// <summary>
    /// Removes the account locally before the request is sent, so the lists change whatever the
    /// server answers; the follow list is not touched.
    /// </summary>
    public ServerReply DelFriend(int cid)
    {
        foreach (account_title a in this.account_title_list) {
            if (a.cid == cid) {
                // The break is required: removing from a List inside its own foreach makes the
                // next iteration throw InvalidOperationException.
                this.account_title_list.Remove(a);
                break;
            }
        }

        foreach (account_title a in this.account_title_friendlist) {
            if (a.cid == cid) {
                this.account_title_friendlist.Remove(a);
                break;
            }
        }
        this.account_titles_map.Remove(cid);

        ServerReply a1 = RequestInterface.Req_FriDelete(cid);
        // Started by method name, so renaming DelFriend_ breaks this without a compile error; the
        // reply is passed as the coroutine's one argument.
        base.StartCoroutine("DelFriend_", a1);

        return a1;
    }

    private System.Collections.IEnumerator DelFriend_(ServerReply reply)
    {
        while (reply.packetBundle == null) {
        yield return 0;
        }

        // The count drops once any reply arrives, whatever it contains.
        AccountDataStore.accountData.Neighbors--;
    }

    /// <summary>
    /// Reads the hub friend count, then calls the ID getter and then the photo getter once per
    /// index.
    /// </summary>
    public void GetHubFriendData()
    {
        int iGetCount = 0;
        account_hubfriends_map.Clear();
        iGetCount = GalrarexHub.HubGetUserFriendNumbers();
        for (int i = 0; i < iGetCount; i++) {
            int iUnique = 0;
            string sPhotoURL = string.Empty;
            iUnique = GalrarexHub.HubGetUserFriendUniqueUserID();
            sPhotoURL = GalrarexHub.HubGetUserFriendPhoto();
            // The first ID replaces sUserFriendExtId and later ones are appended after a comma:
            // IDs 5, 7, 5 give "5,7,5" while the map keeps two entries. With a count of 0 the
            // string keeps its old value.
            if (i == 0) {
                sUserFriendExtId = string.Empty + iUnique;
            } else {
                sUserFriendExtId += "," + iUnique;
            }
            if (account_hubfriends_map.ContainsKey(string.Empty + iUnique)) {
                continue;
            }
            account_hubfriends_map.Add(string.Empty + iUnique, sPhotoURL);
        }
    }

    public void SendFacebookUserExtId(string extid)
    {
        RequestInterface.Req_MyExternalID(1, extid);
        Debug.Log("[Unity] Send Facebook User ExtID : " + extid);
    }

    public ServerReply SearchRecommandFriends(int key)
    {
        ServerReply arp = RequestInterface.Req_FriRecommend(key);
        base.StartCoroutine("SearchRecommandFriends_", arp);

        return arp;
    }

    private System.Collections.IEnumerator SearchRecommandFriends_(ServerReply reply)
    {
        // Cleared before waiting, so readers see an empty result while the request is pending.
        this.search_result.Clear();
        while (reply.packetBundle == null) {
            yield return 0;
        }
        PacketBundle pbundle = reply.packetBundle;

        if (pbundle.account_titles != null) {
            foreach (PacketBundle.account_title_ title in pbundle.account_titles.accounts) {
                // Accounts already known as friends or follows, and the player's own cid, are left
                // out of the results.
                if (this.account_titles_map.ContainsKey(title.cid)) {
                    continue;
                }
                if (title.cid == NetworkHandler.instance.CID) {
                    continue;
                }
                Debug.Log("Searched fr : " + title.acc + " " + title.cid);
                account_title atitle = new account_title(title.cid, title.acc, title.lv, title.on, title.bd, title.follow, title.extid, title.rapexp, title.req, title.lastlogin);
                Debug.Log(" Server Recieve " + atitle.account + "  Lv : " + atitle.level);
                this.search_result.Add(atitle);
            }
        }
    }

    public ServerReply SearchFriends(string key)
    {
        ServerReply arp = RequestInterface.Req_FriSearch(key);
        // WaitBlocked stays true until SearchingFriends_ has stored the results.
        this.waitBlock_ = true;
        base.StartCoroutine("SearchingFriends_", arp);

        return arp;
    }

    private System.Collections.IEnumerator SearchingFriends_(ServerReply reply)
    {
        this.search_result.Clear();
        while (reply.packetBundle == null) {
            yield return 0;
        }
        PacketBundle pbundle = reply.packetBundle;

        if (pbundle.account_titles != null) {
            foreach (PacketBundle.account_title_ title in pbundle.account_titles.accounts) {
                if (this.account_titles_map.ContainsKey(title.cid)) {
                    continue;
                }
                if (title.cid == NetworkHandler.instance.CID) {
                    continue;
                }
                Debug.Log("Searched fr : " + title.acc + " " + title.cid);
                account_title atitle = new account_title(title.cid, title.acc, title.lv, title.on, title.bd, title.follow, title.extid, title.rapexp, title.req, title.lastlogin);
                Debug.Log(" Server Recieve " + atitle.account + "  Lv : " + atitle.level);
                this.search_result.Add(atitle);
            }
        }
        this.waitBlock_ = false;
    }

    /// <summary>
    /// The Facebook and hub searches send the same Req_FriExtList request; they differ only in
    /// which coroutine reads the reply, and neither sets WaitBlocked.
    /// </summary>
    public ServerReply SearchFriends_Facebook(int type, string extid)
    {
        ServerReply arp = RequestInterface.Req_FriExtList(type, extid);
        base.StartCoroutine("SearchingFriends_Facebook_", arp);

        return arp;
    }

    private System.Collections.IEnumerator SearchingFriends_Facebook_(ServerReply reply)
    {
        this.search_result.Clear();
        while (reply.packetBundle == null) {
            yield return 0;
        }
        PacketBundle pbundle = reply.packetBundle;

        if (pbundle.account_titles != null) {
            foreach (PacketBundle.account_title_ title in pbundle.account_titles.accounts) {
                if (this.account_titles_map.ContainsKey(title.cid)) {
                    continue;
                }
                if (title.cid == NetworkHandler.instance.CID) {
                    continue;
                }
                Debug.Log("Searched fr : " + title.acc + " " + title.cid);
                account_title atitle = new account_title(title.cid, title.acc, title.lv, title.on, title.bd, title.follow, title.extid, title.rapexp, title.req, title.lastlogin);
                this.search_result.Add(atitle);
            }
        }
    }

    public ServerReply SearchFriends_Hub(int type, string extid)
    {
        ServerReply arp = RequestInterface.Req_FriExtList(type, extid);
        base.StartCoroutine("SearchingFriends_Hub_", arp);

        return arp;
    }

    private System.Collections.IEnumerator SearchingFriends_Hub_(ServerReply reply)
    {
        this.search_result.Clear();
        while (reply.packetBundle == null) {
            yield return 0;
        }
        PacketBundle pbundle = reply.packetBundle;

        if (pbundle.account_titles != null) {
            foreach (PacketBundle.account_title_ title in pbundle.account_titles.accounts) {
                if (this.account_titles_map.ContainsKey(title.cid)) {
                    continue;
                }
                if (title.cid == NetworkHandler.instance.CID) {
                    continue;
                }
                Debug.Log("Searched fr : " + title.acc + " " + title.cid);
                account_title atitle = new account_title(title.cid, title.acc, title.lv, title.on, title.bd, title.follow, title.extid, title.rapexp, title.req, title.lastlogin);
                this.search_result.Add(atitle);
            }
        }
    }

    public void GetFacebookFriend_list()
    {
        this.StartCoroutine_Auto(this.GetFacebookFriend_list_());
    }

    private System.Collections.IEnumerator GetFacebookFriend_list_()
    {
        // Polls the Facebook callback once per frame and always yields at least once, even if it
        // is ready at the first check.
        bool bTempSuccessGetFlag = false;
        // Stays false until the whole Facebook friend map has been rebuilt.
        this.bSuccessFacebookFri_List = false;
        while (!bTempSuccessGetFlag) {
            bTempSuccessGetFlag = SnsManager.SnsFacebookWaitingCallback();
            yield return 0;
        }
        this.sFacebookUserId = string.Empty + SnsManager.SnsFacebookUserId();
        Debug.Log("[Unity] Already Connected, Next Send Facebook User ID! : " + this.sFacebookUserId);
        this.account_facebookfriends_map.Clear();
        // The player's Facebook ID is sent to the server before the friend list is read.
        this.SendFacebookUserExtId(this.sFacebookUserId);

        int iTempCount = 0;
        iTempCount = SnsManager.SnsFacebookGetUserFriendNumbers();
        for (int i = 0; i < iTempCount; i++) {
            string sFacebookUserFriendUniqueUserID = string.Empty + SnsManager.SnsFacebookGetUserFriendUserId();
            // Builds the comma-separated ID string as GetHubFriendData does; here the map uses
            // Add, so a repeated friend ID throws and the success flag stays false.
            if (i == 0) {
                this.sFacebookUserFriendUserId = sFacebookUserFriendUniqueUserID;
            } else {
                this.sFacebookUserFriendUserId += "," + sFacebookUserFriendUniqueUserID;
            }
            this.account_facebookfriends_map.Add(sFacebookUserFriendUniqueUserID, SnsManager.SnsFacebookGetUserFriendPhotoURL());
        }
        this.bSuccessFacebookFri_List = true;
    }

    /// <summary>
    /// Returns null for an unknown cid instead of throwing.
    /// </summary>
    public account_title RefAccountTitle(int cid)
    {
        if (!this.account_titles_map.ContainsKey(cid)) {
            return null;
        }
        return this.account_titles_map[cid];
    }

    /// <summary>
    /// Both setters ignore unknown cids; the values they change are ZSort keys, so the friend list
    /// order reflects them only after RefreshSort runs.
    /// </summary>
    public void SetAccountSocialLevel(int cid, int exp)
    {
        if (!account_titles_map.ContainsKey(cid))
            return;
        account_titles_map[cid].rapexp = exp;
    }

    public void SetAccountRemainHelp(int cid, bool IsPossible)
    {
        if (!account_titles_map.ContainsKey(cid))
            return;
        account_titles_map[cid].bd = (IsPossible) ? 1 : 0;
    }

    public void RefreshSort()
    {
        // Sorts only the friend list in place; the full list and the follow list keep their order.
        account_title_friendlist.Sort(ZSort);
    }
}
