/*
 * Plays one scripted session from the intro. It picks the stunt map, drives, and opens the back
 * screen with Escape. It then closes that screen and starts a mission. After each stage it checks
 * the log text returned by Game and the static game state.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void DrivingFromTheIntroShowsSpeedDistanceAndTheBackScreen()
		{
			string s = Game.Start("click StuntMap", "click DriftMap", "tick 100", "show", "press Forward", "tick 150", "release Forward", "show", "key Escape", "tick 2", "show");
			Assert.Contains("User chose stunt map", s);
			Assert.Contains("[GameManager] vehicle 0", s);
			Assert.Matches(@"\[Speedometer\] [1-9]\d+ km/h", s);
			Assert.Matches(@"\[DistanceLabel\] \[FFFFFF\]0\.0[1-9] km", s);
			Assert.Contains("[Screen] BackScreen opened", s);
			Assert.Equal(0.01f, Time.timeScale);
			Assert.True(Screen_Manager.currentlyStunt);

			s += Game.Run("key Escape", "tick 20", "click StartPrompt", "goto 0 22", "tick 30", "enter personpoint1", "tick 5", "click StartPrompt", "tick 40", "enter personpoint1", "tick 20");
			// At least one StartPrompt click finds no active prompt. The mission start itself is
			// checked through the letsgo sound and a non-null currentMission.
			Assert.Contains("No active object named StartPrompt", s);
			Assert.Contains("[Sound] letsgo", s);
			Assert.NotNull(MissionManager.currentMission);
			Assert.DoesNotContain("Exception:", s);
		}
	}
}
