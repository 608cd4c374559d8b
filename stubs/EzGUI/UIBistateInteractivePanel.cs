// Stand-in for the EZ GUI style UI kit's UIBistateInteractivePanel: a panel that shows and hides itself, without a panel manager.
public class UIBistateInteractivePanel : UIPanelBase
{
	bool revealed_;

	internal bool IsRevealed { get { return revealed_; } }

	public void Reveal()
	{
		revealed_ = true;
		StartTransition(BringInForward, false);
	}

	public void Dismiss()
	{
		revealed_ = false;
		StartTransition(DismissForward, false);
	}
}
