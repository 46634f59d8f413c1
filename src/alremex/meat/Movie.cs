/*
 * Runs a game: a subclass supplies setup, loop, pause, resume and cleanup, and this base class
 * runs them around a root Scene of sprites. start() sets the running flag and calls setup(). run()
 * then calls update() until stop() clears the flag. Each update polls keyboard and pointer state
 * through MEAT.Platform, applies queued hide/show notices and, when not paused, advances the
 * scene, calls loop() and checks collisions. redraw() and paint() render the scene through the
 * platform Graphics, and the transition helpers repeat redraw() while growing a temporary clip.
 * The static movie field points at the last Movie constructed, and the image loaders read it; the
 * remaining statics are helpers for int[] colors {r,g,b}, points {x,y} and rectangles
 * {x,y,width,height}, plus random numbers, padding, tokenizing and a reader for packed resource
 * streams.
 */
using System;
using System.Collections;

using com.alremex.meat.java;

namespace com.alremex.meat
{
	public abstract class Movie
	{
		public const bool debug_code = false;
		public static int version = 18;
		public static bool hidden = false;
		public static bool debug_mode = false;
		public static bool CACHE_IMAGES = false;
		private bool hide_notify;
		private bool paint_lock = true;
		private bool show_notify;
		public int transition_speed = 1;

		/// <summary>
		/// Only flushImage touches this table, and it does so only when CACHE_IMAGES is true and
		/// the table is not null.
		/// </summary>
		private static Hashtable image_cache;
		internal static bool paint_in_progress = false;
		public static int opt_image_size = 0;
		internal static bool clip = true;

		private string meat_debug_string = string.Empty;
		public string debug_string = string.Empty;
		private Drawable debug_drawable;

		public MEATRectangle temp_clip;

		internal int redraw_ratio = 1;
		public static long resume_time;

		private long last_frame_time;
		private int delay;
		private int delay_type;

		private const int THREADED = 0;

		private const int LINEAR = 1;

		/// <summary>
		/// Determines whether a developer has manually set the clip. If the developer has manually
		/// set the clip, we should not set the clip and clear it.
		/// </summary>
		public bool clip_set = false;

		/// <summary>
		/// Color triples are indexed by the red, green and blue constants below (0, 1, 2), the same
		/// order darken, lighten and colorToRGB use.
		/// </summary>
		public static readonly int[] BLACK = new int[] {0, 0, 0};
		public static readonly int[] WHITE = new int[] {255, 255, 255};
		public static readonly int[] RED = new int[] {255, 0, 0};
		public static readonly int[] GREEN = new int[] {0, 255, 0};
		public static readonly int[] BLUE = new int[] {0, 0, 255};
		public static readonly int[] CYAN = new int[] {0, 255, 255};
		public static readonly int[] MAGENTA = new int[] {255, 0, 255};
		public static readonly int[] YELLOW = new int[] {255, 255, 0};
		public static readonly int[] GREY = new int[] {128, 128, 128};

		public static MEATRectangle current_clip;

		/// <summary>
		/// Indices into rectangle arrays and into the MEATRectangle indexer used by the transition
		/// helpers.
		/// </summary>
		public const int X = 0;
		public const int Y = 1;
		public const int WIDTH = 2;
		public const int HEIGHT = 3;
		public int transition = TRANSITION_NONE;
		public const int TRANSITION_NONE = 0;
		public const int TRANSITION_SWIPE_LEFT = 1;
		public const int TRANSITION_SWIPE_RIGHT = 2;
		public const int TRANSITION_SWIPE_UP = 3;
		public const int TRANSITION_SWIPE_DOWN = 4;
		public const int TRANSITION_SHIFT_LEFT = 5;
		public const int TRANSITION_SHIFT_RIGHT = 6;

		public static int[] fg_color = Movie.WHITE;
		/// <summary>
		/// -1 is the "not read yet" marker: the constructor copies the platform size only while the
		/// value is -1, and stop() sets it back to -1.
		/// </summary>
		public static int display_width = -1; // this is initialized in the Movie constructor based on the Canvas width
		public static int display_height = -1; // this is initialized in the Movie constructor based on the Canvas width
		public static int key_precedence = COMMAND;
		public static int command_left = 0;
		public static int command_right = 0;
		public static int key_delete = 0;
		public static int quit_key = 0;

