using UnityEngine;

/// <summary>
/// The world scene's pool of scenery objects, parked as children of this object. Init empties it,
/// so a newly built world starts without objects left from an earlier visit.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	static ObjectPool s_Instance = null;
	public static ObjectPool instance { get { return s_Instance; } }

	void Awake()
	{
		s_Instance = this;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	public void Init()
	{
		for (int i = transform.childCount - 1; i >= 0; --i)
		{
			GameObject parked = transform.GetChild(i).gameObject;
			parked.transform.parent = null;
			Destroy(parked);
		}
	}
}
