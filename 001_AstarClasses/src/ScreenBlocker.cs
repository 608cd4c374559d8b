using UnityEngine;

/// <summary>
/// The full-screen layer that blocks the screen while logging in or loading. It keeps the layer
/// state; SetBackground puts a message background over it and SetBackRestore returns to the layer
/// that was up before.
/// </summary>
public class ScreenBlocker : MonoBehaviour
{
	public enum LayerState
	{
		None,
		Login,
		Loading,
		Sky
	}

	static ScreenBlocker s_Instance = null;
	public static ScreenBlocker instance { get { return s_Instance; } }

	LayerState currentState_ = LayerState.None;
	LayerState stateBeforeBackground_ = LayerState.None;
	bool background_ = false;

	public LayerState CurrentState { get { return currentState_; } }

	void Awake()
	{
		s_Instance = this;
		DontDestroyOnLoad(this);
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public void SetBlockState(LayerState state)
	{
		Debug.Log("ScreenBlocker : " + currentState_ + " -> " + state);
		currentState_ = state;
	}

	public void SetBackground()
	{
		if (background_)
			return;
		stateBeforeBackground_ = currentState_;
		background_ = true;
	}

	public void SetBackRestore()
	{
		if (!background_)
			return;
		background_ = false;
		currentState_ = stateBeforeBackground_;
	}
}
