/*
 * Checks and updates treasure-hunt notes held in the bag inventory. The instance registers itself
 * in Start and is cleared on quit. CheckTreasureRewardCompleted maps a reward item to note sets
 * and returns the number of the completed set, or 0. InsertNote adds a note through
 * InvenInterface. PopNotes removes notes from the bag.
 */
using UnityEngine;


public class TreasureObjectHandler : MonoBehaviour {
	private static TreasureObjectHandler s_Instance = null;
	public static TreasureObjectHandler instance
	{
		get { return s_Instance; }
	}
	
	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	void Start () {
		s_Instance = this;
	}

	//트레져 노트 조건 완성 여부 체크
	public int CheckTreasureRewardCompleted(int iid)
	{
		// Reward entries 0–4 map to set 11, set 10, set 9, the best of sets 7–8 and the best of
		// sets 1–6. An iid matching none of them returns 0. The array must have at least five
		// entries.
		GeneralItem[] items = MarketDataInterface.GetTreasureHuntRewardItems();
	
		if(iid == items[0].iid)
		{
			//11.난입 타운힐리스트 지배자 시니어사원
			GeneralItem[] notes = MarketDataInterface.GetTreasureHuntNotes(11);
			// A single missing note fails the whole set.
			foreach(GeneralItem item in notes)
			{
				if(!BagsInventory.instance.IsHaveItem(item.iid))
					return 0;
			}
			
			return 11;
		}
		else if(iid == items[1].iid)
		{
			//10.시민 타운힐리스트
			GeneralItem[] notes = MarketDataInterface.GetTreasureHuntNotes(10);
			foreach(GeneralItem item in notes)
			{
				if(!BagsInventory.instance.IsHaveItem(item.iid))
					return 0;
			}
			
			return 10;			
		}
		else if(iid == items[2].iid)
		{
			//9.하비쫑
			GeneralItem[] notes = MarketDataInterface.GetTreasureHuntNotes(9);
			foreach(GeneralItem item in notes)
			{
				if(!BagsInventory.instance.IsHaveItem(item.iid))
					return 0;
			}

			return 9;
		}
		else if(iid == items[3].iid)
		{
			int budget = 0;
			int idx = 0;
			// Only sets where exactly three notes are held qualify. The set with the largest sum
			// of bag budgets wins, and ties keep the earlier set. For example, set 7 with 50 and
			// set 8 with 80 gives 8, and 0 is returned when neither set is complete.
			for(int i = 7; i < 9; i++)
			{
				int cnt = 0;
				int current_budget = 0;
				GeneralItem[] notes = MarketDataInterface.GetTreasureHuntNotes(i);
				foreach(GeneralItem item in notes)
				{
					if(BagsInventory.instance.IsHaveItem(item.iid))
					{
						cnt++;
						current_budget += BagsInventory.instance.GetBagItem(item.iid).budget;
					}
				}
				
				if(cnt == 3)
				{
					if(budget == 0)
					{
						idx = i;		
						budget = current_budget;
					}
					else if(current_budget > budget)
					{
						idx = i;
						budget = current_budget;
					}
				}					
			}
			
			return idx;
		}
		else if(iid == items[4].iid)
		{
			int budget = 0;
			int idx = 0;
			// Uses the same selection rule as above, applied over sets 1 to 6.
			for(int i = 1; i < 7; i++)
			{
				int cnt = 0;
				int current_budget = 0;
				GeneralItem[] notes = MarketDataInterface.GetTreasureHuntNotes(i);
				foreach(GeneralItem item in notes)
				{
					if(BagsInventory.instance.IsHaveItem(item.iid))
					{
						cnt++;
						current_budget += BagsInventory.instance.GetBagItem(item.iid).budget;
					}
				}
				
				if(cnt == 3)
				{
					if(budget == 0)
					{
						idx = i;		
						budget = current_budget;
					}
					else if(current_budget > budget)
					{
						idx = i;
						budget = current_budget;
					}
				}					
			}
			
			return idx;
		}
		
		return 0;
	}
	
	//노트 인벤 저장
	public void InsertNote(int iid)
	{
		InvenInterface.InsertItem(iid);
	}		
		
	//감정완료를 위해 트레져 노트 인벤에서 제거
	public void PopNotes(GeneralItem[] items)
	{
		// Removes each given item by its iid.
		foreach(GeneralItem item in items)
		{
			BagsInventory.instance.Pop(item.iid);
		}		
	}
}
