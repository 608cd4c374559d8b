using UnityEngine;

/// <summary>
/// Receives the offerwall's result codes: -11 when the wall opens,
/// -12 when it closes, -13 when the network is lost; any other code is an error.
/// </summary>
public interface DRATADEXOfferwallCallback
{
	void onOfferwallCallback(int result);
}
