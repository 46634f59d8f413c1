using System;

namespace com.alremex.meat {
	/// <summary>
	/// A polygon. Can be non-convex, provided you aren't doing any collision checks - collision checks only support convex polygons.
	/// <p/>
	/// You can create a rectangular polygon by specifying a single float[] of 4 elements
	/// </summary>
	public class MEATPolygon {
		private float[][] points; // only stored for recalculations
		private MEATVector[] sides;
		private MEATVector[] corners;
		private MEATRectangle bounds;
		private float rotation;
		private float scale_x;
		private float scale_y;
		private bool is_rect;
		private bool recal;
		private float[] axis_a;
		private float[] axis_b;
		private object object_a;
		private object object_b;
		private float[] loc = new float[2];
		private VertexOverlap min_overlap = new VertexOverlap();
		private MEATVector circle_axis = new MEATVector();
		private MEATVector circle_ctr = new MEATVector();
		/// <summary>
		/// MEATColor used when debug-drawing this polygon (drawing normals and projections)
		/// </summary>
		public MEATColor color = MEATColor.Red;

		/// <summary>
		/// Represents a closed polygon, defined by a list of coordinate pairs
		/// </summary>
		/// <param name="points">
		/// coordinate pairs defining vertices in the polygon. Must all be convex.
		/// </param>
		public MEATPolygon(float[][] points) {
			this.rotation = 0;
			this.scale_x = 1f;
			this.scale_y = 1f;
			this.points = points;
			this.is_rect = false;
			this.bounds = new MEATRectangle();
			InitVectorsFromPoints();
			CalculateBounds();
		}

		/// <summary>
		/// Represents an axis-lined rectangle with the given dimensions - doesn't support collision detection
		/// </summary>
		/// <param name="rect">
		/// A <see cref="MEATRectangle"/>
		/// </param>
		public MEATPolygon(MEATRectangle rect) : this(rect[0], rect[1], rect[2], rect[3]) {
		}

		/// <summary>
		/// Represents an axis-lined rectangle with the given dimensions - doesn't support collision detection
		/// </summary>
		public MEATPolygon(float x, float y, float width, float height) {
			this.rotation = 0;
			this.scale_x = 1f;
			this.scale_y = 1f;
			this.is_rect = true;
			this.bounds = new MEATRectangle(x,y,width,height);
			points = new float[4][];
			points[0] = new float[]{bounds [0], bounds [1]};
			points[1] = new float[]{bounds [0] + bounds[2], bounds [1]};
			points[2] = new float[]{bounds [0] + bounds[2], bounds [1] + bounds[3]};
			points[3] = new float[]{bounds [0], bounds [1] + bounds[3]};
			InitVectorsFromPoints();
			CalculateScaleAndRotation(); // this calls CalculateBounds
		}

		/// <summary>
		/// Returns a copy of this polygon.
		/// </summary>
		/// <returns>
		/// The clone.
		/// </returns>
		public MEATPolygon Clone() {
			MEATPolygon clone;
			if(!IsRect)
				clone = new MEATPolygon(this.points);
			else
				clone = new MEATPolygon(points [0] [0], points [0] [1], points [2] [0] - points [0] [0], points [3] [1] - points [0] [1]);
			clone.Rotation = this.rotation;
			clone.ScaleX = this.scale_x;
			clone.ScaleY = this.scale_y;
			clone.SetLocation(this.loc[0], this.loc[1]);
			return clone;
		}
		
		/// <summary>
		/// Sides and corners are built from the untransformed points, one pair per vertex. The last
		/// side closes the loop back to points[0], so a polygon needs at least one point; an empty
		/// array fails on the index after the loop.
		/// </summary>
		private void InitVectorsFromPoints() {
			sides = new MEATVector[points.Length];
			corners = new MEATVector[points.Length];
			for (int i = 0; i < points.Length - 1; i++) {
				sides[i] = new MEATVector(points[i][0], points[i][1], points[i+1][0], points[i+1][1]);
				corners[i] = new MEATVector(points[i][0], points[i][1]);
			}
			sides[points.Length - 1] = new MEATVector(points[points.Length - 1][0], points[points.Length - 1][1], points[0][0], points[0][1]);
			corners[points.Length - 1] = new MEATVector(points[points.Length - 1][0], points[points.Length - 1][1]);
		}
		
