using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreasureObjectManager : MonoBehaviour {
	private static TreasureObjectManager s_Instance = null;
	public static TreasureObjectManager instance
	{
		get { return s_Instance; }
	}
		
	/// <summary>
	/// Makes Initialize run only once, until OnDestory clears it.
	/// </summary>
	private bool initFlag = false;
	private bool created = false;
	public bool IsCreated { get { return created; } }
	
	public GameObject TreasureObj;
	private VilObject TreasureBox;
	
	public Vector3 TreasureObjPos 
	{ 
		get 
		{ 
			// Returns a far-away point when no object exists, so distance checks against it fail.
			return (TreasureObj != null)  ? TreasureObj.transform.position : new Vector3(10000, 0, 0); 
		} 
	}	
	
	//트레져 박스 생성 가능 레벨인지 여부 리턴
	public bool IsEnable
	{
		get 
		{
			// The box is enabled from level 6 upward.
			if(AccountDataStore.accountData.Level > 5)
				return true;
			else
				return false;
		}
	}
		
	public int noneObsArea;
	private List< Vector2 > possiblePos = new List< Vector2 >();
	private List< Vector2 > possiblePos_level1 = new List< Vector2 >();
	
	public int created_tick;
	private string treasure_osid;
	
	// Use this for initialization
	void Start () {
		Debug.Log("TreasureObjectManager Created");
		
		s_Instance = this;
	}
	
	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	
	public void Initialize () {
		if(initFlag == true) return;
			
		DatabaseHolder global = GlobalDataStore.instance.GetBalance();

		possiblePos_level1.Clear();
		// The radius of the cleared centre comes from column 22. The spawn interval comes from
		// column 28 multiplied by 3600, so for example 2 becomes 7200 ticks.
		noneObsArea = int.Parse(global.Column(22).Cell("Constant"));
		created_tick = int.Parse(global.Column(28).Cell("Constant")) * 3600;
		
		int limit = 13;
		// Scans the square from -13 to 13 and keeps cells farther than noneObsArea and no more
		// than 13 from the centre. For example, with noneObsArea 5, (3,4) at distance 5 is
		// dropped, (0,6) is kept, and (13,1) at about 13.04 is dropped.
		for(int i = -13; i <= 13; i++)
		{
			for(int j = -13; j <= 13; j++)
			{
				Vector2 pos = new Vector2(i, j);
				if(pos.magnitude <= noneObsArea) continue;
				if(pos.magnitude <= limit)
				{
					possiblePos_level1.Add(pos);
					continue;
				}
			}
		}
		
		initFlag = true;
		Debug.Log("TreasureObjectManager Connected");
	}
	
	//현재 트레져박스가 생성되어 있나 판단 후 생성
	public void MakeTreasureObject(int lastTick)
	{
		if(!GalrarexHub.IsMyVillage)
			return;

		if(VillageObjectManager.instance.IsMyVillage == false) return;
		
		if(IsEnable == false) return;
		
		
		// This uses integer division, so a spawn needs at least one full interval. With a
		// created_tick of 7200, an elapsed 7199 gives 0 and no spawn, while 7200 gives 1 and a
		// spawn.
		int tick = NetworkHandler.instance.Tick - lastTick;
		bool itIsTimeToMakeTreasureObject = ((int)(tick / created_tick) > 0) ? true : false;
		if(itIsTimeToMakeTreasureObject == true)
		{
			StartCoroutine("ReMakeTreasureObject_");
		}	
	}

	/// <summary>
	/// Spawns without the level or interval checks, and is used for the next piece after a find.
	/// </summary>
	public void MakeTreasureObject()
	{
		if(!GalrarexHub.IsMyVillage)
			return;

		if(VillageObjectManager.instance.IsMyVillage == false) 
			return;
		
		StartCoroutine("ReMakeTreasureObject_");		
	}
	
	//빌리지에 트레져 오브젝트 생성
	private IEnumerator ReMakeTreasureObject_()
	{
		//내 마을인지 체크
		if(!GalrarexHub.IsMyVillage)
			yield break;

		if(VillageObjectManager.instance.IsMyVillage == false) 
			yield break;
		
		// An existing box is destroyed first, so only one box exists at a time.
		if(created == true) UnityEngine.Object.DestroyObject(TreasureObj);
		
		Vector2 realPos = new Vector2(0, 0);
		possiblePos.Clear();
		possiblePos.InsertRange(0, possiblePos_level1);
		// Draws cells at random without replacement until the scene accepts one. If none is
		// accepted, realPos stays at (0,0).
		while(possiblePos.Count > 0)
		{
			int r = Random.Range(0, possiblePos.Count);
			Vector2 createPos = possiblePos[r];
			possiblePos.RemoveAt(r);
			bool available = VillageSceneHandler.instance.AutoTreasureCheckPosition((int)createPos.x, (int)createPos.y, 0);
			if(available == true)
			{
				realPos = DragConstants.Grid2Real(createPos.x, createPos.y);
				break;
			}	
		}

		// The chosen cell goes through real coordinates and back to grid coordinates for the
		// request.
		Vector2 gridPos = DragConstants.Real2Grid(realPos.x, realPos.y);		
		ServerReply reply = RequestInterface.Req_TreasureCreate(18006,  (int)gridPos.x, (int)gridPos.y, 0);
		while(reply.packetBundle == null)
			yield return 0;	
		
		
		// Success requires both obslist and obs, and only the first returned object is used.
		if(reply.packetBundle.obslist != null && reply.packetBundle.obslist.obs != null)
		{
			GeneralItem item = MarketDataInterface.GetGeneralItem(18006);
			if(item != null)
			{
				VilObject vo = new VilObject();
				vo.obj_stat = new PacketBundle.obj_stat_();
				vo.obj_stat.iid = reply.packetBundle.obslist.obs[0].iid;
				vo.obj_stat.rhv = reply.packetBundle.obslist.obs[0].rcnt;
				vo.obj_stat.objid = reply.packetBundle.obslist.obs[0].osid;
				vo.obj_stat.x = reply.packetBundle.obslist.obs[0].x;
				vo.obj_stat.z = reply.packetBundle.obslist.obs[0].z;
				vo.obj_stat.r = reply.packetBundle.obslist.obs[0].r;
				vo.header = reply.packetBundle.seed;
				
				PlaceableObject po = VillageSceneHandler.instance.InsertPlaceableObject(vo.obj_stat);
				// If this returns null, the coroutine ends without changing created.
				if(po == null) { 
					Debug.LogError("po = null");
					yield break; 
				}
				po.OnLoad(vo, item);
				po.RefreshState();
				
				// Stored so FoundTreasureBox_ can send its object id and iid.
				TreasureBox = vo;
			}
		}
		else
		{
			created = false;
			yield break;
		}
		
		created = true;
		yield break;
	}

	//혼자하는 게임이라 서버에서 불러오지 않고 로컬에서 트레져 오브젝트 생성/초기화
	public void MakeTreasureObject(VilObject vo, GameObject go)
	{
		if(VillageObjectManager.instance.IsMyVillage == false) 
			return;
		
		if(IsEnable == false) return;
		
		TreasureBox = vo;
		TreasureObj = go;
		created = true;
	}
	
	
	public void FoundTreasureBox()
	{
		created = false;
		UnityEngine.Object.DestroyObject(TreasureObj);
		StartCoroutine("FoundTreasureBox_");
	}
	
	public void ItsShowTime()
	{
		if(!IsCreated) return;
		
		EventBroadCaster.instance.RefMainUI.ClearAllEzPanels();
		BackgroundShadowManager.instance.ClearAll();
		
		ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_MootaShow");
		confirm.SetHideNoBtn(true);
		confirm.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(141));
	}

	//보물 상자 열기
	private IEnumerator FoundTreasureBox_()
	{		
		int nextitemiid = 0;
		
		//Blocking UI
		int key = InputDataManagerReal.instance.BlockInput();
		
		//보상 받기
		ServerReply reply = RequestInterface.Req_TreasureFound(TreasureBox.obj_stat.objid, TreasureBox.obj_stat.iid);
		while(reply.packetBundle == null)
			yield return 0;
		
		
		// Only the first reward item is granted.
		int reward = reply.packetBundle.rewards.items[0];
		GeneralItem item = MarketDataInterface.GetGeneralItem(reward);

		Debug.LogError("Reward item = " + item.name + " iid = " + item.iid + " " + reward);
		
		//보상 아이템 삽입
		InvenInterface.InsertItem(reward);

		//트레져 헌트 자동 진행
		TodoInventory.instance.CheckProgress(TodoCompleteType.FindTreasure, item);
		
		List<TodoInvenItem> items = TodoInventory.instance.DoingList;
		TodoInvenItem todoitem = null;
		foreach(TodoInvenItem titem in items)
		{
			if(titem.todoid == 608)
			{
				todoitem = titem;
			}
		}
		
		EventBroadCaster.instance.RefMainUI.ClearAllEzPanels();
		BackgroundShadowManager.instance.ClearAll();
		
		if(todoitem != null)
		{
			if(!todoitem.IsCheckTypeCompleted(1))
			{
				nextitemiid = 10006;
				MakeTreasureObject(); //다음 조각     
			}
			else if(!todoitem.IsCheckTypeCompleted(2))
			{
				nextitemiid = 10007;
				MakeTreasureObject(); //다음 조각
			}
			
			string msg = LanguagePack.Lang.MsgString(143);
			msg = msg.Replace("[Treasure Note Name]", item.name);
			
			ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_MootaShow");
			confirm.SetHideNoBtn(true);
			confirm.SetMsg(LanguagePack.Lang.MsgString(49), msg);
		}
		else
		{
			string msg = LanguagePack.Lang.MsgString(140);
			msg = msg.Replace("[Treasure Note Name]", item.name);
			
			ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_MootaShow");
			confirm.SetItem(item);
			// The yes handler reads btn.data as a GeneralItem and opens the treasure-hunt page for
			// its iid.
			confirm.SetDelegate_yes(GoTreasureHuntPage);
			confirm.SetMsg(LanguagePack.Lang.MsgString(49), msg);			
		}
			
		InputDataManagerReal.instance.UnBlockInput(key);
		yield break;
	}
	
	void GoTreasureHuntPage(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		GeneralItem item = (GeneralItem)btn.data;

		EventBroadCaster.instance.RefMainUI.OnClick_TreasureHunt(item.iid);
	}
	
	//객체 제거
	public void OnDestory()
	{
		// Clears the references and flags, so the next Initialize rebuilds the candidate cells.
		TreasureBox = null;
		TreasureObj = null;
		initFlag = false;
		created = false;		
	}
}
