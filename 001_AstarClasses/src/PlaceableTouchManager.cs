/*
 * Routes village touch and mouse input to object placement, character movement and camera control,
 * and hides UI widgets after a quiet spell. LateUpdate polls DetectTouchMovement on mobile, or
 * turns mouse input into TouchManager drag calls on other platforms, then chooses between the
 * placeable drag handler and the camera handler. The tap, drag and zoom handlers raycast from
 * SpaceCamera into set layers and send hits to PlaceableObject, CharacterMoveHandler or a confirm
 * dialog. The flags drag_, zoomFlag and scrollDragStarted carry gesture state across frames, and a
 * zoom locks out drag handling until OnZoomEnd clears it.
 */
using UnityEngine;

public class PlaceableTouchManager : MonoBehaviour
{
	static private PlaceableTouchManager s_Instance = null;
	static public PlaceableTouchManager instance
	{
		// Returns null while a scene load is in progress, so callers must null-check even after
		// Start has set the instance.
		get { return SceneLoadFunctions.LoadStarted ? null : s_Instance; }
	}
	public CameraMoveHandler cameraMoveHandler = null;
	public CharacterMoveHandler characterMoveHandler = null;
	public PlaceableDragHandler placeableDragHandler = null;
	public AvatarController ac = null;
	/// <summary>
	/// Realtime deadline for hiding the widgets; 0 means no hide is pending.
	/// </summary>
	private float hideTime = 0f;
	
	/// <summary>
	/// True between a mouse press and release, so frames with the button held are forwarded as drag
	/// moves.
	/// </summary>
	bool pc_dragging = false;
	void Start()
	{
		s_Instance = this;
	}
	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	/// <summary>
	/// The three handler fields must be assigned before this runs; it registers the object with
	/// TouchManager under PLACEABLETOUCH, and ReleaseListener removes it.
	/// </summary>
	public void Initialize()
	{
		cameraMoveHandler.Initialize();
		characterMoveHandler.Initialize();
		TouchManager.instance.AddListener(TouchManager.LISTENER_TYPE.PLACEABLETOUCH , this);
	}
	
	void UpdatePCInput()
	{
		if(TouchManager.instance == null) return;
		
		if(!cameraMoveHandler.IsFocusing && Input.GetMouseButtonDown(0))
		{
			TouchManager.instance.OnDragStart(Input.mousePosition);
			pc_dragging = true;
		}
		else if(!cameraMoveHandler.IsFocusing && Input.GetMouseButtonUp(0))
		{
			TouchManager.instance.OnDragEnd(Input.mousePosition);
			pc_dragging = false;
		}
		else if (!cameraMoveHandler.IsFocusing && pc_dragging)
		{
			TouchManager.instance.OnDrag(Input.mousePosition);
		}
	}
	
	void HideWidgets()
	{
		if(EzTagWidgetPool.instance != null)EzTagWidgetPool.instance.SetHide(true);
		if(EventBroadCaster.instance != null)EventBroadCaster.instance.RefMainUI.SetHide(true);
		// Outside the player's own village the static device call gets the inverse flag: false
		// when hiding here, true in RestoreWidgets.
		if(!VillageObjectManager.instance.IsMyVillage)
		{
			DRATADEXMopubScript.DeviceMoPubSetHide(false);
		}
	}
	void RestoreWidgets()
	{
		if(EzTagWidgetPool.instance != null)EzTagWidgetPool.instance.SetHide(false);
		if(EventBroadCaster.instance != null)EventBroadCaster.instance.RefMainUI.SetHide(false);
		if(!VillageObjectManager.instance.IsMyVillage)
		{
			DRATADEXMopubScript.DeviceMoPubSetHide(true);
		}
	}
	/// <summary>
	/// Every input shows the widgets and pushes the hide deadline 6 seconds ahead; input at
	/// realtime 100 sets 106, and the first FixedUpdate after 106 hides them and resets the
	/// deadline to 0.
	/// </summary>
	public void InputOccured()
	{
		RestoreWidgets();
		hideTime = Time.realtimeSinceStartup + 6f;
	}
	void FixedUpdate()
	{
		// Zero skips the check, so the widgets are hidden once per quiet spell rather than on
		// every step.
		if(hideTime == 0f) return;
		if(hideTime < Time.realtimeSinceStartup)
		{
			HideWidgets();
			hideTime = 0;
		}
	}
	
