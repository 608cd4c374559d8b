using UnityEngine;
using UnitySteer;

/// <summary>
/// This behavior computes a vehicle's steering to cautiously evade
/// another vehicle.
/// </summary>
public class SteerForEvasion:Steering {
    #region FIELDS
    [SerializeField]
    private Vehicle _menace;
    [SerializeField]
    private float _predictionTime;
    #endregion

    #region PROPERTIES
    /// <summary>
    /// Prediction time used to evade.
    /// </summary>
    public float PredictionTime {
        get {
            return _predictionTime;
        }

        set {
            _predictionTime=value;
        }
    }

    /// <summary>
    /// Gets or sets the vehicle to evade.
    /// </summary>
    public Vehicle Menace {
        get {
            return _menace;
        }

        set {
            _menace=value;
        }
    }
    #endregion

    #region METHODS
    /// <summary>
    /// Menace must be set or this throws. Prediction uses the smaller of time-to-reach and
    /// PredictionTime: at distance 10 with menace speed 5 that is 2 s, and with PredictionTime 3 it
    /// uses 2. A stationary menace gives infinite time, so PredictionTime is used.
    /// </summary>
    protected override Vector3 CalculateForce() {
        // Offset from this follower to the menace.
        var vectorToMenace=_menace.Position-Vehicle.Position;

        // Distance to the menace
        var distanceToMenace=vectorToMenace.magnitude;

        // Time needed for this vehicle to reach the menace
        var timeToReachMenace=distanceToMenace/_menace.Speed;

        // The prediction time to evade is either the time needed to get to
        // the menace or a certain predefined period.
        var predictionTime=timeToReachMenace>_predictionTime? _predictionTime
            :timeToReachMenace;

        // Predict where the menace will be
        var evadePoint=_menace.PredictFuturePosition(predictionTime);

        // Vector from the predicted menace position to our position
        var menaceOffset=Vehicle.Position-evadePoint;

        // Desired offset minus current velocity gives the change in velocity needed. Its size
        // grows with distance and is not capped here.
        return menaceOffset-Vehicle.Velocity;
    }
    #endregion
}
