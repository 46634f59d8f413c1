/*
 * Keeps a fixed table of high scores for each game, loads it from storage and saves it back, and
 * drives two screens: a bouncing list of entries and a name-entry scene. The tables are ordered
 * from highest to lowest, and slots not yet claimed by a player hold the anonymous name. A new
 * score goes in through insertScore, which shifts lower entries down, and is then written out by
 * saveScores in the same field order that loadScores reads. Name entry takes keys through keyDown
 * and pointer input through pointerEvent and update. It ends in endStateRegisterScore or
 * cancelRegisterScore, which either return to the menu screens or report to the observer.
 */
using com.alremex.meat;
using com.alremex.meat.gameutil;
using com.alremex.meat.legacy;
using com.alremex.meat.motion;
using System;
using System.IO;
namespace com.galvetia.multipacks.generic
{

  public class HighscoreAgent : Sprite, SpriteObserver
  {
    //for name input
    private const short STATE_DISPLAY = 1, STATE_REGISTER = 2;
    /// <summary>
    /// Sprite IDs let pointerEvent tell apart the done and cancel buttons and the four touch
    /// hotspots, and let update find the register scene.
    /// </summary>
    private const short ID_DONE = 6021, ID_CANCEL = 6022, ID_REGISTER = 6023,
        ID_HOTSPOT_LEFT = 6024, ID_HOTSPOT_RIGHT = 6025, ID_HOTSPOT_UP = 6026, ID_HOTSPOT_DOWN = 6027;
    private const int EXE_KEYCODE = Movie.COMMAND_RIGHT, ENTER_KEYCODE = Movie.KEY_POUND, EXIT_KEYCODE = Movie.COMMAND_LEFT, HUD_EXE_KEYCODE = Movie.KEY_STAR;
    private const int KEY_UP = 1, KEY_LEFT = 2, KEY_RIGHT = 5, KEY_DOWN = 6;
    private const int POINTER_HELD = 2, POINTER_CLICK_UP = 4;
    private const int LANGUAGE_THAI = 12046, SCENE_MAIN_MENU = 103, INPUT_AUTO_REPEAT = 8;
    private const int TEXT_TYPE_THAI = 0, INPUT_MODE_QWERTY = 2;
    //for name input
    private bool held_left, held_right, held_up, held_down;

    /// <summary>
    /// This is static and is set again in each constructor, so every agent shares the spacing of
    /// the most recently built one.
    /// </summary>
    public static int H_SPACING = MenuMovie.GRID_SIZE / 4;

    public const int SCORE_LOW = 250, SCORE_INCREMENT = 250;

    /// <summary>
    /// These values are passed to observer.timerEvent so the observer can tell a registered score
    /// from a cancelled entry.
    /// </summary>
    public const int
        EVENT_CANCEL_REGISTER_SCORE = 0x0b811201,
        EVENT_REGISTER_SCORE = 0x0b811202;

    public const int MAX_LETTERS = 13;

    private int state;
    private MenuMovie movie;
    private int n_scores;
    private int n_games;
    private const String FILENAME = "highscore_agent";
    /// <summary>
    /// Both arrays are indexed [game][slot]. Slot 0 holds the highest score, and each name belongs
    /// to the score at the same indices.
    /// </summary>
    private int[][] scores;
    private String[][] names;
    private static String default_name = String.Empty;
    public static String anonymous = "alremex";
    /// <summary>
    /// This is thirteen 'M' characters, used to measure the widest name the layout has to fit.
    /// </summary>
    private String max_name;

    /// <summary>
    /// This is the slot most recently filled by insertScore, or -1. initStateDisplay flashes that
    /// row once and then clears it.
    /// </summary>
    private int index_last_score;

    //for name input
    private int r_game, r_score;

    private Sprite sprite_done_button;
    internal GraphicalFont font;
    internal TextEntry text_entry;
    private Image[] images;
    /// <summary>
    /// This counts update frames while up or down is held. A key is repeated every
    /// INPUT_AUTO_REPEAT frames.
    /// </summary>
    internal int auto_repeat;
    internal ParagraphFormat score_format = new ParagraphFormat(-1, 1, ParagraphFormat.TEXTALIGN_TOP, Movie.width);
    internal ParagraphFormat name_format = new ParagraphFormat(-1, 1, ParagraphFormat.HALIGN_RIGHT | ParagraphFormat.TEXTALIGN_TOP, Movie.width);

