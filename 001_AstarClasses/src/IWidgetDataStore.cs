/*
 * Looks up untyped data by string name; callers cast the returned object.
 */
using UnityEngine;

public interface IWidgetDataStore
{
	object GetData(string name);
}
