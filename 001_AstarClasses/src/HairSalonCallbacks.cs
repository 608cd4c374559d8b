/*
 * Runs a hair-salon screen where the player previews hair style and color changes on a preview
 * avatar, sees the price and buys the change. EzLoaderOpen keeps the page loader, loads the
 * selected avatar without its hat and starts Initialize. Initialize waits for the village to
 * finish setting up, wires the radio buttons to HairClicked and ColorClicked, and records the
 * untouched avatar's config as mainConfig. Each click swaps the hair part, and WaitRefresh
 * compares the result with mainConfig to show either zero or the item's gold or star-dust price.
 * Apply opens a purchase dialog, and Apply_Confirm then stores the new hair, rebuilds the main
 * avatar and has Apply_ wait for the server reply before closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HairSalonCallbacks : MonoBehaviour {

	/// <summary>
	/// Config of the preview avatar as it was when loading finished, taken at the end of
	/// Initialize. WaitRefresh and Apply treat a matching config as no change, so it stays null
	/// until Initialize completes.
	/// </summary>
	private string mainConfig;

	/// <summary>
	/// Set in Initialize to "male" or "female" and read only by GetPartNameSkin as a name prefix.
	/// </summary>
	private string gender_;
	/// <summary>
	/// The hair item id and color option start from the selected avatar, change to the parsed name
	/// of the clicked button, and GetPartName joins them into one part name.
	/// </summary>
	private int currentHairType;
	private int currentHairColor;
	
	/// <summary>
	/// Original text color of currentPayment, kept so an affordable price can switch back from the
	/// disabled color.
	/// </summary>
	private Color paymentColor;

	
	public GameObject MaleRoot;
	public GameObject FemaleRoot;
	public GameObject ColorRoot;
	public SpriteText currentPayment;
	public GameObject goldBase;
	public GameObject starBase;
	
	
	public AvatarLoader avatarLoader;
	public AvatarObject avatarObject;

	public AvatarSalon_handler handler;

	private Dictionary<int, UIListItemContainer> containerMap;

	private EzPageLoader ezPageLoader;

	private void Awake() {
		this.containerMap = new Dictionary<int, UIListItemContainer>();
	}

	public void EzLoaderOpen(EzPageLoader loader) {
		this.ezPageLoader = loader;
		
		// Loading starts before Initialize runs, so that Initialize can wait on
		// avatarLoader.IsLoading before it reads the config.
		this.avatarLoader.LoadExceptHat(AvatarDataStore.SelectedAvatar);
		
		this.currentHairType = AvatarDataStore.SelectedAvatar.hair;
		this.currentHairColor = AvatarDataStore.SelectedAvatar.hairOpt;
		
		StartCoroutine(this.Initialize());
	}

	/// <summary>
	/// Debounces Escape. A key-down clears the flag and the first key-up sets it, so one release
	/// acts only once even though OnGUI can run several times per frame.
	/// </summary>
	bool keyUp;
	private void OnGUI() {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			this.keyUp = false;
			return;
		}

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(this.keyUp)
				return;
			this.keyUp = true;

			if (InputDataManagerReal.instance.IsBlocked )
				return;
			
			// While a confirm dialog is showing, Back closes that dialog and not the salon; error
			// messages are left open.
			if (ConfirmWidgetManager.instance.IsShowing)
			{
				if (ConfirmWidgetManager.instance.IsErrorMsg)
					return;

				Debug.LogWarning("!!!! Close dialog by hair salon UI");
				
				// The check for the level-up panel happens before ProcessCloseConfirm, and the
				// level-up sequence only runs after the dialog is closed.
				bool isLevelup = false;
				if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus")
					isLevelup = true;

				Debug.LogWarning("!!!! isLevelup : " + isLevelup);

				ConfirmWidgetManager.instance.ProcessCloseConfirm(null);

				if (isLevelup)
					EventSequenceManager.instance.OnLevelUp();
			}
			else 
			{
				Debug.LogWarning("!!!! Close hair salon UI by back key");
				if (TutorialSequenceManager.instance.IsActive)
				{
					TutorialSequenceManager.instance.StopTutorial(true);
				}
				
				this.OnClick_Close();
			}
		}
	}
	
	public void OnClick_Close() {
		// Stops any WaitRefresh or Apply_ coroutine so it cannot run on after the page is closed.
		this.StopAllCoroutines();
		
		Debug.Log("Bag : OnClick_Close");
		this.ezPageLoader.Close();
	}
	
	private IEnumerator Initialize() {
		this.paymentColor = this.currentPayment.color;
		this.currentPayment.Text = "0";
		
		AvatarObject mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;
		
		yield return 0;

		//===========================================
		while (VillageInitializer.instance == null)
			yield return 0;

		while (!VillageInitializer.instance.Complete)
			yield return 0;
		//===========================================

		int num = 0;
		// Every child of the three roots must have a UIRadioBtn and an object name that int.Parse
		// accepts, because the click handlers parse that name. The first child in each root is
		// marked as the default.
		num = this.MaleRoot.transform.GetChildCount();
		for (int i = 0; i < num; i++)
		{
			Transform tr = this.MaleRoot.transform.GetChild(i);
			UIRadioBtn btn = tr.gameObject.GetComponent<UIRadioBtn>();
			btn.SetValueChangedDelegate(new EZValueChangedDelegate(this.HairClicked));
			if (i == 0)
				btn.defaultValue = true;
		}
		
		num = this.FemaleRoot.transform.GetChildCount();
		for (int i = 0; i < num; i++)
		{
			Transform tr = this.FemaleRoot.transform.GetChild(i);
			UIRadioBtn btn = tr.gameObject.GetComponent<UIRadioBtn>();
			btn.SetValueChangedDelegate(new EZValueChangedDelegate(this.HairClicked));
			if (i == 0)
				btn.defaultValue = true;
		}
		
		num = this.ColorRoot.transform.GetChildCount();
		for (int i = 0; i < num; i++)
		{
			Transform tr = this.ColorRoot.transform.GetChild(i);
			UIRadioBtn btn = tr.gameObject.GetComponent<UIRadioBtn>();
			btn.SetValueChangedDelegate(new EZValueChangedDelegate(this.ColorClicked));
			if (i == 0)
				btn.defaultValue = true;
		}
		
		// Puts the list for the avatar's gender on layer 8 and the other list on layer 0, the same
		// pair of layers WaitRefresh uses for goldBase and starBase.
		if (AvatarDataStore.SelectedAvatar.gender == Gender.Male)
		{
			GameobjectPlaceUtil.SetLayerRecursively(this.MaleRoot.transform, 8);
			GameobjectPlaceUtil.SetLayerRecursively(this.FemaleRoot.transform, 0);

			gender_ = "male";
		}
		else
		{
			GameobjectPlaceUtil.SetLayerRecursively(this.MaleRoot.transform, 0);
			GameobjectPlaceUtil.SetLayerRecursively(this.FemaleRoot.transform, 8);

			gender_ = "female";
		}
			
		while (this.avatarLoader.IsLoading)
			yield return 0;
		
		this.avatarLoader.BroadcastMessage("ReturnIdle");
		
		this.mainConfig = this.avatarObject.GetConfig();
	}

	private string GetPartName(int type, int opt) {
		GeneralItem item = MarketDataInterface.GetGeneralItem(type);
		// For example, a PrefabName of "hairA" with opt 3 gives "hairA_3".
		return item.database("PrefabName") + "_" + opt;
	}
	private string GetPartNameFace(int type) {
		Debug.Log("flaksjf   " + type);
		GeneralItem item = MarketDataInterface.GetGeneralItem(type);
		string prefabName = item.database("PrefabName");
		return prefabName;
	}
	private string GetPartNameSkin(int faceOpt) {
		return this.gender_ + "_skin-1_" + faceOpt;
	}
	
	private void HairClicked(IUIObject obj) {
		UIRadioBtn radioBtn = (UIRadioBtn)obj;
		// A radio group also raises the event for the button that was deselected, so only the
		// newly selected button goes on.
		if (!radioBtn.Value)
			return;
		
		Debug.Log("ItemClicked " + obj.gameObject.name);
		int key = InputDataManagerReal.instance.BlockInput();
		
		// Only the style changes here; the current color option is kept in the new part name.
		this.currentHairType = int.Parse(obj.gameObject.name);
		string partName = this.GetPartName(currentHairType, this.currentHairColor);
		this.avatarObject.ChangePart(partName);
		this.avatarObject.RefreshParts(true);

		this.StartCoroutine(this.WaitRefresh(key));
	}
	
	private void ColorClicked(IUIObject obj) {
		UIRadioBtn radioBtn = (UIRadioBtn)obj;
		if (!radioBtn.Value)
			return;
		
		Debug.Log("ColorClicked " + obj.gameObject.name);
		int key = InputDataManagerReal.instance.BlockInput();
		
		this.currentHairColor = int.Parse(obj.gameObject.name);
		string partName = this.GetPartName(this.currentHairType, this.currentHairColor);
		this.avatarObject.ChangePart(partName);
		this.avatarObject.RefreshParts(true);
		
		this.StartCoroutine(this.WaitRefresh(key));
	}

	private IEnumerator WaitRefresh(int key) {
		while (this.avatarObject.Loading)
			yield return 0;
		
		this.avatarObject.BroadcastMessage("ReturnIdle");
		
		// A config equal to mainConfig means nothing would be bought, so the price shows 0 and the
		// layers are left as they are.
		if (this.avatarObject.GetConfig() == this.mainConfig)
		{
			this.currentPayment.Text = "0";
			InputDataManagerReal.instance.UnBlockInput(key);
			yield break;
		}

		GeneralItem item = MarketDataInterface.GetGeneralItem(currentHairType);
		int payment = int.Parse(item.database("Payment"));

		// The item's Payment field becomes a PurchaseType. Gold is priced in coins, and every
		// other value is priced in star dust.
		PurchaseType purType = (PurchaseType)payment;
		int budget = 0;
		bool canBuy = false;
		if (purType == PurchaseType.Gold) {
			this.goldBase.layer = 8;
			this.starBase.layer = 0;
			budget = int.Parse(item.database("PayMoney"));
			if (AccountDataStore.accountData.Coin >= budget)
				canBuy = true;
		} else {
			this.goldBase.layer = 0;
			this.starBase.layer = 8;
			// A StarDustTime of "0" selects the unlimited star-dust price; any other value selects
			// the limited price.
			if (item.database("StarDustTime") == "0")
				budget = int.Parse(item.database("UnlimitedStarDustPrice"));
			else
				budget = int.Parse(item.database("LimitedStarDustPrice"));
			
			if (AccountDataStore.accountData.Star >= budget)
				canBuy = true;
		}
		
		if (canBuy)
			this.currentPayment.color = this.paymentColor;
		else
			this.currentPayment.color = MagicConstants.DisableColor;
		// With a budget of 150 the label reads "150", shown in the disabled color when the coin or
		// star balance is below 150.
		this.currentPayment.Text = string.Empty + budget;
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	private void Cancel() {
		this.OnClick_Close();
	}
	
	private void GoBuyStar(IUIObject obj) {
		EventBroadCaster.instance.RefMainUI.OnClick_GoBuyStar();
	}
	
	/// <summary>
	/// When the config is unchanged the page just closes. Otherwise the purchase rules pick one of
	/// three outcomes: a not-enough-coins dialog, a not-enough-star-dust dialog, or a buy dialog.
	/// </summary>
	private void Apply() {
		string newConfig = this.avatarObject.GetConfig();
		if (newConfig == this.mainConfig) {
			this.OnClick_Close();
		} else {
			GeneralItem item = MarketDataInterface.GetGeneralItem(currentHairType);
			MarketItem data = MarketDataInterface.GetItem(currentHairType);

			// IsPurchasable receives data by ref, and the dialog chosen after it depends on
			// data.purchaseType; a type that is neither Gold nor StarDust shows no dialog.
			if (!ItemLimitRules.IsPurchasable(AccountDataStore.accountData, item, ref data)) {
				ConfirmController param = null;
				
				if (data.purchaseType == PurchaseType.Gold) {
					param = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NotEnoughCoin");
					param.SetItem(item);
				} else if (data.purchaseType == PurchaseType.StarDust) {
					param = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NotEnoughStar");
					param.SetDelegate_yes(new EZValueChangedDelegate(this.GoBuyStar));
					param.SetItem(item);
				}
			} else {
				ConfirmController param = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Buy");

				param.SetItem(item);
				param.SetDelegate_yes(new EZValueChangedDelegate(this.Apply_Confirm));
			}
		}
	}
	
	private void Apply_Confirm(IUIObject obj) {
		AvatarObject mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;
		
		// The stored avatar and the main avatar change before the request is sent, without waiting
		// for the server reply.
		AvatarDataStore.SetAvatar_hair(Gender.None, currentHairType, currentHairColor);
		AvatarMaker.instance.MakeAvatar(mainAvatar, AvatarDataStore.SelectedAvatar, true);

		ServerReply reply = RequestInterface.Req_AvatarChangeHair(currentHairType, currentHairColor);
		this.StartCoroutine(this.Apply_(reply));
	}
	
	private IEnumerator Apply_(ServerReply reply) {
		int key = InputDataManagerReal.instance.BlockInput();
		
		AvatarObject mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;
		
		while (mainAvatar.Loading)
			yield return 0;
		
		mainAvatar.BroadcastMessage("ReturnIdle");
		
		// The page closes only once the reply has a packetBundle; this loop has no timeout.
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		InputDataManagerReal.instance.UnBlockInput(key);
		
		this.OnClick_Close();
		
		yield break;
	}

	public void Redesign()
	{
		DRATADEXTapjoySrcipt.tapjoy.showOffers();
	}
}
