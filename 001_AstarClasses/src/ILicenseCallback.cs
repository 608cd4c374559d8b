using UnityEngine;

/// <summary>
/// Receives the result of iapAuthorizeLicense; the state value is the text the Java side sent.
/// </summary>
public interface ILicenseCallback
{
	void AUTHORIZE_LICENSE_SUCCESS(object stateValue);
	void AUTHORIZE_LICENSE_FAILED(object stateValue);
}
