// Stand-in for UnitySteer's SteerForNeighbors: steering from the vehicles that the vehicle's radar sees.
using UnityEngine;

namespace UnitySteer
{
	/// <summary>Averages each neighbour's contribution over the vehicles the radar found and steers along that direction.</summary>
	public abstract class SteerForNeighbors : Steering
	{
		protected override Vector3 CalculateForce()
		{
			Radar radar = Vehicle.Radar;
			if (radar == null) return Vector3.zero;
			Vector3 sum = Vector3.zero;
			int count = 0;
			foreach (Vehicle other in radar.Vehicles)
			{
				if (other == Vehicle) continue;
				sum += CalculateNeighborContribution(other);
				count++;
			}
			return count == 0 ? Vector3.zero : (sum / count).normalized;
		}

		protected abstract Vector3 CalculateNeighborContribution(Vehicle other);
	}
}
