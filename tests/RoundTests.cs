/*
 * Drives the whole game through a GameRun harness, the way a player would. StartRound picks the
 * first language, chooses start game and runs 30 frames. After that, Tap, Key, Hold, Fly and
 * Frames feed input and time, and GameRun.Get reads named members such as pipes, scores or
 * paused_game. Every test gets its own folder from NewStorage; a second GameRun on the same folder
 * checks what the first one saved. RoundRuleTests looks at narrower rules (highscore ties, corrupt
 * tables, HUD and parallax placement, bird collisions), often by setting fields directly.
 */
using System;
using System.IO;
using System.Reflection;
using Android.Gms.Ads;
using com.alremex.flappingbird;
using com.alremex.meat;
using com.alremex.meat.java;
using com.alremex.meat.platform.xna;
using com.galvetia.genericarcade;
using com.galvetia.multipacks.generic;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FlappingBird.Tests
{
	public class RoundTests
	{
		internal static GameRun StartRound(string storage)
		{
			GameRun run = new GameRun(storage);
			run.ChooseLanguage(0);
			run.Choose(MenuMovie.OPTION_START_GAME);
			run.Frames(30);
			return run;
		}

		/// <summary>
		/// Lets the round run without a flap until it reaches the given state.
		/// </summary>
		internal static void RunUntil(GameRun run, int state)
		{
			// Gives up after 600 frames, or as soon as the round is gone, so a state that never
			// comes fails at the caller's assert instead of hanging. No flap is sent in the
			// meantime.
			for (int i = 0; i < 600 && run.Round != null && run.RoundState != state; i++)
			{
				run.Frames(1);
			}
		}

		internal static InterstitialAd Interstitial(GameRun run)
		{
			return GameRun.Get<InterstitialAd>(run.ads, "interstitial");
		}

		[Fact]
		public void ARoundStartsOnATapScoresPipesAndEndsOnTheGround()
		{
			using (GameRun run = StartRound(GameRun.NewStorage()))
			{
				Assert.Equal(FlappingBirdGame.STATE_WAITING, run.RoundState);
				// The banner shows below the round, which shrinks by its height.
				Assert.True(run.ads.BannerIsShown);
				Assert.Equal(960 - 100, MenuMovie.game_height);
				run.Tap(320, 480, 1);
				Assert.Equal(FlappingBirdGame.STATE_PLAYING, run.RoundState);
				run.Fly(2, 2000);
				Assert.Equal(2, run.Round.Score);
				Assert.Equal(2, run.Round.digits_score.Display);
				// Without further flaps the bird drops until the round holds, with the game-over
				// and pie sprites alive.
				RunUntil(run, ArcadeGame.STATE_HOLD);
				Assert.Equal(ArcadeGame.STATE_HOLD, run.RoundState);
				Assert.True(GameRun.Get<Sprite>(run.Round, "sprite_gameover").getFlag(Sprite.ALIVE));
				Assert.True(GameRun.Get<Sprite>(run.Round, "sprite_pie").getFlag(Sprite.ALIVE));
			}
		}

		[Fact]
		public void ReplayStartsAFreshRoundChangingSceneryEveryFifthAndExitReturnsToTheMenu()
		{
			using (GameRun run = StartRound(GameRun.NewStorage()))
			{
				// The same FlappingBirdGame object stays in use across replays, so
				// background_count and parallax_sprites are read from round each time.
				FlappingBirdGame round = run.Round;
				int background = GameRun.Get<int>(round, "background_count");
				for (int replay = 1; replay <= 5; replay++)
				{
					run.Key(Keys.Space, 1);
					RunUntil(run, FlappingBirdGame.STATE_REPLAY_DIALOG);
					Assert.Equal(FlappingBirdGame.STATE_REPLAY_DIALOG, run.RoundState);
					// Odd replays answer with F2 and even ones with Right, so both keys are shown
					// to choose replay.
					run.Key(replay % 2 == 0 ? Keys.Right : Keys.F2, 2);
					Assert.Equal(FlappingBirdGame.STATE_WAITING, run.RoundState);
					Assert.Equal(0, run.Round.Score);
					Assert.Equal(4, GameRun.Get<System.Collections.IList>(round, "parallax_sprites").Count);
				}
				// Five replays raise background_count by exactly one, the scenery change on the
				// fifth.
				Assert.Equal(background + 1, GameRun.Get<int>(round, "background_count"));
				run.Key(Keys.Space, 1);
				RunUntil(run, FlappingBirdGame.STATE_REPLAY_DIALOG);
				run.Key(Keys.Left, 60);
				Assert.Null(run.Round);
				Assert.Equal(MenuMovie.MODE_OPTION_SELECT, run.Movie.mode);
				Assert.False(run.ads.BannerIsShown);
			}
		}

		[Fact]
		public void AMarkedPipeFromScoreFiveLeadsIntoTheDoubleSpeedShortcut()
		{
			using (GameRun run = StartRound(GameRun.NewStorage()))
			{
				run.Tap(320, 480, 1);
				run.Fly(5, 3000);
				Assert.Equal(5, run.Round.Score);
				Scene marked = null;
				// Each frame looks for a pipe flagged FLAG_ENTER and flaps toward one more point,
				// for at most 400 frames.
				for (int i = 0; i < 400 && marked == null; i++)
				{
					foreach (object o in GameRun.Get<Vector>(run.Round, "pipes").ToArray())
					{
						if (((Scene)o).getFlag(FlappingBirdGame.FLAG_ENTER)) marked = (Scene)o;
					}
					run.Fly(run.Round.Score + 1, 1);
				}
				Assert.NotNull(marked);
				// Fly through the gap, and stop flapping once wholly inside the marked pipe.
				Sprite bird = run.Round.sprite_bird;
				for (int i = 0; i < 400 && run.RoundState == FlappingBirdGame.STATE_PLAYING; i++)
				{
					// The bird stops flapping only once it sits at least 8 pixels inside both
					// edges of the marked pipe, so it drops into the pipe instead of past one of
					// its edges.
					if (bird.Left >= marked.Left + 8 && bird.Right <= marked.Right - 8)
					{
						run.Frames(1);
					}
					else
					{
						run.Fly(run.Round.Score + 1, 1);
					}
				}
				Assert.Equal(FlappingBirdGame.STATE_ENTER_PIPE, run.RoundState);
				int entered = run.Round.Score;
				RunUntil(run, FlappingBirdGame.STATE_PIPE_SHORTCUT);
				Assert.Equal(FlappingBirdGame.STATE_PIPE_SHORTCUT, run.RoundState);
				RunUntil(run, FlappingBirdGame.STATE_PLAYING);
				// Out of the exit pipe after three pipes, each scored, and the exit pipe itself.
				Assert.Equal(FlappingBirdGame.STATE_PLAYING, run.RoundState);
				Assert.Equal(entered + 4, run.Round.Score);
			}
		}

		[Fact]
		public void ANewHighscoreAsksForANameSavesTheTableAndShowsAnInterstitial()
		{
			string storage = GameRun.NewStorage();
			using (GameRun run = StartRound(storage))
			{
				run.Tap(320, 480, 1);
				run.Fly(2, 2000);
				for (int i = 0; i < 600 && run.Movie.mode != MenuMovie.MODE_REGISTER_SCORE; i++) run.Frames(1);
				Assert.Equal(MenuMovie.MODE_REGISTER_SCORE, run.Movie.mode);
				// "done" does nothing while the name is empty.
				for (int i = 0; i < HighscoreAgent.MAX_LETTERS; i++) run.Key(Keys.Left, 1);
				// KEY_POUND, sent straight to the movie, acts as done here and again below.
				platform_key(run, Movie.KEY_POUND);
				Assert.Equal(MenuMovie.MODE_REGISTER_SCORE, run.Movie.mode);
				run.Key(Keys.D2, 2);
				run.Key(Keys.Right, 2);
				run.Key(Keys.D3, 2);
				run.Key(Keys.D3, 2);
				// Held, Up changes the letter on the press and again every eight frames.
				run.Hold(Keys.Up, 20);
				Assert.Equal("ac", GameRun.Get<com.alremex.meat.gameutil.TextEntry>(run.Movie.highscore_agent, "text_entry").Word);
				InterstitialAd ad = Interstitial(run);
				// Done with a valid name shows the interstitial and keeps the movie paused until
				// the ad is dismissed.
				platform_key(run, Movie.KEY_POUND);
				Assert.True(ad.IsShowing);
				Assert.True(run.Movie.paused);
				ad.Dismiss();
				Assert.False(run.Movie.paused);
				run.Frames(400);
				Assert.Equal(MenuMovie.MODE_OPTION_SELECT, run.Movie.mode);
			}
			// A new GameRun on the same folder reloads the table, showing that the score 2 and the
			// name ac were written to storage.
			using (GameRun run = new GameRun(storage))
			{
				run.ChooseLanguage(0);
				Assert.Equal(2, run.Movie.hiscores[0]);
				HighscoreAgent agent = (HighscoreAgent)run.Movie.highscore_agent;
				Assert.Equal("ac", GameRun.Get<string[][]>(agent, "names")[0][9]);
				Assert.Equal(2, GameRun.Get<int[][]>(agent, "scores")[0][9]);
			}
		}

		static void platform_key(GameRun run, int code)
		{
			// Calls keyDown directly instead of going through HandleKeys, so a code like KEY_POUND
			// needs no shift combination; the two frames let the movie act on it.
			run.Movie.keyDown(code);
			run.Frames(2);
		}

		[Fact]
		public void PauseByTheCornerTapOrLostFocusAndContinueOrConfirmedExit()
		{
			using (GameRun run = StartRound(GameRun.NewStorage()))
			{
				run.Tap(320, 480, 1);
				run.Fly(1, 400);
				// A tap near the top-left corner pauses the round, which is then held in
				// paused_game.
				run.Tap(40, 40, 30);
				Assert.NotNull(GameRun.Get<object>(run.Movie, "paused_game"));
				run.Choose(MenuMovie.OPTION_CONTINUE_GAME);
				Assert.Null(GameRun.Get<object>(run.Movie, "paused_game"));
				Assert.Equal(MenuMovie.MODE_START_GAME, run.Movie.mode);

				// OnDeactivated and OnActivated are non-public on MEATGame, so reflection fakes a
				// lost and regained window focus, with a null sender.
				MethodInfo deactivated = typeof(MEATGame).GetMethod("OnDeactivated", BindingFlags.NonPublic | BindingFlags.Instance);
				MethodInfo activated = typeof(MEATGame).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance);
				deactivated.Invoke(run.game, new object[] { null, EventArgs.Empty });
				run.Frames(30);
				Assert.NotNull(GameRun.Get<object>(run.Movie, "paused_game"));
				activated.Invoke(run.game, new object[] { null, EventArgs.Empty });
				run.Frames(30);
				Assert.False(run.Movie.paused);

				// "exit game" asks inside the round; "no" goes back to the pause menu.
				run.Choose(MenuMovie.OPTION_QUIT_ALL);
				Assert.Equal(ArcadeGame.STATE_QUIT_GAME_CONFIRMATION, run.RoundState);
				// F1 answers no and returns to the pause menu with the round still held; F2 below
				// answers yes and ends the round.
				run.Key(Keys.F1, 60);
				Assert.NotNull(GameRun.Get<object>(run.Movie, "paused_game"));
				run.Choose(MenuMovie.OPTION_QUIT_ALL);
				run.Key(Keys.F2, 120);
				Assert.Null(run.Round);
				Assert.Null(GameRun.Get<object>(run.Movie, "paused_game"));
				Assert.Equal(0, run.Movie.hiscores[0]);
			}
		}

		[Fact]
		public void EveryTwentiethLaunchShowsTheAdScreenThenAnInterstitial()
		{
			string storage = GameRun.NewStorage();
			Directory.CreateDirectory(storage);
			// A prepared PlaycountStamp, written as five ints and a float, makes this launch open
			// on the ad screen.
			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(storage, "PlaycountStamp"))))
			{
				w.Write(19); w.Write(8); w.Write(0); w.Write(20); w.Write(0); w.Write(0f);
			}
			using (GameRun run = new GameRun(storage))
			{
				run.ChooseLanguage(0);
				Assert.Equal(MenuMovie.MODE_ADSELL, run.Movie.mode);
				// The text breaks its lines where it says.
				DrawableGraphicalText text = Assert.Single(GameRun.Texts(GameRun.Get<Scene>(run.Movie, "scene")));
				Assert.Equal(new object[] { "Flapping Bird is free", "thanks to its ads.", "Tap to go on." }, text.Lines.ToArray());
				// After 120 frames the ad screen has handed over to the interstitial; dismissing
				// it leads to the option menu.
				run.Frames(120);
				InterstitialAd ad = Interstitial(run);
				Assert.True(ad.IsShowing);
				ad.Dismiss();
				run.Frames(60);
				Assert.Equal(MenuMovie.MODE_OPTION_SELECT, run.Movie.mode);
				Assert.Equal(40, MenuMovie.next_adsell_prompt);
			}
		}
	}
}

