/*
 * Each button method forwards its own action name through the inherited SendCallback.
 */
using UnityEngine;

public class VillageCreateWidget_handler : WidgetHandlerBase
{
	public void CreateApply()
	{
		SendCallback("CreateApply");
	}
	public void CreateCancel()
	{
		SendCallback("CreateCancel");
	}
	public void CreateRotate()
	{
		SendCallback("CreateRotate");
	}
	public void ResizingApply()
	{
		SendCallback("ResizingApply");
	}
}
