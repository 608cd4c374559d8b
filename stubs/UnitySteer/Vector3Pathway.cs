// Stand-in for UnitySteer's Vector3Pathway: a polyline pathway through a list of points with a radius.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnitySteer
{
	/// <summary>A polyline through the given points; the radius is how far from the line still counts as on the path.</summary>
	public class Vector3Pathway : Pathway
	{
		readonly List<Vector3> points_;
		readonly float radius_;

		public Vector3Pathway(IList<Vector3> path, float radius)
		{
			points_ = new List<Vector3>(path);
			radius_ = radius;
		}

		public IList<Vector3> Path { get { return points_.AsReadOnly(); } }
		public override int SegmentCount { get { return points_.Count; } }

		/// <summary>
		/// The path point nearest to the given point. The caller's PathRelativePosition (the game declares it, in namespace
		/// UnitySteer) gets its tangent, segmentIndex and outside (distance beyond the radius) filled by field name.
		/// </summary>
		public Vector3 MapPointToPath<T>(Vector3 point, ref T pathRelative) where T : struct
		{
			int segment;
			float along;
			Vector3 nearest = Nearest(point, out segment, out along);
			Vector3 tangent = points_.Count < 2 ? Vector3.zero : (points_[segment + 1] - points_[segment]).normalized;
			object boxed = pathRelative;
			Set(boxed, "tangent", tangent);
			Set(boxed, "segmentIndex", segment);
			Set(boxed, "outside", (nearest - point).magnitude - radius_);
			pathRelative = (T)boxed;
			return nearest;
		}

		public override float MapPointToPathDistance(Vector3 point)
		{
			int segment;
			float along;
			Nearest(point, out segment, out along);
			return along;
		}

		public override Vector3 MapPathDistanceToPoint(float pathDistance)
		{
			if (points_.Count == 0) return Vector3.zero;
			float left = Mathf.Max(0f, pathDistance);
			for (int i = 0; i + 1 < points_.Count; i++)
			{
				float length = (points_[i + 1] - points_[i]).magnitude;
				if (left <= length) return length < 1e-6f ? points_[i] : Vector3.Lerp(points_[i], points_[i + 1], left / length);
				left -= length;
			}
			return points_[points_.Count - 1];
		}

		Vector3 Nearest(Vector3 point, out int segment, out float along)
		{
			segment = 0;
			along = 0f;
			if (points_.Count == 0) return point;
			Vector3 best = points_[0];
			float bestSqr = (best - point).sqrMagnitude, walked = 0f;
			for (int i = 0; i + 1 < points_.Count; i++)
			{
				Vector3 a = points_[i], ab = points_[i + 1] - a;
				float length = ab.magnitude;
				float t = length < 1e-6f ? 0f : Mathf.Clamp(Vector3.Dot(point - a, ab) / (length * length), 0f, 1f);
				Vector3 onSegment = a + ab * t;
				float sqr = (onSegment - point).sqrMagnitude;
				if (sqr < bestSqr)
				{
					bestSqr = sqr;
					best = onSegment;
					segment = i;
					along = walked + length * t;
				}
				walked += length;
			}
			return best;
		}

		static void Set(object target, string field, object value)
		{
			FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null && f.FieldType.IsInstanceOfType(value)) f.SetValue(target, value);
		}
	}
}
