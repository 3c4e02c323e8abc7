// Stand-in for the vehicle physics package's CarWheelFriction: a magic-formula tyre curve from coefficients.
using UnityEngine;

/// <summary>
/// Coefficients { B, C, D, E } of y(s) = D * sin(C * atan(B*s - E*(B*s - atan(B*s)))), s the slip in
/// units of the extremum slip. With D = 1 the curve peaks at 1 near s = 1 and falls towards sin(C*pi/2).
/// GetValue scales it by a peak value, GetSlope is its derivative, and GetPeakValue finds the peak of a
/// wheel's whole curve: this one scaled by grip, blended smoothly into drift between slip 1 and
/// 1 + gripRange (the extremum and asymptote points that CarWheel hands to the WheelCollider).
/// </summary>
public static class CarWheelFriction
{
	// Forward: C 1.65 (falls to 0.52 of the peak), B set so the peak sits at slip 1.
	public static float[]	MCforward  = new float[] { 1.40f, 1.65f, 1.0f, 0.0f };
	// Sideways: C 1.3 (falls to 0.89 of the peak), E -1 for a rounder top; peak at slip 1.
	public static float[]	MCsideways = new float[] { 1.86f, 1.30f, 1.0f, -1.0f };

	// The curve's value at slip, for a curve whose peak is peakValue.
	public static float GetValue (float[] coefs, float peakValue, float slip)
	{
		float x = coefs[0] * slip;
		float phi = x - coefs[3] * (x - Atan(x));
		return peakValue * coefs[2] * (float)System.Math.Sin(coefs[1] * Atan(phi));
	}

	// The slope d(value)/d(slip) at slip of the same curve (peak value given as in GetValue).
	public static float GetSlope (float[] coefs, float slip, float value)
	{
		float B = coefs[0], C = coefs[1], E = coefs[3];
		float x = B * slip;
		float phi = x - E * (x - Atan(x));
		float dPhi = B * (1f - E + E / (1f + x * x));
		return value * coefs[2] * (float)System.Math.Cos(C * Atan(phi)) * C / (1f + phi * phi) * dPhi;
	}

	// (slip, value / grip) at the highest point of the wheel's curve, slip in extremum-slip units.
	public static Vector2 GetPeakValue (float[] coefs, float grip, float gripRange, float drift)
	{
		float end = 1f + Mathf.Max(gripRange, 0f);
		float step = end / 100f;
		float best = 0f;
		for (int i = 1; i <= 100; i++)
		{
			if (WheelValue(coefs, grip, gripRange, drift, i * step) > WheelValue(coefs, grip, gripRange, drift, best))
				best = i * step;
		}
		// Golden-section search around the best sample.
		float a = Mathf.Max(best - step, 0f), b = Mathf.Min(best + step, end);
		for (int i = 0; i < 30; i++)
		{
			float c = b - (b - a) * 0.618034f, d = a + (b - a) * 0.618034f;
			if (WheelValue(coefs, grip, gripRange, drift, c) > WheelValue(coefs, grip, gripRange, drift, d))
				b = d;
			else
				a = c;
		}
		float slip = (a + b) * 0.5f;
		return new Vector2(slip, WheelValue(coefs, grip, gripRange, drift, slip) / grip);
	}

	static float WheelValue (float[] coefs, float grip, float gripRange, float drift, float slip)
	{
		float t = gripRange > 0f ? Mathf.Clamp01((slip - 1f) / gripRange) : (slip >= 1f ? 1f : 0f);
		return Mathf.Lerp(GetValue(coefs, grip, slip), drift, t * t * (3f - 2f * t));
	}

	static float Atan (float x)
	{
		return (float)System.Math.Atan(x);
	}
}