		private static Random rand = null;
		public static string image_path = "/";

		public const int GAME = 612021;
		public const int COMMAND = 612022;

		public const int COMMAND_LEFT = 15;
		public const int COMMAND_RIGHT = 17;

		public const int KEY_DELETE = 16;

		public const int KEY_MENU = 82;
		public const int KEY_BACK = 4;

		public const int UP = 1;
		public const int DOWN = 6;
		public const int LEFT = 2;
		public const int RIGHT = 5;
		public const int FIRE = 8;
		public const int GAME_A = 9;
		public const int GAME_B = 10;
		public const int GAME_C = 11;
		public const int GAME_D = 12;

		public const int KEY_NUM0 = 48;
		public const int KEY_NUM1 = 49;
		public const int KEY_NUM2 = 50;
		public const int KEY_NUM3 = 51;
		public const int KEY_NUM4 = 52;
		public const int KEY_NUM5 = 53;
		public const int KEY_NUM6 = 54;
		public const int KEY_NUM7 = 55;
		public const int KEY_NUM8 = 56;
		public const int KEY_NUM9 = 57;
		public const int KEY_STAR = 42;
		public const int KEY_POUND = 35;

		public const int red = 0;
		public const int green = 1;
		public const int blue = 2;

		protected internal int frames;
		private int frames_per_second;
		public static Movie movie;

		public static int width = 0;
		public static int height = 0;

		private bool running = false;
		public bool paused = false;
		internal Scene scene;
		public static bool transition_in_progress = false;
		private int transition_offset_x;
		private int transition_offset_y;
		public static int repaint_count;

		private const int maxEvents = 10;

		/// <summary>
		/// Counts down once per update and is reset to redraw_ratio when it reaches 0.
		/// </summary>
		internal static int update_counter = 1;
		/// <summary>
		/// Passed to scene.update and scene.checkCollisions each tick; as a byte it wraps from 255
		/// back to 0.
		/// </summary>
		internal byte timestamp = 1;

		public abstract void pause();

		public abstract void resume();

		public abstract void setup();

		public abstract void loop();

		public abstract void cleanup();

		/// <summary>
		/// Create a movie with default screen width and height.
		/// </summary>
		public Movie() : this(-1, -1)
		{
		}

		public Movie(int _width, int _height)
		{
			// The static image loaders build paths through this reference, so it must be set
			// before any of them run.
			movie = this;

			if (display_width == -1)
			{
				display_width = Width;
			}
			if (display_height == -1)
			{
				display_height = this.Height;
			}
			// Either size given as -1 makes the movie use the whole display; otherwise both
			// requested values are used as given.
			if (_width == -1 || _height == -1)
			{
				width = display_width;
				height = display_height;
			}
			else
			{
				width = _width;
				height = _height;
			}
			current_clip = new MEATRectangle(0, 0, width, height);
			scene = new Scene();
			scene.root_scene = true;
			update_counter = 1;
		}

		public MEATColor BgColor
		{
			set
			{
				// The clip shape uses the platform display size (Width/Height), not the movie's
				// width and height.
				scene.BgColor = value;
				scene.SetClipShape(0, 0, Width, Height);
			}
		}

		public void start()
		{
			// The flag is set before setup() because redraw() and update() return early while
			// running is false, so setup() can draw.
			running = true;
			setup();
		}

		/// <returns> <code>true</code> if running, <code>false</code> otherwise </returns>
		public virtual bool Running
		{
			get
			{
				return running;
			}
		}

		/// <returns> the <code>Scene</code> of the <code>Movie</code>, the Scene contains all <code>Sprite</code>. </returns>
		public virtual Scene Scene
		{
			get
			{
				return scene;
			}
			set
			{
				// The old scene loses its root flag before the swap, so only the scene now held by
				// the movie is marked as root.
				scene.root_scene = false;
				scene = value;
				scene.root_scene = true;
			}
		}

		public virtual int[] FgColor
		{
			set
			{
			}
		}

		/// <param name="sprite"> the <code>Sprite</code> to add to the Scene </param>
		public virtual void addSprite(Sprite sprite)
		{
			scene.addSprite(sprite);
		}

