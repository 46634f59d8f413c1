/*
 * Moves a sprite along one axis by a velocity per frame, with optional acceleration, resistance
 * and friction, and handles what happens at MinRange and MaxRange. Update resyncs pos from the
 * sprite, then UpdateWithoutResettingPosition runs one frame: accelerate, apply resistance, step
 * pos[0], test the limits and write pos back. Each limit hit increments bounce_count. While that
 * count is within MaxBounces the motion reflects; after that, Action chooses stop, wrap or
 * continue. A false answer from the observer returns before the write-back, so the next Update's
 * resync discards that frame's step.
 */
using System;

namespace com.alremex.meat.motion {
    using Microsoft.Xna.Framework;

    public class MoveBy : Motion {
        /// <summary>
        /// Per-frame velocity multiplier: 1 disables it, and 0.9 keeps 90% of the velocity each
        /// frame.
        /// </summary>
        private float resistance = 1f;
        private float acceleration;
        private float max_velocity = int.MaxValue;
        /// <summary>
        /// Caps the distance moved in one frame without changing the stored velocity: with velocity
        /// 12 and a cap of 5, pos moves 5 and velocity stays 12.
        /// </summary>
        private float max_onscreen_velocity = int.MaxValue;
        /// <summary>
        /// Lowest magnitude that acceleration may leave velocity at, so deceleration is clamped
        /// here instead of reversing the direction.
        /// </summary>
        private float min_velocity;
        /// <summary>
        /// Taken off the velocity's magnitude only at a bounce, because ApplyFriction runs only in
        /// the bounce branches.
        /// </summary>
        private float friction;
        private int bounce_count;
        /// <summary>
        /// int.MaxValue means bounce forever; a smaller value hands control to Action once that
        /// many limit hits have happened.
        /// </summary>
        private int max_bounces = int.MaxValue;
        /// <summary>
        /// When set, the limits are shifted by the actor's Bounds values on the moving axis.
        /// </summary>
        private bool use_sprite_bounds;
        private int acceleration_mode;

        public const int ACCELERATION_MODE_GRAVITY = 0;
        public const int ACCELERATION_MODE_MOTOR = 1;
        public const int STATE_STOPPED = 1;
        public const int STATE_MOVING = 2;

        /// <summary>
        /// Starts in motor mode and already moving, so only a velocity is needed for the first
        /// Update to take effect.
        /// </summary>
        public MoveBy() {
            this.acceleration_mode = ACCELERATION_MODE_MOTOR;
            this.state = STATE_MOVING;
        }

        // decreases velocity depending on friction factor
        private void ApplyFriction() {
            if (this.friction == 0)
                return;
            
            if (this.velocity >= 0) {
                this.velocity -= this.friction;
                if (this.velocity > this.max_velocity) {
                    this.velocity = this.max_velocity;
                } else if (this.velocity < 0) {
                    this.velocity = 0;
                    this.acceleration = 0;
                    this.state = STATE_STOPPED;
                }
            } else {
                this.velocity += this.friction;
                if (this.velocity < -this.max_velocity) {
                    this.velocity = -this.max_velocity;
                } else if (this.velocity > 0) {
                    this.velocity = 0;
                    this.acceleration = 0;
                    this.state = STATE_STOPPED;
                }
            }
        }

        // increases invariant velocity depending on acceleration factor (motor)
        private void AccelerateMotor() {
            if (velocity >= 0) {
                velocity += acceleration;
                if (velocity > max_velocity) {
                    velocity = max_velocity;
                } else if (velocity < min_velocity) {
                    velocity = min_velocity;
                }
            } else {
                velocity -= acceleration;
                if (velocity < -max_velocity) {
                    velocity = -max_velocity;
                } else if (velocity > -min_velocity) {
                    velocity = -min_velocity;
                }
            }
            if (velocity == 0) {
                state = STATE_STOPPED;
            }
        }

        // decreases or increases velocity depending on gravity factor
        private void AccelerateGravity() {
            float oldvelocity = velocity;
            velocity += acceleration;
            if (oldvelocity < 0 && velocity >= 0) {
                MotionEvent(Actions.MinRange);
            }

            if (velocity >= 0) {
                if (velocity > max_velocity) {
                    velocity = max_velocity;
                } else if (velocity < min_velocity) {
                    velocity = min_velocity;
                }
            } else {
                if (velocity < -max_velocity) {
                    velocity = -max_velocity;
                } else if (velocity > -min_velocity) {
                    velocity = -min_velocity;
                }
            }
        }

