/*
 * Gives the host add-in one entry point to a set of application services. A lazily created shared
 * instance owns one service manager. Init registers the message, table info, database, map,
 * application, system call, model, PZM and live data services with that manager in a fixed order.
 * From the database service on, the chain stops at the first step that fails. InitAddOnSrv then
 * reads section names from an INI file, creates each enabled add-on class by reflection and
 * registers it with the same manager. Most other members forward to the map service in m_oMapSrv,
 * the project service singleton or the command controller, and many accessors record exceptions in
 * the shared error object instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using ArcGIS.Desktop.Mapping;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServiceController;
using ArcGIS.Core.Geometry;
using Obvebex.HaSrvReg;
using Obvebex.Common;
using static Obvebex.Common.GlobalEnum;
using System.Threading.Tasks;
using Obvebex.Common.Core;
using ZentaRio.HaServices;
using NorvaTix.HaPZMSrv;
using ZentaRio.HaLiveDataSrv;
using Obvebex.Common.Interfaces;
using System.IO;
using ArcGIS.Core.Data;
using System.Xml;
using System.Diagnostics;
using Microsoft.VisualBasic;
using Obvebex.HaTools;
using System.Reflection;

namespace ZentaRio.HaServiceController
{
    public class CHaServices
    {
        /// <summary>
        /// Win32 call that fills the buffer with every section name of the INI file, each ending in
        /// a null character, with one more null after the last. It returns the number of characters
        /// copied, not counting that final null.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, uint nSize, string lpFileName);

        /// <summary>
        /// Created on the first read of Instance. The constructor is also public, so an instance
        /// built directly gets its own service manager, separate from this one.
        /// </summary>
        static CHaServices singleton;
        public static CHaServices Instance
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new CHaServices();
                }
                return singleton;
            }
        }


        /// <summary>
        /// The service manager that every service registers with in Init and InitAddOnSrv. The
        /// constructor creates it and Reset(ApplicationType) sets it to null; after that,
        /// InitAddOnSrv and AddOnCmd return false and SrvMgr returns null.
        /// </summary>
        CHaSrvMgr m_oSrvMgr; 
        CHaXDBSrv m_oDBSrv;
        /// <summary>
        /// Set only once the database service has initialised. The many members that test it for
        /// null do nothing, or return a default, until then.
        /// </summary>
        CHaMapSrv m_oMapSrv;

        /// <summary>
        /// Holds the outcome of the latest Init call.
        /// </summary>
        bool m_bReady;

        public CHaServices()
        {
            m_oSrvMgr = new CHaSrvMgr();
        }

        /// <summary>
        /// Runs on the finalizer thread when the object is collected. It only drops the manager and
        /// database references and records any exception in the shared error object.
        /// </summary>
        ~CHaServices()
        {
            try
            {
                ErrSupport.Lib.ClearErrorObject();
                m_oSrvMgr = null;
                m_oDBSrv = null;
            }
            catch (System.Exception e)
            {
                ErrSupport.Lib.SetErrorObject(e);
            }
        }

        /// <summary>
        /// Asks the model service to load its data for the application type held in CHaBase, and
        /// returns that service's result.
        /// </summary>
        public bool InitModelSrv()
        {
            return CHaModelSrv.Instance.InitData(CHaBase.AppType);
        }

        /// <summary>
        /// Builds the service chain on m_oSrvMgr and returns true only if every gated step
        /// succeeds.
        /// </summary>
        public bool Init()
        {
            bool ret = false;

            bool bTmp = false;

            try
            {
                ret = false;
                m_bReady = false;

                // The results of the message service and table info service calls are overwritten
                // by the next assignment. A failure in either does not stop the chain; gating
                // starts at the database service.
                bTmp = CMsgSrv.Instance.Init(m_oSrvMgr);
                bTmp = new CHnTableInfoSrv().Init(m_oSrvMgr);

                // A new database service object is made on each call, while the map, system call,
                // model, PZM and live data services are shared singletons.
                m_oDBSrv = new CHaXDBSrv();
                bTmp = m_oDBSrv.Init(m_oSrvMgr);

                // Each later step runs only while bTmp is still true, so the first failure skips
                // everything after it. For example, a failed map service Init leaves the
                // application, system call, model, PZM and live data services uninitialised, and
                // Init returns false.
                if (bTmp)
                {
                    m_oMapSrv = CHaMapSrv.Instance;
                    bTmp = m_oMapSrv.Init(m_oSrvMgr);
                }

                if (bTmp)
                {
                    bTmp = new CHaAppSrv().Init(m_oSrvMgr);
                }

                if (bTmp)
                {
                    bTmp = CHaSysCallSrv.Instance.Init(m_oSrvMgr);
                }

                if (bTmp)
                {
                    bTmp = CHaModelSrv.Instance.Init(m_oSrvMgr);
                }

                if (bTmp)
                {
                    bTmp = CHaPZMSrv.Instance.Init(m_oSrvMgr);
                }

                if (bTmp)
                {
                    bTmp = CHaLiveDataSrv.Instance.Init(m_oSrvMgr);
                }

                // The ready flag and the return value both reflect the last step that actually
                // ran.
                m_bReady = bTmp;
                ret = bTmp;
            }
            catch (Exception e)
            {
                // Any exception is shown in a message box, and Init returns false with the ready
                // flag still false from the top of the method.
                System.Windows.MessageBox.Show(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Resets only the live data service. ClosePrj calls this overload, so the other services
        /// and the manager stay in place.
        /// </summary>
        public void Reset()
        {
            try
            {
                CHaLiveDataSrv.Instance.Reset();
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Hands this instance's manager to the static SwitchContext of the service manager class.
        /// </summary>
        public void SwitchContext()
        {
            CHaSrvMgr.SwitchContext(m_oSrvMgr);
        }

        /// <summary>
        /// Forwards to the manager's add-on removal with a fixed argument.
        /// </summary>
        public void RemoveAddonSrv()
        {
            m_oSrvMgr.RemoveAddOnSrv(6);
        }

        /// <summary>
        /// Loads the add-on services listed in sIniFile, looking for each assembly in sHomeBinDir
        /// first and then under the common program files folder. It returns false only when the
        /// manager is null. A section that fails to load or initialise is reported through
        /// UtlSysMsg and the loop moves on, so the result is true even if no add-on started.
        /// </summary>
        public bool InitAddOnSrv(string sIniFile, string sHomeBinDir)
        {
            bool ret = false;
            ret = false;

            if (m_oSrvMgr == null)
            {
                return ret;
            }

            string rBuff = "";
            int nSize = 0;
            String sStr = "";
            String sToken = "";
            String sProgID = "";
            String sDllFile = "";
            CHaStrHandle cStr = new CHaStrHandle();
            CHaWinAPI cWinAPI = new CHaWinAPI();
            IntPtr buffer = new IntPtr();

            // A 1024-character ANSI buffer bounds the list of section names read. The native
            // memory is freed right after the text is copied into a managed string.
            buffer = Marshal.StringToHGlobalAnsi(new string('\0', 1024));
            // The returned count leaves out the final null, so PtrToStringAnsi with that length
            // keeps the nulls between names. For example, sections A and B give buffer A\0B\0\0, a
            // count of 4 and rBuff "A\0B\0". A missing or empty file gives 0 and an empty string,
            // so the loop never runs.
            nSize = Convert.ToInt32(GetPrivateProfileSectionNames(buffer, 1024,sIniFile));
            rBuff = Marshal.PtrToStringAnsi(buffer, nSize);
            Marshal.FreeHGlobal(buffer);



            sStr = rBuff;

            CHaSrv oSrv = null;
            bool bTmp = false;

            // 開始載入 AddOn 模組
            while (sStr.Length > 0 && String.Compare(sStr, Convert.ToString('\0')) != 0)
            {
                // Each pass takes the text before the first null as the section name and then
                // drops it with AfterFirstToken. With "A\0B\0" the passes see A and then B, and
                // the loop stops once only an empty string or a single null remains. bTmp is
                // cleared on every pass so one module's result never counts for the next.
                bTmp = false;
                sToken = cStr.GetFirstToken(sStr, Convert.ToString('\0'));
                // Sections whose RUN entry is not true are skipped silently, and so are sections
                // missing Prog ID or ASMDLL. Only sections that name both and then fail to be
                // created or initialised are reported.
                if (sToken.Length > 0 && cWinAPI.GetIniBoolean(sIniFile, sToken, "RUN", 25, false))
                {
                    sProgID = cWinAPI.GetIniStr(sIniFile, sToken, "Prog ID", 100, "");
                    sDllFile = cWinAPI.GetIniStr(sIniFile, sToken, "ASMDLL", 100, "");

                    if (sProgID.Length > 0 && sDllFile.Length > 0)
                    {
                        // The copy in the home bin folder is used when present. Otherwise the same
                        // file name is tried under a fixed folder below the common program files
                        // folder, without checking that it exists; a load failure there is
                        // reported by GetAddOnSrv.
                        if (cWinAPI.FileExists(sHomeBinDir + "\\" + sDllFile))
                        {
                            // The "as" cast yields null for an object that is not a CHaSrv, and
                            // that case is handled like a failed load.
                            oSrv = GetAddOnSrv(sHomeBinDir + "\\" + sDllFile, sProgID) as CHaSrv;
                        }
                        else
                        {
                            oSrv = GetAddOnSrv(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\VALLEMEX Soft Shared\\ZentaRio\\" + sDllFile, sProgID) as CHaSrv;
                        }

                        if (oSrv != null)
                        {
                            // An exception from the add-on's own Init is only written to trace
                            // output. bTmp stays false, so the user message below still appears.
                            try
                            {
                                bTmp = oSrv.Init(m_oSrvMgr);
                            }
                            catch (Exception ex)
                            {
                                System.Diagnostics.Trace.WriteLine("Error initializing Add On: " + sProgID + " " + ex.ToString());
                            }
                        }

                        if (bTmp==false)
                        {
                            bool bChangeLine = true;

                            UtlSysMsg("could not initialize AddOn module '" + sToken + "'.", (int)CHaMsgInfo.MsgType.ERRMSG, (int)CHaMsgInfo.MsgPlace.MSG_NBR, -1, false, bChangeLine, "");
                        }
                    }
                }

                sStr = cStr.AfterFirstToken(sStr, Convert.ToString('\0'));
            }
            ret = true;

            return ret;
        }

        /// <summary>
        /// Loads the assembly at the given path and creates the class named by sProgID through its
        /// parameterless constructor. On any failure it reports the problem both as a message and
        /// to trace output, then returns null. GetType returns null for an unknown class name,
        /// which makes CreateInstance throw into the same handler. One add-on can therefore produce
        /// two messages: this one naming the ProgID and the caller's naming the section.
        /// </summary>
        object GetAddOnSrv(String dllfile, string sProgID)
        {
            object addon = null;
            try
            {
                // Backslashes become the platform separator; on Windows this leaves the path
                // unchanged.
                Assembly dll = Assembly.LoadFrom(dllfile.Replace('\\', Path.DirectorySeparatorChar));
                Type t = dll.GetType(sProgID); //className

                addon = Activator.CreateInstance(t);
            }
            catch (Exception ex)
            {
                UtlSysMsg("could not initialize AddOn module '" + sProgID + "'.", (int)CHaMsgInfo.MsgType.ERRMSG, (int)CHaMsgInfo.MsgPlace.MSG_NBR, -1, false, true, "");
                System.Diagnostics.Trace.WriteLine("Error loading Add On: " + dllfile + " " +ex.ToString());
            }
            return addon;
        }

        /// <summary>
        /// Resets the database, project, manager and application services in that order, then drops
        /// the manager and database references. Any exception is swallowed without being recorded.
        /// Only the constructor creates a manager, so after this call the members that need one
        /// return false or null on this instance.
        /// </summary>
        public void Reset( GlobalEnum.ApplicationType nAppType)
        {
            try
            {
                ErrSupport.Lib.ClearErrorObject();

                if (m_oDBSrv != null)
                {
                    m_oDBSrv.Reset();
                }

                if (CHaPrjSrv.Instance != null)
                {
                    CHaPrjSrv.Instance.Reset();
                }

                if (m_oSrvMgr != null)
                {
                    m_oSrvMgr.Reset();
                }

                if (CHaAppSrv.Instance != null)
                {
                    GC.Collect();
                    CHaAppSrv.Instance.Reset();
                }

                m_oDBSrv = null;
                m_oSrvMgr = null;

            }
            catch (System.Exception e)
            {
            }
        }

        /// <summary>
        /// Returns null after Reset(ApplicationType) has run.
        /// </summary>
        public CHaSrvMgr SrvMgr
        {
            get
            {
                CHaSrvMgr ret = null;
                try
                {
                    ErrSupport.Lib.ClearErrorObject();
                    ret = m_oSrvMgr;
                }
                catch (System.Exception e)
                {
                    ErrSupport.Lib.SetErrorObject(e);
                }
                return ret;
            }
        }

        /// <summary>
        /// Finds the add-on by name in the manager and passes the command and its four by-ref data
        /// slots straight through, so the add-on can write results back into them. It returns false
        /// with the slots unchanged when the manager is null or no service has that name.
        /// </summary>
        public bool AddOnCmd(string sSrvName, int nCmdType, ref int nData, ref string sData, ref double rData, ref object vaVar)
        {
            bool ret = false;

            CHaAddOnSrv oSrv = null;

            try
            {
                ErrSupport.Lib.ClearErrorObject();

                if (m_oSrvMgr == null)
                {
                    return ret;
                }

                // The direct cast throws if the named service exists but is not a CHaAddOnSrv. The
                // handler below then shows the exception text and the method returns false.
                oSrv = (CHaAddOnSrv)m_oSrvMgr.GetSrv(sSrvName);
                if (oSrv != null)
                {
                    ret = oSrv.AddOnCmd(nCmdType, ref nData, ref sData, ref rData, ref vaVar);
                }
                return ret;
            }
            catch (System.Exception e)
            {
                bool bChangeLine = true;
                UtlSysMsg("AddOnCmd: " + e.ToString(), (int)CHaMsgInfo.MsgType.ERRMSG, (int)CHaMsgInfo.MsgPlace.MSG_NBR, -1, false, bChangeLine, "");
            }

            return ret;
        }

        /// <summary>
        /// False when no application service exists or reading its flag throws.
        /// </summary>
        public bool AppReady
        {
            get
            {
                bool ret = false;
                try
                {
                    ErrSupport.Lib.ClearErrorObject();
                    if (CHaAppSrv.Instance != null)
                    {
                        ret = CHaAppSrv.Instance.AppReady;
                    }
                }
                catch (System.Exception e)
                {
                    ErrSupport.Lib.SetErrorObject(e);
                }
                return ret;
            }
        }

        /// <summary>
        /// There is no null check on the application service. If it is missing, the resulting
        /// exception is recorded and an empty string is returned; AppTitle follows the same
        /// pattern.
        /// </summary>
        public string AppName
        {
            get
            {
                string ret = "";
                try
                {
                    ErrSupport.Lib.ClearErrorObject();
                    ret = CHaAppSrv.Instance.AppName;
                }
                catch (System.Exception e)
                {
                    ErrSupport.Lib.SetErrorObject(e);
                }
                return ret;
            }
        }

        public string AppTitle
        {
            get
            {
                string ret = "";
                try
                {
                    ErrSupport.Lib.ClearErrorObject();
                    ret = CHaAppSrv.Instance.AppTitle;
                }
                catch (System.Exception e)
                {
                    ErrSupport.Lib.SetErrorObject(e);
                }
                return ret;
            }
        }

        /// <summary>
        /// Delegates to the application service. An exception is recorded in the error object and
        /// yields false instead of faulting the returned task.
        /// </summary>
        public async Task<bool> InitApp(GlobalEnum.ApplicationType nAppType, IntPtr hWndApp, IntPtr hWndAppFrame)
        {
            bool bReturn = false;

            try
            {
                ErrSupport.Lib.ClearErrorObject();

                bReturn = await CHaAppSrv.Instance.InitApp(nAppType, hWndApp, hWndAppFrame);
                
                
            }
            catch (System.Exception e)
            {
                ErrSupport.Lib.SetErrorObject(e);
            }

            return bReturn;
        }


        /// <summary>
        /// Neither accessor checks m_oMapSrv. Before Init reaches the map service, a read records a
        /// NullReferenceException and returns null, and a write is dropped the same way.
        /// </summary>
        public IHaApplication AoApp
        {
            get
            {
                IHaApplication ret = null;
                try
                {
                    ErrSupport.Lib.ClearErrorObject();
                    ret = m_oMapSrv.AoApp;
                }
                catch (System.Exception e)
                {
                    ErrSupport.Lib.SetErrorObject(e);
                }
                return ret;
            }
            set
            {
                try
                {
                    ErrSupport.Lib.ClearErrorObject();
                    m_oMapSrv.AoApp = value;
                }
                catch (System.Exception e)
                {
                    ErrSupport.Lib.SetErrorObject(e);
                }
            }
        }

        /// <summary>
        /// Creates a fresh project service on every call and awaits its InitPrj. The other project
        /// members read CHaPrjSrv.Instance, not this local object. Exceptions are recorded and give
        /// false.
        /// </summary>
        public async Task<bool> InitPrj(string sFileName, string sTemplateName="")
        {
            bool bReturn = false;

            try
            {
                ErrSupport.Lib.ClearErrorObject();

                CHaPrjSrv oPrjSrv = new CHaPrjSrv();

                
                bReturn = await oPrjSrv.InitPrj(sFileName, sTemplateName);
            }
            catch (System.Exception e)
            {
                ErrSupport.Lib.SetErrorObject(e);
            }
            return bReturn;
        }

        /// <summary>
        /// Closes the current project when a project service exists, then resets the live data
        /// service. It returns true whatever the close did, and exceptions from the close reach the
        /// caller.
        /// </summary>
        public async Task<bool> ClosePrj()
        {
            if (CHaPrjSrv.Instance != null)
            {
                await CHaPrjSrv.Instance.ClosePrj();
            }

            Reset();

            return true;
        }

        /// <summary>
        /// False when there is no project service; otherwise the result of that service's save.
        /// </summary>
        public async Task<bool> SavePrj(string sFileName)
        {
            bool ret = false;

            if (CHaPrjSrv.Instance != null)
            {
                ret = await CHaPrjSrv.Instance.SavePrj(sFileName);
            }

            return ret;
        }

        public bool PrjReady
        {
            get
            {
                bool ret = false;
                try
                {
                    ErrSupport.Lib.ClearErrorObject();
                    if (CHaPrjSrv.Instance != null)
                    {
                        ret = CHaPrjSrv.Instance.PrjReady;
                    }
                }
                catch (System.Exception e)
                {
                    ErrSupport.Lib.SetErrorObject(e);
                }
                return ret;
            }
            // The setter does nothing when no project service exists.
            set
            {
                try
                {
                    ErrSupport.Lib.ClearErrorObject();

                    if (CHaPrjSrv.Instance == null)
                    {
                        return;
                    }

                    CHaPrjSrv.Instance.PrjReady = value;
                }
                catch (System.Exception e)
                {
                    ErrSupport.Lib.SetErrorObject(e);
                }
            }
        }

        /// <summary>
        /// Unlike the accessors above, this property does not touch the error object, so exceptions
        /// from the project service reach the caller.
        /// </summary>
        public bool PrjDirty
        {
            get
            {
                return CHaPrjSrv.Instance != null && CHaPrjSrv.Instance.IsDirty;
            }
            set
            {
                if (CHaPrjSrv.Instance != null)
                {
                    CHaPrjSrv.Instance.IsDirty = value;
                }
            }
        }

        public string PrjDBPath
        {
            get
            {
                string ret = "";
                if (CHaPrjSrv.Instance != null)
                {
                    ret = CHaPrjSrv.Instance.DBPath;
                }
                return ret;
            }
        }

        /// <summary>
        /// Reads the project service's location field directly; empty when there is no project
        /// service.
        /// </summary>
        public string PrjOriLoc
        {
            get
            {
                string ret = "";
                if (CHaPrjSrv.Instance != null)
                {
                    ret = CHaPrjSrv.Instance.m_sOriLocation;
                }
                return ret;
            }
        }

        public string PrjName
        {
            get
            {
                string ret = "";
                if (CHaPrjSrv.Instance != null)
                {
                    ret = CHaPrjSrv.Instance.PrjName;
                }
                return ret;
            }
        }

        public string PrjKey
        {
            get
            {
                string ret = "";
                if (CHaPrjSrv.Instance != null)
                {
                    ret = CHaPrjSrv.Instance.Key;
                }
                return ret;
            }
        }

        public async Task PrjImportH2ONET()
        {
            if (m_oMapSrv != null)
            {
                 await m_oMapSrv.PrjImportH2ONET();
            }
        }

        public async Task PrjImportH2OMAP()
        {
            if (m_oMapSrv != null)
            {
                await m_oMapSrv.PrjImportH2OMAP();
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions, and control
        /// returns to the caller at the first await.
        /// </summary>
        public async void PrjPreferences()
        {
            if (m_oMapSrv != null)
            {
                await m_oMapSrv.PrjPreferences(0);
            }
        }

        public void PrjLiveDataAdapter()
        {
            if (m_oMapSrv != null)
            {
                 m_oMapSrv.PrjLiveDataAdapter();
            }
        }

        public void PrjPublishToInfo360()
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.PrjPublishToInfo360();
            }
        }

        public void PrjControlOverview()
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.PrjControlOverview();
            }
        }

        /// <summary>
        /// Reports true when no project service exists; otherwise it returns that service's
        /// VirtualDB answer.
        /// </summary>
        public bool PrjVirtualDB
        {
            get
            {
                bool ret = false;
                ret = true;
                if (CHaPrjSrv.Instance != null)
                {
                    ret = CHaPrjSrv.Instance.VirtualDB();
                }
                return ret;
            }
        }

        /// <summary>
        /// False without a map service; otherwise whatever the map service returns for the new
        /// source paths and sync flag.
        /// </summary>
        public async Task<bool> SetMapSourceData(string sDBPath, string sOriginalDBPath, bool isSyncData = false)
        {
            bool ret = false;

            if (m_oMapSrv != null)
            {
                ret = await m_oMapSrv.SetMapSourceData(sDBPath, sOriginalDBPath, isSyncData);
            }

            return ret;
        }

        public async Task EnsureMapIntegrity(Map pMap)
        {
            if (m_oMapSrv == null)
            {
                return;
            }

            await m_oMapSrv.EnsureMapIntegrity(pMap);
        }

        /// <summary>
        /// Null when there is no map service or the map service throws; the exception is recorded
        /// in the error object.
        /// </summary>
        public global::System.Windows.Forms.UserControl GetAttrBrowserControl()
        {
            global::System.Windows.Forms.UserControl ret = null;
            try
            {
                ErrSupport.Lib.ClearErrorObject();
                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.GetAttrBrowserControl();
                }
            }
            catch (System.Exception e)
            {
                ErrSupport.Lib.SetErrorObject(e);
            }
            return ret;
        }

        /// <summary>
        /// Defaults to true without a map service, so callers see the digitiser as waiting for its
        /// first point.
        /// </summary>
        public bool DigiLinkWaitingFirstPoint
        {
            get
            {
                bool ret = true;

                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.DigiLinkWaitingFirstPoint;
                }
                return ret;
            }
            set
            {
                if (m_oMapSrv != null)
                {
                    m_oMapSrv.DigiLinkWaitingFirstPoint = value;
                }
            }
        }

        /// <summary>
        /// Falls back to 0 without a map service.
        /// </summary>
        public int DigiLinkFromNodeType
        {
            get
            {
                int ret = 0;

                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.DigiLinkFromNodeType;
                }
                return ret;
            }
            set
            {
                if (m_oMapSrv != null)
                {
                    m_oMapSrv.DigiLinkFromNodeType = value;
                }
            }
        }

        /// <summary>
        /// Falls back to null without a map service, while DigiLinkNextNodeID below falls back to
        /// an empty string, so callers need to handle both.
        /// </summary>
        public string DigiLinkFromNodeID
        {
            get
            {
                string ret = null;

                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.DigiLinkFromNodeID;
                }
                return ret;
            }
            set
            {
                if (m_oMapSrv != null)
                {
                    m_oMapSrv.DigiLinkFromNodeID = value;
                }
            }
        }

        public string DigiLinkToNodeID
        {
            get
            {
                string ret = null;

                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.DigiLinkToNodeID;
                }
                return ret;
            }
            set
            {
                if (m_oMapSrv != null)
                {
                    m_oMapSrv.DigiLinkToNodeID = value;
                }
            }
        }

        public void DigiLinkReset()
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.DigiLinkReset();
            }
        }

        public void DigiLinkRemoveLastPoint()
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.DigiLinkRemoveLastPoint();
            }
        }

        public object DigiLinkGetLine()
        {
            object oGraphic = null;

            if (m_oMapSrv != null)
            {
                oGraphic = m_oMapSrv.DigiLinkGetLine();
            }
            return oGraphic;
        }

        /// <summary>
        /// The optional arguments pass through unchanged; -1 and empty strings are the defaults the
        /// map service receives.
        /// </summary>
        public void DigiLinkAddPoint(MapPoint pPt, int nIDType = -1, string sNodeID = "",
                bool bReplaceLastPt = false, int nPointMoType = -1)
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.DigiLinkAddPoint(pPt, nIDType, sNodeID, bReplaceLastPt, nPointMoType);
            }
        }

        /// <summary>
        /// Falls back to -1 without a map service.
        /// </summary>
        public int DigiLinkNextNodeIDType
        {
            get
            {
                int ret = -1;

                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.DigiLinkNextNodeIDType;
                }
                return ret;
            }
            set
            {
                if (m_oMapSrv != null)
                {
                    m_oMapSrv.DigiLinkNextNodeIDType = value;
                }
            }
        }

        /// <summary>
        /// Each read calls the map service's DigiLinkNextNodeID method rather than returning a
        /// stored value.
        /// </summary>
        public string DigiLinkNextNodeID
        {
            get
            {
                string ret = "";

                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.DigiLinkNextNodeID();
                }
                return ret;
            }
        }

        public string DigiLinkNextLinkID
        {
            get
            {
                string ret = "";

                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.DigiLinkNextLinkID();
                }
                return ret;
            }
        }

        public bool DigiLinkDigitizing
        {
            get
            {
                bool ret = false;

                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.DigiLinkDigitizing;
                }
                return ret;
            }
            set
            {
                if (m_oMapSrv != null)
                {
                    m_oMapSrv.DigiLinkDigitizing = value;
                }
            }
        }

        public MapPoint DigiLinkGetLastPoint
        {
            get
            {
                MapPoint ret = null;
                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.DigiLinkGetLastPoint();
                }
                return ret;
            }
        }

        /// <summary>
        /// False without a map service; otherwise the result of the map service's asynchronous
        /// selection for the given network type and search geometry.
        /// </summary>
        public async Task<bool> ActElmSelect(Feature pReturnFeature, int nNetworkType = 0, Geometry pSearchEnvelop = null)
        {
            bool ret = false;

            pReturnFeature = null;
            if (m_oMapSrv != null)
            {
                ret = await m_oMapSrv.ActElmSelectAsync(pReturnFeature, nNetworkType, pSearchEnvelop);
            }

            return ret;
        }

        /// <summary>
        /// Falls back to NetworkNone without a map service.
        /// </summary>
        public int ActElmSelectFilter
        {
            get
            {
                int ret = CHaBase.NetworkType.NetworkNone;

                if (m_oMapSrv != null)
                {
                    ret = m_oMapSrv.ActElmSelectFilter;
                }
                return ret;
            }
            set
            {
                if (m_oMapSrv != null)
                {
                    m_oMapSrv.ActElmSelectFilter = value;
                }
            }
        }

        public async Task<bool> EditNetworkAddElm(Geometry pGeometry, FeatureLayer pFeatureLayer, int nIDType, String sId = "", String sDescript = "",
                    String sFromNode = "", String sToNode = "")
        {
            bool ret = false;

            if (m_oMapSrv != null)
            {
                ret = await m_oMapSrv.EditNetworkAddElm(pGeometry, pFeatureLayer, nIDType, sId, sDescript, sFromNode, sToNode);
            }
            return ret;
        }

        public async Task<bool> EditNetworkRedrawLink(Geometry pGeometry, FeatureClass pFeatureClass, String sFromNode = "",
                    String sToNode = "")
        {
            bool ret = false;

            if (m_oMapSrv != null)
            {
                ret = await m_oMapSrv.EditNetworkRegrawLink(pGeometry, pFeatureClass, sFromNode, sToNode);
            }
            return ret;
        }

        /// <summary>
        /// Always passes true as the second argument to the map service's reset.
        /// </summary>
        public async Task<bool> RendResetDefaultRender(Map pMap)
        {
            bool ret = false;
            if (m_oMapSrv != null)
            {
                ret = await m_oMapSrv.RendResetDefaultRender(pMap, true);
            }
            return ret;
        }

        public void RendMapDisplay()
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.RendMapDisplay();
            }
        }

        public async Task Create3DView()
        {
            if (m_oMapSrv != null)
            {
                await m_oMapSrv.Create3DView();
            }
        }

        /// <summary>
        /// Refreshes the symbols, fills in pump and valve angles and refreshes the layers, in that
        /// order, under one progress bar. The finally block clears the bar even if a step throws,
        /// and the exception then reaches the caller.
        /// </summary>
        public async Task RefreshSymbol()
        {
            if (m_oMapSrv != null)
            {
                try
                {
                    CHaProgressBarSrv.Instance.InitProBar("Updating symbol layers and rotation angles...", 0, 0);
                    await m_oMapSrv.RefreshSymbol(true);
                    await m_oMapSrv.PopulatePumpValveAngle();
                    m_oMapSrv.RefreshLayers();
                }
                finally
                {
                    CHaProgressBarSrv.Instance.ResetProBar();
                }
            }
        }

        public void CriticalityAnalysis()
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.CriticalityAnalysis();
            }
        }

        /// <summary>
        /// Only the map service check gates this; the join work itself is done by the static
        /// feature table service.
        /// </summary>
        public async Task AddTableJoins()
        {
            if (m_oMapSrv != null)
            {
                await CHaFeatureTblSrv.ResetTableJoin(false, true);
            }
        }

        public async Task RemoveTableJoins()
        {
            if (m_oMapSrv != null)
            {
                await CHaFeatureTblSrv.ClearJoinTables();
            }
        }

        /// <summary>
        /// The three trace commands differ only in the last two flags, upstream then downstream.
        /// </summary>
        public void TraceNetwork()
        {
            // Like the other two trace commands, this runs only once the map service exists,
            // although the trace itself is done by the map database utility singleton.
            if (m_oMapSrv != null)
            {
                CHaMapDBUtlBase.Instance.TraceNetwork(false, false, false);
            }
        }

        public void TraceUpstreamNetwork()
        {
            if (m_oMapSrv != null)
            {
                CHaMapDBUtlBase.Instance.TraceNetwork(false, true, false);
            }
        }

        public void TraceDownstreamNetwork()
        {
            if (m_oMapSrv != null)
            {
                CHaMapDBUtlBase.Instance.TraceNetwork(false, false, true);
            }
        }

        public void ExportManager()
        {
            if (m_oMapSrv != null)
            {
                // The handle of the WPF main window is passed to the export manager.
                // WindowInteropHelper gives a zero handle if that window has no native window yet.
                global::System.Windows.Interop.WindowInteropHelper oWindowInteropHelper = new global::System.Windows.Interop.WindowInteropHelper(global::System.Windows.Application.Current.MainWindow);
                IntPtr hWnd = oWindowInteropHelper.Handle;
                CHaCommandController.ExngExportMgr(hWnd);
            }
        }

        public void ImportManager()
        {
            if (m_oMapSrv != null)
            {
                global::System.Windows.Interop.WindowInteropHelper oWindowInteropHelper = new global::System.Windows.Interop.WindowInteropHelper(global::System.Windows.Application.Current.MainWindow);
                IntPtr hWnd = oWindowInteropHelper.Handle;
                CHaCommandController.ExngImportMgr(hWnd);
            }
        }

        public void RuleBasedControl()
        {
            if (m_oMapSrv != null)
            {
                global::System.Windows.Interop.WindowInteropHelper oWindowInteropHelper = new global::System.Windows.Interop.WindowInteropHelper(global::System.Windows.Application.Current.MainWindow);
                IntPtr hWnd = oWindowInteropHelper.Handle;
                CHaCommandController.RuleBasedControl(hWnd);
            }
        }

        public void ReviewManager()
        {
            if (m_oMapSrv != null)
            {
                // Reads the map settings from the map service singleton, not from the m_oMapSrv
                // field checked above.
                mdlENReview.ReviewManager(0, CHaMapSrv.Instance.MapSettings);
            }
        }

        public void ClearMessageBoard()
        {
            if (m_oMapSrv != null)
            {
                CMsgSrv.Instance.ClearMessage();
            }
        }

        /// <summary>
        /// Shows the dialog modally only when the form initialises against the map service's
        /// network builder; otherwise nothing is displayed.
        /// </summary>
        public void ElevationExtractor()
        {
            if (m_oMapSrv != null)
            {
                var oForm = new HaMapSrv.Forms.frmElevationInterpolation();
                var result = oForm.Init(CHaMapSrv.Instance.NetworkBuilder);

                if(result)
                {
                    oForm.ShowDialog();
                }
            }
        }

        public void FacilityManager(IntPtr hWnd)
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.FacilityManager(hWnd);
            }
        }

        public void FacilityEnlarge(Geometry pSearchEnvelop)
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.FacilityEnlarge(pSearchEnvelop);
            }
        }

        public void FacilityReduce(Geometry pSearchEnvelop)
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.FacilityReduce(pSearchEnvelop);
            }
        }

        public void FacilityReset()
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.FacilityReset();
            }
        }

        public void FacilityActivateAll()
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.FacilityActivateAll();
            }
        }

        public void FacilityActivateDomain()
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.FacilityActivateDomain();
            }
        }

        public void DomainManager(IntPtr hWnd)
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.DomainManager(hWnd);
            }
        }

        public void EditSelect(int nSubType, Geometry pSearchEnvelop)
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.EditSelect(nSubType, pSearchEnvelop);
            }
        }

        /// <summary>
        /// Returns true when there is no map service, unlike most members here, which fall back to
        /// false.
        /// </summary>
        public bool HasDomain()
        {
            return m_oMapSrv == null || m_oMapSrv.HasDomain();
        }

        public void DomainReset()
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.DomainReset();
            }
        }

        public void DomainZoom()
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.DomainZoom();
            }
        }

        public async Task DomainAddSelectionToDomain()
        {
            if (m_oMapSrv != null)
            {
                await CHaCommandController.DomainAddSelectionToDomain();
            }
        }

        public async Task DomainAddDomainToSelection()
        {
            if (m_oMapSrv != null)
            {
                await CHaCommandController.DomainAddDomainToSelection();
            }
        }

        public void DeleteElement(bool bIsNode, Geometry pSearchEnvelop)
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.DeleteElement(bIsNode, pSearchEnvelop);
            }
        }

        public void DeleteElements(bool bIsDomain)
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.DeleteElements(bIsDomain);
            }
        }

        public async Task RunBatchSimulation(IntPtr hWnd)
        {

            if (m_oMapSrv != null)
            {
                await CHaCommandController.RunBatchSimulation(hWnd);
            }
        }

        public async Task DBDBEditor(IntPtr hWnd)
        {
            if (m_oMapSrv != null)
            {
                await m_oMapSrv.DBDBEditor(hWnd);
            }
        }

        /// <summary>
        /// False without a map service.
        /// </summary>
        public async Task<bool> EditNetworkMoveNode(Map pMap, string sNodeID, MapPoint pNewPoint)
        {
            bool ret = false;
            if (m_oMapSrv != null)
            {
                ret = await m_oMapSrv.EditNetworkMoveNode(pMap, sNodeID, pNewPoint);
            }
            return ret;
        }

        /// <summary>
        /// Starts at true, so without a map service the vertex edit reports success, whereas
        /// EditNetworkMoveNode reports false.
        /// </summary>
        public async Task<bool> EditNetworkEditVertex(Map pMap, string sLinkId, Polyline pLine)
        {
            bool ret = true;

            if (m_oMapSrv != null)
            {
                ret = await m_oMapSrv.EditNetworkEditVertex(pMap, sLinkId, pLine);
            }
            return ret;
        }

        public void ExngGISGateway(IntPtr hWnd)
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.ExngGISGateway(hWnd);
            }
        }

        /// <summary>
        /// False when there is no map service.
        /// </summary>
        public bool SelectSrvActive()
        {
            bool ret = false;

            if (m_oMapSrv != null)
            {
                ret = m_oMapSrv.SelectSrvActive();
            }

            return ret;
        }

        public void SelectMapHitTest(Geometry pGeometry, int Shift)
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.SelectMapHitTest(pGeometry, Shift);
            }

        }

        public void SelectReturn()
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.SelectReturn();
            }
        }

        public void SelectCancel()
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.SelectCancel();
            }
        }

        public void SelectClearMap(bool bRefresh)
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.SelectClearMap(bRefresh);
            }
        }

        public void DomanDrawDomain()
        {
            if (m_oMapSrv != null)
            {
                m_oMapSrv.DomanDrawDomain();
            }
        }

        /// <summary>
        /// Before calling the message service, maps ERRMSG to ERROR and the MSG_NBR placement to
        /// MSG_FULLSCREEN, so with the default arguments a message shows as a full-screen error.
        /// Returns 0 cast to MsgBoxResult when no message service exists.
        /// </summary>
        public MsgBoxResult UtlSysMsg(string sPrompt, int nMsgType = (int)CHaMsgInfo.MsgType.ERRMSG, int nPlacementType = (int)CHaMsgInfo.MsgPlace.MSG_NBR,
                        int exBtnStyle = -1, bool bForceBeep = false, bool bChangeLine = true, string sForceTitle = "")
        {

            MsgBoxResult ret = (MsgBoxResult)0;
            if (CMsgSrv.Instance != null)
            {
                if (nMsgType == (int)CHaMsgInfo.MsgType.ERRMSG)
                {
                    nMsgType = (int)CHaMsgInfo.MsgType.ERROR;
                }

                if (nPlacementType == (int)CHaMsgInfo.MsgPlace.MSG_NBR)
                {
                    nPlacementType = (int)CHaMsgInfo.MsgPlace.MSG_FULLSCREEN;
                }

                ret = CMsgSrv.Instance.Msg(sPrompt, nMsgType,
                        nPlacementType, exBtnStyle, bForceBeep, bChangeLine, sForceTitle);
            }

            return ret;
        }

        public async Task HelpCmd(int nType, IntPtr hWnd)
        {
            if (m_oMapSrv != null)
            {
                await CHaCommandController.HelpCmd(nType, hWnd);
            }
        }

        public void AddOnManager(IntPtr hWnd)
        {
            if (m_oMapSrv != null)
            {
                CHaCommandController.AddOnManager(hWnd);
            }
        }

        /// <summary>
        /// Reads the local ArcGIS Pro indexing configuration and shows a note when project item
        /// indexing is enabled. A missing file or element shows nothing.
        /// </summary>
        public void CheckApplicationOptions()
        {
            // Path.Combine with a single argument returns it unchanged, so the leading backslash
            // is what joins the path to the local application data folder.
            var path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.Combine(@"\ESRI\Index\Config\IndexingConfig.cfg");
            var oFileInfo = new FileInfo(path);
            if(oFileInfo.Exists)
            {
                var oDoc = new XmlDocument();
                // A null XmlResolver stops the loader from fetching external resources such as
                // DTDs. A malformed file makes Load throw, and nothing in this method catches it.
                oDoc.XmlResolver = null;
                oDoc.Load(oFileInfo.FullName);

                var oNode = oDoc.DocumentElement.SelectSingleNode("//IndexingConfiguration/IndexingEnabled");

                if(oNode != null)
                {
                    // The comparison is ordinal and case-sensitive, so a value such as True does
                    // not trigger the note.
                    if(oNode.InnerText.Equals("true"))
                    {
                        Obvebex.Common.Core.CMsgSrv.SysMsg("Note: This project has ArcGIS Pro project item indexing turned on which is not recommended for GarsaLor Pro.\nThis can be turned off by going to Project -> Options -> Indexing and selecting \"Don't create index\"\nPlease refer to this knowledge article for more information: https://support.example/article/ERROR-could-not-sub-job-to-Simulation-Service-or-Results-Pending-icon-when-running-simulation-in-GarsaLor-Pro.html");
                    }
                }
            }
        }
    }

}