		/// <param name="sprite"> the Sprite to remove from the Scene </param>
		public virtual void removeSprite(Sprite sprite)
		{
			scene.removeSprite(sprite);
		}

		public int RedrawRatio
		{
			set
			{
				this.redraw_ratio = value;
			}
		}

		public void run()
		{
			last_frame_time = DateTimeHelperClass.CurrentUnixTimeMillis();

			resume_time = DateTimeHelperClass.CurrentUnixTimeMillis();

			//reset notify variables
			show_notify = false;
			hide_notify = false;

			// Blocks the calling thread until stop() clears running; stop() runs cleanup.
			while (running)
			{
				update();
			}
		}

		public void update()
		{
			if (!running)
			{
				return;
			}

			MEAT.Platform.UpdateKeyboardState(this);
			MEAT.Platform.UpdatePointerState(this);
			
			// With redraw_ratio 3, the counter goes 1→0 (reset to 3), then 2, 1, 0 (reset), so it
			// resets on every third update after the first.
			update_counter--;

			// Notices raised by hideNotify/showNotify are applied here, on the update thread. A
			// hide is handled before a show, so if both are queued the movie pauses and then
			// resumes in the same update.
			if (hide_notify)
			{
				hideNotifyImpl();
				hide_notify = false;
			}
			if (show_notify)
			{
				showNotifyImpl();
				show_notify = false;
			}

			// frames counts only unpaused ticks, so on(n) and Frame do not advance while paused.
			if (paused == false && Shown)
			{
				frames++;
				scene.update(timestamp);
				loop();
				scene.checkCollisions(timestamp);
			}

            if (update_counter == 0)
			{
				update_counter = redraw_ratio;
			}

			timestamp++;
		}

		/// <summary> stops the <code>Movie</code> and cleans up by calling cleanup()
		/// 
		/// </summary>
		/// <returns> <code>true</code> if the <code>Movie</code> continues to run, <code>false</code> otherwise
		/// </returns>
		/// <seealso cref= #cleanup() </seealso>
		public bool stop()
		{
			// Resetting the sizes to -1 makes the next Movie constructor read the platform display
			// size again.
			display_width = -1;
			display_height = -1;
			width = -1;
			height = -1;
			this.frames_per_second = 0;
			// Clearing the flag ends the run() loop and turns later update() and redraw() calls
			// into no-ops.
			running = false;

			cleanup();

			return true;
		}

		private void executeTransition()
		{
			// transition_in_progress is static and stays true while the chosen helper redraws.
			// Afterwards the clip, the type and the offsets are reset so the next redraw uses
			// current_clip again. Any type not listed falls back to a left swipe.
			transition_in_progress = true;
			switch (this.transition)
			{
			case TRANSITION_SHIFT_RIGHT:
				this.executeTransitionShiftRight();
				break;
			case TRANSITION_SHIFT_LEFT:
				this.executeTransitionShiftLeft();
				break;
			case TRANSITION_SWIPE_RIGHT:
				this.executeTransitionSwipeRight();
				break;
			case TRANSITION_SWIPE_LEFT:
			default:
				this.executeTransitionSwipeLeft();
				break;
			}
            transition_in_progress = false;
            temp_clip = null;
            transition = TRANSITION_NONE; //reset transition
            transition_offset_x = 0; //reset offset
            transition_offset_y = 0;
        }

		private void executeTransitionShiftLeft()
		{
			// The clip starts as a zero-width strip at the right edge and widens leftwards. The
			// offset slides from width to 0. With width 240 and transition_speed 60, x goes 180,
			// 120, 60, 0, giving four redraws. transition_speed must be positive or the loop never
			// ends.
			MEATRectangle r = new MEATRectangle(width, 0, 0, height);
			transition_offset_x = width;
			while (r[X] > 0)
			{
				r[X] -= transition_speed;
				r[WIDTH] += transition_speed;
				transition_offset_x -= transition_speed;
				if (r[X] < 0)
				{
					r[X] = 0;
				}
				temp_clip = r;
				this.redraw();
			}
		}

