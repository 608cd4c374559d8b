using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Photos on the renderer stand-in: ExportUserPhoto's lookup of a friend's photo key and ProfilePhotoPool's download
/// from the stand-in server.
/// </summary>
public class PhotoTests : EngineTestBase
{
	[Fact]
	public void FriendWithoutAHubOrFacebookPhotoGetsNothingExceptTheNamedAccount()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			ExportUserPhoto.bSearchingPhotoUrl = false;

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
			Assert.Null(pool.GetUserPhoto());

			Assert.True(Until(() => pool.Completed, 5));
			Assert.Equal(server.Url + "photos/mira.png", pool.GetUserPhoto().name);
		}
	}
}
