/*
 * Moves a sprite to a target position over a number of frames along a Tween curve. Move records
 * the target, frame count and algorithm, and flags the tween for rebuilding. Update resyncs pos,
 * rebuilds the tween from the sprite's current location when flagged, and writes the tween's next
 * value to the sprite. For Directions.All, Initialize creates a vertical partner MoveTo with
 * events off: this instance drives x, the partner drives y, and an average speed is split between
 * them. When the tween ends it calls TweenAction, which stops, notifies the observer and chains.
 */
using System;

namespace com.alremex.meat.motion {

    public class MoveTo : Motion {
        /// <summary>
        /// Built on the first ResetTween and reused afterwards.
        /// </summary>
        Tween tween;
        Tween.TweenAlgorithm algorithm = null;
        int n_frames;
        double av_speed;
        /// <summary>
        /// Speed as given to AverageSpeed; av_speed holds the value applied to this axis, which
        /// differs from it after a 2D split.
        /// </summary>
        double abs_av_speed;
        double stop;
        /// <summary>
        /// Target on the vertical axis, used by a Vertical motion and by the partner.
        /// </summary>
        float stop_y;
        bool reset_tween;
        /// <summary>
        /// Cleared on the partner, so only the primary reports to the observer or kills the sprite.
        /// </summary>
        bool events;
        MoveTo partner;
        int max_iterations = Int32.MaxValue;

        public const int STATE_STOPPED = 1;
        public const int STATE_MOVING = 2;

        /// <summary>
        /// Starts stopped with Stop as the end action, so Update only resyncs until Move is called.
        /// </summary>
        public MoveTo() {
            // stop by default
            action = Actions.Stop;
            this.state = STATE_STOPPED;
            events = true;
        }

        /// <summary>
        /// A tween left from an earlier use resumes moving. The partner gets stop_y only if this
        /// motion is already moving, and its x argument is ignored because the partner is vertical.
        /// Setting reset_tween makes the next Update restart from the sprite's current location.
        /// </summary>
        public override void Initialize(Sprite sprite, Directions direction) {
            base.Initialize(sprite, direction);
            if ((this.state == STATE_STOPPED) && (tween != null)) {
                this.state = STATE_MOVING;
            }

            if (direction == Directions.All) {
                this.partner = new MoveTo();
                this.partner.events = false;
                this.partner.Initialize(sprite, Directions.Vertical);
                if (this.state == STATE_MOVING) {
                    this.partner.Move(0, stop_y, n_frames, algorithm);
                }

                this.partner.Action = action;
            }

            reset_tween = true;
        }

        /// <summary>
        /// Restarts the tween from the sprite's location toward this axis's target. It refreshes
        /// the algorithm, end action, iteration limit and end callback, then sets the average
        /// speed, split across axes when a partner exists.
        /// </summary>
        public void ResetTween() {
            pos[0] = GetStartingPosition();
            if (tween == null) {
                if (direction == Directions.Horizontal || direction == Directions.All) {
                    tween = new Tween(pos[0], stop, n_frames, algorithm);
                } else {
                    tween = new Tween(pos[0], stop_y, n_frames, algorithm);
                }
            } else {
                tween.Algorithm = algorithm;
                tween.Start = pos[0];
                if (direction == Directions.Horizontal || direction == Directions.All) {
                    tween.Stop = stop;
                } else {
                    tween.Stop = stop_y;
                }
            }
            SetTweenAction();
            tween.MaxIterations = this.max_iterations;
            tween.ActionsDelegate = new Tween.TweenActionsDelegate(TweenAction);
            tween.Reset();
            if (this.partner != null) {
                Calculate2dAverageSpeed();
            } else {
                tween.AverageSpeed = av_speed;
            }
            reset_tween = false;
        }

        /// <summary>
        /// Die is passed to the tween as Stop so the tween ends normally; TweenAction then sees Die
        /// and kills the sprite.
        /// </summary>
        void SetTweenAction() {
            if (tween == null)
                return;

            Actions tween_action = action;
            switch (action) {
                case Actions.Die:
                case Actions.Stop:
                    tween_action = Actions.Stop;
                    break;
            }

            tween.Action = tween_action;
        }

        // Other Motion instances may call this method to update their data from
        // sprite's data
        public override void Update() {                        
            // A location changed elsewhere restarts the tween from there on the next moving frame.
            if (direction == Directions.Horizontal || direction == Directions.All) {
                if (sprite.loc[0] != pos[0]) {
                    pos[0] = sprite.loc[0];
                    reset_tween = true;
                }
            } else if (direction == Directions.Vertical) {
                if (sprite.loc[1] != pos[0]) {
                    pos[0] = sprite.loc[1];
                    reset_tween = true;
                }
            }

            if (this.state == STATE_STOPPED)
                return;

            if (reset_tween) {
                ResetTween();
            }

            // The partner moves y before this instance writes x; for All, only sprite.loc[0] is
            // written below.
            if (partner != null) {
                partner.Update();
            }

            pos[0] = (float)tween.NextValue;
            switch (this.direction) {
                case Directions.Horizontal: 
                case Directions.All: 
                    sprite.loc[0] = pos[0];
                    break;
                case Directions.Vertical: 
                    sprite.loc[1] = pos[0];
                    break;
            }
        }

