using UnityEngine;
using System;

namespace AstarClasses
{
    /** Link connecting two MeshEdges */
    [System.Serializable]
    public class NodeLink
    {
        /// <summary>
        /// Serialized link endpoints; oneWay marks a link that is not used in both directions.
        /// </summary>
        public Vector3 fromVector;
        public Vector3 toVector;
        public LinkType linkType;
        public bool oneWay;
    }
    
    /** Internal class used to store a variable which cannot be serialized by unity.
     */
    [System.Serializable]
    public class DataHolder : UnityEngine.Object
    {
        /// <summary>
        /// Jagged array of 2D node grids; Unity cannot serialize this type directly.
        /// </summary>
        public Node[][,] staticNodes;
    }
    
    [System.Serializable]
    public class MeshCenterNode : MeshEdgeNode
    {
        public AstarProcess.Edge[] neighbourEdges;
    }
    /** Node holding a 2D area.
    **/
    [System.Serializable]
    public class MeshEdgeNode : Node
    {
        public Vector2[] area2D; 

        /// <summary>
        /// Returns the stored array itself, so callers that change it also change the node.
        /// </summary>
        public override Vector2[] GetArea()
        {
            return area2D;
        }
    }
    
}
