using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out the village's floating widgets (prefabs under "FloatingWidgets/", named as asked) over
/// their tag points and keeps track of them until they are destroyed or AllClearWidget takes them all
/// back. Widgets live under one root, so SetHide and HideEverything hide them all at once, including
/// widgets handed out while hidden.
/// </summary>
public class EzTagWidgetPool : MonoBehaviour
{
	static EzTagWidgetPool s_Instance = null;
	public static EzTagWidgetPool instance { get { return s_Instance; } }

	GameObject widgetRoot_ = null;
	List<EzTagWidgetObject> widgets_ = new List<EzTagWidgetObject>();
	Camera spaceCamera_ = null;
	bool hide_ = false;
	bool hideEverything_ = false;

	void Awake()
	{
		s_Instance = this;

		widgetRoot_ = new GameObject("Widgets");
		widgetRoot_.transform.parent = transform;
		widgetRoot_.transform.localPosition = Vector3.zero;
		widgetRoot_.transform.localRotation = Quaternion.identity;
		widgetRoot_.transform.localScale = Vector3.one;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	/// <summary>
	/// Takes the space camera again (it changes with the scene) and puts every widget in place.
	/// </summary>
	public void Initialize()
	{
		spaceCamera_ = (GlobalCameraReference.instance != null) ? GlobalCameraReference.instance.SpaceCamera : null;
		foreach (EzTagWidgetObject w in widgets_)
		{
			w.SetCamera(spaceCamera_);
		}
		LateUpdate_();
	}

	/// <summary>
	/// The widget's handler gets its EzTagWidgetObject as TagWidget. A prefab without a handler gets a
	/// plain WidgetHandlerBase. Returns null, with an error logged, when the prefab cannot be loaded.
	/// </summary>
	public IWidgetHandler GetWidget(string widgetName, GameObject tagPoint)
	{
		GameObject prefab = (GameObject)ResourcesBundle.Load("FloatingWidgets/" + widgetName, typeof(GameObject));
		if (prefab == null)
		{
			Debug.LogError("EzTagWidgetPool : no widget " + widgetName);
			return null;
		}

		GameObject go = (GameObject)Instantiate(prefab);
		go.name = widgetName;
		go.transform.parent = widgetRoot_.transform;

		IWidgetHandler handler = go.GetComponent(typeof(IWidgetHandler)) as IWidgetHandler;
		if (handler == null)
		{
			Debug.LogWarning("EzTagWidgetPool : " + widgetName + " has no widget handler");
			handler = go.AddComponent<WidgetHandlerBase>();
		}

		EzTagWidgetObject tagWidget = go.GetComponent<EzTagWidgetObject>();
		if (tagWidget == null)
		{
			tagWidget = go.AddComponent<EzTagWidgetObject>();
		}
		if (spaceCamera_ == null && GlobalCameraReference.instance != null)
		{
			spaceCamera_ = GlobalCameraReference.instance.SpaceCamera;
		}
		tagWidget.Attach(tagPoint, spaceCamera_);
		handler.TagWidget = tagWidget;

		widgets_.Add(tagWidget);
		return handler;
	}

	/// <summary>
	/// Called by a widget as it is destroyed.
	/// </summary>
	public void Forget(EzTagWidgetObject tagWidget)
	{
		widgets_.Remove(tagWidget);
	}

	/// <summary>
	/// Puts every widget over its tag point; called after the camera or an object has moved.
	/// </summary>
	public void LateUpdate_()
	{
		widgets_.RemoveAll(w => w == null);
		foreach (EzTagWidgetObject w in widgets_)
		{
			w.Follow();
		}
	}

	public void SetHide(bool b)
	{
		hide_ = b;
		RefreshVisible_();
	}

	public void HideEverything(bool b)
	{
		hideEverything_ = b;
		RefreshVisible_();
	}

	/// <summary>
	/// Takes back every widget handed out so far; their controllers ask for new ones when they next
	/// need them.
	/// </summary>
	public void AllClearWidget()
	{
		EzTagWidgetObject[] all = widgets_.ToArray();
		widgets_.Clear();
		foreach (EzTagWidgetObject w in all)
		{
			if (w != null)
			{
				Destroy(w.gameObject);
			}
		}
	}

	void RefreshVisible_()
	{
		if (widgetRoot_ != null)
		{
			widgetRoot_.SetActive(!hide_ && !hideEverything_);
		}
	}
}
