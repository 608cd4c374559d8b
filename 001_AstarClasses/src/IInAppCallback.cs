using UnityEngine;

/// <summary>
/// Receives the billing module's results, as InAppUnityPlugin decodes them from the Java side's
/// messages: the product, the quantity, the hub uid and order key of the purchase, and a state value
/// whose kind depends on the result (ItemList[] for GET_ITEM_LIST, the tab-split success fields as
/// string[] for BUY_SUCCESS and RESTORE_SUCCESS, ErrorStateValue for BUY_FAILED, the raw text for
/// BUY_CANCELED).
/// </summary>
public interface IInAppCallback
{
	void GET_ITEM_LIST(string pid, int quantity, string hubuid, string orderKey, object stateValue);
	void BUY_SUCCESS(string pid, int quantity, string hubuid, string orderKey, object stateValue);
	void BUY_FAILED(string pid, int quantity, string hubuid, string orderKey, object stateValue);
	void BUY_CANCELED(string pid, int quantity, string hubuid, string orderKey, object stateValue);
	void RESTORE_SUCCESS(string pid, int quantity, string hubuid, string orderKey, object stateValue);
}
