/*
 * Provides word navigation and multi-line text layout. TextHelper finds word boundaries to the
 * left or right of a caret index. TextLayout breaks its text into lines that fit a rectangle and
 * measures every character on its own through TextMetrics. It answers caret and hit-test queries
 * (the line of an index, the start or end of a line, the index under a point, the index directly
 * above or below) and draws the text, the selection and the caret. These queries and Draw first
 * pass their bounds through EnsureValid, which rebuilds the line list only when the bounds, the
 * text or the wrapping mode changed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming.Components
{
	internal static class TextHelper
	{
		/// <summary>
		/// Word characters are letters, digits and underscore. The method steps back over non-word
		/// characters to the end of the previous word, then back to that word's first character.
		/// For "ab cd" it returns 3 from index 5 and 0 from index 3. Results below zero are clamped
		/// to 0.
		/// </summary>
		public static int GetPreviousWord(string text, int current)
		{
			current--;

			// skip space before word
			while (current >= 0)
			{
				if (Char.IsLetterOrDigit(text[current]) || text[current] == '_')
				{
					break;
				}
				current--;
			}

			current--;

			// locate word
			while (current >= 0)
			{
				if (Char.IsLetterOrDigit(text[current]) || text[current] == '_')
				{
					current--;
				}
				else
				{
					current++;
					break;
				}
			}
			if (current < 0) current = 0;
			return current;
		}

		/// <summary>
		/// Skips non-word characters forward, then returns the index just past the end of the word
		/// it finds. For "ab cd" it returns 2 from index 0 and 5 from index 2. When no word
		/// follows, the extra step passes the end of the text and is clamped to text.Length.
		/// </summary>
		public static int GetNextWord(string text, int current)
		{
			// skip space before word
			while (current < text.Length)
			{
				if (Char.IsLetterOrDigit(text[current]) || text[current] == '_')
				{
					break;
				}
				current++;
			}

			current++;

			// locate word
			while (current < text.Length)
			{
				if (Char.IsLetterOrDigit(text[current]) || text[current] == '_')
				{
					current++;
				}
				else
				{
					break;
				}
			}
			if (current > text.Length) current = text.Length;
			return current;
		}
	}

	/// <summary>
	/// Owns the measurement graphics passed to its constructor and disposes it in Dispose. After
	/// that, every query that goes through EnsureValid throws InvalidOperationException.
	/// </summary>
	internal class TextLayout : IDisposable
	{
		private string text;

		private TextMetrics metrics;
		private IGraphics measurementGraphics;
		private List<Line> lines;
		private RectangleF layoutSpace;

		/// <summary>
		/// Cleared whenever the text, the wrapping mode or the layout bounds change. PerformLayout
		/// rebuilds the lines only while it is false.
		/// </summary>
		private bool isValid;
		private string processedText;

		/// <summary>
		/// One laid-out line. A line ended by a newline keeps the '\n' as its last character, so
		/// adding up line lengths gives character offsets into the text.
		/// </summary>
		private sealed class Line
		{
			private string text;
			private float height;

			public Line(string text, float height)
			{
				this.text = text;
				this.height = height;
			}

			public string Text
			{
				get { return text; }
			}

			public float Height
			{
				get { return height; }
			}
		}

		private TextWrapping textWrapping;
		public TextWrapping TextWrapping
		{
			get { return textWrapping; }
			set
			{
				// Setting the same value keeps the cached layout.
				if (textWrapping == value) return;
				textWrapping = value;

				isValid = false;
			}
		}

		public TextLayout(IGraphics graphics, Font font)
		{
			text = string.Empty;

			isValid = false;
			measurementGraphics = graphics;

			isValid = false;

			// Without graphics or a font, no TextMetrics is created, and PerformLayout then builds
			// no lines.
			if (graphics == null || font == null) return;

			metrics = new TextMetrics(graphics, font);
		}

		public string Text
		{
			get { return text; }
			set
			{
				if (text == value) return;
				text = value;

				isValid = false;
			}
		}

		public void Dispose()
		{
			if (measurementGraphics != null)
			{
				measurementGraphics.Dispose();
				measurementGraphics = null;
			}
		}

		public void Invalidate()
		{
			isValid = false;
		}

		public int GetLineFromCharacterIndex(RectangleF bounds, int characterIndex)
		{
			bounds = EnsureValid(bounds);

			if (characterIndex == text.Length)
				return lines.Count - 1;

			int start = 0;
			for (int i = 0; i < lines.Count; i++)
			{
				Line line = lines[i];

				if (String.IsNullOrEmpty(line.Text))
				{
					if (characterIndex == start)
						return i;
				}
				else
				{
					if (start <= characterIndex && characterIndex < start + line.Text.Length)
						return i;

					start += line.Text.Length;
				}
			}

			return -1;
		}

		/// <summary>
		/// Moves a caret index one line up or down while keeping its horizontal pixel position.
		/// Going up from the first line, or down from the last line, returns the index unchanged.
		/// </summary>
		public int GetRelativeCharacterIndex(RectangleF bounds, int characterIndex, bool up)
		{
			int line = GetLineFromCharacterIndex(bounds, characterIndex);
			if ((line == 0 && up) || (line == lines.Count - 1 && !up))
				return characterIndex;

			Line curLine = lines[line];
			float counter = 0;
			int from = GetStartOfLine(bounds, line);
			// counter becomes the pixel width from the start of the line to the caret.
			for (int i = from; i < characterIndex; i++)
				counter += metrics.GetCharacterSize(curLine.Text[i - from]).Width;

			if (up)
			{
				Line prevLine = lines[line - 1];
				int prevFrom = GetStartOfLine(bounds, line - 1);
				if (string.IsNullOrEmpty(prevLine.Text))
					return prevFrom;

				// Walks the target line, using up character widths until it reaches the character
				// that spans counter, then picks that character's nearer edge. With counter 12 and
				// 8-pixel characters, counter drops to 4 at the second character; 4 is not less
				// than 8-4, so the index after that character is returned.
				for (int i = 0; i < prevLine.Text.Length; i++)
				{
					SizeF size = metrics.GetCharacterSize(prevLine.Text[i]);
					if (counter < size.Width)
					{
						if (counter < size.Width - counter)
							return prevFrom + i;
						else
							return prevFrom + i + 1;
					}
					else
						counter -= size.Width;
				}

				// Past the end of the line above, the caret lands before that line's last
				// character, which is the '\n' when a newline ends the line.
				return prevFrom + prevLine.Text.Length - 1;
			}
			else
			{
				Line nextLine = lines[line + 1];
				int nextFrom = GetStartOfLine(bounds, line + 1);
				if (String.IsNullOrEmpty(nextLine.Text))
					return nextFrom;

				for (int i = 0; i < nextLine.Text.Length; i++)
				{
					SizeF size = metrics.GetCharacterSize(nextLine.Text[i]);
					if (counter < size.Width)
					{
						if (counter < size.Width - counter)
							return nextFrom + i;
						else
							return nextFrom + i + 1;
					}
					else
						counter -= size.Width;
				}

				// can happen if there is a clrf at the end of the specified line
				if (nextLine.Text.EndsWith("\n"))
					return nextFrom + nextLine.Text.Length - 1;

				return nextFrom + nextLine.Text.Length;
			}
		}

		public int GetEndOfLine(RectangleF bounds, int lineIndex)
		{
			bounds = EnsureValid(bounds);

			int start = 0;
			for (int i = 0; i < lines.Count; i++)
			{
				Line line = lines[i];

				int length = 0;
				bool clrf = false;
				if (!string.IsNullOrEmpty(line.Text))
				{
					length = line.Text.Length;
					clrf = line.Text.EndsWith("\n");
				}

				if (clrf)
					start += length - 1;
				else
					start += length;

				if (i == lineIndex)
					return start;

				// The newline is counted only after the comparison, so the next line starts after
				// it.
				if (clrf)
					start++;
			}

			return text.Length;
		}

		public int GetStartOfLine(RectangleF bounds, int lineIndex)
		{
			bounds = EnsureValid(bounds);

			int start = 0;
			for (int i = 0; i < lines.Count; i++)
			{
				Line line = lines[i];

				// The start is the total length of all earlier lines. A lineIndex that matches no
				// line yields 0.
				if (i == lineIndex)
					return start;

				if (!String.IsNullOrEmpty(line.Text))
					start += line.Text.Length;
			}

			return 0;
		}

		public int GetCharacterIndexFromPoint(RectangleF bounds, PointF position, int firstLine)
		{
			bounds = EnsureValid(bounds);

			PointF start = bounds.Location;
			// Points above the bounds map to index 0. Lines are checked from firstLine, the first
			// one drawn, downward.
			if (position.Y < start.Y)
				return 0;

			int startCounter = GetStartOfLine(bounds, firstLine);
			for (int i = firstLine; i < lines.Count; i++)
			{
				Line line = lines[i];
				bool lastLine = (i == lines.Count - 1);

				// A line that would cross the bottom of the bounds is not drawn, so the search
				// ends and text.Length is returned.
				if (start.Y + line.Height > bounds.Bottom)
				{
					break;
				}

				// The last line also takes every point below it.
				if (position.Y < start.Y + line.Height || lastLine)
				{
					if (position.X < start.X)
						return startCounter;

					if (!string.IsNullOrEmpty(line.Text))
					{
						for (int j = 0; j < line.Text.Length; j++)
						{
							SizeF size = metrics.GetCharacterSize(line.Text[j]);
							if (start.X <= position.X && position.X <= start.X + size.Width)
							{
								// Within the character under the point, the nearer edge decides
								// whether the caret goes before or after that character.
								if (position.X - start.X < (start.X + size.Width) - position.X)
									return startCounter + j;
								else
									return startCounter + j + 1;
							}

							start.X += size.Width;
						}

						// can happen if there is a clrf at the end of the specified line
						if (line.Text.EndsWith("\n"))
							return startCounter + line.Text.Length - 1;

						return startCounter + line.Text.Length;
					}

					return startCounter;
				}

				start.X = bounds.X;
				start.Y += line.Height;
				startCounter += line.Text.Length;
			}

			return text.Length;
		}

		public int GetLineCount(RectangleF bounds)
		{
			bounds = EnsureValid(bounds);
			return lines.Count;
		}

		public void Draw(IGraphics graphics, Font font, Color color, RectangleF bounds,
			bool drawSelection, int selectionStart, int selectionLength, Color selectionColor, bool drawCaret, int firstLine)
		{
			bounds = EnsureValid(bounds);

			// row1 and row2 form the half-open selection range [row1, row2), whichever direction
			// the selection was made in.
			int row1 = selectionStart;
			int row2 = selectionStart + selectionLength;
			if (row2 < row1)
			{
				// in case that selection is reversed
				// (can happen e.g. if user selects text from end to start instead of from start to end)
				int buf = row1;
				row1 = row2;
				row2 = buf;
			}

			System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(color);
			System.Drawing.SolidBrush selectionBrush = new System.Drawing.SolidBrush(selectionColor);
			System.Drawing.Pen caretPen = Utilities.NewPen(Color.Black, 0, graphics);
			float fontHeight = metrics.GetFontHeight();
			var cursor = bounds.Location;

			int currentChar = GetStartOfLine(bounds, firstLine);
			for (int i = firstLine; i < lines.Count; i++)
			{
				Line line = lines[i];

				// Drawing stops at the first line that would not fit entirely inside the bounds.
				if (cursor.Y + line.Height > bounds.Bottom)
				{
					break;
				}

				if (!string.IsNullOrEmpty(line.Text))
				{
					float offsetX = cursor.X;
					if (drawSelection)
					{
						RectangleF selectionRect = RectangleF.Empty;
						if (row2 > currentChar || currentChar + line.Text.Length > row1)
						{
							for (int j = 0; j < line.Text.Length; j++)
							{
								char c = line.Text[j];
								SizeF size = metrics.GetCharacterSize(c);

								// The selected characters of a line are merged into one rectangle,
								// one font height tall. It is filled before the glyphs so the text
								// is painted over it.
								if (row1 <= (currentChar + j) && (currentChar + j) < row2)
								{
									selectionRect = InternalUtils.UnionNonEmptyRects(selectionRect,
										new RectangleF(offsetX, cursor.Y, size.Width, metrics.GetFontHeight()));
								}

								offsetX += size.Width;
							}
						}

						if (!selectionRect.IsEmpty)
							graphics.FillRectangle(selectionBrush, selectionRect);
					}

					offsetX = cursor.X;
					// Each character is drawn on its own at the advance measured by TextMetrics,
					// so the painted positions match the ones used by the hit-test and caret
					// methods.
					for (int j = 0; j < line.Text.Length; j++)
					{
						char c = line.Text[j];
						SizeF size = metrics.GetCharacterSize(c);
						graphics.DrawString(c.ToString(), font, textBrush, offsetX, cursor.Y, StringFormat.GenericTypographic);
						offsetX += size.Width;
					}
				}

				if (drawCaret)
				{
					bool clrf = false;
					if (!string.IsNullOrEmpty(line.Text))
						clrf = line.Text.EndsWith("\n");

					// The caret sits at the moving end of the selection, selectionStart +
					// selectionLength.
					var caretPosition = selectionStart + selectionLength;
					// The caret is drawn on the line that contains its index. At the very end of
					// the text it is drawn on the last line, but only when that line is not ended
					// by a newline.
					if (currentChar <= caretPosition && caretPosition < currentChar + line.Text.Length ||
						(caretPosition == text.Length && caretPosition == currentChar + line.Text.Length && !clrf))
					{
						float offsetX = 0;
						for (int j = currentChar; j < caretPosition; j++)
							offsetX += metrics.GetCharacterSize(text[j]).Width;

						graphics.DrawLine(caretPen, cursor.X + offsetX, cursor.Y,
							cursor.X + offsetX, cursor.Y + fontHeight);
					}
				}

				cursor.Y += line.Height;
				currentChar += line.Text.Length;
			}

			// With no lines at all, the caret is still drawn at the top-left corner of the bounds.
			if (lines.Count == 0 && drawCaret)
				graphics.DrawLine(caretPen, bounds.Left, bounds.Top, bounds.Left, bounds.Top + fontHeight);

			caretPen.Dispose();
			selectionBrush.Dispose();
			textBrush.Dispose();
		}

		private RectangleF EnsureValid(RectangleF bounds)
		{
			// Thrown when the measurement graphics is null, either because it was passed as null
			// or because Dispose released it.
			if (measurementGraphics == null)
				throw new InvalidOperationException("The layout needs to be set up first by calling Setup.");

			PerformLayout(measurementGraphics, bounds);
			return bounds;
		}

		public float GetFontHeight()
		{
			return metrics.GetFontHeight();
		}

		public RectangleF GetCharBounds(int characterIndex, RectangleF bounds)
		{
			return RectangleF.Empty;
		}

		/// <summary>
		/// Lays the text out in a rectangle at the origin with the given size. It returns the width
		/// of the widest line, added up from character widths, and a height of one font height per
		/// line.
		/// </summary>
		public SizeF GetDesiredSize(IGraphics graphics, SizeF availableSize)
		{
			PerformLayout(graphics, new RectangleF(0, 0, availableSize.Width, availableSize.Height));

			float width = 0;
			float height = 0;

			foreach (Line line in lines)
			{
				float lineWidth = 0;
				for (int j = 0; j < line.Text.Length; j++)
					lineWidth += metrics.GetCharacterSize(line.Text[j]).Width;

				width = Math.Max(width, lineWidth);
				height += metrics.GetFontHeight();
			}

			return new SizeF(width, height);
		}

		private void PerformLayout(IGraphics graphics, RectangleF bounds)
		{
			// A change of bounds alone is enough to force a full relayout.
			if (layoutSpace != bounds)
			{
				layoutSpace = bounds;
				isValid = false;
			}

			if (isValid)
				return;

			if (metrics == null)
				return;

			isValid = true;
			lines = new List<Line>();

			// A zero width or height leaves an empty line list.
			if (bounds.Width == 0 || bounds.Height == 0)
				return;

			StringBuilder currentLine = new StringBuilder();
			float currentLineWidth = 0;
			float fontHeight = metrics.GetFontHeight();
			int lineStart = 0;
			int wordStart = 0;
			// whitespace starts true so that the first character opens a word. From then on,
			// wordStart tracks the character after the last space or tab on the current line.
			bool whitespace = true;
			bool skipped = true;

			// i advances only when a character is appended or a newline ends a line. When a line
			// is broken, the same character is tried again on the new line.
			for (int i = 0; i < text.Length; )
			{
				if (currentLine.Length == 0)
					lineStart = i;

				if (whitespace || currentLine.Length == 0)
					wordStart = i;

				char c = text[i];
				SizeF size = metrics.GetCharacterSize(c);
				skipped = false;

				if (c == '\n')
				{
					currentLine.Append(c);
					lines.Add(new Line(currentLine.ToString(), fontHeight));

					currentLineWidth = 0;
					currentLine = new StringBuilder();

					i++;
					skipped = true;
				}
				else if (currentLineWidth + size.Width > bounds.Width && textWrapping != TextWrapping.None)
				{
					// Example of word wrapping with 10-pixel characters and a width of 50: "abc
					// defgh" fills up to "abc d". At "e" the partial word "d" is removed, "abc "
					// is emitted with its trailing space, and layout restarts at "d" on the next
					// line.
					if (currentLine.Length == 0)
					{
						// single character is wider than the entire layout rectangle, break loop to evade infinite looping
						break;
					}
					else if ((wordStart == lineStart && textWrapping == TextWrapping.Word) || textWrapping == TextWrapping.Character)
					{
						// the word fills the whole line or wrapping is per character, so the line is broken here
						lines.Add(new Line(currentLine.ToString(), fontHeight));

						currentLineWidth = 0;
						currentLine = new StringBuilder();
					}
					else
					{
						// the current word will be wrapped to the next line
						currentLine = currentLine.Remove(wordStart - lineStart, i - wordStart);
						i = wordStart; // "continue" from the beginning of the word

						lines.Add(new Line(currentLine.ToString(), fontHeight));

						currentLineWidth = 0;
						currentLine = new StringBuilder();
					}
				}
				else
				{
					if (c == ' ' || c == '\t')
						whitespace = true;
					else
						whitespace = false;

					currentLine.Append(c);
					currentLineWidth += size.Width;

					i++;
				}
			}

			// A final line is added for leftover characters, or as an empty line when the text is
			// empty or ends with a newline. After the break for a too-wide character nothing is
			// added, so the rest of the text gets no lines.
			if (currentLine.Length > 0 | skipped)
				lines.Add(new Line(currentLine.ToString(), fontHeight));

			StringBuilder processed = new StringBuilder();
			foreach (Line line in lines)
				processed.AppendLine(line.Text);

			processedText = processed.ToString();
		}
	}

	/// <summary>
	/// Measures single characters in one font and caches each size by character.
	/// </summary>
	internal sealed class TextMetrics
	{
		private IGraphics graphics;
		private Font font;
		private StringFormat format;
		private RectangleF layoutRect;
		private Dictionary<char, SizeF> sizes;

		public TextMetrics(IGraphics graphics, Font font)
		{
			this.graphics = graphics;
			this.font = font;

			this.format = new StringFormat(StringFormat.GenericTypographic);
			this.format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(1, 1) });
			this.layoutRect = new RectangleF(0, 0, float.MaxValue, float.MaxValue); // rectangle size must not be 0
			this.sizes = new Dictionary<char, SizeF>();
		}

		public SizeF GetCharacterSize(char c)
		{
			SizeF existing;
			if (sizes.TryGetValue(c, out existing))
				return existing;

			// The character is measured between two W's, and only the range at index 1 is taken,
			// so its size comes from inside a run of text rather than from the edge of a string.
			RectangleF[] regions = graphics.MeasureCharacterRanges(String.Format("W{0}W", c), font, layoutRect, format);
			// An empty result returns SizeF.Empty without caching it, so the character is measured
			// again on the next call.
			if (regions.Length == 0)
				return SizeF.Empty;

			sizes.Add(c, regions[0].Size);
			return regions[0].Size;
		}

		public float GetFontHeight()
		{
			// Not cached; the graphics is asked on each call.
			return graphics.GetFontHeight(font);
		}
	}
}
