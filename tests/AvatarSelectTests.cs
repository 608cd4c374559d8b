using System;
using UnityEngine;
using Xunit;

/// <summary>
/// A new account's avatar screen, reached from the program's start: the choices on AvatarSelectCallbacks, the name
/// check and ReqSetAvatar to the village, where AvatarLoader and AvatarMaker build the avatar from AvatarDataStore;
/// another player's avatar loaded through ReqAvatar.
/// </summary>
public class AvatarSelectTests : EngineTestBase
{
	const string NewAccount = "{\"seed\":{\"mtsid\":\"sid77\",\"cid\":77},\"login\":{\"tick\":{tick}},\"avatar\":{\"sex\":0,\"ownercid\":77}}";

	static void ServeVillage(StandInServer server)
	{
		server.Serve("ReqVillageDataList.json", System.IO.File.ReadAllText(StandInServer.RepoFile("host/replies/ReqVillageDataList.json")));
	}

	static AvatarSelectCallbacks AvatarScreen(StandInServer server)
	{
		server.Reply("ReqLoginNew", NewAccount);
		ServeVillage(server);
		Host.Start();
		Assert.True(Until(() => Application.loadedLevelName == "AvatarSelect" && UnityEngine.Object.FindObjectOfType(typeof(AvatarSelectCallbacks)) != null, 30));
		Frames(5);
		TodaysBonusSeen();
		return (AvatarSelectCallbacks)UnityEngine.Object.FindObjectOfType(typeof(AvatarSelectCallbacks));
	}

	static bool VillageLoaded() { return VillageInitializer.instance != null && VillageInitializer.instance.Complete; }

	[Fact]
	public void ChosenFemaleAvatarIsSavedAndBuiltInTheVillage()
	{
		using (StandInServer server = new StandInServer())
		{
			AvatarSelectCallbacks ui = AvatarScreen(server);
			ui.SendMessage("female");
			ui.SendMessage("F_Gender_Apply");
			ui.SendMessage("part_7010");
			ui.SendMessage("F_Hair_Apply");
			ui.SendMessage("part_7026");
			Frames(5);
			ui.id_field_female.Text = "Marla";
			ui.SendMessage("Female_Confirm");
			Assert.True(Until(VillageLoaded, 30));

			string request = Assert.Single(server.Requests("ReqSetAvatar"));
			foreach (string field in new[] { "name=Marla", "sex=2", "hair=7010", "face=7026", "body=7058" }) Assert.Contains(field, request);
			Assert.Equal(Gender.Female, AvatarDataStore.SelectedAvatar.gender);
			Assert.Equal(7010, AvatarDataStore.SelectedAvatar.hair);
			Assert.Contains("hair|F_hair_b_1", VillageInitializer.instance.avatarLoader.avatar.GetConfig());
		}
	}

	[Fact]
	public void NameShorterThanThreeOrLongerThanTwentySixIsRefused()
	{
		using (StandInServer server = new StandInServer())
		{
			AvatarSelectCallbacks ui = AvatarScreen(server);
			ui.id_field_male.Text = "Mo";
			ui.SendMessage("Male_Confirm");
			Assert.Equal(" Too Short ", ui.id_warning_message_male.Text);

			ui.id_field_male.Text = new string('m', 27);
			ui.SendMessage("Male_Confirm");
			Assert.Equal(" Too Long ", ui.id_warning_message_male.Text);

			Frames(10);
			Assert.Empty(server.Requests("ReqSetAvatar"));
			Assert.Equal("AvatarSelect", Application.loadedLevelName);
		}
	}

	[Fact]
	public void AnotherPlayersAvatarIsLoadedFromTheServer()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			server.Reply("ReqAvatar", "{\"avatar\":{\"name\":\"Nell\",\"ownercid\":555,\"sex\":2,\"hair\":7009,\"hair_opt\":2,\"face\":7025,\"face_opt\":1,\"body\":7058,\"acc1\":0,\"acc2\":0,\"hat\":0}}");
			GameObject friend = new GameObject("Friend");
			AvatarLoader loader = friend.AddComponent<AvatarLoader>();
			loader.avatar = friend.AddComponent<AvatarObject>();
			loader.Load(555);
			Frames(1);
			Assert.True(Until(() => !loader.IsLoading, 10));

			Assert.Contains("ownercid=555", Assert.Single(server.Requests("ReqAvatar")));
			Assert.Contains("hair|F_hair_a_2", loader.avatar.GetConfig());
		}
	}
}
