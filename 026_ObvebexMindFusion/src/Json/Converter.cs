using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

namespace Obvebex.MindFusion.Json {
	/// <summary>
	/// Provides methods for converting string values to other types
	/// </summary>
	public sealed class Converter {
		private static CultureInfo _invariant;

		/// <summary>
		/// Invariant culture is tried first so "1.5" parses the same on every machine. The current
		/// culture is only a fallback.
		/// </summary>
		static Converter () => _invariant = CultureInfo.InvariantCulture;

		/// <summary>
		/// Initializes a new instance of the Converter class. Private constructor
		/// as all methods are static and it should not be instantiated.
		/// </summary>
		private Converter ()
		{
		}
		
		#region Boolean
		/// <summary>
		/// Converts a string representation of a boolean to a boolean. If the parse fails it returns false.
		/// </summary>
		public static bool ToBoolean (string s)
		{
			try {
				return bool.Parse (s);
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// Converts a boolean to its string representation.
		/// </summary>
		public static string FromBoolean (bool val)
		{
			return val.ToString ();
		}
		#endregion // Boolean

		#region Single
		/// <summary>
		/// Converts a string representation of a Single to a Single. If the parse fails it returns 0.
		/// </summary>
		public static float ToSingle (string s)
		{
			// Throws on null input before the try block is reached.
			if (s.ToLower () == "nan")
				return Single.NaN;

			try {
				return Single.Parse (s, _invariant);
			}
			catch {
				try {
					// The fallback lets text like "1,5" parse under a comma-decimal culture. Under
					// the invariant culture "1,5" already parses as 15 because of thousands
					// grouping.
					return Single.Parse (s, CultureInfo.CurrentCulture);
				}
				catch {
					return 0;
				}
			}
		}

		/// <summary>
		/// Converts a Single to its string representation.
		/// </summary>
		public static string FromSingle (Single val)
		{
			return val.ToString (_invariant);
		}
		#endregion // Single

		#region Double
		/// <summary>
		/// Converts a string representation of a double to a double. 
		/// If the parse fails it returns 0.
		/// </summary>
		public static double ToDouble (string s)
		{
			try {
				return Double.Parse (s, _invariant);
			}
			catch {
				try {
					return Double.Parse (s, CultureInfo.CurrentCulture);
				}
				catch {
					return 0;
				}
			}
		}

		/// <summary>
		/// Converts a double to its string representation.
		/// </summary>
		public static string FromDouble (Double val)
		{
			return val.ToString (_invariant);
		}
		#endregion // Double

		#region Int32
		/// <summary>
		/// Converts a string representation of an Int32 to an Int32. 
		/// If the parse fails it throws an exception.
		/// </summary>
		public static int ToInt32 (string s)
		{
			try {
				return Int32.Parse (s, _invariant);
			}
			catch {
				// Failure under both cultures propagates the exception, unlike the float and
				// double converters.
				return Int32.Parse (s, CultureInfo.CurrentCulture);
			}
		}

		/// <summary>
		/// Converts an int32 to its string representation.
		/// </summary>
		public static string FromInt32 (Int32 val)
		{
			return val.ToString (_invariant);
		}
		#endregion // Int32

		#region Int64
		/// <summary>
		/// Converts a string representation of an Int64 to an Int64. 
		/// If the parse fails it throws an exception.
		/// </summary>
		public static long ToInt64 (string s)
		{
			try {
				return Int64.Parse (s, _invariant);
			}
			catch {
				return Int64.Parse (s, CultureInfo.CurrentCulture);
			}
		}
		/// <summary>
		/// Converts an int64 to its string representation.
		/// </summary>
		public static string FromInt64 (Int64 val)
		{
			return val.ToString (_invariant);
		}
		#endregion // Int64

		#region DateTime
		/// <summary>
		/// Converts a string representation of a DateTime to a DateTime. If the conversion fails
		/// it returns null.
		/// </summary>
		public static DateTime? ToDateTime (string s)
		{
			try {
				return DateTime.Parse (s, _invariant);
			}
			catch {
				try {
					return DateTime.Parse (s, CultureInfo.CurrentCulture);
				}
				catch {
					DateTime? time = null;
					return time;
				}
			}
		}

		#endregion // DateTime

		#region Color
		/// <summary>
		/// Converts a string representation of a Color to a Color.
		/// </summary>
		public static Color ToColor (string s)
		{
			if (s.IndexOf ("#") == 0)
				return ColorTranslator.FromHtml (s);

			if (s.ToLower ().StartsWith ("rgba")) {
				string subS = s.ToLower ().Replace ("rgba(", "");
				subS = subS.Replace (")", "");
				var rgba = subS.Split (',');
				var red = (int)ToSingle (rgba [0]);
				var green = (int)ToSingle (rgba [1]);
				var blue = (int)ToSingle (rgba [2]);
				// Alpha is a 0..1 fraction scaled and floored, so 0.5 gives floor(127.5) = 127. A
				// component outside 0..255 makes Color.FromArgb throw.
				int alpha = ToInt32 (Math.Floor (255 * ToSingle (rgba [3])).ToString ());
				return Color.FromArgb (alpha, red, green, blue);
			}

			// Must come after the "rgba" test, because "rgba" also starts with "rgb".
			if (s.ToLower ().StartsWith ("rgb")) {
				string subS = s.ToLower ().Replace ("rgb(", "");
				subS = subS.Replace (")", "");
				var rgb = subS.Split (',');
				var red = (int)ToSingle (rgb [0]);
				var green = (int)ToSingle (rgb [1]);
				var blue = (int)ToSingle (rgb [2]);
				return Color.FromArgb (255, red, green, blue);
			}

			// Unknown names give a Color with all components zero rather than throwing.
			return Color.FromName (s);
		}

		/// <summary>
		/// Converts a Color to its string representation (in rgba(r,g,b,a) form).
		/// </summary>
		public static string FromColor (Color val) {
			// Alpha is rounded to one decimal, so 127 writes as 0.5 and reads back as 127. Most
			// other alphas do not round-trip exactly.
			return "rgba(" + val.R + "," + val.G + "," + val.B + "," 
				+ Math.Round (val.A / 255f, 1).ToString (_invariant) + ")";
		}
		#endregion // Color

		#region Image
		/// <summary>
		/// Converts a string representation of an Image to an Image.
		/// </summary>
		public static Image ToImage (string s)
		{
			byte[] bytes = Convert.FromBase64String (s);

			// The stream is left open because the Image reads from it for its whole lifetime.
			var ms = new MemoryStream (bytes, false);
			return Image.FromStream (ms);
		}

		/// <summary>
		/// Converts an Image to its string representation.
		/// </summary>
		public static string FromImage (Image val)
		{
			var ms = new MemoryStream ();
			try {
				// Some images report a RawFormat without an encoder. The ArgumentNullException
				// this raises triggers the PNG fallback.
				val.Save (ms, val.RawFormat);
			}
			catch (ArgumentNullException) {
				val.Save (ms, ImageFormat.Png);
			}
			return Convert.ToBase64String (ms.ToArray ());
		}
		#endregion // Image
		#region Base64

		/// <summary>
		/// Returns a Base64 representstion of a UTF8 string.
		/// </summary>
		/// <param name="plainText">UTF8 string to encode</param>
		/// <returns>Encoded string</returns>
		public static string ToBase64String (string plainText)
		{
			var encBytes = System.Text.Encoding.UTF8.GetBytes (plainText);
			return Convert.ToBase64String (encBytes);
		}

		/// <summary>
		/// Returns UTF8 representation of a Base64 string.
		/// </summary>
		/// <param name="base64EncodedData">Base64 encoded string</param>
		/// <returns>UTF8 string</returns>
		public static string FromBase64String (string base64EncodedData)
		{
			var encBytes = Convert.FromBase64String (base64EncodedData);
			return System.Text.Encoding.UTF8.GetString (encBytes);
		}
		#endregion // Base64

		#region PointList
		/// <summary>
		/// Converts a PointList to its string representation.
		/// </summary>
		public static string ToPointString (List<PointF> points) {
			// Output is flat x,y pairs separated by commas, for example "1,2,3.5,4". An empty list
			// gives an empty string.
			string result = "";

			for (int i = 0; i < points.Count; i++) {
				if (i > 0)
					result += ",";

				result += FromSingle (points [i].X);
				result += ",";
				result += FromSingle (points [i].Y);
			}

			return result;
		}
		/// <summary>
		/// Converts a string representation of a PointList to a PointList.
		/// </summary>
		public static List<PointF> FromPointString (string s)
		{
			var list = new List<System.Drawing.PointF>();

			// An odd number of values makes coords[i + 1] throw IndexOutOfRangeException. An empty
			// string gives an empty list.
			if (s.Length == 0)
				return list;
			string[] coords = s.Split (',');
			for (int i = 0; i < coords.Length; i += 2) {
				string x = coords [i];
				string y = coords [i + 1];
				var p = new System.Drawing.PointF (ToSingle (x), ToSingle (y));
				list.Add (p);
			}

			return list;
		}
		#endregion // PointList
	}
}
