// Stand-in for UnitySteer's Obstacle: the base of what an ObstacleFactory makes from a GameObject.
namespace UnitySteer
{
	/// <summary>Something vehicles steer around; the game's files only name the type.</summary>
	public abstract class Obstacle
	{
	}
}
