using System;
using System.Collections;
using System.Drawing;
using Obvebex.MindFusion.Layout;
using System.Collections.Generic;
using Obvebex.MindFusion.Animations;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Base for layout nodes. Update and UpdateFromSource do nothing here; subclasses write results
	/// back to the diagram and read them from it.
	/// </summary>
	internal abstract class AbstractFCNode : INode, IElement, IComparable<INode>, IFactoryObject
	{
		private bool _isVirtual;

		/// <summary>
		/// Sets links and connected nodes.
		/// </summary>
		/// <param name="factory"></param>
		public abstract void Finalize(IFactory factory);

		/// <summary>
		/// Writes the computed bounds back with no size change and no offset.
		/// </summary>
		public void Update()
		{
			Update(false, 0.0F, 0.0F);
		}

		/// <summary>
		/// The dx and dy offsets are added to the computed position when writing back.
		/// </summary>
		public virtual void Update(bool updateSize, float dx, float dy)
		{

		}

		public virtual void Update(bool updateSize, float dx, float dy, AnimationOptions animationOptions,
			List<Animation> animations)
		{

		}

		/// <summary>
		/// Called to update bounds and other trait descriptors.
		/// </summary>
		public virtual void UpdateFromSource()
		{

		}

		public virtual RectangleF GetBounds()
		{
			return Bounds;
		}

		public abstract RectangleF Bounds { get; set; }
		public abstract Obvebex.MindFusion.Layout.LinkCollection OutLinks { get; }
		public abstract Obvebex.MindFusion.Layout.LinkCollection InLinks { get; }
		public abstract PointF Center { get; set; }
		public abstract Obvebex.MindFusion.Layout.INode Master { get; }
		public abstract Obvebex.MindFusion.Layout.NodeCollection Subordinates { get; }
		public abstract IDictionary Traits { get; }
		public abstract float Weight { get; }

		public abstract IDictionary RuntimeData { get; }
		public abstract object Owner { get; }
		public abstract bool IsFrozen { get; }
		public abstract bool IgnoreLayout { get; }
		public abstract string Text { get; set; }

		/// <summary>
		/// Set for helper nodes that stand for no diagram node.
		/// </summary>
		public virtual bool IsVirtual
		{
			get { return _isVirtual; }
			set { _isVirtual = value; }
		}

		public abstract int CompareTo(INode other);

		/// <summary>
		/// Gets a human readable identifier for tracing. For DiagramNode it is result
		/// of node.ToString(); for DiagramLink it is result of link.Text
		/// </summary>
		public abstract string DebugId { get; }
	}
}