		/// <summary>
		/// Rebuilds corners and sides from the stored points. Order is scale, then rotate about the
		/// local origin (0,0), then translate by loc. For example, scale 2 and rotation 90 turn
		/// point (1,0) into (0,2) before the location is added.
		/// </summary>
		private void CalculateScaleAndRotation() {
			float rads, rot_x_sin, rot_x_cos;
			float rot_y_sin;
			rot_x_cos = 1;
			rot_y_sin = 0;
			if (rotation != 0) {
				rads = MEATVector.ToRadians(rotation);
				rot_y_sin = (float) System.Math.Sin(rads);
				rot_x_cos = (float) System.Math.Cos(rads);
			}
			for (int i = 0; i < points.Length; i++) {
				float x = points[i][0];
				float y = points[i][1];
				x *= scale_x;
				y *= scale_y;
				if (rotation != 0) {
					MEATPolygon.RotatePoint(ref x, ref y, rot_y_sin, rot_x_cos);
				}
				corners[i].MoveEndPoint(x, y);
				// Each transformed point is the origin of side i and the end of side i-1. The last
				// side's end is set after the loop from side 0's origin.
				sides[i].MoveOrigin(x, y);
				if (i > 0)
					sides [i-1].MoveEndPoint(x, y);
			}
			sides[sides.Length-1].MoveEndPoint(sides[0].Origin[0], sides[0].Origin[1]);
			CalculateBounds();
			float cur_x = loc[0];
			float cur_y = loc[1];
			// Corners and sides now hold untranslated coordinates, so loc is cleared first.
			// Otherwise SetLocation would return early on the same location, or subtract an offset
			// that was never applied.
			loc[0] = loc[1] = 0f;
			SetLocation(cur_x, cur_y);
			recal = false;
		}
		
		/// <summary>
		/// Standard 2D rotation by the angle whose sine and cosine are given. With sin=1 and cos=0,
		/// (1,0) becomes (0,1).
		/// </summary>
		public static void RotatePoint(ref float fp_x, ref float fp_y, float fp_sin, float fp_cos) {
			float tx = (fp_cos * fp_x) - (fp_sin * fp_y);
			float ty = (fp_sin * fp_x) + (fp_cos * fp_y);
			fp_x = tx;
			fp_y = ty;
		}
		
		/// <summary>
		/// Bounds come from the corner end points, so they follow scale, rotation and location at
		/// the time of the call. Here y grows downward, so min_y is the top.
		/// </summary>
		private void CalculateBounds() {
			// top-left
			float min_x, min_y;
			min_x = min_y = float.MaxValue;
			// bottom-right
			float max_x, max_y;
			max_x = max_y = float.MinValue;
			foreach (MEATVector mv in corners) {
				float[] ep = mv.EndPoint;
				if (ep[0] < min_x)
					min_x = ep[0];
				if (ep[0] > max_x)
					max_x = ep[0];
				if (ep[1] < min_y)
					min_y = ep[1];
				if (ep[1] > max_y)
					max_y = ep[1];
			}
			bounds[0] = min_x;
			bounds[1] = min_y;
			bounds[2] = max_x - min_x;
			bounds[3] = max_y - min_y;
		}
		
		private void ProjectOntoNormalOf(MEATVector mv, out float min_x, out float min_y, out float max_x, out float max_y) {
			ProjectOnto(mv, out min_x, out min_y, out max_x, out max_y, true);
		}
		
