/*
 * Shows a placeable magic tree as up to four model parts (tree, fruit, rotten tree, rotten fruit),
 * each created on demand under scaleBase and swapped by task state. Each OnState_ handler returns
 * at once if the processor's current state equals lastState. Otherwise it separates the parts from
 * CombineManager, destroys the parts it does not need, creates the needed ones through refInstance
 * and merges them back. Tree parts go through Merge/Separate with placeableObject and a scale,
 * while fruit parts use MergeFruit/SeparateFruit. Growing and Ready scale scaleBase by
 * GrowCount/MaxGrowCount and merge only after a 1.5 second delay.
 */
using UnityEngine;

using System.Collections;

public class MagicTreeDisplay_oldbackup : PlaceableDisplay {
	public PlaceableObject placeableObject;

	public TaskStateProcessor taskStateProcessor;

	private GameObject tree__ = null;

	private GameObject fruit__ = null;

	private GameObject treeRot__ = null;
	
	private GameObject fruitRot__ = null;

	public GameObject scaleBase;
	
	/// <summary>
	/// A value of -1 means no state has been shown yet. Harvesting and Fruition check for it to
	/// choose between a full rebuild and a change to the fruit only.
	/// </summary>
	private int lastState = -1;

	/// <summary>
	/// Maps a part name to its lazy property, so asking for a part creates it on first use. An
	/// unknown name yields null, and the rot names can also yield null when the factory has no
	/// model for them.
	/// </summary>
	private GameObject refInstance(string name)
	{
		GameObject _ = null;

		if(name == "tree") _ = treeInstance;

		if(name == "fruit") _ = fruitInstance;

		if(name == "treeRot") _ = treeRotInstance;
	
		if(name == "fruitRot") _ = fruitRotInstance;

		return _;
	}

	/// <summary>
	/// Clearing the field after destroying the part matters. The SetCombine methods decide what to
	/// merge by checking these fields for null, and the next refInstance call builds a fresh copy.
	/// </summary>
	private void releaseInstance(string name)
	{
		if(name == "tree") {
			if(tree__ != null) {
				DestroyImmediate(tree__);
				tree__ = null;
			}
		}
		if(name == "fruit") {
			if(fruit__ != null) {
				DestroyImmediate(fruit__);
				fruit__ = null;
			}
		}
		if(name == "treeRot") {
			if(treeRot__ != null) {
				DestroyImmediate(treeRot__);
				treeRot__ = null;
			}
		}
		if(name == "fruitRot") {
			if(fruitRot__ != null) {
				DestroyImmediate(fruitRot__);
				fruitRot__ = null;
			}
		}
	}

	/// <summary>
	/// Parenting the part to scaleBase at zero offset and identity rotation makes any scaling of
	/// scaleBase apply to the tree.
	/// </summary>
	private GameObject treeInstance
	{
		get {
			if(tree__ == null) {
				tree__ = (GameObject)Instantiate(PlaceableObjectFactory.instance.RefObject(fileName_ + "_tree") );
				tree__.transform.parent = scaleBase.transform;
				tree__.transform.localPosition = Vector3.zero;
				tree__.transform.localRotation = Quaternion.identity;
			}

			// This runs on every access, not only when the part is created, and moves the first
			// BoxCollider found in the tree onto layer 0.
			BoxCollider boxCollider = tree__.GetComponentInChildren<BoxCollider>();
			if(boxCollider != null) {
				boxCollider.gameObject.layer = 0;
			}
			return tree__;
		}
	}

	private GameObject fruitInstance
	{
		get {
			if(fruit__ == null) {
				fruit__ = (GameObject)Instantiate(PlaceableObjectFactory.instance.RefObject(fileName_ + "_fruit") );
				fruit__.transform.parent = scaleBase.transform;
				fruit__.transform.localPosition = Vector3.zero;
				fruit__.transform.localRotation = Quaternion.identity;
			}
			return fruit__;
		}
	}