namespace FlappingBird.Tests
{
	public class RoundRuleTests
	{
		[Fact]
		public void IsHighscoreRefusesATieWithANamedEntryUnlessEqualsAreAccepted()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				HighscoreAgent agent = (HighscoreAgent)run.Movie.highscore_agent;
				// A tie with a default (anonymous) entry still counts when a lower one exists.
				Assert.True(agent.isHighscore(0, 45, false));
				Assert.False(agent.isHighscore(0, 0, false));
				agent.submitScore("bob", 30);
				// Once bob holds 30, a tie with that named entry is refused unless the last
				// argument accepts equals; 31 beats it outright.
				Assert.False(agent.isHighscore(0, 30, false));
				Assert.True(agent.isHighscore(0, 30, true));
				Assert.True(agent.isHighscore(0, 31, false));
				// With no lower entry, only an accepted tie enters.
				int[] scores = GameRun.Get<int[][]>(agent, "scores")[0];
				// Filling table 0 with 100 leaves no lower entry for a new score to push out.
				for (int i = 0; i < scores.Length; i++) scores[i] = 100;
				Assert.False(agent.isHighscore(0, 100, false));
				Assert.True(agent.isHighscore(0, 100, true));
			}
		}

		[Fact]
		public void ACorruptTableGivesTheDefaultNamesWithTheDefaultScores()
		{
			string storage = GameRun.NewStorage();
			Directory.CreateDirectory(storage);
			// Writes a table cut short after two names and one score; loading it must fall back to
			// the defaults instead of failing.
			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(storage, "highscore_agent"))))
			{
				w.Write("joe");
				w.Write(5);
				w.Write("ann");
			}
			using (GameRun run = new GameRun(storage))
			{
				HighscoreAgent agent = (HighscoreAgent)run.Movie.highscore_agent;
				Assert.Equal(HighscoreAgent.anonymous, GameRun.Get<string[][]>(agent, "names")[0][0]);
				Assert.Equal("", HighscoreAgent.DefaultName);
			}
		}

		/// <summary>Records where it is drawn.</summary>
		class RecordingDrawable : Drawable
		{
			/// <summary>
			/// Keeps the horizontal position of its last draw, so a test can see where a caller
			/// placed it.
			/// </summary>
			public float x;
			public bool draw(Graphics g, float loch, float locv) { x = loch; return true; }
			public MEATRectangle Bounds { get { return new MEATRectangle(0, 0, 10, 10); } }
		}

		[Fact]
		public void TheHudAndTheParallaxLayersKeepTheirPlacesAndSpeeds()
		{
			using (GameRun run = RoundTests.StartRound(GameRun.NewStorage()))
			{
				FlappingBirdGame round = run.Round;
				Assert.NotNull(new ArcadeGame.HUDBackground(round).Bounds);
				RecordingDrawable hud = new RecordingDrawable();
				round.actor_hud = new Actor(hud);
				round.renderHUDBackground(MEAT.Platform.Graphics, 100, 0);
				// The HUD actor is drawn half the game width to the right of the x passed in, so
				// 100 gives 100 + game_width / 2.
				Assert.Equal(100 + MenuMovie.game_width / 2, hud.x);

				ParallaxLayer layer = new ParallaxLayer("flowers.png", -4);
				layer.min_height = 10;
				layer.max_height = 20;
				// The last sprite is moved to Left 0 so its Right is known. update must then add a
				// sprite starting exactly there (within three decimals), at a height between
				// min_height and max_height.
				GameRun.Get<Sprite>(layer, "last_sprite").Left = 0;
				float left = GameRun.Get<Sprite>(layer, "last_sprite").Right;
				layer.update();
				Sprite added = GameRun.Get<Sprite>(layer, "last_sprite");
				Assert.Equal(left, added.Left, 3);
				Assert.InRange(added.loc[1], 10, 20);
				// Stopped and restarted while sped up, every copy keeps the doubled speed.
				layer.SpeedUp();
				layer.Scrolling = false;
				layer.Scrolling = true;
				for (Sprite s = layer.Root; s != null; s = s.next) Assert.Equal(-8, s.HMotion.Velocity);
			}
		}

		[Fact]
		public void TheBirdLosesItsLifeOnAPipeAndOverTheTopOfOne()
		{
			using (GameRun run = RoundTests.StartRound(GameRun.NewStorage()))
			{
				run.Tap(320, 480, 1);
				FlappingBirdGame round = run.Round;
				Scene pipe = null;
				for (int i = 0; i < 400 && pipe == null; i++)
				{
					run.Fly(1, 1);
					foreach (object o in GameRun.Get<Vector>(round, "pipes").ToArray())
					{
						Scene p = (Scene)o;
						// The bird flaps each frame, and the search stops at the first pipe that
						// overlaps it horizontally.
						if (p.Left < round.sprite_bird.Right && p.Right > round.sprite_bird.Left) pipe = p;
					}
				}
				Assert.NotNull(pipe);
				Assert.Equal(FlappingBirdGame.STATE_PLAYING, run.RoundState);
				// The bird's Bottom is set 10 pixels above the pipe's PROPERTY_GAP value, and one
				// frame later the life is lost.
				round.sprite_bird.Bottom = pipe.getProperty(FlappingBirdGame.PROPERTY_GAP) - 10;
				run.Frames(1);
				Assert.Equal(FlappingBirdGame.STATE_LOST_LIFE, run.RoundState);
			}
			using (GameRun run = RoundTests.StartRound(GameRun.NewStorage()))
			{
				run.Tap(320, 480, 1);
				FlappingBirdGame round = run.Round;
				for (int i = 0; i < 400 && run.RoundState == FlappingBirdGame.STATE_PLAYING; i++)
				{
					run.Fly(1, 1);
					// The bird is pinned to y 0 every frame while flapping, so it never scores and
					// loses its life at the first pipe.
					round.sprite_bird.loc[1] = 0;
				}
				// Flying above the screen, the bird is caught by the first pipe it reaches.
				Assert.Equal(FlappingBirdGame.STATE_LOST_LIFE, run.RoundState);
				Assert.Equal(0, round.Score);
			}
		}
	}
}
