using System.Collections.Generic;

namespace Obvebex.MindFusion.Json {
	/// <summary>
	/// JsonObject as a Dictionary of JsonValues
	/// </summary>
	public class JsonObject : Dictionary<string, JsonValue> {
		/// <summary>
		/// String-keyed dictionary of JsonValue. Its indexer throws for a missing key, while
		/// GetValue does not.
		/// </summary>
		public JsonObject () {
		}

		/// <summary>
		/// Get's the value of the specified key. Returns null if not found.
		/// </summary>
		public JsonValue GetValue (string key) {
			return GetValue (key, null);
		}

		/// <summary>
		/// Get's the value of the specified key. Returns null if not found.
		/// </summary>
		public JsonValue GetValue (string key, JsonValue defaultValue) {
			// A key that is present with a null JsonValue still returns that null, not the
			// default.
			if (TryGetValue (key, out var value))
				return value;
			return defaultValue;
		}

		/// <summary>
		/// Convert a Dictionary of string/object items into a JsonObject
		/// </summary>
		public static JsonObject FromDictionary<TKey, TValue> (Dictionary<TKey, TValue> dictionary) {
			var json = new JsonObject ();
			foreach (var item in dictionary) {
				// Keys are stringified with ToString, so two keys that format the same make Add
				// throw.
				json.Add (item.Key.ToString (), new JsonValue (item.Value));
			}
			return json;
		}

	}
}
