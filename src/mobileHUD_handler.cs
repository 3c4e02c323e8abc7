/*
 * Binds one HUD widget to the active car or bike controller according to its button type. Start
 * removes widgets the current vehicle does not support. Update shows or hides steering widgets by
 * control mode and refreshes the speed, health and debug labels. OnPress forwards press and
 * release to both controllers under fixed key names. Either controller may be absent, so each
 * controller call checks its instance first.
 */
using UnityEngine;

public class mobileHUD_handler : MonoBehaviour
{
	public hudButtons		curButton;
	public enum hudButtons
	{
		forward,
		backward,
		left,
		right,
		handbrake,
		handbrake_tilt,
		reset,
		camera,
		speedometer,
		exit,
		healthbar,
		debugBar,
		debugLarge,
	}

	private UILabel			myUILabel;

	/// <summary>
	/// Static, so every instance's Start clears it. It is set when the reset button is pressed.
	/// </summary>
	public static bool		pendingRestore = false;

	void Start ()
	{
		pendingRestore = false;

		switch(curButton)
		{
			// Reset and exit are removed only when both controllers exist, car reset is on and
			// bike reset is off.
			case hudButtons.reset:
			if(CarMain.Instance != null && CarMain.Instance.enableCarReset && BikeControl.Instance != null && !BikeControl.Instance.enableCarReset)
			{
				DestroyImmediate(gameObject);
			}
			break;

			case hudButtons.exit:
			if(CarMain.Instance != null && CarMain.Instance.enableCarReset && BikeControl.Instance != null && !BikeControl.Instance.enableCarReset)
			{
				DestroyImmediate(gameObject);
			}
			break;

			case hudButtons.healthbar:

			// The health bar is removed if either present controller has health disabled.
			if((CarMain.Instance != null && !CarMain.Instance.healthEnabled) || (BikeControl.Instance != null && !BikeControl.Instance.healthEnabled))
			{
				DestroyImmediate(gameObject);
			}

			break;
		}
	}

	void Update ()
	{
		switch(curButton)
		{
			case hudButtons.left:
				// Deactivated objects stop receiving Update, so a hidden button stays hidden until
				// other code reactivates it.
				if(CarMain.accelerometerControls)
				{
					gameObject.SetActive(false);
				}
				break;
				
			case hudButtons.right:
				if(CarMain.accelerometerControls)
				{
					gameObject.SetActive(false);
				}
				break;
				
			case hudButtons.handbrake:
				if(CarMain.accelerometerControls)
				{
					gameObject.SetActive(false);
				}
				break;
				
			case hudButtons.handbrake_tilt:
				if(!CarMain.accelerometerControls)
				{
					gameObject.SetActive(false);
				}
				break;

			case hudButtons.speedometer:

			if(myUILabel == null)
			{
				myUILabel = GetComponent<UILabel>();
			}

			if(CarMain.Instance != null && myUILabel != null)
			{
				// Car speed is multiplied by 3.6, so 10 shows 36 km/h. Bike speed is shown
				// unscaled and overwrites the car value when both exist.
				myUILabel.text = Mathf.Round(CarMain.Instance.getSpeed() * 3.6f).ToString() + " km/h";
			}

			if(BikeControl.Instance != null && myUILabel != null)
			{
				myUILabel.text = Mathf.Round(BikeControl.Instance.getSpeed()).ToString() + " km/h";
			}

			break;

			case hudButtons.debugBar:
				
				if(myUILabel == null)
				{
					myUILabel = GetComponent<UILabel>();
				}
				
				if(myUILabel != null)
				{
					myUILabel.text =
					"ZC "+CObject.activeZombieCount+"\n"+
						" CF  "+CObjectManager.camGridForward+  "\n"+
						" CDF "+CObjectManager.camGridDoubleForward+  "\n"+
						" CAR "+CObjectManager.carGrid+  "\n"+
						" LEF "+CObjectManager.camGridLeft+  "\n"+
						" RGH"+CObjectManager.camGridRight+  "\n"+
					" NUM"+CObjectManager.numActiveGrids;

				}
				break;


			case hudButtons.debugLarge:
				
				if(myUILabel == null)
				{
					myUILabel = GetComponent<UILabel>();
				}
				
				if(myUILabel != null)
				{
					myUILabel.text =
CObjectManager.getDebugString;
					
				}
				break;


			case hudButtons.healthbar:


				if(CarMain.Instance != null)
				{
					// Fills the progress bar with health over max health, so 50 of 200 gives 0.25.
					// This needs a UIProgressBar on this object.
					GetComponent<UIProgressBar>().value = CarMain.Instance.getHealth() / CarMain.Instance.maxHealth;
				}

				break;
		}
	}

	/// <summary>
	/// Called with true on press and false on release. Movement keys follow both, while reset and
	/// camera act on press only.
	/// </summary>
	public void OnPress ( bool state )
	{
		changeState( state );
	}

	private void changeState ( bool state )
	{
		switch(curButton)
		{
			case hudButtons.forward:
				if(CarMain.Instance != null)
				{
					CarMain.Instance.setKey( "forward", state );
				}

				if(BikeControl.Instance != null)
				{
					BikeControl.Instance.setKey( "forward", state );
				}
				break;

			case hudButtons.backward:
				if(CarMain.Instance != null)
				{
					CarMain.Instance.setKey( "backward", state );
				}

				if(BikeControl.Instance != null)
				{
					BikeControl.Instance.setKey("backward", state);
				}
				break;

			case hudButtons.left:
				if(CarMain.Instance != null)
				{
					CarMain.Instance.setKey( "left", state );
				}

				if(BikeControl.Instance != null)
				{
					BikeControl.Instance.setKey("left", state);
				}
				break;

			case hudButtons.right:
				if(CarMain.Instance != null)
				{
					CarMain.Instance.setKey( "right", state );
				}

				if(BikeControl.Instance != null)
				{
					BikeControl.Instance.setKey("right", state);
				}

				break;

			case hudButtons.handbrake:
				if(CarMain.Instance != null)
				{
					CarMain.Instance.setKey( "handbrake", state );
				}

				if(BikeControl.Instance != null)
				{
					BikeControl.Instance.setKey("handbrake", state);
				}

				break;

			case hudButtons.handbrake_tilt:
				// The tilt handbrake sends the same handbrake key as the regular button.
				if(CarMain.Instance != null)
				{
					CarMain.Instance.setKey( "handbrake", state );
				}

				if(BikeControl.Instance != null)
				{
					BikeControl.Instance.setKey("handbrake", state);
				}
				break;

			case hudButtons.reset:
				// The flag is set before the car is reset or the bike reloaded.
				if(state)
				{
					pendingRestore = true;

					if(CarMain.Instance != null)
				{
					CarMain.Instance.resetVehicle( false );
				}

				if(BikeControl.Instance != null)
				{
					BikeControl.Instance.Reload();
					
				}
				}
				break;
			case hudButtons.camera:
				if(state)
				{
					CameraSwitch.Instance.doCameraSwitch( true );
				}
				break;
		}
	}
}
