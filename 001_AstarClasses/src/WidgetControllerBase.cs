/*
 * Manages the pop-up widgets of one placeable: a persistent current widget and a temporary timed
 * widget that hides it while shown. Setting either property destroys the previous widget object,
 * and setting the current widget also removes any timed one. A static field records which
 * controller owns the timed widget on screen, so starting one elsewhere stops the other.
 * Subclasses fill the empty mode, sync and state hooks and describe widgets through the protected
 * setters. Once SetDisable clears enableFlag, the widget calls do nothing until SetEnable.
 */
using UnityEngine;
using System.Collections;

public class WidgetControllerBase : MonoBehaviour, IWidgetDataStore {
	
	/// <summary>
	/// Extra widget that is destroyed whenever a timed widget is started or toggled.
	/// </summary>
	protected IWidgetHandler		optionalWidget;
	
	TimedWidget						timedWidget;

    public PlaceableObject			placeableObject;

    GameObject						currentWidgetGameObject_;
    GameObject						currentTimedWidgetGameObject_;

    public IWidgetHandler			currentWidget_;
    public IWidgetHandler			currentTimedWidget_;

    protected bool enableFlag = true;

	

    /// <summary>
    /// Controller whose timed widget is shown. It is shared by all instances, so only one timed
    /// widget is visible at a time.
    /// </summary>
    static WidgetControllerBase currentTopTimedWidget = null;

    void Awake() {
        timedWidget = new TimedWidget();
    }

    public void SetSticky(bool b) {
        if (CurrentWidget != null) CurrentWidget.SetSticky(b);
        if (CurrentTimedWidget != null) CurrentTimedWidget.SetSticky(b);
    }

    #region state Widget APIs

    #region Base
    /// <summary>
    /// Both widgets are cleared while enableFlag is still true, and StopAllCoroutines cancels any
    /// pending timeout.
    /// </summary>
    public void SetDisable() {
        CurrentTimedWidget = null;
        CurrentWidget = null;
        enableFlag = false;
        StopAllCoroutines();
    }

    public void SetEnable() {
        enableFlag = true;
    }

    public IWidgetHandler CurrentWidget {
        get {
            return currentWidget_;
        }

        // The timed widget is removed first so it cannot outlive the widget it hid. The old
        // widget's object is destroyed before the new handler is stored.
        set {
            //기존의 timed widget이 있을때 정리
            if (CurrentTimedWidget != null)
                RemoveTimedWidget();

            //기존의 widget 제거
            if (currentWidgetGameObject_ != null) {
                GameObject.Destroy(currentWidgetGameObject_);
                currentWidgetGameObject_ = null;
            }

            //새로 셋팅된 widget의 여부에 따라
            if (value == null) {
                currentWidgetGameObject_ = null;
                currentWidget_ = null;
            } else {
                // Kept so the next replacement can destroy this object.
                currentWidgetGameObject_ = value.RefGameObject;
                currentWidget_ = value;
            }
        }
    }

    public IWidgetHandler CurrentTimedWidget {
        get {
            return currentTimedWidget_;
        }

        set {
            if (currentTimedWidgetGameObject_ != null) {
                GameObject.Destroy(currentTimedWidgetGameObject_);
                currentTimedWidgetGameObject_ = null;
            }

            // Releasing the timed widget also frees the shared top slot if this controller held
            // it.
            if (value == null) {
                if (this == currentTopTimedWidget) {
                    currentTopTimedWidget = null;
                }
                currentTimedWidgetGameObject_ = null;
                currentTimedWidget_ = null;
            } else {
                currentTimedWidgetGameObject_ = value.RefGameObject;
                currentTimedWidget_ = value;
            }
        }
    }

    /// <summary>
    /// Disabling the component destroys the current widget, and any timed widget with it.
    /// </summary>
    void OnDisable() {
        ClearAll();
    }

    public void ClearAll() {
        CurrentWidget = null;
    }


    public void OnWidget_Clear() {
        if (!enableFlag) return;

        CurrentWidget = null;
        CurrentTimedWidget = null;
    }
    #endregion

    #region For mode
    public virtual void OnMode_Create() {

    }

    public virtual void OnMode_CreateWait() {
    }

    public virtual void OnMode_RedesignWait() {
    }

    public virtual void OnMode_Redesign() {
    }

    public virtual void OnMode_FriendHelpAccept(bool b) {
    }

    public virtual void OnMode_Resizing() {
    }

    #endregion

    #region For syncronization

    public virtual void OnSync_Plant() {
    }

    public virtual void OnSync_Water() {
    }

    public virtual void OnSync_Harvest() {
    }

    public virtual void OnSync_Clean() {
    }

    public virtual void OnSync_Remove() {
    }

    public virtual void OnSync_Revive() {
    }

    public virtual void OnSync_Powder() {
    }

    public virtual void OnSync_Build() {
    }

    public virtual void OnSync_Confirm() {
    }

    public virtual void OnSync_Use() {
    }

    #endregion

    #region For state
    //TaskHelper.State

    //For Building
    public virtual void OnState_SelHelpPowder() {
    }

    public virtual void OnState_Growing() {
    }
    
    public virtual void OnState_Ready() {
    }

    public virtual void OnState_Harvesting() {
    }

    public virtual void OnState_Fruition() {
    }

