/*
 * Shows new-item indicators for bag, costume and seed on a bottom bar. A SetNew_* call with an
 * item moves that indicator to layer 8, fills it, slides the bar in with a sound and restarts a
 * 3-second hide timer; a null item puts it back on layer 0. HideBar_ returns all three indicators
 * to layer 0 and dismisses the bar, and restarting it by name keeps only the latest timer running.
 */
using UnityEngine;
using System.Collections;

public class GeneralIndicatorHandler : MonoBehaviour {

	
	private static GeneralIndicatorHandler s_Instance = null;
	/// <summary>
	/// Returns null while a scene load has started, so callers must expect null during loading.
	/// </summary>
	public static GeneralIndicatorHandler instance
	{
		get 
		{ 
			return SceneLoadFunctions.LoadStarted ? null : s_Instance; 
		}
	}

	public UIPanelManager bottomBarPanelManager;
	public UIPanel		  bottomBarPanel;

	public UILabelItemLinker	bagNew;
	public UILabelItemLinker	costumeNew;
	public UILabelItemLinker	seedNew;


	// Use this for initialization
	void Start () 
	{
		s_Instance = this;

	}

	public void SetNew_Bag( GeneralItem item )
	{
		if ( bagNew == null)
		{
			return;
		}
		
		
		if(item == null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(bagNew.gameObject.transform, 0);
		}
		else
		{
			
			GameobjectPlaceUtil.SetLayerRecursively(bagNew.gameObject.transform, 8);
			bagNew.SetItem(item);
			
			// During a tutorial the indicator is updated, but the bar is not shown and no hide
			// timer starts.
			if( TutorialSequenceManager.instance.IsActive)
				return;

			bottomBarPanelManager.BringIn( bottomBarPanel );
			SoundPoolManager.instance.SoundOneShot("UI_Popup02");


			HideBar( 3f );
			
		}
	}
	
	public void SetNew_Costume( GeneralItem item )
	{
		if ( costumeNew == null)
		{
			return;
		}
		
		
		if(item == null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(costumeNew.gameObject.transform, 0);
		}
		else
		{
			
			GameobjectPlaceUtil.SetLayerRecursively(costumeNew.gameObject.transform, 8);
			costumeNew.SetItem(item);
			
			if( TutorialSequenceManager.instance.IsActive)
				return;

			bottomBarPanelManager.BringIn( bottomBarPanel );
			SoundPoolManager.instance.SoundOneShot("UI_Popup02");


			HideBar( 3f );
			
		}
	}

	
	public void SetNew_Seed( GeneralItem item )
	{
		if ( seedNew == null)
		{
			return;
		}
		
		
		if(item == null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(seedNew.gameObject.transform, 0);
        }
		else
		{
			
			GameobjectPlaceUtil.SetLayerRecursively(seedNew.gameObject.transform, 8);
			seedNew.SetItem(item);
			
			if( TutorialSequenceManager.instance.IsActive)
				return;

			bottomBarPanelManager.BringIn( bottomBarPanel );
			SoundPoolManager.instance.SoundOneShot("UI_Popup02");

			HideBar( 3f );
			
		}
	}


	public void ResetBar()
	{
		// Dismisses at once without the timer and leaves the indicator layers as they are.
		StopCoroutine("HideBar_");
		bottomBarPanelManager.DismissImmediate();
	}

	public void CancelHideBar()
	{
		StopCoroutine("HideBar_");
	}

	void HideBar( float delay )
	{
		// StopCoroutine with a name stops only coroutines started with that name, so the timer is
		// always started by string.
		StopCoroutine("HideBar_");
		StartCoroutine("HideBar_", delay);
	}
	
	public void ReHideBar( float delay )
	{
		// Only the seed indicator's layer is checked; when it is on layer 0 the bar is not
		// rescheduled.
		if( seedNew.gameObject.layer == 0)
			return;
		
		StopCoroutine("HideBar_");
		StartCoroutine("HideBar_", delay);
	}

	IEnumerator HideBar_( float delay )
	{
		yield return new WaitForSeconds( delay );


		GameobjectPlaceUtil.SetLayerRecursively(bagNew.gameObject.transform, 0);
		GameobjectPlaceUtil.SetLayerRecursively(costumeNew.gameObject.transform, 0);
		GameobjectPlaceUtil.SetLayerRecursively(seedNew.gameObject.transform, 0);

		
		bottomBarPanelManager.Dismiss();
	}


}
