using System;
using C5;
using UnityEngine;
using UnitySteer;
using Object=UnityEngine.Object;

/// <summary>
/// Radar scanning approach where the scan area if defined as a sphere
/// centered on the vehicle.
/// </summary>
public class RadarPing:Radar {
    #region FIELDS
    [SerializeField]
    private bool _drawGizmos;
    [SerializeField]
    private float _detectionRadius=10f;
    #endregion

    #region PROPERTIES
    /// <summary>
    /// Gets or sets the Detection radius of the cone detection scan.
    /// </summary>
    public float DetectionRadius {
        get {
            return _detectionRadius;
        }

        set {
            _detectionRadius=value;
        }
    }
    #endregion

    #region METHODS
    /// <summary>
    /// Falls back to the transform when there is no Vehicle, so the sphere still draws in the
    /// editor.
    /// </summary>
    private void OnDrawGizmos() {
        if(_drawGizmos) {
            var center=Vehicle==null? transform.position :Vehicle.Position;

            Gizmos.color=Color.cyan;
            Gizmos.DrawWireSphere(center, _detectionRadius);
        }
    }

    /// <summary>
    /// Returns every collider on LayersChecked that touches the sphere around the vehicle, copied
    /// into a C5 list. The vehicle's own collider is included when it is on a checked layer.
    /// </summary>
    protected override IList<Collider> Detect() {
        var colliders=Physics.OverlapSphere(
            Vehicle.Position, _detectionRadius, (int)LayersChecked);

        var result=new ArrayList<Collider>();

        result.AddAll(colliders);

        return result;
    }
    #endregion
}
