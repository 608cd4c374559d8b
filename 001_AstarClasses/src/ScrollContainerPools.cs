/*
 * Holds named ContainerPool children under one scene object and hands them out by name. Its static
 * instance is reset on each Start and level load.
 */
using UnityEngine;

public class ScrollContainerPools : MonoBehaviour {

	static ScrollContainerPools s_Instance = null;

	public static ScrollContainerPools instance {
		get {
			if( SceneLoadFunctions.LoadStarted )
				return null;

			return s_Instance;
		}
	}

	void OnLevelWasLoaded() {
		s_Instance = this;
	}

	// Use this for initialization
	void Start () {
		s_Instance = this;
	}

	void OnApplicationQuit() {
		s_Instance = null;
	}

	/// <summary>
	/// Looks only at direct children with the exact name. It returns null when no child matches, or
	/// when the child has no ContainerPool.
	/// </summary>
	public ContainerPool GetPool(string poolName)
	{
		Transform containerTransform = transform.FindChild(poolName);
		if(containerTransform == null)
		{
			return null;
		}
		GameObject containerGameObject = containerTransform.gameObject;
		ContainerPool retContainerPool = containerGameObject.GetComponent<ContainerPool>();
		return retContainerPool;
	}
}
