/*
 * Map tool that adds a valve at a clicked point. The completed point sketch is handed with the
 * "Valve" layer and code 4 to mdlHaGUI.g_oSrv.EditNetworkAddElm, with the other four arguments
 * empty. A false result starts a fresh sketch so placement can be retried. Either way, the
 * selection is cleared and true is returned.
 */
using System;
using System.Linq;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;

namespace NorvaTix.HaGUI
{
  internal class ToolsEdit_AddValve : MapTool
  {
    public ToolsEdit_AddValve()
    {
      // A point sketch completes on one click, in map output.
      IsSketchTool = true;
      SketchType = SketchGeometryType.Point;
      SketchOutputMode = SketchOutputMode.Map;
    }

    protected override System.Threading.Tasks.Task OnToolActivateAsync(bool active)
    {
      UseSnapping = true;
      Snapping.IsEnabled = true;
      // Edge and intersection snapping let the valve be placed on an existing line or crossing.
      Snapping.SetSnapMode(SnapMode.Edge, true);
      Snapping.SetSnapMode(SnapMode.Intersection, true);
      return base.OnToolActivateAsync(active);
    }

    protected override System.Threading.Tasks.Task<bool> OnSketchCompleteAsync(Geometry geometry)
    {
      return QueuedTask.Run(async () =>
                            {
                              // With no layer named Valve, fl is null, and that null is still
                              // passed to the add call.
                              var fl = MapView.Active.Map.FindLayers("Valve", true).FirstOrDefault() as FeatureLayer;
                              if (await mdlHaGUI.g_oSrv.EditNetworkAddElm(geometry, fl, 4, "", "", "", "") == false) {
                                await StartSketchAsync();
                              }
                              MapView.Active.Map.SetSelection(null);
                              return true;
                            });
    }

    protected override void OnToolMouseUp(MapViewMouseButtonEventArgs e)
    {
      base.OnToolMouseUp(e);
    }
  }
}
