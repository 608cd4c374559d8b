/*
 * Widget handler contract: a write-only tag widget, settable processor and data store, plus
 * refresh, click, sticky and by-name method calls.
 */
using UnityEngine;

public interface IWidgetHandler
{
    // properties
    EzTagWidgetObject TagWidget { set; }
    IWidgetDataStore DataStore { get; }
    GameObject RefGameObject { get; }


	void  SetProcessor(GameObject proc);
	void 	SetDataStore(IWidgetDataStore datastore);
	void 	CallComponentMethod(string methodName, object val);

	void 	Refresh();
	void 	BaseClicked();
    void SetSticky(bool b);
}
