/*
 * Two min-heaps. The first is an indexed 3-ary heap of integer ids ordered by a key array the
 * caller owns, with a position table so that a lowered key can be repaired in place. The second is
 * a binary heap of objects ordered by a comparer or by IComparable, kept in a list whose slot 0 is
 * unused.
 */
using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	internal class PriorityQueue 
	{	
		private int N;			// number of items in priority queue
		/// <summary>
		/// Held by reference, so callers lower a[v] themselves and then call Lower(v).
		/// </summary>
		private double[] a;		// values in each vertex = d.O
		private int[] pq;		// already sorted vertices
		private int[] qp;		// position of each vertex in pq
		private int d;			// branching factor
		
		public PriorityQueue (int maxN, double[] a)
		{
			this.a = a;
			this.N = 0;
			d = 3;
			// Slots 1..maxN are used, and qp is indexed by vertex id, so ids must not exceed maxN.
			this.pq = new int[maxN + 1];
			this.qp = new int[maxN + 1];
			for (int i = 0; i <= maxN; i++) 
			{
				this.pq[i] = 0;
				this.qp[i] = 0;
			}
		}

		public bool Empty()
			{ return N == 0; }

		public void Insert (int v)		// for d.O
		{ 
			this.pq[++N] = v; 
			this.qp[v] = N;
			Swim(N); 
		}

		/// <summary>
		/// The root is swapped into slot N, the new root is sunk within the first N-1 slots, and
		/// slot N is returned; qp keeps the returned id's old position.
		/// </summary>
		public int GetMin()			// for d.O vertex with lowest dO
		{ 
			Exchange(1, N); 
			Sink(1, N-1);
			return this.pq[N--];   
		}
	
		public void Lower (int k)		// for a d.O
		{ 
			this.Swim(this.qp[k]); 
		}

		private bool Less(int i, int j)		// by d.O
			{ return a[pq[i]] < a[pq[j]]; }

		private void Exchange(int i, int j)	// swap
		{
			int t = this.pq[i]; 
			this.pq[i] = this.pq[j]; 
			this.pq[j] = t;
			this.qp[this.pq[i]] = i; 
			this.qp[this.pq[j]] = j; 
		}
		
		private void Swim(int k)		// get d.O higher
		{
			// For d = 3 the parent of slot k is (k+1)/3: slots 5, 6 and 7 give 2, and slots 2, 3
			// and 4 give 1.
			while (k > 1 && Less(k, (k + d - 2) / d)) 
			{
				Exchange(k, (k + d - 2) / d);
				k = (k + d - 2) / d;
			}
		}
		private void Sink(int k, int N)
		{
			int j;
			while ((j = d*(k-1) + 2) <= N)
			{
				for (int i = j + 1; i < j + d && i <= N; i++)
					if (Less(i, j)) j = i;
				if (!Less(j, k)) break;
				Exchange(k, j);  k = j; 
			}
		}
	} 

	internal class PriorityQueue<T>
		where T : class
	{
		List<T> heap;
		int size;
		IComparer<T> comparer;
		delegate bool D(int i, int j);
		D More;

		public PriorityQueue(int capacity) : this(capacity, null) {}

		public PriorityQueue(int capacity, IComparer<T> comparer)
		{
			this.heap = new List<T>(capacity);
			// The placeholder keeps the root at slot 1, so the parent of k is k/2.
			this.heap.Add(null); // dummy
			this.size = 0;
			this.comparer = comparer;

			if (this.comparer != null)
				More = MoreComparer;
			else
				More = MoreComparable;
		}

		public bool Empty
		{ 
			get { return size == 0; }
		}

		public void Add(T v)
		{
			this.heap.Add(null);
			this.heap[++size] = v;
			FixUp(size);
		}

		public T PopMin()
		{
			Swap(1, size);
			FixDown(1, size - 1);
			return this.heap[size--];
		}

		public void ChangePriority(T v)
		{
			// IndexOf is a linear search. Running FixUp and then FixDown handles a priority that
			// moved either way.
			int k = heap.IndexOf(v);
			FixUp(k);
			FixDown(k, size);
		}

		bool MoreComparer(int i, int j)
		{
			return comparer.Compare(this.heap[i], this.heap[j]) > 0;
		}
		bool MoreComparable(int i, int j)
		{
			return (this.heap[i] as IComparable).CompareTo(this.heap[j]) > 0;
		}

		void Swap(int i, int j)
		{
			T temp = this.heap[i];
			this.heap[i] = this.heap[j];
			this.heap[j] = temp;
		}

		void FixUp(int k)
		{
			while (k > 1 && More(k/2, k))
			{
				Swap(k, k/2); 
				k /= 2;
			}
		}
		
		void FixDown(int k, int N)
		{ 
			int j;
			while (2*k <= N)
			{
				j = 2*k;
				if (j < N && More(j, j+1)) j++;
				if (!More(k, j)) break;
				Swap(k, j); k = j; 
			}
		}
	}

}
