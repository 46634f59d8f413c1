/*
 * Keeps a screen object's position and its Actor, which does the drawing and animation, and works
 * out everything that changes frame to frame. The internal update(byte) runs the decay and timer
 * counters, then the motions, the observer and subclass hooks, the actor's animation and the
 * motion limits, and returns false once the sprite has died. draw pushes opacity, rotation, scale,
 * flip and tint into the Graphics, calls drawToScreen, then resets the Graphics. Each death goes
 * through observerSpriteDied, which clears ALIVE and clears the observer before telling it. Bounds
 * and the collision boundary are taken from the actor's rectangles, scaled and moved to loc and
 * any transform offset.
 */
using System;
using com.alremex.meat;
using com.alremex.meat.motion;
using Microsoft.Xna.Framework;

namespace com.alremex.meat
{
	//the methods and properties below that refer to the collision boundary, are
	//meant to be overridden in player sprites that need bounding boxes, but
	//are not animated
	
	public class Sprite
	{
		/* byte_property positions */
		private const int COUNT = 2;
		/// <summary>
		/// Positions 2 and 3 are also read and written by literal index in draw and flash, so COUNT
		/// and FLASH_FREQ must keep these values.
		/// </summary>
		private const int FLASH_FREQ = 3;
		private const int LAST_COLLISION = 4;
		private const int UPDATE_ID = 5; // id of update that last updated this sprite
		private const int TIMER_ID = 6; // timer id

		/* short_property positions */
		private const int DECAY = 0;
		private const int TIMER = 1;
		private const int ID_INDEX = 2;

		private const int CENTER = 1613857;
		private const int LIMITS = 1613858;
		private const int BOUNDS = 1613859;
		private const int COLLISION_RECT = 1613860;

		/* flags */
		public const int FLASH_STATE = 0x00000001; //falgs shown on screen or not
		public const int SHOW_COLLISION_BOUNDS = 0x00000010;
		public const int SHOW_CENTRE = 0x00000004;
		public const int SHOW_BOUNDS = 0x00000008;
		public const int SHOW_COLLISION_RECT = 0x00000010;
		public const int SHOW_LIMITS = 0x00000020;
		public const int ALIVE = 0x00000040; //if this is set the sprite gets updated in Playfield.update();
		public const int DRAW_EXTRAS = 0x00000080;
		public const int CHECK_COLLISIONS = 0x00000100;
		public const int USER_1 = 0x00000200;
		public const int UPDATE = 0x00000400;
		public const int ONSTAGE = 0x00000800;
		public static readonly int FLAG_DO_POINTER_EVENTS = 0x00400000;
		public static readonly int FLAG_POINTER_OVER = 0x00800000;
		public const int VISIBLE = 0x00001000;
		public const int FLAG_SEVEN = 0x00002000;
		public const int CHECKED = 0x00004000;
		public const int USER_2 = 0x00008000;
		public const int UPDATE_HMOTION = 0x00010000;
		public const int UPDATE_VMOTION = 0x00020000;

		/// <summary>
		/// These work out to 0x200, 0x8000, 0x40000, 0x80000, 0x100000 and 0x200000.
		/// </summary>
		public const int FLAG_ONE = 128*4;
		public const int FLAG_TWO = 128*256;
		public const int FLAG_THREE = 128*2048;
		public const int FLAG_FOUR = 128*4096;
		public const int FLAG_FIVE = 128*8192;
		public const int FLAG_SIX = 128*16384;

		/// <summary>
		/// Allocated only by the first setProperty call and grown on demand, so it can stay null
		/// for the sprite's whole life.
		/// </summary>
		private int[] properties = null;
		public const int PROPERTY_ONE = 0;
		public const int PROPERTY_TWO = 1;
		public const int PROPERTY_THREE = 2;

		/// <summary>
		/// Indexed by the position constants above; seven slots cover indices up to TIMER_ID.
		/// </summary>
		private byte[] byte_properties = new byte[7];
		private short[] short_properties = new short[3];

		public object partner = null;
		public SpriteObserver observer = null;
		public Sprite next;
		public Sprite last;
		internal Actor actor;
		/// <summary>
		/// loc is the current horizontal and vertical position. old_loc is the snapshot taken at
		/// the start of each update, so the difference between them is this frame's movement.
		/// </summary>
		public readonly float[] loc = new float[2];
		public readonly float[] old_loc = new float[2];
		public int channel = int.MaxValue;

