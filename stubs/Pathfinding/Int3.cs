// Stand-in for the A* Pathfinding Project's Pathfinding.Int3: a whole-number point, here a node's cell (x, z) and grid number (y).
namespace Pathfinding
{
	public struct Int3
	{
		public int x, y, z;
		public Int3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
	}
}
