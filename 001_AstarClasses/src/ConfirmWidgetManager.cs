/*
 * Queues confirm popups built from prefabs by name and shows them one at a time. Each Show* method
 * loads "ConfirmWidgets/<name>", instantiates it under panelManager, appends its UIPanel to
 * stackedPanels and returns the requested controller component. The popup does not appear yet at
 * that point. LateUpdate brings in the oldest queued panel only when panelManager has no current
 * panel, and it wires that panel's close delegate to ProcessCloseConfirm. Closing destroys the
 * current panel, which lets the next LateUpdate show the next one in line.
 */
using UnityEngine;
using System.Collections.Generic;



public class ConfirmWidgetManager : MonoBehaviour
{
	static ConfirmWidgetManager s_Instance = null;
	public static ConfirmWidgetManager instance
	{
		get
		{
			// Returns null while a scene load has started and also before Start has run, so
			// callers must null-check the result.
			return (SceneLoadFunctions.LoadStarted == true) ? null : s_Instance;
		}
	}
	
	//-----------------------------------------------
	//------------------ 외부에서 사용하는 인터페이스

	public bool IsShowing{
		get {
			// True whenever the panel manager has a current panel, even if stackedPanels is empty.
			return (panelManager.CurrentPanel != null);
		}
	}
	bool isErrorMsg = false;
	/// <summary>
	/// Every Show* method resets this to false, so a caller that wants it set must set it after
	/// showing.
	/// </summary>
	public bool IsErrorMsg {
		get { return isErrorMsg; }
		set { isErrorMsg = value; }
	}
	//-----------------------------------------------
	//-----------------------------------------------
	
	public UIPanelManager panelManager = null;
	/// <summary>
	/// Panels that are instantiated but not yet shown. LateUpdate takes from index 0, so popups
	/// appear in the order their Show* calls queued them.
	/// </summary>
	List<UIPanel> stackedPanels = new List<UIPanel>(); 
	bool isShowing_ = false;
	/// <summary>
	/// Controller of the panel LateUpdate last brought in. ProcessCloseConfirm clears it, which
	/// turns RefreshCurrentConfirmDisplay into a no-op.
	/// </summary>
	ConfirmControllerBase currentDisplayConfirm = null;	
	void Start()
	{
		// The singleton is assigned only here, so instance stays null until this component's Start
		// runs.
		s_Instance = this;
	}
	
	public void RefreshCurrentConfirmDisplay()
	{
		if (currentDisplayConfirm == null)
			return;
		
		currentDisplayConfirm.RefreshDisplay();
	}
	
	/// <summary>
	/// LateUpdate installs this as the close handler of every shown confirm. The obj argument is
	/// ignored, and it always closes panelManager.CurrentPanel, so that panel must be non-null when
	/// this is called.
	/// </summary>
	public void ProcessCloseConfirm(IUIObject obj = null)
	{
		Debug.Log("ProcessCloseConfirm");
		
		// currentDisplayConfirm is cleared only when it belongs to the closing panel.
		ConfirmControllerBase confirm = (ConfirmControllerBase)panelManager.CurrentPanel.gameObject.GetComponent("ConfirmControllerBase");
		if( confirm != null ) {
			if( currentDisplayConfirm == confirm ) {
				currentDisplayConfirm = null;
			}
		}

		// The panel is detached from the manager and then destroyed immediately rather than at the
		// end of the frame. This lets the next LateUpdate find no current panel and bring in the
		// next queued one.
		panelManager.RemoveChild(panelManager.CurrentPanel.gameObject);
		
		DestroyImmediate(panelManager.CurrentPanel.gameObject);
		
		// Checks for a level-up after each popup closes, if the broadcaster exists.
		if (EventBroadCaster.instance != null)
			EventBroadCaster.instance.CheckLevelUp();
	}
	
