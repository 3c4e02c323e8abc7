/*
 * Sets the icon's angle once in Start, or on each tick to the player vehicle's heading, and makes
 * the minimap camera rotate only when the icon doesn't.
 */
using UnityEngine;

public class PlayerMinimapIcon : MonoBehaviour 
{
	public bool DoRotate;
	public float AdjusmentFactor = 45;		// Account for upright sprite orientation

	private Transform playerCarTransform;
	private Transform _transform;

	void Start () 
	{
		// Both cannot be true
		MinimapCamera.Instance.DoRotate = !DoRotate;

		_transform = transform;

		if(DoRotate)
		{
			return;
		}

		Vector3 LocalRot = new Vector3(0, 180, FixAngle(AdjusmentFactor));
		_transform.localRotation = Quaternion.Euler(LocalRot);
	}
	
	void Update () 
	{
		if(!DoRotate)
		{
			return;
		}
		
		if( !StateManager.shouldThingsTick )
        {
            return; 
        }
		if(playerCarTransform == null)
		{
			playerCarTransform = Motorcycle_Controller.playerCar.transform;
		}

		// With a heading of 300 plus 45, FixAngle turns 345 into -15.
		Vector3 LocalRot = new Vector3(0, 180, FixAngle(playerCarTransform.eulerAngles.y + AdjusmentFactor));
		_transform.localRotation = Quaternion.Euler(LocalRot);
	}

	private float FixAngle(float Angle)
	{
		// Wraps into [0, 360), so -30 becomes 330; angles of 180 or more then map negative, giving
		// -30.
		Angle -= 360 * Mathf.FloorToInt(Angle / 360.0f);
		
		if (Angle >= 180)
		{
			Angle = -(180 - (Angle - 180));
		}
		
		return Angle;
	}
}
