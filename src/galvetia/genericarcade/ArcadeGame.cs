/*
 * Runs an arcade game as a sprite tree inside a MenuMovie and supplies the machinery around the
 * game-specific loop. That machinery covers a state machine in state and state_message, a HUD
 * scene of named value items, and centered messages that can open and close as an animated clip.
 * It also covers quit and saved-game confirmation screens, and a set of explosion and sparkle
 * actors cut from one sprite sheet. The static constructor computes sheet rectangles from
 * MenuMovie.GRID_SIZE, and the instance constructor calls initConstants before the HUD and message
 * layout use those values. update either animates a held message or calls the subclass loop;
 * keyDown sends keys to confirmation handling, hold handling or keyPressed, in that order of
 * checks. Sprites built here report back through the SpriteObserver methods, and
 * pointerEvent(Sprite, ...) dispatches on their ids.
 */
using System;
using System.IO;
using System.Collections;
using com.alremex.meat;
using com.alremex.meat.gameutil;
using com.alremex.meat.legacy;
using com.alremex.meat.motion;
using com.galvetia.multipacks.generic;

namespace com.galvetia.genericarcade
{
	/// <summary> Base class for all arcade style games.  An ArcadeGame is, in 
	/// effect, a game within a Movie.
	///
	/// ArcadeGame provides several important services:
	/// - Will pause whenever the Movie loses focus.  
	/// - Will run in ALWAYS mode, which is normally very CPU-intensive, so only 
	///    while the game is running.  Then the game will revert to ONCE mode.
	/// - Implements the SpriteObserver methods, so that Sprites can 
	///    easily send messages to the main game thread. 
	/// - Displays graphical game messages in the center of the the screen.
	/// - Provides a scaffold for the game-specific HUD: A series of labeled 
	///    values for things like number of lives, score, etc.
	/// - Provides pause and quit on all platforms.
	/// - Provides a basic display mechanism for Sprite animations like 
	///    explosions and bonuses, so that inexperienced programmers can create 
	///    special-effect sprites.
	/// </summary>

	public abstract class ArcadeGame:GenericGame, SpriteObserver {
		/// <summary>
		/// Only stores the actor; renderHUDBackground reads actor_hud on each draw, so setting it
		/// changes what the next HUD background paint shows, and null selects the striped fallback.
		/// </summary>
		virtual public Actor HUDActor {
			set {
				actor_hud = value;
			}
			
		}
		/// <summary>The value of state after a changing message is finished. </summary>
		protected internal int state;

		/// <summary>Used to restore previous state after some change-of-state message. </summary>
		protected internal int previous_state;

		/// <summary>State associated with message in the middle of the screen. </summary>
		protected internal int state_message;

		
		/// <summary>Display a short confirmation message for quitting </summary>
		private Scene scene_confirm;

		/// <summary>Current message is static or dynamic  </summary>
		protected internal int message_type;

		/// <summary>Controls drawing of border </summary>
		protected internal static bool borders = false;

		/// <summary>Plays background videos  </summary>
		public MenuMovie movie;

		/// <summary>Draw borders using this scene </summary>
		protected internal static Scene scene_border;

		/// <summary>Game paused whenever Movie is paused </summary>
		protected internal bool paused = false;

		/// <summary>Height in pixels of HUD area </summary>
		public static int HUD_SIZE = 0;

		/// <summary>
		/// Added to the vertical center of the HUD band when initHUD places the HUD message and
		/// when addHUDItem places each item, so it shifts all of them by the same amount; being
		/// static, one value holds for every game instance.
		/// </summary>
		public static int layout_hud_v_offset = 0;
		
		/// <summary>Distance from lower side of HUD to baseline of numbers. </summary>
		public int layout_hud_item_spacing = GRID_SIZE / 2;

		/// <summary>Width of grid on which graphics are drawn. </summary>
		public static int GRID_SIZE = MenuMovie.GRID_SIZE;

		/// <summary>HUD elements with identical backgrounds  </summary>
		protected internal Actor actor_hud;

		
		/// <summary>Draw colored area or background image, if available. </summary>
        public class HUDBackground : Drawable
		{
			/// <summary>
			/// Captures the HUD rectangle once from MenuMovie.game_width and HUD_SIZE as they are
			/// at construction; Bounds does not see later changes to either. Drawing is handed to
			/// the owning game's renderHUDBackground, so a subclass override of that method changes
			/// how this drawable paints.
			/// </summary>
			public HUDBackground(ArcadeGame outerInstance)
			{
				this.outerInstance = outerInstance;
				bounds = new MEATRectangle(0, 0, MenuMovie.game_width, HUD_SIZE);
			}
			/// <summary>
			/// Passes the draw position straight through and reports success regardless of what the
			/// game's renderer returns.
			/// </summary>
			public virtual bool draw(Graphics g, float loch, float locv)
			{
				outerInstance.renderHUDBackground(g, loch, locv);
				return true;
			}
			
			public virtual MEATRectangle Bounds
			{
				get
				{
					return bounds;
				}
				
			}
			
			internal MEATRectangle bounds;
			private readonly ArcadeGame outerInstance;
		}


		//-------------HUD ELEMENTS-----------


		/// <summary>Offset of center of icons from left edge of HUD area. </summary>
		public static int LAYOUT_H_OFFSET;
		
		/// <summary>Basic and conveniently divisible layout measures. </summary>
		public static int LAYOUT_BASE_WIDTH;
		/// <summary>
		/// Both base sizes are written only by initConstants from GRID_SIZE, so they read 0 until
		/// the first ArcadeGame has been constructed.
		/// </summary>
		public static int LAYOUT_BASE_HEIGHT;
		
		/// <summary>Internal spacing of messages in pixels. </summary>
		public static int LAYOUT_TEXT_PADDING_TOP;
		/// <summary>
		/// The padding values are fixed in initConstants and then copied into LAYOUT_TEXT_PADDING
		/// for message text.
		/// </summary>
		public static int LAYOUT_TEXT_PADDING_BOTTOM;
		public static int LAYOUT_TEXT_PADDING_LEFT;
		public static int LAYOUT_TEXT_PADDING_RIGHT;

		/// <summary>Game states during pause after death of hero, or end of game.  Check
		/// game states to keep game from doing things when unwanted, e.g. hero is 
		/// dead and no more enemies spawn. 
		/// </summary>
        public const int STATE_HOLD = 23010800;
        /// <summary>
        /// These message states live in state_message while state is STATE_HOLD. EXPAND widens the
        /// clip on each update, HOLD counts updates, and CONTRACT shrinks the clip and then ends
        /// the hold. STATE_HOLD is also reused as a state_message value meaning a plain hold with
        /// no animation.
        /// </summary>
        public const int STATE_MESSAGE_EXPAND = 23010801;
        public const int STATE_MESSAGE_HOLD = 23010802;
        public const int STATE_MESSAGE_CONTRACT = 23010803;

		/// <summary>States during gameplay that allow some things to keep moving. </summary>
        public const int STATE_UNDEFINED = 23010804;
        /// <summary>
        /// STATE_UNDEFINED is what endStateHold leaves in both state fields. The two confirmation
        /// states make keyDown intercept keys and make pauseAllowed return false.
        /// </summary>
        public const int STATE_QUIT_GAME_CONFIRMATION = 23010805;
        public const int STATE_ERASE_GAME_CONFIRMATION = 23010806;

        /// <summary>
        /// Marks a static message in state_message. update has no case for it, so that hold ends
        /// through keyDown, where any key ends it at once, or through a direct endStateHold call.
        /// </summary>
        public const int STATE_MESSAGE = 23010807;

        //--------ID constants for setTimer()-----------

        public const short ID_QUIT = 10240;
        /// <summary>
        /// Stored in Sprite.ID, which is a short, and matched in pointerEvent(Sprite, ...) when a
        /// confirmation label is pressed.
        /// </summary>
        public const short ID_CANCEL_QUIT = 10241;

        /// <summary>
        /// Used by the saved-game choice: ID_START_NEW starts fresh, and ID_USE_SAVED tries
        /// resumeGame and falls back to startNewGame if it throws.
        /// </summary>
        public const short ID_START_NEW = 10242;
        public const short ID_USE_SAVED = 10243;
		/// <summary>
		/// Filled by initConstants as left, top, right, bottom and passed as padding to the text
		/// drawable in createTextMessage.
		/// </summary>
		public static int[] LAYOUT_TEXT_PADDING;
		public static int LAYOUT_TEXT_PADDING_RADIUS;
		/// <summary>
		/// message_type holds one of these and createTextMessage reads it; since it is not a
		/// parameter, a caller sets message_type before creating the message.
		/// </summary>
		public const int MESSAGE_STATIC = 0;
		public const int MESSAGE_DYNAMIC = 1;
		/// <summary>
		/// Computed as GRID_SIZE / 12 with a floor of 1: 24 gives 2, 36 gives 3, and 8 gives 0,
		/// which becomes 1.
		/// </summary>
		public static int LAYOUT_TEXT_BORDER_WIDTH;
		public const bool LAYOUT_TEXT_CUTOUT = false;
		/// <summary>
		/// Pixels per update by which each edge of the dynamic message clip moves; width and height
		/// change by twice this, 12 pixels with the value 6 set in initConstants.
		/// </summary>
		public static int LAYOUT_MESSAGE_EXPANSION_SPEED;

		/// <summary>
		/// GRID_SIZE and HUD_SIZE are re-read from MenuMovie, then the base layout size is picked
		/// by grid size. Grid 24, and any size without a case, takes the default 352 by 416,
		/// because C# switch matching does not depend on where default sits. The constructor calls
		/// this virtual method, so an override runs before the subclass constructor body.
		/// </summary>
		protected internal virtual void  initConstants()
		{
            GRID_SIZE = MenuMovie.GRID_SIZE;
            HUD_SIZE = MenuMovie.HUD_SIZE;
			MEAT.Platform.Debug("Init ArcadeGame Constants With Grid Size:" + GRID_SIZE + " and HUD Size: " + HUD_SIZE);
			switch (GRID_SIZE)
			{
				
				case 8: 
					LAYOUT_BASE_WIDTH = 128;
					LAYOUT_BASE_HEIGHT = 128;
					break;
				
				case 12: 
					LAYOUT_BASE_WIDTH = 176;
					LAYOUT_BASE_HEIGHT = 200;
					break;
				
				case 18: 
					LAYOUT_BASE_WIDTH = 240;
					LAYOUT_BASE_HEIGHT = 320;
					break;
				
				default: 
					LAYOUT_BASE_WIDTH = 352;
					LAYOUT_BASE_HEIGHT = 416;
					break;
				
				case 36: 
					LAYOUT_BASE_WIDTH = 480;
					LAYOUT_BASE_HEIGHT = 640;
					break;
				
				case 48: 
					LAYOUT_BASE_WIDTH = 704;
					LAYOUT_BASE_HEIGHT = 416;
					break;
				
				case 72: 
					LAYOUT_BASE_WIDTH = 960;
					LAYOUT_BASE_HEIGHT = 1280;
					break;
				
				case 96: 
					LAYOUT_BASE_WIDTH = 1408;
					LAYOUT_BASE_HEIGHT = 832;
					break;
				
			}
			// Horizontal offset that centers the game area in the movie: a movie 480 wide with a
			// game 432 wide gives (480 − 432) / 2 = 24. initHUD uses it as the HUD's left edge.
			LAYOUT_H_OFFSET = (Movie.width - MenuMovie.game_width) / 2;
			LAYOUT_TEXT_PADDING_TOP = 14;
			LAYOUT_TEXT_PADDING_BOTTOM = 18;
			LAYOUT_TEXT_PADDING_LEFT = 9;
			LAYOUT_TEXT_PADDING_RIGHT = 9;
			LAYOUT_TEXT_PADDING_RADIUS = 26;
			LAYOUT_TEXT_BORDER_WIDTH = (GRID_SIZE / 12 != 0)?GRID_SIZE / 12:1;
			LAYOUT_MESSAGE_EXPANSION_SPEED = 6;
			// A new array is built on each call, so references taken from an earlier call keep the
			// old values.
			int[] temp_array = new int[]{LAYOUT_TEXT_PADDING_LEFT, LAYOUT_TEXT_PADDING_TOP, LAYOUT_TEXT_PADDING_RIGHT, LAYOUT_TEXT_PADDING_BOTTOM};
			LAYOUT_TEXT_PADDING = temp_array;
		}

