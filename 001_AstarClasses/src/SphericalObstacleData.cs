/*
 * Stores an inspector-set sphere as a center offset and a radius, exposes both read-only, and
 * outlines the sphere in the editor while its object is selected.
 */
using C5;
using UnityEngine;
using UnitySteer;

/// <summary>
/// Spherical obstacle data structure.
/// </summary>
public class SphericalObstacleData:MonoBehaviour {
    #region FIELDS
    [SerializeField]
    private Vector3 _center=Vector3.zero;
    [SerializeField]
    private float _radius=1f;
    #endregion

    #region PROPERTIES
    public Vector3 Center {
        get {
            return _center;
        }
    }

    public float Radius {
        get {
            return _radius;
        }
    }
    #endregion

    #region METHODS
    private void OnDrawGizmosSelected() {
        // Center is treated as an offset from the object's position.
        Gizmos.DrawWireSphere(transform.position+Center, Radius);
    }
    #endregion
}
