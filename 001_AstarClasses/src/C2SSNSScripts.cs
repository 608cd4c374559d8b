/*
 * Empty Unity behaviour; its Start and Update hooks do nothing.
 */
using UnityEngine;

public class C2SSNSScripts : MonoBehaviour {
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
