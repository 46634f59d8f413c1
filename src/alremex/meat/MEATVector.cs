/*
 * Models a 2D line segment as an origin, an endpoint and the vector between them, and keeps those
 * three arrays consistent whenever one of them is moved. Length, unit direction, normals, bounding
 * box and angle are derived lazily. Each has a recal_* flag that mutators set and the matching
 * Calculate method or getter clears, so a value is recomputed only when it is read after a change.
 * Geometry helpers project, reflect and intersect segments, either returning fresh arrays or
 * writing into arrays the caller passes in.
 */
namespace com.alremex.meat {
    public class MEATVector {
		private float[] fp_origin;
		private float[] fp_vector;
		private float[] fp_endpoint;
		private float[] fp_left_normal;
		private float[] fp_right_normal;
		private float[] fp_normalized;
		private float[] fp_bounds;

		private float fp_length;
		private float fp_angle;

		/// <summary>
		/// Dirty flags: true means the cached value above is stale and is rebuilt on the next read.
		/// </summary>
		private bool recal_normal;
		private bool recal_normalized;
		private bool recal_length;
		private bool recal_angle;
		private bool recal_bounds;

		public const double RADIANS_TO_DEGREES = 180.0/System.Math.PI;
		public const double DEGREES_TO_RADIANS = System.Math.PI/180.0;

		public MEATVector():
			this(0f,0f,0f,0f){}

		public MEATVector(float x, float y):
			this(0f,0f,x,y){}

		/// <summary>
		/// The vector is always endpoint minus origin. All caches start empty, so every flag starts
		/// true.
		/// </summary>
		public MEATVector(float x1, float y1, float x2, float y2) {
			fp_origin = new float[]{x1,y1};
			fp_endpoint = new float[]{x2,y2};
			fp_vector = new float[]{x2-x1,y2-y1};
			fp_left_normal = new float[2];
			fp_right_normal = new float[2];
			fp_normalized = new float[2];
			fp_bounds = new float[4];

			recal_normal = true;
			recal_normalized = true;
			recal_length = true;
			recal_bounds = true;
			recal_angle = true;
		}

		public static float ToRadians(float fp_deg) {
			return (float)(fp_deg*DEGREES_TO_RADIANS);
		}

		public static float ToDegrees(float fp_r) {
			return (float)(fp_r*RADIANS_TO_DEGREES);
		}

		/// <summary>
		/// Returns degrees in [0, 360): 0 when the end lies at a smaller y straight ahead, 90 when
		/// it lies to the right. For example, (0,0) to (1,-1) gives 45, and (0,0) to (-1,-1) gives
		/// 315.
		/// </summary>
		public static float FindAngle(float ox, float oy, float dx, float dy) {
			dx = dx-ox;
			dy = dy-oy;
			// y is negated so that a smaller y counts as the positive direction for the
			// arctangent.
			dy = -dy;
			if(dy==0f) {
				// A horizontal vector gives 90 when pointing right. Pointing left, or having zero
				// length, gives 270.
				return dx>0f ? 90f : 270f;
			} else {
				double a = System.Math.Atan(dx/dy);
				// Atan alone only spans -90..90 degrees, so half a turn is added when the vector
				// points toward larger y. For example, dx=0 with original dy=1 gives 0+180 = 180.
				if(dy<0f) a += System.Math.PI;
				float deg = ToDegrees((float)a);
				if(deg<0f) deg+= 360f;
				return deg;
			}
		}

		/// <summary>
		/// Keeps the origin and places the endpoint at origin plus (x, y).
		/// </summary>
		public void SetVector(float x, float y) {
			SetVector(fp_origin[0],fp_origin[1],fp_origin[0]+x,fp_origin[1]+y);
		}

		public void SetVector(float x1, float y1, float x2, float y2) {
			fp_origin[0] = x1;
			fp_origin[1] = y1;
			fp_endpoint[0] = x2;
			fp_endpoint[1] = y2;
			fp_vector[0] = x2-x1;
			fp_vector[1] = y2-y1;

			// Every derived value depends on the vector, so all five caches are invalidated.
			recal_normal = true;
			recal_normalized = true;
			recal_length = true;
			recal_bounds = true;
			recal_angle = true;
		}

