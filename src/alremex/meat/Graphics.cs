namespace com.alremex.meat
{
	/// <summary>
	/// Drawing surface of the platform: the screen or an off-screen image. Draw calls fall between
	/// BeginRendering and EndRendering.
	/// </summary>
	public abstract class Graphics
	{
		// Horizontal text alignments, the same values as ParagraphFormat's HALIGN_*.
		public const int LEFT = gameutil.ParagraphFormat.HALIGN_LEFT;
		public const int RIGHT = gameutil.ParagraphFormat.HALIGN_RIGHT;
		public const int HCENTER = gameutil.ParagraphFormat.HALIGN_CENTER;
		// Vertical placement bits OR-ed into a ParagraphFormat alignment: the block is centred on
		// the point, and the point is the bottom of the text cell.
		public const int VVCENTER = gameutil.ParagraphFormat.VALIGN_MIDDLE;
		public const int VCELL_OUTSIDE = gameutil.ParagraphFormat.TEXTALIGN_BOTTOM;
		/// <summary>
		/// Image anchor: the point is the image's top-left corner.
		/// </summary>
		public const int TopLeft = MEATConstants.TOP | MEATConstants.LEFT;

		public abstract void Clear();
		public abstract void BeginRendering();
		public abstract void EndRendering();
		public abstract void SetClip(int x, int y, int width, int height);
		public abstract void ClipRect(int x, int y, int width, int height);
		public abstract int ClipX { get; }
		public abstract int ClipY { get; }
		public abstract int ClipWidth { get; }
		public abstract int ClipHeight { get; }
		public abstract void SetColor(MEATColor c);
		public abstract void DrawCircle(int x, int y, int radius);
		public abstract void DrawRect(int x, int y, int width, int height);
		public abstract void FillRect(int x, int y, int width, int height);
		public abstract void DrawLine(int x1, int y1, int x2, int y2);
		public abstract void DrawImage(Image img, float x, float y, int anchor);
		public abstract void DrawRegion(Image img, int x_src, int y_src, int width, int height, int transform, float x_dest, float y_dest, int anchor);
		public abstract void DrawImage(Image img, int rect_src_x, int rect_src_y, int rect_src_width, int rect_src_height, int rect_dest_x, int rect_dest_y, int rect_dest_width, int rect_dest_height);
		public abstract object Peer { get; }
		public abstract float Opacity { get; set; }
		public abstract float Rotation { get; set; }
		public abstract float ScaleX { get; set; }
		public abstract float ScaleY { get; set; }
		public abstract MEATColor Tint { get; set; }
		public abstract GraphicTransformations Transformation { get; set; }
		public abstract bool TextureFiltering { get; set; }
	}

	/// <summary>
	/// Image anchor bits. With neither LEFT nor RIGHT the image is centred horizontally, with
	/// neither TOP nor BOTTOM vertically.
	/// </summary>
	public static class MEATConstants
	{
		public const int LEFT = 4;
		public const int RIGHT = 8;
		public const int TOP = 16;
		public const int BOTTOM = 32;
	}
}
