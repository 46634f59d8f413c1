/*
 * Animates a host character cut from one sprite sheet: the top row holds a stationary frame and
 * three idle frames, and the second row holds a jump animation. The sprite is its own observer, so
 * timer callbacks drive a random idle loop that alternates between the stationary frame and an
 * idle frame, while motion callbacks end jumps and falls. jump and fall install a Drop motion that
 * pauses the idle loop. When the vertical motion stops, motionEvent puts the sprite back on its
 * ground and restarts the loop. Frame size comes either from the shared grid size or, with
 * AUTOSLICE, from the sheet itself.
 */
using com.alremex.meat;
using com.alremex.meat.legacy;
using com.alremex.meat.motion;
using com.galvetia.multipacks.generic;

namespace com.galvetia.genericarcade {

    public class Host : com.alremex.meat.Sprite, com.alremex.meat.SpriteObserver {
        private com.alremex.meat.Actor actor_stationary, actor_idle0, actor_idle1, actor_idle2, actor_jump;
        public int SRC_WIDTH, SRC_HEIGHT;
        public static int GRID_SIZE;
        public const byte EVENT_NONE = 0;
        public const byte EVENT_IDLE = 1;
        public const byte EVENT_STATIONARY = 2;
        public static bool AUTOSLICE = false;

        public Host(com.alremex.meat.Image image) {
            // The grid size is read from MenuMovie on every construction and stored statically, so
            // it also scales jump and fall for all hosts.
            GRID_SIZE = MenuMovie.GRID_SIZE;
            if (!AUTOSLICE) {
                // Each grid size maps to a fixed frame size; any unlisted size, such as 10, falls
                // through to default and gets the 48 by 55 frame used for 18.
                switch (GRID_SIZE) {
                    case 8:
                        SRC_WIDTH = 21;
                        SRC_HEIGHT = 24;
                        break;
                    case 12:
                        SRC_WIDTH = 32;
                        SRC_HEIGHT = 37;
                        break;
                    case 18:
                    default:
                        SRC_WIDTH = 48;
                        SRC_HEIGHT = 55;
                        break;
                    case 24:
                        SRC_WIDTH = 64;
                        SRC_HEIGHT = 73;
                        break;
                    case 36:
                        SRC_WIDTH = 96;
                        SRC_HEIGHT = 110;
                        break;
                    case 48:
                        SRC_WIDTH = 128;
                        SRC_HEIGHT = 146;
                        break;
                    case 72:
                        SRC_WIDTH = 192;
                        SRC_HEIGHT = 220;
                        break;
                    case 96:
                        SRC_WIDTH = 256;
                        SRC_HEIGHT = 292;
                        break;
                }
            } else {
                // Treats the sheet as four columns by two rows, so a 256 by 146 sheet gives 64 by
                // 73 frames.
                SRC_WIDTH = image.Width / 4;
                SRC_HEIGHT = image.Height / 2;
            }

            initActors(image);

            // Resets to stationary whatever initActors chose, because on the first call its jump
            // check compares against actors that don't exist yet; the idle loop then starts after
            // 24.
            Actor = actor_stationary;
            observer = this;
            setTimedEvent(24, EVENT_IDLE);
        }

        /// <summary>
        /// Can be called again with a new sheet, and a host that is mid-jump keeps jumping with the
        /// new frames instead of snapping to stationary. The jump state is read before the actor
        /// fields are replaced, because afterwards the comparison could never match.
        /// </summary>
        public void initActors(com.alremex.meat.Image image) {
            bool was_jump = false;
            if (Actor == actor_jump) {
                was_jump = true;
            }
            // Frames sit SRC_WIDTH apart along the top row; with grid 18, idle2 starts at x 144
            // and the jump row starts at y 55.
            actor_stationary = new com.alremex.meat.Actor(image, 0, 0, SRC_WIDTH, SRC_HEIGHT, 1);
            actor_idle0 = new com.alremex.meat.Actor(image, SRC_WIDTH, 0, SRC_WIDTH, SRC_HEIGHT, 1);
            actor_idle1 = new com.alremex.meat.Actor(image, SRC_WIDTH * 2, 0, SRC_WIDTH, SRC_HEIGHT, 1);
            actor_idle2 = new com.alremex.meat.Actor(image, SRC_WIDTH * 3, 0, SRC_WIDTH, SRC_HEIGHT, 1);
            actor_jump = new com.alremex.meat.Actor(image, 0, SRC_HEIGHT, SRC_WIDTH, SRC_HEIGHT, 2);
            actor_jump.FrameRate = 2;
            if (was_jump) {
                Actor = actor_jump;
            } else {
                Actor = actor_stationary;
            }
        }

