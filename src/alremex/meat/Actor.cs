/*
 * Animates a list of drawable frames and keeps their combined bounds and a collision box. Frames
 * live in picture_array, and every change to that list goes through reset, which rebuilds the
 * union bounds, fills the collision box if it is still empty and reapplies the scale. The owner
 * calls update with a time stamp each tick. update honours frame_rate and moves frame by mode
 * (loop, bounce or an explicit sequence). After max_sequences completed passes it sets frame to
 * DEAD, and draw then returns false. draw renders the current frame at rounded coordinates.
 */
#region Imports

using System;

#endregion

namespace com.alremex.meat
{
    public class Actor
    {

        #region Constants

        /// <summary>
        /// Mode values that pick a branch in update. SEQUENCE is private, and the Sequence setter
        /// switches to it.
        /// </summary>
        public const int LOOP = 0;
        public const int BOUNCE = 1;
        private const int SEQUENCE = 2;
        /// <summary>
        /// As max_sequences, FOREVER turns off the death check in update. It shares the value 65535
        /// with DEAD.
        /// </summary>
        public const int FOREVER = 65535;
        /// <summary>
        /// Direction values used only by BOUNCE mode, numbered apart from the mode values.
        /// </summary>
        public const int FORWARD = 3;
        public const int BACKWARD = 4;
        /// <summary>
        /// Stored in frame once the allowed passes are used up. draw returns false for it, and the
        /// Drawable getter returns null because it lies past any index of a list shorter than 65536
        /// frames.
        /// </summary>
        internal const int DEAD = 65535;

        #endregion

        #region Static Members

        internal static readonly MEATRectangle empty_bounds;
        internal static Actor blank_actor;
        public static Drawable empty_frame;

        /// <summary>
        /// The assignments run in this order because new Actor() chains to this(empty_frame).
        /// Creating blank_actor before empty_frame would give it a null frame.
        /// </summary>
        static Actor()
        {
            empty_bounds = new MEATRectangle();
            empty_frame = new DrawableRect();
            blank_actor = new Actor();
        }

        #endregion

        #region Members

        public bool debug;
		internal MEATRectangle collision_buffer = new MEATRectangle();
		public bool check_collisions = true;
		/// <summary>
		/// Index of the frame being shown, or DEAD.
		/// </summary>
		private int frame;
		/// <summary>
		/// Optional stop frame. Any negative value, including the initial -1, makes update use the
		/// last index of picture_array instead.
		/// </summary>
		private int last_frame = -1;
		/// <summary>
		/// Position in sequence_array. The Sequence setter starts it at -1, so the first update
		/// moves it to 0.
		/// </summary>
		private int sequence;
		private int[] sequence_array;
		internal bool frozen;
		/// <summary>
		/// Number of update ticks per frame change. A value of 1 or less advances on every tick.
		/// </summary>
		private int frame_rate = 1;
        /// <summary>
        /// Completed passes allowed before the actor goes DEAD. The default, FOREVER, lets the
        /// animation run indefinitely.
        /// </summary>
        [NonSerialized]
        private int max_sequences = FOREVER;
        /// <summary>
        /// Passes completed since the last replay or MaxSequences assignment, compared against
        /// max_sequences.
        /// </summary>
        [NonSerialized]
        private int bounce_count;
		private int mode;
        [NonSerialized]
        private int direction = FORWARD;
        [NonSerialized]
        private bool visible = true;
		/// <summary>
		/// Ticks counted toward frame_rate. It resets to 0 when the frame advances or Frame is
		/// assigned.
		/// </summary>
		[NonSerialized]
        private int updates;
		/// <summary>
		/// Link to another actor. This class only stores it and copies it in duplicate.
		/// </summary>
		internal Actor next_actor;
		/// <summary>
		/// Factor applied to bounds and collision_buffer. reset reapplies it whenever the frame
		/// list changes.
		/// </summary>
		private float scale = 1f;
        /// <summary>
        /// Time stamp of the last update that got past the guard. An equal stamp makes update
        /// return last_update_result without advancing.
        /// </summary>
        [NonSerialized]
        private int last_updated;
        /// <summary>
        /// Frames in display order. The array starts empty rather than null, so Length can be read
        /// at once.
        /// </summary>
        private Drawable[] picture_array = new Drawable[0];
        /// <summary>
        /// Union of all frames' rectangles multiplied by scale. Indexes 0 to 3 are x, y, width and
        /// height, as calculateBounds uses them.
        /// </summary>
        private MEATRectangle bounds;
        /// <summary>
        /// Returned when update is skipped for a repeated stamp. It is set to false when the actor
        /// dies.
        /// </summary>
        private bool last_update_result = true;

