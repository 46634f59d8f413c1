/*
 * Implements a one-line text field for key-driven devices, where digit keys cycle through rows of
 * letters and up/down steps through a flat list of characters. Typed characters collect in a fixed
 * char array whose last used slot is the one being edited. keyDownEvent sends keys to switchChar,
 * switchCharCursor, nextChar and deleteChar, which share text_entry, text_entry_length,
 * current_char and the rotation indices, and then redraw or schedule a timed NEXT_CHAR. The
 * constructor makes the object its own observer, so timed events return through timerEvent.
 * updateTextEntry renders two frames, one with and one without the edit slot, and the actor
 * alternates them so that slot blinks.
 */
using com.alremex.meat.gameutil;
using com.alremex.meat.motion;
using System;
using System.Text;
namespace com.alremex.meat.gameutil
{
    using com.alremex.meat;
    using com.alremex.meat.java;
    /// <summary>
    /// Simple text input widget that support dpad and keypad controls (numerals only, alphanumeric, alphabet).
    /// The "select" action moves the cursor to the next character.
    /// 
    /// If "auto_complete" is false (default), entry stops at the maximum word length.
    /// If you set it to true, filling the last character completes the word and the text entry is reset.
    /// 
    /// The parent can get the entered text by reading Word and set a new (default) text by setting Word.
    /// 
    /// Setting Word to null or an empty string clears the text entry.
    /// </summary>
    public class TextEntry : Scene, SpriteObserver, UIComponent, IDisposable
    {

        /// <summary>
        /// Marks an empty edit slot. setDefaultChar changes it per mode ('0' for NUMERALS, 'a' for
        /// ALPHANUMERIC, '_' otherwise), so it is a field and not a constant.
        /// </summary>
        private char CURSOR_CHAR = '_';

        /// <summary>
        /// Values for Mode; each one selects its own char_rotations and char_cursor_rotations
        /// tables.
        /// </summary>
        public const int NUMERALS = 0;
        public const int ALPHABET = 1;
        public const int ALPHANUMERIC = 2;

        /// <summary>
        /// Use 0-9 key of input device to select characters.
        /// 
        /// This is the standard keypad input mode which is normally used on mobile phones.
        /// </summary>
        public const int INPUTMODE_KEYPAD = 0;

        /// <summary>
        /// Use the up/down keys to cycle through the characters.
        /// </summary>
        public const int INPUTMODE_CURSOR = 1;

        /// <summary>
        /// Use both keypad and up/down keys to input character.
        /// </summary>
        public const int INPUTMODE_ALL = 2;

        /// <summary>
        /// Starts at 0 (INPUTMODE_KEYPAD), so up/down do nothing until InputMode is set.
        /// </summary>
        private int input_mode;

        /// <summary>
        /// Indicates that more Alphabetic and symbol input characters is available.
        /// </summary>
        public bool special_characters;

        /// <summary>
        /// When enabled, holding a numeric key jumps to the numeral of that key.
        /// </summary>
        private bool numeric_shortcut;

        /// <summary>
        /// Values for DisplayMode; any value other than DISPLAY_NORMAL draws stars for every slot
        /// except the edit slot.
        /// </summary>
        public const byte DISPLAY_NORMAL = 1;
        public const byte DISPLAY_PASSWORD = 2;

        /// <summary>
        /// Event id passed to parent.timerEvent when select is pressed.
        /// </summary>
        public const byte EVENT_SELECT = 127;

        /// <summary>
        /// States held in text_entry_mode. NEXT_CHAR and WORD_COMPLETE are also timed-event ids
        /// handled in timerEvent, and keyDownEvent accepts keys only in EDIT.
        /// </summary>
        private const byte TEXT_ENTRY = 1;
        private const byte NEXT_CHAR = 2;
        private const byte WORD_COMPLETE = 3;
        private const byte EDIT = 4;

        /// <summary>
        /// When true, filling the last slot calls wordComplete, which shows the whole word and
        /// clears the entry on the next WORD_COMPLETE tick.
        /// </summary>
        public bool auto_complete;

        /// <summary>
        /// Receives EVENT_SELECT through timerEvent when select is active.
        /// </summary>
        private SpriteObserver parent;

        private int text_entry_mode;

