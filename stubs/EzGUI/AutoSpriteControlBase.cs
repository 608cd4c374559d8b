// Stand-in for the EZ GUI style UI kit's AutoSpriteControlBase: the shared base of the controls, with their data, state, delegates and the click entry.
using UnityEngine;

/// <summary>
/// Click() is what a touch on the control does; the host or a test calls it, nothing in the game does.
/// </summary>
public class AutoSpriteControlBase : MonoBehaviour, IUIObject
{
	public object data;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	bool controlEnabled_ = true;
	bool hidden_;
	[System.NonSerialized] EZValueChangedDelegate changeDelegate_;

	public object Data { get { return data; } set { data = value; } }

	public bool controlIsEnabled { get { return controlEnabled_; } set { controlEnabled_ = value; } }

	public void Hide(bool tf) { hidden_ = tf; }

	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate_ = del; }
	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate_ += del; }
	public void RemoveValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate_ -= del; }

	/// <summary>
	/// Touches the control: nothing happens while it is disabled, hidden, inactive or UI input is locked;
	/// else it changes its own state, calls its value-changed delegates and then methodToInvoke on
	/// scriptWithMethodToInvoke. Tells whether the touch was taken.
	/// </summary>
	public bool Click()
	{
		if (this == null || !controlEnabled_ || hidden_ || !gameObject.activeInHierarchy || UIManager.InputLocked)
			return false;
		OnClick();
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke)
			&& !Runtime.Invoke(scriptWithMethodToInvoke, methodToInvoke, null))
			Debug.LogWarning(name + ": " + scriptWithMethodToInvoke.GetType().Name + " has no method " + methodToInvoke);
		return true;
	}

	protected virtual void OnClick() { RaiseValueChanged(); }

	protected void RaiseValueChanged()
	{
		if (changeDelegate_ != null) changeDelegate_(this);
	}
}
