/*
 * Plays the intro and the in-game HUD through Game's click, press, release, key, tilt and send
 * commands, then reads the scene back by object name and through the player car, the cameras and
 * the labels. Each test starts from a fresh game, so objects found by name belong to that run's
 * HUD, and a null Find means the rebuilt HUD left that button out.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	public class HudTests
	{
		static GameObject Button(string name) { return GameObject.Find(name); }

		[Fact]
		public void TheIntroOpensEachMapOrTheMoreGamesPanel()
		{
			// The more-games panel opens without loading any level, so the drift map can still be
			// chosen afterwards.
			string s = Game.Start("click MoreGames", "tick 5");
			Assert.Contains("[Screen] more games opened", s);
			Assert.Null(GameManager.Instance.levelLoad);
			s = Game.Run("click DriftMap", "tick 60");
			Assert.Contains("User chose drift map", s);
			Assert.False(Screen_Manager.currentlyStunt);
			Assert.NotNull(Motorcycle_Controller.playerCar);
		}

		[Fact]
		public void HudButtonsDriveTheCarAndTheBike()
		{
			Game.InGame("press Forward", "tick 50");
			float speed = CarMain.Instance.getSpeed();
			Assert.True(speed > 5f);
			// The car's label is its speed times 3.6, rounded, with a km/h suffix: a speed of 10
			// reads "36 km/h".
			Assert.Equal(Mathf.Round(speed * 3.6f) + " km/h", Button("Speedometer").GetComponent<UILabel>().text);
			// Releasing Forward brings the motor input to 0, while Right alone still turns the car
			// by more than 1 degree of yaw.
			Game.Run("release Forward", "press Right", "tick 10");
			Assert.Equal(0f, CarMain.Instance.GetComponent<CarControl>().motorInput);
			Assert.True(Motorcycle_Controller.playerCar.transform.eulerAngles.y > 1f);
			Assert.Contains("CAR 55", Button("DebugBar").GetComponent<UILabel>().text);

			// Releasing Reset without pressing it leaves the flipped car upside down; only the
			// press rights it, with up.y above 0.99 one tick later.
			Game.Run("release Right", "flip", "tick 2", "release Reset", "tick 1");
			Assert.True(Motorcycle_Controller.playerCar.transform.up.y < 0f);
			Game.Run("press Reset", "tick 1");
			Assert.True(Motorcycle_Controller.playerCar.transform.up.y > 0.99f);

			string s = Game.Run("press Camera", "tick 1");
			Assert.Contains("switched to Camera2", s);
			Assert.Equal("Camera2", CamEffects.currentCamera.name);

			// The driven distance is set before car 1 is chosen; that car then runs as a bike,
			// with BikeControl present and CarMain gone.
			Instructor.distanceDriven = 5000f;
			Game.Run("trycar 1", "tick 2", "press Forward", "tick 50");
			Assert.True(BikeControl.Instance != null && CarMain.Instance == null);
			Assert.True(BikeControl.Instance.getSpeed() > 10f);
			// The bike's label rounds getSpeed as it is, with no 3.6 factor, unlike the car's.
			Assert.Equal(Mathf.Round(BikeControl.Instance.getSpeed()) + " km/h", Button("Speedometer").GetComponent<UILabel>().text);
		}

		[Fact]
		public void TheHealthBarGoesWhenHealthIsOff()
		{
			Game.InGame();
			CarMain.Instance.healthEnabled = false;
			// Switching to tilt rebuilds the HUD; with health off, the rebuilt HUD has no health
			// bar but keeps Reset.
			Game.Run("click TiltButton", "tick 1");
			Assert.Null(Button("Healthbar"));
			Assert.NotNull(Button("Reset"));
		}

		[Fact]
		public void TiltRebuildsTheHudAndSteersAndButtonsBringTheSideButtonsBack()
		{
			Game.InGame("click TiltButton", "tick 2");
			Assert.True(CarMain.accelerometerControls);
			Assert.Null(Button("Left"));
			Assert.Null(Button("Right"));
			Assert.Null(Button("Handbrake"));
			Assert.NotNull(Button("Handbrake_tilt"));
			// A tilt of -1 with throttle turns the car's yaw into the 180 to 359 degree range, to
			// the left of where it started.
			Game.Run("tilt -1", "press Forward", "tick 30");
			Assert.InRange(Motorcycle_Controller.playerCar.transform.eulerAngles.y, 180f, 359f);
			Game.Run("click ButtonsButton", "tick 2");
			Assert.False(CarMain.accelerometerControls);
			Assert.NotNull(Button("Left"));
			Assert.Null(Button("Handbrake_tilt"));
		}

		[Fact]
		public void EscapeOpensAndClosesTheBackScreen()
		{
			string s = Game.InGame("tick 5", "key Escape", "tick 2");
			Assert.Contains("Opened backscreen", s);
			Assert.NotNull(Button("BackScreen"));
			// The back screen slows time to 0.01 rather than stopping it, and closing it by Escape
			// or by the closeWindow message puts it back to 1.
			Assert.Equal(0.01f, Time.timeScale);
			Assert.Contains("[AdMob] banner hidden", s);
			s = Game.Run("key Escape", "tick 3");
			Assert.Contains("[IAS] backscreen banners reset", s);
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("[AdMob] banner SmartBanner shown", s);
			Assert.Null(Button("BackScreen"));
			Game.Run("key Escape", "tick 2", "send GameManager closeWindow", "tick 2");
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(Button("BackScreen"));
		}

		[Fact]
		public void EscapeDoesNothingWhileTheResultsAreOpen()
		{
			Game.InGame("tick 250", "goto 0 22", "tick 30", "enter personpoint1", "tick 5", "click StartPrompt", "tick 40", "enter endpoint", "tick 10");
			Assert.True(MissionStarter.self.doingEval);
			// While the results are being evaluated, Escape opens nothing and time stays at 1.
			string s = Game.Run("key Escape", "tick 2");
			Assert.DoesNotContain("Opened backscreen", s);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void TheGarageSelectsAnUnlockedCarAndRefusesALockedOne()
		{
			Game.InGame("goto 30 40", "tick 2");
			// Opening the garage on car 4 stops things ticking until a car is chosen.
			string s = Game.Run("send Instructor setCar 4", "tick 2");
			Assert.Contains("garage opened on car 4", s);
			Assert.Equal(4, CarDisplay.autoLoadCarID);
			Assert.False(StateManager.shouldThingsTick);
			// A locked car is refused with the LOCKED text and an unlock hint.
			s = Game.Run("trycar 4", "tick 2");
			Assert.Contains("Player chose LOCKED car 4", s);
			Assert.Contains("[FF4444]LOCKED![-]", s);
			Assert.Contains("to unlock!", s);
			Motorcycle_Controller old = Motorcycle_Controller.playerCar;
			s = Game.Run("trycar 0", "tick 2");
			Assert.Contains("Player chose car 0", s);
			Assert.Contains("[Screen] garage closed", s);
			// Choosing car 0 makes a new player car at the spot where the garage was opened,
			// restarts ticking and points the follow camera at it.
			Assert.NotSame(old, Motorcycle_Controller.playerCar);
			Assert.Equal(new Vector3(30f, 0f, 40f), Motorcycle_Controller.playerCar.transform.position);
			Assert.True(StateManager.shouldThingsTick);
			Assert.Same(Motorcycle_Controller.playerCar.transform, CamSmoothFollow.self.target);
		}
	}
}
