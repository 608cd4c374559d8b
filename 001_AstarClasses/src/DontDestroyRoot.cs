using System.Collections;
using UnityEngine;

/// <summary>
/// The persistent root that the base scene holds. On waking it puts on itself the managers that
/// the game reaches through their instance from any scene, with the fields their inspector would
/// set; it runs the code and resource patches through the Patcher, and after the first patch it
/// adds the managers that work on the patched data (GlobalDataStore with its tables, the packet
/// store, the inventories and the village). ready: the patch can be started; Exist: every manager
/// is up; PatchCompleted: the last patch started has ended. Release drops the root and all of its
/// managers, so the next base scene starts a new session.
/// </summary>
public class DontDestroyRoot : MonoBehaviour
{
	static DontDestroyRoot s_Instance = null;

	bool ready_ = false;
	bool exist_ = false;
	bool patchCompleted_ = false;
	Patcher patcher_ = null;

	public static bool ready { get { return s_Instance != null && s_Instance.ready_; } }
	public static bool Exist { get { return s_Instance != null && s_Instance.exist_; } }
	public static bool PatchCompleted { get { return s_Instance != null && s_Instance.patchCompleted_; } }

	void Awake()
	{
		// A base scene loaded again without a Release keeps the root it already has.
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		DontDestroyOnLoad(this);
		AddBaseManagers_();
	}