		/// <summary>
		/// Rebuilt at the end of each update, running from old_loc to loc.
		/// </summary>
		MEATVector movement_vector = new MEATVector();

		/// <summary>
		/// hm and vm are used together, or else the single motion is used: setting Motion clears
		/// both, and setting a non-null HMotion or VMotion clears motion.
		/// </summary>
		Motion hm;
		Motion vm;
		/// <summary>
		/// initialise restores this same default set of flags.
		/// </summary>
		internal int flags = (VISIBLE | UPDATE | CHECK_COLLISIONS | ALIVE | FLASH_STATE |
			UPDATE_HMOTION | UPDATE_VMOTION) | FLAG_DO_POINTER_EVENTS;
		Motion motion;
		int[] motion_limits;

		private float opacity = 1.0f;
		/// <summary>
		/// Each tween, when non-null, overrides the plain value beside it. draw advances it through
		/// NextValue, while the public getters only read CurrentValue.
		/// </summary>
		private Tween tween_opacity = null;
		private bool set_rotation_by_movement = false;
		private float rotation = 0.0f;
		private Tween tween_rotation = null;
		private float scale_x = 1.0f;
		private Tween tween_scale_x = null;
		private float scale_y = 1.0f;
		private Tween tween_scale_y = null;
		private bool flip_horizontal = false;
		private bool flip_vertical = false;
		private MEATColor tint = null;
		private ColorTween tween_color = null;

		/// <summary>
		/// Built lazily by the CollisionBoundary getter from the actor's collision bounds.
		/// </summary>
		protected CollisionBoundary collision_boundary = null;
		private bool collision_boundary_set = false;

		private bool draggable = false;
		private int pointer_offset_x = 0;
		private int pointer_offset_y = 0;
		private bool being_dragged = false;

		/// <summary>
		/// Null means no offset is in use. The transformed vector caches the offset after rotation
		/// and scale, and it is recomputed when calculate_transform_offset is true.
		/// </summary>
		private float[] transform_offset = null;
		private MEATVector transform_offset_transformed = null;
		private bool calculate_transform_offset = false;

		/// <summary>
		/// One shared buffer passed to Graphics and returned by Tint, so each use overwrites what
		/// an earlier caller received.
		/// </summary>
		private MEATColor scratch_color = new MEATColor();

		private int[] last_limits_calculated_at = new int[2];

		public Sprite() : this(0.0f, 0.0f, Actor.blank_actor) {
		}

		public Sprite(Actor actor) : this(0.0f, 0.0f, actor) { }
		public Sprite(float h, float v) : this(h, v, Actor.blank_actor) { }
		/// <summary>
		/// old_loc starts equal to loc, so the LastC properties show no movement before the first
		/// update.
		/// </summary>
		public Sprite(float h, float v, Actor a) {
			loc[0] = h;
			loc[1] = v;
			old_loc[0] = h;
			old_loc[1] = v;

			actor = a;
			hm = null;
			vm = null;

			actor.calculateCollisionBounds();
		}

		/// <summary>
		/// Grows the array to index+1 and copies the old values. For example, setting index 5 on
		/// the default three slots gives six slots, with 3 and 4 left at zero.
		/// </summary>
		public void setProperty(int index, int value) {
			if(properties == null) {
				properties = new int[3];
			}
			if(index >= properties.Length) {
				int[] tmp = new int[index+1];
				Array.Copy(properties, 0, tmp, 0, properties.Length);
				properties = tmp;
			}
			properties[index] = value;
		}

		/// <summary>
		/// Returns -1 both when no property array exists and when the index is past its end, so a
		/// stored -1 cannot be told apart from unset.
		/// </summary>
		public int getProperty(int index) {
			if(properties == null || index >= properties.Length) return -1;
			return properties[index];
		}

		// Set/change the actor, 
		// should clear any colision information (must be overridden)
		public virtual Actor Actor
		{
			// update also uses the setter when an animation chains to next_actor, so observers
			// hear about that switch too.
			get
			{
				return actor;
			}

			set {
				actor = value;
				if(!collision_boundary_set) {
				}
				if(observer != null) {
					observer.spriteChangedActor(this, value);
				}
			}
		}

