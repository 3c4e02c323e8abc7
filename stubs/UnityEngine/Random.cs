// Stand-in for Unity's Random: one shared generator (System.Random) with Range, value and a settable seed.
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Generator = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Generator = new System.Random(value);
			}
		}

		// A float in 0..1.
		public static float value
		{
			get { return (float)s_Generator.NextDouble(); }
		}

		// A float between min and max.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)s_Generator.NextDouble();
		}

		// An int from min up to, but not including, max; min when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_Generator.Next(min, max);
		}
	}
}
