using System;

namespace com.alremex.meat.legacy {
    /// <summary>
    /// Drop Motion
	/// <para>This Motion simulates gravity with adjustable properties for the falling of the sprites. Such as gravity, friction, maximum velocity and others, including bouncing. For applications that require objects to fall this is a required Motion.</para>
	/// </summary>
    public class Drop : LegacyMotion {
        /// <summary>
		/// Constant representing the Stopped state.
		/// </summary>
		/// <category>Drop Motion</category>
		public const int STOPPED = 90800;

		/// <summary>
		/// Constant representing the Stuck state.
		/// </summary>
		/// <category>Drop Motion</category>
		public const int STUCK = 120112;

		/// <summary>
		/// Constant representing the falling state of the Motion.
		/// </summary>
		/// <category>Drop Motion</category>
		public const int FALLING = 90801;

		/// <summary>
		/// Constant representing the rising state of the Motion.
		/// </summary>
		/// <category>Drop Motion</category>
		public const int RISING = 90802;

		/// <summary>
		/// Constant representing a reset of the current state of the motion.
		/// </summary>
		/// <example>Pass this constant to setProperty(STATE, RESET).</example>
		/// <category>Drop Motion</category>
		public const int RESET = 90803;

		/// <summary>
		/// Constant representing the fixed value for gravity
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) Method.</example>
		/// <category>Drop Motion</category>
		public const int FP_GRAVITY = 21100210;