		private void executeTransitionShiftRight()
		{
			MEATRectangle r = new MEATRectangle(0, 0, 0, height);
			// Mirror of the left shift: the clip grows from the left edge while the offset climbs
			// from -width to 0, and the clip width is clamped to the movie width on the last step.
			transition_offset_x = -width;
			while (r[WIDTH] < width)
			{
				r[WIDTH] += transition_speed;
				transition_offset_x += transition_speed;
				if (r[WIDTH] > width)
				{
					r[WIDTH] = width;
				}
				temp_clip = r;
				this.redraw();
			}
		}

		private void executeTransitionSwipeLeft()
		{
			// Same growing clip as the left shift but with no offset. The final redraw after the
			// loop paints once more with the full clip.
			MEATRectangle r = new MEATRectangle(width, 0, 0, height);
			while (r[X] > 0)
			{
				r[X] -= transition_speed;
				r[WIDTH] += transition_speed;
				if (r[X] < 0)
				{
					r[X] = 0;
				}
				temp_clip = r;
				this.redraw();
			}
			this.redraw();
		}

		private void executeTransitionSwipeRight()
		{
			// The clip widens from x = 0 until it covers the movie width, clamped on the last
			// step, and then one extra redraw follows.
			MEATRectangle r = new MEATRectangle(0, 0, 0, height);
			while (r[WIDTH] < width)
			{
				r[WIDTH] += transition_speed;
				if (r[WIDTH] > width)
				{
					r[WIDTH] = width;
				}
				temp_clip = r;
				this.redraw();
			}
			this.redraw();
		}

		public virtual void paint()
		{
			Graphics g = MEAT.Platform.Graphics;

			g.BeginRendering();
			// The static flag stays true only between BeginRendering and EndRendering.
			paint_in_progress = true;

			scene.drawToScreen(0, 0, g);

			//after we finished drawing the Scene, do nothing before camera is refreshed

			g.EndRendering();
			paint_in_progress = false;
		}

		public bool on(int n)
		{
			// True on every nth counted frame, including frame 0. An n of 0 makes the % operator
			// throw DivideByZeroException.
			if (frames % n == 0)
			{
				return true;
			}
			return false;
		}

		public virtual int Frame
		{
			get
			{
				return frames;
			}
		}

		public int FrameRate
		{
			set
			{
				MEAT.Platform.SetFrameRate(value);
			}
		}

		public int LinearFrameRate
		{
			set
			{
				MEAT.Platform.SetFrameRate(value);
			}
		}

		public virtual string ImagePath
		{
			get
			{
				return image_path;
			}
		}

		public static int randRange(int n)
		{
			// The generator is created lazily, seeded from the clock truncated to int, unless Seed
			// has already set one.
			if (rand == null)
			{
				rand = new Random((int) DateTimeHelperClass.CurrentUnixTimeMillis());
			}

			if (n == 0)
			{
				return 0;
			}
			// Next() is non-negative, so for n = 6 the result is 0..5. For a negative n the C#
			// remainder keeps the dividend's sign, so the result is still non-negative.
			int r = rand.Next() % n;
			if (r < 0)
			{
				r *= -1;
			}
			return r;
		}

		public static float randRangeFloat(float n)
		{
			if (rand == null)
			{
				rand = new Random((int) DateTimeHelperClass.CurrentUnixTimeMillis());
			}

			return (float)(rand.NextDouble() * n);
		}

		public static long randRangeLong(long n)
		{
			if (rand == null)
			{
				rand = new Random((int) DateTimeHelperClass.CurrentUnixTimeMillis());
			}

			if (n == 0)
			{
				return 0;
			}
			// Two Next() values are added and the remainder is taken; a negative remainder is
			// flipped to positive.
			long r = (rand.Next() + rand.Next()) % n;
			if (r < 0)
			{
				r *= -1;
			}
			return r;
		}

		public static bool randPercent(int chance)
		{
			// randRange(100) gives 0..99, so a chance of 30 is true for 30 of the 100 values, a
			// chance of 0 is never true, and 100 or more is always true.
			if (randRange(100) < chance)
			{
				return true;
			}
			return false;
		}

		public static int Seed
		{
			set
			{
				// A fixed seed makes every later randRange, randRangeFloat and randRangeLong
				// sequence repeatable.
				rand = new System.Random(value);
			}
		}

