using UnityEngine;

/// <summary>
/// This class is designed to collect all potential waypoint positions,
/// rotations, and scales, so they can be merged into the traffic manager's
/// waypoint system when Awake is called.
/// GroupID represents the path a group of waypoints can go.
/// </summary>
public class WaypointHandler : MonoBehaviour 
{
	public int GroupID;
	public int PosID;
	private Vector3 _SelfCachedPosition;
	public Vector3 SelfCachedPosition
    {
        set { _SelfCachedPosition = value; }
        get { return _SelfCachedPosition; }
    }
	
	private Quaternion _SelfCachedRotation;
	public Quaternion SelfCachedRotation
    {
        set { _SelfCachedRotation = value; }
        get { return _SelfCachedRotation; }
    }
	private Vector3 _SelfCachedScale;
	public Vector3 SelfCachedScale
    {
        set { _SelfCachedScale = value; }
        get { return _SelfCachedScale; }
    }

	// Hiding code
	public bool DisableOnAwake;

    private void Awake()
    {
		SelfCachedPosition = transform.localPosition;
		SelfCachedRotation = transform.localRotation;
		SelfCachedScale = transform.localScale;

		if( DisableOnAwake )
		{
			SetActive(false);
		}
	}


	public void SetActive( bool Active )
	{
		gameObject.SetActive( Active );
	}
}
