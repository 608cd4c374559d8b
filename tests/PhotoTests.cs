/*
 * Covers the friend photo lookup, the pooled profile photo download and the portrait icon writer,
 * each run against a StandInServer. The lookup test resets the searching flag and reads the
 * strings the lookup calls return. The pool test serves one file and polls the pool until it
 * completes. The portrait test sends a mouse-up through OnGUI and waits for the icon files to
 * appear.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Photos on the renderer stand-in: ExportUserPhoto's lookup of a friend's photo key and ProfilePhotoPool's download
/// from the stand-in server; PortraitMaker's icons.
/// </summary>
public class PhotoTests : EngineTestBase
{
	[Fact]
	public void FriendWithoutAHubOrFacebookPhotoGetsNothingExceptTheNamedAccount()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			// Reset first, so the next assertion shows that the lookup itself sets the flag.
			ExportUserPhoto.bSearchingPhotoUrl = false;

			// Account 55 with key "55" gives [NOTHING] and starts a search, while account 56 with
			// key "0" gets its own name back.
			Assert.Equal("[NOTHING]", ExportUserPhoto.GetFriendPhotoImage(new CommunityManager.account_title(55, "Bo", 1, 0, 0, 0, "55", 0, 0, 0)));
			Assert.True(ExportUserPhoto.bSearchingPhotoUrl);
			Assert.Equal("Ahri", ExportUserPhoto.GetFriendPhotoImage(new CommunityManager.account_title(56, "Ahri", 1, 0, 0, 0, "0", 0, 0, 0)));
			Assert.Equal("[NOTHING]", ExportUserPhoto.GetUserPhotoImage("0"));
			Assert.Equal("[NOTHING]", ExportUserPhoto.sPhotoUrl);
		}
	}

	[Fact]
	public void ProfilePhotoIsDownloadedBeforeThePoolHandsItOut()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Serve("photos/mira.png", "png");
			ProfilePhotoPool pool = new GameObject("ProfilePhotoPool").AddComponent<ProfilePhotoPool>();
			pool.GetUserPhoto(server.Url + "photos/mira.png");
			// Before the download completes, the pool hands out null.
			Assert.Null(pool.GetUserPhoto());

			Assert.True(Until(() => pool.Completed, 5));
			// The texture handed out carries its URL as its name.
			Assert.Equal(server.Url + "photos/mira.png", pool.GetUserPhoto().name);
		}
	}
	[Fact]
	public void PortraitMakerWritesAnIconForEachLookNamedAfterItsParts()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			// Icons are written to a PortraitIcons folder beside the data path. The folder is
			// emptied first, so the count and names below come only from this run.
			string icons = System.IO.Path.Combine(Application.dataPath, "../PortraitIcons");
			if (System.IO.Directory.Exists(icons)) System.IO.Directory.Delete(icons, true);
			System.IO.Directory.CreateDirectory(icons);
			PortraitMaker maker = new GameObject("PortraitMaker").AddComponent<PortraitMaker>();
			maker.avatarObject = CharacterMoveHandler.instance.avatarController.GetComponentInChildren<AvatarObject>();
			Frames(1);

			// A mouse-up at (20, 20) is the click that OnGUI reacts to. The shared current event
			// is set back to Layout afterwards, so it does not stay a mouse-up.
			Event.current.type = EventType.MouseUp;
			Event.current.mousePosition = new Vector2(20f, 20f);
			maker.SendMessage("OnGUI");
			Event.current.type = EventType.Layout;
			Assert.True(Until(() => System.IO.Directory.GetFiles(icons).Length >= 3, 10));
			UnityEngine.Object.Destroy(maker.gameObject);
			Frames(1);
			// Names are part numbers joined by underscores. Sorting and taking three keeps the
			// check independent of how many more icons get written.
			Assert.Equal(new[] { "7001_1_7017_1_7049_0_0_0.png", "7001_1_7017_1_7049_0_0_7070.png", "7001_1_7017_1_7050_0_0_0.png" },
				System.IO.Directory.GetFiles(icons).Select(System.IO.Path.GetFileName).OrderBy(f => f).Take(3));
		}
	}
}
