using com.alremex.meat;
using com.galvetia.multipacks.generic;

namespace com.alremex.flappingbird
{
	/// <summary><para>This class acts as the starting point for the Movie instance in the Flapping Bird mini-game.</para></summary>
	[Android.Runtime.PreserveAttribute (AllMembers=true)]
	public class FlappingBirdMovie : com.galvetia.multipacks.generic.MenuMovie
	{
		/// <summary>Index of the music loop played in the background of the menu pages.</summary>
		private static int AUDIO_MENU;

		/// <summary>Hotspot ID No. of the Left Arrow button in the game.</summary>
		public const short ID_HOTSPOT_LEFT = 1;

		/// <summary>Hotspot ID No. of the Right Arrow button in the game.</summary>
		public const short ID_HOTSPOT_RIGHT = 2;

		/// <summary>Hotspot ID No. of the Menu button in the game.</summary>
		public const short ID_HOTSPOT_MENU = 3;

		/// <summary>Width in pixels of the left and right arrow buttons as they appear in the source file carrying the sprites for the game's user interface.</summary>
		public static int SRC_ARROW_WIDTH;

		/// <summary>Height in pixels of the left and right arrow buttons as they appear in the source file carrying the sprites for the game's user interface.</summary>
		public static int SRC_ARROW_HEIGHT;

		/// <summary>This member holds a reference to the image resource holding the graphics for the game's user interface for the smaller displays.</summary>
		public com.alremex.meat.Image image_graphics;

		/// <summary>This member holds a reference to the graphical font used in the small version of the user interface.</summary>
		public com.alremex.meat.gameutil.GraphicalFont font_small;

		/// <summary>This member points to the image instance acting as the canvas that defines the screen area dedicated to render the game's statistics bar.</summary>
		public com.alremex.meat.Image image_stats;

		/// <summary>This member holds the graphics context bound to the canvas that renders the game statistics bar.</summary>
		public com.alremex.meat.Graphics graphics_stats;

		/// <summary>This member holds a reference to the <see cref="com.alremex.meat.Actor" /> instance encapsulating the illustration of the menu background.</summary>
		private com.alremex.meat.Actor actor_menubg;
		/// <summary>This member holds a reference to the <see cref="com.alremex.meat.Actor" /> instance encapsulating the game's logo shown in the background of the main menu screen.</summary>
		private com.alremex.meat.Actor actor_logo;

		/// <summary>This member holds a reference to the <see cref="com.alremex.flappingbird.FlappingBirdGame" /> instance encapsulating the gameplay to serve as a the menu's background.</summary>
		private FlappingBirdGame sprite_minigame;
		
		/// <summary>Reminder of the right edge in pixels of the most recently added instructions sprite.</summary>
		internal int right;
		
		/// <summary>Reference to the scene supporting the layout of sprites to create the instructions page appearing in the mini-game screen.</summary>
		internal com.alremex.meat.Scene scene_isprites;
		
		/// <summary>This constructor is provided to abide by Mobile Essentials with respect to the screen's size being defined at runtime, and configures the menu's settings.</summary>
		public FlappingBirdMovie () : base (- 1, - 1) {
			VISIBLE_MENU_OPTIONS = 3;
			ABOUT_SCREEN = true;
			MUSIC_VOLUME = 100;
			FORMAT_MENU_ALIGNMENT = 2;
			GRAPHICAL_HIGHSCORES = false;
			MENU_BACKGROUND_COLOUR = new com.alremex.meat.MEATColor (174, 200, 202);
			MENU_BACKGROUND_OUTLINE_COLOUR = new com.alremex.meat.MEATColor (150, 150, 150);
			// initGetMoreGames and setup later set this back to false.
			GET_MORE_GAMES = true;
			LABEL_SOFTKEYS = false;	
			// The popup bottom sits four grid cells above the screen bottom. For example, height
			// 800 with GRID_SIZE 64 gives 544.
			MENU_POPUP_BOTTOM = Movie.height - GRID_SIZE * 4;
			com.galvetia.multipacks.generic.HighscoreAgent.anonymous = "mr.flappy";
			// This must follow the MUSIC_VOLUME assignment so the platform gets the same volume.
			com.alremex.meat.MEAT.Platform.MediaInterface.MusicVolume = MUSIC_VOLUME;
			splash2_filename = "splash_2.jpg";
		}
		
