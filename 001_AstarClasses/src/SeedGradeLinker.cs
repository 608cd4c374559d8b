/*
 * Shows one grade badge for an item by moving it to the Parchase layer, after first putting all
 * four badges on Default. Field value "2" shows C, "3" shows B, "4" shows A and "5" shows S. Any
 * other value, or a null item, leaves every badge hidden. Magic tree items read the UIGrade field,
 * and all other items read Grade.
 */
using UnityEngine;

public class SeedGradeLinker : ItemLinkerBase
{
	GeneralItem item_;
	
	public UIImageLabel gradeA;
	public UIImageLabel gradeB;
	public UIImageLabel gradeC;
	public UIImageLabel gradeS;
	
	public GeneralItem Item{
		get{return item_;}
	}
	
	public override void SetItem(GeneralItem item)
	{
		// Every badge is reset first, so reusing the linker never leaves the previous item's grade
		// showing.
		gradeA.gameObject.layer = (int)MarketDataList.MarketLayer.Default;
		gradeB.gameObject.layer = (int)MarketDataList.MarketLayer.Default;
		gradeC.gameObject.layer = (int)MarketDataList.MarketLayer.Default;
		gradeS.gameObject.layer = (int)MarketDataList.MarketLayer.Default;
		
		if(item == null)
			return;
		
		if( item.type == MainType.MagicTree )
		{
			if( item.database("UIGrade") == "2" )
				gradeC.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
			
			if( item.database("UIGrade") == "3" )
				gradeB.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
			
			if( item.database("UIGrade") == "4" )
				gradeA.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
			
			if( item.database("UIGrade") == "5" )
				gradeS.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
			
			// Returning here keeps magic tree items from also being checked against the Grade
			// field.
			item_ = item;
			return;
		}
		
		if( item.database("Grade") == "2")
			gradeC.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
		
		if(item.database("Grade") == "3")
			gradeB.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
		
		if(item.database("Grade") == "4")
			gradeA.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
		
		if(item.database("Grade") == "5")
			gradeS.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
		
		item_ = item;
	}
}
