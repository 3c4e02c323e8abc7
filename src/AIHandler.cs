/*
 * Drives an AI car along numbered waypoints. Whenever it is within 15 units of its target, has no
 * target or is forced, it asks TrafficManager for the next waypoint, hands it to NavAgent and
 * NavGPS, and skips the rest of that frame. On other frames it steers toward the agent's next
 * position, reacts to nearby trigger colliders collected in colls and sorted by ProcessTriggers,
 * and sets brake and speed. It also moves the car back to its start after six seconds of being
 * stuck. The results are then written into CarControl through UpdateCarController.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIHandler : MonoBehaviour 
{
	public enum AITypes { ChasePlayer, FleePlayer, SequencePath, RandomPath, RaceMode }
	public int GroupID
	{
		get { return currentGroup; }
		set { currentGroup = value; }
	}
	public int LastWaypointID
	{
		get;
		set;
	}
	public int AIID
	{
		get;
		set;
	}
	public bool IsVehicleDestroyed
	{
		get;
		set;
	}
	private Vector3 StoredDestination = Vector3.zero;
	public AnimationCurve steeringCurve;
	private float AccelerationMultiplier = 1f;
	/// <summary>
	/// Counts down to -1 and is clamped there; any value above -1 means the car is reversing.
	/// </summary>
	public float _reverseTime = -1f;
	/// <summary>
	/// Grows while not reversing and is held at -1 while reversing; braking is allowed only once it
	/// passes 1.
	/// </summary>
	public float _timeSinceReverse = -1f;
	private float AccelerationVal;
	private float HandbrakeVal;
	private float BrakeVal;
	private float CurSteerVal;
	public int TotalPointsVisited;
	public NavMeshAgent NavAgent;
	public AIGPSHandler NavGPS;
	private bool IsReversing = false;
	public float reverseAngle;
	public AIHandler.AITypes AIBehaviour;
	public float steeringMultiplier = 0.1f;
	/// <summary>
	/// Turns degrees into fractions of a full turn, so 90 degrees becomes 0.25.
	/// </summary>
	private float oneOver360 = 1/360f;
	public CarControl CarControlScript;
	public CarDamage CarDamageScript;
	public GameObject FireParticles;
	public GameObject SmokeParticles;
	public TextMesh PositionLabelMesh;
	private float TotalStuckTime = 0;
	private bool FireActive = false;
	private bool SmokeActive = false;
	private Vector3 InitialPosition;
	private Quaternion InitialRotation;
	
	private Vector3 _startPos;
	private bool gotStartPos;
	public bool forceUpdatePath;
	public bool forceUpdatePathWithoutIncrement;
	private Transform _transform;
	private float TimeSinceLastPoint;
	public float DebugDist;
	public int DebugLap;
	public float DebugWheelRot;
	public bool DebugOnRoad;
	public bool doUpdatePos;
	public bool doUpdateRotation;
	public bool enableSensors;
	private Vector3 lastPosition = Vector3.zero;
	private Vector3 averageSpeed = Vector3.forward;
	private float lastSqrPlayerDist;
	private float lastSqrDestDist;
	private bool lastPositionSet;
	private bool lastAutoMove;
	private float lastAngleToNextCorner;
	
	public bool thinksHeadOn;
	public int initialWaypoint;
	public int currentWaypoint;
	public int currentGroup;
	public bool doBeacon;
		
	public float WantedAngle;
	public float WantedSpeed;
	public float WantedHandbrake;
	public float WantedBrake;
	private bool freeEverything;
	public bool obstacleInFront;
	public bool obastacleLeft;
	public bool obstacleRight;
	public bool obstacleBehind;
	public bool obstacleBehindLeft;
	public bool obstacleBehindRight;
	public bool headOnAngle;
	public float headOnAngleSet;
	
	/// <summary>
	/// Overlapping triggers tagged AIVehicle or CarTriggers, with no duplicates; they are added and
	/// removed by the trigger callbacks and cleared by RecoverVehicle.
	/// </summary>
	public List<Collider> colls = new List<Collider>();
	void Start () 
	{
		_transform = transform;
		TotalPointsVisited = 0;
		IsReversing = false;
		StoredDestination = Vector3.zero;
		IsVehicleDestroyed = false;
		TotalStuckTime = 0f;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		InitialPosition = transform.position;
		InitialRotation = transform.rotation;
	}
	void OnDisable()
	{
		if (CarDamageScript != null)
		{
		    CarDamageScript.DoBounce();
		}
	}
	/// <summary>
	/// Rotation is always restored, but position and waypoint only when ResetPosition is set;
	/// forceUpdatePath makes the next Update fetch a new destination.
	/// </summary>
	public void RecoverVehicle(bool ResetPosition = false)
	{
		if (ResetPosition)
		{
			transform.position = InitialPosition;
			currentWaypoint = initialWaypoint;
		}
		transform.rotation = InitialRotation;
		colls = new List<Collider>();
		forceUpdatePath = true;
	}
	void Update () 
	{
		if (!freeEverything)
		{
			freeEverything = true;
			rigidbody.constraints = RigidbodyConstraints.None;
		}
		// The first-frame position, not InitialPosition from Start, is where the stuck check sends
		// the car back to.
		if (!gotStartPos)
		{
			gotStartPos = true;
			_startPos = transform.position;
		}
		
		
		TimeSinceLastPoint += Time.deltaTime;
		
		Vector3 playerPos = Motorcycle_Controller.playerCar._thisTransform.position;
		Vector3 ourPos = _transform.position;
		
		lastSqrPlayerDist = Vector3.SqrMagnitude(ourPos - playerPos);

		lastSqrDestDist = Vector3.SqrMagnitude(ourPos - StoredDestination);
		
		// These are squared distances, so 15f * 15f is 225: a car 12 units away gives 144 and
		// picks the next waypoint.
		if ((lastSqrDestDist <= 15f * 15f)
			|| (StoredDestination.sqrMagnitude == 0)
			|| forceUpdatePath || forceUpdatePathWithoutIncrement)
		{
			forceUpdatePath = false;
			TotalPointsVisited ++;
            // The request is for waypoint currentWaypoint + 1; a zero result leaves the waypoint
            // unchanged and, being zero, triggers this branch again next frame.
            StoredDestination = TrafficManager.Instance.posForWaypoint(currentGroup, currentWaypoint + 1);

            // If our stored destination is valid, increment the current waypoint we are heading towards
            if ((StoredDestination.sqrMagnitude > 0) && (!forceUpdatePathWithoutIncrement))
            {
                currentWaypoint++;
            }
			forceUpdatePathWithoutIncrement = false;
            NavAgent.SetDestination(StoredDestination);
			NavGPS.SetDestination(StoredDestination);
			// Returning here leaves the controls at last frame's values until the new path is
			// computed.
			return;
		}
		if (NavAgent.pathPending)
		{
			return;
        }
		
		if (SmokeActive)
		{
			SmokeActive = false;
			SmokeParticles.SetActive(false);
		}

		NavMeshHit hit;
		bool ShouldHitAccel = false;
		// Brake and handbrake fade by half each frame unless a branch below sets them again; the
		// angle is always replaced later, and speed is replaced unless the vehicle is destroyed.
		WantedAngle = WantedAngle * 0.5f;
		WantedSpeed = WantedSpeed * 0.5f;
		WantedHandbrake = WantedHandbrake * 0.5f;
		WantedBrake = WantedBrake * 0.5f;
		float LeftOfCenter = 0f;
		float DesiredChange = 0f;
		float CurStuckVal = 0;
		IsReversing = false;
		// The value lies in (-0.5, 0.5]: a point 90 degrees to the right gives 0.25.
		float AngleToNextCorner = relativeAngleToPoint(NavAgent.nextPosition);
		float AngleChangeToCenter = 0f;
		ShouldHitAccel = CarControlScript.isOnRoad();
		DebugOnRoad = ShouldHitAccel;
		if ((ShouldHitAccel) && (NavAgent.hasPath))
		{
			if (NavAgent.FindClosestEdge(out hit))
			{
				DesiredChange = relativeAngleToPoint(hit.position);
				LeftOfCenter = hit.distance;
			}
		}
		else
		{
			LeftOfCenter = 0.4f;
			DesiredChange = 0.25f;
		}
		if (doBeacon)
		{
			GameObject.Find("x_BEACON1").transform.position = StoredDestination;
			GameObject.Find("x_BEACON2").transform.position = NavAgent.destination;
			GameObject.Find("x_BEACON3").transform.position = NavAgent.nextPosition;
		}
		BrakeVal = 0f;
        HandbrakeVal = 0f;

		// Calculate Reverse
		if (_reverseTime > -1)
		{
			_reverseTime -= Time.deltaTime;
			
			if (_reverseTime <= -1)
			{
				_reverseTime = -1;
			}
		}
		// The exact comparison with -1 works because the countdown is clamped to that value.
		if (_reverseTime == -1)
		{
			_timeSinceReverse += Time.deltaTime;
		}
		else
		{
			_timeSinceReverse = -1;
		}
		bool isReversing = _reverseTime > -1;
		// Because the value starts at -1, braking is suppressed for the first 2 seconds and for 1
		// second after each reverse.
		bool shouldAllowStops = _timeSinceReverse > 1;
		ProcessTriggers();

		// AngleChangeToCenter is always 0 here, so a corner at 0.25 gives an angle of 0.5.
		WantedAngle = AngleChangeToCenter * 2f + AngleToNextCorner * 2f;
		float sharpTurnThreshold = 0.44f;
		float wiggleThreshold = 0.08f;
		float wiggleStrength = 0.4f;
		bool influentialTriggerBehind = obstacleBehind || obstacleBehindLeft || obstacleBehindRight;
		bool influentialTriggerInfront = obastacleLeft || obstacleRight || obstacleInFront;
		// Squared displacement per second is a speed-like value: 0.1 units moved in 0.02 seconds
		// gives 0.01 / 0.02 = 0.5. On the first frame lastPosition is zero, so the value is large.
		CurStuckVal = (lastPosition - _transform.position).sqrMagnitude / Time.deltaTime;
		
		// A head-on case is one where the first obstacle found ahead differs from this car's yaw
		// by more than 45 degrees either way.
		bool hasHeadOnAngle = Mathf.Abs(headOnAngleSet) > 45;
		thinksHeadOn = hasHeadOnAngle;
		
		// Brake strength therefore scales with how fast the car is moving.
		wiggleStrength = CurStuckVal;

		if (!isReversing)
		{
			if (obstacleInFront && !obastacleLeft && !obstacleRight)
			{
				WantedBrake = wiggleStrength;
				if (hasHeadOnAngle)
				{
					WantedAngle = sharpTurnThreshold;
				}
			}
			else if (obastacleLeft || obstacleRight)
			{
				if (obastacleLeft && !obstacleRight)
				{
					if (hasHeadOnAngle)
					{
						WantedAngle = -sharpTurnThreshold;
						WantedBrake = wiggleStrength;
					}
					else
					{
						WantedBrake = wiggleStrength;
					}
				}
				else if (obstacleRight && !obastacleLeft)
				{
					if (hasHeadOnAngle)
					{
						WantedAngle = -sharpTurnThreshold;
						WantedBrake = wiggleStrength;
					}
					else
					{
						WantedBrake = wiggleStrength;
					}
				}
			}
			else if (obstacleBehindLeft)
			{
				WantedAngle = WantedAngle + wiggleThreshold;
			}
			else if (obstacleBehindRight)
			{
				WantedAngle = WantedAngle - wiggleThreshold;
			}
		}
		else
		{ // back up
			IsReversing = true;
			WantedBrake = 0f;
			WantedHandbrake = 0f;
			WantedSpeed = 0.84f;
			WantedAngle = reverseAngle;
		}
		// Any turn above 0.2 replaces the obstacle brake: a CurStuckVal of 0.5 gives 0.2, which is
		// clamped to 0.14.
		if (Mathf.Abs(WantedAngle) > 0.2f)
		{
			WantedBrake = Mathf.Clamp(Mathf.Abs(CurStuckVal * 0.4f), 0, 0.14f);
		}
		
		if (!shouldAllowStops && WantedBrake > 0)
		{
			WantedBrake = 0;
		}
		
		if (!IsVehicleDestroyed)
		{
			// SetCarAcceleration clamps this to [-1, 1], so any agent speed of 1 or more gives
			// full throttle.
			WantedSpeed = 1f*NavAgent.speed;
			if (IsReversing)
			{
				WantedSpeed *= -1;
			}
		}
		
		// A car counts as stuck when CurStuckVal rounds to 0, so below 0.5: 0.05 units in 0.02
		// seconds gives 0.125. Six seconds of stuck frames in a row, reset by any moving frame,
		// sends it back to _startPos with a new path.
		if (Mathf.Abs(Mathf.RoundToInt(CurStuckVal)) <= 0f)
		{
			Debug.Log("stuck");
			TotalStuckTime += Time.deltaTime;
			if (TotalStuckTime >= 6)
			{
				Debug.Log(" unsticking car " + name);
				TotalStuckTime = 0f;
				_transform.position = _startPos;
				currentWaypoint = initialWaypoint;
				_transform.localEulerAngles = Vector3.zero;
				forceUpdatePath = true;
				if (GetComponent<CObject>() != null)
				{
					GetComponent<CObject>().PositionChanged();
				}
			}
		}
		else
		{
			TotalStuckTime = 0;
		}
		
		SetCarSteering(WantedAngle);
		SetCarAcceleration(WantedSpeed);
		SetCarHandbrake(WantedHandbrake, WantedBrake);
		
		lastAutoMove = NavAgent.updatePosition;
		// This position is what the next frame's CurStuckVal is measured against.
		lastPosition = _transform.position;
		lastPositionSet = true;
		UpdateCarController();
	}
	/// <summary>
	/// Each axis of the difference is wrapped into [-180, 180], so going from 350 to 10 gives -340
	/// + 360 = 20.
	/// </summary>
	Vector3 EulerAnglesBetween(Quaternion From, Quaternion To)
	{
		Vector3 diff = To.eulerAngles - From.eulerAngles;
		diff.x += diff.x > 180 ? -360 : diff.x < -180 ? 360 : 0;
		diff.y += diff.y > 180 ? -360 : diff.y < -180 ? 360 : 0;
		diff.z += diff.z > 180 ? -360 : diff.z < -180 ? 360 : 0;
		return diff;
	}
	
	void UpdateCarController()
	{ // Vehicle NPC controller
		// Gear is always set to 1; direction comes from the sign of motorInput.
		CarControlScript.gearInput = 1;
		CarControlScript.motorInput = AccelerationVal;
		CarControlScript.steerInput = CurSteerVal;
		CarControlScript.brakeInput = BrakeVal;
		CarControlScript.handbrakeInput = HandbrakeVal;
	}
	void SetCarAcceleration(float InputVal)
	{
		AccelerationVal = Mathf.Clamp(InputVal, -1f, 1f);
	}
	
	void SetCarHandbrake(float inHandbrake, float inBrake)
	{
		HandbrakeVal = Mathf.Clamp01(inHandbrake);
		BrakeVal = Mathf.Clamp01(inBrake);
	}
	void SetCarSteering(float InputVal)
	{
		DebugWheelRot = InputVal;
		CurSteerVal = InputVal;
	}
	/// <summary>
	/// Wraps into (-180, 180]: 370 becomes 10 and -90 stays -90 after passing through 270.
	/// </summary>
	float fixAngle(float inAngle)
	{
		while (inAngle > 360)
		{
			inAngle -= 360f;
		}
		while (inAngle < 0)
		{
			inAngle += 360f;
		}
		if (inAngle > 180)
		{
			inAngle = inAngle - 360;
		}
		return inAngle;
	}
	/// <summary>
	/// Atan2(x, z) gives a world yaw with 0 along +Z, increasing toward +X. A car facing yaw 90
	/// with the point along +Z gets -90, or -0.25 (to its left).
	/// </summary>
	float relativeAngleToPoint(Vector3 inPoint)
	{
		Vector3 _vecToPoint = inPoint - _transform.position;
		float _angleToPoint = Mathf.Atan2(_vecToPoint.x, _vecToPoint.z) * Mathf.Rad2Deg;
		_angleToPoint -= _transform.eulerAngles.y;
		return fixAngle(_angleToPoint) * oneOver360;
	}
	/// <summary>
	/// Colliders with local z above -0.2 count as ahead, and local x beyond 0.64 either way as a
	/// side. The front flag is set only if no side flag was raised earlier in the loop, so the
	/// result depends on list order. Only CarTriggers colliders count behind.
	/// </summary>
	public void ProcessTriggers() 
	{
		obstacleInFront = false;
		obastacleLeft = false;
		obstacleRight = false;
		obstacleBehind = false;
		obstacleBehindLeft = false;
		obstacleBehindRight = false;
		
		headOnAngle = false;
		headOnAngleSet = 0;
		
        foreach (Collider coll in colls)
		{
			Vector3 collRelative = transform.InverseTransformPoint(coll.transform.position);
			if (collRelative.z > -0.2f)
			{
				// Obstacle in front!
				if (!obastacleLeft && !obstacleRight)
				{
					obstacleInFront = true;
					
					if (headOnAngleSet == 0)
					{
						headOnAngleSet = roughAngleDelta(coll);
					}
				}
				if (collRelative.x < -0.64f)
				{
					// Obstacle on left!
					obastacleLeft = true;
					
					if (headOnAngleSet == 0)
					{
						headOnAngleSet = roughAngleDelta(coll);
					}
				}
				if (collRelative.x > 0.64f)
				{
					// Obstacle on right!
					obstacleRight = true;
					if (headOnAngleSet == 0)
					{
						headOnAngleSet = roughAngleDelta(coll);
					}
				}
			}
			else if (coll.CompareTag("CarTriggers"))
			{
				// Obstacle behind!
				if (collRelative.x < -0.64)
				{
					obstacleBehindLeft = true;
				}
				if (collRelative.x > 0.64f)
				{
					obstacleBehindRight = true;
				}
				if (!obstacleBehindLeft && !obstacleBehindRight)
				{
					obstacleBehind = true;
				}
			}
		}
	}
	/// <summary>
	/// The yaw difference is in degrees: another car at 200 and this one at 10 gives 190, wrapped
	/// to -170, which counts as head-on.
	/// </summary>
	float roughAngleDelta(Collider inCollider)
	{
		return fixAngle(inCollider.transform.eulerAngles.y - _transform.eulerAngles.y);
	}
	public void OnTriggerEnter(Collider coll)
	{
		if (coll.CompareTag("AIVehicle") || coll.CompareTag("CarTriggers"))
		{
            if (!colls.Contains(coll))
            {
				colls.Add(coll);
			}
		}
	}
	
	/// <summary>
	/// Remove does nothing when the collider isn't in the list.
	/// </summary>
	public void OnTriggerExit(Collider coll)
	{
		if (coll.CompareTag("AIVehicle") || coll.CompareTag("CarTriggers"))
		{
			colls.Remove(coll);
		}
	}
}
