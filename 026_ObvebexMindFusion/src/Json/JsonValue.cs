using System;
using System.Collections;

namespace Obvebex.MindFusion.Json
{
	/// <summary>
	/// Represents a JsonObject value
	/// </summary>
	public class JsonValue
	{
		/// <summary>
		/// Holds a string, DateTime, JsonObject, ArrayList or null after parsing, or any object
		/// when constructed directly.
		/// </summary>
		object value;

		public JsonValue (object value)
		{
			this.value = value;
		}

		/// <summary>
		/// Get the Json value as an object
		/// </summary>
		public object Value {
			get { return value; }
		}

		/// <summary>
		/// Get the Json value as a string
		/// </summary>
		static public implicit operator string (JsonValue value)
		{
			// A JsonValue that is itself null makes value.Value throw NullReferenceException. Only
			// a wrapped null gives null.
			if (value.Value != null)
				return value.ToString ();
			return null;
		}

		/// <summary>
		/// Set the Json value as a string
		/// </summary>
		static public implicit operator JsonValue (string value)
		{
			return new JsonValue (value);
		}

		/// <summary>
		/// Get the Json value as a boolean
		/// </summary>
		static public implicit operator bool (JsonValue value)
		{
			// This goes through the implicit string conversion, so a wrapped null reaches
			// ToBoolean as null and yields false.
			return Converter.ToBoolean (value);
		}

		/// <summary>
		/// Set the Json value as a boolean
		/// </summary>
		static public implicit operator JsonValue (bool value)
		{
			return new JsonValue (value);
		}

		/// <summary>
		/// Get the Json value as a long
		/// </summary>
		static public implicit operator long (JsonValue value)
		{
			// A wrapped null or non-numeric text makes the conversion throw, because ToInt64
			// rethrows parse failures.
			return Converter.ToInt64 (value);
		}

		/// <summary>
		/// Set the Json value as a long
		/// </summary>
		static public implicit operator JsonValue (long value)
		{
			return new JsonValue (value);
		}

		/// <summary>
		/// Get the Json value as a int
		/// </summary>
		static public implicit operator int (JsonValue value)
		{
			return Converter.ToInt32 (value);
		}

		/// <summary>
		/// Set the Json value as a int
		/// </summary>
		static public implicit operator JsonValue (int value)
		{
			return new JsonValue (value);
		}

		/// <summary>
		/// Get the Json value as a float
		/// </summary>
		static public implicit operator float (JsonValue value)
		{
			return Converter.ToSingle (value);
		}

		/// <summary>
		/// Set the Json value as a float
		/// </summary>
		static public implicit operator JsonValue (float value)
		{
			return new JsonValue (value);
		}

		/// <summary>
		/// Get the Json value as a double
		/// </summary>
		static public implicit operator double (JsonValue value)
		{
			// A wrapped null or unparseable text yields 0 instead of throwing.
			return Converter.ToDouble (value);
		}

		/// <summary>
		/// Set the Json value as a double
		/// </summary>
		static public implicit operator JsonValue (double value)
		{
			return new JsonValue (value);
		}

		/// <summary>
		/// Get the Json value as a DateTime
		/// </summary>
		static public implicit operator DateTime? (JsonValue value)
		{
			// Parsed "Date(ms)" values are already DateTime. Anything else is re-parsed from its
			// string form.
			if (value.Value is DateTime)
				return (DateTime)value.Value;
			return Converter.ToDateTime (value);
		}

		/// <summary>
		/// Set the Json value as a DateTime
		/// </summary>
		static public implicit operator JsonValue (DateTime value)
		{
			return new JsonValue (value);
		}

		/// <summary>
		/// Get the Json value as a JsonObject
		/// </summary>
		static public implicit operator JsonObject (JsonValue value)
		{
			// Returns null for arrays and primitives instead of throwing.
			if (value.Value is JsonObject)
				return value.Value as JsonObject;
			return null;
		}

		/// <summary>
		/// Set the Json value as a JsonObject
		/// </summary>
		static public implicit operator JsonValue (JsonObject value)
		{
			return new JsonValue (value);
		}

		/// <summary>
		/// Converts the JsonValue into an ArrayList
		/// </summary>
		public ArrayList ToArrayList ()
		{
			if (Value is ArrayList)
				return Value as ArrayList;
			// Non-array values give a fresh empty list, so changes to it are not stored in this
			// value.
			return new ArrayList ();
		}

		public override string ToString ()
		{
			return Value.ToString ();
		}

		/// <summary>
		/// Determines whether two specified JsonValue instances are equal.
		/// </summary>
		public static bool operator == (JsonValue v1, JsonValue v2)
		{
			if ((object)v1 == null)
				return (object)v2 == null;
			return v1.Equals (v2);
		}

		/// <summary>
		/// Determines whether two specified JsonValue instances are not equal.
		/// </summary>
		public static bool operator != (JsonValue v1, JsonValue v2)
		{
			return !(v1 == v2);
		}

		/// <summary>
		/// Returns a value indicating whether the value of this instance is equal to the value of the specified Object instance.
		/// </summary>
		public override bool Equals (object obj)
		{
			// Compares by reference (object ==), so two boxed equal numbers or two distinct equal
			// strings are not equal.
			JsonValue other = obj as JsonValue;
			if ((object)other != null)
				obj = other.Value;
			return Value == obj;
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		public override int GetHashCode ()
		{
			// Throws when the wrapped value is null.
			return Value.GetHashCode ();
		}
	}
}
