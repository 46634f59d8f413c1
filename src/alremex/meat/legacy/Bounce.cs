using System;
namespace com.alremex.meat.legacy
{
    using Directions = com.alremex.meat.Directions;

    /// <summary>
    /// Bounce utilizes fixed point velocity to have small acceleration.
    /// setProperty( FP_MIN_VELOCITY, min_velocity) allows you to also have min velocity.
    /// Notice that since "velocity = FP_VELOCITY / 1000", you might need to set both velocity (say velocity = 1)
    /// and fp_velocity to get the desired effect.
    /// </summary>
    public class Bounce : LegacyMotion
    {

        /// <summary>
        /// Property keys are large numbers so they do not clash with the small ids (0, 1, 3) the
        /// base class uses.
        /// </summary>
        public const int FP_VELOCITY = 10220220;
        public const int MAX_BOUNCES = 10220222;

        /// <summary>
        /// for getting/setting the fp location of the sprite. Since this is a public integer it will
        /// automatically be updated from the fp value. If you use the property FP_ACCELERATION,
        /// then you must check the value for yourself to make sure you always have a valid number.
        /// </summary>
        public const int FP_LOCATION = 2212041;
        public const int FP_ACCELERATION = 905071;
        public const int FP_MAX_VELOCITY = 905072;
        public const int FP_MIN_VELOCITY = 1110031;


        internal int bounce_count;
        internal int fp_acceleration;
        internal int fp_min_velocity;
        internal int fp_loc;
        /// <summary>
        /// A sprite location different from this value means something else moved the sprite, so
        /// the position is reloaded from it.
        /// </summary>
        internal int loc; // Since reading a value from sprite takes time, we save it for later comparison
        internal int fp_min;
        internal int fp_max;
        internal int fp_velocity;
        internal int max_bounces = int.MaxValue;
        internal int fp_max_velocity = FP.MAX_VALUE;

        /// <summary>
        /// min_limit, max_limit is set to MIN_INT, MAX_INT, Action to Actions.Continue, and max_bounces to MAX_INT.
        /// 
        /// </summary>
        public Bounce(Sprite s, int direction) : base(s, direction)
        {
            velocity = 0;
            fp_velocity = 0;
            min_limit = int.MinValue;
            max_limit = int.MaxValue;
            fp_min = FP.MIN_VALUE;
            fp_max = FP.MAX_VALUE;
            Action = Actions.Continue;
            max_bounces = int.MaxValue;
        }

        /// <summary>
        /// This overload passes 15 to the base and sets none of the limits or defaults of the other
        /// constructor.
        /// </summary>
        public Bounce(Sprite s, Directions direction) : base(s, 15)
        {
        }

        public override void Initialize(Sprite sprite, Directions direction)
        {
            base.Initialize(sprite, direction);
            if (direction == Directions.Horizontal)
            {
                fp_loc = FP.toFP(Movie.Round(sprite.loc[0]));
            }
            else
            {
                fp_loc = FP.toFP(Movie.Round(sprite.loc[1]));
            }
        }

        public override void Update()
        {
            // Zero velocity means at rest, and acceleration is not applied either, so a sprite at
            // rest never starts moving by itself.
            if (fp_velocity == 0 || sprite == null)
            {
                return;
            }

            if (direction == Directions.Horizontal)
            {
                if (loc != sprite.loc[0])
                {
                    fp_loc = FP.toFP(Movie.Round(sprite.loc[0]));
                }

            }
            else
            {
                if (loc != sprite.loc[1])
                {
                    fp_loc = FP.toFP(Movie.Round(sprite.loc[1]));
                }
            }
            if (fp_acceleration != 0)
            {
                // Acceleration acts along the direction of travel: a positive value speeds up and
                // a negative one slows down, both ways.
                if (fp_velocity >= 0)
                {
                    fp_velocity += fp_acceleration;
                    // If fp_min_velocity is above fp_max_velocity, the max check wins when the
                    // speed goes over it; otherwise the min check can raise the speed above the
                    // max.
                    if (fp_velocity > fp_max_velocity)
                    {
                        fp_velocity = fp_max_velocity;
                    }
                    else if (fp_velocity < fp_min_velocity)
                    {
                        fp_velocity = fp_min_velocity;
                    }
                }
                else
                {
                    fp_velocity -= fp_acceleration;
                    if (fp_velocity < -fp_max_velocity)
                    {
                        fp_velocity = -fp_max_velocity;
                    }
                    else if (fp_velocity > -fp_min_velocity)
                    {
                        fp_velocity = -fp_min_velocity;
                    }
                }
            }

            fp_loc += fp_velocity;
            if (fp_loc <= fp_min && fp_velocity < 0)
            {
                bounce_count++;
                // MAX_VALUE means bounce forever; without this term bounce_count would overflow.
                if (bounce_count <= max_bounces || max_bounces == int.MaxValue)
                {
                    fp_loc = fp_min;
                    fp_velocity = Math.Abs(fp_velocity);
                    if (!MotionEvent(Actions.MinRange))
                    {
                        return;
                    }
                }
                else
                {
                    switch (mode)
                    {
                        case STOP:
                            fp_loc = fp_min;
                            if (MotionEvent(Actions.Stop))
                            {
                                fp_velocity = 0;
                            }
                            else
                            {
                                return;
                            }
                            break;
                        case WRAP:
                            int old_min = fp_min;
                            if (MotionEvent(Actions.Wrap))
                            {
                                if (fp_velocity < 0)
                                {
                                    // fp_loc - old_min is negative, so this wraps to the same
                                    // distance inside the max limit.
                                    fp_loc = fp_max + (fp_loc - old_min); // negative value
                                }
                            }
                            else
                            {
                                return;
                            }
                            break;
                        default:
                            // The default case drops the limit, so the sprite carries on past it.
                            fp_min = FP.MIN_VALUE;
                            if (!MotionEvent(Actions.Continue))
                            {
                                return;
                            }
                            break;
                    }
                }
            }
            else if (fp_loc >= fp_max && fp_velocity > 0)
            {
                bounce_count++;
                if (bounce_count <= max_bounces || max_bounces == int.MaxValue)
                {
                    fp_loc = fp_max;
                    fp_velocity = -fp_velocity;
                    if (!MotionEvent(Actions.MaxRange))
                    {
                        return;
                    }
                }
                else
                {
                    switch (mode)
                    {
                        case STOP:
                            fp_loc = fp_max;
                            if (MotionEvent(Actions.Stop))
                            {
                                fp_velocity = 0;
                            }
                            else
                            {
                                return;
                            }
                            break;
                        case WRAP:
                            int old_max = fp_max;
                            if (MotionEvent(Actions.Wrap))
                            {
                                if (fp_velocity > 0)
                                {
                                    fp_loc = fp_min + (fp_loc - old_max);
                                }
                            }
                            else
                            {
                                return;
                            }
                            break;
                        default:
                            fp_max = FP.MAX_VALUE;
                            if (!MotionEvent(Actions.Continue))
                            {
                                return;
                            }
                            break;
                    }
                }
            }
            updateLoc();
        }