		//message
		public ParagraphFormat format_message;

		/// <summary>
		/// Maps each HUD item name to its HUDItem for setHUDValue, setHUDLabel, hideHUD and
		/// showHUD; initHUD replaces it with a fresh table whenever it builds a HUD scene.
		/// </summary>
		private Hashtable hud_items = new Hashtable();

		/// <summary>State and variables for dynamic messages </summary>
		private MEATRectangle rect_clip_message = new MEATRectangle();

		/// <summary>
		/// Bounds of the whole message scene, frames included, captured in createTextMessage;
		/// update stops expanding once the clip is more than 2 pixels wider than this.
		/// rect_clip_message is assigned as the scene clip there, and update changes its fields in
		/// place.
		/// </summary>
		private MEATRectangle rect_bounds_message = new MEATRectangle();

		//------------EXPLOSIONS--------------

		public Actor actor_exp_explosion1;
		/// <summary>
		/// All explosion actors stay null until initExpActors runs; they share one image, exp.png,
		/// cut up by the SRC_ rectangles below.
		/// </summary>
		public Actor actor_exp_explosion2;
		public Actor actor_exp_smoke;
		public Actor actor_exp_fire;
		public Actor actor_exp_fire_loop;
		public Actor actor_exp_shards1;
		public Actor actor_exp_shards2;
		public Actor actor_exp_largesparkle1;
		public Actor actor_exp_largesparkle2;
		public Actor actor_exp_smallsparkle1;
		public Actor actor_exp_smallsparkle2;
		public Actor actor_exp_smallsparkle3;
		public Actor actor_exp_starburst;
		public Actor actor_exp_bits1;
		public Actor actor_exp_bits2;
		public Actor actor_exp_bits3;
		public Actor actor_exp_bits4;

		/// <summary>3 explosions, 3 more to go...
		///
		/// These values produce sprite sheets that look good at all three grid sizes. 
		/// FUTURE ENHANCEMENT: For whatever reason my graphic design skills give out 
		/// when I get below 24x24, so 12x12 and 18x18 are just copies of 24x24 
		/// reduced by 1/2 for 12x12 and 2/3 for 18x18.  I would definitely like to 
		/// see what a professional could do here.
		/// </summary>
		public static readonly int SRC_EXPLOSION1_X;
		/// <summary>
		/// Assigned once in the static constructor from the grid size at class initialization;
		/// later changes to the grid size do not move these sheet rectangles.
		/// </summary>
		public static readonly int SRC_EXPLOSION1_Y;
		public static readonly int SRC_EXPLOSION1_WIDTH;
		public static readonly int SRC_EXPLOSION1_HEIGHT;
		public static readonly int SRC_EXPLOSION2_X;
		public static readonly int SRC_EXPLOSION2_Y;
		public static readonly int SRC_EXPLOSION2_WIDTH;
		public static readonly int SRC_EXPLOSION2_HEIGHT;
		public static readonly int SRC_SMOKE_X;
		public static readonly int SRC_SMOKE_Y;
		public static readonly int SRC_SMOKE_WIDTH;
		public static readonly int SRC_SMOKE_HEIGHT;
		public static readonly int SRC_FIRE_X;
		public static readonly int SRC_FIRE_Y;
		public static readonly int SRC_FIRE_WIDTH;
		public static readonly int SRC_FIRE_HEIGHT;
		public static readonly int SRC_SHARDS1_X;
		public static readonly int SRC_SHARDS1_Y;
		public static readonly int SRC_SHARDS1_WIDTH;
		public static readonly int SRC_SHARDS1_HEIGHT;
		public static readonly int SRC_SHARDS2_X;
		public static readonly int SRC_SHARDS2_Y;
		public static readonly int SRC_SHARDS2_WIDTH;
		public static readonly int SRC_SHARDS2_HEIGHT;
		public static readonly int SRC_LARGESPARKLE1_X;
		public static readonly int SRC_LARGESPARKLE1_Y;
		public static readonly int SRC_LARGESPARKLE1_WIDTH;
		public static readonly int SRC_LARGESPARKLE1_HEIGHT;
		public static readonly int SRC_LARGESPARKLE2_X;
		public static readonly int SRC_LARGESPARKLE2_Y;
		public static readonly int SRC_LARGESPARKLE2_WIDTH;
		public static readonly int SRC_LARGESPARKLE2_HEIGHT;
		public static readonly int SRC_SMALLSPARKLE1_X;
		public static readonly int SRC_SMALLSPARKLE1_Y;
		public static readonly int SRC_SMALLSPARKLE1_WIDTH;
		public static readonly int SRC_SMALLSPARKLE1_HEIGHT;
		public static readonly int SRC_SMALLSPARKLE2_X;
		public static readonly int SRC_SMALLSPARKLE2_Y;
		public static readonly int SRC_SMALLSPARKLE2_WIDTH;
		public static readonly int SRC_SMALLSPARKLE2_HEIGHT;
		public static readonly int SRC_SMALLSPARKLE3_X;
		public static readonly int SRC_SMALLSPARKLE3_Y;
		public static readonly int SRC_SMALLSPARKLE3_WIDTH;
		public static readonly int SRC_SMALLSPARKLE3_HEIGHT;
		public static readonly int SRC_STARBURST_X;
		public static readonly int SRC_STARBURST_Y;
		public static readonly int SRC_STARBURST_WIDTH;
		public static readonly int SRC_STARBURST_HEIGHT;
		public static readonly int SRC_BITS_X;
		public static readonly int SRC_BITS_Y;
		public static readonly int SRC_BITS_WIDTH;
		public static readonly int SRC_BITS_HEIGHT;
		
