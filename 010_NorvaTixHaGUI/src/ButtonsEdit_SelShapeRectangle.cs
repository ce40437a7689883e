using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using ZentaRio.HaMapSrv;

namespace NorvaTix.HaGUI {
	/// <summary>
	/// Rectangle half of a two-button radio pair with the polygon button. Each clears the other by
	/// its plug-in ID.
	/// </summary>
	internal class ButtonsEdit_SelShapeRectangle : Button {
		protected override void OnClick() {
			// Uncheck the radio button for polygon
			IPlugInWrapper p_oModSelType = FrameworkApplication.GetPlugInWrapper(
				"NorvaTix_HaGUI_ButtonsEdit_SelShapePolygon", true);
			p_oModSelType.Checked = false;
			IsChecked = true;

			// Set the global variable
			CHaMapSrv.Instance.SelectShape = 0;

			// Change the sketch type for the collecting tool
			ToolsDomainFacility_Common p_oSelTool = FrameworkApplication.ActiveTool as ToolsDomainFacility_Common;
			// The sketch is changed only when the active tool is the collecting tool. Otherwise
			// the shape is kept for the next time that tool starts.
			if (p_oSelTool != null) {
				p_oSelTool.ChangeSketchSettings(SketchGeometryType.Rectangle);
			}
		}
	}
}
