using System;
using UnityEngine;

namespace UnitySteer
{
    /// <summary>
    /// Creates obstacle instances from GameObjects.
    /// </summary>
    /// <param name="go">Source <c>GameObject</c></param>
    /// <returns>A derived <c>Obstacle</c> class instance</returns>
    public delegate Obstacle ObstacleFactory(GameObject go);

    /// <summary>
    /// Result of projecting a point onto a path: the tangent there, the segment index and the
    /// signed distance.
    /// </summary>
    public struct PathRelativePosition
    {
        /// <summary>
        /// Tangent vector to curve
        /// </summary>
        public Vector3 tangent;
        /// <summary>
        /// Index in path where this point was measured
        /// </summary>
        public int segmentIndex;
        /// <summary>
        /// Distance from the outside (positive value) or from the inside (negative value)
        /// </summary>
        public float outside;
    }
}
