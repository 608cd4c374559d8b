/*
 * Shows a house's model for its construction state: a numbered scaffold prefab while building, a
 * confirm scaffold, and the finished model with its shadow. HouseStateProcessor drives it. Its
 * routines call OnRefreshState, which reads the processor's state and build count and hands off to
 * one of three OnState_*_ handlers. Each handler skips the work when its cached value has not
 * changed. Every rebuild first separates the parts from CombineManager and afterwards merges the
 * current parts back in.
 */
using UnityEngine;

public class HouseDisplay : PlaceableDisplay {

	public PlaceableObject placeableObject;
	public HouseStateProcessor taskStateProcessor;
	public GameObject overrideAvatarPosition;
	/// <summary>
	/// Finished model, created lazily; null until completeInstance is read, and null again after
	/// releaseInstance.
	/// </summary>
	private GameObject complete__;
	private GameObject step;
	/// <summary>
	/// Shadow taken out of complete__ and reparented to the placeable object root; it is created
	/// and destroyed together with complete__.
	/// </summary>
	private GameObject shadow_;
	private string complete = "complete";
	/// <summary>
	/// Last CurrentState drawn by the confirm and complete paths; -1 forces the next one to redraw.
	/// </summary>
	private int lastState = -1;
	/// <summary>
	/// Last BuildCount drawn by the building path; -1 forces a redraw.
	/// </summary>
	private int lastBuildCount = -1;
	/// <summary>
	/// Only the complete key maps to an object. Reading completeInstance creates that object on
	/// first use, so callers call this for that side effect and discard the result; any other key
	/// returns null.
	/// </summary>
	private GameObject refInstance(string go)
	{
		if(go == complete)
		{
			return completeInstance;
		}

		return null;

	}
	/// <summary>
	/// DestroyImmediate removes the model and its shadow at once, so a later completeInstance read
	/// in the same frame sees null and builds fresh copies.
	/// </summary>
	private void releaseInstance(string go)
	{
		if(complete__!=null && go == complete)
		{
			DestroyImmediate(complete__);
			complete__ = null;
			if(shadow_!=null)
				DestroyImmediate(shadow_);
			shadow_ = null;
		}
		
	}
	/// <summary>
	/// Instantiates the prefab named by fileName_ from PlaceableObjectFactory and places it at this
	/// display's local origin.
	/// </summary>
	private GameObject completeInstance
	{
		get
		{
			if (complete__ == null) 
			{
				Debug.Log ("Filename === " + fileName_);
				complete__ = (GameObject)Instantiate (PlaceableObjectFactory.instance.RefObject (fileName_));
				complete__.transform.parent = gameObject.transform;
				complete__.transform.localPosition = Vector3.zero;
				complete__.transform.localRotation = Quaternion.identity;

				//Separate Shadow
				Transform shadow = complete__.transform.FindChild("shadow");
				// The shadow moves under the placeable object with its world rotation reset, so it
				// stops following this display's transform.
				shadow_ = shadow.gameObject;
				shadow.parent = placeableObject.gameObject.transform;
				shadow.rotation = Quaternion.identity;


			}
			// This runs on every read, not only on creation, and puts the first BoxCollider under
			// the model on layer 0 each time.
			BoxCollider box = complete__.GetComponentInChildren<BoxCollider>();
			if(box != null)
				box.gameObject.layer = 0; //Default

			return complete__;
		}
	}

	/// <summary>
	/// Resetting lastState makes the first state refresh always redraw. A child named
	/// avatarPosition must exist, or reading .gameObject on the null result throws.
	/// </summary>
	public override void Initialize(GeneralItem item)
	{
		base.Initialize(item);
		lastState = -1;
		overrideAvatarPosition = gameObject.transform.FindChild("avatarPosition").gameObject;
		placeableObject.MakeGridCheckerOnly ();
	}
	public override void OnState_None()
	{
		refInstance(complete);
	}

	public override void OnRefreshState(bool remake)
	{
		// A remake separates the merged parts, clears both caches and destroys the finished model,
		// so the handler below rebuilds from scratch even when the state has not changed.
		if (remake) {
			Debug.LogError ("House OnRefreshState " + item_.iid);
			SetCombine (false);
			lastState = -1;
			lastBuildCount = -1;
			releaseInstance(complete);
		}

		// None matches no branch, so nothing changes.
		if (taskStateProcessor.state_ == HouseHelper.State.Complete) {
			OnState_Complete_ ();
		} else if (taskStateProcessor.state_ == HouseHelper.State.Confirm) {
			OnState_Confirm_ ();
		} else if (taskStateProcessor.state_ == HouseHelper.State.Building) {
			OnState_Building_ (taskStateProcessor.RemainBuildCount);
		}

	}
	public void OnState_Building_(int buildnum)
	{
	  	// Redraws only when BuildCount has changed since the last draw; repeated refreshes at
	  	// BuildCount 2 draw once.
	  	if (lastBuildCount == taskStateProcessor.BuildCount) {
		  return;
		} else {
		  lastBuildCount = taskStateProcessor.BuildCount;
		}
		SetBuildStep(taskStateProcessor.BuildCount);
	}