		/// <summary>
		/// Lays out the effects sheet as one column at x 0, holding the two explosions, smoke, two
		/// shard rows and fire, with the sparkles, starburst and bits further right. For grid 24:
		/// explosions are 32 square at y 0 and 32, smoke 24 at y 64, shards 12 at y 88 and 100, and
		/// fire 16 by 22 at y 112. Large sparkles sit at x 160, small sparkles at x 108 and 156,
		/// the starburst at 180,100, and the bits at 144,112. All static initializers, GRID_SIZE =
		/// MenuMovie.GRID_SIZE included, run before this body.
		/// </summary>
		static ArcadeGame()
		{
			switch (MenuMovie.GRID_SIZE)
			{
				
				// Grid 12 sheet: explosions 16 square, smoke 12, shards 6, fire 8 by 11 and bits 2
				// square, with positions following the same chain of sums as the other cases.
				case 12: 
					SRC_EXPLOSION1_X = 0;
					SRC_EXPLOSION1_Y = 0;
					SRC_EXPLOSION1_WIDTH = 8 * 2;
					SRC_EXPLOSION1_HEIGHT = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_X = 0;
					SRC_EXPLOSION2_Y = SRC_EXPLOSION1_HEIGHT;
					SRC_EXPLOSION2_WIDTH = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_HEIGHT = SRC_EXPLOSION1_HEIGHT;
					SRC_SMOKE_X = 0;
					SRC_SMOKE_Y = SRC_EXPLOSION2_Y + SRC_EXPLOSION2_HEIGHT;
					SRC_SMOKE_WIDTH = GRID_SIZE;
					SRC_SMOKE_HEIGHT = GRID_SIZE;
					SRC_SHARDS1_X = 0;
					SRC_SHARDS1_Y = SRC_SMOKE_Y + SRC_SMOKE_HEIGHT;
					SRC_SHARDS1_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS1_HEIGHT = GRID_SIZE / 2;
					SRC_SHARDS2_X = 0;
					SRC_SHARDS2_Y = SRC_SHARDS1_Y + SRC_SHARDS1_HEIGHT;
					SRC_SHARDS2_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS2_HEIGHT = GRID_SIZE / 2;
					SRC_FIRE_X = 0;
					SRC_FIRE_Y = SRC_SHARDS2_Y + SRC_SHARDS2_HEIGHT;
					SRC_FIRE_WIDTH = 4 * 2;
					SRC_FIRE_HEIGHT = 11;
					SRC_LARGESPARKLE1_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE1_Y = 0;
					SRC_LARGESPARKLE1_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE1_HEIGHT = SRC_EXPLOSION1_HEIGHT / 2;
					SRC_LARGESPARKLE2_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE2_Y = SRC_EXPLOSION2_Y;
					SRC_LARGESPARKLE2_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE2_HEIGHT = SRC_EXPLOSION1_WIDTH / 2;
					SRC_SMALLSPARKLE1_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE1_Y = SRC_SHARDS1_Y;
					SRC_SMALLSPARKLE1_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE1_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE2_Y = SRC_SHARDS2_Y;
					SRC_SMALLSPARKLE2_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_X = SRC_SMALLSPARKLE1_X + SRC_SMALLSPARKLE1_WIDTH * 4;
					SRC_SMALLSPARKLE3_Y = SRC_SMALLSPARKLE1_Y;
					SRC_SMALLSPARKLE3_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_HEIGHT = GRID_SIZE / 2;
					SRC_STARBURST_X = SRC_SMALLSPARKLE3_X + SRC_SMALLSPARKLE3_WIDTH * 2;
					SRC_STARBURST_Y = SRC_SMALLSPARKLE3_Y + SRC_SMALLSPARKLE3_HEIGHT;
					SRC_STARBURST_WIDTH = GRID_SIZE / 2;
					SRC_STARBURST_HEIGHT = GRID_SIZE / 2;
					SRC_BITS_X = SRC_FIRE_WIDTH * 9;
					SRC_BITS_Y = SRC_FIRE_Y;
					SRC_BITS_WIDTH = 2;
					SRC_BITS_HEIGHT = 2;
					break;
				
				// Any grid size without its own case, 18 included, uses a 24-pixel explosion, 12
				// by 16 fire and 4-pixel bits, while smoke, shards and sparkles still scale from
				// GRID_SIZE itself.
				default: 
					SRC_EXPLOSION1_X = 0;
					SRC_EXPLOSION1_Y = 0;
					SRC_EXPLOSION1_WIDTH = 12 * 2;
					SRC_EXPLOSION1_HEIGHT = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_X = 0;
					SRC_EXPLOSION2_Y = SRC_EXPLOSION1_HEIGHT;
					SRC_EXPLOSION2_WIDTH = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_HEIGHT = SRC_EXPLOSION1_HEIGHT;
					SRC_SMOKE_X = 0;
					SRC_SMOKE_Y = SRC_EXPLOSION2_Y + SRC_EXPLOSION2_HEIGHT;
					SRC_SMOKE_WIDTH = GRID_SIZE;
					SRC_SMOKE_HEIGHT = GRID_SIZE;
					SRC_SHARDS1_X = 0;
					SRC_SHARDS1_Y = SRC_SMOKE_Y + SRC_SMOKE_HEIGHT;
					SRC_SHARDS1_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS1_HEIGHT = GRID_SIZE / 2;
					SRC_SHARDS2_X = 0;
					SRC_SHARDS2_Y = SRC_SHARDS1_Y + SRC_SHARDS1_HEIGHT;
					SRC_SHARDS2_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS2_HEIGHT = GRID_SIZE / 2;
					SRC_FIRE_X = 0;
					SRC_FIRE_Y = SRC_SHARDS2_Y + SRC_SHARDS2_HEIGHT;
					SRC_FIRE_WIDTH = 6 * 2;
					SRC_FIRE_HEIGHT = 16;
					SRC_LARGESPARKLE1_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE1_Y = 0;
					SRC_LARGESPARKLE1_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE1_HEIGHT = SRC_EXPLOSION1_HEIGHT / 2;
					SRC_LARGESPARKLE2_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE2_Y = SRC_EXPLOSION2_Y;
					SRC_LARGESPARKLE2_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE2_HEIGHT = SRC_EXPLOSION1_WIDTH / 2;
					SRC_SMALLSPARKLE1_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE1_Y = SRC_SHARDS1_Y;
					SRC_SMALLSPARKLE1_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE1_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE2_Y = SRC_SHARDS2_Y;
					SRC_SMALLSPARKLE2_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_X = SRC_SMALLSPARKLE1_X + SRC_SMALLSPARKLE1_WIDTH * 4;
					SRC_SMALLSPARKLE3_Y = SRC_SMALLSPARKLE1_Y;
					SRC_SMALLSPARKLE3_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_HEIGHT = GRID_SIZE / 2;
					SRC_STARBURST_X = SRC_SMALLSPARKLE3_X + SRC_SMALLSPARKLE3_WIDTH * 2;
					SRC_STARBURST_Y = SRC_SMALLSPARKLE3_Y + SRC_SMALLSPARKLE3_HEIGHT;
					SRC_STARBURST_WIDTH = GRID_SIZE / 2;
					SRC_STARBURST_HEIGHT = GRID_SIZE / 2;
					SRC_BITS_X = SRC_FIRE_WIDTH * 9;
					SRC_BITS_Y = SRC_FIRE_Y;
					SRC_BITS_WIDTH = 4;
					SRC_BITS_HEIGHT = 4;
					break;
				
				case 24: 
					 
					SRC_EXPLOSION1_X = 0;
					SRC_EXPLOSION1_Y = 0;
					SRC_EXPLOSION1_WIDTH = 16 * 2;
					SRC_EXPLOSION1_HEIGHT = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_X = 0;
					SRC_EXPLOSION2_Y = SRC_EXPLOSION1_HEIGHT;
					SRC_EXPLOSION2_WIDTH = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_HEIGHT = SRC_EXPLOSION1_HEIGHT;
					SRC_SMOKE_X = 0;
					SRC_SMOKE_Y = SRC_EXPLOSION2_Y + SRC_EXPLOSION2_HEIGHT;
					SRC_SMOKE_WIDTH = GRID_SIZE;
					SRC_SMOKE_HEIGHT = GRID_SIZE;
					SRC_SHARDS1_X = 0;
					SRC_SHARDS1_Y = SRC_SMOKE_Y + SRC_SMOKE_HEIGHT;
					SRC_SHARDS1_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS1_HEIGHT = GRID_SIZE / 2;
					SRC_SHARDS2_X = 0;
					SRC_SHARDS2_Y = SRC_SHARDS1_Y + SRC_SHARDS1_HEIGHT;
					SRC_SHARDS2_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS2_HEIGHT = GRID_SIZE / 2;
					SRC_FIRE_X = 0;
					SRC_FIRE_Y = SRC_SHARDS2_Y + SRC_SHARDS2_HEIGHT;
					SRC_FIRE_WIDTH = 8 * 2;
					SRC_FIRE_HEIGHT = 11 * 2;
					SRC_LARGESPARKLE1_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE1_Y = 0;
					SRC_LARGESPARKLE1_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE1_HEIGHT = SRC_EXPLOSION1_HEIGHT / 2;
					SRC_LARGESPARKLE2_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE2_Y = SRC_EXPLOSION2_Y;
					SRC_LARGESPARKLE2_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE2_HEIGHT = SRC_EXPLOSION1_WIDTH / 2;
					SRC_SMALLSPARKLE1_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE1_Y = SRC_SHARDS1_Y;
					SRC_SMALLSPARKLE1_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE1_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE2_Y = SRC_SHARDS2_Y;
					SRC_SMALLSPARKLE2_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_X = SRC_SMALLSPARKLE1_X + SRC_SMALLSPARKLE1_WIDTH * 4;
					SRC_SMALLSPARKLE3_Y = SRC_SMALLSPARKLE1_Y;
					SRC_SMALLSPARKLE3_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_HEIGHT = GRID_SIZE / 2;
					SRC_STARBURST_X = SRC_SMALLSPARKLE3_X + SRC_SMALLSPARKLE3_WIDTH * 2;
					SRC_STARBURST_Y = SRC_SMALLSPARKLE3_Y + SRC_SMALLSPARKLE3_HEIGHT;
					SRC_STARBURST_WIDTH = GRID_SIZE / 2;
					SRC_STARBURST_HEIGHT = GRID_SIZE / 2;
					SRC_BITS_X = SRC_FIRE_WIDTH * 9;
					SRC_BITS_Y = SRC_FIRE_Y;
					SRC_BITS_WIDTH = 4;
					SRC_BITS_HEIGHT = 4;
					break;
				
				// Grid 36: explosions 48 square, fire 24 by 32 and bits 8 square, so the bits
				// column starts at 24 × 9 = 216.
				case 36: 
					 
					SRC_EXPLOSION1_X = 0;
					SRC_EXPLOSION1_Y = 0;
					SRC_EXPLOSION1_WIDTH = 16 * 3;
					SRC_EXPLOSION1_HEIGHT = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_X = 0;
					SRC_EXPLOSION2_Y = SRC_EXPLOSION1_HEIGHT;
					SRC_EXPLOSION2_WIDTH = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_HEIGHT = SRC_EXPLOSION1_HEIGHT;
					SRC_SMOKE_X = 0;
					SRC_SMOKE_Y = SRC_EXPLOSION2_Y + SRC_EXPLOSION2_HEIGHT;
					SRC_SMOKE_WIDTH = GRID_SIZE;
					SRC_SMOKE_HEIGHT = GRID_SIZE;
					SRC_SHARDS1_X = 0;
					SRC_SHARDS1_Y = SRC_SMOKE_Y + SRC_SMOKE_HEIGHT;
					SRC_SHARDS1_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS1_HEIGHT = GRID_SIZE / 2;
					SRC_SHARDS2_X = 0;
					SRC_SHARDS2_Y = SRC_SHARDS1_Y + SRC_SHARDS1_HEIGHT;
					SRC_SHARDS2_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS2_HEIGHT = GRID_SIZE / 2;
					SRC_FIRE_X = 0;
					SRC_FIRE_Y = SRC_SHARDS2_Y + SRC_SHARDS2_HEIGHT;
					SRC_FIRE_WIDTH = 8 * 3;
					SRC_FIRE_HEIGHT = 32;
					SRC_LARGESPARKLE1_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE1_Y = 0;
					SRC_LARGESPARKLE1_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE1_HEIGHT = SRC_EXPLOSION1_HEIGHT / 2;
					SRC_LARGESPARKLE2_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE2_Y = SRC_EXPLOSION2_Y;
					SRC_LARGESPARKLE2_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE2_HEIGHT = SRC_EXPLOSION1_WIDTH / 2;
					
					SRC_SMALLSPARKLE1_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE1_Y = SRC_SHARDS1_Y;
					SRC_SMALLSPARKLE1_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE1_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE2_Y = SRC_SHARDS2_Y;
					SRC_SMALLSPARKLE2_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_X = SRC_SMALLSPARKLE1_X + SRC_SMALLSPARKLE1_WIDTH * 4;
					SRC_SMALLSPARKLE3_Y = SRC_SMALLSPARKLE1_Y;
					SRC_SMALLSPARKLE3_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_HEIGHT = GRID_SIZE / 2;
					SRC_STARBURST_X = SRC_SMALLSPARKLE3_X + SRC_SMALLSPARKLE3_WIDTH * 2;
					SRC_STARBURST_Y = SRC_SMALLSPARKLE3_Y + SRC_SMALLSPARKLE3_HEIGHT;
					SRC_STARBURST_WIDTH = GRID_SIZE / 2;
					SRC_STARBURST_HEIGHT = GRID_SIZE / 2;
					SRC_BITS_X = SRC_FIRE_WIDTH * 9;
					SRC_BITS_Y = SRC_FIRE_Y;
					SRC_BITS_WIDTH = 8;
					SRC_BITS_HEIGHT = 8;
					break;
				
				case 48: 
					 
					SRC_EXPLOSION1_X = 0;
					SRC_EXPLOSION1_Y = 0;
					SRC_EXPLOSION1_WIDTH = 16 * 4;
					SRC_EXPLOSION1_HEIGHT = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_X = 0;
					SRC_EXPLOSION2_Y = SRC_EXPLOSION1_HEIGHT;
					SRC_EXPLOSION2_WIDTH = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_HEIGHT = SRC_EXPLOSION1_HEIGHT;
					SRC_SMOKE_X = 0;
					SRC_SMOKE_Y = SRC_EXPLOSION2_Y + SRC_EXPLOSION2_HEIGHT;
					SRC_SMOKE_WIDTH = GRID_SIZE;
					SRC_SMOKE_HEIGHT = GRID_SIZE;
					SRC_SHARDS1_X = 0;
					SRC_SHARDS1_Y = SRC_SMOKE_Y + SRC_SMOKE_HEIGHT;
					SRC_SHARDS1_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS1_HEIGHT = GRID_SIZE / 2;
					SRC_SHARDS2_X = 0;
					SRC_SHARDS2_Y = SRC_SHARDS1_Y + SRC_SHARDS1_HEIGHT;
					SRC_SHARDS2_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS2_HEIGHT = GRID_SIZE / 2;
					SRC_FIRE_X = 0;
					SRC_FIRE_Y = SRC_SHARDS2_Y + SRC_SHARDS2_HEIGHT;
					SRC_FIRE_WIDTH = 8 * 4;
					SRC_FIRE_HEIGHT = 11 * 4;
					SRC_LARGESPARKLE1_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE1_Y = 0;
					SRC_LARGESPARKLE1_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE1_HEIGHT = SRC_EXPLOSION1_HEIGHT / 2;
					SRC_LARGESPARKLE2_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE2_Y = SRC_EXPLOSION2_Y;
					SRC_LARGESPARKLE2_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE2_HEIGHT = SRC_EXPLOSION1_WIDTH / 2;
					
					SRC_SMALLSPARKLE1_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE1_Y = SRC_SHARDS1_Y;
					SRC_SMALLSPARKLE1_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE1_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE2_Y = SRC_SHARDS2_Y;
					SRC_SMALLSPARKLE2_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_X = SRC_SMALLSPARKLE1_X + SRC_SMALLSPARKLE1_WIDTH * 4;
					SRC_SMALLSPARKLE3_Y = SRC_SMALLSPARKLE1_Y;
					SRC_SMALLSPARKLE3_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_HEIGHT = GRID_SIZE / 2;
					SRC_STARBURST_X = SRC_SMALLSPARKLE3_X + SRC_SMALLSPARKLE3_WIDTH * 2;
					SRC_STARBURST_Y = SRC_SMALLSPARKLE3_Y + SRC_SMALLSPARKLE3_HEIGHT;
					SRC_STARBURST_WIDTH = GRID_SIZE / 2;
					SRC_STARBURST_HEIGHT = GRID_SIZE / 2;
					SRC_BITS_X = SRC_FIRE_WIDTH * 9;
					SRC_BITS_Y = SRC_FIRE_Y;
					SRC_BITS_WIDTH = 8;
					SRC_BITS_HEIGHT = 8;
					break;
				
				// Grid 72: explosions 96 square, fire 48 by 64 and bits 16 square, so the bits
				// column starts at 48 × 9 = 432.
				case 72: 
					 
					SRC_EXPLOSION1_X = 0;
					SRC_EXPLOSION1_Y = 0;
					SRC_EXPLOSION1_WIDTH = 16 * 6;
					SRC_EXPLOSION1_HEIGHT = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_X = 0;
					SRC_EXPLOSION2_Y = SRC_EXPLOSION1_HEIGHT;
					SRC_EXPLOSION2_WIDTH = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_HEIGHT = SRC_EXPLOSION1_HEIGHT;
					SRC_SMOKE_X = 0;
					SRC_SMOKE_Y = SRC_EXPLOSION2_Y + SRC_EXPLOSION2_HEIGHT;
					SRC_SMOKE_WIDTH = GRID_SIZE;
					SRC_SMOKE_HEIGHT = GRID_SIZE;
					SRC_SHARDS1_X = 0;
					SRC_SHARDS1_Y = SRC_SMOKE_Y + SRC_SMOKE_HEIGHT;
					SRC_SHARDS1_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS1_HEIGHT = GRID_SIZE / 2;
					SRC_SHARDS2_X = 0;
					SRC_SHARDS2_Y = SRC_SHARDS1_Y + SRC_SHARDS1_HEIGHT;
					SRC_SHARDS2_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS2_HEIGHT = GRID_SIZE / 2;
					SRC_FIRE_X = 0;
					SRC_FIRE_Y = SRC_SHARDS2_Y + SRC_SHARDS2_HEIGHT;
					SRC_FIRE_WIDTH = 8 * 6;
					SRC_FIRE_HEIGHT = 64;
					SRC_LARGESPARKLE1_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE1_Y = 0;
					SRC_LARGESPARKLE1_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE1_HEIGHT = SRC_EXPLOSION1_HEIGHT / 2;
					SRC_LARGESPARKLE2_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE2_Y = SRC_EXPLOSION2_Y;
					SRC_LARGESPARKLE2_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE2_HEIGHT = SRC_EXPLOSION1_WIDTH / 2;
					
					SRC_SMALLSPARKLE1_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE1_Y = SRC_SHARDS1_Y;
					SRC_SMALLSPARKLE1_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE1_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE2_Y = SRC_SHARDS2_Y;
					SRC_SMALLSPARKLE2_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_X = SRC_SMALLSPARKLE1_X + SRC_SMALLSPARKLE1_WIDTH * 4;
					SRC_SMALLSPARKLE3_Y = SRC_SMALLSPARKLE1_Y;
					SRC_SMALLSPARKLE3_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_HEIGHT = GRID_SIZE / 2;
					SRC_STARBURST_X = SRC_SMALLSPARKLE3_X + SRC_SMALLSPARKLE3_WIDTH * 2;
					SRC_STARBURST_Y = SRC_SMALLSPARKLE3_Y + SRC_SMALLSPARKLE3_HEIGHT;
					SRC_STARBURST_WIDTH = GRID_SIZE / 2;
					SRC_STARBURST_HEIGHT = GRID_SIZE / 2;
					SRC_BITS_X = SRC_FIRE_WIDTH * 9;
					SRC_BITS_Y = SRC_FIRE_Y;
					SRC_BITS_WIDTH = 16;
					SRC_BITS_HEIGHT = 16;
					break;
				
				
				// Grid 96: explosions 128 square, fire 64 by 88 and bits 16 square, so the bits
				// column starts at 64 × 9 = 576.
				case 96: 
					 
					SRC_EXPLOSION1_X = 0;
					SRC_EXPLOSION1_Y = 0;
					SRC_EXPLOSION1_WIDTH = 16 * 8;
					SRC_EXPLOSION1_HEIGHT = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_X = 0;
					SRC_EXPLOSION2_Y = SRC_EXPLOSION1_HEIGHT;
					SRC_EXPLOSION2_WIDTH = SRC_EXPLOSION1_WIDTH;
					SRC_EXPLOSION2_HEIGHT = SRC_EXPLOSION1_HEIGHT;
					SRC_SMOKE_X = 0;
					SRC_SMOKE_Y = SRC_EXPLOSION2_Y + SRC_EXPLOSION2_HEIGHT;
					SRC_SMOKE_WIDTH = GRID_SIZE;
					SRC_SMOKE_HEIGHT = GRID_SIZE;
					SRC_SHARDS1_X = 0;
					SRC_SHARDS1_Y = SRC_SMOKE_Y + SRC_SMOKE_HEIGHT;
					SRC_SHARDS1_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS1_HEIGHT = GRID_SIZE / 2;
					SRC_SHARDS2_X = 0;
					SRC_SHARDS2_Y = SRC_SHARDS1_Y + SRC_SHARDS1_HEIGHT;
					SRC_SHARDS2_WIDTH = GRID_SIZE / 2;
					SRC_SHARDS2_HEIGHT = GRID_SIZE / 2;
					SRC_FIRE_X = 0;
					SRC_FIRE_Y = SRC_SHARDS2_Y + SRC_SHARDS2_HEIGHT;
					SRC_FIRE_WIDTH = 8 * 8;
					SRC_FIRE_HEIGHT = 11 * 8;
					SRC_LARGESPARKLE1_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE1_Y = 0;
					SRC_LARGESPARKLE1_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE1_HEIGHT = SRC_EXPLOSION1_HEIGHT / 2;
					SRC_LARGESPARKLE2_X = SRC_EXPLOSION1_WIDTH * 5;
					SRC_LARGESPARKLE2_Y = SRC_EXPLOSION2_Y;
					SRC_LARGESPARKLE2_WIDTH = SRC_EXPLOSION1_WIDTH / 2;
					SRC_LARGESPARKLE2_HEIGHT = SRC_EXPLOSION1_WIDTH / 2;
					
					SRC_SMALLSPARKLE1_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE1_Y = SRC_SHARDS1_Y;
					SRC_SMALLSPARKLE1_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE1_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_X = SRC_SHARDS2_WIDTH * 9;
					SRC_SMALLSPARKLE2_Y = SRC_SHARDS2_Y;
					SRC_SMALLSPARKLE2_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE2_HEIGHT = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_X = SRC_SMALLSPARKLE1_X + SRC_SMALLSPARKLE1_WIDTH * 4;
					SRC_SMALLSPARKLE3_Y = SRC_SMALLSPARKLE1_Y;
					SRC_SMALLSPARKLE3_WIDTH = GRID_SIZE / 2;
					SRC_SMALLSPARKLE3_HEIGHT = GRID_SIZE / 2;
					SRC_STARBURST_X = SRC_SMALLSPARKLE3_X + SRC_SMALLSPARKLE3_WIDTH * 2;
					SRC_STARBURST_Y = SRC_SMALLSPARKLE3_Y + SRC_SMALLSPARKLE3_HEIGHT;
					SRC_STARBURST_WIDTH = GRID_SIZE / 2;
					SRC_STARBURST_HEIGHT = GRID_SIZE / 2;
					SRC_BITS_X = SRC_FIRE_WIDTH * 9;
					SRC_BITS_Y = SRC_FIRE_Y;
					SRC_BITS_WIDTH = 16;
					SRC_BITS_HEIGHT = 16;
					break;
				
			}
			// last_ad_time starts at 0, so the first displayAd call sees a very large elapsed time
			// and goes ahead, and pauseAllowed's 2500 ms window does not block pausing at start.
			last_ad_time = 0L;
		}
		
