using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>An animal on the village ground: its state machine, its widget controller and the floating widgets the pool hands it.</summary>
public class WidgetTests : EngineTestBase
{
	readonly EzTagWidgetPool pool_;
	readonly TaskStateProcessor processor_;
	readonly AnimalWidgetController controller_;
	readonly GameObject tag_;

	public WidgetTests()
	{
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<NetworkHandler>();
		managers.AddComponent<VillageObjectManager>();
		pool_ = managers.AddComponent<EzTagWidgetPool>();

		GameObject animal = new GameObject("Animal");
		animal.transform.position = new Vector3(4f, 0f, 2f);
		PlaceableObject po = animal.AddComponent<PlaceableObject>();
		tag_ = new GameObject("TopCenter");
		tag_.transform.parent = animal.transform;
		tag_.transform.localPosition = new Vector3(0f, 3f, 0f);
		po.defaultTag = tag_;
		controller_ = animal.AddComponent<AnimalWidgetController>();
		controller_.placeableObject = po;
		po.placeableWidgetController = controller_;
		processor_ = animal.AddComponent<TaskStateProcessor>();
		processor_.placeableObject = po;
		processor_.widgetControllerBase = controller_;
		GameObject display = new GameObject("_Display");
		display.transform.parent = animal.transform;
		processor_.placeableDisplay = display.AddComponent<PlaceableDisplay>();
		controller_.taskStateProcessor = processor_;
		processor_.Item = new GeneralItem { iid = 12001, type = MainType.Animal, FileName = "Animal_Cow",
			database_ = new Dictionary<string, string> { { "GrowLimit", "1" }, { "HarvestLimit", "3" }, { "CollectTime", "3600" }, { "RotTime", "600" } } };
		Frames(1);
	}

	Transform WidgetRoot { get { return pool_.transform.Find("Widgets"); } }

	/// <summary>The server's state with the ticks it leaves, set early in a second of the server clock so the count does not move on while the frames run.</summary>
	void SetState(TaskHelper.State state, int remainTick)
	{
		while (Time.realtimeSinceStartup % 1f > 0.5f) System.Threading.Thread.Sleep(10);
		processor_.SetState(state, remainTick, 0, 2);
	}

	[Fact]
	public void HarvestCountdownShowsTheTicksLeftPlusOneAsHoursOrDaysAndTime()
	{
		StateAnimalHarvestingWidget_handler widget = new GameObject("StateAnimalHarvestingWidget").AddComponent<StateAnimalHarvestingWidget_handler>();
		widget.progressbar = widget.gameObject.AddComponent<UIProgressBar>();
		widget.remainTime = new GameObject("remainTime").AddComponent<SpriteText>();
		widget.SetDataStore(controller_);

		SetState(TaskHelper.State.Harvesting, 93783);
		Frames(2);
		string overADay = widget.remainTime.Text;
		SetState(TaskHelper.State.Harvesting, 3723);
		Frames(2);

		Assert.Equal("1d 02:03:04", overADay);
		Assert.Equal("1:02:04", widget.remainTime.Text);
	}

	[Fact]
	public void PoolHandsOutTheStateWidgetOverTheTagAndTakesItBackWhenTheStateChanges()
	{
		SetState(TaskHelper.State.Fruition, 600);

		Assert.Equal(1, WidgetRoot.childCount);
		Transform gather = WidgetRoot.GetChild(0);
		Assert.Equal("StateGatherWidget", gather.name);
		Assert.Equal(tag_.transform.position + new Vector3(0f, 0f, -5f), gather.position);
		Assert.Same(controller_, ((IWidgetHandler)gather.GetComponent(typeof(IWidgetHandler))).DataStore);

		SetState(TaskHelper.State.Harvesting, 3600);
		controller_.StartTimedWidget(1f);
		Frames(2);

		Assert.Equal(1, WidgetRoot.childCount);
		Assert.Equal("StateAnimalHarvestingWidget", WidgetRoot.GetChild(0).name);

		Seconds(1.1f);

		Assert.Equal(0, WidgetRoot.childCount);
	}

	[Fact]
	public void HiddenPoolHidesWidgetsHandedOutWhileHiddenAndAllClearTakesEveryWidgetBack()
	{
		pool_.SetHide(true);
		SetState(TaskHelper.State.Fruition, 600);

		Assert.False(WidgetRoot.GetChild(0).gameObject.activeInHierarchy);

		pool_.SetHide(false);
		Assert.True(WidgetRoot.GetChild(0).gameObject.activeInHierarchy);

		pool_.AllClearWidget();
		Frames(1);

		Assert.Equal(0, WidgetRoot.childCount);
	}
}
