/*
 * Switches which scene camera renders by zeroing and restoring culling masks, and plays an intro
 * camera animation. Start records the original masks of the space and intro cameras, then hides
 * both. SelectCamera later restores one of them, or remembers an outside camera so its animation
 * and CamLayer mask can be shut off on the next switch. The intro coroutine selects the intro
 * camera, plays its clip, then hands over to the space camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalCameraReference : MonoBehaviour {
	
	static GlobalCameraReference s_Instance = null;
	public static GlobalCameraReference instance {
		// Returns null while a scene load is in progress, so callers must null-check the result.
		get { return (SceneLoadFunctions.LoadStarted) ? null : s_Instance; }
	}
	
	public enum Type
	{
		Space,
		MainUI,
		Intro
	}
	
	public Camera UICamera;
	public Camera SpaceCamera;
	public Camera IntroCamrea;
	
	/// <summary>
	/// Holds the original culling masks of the managed cameras. The UI camera is kept apart in
	/// uiCameraMask and SelectCamera never touches it.
	/// </summary>
	private Dictionary<Camera, int> initMaskMap;
	private int uiCameraMask;
	
	 void OnLevelWasLoaded() {
		s_Instance = this;
	}
	
	void Start () {
		s_Instance = this;
		
		initMaskMap = new Dictionary<Camera, int>();
		if(null != SpaceCamera)
		{
			initMaskMap.Add(SpaceCamera, SpaceCamera.cullingMask);
		}
		if(null != IntroCamrea)
		{
			initMaskMap.Add(IntroCamrea, IntroCamrea.cullingMask);
		}
		uiCameraMask = UICamera.cullingMask;
		
		SelectCamera(null);
	}
	
	public Camera GetCamera(Type t)
	{
		if(Type.Space == t) return SpaceCamera;
		if(Type.MainUI == t) return UICamera;
		if(Type.Intro == t) return IntroCamrea;
		return null;
	}
	
	public void SetUICameraMask(int mask)
	{
		if(-1 == mask){
			UICamera.cullingMask = uiCameraMask;
		}else{
			UICamera.cullingMask = mask;
		}
	}
	
	private Camera lastExCam = null;
	
	/// <summary>
	/// Passing null blanks all managed cameras. For example, SelectCamera(SpaceCamera) zeroes the
	/// intro camera's mask and depth, then restores the space mask with depth 1.
	/// </summary>
	public void SelectCamera(Camera cam)
	{
		Debug.LogWarning("==== SelectCamera");
		Debug.LogWarning("LastExCam : " + ((null != lastExCam)? lastExCam.name:"none"));
		Debug.LogWarning("SelCam    : " + ((null != cam)? cam.name:"none"));
		
		if(null != lastExCam && lastExCam == cam){
			return;
		}
		
		foreach(Camera i in initMaskMap.Keys){
			i.cullingMask = 0;
			i.depth = 0;
		}
		if(null != lastExCam)
		{	
			var anim = lastExCam.gameObject.GetComponent<Animation>();
			if(null != anim)
				anim.Stop();
			
			var layer = lastExCam.gameObject.GetComponent<CamLayer>();
			if(null != layer)
				layer.SetMask(0);
			
			lastExCam = null;
		}
		if(null == cam) return;
		if(initMaskMap.ContainsKey(cam))
		{
			cam.cullingMask = initMaskMap[cam];
			cam.depth = 1;
		}else{
			// A camera not in the map is left unchanged and only recorded, so its animation and
			// CamLayer mask are shut off on the next switch.
			lastExCam = cam;
		}	
	}
	
	private bool isswitching_ = false;
	public bool IsSwitching { get { return isswitching_; } }
	
	private bool camAniDoing_ = false;
	public bool IsDoingCutscene { get { return camAniDoing_; } }
	
	#region INTRO!
	
	public void TriggerIntro()
	{
		IntroCamrea.gameObject.SetActiveRecursively(true);
		StartCoroutine("TriggerIntro_");
	}
	
	public void CancelIntro()
	{
		// Only stops the coroutine and hides the intro object; it does not call SelectCamera, so
		// no other camera is restored.
		StopCoroutine("TriggerIntro_");
		camAniDoing_ = false;
		IntroCamrea.gameObject.SetActiveRecursively(false);
	}
	

	IEnumerator TriggerIntro_()
	{
		camAniDoing_ = true;
		SelectCamera(IntroCamrea);
		
		var ani = "Camera_intro";
		while(IsSwitching){
			yield return 0;
		}				
		
		if(ani.Length > 0)
		{
	        var camAni = IntroCamrea.GetComponent<Animation>();
			camAni.Play(ani);
			while(camAni.IsPlaying(ani)){
				PlaceableTouchManager.instance.InputOccured();
				yield return 0;
			}
		}				
		
		SelectCamera(SpaceCamera);
		IntroCamrea.gameObject.SetActiveRecursively(false);
		camAniDoing_ = false;
	}
	
	#endregion
}
