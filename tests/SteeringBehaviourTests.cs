using System.Collections.Generic;
using UnityEngine;
using UnitySteer;
using Xunit;

/// <summary>The game's steering behaviours move their vehicle as their force says, frame by frame.</summary>
public class SteeringBehaviourTests : EngineTestBase
{
	[Fact]
	public void EvasionMovesTheVehicleAwayFromItsMenace()
	{
		Vehicle runner = new GameObject("runner").AddComponent<Vehicle>();
		Vehicle menace = new GameObject("menace").AddComponent<Vehicle>();
		menace.transform.position = new Vector3(5f, 0f, 0f);
		runner.gameObject.AddComponent<SteerForEvasion>().Menace = menace;
		Frames(30);
		Assert.True(runner.Position.x < -0.5f);
		Assert.Equal(0f, runner.Position.z, 2);
	}

	[Fact]
	public void PathFollowingVisitsEachNodeOfItsPathInTurn()
	{
		Vehicle walker = new GameObject("walker").AddComponent<Vehicle>();
		Vector3Pathway path = new Vector3Pathway(new List<Vector3> { Vector3.zero, new Vector3(6f, 0f, 0f), new Vector3(6f, 0f, 6f) }, 0.5f);
		walker.gameObject.AddComponent<SteerForPathTrivial>().Path = path;
		Seconds(4);
		Assert.True(walker.Position.x > 3f);
		Seconds(10);
		Assert.True(Vector3.Distance(walker.Position, new Vector3(6f, 0f, 6f)) <= 1f);
	}
}
