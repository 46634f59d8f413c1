/*
 * Checks the XNA platform layer directly. Three tests build a GameWindowed around MovieStub, step
 * it with RunOneFrame, and then read the back buffer or the media player. The others pass
 * hand-made KeyboardState and TouchCollection values through HandleKeys and HandleTouches into a
 * RecordingMovie, or write, read and erase storage streams. Tests run one at a time because they
 * share static state: MEAT.Platform, XnaPlatform.StorageFolder, XnaMediaInterface.current_song and
 * the XNA MediaPlayer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.alremex.meat;
using com.alremex.meat.platform.xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FlappingBird.Tests
{
	/// <summary>A movie that records what the platform hands it.</summary>
	class RecordingMovie : Movie
	{
		/// <summary>
		/// Key codes in the order keyDown and keyUp received them, so tests can check both the
		/// order and the contents.
		/// </summary>
		public List<int> down = new List<int>();
		public List<int> up = new List<int>();
		public List<PointerEvent> pointer = new List<PointerEvent>();
		public override void setup() { }
		public override void loop() { }
		public override void cleanup() { }
		public override void pause() { }
		public override void resume() { }
		public override void keyDown(int k) { down.Add(k); }
		public override void keyUp(int k) { up.Add(k); }
		public override bool pointerEvent(PointerEvent p)
		{
			// Each event is copied field by field, so a recorded entry keeps the values it had
			// when handed over even if the caller later changes the object it passed.
			PointerEvent copy = new PointerEvent();
			copy.EventType = p.EventType;
			copy.X = p.X;
			copy.Y = p.Y;
			copy.PointerDownX = p.PointerDownX;
			copy.PointerDownY = p.PointerDownY;
			pointer.Add(copy);
			return true;
		}
	}

	/// <summary>A MEATGame whose window stays open until the tests end (see GameRun.Kept).</summary>
	class GameWindowed : MEATGame, IDisposable
	{
		public GameWindowed(System.Reflection.Assembly assembly, string movie_name, XnaPlatform platform, DisplayOrientation orientation)
			: base(assembly, movie_name, platform, orientation) { GameRun.Kept.Add(this); }
		/// <summary>
		/// Empty, so leaving a using block disposes nothing; the game and its window live on
		/// through the GameRun.Kept entry added in the constructor.
		/// </summary>
		void IDisposable.Dispose() { }
	}

	public class PlatformTests
	{
		/// <summary>
		/// Sizes the array from the presentation parameters, has the movie redraw, then copies the
		/// back buffer straight after. In portrait, 640 by 960 gives 614,400 colours indexed as y *
		/// 640 + x.
		/// </summary>
		static Color[] Screen(MEATGame game)
		{
			var pp = game.GraphicsDevice.PresentationParameters;
			Color[] pixels = new Color[pp.BackBufferWidth * pp.BackBufferHeight];
			// Read before the frame is presented: after a present the back buffer is undefined.
			game.Movie.redraw();
			game.GraphicsDevice.GetBackBufferData(pixels);
			return pixels;
		}

		[Fact]
		public void MeatGameRunsMovieStubInAPortraitWindowAndDrawsItsSprite()
		{
			XnaPlatform platform = new XnaPlatform();
			using (GameWindowed game = new GameWindowed(typeof(MovieStub).Assembly, "com.alremex.meat.platform.xna.MovieStub", platform, DisplayOrientation.Portrait))
			{
				// Five frames are run so that Frame has reached at least 4 by the time of the
				// checks.
				for (int i = 0; i < 5; i++) { game.RunOneFrame(); }
				Assert.Same(platform, MEAT.Platform);
				Assert.IsType<MovieStub>(game.Movie);
				Assert.Equal(640, platform.DisplayWidth);
				Assert.Equal(960, platform.DisplayHeight);
				Assert.True(game.Movie.Frame >= 4);
				// The 64-pixel ninja is centred on (0, 0): its lower-right quarter shows.
				Color[] pixels = Screen(game);
				// Pixel (10, 10) lies inside the visible quarter, which spans 0 to 31 on each
				// axis; (40, 40) lies past the sprite's 32-pixel half width.
				Assert.Equal(new Color(200, 40, 40), pixels[10 * 640 + 10]);
				Assert.NotEqual(new Color(200, 40, 40), pixels[40 * 640 + 40]);
			}
		}

		[Fact]
		public void AnOffscreenImageDrawnIntoIsDrawnToTheScreen()
		{
			XnaPlatform platform = new XnaPlatform();
			using (GameWindowed game = new GameWindowed(typeof(MovieStub).Assembly, "com.alremex.meat.platform.xna.MovieStub", platform, DisplayOrientation.Portrait))
			{
				game.RunOneFrame();
				// A PNG pixel of white at half alpha, and a red square.
				Func<int, Color, Image> png_image = (size, colour) =>
				{
					MemoryStream png = new MemoryStream();
					using (Microsoft.Xna.Framework.Graphics.Texture2D texture = new Microsoft.Xna.Framework.Graphics.Texture2D(game.GraphicsDevice, size, size))
					{
						// ConvertAll over a zeroed int array is only a way to get size * size
						// copies of the colour.
						texture.SetData(Array.ConvertAll(new int[size * size], i => colour));
						texture.SaveAsPng(png, size, size);
					}
					// The encoded PNG bytes go through platform.CreateImage, from offset 0 over
					// the stream's full length.
					return platform.CreateImage(png.ToArray(), 0, (int)png.Length);
				};
				Image half_white = png_image(1, new Color(255, 255, 255, 128));
				Image square = png_image(4, new Color(255, 0, 0));
				Image image = Movie.CreateImage(40, 20);
				Graphics g = image.Graphics;
				g.SetColor(MEATColor.Transparent);
				g.Clear();
				g.BeginRendering();
				g.SetColor(new MEATColor(0, 0, 255));
				g.FillRect(0, 0, 20, 20);
				g.DrawImage(half_white, 0, 0, Graphics.TopLeft);
				// A rectangle draw after a centred one starts at its own corner.
				g.DrawImage(square, 24, 10, 0);
				g.DrawImage(square, 0, 0, 4, 4, 32, 12, 4, 4);
				// A second clip in the same pass replaces the first.
				g.SetClip(0, 0, 10, 10);
				// With only x 20 to 39 open after the second clip, the green strip at y 0 to 3
				// covers x 20 to 39 and leaves the blue square and the half-white pixel untouched.
				g.SetClip(20, 0, 20, 20);
				g.SetColor(new MEATColor(0, 255, 0));
				g.FillRect(0, 0, 40, 4);
				g.EndRendering();
				Sprite s = new Sprite(new Actor(image));
				// The checks below read the 40x20 image as covering screen x 300 to 339 and y 470
				// to 489 around this centre. So screen (305, 480) is image (5, 10), (300, 470) is
				// image (0, 0), (325, 472) is image (25, 2) in the green strip, and (335, 485) is
				// image (35, 15), the last corner of the 4x4 square drawn at (32, 12).
				s.loc[0] = 320;
				s.loc[1] = 480;
				game.Movie.addSprite(s);
				game.RunOneFrame();
				Color[] pixels = Screen(game);
				Assert.Equal(new Color(0, 0, 255), pixels[480 * 640 + 305]);
				// Half of the white over the blue, not all of it.
				Color blend = pixels[470 * 640 + 300];
				Assert.InRange(blend.R, 126, 130);
				Assert.Equal(255, blend.B);
				Assert.NotEqual(new Color(0, 0, 255), pixels[480 * 640 + 335]);
				Assert.Equal(new Color(255, 0, 0), pixels[485 * 640 + 335]);
				Assert.Equal(new Color(0, 255, 0), pixels[472 * 640 + 325]);
			}
		}

		[Fact]
		public void StorageKeepsNamedStreamsAndAMissingNameFails()
		{
			XnaPlatform platform = new XnaPlatform();
			string folder = XnaPlatform.StorageFolder;
			// A fresh folder for each run makes the first read fail for certain; the old static
			// value is put back in finally so other tests see the usual folder.
			XnaPlatform.StorageFolder = Path.Combine(Path.GetTempPath(), "fb-storage-" + Guid.NewGuid());
			try
			{
				Assert.ThrowsAny<IOException>(() => platform.ReadFromStorage("save_game"));
				using (BinaryWriter w = new BinaryWriter(platform.WriteToStorage("save_game")))
				{
					w.Write(42);
					w.Write("mr.flappy");
				}
				using (BinaryReader r = new BinaryReader(platform.ReadFromStorage("save_game")))
				{
					Assert.Equal(42, r.ReadInt32());
					Assert.Equal("mr.flappy", r.ReadString());
				}
				platform.EraseStorage("save_game");
				Assert.ThrowsAny<IOException>(() => platform.ReadFromStorage("save_game"));
			}
			finally
			{
				XnaPlatform.StorageFolder = folder;
			}
		}

		[Fact]
		public void KeysAndTouchesReachTheMovieAsItsCodesAndEvents()
		{
			XnaPlatform platform = new XnaPlatform();
			RecordingMovie movie = new RecordingMovie();
			// HandleKeys compares each state with the previous one. Here Up and 5 go down; then 5
			// comes up while shift with 3 goes down as KEY_POUND; the empty state releases the
			// rest.
			platform.HandleKeys(movie, new KeyboardState(Keys.Up, Keys.D5));
			platform.HandleKeys(movie, new KeyboardState(Keys.Up, Keys.LeftShift, Keys.D3));
			// A held arrow is held by its code and by its game action.
			Assert.True(platform.KeyHeld(XnaPlatform.KEY_UP) && platform.KeyHeld(Movie.UP));
			platform.HandleKeys(movie, new KeyboardState());
			Assert.Equal(new[] { XnaPlatform.KEY_UP, Movie.KEY_NUM5, Movie.KEY_POUND }, movie.down.ToArray());
			Assert.Contains(Movie.KEY_NUM5, movie.up);
			Assert.Equal(Movie.UP, movie.getGameAction(movie.down[0]));
			Assert.Equal(Movie.FIRE, movie.getGameAction(Movie.KEY_NUM5));
			Assert.Equal(Movie.COMMAND_LEFT, movie.getGameAction(Movie.COMMAND_LEFT));
			Assert.False(platform.KeyHeld(Movie.UP));
			// Shift let go before 3: the key still ends as the '#' it began as.
			platform.HandleKeys(movie, new KeyboardState(Keys.LeftShift, Keys.D3));
			platform.HandleKeys(movie, new KeyboardState(Keys.D3));
			Assert.True(platform.KeyHeld(Movie.KEY_POUND));
			platform.HandleKeys(movie, new KeyboardState());
			Assert.Equal(Movie.KEY_POUND, movie.down[movie.down.Count - 1]);
			Assert.Equal(Movie.KEY_POUND, movie.up[movie.up.Count - 1]);

			platform.HandleTouches(movie, new TouchCollection(new[] { new TouchLocation(1, TouchLocationState.Pressed, new Vector2(100, 200)) }));
			// This Moved touch stays at the press position and yields no event, so four touch
			// states make three pointer events; the release still carries the press point in
			// PointerDownX.
			platform.HandleTouches(movie, new TouchCollection(new[] { new TouchLocation(1, TouchLocationState.Moved, new Vector2(100, 200)) }));
			platform.HandleTouches(movie, new TouchCollection(new[] { new TouchLocation(1, TouchLocationState.Moved, new Vector2(130, 210)) }));
			platform.HandleTouches(movie, new TouchCollection(new[] { new TouchLocation(1, TouchLocationState.Released, new Vector2(130, 210)) }));
			Assert.Equal(new[] { PointerEvent.PRESSED, PointerEvent.DRAGGED, PointerEvent.RELEASED }, movie.pointer.ConvertAll(p => p.EventType).ToArray());
			Assert.Equal(130, movie.pointer[2].X);
			Assert.Equal(100, movie.pointer[2].PointerDownX);
		}

		[Fact]
		public void ASoundLoadsAndPlaysAndAMissingOneIsANegativeCode()
		{
			XnaPlatform platform = new XnaPlatform();
			using (GameWindowed game = new GameWindowed(typeof(MovieStub).Assembly, "com.alremex.meat.platform.xna.MovieStub", platform, DisplayOrientation.Portrait))
			{
				game.RunOneFrame();
				var media = platform.MediaInterface;
				// For sounds and music alike, a load returns a non-negative handle on success and
				// a negative code for an unknown name.
				int flap = media.LoadSound("flap");
				int theme = media.LoadMusic("theme");
				Assert.True(flap >= 0);
				Assert.True(theme >= 0);
				Assert.True(media.LoadSound("no_such_sound") < 0);
				Assert.True(media.LoadMusic("no_such_music") < 0);
				media.Play(flap, 1);
				media.Play(theme, 0);
				Assert.Equal(Microsoft.Xna.Framework.Media.MediaState.Playing, Microsoft.Xna.Framework.Media.MediaPlayer.State);
				media.Silence();
				// Another song after a stopped one plays itself, not the paused one.
				Microsoft.Xna.Framework.Media.Song other = Microsoft.Xna.Framework.Media.Song.FromUri("other", new Uri(Path.Combine(AppContext.BaseDirectory, platform.ContentPath("theme.ogg"))));
				new XNAMediaType(other).Play(0);
				Assert.Same(other, XnaMediaInterface.current_song);
				Assert.Equal(Microsoft.Xna.Framework.Media.MediaState.Playing, Microsoft.Xna.Framework.Media.MediaPlayer.State);
				media.Silence();
			}
		}
	}
}
