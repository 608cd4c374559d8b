using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's running todo missions. Game events reported through CheckProgress count toward the
/// mission steps waiting for them; each counted step is reported to the server and shown on the
/// quick slots. A step carried by an object request (GetProgress) counts when the object's reward
/// arrives (ProgressDone). A mission whose steps are all done waits for CompleteTodo.
/// </summary>
public class TodoInventory : MonoBehaviour
{
	class Step
	{
		public TodoInvenItem item;
		public int index;
		public TodoCompleteType type;
		public GeneralItem gitem;

		public Step(TodoInvenItem item, int index, TodoCompleteType type, GeneralItem gitem)
		{
			this.item = item;
			this.index = index;
			this.type = type;
			this.gitem = gitem;
		}
	}

	static TodoInventory s_Instance = null;
	public static TodoInventory instance
	{
		get { return s_Instance; }
	}

	bool connected_ = false;
	bool connecting_ = false;
	List<TodoInvenItem> doing_ = new List<TodoInvenItem>();
	// Steps riding on an object request, until its reward comes back.
	List<Step> carried_ = new List<Step>();
	// Counted steps waiting to be reported, the first one possibly on its way.
	List<Step> reports_ = new List<Step>();
	bool reporting_ = false;
	// Counted steps that no quick slot could show yet.
	List<Step> delayed_ = new List<Step>();

