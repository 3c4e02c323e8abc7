/*
 * Toggles a back screen with the Escape key while StateManager allows it, logging each toggle to
 * analytics. Opening shows the BackScreen prefab, slows time to 0.01, hides the banner and
 * notifies StateManager. Closing undoes each step and resets the IAS backscreen banners.
 */
using UnityEngine;

public class Backscreen_Manager : MonoBehaviour{

	public static Backscreen_Manager Instance;
	bool _windowState;
	
	
	public bool windowState{
		get{return _windowState;}
		set{ _windowState = value; }
	}
	
	
	/// <summary>
	/// Keeps the first instance as Instance, and later instances do not replace it.
	/// </summary>
	void Awake(){
		if( Instance == null )
        {
            Instance = this;
        }
	}

	void Update () {
		if (!StateManager.backscreenAvailable) return;
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(!windowState){
			GoogleAnalytics.Instance.LogEvent( "Backscreen", "Opened backscreen" );
				openWindow();
			}
            else {
			GoogleAnalytics.Instance.LogEvent( "Backscreen", "Return to game (Hardware btn)" );
				closeWindow();
			}
        }
	}
	
	public void openWindow(){
		GameManager.Instance.displayPrefab( GameManager.Instance.BackScreen_Prefab );
		windowState = true;
		Time.timeScale = 0.01f;
		AdHandler.hideAdvert();
		StateManager.backScreenOpened();
	}
	
	public void closeWindow(){
		GameManager.Instance.removeLastPrefab();
		windowState = false;
		Time.timeScale = 1;
		AdHandler.showAdvert();
		IAS_Manager.Instance.ResetBackscreenBanners();
		StateManager.backScreenClosed();
	}
}
