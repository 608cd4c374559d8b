/*
 * Waits each frame until DontDestroyRoot reports it exists, then opens the "Confirm_Buy" popup for
 * item 2001 and logs which button was pressed.
 */
using UnityEngine;
using System.Collections;

public class ConfirmTester : MonoBehaviour 
{
	public ConfirmWidgetManager manager;
	IEnumerator Start()
	{
		while(!DontDestroyRoot.Exist)
		{
			yield return 0;
		}
		
		
		ConfirmController con = manager.ShowConfirm("Confirm_Buy");
		GeneralItem item = MarketDataInterface.GetGeneralItem(2001);
		con.SetItem(item);
		con.SetDelegate_yes(Func1);
		con.SetDelegate_no(Func2);
		
	}
	
	void Update()
	{
	}
	
	void Func1(IUIObject obj)
	{
		Debug.LogError("yes");
	}
	
	void Func2(IUIObject obj)
	{
		Debug.LogError("no");
	}
	
}
