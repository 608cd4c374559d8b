/*
 * Runs a two-step clothing-set screen. EzLoaderOpen stores the loader, blocks input and fills a
 * scroll list from pooled containers with the sets that match the selected avatar's gender, then
 * unblocks input. Clicking a list entry makes it the current item_ and rebuilds the preview avatar
 * from its four component items. Next_Step and Previous_Step switch between the set panel and the
 * mix panel and record the change in step, which the Escape handling in OnGUI reads to either go
 * back or close. ChangeAvatarParts applies the previewed look to the main avatar through a server
 * request and then closes through OnClick_Close, which clears the lists and closes the loader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicClothUICallbacks : MonoBehaviour
{
	public GameObject handler;
	private EzPageLoader ezPageLoader;

	public CoverflowItem coveritem;
	public ClothTabPreviewAvatar previewAvatar;
	private GameObject coverobject;

	public UIPanelManager panelmanager;
	public UIPanel Mix_panel;
	public UIPanel Set_panel;

	public UIButton freecoin;
	public UIButton backBtn;

	public UIScrollList magicClothsScroll;

	/// <summary>
	/// The currently selected set. Initialize sets it only while it is still null, Base_Clicked
	/// replaces it, and the preview, Next_Step and ChangeAvatarParts_ read it.
	/// </summary>
	private MagicClothItem item_;

	private ContainerPool MagicClothConPool;
	/// <summary>
	/// Maps each listed item's iid to its list container; Dictionary.Add throws if two listed items
	/// share an iid.
	/// </summary>
	private Dictionary<int, UIListItemContainer> containerMap;

	public ClothTabPreviewAvatar avatarObject;
	public MagicClothMixController MixController;

	private bool keyUp;

	/// <summary>
	/// 0 while the set panel is shown, 1 after Next_Step brings in the mix panel.
	/// </summary>
	private int step;

	void Awake()
	{
		containerMap = new Dictionary<int, UIListItemContainer>();
	}

	public void EzLoaderOpen(EzPageLoader loader)
	{
		ezPageLoader = loader;
		handler = loader.handler;

		MagicClothItem mcItem = loader.MCitem;

		MagicClothConPool = ScrollContainerPools.instance.GetPool("MagicClothConPool");

		// Initialize releases this key once the list is built, so the two calls must stay paired.
		int key = InputDataManagerReal.instance.BlockInput();
		BackgroundShadowManager.instance.ShowShadowTag(gameObject.transform);
		if ((DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") || DRATADEXHubAndroid.MARKET_NAME.Equals("tstore")) && GalrarexHub.adTapjoySwitchLock == false)
			freecoin.gameObject.SetActiveRecursively(true);
		else
			freecoin.gameObject.SetActiveRecursively(false);

		// Stopping by name first keeps only one WaitingOpenPage running when the page is opened
		// again.
		StopCoroutine("WaitingOpenPage");
		StartCoroutine("WaitingOpenPage");

		// Initialize has no yield before its final yield break, so the whole list is filled during
		// this call.
		StartCoroutine_Auto(Initialize(key, mcItem));
	}

	IEnumerator WaitingOpenPage()
	{
		// Polls each frame until the page's y position is exactly 0.
		while (gameObject.transform.position.y != 0)
			yield return 0;

		if (!TutorialSequenceManager.instance.IsActive)
			DRATADEXMopubScript.DeviceMoPubIsHidden(false); // 모푸바너 보이기
	}

	/// <summary>
	/// OnGUI can run several times in one frame, and each call sees the same key-up; keyUp lets
	/// only the first call act, and the next key-down resets it. Escape closes an open confirm
	/// dialog first, then the tool panel, and otherwise steps back or closes.
	/// </summary>
	void OnGUI()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			keyUp = false;
		}

		else if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (keyUp)
				return;
			keyUp = true;

			if (InputDataManagerReal.instance.IsBlocked)
				return;

			if (ConfirmWidgetManager.instance.IsShowing)
			{
				if (ConfirmWidgetManager.instance.IsErrorMsg)
					return;

				Debug.LogWarning("!!!! Close dialog by magic cloth UI");
				bool isLevelup = false;

				// The panel name is read before ProcessCloseConfirm runs, so the level-up
				// follow-up can still run after the dialog is gone.
				if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus")
					isLevelup = true;
				Debug.LogWarning("!!!! isLevelup : " + isLevelup);


				ConfirmWidgetManager.instance.ProcessCloseConfirm(null);

				if (isLevelup)
					EventSequenceManager.instance.OnLevelUp();
				return;
			}
			else
				Debug.LogWarning("!!!! Close magic cloth UI by back key");

			if (TutorialSequenceManager.instance.IsActive)
				TutorialSequenceManager.instance.StopTutorial(true);

			if (MixController.IsSelectToolOpened)
				MixController.CloseSelectToolPanel();
			else
			{
				if (step == 0)
					OnClick_Close();
				else
					Previous_Step();
			}
		}
	}

	public void OnClick_Close()
	{
		// Stops the preview and apply coroutines so that none of them touches the list or the
		// avatar after close.
		StopAllCoroutines();

		//판넬들 초기화 추가
		MixController.ClearMagicMaterials();
		magicClothsScroll.ClearList(true);

		Debug.Log("Magic Cloth : OnClick_Close");

		ezPageLoader.Close();
	}

	IEnumerator Initialize(int block_key, MagicClothItem item)
	{
		containerMap.Clear();
		MagicClothItem[] items = MarketDataInterface.GetMagicClothItems((Gender)AccountDataStore.accountData.AvatarGender, "Set");

		foreach (MagicClothItem mcitem in items)
		{
			// Items whose gender differs from the selected avatar's are skipped and get no
			// container.
			if (mcitem.gender != AvatarDataStore.SelectedAvatar.gender)
				continue;

			GameObject containerObject = MagicClothConPool.Accquire();

			UIListItemContainer uicon = containerObject.GetComponent<UIListItemContainer>();
			CaseController magicClothCon = containerObject.GetComponent<CaseController>();

			if (null == item_)
				item_ = mcitem;

			magicClothCon.SetItem(mcitem);
			// Base_Clicked reads the clicked button's Data as a MagicClothItem.
			magicClothCon.SetDelegate_main(Base_Clicked);

			uicon.ScanChildren();

			magicClothsScroll.AddItem(uicon);

			containerMap.Add(mcitem.iid, uicon);
		}

		avatarObject.TakeIt();

		coveritem.SetType(0, item_);
		ChangePreviewAvatarParts(item_);

		InputDataManagerReal.instance.UnBlockInput(block_key);

		yield break;
	}

	public void OnClick_NextStep()
	{
		Next_Step(item_);
	}

	/// <summary>
	/// Same as the two-argument overload with tab 0. Swaps the freecoin and backBtn layers between
	/// 0 and 8, and Previous_Step swaps them back.
	/// </summary>
	public void Next_Step(MagicClothItem item)
	{
		freecoin.gameObject.layer = 0;
		backBtn.gameObject.layer = 8;

		panelmanager.BringInImmediate(Mix_panel);
		MixController.SetMagicCloth(item, 0);
		step = 1;
	}

	public void Next_Step(MagicClothItem item, int tab)
	{
		freecoin.gameObject.layer = 0;
		backBtn.gameObject.layer = 8;

		panelmanager.BringInImmediate(Mix_panel);
		MixController.SetMagicCloth(item, tab);
		step = 1;
	}

	public void Previous_Step()
	{
		freecoin.gameObject.layer = 8;
		backBtn.gameObject.layer = 0;

		panelmanager.BringInImmediate(Set_panel);
		step = 0;
	}

	public void CameraOn()
	{

	}

	public void CameraOff()
	{

	}

	public void ChangePreviewAvatarParts(MagicClothItem item)
	{
		StartCoroutine("ChangePreviewAvatarParts_", item);
	}

	/// <summary>
	/// The preview is cleared first, so if any of the four component items cannot be found the
	/// preview stays empty. Otherwise each part's prefab is swapped in, and the coroutine waits for
	/// loading to finish plus one more frame before sending ReturnIdle.
	/// </summary>
	IEnumerator ChangePreviewAvatarParts_(MagicClothItem item)
	{
		if (null == item) yield break;
		Debug.Log("ChangeAvatarParts");
		avatarObject.previewAvatar.ClearAvatar(false);
		GeneralItem hat_ = MarketDataInterface.GetGeneralItem(item.Component_Hat);
		GeneralItem cloth_ = MarketDataInterface.GetGeneralItem(item.Component_Cloth);
		GeneralItem acc1_ = MarketDataInterface.GetGeneralItem(item.Component_Acc1);
		GeneralItem acc2_ = MarketDataInterface.GetGeneralItem(item.Component_Acc2);
		if (null == hat_ || null == cloth_ || null == acc1_ || null == acc2_)
			yield break;
		string hat_partName = hat_.database("PrefabName");
		string cloth_partName = cloth_.database("PrefabName");
		string acc1_partName = acc1_.database("PrefabName");
		string acc2_partName = acc2_.database("PrefabName");
		Debug.Log("hat = " + hat_partName + " cloth = " + cloth_partName + " acc1 = " + acc1_partName + " acc2 = " + acc2_partName);
		avatarObject.previewAvatar.ChangePart(hat_partName);
		avatarObject.previewAvatar.ChangePart(cloth_partName);
		avatarObject.previewAvatar.ChangePart(acc1_partName);
		avatarObject.previewAvatar.ChangePart(acc2_partName);
		avatarObject.previewAvatar.RefreshParts(true);
		while (avatarObject.previewAvatar.Loading)
			yield return 0;
		yield return 0;
		avatarObject.previewAvatar.BroadcastMessage("ReturnIdle");
		// When GalrarexHub.bIsIdiot is set, a full collection and an asset unload run after the
		// change, and the coroutine waits until the unload is done.
		if (GalrarexHub.bIsIdiot)
		{
			System.GC.Collect();
			var ao = Resources.UnloadUnusedAssets();
			while (!ao.isDone) yield return 0;
		}
	}

	public void ChangeAvatarParts()
	{
		StartCoroutine("ChangeAvatarParts_");
	}

	IEnumerator ChangeAvatarParts_()
	{
		AvatarObject mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;
		string previewConfig = avatarObject.previewAvatar.GetConfig();
		// There is nothing to apply when the main avatar already matches the preview, and in that
		// case the page stays open.
		if (mainAvatar.GetConfig() == previewConfig)
			yield break;

		int key = InputDataManagerReal.instance.BlockInput();

		GeneralItem hat_ = MarketDataInterface.GetGeneralItem(item_.Component_Hat);
		GeneralItem cloth_ = MarketDataInterface.GetGeneralItem(item_.Component_Cloth);
		GeneralItem acc1_ = MarketDataInterface.GetGeneralItem(item_.Component_Acc1);
		GeneralItem acc2_ = MarketDataInterface.GetGeneralItem(item_.Component_Acc2);

		// Every exit after BlockInput must release key. When item_ is not owned, no request is
		// sent and the page stays open.
		if (!InvenInterface.IsHaveItem(item_))
		{
			InputDataManagerReal.instance.UnBlockInput(key);
			yield break;
		}
		mainAvatar.SetAvatarForcedDontRefresh(previewConfig);  // 적용전에디스플레이 하지 않는다.
		// The four parts are marked dirty before the request, and SetSync clears that once a reply
		// bundle arrives.
		AvatarDataStore.SetDirtySync(cloth_, hat_, acc1_, acc2_);

		ServerReply reply = RequestInterface.Req_SetAvatar(AvatarDataStore.SelectedAvatar);
		// Waits frame by frame until the reply carries a packetBundle.
		while (null == reply.packetBundle)
			yield return 0;

		AvatarDataStore.SetSync();

		// 매직으로 바꾼거 장착한다.
		AvatarController ac = CharacterMoveHandler.instance.avatarController;
		ac.SetFuckingWaitRefreshAvatar();
		ac.RefreshMotion();

		if (GalrarexHub.bIsIdiot)
		{
			System.GC.Collect();
			var ao = Resources.UnloadUnusedAssets();
			while (!ao.isDone) yield return 0;
		}
		InputDataManagerReal.instance.UnBlockInput(key);

		OnClick_Close();
	}

	void Base_Clicked(IUIObject obj)
	{
		// Clicking the item that is already selected does nothing, so the preview is not rebuilt.
		MagicClothItem item = ((obj as UIButton).Data as MagicClothItem);
		if (item_ == item)
			return;
		item_ = item;

		coveritem.SetType(0, item_);
		ChangePreviewAvatarParts(item_);
	}

	public void OnClick_FreeCoin()
	{
		int uid = GalrarexHub.HubGetUniqueUserID();
		string str_uid = uid.ToString();
		OfferwallSampleScripts.offerwallPlugin.initialize(str_uid, false, OfferwallSampleScripts.offerwallCallback);
		OfferwallSampleScripts.offerwallPlugin.show();

		// The shadow is placed at x 1000 and 50 units below the page's z.
		Vector3 pos = new Vector3(1000, 0, this.gameObject.transform.position.z - 50f);
		int Block_key = BackgroundShadowManager.instance.ShowShadowAccquire(pos);
		StartCoroutine_Auto(OnClick_FreeCoin_(Block_key));
	}

	/// <summary>
	/// Blocks touch for four seconds, then releases both that block and the shadow acquired in
	/// OnClick_FreeCoin.
	/// </summary>
	IEnumerator OnClick_FreeCoin_(int key)
	{
		int Block_key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		yield return new WaitForSeconds(4f);
		InputDataManagerReal.instance.UnBlockInput(Block_key);
		BackgroundShadowManager.instance.DestroyShadow(key);
	}

	public void OnClick_GalrarexBanner()
	{
		GalrarexHub.DeviceOpentheSafari("http://m.galrarex.com");
	}
}
