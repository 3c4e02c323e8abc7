// Stand-in for Unity's Random: one shared generator (System.Random) with Range, value and a settable seed.
namespace UnityEngine
{
	public static class Random
	{
		static int seedValue = System.Environment.TickCount;
		static System.Random generator = new System.Random(seedValue);

		public static int seed
		{
			get { return seedValue; }
			set
			{
				seedValue = value;
				generator = new System.Random(value);
			}
		}

		// A float in 0..1.
		public static float value
		{
			get { return (float)generator.NextDouble(); }
		}

		// A float between min and max.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)generator.NextDouble();
		}

		// An int from min up to, but not including, max; min when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return generator.Next(min, max);
		}
	}
}
