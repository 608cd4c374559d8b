// Stand-in for UnitySteer's Pathway: a path that maps between world points and distances along it.
using UnityEngine;

namespace UnitySteer
{
	public abstract class Pathway
	{
		/// <summary>Number of points on the path; followers walk them as node indices.</summary>
		public abstract int SegmentCount { get; }

		/// <summary>Distance along the path of the path point nearest to the given point.</summary>
		public abstract float MapPointToPathDistance(Vector3 point);

		/// <summary>The point at the given distance along the path, clamped to its ends.</summary>
		public abstract Vector3 MapPathDistanceToPoint(float pathDistance);
	}
}
