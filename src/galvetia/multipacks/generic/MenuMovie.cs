/*
 * Runs a game's front end on the MEAT framework: it picks a layout grid from the screen size, then
 * drives a mode-based state machine of language choice, ad-sell and upsell screens, main menu,
 * options popup, instructions, about, highscores and confirmation dialogs, and hands control to a
 * GenericGame scene that a subclass supplies. setScene builds the scene for a mode and records it
 * in mode, and keyDown, pointerEvent, loop, timerEvent and spriteDied all switch on that value to
 * route input and timed events. Tearing down a game and returning to the menu are deferred through
 * the reset_game and enter_main_menu flags, which loop checks each frame. Pausing moves the
 * running game into paused_game while the options menu is shown. Settings, highscores, play counts
 * and play time go to platform storage as fixed binary layouts that their load methods read back
 * in the same order, and all text comes from a property table with per-language key suffixes.
 */
namespace com.galvetia.multipacks.generic {
	using com.alremex.meat;
	using com.alremex.meat.legacy;
	using com.alremex.meat.gameutil;
	using com.alremex.meat.motion;
	using com.alremex.meat.java;
	
	using Object = System.Object;
	using Vector = com.alremex.meat.java.Vector;
	/// <summary>
	/// Abstract base for a game. The subclass supplies the game scenes, their names, their continue
	/// rules and the menu background. This class observes its own sprites and acts as parent of the
	/// scrolling menus it creates.
	/// </summary>
	public abstract class MenuMovie:Movie, SpriteObserver, ScrollingMenuParent {
		/// <summary>
		/// Called from endSceneMainMenu so the subclass can release whatever addMenuBackground
		/// created.
		/// </summary>
		public abstract void flushMenuBackground();
		/// <summary>
		/// Returns the scene for a game index. initSceneStartGame makes it current_scene, and
		/// setScene then adds it and starts or resumes it. Elsewhere current_scene and paused_game
		/// are cast back to GenericGame.
		/// </summary>
		public abstract GenericGame getGame(int game);
		/// <summary>
		/// The returned name is used as the storage name for saved games and as the key prefix for
		/// texts, e.g. '&lt;name&gt;0', '&lt;name&gt;1' for instruction pages and
		/// '&lt;name&gt;AboutText' for the about screen.
		/// </summary>
		public abstract string getGameName(int game);
		/// <summary>
		/// When true, the first option reads 'new game', and 'continue game' is offered if the
		/// stored game passes validateSavedGame.
		/// </summary>
		public abstract bool hasContinue(int game);
		
		/// <summary>
		/// Last score submitted to the gaming platform. It is persisted as the final Int32 of the
		/// save_game record, so a score is only submitted again when the local best rises above it.
		/// </summary>
		private MEATGamingPlatform gaming_platform;
		private int gaming_platform_highscore;
		
		public const int ORIENTATION_PORTRAIT = 0;
		public const int ORIENTATION_LANDSCAPE = 1;
		public bool fx_active = false;
		public bool music_active = false;
		/// <summary>
		/// Chooses which threshold table initGridSize uses, so it must be set before the
		/// constructor runs.
		/// </summary>
		public static int orientation = ORIENTATION_PORTRAIT;
		/// <summary>
		/// Base layout unit in pixels, set by initGridSize to 8, 12, 18, 24, 36, 48, 72 or 96.
		/// Layout sizes, fonts, arrow cells, fixed-point scale and the resource folder are all
		/// derived from it.
		/// </summary>
		public static int GRID_SIZE;
		public static int HUD_SIZE;
		/// <summary>
		/// After a rate-me prompt the next one becomes due this many plays later. At most
		/// MAX_RATEME_PROMPTS prompts are shown, and showRatingsPage pushes the count past that
		/// limit.
		/// </summary>
		public const int RATEME_PROMPT_INC = 8;
		public const int MAX_RATEME_PROMPTS = 3;
		public const int ADSELL_FIRST_PROMPT = 10;
		/// <summary>
		/// setScene shows the ad-sell screen when the play count equals next_adsell_prompt, then
		/// advances the target by this step, e.g. 20, 40, 60.
		/// </summary>
		public const int ADSELL_PROMPT_INC = 20;
		public static string splash1_filename = "splash_1.png";
		public static string splash2_filename = "splash_2.png";
		public static int game_width = -1;
		public static int game_height = -1;
		public static int SRC_ARROW_WIDTH;
		public static int SRC_ARROW_HEIGHT;
		
		public static string GMG_MODE = "";
		public static string GMG_URL = "";
		public static string RATEME_MODE = "";
		public static string RATEME_URL = "";
		
		/// <summary>
		/// Total allowed play time in milliseconds. Zero or less disables tracking, storage and the
		/// limit. When positive, starting a game, opening the main menu and addOptions check
		/// playtimeRemaining and redirect to the upsell screen once nothing is left.
		/// </summary>
		public static long PLAYTIME_RESTRICTION = -1;
		public static bool ADSELL = false;
		public static bool UPSELL = false;
		
		public static bool rateme_displayed = false;
		/// <summary>
		/// Start of the current play period in Unix milliseconds. It is reset when a game starts or
		/// continues, and savePlaytimeStamp adds the time elapsed since it to playtimestamp.
		/// </summary>
		public static long launchtimestamp = DateTimeHelperClass.CurrentUnixTimeMillis();
		
		public static readonly bool TOUCHSCREEN_SUPPORTED = true;
		public static readonly bool QWERTY_SUPPORTED = false;
		public static readonly bool KEYPAD_SUPPORTED = true;
		
		public static readonly bool LANDSCAPE_WARNING = true;
		public static bool LSK_PAUSE = false;
		
		public static readonly bool DEBUG = false;
		
		protected internal string get_more_games_url = "";
		protected internal string rateme_url = "";
		
		public static readonly bool MULTILINGUAL = true;
		public static readonly int OPTIONS_MENU_TYPE = 1;
		public static readonly bool USE_HIGHSCORE_AGENT = true;
		public static int VISIBLE_MENU_OPTIONS = -1;
		public static bool BORDER_POINTER_EVENTS = false;
		/// <summary>
		/// Play count at which the next rate-me prompt is due. It is saved together with the play
		/// count and reset to 0 when a newer version is running than the one rated.
		/// </summary>
		public static int next_rateme_prompt;
		public static int n_rateme_prompts = 0;
		public static float last_version_rated = 0f;
		
		public static int next_adsell_prompt;
		public static int n_adsell_prompts = 0;
		
		/// <summary>
		/// Number of launches, incremented once per setup. It is stored alongside the rate-me and
		/// ad-sell counters in the 'PlaycountStamp' record.
		/// </summary>
		public static int playcountstamp = 0;
		public static long playtimestamp = 0;
		
		public static com.alremex.meat.MEATColor MENU_BACKGROUND_COLOUR = null;
		public static com.alremex.meat.MEATColor MENU_BACKGROUND_OUTLINE_COLOUR = null;
		public static int MENU_SCROLL_MODE = 1;
		/// <summary>
		/// This initialiser runs while GRID_SIZE still holds its default, so the constructor
		/// assigns the value again once initConstants has chosen the grid.
		/// </summary>
		public static int MENU_POPUP_BOTTOM = Movie.height - GRID_SIZE;
		public static int FORMAT_MENU_ALIGNMENT = 1;
		public static int FORMAT_MENU_BUTTON_SPACING = 0;
		public static int FORMAT_MENU_BUTTON_MARGIN = GRID_SIZE / 4;
		public static int FORMAT_MENU_BASELINE_SHIFT = GRID_SIZE / 4;
		
		public static int HIGHSCORE_MARGIN_BOTTOM = 0;
		public static int HIGHSCORE_MARGIN_LEFT = 2;
		public static int N_HIGHSCORE_DIGITS = 7;
		public static MEATColor HIGHSCORE_BACKGROUND_COLOUR = MEATColor.Black;
		
		public static bool DEFAULT_SOUND_OFF = false;
		
		public static bool LABEL_SOFTKEYS = true;
		public static bool GRAPHICAL_HIGHSCORES = true;
		public static bool BUTTON_HIGHSCORES = true;
		public static bool GET_MORE_GAMES = false;
		public static bool RATE_ME = true;
		public static bool INGAME_INSTRUCTIONS = true;
		
		public static readonly byte FLASH_FREQ = ScrollingMenu.FLASH_FREQ;
		
		internal static int AUDIO_MOVE = - 1;
		internal static int AUDIO_SELECT = - 1;
		public static readonly MEATColor MENU_JNGG_COLOR = new MEATColor(0, 0, 24);
		
		public readonly static int OPTION_WIDTH = - 8;
		public readonly static int OPTION_HEIGHT = - 1;
		public readonly static int SHADOW_WIDTH = 0;
		public readonly static int BUTTON_COLS = 1;
		public readonly static int BUTTON_ROWS = 1;
		
		/// <summary>
		/// Sprite IDs for the touch hotspots and language buttons. pointerEvent(Sprite, ...)
		/// switches on them to turn touches into key presses or language selections.
		/// </summary>
		public const short ID_HOTSPOT_LEFT = 12032;
		public const short ID_HOTSPOT_RIGHT = 12033;
		public const short ID_HOTSPOT_UP = 12034;
		public const short ID_HOTSPOT_DOWN = 12035;
		public const short ID_HOTSPOT_FIRE = 12036;
		public const short ID_MENU_ICON = 12037;
		public const short ID_LANGUAGE_EN = 12041;
		public const short ID_LANGUAGE_FR = 12042;
		public const short ID_LANGUAGE_IT = 12043;
		public const short ID_LANGUAGE_DE = 12044;
		public const short ID_LANGUAGE_ES = 12045;
		public const short ID_LANGUAGE_CN = 12046;
		
		/// <summary>
		/// IDs that setSelection, select and timerEvent use to tell the menus, the static options
		/// menu and the highscore scene apart.
		/// </summary>
		private const short ID_MENU_BUTTON = 12046;
		private const short ID_MENU_OPTIONS = 12047;
		private const short ID_MENU_INSTRUCTIONS = 12048;
		private const short ID_OPTION_ARROWS = 12049;
		private const short ID_OPTIONS_STATIC_MENU = 12050;
		protected internal const short ID_OPTIONS_DEACTIVATE = 12051;
		protected internal const short ID_HIGHSCORES = 12052;
		protected internal const short ID_MOVIE = 12053;
		/// <summary>
		/// Set while an up or down touch strip is pressed and cleared on release. loop treats them
		/// like held UP and DOWN keys to keep scrolling instruction pages.
		/// </summary>
		private bool touchscreen_up_held = false;
		private bool touchscreen_down_held = false;
		
		/// <summary>
		/// Values compared with getGameAction's result to detect the left and right soft keys in
		/// the upsell, rate-me and confirmation screens.
		/// </summary>
		private const int ACTION_SOFT_LEFT = 15;
		private const int ACTION_SOFT_RIGHT = 17;
		
		public static int LAYOUT_BUTTON_VERTICAL = - 1;
		
		public static int LAYOUT_LANGUAGE_BUTTON_WIDTH;
		public static int LAYOUT_LANGUAGE_BUTTON_HEIGHT;
		public static int LAYOUT_LANGUAGE_BUTTON_PADDING;
		public static int LAYOUT_PAUSE_HOTSPOT_WIDTH;
		public static int LAYOUT_PAUSE_HOTSPOT_HEIGHT;
		public static int LAYOUT_MESSAGE_PADDING;
		
		/// <summary>
		/// Length of the OptionsIcons array. setup adds one when get-more-games stays enabled.
		/// </summary>
		public static int N_OPTIONS = 8;
		// for multiple game instances
		public static readonly int N_GAMES = 1;
		public readonly static int HALF_GRID_SIZE = GRID_SIZE / 2;
		public readonly static int GRID_SIZE_50_PERCENT = GRID_SIZE / 2;
		public readonly static int GRID_SIZE_150_PERCENT = (GRID_SIZE + GRID_SIZE / 2);
		public readonly static int GRID_SIZE_75_PERCENT = (GRID_SIZE_150_PERCENT / 2);
		public readonly static int INSTRUCTIONS_H_MARGIN = GRID_SIZE;
		public int selected_option = 0;
		public int n_options;
		public int selected_game = 0;
		public int selected_row = 0;
		public int selected_col = 0;
		public int hiscore_v_offset = 0;
		public int hiscore_h_offset = 0;
		public static bool ABOUT_SCREEN = false;
		public static int MUSIC_VOLUME = 50;
		public static int FX_VOLUME = 100;
		/// <summary>
		/// Maps property keys to texts. getProperty creates it lazily and fills it from
		/// Properties.xml on first use.
		/// </summary>
		public System.Collections.Hashtable properties;
		/// <summary>
		/// Best score per game, N_GAMES entries. They are written first in the save_game record and
		/// read back in the same order.
		/// </summary>
		public int[] hiscores = new int[N_GAMES];
		/// <summary>
		/// Chunk size for resourceToByteArray. A read shorter than this ends the copy.
		/// </summary>
		internal static int blocksize = 1024;
		public static bool MESSAGE_OUTLINES = false;
		/// <summary>
		/// Dialog colours shared by createTextMessage and the language buttons. setSelection
		/// reassigns three of them from the overridable getters, and the confirmation screens reset
		/// them to these values.
		/// </summary>
		public static MEATColor text_color = MEATColor.FromIntArray(new int[]{243, 172, 0});
		public static MEATColor pad_color = MEATColor.FromIntArray(new int[]{242, 95, 9});
		public static MEATColor border_color = MEATColor.FromIntArray(new int[]{168, 194, 196});
		public static MEATColor outline_color = MEATColor.FromIntArray(new int[]{67, 41, 23});
		public static MEATColor default_padding = MEATColor.FromIntArray(new int[]{GRID_SIZE / 4, GRID_SIZE / 4, GRID_SIZE / 4, GRID_SIZE / 4});
		public static readonly MEATColor i_bg_color = MEATColor.FromIntArray(new int[]{242, 95, 9});
		public static readonly MEATColor i_text_color = MEATColor.FromIntArray(new int[]{243, 172, 0});
		private ScrollingMenu menu_buttons;
		private StaticMenu menu_options;
		private ScrollingMenu menu_instructions;
		public Actor options_actor;
		protected internal Actor actor_menu_icon;
		public Actor button_actor;
		public Actor hiscore_actor;
		public Image[] hiscore_images;
		public Actor hiscore_digits_actor;
		public Actor best_actor;
		private Actor[] actor_options_icons;
		public Actor[] arrow_actors;
		/// <summary>
		/// Declared as object but set to a HighscoreAgent in setup. Every use casts it back.
		/// </summary>
		public object highscore_agent;
		public Drawable[] options;
		public int options_v = Movie.height - GRID_SIZE * 2 - OPTION_HEIGHT / 2;
		/// <summary>
		/// Deferred-work flags. endSceneStartGame sets enter_main_menu and resetGame sets
		/// reset_game, and loop consumes both at its start, so the teardown runs from loop rather
		/// than inside the caller.
		/// </summary>
		private bool enter_main_menu = false;
		private bool reset_game = false;
		private bool cancel_choice = false;
		private bool music_playing = false;
		private bool loaded_properties = false;
		/// <summary>
		/// Clip rectangle saved while the landscape warning or the pause menu forces a full-screen
		/// clip, and restored when they end.
		/// </summary>
		private MEATRectangle cached_clip;
		/// <summary>
		/// Pointer position from the previous event, used to measure drag distance for swipes.
		/// swipe blocks a second page turn until the next press.
		/// </summary>
		private int last_pointer_x;
		private int last_pointer_y;
		private bool swipe = false;
		/// <summary>
		/// Scene for the active mode: a menu container, dialog, instructions page, language chooser
		/// or the running GenericGame.
		/// </summary>
		public Scene current_scene;
		private Scene scene_highscores;
		internal DrawableText debug_text;
		internal Sprite debug_sprite;
		internal string debug_string_this = "";
		/// <summary>
		/// Holds the game while the pause menu is open. When non-null, it changes which options the
		/// menu offers and where instructions and the about screen return to.
		/// </summary>
		public Scene paused_game = null;
		private Scene scene_instructions;
		private Scene scene_instructions_background;
		private Scene scene_quit;
		public static MEATColor previous_bg_color = null;
		private int instructions_page;
		private int n_instructions;
		private Vector instructions;
		private Actor instructions_actor;
		private Image instructions_image;
		private Sprite instructions_sprite;
		private Scene instructions_arrows;
		private Sprite instructions_up_arrow;
		private Sprite instructions_down_arrow;
		private Sprite instructions_left_arrow;
		private Sprite instructions_right_arrow;
		/// <summary>
		/// Height of the current instruction page's content plus one grid of spacing, set by
		/// addInstructions. Scrolling and the scroll arrows only act when it exceeds the screen
		/// height less two grids.
		/// </summary>
		private float instructions_text_height;
		public static MEATColor instructions_bg_color = null;
		public static MEATColor instructions_text_color = null;
		public static int BUTTON_WIDTH;
		public static int BUTTON_HEIGHT;
		public static int FP_GRID_SIZE;
		public static int FP_START_VEL;
		public static int FP_ACCELERATE;
		public static int FP_SCALE;
		public static float fp_scale;
		/// <summary>
		/// Values of mode. Scenes built by setScene get their mode as ID, which lets spriteDied,
		/// timerEvent and pointerEvent recognise splash, ad-sell and upsell scenes.
		/// </summary>
		public const byte MODE_SPLASH_1 = 101;
		public const byte MODE_SPLASH_2 = 102;
		public const byte MODE_MAIN_MENU = 103;
		public const byte MODE_INSTRUCTIONS = 104;
		public const byte MODE_START_GAME = 107;
		public const byte MODE_ABOUT_SCREEN = 108;
		public const byte MODE_CONTINUE_GAME = 109;
		public const byte MODE_BUTTON_SELECT = 110;
		public const byte MODE_OPTION_SELECT = 111;
		public const byte MODE_QUIT_CONFIRMATION = 112;
		public const byte MODE_HIGHSCORES = 113;
		public const byte MODE_REGISTER_SCORE = 114;
		public const byte MODE_LANDSCAPE_NOT_SUPPORTED = 115;
		public const byte MODE_SELECT_LANGUAGE = 116;
		public const byte MODE_GMG_CONFIRMATION = 117;
		public const byte MODE_STARTUP_ERROR = 118;
		public const byte MODE_ADSELL = 119;
		public const byte MODE_UPSELL = 120;
		public const byte MODE_RATE_ME = 121;
		/// <summary>
		/// IDs passed to StaticMenu.addOption and received back by activateOption when an option is
		/// chosen.
		/// </summary>
		public const int OPTION_START_GAME = 0;
		public const int OPTION_CONTINUE_GAME = 1;
		public const int OPTION_INSTRUCTIONS = 2;
		public const int OPTION_SOUND_IS_ON = 3;
		public const int OPTION_CANCEL_CHOICE = 4;
		public const int OPTION_QUIT_ALL = 5;
		public const int OPTION_SOUND_IS_OFF = 6;
		public const int OPTION_ABOUT_SCREEN = 7;
		public const int OPTION_TOGGLE_MUSIC = 8;
		public const int OPTION_HIGHSCORES = 9;
		public const int OPTION_GET_MORE_GAMES = 10;
		public const int OPTION_TOGGLE_FX = 11;
		public const int OPTION_RATE_APP = 12;
		/// <summary>
		/// Indices into arrow_actors, filled by initArrowActors.
		/// </summary>
		public const byte ARROW_UP = 0;
		public const byte ARROW_LEFT = 1;
		public const byte ARROW_DOWN = 2;
		public const byte ARROW_RIGHT = 3;
		/// <summary>
		/// Indices into the OptionsIcons array used when options are added.
		/// </summary>
		public const int ICON_START_GAME = 0;
		public const int ICON_CONTINUE_GAME = 1;
		public const int ICON_INSTRUCTIONS = 2;
		public const int ICON_SOUND = 3;
		public const int ICON_ABOUT_GAME = 4;
		public const int ICON_QUIT_GAME = 5;
		public const int ICON_CANCEL_CHOICE = 6;
		public const int ICON_HIGHSCORES = 7;
		/// <summary>
		/// IDs of timed events. select schedules them on the chosen game button or option sprite,
		/// and timerEvent acts on them.
		/// </summary>
		public const byte EVENT_OPTIONS_ACTIVATE = 18;
		public const byte EVENT_INIT_OPTIONS = 15;
		public const byte ID_BUTTON_SPRITE = 14;
		public const byte ID_OPTIONS_SPRITE = 16;
		/// <summary>
		/// Channels for menu sprites. setFlag(CHANNEL_OPTIONS, false) disables the paused game or
		/// the scene behind the landscape warning, and true re-enables it.
		/// </summary>
		public const int CHANNEL_BUTTONS = 512;
		public const int CHANNEL_OPTIONS = 1024;
		public const int MENU_STATIC = 0x0001;
		public const int MENU_SCROLLING = 0x0002;
		private Scene scene_lns;
		private Sprite sprite_language_highlight;
		private Vector sprites_language_buttons;
		/// <summary>
		/// Suffix of the chosen language, such as '_EN' or '_FR', which is appended to property
		/// keys when text is translated. It stays null until the first language button is built.
		/// </summary>
		public string language_suffix;
		/// <summary>
		/// Restored from the save_game record by loadHiscores and used by the language chooser to
		/// preselect the saved language.
		/// </summary>
		public short language_id = ID_LANGUAGE_EN;
		private int selected_language_index;
		internal MEATRectangle language_text_bounds = null;
		internal MEATRectangle language_button_bounds = null;
		protected internal const byte EVENT_REMOVE_HIGHSCORES = 126;
		protected internal const byte EVENT_UPSELL_COUNTDOWN = 125;
		private const short ID_YES = 25071;
		private const short ID_NO = 25072;
		internal Sprite button_upsell_countdown = null;
		/// <summary>
		/// Seconds-style count shown on the upsell screen. It starts at 5, and dismissal is only
		/// accepted once it reaches 0.
		/// </summary>
		internal int upsell_countdown;
		private Image image_options;
		internal int system_font_baseline_position;
		public static System.Collections.Hashtable resources;
		public static MEATColor bg_color;
		/// <summary>
		/// Current mode, 0 before the first setScene. activateOption briefly sets it to
		/// EVENT_OPTIONS_ACTIVATE, a value no MODE_ constant uses, so key presses go to
		/// customModeKeyDown while an option is being carried out.
		/// </summary>
		public int mode = 0;
		public int previous_mode;
		protected internal GraphicalFont font_alt = null;
		protected internal GraphicalFont font_text = null;
		protected internal ParagraphFormat format_text = null;
		private string resource_path = null;
		/// <summary>
		/// Full-screen bounds handed through Bounds to the menus this class parents.
		/// </summary>
		private int[] bounds = new int[]{0, 0, Movie.width, Movie.height};
		
		/// <summary>
		/// initConstants must run first, because MENU_POPUP_BOTTOM depends on the GRID_SIZE it
		/// chooses.
		/// </summary>
		public MenuMovie(int width, int height):base(width, height) {
			initConstants();
			MENU_POPUP_BOTTOM = Movie.height - GRID_SIZE;
			GenericDrawableText.text_colour = new int[]{243, 172, 0};
		}
		
