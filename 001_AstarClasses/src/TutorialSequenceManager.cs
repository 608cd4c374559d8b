using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the tutorial of a todo mission: the mission's explanation is shown in the tutor message
/// box while the rest of the game waits, its tutorial-scene checks are then reported done, and the
/// item the mission asks for stays marked (WaitingConBaseNumber) so the bag and market lists can
/// point at it until the player has looked at it.
/// </summary>
public class TutorialSequenceManager : MonoBehaviour
{
	static TutorialSequenceManager s_Instance = null;
	public static TutorialSequenceManager instance { get { return s_Instance; } }

	bool active_ = false;
	TodoInvenItem currentTodo_ = null;
	int waitingConBaseNumber_ = 0;

	public bool IsActive { get { return active_; } }
	public TodoInvenItem CurrentTodo { get { return currentTodo_; } }
	public int WaitingConBaseNumber { get { return waitingConBaseNumber_; } }

	void Awake()
	{
		s_Instance = this;
		DontDestroyOnLoad(this);
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	/// <summary>
	/// A village load starts with no tutorial running.
	/// </summary>
	public void Initialize()
	{
		StopAllCoroutines();
		active_ = false;
		currentTodo_ = null;
		waitingConBaseNumber_ = 0;
	}

	/// <summary>
	/// Queues a tutorial event for every running mission that still has a tutorial scene to show.
	/// </summary>
	public void CheckFromStartTodo()
	{
		foreach (TodoInvenItem titem in TodoInventory.instance.DoingList)
		{
			if (titem.IsComplete)
				continue;
			if (!HasTutorialScene_(titem.item))
				continue;
			EventSequenceManager.instance.AddEvent(EventSequenceManager.EventSeqType.Tutorial, titem);
		}
	}

	static bool IsTutorialScene_(TodoCompleteType type)
	{
		return type >= TodoCompleteType.TutorialScene1 && type <= TodoCompleteType.TutorialScene6;
	}

	static bool HasTutorialScene_(TodoItem item)
	{
		for (int i = 1; i < 4; ++i)
		{
			if (IsTutorialScene_(item.CompleteType(i)))
				return true;
		}
		return false;
	}

	public void StartTutorial(TodoInvenItem titem)
	{
		StopAllCoroutines();
		currentTodo_ = titem;
		waitingConBaseNumber_ = 0;
		active_ = true;
		StartCoroutine_Auto(Play_(titem));
	}

	IEnumerator Play_(TodoInvenItem titem)
	{
		TutorMessegeHandler tutor = TutorMessegeHandler.instance;
		if (tutor != null)
		{
			tutor.OpenHelp(titem.item.iid);
			while (tutor != null && !tutor.Completed)
				yield return 0;
		}

		for (int i = 1; i < 4; ++i)
		{
			TodoCompleteType type = titem.item.CompleteType(i);
			if (IsTutorialScene_(type))
				TodoInventory.instance.CheckProgress(type);
			else if (waitingConBaseNumber_ == 0 && titem.item.CheckItem(i) != 0)
				waitingConBaseNumber_ = titem.item.CheckItem(i);
		}
		active_ = false;
	}

	/// <summary>
	/// The screen that shows the mission's item has been opened, so nothing is pointed at any more.
	/// </summary>
	public void CurrentTodoChecked()
	{
		currentTodo_ = null;
		waitingConBaseNumber_ = 0;
	}

	public void StopTutorial()
	{
		StopTutorial(false);
	}

	/// <summary>
	/// Ends the running tutorial; with closeMessage the tutor message box is closed as well.
	/// </summary>
	public void StopTutorial(bool closeMessage)
	{
		StopAllCoroutines();
		if (closeMessage && TutorMessegeHandler.instance != null && !TutorMessegeHandler.instance.Completed)
			TutorMessegeHandler.instance.ClickSkip();
		active_ = false;
		currentTodo_ = null;
		waitingConBaseNumber_ = 0;
	}
}