		/// <summary>
		/// Cuts every effect actor from exp.png using the SRC_ rectangles; call it after
		/// construction and before any effect sprite uses these fields. The explosions, smoke and
		/// fire get MaxSequences 1 and no next actor, while the shards, sparkles and bits leave
		/// those properties untouched here.
		/// </summary>
		public void  initExpActors()
		{
			Image exp_image = null;
			try
			{
				// If loading throws, the exception is logged and exp_image stays null;
				// construction continues, and every actor below receives that null image.
				exp_image = Movie.CreateImage("exp.png");
			}
			catch (System.Exception e)
			{
				MEAT.Platform.Debug(e.ToString());
				Console.Write(e.StackTrace);
			}
			actor_exp_explosion1 = new Actor(exp_image, SRC_EXPLOSION1_X, SRC_EXPLOSION1_Y, SRC_EXPLOSION1_WIDTH, SRC_EXPLOSION1_HEIGHT, 5);
			actor_exp_explosion1.MaxSequences = 1;
			actor_exp_explosion1.NextActor = null;
			actor_exp_explosion1.FrameRate = 2;
			actor_exp_explosion2 = new Actor(exp_image, SRC_EXPLOSION2_X, SRC_EXPLOSION2_Y, SRC_EXPLOSION2_WIDTH, SRC_EXPLOSION2_HEIGHT, 5);
			actor_exp_explosion2.MaxSequences = 1;
			actor_exp_explosion2.NextActor = null;
			actor_exp_explosion2.FrameRate = 2;
			actor_exp_smoke = new Actor(exp_image, SRC_SMOKE_X, SRC_SMOKE_Y, SRC_SMOKE_WIDTH, SRC_SMOKE_HEIGHT, 8);
			actor_exp_smoke.MaxSequences = 1;
			actor_exp_smoke.NextActor = null;
			actor_exp_smoke.FrameRate = 2;
			actor_exp_fire = new Actor(exp_image, SRC_FIRE_X, SRC_FIRE_Y, SRC_FIRE_WIDTH, SRC_FIRE_HEIGHT, 9);
			actor_exp_fire.MaxSequences = 1;
			actor_exp_fire.NextActor = null;
			actor_exp_fire.FrameRate = 2;
			
			// Built from the first four drawables of actor_exp_fire rather than from the sheet, so
			// both actors share those same drawable objects.
			actor_exp_fire_loop = new Actor(false);
			for (int i = 0; i < 4; i++)
				actor_exp_fire_loop.addDrawable(actor_exp_fire.getDrawable(i));
			actor_exp_fire_loop.FrameRate = 2;
			
			actor_exp_shards1 = new Actor(exp_image, SRC_SHARDS1_X, SRC_SHARDS1_Y, SRC_SHARDS1_WIDTH, SRC_SHARDS1_HEIGHT, 9);
			actor_exp_shards2 = new Actor(exp_image, SRC_SHARDS2_X, SRC_SHARDS2_Y, SRC_SHARDS2_WIDTH, SRC_SHARDS2_HEIGHT, 9);
			
			actor_exp_largesparkle1 = new Actor(exp_image, SRC_LARGESPARKLE1_X, SRC_LARGESPARKLE1_Y, SRC_LARGESPARKLE1_WIDTH, SRC_LARGESPARKLE1_HEIGHT, 4, Directions.Horizontal, 2);
			actor_exp_largesparkle1.FrameRate = 2;
			actor_exp_largesparkle2 = new Actor(exp_image, SRC_LARGESPARKLE2_X, SRC_LARGESPARKLE2_Y, SRC_LARGESPARKLE2_WIDTH, SRC_LARGESPARKLE2_HEIGHT, 4, Directions.Horizontal, 2);
			actor_exp_largesparkle2.FrameRate = 2;
			actor_exp_smallsparkle1 = new Actor(exp_image, SRC_SMALLSPARKLE1_X, SRC_SMALLSPARKLE1_Y, SRC_SMALLSPARKLE1_WIDTH, SRC_SMALLSPARKLE1_HEIGHT, 4);
			actor_exp_smallsparkle1.FrameRate = 2;
			actor_exp_smallsparkle2 = new Actor(exp_image, SRC_SMALLSPARKLE2_X, SRC_SMALLSPARKLE2_Y, SRC_SMALLSPARKLE2_WIDTH, SRC_SMALLSPARKLE2_HEIGHT, 4);
			actor_exp_smallsparkle2.FrameRate = 2;
			actor_exp_smallsparkle3 = new Actor(exp_image, SRC_SMALLSPARKLE3_X, SRC_SMALLSPARKLE3_Y, SRC_SMALLSPARKLE3_WIDTH, SRC_SMALLSPARKLE3_HEIGHT, 5, Directions.Horizontal, 3);
			actor_exp_smallsparkle3.FrameRate = 3;
			
			// The starburst is built with a count of 1 from its own rectangle. Four drawables are
			// then appended from a helper actor cut at starburst size from the row two bit-heights
			// below SRC_BITS_Y; with grid 24 that row is 112 + 8 = 120, starting at x 144.
			actor_exp_starburst = new Actor(exp_image, SRC_STARBURST_X, SRC_STARBURST_Y, SRC_STARBURST_WIDTH, SRC_STARBURST_HEIGHT, 1);
			int bits_x = SRC_BITS_X;
			int bits_y = SRC_BITS_Y + SRC_BITS_HEIGHT * 2;
            Actor bits = new Actor(exp_image, bits_x, bits_y, SRC_STARBURST_WIDTH, SRC_STARBURST_HEIGHT, 4);
			for (int i = 0; i < 4; i++)
				actor_exp_starburst.addDrawable(bits.getDrawable(i));
			actor_exp_starburst.NextActor = null;
			actor_exp_starburst.MaxSequences = 0;
			// The four bit actors step across the sheet by two bit widths each: with grid 24 they
			// start at x 144, 152, 160 and 168 on row 112.
			actor_exp_bits1 = new Actor(exp_image, SRC_BITS_X, SRC_BITS_Y, SRC_BITS_WIDTH, SRC_BITS_HEIGHT, 4, Directions.Horizontal, 2);
			actor_exp_bits2 = new Actor(exp_image, SRC_BITS_X + SRC_BITS_WIDTH * 2, SRC_BITS_Y, SRC_BITS_WIDTH, SRC_BITS_HEIGHT, 4, Directions.Horizontal, 2);
			actor_exp_bits3 = new Actor(exp_image, SRC_BITS_X + SRC_BITS_WIDTH * 4, SRC_BITS_Y, SRC_BITS_WIDTH, SRC_BITS_HEIGHT, 4, Directions.Horizontal, 2);
			actor_exp_bits4 = new Actor(exp_image, SRC_BITS_X + SRC_BITS_WIDTH * 6, SRC_BITS_Y, SRC_BITS_WIDTH, SRC_BITS_HEIGHT, 4, Directions.Horizontal, 2);
		}
		
