/*
 * Makes a button flash by switching it from normal to over state every sleepTime seconds while the
 * object is enabled; the coroutine is started and stopped by name.
 */
using UnityEngine;
using System.Collections;

public class HiccupAnimate : MonoBehaviour {
	
	public float sleepTime = 0;
	public UIButton btn;
	
	void Awake()
	{
		if(null == btn)
		{
			btn = gameObject.GetComponent<UIButton>();
		}
	}
	
	void OnEnable()
	{
		transform.localScale = Vector3.one;
		btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		StartCoroutine("Hiccup_");
	}
	
	void OnDisable()
	{
		StopCoroutine("Hiccup_");
	}
	
	IEnumerator Hiccup_()
	{
		var startTime = Time.realtimeSinceStartup;
		while(true)
		{
			btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btn.SetControlState(UIButton.CONTROL_STATE.OVER);
			yield return new WaitForSeconds(sleepTime);
		}
	}
}