		/// <summary>
		/// Readies the sprite for reuse. It leaves the actor, motion, motion limits, tweens, decay
		/// and timer counters as they were.
		/// </summary>
		public virtual void initialise() {
			flags = (VISIBLE | UPDATE | CHECK_COLLISIONS | ALIVE | FLASH_STATE |
				UPDATE_HMOTION | UPDATE_VMOTION) | FLAG_DO_POINTER_EVENTS;
			next = null;
			last = null;
			byte_properties[FLASH_FREQ] = 0;
			channel = int.MaxValue;
			observer = null;
			hm = null;
			vm = null;
			loc[0] = loc[1] = 0.0f;
			short_properties[ID_INDEX] = 0;
		}

		/// <summary>
		/// flag may combine several bits; they are all set or all cleared together.
		/// </summary>
		public virtual void setFlag(int flag, bool state) {
			if(state) {
				this.flags |= flag;
			} else {
				flags &= ~flag;
			}
		}

		/// <summary>
		/// True when any bit of flag is set, so with a combined mask this is not an all-bits test.
		/// </summary>
		public virtual bool getFlag(int flag) {
			return (flags & flag) > 0;
		}

		/// <summary>
		/// Draws at loc offset by h and v. Dead sprites return false without drawing or notifying
		/// anyone.
		/// </summary>
		public virtual bool draw(float h, float v, Graphics g) {
			bool alive = true;
			if((flags & ALIVE) == 0) return false;// dead sprites shouldn't be here, but never mind.
			// With flash(3) the counter toggles FLASH_STATE on every third call: draws on calls 1
			// and 2, hides on 3 to 5, shows on 6 to 8. Because the counter is a byte it wraps at
			// 256, which shifts that rhythm.
			if(byte_properties[FLASH_FREQ] > 0) {
				if((++byte_properties[2] % byte_properties[3]) == 0) {
					if((flags & FLASH_STATE) > 0) { // we need to reverse the current value of FLASH_STATE
						flags&=~FLASH_STATE;			// in order to control the flashing of the sprite.
					} else {
						flags|=FLASH_STATE;
					}
				}
			}
			if((flags & FLASH_STATE) > 0) {
				// NextValue is only called inside this branch, so tweens step once per shown frame
				// and pause while the sprite is flashed off.
				g.Opacity = tween_opacity == null ? opacity :
					(float) tween_opacity.NextValue;
				g.Rotation = tween_rotation == null 
					? rotation : (float) tween_rotation.NextValue;

				float scale_x;
				float scale_y;

				// The sprite's own scale is multiplied by the actor's scale.
				if (tween_scale_x == null) {
					scale_x = this.scale_x * actor.Scale;
				} else {
					scale_x = (float) tween_scale_x.NextValue * actor.Scale;
				}
				if (tween_scale_y == null) {
					scale_y = this.scale_y * actor.Scale;
				} else {
					scale_y = (float) tween_scale_y.NextValue * actor.Scale;
				}

				// Flip forces a negative scale whatever its sign was before, so flipping an
				// already negative scale does not turn it back.
				if (flip_horizontal) {
					scale_x = 0 - Math.Abs(scale_x);
				}
				if (flip_vertical) {
					scale_y = 0 - Math.Abs(scale_y);
				}

				g.ScaleX = scale_x;
				g.ScaleY = scale_y;

				// Any tween or flip can change rotation or scale, so the cached transform offset
				// is marked stale for its next read.
				if (tween_opacity != null || tween_rotation != null ||
				    tween_scale_x != null || tween_scale_y != null ||
				    FlipHorizontal || FlipVertical) {
					calculate_transform_offset = true;
				}

				// The colour tween advances once per drawn frame, and its current channels go out
				// through the shared scratch colour.
				if (tween_color != null) {
					tween_color.Update();
					scratch_color.RedValue = tween_color.CurrentRedValue;
					scratch_color.GreenValue = tween_color.CurrentGreenValue;
					scratch_color.BlueValue = tween_color.CurrentBlueValue;
					g.Tint = scratch_color;
				} else {
					g.Tint = this.tint;
				}
				alive = drawToScreen(loc[0] + h, loc[1] + v, g);
				// Resets the shared Graphics state so the next thing drawn with it starts from
				// neutral values.
				g.Opacity = 1.0f;
				g.Rotation = 0.0f;
				g.ScaleX = 1.0f;
				g.ScaleY = 1.0f;
				g.Tint = null;
			
				// These debug overlays are drawn only when DRAW_EXTRAS is set as well as the
				// specific SHOW flag.
				if((flags & DRAW_EXTRAS) > 0) {
					if((flags & SHOW_CENTRE) > 0) {
						g.SetColor(MEATColor.Green);
						g.DrawRect((int)Math.Round(loc[0] + h - 1), (int)Math.Round(loc[1] + v - 1), 3, 3);
						g.DrawRect((int)Math.Round(Left + h), (int)Math.Round(Top + v), 
							(int)Math.Round(Bounds[2]), (int)Math.Round(Bounds[3]));
					}
					if((flags & SHOW_COLLISION_BOUNDS) > 0) {
						g.SetColor(MEATColor.Yellow);
						CollisionBoundary.Draw(g, Movie.Round(h), Movie.Round(v));
					}
					if((flags & SHOW_BOUNDS) > 0) {
						g.SetColor(MEATColor.Blue);
						g.DrawRect((int)Math.Round(Bounds[0] + h), 
							(int)Math.Round(Bounds[1] + v), 
							(int)Math.Round(Bounds[2]), (int)Math.Round(Bounds[3]));
					}
				}
			}
			// When drawToScreen failed, it has already run die, which cleared observer, so this
			// call only clears ALIVE again and does not notify twice.
			if(!alive) observerSpriteDied(observer);
			return alive;
		}