    public const short ID_HIGHSCORE_AGENT = 12071;

    public HighscoreAgent(MenuMovie movie, int n_games, int n_scores)
    {
      this.n_scores = n_scores;
      this.n_games = n_games;
      this.movie = movie;

      index_last_score = -1;


      this.font = movie.DefaultGraphicalFont;
      H_SPACING = MenuMovie.GRID_SIZE / 4;

      // The tables are fully allocated and filled with anonymous before loading, so a failed read
      // still leaves arrays of the right shape for initScores.
      scores = new int[n_games][];
      names = new String[n_games][];

      ID = ID_HIGHSCORE_AGENT;

      for (int i = 0; i < n_games; i++)
      {
        scores[i] = new int[n_scores];
        names[i] = new String[n_scores];
        for (int j = 0; j < n_scores; j++)
        {
          names[i][j] = anonymous;
        }
      }
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      for (int i = 0; i < MAX_LETTERS; i++)
        sb.Append('M');
      max_name = sb.ToString();

      // Any read failure, such as no saved file or a short one, discards whatever was partly read
      // and rebuilds the default tables.
      try
      {
        loadScores();
      }
      catch (Exception)
      {
        initScores();
      }
    }

    //for name input
    public static String DefaultName
    {
      set
      {
        // Names longer than MAX_LETTERS are cut to their first 13 characters, matching the length
        // limit of the text entry.
        if (value.Length > MAX_LETTERS)
          value = value.Substring(0, MAX_LETTERS);
        default_name = value;
      }
      get
      { return HighscoreAgent.default_name; }
    }

    public bool IsHighestScoreForUser(int score)
    {
      return score > HighestScoreForUser;
    }

    /// <summary>
    /// Looks only at game 0. Because the table runs from high to low, the first non-anonymous entry
    /// is the best score a player has entered. It returns 0 when every slot is still anonymous.
    /// </summary>
    public int HighestScoreForUser
    {
      get
      {
        for (int i = 0; i < scores[0].Length; i++)
        {
          if (!names[0][i].Equals(anonymous))
          {
            return scores[0][i];
          }
        }
        return 0;
      }
    }

    public virtual int getScore(int game, int index)
    { return scores[game][index]; }

    /// <summary>
    /// Same scan as HighestScoreForUser but for any game. A player who entered the anonymous name
    /// is treated like a default entry.
    /// </summary>
    public virtual int getHighestUserScore(int game)
    {
      for (int i = 0; i < scores[game].Length; i++)
      {
        if (!names[game][i].Equals(anonymous))
        {
          return scores[game][i];
        }
      }
      return 0;
    }

    private void initScores()
    {
      // Names and the default name go back to their defaults with the scores.
      default_name = String.Empty;
      for (int i = 0; i < n_games; i++)
      {
        int score = movie.getDefaultHighscoreLowest(i);
        // Fills from the last slot upward and adds the increment at each step, so the table
        // descends. For example, with lowest 250, increment 250 and 5 slots, slots 4 to 0 get 250,
        // 500, 750, 1000 and 1250.
        for (int k = n_scores - 1; k >= 0; k--)
        {
          scores[i][k] = score;
          names[i][k] = anonymous;
          score += movie.getDefaultHighscoreIncrement(i);
        }
      }
    }

    //for name input
    public sealed override void keyDown(int k)
    {
      // Only the register state reacts to keys. In the display state keys are ignored.
      switch (state)
      {

        case STATE_REGISTER:
          switch (k)
          {
            case EXE_KEYCODE:
            // Confirming with an empty name does nothing, so an entry always has at least one
            // character.
            case ENTER_KEYCODE: if (text_entry.Word.Length > 0)
                endStateRegisterScore(text_entry.Word); break;
            case EXIT_KEYCODE:
            case HUD_EXE_KEYCODE:
              cancelRegisterScore();
              break;
            // Any other key goes to the text entry. The done button is then shown or hidden again,
            // because the word may have become empty or non-empty.
            default: text_entry.keyDown(k);
              validateDoneButton();
              break;
          }
          break;
      }
    }
    //for name input

