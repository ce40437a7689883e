/*
 * Map tool that selects with a rectangle sketch drawn in screen coordinates. It keeps a static
 * reference to its latest instance so other code can change the sketch type, output mode and
 * context menu, and ResetSelectTool restores the rectangle defaults on deactivation. In a 2D map
 * view, a mouse up during a rectangle sketch records the map point and forces completion, which
 * runs CompleteSelectSketchAsync on the queued thread. Enter and Escape key-ups call SelectReturn
 * or SelectCancel on mdlHaGUI.g_oSrv while its select service is active.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.ProUI;

namespace NorvaTix.HaGUI
{
  internal partial class ToolsEdit_SelectElement : MapTool
  {
    /// <summary>
    /// Set by each constructor call, so it refers to the most recent tool. While it is null, the
    /// static helpers return early.
    /// </summary>
    private static ToolsEdit_SelectElement m_oInstance;
    /// <summary>
    /// Map location of the last mouse up in rectangle mode, captured before the sketch is finished.
    /// </summary>
    private Geometry m_pUpPoint;
    /// <summary>
    /// Set by HandleKeyDownAsync and cleared by HandleKeyUpAsync, for whichever key reached them.
    /// </summary>
    bool m_shiftDown;

    public ToolsEdit_SelectElement()
    {
      Cursor = Cursors.Arrow;
      IsSketchTool = true;
      SketchType = SketchGeometryType.Rectangle;
      SketchOutputMode = SketchOutputMode.Screen;
      UseSnapping = false;

      m_oInstance = this;
    }

    public static ToolsEdit_SelectElement Instance()
    {
      return m_oInstance;
    }

    public static void ResetSelectTool()
    {
      if (m_oInstance == null) {
        return;
      }
      m_oInstance.IsSketchTool = true;
      m_oInstance.SketchType = SketchGeometryType.Rectangle;
      m_oInstance.SketchOutputMode = SketchOutputMode.Screen;
      m_oInstance.ContextMenuID = "";
      m_oInstance.UseSnapping = false;
    }

    /// <summary>
    /// Returns false when no instance exists. Unlike ResetSelectTool, it leaves IsSketchTool and
    /// UseSnapping unchanged.
    /// </summary>
    public static bool ChangeStetchSettings(SketchGeometryType nSketchType, SketchOutputMode nOutputMode, Cursor pCursor,
                                            string sContextMenuID = "")
    {
      if (m_oInstance == null) {
        return false;
      }
      m_oInstance.SketchType = nSketchType;
      m_oInstance.SketchOutputMode = nOutputMode;
      m_oInstance.ContextMenuID = sContextMenuID;
      return true;
    }

    protected override Task OnToolActivateAsync(bool active)
    {
      DocWinAttrBrowserViewModel.Show();
      return base.OnToolActivateAsync(active);
    }

    protected override Task OnToolDeactivateAsync(bool hasMapViewChanged)
    {
      // Restores the rectangle defaults so settings changed through ChangeStetchSettings do not
      // carry over to the next activation.
      ResetSelectTool();
      return base.OnToolDeactivateAsync(hasMapViewChanged);
    }

    protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
    {
      return QueuedTask.Run(() => CompleteSelectSketchAsync(geometry));
    }

    protected override async void OnToolMouseUp(MapViewMouseButtonEventArgs e)
    {
      await QueuedTask.Run(async () =>
                           {
                             // Only 2D map views are handled; in other viewing modes nothing
                             // happens.
                             if (MapView.Active.ViewingMode != MapViewingMode.Map) {
                               return;
                             }

                             // For other sketch types set through ChangeStetchSettings, a mouse up
                             // does not force completion.
                             if (SketchType == SketchGeometryType.Rectangle) {
                               m_pUpPoint = MapView.Active.ClientToMap(e.ClientPoint);
                               await FinishSketchAsync();
                             }
                           });
    }

    protected override void OnToolKeyDown(MapViewKeyEventArgs k)
    {
      // Marking left Shift as handled routes it to HandleKeyDownAsync and HandleKeyUpAsync.
      if (k.Key == Key.LeftShift) {
        k.Handled = true;
      }
    }

    protected override Task HandleKeyDownAsync(MapViewKeyEventArgs k)
    {
      m_shiftDown = true;
      return base.HandleKeyDownAsync(k);
    }

    protected override void OnToolKeyUp(MapViewKeyEventArgs k)
    {
      if (k.Key == Key.LeftShift) {
        k.Handled = true;
        return;
      }
      if (k.Key == Key.Enter) {
        // Enter and Escape act only when the service exists and its select service is active;
        // otherwise they are ignored.
        if (mdlHaGUI.g_oSrv != null && mdlHaGUI.g_oSrv.SelectSrvActive()) {
          mdlHaGUI.g_oSrv.SelectReturn();
        }
        return;
      }
      if (k.Key == Key.Escape) {
        if (mdlHaGUI.g_oSrv != null && mdlHaGUI.g_oSrv.SelectSrvActive()) {
          mdlHaGUI.g_oSrv.SelectCancel();
        }
        return;
      }
    }

    protected override Task HandleKeyUpAsync(MapViewKeyEventArgs k)
    {
      m_shiftDown = false;
      return base.HandleKeyUpAsync(k);
    }
  }
}
