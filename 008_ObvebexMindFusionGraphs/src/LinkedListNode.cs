/*
 * One node of the singly linked list: a stored value and a link to the next node, null at the end.
 */
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	class LinkedListNode<T> 
	{
		internal T value;
		internal LinkedListNode<T> next;

		public LinkedListNode(T value, LinkedListNode<T> next) 
		{
			this.value = value;
			this.next = next;
		}
	}
}
