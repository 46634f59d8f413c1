namespace com.alremex.meat
{
	/// <summary>
	/// An image, or a region of one, drawn centred on the anchor, moved by its offset.
	/// </summary>
	public class DrawableImage : Drawable
	{
		private Image image;
		private MEATRectangle region;
		private float offset_x;
		private float offset_y;
		private MEATRectangle bounds = new MEATRectangle();

		public DrawableImage(Image image) : this(0, 0, image, null, null)
		{
		}

		/// <summary>
		/// A null region is the whole image; the collision shape, when given, is unused here.
		/// </summary>
		public DrawableImage(float x, float y, Image image, MEATRectangle region, object collision)
		{
			this.image = image;
			this.region = region != null ? region : new MEATRectangle(0, 0, image.Width, image.Height);
			offset_x = x;
			offset_y = y;
			calculateBounds();
		}

		public void offset(float x, float y)
		{
			offset_x += x;
			offset_y += y;
			calculateBounds();
		}

		private void calculateBounds()
		{
			int w = region.IntWidth;
			int h = region.IntHeight;
			bounds[0] = offset_x - w / 2;
			bounds[1] = offset_y - h / 2;
			bounds[2] = w;
			bounds[3] = h;
		}

		public bool draw(Graphics g, float loch, float locv)
		{
			g.DrawRegion(image, region.IntX, region.IntY, region.IntWidth, region.IntHeight, 0, loch + offset_x, locv + offset_y, 0);
			return true;
		}

		public MEATRectangle Bounds
		{
			get { return bounds; }
		}
	}
}