		public virtual int MovieWidth
		{
			get
			{
				return width;
			}
		}

		public virtual int MovieHeight
		{
			get
			{
				return height;
			}
		}

		public virtual void redraw()
		{
			if (!running)
			{
				return;
			}

			// A null clip is rebuilt to cover the whole movie before painting.
			if (current_clip == null)
			{
				current_clip = new MEATRectangle(0, 0, width, height);
			}

			// PaintLock reads false only while this redraw is painting.
			paint_lock = false;
			// During a transition temp_clip is set and the platform clip is left as it is.
			// Otherwise the clip is set to current_clip before painting.
			if (temp_clip != null)
			{
				this.paint();
			}
			else
			{
				Graphics g = MEAT.Platform.Graphics;
				g.SetClip(current_clip.IntX, current_clip.IntY, current_clip.IntWidth, current_clip.IntHeight);
				this.paint();
			}
			paint_lock = true;
		}

		public bool PaintLock
		{
			get
			{
				return paint_lock;
			}
		}

		public virtual void debug(string msg, long delay)
		{
		}

		#region create image methods
		public static int[] createColor(int r, int g, int b)
		{
			int[] a;
			a = new int[]{r, g, b};
			return a;
		}

		public static int[] createPoint(int x, int y)
		{
			int[] a;
			a = new int[]{x, y};
			return a;
		}

		public static void flushImage(string path)
		{
			// Removing an entry does nothing unless caching is on and the table exists.
			if (CACHE_IMAGES && image_cache != null)
			{
				image_cache.Remove(path);
			}
		}

		public static Image CreateImage(string path)
		{
			return CreateImage(path, true);
		}

		public static Image CreateImage(string path, bool use_device_resource_path)
		{
			Image image = null;
			try
			{
				// The movie's DeviceSpecificResourcePath, empty in this base class, is put in
				// front of path. Any exception is written to the console and null is returned.
				if (use_device_resource_path)
				{
					image = MEAT.Platform.CreateImage(movie.DeviceSpecificResourcePath + path);
				}
				else
				{
					image = MEAT.Platform.CreateImage(path);
				}
			}
			catch (Exception e)
			{
				Console.Write(e.StackTrace);
			}
			return image;
		}

		/// <summary>
		/// Entries are read in turn: a short name length, the name bytes, then two ints. On a
		/// match, the first int is the number of bytes to skip and the second is the data size. The
		/// stream is closed only when the name is found.
		/// </summary>
		public static byte[] unpack(System.IO.Stream @in, string name)
		{
			DataInputStream dis = new DataInputStream(@in);

			for (; ; )
			{

				int len = dis.ReadShort();

				byte[] buf = new byte[len];

				Movie.loadDataBlock(@in, buf, len);

				string read_data = StringHelperClass.NewString(buf);

				if (name.Equals(read_data))
				{
					int skip_amount = dis.ReadInt();
					int file_size = dis.ReadInt();

					dis.Skip(skip_amount);

					buf = new byte[file_size];

					// A short read means the stream ended inside the entry, reported as
					// EndOfStreamException carrying the entry name.
					if (Movie.loadDataBlock(@in, buf, buf.Length) < buf.Length)
					{
						throw new System.IO.EndOfStreamException(name);
					}

					@in.Close();
					return buf;
				}
				else
				{
					// On a name mismatch, the entry's two ints (8 bytes) are skipped and the loop
					// moves to the next name.
					dis.Skip(8);
					continue;
				}

			}
		}

		public static int loadDataBlock(System.IO.Stream mInputStream, byte[] mData, int blocksize)
		{
			int read = 0;
			try
			{
				// Reads repeat until blocksize bytes arrive or the stream ends. Exceptions are
				// swallowed, and the count read so far is returned, so callers compare it with the
				// size they asked for.
				while (read < blocksize)
				{
					int read2 = mInputStream.Read(mData, read, blocksize - read);
					// Stream.Read returns 0 at end of stream, which ends the loop. The return
					// value is the byte count actually read.
					if (read2 > 0)
					{
						read += read2;
					}
					else
					{
						break;
					}
				}
				return read;
			}
			catch (Exception)
			{
			}
			return read;
		}

		public static Image CreateImage(int width, int height)
		{
			return CreateImage(width, height, 0);
		}

