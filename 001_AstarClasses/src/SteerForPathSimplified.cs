using UnityEngine;
using UnitySteer;

/// <summary>
/// This is a non trivial algorithm that efficiently steers a vehicle onto
/// a finite path. This method should be used when you need predictive
/// steering of a closed path.
/// </summary>
public class SteerForPathSimplified:Steering {
    #region FIELDS
    [SerializeField]
    private float _predictionTime=1f;
    #endregion

    #region PROPERTIES
    public float PredictionTime {
        get {
            return _predictionTime;
        }

        set {
            _predictionTime=value;
        }
    }

    public Pathway Path {
        get;

        set;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// Works in distance along the path. With speed 4, PredictionTime 1 and current path distance
    /// 10, it seeks the point at distance 14. Fewer than two segments gives zero force.
    /// </summary>
    protected override Vector3 CalculateForce() {
        if(Path==null||Path.SegmentCount<2)
            return Vector3.zero;

        // Calculate predicted path distance traveled
        float predictedPathDistance=_predictionTime*Vehicle.Speed;

        // Calculate how far have I progressed!
        var currentPathDistance=
            Path.MapPointToPathDistance(Vehicle.Position);

        // Predict my future progress, this is predictedDistance
        var futurePathDistance=currentPathDistance+predictedPathDistance;

        // Now we have the point we are going to search for/follow, assuming
        // we continue at the same rate at which we traveled this far (so far)
        var predictedPathPoint=Path.MapPathDistanceToPoint(futurePathDistance);

        // Steer towards the predicted point
        var force=Vehicle.GetSeekVector(predictedPathPoint);

        return force;
    }
    #endregion
}
