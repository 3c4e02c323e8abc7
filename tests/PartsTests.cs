/*
 * Checks the vehicle parts one component at a time, mostly by reading the Unity state the game has
 * set up after a few ticks. Wheel friction and torque are read from the front wheel's
 * WheelCollider after the ground's tag or material changes; skidmarks are added to a fresh
 * Skidmarks object and checked through its mesh after a tick.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Records the fog while its camera renders, after Foggy has set it.</summary>
	public class FogProbe : MonoBehaviour
	{
		/// <summary>
		/// This is set from RenderSettings.fog in the camera's OnPreRender, so it holds the fog as
		/// it stood while that camera rendered, not as it stands between frames.
		/// </summary>
		public bool fogWhileRendering;
		void OnPreRender() { fogWhileRendering = RenderSettings.fog; }
	}

	public class PartsTests
	{
		/// <summary>
		/// The first front wheel of the player car's CarControl.
		/// </summary>
		static CarWheel FrontWheel() { return Motorcycle_Controller.playerCar.GetComponent<CarControl>().frontWheels[0]; }

		[Fact]
		public void CarWheelsBuildTheirFrictionAndTorqueFromTheInputsAndTheGround()
		{
			Game.InGame("press Forward", "tick 5");
			CarWheel w = FrontWheel();
			WheelCollider wc = w.getWheelCollider();
			Assert.Equal("Road", w.cachedTag);
			// Full throttle after 5 ticks puts 2000 torque on the front wheel and no brake.
			Assert.Equal(2000f, wc.motorTorque, 1);
			Assert.Equal(0f, wc.brakeTorque);
			// The extremum of 1000 and the asymptote of 500 are CarFrictionCurve's default grip
			// and drift, and the asymptote slip is twice the extremum slip because the default
			// gripRange is 1.
			Assert.Equal(1000f, wc.forwardFriction.extremumValue, 1);
			Assert.Equal(500f, wc.forwardFriction.asymptoteValue, 1);
			// Straight on, the sideways extremum is the curve's slope at no slip (2418), capped at staticFrictionMax.
			Assert.Equal(1500f, wc.sidewaysFriction.extremumValue, 1);
			Assert.Equal(2f * wc.forwardFriction.extremumSlip, wc.forwardFriction.asymptoteSlip, 3);
			Assert.InRange(w.getForwardSlipRatio(), 0.01f, 1f);
			Assert.Equal(1f, w.getDriftFactor(), 2);

			// After the ground is retagged as MUD, a tick later the cached tag follows it and the
			// stiffness drops to 0.7 forward and 0.2 sideways.
			Host.Ground.gameObject.tag = "MUD";
			Host.Ground.name = "Mud";
			Game.Run("tick 1");
			Assert.Equal("MUD", w.cachedTag);
			Assert.Equal(0.7f, wc.forwardFriction.stiffness, 2);
			Assert.Equal(0.2f, wc.sidewaysFriction.stiffness, 2);

			Host.Ground.gameObject.tag = "Untagged";
			// Untagged ground with zero dynamic friction gives a forward stiffness of 0.5; in
			// service mode the extremum slip is 1, and the gripRange of 0.5 puts the asymptote at
			// slip 1.5.
			Host.Ground.sharedMaterial = new PhysicMaterial();
			Host.Ground.sharedMaterial.dynamicFriction = 0f;
			w.serviceMode = true;
			w.ForwardWheelFriction.gripRange = 0.5f;
			Game.Run("tick 1");
			Assert.Equal(0.5f, wc.forwardFriction.stiffness, 2);
			Assert.Equal(1f, wc.forwardFriction.extremumSlip, 3);
			// Slip 1.63 is past the asymptote slip 1.5: the forward curve's slope there replaces the asymptote value.
			Assert.Equal(-59.4f, wc.forwardFriction.asymptoteValue, 1);
		}

		[Fact]
		public void ThePlayersGroundedWheelsPushTheCarDown()
		{
			Game.InGame("press Forward", "tick 20");
			Rigidbody body = Motorcycle_Controller.playerCar.body;
			body.transform.position += Vector3.up * 0.04f;
			Game.Run("tick 1");
			// Gravity alone gives -0.2 m/s in a step; the wheels' downforce pulls harder.
			Assert.True(body.velocity.y < -0.5f);
		}

		static Skidmarks Marks(int max)
		{
			GameObject go = new GameObject("Skidmarks");
			// Unity runs Awake on an inactive object only when it is activated, so Skidmarks
			// starts up at SetActive(true), after maxMarks has been set.
			go.SetActive(false);
			go.AddComponent<MeshFilter>();
			Skidmarks s = go.AddComponent<Skidmarks>();
			s.maxMarks = max;
			go.SetActive(true);
			return s;
		}

		[Fact]
		public void SkidmarksBuildQuadsFromMarksWithTheirPredecessor()
		{
			Game.Start();
			Skidmarks s = Marks(256);
			int a = s.AddSkidMark(Vector3.zero, Vector3.up, 1f, 0.4f, -1);
			int b = s.AddSkidMark(Vector3.forward, Vector3.up, 2f, 0.4f, a);
			// A mark with intensity -0.5 is refused with -1, and the next mark still gets index 2,
			// so a refused mark takes no slot.
			Assert.Equal(-1, s.AddSkidMark(Vector3.forward * 2, Vector3.up, -0.5f, 0.4f, b));
			Assert.Equal(2, s.AddSkidMark(Vector3.forward * 2, Vector3.up, 1f, 0.4f, b));
			Game.Run("tick 1");
			Mesh mesh = s.GetComponent<MeshFilter>().mesh;
			// Mark a has no predecessor and makes no quad, while b and c make one each: 2 × 4
			// vertices and 2 × 6 triangle indices.
			Assert.Equal(8, mesh.vertices.Length);
			Assert.Equal(12, mesh.triangles.Length);
			// The vertices sit half of the 0.4 width to each side of the mark and 0.02 above it;
			// vertex 2 is b's end at z 1, and b's intensity of 2 shows as alpha 1.
			Assert.Equal(new Vector3(-0.2f, 0.02f, 0f), mesh.vertices[0]);
			Assert.Equal(new Vector3(-0.2f, 0.02f, 1f), mesh.vertices[2]);
			Assert.Equal(1f, mesh.colors[2].a);
		}

		[Fact]
		public void TheRingKeepsTheNewestMarksAndFadesTheOldest()
		{
			Game.Start();
			Skidmarks s = Marks(8);
			int last = -1;
			// Twelve marks go through a ring of 8, yet the returned indices keep counting up to
			// 11.
			for (int i = 0; i < 12; i++) last = s.AddSkidMark(Vector3.forward * i, Vector3.up, 1f, 0.4f, last);
			Assert.Equal(11, last);
			Game.Run("tick 1");
			Mesh mesh = s.GetComponent<MeshFilter>().mesh;
			// Marks 6..11 keep their predecessor 5..10 in the ring; the ring's start, 4, fades from 0 to 1 at 8.
			Assert.Equal(24, mesh.vertices.Length);
			float[] alphas = new float[6];
			for (int q = 0; q < 6; q++) alphas[q] = mesh.colors[q * 4 + 2].a;
			System.Array.Sort(alphas);
			Assert.Equal(new float[] { 0.25f, 0.5f, 0.75f, 1f, 1f, 1f }, alphas);
		}

		[Fact]
		public void ABillboardHitHidesItEightSecondsPlaysItsClipAndPuffs()
		{
			Game.InGame("goto 30 -35");
			GameObject board = GameObject.Find("Billboard");
			string s = Game.Run("enter Billboard", "tick 1");
			Assert.Contains("[Sound] billboard_smash", s);
			Assert.False(board.renderer.enabled);
			Assert.Contains(Object.FindObjectsOfType(typeof(Puff)), p => Vector3.Distance(((Puff)p).transform.position, new Vector3(30f, 0f, -35f)) < 2f);
			// The second hit comes while the board is hidden; 300 ticks later it is still hidden,
			// and it is back 110 ticks after that.
			Game.Run("tick 250", "enter Billboard", "tick 300");
			Assert.False(board.renderer.enabled);
			Game.Run("tick 110");
			Assert.True(board.renderer.enabled);
			Vector3 toCamera = CamEffects.currentCamera.transform.position - board.transform.position;
			float facing = Vector3.Angle(board.transform.forward, toCamera);
			// The board faces along the line to the camera within 1 degree, either front or back.
			Assert.True(facing < 1f || facing > 179f);
		}

		[Fact]
		public void MissionVoicesPlayAtTheirVolumeAndNotWithoutAManager()
		{
			Game.InGame();
			MissionManager.playClip(MissionManager.MissionSounds.woo);
			AudioSource voice = MissionManager.self.mySource;
			Assert.Equal("woo", voice.clip.name);
			// The voice plays at volume 0.44; once the manager's object is destroyed, playClip
			// logs nothing.
			Assert.Equal(0.44f, voice.volume);
			Object.DestroyImmediate(MissionManager.self.gameObject);
			MissionManager.playClip(MissionManager.MissionSounds.hey);
			Assert.DoesNotContain("[Sound] hey", Game.Run());
		}

		[Fact]
		public void TheLoadingBarFogMirrorKeptObjectAndGizmo()
		{
			Game.Start("click StuntMap", "tick 2");
			// Two ticks into loading, the bar already shows some progress.
			Assert.True(GameObject.Find("LoadingBar").GetComponent<UISlider>().value > 0f);
			Game.Run("tick 60");

			FogProbe probe = CamEffects.currentCamera.gameObject.AddComponent<FogProbe>();
			Game.Run("tick 1");
			// Fog is on while the camera renders and off otherwise.
			Assert.True(probe.fogWhileRendering);
			Assert.False(RenderSettings.fog);

			Transform mirror = GameObject.Find("Mirror").transform, target = GameObject.Find("MirrorTarget").transform;
			// The mirror faces away from its target.
			Assert.True(Vector3.Angle(mirror.forward, mirror.position - target.position) < 1f);

			GameObject.Find("StreetLamp").SetActive(false);
			Game.Run("tick 1");
			// The lamp switched off here is active again one tick later.
			Assert.NotNull(GameObject.Find("StreetLamp"));

			GameObject gizmo = GameObject.Find("GizmoMarker");
			gizmo.GetComponent<GizmoObject>().GSize = 2f;
			gizmo.SendMessage("OnDrawGizmos");
			// Setting GSize to 2 and sending OnDrawGizmos leaves a gizmo matrix whose m11 is 2.
			Assert.Equal(2f, Gizmos.matrix.m11);
		}
	}
}
