/*
 * Static helpers for mapping a collection through a dictionary and finding a shared element.
 */
namespace Obvebex.MindFusion.Graphs;

internal class Utilities
{
    public static List<T> MapList<T>(ICollection<T> source, Dictionary<T, T> map)
    {
        List<T> result = new List<T>();

        foreach(T v in source)
            result.Add(map[v]);

        return result;
    }	

	/// <summary>
	/// Compares by reference over every pair and returns the first match in c1's order, or null.
	/// </summary>
	public static T CommonElement<T>(ICollection<T> c1, ICollection<T> c2) where T : class
	{
		foreach(T v1 in c1)
			foreach(T v2 in c2)
				if(v1 == v2)
					return v1;

		return null;
	}
}