        /// <summary>
        /// Sentinels for current_char that lie outside the row indices 0 to 9. ANY_CHAR means no
        /// key is cycling, so the next key starts a fresh character in the edit slot.
        /// </summary>
        private const int START_CHAR = 65535;
        private const int ANY_CHAR = 65534;
        private MEATColor bg_color_focus;
        private MEATColor bg_color;

        private Actor text_entry_actor;
        /// <summary>
        /// Frame 0 shows the edit slot and frame 1 hides it.
        /// </summary>
        private Drawable[] text_entry_anim;
        private int max_word_length;
        /// <summary>
        /// Number of trailing slots drawn. When it is smaller than max_word_length, the earlier
        /// characters scroll out of view on the left.
        /// </summary>
        private int display_length;
        /// <summary>
        /// Slots 0 to text_entry_length - 1 are in use and the last of them is the edit slot;
        /// unused slots hold '\0'.
        /// </summary>
        private char[] text_entry;
        /// <summary>
        /// Index within char_rotations[current_char] of the character now shown in the edit slot.
        /// </summary>
        private int char_rotation;
        /// <summary>
        /// Index into char_cursor_rotations used by the up/down keys.
        /// </summary>
        private int char_cursor_rotation;
        /// <summary>
        /// Rows indexed by key: rows 0 to 7 belong to keys 2 to 9, row 8 to key 1 and row 9 to key
        /// 0.
        /// </summary>
        private char[][] char_rotations;
        private char[] char_cursor_rotations;
        private Image text_entry_image1;
        private Image text_entry_image2;
        private DrawableImage d_image1;
        private DrawableImage d_image2;
        private DrawableGraphicalText d_text1;
        private DrawableGraphicalText d_text2;
        private DrawableRect drect_background;
        private ParagraphFormat format;
        private const int LEFT_PADDING = 3;
        private const int RIGHT_PADDING = 4;
        private int width_space;
        private bool focus;
        /// <summary>
        /// Horizontal start for drawing text; it is set only for HAlignment 2, as half the image
        /// width.
        /// </summary>
        private int x_offset;
        private bool select_active;
        /// <summary>
        /// One star per slot of capacity, cut to length by updateTextEntry in password display.
        /// </summary>
        private string password;

        public TextEntry(SpriteObserver parent, GraphicalFont font, ParagraphFormat format, MEATColor bg_color_focus, int max_word_length, int[] padding)
            : this(parent, font, format, bg_color_focus, max_word_length, max_word_length, padding)
        {
        }

        private int mode = ALPHABET;
        private int display_mode = DISPLAY_NORMAL;
        /// <summary>
        /// Count of used slots including the edit slot; initTextEntry sets it to 1 and it never
        /// goes below that.
        /// </summary>
        private int text_entry_length = 1;

        /// <summary>
        /// Indicates the char the user is working on but not confirmed 
        /// Or  
        /// Indicates the char position of an char that nedes to be pressed down to input in non-special char input mode.
        /// </summary>
        private int current_char = START_CHAR;

        /// <summary>
        /// Milliseconds a digit must be held before update applies the numeric shortcut.
        /// </summary>
        private int shortcut_delay = 500;

        /// <summary>
        /// Sizes each frame image to display_length cells, each as wide as "m" plus the format
        /// spacing, plus one pixel. For example, width 8 and spacing 1 with display_length 5 give
        /// 46 pixels. When padding is not null, its four values grow the text sprite bounds by
        /// left, top, right and bottom to form the background rectangle.
        /// </summary>
        public TextEntry(SpriteObserver parent, GraphicalFont font, ParagraphFormat format, MEATColor bg_color_focus, int display_length, int max_word_length, int[] padding)
        {
            this.format = format;
            this.parent = parent;
            this.max_word_length = max_word_length;
            text_entry = new char[max_word_length];
            // Set to full capacity so that initTextEntry clears every slot of the new array before
            // it shrinks the length to 1.
            text_entry_length = max_word_length;
            this.display_length = display_length;
            this.bg_color_focus = bg_color_focus;
            bg_color = MEATColor.Red;
            this.focus = false;
            width_space = font.getWidth("m", format);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < max_word_length; i++)
            {
                sb.Append('*');
            }
            password = sb.ToString();
            // Must run before initTextEntry, which writes the CURSOR_CHAR chosen by setDefaultChar
            // into slot 0.
            Mode = ALPHABET;
            // Sends this scene's timed events to this object's timerEvent, where NEXT_CHAR and
            // WORD_COMPLETE are handled.
            this.observer = this;

