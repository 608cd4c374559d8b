/*
 * Handles market choices and the switch into redesign mode. A bought upgrade building replaces the
 * one already placed. Any other item becomes a new placed object inserted into the village, after
 * which two tutorial steps are advanced in order.
 */
using UnityEngine;

public class MarketHandler : MonoBehaviour
{
    public UIPanelManager modePanelManager;
    public UIPanel redesignModePanel;

    public UIPanel mainPanel;

    public void MarketScrollClicked( int type )
    {
    }

	public void MarketItemToVillage( GeneralItem mitem )
	{
        Debug.LogWarning("MarketItemToVillage " + mitem.name);

        Camera spaceCam = GlobalCameraReference.instance.SpaceCamera;
        // The space camera is turned on before any branch, so it is also on after the early
        // returns.
        spaceCam.enabled = true;

        // The first placed upgrade building is swapped to the new item and the method ends, so
        // nothing new is built and no tutorial step runs.
        if (ItemLimitRules.IsUpgradeBuilding(mitem))
        {
            // swap the building?
            foreach (PlaceableObject po in PlaceableObject.ObjList)
            {
                if (ItemLimitRules.IsUpgradeBuilding(po.Item))
                {
                    po.OnSwap(mitem);
                    return;
                }
            }
        }

        PlaceableObject.DestroyAllCreatingObjects();

        GameObject newObj = PlaceableObjectFactory.instance.GetObject(mitem);

        // A null from the factory ends the method with nothing placed and no tutorial step.
        if (newObj == null)
        {
            return;
        }

        PlaceableObject pobj = PlaceableObject.RefScript(newObj);
        pobj.OnCreate(mitem);
        VillageSceneHandler.instance.InsertPlaceableObject_AutoSet(newObj);

        // [Tutor]
        TutorScenarioManager.instance.DoStep(TutorScenarioManager.TutorStep.Step1_3);

        // [Tutor]
        TutorScenarioManager.instance.DoStep(TutorScenarioManager.TutorStep.Step2_3);
	}

    public void Redesign()
    {
        // Every placed object is put into redesign mode first, then the to-do quick slot is hidden
        // and the redesign panel brought in.
        foreach (PlaceableObject obj in PlaceableObject.ObjList)
        {
            obj.OnRedesign();
        }

        EventBroadCaster.instance.SetHideTodoQuickSlot(true);
        modePanelManager.BringIn(redesignModePanel);
    }
}
