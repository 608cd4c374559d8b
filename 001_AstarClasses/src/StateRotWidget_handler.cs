/*
 * Has no members of its own; all behaviour comes from WidgetHandlerBase.
 */
using UnityEngine;

public class StateRotWidget_handler : WidgetHandlerBase
{
}