	private GameObject treeRotInstance
	{
		get {
			if(treeRot__ == null) {
				GameObject treeRotRef = PlaceableObjectFactory.instance.RefObject(fileName_ + "_tree_rot");
				// Unlike tree and fruit, a rot model may be missing, so callers must allow for a
				// null.
				if(treeRotRef == null) return null;
				treeRot__ = (GameObject)Instantiate(treeRotRef);
				treeRot__.transform.parent = scaleBase.transform;
				treeRot__.transform.localPosition = Vector3.zero;
				treeRot__.transform.localRotation = Quaternion.identity;
			}
			return treeRot__;
		}
	}

	private GameObject fruitRotInstance
	{
		get {
			if(fruitRot__ == null) {
				GameObject fruitRotRef = PlaceableObjectFactory.instance.RefObject(fileName_ + "_fruit_rot");
				if(fruitRotRef == null) return null;
				fruitRot__ = (GameObject)Instantiate(fruitRotRef);
				fruitRot__.transform.parent = scaleBase.transform;
				fruitRot__.transform.localPosition = Vector3.zero;
				fruitRot__.transform.localRotation = Quaternion.identity;
			}
			return fruitRot__;
		}
	}

	public override void Initialize(GeneralItem item)
	{
		base.Initialize(item);
		Debug.LogWarning("Fuck : " + fileName_ + "_tree");
		// The touch collider is built from the factory's reference tree model, not from a live
		// instance, so it exists even before any tree part is created.
		placeableObject.MakeTouchCollider( PlaceableObjectFactory.instance.RefObject(fileName_ + "_tree") );
	}

	void WaitCombine(float scale)
	{
		StartCoroutine_Auto(WaitCombine_(scale));
	}

	/// <summary>
	/// The merge happens 1.5 seconds after the call and uses the scale captured at call time.
	/// </summary>
	IEnumerator WaitCombine_(float scale)
	{
		yield return new WaitForSeconds(1.5f);
		SetCombine(true, scale);
	}

	public void OnState_Growing()
	{
		if(lastState == taskStateProcessor.CurrentState) return;
		lastState = taskStateProcessor.CurrentState;

		SetCombine(false);

		releaseInstance("fruit");
		releaseInstance("treeRot");
		releaseInstance("fruitRot");

		// For example, GrowCount 3 with MaxGrowCount 6 gives 0.5, so the tree shows at half size.
		float scale = (float)taskStateProcessor.GrowCount / (float)taskStateProcessor.MaxGrowCount;
		Debug.Log("OnState_Growing " + scale);

		scaleBase.transform.localScale = Vector3.one * scale;

		// If the tree was released earlier, refInstance creates it again before the animation
		// plays.
		refInstance("tree").animation.Play("Ani_Tree");

		WaitCombine(scale);
	}

	public void OnState_Ready()
	{
		if(lastState == taskStateProcessor.CurrentState) return;
		lastState = taskStateProcessor.CurrentState;

		SetCombine(false);

		releaseInstance("fruit");
		releaseInstance("treeRot");
		releaseInstance("fruitRot");

		float scale = (float)taskStateProcessor.GrowCount / (float)taskStateProcessor.MaxGrowCount;
		
		scaleBase.transform.localScale = Vector3.one * scale;
		
		refInstance("tree").animation.Play("Ani_Tree");
		WaitCombine(scale);
	}

	public void OnState_Harvesting()
	{
		if(lastState == taskStateProcessor.CurrentState) return;
		// On a change from a state already shown, only the fruit parts are separated and
		// destroyed, and the tree stays merged.
		if(lastState != -1) {
			lastState = taskStateProcessor.CurrentState;
			
			SetCombineFruit(false);
			
			releaseInstance("fruit");
			releaseInstance("fruitRot");
			return;
		}
		// When no state has been shown yet, the display is rebuilt with only the tree and then
		// merged.
		lastState = taskStateProcessor.CurrentState;

		SetCombine(false);

		refInstance("tree");
		
		releaseInstance("treeRot");
		releaseInstance("fruit");
		releaseInstance("fruitRot");

		SetCombine(true);
	}