		public static Image CreateImage(int width, int height, int div)
		{
			Image i;
			if (div == 0)
			{
				i = MEAT.Platform.CreateImage(width, height);
			}
			else
			{
				// Each side is rounded up to a multiple of div: 100×50 with div 32 gives 96→128
				// and 32→64, so the image is 128×64. A div of 0 keeps the exact size.
				int new_width = (width/div)*div;
				if (new_width < width)
				{
					new_width += div;
				}
				int new_height = (height/div)*div;
				if (new_height < height)
				{
					new_height += div;
				}
				i = MEAT.Platform.CreateImage(new_width, new_height);
			}
			return i;
		}
		#endregion

		#region on state change:

		public virtual void showNotify()
		{
			// Only a flag is set here; the resume itself runs at the next update().
			show_notify = true;
			hidden = false;
		}

		private void showNotifyImpl()
		{
			if (paused)
			{
				paused = false;
				this.resume();

			}
		}

		public virtual void hideNotify()
		{
			// hidden is set at once, but the pause is queued for the next update() and only when
			// the movie is not already paused.
			hidden = true;
			if (!paused)
			{
				hide_notify = true;
			}
		}

		private void hideNotifyImpl()
		{
			if (!paused)
			{
				pause();
			}
			paused = true;
		}

		#endregion

		/// <summary>
		/// If there was a loss of Device Specific resources, such as on loss of OpenGL resources, with Winstore C#, re-create them here.
		/// </summary>
		public virtual void RefreshGraphicsContext()
		{
		}

		public int getGameAction(int k)
		{
            return MEAT.Platform.GetGameAction(this, k);
		}

		public virtual void keyDown(int k)
		{

		}

		public virtual void keyUp(int k)
		{

		}

		public virtual bool keyHeld(int k)
		{
			return MEAT.Platform.KeyHeld(k);
		}


		public static int[] darken(int[] color, int[] amount)
		{
			int[] temp_color = new int[3];
			Array.Copy(color, 0, temp_color, 0, 3);
			// Each channel has amount subtracted and is floored at 0; the loop then caps values
			// above 255. Darkening {200,10,128} by {50,50,50} gives {150,0,78}.
			temp_color[0] = (temp_color[0] - amount[0]) >= 0 ? (temp_color[0] - amount[0]) : 0;
			temp_color[1] = (temp_color[1] - amount[1]) >= 0 ? (temp_color[1] - amount[1]) : 0;
			temp_color[2] = (temp_color[2] - amount[2]) >= 0 ? (temp_color[2] - amount[2]) : 0;
			for (int i = 0; i < 3; i++)
			{
				if (temp_color[i] > 255)
				{
					temp_color[i] = 255;
				}
			}
			return temp_color;
		}

		public static int[] lighten(int[] color, int[] amount)
		{
			int[] temp_color = new int[3];
			Array.Copy(color, 0, temp_color, 0, 3);
			// Each channel has amount added and is capped at 255; the loop then floors negatives
			// at 0. Lightening {200,10,128} by {100,0,0} gives {255,10,128}.
			temp_color[0] = (temp_color[0] + amount[0]) <= 255 ? (temp_color[0] + amount[0]) : 255;
			temp_color[1] = (temp_color[1] + amount[1]) <= 255 ? (temp_color[1] + amount[1]) : 255;
			temp_color[2] = (temp_color[2] + amount[2]) <= 255 ? (temp_color[2] + amount[2]) : 255;
			for (int i = 0; i < 3; i++)
			{
				if (temp_color[i] < 0)
				{
					temp_color[i] = 0;
				}
			}
			return temp_color;
		}

		//rect is x, y, width, height
		public static int[] rectUnion(int[] rect_1, int[] rect_2)
		{
			// Bounding box of both rectangles: {0,0,10,10} and {5,5,10,10} give {0,0,15,15}.
			int x = Math.Min(rect_1[0], rect_2[0]);
			int x2 = Math.Max(rect_1[0] + rect_1[2], rect_2[0] + rect_2[2]);
			int y = Math.Min(rect_1[1], rect_2[1]);
			int y2 = Math.Max(rect_1[1] + rect_1[3], rect_2[1] + rect_2[3]);
			int[] rect = new int[]{x, y, x2 - x, y2 - y};
			return rect;
		}

