// Stand-in for UnitySteer's Helpers.Tick: says when a periodic action is due.
using UnityEngine;

namespace UnitySteer.Helpers
{
	/// <summary>Due at the first check and then once every period of game time.</summary>
	public class Tick
	{
		readonly float period_;
		float next_ = float.MinValue;

		public Tick(float period) { period_ = period; }

		public bool ShouldTick()
		{
			if (Time.time < next_) return false;
			next_ = Time.time + period_;
			return true;
		}
	}
}