	public void OnState_Fruition()
	{
		if(lastState == taskStateProcessor.CurrentState) return;
		if(lastState != -1) {
			// Coming from Rot, the rotten fruit is removed first. In every case the fruit is then
			// created if missing and merged again, while the tree is left untouched.
			if(lastState == (int)TaskHelper.State.Rot) {
				SetCombineFruit(false);
				releaseInstance("fruitRot");
			}
			refInstance("fruit");
			SetCombineFruit(true);
			lastState = taskStateProcessor.CurrentState;
			return;
		}
		lastState = taskStateProcessor.CurrentState;

		SetCombine(false);

		releaseInstance("treeRot");
		releaseInstance("fruitRot");

		refInstance("tree");
		refInstance("fruit");

		SetCombine(true);
	}

	public void OnState_Rot()
	{
		if(lastState == taskStateProcessor.CurrentState) return;
		lastState = taskStateProcessor.CurrentState;

		SetCombine(false);

		releaseInstance("fruit");
		releaseInstance("treeRot");

		refInstance("tree");

		refInstance("fruitRot");

		SetCombine(true);
	}

	public void OnState_Removable()
	{
		if(lastState == taskStateProcessor.CurrentState) return;
		lastState = taskStateProcessor.CurrentState;

		SetCombine(false);

		releaseInstance("fruit");
		releaseInstance("tree");
		releaseInstance("fruitRot");
		
		// Only the rotten tree is shown. If no rot model exists, this returns null and the merge
		// that follows finds nothing to merge.
		refInstance("treeRot");
		
		SetCombine(true);
	}

	/// <summary>
	/// Tree and fruit are created here but never merged, so they stay as separate objects under
	/// scaleBase.
	/// </summary>
	public override void OnState_None()
	{
		if(lastState == taskStateProcessor.CurrentState) return;
		lastState = taskStateProcessor.CurrentState;

		releaseInstance("treeRot");
		releaseInstance("fruitRot");
		refInstance("tree");
		refInstance("fruit");
	}

	/// <summary>
	/// The scale passed on is the growth ratio in Growing and Ready and 1 in every other state.
	/// This matches the scale the state handlers apply to scaleBase.
	/// </summary>
	public override void SetCombine(bool b)
	{
		if(CombineManager.instance == null) {
			return;
		}
		float scale = 1;
		if(taskStateProcessor.state_ == TaskHelper.State.Growing ||
		   taskStateProcessor.state_ == TaskHelper.State.Ready) {
			scale = (float)taskStateProcessor.GrowCount / (float)taskStateProcessor.MaxGrowCount;
		}
		SetCombine(b, scale);
	}

	private void SetCombine(bool b, float scale)
	{
		if(CombineManager.instance == null) {
			return;
		}
		if(b) {
			if(tree__ != null) {
				CombineManager.instance.Merge(placeableObject, tree__, scale);
			}
			if(treeRot__ != null) {
				CombineManager.instance.Merge(placeableObject, treeRot__, scale);
			}
		} else {
			// Reparenting to scaleBase puts the part back under the scaled root, as when it was
			// first created.
			if(tree__ != null) {
				CombineManager.instance.Separate(placeableObject, tree__);
				tree__.transform.parent = scaleBase.transform;
			}
			if(treeRot__ != null) {
				CombineManager.instance.Separate(placeableObject, treeRot__);
				treeRot__.transform.parent = scaleBase.transform;
			}
		}
		// Fruit follows the same merge direction as the tree but is merged without a scale.
		SetCombineFruit(b);
	}

	private void SetCombineFruit(bool b)
	{
		if(CombineManager.instance == null) {
			return;
		}
		if(b) {
			if(fruit__ != null) {
				CombineManager.instance.MergeFruit(fruit__);
			}
			if(fruitRot__ != null) {
				CombineManager.instance.MergeFruit(fruitRot__);
			}
		} else {
			if(fruit__ != null) {
				CombineManager.instance.SeparateFruit(fruit__);
				fruit__.transform.parent = scaleBase.transform;
			}
			if(fruitRot__ != null) {
				CombineManager.instance.SeparateFruit(fruitRot__);
				fruitRot__.transform.parent = scaleBase.transform;
			}
		}
	}

	/// <summary>
	/// Separates every existing part from CombineManager when this component is destroyed.
	/// </summary>
	void OnDestroy()
	{
		SetCombine(false);
	}
}