		/// <summary>
		/// Sets every grid-derived static. The ad banner is initialised before initGameSize,
		/// because that method subtracts the height of a loaded, shown banner. The fixed-point
		/// values are ratios of the grid to 18, e.g. at grid 18 FP_SCALE is FP.ONE and fp_scale is
		/// 1.0, while at grid 36 both are 2.
		/// </summary>
		protected internal virtual void  initConstants() {
			MEAT.Platform.Ads.InitBanner("YOUR_BANNER_AD_UNIT_ID");
			MEAT.Platform.Ads.LoadInterstitial("YOUR_INTERSTITIAL_AD_UNIT_ID");
			initGridSize();
			FP_GRID_SIZE = FP.toFP(GRID_SIZE);
			// One and a half grids per unit, e.g. grid 18 gives a start velocity of 12 in fixed
			// point, and FP_ACCELERATE below gives 4.5.
			FP_START_VEL = FP.div(FP_GRID_SIZE, FP.ONE + FP.HALF);
			FP_ACCELERATE = FP.div(FP_GRID_SIZE, FP.toFP(4));
			FP_SCALE = FP.div(FP_GRID_SIZE, FP.toFP(18));
			fp_scale = GRID_SIZE / 18f;
			FORMAT_MENU_BUTTON_MARGIN = GRID_SIZE / 4;
			FORMAT_MENU_BASELINE_SHIFT = GRID_SIZE / 4;
			// Placeholder button size. ButtonDrawables overwrites both values with the tile size
			// cut from buttons.png.
			BUTTON_WIDTH = GRID_SIZE * 8;
			BUTTON_HEIGHT = GRID_SIZE * 11;
			initGameSize();
			// Per-grid layout table. Case 24 shares its block with default, so any grid size not
			// listed gets the 24 layout. C# matches cases by value, so the cases written after
			// default are still reached. The pause hotspot is always a quarter of the display in
			// each direction, e.g. 120 by 200 on a 480 by 800 display.
			switch (GRID_SIZE) {
				
				case 8: 
					LAYOUT_LANGUAGE_BUTTON_WIDTH = 60;
					LAYOUT_LANGUAGE_BUTTON_HEIGHT = 16;
					LAYOUT_LANGUAGE_BUTTON_PADDING = 2;
					LAYOUT_PAUSE_HOTSPOT_WIDTH = Movie.display_width / 4;
					LAYOUT_PAUSE_HOTSPOT_HEIGHT = Movie.display_height / 4;
					SRC_ARROW_WIDTH = 9;
					SRC_ARROW_HEIGHT = 9;
					LAYOUT_MESSAGE_PADDING = 2;
					FORMAT_MENU_BASELINE_SHIFT = 1;
					break;
				
				case 12: 
					LAYOUT_LANGUAGE_BUTTON_WIDTH = 80;
					LAYOUT_LANGUAGE_BUTTON_HEIGHT = 24;
					LAYOUT_LANGUAGE_BUTTON_PADDING = 3;
					LAYOUT_PAUSE_HOTSPOT_WIDTH = Movie.display_width / 4;
					LAYOUT_PAUSE_HOTSPOT_HEIGHT = Movie.display_height / 4;
					SRC_ARROW_WIDTH = 13;
					SRC_ARROW_HEIGHT = 13;
					LAYOUT_MESSAGE_PADDING = 4;
					FORMAT_MENU_BASELINE_SHIFT = 3;
					break;
				
				case 18: 
					LAYOUT_LANGUAGE_BUTTON_WIDTH = 120;
					LAYOUT_LANGUAGE_BUTTON_HEIGHT = 24;
					LAYOUT_LANGUAGE_BUTTON_PADDING = 4;
					LAYOUT_PAUSE_HOTSPOT_WIDTH = Movie.display_width / 4;
					LAYOUT_PAUSE_HOTSPOT_HEIGHT = Movie.display_height / 4;
					SRC_ARROW_WIDTH = 17;
					SRC_ARROW_HEIGHT = 17;
					LAYOUT_MESSAGE_PADDING = 6;
					FORMAT_MENU_BASELINE_SHIFT = 5;
					break;
				
				case 24: 
				default: 
					LAYOUT_LANGUAGE_BUTTON_WIDTH = 180;
					LAYOUT_LANGUAGE_BUTTON_HEIGHT = 48;
					LAYOUT_LANGUAGE_BUTTON_PADDING = 4;
					LAYOUT_PAUSE_HOTSPOT_WIDTH = Movie.display_width / 4;
					LAYOUT_PAUSE_HOTSPOT_HEIGHT = Movie.display_height / 4;
					SRC_ARROW_WIDTH = 21;
					SRC_ARROW_HEIGHT = 21;
					LAYOUT_MESSAGE_PADDING = 8;
					FORMAT_MENU_BASELINE_SHIFT = 6;
					break;
				
				case 36: 
					LAYOUT_LANGUAGE_BUTTON_WIDTH = 240;
					LAYOUT_LANGUAGE_BUTTON_HEIGHT = 72;
					LAYOUT_LANGUAGE_BUTTON_PADDING = 8;
					LAYOUT_PAUSE_HOTSPOT_WIDTH = Movie.display_width / 4;
					LAYOUT_PAUSE_HOTSPOT_HEIGHT = Movie.display_height / 4;
					SRC_ARROW_WIDTH = 34;
					SRC_ARROW_HEIGHT = 34;
					LAYOUT_MESSAGE_PADDING = 12;
					FORMAT_MENU_BASELINE_SHIFT = 10;
					break;
				
				case 48: 
					LAYOUT_LANGUAGE_BUTTON_WIDTH = 360;
					LAYOUT_LANGUAGE_BUTTON_HEIGHT = 96;
					LAYOUT_LANGUAGE_BUTTON_PADDING = 8;
					LAYOUT_PAUSE_HOTSPOT_WIDTH = Movie.display_width / 4;
					LAYOUT_PAUSE_HOTSPOT_HEIGHT = Movie.display_height / 4;
					SRC_ARROW_WIDTH = 42;
					SRC_ARROW_HEIGHT = 42;
					LAYOUT_MESSAGE_PADDING = 16;
					FORMAT_MENU_BASELINE_SHIFT = 12;
					break;
				
				case 72: 
					LAYOUT_LANGUAGE_BUTTON_WIDTH = 480;
					LAYOUT_LANGUAGE_BUTTON_HEIGHT = 144;
					LAYOUT_LANGUAGE_BUTTON_PADDING = 16;
					LAYOUT_PAUSE_HOTSPOT_WIDTH = Movie.display_width / 4;
					LAYOUT_PAUSE_HOTSPOT_HEIGHT = Movie.display_height / 4;
					SRC_ARROW_WIDTH = 68;
					SRC_ARROW_HEIGHT = 68;
					LAYOUT_MESSAGE_PADDING = 24;
					FORMAT_MENU_BASELINE_SHIFT = 16;
					break;
				
				case 96: 
					LAYOUT_LANGUAGE_BUTTON_WIDTH = 720;
					LAYOUT_LANGUAGE_BUTTON_HEIGHT = 192;
					LAYOUT_LANGUAGE_BUTTON_PADDING = 16;
					LAYOUT_PAUSE_HOTSPOT_WIDTH = Movie.display_width / 4;
					LAYOUT_PAUSE_HOTSPOT_HEIGHT = Movie.display_height / 4;
					SRC_ARROW_WIDTH = 84;
					SRC_ARROW_HEIGHT = 84;
					LAYOUT_MESSAGE_PADDING = 32;
					FORMAT_MENU_BASELINE_SHIFT = 24;
					break;
				}
		}
		
		/// <summary>
		/// Must run before anything that reads GRID_SIZE. The branch depends only on the static
		/// orientation, not on the actual screen shape.
		/// </summary>
		public virtual void  initGridSize() {
			if (orientation == ORIENTATION_PORTRAIT) {
				initGridSizePortrait();
			} else {
				initGridSizeLandscape();
			}
		}
		
		/// <summary>
		/// Takes the first row whose width or height limit the screen falls below, so the dimension
		/// that is small relative to its limit decides. For 320 by 480: 320 is not below 320 and
		/// 480 is not below 420, but 320 is below 480, giving 24.
		/// </summary>
		public virtual void  initGridSizePortrait() {
			if (Movie.width < 176 || Movie.height < 200) {
				GRID_SIZE = 8;
			} else if (Movie.width < 240 || Movie.height < 270) {
				GRID_SIZE = 12;
			} else if (Movie.width < 320 || Movie.height < 420) {
				GRID_SIZE = 18;
			} else if (Movie.width < 480 || Movie.height < 600) {
				GRID_SIZE = 24;
			} else if (Movie.width < 640 || Movie.height < 840) {
				GRID_SIZE = 36;
			} else if (Movie.width < 960 || Movie.height < 1080) {
				GRID_SIZE = 48;
			} else if (Movie.width < 1280 || Movie.height < 1680) {
				GRID_SIZE = 72;
			} else {
				GRID_SIZE = 96;
			}
		}
		
		/// <summary>
		/// Same table with width and height swapped, e.g. a screen 480 wide and 320 high gives 24.
		/// </summary>
		public virtual void  initGridSizeLandscape() {
			if (Movie.height < 176 || Movie.width < 200) {
				GRID_SIZE = 8;
			} else if (Movie.height < 240 || Movie.width < 270) {
				GRID_SIZE = 12;
			} else if (Movie.height < 320 || Movie.width < 420) {
				GRID_SIZE = 18;
			} else if (Movie.height < 480 || Movie.width < 600) {
				GRID_SIZE = 24;
			} else if (Movie.height < 640 || Movie.width < 840) {
				GRID_SIZE = 36;
			} else if (Movie.height < 960 || Movie.width < 1080) {
				GRID_SIZE = 48;
			} else if (Movie.height < 1280 || Movie.width < 1680) {
				GRID_SIZE = 72;
			} else {
				GRID_SIZE = 96;
			}
		}
		
		/// <summary>
		/// Computes the play area from the movie size, HUD and ad banner, and logs the resulting
		/// sizes and the platform version.
		/// </summary>
		protected internal void  initGameSize() {
			MEAT.Platform.Debug("Init Game Size");
			HUD_SIZE = 0;
			game_width = - 1;
			game_height = - 1;
			if (game_width > Movie.width) {
				game_width = Movie.width;
			}
			if ((game_height + HUD_SIZE) > Movie.height) {
				game_height = Movie.height - HUD_SIZE;
			}
			// The play area ends up as the full movie width and the movie height less HUD_SIZE,
			// which is zero here.
			game_width = Movie.width;
			game_height = Movie.height - HUD_SIZE;
			
			// A banner only reduces the height when it is both loaded and shown, e.g. 800 high
			// with a 50 px banner gives 750.
			int banner_height = 0;
			if (MEAT.Platform.Ads.BannerLoaded && MEAT.Platform.Ads.BannerIsShown) {
				banner_height = (int) MEAT.Platform.Ads.BannerHeight;
			}
			
			game_height -= banner_height;
			
			MEAT.Platform.Debug("Init Game Size, Banner Height Is " + MEAT.Platform.Ads.BannerHeight);
			
			MEAT.Platform.Debug("***********************************************");
			MEAT.Platform.Debug("Movie Width is:" + Movie.width);
			MEAT.Platform.Debug("Movie Height is:" + Movie.height);
			MEAT.Platform.Debug("Game Width is:" + game_width);
			MEAT.Platform.Debug("Game Height is:" + game_height);
			MEAT.Platform.Debug("HUD Size is:" + HUD_SIZE);
			MEAT.Platform.Debug("Grid Size Is " + GRID_SIZE);
			MEAT.Platform.Debug("Version Is " + MEAT.Platform.Version + "(" + MEAT.Platform.VersionNumber + ")");
			MEAT.Platform.Debug("***********************************************");
		}
		
		/// <summary>
		/// Counts one launch and stores it immediately together with the other counters.
		/// </summary>
		public static void  incPlaycountStamp() {
			playcountstamp++;
			savePlaycountStamp();
		}
		
		/// <summary>
		/// Writes five Int32 values (play count, next rate-me play, rate-me prompts shown, next
		/// ad-sell play, ad-sell prompts shown) followed by a Single for the last rated version.
		/// loadPlaycountStamp reads them in the same order. Storage errors are logged and
		/// swallowed, and the values are logged either way.
		/// </summary>
		public static void  savePlaycountStamp() {
			MEAT.Platform.Debug("=== Save Playcount Stamp... ");
			
			try {
				System.IO.MemoryStream bytestream = new System.IO.MemoryStream();
				System.IO.BinaryWriter writer = new System.IO.BinaryWriter(bytestream);
				writer.Write(playcountstamp);
				writer.Write(next_rateme_prompt);
				writer.Write(n_rateme_prompts);
				writer.Write(next_adsell_prompt);
				writer.Write(n_adsell_prompts);
				writer.Write(last_version_rated);
				writer.Close();
				saveGame("PlaycountStamp", bytestream.ToArray());
			} catch (System.Exception ex) {
				MEAT.Platform.Debug(ex.ToString());
				System.Console.Write(ex.StackTrace);
			}
			
			MEAT.Platform.Debug("Playcount: " + playcountstamp);
			MEAT.Platform.Debug("Next Rate Me: " + next_rateme_prompt);
			MEAT.Platform.Debug("Rate Me Prompts: " + n_rateme_prompts);
			MEAT.Platform.Debug("Next Adsell Prompt: " + next_adsell_prompt);
			MEAT.Platform.Debug("Adsell Prompts: " + n_adsell_prompts);
			MEAT.Platform.Debug("Last Version Rated: " + last_version_rated);
			MEAT.Platform.Debug("");
		}
		
		/// <summary>
		/// Starts from defaults (next rate-me at play 8, next ad-sell at ADSELL_PROMPT_INC,
		/// everything else 0) and then overwrites them from storage. If the record is missing, the
		/// defaults stay. If the record is short, the values read before the failure are kept.
		/// </summary>
		private static void  loadPlaycountStamp() {
			System.IO.BinaryReader reader = null;
			playcountstamp = 0;
			next_rateme_prompt = 8;
			n_rateme_prompts = 0;
			next_adsell_prompt = 10;
			next_adsell_prompt = ADSELL_PROMPT_INC;
			n_adsell_prompts = 0;
			last_version_rated = 0;
			try {
				MEAT.Platform.Debug("=== Load Playcount Stamp... ");
				
				reader = new System.IO.BinaryReader(MEAT.Platform.ReadFromStorage("PlaycountStamp"));
				playcountstamp = reader.ReadInt32();
				next_rateme_prompt = reader.ReadInt32();
				n_rateme_prompts = reader.ReadInt32();
				next_adsell_prompt = reader.ReadInt32();
				n_adsell_prompts = reader.ReadInt32();
				last_version_rated = reader.ReadSingle();
				reader.Close();
				
				MEAT.Platform.Debug("Playcount: " + playcountstamp);
				MEAT.Platform.Debug("Next Rate Me: " + next_rateme_prompt);
				MEAT.Platform.Debug("Rate Me Prompts: " + n_rateme_prompts);
				MEAT.Platform.Debug("Next Adsell Prompt: " + next_adsell_prompt);
				MEAT.Platform.Debug("Adsell Prompts: " + n_adsell_prompts);
				MEAT.Platform.Debug("Last Version Rated: " + last_version_rated);
				MEAT.Platform.Debug("");
			} catch (System.Exception) {
				if (reader != null)
					reader.Close();
			}
			// A rating recorded for an older version re-arms the prompt. For example, a rating
			// recorded at 1.0 while 1.1 is running resets both the target and the count to 0, so
			// the next game end that meets the other conditions shows the prompt again.
			if (last_version_rated > 0 && last_version_rated < MEAT.Platform.VersionNumber) {
				// version has been updated
				// prompt again
				next_rateme_prompt = 0;
				n_rateme_prompts = 0;
			}
		}
		
		/// <summary>
		/// Adds the milliseconds since launchtimestamp to the accumulated total and stores it as
		/// one Int64 under 'PlaytimeStamp'. Nothing happens when no restriction is set.
		/// </summary>
		public static void  savePlaytimeStamp() {
			if (PLAYTIME_RESTRICTION <= 0)
				return ;
			try {
				playtimestamp += DateTimeHelperClass.CurrentUnixTimeMillis() - launchtimestamp;
				
				System.IO.MemoryStream bytestream = new System.IO.MemoryStream();
				System.IO.BinaryWriter writer = new System.IO.BinaryWriter(bytestream);
				writer.Write(playtimestamp);
				writer.Close();
				saveGame("PlaytimeStamp", bytestream.ToArray());
			} catch (System.Exception ex) {
				MEAT.Platform.Debug(ex.ToString());
				System.Console.Write(ex.StackTrace);
			}
		}
		
		/// <summary>
		/// If the record is missing or unreadable, savePlaytimeStamp is called, which writes the
		/// current total and so creates the record.
		/// </summary>
		private static void  loadPlaytimeStamp() {
			try {
				System.IO.BinaryReader reader = new System.IO.BinaryReader(MEAT.Platform.ReadFromStorage("PlaytimeStamp"));
				playtimestamp = reader.ReadInt64();
				reader.Close();
			} catch (System.Exception) {
				savePlaytimeStamp();
			}		
			MEAT.Platform.Debug("===");
			MEAT.Platform.Debug("PlaytimeStamp is " + playtimestamp);
			MEAT.Platform.Debug("Current Time is " + DateTimeHelperClass.CurrentUnixTimeMillis());
			MEAT.Platform.Debug("===");	
		}
		
		/// <summary>
		/// Remaining allowance in milliseconds, where zero or less means it is used up. Only the
		/// total as of the last save counts, e.g. a 600000 ms limit with 540000 ms saved leaves
		/// 60000.
		/// </summary>
		private long playtimeRemaining() {
			return PLAYTIME_RESTRICTION - playtimestamp;
		}
		
		public virtual void  displayAd() {
			
		}
		
		/// <summary>
		/// Fixed game width per grid size. An unlisted size leaves game_width unchanged.
		/// </summary>
		protected internal virtual void  initGameWidth() {
			switch (GRID_SIZE) {
				
				case 8: 
					game_width = 128;
					break;
				
				case 12: 
					game_width = 176;
					break;
				
				case 18: 
					game_width = 240;
					break;
				
				case 24: 
					game_width = 360;
					break;
				
				case 36: 
					game_width = 480;
					break;
				
				case 48: 
					game_width = 720;
					break;
				
				case 72: 
					game_width = 960;
					break;
				
				case 96: 
					game_width = 1440;
					break;
				}
		}
		
		/// <summary>
		/// Fixed height per grid size minus HUD_SIZE, so initHudSize must run first for the HUD to
		/// be taken off, e.g. grid 24 with a 24 HUD gives 392. An unlisted size only subtracts the
		/// HUD from the current value.
		/// </summary>
		protected internal virtual void  initGameHeight() {
			switch (GRID_SIZE) {
				
				case 8: 
					game_height = 160;
					break;
				
				case 12: 
					game_height = 220;
					break;
				
				case 18: 
					game_height = 320;
					break;
				
				case 24: 
					game_height = 416;
					break;
				
				case 36: 
					game_height = 640;
					break;
				
				case 48: 
					game_height = 832;
					break;
				
				case 72: 
					game_height = 1280;
					break;
				
				case 96: 
					game_height = 1664;
					break;
				}
			game_height -= HUD_SIZE;
		}
		
		/// <summary>
		/// The HUD height equals the grid size, except that grid 8 uses 7 and unlisted sizes use
		/// 24.
		/// </summary>
		protected internal virtual void  initHudSize() {
			switch (GRID_SIZE) {
				
				case 8: 
					HUD_SIZE = 7;
					break;
				
				case 12: 
					HUD_SIZE = 12;
					break;
				
				case 18: 
					HUD_SIZE = 18;
					break;
				
				case 24: 
				default: 
					HUD_SIZE = 24;
					break;
				
				case 36: 
					HUD_SIZE = 36;
					break;
				
				case 48: 
					HUD_SIZE = 48;
					break;
				
				case 72: 
					HUD_SIZE = 72;
					break;
				
				case 96: 
					HUD_SIZE = 96;
					break;
				}
		}
		
		/// <summary>
		/// Prepares a game: border pointer events are turned off, the movie background is cleared
		/// and the music flag is reset, and the subclass's game for selected_game becomes current.
		/// setScene's tail then adds the game and calls startGame or resumeGame on it.
		/// </summary>
		private void  initSceneStartGame(int id) {
			BORDER_POINTER_EVENTS = false;
			BgColor = null;
			music_playing = false;
			GenericGame game = getGame(selected_game);
			current_scene = game;
		}
		
		/// <summary>
		/// Lets a game finish itself. The game is removed and detached, and enter_main_menu is set
		/// so the next loop rebuilds the arrows and the main menu.
		/// </summary>
		public virtual void  endSceneStartGame() {
			removeSprite(current_scene);
			int score = ((GenericGame) current_scene).Score;
			current_scene.observer = null;
			current_scene = null;
			enter_main_menu = true;
		}
		
		/// <summary>
		/// Tears down a finished or abandoned game when loop sees reset_game. The game comes from
		/// paused_game, or from current_scene when nothing is paused. Its score is registered, then
		/// the game and any options menu are freed and removed. A new highscore leads to name
		/// entry; otherwise the best score is offered to the gaming platform, followed by either
		/// the rate-me prompt or the main menu.
		/// </summary>
		private void  resetGameImpl() 
{
			if (paused_game == null) {
				paused_game = current_scene;
			}
			
			if (!MEAT.Platform.Ads.BannerLoaded) {
				MEAT.Platform.Ads.RefreshBanner();
			}
			if (!MEAT.Platform.Ads.InterstitialLoaded) {
				MEAT.Platform.Ads.LoadInterstitial("YOUR_INTERSTITIAL_AD_UNIT_ID");
			}
			
			// Play time is added and saved before the menu is opened, so the restriction check in
			// setScene(MODE_MAIN_MENU) sees the updated total.
			savePlaytimeStamp();
			
			int score = ((GenericGame) paused_game).Score;
			registerScore(score);
			((GenericGame) paused_game).freeMemory();
			if (menu_options != null) {
				menu_options.kill();
			}
			paused_game.kill();
			removeSprite(paused_game);
			paused_game = null;
			current_scene = null;
			reset_game = false;
			
			// A score that qualifies for the agent's table goes to name entry instead of the menu,
			// with sound switched back on first.
			HighscoreAgent agent1 = (HighscoreAgent) highscore_agent;
			if (agent1.isHighscore(selected_game, score, false)) {
				soundOn();
				initSceneRegisterScore(score);
			} else {												
				SubmitHighestScoreToGamingPlatform();
				
				// The prompt appears at most once per session, only once the play count has
				// reached next_rateme_prompt, and only while fewer than MAX_RATEME_PROMPTS prompts
				// have been shown. With the defaults that means plays 8, 16 and 24.
				if (RATE_ME && playcountstamp >= next_rateme_prompt && n_rateme_prompts < MAX_RATEME_PROMPTS && rateme_displayed == false) {
					initStateRateMePrompt();
				} else {
					setScene(MODE_MAIN_MENU);
					
					// setScene may have redirected to the upsell screen because play time is used
					// up, and in that case no options or selection mode may be set on top of it.
					if (mode == MODE_UPSELL) {
						return ;
					}
					
					// cancel_choice records that the player left through 'choose game', which
					// returns to game selection instead of the options popup. It is cleared after
					// use.
					if (! cancel_choice) {
						mode = MODE_OPTION_SELECT;
						if (N_GAMES > 1) {
							addOptions();
						}
					} else {
						mode = MODE_BUTTON_SELECT;
					}
					cancel_choice = false;
				}
			}
		}
		
