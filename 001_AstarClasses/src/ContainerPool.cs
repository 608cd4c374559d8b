using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of scroll list rows made from one container prefab, kept under this object. Accquire hands
/// out a row, reusing one given back before; ReleaseAll takes every handed-out row back, hidden and
/// parented here again, after its list has let go of it.
/// </summary>
public class ContainerPool : MonoBehaviour
{
	public GameObject containerPrefab;

	List<GameObject> free_ = new List<GameObject>();
	List<GameObject> used_ = new List<GameObject>();

	public GameObject Accquire()
	{
		GameObject container = null;
		while (free_.Count > 0 && container == null)
		{
			container = free_[free_.Count - 1];
			free_.RemoveAt(free_.Count - 1);
		}

		if (container == null)
		{
			if (containerPrefab == null)
			{
				Debug.LogError("ContainerPool " + gameObject.name + " has no container prefab");
				return null;
			}
			container = (GameObject)Instantiate(containerPrefab);
			container.name = containerPrefab.name;
		}

		container.SetActiveRecursively(true);
		used_.Add(container);
		return container;
	}

	public void ReleaseAll()
	{
		foreach (GameObject container in used_)
		{
			// A row its list destroyed instead of letting go of is not pooled again.
			if (container == null)
				continue;

			container.SetActiveRecursively(false);
			container.transform.parent = transform;
			container.transform.localPosition = Vector3.zero;
			free_.Add(container);
		}
		used_.Clear();
	}
}
