/*
 * Builds a village from queued server replies holding a house and one crop or animal, then moves
 * the shared network tick forward and checks the object's TaskStateProcessor state, counts and
 * visible model parts. LoadVillage queues the village reply and returns the object with objid
 * 5001, the id Obj always writes. After advances NetworkHandler.Tick and runs frames so the
 * processor reacts. DoTask taps an object and waits until the avatar has finished working on it.
 * Each reply is queued before the action that asks for it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Crops and animals as the village makes them from the server's objects (VillageObjectManager,
/// MapLoader, VillageSceneHandler, PlaceableObjectFactory with its templates), their task state
/// run by TaskStateProcessor on NetworkHandler.Tick, and the avatar's tasks sent to the server.
/// </summary>
public class VillageTaskTests : EngineTestBase, IClassFixture<StandInServer>
{
	const int Carrot = 1001;
	const int Chicken = 3001;
	const int Friend = 777;
	/// <summary>
	/// A finished house at 20,20 placed beside the tested object in every loaded village; its objid
	/// 1 keeps it apart from the object LoadVillage looks up.
	/// </summary>
	const string House = "{\"objid\":\"1\",\"vid\":{cid},\"iid\":13000,\"x\":20,\"z\":20,\"r\":0,\"cur_st\":3,\"ctick\":{tick},\"rtick\":0,\"rgw\":0,\"rhv\":0}";

	readonly StandInServer server_;

	public VillageTaskTests(StandInServer server)
	{
		server_ = server;
		// One StandInServer serves every test of this class, so replies queued by an earlier test
		// are dropped here.
		server_.ClearReplies();
	}

	[Fact]
	public void PlantedCropGrowsByStepsOverTime()
	{
		// A carrot growing with rtick 60: below it reaches step 1 by 20 s, step 2 by 35 s and
		// Fruition by 65 s, each After counting on from the last.
		PlaceableObjectCrop crop = (PlaceableObjectCrop)LoadVillage(true, Obj(Carrot, TaskHelper.State.Growing, 60, 0, 1));
		TaskStateProcessor task = crop.taskStateProcessor;
		Transform display = crop.placeableDisplay.transform;

		Assert.Equal(TaskHelper.State.Growing, task.state_);
		Assert.Equal(0, task.GrowingStep);
		Assert.False(Shown(display, "step1"));
		VillageJobsTests.Tap(crop);
		Assert.True(Until(() => crop.placeableWidgetController.CurrentTimedWidget != null, 5));
		Frames(1);
		// With at most 60 s left, the remaining time reads as 0:00 or 0:01 followed by the
		// seconds.
		Assert.Matches(@"^0:0[01]:\d\d$", crop.placeableWidgetController.CurrentTimedWidget.RefGameObject.GetComponent<StateHarvestingWidget_handler>().remainTime.Text);

		After(20);
		Assert.Equal(1, task.GrowingStep);
		Assert.True(Shown(display, "step1"));
		After(15);
		Assert.Equal(2, task.GrowingStep);
		Assert.True(Shown(display, "step2"));
		Assert.False(Shown(display, "step1"));

		After(30);
		Assert.Equal(TaskHelper.State.Fruition, task.state_);
		Assert.True(Shown(display, "step3"));
		Assert.Equal(1, task.GrowCount);

		// A ripe crop left a further 3600 s turns to Rot and swaps its model for the rot part.
		After(3600);
		Assert.Equal(TaskHelper.State.Rot, task.state_);
		Assert.True(Shown(display, "Shared/crop_rot"));
	}

	[Fact]
	public void CropHoldsItsStateThroughRedesignAndCatchesUpAfter()
	{
		PlaceableObjectCrop crop = (PlaceableObjectCrop)LoadVillage(true, Obj(Carrot, TaskHelper.State.Growing, 60, 0, 1));
		TaskStateProcessor task = crop.taskStateProcessor;

		Assert.True(GameObject.Find("RedesignBtn").GetComponent<UIButton>().Click());
		Frames(1);
		Assert.Equal(PlaceableObject.Mode.Redesign, crop.mode);
		// In redesign mode the crop stays Growing past the 60 s it needed; once redesign ends, a
		// few frames bring it to Fruition.
		After(65);
		Assert.Equal(TaskHelper.State.Growing, task.state_);

		Assert.True(GameObject.Find("RedesignCompleteBtn").GetComponent<UIButton>().Click());
		Frames(5);
		Assert.Equal(PlaceableObject.Mode.Scheduled, crop.mode);
		Assert.Equal(TaskHelper.State.Fruition, task.state_);
	}

	[Fact]
	public void FriendsWateringGrowsTheCropHere()
	{
		PlaceableObjectCrop crop = (PlaceableObjectCrop)LoadVillage(false, Obj(Carrot, TaskHelper.State.Ready, 0, 1, 1));
		TaskStateProcessor task = crop.taskStateProcessor;
		// Queued before the tap so the grow request finds it; its bonus rewards put one of item
		// 5101 in the bag and open the visit-bonus confirm.
		server_.Reply("ReqObjGrow", "{\"seed\":{\"ctick\":{ctick}},\"bonusrewards\":{\"exp\":0,\"money\":0,\"items\":[5101],\"stamina\":0,\"star\":0}}");

		DoTask(crop);
		// The grow is requested for the friend's village id, and afterwards the crop is flagged as
		// acted on by a friend and can no longer be reserved.
		Assert.Contains("vid=" + Friend, server_.Requests("ReqObjGrow").Single());
		Assert.Equal(TaskHelper.State.Growing, task.state_);
		Assert.Equal(1, task.GrowCount);
		Assert.True(task.FriendActionFlag);
		Assert.False(crop.CanReserve);
		Assert.NotNull(Shown<GeneralRewardConfirmController>("Confirm_VisitBonus"));
		Assert.Equal(1, BagsInventory.instance.IsAmountItem(5101));
	}

	[Fact]
	public void FriendRevivesARottenCropToRipeAgain()
	{
		PlaceableObjectCrop crop = (PlaceableObjectCrop)LoadVillage(false, Obj(Carrot, TaskHelper.State.Rot, 0, 0, 1));
		TaskStateProcessor task = crop.taskStateProcessor;

		// A friend's task on a rotten crop brings it straight to Fruition with the full 3600 s
		// ripe period, the span the first test waits before rot.
		DoTask(crop);
		Assert.Equal(TaskHelper.State.Fruition, task.state_);
		Assert.Equal(3600f, task.StateTotalTime);
		Assert.True(Shown(crop.placeableDisplay.transform, "step3"));
		Assert.False(Shown(crop.placeableDisplay.transform, "Shared/crop_rot"));
	}

	[Fact]
	public void AnimalWaitsForItsNextFeedWhileFeedsAreLeft()
	{
		// With rgw 1 the chicken starts with GrowCount 2 and after its 120 s waits Ready, while
		// the next test with rgw 0 goes to Harvesting instead.
		PlaceableObjectAnimal animal = (PlaceableObjectAnimal)LoadVillage(true, Obj(Chicken, TaskHelper.State.Growing, 120, 1, 5));
		TaskStateProcessor task = animal.taskStateProcessor;
		Assert.Equal(2, task.GrowCount);

		After(125);
		Assert.Equal(TaskHelper.State.Ready, task.state_);
		Assert.Equal(2, task.GrowCount);
		Assert.True(animal.CanReserve);
	}

	[Fact]
	public void FedUpAnimalRipensRotsAndIsCleanedToTheServersState()
	{
		PlaceableObjectAnimal animal = (PlaceableObjectAnimal)LoadVillage(true, Obj(Chicken, TaskHelper.State.Growing, 120, 0, 5));
		TaskStateProcessor task = animal.taskStateProcessor;

		After(125);
		Assert.Equal(TaskHelper.State.Harvesting, task.state_);
		// Harvesting lasts 300 s and ripeness 7200 s before rot; each After adds 5 s to pass the
		// boundary.
		Assert.Equal(300f, task.StateTotalTime);
		After(305);
		Assert.Equal(TaskHelper.State.Fruition, task.state_);
		After(7205);
		Assert.Equal(TaskHelper.State.Rot, task.state_);

		// The clean reply carries a new obj_stat, Harvesting with 300 s and rhv 4, which the
		// animal takes over.
		server_.Reply("ReqObjClean", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj(Chicken, TaskHelper.State.Harvesting, 300, 0, 4) + "}");
		DoTask(animal);
		// Unity's overloaded == is true for a destroyed object, so this shows cleaning kept the
		// animal.
		Assert.False(animal == null);
		Assert.Equal(TaskHelper.State.Harvesting, task.state_);
		Assert.Equal(1, task.HarvestCount);
	}

	/* ---------- the village as the program builds it ---------- */

	/// <summary>
	/// A tap on the object: the avatar walks to it and works on it until the server's answer is taken.
	/// </summary>
	static void DoTask(PlaceableObject po)
	{
		AvatarController avatar = CharacterMoveHandler.instance.avatarController;
		VillageJobsTests.Tap(po);
		Assert.True(avatar.IsReserved);
		// Done when the object was destroyed, or when the avatar is free and the object is back in
		// Scheduled mode.
		Assert.True(Until(() => po == null || (!avatar.IsReserved && po.mode == PlaceableObject.Mode.Scheduled)));
		Frames(1);
	}


	static string Obj(int iid, TaskHelper.State state, int rtick, int rgw, int rhv)
	{
		return "{\"objid\":\"5001\",\"vid\":{cid},\"iid\":" + iid + ",\"x\":0,\"z\":0,\"r\":0,\"cur_st\":" + (int)state
			+ ",\"ctick\":{ctick},\"rtick\":" + rtick + ",\"rgw\":" + rgw + ",\"rhv\":" + rhv + "}";
	}

	/// <summary>
	/// The program's start to my village holding the given object, or on to the friend's village holding it; returns
	/// the placed object.
	/// </summary>
	PlaceableObject LoadVillage(bool mine, string obj)
	{
		server_.Reply("ReqVillageDataList", "{\"seed\":{\"mtsid\":\"{mtsid}\",\"cid\":{cid},\"ctick\":{ctick},\"stick\":{tick},\"ping\":0,\"result\":0},\"obj_list\":{\"objs\":[" + House + "," + obj + "]},\"obslist\":{\"obs\":[],\"ltick\":{tick},\"ltrstick\":{tick}}}");
		StartToVillage(server_);
		// For a friend's village, its info reply is queued before the reload, which is awaited for
		// up to 20 s until the reloader scene is loaded and its initializer reports Complete.
		if (!mine)
		{
			server_.Reply("ReqFrvInfo", "{\"frvinfo\":{\"vid\":" + Friend + ",\"fact\":5,\"fpow\":0,\"aqcnt\":0,\"aqoid\":[],\"aqtype\":[],\"rapexp\":0,\"rapcnt\":0,\"rapact\":0}}");
			SceneLoader.instance.FreindVillageReload(Friend);
			Assert.True(Until(() => Application.loadedLevelName == "VillageReloader" && VillageInitializer.instance != null && VillageInitializer.instance.Complete, 20));
		}
		return VillageObjectManager.instance.FindObject("5001").po;
	}

	/// <summary>
	/// The server clock moves on by the given seconds; a frame lets the processor see it.
	/// </summary>
	static void After(int seconds)
	{
		// Only the tick moves and no real time passes, so the processor sees the whole jump on its
		// next frames.
		NetworkHandler.instance.Tick = NetworkHandler.instance.Tick + seconds;
		Frames(3);
	}

	static bool Shown(Transform display, string part)
	{
		// Only direct children are compared, by exact name, so Shared/crop_rot must be a child
		// with that literal name; a missing part counts as hidden.
		for (int i = 0; i < display.childCount; i++)
		{
			if (display.GetChild(i).name == part)
				return display.GetChild(i).gameObject.activeSelf;
		}
		return false;
	}
}