		public float Length {
			get {
				if(recal_length) CalculateLength();
				return fp_length;
			}
			// Rescales along the current direction. For example, vector (3,4) with Length set to
			// 10 gives unit (0.6,0.8) and then (6,8). The value is stored and its flag cleared
			// after SetVector, so no square root is taken.
			set {
				if(Length==value) return;
				fp_normalized = Normalized;
				SetVector(fp_normalized[0]*value,fp_normalized[1]*value);
				fp_length = value;
				recal_length = false;
			}
		}

		/// <summary>
		/// Translates the segment so the endpoint lands on the point, keeping the vector unchanged.
		/// </summary>
		public void SetEndPoint(float fp_x, float fp_y) {
			SetOrigin(fp_x-fp_vector[0],fp_y-fp_vector[1]);
		}

		/// <summary>
		/// Keeps the origin fixed and changes the vector so the endpoint lands on the point.
		/// </summary>
		public void MoveEndPoint(float fp_x, float fp_y) {
			SetVector(fp_x-fp_origin[0],fp_y-fp_origin[1]);
		}

		public void SetOrigin(float fp_x, float fp_y) {
			fp_origin[0] = fp_x;
			fp_origin[1] = fp_y;
			// The vector is unchanged here, so only the bounds need recomputing.
			fp_endpoint[0] = fp_origin[0]+fp_vector[0];
			fp_endpoint[1] = fp_origin[1]+fp_vector[1];

			recal_bounds = true;
		}

		public void MoveOrigin(float fp_x, float fp_y) {
			// The endpoint is saved first because SetOrigin rewrites it from the old vector.
			float ex = fp_endpoint[0];
			float ey = fp_endpoint[1];

			SetOrigin(fp_x,fp_y);
			SetVector(ex-fp_x,ey-fp_y);
		}

		/// <summary>
		/// Scales both points about coordinate (0,0), not about the origin. For example,
		/// (1,1)-(2,3) scaled by 2 becomes (2,2)-(4,6) with vector (2,4).
		/// </summary>
		public void Scale(float fp_scale) {
			fp_origin[0] *= fp_scale;
			fp_origin[1] *= fp_scale;
			fp_endpoint[0] *= fp_scale;
			fp_endpoint[1] *= fp_scale;
			fp_vector[0] = fp_endpoint[0]-fp_origin[0];
			fp_vector[1] = fp_endpoint[1]-fp_origin[1];

			recal_length = true;
			recal_bounds = true;
			recal_normal = true;
			recal_normalized = true;
			recal_angle = true;
		}

		public void Rotate(float fp_deg) {
			float fp_angle = ToRadians(fp_deg);
			float fp_sin = (float)System.Math.Sin(fp_angle);
			float fp_cos = (float)System.Math.Cos(fp_angle);
			Rotate(fp_sin,fp_cos);
		}

		/// <summary>
		/// Applies the standard rotation matrix to both points about coordinate (0,0). Rotation
		/// keeps the length, so the length cache is left valid.
		/// </summary>
		public void Rotate(float fp_sin, float fp_cos) {
			float x = fp_cos*fp_origin[0]-fp_sin*fp_origin[1];
			float y = fp_sin*fp_origin[0]+fp_cos*fp_origin[1];
			fp_origin[0] = x;
			fp_origin[1] = y;
			x = fp_cos*fp_endpoint[0]-fp_sin*fp_endpoint[1];
			y = fp_sin*fp_endpoint[0]+fp_cos*fp_endpoint[1];
			fp_endpoint[0] = x;
			fp_endpoint[1] = y;
			fp_vector[0] = fp_endpoint[0]-fp_origin[0];
			fp_vector[1] = fp_endpoint[1]-fp_origin[1];

			recal_bounds = true;
			recal_normal = true;
			recal_normalized = true;
		}

