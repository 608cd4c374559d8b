// Stand-in for UnitySteer's Vehicle: a moving agent that sums its steering behaviours' forces and moves its transform.
using UnityEngine;

namespace UnitySteer
{
	/// <summary>
	/// Each Update sums the forces of the enabled Steering behaviours on this object, clamps the sum to MaxForce, turns it
	/// into velocity (clamped to MaxSpeed) and moves the transform, facing along the velocity. With no force it brakes.
	/// </summary>
	public class Vehicle : MonoBehaviour
	{
		[SerializeField] float maxSpeed_ = 3f;
		[SerializeField] float maxForce_ = 10f;
		[SerializeField] float radius_ = 1f;
		Vector3 velocity_ = Vector3.zero;

		public Vector3 Position { get { return transform.position; } }
		public Vector3 Velocity { get { return velocity_; } }
		public float Speed { get { return velocity_.magnitude; } }
		/// <summary>Size of the vehicle; a seek target within it counts as reached.</summary>
		public float Radius { get { return radius_; } set { radius_ = value; } }
		public Radar Radar { get { return GetComponent<Radar>(); } }

		public Vector3 PredictFuturePosition(float predictionTime) { return Position + velocity_ * predictionTime; }

		/// <summary>
		/// Desired velocity toward the target at MaxSpeed, less the current velocity when considerVelocity is set; zero once
		/// the target is within Radius.
		/// </summary>
		public Vector3 GetSeekVector(Vector3 target, bool considerVelocity = true)
		{
			Vector3 offset = target - Position;
			if (offset.sqrMagnitude <= radius_ * radius_) return Vector3.zero;
			Vector3 desired = offset.normalized * maxSpeed_;
			return considerVelocity ? desired - velocity_ : desired;
		}

		void Update()
		{
			float dt = Time.deltaTime;
			if (dt <= 0f) return;
			Vector3 force = Vector3.zero;
			foreach (Steering steering in GetComponents<Steering>())
				if (steering.enabled) force += steering.Force();
			force = Vector3.ClampMagnitude(force, maxForce_);
			if (force == Vector3.zero) velocity_ = Vector3.MoveTowards(velocity_, Vector3.zero, maxForce_ * dt);
			else velocity_ = Vector3.ClampMagnitude(velocity_ + force * dt, maxSpeed_);
			if (velocity_ == Vector3.zero) return;
			transform.position += velocity_ * dt;
			transform.forward = velocity_.normalized;
		}
	}
}