		/// <summary>
		/// Order matters here. The margins come from layout_hud_item_spacing (GRID_SIZE / 2 at
		/// field initialization), and initConstants then fills the static layout values. loadSounds
		/// runs before the subclass constructor body, so an override must not rely on fields the
		/// subclass sets in its own constructor. Top = HUD_SIZE moves the game area below the HUD
		/// band.
		/// </summary>
		public ArcadeGame(MenuMovie movie):base(0, 0, MenuMovie.game_width, MenuMovie.game_height)
		{
			layout_hud_right_margin = layout_hud_item_spacing;
			layout_hud_left_margin = layout_hud_item_spacing;
			initConstants();
			this.movie = movie;
			loadSounds();
			Top = HUD_SIZE;
			borders = false;
			try
			{
				// hud.png is tried only when there is a HUD band; any failure is swallowed and
				// actor_hud stays null, which makes renderHUDBackground draw the striped fallback.
				if (HUD_SIZE > 0)
				{
					actor_hud = new Actor(Movie.CreateImage("hud.png"));
				}
			}
			catch (System.Exception)
			{
			}
			// Message text wraps to the game width less one grid cell, e.g. 432 − 24 = 408 pixels;
			// addFloatingText and addSoftkeyButton reuse the same format.
			format_message = new ParagraphFormat(movie.DefaultGraphicalFont.DefaultSpacing, 3, ParagraphFormat.HALIGN_CENTER | ParagraphFormat.VALIGN_MIDDLE | ParagraphFormat.TEXTALIGN_BOTTOM, MenuMovie.game_width - GRID_SIZE);
		}
		//------------ABSTRACT METHODS--------------
		
		public abstract override int Score
		{
			get;
			
		}
		public int layout_hud_bottom_margin;
		/// <summary>
		/// Both margins are copied into the layout cursors only when initHUD builds the HUD scene,
		/// so changes take effect only if made before the first HUD item is added.
		/// </summary>
		public  int layout_hud_right_margin;
		public  int layout_hud_left_margin;
		/// <summary>Direction of layout on screen; 1 is right side alignment. </summary>
		public int layout_hud_alignment = HUD_ALIGNMENT_RIGHT;
		
		/// <summary>Range of margins of HUD area.  Should be no more than 1/2 getWidth(). </summary>
		public const int HUD_ALIGNMENT_RIGHT = 1;
		public const int HUD_ALIGNMENT_LEFT = 2;
		/// <summary>
		/// Only HUD_ALIGNMENT_RIGHT takes the right-hand path in addHUDItem; LEFT, CENTERED and any
		/// other value are laid out from the left cursor.
		/// </summary>
		public const int HUD_ALIGNMENT_CENTERED = 3;

		/// <summary>
		/// The HUD message sprite lives in scene_hud and is created hidden by initHUD;
		/// showHUDMessage and hideHUDMessage swap it with the HUD items.
		/// </summary>
		private Sprite sprite_hud_message;
		private Scene scene_hud;
		private ParagraphFormat format_hud_message;
		private DrawableGraphicalText dtext_hud_message;
		/// <summary>
		/// Layout cursors for the next HUD item: layout_hud_left grows rightward and
		/// layout_hud_right shrinks leftward, each by the item's width plus
		/// layout_hud_item_spacing.
		/// </summary>
		protected internal int layout_hud_left;
		protected internal int layout_hud_right;

		/// <summary>
		/// Color roles below: LIGHT draws the stripes, DARK is the HUD scene background and the
		/// message fill, and OUTLINE and INLINE are the frame strokes in renderHUDBackground and
		/// createTextMessage.
		/// </summary>
		public static MEATColor COLOR_HUD_LIGHT = new MEATColor(8, 39, 3);
		public static MEATColor COLOR_HUD_DARK = new MEATColor(1, 13, 1);
		public static MEATColor COLOR_HUD_OUTLINE = new MEATColor(1, 13, 1);
		public static MEATColor COLOR_HUD_INLINE = new MEATColor(1, 13, 1);
		public static MEATColor COLOR_HUD_TEXT_DARK = new MEATColor(105, 255, 92);
		public static MEATColor COLOR_HUD_TEXT_LIGHT = new MEATColor(200, 255, 92);

		/// <summary>
		/// The single current message or hold sprite; createTextMessage and hold overwrite it, and
		/// endStateHold clears and kills it.
		/// </summary>
		protected internal Sprite sprite_message;
		/// <summary>
		/// message_counter counts updates in STATE_MESSAGE_HOLD, and reaching message_delay starts
		/// the contraction. It starts at 0 and increments before the compare, so a delay of 0 or
		/// less never matches and only a key press ends that hold.
		/// </summary>
		private int message_counter;
		private int message_delay;

		/// <summary>Kill off borders and HUD too. </summary>
		public override void kill()
		{
			// scene_border is static, so this kills whichever border scene initBorder last
			// created; the HUD goes through removeHUD, which leaves scene_hud null.
			base.kill();
			//----do arcade specific stuff here----
			if (scene_border != null)
				scene_border.kill();
			removeHUD();
		}
		