        #endregion

        #region Factory Methods

        public Actor() : this( empty_frame ) 
		{
		}

        public Actor(Image i) : this(new DrawableImage(i))
		{
		}

        public Actor(Image image, int x, int y, int frame_width, int frame_height, int n_frames)
            : this(image, x, y, frame_width, frame_height, n_frames, Directions.Horizontal, int.MaxValue)
		{
		}
        /// <summary>
        /// Cuts n_frames cells of frame_width by frame_height from the image, starting at (x, y)
        /// and stepping along direction. Every wrap frames the walk returns to the start column or
        /// row and moves one cell across. With Horizontal, wrap 3 and 40 by 30 cells from (0, 0),
        /// frames 0 to 2 sit at x 0, 40 and 80, and frame 3 sits at (0, 30). A wrap of int.MaxValue
        /// turns wrapping off.
        /// </summary>
        public Actor(Image image, int x, int y, int frame_width, int frame_height, int n_frames, Directions direction, int wrap)
		{
			int orig_x = x;
			int orig_y = y;
			for(int i=0;i<n_frames;i++)
			{
                // The i > 0 test stops the first frame from triggering a wrap, since 0 % wrap is
                // 0.
                if (wrap != int.MaxValue && i > 0 && i % wrap == 0)
				{
					switch(direction)
					{
						case Directions.Horizontal:
						{
							x = orig_x;
							y += frame_height;
							break;
						}

						case Directions.Vertical:
						{
							y = orig_y;
				x += frame_width;
							break;
						}
					}
			}
				MEATRectangle bounds = new MEATRectangle(x, y, frame_width, frame_height);
				// Each addDrawable call reruns reset, so bounds are current after every added
				// cell.
				addDrawable( new DrawableImage( 0, 0, image, bounds, null) );
				switch(direction)
				{
					case Directions.Horizontal:
					{
					x += frame_width;
						break;
					}

					case Directions.Vertical:
					{
					y += frame_height;
						break;
					}
				}
			}
		}

        /// <summary>
        /// Makes a single drawable into a one-frame actor. The parameterless constructor passes
        /// empty_frame here.
        /// </summary>
        public Actor(Drawable p)
		{
			addDrawable(p);
			calculateBounds();
            calculateCollisionBounds();
		}