		/// <summary>
		/// Constant representing the fixed value for friction
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) Method.</example>
		/// <category>Drop Motion</category>
		public const int FP_FRICTION = 21100211;

		/// <summary>
		/// Constant representing the fixed value for maximum velocity
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) Method.</example>
		/// <category>Drop Motion</category>
		public const int FP_MAX_VELOCITY = 21100212;

		/// <summary>
		/// Constant representing the fixed value of the ground
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) Method.</example>
		/// <category>Drop Motion</category>
		public const int FP_GROUND = 21100213;

		/// <summary>
		/// Constant representing the maximum number of times the Motion object is permitted to bounce
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) Method.</example>
		/// <category>Drop Motion</category>
		public const int MAX_BOUNCES = 21100214;

		/// <summary>
		/// Constant representing the maximum distance a sprite is allowed to travel per frame.
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) Method.</example>
		/// <category>Drop Motion</category>
		public const int MAX_ONSCREEN_VELOCITY = 18101001;

		/// <summary>
		/// Constant representing the fixed vertical velocity property of the Motion
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) and getProperty(int) Methods.</example>
		/// <category>Drop Motion</category>
		public const int FP_VELOCITY = 10220220;

		/// <summary>
		/// Constant representing the fixed location property for the vertical position.
		/// </summary>
		/// <example>Pass this Constant to the setProperty(int,int) Method.</example>
		/// <category>Drop Motion</category>
		public const int FP_LOC = 21100216;

		/// <summary>
		/// Velocity and location are fixed point with 12 fractional bits, so FP.ONE is 4096 and one
		/// pixel per frame is a velocity of 4096.
		/// </summary>
		int fp_velocity;
		int bounce_count;
		int fp_loc;

		int fp_gravity;
		int fp_friction;
		int fp_max_vel;
		int fp_ground;
		int max_bounces;
		int last_loc;
		/// <summary>
		/// Whole pixels per frame as set; the fixed point copy below is the one Update reads, and 0
		/// means no cap.
		/// </summary>
		int max_onscreen_velocity;
		int fp_max_onscreen_velocity;

		/// <summary>
		/// Default constructor for the Drop Class
		/// </summary>
		/// <example>var D = new Drop(sprite);</example>
		/// <param name="s">Sprite is a container that holds sprites and this is the container for this sprite. The sprite can be null during construction.</param>
		/// <category>Drop Motion</category>
		public Drop(Sprite s)
            : base(s, 16) {
			fp_gravity = FP.HALF;
			// With 12 fractional bits, 409 is about 0.1 pixel per frame taken off the speed at
			// each bounce.
			fp_friction = 409;
			fp_max_vel = FP.toFP(10);
			// The ground starts at int.MaxValue so nothing lands until FP_GROUND is set.
			fp_ground = int.MaxValue;
			// 127 equals LegacyMotion.FOREVER, so by default the bounce limit test in Update
			// always passes.
			max_bounces = 127;
			last_loc = int.MaxValue;
			bounce_count = 0;
			setProperty(VELOCITY, 0);
			setProperty(STATE, FALLING);
			// MAX_LIMIT is kept in whole pixels, so the fixed point ground is converted here and
			// again wherever it changes.
			base.setProperty(MAX_LIMIT, FP.toInt(fp_ground));
		}

		/// <summary>
		/// This method Initializes the sprite that contains this Motion.
		/// </summary>
		/// <param name="direction">This the direction assigned to the Motion (horizontal, vertical, or both) and dictates the type of values the Motion displaces. For the All direction, the value argument must be the result of the concatenation of x and y.</param>
		/// <example>var drop = new Drop(sprite);drop.Initialize(sprite, Motion.VERTICAL);</example>
		/// <category>Drop Motion</category>
		public override void Initialize(Sprite sprite, Directions direction) {
			base.Initialize(sprite, direction);
			// Seeds the fixed point location from the sprite so the first Update does not jump.
			fp_loc = FP.toFP(Movie.Round(sprite.loc[1]));
		}

		/// <summary>
		/// Calling this method will instruct the sprite to update its position within the order of motions in its container.
		/// </summary>
		/// <example>var drop = new Drop(sprite); drop.Update();</example>
		/// <category>Drop Motion</category>
		public sealed override void Update() {
			if (state == STOPPED) {
				return;
			}
			// last_loc holds the whole pixel written at the end of the previous Update; a
			// different sprite position means another piece of code moved the sprite, so the fixed
			// point location is taken from the sprite again.
			if (sprite.loc[1] != last_loc) {
				// Something external messed with our motion, depends on onscreen velocity being constant
				fp_loc = FP.toFP(Movie.Round(sprite.loc[1]));
			}
			// From here until the end of Update, last_loc holds the fixed point location from
			// before this frame's step, which the impact extrapolation needs.
			last_loc = fp_loc;
			int last_vel = fp_velocity;
            
            // The cap only limits how far the sprite moves this frame; fp_velocity keeps its full
            // value and is still limited separately by fp_max_vel.
            if (this.fp_max_onscreen_velocity == 0 || Math.Abs(this.fp_max_onscreen_velocity) > Math.Abs(fp_velocity))
            {
                fp_loc += fp_velocity;
            }
            else
            {
                fp_loc += fp_velocity <= 0 ? -this.fp_max_onscreen_velocity : this.fp_max_onscreen_velocity;
            }
			// A landing counts only while moving down, so a sprite that starts below the ground
			// and is rising is not bounced.
			if (fp_loc >= fp_ground && fp_velocity > 0) {
                if (bounce_count < max_bounces || max_bounces == LegacyMotion.FOREVER) {
					// Performs linear extrapolation on impact time
					int overshoot = fp_loc - fp_ground;
					// deltaX is the fraction of the frame spent before touching the ground.
					// Example: 2 pixels to go at 8 pixels per frame gives div(8192, 32768) = 1024,
					// a quarter frame.
					int deltaY = fp_ground - last_loc;
					int deltaX;
					if (last_vel != 0) {
						deltaX = FP.div(deltaY, last_vel);
					} else {
						// With zero previous velocity there is no fraction to find, so a whole
						// frame is assumed.
						deltaX = FP.ONE;
					}

					// Impact velocity
					fp_velocity += Math.Abs(FP.mul(fp_gravity, deltaX));
					fp_velocity -= fp_friction;
					// If friction has used up all the speed the sprite rests on the ground; a
					// listener that returns false from the Stop event ends this Update early.
					if (fp_velocity <= 0 && !stop(fp_ground)) {
						return;
					}

					// Impact Bounce
					fp_velocity = -fp_velocity;

					// recover velocity lost to gravity during partial frame bounce
					fp_velocity += fp_gravity;
					// The extra gravity covers the part of the frame after impact, which is
					// skipped when a whole frame was assumed.
					if (deltaX != FP.ONE) {
						fp_velocity += Math.Abs(FP.mul(fp_gravity,FP.ONE - deltaX));
					}
					// The bounced sprite is mirrored above the ground by the distance it overshot.
					if (getProperty(STATE) != STOPPED) {
						fp_loc = fp_ground - overshoot;
						// A false return from the Reverse event ends the frame before the bounce
						// is counted and before the sprite is moved.
						if (!MotionEvent(Actions.Reverse)) {
							return;
						}
					}
					bounce_count++;
				} else if (getProperty(MODE) == STOP) {
					if (!stop(fp_ground)) {
						return; 
					}
				} else if (!MotionEvent(Actions.Continue)) {
					return;
				}
			} else {
				int last_velocity = fp_velocity;
				fp_velocity += fp_gravity;
				// In STICK mode, when rising speed has just run out and the Pause event is
				// accepted, both velocity and gravity are set to zero so the sprite hangs at its
				// peak until they are set again.
				if (getProperty(MODE) == STICK && last_velocity < 0 && fp_velocity >= 0 && MotionEvent(Actions.Pause)) {
					fp_velocity = 0;
					fp_gravity = 0;
				}
			}
			// Velocity is clamped to plus or minus fp_max_vel in both directions.
			if (fp_velocity <= -fp_max_vel) {
				fp_velocity = -fp_max_vel;
			} else if (fp_velocity > fp_max_vel) {
				fp_velocity = fp_max_vel;
			}
			// The sprite is rounded to the nearest pixel, and last_loc keeps that pixel so the
			// next Update can tell if something else moved the sprite.
			sprite.loc[1] = FP.toIntRounded(fp_loc);
			last_loc = Movie.Round(sprite.loc[1]);
		}
		
		/// <summary>
		/// Pins the sprite to the given ground, marks it STOPPED so later Updates return at once,
		/// and returns what the Stop listener returned.
		/// </summary>
		private bool stop(int fp_ground) {
			fp_velocity = 0;
			fp_loc = fp_ground;
			setProperty(STATE, STOPPED);
			return MotionEvent(Actions.Stop);
		}

		/// <summary>
		/// Bounces off a location given in whole pixels rather than fp_ground. Adding friction
		/// after the sign flip slows an upward rebound; if that removes all rising speed the motion
		/// stops there.
		/// </summary>
		public void bounce(int location) {
			fp_velocity = -fp_velocity;
			sprite.loc[1] = location;
			bounce_count++;
			fp_velocity += fp_friction;
			if (fp_velocity >= 0) {
				fp_velocity = 0;
				stop(FP.toFP(location));
			}
		}

		/// <summary>
		/// This method will return the value of a given property.
		/// </summary>
		/// <param name="property">This is the constant declared for the Motion type. Each property is different for each Motion Class.</param>
		/// <example>Drop motion = new Drop(sprite);motion.getProperty(Drop.FP_FRICTION);</example>
		/// <category>Drop Motion</category>
		public sealed override int getProperty(int property) {
			switch (property) {
				case FP_GRAVITY:
					return fp_gravity;
				case FP_FRICTION:
					return fp_friction;
				case FP_MAX_VELOCITY:
					return fp_max_vel;
				case VELOCITY:
					// VELOCITY is read and written in whole pixels, while FP_VELOCITY gives the
					// raw fixed point value.
					return FP.toInt(fp_velocity);
				case FP_LOC:
					return fp_loc;
				case FP_GROUND:
					return fp_ground;
				case MAX_BOUNCES:
					return max_bounces;
				case FP_VELOCITY:
					return fp_velocity;

				default:
					return base.getProperty(property);
			}
		}

		/// <summary>
		/// This method will modify a property.
		/// </summary>
		/// <param name="property">The constant declared for the Motion type. Each property is different for each Motion Class.</param>
		/// <param name="value">This is the value to pass to the method for the property specified that will change the value currently assigned to it.</param>
		/// <example>Drop motion = new Drop(sprite);motion.setProperty(Drop.FP_FRICTION, 512);</example>
		/// <category>Drop Motion</category>
		public sealed override bool setProperty(int property, int value) {
			switch (property) {
				case FP_GRAVITY:
					fp_gravity = value;
					return true;

				case FP_FRICTION:
					fp_friction = value;
					return true;

				case FP_MAX_VELOCITY:
					// Only the size is kept because Update clamps velocity symmetrically with this
					// value.
					fp_max_vel = Math.Abs(value);
					return true;

				case STATE:
					// RESET does not store RESET as the state; it makes the motion fall again and
					// clears the bounce count, while velocity and location are left as they are.
					if (value == RESET) {
						state = FALLING;
						bounce_count = 0;
					} else {
						return base.setProperty(property, value);
					}
					return true;

				case VELOCITY:
					fp_velocity = FP.toFP(value);
					return true;

				case FP_LOC:
					fp_loc = value;
					return true;

				case FP_GROUND:
					fp_ground = value;
					base.setProperty(MAX_LIMIT, FP.toInt(fp_ground));
					return true;

				case MAX_BOUNCES:
					max_bounces = value;
					return true;

				case FP_VELOCITY:
					fp_velocity = value;
					return true;
                
                case MAX_ONSCREEN_VELOCITY :
                    this.max_onscreen_velocity = value;
                    this.fp_max_onscreen_velocity = FP.toFP(this.max_onscreen_velocity);
                    return true;

				default:
					return base.setProperty(property, value);
			}
		}

		/// <summary>
		/// This method will shift the Motion by the number of pixels specified. This method is typically used with scrolling backgrounds, where the ground is adjusted by the scroll offset.
		/// </summary>
		/// <param name="pixels">This is the number of pixels the Motion is adjusted.</param>
		/// <example>motion.shift(-3);</example>
		/// <category>Drop Motion</category>
		public void shift(int pixels) {
			// The ground, the fixed point location and the sprite all move by the same amount, so
			// a scroll neither causes a landing nor counts as an outside move in the next Update.
			int fp_add = FP.toFP(pixels);
			fp_ground += fp_add;
			base.setProperty(MAX_LIMIT, FP.toInt(fp_ground));
			fp_loc += fp_add;
			last_loc = FP.toIntRounded(fp_loc);
			sprite.loc[1] = last_loc;
		}

		/// <summary>
		/// This method will perform a projective calculation without actually updating the sprites position.
		/// </summary>
		/// <returns>The number of frames until the upward velocity reaches zero, or int.MaxValue without gravity.</returns>
		/// <example>var drop = new Drop(sprite);var value = drop.calculateFramesToZenith();</example>
		/// <category>Drop Motion</category>
		public int calculateFramesToZenith() {
			if (fp_gravity == 0) {
				return int.MaxValue;
			}
			int frames = 0;
			// The velocity is taken as upward whatever its sign. With zero velocity the result is
			// 0 frames.
			int fs_velocity = -Math.Abs(fp_velocity);
			while (fs_velocity < 0) {
				frames++;
				fs_velocity += fp_gravity;
			}
			return frames;
		}

		/// <summary>
		/// Simulates the path from the current location, as if launched upward at the size of the
		/// current velocity, and counts frames until the ground is reached. Without gravity the
		/// ground is never reached.
		/// </summary>
		public int calculateFramesToGround() {
			if (fp_gravity == 0) {
				return int.MaxValue;
			}
			int frames = 0;
			int fs_velocity = -Math.Abs(fp_velocity);
			long z = fp_loc;
			// The same clamp as in Update is applied so the count follows the real path.
			while (z < fp_ground) {
				z += fs_velocity;
				fs_velocity += fp_gravity;
				frames++;
				if (fs_velocity <= -fp_max_vel) {
					fs_velocity = -fp_max_vel;
				} else if (fs_velocity > fp_max_vel) {
					fs_velocity = fp_max_vel;
				}
			}
			return frames;
		}

		/// <summary>
		/// This method will perform a projective calculation without actually updating the sprites position.
		/// </summary>
		/// <returns>The distance in pixels travelled until the upward velocity reaches zero, or int.MaxValue without gravity.</returns>
		/// <example>var drop = new Drop(sprite);var value = drop.calculateDistanceToZenith();</example>
		/// <category>Drop Motion</category>
		public int calculateDistanceToZenith() {

			if (fp_gravity == 0) {
				MEAT.Platform.Debug("No Gravity!!");
				return int.MaxValue;
			}
			int total_distance = 0;

			int fs_velocity = -Math.Abs(fp_velocity);

			while (fs_velocity < 0)
			{
				// fs_velocity is always negative inside the loop, so each frame adds the speed of
				// that frame.
				total_distance += fs_velocity > 0 ? (fp_gravity - fs_velocity) : -fs_velocity;
				fs_velocity += fp_gravity;
			}
			return FP.toInt(total_distance);
		}

		/// <summary>
		/// This method will handle supported directions for this Motion.
		/// </summary>
		/// <example>var supported_direction = drop.SupportedDirections;</example>
		/// <category>Drop Motion</category>
		public override Directions SupportedDirections {
			get {
				return Directions.Vertical;
			}
		}
	}
}
