using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.IO;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Geometry.Geometry2D;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents an arbitrary closed or open polyline in the diagram.
	/// </summary>
	public class FreeFormNode : DiagramNode
	{
		/// <summary>
		/// This is set only while UpdateFromPoints runs, so OnUpdateBounds does not transform the
		/// very points the new bounds came from.
		/// </summary>
		private bool updateFlag;

		/// <summary>
		/// Initializes a new instance of the <b>FreeFormNode</b> class.
		/// </summary>
		public FreeFormNode()
		{
			points = new List<PointF>();
		}

		/// <summary>
		/// Initializes a new instance of the <b>FreeFormNode</b> class with specific parent.
		/// </summary>
		/// <param name="parent">The parent diagram.</param>
		public FreeFormNode(Diagram parent) : base(parent)
		{
			points = new List<PointF>();
		}

		/// <summary>
		/// Initializes a new instance of the <b>FreeFormNode</b> class that has the same 
		/// values as a specified instance.
		/// </summary>
		/// <param name="prototype">
		/// An instance whose values are assigned to the new instance.
		/// </param>
		public FreeFormNode(FreeFormNode prototype) : base(prototype)
		{
			// The list is copied, so the clone's points are independent of the prototype's.
			points = new List<PointF>(prototype.points);
			closed = prototype.closed;
		}

		/// <summary>
		/// Gets or sets the coordinates of the shape.
		/// </summary>
		public List<PointF> Points
		{
			get { return points; }
			set
			{
				if (points != value)
				{
					// The given list is stored by reference, and only a repaint follows; bounds
					// are not recomputed here.
					points = value;
					this.Repaint();
				}
			}
		}

		private List<PointF> points;

		/// <summary>
		/// Maps a point index to that point's distance from the dragged point when the drag
		/// started.
		/// </summary>
		private Dictionary<int, double> attractedPoints = new Dictionary<int, double>();
		/// <summary>
		/// Snapshot taken in StartModify. UpdateModify offsets from it and CancelModify restores
		/// it, so the point count must not change during a drag.
		/// </summary>
		private List<PointF> originalPoints;

		/// <summary>
		/// Gets or sets a value denoting whether the free-form node
		/// is closed upon creation.
		/// </summary>
		/// <remarks>
		/// Closed free form nodes have interior as result of completed create interaction.
		/// </remarks>
		public bool Closed
		{
			get { return closed; }
			set
			{
				if (closed != value)
				{
					closed = value;
					this.Repaint();
				}
			}
		}

		/// <summary>
		/// Backing field for Closed.
		/// </summary>
		private bool closed = false;


		/// <summary>
		/// Refer to DiagramItem.StartCreate.
		/// </summary>
		protected internal override void StartCreate(PointF org)
		{
			base.StartCreate(org);
			points.Add(org);
		}

		/// <summary>
		/// Refer to DiagramItem.UpdateCreate.
		/// </summary>
		protected internal override void UpdateCreate(PointF current)
		{
			// StartCreate added the first point, so the list is never empty here. Repeated
			// positions are skipped to avoid duplicate consecutive points.
			PointF last = points[points.Count - 1];
			if (last != current)
			{
				points.Add(current);
				UpdateFromPoints(false);
			}
		}

		/// <summary>
		/// Overriden to automatically close the free-form node.
		/// </summary>
		protected internal override void CompleteCreate(PointF end)
		{
			base.CompleteCreate(end);
	
			// With no AutoCloseDistance the node always closes; otherwise it closes only when the
			// end lies within that distance of the first point.
			if (!Parent.AutoCloseDistance.HasValue ||
				(Parent.AutoCloseDistance.HasValue && Utilities.Distance(end, points[0]) < Parent.AutoCloseDistance.Value))
				closed = true;
		}

		/// <summary>
		/// Refer to DiagramItem.AllowCreate.
		/// </summary>
		protected internal override bool AllowCreate(PointF current, InteractionState ist)
		{
			return true;
		}


		/// <summary>
		/// Refer to DiagramItem.StartModify.
		/// </summary>
		protected internal override void StartModify(
			PointF org, AdjustmentHandle handle, InteractionState ist)
		{
			base.StartModify(org, handle, ist);

			// store original points
			originalPoints = new List<PointF>(points);

			// detect attracted points
			AdjustmentHandle ah = ist.AdjustmentHandle;
			FreeFormHandle fah = ah as FreeFormHandle;
			if (fah != null)
			{
				// The attraction radius is the smallest of a sixth of the width, a sixth of the
				// height and FreeFormAttractDistance. For example, 60x30 bounds with a distance of
				// 10 give min(10, 5, 10) = 5.
				double maxDist = System.Math.Min(
					Bounds.Width  / 6f,
					System.Math.Min(Bounds.Height / 6f, Parent.FreeFormAttractDistance));

				attractedPoints.Clear();
				PointF modifiedPoint = Points[fah.PointIndex];
				// Walks outward along the polyline in both directions, wrapping around, and
				// collects consecutive neighbours until one lies beyond maxDist.
				foreach (int dir in new int[] { -1, 1 })
				{
					int attractedIndex = fah.PointIndex + dir;
					while (true)
					{
						// C# % keeps the sign, so -1 % 5 is -1, which the next line maps to 4.
						int pi = attractedIndex % Points.Count;
						if (pi < 0) pi = Points.Count + pi;
						// Wrapping back to the dragged point means every other point is in range.
						// The set is emptied, so the drag moves only the handle point.
						if (pi == fah.PointIndex)
						{
							attractedPoints.Clear();
							break;
						}

						PointF point = Points[pi];
						double dist = Utilities.Distance(modifiedPoint, point);
						if (dist > maxDist)
						{
							break;
						}

						attractedPoints[pi] = dist;
						attractedIndex += dir;
					}
				}
			}
		}


		/// <summary>
		/// Refer to DiagramItem.UpdateModify.
		/// </summary>
		protected internal override void UpdateModify(PointF current, InteractionState ist)
		{
			base.UpdateModify(current, ist);

			AdjustmentHandle ah = ist.AdjustmentHandle;
			FreeFormHandle fah = ah as FreeFormHandle;
			if (fah != null)
			{
				int pi = fah.PointIndex;
				// The offset is taken from the original position, so successive updates do not
				// accumulate.
				double dx = current.X - originalPoints[pi].X;
				double dy = current.Y - originalPoints[pi].Y;
				foreach (KeyValuePair<int, double> kvp in attractedPoints)
				{
					PointF pt = originalPoints[kvp.Key];
					
					// Falloff: the distance in millimetres is halved and clamped at 1, and the
					// drag offset is divided by its square. A point 6 mm away gets measure 3 and
					// moves 1/9 of the drag; points within 2 mm move fully.
					double measure = MeasureUnit.Convert(kvp.Value, MeasureUnit.Millimeter, Parent);
					measure = System.Math.Max(measure / 2.0, 1.0);
					pt.X += (float)(dx / (measure * measure));
					pt.Y += (float)(dy / (measure * measure));

					Points[kvp.Key] = pt;
				}

				// The dragged point follows the cursor exactly; it never appears among the
				// attracted indices.
				points[pi] = new PointF(current.X, current.Y);
				// Bounds are recomputed only when the outline no longer matches them.
				if (OutlineBounds() != Bounds) UpdateFromPoints();
				this.Repaint();
			}
		}

		/// <summary>
		/// Refer to DiagramItem.CancelModify.
		/// </summary>
		protected internal override void CancelModify(InteractionState ist)
		{
			AdjustmentHandle ah = ist.AdjustmentHandle;
			FreeFormHandle fah = ah as FreeFormHandle;
			if (fah != null)
			{
				for (int i = 0; i < originalPoints.Count; ++i)
					Points[i] = originalPoints[i];

				// Passing false restores bounds without adjusting relations, so relations stay as
				// they were before the drag.
				UpdateFromPoints(false); // Keep the old relations
			}

			base.CancelModify (ist);
		}

		private RectangleF OutlineBounds()
		{
			return OutlineBounds(points);
		}

		private RectangleF OutlineBounds(IList<PointF> pts)
		{
			// An empty list yields RectangleF.Empty, and a single point yields a zero-size
			// rectangle at that point.
			var bounds = pts.Aggregate<PointF, RectangleF?>(null, (r, p) =>
				!r.HasValue ? new RectangleF(p, SizeF.Empty) : CalcPointBounds(r.Value, p));

			return bounds.HasValue ? bounds.Value : RectangleF.Empty;
		}

		private RectangleF CalcPointBounds(RectangleF bounds, PointF newPoint)
		{
			if (bounds.Contains(newPoint)) return bounds;
			else return RectangleF.FromLTRB(
				System.Math.Min(bounds.Left, newPoint.X),
				System.Math.Min(bounds.Top , newPoint.Y),
				System.Math.Max(bounds.Right, newPoint.X),
				System.Math.Max(bounds.Bottom, newPoint.Y));
		}

		/// <summary>
		/// Calculates the outline rectangle and repositions the lines according to it, 
		/// preserving ratio and relative position of the lines.
		/// </summary>
		public void UpdateFromPoints()
		{
			UpdateFromPoints(true);
		}

		private void UpdateFromPoints(bool relations)
		{
			updateFlag = true;
			SetBounds(OutlineBounds(), relations, relations);
			updateFlag = false;
		}

		/// <summary>
		/// Refer to DiagramNode.OnUpdateBounds.
		/// </summary>
		protected override void OnUpdateBounds(bool sizeChanged)
		{
			base.OnUpdateBounds(sizeChanged);

			// Do not transform points if the update was called
			// from UpdateFromPoints (updateFlag is set to true)
			if (updateFlag) return;

			// Bounds were set from outside, so the points are scaled and then moved to fit the new
			// Bounds.
			RectangleF thisBounds = OutlineBounds();

			if (thisBounds == Bounds) return;

			float goodLineSize = Constants.GetMillimeter(MeasureUnit);
			// When either dimension is a millimetre or less, the points are left unchanged.
			if (Bounds.Width > goodLineSize && Bounds.Height > goodLineSize)
			{
				PointF[] transformed = points.ToArray();

				if (sizeChanged)
				{
					PointF center = GetCenter();

					Matrix t = new Matrix();
					t.Translate(-center.X, -center.Y);
					t.Translate(center.X, center.Y);

					// Scales by the ratio of the new to the old size. For example, an outline 40
					// wide fitted to bounds 80 wide has its x coordinates doubled.
					t.Scale(thisBounds.Width > 0 ? Bounds.Width / thisBounds.Width : 1f,
						thisBounds.Height > 0 ? Bounds.Height / thisBounds.Height : 1f);
					t.TransformPoints(transformed);
					// The outline is re-measured after scaling so the translation lines up its
					// top-left corner with Bounds.
					thisBounds = OutlineBounds(transformed);
				}

				Matrix tr = new Matrix();
				tr.Translate(
					Bounds.X - thisBounds.X,
					Bounds.Y - thisBounds.Y);
				tr.TransformPoints(transformed);

				points.Clear();
				points.AddRange(transformed);
			}
		}


		/// <summary>
		/// Refer to DiagramItem.GetIntersection.
		/// </summary>
		public override PointF GetIntersection(PointF segmentStart, PointF segmentEnd)
		{
			// A zero-length segment yields its own start.
			if (segmentStart == segmentEnd) return segmentStart;

			PointF center = GetCenter();
			// A node with zero width or height has no usable outline, so the center is returned.
			if ((BoundsStorage.Bottom == BoundsStorage.Top ||
				BoundsStorage.Left == BoundsStorage.Right))
			{
				return center;
			}
			else if (ContainsPoint(segmentStart) && ContainsPoint(segmentEnd))
				return GetCenter();

			// Returns the first intersection found; when there is none, it falls back to the
			// center.
			Polygon p = new Polygon(new PointList(points));
			PointList pl = p.IntersectSegment(segmentStart, segmentEnd);
			if (pl != null && pl.Count > 0)
				return pl[0];
			else
				return center;
		}

		/// <summary>
		/// Refer to DiagramItem.GetRgnInRect.
		/// </summary>
		internal override Region GetRgnInRect(RectangleF rc)
		{
			GraphicsPath path = new GraphicsPath();
			// AddPolygon closes the figure, so open nodes also get a closed region and outline.
			path.AddPolygon(points.ToArray());

			return new Region(path);
		}

		/// <summary>
		/// Refer to DiagramNode.CreateOutlinePath.
		/// </summary>
		internal override GraphicsPath CreateOutlinePath(bool includeRotation)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(points.ToArray());

			return path;
		}


		/// <summary>
		/// Refer to DiagramNode.GetOutlinePoly.
		/// </summary>
		public override PointCollection GetOutlinePoly(bool rendering)
		{
			return new PointCollection(points.ToArray());
		}


		/// <summary>
		/// Refer to DiagramItem.ContainsPoint.
		/// </summary>
		public override bool ContainsPoint(PointF point)
		{
			return Utilities.PointInPolygon(points.ToArray(), point);
		}

		/// <summary>
		/// Refer to DiagramItem.ContainsPoint.
		/// </summary>
		public override bool ContainsPoint(PointF point, float threshold)
		{
			return Utilities.PointInPolygon(points.ToArray(), point);
		}

		/// <summary>
		/// Refer to DiagramItem.Draw.
		/// </summary>
		public override void Draw(Drawing.IGraphics graphics, RenderOptions options)
		{
			DrawParams dp = null;

			if (closed)
			{
				// With the interior disabled, a fully transparent brush still lets the fill
				// effects run.
				Drawing.Brush brush = options.EnableInterior ? EffectiveBrush : new Drawing.SolidBrush(Color.FromArgb(0, 255, 255, 255));
				Drawing.Pen pen = EffectivePen;

				dp = new DrawParams(this)
				{
					Graphics = graphics,
					Shadow = false,
					Options = options,
					Brush = brush,
					Pen = pen,
					IsEllipse = false
				};

				dp.RotatedBounds = dp.OriginalBounds = dp.BrushBounds = Bounds;
				dp.SystemBrush = brush.CreateGdiBrush(Bounds);
				dp.SystemPen = pen.CreateGdiPen(graphics);

				ApplyAllEffects(dp, EffectPhase.BeforeFill);
				graphics.FillPolygon(dp.SystemBrush, points.ToArray());
				ApplyAllEffects(dp, EffectPhase.AfterFill);
			}

			using (System.Drawing.Pen p = EffectivePen.CreateGdiPen(graphics))
			{
				if (closed)
				{
					graphics.DrawPolygon(p, points.ToArray());
					// dp is non-null only for closed nodes, so after-outline effects apply only to
					// them.
					ApplyAllEffects(dp, EffectPhase.AfterOutline);
				}
				else
					graphics.DrawLines(p, points.ToArray());
			}

			// Text is drawn only when zoomed above 1 and non-empty.
			if ((options.EnableText) && (options.Scale > 1.0f) && Text.Length > 0)
				DrawText(graphics, Bounds);

			DrawManipulators(graphics, false, false);

			if (ShouldRenderAnchors(options))
				DrawAnchors(graphics);

			if (dp != null)
				dp.Dispose();
		}


		/// <summary>
		/// Refer to DiagramNode.DrawShadow.
		/// </summary>
		public override void DrawShadow(Drawing.IGraphics graphics, RenderOptions options)
		{
			// Open nodes cast no shadow.
			if (!closed)
				return;

			if (!ShouldRender() ||
				EffectiveShadowBrush == null)
				return;

			GraphicsState state = graphics.Save();

			graphics.TranslateTransform(ShadowOffsetX, ShadowOffsetY);

			using (System.Drawing.Brush shadow = EffectiveShadowBrush.CreateGdiBrush(Bounds)) 
			{
				graphics.FillPolygon(shadow, points.ToArray());
			}

			graphics.Restore(state);
		}


		/// <summary>
		/// Refer to DiagramItem.DrawHandles.
		/// </summary>
		public override void DrawHandles(Drawing.IGraphics graphics, HandlesVisualStyle hstyle, RenderOptions options)
		{
			base.DrawHandles(graphics, hstyle, options);
			float size = Parent.AdjustmentHandlesSize;
			using (System.Drawing.Pen gdiPen = new System.Drawing.Pen(System.Drawing.Brushes.Black, Constants.GetPixel(MeasureUnit)))
			{
				foreach (PointF pt in Points)
				{
					// Each handle is a circle half of AdjustmentHandlesSize across, centred on its
					// point.
					RectangleF handleRect = new RectangleF(pt.X - size / 4, pt.Y - size / 4, size / 2, size / 2);
					using (System.Drawing.Brush br = hstyle.ControlPointBrush.CreateGdiBrush(handleRect))
					{
						graphics.FillEllipse(br, handleRect);
					}
					graphics.DrawEllipse(gdiPen, handleRect);
				}
			}
		}


		/// <summary>
		/// Refer to DiagramNode.HitTestHandle.
		/// </summary>
		public override AdjustmentHandle HitTestHandle(PointF point)
		{
			// Points within 4 mm take precedence over the base class handles.
			int? pointIndex = NearestPointIndex(point, 4 * Constants.GetMillimeter(MeasureUnit));
			if (pointIndex != null)
				return new FreeFormHandle ()
				{
					PointIndex = pointIndex.Value
				};

			return base.HitTestHandle(point);
		}


		/// <summary>
		/// Finds the point of the shape closest to specified point.
		/// </summary>
		/// <param name="point">The point to compare to.</param>
		/// <param name="maxDist">The maximum allowed distance between the points.</param>
		/// <returns>
		/// A nullable integer that either contain index of the nearest point or
		/// is empty if a point with distance to the specified point less than
		/// the max distance cannot be found.
		/// </returns>
		private int? NearestPointIndex(PointF point, double maxDist)
		{
			double minDist = double.MaxValue;
			int? pi = null;
			for (int i = 0; i < points.Count; ++i)
			{
				PointF p = points[i];
				// A cheap per-axis check skips far points before the Euclidean distance. On ties
				// the strict < keeps the lower index.
				if ((Math.Abs(p.X - point.X) > maxDist) ||
					(Math.Abs(p.Y - point.Y) > maxDist))
				{
					continue;
				}

				float dist = Utilities.Distance(point, p);
				if (dist < minDist)
				{
					pi = i;
					minDist = dist;
				}
			}

			return pi;
		}

			
		/// <summary>
		/// Refer to DiagramItem.ReplaceNewItem.
		/// </summary>
		internal override DiagramItem ReplaceNewItem()
		{
			if (ConvertToShape)
				return StandardShapeReplacement(
					Parent.FreeFormTargets, Parent.DefaultShape);
			else
				return this;
		}

		/// <summary>
		/// Gets or sets a value determining whether the node should be converted
		/// to one of the standard shapes when created.
		/// </summary>
		/// <seealso cref="Diagram.FreeFormTargets"/>
		/// <seealso cref="Diagram.DefaultShape"/>
		public bool ConvertToShape
		{
			get;
			set;
		}

		/// <summary>
		/// Replaces the node with the shape that matches it the most from a specified set of possibilities.
		/// </summary>
		/// <param name="shapes">The set of possibilities.</param>
		/// <param name="defaultShape">The default shape -- returned when the no matching shape could be found.</param>
		/// <returns>The shape that best fits the node.</returns>
		public ShapeNode StandardShapeReplacement(Shape[] shapes, Shape defaultShape)
		{
			RectangleF bounds = Bounds;

			Shape bestMatch = null;
			double minMeasure = double.MaxValue;

			// An empiric value used to filter out shapes
			// that are not close enough to the node's
			// shape.
			double minDist = 20 * Constants.GetMillimeter(MeasureUnit);

			// Prepare a shape node for measuring.
			ShapeNode tmpNode = new ShapeNode(this.Parent);
			tmpNode.Bounds = bounds;
			foreach (Shape s in shapes)
			{
				tmpNode.Shape = s;
				PointCollection outline = tmpNode.GetOutlinePoly(true);
				double dist = 0;

				foreach (PointF pt in points)
				{
					float segDist = Utilities.DistToPolyline(pt, outline, outline.Count);
					dist += segDist;
				}
				// This is the mean distance per point. With no points it is NaN, no shape wins,
				// and defaultShape is used.
				dist /= points.Count;
				if (dist < minMeasure)
				{
					bestMatch = s;
					minMeasure = dist;
				}
			}

			tmpNode.Shape = minMeasure < minDist ?
				bestMatch : defaultShape;
			// Returns a new ShapeNode; this node is left unchanged.
			return tmpNode;
		}

		/// <summary>
		/// Refer to DiagramItem.SaveToXml.
		/// </summary>
		protected internal override void SaveToXml(
			XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteBool(closed, "Closed", xmlElement);
			context.WritePointCoordinates(points, "Points", xmlElement);
		}


		/// <summary>
		/// Refer to DiagramItem.LoadFromXml.
		/// </summary>
		protected internal override void LoadFromXml(
			XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			closed = context.ReadBool("Closed", xmlElement);
			points = context.ReadPointCoordinates("Points", xmlElement);
		}

		/// <summary>
		/// Refer to DiagramItem.SaveTo.
		/// </summary>
		protected internal override void SaveTo(
			BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			// The order is points then closed, and LoadFrom must read them in the same order.
			context.SavePtfArray(points.ToArray());
			writer.Write(closed);
		}

		/// <summary>
		/// Refer to DiagramItem.LoadFrom.
		/// </summary>
		protected internal override void LoadFrom(
			BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			points = new List<PointF>(context.loadPtfArray());
			closed = reader.ReadBoolean();
			// Files with a version below 62 also stored the text after the closed flag.
			if (context.FileVersion < 62)
			{
				SetText(reader.ReadString());
			}
		}


		/// <summary>
		/// Refer to DiagramItem.SaveToJson.
		/// </summary>
		protected internal override void SaveToJson(
			JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("points", context.WritePointString(Points));
			obj.Add("closed", Closed);
			obj.Add("text", Text);
		}

		/// <summary>
		/// Refer to DiagramItem.LoadFromJson.
		/// </summary>
		protected internal override void LoadFromJson(
			JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// Absent keys leave the current values untouched.
			if (obj.GetValue("points") != null)
				Points = context.ReadPointString(obj["points"]);

			if (obj.GetValue("closed") != null)
				Closed = (bool)obj["closed"];

			if (obj.GetValue("text") != null)
				Text = (string)obj["text"];

			if (obj.GetValue("style") != null)
			{
				Style = new ShapeNodeStyle();
				context.ReadStyle(obj["style"], Style);
			}
		}


		/// <summary>
		/// Refer to DiagramItem.CreateState.
		/// </summary>
		protected internal override DiagramItemState CreateState()
		{
			return new FreeFormNodeState();
		}

		/// <summary>
		/// Refer to DiagramItem.SaveState.
		/// </summary>
		protected internal override void SaveState(DiagramItemState state)
		{
			base.SaveState(state);

			FreeFormNodeState fstate = (FreeFormNodeState)state;
			// The list is copied so later edits to the node do not alter the saved state.
			fstate.Points = new List<PointF>(points);
		}

		/// <summary>
		/// Refer to DiagramItem.RestoreState.
		/// </summary>
		protected internal override void RestoreState(DiagramItemState state)
		{

			base.RestoreState(state);

			FreeFormNodeState fstate = (FreeFormNodeState)state;
			// The list is copied so the node does not share the state's list, and the same state
			// can be restored again.
			points = new List<PointF>(fstate.Points);
		}


		/// <summary>
		/// Refer to DiagramItem.CreateProperties.
		/// </summary>
		protected internal override DiagramItemProperties CreateProperties()
		{
			return new FreeFormNodeProperties();
		}

		/// <summary>
		/// Refer to DiagramItem.SaveProperties.
		/// </summary>
		protected internal override void SaveProperties(DiagramItemProperties props)
		{
			base.SaveProperties(props);

			FreeFormNodeProperties fprops = (FreeFormNodeProperties)props;

			fprops.Closed = Closed;
		}

		/// <summary>
		/// Refer to DiagramItem.RestoreProperties.
		/// </summary>
		protected internal override void RestoreProperties(DiagramItemProperties props)
		{
			FreeFormNodeProperties fprops = (FreeFormNodeProperties)props;

			closed = fprops.Closed;
			
			base.RestoreProperties(props);
		}
	}

	/// <summary>
	/// Represents an AdjustableHandle that can modify vertices
	/// of FreeFormNode instances.
	/// </summary>
	public class FreeFormHandle : AdjustmentHandle
	{
		/// <summary>
		/// Gets or sets the point index of the manipulator on the shape.
		/// </summary>
		public int PointIndex { get; set; }
	}

	/// <summary>
	/// State of FreeFormNode instances.
	/// </summary>
	internal class FreeFormNodeState : DiagramNodeState
	{
		/// <summary>
		/// Refer to FreeFormNode.Points.
		/// </summary>
		internal List<PointF> Points;
	}

	/// <summary>
	/// Properties of FreeFormNode instances.
	/// </summary>
	internal class FreeFormNodeProperties : DiagramNodeProperties
	{
		/// <summary>
		/// Refer to FreeFormNode.Closed.
		/// </summary>
		internal bool Closed;
	}


}
