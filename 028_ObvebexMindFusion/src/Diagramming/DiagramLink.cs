/*
 * DiagramLink keeps a connection between two diagram nodes, or between a node and a free point, as
 * a PointCollection of control points that a per-shape strategy (ShapeImpl) reads as a polyline,
 * Bezier, cascading or spline path. Each end is held by a ConnectionPoint; unconnected ends use
 * DummyNode and DummyConnectionPoint so that the code can treat every end alike. Interactive
 * editing runs through AllowCreate/StartCreate/UpdateCreate/CompleteCreate and
 * StartModify/UpdateModify/CompleteModify or CancelModify. These share the transient
 * targetConnection and the inherited cycleProtect guard, which makes nested calls return at once.
 * After almost every change to the geometry, ResetCrossings drops the cached crossing and branch
 * data and UpdateText rebuilds the text layout that Draw later reads. The link also persists
 * itself in binary, XML and JSON forms, saves and restores undo state, and builds grid routes
 * through the diagram's link router.
 */
namespace Obvebex.MindFusion.Diagramming
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Drawing;
    using System.IO;
    using System.Xml;
	
    using Json;
    using Animations;
    using Obvebex.MindFusion.Layout;
    using Graphs;
    using Drawing;
    using Geometry;

    using Brush = Obvebex.MindFusion.Drawing.Brush;
    using Pen = Obvebex.MindFusion.Drawing.Pen;
    using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;
    using PathGradientBrush = Obvebex.MindFusion.Drawing.PathGradientBrush;
    using Convert = Obvebex.MindFusion.Geometry.Geometry2D.Convert;
    using PointF = System.Drawing.PointF;
    using Point = System.Drawing.Point;

    /// <summary>
    /// Represents a link in a Diagram control.
    /// </summary>
    public class DiagramLink : DiagramItem, IPersists, Routable, IAnimationItem
    {
        /// <summary>
        /// Brush that fills the base (start) arrowhead; when null, drawing falls back to the
        /// default brush that the caller passes to DrawArrowhead.
        /// </summary>
        private Brush baseBrush;
        
        /// <summary>
        /// Brush that fills the head (end) arrowhead; when null, the caller's default brush is used
        /// instead.
        /// </summary>
        private Brush headBrush;
        
        /// <summary>
        /// Brush for the arrowheads drawn on intermediate segments; when null, the default brush is
        /// used as for the head and base.
        /// </summary>
        private Brush intermediateBrush;
		
		/// <summary>
		/// Control points of the link: index 0 is the start and the last index is the end. For
		/// Bezier links the count is always 3·segments+1 (UpdateFromPoints throws otherwise), and
		/// for the other shapes it is segments+1.
		/// </summary>
		private PointCollection points;
        
        /// <summary>
        /// Selects which LinkShapeBase strategy ShapeImpl returns and so how the points are drawn,
        /// measured, split and arranged.
        /// </summary>
        private LinkShape shape;
        
        /// <summary>
        /// Chooses the branch in UpdateText that lays out the link text (centered, rotated,
        /// following the path, over the longest segment, and so on).
        /// </summary>
        private LinkTextStyle textStyle;
        
        /// <summary>
        /// Read only by the OverLongestSegment layout, where Near or Far pins the text to one end
        /// of the longest segment and Center puts it at the segment's middle.
        /// </summary>
        private StringAlignment textAlignment = StringAlignment.Center;
        
        /// <summary>
        /// Cached result of UpdateText: parallel lists of strings, rectangles and angles that
        /// DrawText reads without measuring again.
        /// </summary>
        private TextLayout textLayout;
        
        /// <summary>
        /// Measured size of Text in the effective font. The text layouts use it, and GetRepaintRect
        /// inflates the bounds by it.
        /// </summary>
        private SizeF textSize;
        
        /// <summary>
        /// Explicit pen for arrowheads. When null, EffectiveHeadPen and GetEffectiveHeadPen build a
        /// pen from the HeadStroke style values each time they are called.
        /// </summary>
        private Pen headPen;
        
        /// <summary>
        /// Head arrowhead shape; null means no head is drawn, because DrawArrowhead returns at once
        /// for a null shape.
        /// </summary>
        private Shape headShape;
        
        /// <summary>
        /// Base arrowhead shape drawn at points[0]; null draws nothing.
        /// </summary>
        private Shape baseShape;
        
        /// <summary>
        /// Arrowhead shape drawn on every segment through ShapeImpl.DrawIntermediateShape; null
        /// skips the loop altogether.
        /// </summary>
        private Shape intermediateShape;
        
        /// <summary>
        /// Arrowhead sizes in diagram units; they also set how far CalcInsetPoint pulls the line
        /// back and how much GetRepaintRect inflates the bounds.
        /// </summary>
        private float headShapeSize;
        
        private float baseShapeSize;
        private float intermediateShapeSize;
        
        /// <summary>
        /// Controls whether the DrawLink event replaces the standard rendering (Full, or ShadowOnly
        /// while drawing the shadow) or is raised after it (Additional).
        /// </summary>
        private CustomDraw customDraw;
        
        /// <summary>
        /// When set, the dragged ends are pulled onto the nearest node within the diagram's
        /// AutoSnapDistance and placed with ChooseBestPosition instead of being aligned to the
        /// grid.
        /// </summary>
        private bool autoSnapToNode;
        
        /// <summary>
        /// Drawing style for selection handles; Invisible and Custom return from DrawHandles early,
        /// and Custom also routes hit testing to an event.
        /// </summary>
        private HandlesStyle handlesStyle;
        
        /// <summary>
        /// A dynamic link puts its ends back at the node borders (PutEndPointsAtNodeBorders)
        /// whenever its nodes move, instead of keeping the ends at fixed relative positions.
        /// </summary>
        private bool dynamic = false;
        
        /// <summary>
        /// When set, Retain moves the inner points along with an end that moves, so the path keeps
        /// its form; when clear, Retain does nothing.
        /// </summary>
        private bool retainForm;
        
        /// <summary>
        /// Enables automatic routing; the parameterless DoRoute and the non-forced overload return
        /// false without routing while it is clear.
        /// </summary>
        private bool autoRoute = false;
        
        /// <summary>
        /// Auto derives cascadeStartHorizontal from the first segment in UpdateFromPoints;
        /// Horizontal and Vertical fix it.
        /// </summary>
        private Orientation cascadeOrientation;
        
        /// <summary>
        /// Whether the first segment of a cascading link is horizontal; the following segments
        /// alternate, so it also sets the orientation of the last segment (see
        /// CascadeEndHorizontal).
        /// </summary>
        private bool cascadeStartHorizontal;
		
		/// <summary>
		/// Snapshot of the points and cascade orientation taken when a modification starts, so that
		/// CancelModify can put the link back; null when no snapshot is pending.
		/// </summary>
		private LinkSegmentsState savedSegments;
		
		/// <summary>
		/// These flags only take part in hit testing: CanMoveStart and CanMoveEnd return them
		/// unless the end's node sits in a folded container.
		/// </summary>
		private bool allowMoveStart;
		
		private bool allowMoveEnd;
		
		/// <summary>
		/// Connection point under the cursor during interactive creation or modification. It is
		/// cleared at the start of AllowCreate, at the end of CompleteModify and at the start of
		/// CancelModify, so a stale target is never used.
		/// </summary>
		private ConnectionPoint targetConnection = null;
        
        /// <summary>
        /// Whether this link draws arcs or gaps where it crosses other links.
        /// </summary>
        private bool drawCrossings;

        /// <summary>
        /// Index of the anchor point the origin end is attached to, or -1 when the end sits freely
        /// on the node border; many placement methods test for -1 to decide whether they may move
        /// the end.
        /// </summary>
        private int originAnchor;
        private int destinationAnchor;
                
        /// <summary>
        /// Connection that ties the start to its node; when it is non-null, Origin returns its
        /// Node.
        /// </summary>
        private ConnectionPoint orgnConnectionPoint = null;
        
        /// <summary>
        /// Connection that ties the end to its node; when it is non-null, Destination returns its
        /// Node.
        /// </summary>
        private ConnectionPoint destConnectionPoint = null;

        /// <summary>
        /// Arrowhead pivot in the 100×100 space in which shapes are defined: (50, 0) is the top
        /// middle. DrawArrowhead scales it by size/100, so that point of the shape lands on the
        /// link end.
        /// </summary>
        private static PointF pivot = new PointF(50, 0);

        /// <summary>
        /// Per-link crossing arc radius; 0 means that GetCrossings uses the diagram's
        /// CrossingRadius, and SaveToXml writes the value only when it is positive.
        /// </summary>
        private float crossingRadius;

        /// <summary>
        /// Custom labels, null when there are none; the binary format writes -1 for null so that
        /// loading can tell null apart from an empty list.
        /// </summary>
        private List<LinkLabel> labels;
        
        /// <summary>
        /// Initializes a dangling link instance.
        /// </summary>
        /// <remarks>
        /// For internal use.
        /// </remarks>
        internal DiagramLink()
        {
            // Shape has to be set before SetSegments, which computes the point count from it.
            shape = LinkShape.Polyline;
            // A single segment gives two points, which UpdateText and SetOrgAndDest below index
            // directly.
            SetSegments(1);
            handlesStyle = HandlesStyle.SquareHandles;
            headPen = null;

            textStyle = LinkTextStyle.Center;
            UpdateText();

            dynamic = false;
            autoSnapToNode = false;
            retainForm = false;
            cascadeOrientation = Orientation.Auto;
            cascadeStartHorizontal = true;
            
            orgnConnectionPoint = null;
            destConnectionPoint = null;

            // Arrowhead defaults are hard-coded because this constructor has no diagram to copy
            // them from.
            headShapeSize = 5;

            headShape = ArrowHeads.Arrow;
            baseShape = ArrowHeads.None;
            intermediateShape = ArrowHeads.None;
            
            headShapeSize = 5;
            baseShapeSize = 5;
            intermediateShapeSize = 5;
            textSize = new SizeF(0, 0);
            allowMoveStart = true;
            allowMoveEnd = true;            
            // -1 marks both ends as not attached to an anchor point, which lets SetOrgAndDest pick
            // the nearest anchors.
            originAnchor = -1;
            destinationAnchor = -1;

            autoRoute = false;
            customDraw = CustomDraw.None;
            savedSegments = null;
            drawCrossings = true;

            // Both ends start as dummy connections at the origin, so this link is unconnected
            // until ends are assigned.
            SetOrgAndDest(new DummyConnectionPoint(this, false, new PointF(0,0)), new DummyConnectionPoint(this, true, new PointF(0, 0)));
        }

        /// <summary>
        /// Initializes a new instance of the DiagramLink class.
        /// </summary>
        /// <param name="parent">The diagram that owns the link.</param>
        public DiagramLink(Diagram parent)
            : base(parent)
        {
            // The shape is copied first, because SetSegments sizes the point collection from it.
            shape = parent.LinkShape;

            // Creates the default number of points for the diagram's segment count; their
            // positions are filled in later when the ends are attached.
            SetSegments(parent.LinkSegments);
            handlesStyle = parent.LinkHandlesStyle;
            // The text is set before UpdateText so that the layout is measured for the diagram's
            // default link text.
            SetText(parent.LinkText);
            textStyle = parent.LinkTextStyle;
            UpdateText();

            dynamic = parent.DynamicLinks;
            autoSnapToNode = parent.AutoSnapLinks;
            retainForm = parent.LinksRetainForm;
            cascadeOrientation = parent.LinkCascadeOrientation;
            cascadeStartHorizontal = true;
            
            orgnConnectionPoint = null;
            destConnectionPoint = null;

            // The head size gets a fixed value here and is then overwritten with the diagram
            // default a few lines below.
            headShapeSize = 5;
            headShape = parent.LinkHeadShape;
            baseShape = parent.LinkBaseShape;
            intermediateShape = parent.LinkIntermediateShape;
            
            headShapeSize = parent.LinkHeadShapeSize;
            baseShapeSize = parent.LinkBaseShapeSize;
            intermediateShapeSize = parent.LinkIntermediateShapeSize;
            textSize = new SizeF(0, 0);
            allowMoveStart = parent.LinkEndsMovable;
            allowMoveEnd = parent.LinkEndsMovable;            
            originAnchor = -1;
            destinationAnchor = -1;

            // Routing and custom drawing also follow the diagram defaults; this constructor
            // doesn't attach the ends, and the overloads that chain to it call SetOrgAndDest
            // afterwards.
            autoRoute = parent.RouteLinks;
            customDraw = parent.LinkCustomDraw;
            savedSegments = null;
            drawCrossings = true;
        }

        /// <summary>
        /// Called when the diagram is completely loaded.
        /// </summary>
        /// <remarks>
        /// Init link text layout and size.
        /// </remarks>
        public override void OnLoad()
        {
            // The base load runs first so that the text, font and style are in place before the
            // layout is rebuilt.
            base.OnLoad();
            // The text layout isn't persisted, so it has to be computed again once the diagram has
            // finished loading.
            UpdateText();
        }

        /// <summary>
        /// Rejects null arguments with ArgumentException naming the parameter; destination is typed
        /// object so that one helper serves both the node and the point overloads.
        /// </summary>
        private void ValidateArguments(Diagram parent, object origin, object destination)
        {
            if (parent == null)
                throw new ArgumentException("The parent diagram cannot be null.", "parent");
            if (origin == null)
                throw new ArgumentException("The origin node cannot be null.", "origin");
            if (destination == null)
                throw new ArgumentException("The destination node cannot be null.", "destination");
        }

		/// <summary>
		/// Initializes a new instance of the DiagramLink class.
		/// </summary>
        /// <param name="parent">The diagram that owns the link.</param>
		/// <param name="origin">The origin node.</param>
		/// <param name="destination">The destination node.</param>
        public DiagramLink(Diagram parent, DiagramNode origin, DiagramNode destination)
            : this(parent)
        {
            // Checks the arguments after the chained constructor has already copied the diagram
            // defaults.
            ValidateArguments(parent, origin, destination);
            // Both connection points start at the node centres; SetOrgAndDest then clips the ends
            // to the node borders and snaps them to the nearest anchors.
            SetOrgAndDest(origin.CreateConnectionPoint(this, origin.GetCenter(), false),
                          destination.CreateConnectionPoint(this, destination.GetCenter(), true));
        }

		/// <summary>
		/// Initializes a new instance of the DiagramLink class.
		/// </summary>
        /// <param name="parent">The diagram that owns the link.</param>
		/// <param name="origin">The origin node.</param>
		/// <param name="destination">
		/// A point to be used as the link's destination.
		/// </param>
        public DiagramLink(Diagram parent, DiagramNode origin, PointF destination)
            : this(parent)
        {
            ValidateArguments(parent, origin, destination);
            // The destination is a free point, so it is wrapped in a DummyConnectionPoint marked
            // as the incoming end (true).
            SetOrgAndDest(origin.CreateConnectionPoint(this, origin.GetCenter(), false),
                          new DummyConnectionPoint(this, true, destination));
        }

		/// <summary>
		/// Initializes a new instance of the DiagramLink class.
		/// </summary>
        /// <param name="parent">The diagram that owns the link.</param>
		/// <param name="src">
		/// A point to be used as the link's origin.
		/// </param>
		/// <param name="dest">The destination node.</param>
        public DiagramLink(Diagram parent, PointF src, DiagramNode dest)
            : this(parent)
        {
            // The origin is a free point wrapped in an outgoing (false) dummy connection, and the
            // destination connects to the node's centre.
            SetOrgAndDest(new DummyConnectionPoint(this, false, src), 
                          dest.CreateConnectionPoint(this, dest.GetCenter(), true));
        }

		/// <summary>
		/// Initializes a new instance of the DiagramLink class.
		/// </summary>
        /// <param name="parent">The diagram that owns the link.</param>
		/// <param name="src">
		/// A point to be used as the link's origin.
		/// </param>
		/// <param name="dest">
		/// A point to be used as the link's destination.
		/// </param>
        public DiagramLink(Diagram parent, PointF src, PointF dest)
            : this(parent)
        {
            // Both ends are free points, so the link is unconnected from the start.
            SetOrgAndDest(new DummyConnectionPoint(this, false, src),
                          new DummyConnectionPoint(this, true, dest));
        }

		/// <summary>
		/// Initializes a new instance of the DiagramLink class as a copy of another link.
		/// </summary>
		/// <param name="prototype">Another link instance.</param>
		/// <param name="src">The origin node of the new link.</param>
		/// <param name="dest">The destination node of the new link.</param>
        public DiagramLink(DiagramLink prototype, DiagramNode src, DiagramNode dest)
            : base(prototype)
        {
            // The copy gets its own head pen through InternalUtils.Clone rather than the
            // prototype's reference.
            headPen = InternalUtils.Clone(prototype.headPen);
            
            shape = prototype.shape;
            // The points are cloned so that later edits to either link's path don't reach the
            // other.
            points = prototype.points.Clone();
            
            // New connection points are created at the centres of the given nodes, and
            // SaveEndRelative records the current ends relative to those nodes.
            orgnConnectionPoint = src.CreateConnectionPoint(this, src.GetCenter(), false);
            orgnConnectionPoint.SaveEndRelative();
            
            destConnectionPoint = dest.CreateConnectionPoint(this, dest.GetCenter(), true);
            destConnectionPoint.SaveEndRelative();

            // From here on the prototype's settings are copied field by field, skipping the
            // property setters and their repaint and dirty side effects.
            handlesStyle = prototype.handlesStyle;

            textStyle = prototype.textStyle;
            UpdateText();

            dynamic = prototype.dynamic;
            autoSnapToNode = prototype.autoSnapToNode;
            retainForm = prototype.retainForm;
            cascadeOrientation = prototype.cascadeOrientation;
            cascadeStartHorizontal = prototype.cascadeStartHorizontal;

            headShape = prototype.headShape;
            baseShape = prototype.baseShape;
            intermediateShape = prototype.intermediateShape;
            textSize = prototype.textSize;
            headShapeSize = prototype.headShapeSize;
            baseShapeSize = prototype.baseShapeSize;
            intermediateShapeSize = prototype.intermediateShapeSize;
            allowMoveStart = prototype.allowMoveStart;
            allowMoveEnd = prototype.allowMoveEnd;
            drawCrossings = prototype.drawCrossings;

            originAnchor = prototype.originAnchor;
            destinationAnchor = prototype.destinationAnchor;

            // Routing is switched off while the index and anchor properties are assigned below,
            // because the OriginIndex and DestinationIndex setters can call DoRoute for table
            // connections; the prototype's value is restored afterwards.
            autoRoute = false;
            OriginIndex = prototype.OriginIndex;
            DestinationIndex = prototype.DestinationIndex;
            OriginAnchor = prototype.OriginAnchor;
            DestinationAnchor = prototype.DestinationAnchor;

            // For a dangling end there is no node geometry to derive the coordinate from, so the
            // prototype's end coordinate is copied directly.
            int last = points.Count - 1;
            if (Origin is DummyNode)
                points[0] = prototype.points[0];
            if (Destination is DummyNode)
                points[last] = prototype.points[last];

            // Set again after the anchor setters because their UpdateFromPoints call recomputes
            // cascadeStartHorizontal for cascading links.
            cascadeStartHorizontal = prototype.cascadeStartHorizontal;
            customDraw = prototype.customDraw;
            autoRoute = prototype.autoRoute;
            savedSegments = null;
            textAlignment = prototype.textAlignment;

            // Labels are deep-copied and re-parented to this link, so that the two links never
            // share a label instance.
            if (prototype.labels != null)
            {
                labels = new List<LinkLabel>();
                foreach (LinkLabel l in prototype.labels)
                {
                    LinkLabel label = l.Clone();
                    label.Link = this;
                    labels.Add(label);
                }
            }
        }

		/// <summary>
		/// Returns a copy of this link.
		/// </summary>
		/// <returns>A copy of this link.</returns>
		/// <remarks>
		/// If the link has dangling ends, the copy will have the same dangling ends as well.
		/// </remarks>
        public override DiagramItem Clone(bool clipboard)
        {
            // Both ends are given dummy nodes, so the copy keeps the prototype's end coordinates
            // and styling but isn't attached to the prototype's nodes.
            return new DiagramLink(this, GetDummyNode(), GetDummyNode());
        }

        #region IPersists Members

        /// <summary>
        /// The explicit IPersists members only forward to the protected overrides, which exposes
        /// them through the interface without widening their access.
        /// </summary>
        int IPersists.GetClassId()
        {
            return GetClassId();
        }

        void IPersists.SaveTo(BinaryWriter writer, PersistContext ctx)
        {
            SaveTo(writer, ctx);
        }

        void IPersists.LoadFrom(BinaryReader reader, PersistContext ctx)
        {
            LoadFrom(reader, ctx);
        }

        void IPersists.SetReference(int refId, object obj, PersistContext ctx)
        {
            SetReference(refId, obj, ctx);
        }

        #endregion

        internal override int GetClassId()
        {
            // Class identifier written to the binary stream for this item type.
            return 0x2;
        }

        /// <summary>
        /// Writes the fields in the exact order LoadFrom reads them for the current file version;
        /// changing the order or adding a field needs a matching, version-gated change in LoadFrom.
        /// </summary>
        protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
        {
            // The base item data comes first, as LoadFrom likewise reads the base before anything
            // else.
            base.SaveTo(writer, context);
            writer.Write((int)shape);
            // Connection points are written as references with ids 1 and 2 and resolved after
            // loading through SetReference.
            context.SaveReference(this, orgnConnectionPoint, 1);
            context.SaveReference(this, destConnectionPoint, 2);
            // Sizes are written as doubles, and LoadFrom casts them back to float.
            writer.Write((double)headShapeSize);
            writer.Write((double)baseShapeSize);
            writer.Write((double)intermediateShapeSize);
            writer.Write(dynamic);
            writer.Write((int)cascadeOrientation);
            writer.Write(cascadeStartHorizontal);
            // The points use reference id 3; id 4 is written as a null placeholder, so the reader
            // still consumes a reference in that slot.
            context.SaveReference(this, points, 3);
            context.SaveReference(this, null, 4);
            writer.Write(allowMoveStart);
            writer.Write(allowMoveEnd);
            writer.Write(originAnchor);
            writer.Write(destinationAnchor);
            writer.Write(autoRoute);
            writer.Write(retainForm);
            writer.Write((int)textStyle);
            // The head pen is wrapped in a GfxSerializer and stored as an object, matching
            // LoadObject on the reading side.
            context.SaveObject(new GfxSerializer(headPen));
            writer.Write((int)customDraw);
            writer.Write(autoSnapToNode);
            writer.Write((int)handlesStyle);
            writer.Write(hyperLink);
            writer.Write(drawCrossings);
            
            // Arrowhead shapes are saved through the context, which knows how to write shape
            // definitions.
            context.SaveShape(headShape);
            context.SaveShape(baseShape);
            context.SaveShape(intermediateShape);

            // Arrowhead brushes use reference ids 6 to 8, which SetReference maps back to
            // headBrush, baseBrush and intermediateBrush.
            context.SaveReference(this, new GfxSerializer(headBrush), 6);
            context.SaveReference(this, new GfxSerializer(baseBrush), 7);
            context.SaveReference(this, new GfxSerializer(intermediateBrush), 8);
            writer.Write(crossingRadius);
            
            // Labels
            if (labels != null)
            {
                // The count is followed by each label's own data; a count of -1 marks a null list.
                writer.Write(labels.Count);
                for (int i = 0; i < labels.Count; i++)
                    labels[i].SaveTo(writer, context);
            }
            else
            {
                writer.Write(-1);
            }
        }

        /// <summary>
        /// Reads in SaveTo's order, with branches for each older file version that either skip data
        /// no longer used or read fields that moved.
        /// </summary>
        protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
        {
            base.LoadFrom(reader, context);
            // The shape is read before anything that depends on the segment layout.
            shape = (LinkShape)reader.ReadInt32();

            // Files older than version 37 stored a colour here, which is read and discarded.
            if (context.FileVersion < 37)
            {
                context.LoadColor();
            }
            // These two references are the origin and destination connection points (ids 1 and 2);
            // they are filled in later by SetReference.
            context.LoadReference(this);
            context.LoadReference(this);
            // Older files stored a 16-bit value here that is no longer used.
            if (context.FileVersion < 59)
                reader.ReadInt16();

            // Before version 62 the text was stored by the link itself rather than by the base
            // item.
            if (context.FileVersion < 62)
            {
                SetText(reader.ReadString());
            }

            // Before version 50 the text colour was stored as a plain colour and is turned into a
            // solid text brush.
            if (context.FileVersion < 50)
            {
                Color lc = context.LoadColor();
                TextBrush = new SolidBrush(lc);
            }
            
            // Before version 43 the arrowheads were stored as numeric ids, which
            // HeadShapeFromOldId maps to shapes.
            if (context.FileVersion < 43)
            {
                headShape = ArrowHeads.HeadShapeFromOldId(reader.ReadInt32());
                baseShape = ArrowHeads.HeadShapeFromOldId(reader.ReadInt32());
                intermediateShape = ArrowHeads.HeadShapeFromOldId(reader.ReadInt32());
            }

            headShapeSize = (float) reader.ReadDouble();
            baseShapeSize = (float) reader.ReadDouble();
            intermediateShapeSize = (float) reader.ReadDouble();

            // Another discarded colour kept only by files older than version 37.
            if (context.FileVersion < 37)
            {
                context.LoadColor();
            }
            
            dynamic = reader.ReadBoolean();
            cascadeOrientation = (Orientation)reader.ReadInt32();
            cascadeStartHorizontal = reader.ReadBoolean();
            // Files before version 57 stored a boolean here that is skipped.
            if (context.FileVersion < 57)
            {
                reader.ReadBoolean();
            }
            // References for the points (id 3) and the placeholder slot (id 4).
            context.LoadReference(this);
            context.LoadReference(this);
            // The remaining fields were added over successive versions, so the reads are nested:
            // each deeper block runs only for files new enough to contain it.
            if (context.FileVersion > 3)
            {
                if (context.FileVersion < 37)
                {
                    // Versions 4 to 36 stored the pen and a brush reference at this point; the
                    // brush arrives through SetReference id 5.
                    pen = context.LoadObject() as Pen;
                    
                    context.LoadReference(this);
                }

                if (context.FileVersion > 4)
                {
                    // End movability and anchor indices exist from version 5 on; older files keep
                    // the constructor's defaults.
                    allowMoveStart = reader.ReadBoolean();
                    allowMoveEnd = reader.ReadBoolean();
                    
                    originAnchor = reader.ReadInt32();
                    destinationAnchor = reader.ReadInt32();

                    if (context.FileVersion > 7)
                    {
                        autoRoute = reader.ReadBoolean();
                        retainForm = reader.ReadBoolean();
                        textStyle = (LinkTextStyle)reader.ReadInt32();

                        if (context.FileVersion > 9)
                        {
                            headPen = context.LoadObject() as Pen;
                            
                            if (context.FileVersion > 16)
                            {
                                customDraw = (CustomDraw)reader.ReadInt32();

                                if (context.FileVersion > 19)
                                {
                                    autoSnapToNode = reader.ReadBoolean();
                                    // Reads through context.Reader rather than reader; the two are
                                    // used interchangeably here.
                                    handlesStyle = (HandlesStyle)context.Reader.ReadInt32();

                                    if (context.FileVersion > 25)
                                    {
                                        hyperLink = reader.ReadString();

                                        if (context.FileVersion > 28)
                                        {
                                            drawCrossings = reader.ReadBoolean();
                                            
                                            if (context.FileVersion > 42)
                                            {
                                                // Shapes stored by definition replaced the old
                                                // numeric ids from version 43, along with the three
                                                // arrowhead brush references (ids 6 to 8).
                                                headShape = context.LoadShape();
                                                baseShape = context.LoadShape();
                                                intermediateShape = context.LoadShape();

                                                context.LoadReference(this);
                                                context.LoadReference(this);
                                                context.LoadReference(this);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (context.FileVersion > 45)
            {
                // The per-link crossing radius exists from version 46; older links keep 0 and use
                // the diagram's radius.
                crossingRadius = reader.ReadSingle();
            }
            if (context.FileVersion > 49)
            {
                // labels
                int numLabels = reader.ReadInt32();
                // -1 restores a null list; 0 gives an empty list, and the loop then adds nothing.
                labels = numLabels == -1 ? null : new List<LinkLabel>();
                for (int i = 0; i < numLabels; i++)
                {
                    // Each label is created for this link before loading, then assigned to Link
                    // again after it has been added.
                    LinkLabel l = new LinkLabel(this);

                    l.LoadFrom(reader, context);
                    labels.Add(l);
                    l.Link = this;
                }
            }
        }

        /// <summary>
        /// Receives the objects for the reference ids used in SaveTo and LoadFrom once persistence
        /// has resolved them; unknown ids are ignored.
        /// </summary>
        protected internal override void SetReference(int refId, object obj, PersistContext context)
        {
            base.SetReference(refId, obj, context);
            switch (refId)
            {
                case 1:
                    orgnConnectionPoint = (ConnectionPoint)obj;
                    break;
                case 2:
                    destConnectionPoint = (ConnectionPoint)obj;
                    break;
                case 3:
                    points = (PointCollection)obj;
                    break;
                // Id 4 is the placeholder slot written as null, so there is nothing to assign.
                case 4:
                    break;
                // Id 5 only occurs in old files and sets the inherited brush field.
                case 5:
                    brush = obj as Brush;
                    break;
                case 6:
                    headBrush = obj as Brush;
                    break;
                case 7:
                    baseBrush = obj as Brush;
                    break;
                case 8:
                    intermediateBrush = obj as Brush;
                    break;
            }
        }
        
        /// <summary>
        /// Writes XML attributes and elements. A property equal to the diagram default is left out
        /// unless IncludeUnalteredProperties is set, and LoadFromXml uses the same defaults when a
        /// value is missing, so the two stay in step.
        /// </summary>
        protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            bool incp = context.IncludeUnalteredProperties;

            // Dangling ends are written as null references, which LoadFromXml turns back into the
            // diagram's Dummy node.
            context.WriteItemReference(Origin is DummyNode ? null : Origin, "Origin", xmlElement);
            context.WritePointF(orgnConnectionPoint.RelativePosition, "OriginRelative", xmlElement);
            context.WriteInt(originAnchor, "OriginAnchor", xmlElement);
            context.WriteItemReference(Destination is DummyNode ? null : Destination, "Destination", xmlElement);
            context.WritePointF(destConnectionPoint.RelativePosition, "DestinationRelative", xmlElement);
            context.WriteInt(destinationAnchor, "DestinationAnchor", xmlElement);
            // Row indices are written only for nodes with items (such as tables), mirroring how
            // OriginIndex chooses between row and anchor.
            if (Origin.HasItems)
                context.WriteInt(OriginIndex, "OriginRow", xmlElement);
            if (Destination.HasItems)
                context.WriteInt(DestinationIndex, "DestinationRow", xmlElement);
            if (incp || shape != context.Diagram.LinkShape)
                context.WriteInt((int)shape, "Shape", xmlElement);
            if (incp || SegmentCount != context.Diagram.LinkSegments)
                context.WriteInt(SegmentCount, "SegmentCount", xmlElement);
            // The points and CascadeStartHorizontal are always written, because they have no
            // diagram-level default to fall back on.
            context.WritePointCollection(points, "Points", xmlElement);
            if (incp || dynamic != context.Diagram.DynamicLinks)
                context.WriteBool(dynamic, "Dynamic", xmlElement);
            if (incp || retainForm != context.Diagram.LinksRetainForm)
                context.WriteBool(retainForm, "RetainForm", xmlElement);
            if (incp || autoRoute != context.Diagram.RouteLinks)
                context.WriteBool(autoRoute, "AutoRoute", xmlElement);
            if (incp || autoSnapToNode != context.Diagram.AutoSnapLinks)
                context.WriteBool(autoSnapToNode, "AutoSnapToNode", xmlElement);
            if (incp || cascadeOrientation != context.Diagram.LinkCascadeOrientation)
                context.WriteInt((int)cascadeOrientation, "CascadeOrientation", xmlElement);
            context.WriteBool(cascadeStartHorizontal, "CascadeStartHorizontal", xmlElement);
            if (incp || textStyle != context.Diagram.LinkTextStyle)
                context.WriteInt((int)textStyle, "TextStyle", xmlElement);
            
            context.WritePen(headPen, "HeadPen", xmlElement);

            context.WriteShape(headShape, "HeadShape", xmlElement);
            context.WriteShape(baseShape, "BaseShape", xmlElement);
            context.WriteShape(intermediateShape, "IntermediateShape", xmlElement);

            if (incp || headShapeSize != context.Diagram.LinkHeadShapeSize)
                context.WriteFloat(headShapeSize, "HeadShapeSize", xmlElement);
            if (incp || baseShapeSize != context.Diagram.LinkBaseShapeSize)
                context.WriteFloat(baseShapeSize, "BaseShapeSize", xmlElement);
            if (incp || intermediateShapeSize != context.Diagram.LinkIntermediateShapeSize)
                context.WriteFloat(intermediateShapeSize, "IntermediateShapeSize", xmlElement);

            if (incp || customDraw != context.Diagram.LinkCustomDraw)
                context.WriteInt((int)customDraw, "CustomDraw", xmlElement);
            // Written only when false, because LoadFromXml defaults DrawCrossings to true.
            if (incp || !drawCrossings)
                context.WriteBool(drawCrossings, "DrawCrossings", xmlElement);
            if (incp || handlesStyle != context.Diagram.LinkHandlesStyle)
                context.WriteEnum(handlesStyle, "HandlesStyle", xmlElement);
            if (incp || allowMoveStart != context.Diagram.LinkEndsMovable)
                context.WriteBool(allowMoveStart, "AllowMoveStart", xmlElement);
            if (incp || allowMoveEnd != context.Diagram.LinkEndsMovable)
                context.WriteBool(allowMoveEnd, "AllowMoveEnd", xmlElement);

            context.WriteBrush(headBrush, "HeadBrush", xmlElement);
            context.WriteBrush(baseBrush, "BaseBrush", xmlElement);
            context.WriteBrush(intermediateBrush, "IntermediateBrush", xmlElement);

            // Only a positive radius is written; the loader's default of 0 means "use the
            // diagram's radius".
            if (crossingRadius > 0f)
                context.WriteFloat(crossingRadius, "CrossingRadius", xmlElement);
            
            // Labels
            if (labels != null)
            {
                // Each label gets its own Label element under a single Labels container, and
                // LoadFromXml finds them by tag name.
                XmlElement labelsElem = context.AddChildElement("Labels", xmlElement);
                foreach (LinkLabel label in labels)
                {
                    XmlElement labelElem = context.AddChildElement("Label", labelsElem);
                    label.SaveToXml(labelElem, context);
                }
            }
        }

        /// <summary>
        /// Rebuilds the link from XML, using the diagram defaults for anything that SaveToXml left
        /// out.
        /// </summary>
        protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            // The points must be read first, because the connection points below are created at
            // the first and last point.
            points = context.ReadPointCollection("Points", xmlElement);
            
            // A missing or non-node origin reference becomes the diagram's Dummy node, so the end
            // is dangling.
            DiagramNode orgn = context.ReadItemReference("Origin", xmlElement) as DiagramNode ?? context.Diagram.Dummy;
            orgnConnectionPoint = orgn.CreateConnectionPoint(this, points[0], false);
            orgnConnectionPoint.RelativePosition = context.ReadPointF("OriginRelative", xmlElement);
            originAnchor = context.ReadInt("OriginAnchor", xmlElement);
            // The row is read unconditionally; for nodes without items it is simply whatever the
            // reader returns for a missing element.
            orgnConnectionPoint.Row = context.ReadInt("OriginRow", xmlElement);

            DiagramNode dest = context.ReadItemReference("Destination", xmlElement) as DiagramNode ?? context.Diagram.Dummy;
            destConnectionPoint = dest.CreateConnectionPoint(this, points[points.Count - 1], true);
            destConnectionPoint.RelativePosition = context.ReadPointF("DestinationRelative", xmlElement);
            destinationAnchor = context.ReadInt("DestinationAnchor", xmlElement);
            destConnectionPoint.Row = context.ReadInt("DestinationRow", xmlElement);
            
            // Files before XML version 16 called the shape attribute "Style".
            if (context.FileVersion < 16)
            {
                shape = (LinkShape)context.ReadInt("Style", xmlElement, (int)context.Diagram.LinkShape);
            }
            else
            {
                shape = (LinkShape)context.ReadInt("Shape", xmlElement, (int)context.Diagram.LinkShape);
            }

            dynamic = context.ReadBool("Dynamic", xmlElement, context.Diagram.DynamicLinks);
            retainForm = context.ReadBool("RetainForm", xmlElement, context.Diagram.LinksRetainForm);
            autoRoute = context.ReadBool("AutoRoute", xmlElement, context.Diagram.RouteLinks);
            // The older SnapToNodeBorder key is read first, and its value then serves as the
            // default for the newer AutoSnapToNode key, so whichever key is present wins.
            autoSnapToNode = context.ReadBool("SnapToNodeBorder", xmlElement, context.Diagram.AutoSnapLinks);
            autoSnapToNode = context.ReadBool("AutoSnapToNode", xmlElement, autoSnapToNode);
            cascadeOrientation = (Orientation)context.ReadInt("CascadeOrientation", xmlElement, (int)context.Diagram.LinkCascadeOrientation);
            cascadeStartHorizontal = context.ReadBool("CascadeStartHorizontal", xmlElement);
            textStyle = (LinkTextStyle)context.ReadInt("TextStyle", xmlElement, (int)context.Diagram.LinkTextStyle);
            // A legacy text colour is turned into a solid text brush only when one is present
            // (non-empty).
            Color tc = context.ReadColor("TextColor", xmlElement, Color.Empty);
            if (!tc.IsEmpty)
                TextBrush = new SolidBrush(tc);

            headPen = context.ReadPen("HeadPen", xmlElement);

            // Newer class versions store shape definitions by name; version 1 stored the numeric
            // ids that HeadShapeFromOldId maps.
            if (context.ClassVersion > 1)
            {
                baseShape = context.ReadShape("BaseShape", xmlElement);
                intermediateShape = context.ReadShape("IntermediateShape", xmlElement);
                headShape = context.ReadShape("HeadShape", xmlElement);
            }
            else
            {
                headShape = ArrowHeads.HeadShapeFromOldId(context.ReadInt("HeadShape", xmlElement));
                baseShape = ArrowHeads.HeadShapeFromOldId(context.ReadInt("BaseShape", xmlElement));
                intermediateShape = ArrowHeads.HeadShapeFromOldId(context.ReadInt("IntermediateShape", xmlElement));
            }

            headShapeSize = context.ReadFloat("HeadShapeSize", xmlElement, context.Diagram.LinkHeadShapeSize);
            baseShapeSize = context.ReadFloat("BaseShapeSize", xmlElement, context.Diagram.LinkBaseShapeSize);
            intermediateShapeSize = context.ReadFloat("IntermediateShapeSize", xmlElement, context.Diagram.LinkIntermediateShapeSize);

            customDraw = (CustomDraw)context.ReadInt("CustomDraw", xmlElement, (int)context.Diagram.LinkCustomDraw);
            drawCrossings = context.ReadBool("DrawCrossings", xmlElement, true);
            handlesStyle = (HandlesStyle)context.ReadEnum("HandlesStyle", xmlElement, context.Diagram.LinkHandlesStyle);
            allowMoveStart = context.ReadBool("AllowMoveStart", xmlElement, context.Diagram.LinkEndsMovable);
            allowMoveEnd = context.ReadBool("AllowMoveEnd", xmlElement, context.Diagram.LinkEndsMovable);

            headBrush = context.ReadBrush("HeadBrush", xmlElement);
            baseBrush = context.ReadBrush("BaseBrush", xmlElement);
            intermediateBrush = context.ReadBrush("IntermediateBrush", xmlElement);

            // Defaults to 0, which lets GetCrossings fall back to the diagram's radius.
            crossingRadius = context.ReadFloat("CrossingRadius", xmlElement, 0f);

            // Labels
            XmlElement labelsElem = context.SelectNode(xmlElement, "Labels");
            // Without a Labels element, labels keeps whatever value it already had.
            if (labelsElem != null)
            {
                labels = new List<LinkLabel>();
                XmlNodeList captions = labelsElem.GetElementsByTagName("Label");
                for (int i = 0; i < captions.Count; i++)
                {
                    XmlElement labelElem = (XmlElement)captions[i];
                    // Labels are loaded with the parameterless constructor and attached to this
                    // link after being added to the list.
                    LinkLabel label = new LinkLabel();
                    label.LoadFromXml(labelElem, context);
                    labels.Add(label);
                    label.Link = this;
                }
            }
        }

        /// <summary>
        /// Writes a flat JSON object whose keys match those that LoadFromJson reads.
        /// </summary>
        protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
        {
            base.SaveToJson(obj, context);

            // The ends are written as item ids; dummy ends are passed to WriteItemId like any
            // other node.
            obj.Add("origin", context.WriteItemId(Origin));
            obj.Add("destination", context.WriteItemId(Destination));
            if (OriginConnection != null)
                obj.Add("originConnection", context.WritePointF(OriginConnection.RelativePosition));
            if (DestinationConnection != null)
                obj.Add("destinationConnection", context.WritePointF(DestinationConnection.RelativePosition));
            if (Origin.HasItems)
                obj.Add("originIndex", OriginIndex);
            if (Destination.HasItems)
                obj.Add("destinationIndex", DestinationIndex);

            // Control points go into a JSON array of point objects, in path order.
            ArrayList controlPoints = new ArrayList();
            foreach (PointF pt in ControlPoints)
            {
                controlPoints.Add(context.WritePointF(pt));
            }
            obj.Add("controlPoints", new JsonValue(controlPoints));
            obj.Add("originAnchor", OriginAnchor);
            obj.Add("destinationAnchor", DestinationAnchor);

            // base.Text is written directly, which is the text this link lays out.
            obj.Add("text", base.Text);
            obj.Add("textStyle", context.WriteEnum(TextStyle));
            obj.Add("textAlignment", context.WriteEnum(TextAlignment));
            obj.Add("lineAlignment", context.WriteEnum(TextFormat.LineAlignment));

            obj.Add("baseShape", context.WriteShape(baseShape));
            obj.Add("headShape", context.WriteShape(headShape));
            obj.Add("headShapeSize", HeadShapeSize);
            obj.Add("baseShapeSize", BaseShapeSize);
            obj.Add("intermediateShape", context.WriteShape(IntermediateShape));
            obj.Add("intermediateShapeSize", IntermediateShapeSize);

            // Brushes and the head pen are written only when set; LoadFromJson leaves them null
            // when the keys are absent.
            if (BaseBrush != null)
                obj.Add("baseBrush", context.WriteBrush(BaseBrush));

            if (HeadBrush != null)
                obj.Add("headBrush", context.WriteBrush(HeadBrush));

            if (HeadPen != null)
            {
                // The head pen is split into colour, thickness and dash style, because that is all
                // the JSON format carries for it.
                obj.Add("headStroke", context.WriteColor(HeadPen.Color));
                obj.Add("headStrokeThickness", HeadPen.Width);
                obj.Add("headStrokeDashStyle", context.WriteEnum(HeadPen.DashStyle));
            }

            obj.Add("shape", (int)Shape);
            obj.Add("dynamic", Dynamic);
            obj.Add("autoRoute", AutoRoute);

            if (Labels != null)
            {
                ArrayList jsonLabels = new ArrayList();
                foreach (LinkLabel label in Labels)
                {
                    JsonObject jsonLabel = new JsonObject();
                    label.SaveToJson(jsonLabel, context);
                    jsonLabels.Add(jsonLabel);
                }
                obj.Add("labels", new JsonValue(jsonLabels));
            }

            // Segment count and behaviour flags come last; on load, segmentCount is applied after
            // controlPoints and is a no-op when the two agree.
            obj.Add("segmentCount", SegmentCount);
            obj.Add("retainForm", retainForm);
            obj.Add("autoSnapToNode", autoSnapToNode);
            obj.Add("cascadeOrientation", context.WriteEnum(cascadeOrientation));
            obj.Add("cascadeStartHorizontal", cascadeStartHorizontal);

            obj.Add("customDraw", context.WriteEnum(customDraw));
            obj.Add("drawCrossings", drawCrossings);
            obj.Add("handlesStyle", context.WriteEnum(handlesStyle));
            obj.Add("allowMoveStart", allowMoveStart);
            obj.Add("allowMoveEnd", allowMoveEnd);
        }

        /// <summary>
        /// Reads the JSON written by SaveToJson. The references to other items are stored on the
        /// context as item properties rather than resolved here.
        /// </summary>
        protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
        {
            base.LoadFromJson(obj, context);

            // Placeholder dummy connections give the link valid ends while it loads; the real
            // origin and destination are recorded through AddItemProperty further down.
            OriginConnection = new DummyNode(context.Diagram).CreateConnectionPoint(this, new PointF(0, 0), false);
            DestinationConnection = new DummyNode(context.Diagram).CreateConnectionPoint(this, new PointF(1, 1), true);

            // The shape is applied directly and also recorded as an item property on the context.
            if (obj.GetValue("shape") != null)
            {
                this.shape = (LinkShape)context.ReadEnum(obj["shape"]);
                context.AddItemProperty(this, "shape", (LinkShape)context.ReadEnum(obj["shape"]));
            }

            if (obj.GetValue("controlPoints") != null)
            {
                ArrayList points = obj["controlPoints"].ToArrayList();
                // The loaded control points replace the existing ones completely.
                this.ControlPoints.Clear();
                foreach (JsonObject point in points)
                    this.ControlPoints.Add(context.ReadPointF(point));
            }

            // A Bezier link needs 3·n+1 points. Otherwise SegmentCount is set to count−1, which
            // rebuilds the points with a valid count (e.g. 5 loaded points give 4 segments and 13
            // arranged points), so that UpdateFromPoints won't throw later.
            if (this.Shape == LinkShape.Bezier && (this.ControlPoints.Count - 1) % 3 != 0)
            {
                SegmentCount = this.ControlPoints.Count - 1;
            }

            // Origin, destination, relative positions, anchors and row indices are all stored on
            // the context with AddItemProperty instead of being applied directly.
            if (obj.GetValue("origin") != null)
                context.AddItemProperty(this, "origin", (int)obj["origin"]);
            if (obj.GetValue("destination") != null)
                context.AddItemProperty(this, "destination", (int)obj["destination"]);

            if (obj.GetValue("originConnection") != null)
                context.AddItemProperty(this, "originRelative", context.ReadPointF(obj["originConnection"]));
            if (obj.GetValue("destinationConnection") != null)
                context.AddItemProperty(this, "destinationRelative", context.ReadPointF(obj["destinationConnection"]));

            if (obj.GetValue("originAnchor") != null)
                context.AddItemProperty(this, "originAnchor", (int)obj["originAnchor"]);
            if (obj.GetValue("destinationAnchor") != null)
                context.AddItemProperty(this, "destinationAnchor", (int)obj["destinationAnchor"]);

            if (obj.GetValue("originIndex") != null)
                context.AddItemProperty(this, "originIndex", (int)obj["originIndex"]);
            if (obj.GetValue("destinationIndex") != null)
                context.AddItemProperty(this, "destinationIndex", (int)obj["destinationIndex"]);

            // The Text setter is used so that OnTextChanged rebuilds the text layout.
            if (obj.GetValue("text") != null)
                this.Text = (string)obj["text"];
            if (obj.GetValue("textStyle") != null)
                this.textStyle = (LinkTextStyle)context.ReadEnum(obj["textStyle"]);
            if (obj.GetValue("textAlignment") != null)
                this.textAlignment = (StringAlignment)context.ReadEnum(obj["textAlignment"]);
            if (obj.GetValue("lineAlignment") != null)
                this.TextFormat.LineAlignment = (StringAlignment)context.ReadEnum(obj["lineAlignment"]);

            // Missing shape keys are passed to ReadShape as null values.
            baseShape = context.ReadShape(obj.GetValue("baseShape"));
            headShape = context.ReadShape(obj.GetValue("headShape"));
            if (obj.GetValue("headShapeSize") != null)
                headShapeSize = (float)obj["headShapeSize"];
            if (obj.GetValue("baseShapeSize") != null)
                baseShapeSize = (float)obj["baseShapeSize"];
            // The intermediate shape goes through the property setter, which marks the diagram
            // dirty and repaints.
            IntermediateShape = context.ReadShape(obj.GetValue("intermediateShape"));
            if (obj.GetValue("intermediateShapeSize") != null)
                IntermediateShapeSize = (float)obj["intermediateShapeSize"];

            baseBrush = context.ReadBrush(obj.GetValue("baseBrush"));
            headBrush = context.ReadBrush(obj.GetValue("headBrush"));

            // A head pen is created only when a stroke colour is present; thickness and dash style
            // are applied only to a pen that exists.
            if (obj.GetValue("headStroke") != null)
                headPen = new Pen(context.ReadColor(obj["headStroke"]));
            if (obj.GetValue("headStrokeThickness") != null && headPen != null)
                headPen.Width = (float)obj["headStrokeThickness"];
            if (obj.GetValue("headStrokeDashStyle") != null && headPen != null)
                headPen.DashStyle = (DashStyle)context.ReadEnum(obj["headStrokeDashStyle"]);

            if (obj.GetValue("dynamic") != null)
                Dynamic = (bool)obj["dynamic"];
            if (obj.GetValue("autoRoute") != null)
                autoRoute = (bool)obj["autoRoute"];
            // The SegmentCount setter returns early when the count already matches the loaded
            // points, and rebuilds and rearranges them otherwise.
            if (obj.GetValue("segmentCount") != null)
                SegmentCount = (int)obj["segmentCount"];
            if (obj.GetValue("retainForm") != null)
                retainForm = (bool)obj["retainForm"];
            if (obj.GetValue("autoSnapToNode") != null)
                autoSnapToNode = (bool)obj["autoSnapToNode"];
            if (obj.GetValue("cascadeOrientation") != null)
                cascadeOrientation = (Orientation)context.ReadEnum(obj["cascadeOrientation"]);
            if (obj.GetValue("cascadeStartHorizontal") != null)
                cascadeStartHorizontal = (bool)obj["cascadeStartHorizontal"];

            if (obj.GetValue("customDraw") != null)
                customDraw = (CustomDraw)context.ReadEnum(obj["customDraw"]);
            if (obj.GetValue("drawCrossings") != null)
                drawCrossings = (bool)obj["drawCrossings"];
            if (obj.GetValue("handlesStyle") != null)
                handlesStyle = (HandlesStyle)context.ReadEnum(obj["handlesStyle"]);
            if (obj.GetValue("allowMoveStart") != null)
                allowMoveStart = (bool)obj["allowMoveStart"];
            if (obj.GetValue("allowMoveEnd") != null)
                allowMoveEnd = (bool)obj["allowMoveEnd"];
            
            if (obj.GetValue("labels") != null)
            {
                ArrayList jsonLabels = obj["labels"].ToArrayList();
                // The label list is created only when the array is non-empty, so an empty array
                // keeps the previous value.
                if (jsonLabels.Count > 0)
                    this.labels = new List<LinkLabel>();
                for (int i = 0; i < jsonLabels.Count; i++)
                {
                    JsonObject jsonLabel = (JsonObject)new JsonValue(jsonLabels[i]);
                    LinkLabel label = new LinkLabel();
                    label.LoadFromJson(jsonLabel, context);
                    this.labels.Add(label);
                    label.Link = this;
                }
            }
            
            // An embedded style object replaces the link's style.
            if (obj.GetValue("style") != null)
            {
                this.Style = new DiagramLinkStyle();
                context.ReadStyle(obj["style"], this.Style);
            }
        }

        protected internal override DiagramItemState CreateState()
        {
            // The undo snapshot type for links, filled in by SaveState.
            return new DiagramLinkState();
        }

        /// <summary>
        /// Records what RestoreState needs to put the path and both ends back: a copy of the
        /// points, the connection point objects themselves, their anchors, and their relative
        /// positions.
        /// </summary>
        protected internal override void SaveState(DiagramItemState state)
        {
            base.SaveState(state);
            
            DiagramLinkState destState = (DiagramLinkState)state;

            // The points are cloned so that later edits don't change the snapshot.
            destState.Points = points.Clone();
            destState.Shape = shape;
            destState.CascadeStartHorizontal = cascadeStartHorizontal;

            // The connection point objects are kept by reference, so RestoreState can compare them
            // and reattach the link to the old node when they differ.
            destState.OrgnConnectionPoint = orgnConnectionPoint;
            destState.OrgnAnchor = originAnchor;
            destState.DestConnectionPoint = destConnectionPoint;
            destState.DestAnchor = destinationAnchor;

            // Relative positions are stored separately because UpdateFromPoints recomputes them
            // during the restore and they have to be put back afterwards.
            destState.OrgnPoint = orgnConnectionPoint.RelativePosition;
            destState.DestPoint = destConnectionPoint.RelativePosition;
        }

        /// <summary>
        /// Reapplies a snapshot from SaveState: points, shape, connection points and anchors, then
        /// relative positions, crossings and text.
        /// </summary>
        protected internal override void RestoreState(DiagramItemState state)
        {
           base.RestoreState(state);
           
           DiagramLinkState sourceState = (DiagramLinkState)state;

           shape = sourceState.Shape;
           points = sourceState.Points.Clone();
           cascadeStartHorizontal = sourceState.CascadeStartHorizontal;

           bool nchg = false;
           // The origin connection is swapped only when it is a different object; the link is
           // removed from the old node's lists and added to the new node's.
           if (orgnConnectionPoint != sourceState.OrgnConnectionPoint)
           {
               orgnConnectionPoint.RemoveLinkFromNode();
               
               orgnConnectionPoint = sourceState.OrgnConnectionPoint;
               orgnConnectionPoint.AddLinkToNode();
               
               // nchg collects whether either end changed node, so that the z-order is invalidated
               // once.
               nchg = true;
           }

           SetOrgnAnchor(sourceState.OrgnAnchor);

           if (destConnectionPoint != sourceState.DestConnectionPoint)
           {
               destConnectionPoint.RemoveLinkFromNode();
               
               destConnectionPoint = sourceState.DestConnectionPoint;
               destConnectionPoint.AddLinkToNode();
               
               nchg = true;
           }

           SetDestAnchor(sourceState.DestAnchor);

           if (nchg) OnNodeChanged();

           // Updates the groups and other state from the restored points. This also overwrites the
           // saved relative positions (OnShapeChanged calls SaveEndRelative), which is why they
           // are restored only afterwards.
           UpdateFromPoints(false);

           if (SubordinateGroup != null)
               SubordinateGroup.OnRestoreState();

           // Restores the exact relative positions from the snapshot, after UpdateFromPoints has
           // recomputed them.
           orgnConnectionPoint.RelativePosition = sourceState.OrgnPoint;
           destConnectionPoint.RelativePosition = sourceState.DestPoint;
           
           ResetCrossings();
           UpdateText();
        }
        
        protected internal override DiagramItemProperties CreateProperties()
        {
            // Property snapshot type used by SaveProperties and RestoreProperties.
            return new DiagramLinkProperties();
        }

        /// <summary>
        /// Copies appearance and behaviour settings into a property snapshot; the head pen and the
        /// labels are cloned so that the snapshot doesn't share them with the live link.
        /// </summary>
        protected internal override void SaveProperties(DiagramItemProperties props)
        {
            base.SaveProperties(props);

            DiagramLinkProperties destProps = props as DiagramLinkProperties;
           
            destProps.AllowMoveStart = allowMoveStart;
            destProps.AllowMoveEnd = allowMoveEnd;
            
            destProps.HeadShape = HeadShape;
            destProps.BaseShape = BaseShape;
            destProps.IntermediateShape = IntermediateShape;

            destProps.AutoRoute = autoRoute;
            destProps.Dynamic = dynamic;

            destProps.HeadShapeSize = headShapeSize;
            destProps.BaseShapeSize = baseShapeSize;
            destProps.IntermediateShapeSize = intermediateShapeSize;

            destProps.CascadeOrientation = cascadeOrientation;
            destProps.RetainForm = retainForm;

            destProps.TextStyle = textStyle;
            destProps.CustomDraw = customDraw;
            destProps.AutoSnapToNode = autoSnapToNode;
            // The handles style is stored under SelStyle in the snapshot.
            destProps.SelStyle = handlesStyle;
            destProps.DrawCrossings = drawCrossings;
            destProps.CrossingRadius = crossingRadius;

            destProps.HeadPen = InternalUtils.Clone(headPen);
            if (labels != null)
            {
                destProps.labels = new List<LinkLabel>();
                foreach (LinkLabel label in labels)
                    destProps.labels.Add(label.Clone());
            }
        }

        /// <summary>
        /// Reverses SaveProperties. Arrowhead shapes and sizes go through the property setters,
        /// which mark the diagram dirty and repaint; the other fields are assigned directly.
        /// </summary>
        protected internal override void RestoreProperties(DiagramItemProperties props)
        {
            DiagramLinkProperties srcProps = (DiagramLinkProperties)props;

            allowMoveStart = srcProps.AllowMoveStart;
            allowMoveEnd = srcProps.AllowMoveEnd;
            
            HeadShape = srcProps.HeadShape;
            BaseShape = srcProps.BaseShape;
            IntermediateShape = srcProps.IntermediateShape;

            autoRoute = srcProps.AutoRoute;
            dynamic = srcProps.Dynamic;

            HeadShapeSize = srcProps.HeadShapeSize;
            BaseShapeSize = srcProps.BaseShapeSize;
            IntermediateShapeSize = srcProps.IntermediateShapeSize;

            cascadeOrientation = srcProps.CascadeOrientation;
            retainForm = srcProps.RetainForm;

            textStyle = srcProps.TextStyle;
            customDraw = srcProps.CustomDraw;
            autoSnapToNode = srcProps.AutoSnapToNode;
            handlesStyle = srcProps.SelStyle;
            drawCrossings = srcProps.DrawCrossings;
            crossingRadius = srcProps.CrossingRadius;

            // The snapshot's pen and labels are cloned again, so that the snapshot can be restored
            // more than once.
            headPen = InternalUtils.Clone(srcProps.HeadPen);
            if (srcProps.labels != null)
            {
                labels = new List<LinkLabel>();
                foreach (LinkLabel label in srcProps.labels)
                    labels.Add(label.Clone());
            }
            else
            {
                // A snapshot without labels clears any labels added since it was taken.
                labels = null;
            }
            
            // The base runs last, after the link-specific fields are in place.
            base.RestoreProperties(props);
        }

        /// <summary>
        /// Implements the first phase of interactive link creation.
        /// </summary>
        /// <param name="org">Link origin.</param>
        /// <remarks>
        /// Typically you don't call this method in your code.
        /// Use it to implement custom interactive behavior or extend the library.
        /// </remarks> 
        protected internal override void StartCreate(PointF org)
        {
            // A link created without an origin connection starts from a dummy end at the press
            // point.
            if (orgnConnectionPoint == null) 
                orgnConnectionPoint = GetDummyNode().CreateConnectionPoint(this, org, false);
            // Snaps the press point to the best spot on the origin node (or to an anchor) and
            // records the anchor it chose.
            org = orgnConnectionPoint.ChooseBestPosition(org, autoSnapToNode, true);
            originAnchor = orgnConnectionPoint.anchorIndex;
            
            base.StartCreate(org);

            // Every point is collapsed onto the origin, so the new link starts with zero length
            // and UpdateCreate stretches it.
            for (int i = 0; i < points.Count; i++)
                points[i] = org;
        }

        /// <summary>
        /// Implements the "dragging" stage of interactive link creation.
        /// </summary>
        /// <param name="current">Current position of the adjustment handle.</param>
        /// <remarks>
        /// Typically you don't call this method in your code.
        /// Use it to implement custom interactive behavior or extend the library.
        /// </remarks> 
        protected internal override void UpdateCreate(PointF current)
        {
            // Two modes: live routing while dragging when auto-routing is on and the diagram
            // triggers it during creation, otherwise simple stretching towards the cursor.
            base.UpdateCreate(current);

            if (autoRoute && ((Parent.RoutingOptions.TriggerRerouting & RerouteLinks.WhileCreating) != 0))
            {
                // The target comes from the existing destination, the current target, or the node
                // under the cursor (the diagram's Dummy when there is none).
                targetConnection = RouteGetTarget(current);
                
                points[points.Count - 1] = current;
                // With Anchoring.Ignore the ends are clipped to the node borders first and the end
                // is snapped to the target's best position before routing.
                if (Parent.RoutingOptions.Anchoring == Anchoring.Ignore)
                {
                    SetEndPoints(orgnConnectionPoint, StartPoint, 
                        targetConnection, current);
                    ptEnd = EndPoint = targetConnection.ChooseBestPosition(current, true, true);
                }
                // nowCreating is true so that the router and InitRoute treat this as creation.
                DoRoute(false, orgnConnectionPoint, targetConnection, true);
            }
            else
            {
                // Without routing, the cursor is snapped to the target node only when
                // auto-snapping is on and AllowCreate found a target.
                if (autoSnapToNode && targetConnection != null)
                    current = targetConnection.ChooseBestPosition(current, true, true);
                // Spreads the points evenly between the origin and the new end, as
                // ShapeImpl.ArrangePointsEvenly defines for this shape.
                UpdatePoints(current);

                ResetCrossings();
                UpdateText();
            }
        }

        /// <summary>
        /// Implements the final stage of interactive link creation.
        /// </summary>
        /// <param name="end">Link endpoint.</param>
        /// <remarks>
        /// Typically you don't call this method in your code.
        /// Use it to implement custom interactive behavior or extend the library.
        /// </remarks> 
        protected internal override void CompleteCreate(PointF end)
        {
            // Uses the same condition as UpdateCreate, so the routed creation path is finished
            // consistently.
            bool doroute = autoRoute && ((Parent.RoutingOptions.TriggerRerouting & RerouteLinks.WhileCreating) != 0);
            
            if (doroute)
            {
                // In the routed case the points were already placed by the router during dragging,
                // so only the generic completion runs before the destination is adopted.
                CompleteCreate();
                destConnectionPoint = targetConnection;
            }
            else
            {
                // Snaps the release point to the target and records its anchor; this path assumes
                // that AllowCreate has set targetConnection.
                ptEnd = end = targetConnection.ChooseBestPosition(end, autoSnapToNode, true);
                destinationAnchor = targetConnection.anchorIndex;
                
                base.CompleteCreate(end);
                destConnectionPoint = targetConnection;
                
                // Without auto-snap, both ends are clipped to the node borders (or chosen for
                // routing) by SetEndPoints.
                if (!autoSnapToNode)
                    SetEndPoints(orgnConnectionPoint, StartPoint, destConnectionPoint, end);

                // A self-loop gets a special shape, a dynamic link re-places its ends on the
                // borders, and any other link just spreads its points towards the end.
                if (IsReflexive())
                    SetReflexive();
                else if (dynamic)
                    UpdatePosFromOrgAndDest(true);
                else UpdatePoints(ptEnd);
                
                DoRoute();
                ResetCrossings();
                UpdateText();
            }

            // Records the final ends relative to their nodes, so that later node moves keep them
            // in place.
            orgnConnectionPoint.SaveEndRelative();
            destConnectionPoint.SaveEndRelative();
        }

        /// <summary>
        /// Implements link creation "rubber banding".
        /// </summary>
        /// <param name="current">Current position of the adjustment handle.</param>
        /// <param name="ist">InteractionState instance.</param>
        /// <returns>Whether creation of this link is allowed at the specified point.</returns>
        /// <remarks>
        /// Typically you don't call this method in your code.
        /// Use it to implement custom interactive behavior or extend the library.
        /// </remarks> 
        protected internal override bool AllowCreate(PointF current, InteractionState ist)
        {
            // Cleared first, so a rejected position never leaves a stale target behind for
            // CompleteCreate.
            targetConnection = null;

            // Rejects a zero-length link where the cursor hasn't left the origin point.
            if (ptOrg == current)
                return false;

            DiagramNode trgNode = Parent.GetNodeAt(current);

            // With auto-snap, a node near the cursor counts as the target even when the cursor
            // isn't over it.
            if (trgNode == null && autoSnapToNode)
                trgNode = Parent.GetNearestNode(current, Parent.AutoSnapDistance,
                    Origin, true);

            if (trgNode == null)
            {
                // No node: the target becomes a dummy point, and creation is allowed only if the
                // diagram accepts unconnected links; the Creating event is raised only in that
                // case.
                targetConnection = Parent.Dummy.CreateConnectionPoint(this, current, true);
                return Parent.AllowUnconnectedLinks && Parent.RaiseCreating(this, ist);
            }

			// Nodes that aren't interactive or that refuse incoming links (AcceptLinks(false)) end
			// creation here.
			if (!Parent.IsItemInteractive(trgNode)) return false;

			if (!trgNode.AcceptLinks(false)) return false;

            // The target connection is created before the self-loop and repeat checks, so it is
            // set even when those checks reject the position.
            targetConnection = trgNode.CreateConnectionPoint(this, current, true);
            if (!Parent.AllowSelfLoops && trgNode == orgnConnectionPoint.Node)
                return false;

            // With repeats disallowed, a second link between the same pair of nodes is refused.
            if (!Parent.AllowLinksRepeat && orgnConnectionPoint.Node.AlreadyLinked(trgNode))
                return false;

            // Refuses a link whose bounds the diagram's restriction rules out.
            RectangleF r = GetBounds();
            if (Parent.RectRestrict(r)) return false;

            // Exposes the target node to handlers of the Creating event.
            ist.LinkTarget = trgNode;
            return Parent.RaiseCreating(this, ist);
        }
        
        /// <summary>
        /// Moves one or both ends onto the node outlines. A null currentStart or currentEnd leaves
        /// that end untouched, so callers can update only the end being dragged.
        /// </summary>
        private void SetEndPoints(ConnectionPoint originConnection, PointF? currentStart, ConnectionPoint destConnection, PointF? currentEnd)
        {
            PointF start = StartPoint;
            PointF end = EndPoint;

            if (currentStart != null)
            {
                // Connections that compute intersections start from their initial point (typically
                // the node centre), and the others keep the given point.
                if (originConnection.CalculateIntersections())
                    start = originConnection.GetInitialPoint();
                else
                    start = (PointF)currentStart;
            }

            if (currentEnd != null)
            {
                if (destConnection.CalculateIntersections())
                    end = destConnection.GetInitialPoint();
                else
                    end = (PointF)currentEnd;
            }

            // When the nodes don't overlap, each end is clipped where the line between the two
            // ends crosses its node's outline.
            if (!originConnection.NodesIntersect(destConnection) && !IsReflexive())
            {
                if (originConnection.CalculateIntersections())
                    start = originConnection.GetIntersection(start, end);
                if (destConnection.CalculateIntersections())
                    end = destConnection.GetIntersection(end, start);
            }
            else
            {
                // For overlapping nodes (or self-loops), auto-routed links with no anchors and no
                // dynamic behaviour pick outline points with ChooseRouteOutlinePoints; otherwise,
                // when both ends are given, each end moves to the nearest border point of its
                // node.
                if (autoRoute && !dynamic && originAnchor == -1 && destinationAnchor == -1)
                {
                    ChooseRouteOutlinePoints(originConnection, destConnection, ref start, ref end);   
                }
                else if (currentStart != null && currentEnd != null)
                {
                    if (originConnection.Node != null)
                        start = originConnection.Node.GetNearestBorderPoint((PointF)currentStart);
                    if (destConnection.Node != null)
                        end = destConnection.Node.GetNearestBorderPoint((PointF)currentEnd);
                }
            }

            // Each updated end is written to both the point collection and the base class's cached
            // position.
            if (currentStart != null)
                StartPoint = ptOrg = start;
            if (currentEnd != null)
                EndPoint = ptEnd = end;
        }
        
        /// <summary>
        /// Finds the node under a dragged end. With grid alignment and no auto-snap the hit test
        /// uses a one-pixel tolerance, and with auto-snap a nearby node is accepted too.
        /// </summary>
        private DiagramNode GetTargetNode(PointF current, int handleIndex)
        {
            DiagramNode trgNode = null;

            if (!autoSnapToNode && Parent.AlignToGrid)
                trgNode = Parent.GetNodeAt(current, Constants.GetPixel(MeasureUnit));
            else
                trgNode = Parent.GetNodeAt(current);

            if (trgNode == null && autoSnapToNode)
            {
                // Passes the node at the link's other end: the origin when dragging the end
                // handle, the destination when dragging the start handle.
                trgNode = Parent.GetNearestNode(current, Parent.AutoSnapDistance,
                    handleIndex > 0 ? Origin : Destination);
            }

            return trgNode;
        }

        /// <summary>
        /// Implements interactive modification "rubber banding".
        /// </summary>
        /// <param name="current">Current position of the adjustment handle.</param>
        /// <param name="ist">InteractionState instance.</param>
        /// <returns>Whether link modification is allowed at the specified point.</returns>
        /// <remarks>
        /// Typically you don't call this method in your code.
        /// Use it to implement custom interactive behavior or extend the library.
        /// </remarks> 
        protected internal override bool AllowModify(PointF current, InteractionState ist)
        {
            // Without auto-snap, the test runs on the grid-aligned position, which is where
            // UpdateModify will actually put the point.
            if (!autoSnapToNode)
                current = Parent.AlignPointToGrid(current);

            LinkAdjustmentHandle handle = modifyHandle as LinkAdjustmentHandle;
            if (handle == null)
                return false;

            int handleIndex = handle.PointIndex;

            // A single-segment link can't be collapsed by dragging one end onto the other.
            if (SegmentCount == 1 && handleIndex == 0 &&
                current.Equals(points[points.Count - 1]))
                return false;

            if (SegmentCount == 1 && handleIndex == points.Count - 1 &&
                current.Equals(points[0]))
                return false;

            // End handles need node checks; inner handles are left to the shape strategy.
            if (handleIndex == 0 || handleIndex == points.Count - 1)
            {
                bool lastPoint = handleIndex != 0;

                DiagramNode trgNode = GetTargetNode(current, handleIndex);

                if (trgNode == null)
                {
                    // Dropping an end in empty space makes it dangling, which only the
                    // AllowUnconnectedLinks setting permits.
                    targetConnection = Parent.Dummy.CreateConnectionPoint(this, current, lastPoint);
                    return Parent.AllowUnconnectedLinks && Parent.RaiseModifying(this, ist, false);
                }

                // The existing target is reused unless LinkChanges reports a different node or
                // position, so a new connection point isn't created on every mouse move.
                if (targetConnection == null || targetConnection != null && targetConnection.LinkChanges(trgNode, current))
                    targetConnection = trgNode.CreateConnectionPoint(this, current, lastPoint);

				if (!Parent.IsItemInteractive(trgNode)) return false;

				// AcceptLinks gets true for the start handle, i.e. whether the node accepts
				// outgoing links.
				if (!trgNode.AcceptLinks(handleIndex == 0)) return false;

                // Self-loop check: the start can't move onto the destination's node, nor the end
                // onto the origin's node.
                if (!Parent.AllowSelfLoops)
                {
                    if (handleIndex == 0 && trgNode == destConnectionPoint.Node)
                        return false;
                    if (handleIndex == points.Count - 1 && trgNode == orgnConnectionPoint.Node)
                        return false;
                }

                // The repeat check applies only when the end moves to a different node; keeping
                // the same node never creates a duplicate.
                bool newNode = (trgNode != 
                    (handleIndex == 0 ? orgnConnectionPoint.Node : destConnectionPoint.Node));
                if (!Parent.AllowLinksRepeat && newNode)
                {
                    if (handleIndex == 0 && trgNode.AlreadyLinked(destConnectionPoint.Node))
                        return false;
                    if (handleIndex == points.Count - 1 && orgnConnectionPoint.Node.AlreadyLinked(trgNode))
                        return false;
                }

                ist.LinkTarget = trgNode;
            }
            else if (!ShapeImpl.AllowInnerPointModification(this, handleIndex))
            {
                return false;
            }

            // The bounds check and the Modifying event apply to both end and inner handles.
            RectangleF r = GetBounds();
			if (Parent.RectRestrict(r)) return false;
	
            return Parent.RaiseModifying(this, ist, false);
        }
		
		/// <summary>
		/// Implements the first phase of interactive link modification when modifying origin point.
		/// </summary>
        /// <param name="ist">Interaction state data.</param>
        internal void StartModifyOrg(InteractionState ist)
        {
            // cycleProtect makes a call that arrives while this one is still running return at
            // once; it is cleared at the end.
            if (cycleProtect) return;
            cycleProtect = true;
            
            // Starts the base modification on the first point with handle index 0.
            base.StartModify(points[0], new LinkAdjustmentHandle(0), ist);
            // The snapshot is skipped when the interaction state asks for it, and CancelModify
            // skips the restore in the same case.
            if (!ist.SkipSavingState)
                savedSegments = SaveSegments();
            // Attached items (the subordinate group) are told that a modification is starting.
            if (SubordinateGroup != null)
                SubordinateGroup.BeginModification(ist);
                
            cycleProtect = false;
        }
		
		/// <summary>
		/// Implements the first phase of interactive link modification when modifying ending point.
		/// </summary>
		/// <param name="ist">Interaction state data.</param>
        internal void StartModifyEnd(InteractionState ist)
        {
            if (cycleProtect) return;
            cycleProtect = true;
            
            // Same as StartModifyOrg, but for the last point.
            base.StartModify(points[points.Count - 1], 
				new LinkAdjustmentHandle(points.Count - 1), ist);
                
            if (!ist.SkipSavingState)
                savedSegments = SaveSegments();

            if (SubordinateGroup != null)
                SubordinateGroup.BeginModification(ist);

            cycleProtect = false;
        }

        /// <summary>
        /// Implements the first phase of interactive link modification.
        /// </summary>
		/// <param name="org">Link origin.</param>
		/// <param name="handle">AdjustmentHandle instance.</param>
        /// <param name="ist">Interaction state data.</param>
        /// <remarks>
        /// Typically you don't call this method in your code.
        /// Use it to implement custom interactive behavior or extend the library.
        /// </remarks> 
        protected internal override void StartModify(
			PointF org, AdjustmentHandle handle, InteractionState ist)
        {
            // A nested call sets cycleDetected, so that the caller can find out that the
            // modification looped back here.
            if (cycleProtect)
            {
                cycleDetected = true;
                return;
            }
			
			cycleDetected = false;
			
            cycleProtect = true;
            
            base.StartModify(org, handle, ist);
            if (!ist.SkipSavingState)
                savedSegments = SaveSegments();
            if (SubordinateGroup != null)
                SubordinateGroup.BeginModification(ist);

            cycleProtect = false;
        }

        /// <summary>
        /// Lets the shape strategy move the points tied to the dragged one (for example the
        /// neighbours that keep a cascading link orthogonal).
        /// </summary>
        private void UpdateRelatedPoints(PointF current, InteractionState ist)
        {
            LinkAdjustmentHandle handle = modifyHandle as LinkAdjustmentHandle;
            if (handle == null)
                return;

            ShapeImpl.UpdateRelatedPoints(this, handle.PointIndex, current, ist);
        }

        /// <summary>
        /// Makes the first segment of a cascading link axis-aligned: when it starts horizontal, the
        /// second point takes the first point's Y, otherwise its X. E.g. start (0,0) and second
        /// point (30,5) with a horizontal start become (30,0).
        /// </summary>
        private void AlignFirstCascadingSegment()
        {            
            float x = points[1].X;
            float y = points[1].Y;
            
            if (cascadeStartHorizontal)
                y = points[0].Y;
            else 
                x = points[0].X;
            points[1] = new PointF(x, y);
        }

        /// <summary>
        /// Makes the last segment axis-aligned. Segments alternate in orientation, so the parity of
        /// the point count decides which coordinate the second-to-last point copies from the last.
        /// </summary>
        private void AlignLastCascadingSegment()
        {
            int last = points.Count;
            float x = points[last - 2].X;
            float y = points[last - 2].Y;
            // Odd point count means an even number of segments, so the last segment has the
            // opposite orientation to the first: with a horizontal start it is vertical and X is
            // copied. E.g. 4 points (H,V,H) take the else branch and copy Y.
            if (last % 2 != 0)
            {
                if (cascadeStartHorizontal)
                    x = points[last - 1].X;
                else 
                    y = points[last - 1].Y;
            }
            else
            {
                if (cascadeStartHorizontal)
                    y = points[last - 1].Y;
                else 
                    x = points[last - 1].X;
            }
            points[last - 2] = new PointF(x, y);
        }

        /// <summary>
        /// Implements the "dragging" stage of interactive link modification.
        /// </summary>
        /// <param name="current">Current position of the adjustment handle.</param>
        /// <param name="ist">Interaction state data.</param>
        /// <remarks>
        /// Typically you don't call this method in your code.
        /// Use it to implement custom interactive behavior or extend the library.
        /// </remarks> 
        protected internal override void UpdateModify(PointF current, InteractionState ist)
        {
            // Ignored while another operation on this link is running.
            if (cycleProtect)
                return;

            cycleProtect = true;
            
            // The old bounds are kept so that the crossings are invalidated over both the old and
            // the new area.
            RectangleF r1 = GetBounds();

            LinkAdjustmentHandle handle = modifyHandle as LinkAdjustmentHandle;
            if (handle == null)
                return;

            int pointIndex = handle.PointIndex;
            
            // A dragged end snaps to a real (non-dummy) target only with auto-snap; every other
            // drag is aligned to the grid.
            if (autoSnapToNode && targetConnection != null 
                && !(targetConnection is DummyConnectionPoint)
                && (pointIndex == 0 || pointIndex == points.Count - 1))
            {
                current = targetConnection.ChooseBestPosition(current, true, Parent.SnapToAnchor == SnapToAnchor.OnCreateOrModify);
            }
            else
            {
                current = Parent.AlignPointToGrid(current);
            }
            
            // The movement is measured before the point is stored, because Retain scales the inner
            // points by this delta.
            float dX = current.X - points[pointIndex].X;
            float dY = current.Y - points[pointIndex].Y;

			base.UpdateModify(current, ist);
            
            // Dragging an end moves the inner points with it when the link keeps its form.
            if (pointIndex == 0)
                Retain(dX, dY, true);
            if (pointIndex == points.Count - 1)
                Retain(dX, dY, false);
            
            points[pointIndex] = current;

            UpdateRelatedPoints(current, ist);

            // On a non-cascading dynamic link, moving the point next to an end changes the
            // direction the end leaves its node in, so the ends are re-placed on the borders
            // (without retaining).
            if (dynamic && shape != LinkShape.Cascading
                && points.Count > 2 && (pointIndex == 1 || pointIndex == points.Count - 2))
                UpdatePosFromOrgAndDest(true, false);

            // Live routing while modifying: the dragged end gets a new connection point on its
            // current target node (or the diagram's Dummy), and the path is routed to it.
            if (autoRoute && ((Parent.RoutingOptions.TriggerRerouting & RerouteLinks.WhileModifying) != 0))
            {
                if (pointIndex == 0)
                {
                    targetConnection = RouteGetTarget(targetConnection, current, false);
                    if (Parent.RoutingOptions.Anchoring == Anchoring.Ignore)
                    {
                        SetEndPoints(targetConnection, current, destConnectionPoint, null);
                        // With Anchoring.Ignore the start is put on the border first, then snapped
                        // to the target's best position.
                        StartPoint = ptOrg = (targetConnection.ChooseBestPosition(current, 
                            true, Parent.SnapToAnchor == SnapToAnchor.OnCreateOrModify));
                    }
                    DoRoute(false, targetConnection, destConnectionPoint, true);
                }
                if (pointIndex == points.Count - 1)
                {
                    targetConnection = RouteGetTarget(targetConnection, current, true);
                    if (Parent.RoutingOptions.Anchoring == Anchoring.Ignore)
                    {
                        SetEndPoints(orgnConnectionPoint, null, targetConnection, current);
                        EndPoint = ptEnd = (targetConnection.ChooseBestPosition(current, 
                            true, Parent.SnapToAnchor == SnapToAnchor.OnCreateOrModify));
                    }
                    DoRoute(false, orgnConnectionPoint, targetConnection, true);
                    // Routing can change the number of points, so the handle is re-created for the
                    // new last index to keep the end drag going.
                    pointIndex = points.Count - 1;
                    modifyHandle = ist.AdjustmentHandle = new LinkAdjustmentHandle(pointIndex);
                }
            }

            // Union of the old and new bounds, so that links crossing either area drop their
            // cached crossing data.
            r1 = RectangleF.Union(r1, GetBounds());

            ResetCrossings(r1);
            UpdateText();

            // Attached items follow the link during the drag.
            if (SubordinateGroup != null)
                SubordinateGroup.UpdateObjects(ist);

            cycleProtect = false;
        }

        /// <summary>
        /// Completion without a final point: reroutes if the diagram requests it, then refreshes
        /// crossings, text and attached items.
        /// </summary>
        internal override void CompleteModify(bool notifyMasterGroup, InteractionState ist)
        {
            if (cycleProtect)
                return;
            cycleProtect = true;

            base.CompleteModify(notifyMasterGroup, ist);
            // RerouteLink decides whether this completion should trigger routing at all.
            if (autoRoute && Parent.RerouteLink(this))
                DoRoute();

            ResetCrossings();
            UpdateText();

            if (SubordinateGroup != null)
                SubordinateGroup.EndModification(ist);

            cycleProtect = false;
        }

        /// <summary>
        /// Implements the final stage of interactive link modification.
        /// </summary>
		/// <param name="end">Link endpoint.</param>
        /// <param name="ist">Interaction state data.</param>
        /// <remarks>
        /// Typically you don't call this method in your code.
        /// Use it to implement custom interactive behavior or extend the library.
        /// </remarks> 
        protected internal override void CompleteModify(PointF end, InteractionState ist)
        {
            // Finishes an interactive drag: snaps or aligns the release point, reconnects the end,
            // merges segments, reroutes, then records undo and raises Modified.
            if (cycleProtect)
                return;
            cycleProtect = true;

			LinkAdjustmentHandle handle = modifyHandle as LinkAdjustmentHandle;
			if (handle == null)
				return;

            int pointIndex = handle.PointIndex;
            // Only the first and last handles are ends; any other index is an inner point.
            bool endModified = pointIndex == 0 || pointIndex == points.Count - 1;
            bool doroute = autoRoute && ((Parent.RoutingOptions.TriggerRerouting
				& RerouteLinks.WhileModifying) != 0) && endModified;
            
            // If no target was found while dragging, the node (or the diagram's Dummy) at the
            // release point is used now.
            if (endModified && targetConnection == null)
            {
                DiagramNode trgNode = GetTargetNode(end, pointIndex) ?? Parent.Dummy;
                targetConnection = trgNode.CreateConnectionPoint(this, end, 
                    pointIndex > 0);
            }
            else if (!(autoSnapToNode && targetConnection != null) || !endModified)
                end = Parent.AlignPointToGrid(end);
                
            if (endModified)
            {
                if (!doroute)
                {
                    // Without routing, the end is snapped to the target and the anchor it chose is
                    // recorded for the matching end.
                    end = targetConnection.ChooseBestPosition(end, 
                        autoSnapToNode, Parent.SnapToAnchor == SnapToAnchor.OnCreateOrModify);
                    if (pointIndex == 0)
                        SetOrgnAnchor(targetConnection.anchorIndex);
                    else
                        SetDestAnchor(targetConnection.anchorIndex);
                }
            }
            
            // Routing after completion is needed only when it didn't already happen live during
            // the drag.
            bool doRouteAfter = !doroute && endModified;
            
            base.CompleteModify(end, ist);
            
            // A routed drag already placed the points, so the release point is stored only in the
            // non-routed case.
            if (!doroute)
            {
                points[pointIndex] = end;
                UpdateRelatedPoints(end, ist);
            }
            
            // The dragged end adopts the target connection; an inner point can instead merge
            // collinear segments if the diagram allows splitting.
            if (pointIndex == 0)
            {
                UpdateConnectionPoint(ref orgnConnectionPoint, targetConnection);
            }
            else if (pointIndex == points.Count - 1)
            {
                UpdateConnectionPoint(ref destConnectionPoint, targetConnection);
            }
            else if (Parent.AllowSplitLinks)
            {
                if (ShapeImpl.MergeLinkSegments(this, pointIndex))
                    Parent.RaiseLinkSplit(this);
            }

            // A link that became a self-loop is reshaped as one if the shape strategy says so, and
            // crossings and text are left alone in that branch.
            if (IsReflexive() && ShapeImpl.ShouldResetForSelfLoop(this))
            {
                SetReflexive();
                if (SubordinateGroup != null)
                    SubordinateGroup.EndModification(ist);
            }
            else
            {
                if (doRouteAfter && autoRoute && Parent.RerouteLink(this))
                    DoRoute();

                if (SubordinateGroup != null)
                    SubordinateGroup.EndModification(ist);

                ResetCrossings();
                UpdateText();
            }

            // The undo record, the Modified event and the cleared target come last, after the
            // link's final geometry is settled.
            CreateUndoModifyRecord(ist);
            Parent.RaiseModified(this, end, pointIndex);
			targetConnection = null;

            cycleProtect = false;
        }
        
        /// <summary>
        /// Replaces an end's connection point (passed by ref so the field itself changes), moves
        /// the link between the nodes' link lists and invalidates the z-order; the relative
        /// position is saved even when nothing changed.
        /// </summary>
        private void UpdateConnectionPoint(ref ConnectionPoint cp, ConnectionPoint newConnection)
        {
            if (cp != newConnection)
            {
                cp.RemoveLinkFromNode();
                cp = newConnection;
                cp.AddLinkToNode();
                OnNodeChanged();
            }
            
            cp.SaveEndRelative();
        }

        /// <summary>
        /// Moves the whole link by (x, y); the guard stops nested translation, for example when a
        /// group moves its members.
        /// </summary>
        internal override void ModifyTranslate(float x, float y, bool arrows)
        {
            if (cycleProtect)
                return;
            cycleProtect = true;

            base.ModifyTranslate(x, y, arrows);
           
            for (int i = 0; i < points.Count; i++)
                points[i] = new PointF(points[i].X + x, points[i].Y + y);

            ResetCrossings();
            UpdateText();

            if (SubordinateGroup != null)
            {
                // Attached items are moved with the link through a group-update interaction state.
                InteractionState ist = InteractionState.CreateGroupUpdate(this, null);
                SubordinateGroup.UpdateObjects(ist);
            }
            
            cycleProtect = false;
        }

        /// <summary>
        /// Cancels the different stages of interactive link modification.
        /// </summary>
        /// <param name="ist">Interaction state data.</param>
        /// <remarks>
        /// Typically you don't call this method in your code.
        /// Use it to implement custom interactive behavior or extend the library.
        /// </remarks> 
        protected internal override void CancelModify(InteractionState ist)
        {
            // Cleared before the guard so that a target is dropped even when the cancel is nested.
            targetConnection = null;

            if (cycleProtect)
                return;
            cycleProtect = true;

            RectangleF oldBounds = GetBounds();

            base.CancelModify(ist);

            // Puts back the points saved by StartModify*, unless that snapshot was skipped for
            // this interaction.
            if (savedSegments != null && !ist.SkipSavingState)
            {
                RestoreSegments(savedSegments);
                savedSegments = null;
            }
            
            if (SubordinateGroup != null)
                SubordinateGroup.CancelModification(ist);
            
			// The union of the pre- and post-cancel bounds invalidates the crossings wherever the
			// link was drawn.
			oldBounds = RectangleF.Union(oldBounds, GetBounds());

            ResetCrossings(oldBounds);
            UpdateText();

            cycleProtect = false;
        }

        /// <summary>
        /// Occures during different interactive stages in order to implement live update.
        /// </summary>
        /// <param name="mousePosition">The mouse position.</param>
        /// <param name="adjustmentHandle">The current adjustment handle index.</param>
        protected internal virtual void OnModify(PointF mousePosition, int adjustmentHandle)
        {
        }

        #region Drawing

        /// <summary>
        /// Shared rendering path for the link, its shadow and the dashed selection frame.
        /// custom=false (as DrawHandles passes) ignores the custom-draw modes.
        /// </summary>
        internal void DrawLinkSegments(IGraphics graphics, System.Drawing.Pen p, System.Drawing.Brush b, System.Drawing.Pen pHeads, bool shadow, bool custom)
        {
            // Full custom drawing, or ShadowOnly while drawing the shadow, hands the whole link to
            // the DrawLink event instead of the standard rendering.
            if (custom && (customDraw == CustomDraw.Full ||
                customDraw == CustomDraw.ShadowOnly && shadow))
            {
                if (Parent != null)
                    Parent.RaiseDrawLink(graphics, this, shadow, points);
            }
            else
            {
                // draw the base line
                PointCollection pts = points;
                int last = pts.Count - 1;

                // adjust segment ends if needed
                if ((headShape != null && headShape.LinkSegmentInset != 100) ||
                    (baseShape != null && baseShape.LinkSegmentInset != 100))
                {
                    // Arrowheads with an inset below 100 make the line stop short of the end
                    // point. A cloned collection is adjusted so the stored points stay unchanged,
                    // and the arrowheads below still use the real end points.
                    pts = points.Clone();
                    pts[last] = CalcInsetPoint(pts[last], pts[last - 1], headShapeSize, headShape);
                    pts[0] = CalcInsetPoint(pts[0], pts[1], baseShapeSize, baseShape);
                }                

                // The shape strategy draws the path through the (possibly inset) points.
                ShapeImpl.Draw(this, pts, graphics, p);

                // draw the arrowheads
                DrawArrowhead(graphics, pHeads, baseBrush,
                    shadow && BaseShapeTransparent() ? System.Drawing.Brushes.Transparent : b,
                    baseShape, points[0], NextToFirstDifferent(points), baseShapeSize, shadow);

                if (intermediateShape != null)
                {
                    System.Drawing.Brush ib = shadow && IntermediateShapeTransparent() ? System.Drawing.Brushes.Transparent : b;
                    // One intermediate arrowhead is drawn for each segment, the strategy picking
                    // where on the segment.
                    for (int i = 0; i < SegmentCount; i++)
                    {
                        ShapeImpl.DrawIntermediateShape(graphics, intermediateShape, 
                            intermediateShapeSize, this, points, i, pHeads, 
                            intermediateBrush, ib, shadow);
                    }
                }

                DrawArrowhead(graphics, pHeads, headBrush, 
                    shadow && HeadShapeTransparent() ? System.Drawing.Brushes.Transparent : b,
                    headShape, points[last], NextToLastDifferent(points), headShapeSize, shadow);

                // Additional custom drawing runs after the standard rendering and gets the inset
                // points.
                if (custom && customDraw == CustomDraw.Additional && Parent != null)
                    Parent.RaiseDrawLink(graphics, this, shadow, pts);
            }
        }
        
        /// <summary>
        /// Finds the point that sets the head arrowhead's direction, skipping points equal to the
        /// end within epsilon; if all points coincide it returns the end, giving a zero-length
        /// direction.
        /// </summary>
        private static PointF NextToLastDifferent(PointCollection pts)
        {
            PointF end = pts[pts.Count - 1];
            for (int i = pts.Count - 2; i >= 0; i--)
                if (!InternalUtils.EqualEpsilon(pts[i], end)) return pts[i];
                
            return end;
        }

        /// <summary>
        /// Same as NextToLastDifferent, for the base arrowhead at the start.
        /// </summary>
        private static PointF NextToFirstDifferent(PointCollection pts)
        {
            PointF start = pts[0];
            for (int i = 1, cnt = pts.Count; i < cnt; i++)
                if (!InternalUtils.EqualEpsilon(pts[i], start)) return pts[i];

            return start;
        }

        /// <summary>
        /// Moves an end point towards its neighbour by size·(100−inset)/100. E.g. size 5 and inset
        /// 40 move it 3 units along the segment; coincident points are returned as they are to
        /// avoid dividing by a zero length.
        /// </summary>
        private PointF CalcInsetPoint(PointF endPoint, PointF prevPoint, float shapeSize, Shape shape)
        {
            if (shape == null || shape.LinkSegmentInset == 100)
                return endPoint;
            if (endPoint == prevPoint)
                return endPoint;

            Vector fs = new Vector(endPoint, prevPoint);
            fs /= fs.Length;
            return endPoint + fs * shapeSize * (100 - shape.LinkSegmentInset) / 100;
        }

		/// <summary>
		/// Renders an arrowhead shape using the specified IGraphics interface.
		/// </summary>
		/// <param name="graphics">
		/// IGraphics interface that will perform the rendering operation.
		/// </param>
		/// <param name="pen">The pen used to stroke the arrowhead.</param>
		/// <param name="brush">The brush used to fill the arrowhead.</param>
		/// <param name="shape">The arrowhead shape.</param>
		/// <param name="pivot">The pivot point of the shape.</param>
		/// <param name="position">The point at which the arrowhead is drawn.</param>
		/// <param name="segmentStart">The start of the segment the arrowhead is aligned to.</param>
		/// <param name="size">The size of the arrowhead.</param>
		/// <param name="shadow">Whether a shadow is being drawn.</param>
        public static void DrawArrowhead(IGraphics graphics, System.Drawing.Pen pen, System.Drawing.Brush brush, 
            Shape shape, PointF pivot, PointF position, PointF segmentStart, float size, bool shadow)
        {
            // A null shape means no arrowhead at this end.
            if (shape == null)
                return;

            // Graphics of type MonoGraphics transform the arrowhead path geometrically instead of
            // using graphics transforms; the pivot parameter isn't used on this branch, which
            // always centres the shape horizontally on the end.
            if (graphics is MonoGraphics)
            {
                // get rotation angle
                float angle = 0, dist = 0;
                // angle is the direction of the segment ending at position, used to rotate the
                // shape so it points along the link.
                Convert.CartesianToPolar(segmentStart, position, ref angle, ref dist);

                RectangleF r = new RectangleF(0, 0, size, size);
                // The outline is built in a size×size box at the origin, then moved to the end,
                // rotated by 90−angle, and shifted left by size/2 so the shape's horizontal centre
                // sits on the end point.
                GraphicsPath outline = Obvebex.MindFusion.Diagramming.Shape.CreatePath(shape.Outline, r, 0, true);
                if (outline != null)
                {
                    Matrix m = new Matrix();
                    m.Translate(position.X, position.Y);
                    m.Rotate(90 - angle);
                    m.Translate(-size / 2, 0);
                    outline.Transform(m);

                    if (brush != null)
                        graphics.FillPath(brush, outline);
                    if (pen != null)
                        graphics.DrawPath(pen, outline);

                    outline.Dispose();
                }

                // Decorations are stroked only (never filled), with the same transform as the
                // outline.
                GraphicsPath decoration = Obvebex.MindFusion.Diagramming.Shape.CreatePath(shape.Decorations, r, 0, false);
                if (decoration != null)
                {
                    Matrix m = new Matrix();
                    m.Translate(position.X, position.Y);
                    m.Rotate(90 - angle);
                    m.Translate(-size / 2, 0);
                    decoration.Transform(m);

                    if (pen != null)
                        graphics.DrawPath(pen, decoration);

                    decoration.Dispose();
                }
            }
            else
            {
                // get rotation angle
                float angle = 0, dist = 0;
                Convert.CartesianToPolar(segmentStart, position, ref angle, ref dist);

                GraphicsState state = graphics.Save();

                // k scales the pivot from the shape's 100-unit space to the actual size: with the
                // default pivot (50, 0) and size 5, the shape is shifted by (−2.5, 0), so its top
                // middle lands on the end point.
                float k = size / 100;
                graphics.TranslateTransform(position.X, position.Y);
                graphics.RotateTransform(90 - angle);

                graphics.TranslateTransform(-pivot.X * k, -pivot.Y * k);

                // The pen belongs to the caller, so a width of 0 is raised to 1 only for graphics
                // that can't draw zero-width pens, and the original width is put back afterwards.
                float penWidth = pen.Width;
                if (pen.Width == 0 && !graphics.SupportsPenWidth0())
                    pen.Width = 1;

                shape.Draw(graphics, brush, pen, shadow, 
                    new RectangleF(0, 0, size, size), 0);

                pen.Width = penWidth;
                // Restores the transform saved before the translations and rotation.
                graphics.Restore(state);
            }
        }

        /// <summary>
        /// Wrapper that resolves the link's own arrowhead brush. The link brush is used only when
        /// it is set and no shadow is being drawn; shadows always use the default brush.
        /// </summary>
        internal static void DrawArrowhead(IGraphics graphics, System.Drawing.Pen pen, Brush brush, System.Drawing.Brush defBrush,
            Shape shape, PointF position, PointF segmentStart, float size, bool shadow)
        {
            System.Drawing.Brush b2 = brush == null || shadow ? defBrush : brush.CreateGdiBrush(RectangleF.Empty);

            DrawArrowhead(graphics, pen, b2, shape, pivot, position, segmentStart, size, shadow);
            // Only a GDI brush created here is disposed; defBrush belongs to the caller.
            if (b2 != defBrush) b2.Dispose();
        }

        /// <summary>
        /// These checks fall back to the effective link brush when no arrowhead brush is set.
        /// </summary>
        private bool HeadShapeTransparent()
        {
            return BrushTransparent(HeadBrush ?? EffectiveBrush);
        }

        private bool BaseShapeTransparent()
        {
            return BrushTransparent(BaseBrush ?? EffectiveBrush);
        }

        private bool IntermediateShapeTransparent()
        {
            return BrushTransparent(IntermediateBrush ?? EffectiveBrush);
        }

        /// <summary>
        /// A missing brush counts as transparent, a non-solid brush never does, and a solid brush
        /// does only when its alpha is 0.
        /// </summary>
        private bool BrushTransparent(Brush brush)
        {
            if (brush == null) return true;
            SolidBrush sb = brush as SolidBrush;
            if (sb == null) return false;
            return sb.Color.A == 0;
        }

		/// <summary>
		/// Renders the item using the specified IGraphics interface.
		/// </summary>
		/// <param name="graphics">
		/// IGraphics interface that will perform the rendering operation.
		/// </param>
		/// <param name="options">
		/// Flags that specify various rendering options.
		/// </param>
        public override void Draw(IGraphics graphics, RenderOptions options)
        {
            // Items that shouldn't render (for example hidden ones) are skipped before any GDI
            // objects are created.
            if (!ShouldRender())
                return;
            
            System.Drawing.Brush brush = GetEffectiveBrush();            
            System.Drawing.Pen pen = GetEffectivePen(graphics);
            System.Drawing.Pen hpen = GetEffectiveHeadPen(graphics);

            // With CatchGdiPlusExceptions, any exception from drawing the segments is swallowed so
            // the rest of the diagram can still render.
            if (options.CatchGdiPlusExceptions)
            {
                try
                {
                    DrawLinkSegments(graphics, pen, brush, hpen, false, true);
                }
                catch {}
            }
            else
                DrawLinkSegments(graphics, pen, brush, hpen, false, true);
            
            // A fully custom-drawn link draws no text and no labels of its own.
            if (customDraw != CustomDraw.Full)
            {
                if (Text.Length > 0 && options.EnableText)
                    DrawText(graphics, options);

                if (labels != null && options.EnableText)
                {
                    foreach (LinkLabel label in labels)
                        label.Draw(graphics);
                }
            }

            // The pens' brushes were created for this call along with the pens, so they are
            // disposed together.
            if (hpen.Brush != null)
                hpen.Brush.Dispose();
            hpen.Dispose();

            if (pen.Brush != null)
                pen.Brush.Dispose();
            pen.Dispose();
            
            brush.Dispose();
        }

		/// <summary>
		/// Renders the item's shadow using the specified IGraphics interface.
		/// </summary>
		/// <param name="graphics">
		/// IGraphics interface that will perform the rendering operation.
		/// </param>
        /// <param name="options">
        /// Flags that specify various rendering options.
        /// </param>
        public override void DrawShadow(IGraphics graphics, RenderOptions options)
        {
            if (!ShouldRender())
                return;
            
            // Nothing is drawn when no shadow brush is in effect.
            Brush brush = EffectiveShadowBrush;

            if (brush != null)
            {
                RectangleF r = GetBounds();
                Brush temp = brush;

                // get solid color equal to the average 
                // color in the path gradient brush
                if (temp is PathGradientBrush)
                    temp = new SolidBrush(((PathGradientBrush)temp).SurroundingColor);

                // One GDI brush is shared by the fill and by both pens, so the line and the
                // arrowheads get the same shadow colour.
                System.Drawing.Brush gdi = temp.CreateGdiBrush(r);
            
                System.Drawing.Pen pen = GetEffectivePen(graphics);
                if (pen.Brush != null)
                    pen.Brush.Dispose();
                pen.Brush = gdi;

                System.Drawing.Pen hpen = GetEffectiveHeadPen(graphics);
                if (hpen.Brush != null)
                    hpen.Brush.Dispose();
                hpen.Brush = gdi;

                GraphicsState state = graphics.Save();
                // The shadow is the ordinary rendering shifted by the shadow offset inside a saved
                // graphics state.
                graphics.TranslateTransform(ShadowOffsetX, ShadowOffsetY);
                
                if (options.CatchGdiPlusExceptions)
                {
                    try
                    {
                        DrawLinkSegments(graphics, pen, gdi, hpen, true, true);
                    }
                    catch {}
                }
                else
                    DrawLinkSegments(graphics, pen, gdi, hpen, true, true);
                
                graphics.Restore(state);

                hpen.Dispose();
                pen.Dispose();
                gdi.Dispose();
            }
        }
        
        /// <summary>
        /// Draws the strings from textLayout, which UpdateText must have built for the current
        /// points and text.
        /// </summary>
        private void DrawText(IGraphics graphics, RenderOptions options)
        {
            // Below 100% zoom the text isn't drawn at all.
            if (options.Scale < 1)
                return;
            
            System.Drawing.Brush brush = GetEffectiveTextBrush();
            TextLayout tl = textLayout;
            
            for (int i = 0; i < tl.Strings.Count; i++)
            {
                string s = tl.Strings[i] as string;

                // Empty strings come from the Follow layout for segments where no character fits.
                if (s.Length == 0)
                    continue;
                
                bool strAreadyDrawn = false;

                RectangleF r = (RectangleF)tl.Rectangles[i];
                float a = (float)tl.Angles[i];

                // When an internal message is set, it replaces the first string, is re-measured,
                // and all later strings are skipped.
                if (!string.IsNullOrEmpty(RenderOptions.InternalMsg))
                {
                    if (i > 0)
                        break;
                    s = RenderOptions.InternalMsg;
                    r.Size = graphics.MeasureString(s, EffectiveFont, int.MaxValue, tl.textFormat);
                }

                GraphicsState state = null;
                // Rotated strings turn around their rectangle's location, which is the point the
                // layout computed for that text.
                if (a != 0.0f)
                {
                    state = graphics.Save();
                    graphics.TranslateTransform(r.X, r.Y);
                    graphics.RotateTransform(a);
                    graphics.TranslateTransform(-r.X, -r.Y);
                }

                // This style paints a background rectangle behind the text so that the line under
                // it doesn't show through.
                if (textStyle == LinkTextStyle.OverLongestSegment)
                {
                    // Fill white rectangle behind text for better readability
                    System.Drawing.Brush fBrush = Parent != null && options.EnableBackground ? 
                        Parent.EffectiveBackBrush.CreateGdiBrush(BoundsStorage, 0, 0) :
                        new System.Drawing.SolidBrush(Color.White);

                    // Centred text is anchored at its rectangle location, so the background is
                    // centred there and padded by one millimetre in each direction.
                    if (tl.textFormat.Alignment == StringAlignment.Center)
                    {
                        PointF t = r.Location;
                        SizeF tS = r.Size;
                        tS.Width += Constants.GetMillimeter(MeasureUnit);
                        tS.Height += Constants.GetMillimeter(MeasureUnit);

                        graphics.FillRectangle(fBrush, t.X - tS.Width / 2, t.Y - tS.Height / 2,
                            tS.Width, tS.Height);
                    }
                    else
                    {
                        // Near or Far text is drawn straight into its rectangle with the same
                        // format, so the later point-based draw is skipped.
                        graphics.FillRectangle(fBrush, r);
                        graphics.DrawString(s, EffectiveFont, brush, r, tl.textFormat);
                        strAreadyDrawn = true;
                    }

                    fBrush.Dispose();
                }

                // The text is wrapped as a hyperlink only when one is set and the render options
                // ask for hyperlinks.
                bool hlink = HyperLink != null && HyperLink != "" && 
                    options.HyperLinkStyle != HyperLinkStyle.None;
                if (hlink) 
                    graphics.BeginHyperLink(HyperLink, options.HyperLinkTarget);

                if (!strAreadyDrawn)
                    graphics.DrawString(s, EffectiveFont, brush, r.Location, tl.textFormat);

                if (hlink) 
                    graphics.EndHyperLink();

                if (state != null)
                    graphics.Restore(state);
            }
            
            brush.Dispose();
        }
        
        /// <summary>
        /// Renders the adjustment handles of the item 
        /// using the specified IGraphics interface.
        /// </summary>
        /// <param name="graphics">
        /// IGraphics interface that will perform the rendering operation.
        /// </param>
        public override void DrawHandles(IGraphics graphics, HandlesVisualStyle style, RenderOptions options)
        {
            // Invisible handles draw nothing, and Custom hands the drawing to the
            // DrawAdjustmentHandles event.
            if (handlesStyle == HandlesStyle.Invisible)
                return;
            
            if (handlesStyle == HandlesStyle.Custom)
            {
                if (Parent != null)
                    Parent.RaiseDrawAdjustmentHandles(graphics, this);
                return;
            }

            // DashFrame first draws the link again with a dashed pen and a transparent fill, then
            // falls through to draw the square handles as well.
            if (handlesStyle == HandlesStyle.DashFrame)
            {
                System.Drawing.Brush invBrush = new System.Drawing.SolidBrush(Color.Transparent);
                System.Drawing.Pen dashPen = style.DashPen.CreateGdiPen(graphics);
                dashPen.DashStyle = DashStyle.Dash;
                try
                {
                    DrawLinkSegments(graphics, dashPen, invBrush, dashPen, false, false);
                }
                catch (Exception)
                {
                    // A failure while drawing the dashed frame is caught and followed by a garbage
                    // collection instead of stopping the handle drawing.
                    Utilities.CollectGarbage();
                }
                
                invBrush.Dispose();
                dashPen.Dispose();
            }

            System.Drawing.Pen pen = style.HandlePen.CreateGdiPen(graphics);
            // Handle size comes from the diagram, or is one millimetre for a link without a
            // diagram.
            float msize = (Parent != null) ? Parent.AdjustmentHandlesSize :
                Constants.GetMillimeter(MeasureUnit);

            for (int i = 0; i < points.Count; i++)
            {
                // A square of side msize is centred on every control point, and the shape strategy
                // decides how each handle looks.
                RectangleF r = RectangleF.FromLTRB(
                    points[i].X - msize / 2, points[i].Y - msize / 2,
                    points[i].X + msize / 2, points[i].Y + msize / 2);

                System.Drawing.Brush b = style.HandleBrush.CreateGdiBrush(r);
                ShapeImpl.DrawHandle(graphics, b, pen, r, i);
                b.Dispose();
            }

            pen.Dispose();
        }
        
        /// <summary>
        /// Returns the bounding rectangle of an item you need to repaint
        /// in order to completely redraw the item.
        /// </summary>
        /// <param name="includeConnected">
        /// Whether to include items, related to this item, 
        /// e.g. labels, captions, ports, pins, etc.
        /// </param>
        /// <returns>The repaint rectangle of the item.</returns>
        public override RectangleF GetRepaintRect(bool includeConnected)
        {
            // Inflates the bounds so that text and arrowheads drawn past the path are repainted
            // too. E.g. head 5, base 3, text 40×10 and pen width 1 give dX = 41 and dY = 11.
            RectangleF r = GetBounds();

            float d1 = Math.Max(headShapeSize, baseShapeSize);
            float dX = Math.Max(textSize.Width, d1) + EffectivePenWidth;
            float dY = Math.Max(textSize.Height, d1) + EffectivePenWidth;
            r.Inflate(dX, dY);

            // The shadow extends the rectangle only when its offset reaches beyond the inflation
            // already applied.
            if (Math.Abs(ShadowOffsetX) > dX || Math.Abs(ShadowOffsetY) > dY)
                InternalUtils.AddToRect(ref r, ShadowOffsetX, ShadowOffsetY);
            
            if (SubordinateGroup != null && includeConnected)
                r = InternalUtils.UnionRects(r, SubordinateGroup.GetRepaintRect());

            // Labels can be placed anywhere, so each one's layout rectangle is added.
            if (labels != null)
            {
                foreach (LinkLabel l in labels)
                    r = RectangleF.Union(r, l.GetLayoutRect());
            }

            return r;
        }
        #endregion

		/// <summary>
		/// A null node makes the origin dangling on the dummy node; the connection point is created
		/// at the node's centre.
		/// </summary>
		internal void SetupOriginConnection(DiagramNode value)
		{
			DiagramNode org = value == null ? GetDummyNode() : value;
			SetupOriginConnection(
				org.CreateConnectionPoint(this, org.GetCenter(), false));
		}
		
		internal void SetupDestConnection(DiagramNode value)
		{
			DiagramNode dest = value != null ? value : GetDummyNode();
			SetupDestConnection(
				dest.CreateConnectionPoint(this, dest.GetCenter(), true));
		}

		/// <summary>
		/// Swaps the origin connection. Standalone links (not yet part of the diagram) don't touch
		/// the nodes' link lists; otherwise the link leaves the old node and joins the new one.
		/// </summary>
		internal void SetupOriginConnection(ConnectionPoint connectionPoint)
		{
			ConnectionPoint old = orgnConnectionPoint;
			orgnConnectionPoint = connectionPoint;
			if (!Standalone)
			{
				if (old != null) 
                {
                    old.RemoveLinkFromNode();
                    OnNodeChanged();
                }
				orgnConnectionPoint.AddLinkToNode();
			}
		}
		
		internal void SetupDestConnection(ConnectionPoint connectionPoint)
		{
			ConnectionPoint old = destConnectionPoint;
			destConnectionPoint = connectionPoint;
			if (!Standalone)
			{
				if (old != null) 
                {
                    old.RemoveLinkFromNode();
                    OnNodeChanged();
                }
				destConnectionPoint.AddLinkToNode();
			}
		}

        /// <summary>
        /// With container nodes in use, the z-order depends on which nodes links connect, so it is
        /// invalidated.
        /// </summary>
        private void OnNodeChanged()
        {
            if (ContainerNode.UsingContainerNodes && Parent != null)
                Parent.InvalidateZOrder();
        }

		/// <summary>
		/// Tests whether the item contains the specified point.
		/// </summary>
		/// <param name="point">
		/// The point to test.
		/// </param>
		/// <returns>
		/// True if the item contains the specified point, 
		/// otherwise false.
		/// </returns>
        public override bool ContainsPoint(PointF point)
        {
            // The diagram's LinkHitDistance wins when set; otherwise two thirds of the unit's line
            // hit-test distance is used.
            float threshold = -1f;
            
            if (Parent != null && Parent.LinkHitDistance != 0f)
                threshold = Parent.LinkHitDistance;
            else
                threshold = Constants.GetLineHitTest(MeasureUnit) * 2 / 3;

            return ContainsPoint(point, threshold);
        }
        
        /// <summary>
        /// Tests whether the item contains the specified point.
        /// </summary>
        /// <param name="point">The point to test.</param>
        /// <param name="threshold">Precision distance, in measurement units.</param>
        /// <returns>True if the item contains the specified point, otherwise false.</returns>
        public override bool ContainsPoint(PointF point, float threshold)
        {
            RectangleF r = GetBounds();
            float hit = Constants.GetLineHitTest(MeasureUnit) / 2;
            float th = threshold;

            // Labels are tested first, so clicking a label far from the path still hits the link.
            if (LabelFromPoint(point) != null)
                return true;
            
            // Quick reject against the bounds inflated by half the hit distance before the exact
            // distance from the shape strategy.
            r.Inflate(hit, hit);
            if (!Utilities.PointInRect(point, r))
                return false;
            
            if (ShapeImpl.DistanceToLink(this, point) < th)
                return true;

            return false;
        }

		/// <summary>
		/// Whether the link touches a rectangle: bounds tests first, then any flattened path vertex
		/// inside it, then every path segment against the four edges of the rectangle.
		/// </summary>
		internal override bool Intersects(RectangleF rect)
		{
            RectangleF r = GetBounds();
            if (!r.IntersectsWith(rect))
                return false;
            if (rect.Contains(r))
                return true;
                
			PointF[] pts = ConvertToPolyline();
            foreach (PointF t in pts)
                if (rect.Contains(t)) return true;
			
			PointF[] rpts = new PointF[] { 
				new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
                new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) };

			// The edges run corner to corner, wrapping from the last corner back to the first with
			// (j + 1) % 4.
			for (int i = 0, last = pts.Length - 1; i < last; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    PointF a = pts[i];
                    PointF b = pts[i + 1];
                    PointF c = rpts[j];
                    PointF d = rpts[(j + 1) % 4];

                    if (Utilities.Intersect(a, b, c, d)) 
                        return true;
                }
            }
            
			return false;
		}

        /// <summary>
        /// Flattened path from the shape strategy, e.g. Bezier curves sampled into line segments.
        /// </summary>
        internal PointF[] ConvertToPolyline()
        {
            return ShapeImpl.ConvertToPolyline(this);
        }

        internal PointCollection SegmentToPolyline(int segmNum)
        {
            return ShapeImpl.ConvertSegmentToPolyline(this, segmNum);
        }
        
		/// <summary>
		/// Test whether the specified point is located within an adjustment handle of this item.
		/// </summary>
		/// <param name="point">
		/// The point to test.
		/// </param>
		/// <returns>
		/// AdjustmentHandle instance if the point is located within one of the item's 
		/// adjustment handles, otherwise null.
		/// </returns>
        public override AdjustmentHandle HitTestHandle(PointF point)
        {
			// Returns null for a link without a diagram, and asks the HitTestAdjustmentHandles
			// event when handles are custom.
			if (Parent == null)
				return null;
				
			if (handlesStyle == HandlesStyle.Custom)
				return Parent.RaiseHitTestAdjustmentHandles(this, point);
                
            // The end handle is tested before the start handle, so when both ends coincide the end
            // is grabbed.
            if (CanMoveEnd() && PointInHandle(point, points.Count - 1))
                return new LinkAdjustmentHandle(points.Count - 1);

            if (CanMoveStart() && PointInHandle(point, 0))
                return new LinkAdjustmentHandle(0);

            for (int i = 1; i < points.Count - 1; i++)
            {
                if (PointInHandle(point, i))
                    return new LinkAdjustmentHandle(i);
            }

            return null;
        }

        /// <summary>
        /// Square hit area of side AdjustmentHandlesSize plus the diagram's TouchThreshold, centred
        /// on the point.
        /// </summary>
        private bool PointInHandle(PointF point, int index)
        {
            float size = Parent.AdjustmentHandlesSize + Parent.TouchThreshold;
            
            PointF pt = points[index];
            return Math.Abs(pt.X - point.X) <= size / 2 && Math.Abs(pt.Y - point.Y) <= size / 2;
        }
        
        /// <summary>
        /// An end inside a folded container can't be moved, whatever allowMoveStart says.
        /// </summary>
        private bool CanMoveStart()
        {
            ContainerNode cn = ContainerNode.GetContainer(Origin);
            if (cn != null && cn.Folded)
                return false;

            return allowMoveStart;
        }
        
        private bool CanMoveEnd()
        {
            ContainerNode cn = ContainerNode.GetContainer(Destination);
            if (cn != null && cn.Folded)
                return false;

            return allowMoveEnd;
        }
        
		/// <summary>
		/// Calculate the intersection between the link and the node(s) it is connected to.
		/// </summary>
        public void UpdateIntersections()
        {
            // Ends attached to anchors keep their positions; when both are anchored nothing
            // changes.
            if (originAnchor > -1 && destinationAnchor > -1)
                return;

            // Free ends first go to the connection's initial point, then are clipped below.
            if (originAnchor == -1)
                points[0] = ptOrg = orgnConnectionPoint.GetInitialPoint();
            if (destinationAnchor == -1)
                points[points.Count - 1] = ptEnd = destConnectionPoint.GetInitialPoint();            
            
            if (!orgnConnectionPoint.NodesIntersect(destConnectionPoint))
            {
                // Related points are updated before clipping, so each end is clipped against its
                // current neighbour (points[1] or the point before the last).
                ShapeImpl.UpdateRelatedToEndPoints(this);

                if (originAnchor == -1)
                    points[0] = ptOrg = orgnConnectionPoint.GetIntersection(ptOrg, points[1]);
                if (destinationAnchor == -1)
                    points[points.Count - 1] = ptEnd = 
                        destConnectionPoint.GetIntersection(ptEnd, points[points.Count - 2]);
            }

            ShapeImpl.UpdateRelatedToEndPoints(this);

            // Saves the relative positions, refreshes attached items, crossings and text.
            OnShapeChanged(true, false, true);
        }

		/// <summary>
		/// Returns the bounding rectangle of the item, taking into account its rotation angle.
		/// </summary>
		/// <returns>
		/// The bounding rectangle of the item, taking into account its rotation angle.
		/// </returns>
        public override RectangleF GetBounds()
        {
            // The bounds include the stroke thickness; the overload below lets callers leave it
            // out.
            return ShapeImpl.GetBounds(this, true);
        }

        public RectangleF GetBounds(bool withStrokeThickness)
        {
            return ShapeImpl.GetBounds(this, withStrokeThickness);
        }

        /// <summary>
        /// Returns the rotated bounding rectangle of the item.
        /// </summary>
        /// <returns>The rotated bounding rectangle.</returns>
        public override RectangleF GetRotatedBounds()
        {
            // Links aren't rotated, so the rotated bounds are just the ordinary bounds.
            return GetBounds();
        }

        internal override CursorHint GetCannotDropCursor()
        {
            return CursorHint.DisallowLink;
        }

        internal override CursorHint GetCanDropCursor()
        {
            return CursorHint.AllowLink;
        }
        #region Routing
        /// <summary>
        /// Applies auto routing using current linkRouter.
        /// </summary>
        public bool Route()
        {
            // Routes regardless of AutoRoute (force) and without checking for a self-loop; returns
            // the router's result.
            return DoRoute(true, false);
        }

        internal void DoRoute()
        {
            // Self-loops are never routed through this entry point.
            if (IsReflexive())
                return;

            DoRoute(false, orgnConnectionPoint, destConnectionPoint, false);
        }

        /// <summary>
        /// Assigns anchors before routing. Reassign re-picks both ends; Keep re-picks only the end
        /// being created or dragged, starting from the current control point.
        /// </summary>
        internal void InitRoute(RoutingOptions options, bool nowCreating,
            ConnectionPoint originConnection, ConnectionPoint destConnection)
        {
            if (originConnection == null || destConnection == null)
                return;

            bool changeStart = false;
            bool changeEnd = false;
            PointF start, end;
            // start and end are the border points facing each other (or chosen outline points for
            // overlapping nodes).
            GetNodeBorderPoints(true, originConnection, destConnection, out start, out end);

            if (options.Anchoring == Anchoring.Reassign)
            {
                changeStart = true;
                changeEnd = true;
            }

            if (options.Anchoring == Anchoring.Keep)
            {
                LinkAdjustmentHandle handle = modifyHandle as LinkAdjustmentHandle;
                if (nowCreating)
                {
                    // While creating, the origin is re-picked only if it has no anchor yet, and
                    // the end always is, from the current last control point.
                    changeStart = originAnchor == -1;
                    changeEnd = true;
                    if (changeEnd)
                        end = ControlPoints[ControlPoints.Count - 1];
                }
                // While modifying, only the end under the dragged handle is re-picked.
                if (modifying)
                {
                    changeStart = handle != null && handle.PointIndex == 0;
                    if (changeStart)
                        start = ControlPoints[0];
                    changeEnd = handle != null && handle.PointIndex == ControlPoints.Count - 1;
                    if (changeEnd)
                        end = ControlPoints[ControlPoints.Count - 1];
                }
            }

            if (changeStart)
            {
                int sNearest = -1;
                // Each changed end snaps to the nearest anchor of its connection, and the anchor
                // index is recorded through SetOrgnAnchor/SetDestAnchor.
                StartPoint = originConnection.NearestAnchorPoint(start, ref sNearest);
                SetOrgnAnchor(sNearest);

            }
            if (changeEnd)
            {
                int dNearest = -1;
                EndPoint = destConnection.NearestAnchorPoint(end, ref dNearest);
                SetDestAnchor(dNearest);
            }
        }

        internal bool DoRoute(bool force, bool checkReflexive)
        {
            if (checkReflexive && IsReflexive()) return false;
            return DoRoute(force, orgnConnectionPoint, destConnectionPoint, false);
        }

        /// <summary>
        /// Central routing entry. force bypasses AutoRoute; the diagram can suppress routing for a
        /// while or defer it.
        /// </summary>
        internal bool DoRoute(bool force, ConnectionPoint originConnection, 
            ConnectionPoint destConnection, bool nowCreating)
        {
            if (!force)
            {
                if (!autoRoute)
                    return false;
            }

            if (Parent == null || Parent.DontRouteForAwhile)
                return false;

            // While the router is suspended, the request is queued on the diagram and counted as a
            // success.
            if (Parent.LinkRouterSuspended)
            {
                Parent.DeferRouteLink(this, originConnection, destConnection, nowCreating);
                return true;
            }
            
            ILinkRouter router = Parent.LinkRouter;
            // The diagram's router does the actual work; through the Routable interface it calls
            // back into CreateRouteDescriptor and ApplyRoute.
            return router.RouteLink(this, originConnection, destConnection, nowCreating);
        }

        internal void RaiseRouted()
        {
            if (Parent != null) Parent.RaiseLinkRouted(this);
        }

        /// <summary>
        /// The interface version always uses the current connections and passes no obstacle list.
        /// </summary>
        Obvebex.MindFusion.Layout.RouteDescriptor Routable.CreateRouteDescriptor()
        {
            return CreateRouteDescriptor(orgnConnectionPoint, destConnectionPoint, false, null);
        }

        /// <summary>
        /// Extends the layout descriptor with the two connection points, so that ApplyRoute can get
        /// back which connections the route was computed for.
        /// </summary>
        class RouteDescriptor : Obvebex.MindFusion.Layout.RouteDescriptor
        {
            internal ConnectionPoint originConnection;
            internal ConnectionPoint destConnection;

            public RouteDescriptor(RoutingGrid routingGrid, RoutingOptions routingOptions,
                RectangleF routeBounds, Point start, int oNearest, Point end, int dNearest, 
                RouteHeuristics routeHeuristics, ConnectionPoint originConnection, ConnectionPoint destConnection)
            {
                this.routingGrid = routingGrid;
                this.routingOptions = routingOptions;
                this.routeBounds = routeBounds;
                this.start = start;
                this.oNearest = oNearest;
                this.end = end;
                this.dNearest = dNearest;
                this.routeHeuristics = routeHeuristics;

                this.originConnection = originConnection;
                this.destConnection = destConnection;
            }
        }

        /// <summary>
        /// Builds the routing workspace: a grid-aligned rectangle around both ends and nodes, with
        /// the start and end converted to grid cells. It returns null when both fall in the same
        /// cell, as there is nothing to route.
        /// </summary>
        internal Obvebex.MindFusion.Layout.RouteDescriptor CreateRouteDescriptor(ConnectionPoint originConnection, ConnectionPoint destConnection, 
            bool nowCreating, DiagramItemCollection obstacles)
        {
            float GridSize = Parent.RoutingOptions.GridSize;
            PointF start = points[0];
            PointF end = points[points.Count - 1];

            // Starts from the union of both obstacle rectangles and the rectangle spanned by the
            // two end points.
            RectangleF originBounds = originConnection.GetObstacleRect();
            originBounds = InternalUtils.UnionRects(originBounds,
                destConnection.GetObstacleRect());
            originBounds = RectangleF.Union(originBounds, 
                Utilities.NormalizeRect(RectangleF.FromLTRB(start.X, start.Y, end.X, end.Y)));
            
            // make space for routing when nodes and/or points are too close
            if (originBounds.Width < GridSize * 4)
                originBounds.Inflate(GridSize * 4, 0);
            if (originBounds.Height < GridSize * 4)
                originBounds.Inflate(0, GridSize * 4);
            // Inflate adds the full width and height on each side, tripling the area: e.g. 100×40
            // becomes 300×120.
            originBounds.Inflate(originBounds.Width, originBounds.Height);

            float endpoints = Parent.RoutingOptions.EndPointsOffset;
            // Adds EndPointsOffset cells on every side to leave room for the stubs that push the
            // ends away from the nodes.
            originBounds.Inflate(endpoints * GridSize, endpoints * GridSize);

            // Snaps the area outwards to whole grid cells. E.g. with grid 4, left 13.5 becomes 12
            // and right 30 becomes 32 (floor, then one extra cell).
            originBounds = RectangleF.FromLTRB(
                ((float)Math.Floor(originBounds.Left / GridSize)) * GridSize,
                ((float)Math.Floor(originBounds.Top / GridSize)) * GridSize,
                ((float)Math.Floor(originBounds.Right / GridSize)) * GridSize + GridSize,
                ((float)Math.Floor(originBounds.Bottom / GridSize)) * GridSize + GridSize);

            int oNearest = 0, dNearest = 0;

            // Moves start and end onto the node sides and out by the end offset before they are
            // converted to cells.
            RouteGetEndPoints(ref start, ref end, ref oNearest, ref dNearest,
                originConnection, destConnection, nowCreating);

            // translate start and end to rounded coordinates workspace
            Point rStart = new Point(
                (int)((start.X - originBounds.X) / GridSize),
                (int)((start.Y - originBounds.Y) / GridSize));
            Point rEnd = new Point(
                (int)((end.X - originBounds.X) / GridSize),
                (int)((end.Y - originBounds.Y) / GridSize));

            if (rStart.X == rEnd.X && rStart.Y == rEnd.Y)
                return null;
            
            // Column and row counts of the grid that the router allocates for this link.
            int cols = (int)(originBounds.Width / GridSize);
            int rows = (int)(originBounds.Height / GridSize);

            RoutingGrid rg = Parent.RoutingGrid;
            rg.Allocate(cols, rows, originBounds, this, obstacles);

            // With more than 90000 cells (e.g. 300×300) and DontOptimizeLongRoutes set, the
            // cheaper DistSquare heuristic replaces the configured one.
            RouteHeuristics rh = (cols * rows > 90000 && Parent.RoutingOptions.DontOptimizeLongRoutes) ?
                RoutingOptions.DistSquare : Parent.RoutingOptions.RouteHeuristics;

            return new RouteDescriptor(rg, Parent.RoutingOptions, originBounds, 
                rStart, oNearest, rEnd, dNearest, rh, originConnection, destConnection);
        }
        
        private void RouteGetEndPoints(ref PointF startPoint, ref PointF endPoint, 
            ref int oNearest, ref int dNearest, ConnectionPoint originConnection, 
            ConnectionPoint destConnection, bool nowCreating)
        {
            // With Anchoring.Ignore the given ends are used as they are.
            if (Parent.RoutingOptions.Anchoring == Anchoring.Ignore)
            {
            }
            else
            {
                // During creation or with Reassign the ends are first moved to the node borders
                // (without retaining the form) and read back from the points.
                if (nowCreating || Parent.RoutingOptions.Anchoring == Anchoring.Reassign)
                {
                    PutEndPointsAtNodeBorders(true, false,
                        originConnection, destConnection);

                    startPoint = points[0];
                    endPoint = points[points.Count - 1];
                }
            }

            float GridSize = Parent.RoutingOptions.GridSize;

            PointF[] pr = new PointF[4];

            PointF start = startPoint;
            RectangleF orgRect = originConnection.GetObstacleRect();
            // pr receives the projections of the start onto the four sides of the origin's
            // obstacle rectangle; the dirs table below fixes their order as up, down, right, left.
            InternalUtils.GetProjections(startPoint, orgRect, pr);

            PointF[] pr1 = new PointF[4];
            PointF end = endPoint;
            RectangleF dstRect = destConnection.GetObstacleRect();
            InternalUtils.GetProjections(endPoint, dstRect, pr1);

            int count = pr.Length;
            // A horizontal start orientation limits the search to indices 2 and 3 (right and
            // left); a vertical one limits it to 0 and 1 by cutting count to 2.
            if (Parent.RoutingOptions.StartOrientation == Orientation.Horizontal)
            {
                oNearest = 2;
            }
            else if (Parent.RoutingOptions.StartOrientation == Orientation.Vertical)
            {
                count = 2;
            }

            // Picks the side projection closest to the start by Manhattan distance.
            for (int i = oNearest + 1; i < count; i++)
            {
                if (Math.Abs(pr[i].X - start.X) + Math.Abs(pr[i].Y - start.Y) <
                    Math.Abs(pr[oNearest].X - start.X) + Math.Abs(pr[oNearest].Y - start.Y))
                    oNearest = i;
            }

            count = pr1.Length;
            if (Parent.RoutingOptions.EndOrientation == Orientation.Horizontal)
            {
                dNearest = 2;
            }
            else if (Parent.RoutingOptions.EndOrientation == Orientation.Vertical)
            {
                count = 2;
            }

            for (int i = dNearest + 1; i < count; i++)
            {
                if (Math.Abs(pr1[i].X - end.X) + Math.Abs(pr1[i].Y - end.Y) <
                    Math.Abs(pr1[dNearest].X - end.X) + Math.Abs(pr1[dNearest].Y - end.Y))
                    dNearest = i;
            }

            startPoint = pr[oNearest];
            endPoint = pr1[dNearest];

            // Offsets per side index: 0 up, 1 down, 2 right, 3 left.
            float[,] dirs = new float[,]{{0,-1},{0,1},{1,0},{-1,0}};
            // Each end moves (EndPointsOffset+1) cells along its side's direction: e.g. grid 4 and
            // offset 1 give 8 units.
            startPoint.X += dirs[oNearest, 0] * GridSize * (Parent.RoutingOptions.EndPointsOffset + 1);
            startPoint.Y += dirs[oNearest, 1] * GridSize * (Parent.RoutingOptions.EndPointsOffset + 1);
            endPoint.X += dirs[dNearest, 0] * GridSize * (Parent.RoutingOptions.EndPointsOffset + 1);
            endPoint.Y += dirs[dNearest, 1] * GridSize * (Parent.RoutingOptions.EndPointsOffset + 1);
        }

        /// <summary>
        /// Target while creating with routing: an existing destination wins, then the current
        /// target, then the node under the point, or the Dummy node.
        /// </summary>
        private ConnectionPoint RouteGetTarget(PointF point)
        {
            if (destConnectionPoint != null)
                return destConnectionPoint;
            if (targetConnection != null)
                return targetConnection;

            DiagramNode node = Parent.GetNodeAt(point);
            if (node == null) node = Parent.Dummy;
            return node.CreateConnectionPoint(this, point, true);
        }

        /// <summary>
        /// Creates a fresh connection point on the same node as the given connection (or on the
        /// Dummy), so that the dragged end can move along that node.
        /// </summary>
        private ConnectionPoint RouteGetTarget(ConnectionPoint connection, PointF point, bool incoming)
        {
            DiagramNode node = connection != null ? connection.Node : Parent.Dummy;
            return node.CreateConnectionPoint(this, point, incoming);
        }
        
        /// <summary>
        /// Picks end points for nodes that overlap, where a straight border clip doesn't work. Rays
        /// are cast left/right and up/down from each end to the node outline, and the best pair is
        /// chosen by distance.
        /// </summary>
        private void ChooseRouteOutlinePoints(ConnectionPoint originConnection, 
            ConnectionPoint destConnection, ref PointF start, ref PointF end)
        {
            if (Parent == null) return;
            RoutingOptions options = Parent.RoutingOptions;

            DiagramNode orgn = originConnection.Node;
            DiagramNode dest = destConnection.Node;

            bool self = originConnection.SameNode(destConnection);

            // Auto orientation tries all four directions; a fixed orientation tries only the two
            // along that axis.
            int oCount = options.StartOrientation == Orientation.Auto ? 4 : 2;
            int dCount = options.EndOrientation == Orientation.Auto ? 4 : 2;

            PointF[] orgIntr = new PointF[oCount];
            PointF[] dstIntr = new PointF[dCount];

            int oi = 0, di = 0;

            if (options.StartOrientation != Orientation.Vertical)
            {
                // Rays of twice the node's width or height are long enough to leave the node, so
                // GetIntersection returns a point on its outline.
                orgIntr[oi++] = originConnection.GetIntersection(start, new PointF(start.X - 2 * orgn.Bounds.Width, start.Y));
                orgIntr[oi++] = originConnection.GetIntersection(start, new PointF(start.X + 2 * orgn.Bounds.Width, start.Y));
            }

            if (options.StartOrientation != Orientation.Horizontal)
            {
                orgIntr[oi++] = originConnection.GetIntersection(start, new PointF(start.X, start.Y - 2 * orgn.Bounds.Height));
                orgIntr[oi] = originConnection.GetIntersection(start, new PointF(start.X, start.Y + 2 * orgn.Bounds.Height));
            }

            if (options.EndOrientation != Orientation.Vertical)
            {
                dstIntr[di++] = dstIntr[1] = destConnection.GetIntersection(end, new PointF(end.X - 2 * dest.Bounds.Width, end.Y));
                dstIntr[di++] = destConnection.GetIntersection(end, new PointF(end.X + 2 * dest.Bounds.Width, end.Y));
            }

            if (options.EndOrientation != Orientation.Horizontal)
            {
                dstIntr[di++] = destConnection.GetIntersection(end, new PointF(end.X, end.Y - 2 * dest.Bounds.Height));
                dstIntr[di] = destConnection.GetIntersection(end, new PointF(end.X, end.Y + 2 * dest.Bounds.Height));
            }
            
            // Default when no pair qualifies: the first candidate at each end.
            start = orgIntr[0];
            end = dstIntr[0];

            float minDist = float.MaxValue;
            for (int a = 0; a < oCount; a++)
            {
                // Except for self-loops, a candidate inside the other node is useless and skipped.
                if (!self && dest.ContainsPoint(orgIntr[a])) continue;
                for (int b = 0; b < dCount; b++)
                {
                    if (!self && orgn.ContainsPoint(dstIntr[b])) 
                        continue;

                    float dist = Utilities.Distance(orgIntr[a], dstIntr[b]);
                    // Pairs closer than two grid cells leave no room for a route and are skipped.
                    if (dist < 2 * options.GridSize) 
                        continue;
                    // Pairs whose ray indices differ have their distance tripled, which favours
                    // pairs leaving in the same ray order. E.g. a distance of 10 counts as 30 when
                    // a and b differ.
                    if (a != b) dist *= 3;
                    if (dist < minDist)
                    {
                        minDist = dist;
                        start = orgIntr[a];
                        end = dstIntr[b];
                    }
                }
            }
        }

        /// <summary>
        /// Turns the router's grid cells into control points. A null route means routing failed and
        /// the link is reduced to a simple default shape; the final points are also copied to
        /// resultPoints when it is given.
        /// </summary>
        void Routable.ApplyRoute(List<Point> routePoints, 
            Obvebex.MindFusion.Layout.RouteDescriptor routeDescriptor, PointList resultPoints)
        {
            if (routePoints != null)
            {
                RouteDescriptor rd = routeDescriptor as RouteDescriptor;
                ConnectionPoint originConnection = rd.originConnection;
                ConnectionPoint destConnection = rd.destConnection;

                RectangleF r = rd.routeBounds;
                float GridSize = rd.routingOptions.GridSize;
                
                PointF start = points[0];
                PointF end = points[points.Count - 1];

                // take care of links than need three segments to route
                if ((shape == LinkShape.Cascading) && (routePoints.Count == 2) &&
                    start.X != end.X && start.Y != end.Y)
                {
                    Point s0 = routePoints[0], 
                        sN = routePoints[routePoints.Count - 1];
                    if ((s0.X == sN.X) || (s0.Y == sN.Y))
                    {
                        Point mid = new Point((s0.X + sN.X) / 2, (s0.Y + sN.Y) / 2);
                        routePoints.Insert(1, mid);
                        routePoints.Insert(1, mid);
                    }
                }

                // A new collection with one point per route cell; the real start and end replace
                // the first and last cells.
                points = new PointCollection(routePoints.Count);
                points[0] = start;
                points[points.Count - 1] = end;

                // The route runs from end to start, so cell index k becomes point Count−k−1.
                int index = routePoints.Count - 1;

                // routePoints are in reverse order from end to start
                index -= 1;
                while (index > 0)
                {
                    Point pt = routePoints[index];
                    PointF pNew = new PointF(0, 0);
                    // Cells map to their centres: e.g. area left 100, grid 4, column 3 gives 100 +
                    // 12 + 2 = 114.
                    pNew.X = r.X + (pt.X * GridSize) + GridSize / 2;
                    pNew.Y = r.Y + (pt.Y * GridSize) + GridSize / 2;

                    // The point next to the end lines up with the end along the axis it shares
                    // with the end cell, so the last segment stays straight.
                    if (index == 1)
                    {
                        // align to end
                        if (pt.Y == routePoints[0].Y)
                            pNew.Y = end.Y;
                        else 
                            pNew.X = end.X;
                    }
                    
                    // Likewise, the point next to the start lines up with the start.
                    if (index == routePoints.Count - 2)
                    {
                        // align to start
                        if (pt.Y == routePoints[routePoints.Count - 1].Y)
                            pNew.Y = start.Y;
                        else 
                            pNew.X = start.X;

                        // The first segment's orientation sets cascadeStartHorizontal: it is
                        // horizontal when the adjacent point didn't take the start's X.
                        if (shape == LinkShape.Cascading)
                            cascadeStartHorizontal = !(pNew.X == start.X);
                    }

                    points[routePoints.Count - index - 1] = pNew;
                    index--;
                }

                // A two-point cascading result gets a corner point, so the link keeps its right
                // angle.
                if ((shape == LinkShape.Cascading) && (points.Count == 2))
                {
                    start = points[0];
                    end = points[points.Count - 1];
                    PointF mid = start;
                    if (cascadeStartHorizontal) mid.X = end.X;
                    else mid.Y = end.Y;
                    points.Insert(1, mid);
                }

                // For polylines that needn't be fully orthogonal, an inner point is removed
                // wherever the straight line across it is free of other items.
                if (shape == LinkShape.Polyline && Parent.RoutingOptions.PolylineRouting != PolylineRouting.AllOrthogonal)
                {
                    index = 0;
                    while (index < points.Count - 2)
                    {
                        start = points[index];
                        end = points[index + 2];
                        
                        DiagramItem intrsctr = Parent.ItemIntersectedBy(start, end,
                            originConnection.Node, destConnection.Node);
                        if (intrsctr == null)
                        {
                            // EndSegmentsOrthogonal keeps the first and last segments instead of
                            // removing them, moving their inner point to NodeVicinitySize from the
                            // end along the old segment when that shortcut is free.
                            if (Parent.RoutingOptions.PolylineRouting == PolylineRouting.EndSegmentsOrthogonal)
                            {
                                // try to make last segment orthogonal
                                if (index == 0)
                                {                            
                                    float nodeVicinitySize = Parent.RoutingOptions.NodeVicinitySize;
                                    
                                    // try to make orthogonal first segment
                                    float dist = 0, ang = 0;
                                    PointF cand = PointF.Empty;
                                    
                                    Convert.CartesianToPolar(start, points[index + 1], ref ang, ref dist);
                                    if (nodeVicinitySize < dist)
                                    {
                                        Convert.PolarToCartesian(start, ang, nodeVicinitySize, ref cand);
                                        DiagramItem i = Parent.ItemIntersectedBy(cand, end,
                                            originConnection.Node, destConnection.Node);
                                        if (i == null)
                                            points[index + 1] = cand;
                                    }

                                    index++;
                                }
                                else if (index + 2 == points.Count - 1)
                                {                            
                                    float nodeVicinitySize = Parent.RoutingOptions.NodeVicinitySize;

                                    // try to make orthogonal last segment
                                    float dist = 0, ang = 0;
                                    PointF cand = PointF.Empty;

                                    Convert.CartesianToPolar(end, points[index + 1], ref ang, ref dist);
                                    if (nodeVicinitySize < dist)
                                    {
                                        Convert.PolarToCartesian(end, ang, nodeVicinitySize, ref cand);
                                        DiagramItem i = Parent.ItemIntersectedBy(start, cand,
                                            originConnection.Node, destConnection.Node);
                                        if (i == null)
                                            points[index + 1] = cand;
                                    }
                                    index++;
                                }
                                else points.RemoveAt(index + 1);
                            }
                            else points.RemoveAt(index + 1);
                        }
                        else index++;
                    }
                }

                // Bezier links get the routed polyline turned into curve control points.
                if (shape == LinkShape.Bezier)
                    points = InternalUtils.ConvertPolylineToBezier(points);
            }
            else
            {
                // Without a route, inner points are removed until only the shape's minimum remains
                // (2 points, or 4 for cascading and Bezier), then the points are spread towards
                // the end again.
                int minCount = 2;
                if (shape == LinkShape.Cascading)
                    minCount = 4;
                else if (shape == LinkShape.Bezier)
                    minCount = 4;
                if (shape == LinkShape.Cascading)
                    cascadeOrientation = Orientation.Auto;
                while (points.Count > minCount)
                    points.RemoveAt(1);
                UpdatePoints(points[points.Count - 1]);
            }

            if (resultPoints != null)
                resultPoints.AddRange(points);
        }
        #endregion Routing
                
        /// <summary>
        /// Drops cached branch and crossing data for this link and for every other link whose
        /// drawing could change inside invalidRect, so that GetCrossings and GetBranchPoints
        /// recompute them on the next paint.
        /// </summary>
        internal void ResetCrossings(RectangleF invalidRect)
        {
            if (Parent == null)
                return;

            // The branch and merge indicators cache branch points on each link, so every link near
            // the area (inflated by one pixel) loses its cache.
            if (Parent.LinkBranchIndicator != BranchIndicator.None ||
                Parent.LinkMergeIndicator != BranchIndicator.None)
            {
                float d = Constants.GetPixel(MeasureUnit);
                RectangleF cb = invalidRect;
                cb.Inflate(d, d);

                FreeData(RuntimeDataKey.BranchPoints);
                foreach (DiagramLink l2 in Parent.EnumLinks(cb))
                {
                    RectangleF r = l2.GetBounds();
                    r.Inflate(d, d);
                    if (r.IntersectsWith(invalidRect))
                        l2.FreeData(RuntimeDataKey.BranchPoints);
                }
                // During a drag, the unmodified items are redrawn so that their indicators update.
                if (modifying) Parent.RedrawNonModifiedItems();
            }

            // Straight crossings draw nothing special, so there is no crossing cache to clear.
            if (Parent.LinkCrossings == LinkCrossings.Straight) return;

            FreeData(RuntimeDataKey.LinkCrossings);
            
            DiagramLinkCollection crossingLinks;
            // With an invalid z-order all links are examined; otherwise the links found by z-order
            // relative to this one.
            if (Parent.ZOrderInvalid)
            {
                crossingLinks = Parent.Links;
            }
            else
            {
                // runtimeIndex must point at this item; if it doesn't, all indices are refreshed
                // before they are used as a z-order.
                if (runtimeIndex < 0 || runtimeIndex >= Parent.Items.Count ||
                    Parent.Items[runtimeIndex] != this)
                    Parent.UpdateRuntimeIndices();

                int zOrder = runtimeIndex;
                // A standalone link isn't in Items yet, so it is treated as above all of them.
                if (Standalone) zOrder = Parent.Items.Count;

                // The flag passed here is the opposite of the one GetCrossings uses for the same
                // crossing style.
                crossingLinks = Parent.LinkCrossings == 
                    LinkCrossings.Arcs ? 
                    
                    Parent.GetLinksFromZ(false, zOrder, this, invalidRect) :
                    Parent.GetLinksFromZ(true, zOrder, this, invalidRect);
            }

            foreach (DiagramLink d in crossingLinks)
            {
                if (d.GetBounds().IntersectsWith(invalidRect))
                    d.FreeData(RuntimeDataKey.LinkCrossings);
            }

            if (modifying) Parent.RedrawNonModifiedItems();
        }

        internal void ResetCrossings()
        {
            ResetCrossings(GetBounds());
        }

        /// <summary>
        /// Ends whose arrowhead has an inset below 100 are measured from the inset point, matching
        /// where DrawLinkSegments ends the line.
        /// </summary>
        private PointF GetInsetPoint(int index)
        {
            if (index == 0 && baseShape != null && baseShape.LinkSegmentInset != 100)
                return CalcInsetPoint(Points[0], Points[1],
                    baseShapeSize, baseShape);

            int ind = Points.Count - 1;
            if (index == ind && headShape != null && headShape.LinkSegmentInset != 100)
                return CalcInsetPoint(Points[ind], Points[ind - 1],
                    headShapeSize, headShape);

            return Points[index];
        }

        /// <summary>
        /// Lazily builds, per segment, the ordered list of points where the line is cut for
        /// crossing arcs. It is cached under RuntimeDataKey.LinkCrossings until ResetCrossings
        /// frees it.
        /// </summary>
        internal CrossingsData GetCrossings()
        {
            float r = Parent.CrossingRadius;
            RectangleF rect = GetBounds();

            List<Crossing> cs = new List<Crossing>();

            // Have to check if crossing points are initialized.
            CrossingsData cd = GetData(RuntimeDataKey.LinkCrossings) as CrossingsData;
            if (cd == null)
            {
                int segms = SegmentCount;

                // Initially we still don't know where the crossings are.
                cd = new CrossingsData(segms);
                // Stored before it is filled in.
                SetData(RuntimeDataKey.LinkCrossings, cd);

                // Get overlapping links by z-index.
                if (runtimeIndex < 0 || runtimeIndex >= Parent.Items.Count ||
                    Parent.Items[runtimeIndex] != this)
                    Parent.UpdateRuntimeIndices();

                int zOrder = runtimeIndex;
                if (Standalone) zOrder = Parent.Items.Count;

                // The links that this one draws arcs or gaps over are chosen by their z-order
                // relative to it.
                DiagramLinkCollection overlapLinks = Parent.LinkCrossings == 
                    LinkCrossings.Arcs ? Parent.GetLinksFromZ(true, zOrder, this, rect) :
                    Parent.GetLinksFromZ(false, zOrder, this, rect);

                for (int i = 0; i < segms; i++)
                {
                    PointF pt1 = GetInsetPoint(i);
                    PointF pt2 = GetInsetPoint(i + 1);

                    // Zero-length segments have no crossings.
                    if (pt1 == pt2) continue;

                    // Find crossings of our bounding with overlapping links.
                    foreach (DiagramLink dl in overlapLinks)
                    {
                        // Hidden links and Bezier links are never used for crossings.
                        if (!dl.Visible || dl.Shape == LinkShape.Bezier) continue;

                        if (dl.GetBounds().IntersectsWith(rect))
                        {
                            // The radius comes from the crossed link: its own crossingRadius when
                            // positive, otherwise the diagram's.
                            r = dl.crossingRadius > 0f ? dl.crossingRadius : Parent.CrossingRadius;

                            for (int j = 0; j < dl.SegmentCount; j++)
                            {
                                PointF p1 = dl.Points[j];
                                PointF p2 = dl.Points[j + 1];

                                if (p1 == p2) continue;

                                PointF crossing = new PointF();
                                if (Utilities.SegmentIntersect(pt1, pt2, p1, p2, ref crossing))
                                {
                                    // Crossings within one radius of any segment end are skipped,
                                    // so no arc is drawn across a joint.
                                    if (Utilities.Distance(pt1, crossing) <= r ||
                                        Utilities.Distance(pt2, crossing) <= r ||
                                        Utilities.Distance(p1, crossing) <= r ||
                                        Utilities.Distance(p2, crossing) <= r)
                                        continue;
                                    
                                    Crossing c = new Crossing(crossing, r);
                                    cs.Add(c);
                                }
                            }
                        }
                    }
                    
                    // Sort found crossings by distance to link start.
                    cs.Sort(new CloserDistance(pt1));
                    
                    CloserDistance comparer = new CloserDistance(pt1);

                    List<Crossing> segmCs = cd.SegmentCrossings[i];
                    // Each segment's list starts with its start point (radius 0), then has an
                    // entry and exit point for each crossing, and ends with its end point.
                    segmCs.Add(new Crossing(pt1, 0));
                    for (int j = 0; j < cs.Count; j++)
                    {
                        Crossing c = cs[j];
                        PointF p = c.Location;
                        PointF p1 = p, p2 = p;
                        r = c.Radius;
                        RectangleF cRect = RectangleF.FromLTRB(p.X - r, p.Y - r, p.X + r, p.Y + r);
                        // The entry and exit points are where the circle of the crossing radius
                        // meets the segment on the start side and on the end side.
                        InternalUtils.GetEllipseIntr(cRect, pt1, p, ref p1);
                        InternalUtils.GetEllipseIntr(cRect, pt2, p, ref p2);
                        Crossing strt = new Crossing(p1, r), end = new Crossing(p2, r);

                        // The pair is stored nearer-first, whichever way the segment runs.
                        int closer = comparer.Compare(strt, end);
                        if (closer < 0)
                        {
                            segmCs.Add(strt);
                            segmCs.Add(end);
                        }
                        else
                        {
                            segmCs.Add(end);
                            segmCs.Add(strt);
                        }
                    }
                    segmCs.Add(new Crossing(pt2, 0));                

                    // Remove invalid arcs, example: two ellipses intersect the link at the same point.
                    for (int j = 1; j < segmCs.Count - 2; j++)
                    {
                        Crossing cs1 = segmCs[j];
                        Crossing cs2 = segmCs[j + 1];

                        if (comparer.Compare(cs1, cs2) > 0 ||
                            Utilities.Distance(cs1.Location, cs2.Location) <
                            Constants.GetMillimeter(Parent.MeasureUnit) / 2)
                        {
                            segmCs.RemoveAt(j);
                            segmCs.RemoveAt(j);
                        }
                        else
                        {
                            j++;
                        }
                    }

                    // Clear points list for the next segment.
                    cs.Clear();
                }
            }

            return cd;
        }

        /// <summary>
        /// Orders crossings by squared distance from a fixed point; comparing squares avoids a
        /// square root and gives the same order.
        /// </summary>
        private class CloserDistance : IComparer<Crossing>
        {
            private PointF compareWith;

            public CloserDistance(PointF compareWith)
            {
                this.compareWith = compareWith;
            }
            
            public int Compare(Crossing a, Crossing b)
            {
                if (a.Location == b.Location)
                    return 0;

                PointF pa = a.Location;
                PointF pb = b.Location;

                if (pa.Equals(pb))
                    return 0;

                float d1 = (compareWith.X - pa.X) * (compareWith.X - pa.X);
                d1 += (compareWith.Y - pa.Y) * (compareWith.Y - pa.Y);

                float d2 = (compareWith.X - pb.X) * (compareWith.X - pb.X);
                d2 += (compareWith.Y - pb.Y) * (compareWith.Y - pb.Y);

                // Differences below float.Epsilon count as equal.
                if (Math.Abs(d1 - d2) < float.Epsilon)
                    return 0;

                return d1 < d2 ? -1 : 1;
            }
        }

        /// <summary>
        /// One crossing list per segment, at the segment's index; GetCrossings fills them and the
        /// drawing code reads them.
        /// </summary>
        internal class CrossingsData
        {
            public List<List<Crossing>> SegmentCrossings;

            public CrossingsData(int segments)
            {                
                SegmentCrossings = new List<List<Crossing>>(segments);
                for (int i = 0; i < segments; i++)
                    SegmentCrossings.Add(new List<Crossing>());
            }
        }

        /// <summary>
        /// Cut point on a segment with the arc radius there; the segment start and end use radius
        /// 0.
        /// </summary>
        internal struct Crossing
        {
            public Crossing(PointF location, float radius)
            {
                Location = location;
                Radius = radius;
            }
            
            public PointF Location;
            public float Radius;
        }

        /// <summary>
        /// Turn on a cascading link where it leaves (or, with Merge, joins) another link it runs
        /// along; From and To are the directions before and after the turn.
        /// </summary>
        internal class BranchPoint
        {
            public PointF Position;
            public Vector From;
            public Vector To;
            public bool Merge;
        }

        /// <summary>
        /// Lazily finds branch and merge points against every other cascading link whose inflated
        /// bounds overlap, caching the result under RuntimeDataKey.BranchPoints until
        /// ResetCrossings frees it.
        /// </summary>
        internal List<BranchPoint> GetBranchPoints()
        {
            List<BranchPoint> bps = GetData(RuntimeDataKey.BranchPoints) as List<BranchPoint>;
            if (bps == null)
            {
                bps = new List<BranchPoint>();
                SetData(RuntimeDataKey.BranchPoints, bps);

                // Only cascading links have branch points; for the others the cached list stays
                // empty.
                if (Shape != LinkShape.Cascading) return bps;

                DiagramLinkCollection links = Parent.Links;
                DiagramLink dlink = this;
                RectangleF dlink_dims = dlink.Bounds;
                dlink_dims.Inflate(1, 1);
                PointCollection c1 = dlink.ControlPoints;

                for (int i = 0; i < links.Count; i++)
                {
                    DiagramLink link = links[i];

                    if (dlink == link || link.Shape != LinkShape.Cascading)
                        continue;

                    PointCollection c2 = link.ControlPoints;
                    RectangleF link_dims = link.Bounds;
                    link_dims.Inflate(1, 1);

                    if (!dlink_dims.IntersectsWith(link_dims))
                        continue;

                    // Forward pass: a segment of this link lying on a collinear, same-direction,
                    // overlapping segment of the other link, followed by a turn at B that lies
                    // within the other segment's span, makes B a branch point, unless both links
                    // turn the same way there.
                    for (int j = 0; j < dlink.SegmentCount; j++)
                    {
                        PointF A = c1[j], B = c1[j + 1];
                        bool atHor = A.Y == B.Y;
                        for (int k = 0; k < link.SegmentCount; k++)
                        {
                            PointF C = c2[k], D = c2[k + 1];
                            bool caHor = C.Y == D.Y;

                            // Segments of different orientation can't share a line, and the last
                            // segment has no following turn to check.
                            if (new Boolean?(atHor) != new Boolean?(caHor) || ((j + 1) >= dlink.SegmentCount))
                                continue;
                            
                            PointF A3 = c1[j + 2];
                            PointF? C3 = (k + 1) < link.SegmentCount ? c2[k + 2] : ((PointF?)null);
                            bool bHor = B.Y == A3.Y;

                            if (atHor && A.Y == C.Y && CommonRange(A.X, B.X, C.X, D.X) &&
                                !bHor && InRange(B.X, C.X, D.X) && !SameTurn(B, A3, D, C3, atHor) ||
                                    !atHor && A.X == C.X && CommonRange(A.Y, B.Y, C.Y, D.Y) && 
                                    bHor && InRange(B.Y, C.Y, D.Y) && !SameTurn(B, A3, D, C3, atHor))
                            {
                                // Degenerate zero-length segments around B don't give a direction,
                                // so no point is added.
                                if (A != B && B != A3)
                                    bps.Add(new BranchPoint(){ 
                                        Position = B,
                                        From = new Vector(A, B),
                                        To = new Vector(B, A3)
                                    });
                            }
                        }
                    }

                    // Backward pass: the same test from the end of both links finds where this
                    // link joins one it then runs along, giving merge points.
                    for (int j = dlink.SegmentCount - 1; j >= 0; j--)
                    {
                        PointF C = c1[j + 1], B = c1[j];
                        bool atHor = C.Y == B.Y;
                        for (int k = link.SegmentCount - 1; k >= 0; k--)
                        {
                            PointF Ca = c2[k + 1], A = c2[k];
                            bool caHor = Ca.Y == A.Y;

                            if (new Boolean?(atHor) != new Boolean?(caHor) || ((j - 1) < 0))
                                continue;

                            PointF A1 = c1[j - 1];
                            PointF? C1 = (k - 1) >= 0 ? c2[k - 1] : ((PointF?)null);

                            bool eHor = B.Y == A1.Y;

                            if (atHor && C.Y == Ca.Y && CommonRange(C.X, B.X, Ca.X, A.X) &&
                                    !eHor && InRange(B.X, A.X, Ca.X) && !SameTurn(B, A1, A, C1, atHor) ||
                                    !atHor && C.X == Ca.X && CommonRange(C.Y, B.Y, Ca.Y, A.Y) &&
                                    eHor && InRange(B.Y, A.Y, Ca.Y) && !SameTurn(B, A1, A, C1, atHor))
                            {
                                if (C != B && B != A1)
                                    bps.Add(new BranchPoint(){
                                        Position = B,
                                        To = new Vector(B, C),
                                        From = new Vector(A1, B),
                                        Merge = true,
                                    });
                            }
                        }
                    }
                }
            }
            return bps;
        }

        /// <summary>
        /// Whether both links turn the same way at a common point: the signed offsets after the
        /// turn (Y for a horizontal run, X for a vertical one) have the same sign. E.g. +3 and +7
        /// give true, +3 and −2 give false; a different point or a missing next point gives false.
        /// </summary>
        private bool SameTurn(PointF pi2, PointF pi3, PointF pj2, PointF? pj3, bool horz)
        {
            if (pi2 != pj2 || pj3 == null) return false;
            if (horz) return (pi3.Y - pi2.Y) * (((PointF)pj3).Y - pj2.Y) > 0;
            return (pi3.X - pi2.X) * (((PointF)pj3).X - pj2.X) > 0;
        }
        
        /// <summary>
        /// True when both ranges run the same way and overlap by more than a point. E.g. (0,10)
        /// with (5,20) is true, (0,10) with (10,20) is false because they only touch, and (0,10)
        /// with (20,5) is false because they run opposite ways.
        /// </summary>
        private bool CommonRange(float a1, float a2, float b1, float b2)
        {
            if ((a1 - a2) * (b1 - b2) < 0) return false;
            float minA = Math.Min(a1, a2), minB = Math.Min(b1, b2);
            float maxA = Math.Max(a1, a2), maxB = Math.Max(b1, b2);

            if (minA >= maxB || minB >= maxA) return false;
            return true;
        }

        /// <summary>
        /// Inclusive test, with the range given in either order.
        /// </summary>
        private bool InRange(float v, float r1, float r2)
        {
            float min = Math.Min(r1, r2), max = Math.Max(r1, r2);
            return min <= v && v <= max;
        }
        
        /// <summary>
        /// The anchor-changed event is raised only when the value actually changes, with the old
        /// and new index.
        /// </summary>
        internal void SetOrgnAnchor(int value)
        {
            if (originAnchor != value)
            {
                int old = originAnchor;
                originAnchor = value;
                if (Parent != null) Parent.RaiseOrgnAnchorChanged(this, old, value);
            }
        }
        
        internal void SetDestAnchor(int value)
        {
            if (destinationAnchor != value)
            {
                int old = destinationAnchor;
                destinationAnchor = value;
                if (Parent != null) Parent.RaiseDestAnchorChanged(this, old, value);
            }
        }

        /// <summary>
        /// Procures that link start and end are located at the border 
        /// of the nodes it is attached to.
        /// </summary>
        public void ReassignAnchorPoints()
        {
            // Repaints before and after, covering both the old and the new end positions.
            Repaint();
            // Retaining is on in this overload, so the inner points follow the ends.
            PutEndPointsAtNodeBorders(autoRoute);
            OnShapeChanged(true, false, true);
            Repaint();
        }
        internal override RectangleF GetEditorRect(PointF mousePosition)
        {
            // In-place editor box of 40×20 millimetres centred on the mouse.
            SizeF size = new SizeF(40 * Constants.GetMillimeter(MeasureUnit),
                20 * Constants.GetMillimeter(MeasureUnit));

            return new RectangleF(mousePosition.X - size.Width / 2,
                mousePosition.Y - size.Height / 2, size.Width, size.Height);
        }

        /// <summary>
        /// Counts how many leading characters of text fit into width by adding up the measured
        /// width of each first character in turn. E.g. widths 6,6,6,6 and width 20 give 3, as the
        /// fourth brings the total to 24.
        /// </summary>
        private static int Fit(string text, float width, Font font, IGraphics graphics)
        {
            string str = text;
            int res = 0;
            if (str.Length == 0) return 0;

            StringFormat format = new StringFormat();
            format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, 1) });
            RectangleF rect = new RectangleF(0, 0, int.MaxValue, int.MaxValue);

            float accum = 0;

            while (true)
            {
                if (str.Length == 0) return res;
                
                // Each character is measured on its own, so spacing between characters isn't taken
                // into account.
                accum += graphics.MeasureCharacterRanges(str, font, rect, format)[0].Width;
                if (accum > width)
                    return Math.Max(0, res);
                res++;
                str = str.Substring(1);
            }
        }

        /// <summary>
        /// Rebuilds textLayout and textSize for the current text, style, font and points; every
        /// change to the geometry calls it so that DrawText sees current positions.
        /// </summary>
        internal void UpdateText()
        {
            if (labels != null)
            {
                // Labels recompute their own placement lazily after being invalidated.
                foreach (LinkLabel label in labels)
                    label.Invalidate();
            }

            if (string.IsNullOrEmpty(Text))
            {
                // Empty text needs an empty layout; a new one is made only when the old one still
                // holds strings.
                if (textLayout == null || textLayout.Strings.Count > 0)
                    textLayout = new TextLayout();
                return;
            }
            
            // Measuring needs graphics; without a diagram a measuring surface for this link's unit
            // is created.
            IGraphics g;
            if (Parent != null)
                g = Parent.CreateMeasureGraphics();
            else
                g = Diagram.CreateMeasureGraphics(MeasureUnit);
            
            textLayout = new TextLayout();
            textSize = g.MeasureString(Text, EffectiveFont);

            StringFormat sf = new StringFormat(StringFormat.GenericDefault);
            // Default format: with a point origin, Center/Far puts the text centred on x with its
            // bottom at y, i.e. above the anchor point.
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Far;

            textLayout.textFormat = sf;
            
            float x, y;
            int segments = SegmentCount;
            if (textStyle == LinkTextStyle.Rotate)
            {
                // Starts at the middle segment and searches outwards: pos takes 1, −2, 3, −4…, so
                // index visits mid, mid+1, mid−1, mid+2…, stopping at the first segment long
                // enough for the text or when it runs out of segments, and keeping the longest
                // seen.
                int index = points.Count / 2 - 1;
                int pos = 1; // 1 or -1
                int pindex = index;

                float dist = 0, angle = 0, max = 0;

                if (shape != LinkShape.Bezier)
                {
                    // here we find longest link segment that 
                    // can fit the text, then we move the text in it
                    if (shape == LinkShape.Cascading || 
                        (shape == LinkShape.Polyline && (segments % 2 == 1)))
                    {
                        do
                        {
                            Convert.CartesianToPolar(points[index], points[index + 1], 
                                ref angle, ref dist);
                            if (dist > max)
                            {
                                max = dist;
                                pindex = index;
                            }

                            index += pos;
                            pos = -Math.Sign(pos) * (Math.Abs(pos) + 1);
                            if (index < 0 || index >= points.Count - 1)
                                break;
                        }
                        while (textSize.Width > dist);

                        index = pindex;
                        x = (points[index].X + points[index + 1].X) / 2;
                        y = (points[index].Y + points[index + 1].Y) / 2;
                    }
                    else
                    {
                        // A polyline with an even number of segments puts the text on its middle
                        // vertex.
                        index = index + 1;
                        x = points[index].X;
                        y = points[index].Y;
                    }
                }
                else
                {
                    // For Bezier links, an odd number of curves puts the text at the middle of the
                    // middle curve; an even number puts it on the control point where two curves
                    // meet. E.g. 3 curves (10 points): index 4 becomes curve 1; 2 curves (7
                    // points): index 2 becomes curve 0 and the text goes on points[3].
                    if (segments % 2 == 1)
                    {
                        index = (index + 1) / 4;
                        PointF p = Utilities.GetBezierPt(points, index, 0.5f);
                        x = p.X; y = p.Y;
                    }
                    else
                    {
                        index = (index + 1) / 4;
                        PointF p = points[(index + 1) * 3];    
                        x = p.X; y = p.Y;
                    }
                }

                if (shape != LinkShape.Bezier)
                {
                    if (shape == LinkShape.Cascading || 
                        (shape == LinkShape.Polyline && (segments % 2 == 1)))
                    {
                        PointF p1 = points[index];
                        PointF p2 = points[index + 1];
                        Convert.CartesianToPolar(p1, p2, ref angle, ref dist);
                    }
                    else
                    {
                        // On a middle vertex the angle is the average of the directions of the two
                        // segments that meet there.
                        float angleToNext = 0, angleToPrev = 0;
                        Convert.CartesianToPolar(points[index - 1], points[index], ref angle, ref angleToPrev);
                        Convert.CartesianToPolar(points[index], points[index + 1], ref angleToNext, ref dist);
                        angle = (angle + angleToNext) / 2;
                    }
                }
                else
                {
                    if (segments % 2 == 1)
                    {
                        // The direction at the middle of a curve comes from the points at t = 0.45
                        // and t = 0.55.
                        PointF p1 = Utilities.GetBezierPt(points, index, 0.45f);
                        PointF p2 = Utilities.GetBezierPt(points, index, 0.55f);
                        Convert.CartesianToPolar(p1, p2, ref angle, ref dist);
                    }
                    else
                    {
                        PointF p1 = Utilities.GetBezierPt(points, index, 0.95f);
                        PointF p2 = Utilities.GetBezierPt(points, index + 1, 0.05f);
                        Convert.CartesianToPolar(p1, p2, ref angle, ref dist);
                    }
                }

                // The polar angle becomes a drawing rotation, and angles strictly between 90 and
                // 270 are turned by 180 so the text isn't upside down.
                angle = 180 - angle;
                if (angle > 90 && angle < 270)
                    angle -= 180;

                textLayout.Strings.Add(Text);
                textLayout.Angles.Add(angle);
                textLayout.Rectangles.Add(new RectangleF(new PointF(x, y), textSize));
            }
            else if (textStyle == LinkTextStyle.Center)
            {
                // Odd point count: the middle point; even: the centre of the middle segment. E.g.
                // 4 points use the average of points[1] and points[2].
                if (points.Count % 2 == 1)
                {
                    x = points[points.Count / 2].X;
                    y = points[points.Count / 2].Y;
                }
                else
                {
                    x = points[points.Count / 2 - 1].X + points[points.Count / 2].X;
                    y = points[points.Count / 2 - 1].Y + points[points.Count / 2].Y;
                    x /= 2;
                    y /= 2;
                }
                
                textLayout.Strings.Add(Text);
                textLayout.Angles.Add(0f);
                textLayout.Rectangles.Add(new RectangleF(new PointF(x, y), textSize));
            }
            else if (textStyle == LinkTextStyle.OverLongestSegment)
            {
                StringFormat textF = new StringFormat();
                textF.Alignment = StringAlignment.Center;
                textF.LineAlignment = StringAlignment.Center;
                
                // Text sits on the longest segment, measured by the shape strategy.
                int index = GetLongestSegment();
                
                PointF pA = GetNearPoint(index);
                PointF pB = GetFarPoint(index);
                float wA = Math.Abs(pA.X - pB.X);
                float hA = Math.Abs(pA.Y - pB.Y);

                // Pinning to an end applies only to mostly horizontal segments (width over 1.3
                // times the height) and non-centred alignment. E.g. from (0,0) to (100,10)
                // qualifies, and Near with head size 5 and text height 12 starts the text at (5,
                // −6).
                if (wA > hA * 1.3 && textAlignment != StringAlignment.Center)
                {
                    // Near pins the text to the segment's first point, Far to its second; in each
                    // case the text runs inward along the segment, offset by headShapeSize and
                    // vertically centred on the segment.
                    if (pA.X < pB.X && textAlignment == StringAlignment.Near)
                    {
                        textF.Alignment = StringAlignment.Near;
                        
                        pA.Y -= textSize.Height / 2;
                        pA.X += headShapeSize;
                        
                        textLayout.Rectangles.Add(new RectangleF(pA, textSize));
                    }
                    else if (pA.X > pB.X && textAlignment == StringAlignment.Far)
                    {
                        textF.Alignment = StringAlignment.Near;
                        
                        pB.Y -= textSize.Height / 2f;
                        pB.X += headShapeSize;
                        
                        textLayout.Rectangles.Add(new RectangleF(pB, textSize));
                    }
                    else if (pA.X < pB.X && textAlignment == StringAlignment.Far)
                    {
                        textF.Alignment = StringAlignment.Far;
                        pB.X -= headShapeSize;
                        textLayout.Rectangles.Add(new RectangleF(
                            new PointF(pB.X - textSize.Width, pB.Y - textSize.Height / 2), textSize));

                    }
                    else
                    {
                        textF.Alignment = StringAlignment.Far;
                        pA.X -= headShapeSize;
                        textLayout.Rectangles.Add(new RectangleF(
                            new PointF(pA.X - textSize.Width, pA.Y - textSize.Height / 2), textSize));
                    }
                }
                else
                {
                    // Otherwise the text is centred on the segment's centre, which the centred
                    // format then aligns around.
                    PointF pt = GetSegmentCenter(index);
                    textLayout.Rectangles.Add(new RectangleF(pt, textSize));
                }
                
                textLayout.Strings.Add(Text);
                textLayout.Angles.Add(0f);
                textLayout.textFormat = textF;
            }
            else if (textStyle == LinkTextStyle.Follow)
            {
                StringFormat textF = new StringFormat();
                textF.Alignment = StringAlignment.Near;
                textF.LineAlignment = StringAlignment.Near;
                
                textLayout.textFormat = textF;
                
                // Text follows the flattened path, one rectangle per path segment, with the
                // characters spread across them.
                PointF[] pp = ShapeImpl.ConvertToPolyline(this);
                
                // A path running right to left is reversed so the text reads left to right.
                if (pp[0].X > pp[pp.Length - 1].X) 
                {
                    for (int i = 0; i < pp.Length / 2; i++)
                    {
                        PointF t = pp[i];
                        pp[i] = pp[pp.Length - i - 1];
                        pp[pp.Length - i - 1] = t;
                    }
                }

                float ntHeight = g.GetFontHeight(EffectiveFont);

                PointF pani = pp[0];
                for (int i = 0; i < pp.Length - 1; i++)
                {
                    PointF pp1 = pp[i];
                    PointF pp2 = pp[i + 1];

                    float angleAi1 = 0, distAi1 = 0;
                    Convert.CartesianToPolar(pp2, pp1, ref angleAi1, ref distAi1);
                    float angleAi2 = 0, distAi2 = 0;
                    float angle = 0;

                    // angle is the turn towards the next segment; the last segment has none and is
                    // treated as a turn below 180.
                    if (i < pp.Length - 2)
                    {
                        PointF pi2 = pp[i + 1];
                        PointF pi3 = pp[i + 2];
                        Convert.CartesianToPolar(pi2, pi3, ref angleAi2, ref distAi2);
                        if (angleAi2 < angleAi1) angleAi2 += 360;
                        angle = angleAi2 - angleAi1;
                    }

                    float angleAni = 0, distAni = 0;
                    Convert.CartesianToPolar(pani, pp2, ref angleAni, ref distAni);

                    // top left corner of ntext[i] in link[i] coord system
                    PointF s1 = pani, e1 = pp2;
                    PointF rectLocation = PointF.Empty;     // rectangle location
                    PointF nextStart = PointF.Empty;    // move to this to apply changes to pani
                    float distAt = 0;               // width available for current string

                    // Below 180 the band above the segment is used from pani to the segment end,
                    // offset by one font height to the side.
                    if (angle < 180)
                    {
                        // obtuse angle - make AT only segment offset
                        Convert.PolarToCartesian(s1, angleAi1 - 90, ntHeight, ref rectLocation);
                        Convert.PolarToCartesian(e1, angleAi1 - 90, ntHeight, ref nextStart);
                        distAt = distAni;
                        pani = pp2;
                    }
                    else
                    {
                        // acute angle - link crosses 2 segs, 
                        // find angle and dist to AT and make AT so.
                        Convert.PolarToCartesian(s1, angleAi1 - 90, ntHeight, ref rectLocation);
                        // At a sharper turn the band is cut where the offset lines of both
                        // segments meet: half the exterior angle gives the diagonal h/sin and the
                        // setback √(d²−h²). E.g. angle 270 gives 45°, diagonal 1.41·h and setback
                        // h, clamped to the segment's remaining length.
                        float angleAtAi2 = (360 - angle) / 2;
                        float distAtAi2 = ntHeight / (float)Math.Sin(InternalUtils.Rad(angleAtAi2));
                        float offset = (float)Math.Sqrt(Math.Pow(distAtAi2, 2) - Math.Pow(ntHeight, 2));

                        if (offset > distAni)
                        {
                            offset = distAni;
                            distAtAi2 = (float)Math.Sqrt(Math.Pow(offset, 2) + Math.Pow(ntHeight, 2));
                        }

                        Convert.PolarToCartesian(e1, angleAi1 - angleAtAi2, distAtAi2, 
                            ref nextStart); // assign as starting point for next seg
                        // find string offset pani
                        Convert.PolarToCartesian(e1, angleAi1, offset, ref e1);
                        distAt = distAni - offset;
                        if (offset > distAi2) offset = distAi2;

                        // The next segment's band starts the same setback past the corner, so the
                        // bands don't overlap.
                        Convert.PolarToCartesian(pp2, angleAi2, offset, ref pani);
                    }
                    
                    textLayout.Rectangles.Add(new RectangleF(rectLocation.X, rectLocation.Y, distAt, ntHeight));
                    textLayout.Angles.Add(180 - angleAi1);
                }

                // Characters fill the rectangles in order; a rectangle too short for the next
                // character gets an empty string.
                string sr = Text;
                for (int i = 0; i < textLayout.Rectangles.Count; i++)
                {
                    RectangleF r = (RectangleF)textLayout.Rectangles[i];
                    int n = Fit(sr, r.Width, EffectiveFont, g);
                    if (n == 0)
                        textLayout.Strings.Add("");
                    else
                    {
                        string s = sr.Substring(0, n);
                        sr = sr.Substring(n);
                        textLayout.Strings.Add(s);
                    }
                }
            }
            else if (textStyle == LinkTextStyle.MiddleSegment)
            {
                // Odd point count: the centre of whichever segment next to the middle point is
                // longer; even: the centre of the middle segment.
                if (points.Count % 2 == 1)
                {
                    int midIndex = points.Count / 2;
                    PointF pt = points[midIndex];    // get middle point
                    PointF pt1 = points[midIndex - 1];
                    PointF pt2 = points[midIndex + 1];
                    if (Utilities.Distance(pt, pt1) > Utilities.Distance(pt, pt2))
                    {
                        x = (pt1.X + pt.X) / 2f;
                        y = (pt1.Y + pt.Y) / 2f;
                    }
                    else
                    {
                        x = (pt2.X + pt.X) / 2f;
                        y = (pt2.Y + pt.Y) / 2f;
                    }
                }
                else
                {
                    x = points[points.Count / 2 - 1].X + points[points.Count / 2].X;
                    y = points[points.Count / 2 - 1].Y + points[points.Count / 2].Y;
                    x /= 2;
                    y /= 2;
                }
                
                textLayout.Strings.Add(Text);
                textLayout.Angles.Add(0f);
                textLayout.Rectangles.Add(new RectangleF(new PointF(x, y), textSize));
            }
            else if (textStyle == LinkTextStyle.MiddleSegmentRotated)
            {
                // Same search and angle handling as the Rotate style, except that non-Bezier links
                // always search for a segment long enough instead of using a middle vertex.
                int index = points.Count / 2 - 1;
                int pos = 1; // 1 or -1
                int pindex = index;

                float dist = 0, angle = 0, max = 0;
                
                // here we find longest link segment that 
                // can fit the text, then we move the text in it
                if (shape != LinkShape.Bezier)
                {
                    do
                    {
                        Convert.CartesianToPolar(points[index], points[index + 1], 
                            ref angle, ref dist);
                        if (dist > max)
                        {
                            max = dist;
                            pindex = index;
                        }
                        
                        index += pos;
                        pos = -Math.Sign(pos) * (Math.Abs(pos) + 1);
                        if (index < 0 || index >= points.Count - 1)
                            break;
                    }
                    while (textSize.Width > dist);
                    
                    index = pindex;
                    x = (points[index].X + points[index + 1].X) / 2;
                    y = (points[index].Y + points[index + 1].Y) / 2;
                }
                else
                {
                    if (segments % 2 == 1)
                    {
                        index = (index + 1) / 4;
                        PointF p = Utilities.GetBezierPt(points, index, 0.5f);
                        x = p.X; y = p.Y;
                    }
                    else
                    {
                        index = (index + 1) / 4;
                        PointF p = points[(index + 1) * 3];    
                        x = p.X; y = p.Y;
                    }
                }
                if (shape != LinkShape.Bezier)
                {
                    PointF p1 = points[index];
                    PointF p2 = points[index + 1];
                    Convert.CartesianToPolar(p1, p2, ref angle, ref dist);
                }
                else
                {
                    if (segments % 2 == 1)
                    {
                        PointF p1 = Utilities.GetBezierPt(points, index, 0.45f);
                        PointF p2 = Utilities.GetBezierPt(points, index, 0.55f);
                        Convert.CartesianToPolar(p1, p2, ref angle, ref dist);
                    }
                    else
                    {
                        PointF p1 = Utilities.GetBezierPt(points, index, 0.95f);
                        PointF p2 = Utilities.GetBezierPt(points, index + 1, 0.05f);
                        Convert.CartesianToPolar(p1, p2, ref angle, ref dist);
                    }
                }
                
                angle = 180 - angle;
                if (angle > 90 && angle < 270)
                    angle -= 180;

                textLayout.Strings.Add(Text);
                textLayout.Angles.Add(angle);
                textLayout.Rectangles.Add(new RectangleF(new PointF(x, y), textSize));
            }

            // Disposes the measuring graphics; the empty-text path returned before creating one.
            g.Dispose();
        }

        #region Shapes

        /// <summary>
        /// Expands the item.
        /// </summary>
        /// <param name="incm">True to include connected items too.</param>
        internal override void Expand(bool incm)
        {
            // Already visible links are left alone; otherwise the expansion is recorded for undo
            // unless the link is standalone.
            if (Visible) return;
            
            if (Parent != null && !Standalone) 
                Parent.UndoManager.OnExpandItem(this);
            
            Visible = true;

            // A self-loop doesn't spread the expansion to nodes.
            if (IsReflexive()) return;
            
            // With incm, expansion continues to the origin node; otherwise it continues to the
            // destination node.
            if (incm)
                orgnConnectionPoint.Node.Expand(incm);
            else destConnectionPoint.Node.Expand(incm);
            
            if (SubordinateGroup != null)
                SubordinateGroup.Expand(incm);
        }

        /// <summary>
        /// Collapses the item.
        /// </summary>
        /// <param name="incm">True to include connected items too.</param>
        internal override void Collapse(bool incm)
        {
            if (Invisible) return;
            
            if (Parent != null && !Standalone) 
                Parent.UndoManager.OnExpandItem(this);
            
            // Collapsing also deselects the link, and a self-loop stops the collapse from reaching
            // its node.
            Invisible = true;

            if (Parent != null)
                Parent.Selection.RemoveItem(this);

            if (IsReflexive()) return;

            if (incm)
                orgnConnectionPoint.Node.Collapse(incm);
            else destConnectionPoint.Node.Collapse(incm);
            
            if (SubordinateGroup != null)
                SubordinateGroup.Collapse(incm);
        }
        #endregion
        #region Helper methods for special text alignment styles

        /// <summary>
        /// Get index of longest horizontal segment.
        /// </summary>
        public int GetLongestHSegment()
        {
            // Index among all segments of the longest one whose ends differ in X, i.e. any segment
            // that isn't vertical; with >= a later segment of equal length wins. Bezier links step
            // over whole curves (3 points).
            int index = 0;
            float l = 0;
            int step = shape != LinkShape.Bezier ? 1 : 3;
            for (int i = 0, hpos = 0; i < points.Count - 1; i += step)
            {
                PointF p1 = points[i], p2 = points[i + step];

                if (p1.X != p2.X)
                {
                    float d = Utilities.Distance(p1, p2);
                    if (d >= l)
                    {
                        l = d;
                        index = hpos;
                    }
                }

                hpos++;
            }
                
            return index;
        }

        /// <summary>
        /// Get length of segment using its index
        /// </summary>
        private float GetSegmentLength(int index)
        {
            return ShapeImpl.SegmentLength(this, index);
        }

        /// <summary>
        /// Get index of longest segment.
        /// </summary>
        /// <returns>Index of the longest link segment.</returns>
        private int GetLongestSegment()
        {
            // Ties keep the first segment; a link of zero length returns 0.
            int lIndex = 0;
            float length = 0f;

            for (int i = 0; i < this.SegmentCount; i++)
            {
                float lLength = GetSegmentLength(i);
                if (lLength > length)
                {
                    length = lLength;
                    lIndex = i;
                }
            }
            return lIndex;
        }

        /// <summary>
        /// Get segment center using its index
        /// </summary>
        private PointF GetSegmentCenter(int index)
        {
            return ShapeImpl.SegmentCenter(this, index);
        }

        /// <summary>
        /// Bezier segment i starts at point 3·i and ends at 3·i+3.
        /// </summary>
        private PointF GetNearPoint(int index)
        {
            if (shape == LinkShape.Bezier)
                return points[index * 3];
            return points[index];
        }

        private PointF GetFarPoint(int index)
        {
            if (shape == LinkShape.Bezier)
                return points[index * 3 + 3];
            return points[index + 1];
        }

        /// <summary>
        /// Rebuilds the point collection for a segment count: segments+1 points, or 3·segments+1
        /// for Bezier (e.g. 2 curves need 7). The old coordinates are dropped, so callers arrange
        /// the points afterwards.
        /// </summary>
        internal void SetSegments(int segments)
        {
            int count = 2;
            switch (shape)
            {
                case LinkShape.Bezier:
                    count = segments * 3 + 1;
                    break;
                default:
                    count = segments + 1;
                    break;
            }
            
            points = new PointCollection(count);
            if (SubordinateGroup != null)
                SubordinateGroup.OnSegmentsChanged();
        }

        /// <summary>
        /// Replaces the shape and points together. UpdateFromPoints throws for a Bezier point count
        /// that isn't 3·n+1.
        /// </summary>
        internal void SetPoints(LinkShape newShape, PointCollection newPoints)
        {
            shape = newShape;
            points = newPoints;

            UpdateFromPoints(true);
            SaveEndsRelative(true);
        }

        /// <summary>
        /// Each end's position relative to its node is saved again, skipping missing connections.
        /// </summary>
        private void SaveEndsRelative(bool ctrRelative)
        {
            if (orgnConnectionPoint != null)
                orgnConnectionPoint.SaveEndRelative(ctrRelative);
            if (destConnectionPoint != null)
                destConnectionPoint.SaveEndRelative(ctrRelative);
        }
        #endregion

        internal void PutEndPointsAtNodeBorders(bool routing)
        {
            // Retaining is on in this overload, so the inner points follow the ends.
            PutEndPointsAtNodeBorders(routing, true, orgnConnectionPoint, destConnectionPoint);
        }

        internal void PutEndPointsAtNodeBorders(bool routing, bool retain)
        {
            PutEndPointsAtNodeBorders(routing, retain, orgnConnectionPoint, destConnectionPoint);
        }

        /// <summary>
        /// Border points for both ends: clipped along the line to the other end when routing,
        /// otherwise towards each end's neighbouring point so the first and last segments keep
        /// their direction; overlapping nodes use ChooseRouteOutlinePoints only when routing.
        /// </summary>
        private void GetNodeBorderPoints(bool routing, ConnectionPoint originConnection, ConnectionPoint destConnection,
            out PointF start, out PointF end)
        {
            start = originConnection.GetInitialPoint();
            end = destConnection.GetInitialPoint();
            if (!originConnection.NodesIntersect(destConnection))
            {
                start = originConnection.GetIntersection(start, routing ? end : points[1]);
                end = destConnection.GetIntersection(end, routing ? start : points[points.Count - 2]);
            }
            else
            {
                if (routing) ChooseRouteOutlinePoints(originConnection, destConnection, ref start, ref end);
            }
        }

        private void PutEndPointsAtNodeBorders(bool routing, bool retain, 
            ConnectionPoint originConnection, ConnectionPoint destConnection)
        {
            // Related points are updated before and after placement, so the shape stays valid
            // around the new ends.
            ShapeImpl.UpdateRelatedToEndPoints(this);

            PointF start, end;
            GetNodeBorderPoints(routing, originConnection, destConnection, out start, out end);

            // calculate anchor points
            
            int nearest = -1;
            // Both ends snap to their nearest anchors, and the anchor indices are recorded.
            start = originConnection.NearestAnchorPoint(start, ref nearest);
            SetOrgnAnchor(nearest);
            end = destConnection.NearestAnchorPoint(end, ref nearest);
            SetDestAnchor(nearest);

            if (retain)
            {
                // With retain, a node in a folded container keeps the connection's own location;
                // non-cascading links move their inner points by the end's delta before the end is
                // stored.
                PointF oldStart = StartRetainPoint(start);
                if (shape != LinkShape.Cascading)
                    Retain(oldStart.X - points[0].X, oldStart.Y - points[0].Y, true);
                points[0] = oldStart;

                PointF oldEnd = EndRetainPoint(end);
                if (shape != LinkShape.Cascading)
                {
                    Retain(oldEnd.X - points[points.Count - 1].X,
                        oldEnd.Y - points[points.Count - 1].Y, false);
                }
                points[points.Count - 1] = oldEnd;
            }
            else
            {
                points[0] = start;
                points[points.Count - 1] = end;
            }

            ShapeImpl.UpdateRelatedToEndPoints(this);
        }

        /// <summary>
        /// If node is in folded container, skip retaining.
        /// </summary>
        private PointF StartRetainPoint(PointF point)
        {
            if (ContainerNode.UsingContainerNodes)
            {
                ContainerNode cn = ContainerNode.GetFoldedContainer(Origin);
                if (cn != null)
                    return orgnConnectionPoint.GetLocation();
            }
            return point;
        }

        private PointF EndRetainPoint(PointF point)
        {
            if (ContainerNode.UsingContainerNodes)
            {
                ContainerNode cn = ContainerNode.GetFoldedContainer(Destination);
                if (cn != null)
                    return destConnectionPoint.GetLocation();
            }
            return point;
        }
        /// <summary>
        /// Convenience overload with retaining on.
        /// </summary>
        internal void UpdatePosFromOrgAndDest(bool checkMdf)
        {
            UpdatePosFromOrgAndDest(checkMdf, true);
        }

        /// <summary>
        /// Moves the ends after their nodes have moved: dynamic links re-place them on the borders,
        /// and other links follow their connection points (only for nodes being modified when
        /// checkMdf is set).
        /// </summary>
        internal void UpdatePosFromOrgAndDest(bool checkMdf, bool retain)
        {
            RectangleF oldPos = GetBounds();
            PointF oldPt = points[0];

            if (dynamic && !IsReflexive())
            {
                PutEndPointsAtNodeBorders(autoRoute, retain);

                // Ends in folded containers go to the connection location, and cascading links
                // realign the segment next to them.
                if (ContainerNode.UsingContainerNodes)
                {
                    ContainerNode cn1 = ContainerNode.GetFoldedContainer(Origin);
                    if (cn1 != null)
                    {
                        points[0] = orgnConnectionPoint.GetLocation();
                        if (shape == LinkShape.Cascading) AlignFirstCascadingSegment();
                    }

                    ContainerNode cn2 = ContainerNode.GetFoldedContainer(Destination);
                    if (cn2 != null)
                    {
                        points[points.Count - 1] = destConnectionPoint.GetLocation();
                        if (shape == LinkShape.Cascading) AlignLastCascadingSegment();
                    }
                }
            }
            else
            {
                // Non-dynamic ends move to their saved connection location, and the inner points
                // follow through Retain.
                if (!checkMdf || orgnConnectionPoint.Node.NowModifying())
                {
                    PointF p = orgnConnectionPoint.GetLocation();
                    float x = p.X - points[0].X;
                    float y = p.Y - points[0].Y;
                    Retain(x, y, true);

                    points[0] = p;
                    if (shape == LinkShape.Cascading) AlignFirstCascadingSegment();
                }

                if (!checkMdf || destConnectionPoint.Node.NowModifying())
                {
                    PointF p = destConnectionPoint.GetLocation();
                    float x = p.X - points[points.Count - 1].X;
                    float y = p.Y - points[points.Count - 1].Y;
                    Retain(x, y, false);

                    points[points.Count - 1] = p;
                    if (shape == LinkShape.Cascading) AlignLastCascadingSegment();
                }
            }

            // For a self-loop, the inner points move as a block with the start: rotated around the
            // node centre when the node is being rotated, otherwise translated by the start's
            // movement.
            if (IsReflexive())
            {
                PointF start = points[0];
                DiagramNode node = orgnConnectionPoint.Node;
                NodeAdjustmentHandle nah = node.modifyHandle as NodeAdjustmentHandle;
                
                if (nah != null && nah.HandleType == NodeHandleType.Rotate)
                {
                    PointF pt = node.GetCenter();
                    // The rotation delta is the angle that the start swept around the node centre.
                    float delta = Vector.AngleBetween(
                        new Vector(pt, oldPt), new Vector(pt, start));
                    for (int i = 1; i < points.Count - 1; i++)
                    {
                        points[i] = InternalUtils.RotatePointAt(points[i], pt, delta);
                    }
                }
                else
                {
                    float deltaX = start.X - oldPt.X;
                    float deltaY = start.Y - oldPt.Y;
                    for (int i = 1; i < points.Count - 1; i++)
                    {
                        PointF pt = points[i];
                        pt.X += deltaX;
                        pt.Y += deltaY;
                        points[i] = pt;
                    }
                }

                if (shape == LinkShape.Cascading)
                {
                    AlignFirstCascadingSegment();
                    AlignLastCascadingSegment();
                }
            }

            if (SubordinateGroup != null)
            {
                InteractionState ist = InteractionState.CreateGroupUpdate(this, null);
                SubordinateGroup.UpdateObjects(ist);
            }

            // Crossings are invalidated over the union of the old and new bounds.
            oldPos = RectangleF.Union(oldPos, GetBounds());
            ResetCrossings(oldPos);
            UpdateText();
        }

        /// <summary>
        /// Updates the link after its control points have been changed.
        /// </summary>
        public void UpdateFromPoints()
        {
            UpdateFromPoints(true);
        }

        /// <summary>
        /// Updates the link after its control points have been changed.
        /// </summary>
        /// <param name="updateGroups">Whether to update the attached group.</param>
        public void UpdateFromPoints(bool updateGroups)
        {
            // A Bezier link must have 3·n+1 points: e.g. 7 points are accepted, while 6 give (6−1)
            // % 3 = 2 and throw.
            if (shape == LinkShape.Bezier)
            {
                if ((points.Count - 1) % 3 != 0)
                    throw new InvalidOperationException("Invalid number of points for a Bezier link.");
            }

            // Saves the relative positions, refreshes attached items, crossings and text.
            OnShapeChanged(updateGroups, true, true);
            Repaint();

            // Auto orientation reads the first segment: it is horizontal when the first two points
            // differ in X.
            if (shape == LinkShape.Cascading)
            {
                if (cascadeOrientation == Orientation.Auto)
                    cascadeStartHorizontal = points[0].X != points[1].X;
                else if (cascadeOrientation == Orientation.Horizontal)
                    cascadeStartHorizontal = true;
                else
                    cascadeStartHorizontal = false;
            }
            if (Parent != null) Parent.InvalidatePosition(this);
        }

        internal PointF GetStartPt()
        {
            return points[0];
        }

        internal PointF GetEndPt()
        {
            return points[points.Count - 1];
        }

        /// <summary>
        /// Moves all points like ModifyTranslate but without the re-entrancy guard.
        /// </summary>
        internal void TranslatePoints(float x, float y)
        {
            base.ModifyTranslate(x, y, false);
           
            for (int i = 0; i < points.Count; i++)
                points[i] = new PointF(points[i].X + x, points[i].Y + y);

            ResetCrossings();
            UpdateText();

            if (SubordinateGroup != null)
            {
                InteractionState ist = InteractionState.CreateGroupUpdate(this, null);
                SubordinateGroup.UpdateObjects(ist);
            }
        }

        internal void ArrangePoints(Anchoring keepAnchorsPos)
        {
            ArrangePoints(keepAnchorsPos, false, true);
        }

        /// <summary>
        /// Lays the link out fresh between its nodes. Self-loops get the strategy's loop shape;
        /// other links keep anchored ends with Keep, re-pick anchors with Reassign, and spread the
        /// inner points evenly.
        /// </summary>
        internal void ArrangePoints(Anchoring keepAnchorsPos, bool keepInsideNodes, bool allowChangeSegments)
        {
            if (IsReflexive())
            {
                ShapeImpl.ResetSelfLoopPoints(this, allowChangeSegments);
            }
            else
            {
                bool keepStart = keepAnchorsPos == Anchoring.Keep && originAnchor > -1;
                // With Keep and a valid anchor the end stays on the anchor; otherwise it starts
                // from the initial point and is clipped below.
                points[0] = keepStart ?
                    orgnConnectionPoint.GetAnchorPos(originAnchor) :
                    orgnConnectionPoint.GetInitialPoint();

                bool keepEnd = keepAnchorsPos == Anchoring.Keep && destinationAnchor > -1;
                points[points.Count - 1] = keepEnd ?
                    destConnectionPoint.GetAnchorPos(destinationAnchor) :
                    destConnectionPoint.GetInitialPoint();

                if (!orgnConnectionPoint.NodesIntersect(destConnectionPoint))
                {
                    if (!keepStart) points[0] = orgnConnectionPoint.GetIntersection(points[0], points[points.Count - 1]);
                    if (!keepEnd) points[points.Count - 1] = destConnectionPoint.GetIntersection(points[points.Count - 1], points[0]);
                }

                if (keepAnchorsPos == Anchoring.Reassign)
                {
                    int nearest = -1;
                    points[0] = orgnConnectionPoint.NearestAnchorPoint(points[0], ref nearest);
                    SetOrgnAnchor(nearest);
                    points[points.Count - 1] = destConnectionPoint.NearestAnchorPoint(points[points.Count - 1], ref nearest);
                    SetDestAnchor(nearest);
                }

                ShapeImpl.ArrangePointsEvenly(this, keepAnchorsPos);
                // keepInsideNodes also runs the node-following update, which re-places dynamic
                // links on the borders.
                if (keepInsideNodes) UpdatePosFromOrgAndDest(true);
            }

            orgnConnectionPoint.SaveEndRelative();
            destConnectionPoint.SaveEndRelative();

            if (SubordinateGroup != null)
            {
                InteractionState ist = InteractionState.CreateGroupUpdate(this, null);
                SubordinateGroup.UpdateObjects(ist);
            }
        }

        /// <summary>
        /// Puts both ends on the line between the connections' initial points, clipped to the
        /// outlines when the nodes don't overlap.
        /// </summary>
        internal void PlaceEndsAtCentralLine()
        {
            points[0] = orgnConnectionPoint.GetInitialPoint();
            points[points.Count - 1] = destConnectionPoint.GetInitialPoint();

            if (!orgnConnectionPoint.NodesIntersect(destConnectionPoint))
            {
                points[0] = orgnConnectionPoint.GetIntersection(
                    points[0], points[points.Count - 1]);
                points[points.Count - 1] = destConnectionPoint.GetIntersection(
                    points[points.Count - 1], points[0]);
            }
            
            orgnConnectionPoint.SaveEndRelative();
            destConnectionPoint.SaveEndRelative();
        }
        
        /// <summary>
        /// Reset the origin and destination nodes of the link by specifying connection points.
        /// </summary>
        public void SetOrgAndDest(ConnectionPoint orgConnectionPoint, ConnectionPoint trgConnectionPoint)
        {
            // Sets both connection points directly, without adding the link to the nodes' link
            // lists; UpdateNodeCollections is the member that does that.
            orgnConnectionPoint = orgConnectionPoint;
            destConnectionPoint = trgConnectionPoint;
            
            // Ends are placed on the line between the nodes before they snap to the nearest
            // anchors.
            PlaceEndsAtCentralLine();

            int nearest = -1;
            StartPoint = orgnConnectionPoint.NearestAnchorPoint(StartPoint, ref nearest);
            SetOrgnAnchor(nearest);
            EndPoint = destConnectionPoint.NearestAnchorPoint(EndPoint, ref nearest);
            SetDestAnchor(nearest);
            
            // A self-loop gets its loop shape; any other link spreads its points and, if dynamic,
            // re-places its ends.
            if (IsReflexive())
            {
                SetReflexive();
            }
            else
            {
                UpdatePoints(points[points.Count - 1]);
                if (dynamic)
                    UpdatePosFromOrgAndDest(true);
            }
            
            RectFromPoints();
            
            orgnConnectionPoint.SaveEndRelative();
            destConnectionPoint.SaveEndRelative();

            // Routes only when auto-routing is on and the link isn't a self-loop.
            DoRoute();
        }

        internal int SplitSegment(AdjustmentHandle handle, PointF pt)
        {
            LinkAdjustmentHandle lah = handle as LinkAdjustmentHandle;
            if (lah == null) return 0;
            // The undo record is made before the split changes the points.
            Parent.UndoManager.OnModifyItem(this);
            
            int pointNum = lah.PointIndex;
            // Returns what the shape strategy reports for the split; the LinkSplit event is raised
            // only when that is positive.
            int res = ShapeImpl.SplitLinkSegment(this, pointNum, pt);
            if (res > 0) Parent.RaiseLinkSplit(this);
                
            return res;
        }

        internal void UpdatePoints(PointF p)
        {
            ShapeImpl.ArrangePointsEvenly(this, p);
        }

        internal void AssignOrthogonalPath(PointCollection points)
        {
            ShapeImpl.AssignOrthogonalPath(this, points, Parent.RoundedLinksRadius);
        }

        internal override void OnChangeZ()
        {            
            // A z-order change alters which links draw arcs over which, so the cached crossings
            // are dropped.
            ResetCrossings();
        }

        /// <summary>
        /// Create new LinkLabel and add for custom positioning.
        /// </summary>
        public LinkLabel AddLabel(string text)
        {
            LinkLabel label = new LinkLabel(this, text);
            AddLabel(label);
            return label;
        }

        /// <summary>
        /// Explicitly add a LinkLabel.
        /// </summary>
        public void AddLabel(LinkLabel label)
        {
            // The list is created on first use; adding marks the diagram dirty.
            if (labels == null) labels = new List<LinkLabel>();
            labels.Add(label);
            label.Link = this;
            SetDiagramDirty();
        }

        /// <summary>
        /// Removes a LinkLabel.
        /// </summary>
        public void RemoveLabel(LinkLabel label)
        {
            if (labels != null)
            {
                labels.Remove(label);
                SetDiagramDirty();
            }
        }
        
        /// <summary>
        /// Return the LinkLabel that is covering the specified point.
        /// </summary>
        public LinkLabel LabelFromPoint(PointF point)
        {
            // Returns the first label whose layout rectangle contains the point, in list order.
            if (labels == null) return null;
            
            foreach (LinkLabel l in labels)
            {
                if (l.GetLayoutRect().Contains(point))
                    return l;
            }
            return null;
        }

        /// <summary>
        /// Copies the points and cascade orientation so CancelModify can restore them.
        /// </summary>
        private LinkSegmentsState SaveSegments()
        {
            LinkSegmentsState res = new LinkSegmentsState();
            
            res.ControlPoints = points.Clone();
            res.CascadeStartHorizontal = cascadeStartHorizontal;

            return res;
        }

        private void RestoreSegments(LinkSegmentsState state)
        {
            points = state.ControlPoints.Clone();
            cascadeStartHorizontal = state.CascadeStartHorizontal;
        }

        internal float DistanceToPoint(PointF point, ref int segmNum)
        {
            return ShapeImpl.DistanceToLink(this, point, ref segmNum);
        }

        /// <summary>
        /// Tests whether this link intersects a specified node.
        /// </summary>
        public bool Intersects(DiagramNode node)
        {
            // Tests each segment between stored points against each outline edge, closing the
            // outline with modulo; for Bezier links the stored points are the control points
            // rather than the curve.
            PointCollection nodePts = node.GetOutlinePoly(false);
            for (int i = 0; i < points.Count - 1; i++)
                for (int j = 0; j < nodePts.Count; j++)
                {
                    PointF l1start = points[i];
                    PointF l1end = points[i + 1];
                    PointF l2start = nodePts[j];
                    PointF l2end = nodePts[(j + 1) % nodePts.Count];
                    PointF ptIntersect = new PointF(0, 0);
                    if (Utilities.SegmentIntersect(l1start, l1end, l2start, l2end, ref ptIntersect))
                        return true;
                }
            return false;
        }

        /// <summary>
        /// Tests whether this link intersects another link.
        /// </summary>
        /// <param name="link">The link to test intersection with.</param>
        /// <returns>True if the specified link intersects this one, otherwise false.</returns>
        public bool Intersects(DiagramLink link)
        {
            PointCollection l1Pts = ShapeImpl.ConvertSegmentToPolyline(this, 30);
            PointCollection l2Pts = link.ShapeImpl.ConvertSegmentToPolyline(link, 30);
            for (int i = 0; i < l1Pts.Count - 1; i++)
                for (int j = 0; j < l2Pts.Count - 1; j++)
                {
                    PointF l1start = l1Pts[i];
                    PointF l1end = l1Pts[i + 1];
                    PointF l2start = l2Pts[j];
                    PointF l2end = l2Pts[j + 1];
                    PointF ptIntersect = new PointF(0, 0);
                    if (Utilities.SegmentIntersect(l1start, l1end, l2start, l2end, ref ptIntersect))
                        return true;
                }
            return false;
        }

        /// <summary>
        /// Gets an array of ponts describing precisely the geometry of the item.
        /// </summary>
        /// <remarks>
        /// May be time consuming for some shapes. Use for non time-critical operations only!
        /// </remarks>
        public override PointCollection GetOutlinePoly(bool rendering)
        {
            // Approximates the link's outline by widening the path with a two-millimetre pen and
            // flattening it into points.
            PointCollection res = new PointCollection(0);
            GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(FillMode.Alternate);
            if (shape == LinkShape.Bezier)
            {
                path.AddBeziers(points.GetArray());
            }
            else
            {
                path.AddLines(points.GetArray());
            }
            System.Drawing.Pen pen = new System.Drawing.Pen(Color.Black, 2 * Constants.GetMillimeter(MeasureUnit));
            try
            {
                // Exceptions from Widen are swallowed, and the unwidened path is flattened
                // instead.
                path.Widen(pen);
            }
            catch { }
            path.Flatten();
            res.AddRange(path.PathPoints);
            pen.Dispose();
            path.Dispose();

            return res;
        }
                
        protected internal override void OnMeasureUnitChanged()
		{
            UpdateText ();
        }

        /// <summary>
        /// The common refresh after a geometry change: relative positions are saved again, attached
        /// items are told, and crossings and text are recomputed.
        /// </summary>
        internal void OnShapeChanged(bool updateGroups, bool segmentsChanged, bool updateConnectionPoints)
        {
            if (updateConnectionPoints)
			{
				if (orgnConnectionPoint != null) 
					orgnConnectionPoint.SaveEndRelative(true);
				if (destConnectionPoint != null) 
					destConnectionPoint.SaveEndRelative(true);
            }

            if (updateGroups && SubordinateGroup != null)
            {
                if (segmentsChanged) 
                    SubordinateGroup.OnSegmentsChanged();
                
                InteractionState ist = InteractionState.CreateGroupUpdate(this, null);
                SubordinateGroup.UpdateObjects(ist);
            }

            ResetCrossings();
            UpdateText();
        }
        
		[Obsolete("Use DestinationConnection.")]
		internal ConnectionPoint GetDestLink()
        {
            return destConnectionPoint;
        }

        [Obsolete("Use OriginConnection.")]
        internal ConnectionPoint GetOrgnLink()
        {
            return orgnConnectionPoint;
        }

        /// <summary>
        /// The SetSelfLoopShape event can shape the loop itself; otherwise the origin node applies
        /// its default loop shape.
        /// </summary>
        private void SetReflexive()
        {
            bool done = Parent != null && Parent.RaiseSetSelfLoopShape(this);
            if (!done) Origin.SetReflexive(this);
        }

        /// <summary>
        /// A self-loop has both connections on the same node, as SameNode decides.
        /// </summary>
        internal bool IsReflexive()
        {
            return orgnConnectionPoint != null && destConnectionPoint != null && 
                orgnConnectionPoint.SameNode(destConnectionPoint);
        }

        internal bool BothEndsSelected()
        {
            if (Origin.Selected && Destination.Selected) return true;

            return false;
        }

        /// <summary>
        /// Registers the link with both end nodes through their connection points.
        /// </summary>
        internal void UpdateNodeCollections()
        {
            orgnConnectionPoint.AddLinkToNode();
            destConnectionPoint.AddLinkToNode();
        }

        /// <summary>
        /// Places both ends at the given anchor positions and saves their relative positions.
        /// </summary>
        internal void AdjustEnds(AnchorPosition orgnAnchor, AnchorPosition destAnchor)
        {
            points[0] = orgnConnectionPoint.GetAnchoredPoint(orgnAnchor, false);
            points[points.Count - 1] = destConnectionPoint.GetAnchoredPoint(destAnchor, false);            
            
            orgnConnectionPoint.SaveEndRelative();
            destConnectionPoint.SaveEndRelative();
        }

        /// <summary>
        /// Keeps the link's form when one end moves by (dx, dy). It does nothing for self-loops,
        /// routed links, links not keeping their form, or a zero move.
        /// </summary>
        internal void Retain(float dx, float dy, bool originChanged)
        {
            if (IsReflexive()) return;
            if (autoRoute) return;
            if (!retainForm) return;
            if (dx == 0 && dy == 0) return;

            PointF unch, moved, chg;
            // chg is the end that stays fixed; unch is the old position of the moving end, and
            // moved its new position.
            if (originChanged)
            {
                chg = points[points.Count - 1];
                unch = points[0];
            }
            else
            {
                chg = points[0];
                unch = points[points.Count - 1];
            }
            moved = new PointF(unch.X + dx, unch.Y + dy);

            if (shape != LinkShape.Cascading)
            {
                float ang1 = 0, dist1 = 0,
                      ang2 = 0, dist2 = 0,
                      diffa, distq;
                // Non-cascading links rotate and scale their inner points around the fixed end.
                // E.g. fixed end (0,0) and moving end (10,0)→(20,0) give angle 0 and scale 2, so
                // (5,3) becomes (10,6).
                Convert.CartesianToPolar(chg, unch, ref ang1, ref dist1);
                Convert.CartesianToPolar(chg, moved, ref ang2, ref dist2);
                diffa = ang2 - ang1;

                // A zero-length link would divide by zero, so its inner points collapse onto the
                // fixed end.
                if (dist1 == 0) distq = 0;
                else distq = dist2 / dist1;

                for (int i = 1; i < points.Count - 1; i++)
                {
                    PointF p = points[i];
                    Convert.CartesianToPolar(chg, p, ref ang1, ref dist1);
                    ang1 += diffa;
                    dist1 *= distq;

                    Convert.PolarToCartesian(chg, ang1, dist1, ref p);
                    points[i] = p;
                }
            }
            else
            {
                PointF oldOrg = points[0], newOrg;

                PointF oldDest = points[points.Count - 1], newDest;
                if (originChanged)
                {
                    newOrg = new PointF(oldOrg.X + dx, oldOrg.Y + dy);
                    newDest = oldDest;
                }
                else
                {
                    newOrg = oldOrg;
                    newDest = new PointF(oldDest.X + dx, oldDest.Y + dy);
                }

                // Cascading links scale X and Y separately from the origin, so their segments stay
                // axis-aligned. E.g. X span 10→20 gives kx 2; a span under 0.0001 gives 0, putting
                // the inner points on the new origin's coordinate.
                float kx;
                if (Math.Abs(oldDest.X - oldOrg.X) > 0.0001)
                    kx = (newDest.X - newOrg.X) / (oldDest.X - oldOrg.X);
                else
                    kx = 0;

                float ky;
                if (Math.Abs(oldDest.Y - oldOrg.Y) > 0.0001)
                    ky = (newDest.Y - newOrg.Y) / (oldDest.Y - oldOrg.Y);
                else
                    ky = 0;

                for (int i = 1; i < points.Count - 1; i++)
                {
                    PointF p = points[i];

                    p.X = kx * (p.X - oldOrg.X) + newOrg.X;
                    p.Y = ky * (p.Y - oldOrg.Y) + newOrg.Y;

                    points[i] = p;
                }

                // The strategy then realigns the points next to the ends.
                ShapeImpl.UpdateRelatedToEndPoints(this);
            }
        }
        
        internal DummyNode GetDummyNode()
        {
            // Without a diagram a new dummy node is made each time; with one, the diagram's shared
            // Dummy is returned.
            if (Parent != null)
                return Parent.Dummy;
            else
                return new DummyNode(null);
        }

        protected override void OnStyleChanged()
        {
            base.OnStyleChanged();
            UpdateText();
        }

        #region IAnimationItem Members

        /// <summary>
        /// Implements interpolating of property values as specified by the animation's delta.
        /// </summary>
        /// <param name="animation">The animation currently being played.</param>
        /// <param name="animationDelta">Current animation delta.</param>
        public virtual void UpdateAnimation(Animations.Animation animation, double animationDelta)
        {
            // Animates the head arrowhead size linearly: e.g. from 5 to 15 at delta 0.3 gives 8;
            // the union of the repaint rectangles before and after is repainted.
            float startValue = (float)animation.Options.FromValue;
            float endValue = (float)animation.Options.ToValue;

            RectangleF original = GetRepaintRect(true);
            HeadShapeSize = startValue + (endValue - startValue) * (float)animationDelta;
            RectangleF updated = RectangleF.Union(original, GetRepaintRect(true));
            
            Repaint(updated);
        }

        #endregion
        
        #region Properties
        /// <summary>
        /// The same collection as ControlPoints; after editing points through either, call
        /// UpdateFromPoints so that the crossings, text and groups follow.
        /// </summary>
        internal PointCollection Points
        {
            get { return points; }
            set { points = value; }
        }

        internal PointF OriginPoint
        {
            get { return points[0]; }
        }
        
        internal PointF DestinationPoint
        {
            get { return points[points.Count - 1]; }
        }
        
        /// <summary>
        /// Gets the polyline (list of points) that determines the shape of the link.
        /// </summary>
        public PointCollection ControlPoints
        {
            get { return points; }
        }
        
        /// <summary>
        /// Gets or sets the coordinates of the link's start point.
        /// </summary>
        public PointF StartPoint
        {
            get { return points[0]; }
            // The setter only writes the point, without updating connections, crossings or text.
            set { points[0] = value; }
        }

        /// <summary>
        /// Gets or sets the coordinates of the link's end point.
        /// </summary>
        public PointF EndPoint
        {
            get { return points[points.Count - 1]; }
            set { points[points.Count - 1] = value; }
        }
        
        /// <summary>
        /// Gets or sets the link's shape - polyline or Bezier.
        /// </summary>
        public LinkShape Shape
        {
            get { return shape; }
            // Changing the shape keeps the segment count, but a cascading self-loop gets 3
            // segments and a cascading link needs at least 2; the points are then rebuilt,
            // arranged keeping anchors, rerouted and redrawn.
            set
            {
                if (shape != value)
                {
                    int segments = SegmentCount;
                    
				    SetDiagramDirty();
                    Repaint(HasAttachedGroup());
                    shape = value;

                    if (IsReflexive() && shape == LinkShape.Cascading) SetSegments(3);
                    else if (shape == LinkShape.Cascading && segments == 1) SetSegments(2);
                    else SetSegments(segments);

                    ArrangePoints(Anchoring.Keep);
                    DoRoute();
                    ResetCrossings();
                    UpdateText();
                    Repaint();
                }
            }
        }
        
        /// <summary>
        /// Strategy for the current shape; an unknown value falls back to the polyline strategy.
        /// </summary>
        private LinkShapeBase ShapeImpl
        {
            get
            {
                switch (shape)
                {
                    case LinkShape.Bezier: return BezierLinkShape.Instance;
                    case LinkShape.Polyline: return PolylineLinkShape.Instance;
                    case LinkShape.Cascading: return CascadingLinkShape.Instance;
                    case LinkShape.Spline: return SplineLinkShape.Instance;
                    default: return PolylineLinkShape.Instance;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the pen used to stroke the link's head shape.
        /// </summary>
        public Pen HeadPen
        {
            get { return headPen; }
            set 
            {
                headPen = value;
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Get the pen that will actually be used to stroke the link's arrowhead when it is rendered (for internal use).
        /// </summary>
        public Pen EffectiveHeadPen
        {
            // Without an explicit head pen, a new pen is built from the HeadStroke style values on
            // every call.
            get
            {                
                if (headPen != null)
                    return headPen;

                Pen p = new Pen((Brush)GetValue("HeadStroke"),
                    (float)(double)GetValue("HeadStrokeThickness"));
                    
                p.DashStyle = (DashStyle)GetValue("HeadStrokeDashStyle");
                return p;
            }
        }
        
        /// <summary>
        /// Gets the pen that will actually be used to stroke the link's arrowhead when it is rendered (for internal use).
        /// </summary>
        public System.Drawing.Pen GetEffectiveHeadPen(IGraphics graphics)
        {
            // Returns a new GDI pen that the caller disposes, as Draw does; without an explicit
            // head pen the style values give the brush, width and dash style.
            RectangleF bounds = GetBounds();
            if (headPen != null)
                return headPen.CreateGdiPen(graphics, bounds);
            
            System.Drawing.Brush brush = ((Brush)GetValue("HeadStroke")).CreateGdiBrush(bounds);
            float width = (float)(double)GetValue("HeadStrokeThickness");
            // The width is adjusted for the target graphics before the pen is created.
            width = Utilities.AdjustPenWidth(width, graphics);

			System.Drawing.Pen p = new System.Drawing.Pen(brush, width);
            p.DashStyle = (DashStyle)GetValue("HeadStrokeDashStyle");
            return p;
        }

        protected override void OnTextChanged()
        {
            // The layout is rebuilt before the base raises its notifications, so handlers see the
            // new text placement.
            UpdateText();
            base.OnTextChanged();
        }

        /// <summary>
        /// Default text for new links comes from the diagram's LinkText.
        /// </summary>
        internal override string DefaultText(Diagram diagram)
        {
            return diagram.LinkText;
        }

        /// <summary>
        /// Gets or sets the item's font.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // The layout depends on the measured text size, so a font change rebuilds it.
                base.Font = value;
                UpdateText();
            }
        }
        
        /// <summary>
        /// Gets or sets the link text style.
        /// </summary>
        public LinkTextStyle TextStyle
        {
            get { return textStyle; }
            set
            {
                // Unchanged values return early; otherwise the layout is rebuilt, the diagram
                // marked dirty and the link repainted.
                if (textStyle == value) return;
                
                textStyle = value;
                UpdateText();
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets the text alignment of the link.
        /// </summary>
        public StringAlignment TextAlignment
        {
            get { return textAlignment; }
            set 
            {
                if (textAlignment == value) return;
                
                textAlignment = value;
                UpdateText();
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets the shape of the link head.
        /// </summary>
        public Shape HeadShape
        {
            get { return headShape; }
            set
            {
                // Arrowhead setters only mark the diagram dirty and repaint; they don't recompute
                // text or crossings.
                if (headShape == value) return;
                headShape = value;
                SetDiagramDirty();
                Repaint();
            }
        }
        
        /// <summary>
        /// Gets or sets the shape of the link base.
        /// </summary>
        public Shape BaseShape
        {
            get { return baseShape; }
            set
            {
                if (baseShape == value) return;
                baseShape = value;
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets the shape of the intermediate arrow heads.
        /// </summary>
        public Shape IntermediateShape
        {
            get { return intermediateShape; }
            set
            {
                if (intermediateShape == value) return;
                intermediateShape = value;
                SetDiagramDirty();
                Repaint();
            }
        }
        
        /// <summary>
        /// Gets or sets the size of the link arrowhead.
        /// </summary>
        public float HeadShapeSize
        {
            get { return headShapeSize; }
            set
            {
                if (headShapeSize != value)
                {
                    headShapeSize = value;
                    SetDiagramDirty();
                    Repaint();
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the size of the link base.
        /// </summary>
        public float BaseShapeSize
        {
            get { return baseShapeSize; }
            set
            {
                if (baseShapeSize != value)
                {
                    baseShapeSize = value;
                    SetDiagramDirty();
                    Repaint();
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the intermediate arrow heads.
        /// </summary>
        public float IntermediateShapeSize
        {
            get { return intermediateShapeSize; }
            set
            {
                if (intermediateShapeSize != value)
                {
                    intermediateShapeSize = value;
                    SetDiagramDirty();
                    Repaint();
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the anchor index of the link's origin node.
        /// </summary>
        public int OriginAnchor
        {
            get { return originAnchor; }
            // A new anchor moves the start onto that anchor and updates the link; an index the
            // connection rejects leaves the point where it is and clears the anchor to -1.
            set
            {
                if (value != originAnchor)
                {
                    Repaint(HasAttachedGroup());
                    PointF pos = new PointF(0, 0);
                    if (orgnConnectionPoint.GetAnchorPos(value, ref pos))
                    {
                        points[0] = pos;
                        SetOrgnAnchor(value);
                        UpdateFromPoints();
                    }
                    else
                    {
                        SetOrgnAnchor(-1);
                    }
                    Repaint(HasAttachedGroup());
                }
            }
        }

        /// <summary>
        /// Gets or sets the anchor index of the link's destination node.
        /// </summary>
        public int DestinationAnchor
        {
            get { return destinationAnchor; }
            set
            {
                if (value != destinationAnchor)
				{
					Repaint(HasAttachedGroup());
					PointF pos = new PointF(0, 0);
                    if (destConnectionPoint.GetAnchorPos(value, ref pos))
                    {
                        points[points.Count - 1] = pos;
                        SetDestAnchor(value);
                        UpdateFromPoints();
                    }
                    else
                    {
                        SetDestAnchor(-1);
                    }
					Repaint(HasAttachedGroup());
				}
            }
        }

        /// <summary>
        /// Gets or sets the number of link segments.
        /// </summary>
        public int SegmentCount
        {
            get
            {
                // E.g. a Bezier link with 7 points has 2 segments, and a polyline with 7 points
                // has 6.
                if (shape == LinkShape.Bezier)
                    return (points.Count - 1) / 3;
                return points.Count - 1;
            }
            set
            {
                // Values that equal the current count, are 0 or less, or give a one-segment
                // cascading link are ignored.
                if (SegmentCount == value)
                    return;
                if (value <= 0)
                    return;
                if (value == 1 && shape == LinkShape.Cascading)
                    return;

                Repaint(HasAttachedGroup());
                // The points are rebuilt, then arranged without changing the count again
                // (allowChangeSegments false).
                SetSegments(value);
		        ArrangePoints(Anchoring.Keep, false, false);
                ResetCrossings();
                UpdateText();
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Rebuilds the points with no arrangement, repaint or dirty flag.
        /// </summary>
        internal short InternalSegmentCount
        {
            set
            {
                SetSegments(value);
            }
        }

        /// <summary>
        /// Gets whether the link is connected, i.e. both ends are positioned on nodes.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Dummy ends count as not connected.
                if (Origin == null || Origin is DummyNode)
                    return false;
                if (Destination == null || Destination is DummyNode)
                    return false;
                return true;
            }
        }
        
        /// <summary>
        /// Gets or sets the origin node of the link.
        /// </summary>
        /// <remarks>
        /// Set to null to make start point of the link a dangling pointer.
        /// </remarks>
        public DiagramNode Origin
        {
            get 
            {
                if (orgnConnectionPoint == null)
                    return null;
                return orgnConnectionPoint.Node;
            }
            // A new origin moves the start to the new node's border. The end is clipped and
            // snapped again only if it has no anchor, then the path is reshaped, updated and
            // rerouted.
            set
            {
                SetupOriginConnection(value);
                
                // Without a destination connection there is nothing to measure against yet.
                if (destConnectionPoint == null)
                    return;

                StartPoint = orgnConnectionPoint.GetInitialPoint();
                if (!orgnConnectionPoint.NodesIntersect(destConnectionPoint))
                {
                    StartPoint = orgnConnectionPoint.GetIntersection(StartPoint, EndPoint);
                    if (destinationAnchor == -1)
                        EndPoint = destConnectionPoint.GetIntersection(EndPoint, StartPoint);
                }
                int nearest = -1;
                StartPoint = orgnConnectionPoint.NearestAnchorPoint(StartPoint, ref nearest);
                SetOrgnAnchor(nearest);

                if (destinationAnchor == -1)
                {
                    nearest = -1;
                    EndPoint = destConnectionPoint.NearestAnchorPoint(EndPoint, ref nearest);
                    SetDestAnchor(nearest);
                }

                if (IsReflexive())
                {
                    SetReflexive();
                }
                else
                {
                    UpdatePoints(points[points.Count - 1]);
                    if (dynamic)
                        UpdatePosFromOrgAndDest(true);
                }

                RectFromPoints();
                UpdateFromPoints();
                DoRoute();
            }
        }

        /// <summary>
        /// Gets or sets the destination node of the link.
        /// </summary>
        /// <remarks>
        /// Set to null to make end point of the link a dangling pointer.
        /// </remarks>
        public DiagramNode Destination
        {
            get 
            {
                if (destConnectionPoint == null)
                    return null;
                return destConnectionPoint.Node;
            }
            // Mirror of the Origin setter: the end is always re-placed, and the start only when it
            // has no anchor.
            set
            {
                SetupDestConnection(value);

                if (orgnConnectionPoint == null)
                    return;
                
                EndPoint = destConnectionPoint.GetInitialPoint();
                if (!orgnConnectionPoint.NodesIntersect(destConnectionPoint))
                {
                    if (originAnchor == -1)
                        StartPoint = orgnConnectionPoint.GetIntersection(StartPoint, EndPoint);
                    EndPoint = destConnectionPoint.GetIntersection(EndPoint, StartPoint);
                }
                int nearest = -1;
                if (originAnchor == -1)
                {
                    StartPoint = orgnConnectionPoint.NearestAnchorPoint(StartPoint, ref nearest);
                    SetOrgnAnchor(nearest);
                }
                nearest = -1;
                EndPoint = destConnectionPoint.NearestAnchorPoint(EndPoint, ref nearest);
                SetDestAnchor(nearest);

                if (IsReflexive())
                {
                    SetReflexive();
                }
                else
                {
                    UpdatePoints(points[points.Count - 1]);
                    if (dynamic)
                        UpdatePosFromOrgAndDest(true);
                }
                
                RectFromPoints();
                UpdateFromPoints();
                DoRoute();
            }
        }
        
        /// <summary>
        /// Gets or sets the origin connection point of the link.
        /// </summary>
        public ConnectionPoint OriginConnection
        {
            get
            {
                return orgnConnectionPoint;
            }
            // Sets the connection and then, when the other end exists, follows the nodes without
            // the modification check and clips the free ends again.
            set
            {                
                SetupOriginConnection(value);
                
                if (destConnectionPoint != null) 
                {
                    UpdatePosFromOrgAndDest(false);
                    UpdateIntersections();
                }
                Repaint(true);
			    SetDiagramDirty();
            }
        }

        /// <summary>
        /// Gets or sets the destination connection point of the link.
        /// </summary>
        public ConnectionPoint DestinationConnection
        {
            get
            {
                return destConnectionPoint;
            }
            set
            {
                SetupDestConnection(value);
                
                if (orgnConnectionPoint != null) 
                {
                    UpdatePosFromOrgAndDest(false);
                    UpdateIntersections();
                }
                Repaint(true);
			    SetDiagramDirty();
            }
        }

        /// <summary>
        /// Gets or sets the origin row index of the link.
        /// </summary>
        public int OriginIndex
        {
            // Nodes with items report the row; other nodes report the anchor index.
            get
            { 
                return orgnConnectionPoint != null && orgnConnectionPoint.Node.HasItems ? 
                    orgnConnectionPoint.Row : originAnchor; 
            }
            set
            {
                // Table connections are row-specific, so a new row gets a new connection point,
                // and the old and new points swap places in the table's link lists.
                if (orgnConnectionPoint is TableConnectionPoint)
                {
                    ConnectionPoint oldLink = orgnConnectionPoint;
                    TableNode prevTable = (TableNode)Origin;
                    orgnConnectionPoint = prevTable.CreateConnectionPoint(this, false, value);
                    StartPoint = orgnConnectionPoint.GetInitialPoint();
                    if (!orgnConnectionPoint.NodesIntersect(destConnectionPoint))
                        StartPoint = orgnConnectionPoint.GetIntersection(
                            StartPoint, EndPoint);
                    
                    int nearest = -1;
                    StartPoint = orgnConnectionPoint.NearestAnchorPoint(StartPoint, ref nearest);
                    SetOrgnAnchor(nearest);
                    
                    if (dynamic)
                        UpdatePosFromOrgAndDest(true);
                    RectFromPoints();

                    if (!Standalone)
                    {
                        oldLink.RemoveLinkFromNode();
                        orgnConnectionPoint.AddLinkToNode();
                    }
                    orgnConnectionPoint.SaveEndRelative();
                    DoRoute();
                    UpdateFromPoints();
                    if (Parent != null)
                        Parent.Invalidate();
                }
                else if (orgnConnectionPoint != null && orgnConnectionPoint.Node.HasItems)
                    orgnConnectionPoint.Row = value;
                else OriginAnchor = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the destination row index of the link.
        /// </summary>
        public int DestinationIndex
        {
            get
            { 
                return destConnectionPoint != null && destConnectionPoint.Node.HasItems ? 
                    destConnectionPoint.Row : destinationAnchor; 
            }
            set
            {
                // Mirror of OriginIndex for the destination end.
                if (destConnectionPoint is TableConnectionPoint)
                {
                    ConnectionPoint oldLink = destConnectionPoint;
                    TableNode prevTable = (TableNode)Destination;
                    destConnectionPoint = prevTable.CreateConnectionPoint(this, true, value);
                    EndPoint = destConnectionPoint.GetInitialPoint();
                    if (!orgnConnectionPoint.NodesIntersect(destConnectionPoint))
                        EndPoint = destConnectionPoint.GetIntersection(
                            EndPoint, StartPoint);
                    int nearest = -1;
                    EndPoint = destConnectionPoint.NearestAnchorPoint(EndPoint, ref nearest);
                    SetDestAnchor(nearest);
                    if (dynamic)
                        UpdatePosFromOrgAndDest(true);
                    RectFromPoints();

                    if (!Standalone)
                    {
                        oldLink.RemoveLinkFromNode();
                        destConnectionPoint.AddLinkToNode();
                    }
                    destConnectionPoint.SaveEndRelative();
                    DoRoute();
                    UpdateFromPoints();
                    if (Parent != null)
                        Parent.Invalidate();
                }
                else if (destConnectionPoint != null && destConnectionPoint.Node.HasItems)
                    destConnectionPoint.Row = value;
                else DestinationAnchor = value;
            }
        }
        
        /// <summary>
        /// Gets or sets whether the link is "dynamic".
        /// </summary>
        /// <remarks>
        /// A dynamic link is able to change its endpoints depending on 
        /// which side of the nodes is the closer respectively.
        /// </remarks>
        public bool Dynamic
        {
            get { return dynamic; }
            set
            {
                if (dynamic == value)
                    return;

                dynamic = value;
                SetDiagramDirty();
            }
        }
        
        /// <summary>
        /// Gets or sets whether arbitrary links between nodes will keep their form.
        /// </summary>
        public bool RetainForm
        {
            get { return retainForm; }
            set 
            {
                if (retainForm == value)
                    return;

                retainForm = value;
                SetDiagramDirty();
            }
        }

        /// <summary>
        /// Gets or sets whether the when the link is reposition or reconnected it will
        /// be automatically re-routed.
        /// </summary>
        /// <remarks> 
        /// When routing is enabled, the second and the second to the last points of the 
        /// link, apart from the origin and destination respectively, are used as hints 
        /// where to place the link's origin and end point. Routing algorithms also try 
        /// to make keep other points of the link, so that the connections between start 
        /// and end of the link look "alike".<br/>
        /// Furthermore, when placing the link's endpoints, the algorithm will 
        /// place them on closest sides of the connected nodes.
        /// </remarks>
        public bool AutoRoute
        {
            get { return autoRoute; }
            set 
            {
                if (autoRoute == value)
                    return;

                // Turning routing on reroutes at once when the diagram's RerouteLink allows it.
                Repaint(HasAttachedGroup());
                autoRoute = value;
                if (Parent != null)
                {
                    if (autoRoute && Parent.RerouteLink(this))
                        DoRoute();

                    SetDiagramDirty();
                    Repaint();
                }
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the first segment in a cascading link.
        /// </summary>
        public Orientation CascadeOrientation
        {
            get { return cascadeOrientation; }
            set
            {
                if (cascadeOrientation == value)
                    return;
                
                cascadeOrientation = value;
                SetDiagramDirty();
                // Only cascading links are rearranged, because the orientation affects only them.
                if (shape == LinkShape.Cascading)
                {
                    Repaint(HasAttachedGroup());
                    ArrangePoints(Anchoring.Keep);
                    Repaint(HasAttachedGroup());
                }
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool CascadeStartHorizontal
        {
            get { return cascadeStartHorizontal; }
            set { cascadeStartHorizontal = value; }
        }
        
        /// <summary>
        /// The last segment is horizontal when the start is horizontal and there is an odd number
        /// of segments, or the start is vertical and the number is even. E.g. 4 points (3 segments)
        /// starting horizontal give H,V,H, so true.
        /// </summary>
        internal bool CascadeEndHorizontal
        {
            get
            {
                int last = points.Count - 1;
                if ((cascadeStartHorizontal && last % 2 != 0) ||
                    (!cascadeStartHorizontal && last % 2 == 0))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets or sets whether the origin point of the link can be moved interactively.
        /// </summary>
        public bool AllowMoveStart
        {
            get { return allowMoveStart; }
            set 
            {
                if (allowMoveStart != value)
                {
                    allowMoveStart = value;
                    SetDiagramDirty();
                }
            }
        }
        
        /// <summary>
        /// Gets or sets whether the destination point of the link can be moved interactively.
        /// </summary>
        public bool AllowMoveEnd
        {
            get { return allowMoveEnd; }
            set
            {
                if (allowMoveEnd != value)
                {
                    allowMoveEnd = value;
                    SetDiagramDirty();
                }
            }
        }
        
        /// <summary>
        /// Gets or sets whether the link is visible (actually you should
        /// use the more lightweight Expand/Collapse methods).
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // GetCrossings skips hidden links, so a visibility change invalidates the crossing
                // caches.
                if (base.Visible == value) return;

                base.Visible = value;
                ResetCrossings();
            }
        }

        /// <summary>
        /// Gets or sets whether crossings of this link should be drawn.
        /// </summary>
        public bool DrawCrossings
        {
            get { return drawCrossings; }
            set
            {
                if (drawCrossings == value)
                    return;

                drawCrossings = value;
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets whether and how the link is drawn by custom drawing events.
        /// </summary>
        public CustomDraw CustomDraw
        {
            get { return customDraw; }
            set
            {
                if (customDraw == value)
                    return;

                customDraw = value;
                SetDiagramDirty();
                Repaint();
            }
        }
        
        /// <summary>
        /// Gets or sets whether the ends of the link will be placed at the border 
        /// of the nodes they are connected to as close as possible to the other end.
        /// </summary>
        public bool AutoSnapToNode
        {
            get { return autoSnapToNode; }
            set
            {
                if (autoSnapToNode == value)
                    return;

                autoSnapToNode = value;
                SetDiagramDirty();
            }
        }
        
        /// <summary>
        /// Gets or sets how link endpoints will be rendered when link is selected.
        /// </summary>
        public HandlesStyle HandlesStyle
        {
            get { return handlesStyle; }
            set 
            {
                if (handlesStyle == value)
                    return;

                handlesStyle = value;
                SetDiagramDirty();
                Repaint();
            }
        }
        
        /// <summary>
        /// Gets the total length of the link.
        /// </summary>
        public float Length
        {
            get
            {
                // Length of the flattened path from the shape strategy, so curves count their real
                // length.
                PointF[] pts = ShapeImpl.ConvertToPolyline(this);
                return (float)InternalUtils.Length(pts);
            }
        }

        /// <summary>
        /// Gets the bounding rectangle of the link.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                return GetBounds();
            }
        }

        /// <summary>
        /// Gets or sets the brush used to fill the base shape.
        /// </summary>
        public Brush BaseBrush
        {
            get { return baseBrush; }
            set
            {
                if (baseBrush == value)
                    return;
                
                baseBrush = value;
                SetDiagramDirty();
                Repaint();
            }
        }
        
        /// <summary>
        /// Gets or sets the brush used to fill the head shape.
        /// </summary>
        public Brush HeadBrush
        {
            get { return headBrush; }
            set
            {
                if (headBrush == value)
                    return;
                
                headBrush = value;
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets the brush used to fill intermediate arrow heads.
        /// </summary>
        public Brush IntermediateBrush
        {
            get { return intermediateBrush; }
            set
            {
                if (intermediateBrush == value)
                    return;

                intermediateBrush = value;
                SetDiagramDirty();
                Repaint();
            }
        }

        /// <summary>
        /// The node under the current interactive target, or null when there is no target.
        /// </summary>
        internal DiagramNode NewDest
        {
            get
            {
                return targetConnection == null ? null : targetConnection.Node;
            }
        }

        internal ConnectionPoint TargetConnection
        {
            get
            {
                return targetConnection;
            }
        }
        
        /// <summary>
        /// Sets routing without rerouting, repainting or marking the diagram dirty.
        /// </summary>
        internal bool SilentAutoRoute
        {
            set
            {
                autoRoute = value;
            }
        }

        /// <summary>
        /// Gets or sets the crossing radius for this link (in model coordinates).
        /// </summary>
        public float CrossingRadius
        {
            get { return crossingRadius; }
            set
            {
                // A new radius only invalidates the crossings; the next paint recomputes the arcs.
                if (crossingRadius == value) return;
                crossingRadius = value;
                ResetCrossings();
            }
        }

        /// <summary>
        /// Gets the custom labels.
        /// </summary>
        public List<LinkLabel> Labels
        {
            get { return labels; }
        }

        public override bool TopLevel
        {
            // With container nodes, the link counts as top level when either end node is;
            // otherwise the base decides.
            get
            {
                if (!ContainerNode.UsingContainerNodes) return true;

                if (Origin != null && Origin.TopLevel) return true;
                if (Destination != null && Destination.TopLevel) return true;
                return base.TopLevel;
            }
        }

        /// <summary>
        /// Nearest container holding both ends: the origin's container chain is collected, then the
        /// destination's chain is walked up to the first shared one. E.g. origin in A⊂B and
        /// destination in C⊂B give B.
        /// </summary>
        internal ContainerNode FindContainer()
        {
            if (!ContainerNode.UsingContainerNodes)
                return null;
            if (Origin == null || Origin.Container == null)
                return null;
            if (Destination == null || Destination.Container == null)
                return null;

            Set<ContainerNode> containers = new Set<ContainerNode>();
            for (ContainerNode parent = Origin.Container;
                parent != null; parent = parent.Container)
            {
                containers.Add(parent);
            }

            for (ContainerNode parent = Destination.Container;
                parent != null; parent = parent.Container)
            {
                if (containers.ContainsKey(parent))
                    return parent;
            }
            
            return null;
        }

        #endregion

        /// <summary>
        /// Output of UpdateText: the strings, rectangles and angles lists are parallel, index for
        /// index, and textFormat applies to every entry.
        /// </summary>
        internal class TextLayout
        {
            public ArrayList Rectangles;
            public ArrayList Angles;
            public ArrayList Strings;
            public StringFormat textFormat;

            public TextLayout()
            {
                Rectangles = new ArrayList();
                Angles = new ArrayList();
                Strings = new ArrayList();
            }
        }
    }
}
