// Stand-in for the EZ GUI style UI kit's UIRadioBtn: an on/off button; turning one on turns off the others of its group.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group is the radio buttons of one kind under the same parent with the same radioGroup number.
/// Setting Value calls no delegate; a touch toggles the button and calls the delegates of every button it changed.
/// </summary>
public class UIRadioBtn : AutoSpriteControlBase
{
	public bool defaultValue;
	public int radioGroup;

	bool value_;
	bool valueSet_;

	public bool Value { get { return value_; } set { SetValue(value, false); } }

	/// <summary>The shown state: 0 on, 1 off. It does not touch the rest of the group.</summary>
	public void SetState(int s) { value_ = s == 0; }

	void Start()
	{
		if (!valueSet_ && defaultValue) SetValue(true, false);
	}

	protected override void OnClick()
	{
		SetValue(!value_, true);
		RaiseValueChanged();
	}

	protected void SetValue(bool v, bool notify)
	{
		valueSet_ = true;
		if (value_ == v) return;
		value_ = v;
		if (!v) return;
		foreach (UIRadioBtn other in Group())
			if (other != this && other.value_)
			{
				other.value_ = false;
				if (notify) other.RaiseValueChanged();
			}
	}

	List<UIRadioBtn> Group()
	{
		List<UIRadioBtn> group = new List<UIRadioBtn>();
		Transform parent = transform.parent;
		if (parent != null)
		{
			foreach (Transform sibling in parent)
				foreach (UIRadioBtn b in sibling.GetComponents<UIRadioBtn>())
					group.Add(b);
		}
		else
		{
			foreach (Object o in FindObjectsOfType(typeof(UIRadioBtn)))
				if (((UIRadioBtn)o).transform.parent == null) group.Add((UIRadioBtn)o);
		}
		group.RemoveAll(b => b.radioGroup != radioGroup || (b is UIPanelTab) != (this is UIPanelTab));
		return group;
	}
}
