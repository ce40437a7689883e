/*
 * Static module for the add-in, holding the shared CHaServices object g_oSrv and the helpers
 * around it. InitApplication starts the engine in this order: LoadAddOnModules locates the INI
 * files and initialises add-on services, then InitVCDlls finds the home directory, adds its bin
 * folder to the process PATH, loads the loader DLL, calls LoadAppDlls, checks that HiHxfSvr.dll
 * was loaded, and finally calls g_oSrv.InitApp. Other helpers switch ArcGIS Pro UI states (project
 * ready, suite ready, has domain), map element-type codes to layer names for each application
 * type, reconnect the message and attribute-browser panes to the service, and convert a pixel
 * search tolerance into a buffered map geometry. Most methods return early when g_oSrv is null.
 */
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.Common.ProUI;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;

using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServiceController;

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace NorvaTix.HaGUI
{
    /// <summary>
    /// Apart from the empty Test method, every member is static, so the class works as a module of
    /// shared state and helper functions.
    /// </summary>
    public class mdlHaGUI
    {
        /// <summary>
        /// 공용으로 사용되는 서비스  정의
        /// </summary>
        public static CHaServices? g_oSrv;
        /// <summary>
        /// Network type codes of the node and link layers (water product).
        /// </summary>
        public enum ODBC_TABLE
        {
            la_node = 31,
            la_link = 32
        }
        /// <summary>
        /// Set by InitVCDlls from LoadDllsEx; zero means the loader DLL could not be loaded.
        /// </summary>
        public static int m_nLoaderDllAddress;

        /// <summary>
        /// 정상적 Dll의 Loading 여부를 판단 
        /// </summary>
        /// <param name="byRc">결과값</param>
        /// <returns></returns>
        public static bool IsHxfBool(byte byRc)
        {
            // Only the value 1 counts as success; 0 or any other byte returns false.
            return byRc == 1;
        }

        /// <summary>
        /// 사용자별   문서 폴더를 얻는다.
        /// </summary>
        /// <returns>폴더명</returns>
        public static string GetAppIniFolder()
        {
            string sFolder = "";

            // A missing variable becomes an empty string, so the result is then a relative
            // "\Lanbevel" path instead of an exception.
            sFolder = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") ?? "";
            // IndexOf + 1 > 0 is the same test as IndexOf >= 0, so a match at position 0 still
            // counts. For example, "C:\Documents and Settings\All Users" gives "...\All
            // Users\Application Data\Lanbevel", while "C:\ProgramData" gives
            // "C:\ProgramData\Lanbevel".
            if (sFolder.IndexOf("All Users") + 1 > 0)
            {
                sFolder = sFolder + @"\Application Data\" + "Lanbevel";
            }
            else
            {
                sFolder = sFolder + @"\" + "Lanbevel";
            }
            return sFolder;
        }

        /// <summary>
        /// 응용프로그램의 COMMON 파일 경로를 구한다.
        /// </summary>
        /// <returns></returns>
        public static string GetCommonFileFolder()
        {
            // Concatenating a null variable yields an empty string, so a missing
            // COMMONPROGRAMFILES gives just "\MWH Soft Shared".
            return Environment.GetEnvironmentVariable("commonprogramfiles") + @"\MWH Soft Shared";
        }

        /// <summary>
        /// 최근에 사용한 문서의 파일이름을 구한다.
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentDocFile()
        {
            return Project.Current.URI;
        }

        /// <summary>
        ///  현재의 응용프로그램을 판단하여  설정 화일등을 로드하도록 지시한다.
        /// </summary>
        /// <returns></returns>
        public static bool LoadAddOnModules(GlobalEnum.ApplicationType nAppType)
        {
            string sInifile = "";
            string sInifileSys = "";

            // Any type other than HYDROXYPRO or HYDROMODSWMM, including HYDROENGINE, falls through
            // to the INFOSW pair.
            if (nAppType == GlobalEnum.ApplicationType.HYDROXYPRO_TYPE)
            {
                sInifile   = "INFOWRPR.ini";
                sInifileSys = "INFOWRPRSYS.ini";
            }
            else if (nAppType == GlobalEnum.ApplicationType.HYDROMODSWMM_TYPE)
            {
                sInifile   = "INFOSM.ini";
                sInifileSys = "INFOSMSYS.ini";
            }
            else
            {
                sInifile   = "INFOSW.ini";
                sInifileSys = "INFOSWSYS.ini";
            }

            string sHome = "";
            string sSetFile = "";

            CHaWinAPI haWinAPI = new CHaWinAPI();

            string sInitFile = GetAppIniFolder() + @"\" + sInifile;

            // Home is looked up first in the INI file under the app-data folder, then under the
            // bare file name; an empty result at both places aborts with a message and false.
            if (haWinAPI.FileExists(sInitFile))
            {
                sHome = haWinAPI.GetIniStr(sInitFile, "General", "Home", 1024, "");
            }
            if (sHome.Length < 1)
            {
                sHome = haWinAPI.GetIniStr(sInifile, "General", "Home", 1024, "");
            }
            if (sHome.Length < 1)
            {
                System.Windows.MessageBox.Show("Could not locate home directory.", "GarsaLor Pro");
                return false;
            }

            // The system INI is taken from the app-data folder if it exists there, otherwise from
            // CommonApplicationData\MWH Soft.
            sSetFile = GetAppIniFolder() + @"\" + sInifileSys;
            if (!haWinAPI.FileExists(sSetFile))
                sSetFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\MWH Soft\" + sInifileSys;
            if (!haWinAPI.FileExists(sSetFile))
            {
                System.Windows.MessageBox.Show(sSetFile + " does not exist.", "GarsaLor Pro");
                return false;
            }
            // When g_oSrv is null this call is skipped, yet the method still returns true because
            // both files were found.
            g_oSrv?.InitAddOnSrv(sSetFile, sHome + @"\bin");
            return true;
        }

        /// <summary>
        /// Each state is changed only when it is not already in the wanted condition. The suite
        /// state is only ever activated here, never cleared. The select-element tool is made
        /// current last.
        /// </summary>
        public static async Task ActivateProjectStatus()
        {
            if (!FrameworkApplication.State.Contains("GarsaLor_Project_Ready")) FrameworkApplication.State.Activate("GarsaLor_Project_Ready");
            if (FrameworkApplication.State.Contains("GarsaLor_Project_CanBeInit")) FrameworkApplication.State.Deactivate("GarsaLor_Project_CanBeInit");

            if (HxDll.IsSuite())
            {
                if (!FrameworkApplication.State.Contains("GarsaLor_Project_Suite_Ready")) FrameworkApplication.State.Activate("GarsaLor_Project_Suite_Ready");
            }

            await FrameworkApplication.SetCurrentToolAsync("NorvaTix_HaGUI_ToolsEdit_SelectElement");
        }

        /// <summary>
        /// The target type is fixed at HYDROXYPRO. If the service is already ready for that type,
        /// the method returns true without reloading. Otherwise the add-ons of the previously
        /// running type are removed and the service is reset before the modules and DLLs are loaded
        /// again.
        /// </summary>
        public static async Task<bool> InitApplication()
        {
            if (g_oSrv == null)
            {
                return false;
            }

            GlobalEnum.ApplicationType nAppType = GlobalEnum.ApplicationType.HYDROXYPRO_TYPE;
            if (g_oSrv.AppReady)
            {
                if (CHaBase.AppType == nAppType)
                {
                    return true;
                }

                g_oSrv.RemoveAddonSrv();
                g_oSrv?.Reset(CHaBase.AppType);
            }

            LoadAddOnModules(nAppType);

            // The Pro main window's native handle becomes the owner window passed through to the
            // DLLs and to InitApp.
            var nHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
            if (await InitVCDlls(nAppType, nHandle))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 사용 Dlls을 초기화 한다.
        /// </summary>
        /// <param name="AppType"></param>
        /// <param name="AppHnd"></param>
        /// <returns></returns>
        public static async Task<bool> InitVCDlls(GlobalEnum.ApplicationType nAppType, IntPtr nAppHnd)
        {
            bool bRc = false;

            try
            {
                bRc = false;
                if (g_oSrv == null)
                {
                    return bRc;
                }

                string sHome = "";
                string sAPI = "";
                string sInifile = "";
                string sLoaderDll = "";
                CHaWinAPI haWinAPI;
                string? sOldPath;

                // A type outside these three cases leaves sInifile and sLoaderDll empty.
                switch (nAppType)
                {
                    case GlobalEnum.ApplicationType.HYDROXYPRO_TYPE:
                        sInifile = "INFOWRPR.ini";
                        sLoaderDll = "HxLoader.dll";
                        break;
                    case GlobalEnum.ApplicationType.HYDROMODSWMM_TYPE:
                        sInifile = "INFOSM.ini";
                        sLoaderDll = "HsLoader.dll";
                        break;
                    case GlobalEnum.ApplicationType.HYDROENGINE_TYPE:
                        sInifile = "INFOSW.ini";
                        sLoaderDll = "HeLoader.dll";
                        break;
                }

                haWinAPI = new CHaWinAPI();

                string sInitFile = GetAppIniFolder() + @"\" + sInifile;
                string sBaseDLLAPI = "";

                // Besides Home, the INI supplies the loader DLL path ("Loader") and an alternative
                // DLL folder ("DLL BASE"), which is used later for the HiHxfSvr.dll check.
                if (haWinAPI.FileExists(sInitFile))
                {
                    sHome = haWinAPI.GetIniStr(sInitFile, "General", "Home", 1024, "");
                    sAPI = haWinAPI.GetIniStr(sInitFile, "General", "Loader", 1024, "");
                    sBaseDLLAPI = haWinAPI.GetIniStr(sInitFile, "General", "DLL BASE", 1024, "");
                }
                //인스톨러를 통하여 기록된 화일을 이용한 HOME DIR을 구한다.
                if (sHome.Length < 1)
                {
                    sHome = haWinAPI.GetIniStr(sInifile, "General", "Home", 1024, "");
                }
                if (sHome.Length < 1)
                {
                    MessageBox.Show("Could not locate home directory.", "GarsaLor Pro");
                    return bRc;
                }

                // Adding home\bin to the process-level PATH lets DLLs loaded from there find their
                // dependencies. The change is not persisted, and each call appends the folder
                // again.
                sOldPath = Environment.GetEnvironmentVariable("Path");
                // 기존 Path 에 설치 디렉토리를 추가하도록 한다.
                sOldPath = sOldPath + ";" + sHome + @"\bin\";
                // Path 를 다시 설정한다.
                Environment.SetEnvironmentVariable("Path", sOldPath, EnvironmentVariableTarget.Process);

                // The loader path is tried in order: the INI "Loader" value, the same key in the
                // bare-named INI, home\Bin\<loader>, and the common files folder\<loader>. The
                // first existing file wins.
                if (!haWinAPI.FileExists(sAPI))
                {
                    sAPI = haWinAPI.GetIniStr(sInifile, "General", "Loader", 1024, "");
                }
                if (!haWinAPI.FileExists(sAPI))
                {
                    sAPI = sHome + @"\Bin\" + sLoaderDll;
                }
                if (!haWinAPI.FileExists(sAPI))
                {
                    sAPI = GetCommonFileFolder() + @"\" + sLoaderDll;
                }
                if (!haWinAPI.FileExists(sAPI))
                {
                    MessageBox.Show(sAPI + " does not exist.", "GarsaLor Pro");
                    return bRc;
                }

                // The loader must be loaded before LoadAppDlls calls into HxDll.
                m_nLoaderDllAddress = haWinAPI.LoadDllsEx(sAPI);
                if (m_nLoaderDllAddress == 0)
                {
                    MessageBox.Show("Could not load " + sAPI, "GarsaLor Pro");
                    return bRc;
                }

                // 500 is passed as nAppVer, with the splash screen on and debug off.
                bRc = LoadAppDlls(nAppType, nAppHnd, 500, true, false);
                if (bRc == false)
                {
                    MessageBox.Show("Could not initialize GarsaLor Pro", "GarsaLor Pro");
                    return bRc;
                }

                //이하 로딩된 Dlls이 방하된 파일인지를 판단하고 방해 파일이 아니면 오류 메세지를 출력하
                if (nAppType == GlobalEnum.ApplicationType.HYDROXYPRO_TYPE)
                {
                    // GetModuleHandle returns zero unless a module with that exact path is already
                    // loaded in the process, so this checks where HiHxfSvr.dll actually came from.
                    // The DLL BASE folder is tried only when the INI gave one.
                    IntPtr hProcess = CHaWinAPI.GetModuleHandle(sHome + @"\bin\HiHxfSvr.dll");
                    if (hProcess == IntPtr.Zero)
                    {
                        if (sBaseDLLAPI != "")
                        {
                            hProcess = CHaWinAPI.GetModuleHandle(sBaseDLLAPI + @"\HiHxfSvr.dll");
                            if (hProcess == IntPtr.Zero)
                            {
                                MessageBox.Show(Properties.Resources.STR_COULD_NOT_INITIALIZE_GARSALOR, "GarsaLor Pro");
                                return false;
                            }
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.STR_COULD_NOT_INITIALIZE_GARSALOR, "GarsaLor Pro");
                            return false;
                        }
                    }
                }

                // The main window handle is passed for both handle parameters.
                bRc = await g_oSrv.InitApp(nAppType, nAppHnd, nAppHnd);
            }
            catch (Exception ex)
            {
                // Any exception is written to the trace output and shown in a message box instead
                // of being rethrown.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                MessageBox.Show(ex.ToString());
            }
            return bRc;
        }

        /// <summary>
        /// 컴포넌트들을 대상으로 DLL들을 초기화 한다. 
        /// </summary>
        /// <param name="nAppType"></param>
        /// <param name="hWndApp"></param>
        /// <param name="nAppVer"></param>
        /// <param name="bShowSplash"></param>
        /// <param name="bDebug"></param>
        /// <returns></returns>
        private static bool LoadAppDlls(GlobalEnum.ApplicationType nAppType, IntPtr hWndApp,
                                        Int32 nAppVer, bool bShowSplash, bool bDebug)
        {
            // The same constant 12 is passed to both HxDll calls. A load failure shows a message;
            // otherwise the result of Hx_SetAppInfo decides success.
            if (!HxDll.Hx_LoadDlls(hWndApp, 12, nAppVer, bShowSplash, bDebug))
            {
                MessageBox.Show("Could not load GarsaLor Pro dlls.");
                return false;
            }

            return HxDll.Hx_SetAppInfo(12, nAppVer);
        }

        /// <summary>
        /// 요소 타입을 System 데이타베이스의 Layer 명으로 변환
        /// </summary>
        /// <param name="nElmType">요소 타입</param>
        /// <returns></returns>
        public static string ElmType2LayerName(int nElmType)
        {
            string sLayerName = "";

            // The same integer code is read as a different enum depending on CHaBase.AppType, so
            // one code can name different layers under different application types. A code that
            // matches no case returns an empty string.
            GlobalEnum.ApplicationType appType = CHaBase.AppType;
            if (appType == GlobalEnum.ApplicationType.HYDROXYPRO_TYPE)
            {
                switch ((HnEnum.EHxfEditLayer)nElmType)
                {
                    case HnEnum.EHxfEditLayer.JUNCTION:
                        sLayerName = "Junction";
                        break;
                    case HnEnum.EHxfEditLayer.TANK:
                        sLayerName = "Tank";
                        break;
                    case HnEnum.EHxfEditLayer.RESERVOIR:
                        sLayerName = "Reservoir";
                        break;
                    case HnEnum.EHxfEditLayer.PUMP:
                        sLayerName = "Pump";
                        break;
                    case HnEnum.EHxfEditLayer.VALVE:
                        sLayerName = "Valve";
                        break;
                    case HnEnum.EHxfEditLayer.PIPE:
                        sLayerName = "Pipe";
                        break;

                    default:
                        break;
                }
            }
            else if (appType == GlobalEnum.ApplicationType.HYDROMODSWMM_TYPE)
            {
                switch ((HnEnum.EHmsEditLayer)nElmType)
                {
                    case HnEnum.EHmsEditLayer.RAINGAGE:
                        sLayerName = "Raingage";
                        break;
                    case HnEnum.EHmsEditLayer.JUNCTION:
                        sLayerName = "Junction";
                        break;
                    case HnEnum.EHmsEditLayer.OUTFALL:
                        sLayerName = "Outfall";
                        break;
                    case HnEnum.EHmsEditLayer.DIVIDER:
                        sLayerName = "Divider";
                        break;
                    case HnEnum.EHmsEditLayer.STORAGE:
                        sLayerName = "Storage";
                        break;
                    case HnEnum.EHmsEditLayer.CONDUIT:
                        sLayerName = "Conduit";
                        break;
                    case HnEnum.EHmsEditLayer.PUMP:
                        sLayerName = "Pump";
                        break;
                    case HnEnum.EHmsEditLayer.ORIFICE:
                        sLayerName = "Orifice";
                        break;
                    case HnEnum.EHmsEditLayer.WEIR:
                        sLayerName = "Weir";
                        break;
                    case HnEnum.EHmsEditLayer.OUTLET:
                        sLayerName = "Outlet";
                        break;
                    case HnEnum.EHmsEditLayer.SUBCATCH:
                        sLayerName = "Subcatch";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // This branch handles HYDROENGINE and any other type not matched above.
                switch ((HnEnum.EHERCEdit)nElmType)
                {
                    case HnEnum.EHERCEdit.ERC_MANHOLE:
                        sLayerName = "Manhole";
                        break;
                    case HnEnum.EHERCEdit.ERC_CHAMBER:
                        sLayerName = "Chamber";
                        break;
                    case HnEnum.EHERCEdit.ERC_OUTLET:
                        sLayerName = "Outlet";
                        break;
                    case HnEnum.EHERCEdit.ERC_WETWELL:
                        sLayerName = "Wetwell";
                        break;
                    case HnEnum.EHERCEdit.ERC_PIPE:
                        sLayerName = "Pipe";
                        break;
                    case HnEnum.EHERCEdit.ERC_FORCEMAIN:
                        sLayerName = "Forcemain";
                        break;
                    case HnEnum.EHERCEdit.ERC_PUMP:
                        sLayerName = "Pump";
                        break;

                    default:
                        break;
                }
            }
            return sLayerName;
        }

        public void Test()
        {
        }

        #region Test Functions

        public static async Task ResetMapDisplay()
        {
            // Does nothing when no map view is active.
            MapView mapView = MapView.Active;
            if (mapView == null) return;

            ArcGIS.Desktop.Mapping.Map map = mapView.Map;
            await g_oSrv.RendResetDefaultRender(map);
        }

        #endregion

        /// <summary>
        /// 2025.5월 Pro3.4 로 하면서 문제가 발생되어 추가함.
        /// </summary>
        private static void FixMsgBoardIssue()
        {
            // Brings the system message dock pane forward by its ID; if the pane is not
            // registered, nothing happens.
            DockPane pane = FrameworkApplication.DockPaneManager.Find("Obvebex_Common_ProUI_DocWinSysMsg");
            if (pane == null) return;
            pane.Activate(true);
        }

        #region  Function Test

        /// <summary>
        /// 응용프로그램의 핵심 엔진을 통합지시한다.
        /// </summary>
        public static void SwitchContext()
        {
            // The service context is switched first. The message pane is then activated, and only
            // after that are the message service's output controls assigned to the controls held
            // by DocWinSysMsgViewModel.
            g_oSrv.SwitchContext();

            FixMsgBoardIssue();

            //2025.5월 Pro3.4 로 하면서 문제가 발생되어 추가함.
            CMsgSrv msgSrv = (CMsgSrv)CHaSrvMgr.Instance.GetSrv("Message Service");
            msgSrv.MsgTextBox = DocWinSysMsgViewModel.TxtSysMsg;
            msgSrv.MsgListView = DocWinSysMsgViewModel.CtrlListView;
            msgSrv.MsgListViewDiagonistics = DocWinSysMsgViewModel.CtrlListViewDiagonistics;
            msgSrv.MsgTabCtrl = DocWinSysMsgViewModel.CtrlTab;
            // The attribute browser view is given the control supplied by the service.
            DocWinAttrBrowserView.SetControl(g_oSrv.GetAttrBrowserControl());
        }

        #endregion

        /// <summary>
        /// Keeps the GarsaLor_Project_HasDomain UI state in step with whether the service object
        /// currently has a domain.
        /// </summary>
        public static void SetDomainStatus()
        {
            // With no service the UI state is left unchanged.
            if (g_oSrv == null)
            {
                return;
            }
            if (g_oSrv.HasDomain())
            {
                if (!FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain"))
                {
                    FrameworkApplication.State.Activate("GarsaLor_Project_HasDomain");
                }
            }
            else
            {
                if (FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain"))
                {
                    FrameworkApplication.State.Deactivate("GarsaLor_Project_HasDomain");
                }
            }
        }

        /// <summary>
        /// 2025.5월 Pro3.4 로 하면서 문제가 발생되어 추가함.
        /// </summary>
        public static void FixAttributeBrowserEditingIssue()
        {
            DockPane pane = FrameworkApplication.DockPaneManager.Find("Obvebex_Common_ProUI_DocWinAttrBrowser");
            if (pane == null) return;  // 없으면 아무 작업도 하지 않음

            // The attribute browser pane is used if visible; otherwise the UDF pane is used, but
            // only if it is visible. If neither is visible, nothing is hidden or activated.
            if (!pane.IsVisible)
            {
                pane = FrameworkApplication.DockPaneManager.Find("NorvaTix_HaUDFSrv_DocWinUDF");
                if (pane == null) return;  // 없으면 아무 작업도 하지 않음
                if (!pane.IsVisible) return;
            }
            // The chosen pane is hidden and then activated again.
            pane.Hide();   // 숨기는 효과 (열려 있으면 닫힘처럼 보임)
            pane.Activate(true);
        }

        public static Geometry? GetBufferedGeometry(MapPoint clickPoint)
        {
            // A null or empty point returns null instead of a geometry.
            if (clickPoint == null || clickPoint.IsEmpty) return null;

            IHaApplication? InforApp = CHaMapSrv.Instance.AoApp;
            // The tolerance defaults to 10 pixels when CHaMapSrv has no application object.
            int tolerancePixels = (InforApp != null) ? InforApp.SearchTolerancePixels : 10;

            // 허용 픽셀을 실제 지도 좌표 단위로 환산
            System.Windows.Point screenUpper = new System.Windows.Point(tolerancePixels, 0);
            System.Windows.Point screenZero = new System.Windows.Point(0, 0);

            // Two client points tolerancePixels apart horizontally are projected to the map, and
            // their X difference is the tolerance in map units. For example, 10 pixels at 2 map
            // units per pixel gives a buffer of 20. An active map view is required here.
            MapPoint mapUpper = MapView.Active.ClientToMap(screenUpper);
            MapPoint mapZero = MapView.Active.ClientToMap(screenZero);

            // Abs keeps the distance positive even if the projected X values run in the opposite
            // direction.
            double bufferDistance = Math.Abs(mapUpper.X - mapZero.X);

            // 주어진 점에 버퍼 적용
            return GeometryEngine.Instance.Buffer(clickPoint, bufferDistance);
        }


    }
}
