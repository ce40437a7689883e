/*
 * Contracts for views with resolution, shadow and emboss generation, item creation and binary
 * persistence, link routing, unit conversion, property access, in-place text editing and
 * scrolling. IDiagramView extends IResolution, so every view also reports DpiX and DpiY.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Obvebex.MindFusion.Diagramming
{
	public interface IDiagramView : IResolution
	{
		Diagram Diagram { get; }
		void ZoomToRect(RectangleF rect, bool centered);
	}

	public interface IEffectsProvider
	{
		Bitmap GenerateShadow(Diagram diagram, GraphicsPath path, int dispersion, Obvebex.MindFusion.Drawing.Brush brush);
		Bitmap GenerateEmboss(Diagram diagram, GraphicsPath path);
	}

	/// <summary>
	/// Items can be created from an integer class id or a class name, and both overloads return
	/// IPersists. TypeTable and ClsidTable are untyped Hashtables, so their lookups need casts.
	/// </summary>
	public interface IItemFactory
	{
		IPersists CreateItem(int clsId);
		IPersists CreateItem(string itemClass);
		event System.EventHandler<InstantiateItemEventArgs> InstantiateItem;
		Hashtable TypeTable { get; }
		Hashtable ClsidTable { get; }
	}

	/// <summary>
	/// RouteLink returns a bool for a single link. RouteLinks takes a collection and returns a
	/// DiagramLinkCollection. Diagram has a setter, so a router's diagram can be assigned.
	/// </summary>
	public interface ILinkRouter
	{
		bool RouteLink(DiagramLink link, ConnectionPoint originConnection, ConnectionPoint destinationConnection, bool nowCreating);
		DiagramLinkCollection RouteLinks(DiagramLinkCollection links);
		Diagram Diagram { get; set; }
	}

	/// <summary>
	/// Conversion goes both ways, and each direction has a matching Can check. Axis passes X or Y,
	/// and param carries untyped extra data.
	/// </summary>
	public interface IMeasureUnitConverter
	{
		bool CanConvertTo(MeasureUnit sourceUnit, MeasureUnit targetUnit);
		double ConvertTo(MeasureUnit sourceUnit, MeasureUnit targetUnit, double value, Axis axis, object param);
		bool CanConvertFrom(MeasureUnit targetUnit, MeasureUnit sourceUnit);
		double ConvertFrom(MeasureUnit targetUnit, MeasureUnit sourceUnit, double value, Axis axis, object param);
	}

	internal interface INotifyCollectionChanged
	{
		event System.EventHandler<NotifyCollectionChangedEventArgs> CollectionChanged;
	}

	/// <summary>
	/// SaveTo and LoadFrom must write and read the same values in the same order, because a
	/// BinaryReader stream holds no field names.
	/// </summary>
	public interface IPersists
	{
		int GetClassId();
		void SaveTo(BinaryWriter writer, PersistContext ctx);
		void LoadFrom(BinaryReader reader, PersistContext ctx);
		void SetReference(int refId, object obj, PersistContext ctx);
	}

	/// <summary>
	/// EditorBrowsable(Never) hides this interface from IntelliSense. HasValue and Unset let a
	/// property report, and return to, having no value.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IProperty
	{
		object GetValue();
		void SetValue(object value);
		void Unset();
		string Name { get; }
		bool HasValue { get; }
	}

	public interface IResolution
	{
		double DpiX { get; }
		double DpiY { get; }
	}

	public interface InplaceEditable
	{
		string GetTextToEdit();
		void SetEditedText(string newText);
		RectangleF GetEditRect(DiagramItem item, PointF mousePosition);
	}

	/// <summary>
	/// The bool vertical argument picks the vertical (true) or horizontal (false) scroll bar.
	/// CreateScrollCommand returns a Command, which has Undo and Redo.
	/// </summary>
	public interface Scrollable
	{
		float GetScrollbarMaximum(bool vertical);
		float GetScrollbarLargeChange(bool vertical);
		bool IntegralScrollMode();
		Obvebex.MindFusion.Diagramming.Commands.Command CreateScrollCommand();
		SimpleShape GetShape();
		void UpdateScrollPosition(float newValue, bool vertical);
	}
}
