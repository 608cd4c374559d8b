using UnityEngine;

public class StateMootaWidget_handler : MonoBehaviour {
	
	
	public UIImageLabel BoxOff;
	public UIImageLabel BoxOn;
	
	void Update(){
		if(BoxOff == null || BoxOn == null) return;
		if(VillageObjectManager.instance==null) return;
		if(TreasureObjectManager.instance==null) return;
		// Outside the player's own village the images keep whatever state they last had.
		if(!VillageObjectManager.instance.IsMyVillage) return;
		
		if(!TreasureObjectManager.instance.IsEnable){
			BoxOn.gameObject.SetActiveRecursively(false);
			BoxOff.gameObject.SetActiveRecursively(false);
			return;
		}
		if(TreasureObjectManager.instance.IsCreated){
			BoxOn.gameObject.SetActiveRecursively(true);
			BoxOff.gameObject.SetActiveRecursively(false);
		}else{
			BoxOn.gameObject.SetActiveRecursively(false);
			BoxOff.gameObject.SetActiveRecursively(true);	
		}
	}
	
	public void OnClick_TreasureHunt()
	{
		// Clicks do nothing while the feature is disabled or redesign mode is on.
		if(!TreasureObjectManager.instance.IsEnable) return;
		if(EventBroadCaster.instance.RedesignMode) return;
		EventBroadCaster.instance.RefMainUI.OnClick_TreasureHunt(0);
		TodoInventory.instance.CheckProgress(TodoCompleteType.VisitMoota);
	}
}
