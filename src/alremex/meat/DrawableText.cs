namespace com.alremex.meat
{
	/// <summary>
	/// Text in the platform's system font. The platform's Graphics has no text call, so each
	/// character is shown as a cell of a fixed-size monospaced grid, over the background colour
	/// when one is set; force_wrap breaks the text to the display width.
	/// </summary>
	public class DrawableText : Drawable
	{
		public static bool force_wrap = false;

		private const int CELL_WIDTH = 8;
		private const int CELL_HEIGHT = 12;

		private string text;
		private MEATColor bg_color;
		private int columns;
		private MEATRectangle bounds = new MEATRectangle();

		public DrawableText(string text)
		{
			Text = text;
		}

		public string Text
		{
			get { return text; }
			set
			{
				text = value ?? string.Empty;
				columns = text.Length;
				if (force_wrap && Movie.width > 0)
				{
					columns = System.Math.Min(columns, System.Math.Max(1, Movie.width / CELL_WIDTH));
				}
				int rows = columns == 0 ? 1 : (text.Length + columns - 1) / columns;
				bounds[0] = -(columns * CELL_WIDTH) / 2;
				bounds[1] = 0;
				bounds[2] = columns * CELL_WIDTH;
				bounds[3] = rows * CELL_HEIGHT;
			}
		}

		public MEATColor BgColor
		{
			get { return bg_color; }
			set { bg_color = value; }
		}

		public bool draw(Graphics g, float loch, float locv)
		{
			int x = Movie.Round(loch + bounds[0]);
			int y = Movie.Round(locv + bounds[1]);
			if (bg_color != null)
			{
				g.SetColor(bg_color);
				g.FillRect(x, y, bounds.IntWidth, bounds.IntHeight);
			}
			g.SetColor(MEATColor.White);
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] != ' ')
				{
					g.DrawRect(x + (i % columns) * CELL_WIDTH + 1, y + (i / columns) * CELL_HEIGHT + 2, CELL_WIDTH - 2, CELL_HEIGHT - 4);
				}
			}
			return true;
		}

		public MEATRectangle Bounds
		{
			get { return bounds; }
		}
	}
}
