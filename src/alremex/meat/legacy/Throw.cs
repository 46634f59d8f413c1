/*
 * Slows a bouncing sprite's motion to rest, then raises a Stop motion event. Each Update runs the
 * base step and counts it as a bounce if bounce_count rose. It then moves fp_velocity toward zero
 * by the friction, adding the bounce friction on bounce frames, and never lets it pass zero.
 */
namespace com.alremex.meat.legacy {
    public class Throw : Bounce {
        /// <summary>
        /// Property keys checked by getProperty and setProperty. The friction fields stay zero
        /// until set through setProperty.
        /// </summary>
        public const int FP_FRICTION = 10220221;
        public const int FP_BOUNCE_FRICTION = 1105021;
    
        int fp_friction;
        int fp_bounce_friction;
    
        public Throw(Sprite s) : base(s, 15) {
        }
    
        public Throw(Sprite s, int direction) : base(s, direction) {
        }
        
        public override void Update() {
            bool bounced = false;
            // Snapshot taken before base.Update, so a higher count afterwards marks this frame as
            // a bounce.
            int last_bounce_count = bounce_count;
            base.Update();
            if (bounce_count > last_bounce_count) {
                bounced = true;
            }
            if (fp_velocity > 0) {
                if (bounced) {
                    // With velocity 5, friction 3 and bounce friction 4, this gives -2, which the
                    // clamp below turns into 0.
                    fp_velocity -= (fp_friction + fp_bounce_friction);
                } else {
                    fp_velocity -= fp_friction;
                }
                if (fp_velocity < 0) {
                    fp_velocity = 0;
                }
            } else if (fp_velocity < 0) {
                if (bounced) {
                    fp_velocity += (fp_friction + fp_bounce_friction);
                } else {
                    fp_velocity += fp_friction;
                }
                if (fp_velocity > 0) {
                    fp_velocity = 0;
                }
            }
            // This stays true on every later update, so Stop is raised again each frame.
            if (fp_velocity == 0) {
                MotionEvent(Actions.Stop);
            }
        }

        public override int getProperty(int property) {
            if (property == FP_FRICTION) {
                return fp_friction;
            } else if (property == FP_BOUNCE_FRICTION) {
                return fp_bounce_friction;
            } else {
                return base.getProperty(property);
            }
        }

        /// <summary>
        /// Returns true for this class's two keys and passes any other key to the base.
        /// </summary>
        public override bool setProperty(int property, int value) {
            if (property == FP_FRICTION) {
                fp_friction = value;
                return true;
            } else if (property == FP_BOUNCE_FRICTION) {
                fp_bounce_friction = value;
                return true;
            } else {
                return base.setProperty(property, value);
            }
        }
    }
}
