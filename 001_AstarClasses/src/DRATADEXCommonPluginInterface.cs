/*
 * Empty base class with only a parameterless constructor, extended by the Tapjoy plugin interface.
 */
using UnityEngine;


public class DRATADEXCommonPluginInterface {
	public DRATADEXCommonPluginInterface ()
    {
    }
}