	/// <summary>
	/// Latched when the UIManager flag checked below is set; while true, drag frames only refresh
	/// the widget timer, and it clears on a pinch or when the touch ends.
	/// </summary>
	bool scrollDragStarted = false;
	void LateUpdate()
	{
		// Nothing runs during a scene load or before the village initializer reports Complete.
		if(SceneLoadFunctions.LoadStarted) return;
		if(VillageInitializer.instance == null) return;
		if(!VillageInitializer.instance.Complete) return;
		
		// Any platform other than iPhone and Android takes the mouse path and skips touch polling.
		if (Application.platform != RuntimePlatform.IPhonePlayer
		    && Application.platform != RuntimePlatform.Android)
        {
			UpdatePCInput();
			return;
		}
		
		// Calculate refreshes isPinch, isDrag and the deltas read below; one of the pinch, drag or
		// idle branches runs per frame.
		if(DetectTouchMovement.Started && DontDestroyRoot.Exist)
		{
			DetectTouchMovement.Calculate();
			if(UIManager.instance != null && UIManager.instance.fuckingSkipUpdateThisFrame)
			{
				scrollDragStarted = true;
			}
			
			// pinch 
			if(DetectTouchMovement.isPinch)
			{
				// A pinch clears the scroll latch and ends any placeable drag, so two fingers only
				// zoom.
				scrollDragStarted = false;
				if (this.placeableDragHandler.IsDragging)
				{
					this.placeableDragHandler.DragEnd();
				}
				if(Mathf.Abs(DetectTouchMovement.pinchDistanceDelta) > 0f)
				{
					// A positive pinchDistanceDelta zooms in, and its absolute value is the
					// amount; -12 gives zoomIn false with delta 12.
					bool zoomin = DetectTouchMovement.pinchDistanceDelta > 0f ? true : false;
					this.OnZoomDelta(zoomin, Mathf.Abs(DetectTouchMovement.pinchDistanceDelta), DetectTouchMovement.pinchCenterPos);
				}
				else if(DetectTouchMovement.pinchCenterMoveDistanceDelta > 0f)
				{
					// Reached only when pinchDistanceDelta is 0, so zoomout is true and
					// OnZoomDelta gets zoomIn false, delta 0 and the moved centre.
					bool zoomout = DetectTouchMovement.pinchDistanceDelta > 0f ? false : true;
					this.OnZoomDelta(!zoomout, Mathf.Abs(DetectTouchMovement.pinchDistanceDelta), DetectTouchMovement.pinchCenterPos);
				}
			}
			// drag 
			else if(DetectTouchMovement.isDrag)
			{
				// The widget timer is refreshed before the gates, so even a blocked drag keeps the
				// UI visible.
				this.InputOccured();
				if (this.scrollDragStarted) return;
				if (!DailyBonusHandler.instance.Completed) return;
				if (InputDataManagerReal.instance.IsBlocked) return;
				if (TutorialSequenceManager.instance.IsActive) return;
				if (EventBroadCaster.instance.RefMainUI.somethingOpened) return;
				if (ConfirmWidgetManager.instance.IsShowing) return;
				
				// Current finger position, found from its point on the last frame plus this
				// frame's move.
				Vector2 vec = DetectTouchMovement.dragStartPos + DetectTouchMovement.dragDelta;
				
				// A finger that has not moved during a placeable drag falls through to the raycast
				// branch below.
				if(this.placeableDragHandler.IsDragging && DetectTouchMovement.dragDelta.magnitude > 0f)
				{
					this.placeableDragHandler.Drag(vec);
				}
				else
				{
					Ray r = GlobalCameraReference.instance.SpaceCamera.ScreenPointToRay(vec);
					RaycastHit hit;
					int mask = 0;
					// Only layer 14 is tested, the layer whose hits are resolved to
					// PlaceableObject.
					mask |= (int)(1<<14);

					if (Physics.Raycast (r, out hit, 15000f, mask))
					{
						PlaceableObject po = PlaceableObject.RefScript(hit.collider.gameObject);
						// An object in Create mode, or the current redesign object, is picked up
						// for dragging; any other case falls back to moving the camera.
						if (po.mode == PlaceableObject.Mode.Create)
						{
							this.placeableDragHandler.DragStart(po);
							return;
						}
						else if (PlaceableObject.RedesignObject == po)
						{
							this.placeableDragHandler.DragStart(po);
							return;
						}
					}
					if (!this.placeableDragHandler.IsDragging && DetectTouchMovement.dragDelta.magnitude > 0f)
					{
						// DragNew gets the previous finger position and this frame's move, not the
						// current position.
						this.cameraMoveHandler.DragNew(DetectTouchMovement.dragStartPos , DetectTouchMovement.dragDelta);
					}
				}
			}
			// empty. end all 
			else
			{
				// Idle frame: clear the scroll latch, drop any placeable drag and finish a zoom;
				// OnZoomEnd returns at once when no zoom is active.
				this.scrollDragStarted = false;
				if (this.placeableDragHandler.IsDragging)
				{
					this.placeableDragHandler.DragEnd();
				}
				this.OnZoomEnd();
			}
		}
	}

