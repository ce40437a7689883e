/*
 * Map tool that adds a pump at a clicked point. On completion, the point goes, with the "Pump"
 * layer and code 3, to mdlHaGUI.g_oSrv.EditNetworkAddElm, with the other four arguments empty. A
 * false result restarts the sketch for another attempt. In every case the selection is cleared and
 * completion returns true.
 */
using System;
using System.Linq;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;

namespace NorvaTix.HaGUI
{
  internal class ToolsEdit_AddPump : MapTool
  {
    public ToolsEdit_AddPump()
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
      // Turning on edge and intersection snapping lets the pump be placed on a line or crossing.
      Snapping.SetSnapMode(SnapMode.Edge, true);
      Snapping.SetSnapMode(SnapMode.Intersection, true);
      return base.OnToolActivateAsync(active);
    }

    protected override System.Threading.Tasks.Task<bool> OnSketchCompleteAsync(Geometry geometry)
    {
      return QueuedTask.Run(async () =>
                            {
                              // With no layer named Pump in the map, fl is null and is still
                              // handed to EditNetworkAddElm.
                              var fl = MapView.Active.Map.FindLayers("Pump", true).FirstOrDefault() as FeatureLayer;
                              if (await mdlHaGUI.g_oSrv.EditNetworkAddElm(geometry, fl, 3, "", "", "", "") == false) {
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
