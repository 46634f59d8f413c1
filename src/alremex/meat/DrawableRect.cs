namespace com.alremex.meat
{
	/// <summary>
	/// A rectangle relative to the anchor, filled or outlined in its colour. Without a colour, or
	/// before a rectangle is set, it draws nothing and serves as an invisible area.
	/// </summary>
	public class DrawableRect : Drawable
	{
		protected MEATRectangle rect = new MEATRectangle();
		protected MEATColor color;
		protected bool filled;
		protected bool init;
		private int stroke_width = 1;

		public DrawableRect()
		{
		}

		public DrawableRect(float x, float y, float width, float height)
		{
			setRect(x, y, width, height);
		}

		public void setRect(float x, float y, float width, float height)
		{
			rect[0] = x;
			rect[1] = y;
			rect[2] = width;
			rect[3] = height;
			init = true;
		}

		public bool Fill
		{
			get { return filled; }
			set { filled = value; }
		}

		public MEATColor Color
		{
			get { return color; }
			set { color = value; }
		}

		public int StrokeWidth
		{
			get { return stroke_width; }
			set { stroke_width = value; }
		}

		public MEATRectangle Rect
		{
			get { return rect; }
		}

		public virtual bool draw(Graphics g, float loch, float locv)
		{
			if (!init || color == null)
			{
				return true;
			}
			g.SetColor(color);
			int x = Movie.Round(loch + rect[0]);
			int y = Movie.Round(locv + rect[1]);
			int w = Movie.Round(rect[2]);
			int h = Movie.Round(rect[3]);
			if (filled)
			{
				g.FillRect(x, y, w, h);
			}
			else
			{
				// Each stroke pixel is one more outline inside the last.
				for (int i = 0; i < stroke_width && w - 2 * i > 0 && h - 2 * i > 0; i++)
				{
					g.DrawRect(x + i, y + i, w - 2 * i, h - 2 * i);
				}
			}
			return true;
		}

		public virtual MEATRectangle Bounds
		{
			get { return rect; }
		}
	}
}
