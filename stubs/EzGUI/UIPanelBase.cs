// Stand-in for the EZ GUI style UI kit's UIPanelBase: a panel that a panel manager brings in and dismisses; its transitions end at once or a frame later, nothing is animated.
using System.Collections;
using UnityEngine;

public class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

	internal const int BringInForward = 0, BringInBack = 1, DismissForward = 2, DismissBack = 3;

	public int index;
	public EZTransitionList transitions = new EZTransitionList();

	[System.NonSerialized] TransitionCompleteDelegate tempTransitionDelegate_;

	public EZTransitionList Transitions { get { return transitions; } }

	/// <summary>Sets the one delegate told when a transition of this panel ends; null clears it.</summary>
	public void SetTempTransitionDelegate_blindfly(TransitionCompleteDelegate del) { tempTransitionDelegate_ = del; }

	/// <summary>Runs transition 0-3; bringing in activates the panel. An immediate one ends now, else at the next frame.</summary>
	internal void StartTransition(int which, bool immediate)
	{
		if ((which == BringInForward || which == BringInBack) && !gameObject.activeSelf) gameObject.SetActive(true);
		EZTransition transition = transitions != null && transitions.list != null && which < transitions.list.Length ? transitions.list[which] : null;
		if (immediate || !gameObject.activeInHierarchy) EndTransition(transition);
		else StartCoroutine(EndTransitionLater(transition));
	}

	IEnumerator EndTransitionLater(EZTransition transition)
	{
		yield return null;
		EndTransition(transition);
	}

	void EndTransition(EZTransition transition)
	{
		if (tempTransitionDelegate_ != null) tempTransitionDelegate_(this, transition);
	}
}
