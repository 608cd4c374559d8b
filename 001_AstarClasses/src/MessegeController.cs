/*
 * Dialog component holding a title, message text, an opaque payload read back through Data, and
 * yes/no buttons whose delegates are set only when the button is assigned.
 */
using UnityEngine;

public class MessegeController : MonoBehaviour
{
	public UIButton yesBtn;
	public UIButton noBtn;
	
	public SpriteText title_;
	public SpriteText msg_;
	private object data_;
	
	public object Data
	{
		get { return data_; }
	}
	
	public void SetMsg(string title, string msg, object data)
	{
		title_.Text = title;
		msg_.Text = msg;
		data_ = data;
	}
	
	public void SetDelegate_yes( EZValueChangedDelegate del )
	{
		if( yesBtn != null )
            yesBtn.SetValueChangedDelegate(del);
	}
	
	public void SetDelegate_no( EZValueChangedDelegate del )
	{
		if( noBtn != null )
            noBtn.SetValueChangedDelegate(del);
	}
}