		/// <summary>
		/// Projects every corner onto mv, or onto its left normal when normal is true, and keeps
		/// the extreme projected points. Coordinates are sign-flipped by the axis direction so that
		/// "smaller" follows the axis. Results are flipped back and each pair is ordered so min
		/// &lt;= max per coordinate.
		/// </summary>
		private void ProjectOnto(MEATVector mv, out float min_x, out float min_y, out float max_x, out float max_y, bool normal) {
			if (recal)
				CalculateScaleAndRotation();
			int mx, my;
			float[] vec = !normal ? mv.Vector : mv.LeftNormal;
			mx = vec [0] < 0 ? -1 : 1;
			my = vec [1] < 0 ? -1 : 1;
			float[] proj;
			float proj_x, proj_y;
			min_x = min_y = float.MaxValue;
			max_x = max_y = float.MinValue;
			for (int i = 0; i < corners.Length; i++) {
				if (normal)
					proj = corners [i].ProjectOntoNormalOf(mv);
				else
					proj = corners [i].ProjectOnto(mv);
				proj_x = proj [0] * mx;
				proj_y = proj [1] * my;
				// Min and max are tracked as whole points, so x and y always come from the same
				// corner. The checks use OR, so either coordinate can replace the point.
				if (proj_x < min_x || proj_y < min_y) {
					min_x = proj_x;
					min_y = proj_y;
				}
				if (proj_x > max_x || proj_y > max_y) {
					max_x = proj_x;
					max_y = proj_y;
				}
			}
			min_x *= mx;
			min_y *= my;
			max_x *= mx;
			max_y *= my;
			if (min_x > max_x) {
				float tmp = max_x;
				max_x = min_x;
				min_x = tmp;
			}
			if (min_y > max_y) {
				float tmp = max_y;
				max_y = min_y;
				min_y = tmp;
			}
		}

		/// <summary>
		/// Detects a collision with the given circle.
		/// </summary>
		/// <param name="circle">
		/// A <see cref="MEATCircle"/>
		/// </param>
		/// <returns>
		/// A Collision if a collision is present (may contain null member data in certain cases)
		/// <br/><p>null if no collision is present</p>
		/// </returns>
		public Collision CollidesWith(MEATCircle circle) {
			if (recal)
				CalculateScaleAndRotation();
			if (!BoundingBox.Intersects(circle.BoundingBox))
				return null;
			// find the corner with the least L (sum of coordinates) distance from circle's centre
			min_overlap.overlap_squared = float.MaxValue;
			float least_dist, least_x, least_y;
			least_dist = least_x = least_y = float.MaxValue;
			float cur_dist;
			for (int i = 0; i < corners.Length; i++) {
				MEATVector mv = corners [i];
				cur_dist = Math.Abs(mv.EndPoint[0] - circle.CentreX) + Math.Abs(mv.EndPoint[1] - circle.CentreY);
				if (cur_dist < least_dist) {
					least_dist = cur_dist;
					least_x = mv.EndPoint [0];
					least_y = mv.EndPoint [1];
				}
			}
			// create a vector axis from that corner to the circle's centre
			circle_axis.MoveOrigin(least_x, least_y);
			circle_axis.MoveEndPoint(circle.CentreX, circle.CentreY);
			circle_ctr.MoveEndPoint(circle.CentreX, circle.CentreY);
			float p_min_x, p_min_y, p_max_x, p_max_y, proj_p_bounds_min_x, proj_p_bounds_min_y, proj_p_bounds_max_x, proj_p_bounds_max_y;
			// project circle onto axis
			float[] proj, rad;
			proj = circle_ctr.ProjectOnto(circle_axis);
			rad = circle_axis.Normalized;
			// The circle's extent on the axis is its projected centre plus or minus the radius
			// along the unit axis. least_x/y and p_min_x/y are reused here as the circle's min and
			// max.
			least_x = proj [0] - Math.Abs(rad [0] * circle.RadiusScaled);
			least_y = proj [1] - Math.Abs(rad [1] * circle.RadiusScaled);
			p_min_x = proj [0] + Math.Abs(rad [0] * circle.RadiusScaled);
			p_min_y = proj [1] + Math.Abs(rad [1] * circle.RadiusScaled);
			// project polygon onto axis
			ProjectOnto(circle_axis, out proj_p_bounds_min_x, out proj_p_bounds_min_y, out proj_p_bounds_max_x, out proj_p_bounds_max_y, false);
			// The axis passed to SATAxisTest is the right normal placed at the origin. Its Vector
			// decides which coordinate is compared, and its normals give the push-out axes.
			rad = circle_axis.RightNormal;
			circle_axis.MoveOrigin(0, 0);
			circle_axis.MoveEndPoint(rad [0], rad [1]);
			if (!SATAxisTest(circle, this, least_x, least_y, p_min_x, p_min_y, proj_p_bounds_min_x, proj_p_bounds_min_y, proj_p_bounds_max_x, proj_p_bounds_max_y, circle_axis))
				return null;
			// do a SAT test on each axis
			foreach (MEATVector axis in sides) {
				ProjectOntoNormalOf(axis, out least_x, out least_y, out p_min_x, out p_min_y);
				proj = circle_ctr.ProjectOntoNormalOf(axis);
				rad = axis.LeftNormal;
				proj_p_bounds_min_x = proj [0] - Math.Abs(rad [0] * circle.RadiusScaled);
				proj_p_bounds_min_y = proj [1] - Math.Abs(rad [1] * circle.RadiusScaled);
				proj_p_bounds_max_x = proj [0] + Math.Abs(rad [0] * circle.RadiusScaled);
				proj_p_bounds_max_y = proj [1] + Math.Abs(rad [1] * circle.RadiusScaled);
				if (!SATAxisTest(this, circle, least_x, least_y, p_min_x, p_min_y, proj_p_bounds_min_x, proj_p_bounds_min_y, proj_p_bounds_max_x, proj_p_bounds_max_y, axis))
					return null;
			}
			// Overlap and axes come from the axis with the smallest squared overlap seen in this
			// call. The square roots are taken only once, at the end.
			min_overlap.CalculateSqrts();
			return new Collision(min_overlap.overlap, axis_a [0], axis_a [1], object_a, axis_b [0], axis_b [1], object_b);
		}

