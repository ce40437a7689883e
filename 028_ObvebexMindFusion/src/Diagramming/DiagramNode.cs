using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Diagramming.Manipulators;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Diagramming.Visitors;
using Obvebex.MindFusion.Diagramming.Commands;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Geometry.Geometry2D;
using Convert = Obvebex.MindFusion.Geometry.Geometry2D.Convert;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents the base class for all the shapes displayed by the diagram control.
	/// </summary>
	/// <remarks> </remarks>
	abstract public class DiagramNode :
		DiagramItem,
		IPersists,
		IAnimationItem
	{
		private const ushort FAllowIncomingLinks = 1;
		private const ushort FAllowOutgoingLinks = 2;

		private DiagramLinkCollection incomingLinks;
		private DiagramLinkCollection outgoingLinks;
		private ushort boolValues;
		private NodeConstraints constraints;
		private bool obstacle;
		internal AdjustmentHandles enabledHandles;
		internal AnchorPattern anchorPattern;
		private bool expanded;
		private bool expandable;
		internal HandlesStyle handlesStyle;
		private Group masterGroup;
		private ContainerNode container;
		internal SizeF containerOffset;
		private ObservableCollection<NodeEffect> effects;
		private float rotationAngle;
		private List<NodeLabel> labels;
		private DiagramLinkCollection linksToMove = new DiagramLinkCollection();
		private Expander expander = null;
		private Bitmap embossImage = null;
		private Bitmap shadowImage = null;

		/// <summary>
		/// Constructs a DiagramNode object.
		/// </summary>
		/// <remarks> </remarks>
		protected DiagramNode()
			: base()
		{
			InitProperties();
			SetExpandable(false);
		}

		/// <summary>
		/// Constructs a DiagramNode object.
		/// </summary>
		/// <param name="parent"> The Diagram that will host the new shape. </param>
		/// <remarks> </remarks>
		protected DiagramNode(Diagram parent)
			: base(parent)
		{
			InitProperties();
			SetExpandable(Parent.NodesExpandable);
		}

		/// <summary>
		/// Initializes member fields.
		/// </summary>
		private void InitProperties()
		{
			incomingLinks = new DiagramLinkCollection();
			outgoingLinks = new DiagramLinkCollection();
			anchorPattern = null;
			obstacle = true;
			constraints = new NodeConstraints();
			enabledHandles = AdjustmentHandles.ResizeTopLeft |
				AdjustmentHandles.ResizeTopRight |
				AdjustmentHandles.ResizeBottomRight |
				AdjustmentHandles.ResizeBottomLeft |
				AdjustmentHandles.ResizeTopCenter |
				AdjustmentHandles.ResizeMiddleRight |
				AdjustmentHandles.ResizeBottomCenter |
				AdjustmentHandles.ResizeMiddleLeft |
				AdjustmentHandles.Move;
			// All sixteen flag bits start set, so AllowIncomingLinks and AllowOutgoingLinks both
			// default to true, as do any further flags stored in boolValues.
			boolValues = 0xFFFF;
			handlesStyle = HandlesStyle.DashFrame;
			expanded = true;
			masterGroup = null;
			effects = new ObservableCollection<NodeEffect>();
			effects.CollectionChanged += OnEffectsChanged;
		}

		/// <summary>
		/// Constructs a copy of a DiagramNode instance.
		/// </summary>
		/// <param name="prototype"> The object to be copied. </param>
		/// <remarks> </remarks>
		protected DiagramNode(DiagramNode prototype)
			: base(prototype)
		{
			rotationAngle = prototype.rotationAngle;
			incomingLinks = new DiagramLinkCollection();
			outgoingLinks = new DiagramLinkCollection();
			AnchorPattern = prototype.AnchorPattern;
			obstacle = prototype.obstacle;
			constraints = (NodeConstraints)prototype.constraints.Clone();
			enabledHandles = prototype.enabledHandles;
			boolValues = prototype.boolValues;
			handlesStyle = prototype.handlesStyle;
			expanded = prototype.expanded;
			// A copy starts unattached. Links are not copied either.
			masterGroup = null;
			effects = new ObservableCollection<NodeEffect>();
			// Effects are cloned so editing the copy's effects never touches the prototype.
			foreach (NodeEffect effect in prototype.Effects)
				effects.Add(InternalUtils.Clone<NodeEffect>(effect));
			effects.CollectionChanged += OnEffectsChanged;
			// The expander manipulator belongs to one node, so the copy gets its own through
			// SetExpandable.
			SetExpandable(prototype.Expandable);

			if (prototype.labels != null)
			{
				labels = new List<NodeLabel>();
				foreach (NodeLabel prototypeLabel in prototype.labels)
				{
					NodeLabel label = prototypeLabel.Clone();
					// Cloned labels are re-pointed at this node so they position against the copy.
					label.Node = this;
					labels.Add(label);
				}
			}
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void OnAdd()
		{
			base.OnAdd();
			InvalidateEffects();
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void OnRemove()
		{
			base.OnRemove();
			// The group and container are told before the references are dropped, so they can
			// remove this node from their own lists.
			if (masterGroup != null)
				masterGroup.OnItemDeleted(this);
			if (container != null)
				container.OnChildDeleted(this);
			masterGroup = null;
			container = null;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void FreeResources()
		{
			base.FreeResources();
			if (shadowImage != null)
			{
				shadowImage.Dispose();
				shadowImage = null;
			}
			if (embossImage != null)
			{
				embossImage.Dispose();
				embossImage = null;
			}
		}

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

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);
			writer.Write(obstacle);
			writer.Write(hyperLink);
			constraints.SaveTo(writer, context);
			writer.Write(boolValues);
			writer.Write((int)handlesStyle);
			context.SaveReference(this, IncomingLinks, 102);
			context.SaveReference(this, OutgoingLinks, 103);
			writer.Write((long)enabledHandles);
			SaveEffects(context.Writer, context);
			writer.Write(rotationAngle);
			writer.Write(Expandable);
			context.SaveAnchorPattern(anchorPattern);

			if (labels != null)
			{
				writer.Write(labels.Count);
				for (int i = 0; i < labels.Count; i++)
					labels[i].SaveTo(writer, context);
			}
			else
				writer.Write(-1); // no labels, use compact format
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			// The reads are nested by file version and must mirror the field order in SaveTo. A
			// version-15 file stops after hyperLink; version 36 and later also reads handlesStyle,
			// the two link references and enabledHandles.
			if (context.FileVersion > 14)
			{
				obstacle = reader.ReadBoolean();
				hyperLink = reader.ReadString();
				if (context.FileVersion > 16)
				{
					constraints.LoadFrom(reader, context);
					if (context.FileVersion > 26)
					{
						boolValues = reader.ReadUInt16();
						if (context.FileVersion > 35)
						{
							handlesStyle = (HandlesStyle)reader.ReadInt32();
							// These two calls resolve later through SetReference with ids 102 and
							// 103 (incoming, then outgoing), in the same order SaveTo wrote them.
							context.LoadReference(this);
							context.LoadReference(this);
							enabledHandles = (AdjustmentHandles)reader.ReadInt64();
						}
					}
				}
			}
			if (context.FileVersion > 49)
			{
				LoadEffects(context.Reader, context);
				rotationAngle = reader.ReadSingle();
			}
			if (context.FileVersion > 52)
			{
				SetExpandable(reader.ReadBoolean());
			}
			if (context.FileVersion > 54)
			{
				anchorPattern = context.LoadAnchorPattern();
			}
			if (context.FileVersion > 64)
			{
				// A count of -1 marks "no labels" and leaves labels null, which keeps null
				// distinct from an empty list. A count of 0 gives an empty list.
				int numLabels = reader.ReadInt32();
				labels = (numLabels == -1) ? null : new List<NodeLabel>();
				for (int i = 0; i < numLabels; i++)
				{
					NodeLabel label = new NodeLabel(this);
					label.LoadFrom(reader, context);
					labels.Add(label);
					label.Node = this;
				}
			}
		}

		private void SaveEffects(BinaryWriter writer, PersistContext context)
		{
			context.SaveReferences(effects);
		}

		private void SaveEffects(String elementName, XmlElement parentElement, XmlPersistContext context)
		{
			XmlElement effectsElement = context.AddChildElement("Effects", parentElement);
			foreach(NodeEffect effect in effects)
				context.WriteEffect(effect, "Effect", effectsElement);
		}

		private void LoadEffects(BinaryReader reader, PersistContext context)
		{
			context.LoadReferences(effects);
		}

		private void LoadEffects(String elementName, XmlElement parentElement, XmlPersistContext context)
		{
			effects.Clear();
			XmlNodeList elements = parentElement.SelectNodes("Effects/Effect");
			foreach (XmlElement element in elements)
				effects.Add(context.ReadEffect(element));
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void SetReference(int refId, object obj, PersistContext context)
		{
			base.SetReference(refId, obj, context);

			switch (refId)
			{
				case 101:
					masterGroup = (Group)obj;
					break;
				case 102:
					SetIncomingLinks((DiagramLinkCollection)obj);
					break;
				case 103:
					SetOutgoingLinks((DiagramLinkCollection)obj);
					break;
			}
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);
			bool save = context.IncludeUnalteredProperties;

			context.WriteAnchorPattern(anchorPattern, "AnchorPattern", xmlElement);

			if (constraints.IsNodeConstrained())
			{
				XmlElement constraintsElement = context.AddChildElement("Constraints", xmlElement);
				constraints.SaveToXml(constraintsElement, context);
			}

			// Values equal to their defaults are omitted unless IncludeUnalteredProperties is set.
			// LoadFromXml supplies the same defaults.
			if (save || (obstacle != true))
				context.WriteBool(obstacle, "Obstacle", xmlElement);
			if (save || (AllowIncomingLinks != true))
				context.WriteBool(AllowIncomingLinks, "AllowIncomingLinks", xmlElement);
			if (save || (AllowOutgoingLinks != true))
				context.WriteBool(AllowOutgoingLinks, "AllowOutgoingLinks", xmlElement);
			if (save || (enabledHandles != (AdjustmentHandles.ResizeTopLeft |
				AdjustmentHandles.ResizeTopRight |
				AdjustmentHandles.ResizeBottomRight |
				AdjustmentHandles.ResizeBottomLeft |
				AdjustmentHandles.ResizeTopCenter |
				AdjustmentHandles.ResizeMiddleRight |
				AdjustmentHandles.ResizeBottomCenter |
				AdjustmentHandles.ResizeMiddleLeft |
				AdjustmentHandles.Move)))
				context.WriteInt((int)enabledHandles, "EnabledHandles", xmlElement);
			if (save || (expanded != true))
				context.WriteBool(expanded, "Expanded", xmlElement);
			// The default here is the diagram's NodesExpandable, matching the fallback used when
			// loading.
			if (save || (expandable != context.Diagram.NodesExpandable))
				context.WriteBool(expandable, "Expandable", xmlElement);
			if (save || (rotationAngle != 0))
				context.WriteFloat(rotationAngle, "RotationAngle", xmlElement);
			SaveEffects("Effects", xmlElement, context);

			if (labels != null)
			{
				XmlElement labelsElement = context.AddChildElement("Labels", xmlElement);
				foreach (NodeLabel label in labels)
				{
					XmlElement labelElement = context.AddChildElement("Label", labelsElement);
					label.SaveToXml(labelElement, context);
				}
			}
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			anchorPattern = context.ReadAnchorPattern("AnchorPattern", xmlElement, false);
			// Files before version 17 keep constraints in an older format read by the context.
			if (context.FileVersion < 17)
			{
				Constraints = context.ReadNodeConstraints("Constraints", xmlElement);
			}
			else
			{
				XmlElement constraintsElement = context.SelectNode(xmlElement, "Constraints");
				if (constraintsElement != null)
					constraints.LoadFromXml(constraintsElement, context);
			}
			obstacle = context.ReadBool("Obstacle", xmlElement, true);
			AllowIncomingLinks = context.ReadBool("AllowIncomingLinks", xmlElement, true);
			AllowOutgoingLinks = context.ReadBool("AllowOutgoingLinks", xmlElement, true);
			enabledHandles = (AdjustmentHandles)context.ReadInt(
				"EnabledHandles", xmlElement, (int)(AdjustmentHandles.ResizeTopLeft |
					AdjustmentHandles.ResizeTopRight |
					AdjustmentHandles.ResizeBottomRight |
					AdjustmentHandles.ResizeBottomLeft |
					AdjustmentHandles.ResizeTopCenter |
					AdjustmentHandles.ResizeMiddleRight |
					AdjustmentHandles.ResizeBottomCenter |
					AdjustmentHandles.ResizeMiddleLeft |
					AdjustmentHandles.Move));
			rotationAngle = context.ReadFloat("RotationAngle", xmlElement);
			SetExpanded(context.ReadBool("Expanded", xmlElement, true));
			SetExpandable(context.ReadBool("Expandable", xmlElement, context.Diagram.NodesExpandable));
			LoadEffects("Effects", xmlElement, context);

			XmlElement labelsElement = context.SelectNode(xmlElement, "Labels");
			if (labelsElement != null)
			{
				labels = new List<NodeLabel>();
				XmlNodeList labelElements = labelsElement.GetElementsByTagName("Label");
				for (int i = 0; i < labelElements.Count; i++)
				{
					XmlElement labelElement = (XmlElement)labelElements[i];
					NodeLabel label = new NodeLabel();
					label.LoadFromXml(labelElement, context);
					labels.Add(label);
					label.Node = this;
				}
			}
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);
			obj.Add("bounds", context.WriteRectangleF(BoundsStorage));
			obj.Add("rotationAngle", rotationAngle);
			obj.Add("enabledHandles", context.WriteEnum(EnabledHandles));
			obj.Add("handlesStyle", context.WriteEnum(HandlesStyle));
			obj.Add("anchorPattern", context.WriteAnchorPattern(AnchorPattern));
			obj.Add("expanded", Expanded);
			obj.Add("expandable", Expandable);
			obj.Add("allowIncomingLinks", AllowIncomingLinks);
			obj.Add("allowOutgoingLinks", AllowOutgoingLinks);
			obj.Add("obstacle", Obstacle);

			ArrayList effectsArray = new ArrayList();
			foreach(NodeEffect effect in Effects)
			{
				effectsArray.Add(context.WriteEffect(effect));
			}
			obj.Add("effects", new JsonValue(effectsArray));

			// A container takes priority over a group master, which matches the order used in
			// MasterItem.
			if (Container != null)
				obj.Add("container", context.WriteItemId(Container));
			else if (MasterGroup != null)
			{
				obj.Add("master", context.WriteItemId(MasterGroup.MainItem));
				Group.Attachment attachment = MasterGroup.GetAttachment(this);
				obj.Add("attachment", context.WriteAttachment(attachment));
			}

			if (Labels != null)
			{
				ArrayList arr = new ArrayList();
				foreach (NodeLabel label in Labels)
				{
					JsonObject labelObj = new JsonObject();
					label.SaveToJson(labelObj, context);
					arr.Add(labelObj);
				}

				obj.Add("labels", new JsonValue(arr));
			}
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			if (obj.GetValue("bounds") != null)
				BoundsStorage = context.ReadRectangleF(obj["bounds"]);
			if (obj.GetValue("rotationAngle") != null)
				rotationAngle = (float)obj["rotationAngle"];
			if (obj.GetValue("enabledHandles") != null)
				enabledHandles = (AdjustmentHandles)context.ReadEnum(obj["enabledHandles"]);
			if (obj.GetValue("handlesStyle") != null)
				handlesStyle = (HandlesStyle)context.ReadEnum(obj["handlesStyle"]);
			if (obj.GetValue("anchorPattern") != null)
				anchorPattern = context.ReadAnchorPattern(obj["anchorPattern"]);

			SetExpanded((bool)obj.GetValue("expanded", true));
			SetExpandable((bool)obj.GetValue("expandable", context.Diagram.NodesExpandable));

			if (obj.GetValue("allowIncomingLinks") != null)
				AllowIncomingLinks = (bool)obj["allowIncomingLinks"];
			if (obj.GetValue("allowOutgoingLinks") != null)
				AllowOutgoingLinks = (bool)obj["allowOutgoingLinks"];
			if (obj.GetValue("obstacle") != null)
				obstacle = (bool)obj["obstacle"];

			if (obj.GetValue("effects") != null)
			{
				ArrayList effects = obj["effects"].ToArrayList();
				Effects.Clear();
				for (int e = 0, eCount = effects.Count; e < eCount; e++)
				{
					Effects.Add(context.ReadEffect(new JsonValue(effects[e])));
				}
			}

			if (obj.GetValue("labels") != null)
			{
				ArrayList jsonLabels = obj["labels"].ToArrayList();
				if (jsonLabels.Count > 0)
					labels = new List<NodeLabel>();
				for (int i = 0; i < jsonLabels.Count; i++)
				{
					NodeLabel label = new NodeLabel();
					label.LoadFromJson((JsonObject)new JsonValue(jsonLabels[i]), context);
					labels.Add(label);
					label.Node = this;
				}
			}

			// Masters and containers may not be loaded yet, so they are queued and resolved once
			// all items exist.
			if (obj.GetValue("master") != null)
				context.AddItemProperty(this, "master", (int)obj["master"]);
			if (obj.GetValue("attachment") != null)
				context.AddItemProperty(this, "attachment", obj["attachment"]);
			if (obj.GetValue("container") != null)
				context.AddItemProperty(this, "container", (int)obj["container"]);
		}

		/// <summary>
		/// Helper method that connects a DiagramNode to its master item.
		/// </summary>
		internal void AttachTo(DiagramItem master, JsonValue value, JsonPersistContext context)
		{
			// The master's group is created on demand.
			Group subGroup = GetSubordinateGroup(master);
			context.ReadAttachment(subGroup, this, value);
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override DiagramItemState CreateState()
		{
			return new DiagramNodeState();
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void SaveState(DiagramItemState state)
		{
			base.SaveState(state);
			DiagramNodeState nodeState = state as DiagramNodeState;

			nodeState.RotationAngle = rotationAngle;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void RestoreState(DiagramItemState state)
		{
			base.RestoreState(state);
			DiagramNodeState nodeState = (DiagramNodeState)state;

			// SetRotation is used instead of the property, so no undo record is made and
			// dependents are not rotated again while restoring.
			SetRotation(nodeState.RotationAngle);

			OnUpdateBounds();
			// Attached children restore their own state relative to the restored master.
			if (SubordinateGroup != null)
				SubordinateGroup.OnRestoreState();
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override DiagramItemProperties CreateProperties()
		{
			return new DiagramNodeProperties();
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void SaveProperties(DiagramItemProperties props)
		{
			base.SaveProperties(props);
			DiagramNodeProperties nodeProps = (DiagramNodeProperties)props;

			nodeProps.AnchorPattern = anchorPattern;
			nodeProps.Expanded = expanded;
			nodeProps.Expandable = expandable;
			nodeProps.Obstacle = obstacle;
			nodeProps.Constraints = constraints.Clone() as NodeConstraints;
			nodeProps.EnabledHandles = enabledHandles;
			nodeProps.BoolValues = boolValues;
			nodeProps.HandlesStyle = handlesStyle;
			if (labels != null)
			{
				nodeProps.labels = new List<NodeLabel>();
				foreach (NodeLabel label in labels)
					nodeProps.labels.Add(label.Clone());
			}
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void RestoreProperties(DiagramItemProperties props)
		{
			DiagramNodeProperties nodeProps = (DiagramNodeProperties)props;

			anchorPattern = nodeProps.AnchorPattern;
			expanded = nodeProps.Expanded;
			expandable = nodeProps.Expandable;
			obstacle = nodeProps.Obstacle;
			// Constraints are cloned on the way out and on the way back, so later edits never
			// change the stored snapshot.
			Constraints = nodeProps.Constraints == null ? null : nodeProps.Constraints.Clone() as NodeConstraints;
			enabledHandles = nodeProps.EnabledHandles;
			boolValues = nodeProps.BoolValues;
			handlesStyle = nodeProps.HandlesStyle;

			if (nodeProps.labels != null)
			{
				labels = new List<NodeLabel>();
				foreach (NodeLabel label in nodeProps.labels)
					labels.Add(label.Clone());
			}
			else
				labels = null;

			// The base runs last so its refresh sees the restored node fields.
			base.RestoreProperties(props);
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void StartCreate(PointF org)
		{
			org = Parent.AlignResize(this, org, AdjustmentHandles.ResizeTopLeft);
			base.StartCreate(org);

			savedBounds = BoundsStorage;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void UpdateCreate(PointF current)
		{
			current = Parent.AlignResize(this, current, AdjustmentHandles.ResizeBottomRight);
			base.UpdateCreate(current);

			// if it is a shape with constraints, it is handled differently
			if (constraints.IsNodeConstrained())
				BoundsStorage = UpdateRect(savedBounds, current, NodeAdjustmentHandle.ResizeBottomRight, null);
			// otherwise it is handled as an ordinary rectangle shape
			OnUpdateBounds();
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void CompleteCreate(PointF end)
		{
			end = Parent.AlignResize(this, end, AdjustmentHandles.ResizeBottomRight);
			base.CompleteCreate(end);

			// if it is a shape with constraints, it is handled differently
			if (constraints.IsNodeConstrained())
				BoundsStorage = Utilities.NormalizeRect(
					UpdateRect(BoundsStorage, end, NodeAdjustmentHandle.ResizeBottomRight, null));
			// otherwise it is handled as an ordinary rectangle shape
			OnUpdateBounds();
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override bool AllowCreate(PointF current, InteractionState ist)
		{
			current = Parent.AlignResize(this, current, AdjustmentHandles.ResizeBottomRight);
			// This must match UpdateCreate so that the rect validated is the rect that will be
			// built.
			RectangleF rect = constraints.IsNodeConstrained() ?
				UpdateRect(savedBounds, current, NodeAdjustmentHandle.ResizeBottomRight, null) :
				MakeRect(ptOrg.X, ptOrg.Y, current.X, current.Y);
			if (!AllowRect(rect))
				return false;

			return Parent.RaiseCreating(this, ist);
		}

		internal override bool CanModify(AdjustmentHandle handle)
		{
			NodeAdjustmentHandle nodeHandle = handle as NodeAdjustmentHandle;
			if (nodeHandle == null)
				return false;
			// The handle type is cast to its matching AdjustmentHandles flag, so a handle is
			// usable only if its bit is set.
			return ((int)enabledHandles & (int)nodeHandle.HandleType) != 0;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void StartModify(PointF org, AdjustmentHandle handle, InteractionState ist)
		{
			// Re-entry through a group cycle is detected here. The node is recorded as a cycle
			// root and the call stops instead of recursing forever.
			if (cycleProtect)
			{
				cycleDetected = true;
				ist.cycleRoots.Add(this);
				return;
			}

			cycleDetected = false;
			cycleProtect = true;

			if (ist.AdjustmentHandle is NodeAdjustmentHandle)
			{
				if (((NodeAdjustmentHandle)ist.AdjustmentHandle).HandleType == NodeHandleType.Rotate)
				{
					// The angle is stored per node so CancelModify can restore it. angleDelta is
					// reset only by the item the user drags.
					ist.savedAngles[this] = RotationAngle;
					if (ist.CurrentItem == this)
						ist.angleDelta = 0;
				}
				else if (GetRotationAngle() != 0 && !((NodeAdjustmentHandle)ist.AdjustmentHandle).IsMoveHandle())
					org = InternalUtils.RotatePointAt(org, InternalUtils.GetCenter(GetBounds()), -GetRotationAngle());
			}

			base.StartModify(org, handle, ist);

			VisitLinks(
				new MethodCallVisitor(AV_StartModOutgoing, ist),
				new MethodCallVisitor(AV_StartModIncoming, ist)
			);

			// handle dependent objects
			if (ist.AdjustmentHandle is NodeAdjustmentHandle)
				StartModifyDependentNodes(ist, false);

			cycleProtect = false;
		}

		protected bool ConstraintsInfringed()
		{
			return ParentConstraintsInfringed() || DiagramConstraintsInfringed();
		}

		private bool ParentConstraintsInfringed()
		{
			if (ShouldKeepInsideParent())
			{
				DiagramNode parent = (DiagramNode)MasterItem;
				RectangleF parentRect = parent.AreaForDependentNode(this);

				if (parent.RotationAngle == 0)
				{
					RectangleF rect = GetRotatedBounds(
						BoundsStorage, GetCenter(), GetRotationAngle());
					if (!parentRect.Contains(rect))
						return true;
				}
				else
				{
					if (!InternalUtils.RotatedRectContains(parentRect, parent.RotationAngle,
						Bounds, RotationAngle))
					{
						return true;
					}
				}
			}
			return false;
		}

		private bool DiagramConstraintsInfringed()
		{
			if (constraints.KeepInsideDiagram)
			{
				RectangleF diagramRect = Parent.Bounds;
				RectangleF rect = GetRotatedBounds(BoundsStorage, GetCenter(), GetRotationAngle());
				if (!diagramRect.Contains(rect))
					return true;
			}
			return false;
		}

		private bool ShouldKeepInsideParent()
		{
			if (constraints.KeepInsideParent && MasterItem != null)
			{
				DiagramNode parent = MasterItem as DiagramNode;
				return parent != null && parent.KeepChildrenInside();
			}
			else return false;
		}

		private void UpdateBounds(PointF mousePosition, InteractionState ist, bool completing)
		{
			NodeAdjustmentHandle nodeHandle = ist.AdjustmentHandle as NodeAdjustmentHandle;
			if (nodeHandle == null)
				return;

			RectangleF savedRect = BoundsStorage;
			if (nodeHandle.HandleType != NodeHandleType.Rotate)
				BoundsStorage = ist.OverrideBounds.IsEmpty ?
					UpdateRect(BoundsStorage, mousePosition, modifyHandle, ist) :
					ist.OverrideBounds;

			// Rotated nodes cannot be clamped edge by edge, so a step that breaks a constraint is
			// rejected whole.
			if (GetRotationAngle() != 0 && ConstraintsInfringed())
				BoundsStorage = savedRect;

			if (completing)
				BoundsStorage = Utilities.NormalizeRect(BoundsStorage);
			OnUpdateBounds(savedRect.Size.Equals(BoundsStorage.Size) == false);
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void UpdateModify(PointF current, InteractionState ist)
		{
			// Guards against re-entry through cyclic attachments while this node is already being
			// updated.
			if (cycleProtect)
				return;
			NodeAdjustmentHandle nodeHandle = ist.AdjustmentHandle as NodeAdjustmentHandle;
			if (nodeHandle == null)
				return;

			cycleProtect = true;

			if (nodeHandle.HandleType == NodeHandleType.Rotate)
			{
				float oldAngle = rotationAngle;
				float radius = 0, distance = 0;
				// The polar angle of the mouse around the centre is turned into a rotation angle.
				// The handle sits above the top edge, so 90 - angle gives 0 when the mouse is
				// straight above.
				Convert.CartesianToPolar(InternalUtils.GetCenter(GetBounds()), current, ref radius, ref distance);
				SetRotation(90 - radius);
				// The rotation is rolled back if the new angle pushes the node outside its parent
				// or the diagram.
				if (ConstraintsInfringed())
					SetRotation(oldAngle);
				if (ist.CurrentItem == this)
					ist.angleDelta = RotationAngle - oldAngle;
			}
			else if (GetRotationAngle() != 0 && nodeHandle.HandleType != NodeHandleType.Move)
				current = InternalUtils.RotatePointAt(current, InternalUtils.GetCenter(GetBounds()), -GetRotationAngle());

			base.UpdateModify(current, ist);
			UpdateBounds(current, ist, false);

			VisitLinks(
				new MethodCallVisitor(AV_UpdateOutgoing),
				new MethodCallVisitor(AV_UpdateIncoming),
				GetExcludedLinks()
			);

			// handle dependent objects
			UpdateModifyDependentNodes(ist, false);

			// Links are rerouted on every drag step only when the diagram asks for it. The router
			// is suspended so each link is routed once and the router is then resumed.
			if ((Parent.RoutingOptions.TriggerRerouting & RerouteLinks.WhileModifying) != 0)
			{
				Parent.SuspendLinkRouter();
				foreach (DiagramLink link in GetAllLinks())
					link.DoRoute();
				Parent.ResumeLinkRouter(true);
			}

			cycleProtect = false;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		internal override void ModifyTranslate(float x, float y, bool arrows)
		{
			if (cycleProtect)
				return;
			cycleProtect = true;

			if (constraints.MoveDirection == DirectionConstraint.Horizontal)
				y = 0;
			if (constraints.MoveDirection == DirectionConstraint.Vertical)
				x = 0;

			base.ModifyTranslate(x, y, arrows);

			RectangleF oldBounds = BoundsStorage;
			RectangleF rect = BoundsStorage;
			rect.Offset(modifyDX, modifyDY);

			if (ShouldKeepInsideParent())
			{
				DiagramNode parent = (DiagramNode)MasterItem;
				RectangleF areaRect = parent.AreaForDependentNode(this);
				rect = KeepInsideRect(rect, GetRotationAngle(), areaRect, ParentConstraintsInfringed, oldBounds);
			}

			if (constraints.KeepInsideDiagram)
			{
				rect = KeepInsideRect(rect, GetRotationAngle(), Parent.Bounds, DiagramConstraintsInfringed, oldBounds);
			}

			BoundsStorage = rect;
			OnUpdateBounds(oldBounds.Size.Equals(BoundsStorage.Size) == false);

			if (arrows)
			{
				bool oldState = modifying;
				modifying = true;
				VisitLinks(
					new MethodCallVisitor(AV_UpdateOutgoing),
					new MethodCallVisitor(AV_UpdateIncoming)
				);
				modifying = oldState;
			}

			UpdateModifyDependentNodes(InteractionState.CreateGroupUpdate(this, null), false);
			cycleProtect = false;
		}

		private delegate bool ConstraintCheck();

		private RectangleF KeepInsideRect(RectangleF rect, float angle,
			RectangleF parentRect, ConstraintCheck infringed, RectangleF original)
		{
			// Unrotated rects can be slid back inside edge by edge. Rotated ones can only be
			// accepted or rejected, falling back to the original rect.
			if (angle == 0)
			{
				KeepInsideRect(ref rect, parentRect);
			}
			else
			{
				if (infringed())
					return original;
			}
			return rect;
		}

		private void KeepInsideRect(ref RectangleF rect, RectangleF parentRect)
		{
			if (!parentRect.Contains(Utilities.NormalizeRect(rect)))
			{
				// The edges are checked in order and right and bottom come last, so a rect larger
				// than the parent ends up aligned to its right or bottom edge.
				if (rect.Left < parentRect.Left)
					rect.X = parentRect.Left;
				if (rect.Top < parentRect.Top)
					rect.Y = parentRect.Top;
				if (rect.Right > parentRect.Right)
					rect.X = parentRect.Right - rect.Width;
				if (rect.Bottom > parentRect.Bottom)
					rect.Y = parentRect.Bottom - rect.Height;
			}
		}

		private bool KeepInsideRectResize(ref RectangleF rc, RectangleF parentBounds)
		{
			if (!parentBounds.Contains(Utilities.NormalizeRect(rc)))
			{
				// The sign of each dimension is recorded before normalizing, so a rect dragged
				// past its opposite edge keeps its mirrored orientation after clamping.
				bool rcWidthNegative = rc.Width < 0;
				bool rcHeightNegative = rc.Height < 0;

				rc = Utilities.NormalizeRect(rc);

				// Each edge is clamped into the parent's range. For example, parent 0..100 and rc
				// -20..50 gives 0..50.
				rc = MakeRect(
					Math.Min(Math.Max(parentBounds.Left, rc.Left), parentBounds.Right),
					Math.Min(Math.Max(parentBounds.Top, rc.Top), parentBounds.Bottom),
					Math.Max(Math.Min(parentBounds.Right, rc.Right), parentBounds.Left),
					Math.Max(Math.Min(parentBounds.Bottom, rc.Bottom), parentBounds.Top)
				);

				rc = Utilities.NormalizeRect(rc);
				if (rcWidthNegative)
				{
					rc.X = rc.Right;
					rc.Width = -rc.Width;
				}
				if (rcHeightNegative)
				{
					rc.Y = rc.Bottom;
					rc.Height = -rc.Height;
				}

				return true;
			}
			else return false;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void CompleteModify(PointF end, InteractionState ist)
		{
			if (cycleProtect)
				return;
			NodeAdjustmentHandle nodeHandle = ist.AdjustmentHandle as NodeAdjustmentHandle;
			if (nodeHandle == null)
				return; // not a handle node adjustment
			cycleProtect = true;

			if (GetRotationAngle() != 0 &&
				nodeHandle.HandleType != NodeHandleType.Move &&
				nodeHandle.HandleType != NodeHandleType.Rotate)
			{
				end = InternalUtils.RotatePointAt(end, InternalUtils.GetCenter(GetBounds()), -GetRotationAngle());
			}

			if (ist.AdjustmentHandle != null && ist.AdjustmentHandle.IsRotationHandle())
			{
				// this node was rotated and modification completed
				if (ist.CurrentItem == this)
					ist.angleDelta = 0;
			}
			base.CompleteModify(end, ist);
			UpdateBounds(end, ist, true);
			
			// The router is suspended while connected links and dependents settle, then every link
			// of this node is routed together before resuming.
			Parent.SuspendLinkRouter();
			bool oldState = modifying;
			modifying = true;

			VisitLinks(
				new MethodCallVisitor(AV_EndModOutgoing, ist),
				new MethodCallVisitor(AV_EndModIncoming, ist)
			);

			// handle dependent objects
			UpdateModifyDependentNodes(ist, false);
			CompleteModifyDependentNodes(ist, false);

			modifying = oldState;
			Parent.RouteAllLinks(this);
			Parent.ResumeLinkRouter(true);
			cycleProtect = false;

			if (MasterItem != null)
			{
				// The master is told before the undo record and the Modified event, so container
				// or group layout has already settled when listeners run.
				MasterItem.OnChildModified(this, AdjustmentHandleFromIndex(
					ist.AdjustmentHandle as NodeAdjustmentHandle));
			}

			CreateUndoModifyRecord(ist);
			Parent.RaiseModified(this, end, AdjustmentHandleFromIndex(
				modifyHandle as NodeAdjustmentHandle));
		}

		internal static AdjustmentHandles AdjustmentHandleFromIndex(NodeAdjustmentHandle handle)
		{
			if (handle == null)
				return AdjustmentHandles.None;
			return (AdjustmentHandles)handle.HandleType;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		internal override void CompleteModify(bool notifyMasterGroup, InteractionState ist)
		{
			if (cycleProtect)
				return;
			cycleProtect = true;
			base.CompleteModify(notifyMasterGroup, ist);

			EndModifyVisitor endVisitor = new EndModifyVisitor(ist);
			VisitLinks(endVisitor);

			CompleteModifyDependentNodes(ist, false);

			cycleProtect = false;

			if (notifyMasterGroup && MasterItem != null)
			{
				MasterItem.OnChildModified(this, AdjustmentHandles.Move);
			}
		}

		internal virtual bool HasDependentNodes()
		{
			return SubordinateGroup != null;
		}

		/// <summary>
		/// Notifies all dependent nodes that modification has started.
		/// </summary>
		internal virtual void StartModifyDependentNodes(InteractionState ist, bool ignoreLayoutMode)
		{
			// linksToMove is emptied at the start of each gesture and refilled by
			// CollectLinksToMove for this interaction only.
			LinksToMove.Clear();
			if (SubordinateGroup != null)
				SubordinateGroup.BeginModification(ist, ignoreLayoutMode);
		}

		/// <summary>
		/// Notifies all dependent nodes that modification has continued.
		/// </summary>
		internal virtual void UpdateModifyDependentNodes(InteractionState ist, bool ignoreLayoutMode)
		{
			TranslateDependentLinks(ist);
			if (SubordinateGroup != null)
				SubordinateGroup.UpdateObjects(ist, ignoreLayoutMode);
		}

		/// <summary>
		/// Notifies all dependent nodes that modification has completed.
		/// </summary>
		internal virtual void CompleteModifyDependentNodes(InteractionState ist, bool ignoreLayoutMode)
		{
			if (SubordinateGroup != null)
				SubordinateGroup.EndModification(ist, ignoreLayoutMode);

			// It is cleared at the end so GetExcludedLinks returns null outside a gesture.
			linksToMove.Clear();
		}

		/// <summary>
		/// Moves all dependent links.
		/// </summary>
		internal void TranslateDependentLinks(InteractionState ist)
		{
			if (ist.AdjustmentHandle != null && ist.AdjustmentHandle.IsRotationHandle() &&
					DependentsFollowRotation())
			{
			   // While rotating, dependent links turn about the centre by the step's angleDelta
			   // rather than translating.
			   PointF center = GetCenter();
				foreach (DiagramLink link in linksToMove)
					InternalUtils.RotatePointsAt(link.Points, center, ist.angleDelta);
			}
			else
			{
				PointF delta = DependentsModifyDelta();
				foreach (DiagramLink link in linksToMove)
				{
					link.TranslatePoints(delta.X, delta.Y);
				}
			}
		}

		/// <summary>
		/// Determines how must the dependent nodes and links move with their master.
		/// </summary>
		internal virtual PointF DependentsModifyDelta()
		{
			if (SubordinateGroup != null)
			{
				// PrevRect is the group's bounds from the previous step, so this is a per-step
				// delta, not a delta from the gesture start.
				RectangleF old = SubordinateGroup.PrevRect;
				return new PointF(
					GetBounds().X - old.X,
					GetBounds().Y - old.Y
				);
			}
			else
				return new PointF(0, 0);
		}

		internal virtual bool DependentsFollowRotation()
		{
			if (SubordinateGroup != null)
			{
				if (SubordinateGroup.FollowMasterRotation == GroupRotation.RotateChildren)
					return true;    // this node is a group and it passes rotation to its children
			}
			return false;
		}

		internal DiagramLinkCollection LinksToMove
		{
			get { return linksToMove; }
		}

		internal void CollectLinksToMove(InteractionState state, bool ignoreLayoutMode)
		{
			if (SubordinateGroup == null)
				return;

			DiagramLinkCollection allLinks = new DiagramLinkCollection();
			foreach (Group.Attachment attachment in SubordinateGroup.Attachments)
			{
				if (attachment.Type == Obvebex.MindFusion.Diagramming.AttachTo.FixedCorner ||
					attachment.Type == Obvebex.MindFusion.Diagramming.AttachTo.SideMiddle)
				{
					DiagramNode node = attachment.Node;
					if (ignoreLayoutMode && !node.IgnoreLayout)
						continue;
					node.GetAllIncomingLinks(allLinks);
					node.GetAllOutgoingLinks(allLinks);
				}
			}

			foreach (DiagramLink link in allLinks)
			{
				// affectedLinks is shared across the interaction so that one link is translated by
				// only one master, even when several masters collect it.
				if (MustTranslateLink(link, state) &&
					!linksToMove.Contains(link) &&
					!state.affectedLinks.Contains(link))
				{
					linksToMove.Add(link);
					state.affectedLinks.Add(link);
				}
			}
		}

		internal bool MustTranslateLink(DiagramLink link, InteractionState state)
		{
			if (link.IsReflexive())
				return false;
			// Links whose ends are both selected are moved through their end nodes instead, so
			// translating them here as well would move them twice.
			if (link.BothEndsSelected())
				return false;   /// moving both ends causes potential collision 
			if (link.RetainForm)
				return false;
			if (link.Origin == this)
				return true;
			if (link.Destination == this)
				return true;

			if (state.AdjustmentHandle == null)
				return false;

			if (state.AdjustmentHandle.IsMoveHandle() ||
				(state.AdjustmentHandle.IsRotationHandle() && DependentsFollowRotation() &&
				 link.Shape != LinkShape.Cascading))
			{
				if ((link.Origin.MasterItem == this) && (link.Destination.MasterItem == this))
					return true;
				DiagramItem orgMaster = link.Origin.GetGroupMaster(null);
				DiagramItem dstMaster = link.Destination.GetGroupMaster(null);

				// The link moves rigidly only when both ends share the master being modified, or
				// when both masters are in the moved selection.
				if (orgMaster.NowModifying() && orgMaster == dstMaster)
					return true;
				if (state.CurrentItem is Selection &&
					orgMaster.Selected && dstMaster.Selected)
					return true;
			}
			return false;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override bool AllowModify(PointF current, InteractionState ist)
		{
			if (!AllowModifyImpl(current, ist))
				return false;

			return Parent.RaiseModifying(this, ist, false);
		}

		/// <summary>
		/// Determines if the change of DiagramNode&#39;s state is valid.
		/// </summary>
		/// <remarks>
		/// This method only verifies whether a node can be modified. It does not fire
		/// the modification events.
		/// <p/>
		/// </remarks>
		internal bool AllowModifyImpl(PointF current, InteractionState ist)
		{
			if (!Parent.IsItemInteractive(this))
				return false;

			if (GetRotationAngle() != 0)
				if (modifyHandle != null && modifyHandle.IsResizeHandle())
				{
					current = InternalUtils.RotatePointAt(current, InternalUtils.GetCenter(GetBounds()), -GetRotationAngle());
				}

			// Rotation leaves bounds unchanged, so the current bounds are checked. Any other
			// handle is checked with the rect it would produce.
			RectangleF areaRect = modifyHandle != null && !modifyHandle.IsRotationHandle() ?
				Utilities.NormalizeRect(UpdateRect(BoundsStorage, current, modifyHandle, ist)) : GetBounds();

			if (!AllowRect(areaRect))
				return false;
			return true;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		protected internal override void CancelModify(InteractionState ist)
		{
			if (cycleProtect)
				return;
			cycleProtect = true;

			// Only a cancelled rotation restores the saved angle. Bounds are restored by the base
			// class.
			if (ist.AdjustmentHandle != null && ist.AdjustmentHandle.IsRotationHandle() &&
				ist.savedAngles.ContainsKey(this))
				SetRotation(ist.savedAngles[this]);

			base.CancelModify(ist);

			VisitLinks(
				new MethodCallVisitor(AV_Cancel, ist)
			);

			// handle dependent objects
			if (ist.AdjustmentHandle is NodeAdjustmentHandle)
			{
				OnUpdateBounds();
				CancelModifyDependentNodes(ist);
			}
			cycleProtect = false;
		}

		/// <summary>
		/// Notifies all dependent nodes that modification has been aborted.
		/// </summary>
		internal virtual void CancelModifyDependentNodes(InteractionState ist)
		{
			if (SubordinateGroup != null)
				SubordinateGroup.CancelModification(ist);
		}

		private bool AllowRect(RectangleF rect)
		{
			float pixelSize = Constants.GetMinItemSize(MeasureUnit);
			// A zero diagram minimum falls back to the unit's own minimum item size. Width and
			// height are checked separately and by absolute value, since rects may be mirrored
			// during a drag.
			float actualMinSize = Parent.MinimumNodeSize.Width == 0f ? pixelSize : Parent.MinimumNodeSize.Width;

			if (Math.Abs(rect.Width) < actualMinSize)
				return false;

			actualMinSize = Parent.MinimumNodeSize.Height == 0f ? pixelSize : Parent.MinimumNodeSize.Height;
			if (Math.Abs(rect.Height) < actualMinSize)
				return false;
			
			RectangleF rotatedRect = GetRotatedBounds(rect, InternalUtils.GetCenter(rect), GetRotationAngle());

			if (Parent.RectRestrict(rotatedRect))
				return false;
			else
				return true;
		}

		/// <summary>
		/// Update's the node's geometry to fit its bounding boxes.
		/// </summary>
		protected virtual void OnUpdateBounds()
		{
			OnUpdateBounds(true);
		}

		/// <summary>
		/// Update's the node's geometry to fit its bounding boxes.
		/// </summary>
		protected virtual void OnUpdateBounds(bool sizeChanged)
		{
			if (labels != null)
			{
				foreach (NodeLabel label in labels)
					label.Invalidate();
			}

			// A pure move leaves the size alone, so the cached shadow and emboss bitmaps are kept.
			if (sizeChanged)
				InvalidateEffects();
		}

		internal void SetRotationAngle(float value)
		{
			rotationAngle = value;
		}

		/// <summary>
		/// To be overridden in derived classes.
		/// </summary>
		protected virtual void OnRotationAngleChanged()
		{
			InvalidateEffects();
			if (Parent != null)
				Parent.InvalidatePosition(this);
		}

		public void AttachManipulator(Manipulator manipulator)
		{
			AddManipulator(manipulator);
		}

		public void DetachManipulator(Manipulator manipulator)
		{
			RemoveManipulator(manipulator);
		}

		internal Expander GetExpander()
		{
			return expander;
		}

		/// <summary>
		/// Perform expansion on this object and all its dependent nodes and links.
		/// </summary>
		internal virtual void DoExpand()
		{
			bool updateOutgoing = false;

			if (!expanded)
			{
				// Standalone nodes and nodes without a diagram record no undo.
				if (Parent != null && !Standalone)
					Parent.UndoManager.OnExpandItem(this);

				expanded = true;

				// With ExpandOnIncoming the tree grows against link direction, so incoming links
				// expand and dependents are told to update outgoing.
				if (Parent != null && Parent.ExpandOnIncoming)
				{
					updateOutgoing = true;
					for (int i = 0; i < IncomingLinks.Count; i++)
						IncomingLinks[i].Expand(true);
				}
				else
				{
					for (int i = 0; i < OutgoingLinks.Count; i++)
						OutgoingLinks[i].Expand(false);
				}

				if (Parent != null)
					Parent.Invalidate();
			}

			if (SubordinateGroup != null)
				SubordinateGroup.Expand(updateOutgoing);
		}

		/// <summary>
		/// Perform collapsing on this object and all its dependent nodes and links.
		/// </summary>
		internal virtual void DoCollapse()
		{
			bool updateOutgoing = false;

			if (expanded)
			{
				if (Parent != null && !Standalone)
					Parent.UndoManager.OnExpandItem(this);

				expanded = false;

				if (Parent != null && Parent.ExpandOnIncoming)
				{
					updateOutgoing = true;
					for (int i = 0; i < IncomingLinks.Count; i++)
						IncomingLinks[i].Collapse(true);
				}
				else
				{
					for (int i = 0; i < OutgoingLinks.Count; i++)
						OutgoingLinks[i].Collapse(false);
				}

				if (Parent != null)
					Parent.Invalidate();
			}


			if (SubordinateGroup != null)
				SubordinateGroup.Collapse(updateOutgoing);
		}

		internal override void Expand(bool incm)
		{
			// only if expanded
			if (!Invisible)
				return;
			if (Parent != null && !Standalone)
				Parent.UndoManager.OnExpandItem(this);
			Visible = true;

			// RecursiveExpand restores this node's own collapsed children too. Otherwise only
			// attached dependents are shown.
			if (Parent != null && Parent.RecursiveExpand)
			{
				DoExpand();
			}
			else
			{
				if (SubordinateGroup != null)
					SubordinateGroup.Expand(incm);
			}
		}

		internal override void Collapse(bool incm)
		{
			// only if collapsed
			if (Invisible)
				return;
			if (Parent != null && !Standalone)
				Parent.UndoManager.OnExpandItem(this);
			Visible = false;
			// Hidden nodes are removed from the selection so they cannot be edited while
			// invisible.
			if (Parent != null)
				Parent.Selection.RemoveItem(this);

			DoCollapse();
		}

		internal override bool IsExpanded()
		{
			return expanded;
		}

		protected internal override void SetExpanded(bool e)
		{
			expanded = e;
		}

		public void SetExpandedFlag(bool newState)
		{
			SetExpanded(newState);
			Repaint();
		}

		protected internal void SetExpandable(bool exp)
		{
			// The old expander is always removed first, so toggling never leaves two expanders on
			// the node.
			if (expander != null)
			{
				RemoveManipulator(expander);
				expander = null;
			}

			expandable = exp;

			if (expandable)
			{
				expander = new Expander(this);
				AddManipulator(expander);
			}
		}

		/// <summary>
		/// Shows the subordinate nodes and expands the links connected to them.
		/// </summary>
		/// <remarks>
		/// This method sets <see cref="Expanded"/> to true.
		/// </remarks>
		/// <seealso cref="Expanded"/>
		public void Expand()
		{
			Expanded = true;
		}

		/// <summary>
		/// Hides the subordinate nodes and collapses the links connected to them.
		/// </summary>
		/// <remarks>
		/// This method sets <see cref="Expanded"/> to false.
		/// </remarks>
		/// <seealso cref="Expanded"/>
		public void Collapse()
		{
			Expanded = false;
		}

		/// <summary>
		/// Called by Diagram object when this node is being dragged over another object.
		/// </summary>
		/// <remarks>
		/// This method is called regardless if <see cref="Diagram.DropBehavior"/> is
		/// set to FollowLink or FollowMouse. This allows the application to
		/// determine if the dragged item can be placed on the object that it is
		/// being dragged over and returning true or false, accordingly.
		/// 
		/// It also gives the application the opportunity to lock the target item, not
		/// allowing it to be manipulated by the user or cause it to receive drag and drop events.
		/// This is usually used when the dragged item has specific constraints, such as
		///  allowing to be placed only on top of certain shapes.
		/// A typical use of those constraints is when a diagram node is dragged from a toolbox and dropped
		/// on a diagram representing a tree structure. In that case on this event the diagram node
		/// should examine the type of the <paramref name="item"/> parameter and
		/// based on the result lock or unlock it. One other option will be to handle the
		/// <see cref="Diagram.Dragging"/> event and allow/disallow drop over
		/// <paramref name="item"/> based on the task at hand.
		/// </remarks>
		/// <param name="item"> The diagram item that is being dragged over this object. </param>
		/// <seealso cref="DiagramNode.OnDragOut"/>
		/// <seealso cref="DiagramNode.OnDropOver"/>
		/// <seealso cref="Diagram.Dragging"/>
		public virtual bool OnDragOver(DiagramItem item)
		{
			return false;
		}

		/// <summary>
		/// Called when this node ceases to be the drop target of the dragged link.
		/// </summary>
		/// <remarks>
		/// This method works in exactly the opposite way of DiagramNode.OnDragOver.
		/// It is called to notify this object that the dragged object is no longer been dragged
		/// over it and has left it. The main use of this event is for unlocking an object, if
		/// locking is needed. This is usually used when the dragged item has specific constraints,
		/// such as allowing to be placed only on top of certain shapes.
		/// A typical use of those constraints is when a diagram node is dragged from a toolbox and dropped
		/// on a diagram representing a tree structure. In that case on this event the diagram node
		/// should examine the type of the <paramref name="item"/> parameter and
		/// based on the result lock or unlock it. The locked object will not change its
		/// background and border colors to make it obvious for the user that the dragged
		/// item is not welcome there.
		/// </remarks>
		/// <param name="item"> The diagram item that was dragged out of the bounds of this object. </param>
		/// <seealso cref="DiagramNode.OnDragOver"/>
		/// <seealso cref="DiagramNode.OnDropOver"/>
		public virtual void OnDragOut(DiagramItem item)
		{
		}

		/// <summary>
		/// Called when the dragged node was dropped over this node.
		/// </summary>
		/// <param name="item"> The object dragged over this diagram node. </param>
		/// <returns> True, if the dragged object can be placed over this one. </returns>
		/// <remarks>
		/// This method is called if <see cref="Diagram.DropBehavior"/> is
		/// set to FollowLink. It allows the application to determine if the dragged item can
		/// be placed on the node it is being dropped on by returning true or false. 
		/// A typical use of this method is when a diagram node is dragged from a toolbox and dropped
		/// on a diagram representing a tree structure. In that case on this event the diagram node
		/// should examine the type of the <paramref name="item"/> parameter and
		/// based on the result return true or false.
		/// </remarks>
		/// <seealso cref="DiagramNode.OnDragOver"/>
		/// <seealso cref="DiagramNode.OnDragOut"/>
		public virtual bool OnDropOver(DiagramItem item)
		{
			return false;
		}

		/// <summary>
		/// Called when the user starts modifying node using adjustment handles.
		/// </summary>
		/// <remarks>
		/// This method is called if <see cref="Diagram.AdjustmentHandlesStyle"/> is
		/// set to MindFusion. It allows the application to override the adjustment handle hit test
		/// mechanism and determine what should happen when a handle is pressed.
		/// </remarks>
		/// <param name="mousePosition">The initial mouse position.</param>
		/// <param name="adjustmentHandle">The handle that was hit.</param>
		protected internal virtual void OnModify(PointF mousePosition, AdjustmentHandles adjustmentHandle)
		{
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		public override void Draw(IGraphics graphics, RenderOptions options)
		{
			GraphicsState oldState = graphics.Save();
			RectangleF bounds = GetBounds();
			graphics.TranslateTransform(bounds.X, bounds.Y);

			if (GetRotationAngle() != 0)
			{
				PointF center = GetLocalCenter();
				graphics.TranslateTransform(center.X, center.Y);
				graphics.RotateTransform(GetRotationAngle());
				graphics.TranslateTransform(-center.X, -center.Y);
			}

			DrawLocal(graphics, options);
			graphics.Restore(oldState);

			if (labels != null && options.EnableText)
			{
				oldState = graphics.Save();
				// Labels are drawn in global coordinates rotated about the node centre, after the
				// local transform has been restored.
				if (GetRotationAngle() != 0)
				{
					PointF center = new PointF(
						bounds.X + bounds.Width / 2,
						bounds.Y + bounds.Height / 2);
					graphics.TranslateTransform(center.X, center.Y);
					graphics.RotateTransform(GetRotationAngle());
					graphics.TranslateTransform(-center.X, -center.Y);
				}

				foreach (NodeLabel label in labels)
				{
					label.Draw(graphics);
				}

				graphics.Restore(oldState);
			}

			DrawManipulators(graphics, false, false);
			if (ShouldRenderAnchors(options))
				DrawAnchors(graphics);
		}

		/// <summary>
		/// Draws a node in its local coordinate space.
		/// </summary>
		/// <remarks> </remarks>
		public virtual void DrawLocal(IGraphics graphics, RenderOptions options)
		{
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		public override void DrawShadow(IGraphics graphics, RenderOptions options)
		{
			if (!ShouldRender())
				return;
			GraphicsState oldState = graphics.Save();
			RectangleF bounds = GetBounds();
			graphics.TranslateTransform(bounds.X, bounds.Y);

			if (GetRotationAngle() != 0)
			{
				PointF center = GetLocalCenter();
				// The shadow rotates about the centre shifted by the shadow offset, so it stays
				// parallel to the rotated node.
				graphics.TranslateTransform(center.X + ShadowOffsetX, center.Y + ShadowOffsetY);
				graphics.RotateTransform(GetRotationAngle());
				graphics.TranslateTransform(-center.X - ShadowOffsetX, -center.Y - ShadowOffsetY);
			}

			DrawShadowLocal(graphics, options);
			graphics.Restore(oldState);
		}

		/// <summary>
		/// Draws the node shadow in the local coordinate space.
		/// </summary>
		public virtual void DrawShadowLocal(IGraphics graphics, RenderOptions options)
		{
			var brush = EffectiveShadowBrush;
			if (brush != null)
			{
				RectangleF layoutRect = GetLocalBounds();
				layoutRect.Offset(ShadowOffsetX, ShadowOffsetY);

				DrawParams dp = new DrawParams(this);
				dp.Graphics = graphics;
				dp.Shadow = true;
				dp.Options = options;
				dp.IsEllipse = false;
				dp.Brush = brush;
				dp.SystemBrush = brush.CreateGdiBrush(layoutRect);
				dp.Pen = EffectivePen;
				dp.SystemPen = GetEffectivePen(graphics);
				// The pen's own brush is disposed and replaced with the shadow fill brush, so the
				// outline is painted in shadow colour. dp.Dispose later frees that brush as
				// SystemBrush.
				if (dp.SystemPen.Brush != null)
					dp.SystemPen.Brush.Dispose();
				dp.SystemPen.Brush = dp.SystemBrush;

				GraphicsPath p = null;
				if (IsShapeRoundRectangle() && layoutRect.Width > 0 && layoutRect.Height > 0)
				{
					float roundRectArc = Parent != null ?
						Constants.GetRoundRectArc(Parent.MeasureUnit, Parent.RoundRectFactor) : 4;
					p = InternalUtils.GetRoundRect(
						layoutRect.X,
						layoutRect.Y,
						layoutRect.Width,
						layoutRect.Height,
						roundRectArc);
					dp.Path = p;

					// The round-rect shadow is clipped to its region, so effects drawn later stay
					// inside the rounded outline.
					using (var rgn = GetRegion(layoutRect))
						graphics.SetClip(rgn, CombineMode.Intersect);
				}
				dp.BrushBounds = layoutRect;
				dp.OriginalBounds = layoutRect;
				dp.RotatedBounds = GetRotatedBounds(layoutRect, GetLocalCenter(), GetRotationAngle());

				// Effects run in three phases around the default fill and outline. Any phase may
				// set SkipDefaultDrawing to replace the standard painting.
				ApplyAllEffects(dp, EffectPhase.BeforeFill);

				if (!dp.SkipDefaultDrawing)
				{
					if (!IsShapeRoundRectangle())
						graphics.FillRectangle(dp.SystemBrush, layoutRect);
					else
					{
						if (p != null)
							graphics.FillPath(dp.SystemBrush, p);
					}
				}

				ApplyAllEffects(dp, EffectPhase.AfterFill);

				if (!dp.SkipDefaultDrawing)
				{
					if (!IsShapeRoundRectangle())
						graphics.DrawRectangle(dp.SystemPen,
							layoutRect.Left, layoutRect.Top, layoutRect.Width, layoutRect.Height);
					else
					{
						if (p != null)
							graphics.DrawPath(dp.SystemPen, p);
					}
				}

				ApplyAllEffects(dp, EffectPhase.AfterOutline);

				dp.Dispose();
			}
		}

		/// <summary>
		/// Draws the anchor points of this node.
		/// </summary>
		public virtual void DrawAnchors(IGraphics graphics)
		{
			if (EffectiveAnchorPattern == null)
				return;

			RectangleF bounds = GetBounds();
			PointF center = InternalUtils.GetCenter(bounds);

			for (int i = 0; i < EffectiveAnchorPattern.Points.Count; i++)
			{
				AnchorPoint anchorPoint = EffectiveAnchorPattern.Points[i];
				DrawAnchorPointEventArgs args = null;
				if (anchorPoint.MarkStyle == MarkStyle.Custom)
					args = new DrawAnchorPointEventArgs(
						graphics,
						new PointF(0, 0),
						this,
						EffectiveAnchorPattern,
						i
					);

				anchorPoint.Draw(graphics, bounds, GetRotationAngle(), center, args, Constants.GetMarkSize(MeasureUnit));
			}
		}

		/// <summary>
		/// Determines if the node&#39;s anchor points should be rendered.
		/// </summary>
		protected bool ShouldRenderAnchors(RenderOptions options)
		{
			if (Parent == null)
				return options.EnableAnchors;
			else
				return options.EnableAnchors && Parent.ShowAnchors == ShowAnchors.Always;
		}

		/// <summary>
		/// Draws the adjustment handles for editing the node.
		/// </summary>
		/// <remarks>
		/// Draws the adjustment handles using the specified interface.
		/// </remarks>
		public override void DrawHandles(IGraphics graphics,
			HandlesVisualStyle style, RenderOptions options)
		{
			if (Parent == null)
				return;
			if (handlesStyle != HandlesStyle.Custom)
			{
				RectangleF bounds = Utilities.NormalizeRect(BoundsStorage);

				if (IsShapeRoundRectangle() && handlesStyle == HandlesStyle.DashFrame)
				{
					if (bounds.Width > 0 && bounds.Height > 0)
					{
						try
						{
							System.Drawing.Pen pen = style.DashPen.CreateGdiPen(graphics);
							float roundRectArc = Parent != null ? Constants.GetRoundRectArc(Parent.MeasureUnit, Parent.RoundRectFactor) : 4;
							GraphicsPath p = InternalUtils.GetRoundRect(
								bounds.X,
								bounds.Y,
								bounds.Width,
								bounds.Height,
								roundRectArc);
							if (GetRotationAngle() != 0)
							{
								Matrix m = new Matrix();
								m.RotateAt(GetRotationAngle(), GetCenter());
								p.Transform(m);
								m.Dispose();
							}
							graphics.DrawPath(pen, p);
							p.Dispose();
							pen.Dispose();
						}
						catch (Exception)
						{
							// Failure to build the GDI pen or path is tolerated here. Collecting
							// garbage frees GDI handles before the next draw.
							Utilities.CollectGarbage();
						}

						if ((enabledHandles & AdjustmentHandles.Rotate) == AdjustmentHandles.Rotate)
							InternalUtils.DrawRotationHandle(graphics,
								style,
								Parent.DisabledHandlesStyle,
								bounds,
								GetRotationAngle(),
								enabledHandles,
								Parent.ShowDisabledHandles,
								Parent.AdjustmentHandlesSize,
								options);
					}
				}
				else
					InternalUtils.DrawSelHandles(graphics, style,
						Parent.DisabledHandlesStyle,
						bounds, GetRotationAngle(), enabledHandles,
						Parent.ShowDisabledHandles, handlesStyle,
						Parent.AdjustmentHandlesSize, options);
			}
			else
			{
				Parent.RaiseDrawAdjustmentHandles(graphics, this);
			}
		}

		internal void DrawText(IGraphics graphics, RectangleF layoutRect)
		{
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;

			using (System.Drawing.Brush brush = GetEffectiveTextBrush())
			{
				graphics.DrawString(Text, EffectiveFont, brush, layoutRect, sf);
			}
		}

		internal virtual bool IsShapeRoundRectangle()
		{
			return false;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		public override RectangleF GetRepaintRect(bool includeConnected)
		{
			RectangleF r = base.GetRepaintRect(includeConnected);

			// in addition to base class's repaint rect, also include manipulators
			AddIntrRepaintRect(ref r);

			// and include anchor points
			float anchorSize = Constants.GetMarkSize(MeasureUnit);
			if (Parent != null && Parent.RenderOptions.EnableAnchors &&
				EffectiveAnchorPattern != null && anchorSize > Parent.AdjustmentHandlesSize)
			{
				float diff = anchorSize - Parent.AdjustmentHandlesSize;
				r.Inflate(diff, diff);
			}

			if (includeConnected)
			{
				InvalidAreaUpdater updater = new InvalidAreaUpdater(r, true);
				VisitLinks(updater);
				r = updater.GetInvalidRect();
			}

			if (SubordinateGroup != null & includeConnected)
			{
				RectangleF groupRect = SubordinateGroup.GetRepaintRect();
				r = InternalUtils.UnionRects(groupRect, r);
			}

			if ((enabledHandles & AdjustmentHandles.Rotate) != 0 && Parent != null)
			{
				RectangleF bounds = GetBounds();
				PointF center = GetCenter();
				// The rotation handle sits above the top edge by 6 mm plus a fraction of the
				// handle size. It is added to the repaint rect so dragging it leaves no trails.
				PointF handlePoint = new PointF(center.X, bounds.Top - 6 * Constants.GetMillimeter(Parent.MeasureUnit) - 2.8f * Parent.AdjustmentHandlesSize / 4);

				if (GetRotationAngle() != 0)
					handlePoint = InternalUtils.RotatePointAt(handlePoint, center, GetRotationAngle());

				// Update Bounding Rect if Rotation Handle is Outside.
				if (!r.Contains(handlePoint))
				{
					r = RectangleF.Union(r, new RectangleF(handlePoint, new SizeF(0.0001f, 0.0001f)));
				}
			}

			// The shadow offset is applied before rotation, so the shadow's own rotated bounds are
			// added separately.
			if (GetRotationAngle() != 0 && EffectiveShadowBrush != null && (ShadowOffsetX != 0 || ShadowOffsetY != 0))
			{
				float redrawWidth = BoundsStorage.Width;
				float redrawHeight = BoundsStorage.Height;

				float redrawTop = BoundsStorage.Top + ShadowOffsetY;
				float redrawLeft = BoundsStorage.Left + ShadowOffsetX;

				RectangleF redrawRect = Utilities.NormalizeRect(new RectangleF(redrawLeft, redrawTop, redrawWidth, redrawHeight));

				redrawRect = GetRotatedBounds(redrawRect, GetCenter(), GetRotationAngle());
				r = RectangleF.Union(r, redrawRect);
			}

			if (Parent != null && labels != null)
			{
				foreach (NodeLabel label in labels)
					r = RectangleF.Union(r, label.GetRotatedBounds());
			}
			
			return r;
		}

		internal virtual RectangleF AreaForDependentNode(DiagramNode node)
		{
			return Bounds;
		}

		/// <summary>
		/// DiagramNode will resize its decorators when MeasureUnit changes.
		/// </summary>
		/// <remarks> </remarks>
		protected internal override void OnMeasureUnitChanged()
		{
			base.OnMeasureUnitChanged();
			InvalidateEffects();
		}

		/// <summary>
		/// DiagramNode will resize its decorators when MeasureUnit changes.
		/// </summary>
		/// <remarks> </remarks>
		protected internal override void OnZoomChanged()
		{
			base.OnZoomChanged();
		}

		internal void UpdateEffects()
		{
			foreach (var effect in this.EffectiveEffects)
			{
				if (effect != null)
					effect.Prepare(this);
			}
		}

		internal override void OnBoundsStorageChanged()
		{
			if (Parent != null)
				Parent.InvalidatePosition(this);
		}

		internal override bool Intersects(RectangleF rect)
		{
			var bounds = GetRotatedBounds();
			if (!bounds.IntersectsWith(rect))
				return false;

			// Overlapping boxes are checked cheaply first: containment, then outline vertices
			// inside the rect, then edge crossings.
			if (bounds.Contains(rect) || rect.Contains(bounds))
				return true;

			var nodeOutline = GetOutlinePoly(false);
			foreach (PointF nodePt in nodeOutline)
			{
				if (rect.Contains(nodePt))
					return true;
			}

			var rectPoints = InternalUtils.RectangleToPoints(rect);

			for (int i = 0, iCount = nodeOutline.Count; i < iCount; ++i)
			{
				for (int j = 0; j < 4; j++)
				{
					PointF seg1From = nodeOutline[i];
					// The modulo closes the polygon by joining the last vertex to the first.
					PointF seg1To = nodeOutline[(i + 1) % iCount];

					PointF seg2From = rectPoints[j];
					PointF seg2To = rectPoints[(j + 1) % 4];

					if (Utilities.Intersect(seg1From, seg1To, seg2From, seg2To))
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Sets the bounding box of this node.
		/// </summary>
		/// <remarks> </remarks>
		/// <overloads>
		/// <summary>
		/// Sets the bounding box of this node.
		/// </summary>
		/// </overloads>
		public void SetRect(RectangleF rect, bool raiseModfEvent)
		{
			// A matching rect skips the update, though the Modified event can still fire.
			if (BoundsStorage != rect)
				SetBounds(rect);
			if (raiseModfEvent && Parent != null)
			{
				Parent.SetDirty();
				Parent.RaiseModified(this, InternalUtils.GetCenter(Bounds),
					AdjustmentHandles.Move);
			}
		}

		/// <summary>
		/// Sets the bounding box of this node.
		/// </summary>
		public void SetBounds(RectangleF rc)
		{
			SetBounds(rc, false);
		}

		internal void SetBoundsAndInvalidate(RectangleF rc)
		{
			// The old and new areas are both invalidated so no trace of the old position remains.
			if (Parent != null)
				Parent.Invalidate(GetRepaintRect(true));
			SetBounds(rc, false);
			if (Parent != null)
				Parent.Invalidate(GetRepaintRect(true));
		}

		/// <summary>
		/// Sets the bounding box of this node.
		/// </summary>
		internal void SetBounds(RectangleF rc, bool ignoreLayoutMode)
		{
			RectangleF prev = BoundsStorage;

			// Without dependents the bounds change directly. Otherwise a synthetic move
			// interaction is run so that attached nodes and links follow.
			if (!HasDependentNodes())
			{
				BoundsStorage = Utilities.NormalizeRect(rc);
				OnUpdateBounds(prev.Size.Equals(BoundsStorage.Size) == false);
				VisitLinks(
					new MethodCallVisitor(AV_UpdPosOutgoing),
					new MethodCallVisitor(AV_UpdPosIncoming)
					);
			}
			else
			{
				// create an UpdateModify state
				NodeAdjustmentHandle AdjustmentHandle =
					new NodeAdjustmentHandle(NodeHandleType.Move);
				InteractionState tmpState = InteractionState.CreateGroupUpdate(this, AdjustmentHandle);
				StartModifyDependentNodes(tmpState, ignoreLayoutMode);

				BoundsStorage = Utilities.NormalizeRect(rc);
				OnUpdateBounds(prev.Size.Equals(BoundsStorage.Size) == false);
				// The dependents read these deltas to follow the master. For example, moving from
				// x 10 to 25 gives modifyDX 15.
				modifyDX = BoundsStorage.X - prev.X;
				modifyDY = BoundsStorage.Y - prev.Y;

				// Links collected into linksToMove are skipped here because
				// TranslateDependentLinks moves them instead.
				VisitLinks(
					new MethodCallVisitor(AV_UpdPosOutgoing),
					new MethodCallVisitor(AV_UpdPosIncoming),
					GetExcludedLinks()
					);

				InteractionState completeState = InteractionState.CreateGroupUpdate(this, null);
				UpdateModifyDependentNodes(completeState, ignoreLayoutMode);
				CompleteModifyDependentNodes(completeState, ignoreLayoutMode);
			}
		}

		public void SetBounds(RectangleF rect, bool updateGroups, bool updateLinks)
		{
			if (updateGroups && HasDependentNodes())
			{
				StartModifyDependentNodes(InteractionState.CreateGroupUpdate(this,
					new NodeAdjustmentHandle(NodeHandleType.Move)), false);
			}

			RectangleF prev = BoundsStorage;
			BoundsStorage = Utilities.NormalizeRect(rect);
			OnUpdateBounds(prev.Size.Equals(BoundsStorage.Size) == false);

			if (updateLinks)
			{
				VisitLinks(
					new MethodCallVisitor(AV_UpdPosOutgoing),
					new MethodCallVisitor(AV_UpdPosIncoming),
					GetExcludedLinks()
				);
			}

			if (updateGroups && HasDependentNodes())
			{
				modifyDX = BoundsStorage.X - prev.X;
				modifyDY = BoundsStorage.Y - prev.Y;

				InteractionState tmpState = InteractionState.CreateGroupUpdate(this, null);
				UpdateModifyDependentNodes(tmpState, false);
				CompleteModifyDependentNodes(tmpState, false);
			}
		}

		/// <overloads>
		/// <summary>
		/// Sets the bounding box of this node.
		/// </summary>
		/// </overloads>
		/// <remarks> </remarks>
		internal void SetPos(float x, float y, float w, float h)
		{
			ptOrg = new PointF(x, y);
			ptEnd = new PointF(x + w, y + h);
			RectFromPoints();
		}

		/// <overloads>
		/// <summary>
		/// Sets the bounding box of this node.
		/// </summary>
		/// </overloads>
		/// <remarks> </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void SetPos(float? x, float? y, float? w, float? h)
		{
			if (x.HasValue && y.HasValue)
				ptOrg = new PointF(x.Value, y.Value);
			// Supplying only a position keeps the current size. Supplying only one of each pair is
			// ignored.
			if (w.HasValue && h.HasValue)
				ptEnd = new PointF(ptOrg.X + w.Value, ptOrg.Y + h.Value);
			else
				ptEnd = new PointF(ptOrg.X + BoundsStorage.Width, ptOrg.Y + BoundsStorage.Height);
			RectFromPoints();
		}

		internal void MoveWith(float dx, float dy)
		{
			RectangleF bounds = BoundsStorage;
			bounds.Offset(dx, dy);

			// With groups disabled diagram-wide, layout moves ignore layout mode in dependents,
			// unless a subclass forces groups to be kept.
			if (Parent != null && (Parent.DisabledGroups && !ForceKeepGroups))
				SetBounds(bounds, true);
			else
				SetBounds(bounds, false);
		}

		internal void SetLayoutBounds(RectangleF bounds)
		{
			if (Parent != null && (Parent.DisabledGroups && !ForceKeepGroups))
				SetBounds(bounds, true);
			else
				SetBounds(bounds, false);
		}

		internal void SetCenter(PointF center)
		{
			PointF oldCenter = GetCenter();
			ModifyTranslate(center.X - oldCenter.X, center.Y - oldCenter.Y, true);
		}

		internal void RotateAround(PointF center, float angle)
		{
			PointF nodeCenter = GetCenter();
			float rad = 0;
			float dist = 0;
			Convert.CartesianToPolar(center, nodeCenter, ref rad, ref dist);
			// Subtracting angle in polar space is the reverse of the screen's clockwise positive
			// rotation.
			Convert.PolarToCartesian(center, rad - angle, dist, ref nodeCenter);

			SetCenter(nodeCenter);
		}

		internal virtual bool ForceKeepGroups
		{
			get { return false; }
		}

		/// <summary>
		/// Sets the position of the top left corner of this node.
		/// </summary>
		public void Move(float x, float y)
		{
			RectangleF rc = Bounds;
			Bounds = new RectangleF(x, y, rc.Width, rc.Height);
		}

		internal void MoveInternal(float x, float y)
		{
			RectangleF rc = Bounds;
			SetBoundsAndInvalidate(new RectangleF(x, y, rc.Width, rc.Height));
		}

		/// <summary>
		/// Sets the size of this node.
		/// </summary>
		/// <remarks> </remarks>
		/// <overloads>
		/// <summary>
		/// Sets the size of this node.
		/// </summary>
		/// </overloads>
		public void Resize(float width, float height)
		{
			RectangleF rc = Bounds;
			Bounds = new RectangleF(rc.X, rc.Y, width, height);
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		public override bool ContainsPoint(PointF point)
		{
			if (GetRotationAngle() != 0)
				point = InternalUtils.RotatePointAt(point, GetCenter(),
					-GetRotationAngle());
			return Utilities.PointInRect(point, BoundsStorage);
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		public override bool ContainsPoint(PointF point, float threshold)
		{
			RectangleF rect = BoundsStorage;
			rect.Inflate(threshold, threshold);
			if (GetRotationAngle() != 0)
				point = InternalUtils.RotatePointAt(point, GetCenter(),
					-GetRotationAngle());
			return Utilities.PointInRect(point, rect);
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		public override AdjustmentHandle HitTestHandle(PointF point)
		{
			if (Parent == null)
				return null;

			if (handlesStyle != HandlesStyle.Custom)
			{
				RectangleF bounds = Utilities.NormalizeRect(BoundsStorage);

				if (HitTestManipulators(point) != null)
					return null;

				return InternalUtils.PointInHandle(point,
					bounds, GetRotationAngle(), enabledHandles,
					GetCaptionHeight(), handlesStyle,
					Parent.AdjustmentHandlesSize + Parent.TouchThreshold,
					Parent.MeasureUnit);
			}
			else
				return Parent.RaiseHitTestAdjustmentHandles(this, point);
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		public override Manipulator HitTestManipulators(PointF pt)
		{
			foreach (Manipulator manipulator in manipulators)
			{
				PointF tmpPt = pt;
				if (manipulator.DrawsInLocalCoordinates())
					tmpPt = TranslatePointToLocal(tmpPt);

				if (manipulator.HitTest(tmpPt))
					return manipulator;
			}
			return null;
		}

		/// <summary>
		/// Translates a global point to the object's local coordinate space.
		/// </summary>
		internal PointF TranslatePointToLocal(PointF point)
		{
			if (GetRotationAngle() != 0)
				point = InternalUtils.RotatePointAt(
					point,
					GetCenter(),
					-GetRotationAngle()
				);

			point.X = point.X - GetBounds().X;
			point.Y = point.Y - GetBounds().Y;
			return point;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		internal virtual float GetCaptionHeight()
		{
			return 0f;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		internal override Region GetRegion()
		{
			return GetRegion(false);
		}

		internal virtual Region GetRegion(bool inLocal)
		{
			RectangleF rect = inLocal ? GetLocalBounds() : GetBounds();

			if (IsShapeRoundRectangle())
			{
				float roundRectArc = Parent != null ? Constants.GetRoundRectArc(Parent.MeasureUnit, Parent.RoundRectFactor) : 4;
				return InternalUtils.CreateRoundRectRgn(rect, roundRectArc);
			}
			else
				return new Region(rect);
		}

		internal virtual Region GetRegion(RectangleF rc)
		{
			if (IsShapeRoundRectangle())
			{
				float roundRectArc = Parent != null ? Constants.GetRoundRectArc(Parent.MeasureUnit, Parent.RoundRectFactor) : 4;
				return InternalUtils.CreateRoundRectRgn(rc, roundRectArc);
			}
			return new Region(rc);
		}

		/// <summary>
		/// Returns the rotation angle of the node around its center in degrees.
		/// </summary>
		/// <remarks>
		///     <para>
		/// If the angle is positive, node rotation is clockwise. If the angle is
		/// negative, rotation is counter-clockwise.</para>
		///     <para>
		///         <b>Note: </b>All drawing routines rotate objects around the center.
		/// </para>
		/// </remarks>
		public virtual float GetRotationAngle()
		{
			return rotationAngle;
		}

		/// <summary>
		/// Returns the rectangle that bounds the node on the page.
		/// </summary>
		/// <remarks>
		/// The bounding rectangle takes in account the rotation angle and the position
		/// of the node.
		/// </remarks>
		/// <returns> The bounding rectangle of this node. </returns>
		public override RectangleF GetRotatedBounds()
		{
			if (GetRotationAngle() != 0)
				return GetRotatedBounds(BoundsStorage, GetCenter(), GetRotationAngle());
			else
				return Utilities.NormalizeRect(BoundsStorage);
		}

		protected internal static RectangleF GetRotatedBounds(
			RectangleF rect, PointF center, float angle)
		{
			if (angle == 0)
				return rect;

			PointF[] points =
			{
				new PointF(rect.Left, rect.Top),
				new PointF(rect.Right, rect.Top),
				new PointF(rect.Right, rect.Bottom),
				new PointF(rect.Left, rect.Bottom)
			};

			InternalUtils.RotatePointsAt(points, center, angle);
			float left = Math.Min(points[0].X,
				Math.Min(points[1].X, Math.Min(points[2].X, points[3].X)));
			float top = Math.Min(points[0].Y,
				Math.Min(points[1].Y, Math.Min(points[2].Y, points[3].Y)));
			float right = Math.Max(points[0].X,
				Math.Max(points[1].X, Math.Max(points[2].X, points[3].X)));
			float bottom = Math.Max(points[0].Y,
				Math.Max(points[1].Y, Math.Max(points[2].Y, points[3].Y)));

			return RectangleF.FromLTRB(left, top, right, bottom);
		}

		internal IEnumerable<PointF> GetCorners()
		{
			return GetCorners(
				GetBounds(),
				GetCenter(),
				GetRotationAngle()
			);
		}

		internal IEnumerable<PointF> GetCorners(RectangleF rect, PointF center, float angle)
		{
			var points = InternalUtils.RectangleToPoints(rect);
			if (angle != 0)
				InternalUtils.RotatePointsAt(points, center, angle);

			foreach (var p in points)
				yield return p;
		}

		/// <summary>
		/// Normalizes a padding value.
		/// </summary>
		internal float NormalizePaddingValue(float value)
		{
			// NaN marks "use default padding" and becomes one millimetre in the current unit.
			return float.IsNaN(value) ? Constants.GetMillimeter(MeasureUnit) : value;
		}

		/// <summary>
		/// Normalizes a padding structure.
		/// </summary>
		internal Thickness NormalizePadding(Thickness th)
		{
			return new Thickness(
				NormalizePaddingValue(th.Left),
				NormalizePaddingValue(th.Top),
				NormalizePaddingValue(th.Right),
				NormalizePaddingValue(th.Bottom)
				);
		}

		/// <summary>
		/// Alters the source rectangle to comply with the specified padding.
		/// </summary>
		internal RectangleF ApplyPadding(RectangleF source, Thickness padding)
		{
			float left = NormalizePaddingValue(padding.Left);
			float top = NormalizePaddingValue(padding.Top);
			float right = NormalizePaddingValue(padding.Right);
			float bottom = NormalizePaddingValue(padding.Bottom);

			source.X += left;
			source.Y += top;
			// The padded size is clamped at zero. For example, width 10 with padding 6 + 6 gives
			// 0, not -2.
			source.Width = Math.Max(0, source.Width - (left + right));
			source.Height = Math.Max(0, source.Height - (top + bottom));

			return source;
		}

		/// <summary>
		/// Returns the point at the center of the node in global coordindates.
		/// </summary>
		/// <remarks> </remarks>
		public PointF GetCenter()
		{
			return new PointF(
				(BoundsStorage.X + BoundsStorage.Right) / 2,
				(BoundsStorage.Y + BoundsStorage.Bottom) / 2
			);
		}

		/// <summary>
		/// Returns the point at the center of the node in its local coordindates.
		/// </summary>
		/// <remarks> </remarks>
		internal PointF GetLocalCenter()
		{
			RectangleF bounds = GetLocalBounds();
			return new PointF(bounds.Width / 2, bounds.Height / 2);
		}

		/// <summary>
		/// Returns node&#39;s bounds in its local coordinate space.
		/// </summary>
		/// <remarks> </remarks>
		protected internal RectangleF GetLocalBounds()
		{
			RectangleF rect = GetBounds();
			return new RectangleF(0, 0, rect.Width, rect.Height);
		}

		/// <summary>
		/// Resizes node&#39;s bounding rectangle so that the specified handle moves to the
		/// given point.
		/// </summary>
		/// <param name="rc">The current bounding rectangle.</param>
		/// <param name="point">The position of the handle about to be moved.</param>
		/// <param name="handle">The handle to adjust.</param>
		/// <param name="ist">The interaction state.</param>
		/// <returns> The new bounding rectangle of this node. </returns>
		RectangleF UpdateRect(RectangleF rc, PointF point, AdjustmentHandle handle, InteractionState ist)
		{
			// determine type of handle
			NodeAdjustmentHandle nHandle = handle as NodeAdjustmentHandle;
			if (nHandle == null)
				return rc;

			if (nHandle.HandleType == NodeHandleType.Move)
				return UpdateRectMove(rc, point, ist);

			PointF prevCenter = InternalUtils.GetCenter(rc);

			RectangleF oldRect = rc;

			// Alignment snapping applies only to unrotated nodes, since the grid is axis-aligned.
			if (GetRotationAngle() == 0)
				point = Parent.AlignResize(this, point, AdjustmentHandleFromIndex(nHandle));

			// With DisableMirroring, a drag that would carry an edge past the opposite one is
			// ignored and the rect stays as it was.
			if (constraints.DisableMirroring && FlipsRect(nHandle, point, rc))
				return rc;

			switch (nHandle.HandleType)
			{
				case NodeHandleType.ResizeTopLeft:
					rc = MakeRect(point.X, point.Y, rc.Right, rc.Bottom); break;
				case NodeHandleType.ResizeTopRight:
					rc = MakeRect(rc.Left, point.Y, point.X, rc.Bottom); break;
				case NodeHandleType.ResizeBottomRight:
					rc = MakeRect(rc.Left, rc.Top, point.X, point.Y); break;
				case NodeHandleType.ResizeBottomLeft:
					rc = MakeRect(point.X, rc.Top, rc.Right, point.Y); break;
				case NodeHandleType.ResizeTopCenter:
					rc = MakeRect(rc.Left, point.Y, rc.Right, rc.Bottom); break;
				case NodeHandleType.ResizeMiddleRight:
					rc = MakeRect(rc.Left, rc.Top, point.X, rc.Bottom); break;
				case NodeHandleType.ResizeBottomCenter:
					rc = MakeRect(rc.Left, rc.Top, rc.Right, point.Y); break;
				case NodeHandleType.ResizeMiddleLeft:
					rc = MakeRect(point.X, rc.Top, rc.Right, rc.Bottom); break;
				default:
					break;
			}

			if (constraints.MinWidth > 0 || constraints.MaxWidth > 0)
			{
				float minWidth = constraints.MinWidth, maxWidth = constraints.MaxWidth;
				switch (nHandle.HandleType)
				{
					case NodeHandleType.ResizeTopLeft:
					case NodeHandleType.ResizeBottomLeft:
					case NodeHandleType.ResizeMiddleLeft:
						// The sign factor keeps a mirrored rect (left greater than right) mirrored
						// while clamping its width. For example, right 100 with minWidth 30 gives
						// left 70, or 130 when flipped.
						if (minWidth > 0 && Math.Abs(rc.Width) < minWidth)
							rc = MakeRect(rc.Right - Math.Abs(minWidth) * (rc.Left > rc.Right ? -1 : 1),
								rc.Top, rc.Right, rc.Bottom);
						if (maxWidth > 0 && Math.Abs(rc.Width) > maxWidth)
							rc = MakeRect(rc.Right - Math.Abs(maxWidth) * (rc.Left > rc.Right ? -1 : 1),
								rc.Top, rc.Right, rc.Bottom);
						break;

					case NodeHandleType.ResizeTopRight:
					case NodeHandleType.ResizeBottomRight:
					case NodeHandleType.ResizeMiddleRight:
						if (minWidth > 0 && Math.Abs(rc.Width) < minWidth)
							rc = MakeRect(rc.Left, rc.Top, rc.Left + Math.Abs(minWidth) * (rc.Left > rc.Right ? -1 : 1),
								rc.Bottom);
						if (maxWidth > 0 && Math.Abs(rc.Width) > maxWidth)
							rc = MakeRect(rc.Left, rc.Top, rc.Left + Math.Abs(maxWidth) * (rc.Left > rc.Right ? -1 : 1),
								rc.Bottom);
						break;

					default:
						break;
				}
			}

			// calculate saved bounds ratio
			float ratio = 1.0f;
			if (constraints.KeepRatio)
			{
				// The ratio comes from the bounds saved when the gesture started, not the current
				// rect, so rounding does not drift across drag updates. A zero-sized saved rect
				// falls back to 1.
				if (savedBounds.Width > 0 && savedBounds.Height > 0)
					ratio = savedBounds.Width / savedBounds.Height;
				if (nHandle.HandleType != NodeHandleType.ResizeTopCenter &&
					nHandle.HandleType != NodeHandleType.ResizeBottomCenter)
					rc.Height = rc.Width / ratio;
			}

			if (!constraints.KeepRatio)
			{
				if (constraints.MinHeight > 0 || constraints.MaxHeight > 0)
				{
					float minHeight = constraints.MinHeight, maxHeight = constraints.MaxHeight;
					switch (nHandle.HandleType)
					{
						case NodeHandleType.ResizeTopLeft:
						case NodeHandleType.ResizeTopRight:
						case NodeHandleType.ResizeTopCenter:
							if (minHeight > 0 && Math.Abs(rc.Height) < minHeight)
								rc = MakeRect(rc.Left,
									rc.Bottom - Math.Abs(minHeight) * (rc.Top > rc.Bottom ? -1 : 1),
									rc.Right, rc.Bottom);
							if (maxHeight > 0 && Math.Abs(rc.Height) > maxHeight)
								rc = MakeRect(rc.Left,
									rc.Bottom - Math.Abs(maxHeight) * (rc.Top > rc.Bottom ? -1 : 1),
									rc.Right, rc.Bottom);
							break;

						case NodeHandleType.ResizeBottomRight:
						case NodeHandleType.ResizeBottomLeft:
						case NodeHandleType.ResizeBottomCenter:
							if (minHeight > 0 && Math.Abs(rc.Height) < minHeight)
								rc = MakeRect(rc.Left, rc.Top,
									rc.Right, rc.Top + Math.Abs(minHeight) * (rc.Top > rc.Bottom ? -1 : 1));
							if (maxHeight > 0 && Math.Abs(rc.Height) > maxHeight)
								rc = MakeRect(rc.Left, rc.Top,
									rc.Right, rc.Top + Math.Abs(maxHeight) * (rc.Top > rc.Bottom ? -1 : 1));
							break;

						default:
							break;
					}
				}
			}
			else
			{
				if (constraints.MinWidth > 0 || constraints.MaxWidth > 0)
				{
					// With KeepRatio, the width limits are converted into height limits for the
					// centre handles, which change only height. For example, MinWidth 40 with
					// ratio 2 gives a minimum height of 20.
					float minWidth = constraints.MinWidth / ratio, maxWidth = constraints.MaxWidth / ratio;

					switch (nHandle.HandleType)
					{
						case NodeHandleType.ResizeTopCenter:
							if (minWidth > 0 && Math.Abs(rc.Height) < minWidth)
								rc = MakeRect(rc.Left,
									rc.Bottom - Math.Abs(minWidth) * (rc.Top > rc.Bottom ? -1 : 1),
									rc.Right, rc.Bottom);
							if (maxWidth > 0 && Math.Abs(rc.Height) > maxWidth)
								rc = MakeRect(rc.Left,
									rc.Bottom - Math.Abs(maxWidth) * (rc.Top > rc.Bottom ? -1 : 1),
									rc.Right, rc.Bottom);
							break;

						case NodeHandleType.ResizeBottomCenter:
							if (minWidth > 0 && Math.Abs(rc.Height) < minWidth)
								rc = MakeRect(rc.Left, rc.Top,
									rc.Right, rc.Top + Math.Abs(minWidth) * (rc.Top > rc.Bottom ? -1 : 1));
							if (maxWidth > 0 && Math.Abs(rc.Height) > maxWidth)
								rc = MakeRect(rc.Left, rc.Top,
									rc.Right, rc.Top + Math.Abs(maxWidth) * (rc.Top > rc.Bottom ? -1 : 1));
							break;

						default:
							break;
					}
				}
			}

			if (constraints.KeepRatio)
			{
				if (nHandle.HandleType == NodeHandleType.ResizeTopCenter ||
					nHandle.HandleType == NodeHandleType.ResizeBottomCenter)
					rc.Width = rc.Height * ratio;
				else	// corners
					if (nHandle.HandleType == NodeHandleType.ResizeTopLeft &&
						GetRotationAngle() == 0)
					{
						// Dragging the top-left corner with KeepRatio recomputes the height from
						// the top edge. This offset puts the bottom-right corner back on its saved
						// position so the opposite corner stays fixed.
						float diffX = savedBounds.Right - rc.Right;
						float diffY = savedBounds.Bottom - rc.Bottom;
						rc.Offset(diffX, diffY);
					}
					else if (nHandle.HandleType == NodeHandleType.ResizeTopRight &&
						GetRotationAngle() == 0)
					{
						// For the top-right handle, the bottom-left corner is the one that has to
						// stay pinned to the saved bounds.
						float diffX = savedBounds.Left - rc.Left;
						float diffY = savedBounds.Bottom - rc.Bottom;
						rc.Offset(diffX, diffY);
					}
			}

			// handle keep inside constraints
			bool keptInside = false;
			if (ShouldKeepInsideParent())
			{
				DiagramNode parent = (DiagramNode)MasterItem;
				if (GetRotationAngle() == 0 &&
					parent.RotationAngle == 0)
				{
					RectangleF parentBounds = parent.AreaForDependentNode(this);
					if (KeepInsideRectResize(ref rc, parentBounds))
						keptInside = true;
				}
			}
			if (constraints.KeepInsideDiagram && GetRotationAngle() == 0)
			{
				if (KeepInsideRectResize(ref rc, Parent.Bounds))
					keptInside = true;
			}

			// if rect was kept inside while preserving ratio, invoke resize again
			if (constraints.KeepRatio && keptInside)
			{
				if (rc.Width != 0 && rc.Height != 0)
				{
					// Keeping the rect inside a parent can clip only one dimension. Shrinking the
					// larger side restores the ratio, e.g. ratio 2 with a clipped 100x80 rect
					// gives height 100/2 = 50.
					if (Math.Abs(rc.Width / rc.Height) < ratio)
						rc.Height = rc.Width / ratio;
					else if (Math.Abs(rc.Width / rc.Height) > ratio)
						rc.Width = rc.Height * ratio;
				}
			}

			// need to adjust opposite corner when resizing
			if (GetRotationAngle() != 0)
			{
				PointF tl = new PointF(rc.Left, rc.Top);
				PointF br = new PointF(rc.Right, rc.Bottom);
				tl = InternalUtils.RotatePointAt(tl, prevCenter, GetRotationAngle());
				br = InternalUtils.RotatePointAt(br, prevCenter, GetRotationAngle());

				if (constraints.KeepRatio)
				{
					if (nHandle.HandleType == NodeHandleType.ResizeTopLeft)
					{
						PointF savedCenter = InternalUtils.GetCenter(savedBounds);
					
						// The saved corner is rotated about the saved centre and the current
						// corner about the previous centre. Their difference is the drift to
						// cancel so the anchored corner stays put.
						PointF tmpSaved = new PointF(savedBounds.Right, savedBounds.Bottom);
						tmpSaved = InternalUtils.RotatePointAt(tmpSaved, savedCenter, GetRotationAngle());

						PointF tmpCurr = new PointF(rc.Right, rc.Bottom);
						tmpCurr = InternalUtils.RotatePointAt(tmpCurr, prevCenter, GetRotationAngle());

						float saveDiffX = tmpSaved.X - tmpCurr.X;
						float saveDiffY = tmpSaved.Y - tmpCurr.Y;

						tl.X += saveDiffX;
						tl.Y += saveDiffY;

						br.X += saveDiffX;
						br.Y += saveDiffY;
					}
					else if (nHandle.HandleType == NodeHandleType.ResizeTopRight)
					{
						PointF savedCenter = InternalUtils.GetCenter(savedBounds);

						PointF tmpSaved = new PointF(savedBounds.Left, savedBounds.Bottom);
						tmpSaved = InternalUtils.RotatePointAt(tmpSaved, savedCenter, GetRotationAngle());

						PointF tmpCurr = new PointF(rc.Left, rc.Bottom);
						tmpCurr = InternalUtils.RotatePointAt(tmpCurr, prevCenter, GetRotationAngle());

						float saveDiffX = tmpSaved.X - tmpCurr.X;
						float saveDiffY = tmpSaved.Y - tmpCurr.Y;

						tl.X += saveDiffX;
						tl.Y += saveDiffY;

						br.X += saveDiffX;
						br.Y += saveDiffY;
					}

				}

				prevCenter = new PointF((tl.X + br.X) / 2, (tl.Y + br.Y) / 2);
				tl = InternalUtils.RotatePointAt(tl, prevCenter, -GetRotationAngle());
				br = InternalUtils.RotatePointAt(br, prevCenter, -GetRotationAngle());

				rc = MakeRect(tl.X, tl.Y, br.X, br.Y);
			}

			// handle keep inside constraints further
			if (ShouldKeepInsideParent())
			{
				DiagramNode parent = (DiagramNode)MasterItem;
				RectangleF parentBounds = parent.AreaForDependentNode(this);
				if (GetRotationAngle() != 0 || parent.RotationAngle != 0)
				{
					// A rotated rect cannot be clamped, so a result that leaves the parent is
					// rejected and the pre-resize rect is kept.
					if (!InternalUtils.RotatedRectContains(parentBounds,
						parent.RotationAngle, rc, RotationAngle))
						rc = oldRect;
				}
			}
			if (constraints.KeepInsideDiagram && GetRotationAngle() != 0)
			{
				if (!InternalUtils.RotatedRectContains(Parent.Bounds, 0,
					rc, RotationAngle))
					rc = oldRect;
			}
			return rc;
		}

		/// <summary>
		/// The algorithm for rectangle movement.
		/// </summary>
		private RectangleF UpdateRectMove(RectangleF rc, PointF point, InteractionState ist)
		{
			RectangleF oldbounds = rc;
			// A move is computed from the bounds saved at the start plus the total mouse offset
			// since StartPoint, not from incremental deltas, so alignment snapping does not
			// accumulate error.
			rc = savedBounds;

			PointF startpt = ist.StartPoint;
			rc.Offset(point.X - startpt.X, point.Y - startpt.Y);

			float width = rc.Width, height = rc.Height;
			float shiftX = 0;
			float shiftY = 0;

			if (GetRotationAngle() != 0)
			{
				// Alignment works on the rotated bounding box. The shift between the rotated and
				// unrotated top-left is removed afterwards so that storage stays unrotated.
				RectangleF tempRect = GetRotatedBounds(rc,
					InternalUtils.GetCenter(rc), GetRotationAngle());
				shiftX = tempRect.Location.X - rc.Location.X;
				shiftY = tempRect.Location.Y - rc.Location.Y;
				rc = tempRect;
			}

			PointF newPos = Parent.AlignMove(this, rc);
			newPos.X -= shiftX;
			newPos.Y -= shiftY;

			RectangleF newRect = MakeRect(newPos.X, newPos.Y,
				newPos.X + width, newPos.Y + height);

			// The constrained axis is reset to its value at gesture start, which undoes any snap
			// on that axis.
			if (constraints.MoveDirection == DirectionConstraint.Horizontal)
				newRect.Y = savedBounds.Y;
			if (constraints.MoveDirection == DirectionConstraint.Vertical)
				newRect.X = savedBounds.X;

			if (ShouldKeepInsideParent())
			{
				DiagramNode parent = (DiagramNode)MasterItem;
				RectangleF parentRect = parent.AreaForDependentNode(this);
				if (GetRotationAngle() == 0 && parent.RotationAngle == 0)
				{
					KeepInsideRect(ref newRect, parentRect);
				}
				else
				{
					if (!InternalUtils.RotatedRectContains(parentRect,
						parent.RotationAngle, newRect, RotationAngle))
					{
						newRect = oldbounds;
					}
				}
			}
			if (constraints.KeepInsideDiagram)
			{
				if (GetRotationAngle() == 0)
				{
					KeepInsideRect(ref newRect, Parent.Bounds);
				}
				else
				{
					if (!InternalUtils.RotatedRectContains(Parent.Bounds, 0,
						newRect, RotationAngle))
						newRect = oldbounds;
				}
			}

			return newRect;
		}

		private bool FlipsRect(NodeAdjustmentHandle handle, PointF handlePos, RectangleF rect)
		{
			if (IsLeftHandle(handle.HandleType) && (handlePos.X > rect.Right))
				return true;
			if (IsRightHandle(handle.HandleType) && (handlePos.X < rect.Left))
				return true;
			if (IsTopHandle(handle.HandleType) && (handlePos.Y > rect.Bottom))
				return true;
			if (IsBottomHandle(handle.HandleType) && (handlePos.Y < rect.Top))
				return true;

			return false;
		}

		/// <summary>
		/// Helper function for determining, via a node adjustment handle, if it is a node adjustment handle, that controlls the left border.
		/// </summary>
		private bool IsLeftHandle(NodeHandleType handle)
		{
			switch (handle)
			{
				case NodeHandleType.ResizeTopLeft:
				case NodeHandleType.ResizeBottomLeft:
				case NodeHandleType.ResizeMiddleLeft:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Helper function for determining, via a node adjustment handle, if it is a node adjustment handle, that controlls the top border.
		/// </summary>
		private bool IsTopHandle(NodeHandleType handle)
		{
			switch (handle)
			{
				case NodeHandleType.ResizeTopLeft:
				case NodeHandleType.ResizeTopRight:
				case NodeHandleType.ResizeTopCenter:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Helper function for determining, via a node adjustment handle, if it is a node adjustment handle, that controlls the right border.
		/// </summary>
		private bool IsRightHandle(NodeHandleType handle)
		{
			switch (handle)
			{
				case NodeHandleType.ResizeTopRight:
				case NodeHandleType.ResizeBottomRight:
				case NodeHandleType.ResizeMiddleRight:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Helper function for determining, via a node adjustment handle, if it is a node adjustment handle, that controlls the bottom border.
		/// </summary>
		private bool IsBottomHandle(NodeHandleType handle)
		{
			switch (handle)
			{
				case NodeHandleType.ResizeBottomRight:
				case NodeHandleType.ResizeBottomLeft:
				case NodeHandleType.ResizeBottomCenter:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Helper routine that sets rotation angle.
		/// </summary>
		/// <remarks>
		/// Caller should not invalidate and/or rotate dependent objects.
		/// </remarks>
		internal void SetRotation(float angle)
		{
			if (rotationAngle == angle)
				return;
			rotationAngle = angle;
			OnRotationAngleChanged();
		}

		internal protected virtual void ScaleElements(float scale)
		{
			
		}

		internal override CursorHint GetCannotDropCursor()
		{
			return CursorHint.Disallow;
		}

		internal override CursorHint GetCanDropCursor()
		{
			if (!IsOwned)
				return CursorHint.Pointer;
			else
				return CursorHint.DontChange;
		}

		/// <summary>
		/// Attaches this node to the specified link.
		/// </summary>
		/// <param name="link">The link that will host this node.</param>
		/// <param name="attType">Defines which part of the link will host this
		/// object.</param>
		/// <param name="index">Each link attachment type has separate index.
		/// For attachment types that don’t need index parameter it is ignored.</param>
		/// <remarks> </remarks>
		public void AttachTo(DiagramLink link, AttachToLink attType, int index)
		{
			// create and initialize an undo composite,
			// the group will push composite automatically when active
			CompositeCmd composite = Parent != null && !Standalone ?
				Parent.UndoManager.StartComposite("_fcnet_AttachTo") : null;

			Detach();

			Group group = GetSubordinateGroup(link);
			switch (attType)
			{
				case AttachToLink.Point:
					group.AttachToLinkPoint(this, index);
					break;
				case AttachToLink.Segment:
					group.AttachToLinkSegment(this, index);
					break;
				case AttachToLink.LongestHSegment:
					group.AttachToLongestHSegment(this);
					break;
				case AttachToLink.FixedDistance:
					group.AttachAlongLinkLength(this, false);
					break;
				case AttachToLink.RelativeDistance:
					group.AttachAlongLinkLength(this, true);
					break;
			}

			// finalize the composite, put it on the undo manager's stack
			if (composite != null && composite.Title == "_fcnet_AttachTo")
			{
				composite.Execute();
				composite.Title = "Attach";
			}
		}

		/// <summary>
		/// Attaches this node to the specified parent node.
		/// </summary>
		/// <param name="node">The node that will host this one.</param>
		/// <param name="attType">Parent node attachment style.</param>
		/// <remarks> </remarks>
		public void AttachTo(DiagramNode node, AttachToNode attType)
		{
			// create and initialize an undo composite,
			// the group will push composite automatically when active
			CompositeCmd composite = Parent != null && !Standalone ?
				Parent.UndoManager.StartComposite("_fcnet_AttachTo") : null;

			Detach();

			Group group = GetSubordinateGroup(node);
			switch (attType)
			{
				case AttachToNode.TopLeft:
					// The corner indices go clockwise from top-left: 0 TL, 1 TR, 2 BR, 3 BL. This
					// is why BottomLeft maps to 3.
					group.AttachToCorner(this, 0);
					break;
				case AttachToNode.TopRight:
					group.AttachToCorner(this, 1);
					break;
				case AttachToNode.BottomLeft:
					group.AttachToCorner(this, 3);
					break;
				case AttachToNode.BottomRight:
					group.AttachToCorner(this, 2);
					break;
				case AttachToNode.TopCenter:
					// The side indices go clockwise from the top: 0 top, 1 right, 2 bottom, 3
					// left.
					group.AttachToSideMiddle(this, 0);
					break;
				case AttachToNode.MiddleRight:
					group.AttachToSideMiddle(this, 1);
					break;
				case AttachToNode.BottomCenter:
					group.AttachToSideMiddle(this, 2);
					break;
				case AttachToNode.MiddleLeft:
					group.AttachToSideMiddle(this, 3);
					break;
			}

			// finalize the composite, put it on the undo manager's stack
			if (composite != null && composite.Title == "_fcnet_AttachTo")
			{
				composite.Execute();
				composite.Title = "Attach";
			}
		}

		/// <summary>
		/// Attaches this node to the parent node so that its bounds change
		/// according to specified parameters.
		/// </summary>
		/// <param name="node">The node that will host this one.</param>
		/// <param name="anchorStyles">Anchor styles.</param>
		public void AttachTo(DiagramNode node, GroupAnchorStyles anchorStyles)
		{
			// create and initialize an undo composite,
			// the group will push composite automatically when active
			CompositeCmd composite = Parent != null && !Standalone ?
				Parent.UndoManager.StartComposite("_fcnet_AttachTo") : null;

			Detach();

			Group group = GetSubordinateGroup(node);
			group.AttachToEdges(this, anchorStyles);

			// finalize the composite, put it on the undo manager's stack
			if (composite != null && composite.Title == "_fcnet_AttachTo")
			{
				composite.Execute();
				composite.Title = "Attach";
			}
		}

		/// <summary>
		/// Attaches this node to the parent node so that the attached node&#39;s bounding
		/// rectangle will change w/ the same proportions as the ones of the parent node’s
		/// bounding rect.
		/// </summary>
		/// <param name="node">The node that will host this one.</param>
		/// <param name="percentX1">X coordinate of the left border of attached node’s
		/// bounding rectangle - expressed in percents with respect to the parent node’s
		/// bounding rect.</param>
		/// <param name="percentY1">Y coordinate of the top border of attached node’s
		/// bounding rectangle - expressed in percents with respect to the parent node’s
		/// bounding rect.</param>
		/// <param name="percentX2">X coordinate of the right border of attached node’s
		/// bounding rectangle - expressed in percents with respect to the parent node’s
		/// bounding rect.</param>
		/// <param name="percentY2">Y coordinate of the bottom border of attached node’s
		/// bounding rectangle - expressed in percents with respect to the parent node’s
		/// bounding rect.</param>
		public void AttachTo(DiagramNode node, float percentX1, float percentY1,
			float percentX2, float percentY2)
		{
			// create and initialize an undo composite,
			// the group will push composite automatically when active
			CompositeCmd composite = Parent != null && !Standalone ?
				Parent.UndoManager.StartComposite("_fcnet_AttachTo") : null;

			Detach();

			Group group = GetSubordinateGroup(node);
			group.AttachProportional(this,
				percentX1, percentY1, percentX2, percentY2);

			// finalize the composite, put it on the undo manager's stack
			if (composite != null && composite.Title == "_fcnet_AttachTo")
			{
				composite.Execute();
				composite.Title = "Attach";
			}
		}

		/// <summary>
		/// Removes this node from the attachment it currently has.
		/// </summary>
		/// <remarks>
		/// It allows detaching from both link and node attachments.
		/// </remarks>
		/// <seealso cref="AttachTo(DiagramLink,AttachToLink,int)"/>
		/// <seealso cref="AttachTo(DiagramNode,AttachToNode)"/>
		public void Detach()
		{
			if (MasterGroup != null)
				MasterGroup.Detach(this);

			if (container != null)
				container.Remove(this);
		}

		private Group GetSubordinateGroup(DiagramItem item)
		{
			// The group is created lazily by the diagram's factory. Its presence in
			// SubordinateGroup afterwards is assumed.
			if (item.SubordinateGroup == null)
				Parent.Factory.CreateGroup(item);

			return item.SubordinateGroup;
		}

		/// <summary>
		/// Determines if a node is reachable from some node in this
		/// object's group hierarchy (n, such that n->group_nodes^n-> node).
		/// </summary>
		/// <remarks>
		/// This method exists in order to aid cycle detection.
		/// Executes in O(n), where n is the number of nodes in the hierarchy.
		/// </remarks>
		/// <param name="node">The node to look for.</param>
		/// <returns>True, if the given node is encountered in the hierarchy.</returns>
		protected internal bool GroupContains(DiagramNode node)
		{
			Hashtable visited = new Hashtable();
			return GroupContains(node, visited);
		}

		private bool GroupContains(DiagramNode node, Hashtable visited)
		{
			// Each visited node is recorded so a cyclic master chain ends with false instead of
			// recursing endlessly.
			visited[node] = true;

			if (node.MasterGroup == null)
				return false;
			else if (node.MasterGroup.MainItem == this)
				return true;
			else if (visited.ContainsKey(node.MasterGroup.MainItem))
				return false;	// prevents an infinite recursion
			else if (!(node.MasterGroup.MainItem is DiagramNode))
				return false;
			else
				return GroupContains(node.MasterGroup.MainItem as DiagramNode, visited);
		}

		internal void PutInGroup(Group group)
		{
			masterGroup = group;
		}

		internal bool IsAttached()
		{
			return MasterItem != null;
		}

		/// <summary>
		/// Helper method that works with cyclic links
		/// </summary>
		internal override DiagramItem GetGroupMaster(DiagramItemCollection checkedItems)
		{
			if (MasterItem == null)
				return this;

			if (checkedItems == null)
			{
				checkedItems = new DiagramItemCollection(false);
			}
			else
			{
				// Meeting an item already checked means the attachments form a cycle, and that
				// item is treated as its own master.
				if (checkedItems.Contains(this))
					return this;
			}
			
			checkedItems.Add(this);

			if (container != null)
				return container.GetGroupMaster(checkedItems);
			else if (masterGroup != null)
				return masterGroup.MainItem.GetGroupMaster(checkedItems);
			else
				return this;
		}

		/// <summary>
		/// Determines whether this item is attached to itself directly or not.
		/// </summary>
		/// <returns></returns>
		internal bool InCyclicGroup()
		{
			// An attached node whose master search leads back to itself lies in a cycle.
			return MasterItem != null && GetGroupMaster(null) == this;
		}

		internal override Group GetMasterGroup()
		{
			return masterGroup;
		}

		internal virtual bool KeepChildrenInside()
		{
			return true;
		}

		internal override void VisitHierarchy(ItemVisitor visitor)
		{
			base.VisitHierarchy(visitor);

			foreach (DiagramLink link in outgoingLinks)
				link.VisitHierarchy(visitor);
			foreach (DiagramLink link in incomingLinks)
				link.VisitHierarchy(visitor);
		}

		/// <summary>
		/// Updates all connected links so that their points match node&#39;s geometry.
		/// </summary>
		protected void UpdateLinkPositions()
		{
			VisitLinks(
				new MethodCallVisitor(AV_UpdPosOutgoing),
				new MethodCallVisitor(AV_UpdPosIncoming)
			);
		}

		/// <summary>
		/// Updates all connected links so that their intersections are positioned correctly.
		/// </summary>
		protected void UpdateLinkIntersections()
		{
			VisitLinks(
				new MethodCallVisitor(AV_UpdIntscOutgoing),
				new MethodCallVisitor(AV_UpdIntscIncoming)
			);
		}

		/// <summary>
		/// Returns the links that should not be affected by current modification.
		/// </summary>
		private DiagramLinkCollection GetExcludedLinks()
		{
			// Null instead of an empty collection selects the plain visitor overload.
			if (linksToMove.Count == 0)
				return null;
			return linksToMove;
		}

		/// <summary>
		/// Determines if a link can be connected to this node.
		/// </summary>
		public virtual bool AcceptLinks(bool outgoing)
		{
			if (outgoing && !AllowOutgoingLinks)
				return false;
			if (!outgoing && !AllowIncomingLinks)
				return false;

			// Anchors are checked only when the diagram requires anchored links.
			if (Parent == null || Parent.AllowUnanchoredLinks)
				return true;				// skip testing
			if (EffectiveAnchorPattern == null)
				return false;
			return EffectiveAnchorPattern.AllowLinkDirection(outgoing, this, -1);
		}

		internal bool RaiseValidateAnchorPoint(DiagramLink link, bool outgoing, int pointIndex, int rowIndex)
		{
			if (Parent != null)
				return Parent.RaiseValidateAnchorPoint(link, outgoing, this, pointIndex, rowIndex);
			else
				return true;
		}

		protected internal virtual void GetAllOutgoingLinks(DiagramLinkCollection links)
		{
			foreach (DiagramLink link in outgoingLinks)
			{
				if (!links.Contains(link))
					links.Add(link);
			}
		}

		protected internal virtual void GetAllIncomingLinks(DiagramLinkCollection links)
		{
			foreach (DiagramLink link in incomingLinks)
			{
				if (!links.Contains(link))
					links.Add(link);
			}
		}

		public DiagramLinkCollection GetAllOutgoingLinks()
		{
			var result = new DiagramLinkCollection();
			GetAllOutgoingLinks(result);
			return result;
		}

		public DiagramLinkCollection GetAllIncomingLinks()
		{
			var result = new DiagramLinkCollection();
			GetAllIncomingLinks(result);
			return result;
		}

		public DiagramLinkCollection GetAllLinks()
		{
			var result = new DiagramLinkCollection();
			GetAllIncomingLinks(result);
			GetAllOutgoingLinks(result);
			return result;
		}

		internal virtual void VisitLinks(ItemVisitor visitor)
		{
			foreach (DiagramLink link in outgoingLinks)
				visitor.Accept(link);
			foreach (DiagramLink link in incomingLinks)
				visitor.Accept(link);
		}

		internal virtual void VisitLinks(ItemVisitor outgVstr, ItemVisitor incmVstr)
		{
			foreach (DiagramLink link in outgoingLinks)
				outgVstr.Accept(link);
			foreach (DiagramLink link in incomingLinks)
				incmVstr.Accept(link);
		}

		internal virtual void VisitLinks(ItemVisitor outgVstr, ItemVisitor incmVstr,
			DiagramLinkCollection excluded)
		{
			if (excluded == null)
			{
				VisitLinks(outgVstr, incmVstr);
			}
			else
			{
				foreach (DiagramLink link in outgoingLinks)
				{
					if (!excluded.Contains(link))
						outgVstr.Accept(link);
				}
				foreach (DiagramLink link in incomingLinks)
				{
					if (!excluded.Contains(link))
						incmVstr.Accept(link);
				}
			}
		}

		internal static void AV_UpdateOutgoing(DiagramItem item)
		{
			DiagramLink link = item as DiagramLink;
			link.UpdatePosFromOrgAndDest(true);
		}

		internal static void AV_UpdateIncoming(DiagramItem item)
		{
			DiagramLink link = item as DiagramLink;
			// A reflexive link is already updated as outgoing, so it is skipped as incoming to
			// avoid updating it twice.
			if (!link.IsReflexive())
				link.UpdatePosFromOrgAndDest(true);
		}

		internal static void AV_UpdPosOutgoing(DiagramItem item)
		{
			if (item.Parent != null && !item.Standalone)
				item.Parent.UndoManager.OnPlacementChange(item);
			DiagramLink link = item as DiagramLink;
			link.UpdatePosFromOrgAndDest(false);
		}

		internal static void AV_UpdPosIncoming(DiagramItem item)
		{
			DiagramLink link = item as DiagramLink;
			if (!link.IsReflexive())
			{
				if (item.Parent != null && !item.Standalone)
					item.Parent.UndoManager.OnPlacementChange(item);
				link.UpdatePosFromOrgAndDest(false);
			}
		}

		internal static void AV_UpdIntscOutgoing(DiagramItem item)
		{
			DiagramLink link = item as DiagramLink;
			link.UpdateIntersections();
		}

		internal static void AV_UpdIntscIncoming(DiagramItem item)
		{
			DiagramLink link = item as DiagramLink;
			if (!link.IsReflexive())
				link.UpdateIntersections();
		}

		internal static void AV_StartModOutgoing(DiagramItem item, InteractionState ist)
		{
			DiagramLink link = item as DiagramLink;
			link.StartModifyOrg(ist);
		}

		internal static void AV_StartModIncoming(DiagramItem item, InteractionState ist)
		{
			DiagramLink link = item as DiagramLink;
			link.StartModifyEnd(ist);
		}

		internal static void AV_EndModOutgoing(DiagramItem item, InteractionState ist)
		{
			DiagramLink link = item as DiagramLink;
			link.UpdatePosFromOrgAndDest(true);
			link.CompleteModify(false, ist);
		}

		internal static void AV_EndModIncoming(DiagramItem item, InteractionState ist)
		{
			DiagramLink link = item as DiagramLink;
			if (!link.IsReflexive())
			{
				link.UpdatePosFromOrgAndDest(true);
				link.CompleteModify(false, ist);
			}
		}

		internal static void AV_Cancel(DiagramItem item, InteractionState ist)
		{
			DiagramLink link = item as DiagramLink;
			link.CancelModify(ist);
		}

		internal void AddIncomingLink(DiagramLink link)
		{
			// Duplicate links are ignored.
			if (!incomingLinks.Contains(link))
				incomingLinks.Add(link);
		}

		internal void AddOutgoingLink(DiagramLink link)
		{
			if (!outgoingLinks.Contains(link))
				outgoingLinks.Add(link);
		}

		/// <summary>
		/// Deletes all links connected to this node.
		/// </summary>
		internal virtual void DeleteLinks()
		{
			if (Parent == null)
				return;

			DiagramLinkCollection links = new DiagramLinkCollection();
			GetAllIncomingLinks(links);
			GetAllOutgoingLinks(links);
			// Links are first copied to a separate collection, because deleting them changes the
			// node's own link lists.
			foreach (DiagramLink link in links)
				Parent.DeleteItem(link);
		}

		internal virtual void RemoveIncomingLink(DiagramLink link)
		{
			incomingLinks.Remove(link);
		}

		internal virtual void RemoveOutgoingLink(DiagramLink link)
		{
			outgoingLinks.Remove(link);
		}

		protected void SetIncomingLinks(DiagramLinkCollection links)
		{
			incomingLinks = links;
		}

		protected internal void SetOutgoingLinks(DiagramLinkCollection links)
		{
			outgoingLinks = links;
		}

		internal virtual bool AlreadyLinked(DiagramNode node)
		{
			foreach (DiagramLink link in outgoingLinks)
			{
				if (link.GetDestLink().Node == node)
					return true;
			}
			return false;
		}

		public virtual ConnectionPoint CreateConnectionPoint(DiagramLink link, PointF pt, bool incoming)
		{
			return new ConnectionPoint(this, link, incoming);
		}

		protected internal virtual void SetReflexive(DiagramLink link)
		{
			link.Shape = LinkShape.Bezier;
			link.SegmentCount = 1;

			MeasureUnit unit = MeasureUnit;
			PointF tm = GetTopMiddleIntr();

			PointF p1 = new PointF(tm.X - Constants.GetReflWth2(unit), tm.Y - Constants.GetReflHth(unit));
			PointF p2 = new PointF(tm.X + Constants.GetReflWth2(unit), tm.Y - Constants.GetReflHth(unit));

			p1 = InternalUtils.RotatePointAt(p1, tm, RotationAngle);
			p2 = InternalUtils.RotatePointAt(p2, tm, RotationAngle);

			// Both ends of the self-loop sit at the top-middle point. The two controls lie above
			// it, rotated with the node, forming a loop.
			link.Points[0] = link.Points[3] = tm;
			link.Points[1] = p1;
			link.Points[2] = p2;

			link.ResetCrossings();
			link.UpdateText();
		}

		internal void RouteSelfLoop(DiagramLink link)
		{
			DiagramNodeCollection obstacles = new DiagramNodeCollection();
			obstacles.Add(this);

			List<RoutePattern> patterns = new List<RoutePattern>();

			RoutePattern p1 = new RoutePattern();
			p1.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));
			p1.Steps.Add(
			  new RouteStep(RouteStepKind.TurnLeft));
			p1.Steps.Add(
			  new RouteStep(RouteStepKind.AlignToEnd));
			p1.Steps.Add(
			  new RouteStep(RouteStepKind.TurnLeft));
			p1.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));

			patterns.Add(p1);

			RoutePattern p2 = new RoutePattern();
			p2.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));
			p2.Steps.Add(
			  new RouteStep(RouteStepKind.TurnRight));
			p2.Steps.Add(
			  new RouteStep(RouteStepKind.AlignToEnd));
			p2.Steps.Add(
			  new RouteStep(RouteStepKind.TurnRight));
			p2.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));
			patterns.Add(p2);

			RoutePattern p3 = new RoutePattern();
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.TurnLeft));
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.AlignToFarBorder));
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.TurnLeft));
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.AlignToFarBorder));
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.TurnLeft));
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.AlignToEnd));
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.TurnLeft));
			p3.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));

			patterns.Add(p3);

			RoutePattern p4 = new RoutePattern();
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.TurnRight));
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.AlignToFarBorder));
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.TurnRight));
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.AlignToFarBorder));
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.TurnRight));
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.AlignToEnd));
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.TurnRight));
			p4.Steps.Add(
			  new RouteStep(RouteStepKind.AdvancePreferred));

			patterns.Add(p4);

			// The four patterns are tried in order: short left and right loops, then wider ones
			// around the far borders. The node itself is the only obstacle.
			PatternRouter router = new PatternRouter(Parent, patterns);
			router.Obstacles = obstacles;

			router.MinimumDistance = 0;
			router.PreferredDistance = Constants.GetHalfInch(MeasureUnit);

			router.RouteLink(link, link.OriginConnection, link.DestinationConnection, false);
		}

		internal PointF GetNodePtPercent(PointF point)
		{
			float rotAngle = GetRotationAngle();
			if (rotAngle != 0)
			{
				PointF center = InternalUtils.GetCenter(BoundsStorage);
				// we must find out where is the attachment point at 0 degrees rotation
				point = InternalUtils.RotatePointAt(point, center, -rotAngle);
			}
			return InternalUtils.GetRectPtPercent(point, GetBounds());
		}

		internal PointF PointFromPercent(PointF ptPer)
		{
			PointF pt = InternalUtils.RectPtFromPercent(ptPer, GetBounds());
			// rotate the item
			float rotAngle = GetRotationAngle();
			if (rotAngle != 0)
			{
				PointF center = InternalUtils.GetCenter(BoundsStorage);
				pt = InternalUtils.RotatePointAt(pt, center, rotAngle);
			}
			return pt;
		}

		internal PointF RemoveRotation(PointF point)
		{
			float rotAngle = GetRotationAngle();
			if (rotAngle != 0)
			{
				PointF center = InternalUtils.GetCenter(BoundsStorage);
				return InternalUtils.RotatePointAt(point, center, -rotAngle);
			}
			return point;
		}

		internal PointF AddRotation(PointF point)
		{
			float rotAngle = GetRotationAngle();
			if (rotAngle != 0)
			{
				PointF center = InternalUtils.GetCenter(BoundsStorage);
				return InternalUtils.RotatePointAt(point, center, rotAngle);
			}
			return point;
		}

		/// <summary>
		/// Finds the anchor point closest to the specified one.
		/// </summary>
		public int GetClosestAnchorPoint(PointF point, bool incoming)
		{
			int index = -1;
			NearestAnchorPoint(point, null, incoming, ref index);

			return index;
		}

		internal PointF GetAnchor(AnchorPosition anchor)
		{
			return GetAnchor(anchor, true);
		}

		internal PointF GetAnchor(AnchorPosition anchor, bool useRotation)
		{
			PointF myCenter = GetCenter();
			PointF intermediatePoint = myCenter;
			float width = Math.Abs(BoundsStorage.Width);
			float height = Math.Abs(BoundsStorage.Height);

			switch (anchor)
			{
				case AnchorPosition.LeftCenter:
					// The probe goes 10 units beyond the full size, so the line from the centre
					// always crosses the border.
					intermediatePoint.X -= width + 10;
					break;
				case AnchorPosition.TopCenter:
					intermediatePoint.Y -= height + 10;
					break;
				case AnchorPosition.RightCenter:
					intermediatePoint.X += width + 10;
					break;
				case AnchorPosition.BottomCenter:
					intermediatePoint.Y += height + 10;
					break;
			}

			if (GetRotationAngle() != 0 && useRotation)
				intermediatePoint = InternalUtils.RotatePointAt(intermediatePoint, myCenter,
					GetRotationAngle());

			return GetIntersection(intermediatePoint, myCenter);
		}

		/// <summary>
		/// Obtains the anchor pattern that should be used for node's anchors
		/// </summary>
		internal virtual AnchorPattern GetAnchorPattern(int rowIndex)
		{
			return EffectiveAnchorPattern;
		}

		/// <summary>
		/// Gets the anchor position based on the anchor point index.
		/// </summary>
		internal PointF GetAnchorPos(int anchorIdx)
		{
			RectangleF r = GetBounds();
			AnchorPoint anchor = EffectiveAnchorPattern.Points[anchorIdx];
			PointF anchorLocation = anchor.GetPosition(r);

			if (GetRotationAngle() != 0)
				anchorLocation = InternalUtils.RotatePointAt(anchorLocation, GetCenter(), GetRotationAngle());

			return anchorLocation;
		}

		/// <summary>
		/// Finds the anchor point closest to the specified one.
		/// </summary>
		internal virtual PointF NearestAnchorPoint(PointF point, DiagramLink link,
			bool incoming, ref int anchorIdx)
		{
			anchorIdx = -1;
			if (EffectiveAnchorPattern == null)
				return point;

			// Anchors are measured in the unrotated frame, and the winner is rotated back at the
			// end.
			if (GetRotationAngle() != 0)
				point = InternalUtils.RotatePointAt(point, GetCenter(), -GetRotationAngle());

			PointF prevPoint = point;

			RectangleF r = GetBounds();
			// The starting distance is twice the larger side, so any anchor on or near the node
			// beats it. If none qualifies, the index stays -1 and the input point is returned.
			float minDist = 2 * Math.Max(r.Width, r.Height);

			for (int i = 0; i < EffectiveAnchorPattern.Points.Count; i++)
			{
				AnchorPoint anchor = EffectiveAnchorPattern.Points[i];
				if (incoming && !anchor.AllowIncoming)
					continue;
				if (!incoming && !anchor.AllowOutgoing)
					continue;

				if (Parent != null &&
					!Parent.RaiseValidateAnchorPoint(link, !incoming, this, i, -1))
					continue;

				PointF anchorLocation = anchor.GetPosition(r);

				float dx = anchorLocation.X - point.X;
				float dy = anchorLocation.Y - point.Y;
				float dist = (float)Math.Sqrt(dx * dx + dy * dy);
				if (dist < minDist)
				{
					minDist = dist;
					prevPoint = anchorLocation;
					anchorIdx = i;
				}
			}

			if (GetRotationAngle() != 0)
				prevPoint = InternalUtils.RotatePointAt(prevPoint, GetCenter(), GetRotationAngle());

			return prevPoint;
		}

		/// <summary>
		/// Reassigns nearest anchor points for all attached links. 
		/// </summary>
		/// <remarks>
		/// When the node has no anchor pattern, the links are redistributed along
		/// the node's borders instead.
		/// </remarks>
		public void ReassignAnchorPoints()
		{
			if (this.AnchorPattern != null)
			{
				List<PointF> anchorPoints = new List<PointF>(this.AnchorPattern.Points.Count);
				List<int> anchorIndexes = new List<int>(this.AnchorPattern.Points.Count);
				int[] selectedIndexes = null;
				PointF[] linksEndPoints;
				PointF[] anchorPointsArray = null;
				if (IncomingLinks != null && IncomingLinks.Count > 0)
				{   
					// anchor points that accept only incoming links are matched first
					for (int i = 0; i < this.AnchorPattern.Points.Count; i++)
					{
						if (this.AnchorPattern.Points[i].AllowIncoming)
						{
							if (this.AnchorPattern.Points[i].AllowOutgoing)
							{
								anchorPoints.Add(this.AnchorPattern.Points[i].GetPosition(Bounds));
								anchorIndexes.Add(i);
							}
							else
							{
								anchorPoints.Insert(0, this.AnchorPattern.Points[i].GetPosition(Bounds));
								anchorIndexes.Insert(0, i);
							}
						}
					}
					anchorPointsArray = anchorPoints.ToArray();
					linksEndPoints = new PointF[IncomingLinks.Count];
					for (int i = 0; i < IncomingLinks.Count; i++)
						linksEndPoints[i] = IncomingLinks[i].OriginPoint; 
					selectedIndexes = InternalUtils.MatchPointsMinLength(anchorPointsArray, anchorIndexes.ToArray(), linksEndPoints, null);
					for (int i = 0; i < selectedIndexes.Length; i++)
						if (selectedIndexes[i] >= 0)
							IncomingLinks[i].DestinationAnchor = selectedIndexes[i];
				}

				// take the same actions for the outgoing links, avoiding the anchor
				// points already taken by incoming links where possible
				if (OutgoingLinks != null && OutgoingLinks.Count > 0)
				{
					anchorPoints.Clear();
					anchorIndexes.Clear();
					for (int i = 0; i < this.AnchorPattern.Points.Count; i++)
					if (this.AnchorPattern.Points[i].AllowOutgoing)
					{
						if (this.AnchorPattern.Points[i].AllowIncoming)
						{
							anchorPoints.Add(this.AnchorPattern.Points[i].GetPosition(Bounds));
							anchorIndexes.Add(i);
						}
						else
						{
							anchorPoints.Insert(0, this.AnchorPattern.Points[i].GetPosition(Bounds));
							anchorIndexes.Insert(0, i);
						}
					}

					List<int> oldSelectedIndexes = null;
					// The incoming selections are passed on as occupied hints, so outgoing links
					// avoid those anchors where possible.
					if (selectedIndexes != null && anchorPointsArray != null)
					{
						if (selectedIndexes.Length < anchorPointsArray.Length)
						{
							if (oldSelectedIndexes == null)
								oldSelectedIndexes = new List<int>();
							foreach (int index in selectedIndexes)
								oldSelectedIndexes.Add(index);
						}
						else
						{
							if (selectedIndexes.Length != 0)
							{
								if (oldSelectedIndexes == null)
									oldSelectedIndexes = new List<int>();
								// If the anchors outnumber the chosen ones, only the last
								// "remains" picks are marked occupied. For example, 5 anchors and
								// 2 picks give remains 1.
								int remains = anchorPointsArray.Length % selectedIndexes.Length;
								if (remains > 0)
								{
									for (int i = selectedIndexes.Length - remains; i < selectedIndexes.Length; i++)
										oldSelectedIndexes.Add(selectedIndexes[i]);
								}
							}
						}
					}

					anchorPointsArray = anchorPoints.ToArray();
					linksEndPoints = new PointF[OutgoingLinks.Count];
					for (int i = 0; i < OutgoingLinks.Count; i++)
						linksEndPoints[i] = OutgoingLinks[i].DestinationPoint;
					selectedIndexes = InternalUtils.MatchPointsMinLength(anchorPointsArray, anchorIndexes.ToArray(), linksEndPoints, oldSelectedIndexes);
					for (int i = 0; i < selectedIndexes.Length; i++)
						if (selectedIndexes[i] >= 0)
							OutgoingLinks[i].OriginAnchor = selectedIndexes[i];
				}
			}
			else
				ReassignUnanchoredLinks();
		}

		/// <summary>
		/// Reassigns nearest anchor points for all attached links for a node without anchor pattern. 
		/// </summary>
		/// <remarks>
		/// Can be called when anchor pattern is unset (null).
		/// The link ends are redistributed along each border of the node, at equal distances
		/// determined by the number of links on that border.
		/// </remarks>
		public void ReassignUnanchoredLinks()
		{
			if (!Bounds.IsEmpty)
			{
				PointF topRightCorner = new PointF(Bounds.Right, Bounds.Top);
				PointF bottomLeftCorner = new PointF(Bounds.Left, Bounds.Bottom);
				PointF topLeftCorner = new PointF(Bounds.Left, Bounds.Top);
				PointF bottomRightCorner = new PointF(Bounds.Right, Bounds.Bottom);
				List<int> linkRightIndexes = new List<int>(IncomingLinks.Count);
				List<int> linkOutRightIndexes = new List<int>(OutgoingLinks.Count);
				double pointPosition;
				for (int i = 0; i < IncomingLinks.Count; i++)
				{
					// The two diagonals split the node into four triangles. Positive against TR-BL
					// and non-negative against TL-BR selects the top side.
					pointPosition = PointPositionByLine(topRightCorner, bottomLeftCorner, IncomingLinks[i].ControlPoints[IncomingLinks[i].ControlPoints.Count - 1]);
					if (pointPosition > 0 && PointPositionByLine(topLeftCorner, bottomRightCorner, IncomingLinks[i].ControlPoints[IncomingLinks[i].ControlPoints.Count - 1]) >= 0)
					linkRightIndexes.Add(i);
				}
				for (int i = 0; i < OutgoingLinks.Count; i++)
				{
					pointPosition = PointPositionByLine(topRightCorner, bottomLeftCorner, OutgoingLinks[i].ControlPoints[0]);
					if (pointPosition > 0 && PointPositionByLine(topLeftCorner, bottomRightCorner, OutgoingLinks[i].ControlPoints[0]) >= 0)
						linkOutRightIndexes.Add(i);
				}
				
				// n links on a side are spaced evenly at width/(n+1). For example, width 100 and 3
				// links gives x offsets 25, 50 and 75.
				float distance = Bounds.Width / (linkRightIndexes.Count + linkOutRightIndexes.Count + 1);
				List<PointF> newPointsArray = new List<PointF>(linkRightIndexes.Count + linkOutRightIndexes.Count);
				List<int> idxs = new List<int>(linkRightIndexes.Count + linkOutRightIndexes.Count);
				for (int i = 0; i < linkRightIndexes.Count + linkOutRightIndexes.Count; i++)
				{
					newPointsArray.Add(new PointF(topLeftCorner.X + distance * (i + 1), topLeftCorner.Y));
					idxs.Add(i);
				}


				List<PointF> llinks = new List<PointF>();
				for (int i = 0; i < linkRightIndexes.Count; i++)
					llinks.Add(IncomingLinks[linkRightIndexes[i]].ControlPoints[0]);
				int[] selIdx = InternalUtils.MatchPointsMinLength(newPointsArray.ToArray(), idxs.ToArray(), llinks.ToArray(), null);

				for (int i = 0; i < linkRightIndexes.Count; i++)
				{
					IncomingLinks[linkRightIndexes[i]].ControlPoints[IncomingLinks[linkRightIndexes[i]].ControlPoints.Count - 1] =
						newPointsArray[selIdx[i]];
					IncomingLinks[linkRightIndexes[i]].UpdateFromPoints();
				}

				llinks.Clear();
				for (int i = 0; i < linkOutRightIndexes.Count; i++)
					llinks.Add(OutgoingLinks[linkOutRightIndexes[i]].ControlPoints[OutgoingLinks[linkOutRightIndexes[i]].ControlPoints.Count - 1]);
				List<int> oldIdxs = new List<int>();
				foreach (int index in selIdx)
					oldIdxs.Add(index);
				// The slots already given to incoming links are passed in, so outgoing ends pick
				// different slots on the same side.
				selIdx = InternalUtils.MatchPointsMinLength(newPointsArray.ToArray(), idxs.ToArray(), llinks.ToArray(), oldIdxs);

				for (int i = 0; i < linkOutRightIndexes.Count; i++)
				{
					OutgoingLinks[linkOutRightIndexes[i]].ControlPoints[0] = newPointsArray[selIdx[i]];
					OutgoingLinks[linkOutRightIndexes[i]].UpdateFromPoints();
				}

				linkRightIndexes.Clear();
				for (int i = 0; i < IncomingLinks.Count; i++)
				{
					pointPosition = PointPositionByLine(topRightCorner, bottomLeftCorner, IncomingLinks[i].ControlPoints[IncomingLinks[i].ControlPoints.Count - 1]);
					if (pointPosition <= 0 && PointPositionByLine(topLeftCorner, bottomRightCorner, IncomingLinks[i].ControlPoints[IncomingLinks[i].ControlPoints.Count - 1])> 0)
						linkRightIndexes.Add(i);
				}
				linkOutRightIndexes.Clear();
				for (int i = 0; i < OutgoingLinks.Count; i++)
				{
					pointPosition = PointPositionByLine(topRightCorner, bottomLeftCorner, OutgoingLinks[i].ControlPoints[0]);
					if (pointPosition <= 0 && PointPositionByLine(topLeftCorner, bottomRightCorner, OutgoingLinks[i].ControlPoints[0]) > 0)
						linkOutRightIndexes.Add(i);
				}

				distance = Bounds.Height / (linkRightIndexes.Count + linkOutRightIndexes.Count + 1);
				newPointsArray = new List<PointF>(linkRightIndexes.Count + linkOutRightIndexes.Count);
				idxs = new List<int>(linkRightIndexes.Count + linkOutRightIndexes.Count);
				for (int i = 0; i < linkRightIndexes.Count + linkOutRightIndexes.Count; i++)
				{
					newPointsArray.Add(new PointF(topRightCorner.X, topRightCorner.Y + distance * (i + 1)));
					idxs.Add(i);
				}
				llinks.Clear();
				for (int i = 0; i < linkRightIndexes.Count; i++)
					llinks.Add(IncomingLinks[linkRightIndexes[i]].ControlPoints[0]);
				selIdx = InternalUtils.MatchPointsMinLength(newPointsArray.ToArray(), idxs.ToArray(), llinks.ToArray(), null);

				for (int i = 0; i < linkRightIndexes.Count; i++)
				{
					IncomingLinks[linkRightIndexes[i]].ControlPoints[IncomingLinks[linkRightIndexes[i]].ControlPoints.Count - 1] =
						newPointsArray[selIdx[i]];
					IncomingLinks[linkRightIndexes[i]].UpdateFromPoints();
				}

				llinks.Clear();
				for (int i = 0; i < linkOutRightIndexes.Count; i++)
					llinks.Add(OutgoingLinks[linkOutRightIndexes[i]].ControlPoints[OutgoingLinks[linkOutRightIndexes[i]].ControlPoints.Count - 1]);
				oldIdxs.Clear();
				foreach (int index in selIdx)
					oldIdxs.Add(index);
				selIdx = InternalUtils.MatchPointsMinLength(newPointsArray.ToArray(), idxs.ToArray(), llinks.ToArray(), oldIdxs);

				for (int i = 0; i < linkOutRightIndexes.Count; i++)
				{
					OutgoingLinks[linkOutRightIndexes[i]].ControlPoints[0] = newPointsArray[selIdx[i]];
					OutgoingLinks[linkOutRightIndexes[i]].UpdateFromPoints();
				}

				linkRightIndexes.Clear();
				for (int i = 0; i < IncomingLinks.Count; i++)
				{
					pointPosition = PointPositionByLine(topRightCorner, bottomLeftCorner, IncomingLinks[i].ControlPoints[IncomingLinks[i].ControlPoints.Count - 1]);
					if ( pointPosition < 0 && PointPositionByLine(topLeftCorner, bottomRightCorner, IncomingLinks[i].ControlPoints[IncomingLinks[i].ControlPoints.Count - 1]) <= 0)
						linkRightIndexes.Add(i);
				}
				linkOutRightIndexes.Clear();
				for (int i = 0; i < OutgoingLinks.Count; i++)
				{
					pointPosition = PointPositionByLine(topRightCorner, bottomLeftCorner, OutgoingLinks[i].ControlPoints[0]);
					if ( pointPosition < 0 && PointPositionByLine(topLeftCorner, bottomRightCorner, OutgoingLinks[i].ControlPoints[0]) <= 0)
						linkOutRightIndexes.Add(i);
				}

				distance = Bounds.Width / (linkRightIndexes.Count + linkOutRightIndexes.Count + 1);
				newPointsArray = new List<PointF>(linkRightIndexes.Count + linkOutRightIndexes.Count);
				idxs = new List<int>(linkRightIndexes.Count + linkOutRightIndexes.Count);
				for (int i = 0; i < linkRightIndexes.Count + linkOutRightIndexes.Count; i++)
				{
					newPointsArray.Add(new PointF(bottomLeftCorner.X + distance * (i + 1), bottomLeftCorner.Y));
					idxs.Add(i);
				}
				llinks.Clear();
				for (int i = 0; i < linkRightIndexes.Count; i++)
					llinks.Add(IncomingLinks[linkRightIndexes[i]].ControlPoints[0]);
				selIdx = InternalUtils.MatchPointsMinLength(newPointsArray.ToArray(), idxs.ToArray(), llinks.ToArray(), null);

				for (int i = 0; i < linkRightIndexes.Count; i++)
				{
					IncomingLinks[linkRightIndexes[i]].ControlPoints[IncomingLinks[linkRightIndexes[i]].ControlPoints.Count - 1] =
						newPointsArray[selIdx[i]];
					IncomingLinks[linkRightIndexes[i]].UpdateFromPoints();
				}

				llinks.Clear();
				for (int i = 0; i < linkOutRightIndexes.Count; i++)
					llinks.Add(OutgoingLinks[linkOutRightIndexes[i]].ControlPoints[OutgoingLinks[linkOutRightIndexes[i]].ControlPoints.Count - 1]);
				oldIdxs.Clear();
				foreach (int index in selIdx)
					oldIdxs.Add(index);
				selIdx = InternalUtils.MatchPointsMinLength(newPointsArray.ToArray(), idxs.ToArray(), llinks.ToArray(), oldIdxs);

				for (int i = 0; i < linkOutRightIndexes.Count; i++)
				{
					OutgoingLinks[linkOutRightIndexes[i]].ControlPoints[0] = newPointsArray[selIdx[i]];
					OutgoingLinks[linkOutRightIndexes[i]].UpdateFromPoints();
				}

				linkRightIndexes.Clear();
				for (int i = 0; i < IncomingLinks.Count; i++)
				{
					pointPosition = PointPositionByLine(topRightCorner, bottomLeftCorner, IncomingLinks[i].ControlPoints[IncomingLinks[i].ControlPoints.Count - 1]);
					if (pointPosition >= 0 && PointPositionByLine(topLeftCorner, bottomRightCorner, IncomingLinks[i].ControlPoints[IncomingLinks[i].ControlPoints.Count - 1]) < 0)
						linkRightIndexes.Add(i);
				}
				linkOutRightIndexes.Clear();
				for (int i = 0; i < OutgoingLinks.Count; i++)
				{
					pointPosition = PointPositionByLine(topRightCorner, bottomLeftCorner, OutgoingLinks[i].ControlPoints[0]);
					if (pointPosition >= 0 && PointPositionByLine(topLeftCorner, bottomRightCorner, OutgoingLinks[i].ControlPoints[0]) < 0)
						linkOutRightIndexes.Add(i);
				}

				distance = Bounds.Height / (linkRightIndexes.Count + linkOutRightIndexes.Count + 1);
				newPointsArray = new List<PointF>(linkRightIndexes.Count + linkOutRightIndexes.Count);
				idxs = new List<int>(linkRightIndexes.Count + linkOutRightIndexes.Count);
				for (int i = 0; i < linkRightIndexes.Count + linkOutRightIndexes.Count; i++)
				{
					newPointsArray.Add(new PointF(topLeftCorner.X, topLeftCorner.Y + distance * (i + 1)));
					idxs.Add(i);
				}
				llinks.Clear();
				for (int i = 0; i < linkRightIndexes.Count; i++)
					llinks.Add(IncomingLinks[linkRightIndexes[i]].ControlPoints[0]);
				selIdx = InternalUtils.MatchPointsMinLength(newPointsArray.ToArray(), idxs.ToArray(), llinks.ToArray(), null);

				for (int i = 0; i < linkRightIndexes.Count; i++)
				{
					IncomingLinks[linkRightIndexes[i]].ControlPoints[IncomingLinks[linkRightIndexes[i]].ControlPoints.Count - 1] =
						newPointsArray[selIdx[i]];
					IncomingLinks[linkRightIndexes[i]].UpdateFromPoints();
				}

				llinks.Clear();
				for (int i = 0; i < linkOutRightIndexes.Count; i++)
					llinks.Add(OutgoingLinks[linkOutRightIndexes[i]].ControlPoints[OutgoingLinks[linkOutRightIndexes[i]].ControlPoints.Count - 1]);
				oldIdxs.Clear();
				foreach (int index in selIdx)
					oldIdxs.Add(index);
				selIdx = InternalUtils.MatchPointsMinLength(newPointsArray.ToArray(), idxs.ToArray(), llinks.ToArray(), oldIdxs);

				for (int i = 0; i < linkOutRightIndexes.Count; i++)
				{
					OutgoingLinks[linkOutRightIndexes[i]].ControlPoints[0] = newPointsArray[selIdx[i]];
					OutgoingLinks[linkOutRightIndexes[i]].UpdateFromPoints();
				}
			}
		}

		/// <summary>
		/// Finds intersection of a given segment and the node's shape.
		/// </summary>
		public virtual PointF GetIntersection(PointF segmentStart, PointF segmentEnd)
		{
			segmentStart = RemoveRotation(segmentStart);
			segmentEnd = RemoveRotation(segmentEnd);

			// A degenerate segment has no direction, so its single point is returned unchanged.
			if (segmentStart == segmentEnd)
				return segmentStart;

			PointF intersection = GetCenter();
			if (BoundsStorage.Bottom == BoundsStorage.Top || BoundsStorage.Left == BoundsStorage.Right)
				return intersection;

			RectangleF rc = Utilities.NormalizeRect(BoundsStorage);

			// If both ends are inside the shape there is no border crossing, and the centre is
			// used.
			if (Utilities.PointInRect(segmentStart, rc) && Utilities.PointInRect(segmentEnd, rc))
				return GetCenter();

			Utilities.GetRectIntr(rc, segmentStart, segmentEnd, ref intersection);
			return AddRotation(intersection);
		}

		private static RectangleF MakeRect(float x1, float y1, float x2, float y2)
		{
			return RectangleF.FromLTRB(x1, y1, x2, y2);
		}

		/// <summary>
		/// Returns the end point of a 3x tall link through node's top middle.
		/// </summary>
		internal PointF GetTopMiddleIntr()
		{
			PointF center = GetCenter();
			PointF point = new PointF(center.X,
				center.Y - 3 * Math.Abs(BoundsStorage.Height));

			point = InternalUtils.RotatePointAt(point, center, RotationAngle);
			PointF intersection = GetIntersection(point, center);

			RectangleF bounds = GetRotatedBounds();

			// If the computed point falls outside the rotated bounds, the top-middle of those
			// bounds is used as a fallback.
			if (!bounds.Contains(intersection))
				intersection =
					new PointF((bounds.Left + bounds.Right) / 2, bounds.Top);

			return intersection;
		}

		/// <summary>
		/// Returns the end point of a 3x tall link through particular x position
		/// along the node's top border.
		/// </summary>
		internal PointF GetTopIntr(float xfactor)
		{
			RectangleF bounds = GetRotatedBounds();

			PointF point = new PointF(bounds.Left,
				(bounds.Top + bounds.Bottom) / 2);
			point.X += xfactor * bounds.Width;

			PointF pp = new PointF(point.X,
				point.Y - 3 * Math.Abs(BoundsStorage.Height));

			PointF intersection = GetIntersection(pp, point);

			if (!bounds.Contains(intersection))
				intersection =
					new PointF(bounds.Left + bounds.Width * xfactor, bounds.Top);

			return intersection;
		}

		/// <summary>
		/// Determines if two nodes intersect.
		/// </summary>
		/// <param name="node">The node to test intersection with.</param>
		/// <returns>True when the objects collide.</returns>
		public bool Intersects(DiagramNode node)
		{
			return NodesIntersect(this, node);
		}

		internal virtual bool ConsiderBounds()
		{
			return true;
		}

		static internal bool NodesIntersect(DiagramNode n1, DiagramNode n2)
		{
			if (!n1.ConsiderBounds() || !n2.ConsiderBounds())
				return false;

			RectangleF r1 = n1.Bounds;
			RectangleF r2 = n2.Bounds;

			if (!r1.IntersectsWith(r2))
				return false;

			bool result = true;
			Region reg1 = n1.GetRegion();
			Region reg2 = n2.GetRegion();
			if (reg1 != null && reg2 != null)
			{
				var measureGraphics = Diagram.CreateMeasureGraphics(n1.MeasureUnit);
				var graphics = Runtime.GraphicsFromIGraphics(measureGraphics);
				reg1.Intersect(reg2);
				// The regions' real shapes are intersected, so rounded corners that overlap only
				// in their boxes do not count.
				if (reg1.IsEmpty(graphics))
					result = false;
				measureGraphics.Dispose();
			}
			else
			{
				result = false;
			}
			if (reg2 != null)
				reg2.Dispose();
			if (reg1 != null)
				reg1.Dispose();
			return result;
		}

		/// <summary>
		/// Gets the outline polygon of this node.
		/// </summary>
		/// <remarks>
		/// Provides a simple polygon resembling the outline of the node. By default,
		/// the returned polygon is the node&#39;s bounding rectangle polygon, rotated by the
		/// node&#39;s rotationAngle. To provide the actual outline of a node, this method should
		/// be overridden in derived classes. For example, in the case of an
		/// ellipse node the result can be obtained by <a href="Diagramming.Ellipse.htm">Ellipse</a>.<a href="Diagramming.Ellipse.htm#GetSegments">GetSegments</a>.
		/// It is recommended to <b>cache the polygon and reuse</b> it if possible.
		/// </remarks>
		public override PointCollection GetOutlinePoly(bool rendering)
		{
			return InternalUtils.RotateRectPoints(Bounds,
				GetCenter(), RotationAngle);
		}

		/// <summary>
		/// Gets a point on the boundary of the node closest to the specified one.
		/// </summary>
		public virtual PointF GetNearestBorderPoint(PointF point)
		{
			PointCollection poly = GetOutlinePoly(false);

			PointF result = new PointF();
			float minDist = float.MaxValue;

			// Starting from the last vertex makes the first segment the closing edge.
			PointF first = poly[poly.Count-1];

			for (int i = 0; i < poly.Count; ++i)
			{
				PointF second = poly[i];
				PointF pt = Utilities.DistancePoint(point, first, second);
				float tempDist = InternalUtils.DistanceSq(pt, point);
				if (tempDist < minDist)
				{
					result = pt;
					minDist = tempDist;
				}
				first = second;
			}

			return result;
		}

		/// <inheritdoc />
		/// <remarks> </remarks>
		public override string GetToolTip(PointF point)
		{
			if (EffectiveAnchorPattern != null)
			{
				float hitDist = Constants.GetMarkSize(MeasureUnit) * 1.5f;
				RectangleF bounds = GetBounds();
				for (int i = 0; i < EffectiveAnchorPattern.Points.Count; i++)
				{
					AnchorPoint anchor = EffectiveAnchorPattern.Points[i];

					PointF anchorLocation = anchor.GetPosition(bounds);

					float dx = anchorLocation.X - point.X;
					float dy = anchorLocation.Y - point.Y;
					float dist = (float)Math.Sqrt(dx * dx + dy * dy);

					if (dist < hitDist)
						if (anchor.ToolTip != "")
							return anchor.ToolTip;
				}
			}
			return base.GetToolTip(point);
		}

		/// <summary>
		/// Determines where a point is located in respect to the line passing through two other points.
		/// </summary>
		private double PointPositionByLine(PointF A, PointF B, PointF somePointCoords)
		{
			// This compares relative positions along each axis of the diagonal AB. The sign tells
			// which side of the line the point lies on, and zero means on it. AB must not be
			// horizontal or vertical, which holds for a rect's non-empty diagonals.
			double relXToPoint = (somePointCoords.X - A.X) / (B.X - A.X);
			double relYToPoint = (somePointCoords.Y - A.Y) / (B.Y - A.Y);
			return relXToPoint - relYToPoint;
		}

		internal void InvalidateEffects()
		{
			InvalidateShadowEffect();
			InvalidateEmbossEffect();
		}

		internal override void InvalidateShadowEffect()
		{
			if (shadowImage != null)
				shadowImage.Dispose();
			shadowImage = null;
		}

		internal void InvalidateEmbossEffect()
		{
			if (embossImage != null)
				embossImage.Dispose();
			embossImage = null;
		}

		internal void ApplyAllEffects(DrawParams drawParams, EffectPhase phase)
		{
			if (Parent == null)
				return;

			// Apply node effects
			var effects = EffectiveEffects;

			// empty effects collection means don't render default effects
			bool skipDefaultEffects = effects.Count > 0 && effects[0] == null;

			if (!skipDefaultEffects)
			{
				// first apply global effects from diagram
				var globalNodeEffects = Parent.EffectiveNodeEffects;
				foreach (var effect in globalNodeEffects)
					effect.Apply(this, drawParams, phase);
			}

			// then apply local effects
			foreach (var effect in effects)
			{
				if (effect != null)
					effect.Apply(this, drawParams, phase);
			}
		}

		private System.Drawing.Image GetShadowEffect(SmoothShadowEffect effect)
		{
			// The shadow bitmap is cached until InvalidateEffects disposes it after a size,
			// rotation or measure-unit change.
			if (shadowImage == null)
			{
				if (Parent.EffectsProvider == null)
					return null;
				Obvebex.MindFusion.Drawing.Brush brush = EffectiveShadowBrush;
				if (brush == null)
					return null;
				GraphicsPath path = CreateOutlinePath(true);
				if (path == null)
					return null;
				shadowImage = Parent.EffectsProvider.GenerateShadow(Parent, path, effect.Dispersion, brush);
				path.Dispose();
			}
			return shadowImage;
		}

		private System.Drawing.Image GetEmbossEffect()
		{
			if (embossImage == null)
			{
				if (Parent.EffectsProvider == null)
					return null;
				GraphicsPath path = CreateOutlinePath(true);
				if (path == null)
					return null;
				embossImage = Parent.EffectsProvider.GenerateEmboss(Parent, path);
				path.Dispose();
			}
			return embossImage;
		}

		internal virtual GraphicsPath CreateOutlinePath(bool includeRotation)
		{
			return null;
		}

		internal virtual Region GetRgnInRect(RectangleF rc)
		{
			return null;
		}

		protected internal virtual Region GetRgnInRect(RectangleF rc, bool inLocal)
		{
			return GetRgnInRect(rc);
		}

		internal void DrawEmbossEffect(DrawParams dp)
		{
			GraphicsPath path = dp.GetRotatedPath();
			if (path == null)
				return;
			System.Drawing.Image image = GetEmbossEffect();
			if (image == null)
				return;

			PointF center = GetLocalCenter();
			// The image is drawn three pixels up-left and six pixels bigger than the path bounds,
			// leaving margin for the blur.
			float offset = dp.UnitsPerPixel * 3;
			RectangleF pathBounds = path.GetBounds();

			GraphicsState oldState = dp.Graphics.Save();
			// The graphics are un-rotated here because the cached image was generated from the
			// rotated outline path.
			dp.Graphics.TranslateTransform(center.X, center.Y);
			dp.Graphics.RotateTransform(-GetRotationAngle());
			dp.Graphics.TranslateTransform(-center.X, -center.Y);

			Region oldClip = dp.Graphics.Clip;
			dp.Graphics.SetClip(path, CombineMode.Intersect);
			if (!pathBounds.IsEmpty)
			{
				dp.Graphics.DrawImage(image, pathBounds.X - offset, pathBounds.Y - offset,
					pathBounds.Width + 3 * offset, pathBounds.Height + 3 * offset);
			}
			dp.Graphics.Clip = oldClip;
			dp.Graphics.Restore(oldState);
		}

		internal void DrawShadowEffect(DrawParams dp, SmoothShadowEffect effect)
		{
			GraphicsPath path = dp.GetRotatedPath();
			if (path == null)
				return;
			System.Drawing.Image image = GetShadowEffect(effect);
			if (image == null)
				return;

			GraphicsState oldState = dp.Graphics.Save();
			PointF center = GetLocalCenter();
			dp.Graphics.TranslateTransform(center.X + ShadowOffsetX, center.Y + ShadowOffsetY);
			dp.Graphics.RotateTransform(-GetRotationAngle());
			dp.Graphics.TranslateTransform(-center.X - ShadowOffsetX, -center.Y - ShadowOffsetY);

			// The shadow image is bigger by twice the dispersion in pixels on each side. For
			// example, dispersion 3 at 0.26 units per pixel gives about 1.56 units.
			float dispersion = 2 * dp.UnitsPerPixel * effect.Dispersion;
			RectangleF pathBounds = path.GetBounds();
			dp.Graphics.DrawImage(image,
				pathBounds.X - dispersion + ShadowOffsetX,
				pathBounds.Y - dispersion + ShadowOffsetY,
				pathBounds.Width + 2 * dispersion,
				pathBounds.Height + 2 * dispersion);
			dp.Graphics.Restore(oldState);
		}

		private void OnEffectsChanged(object sender, NotifyCollectionChangedEventArgs<NodeEffect> e)
		{
			if (e.OldItems != null)
			{
				foreach (var oldItem in e.OldItems)
				{
					if (oldItem != null)
						oldItem.PropertyChanged -= this.OnEffectChanged;
				}
			}

			if (e.NewItems != null)
			{
				foreach (var newItem in e.NewItems)
				{
					if (newItem != null)
						newItem.PropertyChanged += this.OnEffectChanged;
				}
			}

			// repaint after change
			if (Parent != null && !Parent.NowLoading)
				Parent.Invalidate(GetRepaintRect(true));
		}

		private void OnEffectChanged(object sender, PropertyChangedEventArgs e)
		{
			var propertyEventArgs = e as EffectPropertyChangedEventArgs;
			// This assumes every effect raises EffectPropertyChangedEventArgs. Re-preparing runs
			// only when the change says it affects prepared data.
			if (propertyEventArgs.RequiresPrepare)
				(sender as NodeEffect).Prepare(this);

			// repaint after change
			if (Parent != null && !Parent.NowLoading)
				Parent.Invalidate(GetRepaintRect(true));
		}

		/// <summary>
		/// Applies the changes of a simple <paramref name="animation"/>. Updates the vertical position of the node. 
		/// </summary>
		public virtual void UpdateAnimation(Animation animation, double animationDelta)
		{
			RectangleF bounds = Bounds;
			float fromValue = (float)animation.Options.FromValue;
			float toValue = (float)animation.Options.ToValue;
			// This is linear interpolation of the top. For example, from 0 to 100 at delta 0.25
			// gives y 25.
			float newPosition = fromValue + (toValue - fromValue) * (float)animationDelta;

			RectangleF prevRepaintRect = GetRepaintRect(true);

			// The old and new repaint areas are joined so no trace of the old position is left.
			SetBounds(new RectangleF(bounds.X, newPosition, bounds.Width, bounds.Height), true, true);

			RectangleF repaintRect = RectangleF.Union(prevRepaintRect, GetRepaintRect(true));

			Repaint(repaintRect);
		}

		public NodeLabel AddLabel(string text)
		{
			NodeLabel label = new NodeLabel(this, text);
			AddLabel(label);
			return label;
		}

		public void AddLabel(NodeLabel label)
		{
			if (labels == null)
				labels = new List<NodeLabel>();

			labels.Add(label);
			label.Node = this;
			SetDiagramDirty();
		}

		public void RemoveLabel(NodeLabel label)
		{
			if (labels != null)
			{
				labels.Remove(label);
				SetDiagramDirty();
			}
		}

		public NodeLabel LabelFromPoint(PointF point)
		{
			if (labels == null)
				return null;
			
			foreach (NodeLabel label in labels)
			{
				if (Utilities.PointInPolygon(label.GetOutline(), point))
					return label;
			}

			return null;
		}

		/// <summary>
		/// Specifies what to draw as adjustment handles.
		/// </summary>
		/// <remarks> </remarks>
		/// <seealso cref="Diagram.AdjustmentHandlesStyle"/>
		public HandlesStyle HandlesStyle
		{
			get { return handlesStyle; }
			set
			{
				if (handlesStyle == value)
					return;
				handlesStyle = value;
				if (!Standalone)
				{
					SetDiagramDirty();
					Repaint();
				}
			}
		}

		/// <summary>
		/// Gets a collection of all DiagramLinks that are connected to this node.
		/// </summary>
		/// <remarks> </remarks>
		public DiagramLinkCollection IncomingLinks
		{
			get { return incomingLinks; }
			internal set { incomingLinks = value; }
		}

		/// <summary>
		/// Gets a collection of all &lt;a href="Diagramming.DiagramLink.htm"&gt;DiagramLink&lt;/a&gt;s that originite from this DiagramNode.
		/// </summary>
		/// <remarks> </remarks>
		public DiagramLinkCollection OutgoingLinks
		{
			get { return outgoingLinks; }
			internal set { outgoingLinks = value; }
		}

		/// <summary>
		/// Specifies if a node can accept incoming &lt;a href="Diagramming.DiagramLink.htm"&gt;DiagramLink&lt;/a&gt;s.
		/// </summary>
		/// <remarks> </remarks>
		public bool AllowIncomingLinks
		{
			get { return (boolValues & FAllowIncomingLinks) != 0; }
			set
			{
				if (value)
				{
					boolValues |= FAllowIncomingLinks;
				}
				else
				{
					// Subtracting one clears only bit 0, which is FAllowIncomingLinks, because the
					// guard above ensures that bit is set; any other bit is left alone.
					if (AllowIncomingLinks)
						boolValues--;
				}
			}
		}

		/// <summary>
		/// Specifies if a node can undergo outgoing &lt;a href="Diagramming.DiagramLink.htm"&gt;DiagramLink&lt;/a&gt;s.
		/// </summary>
		/// <remarks> </remarks>
		public bool AllowOutgoingLinks
		{
			get { return (boolValues & FAllowOutgoingLinks) != 0; }
			set
			{
				if (value)
				{
					boolValues |= FAllowOutgoingLinks;
				}
				else
				{
					// Subtracting the flag value clears exactly that bit, because the guard
					// ensures it is set; without the guard it would borrow into other bits.
					if (AllowOutgoingLinks)
						boolValues -= FAllowOutgoingLinks;
				}
			}
		}

		/// <summary>
		/// Determines whether the node can be expanded and collapsed.
		/// </summary>
		/// <remarks> </remarks>
		public bool Expandable
		{
			get { return expandable; }
			set
			{
				if (expandable == value)
					return;
				SetExpandable(value);
				SetDiagramDirty();
				Repaint();
			}
		}

		/// <summary>
		/// Determines whether the subordinate items of this node are visible
		/// or not.
		/// </summary>
		/// <remarks> </remarks>
		public virtual bool Expanded
		{
			get { return expanded; }
			set
			{
				if (expanded == value)
					return;

				// The start and end calls bracket everything DoExpand and DoCollapse record, so
				// undo treats it as one step.
				if (Parent != null && !Standalone)
					Parent.UndoManager.OnStartExpand();

				if (value)
					DoExpand();
				else
					DoCollapse();

				if (Parent != null && !Standalone)
				{
					Parent.UndoManager.OnEndExpand();
					Parent.SetDirty();
					Parent.Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines if this node is a link crossing obstacle.
		/// </summary>
		/// <remarks> </remarks>
		public bool Obstacle
		{
			get { return obstacle; }
			set
			{
				if (obstacle == value)
					return;
				obstacle = value;
				SetDiagramDirty();
			}
		}

		/// <summary>
		/// Contains the bounding box of this DiagramNode.
		/// </summary>
		/// <remarks> </remarks>
		public RectangleF Bounds
		{
			get { return GetBounds(); }
			set
			{
				// A zero width or height is ignored outright. Negative sizes pass and are
				// normalized by SetBounds.
				if (value.Width == 0)
					return;
				if (value.Height == 0)
					return;
				if (Parent != null && !Standalone)
				{
					// Invalidating before and after covers both the old and new areas inside one
					// undo placement record.
					Parent.UndoManager.OnStartPlacementChange(this);
					Parent.Invalidate(GetRepaintRect(true));
					SetBounds(value);
					Parent.SetDirty();
					Parent.Invalidate(GetRepaintRect(true));
					Parent.UndoManager.OnEndPlacementChange();
				}
				else
				{
					SetBounds(value);
				}
			}
		}

		/// <summary>
		/// Specifies the rotation angle around its center.
		/// </summary>
		/// <remarks>
		/// All drawing routines rotate objects around their centers.
		/// </remarks>
		public float RotationAngle
		{
			get { return rotationAngle; }
			set
			{
				if (rotationAngle == value)
					return;
				if (Parent != null && !Standalone)
				{
					Parent.UndoManager.OnStartPlacementChange(this);
					Parent.Invalidate(GetRepaintRect(true));
				}

				// When attached children follow rotation, the same start, update and complete
				// cycle used during interaction is replayed so dependents rotate by angleDelta
				// around the master.
				if ((SubordinateGroup != null &&
					SubordinateGroup.FollowMasterRotation != GroupRotation.IgnoreRotation) ||
					DependentsFollowRotation())
				{
					float angleDelta = value - rotationAngle;
					InteractionState state = InteractionState.CreateGroupUpdate(
						this, new NodeAdjustmentHandle(NodeHandleType.Rotate));
					state.angleDelta = angleDelta;
					StartModifyDependentNodes(state, false);
					rotationAngle = value;
					OnRotationAngleChanged();
					UpdateLinkPositions();
					state = InteractionState.CreateGroupUpdate(
						this, new NodeAdjustmentHandle(NodeHandleType.Rotate));
					state.angleDelta = angleDelta;
					UpdateModifyDependentNodes(state, false);
					CompleteModifyDependentNodes(state, false);
				}
				else
				{
					rotationAngle = value;
					OnRotationAngleChanged();
					UpdateLinkPositions();
				}

				if (Parent != null && !Standalone)
				{
					Parent.SetDirty();
					Parent.Invalidate(GetRepaintRect(true));
					Parent.UndoManager.OnEndPlacementChange();
				}
			}
		}

		/// <summary>
		/// Specifies &lt;a href="Diagramming.AnchorPattern.htm"&gt;AnchorPattern&lt;/a&gt; instance that describes the anchor points of this node
		/// instance.
		/// </summary>
		/// <remarks> </remarks>
		public AnchorPattern AnchorPattern
		{
			get { return anchorPattern; }
			set
			{
				// Registered patterns are shared by reference. Any other pattern is cloned so
				// later changes to the caller's instance do not affect this node.
				if (value == null || value.IsRegistered)
					anchorPattern = value;
				else
					anchorPattern = value.Clone() as AnchorPattern;
			}
		}

		internal virtual AnchorPattern EffectiveAnchorPattern
		{
			get { return anchorPattern; }
		}

		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		public NodeConstraints Constraints
		{
			get { return constraints; }
			set
			{
				// A null value is replaced with default constraints, so constraints is never null
				// afterwards.
				constraints = value;
				if (constraints == null)
					constraints = new NodeConstraints();
			}
		}

		internal bool Frozen
		{
			get { return IgnoreLayout || Invisible; }
		}

		/// <summary>
		/// Gets or sets the adjustment handles this node uses.
		/// </summary>
		/// <remarks> </remarks>
		public AdjustmentHandles EnabledHandles
		{
			get { return enabledHandles; }
			set
			{
				if (enabledHandles == value)
					return;
				enabledHandles = value;
				SetDiagramDirty();
				Repaint();
			}
		}

		/// <summary>
		/// Returns the master group of this node, if it is attached.
		/// </summary>
		/// <remarks> </remarks>
		[Browsable(false)]
		public Group MasterGroup
		{
			get { return masterGroup; }
		}

		/// <summary>
		/// Returns the container this node is in.
		/// </summary>
		public ContainerNode Container
		{
			get { return container; }
			internal set { container = value; }
		}

		/// <summary>
		/// Returns the parent item of this node.
		/// </summary>
		public DiagramItem MasterItem
		{
			get
			{
				if (container != null)
					return container;
				else if (masterGroup != null)
					return masterGroup.MainItem;
				else
					return null;
			}
		}

		protected internal virtual bool HasItems
		{
			get { return false; }
		}

		public IList<NodeEffect> Effects
		{
			get { return effects; }
		}

		private IList<NodeEffect> EffectiveEffects
		{
			get
			{
				// use local if any local effects are defined
				if (effects.Count > 0)
					return effects;

				// otherwise check if factory provides specific values for this node
				IList<NodeEffect> factoryEffects = (IList<NodeEffect>)GetValue("Effects");

				// if a factory was set up with specific effects use them instead or local ones
				if (factoryEffects != null)
					return factoryEffects;
				else
					return effects;
			}
		}

		public override bool TopLevel
		{
			get
			{
				if (!ContainerNode.UsingContainerNodes)
					return true;
				else
				{
					if (MasterItem != null && ContainerNode.GetContainer(this) != MasterItem)
					{
						// searchStart marks the node whose lookup is in progress. Meeting it again
						// means the master chain has looped, so the base answer is used.
						if (searchStart == this) return base.TopLevel;
						if (searchStart == null) searchStart = this;
						bool topLevel = MasterItem.TopLevel;
						if (searchStart == this) searchStart = null;
						if (topLevel) return true;
					}
					return base.TopLevel;
				}
			}
		}

		/// <summary>
		/// Gets the list of labels displayed by this node.
		/// </summary>
		/// <remarks>
		/// Can be null.
		/// </remarks>
		public List<NodeLabel> Labels
		{
			get { return labels; }
		}

		/// <summary>
		/// Per-draw state handed to node effects. It owns the GDI pen, brush and lazily created
		/// paths, and frees them in Dispose.
		/// </summary>
		internal class DrawParams : IDisposable
		{
			public DiagramNode Node;

			public IGraphics Graphics;
			public RenderOptions Options;
			public bool Shadow;

			public Obvebex.MindFusion.Drawing.Brush Brush;
			public System.Drawing.Brush SystemBrush;
			public RectangleF BrushBounds;
			public RectangleF RotatedBounds;
			public RectangleF OriginalBounds;

			public Obvebex.MindFusion.Drawing.Pen Pen;
			public System.Drawing.Pen SystemPen;

			public GraphicsPath Path;
			public GraphicsPath RotatedPath;
			private bool DisposePath = false;
			private bool DisposeRotatedPath = false;

			public float UnitsPerPixel;

			public bool SkipDefaultDrawing = false;

			public DrawParams(DiagramNode node)
			{
				Node = node;
				UnitsPerPixel = Constants.GetPixel(node.MeasureUnit);
			}

			public void Dispose()
			{
				// By default the pen's brush is left alone, since it may be shared or already
				// disposed by the caller.
				Dispose(false);
			}

			public void Dispose(bool disposePenBrush)
			{
				if (DisposePath && Path != null)
				{
					Path.Dispose();
					Path = null;
				}
				if (DisposeRotatedPath && RotatedPath != null)
				{
					RotatedPath.Dispose();
					RotatedPath = null;
				}
				if (SystemPen != null)
				{
					if (disposePenBrush)
					{
						if (SystemPen.Brush != null)
							SystemPen.Brush.Dispose();
					}
					SystemPen.Dispose();
					SystemPen = null;
				}
				if (SystemBrush != null)
				{
					SystemBrush.Dispose();
					SystemBrush = null;
				}
			}

			public GraphicsPath GetPath()
			{
				if (Path == null)
				{
					Path = Node.CreateOutlinePath(false);
					// Only paths this object created are disposed. Paths assigned from outside
					// belong to the caller.
					if (Path != null)
						DisposePath = true;
				}

				return Path;
			}

			public GraphicsPath GetRotatedPath()
			{
				if (RotatedPath == null)
				{
					RotatedPath = Node.CreateOutlinePath(true);
					if (RotatedPath != null)
						DisposeRotatedPath = true;
				}

				return RotatedPath;
			}

			public bool IsEllipse { get; set; }
		}
	}
}
