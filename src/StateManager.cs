using UnityEngine;

/// <summary>
/// Which parts of the game may run now, and which of the back screen and the mission results
/// panel is open.
/// </summary>
public static class StateManager
{
	static bool backScreenOpen;
	static bool evalOpen;

	// The player is in game and has a car.
	public static bool shouldThingsTick
	{
		get { return GameManager.Instance != null && GameManager.Instance.playerInGame && Motorcycle_Controller.playerCar != null; }
	}

	public static bool backscreenAvailable
	{
		get { return shouldThingsTick && !evalOpen; }
	}

	public static bool evalAvailable
	{
		get { return !backScreenOpen; }
	}

	public static bool carSelectAvailable
	{
		get { return shouldThingsTick && !backScreenOpen && !evalOpen; }
	}

	public static void backScreenOpened()
	{
		backScreenOpen = true;
	}

	public static void backScreenClosed()
	{
		backScreenOpen = false;
	}

	public static void evalOpened()
	{
		evalOpen = true;
	}

	public static void evalClosed()
	{
		evalOpen = false;
	}
}
