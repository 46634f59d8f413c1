// Stand-in for Android's Android.Graphics.Color.
namespace Android.Graphics
{
	/// <summary>
	/// Holds one color as four bytes.
	/// </summary>
	public struct Color
	{
		public byte R, G, B, A;

		public Color(byte r, byte g, byte b, byte a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public static Color Black { get { return new Color(0, 0, 0, 255); } }
	}
}
