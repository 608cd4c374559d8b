/*
 * Drives one Vehicle from the origin with SteerForPoint toward (12, 0, 5) and checks first its
 * progress and then its arrival.
 */
using UnityEngine;
using UnitySteer;
using Xunit;

/// <summary>The game's steering behaviours driving a vehicle through the UnitySteer stand-in, frame by frame.</summary>
public class SteeringTests : EngineTestBase
{
	[Fact]
	public void SteerForPointMovesTheVehicleToItsTargetAndReportsArrival()
	{
		GameObject walker = new GameObject("walker");
		Vehicle vehicle = walker.AddComponent<Vehicle>();
		SteerForPoint seek = walker.AddComponent<SteerForPoint>();
		Vector3 target = new Vector3(12f, 0f, 5f);
		seek.TargetPoint = target;
		float startDistance = Vector3.Distance(vehicle.Position, target);

		Frames(30);
		// After 30 frames it must be over 1 unit closer but not yet arrived. After 8 more seconds
		// it must have reported arrival, be within its own radius of the target and stand still to
		// three decimals.
		Assert.False(seek.ReportedArrival);
		Assert.True(Vector3.Distance(vehicle.Position, target) < startDistance - 1f);

		Seconds(8);
		Assert.True(seek.ReportedArrival);
		Assert.True(Vector3.Distance(vehicle.Position, target) <= vehicle.Radius);
		Assert.Equal(0f, vehicle.Speed, 3);
	}
}
