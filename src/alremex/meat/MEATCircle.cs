/*
 * Circle shape centred on its location, with an effective radius of radius times scale. It tests
 * points, fills a reused bounding box and reports circle overlaps as Collision objects, while
 * polygon tests go to MEATPolygon.
 */
using System;

namespace com.alremex.meat
{
	/// <summary>
	/// Circle collision shape centred on its location; the counterpart of MEATPolygon.
	/// </summary>
	public class MEATCircle
	{
		/// <summary>
		/// Shared point-sized circle used by MEATPolygon.ContainsPoint.
		/// </summary>
		public static MEATCircle point = new MEATCircle(0.01f);

		public MEATColor color = MEATColor.Red;

		private float radius;
		private float scale = 1f;
		private float[] loc = new float[2];
		/// <summary>
		/// One rectangle is reused by every BoundingBox read, so a box obtained earlier changes on
		/// the next read.
		/// </summary>
		private MEATRectangle bounds = new MEATRectangle();

		public MEATCircle(float radius)
		{
			this.radius = radius;
		}

		public float CentreX { get { return loc[0]; } }

		public float CentreY { get { return loc[1]; } }

		public float RadiusScaled { get { return radius * scale; } }

		public float Scale
		{
			get { return scale; }
			set { scale = value; }
		}

		public MEATRectangle BoundingBox
		{
			get
			{
				// Radius 5, scale 2 and centre (12, 0) give a box at (2, -10) that is 20 by 20.
				float r = RadiusScaled;
				bounds[0] = loc[0] - r;
				bounds[1] = loc[1] - r;
				bounds[2] = r * 2;
				bounds[3] = r * 2;
				return bounds;
			}
		}

		public MEATCircle Clone()
		{
			MEATCircle c = new MEATCircle(radius);
			c.scale = scale;
			c.SetLocation(loc[0], loc[1]);
			return c;
		}

		public void SetLocation(float x, float y)
		{
			loc[0] = x;
			loc[1] = y;
		}

		public bool ContainsPoint(float x, float y)
		{
			float dx = x - loc[0];
			float dy = y - loc[1];
			// Comparing squares avoids a square root, and a point exactly on the rim counts as
			// inside.
			return dx * dx + dy * dy <= RadiusScaled * RadiusScaled;
		}

		public Collision CollidesWith(MEATPolygon polygon)
		{
			return polygon.CollidesWith(this);
		}

		/// <summary>
		/// The axis given for each circle pushes it away from the other along the line between the
		/// centres.
		/// </summary>
		public Collision CollidesWith(MEATCircle circle)
		{
			float dx = loc[0] - circle.loc[0];
			float dy = loc[1] - circle.loc[1];
			float distance = (float)Math.Sqrt(dx * dx + dy * dy);
			float reach = RadiusScaled + circle.RadiusScaled;
			// Touching circles, whose distance equals the summed radii, report no collision.
			if (distance >= reach)
			{
				return null;
			}
			// Coinciding centres get a fixed axis (0, -1) instead of a division by zero.
			float ax = 0;
			float ay = -1;
			if (distance > 0)
			{
				ax = dx / distance;
				ay = dy / distance;
			}
			// Radius 10 at the origin against radius 5 at (12, 0) gives overlap 3 and axes (-1, 0)
			// and (1, 0).
			return new Collision(reach - distance, ax, ay, this, -ax, -ay, circle);
		}

		public void Draw(Graphics g, float h, float v)
		{
			g.SetColor(color);
			g.DrawCircle(Movie.Round(h + loc[0]), Movie.Round(v + loc[1]), Movie.Round(RadiusScaled));
		}
	}
}
