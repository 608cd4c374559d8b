/*
 * Keeps a persistent singleton table of clothing counts keyed by item id, which Connect fills from
 * the cached all-inventory reply. Connect_ sends no request, so it finishes in the same frame it
 * starts. Sell sends a request and returns the pending reply, and Sell_post then overwrites the
 * count with the server's answer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  eyeball, head, skin은 삭제되어 나와선 안된다.
///  scene시작까지 어떻게든 기다린다..
/// </summary>
public class ClothesInventory : MonoBehaviour {		// 보료상점
	private bool								connected_;
	private bool								connecting_;
	private System.Collections.Generic.Dictionary<int, int>	inven_;

	private static ClothesInventory	s_Instance = null;
	public static ClothesInventory	instance
	{
		get
		{
			return s_Instance;
		}
	}
	void Start()
	{
		connected_ = false;
		connecting_ = false;
		inven_ = new System.Collections.Generic.Dictionary<int, int>();
		s_Instance = this;

		DontDestroyOnLoad(this);
	}
	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	public bool Connected
	{
		get
		{
			return connected_;
		}
	}

	/// <summary>
	/// Uses the same guards as the bag inventory: a reconnect clears the table only after a
	/// finished connection, and otherwise a call while connected or connecting does nothing.
	/// </summary>
	public void	Connect(bool reconnect)
	{
		if(NetworkHandler.instance.Connected == false)
		{	Debug.LogError("Can not Connect ClothesInventory, NetworkHandler is not connected");	return;	}

		if(reconnect)
		{
			Debug.Log("Try Reconnect ClothesInventory");

			if(connected_ == false)	{Debug.LogWarning("ClothesInventory Not connected. can not reconnect!");	return;}
			if(connecting_ == true)	{Debug.LogWarning("ClothesInventory Is connecting. can not reconnect!");	return;}

			connected_ = false;
			connecting_ = false;

			inven_.Clear();
		}

		if(connected_ == true) return;
		if(connecting_ == true) return;

		StartCoroutine_Auto(Connect_());
	}


	IEnumerator Connect_()
	{
		connecting_ = true;
		////////////////////////////////
		ServerReply reply = StackedPackets.instance.AllInventory;

		if(reply.packetBundle.clothes != null)
		{
			foreach(PacketBundle.item_ item in reply.packetBundle.clothes.items)
			{
				SetItem(item.id, item.ct);
			}
		}

		Debug.LogWarning("Clothes Inventory Connect [Item total:no stacked number] : " + inven_.Count);
		///////////////////////////
		connected_ = true;
		connecting_ = false;

		Debug.Log("ClothesInventory Connected");
		yield break;
	}




	////////////////////////////////////////////////////////////////////////////////////
	public void	SetItem(int iid, int budget)
	{
		// Dictionary.Remove accepts a missing id, so no ContainsKey check is needed before
		// deleting.
		if(budget == 0)
		{
			inven_.Remove(iid);
		}
		else
		{
			if(inven_.ContainsKey(iid) == false)
				inven_.Add(iid, 0);
			inven_[iid] = budget;
		}
	}
	public void	AddItem(int iid, int budget)
	{
		if(inven_.ContainsKey(iid) == false)
			inven_.Add(iid, 0);
		inven_[iid] += budget;
	}
	/// <summary>
	/// Removes the entry only when a call finds its count already at 0; lowering a count from 1
	/// leaves a 0 entry, which GetList hides. Example: with a count of 1, the first Pop leaves 0
	/// and the second removes the id.
	/// </summary>
	public void	Pop(int iid)
	{
		if(inven_.ContainsKey(iid))
		{	
			Debug.Log(" Pop Cloth Item : " + iid);
			if(inven_[iid] == 0)
			{
				inven_.Remove(iid);
			}
			else
			{
				inven_[iid] -= 1;
			}
		}
	}
	public InvItem		GetItem(int iid)
	{
		if(inven_.ContainsKey(iid))
			return (new InvItem(){iid = iid, budget = inven_[iid]});
		
		return null;
	}

	public InvItem[]		GetList()
	{
		List<InvItem> item_d = new List<InvItem>();
		foreach(KeyValuePair<int, int> node in inven_)
		{
			InvItem invItem = new InvItem();
			invItem.iid = node.Key;
			invItem.budget = node.Value;
			// Skips the zero-count entries that Pop leaves behind.
			if(invItem.budget > 0)
				item_d.Add(invItem);
		}

		return item_d.ToArray();
	}

	public ServerReply	Sell(int iid, int count)
	{
		if(inven_.ContainsKey(iid) == false)
			return null;
		/////////////////////////
		ServerReply reply = RequestInterface.Req_SellItemBag(iid, count);
		StartCoroutine_Auto(Sell_post(iid, reply));
		return reply;
	}

	IEnumerator Sell_post(int iid, ServerReply reply)
	{
		if(reply == null)	yield break;
		while(reply.packetBundle == null)	yield return 0;
		// The server's reported count replaces the local one; a reported 0 removes the id.
		SetItem(reply.packetBundle.item.id, reply.packetBundle.item.ct);
	}

	/// <summary>
	/// Returns the count, or 0 when the id is absent; an entry present with a 0 count also returns
	/// 0.
	/// </summary>
	public int	IsHaveItem(int iid)
	{
		if(inven_.ContainsKey(iid))
			return inven_[iid];	// 모자라도 잇는것으로 나온다.
		return 0;
	}
}
