// Stand-in for the A* Pathfinding Project's AIFollow: walks its object over the ground along the path its Seeker hands over, speed units a second, and stops at the end.
using UnityEngine;

public class AIFollow : MonoBehaviour
{
	public float speed = 0.7f;

	Vector3[] path_;
	int next_;
	Vector3 target_;
	bool hasTarget_;
	bool waiting_;

	/// <summary>True from SetTargetPoint while a path is awaited or walked.</summary>
	public bool IsMoving { get { return waiting_ || path_ != null; } }
	public Vector3 Apostion { get { return transform.position; } }

	/// <summary>Where the coming path has to end; the object waits for it.</summary>
	public void SetTargetPoint(Vector3 target)
	{
		target_ = target;
		hasTarget_ = true;
		waiting_ = true;
		path_ = null;
	}

	public void CancelMove()
	{
		waiting_ = false;
		hasTarget_ = false;
		path_ = null;
	}

	void OnPathComplete(Vector3[] path)
	{
		waiting_ = false;
		path_ = null;
		if (path == null || path.Length == 0) { hasTarget_ = false; return; }
		Vector3 last = path[path.Length - 1];
		if (hasTarget_ && new Vector2(last.x - target_.x, last.z - target_.z).sqrMagnitude > 1e-8f)
		{
			System.Array.Resize(ref path, path.Length + 1);
			path[path.Length - 1] = target_;
		}
		path_ = path;
		next_ = 0;
	}

	void Update()
	{
		if (path_ == null) return;
		Vector3 pos = transform.position;
		float step = speed * Time.deltaTime;
		while (path_ != null && step > 0f)
		{
			Vector3 to = path_[next_];
			to.y = pos.y;
			float d = Vector3.Distance(pos, to);
			if (d > step)
			{
				transform.rotation = Quaternion.LookRotation(to - pos);
				pos = Vector3.MoveTowards(pos, to, step);
				break;
			}
			pos = to;
			step -= d;
			if (++next_ == path_.Length)
			{
				path_ = null;
				hasTarget_ = false;
			}
		}
		transform.position = pos;
	}
}
