/*
 * Map tool that adds a reservoir at a clicked point. The completed point sketch, the "Reservoir"
 * layer and code 2 go to mdlHaGUI.g_oSrv.EditNetworkAddElm, with the remaining four arguments
 * empty. When that call returns false, a new sketch starts so the user can retry. The selection is
 * cleared and true is returned whatever the result.
 */
using System;
using System.Linq;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

namespace NorvaTix.HaGUI
{
  internal class ToolsEdit_AddReservoir : MapTool
  {
    public ToolsEdit_AddReservoir()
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
      // Snapping to edges and intersections lets the click land on existing features.
      Snapping.SetSnapMode(SnapMode.Edge, true);
      Snapping.SetSnapMode(SnapMode.Intersection, true);
      return base.OnToolActivateAsync(active);
    }

    protected override System.Threading.Tasks.Task<bool> OnSketchCompleteAsync(Geometry geometry)
    {
      return QueuedTask.Run(async () =>
                            {
                              // If no Reservoir layer is found, fl is null and is passed on as is.
                              var fl = MapView.Active.Map.FindLayers("Reservoir", true).FirstOrDefault() as FeatureLayer;
                              if (await mdlHaGUI.g_oSrv.EditNetworkAddElm(geometry, fl, 2, "", "", "", "") == false) {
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
