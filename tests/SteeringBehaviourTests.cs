/*
 * Puts UnitySteer vehicles and the game's click-to-walk pathfinding into an empty scene and checks
 * where they end up after frames or seconds of play. The steering tests give a vehicle one
 * behaviour and read Vehicle.Position. The flocking test builds vehicles with a collider and
 * RadarPing so they can see each other. The pathfinding tests share ClickBehindTheWall, which
 * builds a camera, ground and a wall, then fakes a mouse click on the ground behind the wall for
 * selector_v2.
 */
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
		// The menace sits 5 units along +x, so evasion must push the runner toward -x, past -0.5;
		// z stays 0 because the whole setup lies on the x axis.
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
		// Three nodes with radius 0.5: along x to (6,0,0), then along z to (6,0,6); after 4
		// seconds the walker must be past x 3 on the first leg, and 10 seconds later within 1 unit
		// of the last node.
		Vector3Pathway path = new Vector3Pathway(new List<Vector3> { Vector3.zero, new Vector3(6f, 0f, 0f), new Vector3(6f, 0f, 6f) }, 0.5f);
		walker.gameObject.AddComponent<SteerForPathTrivial>().Path = path;
		Seconds(4);
		Assert.True(walker.Position.x > 3f);
		Seconds(10);
		Assert.True(Vector3.Distance(walker.Position, new Vector3(6f, 0f, 6f)) <= 1f);
	}
	[Fact]
	public void PredictivePathFollowingStaysOnItsPathAndTheSimplifiedOneGoesAlongIt()
	{
		Vector3Pathway path = new Vector3Pathway(new List<Vector3> { Vector3.zero, new Vector3(10f, 0f, 0f) }, 0.5f);
		Vehicle predictive = new GameObject("predictive").AddComponent<Vehicle>();
		// Starting 3 units off the line, the predictive follower must be back within 1 unit of z 0
		// after 3 seconds; the simplified one starts 2 off and must also have moved past x 1.
		predictive.transform.position = new Vector3(2f, 0f, 3f);
		predictive.gameObject.AddComponent<SteerForPathPredictiveTrivial>().Path = path;
		Vehicle simplified = new GameObject("simplified").AddComponent<Vehicle>();
		simplified.transform.position = new Vector3(0f, 0f, 2f);
		simplified.gameObject.AddComponent<SteerForPathSimplified>().Path = path;
		Seconds(3);
		Assert.True(Mathf.Abs(predictive.Position.z) <= 1f);
		Assert.True(simplified.Position.x > 1f);
		Assert.True(Mathf.Abs(simplified.Position.z) <= 1f);
	}

	[Fact]
	public void NeighboursOnTheRadarDrawTheVehicleToThemAndTurnItToTheirHeading()
	{
		Vehicle joiner = Flocker("joiner", Vector3.zero);
		joiner.gameObject.AddComponent<SteerForCohesion>();
		// near, 4 units along x, draws the joiner toward +x; far at z 30 is 30 units from the
		// joiner and 60 from the follower, and the z checks below show it pulls neither.
		Flocker("near", new Vector3(4f, 0f, 0f));
		Vehicle follower = Flocker("follower", new Vector3(0f, 0f, -30f));
		follower.gameObject.AddComponent<SteerForAlignment>();
		// lead, 4 units ahead of the follower, faces +x; alignment turns the follower to that
		// heading, so it moves along +x while its z stays at -30.
		Flocker("lead", new Vector3(0f, 0f, -26f)).transform.rotation = Quaternion.LookRotation(Vector3.right);
		Flocker("far", new Vector3(0f, 0f, 30f));
		Seconds(2);
		Assert.True(joiner.Position.x > 0.5f);
		Assert.Equal(0f, joiner.Position.z, 2);
		Assert.True(follower.Position.x > 0.5f);
		Assert.Equal(-30f, follower.Position.z, 2);
	}

	[Fact]
	public void AClickedGroundPointIsReachedAroundAWallByThePathfinderAndItsWalker()
	{
		GameObject walker;
		AI ai;
		AI_pathfinding finder = ClickBehindTheWall(out walker, out ai);
		Assert.True(finder.pathsx.Length > 0);
		// ai.points starts empty and must hold more than two points after the click.
		Assert.True(ai.points.Length > 2);
		// Only x and z are compared, since the walker stands at y 0.5; within 0.5 of (0,0,5)
		// counts as reached.
		Assert.True(Vector3.Distance(new Vector3(walker.transform.position.x, 0f, walker.transform.position.z), new Vector3(0f, 0f, 5f)) < 0.5f);
	}

	[Fact]
	public void AWallWhoseCornersAreAllHiddenStillEndsTheSearchWithAPathAroundIt()
	{
		// A second wall with a gap in front of the first hides all four of its corners.
		Wall(new Vector3(6f, 1f, -2f), new Vector3(10f, 2f, 0.4f));
		// Each wall spans 10 units of x centred at plus or minus 6, so at z -2 they cover -11 to
		// -1 and 1 to 11, leaving a 2-unit gap straight ahead of the walker at x 0.
		Wall(new Vector3(-6f, 1f, -2f), new Vector3(10f, 2f, 0.4f));
		GameObject walker;
		AI ai;
		AI_pathfinding finder = ClickBehindTheWall(out walker, out ai);
		Assert.NotNull(finder.pathsx);
		// Each branch goes on to the hidden corner it was started for and reaches the point.
		Assert.All(finder.pathsx, p => Assert.True(p.complete));
		Assert.True(ai.points.Length > 2);
	}

	static void Wall(Vector3 position, Vector3 size)
	{
		GameObject wall = new GameObject("wall");
		// Layer 8 is the one the walker's masks (1 << 8) test, so walls are what AI and
		// AI_pathfinding look for.
		wall.layer = 8;
		wall.AddComponent<BoxCollider>().size = size;
		wall.transform.position = position;
	}

	/// <summary>A walker at z -5, a wall at 0 between it and the ground point at z 5 that is clicked, and 15 seconds.</summary>
	static AI_pathfinding ClickBehindTheWall(out GameObject walker, out AI ai)
	{
		Camera camera = new GameObject("camera").AddComponent<Camera>();
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 30f, 0f);
		// Thirty units up, looking straight down with +z as screen up, so the ground point (0,0,5)
		// is in view for WorldToScreenPoint.
		camera.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
		GameObject ground = new GameObject("ground");
		// Layer 19 is what selector.mask_create (1 << 19) picks; the 1-unit-high box centred at y
		// -0.5 puts the ground's top face at y 0.
		ground.layer = 19;
		BoxCollider floor = ground.AddComponent<BoxCollider>();
		floor.size = new Vector3(100f, 1f, 100f);
		floor.center = new Vector3(0f, -0.5f, 0f);
		// Spans x -3 to 3 and z -0.5 to 0.5, right between the walker at z -5 and the goal at z 5.
		Wall(new Vector3(0f, 1f, 0f), new Vector3(6f, 2f, 1f));

		walker = new GameObject("walker");
		walker.transform.position = new Vector3(0f, 0.5f, -5f);
		walker.AddComponent<CharacterController>();
		ai = walker.AddComponent<AI>();
		ai.mask = 1 << 8;
		ai.points = new Vector3[0];
		AI_pathfinding finder = walker.AddComponent<AI_pathfinding>();
		finder.mask = 1 << 8;
		finder.margin = 1f;
		selector_v2 selector = camera.gameObject.AddComponent<selector_v2>();
		selector.mask_create = 1 << 19;
		selector.targetObject = walker;
		// Two frames let the added components start before the click.
		Frames(2);

		Vector3 screen = camera.WorldToScreenPoint(new Vector3(0f, 0f, 5f));
		// The click is made by setting the mouse position and a MouseDown event and calling OnGUI
		// by hand; the event goes back to Layout so later frames do not see the click again.
		Input.mousePosition = screen;
		Event.current.type = EventType.MouseDown;
		selector.SendMessage("OnGUI");
		Event.current.type = EventType.Layout;
		Seconds(15);
		return finder;
	}

	/// <summary>A vehicle with a collider and a radar of 10 units.</summary>
	static Vehicle Flocker(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>();
		go.AddComponent<RadarPing>();
		return go.AddComponent<Vehicle>();
	}
}