    public void initStateRegisterScore(int game, int score)
    {

      // The game and score are held until the name is confirmed, because insertion waits until
      // endStateRegisterScore.
      r_game = game;
      r_score = score;

      state = STATE_REGISTER;

      Scene scene = new Scene(0, 0, Movie.width, Movie.height);
      scene.BgColor = movie.PadColor;

      movie.addHighscoreBackground(scene);

      DrawableGraphicalText tmp = new DrawableGraphicalText(movie.DefaultGraphicalFont, this.name_format, max_name, null);
      MEATRectangle rect = tmp.Bounds;
      // The entry field is given the same width as a display row: twice the widest name plus the
      // gap.
      int total_name_width = rect.IntWidth * 2 + H_SPACING;

      ParagraphFormat pf = new ParagraphFormat(-1, 1, ParagraphFormat.HALIGN_CENTER | ParagraphFormat.TEXTALIGN_TOP, total_name_width);

      Sprite s = movie.createTextMessage(scene, movie.getProperty("G_ENTER_NAME", "enter your name"), 0, 0, new int[] { MenuMovie.GRID_SIZE, MenuMovie.GRID_SIZE, MenuMovie.GRID_SIZE, MenuMovie.GRID_SIZE * 3 });

      if (movie.language_id == LANGUAGE_THAI)
      {
        // These are static settings on the text classes. They stay in effect after this scene is
        // gone.
        GenericDrawableText.text_type = TEXT_TYPE_THAI;
        DrawableText.force_wrap = true;
      }

      text_entry = new TextEntry(this, movie.DefaultGraphicalFont, pf, movie.PadColor, MAX_LETTERS, null);
      text_entry.Word = default_name;
      text_entry.BgColor = movie.PadColor;
      text_entry.loc[0] = Movie.width / 2;
      text_entry.Bottom = s.Bottom - MenuMovie.GRID_SIZE;

      if (MenuMovie.TOUCHSCREEN_SUPPORTED || MenuMovie.QWERTY_SUPPORTED)
      {
        text_entry.InputMode = INPUT_MODE_QWERTY;
      }

      scene.addSprite(text_entry);

      sprite_done_button = movie.createTextMessage(scene, MenuMovie.LABEL_SOFTKEYS ? "# " + movie.getProperty("G_DONE", "done") : movie.getProperty("G_DONE", "done"), ID_DONE, 0);

      sprite_done_button.Bottom = Movie.height;
      sprite_done_button.Right = Movie.width;
      sprite_done_button.observer = this;

      // Called only after sprite_done_button is created, because validateDoneButton hides or shows
      // it based on the default name that is already in the entry.
      validateDoneButton();

      Sprite s2 = movie.createTextMessage(scene, MenuMovie.LABEL_SOFTKEYS ? "* " + movie.getProperty("G_CANCEL", "cancel") : movie.getProperty("G_CANCEL", "cancel"), ID_CANCEL, 0);
      s2.Bottom = Movie.height;
      s2.Left = 0;
      s2.observer = this;

      scene.ID = ID_REGISTER;
      scene.observer = this;

      movie.addSprite(scene);
      // The scene becomes current so endStateRegisterScore and cancelRegisterScore can kill it
      // through movie.current_scene.
      movie.current_scene = scene;

      /* add direction arrows for touchscreen */
      if (!MenuMovie.TOUCHSCREEN_SUPPORTED)
        return;

      //add arrows for touchscreen on top
      Scene arrows_scene = new Scene();
      Scene sprite_scene = new Scene();
      // The bounds of the prompt message anchor the touch hotspots. Left and right span its height
      // beside it, and up and down take the gap between it and the cancel button, above and below
      // it.
      float top = s.Top;
      float bottom = s.Bottom;
      float left = s.Left;
      float right = s.Right;

      //left
      DrawableRect r = new DrawableRect(0, top, left, bottom - top);
      s = new Sprite(new Actor(r));
      s.observer = this;
      s.ID = ID_HOTSPOT_LEFT;
      arrows_scene.addSprite(s);
      addArrow(r, movie.arrow_actors[1], scene, sprite_scene);

      //right
      r = new DrawableRect(right, top, Movie.width - right, bottom - top);
      s = new Sprite(new Actor(r));
      s.observer = this;
      s.ID = ID_HOTSPOT_RIGHT;
      arrows_scene.addSprite(s);
      rect = r.Bounds;
      s = new Sprite(rect[0] + rect[2] / 2, rect[1] + rect[3] / 2, movie.arrow_actors[3]);
      sprite_scene.addSprite(s);
      addArrow(r, movie.arrow_actors[3], scene, sprite_scene);

      //up
      r = new DrawableRect(left, top - (s2.Top - bottom), right - left, s2.Top - bottom);
      s = new Sprite(new Actor(r));
      s.observer = this;
      s.ID = ID_HOTSPOT_UP;
      arrows_scene.addSprite(s);
      rect = r.Bounds;
      s = new Sprite(rect[0] + rect[2] / 2, rect[1] + rect[3] / 2, movie.arrow_actors[0]);
      sprite_scene.addSprite(s);
      addArrow(r, movie.arrow_actors[0], scene, sprite_scene);

      //down
      r = new DrawableRect(left, bottom, right - left, s2.Top - bottom);
      s = new Sprite(new Actor(r));
      s.observer = this;
      s.ID = ID_HOTSPOT_DOWN;
      arrows_scene.addSprite(s);
      rect = r.Bounds;
      s = new Sprite(rect[0] + rect[2] / 2, rect[1] + rect[3] / 2, movie.arrow_actors[2]);
      sprite_scene.addSprite(s);
      addArrow(r, movie.arrow_actors[2], scene, sprite_scene);


      scene.addSprite(sprite_scene);
      sprite_scene.flash(MenuMovie.FLASH_FREQ);


      // The hotspot rectangles are added to the scene and then hidden.
      scene.addSprite(arrows_scene);
      arrows_scene.hide();
    }