	/// <summary>
	/// Only refreshes the widget timer and returns true; every path of OnTap and of the drag and
	/// zoom handlers returns false.
	/// </summary>
	public bool OnTouch()
	{
		this.InputOccured();
		return true;
	}
	public bool OnTap(int intFingers , Vector2 vecPosition)
	{
		this.InputOccured();
	
		if (!DailyBonusHandler.instance.Completed) return false;
		if (InputDataManagerReal.instance.IsBlocked) return false;
		if (TutorialSequenceManager.instance.IsActive) return false;
		if (EventBroadCaster.instance.RefMainUI.somethingOpened) return false;
		if (ConfirmWidgetManager.instance.IsShowing) return false; 
		
		WidgetHandlerBase.ResetLastPopupPanels();
		
		Ray r = GlobalCameraReference.instance.SpaceCamera.ScreenPointToRay(vecPosition);
		RaycastHit hit;
		int mask = 0;
		mask |= (int)(1<<14);
		mask |= (int)(1<<19);
		// One ray tests layers 14, 19 and 26, and the layer of the nearest hit picks the branch
		// below.
		mask |= (int)(1<<26);
		
		if (Physics.Raycast (r, out hit, 15000f, mask))
		{
			if (hit.collider.gameObject.layer == 14)
			{
				PlaceableObject po = PlaceableObject.RefScript(hit.collider.gameObject);
				// Before this point, outside the player's own village, an object whose Helpable
				// value parses to Disable ignores the tap; int.Parse throws if that value is not
				// numeric.
				if (po == null) return false;
				//not my home
				if (!VillageObjectManager.instance.IsMyVillage && int.Parse(po.Item.database("Helpable")) == (int)PlaceableObject.HelpableType.Disable)
					return false;
				//ground
				if (!PlaceableObject.IsRedesignMode && 
					(po.Item != null) && 
					(po.Item.type == MainType.Decoration) && 
					(po.Item.database("ResourceType") == "4"))
				{
					// For a decoration whose ResourceType is "4", outside redesign mode, the same
					// ray is cast again against layer 19 alone, so the character walks to the
					// layer 19 point behind it; the tap ends here either way.
					mask = 0;
					mask |= (int)(1<<19);
					
					if (Physics.Raycast (r, out hit, 15000f, mask))
					{
						this.characterMoveHandler.MoveTo(vecPosition);
						SoundPoolManager.instance.SoundOneShot("Village_Click");
					}
					
					return false;
				}
				
				//try harvest
				if (VillageObjectManager.instance.IsMyVillage && po.Item.type == MainType.Crop)
				{
					// A crop in the Rot state that is scheduled, reservable and not yet reserved
					// by the avatar opens its select panel instead of being reserved; the tree
					// branch below does the same.
					PlaceableObjectCrop crop = po as PlaceableObjectCrop;
					if (crop.taskStateProcessor.state_ == TaskHelper.State.Rot && 
						po.mode == PlaceableObject.Mode.Scheduled &&
						po.CanReserve &&
						(!ac.IsAlreadyReserved(po)))
					{
						crop.placeableWidgetController.SendMessageCurrentWidget("BringSelectPanel");
						return false;
					}
				}
				else if (VillageObjectManager.instance.IsMyVillage && po.Item.type == MainType.Tree)
				{
					PlaceableObjectTree tree = po as PlaceableObjectTree;
					if (tree.taskStateProcessor.state_ == TaskHelper.State.Rot && 
						po.mode == PlaceableObject.Mode.Scheduled &&
						po.CanReserve &&
						(!ac.IsAlreadyReserved(po)))
					{
						tree.placeableWidgetController.SendMessageCurrentWidget("BringSelectPanel");
						return false;
					}
				}
				
				// Otherwise a reservable scheduled object, or a reservable building in any mode,
				// is queued on the avatar, and anything else handles the touch itself.
				if (po.mode == PlaceableObject.Mode.Scheduled && po.CanReserve)
				{
					ac.ReserveTask(po);
				}
				else if (po.Item.type == MainType.Building && po.CanReserve)
				{
					ac.ReserveTask(po);
				}
				else
				{
					po.OnTouch(ac);
				}
			}
			else if (hit.collider.gameObject.layer == 19)
			{
				this.characterMoveHandler.MoveTo(vecPosition);
				SoundPoolManager.instance.SoundOneShot("Village_Click");
			}else if(hit.collider.gameObject.layer == 26)
			{
				// Layer 26 hits open the Confirm_Information dialog with two language-pack
				// strings.
				ConfirmController c = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
				c.SetHideYesBtn(false);
				c.SetMsg(LanguagePack.Lang.MsgString(49),LanguagePack.Lang.MsgString(185));
			}
		}
		
		return false;
	}
	
