using UnityEngine;
using UnitySteer;


/// <summary>
/// Defined as behavior where a vehicle attempts to match the heading of
/// its neighbors as defined by certain parameters.
/// </summary>
public class SteerForAlignment:SteerForNeighbors {
    /// <summary>
    /// Contributes the neighbour's facing as a unit vector, whatever its speed.
    /// </summary>
    protected override Vector3 CalculateNeighborContribution(Vehicle other) {
        return other.transform.forward;
    }
}
