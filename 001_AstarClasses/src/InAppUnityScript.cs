/*
 * Runs in-app purchases for a Unity scene through a billing plugin held in a static field, with a
 * nested callback object that shares all static state with the coroutines. A purchase first sends
 * a "gettid" request to the game server for a transaction id and stores that id with the item id
 * in PlayerPrefs. It then either finishes at once (payment type 2) or calls the plugin's buy,
 * whose BUY_SUCCESS callback records receipt data and starts the "buy" request that settles the
 * purchase. Each server request carries a Base64 JSON payload, the SHA-1 hex of that payload, and
 * a second SHA-1 over user, session and purchase fields. Because the in-progress item id and tid
 * are single static fields, only one purchase is tracked at a time.
 */
using System;
using System.Collections;
using UnityEngine;

public class InAppUnityScript : MonoBehaviour 
{	
	/// <summary>
	/// Static so the nested callback class can reach it. It is only assigned in Start, so the
	/// static entry points here need Start to have run first.
	/// </summary>
	public static InAppUnityPlugin inAppUnityPlugin;
	/// <summary>
	/// Payment mode. Start sets 0 for the google.global market and 2 for unlisted markets. Target
	/// selection sets 1 for GooglePlayBilling, 2 for LebiBilling and -1 otherwise or on failure.
	/// Mode 2 skips the plugin buy step.
	/// </summary>
	private static int mPaymentType;
	
	/// <summary>
	/// Sent as market_aid in every payload and passed to iapInitialize. It is a fixed string for
	/// three markets and the package name for the rest.
	/// </summary>
	public static string inappAID;
	
	/// <summary>
	/// Item id of the purchase in progress. 0 means none, which makes CompletePurchaseStarDust_
	/// skip the server call.
	/// </summary>
	private static int purchasingIid;
	/// <summary>
	/// Transaction id from the server. The value "0" means none was granted, and then
	/// PurchaseStarDust_ never starts a buy.
	/// </summary>
	private static string recievedTid = "0";
	/// <summary>
	/// BUY_SUCCESS fills receipt and signature for GooglePlayBilling, and GetData reads them for a
	/// mode-1 "buy" request. Both are cleared when a new purchase begins.
	/// </summary>
	private static string receipt;
	private static string signature;
	private static int lebiBalance;
	
	/// <summary>
	/// True between StoreStart and StoreEnd.
	/// </summary>
	private static bool isOpened;
	
	private static InAppUnityScript.InAppCB inAppCallback;
	/// <summary>
	/// Holds the same callback instance as inAppCallback.
	/// </summary>
	private static InAppUnityScript.InAppCB Icb;
	
	private static ItemList[] itemList;
	

	public static int getLebiBalance() {
		return lebiBalance;
	}
	/// <summary>
	/// Queries the plugin using the hub's unique user id as decimal text and caches the result for
	/// getLebiBalance.
	/// </summary>
	public static int requestLebiBalance() {
	int uid = GalrarexHub.HubGetUniqueUserID();
	lebiBalance = inAppUnityPlugin.iapRequestBalance("" + uid);
	Debug.Log("requestLebiBalance() - uid : " + uid + ", balance : " + lebiBalance);
	return lebiBalance;
	}
	
	public static InAppUnityScript.InAppCB getCallbackRef () {
		return inAppCallback; 
	}
	

	
	public static int GetPaymentType()
	{
		return mPaymentType;
	}
	public static void SetPaymentType(int type)
	{
		mPaymentType = type;
	}
	
	public static void StoreStart() 
	{
		isOpened = true;
		inAppUnityPlugin.iapStoreStart();
	}
	
	public static void StoreEnd() 
	{
		isOpened = false;
		inAppUnityPlugin.iapStoreEnd();
	}
	
	public static bool IsOpened() {
		return isOpened;
	}
	
	/// <summary>
	/// Builds the single callback object and the plugin, and switches the plugin to its test server
	/// when URLS.FORSALE is false. Then it picks inappAID by market name. Only the google.global
	/// branch and the final else branch set mPaymentType.
	/// </summary>
	void Start () 
	{		
		bool debug = true;
		inAppCallback = new InAppUnityScript.InAppCB();
		Icb = inAppCallback;
		inAppUnityPlugin = new InAppUnityPlugin(inAppCallback, debug, this.gameObject.name);
		
		if (!URLS.FORSALE)
		{
			Debug.Log("InAppUnityScript iapUseTestServer();");
			inAppUnityPlugin.iapUseTestServer();
		}
		
	    if (DRATADEXHubAndroid.MARKET_NAME.Equals("tstore")) {
			
			inappAID = "OA00286562";
			
			string[] pids = new string[]{"0900530292","0900530294","0900530295","0900530296","0900530297"
				,"0900530298","0900530299"};
			
		} else if (DRATADEXHubAndroid.MARKET_NAME.Equals("olleh")) {
			
			inappAID = "81011A60";
			
			string[] pids = new string[]{"0900530292","0900530294","0900530295","0900530296","0900530297"
				,"0900530298","0900530299"};
		} else if (DRATADEXHubAndroid.MARKET_NAME.Equals("oz")) { 
			
			inappAID = "Q02010284216";
			
			string[] pids = new string[]{"0900530292","0900530294","0900530295","0900530296","0900530297"
				,"0900530298","0900530299"};
		} else if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global")) {
			
			inappAID = DRATADEXHubAndroid.GetPackageName();
			
			string[] pids = new string[]{"0900530292","0900530294","0900530295","0900530296","0900530297"
				,"0900530298","0900530299"};
			
			mPaymentType = 0; 
		} else {
			inappAID = DRATADEXHubAndroid.GetPackageName();
			
			string[] pids = new string[]{"0900530292","0900530294","0900530295","0900530296","0900530297"
				,"0900530298","0900530299"};

			mPaymentType = 2;
		}

