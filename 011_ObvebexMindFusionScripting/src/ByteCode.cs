/*
 * Compiles a parse tree into a flat list of postfix instructions, then runs that list against an
 * EvaluationContext. The constructor walks the tree with children first and writes an Op code into
 * one List<object>, followed by any inline operands such as literal values, names and child
 * counts. A Token stack lets each identifier see its direct parent while the list is built.
 * Evaluate runs the list on an operand stack. Names, members, colors and quantities stay
 * unresolved until an operator needs their value, so an assignment can still reach its target.
 * Unary and binary arithmetic go through the nested Calc class, which promotes both operands to a
 * common type using a fixed priority table and then calls a per-type overload.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Linq;

namespace Obvebex.MindFusion.Scripting
{
	#region [ ByteCode ]

	/// <summary>
	/// Represents a compiled script, which can be evaluated in a context.
	/// </summary>
	public sealed class ByteCode 
	{
		/// <summary>
		/// Returns an empty script, representing nothing.
		/// </summary>
		public static ByteCode Empty()
		{
			// A null root skips BuildCode, so the instruction list stays empty and the public
			// Evaluate returns null for this script.
			return new ByteCode(null);
		}

		internal ByteCode(ParseTreeNode root)
		{	
			code = new List<object>();
			// This stack is used only while building; it holds the tokens of the nodes currently
			// being visited, so the Identifier case can read its parent with Peek.
			stack = new Stack<Token>();
			if (root != null) BuildCode(root);
		}

		/// <summary>
		/// Post-order walk: every child's instructions are emitted before the node's own, so at run
		/// time each operator finds its operands already on the value stack. For example, 1 + 2
		/// becomes Int, 1, Int, 2, Add.
		/// </summary>
		private void BuildCode(ParseTreeNode node)
		{
			Token token = node.Token;

			if (node.Children.Count > 0)
			{
				// The token is on the stack only while its children are visited and is popped
				// afterwards, so each Identifier sees its direct parent and never a sibling. A
				// null token may also be pushed, which is why the Identifier case checks for null.
				stack.Push(token);
				foreach (ParseTreeNode child in node.Children)
					BuildCode(child);
				stack.Pop();
			}

			// A node without a token emits nothing itself and contributes only its children's
			// instructions.
			if (token == null) 
				return;

			switch (token.Type)
			{
				case TokenType.Text: 
					code.Add(Op.Text);
					code.Add(token.Text);
					break;
				case TokenType.FloatNumber:
					code.Add(Op.Float);
					// Invariant culture keeps the decimal separator independent of machine
					// settings; NumberStyles.Any also accepts signs, exponents and group
					// separators.
					code.Add(double.Parse(token.Text, NumberStyles.Any, CultureInfo.InvariantCulture));
					break;
				case TokenType.IntNumber:
					code.Add(Op.Int);
					code.Add(int.Parse(token.Text, NumberStyles.Any, CultureInfo.InvariantCulture));
					break;
				case TokenType.String:
					code.Add(Op.String);
					code.Add(token.Text);
					break;
				case TokenType.Null:
					code.Add(Op.Null);					
					break;
				case TokenType.Color:
					code.Add(Op.Color);
					code.Add(ParseColor(token.Text));
					break;
				case TokenType.OpAdd: 
					code.Add(Op.Add);
					break;				
				case TokenType.OpSubtract: 
					// The child count separates the two uses of '-': a - b has two children and
					// becomes Sub, while -a has one child and becomes Minus.
					if (node.Children.Count > 1)
						code.Add(Op.Sub);
					else code.Add(Op.Minus);
					break;				
				case TokenType.OpMultiply:
					code.Add(Op.Mul);
					break;
				case TokenType.OpDivide: 
					code.Add(Op.Div);
					break;
				case TokenType.OpMod:
					code.Add(Op.Mod);
					break;
				case TokenType.OpLess:
					code.Add(Op.Less);
					break;				
				case TokenType.OpGreater: 
					code.Add(Op.Greater);
					break;				
				case TokenType.OpEqual:
					code.Add(Op.Equal);
					break;				
				case TokenType.OpNotEqual: 
					code.Add(Op.NotEqual);
					break;				
				case TokenType.OpLessOrEqual:
					code.Add(Op.LessOrEqual);
					break;				
				case TokenType.OpGreaterOrEqual:
					code.Add(Op.GreaterOrEqual);
					break;
				case TokenType.OpNot: 
					code.Add(Op.Not);
					break;
				case TokenType.OpAnd:
					code.Add(Op.And);
					break;				
				case TokenType.OpXor: 
					code.Add(Op.Xor);
					break;				
				case TokenType.OpPower: 
					code.Add(Op.Power);
					break;				
				case TokenType.OpOr:
					code.Add(Op.Or);
					break;				
				case TokenType.OpConditionalAnd: 
					code.Add(Op.ConditionalAnd);
					break;				
				case TokenType.OpConditionalOr: 
					code.Add(Op.ConditionalOr);
					break;
				case TokenType.OpDot: 
					code.Add(Op.Dot);
					// The child count is stored as an operand so Evaluate knows how many names to
					// pop. For example, a.b.c has three children and stores 3.
					code.Add(node.Children.Count);
					break;
				case TokenType.OpReference:
					code.Add(Op.Reference);
					code.Add(node.Children.Count);
					break;
				case TokenType.OpAssign:
					code.Add(Op.Assign);
					break;
				case TokenType.OpFormat:
					code.Add(Op.Formatting);
					break;
				case TokenType.Discard:
					code.Add(Op.Discard);
					break;
				case TokenType.Format:
					code.Add(Op.Format);
					// The first and last characters of the token text are dropped, so only the
					// enclosed format text is stored.
					code.Add(token.Text.Substring(1, token.Text.Length - 2));
					break;
				case TokenType.Culture:
					code.Add(Op.Culture);
					code.Add(token.Text.Substring(1, token.Text.Length - 2));
					break;
				case TokenType.Identifier:
					// The parent decides how a name is compiled. Under Dot or Reference it becomes
					// a plain name string. Under a number it becomes the unit of a quantity, and
					// because children come first, the Quantity instruction lands just before the
					// number's own Int or Float instruction. Otherwise it becomes a lazily
					// resolved Identifier.
					Token parent = stack.Peek();
					if (parent != null && 
						(parent.Type == TokenType.OpDot || parent.Type == TokenType.OpReference))
						code.Add(Op.ObjectOrMember);
					else if (parent != null &&
						(parent.Type == TokenType.IntNumber 
						|| parent.Type == TokenType.FloatNumber))
						code.Add(Op.Quantity);
					else code.Add(Op.Identifier);
					code.Add(token.Text);
					break;
				case TokenType.FunctionCall:
					code.Add(Op.FunctionCall);
					// Emits the argument count before the name; the FunctionCall case in Evaluate
					// reads them back in the same order.
					code.Add(node.Children.Count);
					code.Add(token.Text);
					break;
				case TokenType.OpExpressionSeparator:
					code.Add(Op.ExpressionSeparator);
					break;
			}
		}

		private object ParseColor(string text)
		{
			// Only the text is kept here; it is turned into a value later, when the private
			// Evaluate passes the representation to context.DoParseObject.
			return new Color(text);
		}

		/// <summary>
		/// Evaluates the script in the specified context and returns the result.
		/// </summary>
		/// <param name="context">The context under which the script is to be evaluated.</param>
		/// <returns>The value of the script expression.</returns>
		public object Evaluate(EvaluationContext context)
		{
			// This local value stack shadows the token-stack field, so each call starts empty and
			// builds no shared state.
			Stack<object> stack = new Stack<object>();

			int i = 0;
			while (i < code.Count)
			{
				// The local `code` shadows the field, so the list is reached through this.code.
				// The counter i moves past the opcode, and each case reads its inline operands
				// with further i++ steps.
				Op code = (Op)this.code[i++];

				switch (code)
				{
					case Op.Float: 
						double floatValue = (double)this.code[i++];
						stack.Push(floatValue);
						break;
					case Op.Int: 
						int intValue = (int)this.code[i++];
						stack.Push(intValue);
						break;
					case Op.String: 
						string stringValue = (string)this.code[i++];
						stack.Push(stringValue);
						break;
					case Op.Null: 
						stack.Push(null);
						break;
					case Op.Color:
						Color color = (Color)this.code[i++];
						stack.Push(color);
						break;
					// Layout example: a number 5 with unit child u is stored as Quantity, "u",
					// Int, 5. This case reads all four entries, so the number's own instruction
					// never runs as a separate step, and the int is widened to double.
					case Op.Quantity:
						string unit = (string)this.code[i++];
						Op quantityType = (Op)this.code[i++];
						double numericValue;
						if (quantityType == Op.Int)
							numericValue = (int)this.code[i++];
						else numericValue = (double)this.code[i++];
						stack.Push(new Quantity(numericValue, unit));
						break;
					// Pushes the format text plus a null placeholder for the culture. A following
					// Culture instruction replaces the placeholder, so Formatting always finds the
					// culture on top and the format beneath it.
					case Op.Format:
						string format = (string)this.code[i++];
						stack.Push(format);
						stack.Push(null);
						break;
					case Op.Discard:
						// An empty format makes the Formatting case push nothing, so the value of
						// the formatted expression is dropped.
						stack.Push("");
						stack.Push(null);
						break;
					case Op.Culture:
						string culture = (string)this.code[i++];
						// Removes the null culture placeholder left by the preceding Format
						// instruction.
						stack.Pop();
						stack.Push(culture);
						break;
					case Op.Text: 
						string text = (string)this.code[i++];
						stack.Push(text);
						break;
					case Op.Identifier: 
						string idname = (string)this.code[i++];
						// Left unresolved so Assign can treat it as a target; operators resolve it
						// through the private Evaluate.
						stack.Push(new Identifier(idname));
						break;
					case Op.ObjectOrMember: 
						string objname = (string)this.code[i++];
						// The raw name string is pushed so a later Dot or Reference instruction
						// can pop it as a name rather than a value.
						stack.Push(objname);
						break;
					case Op.Add:
					case Op.Sub:
					case Op.Mul:
					case Op.Div:
					case Op.Mod:
					case Op.Power:
					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
					case Op.And:
					case Op.Xor:
					case Op.Or:
					case Op.ConditionalAnd:
					case Op.ConditionalOr:
						// The right operand was pushed last, so it is popped and resolved before
						// the left one.
						object b = Evaluate(stack.Pop(), context);
						object a = Evaluate(stack.Pop(), context);
						// With RaiseExceptions off, unsupported operand types do not throw; Calc
						// returns the left operand instead.
						stack.Push(Calc.Do(a, b, code, context.RaiseExceptions));
						break;
					case Op.Minus:
					case Op.Not:
						object op = Evaluate(stack.Pop(), context);
						stack.Push(Calc.Do(op, code, context.RaiseExceptions));
						break;

					case Op.Dot:
						// Pops count - 1 member names, inserting each at the front to restore
						// source order, then pops the object beneath them. For a.b.c, names become
						// [b, c] and the object is "a", giving CreateMemberInfo("a", "b"), which
						// is then chained with "c".
						int count = (int)this.code[i++];
						List<string> names = new List<string>();

						for (int k = 0; k < count - 1; k++)
							names.Insert(0, (string)stack.Pop()); 

						object obj = stack.Pop();
						MemberInfo result = null;
						// A string object is a name and is resolved by the context. Any other
						// value, such as a function result, is wrapped directly in a MemberInfo.
						if (obj is string)
							result = context.CreateMemberInfo((string)obj, names[0]);
						else result = new MemberInfo(obj, names[0], context);

						for (int k = 1; k < names.Count; k++)
							result = context.CreateMemberInfo(result, names[k]);

						// The MemberInfo is pushed unread; its getter runs only when something
						// resolves it, and Assign uses its setter instead.
						stack.Push(result);
						break;

					case Op.Reference:
						// Pops the names after the first the same way as Dot, then requires the
						// first entry to be a name string; the context resolves the whole path at
						// once.
						int refcount = (int)this.code[i++];
						List<string> refnames = new List<string>();

						for (int k = 0; k < refcount - 1; k++)
							refnames.Insert(0, (string)stack.Pop());

						string name = (string)stack.Pop();
						stack.Push(context.ResolveReference(name, refnames.ToArray()));
						break;

					case Op.Assign:
						// The value is resolved, but the target is popped raw so it can still be
						// written to.
						object value = Evaluate(stack.Pop(), context);
						object prop = stack.Pop();
						if (prop is MemberInfo)
						{
							MemberInfo member = prop as MemberInfo;
							member.Value = value;
							stack.Push(value);
						}
						else if (prop is Identifier)
						{
							// Names the context reports as target properties are written through
							// the member of "this"; any other name is stored in the context as a
							// variable.
							if (context.IsTargetProperty((prop as Identifier).Name))
							{
								// we drive this case trough a regular member
								MemberInfo thisRef = context.CreateMemberInfo("this", (prop as Identifier).Name);
								thisRef.Value = value;
							}
							else
							{
								// we create local variable
								context.AssignIdentifier((prop as Identifier).Name, value);
							}
							// Pushing the assigned value lets an assignment be used as an
							// expression.
							stack.Push(value);
						}
						else
						{							
							// Any other target pushes nothing; with RaiseExceptions set, an
							// exception is thrown.
							if (context.RaiseExceptions)
								throw new Exception("Unable to assign member or variable.");
						}
						break;
						
					case Op.Formatting:
						// Pops in the reverse of the push order: culture, then format, then the
						// expression. An empty or null culture passes a null CultureInfo to
						// context.Format.
						string culture_to_use = (string)stack.Pop();
						string format_to_use = (string)stack.Pop();
						object expr=  Evaluate(stack.Pop(), context);

						// An empty format, as produced by Discard, leaves no result on the stack.
						if(!string.IsNullOrEmpty(format_to_use))
							stack.Push(context.Format(expr, format_to_use, (string.IsNullOrEmpty(culture_to_use))?
								null:new CultureInfo(culture_to_use)));
						break;

					case Op.FunctionCall:
						int argCount = (int)this.code[i++];
						string fname = (string)this.code[i++];
						object[] args = new object[argCount];
						// Arguments are popped last to first and stored from the end, so args[0]
						// is the first argument; each one is resolved before the call.
						for (int k = 0; k < argCount; k++)
							args[argCount - k - 1] = Evaluate(stack.Pop(), context);

						stack.Push(context.InvokeFunction(fname, args));
						break;

					case Op.ExpressionSeparator:
						// Both sides are resolved, the right one first. Only the right result
						// stays on the stack; the left is resolved only for its effects and then
						// dropped.
						object to_evaluate_later = Evaluate(stack.Pop(), context);
						object to_execute_now = Evaluate(stack.Pop(), context);
						stack.Push(to_evaluate_later);
						break;
				}
			}

			// An empty list gives null. A single remaining entry is resolved and returned as the
			// script's value.
			if (stack.Count == 0) return null;
			else if (stack.Count == 1)
			{
				return Evaluate(stack.Pop(), context);
			}
			else
			{
				// If we have more local variables on the stack, they are concatenated to form a string.
				// This is particularly usefull in cases ${x}${y}.
				// This is possible since the only two types of expressions that begin with '{' are expressions
				// in the form ${p} (established properties and global variables) or {time "FormatString"}
				// where formatting operation is applied (it doesn't get here). So, we always have consecutive
				// strings with no operator between them, that need to be just "attached" to each other.
				// Calling ToString on each of them, might not be the desired result.

				Stack<object> reverse = new Stack<object>();
				// Popping reverses the order, so the entries are moved to a second stack to be
				// appended in source order.
				while (stack.Count > 0)
					reverse.Push(stack.Pop());

				StringBuilder sb = new StringBuilder();
				while (reverse.Count > 0)
				{
					// Each entry is resolved on its own before it is appended, so lazy values
					// appear as their current values.
					sb.Append(Evaluate(reverse.Pop(), context));
				}

				return Convert.ToString(sb, context.CultureInfo);
			}
		}

		/// <summary>
		/// Resolves deferred stack values. A MemberInfo runs its getter on every call, an
		/// Identifier is looked up in the context, and a Color or Quantity is turned into a value
		/// by the context. Literals and already computed results are returned unchanged.
		/// </summary>
		private object Evaluate(object value, EvaluationContext context)
		{
			var valueAsMemberInfo = value as MemberInfo;
			if (valueAsMemberInfo != null) // lazy value getter
				return (value as MemberInfo).Value;
			else if (value is Identifier)
				return context.EvaluateIdentifier((value as Identifier).Name);
			else if (value is Color)
				return context.DoParseObject((value as Color).Representation);
			else if (value is Quantity)
			{
				Quantity quantity = (Quantity)value;
				return context.EvaluateQuantity(quantity.Value, quantity.Unit);
			}
			else return value;
		}

		/// <summary>
		/// Gets all the identifiers used in the compiled expression.
		/// </summary>
		public string[] Identifiers
		{
			get
			{
				List<string> identifiers = new List<string>();

				// Only entries typed as Op are opcodes. After an Identifier, ++i reads its name
				// and skips it. Names under Dot or Reference, and quantity units, are emitted
				// under other opcodes and are not listed. Repeated names appear once per use.
				for (int i = 0; i < code.Count; i++)
					if (code[i] is Op)
						if ((Op)code[i] == Op.Identifier)
							identifiers.Add(code[++i] as string);
				return identifiers.ToArray();
			}
		}

		internal int Length
		{
			// Counts raw entries, with opcodes and their inline operands mixed together, not
			// instructions.
			get { return code.Count; }
		}

		internal object this[int index]
		{
			get { return code[index]; }
		}

		private List<object> code;
		private Stack<Token> stack;

		/// <summary>
		/// Provides calculations for the scripting engine.
		/// </summary>
		private static class Calc
		{
			/// <summary>
			/// Higher priority wins when two operand types meet. For int (4) and double (0x0A),
			/// both become double. Bool is lowest, so with a number it becomes that number type:
			/// true converts to 1. String is highest, so 3 + "x" becomes "3" + "x", giving "3x".
			/// DateTime has a priority but no matching overload, so it reaches the error path in
			/// Do.
			/// </summary>
			static Calc()
			{
				typePriority = new Dictionary<Type, int>();
				typePriority[typeof(bool)]	 = -1;
				typePriority[typeof(sbyte)]	 = 0x00;
				typePriority[typeof(byte)]	 = 0x01;
				typePriority[typeof(short)]	 = 0x02;
				typePriority[typeof(ushort)] = 0x03;
				typePriority[typeof(int)]	 = 0x04;
				typePriority[typeof(uint)]	 = 0x05;
				typePriority[typeof(long)]	 = 0x06;
				typePriority[typeof(ulong)]	 = 0x07;
				typePriority[typeof(decimal)]= 0x08;
				typePriority[typeof(float)]	 = 0x09;
				typePriority[typeof(double)] = 0x0A;
				typePriority[typeof(DateTime)] = 0x0B;
				typePriority[typeof(string)] = 0x0C;
			}

			private static Dictionary<Type, int> typePriority;

			private static object Promote(object value, Type type)
			{
				if (value == null) return null;

				// A value that already has the target type is returned as is. IConvertible values
				// are converted with invariant culture, and the conversion may throw; other values
				// are returned unchanged.
				if (type == value.GetType()) 
					return value;

				if (value is System.IConvertible)
				{
					return (value as System.IConvertible).ToType(type, CultureInfo.InvariantCulture);
				}

				return value;
			}

			/// <summary>
			/// Null propagates as null. Not applies only to bools and Minus only to the listed
			/// numeric types, so ulong, strings and others reach the error path. C# negation turns
			/// sbyte, byte, short and ushort into int, and uint into long.
			/// </summary>
			public static object Do(object a, Op op, bool raise)
			{
				if (a == null) return null;

				if (op == Op.Not)
				{
					if (a is bool)
						return !((bool)a);
				}

				if (op == Op.Minus)
				{
					if (a is sbyte)
						return -((sbyte)a);
					if (a is byte)
						return -((byte)a);
					if (a is short)
						return -((short)a);
					if (a is ushort)
						return -((ushort)a);
					if (a is int)
						return -((int)a);
					if (a is uint)
						return -((uint)a);
					if (a is long)
						return -((long)a);
					if (a is decimal)
						return -((decimal)a);
					if (a is float)
						return -((float)a);
					if (a is double)
						return -((double)a);
				}

				// When not raising, an unsupported operand is returned unchanged rather than
				// reporting an error.
				if(raise)
				{
					throw new InvalidOperationException(
					string.Format
						("The operator {0} cannot be applied to operand of type '{1}'.",
						op, a.GetType()));
				}
				else return a;
			}

			public static object Do(object a, object b, Op op, bool raise)
			{
				// If either side is null, Equal and NotEqual compare references, so null == null
				// is true and null == 5 is false; every other operator yields null.
				if (a == null || b == null)
				{
					if (op == Op.Equal) return a == b;
					else if (op == Op.NotEqual) return a != b;
					else return null;
				}

				Type typea = a.GetType();
				Type typeb = b.GetType();

				// Only types in the priority table take part in arithmetic; any other type throws
				// or returns the left operand, depending on raise.
				if (!typePriority.ContainsKey(typea) || !typePriority.ContainsKey(typeb))
				{
					if (raise)
					    {
					        throw new InvalidOperationException(
					            string.Format
						            ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
						            op, typea, typeb));
                        }
					else return a;
				}

				int aprio = typePriority[typea];
				int bprio = typePriority[typeb];

				// On equal priority the left type is kept; for two values of the same type,
				// Promote changes nothing.
				Type desired = typea;
				if (bprio > aprio) desired = typeb;

				a = Promote(a, desired);
				b = Promote(b, desired);

				// The casts hold because Promote has already converted both values to the chosen
				// type.
				if (desired == typeof(bool)) return Calc.Do((bool)a, (bool)b, op, raise);
				else if (desired == typeof(sbyte)) return Calc.Do((sbyte)a, (sbyte)b, op, raise);
				else if (desired == typeof(byte)) return Calc.Do((byte)a, (byte)b, op, raise);
				else if (desired == typeof(short)) return Calc.Do((short)a, (short)b, op, raise);
				else if (desired == typeof(ushort)) return Calc.Do((ushort)a, (ushort)b, op, raise);
				else if (desired == typeof(int)) return Calc.Do((int)a, (int)b, op, raise);
				else if (desired == typeof(uint)) return Calc.Do((uint)a, (uint)b, op, raise);
				else if (desired == typeof(long)) return Calc.Do((long)a, (long)b, op, raise);
				else if (desired == typeof(ulong)) return Calc.Do((ulong)a, (ulong)b, op, raise);
				else if (desired == typeof(decimal)) return Calc.Do((decimal)a, (decimal)b, op, raise);
				else if (desired == typeof(float)) return Calc.Do((float)a, (float)b, op, raise);
				else if (desired == typeof(double)) return Calc.Do((double)a, (double)b, op, raise);
				else if (desired == typeof(string)) return Calc.Do((string)a, (string)b, op, raise);

				else
				{
					if (raise)
					{
						throw new InvalidOperationException(
						string.Format
							("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							op, a.GetType(), b.GetType()));
					}
					else return a;
				}
			}

			/// <summary>
			/// The values arrive boxed as IComparable and share one type after promotion, so
			/// CompareTo compares like with like. Operators that are not comparisons reach the
			/// error path.
			/// </summary>
			private static object Compare(IComparable a, IComparable b, Op op, bool raise)
			{
				if (a == null || b == null)
					return null;

				switch (op)
				{
					case Op.Less: 
						return a.CompareTo(b) < 0;
					case Op.LessOrEqual:
						return a.CompareTo(b) <= 0;
					case Op.Greater:
						return a.CompareTo(b) > 0;
					case Op.GreaterOrEqual:
						return a.CompareTo(b) >= 0;
					case Op.Equal:
						return a.CompareTo(b) == 0;
					case Op.NotEqual:
						return a.CompareTo(b) != 0;
				}

				if (raise)
				{
					throw new InvalidOperationException(
					string.Format
						("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
						op, a.GetType(), b.GetType()));

				}
				else return a;
			}

			/// <summary>
			/// Both operands were resolved before this call, so &amp;&amp; and || give the logical
			/// result without skipping either side. And, Xor and Or on bools fall to default.
			/// </summary>
			private static object Do(bool a, bool b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.ConditionalAnd: 
						return a && b;
					case Op.ConditionalOr: 
						return a || b;
					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);
					default:
						if (raise)
						{
							throw new InvalidOperationException(
						    string.Format
							    ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							    op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// C# widens sbyte operands to int, so these results are boxed ints, not sbytes. Power
			/// always returns a double from Math.Pow, and integer division or modulo by zero throws
			/// DivideByZeroException.
			/// </summary>
			private static object Do(sbyte a, sbyte b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow(a, b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);

					case Op.And: return a & b;
					case Op.Xor: return a ^ b;
					case Op.Or: return a | b;

					default:
						if (raise)
						{
							throw new InvalidOperationException(
						    string.Format
							    ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							    op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// As with sbyte, the arithmetic and bitwise results are ints, Power returns a double,
			/// and division by zero throws.
			/// </summary>
			private static object Do(byte a, byte b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow(a, b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);

					case Op.And: return a & b;
					case Op.Xor: return a ^ b;
					case Op.Or: return a | b;
					
					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// Results are widened to int as with sbyte; the comparison and error paths are the
			/// same.
			/// </summary>
			private static object Do(short a, short b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow(a, b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);

					case Op.And: return a & b;
					case Op.Xor: return a ^ b;
					case Op.Or: return a | b;

					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// Results are widened to int as with sbyte; the comparison and error paths are the
			/// same.
			/// </summary>
			private static object Do(ushort a, ushort b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow(a, b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);

					case Op.And: return a & b;
					case Op.Xor: return a ^ b;
					case Op.Or: return a | b;

					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// Arithmetic is unchecked by default in C#, so int overflow wraps, for example
			/// int.MaxValue + 1 gives int.MinValue, unless checked arithmetic is enabled for the
			/// build.
			/// </summary>
			private static object Do(int a, int b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow(a, b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);

					case Op.And: return a & b;
					case Op.Xor: return a ^ b;
					case Op.Or: return a | b;
					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// Results stay uint, so subtraction below zero wraps under unchecked arithmetic: 1 - 2
			/// gives uint.MaxValue.
			/// </summary>
			private static object Do(uint a, uint b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow(a, b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);

					case Op.And: return a & b;
					case Op.Xor: return a ^ b;
					case Op.Or: return a | b;
					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// Results stay long; Power still converts to double through Math.Pow, which can lose
			/// precision for large values.
			/// </summary>
			private static object Do(long a, long b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow(a, b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);

					case Op.And: return a & b;
					case Op.Xor: return a ^ b;
					case Op.Or: return a | b;
					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}
			/// <summary>
			/// Results stay ulong; as with uint, subtraction below zero wraps.
			/// </summary>
			private static object Do(ulong a, ulong b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow(a, b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);

					case Op.And: return a & b;
					case Op.Xor: return a ^ b;
					case Op.Or: return a | b;
					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// Decimal has no bitwise operators, so And, Xor and Or fall to default. Power goes
			/// through double and returns a double, and division by zero throws.
			/// </summary>
			private static object Do(decimal a, decimal b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow((double)a, (double)b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);
					
					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// Float results stay float. Division by zero gives infinity or NaN instead of
			/// throwing, and Power returns a double.
			/// </summary>
			private static object Do(float a, float b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow(a, b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);					
					
					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// Division by zero gives infinity or NaN instead of throwing.
			/// </summary>
			private static object Do(double a, double b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: return a + b;
					case Op.Sub: return a - b;
					case Op.Mul: return a * b;
					case Op.Div: return a / b;
					case Op.Mod: return a % b;
					case Op.Power: return Math.Pow(a, b);

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);					
					
					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}

			/// <summary>
			/// Only Add is supported as arithmetic, as concatenation. Comparisons use
			/// String.CompareTo, which compares with the current culture.
			/// </summary>
			private static object Do(string a, string b, Op op, bool raise)
			{
				switch (op)
				{
					case Op.Add: 
						return a + b;

					case Op.Less:
					case Op.Greater:
					case Op.Equal:
					case Op.NotEqual:
					case Op.LessOrEqual:
					case Op.GreaterOrEqual:
						return Compare(a, b, op, raise);					

					default:
						if (raise)
						{
							throw new InvalidOperationException(
						        string.Format
							        ("The operator {0} cannot be applied to operands of type '{1}' and '{2}'.",
							        op, a.GetType(), b.GetType()));
						}
						else return a;
				}
			}
		}

		/// <summary>
		/// Helper attribute to mark operation as unary (unar are those with only one operand).
		/// </summary>
		[AttributeUsage(AttributeTargets.Field)]
		private class OperationAttribute : Attribute
		{
			#region [ Constructors ]

			/// <summary>
			/// Initializes a new instance of the OperationAttribute class.
			/// </summary>
			public OperationAttribute()
				: this(false)
			{
			}

			/// <summary>
			/// Initializes a new instance of the OperationAttribute class
			/// with the specified value indicating if the operation is unar.
			/// </summary>
			/// <param name="unary">True if the operation is unary, false otherwise.</param>
			public OperationAttribute(bool unary)
			{
				// Records whether the marked operation takes a single operand.
				this.unary = unary;
			}

			#endregion

			#region [ Properties ]

			/// <summary>
			/// Gets a value that indicates if the operation is unary (i.e. has only one operand).
			/// </summary>
			public bool Unary
			{
				get { return unary; }
				set { unary = value; }
			}

			#endregion

			#region [ Fields ]

			bool unary;

			#endregion
		}

		/// <summary>
		/// Opcodes in the instruction list. Text, Float, Int, String, Color, Format, Culture,
		/// Identifier and ObjectOrMember each carry one inline operand. Dot and Reference carry a
		/// child count, FunctionCall carries a count and a name, and Quantity carries a unit
		/// followed by a number instruction. Operation marks the operators, and Operation(true)
		/// marks the unary ones.
		/// </summary>
		private enum Op
		{
			Text,
			Float,
			Int,
			String,
			Null,
			Color,
			Quantity,

			[Operation] Add,
			[Operation] Sub,
			[Operation(true)] Minus,
			[Operation] Mul,
			[Operation] Div,
			[Operation] Mod,
			[Operation] Power,

			[Operation] Less,
			[Operation] Greater,
			[Operation] Equal,
			[Operation] NotEqual,
			[Operation] LessOrEqual,
			[Operation] GreaterOrEqual,
			[Operation(true)] Not,
			[Operation] And,
			[Operation] Xor,
			[Operation] Or,
			[Operation] ConditionalAnd,
			[Operation] ConditionalOr,
			[Operation] Dot,
			[Operation] Reference,
			[Operation] Assign,
			Format,
			Culture,
			Formatting,
			Discard,

			FunctionCall,
			Identifier,
			ObjectOrMember,
			ExpressionSeparator
		}
	}

	#endregion
}
