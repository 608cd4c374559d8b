/*
 * Step-progress notification that moves its hierarchy between layers 0 and 24 and plays the over
 * animation. SetStep fills the bar and texts, and can start a timed animation that returns the
 * hierarchy to layer 0 after 1.5 seconds. SetNew and SetComplete each switch to layer 24 one frame
 * later and animate. ClearAll stops every coroutine and resets to layer 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TodoNoti : MonoBehaviour
{
	public UIProgressBar progress;
	public SpriteText currentText;
	public SpriteText maxText;
	public UIButtonAnimateControl animCon;

	private void Start()
	{
		GameobjectPlaceUtil.SetLayerRecursively(base.transform, 0);
	}

	public void SetStep(int current, int max, bool anim)
	{
		// Ratio of current to max, for example 2 of 5 gives 0.4. A max of 0 makes the float
		// division non-finite.
		progress.Value = (float)current / (float)max;
		currentText.Text = string.Empty + current;
		if (maxText != null) {
			maxText.Text = string.Empty + max;
		}
		GameobjectPlaceUtil.SetLayerRecursively(base.transform, 24);
		// Stops a previous timed run so that only the latest step's 1.5-second timer controls the
		// reset to layer 0.
		base.StopCoroutine("SetStepAnim_");
		if (anim) {
			base.StartCoroutine("SetStepAnim_");
		}
	}

	private IEnumerator SetStepAnim_()
	{
		// Waits one frame before animating.
		yield return 0;
		animCon.OnAnimate(UIButton.CONTROL_STATE.OVER);
		yield return new WaitForSeconds(1.5f);
		GameobjectPlaceUtil.SetLayerRecursively(base.transform, 0);
	}

	public void SetNew()
	{
		base.StopCoroutine("SetNew_");
		base.StartCoroutine("SetNew_");
	}

	private IEnumerator SetNew_()
	{
		yield return 0;
		GameobjectPlaceUtil.SetLayerRecursively(base.transform, 24);
		animCon.OnAnimate(UIButton.CONTROL_STATE.OVER);
		yield break;
	}

	public void SetComplete()
	{
		base.StopCoroutine("SetComplete_");
		base.StartCoroutine(SetComplete_());
	}

	private IEnumerator SetComplete_()
	{
		yield return 0;
		GameobjectPlaceUtil.SetLayerRecursively(base.transform, 24);
		animCon.OnAnimate(UIButton.CONTROL_STATE.OVER);
		yield break;
	}

	private IEnumerator DelayHide(float time)
	{
		yield return new WaitForSeconds(time);
		GameobjectPlaceUtil.SetLayerRecursively(base.transform, 0);
	}

	public void ClearAll()
	{
		base.StopAllCoroutines();
		GameobjectPlaceUtil.SetLayerRecursively(base.transform, 0);
	}
}
