using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lives on the persistent "GameManager" object. Holds the level load, the player's vehicle and
/// the panels shown over the UI, and runs the interstitial timer while the player is in game.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;
	public static GameManager self;

	public static bool levelWasSelected = false;
	// 0-based; selectVehicle takes it plus one.
	public static int cachedVehicleID = 0;

	public GameObject[] vehiclePrefabs;
	public GameObject BackScreen_Prefab;
	public GameObject uiRoot;
	public float interstitialInterval = 120f;

	public bool playerInGame = false;
	public AsyncOperation levelLoad;

	private List<GameObject> shownPrefabs = new List<GameObject>();
	private float interstitialTimer = 0f;

	void Awake()
	{
		Instance = this;
		self = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnLevelWasLoaded(int level)
	{
		selectVehicle(cachedVehicleID + 1);
		playerInGame = true;
		carChanged();
		if (!IAB_Manager.boughtOneThing()) AdHandler.showInterstitial(true);
	}

	void Update()
	{
		if (!playerInGame || IAB_Manager.boughtOneThing()) return;
		interstitialTimer += Time.deltaTime;
		if (interstitialTimer >= interstitialInterval)
		{
			interstitialTimer = 0f;
			AdHandler.showInterstitialIfReady();
		}
	}

	public void resetInterstitialTimer()
	{
		interstitialTimer = 0f;
	}

	/// <summary>
	/// Size class of the screen from its shorter side in pixels: 0 small (under 480),
	/// 1 normal (under 800), 2 large (under 1200), 3 xlarge.
	/// </summary>
	public static int getScreenSize()
	{
		int side = Mathf.Min(Screen.width, Screen.height);
		if (side < 480) return 0;
		if (side < 800) return 1;
		if (side < 1200) return 2;
		return 3;
	}

	/// <summary>
	/// Shows a copy of the prefab over the UI; removeLastPrefab takes the newest copy away.
	/// </summary>
	public void displayPrefab(GameObject inPrefab)
	{
		GameObject copy = NGUITools.AddChild(uiRoot, inPrefab);
		shownPrefabs.Add(copy);
		Debug.Log("[Screen] " + inPrefab.name + " opened");
	}

	public void removeLastPrefab()
	{
		if (shownPrefabs.Count == 0) return;
		GameObject last = shownPrefabs[shownPrefabs.Count - 1];
		shownPrefabs.RemoveAt(shownPrefabs.Count - 1);
		if (last != null)
		{
			Debug.Log("[Screen] " + last.name + " closed");
			Destroy(last);
		}
	}

	/// <summary>
	/// Puts vehicle prefab id-1 in the level as the player car, where the last car stood
	/// (position and heading), else at "PlayerSpawn", else at the origin. The old car is destroyed.
	/// </summary>
	public void selectVehicle(int id)
	{
		Vector3 pos = Vector3.zero;
		float yaw = 0f;
		Motorcycle_Controller oldCar = Motorcycle_Controller.playerCar;
		if (oldCar != null)
		{
			pos = oldCar.transform.position;
			yaw = oldCar.transform.eulerAngles.y;
		}
		else
		{
			GameObject spawn = GameObject.Find("PlayerSpawn");
			if (spawn != null)
			{
				pos = spawn.transform.position;
				yaw = spawn.transform.eulerAngles.y;
			}
		}
		if (oldCar != null)
		{
			Destroy(oldCar.gameObject);
		}
		Instantiate(vehiclePrefabs[id - 1], pos, Quaternion.Euler(0f, yaw, 0f));
		Debug.Log("[GameManager] vehicle " + (id - 1) + " (" + vehiclePrefabs[id - 1].name + ") selected");
	}

	/// <summary>
	/// Hands the current car to the camera that follows it and to the minimap.
	/// </summary>
	public void carChanged()
	{
		Motorcycle_Controller car = Motorcycle_Controller.playerCar;
		if (car == null) return;
		if (CamSmoothFollow.self != null)
		{
			CamSmoothFollow.self.target = car.transform;
		}
		if (MinimapManager.Instance != null)
		{
			MinimapManager.Instance.SetPlayerTransform(car.transform);
		}
	}
}
