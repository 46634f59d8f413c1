namespace com.alremex.meat.gameutil
{

	/// <summary>
	/// An object used to set the format of <seealso cref="GraphicalFont"/>.
	/// A paragraph that represents the text to be drawn has
	/// always the baseline on the top-left point.
	/// <para>
	/// This object is used like a struct to give maximum speed, so the values inside
	/// can be modified but is recommended you use another object if you change the
	/// parameters several times.
	/// </para>
	/// </summary>
	/// <seealso cref= GraphicalFont </seealso>
	public class ParagraphFormat
	{

		// horizontal align
		public const int HALIGN_LEFT = 0x00000000;
		/// <summary>
		/// Horizontal values occupy bits 0 to 1, read through H_ALIGN_MASK.
		/// </summary>
		public const int HALIGN_RIGHT = 0x00000001;
		public const int HALIGN_CENTER = 0x00000002;

		// vertical align
		public const int VALIGN_TOP = 0x00000000;
		/// <summary>
		/// Vertical values occupy bits 2 to 3, read through V_ALIGN_MASK.
		/// </summary>
		public const int VALIGN_BOTTOM = 0x00000004;
		public const int VALIGN_MIDDLE = 0x00000008;


		// text align
		public const int TEXTALIGN_MIDDLE = 0x00000030;
		/// <summary>
		/// Text alignment values occupy bits 4 to 5, read through TEXT_ALIGN_MASK. Zero means
		/// baseline, so a format that sets no text alignment gets baseline alignment.
		/// </summary>
		public const int TEXTALIGN_TOP = 0x00000020;
		public const int TEXTALIGN_BOTTOM = 0x00000010;
		public const int TEXTALIGN_BASELINE = 0x00000000;

		/// <summary>
		/// Alignment of the text.
		/// </summary>
		internal int alignment;

		/// <summary>
		/// Width of the text, if the text is established in a rectangle.
		/// </summary>
		internal int width;

		/// <summary>
		/// Spacing of the characters.
		/// </summary>
		internal int spacing;

		/// <summary>
		/// Height between the lines if the text has more than one.
		/// </summary>
		internal int leading;



		/// <summary>
		/// Mask used to obtain horizontal alignment.
		/// </summary>
		internal int H_ALIGN_MASK = 0x00000003;

		/// <summary>
		/// Mask used to obtain vertical alignment.
		/// </summary>
		internal int V_ALIGN_MASK = 0x0000000C;

		/// <summary>
		/// Mask used to obtain text alignment.
		/// </summary>
		internal int TEXT_ALIGN_MASK = 0x00000030;

		/// <param name="spacing">
		///            The spacing to separate the characters </param>
		/// <param name="leading">
		///            The height between lines </param>
		/// <param name="alignment">
		///            The alignment </param>
		/// <param name="width">
		///            The width of the rectangle if wrapped. </param>
		public ParagraphFormat(int spacing, int leading, int alignment, int width)
		{
			this.spacing = spacing;
			this.leading = leading;
			this.alignment = alignment;
			// A width of zero or less means no wrapping; int.MaxValue is the marker GraphicalFont
			// checks to draw on a single line.
			if (width <= 0)
			{
				this.width = int.MaxValue;
			}
			else
			{
				this.width = width;
			}
		}

		/// <returns> the horizontal alignment </returns>
		public virtual int HAlignment
		{
			get
			{
				return alignment & H_ALIGN_MASK;
			}
		}

		/// <returns> the vertical alignment </returns>
		public virtual int VAlignment
		{
			get
			{
				return alignment & V_ALIGN_MASK;
			}
		}

		/// <returns> the text alignment </returns>
		public virtual int TextAlignment
		{
			get
			{
				return alignment & TEXT_ALIGN_MASK;
			}
		}

		/// <returns> the width </returns>
		public virtual int Width
		{
			get
			{
				return width;
			}
		}

		/// <returns> the spacing </returns>
		public virtual int Spacing
		{
			get
			{
				return spacing;
			}
		}

		/// <returns> the leading </returns>
		public virtual int Leading
		{
			get
			{
				return leading;
			}
		}
	}
}