		/// <summary>
		/// Detects a collision with another polygon
		/// </summary>
		/// <param name="polygon">
		/// A <see cref="MEATPolygon"/>
		/// </param>
		/// <returns>
		/// A Collision if one is present.
		/// <br/><p>null if no collision is found.</p>
		/// </returns>
		public Collision CollidesWith(MEATPolygon polygon) {
			if (recal)
				CalculateScaleAndRotation();
			// The minimum is reset before the bounding-box early return, so a stale overlap from
			// an earlier call never leaks into this result.
			min_overlap.overlap_squared = float.MaxValue;
			if (!bounds.Intersects(polygon.BoundingBox))
				return null;
			// Both polygons' side normals must separate nothing. A single separating axis ends the
			// test with null, which is why convex shapes are required.
			if (!SATTest(this, polygon))
				return null;
			if (!SATTest(polygon, this))
				return null;
			min_overlap.CalculateSqrts();
			return new Collision(min_overlap.overlap, axis_a [0], axis_a [1], object_a, axis_b [0], axis_b [1], object_b);
		}
		
		private bool SATTest(MEATPolygon poly1, MEATPolygon poly2) {
			float min_x, min_y, max_x, max_y, p_min_x, p_min_y, p_max_x, p_max_y;
			foreach (MEATVector axis in poly1.sides) {
				// project poly1 onto axis
				poly1.ProjectOntoNormalOf(axis, out min_x, out min_y, out max_x, out max_y);
				// project poly2 onto axis
				poly2.ProjectOntoNormalOf(axis, out p_min_x, out p_min_y, out p_max_x, out p_max_y);
				if (!SATAxisTest(poly1, poly2, min_x, min_y, max_x, max_y, p_min_x, p_min_y, p_max_x, p_max_y, axis))
					return false;
			}
			return true;
		}
		
