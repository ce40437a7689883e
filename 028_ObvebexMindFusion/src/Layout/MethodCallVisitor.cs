/*
 * Visits tree nodes and links by forwarding each one to the delegates given at construction. It
 * passes itself along so that the operations can share state through GetData/SetData, keyed by any
 * object. A null delegate makes that kind of visit do nothing.
 */
using System;
using System.Collections;


namespace Obvebex.MindFusion.Layout
{
	[Access(AccessType.Internal)]
	internal class MethodCallVisitor : ITreeNodeVisitor
	{
		public MethodCallVisitor(VisitOperation operation)
			: this(operation, null)
		{
		}

		public MethodCallVisitor(VisitOperation operation, VisitLinkOperation linkOperation)
		{
			_operation = operation;
			_linkOperation = linkOperation;
		}

		public virtual void Visit(TreeNode node)
		{
			if (_operation != null)
				_operation(node, this);
		}

		public virtual void Visit(ILink link)
		{
			if (_linkOperation != null)
				_linkOperation(link, this);
		}

		public object GetData(Object key)
		{
			return _data[key];
		}

		public void SetData(Object key, Object data)
		{
			_data[key] = data;
		}

		private VisitOperation _operation;
		private VisitLinkOperation _linkOperation;
		private Hashtable _data = new Hashtable();
	}
}
