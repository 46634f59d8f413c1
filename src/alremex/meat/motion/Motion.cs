/*
 * Base class for per-frame movers that drive one axis or both axes of a sprite's loc. Initialize
 * binds the sprite and direction. Update copies the sprite's current loc into pos, a subclass
 * changes pos, and UpdatePosition writes it back, so pos mirrors loc between frames. MotionEvent
 * reports actions to the sprite's observer, and ActivateNextMotion hands this direction's motion
 * slot on the sprite to the chained motion. Initialize must run before Update, because both
 * dereference sprite.
 */
using System;

namespace com.alremex.meat.motion {

    public abstract class Motion {
        protected Actions action = Actions.Continue;
        protected Sprite sprite;
        /// <summary>
        /// For a Horizontal or Vertical motion only pos[0] is used, holding x or y respectively;
        /// for All, pos[0] is x and pos[1] is y.
        /// </summary>
        protected float[] pos = new float[2];
        public abstract Directions SupportedDirections { get; }
        protected float velocity;
        protected float min_range;
        protected float max_range;
        /// <summary>
        /// Subclasses define the values, using 1 for stopped and 2 for moving.
        /// </summary>
        protected int state;
        protected Directions direction;
        protected Motion next;

        /// <summary>
        /// Property key of the legacy motions: how many times the motion turns back at its
        /// limits before the motion's mode applies (Bounce.MAX_BOUNCES).
        /// </summary>
        public const int P_HV = 10220222;

        /// <summary>
        /// The range starts at the int extremes, so a subclass's range checks need extreme
        /// positions to trigger until MinRange or MaxRange is set.
        /// </summary>
        public Motion() {
            MinRange = int.MinValue;
            MaxRange = int.MaxValue;
        }

        /// <summary>
        /// Replaces the sprite's motion slot that matches this motion's direction with next, after
        /// which the sprite drives next instead; nothing changes when next is null.
        /// </summary>
        protected void ActivateNextMotion() {
            if (next == null)
                return;

            switch (direction) {
            case Directions.Horizontal: 
                sprite.HMotion = next;
                break;
            case Directions.Vertical: 
                sprite.VMotion = next;
                break;
            case Directions.All: 
                sprite.Motion = next;
                break;
            }
        }

        public virtual void Initialize(Sprite sprite, Directions direction) {
            this.sprite = sprite;
            this.direction = direction;
        }

        public virtual Actions Action {
            get {
                return this.action;
            }

            set {
                this.action = value;
            }
        }

        public virtual float MinRange {
            get {
                return this.min_range;
            }

            set {
                this.min_range = value;
            }
        }

        public virtual float MaxRange {
            get {
                return this.max_range;
            }

            set {
                this.max_range = value;
            }
        }

        public virtual float Velocity {
            get {
                return this.velocity;
            }

            set {
                this.velocity = value;
            }
        }

        public virtual Motion NextMotion {
            get {
                return this.next;
            }

            set {
                this.next = value;
            }
        }

        public Directions Direction {
            get {
                return this.direction;
            }
        }

        public int State {
            get {
                return this.state;
            }
        }

        /// <summary>
        /// Resynchronises pos from the sprite, so a move made elsewhere since the last frame is
        /// picked up before this frame's step.
        /// </summary>
        public virtual void Update() {
            switch (this.direction) {
                case Directions.Horizontal: 
                    if (this.sprite.loc[0] != this.pos[0]) {
                        this.pos[0] = this.sprite.loc[0];
                    }
                    break;
                case Directions.Vertical: 
                    if (this.sprite.loc[1] != this.pos[0]) {
                        this.pos[0] = this.sprite.loc[1];
                    }
                    break;
                case Directions.All: 
                    if (this.sprite.loc[0] != this.pos[0]) {
                        this.pos[0] = this.sprite.loc[0];
                    }

                    if (this.sprite.loc[1] != this.pos[1]) {
                        this.pos[1] = this.sprite.loc[1];
                    }
                    break;
            }
        }

        protected void UpdatePosition() {
            switch (direction) {
                case Directions.Horizontal: 
                    this.sprite.loc[0] = this.pos[0];
                    break;
                case Directions.Vertical: 
                    this.sprite.loc[1] = this.pos[0];
                    break;
                case Directions.All: 
                    this.sprite.loc[0] = this.pos[0];
                    this.sprite.loc[1] = this.pos[1];
                    break;
            }
        }

        /// <summary>
        /// Returns true when the sprite has no observer, otherwise the observer's answer; the
        /// subclasses treat false as a reason to abort the rest of the frame.
        /// </summary>
        protected internal bool MotionEvent(Actions action) {
            return this.sprite.observer == null || this.sprite.observer.motionEvent(this.sprite, this, action);
        }
    }
}
