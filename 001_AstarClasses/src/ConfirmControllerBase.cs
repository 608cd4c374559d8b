/*
 * Shares close handling: SetDelegates adds one handler to every close button and stores it, so
 * OnClose can fire it with a null sender. SetDelegates must run first.
 */
using UnityEngine;

//공통적으로 가지는 기능 모두 여기서 구현
public class ConfirmControllerBase : MonoBehaviour 
{
	public UIButton[] closeDelegates;
	
	EZValueChangedDelegate closeProcessDel;
	
	
	public void SetDelegates(EZValueChangedDelegate del)
	{
		foreach(UIButton btn in closeDelegates)
		{
			btn.AddValueChangedDelegate(del);
		}
		closeProcessDel = del;
	}
	
	protected void OnClose()
	{
		closeProcessDel(null);		
	}
	
	public virtual void RefreshDisplay()
	{
	}
}