        public void jump() {
            // Allows one jump at a time: while any vertical motion runs, further calls do nothing
            // until motionEvent clears it.
            if (VMotion != null) {
                return;
            }
            LegacyMotion vm = new Drop(this);
            // Gravity scales with the grid. Grid 18 gives 18/18 = 1 in fixed point and a launch
            // velocity of -(18/4) = -4; grid 8 gives about 0.44 and -2 after integer division. The
            // ground is the current rounded y, so the jump lands where it started.
            vm.setProperty(Drop.FP_GRAVITY, FP.div(FP.toFP(GRID_SIZE), FP.toFP(18)));
            vm.setProperty(Drop.FP_VELOCITY, FP.toFP(-(GRID_SIZE / 4)));
            vm.setProperty(Drop.FP_GROUND, FP.toFP(Movie.Round(loc[1])));
            vm.setProperty(Drop.MAX_BOUNCES, 0);
            vm.setProperty(LegacyMotion.MODE, LegacyMotion.STOP);
            VMotion = vm;
            Actor = actor_jump;
            // timerEvent has no case for EVENT_NONE, so nothing reschedules the idle loop while
            // the host is airborne.
            setTimedEvent(0, EVENT_NONE);
        }

        /**
         * Fall after colliding with an obstacle
         */
        public void fall() {
            // Unlike jump, this has no guard: it replaces any motion in progress, starts from rest
            // and runs in CONTINUE mode rather than STOP.
            LegacyMotion vm = new Drop(this);
            vm.setProperty(Drop.FP_GRAVITY, FP.div(FP.toFP(GRID_SIZE), FP.toFP(18)));
            vm.setProperty(Drop.FP_VELOCITY, 0);
            vm.setProperty(Drop.FP_GROUND, FP.toFP(Movie.Round(loc[1])));
            vm.setProperty(Drop.MAX_BOUNCES, 0);
            vm.setProperty(LegacyMotion.MODE, LegacyMotion.CONTINUE);
            VMotion = vm;
            Actor = actor_jump;
            setTimedEvent(0, EVENT_NONE);
        }

        #region SpriteObserver Members

        /// <summary>
        /// The observer callbacks with empty or constant bodies are virtual hooks for subclasses.
        /// </summary>
        public virtual void spriteDied(com.alremex.meat.Sprite sprite) {
        }

        public virtual void spriteChangedActor(com.alremex.meat.Sprite sprite, com.alremex.meat.Actor actor) {
        }

        public virtual void addToWorld(com.alremex.meat.Sprite sprite, object world) {
        }

        public virtual bool update(com.alremex.meat.Sprite sprite) {
            return true;
        }

        public virtual bool doCollisionDetection(com.alremex.meat.Sprite sprite) {
            return true;
        }

        public virtual bool motionEvent(com.alremex.meat.Sprite sprite, com.alremex.meat.motion.Motion motion,
        com.alremex.meat.Actions action) {
            if (action == com.alremex.meat.Actions.Stop) {
                if (motion.Direction == com.alremex.meat.Directions.Vertical) {
                    // Sets y to the motion's ground value converted back from fixed point. It then
                    // clears VMotion, so jump is accepted again, and resumes the idle loop.
                    loc[1] = FP.toInt(((com.alremex.meat.legacy.LegacyMotion)VMotion).getProperty(Drop.FP_GROUND));

                    VMotion = null;
                    Actor = actor_stationary;
                    setTimedEvent(12, EVENT_IDLE);
                    return false;
                }
            }
            return true;
        }

        public virtual void timerEvent(com.alremex.meat.Sprite sprite, int event_id) {
            switch (event_id) {
                case EVENT_STATIONARY:
                    Actor = actor_stationary;
                    setTimedEvent(24, EVENT_IDLE);
                    break;
                case EVENT_IDLE:
                    // Idle frames only start from the stationary frame, and only when randRange(3)
                    // returns 0; otherwise it checks again after 12. Of the five randRange(5)
                    // results, three pick the short idle0 (back after 2), and the other two show
                    // idle1 or idle2 for 24.
                    if (Actor == actor_stationary && Movie.randRange(3) == 0) {
                        switch (Movie.randRange(5)) {
                            case 0:
                            case 3:
                            case 4:
                                Actor = actor_idle0;
                                setTimedEvent(2, EVENT_STATIONARY);
                                break;
                            case 1:
                                Actor = actor_idle1;
                                setTimedEvent(24, EVENT_STATIONARY);
                                break;
                            case 2:
                                Actor = actor_idle2;
                                setTimedEvent(24, EVENT_STATIONARY);
                                break;
                        }
                        // Returns without rescheduling EVENT_IDLE, because the EVENT_STATIONARY
                        // timer just set restores the stationary frame and schedules the next idle
                        // check itself.
                        return;
                    }
                    setTimedEvent(12, EVENT_IDLE);
                    break;
            }
        }

        public virtual bool pointerEvent(com.alremex.meat.Sprite sprite, com.alremex.meat.PointerEvent pe, int event_type, int x, int y) {
            return false;
        }

        #endregion
    }
}
