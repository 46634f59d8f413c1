/*
 * Builds jagged arrays whose rows are separate zero-filled arrays of one length, in place of
 * two-dimensional arrays.
 */
namespace com.alremex.meat.util
{
	/// <summary>
	/// Java-style rectangular arrays as jagged arrays.
	/// </summary>
	public static class RectangularArrays
	{
		public static int[][] ReturnRectangularIntArray(int size1, int size2)
		{
			// A size1 of 0 gives an empty outer array.
			int[][] array = new int[size1][];
			for (int i = 0; i < size1; i++)
			{
				array[i] = new int[size2];
			}
			return array;
		}

		public static byte[][] ReturnRectangularByteArray(int size1, int size2)
		{
			byte[][] array = new byte[size1][];
			for (int i = 0; i < size1; i++)
			{
				array[i] = new byte[size2];
			}
			return array;
		}
	}
}
