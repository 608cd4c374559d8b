/*
 * Checks that UnFinished_iAP resends the receipt stored in PlayerPrefs and clears it only when the
 * server accepts it. The test waits for the login handler, the persistent root and the global data
 * store, then stores receipt R1 with item 902. A val of 2 in the answer keeps both keys, and a val
 * of 1 removes them.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The pending in-app purchase receipt resent from the title screen until the server answers it.
/// </summary>
public class PurchaseTests : EngineTestBase, IDisposable
{
	readonly StandInServer server_ = new StandInServer();

	public new void Dispose()
	{
		server_.Dispose();
		base.Dispose();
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
		// Waits for one recorded request. The frames after it let the reply be handled before the
		// receipt is read.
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
