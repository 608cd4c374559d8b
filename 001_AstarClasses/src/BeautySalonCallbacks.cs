/*
 * Drives a face and skin-colour editing screen. Opening it loads the selected avatar into a
 * preview, records the starting face and colour, and starts Initialize. Initialize waits for the
 * village to finish, wires the radio buttons under the face and colour roots, shows only the roots
 * for the avatar's gender, snapshots the preview config and prices the current face. Each click
 * swaps a preview part, blocks input and lets WaitRefresh reprice and unblock once loading ends.
 * Apply compares the preview with the snapshot and either closes or opens a purchase or
 * not-enough-funds confirm. The confirm callbacks copy the config to the main avatar, send the
 * face change and close when the reply arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeautySalonCallbacks : MonoBehaviour
{
	/// <summary>
	/// Config string of the preview, taken once its first load ends; Apply and WaitRefresh compare
	/// against it to tell whether anything changed.
	/// </summary>
	string mainConfig;
	/// <summary>
	/// "male" or "female", set in Initialize and used as the prefix of skin part names.
	/// </summary>
	string gender_;	
	/// <summary>
	/// Face type and colour as they were on opening; the cancel handlers restore them, and
	/// FaceTypeApply_Confirm moves the face value forward after a commit.
	/// </summary>
	int	orgFaceType;
	int	orgFaceColor;
	/// <summary>
	/// Current selections, parsed from the names of the clicked buttons.
	/// </summary>
	int currentFaceType;
	int currentFaceColor;
	
	public GameObject MaleRoot;
	public GameObject FemaleRoot;
	public GameObject ColorRoot;
	
	public SpriteText currentPayment;
	public GameObject goldBase;
	public GameObject starBase;
	/// <summary>
	/// Original text colour of currentPayment, captured in Initialize so it can be restored
	/// whenever the price is affordable.
	/// </summary>
	Color paymentColor;
	public AvatarLoader avatarLoader;
	public AvatarObject avatarObject;
	
	public AvatarSalon_handler handler;
	
	/// <summary>
	/// OnGUI can run more than once in a frame while Input.GetKeyUp stays true for that frame; this
	/// flag lets only the first pass act on an Escape release, and the next press clears it.
	/// </summary>
	bool keyUp = false;
	
	void Awake()
	{
		containerMap = new Dictionary<int, UIListItemContainer>();
	}
	
	Dictionary<int, UIListItemContainer> containerMap;
	EzPageLoader ezPageLoader;
	/// <summary>
	/// Entry point from the page loader, which is kept so OnClick_Close can close the page; the
	/// preview load starts before Initialize, which then waits on avatarLoader.IsLoading.
	/// </summary>
	public void EzLoaderOpen( EzPageLoader loader)
	{
		ezPageLoader = loader;

        avatarLoader.Load(AvatarDataStore.SelectedAvatar);

        currentFaceType = AvatarDataStore.SelectedAvatar.face;
        currentFaceColor = AvatarDataStore.SelectedAvatar.faceOpt;
		
		// The originals are copied before any click can change the current values.
		orgFaceType = currentFaceType;
		orgFaceColor = currentFaceColor;
		StartCoroutine(Initialize());
	}
	void OnGUI()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			keyUp = false;
			return;
		}
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(keyUp)
				return;
			
			keyUp = true;
			
			// While input is blocked, because a part load or server reply is pending, the back key
			// does nothing.
			if(InputDataManagerReal.instance.IsBlocked)
			{
				return;
			}

			// An open confirm is closed instead of the salon, but error messages are not dismissed
			// this way.
			if(ConfirmWidgetManager.instance.IsShowing)
			{
				if(ConfirmWidgetManager.instance.IsErrorMsg)
				{
					return;
				}
				
				Debug.LogWarning("!!!! Close dialog by beauty salon UI");
				bool isLevelup = false;
			
				// The panel name is read before closing, so the level-up event fires only when the
				// dismissed dialog was the level-up bonus.
				if(ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus")
				{
					isLevelup = true;
				}
				
				Debug.LogWarning("!!!! isLevelup : " + isLevelup);
				
				
				ConfirmWidgetManager.instance.ProcessCloseConfirm(null);
				
				if(isLevelup)
				{
					EventSequenceManager.instance.OnLevelUp();	
				}
			}
			else
			{
				Debug.LogWarning("!!!! Close beauty salon UI by back key");
				
				if(TutorialSequenceManager.instance.IsActive)
				{
					TutorialSequenceManager.instance.StopTutorial(true);
				}
				
				OnClick_Close();
			}
		}
	}
	public void OnClick_Close()
	{
		// Stops every coroutine on this component, including any still waiting on loads or
		// replies, before closing the page.
		StopAllCoroutines();
		Debug.Log("Bag : OnClick_Close");
		ezPageLoader.Close();
	}
	
	IEnumerator Initialize()
	{
		paymentColor = currentPayment.color;
		currentPayment.Text = "0";
		
		AvatarObject mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;

        // Waits one frame, then until VillageInitializer exists and reports Complete.
        yield return 0;
		
		while(VillageInitializer.instance == null)
		{
			yield return 0;
		}
		
		while(!VillageInitializer.instance.Complete)
		{
			yield return 0;
		}
		
		int num = 0;
		
		num = MaleRoot.transform.GetChildCount();
		
		// Each child must carry a UIRadioBtn and be named with a number, since the click handlers
		// int.Parse the name; the first child of each group becomes the default.
		for(int i = 0; i < num; ++i)
		{
			Transform tr = MaleRoot.transform.GetChild(i);
			UIRadioBtn btn = tr.gameObject.GetComponent<UIRadioBtn>();
			
			btn.SetValueChangedDelegate(FaceClicked);
			
			if(i == 0)
			{
				btn.defaultValue = true;
			}
			
		}
		
		num = FemaleRoot.transform.GetChildCount();
		
		for(int i = 0; i < num; ++i)
		{
			Transform tr = FemaleRoot.transform.GetChild(i);
			UIRadioBtn btn = tr.gameObject.GetComponent<UIRadioBtn>();
			
			btn.SetValueChangedDelegate(FaceClicked);
			
			if(i == 0)
			{
				btn.defaultValue = true;
			}
			
		}
		
		num = ColorRoot.transform.GetChildCount();
		
		for(int i = 0; i < num; ++i)
		{
			Transform tr = ColorRoot.transform.GetChild(i);
			UIRadioBtn btn = tr.gameObject.GetComponent<UIRadioBtn>();
			
			btn.SetValueChangedDelegate(ColorClicked);
			
			if(i == 0)
			{
				btn.defaultValue = true;
			}
			
		}
		
		// The matching gender's buttons go to layer 8 and the other gender's to layer 0.
		if(AvatarDataStore.SelectedAvatar.gender == Gender.Male)
        {
			GameobjectPlaceUtil.SetLayerRecursively(MaleRoot.transform, 8);
			GameobjectPlaceUtil.SetLayerRecursively(FemaleRoot.transform, 0);
			gender_ = "male";
		}
		else
		{
			GameobjectPlaceUtil.SetLayerRecursively(MaleRoot.transform, 0);
			GameobjectPlaceUtil.SetLayerRecursively(FemaleRoot.transform, 8);
			gender_ = "female";
		}
		
        // Waits for the load started in EzLoaderOpen, so the snapshot below reflects the loaded
        // avatar.
        while( avatarLoader.IsLoading )
		{
            yield return 0;
        }

		avatarLoader.BroadcastMessage("ReturnIdle");
		
		mainConfig = avatarObject.GetConfig();
		
		// The Payment column is cast to PurchaseType. Gold compares PayMoney with Coin. Any other
		// type compares a star-dust price with Star: the unlimited price when StarDustTime is "0",
		// else the limited one. For example, PayMoney "300" with 250 coins shows "300" in the
		// disable colour.
		GeneralItem mitem = MarketDataInterface.GetGeneralItem(currentFaceType);
		
		int pay = int.Parse(mitem.database("Payment"));
		
		PurchaseType purType = (PurchaseType) pay;
		
		int budget = 0;
		bool canBuy = false;
		if(purType == PurchaseType.Gold)
		{
			goldBase.layer = 8;
			starBase.layer = 0;

			budget = int.Parse(mitem.database("PayMoney"));
			if(AccountDataStore.accountData.Coin >= budget)
			{
				canBuy = true;
			}
			
		}
		else
		{
			goldBase.layer = 0;
			starBase.layer = 8;
			if(mitem.database("StarDustTime") == "0")
			{
				budget = int.Parse(mitem.database("UnlimitedStarDustPrice"));
			}
			else
			{
				budget = int.Parse(mitem.database("LimitedStarDustPrice"));
			}
			
			if(AccountDataStore.accountData.Star >= budget)
			{
				canBuy = true;
			}
		}
		
		if(canBuy)
		{
			currentPayment.color = paymentColor;
		}
		else
		{
			currentPayment.color = MagicConstants.DisableColor;
		}
		
		// Appending to an empty string turns the integer into the label text.
		currentPayment.Text = string.Empty + budget;
	}
	
	/// <summary>
	/// Builds "PrefabName_opt" from the market item of the given type.
	/// </summary>
	string GetPartName(int type, int opt)
	{
		string mPartName = "";
		
		GeneralItem mitem = MarketDataInterface.GetGeneralItem(type);
		
		mPartName = mitem.database("PrefabName") + "_" + opt;
		
		return mPartName;
	}
	
	/// <summary>
	/// A face part name is just the item's PrefabName, with no colour suffix.
	/// </summary>
	string GetPartNameFace(int type)
	{
		Debug.Log("flaksjf   " + type);
		GeneralItem mitem = MarketDataInterface.GetGeneralItem(type);
		
		string mPartName = mitem.database("PrefabName");
		Debug.Log("Load face name = " + mPartName);
		return mPartName;
	}
	
	
	
	string GetPartNameSkin(int faceOpt)
	{
		// For example, "female" with faceOpt 3 gives "female_skin-1_3".
		return gender_ + "_skin-1_" + faceOpt;
	}
	
	void FaceClicked(IUIObject obj)
	{
		UIRadioBtn radio = (UIRadioBtn)obj;
		
		// Returns early unless this button is now the selected one.
		if(!radio.Value)
			return;

		Debug.Log("ItemClicked " + obj.gameObject.name);
		// Input stays blocked until WaitRefresh releases it with this key.
		int key = InputDataManagerReal.instance.BlockInput();
		
		currentFaceType = int.Parse(obj.gameObject.name);
		
		avatarObject.ChangePart(GetPartNameFace(currentFaceType));
		avatarObject.RefreshParts(true);
		
		StartCoroutine(WaitRefresh(key, true));
	}
	
	void ColorClicked(IUIObject obj)
	{
		UIRadioBtn radio = (UIRadioBtn)obj;
		
		if(!radio.Value)
			return;
		
		Debug.Log("ColorClicked " + obj.gameObject.name);
		int key = InputDataManagerReal.instance.BlockInput();
		
		currentFaceColor = int.Parse(obj.gameObject.name);
		
		avatarObject.ChangePart(GetPartNameSkin(currentFaceColor));
		
		avatarObject.RefreshParts(true);
		
		StartCoroutine(WaitRefresh(key, false));
	}
	
	/// <summary>
	/// Once the preview finishes loading it is set back to idle. If its config matches the
	/// snapshot, input is just unblocked. Otherwise a face change is repriced exactly as in
	/// Initialize, while a colour change keeps the shown price.
	/// </summary>
	IEnumerator WaitRefresh (int key, bool IsChangeFace)
	{
		while(avatarObject.Loading)
		{
			yield return 0;
		}
		
		avatarObject.BroadcastMessage("ReturnIdle");
		
		if(avatarObject.GetConfig() == mainConfig)
		{
			InputDataManagerReal.instance.UnBlockInput(key);
			yield break;
		}
		
        if (IsChangeFace)
        {
			GeneralItem mitem = MarketDataInterface.GetGeneralItem(currentFaceType);
		
			int pay = int.Parse(mitem.database("Payment"));
			PurchaseType purType = (PurchaseType) pay;
			
			int budget = 0;
			bool canBuy = false;
			if(purType == PurchaseType.Gold)
			{
				goldBase.layer = 8;
				starBase.layer = 0;
				
				budget = int.Parse(mitem.database("PayMoney"));
				if(AccountDataStore.accountData.Coin >= budget)
				{
					canBuy = true;
				}
				
			}
			else
			{
				goldBase.layer = 0;
				starBase.layer = 8;

				if(mitem.database("StarDustTime") == "0")
				{
					budget = int.Parse(mitem.database("UnlimitedStarDustPrice"));
				}
				else
				{
					budget = int.Parse(mitem.database("LimitedStarDustPrice"));
				}
				
				if(AccountDataStore.accountData.Star >= budget)
				{
					canBuy = true;
				}
			}
			
			if(canBuy)
			{
				currentPayment.color = paymentColor;
			}
			else
			{
				currentPayment.color = MagicConstants.DisableColor;
			}
			
			currentPayment.Text = string.Empty + budget;
		}
		
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	void Cancel()
	{
		OnClick_Close();
	}
	
	void GoBuyStar ( IUIObject obj )
	{
		EventBroadCaster.instance.RefMainUI.OnClick_GoBuyStar();
	}
	
	/// <summary>
	/// An unchanged preview just closes. Otherwise the current face item is checked with
	/// ItemLimitRules.IsPurchasable, even when only the colour changed. On failure a coin or star
	/// shortage confirm is shown, and the star one's yes button leads to GoBuyStar.
	/// </summary>
	void Apply()
	{
		string conf = avatarObject.GetConfig();
		if(conf == mainConfig)
		{
			OnClick_Close();
			return;
		}
		
		ConfirmController controller = null;
		
		GeneralItem item = MarketDataInterface.GetGeneralItem(currentFaceType);
		MarketItem purItem = MarketDataInterface.GetItem(currentFaceType);
		
		if(!ItemLimitRules.IsPurchasable(AccountDataStore.accountData, item, ref purItem))
		{
			if(purItem.purchaseType == PurchaseType.Gold)
			{
				controller = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NotEnoughCoin");
				controller.SetItem(item);
			}
			else if(purItem.purchaseType == PurchaseType.StarDust)
			{
				controller = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NotEnoughStar");
				controller.SetDelegate_yes(GoBuyStar);
				controller.SetItem(item);
			}
			return;
		}
		
		controller = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Buy");
		controller.SetItem(item);
		controller.SetDelegate_yes(Apply_Confirm);
	}
	
	void CancleFaceType_Confirm(IUIObject obj)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		currentFaceType = orgFaceType;
		avatarObject.ChangePart(GetPartNameFace(currentFaceType));
		avatarObject.RefreshParts(true);
		
		// When the colour is also original, the whole look is back, so WaitClosed copies it to the
		// main avatar and closes; otherwise it only unblocks.
		if(currentFaceColor == orgFaceColor)
		{
			StartCoroutine(WaitClosed(key, true));
		}
		else
		{
			StartCoroutine(WaitClosed(key, false));
		}
	}
	
	void CancleFaceColor_Confirm(IUIObject obj)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		currentFaceColor = orgFaceColor;
		avatarObject.ChangePart(GetPartNameSkin(currentFaceColor));
		avatarObject.RefreshParts(true);
		StartCoroutine(WaitClosed(key, true));
	}
	
	/// <summary>
	/// Input is unblocked as soon as the preview load ends. With Finish, the preview config is
	/// forced onto the main avatar, and the page closes after that load.
	/// </summary>
	IEnumerator WaitClosed(int key, bool Finish)
	{
		while(avatarObject.Loading)
		{
			yield return 0;
		}
		
		avatarObject.BroadcastMessage("ReturnIdle");
		InputDataManagerReal.instance.UnBlockInput(key);
		
		if(Finish)
		{
			string conf = avatarObject.GetConfig();
			
			AvatarObject mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;
			mainAvatar.SetAvatarForced(conf, true);
			
		while(mainAvatar.Loading)
		{
			yield return 0;
		}
		
		mainAvatar.BroadcastMessage("ReturnIdle");
		OnClick_Close();
		}
	}
	
	void FaceTypeApply_Confirm (IUIObject obj)
	{
		// orgFaceType moves forward so later cancels and colour commits pair with the new face;
		// the face is sent with the original colour, and Waiting_ keeps the page open.
		orgFaceType = currentFaceType;
		AvatarDataStore.SetAvatar_face(Gender.None, currentFaceType, orgFaceColor);
		
		ServerReply reply = RequestInterface.Req_AvatarChangeFace(currentFaceType, orgFaceColor);
		
		StartCoroutine(Waiting_(reply));
	}
	
	void FaceColorApply_Confirm (IUIObject obj)
	{
		// The colour is sent with the original face, and Apply_ closes the page afterwards.
		AvatarDataStore.SetAvatar_face(Gender.None, orgFaceType, currentFaceColor);
		
		ServerReply reply = RequestInterface.Req_AvatarChangeFace(orgFaceType, currentFaceColor);
		
		StartCoroutine(Apply_(reply));
	}
	
	void Apply_Confirm (IUIObject obj)
	{
		// The full commit: the main avatar, the data store and the server all receive both current
		// values.
		string conf = avatarObject.GetConfig();

		AvatarObject mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;
		mainAvatar.SetAvatarForced(conf, true);
		Debug.LogWarning("Costume Apply : " + conf);
		
		AvatarDataStore.SetAvatar_face(Gender.None, currentFaceType, currentFaceColor);
		
		ServerReply reply = RequestInterface.Req_AvatarChangeFace(currentFaceType, currentFaceColor);
				
		StartCoroutine(Apply_(reply));
	}
	
	/// <summary>
	/// Blocks input and forces the preview config onto the main avatar. It then waits for that load
	/// and for reply.packetBundle to be set before unblocking and closing.
	/// </summary>
	IEnumerator Apply_(ServerReply reply)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		string conf = avatarObject.GetConfig();

		AvatarObject mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;
		mainAvatar.SetAvatarForced(conf, true);
		
		while(mainAvatar.Loading)
		{
			yield return 0;
		}
		
		mainAvatar.BroadcastMessage("ReturnIdle");
        while (reply.packetBundle == null)
        {
            yield return 0;
        }
		InputDataManagerReal.instance.UnBlockInput(key);
		OnClick_Close();
	}
	
	void Waiting_Confirm (IUIObject obj)
	{
		string conf = avatarObject.GetConfig();

		AvatarObject mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;
		mainAvatar.SetAvatarForced(conf, true);
		Debug.LogWarning("Waiting Apply : " + conf);
		
		AvatarDataStore.SetAvatar_face(Gender.None, currentFaceType, currentFaceColor);
		
		ServerReply reply = RequestInterface.Req_AvatarChangeFace(currentFaceType, currentFaceColor);
		
		StartCoroutine(Waiting_(reply));
	}
	
	/// <summary>
	/// Like Apply_, but it does not force the config and does not close the page.
	/// </summary>
	IEnumerator Waiting_(ServerReply reply)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		AvatarObject mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;

		while(mainAvatar.Loading)
		{
			yield return 0;
		}

		mainAvatar.BroadcastMessage("ReturnIdle");
		
        while (reply.packetBundle == null)
        {
            yield return 0;
        }
		InputDataManagerReal.instance.UnBlockInput(key);
	}
    public void Redesign()
    {
		DRATADEXTapjoySrcipt.tapjoy.showOffers();
    }
}