    /// <summary>
    /// With an empty word the button is hidden and its observer removed, so a tap on it cannot send
    /// an empty name. The observer is put back once text exists.
    /// </summary>
    private void validateDoneButton()
    {
      String word = text_entry.Word;
      if (word.Length == 0)
      {
        sprite_done_button.hide();
        sprite_done_button.observer = null;
      }
      else
      {
        sprite_done_button.show();
        sprite_done_button.observer = this;
      }
    }

    private void addArrow(DrawableRect rect, Actor arrow_actor, Scene scene, Scene scene_arrows)
    {
      Sprite s;

      MEATRectangle rect2 = rect.Bounds;

      s = new Sprite(rect2[0] + rect2[2] / 2, rect2[1] + rect2[3] / 2, arrow_actor);
      scene_arrows.addSprite(s);
      rect2 = s.Bounds;

      // The backing rectangle is GRID_SIZE larger than the arrow sprite, with half of that on each
      // side, and filled with the pad color.
      rect = new DrawableRect(rect2[0] - MenuMovie.GRID_SIZE / 2, rect2[1] - MenuMovie.GRID_SIZE / 2, rect2[2] + MenuMovie.GRID_SIZE, rect2[3] + MenuMovie.GRID_SIZE);
      rect.Color = movie.PadColor;
      scene.addSprite(new Sprite(new Actor(rect)));

      // The stroke width is a twelfth of the grid size with a minimum of 1. For example, GRID_SIZE
      // 48 gives 4, and GRID_SIZE 10 gives 0, which becomes 1.
      int stroke_width = (MenuMovie.GRID_SIZE / 12 == 0) ? 1 : MenuMovie.GRID_SIZE / 12;

      rect2 = rect.Bounds;
      DrawableRect rect3 = new DrawableRect(rect2[0], rect2[1], rect2[2], rect2[3]);
      rect3.Fill = false;
      rect3.Color = movie.BorderColor;
      rect3.StrokeWidth = stroke_width;
      scene.addSprite(new Sprite(new Actor(rect3)));

      // The second outline sits one stroke width outside the border, so the two strokes draw next
      // to each other rather than on top of each other.
      rect3 = new DrawableRect(rect2[0] - stroke_width, rect2[1] - stroke_width, rect2[2] + stroke_width * 2, rect2[3] + stroke_width * 2);
      rect3.Fill = false;
      rect3.Color = movie.OutlineColor;
      rect3.StrokeWidth = stroke_width;
      scene.addSprite(new Sprite(new Actor(rect3)));
    }

