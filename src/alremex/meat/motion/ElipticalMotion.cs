using System;

namespace com.alremex.meat.motion {
    /// <summary>
    ///This Motion moves a sprite back and forth along one axis on a sine curve around a centre, as an ellipse seen from the side.
    /// </summary>
    public class ElipticalMotion : Motion {
			
		float radius = 0;	//Radius of Ellipse
		float centre;		//X or Y centre of Ellipse, not actual co-ordinates
		const float d2r = (float) Math.PI / 180; //Conversion factor from degrees to Radians
        Tween tween_radius;
        Tween tween_centre;
        Tween tween_velocity;
        Tween tween_position;

		/// <summary>
        ///Default constructor for the ElipticalMotion object.
        /// </summary>
        /// <example>var motion = new ElipticalMotion();</example>
		public ElipticalMotion() {
			// int.MinValue marks that no degree was set before Initialize, so Initialize only
			// places default values over an unset degree.
			pos[0] = int.MinValue;
        }

        /// <summary>
        /// This method Initializes the Motion for the given sprite and direction. Unless a degree was set, the Motion starts at 0 degrees around the sprite's current location.
        /// </summary>
        /// <param name="sprite">The sprite moved by this Motion.</param>
        /// <param name="direction">The axis the Motion displaces, Horizontal or Vertical.</param>
        /// <example>ElipticalMotion motion = new ElipticalMotion();motion.Initialize(sprite, Directions.Horizontal);</example>
		public override void Initialize(Sprite sprite, Directions direction) {
			base.Initialize(sprite, direction);

			if (pos[0] == int.MinValue) {
				if (direction == Directions.Horizontal) {
					// The centre becomes the sprite's current location on this axis. Because
					// sin(0) is 0, the sprite does not move when the motion starts.
					Degrees = 0;
					centre = sprite.loc[0];  //Default centre is current sprite loc
				} else {
					Degrees = 0;
					centre = sprite.loc[1];  //Default centre is current sprite loc
				}
			}
			ResetLocation();
		}

		/// <summary>
        /// Calling this method will instruct the sprite to update its position within the order of motions in its container.
        /// </summary>
        /// <example>var motion = new ElipticalMotion();motion.Update();</example>
		public override void Update() {
			float old_deg = pos[0];		//Saves the current travel degree
			float old_degrees = this.Degrees;

            if (this.tween_velocity != null)
            {
                // A velocity tween replaces the step size each frame before the step is added.
                this.velocity = (float)this.tween_velocity.NextValue;
            }
			pos[0] += velocity;				//Increase degree
            if (this.tween_position != null)
            {
                // A position tween overrides the degree, so any velocity step added above is lost.
                pos[0] = (float)this.tween_position.NextValue;
            }

            if (this.tween_radius != null)
            {
                this.radius = (float)this.tween_radius.NextValue;
            }

            if (this.tween_centre != null)
            {
                this.centre = (float)this.tween_centre.NextValue;
            }

			float new_loc = 0;	
			switch (direction) {
				case Directions.Horizontal:
					new_loc= CalculatePosition(pos[0]);
					break;
				case Directions.Vertical:
					// Vertical motion is shifted by -90 degrees so it starts at the same point in
					// the cycle as the horizontal form.
					new_loc = CalculatePosition(pos[0] - 90);
					break;
			}

			if (direction != Directions.All && sprite.observer != null) {
				float temp_deg = pos[0];	//Save new degree
				if (direction == Directions.Vertical) {
					temp_deg -= 90;			//If vertical then adjust from horisontal position
					old_deg -= 90;
				}
				// The C# % operator keeps the sign, so negative angles are moved back into 0 to
				// 360 below.
				temp_deg %= 360;			//Limit new deg between 0 - 360
				old_deg %= 360;				//Limit old deg between 0 - 360
				if (temp_deg < 0) {			//Limit new deg between 0 - 360
					temp_deg = 360 + temp_deg;
				}
				if (old_deg < 0) {			//Limit old deg between 0 - 360
					old_deg = 360 + old_deg;
				}
				// A jump backwards across 360 or crossing 180 counts as passing the centre. The
				// checks for 90 (MaxRange) and 270 (MinRange) run only when no centre crossing was
				// found, so only one event is sent per frame.
				if (pos[0] > old_degrees && temp_deg < old_deg || pos[0] < old_degrees && (temp_deg > old_deg || temp_deg == 0) || (old_deg < 180 && temp_deg >= 180 || old_deg > 180 && temp_deg <= 180)) {
					if (!sprite.observer.motionEvent(sprite, this, Actions.Center)) {
						// A false listener return leaves the sprite where it was, although the
						// degree has already moved on.
						return;
					}
				} else if (old_deg < 90 && temp_deg >= 90 || old_deg > 90 && temp_deg <= 90) {
					if (!sprite.observer.motionEvent(sprite, this, Actions.MaxRange)) {
						return;
					}
				} else if (old_deg < 270 && temp_deg >= 270 || old_deg > 270 && temp_deg <= 270) {
					if (!sprite.observer.motionEvent(sprite, this, Actions.MinRange)) {
						return;
					}
				}
			}

			switch (direction) {
				case Directions.Horizontal:
					sprite.loc[0] = new_loc;	//Calculate new position
					break;
				case Directions.Vertical:
					sprite.loc[1] = new_loc;	//Calculate new position
					break;
			}
		}

