/*
 * Clicking stores this component's choice in the global accelerometer flag, then refreshes the
 * mobile HUD.
 */
using UnityEngine;

public class SetAccelerometer : MonoBehaviour 
{
	public bool setAccelerometer = false;

	void OnClick ()
	{
		CarMain.accelerometerControls = setAccelerometer;

		if(Screen_Manager.Instance != null)
			Screen_Manager.Instance.Element_MobileHUD();
	}
}
