/*
 * Plays the minefield through trigger entries named in Game commands, and reads MineField.self's
 * spawn list, the mines' flags and the logged HUD text. The start and end triggers bracket a game:
 * the start spawns numMines hidden mines, each hit is counted, and the end reports the score,
 * keeps the fewest hits in the prefs and empties the spawn list.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MinefieldTests
	{
		static List<Mine> Mines() { return MineField.self.spawnList; }

		[Fact]
		public void AGameFromTheStartTriggerOverAMineToTheGoal()
		{
			string s = Game.InGame("goto -200 0", "enter MinefieldStart", "tick 2");
			Assert.Contains("Avoid hidden mines", s);
			Assert.Equal(MineField.self.numMines, Mines().Count);
			Assert.All(Mines(), m => Assert.False(m.renderer.enabled));
			Mine first = Mines()[0];
			// The invariant culture keeps the decimal point a dot in the goto command, whatever
			// the machine's locale.
			s = Game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "goto {0} {1}", first.transform.position.x, first.transform.position.z), "enter mine_source(Clone)");
			Assert.Contains("Hit a mine!  Total: [-][FFFFFF]1", s);
			Assert.True(first.asploded && first.renderer.enabled);
			// The hit throws the car at 20 m/s, horizontally away from the field's position: the
			// velocity's dot product with the mine's flat offset from the field is positive.
			Assert.Equal(20f, Motorcycle_Controller.playerCar.body.velocity.magnitude, 0);
			Vector3 away = first.transform.position - MineField.self.transform.position;
			Assert.True(Vector3.Dot(Motorcycle_Controller.playerCar.body.velocity, new Vector3(away.x, 0f, away.z)) > 0f);
			// Health reads 75 straight after the hit, but the bar shows it as 0.75 only after a
			// tick.
			Assert.Equal(75f, CarMain.Instance.getHealth());
			Game.Run("tick 1");
			Assert.Equal(0.75f, GameObject.Find("Healthbar").GetComponent<UIProgressBar>().value);
			Assert.Contains(Object.FindObjectsOfType(typeof(Puff)), p => ((Puff)p).name == "puff_source(Clone)");
			s = Game.Run("goto -200 240", "enter MinefieldEnd", "tick 2");
			Assert.Contains("Score: [-][66FF66]1[-]", s);
			Assert.Contains("New Record!", s);
			// Finishing empties the spawn list and deactivates the mines.
			Assert.Empty(Mines());
			Assert.False(first.gameObject.activeSelf);
		}

		[Fact]
		public void MinesAreSpacedInsideTheBoundsAndAStartDuringAGameChangesNothing()
		{
			Game.InGame("enter MinefieldStart", "tick 1");
			MineField f = MineField.self;
			List<Mine> mines = new List<Mine>(Mines());
			foreach (Mine a in mines)
			{
				Assert.InRange(a.transform.position.x, f.getLeft, f.getRight);
				Assert.InRange(a.transform.position.z, f.getBack, f.getFront);
				// Each mine must lie inside the left/right and back/front bounds, and every pair
				// of distinct mines must be at least minDistance apart.
				foreach (Mine b in mines)
					if (a != b) Assert.True(Vector3.Distance(a.transform.position, b.transform.position) >= f.minDistance);
			}
			// A second start during a game leaves the same mines in the same order.
			Game.Run("enter MinefieldStart", "tick 1");
			Assert.Equal(mines, Mines());
		}

		[Fact]
		public void AMineFiresOnceUntilPooledAgain()
		{
			Game.InGame("enter MinefieldStart", "tick 1");
			Mine mine = Mines()[0];
			// Entering the same mine twice counts as one hit.
			string s = Game.Run("enter mine_source(Clone)", "enter mine_source(Clone)", "tick 1");
			Assert.Single(Regex.Matches(s, "Hit a mine!"));
			// Ending and starting again brings the same mine back with asploded cleared, and the
			// next hit is counted as the first.
			Game.Run("enter MinefieldEnd", "enter MinefieldStart", "tick 1");
			Assert.Contains(mine, Mines());
			Assert.False(mine.asploded);
			Assert.Contains("Total: [-][FFFFFF]1", Game.Run("enter mine_source(Clone)"));
		}

		[Fact]
		public void TheFewestHitsAreKeptAsTheBest()
		{
			Game.InGame("enter MinefieldStart", "enter mine_source(Clone)", "tick 1");
			// The second mine is hit by sending the trigger message straight to it with the player
			// car's collider, so this game counts two hits.
			Mines()[1].gameObject.SendMessage("OnTriggerEnter", Motorcycle_Controller.playerCar.collider, SendMessageOptions.DontRequireReceiver);
			Game.Run("enter MinefieldEnd");
			Assert.Equal(2, PlayerPrefs.GetInt("best_mine_score"));
			// Two hits and then none: zero is a new record; a later game with one hit only
			// finishes, and the best stays 0.
			string s = Game.Run("enter MinefieldStart", "enter MinefieldEnd");
			Assert.Contains("New Record!", s);
			Assert.Equal(0, PlayerPrefs.GetInt("best_mine_score"));
			s = Game.Run("enter MinefieldStart", "enter mine_source(Clone)", "enter MinefieldEnd");
			Assert.Contains("Finished!", s);
			Assert.Contains("Best: [-][66FF66]0", s);
		}

		[Fact]
		public void TheWrongSideIsWarnedOfOnce()
		{
			// Entering the end trigger without a game warns once; entering it again does not
			// repeat the warning.
			string s = Game.InGame("enter MinefieldEnd", "enter MinefieldEnd", "tick 1");
			Assert.Single(Regex.Matches(s, "Please start a new game at the other side!"));
		}

		[Fact]
		public void TheClosestMineIsTheNearestUnexplodedOneElseTheSource()
		{
			Game.InGame("enter MinefieldStart", "tick 1");
			MineField f = MineField.self;
			Mine target = Mines()[3];
			Vector3 near = target.transform.position + Vector3.right;
			// The nearest mine to a point one unit off mine 3 is mine 3 until it has exploded;
			// once the list is cleared, the source object is returned.
			Assert.Same(target, f.getClosestMine(near));
			target.asploded = true;
			Assert.NotSame(target, f.getClosestMine(near));
			f.clearSpawnList();
			Assert.Same(f.source_object, f.getClosestMine(near));
		}
	}
}
