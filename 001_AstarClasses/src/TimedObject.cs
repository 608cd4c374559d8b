/*
 * Hides its object on Awake, shows it after startDelay seconds, then destroys it destroyDelay
 * seconds later.
 */
using UnityEngine;

public class TimedObject : MonoBehaviour
{
  public float startDelay = 1.0f;
  public float destroyDelay = 2.0f;

  void Awake ()
  {
    gameObject.active = false;
    Invoke ("WakeUp", startDelay);
  }
  void Start ()
  {
  }
  void WakeUp ()
  {
    gameObject.active = true;
    Invoke ("KillDown", destroyDelay);
  }

  void KillDown ()
  {
    Destroy (this.gameObject);
  }
}
