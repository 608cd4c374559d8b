using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What the ads, offerwall, mercury, push and active-user scripts send to the phone's stand-ins: at the program's start,
/// on the friend-visit count and on resume; the goodbye local push.
/// </summary>
public class PhoneServicesTests : EngineTestBase
{
	static string[] CallsSince(int from)
	{
		lock (AndroidJavaObject.calls_) return AndroidJavaObject.calls_.Skip(from).ToArray();
	}

	static int CallCount()
	{
		lock (AndroidJavaObject.calls_) return AndroidJavaObject.calls_.Count;
	}

	[Fact]
	public void StartSetsUpEachServiceSchedulesTheGoodbyePushAndResumeReachesTheAds()
	{
		using (StandInServer server = new StandInServer())
		{
			// The flag is cleared before the start, and the start is then expected to register the
			// goodbye push exactly once.
			GalrarexHub.GoodByeLocalNotification = false;
			int start = CallCount();
			StartToVillage(server);
			string[] calls = CallsSince(start);
			// Assert.Single requires each setup call exactly once, so a repeated call fails as
			// well as a missing one.
			foreach (string call in new[] {
				"MopubUnityPlugin.adCreate(0, 0)", "ChartboostUnityPlugin.install(YOUR_CHARTBOOST_APP_ID, YOUR_CHARTBOOST_APP_SIGNATURE)",
				"ChartboostUnityPlugin.showInterstitial()", "MercuryUnityPlugin.showForNotice(12345678)", "ActiveUserUnityPlugin.start()",
				"OfferwallUnityPlugin.setLogged(True)", "PushUnityPlugin.setPush(3)" })
				Assert.Single(calls, c => c.EndsWith(call));
			string goodbye = Assert.Single(calls, c => c.Contains("PushUnityPlugin.registerLocalpush(99999, MagicTree, "));
			// Only the start and end of the goodbye call are checked, leaving the arguments
			// between them free.
			Assert.EndsWith(", bar, icon, , app, 259200)", goodbye);

			int resume = CallCount();
			// OnApplicationPause(false) is sent straight to the callback object as the resume.
			GameObject.Find("AndroidCallback").SendMessage("OnApplicationPause", false);
			calls = CallsSince(resume);
			Assert.Single(calls, c => c.EndsWith("MopubUnityPlugin.resume()"));
			Assert.Single(calls, c => c.EndsWith("MercuryUnityPlugin.setResumed()"));
		}
	}

	[Fact]
	public void EveryThirdFriendVisitShowsTheInterstitial()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			SceneLoader loader = (SceneLoader)UnityEngine.Object.FindObjectOfType(typeof(SceneLoader));
			EventBroadCaster.instance.RefMainUI.mainSharedScaler = EventBroadCaster.instance.RefMainUI.gameObject.AddComponent<Scaler>();
			int friend = NetworkHandler.instance.CID + 1;
			// The counter is preset to 2. The first visit raises it to 3 without an ad, and the
			// second wraps it to 1 and shows the interstitial once.
			PlayerPrefs.SetInt("Count_LoadingTimes", 2);

			int before = CallCount();
			loader.FreindVillageReload(friend);
			Assert.Equal(3, PlayerPrefs.GetInt("Count_LoadingTimes"));
			Assert.DoesNotContain(CallsSince(before), c => c.EndsWith("showInterstitial()"));

			loader.FreindVillageReload(friend);
			Assert.Equal(1, PlayerPrefs.GetInt("Count_LoadingTimes"));
			Assert.Single(CallsSince(before), c => c.EndsWith("showInterstitial()"));
			// Lets the second reload finish before the server is disposed.
			Assert.True(Until(() => !SceneLoadFunctions.LoadStarted, 5));
		}
	}
}
