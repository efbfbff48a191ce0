// Stand-in for UnityEngine.Random: Unity's random helpers backed by System.Random.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random s_Random = new System.Random();
		static int s_Seed;

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Random = new System.Random(value);
			}
		}

		// inclusive of max, as in Unity
		public static float Range(float min, float max)
		{
			float t = (float)s_Random.Next(0, 16777217) / 16777216f;
			return min + (max - min) * t;
		}

		// exclusive of max, as in Unity; returns min when max <= min
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return s_Random.Next(min, max);
		}

		public static float value
		{
			get { return (float)s_Random.NextDouble(); }
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
						return v;
				}
			}
		}

		public static Quaternion rotation
		{
			get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
		}
	}
}
