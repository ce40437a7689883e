/*
 * A GraphNode variant for tree layouts that tracks parent, depth level, children, weight and
 * assistant settings. It reports null link lists and a link count of 0, so tree structure lives in
 * Parent/Children rather than links. Center is derived from Bounds and moving it shifts Bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;


namespace Obvebex.MindFusion.Layout
{
	[Access(AccessType.Internal)]
	internal class TreeNode : GraphNode
	{
		public TreeNode(TreeNode parent, INode node, bool resetBounds)
			: base(node)
		{
			RectangleF bounds = this.Bounds;
			// resetBounds moves the bounds to (0,0) but keeps their size: (30,40,10,20) becomes
			// (0,0,10,20).
			if (resetBounds)
				bounds.Offset(-bounds.Left, -bounds.Top);
			this.Bounds = bounds;
			_parent = parent;
			// A root is level 0 and each child is its parent's level + 1. SetLevel can later
			// override this.
			if (_parent == null)
				_level = 0;
			else
				_level = _parent.Level + 1;
			_children = new List<TreeNode>();

			_assistantType = AssistantType.None;
			// Trait value handling: bool true maps to Left and false to None. An Int32 is cast to
			// AssistantType. Any other type leaves None.
			if (node.Traits.Contains(TreeLayoutTraits.Assistant))
			{
				object value = node.Traits[TreeLayoutTraits.Assistant];
				if (value is Boolean)
					_assistantType = (bool)value ? AssistantType.Left : AssistantType.None;
				else if (value is Int32)
					_assistantType = (AssistantType)(Int32)value;
				else if (value is AssistantType)
					_assistantType = (AssistantType)value;
			}

			_assistantPosition = AssistantPosition.Unspecified;
		}

		public void SetLevel(int level)
		{
			_level = level;
		}

		public int Level
		{
			get
			{
				return _level;
			}
		}

		public TreeNode Parent
		{
			get
			{
				return _parent;
			}
		}

		public List<TreeNode> Children
		{
			get
			{
				return _children;
			}
		}

		public override List<GraphLink> InLinks
		{
			get
			{
				return null;
			}
		}

		public override List<GraphLink> OutLinks
		{
			get
			{
				return null;
			}
		}

		public override int LinkCount
		{
			get
			{
				return 0;
			}
		}

		public override PointF Center
		{
			get
			{
				return new PointF(
					Bounds.Left + Bounds.Width / 2,
					Bounds.Top + Bounds.Height / 2);
			}
			// Shifts Bounds by the change in center and keeps the size: center (15,25) moved to
			// (20,25) offsets the bounds by (5,0).
			set
			{
				PointF oldValue = Center;
				RectangleF newBounds = Bounds;
				newBounds.Offset(value.X - oldValue.X, value.Y - oldValue.Y);
				Bounds = newBounds;
			}
		}

		public int Weight
		{
			get
			{
				return _weight;
			}
			set
			{
				_weight = value;
			}
		}

		public AssistantType AssistantType
		{
			get
			{
				return _assistantType;
			}
		}
        
		public AssistantPosition AssistantPosition
		{
			get
			{
				return _assistantPosition;
			}
			set
			{
				_assistantPosition = value;
			}
		}

		public bool HasAssistants
		{
			get
			{
				// Decided by the first child alone; later children are not checked.
				if (_children.Count == 0)
					return false;
				return _children[0].AssistantType != AssistantType.None;
			}
		}

		public object Tag
		{
		    get { return tag; }
		    set { tag = value; }
		}
		
		private int _level;
		private TreeNode _parent;
		private List<TreeNode> _children;
		private int _weight;
		private AssistantType _assistantType;
		private AssistantPosition _assistantPosition;
		private object tag;
	}
}