		/// <summary>This constructor is the basic variant of the object constructor, accepting the width and height of the screen in pixels as parameters.</summary>
		/// <param name="width">Parameter holding the screen width in pixels when instantiating the MIDP game.</param>
		/// <param name="height">Parameter holding the screen height in pixels when instantiating the MIDP game.</param>
		public FlappingBirdMovie (int width, int height) : base (width, height) {}

		/// <summary>Initialiser implementation to disable the "Get More Games" feature.</summary>
		protected override void initGetMoreGames () {
			GET_MORE_GAMES = false;
			get_more_games_url = string.Empty;
		}
		
		/// <summary>Initialiser implementation to disable the "Rate me" feature.</summary>
		protected override void initRateMe () {
			RATE_ME = false;
		}
		
		/// <summary>Initialiser implementation setting the text colour, the menu button spacing and disabling the "Rate me" and "Get More Games" features.</summary>
		public override void setup () {
			// Text colour as red, green and blue values.
			GenericDrawableText.text_colour = new int [] {251, 202, 89};
			// Integer division, so with GRID_SIZE 48 spacing is 6 and margin is 8. A GRID_SIZE
			// below 8 gives spacing 0.
			FORMAT_MENU_BUTTON_SPACING = GRID_SIZE / 8;
			FORMAT_MENU_BUTTON_MARGIN = GRID_SIZE / 6;
			RATE_ME = false;
			GET_MORE_GAMES = false;
			get_more_games_url = string.Empty;
			// Called last so the base setup reads the flags and spacing set above.
			base.setup ();
		}
		
		/// <summary>This callback is triggered by <see cref="com.galvetia.multipacks.generic.MenuMovie.returnToMainMenuFromInstructions" /> whenever it is determined instructions should be regenerated.</summary>
		protected internal override void flushInstructions () {
			base.flushInstructions ();
		}
		
		/// <summary>This callback is triggered by <see cref="com.galvetia.multipacks.generic.MenuMovie.addInstructions" /> to create a procedural sprite for the instructions page.</summary>
		/// <param name="id">Reference to the procedural sprite's identification tag.</param>
		/// <returns>Always <code>null</code>, as this game provides no procedural sprites.</returns>
		public override com.alremex.meat.Sprite createInstructionsSprite (string id) {
			// Null tells the caller there is no procedural sprite for any id.
			return null;
		}
		
		/// <summary>Internal procedure to prepare the sprite layout (horizontally centered) to constitute the page to be shown when the user has selected the instructions for the mini-game to be read.</summary>
		/// <returns>The newly created instructions scene.</returns>
		private	com.alremex.meat.Scene initInstructionsSpriteScene () {
			// Starting from 0 lets the first sprite begin one gap in from the scene origin.
			right = 0;
			scene_isprites = new com.alremex.meat.Scene ();
			return scene_isprites;
		}

		/// <summary>Procedure used to create the sprite layout for the page to be shown when the user has selected the instructions for the mini-game to be read.</summary>
		/// <param name="sprite">Sprite to be added to the instructions' scene.</param>
		private void addSpriteToInstructionsSpriteScene (com.alremex.meat.Sprite sprite) {
			// Needs initInstructionsSpriteScene first, otherwise scene_isprites is null.
			scene_isprites.addSprite (sprite);
			// Each sprite goes a quarter grid cell to the right of the previous right edge. The
			// scene is then moved left by half the running width to keep the row centred. Example
			// with GRID_SIZE 32: a 100 px sprite gets Left 8 and right 108, so loc[0] is -54. A
			// following 50 px sprite gets Left 116 and right 166, so loc[0] is -83.
			sprite.Left = right + GRID_SIZE / 4;	
			right = Movie.Round (sprite.Right);
			scene_isprites.loc[0] = -(right / 2);
		}		
		
