using UnityEngine;

/// <summary>
/// Receives the push module's notices through DRATADEXPushPlugin: the id of the push that arrived
/// and how many pushes are still waiting.
/// </summary>
public interface DRATADEXPushCallback
{
	void onReceivedGCMPush(int pushID, int remainPushCallback);
	void onReceivedLocalPush(int pushID, int remainPushCallback);
}
