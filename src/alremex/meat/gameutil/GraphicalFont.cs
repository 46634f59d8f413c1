using System;
using System.Text;

using com.alremex.meat.java;
using com.alremex.meat.util;


namespace com.alremex.meat.gameutil
{


	///
	/// <summary>
	/// A sprite font for bitmap fonts.
	/// </summary>
	public class GraphicalFont
	{

		/// <summary>
		/// Image resource with graphic font.
		/// </summary>
		private Image image;

		/// <summary>
		/// Image width, for speed.
		/// </summary>
		private int image_width;

		/// <summary>
		/// Horizontal Positions
		/// </summary>
		private const int H_OFFSET = 0;

		/// <summary>
		/// Vertical position
		/// </summary>
		private const int V_OFFSET = 1;

		/// <summary>
		/// Width of the character.
		/// </summary>
		private const int WIDTH = 2;


		public const byte ACCENT_ACUTE = 0;
		public const byte ACCENT_GRAVE = 1;
		public const byte ACCENT_CIRCUMFLEX = 2;
		public const byte ACCENT_UMLAUT = 3;
		public const byte ACCENT_TILDE = 4;
		public const byte ACCENT_CEDILLA = 5;
		public const byte ACCENT_STRIKE = 6;
		public const byte DOTLESS_I = 7;
		public const byte INVERTED_QUESTION = 8;
		public const byte INVERTED_EXCLAM = 9;
		public const byte SHARP_S = 10;
		public const byte COPYRIGHT = 11;
		public const byte REGISTERED = 12;


		/// <summary>
		/// Font ascent over baseline.
		/// </summary>
		private int ascent;

		/// <summary>
		/// Font descent under baseline.
		/// </summary>
		private int descent;

		/// <summary>
		/// Font height (ascent + descent).
		/// </summary>
		private int height;

		/// <summary>
		/// Distance in pixels between base and an accent, if the font supports it.<br>
		/// It's usually the descent.
		/// </summary>
		private int accent_shift;

		/// <summary>
		/// Whether the font has a dotless i.
		/// </summary>
		private bool dotless_i_supported;

		/// <summary>
		/// Whether accents are supported by this font.
		/// </summary>
		private bool accents_supported;

		/// <summary>
		/// Cached width/metric of characters.
		/// </summary>
		private int[] metrics;

		/// <summary>
		/// Font char primary mapping.
		/// </summary>
		private byte[] charmap;

		/// <summary>
		/// Cached array of font rendering grid.<br://>
		/// First index identify the char, second index values are:<br://>
		/// 0th value - horizontal source position<br://>
		/// 1st value - vertical source position<br://>
		/// 2nd value - character width
		/// </summary>
		private int[][] grid;

		/// <summary>
		/// Available widths of image rows.
		/// </summary>
		private int[] row_widths;

		/// <summary>
		/// Sizes of the font rows.<br>
		/// Each value is the font size of the corresponding row.
		/// </summary>
		private int[] row_sizes;

		/// <summary>
		/// Maximum width reached by a line.
		/// </summary>
		private int max_width;

		/// <summary>
		/// Format cached by wrap().
		/// </summary>
		private ParagraphFormat cached_format;

		/// <summary>
		/// Lines cached by wrap().
		/// </summary>
		private Vector cached_lines;

		/// <summary>
		/// Text cached by wrap().
		/// </summary>
		private string cached_text;

		/// <summary>
		/// Pre calculted charmap for wrapping.
		/// </summary>
		private byte[][] cached_charmap;

		/// <summary>
		/// char map code to use as default character when char is not found.
		/// </summary>
		private const int DEFAULT_CHAR = '%';



		/// <summary>
		/// Index for Character Array.
		/// </summary>
		private const int INDEX_CHARMAP = 0;

		/// <summary>
		/// Index for Character Array.
		/// </summary>
		private const int INDEX_ACCENT = 1;

		/// <summary>
		/// Index for Character Array.
		/// </summary>
		private const int INDEX_ACCENT_SHIFT = 2;

		/// <summary>
		/// the default spacing between two characters.
		/// </summary>
		private int default_spacing = -1;

		/// <summary>
		/// Whether there are uppercase chars in this font.<br/>
		/// So we can inform the tool what characters are available.
		/// </summary>
		private bool upper_case = true;

		/// <summary>
		/// Whether there are lowercase chars in this font.<br/>
		/// So we can inform the tool what characters are available.
		/// </summary>
		private bool lower_case = true;

		/// <summary>
		/// temp value for getSourcePosition(int) method.
		/// </summary>
		private int[] pos = new int[2];



