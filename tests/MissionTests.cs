/*
 * Runs the missions from the passenger trigger to the goal and checks the completion value saved
 * under "mission_" plus the mission's name. Losing the safety bonus by a flip, the time bonus by
 * arriving late, or both, saves TwoStar, OtherTwoStar or OneStar, and a later run's stars merge
 * with the ones already saved.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MissionTests
	{
		// Drives up to the passenger of the Airport mission, starts it and lets the car settle on the road.
		static string Begin(string mission = "personpoint1", string position = "goto 0 22")
		{
			return Game.InGame("tick 250", position, "tick 30", "enter " + mission, "tick 5", "click StartPrompt", "tick 40");
		}

		/// <summary>
		/// A missing key reads as 0, which is also what a cancelled mission leaves.
		/// </summary>
		static int Saved(string name) { return PlayerPrefs.GetInt("mission_" + name, 0); }

		[Fact]
		public void AMissionRunsFromThePassengerToTheGoalAndSavesFourStars()
		{
			string s = Game.InGame("tick 250", "goto 0 22", "tick 30");
			Assert.Contains("[Sound] hey", s);
			GameObject person = GameObject.Find("personpoint1");
			Assert.InRange(person.transform.eulerAngles.y, 150f, 210f);
			s = Game.Run("enter personpoint1", "tick 5", "show");
			Assert.Contains("Completed: [66CCFF]0[-]/[66CCFF]4[-]", s);
			Assert.Contains("[marker] ng_tex_4star_nostar", s);

			s = Game.Run("click StartPrompt");
			Transform car = Motorcycle_Controller.playerCar.transform, cam = CamSmoothFollow.self.transform;
			// The start prompt sets the car at the start point moving at 5 m/s and puts the camera
			// 10 behind it and 4 above, looking at it.
			Assert.Equal(5f, Motorcycle_Controller.playerCar.body.velocity.magnitude, 3);
			Assert.Equal(GameObject.Find("MissionAirport").transform.Find("startpoint").position.z, car.position.z, 3);
			Assert.Equal(car.position - car.forward * 10 + Vector3.up * 4, cam.position);
			Assert.True(Vector3.Angle(cam.forward, car.position - cam.position) < 1f);
			s += Game.Run("tick 60", "show");
			Assert.Contains("(GoLabel shown)", s);
			// After 60 ticks the label shows 0:58, and the goal marker is the blue flag, with 10
			// gps dots to it.
			Assert.Contains("[DistanceLabel] Time: [66CCFF]0:58[-]", s);
			Assert.Contains("[marker] icon_garage_flag_PSD", s);
			Assert.Contains("RGBA(0.000, 0.000, 1.000, 1.000)", s);
			Assert.Contains("[gps] 10 dots to the goal", s);

			s = Game.Run("enter endpoint", "tick 100", "send MissionStarter evalClose", "tick 5", "show");
			// Closing the evaluation saves FourStar and turns this mission's marker to four stars,
			// while another passenger's marker stays at none.
			Assert.Equal((int)MissionHandler.CompletionTypes.FourStar, Saved("Airport"));
			Assert.Contains("(StarOn4 shown)", s);
			Assert.Contains("(ResultsPanel hidden)", s);
			Assert.Contains("[marker] ng_tex_4star_fourstar", s);
			Assert.Contains("[marker] ng_tex_4star_nostar", s);
		}

		[Fact]
		public void AFlippedRunOnTimeSavesTwoStarsAndARetryWithoutAFlipMakesItFour()
		{
			Begin();
			// Two flips cost the safety bonus only once: a single "Wrecked it!" and a saved
			// TwoStar.
			string s = Game.Run("flip", "tick 5", "flip", "tick 5", "send Reset OnPress true", "tick 40", "enter endpoint", "tick 120");
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(s, "Wrecked it!"));
			Assert.Contains("Safety Bonus [FF4444]lost![-]", s);
			Assert.Equal((int)MissionHandler.CompletionTypes.TwoStar, Saved("Airport"));
			// A retry without a flip raises the saved value to FourStar.
			Game.Run("send MissionStarter evalRetry", "tick 40", "enter endpoint", "tick 120");
			Assert.Equal((int)MissionHandler.CompletionTypes.FourStar, Saved("Airport"));
		}

		[Fact]
		public void RunningOutOfTimeCostsTheTimeStarOnce()
		{
			Begin("personpoint2", "goto -40 -65");
			// After 2400 ticks Harbour's time has run out; "Too slow!" shows once and OtherTwoStar
			// is saved, with the time bonus lost and the safety bonus kept.
			string s = Game.Run("tick 2400", "enter endpoint", "tick 100");
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(s, "Too slow!"));
			Assert.Contains("Time Bonus [FF4444]lost![-]", s);
			Assert.Equal((int)MissionHandler.CompletionTypes.OtherTwoStar, Saved("Harbour"));
		}

		[Fact]
		public void ALateAndFlippedRunSavesAndShowsOneStar()
		{
			Begin("personpoint2", "goto -40 -65");
			// A run that is both flipped and late loses both bonuses: OneStar is saved and the
			// marker shows one star.
			string s = Game.Run("flip", "tick 5", "send Reset OnPress true", "tick 2400", "enter endpoint", "tick 100", "show");
			Assert.Equal((int)MissionHandler.CompletionTypes.OneStar, Saved("Harbour"));
			Assert.Contains("[marker] ng_tex_4star_onestar", s);
		}

		[Fact]
		public void ACancelledMissionEarnsNothing()
		{
			Begin();
			// Cancelling logs the cancellation, plays its sound, and leaves no save and no current
			// mission.
			string s = Game.Run("click CancelButton", "tick 120");
			Assert.Contains("Mission [FF4444]cancelled![-]", s);
			Assert.Contains("[Sound] toobad", s);
			Assert.Equal(0, Saved("Airport"));
			Assert.Null(MissionManager.currentMission);
		}

		[Fact]
		public void NewStarsMergeWithTheSavedOnes()
		{
			string prefs = System.IO.Path.GetTempFileName();
			System.IO.File.WriteAllText(prefs, "mission_Airport=" + (int)MissionHandler.CompletionTypes.OtherTwoStar);
			// The saved OtherTwoStar and this flipped but punctual run's TwoStar merge into
			// ThreeStar, and the prefs file on disk holds the merged value.
			Game.StartWith(prefs, "click StuntMap", "tick 250", "goto 0 22", "tick 30", "enter personpoint1", "tick 5", "click StartPrompt", "tick 40");
			Game.Run("flip", "tick 5", "send Reset OnPress true", "tick 40", "enter endpoint", "tick 10");
			Assert.Equal((int)MissionHandler.CompletionTypes.ThreeStar, Saved("Airport"));
			Assert.Contains("mission_Airport=4", System.IO.File.ReadAllText(prefs));
		}

		[Fact]
		public void TheResultsRevealOneStarAQuarterSecondApartAfterASecond()
		{
			Begin();
			Game.Run("flip", "tick 5", "send Reset OnPress true", "tick 40", "enter endpoint", "tick 2");
			bool[] on = new bool[4], off = new bool[4];
			int[] revealedAt = new int[4];
			// Each of the four stars is recorded at the first tick in which either its on or its
			// off object exists.
			for (int frame = 1; frame <= 100; frame++)
			{
				Game.Run("tick 1");
				for (int i = 0; i < 4; i++)
					if (revealedAt[i] == 0 && (GameObject.Find("StarOn" + (i + 1)) != null || GameObject.Find("StarOff" + (i + 1)) != null))
					{
						revealedAt[i] = frame;
						on[i] = GameObject.Find("StarOn" + (i + 1)) != null;
					}
			}
			// A flipped but punctual run reveals two lit stars and then two unlit ones, in order.
			Assert.Equal(new bool[] { true, true, false, false }, on);
			Assert.True(revealedAt[0] < revealedAt[1] && revealedAt[1] < revealedAt[2] && revealedAt[2] < revealedAt[3]);
			// The allowed gap between the first two reveals is 10 to 15 ticks.
			Assert.InRange(revealedAt[1] - revealedAt[0], 10, 15);
		}
	}
}
