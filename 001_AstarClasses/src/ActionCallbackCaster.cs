/*
 * Keeps a list of receiver objects with no duplicates and sends each action name to all of them as
 * an OnActionCallback message.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionCallbackCaster : MonoBehaviour
{
	private List<GameObject> receivers;

	void Awake()
	{
		receivers = new List<GameObject>();
	}

	public void AddReceiver(GameObject go)
	{
		if (receivers.Contains(go)) return;
		receivers.Add(go);
	}
	public void DelReceiver(GameObject go)
	{
		if (!receivers.Contains(go)) return;
		receivers.Remove(go);
	}

	public void OnActionCallback(string name)
	{
		foreach (GameObject receiver in receivers)
		{
			// Receivers that have no such method are skipped without an error.
			receiver.SendMessage("OnActionCallback", name, SendMessageOptions.DontRequireReceiver);
		}
	}
}