		/// <param name="file_name"> ".gft" file name string with resource </param>
		/// <exception cref="IOException"> if file is not found, corrupt or environment has no more memory. </exception>
		public GraphicalFont(string file_name)
		{

			// Opens the ".gft" resource; fields are read in a fixed order (metrics, ascent,
			// descent, charmap, image, optional accent block), so the reads below must stay in
			// this sequence.
			using System.IO.Stream source = MEAT.Platform.ResourceAsStream(file_name);

			DataInputStream input = new DataInputStream(source);

			//metrics
			int metric_len = input.ReadInt();
			int[] metrics = new int[metric_len];

			for (int i = 0; i < metric_len; i++)
			{
				// Each metric is one unsigned byte holding a single glyph's width in pixels, so
				// per-glyph widths range from 0 to 255 until they are made cumulative further
				// down.
				metrics[i] = input.ReadByte();
			}

			int ascent = input.ReadByte();
			int descent = input.ReadByte();
			this.cached_text = string.Empty;

			//charmap
			int c_map_len = input.ReadInt();
			byte[] charmap = new byte[c_map_len];

			for (int i = 0; i < c_map_len; i++)
			{
				charmap[i] = (byte) input.ReadByte();
			}

			//image
			int len = input.ReadInt();
			byte[] arr = new byte[len];
			// The image bytes are read from the raw stream rather than through the
			// DataInputStream, relying on that reader having consumed exactly the header bytes so
			// far.
			readSafely(source, arr, 0, len);
			Image image = MEAT.Platform.CreateImage(arr, 0, len);

			//accent data
			accents_supported = false;
			upper_case = true;
			lower_case = true;
			dotless_i_supported = false;

			//check for a input version
			try
			{
				// This trailing block is optional: if the resource ends early, the exception is
				// swallowed and the defaults set just above stay in effect, so older files without
				// accent data still load.
				accents_supported = input.ReadBoolean();
				accent_shift = input.ReadInt();
				upper_case = input.ReadBoolean();
				lower_case = input.ReadBoolean();
				dotless_i_supported = input.ReadBoolean();
				default_spacing = input.ReadInt();
			}
			catch (Exception)
			{
			}
			source.Close();
			this.image = image;
			image_width = image.Width;
			this.ascent = ascent;
			this.descent = descent;
			this.height = ascent + descent;
			this.metrics = metrics;
			this.charmap = charmap;

			// Row widths must be computed while metrics still hold per-glyph widths; running this
			// after the cumulative pass below would pack the rows wrongly.
			calculateRowWidths();

			//turning metrics into a cumulative array
			for (int i = 1; i < metrics.Length; i++)
			{
				// Turns per-glyph widths into running totals, e.g. widths 3,5,4 become 3,8,12;
				// calculateGrid and getCharWidth then recover a width as metrics[i] -
				// metrics[i-1].
				metrics[i] += metrics[i - 1];
			}

			// Must run after the cumulative pass and after calculateRowWidths, because
			// getSourcePosition reads both metrics totals and row_widths.
			calculateGrid();
		}

		/// <param name="image"> </param>
		/// <param name="ascent"> </param>
		/// <param name="descent"> </param>
		/// <param name="metrics"> </param>
		/// <param name="charmap"> </param>
		/// <param name="accents_supported"> </param>
		/// <param name="accent_shift"> </param>
		/// <param name="row_widths"> </param>
		/// <param name="row_sizes"> </param>
		/// <param name="grid"> </param>
		/// <param name="upper_case"> whether this font has uppercase chars </param>
		/// <param name="lower_case"> whether this font has lowercase chars </param>
		/// <param name="dotless_i_supported"> whether this font has a dotless i on charmap </param>
		private GraphicalFont(Image image, int ascent, int descent, int[] metrics, byte[] charmap, bool accents_supported, int accent_shift, int[] row_widths, int[] row_sizes, int[][] grid, bool upper_case, bool lower_case, bool dotless_i_supported)
		{

			// Shares the arrays and image with the font it was duplicated from instead of copying
			// them; only the wrap caches start out empty.
			this.image = image;
			image_width = image.Width;
			this.ascent = ascent;
			this.descent = descent;
			this.height = ascent + descent;
			this.metrics = metrics;
			this.charmap = charmap;
			this.row_widths = row_widths;
			this.row_sizes = row_sizes;
			this.cached_text = string.Empty;
			this.dotless_i_supported = dotless_i_supported;
			this.accents_supported = accents_supported;
			this.accent_shift = accent_shift;
			this.grid = grid;
			this.upper_case = upper_case;
			this.lower_case = lower_case;
		}