            text_entry_image1 = Movie.CreateImage((width_space + format.Spacing) * display_length + 1, font.Ascent + font.Descent, 0);
            text_entry_image2 = Movie.CreateImage((width_space + format.Spacing) * display_length + 1, font.Ascent + font.Descent, 0);
            d_image1 = new DrawableImage(text_entry_image1);
            d_image2 = new DrawableImage(text_entry_image2);

            d_text1 = new DrawableGraphicalText(font, format, "", null);
            d_text2 = new DrawableGraphicalText(font, format, "", null);

            text_entry_actor = new Actor(false);
            text_entry_anim = new Drawable[2];
            initTextEntry();

            // With HAlignment 2, text is drawn from the image middle through x_offset; otherwise
            // the drawables are offset by half their own size.
            if (format.HAlignment == 2)
            {
                x_offset = text_entry_image1.Width / 2;
            }
            else
            {
                d_image1.offset(text_entry_image1.Width / 2, text_entry_image1.Height / 2);
                d_image2.offset(text_entry_image2.Width / 2, text_entry_image2.Height / 2);
            }
            // Created before updateTextEntry, which sets its colour. It is replaced below once the
            // sprite bounds are known.
            drect_background = new DrawableRect();
            updateTextEntry();
            text_entry_actor.Anim = text_entry_anim;

            Sprite text_entry_sprite = new Sprite(text_entry_actor);

            if (padding != null)
            {
                MEATRectangle bounds = text_entry_sprite.Bounds;
                drect_background = new DrawableRect(Movie.Round(bounds[0] - padding[0]), Movie.Round(bounds[1] - padding[1]),
                    Movie.Round(bounds[0] + bounds[2] + padding[2] + padding[0]), Movie.Round(bounds[3] + bounds[1] + padding[3] + padding[1]));
                drect_background.Color = bg_color;
                addSprite(new Sprite(new Actor(drect_background)));
            }
            else
            {
                drect_background = new DrawableRect();
            }
            addSprite(text_entry_sprite);
            // Two frames at frame rate 2 make the edit slot blink.
            text_entry_actor.FrameRate = 2;
        }

        /// <summary>
        /// Enables the numeric shortcuts: holding a numeric key jumps to the numeral of that key.
        /// </summary>
        /// <param name="movie">The movie whose held keys are checked.</param>
        virtual public void enableNumericShortcuts(Movie movie)
        {
            // Kept so update can poll which keys are held.
            this.movie = movie;
            this.numeric_shortcut = true;
        }


        public override MEATColor BgColor
        {
            set
            {
                bg_color = value;
                updateTextEntry();
            }
        }

        virtual public MEATColor BgColorFocus
        {
            set
            {
                bg_color_focus = value;
                updateTextEntry();
            }
        }

        virtual public int DisplayMode
        {
            set
            {
                display_mode = value;
            }
        }

