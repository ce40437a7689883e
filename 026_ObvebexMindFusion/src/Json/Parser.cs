/*
 * Parses JSON text with one shared cursor, pos, over the json string and its length len, both set
 * by ReadJsonObject before any reader runs. ReadValues looks at the next non-blank character and
 * hands off to the dictionary, array, date, string or primitive reader, and these call ReadValues
 * again for nested values. Each reader leaves pos just past what it consumed, and PrevChar steps
 * back when a reader has looked one character too far. Objects become JsonObject, arrays
 * ArrayList, and Date(...) values DateTime, while numbers, true and false stay raw strings.
 */
using System;
using System.Collections;

namespace Obvebex.MindFusion.Json
{
	/// <summary>
	/// Parses a json string into a JsonObject
	/// </summary>
	public class Parser
	{
		/// <summary>
		/// Initializes a new instance of the Parser class
		/// </summary>
		public Parser ()
		{
		}

		/// <summary>
		/// Reads the json string into a JsonObject
		/// </summary>
		public JsonObject ReadJsonObject (string json, JsonContext context)
		{
			this.context = context;
			this.json = json;
			pos = 0;
			len = json.Length;

			// Consumes the opening brace so ReadDictionary starts at the first key; text not
			// starting with '{' gives an empty object rather than an error.
			if (NextChar (true) == '{') {
				return ReadDictionary ();
			}
				
			return new JsonObject ();
		}

		private object ReadValues ()
		{
			char? c = NextChar (true);
			if (c == null)
				return null;

			if (c == '{') {
				return ReadDictionary ();
			}

			if (c == '[') {
				return ReadArray ();
			}
			
			// pos is already past c, so this matches Date( right after a leading character such as
			// a quote.
			if (pos + "Date(".Length < len) {
				if (json.Substring (pos, "Date(".Length) == "Date(") {
					return ReadDateTime ();
				}
			}
			
			if (c == '"')
				return ReadString ();

			// Puts c back so ReadPrimitive sees the first character of the literal.
			PrevChar ();
			return ReadPrimitive ();
		}

		private JsonObject ReadDictionary ()
		{
			// Created up front so "{}" returns an empty JsonObject, not null.
			JsonObject jsonDictionary = new JsonObject ();

			while (pos < len) {
				char? c = NextChar (true);
				string key = null;
				if (c == '}') {
					break;
				}
				// ReadString takes the quote just consumed as its delimiter; the next NextChar
				// skips the character after the key, expected to be the colon.
				if (c != '}') {
					key = ReadString ();
					c = NextChar (true);
				}

				object obj = ReadValues ();

				// The indexer overwrites, so a repeated key keeps its last value.
				jsonDictionary [key] = new JsonValue (obj);

				c = NextChar (true);
				if (c == '}') {
					break;
				}
			}

			return jsonDictionary;
		}

		private ArrayList ReadArray ()
		{
			ArrayList array = new ArrayList ();

			while (pos < len && NextChar (true) != ']') {
				PrevChar ();

				char? c;
				object obj = ReadValues ();
				array.Add (obj);
				c = NextChar (true);
				if (c == ']') {
					break;
				}
			}

			return array;
		}

		private object ReadDateTime ()
		{
			var sb = new System.Text.StringBuilder ();
			int start = pos;
			while (pos < len) {
				string s = sb.ToString ();
				if (s.IndexOf (")") > -1) {
					// Also consumes the character after the closing parenthesis, such as the
					// closing quote.
					NextChar ();

					long unixTimeInMilliSec;

					// TrimStart drops any leading D, a, t, e or ( characters; for Date(1000) val
					// is 1000, giving 10,000,000 ticks plus JsonContext.dtOrigin, as UTC.
					string val = s.TrimStart ("Date(".ToCharArray ()).TrimEnd (")".ToCharArray ());
					if (long.TryParse (val, out unixTimeInMilliSec)) {
						return new DateTime (unixTimeInMilliSec * 10000 + JsonContext.dtOrigin, DateTimeKind.Utc);
					}
					break;
				}

				char? c = NextChar ();
				sb.Append (c);
			}
			// If the number does not parse, rewinds so ReadString, via PrevChar, takes the
			// character before Date( as its quote.
			pos = start;
			return ReadString ();
		}

		private string ReadString ()
		{
			var sb = new System.Text.StringBuilder ();
			// Reads back the opening quote the caller consumed, to use as the closing delimiter,
			// then restores pos.
			char? quoteChar = PrevChar ();
			NextChar ();
			bool escape = false;
			char? c = null;
			while ((c = NextChar ()) != null) {
				if (c == '\\') {
					if (escape) {
						sb.Append ('\\');
						escape = false;
					} else {
						escape = true;
					}
				} else {
					if (escape) {
						AddChar (c, sb);
						escape = false;
					} else {
						if (c == quoteChar)
							return sb.ToString ();
						sb.Append (c);
					}
				}
			}

			// Input ending before the closing quote gives an empty string, not the partial text.
			return "";
		}

		private object ReadPrimitive ()
		{
			var sb = new System.Text.StringBuilder ();

			while (pos < len) {
				char? c = NextChar ();
				if (c == ',' || c == ':' || c == '}' || c == ']' ||
					c == '\r' || c == '\n') {
					// Leaves the delimiter for the caller's next NextChar.
					PrevChar ();
					break;
				}

				sb.Append (c.Value);
			}

			string s = sb.ToString ();
			if (s == "null")
				return null;

			return s;
		}

		private char? NextChar ()
		{
			return NextChar (false);
		}

		private char? NextChar (bool skipWhitespace)
		{
			while (len > pos) {
				char c = json [pos++];
				if (!char.IsWhiteSpace (c) || !skipWhitespace) {
					return c;
				}
			}
			return null;
		}

		private string NextChars (int count)
		{
			if (len >= pos + count) {
				string s = json.Substring (pos, count);
				pos += count;
				return s;
			}
			return null;
		}

		private char? PrevChar ()
		{
			if (pos > 0) {
				pos--;
				return json [pos];
			}
			return null;
		}

		private void AddChar (char? c, System.Text.StringBuilder sb)
		{
			if (c == '"' || c == '\'' || c == '/')
				sb.Append (c.Value);
			else if (c == 'b')
				sb.Append ('\b');
			else if (c == 'f')
				sb.Append ('\f');
			else if (c == 'n')
				sb.Append ('\n');
			else if (c == 'r')
				sb.Append ('\r');
			else if (c == 't')
				sb.Append ('\t');
			else if (c == 'u')
				sb.Append ((char)int.Parse (NextChars (4), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture));
		}

		private JsonContext context;
		private string json;
		private int pos;
		private int len;
	}
}
