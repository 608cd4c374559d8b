using UnityEngine;

/// <summary>
/// Defines a steering method that causes its vehicle to seek to a given point
/// in the simulation space. It indirectly gives rise to flee-like behavior.
/// </summary>
public class SteerForPoint:Steering {
    #region FIELDS
    private Vector3 _targetPoint=Vector3.zero;
    #endregion

    #region PROPERTIES
    /// <summary>
    /// Gets or sets the target point the vehicle will seek.
    /// </summary>
    public Vector3 TargetPoint {
        get {
            return _targetPoint;
        }

        // Clearing ReportedArrival lets arrival be reported again for the new point.
        set {
            _targetPoint=value;
            ReportedArrival=false;
        }
    }
    #endregion

    #region METHODS
    /// <summary>
    /// A zero target counts as unset, so a vehicle meant to seek the world origin seeks its own
    /// starting position instead.
    /// </summary>
    private void Awake() {
        if(TargetPoint==Vector3.zero) {
            TargetPoint=transform.position;
        }
    }

    protected override Vector3 CalculateForce() {
        return Vehicle.GetSeekVector(TargetPoint, false);
    }
    #endregion
}