		public virtual bool drawToScreen(float h, float v, Graphics g) {
			if (transform_offset != null) {
				h += TransformOffsetX;
				v += TransformOffsetY;
			}
			bool alive = actor.draw(g, h, v);
			// When the actor reports that it has ended, die notifies the observer and yields
			// false.
			return alive || this.die();// sprite could have been killed in an observer callback. 
		}

		public virtual void debugStackTrace() {}

		/// <summary>
		/// Public way into the internal update, with the same time stamp.
		/// </summary>
		public virtual bool forceUpdate(byte update_id) {
			return update(update_id);
		}

		/// <summary>
		/// The time stamp is recorded before the ALIVE check, so dead sprites still carry the id of
		/// the latest update pass.
		/// </summary>
		internal virtual bool update(byte time_stamp) {
			byte_properties[UPDATE_ID] = time_stamp;

			if((flags & ALIVE) == 0) return false;

			// Taken before the motions move loc, so old_loc and loc bracket exactly this frame's
			// movement.
			old_loc[0] = loc[0];
			old_loc[1] = loc[1];

			// decay(3) survives two updates and dies on the third. The sprite dies before timers
			// or motion run that frame.
			if(short_properties[DECAY] > 0) if(--short_properties[DECAY] <=0) return this.die();
			// Fires once when the count reaches zero, first to the subclass hook and then to the
			// observer. The count then stays at zero, so the timer does not repeat.
			if(short_properties[TIMER] > 0) {
				if(--short_properties[TIMER]<= 0) {
					timerEvent(byte_properties[TIMER_ID]);
					if(observer != null) observer.timerEvent(this, byte_properties[TIMER_ID]);
				}
			}
			// The axis motions run only while their UPDATE flag is set, but the unified motion
			// always runs.
			if(hm != null && (flags & UPDATE_HMOTION) > 0) hm.Update();
			if(vm != null && (flags & UPDATE_VMOTION) > 0) vm.Update();
			if(motion != null) motion.Update();

			// The observer is asked before the subclass hook; a false from either kills the
			// sprite.
			if(observer != null && !observer.update(this)) return this.die();
			if(!update()) return this.die();

			// A frozen actor is not advanced. When its animation ends, the sprite either replays
			// and switches to the chained next_actor or dies.
			if(!actor.frozen && !actor.update(time_stamp)) {
				if(this.actor.next_actor != null) {//animation has ended, this actor has another actor (whose
					// initial animation frame must have been set by the user...
					this.actor.next_actor.replay();
					this.Actor = this.actor.next_actor;
				} else {
					return die();
				}
			}
			// The sprite dies only when its bounds lie wholly outside the limits. With limits
			// 0,0,640,480, Right of -1 dies but Left of 639 survives.
			if(motion_limits != null) {
				if(Right < motion_limits[0] || Left > motion_limits[2]) return die();
				if(Bottom < motion_limits[1] || Top > motion_limits[3]) return die();
			}

			movement_vector.MoveOrigin(old_loc[0], old_loc[1]);
			movement_vector.MoveEndPoint(loc[0], loc[1]);

			if(set_rotation_by_movement) { }

			return true;
		}

		/// <summary>
		/// Always returns false, so callers can end with return die().
		/// </summary>
		internal bool die() {
			observerSpriteDied(observer);
			return false;
		}

		public virtual bool update() { return true; }

