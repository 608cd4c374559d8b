/*
 * Handles the world screen's friend actions. Once WorldInitializer completes, it fills the friend
 * list from CommunityManager's titles. It also runs searches and shows their results, adds or
 * removes friends, and loads a friend's village or the player's own.
 */
using UnityEngine;
using System.Collections;

public class WorldHandler : MonoBehaviour {

public WorldMainUICallbacks mainCallbacks;
public WorldInitializer worldInitializer;

public void InitScrolls()
{
	StartCoroutine_Auto(InitScrolls_());
}

IEnumerator InitScrolls_()
{
	while(worldInitializer.Complete == false)
	{
		yield return 0;
	}
	
	CommunityManager.account_title[] titles = CommunityManager.instance.AccountTitleList;
	foreach(CommunityManager.account_title title in titles)
	{
Debug.Log("initialize Add Friend " + title.account);
		mainCallbacks.AddFriend(
			title.account,
			// @1. hardcoded
			10,
			title.cid
		);
		// Adds one friend entry per frame.
		yield return 0;
	}
}

public void Visit(int cid)
{
	GoVillage(cid, "FriendVillage");
}

public void MyVillage()
{
	GoVillage(NetworkHandler.instance.CID, "PetusVillage");
}

void GoVillage(int cid, string scene)
{
	Debug.Log("GoVillage : "+cid);
	// Connects to the village by cid before the scene load starts.
	VillageObjectManager.instance.Connect(cid, false);
	SceneLoadFunctions.instance.LoadLevel(scene);
}

public void AddFriend(int cid)
{
	CommunityManager.instance.AddFriend(cid, false);
}

public void DelFriend(int cid)
{
	CommunityManager.instance.DelFriend(cid);
}

public void Search(string key)
{
	// 아무것도 입력 안됐음.
	if (key.Length == 0)
		return;

	StartCoroutine_Auto(SearchHandling(key));
}

IEnumerator SearchHandling(string key)
{
	CommunityManager.instance.SearchFriends(key);
	// Waits, one frame at a time, until CommunityManager stops reporting WaitBlocked, and only
	// then reads SearchResult.
	while (CommunityManager.instance.WaitBlocked)
		yield return 0;

	// 서치 결과 화면에 표출불
	foreach (CommunityManager.account_title acc in CommunityManager.instance.SearchResult)
	{
		mainCallbacks.AddSearchResult(
			acc.account,
			// @1> hardcoded
			10,
			acc.cid
		);
	}
}

}
