/*
 * Drives an orthographic camera that follows a target transform and zooms by changing its
 * orthographic size. Initialize must run first, because it binds the camera and its transform from
 * GlobalCameraReference. Update_ then clamps OrthoSize, applies it, widens the clip planes as the
 * size grows, and places the camera behind and above the target. SetZoom turns an input delta into
 * a clamped step, applies it at once through Update_, and sets or clears the character-focus flag.
 * SetOrthoSize and SetZoomEnd reset that step to zero.
 */
using UnityEngine;

public class VillageCameraController : MonoBehaviour {

	//***** Controlled Camera Setting *****//
	[HideInInspector]
	private Camera controlledCamera;
	
	//***** lookAt target setting *****//
	private Transform _transform;
	
	//***** Orthographic Size Setting *****//
	public float OrthoSize = 1.0f;
	public float OrthoSizeMin = 0.5f;
	public float OrthoSizeMax= 3.0f;

    // Visibility of camera near pane
    private float CameraNearPlane = 80.5f;
    private float CameraFarPlane = 96.0f;
	
	//***** Input Zoom Setting *****//
	float InertiaRatio = 0.006f;
	
	public float MaxInertia = 1.0f;
	private bool zoomFlag = false;
	private bool zoomIn = true;
	private Transform zoomTarget;
	private float zoomInertia;

	private bool charFocusOnEnabled = false;
	public bool CharFocusOnEnabled{get{ return charFocusOnEnabled ;}}
	
	public bool Started = false;

	string ratioString = "0";

	public void Initialize()
	{
		controlledCamera = GlobalCameraReference.instance.SpaceCamera;
		_transform = GlobalCameraReference.instance.SpaceCamera.transform;
	}
	
	public void Update_ (Transform target)
	{
		//before update setting
		OrthoSize = Mathf.Clamp(OrthoSize, OrthoSizeMin, OrthoSizeMax);
		
		//zoom
		if( controlledCamera.isOrthoGraphic ){
			controlledCamera.orthographicSize = OrthoSize;
	
			// The clip planes grow with zoom. At OrthoSize 0.5 they stay at 80.5 and 96. At 3.0
			// near becomes 80.5 - 2.5*1.5 = 76.75 and far becomes 96 + 2.5*3.9 = 105.75, which
			// keeps the target between them.
			controlledCamera.near = CameraNearPlane - (OrthoSize-0.5f)* 1.5f;
			controlledCamera.far = CameraFarPlane + (OrthoSize-0.5f)* 3.9f;
	
			// The camera sits 80 units behind the target along its forward axis (-1.6*50) and 50
			// units above it. LookAt then aims it back at the target.
			_transform.position = target.position + (target.forward * -1.6f * 50.0f) + (target.up * 50.0f);
			_transform.rotation = target.rotation ;
			_transform.LookAt(target);
		}
		EzTagWidgetPool.instance.LateUpdate_();
	}	
	
	//zoom overload for pinch
	public void SetOrthoSize ( float size )
	{
		zoomInertia = 0;
		OrthoSize = size;
		return ;
	}
	
	public void SetZoom (bool _zoomIn, Transform target, float delta)
	{
		zoomTarget = target;
		zoomFlag = true;
		zoomIn = _zoomIn;
		
		//set ortho size
		if(_zoomIn){
			zoomInertia = -1.0f * ( InertiaRatio * delta );
		}else{
			zoomInertia = (InertiaRatio * delta );
		}
		
		// With the default ratio, a delta of 100 gives a step of 0.6. The step is then held to
		// ±MaxInertia, so one call never moves OrthoSize by more than that.
		zoomInertia = Mathf.Clamp( zoomInertia , -1.0f * MaxInertia , MaxInertia );
		
		OrthoSize += zoomInertia;
		
		Update_ (target);
		
		//checkFocus
		if(_zoomIn && OrthoSize <=  OrthoSizeMin + ((OrthoSizeMax - OrthoSizeMin) * 0.2f) ){
			charFocusOnEnabled = true;
		}
		
		if(!_zoomIn){
			charFocusOnEnabled = false;
		}
	}
	
	public void SetZoomEnd ()
	{
		zoomFlag = false;
		zoomInertia = 0;
		
		return ;
	}
}
