// Stand-in for the EZ GUI style UI kit's UIBistateInteractivePanel: a panel that shows and hides itself, without a panel manager.
public class UIBistateInteractivePanel : UIPanelBase
{
	public void Reveal()
	{
		StartTransition(BringInForward, false);
	}

	public void Dismiss()
	{
		StartTransition(DismissForward, false);
	}
}
