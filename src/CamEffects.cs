using UnityEngine;

/// <summary>
/// Sits on the main camera. currentCamera is the camera in use; CameraSwitch changes it.
/// </summary>
public class CamEffects : MonoBehaviour {

	public static Camera currentCamera;

	void Awake () {
		currentCamera = GetComponent<Camera>();
	}
}
