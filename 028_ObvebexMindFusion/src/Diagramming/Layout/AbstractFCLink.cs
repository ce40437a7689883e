/*
 * Abstract base for links as the layout engine sees them. It declares the routing, geometry and
 * data members that a concrete link must supply, and it keeps only two flags and two auto
 * properties itself. SetPoints stores no points here; it only marks the link as modified, which
 * IsModified exposes and callers can clear.
 */
using System.Collections;
using System.Drawing;
using Obvebex.MindFusion.Layout;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	internal abstract class AbstractFCLink : ILink, Routable, IElement, IFactoryObject
	{
		/// <summary>
		/// Set by SetPoints and readable or clearable through IsModified; nothing else in this
		/// class reads it.
		/// </summary>
		private bool _isModified;
		private bool _isVirtual;

		public abstract void Finalize(IFactory factory);

		public virtual void SetPoints(ArrayList points)
		{
			_isModified = true;
		}

		public abstract void Update(float dx, float dy);
		/// <summary>
		/// The parameterless form runs the abstract offset update with a zero shift, so a subclass
		/// only has to implement Update(dx, dy).
		/// </summary>
		public virtual void Update()
		{
			Update(0.0F, 0.0F);
		}

		public abstract void UpdateFromSource();
		public abstract INode GetOppositeNode(INode aNode);
		public abstract bool Intersects(RectangleF rect);

		public abstract Obvebex.MindFusion.Layout.INode Origin { get; }
		public abstract Obvebex.MindFusion.Layout.INode Destination { get; }
		public abstract PointList Points { get; set; }
		public abstract Obvebex.MindFusion.Layout.RouteDescriptor CreateRouteDescriptor();
		public abstract void ApplyRoute(List<Point> routePoints, RouteDescriptor routeDescriptor, PointList resultPoints);
		public abstract System.Drawing.RectangleF GetBounds();

		public abstract IDictionary Traits { get; }
		public abstract float Weight { get; }

		public abstract IDictionary RuntimeData { get; }
		public abstract object Owner { get; }
		public abstract bool IsFrozen { get; }
		public abstract bool IgnoreLayout { get; }
		public abstract string Text { get; set; }

		public bool IsVirtual
		{
			get { return _isVirtual; }
			set { _isVirtual = value; }
		}

		public bool IsModified
		{
			get { return _isModified; }
			set { _isModified = value; }
		}

		public int UseCounter { get; set; }
		public object Mark { get; set; }
	}
}
