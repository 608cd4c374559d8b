/*
 * Spreads objects' meshes across a growing set of CombineRoot children. Init builds
 * MAX_COMBINEROOT roots up front. Merge offers an object to each root in order and creates a new
 * root when all refuse it. Separate, SetBlock and RefreshAll pass their call on to the roots.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineHandler : MonoBehaviour {

public List<CombineRoot> combineRoots;
int currentRootSeq = 0;

public int MAX_COMBINEROOT = 5;
public int MAX_COMBINEBUDGET = 50;
public int COMBINE_WAITFIXEDFRAME = 180;

public void Init()
{
	combineRoots = new List<CombineRoot>();
	
	for(int i = 0; i < MAX_COMBINEROOT; ++i)
	{
		string goName = "combineroot_"+i;
		GameObject go = new GameObject(goName);
		go.transform.parent = gameObject.transform;
		go.transform.localPosition = Vector3.zero;
		
		CombineRoot combine = go.AddComponent<CombineRoot>();
		combine.COMBINE_BUDGET = MAX_COMBINEBUDGET;
		combine.COMBINE_WAITFRAME = COMBINE_WAITFIXEDFRAME;
		
		combineRoots.Add(combine);
	}
	
	// Numbering continues after the initial roots, so with the default 5 the first extra root is
	// combineroot_5.
	currentRootSeq = MAX_COMBINEROOT;
}

public void Add(string rootName, GameObject obj)
{
}

public void Merge(GameObject obj, float scale)
{
	Component[] components = obj.GetComponentsInChildren(typeof(MeshFilter));

	// Objects with no MeshFilter anywhere in their hierarchy are ignored.
	if (components.Length == 0) 
	{
		return;
	}
	
	foreach(CombineRoot combine in combineRoots)
	{
		if(combine.Add(obj, scale))
		{
    		return;
		}
	}

	string goName = "combineroot_"+currentRootSeq;
	GameObject go = new GameObject(goName);
	go.transform.parent = gameObject.transform;
	go.transform.localPosition = Vector3.zero;
	
	CombineRoot combineRoot = go.AddComponent<CombineRoot>();
	combineRoot.COMBINE_BUDGET = MAX_COMBINEBUDGET;
	combineRoot.COMBINE_WAITFRAME = COMBINE_WAITFIXEDFRAME;
	
	combineRoots.Add(combineRoot);
	
	combineRoot.Add(obj, scale);
	currentRootSeq++;
}

public void Merge(GameObject obj)
{
	Merge(obj, 1f);
	
}

public void Separate(GameObject obj)
{
	foreach(CombineRoot combine in combineRoots)
	{
		// Stops at the first root that reports it held the object.
		if(combine.Del(obj))
		{
			return;
		}
	}
}

public void SetBlock(bool b)
{
	foreach(CombineRoot root in combineRoots)
	{
		root.Blocked = b;
	}
}

public void RefreshAll()
{
	foreach(CombineRoot combine in combineRoots)
	{
		combine.RefreshCombineForced();
	}
}

}