		/// <summary>
		/// C# modified this function. The normal java DataInputStream.readFully() function
		/// actually either succeeds to read the specified amount of bytes or throws an
		/// exception if it can't. However, the .net Stream class does not do that. Therefore,
		/// be on the save side we need to continue calling Stream.Read() until all bytes needed
		/// are really read.
		/// </summary>
		/// <param name="in"> </param>
		/// <param name="bytes"> </param>
		/// <param name="offset"> </param>
		/// <param name="length"> </param>
		/// <exception cref="IOException"> </exception>
		public static void readSafely(System.IO.Stream @in, byte[] bytes, int offset, int length)
		{
			var end = offset + length;
			// Stream.Read may return fewer bytes than asked; this keeps reading until the range is
			// filled or Read returns 0 at end of stream, in which case the tail of the array stays
			// unfilled without any error.
			for (int i = offset, read = 1; i != end && read > 0; read = @in.Read(bytes, i, end - i), i += read)
			{
				;
			}
		}

		/// <returns> true if this font instance has uppercase chars. </returns>
		public bool uppercaseSupported()
		{
			return upper_case;
		}

		/// <returns> true if this font instance has lowercase chars. </returns>
		public bool lowercaseSupported()
		{
			return lower_case;
		}

		/// <returns> a new instance from this duplicating all the variables that aren't final. </returns>
		public virtual GraphicalFont duplicate()
		{
			// The new instance shares image, metrics, charmap and grid with this one but gets its
			// own wrap and charmap caches, so two callers can wrap different text without
			// overwriting each other's cached lines.
			return new GraphicalFont(image, ascent, descent, metrics, charmap, accents_supported, accent_shift, row_widths, row_sizes, grid, upper_case, lower_case, dotless_i_supported) { default_spacing = default_spacing };
		}

		/// <summary>
		/// Calculates the widths of the image rows.
		/// </summary>
		private void calculateRowWidths()
		{
			// Glyphs are packed left to right into rows no wider than the image; each row records
			// its used width and glyph count.
			Vector x = new Vector();
			Vector y = new Vector();

			// the width of the current row
			int current_width = 0;

			// the count of full size characters fitting in current row
			int current_pos = 0;

			// index of the char
			int i = 0;

			// for all the rows of the image
			do
			{
				// until the row is filled
				for(; i < metrics.Length && current_width + metrics[i] <= image_width; i++)
				{
					current_width += metrics[i];
					current_pos++;
				}
				x.Add(current_width);
				y.Add(current_pos);
				current_width = 0;
				current_pos = 0;

			} while (i < metrics.Length);

			row_widths = new int[x.Size()];
			for (int j = 0; j < row_widths.Length; j++)
			{
				row_widths[j] = (int) x.ElementAt(j);
			}

			row_sizes = new int[y.Size()];
			for (int j = 0; j < row_sizes.Length; j++)
			{
				row_sizes[j] = (int) y.ElementAt(j);
			}
		}

		/// <summary>
		/// Caches the source position on the image for drawing, to save time at runtime.
		/// </summary>
		private void calculateGrid()
		{
			// One entry per charmap slot holding x, y and width, so drawing does no arithmetic per
			// character.
			grid = RectangularArrays.ReturnRectangularIntArray(charmap.Length, 3);

			// The byte counter limits this loop to charmap lengths of at most 255 entries.
			for (byte i = 0; i < grid.Length; i++)
			{

				// width
				if (i > 0)
				{
					grid[i][WIDTH] = metrics[i] - metrics[i - 1];
				}
				else
				{
					grid[i][WIDTH] = metrics[0];
				}

				// position
				int[] position = getSourcePosition(i);
				// getSourcePosition returns the shared pos array, so both values are copied out
				// here before the next call overwrites them.
				grid[i][H_OFFSET] = position[0];
				grid[i][V_OFFSET] = position[1];
			}
		}

		/// <summary>
		/// Returns the source position on the image for drawing characters.
		/// </summary>
		/// <param name="c_pos"> </param>
		/// <returns> pos - two element int array. First is x value, second is Y. </returns>
		private int[] getSourcePosition(byte c_pos)
		{
			pos[0] = 0;
			pos[1] = 0;

			// accumulated widths
			int acc_widths = metrics[c_pos];

			// effective row
			int row = 0;

			/*
			 * Discovering the effective row where the char fits: In the current
			 * row? The next one? Next..
			 */
			while (acc_widths > image_width)
			{
				acc_widths -= image_width;

				// making points reach right side of the row
				acc_widths = acc_widths + (image_width - row_widths[row]);
				row++;
			}

			// x position is the width length in pixels minus character's width
			pos[0] = acc_widths - grid[c_pos][WIDTH];

			// y position is the row times font height
			pos[1] = row * (ascent + descent);

			// cache for x,y = effective source position
			return pos;
		}

