using UnityEngine;

/// <summary>
/// Declares no members; all behaviour comes from WidgetHandlerBase.
/// </summary>
public class StateBuildWidget_handler : WidgetHandlerBase
{
}