		public Motion HMotion {
			get {
				return hm;
			}
			// A null value clears hm without touching motion. A non-null value must support
			// horizontal motion or NotSupportedException is thrown, and Initialize then binds it
			// to this sprite.
			set {
				if(value == null) {
					hm = value;
				} else {
					if ((value.SupportedDirections & Directions.Horizontal) == 0) {
						throw new NotSupportedException(value + 
										" does not support horizontal-only motion.");
					}
					motion = null;
					hm = value;
					hm.Initialize(this, com.alremex.meat.Directions.Horizontal);
				}
			}
		}

		public virtual Motion VMotion {
			get {
				return vm;
			}
			set {
				if(value == null) {
					vm = value;
				} else {
					if ((value.SupportedDirections & Directions.Vertical) == 0) {
						throw new NotSupportedException(value + 
										" does not support vertical-only motion.");
					}
					motion = null;
					vm = value;
					vm.Initialize(this, com.alremex.meat.Directions.Vertical);
				}
			}
		}

		public virtual Motion Motion {
			get {
				return motion;
			}
			set {
				if(value == null) {
					motion = value;
				} else {
					// Accepted when the motion supports any of the bits in Directions.All.
					if ((value.SupportedDirections & Directions.All) == 0) {
						throw new NotSupportedException(value + 
										" does not support unified horizontal/vertical motion.");
					}

					hm = null;
					vm = null;
					motion = value;
					motion.Initialize(this, com.alremex.meat.Directions.All);
				}
			}
		}

		public virtual float CLeft {
			get {
				return this.CollisionBoundary.BoundingBox[0];
			}
			set {
				// Keeps the gap between loc and the box edge. For example, with the box's left
				// edge at 10 and loc at 15, setting CLeft to 100 moves loc to 105.
				float cb_offset = this.CollisionBoundary.BoundingBox[0] - loc[0];
				loc[0] = value - cb_offset;
			}
		}

		public virtual float CRight
		{
			get {
				return this.CollisionBoundary.BoundingBox[0] + 
					this.CollisionBoundary.BoundingBox[2];
			}
			set {
				float cb_offset = this.CollisionBoundary.BoundingBox[0] + 
					this.CollisionBoundary.BoundingBox[2] - loc[0];
				loc[0] = value - cb_offset;
			}
		}

		public virtual float CTop {
			get {
				return CollisionBoundary.BoundingBox[1];
			}
			set {
				float cb_offset = CollisionBoundary.BoundingBox[1] - loc[1];
				loc[1] = value - cb_offset;
			}
		}

		public virtual float CBottom
		{
			get {
				return CollisionBoundary.BoundingBox[1] + 
					CollisionBoundary.BoundingBox[3];
			}
			set {
				float cb_offset = CollisionBoundary.BoundingBox[1] + 
					CollisionBoundary.BoundingBox[3] - loc[1];
				loc[1] = value - cb_offset;
			}
		}

		/// <summary>
		/// Left, Right, Top and Bottom move the sprite the same way the C-edges do, but they
		/// measure against Bounds instead of the collision box.
		/// </summary>
		public virtual float Left {
			get {
				return Bounds[0];
			}
			set {
				float bounds_offset = Bounds[0] - loc[0];
				loc[0] = value - bounds_offset;
			}
		}

		public virtual float Right
		{
			get {
				return Bounds[0] + Bounds[2];
			}
			set {
				float bounds_offset = Bounds[0] + Bounds[2] - loc[0];
				loc[0] = value - bounds_offset;
			}
		}

		public virtual float Top {
			get {
				return Bounds[1];
			}
			set {
				float bounds_offset = Bounds[1] - loc[1];
				loc[1] = value - bounds_offset;
			}
		}

		public virtual float Bottom
		{
			get {
				return Bounds[1] + Bounds[3];
			}
			set {
				float bounds_offset = Bounds[1] + Bounds[3] - loc[1];
				loc[1] = value - bounds_offset;
			}
		}

		/// <summary>
		/// Stored as left, top, right, bottom; update compares them against the bounds edges.
		/// </summary>
		public virtual void setMotionLimits(int left, int top, int right, int bottom) {
			if(motion_limits == null) motion_limits = new int[4];
			motion_limits[0] = left;
			motion_limits[1] = top;
			motion_limits[2] = right;
			motion_limits[3] = bottom;
		}

