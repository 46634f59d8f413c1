using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.alremex.flappingbird;
using com.alremex.meat;
using com.alremex.meat.platform.android;
using com.alremex.meat.platform.xna;
using GameTemplate;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace FlappingBird.Tests
{
	/// <summary>
	/// The platform with the keys a test holds in place of the keyboard, which the window does not
	/// read while the tests step it.
	/// </summary>
	class HeldKeysPlatform : AndroidPlatform, MEATPlatform
	{
		public KeyboardState held;

		public HeldKeysPlatform(MonoGameActivity activity) : base(activity) { }

		public new void UpdateKeyboardState(com.alremex.meat.Movie movie)
		{
			HandleKeys(movie, held);
		}
	}

	/// <summary>
	/// The game joined as MonoGameActivity.OnCreate joins it, stepped frame by frame instead of
	/// Run, with keys and touches fed where the platform feeds them.
	/// </summary>
	class GameRun : IDisposable
	{
		public MonoGameActivity activity = new MonoGameActivity();
		public HeldKeysPlatform platform;
		public AndroidAdMobPlatform ads;
		public MEATGame game;

		public static string NewStorage()
		{
			return Path.Combine(Path.GetTempPath(), "fb-game-" + Guid.NewGuid());
		}

		public GameRun(string storage)
		{
			Kept.Add(this);
			XnaPlatform.StorageFolder = storage;
			// The same pipes every run.
			com.alremex.meat.Movie.Seed = 1;
			// An interstitial stays up until the test closes it.
			Android.Gms.Ads.InterstitialAd.DisplaySeconds = 600;
			platform = new HeldKeysPlatform(activity);
			ads = new AndroidAdMobPlatform(activity);
			typeof(MonoGameActivity).GetField("ad_platform", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(activity, ads);
			platform.Ads = ads;
			game = new MEATGame(typeof(MonoGameActivity).Assembly, "com.alremex.flappingbird.FlappingBirdMovie", platform, DisplayOrientation.Portrait);
			ads.LayoutViews(null);
			Frames(2);
		}

		public FlappingBirdMovie Movie { get { return (FlappingBirdMovie)game.Movie; } }

		public void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				game.RunOneFrame();
			}
		}

		/// <summary>
		/// Presses and lets go of a key, then lets the movie run.
		/// </summary>
		public void Key(Keys key, int frames = 30)
		{
			platform.HandleKeys(Movie, new KeyboardState(key));
			platform.HandleKeys(Movie, new KeyboardState());
			Frames(frames);
		}

		/// <summary>
		/// Holds a key down while the movie runs, then lets go.
		/// </summary>
		public void Hold(Keys key, int frames)
		{
			platform.held = new KeyboardState(key);
			Frames(frames);
			platform.held = new KeyboardState();
			Frames(1);
		}

		public void Tap(int x, int y, int frames = 30)
		{
			platform.HandleTouches(Movie, new TouchCollection(new[] { new TouchLocation(7, TouchLocationState.Pressed, new Vector2(x, y)) }));
			Frames(1);
			platform.HandleTouches(Movie, new TouchCollection(new[] { new TouchLocation(7, TouchLocationState.Released, new Vector2(x, y)) }));
			Frames(frames);
		}

		/// <summary>
		/// Chooses the language at the given place in the list, as the first screen asks.
		/// </summary>
		public void ChooseLanguage(int index)
		{
			Frames(10);
			for (int i = 0; i < index; i++)
			{
				Key(Keys.Down, 2);
			}
			Key(Keys.Enter, 60);
		}

		/// <summary>
		/// Moves the main menu's selection to the option and chooses it.
		/// </summary>
		public void Choose(int option_id)
		{
			Select(option_id);
			Key(Keys.Enter, 60);
		}

		/// <summary>
		/// Moves the main menu's selection down to the option.
		/// </summary>
		public void Select(int option_id)
		{
			for (int i = 0; i < 12 && Menu.SelectedOptionID != option_id; i++)
			{
				Key(Keys.Down, 20);
			}
		}

		public FlappingBirdGame Round
		{
			get { return Movie.current_scene as FlappingBirdGame; }
		}

		public int RoundState
		{
			get { return Get<int>(Round, "state"); }
		}

		/// <summary>
		/// Plays like a careful player: a flap whenever the bird is about to sink to the bottom
		/// of the next gap, until the score is reached or the frames run out.
		/// </summary>
		public void Fly(int score, int max_frames)
		{
			for (int i = 0; i < max_frames && Round != null && Round.Score < score; i++)
			{
				Sprite bird = Round.sprite_bird;
				float bottom = FlappingBirdGame.LAYOUT_PLAYAREA_HEIGHT / 2f + FlappingBirdGame.SRC_GAP_HEIGHT / 2f;
				foreach (object o in Get<com.alremex.meat.java.Vector>(Round, "pipes").ToArray())
				{
					Scene pipe = (Scene)o;
					if (pipe.Right > bird.Left)
					{
						bottom = pipe.getProperty(FlappingBirdGame.PROPERTY_GAP) + FlappingBirdGame.SRC_GAP_HEIGHT;
						break;
					}
				}
				float velocity = Get<com.alremex.meat.motion.Motion>(Round, "motion_bird").Velocity;
				if (bird.Bottom + Math.Max(velocity, 0) * 2 > bottom - 12)
				{
					Key(Keys.Space, 0);
				}
				Frames(1);
			}
		}

		public com.galvetia.multipacks.generic.StaticMenu Menu
		{
			get { return Get<com.galvetia.multipacks.generic.StaticMenu>(Movie, "menu_options"); }
		}

		/// <summary>
		/// Every bitmap-font text in the sprite and the scenes within it.
		/// </summary>
		public static List<DrawableGraphicalText> Texts(Sprite sprite)
		{
			List<DrawableGraphicalText> texts = new List<DrawableGraphicalText>();
			if (sprite.actor != null && sprite.actor.Drawable is DrawableGraphicalText)
			{
				texts.Add((DrawableGraphicalText)sprite.actor.Drawable);
			}
			for (Sprite link = sprite is Scene ? ((Scene)sprite).Root : null; link != null; link = link.next)
			{
				texts.AddRange(Texts(link));
			}
			return texts;
		}

		public static T Get<T>(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
				if (f != null)
				{
					return (T)f.GetValue(o);
				}
			}
			throw new MissingFieldException(name);
		}

		/// <summary>
		/// Every game the tests make stays open and reachable until the tests end: disposing one
		/// shuts MonoGame's sound down for the whole process, and a collected one has its platform
		/// finalized, which quits SDL on the finalizer thread under the game that runs then.
		/// </summary>
		internal static readonly List<object> Kept = new List<object>();

		/// <summary>
		/// Leaves the game open: see Kept.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