        /// <summary>
        /// With autoDrawable false no frame is added, so bounds stay all zero and the collision box
        /// is not computed.
        /// </summary>
        public Actor(bool autoDrawable)
        {
            if (autoDrawable)
            {
                Drawable d = new DrawableRect();
                addDrawable(d);
            }
            calculateBounds();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false only when the actor is dead. An invisible actor reports true without
        /// drawing. Positions go through Math.Round's default round-to-even rule, so 2.5 becomes 2
        /// and 3.5 becomes 4.
        /// </summary>
        public virtual bool draw(Graphics g, float h, float v)
		{
			if(frame == DEAD)
			{
				return false;
			}
			else if (visible == false) 
			{
				return true;
			}
			return picture_array[frame].draw(g, (int)System.Math.Round(h), (int)System.Math.Round(v));
		}

        public virtual int count()
        {
            return picture_array.Length;
        }

        public virtual void freeze()
		{
			frozen = true;
		}

        /// <summary>
        /// Indexes picture_array directly, unlike getDrawable, so an out-of-range index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public virtual Drawable getFrame(int frame)
        {
            return picture_array[frame];
        }

        public virtual void thaw()
		{
			frozen = false;
		}

        public virtual int Mode
		{
            set
            {
                mode = value;
            }
        }

        public virtual int Frame
		{
            get
            {
                return frame;
            }
            // A value outside 0 to the last index is ignored, but the tick counter is still
            // cleared. The next frame change therefore waits a full frame_rate.
            set
            {
                if(value >= 0 && value <= picture_array.Length-1)
                {
                    frame = value;
                }
                updates = 0;
            }
		}

        public Drawable Drawable
		{
			get
			{
				// Gives null for an empty list, a negative index or DEAD.
				if (picture_array == null || frame >= picture_array.Length || frame < 0)
				{
					return null;
				}
				return picture_array[frame];
			}
		}

        public Drawable getDrawable(int i)
        {
            if(picture_array == null || i >= picture_array.Length || i < 0)
            {
                return null;
            }
            return picture_array[i];
        }

        /// <summary>
        /// Steps stay between 0 and the last index, with no wrapping and no pass counting.
        /// </summary>
        public virtual void incFrame()
        {
            if(frame < picture_array.Length - 1)
            {
                frame++;
            }
        }

        public virtual void decFrame()
        {
            if(frame > 0)
            {
                frame--;
            }
        }

        public virtual int LastFrame
		{
            set
            {
                // Only the upper limit is checked. A negative value is accepted and makes update
                // fall back to the last frame.
                if (value <= picture_array.Length - 1)
                {
                    last_frame = value;
                }
            }
        }

        /// <summary>
        /// Grows the array by one copy on each call, so adding n frames copies O(n²) references in
        /// total. reset then refreshes the bounds.
        /// </summary>
        public virtual void addDrawable(Drawable p)
        {
            Drawable[] temp = new Drawable[picture_array.Length + 1];
            Array.Copy(picture_array, 0, temp, 0, picture_array.Length);
            temp[picture_array.Length] = p;
            picture_array = temp;
            reset();
        }

        /// <summary>
        /// Inserts at i and shifts later frames up. i must lie between 0 and Length or Array.Copy
        /// throws. The current frame index is not moved.
        /// </summary>
        public virtual void addDrawable(Drawable p, int i)
        {
            Drawable[] temp = new Drawable[picture_array.Length + 1];
            Array.Copy(picture_array, 0, temp, 0, i);
            temp[i] = p;
            Array.Copy(picture_array, i, temp, i + 1, picture_array.Length - i);
            picture_array = temp;
            reset();
        }

        /// <summary>
        /// Replaces a frame without calling reset, so bounds and the collision box keep the old
        /// frame's size.
        /// </summary>
        public virtual void setDrawable(Drawable d, int i)
        {
            picture_array[i] = d;
        }

        /// <summary>
        /// calculateBounds leaves unscaled bounds, so any scale other than 1 must be applied again
        /// afterwards. The collision box is refilled only if it is still zero-sized.
        /// </summary>
        private void reset()
        {
            calculateBounds();
            calculateCollisionBounds();
            if (scale != 1f)
            {
                Scale = scale;
            }
        }

        /// <summary>
        /// Direction is left as it was. In SEQUENCE mode the next update shows sequence_array[1],
        /// because sequence is set to 0 here rather than -1.
        /// </summary>
        public void replay()
        {
            frame = 0;
            sequence = 0;
            bounce_count = 0;
        }

        /// <summary>
        /// Shifts later frames down over index and drops the last slot. The current frame index is
        /// not adjusted.
        /// </summary>
        public virtual void removeDrawable(int index)
        {
            int i;
            for (i = index; i < picture_array.Length - 1; i++)
            {
                picture_array[i] = picture_array[i + 1];
            }
            Drawable[] x = new Drawable[picture_array.Length - 1];
            Array.Copy(picture_array, 0, x, 0, picture_array.Length - 1);
            picture_array = x;
            reset();
        }

        public virtual Actor NextActor
		{
			get
			{
				return next_actor;
			}
			set
			{
				next_actor = value;
			}
		}

        /// <summary>
        /// Forces one step. It zeroes Movie.update_counter so the guard in update lets the call
        /// through, and passes a value from Movie.randRange as the time stamp so it almost surely
        /// differs from last_updated. The previous counter is put back afterwards.
        /// </summary>
        public virtual bool forceUpdate()
		{
			int old_uc = Movie.update_counter;
			Movie.update_counter = 0;
			bool result = update( Movie.randRange( int.MaxValue ) );
			Movie.update_counter = old_uc;
			return result;
		}

        /// <summary>
        /// Advances the animation by one tick. While Movie.update_counter is nonzero, or when
        /// time_stamp repeats, the call returns the cached result, so several calls in one tick
        /// advance the animation once.
        /// </summary>
        internal bool update(int time_stamp)
		{
			if(debug)
			{
                MEAT.Platform.Debug("Updating " + this + " bounces: " + bounce_count + " max: " + max_sequences);
			}

			if(Movie.update_counter != 0 || last_updated == time_stamp)
			{
				return last_update_result;
			}
			
			last_updated = time_stamp;
			
            // With frame_rate 3, the first two ticks return true unchanged. The third clears the
            // count and advances.
            if(++updates < frame_rate)
            {
                return true;
            }

            updates = 0;

			// stop is the last frame reached before the animation wraps or turns.
			int stop = picture_array.Length - 1;
			if(last_frame >= 0)
			{
				stop = last_frame;
			}

			switch(mode)
			{
				// With 4 frames and max_sequences 2, LOOP shows 1, 2, 3, 0 (one pass done), 1, 2,
				// 3, and dies on the next wrap.
				case LOOP:
				{
					frame++;
					if(frame > stop)
					{
						frame = 0;
                        // The pass is counted before the FOREVER test, so bounce_count keeps
                        // growing even when death is off.
                        if (++bounce_count >= max_sequences && max_sequences != FOREVER)
						{
							frame = DEAD;
							last_update_result = false;
							return false;
						}
					}
					break;
				}

				// With 4 frames, BOUNCE plays 0, 1, 2, 3, 2, 1, 0, 1 and counts one pass each time
				// it turns at frame 0.
				case BOUNCE:
				{
					switch(direction)
					{
						case FORWARD:
						{
							if(frame >= stop)
							{
								// Turns around on the frame before the stop frame so that one is not
								// shown twice. A stop at frame 1 or less falls back to frame 0.
								frame = (stop-1) <= 0 ? 0 : (stop-1);
								direction = BACKWARD;
							}
							else
							{
								frame++;
							}
							break;
						}

						case BACKWARD:
						{
							if(frame <= 0)
							{
								// stop + 1 below 2 means a single frame, which stays at 0.
								// Otherwise the animation resumes at 1, so frame 0 is not shown
								// twice.
								frame = (stop + 1) < 2 ? 0 : 1;
								direction = FORWARD;
                                if (++bounce_count >= max_sequences && max_sequences != FOREVER)
								{
									frame = DEAD;
									last_update_result = false;
									return false;
								}
							}
							else
							{
								frame--;
							}
							break;
						}
					}
					break;
				}

				// After Sequence = {5, 2, 7}, the frames are 5 (set directly), then 5, 2, 7, then
				// 5 again, with a pass counted when the index wraps.
				case SEQUENCE:
				{
					sequence++;
					if(sequence >= sequence_array.Length)
					{
						sequence = 0;
                        if (++bounce_count >= max_sequences && max_sequences != FOREVER)
						{
							frame = DEAD;
							last_update_result = false;
							return false;
						}
					}
					frame = sequence_array[sequence];
					break;
				}
			}
			return true;
		}

        /// <summary>
        /// The getter hands out the live array, and the setter keeps the caller's array itself.
        /// Edits made to either array afterwards bypass reset.
        /// </summary>
        public virtual Drawable[] Anim
		{
			get
			{
				return picture_array;
			}

			set
			{
				frame = 0;
				picture_array = value;
				reset();
			}
		}

        public virtual int MaxSequences
		{
            // Besides setting the limit, it restarts the pass count. It revives a dead or
            // out-of-range actor at frame 0 moving forward, and it thaws a one-frame actor.
            set
            {
                max_sequences = value;
                bounce_count = 0;
                if (frame > picture_array.Length - 1 || frame < 0)
                {
                    direction = FORWARD;
                    frame = 0;
                }
                if (picture_array.Length == 1)
                {
                    frozen = false;
                }
            }
        }

        /// <summary>
        /// Switches to SEQUENCE mode and shows the first listed frame at once. The array is kept by
        /// reference and must not be empty.
        /// </summary>
        public virtual int[] Sequence
		{
			set
			{
				sequence_array = value;
				sequence = -1;
                mode = SEQUENCE;
				frame = value[0];
			}
		}

        public virtual int FrameRate
		{
			get
			{
				return frame_rate;
			}
			set
			{
				frame_rate = value;
			}
		}

        public virtual int Direction
		{
			set
			{
				direction = value;
			}
		}

        public virtual bool Frozen
		{
			get
			{
				return frozen;
			}
		}
        /// <summary>
        /// The getter returns the live buffer, so callers can change it in place. The setter copies
        /// values into it.
        /// </summary>
        public virtual MEATRectangle CollisionBounds
		{
			get
			{
				return collision_buffer;
			}

			set
			{
                collision_buffer.CopyFrom(value);
			}
        }
        /// <summary>
        /// Recalculates bounds, but the collision box is refilled only when its width and height
        /// are both 0, so a nonzero box is kept.
        /// </summary>
        public virtual void setCollisionBounds()
        {
            clearBounds();
            calculateBounds();
            calculateCollisionBounds();
        }
        public void calculateCollisionBounds()
        {
            // Indexes 2 and 3 are width and height. A zero-sized box counts as unset and is copied
            // from the frame bounds.
            if (collision_buffer[2] == 0 && collision_buffer[3] == 0)
            {
                MEATRectangle rect = Bounds;
                collision_buffer.CopyFrom(rect);
            }
        }

        public MEATRectangle Bounds
		{
			get
			{
				if(bounds == null)
				{
					return null;
				}
				else
				{
					return bounds;
				}
			}

			set
			{
				// Copies into the existing rectangle, so references from the getter see the
				// change. The next reset overwrites it.
				bounds.CopyFrom(value);
            }
        }
        public virtual void clearBounds()
		{
			calculateBounds();
		}
        /// <summary>
        /// Computes the union of every frame's rectangle. For frames at (0, 0, 10, 10) and (-5, 2,
        /// 10, 20), x moves to -5 and width grows to 15. The bottom edge at 22 then sets height 22,
        /// giving (-5, 0, 15, 22).
        /// </summary>
        private void calculateBounds()
        {
            if (bounds == null)
            {
                bounds = new MEATRectangle();
            }

            if (picture_array.Length == 0)
            {
                bounds[0] = 0;
                bounds[1] = 0;
                bounds[2] = 0;
                bounds[3] = 0;
                return;
            }

            Drawable p = picture_array[0];
            MEATRectangle b = p.Bounds;

            // A first frame without bounds leaves the previous values in place.
            if (b == null)
            {
                return;
            }

            bounds.CopyFrom(b);

            int denom = 1;
            for (int i = 1; i < picture_array.Length; i++)
            {
                p = picture_array[i];
                b = p.Bounds;

                denom++;

                // Extending left or up grows width or height by the same shift, so the far edge
                // stays put.
                if (b[0] < bounds[0])
                {
                    bounds[2] += (bounds[0] - b[0]);
                    bounds[0] = b[0];
                }
                if (b[1] < bounds[1])
                {
                    bounds[3] += (bounds[1] - b[1]);
                    bounds[1] = b[1];
                }
                // Grows width or height when this frame's right or bottom edge lies past the
                // current one.
                if ((b[0] + b[2] - bounds[0]) > bounds[2])
                {
                    bounds[2] = b[0] + b[2] - bounds[0];
                }
                if ((b[1] + b[3] - bounds[1]) > bounds[3])
                {
                    bounds[3] = b[1] + b[3] - bounds[1];
                }
            }
        }

        /// <summary>
        /// The shared blank actor is never emptied. For any other actor each slot is nulled before
        /// the array is replaced, which also empties an array given through Anim. frame is left
        /// unchanged.
        /// </summary>
        public virtual void clear()
        {
            if (this == blank_actor)
            {
                return;
            }
            for (int i = 0; i < picture_array.Length; i++)
            {
                picture_array[i] = null;
            }
            picture_array = new Drawable[0];
            calculateBounds();
            reset();
        }

        /// <summary>
        /// Frames and the sequence array are shared with this actor, the frames in an array of the
        /// copy's own, so clearing one leaves the other drawn. Every setting is applied through
        /// its setter, so the clone's tick count and bounce count start at 0.
        /// </summary>
        public virtual Actor duplicate()
        {
            // Anim is assigned first, so the Frame and MaxSequences setters check against the
            // copied frames. The Sequence setter runs later and overrides frame with the
            // sequence's first entry.
            Actor duplicate = new Actor();

            duplicate.Anim = (Drawable[])picture_array.Clone();
            duplicate.FrameRate = frame_rate;
            duplicate.Mode = mode;
            duplicate.MaxSequences = max_sequences;
            duplicate.NextActor = next_actor;
            duplicate.Frame = frame;
            duplicate.CollisionBounds = CollisionBounds;
            duplicate.Scale = Scale;

            if (sequence_array != null)
            {
                duplicate.Sequence = sequence_array;
            }

            if (frozen == true)
            {
                duplicate.freeze();
            }
            else
            {
                duplicate.thaw();
            }

            return duplicate;
        }

        public float Scale
        {
            get
            {
                return scale;
            }

            // Bounds are rebuilt from the frames before multiplying, so scales do not compound:
            // setting 2 and then 3 gives three times the frame size. All four values, position
            // included, are multiplied, so (-5, 0, 15, 22) at scale 2 becomes (-10, 0, 30, 44).
            set
            {
                scale = value;

                calculateBounds();

                // The collision box is rebuilt from the new bounds before both are scaled.
                collision_buffer[2] = 0;
                collision_buffer[3] = 0;
                calculateCollisionBounds();
                for (int i = 0; i < 4; i++)
                {
                    bounds[i] *= scale;
                    collision_buffer[i] *= scale;
                }
            }
        }

        /// <summary>
        /// The same count as count(), read through Anim.
        /// </summary>
        public int Length
        {
            get
            {
                return Anim.Length;
            }
        }

        /// <summary>
        /// The single shared instance made in the static constructor. clear() leaves it untouched.
        /// </summary>
        public static Actor Blank
        {
            get
            {
                return blank_actor;
            }
        }

        #endregion
    }
}
