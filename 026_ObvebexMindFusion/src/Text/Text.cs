using System;
using System.Drawing;
using System.Collections;
using Obvebex.MindFusion.Drawing;


namespace Obvebex.MindFusion.Text
{
	/*
	 * Helper structures
	 */

	/// <summary>
	/// Represents a word element string value.
	/// </summary>
	public class Word
	{
		/// <summary>
		/// This is shared by all words, and SetMeasurableCharacterRanges changes it on every
		/// measurement. Text.Setup measures all words while holding a lock on typeof(Graphics).
		/// </summary>
		private static StringFormat _sformat;
		private static RectangleF _srect;
		private string _value;
		private float _width;
		private float[] _charWidths;
		private SizeF _offset;

		static Word()
		{
			_sformat = new StringFormat();
			// A large layout box, so measured strings do not wrap.
			_srect = new RectangleF(0, 0, 10000, 10000);
		}

		/// <summary>
		/// Initializes a new Word instance.
		/// </summary>
		/// <param name="val">The word string value.</param>
		public Word(string val)
		{
			_value = val;
			_width = 0;
			// val must not be null. Split never yields an empty string, which IsWhitespace and
			// IsLineBreak also need.
			_charWidths = new float[val.Length];
			_offset = SizeF.Empty;
		}

		/// <summary>
		/// Retrieves representation of the current Word.
		/// </summary>
		public override string ToString()
		{
			return _value;
		}

		/// <summary>
		/// Updates current Word instance with measures corresponding to the specified font.
		/// </summary>
		/// <param name="graphics">The parent graphics.</param>
		/// <param name="font">The font.</param>
		public virtual void UpdateMeasures(IGraphics graphics, System.Drawing.Font font)
		{
			if (IsWhitespace)
			{
				// Trailing spaces are not measured with the default format, so the run is framed
				// by W's and the width of "WW" is taken off. Example: if "W  W" measures 30 and
				// "WW" 22, the run is 8 wide.
				string s = "W" + _value + "W";
				// Each tab counts as four spaces.
				s = s.Replace("\t", "    ");

				Word.SFormat.SetMeasurableCharacterRanges(new CharacterRange[] {
					new CharacterRange(0, s.Length) });

				RectangleF[] rects = graphics.MeasureCharacterRanges(s, font, _srect, _sformat);

				RectangleF rcw = rects[0];

				string s2 = "WW";

				Word.SFormat.SetMeasurableCharacterRanges(new CharacterRange[] {
					new CharacterRange(0, s2.Length) });

				rects = graphics.MeasureCharacterRanges(s2, font, _srect, _sformat);

				RectangleF rcw2 = rects[0];


				_width = rcw.Width - rcw2.Width;
				_offset = new SizeF(rcw.X + rcw2.X, rcw.Y);
			}
			else
			{
				Word.SFormat.SetMeasurableCharacterRanges(new CharacterRange[] {
					new CharacterRange(0, _value.Length) });

				RectangleF[] rects = graphics.MeasureCharacterRanges(_value, font, _srect, _sformat);

				RectangleF rc = rects[0];

				_width = rc.Width;
				_offset = new SizeF(rc.X, rc.Y);
			}

			float sum = 0f;

			RectangleF[] charRects = new RectangleF[_value.Length];
			// This measures each prefix of the word; the difference between consecutive prefixes
			// is the width of one character.
			for (int i = 0; i < _value.Length; i++)
			{
				Word.SFormat.SetMeasurableCharacterRanges(new CharacterRange[] {
					new CharacterRange(0, i + 1) });
				RectangleF[] rects = graphics.MeasureCharacterRanges(_value, font, _srect, _sformat);
				charRects[i] = rects[0];
			}

			for (int i = 1; i < charRects.Length; ++i)
			{
				_charWidths[i] = charRects[i].Width - charRects[i - 1].Width;
				sum += _charWidths[i];
			}

			// The first character takes the remainder so the widths add up to Width. Example:
			// prefixes 7, 12 and 20 with Width 21 give 8, 5 and 8.
			if (_charWidths.Length > 0)
				_charWidths[0] = _width - sum;
		}