	//drag start in maptile 
	bool drag_ = false;
	public bool OnDragStart(Vector2 vec)
	{
		this.InputOccured();
		
		// While a zoom is active every drag start is ignored.
		if(this.zoomFlag) return false;
		if(!DailyBonusHandler.instance.Completed) return false;
		if (InputDataManagerReal.instance.IsBlocked) return false;
		if (TutorialSequenceManager.instance.IsActive) return false;
		if (EventBroadCaster.instance.RefMainUI.somethingOpened) return false;
		if (ConfirmWidgetManager.instance.IsShowing) return false; 
		
		Ray r = GlobalCameraReference.instance.SpaceCamera.ScreenPointToRay(vec);
		RaycastHit hit;
		int mask = 0;
		mask |= (int)(1<<14);
		
		if (Physics.Raycast (r, out hit, 15000f, mask))
		{
			PlaceableObject po = PlaceableObject.RefScript(hit.collider.gameObject);
			if (po.mode == PlaceableObject.Mode.Create)
			{
				// A running camera drag is ended before the placeable drag takes over.
				if(drag_)
				{
					drag_ = false;
					cameraMoveHandler.DragEnd(vec);
				}
				
				this.placeableDragHandler.DragStart(po);
				return false;
			}
			else if (PlaceableObject.RedesignObject == po)
			{
				if(drag_)
				{
					drag_ = false;
					cameraMoveHandler.DragEnd(vec);
				}
				this.placeableDragHandler.DragStart(po);
				return false;
			}
		}
		
		mask = 0;
		// When no pickable object is hit, layer 17 is tried for a camera drag.
		mask |= 1<<17;
		
		if (Physics.Raycast(r , out hit , 15000f , mask))
		{
			// A second start during a camera drag ends it and restarts at vec but leaves drag_
			// false, so OnDrag ignores moves until the next start.
			if(drag_)
			{
				drag_ = false;
				cameraMoveHandler.DragEnd(vec);
				cameraMoveHandler.DragHere(vec);
				return false;
			}
			drag_ = true;
			cameraMoveHandler.DragHere(vec);
		}
		return false;
	}
	public bool OnDrag(Vector2 vec)
	{
		this.InputOccured();
		
		if(this.zoomFlag) return false;
		if(!DailyBonusHandler.instance.Completed) return false;
		if (InputDataManagerReal.instance.IsBlocked) return false;
		if (TutorialSequenceManager.instance.IsActive) return false;
		if (EventBroadCaster.instance.RefMainUI.somethingOpened) return false;
		if (ConfirmWidgetManager.instance.IsShowing) return false; 
		
		
		// A placeable drag takes priority over camera movement.
		if (this.placeableDragHandler.IsDragging)
		{
			this.placeableDragHandler.Drag(vec);
			return false;
		}
		
		if(!drag_) return false; 
		
		this.cameraMoveHandler.DragHere(vec);
		return false;
	}
	public bool OnDragEnd(Vector2 vec)
	{
		// There is no widget refresh and no UI gate here, so a drag ends even while a panel is
		// open; during a zoom the end is ignored and OnZoomEnd later resets drag_.
		if(this.zoomFlag) return false; 
		if (this.placeableDragHandler.IsDragging)
		{
			this.placeableDragHandler.DragEnd();
			return false;
		}
		cameraMoveHandler.DragEnd(vec);
		drag_ = false;
		return false;
	}
	