		/// <param name="g"> Graphics context for drawing. </param>
		/// <param name="c_pos"> character index. </param>
		/// <param name="x"> Left anchor. </param>
		/// <param name="y"> Top anchor. </param>
		private void drawChar(Graphics g, byte c_pos, float x, float y)
		{
			// Always copies a full font height from the image, so accent marks and descenders keep
			// their place within the cell.
			g.DrawRegion(image, grid[c_pos][H_OFFSET], grid[c_pos][V_OFFSET], grid[c_pos][WIDTH], height, 0, x, y, Graphics.TopLeft);
		}




		/// <summary>
		/// Draws a line with the desired format.
		/// </summary>
		/// <param name="g">
		///            The graphics object. </param>
		/// <param name="text">
		///            The string to be drawn. </param>
		/// <param name="x">
		///            x position </param>
		/// <param name="y">
		///            y position </param>
		/// <param name="format">
		///            ParagraphFormat instance. </param>
		/// <seealso cref= ParagraphFormat </seealso>
		public virtual void drawString(Graphics g, string text, float x, float y, ParagraphFormat format)
		{
			int width = format.Width;
			int halign = format.HAlignment;
			int valign = format.VAlignment;
			int talign = format.TextAlignment;
			int spacing = format.Spacing;
			int leading = format.Leading;

			// text align
			switch (talign)
			{

				// top of the char
				case ParagraphFormat.TEXTALIGN_TOP:
					break;

				// bottom of the char
				case ParagraphFormat.TEXTALIGN_BOTTOM:
					y -= ascent + descent;
					break;

				// baseline
				case ParagraphFormat.TEXTALIGN_BASELINE:
					y -= ascent;
					break;

				// center of the line
				case ParagraphFormat.TEXTALIGN_MIDDLE:
					y -= (ascent + descent) / 2;
					break;
			}

			// if is not wrapped, it won't calculate too many things & increase drawing speed.
			if (width < int.MaxValue)
			{

				// pre-wrap
				wrap(text, format);

				// Total block height: lines after the first each add leading plus the font height.
				// For example, 3 lines with leading 2, ascent 10 and descent 3 give 2*15 + 13 =
				// 43.
				int real_height = (cached_lines.Size() - 1) * (format.Leading + ascent + descent) + ascent + descent;

				// vertical align
				switch (valign)
				{

					// top
					case ParagraphFormat.VALIGN_TOP:
						break;

					// bottom
					case ParagraphFormat.VALIGN_BOTTOM:
						y -= real_height;
						break;

					// center
					case ParagraphFormat.VALIGN_MIDDLE:
						y -= real_height / 2;
						break;
				}

				Enumeration lines = cached_lines.Elements();
				// Running character offset into cached_charmap, which wrap builds from all lines
				// joined back to back; this depends on the wrapped lines being drawn in the same
				// order.
				int we_have_read = 0;
				while (lines.HasMoreElements())
				{
					string line = lines.NextElement().ToString();

					float xip = x;

					// horizontal align - per line
					switch (halign)
					{

						// left
						case ParagraphFormat.HALIGN_LEFT:
							break;

						// right
						case ParagraphFormat.HALIGN_RIGHT:
							xip = x - stringWidth(line, format);
							break;

						// center
						case ParagraphFormat.HALIGN_CENTER:
							xip = x - (stringWidth(line, format) / 2);
							break;
					}

					DrawLine(g, line, xip, y, format, we_have_read);

					// The offset advances by the line length because the joined charmap has no
					// entries for the spaces removed at line breaks.
					we_have_read += line.Length;

					// new-line
					y += leading + ascent + descent;
				}
			}
			else
			{

				// getting real x point for this line
				float line_x = x;

				// calculation of the char map for proper accent positioning and better rendering speed
				if (cached_format != format || !cached_text.Equals(text))
				{
					calculateCharMap(text);
				}

				// horizontal align
				switch (halign)
				{

					// left
					case ParagraphFormat.HALIGN_LEFT:
						break;

					// right
					case ParagraphFormat.HALIGN_RIGHT:
						line_x = x - stringWidth(text, format);
						break;

					// center
					case ParagraphFormat.HALIGN_CENTER:
						line_x = x - (stringWidth(text, format) / 2);
						break;
				}

				// vertical align
				switch (valign)
				{
					// top
					case ParagraphFormat.VALIGN_TOP:
						break;

					// bottom
					case ParagraphFormat.VALIGN_BOTTOM:
						y -= ascent + descent;
						break;

					// center
					case ParagraphFormat.VALIGN_MIDDLE:
						y -= (ascent + descent) / 2;
						break;
				}

				// charmap already calculated calculates, so now we only draw
				DrawLine(g, text, line_x, y, format, 0);
			}

			// caching for wrapping
			this.cached_format = format;
			this.cached_text = text;
		}