	public void OnState_Confirm_()
	{
		// Confirm and Complete share lastState. Their state numbers differ (2 and 3), so moving
		// from one to the other always redraws.
		if (lastState == taskStateProcessor.CurrentState) {
			return;
		} else {
			lastState = taskStateProcessor.CurrentState;
		}
		SetBuildConfirm ();
	}

	public void OnState_Complete_()
	{
		if (lastState == taskStateProcessor.CurrentState) {
			return;
		} else {
			lastState = taskStateProcessor.CurrentState;
		}
		SetBuildComplete ();
	}

	private void SetBuildConfirm()
	{
		// Separating before the change and merging after it leaves CombineManager holding only the
		// parts that exist after this call.
		SetCombine (false);

		refInstance (complete);
		if (step != null) {
			Destroy (step);
		}
		string prefab;
		// Items 13005 and 13014 use the construction02 prefab set; every other item uses
		// construction01.
		if(placeableObject.Item.iid == 13005 || placeableObject.Item.iid == 13014)
			prefab = "construction02_confirm";
		else
			prefab = "construction01_confirm";
		step= LoadConstruction (prefab);
		step.transform.parent = gameObject.transform;
		step.transform.localPosition = Vector3.zero;
		step.transform.localRotation = Quaternion.identity;

		SetCombine (true);
	}

	private void SetBuildComplete()
	{
		SetCombine (false);

		refInstance (complete);
		if (step != null){
			Destroy (step);
		}
		// Destroy is deferred to the end of the frame, so step is nulled here; otherwise
		// SetCombine(true) below would still see the old scaffold and merge it.
		step = null;

		SetCombine (true);
	}

	private void SetBuildStep(int stepnum)
	{
		SetCombine (false);

		if (step != null) {
			Destroy (step);
		}

		// Scaffold prefabs are numbered from 1, so the step is shifted by one: BuildCount 2 loads
		// construction01_3.
		stepnum++;

		string prefab;
		if(placeableObject.Item.iid == 13005 || placeableObject.Item.iid == 13014)
			prefab = "construction02_" + stepnum;
		else
			prefab = "construction01_" + stepnum;
		// From step 8 (BuildCount 7 or more) the finished model is shown under the scaffold. Below
		// that it is destroyed, so only the scaffold shows.
		if(stepnum>=8)
		{
			Debug.Log("Draw house");
			refInstance(complete);
		}
		else
		{
			releaseInstance(complete);
		}

		Debug.Log (prefab + "----------------------------------------------------------------------------------");
		step = LoadConstruction (prefab);
		step.transform.parent = gameObject.transform;
		step.transform.localPosition = Vector3.zero;
		step.transform.localRotation = Quaternion.identity;

		SetCombine (true);
	}
	private GameObject LoadConstruction(string name)
	{
		// Construction prefabs are loaded from Village/PlaceableDisplays through ResourcesBundle.
		string path = "Village/PlaceableDisplays/" + name;
		Debug.Log (path);
		return (GameObject)Instantiate (ResourcesBundle.Load (path, typeof(GameObject)));
	}

	public override void SetCombine(bool b)
	{
		// Nothing happens without a CombineManager instance. Separating puts the model and
		// scaffold back under this display and the shadow back under the placeable object root,
		// matching where completeInstance placed them.
		if (CombineManager.instance == null)
			return;
		
		if(b){
			if(complete__ != null)
				CombineManager.instance.Merge(placeableObject, complete__);
			if(step != null)
				CombineManager.instance.Merge(placeableObject, step);
			if(shadow_ != null)
				CombineManager.instance.Merge(placeableObject, shadow_);
		}else{
			if(complete__ != null){
				CombineManager.instance.Separate(placeableObject, complete__);
				complete__.transform.parent = gameObject.transform;
			}
			if(step != null){
				CombineManager.instance.Separate(placeableObject, step);
				step.transform.parent = gameObject.transform;
			}
			if(shadow_ != null){
				CombineManager.instance.Separate(placeableObject, shadow_);
				shadow_.transform.parent = placeableObject.gameObject.transform;
			}

		}
		

	}

	void OnDestroy()
	{
		// Separates all parts from CombineManager when the display is destroyed.
		SetCombine(false);
	}
}
