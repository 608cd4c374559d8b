/*
 * Serves as the base for widget handlers. The component stays disabled from Awake until
 * SetDataStore supplies its data, and it reports clicks to a processor object by message name. A
 * static field tracks the last selected widget, so selecting another one resets the previous one's
 * panels, and OnDestroy clears it.
 */
using UnityEngine;

public class WidgetHandlerBase : MonoBehaviour, IWidgetHandler
{
	private EzTagWidgetObject tagWidget = null;
	public static WidgetHandlerBase lastSelectWidget = null;
	
	public EzTagWidgetObject TagWidget {
		set
		{
			tagWidget = value;
		}
	}
	
	public GameObject processor;
	

	private IWidgetDataStore datastore = null;
	public IWidgetDataStore DataStore {
		get {
			return datastore;
		}
	}
	
	public GameObject RefGameObject {
		get {
			return gameObject;
		}
	}
	
	public virtual void Refresh() {
	}
	
	public void SetProcessor(GameObject proc)
	{
		processor = proc;
	}
	
	
	public void SetDataStore(IWidgetDataStore _datastore)
	{
		enabled = true;
		datastore = _datastore;
	}
	
	void Awake()
	{
		enabled = false;
	}
	
	
	public void SendCallback(string command)
	{
		if(processor != null)
		{
			// DontRequireReceiver keeps a processor without a matching method from raising an
			// error.
			processor.SendMessage(command, SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	public void CallComponentMethod(string methodName, object val)
	{
		// BroadcastMessage reaches this object and all of its children.
		gameObject.BroadcastMessage(methodName, val);
	}
	
	
	public virtual void BaseClicked()
	{
		SendCallback("BaseClicked");
	}

	public void SetSticky(bool b)
	{
		if(tagWidget != null)
		{
			tagWidget.enabled = b;
		}
	}
	
	public static void ResetLastPopupPanels()
	{
		if(lastSelectWidget != null)
		{
			lastSelectWidget.ResetPanels();
		}
		
	}
	
	public virtual void SelectClicked()
	{
		// Selecting the same widget again does not reset its own panels.
		if(lastSelectWidget != null && lastSelectWidget != this)
		{
			lastSelectWidget.ResetPanels();
		}
		
		lastSelectWidget = this;
	}

	public virtual void ResetPanels()
	{}
	
	void OnDestroy()
	{
		if(lastSelectWidget == this)
		{
			lastSelectWidget = null;
		}
	}
}
