/*
 * Option enums, delegates and interfaces for the Components namespace. IComponentHost supplies a
 * component's invalidation, clipboard, measuring graphics, timers, effects and focus. StartTimer
 * returns an object handle that StopTimer takes back.
 */
using System;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming.Components
{
	public enum ButtonState
	{
		Normal,
		Hovered,
		Pressed
	}

	public enum ButtonType
	{
		Normal,
		Repeat
	}

	internal delegate void ComponentOperation(ComponentBase component);

	public enum HorizontalAlignment
	{
		Left,
		Center,
		Right,
		Stretch
	}

	public interface IAddChild
	{
		void AddChild(object child);
	}

	public interface IComponentHost
	{
		void Invalidate();
		void Invalidate(RectangleF bounds);
		void InvalidateLayout();
		void InvalidateLayout(ComponentBase component);
		object GetClipboard(ComponentBase source, Type dataType);
		void SetClipboard(ComponentBase source, object data);
		Obvebex.MindFusion.Drawing.IGraphics CreateMeasureGraphics();
		object StartTimer(int interval, EventHandler handler);
		void StopTimer(object timer);
		void ApplyEffects(ComponentBase component, object parameters, object phase);
		ComponentBase FocusedComponent { get; set; }
		RectangleF Bounds { get; }
	}

	/// <summary>
	/// Each visit has two calls, EnterVisit and LeaveVisit. EnterVisit returns a bool to its
	/// caller.
	/// </summary>
	internal interface IComponentVisitor
	{
		bool EnterVisit(ComponentBase component);
		void LeaveVisit(ComponentBase component);
	}

	public interface ITypeResolver
	{
		Type ResolveType(string name);
	}

	public enum LengthType
	{
		Absolute,
		Auto,
		Relative
	}

	public enum NotifyCollectionChangedAction
	{
		Add,
		Remove,
		Replace,
		Reset
	}

	/// <summary>
	/// Horizontal is 0 here. The Diagramming namespace's Orientation puts Auto at 0 and Horizontal
	/// at 1, so casting between the two by number mismatches them.
	/// </summary>
	public enum Orientation
	{
		Horizontal,
		Vertical
	}

	internal delegate bool Predicate(ComponentBase component, object param);

	public enum SliderType
	{
		SingleValue,
		Range
	}

	public enum TextWrapping
	{
		None,
		Character,
		Word
	}

	public enum VerticalAlignment
	{
		Top,
		Center,
		Bottom,
		Stretch
	}
}
