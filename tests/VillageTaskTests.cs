using System;
using System.IO;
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

	readonly StandInServer server_;
	AvatarController avatar_;

	public VillageTaskTests(StandInServer server)
	{
		server_ = server;
		server_.ClearReplies();
	}

	[Fact]
	public void PlantedCropGrowsByStepsOverTime()
	{
		PlaceableObjectCrop crop = (PlaceableObjectCrop)LoadVillage(true, Obj(Carrot, TaskHelper.State.Growing, 60, 0, 1));
		TaskStateProcessor task = crop.taskStateProcessor;
		Transform display = crop.placeableDisplay.transform;

		Assert.Equal(TaskHelper.State.Growing, task.state_);
		Assert.Equal(0, task.GrowingStep);
		Assert.False(Shown(display, "step1"));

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

		After(3600);
		Assert.Equal(TaskHelper.State.Rot, task.state_);
		Assert.True(Shown(display, "Shared/crop_rot"));
	}

	[Fact]
	public void CropHoldsItsStateThroughRedesignAndCatchesUpAfter()
	{
		PlaceableObjectCrop crop = (PlaceableObjectCrop)LoadVillage(true, Obj(Carrot, TaskHelper.State.Growing, 60, 0, 1));
		TaskStateProcessor task = crop.taskStateProcessor;

		Assert.True(EventBroadCaster.instance.OnRedesign());
		Frames(1);
		Assert.Equal(PlaceableObject.Mode.Redesign, crop.mode);
		After(65);
		Assert.Equal(TaskHelper.State.Growing, task.state_);

		EventBroadCaster.instance.RedesignMode = false;
		Frames(5);
		Assert.Equal(PlaceableObject.Mode.Scheduled, crop.mode);
		Assert.Equal(TaskHelper.State.Fruition, task.state_);
	}

	[Fact]
	public void WateringStartsTheGrowAndHarvestTakesTheRipeCrop()
	{
		PlaceableObjectCrop crop = (PlaceableObjectCrop)LoadVillage(true, Obj(Carrot, TaskHelper.State.Ready, 0, 1, 1));
		TaskStateProcessor task = crop.taskStateProcessor;
		Assert.Equal(0, task.GrowCount);

		server_.Reply("ReqObjGrow", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj(Carrot, TaskHelper.State.Growing, 60, 0, 1) + "}");
		DoTask(crop);
		Assert.Equal(TaskHelper.State.Growing, task.state_);
		Assert.Equal(1, task.GrowCount);
		Assert.Equal(60f, task.StateTotalTime);

		After(65);
		Assert.Equal(TaskHelper.State.Fruition, task.state_);
		Assert.Equal(1, PlaceableObject.TotalPlaceableObjectCrop);
		DoTask(crop);
		Assert.True(crop == null);
		Assert.Equal(0, PlaceableObject.TotalPlaceableObjectCrop);
	}

	[Fact]
	public void FriendsWateringGrowsTheCropHere()
	{
		PlaceableObjectCrop crop = (PlaceableObjectCrop)LoadVillage(false, Obj(Carrot, TaskHelper.State.Ready, 0, 1, 1));
		TaskStateProcessor task = crop.taskStateProcessor;

		DoTask(crop);
		Assert.Equal(TaskHelper.State.Growing, task.state_);
		Assert.Equal(1, task.GrowCount);
		Assert.True(task.FriendActionFlag);
		Assert.False(crop.CanReserve);
	}

	[Fact]
	public void RottenCropIsClearedByItsOwner()
	{
		PlaceableObjectCrop crop = (PlaceableObjectCrop)LoadVillage(true, Obj(Carrot, TaskHelper.State.Rot, 0, 0, 1));
		Assert.True(Shown(crop.placeableDisplay.transform, "Shared/crop_rot"));

		DoTask(crop);
		Assert.True(crop == null);
		Assert.Equal(0, PlaceableObject.TotalPlaceableObjectCrop);
	}

	[Fact]
	public void FriendRevivesARottenCropToRipeAgain()
	{
		PlaceableObjectCrop crop = (PlaceableObjectCrop)LoadVillage(false, Obj(Carrot, TaskHelper.State.Rot, 0, 0, 1));
		TaskStateProcessor task = crop.taskStateProcessor;

		DoTask(crop);
		Assert.Equal(TaskHelper.State.Fruition, task.state_);
		Assert.Equal(3600f, task.StateTotalTime);
		Assert.True(Shown(crop.placeableDisplay.transform, "step3"));
		Assert.False(Shown(crop.placeableDisplay.transform, "Shared/crop_rot"));
	}

	[Fact]
	public void AnimalWaitsForItsNextFeedWhileFeedsAreLeft()
	{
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
		Assert.Equal(300f, task.StateTotalTime);
		After(305);
		Assert.Equal(TaskHelper.State.Fruition, task.state_);
		After(7205);
		Assert.Equal(TaskHelper.State.Rot, task.state_);

		server_.Reply("ReqObjClean", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj(Chicken, TaskHelper.State.Harvesting, 300, 0, 4) + "}");
		DoTask(animal);
		Assert.False(animal == null);
		Assert.Equal(TaskHelper.State.Harvesting, task.state_);
		Assert.Equal(1, task.HarvestCount);
	}

	/* ---------- the village as the program builds it ---------- */

	/// <summary>
	/// The avatar has reached the object and works on it until the server's answer is taken.
	/// </summary>
	void DoTask(PlaceableObject po)
	{
		Assert.True(po.OnTask(avatar_));
		Assert.True(Until(() => po == null || po.mode == PlaceableObject.Mode.Scheduled));
		Frames(1);
	}


	static string Obj(int iid, TaskHelper.State state, int rtick, int rgw, int rhv)
	{
		return "{\"objid\":\"5001\",\"vid\":{cid},\"iid\":" + iid + ",\"x\":0,\"z\":0,\"r\":0,\"cur_st\":" + (int)state
			+ ",\"ctick\":{ctick},\"rtick\":" + rtick + ",\"rgw\":" + rgw + ",\"rhv\":" + rhv + "}";
	}

	/// <summary>
	/// Logs in, loads the own village (or the friend's) with the given object and makes it as
	/// VillageInitializer does; returns the placed object.
	/// </summary>
	PlaceableObject LoadVillage(bool mine, string obj)
	{
		server_.Reply("ReqVillageDataList", "{\"seed\":{\"ctick\":{ctick}},\"obj_list\":{\"objs\":[" + obj + "]},\"obslist\":{\"obs\":[],\"ltick\":{tick},\"ltrstick\":{tick}}}");

		GameObject root = new GameObject("Managers");
		NetworkHandler net = root.AddComponent<NetworkHandler>();
		GlobalDataStore data = root.AddComponent<GlobalDataStore>();
		data.balanceHolder = Table("Balance");
		data.expHolder = Table("EXP");
		data.todoHolder = Table("Todo");
		data.recipeHolder = Table("Recipe");
		data.dailybonusHolder = Table("DailyBonus");
		data.achievementHolder = Table("Achievement");
		data.socialActionHolder = Table("SocialAction");
		data.rapportExpHolder = Table("RapportExp");
		data.boxeditemHolder = Table("BoxedItem");
		data.treasurerewardHolder = Table("TreasureReward");
		data.publishHolder = Table("Publish");
		data.pushNotificationHolder = Table("PushNotification");
		data.holders = new DatabaseHolder[] { Table("Items/Crop"), Table("Items/Animal"), data.expHolder };
		data.addableHolders_ = new DatabaseHolder[0];
		root.AddComponent<StackedPackets>();
		root.AddComponent<VillageObjectManager>();
		root.AddComponent<TodoInventory>();
		root.AddComponent<TutorScenarioManager>();
		root.AddComponent<FriendHelpScenarioHandler>();
		root.AddComponent<EzTagWidgetPool>();
		root.AddComponent<EventBroadCaster>();
		root.AddComponent<SoundPoolManager>().instantLoop = root.AddComponent<AudioSource>();
		root.AddComponent<VillageSceneHandler>();
		MapLoader map = root.AddComponent<MapLoader>();
		PlaceableObjectFactory factory = root.AddComponent<PlaceableObjectFactory>();
		factory.CropTemplate = CropTemplate();
		factory.AnimalTemplate = AnimalTemplate();
		factory.AnimalMover = AnimalMover();

		CharacterMoveHandler moves = root.AddComponent<CharacterMoveHandler>();
		ConfirmWidgetManager confirm = root.AddComponent<ConfirmWidgetManager>();
		confirm.panelManager = root.AddComponent<UIPanelManager>();

		GameObject ground = new GameObject("Ground");
		ground.layer = 19;
		ground.AddComponent<BoxCollider>().size = new Vector3(100f, 0.1f, 100f);
		Frames(1);

		URLS.GAMESERVER_URL = server_.Url;
		ServerReply login = net.ConnectLogin("village tester");
		Assert.True(Until(() => login.packetBundle != null));
		int owner = mine ? net.CID : Friend;
		if (mine)
		{
			ServerReply avatarReply = StackedPackets.instance.GetVillageAvatar(owner);
			Assert.True(Until(() => avatarReply.packetBundle != null));
			ServerReply list = StackedPackets.instance.GetVillageDataList(owner, StackedPackets.instance.MyVid);
			Assert.True(Until(() => list.packetBundle != null));
		}
		VillageObjectManager.instance.Connect(owner, false);
		Assert.True(Until(() => VillageObjectManager.instance.Connected));
		VillageObjectManager.instance.LoadVillage(0);
		Assert.True(Until(() => VillageObjectManager.instance.Loaded));

		map.LoadVillageObjects();
		Assert.True(Until(() => map.Completed));
		map.VisualizeVillageObjects();
		AccountDataStore.accountData.Refresh();
		avatar_ = new GameObject("Avatar").AddComponent<AvatarController>();
		avatar_.avatarObject = new GameObject("AvatarObject").AddComponent<AvatarObject>();
		moves.avatarController = avatar_;
		Frames(1);
		return VillageObjectManager.instance.VillageObjects[0].po;
	}

	static DatabaseHolder Table(string name)
	{
		return (DatabaseHolder)Resources.Load("GlobalDataStore/" + name, typeof(DatabaseHolder));
	}

	/// <summary>
	/// The crop prefab: the object, its task processor and widget on the root, the display on
	/// its "_Display" child.
	/// </summary>
	static GameObject CropTemplate()
	{
		GameObject go = new GameObject("Crop", false);
		go.tag = "PlaceableObject";
		PlaceableObjectCrop po = go.AddComponent<PlaceableObjectCrop>();
		TaskStateProcessor task = go.AddComponent<TaskStateProcessor>();
		CropWidgetController widget = go.AddComponent<CropWidgetController>();
		GameObject child = new GameObject("_Display", false);
		child.transform.parent = go.transform;
		CropDisplay display = child.AddComponent<CropDisplay>();
		po.taskStateProcessor = task;
		po.placeableDisplay = display;
		po.placeableWidgetController = widget;
		task.placeableObject = po;
		task.placeableDisplay = display;
		task.widgetControllerBase = widget;
		widget.placeableObject = po;
		widget.taskStateProcessor = task;
		display.placeableObject = po;
		display.taskStateProcessor = task;
		return go;
	}

	static GameObject AnimalTemplate()
	{
		GameObject go = new GameObject("Animal", false);
		go.tag = "PlaceableObjectAnimal";
		PlaceableObjectAnimal po = go.AddComponent<PlaceableObjectAnimal>();
		TaskStateProcessor task = go.AddComponent<TaskStateProcessor>();
		AnimalWidgetController widget = go.AddComponent<AnimalWidgetController>();
		GameObject child = new GameObject("_Display", false);
		child.transform.parent = go.transform;
		AnimalDisplay display = child.AddComponent<AnimalDisplay>();
		po.taskStateProcessor = task;
		po.placeableDisplay = display;
		po.placeableWidgetController = widget;
		task.placeableObject = po;
		task.placeableDisplay = display;
		task.widgetControllerBase = widget;
		widget.placeableObject = po;
		widget.taskStateProcessor = task;
		display.placeableObject = po;
		display.taskStateProcessor = task;
		return go;
	}

	static GameObject AnimalMover()
	{
		GameObject go = new GameObject("AnimalMover", false);
		AnimalLoader loader = go.AddComponent<AnimalLoader>();
		loader.controller = go.AddComponent<AnimalController>();
		loader.controller.rootObject = go;
		return go;
	}

	/// <summary>
	/// The server clock moves on by the given seconds; a frame lets the processor see it.
	/// </summary>
	static void After(int seconds)
	{
		NetworkHandler.instance.Tick = NetworkHandler.instance.Tick + seconds;
		Frames(3);
	}

	static bool Shown(Transform display, string part)
	{
		for (int i = 0; i < display.childCount; i++)
		{
			if (display.GetChild(i).name == part)
				return display.GetChild(i).gameObject.activeSelf;
		}
		return false;
	}
}
