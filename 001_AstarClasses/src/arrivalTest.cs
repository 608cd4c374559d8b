using UnityEngine;

public class arrivalTest : MonoBehaviour {
	
	public Steering steer;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Logs a warning every frame until steer reports arrival.
		if(!steer.ReportedArrival){
			Debug.LogWarning("flasjflajsdljf");
		}
	}
}
