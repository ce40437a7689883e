using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using Obvebex.Common;
using Obvebex.Common.Core;
using System;

namespace ZentaRio.HaMapSrv
{
  public class mdlEditAttribute
  {
    /// <summary>
    /// Allow edit selected features
    /// </summary>
    /// <returns></returns>
    public static async System.Threading.Tasks.Task EditSelection()
    {
      //  Select Elements to edit
      string msg = Properties.Resources.STR_SELECT_THE_DESIRED_ELEMENTS_TO_EDIT;
      CMsgSrv.SysMsg(msg);

      // Select features on element layer
      if (CHaMapSelection.ExcuteHotSelect(IntPtr.Zero,
                                          63,
                                          GlobalEnum.HotSelMode.HS_SelectNew,
                                          false))
      {
        // Populate node and link attribute tables with selected features
        if (await CHaMapSelection.PopulateSelectedCBTables())
        {
          frmAttributeEditor frm = new frmAttributeEditor();
          frm.m_bHaveOutput = CHaMapSrv.Instance.OutputOK();
          frm.m_sNodeCBFile = CHaXDBSrv.Instance.GetTablePath((int)CHaTable.HAT_PointNode);
          frm.m_sLinkCBFile = CHaXDBSrv.Instance.GetTablePath((int)CHaTable.HAT_Pipe);

          // Initiciate the form
          if (await frm.Init())
          {
            // Set the parent for the modal form usind WIndow wrapper
            var helper = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow);
            frm.ShowDialog(new Obvebex.Common.Win32.WindowWrapper(helper.Handle));
          }
        }
      }

      // Clear selection on map
      CHaMapSelection.ResetSelection(true);
    }

    /// <summary>
    /// Allow edit Domain Properties
    /// </summary>
    /// <returns></returns>

    public static async System.Threading.Tasks.Task EditDomain()
    {
      // Without a facility domain there is nothing to edit, so the editor is not opened.
      if (!CHaFacilityDomainSrv.Instance.HasDomain())
      {
        return;
      }

      frmAttributeEditor frm = new frmAttributeEditor();
      frm.m_bHaveOutput = CHaMapSrv.Instance.OutputOK();
      frm.m_sNodeCBFile = CHaXDBSrv.Instance.GetTablePath((int)CHaTable.HAT_FAC);
      frm.m_sLinkCBFile = CHaXDBSrv.Instance.GetTablePath((int)CHaTable.HAT_FacLnk);

      if (await frm.Init())
      {
        // Set the parent for the modal form usind WIndow wrapper
        var helper = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow);
        frm.ShowDialog(new Obvebex.Common.Win32.WindowWrapper(helper.Handle));
      }
    }
  }
}
