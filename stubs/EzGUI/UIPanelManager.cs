// Stand-in for the EZ GUI style UI kit's UIPanelManager: keeps its panels and the current one; bringing one in dismisses the current one.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The panels are the UIPanelBase objects under it (not those of a nested manager) and those given to AddChild.
/// INSTANT and the Immediate calls end the transitions at once; the others end them at the next frame.
/// </summary>
public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION { Forwards, Auto, INSTANT, _RIGHT }

	List<UIPanelBase> panels_ = new List<UIPanelBase>();
	UIPanelBase current_;

	public UIPanelBase CurrentPanel { get { return current_; } }

	void Awake() { Scan(); }

	public void AddChild(GameObject go)
	{
		UIPanelBase panel = go != null ? go.GetComponent<UIPanelBase>() : null;
		if (panel != null && !panels_.Contains(panel)) panels_.Add(panel);
	}

	public void RemoveChild(GameObject go)
	{
		UIPanelBase panel = go != null ? go.GetComponent<UIPanelBase>() : null;
		if (panel != null) panels_.Remove(panel);
	}

	public void BringIn(UIPanelBase panel) { BringIn(panel, MENU_DIRECTION.Auto, false); }
	public void BringIn(UIPanelBase panel, MENU_DIRECTION dir) { BringIn(panel, dir, false); }
	public void BringIn(string panelName) { BringIn(Find(p => p.name == panelName, panelName), MENU_DIRECTION.Auto, false); }
	public void BringIn(int panelIndex) { BringIn(Find(p => p.index == panelIndex, "index " + panelIndex), MENU_DIRECTION.Auto, false); }
	public void BringInImmediate(UIPanelBase panel) { BringIn(panel, MENU_DIRECTION.Auto, true); }
	public void BringInImmediate(UIPanelBase panel, MENU_DIRECTION dir) { BringIn(panel, dir, true); }
	public void BringInImmediate(string panelName) { BringIn(Find(p => p.name == panelName, panelName), MENU_DIRECTION.Auto, true); }
	public void BringInImmediate(int panelIndex) { BringIn(Find(p => p.index == panelIndex, "index " + panelIndex), MENU_DIRECTION.Auto, true); }

	public void Dismiss() { Dismiss(MENU_DIRECTION.Auto, false); }
	public void Dismiss(MENU_DIRECTION dir) { Dismiss(dir, false); }
	public void DismissImmediate() { Dismiss(MENU_DIRECTION.Auto, true); }
	public void DismissImmediate(MENU_DIRECTION dir) { Dismiss(dir, true); }

	void BringIn(UIPanelBase panel, MENU_DIRECTION dir, bool immediate)
	{
		if (panel == null) return;
		if (!panels_.Contains(panel)) panels_.Add(panel);
		bool forward = dir != MENU_DIRECTION.Auto || current_ == null || panel.index >= current_.index;
		immediate |= dir == MENU_DIRECTION.INSTANT;
		UIPanelBase old = current_;
		current_ = panel;
		if (old != null && old != panel)
			old.StartTransition(forward ? UIPanelBase.DismissForward : UIPanelBase.DismissBack, immediate);
		panel.StartTransition(forward ? UIPanelBase.BringInForward : UIPanelBase.BringInBack, immediate);
	}

	void Dismiss(MENU_DIRECTION dir, bool immediate)
	{
		UIPanelBase old = current_;
		current_ = null;
		if (old != null) old.StartTransition(UIPanelBase.DismissForward, immediate || dir == MENU_DIRECTION.INSTANT);
	}

	UIPanelBase Find(System.Predicate<UIPanelBase> match, string what)
	{
		panels_.RemoveAll(p => p == null);
		UIPanelBase found = panels_.Find(match);
		if (found == null)
		{
			Scan();
			found = panels_.Find(match);
		}
		if (found == null) Debug.LogWarning(name + ": no panel " + what);
		return found;
	}

	void Scan()
	{
		foreach (Transform child in transform) Collect(child);
	}

	void Collect(Transform t)
	{
		UIPanelBase panel = t.GetComponent<UIPanelBase>();
		if (panel != null)
		{
			if (!panels_.Contains(panel)) panels_.Add(panel);
			return;
		}
		if (t.GetComponent<UIPanelManager>() != null) return;
		foreach (Transform child in t) Collect(child);
	}

	/// <summary>The manager a panel sits under, for the controls that name only their panel.</summary>
	internal static UIPanelManager Of(UIPanelBase panel)
	{
		if (panel == null) return null;
		for (Transform t = panel.transform.parent; t != null; t = t.parent)
		{
			UIPanelManager manager = t.GetComponent<UIPanelManager>();
			if (manager != null) return manager;
		}
		return null;
	}
}