	/// <summary>
	/// This is the only place queued panels get shown. It shows at most one per frame, and only
	/// when no panel is current, so confirms never overlap.
	/// </summary>
	void LateUpdate()
	{
		// The queue is frozen while a scene load is in progress.
		if( SceneLoadFunctions.LoadStarted ) return;
		
		isShowing_ = true;
		
		if (stackedPanels.Count == 0)
		{
			isShowing_ = false;
			return;
		}
		
		if (this.panelManager.CurrentPanel == null)
		{
			// Works first in, first out. For example, if ShowConfirm("A") and then
			// ShowConfirm("B") run in the same frame, A is shown now and B waits until A is
			// closed.
			UIPanel panel = stackedPanels[0];
			stackedPanels.Remove(panel);
			
			// Every queued prefab is expected to carry a ConfirmControllerBase, because its
			// delegate is set here without a null check.
			ConfirmControllerBase confirmcontroller = (ConfirmControllerBase)panel.gameObject.GetComponent("ConfirmControllerBase");
			confirmcontroller.SetDelegates(new EZValueChangedDelegate(ProcessCloseConfirm));
			currentDisplayConfirm = confirmcontroller;
			
			// The shadow is attached to the panel's transform before the panel is brought in.
			if (BackgroundShadowManager.instance != null)
				BackgroundShadowManager.instance.ShowShadowTag(panel.gameObject.transform);
			
			this.panelManager.BringIn(panel);
			
			Debug.LogWarning( "#### LateUpdate Bring Confirm : " + panel.name );
			
			// Completion and bonus panels are matched by exact object name, which the Show*
			// methods set from the prefab name, and they get "UI_Todo_Complete". Every other panel
			// gets "UI_Popup01".
			if(panel.name == "Todo_CompletePopup" ||
				panel.name == "Achieve_Complete" ||
				panel.name == "Confirm_DailyBingo" ||
				panel.name == "Confirm_DailyBonus" ||
				panel.name == "Confirm_DailyLevelupBonus" ||
				panel.name == "Confirm_RapportExp" ||
				panel.name == "Confirm_VisitBonus" ||
				panel.name == "Trade_CompletePopup")
			{
				SoundPoolManager.instance.SoundOneShot("UI_Todo_Complete");
			}
			else
			{
				SoundPoolManager.instance.SoundOneShot("UI_Popup01");
			}
		}
	}
	
	/// <summary>
	/// Returns null if the prefab is missing or has no UIPanel. Otherwise the popup is queued and
	/// only appears on a later LateUpdate, so callers configure the returned controller before it
	/// shows. The result is null if the prefab lacks a ConfirmController.
	/// </summary>
	public ConfirmController ShowConfirm(string name)
	{
		isErrorMsg = false;
		
		GameObject confirmWidget = GetPrefab(name);
		if (confirmWidget == null)
		{
			Debug.LogWarning("ConfirmWidgetManager : No ConfirmWidget!   " + name);
			return null;
		}
		
		UIPanel uiPanel = confirmWidget.GetComponent<UIPanel>();
		if (uiPanel == null)
			return null;
		
		// The copy is placed at x = 6000 and parented under the panel manager.
		GameObject newconfirm = (GameObject)GameObject.Instantiate(confirmWidget, new Vector3(6000.0f,0.0f,0.0f), Quaternion.identity);
		newconfirm.transform.parent = panelManager.gameObject.transform;
		
		// On pads the popup is scaled to 1.5x.
		if(AndroidDevice.IsPad) sizeUpForPad(newconfirm);
		// The name is reset to the lookup name, because Unity would otherwise append "(Clone)" and
		// the sound check in LateUpdate would not match.
		newconfirm.name = name;
		UIPanel panel = newconfirm.GetComponent<UIPanel>();
		panelManager.AddChild(newconfirm);
		
		// Enabling the component keeps LateUpdate running so the queue gets drained.
		stackedPanels.Add(panel);
		this.enabled = true;

        ConfirmController controller = newconfirm.GetComponent<ConfirmController>();

        return controller;
	}
	