    /// <summary>
    /// The order matters here. The scene is killed first, then the score is inserted and saved, so
    /// the following display can flash the new row from index_last_score. A save failure is only
    /// logged, and the new entry stays in memory.
    /// </summary>
    internal void endStateRegisterScore(String name)
    {

      HighscoreAgent.default_name = name;

      movie.current_scene.kill();
      index_last_score = insertScore(name, r_game, r_score);
      try
      {
        saveScores();
      }
      catch (Exception e)
      {
        MEAT.Platform.Debug(e.ToString());
        System.Console.Write(e.StackTrace);
      }

      // With no observer, control goes straight to the list screen. Otherwise the observer decides
      // what comes next.
      if (observer == null)
      {
        movie.initSceneDisplayHighscores(false);
        movie.autoRemoveHighscores();
      }
      else
      {
        observer.timerEvent(this, EVENT_REGISTER_SCORE);
      }

      text_entry.Dispose();
      MEAT.Platform.Debug("SHOWING INTERSTITIAL ON LEAVING HIGHSCORES");
      MEAT.Platform.Ads.ShowInterstitial(true, true, true);
    }

    /// <summary>
    /// Registers a score for game 0 without any name-entry scene, truncating the name the same way
    /// the DefaultName setter does.
    /// </summary>
    internal void submitScore(String name, int score)
    {
      if (name.Length > MAX_LETTERS)
        name = name.Substring(0, MAX_LETTERS);

      HighscoreAgent.default_name = name;

      index_last_score = insertScore(name, 0, score);
      try
      {
        saveScores();
      }
      catch (Exception e)
      {
        MEAT.Platform.Debug(e.ToString());
        System.Console.Write(e.StackTrace);
      }
    }

    private void cancelRegisterScore()
    {

      movie.current_scene.kill();
      if (observer == null)
      {
        movie.setScene(SCENE_MAIN_MENU);
        if (MenuMovie.N_GAMES > 1)
          movie.addOptions();
      }
      else
      {
        observer.timerEvent(this, EVENT_CANCEL_REGISTER_SCORE);
      }

    }

    /// <summary>
    /// Finds the first slot whose score is less than or equal to the new one, so a tie places the
    /// new entry above the old one. Example: [1000, 750, 500, 250] with 500 gives slot 2. The
    /// entries from slot 2 down shift one place, the old 250 drops off, and the result is [1000,
    /// 750, 500 (new), 500]. It returns -1 and changes nothing when every entry is higher.
    /// </summary>
    private int insertScore(String name, int game, int score)
    {

      index_last_score = -1;
      for (int i = 0; i < n_scores; i++)
      {
        if (scores[game][i] <= score)
        {
          index_last_score = i;
          break;
        }
      }

      if (index_last_score == -1)
        return -1;

      for (int i = n_scores - 1; i > index_last_score; i--)
      {
        scores[game][i] = scores[game][i - 1];
        names[game][i] = names[game][i - 1];
      }

      scores[game][index_last_score] = score;
      names[game][index_last_score] = name;

      return index_last_score;
    }

    /// <summary>
    /// Without accept_equals, a score that ties an entry held by a player is refused at once.
    /// Otherwise it qualifies if any slot is lower, or, with accept_equals, equal. Example: [1000,
    /// 500 (player), 250] with 500 and accept_equals false gives false. With a default entry at
    /// 500, the 250 slot still gives true.
    /// </summary>
    public virtual bool isHighscore(int game, int score, bool accept_equals)
    {

      if (!accept_equals)
      {
        for (int i = 0; i < n_scores; i++)
        {
          if (scores[game][i] == score && !names[game][i].Equals(anonymous))
            return false;
        }
      }

      for (int i = 0; i < n_scores; i++)
      {
        if (scores[game][i] < score || (accept_equals && scores[game][i] == score))
        {
          return true;
        }
      }
      return false;
    }

