/*
 * Each test runs the program against a StandInServer, whose Reply and Serve set what a request
 * gets back and whose Requests gives the text of each request made to one endpoint. AvatarScreen
 * scripts a new-account login, starts the host and returns the screen's callbacks object. The
 * first two tests press controls by name and check the ReqSetAvatar form and the level that
 * follows; the last reaches the village first and loads avatar 555 on a bare object. Every Until
 * result is asserted, so a stall fails the test.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// A new account's avatar screen, reached from the program's start: the choices by its buttons, the name
/// check and ReqSetAvatar to the village, where AvatarLoader and AvatarMaker build the avatar from AvatarDataStore;
/// another player's avatar loaded through ReqAvatar.
/// </summary>
public class AvatarSelectTests : EngineTestBase
{
	/// <summary>
	/// Login reply for account 77 whose avatar has sex 0 and no parts chosen; AvatarScreen asserts
	/// that this reply leads to the AvatarSelect level.
	/// </summary>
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
		// Both conditions are checked, so the cast on the return never yields null once this
		// assert passes.
		Assert.True(Until(() => Application.loadedLevelName == "AvatarSelect" && UnityEngine.Object.FindObjectOfType(typeof(AvatarSelectCallbacks)) != null, 30));
		Frames(5);
		TodaysBonusSeen();
		return (AvatarSelectCallbacks)UnityEngine.Object.FindObjectOfType(typeof(AvatarSelectCallbacks));
	}

	static bool VillageLoaded() { return VillageInitializer.instance != null && VillageInitializer.instance.Complete; }

	/// <summary>The screen's control of that name, pressed once the avatar's last change has loaded.</summary>
	static void Press(AvatarSelectCallbacks ui, string control)
	{
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 10));
		// First throws when no child control has that name, so a renamed control fails here, and
		// Click must also report true.
		Assert.True(System.Linq.Enumerable.First(ui.GetComponentsInChildren<AutoSpriteControlBase>(), c => c.name == control).Click());
	}

	[Fact]
	public void ChosenFemaleAvatarIsSavedAndBuiltInTheVillage()
	{
		using (StandInServer server = new StandInServer())
		{
			AvatarSelectCallbacks ui = AvatarScreen(server);
			Assert.NotEmpty(GameObject.Find("Confirm_Information").GetComponent<ConfirmController>().msg_.Text);
			Press(ui, "id_changeGenderBtn_male");
			Press(ui, "F_Gender_ApplyBtn");
			Press(ui, "part_7010");
			Press(ui, "opt_2");
			Press(ui, "F_Hair_ApplyBtn");
			Press(ui, "part_7026");
			ui.id_field_female.Text = "Marla";
			Press(ui, "Female_ConfirmBtn");
			Assert.True(Until(VillageLoaded, 30));

			string request = Assert.Single(server.Requests("ReqSetAvatar"));
			// body=7058 is never pressed, so the screen supplies it itself; the female choice goes
			// out as sex=2.
			foreach (string field in new[] { "name=Marla", "sex=2", "hair=7010", "hair_opt=2", "face=7026", "body=7058" }) Assert.Contains(field, request);
			Assert.Equal(Gender.Female, AvatarDataStore.SelectedAvatar.gender);
			Assert.Equal(7010, AvatarDataStore.SelectedAvatar.hair);
			// Hair 7010 with option 2 shows as F_hair_b_2 in the built config, while the last
			// test's 7009 with option 2 shows as F_hair_a_2.
			Assert.Contains("hair|F_hair_b_2", VillageInitializer.instance.avatarLoader.avatar.GetConfig());
		}
	}

	[Fact]
	public void NameShorterThanThreeOrLongerThanTwentySixIsRefused()
	{
		using (StandInServer server = new StandInServer())
		{
			AvatarSelectCallbacks ui = AvatarScreen(server);
			ui.id_field_male.Text = "Mo";
			Press(ui, "Male_ConfirmBtn");
			Assert.Equal(" Too Short ", ui.id_warning_message_male.Text);

			// 27 characters, one over the limit of 26, as Mo above is one under 3.
			ui.id_field_male.Text = new string('m', 27);
			Press(ui, "Male_ConfirmBtn");
			Assert.Equal(" Too Long ", ui.id_warning_message_male.Text);

			// Ten frames pass, so a request sent by either refused press would reach the server
			// before the check that none did.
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