	public TodoConfirmController ShowConfirmTodo(string name)
	{
		isErrorMsg = false;
		
		GameObject confirmWidget = GetPrefab(name);
		if (confirmWidget == null)
		{
			Debug.LogWarning("ConfirmWidgetManager : No ConfirmWidget!   " + name);
			return null;
		}
		
		UIPanel uiPanel = confirmWidget.GetComponent<UIPanel>();
		if (uiPanel == null)
			return null;
		
		GameObject newconfirm = (GameObject)GameObject.Instantiate(confirmWidget, new Vector3(6000.0f,0.0f,0.0f), Quaternion.identity);
		newconfirm.transform.parent = panelManager.gameObject.transform;
		
		if(AndroidDevice.IsPad) sizeUpForPad(newconfirm);
		newconfirm.name = name;
		UIPanel panel = newconfirm.GetComponent<UIPanel>();
		panelManager.AddChild(newconfirm);
		
		stackedPanels.Add(panel);
		this.enabled = true;
		
		TodoConfirmController controller = newconfirm.GetComponent<TodoConfirmController>();

		GalrarexHub.DeviceCloseTextFieldSearchFriend();

		return controller;
	}

	public TodoUnlockConfirmController ShowConfirmTodoUnlock(string name)
	{
		isErrorMsg = false;
		
		GameObject confirmWidget = GetPrefab(name);
		if (confirmWidget == null)
		{
			Debug.LogWarning("ConfirmWidgetManager : No ConfirmWidget!   " + name);
			return null;
		}
		
		UIPanel uiPanel = confirmWidget.GetComponent<UIPanel>();
		if (uiPanel == null)
			return null;
		
		GameObject newconfirm = (GameObject)GameObject.Instantiate(confirmWidget, new Vector3(6000.0f,0.0f,0.0f), Quaternion.identity);
		newconfirm.transform.parent = panelManager.gameObject.transform;
		
		if(AndroidDevice.IsPad) sizeUpForPad(newconfirm);
		newconfirm.name = name;
		UIPanel panel = newconfirm.GetComponent<UIPanel>();
		panelManager.AddChild(newconfirm);
		
		stackedPanels.Add(panel);
		this.enabled = true;
		
		TodoUnlockConfirmController controller = newconfirm.GetComponent<TodoUnlockConfirmController>();
		return controller;
		
	}
	
	/// <summary>
	/// Same steps as ShowConfirm, but it returns a BonusConfirmController.
	/// </summary>
	public BonusConfirmController ShowConfirmBonus(string name)
	{
		isErrorMsg = false;
		
		GameObject confirmWidget = GetPrefab(name);
		if (confirmWidget == null)
		{
			Debug.LogWarning("ConfirmWidgetManager : No ConfirmWidget!   " + name);
			return null;
		}
		
		UIPanel uiPanel = confirmWidget.GetComponent<UIPanel>();
		if (uiPanel == null)
			return null;
		
		GameObject newconfirm = (GameObject)GameObject.Instantiate(confirmWidget, new Vector3(6000.0f,0.0f,0.0f), Quaternion.identity);
		newconfirm.transform.parent = panelManager.gameObject.transform;
		
		if(AndroidDevice.IsPad) sizeUpForPad(newconfirm);
		newconfirm.name = name;
		UIPanel panel = newconfirm.GetComponent<UIPanel>();
		panelManager.AddChild(newconfirm);
		
		stackedPanels.Add(panel);
		this.enabled = true;
		
		BonusConfirmController controller = newconfirm.GetComponent<BonusConfirmController>();
		return controller;
		
	}