		public float DotProduct(MEATVector v) {
			return DotProduct(v.fp_vector);
		}

		public float DotProduct(float[] v) {
			return fp_vector[0]*v[0] + fp_vector[1]*v[1];
		}

		public float DotProduct(float vx, float vy) {
			return fp_vector[0]*vx+fp_vector[1]*vy;
		}

		public static float DotProduct(float[] v1, float[] v2) {
			return v1[0]*v2[0]+v1[1]*v2[1];
		}

		/// <summary>
		/// Computes (this · v̂) v̂, the component of this vector along v's direction, in a new
		/// array. A zero-length vector gives (0,0).
		/// </summary>
		public float[] ProjectOnto(MEATVector v) {
			float fp_length = Length;
			float[] fp_result = new float[2];
			if(fp_length == 0) return fp_result;
			float[] fp_vector = v.Normalized;
			float fp_size = this.DotProduct(fp_vector);
			fp_result[0] = fp_size*fp_vector[0];
			fp_result[1] = fp_size*fp_vector[1];
			return fp_result;
		}

		/// <summary>
		/// Same as ProjectOnto, but along v's left normal, giving the component perpendicular to v.
		/// </summary>
		public float[] ProjectOntoNormalOf(MEATVector v) {
			float fp_length = Length;
			float[] fp_result = new float[2];
			if(fp_length == 0) return fp_result;
			float[] fp_vector = v.LeftNormal;
			float fp_size = this.DotProduct(fp_vector);
			fp_result[0] = fp_size*fp_vector[0];
			fp_result[1] = fp_size*fp_vector[1];
			return fp_result;
		}

		/// <summary>
		/// v_n is used as given, so the result is a true projection only when v_n has length 1.
		/// </summary>
		public float[] ProjectOnto(float[] v_n) {
			float fp_length = Length;
			float[] fp_result = new float[2];
			if(fp_length == 0) return fp_result;
			float fp_size = this.DotProduct(v_n);
			fp_result[0] = fp_size*v_n[0];
			fp_result[1] = fp_size*v_n[1];
			return fp_result;
		}

		/// <summary>
		/// Returns a new array with each component multiplied by n.
		/// </summary>
		public float[] CrossProduct(float n) {
			return new float[]{fp_vector[0]*n,fp_vector[1]*n};
		}

		/// <summary>
		/// Add and Subtract return new arrays and modify neither vector.
		/// </summary>
		public float[] Add(MEATVector v) {
			return new float[]{fp_vector[0]+v.fp_vector[0],fp_vector[1]+v.fp_vector[1]};
		}

		public float[] Subtract(MEATVector v) {
			return new float[]{fp_vector[0]-v.fp_vector[0],fp_vector[1]-v.fp_vector[1]};
		}

		public float[] Inverted {
			get {
				return new float[]{-fp_vector[0],-fp_vector[1]};
			}
		}

		/// <summary>
		/// Returns the cached array itself, not a copy. A zero vector yields (0,0).
		/// </summary>
		public float[] Normalized {
			get {
				if(recal_normalized) CalculateNormalized();
				return fp_normalized;
			}
		}

		public void Invert() {
			SetVector(-fp_vector[0],-fp_vector[1]);
		}

		public void Normalize() {
			// The unit values are read before SetVector marks them stale. A zero vector stays
			// zero.
			if(recal_normalized) CalculateNormalized();
			SetVector(fp_normalized[0],fp_normalized[1]);
		}

		/// <summary>
		/// Vector, Origin and EndPoint return the live arrays. Writing their elements directly
		/// skips the flag resets that the setters perform.
		/// </summary>
		public float[] Vector {
			get {
				return fp_vector;
			}
			set {
				SetVector(value[0],value[1]);
			}
		}

		public float[] Origin {
			get {
				return fp_origin;
			}
			set {
				SetOrigin(value[0],value[1]);
			}
		}

