// Stand-in for the vehicle physics package's CarControl: passes the driver's inputs on to the car's CarWheels.
using UnityEngine;

public class CarControl : MonoBehaviour
{
	public float		gearInput      = 1f;	// below 0: reverse, the motor pushes backwards
	public float		motorInput;
	public float		steerInput;
	public float		brakeInput;
	public float		handbrakeInput;

	public float		maxSteerAngle  = 30f;

	// Left empty, they are filled in Awake from the CarWheels below this object: the front half by local z.
	public CarWheel[]	frontWheels;
	public CarWheel[]	rearWheels;

	void Awake ()
	{
		if (frontWheels != null && frontWheels.Length > 0 && rearWheels != null && rearWheels.Length > 0)
			return;

		CarWheel[] all = GetComponentsInChildren<CarWheel>();
		float[] z = new float[all.Length];
		for (int i = 0; i < all.Length; i++)
			z[i] = -transform.InverseTransformPoint(all[i].transform.position).z;
		System.Array.Sort(z, all);

		int half = (all.Length + 1) / 2;
		if (frontWheels == null || frontWheels.Length == 0)
		{
			frontWheels = new CarWheel[half];
			System.Array.Copy(all, 0, frontWheels, 0, half);
		}
		if (rearWheels == null || rearWheels.Length == 0)
		{
			rearWheels = new CarWheel[all.Length - half];
			System.Array.Copy(all, half, rearWheels, 0, all.Length - half);
		}
	}

	void FixedUpdate ()
	{
		float motor = gearInput < 0f ? -motorInput : motorInput;

		foreach (CarWheel wheel in frontWheels)
		{
			wheel.motorInput = motor;
			wheel.brakeInput = brakeInput;
			wheel.GetComponent<WheelCollider>().steerAngle = steerInput * maxSteerAngle;
		}
		foreach (CarWheel wheel in rearWheels)
		{
			wheel.motorInput = motor;
			wheel.brakeInput = Mathf.Max(brakeInput, handbrakeInput);
		}
	}

	public bool isOnRoad ()
	{
		foreach (CarWheel wheel in frontWheels)
		{
			if (wheel.cachedGrounded && wheel.cachedTag == "Road")
				return true;
		}
		foreach (CarWheel wheel in rearWheels)
		{
			if (wheel.cachedGrounded && wheel.cachedTag == "Road")
				return true;
		}
		return false;
	}
}
