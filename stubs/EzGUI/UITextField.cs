// Stand-in for the EZ GUI style UI kit's UITextField: a text input that keeps its text; a touch gives it focus and calls its focus delegate.
public class UITextField : AutoSpriteControlBase
{
	public delegate void FocusDelegate(UITextField field);

	string text_ = "";
	[System.NonSerialized] FocusDelegate focusDelegate_;

	public string Text { get { return text_; } set { text_ = value ?? ""; } }

	public void SetFocusDelegate(FocusDelegate del) { focusDelegate_ = del; }

	protected override void OnClick()
	{
		if (focusDelegate_ != null) focusDelegate_(this);
	}
}
