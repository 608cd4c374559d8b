/*
 * Forwards apply and rotate as named callbacks; CreateCancel has an empty body, so it sends
 * nothing.
 */
using UnityEngine;

public class VillageCreateWidget_tuto_1_4_handler : WidgetHandlerBase
{
	public void CreateApply()
	{
		SendCallback("CreateApply");
	}
	public void CreateRotate()
	{
		SendCallback("CreateRotate");
	}
	public void CreateCancel()
	{
	}
}