		/// <summary>
		/// Compares two intervals on one axis. When the axis has any y component, the x coordinates
		/// of the projected points are compared, otherwise the y coordinates. Returns false when
		/// they are disjoint. On overlap it records the smallest overlap and the push-out
		/// directions.
		/// </summary>
		private bool SATAxisTest(object obj1, object obj2, float min_x, float min_y, float max_x, float max_y, float p_min_x, float p_min_y, float p_max_x, float p_max_y, MEATVector axis) {
			// test for current axis
			float min_1, max_1, min_2, max_2;
			int which;
			if (axis.Vector[1] != 0) {
				min_1 = min_x;
				max_1 = max_x;
				min_2 = p_min_x;
				max_2 = p_max_x;
				which = 0;
			} else {
				min_1 = min_y;
				max_1 = max_y;
				min_2 = p_min_y;
				max_2 = p_max_y;
				which = 1;
			}
			// Overlap covers partial overlap from either side and full containment either way.
			// Touching end points count only through the containment terms.
			if ((max_1 > min_2 && max_1 < max_2) || (min_1 < max_2 && min_1 > min_2) || 
			    (min_1 <= min_2 && max_1 >= max_2) || (min_2 <= min_1 && max_2 >= max_1)) {
					float half_width_1 = (max_x - min_x) / 2;
					float o_x_1 = min_x + half_width_1;
					float h_width_1 = (max_y - min_y) / 2;
					float o_y_1 = min_y + h_width_1;
					// Each interval is treated as a segment with a centre and a squared half
					// length. The axes are ranked by the overlap hw1 + hw2 − d; CalculateSqrts
					// works it out again for the axis kept.
					float hw_sqr_1 = half_width_1 * half_width_1 + h_width_1 * h_width_1;
					float half_width_2 = (p_max_x - p_min_x) / 2;
					float o_x_2 = p_min_x + half_width_2;
					float h_width_2 = (p_max_y - p_min_y) / 2;
					float o_y_2 = p_min_y + h_width_2;
					float hw_sqr_2 = half_width_2 * half_width_2 + h_width_2 * h_width_2;
					float width_between_c_sqr = (o_x_2 - o_x_1) * (o_x_2 - o_x_1) + (o_y_2 - o_y_1) * (o_y_2 - o_y_1);
					float overlap_sqr = (float) (Math.Sqrt(hw_sqr_1) + Math.Sqrt(hw_sqr_2) - Math.Sqrt(width_between_c_sqr));
					if (overlap_sqr < min_overlap.overlap_squared) {
						min_overlap.overlap_squared = overlap_sqr;
						min_overlap.distance_between_centres_squared = width_between_c_sqr;
						min_overlap.halfwidth_a_squared = hw_sqr_1;
						min_overlap.halfwidth_b_squared = hw_sqr_2;
						float[] left = axis.LeftNormal;
						float[] right = axis.RightNormal;
						object_a = obj1;
						object_b = obj2;
						// axis_a points from obj1 toward obj2 and axis_b is the opposite
						// direction. The sign of the normal on the compared coordinate is chosen
						// by which interval starts first.
						if (min_1 < min_2) {
							if (left [which] < 0)
								{
								axis_a = left;
								axis_b = right;
							} else
								{
								axis_a = right;
								axis_b = left;
							}
						} else {
							if (left [which] > 0)
								{
								axis_a = left;
								axis_b = right;
							} else
								{
								axis_a = right;
								axis_b = left;
							}
						}
					}
			} else
				return false;
			return true;
		}
		
		/// <summary>
		/// Sets the polygon's location to the given x/y coordinates. Note that Rectangles and Polygons will continue to 
		/// maintain their internal coordinates.
		/// </summary>
		/// <param name="x">
		/// A <see cref="System.Single"/>
		/// </param>
		/// <param name="y">
		/// A <see cref="System.Single"/>
		/// </param>
		public void SetLocation(float x, float y) {
			// Corners and sides hold translated coordinates. The old offset is removed before the
			// new one is applied, so repeated calls do not accumulate.
			if (loc [0] == x && loc [1] == y)
				return;
			bounds [0] -= loc [0];
			bounds [1] -= loc [1];
			for (int i = 0; i < sides.Length; i++) {
				sides [i].SetOrigin(sides [i].Origin [0] - loc [0], sides [i].Origin [1] - loc [1]);
				corners [i].MoveEndPoint(corners [i].EndPoint [0] - loc [0], corners [i].EndPoint [1] - loc [1]);
			}
			loc [0] = x;
			loc [1] = y;
			bounds [0] += loc [0];
			bounds [1] += loc [1];
			for (int i = 0; i < sides.Length; i++) {
				sides [i].SetOrigin(sides [i].Origin [0] + loc [0], sides [i].Origin [1] + loc [1]);
				corners [i].MoveEndPoint(corners [i].EndPoint [0] + loc [0], corners [i].EndPoint [1] + loc [1]);
			}
		}
		
