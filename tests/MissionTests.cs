using UnityEngine;
using Xunit;

namespace Tests
{
	public class MissionTests
	{
		// Drives to the passenger, starts the mission and lets the car settle on the road.
		static string Begin()
		{
			return Game.InGame("goto 0 20", "enter personpoint1", "tick 5", "click MissionStarter", "tick 40");
		}

		[Fact]
		public void AFlippedRunOnTimeSavesTwoStarsAndACleanRunMakesItFour()
		{
			Begin();
			string s = Game.Run("flip", "tick 5", "send Reset OnPress true", "tick 40", "enter endpoint", "tick 120");
			Assert.Contains("Wrecked it!", s);
			Assert.Equal((int)MissionHandler.CompletionTypes.TwoStar, PlayerPrefs.GetInt("mission_Airport"));
			Game.Run("send MissionStarter evalRetry", "tick 40", "enter endpoint", "tick 120");
			Assert.Equal((int)MissionHandler.CompletionTypes.FourStar, PlayerPrefs.GetInt("mission_Airport"));
		}
	}
}
