/*
 * Places an icon from IconPool as a child of this object and swaps it whenever the item changes.
 * Passing the same non-null item again does nothing, while null removes the icon. SetItem(item)
 * rebuilds through SetItem_, which also adds a slot mask prefab for collection items. The
 * container overload instead keeps the icon registered in a list container and carries over the
 * old icon's active state.
 */
using UnityEngine;

public class UILabelItemLinker : ItemLinkerBase
{
	/// <summary>
	/// The icon object owned by this linker, destroyed on the next change.
	/// </summary>
	GameObject createdLabel;
	/// <summary>
	/// The mask object for collection items, created and destroyed only in SetItem_.
	/// </summary>
	GameObject createdLabel_Collection_slot;
	GeneralItem item_;
	
	/// <summary>
	/// A uniform scale given to the icon and to the collection mask.
	/// </summary>
	public float scale = 1f;
	
	public bool fruitIconForced = false;
	public bool GeneralMaticTreeIcon = false;
	
	public GeneralItem Item{
		get{return item_;}
	}
	
	/// <summary>
	/// The values match the integers stored in the MainAttribute column, so 1 is None and 4 is
	/// MagicTree.
	/// </summary>
	enum MainAttribute{
		None=1,
		General=2,
		Animal=3,
		MagicTree=4,
	}
	enum SubAttribute{
		None=1,
		Col_1=2,
		Col_2=3,
		Col_3=4,
		Col_4=5,	
		Col_5=6,
	}
	
	public override void SetItem(GeneralItem item)
	{
		// Setting the same item again is skipped, but null always runs, so SetItem(null) always
		// clears the icons.
		if (item != null && item == item_)
			return;
		
		SetItem_(item);
	}
	
	public override void SetItem(GeneralItem item, UIListItemContainer rootContainer)
	{
		// The new icon takes the old icon's active state or, when there is no old icon, the
		// container's; it defaults to active.
		bool lastActive = true;
		
		if (item != null && item == item_)
			return;
		
		if (createdLabel != null) {
			lastActive = createdLabel.active;
			
			if (rootContainer != null)
				rootContainer.RemoveChild(createdLabel);

			// The old icon is removed from the container first and then destroyed at once, so it
			// is gone before the new icon is added.
			GameObject.DestroyImmediate(createdLabel);
		}
		else {
			if (rootContainer != null)
				lastActive = rootContainer.gameObject.active;
		}

		createdLabel = null;
		item_ = item;
		
		if (item == null)
			return;
		
		UIImageLabel label = null;
		// When both flags are set, fruitIconForced wins, and each flag affects only magic tree
		// items.
		if (fruitIconForced && item.type == MainType.MagicTree)
			label = IconPool.instance.GetIcon_fruit(item.iid);
		else if (GeneralMaticTreeIcon && item.type == MainType.MagicTree)
			label = IconPool.instance.GetIcon_MagicTree(item.iid);
		else
			label = IconPool.instance.GetIcon(item);

		if (label != null) {
			createdLabel = label.gameObject;
			createdLabel.transform.parent = gameObject.transform;
			createdLabel.transform.localPosition = new Vector3(0, 0, -0.5f);
			createdLabel.transform.localRotation = Quaternion.identity;
			createdLabel.transform.localScale = Vector3.one * scale;
			// The icon copies this object's layer only when it is created.
			createdLabel.layer = gameObject.layer;
			createdLabel.SetActiveRecursively(lastActive);
			
			if (rootContainer != null)
				rootContainer.AddChild(createdLabel);
		}
		else {
			Debug.Log("UIImageLabel NULL : " + item.FileName);
		}
	}
	
