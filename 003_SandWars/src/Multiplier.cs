namespace SandWars
{
	public class Multiplier
	{
		public static int[] mBoundaries = new int[]{0, 5, 8, 15};
		public static int[] mReturns = new int[]{1, 2, 4, 8};

		/// <summary>
		/// Returns the multiplier for the band that kills falls in. For example, 6 kills is below
		/// 8, giving 2.
		/// </summary>
		public static int CalcMultiplier(long kills)
		{
			// If it is just starting it is just used to return the first
			// element in each array.
			for (int i = 1; i < mBoundaries.Length; ++i) {
				if (kills < mBoundaries[i]) {
					return mReturns[i - 1];
				}
			}
			// If it has gone past all the levels it will just return the
			// highest multiplier.
			return mBoundaries.Length * 2;
		}
	}
}
