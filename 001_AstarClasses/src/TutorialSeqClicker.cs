using UnityEngine;

/// <summary>
/// Marks a button that a tutorial can point at; the tutorial finds it by the name set here.
/// </summary>
public class TutorialSeqClicker : MonoBehaviour
{
	public void SetName(string clickerName)
	{
		gameObject.name = clickerName;
	}
}