	/// <summary>
	/// Set by OnZoomDelta and cleared only by OnZoomEnd; while set, OnDragStart, OnDrag and
	/// OnDragEnd return at once.
	/// </summary>
	bool zoomFlag = false;
	public bool OnZoomDelta(bool zoomIn, float delta, Vector2 center)
	{
		this.InputOccured();
		
		// Unlike the drag handlers, zooming is not gated on the daily bonus.
		if (InputDataManagerReal.instance.IsBlocked) return false;
		if (TutorialSequenceManager.instance.IsActive) return false;
		if (EventBroadCaster.instance.RefMainUI.somethingOpened) return false;
		if (ConfirmWidgetManager.instance.IsShowing) return false; 

		// Any camera drag is closed with Vector2.zero as its end position before zooming.
		if(drag_) cameraMoveHandler.DragEnd(Vector2.zero);
		
		zoomFlag = true;
		drag_ = false;
		cameraMoveHandler.ZoomDelta(zoomIn , delta , center);
		return false;
	}
	public bool OnZoomEnd()
	{
		// Returning before the widget refresh keeps LateUpdate's per-frame idle call from holding
		// the widgets visible.
		if(!zoomFlag) return false;
		this.InputOccured();
	
		// If a gate blocks, zoomFlag stays set and drag input stays locked until a later call gets
		// through.
		if (InputDataManagerReal.instance.IsBlocked) return false;
		if (TutorialSequenceManager.instance.IsActive) return false;
		if (EventBroadCaster.instance.RefMainUI.somethingOpened) return false;
		if (ConfirmWidgetManager.instance.IsShowing) return false; 
		
		zoomFlag = false;
		drag_ = false;
		cameraMoveHandler.ZoomEnd();
		return false;
	}
	
	/// <summary>
	/// Forces a camera focus only when po's screen point lies in the outer 20% band; with Width
	/// 1000 the margin is 200, so x 850 or 150 focuses and returns true, while x 500 with a central
	/// y returns false, as does any call during a running focus.
	/// </summary>
	public bool SetFocusToPlaceableObject(PlaceableObject po)
	{
		if(this.cameraMoveHandler.IsFocusing) return false;
		
		Vector3 onscreen = GlobalCameraReference.instance.SpaceCamera.WorldToScreenPoint(po.gameObject.transform.position);
		
		float marginx = SizeSelectorForUICamera.Width * 0.2f;
		float marginy = SizeSelectorForUICamera.Height * 0.2f;
		
		if(onscreen.x > SizeSelectorForUICamera.Width-marginx || onscreen.x < marginx)
		{
			cameraMoveHandler.SetFocusForced(po.gameObject, true);
			return true;
		}
		if(onscreen.y > SizeSelectorForUICamera.Height-marginy || onscreen.y < marginy)
		{
			cameraMoveHandler.SetFocusForced(po.gameObject, true);
			return true;
		}
		
		return false;
	}
	/// <summary>
	/// Same margin test, applied to pos directly as a screen point.
	/// </summary>
	public bool SetFocusToPlaceableObject(Vector3 pos)
	{
		if(this.cameraMoveHandler.IsFocusing) return false;

		float marginx = SizeSelectorForUICamera.Width * 0.2f;
		float marginy = SizeSelectorForUICamera.Height * 0.2f;
		
		if(pos.x > SizeSelectorForUICamera.Width-marginx || pos.x < marginx)
		{
			cameraMoveHandler.SetFocusForced(pos, true);
			return true;
		}
		if(pos.y > SizeSelectorForUICamera.Height-marginy || pos.y < marginy)
		{
			cameraMoveHandler.SetFocusForced(pos, true);
			return true;
		}
		
		return false;
	}
	
 	
	/// <summary>
	/// True when a ray from any UI camera through targetPoint hits a layer 8 collider.
	/// </summary>
	private bool CheckTabBlockArea(Vector3 targetPoint)
	{
		foreach(EZCameraSettings cs in UIManager.instance.uiCameras)
		{
			Camera cam = cs.camera;
			Ray r = cam.ScreenPointToRay(targetPoint);
			
			RaycastHit hit;
			int mask = 0;
			mask |= 1 << 8;
			
			if (Physics.Raycast (r, out hit, 15000f, mask))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// True when any collider, on any layer, along a ray from any UI camera carries a UIPanel.
	/// </summary>
	private bool CheckDragBlocked(Vector3 targetPoint)
	{
		// checking available target position
		
		
		foreach(EZCameraSettings cs in UIManager.instance.uiCameras)
		{
			Camera cam = cs.camera;
			Ray r = cam.ScreenPointToRay(targetPoint);
			
			RaycastHit[] hits;
			hits = Physics.RaycastAll(r, 15000f);
			if(hits.Length == 0) continue;
			
			foreach(RaycastHit oo in hits)
			{ 
				UIPanel uip = (oo.collider.gameObject.GetComponent<UIPanel>() as UIPanel);
				if(uip != null)return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Undoes Initialize: deactivates the camera handler, unregisters from TouchManager and marks
	/// the village initializer inactive.
	/// </summary>
	public void ReleaseListener()
	{
		this.cameraMoveHandler.SetActive(false);
		TouchManager.instance.ReleaseListener(this);
		VillageInitializer.instance.SetActived(false);
	}
}
