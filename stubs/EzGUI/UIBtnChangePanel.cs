// Stand-in for the EZ GUI style UI kit's UIBtnChangePanel: a button that brings in its panel (or dismisses the current one when it names none) when touched.
using UnityEngine;

public class UIBtnChangePanel : UIButton
{
	public UIPanelManager panelManager;
	public UIPanelBase panel;

	protected override void OnClick()
	{
		UIPanelManager manager = panelManager != null ? panelManager : UIPanelManager.Of(panel);
		if (manager != null)
		{
			if (panel != null) manager.BringIn(panel);
			else manager.Dismiss();
		}
		RaiseValueChanged();
	}
}