    public Scene initStateDisplay(int game)
    {

      state = STATE_DISPLAY;

      Scene scene = new Scene(0, 0, Movie.width, Movie.height);
      scene.BgColor = movie.PadColor;

      movie.addHighscoreBackground(scene);

      int top = Movie.height;

      int bottom = MenuMovie.GRID_SIZE;

      DrawableGraphicalText tmp, tmp2;

      tmp = new DrawableGraphicalText(font, this.score_format, "0000000", null);
      tmp2 = new DrawableGraphicalText(font, this.name_format, max_name, null);

      MEATRectangle rect = tmp2.Bounds;
      // Each row image is two maximum name widths plus the gap. The score is drawn from just right
      // of center and the name ends just left of center.
      int maxWidth = rect.IntWidth * 2 + H_SPACING;
      int height = rect.IntHeight;

      int spacing_y = MenuMovie.GRID_SIZE / 6;

      // Row 0 is the title, so there is one more image than slots. Row i shows slot i - 1.
      images = new Image[n_scores + 1];

      for (int i = 0; i <= n_scores; i++)
      {

        if (i > 0)
        {
          // Scores are formatted to 7 digits, the same width as the "0000000" text used for
          // measuring.
          tmp.Text = Movie.intToString(scores[game][i - 1], 7);
          tmp2.Text = names[game][i - 1];
        }
        else
        {
          if (movie.language_id == LANGUAGE_THAI)
          {
            tmp.Text = " ";
          }
          else
          {
            tmp.Text = movie.HighscoreTitle;
          }
        }

        Image img = Movie.CreateImage(maxWidth, height, 0);
        Graphics g = img.Graphics;
        images[i] = img;

        g.BeginRendering();

        if (i > 0)
        {
          tmp.draw(g, img.Width / 2 + H_SPACING / 2, 0);
          tmp2.draw(g, img.Width / 2 - H_SPACING / 2, 0);
        }
        else
        {
          tmp.draw(g, img.Width / 2 - tmp.Bounds[2] / 2, 0);
        }
        g.EndRendering();

        Sprite scoreSprite = new Sprite(new Actor(img));
        scoreSprite.loc[0] = (Movie.width / 2);
        // Every row starts at or below the bottom edge. A Bounce with negative vertical velocity
        // and a minimum limit of bottom moves it to its resting place.
        scoreSprite.Top = top;

        if (index_last_score >= 0 && i - 1 == index_last_score)
        {
          scoreSprite.flash(6);
          // Cleared after use so the new entry flashes only on the first display after it was
          // inserted.
          index_last_score = -1;
        }

        LegacyMotion bounce = new Bounce(scoreSprite, Directions.Vertical);
        bounce.setProperty(LegacyMotion.MIN_LIMIT, bottom);
        bounce.setProperty(LegacyMotion.MODE, LegacyMotion.STOP);
        bounce.setProperty(Bounce.MAX_BOUNCES, 0);
        bounce.setProperty(LegacyMotion.VELOCITY, -MenuMovie.GRID_SIZE / 2);
        scoreSprite.VMotion = bounce;

        scene.addSprite(scoreSprite);

        // The title row gets four times the normal gap below it. For example, with GRID_SIZE 48,
        // spacing_y is 8, so 32 follows the title and 8 follows each later row.
        top += img.Height + (i == 0 ? spacing_y * 4 : spacing_y);
        bottom += img.Height + (i == 0 ? spacing_y * 4 : spacing_y);
        // Only the start position gets this extra third of a grid per row. Lower rows therefore
        // begin further below their targets than upper rows.
        top += MenuMovie.GRID_SIZE / 3;
      }

      return scene;
    }

    /// <summary>
    /// Frees the row images made by initStateDisplay. It needs a preceding call, because images is
    /// null until then and after this call.
    /// </summary>
    public void flushImages()
    {
      foreach (Image img in images)
        img.Dispose();
      images = null;
    }

    private void loadScores()
    {
      // Read order: the default name, then for each game and each slot an Int32 score followed by
      // a string name. This has to stay in step with saveScores.
      BinaryReader file = new BinaryReader(MEAT.Platform.ReadFromStorage(FILENAME));

      try
      {
        default_name = file.ReadString();

        for (int i = 0; i < n_games; i++)
        {
          for (int k = 0; k < n_scores; k++)
          {
            scores[i][k] = file.ReadInt32();
            names[i][k] = file.ReadString();
          }
        }
        file.Close();
      }
      catch (Exception e)
      {
        if (file != null) file.Close();
        // Rethrown so the constructor falls back to initScores.
        throw e;
      }
    }

