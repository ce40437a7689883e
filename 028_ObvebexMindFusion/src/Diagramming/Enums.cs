/*
 * Enumerations for diagram behavior, anchoring, hit testing, link routing and drawing options.
 * Most members are numbered from zero in declaration order, so adding one anywhere but the end
 * renumbers those after it. GroupAnchorStyles, MouseButtonActions and ScrollDirections are marked
 * Flags and combine by bitwise OR.
 */
namespace Obvebex.MindFusion.Diagramming
{
	public enum Action
	{
		None,
		Create,
		Modify,
		Split
	}

	/// <summary>
	/// NoAnchor is 0, so an AnchorPosition field left at its default reads as NoAnchor.
	/// </summary>
	internal enum AnchorPosition
	{
		NoAnchor,
		HorzCenter,
		VertCenter,
		LeftCenter,
		RightCenter,
		TopCenter,
		BottomCenter
	}

	public enum Anchoring
	{
		Ignore,
		Keep,
		Reassign
	}

	public enum AttachTo
	{
		FixedCorner,
		Proportional,
		LinkPoint,
		LinkSegment,
		LongestHSegment,
		SideMiddle,
		AnchorToEdges,
		ControlledByMaster,
		DistanceAlongLink,
		ProportionalToLength
	}

	public enum AttachToLink
	{
		Point,
		Segment,
		LongestHSegment,
		FixedDistance,
		RelativeDistance
	}

