/*
 * A singly linked list that inserts at the head and keeps a tail pointer, so another list can be
 * joined onto its end in constant time.
 */
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	class LinkedList<T> 
	{
		internal LinkedListNode<T> head;
        internal LinkedListNode<T> tail;

		public LinkedList() 
		{
			head = null;
			tail = null;
		}

		public void Add(T value) 
		{
			head = new LinkedListNode<T>(value, head);
			if(tail == null) tail = head;
		}

		public void Join(LinkedList<T> list) 
		{
			// This list must be non-empty, because tail is dereferenced. The joined list's nodes
			// become shared rather than copied.
			tail.next = list.head;
			tail = list.tail;
		}
	}
}
