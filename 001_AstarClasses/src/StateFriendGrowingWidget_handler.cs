/*
 * Widget handler whose Start is empty; behaviour comes from WidgetHandlerBase.
 */
using UnityEngine;

public class StateFriendGrowingWidget_handler : WidgetHandlerBase
{
	private void Start()
	{
	}
}