		/// <summary>
		/// Submits the user's best score only when it exceeds the last submitted value and a player
		/// is signed in. The submitted value is then recorded and saved with the settings, so the
		/// same score is not sent twice. When nobody is signed in, nothing is recorded and the
		/// submission is tried again on the next call.
		/// </summary>
		private void SubmitHighestScoreToGamingPlatform()
		{
			HighscoreAgent agent = (HighscoreAgent)highscore_agent;
			if (gaming_platform_highscore < agent.HighestScoreForUser)
			{
				MEAT.Platform.Debug("There is a higher score (" + agent.HighestScoreForUser + ") than has been submitted to the gaming platform (" + gaming_platform_highscore + ").");
				if (GamingPlatform.IsSignedIn())
				{
					GamingPlatform.SubmitScore(agent.HighestScoreForUser);
					gaming_platform_highscore = agent.HighestScoreForUser;
					saveHiscores();
				}
				else
				{
					MEAT.Platform.Debug("Can't submit score - player not signed in");
				}
			}
			else
			{
				MEAT.Platform.Debug("Highest User Score Is " + agent.HighestScoreForUser + " which is <= " + gaming_platform_highscore);
			}
		}
		
		/// <summary>
		/// Only sets a flag. The actual teardown runs in resetGameImpl on the next loop, after the
		/// caller has returned.
		/// </summary>
		public void  resetGame() {
			reset_game = true;
		}
		
		/// <summary>
		/// Builds the language chooser. Highscores and settings load first, so language_id holds
		/// the saved choice. The buttons are then stacked and centred, a highlight rectangle is
		/// placed behind them and flashing arrows mark the top and bottom. On touch devices two
		/// hidden hotspot strips above and below the list act as up and down.
		/// </summary>
		private void  initSceneSelectLanguage() {
			try {
				loadHiscores();
			} catch (System.Exception) {
			}
			
			current_scene = new Scene(0, 0, Movie.width, Movie.height);
			current_scene.BgColor = PadColor;
			
			// Each code is turned into a button by createLanguageMenuItem. 'cn' is filtered out
			// here, even though createLanguageMenuItem can build it.
			Vector vector = Movie.tokenize("en,fr,it,de,es", ',');
			
			sprites_language_buttons = new Vector();
			
			Scene container = new Scene();
			
			Enumeration enumeration = vector.Elements();
			float top = 0;
			Sprite language_selection = null;
			while (enumeration.HasMoreElements()) {
				string language_string = enumeration.NextElement().ToString();
				if (!language_string.Equals("cn")) {
					language_selection = createLanguageMenuItem(language_string);
					language_selection.Top = top;
					container.addSprite(language_selection);
					sprites_language_buttons.AddElement(language_selection);
					// Each button starts one button height plus padding below the previous one, so
					// after the loop top equals the stack height plus one padding.
					top += language_selection.Bounds[3] + LAYOUT_LANGUAGE_BUTTON_PADDING;
				}
			}
			
			// Centres the container horizontally through loc[0], and vertically by splitting the
			// leftover height equally above and below.
			container.loc[0] = Movie.width / 2;
			container.Top = (Movie.height - container.Bounds[3]) / 2;
			current_scene.addSprite(container);
			// background for selected language
			MEATRectangle rect = language_button_bounds;
			// The highlight is the first button's bounds grown by the padding on every side. It is
			// inserted at index 0 of the container, so it is ordered before the buttons.
			DrawableRect bg = new DrawableRect(rect[0] - LAYOUT_LANGUAGE_BUTTON_PADDING, rect[1] - LAYOUT_LANGUAGE_BUTTON_PADDING, rect[2] + LAYOUT_LANGUAGE_BUTTON_PADDING * 2, rect[3] + LAYOUT_LANGUAGE_BUTTON_PADDING * 2);
			bg.Fill = true;
			bg.Color = text_color;
			sprite_language_highlight = new Sprite(new Actor(bg));
			container.addSprite(sprite_language_highlight, 0);
			// Applying the saved ID moves the highlight and sets language_suffix and
			// selected_language_index. An ID that matches no button leaves them as they were.
			LanguageSelectionByID = language_id;
			
			language_selection = new Sprite(arrow_actors[ARROW_UP]);
			language_selection.Bottom = - LAYOUT_LANGUAGE_BUTTON_PADDING * 2;
			language_selection.flash(FLASH_FREQ);
			container.addSprite(language_selection);
			language_selection = new Sprite(arrow_actors[ARROW_DOWN]);
			language_selection.Top = top + LAYOUT_LANGUAGE_BUTTON_PADDING;
			language_selection.flash(FLASH_FREQ);
			container.addSprite(language_selection);
			LanguageSelectionByIndex = selected_language_index;
			
			if (!TOUCHSCREEN_SUPPORTED) {
				return ;
			}
			
			Scene language_background = new Scene();
			// The up strip runs from the screen top to five paddings below the container top, and
			// the down strip from five paddings above the container bottom to the screen bottom,
			// both as wide as the container. Presses arrive in pointerEvent(Sprite, ...) as
			// ID_HOTSPOT_UP and ID_HOTSPOT_DOWN.
			float hotspot_upper_bound = container.Top + LAYOUT_LANGUAGE_BUTTON_PADDING * 5;
			float hotspot_lower_bound = container.Bottom - LAYOUT_LANGUAGE_BUTTON_PADDING * 5;
			float hotspot_left = container.Left;
			float hotspot_right = container.Right;
			
			DrawableRect hotspot = new DrawableRect(hotspot_left, 0, hotspot_right - hotspot_left, hotspot_upper_bound);
			language_selection = new Sprite(new Actor(hotspot));
			language_selection.observer = this;
			language_selection.ID = ID_HOTSPOT_UP;
			language_background.addSprite(language_selection);
			
			hotspot = new DrawableRect(hotspot_left, hotspot_lower_bound, hotspot_right - hotspot_left, Movie.height - hotspot_lower_bound);
			language_selection = new Sprite(new Actor(hotspot));
			language_selection.observer = this;
			language_selection.ID = ID_HOTSPOT_DOWN;
			language_background.addSprite(language_selection);
			
			language_background.channel = CHANNEL_BUTTONS;
			
			current_scene.addSprite(language_background);
			language_background.hide();
		}
		
		/// <summary>
		/// Confirms the language: saves it with the other settings and discards the chooser. It
		/// then reloads the properties with translation, which adds the keys carrying the chosen
		/// suffix and marks them loaded. Finally it shows the ad-sell screen, the upsell screen or
		/// the main menu, in that order of priority.
		/// </summary>
		protected internal virtual void  endStateSelectLanguage() {
			saveHiscores();
			
			current_scene.kill();
			Scene.removeSprite(current_scene);
			sprites_language_buttons = null;
			sprite_language_highlight = null;
			
			loadProperties(true);
			if (ADSELL) {
				setScene(MODE_ADSELL);
			} else if (UPSELL) {
				setScene(MODE_UPSELL);
			} else {
				setScene(MODE_MAIN_MENU);
			}
		}
		
		/// <summary>
		/// Linear search of the language buttons by sprite ID. On a match it takes the key suffix
		/// from the button's partner, moves the highlight to the button's position, records the
		/// index and sets the text mode: Chinese uses text type 0 with forced wrapping, every other
		/// language type 1 without. An unknown ID changes nothing.
		/// </summary>
		private short LanguageSelectionByID {
			set {
				Enumeration enumeration = sprites_language_buttons.Elements();
				int index = 0;
				while (enumeration.HasMoreElements()) {
					Sprite language_selection = (Sprite) enumeration.NextElement();
					if (language_selection.ID == value) {
						language_suffix = language_selection.partner.ToString();
						language_id = value;
						// move the highlight sprite to the new location
						sprite_language_highlight.loc[0] = language_selection.loc[0];
						sprite_language_highlight.loc[1] = language_selection.loc[1];
						selected_language_index = index;
						if (language_id == ID_LANGUAGE_CN) {
							GenericDrawableText.text_type = 0;
							DrawableText.force_wrap = true;
						} else {
							GenericDrawableText.text_type = 1;
							DrawableText.force_wrap = false;
						}
						return ;
					}
					index++;
				}
			}
			
		}
		
		/// <summary>
		/// The index must lie within the button list. keyDown wraps it before calling, e.g. UP from
		/// index 0 goes to index 4 of five buttons.
		/// </summary>
		private int LanguageSelectionByIndex {
			set {
				Sprite language_selection = (Sprite) sprites_language_buttons.ElementAt(value);
				LanguageSelectionByID = language_selection.ID;
			}
			
		}
		
		/// <summary>
		/// Builds one button as a Scene whose ID is the language ID and whose partner holds the key
		/// suffix. The label is read without translation. The first button's text bounds and whole
		/// bounds are cached and reused, so every button gets the first one's height and the
		/// highlight matches it. Behind the text it inserts a filled pad, a border, and an outline
		/// one border thickness larger.
		/// </summary>
		private Sprite createLanguageMenuItem(string text) {
			// With a non-null suffix from here on, getProperty(key) no longer takes its 'language
			// not known yet' path.
			language_suffix = "_XX";
			string language = getProperty("M_ENGLISH", false);
			short id = ID_LANGUAGE_EN;
			string suffix = "_EN";
			if (text.Equals("en")) {
				language = getProperty("M_ENGLISH", false);
				suffix = "_EN";
				id = ID_LANGUAGE_EN;
			} else if (text.Equals("fr")) {
				language = getProperty("M_FRENCH", false);
				suffix = "_FR";
				id = ID_LANGUAGE_FR;
			} else if (text.Equals("it")) {
				language = getProperty("M_ITALIAN", false);
				suffix = "_IT";
				id = ID_LANGUAGE_IT;
			} else if (text.Equals("de")) {
				language = getProperty("M_GERMAN", false);
				suffix = "_DE";
				id = ID_LANGUAGE_DE;
			} else if (text.Equals("es")) {
				language = getProperty("M_SPANISH", false);
				suffix = "_ES";
				id = ID_LANGUAGE_ES;
			} else if (text.Equals("cn")) {
				GenericDrawableText.text_type = 0;
				language = getProperty("M_CHINESE", false);
				suffix = "_CN";
				id = ID_LANGUAGE_CN;
			}
			
			Scene content = new Scene();
			content.partner = suffix;
			
			content.ID = id;
			content.observer = this;
			GenericDrawableText text1 = new GenericDrawableText(DefaultGraphicalFont, DefaultParagraphFormat, language, null);
			Sprite text_sprite = new Sprite(new Actor(text1));
			MEATRectangle text_bounds;
			// Text type 0 is only set in this method, for 'cn'. It centres system-font text on the
			// cached text bounds and records the resulting vertical offset for
			// GenericDrawableText.
			if (GenericDrawableText.text_type == 0) {
				text_bounds = new MEATRectangle(text1.Bounds[0], text1.Bounds[1], text1.Bounds[2], text1.BaselinePosition);
				text_sprite.Top = language_text_bounds[1] + (language_text_bounds[3] - text_bounds[3]) / 2;
				GenericDrawableText.system_text_offset = Movie.Round(0 - (text1.Bounds[0] - text_sprite.Top));
				MEAT.Platform.Debug("System Text V Offset is " + GenericDrawableText.system_text_offset);
			}
			content.addSprite(text_sprite);
			if (language_text_bounds == null) {
				language_text_bounds = text1.Bounds;
			}
			MEATRectangle bounds = language_text_bounds;
			DrawableRect bg = new DrawableRect(- (LAYOUT_LANGUAGE_BUTTON_WIDTH / 2), bounds[1] - LAYOUT_LANGUAGE_BUTTON_PADDING, LAYOUT_LANGUAGE_BUTTON_WIDTH, bounds[3] + LAYOUT_LANGUAGE_BUTTON_PADDING * 2);
			bg.Fill = true;
			bg.Color = pad_color;
			content.addSprite(new Sprite(new Actor(bg)), 0);
			// The border is a twelfth of the grid, with a minimum of one: grid 8 gives 1, grid 24
			// gives 2 and grid 96 gives 8.
			int l_border_thickness = GRID_SIZE / 12 == 0 ? 1 : GRID_SIZE / 12;
			bg = new DrawableRect(- (LAYOUT_LANGUAGE_BUTTON_WIDTH / 2), bounds[1] - LAYOUT_LANGUAGE_BUTTON_PADDING, LAYOUT_LANGUAGE_BUTTON_WIDTH, bounds[3] + LAYOUT_LANGUAGE_BUTTON_PADDING * 2);
			bg.Fill = false;
			bg.Color = border_color;
			bg.StrokeWidth = l_border_thickness;
			content.addSprite(new Sprite(new Actor(bg)), 1);
			bg = new DrawableRect(- (LAYOUT_LANGUAGE_BUTTON_WIDTH / 2) - l_border_thickness, bounds[1] - LAYOUT_LANGUAGE_BUTTON_PADDING - l_border_thickness, LAYOUT_LANGUAGE_BUTTON_WIDTH + l_border_thickness * 2, bounds[3] + LAYOUT_LANGUAGE_BUTTON_PADDING * 2 + l_border_thickness * 2);
			bg.Fill = false;
			bg.Color = outline_color;
			bg.StrokeWidth = l_border_thickness;
			content.addSprite(new Sprite(new Actor(bg)), 2);
			if (language_button_bounds == null) {
				language_button_bounds = new MEATRectangle();
				language_button_bounds.CopyFrom(content.Bounds);
			}
			GenericDrawableText.text_type = 1;
			return content;
		}
		
		/// <summary>
		/// Tries a language-specific variant by inserting the lower-case suffix before the
		/// extension, e.g. 'splash_1.png' with '_FR' becomes 'splash_1_fr.png'. For English, a null
		/// suffix, a missing variant or any other exception, it falls back to the plain name. With
		/// more than one dot in the name, only the first two parts are used.
		/// </summary>
		public virtual Image getLocalisedImage(string imagename) {
			try {
				string suffix = language_suffix.ToLower();
				if (!suffix.Equals("_en")) {
					Vector vector = Movie.tokenize(imagename, '.');
					string filename = "";
					filename = vector.ElementAt(0) + suffix + "." + vector.ElementAt(1);
					return Movie.CreateImage(filename);
				}
			} catch (System.Exception) {
			}
			return Movie.CreateImage(imagename);
		}
		
		/// <summary>
		/// Overridable so a subclass can supply the splash image another way. By default it returns
		/// the localised splash1_filename.
		/// </summary>
		protected internal virtual Image Splash1Image {
			
			get {
				
				return getLocalisedImage(splash1_filename);
			}
			
		}
		
		protected internal virtual Image Splash2Image {
			
			get {
				
				return getLocalisedImage(splash2_filename);
			}
			
		}

		/// <summary>
		/// Shows a full-screen G_ADSELL message over the subclass's highscore background. decay(96)
		/// ends the scene, and spriteDied handles its ID, MODE_ADSELL, by showing an interstitial
		/// and moving on.
		/// </summary>
		private void initSceneAdSell() {
			current_scene = new Scene(0, 0, Movie.width, Movie.height);
			
			addHighscoreBackground(current_scene);			
			
			DrawableGraphicalText text1 = new DrawableGraphicalText(font_text, format_text, getProperty("G_ADSELL"), null);
			Sprite text1_sprite = new Sprite(new Actor(text1));
			text1_sprite.loc[0] = Movie.width / 2;
			text1_sprite.loc[1] = Movie.height / 2;
			current_scene.addSprite(text1_sprite);
			current_scene.observer = this;
			current_scene.ID = MODE_ADSELL;
			current_scene.decay(96);
		}
		
		/// <summary>
		/// Shows the G_UPSELL message on a fixed orange background, adding the remaining minutes
		/// when a play limit exists. Without an AD_BUYNOW_URL_ML property the screen just decays
		/// after 96. With one, a buy button sits bottom right and, while time remains, a countdown
		/// sits bottom left.
		/// </summary>
		private void initSceneUpSell() {
			bool show_countdown = true;
			upsell_countdown = 5;
			current_scene = new Scene(0, 0, Movie.width, Movie.height);
			current_scene.BgColor = new MEATColor(242, 95, 9);
			System.Text.StringBuilder message = new System.Text.StringBuilder();
			message.Append(getProperty("G_UPSELL"));
			if (PLAYTIME_RESTRICTION > 0) {
				long playtime_remaining = playtimeRemaining();
				if (playtime_remaining > 0) {
					message.Append(" \n \n ");
					// Whole minutes plus one, so partial minutes round up: 90000 ms shows 2, 60000
					// ms also shows 2, and 1 ms shows 1.
					message.Append(playtimeRemaining() / 60000 + 1 + " minutes remaining");
				} else {
					message.Append(" \n \n ");
					message.Append("0 minutes remaining");
					show_countdown = false;
				}
			}
			DrawableGraphicalText text1 = new DrawableGraphicalText(font_text, format_text, message.ToString(), null);
			Sprite text1_sprite = new Sprite(new Actor(text1));
			text1_sprite.loc[0] = Movie.width / 2;
			text1_sprite.loc[1] = Movie.height / 2;
			current_scene.addSprite(text1_sprite);
			current_scene.observer = this;
			current_scene.ID = MODE_UPSELL;
			string url = getProperty("AD_BUYNOW_URL_ML");
			if (url == null || url.Length == 0) {
				current_scene.decay(96);
				return ;
			}
			// Labels begin with '#' when LABEL_SOFTKEYS is on, matching the pound key that keyDown
			// accepts as buy.
			Sprite button1 = createTextMessage(current_scene, (! LABEL_SOFTKEYS?getProperty("G_BUY_NOW", "buy now"):"# " + getProperty("G_BUY_NOW", "buy now")), 0, 0);
			button1.Bottom = Movie.height - 1;
			button1.Right = Movie.width - 1;
			button1.ID = ID_YES;
			button1.observer = this;
			// When play time is used up, no countdown or skip button is made and upsell_countdown
			// stays at 5, so neither the soft key nor a touch can dismiss the screen.
			if (show_countdown) {
				updateUpSellCountdown();
			}
		}
		
		/// <summary>
		/// Replaces the bottom-left button. While the count is positive, the button shows ' - n - '
		/// and schedules EVENT_UPSELL_COUNTDOWN after 18; timerEvent then decrements the count and
		/// calls this method again. At zero, the button shows the skip label, which keyDown and
		/// pointerEvent accept to close the screen.
		/// </summary>
		private void updateUpSellCountdown() {
			if (button_upsell_countdown != null) {
				button_upsell_countdown.observer = null;
				button_upsell_countdown.kill();
			}
			Sprite button1;
			if (upsell_countdown > 0) {
				button1 = createTextMessage(current_scene, " - " + upsell_countdown + " - ", 0, 0);
				button1.setTimedEvent(18, EVENT_UPSELL_COUNTDOWN);
			} else {
				button1 = createTextMessage(current_scene, (! LABEL_SOFTKEYS?getProperty("G_SKIP", "cancel"):"# " + getProperty("G_SKIP", "cancel")), 0, 0);
			}
			button1.Bottom = Movie.height - 1;
			button1.Left = 0;
			button1.ID = ID_NO;
			button1.observer = this;
			button_upsell_countdown = button1;
		}
		
		/// <summary>
		/// Splash 1 gets a black background, with its image placed a third of the free space from
		/// the top, e.g. 800 high with a 200 high image gives a top of 200. Splash 2 is scaled to
		/// cover the screen and top-aligned; its colour has -1 as first component, which leaves the
		/// background null and narrows the clip to the image. A missing image leaves just the
		/// background, and the scene still decays after 60.
		/// </summary>
		private void  initSceneSplash(int n) {
			current_scene = new Scene(0, 0, Movie.width, Movie.height);
			MEATColor bg_color;
			Image image = null;
			int vertical_alignment;
			if (n == 1) {
				bg_color = MEATColor.FromIntArray(Movie.createColor(0, 0, 0));
				try {
					image = Splash1Image;
				} catch (System.Exception) {
				}
				vertical_alignment = 2;
			} else {
				bg_color = MEATColor.FromIntArray(Movie.createColor( - 1, - 1, - 1));
				try {
					image = Splash2Image;
				} catch (System.Exception) {
				}
				vertical_alignment = 16;
			}
			if (bg_color[0] == - 1) {
				current_scene.BgColor = null;
			} else {
				current_scene.BgColor = bg_color;
			}
			if (image != null) {
				DrawableImage image_drawable = new DrawableImage(image);
				Actor image_actor = new Actor(image_drawable);
				if (n > 1) {
					scaleToScreen(image_actor);
				}
				Sprite image_sprite = new Sprite(image_actor);
				image_sprite.loc[0] = Movie.width / 2;
				if (vertical_alignment == 2) {
					image_sprite.Top = (Movie.height - image_sprite.Bounds[3]) / 3;
				} else if (vertical_alignment == 32) {
					image_sprite.Bottom = Movie.height;
				} else if (vertical_alignment == 16) {
					image_sprite.Top = (0);
				} else
				{
					image_sprite.loc[1] = Movie.height / 2;
				}
				current_scene.addSprite(image_sprite);
				if (bg_color[0] == - 1) {
					Movie.current_clip[0] = Movie.Round(image_sprite.Left);
					Movie.current_clip[1] = Movie.Round(image_sprite.Top);
					Movie.current_clip[2] = Movie.Round(image_sprite.Bounds[2]);
					Movie.current_clip[3] = Movie.Round(image_sprite.Bounds[3]);
					clip_set = false;
				}
			}
			current_scene.decay(60);
		}

		/// <summary>
		/// With N_GAMES at 1, the else branch runs and the options popup is added straight away.
		/// The multi-game branch first builds the game buttons with their highscore images and a
		/// ScrollingMenu of them. The subclass background is only added when no game is paused.
		/// </summary>
		private void  initSceneMainMenu() {
			current_scene = new Scene();
			Scene.LEGACY_POINTER_EVENTS = false;
			if (button_actor == null && N_GAMES > 1) {
				initButtons();
				if (BUTTON_HIGHSCORES) {
					initHiscoreActors();
					refreshHiscores();
				}
			}
			if (N_GAMES > 1 && paused_game == null) {
				int s = selected_game;
				int n = (selected_game - s);
				menu_buttons = new ScrollingMenu(ID_MENU_BUTTON, this, 1, 1, n, s, Movie.width / 2, LAYOUT_BUTTON_VERTICAL);
				menu_buttons.Channel = CHANNEL_BUTTONS;
				menu_buttons.observer = this;
				menu_buttons.ID = ID_MENU_BUTTON;
				Scene.zSort();
				mode = MODE_BUTTON_SELECT;
				
				if (LAYOUT_BUTTON_VERTICAL == - 1) {
					// Computed once, on first use. The button centre is placed using the space
					// left after three option-image heights, then raised to at least half a button
					// plus one grid, so the button's top stays at or below GRID_SIZE.
					LAYOUT_BUTTON_VERTICAL = ((Movie.height) - OptionsImage.Height * 3 + GRID_SIZE - button_actor.Bounds.IntHeight) / 3 + (button_actor.Bounds.IntHeight / 2);
					if (LAYOUT_BUTTON_VERTICAL < button_actor.Bounds[3] / 2 + GRID_SIZE) {
						LAYOUT_BUTTON_VERTICAL = button_actor.Bounds.IntHeight / 2 + GRID_SIZE;
					}
				}
				
				
				menu_buttons.CentreY = LAYOUT_BUTTON_VERTICAL;
			} else {
				// a single game adds the options immediately since there
				// is no selection of multiple instances
				addOptions();
			}
			if (paused_game == null) {
				addMenuBackground();
			}
		}
		
		/// <summary>
		/// Lower edge of the centred game button: centre plus half its height.
		/// </summary>
		public int ButtonBottom {
			
			get {
				
				return LAYOUT_BUTTON_VERTICAL + button_actor.Bounds.IntHeight / 2;
			}
			
		}
		
		public virtual void  zSort() {
			Scene.zSort();
		}
		