		//rect is x, y, width, height
		public static float[] RectUnion(float[] rect_1, float[] rect_2)
		{
			float x = Math.Min(rect_1[0], rect_2[0]);
			float x2 = Math.Max(rect_1[0] + rect_1[2], rect_2[0] + rect_2[2]);
			float y = Math.Min(rect_1[1], rect_2[1]);
			float y2 = Math.Max(rect_1[1] + rect_1[3], rect_2[1] + rect_2[3]);
			float[] rect = new float[]{x, y, x2 - x, y2 - y};
			return rect;
		}

		//rect is x,y,width,heigh
		public static bool pointInsideRect(int x, int y, int[] rect)
		{
			// Both edges are inclusive, so with rect {0,0,10,10} the point (10,10) counts as
			// inside.
			if ((x >= (rect[0])) && (x <= (rect[0] + rect[2])))
			{
				if ((y >= (rect[1])) && (y <= (rect[1] + rect[3])))
				{
					return true;
				}
			}
			return false;
		}

		public static bool pointInsideRect(float x, float y, float[] rect)
		{
			if ((x >= (rect[0])) && (x <= (rect[0] + rect[2])))
			{
				if ((y >= (rect[1])) && (y <= (rect[1] + rect[3])))
				{
					return true;
				}
			}
			return false;
		}

		public static bool pointInsideRect(float x, float y, MEATRectangle rect)
		{
			if ((x >= (rect[0])) && (x <= (rect[0] + rect[2])))
			{
				if ((y >= (rect[1])) && (y <= (rect[1] + rect[3])))
				{
					return true;
				}
			}
			return false;
		}

		public static int Round(float f)
		{
			return (int) Math.Round(f);
		}

		//rect is x,y,width,heigh
		public static bool rectInsideRect(int[] rect1, int[] rect2)
		{
			// All comparisons are strict, so a rectangle that touches any edge of rect2 is not
			// inside it.
			if ((rect1[0] > rect2[0]) && (rect1[1] > rect2[1]))
			{
				if (((rect1[0] + rect1[2]) < (rect2[0] + rect2[2])) && ((rect1[1] + rect1[3]) < (rect2[1] + rect2[3])))
				{
					return true;
				}
			}
			return false;
		}

		//rect is x,y,width,height
		public static bool rectIntersects(int[] rect_1, int[] rect_2)
		{
			// Rectangles that only share an edge do not intersect: {0,0,10,10} and {10,0,5,5} give
			// false.
			if ((rect_2[0] + rect_2[2] <= rect_1[0]) || (rect_2[1] + rect_2[3] <= rect_1[1]) || (rect_2[0] >= rect_1[0] + rect_1[2]) || (rect_2[1] >= rect_1[1] + rect_1[3]))
			{
				return false;
			}
			return true;
		}

		//rect is x,y,width,height
		public static bool rectIntersects(float[] rect_1, float[] rect_2)
		{
			if ((rect_2[0] + rect_2[2] <= rect_1[0]) || (rect_2[1] + rect_2[3] <= rect_1[1]) || (rect_2[0] >= rect_1[0] + rect_1[2]) || (rect_2[1] >= rect_1[1] + rect_1[3]))
			{
				return false;
			}
			return true;
		}

		public static int[] createRect(int x, int y, int width, int height)
		{
			int[] r;
			r = new int[]{x, y, width, height};
			return r;
		}

		public static float[] CreateRectFloat(float x, float y, float width, float height)
		{
			float[] r;
			r = new float[]{x, y, width, height};
			return r;
		}

		//rect is x, y, width, height
		public static string rectToString(int[] rect)
		{
		  return "x=" + rect[Movie.X] + ", y=" + rect[Movie.Y] + ", width=" + rect[Movie.WIDTH] + ", height=" + rect[Movie.HEIGHT];
		}

		//point is x,y
		public static string pointToString(int[] point)
		{
		  return "x=" + point[0] + ", y=" + point[1];
		}

