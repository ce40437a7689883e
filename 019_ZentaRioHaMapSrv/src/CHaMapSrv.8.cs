using ArcGIS.Desktop.Framework.Threading.Tasks;
using Obvebex.Common.Core;
using System;
using System.Collections.Generic;

namespace ZentaRio.HaMapSrv
{
  public partial class CHaMapSrv : IHaMapMgr
  {
    #region Implementation of Interface

    /// <summary>
    /// Each failed step undoes the steps that succeeded before it, in reverse order, so a false
    /// result leaves nothing initialized.
    /// </summary>
    public bool Init()
    {
      //  Check the data and map format between core and its client
      if (this.CheckData() == false)
      {
        // If data checking fail, unlock all the tables and shutdown the core
        return false;
      }

      //  Check the map session
      if (this.CheckMap() == false)
      {
        return false;
      }

      // Update field sets on all open maps, we should do it here, because the new layers may added by core client
      this.UpdateFieldSetsOnOpenMaps();

      //  Setup the Canvas and Page
      if (this.InitCanvas() == false)
      {
        CMsgSrv.SrvMsg("Error! Fail to initialize Canvas.");
        return false;
      }

      //  Initialize the Report Manager
      if (this.InitReport() == false)
      {
        this.UninitCanvas();
        return false;
      }

      //  Initialize the Script Manager
      if (this.InitScript() == false)
      {
        this.UninitReport();
        this.UninitCanvas();
        return false;
      }

      return true;
    }

    /// <summary>
    /// Shutdown goes in the reverse order of Init.
    /// </summary>
    public void Destroy()
    {
      //  Uninitial the Script Manager
      this.UninitScript();

      //  Uninitial the Report Manager
      this.UninitReport();

      //  Uninitial the Canvas and Page
      this.UninitCanvas();
    }

    public bool IsMapMgr()
    {
      return true;
    }

    public bool IsServer()
    {
      return true;
    }

    /// <summary>
    /// Returns true if the map server currently has the shared geodatabase opened in input mode
    /// </summary>
    /// <returns></returns>
    public bool HaveInput()
    {
      if (this.GetSEConnInputOK() != IntPtr.Zero)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns true if the map server currently has the shared geodatabase opened in output mode
    /// </summary>
    /// <returns></returns>
    public bool HaveOutput()
    {
      if (this.GetSEConnOutput() != IntPtr.Zero)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns true if the map server currently has the shared geodatabase opened in output mode
    /// and the output connection has no error.
    /// </summary>
    /// <returns></returns>
    public bool OutputOK()
    {
      // This uses a separate check from HaveOutput, so OutputOK can be false while HaveOutput is
      // true.
      if (this.GetSEConnOutputOK() != IntPtr.Zero)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the name of the shared Geodatabase
    /// </summary>
    /// <returns></returns>
    public string XdbName()
    {
      return this.GetXdbName();
    }

    /// <summary>
    /// Returns the path of the shared Geodatabase
    /// </summary>
    /// <returns></returns>
    public string XdbPath()
    {
      return this.GetXdbPath();
    }

    public string MapDate()
    {
      return string.Empty;
    }

    public string DefaultMap()
    {
      return string.Empty;
    }

    /// <summary>
    ///  Returns the path of the directory where temporary files can be copied and read.
    /// </summary>
    /// <returns></returns>
    public string TempDir()
    {
      return this.GetTempDir();
    }

    /// <summary>
    /// Lock or Unlock attributes protections on visible layers in active map except annotation layers
    /// </summary>
    /// <param name="bLock"></param>
    /// <returns></returns>
    public bool LockAttrFields(bool bLock)
    {
      return this.MapViewLockAttrFields(bLock);
    }

    public bool EditAttrFields()
    {
      return false;
    }

    public bool EditColorScaling()
    {
      return Hna.Win.DuckControl.RunAndHandleCommand("InfoWorks_Map_ColorScaling",
                                                "",
                                                true);
    }

    public bool EditEnergyCharge()
    {
      return Hna.Win.DuckControl.RunAndHandleCommand("InfoWorks_Map_EnergyCharge",
                                                "",
                                                true);
    }

    public bool EditLabelField()
    {
      return Hna.Win.DuckControl.RunAndHandleCommand("InfoWorks_Map_LabelField",
                                                "",
                                                true);
    }

    public bool ResetColorRamp()
    {
      return false;
    }

    public bool EditSelectedOnLayer()
    {
      return Hna.Win.DuckControl.RunAndHandleCommand("InfoWorks_EditAttribute",
                                                    "",
                                                    true);
    }

    public bool SelectSCADA()
    {
      return Hna.Win.DuckControl.RunAndHandleCommand("InfoWorks_Map_SelectSCADA",
                                                    "",
                                                    true);
    }

    public bool ShowElemInWorkspace()
    {
      return Hna.Win.DuckControl.RunAndHandleCommand("InfoWorks_ToggleActiveLayers",
                                                    "",
                                                    true);
    }

    public bool UpdateSymbology()
    {
      return Hna.Win.DuckControl.RunAndHandleCommand("InfoWorks_EditElementSettings",
                                                    "",
                                                    true);
    }

    public bool UpdateLabels()
    {
      return Hna.Win.DuckControl.RunAndHandleCommand("InfoWorks_EditElementSettings",
                                                    "",
                                                    true);
    }

    public string RunSectionAnalysis()
    {
      return this.OnSectionAnalysis();
    }

    /// <summary>
    /// Moves selected nodes on a given layer at most fTol M (megapixels) to the nearest link.
    /// </summary>
    /// <param name="fTol">The distance tolerance, in megapixels</param>
    /// <returns></returns>
    public bool SnapSelectedToNearest(float fTol)
    {
      return this.MapViewSnapSelectedToNearest(fTol);
    }

    /// <summary>
    /// Run the disrupted customer analysis
    /// </summary>
    /// <param name="valves">The valve ids</param>
    /// <param name="zoneName">The name of the disrupted customer zone</param>
    /// <returns>If success, returns "OK" and tableName, otherwise error message</returns>
    public string RunDisruptedCustomerAnalysis(List<ulong> valves, string zoneName, string tableName)
    {
      return this.DisruptedCustomerAnalysis(valves, zoneName, tableName);
    }

    /// <summary>
    /// Zooms to element in the geodatabase
    /// </summary>
    /// <param name="moduleType"></param>
    /// <param name="tableUid"></param>
    /// <param name="IDs"></param>
    /// <returns></returns>
    public bool ZoomToElement(CHaModelData.ModuleType moduleType,
                              int tableUid,
                              List<ulong> IDs)
    {
      // Returns false for a null or empty list; otherwise it returns true whatever the zoom does.
      if (IDs == null || IDs.Count == 0)
      {
        return false;
      }

      List<long> lIDs = new List<long>();
      foreach (ulong ID in IDs)
      {
        // IDs above long.MaxValue become negative in this unchecked conversion.
        lIDs.Add((long)ID);
      }

      this.ZoomTo(moduleType,
                  tableUid,
                  lIDs.ToArray(),
                  lIDs.Count);

      return true;
    }

    /// <summary>
    /// Zooms to the specified element
    /// </summary>
    public bool ZoomTo(CHaModelData.ModuleType moduleType, int tableUid, ulong ID)
    {
      // Wraps the single ID in a list so it goes through the list overload and its empty check.
      return ZoomTo(moduleType, tableUid, new List<ulong>() { ID });
    }

    #endregion
  }
}