        /// <summary>
        /// Chooses the key rows and the cursor list for a mode, then resets the default and cursor
        /// characters through setDefaultChar. NUMERALS and ALPHABET set special_characters, while
        /// ALPHANUMERIC leaves it as it was. Any unknown value gets the ALPHABET tables.
        /// </summary>
        virtual public int Mode
        {
            set
            {
                if (value == NUMERALS)
                {
                    special_characters = true;
                    char_rotations = new char[][] { new char[]{'2'}, new char[]{'3'}, new char[]{'4'},
             new char[]{'5'}, new char[]{'6'}, new char[]{'7'}, new char[]{'8'}, new char[]{'9'},
             new char[]{'1'}, new char[]{'0'} };
                    char_cursor_rotations = new char[]{ '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
                }
                else if (value == ALPHANUMERIC)
                {
                    char_rotations = new char[][] { new char[]{'a', 'b', 'c', '2'}, new char[]{'d', 'e', 'f', '3'}, new char[]{'g', 'h', 'i', '4'},
             new char[]{'j', 'k', 'l', '5'}, new char[]{'m', 'n', 'o', '6'}, new char[]{'p', 'q', 'r', 's', '7'}, new char[]{'t', 'u', 'v', '8'},
             new char[]{'w', 'x', 'y', 'z', '9'}, new char[]{'.', '@', '*', '#', '=', '_', '1'}, new char[]{'0'} };
                    char_cursor_rotations = new char[]{ 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n',
             'o', 'p', 'q', 'r', 's', 't', 'u', 'v', 'w', 'x', 'y', 'z', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
                }
                else
                {
                    special_characters = true;
                    char_rotations = new char[][] { new char[]{'a', 'b', 'c'}, new char[]{'d', 'e', 'f'}, new char[]{'g', 'h', 'i'},
             new char[]{'j', 'k', 'l'}, new char[]{'m', 'n', 'o'}, new char[]{'p', 'q', 'r', 's'}, new char[]{'t', 'u', 'v'},
             new char[]{'w', 'x', 'y', 'z'}, new char[]{'@', '.', '*', '#', '=', '-'}, new char[]{'0'} };
                    char_cursor_rotations = new char[]{ 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n',
             'o', 'p', 'q', 'r', 's', 't', 'u', 'v', 'w', 'x', 'y', 'z', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
             '@', '.', '*', '#', '=', '-' };
                }
                mode = value;
                setDefaultChar();
            }
        }

        /// <summary>
        /// Picks the row and rotation that nextChar commits when an empty slot is skipped. In
        /// NUMERALS this is row 9, giving '0', and in ALPHANUMERIC row 0 at index 0, giving 'a'.
        /// Otherwise it is row 8 at index 5, giving '-'. char_cursor_rotation is set to the
        /// matching entry of the cursor list.
        /// </summary>
        virtual public void setDefaultChar()
        {
            switch (mode)
            {
                case NUMERALS:
                    current_char = 9;
                    char_rotation = 0;
                    char_cursor_rotation = 0;
                    CURSOR_CHAR = '0';
                    break;
                case ALPHANUMERIC:
                    current_char = 0;
                    char_rotation = 0;
                    char_cursor_rotation = 0;
                    CURSOR_CHAR = 'a';
                    break;
                default:
                    current_char = 8;
                    char_rotation = 5;
                    char_cursor_rotation = char_cursor_rotations.Length - 1;
                    CURSOR_CHAR = '_';
                    break;
            }
        }

        /// <summary>
        /// Restarts the blink and redraws in the focus colour.
        /// </summary>
        virtual public void getFocus()
        {
            focus = true;
            text_entry_actor.thaw();
            updateTextEntry();
            drect_background.Color = bg_color_focus;
        }

        /// <summary>
        /// Commits any character still cycling, then stops the blink on a fixed frame. Frame 0
        /// shows every slot when the buffer is full and its last slot holds a real character;
        /// otherwise frame 1 hides the trailing cursor slot.
        /// </summary>
        virtual public void loseFocus()
        {
            focus = false;
            if (current_char != ANY_CHAR)
            {
                nextChar();
            }
            if (text_entry_length == max_word_length && text_entry[text_entry_length - 1] != CURSOR_CHAR)
            {
                text_entry_actor.Frame = 0;
            }
            else
            {
                text_entry_actor.Frame = 1;
            }
            text_entry_actor.freeze();

            cancelTimedEvents();

            updateTextEntry();
            drect_background.Color = bg_color;
        }


        /// <summary>
        /// Event id 0 matches no case in timerEvent, so the tick scheduled here does nothing when
        /// it fires.
        /// </summary>
        private void cancelTimedEvents()
        {
            // cancel next_char, word_complete timers
            setTimedEvent(1, 0);
        }


        /// <summary>
        /// Only the field changes; text_entry and password keep the size given to the constructor.
        /// </summary>
        virtual public int MaxWordLength
        {
            set
            {
                max_word_length = value;
            }
        }

        public override void keyDown(int k)
        {
            keyDownEvent(k);
        }

        /// <summary>
        /// No key-up handling; the key is always reported as unhandled.
        /// </summary>
        virtual public bool keyUpEvent(int k)
        {
            return false;
        }

        virtual public bool Active
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// When true, fire (except from key 5) or COMMAND_RIGHT in keyDownEvent also sends
        /// EVENT_SELECT to the parent.
        /// </summary>
        virtual public bool SelectActive
        {
            set
            {
                this.select_active = value;
            }
        }

        /// <summary>
        /// update the numeric_shortcut when it is enabled
        /// </summary>
        public override bool update()
        {
            // START_CHAR and ANY_CHAR lie past the key rows: no key is cycling then.
            if (!numeric_shortcut || !focus || current_char < 0 || current_char >= char_rotations.Length)
            {
                return true;
            }
            // Any held digit counts, not only the key whose row is cycling.
            if (movie.keyHeld(KeyStatus.KEY_NUM0) || movie.keyHeld(KeyStatus.KEY_NUM1) || movie.keyHeld(KeyStatus.KEY_NUM2) ||
                movie.keyHeld(KeyStatus.KEY_NUM3) || movie.keyHeld(KeyStatus.KEY_NUM4) || movie.keyHeld(KeyStatus.KEY_NUM5) ||
                movie.keyHeld(KeyStatus.KEY_NUM6) || movie.keyHeld(KeyStatus.KEY_NUM7) || movie.keyHeld(KeyStatus.KEY_NUM8) ||
                movie.keyHeld(KeyStatus.KEY_NUM9))
            {
                // Fires once the time since the last keyDownEvent passes shortcut_delay. For
                // example, a press at 1000 ms and an update at 1600 ms with a 500 ms delay
                // triggers it.
                if (DateTimeHelperClass.CurrentUnixTimeMillis() - last_keydown > shortcut_delay)
                {
                    int current_char_backup = current_char;
                    // One below the last index, so the increment in switchChar lands on the row's
                    // last character. In an ALPHANUMERIC row {'a','b','c','2'}, index 2 becomes 3,
                    // which gives '2'.
                    char_rotation = char_rotations[current_char_backup].Length - 2;
                    switchChar(current_char_backup);
                    // Makes the elapsed time negative, so the shortcut fires once per key press
                    // until keyDownEvent stamps a new time.
                    last_keydown = long.MaxValue;
                    // Commits the numeral on the next tick instead of waiting for the usual 24.
                    setTimedEvent(1, NEXT_CHAR);
                }
            }
            return true;
        }

        /// <summary>
        /// Time of the last accepted key press, in milliseconds; update compares it with
        /// shortcut_delay.
        /// </summary>
        private long last_keydown = 0;

        /// <summary>
        /// support some of the default key operation
        /// </summary>
        virtual public bool keyDownEvent(int k)
        {
            // Keys are ignored while a completed word is shown, until timerEvent returns to EDIT.
            if (text_entry_mode != EDIT)
            {
                return false;
            }

            last_keydown = DateTimeHelperClass.CurrentUnixTimeMillis();

            int action = Movie.movie.getGameAction(k);

            // A left or right action that does not come from key 4 or 6 is rewritten to star
            // (delete) or pound (next character). Keys 4 and 6 therefore still type on devices
            // that map them to directions.
            if (action == KeyStatus.KEY_STROKE_LEFT && k != KeyStatus.KEY_NUM4)
            {
                // emulate LEFT KEY and RIGHT KEY
                k = KeyStatus.KEY_STAR;
            }
            else if (action == KeyStatus.KEY_STROKE_RIGHT && k != KeyStatus.KEY_NUM6)
            {
                k = KeyStatus.KEY_POUND;
            }
            else if (select_active)
            {
                // FIRE and COMMAND_RIGHT raise EVENT_SELECT, except from KEY_NUM5, which keeps
                // typing. Handling then carries on below.
                if ((action == Movie.FIRE && k != KeyStatus.KEY_NUM5) || k == Movie.COMMAND_RIGHT)
                {
                    parent.timerEvent(this, EVENT_SELECT);
                }
            }

            // Pound and star are handled before the input-mode checks, so they work in every input
            // mode.
            switch (k)
            {
                case KeyStatus.KEY_POUND:
                    nextChar();
                    updateTextEntry();
                    return true;
                case KeyStatus.KEY_STAR:
                // KEY_DELETE also deletes.
                case Movie.KEY_DELETE:
                    deleteChar();
                    updateTextEntry();
                    return true;
            }
            // Each keypad case returns before the cursor block. In INPUTMODE_ALL, a digit that the
            // device also maps to up or down therefore types instead of stepping.
            if (input_mode == INPUTMODE_ALL || input_mode == INPUTMODE_KEYPAD)
            {
                switch (k)
                {
                    case KeyStatus.KEY_NUM1:
                        // Key 1 opens the symbol row when special_characters is set; otherwise it
                        // deletes.
                        if (special_characters)
                        {
                            switchChar(8);
                        }
                        else
                        {
                            deleteChar();
                            updateTextEntry();
                        }
                        return true;
                    case KeyStatus.KEY_NUM2:
                        switchChar(0);
                        return true;
                    case KeyStatus.KEY_NUM3:
                        switchChar(1);
                        return true;
                    case KeyStatus.KEY_NUM4:
                        switchChar(2);
                        return true;
                    case KeyStatus.KEY_NUM5:
                        switchChar(3);
                        return true;
                    case KeyStatus.KEY_NUM6:
                        switchChar(4);
                        return true;
                    case KeyStatus.KEY_NUM7:
                        switchChar(5);
                        return true;
                    case KeyStatus.KEY_NUM8:
                        switchChar(6);
                        return true;
                    case KeyStatus.KEY_NUM9:
                        switchChar(7);
                        return true;
                    case KeyStatus.KEY_NUM0:
                        // Key 0 types only in NUMERALS and ALPHANUMERIC; in ALPHABET it is used up
                        // without effect.
                        if (mode == NUMERALS || mode == ALPHANUMERIC)
                        {
                            switchChar(9);
                        }
                        return true;
                }
            }
            // Up and down step through the flat cursor list and ignore the key rows.
            if (input_mode == INPUTMODE_ALL || input_mode == INPUTMODE_CURSOR)
            {
                switch (action)
                {
                    case KeyStatus.KEY_STROKE_UP:
                        switchCharCursor(1);
                        return true;
                    case KeyStatus.KEY_STROKE_DOWN:
                        switchCharCursor(-1);
                        return true;
                }
            }
            // Unhandled keys return false so the caller can act on them.
            return false;
        }

        /// <summary>
        /// Redraws both frame images from text_entry, showing only the last display_length slots.
        /// With text_entry_length 7 and display_length 5, frame 0 shows slots 2 to 6 and frame 1
        /// shows slots 2 to 5.
        /// </summary>
        virtual public void updateTextEntry()
        {
            Graphics g = text_entry_image1.Graphics;
            g.BeginRendering();
            if (focus)
            {
                g.SetColor(bg_color_focus);
                drect_background.Color = bg_color_focus;
            }
            else
            {
                g.SetColor(bg_color);
                drect_background.Color = bg_color;
            }

            g.FillRect(0, 0, text_entry_image1.Width, text_entry_image1.Height);
            if (display_mode == (DISPLAY_NORMAL))
            {
                d_text1.Text = new string(text_entry,
Math.Max(0, text_entry_length - display_length), Math.Min(text_entry_length, display_length));
            }
            else
            {
                // In password display, earlier slots are drawn as stars and only the edit-slot
                // character is drawn as typed.
                d_text1.Text = password.Substring(Math.Max(0, text_entry_length - display_length), Math.Min(text_entry_length - 1, display_length - 1)) +
                        text_entry[text_entry_length - 1];
            }
            d_text1.draw(g, x_offset, 0);
            g.EndRendering();

            text_entry_anim[0] = d_image1;

            g = text_entry_image2.Graphics;
            g.BeginRendering();
            if (focus)
            {
                g.SetColor(bg_color_focus);
            }
            else
            {
                g.SetColor(bg_color);
            }
            g.FillRect(0, 0, text_entry_image2.Width, text_entry_image2.Height);
            if (display_mode == (DISPLAY_NORMAL))
            {
                d_text2.Text = new string(text_entry, Math.Max(0, text_entry_length - display_length), Math.Min(text_entry_length - 1, display_length - 1));
            }
            else
            {
                d_text2.Text = password.Substring(Math.Max(0, text_entry_length - display_length), Math.Min(text_entry_length - 1, display_length - 1));
            }
            // The shorter frame is shifted left by the difference of the two half widths, so the
            // remaining characters stay put while the last one blinks. Widths 50 and 42 give 25 -
            // 21 = 4.
            if (format.HAlignment == 2)
            {
                float width_diff = (int)(d_text1.Bounds[2] / 2.0f) - (int)(d_text2.Bounds[2] / 2.0f);
                d_text2.draw(g, x_offset - width_diff, 0);
            }
            else
            {
                d_text2.draw(g, x_offset, 0);
            }
            g.EndRendering();
            text_entry_anim[1] = d_image2;
            text_entry_actor.clearBounds();
        }

        /// <summary>
        /// Empties the entry to a single cursor slot with no key cycling, cancels pending ticks and
        /// returns to EDIT. Only the first text_entry_length slots are cleared.
        /// </summary>
        virtual public void initTextEntry()
        {
            for (int i = 0; i < text_entry_length; i++)
            {
                text_entry[i] = '\0';
            }
            text_entry_length = 1;
            text_entry[0] = CURSOR_CHAR;
            current_char = ANY_CHAR;
            text_entry_mode = EDIT;
            char_rotation = 0;
            cancelTimedEvents();
            text_entry_actor.thaw();
        }

        /// <summary>
        /// Commits the edit slot and opens a new cursor slot after it. A slot still holding
        /// CURSOR_CHAR is first filled with the mode default through setDefaultChar and switchChar,
        /// for example '-' in ALPHABET. When the buffer is full, it either completes the word
        /// (auto_complete) or keeps the length and sets current_char to ANY_CHAR, so the next key
        /// overwrites the last slot.
        /// </summary>
        private void nextChar()
        {
            if (text_entry[text_entry_length - 1] == CURSOR_CHAR)
            {
                setDefaultChar();
                switchChar(current_char);
            }
            if (text_entry[text_entry_length - 1] > '\0')
            {
                if (text_entry_length == max_word_length) // text_entry image is full
                {
                    if (auto_complete)
                    {
                        wordComplete();
                    }
                    else
                    {
                        current_char = ANY_CHAR;
                    }
                    return;
                }
                else
                {
                    current_char = ANY_CHAR;
                    char_rotation = 0;
                    char_cursor_rotation = 0;
                    // Resets the rotation indices for the mode. current_char is then forced back
                    // to ANY_CHAR because setDefaultChar sets it to a row index.
                    setDefaultChar();
                    current_char = ANY_CHAR;

                    text_entry_length++;
                    text_entry[text_entry_length - 1] = CURSOR_CHAR;
                }
            }
            // Drops the NEXT_CHAR tick that switchChar schedules when it fills an empty slot
            // above.
            cancelTimedEvents();

        }

        /// <summary>
        /// On an empty cursor slot with no key cycling, removes that slot and turns the previous
        /// character into the cursor, so "ab_" (length 3) becomes "a_" (length 2). Otherwise it
        /// only resets the edit slot to the cursor. With text_entry_length 1 nothing changes, even
        /// when slot 0 holds a character.
        /// </summary>
        private void deleteChar()
        {
            if (text_entry_length > 1) // word is not empty
            {
                if (current_char == ANY_CHAR && text_entry[text_entry_length - 1] == CURSOR_CHAR)
                {
                    text_entry[text_entry_length - 1] = '\0';
                    current_char = ANY_CHAR;
                    text_entry_length--;
                    text_entry[text_entry_length - 1] = CURSOR_CHAR;
                }
                else
                {
                    text_entry[text_entry_length - 1] = CURSOR_CHAR;
                    current_char = ANY_CHAR;
                }
                cancelTimedEvents();

            }
        }

        /// <summary>
        /// Moves char_cursor_rotation by n with wrap-around and writes that character into the edit
        /// slot. In ALPHABET (42 entries), stepping up from index 41 gives index 0, 'a'.
        /// current_char is left as it is.
        /// </summary>
        private void switchCharCursor(int n)
        {
            char_cursor_rotation += n;

            if (char_cursor_rotation < 0)
            {
                char_cursor_rotation += char_cursor_rotations.Length;
            }
            else if (char_cursor_rotation >= char_cursor_rotations.Length)
            {
                char_cursor_rotation -= char_cursor_rotations.Length;
            }
            text_entry[text_entry_length - 1] = char_cursor_rotations[char_cursor_rotation];
            updateTextEntry();

            // set state cooldown to 24 frames.. a second
            setTimedEvent(24, NEXT_CHAR);
        }

        /// <summary>
        /// Cycles the last character through the characters of key c.
        /// Pressing a different key first moves on to the next character position.
        /// </summary>
        private void switchChar(int c)
        {
            // A different key while one is cycling commits the slot and starts the new row at
            // index 0. In ALPHABET, key 2 twice gives 'b'; key 3 then commits 'b' and writes 'd'
            // into a new slot. When the buffer is full without auto_complete, nextChar is skipped
            // and the new key overwrites the last slot.
            if (c != current_char && current_char != ANY_CHAR)
            { // new key
                if (text_entry_length == max_word_length)
                { // image is full
                    if (auto_complete)
                    {
                        wordComplete();
                        return;
                    }
                }
                else
                {
                    nextChar();
                }
                char_rotation = 0;
                current_char = c;
            }
            else if (current_char == ANY_CHAR)
            { // first char is typed
                char_rotation = 0;
                current_char = c;
            }
            else if (text_entry[text_entry_length - 1] != CURSOR_CHAR)
            {
                // The same key again advances through its row; a slot still showing the cursor
                // gets the current index without advancing.
                char_rotation++;
            }

            // Wraps the index into the row, so index 4 in a 4-entry row becomes 0; a negative
            // index becomes the last entry.
            if (char_rotation > 0)
            {
                char_rotation %= char_rotations[current_char].Length;
            }
            else if (char_rotation < 0)
            {
                char_rotation = char_rotations[current_char].Length - 1;
            }
            text_entry[text_entry_length - 1] = char_rotations[current_char][char_rotation];
            updateTextEntry();

            // Single-character rows (all of NUMERALS, and key 0) commit on the next tick; longer
            // rows wait 24 ticks for a repeat press.
            if (char_rotations[c].Length == 1)
            {
                setTimedEvent(1, NEXT_CHAR);
            }
            else
            {
                setTimedEvent(24, NEXT_CHAR);
            }
        }

        /// <summary>
        /// Shows the whole word on frame 0 and blocks keys by leaving EDIT. The WORD_COMPLETE tick
        /// then makes timerEvent clear the entry and restore EDIT.
        /// </summary>
        private void wordComplete()
        {
            text_entry_actor.Frame = 0;
            text_entry_actor.freeze();
            setTimedEvent(1, WORD_COMPLETE);
            text_entry_mode = WORD_COMPLETE;
        }

        virtual public string Word
        {
            get
            {
                string word;
                // The edit slot is dropped while it still holds the cursor, so "ab_" returns "ab".
                if (text_entry[text_entry_length - 1] == CURSOR_CHAR || text_entry[text_entry_length - 1] == ANY_CHAR)
                {
                    word = new string(text_entry, 0, text_entry_length - 1);// trim off last char
                }
                else
                {
                    word = new string(text_entry, 0, text_entry_length);
                }
                return word;
            }

            // Copies value into the buffer and calls nextChar, which opens a cursor slot after it
            // unless the buffer is full. A value longer than the buffer capacity throws
            // IndexOutOfRangeException in the copy loop after the buffer has been cleared.
            set
            {
                if (value == null || value.Length == 0)
                {
                    initTextEntry();
                    return;
                }
                for (int i = 0; i < text_entry.Length; i++)
                {
                    text_entry[i] = '\0';
                }
                int new_length = value.Length;
                for (int i = 0; i < new_length; i++)
                {
                    text_entry[i] = value[i];
                }
                text_entry_length = new_length;
                nextChar();
                updateTextEntry();
            }
        }
        /// <summary>
        /// 0 = keypad, 1 = cursor_only 2 = cursor + keypad .
        /// </summary>
        virtual public int InputMode
        {
            set
            {
                input_mode = value;
            }
        }

        public virtual void spriteDied(Sprite sprite)
        {
        }

        public virtual void spriteChangedActor(Sprite sprite, Actor actor)
        {
        }

        public virtual void addToWorld(Sprite sprite, Object world)
        {
        }

        public virtual bool update(Sprite sprite)
        {
            return true;
        }

        public virtual bool doCollisionDetection(Sprite sprite)
        {
            return true;
        }

        public virtual bool motionEvent(Sprite sprite, Motion motion, Actions action)
        {
            return true;
        }

        /// <summary>
        /// NEXT_CHAR commits the pending character; WORD_COMPLETE resets the entry after a
        /// completed word. Any other id, such as the 0 from cancelTimedEvents, is ignored.
        /// </summary>
        public virtual void timerEvent(Sprite sprite, int event_id)
        {
            switch (event_id)
            {
                case NEXT_CHAR:
                    nextChar();
                    updateTextEntry();
                    break;
                case WORD_COMPLETE:
                    initTextEntry();
                    updateTextEntry();
                    text_entry_mode = EDIT;
                    break;
            }
        }

        public virtual bool pointerEvent(Sprite sprite, PointerEvent pe, int event_type, int x, int y)
        {
            return true;
        }

        private Movie movie;

        /// <summary>
        /// Releases both frame images; d_image1 and d_image2 still hold references to them.
        /// </summary>
        public void Dispose()
        {
            text_entry_image1.Dispose();
            text_entry_image2.Dispose();
        }
    }
}
