// Stand-in for the A* Pathfinding Project's Node: one square cell of a scanned grid, walkable or blocked, with edges to its walkable neighbours.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

[Serializable]
public class Node
{
	internal Int3 position_;
	internal Vector3 center_;
	internal float size_;
	internal bool walkable_ = true;
	internal readonly List<AstarProcess.Edge> edges_ = new List<AstarProcess.Edge>();

	/// <summary>The cell's corners on the ground (x, z).</summary>
	public virtual Vector2[] GetArea()
	{
		float h = size_ * 0.5f;
		return new Vector2[] {
			new Vector2(center_.x - h, center_.z - h), new Vector2(center_.x + h, center_.z - h),
			new Vector2(center_.x + h, center_.z + h), new Vector2(center_.x - h, center_.z + h)
		};
	}
}