        /// <summary>
        /// Resyncs pos from the sprite first, so the step starts from wherever the sprite is now.
        /// </summary>
        public override void Update() {
            base.Update();
            UpdateWithoutResettingPosition();
        }

        /// <summary>
        /// Runs only for a non-zero acceleration. In motor mode, a stop caused by deceleration
        /// fires a Stop event and hands over to the next motion. Gravity mode never stops the
        /// motion here, and any other mode value does nothing.
        /// </summary>
        private void Accelerate() {
            if (acceleration != 0) {
                switch (acceleration_mode) {
                    case ACCELERATION_MODE_MOTOR: 
                        AccelerateMotor();
                        if (state == STATE_STOPPED) {
                            this.MotionEvent(Actions.Stop);
                            this.ActivateNextMotion();
                        }
                        break;
                    case ACCELERATION_MODE_GRAVITY: 
                        AccelerateGravity();
                        break;
                }
            }
        }

        /// <summary>
        /// Runs one frame from pos as it stands, without reading sprite.loc; a stopped motion does
        /// nothing.
        /// </summary>
        protected internal void UpdateWithoutResettingPosition() {
            if (this.state == STATE_STOPPED)
                return;

            Accelerate();

            // apply resistance
            if (resistance != 1) {
                velocity *= resistance;
                // Resistance alone never reaches zero, so magnitudes below 0.1 snap to 0; the
                // state stays moving.
                if (Math.Abs(velocity) < 0.1f) {
                    velocity = 0;
                }
            }

            // apply velocity
            if (velocity > 0) {
                pos[0] += (velocity > max_onscreen_velocity) ? max_onscreen_velocity : velocity;
            } else if (velocity < 0) {
                pos[0] += (velocity < -max_onscreen_velocity) ? -max_onscreen_velocity : velocity;
            }

            // Local copies, so the bounds adjustment below leaves the stored range unchanged.
            float mr = MinRange;
            float xr = MaxRange;

            // limit collision to object size
            if (use_sprite_bounds) {
                // Bounds[0] and Bounds[2] apply to x, and Bounds[1] and Bounds[3] apply to y; an
                // All direction leaves the limits as set. Example: range 0..100 with Bounds[0] -8
                // and Bounds[2] 16 gives 8..92 normally, and -8..108 when wrapping after the
                // bounce budget.
                switch (direction) {
                    case Directions.Horizontal: 
                        if (action == Actions.Wrap && bounce_count >= max_bounces) {
                            mr += (sprite.Actor.Bounds[0]);
                            xr += (sprite.Actor.Bounds[2] + sprite.Actor.Bounds[0]);
                        } else {
                            mr -= (sprite.Actor.Bounds[0]);
                            xr -= (sprite.Actor.Bounds[2] + sprite.Actor.Bounds[0]);
                        }
                        break;
                    case Directions.Vertical: 
                        if ((action == Actions.Wrap) && (bounce_count >= max_bounces)) {
                            mr += (sprite.Actor.Bounds[1]);
                            xr += (sprite.Actor.Bounds[3] + sprite.Actor.Bounds[1]);
                        } else {
                            mr -= (sprite.Actor.Bounds[1]);
                            xr -= (sprite.Actor.Bounds[3] + sprite.Actor.Bounds[1]);
                        }
                        break;
                }
            }

            // The lower limit counts only while moving in the negative direction, so a sprite
            // below it that moves positively is left alone.
            if (pos[0] <= mr && velocity < 0) {
                bounce_count++;
                // Within the bounce budget the overshoot is mirrored back inside: MinRange 0 and
                // pos -3 give pos 3, then velocity is made positive.
                if (bounce_count <= max_bounces || max_bounces == int.MaxValue) {
                    // hit min range, reverse motion
                    pos[0] = mr + (mr - pos[0]);

                    // apply friction
                    ApplyFriction();

                    // Friction stopped the motion, so pos is pinned to the limit and the next
                    // motion is chained. Execution continues, so the MinRange event below still
                    // fires.
                    if (state == STATE_STOPPED) {
                        pos[0] = mr;
                        MotionEvent(Actions.Stop);
                        // if travelling in a straight line, stop at next min range, so activate
                        // next motion and return.
                        ActivateNextMotion();
                    }

                    // reverse motion
                    velocity = Math.Abs(velocity);

                    // Returning skips UpdatePosition, so the sprite keeps its old location and the
                    // next Update discards this frame's pos.
                    if (!MotionEvent(Actions.MinRange)) {
                        return;
                    }
                } else {
                    // not obliged to bounce
                    switch (this.Action) {
                        // The observer must confirm the stop; a refusal returns with the motion
                        // still running.
                        case Actions.Stop: 
                            pos[0] = mr;
                            if (this.MotionEvent(Actions.Stop)) {
                                this.velocity = 0;
                                this.acceleration = 0;
                                this.state = STATE_STOPPED;
                                this.ActivateNextMotion();
                            } else {
                                return;
                            }

                            break;
                        // Wrap carries the overshoot to the other end: range 0..100 and pos -3
                        // give 97.
                        case Actions.Wrap:
                            float oldmr = mr;
                            if (this.MotionEvent(Actions.Wrap)) {
                                // only wrap back to start if travelling in -ve direction
                                if (velocity < 0) {
                                    pos[0] = xr + (pos[0] - oldmr);
                                }
                            } else {
                                return;
                            }

                            break;
                        // Any other Action removes the lower limit permanently by resetting
                        // MinRange, so the sprite carries on past it.
                        default: 
                            MinRange = int.MinValue;
                            if (!this.MotionEvent(Actions.Continue)) {
                                return;
                            }

                            break;
                    }
                }
            } else if (pos[0] >= xr && velocity >= 0) {
                // The upper limit counts for zero velocity too, so a sprite resting on MaxRange is
                // handled here.
                bounce_count++;
                if (bounce_count <= max_bounces || max_bounces == int.MaxValue) {
                    // hit max range, reverse motion

                    // apply friction
                    ApplyFriction();

                    // In gravity mode the observer is asked first. Then velocity flips and the
                    // overshoot is mirrored: MaxRange 100, pos 104 and velocity 6 give pos 96 and
                    // velocity -6. If pos sat exactly on the limit, the acceleration is subtracted
                    // once more. This branch writes the position itself and returns.
                    if (acceleration_mode == ACCELERATION_MODE_GRAVITY) {
                        if (!MotionEvent(Actions.MaxRange)) {
                            return;
                        }

                        // work backwards to fix error if driven by gravity and time is not
                        // standardised
                        velocity = -velocity;
                        float error = pos[0] - xr;
                        pos[0] = xr - error;
                        float t = Math.Abs(error / velocity);
                        if (t == 0) {
                            velocity -= acceleration;
                        }

                        UpdatePosition();
                        return;
                    } else {
                        // Motor mode mirrors the overshoot: MaxRange 100 and pos 104 give 96.
                        pos[0] = xr - (pos[0] - xr);
                        velocity = -velocity;

                        // Friction stopped the motion at this limit, so it pins, writes and
                        // chains. It returns before any MaxRange event, unlike the lower limit.
                        if (state == STATE_STOPPED) {
                            pos[0] = xr;
                            UpdatePosition();
                            MotionEvent(Actions.Stop);
                            // if travelling in a straight line, stop at next max range, so activate
                            // next motion and return.
                            ActivateNextMotion();
                            return;
                        }
                        else {
                            if (!MotionEvent(Actions.MaxRange)) {
                                return;
                            }
                        }
                    }
                } else {
                    // not obliged to bounce
                    switch (Action) {
                        case Actions.Stop: 
                            pos[0] = xr;
                            if (MotionEvent(Actions.Stop)) {
                                velocity = 0;
                                acceleration = 0;
                                state = STATE_STOPPED;
                                ActivateNextMotion();
                            } else {
                                return;
                            }

                            break;
                        // Wrap carries the overshoot to the lower end: range 0..100 and pos 103
                        // give 3; a zero velocity leaves pos where it is.
                        case Actions.Wrap: 
                            float oldxr = xr;
                            if (MotionEvent(Actions.Wrap)) {
                                // only wrap back to start if travelling in +ve direction
                                if (velocity > 0) {
                                    pos[0] = mr + (pos[0] - oldxr);
                                }
                            } else {
                                return;
                            }
                            break;
                        // Removes the upper limit permanently, so the motion continues past it.
                        default: 
                            MaxRange = int.MaxValue;
                            if (!this.MotionEvent(Actions.Continue)) {
                                return;
                            }
                            break;
                    }
                }
            }
            // The single write-back for every path that did not return early.
            UpdatePosition();
        }

