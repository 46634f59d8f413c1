/*
 * xUnit tests that run the menu movie inside GameRun, each over a new storage folder that is
 * disposed at the end. The tests feed keys, holds and taps, and read fields by name through
 * GameRun.Get. They cover the language choice and its save, choosing options by key and tap,
 * music, instruction pages, the about, highscore and exit screens, text lookup, the save game,
 * fonts, digits, text entry, menus and scene tints. Settings such as MenuMovie.MUSIC_VOLUME and
 * the media interface flags are statics shared by every run, so tests that change them set them
 * back.
 */
using System;
using System.IO;
using com.alremex.meat;
using com.alremex.meat.gameutil;
using com.alremex.meat.java;
using com.alremex.meat.legacy;
using com.alremex.meat.platform.xna;
using com.galvetia.multipacks.generic;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FlappingBird.Tests
{
	public class MenuTests
	{
		[Fact]
		public void ChosenLanguageIsSavedAndItsTextsAreUsed()
		{
			// Both runs use one storage folder, so the second start reads what the first saved.
			string storage = GameRun.NewStorage();
			using (GameRun run = new GameRun(storage))
			{
				Assert.Equal(MenuMovie.MODE_SELECT_LANGUAGE, run.Movie.mode);
				// No saved settings: the effects play at their own volume.
				Assert.Equal(MenuMovie.FX_VOLUME, MEAT.Platform.MediaInterface.FxVolume);
				// Language 1 gives the French texts.
				run.ChooseLanguage(1);
				Assert.Equal(MenuMovie.MODE_OPTION_SELECT, run.Movie.mode);
				Assert.StartsWith("Comment jouer", run.Movie.getProperty("FlappingBird0"));
			}
			using (BinaryReader r = new BinaryReader(File.OpenRead(Path.Combine(storage, "save_game"))))
			{
				// The check reads a fixed offset into the save file, so a change to the saved
				// layout moves it.
				r.ReadBytes(14);
				Assert.Equal(12042, r.ReadInt16());
			}
			// The next start offers the saved language first.
			using (GameRun run = new GameRun(storage))
			{
				Assert.Equal(MenuMovie.ID_LANGUAGE_FR, run.Movie.language_id);
				// Enter alone accepts the language offered first.
				run.Key(Keys.Enter);
				Assert.StartsWith("Comment jouer", run.Movie.getProperty("FlappingBird0"));
			}
		}

		[Fact]
		public void MainMenuOptionIsChosenByKeysAndByATapOnIt()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				run.ChooseLanguage(0);
				run.Choose(MenuMovie.OPTION_INSTRUCTIONS);
				Assert.Equal(MenuMovie.MODE_INSTRUCTIONS, run.Movie.mode);
				run.Tap(30, 910, 120);
				Assert.Equal(MenuMovie.MODE_OPTION_SELECT, run.Movie.mode);
				// A tap outside every option chooses nothing.
				run.Tap(320, 100);
				Assert.Equal(MenuMovie.MODE_OPTION_SELECT, run.Movie.mode);
				// Held, Down keeps moving the selection on past the next option.
				run.Select(MenuMovie.OPTION_START_GAME);
				run.Hold(Keys.Down, 21);
				Assert.DoesNotContain(run.Menu.SelectedOptionID, new[] { MenuMovie.OPTION_START_GAME, MenuMovie.OPTION_INSTRUCTIONS });
				// The selected option sits in the middle of the menu's three rows.
				run.Select(MenuMovie.OPTION_INSTRUCTIONS);
				run.Tap(320, 560, 60);
				Assert.Equal(MenuMovie.MODE_INSTRUCTIONS, run.Movie.mode);
			}
		}

		[Fact]
		public void MusicTogglesAndItsVolumeIsSavedForTheNextStart()
		{
			string storage = GameRun.NewStorage();
			using (GameRun run = new GameRun(storage))
			{
				run.ChooseLanguage(0);
				run.Select(MenuMovie.OPTION_TOGGLE_MUSIC);
				run.Key(Keys.Enter);
				Assert.False(MEAT.Platform.MediaInterface.MusicOn);
				run.Key(Keys.Enter);
				Assert.True(MEAT.Platform.MediaInterface.MusicOn);
				// Left lowers the volume by 10 and passes the new value to the media interface.
				int volume = MenuMovie.MUSIC_VOLUME;
				run.Key(Keys.Left);
				Assert.Equal(volume - 10, MenuMovie.MUSIC_VOLUME);
				Assert.Equal(volume - 10, MEAT.Platform.MediaInterface.MusicVolume);
			}
			// saved holds what the first run left. Setting 50 before the second start shows that
			// the volume comes back from storage, not from the static.
			int saved = MenuMovie.MUSIC_VOLUME;
			MenuMovie.MUSIC_VOLUME = 50;
			using (GameRun run = new GameRun(storage))
			{
				run.ChooseLanguage(0);
				Assert.Equal(saved, MenuMovie.MUSIC_VOLUME);
				Assert.True(MEAT.Platform.MediaInterface.MusicOn);
			}
		}

		[Fact]
		public void InstructionPagesTurnByKeyAndByTheSideHotspots()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				run.ChooseLanguage(0);
				run.Choose(MenuMovie.OPTION_INSTRUCTIONS);
				// instructions_page counts from 0.
				Assert.Equal(0, GameRun.Get<int>(run.Movie, "instructions_page"));
				run.Key(Keys.Right);
				Assert.Equal(1, GameRun.Get<int>(run.Movie, "instructions_page"));
				// The version line ends the second page.
				Assert.EndsWith("Version: 1.0", (string)GameRun.Get<Vector>(run.Movie, "instructions").ElementAt(1));
				// Taps at x 20 and x 620 act as back and forward.
				run.Tap(20, 480);
				Assert.Equal(0, GameRun.Get<int>(run.Movie, "instructions_page"));
				run.Tap(620, 480);
				Assert.Equal(1, GameRun.Get<int>(run.Movie, "instructions_page"));
				// Past the last page the pages wrap to the first.
				run.Key(Keys.Right);
				Assert.Equal(0, GameRun.Get<int>(run.Movie, "instructions_page"));
				// D5 leaves the instructions for the menu.
				run.Key(Keys.D5, 60);
				Assert.Equal(MenuMovie.MODE_OPTION_SELECT, run.Movie.mode);
			}
		}

		[Fact]
		public void AboutShowsTheVersionAndAKeyReturns()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				run.ChooseLanguage(0);
				run.Choose(MenuMovie.OPTION_ABOUT_SCREEN);
				Assert.Equal(MenuMovie.MODE_ABOUT_SCREEN, run.Movie.mode);
				// Each line of the text is drawn whole.
				Assert.Equal(new[] { "Flapping Bird", "Version 1.0", "Tap to fly, and mind the pipes." },
					GameRun.Texts(GameRun.Get<Scene>(run.Movie, "scene")).ConvertAll(t => t.Text));
				run.Key(Keys.D5, 60);
				Assert.Equal(MenuMovie.MODE_OPTION_SELECT, run.Movie.mode);
			}
		}

		[Fact]
		public void HighscoresShowTheDefaultTableAndATapReturns()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				run.ChooseLanguage(0);
				run.Choose(MenuMovie.OPTION_HIGHSCORES);
				Assert.Equal(MenuMovie.MODE_HIGHSCORES, run.Movie.mode);
				HighscoreAgent agent = (HighscoreAgent)run.Movie.highscore_agent;
				// The default table has ten names, all mr.flappy, with the first score 45 and the
				// tenth 0.
				string[][] names = GameRun.Get<string[][]>(agent, "names");
				int[][] scores = GameRun.Get<int[][]>(agent, "scores");
				Assert.Equal(10, names[0].Length);
				Assert.All(names[0], n => Assert.Equal("mr.flappy", n));
				Assert.Equal(45, scores[0][0]);
				Assert.Equal(0, scores[0][9]);
				run.Tap(320, 480, 60);
				// A tap at the centre returns to the menu.
				Assert.Equal(MenuMovie.MODE_OPTION_SELECT, run.Movie.mode);
			}
		}

		[Fact]
		public void ExitAsksFirstNoRebuildsTheMenuYesEndsTheActivityAndGame()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				run.ChooseLanguage(0);
				run.Choose(MenuMovie.OPTION_QUIT_ALL);
				Assert.Equal(MenuMovie.MODE_QUIT_CONFIRMATION, run.Movie.mode);
				// F1 answers no and brings back the option menu. F2 answers yes, which finishes
				// the activity and stops the movie.
				run.Key(Keys.F1, 60);
				Assert.Equal(MenuMovie.MODE_OPTION_SELECT, run.Movie.mode);
				run.Choose(MenuMovie.OPTION_QUIT_ALL);
				run.Key(Keys.F2, 2);
				Assert.True(run.activity.IsFinishing);
				Assert.False(run.Movie.Running);
			}
		}
	}

	public class MenuRuleTests
	{
		[Fact]
		public void PropertyLookupFallsBackToTheUntranslatedKeyThenTheDefault()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				// Language 3 is German, with suffix _DE.
				run.ChooseLanguage(3);
				Assert.Equal("_DE", run.Movie.language_suffix);
				Assert.StartsWith("So wird gespielt", run.Movie.getProperty("FlappingBird0"));
				// G_ENGLISH is not in the file: the G_ key falls back to its M_ form.
				Assert.Equal("English", run.Movie.getProperty("G_ENGLISH_ML"));
				// A key missing from the file takes the given default, and without a default the
				// result is null.
				Assert.Equal("yes", run.Movie.getProperty("G_YES", "yes"));
				Assert.Null(run.Movie.getProperty("FlappingBird7"));
			}
		}

		[Fact]
		public void SaveGameRoundTripsScoresAndSettings()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				// Language 4 is Spanish. The test saves, overwrites the values and loads, and the
				// saved score, volume, effects flag and language must come back.
				run.ChooseLanguage(4);
				run.Movie.hiscores[0] = 17;
				MenuMovie.MUSIC_VOLUME = 30;
				MEAT.Platform.MediaInterface.FxOn = false;
				Assert.True(run.Movie.saveHiscores());
				run.Movie.hiscores[0] = 0;
				MenuMovie.MUSIC_VOLUME = 100;
				MEAT.Platform.MediaInterface.FxOn = true;
				run.Movie.loadHiscores();
				Assert.Equal(17, run.Movie.hiscores[0]);
				Assert.Equal(30, MenuMovie.MUSIC_VOLUME);
				Assert.False(MEAT.Platform.MediaInterface.FxOn);
				Assert.Equal(MenuMovie.ID_LANGUAGE_ES, run.Movie.language_id);
				// The shared statics are put back for the other tests.
				MenuMovie.MUSIC_VOLUME = 50;
				MEAT.Platform.MediaInterface.FxOn = true;
			}
		}

		[Fact]
		public void ShippedFontsParseWithTheirMetricsAndCharacters()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				GraphicalFont font = new GraphicalFont("/Gothic821_42px.gfnt");
				// Ascent 34 plus descent 8 make the 42-pixel line height that getHeight returns
				// for one line.
				Assert.Equal(34, font.Ascent);
				Assert.Equal(8, font.Descent);
				Assert.True(font.uppercaseSupported() && font.lowercaseSupported());
				ParagraphFormat format = new ParagraphFormat(0, 0, 0, 0);
				Assert.Equal(29, font.getWidth("m", format));
				Assert.Equal(font.getWidth("ab", format), font.getWidth("a", format) * 2);
				Assert.Equal(42, font.getHeight("mr.flappy 45", format));
				GraphicalFont small = new GraphicalFont("/Gothic821_32px.gfnt");
				Assert.Equal(32, small.Ascent + small.Descent);
				// A copy keeps the file's spacing; a text drawn unwrapped is then measured anew.
				Assert.Equal(2, font.duplicate().DefaultSpacing);
				Graphics g = Movie.CreateImage(200, 50).Graphics;
				g.BeginRendering();
				font.drawString(g, "mmm", 0, 0, format);
				g.EndRendering();
				// After an unwrapped draw, the width of mmm must equal three widths of m measured
				// with a fresh format.
				Assert.Equal(font.getWidth("m", new ParagraphFormat(0, 0, 0, 0)) * 3, font.getWidth("mmm", format));
			}
		}

		[Fact]
		public void DigitsAndTextEntryShowWhatTheyHold()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				Image strip = Movie.CreateImage(100, 10);
				// Three columns of digits are cut from the strip, and the suffix actor has four
				// frames, of which 3 is the last.
				Digits digits = new Digits(0, 0, 3, new Actor(strip, 0, 0, 10, 10, 10));
				Actor suffix = new Actor(strip, 0, 0, 10, 10, 4);
				// Setters that follow one that cleared the bounds.
				digits.Display = 12;
				digits.Superscript = suffix;
				digits.Display = 12;
				digits.Cols = 4;
				Graphics g = Movie.CreateImage(100, 20).Graphics;
				g.BeginRendering();
				digits.drawToScreen(0, 0, g);
				g.EndRendering();
				// 12th: the teens take "th", the last frame.
				Assert.Equal(3, suffix.Frame);

				GraphicalFont font = run.Movie.DefaultGraphicalFont;
				ParagraphFormat format = new ParagraphFormat(0, 0, 0, 0);
				TextEntry first = new TextEntry(null, font, format, MEATColor.White, 10, null);
				TextEntry numbers = new TextEntry(null, font, format, MEATColor.White, 10, null);
				// Numerals in one entry leave the other's cursor slot out of its word.
				numbers.Mode = TextEntry.NUMERALS;
				Assert.Equal("", first.Word);
				// A password longer than the display shows one mask character a slot.
				TextEntry password = new TextEntry(null, font, format, MEATColor.White, 3, 10, null);
				password.DisplayMode = TextEntry.DISPLAY_PASSWORD;
				password.Word = "abcdefg";
				string shown = GameRun.Get<DrawableGraphicalText>(password, "d_text1").Text;
				Assert.Equal(3, shown.Length);
				Assert.StartsWith("**", shown);
			}
		}

		/// <summary>A host for a scrolling menu, as MenuMovie is one.</summary>
		class MenuHost : ScrollingMenuParent
		{
			public Scene scene = new Scene();
			public void addSprite(Sprite sprite) { scene.addSprite(sprite); }
			public int[] Bounds { get { return new[] { 0, 0, 640, 960 }; } }
			public Sprite setSelection(int id, int x, int y) { return new Sprite(new Actor(new DrawableRect(-20, -5, 40, 20))); }
			public bool select(int id, Sprite selection, int x, int y) { return true; }
			public void buttonInPosition(int id, Sprite selection, int x, int y) { }
			public void zSort() { }
		}

		[Fact]
		public void MenusKeepTheirArrowsButtonsAndSlidesAndMessagesWrap()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				// One row: no vertical arrows to place; one column: no horizontal ones.
				ScrollingMenu row = new ScrollingMenu(1, new MenuHost(), 3, 1, 0, 0, 320, 480);
				// These setters must work even though no arrow of that kind exists.
				row.VArrowLocation = 100;
				row.CentreX = 300;
				ScrollingMenu column = new ScrollingMenu(2, new MenuHost(), 1, 3, 0, 0, 320, 480);
				column.CentreY = 400;
				column.Channel = 7;
				// Channel is passed on to the arrows scene.
				Assert.Equal(7, GameRun.Get<Scene>(column, "arrows").channel);
				// The vertical slide runs from wholly above the parent to wholly below it.
				Bounce slide = GameRun.Get<Bounce>(column, "selection_v_motion");
				// The selection rectangle spans y -5 to 15 around the sprite. At -15 its bottom
				// touches the parent's top at 0, and at 965 its top touches the bottom at 960.
				Assert.Equal(-15, slide.getProperty(LegacyMotion.LEFT));
				Assert.Equal(965, slide.getProperty(LegacyMotion.RIGHT));
				// A downward swipe moves the selection down.
				Scene selection = GameRun.Get<Scene>(column, "selection");
				// Press, then drag down by one grid size.
				column.pointerEvent(selection, new PointerEvent(), PointerEvent.PRESSED, 320, 480);
				column.pointerEvent(selection, new PointerEvent(), PointerEvent.DRAGGED, 320, 480 + MenuMovie.GRID_SIZE);
				Assert.True(slide.getProperty(Bounce.FP_VELOCITY) > 0);

				// A one-frame button is drawn as it is; a cleared menu takes options again and
				// leaves no icon behind; from the top edge the menu starts above the screen.
				Actor icon = new Actor(new DrawableRect(0, 0, 10, 10));
				StaticMenu menu = new StaticMenu(run.Movie, new Actor(new DrawableRect(0, 0, 200, 40)), run.Movie.DefaultGraphicalFont);
				menu.addOption("one", icon, 1);
				Sprite shown = (Sprite)GameRun.Get<Vector>(menu, "options_icons").ElementAt(0);
				menu.clear();
				Assert.False(shown.getFlag(Sprite.ALIVE));
				menu.addOption("two", null, 2);
				menu.popup(StaticMenu.EDGE_TOP, 300);
				Assert.Equal(0, menu.Bottom, 3);

				Scene screen = new Scene(0, 0, 640, 960);
				// Joining 40 nulls with spaces gives 39 spaces, so the message is 39 words of m.
				// It must wrap within 300 pixels plus padding on both sides.
				Sprite message = run.Movie.createTextMessage(screen, string.Join(" ", new string[40]).Replace(" ", "m "), 1, 0, null, 300);
				Assert.True(((Scene)message).Root.Actor.Bounds[2] <= 300 + 2 * MenuMovie.LAYOUT_MESSAGE_PADDING);
			}
		}

		[Fact]
		public void ASceneTintsItsSpritesOnlyWhileDrawingThemAndATextTakesNull()
		{
			using (GameRun run = new GameRun(GameRun.NewStorage()))
			{
				Scene scene = new Scene();
				// A grey scene over a child tinted 200 is drawn twice, and the child's own tint
				// must stay at 200 afterwards.
				scene.Tint = new MEATColor(128, 128, 128);
				Sprite child = new Sprite(new Actor(new DrawableRect(0, 0, 10, 10)));
				child.Tint = new MEATColor(200, 200, 200);
				scene.addSprite(child);
				Graphics g = Movie.CreateImage(20, 20).Graphics;
				g.BeginRendering();
				scene.draw(0, 0, g);
				scene.draw(0, 0, g);
				g.EndRendering();
				Assert.Equal(200, child.Tint.RedValue);
				DrawableGraphicalText text = new DrawableGraphicalText(run.Movie.DefaultGraphicalFont, new ParagraphFormat(0, 0, 0, 0), "a", null);
				// A null text reads back as the string null.
				text.Text = null;
				Assert.Equal("null", text.Text);
			}
		}
	}
}