		/// <summary>
		/// Returned to the ScrollingMenu instances as their parent's area; the array is shared, not
		/// copied.
		/// </summary>
		public virtual int[] Bounds {
			get {
				return bounds;
			}
			
		}
		
		/// <summary>
		/// ScrollingMenu callback that asks for the sprite at a position. For game buttons the game
		/// index is y + x, and the colours are refreshed from the overridable getters. For the
		/// options and instructions menus the column is the index. Unknown menu IDs get null.
		/// </summary>
		public virtual Sprite setSelection(int id, int x, int y) {
			switch (id) {
				
				case ID_MENU_BUTTON: 
					selected_game = y + x;
					text_color = TextColor;
					border_color = BorderColor;
					pad_color = PadColor;
					return getButtonSprite(x, y);
				
				case ID_MENU_OPTIONS: 
					selected_option = x;
					return getOptionsSprite(selected_option);
				
				case ID_MENU_INSTRUCTIONS: 
					instructions_page = x;
					return getInstructionsSprite(instructions_page);
				}
			return null;
		}
		
		/// <summary>
		/// Marks the chosen sprite with an ID and this as observer, flashes it and schedules a
		/// timed event: 23 for a game button, 24 for an option. timerEvent then opens the options
		/// or activates the option. Other menus return false.
		/// </summary>
		public virtual bool select(int id, Sprite selection, int x, int y) {
			switch (id) {
				
				case ID_MENU_BUTTON: 
					selection.ID = ID_BUTTON_SPRITE;
					selection.observer = this;
					selection.flash(1);
					selection.setTimedEvent(23, EVENT_INIT_OPTIONS);
					return true;
				
				case ID_MENU_OPTIONS: 
					selection.ID = ID_OPTIONS_SPRITE;
					selection.observer = this;
					selection.flash(1);
					selection.setTimedEvent(24, EVENT_OPTIONS_ACTIVATE);
					return true;
				}
			return false;
		}
		
		/// <summary>
		/// Only the instructions menu reacts, by re-evaluating the scroll arrows once its page has
		/// settled.
		/// </summary>
		public virtual void  buttonInPosition(int id, Sprite button, int x, int y) {
			if (id != ID_MENU_INSTRUCTIONS) {
				return ;
			}
			showScrollArrows();
		}
		
		/// <summary>
		/// Combines the selected game's button frame with its prerendered highscore image at the
		/// button's bottom edge. The image is offset by HIGHSCORE_MARGIN_LEFT for graphical scores
		/// and centred for text scores.
		/// </summary>
		private Sprite getButtonSprite(int col, int row) {
			Scene return_value = new Scene();
			button_actor.Frame = selected_game;
			Sprite main_button = new Sprite(button_actor);
			return_value.addSprite(main_button);
			if (BUTTON_HIGHSCORES) {
				hiscore_actor.Frame = selected_game;
				Sprite highscores = new Sprite(hiscore_actor);
				if (GRAPHICAL_HIGHSCORES) {
					highscores.Bottom = main_button.Bottom - HIGHSCORE_MARGIN_BOTTOM;
					highscores.Left = main_button.Left + HIGHSCORE_MARGIN_LEFT;
				} else {
					highscores.Bottom = main_button.Bottom - HIGHSCORE_MARGIN_BOTTOM;
					highscores.loc[0] = 0;
				}
				return_value.addSprite(highscores);
			}
			
			
			
			return return_value;
		}
		
		private Sprite getOptionsSprite(int selected_option) {
			options_actor.Frame = selected_option;
			return new Sprite(options_actor);
		}
		
		/// <summary>
		/// Central mode switch. Most cases build current_scene. INSTRUCTIONS, HIGHSCORES and ABOUT
		/// build and add their own scenes and return before the common tail. Redirects call
		/// setScene recursively and return at once, so the tail runs only for the final scene.
		/// </summary>
		public void  setScene(byte value) {
			MEAT.Platform.Debug("Set Scene " + value);
			switch (value) {
				
				case MODE_CONTINUE_GAME: 
					// Continuing resets the play period start but skips the play-time check that
					// starting a game makes.
					launchtimestamp = DateTimeHelperClass.CurrentUnixTimeMillis();
					initSceneStartGame(value);
					break;
				
				case MODE_START_GAME:
					launchtimestamp = DateTimeHelperClass.CurrentUnixTimeMillis();
					if	(PLAYTIME_RESTRICTION <= 0 || playtimeRemaining() > 0) {
						initSceneStartGame(value);
					} else {
						setScene(MODE_UPSELL);
						return;
					}
					break;
				
				case MODE_SELECT_LANGUAGE: 
					if (!MULTILINGUAL) {
						break;
					}
					initSceneSelectLanguage();
					break;
				
				case MODE_SPLASH_1: 
					break;
				
				case MODE_SPLASH_2: 
					break;
				
				case MODE_ADSELL:
					initSceneAdSell();
					break;
				
				case MODE_UPSELL:
					initSceneUpSell();
					break;
				
				case MODE_MAIN_MENU:
					if	(PLAYTIME_RESTRICTION <= 0 || playtimeRemaining() > 0) {
						// The test is equality, not >=, so with the defaults the ad-sell screen
						// appears at exactly plays 20, 40 and 60. The target advances and is saved
						// before the redirect.
						if (playcountstamp == next_adsell_prompt) {
							next_adsell_prompt += ADSELL_PROMPT_INC;
							savePlaycountStamp();
							setScene(MODE_ADSELL);
							return;
						} else {
							initSceneMainMenu();
						}
					} else {
						setScene(MODE_UPSELL);
						return;
					}
					break;
				
				case MODE_INSTRUCTIONS: 
					initSceneInstructions();
					return ;
				
				case MODE_HIGHSCORES: 
					if (USE_HIGHSCORE_AGENT) {
						initSceneDisplayHighscores(true);
					}
					return ;
				
				case MODE_ABOUT_SCREEN: 
					initSceneAboutScreen();
					return ;
				}
			
			// Common tail: the main menu becomes option select when an options menu exists, and
			// the scene gets channel 10, its mode as ID and this as observer unless it already has
			// one.
			mode = value;
			if (mode == MODE_MAIN_MENU && menu_options != null) {
				mode = MODE_OPTION_SELECT;
			}
			
			current_scene.channel = 10;
			current_scene.ID = value;
			if (current_scene.observer == null) {
				current_scene.observer = this;
			}
			
			addSprite(current_scene);
			// Any exception from resumeGame is logged, and a new game is started instead.
			if (value == MODE_CONTINUE_GAME) {
				try {
					((GenericGame) current_scene).resumeGame();
				} catch (System.Exception e) {
					MEAT.Platform.Debug(e.ToString());
					System.Console.Write(e.StackTrace);
					((GenericGame) current_scene).startGame();
				}
				value = MODE_START_GAME;
			} else if (value == MODE_START_GAME) {
				((GenericGame) current_scene).startGame();
			}
		}
		
		/// <summary>
		/// One-page variant of the instructions. It shows the game's about text with its first '*'
		/// replaced by the platform version, the scroll arrows, the menu icon and, on touch
		/// devices, hidden hotspot strips. The previous movie background is stored so
		/// flushInstructions can restore it.
		/// </summary>
		private void  initSceneAboutScreen() {
			instructions_bg_color = InstructionsBgColor;
			instructions_text_color = InstructionsTextColor;
			previous_bg_color = Scene.BgColor;
			
			
			scene_instructions_background = new Scene(0, 0, Movie.width, Movie.height);
			addInstructionsBackground(scene_instructions_background);
			scene_instructions_background.channel = 10;
			addSprite(scene_instructions_background);
			
			scene_instructions = new Scene(0, 0, Movie.width, Movie.height);
			mode = MODE_ABOUT_SCREEN;
			if (paused_game != null) {
				paused_game.hide();
			}
			instructions = new Vector();
			instructions_page = 0;
			n_instructions = 1;
			mode = MODE_ABOUT_SCREEN;
			BgColor = instructions_bg_color;
			string file = getGameName(selected_game);
			string about_text = getProperty(file + "AboutText");
			// the * character is replaced by the version
			about_text = substitute(about_text, '*', MEAT.Platform.Version);
			instructions.AddElement(about_text);
			instructions_arrows = new Scene();
			instructions_up_arrow = new Sprite(arrow_actors[ARROW_UP]);
			instructions_up_arrow.loc[0] = Movie.width / 2;
			instructions_up_arrow.loc[1] = GRID_SIZE / 2;
			instructions_arrows.addSprite(instructions_up_arrow);
			instructions_down_arrow = new Sprite(arrow_actors[ARROW_DOWN]);
			instructions_down_arrow.loc[0] = Movie.width / 2;
			instructions_down_arrow.loc[1] = Movie.height - GRID_SIZE / 2;
			instructions_arrows.addSprite(instructions_down_arrow);
			instructions_arrows.flash(FLASH_FREQ);
			addInstructionsPage(0);
			instructions_arrows.flash(FLASH_FREQ);
			scene_instructions.addSprite(instructions_arrows);
			showScrollArrows();
			addSprite(scene_instructions);
			
			
			
			
			Sprite s = addMenuIcon();
			scene_instructions.addSprite(s);
			
			if (!TOUCHSCREEN_SUPPORTED) {
				return ;
			}
			
			// The hotspots lie three grids in from each edge. For example, grid 24 on 480 by 800
			// gives left and right strips 72 wide, up and down strips 72 high between them and a
			// fire area in the middle. The side strips stop two arrow heights above the bottom.
			// The hotspot scene sits one channel below the menu icon.
			Scene hotspots = new Scene();
			int l_hotspot_bottom = GRID_SIZE * 3;
			int l_hotspot_top = Movie.height - l_hotspot_bottom;
			int l_hotspot_left = GRID_SIZE * 3;
			int l_hotspot_right = Movie.width - l_hotspot_left;
			
			DrawableRect db_left = new DrawableRect(0, 0, l_hotspot_left, Movie.height - SRC_ARROW_HEIGHT * 2);
			Sprite sprite_drawable_left = new Sprite(new Actor(db_left));
			sprite_drawable_left.observer = this;
			sprite_drawable_left.ID = ID_HOTSPOT_LEFT;
			hotspots.addSprite(sprite_drawable_left);
			
			DrawableRect db_right = new DrawableRect(l_hotspot_right, 0, Movie.width - l_hotspot_right, Movie.height - SRC_ARROW_HEIGHT * 2);
			Sprite sprite_drawable_right = new Sprite(new Actor(db_right));
			sprite_drawable_right.observer = this;
			sprite_drawable_right.ID = ID_HOTSPOT_RIGHT;
			hotspots.addSprite(sprite_drawable_right);
			
			DrawableRect db_up = new DrawableRect(l_hotspot_left, 0, l_hotspot_right - l_hotspot_left, l_hotspot_bottom);
			Sprite sprite_drawable_up = new Sprite(new Actor(db_up));
			sprite_drawable_up.observer = this;
			sprite_drawable_up.ID = ID_HOTSPOT_UP;
			hotspots.addSprite(sprite_drawable_up);
			
			DrawableRect db_down = new DrawableRect(l_hotspot_left, l_hotspot_top, l_hotspot_right - l_hotspot_left, Movie.height - l_hotspot_top);
			Sprite sprite_drawable_down = new Sprite(new Actor(db_down));
			sprite_drawable_down.observer = this;
			sprite_drawable_down.ID = ID_HOTSPOT_DOWN;
			hotspots.addSprite(sprite_drawable_down);
			
			DrawableRect db_fire = new DrawableRect(l_hotspot_left, l_hotspot_bottom, l_hotspot_right - l_hotspot_left, l_hotspot_top - l_hotspot_bottom);
			Sprite sprite_drawable_fire = new Sprite(new Actor(db_fire));
			sprite_drawable_fire.observer = this;
			sprite_drawable_fire.ID = ID_HOTSPOT_FIRE;
			hotspots.addSprite(sprite_drawable_fire);
			
			hotspots.channel = s.channel - 1;
			scene_instructions.addSprite(hotspots);
			hotspots.hide();
		}
		
		/// <summary>
		/// Replaces only the first occurrence of search and returns source unchanged when the
		/// character is absent, e.g. ('v*', '*', '1.2') gives 'v1.2'. A null source throws.
		/// </summary>
		public static string substitute(string source, char search, string replace) {
			int position = source.IndexOf(search);
			if (source.IndexOf(search) == - 1) {
				return source;
			}
			if (position > 0 && position < source.Length) {
				return source.Substring(0, position) + replace + source.Substring(position + 1);
			} else if (position == 0) {
				return replace + source.Substring(position + 1);
			} else {
				return source.Substring(0, position) + replace;
			}
		}
		
		/// <summary>
		/// When asked and signed in, also opens the gaming platform's own score display. It then
		/// shows the agent's local table for the selected game with the menu icon. The scene's ID
		/// routes a touch or timed event back to the menu.
		/// </summary>
		internal void  initSceneDisplayHighscores(bool show_gaming_platform_highscores) {
			
			if (show_gaming_platform_highscores && GamingPlatform.IsSignedIn())
				GamingPlatform.DisplayScores();
			
			mode = MODE_HIGHSCORES;
			BgColor = instructions_bg_color;
			HighscoreAgent agent = (HighscoreAgent) highscore_agent;
			scene_highscores = agent.initStateDisplay(selected_game);
			scene_highscores.ID = ID_HIGHSCORES;
			scene_highscores.observer = this;
			addSprite(scene_highscores);
			Sprite menu_icon = addMenuIcon();
			addSprite(menu_icon);
		}
		
		/// <summary>
		/// Schedules the highscore table to close after 240. timerEvent matches the scene's ID, not
		/// the event ID.
		/// </summary>
		public void  autoRemoveHighscores() {
			scene_highscores.observer = this;
			scene_highscores.setTimedEvent(240, EVENT_REMOVE_HIGHSCORES);
		}
		
		/// <summary>
		/// Name entry is run by the agent; keyDown forwards keys to it while the mode is
		/// MODE_REGISTER_SCORE.
		/// </summary>
		internal void  initSceneRegisterScore(int score) {
			HighscoreAgent agent = (HighscoreAgent) highscore_agent;
			mode = MODE_REGISTER_SCORE;
			agent = (HighscoreAgent) highscore_agent;
			agent.initStateRegisterScore(selected_game, score);
		}
		
		
		/// <summary>
		/// Hook for subclasses, called after the background is added and before the pages are read
		/// from the properties.
		/// </summary>
		protected internal virtual void  initInstructions() {
		}
		
		protected virtual void  addInstructionsBackground(Scene scene) {
			scene.BgColor = instructions_bg_color;
		}
		
		/// <summary>
		/// Collects pages from the properties '&lt;name&gt;0', '&lt;name&gt;1' and so on until one
		/// is missing or empty. It then shows page 0 with scroll arrows, left and right page arrows
		/// when there is more than one page, the menu icon and touch hotspots. Page count and index
		/// drive the header and the wraparound in keyDown.
		/// </summary>
		private void  initSceneInstructions() {
			instructions_bg_color = InstructionsBgColor;
			instructions_text_color = InstructionsTextColor;
			previous_bg_color = Scene.BgColor;
			
			
			scene_instructions_background = new Scene(0, 0, Movie.width, Movie.height);
			addInstructionsBackground(scene_instructions_background);
			scene_instructions_background.channel = 10;
			addSprite(scene_instructions_background);
			
			initInstructions();
			
			scene_instructions = new Scene(0, 0, Movie.width, Movie.height);
			
			if (paused_game != null) {
				paused_game.hide();
			}
			instructions_page = 0;
			mode = MODE_INSTRUCTIONS;
			BgColor = instructions_bg_color;
			n_instructions = 0;
			instructions = new Vector();
			string file = getGameName(selected_game);
			string instruction_string;
			// Counting stops at the first gap, so a page after a missing number is never read. On
			// touch devices a non-empty '<name>n_TOUCH' replaces the page text.
			while ((instruction_string = getProperty(file + n_instructions))!=null && instruction_string.Length > 0) {
				// only use _TOUCH texts if they exist
				if (TOUCHSCREEN_SUPPORTED) {
					string instructions_touch = getProperty(file + n_instructions + "_TOUCH");
					if (instructions_touch != null && instructions_touch.Length > 0) {
						instruction_string = instructions_touch;
					}
				}
				// A page ending in 'Version: ' gets the platform version appended.
				if (instruction_string.EndsWith("Version: ")) {
					instruction_string += MEAT.Platform.Version;
				}
				instructions.AddElement(instruction_string);
				n_instructions++;
			}
			instructions_arrows = new Scene();
			instructions_up_arrow = new Sprite(arrow_actors[ARROW_UP]);
			instructions_up_arrow.loc[0] = Movie.width / 2;
			instructions_up_arrow.loc[1] = GRID_SIZE / 2;
			instructions_arrows.addSprite(instructions_up_arrow);
			instructions_down_arrow = new Sprite(arrow_actors[ARROW_DOWN]);
			instructions_down_arrow.loc[0] = Movie.width / 2;
			instructions_down_arrow.loc[1] = Movie.height - GRID_SIZE / 2;
			instructions_arrows.addSprite(instructions_down_arrow);
			DrawableRect mask = new DrawableRect(0, 0, Movie.width, GRID_SIZE);
			mask.Color = instructions_bg_color;
			Actor mask_actor = new Actor(mask);
			instructions_arrows.flash(FLASH_FREQ);
			
			
			
			// Left and right arrows only appear when there are at least two pages to flip between.
			if (n_instructions > 1) {
				instructions_left_arrow = new Sprite(arrow_actors[ARROW_LEFT]);
				instructions_left_arrow.loc[0] = GRID_SIZE;
				instructions_left_arrow.loc[1] = Movie.height / 2;
				instructions_left_arrow.flash(FLASH_FREQ);
				scene_instructions.addSprite(instructions_left_arrow);
				instructions_right_arrow = new Sprite(arrow_actors[ARROW_RIGHT]);
				instructions_right_arrow.loc[0] = Movie.width - GRID_SIZE;
				instructions_right_arrow.loc[1] = Movie.height / 2;
				instructions_right_arrow.flash(FLASH_FREQ);
				scene_instructions.addSprite(instructions_right_arrow);
			}
			addInstructionsPage(0);
			instructions_arrows.flash(FLASH_FREQ);
			scene_instructions.addSprite(instructions_arrows);
			showScrollArrows();
			addSprite(scene_instructions);
			
			
			
			
			Sprite s = addMenuIcon();
			scene_instructions.addSprite(s);
			
			if (!TOUCHSCREEN_SUPPORTED) {
				return ;
			}
			
			Scene hotspots = new Scene();
			int l_hotspot_bottom = GRID_SIZE * 3;
			int l_hotspot_top = Movie.height - l_hotspot_bottom;
			int l_hotspot_left = GRID_SIZE * 3;
			int l_hotspot_right = Movie.width - l_hotspot_left;
			
			DrawableRect db_left = new DrawableRect(0, 0, l_hotspot_left, Movie.height - GRID_SIZE * 3);
			Sprite sprite_drawable_left = new Sprite(new Actor(db_left));
			sprite_drawable_left.observer = this;
			sprite_drawable_left.ID = ID_HOTSPOT_LEFT;
			hotspots.addSprite(sprite_drawable_left);
			
			DrawableRect db_right = new DrawableRect(l_hotspot_right, 0, Movie.width - l_hotspot_right, Movie.height - GRID_SIZE * 3);
			Sprite sprite_drawable_right = new Sprite(new Actor(db_right));
			sprite_drawable_right.observer = this;
			sprite_drawable_right.ID = ID_HOTSPOT_RIGHT;
			hotspots.addSprite(sprite_drawable_right);
			
			DrawableRect db_up = new DrawableRect(l_hotspot_left, 0, l_hotspot_right - l_hotspot_left, l_hotspot_bottom);
			Sprite sprite_drawable_up = new Sprite(new Actor(db_up));
			sprite_drawable_up.observer = this;
			sprite_drawable_up.ID = ID_HOTSPOT_UP;
			hotspots.addSprite(sprite_drawable_up);
			
			DrawableRect db_down = new DrawableRect(l_hotspot_left, l_hotspot_top, l_hotspot_right - l_hotspot_left, Movie.height - l_hotspot_top);
			Sprite sprite_drawable_down = new Sprite(new Actor(db_down));
			sprite_drawable_down.observer = this;
			sprite_drawable_down.ID = ID_HOTSPOT_DOWN;
			hotspots.addSprite(sprite_drawable_down);
			
			DrawableRect db_fire = new DrawableRect(l_hotspot_left, l_hotspot_bottom, l_hotspot_right - l_hotspot_left, l_hotspot_top - l_hotspot_bottom);
			Sprite sprite_drawable_fire = new Sprite(new Actor(db_fire));
			sprite_drawable_fire.observer = this;
			sprite_drawable_fire.ID = ID_HOTSPOT_FIRE;
			hotspots.addSprite(sprite_drawable_fire);
			
			// Extra fire area in the bottom-left corner. In instructions mode pointerEvent
			// consumes fire without acting on it.
			DrawableRect db_fire_bl = new DrawableRect(0, l_hotspot_top, GRID_SIZE * 3, GRID_SIZE * 3);
			Sprite sprite_drawable_fire_bl = new Sprite(new Actor(db_fire_bl));
			sprite_drawable_fire_bl.observer = this;
			sprite_drawable_fire_bl.ID = ID_HOTSPOT_FIRE;
			hotspots.addSprite(sprite_drawable_fire_bl);
			
			hotspots.channel = s.channel - 1;
			scene_instructions.addSprite(hotspots);
			hotspots.hide();
			
			
		}
		
		/// <summary>
		/// Wraps the menu icon in a scene larger than the icon (half a grid to the left, a grid
		/// above, a grid and a half wider and taller in total), giving a bigger touch area, and
		/// pins it to the bottom-left corner. pointerEvent handles its ID to leave instructions,
		/// about or highscores.
		/// </summary>
		protected internal virtual Sprite addMenuIcon() {
			MEATRectangle icon_bounds = actor_menu_icon.Bounds;
			
			Scene button_scene = new Scene(icon_bounds.IntX - GRID_SIZE / 2, icon_bounds.IntY - GRID_SIZE, icon_bounds.IntWidth + GRID_SIZE + GRID_SIZE / 2, icon_bounds.IntHeight + GRID_SIZE + GRID_SIZE / 2);
			
			Sprite icon = new Sprite(actor_menu_icon);
			button_scene.addSprite(icon);
			button_scene.ID = ID_MENU_ICON;
			button_scene.observer = this;
			button_scene.Left = 0;
			button_scene.Bottom = Movie.height;
			return button_scene;
		}
		
		/// <summary>
		/// Replaces current_scene with the page for the index, centred horizontally and starting
		/// one grid from the top. loop then scrolls this scene.
		/// </summary>
		private void  addInstructionsPage(int page) {
			if (current_scene != null) {
				current_scene.kill();
			}
			current_scene = (Scene) getInstructionsSprite(page);
			current_scene.loc[0] = Movie.width / 2;
			current_scene.Top = GRID_SIZE;
			current_scene.channel = 10;
			addSprite(current_scene);
		}
		
		private Sprite getInstructionsSprite(int page) {
			Scene return_value = new Scene();
			addInstructions(return_value, instructions.ElementAt(page).ToString(), page);
			return_value.calculateDefaultBounds();
			return_value.calculateDefaultBounds();
			return return_value;
		}
		
