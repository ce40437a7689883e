using System.Collections;using System.Linq;namespace Obvebex.MindFusion.Graphs;

/// <summary>
/// Reimplementation of STL's set.
/// </summary>
public class Set<T> : Dictionary<T, bool>, IEnumerable<T>, ICloneable
{
    /// <summary>
    /// Empty set; elements are stored as dictionary keys with a true value.
    /// </summary>
    public Set() {}

    public Set(IEnumerable<T> elements) { foreach(T e in elements) Add(e); }

    /// <summary>
    /// Add an element to the set.
    /// </summary>
    public void Add(T element)
    {
        // Indexer assignment rather than Dictionary.Add, so adding a duplicate is a no-op instead
        // of throwing.
        this[element] = true;
    }

    public void Add(IEnumerable<T>? subset)
    {
        // A null collection adds nothing.
        if(subset == null) return;

        foreach(T e in subset) Add(e);
    }

    /// <summary>
    /// Check whether a given element belongs to the set.
    /// </summary>
    public bool Contains(T element)
    {
        return ContainsKey(element);
    }

    /// <summary>
    /// Check whether the set contains all of the elements in another collection.
    /// </summary>
    public bool ContainsAll(IEnumerable<T> elements)
    {
        // An empty collection yields true.
        foreach(T e in elements)
        {
            if(!Contains(e))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Create an enumerator that iterates through a collection.
    /// </summary>
    public new IEnumerator<T> GetEnumerator()
    {
        // Hides the dictionary enumerator so foreach over a Set yields elements, not key/value
        // pairs.
        return Keys.GetEnumerator();
    }

    /// <summary>
    /// Returns first element from the set.
    /// </summary>
    public T? First {
        // Returns default(T) when the set is empty, which for reference types is null.
        get { foreach(T e in Keys) return e; return default(T); }
    }

    /// <summary>
    /// Creates a copy of the set.
    /// </summary>
    public object Clone()
    {
        // Shallow copy: the elements themselves are shared with the original.
        return new Set<T>(this);
    }

    public Set<T> DeepClone()
    {
        var clone = new Set<T>();

        foreach(T elem in this)
        {
            // Elements that are not ICloneable are added by reference.
            var cloneable = elem as ICloneable;
            if (cloneable != null)
                clone.Add((T)cloneable.Clone());
            else
                clone.Add(elem);
        }

        return clone;
    }

}
