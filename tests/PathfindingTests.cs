using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A Seeker's path walked by AIFollow, driven the way AvatarController and AnimalController drive them.</summary>
public class PathfindingTests : EngineTestBase
{
	class Walker : MonoBehaviour
	{
		public AIFollow AStarMoveState;
		public Seeker AStarSeeker;
		public bool moveFlag;

		public void DoMove(Vector3 targetPos)
		{
			StopCoroutine("JustMove_");
			StartCoroutine("JustMove_", targetPos);
		}

		IEnumerator JustMove_(Vector3 targetPos)
		{
			moveFlag = true;
			AStarMoveState.SetTargetPoint(targetPos);
			AStarSeeker.StartPath(gameObject.transform.position + new Vector3(0f, 0.1f, 0f), targetPos);
			while (AStarMoveState.IsMoving) yield return null;
			moveFlag = false;
		}
	}

	[Fact]
	public void AvatarWalksAroundABlockedWallToItsTarget()
	{
		AstarPath astar = new GameObject("A*").AddComponent<AstarPath>();
		astar.grids[0].width = 10;
		astar.grids[0].depth = 10;
		astar.grids[0].nodeSize = 1f;
		astar.grids[0].physicsMask = 1 << 10;
		GameObject wall = new GameObject("wall");
		wall.layer = 10;
		wall.transform.position = new Vector3(0f, 0.5f, 0f);
		wall.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1f, 4f);
		astar.Scan();

		GameObject avatar = new GameObject("avatar");
		avatar.transform.position = new Vector3(-3f, 0f, 0f);
		Walker walker = avatar.AddComponent<Walker>();
		walker.AStarMoveState = avatar.AddComponent<AIFollow>();
		walker.AStarSeeker = avatar.AddComponent<Seeker>();
		walker.AStarMoveState.speed = 2f;
		Frames(1);

		Vector3 target = new Vector3(3f, 0f, 0.5f);
		walker.DoMove(target);
		Assert.True(walker.moveFlag && walker.AStarMoveState.IsMoving);
		List<Vector3> trail = new List<Vector3>();
		for (int i = 0; i < 300 && walker.moveFlag; i++)
		{
			Frames(1);
			trail.Add(walker.AStarMoveState.Apostion);
		}

		Assert.False(walker.moveFlag);
		Assert.True(Vector3.Distance(avatar.transform.position, target) < 1e-4f, avatar.transform.position.ToString());
		Assert.DoesNotContain(trail, p => Mathf.Abs(p.x) < 1f && Mathf.Abs(p.z) < 2f);
		Assert.Contains(trail, p => Mathf.Abs(p.z) >= 2f);
	}
}
