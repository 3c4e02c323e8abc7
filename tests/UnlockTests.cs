/*
 * Checks vehicle unlocks and the saved progress behind them. Each test starts the game with a
 * temporary prefs file, drives or collects coins by script, and reads both the log and the file.
 * It covers distance counted only while grounded and unlock messages shown once, on crossing a
 * threshold. It also covers per-car rules (free, distance, coins, missions, purchase), periodic
 * saves, coins staying collected across starts, and the flash lines hiding the HUD labels.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class UnlockTests
	{
		/// <summary>
		/// Writes the given lines to a new temp file and returns its path. Passing the same path to
		/// a later StartWith carries saved state into that run.
		/// </summary>
		static string Prefs(string lines)
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, lines);
			return file;
		}

		static string Distance() { return GameObject.Find("DistanceLabel").GetComponent<UILabel>().text; }

		[Fact]
		public void DrivingPastFiveKilometresUnlocksCarOneAndTheDistanceStays()
		{
			string prefs = Prefs(string.Empty);
			// After key U the label reads 4.80 km, 0.2 km short of car 1's 5000 m threshold.
			// Holding Forward for 400 ticks then crosses it.
			string s = Game.StartWith(prefs, "click StuntMap", "tick 60", "key U", "tick 20");
			Assert.Contains("[DistanceLabel] [FFFFFF]4.80 km[-]", s);
			s = Game.Run("press Forward", "tick 400");
			Assert.Contains("Vehicle unlocked!", s);
			Assert.Contains("[66CCFF]Tap[-][FFFFFF] to play![-]", s);
			Assert.Contains("(CarButton1 shown)", s);
			Assert.Contains("Unlocked Car 1", s);
			Assert.Contains("Distance / Total: 5km", s);
			// Parsed with the invariant culture because the file writes the decimal point as '.'.
			float saved = float.Parse(Regex.Match(File.ReadAllText(prefs), @"distance_driven=([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
			Assert.True(saved >= 5000f);
			Game.StartWith(prefs, "click StuntMap", "tick 60");
			// The restarted label floors the saved metres before formatting. For example, 5012.7
			// becomes 5012 and is shown as 5.012 through newFormatDistance.
			Assert.StartsWith("[FFFFFF]" + TT.newFormatDistance(Mathf.FloorToInt(saved) / 1000f), Distance());
			// Car 1 is already unlocked, so driving on shows no unlock message.
			Assert.DoesNotContain("Vehicle unlocked!", Game.Run("press Forward", "tick 300"));
		}

		[Fact]
		public void OnlyGroundedDrivingWithoutJumpsCounts()
		{
			Game.InGame("goto 0 10", "tick 20");
			float start = Instructor.distanceDriven;
			Game.Run("goto 0 53", "tick 20");
			// Moving from z 10 to z 53 counts its 43 units.
			Assert.Equal(start + 43f, Instructor.distanceDriven, 1);
			Game.Run("goto 0 200", "tick 20");
			// The jump from 53 to 200 adds nothing.
			Assert.Equal(start + 43f, Instructor.distanceDriven, 1);
			Motorcycle_Controller.playerCar.body.isKinematic = true;
			// Held 5 units up and moved in 5-unit steps, the car is never grounded, so none of
			// this counts.
			for (int z = 205; z <= 240; z += 5)
			{
				Motorcycle_Controller.playerCar.transform.position = new Vector3(0f, 5f, z);
				Game.Run("tick 20");
				Assert.False(Motorcycle_Controller.playerCar.isGrounded);
			}
			Assert.Equal(start + 43f, Instructor.distanceDriven, 1);
		}

		[Fact]
		public void DrivingDuringAMissionAddsOnlyTheWayDriven()
		{
			Game.InGame("tick 250", "goto 0 22", "tick 30", "enter personpoint1", "tick 5", "click StartPrompt", "tick 40");
			float start = Instructor.distanceDriven;
			Vector3 from = Motorcycle_Controller.playerCar.transform.position;
			Game.Run("press Forward", "tick 200");
			float moved = (Motorcycle_Controller.playerCar.transform.position - from).magnitude;
			// The added distance is at most the straight-line displacement and at least 6 units
			// less.
			Assert.InRange(Instructor.distanceDriven - start, moved - 6f, moved);
		}

		[Fact]
		public void MessagesAfterAnUnlockStillShowAndFourMissionsUnlockCarFive()
		{
			// Four missions stored at 5 make every mission complete, which unlocks car 5.
			string s = Game.StartWith(Prefs("mission_Airport=5\nmission_Harbour=5\nmission_Station=5\nmission_Stadium=5"), "click StuntMap", "tick 60", "key U", "tick 20", "press Forward", "tick 400", "release Forward", "trycar 2", "tick 200");
			Assert.Contains("Vehicle unlocked!", s);
			Assert.Contains("(CarButton1 hidden)", s);
			s = Game.Run("trycar 2", "enter MinefieldStart", "tick 200");
			// Messages from locked cars and trigger zones still show after the unlock popup has
			// run.
			Assert.Contains("LOCKED!", s);
			Assert.Contains("Avoid hidden mines", s);
			Assert.Contains("vehicle 5 (Car5) selected", Game.Run("trycar 5"));
		}

		[Fact]
		public void AnUnlockShowsOnlyOnCrossingItsThreshold()
		{
			// At 6000 m car 1 is already past its threshold, so no message appears. Nine type-0
			// coins plus two more cross car 2's threshold of 10 exactly once.
			string s = Game.StartWith(Prefs("distance_driven=6000\ncoins_collected_0=9"), "click StuntMap", "tick 60", "press Forward", "tick 100");
			Assert.DoesNotContain("Vehicle unlocked!", s);
			s = Game.Run("enter Coin0_0", "tick 20", "enter Coin0_1", "tick 400");
			Assert.Single(Regex.Matches(s, "Unlocked Car 2"));
			Assert.Single(Regex.Matches(s, "Vehicle unlocked!"));
			Assert.Contains("(CarButton2 shown)", s);
			Assert.Contains("(CarButton2 hidden)", s);
		}

		[Fact]
		public void EachCarHasItsThresholdAndCoinType()
		{
			Game.StartWith(Prefs("coins_collected_1=5\ncoins_collected_3=7"), "click StuntMap", "tick 60");
			Assert.True(Instructor.carUnlocked(3));
			Assert.False(Instructor.carUnlocked(6));
			Assert.False(Instructor.carUnlocked(2));
			Assert.Equal(4, CollectyCoin.numMissions);
			Assert.Equal(0, CollectyCoin.numCompleteMissions);
			string s = Game.Run("trycar 6", "trycar 5");
			Assert.Contains("[66FF66]7[-]/[66FF66]3[-]", s);
			Assert.Contains("missions to unlock! ([66CCFF]0[-]/[66CCFF]4[-]", s);

			// Each kind of rule: free, distance, coins, missions, and a purchase, which unlocks whatever the progress.
			Assert.True(Instructor.isCarUnlocked(0, 0, 0f));
			// 5000 m unlocks car 1 and 4999 m does not, so the bound is inclusive.
			Assert.True(Instructor.isCarUnlocked(1, 0, 5000f) && !Instructor.isCarUnlocked(1, 0, 4999f));
			Assert.True(Instructor.isCarUnlocked(2, 10, 0f) && !Instructor.isCarUnlocked(2, 9, 0f));
			Assert.True(Instructor.isCarUnlocked(5, 0, 0f, 4) && !Instructor.isCarUnlocked(5, 0, 0f, 3));
			// Buying bought_car_9 unlocks car index 8 even with zero progress.
			Game.Buy("bought_car_9");
			Assert.True(Instructor.isCarUnlocked(8, 0, 0f));
		}

		[Fact]
		public void EveryFifthCoinAndEveryFiveKilometresBeyondTheBestAreSaved()
		{
			string prefs = Prefs("coins_collected_0=4\ndistance_driven=9990\nhighest_distance5=2");
			// The fifth coin writes highest_nos5=1 to the file. Driving from 9990 m does not log
			// 10 km, and highest_distance5 stays 2.
			string s = Game.StartWith(prefs, "click StuntMap", "tick 60", "enter Coin0_0", "press Forward", "tick 200");
			Assert.Contains("Collectables / Total: 5", s);
			Assert.Contains("highest_nos5=1", File.ReadAllText(prefs));
			Assert.DoesNotContain("Distance / Total: 10km", s);
			Assert.Contains("highest_distance5=2", File.ReadAllText(prefs));
		}

		[Fact]
		public void ACoinIsCollectedOnceAndStaysCollected()
		{
			string prefs = Prefs(string.Empty);
			// Entering the same coin twice collects it once, and the label then shows 1 of 3.
			string s = Game.StartWith(prefs, "click StuntMap", "tick 60", "enter Coin0_2", "enter Coin0_2", "tick 20");
			Assert.Single(Regex.Matches(s, "collected Coin0_2"));
			Assert.Equal("1[66CCFF]/[-]3", GameObject.Find("NOSLabel").GetComponent<UILabel>().text);
			// Restarting with the same file keeps the coin counted and hidden, and entering it
			// again logs nothing.
			s = Game.StartWith(prefs, "click StuntMap", "tick 60", "enter Coin0_2", "tick 20");
			Assert.DoesNotContain("collected", s);
			Assert.Equal(1, CollectyCoin.getNumCollectedCoins(0));
			Assert.False(GameObject.Find("Coin0_2").renderer.enabled);
		}

		[Fact]
		public void TheLinesHideTheLabelsForAboutThreeSeconds()
		{
			Game.InGame("tick 20");
			// Flashing a message removes both HUD labels while the lines are shown.
			Instructor.flash("hello");
			Assert.Null(GameObject.Find("DistanceLabel"));
			Assert.Null(GameObject.Find("NOSLabel"));
			// The lines last past 150 ticks and are gone by 180. At 50 ticks per second that is
			// between 3 and 3.6 seconds.
			Game.Run("tick 150");
			Assert.NotNull(GameObject.Find("Line1"));
			Game.Run("tick 30");
			Assert.Null(GameObject.Find("Line1"));
			Assert.NotNull(GameObject.Find("DistanceLabel"));
			Assert.NotNull(GameObject.Find("NOSLabel"));
		}
	}
}