		/// <summary>
		/// Stacks the page text line by line, each line a separate sprite one grid apart. Outside
		/// the about screen a header such as 'instructions 2/5' comes first. The bottom after the
		/// last line is stored in instructions_text_height for scrolling.
		/// </summary>
		private void  addInstructions(Scene scene, string string_start, int page) {
			Sprite sprite_page_number = null;
			if (mode != MODE_ABOUT_SCREEN) {
				DrawableGraphicalText page_number = new DrawableGraphicalText(DefaultGraphicalFont, DefaultParagraphFormat, getProperty("G_INSTRUCTIONS", "instructions") + " " + (page + 1) + "/" + n_instructions, null);
				sprite_page_number = new Sprite(new Actor(page_number));
				sprite_page_number.Top = 0;
				scene.addSprite(sprite_page_number);
			}
			Vector newStrings = new Vector();
			int startIndex = 0;
			int endIndex = - 1;
			int instructions_length = string_start.Length;
			// Splits on '\n'; empty lines are skipped further down, e.g. 'a\n\nb' yields 'a' and
			// 'b'. Lines wrapped in '<' and '>' become subclass sprites.
			while ((startIndex < instructions_length) && ((endIndex = string_start.IndexOf("\n", startIndex)) != - 1)) {
				newStrings.AddElement(string_start.Substring(startIndex, (endIndex) - (startIndex)));
				startIndex = endIndex + 1;
			}
			if (startIndex < instructions_length) {
				newStrings.AddElement(string_start.Substring(startIndex, (instructions_length) - (startIndex)));
			}
			
			Enumeration e = newStrings.Elements();
			float top;
			if (sprite_page_number != null) {
				top = sprite_page_number.Bottom + GRID_SIZE;
			} else {
				top = 0;
			}
			while (e.HasMoreElements()) {
				string string_this = e.NextElement().ToString();
				if (string_this.Length == 0) {
					continue;
				}
				Sprite instructions_sprite;
				if (string_this.StartsWith("<") && string_this.EndsWith(">")) {
					instructions_sprite = createInstructionsSprite(string_this);
				} else {
					DrawableGraphicalText instructions_drawable = new DrawableGraphicalText(DefaultGraphicalFont, DefaultParagraphFormat, string_this, null);
					instructions_sprite = new Sprite(new Actor(instructions_drawable));
				}
				instructions_sprite.Top = top;
				scene.addSprite(instructions_sprite);
				top = instructions_sprite.Bottom + GRID_SIZE;
			}
			instructions_text_height = top;
		}
		
		/// <summary>
		/// Override to turn a '&lt;...&gt;' instruction line into graphics. The default shows the
		/// text 'undefined'.
		/// </summary>
		public virtual Sprite createInstructionsSprite(string id) {
			return new Sprite(new Actor(new DrawableText("undefined")));
		}
		protected internal virtual void  addMenuBackground() {
		}
		
		protected internal virtual void  addHighscoreBackground( Scene scene ) {
		}
		
		/// <summary>
		/// The running movie cast to this class. It is only valid when the current movie is a
		/// MenuMovie.
		/// </summary>
		public static MenuMovie Instance {
			get {
				return (MenuMovie) Movie.movie;
			}
			
		}
		
		/// <summary>
		/// Forces a full-screen clip and redraws the HUD of the active or paused game before the
		/// general redraw.
		/// </summary>
		public virtual void  repaintAll() {
			Movie.movie.temp_clip = new MEATRectangle(0, 0, Movie.width, Movie.height);
			if (current_scene is GenericGame) {
				((GenericGame) current_scene).redrawHUD();
			} else if (paused_game != null) {
				((GenericGame) paused_game).redrawHUD();
			}
			redraw();
		}
		
		/// <summary>
		/// Releases the instruction page, the arrows and any instructions menu, and restores the
		/// background saved on entry. Callers still kill scene_instructions_background themselves.
		/// </summary>
		protected internal virtual void  flushInstructions() {
			if (instructions_actor != null) {
				instructions_actor.clear();
			}
			if (current_scene != null) {
				current_scene.kill();
			}
			BgColor = previous_bg_color;
			scene_instructions.clear();
			scene_instructions.kill();
			instructions_arrows.kill();
			if (menu_instructions != null) {
				menu_instructions.Selection.flush();
				menu_instructions.kill();
				removeSprite(menu_instructions.Selection);
			}
			scene_instructions = null;
			instructions_image = null;
			instructions_sprite = null;
			menu_instructions = null;
		}
		
		/// <summary>
		/// Releases the game buttons, highscore actors, subclass background and both menus before
		/// another screen takes over. button_actor becomes null, so initSceneMainMenu builds it
		/// again. current_scene is only killed when no game is paused.
		/// </summary>
		protected internal virtual void  endSceneMainMenu() {
			if (button_actor != null) {
				button_actor.clear();
				button_actor = null;
			}
			if (hiscore_actor != null) {
				hiscore_actor.clear();
				hiscore_digits_actor.clear();
				best_actor.clear();
			}
			flushMenuBackground();
			if (menu_options != null) {
				menu_options.kill();
			}
			if (menu_buttons != null) {
				menu_buttons.kill();
			}
			menu_options = null;
			menu_buttons = null;
			if (paused_game == null && current_scene != null) {
				current_scene.kill();
			}
		}
		
		/// <summary>
		/// arrows.png is a 2 by 2 sheet of SRC_ARROW_WIDTH by SRC_ARROW_HEIGHT cells, with left and
		/// right in the first row and up and down in the second, e.g. 21-pixel cells at grid 24.
		/// The menu icon is loaded here too.
		/// </summary>
		public virtual void  initArrowActors() {
			arrow_actors = new Actor[4];
			Image src_arrows = null;
			src_arrows = Movie.CreateImage("arrows.png");
			Image menu_icon = Movie.CreateImage("menu_icon.png");
			actor_menu_icon = new Actor(menu_icon);
			arrow_actors[ARROW_LEFT] = new Actor(src_arrows, 0, 0, SRC_ARROW_WIDTH, SRC_ARROW_HEIGHT, 1);
			arrow_actors[ARROW_RIGHT] = new Actor(src_arrows, SRC_ARROW_WIDTH, 0, SRC_ARROW_WIDTH, SRC_ARROW_HEIGHT, 1);
			arrow_actors[ARROW_UP] = new Actor(src_arrows, 0, SRC_ARROW_HEIGHT, SRC_ARROW_WIDTH, SRC_ARROW_HEIGHT, 1);
			arrow_actors[ARROW_DOWN] = new Actor(src_arrows, SRC_ARROW_WIDTH, SRC_ARROW_HEIGHT, SRC_ARROW_WIDTH, SRC_ARROW_HEIGHT, 1);
		}
		
		/// <summary>
		/// Sizes the shared off-screen images for 7 options, plus one for the about screen and one
		/// for get-more-games when enabled. Each image is as wide as options.png and half as tall.
		/// </summary>
		public virtual void  initOptions() {
			int max = 7;
			if (ABOUT_SCREEN) {
				max++;
			}
			if (GET_MORE_GAMES) {
				max++;
			}
			StaticMenu.initOffscreenImages(max, OptionsImage.Width, OptionsImage.Height / 2);
		}
		
		/// <summary>
		/// Loaded once. A failed load leaves null and is tried again on the next access.
		/// </summary>
		public Image OptionsImage {
			
			get {
				
				if (image_options == null) {
					try {
						image_options = getImage("options.png");
					} catch (System.Exception) {
					}
				}
				return image_options;
			}
			
		}
		
		/// <summary>
		/// Creates a fresh StaticMenu for each popup, with a two-frame background cut vertically
		/// from options.png, and applies the FORMAT_MENU and MENU_ statics. On any failure it logs,
		/// and menu_options keeps its previous value.
		/// </summary>
		private void  initOptionsStatic() {
			Image l_options_image = null;
			try {
				MEAT.Platform.Debug("Margin is " + FORMAT_MENU_BUTTON_MARGIN);
				l_options_image = OptionsImage;
			
				Actor options_background = new Actor(l_options_image, 0, 0, l_options_image.Width, l_options_image.Height / 2, 2, Directions.Vertical, int.MaxValue);
				StaticMenu l_menu_options = new StaticMenu(this, options_background, DefaultGraphicalFont);
				l_menu_options.ID = ID_OPTIONS_STATIC_MENU;
				l_menu_options.Margin = FORMAT_MENU_BUTTON_MARGIN;
				l_menu_options.BaselineShift = FORMAT_MENU_BASELINE_SHIFT;
				l_menu_options.ButtonSpacing = FORMAT_MENU_BUTTON_SPACING;
				l_menu_options.Alignment = FORMAT_MENU_ALIGNMENT;
				l_menu_options.Scrollmode = MENU_SCROLL_MODE;
				l_menu_options.BackgroundColour = MENU_BACKGROUND_COLOUR;
				l_menu_options.BackgroundOutlineColour = MENU_BACKGROUND_OUTLINE_COLOUR;
				menu_options = l_menu_options;
			} catch (System.Exception ex) {
				MEAT.Platform.Debug(ex.ToString());
				System.Console.Write(ex.StackTrace);
			}
		}
		/// <summary>
		/// Builds a frozen actor with one frame per game from ButtonDrawables and shows the
		/// selected game's frame. A failure to set the frames is logged.
		/// </summary>
		public virtual void  initButtons() {
			Drawable[] drawables = ButtonDrawables;
			button_actor = new Actor(false);
			try {
				button_actor.Anim = drawables;
			} catch (System.Exception e) {
				MEAT.Platform.Debug("ERROR: check size of buttons.png");
				MEAT.Platform.Debug(e.ToString());
				System.Console.Write(e.StackTrace);
			}
			button_actor.Frame = selected_game;
			button_actor.freeze();
		}
		
		/// <summary>
		/// Cuts buttons.png into N_GAMES equal tiles, row by row: four games use a 2 by 2 grid, any
		/// other count a single row, e.g. three games on a 300 wide sheet give 100-wide buttons.
		/// BUTTON_WIDTH and BUTTON_HEIGHT are overwritten with the tile size.
		/// </summary>
		protected internal virtual Drawable[] ButtonDrawables {
			
			get {
				Image image = null;
				int x = 0;
				int y = 0;
				int i = 0;
				Drawable[] drawables = new Drawable[N_GAMES];
				try {
					image = getImage("buttons.png");
				} catch (System.Exception e) {
					MEAT.Platform.Debug(e.ToString());
					System.Console.Write(e.StackTrace);
				}
				switch (N_GAMES) {
					
					case 4: 
						BUTTON_WIDTH = image.Width / 2;
						BUTTON_HEIGHT = image.Height / 2;
						break;
					
					default: 
						BUTTON_WIDTH = image.Width / N_GAMES;
						BUTTON_HEIGHT = image.Height;
						break;
					
					}
				while (y < image.Height && i < N_GAMES) {
					while (x < image.Width && i < N_GAMES) {
						drawables[i] = new DrawableImage(0, 0, image, new MEATRectangle(x, y, BUTTON_WIDTH, BUTTON_HEIGHT), null);
						x += BUTTON_WIDTH;
						i++;
					}
					x = 0;
					y += BUTTON_HEIGHT;
				}
				return drawables;
			}
			
		}
		
		/// <summary>
		/// Prepares the digit and label actors and one off-screen image per game that
		/// refreshHiscores draws into. Graphical scores take their digits and label from
		/// menu_items.png; text scores render 0 to 9 and the G_TOP label in the text font.
		/// </summary>
		protected internal virtual void  initHiscoreActors() {
			int spacing = DefaultTextSpacing;
			Image image = null;
			int best_left;
			if (GRAPHICAL_HIGHSCORES) {
				// graphical highscores
				try {
					image = Movie.CreateImage("menu_items.png");
				} catch (System.Exception) {
				}
				hiscore_digits_actor = new Actor(image, GRID_SIZE * 3, 0, GRID_SIZE / 2, GRID_SIZE, 10);
				best_actor = new Actor(image, 1, 0, GRID_SIZE * 3 - 1, GRID_SIZE, 1);
				// Room for the label, seven digits and one pixel per digit, e.g. grid 24 gives a
				// 71-wide label and 12-wide digits: 71 + 84 + 7 = 162.
				best_left = best_actor.Bounds.IntWidth + (hiscore_digits_actor.Bounds.IntWidth * 7) + 7;
			} else {
				// text highscores
				hiscore_digits_actor = new Actor(false);
				ParagraphFormat lines = new ParagraphFormat(spacing, 0, ParagraphFormat.TEXTALIGN_MIDDLE, int.MaxValue);
				for (int i = 0; i < 10; i++) {
					DrawableGraphicalText digit = new DrawableGraphicalText(font_text, lines, System.Convert.ToString(i), null);
					hiscore_digits_actor.addDrawable(digit);
				}
				
				// A non-empty G_TOP gets a trailing colon; an empty one leaves the label blank.
				string p = getProperty("G_TOP", "");
				if (p.Length > 0) {
					p += ":";
				}
				GenericDrawableText t = new GenericDrawableText(font_text, lines, p, null);
				system_font_baseline_position = t.BaselinePosition;
				best_actor = new Actor(t);
				best_left = t.Bounds.IntWidth + (hiscore_digits_actor.Bounds.IntWidth * N_HIGHSCORE_DIGITS) + GRID_SIZE;
				// Text scores never get an image wider than a button.
				if (best_left > BUTTON_WIDTH) {
					best_left = BUTTON_WIDTH;
				}
			}
			hiscore_actor = new Actor(false);
			// Images are kept between calls, and only missing ones are created, so their size is
			// fixed by the first call.
			if (hiscore_images == null) {
				hiscore_images = new Image[N_GAMES];
			}
			for (int i = 0; i < N_GAMES; i++) {
				Image high_scores_text;
				if (hiscore_images[i] == null) {
					high_scores_text = Movie.CreateImage(best_left, Movie.Round(best_actor.Bounds[3]), 0);
					hiscore_images[i] = high_scores_text;
				}
				high_scores_text = hiscore_images[i];
				hiscore_actor.addDrawable(new DrawableImage(0, 0, high_scores_text, null, null));
			}
			hiscore_actor.freeze();
		}
		
		/// <summary>
		/// Redraws each game's score image. The matching button frame is drawn offset, so the image
		/// holds the slice of button behind the score, and then the label and digits are drawn on
		/// top. For text scores the image is filled first and the label and digits are centred.
		/// button_actor's frame is borrowed per game and set back to selected_game afterwards.
		/// </summary>
		public virtual void  refreshHiscores() {
			Digits draw_scores = new Digits(0, 0, N_HIGHSCORE_DIGITS, hiscore_digits_actor);
			draw_scores.Spacing = 1;
			Sprite best = new Sprite(best_actor);
			draw_scores.Top = 0;
			best.Top = 0;
			if (GenericDrawableText.text_type == 0) {
				best.Top = (draw_scores.Bounds[3] - system_font_baseline_position) / 2;
			}
			best.Left = 0;
			draw_scores.Left = best.Right;
			for (int i = 0; i < N_GAMES; i++) {
				int score = hiscores[i];
				draw_scores.Display = score;
				Image imgscores = hiscore_images[i];
				Graphics graphics = imgscores.Graphics;
				int oldFrame = button_actor.Frame;
				button_actor.Frame = i;
				if (GRAPHICAL_HIGHSCORES) {
					button_actor.draw(graphics, BUTTON_WIDTH / 2 - HIGHSCORE_MARGIN_LEFT, - (BUTTON_HEIGHT / 2) + (GRID_SIZE + HIGHSCORE_MARGIN_BOTTOM));
					best.draw(0, 0, graphics);
					draw_scores.draw(0, 0, graphics);
				} else {
					int spacing = DefaultTextSpacing;
					draw_scores.Spacing = spacing;
					float center = ((imgscores.Width - (best.Bounds[2] + draw_scores.Bounds[2])) / 2f) + HIGHSCORE_MARGIN_LEFT;
					graphics.SetColor(HIGHSCORE_BACKGROUND_COLOUR);
					graphics.FillRect(0, 0, imgscores.Width, imgscores.Height);
					button_actor.draw(graphics, imgscores.Width / 2, imgscores.Height - (BUTTON_HEIGHT / 2) + HIGHSCORE_MARGIN_BOTTOM);
					best.draw(center, 0, graphics);
					draw_scores.draw(center, 0, graphics);
					
				}
			}
			button_actor.Frame = selected_game;
		}
		
		public virtual void  loadMusic() {
		}
		
		public virtual void  loadFX() {
		}
		
		/// <summary>
		/// Start-up order: gaming platform, stored play time and play count (the count then goes up
		/// by one), frame rate and audio, click sound, arrows and option images, fonts, highscore
		/// agent and saved settings, then the get-more-games and rate-me switches. The first scene
		/// is the language chooser when multilingual; otherwise it is ad-sell, upsell or the main
		/// menu.
		/// </summary>
		public  override void  setup() {
			MEAT.Platform.InitGamingPlatform("false");
			gaming_platform = MEAT.Platform.Gaming;
			if (PLAYTIME_RESTRICTION > 0)
				loadPlaytimeStamp();
			// The count is loaded before it is incremented, so each launch adds one to the stored
			// total.
			loadPlaycountStamp();
			incPlaycountStamp();
			LinearFrameRate = 24;
			if (constants.Constants.Audio_Active) {
				MEAT.Platform.MediaInterface.MusicOn = true;
				MEAT.Platform.MediaInterface.FxOn = true;
				MEAT.Platform.MediaInterface.MusicVolume = MUSIC_VOLUME;
				MEAT.Platform.MediaInterface.FxVolume = FX_VOLUME;
				loadMusic();
				loadFX();
			} else {
				MEAT.Platform.MediaInterface.MusicOn = false;
				MEAT.Platform.MediaInterface.FxOn = false;
			}
			AUDIO_MOVE = - 1;
			AUDIO_SELECT = MEAT.Platform.MediaInterface.LoadSound("click");
			initArrowActors();
			initOptions();
			
			// Fonts come before the paragraph format, whose spacing is read from font_text.
			initDefaultGraphicalFont();
			initAlternativeGraphicalFont();
			initParagraphFormat();
			HighscoreAgent agent = new HighscoreAgent(this, N_GAMES, 10);
			highscore_agent = agent;
			// Restores scores, audio settings, language and the submitted platform score.
			// DEFAULT_SOUND_OFF then overrides the restored music setting.
			loadHiscores();
			if (DEFAULT_SOUND_OFF) {
				MEAT.Platform.MediaInterface.MusicOn = false;
			}
			
			initGetMoreGames();
			initRateMe();
			
			// Makes room in OptionsIcons for the get-more-games entry, but only if
			// initGetMoreGames left it enabled.
			if (GET_MORE_GAMES) {
				N_OPTIONS++;
			}
			if (MULTILINGUAL) {
				setScene(MODE_SELECT_LANGUAGE);
				
				// A landscape screen gets the warning layered over whichever first scene was
				// built.
				if (checkForLandscapeWarning()) {
					initSceneLandscapeNotSupported(Width, Height);
				}
			} else {
				if (ADSELL) {
					setScene(MODE_ADSELL);
				} else if (UPSELL) {
					setScene(MODE_UPSELL);
				} else {
					setScene(MODE_MAIN_MENU);
				}
				if (checkForLandscapeWarning()) {
					initSceneLandscapeNotSupported(Width, Height);
				}
			}
		}
		
		/// <summary>
		/// A GMG_MODE longer than one character selects the static URL; otherwise both mode and URL
		/// come from the app descriptor. The feature is turned off when either is missing or the
		/// mode reads 'off' in any letter case.
		/// </summary>
		protected virtual void  initGetMoreGames() {
			if (GET_MORE_GAMES) {
				string mode = GMG_MODE;
				if (mode.Length > 1) {
					// use static values
					get_more_games_url = GMG_URL;
				} else {
					// use values in app descriptor			
					mode = MEAT.Platform.AppProperty("GMG-Mode");
					get_more_games_url = MEAT.Platform.AppProperty("GMG-URL");
				}
				if (mode == null || get_more_games_url==null ||mode.ToLower().Equals("off")) {
					GET_MORE_GAMES = false;
				}
			}
		}
		
		
		
		/// <summary>
		/// Same source rule as initGetMoreGames. Rate-me is turned off when the mode is missing or
		/// reads 'off'; the URL is only stored.
		/// </summary>
		protected virtual void  initRateMe() {
			string rateme_mode;
			if (RATEME_MODE.Length > 1) {
				// use static values
				rateme_url = RATEME_URL;
				rateme_mode = RATEME_MODE;
			} else {
				// use values in app descriptor			
				rateme_mode = MEAT.Platform.AppProperty("RATEME-Mode");
				rateme_url = MEAT.Platform.AppProperty("RATEME-URL");
			}
			if (rateme_mode == null || rateme_mode == null || rateme_mode.ToLower().Equals("off")) {
				MEAT.Platform.Debug("Rate Me is OFF - No Properties Found...");
				RATE_ME = false;
			}
		}
		
		/// <summary>
		/// Runs each frame. Any deferred reset or return to the menu happens first. In instructions
		/// and about, a held UP, DOWN, 2, 8 or touch strip scrolls the page by one grid per frame.
		/// In option select with VISIBLE_MENU_OPTIONS set, a held UP or DOWN repeats in the menu.
		/// </summary>
		public override void  loop() {
			if (reset_game) {
				resetGameImpl();
			} else if (enter_main_menu) {
				MEAT.Platform.Debug("ENTER MAIN MENU");
				
				initArrowActors();
				setScene(MODE_MAIN_MENU);
				if (N_GAMES > 1) {
					addOptions();
				}
				enter_main_menu = false;
			}
			if (mode == MODE_INSTRUCTIONS || mode == MODE_ABOUT_SCREEN) {
				if (menu_instructions == null || menu_instructions.Mode == MenuMovie.MENU_SCROLLING) {
					Sprite button = (menu_instructions == null)?
					current_scene:(menu_instructions.Button);
					if (keyHeld(Movie.UP) || keyHeld(KEY_NUM2) || touchscreen_up_held) {
						// Scrolls only when the content is taller than the screen less two grids.
						// Upward scrolling stops at Top = GRID_SIZE and downward at height -
						// GRID_SIZE - content height, e.g. 800 - 24 - 1000 = -224. The scrolled
						// sprite is the page scene, or the instructions menu's button when one
						// exists.
						if (instructions_text_height > Movie.height - GRID_SIZE * 2 && button.Top < GRID_SIZE) {
							button.Top = System.Math.Min(button.Top + GRID_SIZE, GRID_SIZE);
						}
					} else if (keyHeld(Movie.DOWN) || keyHeld(KEY_NUM8) || touchscreen_down_held) {
						if (instructions_text_height > Movie.height - GRID_SIZE * 2 && button.Top + instructions_text_height > Movie.height - GRID_SIZE) {
							button.Top = System.Math.Max(button.Top - GRID_SIZE, Movie.height - GRID_SIZE - instructions_text_height);
						}
					}
				}
			} else if (mode == MenuMovie.MODE_OPTION_SELECT && VISIBLE_MENU_OPTIONS > - 1) {
				if (keyHeld(Movie.UP)) {
				   	menu_options.keyDown(Movie.UP);
				} else if (keyHeld(Movie.DOWN)) {
					menu_options.keyDown(Movie.DOWN);
				}
			}
		}
		
