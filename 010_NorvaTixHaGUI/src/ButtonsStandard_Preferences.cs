using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ZentaRio.Common;

namespace NorvaTix.HaGUI {
    /// <summary>
    /// Opens project preferences. A click during an active selection only cancels that selection.
    /// </summary>
    internal class ButtonsStandard_Preferences : Button {
		protected override void OnClick() {
			if (mdlHaGUI.g_oSrv != null) {
				//Prevent click and open the dialog //
				if (mdlHaGUI.g_oSrv.SelectSrvActive()) {
					mdlHaGUI.g_oSrv.SelectCancel();
					return;
				}
				mdlHaGUI.FixAttributeBrowserEditingIssue();
				mdlHaGUI.g_oSrv.PrjPreferences();
			}    // End of if (mdlHaGUI.g_oSrv != null) //
		}
    }
}
