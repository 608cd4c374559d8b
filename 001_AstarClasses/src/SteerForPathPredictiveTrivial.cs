using UnityEngine;
using UnitySteer;

/// <summary>
/// This behavior steers a vehicle to follow a path. The difference with
/// ""SteerForPathTrivial"" is that this works with infinite paths, and
/// steers to an antecipated point in the path (""predictive"") instead
/// of the closest point in the segment of the path that we are currently
/// in.
/// NOTE: This behavior will never stop following the path, you need to turn
/// it off manually.
/// </summary>
public class SteerForPathPredictiveTrivial:Steering {
    #region FIELDS
    private Vector3Pathway _path;
    [SerializeField]
    private float _predictionTime=1f;
    #endregion

    #region PROPERTIES
    /// <summary>
    /// How long into the future we ""project"" our position in our attempt
    /// to begin following the path.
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
    /// Gets or sets the path the vehicle will follow.
    /// </summary>
    public Vector3Pathway Path {
        get {
            return _path;
        }
        set {
            _path=value;
        }
    }
    #endregion

    #region METHODS
    /// <summary>
    /// Projects the vehicle PredictionTime ahead, snaps that point onto the path and seeks it, so
    /// the vehicle chases a point in front of it rather than the closest one. Without a path the
    /// force is zero.
    /// </summary>
    protected override Vector3 CalculateForce() {
        var totalForce=Vector3.zero;

        if(_path!=null) {
            
            PathRelativePosition newRelPos = new PathRelativePosition();

            // Gets the future position
            var futurePosition=Vehicle.PredictFuturePosition(_predictionTime);
            var mappedToPath=_path.MapPointToPath(futurePosition, ref newRelPos);
            // Red shows the projected position and green the point on the path; both are visible
            // only in the editor view.
            Debug.DrawLine(Vehicle.Position, futurePosition, Color.red);
            Debug.DrawLine(Vehicle.Position, mappedToPath, Color.green);

            totalForce=Vehicle.GetSeekVector(mappedToPath);
        }

        return totalForce;
    }
    #endregion
}
