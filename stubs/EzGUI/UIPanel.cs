// Stand-in for the EZ GUI style UI kit's UIPanel: the plain panel of a panel manager.
public class UIPanel : UIPanelBase
{
}
