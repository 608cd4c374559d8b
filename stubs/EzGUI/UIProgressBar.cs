// Stand-in for the EZ GUI style UI kit's UIProgressBar: a bar that keeps its fill value between 0 and 1.
using UnityEngine;

public class UIProgressBar : AutoSpriteControlBase
{
	float value_;

	public float Value { get { return value_; } set { value_ = Mathf.Clamp01(value); } }
}
