/*
 * Shows a label sprite followed by a numeric text sprite inside one scene, as used for scores and
 * counters in a HUD. All instances share one static font, paragraph format and vertical offset.
 * initFont loads these lazily from the running MenuMovie, and the static constructor already calls
 * it, so the movie must exist before the class is first touched. Every constructor funnels into
 * the Sprite-based one, which builds the digit text, places the label to its left and adds both
 * sprites. Afterwards, Value rewrites only the digit text.
 */
using System;
using com.alremex.meat.gameutil;
using com.alremex.meat;

namespace com.galvetia.genericarcade {

    /**
     * Class for displaying and updating textual HUD items.<br>
     * Updating value:
     * HUDItem item = ...
     * item.Value=5;
     */
    public class HUDItem : com.alremex.meat.Scene {
        private String delimiter;
        private com.alremex.meat.Sprite sprite_label, sprite_digits;
        private com.alremex.meat.DrawableGraphicalText text_digits;
        private int n_digits;
        private static com.alremex.meat.gameutil.GraphicalFont font;
        public static com.alremex.meat.gameutil.ParagraphFormat format;
        public static int TEXT_OFFSET;

        /// <summary>
        /// Needs Movie.movie to already be a MenuMovie; otherwise the cast or the font lookup
        /// inside initFont throws during type initialisation.
        /// </summary>
        static HUDItem() {
            format = new com.alremex.meat.gameutil.ParagraphFormat(HUDItem.initFont().DefaultSpacing, 3, 56, com.alremex.meat.Movie.width);
        }

        /// <summary>
        /// Builds the label as graphical text in the shared font and format, puts ":" before the
        /// digits and leaves no extra gap.
        /// </summary>
        public HUDItem(String name, int n_digits) : this(new com.alremex.meat.Actor(new com.alremex.meat.DrawableGraphicalText(initFont(), format, name, null)), ":", n_digits, 0) {
        }

        /**
         * 
         * @param actor Actor value or label object
         * @param n_digits Number of digits to be displayed. 0: unlimited
         */
        public HUDItem(com.alremex.meat.Actor actor, int n_digits) : this(actor, n_digits, 0) {
        }

        /// <summary>
        /// A null delimiter means the digits are shown bare, with nothing between them and the
        /// label.
        /// </summary>
        public HUDItem(com.alremex.meat.Actor actor, int n_digits, int spacing)
        : this(new com.alremex.meat.Sprite(actor), null, n_digits, spacing) {
        }

        public HUDItem(com.alremex.meat.Actor actor, String delimiter, int n_digits, int spacing)
        : this(new com.alremex.meat.Sprite(actor), delimiter, n_digits, spacing) {
        }

        public HUDItem(com.alremex.meat.Sprite sprite_label, String delimiter, int n_digits, int spacing) {
            if (font == null) {
                HUDItem.initFont();
            }
            this.n_digits = n_digits;

            this.sprite_label = sprite_label;
            this.delimiter = delimiter;

            String text;

            // Starts at zero in the same form the Value setter later produces, so the label is
            // placed against the digit text as it will normally look; with n_digits 3 and ":" this
            // is ":" plus intToString(0, 3).
            if (n_digits > 0) {
                if (delimiter == null) {
                    text = com.alremex.meat.Movie.intToString(0, n_digits);
                } else {
                    text = delimiter + com.alremex.meat.Movie.intToString(0, n_digits);
                }
            } else {
                if (delimiter == null) {
                    text = "0";
                } else {
                    text = delimiter + "0";
                }
            }

            text_digits = new com.alremex.meat.DrawableGraphicalText(font, format, text, null);
            sprite_digits = new com.alremex.meat.Sprite(new com.alremex.meat.Actor(text_digits));
            addSprite(sprite_digits);

            // Right-aligns the label against the digits, leaving spacing units between them; Value
            // never moves the label afterwards.
            sprite_label.Right = sprite_digits.Left - spacing;

            // Only text labels get the TEXT_OFFSET shift, so they stay level with the digit text;
            // image labels keep their position.
            if (sprite_label.Actor.getFrame(0) is com.alremex.meat.DrawableGraphicalText) {
                sprite_label.loc[1] += TEXT_OFFSET;
            }
            sprite_digits.loc[1] += TEXT_OFFSET;

            addSprite(sprite_label);
        }

        public static com.alremex.meat.gameutil.GraphicalFont initFont() {
            if (font != null) {
                return font;
            }

            try {
                if (String.Empty.Length > 0) {
                    font = new com.alremex.meat.gameutil.GraphicalFont(String.Empty);
                    TEXT_OFFSET = (font.Ascent + font.Descent) / 2;
                    return font;
                }
            } catch (Exception) {
            }

            // Uses the running movie's default graphical font; TEXT_OFFSET is half of ascent plus
            // descent, so 12 and 4 give 8.
            font = ((com.galvetia.multipacks.generic.MenuMovie)com.alremex.meat.Movie.movie).DefaultGraphicalFont;
            TEXT_OFFSET = (font.Ascent + font.Descent) / 2;
            return font;
        }

        public static com.alremex.meat.gameutil.GraphicalFont Font {
            get {
                return HUDItem.initFont();
            }

            // Recomputes TEXT_OFFSET, but items already built keep their text objects and shifted
            // positions; only new items pick up the change.
            set {
                font = value;
                TEXT_OFFSET = (font.Ascent + font.Descent) / 2;
            }
        }

        public static com.alremex.meat.gameutil.ParagraphFormat Format {
            set {
                // Only items and labels created afterwards use the new format; existing text
                // objects were built with the earlier value.
                format = value;
            }
        }

        public virtual int Value {
            set {
                if (n_digits > 0) {
                    if (delimiter == null) {
                        text_digits.Text = com.alremex.meat.Movie.intToString(value, n_digits);
                    } else {
                        text_digits.Text = delimiter + com.alremex.meat.Movie.intToString(value, n_digits);
                    }
                } else {
                    // With unlimited width the number is written as is, so 1234 with ":" shows
                    // ":1234".
                    if (delimiter == null) {
                        text_digits.Text = Convert.ToString(value);
                    } else {
                        text_digits.Text = delimiter + Convert.ToString(value);
                    }
                }
            }
        }

        public virtual com.alremex.meat.Actor Label {
            set {
                sprite_label.Actor = value;
                // Aligns the new label's right edge flush with the digits; neither the
                // constructor's spacing nor TEXT_OFFSET is applied here.
                sprite_label.Right = sprite_digits.Left;
            }
        }
    }
}
