/*
 * Shows one named progress panel at a time and animates its bar. Both OpenProgress overloads
 * dismiss the current panel, bring in the one whose name matches and find its "progressbar" child.
 * The timed overload animates straight to full, while the other starts at 0 and waits for
 * SetCurrentProgressOffset calls. lastTargetGuage carries the last target between animations, so
 * each new one starts where the previous one was headed.
 */
using System.Collections;
using UnityEngine;

public class ProgressPanelHandler : MonoBehaviour {
	static private ProgressPanelHandler s_Instance = null;
	static public ProgressPanelHandler instance
	{
		get { return SceneLoadFunctions.LoadStarted ? null : s_Instance; }
	}
	public UIProgressBar progressBar;
	public UIPanelManager panelmanager;
	public UIPanel[] progressHandlers;
	
	UIProgressBar currentProgress;
	float lastTargetGuage;
	
	void Start () {
		s_Instance = this;
	}
	
	void OnLevelWasLoaded()
	{
		s_Instance = this;
	}
	
	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	
	/// <summary>
	/// Closes the panel, sets the screen blocker to Sky and stops any running animation.
	/// </summary>
	public void CloseCurrentProgress()
	{
		ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Sky);
		panelmanager.DismissImmediate();
		StopAllCoroutines();
	}
	
	public void OpenProgress(string name, float time)
	{
		panelmanager.DismissImmediate();
		
		StopAllCoroutines();
		
		foreach(UIPanel panel in this.progressHandlers)
		{
			if(panel.gameObject.name == name)
			{
				this.panelmanager.BringInImmediate(panel.index);
				
				Transform ptr1 = GameobjectPlaceUtil.FindChildRecursively( panel.gameObject.transform , "progressbar" );
				GameObject pro = ptr1.gameObject;
				currentProgress = pro.GetComponent< UIProgressBar >();

				lastTargetGuage = 0f;
				// Animates from 0 to full over time seconds.
				this.SetCurrentProgressOffset(time , 1f);
				break;
			}
		}
	}
	

	public void OpenProgress(string name)
	{
		panelmanager.DismissImmediate();
		
		StopAllCoroutines();
		
		foreach(UIPanel panel in this.progressHandlers)
        {
            if(panel.gameObject.name == name)
            {
				this.panelmanager.BringInImmediate(panel.index);

				Transform ptr1 = GameobjectPlaceUtil.FindChildRecursively( panel.gameObject.transform , "progressbar" );
				GameObject pro = ptr1.gameObject;
				currentProgress = pro.GetComponent< UIProgressBar >();
				
				
				currentProgress.Value = 0;
				lastTargetGuage = 0f;
				break;
            }
        }
	}
	
	public void SetCurrentProgressOffset(float time , float targetGuage)
	{
		if(currentProgress == null) return;
		
		StopAllCoroutines();
		// Snaps the bar to the previous target first, so an interrupted animation does not leave
		// it short.
		currentProgress.Value = lastTargetGuage;
		
		StartCoroutine_Auto(SetProgress_(time , targetGuage));
	}
	
	IEnumerator SetProgress_(float time , float targetGuage)
	{
		UIProgressBar prog = currentProgress;
		float start_time = Time.realtimeSinceStartup;
		
		// With a last target of 0.2, a new target of 0.6 and time 2, the value at 1 second is 0.2
		// + 0.4 × 0.5 = 0.4; ratio clamps at 1 once 2 seconds have passed.
		float offset = lastTargetGuage;
		float total = targetGuage-lastTargetGuage;
		lastTargetGuage = targetGuage;
		
		yield return 0;
		
		while(prog.Value != targetGuage)
		{
			float elapsedTime=Time.realtimeSinceStartup - start_time;
			float ratio = Mathf.Max(0f,Mathf.Min(1f , elapsedTime / time));
			prog.Value = offset + total * ratio;
			// The bar updates every 0.1 seconds of scaled time, while progress is measured in real
			// time.
			yield return new WaitForSeconds(0.1f);
		}
		
		yield break;
	}
}