	void SetItem_(GeneralItem item)
	{
		// Both child objects are destroyed before any new one is built, so swapping between a
		// collection item and another type leaves no stray mask.
		if (createdLabel != null)
			GameObject.DestroyImmediate(createdLabel);
		createdLabel = null;
		
		if (createdLabel_Collection_slot != null)
			GameObject.DestroyImmediate(createdLabel_Collection_slot);
		createdLabel_Collection_slot = null;
		
		item_ = item;
		
		if(item == null)
			return;
		
		UIImageLabel label = null;
		if (fruitIconForced && item.type == MainType.MagicTree)
			label = IconPool.instance.GetIcon_fruit(item.iid);
		else if (GeneralMaticTreeIcon && item.type == MainType.MagicTree)
			label = IconPool.instance.GetIcon_MagicTree(item.iid);
		else
		{
			// A collection icon gets a fixed offset of (10, -10) and a 0.75 scale that ignores the
			// scale field, while the mask below uses scale.
			if( item.type == MainType.Collection )
			{
				label = IconPool.instance.GetIcon(item);
				if (label != null) {
					createdLabel = label.gameObject;
					createdLabel.transform.parent = gameObject.transform;
					createdLabel.transform.localPosition = new Vector3(10, -10, -0.5f);
					createdLabel.transform.localRotation = Quaternion.identity;
					createdLabel.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
					createdLabel.layer = gameObject.layer;
				}
				else {
					Debug.Log("UIImageLabel NULL : " + item.FileName);
				}
				
				// Both fields must parse as integers. For example, MainAttribute 3 and
				// SubAttribute 4 build "colletion_animal_slot03", while a value of None leaves
				// that part out, so 1 and 1 build just "colletion_".
				MainAttribute MainAtt = (MainAttribute)(int.Parse(item.database("MainAttribute")));
				SubAttribute SubAtt = (SubAttribute)(int.Parse(item.database("SubAttribute")));
				
				string maskName;
				maskName = "colletion_";
				if(MainAtt == MainAttribute.General)
				{
					 maskName = maskName+"crop_";
				}
				else if(MainAtt == MainAttribute.Animal)
				{
					 maskName = maskName+"animal_";
				}
				else if (MainAtt == MainAttribute.MagicTree)
				{
					maskName = maskName+"magictree_";
				}
				if(SubAtt == SubAttribute.Col_1)
				{
					 maskName = maskName+"slot01";
				}
				else if(SubAtt == SubAttribute.Col_2)
				{
					 maskName = maskName+"slot02";
				}
				else if(SubAtt == SubAttribute.Col_3)
				{
					 maskName = maskName+"slot03";
				}
				else if(SubAtt == SubAttribute.Col_4)
				{
					 maskName = maskName+"slot04";
				}
				else if(SubAtt == SubAttribute.Col_5)
				{
					 maskName = maskName+"slot05";
				}

				// When the mask prefab is missing, the item keeps only its icon.
				GameObject g = (GameObject)ResourcesBundle.Load("Icons/"+maskName, typeof(GameObject));
				if (g == null) {
					return;
				}
				GameObject newGameObject = (GameObject)Object.Instantiate(g);
				UIImageLabel newUIImageLabel = newGameObject.GetComponent<UIImageLabel>();
				if (newUIImageLabel != null) {
					createdLabel_Collection_slot = newUIImageLabel.gameObject;
					createdLabel_Collection_slot.transform.parent = gameObject.transform;
					createdLabel_Collection_slot.transform.localPosition = new Vector3(0, 0, -0.1f);
					createdLabel_Collection_slot.transform.localRotation = Quaternion.identity;
					createdLabel_Collection_slot.transform.localScale = Vector3.one * scale;
					createdLabel_Collection_slot.layer = gameObject.layer;
				}
				else {
					Debug.Log("UIImageLabel NULL : " + item.FileName);
				}
				
				// Returning here keeps collection items out of the general placement below.
				return;
				
			}
			
			label = IconPool.instance.GetIcon(item);
		}

		if (label != null) {
			createdLabel = label.gameObject;
			createdLabel.transform.parent = gameObject.transform;
			createdLabel.transform.localPosition = new Vector3(0, 0, -0.1f);
			createdLabel.transform.localRotation = Quaternion.identity;
			createdLabel.transform.localScale = Vector3.one * scale;
			createdLabel.layer = gameObject.layer;
		}
		else {
			Debug.Log("UIImageLabel NULL : " + item.FileName);
		}
	}
}
