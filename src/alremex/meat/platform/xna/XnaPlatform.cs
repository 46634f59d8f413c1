using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace com.alremex.meat.platform.xna
{
	/// <summary>
	/// The MEAT platform on MonoGame: display, images, input, storage, sound and the platform
	/// services. Building one registers it as MEAT.Platform.
	/// </summary>
	public class XnaPlatform : MEATPlatform
	{
		// Key codes for the keys that have no character: the directions and fire.
		public const int KEY_UP = -1;
		public const int KEY_DOWN = -2;
		public const int KEY_LEFT = -3;
		public const int KEY_RIGHT = -4;
		public const int KEY_FIRE = -5;

		/// <summary>
		/// Folder of the named storage streams; FLAPPINGBIRD_STORAGE points it elsewhere.
		/// </summary>
		public static string StorageFolder = Environment.GetEnvironmentVariable("FLAPPINGBIRD_STORAGE")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FlappingBird");

		private MEATGame game;
		private XnaGraphics graphics;
		private XnaMediaInterface media = new XnaMediaInterface();
		private MEATAdPlatform ads = new MEATAdPlatform();
		private MEATGamingPlatform gaming = new MEATGamingPlatform(null);
		private Dictionary<Keys, int> keys_down = new Dictionary<Keys, int>();
		private Dictionary<int, PointerEvent> pointers = new Dictionary<int, PointerEvent>();
		private bool mouse_down;
		private const int MOUSE_ID = -1;

		public XnaPlatform()
		{
			MEAT.Platform = this;
		}

		/// <summary>
		/// Set by MEATGame.Initialize; sizes the back buffer to the display.
		/// </summary>
		public MEATGame Game
		{
			get { return game; }
			set
			{
				game = value;
				GraphicsDeviceManager manager = game.GraphicsDeviceManager;
				if (manager.PreferredBackBufferWidth != constants.Constants.MEAT_Display_Width || manager.PreferredBackBufferHeight != constants.Constants.MEAT_Display_Height)
				{
					manager.PreferredBackBufferWidth = constants.Constants.MEAT_Display_Width;
					manager.PreferredBackBufferHeight = constants.Constants.MEAT_Display_Height;
					manager.IsFullScreen = false;
					manager.ApplyChanges();
				}
			}
		}

		internal GraphicsDevice Device
		{
			get { return game.GraphicsDevice; }
		}

		#region input
		public void UpdateKeyboardState(Movie movie)
		{
			HandleKeys(movie, Keyboard.GetState());
		}

		/// <summary>
		/// Sends keyDown for each key newly down and keyUp for each one let go, with the code the
		/// key had when it went down (shift may be let go first).
		/// </summary>
		internal void HandleKeys(Movie movie, KeyboardState state)
		{
			bool shift = state.IsKeyDown(Keys.LeftShift) || state.IsKeyDown(Keys.RightShift);
			Dictionary<Keys, int> now = new Dictionary<Keys, int>();
			foreach (Keys key in state.GetPressedKeys())
			{
				int code;
				if (!keys_down.TryGetValue(key, out code))
				{
					code = KeyCode(key, shift);
					if (code == 0)
					{
						continue;
					}
					movie.keyDown(code);
				}
				now[key] = code;
			}
			foreach (KeyValuePair<Keys, int> key in keys_down)
			{
				if (!now.ContainsKey(key.Key))
				{
					movie.keyUp(key.Value);
				}
			}
			keys_down = now;
		}

		/// <summary>
		/// The phone's keys on a keyboard: digits, '*' and '#' (shift 8 and shift 3, or the keypad's
		/// '*'), the arrows, Enter or Space for fire, F1 and F2 for the soft keys, Backspace for
		/// delete, Escape for back and F10 for menu.
		/// </summary>
		private static int KeyCode(Keys key, bool shift)
		{
			if (key >= Keys.D0 && key <= Keys.D9)
			{
				if (shift && key == Keys.D8) return Movie.KEY_STAR;
				if (shift && key == Keys.D3) return Movie.KEY_POUND;
				return Movie.KEY_NUM0 + (key - Keys.D0);
			}
			if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
			{
				return Movie.KEY_NUM0 + (key - Keys.NumPad0);
			}
			switch (key)
			{
				case Keys.Multiply: return Movie.KEY_STAR;
				case Keys.Up: return KEY_UP;
				case Keys.Down: return KEY_DOWN;
				case Keys.Left: return KEY_LEFT;
				case Keys.Right: return KEY_RIGHT;
				case Keys.Enter:
				case Keys.Space: return KEY_FIRE;
				case Keys.F1: return Movie.COMMAND_LEFT;
				case Keys.F2: return Movie.COMMAND_RIGHT;
				case Keys.Back: return Movie.KEY_DELETE;
				case Keys.Escape: return Movie.KEY_BACK;
				case Keys.F10: return Movie.KEY_MENU;
			}
			return 0;
		}

		/// <summary>
		/// The directions and fire, from the arrow keys or the keypad's 2, 4, 6, 8 and 5; any other
		/// key is its own action.
		/// </summary>
		public int GetGameAction(Movie movie, int k)
		{
			switch (k)
			{
				case KEY_UP:
				case Movie.KEY_NUM2: return Movie.UP;
				case KEY_DOWN:
				case Movie.KEY_NUM8: return Movie.DOWN;
				case KEY_LEFT:
				case Movie.KEY_NUM4: return Movie.LEFT;
				case KEY_RIGHT:
				case Movie.KEY_NUM6: return Movie.RIGHT;
				case KEY_FIRE:
				case Movie.KEY_NUM5: return Movie.FIRE;
			}
			return k;
		}

		/// <summary>
		/// True while a held key has that code or that game action.
		/// </summary>
		public bool KeyHeld(int keycode)
		{
			foreach (int code in keys_down.Values)
			{
				if (code == keycode || GetGameAction(null, code) == keycode)
				{
					return true;
				}
			}
			return false;
		}

		public void UpdatePointerState(Movie movie)
		{
			TouchCollection touches = TouchPanel.GetState();
			HandleTouches(movie, touches.Count > 0 ? touches : MouseTouch(Mouse.GetState()));
		}

		/// <summary>
		/// The mouse as one finger: the left button presses, moves while down and releases.
		/// </summary>
		private TouchCollection MouseTouch(MouseState mouse)
		{
			bool down = mouse.LeftButton == ButtonState.Pressed;
			TouchLocationState state = down ? (mouse_down ? TouchLocationState.Moved : TouchLocationState.Pressed)
				: (mouse_down ? TouchLocationState.Released : TouchLocationState.Invalid);
			mouse_down = down;
			if (state == TouchLocationState.Invalid)
			{
				return new TouchCollection();
			}
			return new TouchCollection(new[] { new TouchLocation(MOUSE_ID, state, new Vector2(mouse.X, mouse.Y)) });
		}

		/// <summary>
		/// Turns each touch (or mouse press) into a PointerEvent for the movie: pressed, moved
		/// while down, released.
		/// </summary>
		internal void HandleTouches(Movie movie, TouchCollection touches)
		{
			foreach (TouchLocation touch in touches)
			{
				int x = (int)Math.Round(touch.Position.X);
				int y = (int)Math.Round(touch.Position.Y);
				PointerEvent pe;
				pointers.TryGetValue(touch.Id, out pe);
				DateTime now = DateTime.Now;
				switch (touch.State)
				{
					case TouchLocationState.Pressed:
						pe = new PointerEvent();
						pe.Id = touch.Id;
						pe.EventType = PointerEvent.POINTER_PRESSED;
						pe.PointerDownX = pe.LastDragX = x;
						pe.PointerDownY = pe.LastDragY = y;
						pe.time_pointer_pressed = pe.time_last_event = pe.time = now;
						pointers[touch.Id] = pe;
						break;
					case TouchLocationState.Moved:
						if (pe == null || (pe.X == x && pe.Y == y))
						{
							continue;
						}
						pe.EventType = PointerEvent.POINTER_MOVED;
						pe.LastDragX = pe.X;
						pe.LastDragY = pe.Y;
						break;
					case TouchLocationState.Released:
						if (pe == null)
						{
							continue;
						}
						pe.EventType = PointerEvent.POINTER_RELEASED;
						pe.LastDragX = pe.X;
						pe.LastDragY = pe.Y;
						pointers.Remove(touch.Id);
						break;
					default:
						continue;
				}
				if (touch.State != TouchLocationState.Pressed)
				{
					pe.time_last_event = pe.time;
					pe.time = now;
				}
				pe.X = x;
				pe.Y = y;
				movie.HandlePointerEvent(pe);
			}
		}
		#endregion

		#region images and display
		public Image CreateImage(string path)
		{
			using (Stream stream = ResourceAsStream(path))
			{
				return LoadImage(stream);
			}
		}

		public Image CreateImage(int width, int height)
		{
			return new XnaImage(width, height);
		}

		public Image CreateImage(byte[] bytes, int offset, int length)
		{
			using (MemoryStream stream = new MemoryStream(bytes, offset, length))
			{
				return LoadImage(stream);
			}
		}

		/// <summary>
		/// An image file's pixels, premultiplied by their alpha as XnaGraphics' AlphaBlend expects.
		/// </summary>
		private XnaImage LoadImage(Stream stream)
		{
			Texture2D texture = Texture2D.FromStream(Device, stream);
			Color[] pixels = new Color[texture.Width * texture.Height];
			texture.GetData(pixels);
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = Color.FromNonPremultiplied(pixels[i].R, pixels[i].G, pixels[i].B, pixels[i].A);
			}
			texture.SetData(pixels);
			return new XnaImage(texture);
		}

		/// <summary>
		/// The screen's graphics.
		/// </summary>
		public Graphics Graphics
		{
			get
			{
				if (graphics == null)
				{
					graphics = new XnaGraphics(Device);
				}
				return graphics;
			}
		}

		public int DisplayWidth
		{
			get { return game != null ? Device.PresentationParameters.BackBufferWidth : constants.Constants.MEAT_Display_Width; }
		}

		public int DisplayHeight
		{
			get { return game != null ? Device.PresentationParameters.BackBufferHeight : constants.Constants.MEAT_Display_Height; }
		}

		public void SetFrameRate(int fps)
		{
			game.IsFixedTimeStep = true;
			game.TargetElapsedTime = TimeSpan.FromSeconds(1.0 / fps);
		}
		#endregion

		#region storage and resources
		/// <summary>
		/// Throws FileNotFoundException for a name never written.
		/// </summary>
		public Stream ReadFromStorage(string name)
		{
			return File.OpenRead(Path.Combine(StorageFolder, name));
		}

		public Stream WriteToStorage(string name)
		{
			Directory.CreateDirectory(StorageFolder);
			return File.Create(Path.Combine(StorageFolder, name));
		}

		public void EraseStorage(string name)
		{
			File.Delete(Path.Combine(StorageFolder, name));
		}

		/// <summary>
		/// A file of the content folder; a leading '/' names the folder's root.
		/// </summary>
		public Stream ResourceAsStream(string name)
		{
			return TitleContainer.OpenStream(ContentPath(name.TrimStart('/')));
		}

		/// <summary>
		/// The path of a file of the content folder.
		/// </summary>
		internal string ContentPath(string file)
		{
			return Path.Combine(game != null ? game.Content.RootDirectory : "Content", file);
		}
		#endregion

		public media.MediaInterface MediaInterface
		{
			get { return media; }
		}

		/// <summary>
		/// The program sets no application properties.
		/// </summary>
		public string AppProperty(string name)
		{
			return null;
		}

		/// <summary>
		/// Opens the address with the desktop's handler; 0 when it started, -1 when it could not.
		/// </summary>
		public int OpenUrlInBrowser(string name)
		{
			try
			{
				Process.Start(new ProcessStartInfo(name) { UseShellExecute = true });
				return 0;
			}
			catch (Exception e)
			{
				Debug("No browser for " + name + ": " + e.Message);
				return -1;
			}
		}

		/// <summary>
		/// There is no app store on a desktop, so rating always fails.
		/// </summary>
		public int RateApp(string id)
		{
			Debug("No app store to rate " + id);
			return -1;
		}

		public string Version
		{
			get { return VersionNumber.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture); }
		}

		public float VersionNumber
		{
			get
			{
				Version v = Assembly.GetExecutingAssembly().GetName().Version;
				return v.Major + v.Minor / 10f;
			}
		}

		/// <summary>
		/// Ends the game.
		/// </summary>
		public virtual void QuitApp()
		{
			game.Exit();
		}

		public void Debug(string s)
		{
			Console.WriteLine(s);
		}

		public MEATAdPlatform Ads
		{
			get { return ads; }
			set { ads = value; }
		}

		public MEATGamingPlatform Gaming
		{
			get { return gaming; }
		}

		public void InitGamingPlatform(string id)
		{
			gaming = new MEATGamingPlatform(id);
		}
	}
}