		/// <summary>
		/// The subclass hook runs first, and the observer is asked only if the sprite survives it.
		/// </summary>
		internal virtual bool checkCollisions(byte timestamp) {
			if((flags & ALIVE) == 0) return false;
			bool alive = doCollisionDetection();
			if(alive && observer != null) alive = observer.doCollisionDetection(this);
			if(alive) return true;
			return die();
		}

		public virtual bool doCollisionDetection() {
			return true;
		}
		
		/// <summary>
		/// The observer is cleared before the callback, so spriteDied is not reached twice through
		/// this sprite, and an observer set inside the callback is kept.
		/// </summary>
		internal virtual void observerSpriteDied(SpriteObserver observer) {
			this.observer = null;
			flags &= ~ALIVE;// tell playfield this guy is dead.
			if(observer != null) observer.spriteDied(this);
		}

		/// <summary>
		/// Returned by Bounds on every call, so callers must copy it if they need it after another
		/// Bounds read.
		/// </summary>
		internal MEATRectangle scratch_bounds = new MEATRectangle(0.0f, 0.0f, 0.0f, 0.0f);
		
		/// <summary>
		/// Actor bounds -8,-8,16,16 at scale 2 with loc 100,50 give 84,34,32,32. Absolute scale
		/// keeps a flipped sprite in place. Rotation is not applied.
		/// </summary>
		public virtual MEATRectangle Bounds {
			get {
				MEATRectangle ac_bounds = actor.Bounds;
				if (ac_bounds == null) {
					// An actor without bounds falls back to the collision boundary's box.
					return this.CollisionBoundary.BoundingBox;
				}
				scratch_bounds[0] = ac_bounds[0] * Math.Abs(ScaleX);
				scratch_bounds[1] = ac_bounds[1] * Math.Abs(ScaleY);
				scratch_bounds[2] = ac_bounds[2] * Math.Abs(ScaleX);
				scratch_bounds[3] = ac_bounds[3] * Math.Abs(ScaleY);
				scratch_bounds[0] += loc[0];
				scratch_bounds[1] += loc[1];
				if (transform_offset != null) {
					scratch_bounds[0] = scratch_bounds[0] + TransformOffsetX;
					scratch_bounds[1] = scratch_bounds[1] + TransformOffsetY;
				}
				return scratch_bounds;
			}
			set {}
		}

		/// <summary>
		/// Shifts the current edge back by this frame's movement, which gives where it was before
		/// update as long as the box size did not change.
		/// </summary>
		public float LastCLeft
		{
			get {
				return CLeft + (old_loc[0]-loc[0]);
			}
		}

		public float LastCRight
		{
			get {
				return CRight + (old_loc[0]-loc[0]);
			}
		}

		public float LastCTop
		{
			get {
				return CTop + (old_loc[1]-loc[1]);
			}
		}

		public float LastCBottom
		{
			get {
				return CBottom + (old_loc[1]-loc[1]);
			}
		}

		/// <summary>
		/// Holds a single byte value set by hadCollision.
		/// </summary>
		public int lastCollision() {
			return byte_properties[LAST_COLLISION];
		}
		public void hadCollision(byte n) {
			byte_properties[LAST_COLLISION] = n;
		}
		
		// check to see if this sprites collision bounds collides
		// with that of s, set up collision info
		// is overriden in Sprite_types that handle complex collision checking... here
		// only basic collision detection is available.
		public virtual Collision CollidesWith(Sprite s) {
			// Each CollisionBoundary read also moves that boundary to its sprite's current place,
			// and the sprite link is set before the comparison.
			if((this.flags & ALIVE) == 0 || (s.flags & ALIVE) == 0) return null;
			CollisionBoundary.sprite = this;
			s.CollisionBoundary.sprite = s;
			return this.CollisionBoundary.CollidesWith(s.CollisionBoundary);
		}

		/// <summary>
		/// Compares only the two bounding boxes and does not check ALIVE.
		/// </summary>
		public virtual bool BoundingBoxIntersects(Sprite s) {
			return this.CollisionBoundary.BoundingBox.Intersects(s.CollisionBoundary.BoundingBox);
		}

		/// <summary>
		/// Stops any flashing and makes the sprite shown again.
		/// </summary>
		public void show() {
			flags |= FLASH_STATE;
			byte_properties[FLASH_FREQ] = 0;
			flags |= VISIBLE;
		}

		/// <summary>
		/// Resets the counter so the cycle starts fresh. i is cut down to a byte, so 300 becomes
		/// 44, and 0 turns flashing off.
		/// </summary>
		public void flash(int i) {
			byte_properties[2] = 0;
			byte_properties[3] = (byte)i;
			flags |= FLASH_STATE;
		}

