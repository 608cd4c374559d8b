// Stand-in for the EZ GUI style UI kit's UIPanelTab: a tab of a radio group; touching it selects it and brings in its panel.
using UnityEngine;

public class UIPanelTab : UIRadioBtn
{
	public UIPanelManager panelManager;
	public UIPanelBase panel;

	protected override void OnClick()
	{
		SetValue(true, true);
		UIPanelManager manager = panelManager != null ? panelManager : UIPanelManager.Of(panel);
		if (manager != null && panel != null) manager.BringIn(panel);
		RaiseValueChanged();
	}
}