		/// <summary>
		/// Obtain how much width will be needed for the text with this format.
		/// </summary>
		/// <param name="text">
		///            The text. </param>
		/// <param name="format">
		///            The ParagraphFormat. </param>
		/// <returns> The maximum width of the text. </returns>
		public virtual int getWidth(string text, ParagraphFormat format)
		{
			wrap(text, format);
			return this.max_width;
		}

		/// <summary>
		/// Obtain how much height will be needed for the text with this format.
		/// </summary>
		/// <param name="text">
		///            The text. </param>
		/// <param name="format">
		///            The ParagraphFormat. </param>
		/// <returns> The height that will be given. </returns>
		public virtual int getHeight(string text, ParagraphFormat format)
		{
			wrap(text, format);
			// Unwrapped text, or wrapped text of a single line, is always one font height tall.
			if (format.Width < int.MaxValue && cached_lines.Size() > 1)
			{
				return Math.Max(0, cached_lines.Size() - 1) * (format.Leading + ascent + descent) + ascent + descent;
			}
			return ascent + descent;
		}

		/// <summary>
		/// Calculates the char map of the text.
		/// </summary>
		/// <param name="lines"> </param>
		private void calculateCharMap(Vector lines)
		{
			StringBuilder builder = new StringBuilder();
			for (Enumeration line_iterator = lines.Elements(); line_iterator.HasMoreElements();)
			{
				builder.Append((string) line_iterator.NextElement());
			}
			// Lines are joined without separators, so charmap indexes match the running offsets
			// used in drawString.
			calculateCharMap(builder.ToString());
		}

		/// <summary>
		/// Calculates the char map of the text.
		/// </summary>
		/// <param name="text"> </param>
		private void calculateCharMap(string text)
		{
			int length = text.Length;

			// The array only grows and is reused when large enough; entries past the current text
			// length keep stale data.
			if (cached_charmap == null || length > cached_charmap.Length)
			{
				cached_charmap = RectangularArrays.ReturnRectangularByteArray(length, 3);
			}

			// for all chars
			for (int c = 0; c < length; c++)
			{

				cached_charmap[c][INDEX_CHARMAP] = convertChar(text[c]);

				if (accents_supported)
				{

					// getAccent returns 128 for a character without an accent, so this range test
					// separates accent codes 0 to 6 from that marker.
					if (getAccent(text[c]) >= 0 && getAccent(text[c]) < 128)
					{
						cached_charmap[c][INDEX_ACCENT] = convertChar((char) getAccent(text[c])); // accent
					}
					else
					{
						// 128 is stored as the "no accent" marker, and DrawLine treats only values
						// from 0 to 127 as real accents.
						cached_charmap[c][INDEX_ACCENT] = 128; // no accent
					}

					char pure_char = removeAccents(text[c]);

					// if the character is uppercase OR it's a lowercase and has accents other than 'cedilla'
					if ((pure_char >= 'A' && pure_char <= 'Z') || (pure_char == 'i' && !dotless_i_supported) || (pure_char >= 'a' && pure_char <= 'z' && getAccent(text[c]) == ACCENT_CEDILLA))
					{

						// shifting accents' position
						switch (getAccent(text[c]))
						{
							case ACCENT_ACUTE:
							case ACCENT_GRAVE:
							case ACCENT_CIRCUMFLEX:
							case ACCENT_UMLAUT:
							case ACCENT_TILDE:
								// Moves the mark up by the descent. The byte cast wraps negative
								// values, and DrawLine reads them back through an sbyte cast.
								cached_charmap[c][INDEX_ACCENT_SHIFT] = (byte)(-descent);
								break;
							case ACCENT_CEDILLA:
								cached_charmap[c][INDEX_ACCENT_SHIFT] = (byte)(-accent_shift);
								break;

							default:
								cached_charmap[c][INDEX_ACCENT_SHIFT] = 0;
								break;
						}

					}
					else
					{
						cached_charmap[c][INDEX_ACCENT_SHIFT] = 0;
					}

				}
				else
				{
					// Without accent support the shift slot is left unset; it is never read,
					// because no accent is recorded for the character.
					cached_charmap[c][INDEX_ACCENT] = 128; // no accent
				}
			}
		}

