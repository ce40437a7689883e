using System.Drawing;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// Searches a component tree for the first component at a given mouse position.
	/// </summary>
	/// <remarks>Hit means component bounds contains the search point.</remarks>
	internal class ComponentHitTester : IComponentVisitor
	{
		public ComponentHitTester(PointF point)
		{
			this.point = point;
			this.hitComponents = new List<ComponentBase>();
		}

		public virtual bool EnterVisit(ComponentBase component)
		{
			// A component is hit only if it contains the point and is both hit-test visible and
			// enabled. Rejecting it also skips its whole subtree.
			if (component.Bounds.Contains(this.point) &&
				component.IsHitTestVisible &&
				component.IsEnabled)
			{
				this.hitComponents.Add(component);
				// Shifts the point into the accepted component's coordinate space before its
				// children are visited. LeaveVisit undoes the shift on the way back out.
				this.point.X -= component.Bounds.X;
				this.point.Y -= component.Bounds.Y;
				return true;
			}
			return false;
		}

		public virtual void LeaveVisit(ComponentBase component)
		{
			this.point.X += component.Bounds.X;
			this.point.Y += component.Bounds.Y;
		}

		public ComponentBase HitComponent
		{
			get
			{
				// The last component added is the deepest one hit along the accepted path, so it
				// is returned.
				return this.hitComponents.Count > 0
					? this.hitComponents[this.hitComponents.Count - 1]
					: null;
			}
		}

		private PointF point;
		private List<ComponentBase> hitComponents;
	}

	/// <summary>
	/// Visits a component tree to search for a component that matches given criteria.
	/// </summary>
	internal class ComponentFinder : IComponentVisitor
	{
		public ComponentFinder(string name)
			: this(new Predicate(MatchName), name)
		{
		}

		public ComponentFinder(ComponentBase component)
			: this(new Predicate(MatchReference), component)
		{
		}

		public ComponentFinder(Predicate predicate, object param)
		{
			this.predicate = predicate;
			this.param = param;
		}

		private static bool MatchName(ComponentBase component, object param)
		{
			// Null-name comparison: a component whose name is null matches a search for null.
			return component != null && component.Name == param as string;
		}

		private static bool MatchReference(ComponentBase component, object param)
		{
			return component == param;
		}

		public virtual bool EnterVisit(ComponentBase component)
		{
			// Once a match is found, later subtrees are rejected to stop further visits.
			if (this.done)
				return false;
			if (this.predicate(component, this.param))
			{
				this.foundComponent = component;
				this.done = true;
			}
			// Returns true even when there is no match, so the finder descends into children.
			return true;
		}

		public virtual void LeaveVisit(ComponentBase component)
		{
		}

		public ComponentBase FoundComponent
		{
			get { return this.foundComponent; }
		}

		private Predicate predicate;
		private object param;
		private bool done;
		private ComponentBase foundComponent;
	}

	/// <summary>
	/// Visits a component by calling the visit method on its visitor imnplementation.
	/// </summary>
	internal class ComponentMethodCaller : IComponentVisitor
	{
		public ComponentMethodCaller(ComponentOperation target)
		{
			this.target = target;
		}

		public virtual bool EnterVisit(ComponentBase component)
		{
			this.target(component);
			return true;
		}

		public virtual void LeaveVisit(ComponentBase component)
		{
		}

		private ComponentOperation target;
	}

	/// <summary>
	/// Sets the parent property or each deserialized component to its parent component.
	/// </summary>
	internal class ComponentPostLoader : IComponentVisitor
	{
		public ComponentPostLoader()
		{
			this.components = new Stack<ComponentBase>();
		}

		public virtual bool EnterVisit(ComponentBase component)
		{
			if (component != null)
			{
				// The top of the stack is the component currently being entered's parent. The root
				// keeps whatever parent it already has.
				if (this.components.Count > 0)
					component.Parent = this.components.Peek();
				this.components.Push(component);
			}
			return true;
		}

		public virtual void LeaveVisit(ComponentBase component)
		{
			// Pops unconditionally, so an unbalanced stack would throw here if a null component
			// had been entered, because EnterVisit pushes nothing for null.
			this.components.Pop();
		}

		private Stack<ComponentBase> components;
	}
}
