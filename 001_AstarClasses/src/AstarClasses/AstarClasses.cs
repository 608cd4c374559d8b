/*
 * Declares plain enums in the AstarClasses namespace, none with explicit values, so each member
 * takes its position from 0 and inserting or reordering members shifts the stored integer of every
 * later member.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;
using Int3 = Pathfinding.Int3;

namespace  AstarClasses
{
	public enum CoordinateSystem
	{
		LeftHanded,
		RightHanded
	}
	public enum DebugMode
	{
		Areas,
		Angles,
		H,
		G,
		F
	}
	public enum Formula
	{
		HG,
		H,
		G
	}
	public enum GridGenerator
	{
		Grid,
		Texture,
		Mesh,
		Bounds,
		List,
		Procedural
	}
	public enum Height
	{
		Flat,
		Terrain,
		Raycast
	}
	public enum IsNeighbour
	{
		Eight,
		Four
	}

	public enum LinkType
	{
		Link,
		NodeDisabler,
		NodeEnabler,
		Disabler
	}
	public enum MeshNodePosition
	{
		Edge,
		Center
	}
	public enum PhysicsType
	{
		OverlapSphere,
		TouchSphere,
		TouchCapsule,
		Raycast
	}
	public enum Simplify
	{
	    None,
	    Full,
	    Simple
	}
	public enum UpDown
	{
		Up,
		Down
	}
}
