using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Social village jobs: the day's bonus at the village start, a friend's help accepted, a social action in a friend's village.</summary>
public partial class VillageJobsTests
{
	[Fact]
	public void TheFirstVillageStartOfTheDayGivesTheDayBonusAndStampsTheCalendarOnce()
	{
		using (StandInServer server = new StandInServer())
		{
			string[] day = GalrarexHub.GetDeviceDailyData().Split('_');
			int today = int.Parse(day[2]), earlier = today == 1 ? 2 : 1;
			server.Reply("ReqVillageDataList", VillageData(House, ""));
			server.Reply("ReqDayBonusGet", "{\"calendar\":{\"attend\":[" + earlier + "," + today + "],\"recv\":[]},\"dayrewards\":{\"drs\":[{\"bid\":1},{\"bid\":2}]}}");
			Host.Start();
			Assert.True(Until(() => GameObject.Find("Confirm_DailyBonus") != null, 60));
			Assert.Contains("today=" + day[0] + day[1] + day[2] + day[3] + day[4] + " off=" + day[5], Sent(server, "ReqDayBonusGet"));
			DailyBonusCallbacks calendar = (DailyBonusCallbacks)Object.FindObjectOfType(typeof(DailyBonusCallbacks));
			Assert.Equal(2, calendar.GetComponentsInChildren<UIButtonAnimateControl>().Count(s => s.name == "DailyStamp(Clone)"));
			Assert.Equal(1, BagsInventory.instance.IsAmountItem(1001));
			Assert.False(VillageInitializer.instance.Complete);

			Assert.True(GameObject.Find("Confirm_DailyBonus").GetComponent<BonusConfirmController>().yesBtn.Click());
			Assert.True(Until(() => GameObject.Find("Confirm_DailyBingo") != null, 10));
			Assert.Equal(8, calendar.bonusDisplays[0].receivedMark.layer);
			Assert.True(GameObject.Find("Confirm_DailyBingo").GetComponent<BonusConfirmController>().yesBtn.Click());
			Assert.True(Until(() => VillageInitializer.instance != null && VillageInitializer.instance.Complete, 10));
			Assert.True(calendar == null);

			SceneLoader.instance.MyVillageReload();
			Assert.True(Until(() => Application.loadedLevelName == "VillageReloader" && VillageInitializer.instance != null && VillageInitializer.instance.Complete, 20));
			Assert.Single(server.Requests("ReqDayBonusGet"));
			Assert.True(DailyBonusHandler.instance.Completed);
		}
	}
}
