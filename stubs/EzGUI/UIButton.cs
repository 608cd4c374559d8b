// Stand-in for the EZ GUI style UI kit's UIButton: a push button with a text label and a shown control state.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE }

	SpriteText spriteText_;
	CONTROL_STATE controlState_ = CONTROL_STATE.NORMAL;

	/// <summary>The button's label: a SpriteText on it or under it, made as a child "text" when there is none.</summary>
	public SpriteText spriteText
	{
		get
		{
			if (spriteText_ == null)
			{
				spriteText_ = GetComponentInChildren<SpriteText>();
				if (spriteText_ == null)
				{
					GameObject go = new GameObject("text");
					go.layer = gameObject.layer;
					go.transform.parent = transform;
					go.transform.localPosition = Vector3.zero;
					spriteText_ = go.AddComponent<SpriteText>();
				}
			}
			return spriteText_;
		}
	}

	public string Text { get { return spriteText.Text; } set { spriteText.Text = value; } }

	public void SetControlState(CONTROL_STATE s) { controlState_ = s; }
}
