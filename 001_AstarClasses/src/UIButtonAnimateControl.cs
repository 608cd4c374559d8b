/*
 * Sets a button's visual state and can switch it to a second state after a delay. Each state
 * change first resets the button to NORMAL.
 */
using UnityEngine;
using System.Collections;

public class UIButtonAnimateControl : MonoBehaviour {
    public UIButton btn;
    public bool animateOnStart;

	// Use this for initialization
	void Start () {
        if (animateOnStart)
        {
            OnAnimate(UIButton.CONTROL_STATE.OVER);
        }
	}
	
    public void OnAnimate(UIButton.CONTROL_STATE state1, float delay, UIButton.CONTROL_STATE state2)
    {
        btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        btn.SetControlState(state1);

        // Stops any pending delayed switch, so only the latest call's second state is applied.
        StopAllCoroutines();
        StartCoroutine(DelayAnimate_(delay, state2));
    }

    public void OnAnimate(UIButton.CONTROL_STATE state)
    {
        btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        btn.SetControlState(state);
    }

    IEnumerator DelayAnimate_(float delay, UIButton.CONTROL_STATE state2)
    {
        yield return new WaitForSeconds(delay);
        btn.SetControlState(state2);
    }
}