		/// <summary>
		/// Hands the incoming PointerEvent p to the Movie's current Scene first, and if the scene
		/// does not process it, to the movie's pointerEvent method.
		/// </summary>
		/// <param name="p"></param>
		public void HandlePointerEvent(PointerEvent p)
		{
			if (!this.scene.pointerEvent(p, p.EventType, p.X, p.Y))
			{
				this.pointerEvent(p);
			}
		}

		/// <param name="p"> the PointerEvent to handle </param>
		/// <returns> <code>true</code> if event was handled, <code>false</code> otherwise </returns>
		public virtual bool pointerEvent(PointerEvent p)
		{
			return false;
		}

		public static void readSafely(System.IO.Stream @in, byte[] bytes, int offset, int length)
		{
			int end = offset + length;
			// Reads until length bytes are in place or Stream.Read returns 0 at end of stream.
			for (int i = offset, read = 1; i != end && read > 0; read = @in.Read(bytes, i, end - i), i += read)
			{
			}
		}

		public static long pow(int a, int b)
		{
			// There is no overflow check; pow(10, 3) multiplies 1 by 10 three times to give 1000.
			if (b < 0)
			{
				throw new System.ArgumentException("negative powers not supported");
			}
			long result = 1;
			for (; b > 0; --b)
			{
				result *= a;
			}
			return result;
		}

		public static string intToString(int n, int padding)
		{
			string s = System.Convert.ToString(n);
			// A negative number gets one extra place for its sign: intToString(-5, 3) pads "5" to
			// "005" and returns "-005".
			if (n < 0)
			{
				++padding;
			}

			// A non-negative value too wide for padding becomes all nines: intToString(12345, 3)
			// gives "999", and intToString(7, 3) gives "007".
			if (s.Length > padding)
			{
				s = System.Convert.ToString(pow(10, padding) - 1);
			}

			if (n >= 0)
			{
				for (; s.Length < padding; s = '0' + s)
				{
				}
			}
			else
			{
				s = System.Convert.ToString(System.Math.Abs(n));
				for (; s.Length < padding - 1; s = '0' + s)
				{
				}
				s = '-' + s;
			}
			return s;
		}

		public static Vector tokenize(string @string, char token)
		{
			Vector result = new Vector();
			if (@string == null || @string.Length == 0)
			{
				return result;
			}

			int length = @string.Length;
			int index;
			int offset = 0;
			do
			{
				index = @string.IndexOf(token, offset);
				if (index == -1)
				{
					index = length;
				}
				// Splitting "a,b" on ',' adds "a" (index 1) and then "b" (index 3, the length),
				// which ends the loop. A separator at position 0 adds no leading piece.
				if (index > 0)
				{
					result.Add(@string.Substring(offset, index - offset));
				}
				offset = index + 1;
			} while (index < length);

			return result;
		}

		public static int[] rgbToColor(int rgb)
		{
			// 0x336699 unpacks to {51, 102, 153}.
			return new int[]{(rgb & 0xff0000) >> 16, (rgb & 0x00ff00) >> 8, rgb & 0x0000ff};
		}

		public static int colorToRGB(int[] color)
		{
			// KEY_DELETE is 16, so red lands in bits 16–23: {255,0,128} packs to 0xFF0080, the
			// reverse of rgbToColor.
			return (color[0] << KEY_DELETE) + (color[1] << 8) + color[2];
		}

		public static Image createImmutableImage(Image image, int[] transparency)
		{
			// The color triple is packed with colorToRGB and passed to the int overload.
			int rgb_transparency = colorToRGB(transparency);
			return createImmutableImage(image, rgb_transparency);
		}

		public static Image createImmutableImage(Image image, int transparency)
		{
			return null;
		}

		public virtual string DeviceSpecificResourcePath
		{
			get
			{
				return string.Empty;
			}
		}

		/**
		 * Gets the display width as in MEAT.Platform.DisplayWidth.
		 */
		public int Width
		{
			get
			{
				return MEAT.Platform.DisplayWidth;
			}
		}

		/**
		 * Gets the display height as in MEAT.Platform.DisplayHeight
		 */
		public int Height
		{
			get
			{
				return MEAT.Platform.DisplayHeight;
			}
		}

		public bool Shown
		{
			get
			{
				// Always true, so update() gates its work only on paused.
				return true;
			}
		}

		public virtual void DroppedFrame()
		{
		}
	}
}
