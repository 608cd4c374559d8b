/*
 * Forwards one SetItem call to every linker in refreshs, logging an error for each null entry and
 * skipping it.
 */
using UnityEngine;


public class RefreshGroup : ItemLinkerBase
{
	public ItemLinkerBase[] refreshs;
	
	//------------------------------------------------------------------------
	public override void SetItem(GeneralItem item)
	{
		foreach(ItemLinkerBase link in refreshs)
		{
			if(link == null)
			{
				Debug.LogError("Null Array exist in " + gameObject.name);
				continue;
			}
			
			link.SetItem(item);
		}
	}

}
