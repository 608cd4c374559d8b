using UnityEngine;
using UnitySteer;

/// <summary>
/// Defined as behavior where a vehicle attempts to move
/// toward its neighbors within certain parameters.
/// </summary>
public class SteerForCohesion:SteerForNeighbors {
    /// <summary>
    /// Contributes the neighbour's world position, not its offset from this vehicle.
    /// </summary>
    protected override Vector3 CalculateNeighborContribution(Vehicle other) {
        return other.Position;
    }
}