	/// <summary>
	/// Same steps as ShowConfirm, but it returns a GeneralRewardConfirmController.
	/// </summary>
	public GeneralRewardConfirmController ShowConfirmGeneralReward(string name)
	{
		isErrorMsg = false;
		
		GameObject confirmWidget = GetPrefab(name);
		if (confirmWidget == null)
		{
			Debug.LogWarning("ConfirmWidgetManager : No ConfirmWidget!   " + name);
			return null;
		}
		
		UIPanel uiPanel = confirmWidget.GetComponent<UIPanel>();
		if (uiPanel == null)
			return null;
		
		GameObject newconfirm = (GameObject)GameObject.Instantiate(confirmWidget, new Vector3(6000.0f,0.0f,0.0f), Quaternion.identity);
		newconfirm.transform.parent = panelManager.gameObject.transform;

		if(AndroidDevice.IsPad) sizeUpForPad(newconfirm);
		newconfirm.name = name;
		UIPanel panel = newconfirm.GetComponent<UIPanel>();
		panelManager.AddChild(newconfirm);
		
		stackedPanels.Add(panel);
		this.enabled = true;
		
		GeneralRewardConfirmController controller = newconfirm.GetComponent<GeneralRewardConfirmController>();
		return controller;
	}

    /// <summary>
    /// Same steps as ShowConfirm, but it returns a RegisteHubConfirmController.
    /// </summary>
    public RegisteHubConfirmController ShowConfirmRegisteHub(string name)
    {
        isErrorMsg = false;

        GameObject confirmWidget = GetPrefab(name);
        if (confirmWidget == null) {
            Debug.LogWarning("ConfirmWidgetManager : No ConfirmWidget!   " + name);
            return null;
        }

        UIPanel uiPanel = confirmWidget.GetComponent<UIPanel>();
        if (uiPanel == null)
            return null;

        GameObject newconfirm = (GameObject)GameObject.Instantiate(confirmWidget, new Vector3(6000.0f, 0.0f, 0.0f), Quaternion.identity);
        newconfirm.transform.parent = panelManager.gameObject.transform;

        if (AndroidDevice.IsPad) sizeUpForPad(newconfirm);
        newconfirm.name = name;
        UIPanel panel = newconfirm.GetComponent<UIPanel>();
        panelManager.AddChild(newconfirm);

        stackedPanels.Add(panel);
        this.enabled = true;

        RegisteHubConfirmController controller = newconfirm.GetComponent<RegisteHubConfirmController>();
        return controller;
    }

    /// <summary>
    /// Same steps as ShowConfirm, but it returns a MagicClothRewardConfirmController.
    /// </summary>
    public MagicClothRewardConfirmController ShowConfirmMagicClothReward(string name)
    {
        isErrorMsg = false;

        GameObject confirmWidget = GetPrefab(name);
        if (confirmWidget == null) {
            Debug.LogWarning("ConfirmWidgetManager : No ConfirmWidget!   " + name);
            return null;
        }

        UIPanel uiPanel = confirmWidget.GetComponent<UIPanel>();
        if (uiPanel == null)
            return null;

        GameObject newconfirm = (GameObject)GameObject.Instantiate(confirmWidget, new Vector3(6000.0f, 0.0f, 0.0f), Quaternion.identity);
        newconfirm.transform.parent = panelManager.gameObject.transform;

        if (AndroidDevice.IsPad) sizeUpForPad(newconfirm);
        newconfirm.name = name;
        UIPanel panel = newconfirm.GetComponent<UIPanel>();
        panelManager.AddChild(newconfirm);

        stackedPanels.Add(panel);
        this.enabled = true;

        MagicClothRewardConfirmController controller = newconfirm.GetComponent<MagicClothRewardConfirmController>();
        return controller;
    }

	GameObject GetPrefab(string name)
	{
		// A null result here makes every Show* method log a warning and return null.
		return (GameObject)ResourcesBundle.Load("ConfirmWidgets/" + name, typeof(GameObject));
	}
	
	/// <summary>
	/// Counts only the waiting panels, not the one currently shown.
	/// </summary>
	public int StackedPanelCount()
	{
		return stackedPanels.Count;
	}
	
	void sizeUpForPad(GameObject obj)
	{
		// Scales x and y by 1.5 and leaves z unchanged.
		obj.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
	}
}
