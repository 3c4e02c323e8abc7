/*
 * Keeps a top-down minimap camera over the current game camera. On each ticking frame it moves to
 * that camera's x and z at height 200, copies its yaw when DoRotate is set, and scales its
 * orthographic size with the minimap zoom.
 */
using UnityEngine;

public class MinimapCamera : MonoBehaviour 
{
	public static MinimapCamera Instance;
	public Camera SelfCamera;
	private bool _DoRotate = true;
	public bool DoRotate
	{
		get
		{
			return _DoRotate;
		}
		set
		{
			_DoRotate = value;
		}
	}
	void Awake()
	{
		Instance = this;
	}
	void Update()
	{
		if (MinimapManager.Instance == null)
		{
			return;
		}
		if (!StateManager.shouldThingsTick)
		{
			return;
		}
		Vector3 Pos = CamEffects.currentCamera.transform.position;
		transform.position = new Vector3(Pos.x, 200, Pos.z);
        if (DoRotate)
		{
			transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, CamEffects.currentCamera.transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
		}
		// The orthographic size is half the view height, so zoom 0.5 gives 50, a view 100 units
		// tall.
		SelfCamera.orthographicSize = 100 * MinimapManager.Instance.ZoomLevel;
	}			
}
