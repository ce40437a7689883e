using System;

namespace Obvebex.MindFusion.Common.WinForms;
/// <summary>
/// Defines the interface that should be implemented by the observed classes
/// in the application. This allows the Zoom pane class to set the zoom level
/// and observe changes to it.
/// </summary>
public interface IZoomTarget
{
	/// <summary>
	/// This event is raised whenever the zoom level in the observed class is changed.
	/// </summary>
	event EventHandler ZoomLevelChanged;

	/// <summary>
	/// Separate from ZoomLevelChanged, so a listener tracking scroll position must subscribe here
	/// too.
	/// </summary>
	event EventHandler ViewChanged;

	/// <summary>
	/// Sets the zoom level of the observed class.
	/// </summary>
	void SetZoomLevel(float zoom);

	/// <summary>
	/// Gets the current zoom level in the observed class.
	/// </summary>
	float GetZoomLevel();

	/// <summary>
	/// The scroll setters and getters come in pairs, so a zoom panel can read and restore the view
	/// position on each axis.
	/// </summary>
	void SetScrollX(float scrollX);

	float GetScrollX();

	void SetScrollY(float scrollY);

	float GetScrollY();

	/// <summary>
	/// Gets or sets whether the target is drawing.
	/// </summary>
	bool IsDrawing { get; set; }
}