		private float CalculatePosition(float degrees) {
			// Degrees are reduced modulo 360 before conversion to keep the argument to Math.Sin
			// small.
			float result = DegreesToRadians(degrees % 360);
			result = (float)Math.Sin(result);	//Calculate sinus over 'radians'				
			result = radius * result;			
			result = centre + result;			//Calculate new position			
			return result;
		}

		/// <summary>
        /// Places the sprite at the position for the current degree.
        /// </summary>
		private void ResetLocation() {
			float new_loc =0;
			switch (direction) {
				case Directions.Horizontal:
					new_loc = CalculatePosition(pos[0]);
					sprite.loc[0] = new_loc;	//Calculate new position
					break;
				case Directions.Vertical:
					new_loc = CalculatePosition(pos[0] - 90);
					sprite.loc[1] = new_loc;	//Calculate new position
					break;
			}
		}

		private float DegreesToRadians(float d) {
			return (d * d2r);
		}

		/// <summary>
        /// This property as an accessor for the degree of elliptical motion.  (Degrees, not radians, must be used.)
        /// </summary>
        /// <category>Elliptical Motion </category>
		public float Degrees {
			get {
				return pos[0];
			}
			set {
				pos[0] = value;
			}
		}

		/// <summary>
        /// This property as an accessor for the radius property of this motion.
        /// </summary>
        /// <category>Elliptical Motion </category>
		public float Radius {
			get {
				return radius;
			}
			set {
				radius = value;
			}
		}
		/// <summary>
        /// This property as an accessor for the center property of this motion.
        /// </summary>
        /// <category>Elliptical Motion </category>
        public float Center {
			get {
				return centre;
			}
			set {
				centre = value;
			}
		}

		/// <summary>
        /// This property returns the supported direction which are: Horizontal and Vertical.
        /// </summary>
        /// <example>ElipticalMotion motion = new ElipticalMotion(); Directions direction = motion.SupportedDirections;</example>
		public override Directions SupportedDirections {
			get {
				return Directions.Horizontal | Directions.Vertical;
			}
		}

        public Tween TweenCentre
        {
            set { this.tween_centre = value; }
        }

        public Tween TweenRadius
        {
            set { this.tween_radius = value; }
        }

        public Tween TweenVelocity
        {
            set { this.tween_velocity = value; }
        }

        public Tween TweenPosition
        {
            set { this.tween_position = value; }
        }

	}
}
