using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Obvebex.MindFusion.Diagramming.Components;
using Obvebex.MindFusion.Drawing;
using InternalUtils = Obvebex.MindFusion.Diagramming.InternalUtils;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Quick and economic way to create data-driven diagrams.
	/// </summary>
	/// <remarks>
	/// <para>Composite nodes consist of one or more  <see cref="ComponentBase">components</see>. 
	/// <see cref="TextComponent">Text components</see> present nodes from a <see cref="DataModel">data model</see>, 
	/// while <see cref="ShapeComponent">shape components</see> visualize image templates for the nodes.</para>
	/// <para>Composite nodes contain at least one component hosting the entire composite structure. By default this component
	/// is an instance of a <see cref="DrawingTools.Components.SimplePanel">SimplePanel</see> class. 
	/// Components are displayed inside the graphical representation 
	/// of nodes, in the order they are added to the root panel. Each composite node contains one predefined border component
	/// child component of the root panel. </para>
	/// Composite nodes accepts the following components:
	/// <list type="bullet">
	/// <item><description><see cref="DrawingTools.Components.BorderComponent">BorderComponent</see></description></item>
	/// <item><description><see cref="DrawingTools.Components.ContainerComponent">ContainerComponent</see></description></item>
	/// <item><description><see cref="ShapeListComponent">ShapeListComponent</see></description></item>
	/// <item><description><see cref="DrawingTools.Components.ShapeComponent">ShapeComponent</see></description></item>
	/// <item><description><see cref="DrawingTools.Components.SimplePanel">SimplePanel</see></description></item>
	/// <item><description><see cref="StackPanel">StackPanel</see></description></item>
	/// <item><description><see cref="TextComponent">TextComponent</see></description></item>
	/// </list>
	/// <para>All components but BorderComponent must have a defined name. This way it can be found via the 
	///  <see cref="CompositeNode.FindComponent">FindComponent</see> method. Property setters can be invoked 
	///  without obligatory creation of new property values. This can be done using one of the following methods.</para>
	/// <list type="bullet">
	/// <item><description><see cref="SetFillAt">SetFillAt</see></description></item>
	/// <item><description><see cref="SetTextColorAt">SetTextColorAt</see></description></item>
	/// <item><description><see cref="SetVisBoolAt">SetVisBoolAt</see></description></item>
	/// <item><description><see cref="SetVisDoubleAt">SetVisDoubleAt</see></description></item>
	/// <item><description><see cref="SetVisFloatAt">SetVisFloatAt</see></description></item>
	/// <item><description><see cref="SetVisFontAt">SetVisFontAt</see></description></item>
	/// <item><description><see cref="SetVisIntAt">SetVisIntAt</see></description></item>
	/// <item><description><see cref="SetVisPenAt">SetVisPenAt</see></description></item>
	/// <item><description><see cref="SetVisPointAt">SetVisPointAt</see></description></item>
	/// <item><description><see cref="SetVisSizeAt">SetVisSizeAt</see></description></item>
	/// <item><description><see cref="SetVisStringAt">SetVisStringAt</see></description></item>
	/// <item><description><see cref="SetVisTextAlignmentAt">SetVisTextAlignmentAt</see></description></item></list>
	/// </remarks>
	public class CompositeNode : DiagramNode, IComponentHost
	{
		/// <summary>
		/// Creates a new CompositeNode instance.
		/// </summary>
		/// <remarks>
		/// By default the root component is an empty instance of the
		/// <see cref="SimplePanel">SimplePanel</see> class.
		/// </remarks>
		public CompositeNode()
		{
			// The root must exist before any other member touches it.
			CreateRoot();
		}

		/// <summary>
		/// Initializes a new instance of the CompositeNode class.
		/// </summary>
		/// <param name="diagram">The Diagram object containing the node.</param>
		/// <remarks>
		/// By default the root component is an empty instance of the
		/// <see cref="SimplePanel">SimplePanel</see> class.
		/// </remarks>
		public CompositeNode(Diagram diagram)
			: base(diagram)
		{
			CreateRoot();
		}

		/// <summary>
		/// Creates a copy of the specified node.
		/// </summary>
		public CompositeNode(CompositeNode prototype)
			: base(prototype)
		{
			// Components are deep-copied by a binary save and load through memory, so the copy
			// shares no component objects with the prototype. Parent is dereferenced here and must
			// be set by the base copy.
			CreateRoot();
			MemoryStream ms = new MemoryStream();
			PersistContext context = new PersistContext(ms, Parent, Parent.SerializationBinder);
			// The header is written and then read back, so the reading context has the file
			// version that the LoadFrom version checks expect.
			context.WriteHeader();
			prototype.root.SaveTo(context.Writer, context);
			ms.Flush();
			ms.Seek(0, SeekOrigin.Begin);
			context = new PersistContext(ms, Parent, Parent.SerializationBinder);
			context.ReadHeader();
			root.LoadFrom(context.Reader, context);
			// The post-load pass runs only after the whole tree has been read.
			root.Accept(new ComponentPostLoader());
		}

		void CreateRoot()
		{
			root = new SimplePanel();
			root.Parent = this;
		}

		/// <summary>
		/// Determines whether the child components should be serialized or skipped.
		/// </summary>
		/// <remarks>
		/// <para>Called by the SaveTo method. Override to skip the serialization of the components.</para>
		/// <para>Note: When overriding this method in a custom class, you must also
		/// override the LoadFrom method, to read what you wrote or skipped in SaveTo.</para>
		/// </remarks>
		protected virtual bool SerializeComponents()
		{
			return true;
		}

		protected internal override void OnRemove()
		{
			if (Parent != null)
			{
				// If the diagram's focused component lies inside this node, focus is cleared, so
				// it never points into a removed node.
				ComponentBase focused = Parent.FocusedComponent;
				if (focused != null)
				{
					if (ContainsComponent(focused))
						Parent.FocusedComponent = null; // remove focus
				}
			}
			base.OnRemove();
		}

		protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			if (SerializeComponents())
			{
				// The flag precedes the components so that LoadFrom knows whether to read them.
				// Both sides must stay in step.
				writer.Write(true);
				root.SaveTo(writer, context);
			}
			else
			{
				writer.Write(false);
			}
		}

		protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);
			// Files of version 47 or lower have no component section, so the root stays as
			// created. In newer files the post-load pass runs even when the flag is false.
			if (context.FileVersion > 47)
			{
        if (reader.ReadBoolean())
    			root.LoadFrom(reader, context);
	  		root.Accept(new ComponentPostLoader());
			}
			// Forces a new arrangement on the next draw.
			InvalidateLayout();
		}

		protected internal override void SaveToXml(System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteBool(ClipToOutline, "ClipToOutline", xmlElement);
	
			if (SerializeComponents())
				root.SaveComponents(xmlElement, context);
		}

		protected internal override void LoadFromXml(System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

      // If the attribute is missing, clipping stays on.
      ClipToOutline = context.ReadBool("ClipToOutline", xmlElement, true);

      // Without a Components element, the root created in the constructor is kept.
      if (xmlElement.SelectSingleNode("Components") != null)
				root.LoadComponents(xmlElement, context);

			root.Accept(new ComponentPostLoader());

			InvalidateLayout();
		}

		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("clipToOutline", ClipToOutline);
			context.WriteComposite(obj, this);
			if (SerializeComponents())
				root.SaveComponents(obj, context);
		}

		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// The key is optional; without it the current value is kept.
			if (obj.GetValue("clipToOutline") != null)
				ClipToOutline = (bool)obj["clipToOutline"];
			context.ReadComposite(obj, this);

			if (obj.GetValue("components") != null)
				root.LoadComponents(obj, context);

			root.Accept(new ComponentPostLoader());

			InvalidateLayout();
		}

    /// <summary>
    /// Creates one composite component from the supplied text.
    /// </summary>
    /// <param name="template"></param>
    public void LoadJsonTemplate(string template)
		{
			// A null or empty template does nothing.
			if (string.IsNullOrEmpty(template))
				return;

			JsonPersistContext context = new JsonPersistContext(Parent, 1);
			// The loaded object is appended to the root's children.
			this.Components.Add(JsonLoader.Load(template, context));
			InvalidateLayout();
		}

    /// <summary>
    /// Creates text that contains the structure of the node's components.
    /// </summary>
    /// <returns></returns>
    public string GenerateJsonTemplate()
		{
			JsonPersistContext context = new JsonPersistContext(Parent, 1);
			return JsonLoader.GenerateTemplate(root, context);
		}

		/// <summary>
		/// Draws the composite node.
		/// </summary>
		/// <remarks>Overrides the <see cref="DiagramNode.DrawLocal">DrawLocal</see> method to draw the node's components.</remarks>
		/// <param name="graphics">The graphics object to draw on.</param>
		/// <param name="options">Additional objects that influence node rendering.</param>
		public override void DrawLocal(IGraphics graphics, RenderOptions options)
		{
			if (!ShouldRender())
				return;

			// Layout is done lazily, on the first draw after an invalidation.
			if (!layoutValid)
				ArrangeComponents(GetLocalBounds(), graphics);

			root.Draw(graphics, options);
		}

		/// <summary>
		/// Draws the shadow of the composite node.
		/// </summary>
		/// <remarks>Applies the node's effects to the shadow of the outline component.</remarks>
		/// <param name="graphics">The graphics object to draw on.</param>
		/// <param name="options">Additional objects that influence node rendering.</param>
		public override void DrawShadowLocal(IGraphics graphics, RenderOptions options)
		{
			// Only the outline component casts a shadow; without one, nothing is drawn.
			ComponentBase outline = FindOutlineComponent();
			if (outline == null)
				return;

			DrawParams p = new DrawParams(this);

			p.Graphics = graphics;
			p.Shadow = true;
			p.Options = options;

			p.IsEllipse = false;

			// Document bounds become node-local bounds. For example, an outline at (110, 60) on a
			// node at (100, 50) becomes (10, 10).
			RectangleF outlineBounds = outline.GetDocumentBounds();
			outlineBounds.X -= Bounds.X;
			outlineBounds.Y -= Bounds.Y;

			RectangleF rotatedBounds = GetRotatedBounds(outlineBounds,
				GetLocalCenter(), GetRotationAngle());

			// Both rectangles are shifted by the same shadow offset after the rotated bounds are
			// taken.
			outlineBounds.Offset(ShadowOffsetX, ShadowOffsetY);
			rotatedBounds.Offset(ShadowOffsetX, ShadowOffsetY);

			p.OriginalBounds = outlineBounds;
			p.BrushBounds = rotatedBounds;
			p.RotatedBounds = rotatedBounds;

			ApplyAllEffects(p, EffectPhase.BeforeFill);
		}

		internal override Region GetRgnInRect(RectangleF rc)
		{
			return GetRgnInRect(rc, false);
		}

		protected internal override Region GetRgnInRect(RectangleF rc, bool inLocal)
		{
			// With an outline component, the region follows its shape; otherwise the base region
			// is used.
			ComponentBase outline = FindOutlineComponent();
			if (outline == null)
				return base.GetRgnInRect(rc, inLocal);

			GraphicsPath path = CreateOutlinePath(false);
			if (!inLocal)
			{
				using (Matrix m = new Matrix())
				{
					m.Translate(Bounds.X, Bounds.Y);
					path.Transform(m);
				}
			}
			Region result = new Region(path);
			// The Region holds its own copy of the geometry, so the path can be disposed here.
			path.Dispose();
			return result;
		}

		internal override GraphicsPath CreateOutlinePath(bool includeRotation)
		{
			ComponentBase outline = FindOutlineComponent();
			if (outline == null)
				return base.CreateOutlinePath(includeRotation);

			RectangleF bounds = outline.GetDocumentBounds();
			bounds.X -= this.Bounds.X;
			bounds.Y -= this.Bounds.Y;

			return outline.CreateOutlinePath(bounds, includeRotation ? GetRotationAngle() : 0);
		}

    protected override void OnUpdateBounds(bool sizeChanged)
    {
			base.OnUpdateBounds(sizeChanged);

			// Layout is redone only when the size changes beyond rounding, so a pure move keeps
			// the current arrangement.
			if (!InternalUtils.AreClose(BoundsStorage.Size.Width, lastLayoutSize.Width) ||
			    !InternalUtils.AreClose(BoundsStorage.Size.Height, lastLayoutSize.Height))
			    InvalidateLayout();

			if (Parent != null) Parent.InvalidateLabelLayout(BoundsStorage);
		}

		bool layoutValid;

    SizeF lastLayoutSize;

		ContainerComponent root;

		/// <summary>
		/// Arranges the components in the specified space.
		/// </summary>
		/// <remarks>
		/// <para>The root component is positioned at the upper left corner of this node. If the root component has a fixed
		/// size, then it may have some free space. You can also change the upper left corner of the
		/// root component to use this free space at the left or upper border.</para>
		/// <para>Override when specific level of control is required, for example when components in a composite node can 
		/// not be arranged by existing composite layouts.</para>
		/// </remarks>
		/// <param name="availableSpace">The composite node's dimensions.</param>
		/// <param name="graphics">The graphics object to measure with.</param>
		public virtual void ArrangeComponents(RectangleF availableSpace, IGraphics graphics)
		{
			// Components are arranged in node-local coordinates, so only the width and height of
			// the space matter.
			availableSpace.X = 0;
			availableSpace.Y = 0;

			root.ArrangeComponents(availableSpace, graphics);

			// for root = BorderComponent or ContainerComponent with Width,Height != 0, 0
			root.Bounds = new RectangleF(0, 0, availableSpace.Width, availableSpace.Height);

			layoutValid = true;
			// The size is remembered so that OnUpdateBounds can tell whether a resize needs a new
			// layout.
			lastLayoutSize = availableSpace.Size;
		}

		/// <summary>
		/// Invalidates the arrangement of components.
		/// </summary>
		public void InvalidateLayout()
		{
			layoutValid = false;
		}

		/// <summary>
		/// Finds a component owned by the composite node.
		/// </summary>
		/// <param name="name">The Name of the component.</param>
		/// <returns>The component with the specified name or null.</returns>
		public ComponentBase FindComponent(string name)
		{
			return root.Find(name);
		}

		ComponentBase FindOutlineComponent()
		{
			// Returns the first component in visit order for which IsOutline is true. The tree is
			// searched anew on every call.
			ComponentFinder finder = new ComponentFinder(new Predicate(IsOutline), null);
			root.Accept(finder);
			return finder.FoundComponent;
		}

		/// <summary>
		/// Determines whether the specified component in the outline component.
		/// </summary>
		/// <param name="component">The component in question.</param>
		/// <param name="param">The search parameter object, always null in this implementation.</param>
		/// <returns>True if the component is the outline component.</returns>
		bool IsOutline(ComponentBase component, object param)
		{
			BorderComponent border = component as BorderComponent;
			if (border != null)
				return border.IsOutline;

			ShapeComponent shape = component as ShapeComponent;
			if (shape != null)
				return shape.IsOutline;

			return false;
		}

		/// <summary>
		/// Determines whether the specified component is in the composite node's component tree.
		/// </summary>
		/// <param name="component">The component in question.</param>
		/// <returns>True if the component is in the composite node's component tree. False if not.</returns>
		public bool ContainsComponent(ComponentBase component)
		{
			return root.Contains(component);
		}

		/// <summary>
		/// Determines whether there is a component at the specified point.
		/// </summary>
		/// <remarks>The point must be expressed in the coordinate system shared with the node.
		/// When overriding this method, make sure you rotate the point with the node's rotation angle first.</remarks>
		/// <param name="point">A point expresed in the coordinate system shared with the nodes.</param>
		/// <returns>The component which contains the point or null, if no such component exists.</returns>
		public virtual ComponentBase GetComponentAt(PointF point)
		{
			// The node's rotation is undone around its center before the point is made local.
			point = InternalUtils.RotatePointAt(point, GetCenter(), -RotationAngle);
			PointF localPoint = point;
			localPoint.X -= BoundsStorage.X;
			localPoint.Y -= BoundsStorage.Y;

			// The root component may not participate in hit testing, so
			// we are not calling the GetComponentAt method of the root component.
			ComponentHitTester tester = new ComponentHitTester(localPoint);
			root.Accept(tester);
			// A hit on the root alone counts as no component.
			if (tester.HitComponent == root)
				return null;
			return tester.HitComponent;
		}

		/// <summary>
		/// Called after the diagram is created and a parent object is set.
		/// </summary>
		/// <remarks>Override this method to perform additional initialization of the object.</remarks>
		internal override void OnParentChanged()
		{
			base.OnParentChanged();
			root.Accept(new ComponentMethodCaller(new ComponentOperation(OnDiagramChanged)));
		}


  	void OnDiagramChanged(ComponentBase component)
  	{
  		component.OnContextChanged();
    }

		/// <summary>
		/// Called when diagram measure unit has been changed.
		/// </summary>
		protected internal override void OnMeasureUnitChanged()
		{
			base.OnMeasureUnitChanged();
			root.Accept(new ComponentMethodCaller(new ComponentOperation(OnUnitChanged)));
		}

		void OnUnitChanged(ComponentBase component)
		{
			component.OnUnitChanged();
		}

		/// <summary>
		/// Called when diagram zoom factor has been changed.
		/// </summary>
		/// <remarks>Override this method to perform additional operations 
		/// dependant on the zoom factor.</remarks>
		internal protected override void OnZoomChanged()
		{
			base.OnZoomChanged();
			root.Accept(new ComponentMethodCaller(new ComponentOperation(OnZoomChanged)));
		}

		void OnZoomChanged(ComponentBase component)
		{
			component.OnZoomChanged();
		}

		#region IComponentHost Members

		void IComponentHost.Invalidate()
		{
			if (Parent != null)
				Parent.Invalidate();
		}

		void IComponentHost.Invalidate(RectangleF bounds)
		{
			// Component bounds are rotated with the node before the diagram repaints that area.
			bounds = InternalUtils.RotateRect(bounds, GetCenter(), RotationAngle);
			if (Parent != null)
				Parent.Invalidate(bounds);
		}

		void IComponentHost.InvalidateLayout(ComponentBase component)
		{
			InvalidateLayout();
		}

		ComponentBase IComponentHost.FocusedComponent
		{
			get { return Parent != null ? Parent.FocusedComponent : null; }
			set 
			{ 
				if (Parent != null)
					Parent.FocusedComponent = value; 
			}
		}

		object IComponentHost.GetClipboard(ComponentBase source, Type dataType)
		{
			if (Parent != null)
				return Parent.GetClipboard(source, dataType);
			return null;
		}

		void IComponentHost.SetClipboard(ComponentBase source, object data)
		{
			if (Parent != null)
				Parent.SetClipboard(source, data);
		}

		RectangleF IComponentHost.Bounds { get { return BoundsStorage; } }

		IGraphics IComponentHost.CreateMeasureGraphics()
		{
			if (Parent != null)
				return Parent.CreateMeasureGraphics();
			return null;
		}

		object IComponentHost.StartTimer(int interval, EventHandler handler)
		{
			if (Parent != null)
				return Parent.StartTimer(interval, handler);
			return null;
		}

		void IComponentHost.StopTimer(object timer)
		{
			// A null timer is ignored.
			if (Parent != null && timer != null)
				Parent.StopTimer(timer);
		}

		/// <summary>
		/// Invokes the effects pipeline for a specific component and phase.
		/// </summary>
		/// <param name="component">The component to draw</param>
		/// <param name="parameters">The rendering paramters.</param>
		/// <param name="phase">When to apply the effects.</param>
		void IComponentHost.ApplyEffects(ComponentBase component, object parameters, object phase)
		{
			// Effects apply only to the outline component; the other components are drawn without
			// them.
			if (component != FindOutlineComponent())
				return;

			DrawParams p = (DrawParams)parameters;
			EffectPhase ph = (EffectPhase)phase;
			ApplyAllEffects(p, ph);
		}


		#endregion

		#region Components
		/// <summary>
		/// Converts a point from document coordinates to the specified component's local coordinates.
		/// </summary>
		/// <param name="component">The component to use as transformation base.</param>
		/// <param name="docPoint">The point in document coordinates.</param>
		/// <returns>The point in local compomnent coordinatess.</returns>
		public PointF DocToComponent(PointF docPoint, ComponentBase component)
		{
			docPoint = RemoveRotation(docPoint);
			PointF local = component.ToLocal(docPoint);
			return local;
		}


		/// <summary>
		/// Converts a point from document coordinates to the component's local coordinates. 
		/// </summary>
		/// <remarks>
		/// The diagram calls this method to obtain a mappping between a position on the screen
		/// and a component of a composite node. This is required to support events like 
		/// HoveredItemChanged and ItemMouseMove that are to provide a reference of components,
		/// instead of diagram nodes only. In typical cases, this method is not required 
		/// to be implemented by the user. We encourage you to nevertheless read the remarks
		/// for DiagramItem::PointToItem, if you are about to customize component
		/// mapping in more advanced scenarios.
		/// </remarks>
		/// <param name="point">The point to map in document coordinates.</param>
		/// <returns>The point in local composite node coordinates.</returns>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public PointF PointToComponent(PointF point)
		{
			return RemoveRotation(point);
		}


		/// <summary>
		/// Gets the root component of the component tree.
		/// </summary>
		public System.Collections.Generic.IList<ComponentBase> Components
		{
			get { return root.Components; }
		}
		#endregion

		bool clipToOutline = true;

    /// <summary>
    /// Gets or sets whether the drawing should be clipped to the component outline.
    /// </summary>
    /// <remarks>
    /// True (default) to enable clipping, false to disable it.
    /// </remarks>
    public bool ClipToOutline
		{
			get
			{
				return clipToOutline;
			}

      set
			{
				// Setting the same value does nothing, so the diagram is not marked dirty or
				// repainted needlessly.
				if (clipToOutline == value)
					return;

				clipToOutline = value;
				SetDiagramDirty();
				Repaint();
			}
		}
	}
}