        /// <summary>
        /// Called by the tween. With Die, only the primary kills the sprite. Otherwise the motion
        /// stops: the primary chains only if the observer agrees, and the partner chains without
        /// asking. Wrap and Reverse only report the event.
        /// </summary>
        public void TweenAction(Actions a) {
            switch (a) {
                case Actions.Stop: 
                    if (action == Actions.Die) {
                        if (events) {
                            sprite.kill();
                        }
                    } else {
                        state = STATE_STOPPED;
                        if (!events || MotionEvent(action)) {
                            ActivateNextMotion();
                            // end of Tween stops here
                        }
                    }
                    break;
                case Actions.Wrap: // not supported
                case Actions.Reverse: // not supported
                    if (events) {
                        MotionEvent(action);
                    }
                    break;
            }
        }

        /// <summary>
        /// Splits the speed along the line from the sprite to the target. From (0,0) to (30,40) at
        /// speed 5, the unit vector is (0.6,0.8), so x gets 3 and the partner gets 4. With no
        /// sprite or a zero speed, the speeds are left untouched.
        /// </summary>
        void Calculate2dAverageSpeed() {
            if (sprite == null || abs_av_speed == 0) {
                return;
            }

            MEATVector v = new MEATVector((float)stop - sprite.loc[0], stop_y - sprite.loc[1]);
            float[] unit = v.Normalized;

            // Normalized vector always has length 1, so multiply by average speed
            // to find direction components of the desired average speed
            this.av_speed = unit[0] * abs_av_speed;
            tween.AverageSpeed = this.av_speed;
            partner.AverageSpeed = unit[1] * abs_av_speed;
        }
       
        public override Directions SupportedDirections {
            get {
                return (Directions.Horizontal | Directions.Vertical | Directions.All);
            }
        }

        /// <summary>
        /// Reads the tween, so it needs a first ResetTween; for a Vertical motion it returns the y
        /// target.
        /// </summary>
        public float Target {
            get {
                return (float)tween.Stop;
            }
        }

        /// <summary>
        /// The getter returns the applied value, so for All it reads back the x share after the
        /// split, which is 3 in the example above.
        /// </summary>
        public double AverageSpeed {
            get {
                return av_speed;
            }
            set {
                abs_av_speed = value;
                av_speed = value;
                reset_tween = true;
            }
        }

        /// <summary>
        /// For Motions which move in only one direction (defined at construction time)
        /// eg. MoveTo can move only to horizontal or vertical position, but not both.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="n_frames"></param>
        public void Move(float target, int n_frames) {
            if (direction == Directions.Vertical) {
                Move(0, target, n_frames);
            } else {
                Move(target, 0, n_frames);
            }
        }

        /// <summary>
        /// Linear is used only if no algorithm was set before; later calls keep the previous one.
        /// </summary>
        public void Move(float target_x, float target_y, int n_frames) {
            if (algorithm == null) {
                algorithm = Tween.Linear;
            }
            Move(target_x, target_y, n_frames, algorithm);
        }

        /// <summary>
        /// Also forwards the y target to the partner, so for All, Initialize must already have
        /// created the partner.
        /// </summary>
        public void Move(float target_x, float target_y, int n_frames, Tween.TweenAlgorithm algorithm) {
            this.algorithm = algorithm;
            stop = target_x;
            stop_y = target_y;
            this.n_frames = n_frames;
            this.state = STATE_MOVING;
            reset_tween = true;
            if (partner != null) {
                partner.Move(0, target_y, n_frames, algorithm);
            }
        }

        /// <summary>
        /// Forwards the end action to the tween and to the partner.
        /// </summary>
        public override Actions Action {
            set {
                action = value;
                SetTweenAction();
                if (partner != null) {
                    partner.Action = action;
                }
            }

            get {
                return this.action;
            }
        }

        /// <summary>
        /// Like Target, this needs the tween to have been built.
        /// </summary>
        public int Duration {
            get {
                return (tween.Duration);
            }
        }

        public float DestinationX {
            get {
                if (direction == Directions.Horizontal || direction == Directions.All) {
                    return (float)stop;
                } else {
                    throw new System.Exception("Can't call DestinationX when motion is vertical.");
                }
            }
        }

        public float DestinationY {
            get {
                if (direction == Directions.Vertical || direction == Directions.All) {
                    return stop_y;
                } else {
                    throw new System.Exception("Can't call DestinationY when motion is horizontal.");
                }
            }
        }

        /// <summary>
        /// Kept in step on the tween and on the partner.
        /// </summary>
        public int MaxIterations {
            get {
                return max_iterations;
            }

            set {
                max_iterations = value;
                if (tween != null) {
                    tween.MaxIterations = value;
                }
                if (partner != null) {
                    partner.MaxIterations = value;
                }
            }
        }

        /// <summary>
        /// Returns -1 for any other direction.
        /// </summary>
        float GetStartingPosition() {
            switch (direction) {
                case Directions.Horizontal: 
                case Directions.All: 
                    return sprite.loc[0];
                case Directions.Vertical: 
                    return sprite.loc[1];
            }
            return -1;
        }
    }
}
