using UnityEngine;
using System.Collections;

/// <summary>
/// Has no effect: Start only waits one frame and ends.
/// </summary>
public class TestNetInitializer_AvatarSelect : MonoBehaviour {
	
    
	public AvatarObject avatar ;

	IEnumerator Start () {
		yield return 0 ;
         
		yield break;
	}
	
	
}
