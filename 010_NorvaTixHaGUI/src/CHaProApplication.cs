/*
 * Adapts ArcGIS Pro to the IHaApplication interface that the shared tool code calls. Some members
 * read or drive Pro directly: the active map view, the selected layers, the current tool, the
 * project dirty flag and plug-in commands. The rest return fixed values or do nothing. Each
 * constructor call overwrites the static Instance, so it holds the most recently created object.
 * Pro switches tools asynchronously, so the explicit interface forms of SetCurrentTool and
 * ActivateSelect start that switch without waiting and report true at once.
 */
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Internal.CIM;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using System.Windows.Input;
using System.Windows.Interop;
using Windows.Win32;
using Windows.Win32.Foundation;
using Microsoft.VisualBasic;

namespace NorvaTix.HaGUI
{
    class CHaProApplication : IHaApplication
    {
        public System.Windows.Application m_pApp;
        /// <summary>
        /// Backing value for both tolerance properties; it stays zero until SearchTolerancePixels
        /// is assigned.
        /// </summary>
        private int m_searchTolerancePixels;
        public static CHaProApplication Instance { get; private set; }

        public CHaProApplication(System.Windows.Application pApp)
        {
            Instance = this;
            m_pApp = pApp;
        }
        public bool ChangeSelectStetchSettings(ArcGIS.Desktop.Mapping.SketchGeometryType nSketchType, ArcGIS.Desktop.Mapping.SketchOutputMode nOutputMode, Cursor pCursor, string sContextMenuID = "")
        {
            ToolsEdit_SelectElement.ChangeStetchSettings(nSketchType, nOutputMode, pCursor, sContextMenuID);
            return true;
        }
        /// <summary>
        /// Returns the map of the active view, or else the map of the first map pane found among
        /// the open panes. It is null when no pane has a map view with a map.
        /// </summary>
        public ArcGIS.Desktop.Mapping.Map FocusMap
         {
            get
            {
                // 优先使用当前激活的 MapView
                if (MapView.Active != null)
                {
                    return MapView.Active.Map;
                }

                // Fallback: 从所有面板中查找第一个 MapPane
                var mapPane = FrameworkApplication.Panes
                    .OfType<IMapPane>()
                    .FirstOrDefault();

                if (mapPane == null || mapPane.MapView == null || mapPane.MapView.Map == null)
                {
                    return null;
                }

                return mapPane.MapView.Map;
            }
         }
        /// <summary>
        /// Returns the first FeatureLayer among the layers selected in the active view, in the
        /// order Pro returns them. Other layer kinds are skipped, so the result is null when none
        /// of the selection is a feature layer.
        /// </summary>
        public ArcGIS.Desktop.Mapping.Layer SelectedLayer
        {
            get
            {
                // 获取所有选中的 layer，类型转换为 FeatureLayer，返回第一个
                return MapView.Active.GetSelectedLayers()
                               .OfType<FeatureLayer>()
                               .FirstOrDefault();
            }
        }
        /// <summary>
        /// Returns the raw field, so it reads 0 before any assignment even though
        /// SearchTolerancePixels then reports 3.
        /// </summary>
        public double SearchTolerance
        {
            get { return m_searchTolerancePixels; }
        }

        public int SearchTolerancePixels
        {
            get
            {
                // Zero or negative values fall back to 3 pixels; for example, after setting -2 the
                // getter returns 3.
                if (m_searchTolerancePixels > 0)
                    return m_searchTolerancePixels;
                return 3;
            }
            set { m_searchTolerancePixels = value; }
        }

        public MapPoint CurrentLocation
        {
            get
            {
                return null;
            }
        }
        public void SetDirty()
        {
            // With no project open there is nothing to mark as modified.
            if (Project.Current == null)
                return;

            Project.Current.SetDirty(true);
        }
        public bool RelativePaths
        {
            get
            {

                return true;
            }
            set
            {
            }
        }
        public void RefreshContentsView(object item) { }
        public void OpenDocument(string path)
        {
        }
        public Symbol OpenSymbolSelector(Symbol pSym, IntPtr hWnd)
        {
            return null;
        }
        public bool IsWindowSelectEx()
        {
            return false;
        }
        public void OpenMxdDocument(string path)
        {
        }

        public void UpdateContents()
        {
        }
        public bool GetBreakArray(ArcGIS.Core.Data.Table pTable, string sField, ref double[] rBreaks, int nBreakCount, int nClassifyType, bool bDoModal)
        {
            return false;
        }
        public SpatialReference GetSpatialReference(SpatialReference pSpecifySpatialRef, IntPtr hwnd)
        {
            return null;
        }
        public void DockCommandBar(string sProgID)
        {
        }
        public async Task<bool> SetCurrentTool(string sToolName)
        {
            // Awaits Pro's tool switch; the method returns true once that awaited call completes.
            await FrameworkApplication.SetCurrentToolAsync(sToolName);
            return true;
        }
        public object CurrentTool
        {
            get
            {
                return FrameworkApplication.ActiveTool;
            }
        }
        public IntPtr hWnd
        {
            get
            {
                // WindowInteropHelper gives the Win32 handle of the main WPF window, which is
                // IntPtr.Zero while that window has no native window yet.
                return new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
            }
        }
        public bool IsSelectTool()
        {
            return true;
        }
        public async Task<bool> ActivateSelect()
        {
            // Same tool switch as SetCurrentTool, fixed to this add-in's select-element tool ID.
            await FrameworkApplication.SetCurrentToolAsync("NorvaTix_HaGUI_ToolsEdit_SelectElement");
            return true;
        }
        public int GetMapBackColor()
        {
            // VB RGB packs red + green*256 + blue*65536, so white gives 16777215.
            return Information.RGB(255, 255, 255);
        }
        public void EditLayerAttribute(Layer pLayer)
        {
        }
        public object SetMouseCursor(int CursorID)
        {
            return null;
        }
        /// <summary>
        /// Looks the UID up as a Pro plug-in. A result that is not found, is not an ICommand or
        /// cannot run now yields false. SubType is not used.
        /// </summary>
        public bool ExecuteCommand(string UID, int SubType)
        {
            // 将 UID 转换为对应的插件/命令（这里假设 UID 是 Add-in 的 ID）
            var cmd = FrameworkApplication.GetPlugInWrapper(UID, true) as System.Windows.Input.ICommand;
            if (cmd != null && cmd.CanExecute(null))
            {
                cmd.Execute(null);
                return true;
            }
            return false;
        }
        public void RefreshCommand(string UID, int SubType)
        {
        }
        public void Elevation2Slope()
        { }

        /// <summary>
        /// In this explicit interface form the task is discarded, so true is returned before the
        /// switch finishes and any failure of that task is not seen here.
        /// </summary>
        bool IHaApplication.SetCurrentTool(string sUID)
        {
            _ = SetCurrentTool(sUID);
            return true;
        }

        bool IHaApplication.ActivateSelect()
        {
            _ = ActivateSelect();
            return true;
        }

    }
}
