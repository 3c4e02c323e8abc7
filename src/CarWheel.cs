/*
 * Drives a Unity WheelCollider each physics step from motor and brake inputs, rebuilding its
 * forward and sideways friction curves from designer-set CarFrictionCurve data. FixedUpdate first
 * refreshes the cached ground hit and surface tag. It then sets forward friction, motor and brake
 * torque, a drift factor and sideways friction in that order, because later steps read curves the
 * earlier ones wrote back to the collider. While grounded it pushes the player's bike down,
 * computes signed slip ratios, and reshapes the curves around the current slip and the ground's
 * physics material. RecalculateStuff fills the peak vectors once in Start when optimized,
 * otherwise on every step.
 */
using UnityEngine;

public class CarWheel : MonoBehaviour
{
	public float					motorInput;
	public float					brakeInput;

	public float					motorForceFactor    = 1.0f;
	public float					brakeForceFactor    = 1.0f;
	public float					sidewaysForceFactor = 1.0f;

	public float					sidewaysDriftFriction	= 0.35f;
	public float					performancePeak = 2.8f;
	public float					staticFrictionMax = 1500f;
	
	public CarFrictionCurve			ForwardWheelFriction;
	private Vector2					m_forwardFrictionPeak  = new Vector2(1, 1);

	public CarFrictionCurve			SidewaysWheelFriction;
	private Vector2					m_sidewaysFrictionPeak = new Vector2(1, 1);

	/// <summary>
	/// Scales sideways stiffness. It stays 1 until FixedUpdate computes it, which only happens when
	/// optimized is false.
	/// </summary>
	private float					m_driftFactor          = 1;
	
	public	bool					optimized = false;

	public	bool					serviceMode = false;
	public	bool					isAI = false;

	public Renderer					bodyRender;

	public string					cachedTag = string.Empty;

	/// <summary>
	/// Peak slip is the collider's extremum slip scaled by the x of the peak vector from
	/// RecalculateStuff. The max getters return the asymptote slip unchanged.
	/// </summary>
	public float getForwardPeakSlip ()
	{
		return m_wheel.forwardFriction.extremumSlip * m_forwardFrictionPeak.x;
	}

	public float getForwardMaxSlip ()
	{
		return m_wheel.forwardFriction.asymptoteSlip;
	}

	public float getSidewaysPeakSlip ()
	{
		return m_wheel.sidewaysFriction.extremumSlip * m_sidewaysFrictionPeak.x;
	}

	public float getSidewaysMaxSlip ()
	{
		return m_wheel.sidewaysFriction.asymptoteSlip;
	}

	public Vector2 getSidewaysPeak()
	{
		return m_sidewaysFrictionPeak;
	}

	/// <summary>
	/// Pairs the sideways asymptote slip with the curve value that CarWheelFriction.GetValue gives
	/// at that slip.
	/// </summary>
	public Vector2 getSidewaysMax()
	{
		return new Vector2( m_wheel.sidewaysFriction.asymptoteSlip, CarWheelFriction.GetValue( CarWheelFriction.MCsideways, m_wheel.sidewaysFriction.asymptoteValue, m_wheel.sidewaysFriction.asymptoteSlip));
	}

	public float getForwardSlipRatio ()
	{
		return m_forwardSlipRatio;
	}

	public float getSidewaysSlipRatio ()
	{
		return m_sidewaysSlipRatio;
	}

	public float getDriftFactor ()
	{
		return m_driftFactor;
	}

	public WheelCollider getWheelCollider ()
	{
		return m_wheel;
	}

	/// <summary>
	/// Set every FixedUpdate to fixedDeltaTime squared times 2500, so it is exactly 1 at a 0.02 s
	/// step and 4 at 0.04 s. Friction values and slopes are multiplied by it.
	/// </summary>
	private float					m_DeltaTimeFactor      = 1;

	private WheelCollider			m_wheel;
	private Rigidbody				m_rigidbody;
	
	private float					m_forwardSlipRatio;
	private float					m_sidewaysSlipRatio;

	private WheelHit				m_wheelHit;
	private bool					m_grounded;
	private bool					m_ice;

	public float					tStickyFactor = 10000;
	
