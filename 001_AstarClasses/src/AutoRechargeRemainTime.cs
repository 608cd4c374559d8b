/*
 * Shows the server's auto-recharge countdown in a label, refreshed every physics step while the
 * community connection is up.
 */
using UnityEngine;

public class AutoRechargeRemainTime : MonoBehaviour {

public SpriteText remainTime;

void FixedUpdate() {
	if (CommunityManager.instance == null) return;
	if (CommunityManager.instance.Connected == false) return;
	
	float sec = NetworkHandler.instance.AutoRemainTick; 
	// A tick of -1 blanks the label.
	if (sec == -1)
	{
		remainTime.Text = string.Empty;
		return;
	}
	remainTime.Text = GameobjectPlaceUtil.CalcDayTimeString2((int)sec);
}

}
