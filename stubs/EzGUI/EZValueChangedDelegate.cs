// Stand-in for the EZ GUI style UI kit's EZValueChangedDelegate: called with the control that a touch changed.
public delegate void EZValueChangedDelegate(IUIObject obj);