		/// <summary>
		/// Perform a prewrap.
		/// </summary>
		/// <param name="text">
		///            the text. </param>
		/// <param name="format">
		///            The paragraph format </param>
		private void wrap(string text, ParagraphFormat format)
		{

			// the text does not need to be wrapped again; an unwrapped text is measured each time,
			// since drawing it caches only its charmap.
			if (cached_text.Equals(text) && cached_format == format && format.Width != int.MaxValue)
			{
				return;
			}
			if (format.Width == int.MaxValue)
			{
				max_width = 0;
				calcWidth(text, format);

			}
			else
			{
				int width = format.Width;
				max_width = 0;
				Vector words = getWords(text);
				Vector lines = new Vector();
				StringBuilder line = new StringBuilder();

				if (words.Size() > 0)
				{
					Enumeration iter = words.Elements();
					string str = iter.NextElement().ToString();
					while (true)
					{
						// A word is added while the line stays narrower than the width; an empty
						// line always takes the next word, so a word wider than the width gets a
						// line of its own instead of looping forever.
						while (stringWidth(line + " " + str, format) < width || line.Length == 0)
						{
							if (line.Length > 0)
							{
								line.Append(' ');
							}
							line.Append(str);
							if (iter.HasMoreElements())
							{
								str = iter.NextElement().ToString();
								// A literal backslash-n word or a word starting with a newline
								// character forces a line break; the marker word itself is dropped
								// from the output.
								while (str.Equals("\\n") || (str.Length > 0 && str[0] == '\n'))
								{
									string line_ = line.ToString();
									lines.Add(line_);
									calcWidth(line_, format);
									line = new StringBuilder();
									if (iter.HasMoreElements())
									{
										str = iter.NextElement().ToString();
									}
									else
									{
										break;
									}
								}
								if (str == null)
								{
									break;
								}
							}
							else
							{
								str = null;
								break;
							}
						}
						string line__ = line.ToString();
						lines.Add(line__);
						calcWidth(line__, format);
						// str is null only when the words run out, which ends the outer loop.
						if (str != null)
						{
							line = new StringBuilder();
						}
						else
						{
							break;
						}
					}
				}

				cached_lines = lines;
				cached_format = format;
				cached_text = text;

				// The charmap is built from the wrapped lines, not the original text, so the
				// offsets used in drawString skip the spaces and newline markers removed here.
				calculateCharMap(lines);
			}
		}

		/// <summary>
		/// Splits the text into words separated by spaces.
		/// </summary>
		/// <param name="text">
		///            The text to be divided into words </param>
		/// <returns> a Vector with the words of the text. </returns>

		public static Vector getWords(string text)
		{
			Vector words = new Vector();

			// Each run of characters up to a space becomes one word; two spaces in a row produce
			// an empty word between them.
			for (int i = 0; i < text.Length; i++)
			{
				StringBuilder builder = new StringBuilder();
				for (; i < text.Length && text[i] != ' '; i++)
				{
					builder.Append(text[i]);
				}
				words.Add(builder.ToString());
			}
			return words;
		}



		/// <returns> the lines of the wrapped text. </returns>
		public Vector Lines
		{
			get
			{
				return cached_lines;
			}
		}


		/// <summary>
		/// Force the verification of the line to get the width of it.
		/// </summary>
		/// <param name="line">
		///            The line </param>
		private void calcWidth(string line, ParagraphFormat format)
		{
			int lineWidth = stringWidth(line, format);
			if (lineWidth > this.max_width)
			{
				this.max_width = lineWidth;
			}
		}

