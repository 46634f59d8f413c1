using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace com.alremex.meat.platform.xna
{
	/// <summary>
	/// Shapes drawn with XnaGraphics' one-pixel brush.
	/// </summary>
	public static class XnaDrawPrimitives
	{
		/// <summary>
		/// The outline of a circle as a polygon of the given number of sides.
		/// </summary>
		public static void DrawCircle(SpriteBatch batch, float x, float y, float radius, int sides, Color color, float thickness)
		{
			if (sides < 3 || radius <= 0)
			{
				return;
			}
			Vector2 last = new Vector2(x + radius, y);
			for (int i = 1; i <= sides; i++)
			{
				double angle = 2 * Math.PI * i / sides;
				Vector2 next = new Vector2(x + radius * (float)Math.Cos(angle), y + radius * (float)Math.Sin(angle));
				Vector2 d = next - last;
				batch.Draw(XnaGraphics.pixelbrush, last, null, color, (float)Math.Atan2(d.Y, d.X), Vector2.Zero, new Vector2(d.Length(), thickness), SpriteEffects.None, 0);
				last = next;
			}
		}
	}
}
