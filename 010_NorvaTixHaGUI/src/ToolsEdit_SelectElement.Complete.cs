using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using System.Threading.Tasks;

namespace NorvaTix.HaGUI
{
  internal partial class ToolsEdit_SelectElement
  {
    /// <summary>
    /// A bare click becomes the search tolerance around the mouse-up point; a dragged rectangle is
    /// taken into map coordinates. While the selection service waits for a pick the shape goes to it
    /// (Shift adds). Otherwise a click activates the element under it and a rectangle selects the
    /// network elements in it, by window or crossing as the selection mode says (Shift adds).
    /// </summary>
    private async Task<bool> CompleteSelectSketchAsync(Geometry geometry)
    {
      if (mdlHaGUI.g_oSrv == null) {
        return false;
      }
      MapView pMapView = MapView.Active;
      bool bClick = geometry == null || geometry.IsEmpty || geometry.Extent.Width == 0 || geometry.Extent.Height == 0;
      // A point sketch (a pick in point mode) is its own mouse-up point.
      MapPoint pClick = geometry is MapPoint p && !p.IsEmpty ? (SketchOutputMode == SketchOutputMode.Screen ? pMapView.ScreenToMap(new System.Windows.Point(p.X, p.Y)) : p) : m_pUpPoint as MapPoint;
      Geometry pGeometry = bClick ? mdlHaGUI.GetBufferedGeometry(pClick) : geometry;
      if (!bClick && SketchOutputMode == SketchOutputMode.Screen) {
        Envelope e = geometry.Extent;
        pGeometry = PolygonBuilderEx.CreatePolygon(EnvelopeBuilderEx.CreateEnvelope(pMapView.ScreenToMap(new System.Windows.Point(e.XMin, e.YMin)),
                                                                                     pMapView.ScreenToMap(new System.Windows.Point(e.XMax, e.YMax))));
      }
      if (pGeometry == null) {
        return false;
      }
      if (mdlHaGUI.g_oSrv.SelectSrvActive()) {
        mdlHaGUI.g_oSrv.SelectMapHitTest(pGeometry, m_shiftDown ? 1 : 0);
        return true;
      }
      if (bClick) {
        return await mdlHaGUI.g_oSrv.ActElmSelect(null, CHaBase.NetworkType.NetworkTypeAll, pGeometry);
      }
      if (!m_shiftDown) {
        pMapView.Map.SetSelection(null);
      }
      foreach (CHaElmProperty oElmProp in CHaModelBaseSrv.Instance.ElmProperties) {
        if (CHaModelBaseSrv.Instance.GetLayerByElmType(pMapView.Map, oElmProp.LayerIndex) is BasicFeatureLayer pLayer && pLayer.IsVisible) {
          await CHaMapSelection.SelectionFeaturesToMap(pLayer, pGeometry);
        }
      }
      return true;
    }
  }
}
