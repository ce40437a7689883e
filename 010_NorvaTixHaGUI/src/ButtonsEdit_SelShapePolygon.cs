using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using ZentaRio.HaMapSrv;

namespace NorvaTix.HaGUI {
	/// <summary>
	/// Polygon half of the radio pair with the rectangle button. The ID string it clears must match
	/// the rectangle button's ID.
	/// </summary>
	internal class ButtonsEdit_SelShapePolygon : Button {
		protected override void OnClick() {
			// Uncheck the radio button for rectangle
			IPlugInWrapper p_oModSelType = FrameworkApplication.GetPlugInWrapper(
				"NorvaTix_HaGUI_ButtonsEdit_SelShapeRectangle", true);
			p_oModSelType.Checked = false;
			IsChecked = true;

			// Set the global variable
			CHaMapSrv.Instance.SelectShape = 1;

			// Change the sketch type for the collecting tool
			ToolsDomainFacility_Common p_oSelTool = FrameworkApplication.ActiveTool as ToolsDomainFacility_Common;
			// When any other tool is active, only the stored shape value changes.
			if (p_oSelTool != null) {
				p_oSelTool.ChangeSketchSettings(SketchGeometryType.Polygon);
			}
		}
	}
}
