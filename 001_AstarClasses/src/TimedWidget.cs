/*
 * Records which pooled widget to show and where to attach it. It counts as valid only once a tag
 * point is set.
 */
using UnityEngine;

public class TimedWidget {
	public string name;
	public GameObject tagPoint;
	
	public TimedWidget() {
		name = string.Empty;
		tagPoint = null;
	}
	
	public void Set(string n, GameObject p) {
		name = n;
		tagPoint = p;
	}
	
	public bool IsValid {
		get {
			return tagPoint != null;
		}
	}
	
	public void Clear() {
		name = string.Empty;
		tagPoint = null;
	}
}
