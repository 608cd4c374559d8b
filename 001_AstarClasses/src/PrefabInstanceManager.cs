/*
 * Queues pooled objects for removal by id and destroys them in a batch, and instantiates prefabs
 * under a parent. Create instantiates at once and returns 1, while LateUpdate_ first destroys the
 * queued ids, then builds the pending CreateInfo entries sorted by prefab and stores each instance
 * in objPool under its id.
 */
using System.Collections.Generic;

using UnityEngine;

public class PrefabInstanceManager : MonoBehaviour {
	static private PrefabInstanceManager s_Instance = null;
	static public PrefabInstanceManager instance
	{
		get { return SceneLoadFunctions.LoadStarted ? null : s_Instance; }
	}
	
	void Start(){s_Instance = this;}
	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	List< int > removeInstances = new List< int >();
	List< CreateInfo > createInstances = new List< CreateInfo >();
	
	int currentid = 0;

	public class CreateInfo
	{
		public int id;
		public GameObject prefab;
		public Transform parent;
		public Vector3 localPosition;

	}
	
	Dictionary<int , GameObject> objPool = new Dictionary <int , GameObject>();
	
	/// <summary>
	/// Sorts by descending prefab instance id, so entries for the same prefab end up next to each
	/// other.
	/// </summary>
	int SortCi(CreateInfo A , CreateInfo B)
	{
		if(A.prefab.GetInstanceID() > B.prefab.GetInstanceID()) return -1;
		if(A.prefab.GetInstanceID() < B.prefab.GetInstanceID()) return 1;
		
		return 0;
	}
	
	public int Create(GameObject prefab , Transform parent , Vector3 localPosition)
	{
		GameObject inst = GameObject.Instantiate(prefab) as GameObject;
		inst.transform.parent = parent;
		inst.transform.localPosition = localPosition;
		inst.transform.localRotation = Quaternion.identity;
		
		return 1;
	}
	
	/// <summary>
	/// Id 0, ids already queued and ids not in objPool are ignored, so each id is destroyed at most
	/// once per batch.
	/// </summary>
	public void Remove(int id)
	{
		if(id == 0) return;
		
		if(removeInstances.Contains(id)) return;
		
		if(!objPool.ContainsKey(id)) return;
		
		removeInstances.Add(id);
	}
	
	void LateUpdate_()
	{
		if(removeInstances.Count != 0)
		{
			foreach(int id in removeInstances)
			{
				GameObject.DestroyImmediate(objPool[id]);
				objPool.Remove(id);
			}
			removeInstances.Clear();
		}
		if(createInstances.Count == 0) return;
		
		createInstances.Sort(SortCi);
		
		int totalCreated = 0;
		string current = createInstances[0].prefab.name;
		
		foreach(CreateInfo e in createInstances)
		{
			// Spawned at the parent's world position plus localPosition and then parented, so the
			// offset is not rotated or scaled by the parent.
			GameObject inst = GameObject.Instantiate(e.prefab , e.parent.position + e.localPosition , Quaternion.identity) as GameObject;
            Debug.LogWarning("Create : " + e.prefab.name);
			inst.transform.parent = e.parent;
			// Dictionary.Add throws if the id is already in objPool.
			objPool.Add(e.id , inst);
			
			totalCreated++;
		}
		createInstances.Clear();
	}
}
