using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// In-app purchase on the billing stand-in (it answers unpaid): the payment target choice the market asks for, a star pack bought
/// from the village, and the pending receipt resent from the title screen until the server answers it.
/// PlatformTests holds the billing stand-in's own unpaid and licence answers.
/// </summary>
public class PurchaseTests : EngineTestBase, IDisposable
{
	readonly StandInServer server_ = new StandInServer();

	public new void Dispose()
	{
		server_.Dispose();
		InAppUnityScript.SetPaymentType(0);
		base.Dispose();
	}

	static int JavaCalls(string call)
	{
		lock (AndroidJavaObject.calls_) return AndroidJavaObject.calls_.Count(c => c.EndsWith(call));
	}

	[Fact]
	public void ChosenPaymentTargetSetsUpGoogleBillingThenAnUnpaidStarPackIsNeitherBoughtNorFinished()
	{
		server_.Reply("ReqProcPurchaseAndroid", "{\"purchaseandroid\":{\"tid\":\"T100\",\"val\":0}}");
		StartToVillage(server_);
		InAppUnityScript.SetPaymentType(0);
		int stars = AccountDataStore.accountData.Star, finished = JavaCalls("iapBuyFinish()");

		InAppUnityScript.inAppUnityPlugin.iapSelectTarget((ISelectTargetCallback)InAppUnityScript.getCallbackRef());
		Assert.True(Until(() => InAppUnityScript.GetPaymentType() != 0, 5));
		Assert.Equal(1, InAppUnityScript.GetPaymentType());

		GameObject.Find("AndroidCallback").GetComponent<InAppUnityScript>().PurchaseStarDust(902);
		Assert.True(Until(() => PlayerPrefs.HasKey("InAppTid"), 5));
		Frames(10);

		string request = Assert.Single(server_.Requests("ReqProcPurchaseAndroid"));
		Assert.Contains("iid=902", request);
		Assert.Equal("T100", PlayerPrefs.GetString("InAppTid"));
		Assert.Equal(stars, AccountDataStore.accountData.Star);
		Assert.Equal(finished, JavaCalls("iapBuyFinish()"));
	}

	[Fact]
	public void PendingReceiptIsKeptUntilTheServerAnswersIt()
	{
		Host.Start();
		Assert.True(Until(() => BaseLoginHandlerWithHub.instance != null && DontDestroyRoot.Exist && GlobalDataStore.instance != null, 20));
		BaseLoginHandlerWithHub login = BaseLoginHandlerWithHub.instance;
		PlayerPrefs.SetString("iAP_Receipt", "R1");
		PlayerPrefs.SetInt("iAP_iid", 902);

		server_.Reply("ReqProcPurchase", "{\"answer\":{\"val\":2,\"str\":\"\"}}");
		login.UnFinished_iAP();
		Assert.True(Until(() => server_.Requests("ReqProcPurchase", 0).Length == 1, 5));
		Frames(10);
		Assert.Equal("R1", PlayerPrefs.GetString("iAP_Receipt"));

		server_.Reply("ReqProcPurchase", "{\"answer\":{\"val\":1,\"str\":\"\"}}");
		login.UnFinished_iAP();
		Assert.True(Until(() => !PlayerPrefs.HasKey("iAP_Receipt"), 5));

		Assert.All(server_.Requests("ReqProcPurchase"), r => Assert.Contains("receipt=R1", r));
		Assert.False(PlayerPrefs.HasKey("iAP_iid"));
	}
}