        /// <summary>
        /// Maximum number of times to bounce - allows motion to terminate after a number of bounces.
        /// </summary>
        public int MaxBounces {
            get {
                return this.max_bounces;
            }
            set {
                max_bounces = value;
            }
        }

        /// <summary>
        /// Takes ACCELERATION_MODE_MOTOR or ACCELERATION_MODE_GRAVITY; with any other value,
        /// acceleration is ignored.
        /// </summary>
        public int AccelerationMode {
            get {
                return this.acceleration_mode;
            }

            set {
                this.acceleration_mode = value;
            }
        }

        /// <summary>
        /// Counts every limit hit, including those beyond MaxBounces; this class only ever
        /// increments it.
        /// </summary>
        public int BounceCount {
            get {
                return this.bounce_count;
            }
        }

        public float MaxVelocity {
            get {
                return this.max_velocity;
            }

            // Stored as a magnitude, so -5 and 5 give the same cap; the current velocity is not
            // re-clamped here.
            set {
                this.max_velocity = Math.Abs(value);
            }
        }

        public float MaxOnscreenVelocity {
            get {
                return this.max_onscreen_velocity;
            }

            set {
                this.max_onscreen_velocity = Math.Abs(value);
            }
        }

        public float MinVelocity {
            get {
                return this.min_velocity;
            }

            set {
                    this.min_velocity = Math.Abs(value);
            }
        }

