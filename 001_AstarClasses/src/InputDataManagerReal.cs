/*
 * Reference-counts input blocks. Each block gets a new key, locks UI input once and may start a
 * device activity indicator, and the indicator stops only after the last key is released. While
 * any block is held, FixedUpdate reports input to the touch manager each physics step. Unloading
 * unused assets is wrapped in a block that the coroutine releases when the unload finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InputDataManagerReal : MonoBehaviour {
	
	static InputDataManagerReal s_Instance = null;
	public static InputDataManagerReal instance {
		get { return s_Instance; }
	}
	
	private bool isRunning = false;
	public bool IsBlocked { get { return isRunning; } }
	public bool IsLocked = false;
	
	private int seq_ = 0;
	private List<int> blocks_ = new List<int>();
	void Start () {
		s_Instance = this;
		DontDestroyOnLoad(this);
	}
	
	void OnApplicationQuit() {
		s_Instance = null;
	}
	
	public int BlockInput()
	{
		if(IsLocked){
			// 0 is never issued as a real key, so UnBlockInput(0) does nothing.
			return 0;
		}
		
		++seq_;
		blocks_.Add(seq_);
		UIManager.instance.LockInput();
		GalrarexHub.DeviceStartIndicator(0, 0);
		isRunning = true;
		
		Debug.Log("Block Key = " + seq_);
		return seq_;
	}
	
	public int BlockInput(float indicatorPosX, float indicatorPosY = 0f)
	{
		if(IsLocked){
			return 0;
		}
		
		++seq_;
		blocks_.Add(seq_);
		UIManager.instance.LockInput();
		GalrarexHub.DeviceStartIndicator(indicatorPosX, indicatorPosY);
		isRunning = true;
		
		Debug.Log("Block Key = " + seq_);
		return seq_;
	}
	
	public void UnBlockInput(int key)
	{	
		Debug.LogError("UnBlockInput : " + key);
		if(!blocks_.Contains(key)){
				return;
		}
		
		UIManager.instance.UnlockInput();
		blocks_.Remove(key);
		// For example, with keys 1 and 2 held, releasing 1 keeps the indicator running and
		// releasing 2 stops it.
		if(blocks_.Count > 0)
		{
			return;
		}
		GalrarexHub.DeviceStopIndicator();
		isRunning = false;
		Debug.Log("UnBlock Key = " + seq_);
	}
	
	/// <summary>
	/// Unlike BlockInput, this ignores IsLocked and starts no indicator.
	/// </summary>
	public int OnlyTouchBlockInput()
	{
		++seq_;
		blocks_.Add(seq_);
		UIManager.instance.LockInput();
		isRunning = true;
		
		Debug.Log("Only Block Key = " + seq_);
		return seq_;
	}

	public void ClearAll()
	{
		seq_ = 0;
		for(int i = 0; i <= blocks_.Count; ++i)
		{
			UIManager.instance.UnlockInput();
		}
		blocks_.Clear();
		GalrarexHub.DeviceStopIndicator();
		isRunning = false;
		
		// From here every BlockInput call returns 0 until IsLocked is set back to false.
		IsLocked = true;
	}
	
	void FixedUpdate () {
		if(blocks_.Count == 0)
		{
			return;
		}
		if(null != PlaceableTouchManager.instance){
			PlaceableTouchManager.instance.InputOccured();
		}
	}
	
	/// <summary>
	/// A value of -1 means no guarded unload is running; any other value stops a second call from
	/// starting another.
	/// </summary>
	private int clearBlockKey = -1;
	public void BlockingUnloadUnusedAssets()
	{
		if(-1 != clearBlockKey) return;
		
		clearBlockKey = BlockInput();
		StartCoroutine_Auto(BlockingUnloadUnusedAssets_(clearBlockKey));
	}

	public void BlockingUnloadUnusedAssetsForWarnning()
	{
		if(null == VillageInitializer.instance
			|| !VillageInitializer.instance.Complete)
		{
			return;
		}
		
		var key = BlockInput();
		StartCoroutine_Auto(BlockingUnloadUnusedAssets_(key));
	}
	
	IEnumerator BlockingUnloadUnusedAssets_(int blockkey)
	{		
		Debug.Log("BlockingUnloadUnusedAssets_ unload start : " + Time.time);
		var ao = Resources.UnloadUnusedAssets();
		while(!ao.isDone)
			yield return 0;
		
		Debug.Log("BlockingUnloadUnusedAssets_ unload end : " + Time.time);

		UnBlockInput(blockkey);
		Debug.LogWarning("BlockingUnloadUnusedAssets completed");
		
		clearBlockKey = -1;
	}
}
