// Stand-in for UnityEngine's Random (Unity 4 API), written for this project's scripts: seedable and deterministic.
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed;
		static System.Random s_Rng = new System.Random(0);

		public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }
		/// <summary>
		/// System.Random.NextDouble never gives 1, so neither this nor Range(float) reaches the
		/// upper bound, while Unity's value can return 1.
		/// </summary>
		public static float value { get { return (float)s_Rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
