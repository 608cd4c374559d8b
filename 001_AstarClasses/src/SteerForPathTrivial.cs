using System;
using UnityEngine;
using UnitySteer;
using Random=UnityEngine.Random;

/// <summary>
/// A Steering method that causes its vehicle to follow a Pathway.
/// NOTE: This behavior will never stop following the path, you need to turn
/// it off manually.
/// </summary>
public class SteerForPathTrivial:Steering {
    #region FIELDS
    private Vector3Pathway _path;
    [SerializeField]
    private bool _startsOnFirstSegment=true;

    [NonSerialized]
    private int _currentNode=-1;
    #endregion

    #region PROPERTIES
    public Vector3Pathway Path {
        get {
            return _path;
        }
        set {
            _path=value;

            // FindStartNode reads Vehicle.Position when StartsOnFirstSegment is false, so Vehicle
            // must exist when Path is assigned.
            _currentNode=FindStartNode();
        }
    }

    /// <summary>
    /// Whether the vehicle starts to follow the path starting on its first
    /// node.
    /// </summary>
    public bool StartsOnFirstSegment {
        get {
            return _startsOnFirstSegment;
        }
        set {
            _startsOnFirstSegment=value;
        }
    }
    #endregion

    #region METHODS
    protected override Vector3 CalculateForce() {
        var totalForce=Vector3.zero;

        if(_path!=null) {
            // A zero seek vector counts as arrival and advances to the next node within the same
            // frame, so several nodes already reached can be passed at once. After the last node
            // the force stays zero.
            while(totalForce==Vector3.zero&&_currentNode<_path.SegmentCount) {
                var currentTarget=_path.Path[_currentNode];

                // Calculate the steering force for the current segment
                totalForce=Vehicle.GetSeekVector(currentTarget);

                if(totalForce==Vector3.zero) {
                    _currentNode++;
                }
            }
        }
        return totalForce;
    }

    /// <summary>
    /// Returns 0, or the index of the nearest node. Squared distance keeps the same order without a
    /// square root, and strict &lt; keeps the earlier node on ties. An empty path gives -1.
    /// </summary>
    private int FindStartNode() {
        var result=-1;

        if(_startsOnFirstSegment) {
            result=0;
        } else {
            var shortestDistance=float.MaxValue;
            var position=Vehicle.Position;

            for(var i=0;i<_path.SegmentCount;i++) {
                var nodePosition=_path.Path[i];

                var distance=(nodePosition-position).sqrMagnitude;

                if(distance<shortestDistance) {
                    shortestDistance=distance;
                    result=i;
                }
            }
        }

        return result;
    }
    #endregion
}