	public enum AttachToNode
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		TopCenter,
		MiddleRight,
		BottomCenter,
		MiddleLeft
	}

	public enum AutoResize
	{
		None,
		RightAndDown,
		AllDirections
	}

	public enum Axis
	{
		X,
		Y
	}

	/// <summary>
	/// Modify is 0 and MoveLabels is 30, so Modify is also the default of an unset Behavior field.
	/// </summary>
	public enum Behavior
	{
		Modify,
		DrawShapes,
		DrawLinks,
		LinkShapes,
		LinkTables,
		DrawTables,
		DrawControls,
		LinkControls,
		DoNothing,
		Custom,
		DrawContainers,
		LinkContainers,
		Pan,
		DrawTreeViews,
		LinkTreeViews,
		DrawSvgNodes,
		LinkSvgNodes,
		SelectOnly,
		Magnify,
		DrawVisioNodes,
		LinkVisioNodes,
		DrawBarcodes,
		LinkBarcodes,
		DrawFreeForms,
		LinkFreeForms,
		DrawFreeShapes,
		LinkFreeShapes,
		PanAndModify,
		MoveNodes,
		Zoom,
		MoveLabels
	}

	internal enum BoxStyle
	{
		Rectangle,
		Ellipse,
		RoundedRectangle,
		Rhombus,
		Polygon,
		Delay,
		Shape
	}

	public enum BranchIndicator
	{
		None,
		Circle,
		Arrow,
		Custom
	}

	public enum CellFrameStyle
	{
		None,
		Simple,
		System3D
	}

	public enum ColumnStyle
	{
		FixedWidth,
		AutoWidth
	}

	/// <summary>
	/// Carries an XmlElementName attribute with a prefixed name. Its only member, InContainer, is
	/// 0.
	/// </summary>
	[XmlElementName("std:ContainmentKeys")]
	public enum ContainmentKeys
	{
		InContainer
	}

	public enum ControlMouseAction
	{
		PassToControl,
		SelectNode,
		IgnoreControl
	}

	public enum CursorHint
	{
		Move,
		Rotate,
		HorizontalResize,
		VerticalResize,
		DiagonalResize,
		CounterDiagonalResize,
		DrawLink,
		Pointer,
		AllowLink,
		DisallowLink,
		Disallow,
		DontChange,
		EditText
	}

	public enum CustomDraw
	{
		None,
		Additional,
		Full,
		ShadowOnly,
		Additional2
	}

	public enum DelKeyAction
	{
		None,
		DeleteActiveItem,
		DeleteSelectedItems
	}

	public enum DirectionConstraint
	{
		None,
		Horizontal,
		Vertical
	}

	internal enum EffectPhase
	{
		BeforeFill,
		AfterFill,
		AfterOutline
	}

	public enum ExpandButtonAction
	{
		ExpandTreeBranch,
		RaiseEvents
	}

	public enum ExpandButtonPosition
	{
		OuterRight,
		OuterLowerRight,
		OuterUpperRight,
		OuterBottom,
		OuterLeft,
		OuterLowerLeft,
		OuterUpperLeft,
		OuterTop
	}

	public enum FitSize
	{
		KeepWidth,
		KeepHeight,
		KeepRatio
	}

	public enum GlassEffectType
	{
		Type1,
		Type2,
		Type3,
		Type4
	}

	public enum Granularity
	{
		CoarseGrained,
		Normal,
		FineGrained
	}

	public enum GridStyle
	{
		Points,
		Lines
	}

	/// <summary>
	/// Each side is its own bit, so Left | Top is 3 and all four sides together are 15. No member
	/// stands for 0.
	/// </summary>
	[System.Flags]
	public enum GroupAnchorStyles
	{
		Left = 1,
		Top = 2,
		Right = 4,
		Bottom = 8
	}

	public enum GroupRotation
	{
		IgnoreRotation,
		FerrisWheel,
		RotateChildren
	}

	public enum HandlesStyle
	{
		Invisible,
		SquareHandles,
		DashFrame,
		HatchFrame,
		HatchHandles,
		HatchHandles2,
		HatchHandles3,
		MoveOnly,
		EasyMove,
		SquareHandles2,
		Custom,
		InvisibleMove,
		RoundAndSquare,
		RoundAndSquare2
	}

	public enum HitTestPriority
	{
		ZOrder,
		NodesBeforeLinks
	}

	public enum HitTestResult
	{
		Nothing,
		ScrollBar,
		CollapseButton
	}

	public enum HyperLinkStyle
	{
		None,
		Text,
		Shape,
		ShapeAndText
	}

	public enum LinkCrossings
	{
		Straight,
		Arcs,
		Cut
	}

	public enum LinkShape
	{
		Bezier,
		Polyline,
		Cascading,
		Spline
	}

	public enum LinkTextStyle
	{
		Center,
		Rotate,
		OverLongestSegment,
		Follow,
		MiddleSegment,
		MiddleSegmentRotated
	}

	public enum MarkStyle
	{
		None,
		Cross,
		X,
		Circle,
		Rectangle,
		Custom
	}

	public enum MeasureUnitType
	{
		Logical,
		Device,
		Special
	}

	public enum ModificationStart
	{
		SelectedOnly,
		AutoHandles
	}

	public enum ModifierKeyAction
	{
		None,
		Pan,
		Select,
		OverrideBehavior,
		Magnify,
		ExtendSelection,
		Zoom
	}

	/// <summary>
	/// Members are single bits from 0x100000 up to 0x1000000, but there is no Flags attribute. A
	/// combination such as Left | Right (0x300000) has no named member.
	/// </summary>
	public enum MouseButton
	{
		None = 0,
		Left = 0x100000,
		Right = 0x200000,
		Middle = 0x400000,
		XButton1 = 0x800000,
		XButton2 = 0x1000000
	}

	/// <summary>
	/// Powers of two from 1 to 32, so Pan | Select is 5, and None (0) means no action.
	/// </summary>
	[System.Flags]
	public enum MouseButtonActions
	{
		None = 0,
		Pan = 1,
		Cancel = 2,
		Select = 4,
		Draw = 8,
		Magnify = 16,
		Zoom = 32
	}

	public enum MouseWheelAction
	{
		None,
		Scroll,
		Zoom
	}

	/// <summary>
	/// The Components namespace declares an enum with the same name and members. The two are
	/// distinct types, so passing one as the other needs a cast.
	/// </summary>
	public enum NotifyCollectionChangedAction
	{
		Add,
		Remove,
		Replace,
		Reset
	}

	/// <summary>
	/// Auto is 0 here, unlike the Components Orientation, where Horizontal is 0.
	/// </summary>
	public enum Orientation
	{
		Auto,
		Horizontal,
		Vertical
	}

	public enum PolylineRouting
	{
		UnrestrictedInclined,
		EndSegmentsOrthogonal,
		AllOrthogonal
	}

	public enum Relationship
	{
		OneToMany,
		ManyToOne
	}

	public enum RelativeToLink
	{
		Segment,
		ControlPoint,
		LinkLength
	}

	public enum RelativeToNode
	{
		Edge,
		Corner,
		Center
	}

	public enum RenderTarget
	{
		Display,
		Printer
	}

	/// <summary>
	/// Values after Never are distinct bits, so WhenModified | WhileCreating is 5. Without a Flags
	/// attribute, ToString prints such a combination as a plain number.
	/// </summary>
	public enum RerouteLinks
	{
		Never = 0,
		WhenModified = 1,
		WhenIntersectNode = 2,
		WhileCreating = 4,
		WhileModifying = 8
	}

	public enum RestrictToBounds
	{
		NoRestriction,
		Intersection,
		InsideOnly
	}

	public enum RouteStepKind
	{
		AdvanceRelative,
		AdvanceAbsolute,
		AdvancePreferred,
		AdvanceDest,
		AdvanceRemaining,
		AlignToOrigin,
		AlignToDestination,
		AlignToStart,
		AlignToEnd,
		AlignToFarBorder,
		TurnLeft,
		TurnRight
	}

	internal enum RuntimeDataKey
	{
		LinkCrossings,
		LayoutData,
		ModifiedThroughMaster,
		BranchPoints
	}

	public enum SaveToStringFormat
	{
		Base16,
		Base64,
		Xml,
		CompressedXml
	}

	internal enum ScrollBarDrawElement
	{
		ButtonNormal,
		ButtonHovered,
		ButtonPushed,
		Back,
		BackScroll
	}

	/// <summary>
	/// DontCare is 3, the same bits as Increment | Decrement. HasFlag(Increment) and
	/// HasFlag(Decrement) are therefore both true for DontCare.
	/// </summary>
	[System.Flags]
	internal enum ScrollDirections
	{
		None = 0,
		Increment = 1,
		Decrement = 2,
		DontCare = 3
	}

	public enum SelectionStyle
	{
		SelectionHandles,
		Frame
	}

	public enum ShadowsStyle
	{
		None,
		OneLevel,
		ZOrder
	}

	/// <summary>
	/// Values are explicit. Always is 0 and so is the default, and Selected jumps to 4 with no
	/// member at 3.
	/// </summary>
	public enum ShowAnchors
	{
		Always = 0,
		Never = 1,
		Auto = 2,
		Selected = 4
	}

	public enum SimpleShape
	{
		Rectangle,
		RoundedRectangle
	}

	public enum SnapToAnchor
	{
		OnCreate,
		OnCreateOrModify
	}

	public enum TableConnectionStyle
	{
		Table,
		Rows,
		Both
	}

	public enum TableScrollUI
	{
		Scrollbar,
		ScrollButtons
	}

	public enum TreeViewConnectionStyle
	{
		Node,
		Items
	}

	public enum UnitType
	{
		Percentage,
		Fixed
	}

	/// <summary>
	/// Carries an XmlElementName attribute with a prefixed name. Its only member, Position, is 0.
	/// </summary>
	[XmlElementName("std:View3D")]
	public enum View3D
	{
		Position
	}
}
