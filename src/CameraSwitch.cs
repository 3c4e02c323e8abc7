using UnityEngine;

/// <summary>
/// Cycles through the cameras: the chosen one's object is enabled, the others' are disabled, and it
/// becomes CamEffects.currentCamera.
/// </summary>
public class CameraSwitch : MonoBehaviour {

	public static CameraSwitch Instance;

	public Camera[] cameras;

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Moves to the next camera, or to the previous one when forward is false.
	/// </summary>
	public void doCameraSwitch (bool forward) {
		int current = -1;
		for (int i = 0; i < cameras.Length; i++) {
			if (cameras[i] == CamEffects.currentCamera) {
				current = i;
			}
		}
		if (current < 0) {
			current = forward ? cameras.Length - 1 : 0;
		}
		int next = (current + (forward ? 1 : cameras.Length - 1)) % cameras.Length;

		for (int i = 0; i < cameras.Length; i++) {
			if (i != next) {
				cameras[i].gameObject.SetActive(false);
			}
		}
		cameras[next].gameObject.SetActive(true);
		CamEffects.currentCamera = cameras[next];
		Debug.Log("[Camera] switched to " + cameras[next].name);
	}
}
