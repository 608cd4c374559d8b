using UnityEngine;

/// <summary>
/// Holds a static instance that is set in Start; it stays null until then.
/// </summary>
public class AvatarObjectManager : MonoBehaviour {

// this man is a base class. inherit me
// no meaning from compilation view pount now. 

static AvatarObjectManager s_Insatnce = null;
public static AvatarObjectManager instance {
	get {
		return s_Insatnce;
	}
}


void Start()
{
	s_Insatnce = this;
}

public void Initialize()
{
	return;
}

}
