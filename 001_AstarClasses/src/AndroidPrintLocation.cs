using UnityEngine;

/// <summary>
/// Every frame, logs as errors the world position of each object tagged Market_con, numbered in
/// find order.
/// </summary>
public class AndroidPrintLocation : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		GameObject[] goMarkets = GameObject.FindGameObjectsWithTag("Market_con");
		int i=0;
		foreach(GameObject go in goMarkets) {
			if(goMarkets == null)
				return;
		
			Debug.LogError("AndroidPrintLocation i : " + i + " go.transform.position : " + go.transform.position);
			i++;
		}
	}
}
