/*
 * Draws a string with a graphical font as a DrawableRect whose rect is the text's box relative to
 * the draw point. The constructor and the Text and Font setters normalise the text and call
 * calculateBounds. That method sizes rect from the font and places it by horizontal alignment,
 * text reference line and vertical alignment, then grows it by padding when a colour is set. draw
 * fills that box through the base class when padding is given and filled is set, then draws the
 * text shifted by the left or right padding.
 */
#region Imports

using System;
using com.alremex.meat.gameutil;
using com.alremex.meat.java;

#endregion

namespace com.alremex.meat
{
    public class DrawableGraphicalText : DrawableRect
    {
        /// <summary>
        /// These values are compared with ParagraphFormat's HAlignment, TextAlignment and
        /// VAlignment, so they must match the values it uses.
        /// </summary>
        private const int H_LEFT = 0;
        private const int H_RIGHT = 1;
        private const int H_CENTER = 2;

        private const int TEXT_TOP = 0;
        private const int TEXT_BOTTOM = 16;
        private const int TEXT_BASELINE = 32;
        private const int TEXT_MIDDLE = 48;

        private const int V_TOP = 0;
        private const int V_BOTTOM = 4;
        private const int V_MIDDLE = 8;

        private string text;
        private GraphicalFont font;
        private ParagraphFormat format;
        /// <summary>
        /// Padding in the order left, top, right, bottom, as draw and calculateBounds index it.
        /// null means no padding and no background.
        /// </summary>
        private int[] padding;

        public DrawableGraphicalText(GraphicalFont font, ParagraphFormat format, string text, int[] padding)
        {
            this.text = text;
            this.format = format;
            // Keeps a copy from font.duplicate(), so the caller's font is not shared. The Font
            // setter, by contrast, stores the given instance.
            this.font = font.duplicate();
            this.padding = padding;

            if (this.text == null)
            {
                // Null text is drawn as the literal word null.
                this.text = "null";
            }

            // A font without uppercase glyphs gets lowercased text, and one without lowercase gets
            // uppercased text. Both conversions follow the current culture.
            if (!font.uppercaseSupported())
            {
                this.text = this.text.ToLower();
            }
            else if (!font.lowercaseSupported())
            {
                this.text = this.text.ToUpper();
            }

            calculateBounds();
        }

        public virtual String Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value ?? "null";
                if (!font.uppercaseSupported())
                {
                    text = text.ToLower();
                }
                else if (!font.lowercaseSupported())
                {
                    text = text.ToUpper();
                }
                calculateBounds();
            }
        }

        /// <summary>
        /// Recomputes the bounds for the new font. The text is not re-cased for it.
        /// </summary>
        public virtual GraphicalFont Font
        {
            set
            {
                font = value;
                calculateBounds();
            }
        }

        public Vector Lines
        {
            get
            {
                return font.Lines;
            }
        }

        /// <summary>
        /// Always returns true. The background comes from base.draw only when padding exists and
        /// filled is set. Right-aligned text moves left by the right padding, and centred text gets
        /// no shift.
        /// </summary>
        public override bool draw(Graphics g, float loch, float locv)
        {
            if (padding != null)
            {
                if (filled == true)
                {
                    base.draw(g, loch, locv);
                }

                switch (format.HAlignment)
                {
                    case H_LEFT:
                        {
                            font.drawString(g, text, loch + padding[0], locv, format);
                            break;
                        }

                    case H_RIGHT:
                        {
                            font.drawString(g, text, loch - padding[2], locv, format);
                            break;
                        }

                    case H_CENTER:
                        {
                            font.drawString(g, text, loch, locv, format);
                            break;
                        }
                }
            }
            else
            {
                font.drawString(g, text, loch, locv, format);
            }

            return true;
        }

        /// <summary>
        /// Returns rect itself, so changes to the returned rectangle alter this drawable.
        /// </summary>
        public override MEATRectangle Bounds
        {
            get
            {
                return rect;
            }
        }

        /// <summary>
        /// Example: width 100, height 20 and ascent 15 with H_CENTER, TEXT_TOP and V_BOTTOM give x
        /// = -50 and y = -15 - 20 = -35. Padding {4, 2, 6, 3} with a colour set then gives (-54,
        /// -37, 110, 25). Alignment values not listed here leave rect's earlier value in place.
        /// </summary>
        private void calculateBounds()
        {
            int ascent = font.Ascent;
            int descent = font.Descent;

            rect[2] = font.getWidth(text, format);
            rect[3] = font.getHeight(text, format);

            switch (format.HAlignment)
            {
                case H_LEFT:
                    {
                        rect[0] = 0;
                        break;
                    }

                case H_RIGHT:
                    {
                        rect[0] = -rect[2];
                        break;
                    }

                case H_CENTER:
                    {
                        // Integer division halves IntWidth, so a width of 101 gives -50.
                        rect[0] = -(rect.IntWidth / 2);
                        break;
                    }
            }

            switch (format.TextAlignment)
            {
                case TEXT_BASELINE:
                    {
                        rect[1] = 0;
                        break;
                    }

                case TEXT_BOTTOM:
                    {
                        rect[1] = -(ascent + descent);
                        break;
                    }

                case TEXT_TOP:
                    {
                        rect[1] = -ascent;
                        break;
                    }

                case TEXT_MIDDLE:
                    {
                        rect[1] = -((ascent + descent) / 2);
                        break;
                    }
            }

            switch (format.VAlignment)
            {
                case V_TOP:
                    {
                        break;
                    }

                case V_BOTTOM:
                    {
                        rect[1] -= rect[3];
                        break;
                    }

                case V_MIDDLE:
                    {
                        rect[1] -= (int)(rect[3] / 2);
                        break;
                    }
            }

            // Padding enlarges rect only when color is also set, and that branch also sets the
            // base class's init flag.
            if (padding != null && color != null)
            {
                rect[0] -= padding[0];
                rect[2] += padding[2] + padding[0];
                rect[1] -= padding[1];
                rect[3] += padding[3] + padding[1];
                init = true;
            }
        }
    }
}
