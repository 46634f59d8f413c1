namespace com.galvetia.multipacks.generic {
	
	using Scene = com.alremex.meat.Scene;
	using Sprite = com.alremex.meat.Sprite;
	using SpriteObserver = com.alremex.meat.SpriteObserver;
	using Movie = com.alremex.meat.Movie;
	using Bounce = com.alremex.meat.legacy.Bounce;
	using LegacyMotion = com.alremex.meat.legacy.LegacyMotion;
	using FP = com.alremex.meat.legacy.FP;
	using Motion = com.alremex.meat.motion.Motion;
	using Actor = com.alremex.meat.Actor;
	using Actions = com.alremex.meat.Actions;
	using DrawableRect = com.alremex.meat.DrawableRect;
	using Directions = com.alremex.meat.Directions;
	using PointerEvent = com.alremex.meat.PointerEvent;
	
	/// <summary>
	/// Contains selection (highlight) and up to 4 arrow-signs, which are lit (blinking) while the selection waits for input.
	/// Each ScrollingMenu adds its Scenes to the parent: selection, arrows and, on touch screens, hotspots.
	/// 
	/// The selection moves vertically only if it has at least 2 rows and horizontally only if it has at least 2 columns.
	/// When the selection wraps, the next button is requested from the parent menu.
	/// </summary>
	public class ScrollingMenu : Scene, SpriteObserver {
		
		public const short SHAKE_DELAY = 24;
		
		public const byte MODE_SWITCH = 1;
		public const byte MODE_SELECT = 2;
		public const byte MODE_ACTIVATE = 3;
		public const byte MODE_INVALID = 3;
		
		public static byte FLASH_FREQ = 6;
		
		public static int FP_GRID_SIZE;
		public static int FP_START_VEL;
		public static int FP_ACCELERATE;
		
		public const byte EVENT_SHAKE = 126;
		
		public const short ID_HOTSPOT_BUTTON = 13031;
		public const short ID_HOTSPOT_LEFT = 13032;
		public const short ID_HOTSPOT_RIGHT = 13033;
		public const short ID_HOTSPOT_UP = 13034;
		public const short ID_HOTSPOT_DOWN = 13035;
		
		private int n_columns; // max. number of columns
		private int n_rows; // max. number of rows
		
		private int column; // current column
		private int row; // current row
		
		private int centre_x; // normal centre position of the window
		private int centre_y;
		
		private int width; // width of the parent for checking of wrap
		private int height;
		
		private Scene selection; // Highlight
		private Sprite button; // button in the middle of the highlighting window
		
		private Sprite up_arrow; // arrows around the window
		private Sprite down_arrow;
		private Sprite left_arrow;
		private Sprite right_arrow;
		
		private ScrollingMenuParent parent; // the parent menu
		private Scene arrows; // Scene with 4 arrows on it
		private Scene hotspots; // transparent sprites offering touch-screen limited support for ScrollingMenu input
		
		private LegacyMotion selection_h_motion;
		private LegacyMotion selection_v_motion;
		
		private int h_space = MenuMovie.GRID_SIZE; // horizontal space between ScrollingMenu Scene and arrows
		private int v_space = MenuMovie.GRID_SIZE; // vertical space between ScrollingMenu Scene and arrows
		
		private int mode; // moving or waiting
		
		private int fp_acceleration; // current acceleration of the moving selection
		
		private int id; // passed from the parent
		
		private bool hotspot_up_held;
		private bool hotspot_down_held;
		private bool hotspot_left_held;
		private bool hotspot_right_held;
		private long last_pointer_down;
		private long last_autorepeat;
		private bool swiped;
		private bool pointer_down_on_selection;
		private readonly long AUTOREPEAT_DELAY = 250;
		private readonly long AUTOREPEATS = 100;
		private float[] last_pointer_action = new float[2];
		
		/// <summary>
		/// Constructor. Creates a Scene and adds it to the parent selectors as a subroutine. Adds itself to the parent selector.
		/// </summary>
		/// <param name="id"> passed by the parent Menu to new ScrollingMenu </param>
		/// <param name="parent"> parent menu from which it gets Sprites (numbers) to show </param>
		/// <param name="columns"> maximum number of columns </param>
		/// <param name="rows"> maximum number of rows </param>
		/// <param name="column"> display in which column </param>
		/// <param name="row"> display in which row </param>
		/// <param name="centre_x"> where the button should be placed horizontally </param>
		/// <param name="centre_y"> where the button should be placed vertically </param>
		public ScrollingMenu(int id, ScrollingMenuParent parent, int columns, int rows, int column, int row, int centre_x, int centre_y) {
			// These statics are recomputed by every constructor and shared by all instances, so
			// they follow the current MenuMovie.GRID_SIZE. In fixed point, with a grid of 24 the
			// start velocity is 24 / 1.5 = 16 and the acceleration step is 24 / 4 = 6.
			FP_GRID_SIZE = FP.toFP(MenuMovie.GRID_SIZE);
			FP_START_VEL = FP.div(FP_GRID_SIZE, FP.ONE + FP.HALF);
			FP_ACCELERATE = FP.div(FP_GRID_SIZE, FP.toFP(4));
			
			this.n_columns = columns;
			this.n_rows = rows;
			this.id = id;
			
			this.column = column;
			this.row = row;
			
			this.parent = parent;
			this.width = parent.Bounds[2];
			this.height = parent.Bounds[3];
			
			// The parent supplies the sprite for the starting cell. HLimits and VLimits below read
			// its bounds, so it must be set before them.
			button = parent.setSelection(id, column, row);
			
			this.centre_x = centre_x;
			this.centre_y = centre_y;
			
			mode = MODE_SELECT;
			
			selection = new Scene();
			selection.loc[0] = centre_x;
			selection.loc[1] = centre_y;
			selection.observer = this;
			
			selection.addSprite(button);
			selection.calculateDefaultBounds();
			
			// The selection is added to the parent first, then the arrows, then the hotspots, so
			// each later Scene is added after the earlier ones.
			parent.addSprite(selection);
			
			selection_h_motion = new Bounce(selection, Directions.Horizontal);
			selection_h_motion.setProperty(LegacyMotion.MSECS, 7);
			selection_h_motion.setProperty(Bounce.MAX_BOUNCES, 0);
			selection_h_motion.setProperty(LegacyMotion.VELOCITY, 0);
			
			selection.HMotion = selection_h_motion;
			
			selection_v_motion = new Bounce(selection, Directions.Vertical);
			selection_v_motion.setProperty(LegacyMotion.MSECS, 7);
			selection_v_motion.setProperty(Bounce.MAX_BOUNCES, 0);
			selection_v_motion.setProperty(LegacyMotion.VELOCITY, 0);

			selection.VMotion = selection_v_motion;
			
			// The bounce limits are derived from the button bounds and the parent size, so the
			// button must already be in place here.
			HLimits = true;
			VLimits = true;
			
			arrows = new Scene();
			
			// Arrows exist only for axes with at least 2 cells. Every later use of an arrow field
			// depends on the same column or row check, because otherwise the field stays null.
			if (n_columns > 1) {
				left_arrow = new Sprite(((MenuMovie) Movie.movie).arrow_actors[1]);
				left_arrow.loc[1] = centre_y;
				arrows.addSprite(left_arrow);
				
				right_arrow = new Sprite(((MenuMovie) Movie.movie).arrow_actors[3]);
				right_arrow.loc[1] = centre_y;
				arrows.addSprite(right_arrow);
			}
			
			if (n_rows > 1) {
				up_arrow = new Sprite(((MenuMovie) Movie.movie).arrow_actors[0]);
				up_arrow.loc[0] = centre_x;
				arrows.addSprite(up_arrow);
				
				down_arrow = new Sprite(((MenuMovie) Movie.movie).arrow_actors[2]);
				down_arrow.loc[0] = centre_x;
				arrows.addSprite(down_arrow);
			}
			
			// This runs after the selection bounds are calculated, because arrow positions are
			// offset from those bounds.
			relocateArrows();
			
			parent.addSprite(arrows);
			
			arrows.flash(FLASH_FREQ);
			
			// Without touch support no hotspots are created, and the hotspots field stays null.
			// kill() and the Channel setter check for that.
			if (!MenuMovie.TOUCHSCREEN_SUPPORTED) {
				return;
			}
			
			initHotspots();
		}
		
		private void initHotspots() {
			// This method is called again whenever the centre changes. The old zones are killed
			// first so that stale touch areas do not stack up.
			if (hotspots != null) {
				hotspots.kill();
			}
			
			hotspots = new Scene();
			
			Sprite spr;
			// The four zones surround the current selection rectangle: left of it, right of it up
			// to the screen width, above it, and below it down to the screen height.
			DrawableRect drect = new DrawableRect(0, selection.Top, selection.Left, selection.Bottom - this.Top);
			spr = new Sprite(new Actor(drect));
			spr.observer = this;
			spr.ID = ID_HOTSPOT_LEFT;
			hotspots.addSprite(spr);
			
			drect = new DrawableRect(selection.Right, selection.Top, Movie.width - selection.Right, selection.Bottom - Top);
			spr = new Sprite(new Actor(drect));
			spr.observer = this;
			spr.ID = ID_HOTSPOT_RIGHT;
			hotspots.addSprite(spr);
			
			drect = new DrawableRect(selection.Left, 0, selection.Right - selection.Left, selection.Top);
			spr = new Sprite(new Actor(drect));
			spr.observer = this;
			spr.ID = ID_HOTSPOT_UP;
			hotspots.addSprite(spr);
			
			drect = new DrawableRect(selection.Left, selection.Bottom, selection.Right - selection.Left, Movie.height - selection.Bottom);
			spr = new Sprite(new Actor(drect));
			spr.observer = this;
			spr.ID = ID_HOTSPOT_DOWN;
			hotspots.addSprite(spr);

			hotspots.channel = this.channel;
			parent.addSprite(hotspots);
			// The zones are hidden sprites that only catch pointer events. They share the widget's
			// channel so they sort together with it.
			hotspots.hide();
		}
		
		/// <summary>
		/// Returns reference to the inner Scene, so the Menu class which created it can manipulate with it.
		/// </summary>
		/// <returns> Scene of the ScrollingMenu </returns>
		public virtual Scene Selection {
			get {
				return selection;
			}
		}
		
		/// <summary>
		/// Returns the button (number, sprite) within highlighted window.
		/// </summary>
		/// <returns> the current Sprite button </returns>
		public virtual Sprite Button {
			get {
				return button;
			}
		}
		
		/// <summary>
		/// Sets Channel and it cascades down the children sprites.
		/// </summary>
		/// <param name="channel"> which channel should be used </param>
		public virtual int Channel {
			set {
				this.channel = value;
				
				
				if (hotspots != null) {
					hotspots.channel = value;
				}
				
				selection.channel = value;
				arrows.channel = value;
				// The parent is re-sorted after the channels change, so that draw order reflects
				// them.
				parent.zSort();
			}
		}
		
		public virtual int HArrowMargin {
			set {
				h_space = value;
				relocateArrows();
			}
		}
		
		/// <summary>
		/// These setters touch arrow sprites only on an axis with more than one cell; the others
		/// are null.
		/// </summary>
		public virtual int HArrowLocation {
			set {
				if (n_columns > 1) {
					left_arrow.loc[1] = value;
					right_arrow.loc[1] = value;
				}
			}
		}
		
		public virtual int VArrowMargin {
			// The margin is ignored when there is a single row, because no vertical arrows exist
			// to move.
			set {
				if (n_rows > 1) {
					v_space = value;
					relocateArrows();
				}
			}
		}
		
		public virtual int VArrowLocation {
			set {
				if (n_rows > 1) {
					up_arrow.loc[0] = value;
					down_arrow.loc[0] = value;
				}
			}
		}
		
		private void relocateArrows() {
			if (n_columns > 1) {
				left_arrow.Right = selection.Left - h_space;
				right_arrow.Left = selection.Right + h_space;
			}
			if (n_rows > 1) {
				up_arrow.Bottom = selection.Top - v_space;
				down_arrow.Top = selection.Bottom + v_space;
			}
		}
		
		/// <summary>
		/// Reacts on key events, mapped to game actions.
		/// </summary>
		/// <param name="k"> key code </param>
		public override void keyDown(int k) {
			// Input is only taken in MODE_SELECT. While moving, activated or shaking, key presses
			// are dropped.
			int action = Movie.movie.getGameAction(k);
			switch (mode) {
			case MODE_SELECT: // ALGORITHM. If movie mode is SELECT (meaning we're waiting for pressing a key and the highlighting window is how it's suposed to be), then
				 // The default is a positive velocity, toward down or right. Up and left flip both
				 // the velocity and the acceleration so that they keep the same sign.
				 int fp_new = FP_START_VEL;
				 fp_acceleration = FP_ACCELERATE;
				switch (action) { // 1) decide in which direction we need to move the highlighting window according to the key pressed;
				case Movie.UP:
				case Movie.KEY_NUM2:
				case Movie.DOWN:
				case Movie.KEY_NUM8:
					if (n_rows > 1) {
						if (action == Movie.UP || action == Movie.KEY_NUM2) {
							fp_new = - FP_START_VEL;
							fp_acceleration = - FP_ACCELERATE;
						}
						// The limits are reset to the full travel range before motion starts.
						// Otherwise a limit narrowed by an earlier wrap or shake would stop the
						// slide early.
						VLimits = true;
						selection_v_motion.setProperty(Bounce.FP_VELOCITY, fp_new);
						mode = MODE_SWITCH; // From this time until the motion object sends "motionEvent(stop)" we know the window is moving and don't allow any input.
					}
					break;
				case Movie.LEFT:
				case Movie.KEY_NUM4:
				case Movie.RIGHT:
				case Movie.KEY_NUM6:
					if (n_columns > 1) {
						if (action == Movie.LEFT || action == Movie.KEY_NUM4) {
							fp_new = - FP_START_VEL;
							fp_acceleration = - FP_ACCELERATE;
						}
						HLimits = true;
						selection_h_motion.setProperty(Bounce.FP_VELOCITY, fp_new);
						mode = MODE_SWITCH;
					}
					break;
				case Movie.FIRE:
				case Movie.KEY_NUM5: // 2) if FIRE has been pressed, then select the item which was highlighted.
					// Both outcomes block input. A refused choice is freed again by the
					// EVENT_SHAKE timer, and an accepted one by the parent calling deactivate() or
					// by timer ID_OPTIONS_DEACTIVATE.
					if (parent.select(id, selection, column, row)) {
						mode = MODE_ACTIVATE;
					} else {
						 shake(); // Otherwise shake and wait.
						 mode = MODE_ACTIVATE;
					}
					break;
				default:
					break;
				}
				// The arrows are hidden whenever the mode left MODE_SELECT. An unmapped key leaves
				// the mode unchanged, so the arrows keep blinking.
				if (mode == MODE_SWITCH || mode == MODE_ACTIVATE || mode == MODE_INVALID) {
					arrows.hide(); // we hide the stars around if there is no input allowed
				}
			break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Makes the selection active. Means setting mode to MODE_ACTIVATE so it doesn't react on input and hides arrows.
		/// </summary>
		public virtual void activate() {
			// These guards make activate() and deactivate() no-ops unless the widget is in the
			// opposite state, so repeated calls are harmless.
			if (mode == MODE_SELECT) { // changes from MODE_SELECT to MODE_ACTIVATE - used by the parent Menu to activate/deactivate date selectors
				mode = MODE_ACTIVATE; // parent calls this method to move "focus" to another selector
				arrows.hide();
			}
		}
		
		/// <summary>
		/// Makes the selection inactive. Opposite to activate().
		/// </summary>
		public virtual void deactivate() {
			if (mode == MODE_ACTIVATE) { // switches to MODE_SELECT and flashes arrows
				mode = MODE_SELECT;
				arrows.flash(FLASH_FREQ);
				// The observer is reattached so that update() and the timer callbacks keep
				// reaching this widget.
				selection.observer = this;
			}
		}
		
		/// <summary>
		/// shakes just the selection (number) by setting a narrow bounce to selection's horizontal movement
		/// </summary>
		private void shake() {
			// The shake swings GRID_SIZE / 6 to each side of the current position. With a grid of
			// 24, that is 4 pixels left and right. EVENT_SHAKE restores the centre after
			// SHAKE_DELAY.
			selection_h_motion.setProperty(LegacyMotion.VELOCITY, MenuMovie.GRID_SIZE / 3);
			selection_h_motion.setProperty(LegacyMotion.LEFT, Movie.Round(selection.loc[0] - MenuMovie.GRID_SIZE / 6));
			selection_h_motion.setProperty(LegacyMotion.RIGHT, Movie.Round(selection.loc[0] + MenuMovie.GRID_SIZE / 6));
			selection_h_motion.setProperty(Bounce.MAX_BOUNCES, 127);
			selection.setTimedEvent(SHAKE_DELAY, EVENT_SHAKE);
		}

		private bool VLimits {
			set {
				// With true, both limits are always reset. With false, a limit that a wrap pinned
				// to the centre keeps that value, so the slide stops at the centre after the wrap.
				// The vertical range mirrors the horizontal one: fully off the top to just past
				// the parent height.
				if (value || selection_v_motion.getProperty(LegacyMotion.LEFT) != centre_y) {
					selection_v_motion.setProperty(LegacyMotion.LEFT, Movie.Round(0 - (button.Bounds[1] + button.Bounds[3])));
				}
				if (value || selection_v_motion.getProperty(LegacyMotion.RIGHT) != centre_y) {
					selection_v_motion.setProperty(LegacyMotion.RIGHT, Movie.Round(height - button.Bounds[1]));
				}
			}
		}
		
		private bool HLimits {
			set {
				if (value || selection_h_motion.getProperty(LegacyMotion.LEFT) != centre_x) {
					// The horizontal range runs from fully off the left edge (minus button x and
					// width) to just past the parent width, so the button wraps only after leaving
					// view.
					selection_h_motion.setProperty(LegacyMotion.LEFT, Movie.Round(0 - (button.Bounds[0] + button.Bounds[2])));
				}
				if (value || selection_h_motion.getProperty(LegacyMotion.RIGHT) != centre_x) {
					selection_h_motion.setProperty(LegacyMotion.RIGHT, Movie.Round(width - button.Bounds[0]));
				}
			}
		}

		/// <summary>
		/// Empty hook.
		/// </summary>
		/// <param name="sprite"> unused, part of the SpriteObserver interface </param>
		public virtual void spriteDied(Sprite sprite) {
		}

		/// <summary>
		/// Empty hook.
		/// </summary>
		/// <param name="sprite"> unused, part of the SpriteObserver interface </param>
		public virtual void spriteChangedActor(Sprite sprite, Actor actor) {
		}

		/// <summary>
		/// Empty hook.
		/// </summary>
		/// <param name="sprite"> unused, part of the SpriteObserver interface </param>
		public virtual void addToWorld(Sprite sprite, object world) {
		}

		/// <summary>
		/// SpriteObserver method, which accelerates the moving selection window and, while waiting, repeats input of held hotspots.
		/// </summary>
		public virtual bool update(Sprite sprite) {
			// Only the selection drives timing. Hotspot sprites share this observer and are
			// ignored here.
			if (sprite != selection) {
				return true;
			}
			if (mode == MODE_SWITCH) { /* Scrolling window */
				int hvel = selection_h_motion.getProperty(Bounce.FP_VELOCITY);
				int vvel = selection_v_motion.getProperty(Bounce.FP_VELOCITY);
				if (hvel != 0) { // accelerates when moving horizontally
					// Acceleration is applied only if the new speed stays at or above the start
					// velocity in magnitude. With 16 and a step of -6 after a wrap, 22 becomes 16
					// and then holds there. The speed never drops below the start velocity or
					// reverses.
					if (hvel + fp_acceleration >= FP_START_VEL || hvel + fp_acceleration <= - FP_START_VEL) {
						selection_h_motion.setProperty(Bounce.FP_VELOCITY, hvel + fp_acceleration); // accelerate by fp_acceleration
					}
				} else if (vvel != 0) { // accelerates when moving vertically
					if (vvel + fp_acceleration >= FP_START_VEL || vvel + fp_acceleration <= - FP_START_VEL) {
						selection_v_motion.setProperty(Bounce.FP_VELOCITY, vvel + fp_acceleration);
					}
				}
			}
			else if (mode == MODE_SELECT) {
				// Only one held hotspot repeats per update. Each repeat goes through keyDown, so
				// it is dropped unless the mode is MODE_SELECT again.
				if (hotspot_up_held && autorepeat()) {
					keyDown(Movie.UP);
				}
				else if (hotspot_down_held && autorepeat()) {
					keyDown(Movie.DOWN);
				}
				else if (hotspot_left_held && autorepeat()) {
					keyDown(Movie.LEFT);
				}
				else if (hotspot_right_held && autorepeat()) {
					keyDown(Movie.RIGHT);
				}
			}
			return true;
		}
		
		public virtual bool doCollisionDetection(Sprite sprite) {
			return true;
		}
		
		/// <summary>
		/// Handles motionEvents of 2 types: wrap and stop.
		/// "wrap" changes column or row according to direction and replaces the button by the next one.
		/// "stop" finishes the motion and resets ScrollingMenu.
		/// </summary>
		public virtual bool motionEvent(Sprite sprite, Motion motion, Actions action) {
			switch (action) {
			case com.alremex.meat.Actions.Wrap: /* 1st is wrap - changes column (row) and moves the window by the next position */
				// The acceleration sign flips at the wall, so the slide speeds up as it leaves and
				// slows down as the new button comes in.
				fp_acceleration = - fp_acceleration; // deccelerating now
				switch (motion.Direction) {
				case Directions.Horizontal:
					if (selection_h_motion.getProperty(LegacyMotion.VELOCITY) < 0) { // wraps to the left --> hits left wall
						// The entry-side limit is pinned to the centre so that the incoming button
						// stops there. The non-forcing HLimits and VLimits calls below keep that
						// pinned value.
						selection_h_motion.setProperty(LegacyMotion.LEFT, centre_x);
						// Leaving to the left advances the index, and it wraps from the last
						// column back to 0. Leaving to the right decrements it, and it wraps from
						// 0 to the last column.
						column++;
						if (column == n_columns) {
							 column = 0;
						}
					} else { // wraps to the right --> hits right wall
						selection_h_motion.setProperty(LegacyMotion.RIGHT, centre_x);
						column--;
						if (column < 0) {
							 column = n_columns-1;
						}
					}
					selection_h_motion.setProperty(LegacyMotion.MSECS, 9); // make it move slower
					break;
				case Directions.Vertical:
					if (selection_v_motion.getProperty(LegacyMotion.VELOCITY) < 0) { // wraps to down --> hits top wall
						selection_v_motion.setProperty(LegacyMotion.LEFT, centre_y);
						row++;
						if (row == n_rows) {
							 row = 0;
						}
					} else { // wraps to up --> hits bottom wall
						selection_v_motion.setProperty(LegacyMotion.RIGHT, centre_y);
						row--;
						if (row < 0) {
							 row = n_rows - 1;
						}
					}
					selection_v_motion.setProperty(LegacyMotion.MSECS, 9);
					break;
				}
				// The hide, redraw and show sequence clears the old button's drawing before the
				// sprite is swapped.
				selection.hide();
				Movie.movie.redraw();
				selection.show(); // remove the old background
				
				button.kill(); // remove the old number
				// The limits are recalculated after the new button arrives, because they depend on
				// its bounds.
				button = parent.setSelection(id, column, row); // get a new Sprite from the parent
				
				HLimits = false;
				VLimits = false;
				
				selection.clear();
				selection.addSprite(button);
				selection.calculateDefaultBounds();
				break;
			case com.alremex.meat.Actions.Stop: /* stoped --> center, clean the window and reset arrows */
				// The mode returns to MODE_SELECT before the parent callback, so the parent sees a
				// widget that accepts input again.
				mode = MODE_SELECT; // mode is probably MODE_SWITCH here
				
				selection_h_motion.setProperty(LegacyMotion.VELOCITY, 0);
				selection_h_motion.setProperty(LegacyMotion.MSECS, 7);
				selection_v_motion.setProperty(LegacyMotion.VELOCITY, 0);
				selection_v_motion.setProperty(LegacyMotion.MSECS, 7);
				HLimits = true;
				VLimits = true;
				
				// The selection snaps exactly to the centre, removing any rounding left by the
				// bounce.
				selection.loc[0] = centre_x;
				selection.loc[1] = centre_y;
				
				arrows.show();
				arrows.flash(FLASH_FREQ);
				
				relocateArrows();
				
				parent.buttonInPosition(id, button, column, row);
				break;
			}
			
			return true;
		}
		
		/// <summary>
		/// Handles timedEvent. This class is SpriteObserver interface implementation.
		/// </summary>
		public virtual void timerEvent(Sprite sprite, int id) {
			switch (id) {
			case MenuMovie.ID_OPTIONS_DEACTIVATE: // deactivate and lit the arrows
					deactivate();
				break;
			case EVENT_SHAKE: // reset the selection
				// The shake ends by restoring the centre position and the full limits, then
				// reopening input.
				selection.loc[0] = centre_x;
				selection.loc[1] = centre_y;
				
				HLimits = true;
				VLimits = true;
				
				selection_h_motion.setProperty(Bounce.MAX_BOUNCES, 0);
				selection_h_motion.setProperty(LegacyMotion.VELOCITY, 0);
				
				arrows.show();
				arrows.flash(FLASH_FREQ);
				
				relocateArrows();
				
				mode = MODE_SELECT;
				break;
			default:
				break;
			}
		}
		
		public virtual bool pointerEvent(Sprite sprite, PointerEvent p, int event_type, int x, int y) {
			if (!MenuMovie.TOUCHSCREEN_SUPPORTED) {
				return false;
			}
			switch (event_type) {
			case PointerEvent.POINTER_EXIT:
				hotspot_left_held = hotspot_right_held = hotspot_up_held = hotspot_down_held = false;
				break;
			case PointerEvent.POINTER_MOVED:
				if (sprite == selection) {
					// A swipe fires at most once per press. The distance is compared against the
					// position stored at the previous move event.
					if (checkForSwipe(x, y)) {
						last_pointer_action[0] = x - this.loc[0];
						last_pointer_action[1] = y - this.loc[1];
						return true;
					}
					last_pointer_action[0] = x - this.loc[0];
					last_pointer_action[1] = y - this.loc[1];
				}
				break;
			case PointerEvent.POINTER_RELEASED:
				hotspot_left_held = hotspot_right_held = hotspot_up_held = hotspot_down_held = false;
				// A tap on the selection fires only on release, only if the press began on it, and
				// only if no swipe happened during the press.
				if (sprite == selection && pointer_down_on_selection && !swiped) {
					keyDown(Movie.FIRE);
					return true;
				}
				swiped = false;
				break;
			case PointerEvent.POINTER_PRESSED:
				// The press time starts the autorepeat clock, and last_autorepeat of 0 marks that
				// no repeat has happened yet.
				last_pointer_down = DateTimeHelperClass.CurrentUnixTimeMillis();
				last_autorepeat = 0;
				last_pointer_action[0] = x - this.loc[0];
				last_pointer_action[1] = y - this.loc[1];
				if (sprite == selection) { // normal behaviour
					pointer_down_on_selection = true;
					return true;
				}
				// hack to be able to react to sprite hotspots; selection takes action on release, but hotspots do it
				// on pointer down event instead
				pointer_down_on_selection = false;
				// Hotspots act right away on press, and holding one sets a flag that update() uses
				// for repeats.
				switch (sprite.ID) {
				case ID_HOTSPOT_LEFT:
					keyDown(Movie.LEFT);
					hotspot_left_held = true;
					return true;
				case ID_HOTSPOT_RIGHT:
					keyDown(Movie.RIGHT);
					hotspot_right_held = true;
					return true;
				case ID_HOTSPOT_UP:
					keyDown(Movie.UP);
					hotspot_up_held = true;
					return true;
				case ID_HOTSPOT_DOWN:
					keyDown(Movie.DOWN);
					hotspot_down_held = true;
					return true;
				}
				break;
			}
			return false;
		}
		
		public virtual int Mode {
			get {
				return mode;
			}
		}
		
		public override void kill() {
			if (hotspots != null) {
				hotspots.kill();
			}
			selection.kill();
			arrows.kill();
		}
		
		public virtual int CentreX {
			set {
				centre_x = value;
				selection.loc[0] = centre_x;
				if (n_rows > 1) {
					up_arrow.loc[0] = centre_x;
					down_arrow.loc[0] = centre_x;
				}
				// The hotspot zones are rebuilt because they are placed around the moved
				// selection.
				initHotspots();
			}
		}
		
		public virtual int CentreY {
			set {
				centre_y = value;
				selection.loc[1] = centre_y;
				if (n_columns > 1) {
					left_arrow.loc[1] = centre_y;
					right_arrow.loc[1] = centre_y;
				}
				initHotspots();
			}
		}
		
		private bool checkForSwipe(int x, int y) {
			if (swiped) {
				return false;
			}
			if (mode == MODE_SELECT) {
				float dx = x - last_pointer_action[0];
				float dy = y - last_pointer_action[1];
				// The swipe threshold is half a grid cell, using integer division. With a grid of
				// 24 that is 12 pixels. The horizontal direction is checked first.
				if (System.Math.Abs(dx) > MenuMovie.GRID_SIZE / 2) {
					if (dx > 0) {
						keyDown(Movie.RIGHT);
					}
					else {
						keyDown(Movie.LEFT);
					}
					swiped = true;
					return true;
				}
				if (System.Math.Abs(dy) > MenuMovie.GRID_SIZE / 2) {
					if (dy > 0) {
						keyDown(Movie.DOWN);
					}
					else {
						keyDown(Movie.UP);
					}
					swiped = true;
					return true;
				}
			}
			return false;
		}

		public virtual bool autorepeat() {
			long time = DateTimeHelperClass.CurrentUnixTimeMillis();
			// The first repeat comes 250 ms after the press, and later repeats every 100 ms. A
			// press at t=0 repeats at 250, 350, 450 and so on.
			if (last_autorepeat == 0 && time - last_pointer_down >= AUTOREPEAT_DELAY) {
				last_autorepeat = time;
				return true;
			}
			if (last_autorepeat > 0 && time - last_autorepeat >= AUTOREPEATS) {
				last_autorepeat = time;
				return true;
			}
			return false;
		}
	}

}
