using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Obvebex.MindFusion.Scripting
{
	/// <summary>
	/// Splits the whole input into tokens inside the constructor, so a Lexer that was built always
	/// holds a complete token list. Text outside square brackets becomes Text tokens. Inside
	/// brackets, each handler is tried in the fixed order below, and any character no handler
	/// accepts throws.
	/// </summary>
	internal class Lexer
	{
		// static regex for identifiers
		private static Regex identifierRegex;
		// static regex for text that is outside expressions
		private static Regex textRegex;
		// static regex for numbers of type int
		private static Regex intNumberRegex;
		// static regex for numbers of type float
		private static Regex floatNumberRegex;
		// static regex for colors
		private static Regex colorRegex;
		// static regex for white spaces
		private static Regex wsRegex;
		// recognized tokens
		private List<Token> tokens;
		// current position within input
		private int current;
		// compile options
		private CompileOptions options;
		// input string
		private string input;
		// true while inside an expression
		private bool inExp;
		// true while inside a format
		private bool inFormat;
		// true while inside a culture
		private bool inCulture;
		/// <summary>
		/// Initializes static members of Lexer class
		/// </summary>
		static Lexer()
		{
			// define options for regex compiler
			RegexOptions options = RegexOptions.None;
			// optimize
			options = RegexOptions.Compiled;
			// create static regexes
			identifierRegex = new Regex(@"[a-zA-Z_][a-z_A-Z0-9]*", options);
			// Matches everything up to the next '['. At a '[' the match is empty, and Match
			// rejects empty matches, so Text fails and Osb takes the bracket.
			textRegex = new Regex(@"[^\[]*", options);
			intNumberRegex = new Regex(@"[0-9]+", options);
			// Also matches plain integers such as "42". Because FloatNumber is tried before
			// IntNumber, a bare integer becomes a FloatNumber token unless the previous token is
			// an identifier or a dot.
			floatNumberRegex = new Regex(@"[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?", options);
			colorRegex = new Regex(@"#[a-zA-Z0-9]*", options);
			// Can match zero characters. Match treats an empty match as failure, so Ws succeeds
			// only on an actual white-space character.
			wsRegex = new Regex(@"[\s]*", options);
		}
		public Lexer(string input, CompileOptions options)
		{
			// remember options
			this.options = options;
			// start at position 0
			current = 0;
			// remember input
			this.input = input;
			// not in expression
			inExp = false;
			// not in format
			inFormat = false;
			// not in culture
			inCulture = false;
			// create token array
			tokens = new List<Token>();
			// process input
			while (current < input.Length)
			{
				// process text
				if (Text()) continue;
				// process white space
				if (Ws()) continue;
				// process opening square bracket
				if (Osb()) continue;
				// process closing square bracket
				if (Csb()) continue;
				// process opening bracket
				if (Ob()) continue;
				// process closing bracket
				if (Cb()) continue;
				// process null
				if (Null()) continue;
				// process identifier
				if (Identifier()) continue;
				// process floating point number
				if (FloatNumber()) continue;
				// process integer number
				if (IntNumber()) continue;
				// process color
				if (Color()) continue;
				// process string
				if (String()) continue;
				// process operator +
				if (OpAdd()) continue;
				// process operator -
				if (OpSubtract()) continue;
				// process operator *
				if (OpMultiply()) continue;
				// process operator /
				if (OpDivide()) continue;
				// process operator %
				if (OpMod()) continue;
				// process operator <=
				if (OpLessOrEqual()) continue;
				// process operator >=
				if (OpGreaterOrEqual()) continue;
				// process operator !=
				if (OpNotEqual()) continue;
				// process operator <
				if (OpLess()) continue;
				// process operator >
				if (OpGreater()) continue;
				// process operator ==
				if (OpEqual()) continue;
				// process operator !
				if(!options.InterpretExclamationAsReference && OpNot()) continue;
				// process operator &&
				if(OpConditionalAnd()) continue;
				// process operator &
				if(OpAnd()) continue;
				// process operator ||
				if(OpConditionalOr()) continue;
				// process operator |
				if(OpOr()) continue;
				// process operator ^
				if (!options.InterpretCircumflexAsPower)
				{
					// The same '^' character becomes either OpXor or OpPower, depending on
					// InterpretCircumflexAsPower. The option is read only here.
					if (OpXor()) continue;
				}
				else
				{
					// Power replaces xor entirely when the option is set. Xor is then not
					// available.
					if (OpPower()) continue;
				}
				// process operator !
				if (options.InterpretExclamationAsReference && OpReference()) continue;
				// process operator .
				if (OpDot()) continue;
				// process operator =
				if (OpAssign()) continue;
				// process comma
				if (Comma()) continue;
				// process operator @
				if(OpFormat()) continue;
				// process discard formatting
				if(Discard()) continue;
				// process format
				if(Format()) continue;
				// process operator :
				if (OpCulture()) continue;
				// process culture
				if (Culture()) continue;
				// process semi-colon
				if (OpExpressionSeparator()) continue;
				// processing failed, throw an exception
				throw new Exception(string.Format("Failed to recognize character '{0}' at position {1} within the input string '{2}'.", input[current], current, input));
			}
		}
		/// <summary>
		/// Checks whether a character is the same as one at current position
		/// </summary>
		private bool Match(char c)
		{
			// Callers only reach this while current < input.Length, so the index is in range.
			return input[current] == c;
		}
		/// <summary>
		/// Checks whether a string is the same as a substring at current position
		/// </summary>
		private bool Match(string s)
		{
			return input.Substring(current).StartsWith(s);
		}
		/// <summary>
		/// Checks whether a regex matches a substring starting at current position
		/// and returns length of the match
		/// </summary>
		private bool Match(Regex regex, out int length)
		{
			// initialize out parameter
			length = 0;
			// find match
			Match m = regex.Match(input, current);
			// no matches, return false
			if (m == null) return false;
			// match length is zero, return false
			else if (m.Length == 0) return false;
			// match doesn't start at current, return false
			else if (m.Index != current) return false;
			// found a match, save length
			length = m.Length;
			// return success
			return true;
		}
		/// <summary>
		/// Processes white spaces
		/// </summary>
		private bool Ws()
		{
			int length = 0;
			// match white spaces
			if (Match(wsRegex, out length))
			{
				// match is valid, advance current
				current++;
				// return success
				return true;
			}
			// match failed, return failure
			return false;
		}
		/// <summary>
		/// Processes opening bracket
		/// </summary>
		private bool Ob()
		{
			if (Match('('))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.Ob));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes closing bracket
		/// </summary>
		private bool Cb()
		{
			if (Match(')'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.Cb));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes opening square bracket
		/// </summary>
		private bool Osb()
		{
			if (!inExp)
			{
				if (Match('['))
				{
					tokens.Add(new Token(input.Substring(current, 1), TokenType.Osb));
					current++;
					// From here until the matching ']', Text is disabled and the expression
					// handlers run. A nested '[' is not taken by Osb while inExp is true.
					inExp = true;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Processes closing square bracket
		/// </summary>
		private bool Csb()
		{
			if (inExp)
			{
				if (Match(']'))
				{
					tokens.Add(new Token(input.Substring(current, 1), TokenType.Csb));
					current++;
					inExp = false;
					// Leaving the expression also ends any open format or culture part. The next
					// expression therefore starts with strings enabled and ':' not yet an
					// operator.
					inFormat = false;
					inCulture = false;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Processes add operator
		/// </summary>
		private bool OpAdd()
		{
			if (Match('+'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpAdd));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes subtract operator
		/// </summary>
		private bool OpSubtract()
		{
			if (Match('-'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpSubtract));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes multiply operator
		/// </summary>
		private bool OpMultiply()
		{
			if (Match('*'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpMultiply));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes divide operator
		/// </summary>
		private bool OpDivide()
		{
			if (Match('/'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpDivide));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes mod operator
		/// </summary>
		private bool OpMod()
		{
			if (Match('%'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpMod));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes less than operator
		/// </summary>
		private bool OpLess()
		{
			if (Match('<'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpLess));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes greater than operator
		/// </summary>
		private bool OpGreater()
		{
			if (Match('>'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpGreater));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes assign operator
		/// </summary>
		private bool OpAssign()
		{
			if (Match('='))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpAssign));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes equal operator
		/// </summary>
		private bool OpEqual()
		{
			// Runs after OpLess and OpGreater but before OpAssign, so "==" is one token while "="
			// alone is OpAssign.
			if (Match("=="))
			{
				tokens.Add(new Token(input.Substring(current, 2), TokenType.OpEqual));
				current += 2;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes not equal operator
		/// </summary>
		private bool OpNotEqual()
		{
			if (Match("!="))
			{
				tokens.Add(new Token(input.Substring(current, 2), TokenType.OpNotEqual));
				current += 2;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes less-or-equal operator
		/// </summary>
		private bool OpLessOrEqual()
		{
			// Must run before OpLess, otherwise "<=" would split into '<' and '='. The same
			// applies to ">=" and "!=" ahead of their one-character forms.
			if (Match("<="))
			{
				tokens.Add(new Token(input.Substring(current, 2), TokenType.OpLessOrEqual));
				current += 2;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes greater-or-equal operator
		/// </summary>
		private bool OpGreaterOrEqual()
		{
			if (Match(">="))
			{
				tokens.Add(new Token(input.Substring(current, 2), TokenType.OpGreaterOrEqual));
				current += 2;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes not operator
		/// </summary>
		private bool OpNot()
		{
			// not operator is not allowed within format string
			if (inFormat) return false;
			// Returns false inside a format, so '!' there reaches Discard further down the chain.
			if (Match('!'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpNot));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes and operator
		/// </summary>
		private bool OpAnd()
		{
			if (Match('&'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpAnd));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes or operator
		/// </summary>
		private bool OpOr()
		{
			if (Match('|'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpOr));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Determines whether exclusive or operator is near the current position
		/// </summary>
		private bool OpXor()
		{
			if (Match('^'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpXor));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Determines whether power operator is near the current position
		/// </summary>
		private bool OpPower()
		{
			if (Match('^'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpPower));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Determines whether conditional and operator is near the current position
		/// </summary>
		private bool OpConditionalAnd()
		{
			// Must run before OpAnd so that "&&" is not read as two '&' tokens. "||" is placed
			// before '|' for the same reason.
			if (Match("&&"))
			{
				tokens.Add(new Token(input.Substring(current, 2), TokenType.OpConditionalAnd));
				current += 2;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Determines whether conditional or operator is near the current position
		/// </summary>
		private bool OpConditionalOr()
		{
			if (Match("||"))
			{
				tokens.Add(new Token(input.Substring(current, 2), TokenType.OpConditionalOr));
				current += 2;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Determines whether reference operator is near the current position
		/// </summary>
		private bool OpReference()
		{
			if (Match('!'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpReference));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Determines whether member access operator is near the current position
		/// </summary>
		private bool OpDot()
		{
			if (Match('.'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpDot));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Determines whether format operator is near current position
		/// </summary>
		private bool OpFormat()
		{
			if (Match('@'))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpFormat));
				current++;
				// The format state lasts until the closing ']'. Meanwhile OpNot is disabled, and a
				// quoted string is read as a Format token instead of a String.
				inFormat = true;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Determines whether culture operator is near the current position
		/// </summary>
		private bool OpCulture()
		{
			// culture operator is not allowed unless in format
			if (inFormat)
			{
				// Outside a format part, ':' matches no handler and therefore throws.
				if (Match(':'))
				{
					tokens.Add(new Token(input.Substring(current, 1), TokenType.OpCulture));
					current++;
					// After ':', quoted text is read only as a Culture token. Format and Discard
					// stop matching until ']'.
					inCulture = true;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Determines whether semi-colon operator is near current position
		/// </summary>
		private bool OpExpressionSeparator()
		{
			// Accepts ';' as the separator between expressions.
			if (Match(';') || Match(","))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.OpExpressionSeparator));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Determines whether comma is near the current position
		/// </summary>
		private bool Comma()
		{
			if (Match(','))
			{
				tokens.Add(new Token(input.Substring(current, 1), TokenType.Comma));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes text found in input string
		/// </summary>
		private bool Text()
		{
			// do not process text if inside expression
			if (inExp) return false;
			int length = 0;
			// try to match text regex
			if (Match(textRegex, out length))
			{
				// match is valid, create token
				tokens.Add(new Token(input.Substring(current, length), TokenType.Text));
				// advance current
				current += length;
				// return success
				return true;
			}
			// match failed, return failure
			return false;
		}
		/// <summary>
		/// Processes an identifier found in input string
		/// </summary>
		private bool Identifier()
		{
			int length = 0;
			// try to match identifier regex
			if (Match(identifierRegex, out length))
			{
				// match is valid, create token
				tokens.Add(new Token(input.Substring(current, length), TokenType.Identifier));
				// advance current
				current += length;
				// return success
				return true;
			}
			// match failed, return failure
			return false;
		}
		/// <summary>
		/// Processes an integer number
		/// </summary>
		private bool IntNumber()
		{
			// remember whether previous token was dot operator
			bool first = false;
			// get last token
			Token lastToken = tokens.Count > 0 ? tokens[tokens.Count - 1] : null;
			// if it is dot operator then current token is integer not real number
			if (lastToken != null && lastToken.Type == TokenType.OpDot) first = true;
			int length = 0;
			if (Match(intNumberRegex, out length))
			{
				// After a dot, the number is marked FirstIntNumber. For example, "a.0.1" yields
				// Identifier, OpDot, FirstIntNumber "0", OpDot, FirstIntNumber "1", not a float
				// "0.1".
				tokens.Add(new Token(input.Substring(current, length), first ? TokenType.FirstIntNumber : TokenType.IntNumber));
				current += length;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes null
		/// </summary>
		private bool Null()
		{
			int length = 4;
			// "null" counts only when it is not followed by a letter, so "nullable" goes to
			// Identifier. A following digit or underscore does not block it: "null1" gives Null
			// and then a number.
			if (input.Substring(current).StartsWith("null") && (input.Length == current + length || !Char.IsLetter(input[current + length])))
			{
				tokens.Add(new Token(input.Substring(current, length), TokenType.Null));
				current += length;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes a string
		/// </summary>
		private bool String()
		{
			// do not process string outside of an expression
			// do not process regular string within a format string
			if (!inExp || inFormat || inCulture) return false;
			// first character must be quote
			if (current == input.Length - 1) return false;
			// Returns false for a quote in the last position. No quote escaping exists, so the
			// first following quote always ends the string.
			if (input[current]!='"') return false;
			// start looking for a matching quote from the next character
			int nextQuotePosition = current+1;
			// cycle until we find matching quote or eof
			while(true)
			{
				// next matching quote not found, return with failure
				if (nextQuotePosition == input.Length) return false;
				// if character is quote then we found the match
				if (input[nextQuotePosition]=='"')
				{
					// create token without quotes
					tokens.Add(new Token(input.Substring(current + 1, (nextQuotePosition - 1) - current), TokenType.String));
					// advance current and return with success
					current = nextQuotePosition+1;
					// If no closing quote is found, the method returns false with current
					// unchanged. The remaining handlers then get the quote, and if none accepts
					// it, the constructor throws.
					return true;
				}
				// iterate to next character
				nextQuotePosition++;
			}
		}
		/// <summary>
		/// Processes a floating point number
		/// </summary>
		private bool FloatNumber()
		{
			// floating point number cannot follow an identifier or a dot operator
			Token lastToken = tokens.Count > 0 ? tokens[tokens.Count-1] : null;
			// After an identifier or a dot, digits skip the float regex and fall through to
			// IntNumber. This keeps member indexes such as ".0" as integers.
			if(lastToken != null && (lastToken.Type == TokenType.Identifier || lastToken.Type == TokenType.OpDot)) return false;
			int length = 0;
			if (Match(floatNumberRegex, out length))
			{
				tokens.Add(new Token(input.Substring(current, length), TokenType.FloatNumber));
				current += length;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes color literal
		/// </summary>
		private bool Color()
		{
			int length = 0;
			// try to match color regex
			if (Match(colorRegex, out length))
			{
				// match is valid, create token
				tokens.Add(new Token(input.Substring(current, length), TokenType.Color));
				// advance current
				current += length;
				// return success
				return true;
			}
			// match failed, return failure
			return false;
		}
		/// <summary>
		/// Processes format string
		/// </summary>
		private bool Format()
		{
			// do not process string outside of a format string
			if (!inFormat || inCulture) return false;
			// first character must be quote
			if(current == input.Length-1) return false;
			// The format token keeps its quotes. For example, @"n2" gives the Format token
			// "\"n2\"", 4 characters.
			if (input[current]!='"') return false;
			// start looking for a matching quote from the next character
			int nextQuotePosition = current+1;
			// cycle until we find matching quote or eof
			while(true)
			{
				// next matching quote not found, return with failure
				if (nextQuotePosition == input.Length) return false;
				// if character is quote then we found the match
				if (input[nextQuotePosition]=='"')
				{
					// create token including quotes
					tokens.Add(new Token(input.Substring(current, (nextQuotePosition-current)+1), TokenType.Format));
					// advance current and return with success
					current = nextQuotePosition+1;
					return true;
				}
				// iterate to next character
				nextQuotePosition++;
			}
		}
		/// <summary>
		/// Discards default formatting ("n3")
		/// </summary>
		private bool Discard()
		{
			// do not process discard operator outside of a format string
			if (!inFormat || inCulture) return false;
			if (Match('!'))
			{
				// '!' inside a format part becomes a Discard token, not a not operator.
				tokens.Add(new Token(input.Substring(current, 1), TokenType.Discard));
				current++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Processes culture within a format string
		/// </summary>
		private bool Culture()
		{
			// check whether processing culture
			if (!inCulture) return false;
			// first character must be quote
			if (current == input.Length - 1) return false;
			// The culture token keeps its quotes, the same way format tokens do.
			if (input[current] != '"') return false;
			// start looking for a matching quote from the next character
			int nextQuotePosition = current + 1;
			// cycle until we find matching quote or eof
			while (true)
			{
				// next matching quote not found, return with failure
				if (nextQuotePosition == input.Length) return false;
				// if character is quote then we found the match
				if (input[nextQuotePosition] == '"')
				{
					// create token including quotes
					tokens.Add(new Token(input.Substring(current, (nextQuotePosition - current) + 1), TokenType.Culture));
					// advance current and return with success
					current = nextQuotePosition + 1;
					return true;
				}
				// iterate to next character
				nextQuotePosition++;
			}
		}
		/// <summary>
		/// Returns token list
		/// </summary>
		public List<Token> Tokens
		{
			// Returns the live list, so changes made by a caller affect this lexer's tokens.
			get { return tokens; }
		}
	}
}
