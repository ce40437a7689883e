/*
 * Holds the state shared by the item types derived from this abstract class: geometry, appearance,
 * text, selection, lock, visibility, Z order and layer. Changes reach the owning Diagram through
 * SetDiagramDirty and Repaint, and both do nothing while the item is detached. Appearance values
 * left null are resolved by GetValue, which looks at the item's style, then the diagram's style,
 * then theme styles, then the type's default style. Creation runs StartCreate, UpdateCreate and
 * CompleteCreate. Modification runs StartModify, UpdateModify, then CompleteModify or
 * CancelModify, which restores the snapshot StartModify took. The same fields are persisted as
 * binary, XML and JSON, and captured for undo by SaveState and SaveProperties.
 */
using System;

using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Xml;

using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Diagramming.Manipulators;
using Obvebex.MindFusion.Diagramming.Visitors;
using Obvebex.MindFusion.Json;

using RectF = System.Drawing.RectangleF;
using PointF = System.Drawing.PointF;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// An abstract base from which all diagram figures derive.
	/// </summary>
	public abstract class DiagramItem : IPersists, IDisposable, InplaceEditable
	{
		#region Obsolete Members

		/// <summary>
		/// The item's own style. GetValue checks it before any diagram or theme style. SetStyle
		/// keeps this item subscribed to the style's PropertyChanged event, so edits to the style
		/// mark the diagram dirty, drop the cached font and repaint the item.
		/// </summary>
		private DiagramItemStyle style;

		#endregion

		#region Diagram managed

		/// <summary>
		/// The owning diagram, or null while the item is detached. Z-order calls, repaint requests,
		/// dirty marking and selection events are all skipped while it is null.
		/// </summary>
		internal Diagram diagram;			
		/// <summary>
		/// bounds is the stored rectangle and is normalized only on the way out, by GetBounds.
		/// savedBounds is the snapshot that StartModify takes and CancelModify restores; the copy
		/// constructor also seeds it with the prototype's bounds.
		/// </summary>
		internal RectF bounds, savedBounds;
		internal bool selected;		
		bool locked;
		/// <summary>
		/// Both indexes start at -1 until SetZ, the ZIndex and LayerIndex setters, or a loader
		/// assigns them. LoadFromXml uses -1 as the default when the LayerIndex attribute is
		/// missing.
		/// </summary>
		int zIndex = -1;
		int layerIndex = -1;
		bool visible;
		bool printable;
		string toolTip;
		internal string hyperLink;
		/// <summary>
		/// Created lazily by the LayoutTraits getter. It stays null until then, so code reading the
		/// field directly must allow for null.
		/// </summary>
		internal Hashtable layoutTraits;
		/// <summary>
		/// Starts at 1. XML output omits Weight when it is still 1, and LoadFromXml restores 1 when
		/// the attribute is absent.
		/// </summary>
		float weight;
		bool ignoreLayout;

		internal Pen pen;
		internal Brush brush;
		Font font;
        /// <summary>
        /// A font built from style values when no explicit font is set. OnStyleChanged disposes and
        /// clears it so that the next EffectiveFont call rebuilds it.
        /// </summary>
        Font cachedFont;
		/// <summary>
		/// The Text setter turns null into an empty string, which keeps the text.Equals call in
		/// that setter from running on null.
		/// </summary>
		string text = "";
		internal Thickness textPadding;
		Brush textBrush;
		StringFormat textFormat;

		// saved for modification
		internal PointF ptOrg, ptEnd;
		/// <summary>
		/// Copies of ptOrg and ptEnd taken by StartModify and written back by CancelModify.
		/// </summary>
		private PointF ptSavedOrg, ptSavedEnd;
		/// <summary>
		/// The last pointer position seen during a modification. Each update measures its delta
		/// from this point and then moves it forward.
		/// </summary>
		private PointF ptMdfLast;

		#endregion

		#region Subordinate group

		/// <summary>
		/// A group attached to this item.
		/// </summary>
		Group subordinateGroup;

		#endregion

		#region Member state

		/// <summary>
		/// Attached manipulators, kept in insertion order. They are drawn, hit-tested, asked to
		/// enlarge repaint rectangles and told about zoom changes.
		/// </summary>
		internal ArrayList manipulators;

		// hierarchy visiting
		internal bool cycleProtect;
		internal bool cycleDetected;
		internal static DiagramItem searchStart;

		// modify
		internal bool topLevel = true;
		/// <summary>
		/// The pointer movement since the previous update of the current modification. Derived
		/// items read these values to move their geometry.
		/// </summary>
		internal float modifyDX, modifyDY;
		internal AdjustmentHandle modifyHandle;

		// shadow
		Brush shadowBrush;
		/// <summary>
		/// Shadow displacement in diagram units. GetRepaintRect widens the repaint area by whatever
		/// part of it is not already covered by the handle margin.
		/// </summary>
		float shadowOffsetX, shadowOffsetY;

		// ownership
		bool standalone;
		/// <summary>
		/// True between a StartModify that saved state and the matching complete or cancel call.
		/// NowModifying exposes it.
		/// </summary>
		internal bool modifying;

		// generic purpose
		object tag;
		/// <summary>
		/// A second user value that is persisted like tag. In binary form it is kept only when its
		/// runtime type is serializable.
		/// </summary>
		object id;
		/// <summary>
		/// Per-item scratch data keyed by RuntimeDataKey. It is not persisted, clones start with an
		/// empty list, and FreeResources clears it.
		/// </summary>
		SortedList runtimeData;
		internal int runtimeIndex;

		protected bool disposed;

		#endregion

		#region Grip-invoked editing

		/// <summary>
		/// In-place editing reads and writes through the public Text property, so edited text goes
		/// through the same dirty-and-repaint path as any other text change.
		/// </summary>
		string InplaceEditable.GetTextToEdit()
		{
			return this.Text;
		}

		void InplaceEditable.SetEditedText(string newText)
		{
			this.Text = newText;
		}

		RectF InplaceEditable.GetEditRect(DiagramItem item, PointF mousePosition)
		{
			return this.GetEditorRect(mousePosition);
		}

		/// <summary>
		/// The default editor area is the rotated bounds; the mouse position is not used at this
		/// level.
		/// </summary>
		internal virtual RectF GetEditorRect(PointF mousePosition)
		{
			return GetRotatedBounds();
		}

		#endregion

		#region Accessors and methods

		// property managed rect
		internal RectF BoundsStorage
		{
			// Writes go through the setter so that OnBoundsStorageChanged runs only when the
			// rectangle really changes. Assigning an equal value does nothing.
			get { return bounds; }
			set 
			{ 
				if(bounds != value)
				{
					bounds = value;
					OnBoundsStorageChanged();
				}
			}
		}

	    internal virtual void OnBoundsStorageChanged()
	    {
	    }

		/// <summary>
		/// Gets the item bounds.
		/// </summary>
		public virtual RectF GetBounds()
		{
			return Utilities.NormalizeRect(bounds);
		}

		/// <summary>
		/// Queries shape bounds taking shape rotation into account.
		/// </summary>
		public virtual RectF GetRotatedBounds()
		{
			return Utilities.NormalizeRect(bounds);
		}

		/// <summary>
		/// Searches for an item at a given point.
		/// </summary>
		/// <param name="point">Point to search at.</param>
		/// <param name="threshold">Maximum distance from the item.</param>
		/// <param name="onlyNodes">If true search only for nodes.</param>
		/// <param name="onlyInteractive">If true search only for interactable items.</param>
		public virtual DiagramItem HitTest(PointF point, float threshold, bool onlyNodes, bool onlyInteractive)
		{
			// Visibility and interactivity are left to the diagram. A detached item skips both
			// checks and goes straight to the point test.
			if (Parent != null && !Parent.IsItemVisible(this))
				return null;

			if (onlyInteractive && Parent != null && !Parent.IsItemInteractive(this))
				return null;

			// A positive threshold selects the tolerant overload. A threshold of zero or below
			// uses the exact containment test.
			return (threshold > 0 ? ContainsPoint(point, threshold) : ContainsPoint(point)) ? this : null;
		}

		/// <summary>
		/// Indicates whether a given rectangle hits the item.
		/// </summary>
		internal virtual bool Intersects(RectF rc)
		{
			// At this level no rectangle is reported as hitting the item.
			return false;
		}

		internal virtual System.Drawing.Region GetRegion() // called by DrawRegion()
		{ return null; }

		// group
		internal bool SetGroup(Group group)
		{
			// Reassigning the current group, including null to null, succeeds with no change.
			if(subordinateGroup == group)
				return true;

			// An item holds at most one group. Attaching group B while group A is attached returns
			// false and keeps A. Passing null always detaches and returns true.
			if(group != null && subordinateGroup != null)
				return false;

			subordinateGroup = group;
			return true;
		}

		internal bool HasAttachedGroup()
		{
			return subordinateGroup != null;
		}

		protected internal virtual void OnChildModified(DiagramNode node, AdjustmentHandles handle)
		{
		}

		/// <summary>
		/// If this item is handle for a group, this method returns the group.
		/// </summary>
		internal virtual Group GetMasterGroup()
		{
			return null;
		}

		/// <summary>
		/// Gets the group's master item or the item itself
		/// if it's not a subordinate item.
		/// </summary>
		internal virtual DiagramItem GetGroupMaster(DiagramItemCollection checkedItems)
		{
			return this;
		}

		/// <summary>
		/// Updates the group whose handle the item is.
		/// </summary>
		protected internal virtual void UpdateGroup()
		{
		}

		/// <summary>
		/// Changes the Z-value of the item.
		/// </summary>
		/// <param name="layer">New layer.</param>
		/// <param name="z">New Z value.</param>
		internal void SetZ(int layer, int z)
		{
	        // Writes both values directly, without InvalidateZOrder, OnChangeZ or Repaint, unlike
	        // the ZIndex and LayerIndex setters.
	        layerIndex = layer;
			zIndex = z;
		}

		/// <summary>
		/// Raises the item in the item order.
		/// </summary>
		/// <param name="keepInLayer">Prevent the item from leaving its current layer.</param>
		public void ZLevelUp(bool keepInLayer)
		{
			// Reordering is done by the diagram; afterwards only this item's repaint rectangle is
			// invalidated. A detached item ignores the call.
			if(diagram != null)
			{
				diagram.ZLevelUp(this, keepInLayer);
				Repaint();
			}
		}

		/// <summary>
		/// Lowers the item in the item order.
		/// </summary>
		public void ZLevelDown(bool keepInLayer)
		{
			if(diagram != null)
			{
				diagram.ZLevelDown(this, keepInLayer);
				Repaint();
			}
		}

		/// <summary>
		/// Brings the item to the top of the item order.
		/// </summary>
		/// <param name="keepInLayer">Prevent the item from leaving its current layer.</param>
		public void ZTop(bool keepInLayer)
		{
			if(diagram != null)
			{
				diagram.ZTop(this, keepInLayer);
				Repaint();
			}
		}

		/// <summary>
		/// Brings the item to the bottom of the item order.
		/// </summary>
		/// <param name="keepInLayer">Prevent the item from leaving its current layer.</param>
		public void ZBottom(bool keepInLayer)
		{
			if(diagram != null)
			{
				diagram.ZBottom(this, keepInLayer);
				Repaint();
			}
		}

		internal virtual void OnChangeZ()
		{
		}

		#endregion

		/// <summary>
		/// Visits the diagram item hierarchy with a function.
		/// </summary>
		internal virtual void VisitHierarchy(ItemVisitor visitor)
		{
			// cycleProtect is set for the duration of this item's visit. If the traversal reaches
			// the item again, for example through its subordinate group, that nested call returns
			// at once. The flag is cleared at the end so later traversals can visit the item
			// again.
			if(cycleProtect) // protect from cycle
				return;

			cycleProtect = true;
			visitor.Accept(this);

			// concrete childs visit here

			if(subordinateGroup != null)
				subordinateGroup.VisitHierarchy(visitor);
			cycleProtect = false;
		}

		/// <summary>
		/// Visits the sub-ordinate group and the subordinate items.
		/// </summary>
		internal void VisitAttachedItems(ItemVisitor visitor)
		{
			// Uses the same re-entry guard as VisitHierarchy but continues through the group's
			// VisitAttachedItems instead.
			if(cycleProtect) // protect from cycle
				return;

			cycleProtect = true;
			visitor.Accept(this);

			// concrete childs visit here

			if(subordinateGroup != null)
				subordinateGroup.VisitAttachedItems(visitor);
			cycleProtect = false;
		}

		#region Manipulators

		/// <summary>
		/// No duplicate check is made, so adding the same manipulator twice stores it twice.
		/// </summary>
		protected internal void AddManipulator(Manipulator mnp)
		{
			manipulators.Add(mnp);
		}

		/// <summary>
		/// Removes one occurrence if present; removing a manipulator that is not attached does
		/// nothing.
		/// </summary>
		protected internal void RemoveManipulator(Manipulator manipulator)
		{
			if(manipulators.Contains(manipulator))
				manipulators.Remove(manipulator);
		}

		/// <summary>
		/// Convenience overload that draws the manipulators that work in local coordinates.
		/// </summary>
		protected void DrawManipulators (IGraphics graphics, bool clip)
		{
			DrawManipulators(graphics, clip, true);
		}

		/// <summary>
		/// A manipulator is drawn only when both its clipping support and its coordinate space
		/// match the arguments, so callers make separate passes. For example, clip true with
		/// inLocal false draws only clipping manipulators that work in diagram coordinates.
		/// </summary>
		protected void DrawManipulators (IGraphics graphics, bool clip, bool inLocal)
		{
			// Nothing is drawn for a detached item or while the diagram is printing, so
			// manipulators never appear on paper.
			if(diagram == null || diagram.NowPrinting)
				return;

			foreach(Manipulator mnp in manipulators)
			{
				if(clip == mnp.SupportClipping() && inLocal == mnp.DrawsInLocalCoordinates())
					mnp.Draw(graphics);
			}
		}

		/// <summary>
		/// Returns the first manipulator, in insertion order, that reports a hit; returns null when
		/// none does.
		/// </summary>
		public virtual Manipulator HitTestManipulators(PointF pt)
		{
			foreach(Manipulator mnp in manipulators)
			{
				if(mnp.HitTest(pt))
					return mnp;
			}

			return null;
		}

		/// <summary>
		/// Each manipulator may grow the rectangle passed by reference, so the area repainted also
		/// covers manipulator graphics outside the item.
		/// </summary>
		internal void AddIntrRepaintRect(ref RectF rc)
		{
			foreach(Manipulator mnp in manipulators)
				mnp.AddToRepaintRect(ref rc);
		}

		internal virtual ScrollBar GetVerticalScrollbar()
		{
			return null;
		}

		#endregion

		#region Expand and collapse

		/// <summary>
		/// At this level the item counts as expanded and the expand and collapse calls have no
		/// effect.
		/// </summary>
		internal virtual bool IsExpanded()
		{
			return true;
		}

		protected internal virtual void SetExpanded(bool e)
		{
		}

		internal virtual void Expand(bool incm)
		{
		}

		internal virtual void Collapse(bool incm)
		{
		}

		#endregion

		/// <summary>
		/// Searches the diagram for items by evaluating a query.
		/// </summary>
		public DiagramItemCollection Query(string query)
		{
			// Runs the query with this item as the starting context.
			return GQuery.Query(this, query, false);
		}

		/// <summary>
		/// Only alignment, format flags, line alignment and trimming are compared. Formats that
		/// differ in anything else count as equal. SaveToXml relies on this to skip writing a
		/// format that matches the diagram's.
		/// </summary>
		internal bool TextFormatsEqual(StringFormat sf1, StringFormat sf2)
		{
			return sf1.Alignment == sf2.Alignment &&
				sf1.FormatFlags == sf2.FormatFlags &&
				sf1.LineAlignment == sf2.LineAlignment &&
				sf1.Trimming == sf2.Trimming;
		}

		/// <summary>
		/// Sets the diagram item's owner.
		/// </summary>
		internal void SetParent(Diagram parent)
		{
			// Leaving a diagram removes the item from that diagram's Items collection first. The
			// item is not added to the new parent here, and OnParentChanged runs only when the
			// parent actually differs.
			if(diagram != parent)
			{
				if(diagram != null && diagram.Items.Contains(this))
					diagram.Items.Remove(this);
				
				diagram = parent;
				OnParentChanged();
			}
		}

		internal virtual void OnParentChanged()
		{
		}

		// create bounds from points
		internal void RectFromPoints ()
		{
			// Builds a normalized rectangle from the two corners. With ptOrg (50,40) and ptEnd
			// (10,70) the result is X=10, Y=40, Width=40, Height=30. Assigning through
			// BoundsStorage fires the bounds-change hook.
			RectF rc = bounds;
			rc.X = Math.Min(ptOrg.X, ptEnd.X);
			rc.Width = Math.Abs(ptOrg.X - ptEnd.X);
			rc.Y = Math.Min(ptOrg.Y, ptEnd.Y);
			rc.Height = Math.Abs(ptOrg.Y - ptEnd.Y);
			BoundsStorage = rc;
		}

		// is item locked or invisible
		public virtual bool NotInteractive()
		{
			// A hidden item and a locked item both count as non-interactive.
			return !visible || locked;
		}

		// property manager
		internal void SetSelected (bool newVal)
		{
			// Setting the current value does nothing. The flag changes even when detached, but
			// Selected and Deselected events are raised only while attached.
			if(selected == newVal)
				return;

			selected = newVal;

			if(diagram == null)
				return;

			if(selected)
				diagram.RaiseSelected(this);
			else
				diagram.RaiseDeselected(this);
		}

		internal bool GetSelected ()
		{
			return selected;
		}

		/// <summary>
		/// Returns the tooltip text shown when hovering over the diagram item.
		/// </summary>
		/// <param name="point">The mouse position in logical coordinates.</param>
		public virtual string GetToolTip(PointF point){ return toolTip; }

		/// <summary>
		/// Overwrites any value already stored under the key. GetData returns null for a missing
		/// key, and FreeData on a missing key does nothing.
		/// </summary>
		internal void SetData(RuntimeDataKey key, object data)
		{
			runtimeData[key] = data;
		}

		internal object GetData(RuntimeDataKey key)
		{
			return runtimeData[key];
		}

		internal void FreeData(RuntimeDataKey key)
		{
			runtimeData.Remove(key);
		}

		// polygons
		internal virtual PointCollection GetOutlinePoly ()
		{
			// The parameterless form requests the non-rendering outline.
			return GetOutlinePoly(false);
		}

		/// <summary>
		/// Gets the outline polygon of the diagram item.
		/// </summary>
		public virtual PointCollection GetOutlinePoly(bool rendering)
		{
			// At this level the outline is an empty polygon.
			return new PointCollection(0);
		}

		protected internal MeasureUnit MeasureUnit
		{
			get
			{
				// A detached item reports millimeters. The JSON shadow-offset conversion depends
				// on this unit.
				if(diagram != null)
					return diagram.MeasureUnit;
				else
					return MeasureUnit.Millimeter;
			}
		}

		protected void SetDiagramDirty()
		{
			if(diagram != null)
				diagram.SetDirty();
		}

		/// <summary>
		/// At this level creating the item always marks the diagram dirty.
		/// </summary>
		internal virtual bool DirtyAfterCreate()
		{
			return true;
		}

		#region Construction / Destruction

		/// <summary>
		/// Chains to this(false), so shadow offsets become 1, and then creates a default
		/// StringFormat because there is no diagram to copy one from.
		/// </summary>
		protected DiagramItem() : this(false)
		{
			textFormat = new StringFormat();
		}

		/// <summary>
		/// Chains to this(true), which skips the fixed shadow defaults. The shadow offsets and a
		/// copy of the text format are then taken from the diagram, but only when a diagram is
		/// given.
		/// </summary>
		protected DiagramItem(Diagram parent) : this(true)
		{
			diagram = parent;

			if(parent != null)
			{
				shadowOffsetX = diagram.ShadowOffsetX;
				shadowOffsetY = diagram.ShadowOffsetY;
				textFormat = new StringFormat(parent.TextFormat);
			}
		}

		/// <summary>
		/// Shared initializer. The parameter decides whether fixed shadow offsets of 1 are applied
		/// or left for the caller to take from a diagram.
		/// </summary>
		internal DiagramItem(bool skipParentProperties)
		{
			// Default size of 20 by 20 at the origin, in diagram units.
			bounds = new RectF(0, 0, 20, 20);

			id = tag = null;
			standalone = true;
			modifying = false;
			locked = false;
			subordinateGroup = null;
			cycleProtect = false;
			cycleDetected = false;
			visible = true;
			selected = false;
			printable = true;
			manipulators = new ArrayList();
			toolTip = "";
			ignoreLayout = false;
			runtimeData = new SortedList();
		    layoutTraits = null;
			weight = 1;
			hyperLink = "";

			if(!skipParentProperties)
			{
				shadowOffsetX = 1;
				shadowOffsetY = 1;
			}

			textPadding = new Thickness(0);
		}

		/// <summary>
		/// Copy constructor that Clone finds through reflection. The copy shares the prototype's
		/// diagram but starts standalone, unselected, with no group, no manipulators and no runtime
		/// data. Font, pen, layout traits and text format are cloned. The brush, text brush and
		/// shadow brush are shared by reference.
		/// </summary>
		protected DiagramItem(DiagramItem prototype)
		{
			diagram = prototype.diagram;

			bounds = prototype.bounds;
			savedBounds = bounds;
			tag = prototype.tag;
			id = prototype.id;
			standalone = true; // prototype stays in hierarchy but clone is added
			modifying = false;
			modifyHandle = null;
			modifyDX = modifyDY = 0;
			locked = prototype.locked;
			subordinateGroup = null;
			cycleProtect = false;
			cycleDetected = false;
			font = InternalUtils.Clone<Font>(prototype.Font);
			shadowOffsetX = prototype.shadowOffsetX;
			shadowOffsetY = prototype.shadowOffsetY;
			shadowBrush = prototype.shadowBrush;
			visible = prototype.visible;
			selected = false; // clones always unselected
			printable = prototype.printable;
			manipulators = new ArrayList();
			toolTip = prototype.toolTip;
			ptOrg = prototype.ptOrg;
			ptEnd = prototype.ptEnd;
			ptSavedOrg = prototype.ptSavedOrg;
			ptSavedEnd = prototype.ptSavedEnd;
			// The last modify position starts at the copied end point.
			ptMdfLast = ptEnd;
			pen = InternalUtils.Clone<Pen>(prototype.pen);
			brush = prototype.brush;
			ignoreLayout = prototype.ignoreLayout;
			layoutTraits = InternalUtils.Clone<Hashtable>(prototype.layoutTraits);
			runtimeData = new SortedList();
			weight = prototype.weight;
			hyperLink = prototype.hyperLink;
			text = prototype.text;
			textPadding = prototype.textPadding;
			textBrush = prototype.textBrush;
			textFormat = (StringFormat)prototype.textFormat.Clone();
			// Applies the shared style without raising a change, but still subscribes the clone to
			// that style's change events.
			SetStyle(prototype.style, false);
		}

		/// <summary>
		/// The finalizer passes false, so Dispose(bool) leaves the managed fonts alone.
		/// </summary>
		~DiagramItem()
		{
			Dispose(false);
		}

		#endregion

		#region Cloning, Genealogy, de/construction

		/// <summary>
		/// Creates a copy of the diagram item.
		/// </summary>
		/// <param name="clipboard">The copy will be put in the clipboard.</param>
		public virtual DiagramItem Clone(bool clipboard)
		{
			// Reflection finds only a public constructor whose single parameter is exactly the
			// runtime type. A derived type without such a constructor makes Clone return null.
			DiagramItem item = null;
			ConstructorInfo ci = GetType().GetConstructor(new Type[]{GetType()});
			if(ci != null)
				item = ci.Invoke(new object[]{this}) as DiagramItem;
			return item;
		}

		protected internal virtual void OnAdd()
		{
		}

		/// <summary>
		/// This method is called after an item is fully loaded.
		/// </summary>
		public virtual void OnLoad()
		{
		}

		protected internal virtual void OnRemove()
		{
			// Only owned items raise Deleted and drop their diagram reference; standalone items
			// keep it. The attached group is told about the deletion and detached in both cases.
			if(!Standalone && diagram != null)
			{
				diagram.RaiseDeleted(this);
				diagram = null;
			}

			if(subordinateGroup != null)
				subordinateGroup.OnItemDeleted(this);
			subordinateGroup = null;
		}

		// necessary when loading group handles
		protected internal virtual void LoadObsolete(XmlReader reader, SortedList brushes, object extra)
		{
		}

		/// <summary>
		/// Clears per-item runtime data; fonts are left for Dispose.
		/// </summary>
		protected internal virtual void FreeResources()
		{
			runtimeData.Clear();
		}

		public void Dispose()
		{
			// SuppressFinalize keeps the finalizer from calling Dispose(false) again after an
			// explicit dispose.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Called when an item of Diagram is being deleted.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Not for managed classes: brushes, points, pens
			// use 'disposed' to reset all unmanaged resources
			if(!disposed)
			{
				// Only the explicit font and the style-built cached font are released; brushes and
				// pens are left as they are.
				if(disposing)
				{
					if(font != null) 
						font.Dispose();					
				    if (cachedFont != null)
				        cachedFont.Dispose();
				}
			}

			// Once set, further Dispose calls skip the font release.
			disposed = true;
		}

		internal virtual DiagramItem ReplaceNewItem()
		{
			return this;
		}

		#endregion

		#region IPersists Members

		/// <summary>
		/// The interface members forward to protected internal virtual methods so derived types can
		/// extend persistence by overriding.
		/// </summary>
		int IPersists.GetClassId()
		{
			return GetClassId();
		}

		void IPersists.SaveTo(System.IO.BinaryWriter writer, PersistContext ctx)
		{
			SaveTo(writer, ctx);
		}

		void IPersists.LoadFrom(System.IO.BinaryReader reader, PersistContext ctx)
		{
			LoadFrom(reader, ctx);
		}

		void IPersists.SetReference(int refId, object obj, PersistContext ctx)
		{
			SetReference(refId, obj, ctx);
		}

		#endregion

		internal virtual int GetClassId()
		{
			// The base class identifier; derived types return their own.
			return 1;
		}

		/// <summary>
		/// Stores a DiagramItem's local members.
		/// </summary>
		protected internal virtual void SaveTo(BinaryWriter writer, PersistContext context)
		{
			// file version 1

			context.SaveRectF(bounds);
			// Fields are written in a fixed order that LoadFrom reads back exactly. Version
			// comments mark the file version that added each group. Ownership and visibility are
			// stored inverted: true means owned and true means hidden.
			writer.Write(!standalone);
			writer.Write(locked);
			writer.Write(zIndex);
			writer.Write((double)shadowOffsetX);
			writer.Write((double)shadowOffsetY);
			writer.Write(!visible);
			writer.Write(selected);

			// A tag is written only when its runtime type is serializable. Otherwise a false flag
			// is written and the tag loads as null.
			bool saveTag = false;
			if(tag != null)
				saveTag = tag.GetType().IsSerializable;
			writer.Write(saveTag);
			if(saveTag)
				context.SaveTag(tag);

			// The font and tooltip follow the tag directly and are read back in the same place.
			context.SaveFont(font);
			writer.Write(toolTip);

			// store references to nested objects

			context.SaveReference(this, subordinateGroup, 100);
			// The subordinate group and master group are written as references with IDs 100 and
			// 101, and are resolved later through SetReference.
			context.SaveReference(this, GetMasterGroup(), 101);

			// 10 - start
			writer.Write(ignoreLayout);
			
			// 15 - start
			writer.Write(printable);
			writer.Write(weight);

            //35 - start
            context.SaveHashtable(layoutTraits);

			// 37 - start
			// brush, pen

			byte brushNone = 0;
			// The pen is stored inline after a marker byte, 1 when present and 0 when absent. The
			// fill brush follows as reference 104.
			byte brushMarshable = 1;
			if(pen != null)
			{
				writer.Write(brushMarshable);
				context.SaveObject(new GfxSerializer(pen));
			}
			else
			{
				writer.Write(brushNone);
			}

			context.SaveReference(this, new GfxSerializer(brush), 104);

			// 44 - start 
			bool saveId = false;
			// The id follows the same serializable-only rule as the tag, and the shadow brush
			// follows as reference 105.
			if(id != null)
				saveId = id.GetType().IsSerializable;
			writer.Write(saveId);
			if(saveId)
				context.SaveTag(id);

			context.SaveReference(this, new GfxSerializer(shadowBrush), 105);

			// 45 - start
			context.SaveThickness(textPadding);

			// 47 - start
			context.SaveReference(this, new GfxSerializer(textBrush), 107);

			// 50 - start - refs: #106 new style #95 old style
			context.SaveReference(this, style, 106);
			// The style goes out as reference 106 and is followed by the layer index; text and
			// text format close the record.
			writer.Write(layerIndex);

			// 62 - text properties from style
			writer.Write(text);
			context.SaveStringFormat(textFormat);
		}

		/// <summary>
		/// Loads a DiagramItem's local members.
		/// </summary>
		protected internal virtual void LoadFrom(BinaryReader reader, PersistContext context)
		{
			// The bounds, the inverted ownership flag, the lock flag and the Z index come first,
			// mirroring SaveTo.
			bounds = context.LoadRectF();
			standalone = !reader.ReadBoolean();
			locked = reader.ReadBoolean();
			zIndex = reader.ReadInt32();

			// 32 - start
			if(context.FileVersion < 37) // save select-only state
			{
				// Files older than version 37 hold an int and a double here. Both are read and
				// discarded to keep the stream aligned.
				reader.ReadInt32();
				reader.ReadDouble();
			}

			shadowOffsetX =(float)reader.ReadDouble();
			shadowOffsetY = (float)reader.ReadDouble();
			visible = !reader.ReadBoolean();
			selected = reader.ReadBoolean();

			// Reset first so that a record without a tag loads as null.
			tag = null;
			bool loadTag = reader.ReadBoolean();
			if(loadTag)
				tag = context.LoadTag();

			// Manipulators are runtime-only, so loading starts with an empty list.
			manipulators = new ArrayList();
			font = context.LoadFont();
			toolTip = reader.ReadString();

			// load references to nested objects
			context.LoadReference(this);
			// The two reads pair with the subordinate-group and master-group references written by
			// SaveTo.
			context.LoadReference(this);

            //10 - start
            if (context.FileVersion > 9)
            {
		        // Version checks nest, so each field needs every earlier gate to pass. A version
		        // 20 file yields an obsolete shadow color, then ignoreLayout, printable and
		        // weight, but no layout traits, which need 35 or later.
		        if(context.FileVersion < 44) // obsolete
		            shadowBrush = new SolidBrush(context.LoadColor());

				ignoreLayout = reader.ReadBoolean();

				//15 start
				if(context.FileVersion > 14)
				{
					printable = reader.ReadBoolean();

					//16 start
					if(context.FileVersion > 15)
					{
						weight = reader.ReadSingle();
						if (context.FileVersion > 34)
						{
			                //35 start
                            layoutTraits = context.LoadHashtable();
						}
					}
				}
            }

			//37 - start - brush, pen
			if(context.FileVersion > 36)
			{
				// From version 37 a marker byte decides whether an inline pen follows, and then
				// the fill brush reference is read. Older files leave the pen and brush as they
				// were.
				byte brushNone = 0;
				byte brushMarshable = reader.ReadByte();

				if(brushMarshable != brushNone)
					pen = context.LoadObject() as Pen;

				context.LoadReference(this);
			}

			//44 - start
			if (context.FileVersion > 43)
			{
				// From version 44 the id and the shadow brush reference follow; older files keep
				// the current id.
				id = null;
				bool loadId = reader.ReadBoolean();
				if(loadId)
					id = context.LoadTag();

				context.LoadReference(this);
			}

			// 45 - start
			if(context.FileVersion > 44)
			{
				// Text padding exists only from version 45.
				textPadding = context.LoadThickness();
			}

			// 50 - start
			if(context.FileVersion > 49)
			{
				// From version 50 two style references and the layer index follow.
				context.LoadReference(this); // old style
				context.LoadReference(this); // new style
				layerIndex = reader.ReadInt32();
			}

			// 62 - text properties from style
			if(context.FileVersion > 61)
			{
				// From version 62 the text and its format are stored with the item; older files
				// keep the constructor values.
				text = reader.ReadString();
				textFormat = context.LoadStringFormat();
			}
		}

		/// <summary>
		/// Called by the persistence context to deliver the objects behind saved references. IDs
		/// without a case here are ignored. The as casts leave a field null when the delivered
		/// object is not a brush.
		/// </summary>
		protected internal virtual void SetReference (int refId, object obj, PersistContext context)
		{
			switch(refId)
			{
			case 100: // subordinate group
				subordinateGroup = (Group)obj;
				break;

			case 104:
				brush = obj as Brush;
				break;

			case 105:
				shadowBrush = obj as Brush;
				break;

			case 106: // 50 - start 
				// The loaded style is applied without raising a change, but the item is still
				// subscribed to it.
				SetStyle(obj as DiagramItemStyle, false);
				break;

			case 107: // 47 - start
				textBrush = obj as Brush;
				break;
			}
		}

		#region XML Serialization

		protected internal virtual void SaveToXml (XmlElement xmlElement, XmlPersistContext context)
		{
			// save attributes 

			bool u = context.IncludeUnalteredProperties;

			// Bounds, ZIndex and LayerIndex are always written. Most other attributes are written
			// only when they differ from their default or when IncludeUnalteredProperties asks for
			// every value.
			context.WriteRectangleF(bounds, "Bounds", xmlElement);
			context.WriteInt(zIndex, "ZIndex", xmlElement);
            context.WriteInt(layerIndex, "LayerIndex", xmlElement);

			if(u || !InternalUtils.IsNullOrEmpty(hyperLink))
				context.WriteString(hyperLink, "HyperLink", xmlElement);

			if(u || !InternalUtils.IsNullOrEmpty(toolTip))
				context.WriteString(toolTip, "ToolTip", xmlElement);
			
			if(u || locked)
				context.WriteBool(locked, "Locked", xmlElement);

			if(u || !visible)
				context.WriteBool(visible, "Visible", xmlElement);

			if(u || !printable)
				context.WriteBool(printable, "Printable", xmlElement);

			context.WriteBrush(brush, "Brush", xmlElement);
			context.WritePen(pen, "Pen", xmlElement);

			context.WriteFont(font, "Font", xmlElement);

			context.WriteBrush(shadowBrush, "ShadowBrush", xmlElement);

			// Shadow offsets are compared with the diagram's, so only overrides are stored.
			// LoadFromXml falls back to the diagram's offsets, which makes the round trip exact.
			if(u || shadowOffsetX != context.Diagram.ShadowOffsetX)
				context.WriteFloat(shadowOffsetX, "ShadowOffsetX", xmlElement);

			if(u || shadowOffsetY != context.Diagram.ShadowOffsetY)
				context.WriteFloat(shadowOffsetY, "ShadowOffsetY", xmlElement);

			context.WriteGroup(subordinateGroup, "SubordinateGroup", xmlElement);

			context.WriteTraits(PersistContext.GetSerializebleItems(layoutTraits), "LayoutTraits", xmlElement);
			if(u || weight != 1)
				context.WriteFloat(weight, "Weight", xmlElement);

			if(u || ignoreLayout)
				context.WriteBool(ignoreLayout, "IgnoreLayout", xmlElement);

			context.WriteTag(this, tag, "Tag", xmlElement);

			context.WriteTag(this, id, "Id", xmlElement);

			// The text is compared with the type's DefaultText and the format with the diagram's,
			// using TextFormatsEqual for the format.
			if(u || text != DefaultText(context.Diagram))
				context.WriteString(text, "Text", xmlElement);

			if(u || !TextFormatsEqual(textFormat, context.Diagram.TextFormat))
				context.WriteStringFormat(textFormat, "TextFormat", xmlElement);

			context.WriteThickness(textPadding, "TextPadding", xmlElement);

			context.WriteBrush(textBrush, "TextBrush", xmlElement);

			context.WriteStyle(style, "Style", xmlElement);
		}

		protected internal virtual void LoadFromXml (XmlElement xmlElement, XmlPersistContext context)
		{
			bounds = context.ReadRectangleF("Bounds", xmlElement);
			zIndex = context.ReadInt("ZIndex", xmlElement);
            // The defaults used here mirror what SaveToXml leaves out: LayerIndex -1, Locked
            // false, Visible true, Printable true.
            layerIndex = context.ReadInt("LayerIndex", xmlElement, -1);
			hyperLink = context.ReadString("HyperLink", xmlElement);
			toolTip = context.ReadString("ToolTip", xmlElement);
			locked = context.ReadBool("Locked", xmlElement, false);
			visible = context.ReadBool("Visible", xmlElement, true);
			printable = context.ReadBool("Printable", xmlElement, true);

			brush = context.ReadBrush("Brush", xmlElement);
			pen = context.ReadPen("Pen", xmlElement);

			font = context.ReadFont("Font", xmlElement);

			// An element named ShadowColor, when present, is turned into a solid brush and takes
			// precedence over any ShadowBrush element.
			if(xmlElement.SelectSingleNode("ShadowColor") == null)
				shadowBrush = context.ReadBrush("ShadowBrush", xmlElement);
			else
				shadowBrush = new SolidBrush(context.ReadColor("ShadowColor", xmlElement));
			
			shadowOffsetX = context.ReadFloat("ShadowOffsetX", xmlElement, context.Diagram.ShadowOffsetX);
			shadowOffsetY = context.ReadFloat("ShadowOffsetY", xmlElement, context.Diagram.ShadowOffsetY);

			subordinateGroup = context.ReadGroup("SubordinateGroup", xmlElement);

			layoutTraits = context.ReadHashtable("LayoutTraits", xmlElement);
			// Missing Weight and IgnoreLayout fall back to 1 and false, the values SaveToXml
			// omits.
			weight = context.ReadFloat("Weight", xmlElement, 1.0f);

			ignoreLayout = context.ReadBool("IgnoreLayout", xmlElement, false);

			tag = context.ReadTag(this, "Tag", xmlElement);

			id = context.ReadTag(this, "Id", xmlElement);

			// Missing Text falls back to the type's DefaultText, the same value SaveToXml compares
			// against.
			text = context.ReadString("Text", xmlElement, DefaultText(context.Diagram));
			textFormat = context.ReadStringFormat("TextFormat", xmlElement);

			// A missing TextFormat falls back to the diagram's format.
			if(textFormat == null)
				textFormat = context.Diagram.TextFormat;

			textPadding = context.ReadThickness("TextPadding", xmlElement);
			textBrush = context.ReadBrush("TextBrush", xmlElement);

			// Styles are read only from XML files newer than version 15.
			if(context.FileVersion > 15)
			{
				SetStyle(context.ReadStyle("Style", xmlElement) as DiagramItemStyle, false);
			}
		}

		#endregion

		#region Json Serialization

		protected internal virtual void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			// Writes fixed keys. Shadow offsets are converted from the item's measure unit to
			// pixels, and LoadFromJson converts them back.
			obj["zIndex"] = zIndex;
			obj["textColor"] = context.WriteBrushColor(textBrush);
			obj["textPadding"] = context.WriteThickness(textPadding);
			obj["font"] = context.WriteFont(font);
			obj["ignoreLayout"] = ignoreLayout;
			obj["brush"] = context.WriteBrush(brush);
			obj["pen"] = context.WritePen(pen);

            // Stroke thickness and dash style are written only when an explicit pen exists.
            if(pen != null)
			{
				obj["strokeThickness"] = pen.Width;
				obj["strokeDashStyle"] = context.WriteEnum(pen.DashStyle);
			}

			obj["selected"] = selected;
			obj["visible"] = visible;
			obj["locked"] = locked;
			obj["tooltip"] = toolTip;
			obj["hyperLink"] = hyperLink;
			obj["shadowColor"] = context.WriteBrushColor(shadowBrush);
			obj["shadowOffsetX"] = InternalUtils.ConvertUnits(this.ShadowOffsetX, this.MeasureUnit, MeasureUnit.Pixel);
			obj["shadowOffsetY"] = InternalUtils.ConvertUnits(this.ShadowOffsetY, this.MeasureUnit, MeasureUnit.Pixel);
			obj["style"] = context.WriteStyle(this.Style);
			obj["id"] = context.WriteTag(this, this.Id, "Id");
			obj["tag"] = context.WriteTag(this, this.Tag, "Tag");
		
            // Calling the LayoutTraits getter creates an empty table when none existed, so saving
            // can allocate one.
            if (LayoutTraits.Count > 0)
            {
                JsonObject traits = new JsonObject();

                foreach (DictionaryEntry k in LayoutTraits)
                {
                    // A key is kept only when its type is one of the five trait types; other keys
                    // are skipped. The JSON name is a prefix plus the key's name, so the tree
                    // trait Assistant becomes treeLayoutAssistant.
                    if( k.Key.GetType() == typeof( MindFusion.Layout.TreeLayoutTraits ))
                        traits["treeLayout" + k.Key.ToString()] = new JsonValue(k.Value);
                    if (k.Key.GetType() == typeof(MindFusion.Layout.SpringLayoutTraits))
                        traits["springLayout" + k.Key.ToString()] = new JsonValue(k.Value);
                    if (k.Key.GetType() == typeof(MindFusion.Layout.SwimlaneLayoutTraits))
                        traits["swimlaneLayout" + k.Key.ToString()] = new JsonValue(k.Value);
                    if (k.Key.GetType() == typeof(MindFusion.Layout.LayeredLayoutTraits))
                        traits["layeredLayout" + k.Key.ToString()] = new JsonValue(k.Value);
                    if (k.Key.GetType() == typeof(MindFusion.Layout.HierarchicalLayoutTraits))
                        traits["hierarchicalLayout" + k.Key.ToString()] = new JsonValue(k.Value);
                }
                
                obj["layoutTraits"] = traits;
            }
		}

		protected internal virtual void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			// Each value is applied only when its key is present, so keys left out of the JSON
			// keep the item's current values.
			if(obj.GetValue("zIndex") != null)
				this.zIndex = (int)obj["zIndex"];
			if(obj.GetValue("textColor") != null)
				this.textBrush = context.ReadBrushColor(obj["textColor"]);
			if(obj.GetValue("textPadding") != null)
				this.textPadding = context.ReadThickness(obj["textPadding"]);
			if(obj.GetValue("font") != null)
				this.font = context.ReadFont((JsonObject)obj["font"]);
			if(obj.GetValue("ignoreLayout") != null)
				this.ignoreLayout = (bool)obj["ignoreLayout"];
			if(obj.GetValue("brush") != null)
				this.brush = context.ReadBrush(obj["brush"]);
			// Thickness and dash style are applied to the pen just read, and only when a pen key
			// exists.
			if(obj.GetValue("pen") != null)
			{
				this.pen = context.ReadPen(obj["pen"]);

				if(obj.GetValue("strokeThickness") != null)
					this.pen.Width = (float)obj["strokeThickness"];

				if(obj.GetValue("strokeDashStyle") != null)
					this.pen.DashStyle = (DashStyle)context.ReadEnum(obj["strokeDashStyle"]);
			}
			// Visibility and selection are not assigned here. They are handed to the context as
			// item properties to be applied by it.
			if (obj.GetValue("visible") != null)
				context.AddItemProperty(this, "visible", (bool)obj["visible"]);
			if (obj.GetValue("selected") != null)
				context.AddItemProperty(this, "selected", (bool)obj["selected"]);
			if (obj.GetValue("locked") != null)
				this.locked = (bool)obj["locked"];
			if (obj.GetValue("tooltip") != null)
				this.toolTip = (string)obj["tooltip"];
			if (obj.GetValue("hyperLink") != null)
				this.hyperLink = (string)obj["hyperLink"];
			if (obj.GetValue("shadowColor") != null)
				this.shadowBrush = context.ReadBrushColor(obj["shadowColor"]);
			// Pixel offsets are converted into the item's measure unit and go through the public
			// setters, which repaint and mark the diagram dirty.
			if (obj.GetValue("shadowOffsetX") != null)
				this.ShadowOffsetX = InternalUtils.ConvertUnits((float)obj["shadowOffsetX"], MeasureUnit.Pixel, this.MeasureUnit);
			if (obj.GetValue("shadowOffsetY") != null)
				this.ShadowOffsetY = InternalUtils.ConvertUnits((float)obj["shadowOffsetY"], MeasureUnit.Pixel, this.MeasureUnit);
			// Id and tag are always assigned from ReadTag, even when their keys are absent.
			this.id = context.ReadTag(this, obj.GetValue("id"), "Id");
			this.tag = context.ReadTag(this, obj.GetValue("tag"), "Tag");

            if (obj.GetValue("layoutTraits") != null)
            {
                JsonObject traitsObj = (JsonObject)obj["layoutTraits"];

                foreach (KeyValuePair<string, JsonValue> pair in traitsObj)
                {
                    // Six fixed names are recognized and mapped back to trait keys; other names
                    // are ignored. For example, springLayoutFrozen with value true stores the
                    // spring Frozen trait as true. Hashtable.Add throws if the item already holds
                    // that trait.
                    if (pair.Key == "treeLayoutAssistant")
                        LayoutTraits.Add(MindFusion.Layout.TreeLayoutTraits.Assistant, pair.Value.Value);
                    if (pair.Key == "springLayoutFrozen")
                        LayoutTraits.Add(MindFusion.Layout.SpringLayoutTraits.Frozen, pair.Value.Value);
                    if (pair.Key == "swimlaneLayoutLane")
                        LayoutTraits.Add(MindFusion.Layout.SwimlaneLayoutTraits.Lane, pair.Value.Value);
                    if (pair.Key == "swimlaneLayoutSortOrder")
                        LayoutTraits.Add(MindFusion.Layout.SwimlaneLayoutTraits.SortOrder, pair.Value.Value);
                    if (pair.Key == "layeredLayoutLayer")
                        LayoutTraits.Add(MindFusion.Layout.LayeredLayoutTraits.Layer, pair.Value.Value);
                    if (pair.Key == "hierarchicalLayoutLevel")
                        LayoutTraits.Add(MindFusion.Layout.HierarchicalLayoutTraits.Level, pair.Value.Value);
                }
            }
		}

		#endregion

		#region Undo

		/// <summary>
		/// Derived types return their own state subclass so that SaveState overrides can store
		/// extra geometry.
		/// </summary>
		protected internal virtual DiagramItemState CreateState()
		{
			return new DiagramItemState();
		}

		/// <summary>
		/// The state covers corner points, stored bounds and selection; it is used by modify
		/// snapshots and by SaveProperties.
		/// </summary>
		protected internal virtual void SaveState(DiagramItemState state)
		{
			state.PtOrg = ptOrg;
			state.PtEnd = ptEnd;
			state.Rect = BoundsStorage;
			state.Selected = selected;
		}

		protected internal virtual void RestoreState(DiagramItemState state)
		{
			ptOrg = state.PtOrg;
			ptEnd = state.PtEnd;
			BoundsStorage = state.Rect;
			// Restoring goes through the Selected property, so on a detached item the selection
			// part has no effect.
			Selected = state.Selected;
		}

		protected internal virtual DiagramItemProperties CreateProperties()
		{
			return new DiagramItemProperties();
		}

		// wrapper around protected method
		public void SaveItemProperties(DiagramItemProperties props)
		{
			SaveProperties(props);
		}

		/// <summary>
		/// The font and pen are cloned so later edits to the item do not alter the snapshot.
		/// Brushes, tag, id and text format are stored by reference.
		/// </summary>
		protected internal virtual void SaveProperties(DiagramItemProperties props)
		{
			props.ItemState = CreateState();
			SaveState(props.ItemState);

			props.Font = InternalUtils.Clone<Font>(font);
			props.IgnoreLayout = ignoreLayout;
			props.Visible = visible;
			props.Locked = locked;
			props.ShadowBrush = shadowBrush;
			props.ShadowOffsetX = shadowOffsetX;
			props.ShadowOffsetY = shadowOffsetY;
			props.Tag = tag;
			props.Id = id;
			props.ToolTip = toolTip;
			props.Pen = InternalUtils.Clone<Pen>(pen);
			props.Brush = brush;
			props.TextBrush = textBrush;
			props.Printable = printable;
			props.Weight = weight;
			props.HyperLink = hyperLink;
			props.Text = text;
			props.TextPadding = textPadding;
			props.TextFormat = textFormat;
		}

		// wrapper around protected method
		public void RestoreItemProperties(DiagramItemProperties props)
		{
			RestoreProperties(props);
		}

		protected internal virtual void RestoreProperties(DiagramItemProperties props)
		{
			// The current font is disposed before a fresh clone of the stored one replaces it.
			// Cloning again lets the same snapshot be restored more than once.
			if(font != null)
				font.Dispose();

			font = InternalUtils.Clone<Font>(props.Font);
			ignoreLayout = props.IgnoreLayout;
			visible = props.Visible;
			locked = props.Locked;
			shadowBrush = props.ShadowBrush;
			shadowOffsetX = props.ShadowOffsetX;
			shadowOffsetY = props.ShadowOffsetY;
			tag = props.Tag;
			id = props.Id;
			toolTip = props.ToolTip;
			pen = InternalUtils.Clone<Pen>(props.Pen);
			brush = props.Brush;
			textBrush = props.TextBrush;
			printable = props.Printable;
			weight = props.Weight;
			hyperLink = props.HyperLink;
			text = props.Text;
			textPadding = props.TextPadding;

			// The text format is taken by reference from the snapshot, not copied.
			textFormat = props.TextFormat;

			// Geometry and selection are restored last, after all the appearance values.
			RestoreState(props.ItemState);
		}

		#endregion

		#region Base interaction logic

		/// <summary>
		/// Derived types decide whether a creation that ends at the given point is accepted.
		/// </summary>
		protected internal abstract bool AllowCreate(PointF current, InteractionState ist);
		
		/// <summary>
		/// Starts a run-time item creation.
		/// </summary>
		/// <param name="org">Start point from where the rectangle is relatively drawn.</param>
		protected internal virtual void StartCreate(PointF org)
		{
			// Both corners start at the press point, which gives a zero-size rectangle there.
			ptOrg = ptEnd = org;
			RectFromPoints();
		}

		/// <summary>
		/// Update a run-time item creation.
		/// </summary>
		/// <param name="current">End point to where the rectangle is relatively updated.</param>
		protected internal virtual void UpdateCreate(PointF current)
		{
			// Only the end corner moves; RectFromPoints keeps the rectangle normalized when the
			// pointer crosses the anchor.
			ptEnd = current;
			RectFromPoints();
		}

		/// <summary>
		/// Completes a run-time item creation.
		/// </summary>
		/// <param name="end">End point to where the shape's bounds get persistent.</param>
		protected internal virtual void CompleteCreate(PointF end)
		{
			// Applies the final point and then marks the item owned.
			UpdateCreate(end);
			standalone = false;
		}

		/// <summary>
		/// Marks the item owned without changing its geometry.
		/// </summary>
		internal void CompleteCreate()
		{
			standalone = false;
		}

		/// <summary>
		/// SetOwned(true) makes the item owned; false makes it standalone again.
		/// </summary>
		internal void SetOwned(bool value)
		{
			standalone = !value;
		}

		protected internal abstract bool AllowModify(PointF current, InteractionState ist);
		
		/// <summary>
		/// Starts a run-time item modification.
		/// </summary>
		/// <param name="start">The initial position from where to modify the diagram item.</param>
		/// <param name="end">The final position to where to modify the diagram item.</param>
		/// <param name="handle">The DiagramItem's control point used to modify the diagram item.</param>
		/// <returns>True if the diagram item's shape is fully modified. Otherwise false.</returns>
		public bool DoModify(PointF start, PointF end, AdjustmentHandle handle)
		{
			// Runs a whole modification in one call: start, a single update to the end point, then
			// a permission check that decides between complete and cancel. The return value tells
			// whether the change was kept.
			InteractionState ist = new InteractionState(this, handle, Action.Modify);
			ist.Start(start, diagram);

			StartModify(start, handle, ist);
			UpdateModify(end, ist);

			bool allowed = AllowModify(end, ist);

			if(allowed)
				CompleteModify(end, ist);
			else
				CancelModify(ist);
			
			return allowed;
		}

		/// <summary>
		/// Starts a run-time item modification.
		/// </summary>
		/// <param name="org">The initial position from where to modify the diagram item.</param>
		/// <param name="handle">The AdjustmentHandle specifies the DiagramItem's control point used to
		/// modify the diagram item.</param>
		protected internal virtual void StartModify(PointF org, AdjustmentHandle handle, InteractionState ist)
		{
			// A detached item joins the interaction's diagram before the undo manager is told
			// about the upcoming change.
			if(diagram == null)
				SetParent(ist.Diagram);

			if(diagram != null)	
				diagram.UndoManager.OnModifyItem(this);

			modifyHandle = handle;
			ptMdfLast = org;
			// Deltas start at zero and the modify position starts at the press point.
			modifyDX = modifyDY = 0;

			// With SkipSavingState no snapshot is taken and modifying stays unchanged, so
			// CancelModify and the complete calls also leave geometry and the flag alone.
			if(!ist.SkipSavingState)
			{
				ptSavedOrg = ptOrg;
				ptSavedEnd = ptEnd;
				savedBounds = BoundsStorage;

				modifying = true;

				// save subitems' states
				DiagramItemState state = CreateState();
				SaveState(state);
				// The original state is stored in the interaction, keyed by this item.
				ist.OriginalStates[this] = state;
			}
		}

		/// <summary>
		/// Updates a run-time item modification.
		/// </summary>
		/// <param name="current">The position to where the shape's bounds get updated.</param>
		protected internal virtual void UpdateModify(PointF current, InteractionState ist)
		{
			// The delta is measured from the last position. With last (10,10) and current (13,8),
			// the delta is 3 and -2 and the last position becomes (13,8). The base class only
			// records the delta.
			modifyDX = current.X - ptMdfLast.X; 
			modifyDY = current.Y - ptMdfLast.Y;
			ptMdfLast = current;
		}

		/// <summary>
		/// Sets the deltas directly without moving the last modify position.
		/// </summary>
		internal virtual void ModifyTranslate(float x, float y, bool arrows)
		{
			modifyDX = x;
			modifyDY = y;
		}
		
		/// <summary>
		/// Completes a run-time item modification.
		/// </summary>
		/// <param name="end">The final position to where the shape's bounds get persistent.</param>
		protected internal virtual void CompleteModify(PointF end, InteractionState ist)
		{
			// Records the final step's delta the same way UpdateModify does, then ends the
			// modification if state was saved.
			modifyDX = end.X - ptMdfLast.X; 
			modifyDY = end.Y - ptMdfLast.Y;
			ptMdfLast = end;
			if(!ist.SkipSavingState)
				modifying = false;
		}

		/// <summary>
		/// Ends a modification with zero deltas instead of measuring a final step.
		/// </summary>
		internal virtual void CompleteModify(bool notifyMasterGroup, InteractionState ist)
		{
			modifyDX = 0; 
			modifyDY = 0;
			if(!ist.SkipSavingState)
				modifying = false;
		}

		/// <summary>
		/// At this level every handle may be used.
		/// </summary>
		internal virtual bool CanModify(AdjustmentHandle handle)
		{
			return true;
		}

		/// <summary>
		/// Cancels a run-time item modification.
		/// </summary>
		protected internal virtual void CancelModify(InteractionState ist)
		{
			// The deltas are cleared, and when a snapshot exists the bounds and corner points go
			// back to it.
			modifyDX = modifyDY = 0;

			if(!ist.SkipSavingState)
			{
				BoundsStorage = savedBounds;
				ptOrg = ptSavedOrg;
				ptEnd = ptSavedEnd;
				modifying = false;
			}
		}

		/// <summary>
		/// Indicates whether modifications are currently in progress.
		/// </summary>
		public bool NowModifying()
		{
			return modifying;
		}

		#endregion

		#region Undo support

		internal void CreateUndoModifyRecord(InteractionState ist)
		{
			// Only the item that drives the interaction closes the undo record, so the other items
			// touched by the same drag do not add extra records.
			if(diagram != null && ist.CurrentItem == this)
				diagram.UndoManager.OnCompleteModify();
		}
		
		#endregion

		#region Mouse events

		protected internal virtual void OnClick(MouseButton mouseButton, PointF mousePosition)
		{
		}

		protected internal virtual void OnDoubleClick(MouseButton mouseButton, PointF mousePosition)
		{
		}

		#endregion

		#region Advanced rendering

		/// <summary>
		/// Called from a derived item before it starts its drawing routine.
		/// </summary>
		protected bool ShouldRender()
		{
			// A detached item always renders. Otherwise hidden items never render, and items
			// marked non-printable are skipped while the diagram prints.
			if(Parent == null)
				return true;

			if(!Visible || (Parent.NowPrinting && !Printable))
				return false;

			return true;
		}

		#endregion

		#region Mark drawing

		internal void DrawMark (DrawAnchorPointEventArgs args)
		{
			if(diagram != null) 
				diagram.RaiseDrawAnchorPoint(args);
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Renders the item graphics.
		/// </summary>
		/// <param name="graphics">The IGraphics object used for rendering.</param>
		/// <param name="options">RenderOptions containing parameters for the rendering</param>
		public abstract void Draw(IGraphics graphics, RenderOptions options);

		/// <summary>
		/// Renders the item shadow.
		/// </summary>
		/// <param name="graphics">The IGraphics object used for rendering.</param>
		/// <param name="options">RenderOptions containing parameters for the rendering</param>
		public abstract void DrawShadow(IGraphics graphics, RenderOptions options);

		/// <summary>
		/// Draws the item's adjustment handles.
		/// </summary>
		public abstract void DrawHandles(IGraphics graphics, HandlesVisualStyle style, RenderOptions options);

		/// <summary>
		/// Gets the repaint rectangle of the item.
		/// </summary>
		/// <returns>The smallest rectangle, that covers the whole item.</returns>
		public virtual RectF GetRepaintRect(bool includeConnected)
		{
			// Example: rotated bounds (0,0,100,50), pen width 1, handle size 2, shadow (5,-1).
			// Inflating by the pen gives (-1,-1,102,52), and by the handles (-3,-3,106,56).
			RectF rc = GetRotatedBounds();
			
			float shOx = 0f, shOy = 0f;
			float penWidth = EffectivePenWidth;

			rc.Inflate(penWidth, penWidth);

			if(diagram != null)
			{
				rc.Inflate(diagram.AdjustmentHandlesSize, diagram.AdjustmentHandlesSize);

				// Only the part of each shadow offset beyond the handle margin is added. In the
				// example X gives 5-2=3, and Y gives 0 because 1 is within the margin.
				float absShX = Math.Abs(shadowOffsetX), absShY = Math.Abs(shadowOffsetY);

				if(absShX > diagram.AdjustmentHandlesSize)
				{ 
					shOx = shadowOffsetX >= 0 ? shadowOffsetX - diagram.AdjustmentHandlesSize :
						shadowOffsetX + diagram.AdjustmentHandlesSize;
				}
				
				if(absShY > diagram.AdjustmentHandlesSize)
				{ 
					shOy = shadowOffsetY >= 0 ? shadowOffsetY - diagram.AdjustmentHandlesSize :
						shadowOffsetY + diagram.AdjustmentHandlesSize;
				}
			}

			InternalUtils.AddToRect(ref rc, shOx, shOy);

			return rc;
		}

		#endregion

		#region Hit testing

		/// <summary>
		/// Exact containment test, used by HitTest when the threshold is zero or below.
		/// </summary>
		public abstract bool ContainsPoint(PointF point);

		/// <summary>
		/// Tolerant containment test, used by HitTest for a positive threshold.
		/// </summary>
		public abstract bool ContainsPoint(PointF point, float threshold);

		// overloaded by node and link for handling on diagram and tblay level
		public abstract AdjustmentHandle HitTestHandle(PointF point);

		// overloaded in link for supplying the proper cursor
		internal abstract CursorHint GetCannotDropCursor();
		/// <summary>
		/// Derived types supply the cursor hint shown while a drop over the item is allowed.
		/// </summary>
		internal abstract CursorHint GetCanDropCursor();

		#endregion

		#region File version trafics

		/// <summary>
		/// Called when the diagram's measure unit changes; nothing is converted at this level.
		/// </summary>
		protected internal virtual void OnMeasureUnitChanged()
		{
		}

		#endregion

		#region Control notification

		/// <summary>
		/// Manipulators are told of zoom changes in insertion order.
		/// </summary>
		protected internal virtual void OnZoomChanged()
		{
			foreach(Manipulator mnp in manipulators)
				mnp.OnZoomChanged();
		}

		#endregion

		protected internal void Repaint()
		{
			Repaint(false);
		}

		/// <summary>
		/// Turns the item's repaint rectangle into an invalidation request.
		/// </summary>
		protected void Repaint(bool includeConnected)
		{
			Repaint(GetRepaintRect(includeConnected));
		}

		protected void Repaint(RectF invalidRect)
		{
			// No invalidation is sent while detached or while the diagram is loading.
			if(diagram != null && !diagram.NowLoading) 
				diagram.Invalidate(invalidRect);
		}

        #region Diagram

        /// <summary>
        /// Gets the Diagram that owns the item.
        /// </summary>
        [Browsable(false)]
        public Diagram Parent
        {
            get { return diagram; }
        }

        /// <summary>
        /// Gets or sets arbitrary information assigned to the diagram item.
        /// </summary>
        [Browsable(false)]
        public object Tag
        {
            get { return tag; }
            set
            {
                // A non-null tag that equals the new value leaves everything as is; otherwise the
                // value is stored and the diagram is marked dirty.
                if(tag != null && tag.Equals(value))
                    return;

                tag = value;

                SetDiagramDirty();
            }
        }

		/// <summary>
		/// Gets or sets site-specific data.
		/// </summary>
		/// <remarks>
		/// This property has the same role as Tag.
		/// Due to backward compatibility issues it was necessary to
		/// add a new property rather than rename the current one.
		/// </remarks>
		[Browsable(false)]
		public object Id
		{
			get { return id; }
			set
			{
				// Same change rule as Tag.
				if(id != null && id.Equals(value))
					return;

				id = value;

				SetDiagramDirty();
			}
		}

        #endregion

        #region Text

        /// <summary>
        /// Gets or sets the item's font.
        /// </summary>
        public virtual Font Font
        {
            get { return font; }
            set
            {
                // The passed font is cloned, so the caller keeps control of its own instance.
                if(font != null && font.Equals(value))
                    return;

                font = InternalUtils.Clone<Font>(value);
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Gets the item's effective font.
        /// </summary>
        public Font EffectiveFont
        {
            get
            {
                // The explicit font wins. Otherwise a font is built once from the style's
                // FontFamily, FontSize, FontStyle and FontUnit values and kept until
                // OnStyleChanged drops it.
                if(font != null)
                    return font;
                else
                {
                    if (cachedFont == null)
                    {
                        cachedFont = new Font((string)GetValue("FontFamily"),
                            (float)GetValue("FontSize"), (FontStyle)GetValue("FontStyle"),
                            (GraphicsUnit)GetValue("FontUnit"));
                    }

                    return cachedFont;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text displayed in the item.
        /// </summary>
        public string Text
        {
            get { return text; }
            set 
            {
                string value2 = value;

                // Null is stored as an empty string, and unchanged text raises nothing.
                if(value2 == null)
                    value2 = "";

                if(text.Equals(value2))
                    return;

                text = value2;
                OnTextChanged();
            }
        }

        /// <summary>
        /// Derived types can extend the text-change reaction; the base marks the diagram dirty and
        /// repaints.
        /// </summary>
        protected virtual void OnTextChanged()
        {
            SetDiagramDirty();
            Repaint();
        }

        /// <summary>
        /// Assigns without dirty marking, repainting or the null-to-empty rule.
        /// </summary>
        internal void SetText(string value)
        {
            text = value;
        }

        /// <summary>
        /// The text a new item of this type starts with; XML output omits text equal to it.
        /// </summary>
        internal virtual string DefaultText(Diagram diagram)
        {
            return "";
        }

        /// <summary>
        /// Gets or sets the formatting properties for the text.
        /// </summary>
        public System.Drawing.StringFormat TextFormat
        {
            get { return textFormat; }
            set 
            {
                // Stores a copy of the passed format and always notifies, since no equality check
                // is made.
                textFormat = new StringFormat(value);
                OnTextFormatChanged();
            }
        }

        protected virtual void OnTextFormatChanged()
        {
            SetDiagramDirty();
            Repaint();
        }

        /// <summary>
        /// Assigns the given instance directly without notification.
        /// </summary>
        internal void SetTextFormat(StringFormat value)
        {
            textFormat = value;
        }

        /// <summary>
        /// Gets or sets the padding for the text.
        /// </summary>
        public virtual Thickness TextPadding
        {
            get { return textPadding; }
            set 
            {
                // Equal padding is ignored; otherwise the diagram is marked dirty and the item
                // repainted.
                if(textPadding.Equals(value))
                    return;

                textPadding = value;
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets a brush used to render the text.
        /// </summary>
        public Brush TextBrush
        {
            get { return textBrush; }
            set
            {
                if(textBrush == value)
                    return;

                textBrush = value;
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Gets the item's effective text brush.
        /// </summary>
        public Brush EffectiveTextBrush
        {
            get
            {
                // The explicit text brush wins; otherwise the style chain supplies TextBrush.
                if(textBrush != null)
                    return textBrush;
                else
                    return (Brush)GetValue("TextBrush");
            }
        }

        /// <summary>
        /// Returns a GDI brush suitable for drawing the text.
        /// </summary>
        public System.Drawing.Brush GetEffectiveTextBrush()
        {
            // The GDI brush is created for the item's normalized bounds, which lets gradients fit
            // the item.
            RectF rcBounds = GetBounds();

            if(textBrush != null)
                return textBrush.CreateGdiBrush(rcBounds);
            else
                return ((Brush)GetValue("TextBrush")).CreateGdiBrush(rcBounds);
        }

        #endregion

        #region Brush/Pen

        /// <summary>
        /// Gets or sets a Pen object used to draw the item.
        /// </summary>
        public Pen Pen
        {
            get 
            { 
                return pen; 
            }
            set
            {
                // Only a different reference counts as a change.
                if(pen == value)
                    return;

                pen = value;
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Gets an effective Pen object used to draw the item.
        /// </summary>
        public Pen EffectivePen
        {
            get 
            {
                // The explicit pen is returned as is. Otherwise a new pen is assembled on every
                // call from the Stroke, StrokeThickness and StrokeDashStyle style values.
                if(pen != null)
                    return pen;
                else
                {
                    // StrokeThickness is boxed as a double, so it is unboxed as double first;
                    // unboxing straight to float would throw InvalidCastException.
                    Pen effectivePen = new Pen((Brush)GetValue("Stroke"), (float)(double)GetValue("StrokeThickness"));
                    effectivePen.DashStyle = (DashStyle)GetValue("StrokeDashStyle");
                    return effectivePen;
                }
            }
        }

        /// <summary>
        /// Pen width used for repaint margins; it reads the style value directly instead of
        /// building a pen.
        /// </summary>
        internal float EffectivePenWidth
        {
            get
            {
                if(pen != null)
                    return pen.Width;
                else
                    return (float)(double)GetValue("StrokeThickness");
            }
        }

        /// <summary>
        /// Returns a GdiPen that is suitable for drawing the diagram item.
        /// </summary>
        public System.Drawing.Pen GetEffectivePen(IGraphics graphics)
        {
            RectF rcBounds = GetBounds();

            // Without an explicit pen, a new GDI brush and pen are created on each call. The style
            // width is adjusted for the target graphics, and the style's dash style is applied.
            if (pen != null)
                return pen.CreateGdiPen(graphics, rcBounds);
            else
            {
                System.Drawing.Brush gdiBrush =
                    ((Brush)GetValue("Stroke")).CreateGdiBrush(rcBounds);

                float width = (float)(double)GetValue("StrokeThickness");
                width = Utilities.AdjustPenWidth(width, graphics);

                System.Drawing.Pen gdiPen = new System.Drawing.Pen(gdiBrush, width);
                gdiPen.DashStyle = (DashStyle)GetValue("StrokeDashStyle");
                return gdiPen;
            }
        }

        /// <summary>
        /// Gets or sets a Brush object, that describes the way the item's interior should be painted.
        /// </summary>
        public Brush Brush
        {
            get
            {
                return brush;
            }
            set
            {
                // No equality check, so every assignment marks the diagram dirty and repaints.
                brush = value;
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Gets the item's effective brush.
        /// </summary>
        public Brush EffectiveBrush
        {
            get
            {
                // The explicit brush wins; otherwise the style chain supplies Brush.
                if(brush != null)
                    return brush;
                else
                    return (Brush)GetValue("Brush");
            }
        }

        /// <summary>
        /// Returns a Brush suitable for filling the shape's interior.
        /// </summary>
        public System.Drawing.Brush GetEffectiveBrush()
        {
            RectF rcBounds = GetBounds();

            if(brush != null)
                return brush.CreateGdiBrush(rcBounds);
            else
                return ((Brush)GetValue("Brush")).CreateGdiBrush(rcBounds);
        }

        #endregion

        #region Selection and user input related

        /// <summary>
        /// Gets or sets a value indicating whether the user can change the shape by using the pointing device.
        /// </summary>
        public bool Locked
        {
            get
            {
                return locked;
            }
            set 
            {
                if(locked == value)
                    return;

                // Locking an item drops it from the selection; unlocking does not select it again.
                locked = value;
                if(locked && diagram != null)
                    diagram.Selection.RemoveItem(this);

                SetDiagramDirty();
            }
        }

        /// <summary>
        /// Gets or sets adjustment handles' visibility.
        /// </summary>
        public bool Selected
        {
            get
            {
                return selected;
            }
            set 
            {
                // A detached item ignores the call. Otherwise the change goes through the
                // diagram's selection collection, not through the field.
                if(diagram == null)
                    return;

                if(selected == value)
                    return;

                if(value)
                    diagram.Selection.AddItem(this);
                else
                    diagram.Selection.RemoveItem(this);
            }
        }

        /// <summary>
        /// Gets or sets the Z-index of the diagram item.
        /// </summary>
        public int ZIndex
        {
            get { return zIndex; }
            set 
            { 
                // A real change makes the diagram rebuild its Z order, runs the OnChangeZ hook and
                // repaints.
                if(zIndex == value)
                    return;

                zIndex = value;

                if(diagram != null)
                    diagram.InvalidateZOrder();

                OnChangeZ();
                Repaint();
            }
        }

        public int LayerIndex
        {
            get { return layerIndex; } 
            set
            {
                // Same reaction as ZIndex: the diagram rebuilds its Z order, OnChangeZ runs and
                // the item repaints.
                if(layerIndex != value)
                {
                    layerIndex = value;

                    if(diagram != null)
                        diagram.InvalidateZOrder();

                    OnChangeZ();
                    Repaint();
                }
            }
        }

        /// <summary>
        /// Read-only view of the internal runtime index, hidden from editors and designers.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public int RuntimeIndex
        {
            get { return runtimeIndex; }
        }

        [Browsable(false)]
        public Group SubordinateGroup
        {
            get { return subordinateGroup; }
        }

        #endregion

        #region Visual parameters

        public Brush ShadowBrush
        {
            get { return shadowBrush; }
            set
            {
                // Any change also clears derived shadow effects through InvalidateShadowEffect.
                if(shadowBrush == value)
                    return;

                shadowBrush = value;
                SetDiagramDirty();
                InvalidateShadowEffect();
                Repaint();
            }
        }

        public Brush EffectiveShadowBrush
        {
            get
            {
                // The explicit shadow brush wins; otherwise the style chain supplies ShadowBrush.
                if(shadowBrush != null)
                    return shadowBrush;
                else
                    return (Brush)GetValue("ShadowBrush");
            }
        }

        public System.Drawing.Brush GetEffectiveShadowBrush()
        {
            RectF rcBounds = GetBounds();

            if(shadowBrush != null)
                return shadowBrush.CreateGdiBrush(rcBounds);
            else
                return ((Brush)GetValue("ShadowBrush")).CreateGdiBrush(rcBounds);
        }

        public float ShadowOffsetX
        {
            get { return shadowOffsetX; }
            set 
            {
                if(shadowOffsetX == value)
                    return;
                // The repaint before the change clears the area of the old shadow, and the one
                // after paints the new one.
                Repaint(); // calculate bounds with old offset
                shadowOffsetX = value;
                SetDiagramDirty();
                InvalidateShadowEffect();
                Repaint();
            }
        }

        public float ShadowOffsetY
        {
            get { return shadowOffsetY; }
            set 
            {
                if(shadowOffsetY == value)
                    return;
                // As for X, the old and the new shadow area are both invalidated.
                Repaint(); // calculate bounds with old offset
                shadowOffsetY = value;
                SetDiagramDirty();
                InvalidateShadowEffect();
                Repaint();
            }
        }

        /// <summary>
        /// Hook for derived types that cache shadow rendering.
        /// </summary>
        internal virtual void InvalidateShadowEffect()
        {
        }

		public virtual bool Visible 
		{
			get { return visible; }
			set 
			{ 
				if(visible == value)
					return;

				visible = value;
				// Hiding an item removes it from the selection; showing it again does not select
				// it.
				if(!visible && diagram != null)
					diagram.Selection.RemoveItem(this);

				SetDiagramDirty();
				Repaint();
			}
		}

        /// <summary>
        /// Inverted view of the visibility flag that bypasses the dirty marking, repainting and
        /// selection handling of Visible.
        /// </summary>
        internal bool Invisible
        {
            get { return !visible; }
            set { visible = !value; }
        }

        public bool Printable 
        {
            get { return printable; }
            set 
            { 
                // Changing printability marks the diagram dirty but does not repaint, since it
                // affects only printing.
                if(printable == value)
                    return;

                printable = value;
                SetDiagramDirty();
            }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set 
            {
                if(toolTip == value)
                    return;

                // Null is stored as an empty string.
                if(value == null)
                    toolTip = "";
                else
                    toolTip = value;

                SetDiagramDirty();
            }
        }

        public bool IgnoreLayout
        {
            get { return ignoreLayout; }
            set 
            {
                if(ignoreLayout == value)
                    return;

                ignoreLayout = value;
                SetDiagramDirty();
            }
        }

        public IDictionary LayoutTraits
        {
            get 
            {
                // Creates the table on first access, so this getter never returns null.
                if(layoutTraits == null) 
                    layoutTraits = new Hashtable();
                return layoutTraits;
            }
        }

        public float Weight
        {
            get { return weight; }
            set 
            { 
                if(weight == value)
                    return;

                weight = value;
                SetDiagramDirty();
            }
        }

        public string HyperLink 
        {
            get { return hyperLink; }
            set 
            { 
                if(hyperLink == value)
                    return;

                // Null is stored as an empty string.
                hyperLink = value == null ? "" : value;
                SetDiagramDirty();
            }
        }

        /// <summary>
        /// Two opposite views of one field: owned once creation completes or SetOwned(true) is
        /// called, standalone before that.
        /// </summary>
        internal bool IsOwned
        {
            get { return !standalone; }
        }

        internal bool Standalone
        {
            get { return standalone; }
        }

        /// <summary>
        /// A shape having TopLevel = true is in a position to draw an 
        /// interaction graphic over the diagram (selection, creation, etc.).
        /// </summary>
        public virtual bool TopLevel
        {
            get
            {
                if(Parent != null)
                {
                    // During an interaction the item counts as top-level when it is the item being
                    // manipulated, or when the selection is being manipulated and the item is
                    // selected. Otherwise the stored flag decides.
                    InteractionState ist = Parent.Interaction;
                    if(ist != null)
                    {
                        if(ist.CurrentItem == this)
                            return true;

                        if(ist.CurrentItem == Parent.Selection && Selected)
                            return true;
                    }
                }

                return topLevel;
            }
        }

        #endregion

		#region Style management

		protected object GetValue(string name)
		{
			// Resolution order: the item's style, then the diagram's style, then theme styles for
			// the item's type, then theme styles for the diagram's type, and finally the type's
			// default style. The first style with the property set wins.
			if(style != null && style.IsPropertySet(name))
				return style.GetValue(name);

			if(Parent != null)
			{
				Style parentStyle = Parent.Style;

				if(parentStyle != null && parentStyle.IsPropertySet(name))
					return parentStyle.GetValue(name);

				if(Parent.Theme != null)
				{
					// Theme styles are checked in enumeration order. For example, if no earlier
					// source sets Brush and the second style for this item type does, that style's
					// value is used.
					IEnumerable<Style> itemStyles = Parent.Theme.GetStyles(GetType());

					foreach(Style itemStyle in itemStyles)
					{
						if(itemStyle.IsPropertySet(name))
							return itemStyle.GetValue(name);
					}

					IEnumerable<Style> diagramStyles = Parent.Theme.GetStyles(Parent.GetType());

					foreach (Style diagramStyle in diagramStyles)
					{
						if (diagramStyle.IsPropertySet(name))
							return diagramStyle.GetValue(name);
					}
				}
			}

			// The type's default style is assumed to supply every property, so its value is
			// returned without a set check.
			return Diagram.FindDefaultStyle(GetType()).GetValue(name);
		}

		/// <summary>
		/// A theme change is handled like a style change: the cached font is dropped and the item
		/// repaints.
		/// </summary>
		internal void OnThemeChanged()
		{
			OnStyleChanged();
		}

        /// <summary>
        /// Raised by the assigned style when one of its properties changes.
        /// </summary>
        private void OnStylePropertyChanged(object sender, StylePropertyChangedEventArgs e)
		{
			SetDiagramDirty();
			OnStyleChanged();
		}

        protected virtual void OnStyleChanged()
        {
            // The cached font was built from old style values; disposing and clearing it makes
            // EffectiveFont rebuild it.
            if(cachedFont != null)
            {
                cachedFont.Dispose();
                cachedFont = null;
            }

            Repaint();
        }

		/// <summary>
		/// Gets or sets the style of the diagram item.
		/// </summary>
		public DiagramItemStyle Style
		{
			get { return style; }
			// Public assignment always raises the style-change reaction; loaders and the copy
			// constructor call SetStyle with false instead.
			set
			{
				SetStyle(value, true);
			}
		}

		private void SetStyle(DiagramItemStyle value, bool raiseChangeEvent)
		{
			// Assigning the current style is a no-op, so the event subscription is never doubled.
			if(style == value)
				return;

			// Unsubscribing from the old style stops its changes from reaching this item.
			if(style != null)
				style.PropertyChanged -= OnStylePropertyChanged;

			style = value;

			if(style != null)
				style.PropertyChanged += OnStylePropertyChanged;

			if(raiseChangeEvent)
				OnStyleChanged();
		}
		#endregion
	}
}
