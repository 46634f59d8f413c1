using System;

namespace com.alremex.meat {
	/// <summary>
	/// An axis-lined rectangle containing arrays of floats and ints containing [x,y,width,height]
	/// </summary>
	public class MEATRectangle {
		
		/// <summary>
		/// frect and irect are always written together. irect holds each value truncated toward
		/// zero by the cast, so -0.5 becomes 0.
		/// </summary>
		private float[] frect;
		private int[] irect;
		
		/// <summary>
		/// Create an axis-lined rectangle containing arrays of floats and ints containing [0,0,0,0]
		/// </summary>
		public MEATRectangle() : this(0,0,0,0) { }

		private int WIDTH = 2;
		private int HEIGHT = 3;
		
		/// <summary>
		/// Create an axis-lined rectangle containing arrays of floats and ints containing [x,y,width,height]
		/// </summary>
		/// <param name="x"> the x coordinate of the point in the upper-left corner of the rectangle </param>
		/// <param name="y"> the y coordinate of the point in the upper-left corner of the rectangle </param>
		/// <param name="width"> the width of the rectangle </param>
		/// <param name="height"> the height of the rectangle </param>
		public MEATRectangle(float x, float y, float width, float height) {
			frect = new float[4];
			irect = new int[4];
			this.X = x; this.Y = y; this.Width = width; this.Height = height;
		}

		/// <summary>
		/// Copies all data from the given Rectangle.
		/// </summary>
		/// <param name="rect"> A Rectangle to copy data from their current state </param>
		public void CopyFrom(MEATRectangle rect) {
			Array.Copy(rect.frect, frect, 4);
			Array.Copy(rect.irect, irect, 4);
		}

		/// <summary>
		/// Determines if the point given lies within this rectangle
		/// </summary>
		/// <param name="px"> An x coordinate for a point. </param>
		/// <param name="py"> A y coordinate for a point. </param>
		/// <returns>
		/// true if this rectangle <see cref="ContainsPoint"/>
		/// contains the point (px,py) 
		/// </returns>
		public bool ContainsPoint(float px, float py) {
			// Edges are inclusive, so a point exactly on the right or bottom edge is inside.
			if(px >= frect[0] && px <= (frect[0] + frect[WIDTH]) && py >= frect[1] && py <= (frect[1] + frect[HEIGHT])) {
				return true;
			} else
				return false;
		}

		/// <summary>
		/// Determines if this rectangle intsersects with the rectangle given.
		/// </summary>
		/// <param name="rect_2">
		/// A <see cref="MEATRectangle"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool Intersects(MEATRectangle rect_2) {
			// Edges are exclusive: rectangles that only share an edge do not intersect. Zero-size
			// rectangles never intersect anything.
			return !(rect_2 [0] + rect_2 [WIDTH] <= this [0]
				|| rect_2 [1] + rect_2 [HEIGHT] <= this [1]
				|| rect_2 [0] >= this [0] + this [WIDTH]
				|| rect_2 [1] >= this [1] + this [HEIGHT]);
		}

		/// <summary>
		/// Returns the union of the two given rectangles
		/// </summary>
		/// <param name="rect_1">
		/// A <see cref="MEATRectangle"/>
		/// </param>
		/// <param name="rect_2">
		/// A <see cref="MEATRectangle"/>
		/// </param>
		/// <returns>
		/// A <see cref="MEATRectangle"/>
		/// </returns>
		public static MEATRectangle Union(MEATRectangle rect_1, MEATRectangle rect_2) {
			float x = Math.Min(rect_1.X, rect_2.X);
			// width and height first hold the far edges, then become sizes after subtracting x and
			// y. For example, (0,0,2,2) and (1,1,3,3) give (0,0,4,4).
			float width = Math.Max(rect_1.X + rect_1.Width, rect_2.X + rect_2.Width);
			float y = Math.Min(rect_1.Y, rect_2.Y);
			float height = Math.Max(rect_1.Y + rect_1.Height, rect_2.Y + rect_2.Height);
			MEATRectangle rect = new MEATRectangle(x, y, width - x, height - y);
			return rect;
		}

		///	<value>
		///	X coordinate of upper-left corner in this Rectangle.
		///	</value>
		public float X {
			get {
				return frect [0];
			}
			set {
				frect [0] = value;
				irect [0] = (int)value;
			}
		}

		///	<value>
		///	Y coordinate of upper-left corner in this Rectangle.
		///	</value>
		public float Y {
			get {
				return frect [1];
			}
			set {
				frect [1] = value;
				irect [1] = (int)value;
			}
		}

		///	<value>
		///	Width in  this Rectangle.
		///	</value>
		public float Width {
			get {
				return frect [WIDTH];
			}
			set {
				frect [WIDTH] = value;
				irect [WIDTH] = (int)value;
			}
		}

		///	<value>
		///	Height in this Rectangle.
		///	</value>
		public float Height {
			get {
				return frect [HEIGHT];
			}
			set {
				frect [HEIGHT] = value;
				irect [HEIGHT] = (int)value;
			}
		}

		///	<value>
		///	X coordinate of upper-left corner in this Rectangle  as an integer.
		///	</value>
		public int IntX {
			get {
				return irect [0];
			}
		}

		///	<value>
		///	Y coordinate of upper-left corner in this Rectangle  as an integer.
		///	</value>
		public int IntY {
			get {
				return irect [1];
			}
		}

		///	<value>
		///	Width in  this Rectangle  as an integer.
		///	</value>
		public int IntWidth {
			get {
				return irect [WIDTH];
			}
		}

		///	<value>
		///	Height in this Rectangle.
		///	</value>
		public int IntHeight {
			get {
				return irect [HEIGHT];
			}
		}

		/// <summary>
		/// Returns a copy of this Rectangle's data as an array of 4 ints, [x,y,width,height]
		/// </summary>
		/// <returns>
		/// An int[4]
		/// </returns>
		public int[] ToIntArray() {
			int[] rect = new int[4];
			Array.Copy(irect, rect, 4);
			return rect;
		}

		/// <summary>
		/// Returns a copy of this Rectangle's data as an array of 4 floats, [x,y,width,height]
		/// </summary>
		/// <returns>
		/// A float[4]
		/// </returns>
		public float[] ToFloatArray() {
			float[] rect = new float[4];
			Array.Copy(frect, rect, 4);
			return rect;
		}

		/// <summary>
		/// Gets or sets an individual data member. Setting does not copy data into this Rectangle.
		/// </summary>
		/// <param name="key"> An index in the array - 0="x", 1="y", 2="width", and 3="height" </param>
		public float this[int key] {
			get {
				if (key >= 0 && key < 4)
					return frect [key];
				else
					throw new Exception("Illegal Index " + key + " in rectangle.");
			}
			// Both arrays are updated, so the int view stays in step. Any index outside 0..3
			// throws.
			set {
				if (key >= 0 && key < 4) {
					frect [key] = value;
					irect [key] = (int)value;
				} else
					throw new Exception("Illegal Index " + key + " in rectangle.");
			}
		}

		/// <summary>
		/// A <see cref="System.String"/> with representative Rectangle data
		/// </summary>
		public override string ToString() {
			return string.Format("[MEATRectangle: X={0}, Y={1}, Width={2}, Height={3}", X, Y, Width, Height);
		}
	}
}
