/*
 * Map tool that turns a click or a zero-area sketch into a search polygon and passes it to
 * mdlHaUDFSrv.ActivateUDFElm. A mouse-up records the clicked map point and then finishes the
 * sketch. OnSketchCompleteAsync can therefore fall back to buffering that point by a pixel
 * tolerance converted to map units. The last constructed tool is kept statically so other code can
 * change or reset its sketch settings. Deactivation restores the point-sketch defaults.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using ZentaRio.HaMapSrv;
using NorvaTix.HaGUI;

namespace NorvaTix.HaUDFSrv
{
	internal class ToolsUDFSelect : MapTool
	{
		/// <summary>
		/// Holds the last constructed tool; the static helpers do nothing while it is null.
		/// </summary>
		private static ToolsUDFSelect m_oInstance;

		/// <summary>
		/// Set in OnToolMouseUp just before FinishSketchAsync, so it is ready when
		/// OnSketchCompleteAsync needs a fallback point.
		/// </summary>
		private Geometry m_pUpPoint;

		private bool m_shiftDown;

		public ToolsUDFSelect()
		{
			base.Cursor = Cursors.Arrow;
			base.IsSketchTool = true;
			base.SketchType = SketchGeometryType.Point;
			base.SketchOutputMode = SketchOutputMode.Map;
			base.UseSnapping = false;
			m_oInstance = this;
		}

		public static ToolsUDFSelect Instance()
		{
			return m_oInstance;
		}

		public static void ResetSelectTool()
		{
			if (m_oInstance != null)
			{
				m_oInstance.IsSketchTool = true;
				m_oInstance.SketchType = SketchGeometryType.Point;
				m_oInstance.SketchOutputMode = SketchOutputMode.Map;
				m_oInstance.ContextMenuID = "";
				m_oInstance.UseSnapping = false;
			}
		}

		/// <summary>
		/// Returns false when no tool has been constructed yet; otherwise it switches the sketch
		/// shape, output mode and context menu.
		/// </summary>
		public static bool ChangeStetchSettings(SketchGeometryType nSketchType, SketchOutputMode nOutputMode, Cursor pCursor, string sContextMenuID = "")
		{
			if (m_oInstance == null)
			{
				return false;
			}
			m_oInstance.SketchType = nSketchType;
			m_oInstance.SketchOutputMode = nOutputMode;
			m_oInstance.ContextMenuID = sContextMenuID;
			return true;
		}

		protected override Task OnToolActivateAsync(bool active)
		{
			DocWinUDFViewModel.Show();
			return base.OnToolActivateAsync(active);
		}

		protected override Task OnToolDeactivateAsync(bool hasMapViewChanged)
		{
			ResetSelectTool();
			return base.OnToolDeactivateAsync(hasMapViewChanged);
		}

		protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
		{
			return QueuedTask.Run(async () =>
			{
				// Only 2D map views are handled; other viewing modes report the sketch as not
				// completed.
				if (MapView.Active.ViewingMode != ArcGIS.Core.CIM.MapViewingMode.Map)
				{
					return false;
				}
				if (mdlHaGUI.g_oSrv == null)
				{
					return false;
				}
				_ = CHaMapSrv.Instance.AoApp;
				// An empty sketch falls back to the mouse-up point, and a polygon with zero area
				// is replaced by a buffer around its extent center.
				if (geometry == null || geometry.IsEmpty)
				{
					geometry = GetBufferedGeometry(m_pUpPoint as MapPoint);
				}
				else if (geometry is Polygon && ((Polygon)geometry).Area == 0.0)
				{
					geometry = GetBufferedGeometry(((Polygon)geometry).Extent.Center);
				}
				// 15 is the same value as UDFNetworkTypeAll (0xF).
				await mdlHaUDFSrv.ActivateUDFElm(15, geometry);
				return true;
			});
		}

		protected override async void OnToolMouseUp(MapViewMouseButtonEventArgs e)
		{
			// Any exception is swallowed so this async void handler cannot propagate it.
			try
			{
				await QueuedTask.Run(async () =>
				{
					if (MapView.Active.ViewingMode == ArcGIS.Core.CIM.MapViewingMode.Map)
					{
						if (base.SketchType == SketchGeometryType.Point)
						{
							m_pUpPoint = MapView.Active.ClientToMap(e.ClientPoint);
							await FinishSketchAsync();
						}
					}
				});
			}
			catch (Exception ex)
			{
				_ = ex.Message;
			}
		}

		protected override void OnToolKeyDown(MapViewKeyEventArgs k)
		{
			// Marking left Shift as handled is what makes the framework call HandleKeyDownAsync
			// for that key.
			if (k.Key == Key.LeftShift)
			{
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
		}

		protected override Task HandleKeyUpAsync(MapViewKeyEventArgs k)
		{
			m_shiftDown = false;
			return base.HandleKeyUpAsync(k);
		}

		private Geometry GetBufferedGeometry(MapPoint clickPoint)
		{
			if (clickPoint == null || clickPoint.IsEmpty)
			{
				return null;
			}
			IHaApplication aoApp = CHaMapSrv.Instance.AoApp;
			int nTolerancePixels = 10;
			if (aoApp != null)
			{
				nTolerancePixels = aoApp.SearchTolerancePixels;
			}
			// Converts the tolerance from pixels to map units by projecting two client points that
			// many pixels apart horizontally. For example, if 10 pixels span 25 map units, the
			// click is buffered by 25.
			System.Windows.Point point = new System.Windows.Point(nTolerancePixels, 0.0);
			System.Windows.Point point2 = new System.Windows.Point(0.0, 0.0);
			MapPoint mapPoint = MapView.Active.ClientToMap(point);
			MapPoint mapPoint2 = MapView.Active.ClientToMap(point2);
			double rTolerance = Math.Abs(mapPoint.X - mapPoint2.X);
			return GeometryEngine.Instance.Buffer(clickPoint, rTolerance);
		}
	}
}
