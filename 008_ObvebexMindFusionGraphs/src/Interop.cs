/*
 * Lets code call Contains on a Dictionary to test whether a key is present.
 */
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	static class Interop
	{
		public static bool Contains<K, V>(this Dictionary<K, V> dictionary, K key) => dictionary.ContainsKey(key);
	}
}