        /// <summary>
        /// Acceleration (+ve) ie speed-up, or deceleration (-ve) ie slow-down. Acceleration can never
        /// take velocity beyond {max, min}_velocity in either direction ie acceleration of -1 will never
        /// increase velocity in -ve direction if velocity has already reached max_velocity in -ve direction.
        /// </summary>
        public float Acceleration {
            get {
                return acceleration;
            }

            // Setting any acceleration, even 0, restarts a stopped motion.
            set {
                acceleration = value;
                state = STATE_MOVING;
            }
        }

        public float Resistance {
            get {
                return this.resistance;
            }

            // Stored as a magnitude and restarts a stopped motion; a value above 1 makes the
            // motion speed up each frame.
            set {
                this.resistance = Math.Abs(value);
                this.state = STATE_MOVING;
            }
        }

        public float Friction {
            get {
                return this.friction;
            }

            // Not made absolute: a negative value adds speed at each bounce, still capped by
            // MaxVelocity.
            set {
                this.friction = value;
            }
        }

        public bool UseSpriteBounds {
            get {
                return use_sprite_bounds;
            }

            set {
                use_sprite_bounds = value;
            }
        }

        /// <summary>
        /// Excludes All because only pos[0] is stepped.
        /// </summary>
        public override Directions SupportedDirections {
            get {
                return (Directions.Horizontal | Directions.Vertical);
            }
        }

        public override float Velocity {
            get {
                return this.velocity;
            }
            // Restarts the motion and clamps the magnitude to MaxVelocity while keeping the sign;
            // MinVelocity is not applied here.
            set {
                this.velocity = value;
                state = STATE_MOVING;
                if (this.velocity < 0 && this.velocity < -max_velocity) {
                    this.velocity = -max_velocity;
                } else if (this.velocity > 0 && this.velocity > max_velocity) {
                    this.velocity = max_velocity;
                }
            }
        }

        public override Motion NextMotion {
            // Chaining switches Action to Stop, because only the stop paths call
            // ActivateNextMotion; the switch takes effect once the bounce budget is used up.
            set {
                this.next = value;
                if (value != null) {
                    Action = Actions.Stop;
                }
            }

            get {
                return this.next;
            }
        }
    }
}
