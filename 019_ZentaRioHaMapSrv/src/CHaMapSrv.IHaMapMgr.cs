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
      return ZoomToElement(moduleType, tableUid, new List<ulong>() { ID });
    }

    #endregion

    #region Helpers of the interface

    /// <summary>The core's data is ready: the project database is open.</summary>
    private bool CheckData() => CHaXDBSrv.Instance != null && !string.IsNullOrEmpty(CHaPrjSrv.GetPrjDBPath());

    /// <summary>A map session exists: the focus map.</summary>
    private bool CheckMap() => GetAoFocusMap() != null;

    /// <summary>Redraws the element layers of the open map, so layers a client added show their fields.</summary>
    private void UpdateFieldSetsOnOpenMaps() => RefreshLayers();

    /// <summary>The canvas is the active map view.</summary>
    private bool InitCanvas() => ArcGIS.Desktop.Mapping.MapView.Active != null;

    private void UninitCanvas() => ClearEventGeometry();

    /// <summary>Reports come from the output service.</summary>
    private bool InitReport() => m_oSrvOutput != null;

    private void UninitReport() => CHaOutputControl.Instance?.ResetForm();

    /// <summary>Scripts run through the host's commands, which need no setup.</summary>
    private bool InitScript() => true;

    private void UninitScript() { }

    /// <summary>Handles of the shared geodatabase: non-zero once the project's map is open (input) or an output is loaded.</summary>
    private IntPtr GetSEConnInputOK() => IsMapPrjReady ? new IntPtr(1) : IntPtr.Zero;

    private IntPtr GetSEConnOutput() => m_oSrvOutput != null && m_oSrvOutput.m_nActiveOutputIndex >= 0 ? new IntPtr(1) : IntPtr.Zero;

    private string GetXdbName() => System.IO.Path.GetFileName(CHaPrjSrv.GetPrjMapPath());

    private string GetXdbPath() => CHaPrjSrv.GetPrjMapPath();

    private string GetTempDir() => System.IO.Path.GetTempPath();

    /// <summary>Locks (read-only) or unlocks the visible feature layers of the focus map, annotation layers aside.</summary>
    private bool MapViewLockAttrFields(bool bLock)
    {
      var pMap = GetAoFocusMap();
      if (pMap == null) return false;
      foreach (var pLayer in pMap.GetLayersAsFlattenedList().OfType<ArcGIS.Desktop.Mapping.FeatureLayer>())
        if (pLayer.IsVisible)
          pLayer.SetEditable(!bLock);
      return true;
    }

    private string OnSectionAnalysis() =>
      Hna.Win.DuckControl.RunAndHandleCommand("InfoWorks_SectionAnalysis", "", true) ? "OK" : "Section analysis is not available.";

    /// <summary>
    /// Moves the selected nodes of the node layers to the nearest point of the pipe layer when it
    /// lies within fTol map units. False without a map or a pipe layer.
    /// </summary>
    private bool MapViewSnapSelectedToNearest(float fTol)
    {
      var pMap = GetAoFocusMap();
      if (pMap == null || CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm) is not ArcGIS.Desktop.Mapping.FeatureLayer pPipeLayer)
        return false;
      QueuedTask.Run(() =>
      {
        var pipes = new List<ArcGIS.Core.Geometry.Geometry>();
        using (var cursor = pPipeLayer.GetFeatureClass().Search(null, false))
          while (cursor.MoveNext())
            using (var f = (ArcGIS.Core.Data.Feature)cursor.Current) pipes.Add(f.GetShape());
        var op = new ArcGIS.Desktop.Editing.EditOperation { Name = "Snap selected nodes" };
        for (var nElm = CHaModelBaseSrv.glBaseJctElm; nElm < CHaModelBaseSrv.glBasePipeElm; nElm++)
        {
          if (CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nElm) is not ArcGIS.Desktop.Mapping.FeatureLayer pLayer) continue;
          using var sel = pLayer.GetSelection();
          foreach (var oid in sel.GetObjectIDs())
          {
            using var cur = pLayer.GetFeatureClass().Search(new ArcGIS.Core.Data.QueryFilter { ObjectIDs = new List<long> { oid } }, false);
            if (!cur.MoveNext()) continue;
            using var f = (ArcGIS.Core.Data.Feature)cur.Current;
            var pt = (ArcGIS.Core.Geometry.MapPoint)f.GetShape();
            var best = pipes.Select(g => ArcGIS.Core.Geometry.GeometryEngine.Instance.NearestPoint(g, pt))
                            .Where(r => r != null && r.Distance <= fTol).OrderBy(r => r.Distance).FirstOrDefault();
            if (best != null) op.Modify(pLayer, oid, best.Point);
          }
        }
        return op.IsEmpty || op.Execute();
      });
      return true;
    }

    /// <summary>The analysis runs on the engine's criticality service, which this map service does not hold.</summary>
    private string DisruptedCustomerAnalysis(List<ulong> valves, string zoneName, string tableName) =>
      valves == null || valves.Count == 0 || string.IsNullOrEmpty(zoneName)
        ? "No valves or zone name given."
        : "Disrupted customer analysis is not available.";

    /// <summary>Zooms the focus map to the first nCount features of the element layer tableUid.</summary>
    private async void ZoomTo(CHaModelData.ModuleType moduleType, int tableUid, long[] IDs, int nCount)
    {
      var pMap = GetAoFocusMap();
      if (pMap == null || CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, tableUid) is not ArcGIS.Desktop.Mapping.FeatureLayer pLayer) return;
      var pExtent = await QueuedTask.Run(() =>
      {
        ArcGIS.Core.Geometry.Envelope env = null;
        using var cursor = pLayer.GetFeatureClass().Search(new ArcGIS.Core.Data.QueryFilter { ObjectIDs = IDs.Take(nCount).ToList() }, false);
        while (cursor.MoveNext())
          using (var f = (ArcGIS.Core.Data.Feature)cursor.Current)
            env = env == null ? f.GetShape().Extent : env.Union(f.GetShape().Extent);
        return env;
      });
      if (pExtent != null) await CHaZoom.ZoomToExtent(pExtent, true);
    }

    #endregion
  }
}
