// Stand-in for UnitySteer's Radar: scans for colliders around a vehicle and keeps what it found.
using System.Collections.Generic;
using UnityEngine;
using UnitySteer;
using UnitySteer.Helpers;

/// <summary>
/// Every detection interval runs Detect (the scan a derived radar defines) and keeps the other vehicles on the
/// colliders' objects, for the steering behaviours to read.
/// </summary>
public class Radar : MonoBehaviour
{
	[SerializeField] float detectionInterval_ = 0.1f;
	[SerializeField] LayerMask layersChecked_ = -1;
	[System.NonSerialized] Tick tick_;
	[System.NonSerialized] List<Vehicle> vehicles_ = new List<Vehicle>();

	public LayerMask LayersChecked { get { return layersChecked_; } set { layersChecked_ = value; } }
	public Vehicle Vehicle { get { return GetComponent<Vehicle>(); } }
	public IList<Vehicle> Vehicles { get { return vehicles_; } }

	void Update()
	{
		if (tick_ == null) tick_ = new Tick(detectionInterval_);
		if (!tick_.ShouldTick()) return;
		C5.IList<Collider> detected = Detect() ?? new C5.ArrayList<Collider>();
		vehicles_ = new List<Vehicle>();
		Vehicle own = Vehicle;
		foreach (Collider c in detected)
		{
			Vehicle other = c.GetComponent<Vehicle>();
			if (other != null && other != own && !vehicles_.Contains(other)) vehicles_.Add(other);
		}
	}

	protected virtual C5.IList<Collider> Detect() { return new C5.ArrayList<Collider>(); }
}