		/// <summary>Use this when nothing else above works. </summary>
		public override bool pointerEvent(PointerEvent pe, int event_type, int x, int y)
		{
			// Without touchscreen support, every pointer event is declined here before the base
			// class sees it.
			if (!MenuMovie.TOUCHSCREEN_SUPPORTED)
				return false;
			if (base.pointerEvent(pe, event_type, x, y))
				return true;
			// While a message holds the game, a press is turned into the FIRE key. That key
			// then goes through keyDown's hold handling.
			if ((state == STATE_HOLD) && event_type == PointerEvent.POINTER_PRESSED)
			{
				keyDown(Movie.FIRE);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// While state is STATE_HOLD this returns true without calling loop, so game logic is
		/// frozen and only the message animation advances. In every other state the subclass loop
		/// decides the return value.
		/// </summary>
		public override bool update()
		{
			switch (state)
			{
				
				case STATE_HOLD: 
					switch (state_message)
					{
						
						case STATE_HOLD: 
							break;
						
						case STATE_MESSAGE_EXPAND: 
							// Expanding moves the clip origin up and left by 6 and widens it by 12
							// per update. From a 2 by 2 clip on a 100-wide message, widths go 14,
							// 26, … 110; since 110 > 102, the state switches to HOLD after nine
							// updates.
							rect_clip_message[0] = rect_clip_message[0] - LAYOUT_MESSAGE_EXPANSION_SPEED;
							rect_clip_message[1] = rect_clip_message[1] - LAYOUT_MESSAGE_EXPANSION_SPEED;
							rect_clip_message[2] = rect_clip_message[2] + LAYOUT_MESSAGE_EXPANSION_SPEED * 2;
							rect_clip_message[3] = rect_clip_message[3] + LAYOUT_MESSAGE_EXPANSION_SPEED * 2;
							if (rect_clip_message[2] > rect_bounds_message[2] + 2)
								state_message = STATE_MESSAGE_HOLD;
							break;
						
						case STATE_MESSAGE_HOLD: 
							// The == compare makes a positive delay last exactly message_delay
							// updates.
							message_counter++;
							if (message_counter == message_delay)
								state_message = STATE_MESSAGE_CONTRACT;
							break;
						
						case STATE_MESSAGE_CONTRACT: 
							// Contracting mirrors the expansion. Once the width reaches 0 or less
							// the hold ends through endStateHold, which also kills the message
							// scene; from 110 wide that takes ten updates (110 − 120 = −10).
							rect_clip_message[0] = rect_clip_message[0] + LAYOUT_MESSAGE_EXPANSION_SPEED;
							rect_clip_message[1] = rect_clip_message[1] + LAYOUT_MESSAGE_EXPANSION_SPEED;
							rect_clip_message[2] = rect_clip_message[2] - LAYOUT_MESSAGE_EXPANSION_SPEED * 2;
							rect_clip_message[3] = rect_clip_message[3] - LAYOUT_MESSAGE_EXPANSION_SPEED * 2;
							if (rect_clip_message[2] <= 0)
								endStateHold();
							break;
						
					}
					
					return true;

				
				default: 
					return loop();
				
			}
		}
		
		/// <summary>Deprecate MEAT key stuff into something nicer. </summary>
		public sealed override void  keyUp(int k)
		{
			// Releases go to keyReleased in every state, holds and confirmations included, unlike
			// presses.
			keyReleased(k);
		}
		public sealed override void  keyDown(int k)
		{
			// The movie's game action is checked alongside the raw key, so a platform key that
			// maps to KEY_STAR, KEY_POUND or a softkey command counts the same as the key itself.
			int ga = movie.getGameAction(k); // checks key based on platform
			switch (state)
			{
				
				case STATE_ERASE_GAME_CONFIRMATION: 
					// KEY_STAR or COMMAND_LEFT chooses the saved game. If resuming throws, the saved
					// game is abandoned and a new game starts.
					if (k == Movie.KEY_STAR || ga == Movie.KEY_STAR || ga == Movie.COMMAND_LEFT)
					{
						// Setting state to 0 first takes the game out of confirmation, so later
						// keys reach the normal path.
						state = 0;
						scene_confirm.kill();
						redrawBorder();
						try
						{
							removeEraseGameConfirmationBackground();
							resumeGame();
						}
						catch (System.Exception e)
						{
							removeEraseGameConfirmationBackground();
							MEAT.Platform.Debug(e.ToString());
							Console.Write(e.StackTrace);
							startNewGame();
						}
					}
					else if (k == Movie.KEY_POUND || ga == Movie.KEY_POUND || ga == Movie.COMMAND_RIGHT)
					{
						state = 0;
						removeEraseGameConfirmationBackground();
						redrawBorder();
						scene_confirm.kill();
						startNewGame();
					}
					break;
				
				
				case STATE_QUIT_GAME_CONFIRMATION: 
					// KEY_STAR or COMMAND_LEFT cancels quitting. The state from before the dialog
					// is restored, and the movie is left paused.
					if (k == Movie.KEY_STAR || ga == Movie.KEY_STAR || ga == Movie.COMMAND_LEFT)
					{
						endStateQuitGameConfirmation();
						state = previous_state;
						movie.pause(true);
					}
					else if (k == Movie.KEY_POUND || ga == Movie.KEY_POUND || ga == Movie.COMMAND_RIGHT)
					{
						// State −1 leaves the game in no named state while the movie resets.
						// Clearing last_ad_time makes displayAd's elapsed time exceed the 120000
						// ms minimum, so it passes its interval check here.
						state = -1;
						endStateQuitGameConfirmation();
						movie.resetGame();
						last_ad_time = 0;
						displayAd();
					}
					break;
				
				
				default: 
					// Inside a hold a key never reaches keyPressed: animated messages jump to
					// contraction, static messages and plain holds end at once, and a key during
					// contraction changes nothing.
					if (state == STATE_HOLD)
					{
						switch (state_message)
						{
							
							case STATE_MESSAGE_EXPAND: 
							case STATE_MESSAGE_HOLD: 
								state_message = STATE_MESSAGE_CONTRACT;
								break;
							
							
							case STATE_HOLD: 
							case STATE_MESSAGE: 
								endStateHold();
								break;
							
						} // if a general message, any key contracts
						return;
						// disregard key actions
					}
					keyPressed(k);
					break;
				
			}
		}
		
		/// <summary>End a HOLD message immediately and return to the game. </summary>
		protected internal void  endStateHold()
		{
			// Both state fields go to STATE_UNDEFINED, so the next update call resumes calling
			// loop.
			state = STATE_UNDEFINED;
			state_message = STATE_UNDEFINED;
			Sprite temp_sprite = sprite_message; // may have re-entrance problem
			// The field is cleared before kill so that any code reached during kill sees no
			// current message.
			sprite_message = null;
			if (temp_sprite != null)
			{
				temp_sprite.kill();
			}
		}
		
		/// <summary>Used to hold game at its current state. </summary>
		public virtual void  hold(int id, int delay)
		{
			// Builds an empty Sprite that carries the id; a positive delay is passed to decay, and
			// zero or less leaves it without one. With state_message set to STATE_HOLD, update
			// does no animation and any key ends the hold.
			sprite_message = new Sprite();
			sprite_message.ID = (short) id;
			if (delay > 0)
				sprite_message.decay((short) delay);
			sprite_message.observer = this;
			// need this or sprite will never die!
			state = STATE_HOLD;
			state_message = STATE_HOLD;
			addSprite(sprite_message);
		}
		
		/// <summary>Use to cancel last hold in a more flexible way. </summary>
		public void  cancelHold()
		{
			// Detaches the game as observer so it gets no further callbacks from that sprite;
			// state stays STATE_HOLD, so a key press or endStateHold is still needed to resume.
			if (sprite_message != null)
				sprite_message.observer = null;
		}
		
		/// <summary>Draw background.  It takes dynamic size into account, in case 
		/// game is run in a portrait, not landscape, orientation. 
		/// </summary>
		protected internal virtual void  initBorder()
		{
			// The Border drawable is fetched once here and placed on channel 0 in ONCE mode, the
			// same mode redrawBorder sets to request a repaint. It is added to the movie, not to
			// this game's scene.
			Sprite spr_border = new Sprite(new Actor(Border));
			scene_border = new Scene();
			scene_border.channel = 0;
			scene_border.redraw_mode = Scene.ONCE;
			scene_border.addSprite(spr_border);
			movie.addSprite(scene_border);
		}
		
		/// <summary>Pause all motion in the Scene or Movie. Also turn off sounds and 
		/// do other things. 
		/// </summary>
		public override void  pause(bool on)
		{
			// While paused, the border and HUD scenes switch to ALWAYS redraw; unpausing returns
			// them to ONCE and calls soundOn. Pausing itself changes no sound here.
			paused = on;
			if (on)
			{
				if (scene_border != null)
					scene_border.redraw_mode = ALWAYS;
				if (scene_hud != null)
					scene_hud.redraw_mode = ALWAYS;
			}
			else
			{
				if (scene_border != null)
					scene_border.redraw_mode = Scene.ONCE;
				if (scene_hud != null)
					scene_hud.redraw_mode = Scene.ONCE;
				soundOn();
			}
		}

		/// <summary>
		/// Static, so the timestamp is shared by every ArcadeGame; displayAd sets it and the quit
		/// confirmation resets it to 0.
		/// </summary>
		protected internal static long last_ad_time;

		/// <summary>
		/// Milliseconds; displayAd returns early when less than this has passed since last_ad_time.
		/// </summary>
		public static long ad_interval_minimum = 120000L; // 2 minutes
		
		/// <summary>
		/// True only while displayAd's body runs, and pauseAllowed refuses pauses while it is set.
		/// </summary>
		protected internal bool ad_displayed = false;
		
		/// <summary>Appropriate for changing game state. </summary>
		public abstract override void freeMemory();
		
		/// <summary>Allow Scenes to use pausable ALWAYS redraw-mode during gameplay. </summary>
		public override bool pauseAllowed()
		{
			// Pausing is refused during either confirmation, while displayAd runs, and for 2500 ms
			// after it last finished: if last_ad_time was set 1000 ms ago, 1000 < 2500 and this
			// returns false.
			if (state == STATE_QUIT_GAME_CONFIRMATION
				|| state == STATE_ERASE_GAME_CONFIRMATION
				|| ad_displayed
				|| (DateTimeHelperClass.CurrentUnixTimeMillis() - last_ad_time < 2500L))
				return false;
			return true;
		}

		/// <summary>Silence media and refresh the screen, at most once per minimum interval. </summary>
		protected internal virtual void  displayAd()
		{
			// With the 120000 ms minimum, a call 90 seconds after the previous one returns early
			// and leaves last_ad_time unchanged; a call 130 seconds after runs the body.
			long elapsed = DateTimeHelperClass.CurrentUnixTimeMillis() - last_ad_time;
			if (elapsed < ad_interval_minimum)
				return;
			// The timestamp is taken after the work is done, so the 2500 ms no-pause window in
			// pauseAllowed starts from the end of the refresh.
			ad_displayed = true;
			MEAT.Platform.MediaInterface.Silence();
			soundOn();
			redrawHUD();
			redrawBorder();
			ad_displayed = false;
			last_ad_time = DateTimeHelperClass.CurrentUnixTimeMillis();
		}
		
		/// <summary>Obtain state of ArcadeGame, useful for advanced uses. </summary>
		/// <returns> current state of ArcadeGame state machine
		/// 
		/// </returns>
		/// <summary>Advanced state setting, use carefully! </summary>
		virtual public int State
		{
			// The setter writes state without touching state_message or any sprite. Setting
			// STATE_HOLD this way stops loop calls, and keyDown and update then act only on
			// whatever state_message already holds.
			get
			{
				return state;
			}
			
			set
			{
				state = value;
			}
		}
		
		/// <summary>Show message for a period of time. </summary>
		/// <param name="message">text of message to display 
		/// </param>
		/// <param name="id">value for identifying message when transitions occur 
		/// </param>
		/// <param name="decay">time after message completely expands before message contracts 
		/// 
		/// </param>
		public virtual Sprite createTextMessage(System.String message, short id, int decay)
		{
            // Only one message shows at a time: the previous one loses this game as observer
            // before being killed, so its removal sends no callbacks here.
            if (sprite_message != null)
            {
                sprite_message.observer = null;
                sprite_message.kill(); // So we don't have two messages showing at a time.
            }

			Scene game_over_scene = new Scene();
			// The message is rendered to an image in steps. The image is filled with
			// COLOR_HUD_DARK and light lines are painted on every even row. The fill is then
			// dropped and the text is drawn on top through the image's Graphics, so the final
			// figure is one image with a striped background and text.
			GenericDrawableText dtext = new GenericDrawableText(movie.DefaultGraphicalFont, format_message, message, LAYOUT_TEXT_PADDING);
			dtext.Color = COLOR_HUD_DARK;
			Image dtext_image = dtext.toImage();
			Graphics dtext_g = dtext_image.Graphics;
			dtext_g.SetColor(COLOR_HUD_LIGHT);
			// For an image 30 rows high, lines go on rows 0, 2, …, 28.
			for (int i = 0; i < dtext_image.Height; i = i + 2)
			{
				dtext_g.DrawLine(0, i, MenuMovie.game_width, i);
			}
			dtext.Color = null; // Quickly paint background, then remove static color fill.
			Sprite sprite_text = new Sprite(new Actor(dtext));
			// Placing the text sprite at half the image width with its top at 0, then drawing at
			// offset 0,0, puts the text over the area the image covers.
			sprite_text.loc[0] = dtext_image.Width / 2;
			sprite_text.Top = 0;
			sprite_text.draw(0, 0, dtext_g);
			Sprite figure = new Sprite(new Actor(dtext_image));
			// Stroke width for both frames, from the same formula as LAYOUT_TEXT_BORDER_WIDTH.
			int border = (GRID_SIZE / 12 != 0)?GRID_SIZE / 12:1;
			MEATRectangle spr_rect = figure.Bounds;
			// The filled frame extends the figure bounds by the border width on each side. A 200
			// by 40 figure with width 2 gives a 204 by 44 rectangle at x − 2, y − 2; the outline
			// below is one pixel narrower and shorter.
			DrawableRect dr1 = new DrawableRect(spr_rect[0] - LAYOUT_TEXT_BORDER_WIDTH, spr_rect[1] - LAYOUT_TEXT_BORDER_WIDTH, spr_rect[2] + LAYOUT_TEXT_BORDER_WIDTH * 2, spr_rect[3] + LAYOUT_TEXT_BORDER_WIDTH * 2);
			dr1.Fill = true;
			dr1.Color = COLOR_HUD_INLINE;
			dr1.StrokeWidth = border;
			game_over_scene.addSprite(new Sprite(new Actor(dr1)), 0);
			dr1 = new DrawableRect(spr_rect[0] - LAYOUT_TEXT_BORDER_WIDTH, spr_rect[1] - LAYOUT_TEXT_BORDER_WIDTH, spr_rect[2] + LAYOUT_TEXT_BORDER_WIDTH * 2 - 1, spr_rect[3] + LAYOUT_TEXT_BORDER_WIDTH * 2 - 1);
			dr1.Fill = false;
			dr1.Color = COLOR_HUD_OUTLINE;
			dr1.StrokeWidth = border;
			game_over_scene.addSprite(new Sprite(new Actor(dr1)), 0);
			game_over_scene.addSprite(figure, 255);
			// Finish conversion to image.
			
			// Do animation if necessary, the sequence depends on the message type.
			state = STATE_HOLD; // one sec, state_message may be used as a flag
			// DYNAMIC starts a 2 by 2 clip around the figure's location and lets update grow it,
			// hold it and shrink it. STATIC shows the whole message at once and hands a positive
			// decay to the scene.
			switch (message_type)
			{
				
				case MESSAGE_DYNAMIC:  // clips the message into nothing, Donkey Kong style
					rect_bounds_message = game_over_scene.Bounds;
					rect_clip_message[0] = Movie.Round(figure.loc[0] - 1);
					rect_clip_message[1] = Movie.Round(figure.loc[1] - 1);
					rect_clip_message[2] = 2;
					rect_clip_message[3] = 2;
					game_over_scene.ClipShape = rect_clip_message;
					state_message = STATE_MESSAGE_EXPAND;
					break;
				
				
				case MESSAGE_STATIC:  // automatically transits to state_normal
					state_message = STATE_MESSAGE;
					if (decay > 0)
					{
						game_over_scene.decay((short) decay);
					}
					break;
				
			}
			
			// Centered horizontally and one third of the way down the game area, e.g. at 216,160
			// for a 432 by 480 game. message_delay takes the same decay for the hold counter in
			// update.
			game_over_scene.loc[0] = MenuMovie.game_width / 2;
			game_over_scene.loc[1] = MenuMovie.game_height / 3;
			game_over_scene.ID = id;
			message_counter = 0;
			message_delay = decay;
			addSprite(game_over_scene);
			sprite_message = game_over_scene;
			sprite_message.observer = this;
			
			// The returned figure is linked back to its scene through partner, so callers get the
			// text sprite while sprite_message tracks the scene.
			figure.partner = game_over_scene;
			return figure;
		}

		/// <summary>Draw HUD by adding sprites to renderable Scene.  Method to set 
		/// position of HUD fixed to screen (or floatTo screen).  Careful 
		/// positioning is generally not necessary, since Arcade Games expect a 
		/// HUD in the same general area: above or below play area. 
		/// </summary>
		/// <param name="hud_background">optional background sprite 
		/// </param>
		public void  initHUD(Sprite hud_background)
		{
			// Builds the HUD only once; later calls do nothing until removeHUD clears scene_hud.
			// The HUD scene's bottom is set to this game's Top, which the constructor set to
			// HUD_SIZE, so the band sits directly above the play area, shifted right by
			// LAYOUT_H_OFFSET.
			if (scene_hud == null)
			{
				scene_hud = new Scene(0, 0, MenuMovie.game_width, HUD_SIZE);
				hud_items = new Hashtable();
				// A game 432 wide with a 12-pixel right margin starts the right cursor at 420.
				layout_hud_right = MenuMovie.game_width - layout_hud_right_margin;
				layout_hud_left = layout_hud_left_margin;
				scene_hud.channel = 0;
				movie.addSprite(scene_hud);
				scene_hud.BgColor = COLOR_HUD_DARK;
				
				scene_hud.addSprite(hud_background);
				scene_hud.redraw_mode = Scene.ONCE;
				scene_hud.Bottom = Top;
				scene_hud.Left = LAYOUT_H_OFFSET;

                // The HUD message wraps at the full movie width and is centered vertically in the
                // band, offset by HUDItem.TEXT_OFFSET and layout_hud_v_offset.
                format_hud_message = new ParagraphFormat(HUDItem.initFont().DefaultSpacing, 3, ParagraphFormat.HALIGN_CENTER | ParagraphFormat.VALIGN_MIDDLE | ParagraphFormat.TEXTALIGN_MIDDLE, Movie.width);
                dtext_hud_message = new DrawableGraphicalText(HUDItem.initFont(), format_hud_message, "hud message", null);
				sprite_hud_message = new Sprite(new Actor(dtext_hud_message));
				sprite_hud_message.loc[0] = MenuMovie.game_width / 2;
				sprite_hud_message.loc[1] = HUD_SIZE / 2 + HUDItem.TEXT_OFFSET + layout_hud_v_offset;
				scene_hud.addSprite(sprite_hud_message);
				sprite_hud_message.hide();
			}
		}

		public virtual void  showHUDMessage(System.String text)
		{
			// Items are hidden first so the message replaces them. initHUD must already have run,
			// because it creates dtext_hud_message and sprite_hud_message.
			hideHUD();
			dtext_hud_message.Text = text;
			sprite_hud_message.show();
		}
		
		public virtual void  hideHUDMessage()
		{
			// Reverses showHUDMessage; both paths request a HUD redraw through hideHUD or showHUD.
			showHUD();
			sprite_hud_message.hide();
		}
		
		public virtual void  addHUDItem(System.String name, int n_digits)
		{
			// Name-only items go to the right side. Only the five-argument Actor overload with an
			// alignment and the HUDItem overload with an alignment let the caller choose a side;
			// every other overload uses HUD_ALIGNMENT_RIGHT.
			HUDItem item = new HUDItem(name, n_digits);
			addHUDItem(name, item, HUD_ALIGNMENT_RIGHT);
		}
		public virtual void  addHUDItem(System.String name, Actor actor, int n_digits)
		{
			addHUDItem(name, actor, null, n_digits, 0);
		}
		public virtual void  addHUDItem(System.String name, Actor actor, System.String delimiter, int n_digits)
		{
			addHUDItem(name, actor, delimiter, n_digits, 0);
		}
		public virtual void  addHUDItem(System.String name, Actor actor, int n_digits, int spacing)
		{
			addHUDItem(name, actor, n_digits, spacing, HUD_ALIGNMENT_RIGHT);
		}
		public virtual void  addHUDItem(System.String name, Actor actor, int n_digits, int spacing, int alignment)
		{
			HUDItem item = new HUDItem(actor, n_digits, spacing);
			addHUDItem(name, item, alignment);
		}
		public virtual void  addHUDItem(System.String name, Actor actor, System.String delimiter, int n_digits, int spacing)
		{
			HUDItem item = new HUDItem(actor, delimiter, n_digits, spacing);
			addHUDItem(name, item, HUD_ALIGNMENT_RIGHT);
		}
		public void  addHUDItem(System.String name, HUDItem item)
		{
			addHUDItem(name, item, HUD_ALIGNMENT_RIGHT);
		}
		public void  addHUDItem(System.String name, HUDItem item, int alignment)
		{
			// Adding the first item creates the HUD with the default HUDBackground, so a custom
			// background has to go through initHUD before any item is added.
			if (scene_hud == null)
				initHUD(new Sprite(new Actor(new HUDBackground(this))));
			MEAT.Platform.Debug("Name is " + name + " Item is " + item);
			// A repeated name replaces the table entry, but the earlier sprite stays in the HUD
			// scene and the cursor still advances.
			hud_items[name] = item;
			if (alignment == HUD_ALIGNMENT_RIGHT)
			{
				// Right-aligned items stack leftward: with the cursor at 420, a 40-pixel item and
				// spacing 12, the item's right edge is 420 and the cursor moves to 420 − 52 = 368.
				item.Right = layout_hud_right;
				layout_hud_right = layout_hud_right - Movie.Round(item.Bounds[2] + layout_hud_item_spacing);
			}
			else
			{
				item.Left = layout_hud_left;
				layout_hud_left = layout_hud_left + Movie.Round(item.Bounds[2] + layout_hud_item_spacing);
			}
			// Each item is centered on the middle of the band plus layout_hud_v_offset, and pushed
			// down to top 0 if it would stick out above the band.
			item.loc[1] = HUD_SIZE / 2 + layout_hud_v_offset;
			if (item.Top < 0)
				item.Top = 0;
			scene_hud.addSprite(item);
		}
		public virtual void  setHUDValue(System.String name, int value)
		{
			// The name must already have been added: an unknown name gives null from the
			// Hashtable, and the assignment then throws NullReferenceException. Setting ONCE
			// requests one HUD repaint.
			HUDItem hi = (HUDItem) hud_items[name];
			hi.Value = value;
			scene_hud.redraw_mode = Scene.ONCE;
		}
		public virtual void  setHUDLabel(System.String name, Actor actor)
		{
			HUDItem hi = (HUDItem) hud_items[name];
			hi.Label = actor;
			scene_hud.redraw_mode = Scene.ONCE;
		}
		
		public virtual void  hideHUD()
		{
			// Hides every registered item, in the Hashtable's unspecified order, then requests a
			// HUD redraw; showHUD below does the same with show.
			System.Collections.IEnumerator iter = hud_items.Values.GetEnumerator();
			while (iter.MoveNext())
			{
				object obj;
				obj = iter.Current;
				HUDItem item = (HUDItem) obj;
				item.hide();
			}
			redrawHUD();
		}
		public virtual void  showHUD()
		{
			System.Collections.IEnumerator iter = hud_items.Values.GetEnumerator();
			while (iter.MoveNext())
			{
				object obj;
				obj = iter.Current;
				HUDItem item = (HUDItem) obj;
				item.show();
			}
			redrawHUD();
		}
		
		public virtual void  removeHUD()
		{
			// Clearing scene_hud lets a later initHUD or addHUDItem build a fresh HUD, and
			// hud_items is replaced only at that point.
			if (scene_hud != null)
			{
				scene_hud.kill();
				scene_hud = null;
			}
		}
		
		/// <summary>
		/// Both redraw methods only request a repaint by setting ONCE, and they do nothing if their
		/// scene does not exist.
		/// </summary>
		public override void  redrawHUD()
		{
			if (scene_hud != null)
				scene_hud.redraw_mode = Scene.ONCE;
		}
		
		public override void  redrawBorder()
		{
			if (scene_border != null)
				scene_border.redraw_mode = Scene.ONCE;
		}

		/// <summary>
		/// Empty hooks. keyDown calls removeEraseGameConfirmationBackground on both answers of the
		/// saved-game prompt, so a subclass that draws a background for that prompt removes it by
		/// overriding this.
		/// </summary>
		public virtual void  addEraseGameConfirmationBackground()
		{
		}

		public virtual void  removeEraseGameConfirmationBackground()
		{
		}

		/// <summary>
		/// The base answer is that no saved game exists; subclasses override it.
		/// </summary>
		protected internal virtual bool checkForSavedGame()
		{
			return false;
		}
		
		/// <summary>Show the quit game confirmation as an overlay.  Sets up for call to 
		/// resetGame (from state_quit_game_confirmation). 
		/// </summary>
		protected internal virtual void  initStateQuitGameConfirmation()
		{
			// Remembers the current state so that cancelling can restore it. The question label
			// uses id 0; yes gets ID_QUIT at the bottom right and no gets ID_CANCEL_QUIT at the
			// bottom left. With softkey labels on, the "#" and "*" prefixes match keyDown, where
			// POUND confirms and STAR cancels.
			previous_state = state;
			state = STATE_QUIT_GAME_CONFIRMATION;
			scene_confirm = new Scene(0, 0, Movie.width, Movie.height);
			Sprite label = movie.createTextMessage(scene_confirm, movie.getProperty("G_INGAME_QUIT", "Are you sure you want to quit? Unsaved progress will be lost."), 0, 0);
			
			label = movie.createTextMessage(scene_confirm, (MenuMovie.LABEL_SOFTKEYS == false ?movie.getProperty("G_YES", "yes"): "# " +movie.getProperty("G_YES", "yes")), ID_QUIT, 0);
			label.Bottom = MenuMovie.game_height - 1;
			label.Right = MenuMovie.game_width - 1;
			label.observer = this;
			
			label = movie.createTextMessage(scene_confirm, (MenuMovie.LABEL_SOFTKEYS == false ? movie.getProperty("G_NO", "no") :"* " +  movie.getProperty("G_NO", "no")), ID_CANCEL_QUIT, 0);
			label.Bottom = MenuMovie.game_height - 1;
			label.Left = 0;
			label.observer = this;
			
			movie.addSprite(scene_confirm);
		}
		
		protected internal virtual void  endStateQuitGameConfirmation()
		{
			// Kills the dialog scene and removes it from the movie's scene; scene_confirm is null
			// afterwards, so this runs once per dialog.
			scene_confirm.kill();
			movie.Scene.removeSprite(scene_confirm);
			scene_confirm = null;
		}
		
		/// <summary>
		/// Position COMMAND_RIGHT puts the label bottom-right with a "#" prefix. Any other position puts it
		/// bottom-left with "*". Prefixes are added only when LABEL_SOFTKEYS is on.
		/// </summary>
		public Sprite createSoftkeyLabel(Scene parent, int position, string label, short id)
		{
			Sprite result;
			switch (position)
			{
				
				case Movie.COMMAND_LEFT: 
				default: 
					 
					// Subtracting the parent's location converts the corner into the parent's own
					// coordinates, so the label sits in the parent's bottom corner wherever the
					// parent is placed.
					result = movie.createTextMessage(parent, (MenuMovie.LABEL_SOFTKEYS == false)?label: "*"+label, id, 0);
					result.Bottom = parent.Bottom - parent.loc[1];
					result.Left = parent.Left - parent.loc[0];
					break;
				
				
				case Movie.COMMAND_RIGHT: 
					 
					result = movie.createTextMessage(parent, (MenuMovie.LABEL_SOFTKEYS == false)?label: "#"+label, id, 0);
					result.Bottom = parent.Bottom - parent.loc[1];
					result.Right = parent.Right - parent.loc[0];
					break;
				
			}
			return result;
		}
		
		public virtual bool renderHUDBackground(Graphics g, float fh, float fv)
		{
			// The caller passes the draw origin, and everything below is drawn relative to it.
			int x = Movie.Round(fh); // shouldn't need the superclass's camera
			int y = Movie.Round(fv);
			if (actor_hud == null)
			{
				// Fallback background: light lines on odd rows (1, 3, …, 23 for a 24-pixel HUD)
				// across the game width, then an outline rectangle on the outer edge and an inline
				// one a pixel inside it.
				g.SetColor(COLOR_HUD_LIGHT);
				for (int i = 1; i < HUD_SIZE; i = i + 2)
				{
					g.DrawLine(x, y + i, x + MenuMovie.game_width, y + i);
				}
				g.SetColor(COLOR_HUD_OUTLINE);
				g.DrawRect(x, y, MenuMovie.game_width - 1, HUD_SIZE - 1);
				g.SetColor(COLOR_HUD_INLINE);
				g.DrawRect(x + 1, y + 1, MenuMovie.game_width - 3, HUD_SIZE - 3);
			}
			else
			{
				// The HUD image actor is drawn at the band's center point, half the game width and
				// half HUD_SIZE from the origin.
				actor_hud.draw(g, x + MenuMovie.game_width / 2, HUD_SIZE / 2 + y);
			}
			return true;
		}

		/// <summary>Add a text sprite that floats upward from the given point. </summary>
		public Sprite addFloatingText(string text, int x, int y, int channel)
		{
			// Uses the alternative font with the message format. The top is set half the font
			// ascent above y before floatUp starts the motion, and the sprite joins this game's
			// scene on the given channel.
			DrawableGraphicalText dtext = new DrawableGraphicalText(movie.AlternativeGraphicalFont, format_message, text, null);
			Sprite floating = new Sprite(x, y, new Actor(dtext));
			floating.channel = channel;
			floating.Top = y - movie.AlternativeGraphicalFont.Ascent / 2;
			floatUp(floating);
			addSprite(floating);
			return floating;
		}

		public virtual void  floatUp(Sprite sprite)
		{
			// The vertical velocity is a quarter grid cell upward, e.g. −6 at grid 24, with
			// MAX_BOUNCES 0 and CONTINUE mode. The rounded start y is written back after the
			// motion and limits are attached.
			int start_v = Movie.Round(sprite.loc[1]);
			LegacyMotion bounce = new Bounce(sprite, Directions.Vertical);
			bounce.setProperty(LegacyMotion.VELOCITY, -(GRID_SIZE / 4));
			bounce.setProperty(Bounce.MAX_BOUNCES, 0);
			bounce.setProperty(LegacyMotion.MODE, LegacyMotion.CONTINUE);
			sprite.VMotion = bounce;
			sprite.setMotionLimits(0, -GRID_SIZE, Movie.width, 32767);
			sprite.loc[1] = start_v;
		}

		public Sprite addSoftkeyButton(int alignment, string label, int max_width, short id)
		{
			// Builds the label from the default font and message format, then hands it to the
			// Sprite overload.
			DrawableGraphicalText dtext = new DrawableGraphicalText(movie.DefaultGraphicalFont, format_message, label, null);
			return addSoftkeyButton(alignment, new Sprite(new Actor(dtext)), max_width, id);
		}

		public Sprite addSoftkeyButton(int alignment, Sprite label, int max_width, short id)
		{
			Scene button = new Scene();
			button.BgColor = movie.PadColor;
			button.addSprite(label);
			// Padding is two thirds of a grid cell in integer steps: grid 24 gives 24 / 3 × 2 =
			// 16, so a 60-wide label makes a 76-wide button. A max_width of 0 or more is used as
			// given instead. left is −38 for that button, centering the frame horizontally on the
			// button's origin.
			int width = Movie.Round(max_width < 0 ? label.Bounds[2] + GRID_SIZE / 3 * 2 : max_width);
			int height = Movie.Round(label.Bounds[3] + GRID_SIZE / 3 * 2);
			int left = -(width / 2);
			int top = Movie.Round(label.Top - GRID_SIZE / 3);
			// Two frames are drawn: a light one two pixels out and one in the movie's border color
			// one pixel out.
			DrawableRect frame = new DrawableRect(left - 2, top - 2, width + 4, height + 4);
			frame.Fill = false;
			frame.Color = COLOR_HUD_LIGHT;
			button.addSprite(new Sprite(new Actor(frame)));
			frame = new DrawableRect(left - 1, top - 1, width + 2, height + 2);
			frame.Fill = false;
			frame.Color = movie.BorderColor;
			button.addSprite(new Sprite(new Actor(frame)));
			button.ID = id;
			button.observer = this;
			// An alignment of 17 puts the button in the bottom-right corner of the movie, and any
			// other value puts it bottom left. The button is added to the movie, not this game,
			// and reports presses here with its id as observer.
			if (alignment == 17)
			{
				button.Right = Movie.width - 1;
				button.Bottom = Movie.height - 1;
			}
			else
			{
				button.Left = 0;
				button.Bottom = Movie.height - 1;
			}
			movie.addSprite(button);
			return button;
		}
		
		//-------------SpriteObserver Methods-----------

		public virtual void  spriteDied(Sprite sprite)
		{
		}
		/// <summary>
		/// The default observer callbacks either do nothing or return true; subclasses override the
		/// ones they need.
		/// </summary>
		public virtual void  spriteChangedActor(Sprite sprite, Actor actor)
		{
		}
		public virtual void  addToWorld(Sprite sprite, System.Object world)
		{
		}
		public virtual bool update(Sprite sprite)
		{
			return true;
		}
		public virtual bool doCollisionDetection(Sprite sprite)
		{
			return true;
		}
		public virtual bool motionEvent(Sprite sprite, Motion motion, Actions action)
		{
			return true;
		}
		public virtual void  timerEvent(Sprite sprite, int id)
		{
		}
		public virtual bool pointerEvent(Sprite sprite, PointerEvent pe, int event_type, int x, int y)
		{
			// Dispatches presses on the confirmation and saved-game labels by their ID; any other
			// sprite gets false.
			switch (sprite.ID)
			{
				
				case ID_START_NEW: 
					state = 0;
					scene_confirm.kill();
					redrawBorder();
					// redraw hack...
					startNewGame();
					return true;

				case ID_USE_SAVED: 
					state = 0;
					scene_confirm.kill();
					redrawBorder();
					// redraw hack...
					try
					{
						// A resume that throws is logged and replaced by a new game, the same
						// fallback keyDown uses.
						resumeGame();
					}
					catch (System.Exception e)
					{
						MEAT.Platform.Debug(e.ToString());
						Console.Write(e.StackTrace);
						startNewGame();
					}
					return true;  // recovery procedure after a crash
				
				
				
				case ID_QUIT: 
					endStateQuitGameConfirmation();
					movie.resetGame();
					return true;
				
				
				
				case ID_CANCEL_QUIT: 
					endStateQuitGameConfirmation();
					// Cancelling restores the state saved by initStateQuitGameConfirmation and
					// leaves the movie paused.
					state = previous_state;
					movie.pause(true);
					return true;
				
				
				default: 
					return false;
				
			}
		}
		/// <summary>Game-specific routine to validate saved game, assumes header bytes have been popped off. </summary>
		/// <throws>IOException  if something goes wrong and the game should be reset </throws>
		public abstract void  validateSavedGame(BinaryReader @in);
		
		public abstract void  saveGame();
		public abstract override void  resumeGame();
		/// <summary>Turn sound back on. </summary>
		public abstract override void  soundOn();
		/// <summary>Game's main loop.  Must return true if normal loop, false to cancel. </summary>
		public abstract bool loop();
		/// <summary>
		/// keyPressed is reached only from keyDown outside holds and confirmations, while
		/// keyReleased gets every release through keyUp.
		/// </summary>
		public abstract void  keyPressed(int k);
		public abstract void  keyReleased(int k);
		/// <summary>Quit back to main menu, used for overriden key_back. </summary>
		public abstract override bool quitToMainMenu();
		/// <summary>Use to load sounds created specifically to inintialize game. </summary>
		public abstract override void  loadSounds();
		/// <summary>Implement start game procedure. </summary>
		public abstract override void  startGame();
		/// <summary>Use for starting game after erasing saved game.  Important! </summary>
		public abstract void  startNewGame();
		
		/// <summary>Custom Border.  Good for light background to make things more 
		/// visible. Just return null if none is needed. 
		/// </summary>
		public abstract Drawable Border
		{
			// initBorder wraps the returned Drawable in an Actor and Sprite inside the border
			// scene.
			get;
			
		}
	}
}