		/// <summary>
		/// Shows a dialog with the message centred, yes bottom right and no bottom left; the
		/// colours are reset to the defaults and audio is silenced. The get-more-games question
		/// reuses it, with the caller switching mode afterwards.
		/// </summary>
		public void  initSceneQuitConfirmation(string message) {
			mode = MODE_QUIT_CONFIRMATION;
			scene_quit = new Scene(0, 0, Movie.width, Movie.height);
			text_color = MEATColor.FromIntArray(new int[]{243, 172, 0});
			pad_color = MEATColor.FromIntArray(new int[]{242, 95, 9});
			border_color = MEATColor.FromIntArray(new int[]{168, 194, 196});
			Sprite message1 = createTextMessage(scene_quit, message, 0, 0);
			Sprite button1 = createTextMessage(scene_quit, (! LABEL_SOFTKEYS?getProperty("G_YES", "yes"):"# " + getProperty("G_YES", "yes")), 0, 0);
			button1.Bottom = Movie.height;
			button1.Right = Movie.width;
			button1.ID = ID_YES;
			button1.observer = this;
			Sprite button2 = createTextMessage(scene_quit, (! LABEL_SOFTKEYS?getProperty("G_NO", "no"):"* " + getProperty("G_NO", "no")), 0, 0);
			button2.Bottom = Movie.height;
			button2.Left = 0;
			button2.ID = ID_NO;
			button2.observer = this;
			addSprite(scene_quit);
			MEAT.Platform.MediaInterface.Silence();
		}
		
		/// <summary>
		/// Counts the prompt and schedules the next one RATEME_PROMPT_INC plays later, and saves
		/// this before showing, so the prompt counts even if the app is closed on it. The text
		/// comes from G_RATEME, or from G_RATEME_AGAIN after an earlier rating, with built-in
		/// English fallbacks.
		/// </summary>
		public void  initStateRateMePrompt() {
			current_scene = new Scene();
			addInstructionsBackground(current_scene);
			rateme_displayed = true;
			next_rateme_prompt = playcountstamp + RATEME_PROMPT_INC;
			n_rateme_prompts++;
			savePlaycountStamp();

			string message;
			if (last_version_rated == 0)
			{
				message = getProperty("G_RATEME");
				if (message == null)
					message = "Enjoying this game? Please give it a good rating and suggest how we can make it even better? Your feedback really helps us!";
			}
			else
			{
				message = getProperty("G_RATEME_AGAIN");
				if (message == null)
					message = "Please rate the updated version of this game - your feedback really helps us!"; 
			}
			
			mode = MODE_RATE_ME;
			scene_quit = new Scene(0, 0, Movie.width, Movie.height);
			reset_game = false;
			text_color = MEATColor.FromIntArray(new int[]{243, 172, 0});
			pad_color = MEATColor.FromIntArray(new int[]{242, 95, 9});
			border_color = MEATColor.FromIntArray(new int[]{168, 194, 196});
			Sprite message1 = createTextMessage(scene_quit, message, 0, 0);
			Sprite button1 = createTextMessage(scene_quit, (! LABEL_SOFTKEYS?"ok":"# ok"), 0, 0);
			button1.Bottom = Movie.height;
			button1.Right = Movie.width;
			button1.ID = ID_YES;
			button1.observer = this;
			Sprite button2 = createTextMessage(scene_quit, (! LABEL_SOFTKEYS?getProperty("G_NO", "no"):"* " + getProperty("G_NO", "no")), 0, 0);
			button2.Bottom = Movie.height;
			button2.Left = 0;
			button2.ID = ID_NO;
			button2.observer = this;
			current_scene.addSprite(scene_quit);
			addSprite(current_scene);
			MEAT.Platform.Debug("Initialising Rate Me Confirmation " + scene_quit);
		}
		
		public void  endStateRateMePrompt() {
			current_scene.kill();
		}
		
		/// <summary>
		/// Marks rating as done. The prompt count jumps to int.MaxValue, past MAX_RATEME_PROMPTS,
		/// so neither the prompt nor the menu option comes back, and the running version is
		/// recorded so that a later version re-arms them. It then opens the store's rating page.
		/// </summary>
		public bool showRatingsPage() {
			music_playing = false;
			n_rateme_prompts = int.MaxValue;
			last_version_rated = MEAT.Platform.VersionNumber;
			savePlaycountStamp();
			MEAT.Platform.RateApp("false");
			return true;
		}
		
		/// <summary>
		/// Blocking error dialog on a dark background. Its only button, and the pound or right soft
		/// key, quit the app.
		/// </summary>
		public void  initSceneStartupError() {
			mode = MODE_STARTUP_ERROR;
			scene_quit = new Scene(0, 0, Movie.width, Movie.height);
			scene_quit.BgColor = MENU_JNGG_COLOR;
			text_color = MEATColor.FromIntArray(new int[]{243, 172, 0});
			pad_color = MEATColor.FromIntArray(new int[]{242, 95, 9});
			border_color = MEATColor.FromIntArray(new int[]{168, 194, 196});
			Sprite message1 = createTextMessage(scene_quit, getProperty("G_STARTUP_ERROR", "startup error"), 0, 0);
			Sprite button1 = createTextMessage(scene_quit, (! LABEL_SOFTKEYS?getProperty("G_OK", "ok"):"# " + getProperty("G_OK", "ok")), 0, 0);
			button1.Bottom = Movie.height - 1;
			button1.Right = Movie.width - 1;
			button1.ID = ID_YES;
			button1.observer = this;
			addSprite(scene_quit);
		}
		
		public bool checkForLandscapeWarning() {
			return checkForLandscapeWarning(Width, Height);
		}
		