		public float[] EndPoint {
			get {
				return fp_endpoint;
			}
			set {
				SetEndPoint(value[0],value[1]);
			}
		}

		/// <summary>
		/// The left normal is the unit direction turned as (-y, x) and the right normal as (y, -x).
		/// For example, a direction of (1,0) gives (0,1) and (0,-1).
		/// </summary>
		public float[] LeftNormal {
			get {
				if(recal_normal) CalculateNormal();
				return fp_left_normal;
			}
		}

		public float[] RightNormal {
			get {
				if(recal_normal) CalculateNormal();
				return fp_right_normal;
			}
		}

		/// <summary>
		/// Layout is [min x, min y, width, height].
		/// </summary>
		public float[] Bounds {
			get {
				if(recal_bounds) CalculateBounds();
				return fp_bounds;
			}
		}

		public float Angle {
			get {
				if(recal_angle) {
					fp_angle = FindAngle(fp_origin[0],fp_origin[1],fp_endpoint[0],fp_endpoint[1]);
				}
				return fp_angle;
			}
			// Keeps the length and sets x = L·sin(a) and y = L·sin(a−90) = −L·cos(a), the inverse
			// of FindAngle. For example, angle 90 with length 5 gives (5,0). recal_angle is
			// cleared after SetVector so that the assigned angle is kept.
			set {
				fp_angle = value;
				float radians = ToRadians(fp_angle%360); //Magic sine line
				float sine = (float)System.Math.Sin(radians);
				sine = Length*sine;
				radians = ToRadians((fp_angle-90f)%360); //Magic cos line
				float cos = (float)System.Math.Sin(radians);
				cos = Length*cos;
				SetVector(sine,cos);
				recal_angle = false;
			}
		}

		public override string ToString() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("\n");
			sb.Append("Origin\t["+fp_origin[0]+", "+fp_origin[1]+"]\n");
			sb.Append("Vector\t["+fp_vector[0]+", "+fp_vector[1]+"]\n");
			sb.Append("Endpoint\t["+fp_endpoint[0]+", "+fp_endpoint[1]+"]");
			sb.Append("Length\t"+Length);
			return sb.ToString();
		}

		private void CalculateLength() {
			// A zero vector skips the square root.
			if(fp_vector[0] == 0f && fp_vector[1] == 0f) {
				fp_length = 0f;
				recal_length = false;
				return;
			}
			fp_length = (float)System.Math.Sqrt(fp_vector[0]*fp_vector[0] + fp_vector[1]*fp_vector[1]);
			recal_length = false;
			
		}

		private void CalculateNormalized() {
			float l = Length;
			// For zero length the flag is left set, so the check repeats on every read.
			if(l == 0f) {
				fp_normalized[0] = 0f;
				fp_normalized[1] = 0f;
				return;
			}
			fp_normalized[0] = fp_vector[0]/l;
			fp_normalized[1] = fp_vector[1]/l;
			recal_normalized = false;
		}
		
		private void CalculateNormal() {
			// Both normals are built from the unit direction, so they have length 1 unless the
			// vector is zero.
			float[] n = Normalized;
			fp_left_normal[0] = -n[1];
			fp_left_normal[1] = n[0];
			fp_right_normal[0] = n[1];
			fp_right_normal[1] = -n[0];
			recal_normal = false;
		}

		private void CalculateBounds() {
			fp_bounds[0] = (fp_origin[0]<fp_endpoint[0]) ? fp_origin[0] : fp_endpoint[0];
			fp_bounds[1] = (fp_origin[1]<fp_endpoint[1]) ? fp_origin[1] : fp_endpoint[1];
			fp_bounds[2] = System.Math.Abs(fp_vector[0]);
			fp_bounds[3] = System.Math.Abs(fp_vector[1]);
			recal_bounds = false;
		}