		/// <summary>
		/// Calculates the width of the specified portion of the contained string.
		/// </summary>
		/// <param name="startChar">The index of the first char.</param>
		/// <param name="length">The number of characters.</param>
		public float GetWidth(int startChar, int length)
		{
			float w = 0;
			// There is no bounds check, so the range must lie inside Value or
			// IndexOutOfRangeException is thrown. Before UpdateMeasures every width is zero.
			for (int i = startChar; i < startChar + length; ++i)
				w += _charWidths[i];

			return w;
		}

		/// <summary>
		/// Returns new instance of the font applicable to word.
		/// </summary>
		/// <param name="font">The base font.</param>
		/// <remarks>Subclasses often override this to provide word fragments with different formatting.</remarks>
		public virtual System.Drawing.Font CreateFont(System.Drawing.Font font)
		{
			// This returns the caller's font, not a new one, so the base DisposeFont does nothing.
			// An override of one needs a matching override of the other.
			return font;
		}

		/// <summary>
		/// Disposes of a font created for this word instance.
		/// </summary>
		/// <param name="font">The font to dispose of.</param>
		public virtual void DisposeFont(System.Drawing.Font font)
		{
		}

		/// <summary>
		/// Gets whether the contained string is either whitespace, either space or tab.
		/// </summary>
		public bool IsWhitespace
		{
			// Only the first character is checked. Split keeps each run of spaces and tabs apart
			// from other characters.
			get { return _value[0] == ' ' || _value[0] == '\t'; }
		}

		/// <summary>
		/// Gets whether the contained string is either new-line, either carriage-return.
		/// </summary>
		public bool IsLineBreak
		{
			get { return _value[0] == '\r' || _value[0] == '\n'; }
		}

		/// <summary>
		/// Gets the string value contained in the Word instance.
		/// </summary>
		public string Value
		{
			get { return _value; }
		}

		/// <summary>
		/// Gets the width of the contained string in units obtained from the parent graphics.
		/// </summary>
		public float Width
		{
			get { return _width; }
		}

		/// <summary>
		/// Gets the offset from the pen position of the contained string.
		/// </summary>
		public SizeF Offset
		{
			get { return _offset; }
		}

		/// <summary>
		/// Gets the StringFormat instance used with drawing and measurement methods.
		/// </summary>
		public static StringFormat SFormat
		{
			get { return _sformat; }
		}

		/// <summary>
		/// Gets the default rectangle used with drawing and measurement methods.
		/// </summary>
		public static RectangleF SRect
		{
			get { return _srect; }
		}
	}


	/// <summary>
	/// Represents a strongly typed collection of Word objects.
	/// </summary>
	public class WordList : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the WordList class.
		/// </summary>
		/// <param name="values">The word items that will be contained in the list.</param>
		public WordList(ICollection values)
		{
			// This copies the current items; later changes to the source list do not show here.
			InnerList.AddRange(values);
		}

		/// <summary>
		/// Determines whether the WordList contains a specific word instance.
		/// </summary>
		/// <param name="word">A Word instance to locate in the WordList</param>
		public bool Contains(Word word)
		{
			return InnerList.Contains(word);
		}

