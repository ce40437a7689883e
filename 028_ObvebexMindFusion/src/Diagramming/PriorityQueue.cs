using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming
{
	internal class PriorityQueue<T> where T : class
	{
		List<T> heap;
		int size;
		IComparer<T> comparer;

		D More;
		delegate bool D(int i, int j);

		/* BinaryHeap - an heap with bracket notation
	 
			(1)							heap[1]
			/ \							/   \
		(2)   (3)				 heap[2]   heap[3]
		/ \   / \				 /  \      /   \
		(4)(6)(5)(7)	heap[4] heap[5] ......   ...

		index 0 is not used.

		when 'comparer' is NULL T must implement
		IComparable interface (the call of CompareTo).
		*/

		public PriorityQueue(int capacity)
			: this(capacity, null)
		{
		}

		public PriorityQueue(int capacity, IComparer<T> comparer)
		{
			heap = new List<T>(capacity);
			// Slot 0 is a placeholder so that the children of k sit at 2k and 2k+1 and its parent
			// sits at k/2.
			heap.Add(null);
			size = 0;
			this.comparer = comparer;
			if (this.comparer != null)
				More = MoreComparer;
			else
				More = MoreComparable;
		}

		public void Add(T v)
		{
			// Grows the list by one so that index size+1 exists before the new item is written
			// there.
			heap.Add(null);
			heap[++size] = v;

			FixUp(size);
		}

		public bool Empty
		{
			get{ return size == 0; }
		}
		
		public T PopMin()
		{
			// The minimum is swapped into the last used slot and the heap is rebuilt over the
			// first size-1 items. The old last slot is then returned and dropped from the count,
			// while the list keeps its length.
			Swap(1, size);
			FixDown(1, size-1);
			return heap[size--];
		}

		public void ChangePriority(T v)
		{
			int k = heap.IndexOf(v);
			// Both fixes run because the new priority may have moved either way; only one of them
			// will actually move the item.
			FixUp(k);
			FixDown(k, size);
		}

		//
		// predicate of greater than
		//
		// userdefined comparison
		private bool MoreComparer(int i, int j)
		{
			return (comparer.Compare(heap[i], heap[j]) > 0);
		}

		private bool MoreComparable(int i, int j)
		{
			// heap items must be comparable here
			return (heap[i] as IComparable).CompareTo(heap[j]) > 0;
		}

		private void Swap(int i, int j)
		{
			T t = heap[i];
			heap[i] = heap[j];
			heap[j] = t;
		}
		
		// k is where insertion occurs, usually SIZE
		private void FixUp(int k)
		{
			while(k > 1 && More(k/2, k))
			{
				Swap(k, k/2);
				k = k/2;
			}
		}
		
		// k is top node, N is last node 
		private void FixDown(int k, int N)
		{
			while(2*k <= N)
			{
				int j = 2*k;
				if(j < N && More(j, j+1)) j++;
				if(!More(k, j)) break;
				Swap(k, j);
				k = j;
			}
		}
	}
}