		/// <summary>
		/// Determines if an (x, y) point lies within this Polygon. If this Polygon is not axis-aligned, the point is
		/// tested as a collision against a point-sized circle.
		/// </summary>
		/// <param name="x">
		/// A <see cref="System.Single"/>
		/// </param>
		/// <param name="y">
		/// A <see cref="System.Single"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool ContainsPoint(float x, float y) {
			if (recal)
				CalculateScaleAndRotation();
			if (IsAxisAlignedRect)
				return BoundingBox.ContainsPoint(x, y);
			// Uses the shared static point circle, so this call changes its location and is not
			// reentrant.
			MEATCircle.point.SetLocation(x, y);
			return (CollidesWith(MEATCircle.point) != null);
		}

		/// <summary>
		/// Gets and sets the Scale X factor.
		/// </summary>
		/// <value>
		/// The scale x.
		/// </value>
		public float ScaleX {
			get {
				return scale_x;
			}
			set {
				if (scale_x == value)
					return;
				scale_x = value;
				// Transformation is lazy: the shape is rebuilt on the next query, draw or
				// collision.
				recal = true;
			}
		}

		/// <summary>
		/// Gets and sets the Scale Y factor.
		/// </summary>
		/// <value>
		/// The scale y.
		/// </value>
		public float ScaleY {
			get {
				return scale_y;
			}
			set {
				if (scale_y == value)
					return;
				scale_y = value;
				recal = true;
			}
		}
		public float Rotation {
			get {
				return rotation;
			}
			set {
				if (rotation == value)
					return;
				rotation = value;
				recal = true;
			}
		}
		
		/// <value>
		/// The bounding box for this polygon.
		/// </value>
		public MEATRectangle BoundingBox {
			get {
				return bounds;
			}
		}
		
		/// <value>
		/// Whether this Polygon is actually an axis-aligned rectangle.
		/// </value>
		public bool IsRect {
			get {
				return is_rect;
			}
		}
		
		/// <value>
		/// Whether this Polygon is an axis-aligned rectangle.
		/// </value>
		public bool IsAxisAlignedRect {
			get {
				return is_rect && rotation == 0;
			}
		}

		/// <summary>
		/// Draws this Polygon as a series of circles connected by lines.
		/// </summary>
		/// <param name="g">
		/// A <see cref="Graphics"/>
		/// </param>
		/// <param name="h">
		/// A <see cref="System.Single"/>
		/// </param>
		/// <param name="v">
		/// A <see cref="System.Single"/>
		/// </param>
		public void Draw(Graphics g, float h, float v) {
			if (recal)
				CalculateScaleAndRotation();
			for (int i = 0; i < sides.Length; i++) {
				sides [i].Draw(g, h, v);
				g.DrawCircle(Movie.Round(corners [i].EndPoint [0] + h), Movie.Round(corners [i].EndPoint [1] + v), 2);
			}
		}
		
		public void DrawNormals(Graphics g, float h, float v) {
			if (recal)
				CalculateScaleAndRotation();
			for (int i = 0; i < sides.Length; i++) {
				float[] norm = sides [i].LeftNormal;
				g.SetColor(color);
				g.DrawLine(Movie.Round(h), Movie.Round(v), Movie.Round(h + norm[0] * 1000), Movie.Round(v + norm[1] * 1000));
			}
		}
		
		public void DrawProjections(Graphics g, MEATPolygon poly, float h, float v) {
			if (recal)
				CalculateScaleAndRotation();
			for (int i = 0; i < sides.Length; i++) {
				MEATVector mv = sides [i];
				for (int j = 0; j < poly.sides.Length; j++) {
					float min_x, min_y, max_x, max_y;
					poly.ProjectOntoNormalOf(mv, out min_x, out min_y, out max_x, out max_y);
					g.SetColor(poly.color);
					g.DrawCircle(Movie.Round(h + min_x), Movie.Round(v + min_y), 2);
					g.DrawCircle(Movie.Round(h + max_x), Movie.Round(v + max_y), 2);
				}
			}
		}
		
