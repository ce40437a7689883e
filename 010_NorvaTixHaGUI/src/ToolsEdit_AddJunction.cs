/*
 * Map tool that adds a junction where the user clicks. The completed point sketch is passed, with
 * the "Junction" layer and code 0, to mdlHaGUI.g_oSrv.EditNetworkAddElm. The remaining four
 * arguments are left empty. If that call returns false the sketch restarts so the user can click
 * again. The selection is then cleared and true is returned.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;

namespace NorvaTix.HaGUI
{
  internal class ToolsEdit_AddJunction : MapTool
  {
    public ToolsEdit_AddJunction()
    {
      IsSketchTool = true;
      SketchType = SketchGeometryType.Point;
      SketchOutputMode = SketchOutputMode.Map;
    }

    protected override Task OnToolActivateAsync(bool active)
    {
      UseSnapping = true;
      Snapping.IsEnabled = true;
      // Edge and intersection snapping let the click land on existing lines or where they cross.
      Snapping.SetSnapMode(SnapMode.Edge, true);
      Snapping.SetSnapMode(SnapMode.Intersection, true);
      return base.OnToolActivateAsync(active);
    }

    protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
    {
      return QueuedTask.Run(async () =>
                            {
                              // FirstOrDefault yields null when the map has no layer named
                              // Junction, and that null is passed on.
                              var fl = MapView.Active.Map.FindLayers("Junction", true).FirstOrDefault() as FeatureLayer;
                              if (await mdlHaGUI.g_oSrv.EditNetworkAddElm(geometry, fl, 0, "", "", "", "") == false) {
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