		public virtual int FlashFreq
		{
			get {
				return byte_properties[FLASH_FREQ];
			}
		}

		public void hide() {
			flags &= ~FLASH_STATE;
			byte_properties[FLASH_FREQ] = 0;
			flags &= ~VISIBLE;
		}


		/// <summary>
		/// Goes through the same death path as update, so the observer is told and ALIVE is
		/// cleared.
		/// </summary>
		public virtual void kill() {
			observerSpriteDied(observer);
			flags |= UPDATE;
		}

		/// <summary>
		/// Only sets ALIVE again; an observer cleared at death is not restored.
		/// </summary>
		public virtual void resurrect() { 
			flags |= ALIVE;
		}

		public virtual short ID {
			set {
				short_properties[ID_INDEX] = value;
			}
			get {
				return short_properties[ID_INDEX];
			}
		}

		public virtual int action(Sprite s) {
			return 0;
		}

		public virtual void keyDown(int k) {}

		public virtual void keyUp(int k) {}

		/// <summary>
		/// Zero is treated as one, so the sprite dies on the next update. Negative values fail the
		/// positive check in update and never decay.
		/// </summary>
		public virtual void decay(short frames) {
			if(frames == 0) {
				short_properties[DECAY] = 1;
			} else {
				short_properties[DECAY] = frames;
			}
		}

		public virtual int Decay
		{
			get {
				return short_properties[DECAY];
			}
		}

		/// <summary>
		/// The event fires after time updates. The value is cut to a short, and zero or a negative
		/// value never fires.
		/// </summary>
		public virtual void setTimedEvent(int time, byte ID) {
			short_properties[TIMER] = (short)time;
			byte_properties[TIMER_ID] = ID;
		}

