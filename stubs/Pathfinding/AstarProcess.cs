// Stand-in for the A* Pathfinding Project's AstarProcess: the A* search from node to node over the edges of a scanned graph.
using System.Collections.Generic;
using UnityEngine;

public static class AstarProcess
{
	/// <summary>A one-way link to a neighbouring node and what crossing it costs.</summary>
	public class Edge
	{
		internal Node to_;
		internal float cost_;

		internal Edge(Node to, float cost) { to_ = to; cost_ = cost; }
	}

	/// <summary>The cheapest chain of nodes from start to end, both included; null when end cannot be reached.</summary>
	internal static List<Node> Search(Node start, Node end)
	{
		Dictionary<Node, float> cost = new Dictionary<Node, float>();
		Dictionary<Node, Node> cameFrom = new Dictionary<Node, Node>();
		HashSet<Node> closed = new HashSet<Node>();
		PriorityQueue<Node, float> open = new PriorityQueue<Node, float>();
		cost[start] = 0f;
		open.Enqueue(start, Estimate(start, end));
		Node node;
		float priority;
		while (open.TryDequeue(out node, out priority))
		{
			if (node == end) return Trace(cameFrom, end);
			if (!closed.Add(node)) continue;
			foreach (Edge e in node.edges_)
			{
				float g = cost[node] + e.cost_;
				float old;
				if (closed.Contains(e.to_) || (cost.TryGetValue(e.to_, out old) && old <= g)) continue;
				cost[e.to_] = g;
				cameFrom[e.to_] = node;
				open.Enqueue(e.to_, g + Estimate(e.to_, end));
			}
		}
		return null;
	}

	static float Estimate(Node a, Node b) { return Vector3.Distance(a.center_, b.center_); }

	static List<Node> Trace(Dictionary<Node, Node> cameFrom, Node end)
	{
		List<Node> chain = new List<Node> { end };
		Node prev;
		while (cameFrom.TryGetValue(chain[chain.Count - 1], out prev)) chain.Add(prev);
		chain.Reverse();
		return chain;
	}
}
