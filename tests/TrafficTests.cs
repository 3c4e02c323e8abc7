/*
 * Checks the traffic system through scripted ticks and player moves. It covers cars spawning near
 * the player and despawning far away, and each car's NavAgent destination following its group's
 * waypoints. It also covers the spawn cap, the per-group spawn delay, unsticking, trigger-driven
 * obstacle flags, grid culling with quality switching, and parked vehicles returning to their
 * start. Helpers find spawned cars by clone name and pick one still driving. They also build
 * trigger obstacles by sending OnTriggerEnter directly, and fetch the parked car from the zombie
 * object grids.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TrafficTests
	{
		/// <summary>
		/// Counts only objects named TrafficCar(Clone), so any other AIHandler in the scene is left
		/// out.
		/// </summary>
		static List<AIHandler> ActiveTraffic()
		{
			List<AIHandler> list = new List<AIHandler>();
			foreach (Object o in Object.FindObjectsOfType(typeof(AIHandler)))
				if (((AIHandler)o).name == "TrafficCar(Clone)") list.Add((AIHandler)o);
			return list;
		}

		// A car on its way along its path (a car past its group's last waypoint has no destination).
		static AIHandler Driving()
		{
			foreach (AIHandler ai in ActiveTraffic())
				if (ai.NavAgent.destination != Vector3.zero && ai.currentWaypoint < 4) return ai;
			return null;
		}

		[Fact]
		public void CarsSpawnNearDriveToTheirGroupsNextWaypointAndDespawnFar()
		{
			Game.InGame("tick 150");
			List<AIHandler> cars = ActiveTraffic();
			Assert.NotEmpty(cars);
			// The manager's own counter must agree with the cars actually found in the scene.
			Assert.Equal(cars.Count, TrafficManager.Instance.CurActiveTraffic);
			foreach (AIHandler ai in cars)
				Assert.Equal(TrafficManager.Instance.posForWaypoint(ai.currentGroup, ai.currentWaypoint), ai.NavAgent.destination);
			Assert.Contains(cars, ai => ai.currentGroup == 1);
			AIHandler first = Driving();
			Assert.Equal(1f, first.CarControlScript.motorInput);
			// Measured along the path taken when the destination was set, from where the car stood then.
			float left = Vector3.Distance(first.transform.position, first.NavAgent.destination);
			Assert.InRange(first.NavGPS.DistToNextCorner, left - 20f, left + 20f);
			Vector3 before = first.transform.position;
			Game.Run("tick 50");
			Assert.True(Vector3.Distance(before, first.transform.position) > 1f);
			Assert.NotEqual(0f, first.GetComponentInChildren<WheelCollider>().motorTorque);

			// Wedged: a car that stands still for six seconds goes back to where it started.
			first.rigidbody.isKinematic = true;
			Vector3 wedged = first.transform.position;
			// Six seconds is 300 ticks at the 50 ticks per second implied by the 150-frame,
			// three-second gap checked below. The extra 10 give slack.
			Assert.Contains("unsticking car TrafficCar(Clone)", Game.Run("tick 310"));
			Assert.NotEqual(wedged, first.transform.position);

			// Moving the player far away despawns every car within five ticks.
			Game.Run("goto 900 -900", "tick 5");
			Assert.Empty(ActiveTraffic());
			Assert.Equal(0, TrafficManager.Instance.CurActiveTraffic);
			// Spawning everything at once ignores the player's distance.
			TrafficManager.Instance.forceSpawnAll = true;
			// A single tick with forceSpawnAll brings cars back while the player is still far off.
			Game.Run("tick 1");
			Assert.NotEmpty(ActiveTraffic());
		}

		[Fact]
		public void ACarSpawnedAtAMiddleWaypointHeadsOnToTheNextFacingAlongItsRoad()
		{
			// Cars that drove from the start are despawned, so the car placed at 0_3 (the only spawn point in range) is
			// likely one of them, with its old destination.
			Game.InGame("goto 900 -900", "tick 5", "goto 250 -150");
			// Polls one tick at a time, for up to 1000 ticks. A car missing from the previous
			// tick's list is taken as the newly spawned one.
			List<AIHandler> before = ActiveTraffic();
			AIHandler car = null;
			for (int frame = 0; frame < 1000 && car == null; frame++)
			{
				Game.Run("tick 1");
				List<AIHandler> now = ActiveTraffic();
				car = now.Find(ai => !before.Contains(ai));
				before = now;
			}
			Game.Run("tick 1");
			// Precision 0 rounds to whole units, so the car must be within half a unit of the
			// spawn point.
			Assert.Equal(0f, Vector3.Distance(new Vector3(250f, 0f, 100f), car.transform.position), 0);
			Assert.Equal(TrafficManager.Instance.posForWaypoint(0, 4), car.NavAgent.destination);
			// With one decimal of precision the car's forward must match +z, the direction of its
			// road.
			Assert.Equal(0f, Vector3.Distance(Vector3.forward, car.transform.forward), 1);
		}

		[Fact]
		public void NeverMoreThanTheCapAndAGroupWaitsThreeSecondsAfterASpawn()
		{
			Game.InGame();
			TrafficManager tm = TrafficManager.Instance;
			int most = 0;
			// Starting at -1000 lets each group's first spawn pass the 150-frame gap. The array
			// has two slots, indexed by currentGroup 0 and 1.
			int[] lastSpawn = new int[] { -1000, -1000 };
			List<AIHandler> before = ActiveTraffic();
			for (int frame = 0; frame < 1500; frame++)
			{
				Game.Run("tick 1");
				List<AIHandler> now = ActiveTraffic();
				Assert.Equal(now.Count, tm.CurActiveTraffic);
				most = Mathf.Max(most, now.Count);
				foreach (AIHandler ai in now)
					if (!before.Contains(ai))
					{
						Assert.True(frame - lastSpawn[ai.currentGroup] >= 150, "group " + ai.currentGroup + " spawned again after " + (frame - lastSpawn[ai.currentGroup]) + " frames");
						lastSpawn[ai.currentGroup] = frame;
					}
				before = now;
			}
			// Over 1500 ticks the live count must reach the cap exactly and never exceed it.
			Assert.Equal(tm.MaxActiveTraffic, most);
		}

		[Fact]
		public void AReEnabledCarKeepsItsWaypoint()
		{
			Game.InGame("tick 150");
			AIHandler ai = Driving();
			int waypoint = ai.currentWaypoint;
			// The no-increment flag recomputes the path on the same waypoint and is cleared after
			// one tick. The plain flag advances the waypoint by one.
			ai.forceUpdatePathWithoutIncrement = true;
			Game.Run("tick 1");
			Assert.Equal(waypoint, ai.currentWaypoint);
			Assert.False(ai.forceUpdatePathWithoutIncrement);
			ai.forceUpdatePath = true;
			Game.Run("tick 1");
			Assert.Equal(waypoint + 1, ai.currentWaypoint);
		}

		/// <summary>
		/// Places a box at a point in the car's local frame, turned by yaw relative to the car's
		/// heading. It hands the collider to the car's OnTriggerEnter without any physics contact.
		/// </summary>
		static Collider Obstacle(AIHandler ai, Vector3 local, float yaw, string tag = "AIVehicle")
		{
			GameObject o = new GameObject("Obstacle");
			o.tag = tag;
			o.transform.position = ai.transform.TransformPoint(local);
			o.transform.rotation = Quaternion.Euler(0f, ai.transform.eulerAngles.y + yaw, 0f);
			Collider c = o.AddComponent<BoxCollider>();
			ai.gameObject.SendMessage("OnTriggerEnter", c);
			return c;
		}

		[Fact]
		public void TriggersSetTheObstacleFlagsAndTheHeadOnTurn()
		{
			Game.InGame("tick 150");
			AIHandler ai = Driving();
			Collider front = Obstacle(ai, new Vector3(0f, 0f, 5f), 180f);
			// Called directly so the stored triggers are evaluated before any tick runs.
			ai.ProcessTriggers();
			Assert.True(ai.obstacleInFront);
			// The obstacle faces opposite the car, so the head-on angle is 180 degrees either way.
			Assert.Equal(180f, Mathf.Abs(ai.headOnAngleSet), 1);
			Game.Run("tick 1");
			Assert.True(ai.thinksHeadOn);
			Assert.Equal(0.44f, ai.CarControlScript.steerInput, 2);

			ai.gameObject.SendMessage("OnTriggerExit", front);
			// The front box has left. A box at (-3, 0, 2) counts as left. A CarTriggers box at (3,
			// 0, -4) counts as behind-right. The Untagged box is ignored. That leaves two
			// colliders and no plain behind flag.
			Obstacle(ai, new Vector3(-3f, 0f, 2f), 0f);
			Obstacle(ai, new Vector3(3f, 0f, -4f), 0f, "CarTriggers");
			Obstacle(ai, new Vector3(0f, 0f, -4f), 0f, "Untagged");
			ai.ProcessTriggers();
			Assert.True(ai.obastacleLeft);
			Assert.False(ai.obstacleRight);
			Assert.True(ai.obstacleBehindRight);
			Assert.False(ai.obstacleBehind);
			Assert.Equal(2, ai.colls.Count);
		}

		/// <summary>
		/// Walks every grid list of zombie objects, skipping null entries, and returns null if
		/// ParkedCarA is absent.
		/// </summary>
		static CVehicle Parked()
		{
			foreach (List<CObject> grid in CObjectManager.zombieObjects)
				foreach (CObject o in grid)
					if (o != null && o.name == "ParkedCarA") return (CVehicle)o;
			return null;
		}

		[Fact]
		public void CullingShowsTheGridsAroundTheCarAndSwitchesAVehiclesQuality()
		{
			Game.InGame("tick 5");
			CVehicle parked = Parked();
			// Kinematic so physics cannot move the car while its position is being checked.
			parked.rigidbody.isKinematic = true;
			GameObject prop = GameObject.Find("Prop0");
			Assert.True(prop.renderer.enabled);
			Assert.True(parked.gameObject.activeSelf);
			Assert.True(parked.transform.Find("LowQuality").gameObject.activeSelf);
			Assert.False(parked.transform.Find("HighQuality").gameObject.activeSelf);

			// Near the car its high-quality model and GPS handler switch on.
			Game.Run("goto 60 20", "tick 5");
			Assert.True(parked.transform.Find("HighQuality").gameObject.activeSelf);
			Assert.True(parked.GetComponent<AIGPSHandler>().enabled);

			// Far away, after 200 ticks, the prop stops rendering and the parked car is
			// deactivated.
			Game.Run("goto -900 -900", "tick 200");
			Assert.False(prop.renderer.enabled);
			Assert.False(parked.gameObject.activeSelf);
		}

		[Fact]
		public void AVehicleGoesBackToItsStartAfterFallingOrLeavingTheRoadOrAMissionStart()
		{
			Game.InGame("tick 5");
			CVehicle parked = Parked();
			parked.rigidbody.isKinematic = true;
			Vector3 start = new Vector3(60f, 0f, 60f);

			// Dropping the car 50 units below ground and moving the player away sends it back to
			// its start within two ticks.
			parked.transform.position = new Vector3(60f, -50f, 60f);
			Game.Run("goto 190 190", "tick 2");
			Assert.Equal(start, parked.transform.position);

			Game.Run("goto 60 0", "tick 5");
			// With the ground set to grass, a car nudged 5 units aside stays put at first. It
			// returns to its start within 100 ticks once the player is near again.
			Host.Ground = new GameObject("Grass").AddComponent<BoxCollider>();
			parked.transform.position = start + Vector3.right * 5f;
			Game.Run("tick 2", "goto 190 190", "tick 2");
			Assert.Equal(start + Vector3.right * 5f, parked.transform.position);
			Game.Run("goto 60 0", "tick 100");
			Assert.Equal(start, parked.transform.position);

			parked.transform.position = start + Vector3.right * 5f;
			// Starting a mission also puts the moved car back.
			Game.Run("tick 250", "goto 0 22", "tick 30", "enter personpoint1", "tick 5", "click StartPrompt");
			Assert.Equal(start, parked.transform.position);
		}
	}
}