	void Awake()
	{
		s_Instance = this;
		DontDestroyOnLoad(this);
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public bool Connected
	{
		get { return connected_; }
	}

	/// <summary>
	/// A new list on every call, so a caller can keep it and compare it with a later one.
	/// </summary>
	public List<TodoInvenItem> DoingList
	{
		get { return new List<TodoInvenItem>(doing_); }
	}

	public void Connect(bool reconnect)
	{
		if (connecting_)
			return;
		if (connected_ && !reconnect)
			return;
		StartCoroutine_Auto(Connect_());
	}

	IEnumerator Connect_()
	{
		connecting_ = true;
		connected_ = false;

		ServerReply reply = RequestInterface.Req_TodoList();
		while (reply.packetBundle == null)
			yield return 0;

		doing_.Clear();
		carried_.Clear();
		reports_.Clear();
		delayed_.Clear();
		if (reply.packetBundle.tdlist != null && reply.packetBundle.tdlist.todos != null)
		{
			foreach (PacketBundle.tdinfo_ info in reply.packetBundle.tdlist.todos)
			{
				AddTodoInfo(info, info.todoid);
			}
		}
		Debug.Log("TodoInventory Connected : " + doing_.Count);

		connecting_ = false;
		connected_ = true;
	}

	/// <summary>
	/// A mission the server started; one already running takes the server's counts instead.
	/// </summary>
	public void AddTodoInfo(PacketBundle.tdinfo_ info, int todoid)
	{
		foreach (TodoInvenItem known in doing_)
		{
			if (known.todoid == todoid || (info.tid != null && known.info.tid == info.tid))
			{
				Merge_(known, info);
				return;
			}
		}

		TodoInvenItem titem = new TodoInvenItem(info, todoid);
		if (titem.item == null)
		{
			Debug.LogWarning("Todo " + todoid + " is not in the todo table");
			return;
		}
		doing_.Add(titem);

		TodoQuickSlotHandler slots = QuickSlots_();
		if (slots != null)
			slots.InvenTodoOpen(titem);

		CheckProgress_(titem, TodoCompleteType.UserLevel, null);
	}

	public void CheckProgress(TodoCompleteType type)
	{
		CheckProgress(type, null, null);
	}

	public void CheckProgress(TodoCompleteType type, GeneralItem gitem)
	{
		CheckProgress(type, gitem, null);
	}

	/// <summary>
	/// po is the object the event happened on; its item stands in when gitem is null.
	/// </summary>
	public void CheckProgress(TodoCompleteType type, GeneralItem gitem, PlaceableObject po)
	{
		if (gitem == null && po != null)
			gitem = po.Item;

		foreach (TodoInvenItem titem in DoingList)
		{
			CheckProgress_(titem, type, gitem);
		}
	}

	public void CheckProgress_CollectionTrade(int collectid)
	{
		foreach (TodoInvenItem titem in DoingList)
		{
			if (titem.IsComplete)
				continue;
			int index = titem.CheckProgress_collectionid(collectid);
			if (index != -1)
				Counted_(titem, index);
		}
	}

	/// <summary>
	/// The first running mission with a step that this event would advance, and that step's
	/// index. The step is counted by ProgressDone once the request carrying it is answered.
	/// </summary>
	public TodoInvenItem GetProgress(TodoCompleteType type, GeneralItem gitem, ref int index)
	{
		foreach (TodoInvenItem titem in doing_)
		{
			if (titem.IsComplete)
				continue;
			int step = titem.CheckProgress_Sequenced(type, gitem);
			if (step == -1)
				continue;
			carried_.Add(new Step(titem, step, type, gitem));
			index = step;
			return titem;
		}
		return null;
	}

	/// <summary>
	/// The server's answer to an object request that carried a step: its counts are taken where
	/// higher, and otherwise the step is counted here.
	/// </summary>
	public void ProgressDone(PacketBundle.tdinfo_ info, int index)
	{
		if (info == null || info.tid == null)
			return;

		Step carried = null;
		foreach (Step step in carried_)
		{
			if (step.index == index && step.item.info.tid == info.tid)
			{
				carried = step;
				break;
			}
		}

		if (carried == null)
		{
			foreach (TodoInvenItem titem in DoingList)
			{
				if (titem.info.tid != info.tid)
					continue;
				if (Merge_(titem, info) && index >= 1 && index <= 3)
					Notify_(titem, index);
			}
			return;
		}

		carried_.Remove(carried);
		if (!doing_.Contains(carried.item))
			return;

		if (!Merge_(carried.item, info))
		{
			int counted = carried.item.CheckProgress(carried.type, carried.gitem);
			if (counted == -1)
				return;
			index = counted;
		}
		Notify_(carried.item, index);
	}

	/// <summary>
	/// True while a step of the mission is on its way to the server.
	/// </summary>
	public bool IsProcessingTodoid(int todoid, int index)
	{
		foreach (Step step in carried_)
		{
			if (step.item.todoid == todoid && step.index == index)
				return true;
		}
		foreach (Step step in reports_)
		{
			if (step.item.todoid == todoid && step.index == index)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Ends the mission at the server; the missions it opens arrive with the reply.
	/// </summary>
	public ServerReply CompleteTodo(TodoInvenItem titem)
	{
		doing_.Remove(titem);
		carried_.RemoveAll(step => step.item == titem);
		delayed_.RemoveAll(step => step.item == titem);

		TodoQuickSlotHandler slots = QuickSlots_();
		if (slots != null)
			slots.InvenTodoClose(titem);

		ServerReply reply = RequestInterface.Req_TodoComplete(titem);
		StartCoroutine_Auto(Complete_(titem, reply));
		return reply;
	}

	IEnumerator Complete_(TodoInvenItem titem, ServerReply reply)
	{
		while (reply.packetBundle == null && !reply.errorReported)
			yield return 0;
		if (reply.packetBundle == null)
			yield break;

		// The reward item is the one the reply names, or the table's when the reply names none.
		PacketBundle.rewards_ rewards = reply.packetBundle.rewards;
		if (rewards != null && rewards.items != null)
		{
			foreach (int iid in rewards.items)
				InvenInterface.InsertItem(iid);
		}
		else if (titem.item.Reward_iid != 0)
		{
			InvenInterface.InsertItem(titem.item.Reward_iid);
		}

		AccountDataStore.accountData.Refresh();
		if (EventBroadCaster.instance != null)
			EventBroadCaster.instance.CheckLevelUp();
	}

	/// <summary>
	/// Shows the counted steps that came while no quick slot was on screen.
	/// </summary>
	public void FlushDelayedInfo()
	{
		List<Step> delayed = new List<Step>(delayed_);
		delayed_.Clear();
		foreach (Step step in delayed)
		{
			if (doing_.Contains(step.item))
				Notify_(step.item, step.index);
		}
	}

	void CheckProgress_(TodoInvenItem titem, TodoCompleteType type, GeneralItem gitem)
	{
		if (titem.IsComplete)
			return;

		int index;
		if (type == TodoCompleteType.UserLevel)
		{
			int levelStep = titem.item.HasLevelupCompleteType();
			if (levelStep == -1 || titem.IsCheckTypeCompleted(levelStep))
				return;
			index = titem.CheckLevelup();
		}
		else
		{
			index = titem.CheckProgress(type, gitem);
		}

		if (index != -1)
			Counted_(titem, index);
	}

	void Counted_(TodoInvenItem titem, int index)
	{
		if (titem.IsCheckTypeCompleted(index))
			carried_.RemoveAll(step => step.item == titem && step.index == index);

		reports_.Add(new Step(titem, index, TodoCompleteType.None, null));
		if (!reporting_)
			StartCoroutine_Auto(SendReports_());

		Notify_(titem, index);
	}

	/// <summary>
	/// One report at a time: the server takes one step of a mission per request.
	/// </summary>
	IEnumerator SendReports_()
	{
		reporting_ = true;
		while (reports_.Count > 0)
		{
			if (NetworkHandler.instance == null)
			{
				reports_.Clear();
				break;
			}

			Step step = reports_[0];
			if (!doing_.Contains(step.item))
			{
				reports_.RemoveAt(0);
				continue;
			}

			ServerReply reply = RequestInterface.Req_TodoProgress(step.item, step.index);
			if (reply == null)
			{
				// An earlier report of this mission is still unanswered.
				yield return 0;
				continue;
			}
			while (reply.packetBundle == null && !reply.errorReported)
				yield return 0;

			reports_.Remove(step);
			// A reply without the mission's info leaves its entry to be released here, so its next
			// step can be reported.
			if (RequestInterface.todoSeqCheckList.Remove(step.item.info.tid))
				step.item.CompleteReported = true;
			if (reply.packetBundle != null)
				Merge_(step.item, reply.packetBundle.tdinfo);
		}
		reporting_ = false;
	}

	void Notify_(TodoInvenItem titem, int index)
	{
		TodoQuickSlotHandler slots = QuickSlots_();
		if (slots == null)
		{
			delayed_.Add(new Step(titem, index, TodoCompleteType.None, null));
			return;
		}

		slots.InvenProgressNoti(titem, index);
		if (titem.IsCheckTypeCompleted(index))
			slots.InvenStepCompleteNoti(titem, index);
	}

	/// <summary>
	/// Takes the server's counts where they are higher, and its sequence numbers for the mission.
	/// </summary>
	static bool Merge_(TodoInvenItem titem, PacketBundle.tdinfo_ info)
	{
		if (info == null || info == titem.info || info.tid != titem.info.tid)
			return false;

		titem.info = info;
		if (titem.Refreshed)
			return true;
		titem.info.seq1 = info.seq1;
		titem.info.seq2 = info.seq2;
		titem.info.seq3 = info.seq3;
		return false;
	}

	static TodoQuickSlotHandler QuickSlots_()
	{
		return (TodoQuickSlotHandler)FindObjectOfType(typeof(TodoQuickSlotHandler));
	}
}
