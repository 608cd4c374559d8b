/*
 * Forwards a button press as the "GoFood" callback through SendCallback.
 */
using UnityEngine;

public class StateHungryWidget_handler : WidgetHandlerBase
{

	public void GoFood ()
	{
		this.SendCallback ("GoFood");
	}
}
