/*
 * Starts the Chartboost plugin when the object starts, forwards app pause and resume to it, and
 * turns numeric callback codes into a status string that is only logged. The plugin sits in a
 * static field assigned in Start, so any code using it needs Start to have run first.
 */
using UnityEngine;
using System;

/// <summary>
/// DRATADEX Chartboast 플러그인 스크립트입니다.
/// </summary>
public class DRATADEXChartboostScript : MonoBehaviour 
{	
	private int startPosY = 100;
	private int offsetY = 10;
	private int height = 100;
	private int width = 320;
	
	private string message = "Enable Chartboost!";
	private bool isEnable = true;
	
	public static DRATADEXChartboostPlugin chartboost = null;
	
	void Start() 
	{
		chartboost = new DRATADEXChartboostPlugin();
		//Create a UnityPluginClass
		
		if(URLS.FORSALE)
			chartboost.setLog(false);
		else
			chartboost.setLog(true);
		
		chartboost.install("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
		//Set AppID and Signature
		
		chartboost.setNotifier("AndroidCallback", "ChartboostCallback");
		//If you want receive a Callback Event, you registered a Callback
		
		chartboost.setEnable(true);
		//Enable Chartboost
		
		chartboost.loadInterstitial();
	}
	
	void OnApplicationPause(bool isPause) 
	{
		Debug.Log("isPause : " + isPause);
		//Notifing OnApplicationPause for halt, resume a Chartboost resource
		if (isPause) 
		{
			chartboost.pause();
		}
		else 
		{
			chartboost.resume();
		}
	}
	
	void Update() 
	{
	}
	
	private int computePosY(int i)
	{
		
		// With the field values, i = 2 gives 100 + 100 * 2 + 10 = 310; offsetY is added once, not
		// once per row.
		return startPosY + height * i + offsetY;
	}
	
	private void ChartboostCallback(string callbackMsg) 
	{
		// Convert.ToInt32 throws FormatException on non-numeric text, and a null string gives 0,
		// which maps to CB_REQUEST; codes outside 0 to 6 leave the previous message in place.
		int result = Convert.ToInt32(callbackMsg);
		
		switch (result)
		{
		case 0:
			message = "CB_REQUEST";
			break;
		case 1:
			message = "CB_CANCEL_SUCCESS";
			break;
		case 2:
			message = "CB_CANCEL_FAILED";
			break;
		case 3:
			message = "CB_LOAD_SUCCESS";
			break;
		case 4:
			message = "CB_LOAD_FAILED";
			break;
		case 5:
			message = "CB_CLOSE";
			break;
		case 6:
			message = "CB_CLICK";
			break;
		}
		
		Debug.Log("ChartboostCallback : " + result);
		Debug.Log("ChartboostCallback message : " + message);
		Debug.Log("ChartboostCallback original msg : " + callbackMsg);
	}
}
