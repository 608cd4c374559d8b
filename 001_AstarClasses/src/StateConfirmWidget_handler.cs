using UnityEngine;

/// <summary>
/// Declares no members; all behaviour comes from WidgetHandlerBase.
/// </summary>
public class StateConfirmWidget_handler : WidgetHandlerBase
{
}
