// Stand-in for the A* Pathfinding Project's AstarPath: grid graphs laid flat over the ground, centred on this object, with cells blocked where colliders on the grid's physics mask stand.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	/// <summary>One grid graph: width x depth square cells nodeSize across.</summary>
	[Serializable]
	public class Grid
	{
		public int width = 55;
		public int depth = 55;
		public float nodeSize = 0.25f;
		public int physicsMask = 1 << 10;
	}

	public Grid[] grids = { new Grid() };
	public bool testStraightLine;

	Node[][,] nodes_;
	Vector3[] corners_;
	float[] sizes_;

	/// <summary>Builds every grid's nodes anew from the colliders standing now.</summary>
	public void Scan()
	{
		nodes_ = new Node[grids.Length][,];
		corners_ = new Vector3[grids.Length];
		sizes_ = new float[grids.Length];
		UnityEngine.Object[] colliders = FindObjectsOfType(typeof(Collider));
		for (int i = 0; i < grids.Length; i++)
		{
			Grid g = grids[i];
			Vector3 corner = transform.position - new Vector3(g.width, 0f, g.depth) * (g.nodeSize * 0.5f);
			Node[,] cells = new Node[g.width, g.depth];
			for (int x = 0; x < g.width; x++)
				for (int z = 0; z < g.depth; z++)
					cells[x, z] = new Node {
						position_ = new Int3(x, i, z),
						center_ = corner + new Vector3((x + 0.5f) * g.nodeSize, 0f, (z + 0.5f) * g.nodeSize),
						size_ = g.nodeSize
					};
			foreach (Collider c in colliders)
			{
				// Cells are blocked by the whole axis-aligned bounds box of each collider here,
				// unlike the A* Pathfinding Project, which tests each node with a physics check
				// shape.
				if (!c.enabled || c.isTrigger || ((1 << c.gameObject.layer) & g.physicsMask) == 0) continue;
				Bounds b = c.bounds;
				int x0 = Math.Max(0, Mathf.FloorToInt((b.min.x - corner.x) / g.nodeSize));
				int x1 = Math.Min(g.width - 1, Mathf.CeilToInt((b.max.x - corner.x) / g.nodeSize) - 1);
				int z0 = Math.Max(0, Mathf.FloorToInt((b.min.z - corner.z) / g.nodeSize));
				int z1 = Math.Min(g.depth - 1, Mathf.CeilToInt((b.max.z - corner.z) / g.nodeSize) - 1);
				for (int x = x0; x <= x1; x++)
					for (int z = z0; z <= z1; z++)
						cells[x, z].walkable_ = false;
			}
			foreach (Node n in cells)
			{
				if (!n.walkable_) continue;
				for (int dx = -1; dx <= 1; dx++)
					for (int dz = -1; dz <= 1; dz++)
					{
						if ((dx == 0 && dz == 0) || !Walkable(cells, n.position_.x + dx, n.position_.z + dz)) continue;
						if (dx != 0 && dz != 0 && !(Walkable(cells, n.position_.x + dx, n.position_.z) && Walkable(cells, n.position_.x, n.position_.z + dz))) continue;
						Node to = cells[n.position_.x + dx, n.position_.z + dz];
						n.edges_.Add(new AstarProcess.Edge(to, Vector3.Distance(n.center_, to.center_)));
					}
			}
			nodes_[i] = cells;
			corners_[i] = corner;
			sizes_[i] = g.nodeSize;
		}
	}

	/// <summary>Points from start to end around blocked cells, on the grid that holds start; null when end cannot be reached.</summary>
	internal Vector3[] FindPath(Vector3 start, Vector3 end)
	{
		if (nodes_ == null) Scan();
		if (nodes_.Length == 0) return new Vector3[] { start, end };
		int grid = 0;
		for (int i = 0; i < nodes_.Length; i++)
			if (Cell(i, start) != null) { grid = i; break; }
		if (testStraightLine && Clear(grid, start, end)) return new Vector3[] { start, end };
		Node from = Nearest(grid, start), to = Nearest(grid, end);
		List<Node> chain = from == null || to == null ? null : AstarProcess.Search(from, to);
		if (chain == null) return null;
		List<Vector3> points = new List<Vector3> { start };
		foreach (Node n in chain) points.Add(n.center_);
		points.Add(end);
		if (points.Count > 2 && Clear(grid, start, points[2])) points.RemoveAt(1);
		if (points.Count > 2 && Clear(grid, points[points.Count - 3], end)) points.RemoveAt(points.Count - 2);
		for (int i = points.Count - 2; i > 0; i--)
		{
			Vector3 a = points[i] - points[i - 1], b = points[i + 1] - points[i];
			a.y = b.y = 0f;
			if (a.sqrMagnitude < 1e-8f || (Mathf.Abs(a.x * b.z - a.z * b.x) < 1e-6f && Vector3.Dot(a, b) > 0f)) points.RemoveAt(i);
		}
		return points.ToArray();
	}

	static bool Walkable(Node[,] cells, int x, int z)
	{
		return x >= 0 && z >= 0 && x < cells.GetLength(0) && z < cells.GetLength(1) && cells[x, z].walkable_;
	}

	Node Cell(int grid, Vector3 p)
	{
		Node[,] cells = nodes_[grid];
		float size = sizes_[grid];
		int x = Mathf.FloorToInt((p.x - corners_[grid].x) / size), z = Mathf.FloorToInt((p.z - corners_[grid].z) / size);
		return x >= 0 && z >= 0 && x < cells.GetLength(0) && z < cells.GetLength(1) ? cells[x, z] : null;
	}

	Node Nearest(int grid, Vector3 p)
	{
		Node cell = Cell(grid, p);
		if (cell != null && cell.walkable_) return cell;
		Node best = null;
		float bestDist = float.MaxValue;
		foreach (Node n in nodes_[grid])
		{
			float d = new Vector2(n.center_.x - p.x, n.center_.z - p.z).sqrMagnitude;
			if (n.walkable_ && d < bestDist) { best = n; bestDist = d; }
		}
		return best;
	}

	bool Clear(int grid, Vector3 start, Vector3 end)
	{
		float length = new Vector2(end.x - start.x, end.z - start.z).magnitude;
		int steps = Mathf.CeilToInt(length / (sizes_[grid] * 0.25f));
		for (int i = 0; i <= steps; i++)
		{
			Node n = Cell(grid, Vector3.Lerp(start, end, steps == 0 ? 0f : (float)i / steps));
			if (n != null && !n.walkable_) return false;
		}
		return true;
	}
}