		public virtual bool pointerEvent(PointerEvent pe, int event_type, 
										int x, int y) {
			// The observer gets the first chance, and if it consumes the event, dragging is
			// skipped.
			if (observer != null) {
				if (observer.pointerEvent(this, pe, event_type, x, y)) {
					return true;
				}
			}
			if (!draggable) {
				return false;
			}
			switch (pe.EventType) {
				// Records the offset from the rounded position to the pointer, so the sprite does
				// not jump to the pointer's point.
				case PointerEvent.PRESSED: {
					being_dragged = true;
					pointer_offset_x = x - Movie.Round(loc[0]);
					pointer_offset_y = y - Movie.Round(loc[1]);
					return true;
				}
				case PointerEvent.MOVED:
				case PointerEvent.OVER: {
					if (being_dragged) {
						setFlag(FLAG_POINTER_OVER, true);
						Drag(x, y);
						return true;
					}
					break;
				}
				case PointerEvent.RELEASED: {
					if (being_dragged) {
						Drag(x, y);
						being_dragged = false;
						return true;
					}
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Pressed at 110,60 with loc 100,50 gives an offset of 10,10, so a pointer at 200,90 moves
		/// loc to 190,80.
		/// </summary>
		private void Drag(int x, int y) {
			loc[0] = x - pointer_offset_x;
			loc[1] = y - pointer_offset_y;
		}

		/// <summary>
		/// The buffers are allocated on the first call; later calls only overwrite them and mark
		/// the cache stale.
		/// </summary>
		public void SetTransformOffset(float x, float y) {
			if (transform_offset == null) {
				transform_offset = new float[2];
				transform_offset_transformed = new MEATVector();
			}
			transform_offset[0] = x;
			transform_offset[1] = y;
			calculate_transform_offset = true;
		}
		
		/// <summary>
		/// Rotates the raw offset and then scales it, using the current rotation and scale, whether
		/// tweened or plain, but not the flip.
		/// </summary>
		private void CalculateTransformOffset() {
			transform_offset_transformed[0] = transform_offset[0];
			transform_offset_transformed[1] = transform_offset[1];
			transform_offset_transformed.Rotate(Rotation);
			transform_offset_transformed[0] *= ScaleX;
			transform_offset_transformed[1] *= ScaleY;
			calculate_transform_offset = false;
		}

		/// <summary>
		/// Only valid after SetTransformOffset has created the buffers.
		/// </summary>
		public float TransformOffsetX {
			get {
				if (calculate_transform_offset) {
					CalculateTransformOffset();
				}
				return transform_offset_transformed[0];
			}
		}

		public float TransformOffsetY {
			get {
				if (calculate_transform_offset) {
					CalculateTransformOffset();
				}
				return transform_offset_transformed[1];
			}
		}

		public virtual CollisionBoundary CollisionBoundary {
			get {
				// Created once from the actor's collision bounds and not rebuilt when the actor
				// changes.
				if (collision_boundary == null) {
					collision_boundary = CollisionBoundary.FromRect(actor.CollisionBounds);
				}
				// Each read moves the boundary to loc, plus any transform offset, and copies
				// rotation and scale, so callers always get the current placement.
				if (transform_offset == null) {
					collision_boundary.SetLocation(loc[0], loc[1]);
				} else {
					collision_boundary.SetLocation(loc[0] + TransformOffsetX,
					                               loc[1] + TransformOffsetY);
				}

				collision_boundary.Rotation = Rotation;
				collision_boundary.ScaleX = ScaleX;
				collision_boundary.ScaleY = ScaleY;
				return collision_boundary;
			}

			set {
				collision_boundary = value;
				collision_boundary_set = true;
			}
		}

		/// <summary>
		/// Only sets the collision_boundary_set flag.
		/// </summary>
		public bool MaintainCollisionBoundary {
			set {
				collision_boundary_set = value;
			}
		}

		public bool Draggable {
			get {
				return draggable;
			}

			set {
				draggable = value;
			}
		}

		public float Opacity {
			get {
				if (tween_opacity != null) {
					return (float) tween_opacity.CurrentValue;
				}
				return opacity;
			}

			// Setting a plain value drops any running tween.
			set {
				tween_opacity = null;
				opacity = value;
			}
		}

		public void TweenOpacity(Tween tween) {
			tween_opacity = tween;
		}

		public float Rotation {
			get {
				if (tween_rotation != null) {
					return (float) tween_rotation.CurrentValue;
				}
				return rotation;
			}

			// Also cancels rotation driven by movement.
			set {
				tween_rotation = null;
				rotation = value;
				set_rotation_by_movement = false;
			}
		}

		public void TweenRotation(Tween tween) {
			tween_rotation = tween;
			set_rotation_by_movement = false;
		}

		/// <summary>
		/// Only sets the flag; assigning Rotation or starting a rotation tween clears it.
		/// </summary>
		public void SetRotationByMovement() {
			set_rotation_by_movement = true;
		}

		/// <summary>
		/// Excludes the actor's scale and any flip, which draw applies on its own.
		/// </summary>
		public float ScaleX {
			get {
				if (tween_scale_x != null) {
					return (float) tween_scale_x.CurrentValue;
				}
				return scale_x;
			}

			set {
				tween_scale_x = null;
				scale_x = value;
			}
		}

		public void TweenScaleX(Tween tween) {
			tween_scale_x = tween;
		}

		public float ScaleY {
			get {
				if (tween_scale_y != null) {
					return (float) tween_scale_y.CurrentValue;
				}
				return scale_y;
			}

			set {
				tween_scale_y = null;
				scale_y = value;
			}
		}

		public void TweenScaleY(Tween tween) {
			tween_scale_y = tween;
		}

		/// <summary>
		/// Flips take effect only in draw, and mark the transform offset for recalculation there.
		/// </summary>
		public bool FlipHorizontal {
			get {
				return flip_horizontal;
			}

			set {
				flip_horizontal = value;
			}
		}

		public bool FlipVertical {
			get {
				return flip_vertical;
			}

			set {
				flip_vertical = value;
			}
		}

		/// <summary>
		/// While a colour tween runs, this returns the shared scratch colour filled from the
		/// tween's current channels, without advancing it.
		/// </summary>
		public MEATColor Tint {
			get {
				if (tween_color != null) {
					scratch_color.RedValue = tween_color.CurrentRedValue;
					scratch_color.GreenValue = tween_color.CurrentGreenValue;
					scratch_color.BlueValue = tween_color.CurrentBlueValue;
					return scratch_color;
					
				}
				return tint;	
			}
			// Does not cancel a colour tween, which keeps overriding this value until it is set to
			// null.
			set {
				tint = value;
			}
		}

		/// <summary>
		/// Passing null goes back to the plain tint.
		/// </summary>
		public void TweenColor(ColorTween tween) {
			tween_color = tween;
		}
		
		/* Supplied as a virtual method so sub-classes can react to a timer being triggered
		   without resorting to adding them to an observer */
		public virtual void timerEvent(byte id) {}
	}
}
