// Stand-in for the Unity engine's physics: colliders keep their shape; a ray hits a collider only where it crosses the collider's world bounds, and a character controller's move stops at the first collider in its path. Nothing else is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		/// <summary>
		/// Always -1 here, even for a defined layer name; Unity returns that layer's index.
		/// </summary>
		public static int NameToLayer(string layerName) { return -1; }
	}

	public enum CollisionDetectionMode { Discrete }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d;
			if (!enabled || !bounds.IntersectRay(ray, out d) || d > distance) return false;
			// The normal is just the reversed ray direction here, not the surface normal that
			// Unity reports.
			hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); }
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public bool freezeRotation { get; set; }
		public void Sleep() { velocity = Vector3.zero; }

		/// <summary>The colliders that this body's collider would touch moved along direction up to distance, nearest first.</summary>
		public RaycastHit[] SweepTestAll(Vector3 direction, float distance)
		{
			Collider own = GetComponent<Collider>();
			if (own == null) return new RaycastHit[0];
			Bounds b = own.bounds;
			Vector3 d = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>())
			{
				if (c == own || !c.enabled || c.transform.IsChildOf(transform)) continue;
				Bounds grown = c.bounds;
				grown.extents += b.extents;
				float at;
				if (grown.IntersectRay(new Ray(b.center, d), out at) && at <= distance)
					hits.Add(new RaycastHit { collider = c, distance = at, point = b.center + d * at, normal = -d });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	public class CharacterController : Collider
	{
		/// <summary>Moves along motion and stops where its bounds first meet another collider's.</summary>
		public void Move(Vector3 motion)
		{
			Bounds b = bounds;
			float distance = motion.magnitude;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>())
			{
				if (c == this || !c.enabled || c.isTrigger || c.transform.IsChildOf(transform)) continue;
				Bounds grown = c.bounds;
				grown.extents += b.extents;
				float at;
				if (grown.IntersectRay(new Ray(b.center, motion), out at) && at < distance) distance = at;
			}
			transform.position += motion.normalized * distance;
		}
		/// <summary>
		/// No gravity and no collision here: y is dropped and the body moves flat; Unity applies
		/// gravity in SimpleMove and stops at colliders.
		/// </summary>
		public void SimpleMove(Vector3 speed) { transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime; }
	}

	public static class Physics
	{
		static IEnumerable<RaycastHit> Hits(Ray ray, float distance, int layerMask)
		{
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>())
			{
				RaycastHit hit;
				if (((1 << c.gameObject.layer) & layerMask) != 0 && c.Raycast(ray, out hit, distance)) yield return hit;
			}
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = -1)
		{
			return Hits(ray, distance, layerMask).OrderBy(h => h.distance).ToArray();
		}

		/// <summary>Colliders on the layers in the mask whose world bounds come within radius of the position.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c =>
			{
				if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) return false;
				Bounds b = c.bounds;
				Vector3 nearest = Vector3.Max(b.min, Vector3.Min(b.max, position));
				return (nearest - position).sqrMagnitude <= radius * radius;
			}).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = -1)
		{
			return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = -1)
		{
			return Raycast(new Ray(start, end - start), (end - start).magnitude, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = -1)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = -1)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}
	}
}