		/// <summary>
		/// Draws a single line.
		/// 
		/// </summary>
		/// <param name="g">
		///            The graphics to draw. </param>
		/// <param name="string">
		///            The line of text. </param>
		/// <param name="x">
		///            The left x coordinate. </param>
		/// <param name="y">
		///            The top y coordinate. </param>
		/// <param name="format">
		///            The ParagraphFormat </param>
		/// <param name="char_offset">
		///            Where the char start in the array for drawing. </param>
		private void DrawLine(Graphics g, string @string, float x, float y, ParagraphFormat format, int char_offset)
		{

			bool usePreviousFlip = true;

			int spacing = format.Spacing;

			for (int c = 0; c < @string.Length; c++)
			{

				// cached_charmap must already match this text, which is done by wrap or
				// calculateCharMap in drawString.
				byte char_pos = cached_charmap[char_offset + c][INDEX_CHARMAP];

				// An apostrophe at the start of the text or right after a space is drawn mirrored,
				// so it works as an opening quote.
				if (usePreviousFlip && @string[c] == '\'')
				{
					g.Transformation = GraphicTransformations.FlipHorizontal;
					drawChar(g, char_pos, x, y);
					g.Transformation = GraphicTransformations.None;
				}
				else
				{
					drawChar(g, char_pos, x, y);
				}

				// drawing accent only if it has one
				if (cached_charmap[char_offset + c][INDEX_ACCENT] >= 0 && cached_charmap[char_offset + c][INDEX_ACCENT] < 128)
				{
					byte accent_pos = cached_charmap[char_offset + c][INDEX_ACCENT];
					float yh = y;

					// The stored shift was cast to byte, so it is read back as signed to recover
					// negative offsets.
					yh += (sbyte) cached_charmap[char_offset + c][INDEX_ACCENT_SHIFT];
					yh += accent_shift;

					// The accent is centred over its base glyph using the difference in their
					// widths.
					drawChar(g, accent_pos, x + (grid[char_pos][WIDTH] - grid[accent_pos][WIDTH]) / 2, yh);

				}

				x += grid[char_pos][WIDTH] + spacing;
				// Only the character immediately before decides whether the next apostrophe is
				// drawn mirrored.
				usePreviousFlip = @string[c] == ' ';
			}
		}

		/// <summary>
		/// Returns the width of the string that is going to be drawn.
		/// </summary>
		/// <param name="string">
		///            The string </param>
		/// <param name="format">
		///            The ParagraphFormat. </param>
		/// <returns> The width in pixels. </returns>
		public virtual int stringWidth(string @string, ParagraphFormat format)
		{

			int spacing = format.Spacing;
			int width = 0;

			byte pos;

			for (int i = 0; i < @string.Length; i++)
			{
				// Widths come from base glyphs only; accents drawn above a letter add no width.
				pos = convertChar(@string[i]);
				width += grid[pos][WIDTH];
				if (i > 0)
				{
					// Spacing is added only between characters, so n characters add n-1 spacings.
					width += spacing;
				}
			}
			return width;
		}

		/// <summary>
		/// Get the width of a char in pixels (regular width).
		/// </summary>
		/// <param name="c">
		/// 
		/// @return </param>
		private int getCharWidth(char c)
		{
			byte pos = convertChar(c);

			if (pos > 0)
			{
				return metrics[pos] - metrics[pos - 1];
			}
			return metrics[0];

		}

		/// <summary>
		/// Convert the char into a usable index to the charmap
		/// </summary>
		/// <param name="c">
		///            The char </param>
		/// <returns> An index. </returns>
		private byte convertChar(char c)
		{
			c = removeAccents(c);

			// adjusting symbols
			switch (c)
			{
				case '¡':
					// These symbols are stored in the charmap under the low control-code slots
					// named by the constants above.
					c = (char) INVERTED_EXCLAM;
					break;
				case '¿':
					c = (char) INVERTED_QUESTION;
					break;
				case 'ß':
					c = (char) SHARP_S;
					break;
				case '©':
					c = (char) COPYRIGHT;
					break;
				case '®':
					c = (char) REGISTERED;
					break;
			}

			for (int i = 0; i < charmap.Length; i++)
			{

				if (charmap[i] == c)
				{
					return (byte) i;
				}
			}

			// plus sign
			if (c == '+')
			{
				// A '+' missing from the charmap is drawn with the '%' glyph.
				return convertChar('%');
			}

			// The fallback returns the numeric code of '%' used as an index into the charmap, not
			// a lookup of that character.
			return DEFAULT_CHAR;
		}