    public virtual void OnState_Rot() {
    }

    public virtual void OnState_Removable() {
    }

    public virtual void OnState_Building() {
    }

    public virtual void OnState_Confirm() {
    }

    public virtual void OnState_Complete() {
    }

    public virtual void OnState_Usable() {
    }

    public virtual void OnState_Using() {
    }

    public virtual void OnState_NoUse() {
    }
    

    public virtual void OnState_Recharging() {
    }


    #endregion
    #endregion

    /// <summary>
    /// Default data source for widgets; it returns null for every name unless a subclass overrides
    /// it.
    /// </summary>
    public virtual object GetData(string name) {
        return null;
    }

    #region Timed Widget

    public void StartTimedWidget() {
        if (!enableFlag) return;

        if (optionalWidget != null) {
            GameObject.Destroy(optionalWidget.RefGameObject);
            optionalWidget = null;
        }

        StartTimedWidget(6.0f);
    }

	public void ToggleTimedWidget() {
		if (!enableFlag) return;
		
		if (optionalWidget != null) {
			GameObject.Destroy(optionalWidget.RefGameObject);
			optionalWidget = null;
		}
		
		ToggleTimedWidget(6.0f);
	}

    /// <summary>
    /// Restarting by name cancels an earlier timeout, so a second call begins a fresh lifetime.
    /// Nothing starts if no timed widget is described. Otherwise another controller's timed widget
    /// is stopped and this one takes the top slot.
    /// </summary>
    public void StartTimedWidget(float lifetime) {
        if (!enableFlag) return;

        if (optionalWidget != null) {
            GameObject.Destroy(optionalWidget.RefGameObject);
            optionalWidget = null;
        }

        StopCoroutine("SetTimedWidgetLife_");

        if (!timedWidget.IsValid) return;

        if (currentTopTimedWidget != this && currentTopTimedWidget != null) {
            currentTopTimedWidget.StopTimedWidget();
        }

        currentTopTimedWidget = this;

        StartCoroutine("SetTimedWidgetLife_", lifetime);
    }

    public void ToggleTimedWidget(float lifetime) {
        if (!enableFlag) return;

        if (CurrentTimedWidget == null)
            StartTimedWidget(lifetime);
        else
            StopTimedWidget();
    }

    /// <summary>
    /// Unlike RemoveTimedWidget, this shows the hidden current widget again.
    /// </summary>
    public void StopTimedWidget() {
        if (!enableFlag) return;

        StopCoroutine("SetTimedWidgetLife_");
        CurrentTimedWidget = null;

        if (CurrentWidget != null) {
            CurrentWidget.RefGameObject.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Called only while the current widget is being replaced, so the old widget is not shown
    /// again.
    /// </summary>
    private void RemoveTimedWidget() {
        if (!enableFlag) return;

        StopCoroutine("SetTimedWidgetLife_");
        CurrentTimedWidget = null;
    }

    /// <summary>
    /// Fetches a widget from the pool only when none is shown, so a restart just resets the timer,
    /// and hides the current widget. A lifetime of 0 keeps it up until stopped. Otherwise, after
    /// the wait, it is destroyed, the current widget is shown again and the top slot is released.
    /// </summary>
    IEnumerator SetTimedWidgetLife_(float lifetime) {
        if (!enableFlag) yield break;

        if (CurrentTimedWidget == null) {
            CurrentTimedWidget = EzTagWidgetPool.instance.GetWidget(timedWidget.name, timedWidget.tagPoint);
            CurrentTimedWidget.SetDataStore(this);
            CurrentTimedWidget.SetProcessor(gameObject);
        }

        if (CurrentWidget != null) {
            CurrentWidget.RefGameObject.SetActiveRecursively(false);
        }

        float startTime = Time.realtimeSinceStartup;

        if (lifetime == 0) yield break;

        yield return new WaitForSeconds(lifetime);

        CurrentTimedWidget = null;

        if (CurrentWidget != null) {
            CurrentWidget.RefGameObject.SetActiveRecursively(true);
        }

        if (this == currentTopTimedWidget)
            currentTopTimedWidget = null;
    }

    #endregion

    protected void SetCurrentWidget(string widgetName, GameObject tagPoint) {
        if (!enableFlag) return;

        // A new widget is fetched only when none is shown or the shown object's name differs from
        // widgetName. The data store and processor are set again in either case.
        if (CurrentWidget == null || CurrentWidget.RefGameObject.name != widgetName) {
            CurrentWidget = EzTagWidgetPool.instance.GetWidget(widgetName, tagPoint);
        }
        CurrentWidget.SetDataStore(this);
        CurrentWidget.SetProcessor(gameObject);

    }

    /// <summary>
    /// Only records the description. Clearing it first means a disabled controller keeps none, so a
    /// later StartTimedWidget returns early.
    /// </summary>
    protected void SetCurrentTimedWidget(string widgetName, GameObject tagPoint) {
        timedWidget.Clear();

        if (!enableFlag) return;

        timedWidget.Set(widgetName, tagPoint);
    }

    public void SendMessageCurrentWidget(string name) {
        if (currentWidget_ != null) {
            // DontRequireReceiver keeps the call quiet when the widget has no method of that name.
            currentWidget_.RefGameObject.SendMessage(name, SendMessageOptions.DontRequireReceiver);
        }
    }
}
