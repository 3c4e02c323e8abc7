// Stand-in for the vehicle physics package's CarFrictionCurve: the four numbers of a wheel's friction curve.
using UnityEngine;

/// <summary>
/// CarWheel turns these into a WheelFrictionCurve: extremum (1, grip), asymptote (1 + gripRange, drift),
/// and past the asymptote the value goes on rising by driftSlope per unit of slip.
/// Defaults: grip 1000 keeps under CarWheel.staticFrictionMax (1500), so its static friction applies;
/// gripRange 1 puts the asymptote at twice the extremum slip (as Unity's default curve, 1 and 2);
/// drift 500, half the grip, is the force left once the wheel slides; driftSlope 0 keeps it flat.
/// </summary>
[System.Serializable]
public class CarFrictionCurve
{
	public float	grip       = 1000f;
	public float	gripRange  = 1f;
	public float	drift      = 500f;
	public float	driftSlope = 0f;
}
