/*
 * Runs a side-scrolling flap-and-dodge arcade game on the engine's sprite, motion and tween
 * classes. The static constructor lays out the sprite-sheet rectangles and physics constants.
 * initActors cuts actors from the sheets and pre-renders tiled ground and pipe images, and
 * initSprites places the background, the ground and the score. Each frame, loop scrolls the
 * ground, moves the pipe scenes and spawns new ones, and tilts the bird. Collision checks and the
 * engine's motion, timer and death callbacks move the shared state field from waiting through
 * playing, pipe entry and shortcut, crash and game over, up to the replay dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.alremex.meat;
using com.alremex.meat.gameutil;
using com.alremex.meat.java;
using com.alremex.meat.legacy;
using com.galvetia.multipacks.generic;

using Math = System.Math;
using Image = com.alremex.meat.Image;
using com.alremex.meat.motion;

namespace com.alremex.flappingbird
{
/// <summary>
/// Gets its frame loop, input, collision and sprite callbacks from ArcadeGame through the overrides
/// below. The state field, inherited from the base class, decides what each callback does.
/// </summary>
public class FlappingBirdGame : com.galvetia.genericarcade.ArcadeGame
{
	/// <summary>
	/// Builds nothing itself: actors and sprites are created later by startNewGame or resumeGame
	/// through initGame.
	/// </summary>
	public FlappingBirdGame(MenuMovie movie) : base(movie)
	{
	}

	/// <summary>
	/// Timed-event ids set with sprite_bird.setTimedEvent and handled in timerEvent.
	/// </summary>
	public const byte EVENT_BRING_TO_FRONT = 1;
	public const byte EVENT_HIDE = 2;
	
	/// <summary>
	/// Sprite IDs, which the callbacks switch on. ID_REPLAY_DIALOG and ID_RESET are passed to hold,
	/// and they come back to spriteDied.
	/// </summary>
	public const short ID_PIPE    = 1;
	public const short ID_BIRD    = 2;
	public const short ID_EXIT    = 3;
	public const short ID_TRY_AGAIN = 4;
	public const short ID_REPLAY_DIALOG = 5;
	public const short ID_RESET   = 6;
	
	/// <summary>
	/// Values for the inherited state field. STATE_QUIT_GAME_CONFIRMATION and -1 come from the base
	/// class.
	/// </summary>
	public const short STATE_WAITING    = 1;
	public const short STATE_PLAYING    = 2;
	public const short STATE_LOST_LIFE  = 3;
	public const short STATE_GAME_OVER  = 4;
	public const short STATE_REPLAY_DIALOG = 5;
	public const short STATE_INTRO = 6;
	public const short STATE_ENTER_PIPE = 7;
	public const short STATE_PIPE_SHORTCUT = 8;
	public const short STATE_EXIT_PIPE = 9;
	
	/// <summary>
	/// Draw channels. Sprites on a higher channel are drawn in front: pipes sit on 50, the flowers
	/// layer on 51, the bird on 100 and puffs on 101.
	/// </summary>
	public const int CHANNEL_PIPES    = 50;
	public const int CHANNEL_BIRD     = 100;
	
	/// <summary>
	/// Source rectangles in the sprite sheets. The static constructor computes them from GRID_SIZE,
	/// and the rectangles follow one another, so moving one moves the rest.
	/// </summary>
	public static readonly int SRC_PIPE_X;
	public static readonly int SRC_PIPE_Y;
	public static readonly int SRC_PIPE_WIDTH;
	public static readonly int SRC_PIPE_HEIGHT;
	public static readonly int SRC_PIPE_HEAD_X;
	public static readonly int SRC_PIPE_HEAD_Y;
	public static readonly int SRC_PIPE_HEAD_WIDTH;
	public static readonly int SRC_PIPE_HEAD_HEIGHT;
	public static readonly int SRC_GAMEOVER_X;
	public static readonly int SRC_GAMEOVER_Y;
	public static readonly int SRC_GAMEOVER_WIDTH;
	public static readonly int SRC_GAMEOVER_HEIGHT;
	public static readonly int SRC_READY_X;
	public static readonly int SRC_READY_Y;
	public static readonly int SRC_READY_WIDTH;
	public static readonly int SRC_READY_HEIGHT;
	public static readonly int SRC_GROUND_X;
	public static readonly int SRC_GROUND_Y;
	public static readonly int SRC_GROUND_HEIGHT;
	public static readonly int SRC_GROUND_WIDTH;
	public static readonly int SRC_BIRD_X;
	public static readonly int SRC_BIRD_Y;
	public static readonly int SRC_BIRD_WIDTH;
	public static readonly int SRC_BIRD_HEIGHT;
	public static readonly int SRC_DIGITS_X;
	public static readonly int SRC_DIGITS_Y;
	public static readonly int SRC_DIGITS_WIDTH;
	public static readonly int SRC_DIGITS_HEIGHT;
	public static readonly int SRC_EXIT_X;
	public static readonly int SRC_EXIT_Y;
	public static readonly int SRC_EXIT_WIDTH;
	public static readonly int SRC_EXIT_HEIGHT;
	public static readonly int SRC_REPLAY_X;
	public static readonly int SRC_REPLAY_Y;
	public static readonly int SRC_REPLAY_WIDTH;
	public static readonly int SRC_REPLAY_HEIGHT;
	public static readonly int SRC_KAPOW_X;
	public static readonly int SRC_KAPOW_Y;
	public static readonly int SRC_KAPOW_WIDTH;
	public static readonly int SRC_KAPOW_HEIGHT;
	public static readonly int SRC_PUFF_X;
	public static readonly int SRC_PUFF_Y;
	public static readonly int SRC_PUFF_WIDTH;
	public static readonly int SRC_PUFF_HEIGHT;
	public static readonly int SRC_STARS_X;
	public static readonly int SRC_STARS_Y;
	public static readonly int SRC_STARS_WIDTH;
	public static readonly int SRC_STARS_HEIGHT;
	public static readonly int SRC_FALLINGBITS_X;
	public static readonly int SRC_FALLINGBITS_Y;
	public static readonly int SRC_FALLINGBITS_WIDTH;
	public static readonly int SRC_FALLINGBITS_HEIGHT;
	
	/// <summary>
	/// Layout and physics values shared by the pipe generator and the motions. The FP_ values are
	/// per-frame speeds and accelerations, where negative is upward.
	/// </summary>
	public static readonly int SRC_GAP_HEIGHT;
	public static readonly int LAYOUT_PLAYAREA_HEIGHT;
	public static readonly int LAYOUT_GAP_RANGE;
	public static readonly int SRC_PIPE_SPACING;
	public static readonly int SCROLL_SPEED;
	public static readonly float FP_GRAVITY;
	public static readonly float FP_FLAP_SPEED;
	public static readonly float FP_MAX_VELOCITY;
	/// <summary>
	/// Sprite property keys and flag bits. PROPERTY_GAP is not assigned in the static constructor,
	/// so it keeps its default of 0.
	/// </summary>
	public static readonly int PROPERTY_GAP;
	public static readonly int PROPERTY_POSITION;
	public static readonly int FLAG_PASSED;
	public static readonly int FLAG_EXIT;
	public static readonly int FLAG_ENTER;
	
	/// <summary>
	/// Offscreen images are tiled once in initActors and then sliced or scrolled, so pipes and
	/// ground are not redrawn tile by tile each frame.
	/// </summary>
	private Image image_pipe_offscreen;
	private Graphics graphics_pipe_offscreen;
	private Image image_ground_offscreen;
	private Graphics graphics_ground_offscreen;
	
	public Actor actor_game_over;
	
	public Actor actor_ground;
	public Actor actor_ground_offscreen;
	public Actor actor_pipe_head;
	public Actor actor_pipe;
	public Actor actor_digits;
	public Actor actor_ready;
	public Actor actor_exit;
	public Actor actor_replay;
	public Actor actor_kapow;
	public Actor actor_puff;
	public Actor actor_fallingbits;
	public Actor actor_stars;
	/// <summary>
	/// Twelve bird actors. Entries 0 to 2 are three-frame animations for flap, crash and idle
	/// flight, and 3 to 11 are single frames.
	/// </summary>
	public Actor[] actor_birds;
	public Actor actor_feathers;
	public Actor actor_pipe_arrow_up;
	public Actor actor_pipe_arrow_down;
	public Actor actor_notes;
	public Actor actor_pie;
	/// <summary>
	/// Scrolls the pre-tiled ground image; loop shifts it each frame.
	/// </summary>
	public OffscreenScroller ground;
	
	public Sprite sprite_bird;
	public Sprite sprite_ready;
	public Sprite sprite_gameover;
	public Sprite sprite_softkey_left;
	public Sprite sprite_softkey_right;
	public Sprite sprite_bg;
	public Sprite sprite_pie;
	
	public Scene scene_ground;
	public Digits digits_score;
	public MoveBy motion_bird;
	
	/// <summary>
	/// pipe_counter adds up scrolled pixels until the next pipe is due, and pipe_shortcut_counter
	/// counts pipes passed during a shortcut.
	/// </summary>
	private int score;
	private int pipe_counter;
	/// <summary>
	/// bird_rotation is the bird's tilt in degrees. bird_rotation_amount is added to it each frame,
	/// so together they act as tilt and tilt speed.
	/// </summary>
	private int bird_rotation;
	private int bird_rotation_amount;
	private int pipe_shortcut_counter;
	/// <summary>
	/// Every live pipe Scene. updatePipes moves them, doCollisionDetection walks them and
	/// spriteDied removes them.
	/// </summary>
	private Vector pipes;
	/// <summary>
	/// Static, so it carries over to later game instances. freeMemory and every fifth replay
	/// advance it, and background choice uses it modulo 3.
	/// </summary>
	public static int background_count;
	
	private int replay_count;
    
    /// <summary>
    /// Parallax layers in use, kept so crashes, shortcuts and replay can stop, speed up or kill all
    /// of them together.
    /// </summary>
    List<ParallaxLayer> parallax_sprites = new List<ParallaxLayer>();
    Cloud nclouds;
    Cloud dclouds;
    
    /// <summary>
    /// Sound ids, -1 until loadSounds fills them in.
    /// </summary>
    public int AUDIO_THEME  = -1;
    public int AUDIO_SCORE  = -1;
    public int AUDIO_FLAP   = -1;
    public int AUDIO_CRASH  = -1;
    public int AUDIO_PIPE   = -1;
    public int AUDIO_FLOOR  = -1;
    public int AUDIO_FEATHERS = -1;
    public int AUDIO_CHIRP  = -1;

    /// <summary>
    /// Number of chirp sounds. loadSounds builds their names as "chirp0" plus a number, so values
    /// above 9 would give names like "chirp010".
    /// </summary>
    public int N_CHIRPS = 9;
    
    /// <summary>
    /// Master switch for entering pipes. When false, touching an entry-flagged pipe is a normal
    /// crash.
    /// </summary>
    private bool ENTER_PIPES = true;
    /// <summary>
    /// PIPE_FREQ is the reset value. pipe_freq goes down by one for each ordinary pipe, and it is
    /// the range given to the random test in addPipe.
    /// </summary>
    private int PIPE_FREQ = 16;
    private int pipe_freq = 16;
    
    /// <summary>
    /// Attract-mode switch. It swaps the ready banner for a logo, skips the pipe image, ignores
    /// input and stops bird tilting.
    /// </summary>
    public bool intro_mode;
    /// <summary>
    /// True while an entry or exit pipe is on screen, so only one special pipe exists at a time.
    /// spriteDied clears it when that pipe's scene dies.
    /// </summary>
    private bool enter_pipe_onscreen = false;
    
    /// <summary>
    /// Ordinary pipes added since the last special pipe spawned. addPipe spawns the shortcut's exit
    /// pipe when it equals PIPE_SHORTCUT_AMOUNT.
    /// </summary>
    private int pipes_skipped = 0;
    private const int PIPE_SHORTCUT_AMOUNT = 3;
    /// <summary>
    /// Set on pipe entry. Up means the bird went into an upper pipe, Down a lower one, and it
    /// decides which half the exit pipe has.
    /// </summary>
    private Directions PIPE_SHORTCUT_DIRECTION;
    
    /// <summary>
    /// Runs once before first use. The switch has only a default case, so every GRID_SIZE gets the
    /// same layout, scaled from 18-pixel design sizes by gridScaleFrom18px.
    /// </summary>
    static FlappingBirdGame()
	{
		PROPERTY_POSITION 	= 1;
		FLAG_PASSED       	= 512;
		FLAG_EXIT         	= 32768;
		// FLAG_THREE is an inherited flag constant. FLAG_PASSED (512) and FLAG_EXIT (32768) are
		// single bits, so all three can be set on one sprite together.
		FLAG_ENTER        	= FLAG_THREE;
		int gridSize = GRID_SIZE;
		switch (gridSize)
		{
				
			default:
				// Pipe spacing is the scroll distance between spawned pipes, and gap height is the
				// vertical opening between the two pipe heads.
				SRC_PIPE_SPACING = MenuMovie.gridScaleFrom18px(128);
				SRC_GAP_HEIGHT = MenuMovie.gridScaleFrom18px(80);
				SRC_PIPE_X = 0;
				SRC_PIPE_Y = 0;
				SRC_PIPE_WIDTH = MenuMovie.gridScaleFrom18px(42);
				SRC_PIPE_HEIGHT = MenuMovie.gridScaleFrom18px(42);
				System.Console.WriteLine("***** Pipe Width is " + SRC_PIPE_WIDTH);
				// Pipe body sits at the sheet origin with the head right beside it. The ground
				// starts after two head widths, which leaves room for the head's two frames.
				SRC_PIPE_HEAD_X = SRC_PIPE_X + SRC_PIPE_WIDTH;
				SRC_PIPE_HEAD_Y = 0;
				SRC_PIPE_HEAD_WIDTH = MenuMovie.gridScaleFrom18px(48);
				SRC_PIPE_HEAD_HEIGHT = SRC_PIPE_WIDTH;
				SRC_GROUND_X = SRC_PIPE_HEAD_X + SRC_PIPE_HEAD_WIDTH * 2 ;
				SRC_GROUND_Y = 0;
				SRC_GROUND_HEIGHT = GRID_SIZE;
				SRC_GROUND_WIDTH = GRID_SIZE;
				// The bird row starts under the pipe body. Game over, digits, ready and then the
				// exit, replay and kapow row follow downward, each placed from the one before.
				SRC_BIRD_X = SRC_PIPE_X;
				SRC_BIRD_Y = SRC_PIPE_HEIGHT;
				SRC_BIRD_WIDTH = MenuMovie.gridScaleFrom18px(30);
				SRC_BIRD_HEIGHT = MenuMovie.gridScaleFrom18px(30);
				SRC_GAMEOVER_X = SRC_BIRD_X;
				SRC_GAMEOVER_Y = SRC_BIRD_Y + SRC_BIRD_HEIGHT * 3;
				SRC_GAMEOVER_WIDTH = MenuMovie.gridScaleFrom18px(198);
				SRC_GAMEOVER_HEIGHT = SRC_PIPE_WIDTH;
				SRC_DIGITS_X = SRC_BIRD_X;
				SRC_DIGITS_Y = SRC_GAMEOVER_Y + SRC_GAMEOVER_HEIGHT;
				SRC_DIGITS_WIDTH = GRID_SIZE;
				SRC_DIGITS_HEIGHT = MenuMovie.gridScaleFrom18px(27);
				SRC_READY_X = SRC_DIGITS_X;
				SRC_READY_Y = SRC_DIGITS_Y + SRC_DIGITS_HEIGHT;
				SRC_READY_WIDTH = SRC_GAMEOVER_WIDTH;
				SRC_READY_HEIGHT = SRC_GAMEOVER_HEIGHT;
				SRC_EXIT_X = SRC_DIGITS_X;
				SRC_EXIT_Y = SRC_READY_Y + SRC_READY_HEIGHT;
				SRC_EXIT_WIDTH = SRC_PIPE_WIDTH;
				SRC_EXIT_HEIGHT = SRC_PIPE_WIDTH;
				SRC_REPLAY_X = SRC_EXIT_X + SRC_EXIT_WIDTH;
				SRC_REPLAY_Y = SRC_READY_Y + SRC_READY_HEIGHT;
				SRC_REPLAY_WIDTH = SRC_PIPE_WIDTH;
				SRC_REPLAY_HEIGHT = SRC_PIPE_WIDTH;
				SRC_KAPOW_X = SRC_REPLAY_X + SRC_REPLAY_WIDTH;
				SRC_KAPOW_Y = SRC_READY_Y + SRC_READY_HEIGHT;
				SRC_KAPOW_WIDTH = GRID_SIZE;
				SRC_KAPOW_HEIGHT = GRID_SIZE;
				// Puff, stars and falling bits are positioned within fx.png, which initActors
				// loads separately, so their coordinates restart at the origin.
				SRC_PUFF_X = 0;
				SRC_PUFF_Y = 0;
				SRC_PUFF_WIDTH = GRID_SIZE;
				SRC_PUFF_HEIGHT = GRID_SIZE;
				SRC_STARS_X = GRID_SIZE * 5;
				SRC_STARS_Y = 0;
				SRC_STARS_WIDTH = GRID_SIZE / 2;
				SRC_STARS_HEIGHT = GRID_SIZE / 2;
				SRC_FALLINGBITS_X = SRC_STARS_X;
				SRC_FALLINGBITS_Y = GRID_SIZE / 2;
				SRC_FALLINGBITS_WIDTH = GRID_SIZE / 2;
				SRC_FALLINGBITS_HEIGHT = GRID_SIZE / 2;
				
				SCROLL_SPEED = MenuMovie.gridScaleFrom18px(3);
				// Gravity and flap speed go through ScaleFloat, so jump height follows screen
				// scale. The flap is negative because y grows downward.
				FP_GRAVITY = MenuMovie.ScaleFloat(0.8f);
				FP_FLAP_SPEED = -MenuMovie.ScaleFloat(7.5f);
				FP_MAX_VELOCITY = GRID_SIZE;
				
				// The band where pipe gaps may fall is the scaled 280 px, or the height above the
				// ground if that is smaller. For a 480-high screen, the play area is at least
				// 480/6*5 = 400, or the gap range if that is larger.
				LAYOUT_GAP_RANGE = System.Math.Min(MenuMovie.gridScaleFrom18px(280), MenuMovie.game_height - SRC_GROUND_HEIGHT);
				LAYOUT_PLAYAREA_HEIGHT = System.Math.Max(((MenuMovie.game_height / 6) * 5), LAYOUT_GAP_RANGE);
				
				break;
		}
	}
	/// <summary>
	/// Actors must exist first: initSprites uses image_ground_offscreen and actor_digits, which
	/// initActors creates.
	/// </summary>
	private void initGame()
	{
		initActors();
		initSprites();
	}
	
	/// <summary>
	/// Both clip methods have empty bodies, so their calls in replay, pause and the replay dialog
	/// have no effect.
	/// </summary>
	private void SetClipToPlayArea()
	{}
	private void SetClipToFullScreen()
	{}
	
	/// <summary>
	/// If a sheet fails to load, the exception is only logged and the actors that follow are built
	/// with whatever image variable is held at that point.
	/// </summary>
	private void initActors()
	{
		Image image = null;
		
		try
		{
			image = MenuMovie.CreateImage("flappingbird.png");
		}
		catch (System.Exception e)
		{
			System.Console.WriteLine(e.ToString());
			System.Console.Write(e.StackTrace);
		}
		
		actor_ground = new Actor(image, SRC_GROUND_X, SRC_GROUND_Y, SRC_GROUND_WIDTH, SRC_GROUND_HEIGHT, 2, Directions.Vertical, Int32.MaxValue);
		// The ground image is one tile wider than the screen, in whole tiles. A 480-wide screen
		// with 40-px tiles gives (12 + 1) * 40 = 520, so the scroller always has spare width to
		// shift into.
		image_ground_offscreen = MenuMovie.CreateImage((MenuMovie.game_width / SRC_GROUND_WIDTH + 1) * SRC_GROUND_WIDTH, SRC_GROUND_HEIGHT, 0);
		graphics_ground_offscreen = image_ground_offscreen.Graphics;
		actor_ground_offscreen = new Actor(image_ground_offscreen);
		graphics_ground_offscreen.BeginRendering();
		Sprite sprite1 = new Sprite(actor_ground);
		sprite1.Left = 0;
		sprite1.Top = 0;
		// Stamps ground tiles left to right by stepping loc[0] by the actor's width (Bounds[2])
		// until the image is covered. The last tile may overhang and be clipped.
		while (sprite1.Left < image_ground_offscreen.Width)
		{
			sprite1.draw(0, 0, graphics_ground_offscreen);
			sprite1.loc[0] += actor_ground.Bounds[2];
		}
		graphics_ground_offscreen.EndRendering();
		// Intro mode has no pipes, so the pipe image is not created. addPipe relies on it in
		// normal play.
		if (!intro_mode)
		{
			// Pipe bodies are stacked to half the play height. addPipe cuts each pipe's body out
			// of this image at the length it needs.
			image_pipe_offscreen = MenuMovie.CreateImage(SRC_PIPE_WIDTH, LAYOUT_PLAYAREA_HEIGHT / 2, 0);
			graphics_pipe_offscreen = image_pipe_offscreen.Graphics;
			graphics_pipe_offscreen.BeginRendering();
			actor_pipe_head = new Actor(image, SRC_PIPE_HEAD_X, SRC_PIPE_HEAD_Y, SRC_PIPE_HEAD_WIDTH, SRC_PIPE_HEAD_HEIGHT, 2);
			actor_pipe = new Actor(image, SRC_PIPE_X, SRC_PIPE_Y, SRC_PIPE_WIDTH, SRC_PIPE_HEIGHT, 1);
			sprite1 = new Sprite(actor_pipe);
			sprite1.Left = 0;
			sprite1.Top = 0;
			while (sprite1.Top < image_pipe_offscreen.Height)
			{
				sprite1.draw(0, 0, graphics_pipe_offscreen);
				sprite1.loc[1] += SRC_PIPE_HEIGHT;
			}
			graphics_pipe_offscreen.EndRendering();
		}
		// The collision box is smaller than the bird picture: GRID_SIZE/9 is trimmed from each
		// side, and 4/9 of the grid from the top, so only the body counts in hits.
		MEATRectangle bird_bounds = new MEATRectangle(- (SRC_BIRD_WIDTH / 2) + GRID_SIZE / 9, - (SRC_BIRD_HEIGHT / 2) + (GRID_SIZE / 9 * 4), SRC_BIRD_WIDTH - (GRID_SIZE / 9 * 2), SRC_BIRD_HEIGHT - (GRID_SIZE / 9 * 8));
		actor_birds = new Actor[12];
		// Each three-frame bird animation is built from the frames of this strip, three per actor.
		Actor animation = new Actor(image, SRC_BIRD_X, SRC_BIRD_Y + 2, SRC_BIRD_WIDTH, SRC_BIRD_HEIGHT - 2, 18, Directions.Horizontal, 6);
		// actor_birds[0] is the flap animation. MaxSequences = 1 with NextActor set makes it play
		// once and then hand over to actor_birds[2], the looping idle flight.
		actor_birds[0] = new Actor(false);
		actor_birds[0].addDrawable(animation.getFrame(0));
		actor_birds[0].addDrawable(animation.getFrame(1));
		actor_birds[0].addDrawable(animation.getFrame(2));
		actor_birds[0].Mode = 1;
		actor_birds[0].CollisionBounds = bird_bounds;
		actor_birds[0].FrameRate = 2;
		
		actor_birds[1] = new Actor(false);
		actor_birds[1].addDrawable(animation.getFrame(3));
		actor_birds[1].addDrawable(animation.getFrame(4));
		actor_birds[1].addDrawable(animation.getFrame(5));
		actor_birds[1].Mode = 1;
		actor_birds[1].CollisionBounds = bird_bounds;
		actor_birds[1].FrameRate = 2;
		
		actor_birds[2] = new Actor(false);
		actor_birds[2].addDrawable(animation.getFrame(6));
		actor_birds[2].addDrawable(animation.getFrame(7));
		actor_birds[2].addDrawable(animation.getFrame(8));
		actor_birds[2].Mode = 1;
		actor_birds[2].CollisionBounds = bird_bounds;
		actor_birds[2].FrameRate = 2;
		
		actor_birds[0].MaxSequences = 1;
		actor_birds[0].NextActor = actor_birds[2];
		
		// The remaining strip frames, 9 to 17, become single-frame actors that share the same
		// collision box.
		for (int i = 3; i < 12; i++)
		{
			actor_birds[i] = new Actor(animation.getFrame(i + 6));
			actor_birds[i].CollisionBounds = bird_bounds;
		}
		
		actor_game_over = new Actor(image, SRC_GAMEOVER_X, SRC_GAMEOVER_Y, SRC_GAMEOVER_WIDTH, SRC_GAMEOVER_HEIGHT, 1);
		actor_digits = new Actor(image, SRC_DIGITS_X, SRC_DIGITS_Y, SRC_DIGITS_WIDTH, SRC_DIGITS_HEIGHT, 10);
		
		if (!intro_mode)
		{
			actor_ready = new Actor(image, SRC_READY_X, SRC_READY_Y, SRC_READY_WIDTH, SRC_READY_HEIGHT, 1);
		}
		else
		{
			try
			{
				// In intro mode the drop-in banner is the logo image instead of the ready caption.
				actor_ready = new Actor(MenuMovie.CreateImage("logo.png"));
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine(e.ToString());
				System.Console.Write(e.StackTrace);
			}
		}
		
		actor_exit = new Actor(image, SRC_EXIT_X, SRC_EXIT_Y, SRC_EXIT_WIDTH, SRC_EXIT_HEIGHT, 1);
		actor_replay = new Actor(image, SRC_REPLAY_X, SRC_REPLAY_Y, SRC_REPLAY_WIDTH, SRC_REPLAY_HEIGHT, 1);
		actor_kapow = new Actor(image, SRC_KAPOW_X, SRC_KAPOW_Y, SRC_KAPOW_WIDTH, SRC_KAPOW_HEIGHT, 8, Directions.Horizontal, 4);
		actor_feathers = new Actor(image, SRC_BIRD_X + SRC_BIRD_WIDTH * 3, SRC_BIRD_Y + SRC_BIRD_HEIGHT, SRC_BIRD_WIDTH / 3, SRC_BIRD_HEIGHT / 3, 3, Directions.Horizontal, 3);
		
		try
		{
			image = MenuMovie.CreateImage("fx.png");
		}
		catch (System.Exception e)
		{
			System.Console.WriteLine(e.ToString());
			System.Console.Write(e.StackTrace);
		}
		// MaxSequences 1 with no next actor makes the puff animation run once; AddPuff duplicates
		// this actor for each puff.
		actor_puff = new Actor(image, SRC_PUFF_X, SRC_PUFF_Y, SRC_PUFF_WIDTH, SRC_PUFF_HEIGHT, 9, Directions.Horizontal, 5);
		actor_puff.MaxSequences = 1;
		actor_puff.NextActor = null;
		actor_fallingbits = new Actor(image, SRC_FALLINGBITS_X, SRC_FALLINGBITS_Y, SRC_FALLINGBITS_WIDTH, SRC_FALLINGBITS_HEIGHT, 4, Directions.Horizontal, 2);
		
		actor_stars = new Actor(image, SRC_STARS_X, SRC_STARS_Y, SRC_STARS_WIDTH, SRC_STARS_HEIGHT, 2);
		
		// pipe_arrows 
		try
		{
			image = MenuMovie.CreateImage("pipe_arrows.png");
		}
		catch (System.Exception e)
		{
			System.Console.WriteLine(e.ToString());
			System.Console.Write(e.StackTrace);
		}
		// Both arrows are 1.5 grid cells square and sit side by side, up first, in
		// pipe_arrows.png.
		actor_pipe_arrow_up = new Actor(image, 0, 0, GRID_SIZE + GRID_SIZE / 2, GRID_SIZE + GRID_SIZE / 2, 1);
		actor_pipe_arrow_down = new Actor(image, GRID_SIZE + GRID_SIZE / 2, 0, GRID_SIZE + GRID_SIZE / 2, GRID_SIZE + GRID_SIZE / 2, 1);
		
		// notes
		try
		{
			image = MenuMovie.CreateImage("notes.png");
		}
		catch (System.Exception e)
		{
			System.Console.WriteLine(e.ToString());
			System.Console.Write(e.StackTrace);
		}
		actor_notes = new Actor(image, 0, 0, GRID_SIZE, GRID_SIZE, 5);
		
		// pie
		try
		{
			image = MenuMovie.CreateImage("pie.png");
		}
		catch (System.Exception e)
		{
			System.Console.WriteLine(e.ToString());
			System.Console.Write(e.StackTrace);
		}
		actor_pie = new Actor(image);
	}
	
	/// <summary>
	/// Kills and clears the previous background sprite before loading the next. The choice wraps
	/// over three backgrounds through background_count % 3.
	/// </summary>
	private void addBackground()
	{
		if (sprite_bg != null)
		{
			sprite_bg.kill();
			sprite_bg.Actor.clear();
		}
		int i = background_count % 3;
		
		try
		{
			MEAT.Platform.Debug("Background Name Is " + getBackgroundName(i));
			
			Image image = MenuMovie.CreateImage(getBackgroundName(i));
				
			// fill our bg 
			DrawableImage draw_bg = new DrawableImage(image);
			Actor bg = new Actor(draw_bg);
			// Scales the background actor to the screen, then centres it horizontally and rests
			// its bottom on the play area's bottom, behind everything on channel 0.
			MenuMovie.scaleToScreen(bg);

			sprite_bg = new Sprite(bg);
			sprite_bg.loc[0] = MenuMovie.game_width / 2;
			sprite_bg.Bottom = LAYOUT_PLAYAREA_HEIGHT;
			addSprite(sprite_bg, 0);
		}
		catch (System.Exception e)
		{
			System.Console.WriteLine(e.ToString());
			System.Console.Write(e.StackTrace);
		}
		AddParallaxLayers(i);
	}
	
	/// <summary>
	/// The parameter shadows the static field of the same name and is already reduced to 0, 1 or 2.
	/// Layer speeds are fractions of SCROLL_SPEED, so farther layers move more slowly: flowers at
	/// full speed, then halves, thirds, quarters, sixths and eighths.
	/// </summary>
	private void AddParallaxLayers(int background_count)
	{
		// Flowers go on channel 51, just above the pipes (50) and below the bird (100). The other
		// layers use channels 6 to 10, behind the pipes.
		ParallaxLayer flowers = AddParallaxLayer("flowers.png",     -SCROLL_SPEED, 51);
		ParallaxLayer bghill =  AddParallaxLayer("bg_front_hill_" + background_count + ".png",   -SCROLL_SPEED / 2f,   10);
		ParallaxLayer backhill= AddParallaxLayer("bg_back_hill_" + background_count + ".png",    -SCROLL_SPEED / 3f,    9, -(GRID_SIZE*3));
		// Lifts the back hill so its bottom is a quarter of the front hill's height below the
		// front hill's top, leaving most of it visible above.
		backhill.Bottom = bghill.Top + bghill.Bounds.Height / 4;
		
		ParallaxLayer cacti =   AddParallaxLayer("bg_small_cacti_" + background_count + ".png",  -SCROLL_SPEED / 4f,    8, GRID_SIZE*4);
		cacti.Bottom   = backhill.Bottom - GRID_SIZE / 2;
		
		// Cloud layers are created at the back hill's vertical position. Background 0 keeps
		// untinted clouds, while 1 and 2 get warm or purple tints.
		nclouds = new Cloud("ncloud_" + background_count + "_", -SCROLL_SPEED / 6f, GRID_SIZE*3, GRID_SIZE*8, 0, backhill.loc[1], 2);		
		nclouds.channel = 7;
		addSprite(nclouds);
		switch (background_count)
		{
			case 1:
				nclouds.SetTint(new MEATColor(255, 192, 0));
				break;
			case 2:
				nclouds.SetTint(new MEATColor(164, 0, 255));
				break;
		}
		dclouds = new Cloud("dcloud_" + background_count + "_", -SCROLL_SPEED / 8f, GRID_SIZE, GRID_SIZE*4, 0, backhill.loc[1], 3);
		dclouds.channel = 6;
		addSprite(dclouds);
		switch (background_count)
		{
			case 1:
				dclouds.SetTint(new MEATColor(255, 164, 0));
				break;
			case 2:
				dclouds.SetTint(new MEATColor(128, 0, 255));
				break;
		}
	}
	
	/// <summary>
	/// Convenience overload with zero spacing between repeated images.
	/// </summary>
	private ParallaxLayer AddParallaxLayer(string filename, float speed, int channel)
	{
		MEAT.Platform.Debug("Loading Parallax Layer: " + filename);
		return AddParallaxLayer(filename, speed, channel, 0);
	}
	
	/// <summary>
	/// Every layer is bottom-aligned to the play area. The layer is also kept in parallax_sprites,
	/// which is how lost-life, shortcut and replay code reaches it later.
	/// </summary>
	private ParallaxLayer AddParallaxLayer(string filename, float speed, int channel, int spacing)
	{
		ParallaxLayer p = new ParallaxLayer(filename, speed, spacing);
		p.channel = channel;
		p.Bottom = LAYOUT_PLAYAREA_HEIGHT;
		addSprite(p);
		parallax_sprites.Add(p);
		return p;
	}
	
	/// <summary>
	/// Builds the background, the ground, then the score. Later sprites on the same channel are
	/// added after earlier ones.
	/// </summary>
	private void initSprites()
	{
		addBackground();
		
		// Solid fill covering everything below the play area, so gaps at the screen's bottom show
		// a ground colour.
		DrawableRect draw_bg = new DrawableRect(0, LAYOUT_PLAYAREA_HEIGHT, MenuMovie.game_width, MenuMovie.game_height - LAYOUT_PLAYAREA_HEIGHT);
			
		draw_bg.Fill = true;
		draw_bg.Color = new MEATColor(220, 218, 151);
		
		Sprite sky_bg = new Sprite(new Actor(draw_bg));
		
		scene_ground = new Scene();
		scene_ground.addSprite(sky_bg);
		addSprite(scene_ground);
		
		ground = new OffscreenScroller(image_ground_offscreen);
		ground.Top = LAYOUT_PLAYAREA_HEIGHT;
		ground.Left = 0;
		addSprite(ground);
		
		// Four score digits, centred on the screen width at a quarter of the play height. The
		// digits stay hidden until play starts.
		digits_score = new Digits(4, actor_digits);
		digits_score.DisplayMode = 1;
		digits_score.Spacing = GRID_SIZE / 9;
		digits_score.loc[1] = LAYOUT_PLAYAREA_HEIGHT / 4;
		digits_score.loc[0] = MenuMovie.game_width / 2;
		digits_score.Alignment = 2;
		addSprite(digits_score);
	}
	
	/// <summary>
	/// Two rings of star particles. The second ring of 5 is turned by half of its own 72-degree
	/// step (36 degrees), so its stars fall between the first ring's rays.
	/// </summary>
	private void AddStars(float x, float y)
	{
		// star 1
		AddParticleExplosion(new Actor(actor_stars.getFrame(0)), x, y, 7, 0, GRID_SIZE/4f);
		// star 2
		AddParticleExplosion(new Actor(actor_stars.getFrame(1)), x, y, 5, 0.5f, GRID_SIZE/6f);
	}
	
	/// <summary>
	/// Adds amount feathers of each of the three feather frames, 3 * amount in total. Each frame's
	/// Actor is shared by its feathers, and they go into the given scene, which may be a pipe scene
	/// rather than the game.
	/// </summary>
	private void AddFeathers(Scene scene, int amount, float x, float y)
	{
		Actor feather0 = new Actor(actor_feathers.getFrame(0));
		Actor feather1 = new Actor(actor_feathers.getFrame(1));
		Actor feather2 = new Actor(actor_feathers.getFrame(2));
		
		for (int i = 0; i < amount; i++)
		{
			AddFeather(scene, feather0, x, y, GRID_SIZE/8f, GRID_SIZE/4f);
		}
		for (int i = 0; i < amount; i++)
		{
			AddFeather(scene, feather1, x, y, GRID_SIZE/8f, GRID_SIZE/4f);
		}
		for (int i = 0; i < amount; i++)
		{
			AddFeather(scene, feather2, x, y, GRID_SIZE/8f, GRID_SIZE/4f);
		}
	}
	
	/// <summary>
	/// Each feather gets a random direction from a full turn and a random speed of at least
	/// min_velocity. It slows by GRID_SIZE/120 per frame, is pulled down by gravity, and stops
	/// moving at the screen bottom.
	/// </summary>
	private void AddFeather(Scene scene, Actor actor, float x, float y, float min_velocity, float max_velocity)
	{
		MEATVector v = new MEATVector(0, -1);
		MEATVector g = new MEATVector(0, GRID_SIZE/32f);
		v.Rotate(Movie.randRange(360));
		VectorMotion motion = new VectorMotion();
		motion.Vector = new float[] {v[0], v[1]};
		motion.Velocity = Movie.randRangeFloat(max_velocity - min_velocity) + min_velocity;
		
		motion.Acceleration = -GRID_SIZE/120f;
		motion.Gravity = g;
		
		Sprite s = new Sprite(actor);
		s.loc[0] = x;
		s.loc[1] = y;
		s.Motion = motion;
		s.channel = Int32.MaxValue;  // bring to front
		scene.addSprite(s);
		
		// Spins a full turn in a random direction over a random time of at least 12 frames. Wrap
		// repeats the turn endlessly.
		Tween t_rotation = new Tween(0, Movie.randRange(2) != 0 ? 360 : -360, Movie.randRange(36) + 12);
		t_rotation.Action = Actions.Wrap;
		s.TweenRotation(t_rotation);
		s.setMotionLimits(Int32.MinValue, Int32.MinValue, Int32.MaxValue, MenuMovie.game_height);
	}
	
	/// <summary>
	/// Spreads n_particles evenly around a circle. rad is a step in degrees: 360/7 is about 51.4
	/// degrees for seven particles. shift is a fraction of one step that turns the whole ring.
	/// </summary>
	private void AddParticleExplosion(Actor actor, float x, float y, int n_particles, float shift, float velocity)
	{
		float rad = 360f / n_particles;
		MEATVector v = new MEATVector(0, -1);
		MEATVector g = new MEATVector(0, GRID_SIZE/32f);
		v.Rotate(rad * shift);
		for (int i = 0; i < n_particles; i++)
		{
			VectorMotion motion = new VectorMotion();
			motion.Vector = new float[] {v[0], v[1]};
			motion.Velocity = velocity;
			
			motion.Acceleration = -GRID_SIZE/120f;
			motion.Gravity = g;
			
			Sprite s = new Sprite(actor);
			s.loc[0] = x;
			s.loc[1] = y;
			s.Motion = motion;
			s.channel = Int32.MaxValue; // bring to front
			addSprite(s);
			
			Tween t1 = new Tween(1, 0, 36, Tween.SmoothEaseIn);
			t1.Action = Actions.Stop;
			s.TweenOpacity(t1);
			// Decay is set at 24 frames, before the 36-frame fade ends, so particles go while
			// still partly visible.
			s.decay(24);
			
			Tween t_rotation = new Tween(0, Movie.randRange(2) != 0 ? 360 : -360, Movie.randRange(12) + 12);
			t_rotation.Action = Actions.Wrap;
			s.TweenRotation(t_rotation);
			v.Rotate(rad);
		}
	}
	
	private void AddPuff(float x, float y)
	{
		// Duplicated so each puff runs its own one-shot animation instead of sharing frames with
		// other puffs.
		Sprite s = new Sprite(actor_puff.duplicate());
		s.loc[0] = x;
		s.loc[1] = y;
		// Channel 101 draws the puff in front of the bird on 100.
		s.channel = 101;
		
		// Over 9 frames the puff fades from 0.9 to 0.35 opacity and grows to 1.5 times its size.
		// The Y tween is a clone so the two axes do not share one tween object.
		Tween t_alpha = new Tween(0.9f, 0.35f, 9, Tween.Smooth2EaseOut);
		s.TweenOpacity(t_alpha);
		Tween t_scale = new Tween(1, 1.5, 9, Tween.Smooth2EaseIn);
		s.TweenScaleX(t_scale);
		s.TweenScaleY(t_scale.Clone());
		
		MoveBy m = new MoveBy();
		m.Velocity = -0.1f;
		m.Acceleration = 1;
		m.AccelerationMode = 1;
		m.MaxVelocity = SCROLL_SPEED;
		s.HMotion = m;
		
		// Random mirroring on each axis makes repeated puffs look different.
		if (Movie.randRange(2) == 1)
		{
			s.ScaleX = -1;
		}
		if (Movie.randRange(2) == 1)
		{
			s.ScaleY = -1;
		}
		
		addSprite(s);
	}
	
	/// <summary>
	/// Places the bird a third of the way across and half way down the play area. Its ID and
	/// observer send its motion and timer events back here, and an ellipse motion keeps it bobbing
	/// until the first flap.
	/// </summary>
	private void addBird()
	{
		// ADD BIRD
		sprite_bird = new Sprite(actor_birds[2]);
		sprite_bird.loc[0] = MenuMovie.game_width / 3;
		if (intro_mode)
		{
			sprite_bird.loc[1] = LAYOUT_PLAYAREA_HEIGHT / 2;
		}
		else
		{
			sprite_bird.loc[1] = LAYOUT_PLAYAREA_HEIGHT / 2;
		}
		sprite_bird.ID = ID_BIRD;
		sprite_bird.observer = this;
		bird_rotation = 2;
		Elipse elipse = new Elipse(sprite_bird, Directions.Vertical);
		elipse.setProperty(Elipse.FP_RADIUS, FP.toFP(GRID_SIZE/4));
		elipse.setProperty(LegacyMotion.VELOCITY, 24);
		sprite_bird.VMotion = elipse;
		addSprite(sprite_bird, CHANNEL_BIRD);
		sprite_bird.Actor.thaw();
	}
	
	/// <summary>
	/// Starts real play. The ready banner gets a falling motion with no bounces that continues past
	/// its limit, so it drops off screen, and the bird gets gravity in place of its bob.
	/// </summary>
	private void initStatePlaying()
	{
		MoveBy ready_motion = new MoveBy();
		ready_motion.Acceleration = FP_GRAVITY;
		ready_motion.Friction = -(FP_FLAP_SPEED / 2);
		ready_motion.MaxVelocity = FP_MAX_VELOCITY;
		ready_motion.MaxBounces = 0;
		ready_motion.Action = Actions.Continue;
		ready_motion.AccelerationMode = 0;
		sprite_ready.VMotion = ready_motion;
		resetBirdMotion();
		state = STATE_PLAYING;
		digits_score.show();
	}
	
	/// <summary>
	/// Builds a new gravity motion for the bird, so any acceleration or range changes made while
	/// entering a pipe are discarded. MaxRange stops it when its centre is half a bird above the
	/// play-area bottom, and Stop sends motionEvent, which ends the life or starts a shortcut.
	/// </summary>
	private void resetBirdMotion()
	{
		motion_bird = new MoveBy();
		motion_bird.Acceleration = FP_GRAVITY;
		motion_bird.MaxVelocity = FP_MAX_VELOCITY;
		motion_bird.MaxRange = LAYOUT_PLAYAREA_HEIGHT - SRC_BIRD_HEIGHT / 2;
		motion_bird.MaxBounces = 0;
		motion_bird.Action = Actions.Stop;
		motion_bird.AccelerationMode = 0;
		sprite_bird.VMotion = motion_bird;
	}
	
	/// <summary>
	/// Only waiting or playing accept a flap. The first flap in waiting switches to playing before
	/// the velocity is set, so it replaces the bob.
	/// </summary>
	private void flap()
	{
		if (state != STATE_WAITING && state != STATE_PLAYING)
		{
			return ;
		}
		// No flap while the bird is at or above the top edge, so it cannot climb past the top.
		if (sprite_bird.loc[1] <= 0)
		{
			// do nothing
		}
		else
		{
			if (state == STATE_WAITING)
			{
				initStatePlaying();
			}
			// An upward kick and a -5 tilt step. updateBirdRotation then turns this into a nose-up
			// swing that eases back.
			motion_bird.Velocity = FP_FLAP_SPEED;
			bird_rotation_amount = - 5;
			bird_rotation = - 5;
			
			AddPuff(sprite_bird.loc[0] - GRID_SIZE/4, sprite_bird.loc[1] - GRID_SIZE/2);
			
			MEAT.Platform.MediaInterface.Play(AUDIO_FLAP, 1);
			// A fresh duplicate restarts the one-shot flap animation each time; it then falls back
			// to the idle actor through NextActor.
			sprite_bird.actor = actor_birds[0].duplicate();
			Chirp();
			AddNote();
		}
	}
	
	/// <summary>
	/// A random music note rises from above the bird's front edge and scrolls left with the world.
	/// It fades over 60 frames while growing from half size, and stops a grid above the top edge.
	/// </summary>
	private void AddNote()
	{
		Actor a = new Actor(actor_notes.getFrame(Movie.randRange(5)));
		Sprite s = new Sprite(a);
		s.loc[0] = sprite_bird.Right;
		s.Bottom = sprite_bird.Top;
		addSprite(s, 51);
		
		MoveBy m = new MoveBy();
		m.Velocity = -GRID_SIZE/6f;
		m.Acceleration = GRID_SIZE/64f;
		m.AccelerationMode = 1;
		s.VMotion = m;
		
		m = new MoveBy();
		m.Velocity = -SCROLL_SPEED;
		s.HMotion = m;
		s.setMotionLimits(Int32.MinValue, -GRID_SIZE, Int32.MaxValue, Int32.MaxValue);
		
		
		Tween t_alpha = new Tween(0.75f, 0, 60, Tween.SmoothEaseIn);
		s.TweenOpacity(t_alpha);
		
		Tween t_scale = new Tween(0.5f, 1, 45, Tween.SmoothEaseOut);
		s.TweenScaleX(t_scale);
		s.TweenScaleY(t_scale.Clone());
		
	}

	/// <summary>
	/// Launch out of a pipe: 1.5 times a normal flap with a steeper nose-up tilt.
	/// </summary>
	private void flapFromPipe()
	{
		motion_bird.Velocity = FP_FLAP_SPEED * 1.5f;
		bird_rotation_amount = - 10;
		bird_rotation = -10;
		
		AddPuff(sprite_bird.loc[0] - GRID_SIZE/4, sprite_bird.loc[1] - GRID_SIZE/2);
		
		MEAT.Platform.MediaInterface.Play(AUDIO_FLAP, 1);
	}
	
	/// <summary>
	/// Disposes the offscreen images; the pipe image exists only outside intro mode. It also
	/// advances the static background counter so the next game opens on the next background.
	/// </summary>
	public override void freeMemory()
	{
		if (image_pipe_offscreen != null)
		{
			image_pipe_offscreen.Dispose();
		}
		image_ground_offscreen.Dispose();
		
		// increment bg count 
		background_count++;
		
		MEAT.Platform.Ads.RemoveBanner();
	}
	
	/// <summary>
	/// No saved games: the reader is closed and nothing is restored.
	/// </summary>
	public override void validateSavedGame(BinaryReader @in)
	{
		@in.Close();
		return ;
	}
	
	public override void saveGame()
	{
		return ;
	}
	
	/// <summary>
	/// Returns early when checkForSavedGame reports a saved game, and otherwise starts fresh.
	/// </summary>
	public override void startGame()
	{
		if (checkForSavedGame())
		{
			return ;
		}
		startNewGame();
	}
	
	/// <summary>
	/// Builds actors and sprites, starts the theme, and empties the pipe list, then enters intro or
	/// ready.
	/// </summary>
	public override void startNewGame()
	{
		beginGame();
		soundOn();
		pipes = new Vector();
		if (intro_mode)
		{
			initStateIntro();
		}
		else
		{
			initStateReady();
		}
	}
	
	/// <summary>
	/// Rebuilds actors and sprites only; it does not set a state or create the pipe vector.
	/// </summary>
	public override void resumeGame()
	{
		beginGame();
		return ;
	}
	
	private void beginGame()
	{
		initGame();
		return ;
	}
	
	/// <summary>
	/// Per-frame update. The ground scrolls in every moving state, at double speed in a shortcut.
	/// Pipes move only once play has begun, and tilt is skipped in intro mode.
	/// </summary>
	public override bool loop()
	{
		if (state == STATE_PLAYING || state == STATE_WAITING || state == STATE_INTRO || state == STATE_ENTER_PIPE || state == STATE_EXIT_PIPE || state == STATE_PIPE_SHORTCUT)
		{
			if (state == STATE_PIPE_SHORTCUT)
				ground.shift(- SCROLL_SPEED * 2);
			else
				ground.shift(- SCROLL_SPEED);
		}
		if (state == STATE_PLAYING || state == STATE_ENTER_PIPE || state == STATE_EXIT_PIPE || state == STATE_PIPE_SHORTCUT)
		{
			updatePipes();
		}
		// The tilt update needs motion_bird, which exists only after play has begun.
		if (!intro_mode)
			updateBirdRotation();
		return true;
	}
	
	/// <summary>
	/// Adds to the score, updates the digit display and plays the score sound.
	/// </summary>
	public void incScore(int inc)
	{
		score += inc;
		digits_score.Display = score;
		MEAT.Platform.MediaInterface.Play(AUDIO_SCORE, 1);
	}
	
	/// <summary>
	/// Per-sprite check that finishes a pipe shortcut. The exit pipe has scrolled to the bird's
	/// column, a third of the screen width, so the bird reappears there.
	/// </summary>
	public override bool doCollisionDetection(Sprite sprite)
	{
		if (sprite.ID == ID_PIPE && sprite.getFlag(FLAG_EXIT) && state == STATE_PIPE_SHORTCUT)
		{
			if (sprite.loc[0] <= MenuMovie.game_width / 3)
			{
				MEAT.Platform.Debug("EXIT PIPE! " + sprite.GetHashCode() + sprite.loc[0] + ", " + sprite_bird.loc[0]);
				MEAT.Platform.MediaInterface.Play(AUDIO_PIPE, 1);
				MEAT.Platform.MediaInterface.Play(AUDIO_FEATHERS, 1, 0.25f);
				
				// Down means the bird went into a lower pipe. It comes out of the top of the
				// exit's lower pipe with a pipe flap, and feathers burst at the pipe mouth.
				if (PIPE_SHORTCUT_DIRECTION == Directions.Down)
				{
					sprite_bird.loc[0] = sprite.loc[0];
					sprite_bird.Top = sprite.Top;
					sprite_bird.show();
					state = STATE_PLAYING;
					resetBirdMotion();
					flapFromPipe();
					AddFeathers((Scene) sprite, 2, 0, sprite.Top);
				}
				else
				{
					// Up means the bird went into an upper pipe. It comes out of the bottom of the
					// exit's upper pipe, moving downward (negated flap speed) and tilted 45
					// degrees nose-down.
					sprite_bird.loc[0] = sprite.loc[0];
					sprite_bird.Bottom = sprite.Bottom;
					sprite_bird.show();
					state = STATE_PLAYING;
					resetBirdMotion();
					motion_bird.Velocity = -FP_FLAP_SPEED;
					bird_rotation = 45;
					AddFeathers((Scene) sprite, 2, 0, sprite.Bottom);
				}
				
				// After 12 frames the bird goes back to CHANNEL_BIRD. Until then it keeps the
				// channel 49 set on entry, behind the pipes on 50, so it appears to leave the
				// pipe.
				sprite_bird.setTimedEvent(12, EVENT_BRING_TO_FRONT);
				
				// Returns the parallax layers from their shortcut speed-up.
				foreach (ParallaxLayer p in parallax_sprites)
				{
					p.SlowDown();
				}
			}
		}
		return true;
	    
	}
	
	/// <summary>
	/// EVENT_BRING_TO_FRONT restores the bird's channel and re-sorts the draw order. EVENT_HIDE
	/// hides the bird once it has moved into a pipe.
	/// </summary>
	public override void timerEvent(Sprite sprite, int event_id)
	{
		switch (sprite.ID)
		{
			
			case ID_BIRD: 
				switch (event_id)
				{
					
					case EVENT_BRING_TO_FRONT: 
						sprite.channel = CHANNEL_BIRD;
						zSort();
						break;
					
					case EVENT_HIDE: 
						sprite.hide();
						break;
				}
				break;
		}
	}
	
	/// <summary>
	/// Runs only while playing or in a shortcut. It scores passed pipes and, while playing, checks
	/// the bird against each pipe's child sprites.
	/// </summary>
	public override bool doCollisionDetection()
	{
		if (state != STATE_PLAYING && state != STATE_PIPE_SHORTCUT)
		{
			return true;
		}
		Enumeration e = pipes.Elements();
		while (e.HasMoreElements())
		{
			Scene scene_pipe = (Scene) e.NextElement();
			// A pipe scores once, the first frame its right edge is left of the bird. FLAG_PASSED
			// on the scene stops it scoring again, and during a shortcut the pass also counts
			// toward pipe_shortcut_counter.
			if (scene_pipe.Right < sprite_bird.Left)
			{
				if (!(scene_pipe.getFlag(FLAG_PASSED)))
				{
					scene_pipe.setFlag(FLAG_PASSED, true);
					incScore(1);
					if (state == STATE_PIPE_SHORTCUT)
					{
						pipe_shortcut_counter++;
					}
				}
			}
			else
			{
				if (state == STATE_PLAYING)
				{
					// Pipe parts are positioned relative to their scene, so the bird's x is
					// shifted into scene space for the tests. Every exit from this loop adds the
					// offset back before returning.
					sprite_bird.loc[0] -= scene_pipe.loc[0];
					Sprite p;
					for (p = scene_pipe.Root; p != null; p = p.next)
					{
						// A bird at or above the top edge whose front falls within a part's width
						// crashes, so it cannot fly over a pipe.
						if (sprite_bird.loc[1] <= 0 && sprite_bird.Right > p.Left && sprite_bird.Right <= p.Right)
						{
							sprite_bird.loc[0] += scene_pipe.loc[0];
							initStateLostLife();
							return true;
						}
						else if (!scene_pipe.getFlag(FLAG_EXIT) && p.CollidesWith(sprite_bird) != null)
						{
							// Entering needs an entry-flagged pipe with the bird wholly inside the
							// part's width. Any other touch of a non-exit pipe is a crash.
							if (ENTER_PIPES && scene_pipe.getFlag(FLAG_ENTER) && sprite_bird.Right <= p.Right && sprite_bird.Left >= p.Left)
							{
								p.setFlag(FLAG_PASSED, true);
								incScore(1);
								sprite_bird.loc[0] += scene_pipe.loc[0];
								state = STATE_ENTER_PIPE;
								// Channel 49 puts the bird behind the pipes, and its horizontal
								// motion matches the scroll so it stays with the pipe. It is
								// hidden 12 frames later.
								sprite_bird.channel = 49;
								zSort();
								MoveBy m = new MoveBy();
								m.Velocity = -SCROLL_SPEED;
								sprite_bird.HMotion = m;
								
								sprite_bird.setTimedEvent(12, EVENT_HIDE);
								
								// Position 4 marks upper-pipe parts. Gravity is switched off with
								// a top limit of 0, so the flap carries the bird up to the top
								// edge. There the motion stops, and motionEvent in
								// STATE_ENTER_PIPE starts the shortcut.
								if (p.getProperty(PROPERTY_POSITION) == 4)
								{
									PIPE_SHORTCUT_DIRECTION = Directions.Up;
									flapFromPipe();
									motion_bird.Acceleration = 0;
									motion_bird.MinRange = 0;
									AddFeathers(scene_pipe, 2, p.loc[0], p.Bottom);
								}
								else
								{
									// For a lower pipe the bird keeps falling under gravity until
									// the ground limit stops it, which also leads to the shortcut
									// through motionEvent.
									PIPE_SHORTCUT_DIRECTION = Directions.Down;
									AddFeathers(scene_pipe, 2, p.loc[0], p.Top);
								}
								
								MEAT.Platform.MediaInterface.Play(AUDIO_PIPE, 1);
								MEAT.Platform.MediaInterface.Play(AUDIO_FEATHERS, 1, .25f);
								MEAT.Platform.Debug("ENTER PIPE! " + p.GetHashCode() + " " + PIPE_SHORTCUT_DIRECTION);
								
								
								
								return true;
							}
							sprite_bird.loc[0] += scene_pipe.loc[0];
							initStateLostLife();
							return true;
						}
					}
					sprite_bird.loc[0] += scene_pipe.loc[0];
				}
			}
		}
		// no collision is took place - return
		return true;
	}
	
	/// <summary>
	/// The hidden bird moves back to its column with no horizontal motion and the counter restarts.
	/// The layers speed up to match the doubled scroll in loop and updatePipes.
	/// </summary>
	private void initStatePipeShortcut()
	{
		state = STATE_PIPE_SHORTCUT;
		MEAT.Platform.Debug("Pipe Shortcut!!");
		sprite_bird.hide();
		sprite_bird.loc[0] = MenuMovie.game_width / 3;
		sprite_bird.HMotion = null;
		pipe_shortcut_counter = 0;
		foreach (ParallaxLayer p in parallax_sprites)
		{
			p.SpeedUp();
		}
	}
	
	/// <summary>
	/// Crash: stars come from the bird's nose if it is fairly level (tilt of 25 or less) or from
	/// its belly when diving. All background scrolling freezes, and the crash animation is shown
	/// while the bird keeps falling under gravity.
	/// </summary>
	private void initStateLostLife()
	{
		MEAT.Platform.MediaInterface.Play(AUDIO_CRASH, 1);
		if (bird_rotation <= 25)
			AddStars(sprite_bird.loc[0] + SRC_BIRD_WIDTH / 2, sprite_bird.loc[1]);
		else
			AddStars(sprite_bird.loc[0], sprite_bird.loc[1] + SRC_BIRD_HEIGHT / 2);
		state = STATE_LOST_LIFE;
		foreach (ParallaxLayer sprite in parallax_sprites)
		{
			sprite.Scrolling = false;
		}
		nclouds.Scrolling = false;
		dclouds.Scrolling = false;
		// The crash actor is assigned directly, not duplicated.
		sprite_bird.actor = actor_birds[1];
	}
	
	/// <summary>
	/// Same as initStateReady apart from the state and a higher banner rest (a quarter of the play
	/// height instead of a third).
	/// </summary>
	private void initStateIntro()
	{
		state = STATE_INTRO;
		sprite_ready = new Sprite(actor_ready);
		sprite_ready.loc[0] = MenuMovie.game_width / 2;
		// The banner starts just above the screen and drops in, bouncing up to five times before
		// stopping at MaxRange.
		sprite_ready.Bottom = 0;
		sprite_ready.setMotionLimits(Int32.MinValue, Int32.MinValue, Int32.MaxValue, MenuMovie.game_height + SRC_READY_HEIGHT);
		addSprite(sprite_ready, 99);
		MoveBy ready_motion = new MoveBy();
		ready_motion.Acceleration = FP_GRAVITY;
		ready_motion.Friction = -(FP_FLAP_SPEED / 2);
		ready_motion.MaxVelocity = FP_MAX_VELOCITY;
		ready_motion.MaxBounces = 5;
		ready_motion.MaxRange = LAYOUT_PLAYAREA_HEIGHT / 4;
		ready_motion.Action = Actions.Stop;
		ready_motion.AccelerationMode = 0;
		sprite_ready.VMotion = ready_motion;
		addBird();
		digits_score.hide();
	}
	
	/// <summary>
	/// Waiting state: the ready banner drops in, the bird bobs, and the score stays hidden until
	/// the first flap.
	/// </summary>
	private void initStateReady()
	{
		state = STATE_WAITING;
		sprite_ready = new Sprite(actor_ready);
		sprite_ready.loc[0] = MenuMovie.game_width / 2;
		sprite_ready.Bottom = 0;
		sprite_ready.setMotionLimits(Int32.MinValue, Int32.MinValue, Int32.MaxValue, MenuMovie.game_height + SRC_READY_HEIGHT);
		addSprite(sprite_ready, 99);
		MoveBy ready_motion = new MoveBy();
		ready_motion.Acceleration = FP_GRAVITY;
		ready_motion.Friction = -(FP_FLAP_SPEED / 2);
		ready_motion.MaxVelocity = FP_MAX_VELOCITY;
		ready_motion.MaxBounces = 5;
		ready_motion.MaxRange = LAYOUT_PLAYAREA_HEIGHT / 3;
		ready_motion.Action = Actions.Stop;
		ready_motion.AccelerationMode = 0;
		sprite_ready.VMotion = ready_motion;
		addBird();
		digits_score.hide();
	}
	
	/// <summary>
	/// The banner drops and bounces to half the play height while the bird bursts into 24 feathers
	/// (8 of each frame), fades and decays over 12 frames. A pie fades in at the bird's spot on the
	/// ground.
	/// </summary>
	private void initStateGameOver()
	{
		state = STATE_GAME_OVER;
		sprite_gameover = new Sprite(actor_game_over);
		sprite_gameover.loc[0] = MenuMovie.game_width / 2;
		sprite_gameover.Bottom = 0;
		addSprite(sprite_gameover);
		// Upward speed is cancelled so a bird that crashed while rising does not keep climbing.
		if (motion_bird.Velocity < 0)
		{
			motion_bird.Velocity = 0;
		}
		MoveBy gameover_motion = new MoveBy();
		gameover_motion.Acceleration = FP_GRAVITY;
		gameover_motion.Friction = -(FP_FLAP_SPEED / 2);
		gameover_motion.MaxVelocity = FP_MAX_VELOCITY;
		gameover_motion.MaxBounces = 5;
		gameover_motion.MaxRange = LAYOUT_PLAYAREA_HEIGHT / 2;
		gameover_motion.Action = Actions.Stop;
		gameover_motion.AccelerationMode = 0;
		sprite_gameover.VMotion = gameover_motion;
		// After a 72-frame hold, spriteDied's ID_REPLAY_DIALOG case registers the score and opens
		// the replay buttons.
		hold(ID_REPLAY_DIALOG, 72);
		AddFeathers(this, 8, sprite_bird.loc[0], sprite_bird.loc[1]);
		Tween t = new Tween(1, 0, 12, Tween.SmoothEaseOut);
		sprite_bird.TweenOpacity(t);
		sprite_bird.decay(12);
		
		sprite_pie = new Sprite(actor_pie);
		sprite_pie.loc[0] = sprite_bird.loc[0];
		sprite_pie.Bottom = LAYOUT_PLAYAREA_HEIGHT;
		sprite_pie.channel = sprite_bird.channel;
		addSprite(sprite_pie);
		t = new Tween(0, 1, 12, Tween.SmoothEaseOut);
		t.Action = Actions.Stop;
		t.MaxIterations = 1;
		sprite_pie.TweenOpacity(t);
		
		MEAT.Platform.MediaInterface.Play(AUDIO_FLOOR, 1);
	}
	
	/// <summary>
	/// Exit goes in the bottom-left corner and replay in the bottom-right. Their IDs and observer
	/// send presses to pointerEvent.
	/// </summary>
	private void initStateReplayDialog()
	{
		SetClipToPlayArea();
		state = STATE_REPLAY_DIALOG;
		sprite_softkey_left = new Sprite(actor_exit);
		sprite_softkey_left.ID = ID_EXIT;
		sprite_softkey_left.observer = this;
		sprite_softkey_left.Left = 0;
		sprite_softkey_left.Bottom = MenuMovie.game_height;
		addSprite(sprite_softkey_left);
		sprite_softkey_right = new Sprite(actor_replay);
		sprite_softkey_right.ID = ID_TRY_AGAIN;
		sprite_softkey_right.observer = this;
		sprite_softkey_right.Right = MenuMovie.game_width;
		sprite_softkey_right.Bottom = MenuMovie.game_height;
		addSprite(sprite_softkey_right);
	}
	
	/// <summary>
	/// Tilt follows vertical speed. After a flap (tilt and step both -5), rising frames give -10,
	/// -14, -17, -19, -20 as the step climbs by one each frame, with -30 as the floor.
	/// </summary>
	private void updateBirdRotation()
	{
		if (state != STATE_PLAYING && state != STATE_LOST_LIFE)
		{
			return ;
		}
		float velocity = motion_bird.Velocity;
		sprite_bird.Actor.thaw();
		if (velocity < 0)
		{
			bird_rotation += bird_rotation_amount;
			bird_rotation_amount += 1;
			if (bird_rotation < (- 30))
			{
				bird_rotation = - 30;
			}
		}
		// Falling keeps adding a growing step, capped at 3 until the tilt reaches 24 and at 5
		// after that, so the dive steepens. The tilt is capped at a straight-down 90.
		if (velocity >= 0)
		{
			bird_rotation += bird_rotation_amount;
			bird_rotation_amount += 1;
			if (bird_rotation_amount > 3 && bird_rotation < 24)
			{
				bird_rotation_amount = 3;
			}
			else if (bird_rotation_amount > 5)
			{
				bird_rotation_amount = 5;
			}
			if (bird_rotation > 90)
			{
				bird_rotation = 90;
			}
			// if bird is diving - floppy wings
			if (bird_rotation >= 20)
			{
				// From 20 degrees of dive the wings hold frame 1. The thaw at the top of every
				// call lets them flap again after the next flap.
				sprite_bird.Actor.Frame = 1;
				sprite_bird.Actor.freeze();
			}
		}
		sprite_bird.Rotation = bird_rotation;
	}
	
	/// <summary>
	/// pipe_counter adds up scrolled pixels. With a speed of 3 and spacing 128 it passes 128 on the
	/// 43rd frame, resets to 0 and spawns a pipe, so spacing is kept in distance whatever the
	/// speed.
	/// </summary>
	private void updatePipes()
	{
		int amount = SCROLL_SPEED;
		if (state == STATE_PIPE_SHORTCUT)
			amount = SCROLL_SPEED * 2;
		pipe_counter += amount;
		if (pipe_counter >= SRC_PIPE_SPACING)
		{
			pipe_counter = 0;
			addPipe();
		}
		Enumeration e = pipes.Elements();
		while (e.HasMoreElements())
		{
			Scene scene_pipe = (Scene) e.NextElement();
			scene_pipe.loc[0] -= amount;
		}
	}
    
	/// <summary>
	/// Builds one pipe Scene: an upper head and body above a random gap and a lower head and body
	/// below it. It can be an ordinary pipe, an entry pipe marked with arrows, or a one-sided
	/// shortcut exit.
	/// </summary>
	private void addPipe()
	{
		Sprite object_pipe = null;
		Scene scene_pipe = new Scene();
		bool shortcut = false;
		bool entry = false;
		bool exit = false;
		
		// Shortcut exit first. Otherwise a new special pipe can appear only outside a shortcut
		// with none on screen: always at score 5, and after that when the random draw over
		// pipe_freq gives 0.
		if (state == STATE_PIPE_SHORTCUT && pipes_skipped == PIPE_SHORTCUT_AMOUNT)
		{
			shortcut = true;
		}
		else if (state != STATE_PIPE_SHORTCUT && !enter_pipe_onscreen && (score == 5 || (score > 5 && Movie.randRange(pipe_freq) == 0)))
		{
			// A coin flip marks the upper pipe (entry) or the lower pipe (exit) as enterable. Both
			// set FLAG_ENTER on the scene.
			if (Movie.randRange(2) == 0)
			{
				entry = true;
			}
			else
			{
				exit = true;
			}
			pipe_freq = PIPE_FREQ;
			enter_pipe_onscreen = true;
			pipes_skipped = 0;
		}
		else
		{
			MEAT.Platform.Debug("Pipe Freq Is " + pipe_freq);
			// Each ordinary pipe lowers pipe_freq (never below 0) and counts toward the shortcut
			// exit.
			pipe_freq--;
			if (pipe_freq < 0)
				pipe_freq = 0;
			pipes_skipped++;
		}
		
		// r is a random value from randRange, and the gap is r plus one head height plus half the
		// spare play height. With play 500, range 280, head 42 and gap 80, randRange gets 116 and
		// the gap is r + 42 + 110 = r + 152, so both heads stay within the centred band.
		int gap = Movie.randRange(LAYOUT_GAP_RANGE - SRC_PIPE_HEAD_HEIGHT * 2 - SRC_GAP_HEIGHT);
		gap += SRC_PIPE_HEAD_HEIGHT + (LAYOUT_PLAYAREA_HEIGHT - LAYOUT_GAP_RANGE) / 2;
		scene_pipe.setProperty(PROPERTY_GAP, gap);
		
		// A shortcut exit has only the side the bird comes out of: the upper half when it went in
		// through an upper pipe.
		if (!shortcut || (shortcut && PIPE_SHORTCUT_DIRECTION == Directions.Up))
		{
			Sprite head_sprite = new Sprite(new Actor(actor_pipe_head.getFrame(1)));
			// Position 4 marks upper parts and 8 lower parts; doCollisionDetection reads it to
			// choose the entry direction.
			head_sprite.setProperty(PROPERTY_POSITION, 4);
			head_sprite.Bottom = gap;
			scene_pipe.addSprite(head_sprite);
			
			if (head_sprite.Top > 0)
			{
				// The body is the top slice of the tiled pipe image, as tall as the space above
				// the head.
				Actor sprite = new Actor(image_pipe_offscreen, 0, 0, SRC_PIPE_WIDTH, Movie.Round(head_sprite.Top), 1);
				object_pipe = new Sprite(sprite);
				object_pipe.setProperty(PROPERTY_POSITION, 4);
				object_pipe.Bottom = head_sprite.Top;
				scene_pipe.addSprite(object_pipe);
			}
			if (shortcut)
			{
				Sprite arrow = new Sprite(actor_pipe_arrow_down);
				arrow.Bottom = head_sprite.Top + GRID_SIZE/2;
				scene_pipe.addSprite(arrow);
			}
			if (entry)
			{
				scene_pipe.setFlag(FLAG_ENTER, true);
				Sprite arrow = new Sprite(actor_pipe_arrow_up);
				arrow.Bottom = head_sprite.Top + GRID_SIZE/2;
				scene_pipe.addSprite(arrow);
			}
		}
		
		if (!shortcut || (shortcut && PIPE_SHORTCUT_DIRECTION == Directions.Down))
		{
			Sprite head_sprite = new Sprite(new Actor(actor_pipe_head.getFrame(0)));
			head_sprite.setProperty(PROPERTY_POSITION, 8);
			// The lower head starts SRC_GAP_HEIGHT below the gap line, and its body slice fills
			// down to the play-area bottom.
			head_sprite.Top = gap + SRC_GAP_HEIGHT;
			scene_pipe.addSprite(head_sprite);

			if (head_sprite.Bottom < LAYOUT_PLAYAREA_HEIGHT)
			{
				Actor sprite = new Actor(image_pipe_offscreen, 0, 0, SRC_PIPE_WIDTH, Movie.Round(LAYOUT_PLAYAREA_HEIGHT - head_sprite.Bottom), 1);
				object_pipe = new Sprite(sprite);
				object_pipe.setProperty(PROPERTY_POSITION, 8);
				object_pipe.Top = head_sprite.Bottom;
				scene_pipe.addSprite(object_pipe);
			}
			if (shortcut)
			{
				Sprite arrow = new Sprite(actor_pipe_arrow_up);
				arrow.Top = head_sprite.Bottom - GRID_SIZE/2;
				scene_pipe.addSprite(arrow);
			}
			if (exit)
			{
				scene_pipe.setFlag(FLAG_ENTER, true);
				Sprite arrow = new Sprite(actor_pipe_arrow_down);
				arrow.Top = head_sprite.Bottom - GRID_SIZE/2;
				scene_pipe.addSprite(arrow);
			}
		}

		// Starts just past the right edge with its pipe ID. Its left motion limit is where it
		// removes itself, which calls spriteDied to drop it from pipes.
		scene_pipe.observer = this;
		scene_pipe.setMotionLimits(-SRC_PIPE_HEAD_WIDTH/2, Int32.MinValue, Int32.MaxValue, Int32.MaxValue); // SPECIAL - pipes remove themselves when hits this limit
		scene_pipe.ID = ID_PIPE;
		scene_pipe.Left = MenuMovie.game_width;
		pipes.AddElement(scene_pipe);
		addSprite(scene_pipe, CHANNEL_PIPES);
		
		// Exit pipes carry FLAG_EXIT, so they skip crash checks. pipe_counter, reset to 0 just
		// before, becomes -SRC_PIPE_SPACING, so the next pipe comes after twice the usual
		// distance.
		if (shortcut)
		{
			scene_pipe.setFlag(FLAG_EXIT, true);
			scene_pipe.observer = this;
			pipe_counter -= SRC_PIPE_SPACING;
		}
	}

	
	/// <summary>
	/// Resets spawning, score and every play sprite, then returns to the ready state with a fresh
	/// bird.
	/// </summary>
	public virtual void  replay()
	{
		System.Console.WriteLine("REPLAY");
		enter_pipe_onscreen = false;
		pipes_skipped = 0;
		pipe_freq = PIPE_FREQ;
		sprite_softkey_left.kill();
		sprite_softkey_right.kill();
		sprite_gameover.kill();
		sprite_bird.kill();
		sprite_pie.kill();
		foreach (ParallaxLayer pl in parallax_sprites)
		{
			pl.kill();
		}
		parallax_sprites.Clear();
		nclouds.kill();
		dclouds.kill();
		score = 0;
		digits_score.Display = score;
		Enumeration e = pipes.Elements();
		while (e.HasMoreElements())
		{
			Scene existing_scene_pipe = (Scene) e.NextElement();
			// Each pipe is detached from this game before it is killed, and the vector is emptied
			// in one step afterwards.
			existing_scene_pipe.observer = null;
			existing_scene_pipe.kill();
		}
		pipes.RemoveAllElements();
		initStateReady();
		SetClipToPlayArea();
		
		// change BG 
		replay_count++;
		// Every fifth replay moves on to the next background.
		if (replay_count % 5 == 0)
		{
			background_count++;
			addBackground();
		}
		// Parallax layers are rebuilt on every replay, because replay killed them above;
		// addBackground has already rebuilt them for the new scene.
		else
		{
			AddParallaxLayers(background_count % 3);
		}
	}
	
    /// <summary>
    /// Any key flaps while waiting or playing; intro mode ignores keys.
    /// </summary>
    public override void keyPressed(int k)
    {
    	if (intro_mode)
    		return ;
		int game_action = movie.getGameAction(k);
		switch (state)
		{
			
			case STATE_WAITING: 
				flap();
				break;
			
			case STATE_PLAYING: 
				flap();
				break;
			
			// In the replay dialog, the first group of actions leaves to the menu and the second
			// replays. The button handlers below send COMMAND_LEFT and COMMAND_RIGHT for the same
			// choices.
			case STATE_REPLAY_DIALOG: 
				switch (game_action)
				{
					
					case Movie.LEFT: 
					case Movie.COMMAND_LEFT: 
					case Movie.KEY_STAR: 
						sprite_softkey_left.kill();
						sprite_softkey_right.kill();
						movie.resetGame();
						break;
					
					case Movie.RIGHT: 
					case Movie.COMMAND_RIGHT: 
					case Movie.KEY_POUND: 
						replay();
						break;
				}
				break;
		}
	}
    
    /// <summary>
    /// Plays one of N_CHIRPS sounds picked at random, counting on the chirp sound ids following
    /// AUDIO_CHIRP in load order.
    /// </summary>
    public void Chirp()
    {
    	MEAT.Platform.MediaInterface.Play(AUDIO_CHIRP + Movie.randRange(N_CHIRPS), 1);
    }
    
	public override void keyReleased(int k)
	{
		return ;
	}

    /// <summary>
    /// Only the first chirp's id is stored. The loop loads chirp02 to chirp09 right after it, so
    /// Chirp can reach them by offset.
    /// </summary>
    public override void loadSounds()
    {
    	AUDIO_THEME   = MEAT.Platform.MediaInterface.LoadMusic("theme");
    	AUDIO_SCORE   = MEAT.Platform.MediaInterface.LoadSound("score");
		AUDIO_FLAP    = MEAT.Platform.MediaInterface.LoadSound("flap");
		AUDIO_CRASH   = MEAT.Platform.MediaInterface.LoadSound("crash");
		AUDIO_FLOOR   = MEAT.Platform.MediaInterface.LoadSound("floor");
		AUDIO_FEATHERS= MEAT.Platform.MediaInterface.LoadSound("feathers");
		AUDIO_PIPE    = MEAT.Platform.MediaInterface.LoadSound("pipe");
		AUDIO_CHIRP   = MEAT.Platform.MediaInterface.LoadSound("chirp01");
		for (int i = 1; i < N_CHIRPS; i++)
		{
			MEAT.Platform.MediaInterface.LoadSound("chirp0" + (i + 1));
		}
    }
	
    /// <summary>
    /// Reports 0 during quit confirmation or in state -1, otherwise the current score.
    /// </summary>
    public override int Score
    {
		get
		{
	    	if (state == STATE_QUIT_GAME_CONFIRMATION ||  state == - 1)
	    	{
				return 0;
	    	}
	    	return score;
		}
    }
    
    /// <summary>
    /// Restarts the theme, except while the quit confirmation is up.
    /// </summary>
    public override void soundOn()
    {
    	if (this.state == STATE_QUIT_GAME_CONFIRMATION)
		{
			return ;
		}
		MEAT.Platform.MediaInterface.Play(AUDIO_THEME, 0);
    }
    
	/// <summary>
	/// Opens the confirmation instead of leaving; returning false keeps the game running.
	/// </summary>
	public override bool quitToMainMenu()
	{
		initStateQuitGameConfirmation();
		return false;
	}
	
	/// <summary>
	/// Zeroes the score before the base class finishes the quit.
	/// </summary>
	protected internal override void  endStateQuitGameConfirmation()
	{
		score = 0;
		base.endStateQuitGameConfirmation();
	}

	public override Drawable Border
	{
		get
		{
	    	return null;
		}
	}

	/// <summary>
	/// Handles the hold timers and pipe removal; any other ID goes to the base class.
	/// </summary>
	public override void spriteDied(Sprite sprite)
	{
		switch (sprite.ID)
		{
			case ID_RESET: 
				movie.resetGame();
				break;

			// If registerScore returns false, the replay dialog opens. Otherwise a second 72-frame
			// hold with ID 6 (ID_RESET) ends in movie.resetGame.
			case ID_REPLAY_DIALOG: 
				if (!movie.registerScore(score))
				{
					initStateReplayDialog();
				}
				else
				{
					hold(6, 72);
				}
				break;
			
			// Removes the pipe from the vector. The death of an enterable pipe lets addPipe spawn
			// the next special pipe.
			case ID_PIPE: 
				// remove sprite from vector
				pipes.RemoveElement(sprite);
				if (sprite.getFlag(FLAG_ENTER))
				{
					enter_pipe_onscreen = false;
				}
				break;

			default: 
				base.spriteDied(sprite);
				break;
		}
	}

	/// <summary>
	/// A Stop from the bird's motion means it reached a range limit. While playing, hitting the
	/// ground runs initStateLostLife and then initStateGameOver in the same call. A bird already
	/// falling after a crash goes straight to game over, and a bird inside a pipe starts the
	/// shortcut.
	/// </summary>
	public override bool motionEvent(Sprite sprite, Motion motion, Actions action)
	{
		switch (sprite.ID)
		{
			
			case ID_BIRD: 
				if (action == Actions.Stop)
				{
					if (state == STATE_PLAYING)
					{
						initStateLostLife();
					}
					else if (state == STATE_ENTER_PIPE)
					{
						initStatePipeShortcut();
						return true;
					}
					initStateGameOver();
				}
				return true;
		}
		return base.motionEvent(sprite, motion, action);
	}
	
	/// <summary>
	/// Touch input is ignored in intro mode or when the UPDATE flag is clear. The base class
	/// handles the touch first. After that, every press reports handled, flapping only while
	/// waiting or playing.
	/// </summary>
	public override bool pointerEvent(PointerEvent pe, int event_type, int x, int y)
	{
		if (intro_mode || !getFlag(UPDATE))
		{
			return false;
		}

		if(base.pointerEvent(pe, event_type, x, y))
		{
			return true;
		}
		
		switch (event_type)
		{
			case PointerEvent.POINTER_PRESSED:
				switch (state)
				{
					case STATE_WAITING:
					case STATE_PLAYING:
						flap();
						break;
				}
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Dialog buttons are turned into the key codes keyPressed expects, so touch and keys share the
	/// replay and exit logic.
	/// </summary>
	public override bool pointerEvent(Sprite sprite, PointerEvent pe, int event_type, int x, int y)
	{
		if (intro_mode)
			return false;
		
		if (base.pointerEvent(sprite, pe, event_type, x, y))
		{
			return true;
		}
		if (event_type == PointerEvent.POINTER_PRESSED)
		{
			switch (sprite.ID)
			{
				case ID_EXIT:
					keyPressed(Movie.COMMAND_LEFT);
					return true;
				
				case ID_TRY_AGAIN:
					keyPressed(Movie.COMMAND_RIGHT);
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The base class pauses first. Resuming restarts the theme music.
	/// </summary>
	public override void pause(bool on)
	{
		base.pause(on);
		if (on)
		{
			SetClipToFullScreen();
		}
		else
		{
			SetClipToPlayArea();
			soundOn();
		}
	}
	/// <summary>
	/// Maps 0 and 1 to their own files. Every other value, including negatives, gives bg_2.jpg.
	/// </summary>
	public static string getBackgroundName(int i)
	{
		MEAT.Platform.Debug("Background Count Is " + i);
		switch (i)
		{
			case 0:
				return "bg_0.jpg";
			
			case 1:
				return "bg_1.jpg";
			
			default: 
				return "bg_2.jpg";
		}
		
	}
}
}