		// Restores a tid and item id saved by an earlier session, so a later
		// CompletePurchaseStarDust call can still send the "buy" step for them.
		if (PlayerPrefs.HasKey("InAppTid")) {
			recievedTid = PlayerPrefs.GetString("InAppTid");
			purchasingIid = PlayerPrefs.GetInt("InAppIid");
		}
	}
	
	/// <summary>
	/// Passes Unity's pause and resume to the plugin: true means paused, false means resumed.
	/// </summary>
	void OnApplicationPause(bool isPause) {
		
		Debug.Log("alex InAppUnityScript OnApplicationPause(bool isPause : " + isPause + ")");
		if (isPause)
		{
			inAppUnityPlugin.onActivityPaused();
		} else {
			inAppUnityPlugin.onActivityResumed();
		}
		
	}
	
	
	/// <summary>
	/// Runs as a coroutine because the server reply is awaited over several frames.
	/// </summary>
	public void PurchaseStarDust(int iid) {
		
		Debug.Log("alex InAppUnityScript : PurchaseStarDust(int iid : " + iid + ")");
		StartCoroutine( PurchaseStarDust_(iid) );
	}
	
	private IEnumerator PurchaseStarDust_(int iid) {
		
		// Touch input stays blocked for the whole flow; the same key unblocks it at the end.
		int key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		
		// A "gettid" request always carries tid "0", and the reply supplies the real one.
		string type = "gettid";
		string data = GetData(iid, type, "0");
		string hash = GetHash(data);
		string verify = GetVerify(iid, type, "0");
		
		ServerReply reply = RequestInterface.Req_ProcPurchaseAndroid(iid, data, hash, verify);
		
		Debug.Log("alex - serverReply ? in PurchaseStarDust" + reply);
		Debug.Log("alex is Entered inAppUnityScript 194");
		// Checks once per frame until the server reply fills packetBundle; input stays blocked
		// while waiting.
		while(reply.packetBundle == null){
			yield return 0;
		}
		
		recievedTid = reply.packetBundle.purchaseandroid.tid;
		Debug.Log("alex InAppUnityScript_tid : " + recievedTid);
		
		GeneralItem gitem = MarketDataInterface.GetGeneralItem(iid);
		
		string inappcode = gitem.database("InappCode");
		
		// if pid does not start with 0, add one for pid
		if (!inappcode.StartsWith("0") && DRATADEXHubAndroid.MARKET_NAME.Equals("tstore")) {
			// For example, code 123 becomes 0123 on tstore, and the same rule in GetData keeps
			// both in agreement.
			inappcode = "0" + inappcode;
		}
		
		// Only a granted tid leads to a buy. With "0", the flow goes straight to saving and
		// unblocking.
		if (recievedTid != "0") {
			
			Debug.Log(
				"InAppUnityScript :iapBuyItem(pid : " + inappcode + ", 1" +
				", DRATADEXHubAndroid.currentUser.uid : " + DRATADEXHubAndroid.currentUser.uid +
				",  recievedTid : " + recievedTid
				);
			
			purchasingIid = iid;
			// Clears the previous purchase's receipt data so a new "buy" payload cannot carry it
			// before BUY_SUCCESS sets fresh values.
			receipt = null;
			signature = null;
			
			Debug.Log("robin - receipt !=  " + receipt);
			Debug.Log("robin - signature !=  " + signature);
			
			Debug.Log("sam - GetpaymentType ? " + GetPaymentType());
			
			// Mode 2 sends the server "buy" request immediately, and that step shows the result.
			// Other modes pass the server tid to the plugin as the order key and wait for
			// BUY_SUCCESS.
			if (GetPaymentType() == 2) {
			CompletePurchaseStarDust();
			}
			else {
				Debug.Log("sam  recievedTid ? : " + recievedTid);
			
				inAppUnityPlugin.iapBuyItem(inappcode, 1, DRATADEXHubAndroid.currentUser.uid, recievedTid);
	            Debug.Log("sam - iapButItem in PurchaseStarDust_ line 225" );
				Debug.Log("alex inappcode is - ? : " + inappcode);
				
			}
		}
		
		// Saves the tid and item id even when the tid is "0", replacing any earlier pair, so Start
		// can restore them. CompletePurchaseStarDust_ deletes these keys after its server step.
		if (PlayerPrefs.HasKey("InAppTid")) {
			PlayerPrefs.DeleteKey("InAppTid");
			PlayerPrefs.DeleteKey("InAppIid");
		}
		PlayerPrefs.SetString("InAppTid", recievedTid);
		PlayerPrefs.SetInt("InAppIid", iid);
		PlayerPrefs.Save();
		
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	public void CompletePurchaseStarDust() {
		StartCoroutine( CompletePurchaseStarDust_() );
	}
	
	/// <summary>
	/// Sends the "buy" request for purchasingIid with the stored tid; for mode 1 on google.global,
	/// the payload also carries the receipt and signature.
	/// </summary>
	private IEnumerator CompletePurchaseStarDust_() {
		
		int key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		
		if (purchasingIid != 0) {
			
 			string type = "buy";
			
			string data = GetData(purchasingIid, type, recievedTid);
			string hash = GetHash(data);
			string verify = GetVerify(purchasingIid, type, recievedTid);
			
			ServerReply reply = RequestInterface.Req_ProcPurchaseAndroid(purchasingIid, data, hash, verify);
			
			Debug.Log("alex is Entered inAppUnityScript 256");
			while(reply.packetBundle == null)
			{
				yield return 0;
			}
			
			// Only mode 2 reports the outcome here. A val of 1 shows the success message with a
			// freshly requested balance; any other value shows the failure message.
			if (GetPaymentType() == 2) {
				if (reply.packetBundle.purchaseandroid.val == 1) {
					Debug.Log("alex reply.packetBundle.purchaseandroid.val is 1 - success ");

					ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
				    confirm.SetHideYesBtn(false);
		            confirm.SetMsg(LanguagePack.Lang.MsgString(182), LanguagePack.Lang.MsgString(181) + " : " + requestLebiBalance());
				}
				else {
					Debug.Log("alex reply.packetBundle.purchaseandroid.val is 0 - failed ");
					ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
				    confirm.SetHideYesBtn(false);
					confirm.SetMsg(LanguagePack.Lang.MsgString(183), LanguagePack.Lang.MsgString(33));
					
				}
						
			}
			
            // Reset so a repeated call sends nothing until a new purchase sets the item id.
            purchasingIid = 0;
		
		}
		// The saved keys are removed even when no request was sent.
		if (PlayerPrefs.HasKey("InAppTid")) {
			PlayerPrefs.DeleteKey("InAppTid");
			PlayerPrefs.DeleteKey("InAppIid");
		}
		
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	

	/// <summary>
	/// Builds the request payload. It reads the item's code, group, price and English name from
	/// market data, then adds user, app, device and locale fields, serializes them to JSON, and
	/// returns the UTF-8 bytes of that JSON in Base64.
	/// </summary>
	public static string GetData(int iid, string type, string tid) {	
		GeneralItem g = MarketDataInterface.GetGeneralItem(iid);
		
		string pid = g.database("InappCode");
		
		 //if pid does not start with 0, add one for pid
        if (!pid.StartsWith("0") && DRATADEXHubAndroid.MARKET_NAME.Equals("tstore")) {
            pid = "0" + pid;
        }
		
		string groupcode = g.database("GroupCode");
		string price = g.database("UnlimitedCashPrice");
		string name = g.database("EnglishName");
		
        JSONObject obj = new JSONObject();
 
        // google.global maps to "google" in mode 1 and "google_cn" otherwise, and google.cn maps
        // to "google_cn"; other names pass through. GetVerify repeats this mapping, so both must
        // change together to name the same market.
        if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global")) {
            if (GetPaymentType() == 1) {
                obj.AddField("market", "google");
            } else {
                obj.AddField("market", "google_cn");
            }
        } else if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.cn")) {
            obj.AddField("market", "google_cn");
        } else {
            obj.AddField("market", DRATADEXHubAndroid.MARKET_NAME);
        }

        obj.AddField("type", type);
        obj.AddField("uid", DRATADEXHubAndroid.currentUser.uid);
        obj.AddField("tid", tid);
        obj.AddField("appid", DRATADEXHubAndroid.APP_ID);
        obj.AddField("gameindex", DRATADEXHubAndroid.GAME_INDEX);
        obj.AddField("groupcode", groupcode);
        obj.AddField("market_aid", inappAID);
        obj.AddField("product_id", pid);
        obj.AddField("product_name", name);
        obj.AddField("product_price", price);
        obj.AddField("currency", DRATADEXHubAndroid.CURRENCY);
        // Separators are stripped, so "AA:BB-CC" becomes "AABBCC".
        obj.AddField("macid", AndroidDevice.Macaddress.Replace(":", string.Empty).Replace("-", string.Empty));
        obj.AddField("androidid", AndroidDevice.AndroidID);
        obj.AddField("mdn", AndroidDevice.PhoneNumber);

        // Falls back to MagicConstants.BinaryVersion when the device reports "unknown".
        if (AndroidDevice.AppVersion.Equals("unknown")) {
            obj.AddField("appver", MagicConstants.BinaryVersion);
        } else {
            obj.AddField("appver", AndroidDevice.AppVersion);
        }

        obj.AddField("osver", AndroidDevice.OsVersion);
        obj.AddField("devicename", AndroidDevice.DeviceName);
        obj.AddField("lang_game", GlobalOptions.SelectedLanguageCode);
        obj.AddField("lang_device", AndroidDevice.LanguageCode);
        obj.AddField("country_hub", DRATADEXHubAndroid.currentUser.country_code);
        obj.AddField("country_device", AndroidDevice.CountryCode);
        obj.AddField("market_tid", string.Empty);

        // Receipt and signature are sent only for a "buy" request on google.global in mode 1;
        // every other request sends empty strings.
        if (type.Equals("buy") && DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") && GetPaymentType() == 1) {
            obj.AddField("tdata", receipt);
            obj.AddField("signature", signature);
        } else {
            obj.AddField("tdata", string.Empty);
            obj.AddField("signature", string.Empty);
        }
		
        // For example, JSON text {"a":1} becomes eyJhIjoxfQ==.
        byte[] bytesToEncode =  System.Text.Encoding.UTF8.GetBytes(obj.ToString()); 
		var encodedText = System.Convert.ToBase64String(bytesToEncode);
		
        return encodedText;
	}
	
	/// <summary>
	/// BitConverter writes pairs such as "A1-B2", so dashes are removed and letters lowered, giving
	/// 40 lowercase hex characters.
	/// </summary>
	public static string GetHash(string data) {
		System.Security.Cryptography.HashAlgorithm sha = new System.Security.Cryptography.SHA1CryptoServiceProvider(); 
		
		byte[] str = System.Text.Encoding.UTF8.GetBytes(data);
		return System.BitConverter.ToString(sha.ComputeHash(str)).Replace("-", string.Empty).ToLower();   
	}
	
	/// <summary>
	/// Hashes the concatenation of uid, a hub label chosen by URLS.FORSALE, NetworkHandler's mtsid
	/// and cid, the item id, the market name, the type and the tid, with no separators. For
	/// example, iid 7, type "buy" and tid "55" append "buy55" after the market name, with the 7
	/// placed before that name.
	/// </summary>
	public static string GetVerify(int iid, string type, string tid) {
		string hub;
		if (URLS.FORSALE) {
			hub = "magictree_real";
		} else {
			hub = "magictree_dev";
		}
		Debug.Log("Alex uid Check" + DRATADEXHubAndroid.currentUser.uid);
		
        string marketName;
        System.Security.Cryptography.HashAlgorithm sha = new System.Security.Cryptography.SHA1CryptoServiceProvider(); 
        if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global")) {
			if (GetPaymentType() == 1) {
                marketName = "google";
            } else {
                marketName = "google_cn";
            }
        } else if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.cn")) {
            marketName = "google_cn";
        } else {
            marketName = DRATADEXHubAndroid.MARKET_NAME;
        }
		
		// Field order changes the digest, so this sequence must not be rearranged.
		byte[] str = System.Text.Encoding.UTF8.GetBytes(DRATADEXHubAndroid.currentUser.uid
														+ hub 
		                                                + NetworkHandler.instance.mtsid 
		                                                + NetworkHandler.instance.cid  
		                                                + iid 
		                                                + marketName 
		                                                + type 
		                                                + tid);
		return System.BitConverter.ToString(sha.ComputeHash(str)).Replace("-", string.Empty).ToLower();   
	}
	
	/// <summary>
	/// As a nested class it writes the outer static fields directly, which is how plugin events
	/// reach the purchase flow.
	/// </summary>
	public class InAppCB : IInAppCallback, ILicenseCallback, ISelectTargetCallback {
		
		byte[] bytesToEncode;
		
		public InAppCB() {}
		
		/// <summary>
		/// stateValue must be an ItemList array with at least quantity entries. The entries are
		/// only logged.
		/// </summary>
		public void GET_ITEM_LIST(string pid, int quantity, string hubuid, string orderKey, object stateValue) {
			UnityEngine.Debug.Log("inAppCB GET_ITEM_LIST");
			
			ItemList[] newItemList = (ItemList[]) stateValue;
			
			for(int x = 0; x < quantity; x++)
			{
				Debug.Log("inAppCB itemList[" + x + "] (pid) : " + newItemList[x].productID);
				Debug.Log("inAppCB itemList[" + x + "] (price)    : " + newItemList[x].formattedString);
				Debug.Log("inAppCB itemList[" + x + "] (itemname) : " + newItemList[x].localizedTitle);
				Debug.Log("inAppCB itemList[" + x + "] (itemdiv)  : " + newItemList[x].localizedDescription);
			}
			Debug.Log("alex, is Entered? in GET_ITEM_LIST");
		}
		
		public void BUY_SUCCESS(string pid, int quantity, string hubuid, string orderKey, object stateValue) {
			
			Debug.Log("sam inAppCB BUY_SUCCESS");
			Debug.Log("sam inAppCB PID : " + pid);
			Debug.Log("sam inAppCB quantity : " + quantity);
			Debug.Log("sam inAppCB hubuid : " + hubuid);
			Debug.Log("sam inAppCB orderKey : " + orderKey);
			
			// stateValue is a string array indexed by the plugin constants. Slot 0 holds the store
			// code as text, and Int32.Parse throws if that text is not numeric.
			string[] successStateValue = ((string[]) stateValue) ;
			
			JSONObject googlepayResult = null;

			
			Debug.Log("sam stateValue MARKET_NAME : " + successStateValue[1]);
			
			JSONObject jsonObject = null;
			switch(Int32.Parse(successStateValue[0])) {
			case InAppUnityPlugin.GooglePlayBilling :
				Debug.Log("alex in googlePlayBilling case");
				Debug.Log("sam SuccessStateValue[googleplay_receipt]?? " + successStateValue[InAppUnityPlugin.GOOGLEPLAY_RECEIPT]);
				
				// The raw receipt is parsed as JSON. Entry 4 of its list becomes googlepayResult,
				// and entry 0 replaces jsonObject. Any exception from these lookups is caught and
				// logged, which leaves googlepayResult null.
				jsonObject = new JSONObject(successStateValue[InAppUnityPlugin.GOOGLEPLAY_RECEIPT]);
			
				Debug.Log("alex pass Jsonobject line 433");
			try
			{	
				Debug.Log("sam - recievedTid " + recievedTid);
				
				googlepayResult =  (JSONObject) jsonObject.list[4];
				
				Debug.Log("sam in JspurchaseState ? - " + googlepayResult);
				
				jsonObject = (JSONObject) jsonObject.list[0];
				Debug.Log("sam pass jobj.ToString???  -  " + jsonObject);
			}
			catch(Exception)
			{
				Debug.Log("sam Exception !!! in 459 inAppUnityScript " + this.ToString());
			}	
				
				Debug.Log("alex - successStateValue Market Num : " + Int32.Parse(successStateValue[0]));
				Debug.Log("alex - InAppUnityPlugin.GooglePlayBilling : " + InAppUnityPlugin.GooglePlayBilling);
				
		        // The stored receipt is the Base64 of the whole raw receipt string, not the parsed
		        // entry; the signature is kept as given.
		        bytesToEncode = System.Text.Encoding.UTF8.GetBytes(successStateValue[InAppUnityPlugin.GOOGLEPLAY_RECEIPT]);
		         receipt = System.Convert.ToBase64String(bytesToEncode);
				signature = successStateValue[InAppUnityPlugin.GOOGLEPLAY_SIGNATURE];
				break;
			// The remaining stores only log their slots and set no state.
			case InAppUnityPlugin.TstoreBilling :
				Debug.Log("stateValue TSTORE_TID : " + successStateValue[InAppUnityPlugin.TSTORE_TID]);
				Debug.Log("stateValue TSTORE_DATELOCAL : " + successStateValue[InAppUnityPlugin.TSTORE_DATELOCAL]);
				break;
			case InAppUnityPlugin.ollehMarketBilling :
				Debug.Log("stateValue OLLEHMARKET_TRANSACTIONID : " + successStateValue[InAppUnityPlugin.OLLEHMARKET_TRANSACTIONID]);
				Debug.Log("stateValue OLLEHMARKET_DATELOCAL : " + successStateValue[InAppUnityPlugin.OLLEHMARKET_DATELOCAL]);
				break;
			case InAppUnityPlugin.OZstoreBilling :
				Debug.Log("stateValue OZSTORE_DATELOCAL : " + successStateValue[InAppUnityPlugin.OZSTORE_DATELOCAL]);
				break;
			case InAppUnityPlugin.ThirdPartyBilling :
				Debug.Log("stateValue THIRDPARTY_ORDERKEY : " + successStateValue[InAppUnityPlugin.THIRDPARTY_ORDERKEY]);
				break;
			case InAppUnityPlugin.qiipBilling :
				Debug.Log("stateValue QIIP_DATELOCAL : " + successStateValue[InAppUnityPlugin.QIIP_DATELOCAL]);
				break;
			case InAppUnityPlugin.HamiBilling :
				Debug.Log("stateValue HAMI_DATELOCAL : " + successStateValue[InAppUnityPlugin.HAMI_DATELOCAL]);
				break;
			case InAppUnityPlugin.LebiBilling :
				Debug.Log("stateValue LEBI_BILLINGNUM : " + successStateValue[InAppUnityPlugin.LEBI_BILLINGNUM]);
				break;
			case InAppUnityPlugin.PlasmaBilling :
				Debug.Log("stateValue PLASMA_PAYMENTID : " + successStateValue[InAppUnityPlugin.PLASMA_PAYMENTID]);
				Debug.Log("stateValue PLASMA_PURCHASEID : " + successStateValue[InAppUnityPlugin.PLASMA_PURCHASEID]);
				Debug.Log("stateValue PLASMA_ITEMID : " + successStateValue[InAppUnityPlugin.PLASMA_ITEMID]);
				Debug.Log("stateValue PLASMA_VERIFYURL : " + successStateValue[InAppUnityPlugin.PLASMA_VERIFYURL]);
				Debug.Log("stateValue PLASMA_PARAM1 : " + successStateValue[InAppUnityPlugin.PLASMA_PARAM1]);
				Debug.Log("stateValue PLASMA_PARAM2 : " + successStateValue[InAppUnityPlugin.PLASMA_PARAM2]);
				Debug.Log("stateValue PLASMA_PARAM3 : " + successStateValue[InAppUnityPlugin.PLASMA_PARAM3]);
				break;
			case InAppUnityPlugin.AmazonBilling :
				Debug.Log("stateValue AMAZON_PRODUCTID : " + successStateValue[InAppUnityPlugin.AMAZON_PRODUCTID]);
				Debug.Log("stateValue AMAZON_USERID : " + successStateValue[InAppUnityPlugin.AMAZON_USERID]);
				Debug.Log("stateValue AMAZON_PURCHASETOKEN : " + successStateValue[InAppUnityPlugin.AMAZON_PURCHASETOKEN]);
				Debug.Log("stateValue AMAZON_REQUESTID : " + successStateValue[InAppUnityPlugin.AMAZON_REQUESTID]);
				break;
			case InAppUnityPlugin.KDDIBilling :
				Debug.Log("stateValue KDDI_TRANSACTION : " + successStateValue[InAppUnityPlugin.KDDI_TRANSACTION]);
				Debug.Log("stateValue KDDI_SIGNATURE : " + successStateValue[InAppUnityPlugin.KDDI_SIGNATURE]);
				break;
			case InAppUnityPlugin.MMBilling :
				Debug.Log("stateValue MM_ORDERID : " + successStateValue[InAppUnityPlugin.MM_ORDERID]);
				Debug.Log("stateValue MM_PURCHASEDATE : " + successStateValue[InAppUnityPlugin.MM_PURCHASEDATE]);
				break;
			default:
				break;
			}
			
			Debug.Log("alex - successStateValue Market Num : " + Int32.Parse(successStateValue[0]));
			Debug.Log("alex - InAppUnityPlugin.GooglePlayBilling : " + InAppUnityPlugin.GooglePlayBilling);
		 
			// For GooglePlayBilling, a googlepayResult number of 0 starts the server "buy" step;
			// any other number shows the failure message and sends nothing. All other store codes
			// start the server step directly.
			if(Int32.Parse(successStateValue[0]) == InAppUnityPlugin.GooglePlayBilling )
			{		
				Debug.Log("alex - in succesStateValue == googlePlaybilling ( 15 == 15)");
				
                if (googlepayResult.n == 0){
					Debug.Log("alex if Really succeeded");
				// The callback has no reference to the component, so it looks up the GameObject
				// named "AndroidCallback", which must carry an InAppUnityScript.
				GameObject PlugInObject = GameObject.Find("AndroidCallback");
				InAppUnityScript pluginScript = PlugInObject.GetComponent<InAppUnityScript>();
				
				Debug.Log("alex CompletePurchaseStartDust soon");
				
				pluginScript.CompletePurchaseStarDust();
				
				Debug.Log("alex This message in Really Succeeded");   
				}
				else {
					Debug.Log("alex something wrong if you can see this massege ... ");
				    
		           ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
				   confirm.SetHideYesBtn(false);
		           confirm.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(33));
				}
			
			}else {
				GameObject PlugInObject = GameObject.Find("AndroidCallback");
				InAppUnityScript pluginScript = PlugInObject.GetComponent<InAppUnityScript>();
				
				pluginScript.CompletePurchaseStarDust();
			}
		
			// Runs on every path, after the server step has started but before its reply arrives.
			inAppUnityPlugin.iapBuyFinish();
		}
		
		public void BUY_FAILED(string pid, int quantity, string hubuid, string orderKey, object stateValue) {
			Debug.Log("inAppCB BUY_FAILED");
			Debug.Log("inAppCB PID : " + pid);
			Debug.Log("inAppCB quantity : " + quantity);
			Debug.Log("inAppCB hubuid : " + hubuid);
			Debug.Log("inAppCB orderKey : " + orderKey);
			
			// stateValue must be an ErrorStateValue. A failure is only logged, and purchasingIid
			// and the saved tid stay as they were.
			ErrorStateValue errorStateValue = ((ErrorStateValue) stateValue) ;
			Debug.Log("stateValue errorCode : " + errorStateValue.errorCode);
			Debug.Log("stateValue errorValue : " + errorStateValue.errorValue);
			Debug.Log("stateValue errorMsg : " + errorStateValue.errorMsg);
		}
		
		/// <summary>
		/// A cancel is only logged and changes no state.
		/// </summary>
		public void BUY_CANCELED(string pid, int quantity, string hubuid, string orderKey, object stateValue) {
			Debug.Log("inAppCB BUY_CANCELED");
			Debug.Log("inAppCB PID : " + pid);
			Debug.Log("inAppCB quantity : " + quantity);
			Debug.Log("inAppCB hubuid : " + hubuid);
			Debug.Log("inAppCB orderKey : " + orderKey);
			Debug.Log("inAppCB stateValue : " + stateValue);
		}
		
		public void RESTORE_SUCCESS(string pid, int quantity, string hubuid, string orderKey, object stateValue) {
			
			Debug.Log("inAppCB RESTORE_SUCCESS");
			Debug.Log("inAppCB PID : " + pid);
			Debug.Log("inAppCB quantity : " + quantity);
			Debug.Log("inAppCB hubuid : " + hubuid);
			Debug.Log("inAppCB orderKey : " + orderKey);
			
			// Same array layout as in BUY_SUCCESS. Here every store, GooglePlayBilling included,
			// is only logged.
			string[] successStateValue = ((string[]) stateValue) ;
						
			Debug.Log("stateValue MARKET_NAME : " + successStateValue[InAppUnityPlugin.MARKET_NAME]);

			switch(Int32.Parse(successStateValue[0])) { 

			case InAppUnityPlugin.GooglePlayBilling :
				Debug.Log("stateValue GOOGLEPLAY_RECEIPT : " + successStateValue[InAppUnityPlugin.GOOGLEPLAY_RECEIPT]);
				Debug.Log("stateValue GOOGLEPLAY_SIGNATURE : " + successStateValue[InAppUnityPlugin.GOOGLEPLAY_SIGNATURE]);
				break;
			case InAppUnityPlugin.TstoreBilling :
				Debug.Log("stateValue TSTORE_TID : " + successStateValue[InAppUnityPlugin.TSTORE_TID]);
				Debug.Log("stateValue TSTORE_DATELOCAL : " + successStateValue[InAppUnityPlugin.TSTORE_DATELOCAL]);
				break;
			case InAppUnityPlugin.ollehMarketBilling :
				Debug.Log("stateValue OLLEHMARKET_TRANSACTIONID : " + successStateValue[InAppUnityPlugin.OLLEHMARKET_TRANSACTIONID]);
				Debug.Log("stateValue OLLEHMARKET_DATELOCAL : " + successStateValue[InAppUnityPlugin.OLLEHMARKET_DATELOCAL]);
				break;
			case InAppUnityPlugin.OZstoreBilling :
				Debug.Log("stateValue OZSTORE_DATELOCAL : " + successStateValue[InAppUnityPlugin.OZSTORE_DATELOCAL]);
				break;
			case InAppUnityPlugin.ThirdPartyBilling :
				Debug.Log("stateValue THIRDPARTY_ORDERKEY : " + successStateValue[InAppUnityPlugin.THIRDPARTY_ORDERKEY]);
				break;
			case InAppUnityPlugin.qiipBilling :
				Debug.Log("stateValue QIIP_DATELOCAL : " + successStateValue[InAppUnityPlugin.QIIP_DATELOCAL]);
				break;
			case InAppUnityPlugin.HamiBilling :
				Debug.Log("stateValue HAMI_DATELOCAL : " + successStateValue[InAppUnityPlugin.HAMI_DATELOCAL]);
				break;
			case InAppUnityPlugin.LebiBilling :
				Debug.Log("stateValue LEBI_BILLINGNUM : " + successStateValue[InAppUnityPlugin.LEBI_BILLINGNUM]);
				break;
			case InAppUnityPlugin.PlasmaBilling :
				Debug.Log("stateValue PLASMA_PAYMENTID : " + successStateValue[InAppUnityPlugin.PLASMA_PAYMENTID]);
				Debug.Log("stateValue PLASMA_PURCHASEID : " + successStateValue[InAppUnityPlugin.PLASMA_PURCHASEID]);
				Debug.Log("stateValue PLASMA_ITEMID : " + successStateValue[InAppUnityPlugin.PLASMA_ITEMID]);
				Debug.Log("stateValue PLASMA_VERIFYURL : " + successStateValue[InAppUnityPlugin.PLASMA_VERIFYURL]);
				Debug.Log("stateValue PLASMA_PARAM1 : " + successStateValue[InAppUnityPlugin.PLASMA_PARAM1]);
				Debug.Log("stateValue PLASMA_PARAM2 : " + successStateValue[InAppUnityPlugin.PLASMA_PARAM2]);
				Debug.Log("stateValue PLASMA_PARAM3 : " + successStateValue[InAppUnityPlugin.PLASMA_PARAM3]);
				break;
			case InAppUnityPlugin.AmazonBilling :
				Debug.Log("stateValue AMAZON_PRODUCTID : " + successStateValue[InAppUnityPlugin.AMAZON_PRODUCTID]);
				Debug.Log("stateValue AMAZON_USERID : " + successStateValue[InAppUnityPlugin.AMAZON_USERID]);
				Debug.Log("stateValue AMAZON_PURCHASETOKEN : " + successStateValue[InAppUnityPlugin.AMAZON_PURCHASETOKEN]);
				Debug.Log("stateValue AMAZON_REQUESTID : " + successStateValue[InAppUnityPlugin.AMAZON_REQUESTID]);
				break;
			case InAppUnityPlugin.KDDIBilling :
				Debug.Log("stateValue KDDI_TRANSACTION : " + successStateValue[InAppUnityPlugin.KDDI_TRANSACTION]);
				Debug.Log("stateValue KDDI_SIGNATURE : " + successStateValue[InAppUnityPlugin.KDDI_SIGNATURE]);
				break;
			case InAppUnityPlugin.MMBilling :
				Debug.Log("stateValue MM_ORDERID : " + successStateValue[InAppUnityPlugin.MM_ORDERID]);
				Debug.Log("stateValue MM_PURCHASEDATE : " + successStateValue[InAppUnityPlugin.MM_PURCHASEDATE]);
				break;
			default:
				break;
			}
			
		}
		
		/// <summary>
		/// License results are logged and change no state.
		/// </summary>
		public void AUTHORIZE_LICENSE_SUCCESS(object stateValue) {
		    Debug.Log("alex - AUTHORIZE_LICENSE_SUCCESS " + stateValue);
		    
		}
		public void AUTHORIZE_LICENSE_FAILED(object stateValue) {
		    Debug.Log("alex - AUTHORIZE_LICENSE_FAILED " + stateValue);
		}
		
		/// <summary>
		/// Sets the payment mode and initializes the plugin for the chosen store. GooglePlayBilling
		/// uses the long product ids and mode 1. LebiBilling uses the short numeric codes, sets
		/// CURRENCY to "LB" for later payloads, and uses mode 2. Any other target sets -1 without
		/// initializing.
		/// </summary>
		public void TARGETING_SUCCESS(int target) {

				if(target == InAppUnityPlugin.GooglePlayBilling){
					mPaymentType = 1;
					string[] pids= new string[] {
					"com.galrarex.magictree.normal.freefull.google.global.android.common.star01"
					,"com.galrarex.magictree.normal.freefull.google.global.android.common.star02"
					,"com.galrarex.magictree.normal.freefull.google.global.android.common.star03"
					,"com.galrarex.magictree.normal.freefull.google.global.android.common.star04"
					,"com.galrarex.magictree.normal.freefull.google.global.android.common.star05"
					,"com.galrarex.magictree.normal.freefull.google.global.android.common.star06"
					,"com.galrarex.magictree.normal.freefull.google.global.android.common.star07"
					};
					Debug.Log("Google playbilling initiallize");
					inAppUnityPlugin.iapInitialize(InAppUnityPlugin.GooglePlayBilling, pids, InAppUnityScript.inappAID, false); 
				}
				else if(target == InAppUnityPlugin.LebiBilling){
					mPaymentType = 2;
					
					DRATADEXHubAndroid.CURRENCY = "LB";  
					
					string[] pids = new string[]{"0900530292","0900530294","0900530295","0900530296","0900530297"
						,"0900530298","0900530299"};
					Debug.Log("Lebi Inapp initiallize");
					inAppUnityPlugin.iapInitialize(InAppUnityPlugin.LebiBilling, pids, InAppUnityScript.inappAID, false); 
				}else{
					mPaymentType = -1;
				}
			
		}		
		/// <summary>
		/// A failure sets mode -1, so later purchases take the plugin buy path.
		/// </summary>
		public void TARGETING_FAILED(int error) {
			Debug.Log("robin TARGETING_FAILED " + error);
			mPaymentType = -1;
		}
	}
}

/// <summary>
/// One product entry as logged by GET_ITEM_LIST.
/// </summary>
public class ItemList {	
	public string productID;
	public string formattedString;
	public string localizedTitle;
	public string localizedDescription;
}

/// <summary>
/// Error details cast from stateValue in BUY_FAILED. Each field starts as an empty string.
/// </summary>
public class ErrorStateValue {
	public string errorCode = string.Empty;
	public string errorValue = string.Empty;
	public string errorMsg = string.Empty;
}
