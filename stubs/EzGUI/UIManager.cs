// Stand-in for the EZ GUI style UI kit's UIManager: the one UI input manager, its UI cameras, input lock count and the flags the game sets on it.
using UnityEngine;

/// <summary>
/// instance finds the scene's UIManager or makes one. While input is locked, a touch on a control does nothing.
/// </summary>
public class UIManager : MonoBehaviour
{
	static UIManager s_Instance = null;
	public static UIManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = (UIManager)FindObjectOfType(typeof(UIManager));
				if (s_Instance == null) s_Instance = new GameObject("UIManager").AddComponent<UIManager>();
			}
			return s_Instance;
		}
	}

	public EZCameraSettings[] uiCameras = new EZCameraSettings[0];
	public bool KeyboardClear;
	public bool DontuseUsedInput;
	public bool fuckingSkipUpdateThisFrame;
	public bool fuckingEzSOundOnOff = true;

	int inputLocks_;

	void Awake()
	{
		if (s_Instance == null) s_Instance = this;
	}

	public void LockInput() { inputLocks_++; }

	public void UnlockInput() { if (inputLocks_ > 0) inputLocks_--; }

	internal static bool InputLocked { get { return s_Instance != null && s_Instance.inputLocks_ > 0; } }
}
