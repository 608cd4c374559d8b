/*
 * Relays named events: effects and sounds are broadcast to this object and its descendants, while
 * actions are sent to it and its ancestors.
 */
using UnityEngine;

public class TriggerEffectBroadcaster : MonoBehaviour
{
  public void OnEffect (string name)
  {
    // Only effects are skipped on SLOW devices; sounds and actions still fire.
    if (SizeSelectorForUICamera.DeviceSpeed == DeviceSpeedType.SLOW)
      return;
    gameObject.BroadcastMessage ("OnEffect_", name, SendMessageOptions.DontRequireReceiver);
  }
  public void OnSound (string name)
  {
    gameObject.BroadcastMessage ("OnSound_", name, SendMessageOptions.DontRequireReceiver);
  }
  public void OnAction (string name)
  {
    gameObject.SendMessageUpwards ("OnActionCallback", name, SendMessageOptions.DontRequireReceiver);
  }
  public void ClearAllEffect ()
  {
    // Unlike the other relays, this requires a receiver, so Unity logs an error when none exists.
    gameObject.BroadcastMessage ("ClearAllEffect_", SendMessageOptions.RequireReceiver);
  }
}
