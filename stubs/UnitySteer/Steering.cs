// Stand-in for UnitySteer's Steering: the base of the steering behaviours a Vehicle sums each frame.
using UnityEngine;
using UnitySteer;

/// <summary>
/// One steering behaviour on a vehicle's object. A zero force from CalculateForce counts as arrival and is reported once
/// until a behaviour clears ReportedArrival.
/// </summary>
public class Steering : MonoBehaviour
{
	[System.NonSerialized] Vehicle vehicle_;

	public Vehicle Vehicle
	{
		get
		{
			if (vehicle_ == null) vehicle_ = GetComponent<Vehicle>();
			return vehicle_;
		}
	}

	public bool ReportedArrival { get; protected set; }

	internal Vector3 Force()
	{
		Vector3 force = CalculateForce();
		if (force == Vector3.zero) ReportedArrival = true;
		return force;
	}

	protected virtual Vector3 CalculateForce() { return Vector3.zero; }
}