	IEnumerator Start()
	{
		if (s_Instance != this)
			yield break;
		// One frame lets every manager added in Awake run its Start and publish its instance.
		yield return 0;
		ready_ = true;
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	void AddBaseManagers_()
	{
		gameObject.AddComponent<SceneLoadFunctions>();
		gameObject.AddComponent<ScreenBlocker>();
		gameObject.AddComponent<BackgroundShadowManager>();
		gameObject.AddComponent<InputDataManagerReal>();
		gameObject.AddComponent<NetworkHandler>();
		gameObject.AddComponent<GlobalMessegeHandler>();
		gameObject.AddComponent<AssetBundleManager>();
		patcher_ = gameObject.AddComponent<Patcher>();
		gameObject.AddComponent<UserAgreementLoader>();
		gameObject.AddComponent<FontAssetLoader>();
		gameObject.AddComponent<IconPool>();
		gameObject.AddComponent<EzTagWidgetPool>();
		gameObject.AddComponent<MsgManager>();
		gameObject.AddComponent<TouchManager>();
		gameObject.AddComponent<DetectTouchMovement>();
		gameObject.AddComponent<EventSequenceManager>();
		gameObject.AddComponent<TutorialSequenceManager>();
		gameObject.AddComponent<TreasureObjectManager>();

		SoundPoolManager sound = gameObject.AddComponent<SoundPoolManager>();
		sound.instantLoop = gameObject.AddComponent<AudioSource>();

		ConfirmWidgetManager confirm = Child_("ConfirmWidgets", transform).AddComponent<ConfirmWidgetManager>();
		confirm.panelManager = confirm.gameObject.AddComponent<UIPanelManager>();

		ProgressPanelHandler progress = Child_("ProgressPanels", transform).AddComponent<ProgressPanelHandler>();
		progress.panelmanager = progress.gameObject.AddComponent<UIPanelManager>();
		GameObject downloading = Child_("Downloading", progress.transform);
		UIPanel downloadingPanel = downloading.AddComponent<UIPanel>();
		progress.progressBar = Child_("progressbar", downloading.transform).AddComponent<UIProgressBar>();
		progress.progressHandlers = new UIPanel[] { downloadingPanel };

		GlobalCameraReference cameras = Child_("Cameras", transform).AddComponent<GlobalCameraReference>();
		cameras.UICamera = Child_("UICamera", cameras.transform).AddComponent<Camera>();
		cameras.UICamera.gameObject.AddComponent<SizeSelectorForUICamera>();
		cameras.SpaceCamera = Child_("SpaceCamera", cameras.transform).AddComponent<Camera>();
		cameras.SpaceCamera.orthographic = true;
		cameras.IntroCamrea = Child_("IntroCamera", cameras.transform).AddComponent<Camera>();
		cameras.IntroCamrea.gameObject.AddComponent<Animation>();

		PreLoader preLoader = Child_("PreLoader", transform).AddComponent<PreLoader>();
		preLoader.root = Child_("Root", preLoader.transform).transform;
		preLoader.WebViewRoot = Child_("WebViewRoot", preLoader.transform).transform;
		preLoader.ResourcesRoot = Child_("ResourcesRoot", preLoader.transform).transform;

		ScrollContainerPools pools = Child_("ScrollContainerPools", transform).AddComponent<ScrollContainerPools>();
		foreach (string pool in new string[] { "MarketConPool", "CostumeConPool", "DecoConPool", "BagConPool", "StoreConPool", "CostumeBagConPool", "MagicClothConPool", "MsgGiftConPool" })
			Child_(pool, pools.transform).AddComponent<ContainerPool>().containerPrefab = ResourcesBundle.Load("_UIPrefabs/Containers/" + pool, typeof(GameObject)) as GameObject;
	}

	/// <summary>
	/// GlobalDataStore builds its tables in its Start, so its fields are set before that runs.
	/// </summary>
	void AddDataManagers_()
	{
		GlobalDataStore data = gameObject.AddComponent<GlobalDataStore>();
		data.balanceHolder = Table_("Balance");
		data.expHolder = Table_("EXP");
		data.todoHolder = Table_("Todo");
		data.recipeHolder = Table_("Recipe");
		data.dailybonusHolder = Table_("DailyBonus");
		data.achievementHolder = Table_("Achievement");
		data.socialActionHolder = Table_("SocialAction");
		data.rapportExpHolder = Table_("RapportExp");
		data.boxeditemHolder = Table_("BoxedItem");
		data.treasurerewardHolder = Table_("TreasureReward");
		data.publishHolder = Table_("Publish");
		data.pushNotificationHolder = Table_("PushNotification");
		data.holders = new DatabaseHolder[] { data.expHolder, Table_("Items/Building"), Table_("Items/Cloth"), Table_("Items/Crop"),
			Table_("Items/Decoration"), Table_("Items/FreeGift"), Table_("Items/General"), Table_("Items/MagicClothRecipe"),
			Table_("Items/MagicSeed"), Table_("Items/MagicTree"), Table_("Items/Obstacle"), Table_("Items/Set"), Table_("Items/Tree"), Table_("Items/Animal"),
			Table_("Items/Collection") };
		data.addableHolders_ = new DatabaseHolder[0];
		data.NationalStringTables = new DatabaseHolder[0];

		gameObject.AddComponent<StackedPackets>();
		gameObject.AddComponent<CommunityManager>();
		gameObject.AddComponent<BagsInventory>();
		gameObject.AddComponent<MagicsInventory>();
		gameObject.AddComponent<ClothesInventory>();
		gameObject.AddComponent<CollectionsInventory>();
		gameObject.AddComponent<TodoInventory>();
		gameObject.AddComponent<VillageObjectManager>();
		gameObject.AddComponent<SocialActionManager>();
		gameObject.AddComponent<ObstacleAutoCreateManager>();
	}

	static DatabaseHolder Table_(string tableName)
	{
		return ResourcesBundle.Load("GlobalDataStore/" + tableName, typeof(DatabaseHolder)) as DatabaseHolder;
	}

	static GameObject Child_(string childName, Transform parent)
	{
		GameObject child = new GameObject(childName);
		child.transform.parent = parent;
		return child;
	}

	public static void StartPatch()
	{
		if (s_Instance == null)
		{
			Debug.LogError("DontDestroyRoot : no root to patch with");
			return;
		}
		s_Instance.patchCompleted_ = false;
		s_Instance.patcher_.StartPatch();
		s_Instance.WaitPatch_();
	}

	public static void StartResourcePatch()
	{
		if (s_Instance == null)
		{
			Debug.LogError("DontDestroyRoot : no root to patch with");
			return;
		}
		s_Instance.patchCompleted_ = false;
		s_Instance.patcher_.StartResourcePatch();
		s_Instance.WaitPatch_();
	}

	void WaitPatch_()
	{
		StopCoroutine("WaitPatch__");
		StartCoroutine("WaitPatch__");
	}

	IEnumerator WaitPatch__()
	{
		while (!patcher_.Completed)
			yield return 0;

		if (!exist_)
		{
			AddDataManagers_();
			// One frame lets the data managers run their Start, GlobalDataStore first.
			yield return 0;
			exist_ = true;
		}
		patchCompleted_ = true;
	}

	public static void Release()
	{
		if (s_Instance == null)
			return;
		Debug.Log("DontDestroyRoot released");
		GameObject root = s_Instance.gameObject;
		s_Instance = null;
		Destroy(root);
	}
}