		/// <summary>This callback is triggered from <see cref="com.galvetia.multipacks.generic.MenuMovie.initSceneStartGame" /> to obtain a MIDP game for a given Id No. based on information provided by this specific, game-family oriented Movie instance.</summary>
		/// <param name="game">Parameter indicating for which mini-game to return the matching <see cref="com.galvetia.multipacks.generic.GenericGame" />-based instance.</param>
		/// <returns>Instance of the MIDP game matching the Id No. passed as parameter.</returns>
		public override com.galvetia.multipacks.generic.GenericGame getGame (int game) {
			// The banner is shown only if it has already loaded, and before the game is created.
			if (com.alremex.meat.MEAT.Platform.Ads.BannerLoaded)
				com.alremex.meat.MEAT.Platform.Ads.ShowBannerBottom();
			// Game size is set before the game is constructed, as in addMenuBackground.
			initGameSize ();
			return new FlappingBirdGame (this);
		}

		/// <summary>This callback is triggered whenever <see cref="com.galvetia.multipacks.generic.MenuMovie" /> determines it needs to get the main menu background initialised.</summary>
		protected internal override void addMenuBackground () {
			// The demo round is built and started while background_count is 0, and the saved value
			// is put back afterwards, so the next played game sees the value it had before the
			// menu was built. Restoring it before startGame would undo this.
			int background_count_save = FlappingBirdGame.background_count;
			initGameSize ();
			FlappingBirdGame.background_count = 0;
			sprite_minigame = new FlappingBirdGame (this);
			sprite_minigame.intro_mode = true;
			// The demo game is added to the menu scene before startGame is called on it.
			current_scene.addSprite (sprite_minigame, 0);
			sprite_minigame.startGame ();
			FlappingBirdGame.background_count = background_count_save;
			// The menu music restarts once the demo round is in place.
			soundOn ();
		}
		
		/// <summary>Implementation of the callback defined in <see cref="com.galvetia.multipacks.generic.MenuMovie.flushMenuBackground" />, releasing the resources held in the background of the main menu's page.</summary>
		public override void flushMenuBackground () {
			// Each reference is checked and then nulled, so this can run more than once without
			// clearing or freeing the same resource twice.
			if (actor_menubg != null) {
				actor_menubg.clear ();
				actor_menubg = null;
			}
			if (actor_logo != null) {
				actor_logo.clear ();
				actor_logo = null;
			}
			if (sprite_minigame != null) {
				sprite_minigame.freeMemory ();
				sprite_minigame = null;
			}
		}

		/// <summary>This callback is triggered from <see cref="com.galvetia.multipacks.generic.MenuMovie" /> to pull a <see cref="System.String" />-type value holding the mini-game's name corresponding to the Id No. of that game as passed as parameter.</summary>
		/// <param name="game">Parameter holding the identifier of the mini-game whose name is to be returned.</param>
		/// <returns>The name of the mini-game identified by the Id No. passed as parameter.</returns>
		public override string getGameName (int game) {
			// The same name is returned for every game id.
			return "FlappingBird";
		}
	    	    
		/// <summary>This callback returns whether or not it is supported for a mini-game instance to retain the state of the most recent game played.</summary>
		/// <param name="game">Parameter holding the identifier No. of the game that is subject to verification.</param>
		/// <returns><code>true</code> when this controller allows a player to press "Continue" when the player had already played the particular game at least once before, and <code>false</code> otherwise.</returns>
		public override bool hasContinue (int game) {
			// Continue is refused for every game.
			return false;
		}

