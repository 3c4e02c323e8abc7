// Stand-in for Unity's AnimationCurve and Keyframe: a curve of keys, evaluated linearly between them.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();

		// Keeps the keys sorted by time.
		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys.AddRange(keys);
			m_Keys.Sort(delegate (Keyframe a, Keyframe b) { return a.time.CompareTo(b.time); });
		}

		// Linear between keys; the first/last value before/after them; 0 with no keys.
		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
			for (int i = 1; i < n; i++)
			{
				Keyframe k1 = m_Keys[i];
				if (time <= k1.time)
				{
					Keyframe k0 = m_Keys[i - 1];
					float span = k1.time - k0.time;
					if (span <= 0f) return k1.value;
					return k0.value + (k1.value - k0.value) * ((time - k0.time) / span);
				}
			}
			return m_Keys[n - 1].value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
	}
}