		/// <summary>
		/// Intersects this segment, with its vector scaled by fp_time when fp_time is below 1,
		/// against segment v. On a hit it writes the point into fp_intersection and returns t along
		/// this segment, otherwise it returns -1. For example, (0,0)+(2,0) against (1,-1)+(0,2)
		/// gives det 4, s=0.5, t=0.5 and the point (1,0).
		/// </summary>
		public float Intersection(float[] fp_intersection, MEATVector v, float fp_time) {
			float vx,vy;
			if(fp_time<1f) {
				vx = fp_vector[0]*fp_time;
				vy = fp_vector[1]*fp_time;
			} else {
				vx = fp_vector[0];
				vy = fp_vector[1];
			}
			float v2x = v.fp_vector[0];
			float v2y = v.fp_vector[1];
			
			/* calculate determinant */
			float det;
			// det is the 2D cross product. Zero means parallel lines or a zero-length vector.
			det = -v2x*vy + vx*v2y;
			/* parallel */
			if(det == 0f) return -1f;

			float s;
			float t;
			s = (-vy*(fp_origin[0]-v.fp_origin[0]) + vx*(fp_origin[1]-v.fp_origin[1]))/det;
			t = (v2x*(fp_origin[1]-v.fp_origin[1]) -  v2y*(fp_origin[0]-v.fp_origin[0]))/det;

			// Both parameters must lie in [0,1] so that the point lies on both segments. On a miss
			// fp_intersection is left untouched.
			if((t>=0.0f) && (t<=1.0f) && (s>=0.0f) && (s<=1.0f)) {
				fp_intersection[0] = fp_origin[0]+(t*vx);
				fp_intersection[1] = fp_origin[1]+(t*vy);
				return t;
			}
			return -1f;
		}

		/// <summary>
		/// Scratch arrays reused by every Reflection call instead of allocating each time.
		/// </summary>
		private float[] proj_w = new float[2];
		private float[] proj_wn = new float[2];
		/// <summary>
		/// Reflects this vector across the line of v: the component along v is kept and the
		/// component along v's normal is negated. For example, (1,1) against v=(1,0) gives (1,-1).
		/// </summary>
		public void Reflection(float[] fp_result, MEATVector v) {
			float[] N = v.LeftNormal;
			/* DN/|DN| */
			float[] DNorm = v.Normalized;
			/* V(DN/|DN|) */
			float scalar = DotProduct(DNorm);
			proj_w[0] = scalar*DNorm[0];
			proj_w[1] = scalar*DNorm[1];
			scalar = DotProduct(N);
			proj_wn[0] = scalar*N[0];
			proj_wn[1] = scalar*N[1];
			proj_wn[0] *= -1f;
			proj_wn[1] *= -1f;
			fp_result[0] = proj_w[0]+proj_wn[0];
			fp_result[1] = proj_w[1]+proj_wn[1];
		}

		/// <summary>
		/// h negates x and v negates y. With both false the vector is unchanged.
		/// </summary>
		public void reverse(bool h, bool v) {
			if(h && v) {
				SetVector(-fp_vector[0],-fp_vector[1]);
			} else if(h) {
				SetVector(-fp_vector[0],fp_vector[1]);
			} else if(v) {
				SetVector(fp_vector[0],-fp_vector[1]);
			}
		}

		public void Draw(Graphics g, float h, float v) {
			// The offsets are added before rounding, so the segment is drawn translated by (h, v).
			g.DrawLine(Movie.Round(fp_origin[0]+h),Movie.Round(fp_origin[1]+v),Movie.Round(fp_endpoint[0]+h),Movie.Round(fp_endpoint[1]+v));
		}

		/// <summary>
		/// Index 0 is x and 1 is y. Writes go through SetVector, so the origin is kept and the
		/// caches reset. Any other index throws.
		/// </summary>
		public float this[int key] {
			get {
				if(key<0||key>=2) throw new System.Exception("Illegal Index "+key+" in vector.");
				return fp_vector[key];
			}
			set {
				if(key==0) {
					SetVector(value,fp_vector[1]);
				} else if(key==1) {
					SetVector(fp_vector[0],value);
				} else {
					throw new System.Exception("Illegal Index "+key+" in vector.");
				}
			}
		}
	}
}
