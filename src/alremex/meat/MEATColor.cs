namespace com.alremex.meat
{
	/// <summary>
	/// RGBA colour. The indexer reads and writes the channels 0..3 as ints, so a channel may hold
	/// -1, which MenuMovie uses to mean "no colour"; the byte properties are the drawable values.
	/// </summary>
	public class MEATColor
	{
		private int[] channels = new int[] {0, 0, 0, 255};

		public MEATColor()
		{
		}

		public MEATColor(int r, int g, int b) : this(r, g, b, 255)
		{
		}

		public MEATColor(int r, int g, int b, int a)
		{
			channels[0] = r;
			channels[1] = g;
			channels[2] = b;
			channels[3] = a;
		}

		/// <summary>
		/// Takes r, g, b and, when given, alpha; a missing alpha is opaque.
		/// </summary>
		public static MEATColor FromIntArray(int[] rgba)
		{
			MEATColor c = new MEATColor();
			for (int i = 0; i < rgba.Length && i < 4; i++)
			{
				c.channels[i] = rgba[i];
			}
			return c;
		}

		// Each read gives a new instance, so a caller that changes it changes no one else's colour.
		public static MEATColor White { get { return new MEATColor(255, 255, 255); } }
		public static MEATColor Black { get { return new MEATColor(0, 0, 0); } }
		public static MEATColor Red { get { return new MEATColor(255, 0, 0); } }
		public static MEATColor Green { get { return new MEATColor(0, 255, 0); } }
		public static MEATColor Blue { get { return new MEATColor(0, 0, 255); } }
		public static MEATColor Yellow { get { return new MEATColor(255, 255, 0); } }
		public static MEATColor Transparent { get { return new MEATColor(0, 0, 0, 0); } }

		public int this[int channel]
		{
			get { return channels[channel]; }
			set { channels[channel] = value; }
		}

		public byte RedValue
		{
			get { return (byte)channels[0]; }
			set { channels[0] = value; }
		}

		public byte GreenValue
		{
			get { return (byte)channels[1]; }
			set { channels[1] = value; }
		}

		public byte BlueValue
		{
			get { return (byte)channels[2]; }
			set { channels[2] = value; }
		}

		public byte AlphaValue
		{
			get { return (byte)channels[3]; }
			set { channels[3] = value; }
		}
	}
}