        private void updateLoc()
        {
            // The rounded location is saved so Update can tell whether the sprite was moved from
            // outside.
            loc = FP.toIntRounded(fp_loc);
            if (direction == Directions.Horizontal)
            {
                sprite.loc[0] = loc;
            }
            else
            {
                sprite.loc[1] = loc;
            }
        }

        public override int getProperty(int property)
        {
            switch (property)
            {
                case FP_VELOCITY:
                    return fp_velocity;
                case VELOCITY:
                    return FP.toIntRounded(fp_velocity);
                case MAX_BOUNCES:
                    return max_bounces;
                case FP_LOCATION:
                    return fp_loc;
                default:
                    return base.getProperty(property);
            }
        }

        public override bool setProperty(int property, int value)
        {
            switch (property)
            {
                case FP_ACCELERATION:
                    fp_acceleration = value;
                    break;
                case FP_MAX_VELOCITY:
                    // Speed limits are stored as magnitudes; Update mirrors them for negative
                    // velocity.
                    fp_max_velocity = Math.Abs(value);
                    break;
                case MAX_LIMIT:
                    max_limit = value;
                    // MAX_LIMIT and MIN_LIMIT set both the whole-pixel limit and its fixed-point
                    // form so the two stay in step.
                    fp_max = FP.toFP(value);
                    break;
                case MIN_LIMIT:
                    min_limit = value;
                    fp_min = FP.toFP(value);
                    break;
                case MAX_BOUNCES:
                    max_bounces = value;
                    break;
                case VELOCITY:
                    fp_velocity = FP.toFP(value);
                    break;
                case FP_VELOCITY:
                    fp_velocity = value;
                    break;
                case FP_MIN_VELOCITY:
                    fp_min_velocity = Math.Abs(value);
                    break;
                case FP_LOCATION:
                    fp_loc = value;
                    break;
                default:
                    base.setProperty(property, value);
                    return true;
            }
            return true;
        }

        /// <summary>
        /// maximise the Bounce object
        /// </summary>
        public void maximise()
        {
            fp_loc = fp_max;
            updateLoc();
        }

        /// <summary>
        /// minimize the Bounce object
        /// </summary>
        public void minimise()
        {
            fp_loc = fp_min;
            updateLoc();
        }

        /// <summary>
        /// limit the Bounce object
        /// </summary>
        public void limit()
        {
            if (fp_velocity > 0)
            {
                maximise();
            }
            else
            {
                minimise();
            }
        }

        /// <summary>
        /// Calculate the distance you will travel based on the acceleration and velocity.
        /// This method might return "int.MaxValue" if either the acceleration is 0. Otherwise 
        /// you might get an underestimation because of how overflow is handled when adding
        /// small numbers together. This means it is possible to call this method, use the 
        /// distance and still not reach the max/min limit.
        /// </summary>
        public int calculateDistanceToRest()
        {
            if (fp_acceleration == 0)
            {
                return int.MaxValue;
            }

            int acc = -Math.Abs(fp_acceleration);
            int dist = 0;
            int vel = Math.Abs(fp_velocity);
            while (vel > 0)
            {
                vel += acc;
                if (vel < 0)
                {
                    // On the last step only the speed left before crossing zero is added. Example:
                    // vel 3, acc -5 gives vel -2 and adds |-5 + 2| = 3.
                    dist += Math.Abs(acc - vel);  // We are overshooting the margin..
                }
                else
                {
                    dist += vel;
                }
            }

            return FP.toInt(dist);
        }

        /// <summary>
        /// This method might return "int.MaxValue" if the acceleration is 0. Otherwise you might 
        /// get an underestimation because of how overflow is handled when adding small numbers together.
        /// This means it is possible to call this method, wait for that many frames and still not "rest".
        /// </summary>
        public int calculateFramesToRest()
        {
            if (fp_acceleration == 0)
            {
                return int.MaxValue;
            }

            // The magnitude is used, so the sign of the acceleration does not matter.
            int acc = -Math.Abs(fp_acceleration);
            int frames = 0;
            int vel = Math.Abs(fp_velocity);
            while (vel > 0)
            {
                vel += acc;
                frames++;
            }
            return frames;
        }

        public override Directions SupportedDirections
        {
            get
            {
                return Directions.Horizontal | Directions.Vertical;
            }
        }
    }
}