		/// <summary>
		/// Counts as landscape only when the width exceeds the height by more than 12, e.g. 480 by
		/// 470 is not landscape.
		/// </summary>
		public bool checkForLandscapeWarning(int w, int h) {
			if (LANDSCAPE_WARNING == false) {
				return false;
			}
			if (w > h + 12) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Switches the clip to the new size, disables the options channel on the current scene and
		/// menu, saves the mode and shows a black full-screen message. keyDown ignores every key
		/// while this mode is active.
		/// </summary>
		public void  initSceneLandscapeNotSupported(int new_width, int new_height) {
			cached_clip = Movie.current_clip;
			Movie.current_clip = new MEATRectangle(0, 0, new_width, new_height);
			Movie.movie.clip_set = false;
			if (LANDSCAPE_WARNING == false) {
				return ;
			}
			// grey out current scene
			if (current_scene != null) {
				current_scene.setFlag(CHANNEL_OPTIONS, false);
			}
			if (menu_options != null) {
				menu_options.setFlag(CHANNEL_OPTIONS, false);
			}
			previous_mode = mode;
			mode = MODE_LANDSCAPE_NOT_SUPPORTED;
			scene_lns = new Scene(0, 0, new_width, new_height);
			scene_lns.BgColor = MEATColor.Black;
			createTextMessage(scene_lns, getProperty("G_LANDSCAPE", "Landscape mode not supported."), 0, 0);
			addSprite(scene_lns);
		}
		
		/// <summary>
		/// Restores the clip, the previous mode and the disabled scenes, then repaints.
		/// </summary>
		private void  endSceneLandscapeNotSupported() {
			Movie.current_clip = cached_clip;
			Movie.movie.clip_set = false;
			repaintAll();
			if (LANDSCAPE_WARNING == false) {
				return ;
			}
			mode = previous_mode;
			if (current_scene != null) {
				current_scene.setFlag(CHANNEL_OPTIONS, true);
			}
			if (menu_options != null) {
				menu_options.setFlag(CHANNEL_OPTIONS, true);
			}
			scene_lns.kill();
			scene_lns = null;
			// Splash, upsell and ad-sell screens are not resumed; they are discarded and replaced
			// by the main menu. A game redraws its border and HUD instead.
			if (mode == MODE_SPLASH_1 || mode == MODE_SPLASH_2 || mode == MODE_UPSELL || mode == MODE_ADSELL) {
				current_scene.observer = null;
				current_scene.kill();
				reSetClip();
				current_scene.flush();
				setScene(MODE_MAIN_MENU);
			} else if (current_scene is GenericGame) {
				((GenericGame) current_scene).redrawBorder();
				((GenericGame) current_scene).redrawHUD();
			}
		}
		
		public virtual void  quitApp() {
			stop();
		}
		
		/// <summary>
		/// Releases the shared option images by sizing them to zero before asking the platform to
		/// quit.
		/// </summary>
		public  override void  cleanup() {
			MEAT.Platform.Debug("*********************************************************");
			MEAT.Platform.Debug("**\t\t\t\t\t\tMovie Stopped\t\t\t\t\t**");
			MEAT.Platform.Debug("*********************************************************");
			StaticMenu.initOffscreenImages(0, 0, 0);
			MEAT.Platform.QuitApp();
		}
		
		/// <summary>
		/// Sizes between h &lt; w and w &gt; h + 12 keep the current state, so a small difference
		/// does not switch the warning on or off.
		/// </summary>
		public virtual void  sizeChanged(int w, int h) {
			if (checkForLandscapeWarning(w, h) && mode != MODE_LANDSCAPE_NOT_SUPPORTED) {				
				initSceneLandscapeNotSupported(w, h);
			} else if (h >= w && mode == MODE_LANDSCAPE_NOT_SUPPORTED) {
				endSceneLandscapeNotSupported();
			}
		}
		
		/// <summary>
		/// In plain menu modes with no paused game, it only marks music as playing. Otherwise it
		/// repaints everything and silences audio, unless the current scene is a game that refuses
		/// to pause.
		/// </summary>
		public  override void  resume() {
			debug_string += "r:";
			if (mode != 0 && mode != MODE_SELECT_LANGUAGE && mode != MODE_START_GAME && mode != MODE_CONTINUE_GAME && mode != MODE_SPLASH_2 && mode != MODE_SPLASH_1 && mode != MODE_ADSELL && mode != MODE_UPSELL && paused_game == null) {
				music_playing = true;
			} else {
				repaintAll();
				if (!(current_scene is GenericGame) || ((GenericGame) current_scene).pauseAllowed()) {
					MEAT.Platform.MediaInterface.Silence();
					music_playing = false;
				}
			}
		}
		
		/// <summary>
		/// Always silences audio. A game that refuses to pause keeps running; otherwise pause(true)
		/// opens the pause menu.
		/// </summary>
		public  override void  pause() {
			debug_string += "p:";
			MEAT.Platform.MediaInterface.Silence();
			music_playing = false;
			if ((current_scene is GenericGame) && !((GenericGame) current_scene).pauseAllowed()) {
				return ;
			}
			pause(true);
		}
		
		/// <summary>
		/// Pausing a running game saves the clip, switches to a full-screen clip, pauses the game,
		/// disables its options channel, moves it to paused_game and shows the options. Unpausing
		/// reverses this and sets the mode to MODE_START_GAME; it expects a paused game to exist.
		/// </summary>
		public virtual void  pause(bool on) {
			if (on) {
				// Outside a running game, or with a game already paused, pausing only silences
				// audio.
				if (paused_game == null && (mode == MODE_START_GAME || mode == MODE_CONTINUE_GAME)) {
					cached_clip = Movie.current_clip;
					Movie.current_clip = new MEATRectangle(0, 0, Movie.width, Movie.height);
					Movie.movie.clip_set = false;
					MEAT.Platform.MediaInterface.Silence();
					((GenericGame) current_scene).pause(true);
					current_scene.setFlag(CHANNEL_OPTIONS, false);
					paused_game = current_scene;
					current_scene = null;
					addOptions();
				} else {
					MEAT.Platform.MediaInterface.Silence();

					music_playing = false;
				}
			} else {
				if (menu_options != null) {
					menu_options.kill();
				}
				Movie.current_clip = cached_clip;
				Movie.movie.clip_set = false;
				paused_game.setFlag(CHANNEL_OPTIONS, true);
				current_scene = paused_game;
				repaintAll();
				paused = false;
				((GenericGame) current_scene).pause(false);
				paused_game = null;
				mode = MenuMovie.MODE_START_GAME;
			}
		}
		
		/// <summary>
		/// Key releases only matter to a running game, so they are forwarded only in game modes.
		/// </summary>
		public override void  keyUp(int k) {
			switch (mode) {
				
				case MODE_START_GAME: 
				case MODE_CONTINUE_GAME: 
					current_scene.keyUp(k);
					break;
				}
		}

		/// <summary>
		/// Routes a key press by mode. Game-action codes and raw key codes are both compared, so
		/// soft keys, the direction keys and the numeric keys 0 to 9, * and # can each trigger the
		/// same actions.
		/// </summary>
		public override void keyDown(int k)
		{
			int action = getGameAction(k);
			switch (mode) {
				
				// Without a buy URL the upsell screen ignores keys.
				case MODE_UPSELL: 
					string url = getProperty("AD_BUYNOW_URL_ML");
					if (url == null || url.Length == 0) {
						return ;
					}
					// Dismissal is ignored until the countdown has reached zero.
					if (action == ACTION_SOFT_LEFT || action == KEY_STAR) {
						if (upsell_countdown <= 0) {
							current_scene.kill();
						}
					} else if (action == ACTION_SOFT_RIGHT || action == KEY_POUND) {
						get_more_games_url = url;
						getMoreGames();
					}
					break;
				
				case MODE_STARTUP_ERROR: 
					if (action == KEY_POUND || action == ACTION_SOFT_RIGHT) {
						quitApp();
					}
					break;
				
				case MODE_SELECT_LANGUAGE: 
					if (MULTILINGUAL) {
						// Wraps around the list in both directions, e.g. DOWN on the last of five
						// buttons goes to index 0.
						if (action == Movie.UP) {
							selected_language_index--;
							if (selected_language_index < 0) {
								selected_language_index = sprites_language_buttons.Size() - 1;
							}
							LanguageSelectionByIndex = selected_language_index;
						} else if (action == Movie.DOWN) {
							selected_language_index++;
							if (selected_language_index == sprites_language_buttons.Size()) {
								selected_language_index = 0;
							}
							LanguageSelectionByIndex = selected_language_index;
						} else if (action == Movie.FIRE) {
							endStateSelectLanguage();
						}
					}
					break;
				
				case MODE_REGISTER_SCORE: 
					if (USE_HIGHSCORE_AGENT) {
						HighscoreAgent highscore_agent = (HighscoreAgent) this.highscore_agent;
						highscore_agent.keyDown(k);
					}
					break;
				
				case MODE_LANDSCAPE_NOT_SUPPORTED: 
					break;
				
				case MODE_RATE_ME: 
					// * or 1 declines and # or 3 accepts. Both end the prompt and go to the main
					// menu, and accepting first opens the rating page.
					if (action == ACTION_SOFT_LEFT || k == KEY_STAR || k == KEY_NUM1) {
						endStateRateMePrompt();
						setScene(MODE_MAIN_MENU);
					} else if (action == ACTION_SOFT_RIGHT || k == KEY_POUND || k == KEY_NUM3) {
						showRatingsPage();
						endStateRateMePrompt();
						setScene(MODE_MAIN_MENU);
					}
					break;
				
				case MODE_QUIT_CONFIRMATION: 
				case MODE_GMG_CONFIRMATION: 
					if (action == ACTION_SOFT_LEFT || k == KEY_STAR || k == KEY_NUM1) {
						soundOn();
						cancelQuitConfirmation();
					} else if (action == ACTION_SOFT_RIGHT || k == KEY_POUND || k == KEY_NUM3) {
						if (mode == MODE_QUIT_CONFIRMATION) {
							quitApp();
						} else {
							bool fine = getMoreGames();
							cancelQuitConfirmation();
						}
					}
					break;
				
				// Any key skips a splash by removing it and calling spriteDied directly.
				case MODE_SPLASH_1: 
					removeSprite(current_scene);
					reSetClip();
					spriteDied(current_scene);
					break;
				
				case MODE_SPLASH_2: 
					removeSprite(current_scene);
					reSetClip();
					spriteDied(current_scene);
					break;
				
				case MODE_START_GAME: 
				case MODE_CONTINUE_GAME: 
					// Key 0, or the left soft key when LSK_PAUSE is on and the game allows
					// pausing, opens the pause menu. pointerEvent also sends key 0 for a press in
					// the top-left hotspot. All other keys go to the game.
					if (k == KEY_NUM0 || action == KEY_NUM0 || (action == ACTION_SOFT_LEFT && LSK_PAUSE && ((GenericGame) current_scene).pauseAllowed())) {
						pause();
					} else {
						current_scene.keyDown(k);
					}
					break;
				
				case MODE_ABOUT_SCREEN: 
				case MODE_INSTRUCTIONS: 
					switch (action) {
						
						case Movie.UP: 
						case Movie.DOWN: 
						case KEY_NUM2: 
						case KEY_NUM8: 
							// scrolling is handled in loop()
							break;
						
						// Right on the last page wraps to the first, and left on the first page to
						// the last, e.g. with 3 pages, left from page 0 shows page 2.
						case Movie.RIGHT: 
						case KEY_NUM6: 
							if (instructions_page == n_instructions - 1) {
								instructions_page = 0;
							} else {
								instructions_page++;
							}
							addInstructionsPage(instructions_page);
							showScrollArrows();
							break;
						
						case Movie.LEFT: 
						case KEY_NUM4: 
							if (instructions_page == 0) {
								instructions_page = n_instructions - 1;
							} else {
								instructions_page--;
							}
							addInstructionsPage(instructions_page);
							showScrollArrows();
							break;
						
						// Any key other than the navigation keys leaves the screen.
						default: 
							returnToMainMenuFromInstructions();
							break;
						
						}
					break;
				
				// Any key closes the highscore table.
				case MODE_HIGHSCORES: 
					returnToMainMenuFromHighscores();
					break;
				
				case MODE_OPTION_SELECT: 
					if (OPTIONS_MENU_TYPE == 1) {
						StaticMenu menu = this.menu_options;
						// With the music or effects option selected, left and right change the
						// volume in steps of 10 and save it.
						if (menu.SelectedOptionID == OPTION_TOGGLE_MUSIC) {
							switch (action) {
								
								case Movie.LEFT: 
									// Reaching 0 switches music off and returns before the key
									// reaches the menu. Otherwise the label shows tenths, e.g. 50
									// reads 'music: 5'.
									MUSIC_VOLUME -= 10;
									if (MUSIC_VOLUME <= 0) {
										MUSIC_VOLUME = 0;
										MEAT.Platform.MediaInterface.MusicOn = false;
										menu.changeOptionByID(OPTION_TOGGLE_MUSIC, null, getProperty("G_MUSIC_IS_OFF", "music is off"));
										music_playing = false;
										MEAT.Platform.MediaInterface.MusicVolume = MUSIC_VOLUME;
										saveHiscores();
										return ;
									}
									menu.changeOptionByID(OPTION_TOGGLE_MUSIC, null, getProperty("G_MUSIC", "music") + ": " + (MUSIC_VOLUME / 10));
									MEAT.Platform.MediaInterface.MusicVolume = MUSIC_VOLUME;
									saveHiscores();
									break;
								
								case Movie.RIGHT: 
									// Raising is capped at 100 and switches music on, so a volume
									// step also undoes 'music is off'.
									MUSIC_VOLUME += 10;
									if (MUSIC_VOLUME > 100) {
										MUSIC_VOLUME = 100;
									}
									bool l_music_on = MEAT.Platform.MediaInterface.MusicOn;
									MEAT.Platform.MediaInterface.MusicOn = true;
									menu.changeOptionByID(OPTION_TOGGLE_MUSIC, null, getProperty("G_MUSIC", "music") + ": " + (MUSIC_VOLUME / 10));
									MEAT.Platform.MediaInterface.MusicVolume = MUSIC_VOLUME;
									saveHiscores();
									break;
								}
						} else if (menu.SelectedOptionID == OPTION_TOGGLE_FX) {
							switch (action) {
								
								case Movie.LEFT: 
									FX_VOLUME -= 10;
									if (FX_VOLUME <= 0) {
										FX_VOLUME = 0;
										MEAT.Platform.MediaInterface.FxOn = false;
										menu.changeOptionByID(OPTION_TOGGLE_FX, null, getProperty("G_FX_ARE_OFF", "fx are off"));
										MEAT.Platform.MediaInterface.FxVolume = FX_VOLUME;
										saveHiscores();
										return ;
									}
									menu.changeOptionByID(OPTION_TOGGLE_FX, null, getProperty("G_FX", "effects") + ": " + (FX_VOLUME / 10));
									MEAT.Platform.MediaInterface.FxVolume = FX_VOLUME;
									saveHiscores();
									break;
								
								case Movie.RIGHT: 
									FX_VOLUME += 10;
									if (FX_VOLUME > 100) {
										FX_VOLUME = 100;
									}
									MEAT.Platform.MediaInterface.FxOn = true;
									menu.changeOptionByID(OPTION_TOGGLE_FX, null, getProperty("G_FX", "effects") + ": " + (FX_VOLUME / 10));
									MEAT.Platform.MediaInterface.FxVolume = FX_VOLUME;
									saveHiscores();
									break;
								}
						}
					}
					// After a volume change the key still goes to the menu, so left and right also
					// reach StaticMenu.
					menu_options.keyDown(k);
					break;
				
				case MODE_MAIN_MENU:
				case MODE_BUTTON_SELECT:
					menu_buttons.keyDown( k );
					break;
				
				default: 
					customModeKeyDown(k);
					break;
				
				}
		}
		
		/// <summary>
		/// OPTIONS_MENU_TYPE is 1, which equals MENU_STATIC, so the options popup is rebuilt with
		/// addOptions.
		/// </summary>
		private void  cancelQuitConfirmation() {
			scene_quit.kill();
			if (OPTIONS_MENU_TYPE == MENU_SCROLLING) {
				((SpriteObserver) menu_options).timerEvent(null, ID_OPTIONS_DEACTIVATE);
				mode = MODE_OPTION_SELECT;
			} else {
				addOptions();
			}
		}
		
		public virtual void  customModeKeyDown(int k) {
		}
		
		/// <summary>
		/// Default values offered to the highscore agent: lowest entry 250 with steps of 250.
		/// </summary>
		public virtual int getDefaultHighscoreLowest(int game) {
			return 250;
		}
		
		public virtual int getDefaultHighscoreIncrement(int game) {
			return 250;
		}
		
		/// <summary>
		/// With N_GAMES at 1, the mode ends as option select, because setScene(MODE_MAIN_MENU) has
		/// already added the options.
		/// </summary>
		private void returnToMainMenuFromHighscores()
		{
			scene_highscores.flush();
			scene_highscores.kill();
			((HighscoreAgent) highscore_agent).flushImages();
			scene_highscores = null;
			Scene.clear();
			setScene(MODE_MAIN_MENU);
			if (N_GAMES > 1 && ! cancel_choice)
			{
				addOptions();
			}
			else if (N_GAMES > 1)
			{
				mode = MODE_BUTTON_SELECT;
			}
			else
			{
				mode = MODE_OPTION_SELECT;
			}
		}
		
		/// <summary>
		/// Opened from the pause menu, the screen returns to the paused game with its options.
		/// Otherwise it goes back to the main menu.
		/// </summary>
		private void  returnToMainMenuFromInstructions() {
			flushInstructions();
			scene_instructions_background.kill();
			if (paused_game == null) {
				setScene(MODE_MAIN_MENU);
				if (N_GAMES > 1) {
					addOptions();
				}
			} else {
				paused_game.show();
				addOptions();
			}
		}
		
		/// <summary>
		/// Resets the clip to the whole movie. Splash 2 may have narrowed it to its image.
		/// </summary>
		private void  reSetClip() {
			Movie.current_clip[0] = 0;
			Movie.current_clip[1] = 0;
			Movie.current_clip[2] = Movie.width;
			Movie.current_clip[3] = Movie.height;
			clip_set = false;
		}
		
		/// <summary>
		/// Moves the intro sequence on when a timed scene ends. Splash 1 leads to splash 2; splash
		/// 2 to ad-sell, upsell or the menu; ad-sell to an interstitial ad and then upsell or the
		/// menu; upsell to the menu. Each step first resets the clip and releases the scene's
		/// resources. Sprites with other IDs are ignored.
		/// </summary>
		public virtual void  spriteDied(Sprite sprite) {
			switch (sprite.ID) {
				
				case MODE_SPLASH_1: 
					reSetClip();
					current_scene.BgColor = null;
					current_scene.flush();
					Movie.flushImage("splash_1.png");
					setScene(MODE_SPLASH_2);
					break;
				
				case MODE_SPLASH_2: 
					reSetClip();
					current_scene.flush();
					Movie.flushImage("splash_2.png");
					
					if (ADSELL) {
						setScene(MODE_ADSELL);
					} else if (UPSELL) {
						setScene(MODE_UPSELL);
					} else {
						setScene(MODE_MAIN_MENU);
					}
					break;
				
				case MODE_ADSELL: 
					reSetClip();
					current_scene.flush();
					MEAT.Platform.Ads.ShowInterstitial(true, true, true);
					if (UPSELL) {
						setScene(MODE_UPSELL);
					} else {
						setScene(MODE_MAIN_MENU);
					}
					break;
				
				case MODE_UPSELL: 
					reSetClip();
					current_scene.flush();
					setScene(MODE_MAIN_MENU);
					break;
				}
		}
		public virtual void  spriteChangedActor(Sprite sprite, Actor actor) {
		}
		
		public virtual void  addToWorld(Sprite sprite, System.Object world) {
		}
		
		public virtual bool update(Sprite sprite) {
			return true;
		}
		
		public virtual bool doCollisionDetection(Sprite sprite) {
			return true;
		}
		
		public virtual bool motionEvent(Sprite sprite, Motion motion, Actions action) {
			return true;
		}
		
		private void  hideScrollArrows() {
			instructions_arrows.hide();
		}
		
		private void  showScrollArrows() {
			if (instructions_text_height > Movie.height - GRID_SIZE * 2) {
				instructions_arrows.flash(ScrollingMenu.FLASH_FREQ);
			} else {
				instructions_arrows.hide();
			}
		}
		
		/// <summary>
		/// Dispatches on the ID of the sprite that fired. The upsell countdown ticks, splash scenes
		/// act as if fire was pressed and the highscore scene closes. The static menu passes the
		/// chosen option ID as the event ID. A flashing option sprite is mapped back to its index,
		/// and a flashing game button opens the options.
		/// </summary>
		public virtual void  timerEvent(Sprite sprite, int id) {
			switch (sprite.ID) {
				
				case ID_NO:
					if (id == EVENT_UPSELL_COUNTDOWN) {
						upsell_countdown--;
						updateUpSellCountdown();
					}
					break;
				
				case MODE_SPLASH_1: 
				case MODE_SPLASH_2: 
					keyDown(Movie.FIRE);
					break;
				
				case ID_HIGHSCORES: 
					returnToMainMenuFromHighscores();
					break;
				
				case ID_OPTIONS_STATIC_MENU: 
					activateOption(id);
					break;
				
				case ID_OPTIONS_SPRITE: 
					if (id != EVENT_OPTIONS_ACTIVATE) {
						break;
					}
					Drawable d = options_actor.Drawable;
					int i = 0;
					// Finds the index of the current options frame by comparing drawables. When
					// none matches, i ends at options.Length.
					while (i < options.Length && options[i] != d) {
						i++;
					}
					sprite.flash(0);
					activateOption(i);
					break;
				
				case ID_BUTTON_SPRITE: 
					if (id != EVENT_INIT_OPTIONS) {
						break;
					}
					sprite.flash(0);
					addOptions();
					break;
				}
		}
		
		/// <summary>
		/// Carries out a menu option. Options that change screens release the main menu first, or
		/// only the popup when a game is paused. Toggles update the label in place, save and return
		/// to option select. IDs not handled here go to activateAdditionalOptions.
		/// </summary>
		protected internal virtual void  activateOption(int n) {
			mode = EVENT_OPTIONS_ACTIVATE;
			switch (n) {
				
				case OPTION_RATE_APP: 
					showRatingsPage();
					mode = MODE_OPTION_SELECT;
					break;
				case OPTION_GET_MORE_GAMES: 
					initSceneQuitConfirmation(getProperty("G_GMG", "Are you sure you want to quit the application to get more games?"));
					mode = MODE_GMG_CONFIRMATION;
					break;
				case OPTION_HIGHSCORES: 
					endSceneMainMenu();
					setScene(MODE_HIGHSCORES);
					break;
				
				case OPTION_ABOUT_SCREEN: 
					if (paused_game == null) {
						endSceneMainMenu();
					} else {
						menu_options.kill();
					}
					setScene(MODE_ABOUT_SCREEN);
					break;
				
				case OPTION_START_GAME: 
					endSceneMainMenu();
					setScene(MODE_START_GAME);
					break;
				
				case OPTION_CONTINUE_GAME: 
					if (paused_game == null) {
						endSceneMainMenu();
						setScene(MODE_CONTINUE_GAME);
					} else {
						cancel_choice = false;
						pause(false);
					}
					break;
				
				case OPTION_INSTRUCTIONS: 
					if (paused_game == null) {
						endSceneMainMenu();
					} else {
						menu_options.kill();
					}
					setScene(MODE_INSTRUCTIONS);
					break;
				
				case OPTION_TOGGLE_MUSIC: 
					// Off keeps MUSIC_VOLUME for later but sets the platform volume to 0. On
					// restores it, raised to at least 10 so the label never reads 0.
					if (MEAT.Platform.MediaInterface.MusicOn) {
						menu_options.changeOptionByID(OPTION_TOGGLE_MUSIC, null, getProperty("G_MUSIC_IS_OFF", "music is off"));
						MEAT.Platform.MediaInterface.MusicOn = false;
						music_playing = false;
						MEAT.Platform.MediaInterface.MusicVolume = 0;
					} else {
						if (MUSIC_VOLUME < 10) {
							MUSIC_VOLUME = 10;
						}
						MEAT.Platform.MediaInterface.MusicVolume = MUSIC_VOLUME;
						menu_options.changeOptionByID(OPTION_TOGGLE_MUSIC, null, getProperty("G_MUSIC", "music") + ": " + (MUSIC_VOLUME / 10));
						MEAT.Platform.MediaInterface.MusicOn = true;
					}
					saveHiscores();
					mode = MODE_OPTION_SELECT;
					break;
				
				case OPTION_TOGGLE_FX: 
					if (MEAT.Platform.MediaInterface.FxOn) {
						menu_options.changeOptionByID(OPTION_TOGGLE_FX, null, getProperty("G_FX_ARE_OFF", "effects are off"));
						MEAT.Platform.MediaInterface.FxOn = false;
						MEAT.Platform.MediaInterface.FxVolume = 0;
					} else {
						MEAT.Platform.MediaInterface.FxOn = true;
						if (FX_VOLUME < 10) {
							FX_VOLUME = 10;
						}
						MEAT.Platform.MediaInterface.FxVolume = FX_VOLUME;
						menu_options.changeOptionByID(OPTION_TOGGLE_FX, null, getProperty("G_FX", "effects") + ": " + (FX_VOLUME / 10));
					}
					saveHiscores();
					mode = MODE_OPTION_SELECT;
					break;
				
				// Older sound options swap the frame of the options actor between the on and off
				// drawables instead of relabelling.
				case OPTION_SOUND_IS_ON: 
					MEAT.Platform.MediaInterface.MusicOn = false;
					MEAT.Platform.MediaInterface.Silence();
					music_playing = false;
					options_actor.Anim[options_actor.Frame] = options[OPTION_SOUND_IS_OFF];
					((SpriteObserver) menu_options).timerEvent(null, ID_OPTIONS_DEACTIVATE);
					mode = MenuMovie.MODE_OPTION_SELECT;
					saveHiscores();
					break;
				
				case OPTION_SOUND_IS_OFF: 
					MEAT.Platform.MediaInterface.MusicOn = true;
					options_actor.Anim[options_actor.Frame] = options[OPTION_SOUND_IS_ON];
					((SpriteObserver) menu_options).timerEvent(null, ID_OPTIONS_DEACTIVATE);
					mode = MenuMovie.MODE_OPTION_SELECT;
					saveHiscores();
					if (current_scene is GenericGame) {
						((GenericGame) current_scene).soundOn();
					} else if (paused_game == null) {
						soundOn();
					}
					break;
				
				// During a pause, 'choose game' either tears the game down or resumes it. From the
				// main menu, it closes the options and returns to game selection.
				case OPTION_CANCEL_CHOICE: 
					if (paused_game != null) {
						cancel_choice = true;
						// quitToMainMenu decides whether leaving ends the game through resetGame
						// or just resumes it with its options channel disabled.
						if (((GenericGame) paused_game).quitToMainMenu()) {
							resetGame();
						} else {
							Scene PAUSED_MENU = paused_game;
							pause(false);
							PAUSED_MENU.setFlag(CHANNEL_OPTIONS, false);
						}
					} else {
						selected_option = 0;
						menu_options.kill();
						mode = MODE_BUTTON_SELECT;
						menu_buttons.deactivate();
					}
					break;
				
				case OPTION_QUIT_ALL: 
					cancel_choice = false;
					if (paused_game != null) {
						if (((GenericGame) paused_game).quitToMainMenu()) {
							resetGame();
						} else {
							Scene PAUSED_MENU = paused_game;
							pause(false);
							PAUSED_MENU.setFlag(CHANNEL_OPTIONS, false);
						}
					} else {
						initSceneQuitConfirmation(getProperty("G_QUIT", "Are you sure you want to quit?"));
					}
					break;
				
				default: 
					if (activateAdditionalOptions(n)) {
						if (menu_options != null) {
							menu_options.kill();
						}
					}
					break;
				}
		}
		
		public virtual bool activateAdditionalOptions(int id) {
			return false;
		}
		
		/// <summary>
		/// No menu is shown once the play-time allowance is used up.
		/// </summary>
		public virtual void  addOptions() {
			MEAT.Platform.Debug("Adding Options");
			if (PLAYTIME_RESTRICTION > 0 && playtimeRemaining() <= 0) return;
			addOptionsStatic();
		}

		/// <summary>
		/// Builds a fresh popup in a fixed order: start or new game, continue, instructions, music
		/// and effects, highscores, about, choose game, exit, more games, rate app, then the
		/// subclass's extras. It places the popup at the screen centre and adds it on
		/// CHANNEL_OPTIONS in option-select mode.
		/// </summary>
		public void  addOptionsStatic() {
			initOptionsStatic();
			Actor[] icons = OptionsIcons;
			StaticMenu menu = this.menu_options;
			if (menu_buttons != null) {
				menu_buttons.activate();
			}
			if (paused_game == null) {
				menu.addOption(! hasContinue(selected_game) ? getProperty("G_START_GAME", "start game") : getProperty("G_NEW_GAME", "new game"), icons[ICON_START_GAME], OPTION_START_GAME);
			}
			// Continuing from storage is only offered when the stored game opens and
			// validateSavedGame accepts it without throwing. During a pause, continue is always
			// offered.
			if (hasContinue(selected_game) && paused_game == null) {
				try {
					validateSavedGame(openRMSInput());
					menu.addOption(getProperty("G_CONTINUE_GAME", "continue game"), icons[ICON_CONTINUE_GAME], OPTION_CONTINUE_GAME);
				} catch (System.Exception) {
				}
			} else if (paused_game != null) {
				menu.addOption(getProperty("G_CONTINUE_GAME", "continue game"), icons[ICON_CONTINUE_GAME], OPTION_CONTINUE_GAME);
			}
			// During a pause, instructions are offered only when INGAME_INSTRUCTIONS is on.
			if (INGAME_INSTRUCTIONS || paused_game == null) {
				menu.addOption(getProperty("G_INSTRUCTIONS", "instructions"), icons[ICON_INSTRUCTIONS], OPTION_INSTRUCTIONS);
			}
			if (music_active) {
				if (MUSIC_VOLUME > 0 && MEAT.Platform.MediaInterface.MusicOn) {
					menu.addOption( getProperty( "G_MUSIC", "music" ) + ": " + ( MUSIC_VOLUME / 10 ), icons[ ICON_SOUND ], OPTION_TOGGLE_MUSIC, true, false );
				} else {
					menu.addOption(getProperty("G_MUSIC_IS_OFF", "music is off"), icons[ICON_SOUND], OPTION_TOGGLE_MUSIC, true, false);
				}
			}
			if (fx_active) {
				if (FX_VOLUME > 0 && MEAT.Platform.MediaInterface.FxOn) {
					menu.addOption(getProperty("G_FX", "effects") + ": " + (FX_VOLUME / 10), icons[ICON_SOUND], OPTION_TOGGLE_FX, true, false);
				} else {
					menu.addOption(getProperty("G_FX_ARE_OFF", "effects are off"), icons[ICON_SOUND], OPTION_TOGGLE_FX, true, false);
				}
			}
			if (USE_HIGHSCORE_AGENT) {
				if (hasHighscores(selected_game) && paused_game == null) {
					menu.addOption(getProperty("G_HIGHSCORES", "highscores"), icons[ICON_HIGHSCORES], OPTION_HIGHSCORES);
				}
			}
			if (ABOUT_SCREEN) {
				if (INGAME_INSTRUCTIONS || paused_game == null) {
					menu.addOption(getProperty("G_ABOUT_GAME", "about game"), icons[ICON_ABOUT_GAME], OPTION_ABOUT_SCREEN);
				}
			}
			if (N_GAMES > 1) {
				// only provide as an option if there is more than one game
				menu.addOption(getProperty("G_CANCEL_CHOICE", "choose game"), icons[ICON_CANCEL_CHOICE], OPTION_CANCEL_CHOICE);
			}
			if (paused_game != null) {
				menu.addOption( getProperty( "G_EXIT_GAME", "exit game" ), icons[ ICON_QUIT_GAME ], OPTION_QUIT_ALL );
			} else {
				menu.addOption( getProperty( "G_EXIT_GAME", "exit game" ), icons[ ICON_QUIT_GAME ], OPTION_QUIT_ALL );
			}
			if (GET_MORE_GAMES && paused_game == null) {
				menu.addOption(getProperty("G_GET_MORE_GAMES", "more games"), icons[ICON_QUIT_GAME], OPTION_GET_MORE_GAMES);
			}
			// Offered from the first prompt up to the third; showRatingsPage pushes the count out
			// of this range.
			if (RATE_ME && n_rateme_prompts >= 1 && n_rateme_prompts < MAX_RATEME_PROMPTS) {
				menu.addOption(getProperty("G_RATE_APP", "please rate app"), icons[ICON_QUIT_GAME], OPTION_RATE_APP, false, false);
			}
			addAdditionalOptions(menu);
			if (VISIBLE_MENU_OPTIONS > 0) {
				menu.limitVisibleOptions(VISIBLE_MENU_OPTIONS);
			}
			menu.loc[0] = Movie.width / 2;
			menu.popup(2, MENU_POPUP_BOTTOM);
			menu.popdown(2);
			mode = MODE_OPTION_SELECT;
			this.menu_options.channel = CHANNEL_OPTIONS;
			addSprite(this.menu_options);
		}
		
		public virtual void  addAdditionalOptions(StaticMenu menu) {
		}
		
		/// <summary>
		/// Created once, as N_OPTIONS empty actors, for subclasses to fill.
		/// </summary>
		protected internal virtual Actor[] OptionsIcons {
			
			get {
				if (actor_options_icons == null) {
					actor_options_icons = new Actor[N_OPTIONS];
					try {
						for (int i = 0; i < N_OPTIONS; i++) {
							actor_options_icons[i] = new Actor();
						}
					} catch (System.Exception e) {
						MEAT.Platform.Debug(e.ToString());
						System.Console.Write(e.StackTrace);
					}
				}
				return actor_options_icons;
				
			}
			
		}
		
		/// <summary>
		/// Movie-level pointer handling, checked before the game. An event of type 1 whose press
		/// and current positions both lie in the top-left pause hotspot sends key 0. In ad-sell
		/// mode every event is consumed and type 4 ends the screen. Otherwise only a running,
		/// unpaused game receives events, and only when BORDER_POINTER_EVENTS is on.
		/// </summary>
		public override bool pointerEvent(PointerEvent p) {
			int cat = p.EventType;
			int x = p.X;
			int y = p.Y;
			if (TOUCHSCREEN_SUPPORTED == false) {
				return false;
			}
			
			if (cat == 1 && y < LAYOUT_PAUSE_HOTSPOT_HEIGHT && x < LAYOUT_PAUSE_HOTSPOT_WIDTH && p.PointerDownY < LAYOUT_PAUSE_HOTSPOT_HEIGHT && p.PointerDownX < LAYOUT_PAUSE_HOTSPOT_WIDTH) {
				keyDown(KEY_NUM0);
				return true;
			}
			
			if (mode == MODE_ADSELL) {
				if (cat == 4) {
					current_scene.kill();
				}
				return true;
			}
			
			if (!(BORDER_POINTER_EVENTS)) {
				return false;
			}
			switch (mode) {
				
				case MODE_START_GAME: 
				case MODE_CONTINUE_GAME: 
					if (paused_game == null) {
						return current_scene.pointerEvent(p, cat, x, y);
					}
					break;
				}
			return false;
		}
		
		/// <summary>
		/// Sprite-level pointer handler for hotspots, buttons and dialogs. A release clears the
		/// held scroll strips. Moves are only used for swipes in instructions. Enter and exit
		/// events are ignored, so the ID switch below only sees presses and other events.
		/// </summary>
		public virtual bool pointerEvent(Sprite sprite, PointerEvent p, int event_type, int x, int y) {
			if (TOUCHSCREEN_SUPPORTED == false) {
				return false;
			}
			if (event_type == PointerEvent.POINTER_RELEASED) {
				touchscreen_up_held = false;
				touchscreen_down_held = false;
				return false;
			}
			if (event_type == PointerEvent.POINTER_MOVED) {
				if (mode == MODE_INSTRUCTIONS) {
					int dx = x - last_pointer_x;
					int dy = y - last_pointer_y;
					// A horizontal drag longer than a quarter grid that is mostly sideways turns
					// one page. Dragging right goes to the previous page, and swipe blocks further
					// turns until the next press.
					if (System.Math.Abs(dx) > System.Math.Abs(dy) && System.Math.Abs(dx) > GRID_SIZE / 4 && ! swipe) {
						if (dx > 0) {
							keyDown(Movie.LEFT);
						} else {
							keyDown(Movie.RIGHT);
						}
						swipe = true;
						last_pointer_x = x;
						last_pointer_y = y;
						return true;
					}
				}
				last_pointer_x = x;
				last_pointer_y = y;
				return false;
			}
			if (event_type == PointerEvent.POINTER_ENTER || event_type == PointerEvent.POINTER_EXIT) {
				return false;
			}
			last_pointer_x = x;
			last_pointer_y = y;
			// allow swiping events until next drag
			swipe = false;
			// Hotspot and button IDs turn touches into key presses. Left and right also set swipe,
			// so a drag after the same press cannot turn a second page. Up and down set the held
			// flags that loop uses to keep scrolling until release.
			switch (sprite.ID) {
				case ID_HOTSPOT_LEFT:
					swipe = true;
					keyDown(Movie.LEFT);
					return true;
				case ID_HOTSPOT_RIGHT:
					swipe = true;
					keyDown(Movie.RIGHT);
					return true;
				case ID_HOTSPOT_UP:
					touchscreen_up_held = true;
					keyDown(Movie.UP);
					return true;
				case ID_HOTSPOT_DOWN:
					touchscreen_down_held = true;
					keyDown(Movie.DOWN);
					return true;
				// In instructions fire is swallowed, so a tap in the middle does not leave the
				// page the way the fire key would.
				case ID_HOTSPOT_FIRE: 
					if (mode == MODE_INSTRUCTIONS) {
						return true;
					}
					keyDown(Movie.FIRE);
					return true;
				case ID_MENU_ICON:
					switch (mode) {
						case MODE_INSTRUCTIONS:
							returnToMainMenuFromInstructions();
							return true;
						case MODE_HIGHSCORES:
							returnToMainMenuFromHighscores();
							return true;
						case MODE_ABOUT_SCREEN:
							returnToMainMenuFromInstructions();
							return true;
						default:
							return false;
						
					}
				case ID_LANGUAGE_EN:
				case ID_LANGUAGE_FR:
				case ID_LANGUAGE_IT:
				case ID_LANGUAGE_DE:
				case ID_LANGUAGE_ES:
				case ID_LANGUAGE_CN:
					LanguageSelectionByID = sprite.ID;
					keyDown(Movie.FIRE);
					return true;
				case ID_HIGHSCORES:
					returnToMainMenuFromHighscores();
					return true;
				case MODE_SPLASH_1:
				case MODE_SPLASH_2:
					keyDown(Movie.FIRE);
					return true;
				// 'Yes' quits in quit and error dialogs, opens the store link in get-more-games
				// and upsell, and in rate-me opens the rating page before going to the menu.
				case ID_YES:
					if (mode == MODE_QUIT_CONFIRMATION) {
						quitApp();
					} else if (mode == MODE_STARTUP_ERROR) {
						quitApp();
					} else if (mode == MODE_GMG_CONFIRMATION) {
						bool fine = getMoreGames();
						cancelQuitConfirmation();
					} else if (mode == MODE_UPSELL) {
						string url = getProperty("AD_BUYNOW_URL_ML");
						if (url == null || url.Length == 0) {
							return false;
						}
						get_more_games_url = url;
						getMoreGames();
					} else if (mode == MODE_RATE_ME) {
						endStateRateMePrompt();
						showRatingsPage();
						setScene(MODE_MAIN_MENU);
					}
					return true;
				// 'No' closes the upsell screen once the countdown is over, ends the rate-me
				// prompt, or otherwise cancels a confirmation with sound back on.
				case ID_NO:
					if (mode == MODE_UPSELL) {
						if (upsell_countdown <= 0) {
							current_scene.kill();
						}
					} else if (mode == MODE_RATE_ME) {
						endStateRateMePrompt();
						setScene(MODE_MAIN_MENU);
					} else {
						soundOn();
						cancelQuitConfirmation();
					}
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Opens get_more_games_url in the browser and silences audio. On failure it adds a
		/// 'Connection Error' message to the movie's scene that decays after 36, and returns false.
		/// </summary>
		private bool getMoreGames() {
			bool error = false;
			try {
				MEAT.Platform.OpenUrlInBrowser(get_more_games_url);
				MEAT.Platform.MediaInterface.Silence();
				music_playing = false;
			} catch (System.Exception e) {
				if (DEBUG) {
					debug_string_this = e.ToString();
					debug_text.Text = debug_string_this;
				}
				MEAT.Platform.Debug(e.ToString());
				System.Console.Write(e.StackTrace);
				error = true;
			}
			if (error == true) {
				createTextMessage(Scene, getProperty("G_CONNECTION_ERROR", "Connection Error"), 0, 36);
			}
			return ! error;
		}
		
		/// <summary>
		/// Reads bytes up to a '\n', turning each byte into one char, and returns the line without
		/// the terminator. When reading fails, a partial line is returned; an empty one rethrows
		/// the failure.
		/// </summary>
		public virtual string readLine(DataInputStream input) {
			System.Text.StringBuilder line = new System.Text.StringBuilder();
			int i;
			char c;
			try {
				while (true) {
					// read one line, use \n as line terminator
					i = input.ReadByte();
					c = (char) i;
					if (c == 10) // endl
					{
						return line.ToString();
					}
					line.Append(c);
				}
			} catch (System.Exception e) {
				string result;
				if ((result = line.ToString()).Length > 0) {
					return result;
				}
				throw e;
			}
		}
		
		/// <summary>
		/// Thin wrapper over the platform's resource lookup.
		/// </summary>
		public static System.IO.Stream getResourceAsStream( string name ) {
			return MEAT.Platform.ResourceAsStream( name );
		}

		public static Image getImage(string name) {
			return Movie.CreateImage(name);
		}
		
		/// <summary>
		/// Reads blocks of blocksize bytes until a block comes back short. Closes the input.
		/// </summary>
		public static byte[] resourceToByteArray(System.IO.Stream input) {
			System.IO.MemoryStream output = new System.IO.MemoryStream();
			byte[] dump = new byte[blocksize];
			int temp;
			do {
				temp = Movie.loadDataBlock(input, dump, blocksize);
				output.Write(dump, 0, temp);
			} while (temp == blocksize);
			input.Close();
			return output.ToArray();
		}
		
		/// <summary>
		/// Reads records of a short length, that many name bytes and 8 further skipped bytes, until
		/// reading fails. The names read so far are returned, possibly none.
		/// </summary>
		public static Vector getFilenamesFromBinary(System.IO.Stream input) {
			Vector result = new Vector();
			DataInputStream data_input = new DataInputStream(input);
			try {
				while (true) {
					int tag = data_input.ReadShort();
					byte[] filenamebytes = new byte[tag];
					Movie.loadDataBlock(input, filenamebytes, filenamebytes.Length);
					string filename = StringHelperClass.NewString(filenamebytes);
					result.AddElement(filename);
					input.Position += 8;
				}
			} catch (System.Exception) {
			}
			return result;
		}

		public virtual void loadProperties(bool translate) {
			loadPropertiesXML(translate);
		}
		
		/// <summary>
		/// Fills the property table from Properties.xml, ignoring comments, processing instructions
		/// and whitespace. Only a translated load, or any load in single-language mode, marks the
		/// properties as loaded, so untranslated loads may be repeated by getProperty.
		/// </summary>
		private void loadPropertiesXML( bool translate ) {
			using (System.IO.Stream properties_stream = MEAT.Platform.ResourceAsStream("/Properties.xml"))
			{
				System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
				settings.IgnoreComments = true;
				settings.IgnoreProcessingInstructions = true;
				settings.IgnoreWhitespace = true;
				settings.CloseInput = true;
				using (System.Xml.XmlReader properties_xml = System.Xml.XmlReader.Create(properties_stream, settings))
				{
					while (properties_xml.Read())
					{
						switch (properties_xml.NodeType)
						{
							case System.Xml.XmlNodeType.Element:
								if (properties_xml.Name.Equals("property") && properties_xml["type"].Equals("text"))
								{
									string key = properties_xml["name"];
									string value = properties_xml["value"];
									// In multilingual mode it keeps keys ending in '_ML' and, when
									// translating, keys ending in the current suffix. Keys ending
									// in 'ML' lose their last three characters, e.g.
									// 'AD_BUYNOW_URL_ML' is stored as 'AD_BUYNOW_URL', which
									// getProperty finds by stripping '_ML' from the request.
									if (! (MULTILINGUAL) || ((translate) && (key.EndsWith(language_suffix))) || (key.EndsWith("_ML")))
									{
										if (key.EndsWith("ML"))
										{
											key = key.Substring(0, key.Length - 3);
										}
										properties[key] = value;
									}
								}
								break;
							default:
								break;
							}
					}
					properties_xml.Close();

					if (! (MULTILINGUAL) || ((translate)))
					{
						loaded_properties = true;
					}
					return;
				}
			}
		}
		
		/// <summary>
		/// Alternative loader for a binary list of UTF string pairs ending at an empty key,
		/// applying the same key filter and '_ML' trimming as the XML loader. Values of skipped
		/// keys are still read, so the pairs stay aligned.
		/// </summary>
		private void  loadPropertiesMixedGrill(bool translate) {
			{
				string properties_filename = "/properties.txt";
				DataInputStream properties_input = new DataInputStream(getResourceAsStream(properties_filename));
				try {
					while (true) {
						string key = properties_input.ReadUTF();
						if (key.Length == 0) {
							properties_input.Close();
							if (! (MULTILINGUAL) || ((translate))) {
								loaded_properties = true;
							}
							return ;
						}
						if (! (MULTILINGUAL) || ((translate) && (key.EndsWith(language_suffix))) || (key.EndsWith("_ML"))) {
							if (key.EndsWith("ML")) {
								key = key.Substring(0, (key.Length - 3) - (0));
							}
							string value = properties_input.ReadUTF();
							properties[key] = value;
						} else {
							properties_input.ReadUTF();
						}
					}
				} catch (System.Exception) {
					if (! (MULTILINGUAL) || ((translate))) {
						loaded_properties = true;
					}
				}
			}
		}
		
		/// <summary>
		/// An empty result counts as missing, so the default is returned.
		/// </summary>
		public virtual string getProperty(string get_key, string default_value) {
			string result = getProperty(get_key);
			if (result != null && result.Length > 0) {
				return result;
			}
			return default_value;
		}
		
		/// <summary>
		/// Before a language is known every key is read untranslated. A key ending in '_ML' is
		/// stripped and read untranslated. Any other key gets the language suffix.
		/// </summary>
		public virtual string getProperty(string get_key) {
			if (MULTILINGUAL && language_suffix == null) {
				// the language is not known yet
				return getProperty(get_key, false);
			} else if (get_key.EndsWith("_ML")) {
				// remove '_ML' and look up the untranslated key
				get_key = get_key.Substring(0, (get_key.Length - 3));
				return getProperty(get_key, false);
			}
			return getProperty(get_key, true);
		}
		
		/// <summary>
		/// Looks up the key, with the suffix appended when translating; the table is created and
		/// loaded on first use. Once loaded, a missing 'G_' key is retried as 'M_' untranslated,
		/// keeping the suffix, e.g. 'G_YES_FR' becomes 'M_YES_FR', and other misses return null.
		/// Before that, a miss reloads, retries, falls back in the same way, and finally caches and
		/// returns an empty string.
		/// </summary>
		public virtual string getProperty(string original_key, bool translate) {
			string current_key = original_key;
			if (MULTILINGUAL) {
				if (translate) {
					current_key += language_suffix;
				}
			}
			
			if (properties == null) {
				properties = new System.Collections.Hashtable();
				loadProperties(translate);
				return getProperty(original_key, translate);
			}
			string result = (string) properties[current_key];
			if (result != null) {
				return result;
			}
			if (loaded_properties) {
				if (current_key.StartsWith("G_")) {
					current_key = current_key.Substring(2);
					current_key = "M_" + current_key;
					return getProperty(current_key, false);
				}
			} else {
				loadProperties(translate);
				result = (string) properties[current_key];
				if (result != null) {
					return result;
				}
				if (current_key.StartsWith("G_")) {
					current_key = current_key.Substring(2);
					current_key = "M_" + current_key;
					return getProperty(current_key, false);
				}
				properties[current_key] = "";
				return "";
			}
			return null;
		}
		
		public virtual int SelectedGame {
			
			get {
				
				return selected_game;
			}
			
		}
		
		/// <summary>
		/// Default that lets the highscores option appear for every game.
		/// </summary>
		public virtual bool hasHighscores(int game) {
			return true;
		}

		// returns whether the score was registered
		public virtual bool registerScore(int score) {
			// For a running game the agent's verdict on the game's own Score is returned, and
			// hiscores is raised if the given score is higher. Otherwise the score is stored only
			// when it beats the stored best, e.g. a best of 500 and a score of 500 return false.
			if (USE_HIGHSCORE_AGENT && current_scene is GenericGame ) {
				HighscoreAgent agent = (HighscoreAgent) this.highscore_agent;
				bool result = agent.isHighscore(selected_game, ((GenericGame)current_scene).Score, false);
				if (hiscores[selected_game] <score) {
					hiscores[selected_game] = score;
					saveHiscores();
				}
				return result;				
			}			
			
			if (hiscores[selected_game] >= score) {
				return false;
			}
			hiscores[selected_game] = score;
			saveHiscores();
			return true;
		}
		
		public virtual void loadHiscores()
		{
			// Reads N_GAMES Int32 scores, then music on, music volume, effects on, effects volume,
			// an Int16 language ID and the Int32 submitted platform score. This matches
			// saveHiscores. On failure, music follows DEFAULT_SOUND_OFF, and values read before
			// the failure stay. Volumes are zeroed for any channel left off.
			hiscores = new int[N_GAMES];
			System.IO.BinaryReader reader = null;
			try
			{
				reader = new System.IO.BinaryReader(MEAT.Platform.ReadFromStorage("save_game"));
				for (int k = 0; k < N_GAMES; k++)
				{
					hiscores[k] = reader.ReadInt32();
				}
				MEAT.Platform.MediaInterface.MusicOn = reader.ReadBoolean();
				MUSIC_VOLUME = reader.ReadInt32();
				MEAT.Platform.MediaInterface.MusicVolume = MUSIC_VOLUME;
				MEAT.Platform.MediaInterface.FxOn = reader.ReadBoolean();
				FX_VOLUME = reader.ReadInt32();
				MEAT.Platform.MediaInterface.FxVolume = FX_VOLUME;
				language_id = reader.ReadInt16();
				gaming_platform_highscore = reader.ReadInt32();
				reader.Close();
			}
			catch (System.Exception)
			{
				if (DEFAULT_SOUND_OFF == true)
				{
					MEAT.Platform.MediaInterface.MusicOn = false;
				}
				else
				{
					MEAT.Platform.MediaInterface.MusicOn = true;
				}
				if (reader != null)
					reader.Close();
			}
			if (MEAT.Platform.MediaInterface.MusicOn == false)
			{
				MEAT.Platform.MediaInterface.MusicVolume = 0;
			}
			if (MEAT.Platform.MediaInterface.FxOn == false)
			{
				MEAT.Platform.MediaInterface.FxVolume = 0;
			}
		}
		
		public virtual bool saveHiscores()
		{
			// Rewrites the whole save_game record in the layout loadHiscores expects. It returns
			// false when storage fails.
			System.IO.Stream save_file = null;
			try
			{
				save_file = MEAT.Platform.WriteToStorage("save_game");
				System.IO.BinaryWriter writer = new System.IO.BinaryWriter(save_file);
				for (int k = 0; k < N_GAMES; k++)
				{
					writer.Write(hiscores[k]);
				}
				writer.Write(MEAT.Platform.MediaInterface.MusicOn);
				writer.Write(MUSIC_VOLUME);
				writer.Write(MEAT.Platform.MediaInterface.FxOn);
				writer.Write(FX_VOLUME);
				writer.Write(language_id);
				writer.Write(gaming_platform_highscore);
				writer.Close();
				return true;
			}
			catch (System.Exception)
			{
				if (save_file != null)
					save_file.Close();
				return false;
			}
		}
		
		// ******************** SCALE *************************
		public static int scale(int i) {
			// Scales a pixel value from the 18-pixel grid in fixed point, rounding the result,
			// e.g. at grid 36 scale(5) gives 10 and at grid 12 it gives 3.
			if (FP_SCALE == FP.ONE) {
				return i;
			}
			return FP.toIntRounded(FP_scale(FP.toFP(i)));
		}

		/// <summary>
		/// Float version of scale using fp_scale, e.g. 3 at grid 24 gives 4.0.
		/// </summary>
		public static float ScaleFloat(float f) {
			if (fp_scale == 1f) {
				return f;
			}
			return f * fp_scale;
		}
		
		/// <summary>
		/// Integer version of scale. Most cases divide by 3 before multiplying, so the remainder is
		/// dropped, e.g. 10 at grid 24 gives 12 and at grid 12 gives 6, while grid 36 gives 20.
		/// Grid 8 and unknown sizes return the value unchanged.
		/// </summary>
		public static int gridScaleFrom18px(int i) {
			if (GRID_SIZE == 18) {
				return i;
			}
			switch (GRID_SIZE) {
				
				case 12: 
					return i / 3 * 2;
				
				case 24: 
					return i / 3 * 4;
				
				case 36: 
					return i * 2;
				
				case 48: 
					return i / 3 * 8;
				
				case 72: 
					return i * 4;
				
				case 96: 
					return i / 3 * 16;
				
				default: 
					return i;
				
				}
		}
		
		/// <summary>
		/// Scales a fixed-point value by FP_SCALE, and skips the multiply when the grid is 18.
		/// </summary>
		public static int FP_scale(int fp) {
			if (FP_SCALE == FP.ONE) {
				return fp;
			}
			return FP.mul(fp, FP_SCALE);
		}
		// ******************** SCALE END *************************
		
		public virtual void  soundOn() {
		}
		
		/// <summary>
		/// Override to check a saved game; throwing hides the continue option in addOptionsStatic.
		/// </summary>
		public virtual void  validateSavedGame(System.IO.BinaryReader reader) {
		}
		
		/// <summary>
		/// Overloads that fill in defaults: no padding override, and wrapping at 7/8 of the scene
		/// width, e.g. 420 for a 480-wide scene.
		/// </summary>
		public virtual Sprite createTextMessage(Scene scene, string message, short id, int decay) {
			return createTextMessage(scene, message, id, decay, null);
		}
		
		public virtual Sprite createTextMessage(Scene scene, string message, short id, int decay, int[] padding) {
			return createTextMessage(scene, message, id, decay, padding, Movie.Round(scene.Bounds[2] / 8f * 7f));
		}
		
		/// <summary>
		/// Builds a bordered text box centred in the scene, pushed down so its top is at least half
		/// a grid from the top edge. The box has a pad-coloured fill, an inner border and an outer
		/// outline. A positive decay removes it later, and a scene that is a SpriteObserver becomes
		/// its observer. Callers often reposition the returned box, e.g. to a corner as a button.
		/// </summary>
		public virtual Sprite createTextMessage(Scene scene, string message, short id, int decay, int[] padding, int wrap) {
			Scene message_scene = new Scene();
			GenericDrawableText visibility = new GenericDrawableText(font_text, new ParagraphFormat(format_text.Spacing, format_text.Leading, format_text.HAlignment | format_text.VAlignment | format_text.TextAlignment, wrap), message, (padding != null)?padding:new int[]{LAYOUT_MESSAGE_PADDING, LAYOUT_MESSAGE_PADDING, LAYOUT_MESSAGE_PADDING, LAYOUT_MESSAGE_PADDING});
			visibility.Color = PadColor;
			message_scene.addSprite(new Sprite(new Actor(visibility)));
			message_scene.loc[0] = scene.Bounds[2] / 2;
			message_scene.loc[1] = scene.Bounds[3] / 2;
			// Only the top is clamped, so a message taller than the scene can run off the bottom.
			if (message_scene.Top < GRID_SIZE / 2) {
				message_scene.Top = GRID_SIZE / 2;
			}
			int l_border_thickness = GRID_SIZE / 12 == 0 ? 1 : GRID_SIZE / 12;
			MEATRectangle l_bounds = visibility.Bounds;
			DrawableRect l_top_border = new DrawableRect(l_bounds[0], l_bounds[1], l_bounds[2], l_bounds[3]);
			l_top_border.Fill = false;
			l_top_border.Color = BorderColor;
			l_top_border.StrokeWidth = l_border_thickness;
			message_scene.addSprite(new Sprite(new Actor(l_top_border)));
			l_top_border = new DrawableRect(l_bounds[0] - l_border_thickness, l_bounds[1] - l_border_thickness, l_bounds[2] + l_border_thickness *2, l_bounds[3] + l_border_thickness * 2);
			l_top_border.Fill = false;
			l_top_border.Color = outline_color;
			l_top_border.StrokeWidth = l_border_thickness;
			message_scene.addSprite(new Sprite(new Actor(l_top_border)));
			if (decay > 0) {
				message_scene.decay((short) decay);
			}
			message_scene.ID = id;
			if (scene is SpriteObserver) {
				message_scene.observer = (SpriteObserver) scene;
			}
			
			scene.addSprite(message_scene);
			return message_scene;
		}
		
		/// <summary>
		/// Chooses the main font file by grid size; unlisted sizes use the 24 font.
		/// </summary>
		public virtual void  initDefaultGraphicalFont() {
			string gfnt_resource = null;
			switch (GRID_SIZE) {
				
				case 8: 
					gfnt_resource = "/04b038px.gfnt";
					break;
				
				case 12: 
					gfnt_resource = "/TeachersPetBold8px.gfnt";
					break;
				
				case 18: 
					gfnt_resource = "/MaxxiBold20px.gfnt";
					break;
				
				case 24: 
				default: 
					gfnt_resource = "/Gothic821_22px.gfnt";
					break;
				
				case 36: 
					gfnt_resource = "/Gothic821_32px.gfnt";
					break;
				
				case 48: 
					gfnt_resource = "/Gothic821_42px.gfnt";
					break;
				
				case 72: 
					gfnt_resource = "/Gothic821_64px.gfnt";
					break;
				
				case 96: 
					gfnt_resource = "/Gothic821_84px.gfnt";
					break;
				
				}
			font_text = new GraphicalFont(gfnt_resource);
		}
		
		/// <summary>
		/// The alternative font is the main font of the next smaller grid, e.g. grid 36 uses grid
		/// 24's font. Grids 8 and 12 both use the smallest font.
		/// </summary>
		public virtual void  initAlternativeGraphicalFont() {
			string gfnt_resource = null;
			switch (GRID_SIZE) {
				
				case 8: 
					gfnt_resource = "/04b038px.gfnt";
					break;
				
				case 12: 
					gfnt_resource = "/04b038px.gfnt";
					break;
				
				case 18: 
					gfnt_resource = "/TeachersPetBold8px.gfnt";
					break;
				
				case 24: 
				default: 
					gfnt_resource = "/MaxxiBold20px.gfnt";
					break;
				
				case 36: 
					gfnt_resource = "/Gothic821_22px.gfnt";
					break;
				
				case 48: 
					gfnt_resource = "/Gothic821_32px.gfnt";
					break;
				
				case 72: 
					gfnt_resource = "/Gothic821_42px.gfnt";
					break;
				
				case 96: 
					gfnt_resource = "/Gothic821_64px.gfnt";
					break;
				
				}
			font_alt = new GraphicalFont(gfnt_resource);
		}
		
		/// <summary>
		/// Centred, middle-aligned text wrapping at four fifths of the movie width, e.g. 384 on a
		/// 480-wide screen, with a leading of 3.
		/// </summary>
		private void  initParagraphFormat() {
			int spacing = DefaultTextSpacing;
			format_text = new ParagraphFormat(spacing, 3, ParagraphFormat.HALIGN_CENTER | ParagraphFormat.VALIGN_MIDDLE | ParagraphFormat.TEXTALIGN_BOTTOM, Movie.width / 5 * 4);
		}
		
		/// <summary>
		/// Reads font_text directly, so the default font must already exist; unlike
		/// DefaultGraphicalFont it does not create it.
		/// </summary>
		public virtual int DefaultTextSpacing {
			
			get {
				return font_text.DefaultSpacing;
			}
			
		}
		
		public virtual GraphicalFont DefaultGraphicalFont {
			
			get {
				if (font_text == null) {
					initDefaultGraphicalFont();
				}
				return font_text;
			}
			set {
				font_text = value;
			}
			
		}
		
		public virtual GraphicalFont AlternativeGraphicalFont {
			
			get {
				if (font_alt == null) {
					initAlternativeGraphicalFont();
				}
				return font_alt;
			}
			set {
				font_alt = value;
			}
			
		}
		
		public virtual ParagraphFormat DefaultParagraphFormat {
			
			get {
				
				if (format_text == null) {
					initParagraphFormat();
				}
				return format_text;
			}
			set {
				format_text = value;
			}
			
		}
		
		/// <summary>
		/// Overridable colour hooks. The instruction colours are read each time instructions or the
		/// about screen open, and TextColor, PadColor and BorderColor are read by setSelection and
		/// createTextMessage.
		/// </summary>
		public virtual MEATColor InstructionsTextColor {
			
			get {
				
				return i_text_color;
			}
			
		}
		
		public virtual MEATColor InstructionsBgColor {
			
			get {
				
				return i_bg_color;
			}
			
		}
		
		public virtual MEATColor TextColor {
			
			get {
				
				return text_color;
			}
			
		}
		
		public virtual MEATColor PadColor {
			
			get {
				
				return pad_color;
			}
			
		}
		
		public virtual MEATColor BorderColor {
			
			get {
				
				return border_color;
			}
			
		}
		
		public virtual MEATColor OutlineColor {
			
			get {
				
				return outline_color;
			}
			
		}
		
		public virtual Drawable getBorder(int x, int y, int width, int height)
		{
			return null;
		}

		/// <summary>
		/// The saved game is stored under the selected game's name, which eraseGame, saveGame and
		/// openRMSInput all use.
		/// </summary>
		public virtual void eraseGame() {
			MEAT.Platform.EraseStorage(getGameName(SelectedGame));
		}

		public virtual void saveGame(byte[] bytes) {
			saveGame(getGameName(SelectedGame), bytes);
		}

		/// <summary>
		/// Replaces the named record with the raw bytes. BinaryWriter.Write(byte[]) adds no length
		/// prefix, so the reader must know the layout. Storage exceptions reach the caller.
		/// </summary>
		public static void saveGame(string name, byte[] bytes) {
			System.IO.Stream save_file = MEAT.Platform.WriteToStorage(name);
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(save_file);
			writer.Write(bytes);
			writer.Close();
		}
		
		/// <summary>
		/// The reader is not closed here; the caller owns it.
		/// </summary>
		public virtual System.IO.BinaryReader openRMSInput() {
			return openRMSInput(getGameName(SelectedGame));
		}
		
		public static System.IO.BinaryReader openRMSInput(string name) {
			return new System.IO.BinaryReader(MEAT.Platform.ReadFromStorage(name));
		}
		
		/// <summary>
		/// Folder for grid-specific resources, e.g. '24px/' for grid 24. It is computed on first
		/// use and then cached.
		/// </summary>
		public override string DeviceSpecificResourcePath {
			
			get {
				if (resource_path == null) {
					resource_path = GRID_SIZE + "px/";
				}
				return resource_path;
			}
			
		}

		public static void drawScaledImage(Graphics graphics, Image image, int ox, int oy, int ow, int oh, int dx, int dy, int dw, int dh) {
			graphics.DrawImage(image, ox, oy, ow, oh, dx, dy, dw, dh);
		}
		
		/// <summary>
		/// Scales the actor when it is smaller than the screen in either direction, using the
		/// larger of the two ratios so the screen is covered. For example, 240 by 320 on 480 by 800
		/// gives ratios 2 and 2.5, so the scale is 2.5. An actor larger in both directions is left
		/// alone.
		/// </summary>
		public static void scaleToScreen(Actor actor) {
			int aw = actor.Bounds.IntWidth;
			int ah = actor.Bounds.IntHeight;
			int bw = Movie.width - aw;
			int bh = Movie.height - ah;
			if (bw > 0 || bh > 0) {
				// scale image to screen
				float sw = (float) Movie.width / (float) aw;
				float sh = (float) Movie.height / (float) ah;
				if (sw > 0 && sw > sh) {
					scaleImage(actor, sw);
				} else {
					scaleImage(actor, sh);
				}
			}
		}
		
		private static void  scaleImage(Actor actor, float p) {
			actor.Scale = p;
		}

		/// <summary>
		/// Passes the graphics refresh on to a paused game and rebuilds the off-screen option
		/// images.
		/// </summary>
		public override void RefreshGraphicsContext() {
			if (paused_game != null) {
				((GenericGame) paused_game).RefreshGraphicsContext();
			}
			initOptions();
		}

		public virtual string HighscoreTitle {
			
			get {
				return getProperty("G_HIGHSCORES", "highscores");
			}
			
		}
		
		public com.alremex.meat.MEATGamingPlatform GamingPlatform
		{
			get { return gaming_platform; }
		}
		
		
		
	}
}
