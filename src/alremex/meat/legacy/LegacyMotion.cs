
namespace com.alremex.meat.legacy {
	public abstract class LegacyMotion : com.alremex.meat.motion.Motion {
		/// <summary>
		/// Property keys are small numbers while the same values are also used as property values,
		/// so a key and a value can be equal.
		/// </summary>
		public const byte MAX_LIMIT = 0;

		public const byte MIN_LIMIT = 1;

		public const byte STATE = 2;

		public const byte VELOCITY = 3;

		public const byte MODE = 4;

		public const byte DIRECTION = 5;

		public const byte VECTOR = 6;

		public const byte WRAP = 7;

		public const byte BOUNCE = 8;

		public const byte STOP = 9;

		public const byte CONTINUE = 10;

		public const byte RANDOM = 11;

		public const byte FIXED = 12;

		/// <summary>
		/// 127 as a bounce limit means unlimited; it is also the default bounce limit in Drop.
		/// </summary>
		public const byte FOREVER = 127;

		public const byte STATIC = 14;

		public const byte HORIZONTAL = 15;

		public const byte VERTICAL = 16;

		public const byte BOTH = 17;

		public const byte NORMAL = 18;

		public const byte DIE = 19;

		public const byte STICK = 20;

		// The names the menus use for the keys and values above.
		public const byte SPEED = VELOCITY;
		/// <summary>
		/// The limit reached moving forward (positive speed), and moving back.
		/// </summary>
		public const byte EXPIRE_LOC = MAX_LIMIT;
		public const byte EXPIRE_LOC_NEG = MIN_LIMIT;
		public const byte LEFT = MIN_LIMIT;
		public const byte RIGHT = MAX_LIMIT;
		/// <summary>
		/// What happens at a limit once the turns are used up: EXPIRE_LOC_MODE_LIMIT stops there,
		/// WRAP wraps to the other limit (MSECS takes the same values).
		/// </summary>
		public const byte EXPIRE_LOC_MODE = MODE;
		public const byte MSECS = MODE;
		public const byte EXPIRE_LOC_MODE_LIMIT = STOP;
		/// <summary>
		/// Value of Motion.P_HV: no turns at the limits.
		/// </summary>
		public const int HV_HORIZONTAL = 0;

		protected int mode, velocity, state, max_limit, min_limit;

		/// <summary>
		/// The sprite is tied when the motion is attached (Initialize): properties set before
		/// then must not move it.
		/// </summary>
		public LegacyMotion(Sprite s, int direction) {
			this.direction = direction == HORIZONTAL ? Directions.Horizontal : direction == VERTICAL ? Directions.Vertical : Directions.All;
		}

		/// <summary>
		/// Returns false for a property this class does not know, so subclasses fall through to
		/// here and can report that a property was not set.
		/// </summary>
		public virtual bool setProperty(int property, int value) {
			switch (property) {
				case VELOCITY:
					velocity = value;
					return true;
				case MIN_LIMIT:
					min_limit = value;
					return true;
				case MAX_LIMIT:
					max_limit = value;
					return true;
				case MODE:
					mode = value;
					return true;
				case STATE:
					state = value;
					return true;
				default:
					return false;
			}
		}

		public virtual bool setProperty(int property, float value) {
			// The float overload rounds to a whole number first, so fixed point properties lose
			// any fraction passed this way.
			return setProperty(property, Movie.Round(value));
		}

		public virtual int getProperty(int property) {
			switch (property) {
				case VELOCITY:
					return velocity;
				case MIN_LIMIT:
					return min_limit;
				case MAX_LIMIT:
					return max_limit;
				case MODE:
					return mode;
				case STATE:
					return state;
				case DIRECTION:
					switch (direction) {
						case Directions.All:
							return BOTH;
						case Directions.Horizontal:
							return HORIZONTAL;
						case Directions.Vertical:
							return VERTICAL;
						default:
							return -1;
					}
				default:
					// -1 is returned for unknown properties, so it cannot be told apart from a
					// stored value of -1.
					return -1;
			}
		}
	}
}