		/// <summary>This callback loads the menu's music loop and records whether music is available.</summary>
		public override void loadMusic () {
			AUDIO_MENU = com.alremex.meat.MEAT.Platform.MediaInterface.LoadMusic ("theme");
			music_active = true;
			// A negative index from LoadMusic means the theme did not load, and music is then
			// marked inactive.
			if (AUDIO_MENU >= 0)
				music_active = true;
			else
				music_active = false;
		}
		
		/// <summary>Implementation of the callback declared in <see cref="com.galvetia.multipacks.generic.MenuMovie.soundOn" />, here responsible for restarting the sound loop to be played in the background when the main menu or the select game page is being rendered.</summary>
		public override void soundOn () {
			com.alremex.meat.MEAT.Platform.MediaInterface.Play (AUDIO_MENU, 0, 50.0F);
		}
		
		/// <summary>Procedure providing the opportunity to resize the area of the screen assigned to the game's status bar.</summary>
		protected internal override void initHudSize () {
			// Zero leaves no screen area for the status bar.
			HUD_SIZE = 0;
		}

		/// <summary>This procedure adds a full-screen background illustration to a menu page.</summary>
		/// <param name="scene">Scene object allocated to the page, which accepts a <see cref="com.alremex.meat.Drawable" type="Drawable">Drawable</see> illustrating the background of the page.</param>
		/// <param name="index">Index of the background illustration to use.</param>
		private void AddMenuBackground (com.alremex.meat.Scene scene, int index) {
			com.alremex.meat.Image image = com.alremex.meat.Movie.CreateImage (FlappingBirdGame.getBackgroundName (index));
			com.alremex.meat.DrawableImage drawable = new com.alremex.meat.DrawableImage (image);
			com.alremex.meat.Actor actor = new com.alremex.meat.Actor (drawable);
			// The actor is scaled to the screen before it is wrapped in a sprite.
			scaleToScreen (actor);
			com.alremex.meat.Sprite sprite_bg = new com.alremex.meat.Sprite (actor);
			// Centred on the screen, on channel 0.
			sprite_bg.loc[0] = com.alremex.meat.Movie.width / 2;
			sprite_bg.loc[1] = com.alremex.meat.Movie.height / 2;
			sprite_bg.channel = 0;
			scene.addSprite (sprite_bg);
		}
		
		/// <summary>Return the lowest score of the default highscore table.</summary>
		/// <param name="game">Parameter indicating for which game to return the matching value.</param>
		/// <returns>Lowest score of the default highscore table.</returns>
		public override int getDefaultHighscoreLowest (int game) {
			// Default entries start at 0 and step by 5.
			return 0;
		}
		
		/// <summary>Return the score increment between entries of the default highscore table.</summary>
		/// <param name="game">Parameter indicating for which game to return the matching value.</param>
		/// <returns>Score to be used as an increment between default entries.</returns>
		public override int getDefaultHighscoreIncrement (int game) {
			return 5;
		}

		/// <summary>This callback is triggered whenever the background of the highscores page needs to be added.</summary>
		/// <param name="scene">Scene object allocated to the highscores page, which accepts a <see cref="com.alremex.meat.Drawable" type="Drawable">Drawable</see> illustrating the background of the page.</param>
		protected internal override void addHighscoreBackground (com.alremex.meat.Scene scene) {
			// Background index 1 is the highscore page. The instructions page uses 2.
			AddMenuBackground (scene, 1);
			soundOn ();
		}

		/// <summary>This callback is triggered whenever the background of the instructions page needs to be added.</summary>
		/// <param name="scene">Scene object allocated to the instructions page, which accepts a <see cref="com.alremex.meat.Drawable" type="Drawable">Drawable</see> illustrating the background of the page.</param>
		protected override void addInstructionsBackground (com.alremex.meat.Scene scene) {
			AddMenuBackground (scene, 2);
			soundOn ();
		}		
	}
}