		public void DrawProjections(Graphics g, MEATCircle circle, float h, float v) {
			if (recal)
				CalculateScaleAndRotation();
			float min_x, min_y, max_x, max_y;
			// draw each projection onto all the lines
			float[] proj, rad;
			MEATVector mv;
			for (int i = 0; i < sides.Length; i++) {
				mv = sides [i];
				circle_ctr.MoveEndPoint(circle.CentreX, circle.CentreY);
				proj = circle_ctr.ProjectOntoNormalOf(mv);
				rad = mv.LeftNormal;
				min_x = proj [0] - rad [0] * circle.RadiusScaled;
				min_y = proj [1] - rad [1] * circle.RadiusScaled;
				max_x = proj [0] + rad [0] * circle.RadiusScaled;
				max_y = proj [1] + rad [1] * circle.RadiusScaled;
				g.SetColor(circle.color);
				g.DrawCircle(Movie.Round(h + min_x), Movie.Round(v + min_y), 2);
				g.DrawCircle(Movie.Round(h + max_x), Movie.Round(v + max_y), 2);
			}
			// draw corners and axis
			min_overlap.overlap_squared = float.MaxValue;
			float least_dist, least_x, least_y;
			least_dist = least_x = least_y = float.MaxValue;
			float cur_dist;
			foreach (MEATVector mv2 in corners) {
				cur_dist = Math.Abs(mv2.EndPoint[0] - circle.CentreX) + Math.Abs(mv2.EndPoint[1] - circle.CentreY);
				if (cur_dist < least_dist) {
					least_dist = cur_dist;
					least_x = mv2.EndPoint [0];
					least_y = mv2.EndPoint [1];
				}
			}
			circle_axis.MoveOrigin(least_x, least_y);
			circle_axis.MoveEndPoint(circle.CentreX, circle.CentreY);
			circle_ctr.MoveEndPoint(circle.CentreX, circle.CentreY);
			proj = circle_ctr.ProjectOnto(circle_axis);
			rad = circle_axis.Normalized;
			min_x = proj [0] - rad [0] * circle.RadiusScaled;
			min_y = proj [1] - rad [1] * circle.RadiusScaled;
			max_x = proj [0] + rad [0] * circle.RadiusScaled;
			max_y = proj [1] + rad [1] * circle.RadiusScaled;
			float temp_x, temp_y, temp_a, temp_b;
			ProjectOnto(circle_axis, out temp_x, out temp_y, out temp_a, out temp_b, false);
			g.SetColor(circle.color);
			circle_axis.Draw(g, 0, 0);
			g.DrawCircle(Movie.Round(h + min_x), Movie.Round(v + min_y), 2);
			g.DrawCircle(Movie.Round(h + max_x), Movie.Round(v + max_y), 2);
			g.SetColor(this.color);
			g.DrawCircle(Movie.Round(h + temp_x), Movie.Round(v + temp_y), 2);
			g.DrawCircle(Movie.Round(h + temp_a), Movie.Round(v + temp_b), 2);
		}
		
		/// <summary>
		/// Squared values are kept during the SAT loop; overlap_squared holds the overlap that ranks
		/// the axes. CalculateSqrts derives overlap = halfwidth_a + halfwidth_b − distance_between_centres.
		/// </summary>
		private struct VertexOverlap {
			internal float halfwidth_a_squared;
			internal float halfwidth_b_squared;
			internal float distance_between_centres_squared;
			internal float overlap_squared;
			internal float halfwidth_a;
			internal float halfwidth_b;
			internal float distance_between_centres;
			internal float overlap;
			internal void CalculateSqrts() {
				halfwidth_a = (float) Math.Sqrt(halfwidth_a_squared);
				halfwidth_b = (float) Math.Sqrt(halfwidth_b_squared);
				distance_between_centres = (float) Math.Sqrt(distance_between_centres_squared);
				overlap = halfwidth_a + halfwidth_b - distance_between_centres;
			}
		}
		
	}
	
}
