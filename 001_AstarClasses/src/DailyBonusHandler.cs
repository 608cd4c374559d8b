/*
 * Decides once per calendar day, per account, whether the daily-bonus panel runs, and owns that
 * panel's lifetime. Start precomputes DayFirstTimeFlag from the device date. Setup stores today's
 * date, instantiates the DailyBonusCallbacks prefab, starts it and waits for it to report
 * Completed. Close destroys the prefab and unloads unused assets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;




public class DailyBonusHandler : MonoBehaviour
{
	
	private	DailyBonusCallbacks callbacks;
	
	private bool dayFirstTimeFlag_ = false;
  	private bool completed_ = false;
                                                                            
                                                                        
    private static DailyBonusHandler s_Instance = null;
    /// <summary>
    /// Returns null while a scene load is in progress, so callers must null-check.
    /// </summary>
    public static DailyBonusHandler instance
    {
        get
		{
			if ( SceneLoadFunctions.LoadStarted == true ) return null;
			
			return DailyBonusHandler.s_Instance;
		}
    }

    private void Start()
    {
        DailyBonusHandler.s_Instance = this;
        // The village's load reads DayFirstTimeFlag (the monster's daily move) before it calls
        // Setup, so the day stored by the last check is compared here already.
        string[] toks = GalrarexHub.GetDeviceDailyData().Split( '_' );
        // The PlayerPrefs key carries the account CID, and the stored value is the first three
        // underscore tokens, so any time on the same day compares equal.
        dayFirstTimeFlag_ = PlayerPrefs.GetString( "LastCheckedDailyBonus" + NetworkHandler.instance.CID ) != toks[0] + "_" + toks[1] + "_" + toks[2];
    }

    private void OnLevelWasLoaded()
    {
        DailyBonusHandler.s_Instance = null;
    }

    private void OnApplicatoinQuit()
    {
        DailyBonusHandler.s_Instance = null;
    }
	
	public bool DayFirstTimeFlag { get { return dayFirstTimeFlag_; } }
  	/// <summary>
  	/// Also true in a village that is not the player's own, so anything waiting on it proceeds at
  	/// once.
  	/// </summary>
  	public bool Completed { get { return completed_ || !VillageObjectManager.instance.IsMyVillage; } }
	
	public void Close()
	{
		if ( null == callbacks ) return;

		DestroyImmediate( callbacks.gameObject );
		
		InputDataManagerReal.instance.BlockingUnloadUnusedAssets();
	}
	
	public void Setup( string dayinfo )
	{
		StartCoroutine_Auto( Setup_( dayinfo ) );
	}
	
	private IEnumerator Setup_( string dayinfo )
	{
		int key = InputDataManagerReal.instance.BlockInput();
		// 하루 1회 체크 먼저
		
		string oneDayCheckString = dayinfo;
		
		string[] toks = oneDayCheckString.Split( '_' );
		
		oneDayCheckString = toks[0] + "_" + toks[1] + "_" + toks[2];
		
		// 하루 1회 체크
		if ( PlayerPrefs.HasKey( "LastCheckedDailyBonus" + NetworkHandler.instance.CID ) && PlayerPrefs.GetString( "LastCheckedDailyBonus" + NetworkHandler.instance.CID ) == oneDayCheckString )
		{
		  dayFirstTimeFlag_ = false;
		  
		  InputDataManagerReal.instance.UnBlockInput(key);
		  completed_ = true;
		  
		  yield break;
		}
		else
		{
		  PlayerPrefs.SetString( "LastCheckedDailyBonus" + NetworkHandler.instance.CID, oneDayCheckString );
		  dayFirstTimeFlag_ = true;
		}

		GameObject go = (GameObject)Instantiate( (GameObject)ResourcesBundle.Load("_UIPrefabs/DailyBonusCallbacks", typeof(GameObject)), Vector3.zero, Quaternion.identity );
		callbacks = go.GetComponent< DailyBonusCallbacks >();

		InputDataManagerReal.instance.UnBlockInput( key );
		
		// Waits one frame so the new object's Start has run before its Setup.
		yield return 0;
		
		callbacks.Setup( dayinfo );
		
		while( false == callbacks.Completed ) yield return 0;
		
		completed_ = true;
		yield break;
	}
}
