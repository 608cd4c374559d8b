/*
 * Shows one achievement row. Refresh looks up the achievement record for an id and fills the
 * title, the description and a cur/target counter. It moves the complete mark to a layer chosen by
 * status and replaces the icon under iconPos. SetAid stores the id and refreshes, after which
 * ActiveComplete reports whether the row is claimable. The id is also put on completeBtn's Data,
 * so the handler set through SetDelegate_complete can read it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchieveController : MonoBehaviour
{
	public UIButton completeBtn;
	public GameObject completeMark;
	public SpriteText title;
	public SpriteText description;
	public SpriteText count;
	public GameObject iconPos;
	
	private GameObject createdLabel;
	
	int aid_;
	public int Aid
	{
		get
		{
			return this.aid_;
		}
	}
	
	bool activeComplete_;
	public bool ActiveComplete
	{
		get
		{
			return this.activeComplete_;
		}
	}
		
	public void SetAid(int aid,int cur,int status)
	{
		this.aid_ = aid;
		this.Refresh(aid,cur,status);
	}

	public void SetDelegate_complete(EZValueChangedDelegate del)
	{
		if (this.completeBtn != null)
			this.completeBtn.SetValueChangedDelegate(del);

	}
	
	public void Refresh(int aid,int cur,int status)
	{
		
		DatabaseHolder database_holder = GlobalDataStore.instance.GetAchievement();		
		// The indexer throws if aid has no record, and int.Parse below throws if EventValue is not
		// a number.
		Dictionary<string,string> record = database_holder._database[aid];
		
		if(this.completeBtn != null)
			this.completeBtn.Data = aid;
		
		if(this.completeMark  != null)
		{
			// Status 0 puts the mark and its children on layer 0, and any other status puts them
			// on layer 8.
			if(status == 0)
			{
				GameobjectPlaceUtil.SetLayerRecursively(this.completeMark.transform,0);
			}
			else
			{
				GameobjectPlaceUtil.SetLayerRecursively(this.completeMark.transform,8);	
			}
		}
		
		if(this.title != null)
			this.title.Text = record["Name"];
		
		if(this.description != null)
			this.description.Text = record["description"];
		
		// Example: EventValue "5" with cur 7 and status 0 makes the row claimable and shows 7/5,
		// while the same values with status 1 leave it not claimable.
		int max_value = int.Parse(record["EventValue"]);
		// Claimable once the count reaches or passes the target value.
		if(cur >= max_value && status == 0)
		{
			activeComplete_ = true;
		}
		else
		{				
			activeComplete_ = false;
		}
		
		if(this.count != null)
			this.count.Text = "" + cur + "/" + max_value;
		
		
		if(this.iconPos != null)
		{
			// The previous icon is destroyed first, so repeated refreshes leave a single icon
			// under iconPos.
			if(this.createdLabel != null)
			{
				GameObject.DestroyImmediate(this.createdLabel);
			}
			
			UIImageLabel achiveIcon = IconPool.instance.GetAchieveIcon(aid);
			
			if(achiveIcon != null)
			{			
				this.createdLabel = achiveIcon.gameObject;
				this.createdLabel.transform.parent = this.iconPos.transform;
				this.createdLabel.transform.localPosition = new Vector3(0,0,-0.1f);
				this.createdLabel.transform.localRotation = Quaternion.identity;					
				this.createdLabel.transform.localScale = Vector3.one;
				UIListItemContainer container = this.gameObject.GetComponent<UIListItemContainer>();
				container.ScanChildren();
			}	
		}
	}
}
