/*
 * Interpolates a colour between two MEATColor values with one Tween shared by all four channels.
 * Each channel getter points the tween's Start and Stop at that channel's endpoints and reads
 * CurrentValue, so the channels share one progress. Tweens chain through NextTween. When the tween
 * reports Stop, the next one becomes the proxy of the first (the master), and Update and colour
 * reads on the master are forwarded to it.
 */
#region Imports

using System;

#endregion

namespace com.alremex.meat
{
    public class ColorTween
    {
        #region Members
        private Tween tween;
        private MEATColor start;
        private MEATColor stop;
        private MEATColor current;
        private ColorTween next_tween;
        private ColorTween proxy;
        private ColorTween master;
        #endregion
        public ColorTween(MEATColor start, MEATColor stop, int n_frames, Tween.TweenAlgorithm algorithm)
        {
            // The tween starts with the red endpoints. The channel getters replace them on every
            // read.
            tween = new Tween(start[0], stop[0], n_frames, algorithm);
            tween.ActionsDelegate = TweenAction;
            this.start = start;
            this.stop = stop;
            current = new MEATColor();
        }
        public void TweenAction(Actions action)
        {
            if (action == Actions.Stop)
            {
                ActivateNextTween();
            }
        }
        /// <summary>
        /// Forwards to the active proxy if there is one. Otherwise it reads tween.NextValue and
        /// drops the value.
        /// </summary>
        public void Update()
        {
            if (proxy != null)
            {
                proxy.Update();
                return;
            }

            double d_cur = tween.NextValue;
        }
        /// <summary>
        /// Points the shared tween at the red endpoints before reading it. The green, blue and
        /// alpha getters do the same with indexes 1 to 3. The rounded value is cast to byte.
        /// </summary>
        public byte CurrentRedValue
        {
            get
            {
                if (proxy != null)
                {
                    return proxy.CurrentRedValue;
                }

                tween.Start = start[0];
                tween.Stop = stop[0];

                return (byte)Movie.Round((float)tween.CurrentValue);
            }
        }
        public byte CurrentGreenValue
        {
            get
            {
                if (proxy != null)
                {
                    return proxy.CurrentGreenValue;
                }

                tween.Start = start[1];
                tween.Stop = stop[1];

                return (byte)Movie.Round((float)tween.CurrentValue);
            }
        }
        public byte CurrentBlueValue
        {
            get
            {
                if (proxy != null)
                {
                    return proxy.CurrentBlueValue;
                }

                tween.Start = start[2];
                tween.Stop = stop[2];

                return (byte)Movie.Round((float)tween.CurrentValue);
            }
        }
        public byte CurrentAlphaValue
        {
            get
            {
                if (proxy != null)
                {
                    return proxy.CurrentAlphaValue;
                }

                tween.Start = start[3];
                tween.Stop = stop[3];

                return (byte)Movie.Round((float)tween.CurrentValue);
            }
        }
        public MEATColor CurrentColor
        {
            get
            {
                if (proxy != null)
                {
                    return proxy.CurrentColor;
                }

                // Reads the channels in turn, pointing the tween at new endpoints four times, and
                // writes into one reused MEATColor. A colour returned earlier therefore changes on
                // the next read.
                current[0] = CurrentRedValue;
                current[1] = CurrentGreenValue;
                current[2] = CurrentBlueValue;
                current[3] = CurrentAlphaValue;

                return current;
            }
        }
        /// <summary>
        /// CurrentFrame, MaxIterations, Reset and Action act on this object's own Tween and are not
        /// forwarded to a proxy.
        /// </summary>
        public int CurrentFrame
        {
            get
            {
                return tween.CurrentFrame;
            }
            set
            {
                tween.CurrentFrame = value;
            }
        }
        public int MaxIterations
        {
            get
            {
                return tween.MaxIterations;
            }
            set
            {
                tween.MaxIterations = value;
            }
        }
        public ColorTween NextTween
        {
            get
            {
                return next_tween;
            }
            set
            {
                next_tween = value;
                if (next_tween != null)
                {
                    // Giving a next tween sets the tween's Action to Stop. TweenAction, registered
                    // as the ActionsDelegate, moves to the next tween when Stop is reported.
                    tween.Action = Actions.Stop;
                }
            }
        }
        public void Reset()
        {
            tween.Reset();
        }
        public Actions Action
        {
            get
            {
                return tween.Action;
            }
            set
            {
                tween.Action = value;
            }
        }
        /// <summary>
        /// Resets the next tween and makes it the active proxy of the chain's master. For A → B → C
        /// → A: when A stops, B becomes A's proxy. When B (master A) stops, C becomes A's proxy.
        /// When C stops, its next tween equals its master, so A's proxy is cleared and A runs
        /// again.
        /// </summary>
        private ColorTween ActivateNextTween()
        {
            if (next_tween != null)
            {
                next_tween.Reset();
                if (master == null)
                {
                    proxy = next_tween;
                    proxy.master = this;
                }
                else if (master == next_tween)
                {
                    master.proxy = null;
                }
                else
                {
                    master.proxy = next_tween;
                    next_tween.master = master;
                }
            }
            return next_tween;
        }
    }
}
