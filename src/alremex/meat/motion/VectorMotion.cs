using System;

namespace com.alremex.meat.motion {

    /// <summary>
    /// 2D motion along a velocity vector, with optional length acceleration, gravity added each
    /// frame, and a fixed or moving target.
    /// </summary>
    public class VectorMotion : Motion {
        MEATVector vector;
        MEATVector gravity;
        float[] target;
        float acceleration;
        Sprite target_sprite;
        float max_velocity = int.MaxValue;
        float min_velocity;
        public const int STATE_STOPPED = 1;
        public const int STATE_MOVING = 2;
        float[] fp_scratch = new float[2];

        public VectorMotion() {
            vector = new MEATVector(1, 0);
        }

        public override void Initialize(Sprite sprite, Directions direction) {
            base.Initialize(sprite, direction);
        }

        /// <summary>
        /// Calculations based on gravity-like acceleration, eg.
        /// http://www.hamilton.edu/academics/physics/comp/parabolic.html
        /// </summary>
        public override void Update() {
            // Any outside move of the sprite restarts a stopped motion.
            if (sprite.loc[0] != pos[0]) {
                pos[0] = sprite.loc[0];
                state = STATE_MOVING;
            }

            if (sprite.loc[1] != pos[1]) {
                pos[1] = sprite.loc[1];
                state = STATE_MOVING;
            }

            if (state == STATE_STOPPED)
                return;

            // apply acceleration to vector
            if (acceleration != 0) {
                // Acceleration changes only the length of the vector, kept between MinVelocity
                // (0 by default) and MaxVelocity, so deceleration never reverses the direction.
                float vectorlen = vector.Length + acceleration;
                if (vectorlen < min_velocity) {
                    vectorlen = min_velocity;
                } else if (vectorlen > max_velocity) {
                    vectorlen = max_velocity;
                }
                vector.Length = vectorlen;
            }

            // apply any gravity
            if (gravity != null) {
                vector.Vector = vector.Add(gravity);
            }

            // if target_sprite was provided, work out the component of its motion vector that is in
            // the direction of target_sprite from origin, and use that in calculation.
            if (target_sprite != null) {
                // Re-aims toward the target sprite only when it has moved, because re-aiming
                // resets the vector length to Velocity.
                if (target == null || target[0] != target_sprite.loc[0] || target[1] != target_sprite.loc[1]) {
                    // update cached target coords, ie. follow target_sprite
                    SetTarget(target_sprite.loc[0], target_sprite.loc[1]);
                }
            }

            // add velocity to current position
            float oldpos0 = pos[0];
            float oldpos1 = pos[1];
            float[] vector_v = vector.Vector;
            pos[0] += vector_v[0];
            pos[1] += vector_v[1];

            // detect destination coords reached
            if (target != null) {
                // The target counts as reached when both axes cross or land on it in the same
                // frame; an axis that stays on the target's coordinate counts as there.
                if ((oldpos0 < target[0] && pos[0] >= target[0]) || (oldpos0 > target[0] && pos[0] <= target[0]) || (oldpos0 == target[0] && pos[0] == target[0])) {
                    if ((oldpos1 < target[1] && pos[1] >= target[1]) || (oldpos1 > target[1] && pos[1] <= target[1]) || (oldpos1 == target[1] && pos[1] == target[1])) {
                        // A false result from the observer skips the action and UpdatePosition, so
                        // the sprite stays at its old location this frame.
                        if (sprite.observer != null && !MotionEvent(action)) {
                            return;
                        }

                        switch (action) {
                            case Actions.Stop: {
                                    state = STATE_STOPPED;
                                    pos[0] = target[0];
                                    pos[1] = target[1];
                                    ActivateNextMotion();
                                    break;
                                }
                            case Actions.Die: {
                                    sprite.kill();
                                    break;
                                }
                        }
                    }
                }
            }

            // apply changes to sprite
            UpdatePosition();
        }

        public override Directions SupportedDirections {
            get {
                return Directions.All;
            }
        }

        public float MaxVelocity {
            get {
                return this.max_velocity;
            }

            set {
                max_velocity = Math.Abs(value);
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
        /// in pixels/frame, resolved into components in direction of velocity.
        /// The direction of acceleration is the direction of velocity.
        /// </summary>
        public float Acceleration {
            get {
                return this.acceleration;
            }

            set {
                this.acceleration = value;
                state = STATE_MOVING;
            }
        }

        public override float Velocity {
            get {
                return this.velocity;
            }
            set {
                this.velocity = value;
                // The velocity sets the length of the vector and keeps its direction.
                vector.Length = this.velocity;
                state = STATE_MOVING;
            }
        }

        /// <summary>
        /// Vector is a function of gravity and radix and other
        /// motion properties.
        /// </summary>
        /// primarily for inspection by client
        public float[] Vector {
            get {
                return vector.Vector;
            }
            // The length of the given vector becomes the stored velocity.
            set {
                vector.Vector = value;
                this.velocity = vector.Length;

                state = STATE_MOVING;
            }
        }

        public float[] NormalisedVector {
            get {
                return vector.Normalized;
            }
            // Only the direction of the given value is used; the length stays at the current
            // velocity.
            set {
                vector.Vector = value;
                vector.Normalize();
                vector.Length = this.velocity;

                state = STATE_MOVING;
            }
        }

        /// <summary>
        /// Makes the new velocity vector be the old velocity vector reflected about
        /// the given vector.
        /// </summary>
        /// <param name="v"></param>
        public void Reflect(MEATVector v) {
            vector.Reflection(fp_scratch, v);
            vector.SetVector(fp_scratch[0], fp_scratch[1]);
        }

        public float[] Target {
            get {
                return target;
            }

            // Aims from the current position toward the point at the current speed. The vector's
            // origin is set to pos itself, not a copy.
            set {
                this.target = value;
                vector.Origin = pos;
                vector.MoveEndPoint(value[0], value[1]);
                vector.Length = this.velocity;

                state = STATE_MOVING;
            }
        }

        public float Angle {
            get {
                return vector.Angle;
            }

            set {
                vector.Angle = value;
            }
        }

        /// <summary>
        /// If specified (non-null), use this sprite as a target rather than
        /// static values previously given to setTarget()
        /// </summary>
        public Sprite TargetSprite {
            get {
                return target_sprite;
            }

            set {
                target_sprite = value;
                state = STATE_MOVING;
            }
        }

        /// <summary>
        /// Reuses a single target array and passes it back to Target, so a caller holding that
        /// array sees it change.
        /// </summary>
        public void SetTarget(float x, float y) {
            if (target == null) {
                target = new float[2]; 
            }
            target[0] = x;
            target[1] = y;
            Target = (target);
            state = STATE_MOVING;
        }

        public MEATVector Gravity {
            get {
                return gravity;
            }

            set {
                gravity = value;
            }
        }

        public void AddVector(MEATVector v) {
            vector.Vector = vector.Add(v);
        }
    }
}
