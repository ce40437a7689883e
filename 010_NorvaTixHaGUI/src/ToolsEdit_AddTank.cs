/*
 * Map tool that adds a tank at a clicked point. When the sketch completes, the point, the "Tank"
 * layer and code 1 are sent to mdlHaGUI.g_oSrv.EditNetworkAddElm, with the other four arguments
 * empty. If the call reports false, sketching restarts for a new click. The selection is then
 * cleared and completion returns true.
 */
using System;
using System.Linq;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

namespace NorvaTix.HaGUI
{
  internal class ToolsEdit_AddTank : MapTool
  {
    public ToolsEdit_AddTank()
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
      // Edge and intersection snapping let the tank point land on lines or their crossings.
      Snapping.SetSnapMode(SnapMode.Edge, true);
      Snapping.SetSnapMode(SnapMode.Intersection, true);
      return base.OnToolActivateAsync(active);
    }

    protected override System.Threading.Tasks.Task<bool> OnSketchCompleteAsync(Geometry geometry)
    {
      return QueuedTask.Run(async () =>
                            {
                              // When the map has no Tank layer, fl is null and still goes to
                              // EditNetworkAddElm.
                              var fl = MapView.Active.Map.FindLayers("Tank", true).FirstOrDefault() as FeatureLayer;
                              if (await mdlHaGUI.g_oSrv.EditNetworkAddElm(geometry, fl, 1, "", "", "", "") == false) {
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
