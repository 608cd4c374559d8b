/*
 * Has no members of its own; all behaviour comes from WidgetHandlerBase.
 */
using UnityEngine;

public class StateRemovableWidget_handler : WidgetHandlerBase
{

}