    private void saveScores()
    {

      // The data is built in memory and handed to MenuMovie.saveGame in one piece.
      // MemoryStream.ToArray still works after the writer has closed the stream.
      MemoryStream o = new MemoryStream();
      BinaryWriter file = new BinaryWriter(o);

      file.Write(default_name);

      for (int i = 0; i < n_games; i++)
      {
        for (int k = 0; k < n_scores; k++)
        {
          file.Write(scores[i][k]);
          file.Write(names[i][k]);
        }
      }
      file.Close();

      MenuMovie.saveGame(FILENAME, o.ToArray());
    }

    public virtual void spriteDied(Sprite sprite) { }
    public virtual void spriteChangedActor(Sprite sprite, Actor actor) { }
    public virtual void addToWorld(Sprite sprite, Object world) { }
    public virtual bool update(Sprite sprite)
    {
      short _register = ID_REGISTER;
      // Only the register scene's updates drive auto-repeat. Up and down repeat while a key or a
      // touch hotspot is held.
      if (sprite.ID == _register)
      {
        if (movie.keyHeld(KEY_UP) || held_up)
        {
          auto_repeat++;
          if (auto_repeat == INPUT_AUTO_REPEAT)
          {
            text_entry.keyDown(KEY_UP);
            auto_repeat = 0;
          }
        }
        else if (movie.keyHeld(KEY_DOWN) || held_down)
        {
          auto_repeat++;
          if (auto_repeat == INPUT_AUTO_REPEAT)
          {
            text_entry.keyDown(KEY_DOWN);
            auto_repeat = 0;
          }
        }
        else
          auto_repeat = 0;
      }
      return true;
    }
    public virtual bool doCollisionDetection(Sprite sprite) { return true; }
    public virtual bool motionEvent(Sprite sprite, Motion motion, Actions action) { return true; }
    public virtual void timerEvent(Sprite sprite, int id) { }
    public virtual bool pointerEvent(Sprite sprite, PointerEvent pe, int event_type, int x, int y)
    {

      // The held flags are cleared on each pointer event, so they stay set only while events keep
      // arriving for a hotspot.
      held_left = held_right = held_up = held_down = false;

      validateDoneButton();

      switch (sprite.ID)
      {
        case ID_DONE:
          if (event_type == POINTER_CLICK_UP)
          {
            endStateRegisterScore(text_entry.Word);
            return true;
          }
          break;
        case ID_CANCEL:
          if (event_type == POINTER_CLICK_UP)
          {
            cancelRegisterScore();
            return true;
          }
          break;
        case ID_HOTSPOT_LEFT:
          // A click-up moves once right away and also marks the direction as held. A held event
          // only marks it, and any repeat is left to update.
          if (event_type == POINTER_CLICK_UP)
          {
            text_entry.keyDown(KEY_LEFT);
            held_left = true;
            return true;
          }
          else if (event_type == POINTER_HELD)
          {
            held_left = true;
            return true;
          }
          break;
        case ID_HOTSPOT_RIGHT:
          if (event_type == POINTER_CLICK_UP)
          {
            text_entry.keyDown(KEY_RIGHT);
            held_right = true;
            return true;
          }
          else if (event_type == POINTER_HELD)
          {
            held_right = true;
            return true;
          }
          break;
        case ID_HOTSPOT_UP:
          if (event_type == POINTER_CLICK_UP)
          {
            text_entry.keyDown(KEY_UP);
            held_up = true;
            return true;
          }
          else if (event_type == POINTER_HELD)
          {
            held_up = true;
            return true;
          }
          break;
        case ID_HOTSPOT_DOWN:
          if (event_type == POINTER_CLICK_UP)
          {
            text_entry.keyDown(KEY_DOWN);
            held_down = true;
            return true;
          }
          else if (event_type == POINTER_HELD)
          {
            held_down = true;
            return true;
          }
          break;

      }
      return true;
    }
  }
}