		/// <summary>
		/// Remove the accent of a character
		/// </summary>
		/// <param name="c">
		///            The char </param>
		/// <returns> The char with no accent. </returns>
		private char removeAccents(char c)
		{

			switch (c)
			{
				// lowercase a
				case 'à':
				case 'á':
				case 'â':
				case 'ã':
				case 'ä':
					return 'a';
					// uppercase A
				case 'À':
				case 'Á':
				case 'Â':
				case 'Ã':
				case 'Ä':
					return 'A';
					// lowercase e
				case 'è':
				case 'é':
				case 'ê':
				case 'ë':
					return 'e';
					// uppercase E
				case 'È':
				case 'É':
				case 'Ê':
				case 'Ë':
					return 'E';
					// lowercase i
				case 'ì':
				case 'í':
				case 'î':
				case 'ï':
					if (!dotless_i_supported)
					{
						return 'i';
					}
					// When the font has a dotless i, the accented i maps to that glyph so the
					// accent mark does not sit on a dot.
					return (char) DOTLESS_I;
					// uppercase I
				case 'Ì':
				case 'Í':
				case 'Î':
				case 'Ï':
					return 'I';
					// lowercase o
				case 'ò':
				case 'ó':
				case 'ô':
				case 'õ':
				case 'ö':
				case 'ø':
					return 'o';
					// uppercase O
				case 'Ò':
				case 'Ó':
				case 'Ô':
				case 'Õ':
				case 'Ö':
				case 'Ø':
					return 'O';
					// lowercase u
				case 'ù':
				case 'ú':
				case 'û':
				case 'ü':
					return 'u';
					// uppercase U
				case 'Ù':
				case 'Ú':
				case 'Û':
				case 'Ü':
					return 'U';
					// lowercase n
				case 'ñ':
					return 'n';
					// uppercase N
				case 'Ñ':
					return 'N';
					// lowercase cedilla c
				case 'ç':
					return 'c';
					// uppercase cedilla C
				case 'Ç':
					return 'C';
				default:
					return c;
			}
		}

		/// <summary>
		/// Returns the accent of a given character.
		/// </summary>
		/// <param name="c">
		///            The char </param>
		/// <returns> Byte constant for accent, or 128 if it has none.
		/// </returns>
		private static byte getAccent(char c)
		{
			switch (c)
			{

				// ACUTE
				case 'Á':
				case 'É':
				case 'Í':
				case 'Ó':
				case 'Ú':
				case 'á':
				case 'é':
				case 'í':
				case 'ó':
				case 'ú':
					return 0; // ACCENT_ACUTE;

				// GRAVE
				case 'À':
				case 'È':
				case 'Ì':
				case 'Ò':
				case 'Ù':
				case 'à':
				case 'è':
				case 'ì':
				case 'ò':
				case 'ù':
					return 1; // ACCENT_GRAVE;

				// CIRCUMFLEX
				case 'Â':
				case 'Ê':
				case 'Î':
				case 'Ô':
				case 'Û':
				case 'â':
				case 'ê':
				case 'î':
				case 'ô':
				case 'û':
					return 2; // ACCENT_CIRCUMFLEX;

				// UMLAUT
				case 'Ä':
				case 'Ë':
				case 'Ï':
				case 'Ö':
				case 'Ü':
				case 'ä':
				case 'ë':
				case 'ï':
				case 'ö':
				case 'ü':
					return 3; // ACCENT_UMLAUT;

				// TILDE
				case 'Ã':
				case 'Ñ':
				case 'Õ':
				case 'ã':
				case 'ñ':
				case 'õ':
					return 4; // ACCENT_TILDE;

				// CEDILLA
				case 'Ç':
				case 'ç':
					return 5; // ACCENT_CEDILLA;

				// STRIKE
				case 'Ø':
				case 'ø':
					return 6; // ACCENT_STRIKE;
				default:
					return 128; // no accent
			}

		}

		/// <returns> the defaultSpacing </returns>
		public virtual int DefaultSpacing
		{
			get
			{
				return default_spacing;
			}
		}

		public virtual void debug()
		{
			MEAT.Platform.Debug("");
			MEAT.Platform.Debug("============ GRAPHICAL FONT ============");
			Console.Write("Row Sizes: ");
			for (int i = 0; i < row_sizes.Length; i++)
			{
            Console.Write(row_sizes[i] + ", ");
			}
         MEAT.Platform.Debug("");
         Console.Write("Row Widths: ");
         for (int i = 0; i < row_widths.Length; i++)
         {
            Console.Write(row_widths[i] + ", ");
         }
         MEAT.Platform.Debug("");
         Console.Write("Metrics: ");
         for (int i = 0; i < metrics.Length; i++)
         {
            Console.Write(metrics[i] + ", ");
         }
         MEAT.Platform.Debug("");
         Console.Write("Char Mapping: ");
         for (int i = 0; i < charmap.Length; i++)
         {
            Console.Write(((char) charmap[i]) + "=" + i + ", ");
         }
         MEAT.Platform.Debug("");
         Console.Write("Grid: ");
         for (int i = 0; i < charmap.Length; i++)
         {
            Console.Write(((char) charmap[i]) + "=[" + grid[i][0] + "," + grid[i][1] + "," + grid[i][2] + "],");
         }
         MEAT.Platform.Debug("");
         MEAT.Platform.Debug("========================================");
      }

		public virtual int Ascent
		{
			get
			{
				return ascent;
			}
		}

		public virtual int Descent
		{
			get
			{
				return descent;
			}
		}

	}

}
