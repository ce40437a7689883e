using System;
using System.Text;
using System.Runtime.InteropServices;

namespace CodeBase
{
	/// <summary>
	/// Expression(EXPR4).
	/// </summary>
	public class Expr4
	{
		#region OBJECT ELEMENTS
		/// <summary>
		/// Native expression handle; IntPtr.Zero means not parsed or already freed.
		/// </summary>
		private IntPtr expr;

		public IntPtr EXPR4{
			get{ return this.expr; }
		}
		#endregion //OBJECT ELEMENTS

		#region CONSTRUCTORS
		public Expr4() {
			this.expr = IntPtr.Zero;
		}

		public Expr4(IntPtr ex) 	{
			this.expr = ex;
		}

		public Expr4(Data4 d, string expression) {
			// Unlike parse(), this constructor makes no checks on the Data4 handle or an existing
			// expression.
			this.expr = expr4parseLow(d.dat(), expression, IntPtr.Zero);
		}
		#endregion //CONSTRUCTORS

		#region OPERATORS
		/// <summary>
		/// Converts Expr4 to a Double. 
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		public static explicit operator double(Expr4 a) {
			return (expr4double(a.expr));
		}
		#endregion //OPERATORS

		#region METHODS
		/// <summary>
		/// Returns a Data4 object that references the data file used to parse and recall the expression.
		/// </summary>
		/// <returns></returns>
		public Data4 data() {
			// Each call wraps the native data handle in a new Data4.
			return new Data4(expr4dataCB(this.expr));
		}



		/// <summary>
		/// Removes an expression from memory and performs other maintence. 
		/// </summary>
		public void free() {
			// Zeroing the handle makes isValid return 0 and lets parse be called again on this
			// object.
			expr4freeCB(this.expr);
			this.expr = System.IntPtr.Zero;
		}



		/// <summary>
		/// Returns the field length of the expression.
		/// </summary>
		/// <returns></returns>
		public int len() {
			return expr4lenCB(this.expr);
		}



		/// <summary>
		/// Parses a string into an expression.
		/// </summary>
		/// <param name="db"></param>
		/// <param name="expression"></param>
		/// <returns></returns>
		public int parse(Data4 db, string expression) {
			if (db.dat() == System.IntPtr.Zero)
			{
				Error4 e = new Error4();
				return e.throwError (-970, 60027);
			}
				
			// A live expression cannot be reparsed; free it first. The two checks return different
			// Error4 codes.
			if (this.expr != System.IntPtr.Zero)
			{
				Error4 e = new Error4();
				return e.throwError (-910, 60025);	  
			}

			this.expr = expr4parseLow(db.dat(), expression, System.IntPtr.Zero);
			// The result is the table's error code, not the handle. The handle is stored whatever
			// the outcome, and isValid shows whether parsing produced one.
			return db.getErrorCode();
		}



		/// <summary>
		/// Checks whether an Expr4 object is successfully parsed and ready for evaluation.
		/// </summary>
		/// <returns></returns>
		public int isValid(){
			return (this.expr == System.IntPtr.Zero ? 0 : 1);
		}



		public short isNull() {
			return expr4nullLow (this.expr,1);
		}



		/// <summary>
		/// Returns the parsed text string. 
		/// </summary>
		/// <returns></returns>
		public string source() {
			StringBuilder buff = new StringBuilder(512);
			expr4sourceW (this.expr, buff);
			return buff.ToString();
		}



		/// <summary>
		/// Evaluates and returns the value of a character type expression as a string. 
		/// </summary>
		/// <returns></returns>
		public string str() {
			// Capacity is len()+1 to leave room for the terminating null. For a length of 10 the
			// buffer holds 10 spaces with capacity 11.
			StringBuilder buff=new StringBuilder(this.len()+1);
			buff.Append(' ',this.len());
			expr4strW (this.expr, buff);
			return buff.ToString();
		}



		/// <summary>
		/// Evaluates an expresion as a numeric. 
		/// </summary>
		/// <returns></returns>
		public double toDouble() {
			return expr4double(this.expr);
		}



		/// <summary>
		/// Returns the expression's data type.
		/// </summary>
		/// <returns></returns>
		public char type() {
			return (char)(expr4typeCB(this.expr));
		}



		/// <summary>
		/// Evaluates an expression and returns the result as a Boolean.
		/// </summary>
		/// <returns>Returns 1 if the expression is TRUE, 0 otherwise.</returns>
		public int isTrue() {
			return expr4true(this.expr);
		}
		#endregion // METHODS

		#region DLL DECLARATIONS
		/// <summary>
		/// The expression text is marshaled as an ANSI string.
		/// </summary>
		[DllImport("HnXdb64.dll")] static extern IntPtr expr4parseLow(IntPtr data4,
			[MarshalAs(UnmanagedType.LPStr)] string expression, IntPtr tagFile);

		[DllImport("HnXdb64.dll")] static extern double expr4double(IntPtr expr);

		[DllImport("HnXdb64.dll")] static extern IntPtr expr4dataCB(IntPtr expr);

		[DllImport("HnXdb64.dll")] static extern void expr4freeCB(IntPtr expr);

		[DllImport("HnXdb64.dll")] static extern int expr4lenCB(IntPtr expr);

		[DllImport("HnXdb64.dll")] static extern short expr4nullLow(IntPtr expr, short forAdd);

		[DllImport("HnXdb64.dll")] static extern void expr4sourceW(IntPtr expr, StringBuilder buff);

		[DllImport("HnXdb64.dll")] static extern void expr4strW(IntPtr expr, StringBuilder buff);

		[DllImport("HnXdb64.dll")] static extern short expr4typeCB(IntPtr expr);

		[DllImport("HnXdb64.dll")] static extern int expr4true(IntPtr expr);
		#endregion // DLL DECLARATIONS
	}
}
