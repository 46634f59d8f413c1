
namespace com.alremex.meat.legacy {
    public class Elipse : LegacyMotion {
		/// <summary>
		/// Constant representing the fixed velocity property of the Motion.
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) and getProperty(int) Methods.</example>
		/// <category>Elipse Motion</category>
		public const int FP_VELOCITY = 10220220;

		int fp_velocity;
		int fp_loc;
		int last_vel;

		/// <summary>
		/// Constant representing the degree property for Motion
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) and getProperty(int) Methods.</example>
		/// <category>Elipse Motion</category>
		public const int DEGREES = 1022021;

		/// <summary>
		/// Constant representing the radius property for Motion.
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) and getProperty(int) Methods.</example>
		/// <category>Elipse Motion</category>
		public const int FP_RADIUS = 1022022;
		/// <summary>
		/// Constant representing the fixed center point property for Motion.
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) and getProperty(int) Methods.</example>
		/// <category>Elipse Motion</category>
		public const int FP_CENTER = 1022023;
		internal const int FP_LOCATION = 1411021;
		/// <summary>
		/// Constant representing the center point property for Motion.
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) and getProperty(int) Methods.</example>
		/// <category>Elipse Motion</category>
		public const int CENTER = 703031;

		/// <summary>
		/// Runs once before this class is first used, so the sine tables exist when resetLocation
		/// and Update call FP.sin.
		/// </summary>
		static Elipse() {
            // Load trig tables, required before calling the trigonometric methods in FP.
            FP.initTrig();
        }

        /// <summary>
        /// -1 means not set yet, so Initialize only fills in defaults for values still at -1.
        /// </summary>
        private int fp_degrees = -1;
		private int fp_centre = -1;
		private int fp_radius = -1;

		private int last_loc = int.MaxValue;
		private int centre;

		/// <summary>
        /// Default constructor for the Elipse Class.
        /// </summary>
        /// <example>var elipse = new Elipse(sprite, Directions.Vertical);</example>
        /// <param name="s">Sprite is a container that holds sprites and this is the container for this sprite. The sprite can be null during construction.</param>
        /// <category>Motion</category>
        public Elipse(Sprite s, Directions direction)
            : base(s, (16)) {
        }

        /// <summary>
        /// Passes the int direction on without change, unlike the other constructor, which always
        /// passes 16.
        /// </summary>
        public Elipse(Sprite s, int direction)
            : base(s, direction) {
        }

		/// <summary>
        /// This method Initializes the sprite that contains this Motion.
        /// </summary>
        /// <param name="direction">This the direction assigned to the Motion (horizontal or vertical) and dictates the type of values the Motion displaces.</param>
        /// <example>var elipse = new Elipse(sprite, Directions.Vertical);elipse.Initialize(sprite, Directions.Vertical);</example>
        /// <category>Elipse Motion</category>
		public override void Initialize(Sprite sprite, Directions direction) {
			base.Initialize(sprite, direction);
			if (direction == Directions.Horizontal) {
				if (fp_degrees == -1) {
					fp_degrees = FP.toFP(0);
				}
				if (fp_centre == -1) {
					fp_centre = FP.toFP(Movie.Round(sprite.loc[0]));
					centre = Movie.Round(sprite.loc[0]);
				}
			} else {
				if (fp_degrees == -1) {
					// Vertical motion starts at 90 degrees, so sin gives 1 and the sprite starts
					// one radius past the centre.
					fp_degrees = FP.toFP(90);
				}
				if (fp_centre == -1) {
					fp_centre = FP.toFP(Movie.Round(sprite.loc[1]));
					centre = Movie.Round(sprite.loc[1]);
				}
			}
			if (fp_radius == -1) {
				fp_radius = 0;
			}
			resetLocation();
		}

		private void resetLocation() {
			if (sprite == null) {
				return;
			}
			int position;
			// Degrees are fixed point and are turned into fixed point radians before the table
			// lookup in FP.sin.
			int radians = FP.toRadians(fp_degrees);

			radians = FP.sin(radians);
			radians = FP.mul(fp_radius, radians);
			fp_loc = fp_centre + radians;

			position = FP.toIntRounded(fp_loc);
			if (direction == Directions.Horizontal) {
				sprite.loc[0] = position;
			} else {
				sprite.loc[1] = position;
			}
			last_loc = position;
			// Clearing last_vel means the next Update cannot report a turning point from the jump
			// made here.
			last_vel = 0;
		}

		public sealed override bool setProperty(int property, int value) {
			switch (property) {
				case DEGREES:
					// The degree is reduced modulo 360; a negative value stays negative.
					fp_degrees = FP.toFP(value % 360);
					resetLocation();
					return true;
				case FP_RADIUS:
					fp_radius = value;
					// The limits are whole pixels at centre minus and plus the radius, worked out
					// again whenever the radius or centre changes.
					min_limit = FP.toInt(fp_centre - fp_radius);
					max_limit = FP.toInt(fp_centre + fp_radius);
					resetLocation();
					return true;
				case FP_CENTER:
					fp_centre = value;
					centre = FP.toInt(value);
					min_limit = FP.toInt(fp_centre - fp_radius);
					max_limit = FP.toInt(fp_centre + fp_radius);
					resetLocation();
					return true;
				case CENTER:
                    centre = value;
					fp_centre = FP.toFP(value);
					min_limit = FP.toInt(fp_centre - fp_radius);
					max_limit = FP.toInt(fp_centre + fp_radius);
					resetLocation();
					return true;
				case VELOCITY:
					fp_velocity = FP.toFP(value);
					return true;
				case FP_VELOCITY:
					fp_velocity = value;
					return true;
				default:
					return base.setProperty(property, value);
			}
		}

		/// <summary>
		/// This method will return the value of a given property.
		/// </summary>
		/// <param name="property">This is the constant declared for the Motion type. Each property is different for each Motion Class.</param>
		/// <example>Elipse motion = new Elipse(sprite, Directions.Vertical);motion.getProperty(Elipse.DEGREES);</example>
		/// <category>Elipse Motion</category>
		public sealed override int getProperty(int property) {
			switch (property) {
				case DEGREES:
					return FP.toInt(fp_degrees);
				case FP_RADIUS:
					return fp_radius;
				case FP_CENTER:
					return fp_centre;
				case CENTER:
					return FP.toInt(fp_centre);
				case FP_LOCATION:
					return fp_loc;
				case VELOCITY:
					return FP.toInt(fp_velocity);
				default:
					return base.getProperty(property);
			}
		}

		/// <summary>
		/// Calling this method will instruct the sprite to update its position within the order of motions in its container.
		/// </summary>
		/// <example>elipse.Update();</example>
		/// <category>Elipse Motion</category>
		public sealed override void Update() {
			int position;
			int radians = FP.toRadians(fp_degrees);
			radians = FP.sin(radians);
			radians = FP.mul(fp_radius, radians);
			fp_loc = fp_centre + radians;

			position = FP.toIntRounded(fp_loc);

			// The position shown this frame comes from the angle before it is advanced, so the
			// sprite is always one step behind fp_degrees.
			fp_degrees += fp_velocity;

			// Check to see if an observer is around
			// Check overtakes on linear travel
			if (sprite.observer != null) {
				// Events are checked only if the sprite is still where this motion last put it. A
				// turning point shows as the step changing sign: after a negative step it is the
				// minimum, after a positive step the maximum. Otherwise, crossing the centre
				// raises Center.
				if (direction == Directions.Horizontal && last_loc == sprite.loc[0] || direction == Directions.Vertical && last_loc == sprite.loc[1]) {
					if (last_vel < 0 && position - last_loc >= 0) {
						if (!MotionEvent(Actions.MinRange)) {
							// A false listener return leaves the sprite, last_vel and last_loc
							// unchanged for this frame.
							return;
						}
					} else if (last_vel > 0 && position - last_loc <= 0) {
						if (!MotionEvent(Actions.MaxRange)) {
							return;
						}
					} else if (last_loc < centre && position >= centre || last_loc > centre && position <= centre) {
						if (!MotionEvent(Actions.Center)) {
							return;
						}
					}
				}
			}
			last_vel = position - last_loc;

			if (direction == Directions.Horizontal) {
				sprite.loc[0] = position;
			} else {
				sprite.loc[1] = position;
			}
			last_loc = position;
		}
		/// <summary>
		/// This method will handle supported directions for this Motion.
		/// </summary>
		/// <example>var supported_direction = elipse.SupportedDirections;</example>
		/// <category>Elipse Motion</category>
		public override Directions SupportedDirections {
			get {
				return Directions.Horizontal | Directions.Vertical;
			}
		}
	}
}
