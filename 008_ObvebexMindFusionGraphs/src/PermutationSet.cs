using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
    /// <summary>
	/// Stores a set of possible permutations of n elements obtained using
	/// Heap's method.
    /// </summary>
    internal class PermutationSet : IEnumerable<int[]>
    {
		private int[] current;
		private List<int[]> permutations;

		/// <summary>
		/// Initializes a PermutationSet instance and populates it with all
		/// possible permutations of n items numbered 0...(n-1).
		/// </summary>
		public PermutationSet(int n)
		{
			// A starting capacity of 10 is only a size hint; n items give n! permutations, which
			// grows fast.
			this.permutations = new List<int[]>(10);
			this.current = new int[n];
			for(int i = 0; i < n; i++)
				current[i] = i;
			HeapPermute(n);
		}

		/// <summary>
		/// Generates all permutations of n items using Heap's method.
		/// </summary>
		private void HeapPermute(int n)
		{
			// With n = 0 the recursion never reaches n == 1 and the set stays empty; negative n
			// throws when the array is created.
			if(n == 1)
			{
				AddItem();
			}
			else
			{
				for(int i = 0; i < n; i++)
				{
					HeapPermute(n-1);
					// Heap's rule: an odd prefix swaps its first and last items, and an even one
					// swaps item i with the last. Each step changes only one pair.
					if(n % 2 == 1)
						Swap(0, n-1);
					else
						Swap(i, n-1);
				}
			}
		}

		private void AddItem()
		{
			// The array is cloned because `current` keeps being changed in place by later swaps.
			this.permutations.Add((int[])this.current.Clone());
		}

		/// <summary>
		/// Swaps the i-th and j-th elements of the current permutation.
		/// </summary>
		private void Swap(int i, int j)
		{
			int temp = current[i];
			current[i] = current[j];
			current[j] = temp;
		}

		#region Collection methods

		/// <summary>
		/// Retrieves a permutation from the collection.
		/// </summary>
		public int[] this[int i]
		{
			get { return this.permutations[i]; }
		}

		/// <summary>
		/// Retrieves the number of permutations in the collection.
		/// </summary>
		public int Count
		{
			get { return this.permutations.Count; }
		}

		/// <summary>
		/// Returns an Enumerator for the permutation collection.
		/// </summary>
		public IEnumerator<int[]> GetEnumerator()
		{
			return this.permutations.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.permutations.GetEnumerator();
		}

		#endregion
    };
}
