/*
 * Relays help and powder button clicks as named widget callbacks.
 */
using UnityEngine;

public class SelHelpPowderWidget_handler : WidgetHandlerBase
{
	public void Help()
	{
		SendCallback("OnClickHelp");
	}

	public void Powder()
	{
		SendCallback("OnClickPowder");
	}
}
