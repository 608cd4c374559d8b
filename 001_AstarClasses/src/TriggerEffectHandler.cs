/*
 * Receives the broadcast effect and sound messages, triggering TriggerEffect entries looked up by
 * GameObject name and playing sounds through the sound pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerEffectHandler : MonoBehaviour
{
  public TriggerEffect[] effects;
  Dictionary<string, TriggerEffect> effMap;

  void Awake ()
  {
    effMap = new  Dictionary<string, TriggerEffect> ();
    foreach (TriggerEffect eff in effects)
    {
      // Keys are GameObject names, so two entries with the same name make Add throw.
      effMap.Add (eff.name, eff);
    }
  }

  public void OnEffect_ (string name)
  {
    // Names with no matching entry are ignored silently.
    if (effMap.ContainsKey (name))
    {
      effMap[name].Trigger ();
    }
  }

  public void ClearAllEffect_ ()
  {
    foreach (TriggerEffect eff in effMap.Values)
    {
      eff.ClearEffect ();
    }
  }

  public void OnSound_ (string name)
  {
    SoundPoolManager.instance.SoundOneShot (name);
  }
}