		/// <summary>
		/// Gets a Word object at the specified position.
		/// </summary>
		public Word this[int index]
		{
			get { return InnerList[index] as Word; }
		}
	}


	/*
	 * Main parsers
	 */

	/// <summary>
	/// Represents a fragment of text that can be drawn using an IGraphics instance.
	/// </summary>
	public abstract class Text
	{
		private string _text = "";
		private ArrayList _words = null;
		private WordList _readOnlyWords = null;
		private float _height = 0;

		/// <summary>
		/// Initializes a new Text instance.
		/// </summary>
		protected Text()
		{
			_text = "";
			_words = new ArrayList(256);
			_readOnlyWords = new WordList(_words);
			_height = 0;
		}


		/// <summary>
		/// Processes a text string and constructs array of words and measures them.
		/// </summary>
		/// <param name="text">The string to setup.</param>
		/// <param name="graphics">The parent graphics element.</param>
		/// <param name="font">The desired font.</param>
		public void Setup(string text, IGraphics graphics, System.Drawing.Font font)
		{
			_text = text;
			_words.Clear();

			ProcessText();
			// The list is rebuilt after ProcessText because WordList copies items when built; the
			// one made in the constructor stays empty.
			_readOnlyWords = new WordList(_words);

			// Measuring uses the shared Word.SFormat, so Setup calls on all Text instances measure
			// one at a time.
			lock (typeof(Graphics))
			{
				foreach (Word w in _words)
					w.UpdateMeasures(graphics, font);

				_height = graphics.GetFontHeight(font);
			}
		}

		/// <summary>
		/// Replaces HTML escape sequences with the characters they stand for.
		/// </summary>
		/// <param name="text">A string containing HTML escape sequences.</param>
		public static string NormalizeHtml(string text)
		{
			// Replace HTML specific escape chars

			text = text.Replace("&lt;", "<");
			text = text.Replace("&gt;", ">");
			// &amp; is replaced last so that "&amp;lt;" becomes "&lt;", not "<".
			text = text.Replace("&amp;", "&");

			return text;
		}

		/// <summary>
		/// Splits a text fragment into named words.
		/// </summary>
		/// <param name="fragment">The text to split.</param>
		public static string[] Split(string fragment)
		{
			ArrayList list = new ArrayList();
			// Empty input gives an empty array; null throws NullReferenceException.
			if (fragment.Length == 0)
				return list.ToArray(System.Type.GetType("System.String")) as string[];

			int position = 0;
			// Pieces never come out empty. Example: "a  b\r\nc" gives "a", "  ", "b", "\r\n", "c".
			string word = fragment[position].ToString();
			while (++position < fragment.Length)
			{
				char nextChar = fragment[position];
				if (nextChar == '\n')
				{
					if (word.Length > 0)
					{
						// A pending \r joins the \n to form one line break; a lone \n becomes its
						// own piece.
						if (word[0] == '\r')
						{
							word += nextChar.ToString();
							list.Add(word);
						}
						else
						{
							list.Add(word);
							list.Add(nextChar.ToString());
						}
					}
					else
						list.Add(nextChar.ToString());

					word = "";
					continue;
				}

				if (nextChar == '\r')
				{
					if (word.Length > 0)
						list.Add(word);

					// \r is held back in case a \n follows.
					word = nextChar.ToString();
					continue;
				}

				if (nextChar == ' ' || nextChar == '\t')
				{
					if (word.Length > 0)
					{
						if (word[0] == ' ' || word[0] == '\t')
						{
							word += nextChar.ToString();
							continue;
						}

						list.Add(word);
						word = nextChar.ToString();
					}
					else word += nextChar.ToString();

					continue;
				}

				if (word.Length > 0)
				{
					// Any other character ends a pending run of whitespace or a pending line
					// break.
					if (word[0] == ' ' || word[0] == '\t' || word[0] == '\r' || word[0] == '\n')
					{
						list.Add(word);
						word = "";
					}
				}

				word += nextChar.ToString();
			}

			if (word.Length > 0)
				list.Add(word);

			return list.ToArray(System.Type.GetType("System.String")) as string[];
		}

		/// <summary>
		/// In overriden class, initializes the InnerWords collection.
		/// </summary>
		protected abstract void ProcessText();

		/// <summary>
		/// Gets a list of parsed words.
		/// </summary>
		public WordList Words
		{
			get { return _readOnlyWords; }
		}

		/// <summary>
		/// Gets the specified input text.
		/// </summary>
		public string RawText
		{
			get { return _text; }
		}

		/// <summary>
		/// Gets text refined by removing markup tags.
		/// </summary>
		public virtual string PlainText
		{
			get { return _text; }
		}

		/// <summary>
		/// Gets reference to the inner words list.
		/// </summary>
		protected ArrayList InnerWords
		{
			get { return _words; }
		}

		/// <summary>
		/// Gets the height of a string drawn in previously specified font.
		/// </summary>
		public float Height
		{
			get { return _height; }
		}
	}


	/// <summary>
	/// Processes a string by breaking it into words.
	/// </summary>
	public class PlainText : Text
	{
		/// <summary>
		/// Initializes a new Plain text instance.
		/// </summary>
		public PlainText()
			: base()
		{
		}

		/// <summary>
		/// Breaks the inner text fragment.
		/// </summary>
		protected override void ProcessText()
		{
			string[] words = Text.Split(RawText);
			foreach (string wordstr in words)
				InnerWords.Add(new Word(wordstr));
		}
	}
}
