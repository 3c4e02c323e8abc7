using UnityEngine;

/// <summary>
/// Lives on the persistent "GameManager" object beside GameManager. Opens the level and the
/// persistent panels, and builds the HUD in the level's "UIRoot".
/// </summary>
public class Screen_Manager : MonoBehaviour
{
	public static Screen_Manager Instance;
	public static bool currentlyStunt = false;

	public GameObject garagePanel;
	public GameObject moreGamesPanel;
	public GameObject hudPrefab;

	private GameObject hud;

	void Awake()
	{
		Instance = this;
	}

	void OnLevelWasLoaded(int level)
	{
		Element_MobileHUD();
	}

	/// <summary>
	/// The first call starts loading the City level. Later calls come from the garage once a car
	/// is chosen: they close it and return to the game.
	/// </summary>
	public void Screen_MainGame(bool isStunt)
	{
		GameManager.levelWasSelected = true;
		if (GameManager.Instance.levelLoad == null)
		{
			currentlyStunt = isStunt;
			// Set before the level's objects wake, as TrafficManager.Awake reads it.
			GameManager.Instance.playerInGame = true;
			GameManager.Instance.levelLoad = Application.LoadLevelAsync("City");
			Debug.Log("[Screen] loading City (" + (isStunt ? "stunt" : "drift") + " map)");
		}
		else
		{
			if (garagePanel.activeSelf)
			{
				garagePanel.SetActive(false);
				Debug.Log("[Screen] garage closed");
			}
			GameManager.Instance.playerInGame = true;
		}
	}

	/// <summary>
	/// The game waits behind the garage until Screen_MainGame returns to it.
	/// </summary>
	public void Screen_Garage()
	{
		GameManager.Instance.playerInGame = false;
		garagePanel.SetActive(true);
		Debug.Log("[Screen] garage opened on car " + CarDisplay.autoLoadCarID);
	}

	public void Element_MoreGames()
	{
		moreGamesPanel.SetActive(true);
		Debug.Log("[Screen] more games opened");
	}

	/// <summary>
	/// Builds the HUD anew under the level's "UIRoot", so its buttons match the control mode.
	/// Outside the level there is no UIRoot and nothing is built.
	/// </summary>
	public void Element_MobileHUD()
	{
		GameObject root = GameObject.Find("UIRoot");
		if (root == null) return;
		if (hud != null)
		{
			Destroy(hud);
		}
		hud = NGUITools.AddChild(root, hudPrefab);
		Debug.Log("[Screen] HUD built (" + (CarMain.accelerometerControls ? "tilt" : "buttons") + ")");
	}
}
