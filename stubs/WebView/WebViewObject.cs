// Stand-in for the device's web view plug-in (WebViewObject): a plain stand-in that keeps the page, margins and visibility it is given and shows nothing.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callback_;
	public string url { get; private set; }
	public bool visible { get; private set; }

	public void Init(Action<string> cb = null) { callback_ = cb; }
	public void LoadURL(string url) { this.url = url; }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool v) { visible = v; }
	public void EvaluateJS(string js) { }
}