	[HideInInspector]private Transform _cachedTransform;
	/// <summary>
	/// Looks up transform once and returns the stored reference afterwards.
	/// </summary>
	public Transform _thisTransform
	{
		get {
			if( _cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}
	
	/// <summary>
	/// The WheelCollider must sit on this object, because torque and friction are written to it on
	/// every physics step.
	/// </summary>
	void Start ()
	{
		m_wheel     = GetComponent<WheelCollider>();
		m_rigidbody = m_wheel.attachedRigidbody;
		
		if(optimized)
		{
			RecalculateStuff();
		}
	}

	/// <summary>
	/// Fetches the peak points of both designer curves from CarWheelFriction. FixedUpdate reads x
	/// as a slip multiplier and the forward y as the divisor of performancePeak.
	/// </summary>
	public void RecalculateStuff ()
	{
		m_forwardFrictionPeak  = CarWheelFriction.GetPeakValue( CarWheelFriction.MCforward,   ForwardWheelFriction.grip,   ForwardWheelFriction.gripRange,   ForwardWheelFriction.drift );
		m_sidewaysFrictionPeak = CarWheelFriction.GetPeakValue( CarWheelFriction.MCsideways,  SidewaysWheelFriction.grip,  SidewaysWheelFriction.gripRange,  SidewaysWheelFriction.drift );
	}


	WheelHit _cachedHit;
	bool _cachedGrounded;

	/// <summary>
	/// Set on the first lookup and never cleared in this class, so the accessors below trigger at
	/// most one lookup and afterwards return whatever the latest FixedUpdate stored.
	/// </summary>
	bool gotCachedWheelHit = false;
	
	public WheelHit cachedHit 
	{
		get 
		{
			if(!gotCachedWheelHit)
			{
				updateWheelHit();
			}
			
			return _cachedHit;
		}
	}
	public bool cachedGrounded 
	{
		get 
		{
			if(!gotCachedWheelHit)
			{
				updateWheelHit();
			}
			
			return _cachedGrounded;
		}
	}
	
	public void updateWheelHit()
	{
		// Set before the lookup so that the cachedGrounded read below does not call back into this
		// method.
		gotCachedWheelHit = true;
		
		// Until Start assigns the collider, the wheel counts as airborne.
		if(m_wheel == null) 
		{
			_cachedGrounded = false;
			return;
		}
		
		_cachedGrounded = m_wheel.GetGroundHit(out _cachedHit);
		
		if(cachedGrounded)
		{
			cachedTag = _cachedHit.collider.tag;
			
			// A collider whose name contains road, in any letter case, counts as Road whatever its
			// tag.
			if(_cachedHit.collider.name.ToLower().IndexOf("road") > -1)
				cachedTag = "Road";
		}
		else
			cachedTag = string.Empty;
	}
	
	// ============================================================
	// PHYSICS
	// ============================================================
	void FixedUpdate ()
	{
		updateWheelHit();
		m_wheelHit = _cachedHit;
		m_grounded = _cachedGrounded;
		
		m_DeltaTimeFactor = (Time.fixedDeltaTime * Time.fixedDeltaTime) * 2500f;
		
		m_ice = false;
		
		// MUD ground uses the ice handling: forward stiffness is multiplied by 0.7 and sideways
		// stiffness by 0.2.
		if(_cachedGrounded && cachedTag == "MUD")
		{
			m_ice = true;
		}
		
		if(!optimized)
		{
			RecalculateStuff();
		}
		
		// Positive when the throttle magnitude outweighs the brake, and this picks motor or brake
		// stiffness. For example, motor 0.5 with brake 0.7 gives -0.2, so brakeForceFactor is
		// used.
		float actualSlip = Mathf.Abs(motorInput) - brakeInput;
		// Stretches the slip axis so the forward peak lands at performancePeak. For example, 2.8 /
		// 1.4 gives 2. Braking narrows it by a further 10 percent.
		float slipFactor = serviceMode ? 1.0f : performancePeak / m_forwardFrictionPeak.y;

		float forceFactor = actualSlip >= 0.0f ? motorForceFactor : brakeForceFactor;
		if (!isAI)
			forceFactor *= (float)Motorcycle_Controller.pitchVal;

		if (brakeInput > 0.0f)
			slipFactor *= 0.9f;
		if (m_ice)
			forceFactor *= 0.7f;

		// Written before the drift factor, which reads this step's extremum and asymptote slip
		// back from the collider.
		m_wheel.forwardFriction = GetWheelFrictionCurve( ForwardWheelFriction, forceFactor, slipFactor );

		m_wheel.motorTorque     = SlipToTorque( motorInput );
		m_wheel.brakeTorque     = SlipToTorque( brakeInput );

		if(!optimized)
		{
			// Fades sideways grip from 1 down to sidewaysDriftFriction as forward slip moves from
			// peak to asymptote. With peak 1, asymptote 2 and slip 1.5 it gives 0.675 at the
			// default 0.35. Airborne wheels use the input difference instead of measured slip.
			m_driftFactor           = Mathf.Lerp( 1.0f, sidewaysDriftFriction, Mathf.InverseLerp( (m_wheel.forwardFriction.extremumSlip * m_forwardFrictionPeak.x), m_wheel.forwardFriction.asymptoteSlip, Mathf.Abs( m_grounded ? m_wheelHit.forwardSlip : actualSlip ) ) );  
		}
		forceFactor = serviceMode ? 1.0f : m_driftFactor * sidewaysForceFactor;
		if (!isAI)
			forceFactor *= (float)Motorcycle_Controller.rollVal;
		if (m_ice)
			forceFactor *= 0.2f;

		m_wheel.sidewaysFriction = GetWheelFrictionCurve( SidewaysWheelFriction, forceFactor, 1.0f);

		if( m_grounded )
		{

			if(!isAI)
			{


				// This applies only to the player wheel, and only while the controller reports it
				// grounded in gravity during play. The push runs along the bike's up axis, scaled
				// by wheel speed in the ground plane, so full force applies from 5 units per
				// second and 2.5 gives half.
				float sticky = -tStickyFactor;
				if( Motorcycle_Controller.self != null && GameManager.Instance != null && GameManager.Instance.playerInGame && Motorcycle_Controller.self._in_gravity && Motorcycle_Controller.self.isGrounded)
				{
					
					Vector2 temp = new Vector2(Vector3.Dot(collider.attachedRigidbody.velocity, transform.forward), Vector3.Dot(collider.attachedRigidbody.velocity, transform.right));
					float factor = Mathf.Clamp01(temp.magnitude * 0.2f );
					
					Motorcycle_Controller.self.body.AddForceAtPosition(Motorcycle_Controller.self.transform.up * sticky * factor, transform.position);
				}


			}

			// Signed ratios: 0 to 1 below peak slip, 1 to 2 up to the asymptote, and beyond that 2
			// plus the excess.
			m_forwardSlipRatio = GetWheelSlipRatio( m_wheelHit.forwardSlip, m_wheel.forwardFriction.extremumSlip * m_forwardFrictionPeak.x, m_wheel.forwardFriction.asymptoteSlip );
			m_sidewaysSlipRatio = GetWheelSlipRatio( m_wheelHit.sidewaysSlip, m_wheel.sidewaysFriction.extremumSlip * m_sidewaysFrictionPeak.x, m_wheel.sidewaysFriction.asymptoteSlip );
		
			
			WheelFrictionCurve sidewaysFrictionCurve = m_wheel.sidewaysFriction;

			bool sidewayFrictionChanged = false;
			// Sideways reshaping runs only when not optimized, while the forward asymptote
			// reshaping below always runs when grounded.
			if( !optimized )
			{
				float absSidewaysSlip = Mathf.Abs( m_wheelHit.sidewaysSlip );
				// Below the extremum slip, the extremum value becomes the curve's slope at the
				// current slip, capped at staticFrictionMax.
				if( staticFrictionMax > m_wheel.sidewaysFriction.extremumValue && absSidewaysSlip < m_wheel.sidewaysFriction.extremumSlip )
				{
					sidewaysFrictionCurve.extremumValue = GetFixedSlope( CarWheelFriction.MCsideways, absSidewaysSlip, m_wheel.sidewaysFriction.extremumSlip, m_wheel.sidewaysFriction.extremumValue, 0 );
					if( sidewaysFrictionCurve.extremumValue > staticFrictionMax )
						sidewaysFrictionCurve.extremumValue = staticFrictionMax;
					sidewayFrictionChanged = true;
				}			
				// Past the asymptote, the asymptote value becomes a slope continued with
				// driftSlope.
				if( absSidewaysSlip > m_wheel.sidewaysFriction.asymptoteSlip )
				{
					sidewaysFrictionCurve.asymptoteValue = GetFixedSlope( CarWheelFriction.MCsideways, absSidewaysSlip, m_wheel.sidewaysFriction.asymptoteSlip, m_wheel.sidewaysFriction.asymptoteValue, SidewaysWheelFriction.driftSlope );
					sidewayFrictionChanged = true;
				}
			}

			float absForwardSlip = Mathf.Abs( m_wheelHit.forwardSlip );			
			WheelFrictionCurve forwardFrictionCurve = m_wheel.forwardFriction;
			if( absForwardSlip > m_wheel.forwardFriction.asymptoteSlip )
			{
				forwardFrictionCurve.asymptoteValue = GetFixedSlope( CarWheelFriction.MCforward, absForwardSlip, m_wheel.forwardFriction.asymptoteSlip, m_wheel.forwardFriction.asymptoteValue, ForwardWheelFriction.driftSlope );
			}

			// Mixing with physics material values
			if( m_wheelHit.collider.sharedMaterial )
			{
				forwardFrictionCurve.stiffness *= ( m_wheelHit.collider.sharedMaterial.dynamicFriction + 1.0f ) * 0.5f;
				sidewaysFrictionCurve.stiffness *= ( m_wheelHit.collider.sharedMaterial.dynamicFriction + 1.0f ) * 0.5f;
				sidewayFrictionChanged = true;

				Vector3	vel  = m_rigidbody.GetPointVelocity( m_wheelHit.point );
				m_rigidbody.AddForceAtPosition( vel * vel.magnitude * -m_wheelHit.force * m_wheelHit.collider.sharedMaterial.dynamicFriction * 0.001f, m_wheelHit.point );
			}

			m_wheel.forwardFriction = forwardFrictionCurve;
			// The sideways curve is reassigned only when one of the branches above changed it.
			if( sidewayFrictionChanged )
					m_wheel.sidewaysFriction = sidewaysFrictionCurve;
		}
		else
		{
			// Airborne wheels report zero slip, while the curves and torques set above still
			// apply.
			m_forwardSlipRatio = 0;
			m_sidewaysSlipRatio = 0;
		}
	}
	
	// ============================================================
	// UTILITY
	// ============================================================
	private WheelFrictionCurve GetWheelFrictionCurve ( CarFrictionCurve inFriction, float Stiffness, float SlipFactor )
	{
		return new WheelFrictionCurve()
		{
			 extremumSlip   = 1.0f * SlipFactor, 
			 extremumValue  = inFriction.grip * m_DeltaTimeFactor,
			 asymptoteSlip  = (1.0f + inFriction.gripRange) * SlipFactor, 
			 asymptoteValue = inFriction.drift * m_DeltaTimeFactor,
			 stiffness = Stiffness
		};
	}

	/// <summary>
	/// Turns an input into torque as input times wheel mass over scaled radius times step, and
	/// inside FixedUpdate Time.deltaTime equals the fixed step. For example, 1 x 20 / (0.5 x 1 x
	/// 0.02) gives 2000.
	/// </summary>
	private float SlipToTorque ( float Slip )
	{
		return Slip * m_wheel.mass / (m_wheel.radius * m_wheel.transform.lossyScale.y * Time.deltaTime);
	}

	/// <summary>
	/// Works on the absolute slip and then restores the sign. For example, with peak 1 and max 3,
	/// slip -2 gives 1 + 0.5, returned as -1.5.
	/// </summary>
	private float GetWheelSlipRatio ( float Slip, float PeakSlip, float MaxSlip )
	{
		float slipAbs = Slip >= 0.0f ? Slip : -Slip;
		float slipRatio = 0;

		if( slipAbs < PeakSlip ) 
			slipRatio = slipAbs / PeakSlip;
		else if( slipAbs < MaxSlip )
			slipRatio = 1 + Mathf.InverseLerp( PeakSlip, MaxSlip, slipAbs );
		else
			slipRatio = 2 + ( slipAbs - MaxSlip );

		return Slip >= 0.0f ? slipRatio : -slipRatio;			
	}

	private float GetFixedSlope ( float[] Coefs, float absSlip, float asymSlip, float asymValue, float valueFactor )
	{
		// The curve value at the asymptote slip is continued linearly with the slope given by valueFactor,
		// and the slope of the friction curve at that point is returned, scaled by the time step factor.
		// The stored asymptote value already carries m_DeltaTimeFactor. It is divided back out
		// before the curve is evaluated, and the slope is multiplied by it again.
		float unscaledAsymValue = ( asymValue / m_DeltaTimeFactor );
		
		float asymCurveValue = CarWheelFriction.GetValue( Coefs, unscaledAsymValue, asymSlip );
		
		return CarWheelFriction.GetSlope( Coefs, absSlip, asymCurveValue + ( absSlip-asymSlip ) * valueFactor ) * m_DeltaTimeFactor;
	}
}
