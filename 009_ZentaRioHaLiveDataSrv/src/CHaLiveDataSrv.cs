/*
 * Implements the live data add-on service. It is a singleton that registers with the service
 * manager and turns numbered commands from OnCmdMsg into window launches and scripting-style
 * operations. Connection, sensor and mapping definitions are stored in the CONNECTIONS, SENSORS
 * and MAPPINGS dbf tables under the project's Module\LiveData folder. A sensor points to its
 * connection by Id in CONNECT, and a mapping points to its sensor by Id in SENSOR. Most table
 * operations open their tables through OpenLiveDataTable and release them with Reset in a finally
 * block. The scripting-style commands read JSON that carries a Buffer address; on success they
 * write into that address a pointer to an unmanaged ANSI JSON string, and live data fetches
 * convert the time range between the tenant's IANA timezone and UTC around per-connection adapter
 * calls.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.ModelResult;
using ZentaRio.HaLiveDataSrv.Models.Pattern;
using ZentaRio.HaLiveDataSrv.Services;
using ZentaRio.HaLiveDataSrv.Services.Helper;
using ZentaRio.HaLiveDataSrv.Services.Info360;
using ZentaRio.HaLiveDataSrv.Services.Login;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaLiveDataSrv.ViewModels;
using ZentaRio.HaLiveDataSrv.Views;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using TimeZoneConverter;

namespace ZentaRio.HaLiveDataSrv
{
    /// <summary>
    /// The service is reached in two ways: through Instance, or from the service manager under the
    /// name returned by SrvName, which FetchLiveDataAsync uses. The manager holds whichever object
    /// Init was called on, so the two routes give the same object only when Init ran on the
    /// singleton.
    /// </summary>
    public class CHaLiveDataSrv : CHaSrv, CHaAddOnSrv
    {
        /// <summary>
        /// Set by Init and stays null until then. Nothing else in this class assigns it.
        /// </summary>
        CHaSrvMgr m_oSrvMgr = null;
        /// <summary>
        /// Init replaces this with a new, empty CHaLiveDataInfo on every call. Before Init runs it
        /// is null, and LoadSensorConfig then returns false because LiveDataInfo is null.
        /// </summary>
        CHaLiveDataInfo m_oLiveDataInfo = null;
        /// <summary>
        /// Backing field for Instance. It is created lazily on first access and never cleared by
        /// this class.
        /// </summary>
        static CHaLiveDataSrv singleton = null;
        /// <summary>
        /// Owned by this service: Reset closes and disposes it and then nulls it.
        /// ValidateConnection only checks whether it is non-null.
        /// </summary>
        DbConnection _dbConn = null;

        /// <summary>
        /// The native imports below use DllImport's default ANSI string marshaling. An optional
        /// nIndex of -1 is passed when the caller omits it.
        /// </summary>
        [DllImport("HnSWCPkg.dll")]
        public static extern IntPtr Hx_LDGetOutput(int nIndex = -1);

        /// <summary>
        /// The StringBuilder is marshaled as a writable character buffer, so the caller must give
        /// it enough capacity before the call. factor is passed by reference and can be updated by
        /// the native side; the one-byte return is read as a bool because of the I1 marshaling.
        /// </summary>
        [DllImport("HnSWCPkg.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Hx_LDGetOutputUnit(string type, StringBuilder unit, ref double factor);

        /// <summary>
        /// Arrays are marshaled as pointers to their first element, so the caller must allocate
        /// time with enough room for whatever the native side writes. output is passed through as a
        /// raw pointer.
        /// </summary>
        [DllImport("HnSWCPkg.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Hx_LDGetOutputTime(double[] time, IntPtr output);

        /// <summary>
        /// Same array rule as above: data must be allocated by the caller. elmType, elmName and
        /// type go in as an int and two ANSI strings.
        /// </summary>
        [DllImport("HnSWCPkg.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Hx_LDGetOutputData(int elmType, string elmName, string type, double[] data, IntPtr output);

        /// <summary>
        /// Lazily creates the single instance on first read and returns the same object afterwards.
        /// It does not call Init; registering with the manager is a separate step.
        /// </summary>
        public static CHaLiveDataSrv Instance
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new CHaLiveDataSrv();
                }

                return singleton;
            }
        }

        /// <summary>
        /// Runs Reset when the object is finalized, so a connection still held in _dbConn is closed
        /// and disposed at that point if it was not closed earlier.
        /// </summary>
        ~CHaLiveDataSrv()
        {
            this.Reset();
        }

        public DbConnection DatabaseConnection
        {
            get
            {
                return _dbConn;
            }

            set
            {
                _dbConn = value;
            }
        }

        public CHaLiveDataInfo LiveDataInfo
        {
            get
            {
                return m_oLiveDataInfo;
            }
        }

        /// <summary>
        /// Accepts every add-on command and returns true without reading or assigning any of the
        /// ref arguments.
        /// </summary>
        public bool AddOnCmd(int nCmdType, ref int nData, ref string sData, ref double rData, ref object vaVar)
        {
            return true;
        }

        /// <summary>
        /// A null manager returns false before any field changes. Otherwise the manager is stored,
        /// a fresh CHaLiveDataInfo replaces any earlier one, and the result of AddSrv is returned,
        /// so a failed registration still leaves both fields set.
        /// </summary>
        public override bool Init(CHaSrvMgr oSrvMgr)
        {
            bool bRet = false;

            if (null == oSrvMgr)
            {
                return bRet;
            }

            m_oSrvMgr = oSrvMgr;
            CHaSrv oSrv = this;
            m_oLiveDataInfo = new CHaLiveDataInfo();
            bRet = m_oSrvMgr.AddSrv(oSrv);
            return bRet;
        }

        /// <summary>
        /// Always reports the service as valid. No state is checked.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Dispatches on the numeric value of nCmdMsg. Codes 1001, 1002, 1006 and 1007 pass
        /// vaData1.ToString() as JSON input, so vaData1 must be non-null for them. 1003 pulls time
        /// series through a new CHaInfo360SCADASrv. 1004 and 1005 open windows and always report
        /// true, and any code not listed also returns true. Assigning vaOut only replaces the local
        /// parameter reference.
        /// </summary>
        public override async Task<bool> OnCmdMsg(CmdMsg nCmdMsg, string sTargetService, object vaData1, int nData2, Refer<object> vaOut)
        {
            bool bRet = false;
            vaOut = null;

            switch ((int)nCmdMsg)
            {
                // Codes 3 and 4 only read the current CHaLiveDataInfo into a local and report
                // success. No state changes.
                case 3:
                    {
                        CHaLiveDataInfo oLiveData = m_oLiveDataInfo;
                        bRet = true;
                    }
                    break;
                case 4:
                    {
                        CHaLiveDataInfo oLiveData = m_oLiveDataInfo;
                        bRet = true;
                    }
                    break;
                case 1001:
                    {
                        // The returned bool is FetchLiveDataAsync's own result, which is false
                        // when the fetch failed and its error was already shown.
                        bRet = await FetchLiveDataAsync(vaData1.ToString());
                    }
                    break;
                case 1002:
                    {
                        bRet = LaunchSensorSelection(vaData1.ToString());
                    }
                    break;
                case 1003:
                    {
                        // A new CHaInfo360SCADASrv is built for each 1003 command, so no state is
                        // carried between pulls through this class.
                        CHaInfo360SCADASrv srv = new CHaInfo360SCADASrv();
                        bRet = await srv.PullTimeSeriesData();
                    }
                    break;
                case 1004:
                    {
                        LaunchLiveDataConnection();
                        bRet = true;
                    }
                    break;
                case 1005:
                    {
                        LaunchSCADAEventManager();
                        bRet = true;
                    }
                    break;
                case 1006:
                    {
                        bRet = LoadSensorConfig(vaData1.ToString());
                    }
                    break;
                case 1007:
                    {
                        bRet = LaunchInfo360Result(vaData1.ToString() ?? "");
                    }
                    break;
                // Unknown command codes report success, so callers cannot tell an unhandled code
                // from a handled one by the result.
                default:
                    {
                        bRet = true;
                    }
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Closes and disposes the held database connection, then nulls the field. A second call
        /// therefore finds null and does nothing.
        /// </summary>
        public override void Reset()
        {
            if (_dbConn != null)
            {
                _dbConn.Close();
                _dbConn.Dispose();
            }
            _dbConn = null;
        }


        /// <summary>
        /// This exact text is the key FetchLiveDataAsync passes to CHaSrvMgr.GetSrv to find the
        /// registered service. The setter discards any assigned value, so the name cannot change.
        /// </summary>
        public override string SrvName
        {
            get
            {
                return "Live Data Service";
            }
            set
            {
            }
        }

        /// <summary>
        /// Always 0. The setter ignores assignments.
        /// </summary>
        public override int SrvType
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #region Launch Methods
        /// <summary>
        /// Returns the login service singleton. CheckLogin still checks the result for null.
        /// </summary>
        public CHaLoginSrv GetLoginSrv()
        {
            return CHaLoginSrv.Instance;
        }

        /// <summary>
        /// Opens one non-modal sensor list window owned by the main window. If a sensor list window
        /// named WindowSensorList is already open, it returns at once. The window mode comes from a
        /// stored option, but being logged in forces Info360 mode. A mode without a usable
        /// connection falls back to None, and any exception, including one from parsing the stored
        /// mode, is reported in a status dialog instead of thrown.
        /// </summary>
        public void LaunchLiveDataConnection()
        {
            try
            {
                //Don't allow for multiple same windows
                if (IsWindowOpen<CHaWindowSensorList>("WindowSensorList"))
                {
                    return;
                }

                CHaWindowSensorList window = null;
                // The option is read as text with a default of "2" and cast from int to the enum
                // without a range check. For example, a stored "1" gives
                // (LiveDataConnectionMode)1, and a non-numeric value makes int.Parse throw, which
                // the catch below reports.
                LiveDataConnectionMode connMode = (LiveDataConnectionMode)int.Parse(HxDll.DataBagGetString(1, "LDA Options", "Connection Mode", "2"));
                // CheckLogin is called without needRelogin, so it only reads the status and never
                // prompts. A LoggedIn result overrides the stored mode.
                if (CheckLogin() == Info360LoginStatus.LoggedIn)
                {
                    connMode = LiveDataConnectionMode.Info360;
                }

                switch (connMode)
                {
                    case LiveDataConnectionMode.Database:
                        {
                            //database connections management
                            IList<CHaLiveDataConnectionInfo> connList = GetAllConnectionInfo();
                            // Connections come back in table order, and the last one read becomes
                            // the preselected connection. With three stored connections,
                            // connList[2] is used.
                            if (connList.Count > 0)
                            {
                                //Last connection by default
                                CHaLiveDataConnectionInfo connInfo = connList[connList.Count - 1];
                                window = new CHaWindowSensorList(connMode);
                                ((CHaWindowSensorListViewModel)window.DataContext).CurrentConnectionInfo = connInfo;
                            }
                            else
                            {
                                // No stored database connection opens the window in None mode
                                // instead of Database.
                                window = new CHaWindowSensorList(LiveDataConnectionMode.None);
                            }
                        }
                        break;
                    case LiveDataConnectionMode.Info360:
                        {
                            CHaLiveDataInfo360ConnectionInfo connInfo = this.GetLoginSrv().ConnInfo;
                            // In Info360 mode the login service's ConnInfo must be present. A null
                            // value falls back to None mode the same way an empty connection table
                            // does.
                            if (connInfo == null)
                            {
                                window = new CHaWindowSensorList(LiveDataConnectionMode.None);
                            }
                            else
                            {
                                window = new CHaWindowSensorList(connMode);
                                ((CHaWindowSensorListViewModel)window.DataContext).CurrentConnectionInfo = connInfo;
                            }
                        }
                        break;
                    case LiveDataConnectionMode.None:
                        {
                            window = new CHaWindowSensorList(connMode);
                        }
                        break;
                }

                // The main window becomes the owner, and Show returns without waiting. This
                // differs from most launchers below, which use modal ShowDialog.
                window.Owner = Application.Current.MainWindow;
                window.Show();
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(
                    "Loading connections error!\r\n" + ex.Message + "\r\n" + ex.StackTrace,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "Live Data Adapter");
            }
        }

        /// <summary>
        /// Edits the given sensor when one is passed, otherwise adds a new one, in a modal dialog.
        /// Database mode uses CHaWindowSensor; every other mode, None included, uses the Info360
        /// sensor window. ParseSensorInfo is attached as the callback in both branches, and errors
        /// go to a status dialog.
        /// </summary>
        public void LaunchAddSensor(LiveDataConnectionMode connMode, Window owner = null, CHaLiveDataSensorInfo sensor = null)
        {
            try
            {
                // Only Database selects the database sensor window. Info360 and None both fall
                // through to the Info360 window.
                if (connMode == LiveDataConnectionMode.Database)
                {
                    CHaWindowSensor addSensorWindow;
                    //add or edit
                    if (sensor != null)
                    {
                        addSensorWindow = new CHaWindowSensor(sensor, "Edit");
                    }
                    else
                    {
                        addSensorWindow = new CHaWindowSensor("Add");
                    }

                    if (owner != null)
                    {
                        addSensorWindow.Owner = owner;
                    }

                    // The handler is attached before ShowDialog, because ShowDialog blocks until
                    // the dialog closes and any callback raised while it is open must already find
                    // the subscriber.
                    addSensorWindow.ParseSensorInfo += ParseSensorInfo;
                    addSensorWindow.ShowDialog();
                }
                else
                {
                    CHaWindowInfo360Sensor window;
                    //add or edit
                    if (sensor != null)
                    {
                        window = new CHaWindowInfo360Sensor(sensor, "Edit");
                    }
                    else
                    {
                        window = new CHaWindowInfo360Sensor("Add");
                    }

                    if (owner != null)
                    {
                        window.Owner = owner;
                    }

                    ((CHaWindowInfo360SensorViewModel)window.DataContext).ParseSensorInfo += ParseSensorInfo;
                    window.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(
                    "Add sensor error!\r\n" + ex.Message,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "Live Data Adapter");
            }
        }

        /// <summary>
        /// Does nothing unless the mode is Info360. The dialog mode is "Add" for a null pattern and
        /// "Edit" otherwise, and the owner is set only when one is given.
        /// </summary>
        public void LaunchPattern(LiveDataConnectionMode connMode, Window owner = null, CHaPatternMapping pattern = null)
        {
            if (connMode == LiveDataConnectionMode.Info360)
            {
                CHaWindowPattern window = new CHaWindowPattern(pattern, pattern == null ? "Add" : "Edit");

                if (owner != null)
                {
                    window.Owner = owner;
                }

                window.ShowDialog();
            }
        }

        /// <summary>
        /// Same mode rule as LaunchPattern: only Info360 opens the modal preview. The preview gets
        /// the pattern as given, null included.
        /// </summary>
        public void LaunchPatternPreview(LiveDataConnectionMode connMode, Window owner = null, CHaPatternMapping pattern = null)
        {
            if (connMode == LiveDataConnectionMode.Info360)
            {
                CHaWindowPatternPreview window = new CHaWindowPatternPreview(pattern);

                if (owner != null)
                {
                    window.Owner = owner;
                }

                window.ShowDialog();
            }
        }

        /// <summary>
        /// Keeps at most one gap analysis window, found by the Name "GapAnalysis". An existing one
        /// is restored from minimized and focused, and its sensors and mode are left unchanged. A
        /// new one is built from the arguments and owned by the main window, not by the owner
        /// argument. Errors are reported with their stack trace.
        /// </summary>
        public void LaunchGapAnalysis(Window owner = null, IList<CHaLiveDataSensorInfo> sensors = null, LiveDataConnectionMode connMode = LiveDataConnectionMode.None)
        {
            try
            {
                //single instance for gap analysis
                bool instanceCountOne = false;
                Window wnd = null;
                // The loop stops at the first window with the matching Name. The same Name is
                // given to new windows below, so later calls find them again.
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.Name.Equals("GapAnalysis"))
                    {
                        instanceCountOne = true;
                        wnd = window;
                        if (wnd.WindowState == WindowState.Minimized)
                        {
                            wnd.WindowState = WindowState.Normal;
                        }
                        break;
                    }
                }

                // The window is built only when no window with that Name was found, so sensors and
                // connMode are used only on the first launch.
                if (!instanceCountOne)
                {
                    wnd = new CHaWindowGapAnalysis(sensors, connMode);
                    wnd.Name = "GapAnalysis";
                    wnd.Owner = Application.Current.MainWindow;
                }
                // Show and Focus run on both paths, so a reused window is brought forward as well
                // as a new one.
                wnd.Show();
                wnd.Focus();
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(
                    "Launch gap analysis error!\r\n" + ex.Message + "\r\n" + ex.StackTrace,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "Live Data Adapter");
            }
        }

        /// <summary>
        /// Modal and with no error handling here. OnCmdMsg code 1005 calls it without an owner.
        /// </summary>
        public void LaunchSCADAEventManager(Window owner = null)
        {
            CHaWindowSCADAEventManager window = new CHaWindowSCADAEventManager();
            if (owner != null)
            {
                window.Owner = owner;
            }
            window.ShowDialog();
        }

        /// <summary>
        /// Opens the model mapping dialog in "Edit" mode for a given mapping and in "Add" mode
        /// otherwise. ParseModelMappingInfo is attached before the modal ShowDialog so results
        /// raised while the dialog is open reach the owner's sensor list.
        /// </summary>
        public void LaunchModelResult(Window owner = null, CHaModelMapping mapping = null)
        {
            CHaWindowInfo360ModelMapping window = null;
            if (mapping != null)
            {
                window = new CHaWindowInfo360ModelMapping(mapping, "Edit");
            }
            else
            {
                window = new CHaWindowInfo360ModelMapping("Add");
            }

            if (owner != null)
            {
                window.Owner = owner;
            }

            ((CHaWindowInfo360ModelMappingViewModel)window.DataContext).ParseModelMappingInfo += ParseModelMappingInfo;
            window.ShowDialog();

        }
        #endregion Launch Methods

        #region Parse Methods
        void ParseSensorInfo(Window owner, CHaLiveDataSensorInfo updateSensor, CHaLiveDataMappingInfo mapping, string mode)
        {
        }

        public void ParsePatternInfo(Window owner, CHaPatternMapping mapping, string mode)
        {
        }

        /// <summary>
        /// Applies a mapping returned from the model mapping dialog to the owning sensor list's
        /// ModelMappings. Nothing happens unless the owner is a CHaWindowSensorList and the mapping
        /// has a non-empty Id. Because the collection is observable, the list view sees the change
        /// directly.
        /// </summary>
        void ParseModelMappingInfo(Window owner, CHaModelMapping mapping, string mode)
        {
            if (owner is CHaWindowSensorList && mapping != null && !string.IsNullOrEmpty(mapping.Id))
            {
                // Only the exact text "Add" appends. Any other mode string is treated as an edit
                // of an existing entry.
                if (mode == "Add")
                {
                    ((CHaWindowSensorListViewModel)owner.DataContext).ModelMappings.Add(mapping);
                }
                else
                {
                    // An edit replaces the entry with the same Id in place, which keeps the list
                    // order. For example, with mappings A, B and C and an edited B, index 1 is
                    // overwritten. This expects an entry with that Id to already be in the list.
                    ObservableCollection<CHaModelMapping> mappings = ((CHaWindowSensorListViewModel)owner.DataContext).ModelMappings;

                    CHaModelMapping selected = mappings.FirstOrDefault(p => p.Id == mapping.Id);
                    int index = mappings.IndexOf(selected);
                    mappings[index] = mapping;
                }
            }

        }
        #endregion

        #region Database connections operation methods

        /// <summary>
        /// open dbf database by table name
        /// </summary>
        public static XDBTable OpenLiveDataTable(string sTable, int nAccessMode = -999, int nAutoOpen = -999)
        {
            // Builds <project db path>\Module\LiveData\<table> and opens it only if <table>.dbf
            // exists. For "SENSORS" this checks ...\Module\LiveData\SENSORS.dbf but passes the
            // path without the extension to OpenTable. If there is no database service or no file,
            // it returns null, and callers then return an empty list or false. The -999 defaults
            // are passed through unchanged.
            CHaXDBSrv dbSrv = CHaXDBSrv.GetDBSrv();
            string strPath = "";
            if (dbSrv != null)
            {
                strPath = dbSrv.GetPrjDBPath() + "\\" + "Module\\LiveData\\" + sTable;
                if (File.Exists(strPath + ".dbf"))
                {
                    return dbSrv.OpenTable(strPath, nAccessMode, nAutoOpen);
                }
            }

            return null;
        }

        /// <summary>
        /// read all connections from dbf database
        /// </summary>
        public IList<CHaLiveDataConnectionInfo> GetAllConnectionInfo()
        {
            // Reads every CONNECTIONS record, in table order, into CHaLiveDataConnectionInfo
            // objects. A missing table gives an empty list, not an error.
            IList<CHaLiveDataConnectionInfo> bRet = new List<CHaLiveDataConnectionInfo>();

            XDBTable pConnTable = null;

            try
            {
                pConnTable = OpenLiveDataTable("CONNECTIONS");
                if (pConnTable == null)
                {
                    return bRet;
                }

                HnRecord pConnRec = new HnRecord();

                // RecTop moves to the first record and RecSkip advances until it returns false. A
                // record that FetchRecord cannot read is skipped instead of stopping the loop.
                if (pConnTable.RecTop())
                {
                    do
                    {
                        if (pConnTable.FetchRecord(pConnRec))
                        {
                            CHaLiveDataConnectionInfo connInfo = ReadConnection(pConnRec);
                            bRet.Add(connInfo);
                        }
                    } while (pConnTable.RecSkip());
                }
                return bRet;
            }
            catch (Exception exp)
            {
                // The exception is thrown again to the caller. The finally block still releases
                // the table first.
                throw exp;
            }
            finally
            {
                // Every exit path runs this block, including the early return for a missing table,
                // so the table is released whenever it was opened.
                if (pConnTable != null)
                {
                    pConnTable.Reset();
                }
                pConnTable = null;
            }
        }

        /// <summary>
        /// Removes one stored connection, or, when connInfo is null, selects every sensor whose
        /// CONNECT is not 'info360com'. When deleteSensors is true, the selected sensors and their
        /// mappings are removed through DeleteSensor. The result is false only when CONNECTIONS or
        /// SENSORS is missing. Exceptions are thrown again after both tables are released.
        /// </summary>
        public bool DeleteConnectionInfo(CHaLiveDataConnectionInfo connInfo, bool deleteSensors)
        {
            bool bRet = false;
            XDBTable connTable = null;
            XDBTable sensTable = null;
            try
            {
                connTable = OpenLiveDataTable("CONNECTIONS");
                if (connTable == null)
                {
                    return bRet;
                }

                sensTable = OpenLiveDataTable("SENSORS");
                if (sensTable == null)
                {
                    return bRet;
                }

                string conds = string.Empty;
                HnRecord roRec = new HnRecord();
                HnRecSet roSet = new HnRecSet();

                //导入传感器则需要排除info360的连接
                if (connInfo == null)
                {
                    conds = "CONNECT <> 'info360com'";
                }
                //删除数据库连接
                //delete from info100 connections table
                else if (connTable.SeekRecord(connInfo.Id, roRec, DBConst.XDBRecAccept.XDB_EXACT_ONLY, true))
                {
                    // All CONNECTIONS records with this Id are deleted. The sensor condition is
                    // built only in this branch, so deleteSensors has no effect on a connection
                    // that is not stored.
                    connTable.DeleteAll(connInfo.Id);
                    conds = string.Format("CONNECT = '{0} '", connInfo.Id);
                }

                //按照删除的连接或排除的连接获取需要删除的工况
                if (deleteSensors && !string.IsNullOrEmpty(conds))
                {
                    // A connection that is not stored leaves the condition empty, so no sensor is
                    // deleted. The table is released before DeleteSensor reopens SENSORS for each
                    // row.
                    int count = sensTable.Query(conds, "ID", roSet);
                    sensTable.Reset();
                    sensTable = null;

                    //delete
                    for (int i = 1; i <= count; i++)
                    {
                        // Record sets are 1-based, which is why the loop runs from 1 up to and
                        // including count.
                        HnRecord record = roSet.Item(i);
                        CHaLiveDataSensorInfo sensor = ReadSensor(record);

                        // Each DeleteSensor call opens and releases SENSORS and MAPPINGS itself,
                        // one sensor at a time.
                        DeleteSensor(sensor);
                    }
                }

                // True is returned even when no record matched, because reaching this point only
                // means both tables opened and nothing threw.
                bRet = true;
                return bRet;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (connTable != null)
                {
                    connTable.Reset();
                }
                connTable = null;

                if (sensTable != null)
                {
                    sensTable.Reset();
                }
                sensTable = null;
            }
        }

        /// <summary>
        /// update connection into dbf database
        /// </summary>
        public bool UpdateConnectionInfo(CHaLiveDataConnectionInfo connInfo, out string connId)
        {
            // Saves a connection by deleting any stored record with the same Id, together with
            // every sensor linked to that Id and their mappings, and then appending a new record
            // under a fresh GUID. Editing an existing connection therefore changes its Id and
            // removes its sensors. The new Id is returned through connId, and the method returns
            // false only when a table is missing.
            bool bRet = false;

            XDBTable connTable = null;
            XDBTable sensTable = null;
            connId = string.Empty;

            try
            {
                connTable = OpenLiveDataTable("CONNECTIONS");
                if (connTable == null)
                {
                    return bRet;
                }

                sensTable = OpenLiveDataTable("SENSORS");
                if (sensTable == null)
                {
                    return bRet;
                }

                int nPos = -1;
                HnRecord record = new HnRecord();

                //delete the origin if modified
                if (connTable.SeekRecord(connInfo.Id, record, DBConst.XDBRecAccept.XDB_EXACT_ONLY, true))
                {
                    //delete from info100 connections table
                    connTable.DeleteAll(connInfo.Id);

                    //delete from info100 sensors table
                    string conds = string.Format("CONNECT = '{0} '", connInfo.Id);
                    // The matching sensors are queried first and SENSORS is released before the
                    // delete loop, because each DeleteSensor call reopens SENSORS on its own.
                    HnRecSet roSet = new HnRecSet();
                    int count = sensTable.Query(conds, "ID", roSet);
                    sensTable.Reset();
                    sensTable = null;

                    //delete
                    for (int i = 1; i <= count; i++)
                    {
                        HnRecord sensorRecord = roSet.Item(i);
                        CHaLiveDataSensorInfo sensor = ReadSensor(sensorRecord);

                        DeleteSensor(sensor);
                    }
                }
                // The same record object is cleared and reused for the new row, whether or not a
                // stored record was found above.
                connTable.BlankRecord(record);
                //update id
                record.Item(1).Value = System.Guid.NewGuid().ToString("N").ToUpper();

                // recMode is fixed at 1 here, so the append branch below is the one that runs.
                int recMode = 1; //0 update 1 append
                // The new Id is read back from field 1 after trimming, giving the 32 upper-case
                // hex digits produced by Guid.ToString("N").
                connId = CHaStrHandle.StrTrim(record.Item(1).Value);

                //update name
                nPos = record.FindField("NAME");
                // Each column is looked up by name, and a column the table does not have is
                // skipped. The same pattern is used for the other columns below.
                if (nPos > 0)
                {
                    record.Item(nPos).Value = connInfo.Name;
                }

                //update description
                nPos = record.FindField("DESCRIPT");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = connInfo.Description;
                }

                //update server
                nPos = record.FindField("SERVER");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = connInfo.Server;
                }

                //update type
                nPos = record.FindField("TYPE");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = connInfo.Type;
                }

                //update provider
                nPos = record.FindField("PROVIDER");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = connInfo.Provider;
                }

                //update source
                nPos = record.FindField("SOURCE");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = connInfo.Source;
                }

                //update database
                nPos = record.FindField("DATABASE");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = connInfo.Database;
                }

                //update timezone
                nPos = record.FindField("OFFSET");
                if (nPos > 0)
                {
                    // The TimeSpan is stored as decimal hours rounded to two places. For example,
                    // 5h30m gives 5.5, 5h45m gives 5.75, -3h-30m gives -3.5, and 5h20m gives 5.33.
                    double offset = Math.Round(connInfo.TimeOffset.Hours + connInfo.TimeOffset.Minutes / (double)60, 2);
                    record.Item(nPos).Value = offset;
                }

                //update connection string
                nPos = record.FindField("CONNECT");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = connInfo.ConnectionString;
                }

                if (recMode == 0)
                {
                    bRet = connTable.UpdateRecord(record, true, false);
                }
                else
                {
                    // The append result is the method's result. The Encoded.txt step after it does
                    // not change bRet.
                    bRet = connTable.AppendRecord(record, true, true);
                }

                //encoding id
                CHaXDBSrv dbSrv = CHaXDBSrv.GetDBSrv();
                string strPath = "";
                if (dbSrv != null)
                {
                    // Makes sure an Encoded.txt file exists in the project's Module\LiveData
                    // folder. If there is no database service this step is skipped and the append
                    // result is still returned.
                    strPath = dbSrv.GetPrjDBPath() + "\\" + "Module\\LiveData\\" + "Encoded.txt";
                    if (!File.Exists(strPath))
                    {
                        File.Create(strPath);
                    }
                }

                return bRet;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (connTable != null)
                {
                    connTable.Reset();
                }
                connTable = null;
            }
        }

        public bool UpdateSensorInfo(CHaLiveDataSensorInfo sensor, out string sensorId)
        {
            // Inserts or updates one SENSORS record. If the sensor's Id is found with an exact
            // match, the record is updated in place and keeps that Id. Otherwise a blank record
            // gets a new upper-case GUID and is appended. sensorId reports the Id that was used,
            // and false means a missing table or a failed write.
            bool bRet = false;
            XDBTable roTable = null;
            sensorId = string.Empty;

            try
            {
                roTable = OpenLiveDataTable("SENSORS");
                if (roTable == null)
                {
                    return bRet;
                }

                bool recMode = false;
                int nPos = -1;
                HnRecord record = new HnRecord();

                // Seeking fills the record with the stored values, so columns this method does not
                // write keep their stored contents on update.
                if (!roTable.SeekRecord(sensor.Id, record, DBConst.XDBRecAccept.XDB_EXACT_ONLY, true)) //append
                {
                    // On append the record starts blank, and field 1 takes the new Id before the
                    // named columns are filled in.
                    roTable.BlankRecord(record);
                    //update id
                    string guid = System.Guid.NewGuid().ToString("N").ToUpper();
                    record.Item(1).Value = guid;
                    sensorId = guid;
                    recMode = true; //append
                }
                else
                {
                    sensorId = sensor.Id;
                }

                //update name
                nPos = record.FindField("NAME");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.Name;
                }

                //update description
                nPos = record.FindField("DESCRIPT");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.Description;
                }

                //update type
                nPos = record.FindField("TYPE");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.Type;
                }

                //update connection
                nPos = record.FindField("CONNECT");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.Connection;
                }

                //update table
                nPos = record.FindField("TABLE");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.Table;
                }

                //update date field
                nPos = record.FindField("DATEFIELD");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.DateField;
                }

                //update time field
                nPos = record.FindField("TIMEFIELD");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.TimeField;
                }

                //update channel field
                nPos = record.FindField("CHANNEL");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.ChannelField;
                }

                //update unit
                nPos = record.FindField("UNIT");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.Unit;
                }

                //update tag field name
                nPos = record.FindField("TAGFIELD");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.TagField;
                }

                //update tag value
                nPos = record.FindField("TAGVALUE");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.TagValue;
                }

                //update where clause
                nPos = record.FindField("WHERE");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.WhereClause;
                }

                //update absolute
                nPos = record.FindField("ABSOLUTE");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.Absolute;
                }

                //update Factor
                nPos = record.FindField("FACTOR");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.Factor;
                }

                //update offset
                nPos = record.FindField("OFFSET");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.Offset;
                }

                //update model influence
                nPos = record.FindField("INFLUENCE");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = sensor.ModelInfluence;
                }

                // recMode true means the sensor was not found and the record is appended;
                // otherwise the record that was found is written back.
                if (recMode)
                {
                    bRet = roTable.AppendRecord(record, true, true);
                }
                else
                {
                    bRet = roTable.UpdateRecord(record, true, false);
                }

                return bRet;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (roTable != null)
                {
                    roTable.Reset();
                }
                roTable = null;
            }
        }

        public bool UpdateMappingInfo(CHaLiveDataMappingInfo mapping, out string mappingId)
        {
            // Inserts or updates one MAPPINGS record, using the same pattern as UpdateSensorInfo.
            // An exact Id match updates in place; otherwise a new GUID record is appended.
            // mappingId returns the Id that was used. Only the sensor link, element type and
            // element name are written.
            bool bRet = false;
            XDBTable roTable = null;
            mappingId = string.Empty;

            try
            {
                roTable = OpenLiveDataTable("MAPPINGS");
                if (roTable == null)
                {
                    return bRet;
                }

                bool recMode = false;
                int nPos = -1;
                HnRecord record = new HnRecord();

                if (!roTable.SeekRecord(mapping.Id, record, DBConst.XDBRecAccept.XDB_EXACT_ONLY, true)) //append
                {
                    roTable.BlankRecord(record);
                    //update id
                    string guid = System.Guid.NewGuid().ToString("N").ToUpper();
                    record.Item(1).Value = guid;
                    mappingId = guid;
                    recMode = true; //append
                }
                else
                {
                    mappingId = mapping.Id;
                }

                //update SensorId
                nPos = record.FindField("SENSOR");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = mapping.SensorId;
                }

                //update type
                nPos = record.FindField("ELMTYPE");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = mapping.ElmType;
                }

                //update name
                nPos = record.FindField("ELMNAME");
                if (nPos > 0)
                {
                    record.Item(nPos).Value = mapping.ElmName;
                }

                if (recMode)
                {
                    bRet = roTable.AppendRecord(record, true, true);
                }
                else
                {
                    bRet = roTable.UpdateRecord(record, true, false);
                }

                return bRet;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (roTable != null)
                {
                    roTable.Reset();
                }
                roTable = null;
            }
        }

        /// <summary>
        /// Reads by fixed column position rather than by field name, so it depends on the
        /// CONNECTIONS column order. Positions 1 to 7 and 10 to 12 are read, and positions 8 and 9
        /// are not.
        /// </summary>
        public CHaLiveDataConnectionInfo ReadConnection(HnRecord record)
        {
            CHaLiveDataConnectionInfo info = new CHaLiveDataConnectionInfo
            {
                Id = CHaStrHandle.StrTrim(record.Item(1).Value),
                Name = CHaStrHandle.StrTrim(record.Item(2).Value),
                Description = CHaStrHandle.StrTrim(record.Item(3).Value),
                Server = CHaStrHandle.StrTrim(record.Item(4).Value),
                Type = CHaStrHandle.StrTrim(record.Item(5).Value),
                Provider = CHaStrHandle.StrTrim(record.Item(6).Value),
                Source = CHaStrHandle.StrTrim(record.Item(7).Value),
                Database = CHaStrHandle.StrTrim(record.Item(10).Value),
            };
            // The cast to int truncates minutes, so a stored 5.33 becomes 5 hours and (int)(0.33 *
            // 60) = (int)19.8 = 19 minutes, one minute short of the 5h20m that was saved.
            double offset = record.Item(11).ToDouble;
            // Stored decimal hours are split into hours and minutes. For 5.5 this gives 5h30m, and
            // for -3.5 -3h-30m.
            info.TimeOffset = new TimeSpan((int)Math.Truncate(offset), (int)((offset - Math.Truncate(offset)) * 60), 0);
            info.ConnectionString = CHaStrHandle.StrTrim(record.Item(12).Value);

            return info;
        }

        /// <summary>
        /// Rebuilds a sensor from a SENSORS record. Only the Id comes from a fixed position (1);
        /// the other columns are found by name, and a missing column leaves that property at its
        /// default. This mirrors the columns UpdateSensorInfo writes.
        /// </summary>
        public CHaLiveDataSensorInfo ReadSensor(HnRecord record)
        {
            //simple mapping
            int nPos = -1;
            CHaLiveDataSensorInfo info = new CHaLiveDataSensorInfo();

            info.Id = CHaStrHandle.StrTrim(record.Item(1).Value);

            nPos = record.FindField("NAME");
            if (nPos > 0)
            {
                info.Name = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("DESCRIPT");
            if (nPos > 0)
            {
                info.Description = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("TYPE");
            if (nPos > 0)
            {
                info.Type = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("CONNECT");
            if (nPos > 0)
            {
                info.Connection = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("TABLE");
            if (nPos > 0)
            {
                info.Table = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("DATEFIELD");
            if (nPos > 0)
            {
                info.DateField = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("TIMEFIELD");
            if (nPos > 0)
            {
                info.TimeField = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("CHANNEL");
            if (nPos > 0)
            {
                info.ChannelField = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("UNIT");
            if (nPos > 0)
            {
                info.Unit = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("TAGFIELD");
            if (nPos > 0)
            {
                info.TagField = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("TAGVALUE");
            if (nPos > 0)
            {
                info.TagValue = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("WHERE");
            if (nPos > 0)
            {
                info.WhereClause = CHaStrHandle.StrTrim(record.Item(nPos).Value);
            }

            nPos = record.FindField("ABSOLUTE");
            if (nPos > 0)
            {
                // Only a trimmed value equal to "TRUE" in any letter case gives true. Any other
                // value, including an empty one, gives false.
                info.Absolute = CHaStrHandle.StrTrim(record.Item(nPos).Value).ToUpper() == "TRUE" ? true : false;
            }

            nPos = record.FindField("FACTOR");
            if (nPos > 0)
            {
                // Numeric columns go through Obj2Dbl, while ModelInfluence below is read as an
                // integer from the record item.
                info.Factor = CHaStrHandle.Obj2Dbl(record.Item(nPos).Value);
            }

            nPos = record.FindField("OFFSET");
            if (nPos > 0)
            {
                info.Offset = CHaStrHandle.Obj2Dbl(record.Item(nPos).Value);
            }

            nPos = record.FindField("INFLUENCE");
            if (nPos > 0)
            {
                info.ModelInfluence = record.Item(nPos).ToInt32;
            }

            return info;
        }

        /// <summary>
        /// Reads a MAPPINGS record by fixed position: 1 is the Id, 2 the sensor Id, 3 the element
        /// type and 4 the element name. This relies on the table's column order, unlike
        /// UpdateMappingInfo, which writes by column name.
        /// </summary>
        public CHaLiveDataMappingInfo ReadMapping(HnRecord record)
        {
            //simple mapping
            CHaLiveDataMappingInfo info = new CHaLiveDataMappingInfo
            {
                Id = CHaStrHandle.StrTrim(record.Item(1).Value),
                SensorId = CHaStrHandle.StrTrim(record.Item(2).Value),
                ElmType = record.Item(3).ToInt32,
                ElmName = CHaStrHandle.StrTrim(record.Item(4).Value),
            };

            return info;
        }

        public IList<CHaLiveDataSensorInfo> GetSensors(CHaLiveDataConnectionInfo connInfo = null)
        {
            // Returns every SENSORS record in table order. Each sensor gets the first matching
            // mapping, if any. A missing SENSORS or MAPPINGS table gives an empty list, and both
            // tables are released in the finally block.
            IList<CHaLiveDataSensorInfo> bRet = new List<CHaLiveDataSensorInfo>();

            XDBTable sensTable = null;
            XDBTable mapTable = null;
            try
            {
                sensTable = OpenLiveDataTable("SENSORS");
                if (sensTable == null)
                {
                    return bRet;
                }

                mapTable = OpenLiveDataTable("MAPPINGS");
                if (mapTable == null)
                {
                    return bRet;
                }

                HnRecord sensRec = new HnRecord();

                if (sensTable.RecTop())
                {
                    do
                    {
                        if (sensTable.FetchRecord(sensRec))
                        {
                            CHaLiveDataSensorInfo sensor = ReadSensor(sensRec);

                            //mapping info
                            HnRecSet roSet = new HnRecSet();
                            // The condition matches mappings whose SENSOR equals this sensor's Id.
                            // The space before the closing quote is part of the text passed to
                            // Query.
                            string conds = string.Format("SENSOR = '{0} '", sensor.Id);
                            // When several mappings point to the same sensor, only the first one
                            // in the result set is attached. A sensor without a mapping keeps
                            // MappingInfo unset.
                            if (mapTable.FindField("SENSOR") >= 0 && mapTable.Query(conds, "ID", roSet) > 0)
                            {
                                HnRecord mapRec = roSet.Item(1);
                                sensor.MappingInfo = ReadMapping(mapRec);
                            }

                            bRet.Add(sensor);
                        }
                    } while (sensTable.RecSkip());
                }
                return bRet;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (sensTable != null)
                {
                    sensTable.Reset();
                }
                sensTable = null;

                if (mapTable != null)
                {
                    mapTable.Reset();
                }
                mapTable = null;
            }
        }

        /// <summary>
        /// delete sensor
        /// </summary>
        public bool DeleteSensor(CHaLiveDataSensorInfo sensor)
        {
            // Removes the SENSORS record with the sensor's Id, then every MAPPINGS record that
            // points to it. True is returned once both tables open, even if nothing matched. False
            // means a table is missing.
            bool bRet = false;
            XDBTable sensTable = null;
            XDBTable mapTable = null;
            try
            {
                sensTable = OpenLiveDataTable("SENSORS");
                if (sensTable == null)
                {
                    return bRet;
                }

                mapTable = OpenLiveDataTable("MAPPINGS");
                if (mapTable == null)
                {
                    return bRet;
                }

                //delete sensor record
                HnRecord sensRec = new HnRecord();
                //sensor record
                if (sensTable.SeekRecord(sensor.Id, sensRec, DBConst.XDBRecAccept.XDB_EXACT_ONLY, true))
                {
                    // The exact-match seek positions the table on the found record, and DeleteRec
                    // then removes that current record.
                    sensTable.DeleteRec();
                }

                //delete mapping records
                HnRecSet roSet = new HnRecSet();
                string conds = string.Format("SENSOR = '{0} '", sensor.Id);
                //mapping record
                if (mapTable.FindField("SENSOR") >= 0)
                {
                    // count is the number of mappings that point to this sensor, and the loop
                    // walks the 1-based result set.
                    int count = mapTable.Query(conds, "ID", roSet);
                    if (count > 0)
                    {
                        for (int i = 1; i <= count; i++)
                        {
                            string mappingId = CHaStrHandle.StrTrim(roSet.Item(i).Item(1).Value);
                            // Each mapping is deleted by its own Id, read from field 1 of the
                            // result row.
                            mapTable.DeleteAll(mappingId);
                        }
                    }
                }

                bRet = true;
                return bRet;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (sensTable != null)
                {
                    sensTable.Reset();
                }
                sensTable = null;

                if (mapTable != null)
                {
                    mapTable.Reset();
                }
                mapTable = null;
            }
        }

        /// <summary>
        /// Imports sensors from a user-chosen CSV file. The first line names the columns, matched
        /// by upper-cased name. Each later line with exactly as many comma-separated values as the
        /// header becomes a new sensor plus one mapping. Missing optional columns fall back to
        /// empty text, Factor 1, Offset 0 and ModelInfluence 0. Conversion errors are not caught
        /// here, so rows read before a failure stay saved.
        /// </summary>
        public void BatchImportFromCsv(CHaLiveDataConnectionInfo connInfo)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "csv file (*.csv)|*.csv";
            if (fileDialog.ShowDialog() == true)
            {
                using (StreamReader reader = new StreamReader(fileDialog.FileName))
                {
                    //Read header and define column orders
                    string headerString = reader.ReadLine();
                    IDictionary<string, int> orders = new Dictionary<string, int>();
                    if (headerString != null)
                    {
                        // The header is split on plain commas, with no quoting rules. For example,
                        // "Sensor,SensorType,ElementName" gives orders SENSOR=0, SENSORTYPE=1 and
                        // ELEMENTNAME=2.
                        var headers = headerString.Split(',');
                        for (int i = 0; i < headers.Length; i++)
                        {
                            // Dictionary.Add throws on a repeated key, so two header cells with
                            // the same name in any letter case stop the import with an
                            // ArgumentException.
                            orders.Add(headers[i].ToUpper(), i);
                        }
                    }

                    string strLine = string.Empty;
                    while ((strLine = reader.ReadLine()) != null)
                    {
                        if (string.IsNullOrWhiteSpace(strLine))
                        {
                            continue;
                        }
                        // A row is split the same plain way, so a value that contains a comma
                        // changes the column count.
                        string[] lines = strLine.Split(',');

                        //one by one
                        if (lines.Length == orders.Count)
                        {
                            // elmType stays 0 when the file has no ElementName column. It is used
                            // both to resolve the sensor type and as the mapping's element type.
                            int elmType = 0;
                            if (orders.ContainsKey("ElementName".ToUpper()))
                            {
                                elmType = CHaModelBaseSrv.Instance.LayerName2IDType(lines[3]);
                            }

                            //映射化数据类型，之前已和数据库保持一致
                            CHaLiveDataSensorInfo sensor = new CHaLiveDataSensorInfo
                            {
                                Name = orders.ContainsKey("Sensor".ToUpper()) ? lines[orders["Sensor".ToUpper()]] : string.Empty,
                                Type = orders.ContainsKey("SensorType".ToUpper()) ? LiveDataConsts.GetModelParamName(elmType, lines[orders["SensorType".ToUpper()]]) : string.Empty,
                                Table = orders.ContainsKey("Table".ToUpper()) ? lines[orders["Table".ToUpper()]] : string.Empty,
                                DateField = orders.ContainsKey("DateField".ToUpper()) ? lines[orders["DateField".ToUpper()]] : string.Empty,
                                TimeField = orders.ContainsKey("TimeField".ToUpper()) ? lines[orders["TimeField".ToUpper()]] : string.Empty,
                                ChannelField = orders.ContainsKey("Channel".ToUpper()) ? lines[orders["Channel".ToUpper()]] : string.Empty,
                                Unit = orders.ContainsKey("Unit".ToUpper()) ? lines[orders["Unit".ToUpper()]] : string.Empty,
                                TagField = orders.ContainsKey("TagField".ToUpper()) ? lines[orders["TagField".ToUpper()]] : string.Empty,
                                TagValue = orders.ContainsKey("TagValue".ToUpper()) ? lines[orders["TagValue".ToUpper()]] : string.Empty,
                                Factor = orders.ContainsKey("Factor".ToUpper()) ? Convert.ToDouble(lines[orders["Factor".ToUpper()]]) : 1,
                                Offset = orders.ContainsKey("Offset".ToUpper()) ? Convert.ToDouble(lines[orders["Offset".ToUpper()]]) : 0,
                                Description = orders.ContainsKey("Description".ToUpper()) ? lines[orders["Description".ToUpper()]] : string.Empty,
                                Connection = connInfo as CHaLiveDataInfo360ConnectionInfo != null ? "info360com" : (connInfo == null ? "" : connInfo.Id),
                                ModelInfluence = orders.ContainsKey("ModelInfluence".ToUpper()) ? Convert.ToInt32(lines[orders["ModelInfluence".ToUpper()]]) : 0,
                            };
                            string sensorId = string.Empty;
                            // The Id returned by UpdateSensorInfo links the mapping created below
                            // to this sensor.
                            UpdateSensorInfo(sensor, out sensorId);

                            //add mapping info
                            CHaLiveDataMappingInfo mapping = new CHaLiveDataMappingInfo();
                            // Each imported row gets its own mapping record, so re-importing the
                            // same file adds another sensor and mapping for each row.
                            mapping.SensorId = sensorId;
                            mapping.ElmName = orders.ContainsKey("ElementName".ToUpper()) ? lines[orders["ElementName".ToUpper()]] : string.Empty;
                            mapping.ElmType = elmType;
                            string mappingId = string.Empty;
                            UpdateMappingInfo(mapping, out mappingId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes sensors to a user-chosen CSV file, one line per sensor, with the same column
        /// names BatchImportFromCsv looks for. Every sensor needs MappingInfo set, because its
        /// element name and type are read for every row. Errors are reported in a status dialog,
        /// and success is reported with the file path.
        /// </summary>
        public void BatchExportToCsv(IList<CHaLiveDataSensorInfo> sensors)
        {
            try
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "csv files|*.csv";
                if (dialog.ShowDialog().Value)
                {
                    string filePath = dialog.FileName;
                    // An existing file is deleted first. StreamWriter would overwrite it anyway,
                    // so the new file has only the header and the current sensors.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    using (StreamWriter writer = new StreamWriter(filePath))
                    {
                        // Fifteen columns. Every data line appends fifteen values in this same
                        // order, which keeps the columns aligned when the file is read back.
                        writer.WriteLine("Sensor,SensorType,ElementName,ElementType,Table,DateField,TimeField,Channel,Unit,TagField,TagValue,Factor,Offset,Description,ModelInfluence");
                        foreach (CHaLiveDataSensorInfo sensor in sensors)
                        {
                            string name = sensor.Name;
                            string type = sensor.Type;
                            // A sensor with null MappingInfo throws here. The catch then reports
                            // it, and the lines already written stay in the file.
                            string elmName = sensor.MappingInfo.ElmName;
                            int elmType = sensor.MappingInfo.ElmType;
                            string elmTypeStr = CHaModelBaseSrv.Instance.GetStringElmType(elmType);
                            string table = sensor.Table;
                            string date = sensor.DateField;
                            string time = sensor.TimeField;
                            string channel = sensor.ChannelField;
                            string unit = sensor.Unit;
                            string tagField = sensor.TagField;
                            string tagValue = sensor.TagValue;
                            double factor = sensor.Factor;
                            double offset = sensor.Offset;
                            string description = sensor.Description;
                            int influence = sensor.ModelInfluence;
                            StringBuilder content = new StringBuilder();
                            // Values are joined with plain commas and no quoting. Doubles are
                            // turned into text with the current culture's number format.
                            content.Append(name).Append(",").Append(type).Append(",")
                                .Append(elmName).Append(",").Append(elmTypeStr).Append(",")
                                .Append(table).Append(",").Append(date).Append(",")
                                .Append(time).Append(",").Append(channel).Append(",")
                                .Append(unit).Append(",").Append(tagField).Append(",")
                                .Append(tagValue).Append(",").Append(factor).Append(",")
                                .Append(offset).Append(",").Append(description).Append(",")
                                .Append(influence);
                            writer.WriteLine(content.ToString());
                        }
                        writer.Flush();
                    }
                    CMsgSrv.SysMsg("Export sensors to " + dialog.FileName,
                        CHaMsgInfo.MsgType.MT_INFOR,
                        CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                        MsgBoxStyle.ApplicationModal,
                        false,
                        true,
                        "Live Data Adapter");
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(
                    "Export sensors error!\r\n" + ex.Message,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "Live Data Adapter");
            }
        }

        #endregion

        #region operation using for scripting, the parameters are string in json format, return true or false, when return false, it means something goes wrong. otherwise, the input parameter will be added with a buffer pointer to store result pointer to json result
        /// <summary>
        /// Scripting entry point for command 1001. It deserializes a sensor list, a time range and
        /// a Buffer address. It reads the sensors and their connections from the dbf tables,
        /// converts the range from the tenant's IANA zone to UTC, and fetches data per connection
        /// through an adapter. It then shifts every sample into the tenant zone and writes a
        /// pointer to the ANSI JSON result into Buffer. Failures are reported in a dialog and give
        /// false, and the progress bar is reset in every case.
        /// </summary>
        public async Task<bool> FetchLiveDataAsync(string input)
        {
            try
            {
                // The input is parsed with Newtonsoft.Json. config.Sensors holds sensor Ids, From
                // and To the range in the tenant's zone, and Buffer the address that receives the
                // result pointer.
                CHaSensorConfig config = JsonConvert.DeserializeObject<CHaSensorConfig>(input);

                //get sensor detail information from dbf database
                XDBTable sensorTable = OpenLiveDataTable("SENSORS");
                HnRecord sensorRecord = new HnRecord();
                List<CHaLiveDataSensorInfo> sensorList = new List<CHaLiveDataSensorInfo>();
                // Ids that are not found with an exact match are dropped without a message, so the
                // result can cover fewer sensors than were requested.
                foreach (var id in config.Sensors)
                {
                    sensorRecord.Reset();
                    if (sensorTable.SeekRecord(id, sensorRecord, DBConst.XDBRecAccept.XDB_EXACT_ONLY, true))
                    {
                        sensorList.Add(ReadSensor(sensorRecord));
                    }
                }
                // SENSORS is released here and the same variable is reused for CONNECTIONS. These
                // releases are not in a finally block, so they run only when no exception occurs
                // before them.
                sensorTable.Reset();

                //use sensor's connection id to query connection information from dbf database
                sensorTable = OpenLiveDataTable("CONNECTIONS");
                List<CHaLiveDataConnectionInfo> connectionList = new List<CHaLiveDataConnectionInfo>();
                // Distinct connection Ids give one adapter per connection. The special Id is
                // matched in any letter case.
                foreach (var id in sensorList.Select(s => s.Connection).Distinct())
                {
                    // Sensors marked 'info360com' use the login service's connection. When no one
                    // is logged in, it falls back to the connection built from configuration. If
                    // both are null, these sensors are not fetched.
                    if (id.ToUpper().Equals("INFO360COM"))
                    {
                        CHaLiveDataInfo360ConnectionInfo connInfo = GetLoginSrv().ConnInfo;
                        if (connInfo == null)
                        {
                            //load login information from config file directly when needed
                            connInfo = LoadLoginInfoFromConfig();
                        }

                        if (connInfo != null)
                        {
                            connectionList.Add(connInfo);
                        }
                        continue;
                    }
                    // Other connection Ids are looked up in CONNECTIONS by exact Id, and an Id
                    // that is not found drops its sensors from the fetch.
                    sensorRecord.Reset();
                    if (sensorTable.SeekRecord(id, sensorRecord, DBConst.XDBRecAccept.XDB_EXACT_ONLY, true))
                    {
                        connectionList.Add(ReadConnection(sensorRecord));
                    }
                }
                sensorTable.Reset();

                //fetching
                CHaProgressBarSrv.Instance.InitProBar("Fetching Live Data...", 0, sensorList.Count, 0, 0, 100, null);
                // The service is fetched from the manager by its registered name instead of using
                // this object, and a lookup that returns null ends the fetch with false.
                CHaLiveDataSrv service = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
                if (service == null)
                {
                    return false;
                }

                //tenant info
                IDictionary<string, string> tenantInfo = service.GetTenantInfo();

                //timezone convert time from modesl's timezone to utc
                TimeSpan ts = TimeSpan.Zero;
                // Conversion happens only when tenant info has a non-empty "timezone" entry.
                // Without a login, GetTenantInfo returns an empty dictionary, so From and To are
                // passed to the adapters unchanged.
                if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                {
                    // From and To are read as times in the tenant zone and replaced with UTC. For
                    // example, 08:00 in a zone at UTC-7 becomes 15:00.
                    config.From = service.ConvertTimeFromIANA(config.From, tenantInfo["timezone"], TimeZoneInfo.Utc, out ts);
                    config.To = service.ConvertTimeFromIANA(config.To, tenantInfo["timezone"], TimeZoneInfo.Utc, out ts);
                }

                List<CHaSensorData> sensorData = new List<CHaSensorData>();
                foreach (var connection in connectionList)
                {
                    // A fresh adapter is made for each connection. Its sensors are filtered the
                    // same way connections were matched above: the Info360 connection takes every
                    // sensor marked 'info360com', and others take sensors whose Connection equals
                    // the connection's Id.
                    CHaLiveDataAdapter adapter = CHaLiveDataAdapter.Create(connection);
                    CHaLiveDataSensorInfo[] sensors = null;
                    if (connection is CHaLiveDataInfo360ConnectionInfo)
                    {
                        sensors = sensorList.Where(s => s.Connection.ToUpper().Equals("INFO360COM")).ToArray();
                    }
                    else
                    {
                        sensors = sensorList.Where(s => s.Connection == connection.Id).ToArray();
                    }
                    // Each callback from the adapter moves the progress bar one step. The bar's
                    // maximum was set to the number of sensors found.
                    sensorData.AddRange(await adapter.FetchDataAsync(sensors, config.From, config.To, () =>
                    {
                        CHaProgressBarSrv.Instance.StepProBar(1, false);
                    }));
                }

                //timezone convert time local to model's timezone
                if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                {
                    // Puts From and To back into the tenant zone. The last out value, ts, holds
                    // the zone offset at To and is the starting value for each sample's offset
                    // below.
                    config.From = service.ConvertTimeToIANATimezone(config.From, tenantInfo["timezone"], TimeZoneInfo.Utc, out ts);
                    config.To = service.ConvertTimeToIANATimezone(config.To, tenantInfo["timezone"], TimeZoneInfo.Utc, out ts);
                }

                // sensorData holds the results from all connections in the order they were
                // fetched. Samples are changed in place before serialization.
                foreach (var item in sensorData)
                {
                    foreach (var data in item.Data)
                    {
                        // Each sample is shifted by the zone offset in effect at that sample. For
                        // example, at -7 hours a 15:00 sample becomes 08:00. When no timezone is
                        // known, ts stays zero and times are left unchanged.
                        TimeSpan sampleTs = ts;
                        if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                            service.ConvertTimeToIANATimezone(data.DateTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out sampleTs);
                        data.DateTime = data.DateTime.AddHours(sampleTs.TotalHours);
                    }
                }

                // The serialized result is copied into unmanaged memory with
                // Marshal.StringToHGlobalAnsi, and its pointer is written into the caller's
                // Buffer. The memory is not freed here; it stays allocated for whoever reads the
                // pointer.
                IntPtr ptr = Marshal.StringToHGlobalAnsi(JsonConvert.SerializeObject(sensorData));
                Marshal.WriteIntPtr(config.Buffer, ptr);

                return true;
            }
            catch (Exception exp)
            {
                CMsgSrv.SysMsg(
                    "Fetching live data error!\r\n" + exp.Message,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "Live Data Adapter");
                return false;
            }
            finally
            {
                // Runs after both success and failure, so a bar started above never stays on
                // screen after this method returns.
                CHaProgressBarSrv.Instance.ResetProBar();
            }
        }

        /// <summary>
        /// Scripting entry point for command 1006. It serializes the current sensor mappings to an
        /// unmanaged ANSI string and writes its pointer to the address in the input's Buffer. Empty
        /// input, or no LiveDataInfo or mappings, returns false without touching memory. Parse
        /// errors are reported and give false. Input without a Buffer key still returns true but
        /// writes nothing.
        /// </summary>
        public bool LoadSensorConfig(string input)
        {
            bool bRet = false;
            if (string.IsNullOrEmpty(input))
            {
                return bRet;
            }

            if (LiveDataInfo == null || LiveDataInfo.SensorMappings == null)
            {
                return bRet;
            }

            try
            {
                IntPtr ptr = Marshal.StringToHGlobalAnsi(JsonConvert.SerializeObject(LiveDataInfo.SensorMappings));
                JObject jsonVal = JObject.Parse(input);
                if (jsonVal["Buffer"] != null)
                {
                    // The Buffer value is converted to long before it becomes an IntPtr, so it
                    // must be a JSON integer. A non-integer value throws and is reported by the
                    // catch below.
                    Marshal.WriteIntPtr(new IntPtr((long)jsonVal["Buffer"]), ptr);
                }
            }
            catch (Exception exp)
            {
                CMsgSrv.SysMsg(
                    "Loading sensor config info error!\r\n" + exp.Message,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "Live Data Adapter");
                return bRet;
            }
            bRet = true;
            return bRet;
        }
        #endregion

        /// <summary>
        /// return sensors that are mapped to the network element
        /// </summary>
        public IList<CHaLiveDataSensorInfo> LoadSensorsByNetworkElement(string elmName, int elmType)
        {
            // Finds sensors mapped to one network element. It queries MAPPINGS by element name and
            // type, then looks up each mapped sensor in SENSORS. A missing table gives an empty
            // list, and both tables are released in the finally block.
            IList<CHaLiveDataSensorInfo> bRet = new List<CHaLiveDataSensorInfo>();

            XDBTable sensTable = null;
            XDBTable mapTable = null;
            try
            {
                sensTable = OpenLiveDataTable("SENSORS");
                if (sensTable == null)
                {
                    return bRet;
                }

                mapTable = OpenLiveDataTable("MAPPINGS");
                if (mapTable == null)
                {
                    return bRet;
                }

                HnRecord sensRec;

                //mapping info
                HnRecSet roSet = new HnRecSet();
                // For example, elmName "P1" and elmType 5 give "ELMNAME = 'P1 ' .and. ELMTYPE =
                // 5". The name goes in as given, without escaping.
                string conds = string.Format("ELMNAME = '{0} ' .and. ELMTYPE = {1}", elmName, elmType);

                int count = mapTable.Query(conds, "ID", roSet);

                for (int i = 1; i <= count; i++)
                {
                    HnRecord mapRec = roSet.Item(i);

                    // The sensor Id column is found by name in each mapping record, and its value
                    // is trimmed before the lookup.
                    int nPos = mapRec.FindField("SENSOR");
                    string senId = CHaStrHandle.StrTrim(mapRec.Item(nPos));

                    sensRec = new HnRecord();
                    // This lookup uses XDB_ALIKE_EXPR_NULL instead of the exact-only mode used
                    // elsewhere in this class. A mapping whose sensor is not found adds nothing to
                    // the list.
                    if (sensTable.SeekRecord(senId, sensRec, DBConst.XDBRecAccept.XDB_ALIKE_EXPR_NULL, true))
                    {
                        CHaLiveDataSensorInfo sensor = ReadSensor(sensRec);
                        bRet.Add(sensor);
                    }
                }
                return bRet;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (sensTable != null)
                {
                    sensTable.Reset();
                }
                sensTable = null;

                if (mapTable != null)
                {
                    mapTable.Reset();
                }
                mapTable = null;
            }
        }

        /// <summary>
        /// Scripting entry point for command 1002. It deserializes a sensor selection, shows it in
        /// a modal selection window owned by the main window, and returns whether the dialog closed
        /// with OK. Only on OK is the selection serialized again and its pointer written into
        /// sensorSelection.Buffer. Any exception, including from bad JSON, is thrown to the caller.
        /// </summary>
        public bool LaunchSensorSelection(string input)
        {

            try
            {
                CHaSensorSelectionInfo sensorSelection = JsonConvert.DeserializeObject<CHaSensorSelectionInfo>(input);
                CHaWindowSensorSelection window = new CHaWindowSensorSelection();
                ((CHaWindowSensorSelectionViewModel)window.DataContext).SensorSelection = sensorSelection;
                window.Owner = Application.Current.MainWindow;
                // ShowDialog returns a nullable bool, and GetValueOrDefault turns a null result
                // into false, the same as Cancel.
                bool dialogResult = window.ShowDialog().GetValueOrDefault();
                if (dialogResult) //OK
                {
                    // The same selection object was given to the view model, so what is written
                    // back is the selection as the view model left it.
                    IntPtr ptr = Marshal.StringToHGlobalAnsi(JsonConvert.SerializeObject(sensorSelection));
                    Marshal.WriteIntPtr(sensorSelection.Buffer, ptr);
                }

                return dialogResult;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// when add sensor without specific sensor's name, system will default sensor's names to SENSOR1, SENSOR2 and so on
        /// </summary>
        public int GetSensorIDIncremant()
        {
            // Finds the lowest free default sensor number by probing NAME values SENSOR1, SENSOR2
            // and so on until one has no match. For example, with SENSOR1, SENSOR2 and SENSOR4
            // stored, it returns 3. A missing SENSORS table gives -1.
            int nRet = 1;
            string sName = "SENSOR";
            XDBTable roTable = null;

            try
            {
                roTable = OpenLiveDataTable("SENSORS");
                if (roTable == null)
                {
                    return -1;
                }

                // The loop ends at the first name with no records. It stops because the table has
                // a finite number of names.
                while (true)
                {
                    string conds = string.Format("NAME = '{0} '", sName + nRet.ToString());
                    HnRecSet roSet = new HnRecSet();
                    if (roTable.Query(conds, "ID", roSet) <= 0)
                    {
                        break;
                    }
                    nRet++;
                }

                return nRet;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (roTable != null)
                {
                    roTable.Reset();
                }
                roTable = null;
            }
        }

        /// <summary>
        /// The result depends only on whether DatabaseConnection has been set. The argument is not
        /// read.
        /// </summary>
        public bool ValidateConnection(CHaLiveDataConnectionInfo connInfo = null)
        {
            return DatabaseConnection != null;
        }

        /// <summary>
        /// Info360 remote server address string
        /// </summary>
        public IDictionary<string, string> GetInfo360Settings()
        {
            // Starts with stage "prod". The ini file can replace it, and its presence also adds
            // the "login" entry. Without the file the dictionary holds only "stage".
            IDictionary<string, string> settings = new Dictionary<string, string>();
            settings.Add("stage", "prod"); //default stage prod

            string filePath = CHaAppSrv.GetAppIniFolder() + "\\INFOWRPR.ini";
            CHaWinAPI winApi = new CHaWinAPI();

            //If no config file exists, use default value
            if (!winApi.FileExists(filePath))
            {
                return settings;
            }

            // A stage value of one character or less is ignored and "prod" is kept. For example,
            // "dev" replaces it, but "" or "x" does not.
            string stage = winApi.GetIniStr(filePath, "General", "Stage", 1024, "");
            if (stage.Length > 1)
            {
                settings["stage"] = stage;
            }

            // This entry is added only when the ini file exists. LoadLoginInfoFromConfig supplies
            // the same default when the key is missing.
            settings["login"] = "forge";

            return settings;
        }

        /// <summary>
        /// Load info360 login information from config file
        /// </summary>
        /// <returns>Building account infomation</returns>
        public CHaLiveDataInfo360ConnectionInfo LoadLoginInfoFromConfig()
        {
            // Picks a predefined connection from LiveDataConsts.INFO360_LOGIN_INFORMATION by the
            // key "<login>_<stage>", lower-cased. An unknown combination falls back to the fixed
            // default entry, so the result is never null unless that default maps to null. The
            // CHaLiveDataInfo360ConnectionInfo created first is always replaced.
            CHaLiveDataInfo360ConnectionInfo connInfo = null;

            //Read config setting
            //1. Get stage
            IDictionary<string, string> settings = GetInfo360Settings();

            //Read client info from const list (only with internal access)
            connInfo = new CHaLiveDataInfo360ConnectionInfo();

            // Both parts are lower-cased, so a stage written as "PROD" in the ini file finds the
            // same entry as "prod".
            string stage = settings.ContainsKey("stage") ? settings["stage"].ToLower() : "prod";
            string login = settings.ContainsKey("login") ? settings["login"].ToLower() : "forge";
            if (LiveDataConsts.INFO360_LOGIN_INFORMATION.ContainsKey(login + "_" + stage))
            {
                connInfo = LiveDataConsts.INFO360_LOGIN_INFORMATION[login + "_" + stage];
            }
            else
            {
                connInfo = LiveDataConsts.INFO360_LOGIN_INFORMATION["forge_prod"];
            }

            return connInfo;
        }

        /// <summary>
        /// Load info360 login information from local file, file isn't existed or invalid will return null
        /// </summary>
        /// <returns>Building account infomation</returns>
        public CHaLiveDataInfo360ConnectionInfo LoadLoginInfoFromFile()
        {
            // Reads a saved connection from the project's output folder. A project key K gives
            // K.OUT\Info360\info360conn.dat. An empty key or missing folder gives null without
            // trying the file. Any failure while decrypting or parsing also gives null.
            CHaLiveDataInfo360ConnectionInfo connInfo = null;

            //1. Get project key
            string fileRoot = CHaPrjSrv.GetPrjKey();
            if (string.IsNullOrEmpty(fileRoot))
            {
                return connInfo;
            }

            //2. Read client info from files
            string folderPath = $"{fileRoot}.OUT\\Info360";
            if (!Directory.Exists(folderPath))
            {
                return connInfo;
            }

            string filePath = folderPath + "\\info360conn.dat";
            try
            {
                //Read data from file
                byte[] cipherText = CHaCryptographySrv.DecryptDataFromFile(null, DataProtectionScope.CurrentUser, filePath);
                // The decrypted bytes are decoded with Encoding.Default, so the file must have
                // been written with the same encoding. They are then parsed as the connection
                // JSON.
                connInfo = JsonConvert.DeserializeObject<CHaLiveDataInfo360ConnectionInfo>(Encoding.Default.GetString(cipherText));
                if (connInfo != null)
                {
                    // Server is forced after loading, whatever the file held.
                    connInfo.Server = "Info360com";
                }
                return connInfo;
            }
            catch (Exception)
            {
                // Every exception ends as a null return with no message, so callers cannot tell a
                // corrupt file from a missing one.
                return connInfo;
            }
        }

        /// <summary>
        /// get tenant info default from cache
        /// </summary>
        public IDictionary<string, string> GetTenantInfo()
        {

            // Uses the logged-in connection. With no ConnInfo it returns an empty dictionary
            // without any request, which FetchLiveDataAsync treats as "no timezone".
            IDictionary<string, string> bRet = new Dictionary<string, string>();

            CHaLiveDataInfo360ConnectionInfo connInfo = GetLoginSrv().ConnInfo;
            if (connInfo == null)
            {
                return bRet;
            }
            // Each call sends a new request through the overload below. No result is kept by this
            // method.
            bRet = GetTenantInfo(connInfo);

            return bRet;

        }

        /// <summary>
        /// get tenant info
        /// </summary>
        public IDictionary<string, string> GetTenantInfo(CHaLiveDataInfo360ConnectionInfo connInfo)
        {
            // Requests "<AuthUrl>/v2/settings" and copies selected fields under companySettings
            // into a string dictionary. The JSON field timeZoneIANA is stored under the key
            // "timezone", which FetchLiveDataAsync reads. An empty AuthUrl gives an empty
            // dictionary. Errors are shown in a message box and the entries gathered so far are
            // returned.
            IDictionary<string, string> tenants = new Dictionary<string, string>();
            try
            {
                //Send request
                if (!string.IsNullOrEmpty(connInfo.AuthUrl))
                {
                    // GetSync runs synchronously, so the calling thread waits for the response. A
                    // response that is not a JObject becomes null through the "as" cast and adds
                    // nothing.
                    JObject companyObj = CHaHttpHelper.GetSync($"{connInfo.AuthUrl}/v2/settings", null) as JObject;

                    if (companyObj?["companySettings"] != null)
                    {
                        if (companyObj?["companySettings"]?["projectId"] != null)
                        {
                            tenants.Add("projectId", companyObj["companySettings"]["projectId"].ToString());
                        }

                        if (companyObj?["companySettings"]?["hubId"] != null)
                        {
                            tenants.Add("hubId", companyObj["companySettings"]["hubId"].ToString());
                        }

                        if (companyObj?["companySettings"]?["organization"] != null)
                        {
                            tenants.Add("organization", companyObj["companySettings"]["organization"].ToString());
                        }

                        if (companyObj?["companySettings"]?["organizationName"] != null)
                        {
                            tenants.Add("organizationName", companyObj["companySettings"]["organizationName"].ToString());
                        }

                        if (companyObj?["companySettings"]?["timeZoneIANA"] != null)
                        {
                            // The value is an IANA zone name such as America/Los_Angeles and is
                            // later passed to TZConvert.GetTimeZoneInfo.
                            tenants.Add("timezone", companyObj["companySettings"]["timeZoneIANA"].ToString());
                        }
                        if (companyObj?["companySettings"]?["teamId"] != null)
                        {
                            tenants.Add("teamId", companyObj["companySettings"]["teamId"].ToString());
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors, including a null connInfo, are shown in a modal message box and are not
                // thrown. The caller still gets the dictionary.
                CMsgSrv.SysMsg("Fetch tenant information error: " + exp.Message,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_MSG_BOX,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "GarsaLor Pro");
            }

            return tenants;
        }

        /// <summary>
        /// login status check, parameter for indicating whether force user to login.
        /// </summary>
        /// <param name="needRelogin">when is true, system will send request to check whether logged into info360.
        /// when is false, return login status immediately</param>
        /// <returns>Info360LoginStatus</returns>
        public Info360LoginStatus CheckLogin(bool needRelogin = false)
        {
            // Returns the login service's status. When needRelogin is true and the user is not
            // logged in, the user may be asked and a login may be attempted. A null login service
            // gives Default without asking anything.
            CHaLoginSrv loginSrv = this.GetLoginSrv();
            if (loginSrv == null)
            {
                return Info360LoginStatus.Default;
            }

            Info360LoginStatus loginStatus = loginSrv.CheckLoginStatus();

            //for user to choose whether to login when needed
            if (needRelogin && loginStatus != Info360LoginStatus.LoggedIn)
            {
                // Only Default and SessionExpired ask the user, and the answer replaces
                // needRelogin. Any other status that is not LoggedIn keeps needRelogin true, so
                // login is attempted without a prompt.
                if (loginStatus == Info360LoginStatus.Default)
                {
                    MsgBoxResult result = CMsgSrv.SysMsg("You haven't logged in. Do you want to login now?",
                        CHaMsgInfo.MsgType.MT_QUESTION,
                        CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                        MsgBoxStyle.YesNo,
                        false,
                        true,
                        "Live Data Adapter");
                    needRelogin = result == MsgBoxResult.Yes;
                }

                if (loginStatus == Info360LoginStatus.SessionExpired)
                {
                    MsgBoxResult result = CMsgSrv.SysMsg("Your session has been expired. Do you want to login now?",
                        CHaMsgInfo.MsgType.MT_QUESTION,
                        CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                        MsgBoxStyle.YesNo,
                        false,
                        true,
                        "Live Data Adapter");
                    needRelogin = result == MsgBoxResult.Yes;
                }

                // A successful Login reports LoggedIn. A failed or declined login returns the
                // status read before the prompt.
                if (needRelogin)
                {
                    if (loginSrv.Login())
                    {
                        return Info360LoginStatus.LoggedIn;
                    }
                    return loginStatus;
                }
            }

            return loginStatus;
        }

        /// <summary>
        /// Convert from original timezone to target timezone in iana format
        /// </summary>
        /// <param name="oriTime">original time</param>
        /// <param name="iana">timezone in iana format, eg America/Los_Angeles</param>
        /// <param name="tarTzInfo">target timezone info</param>
        /// <param name="ts">timezone difference</param>
        public DateTime ConvertTimeFromIANA(DateTime oriTime, string iana, TimeZoneInfo tarTzInfo, out TimeSpan ts)
        {
            // Treats oriTime as a wall-clock time in the IANA zone and converts it to tarTzInfo.
            // ts receives target minus original; for example, 08:00 in a zone at UTC-7 becomes
            // 15:00 UTC with ts = +7h. An unknown zone name or any other failure shows an error,
            // returns oriTime unchanged, and sets ts to zero.
            try
            {
                TimeZoneInfo cstZone = TZConvert.GetTimeZoneInfo(iana);
                //cstZone for example: Central Standard Time   Mexico Standard Time
                //BaseUtcOffset    = {-06:00:00}
                //DaylightName = "Mexico Daylight Time"
                //DisplayName = "(UTC-06:00)"
                //Local
                //StandardName = "Mexico Standard Time"
                //SupportsDaylightSavingTime = true
                //Id = "Mexico Standard Time"
                oriTime = new DateTime(oriTime.Ticks, DateTimeKind.Unspecified); //utc to unspecified

                // oriTime has just been given Kind Unspecified, because TimeZoneInfo.ConvertTime
                // throws when a Utc or Local kind does not match the source zone. Unspecified is
                // accepted for any source zone.
                DateTime tarTime = TimeZoneInfo.ConvertTime(oriTime, cstZone, tarTzInfo);
                // The difference is taken between the two wall-clock values, so it already
                // includes any daylight saving shift that applies at this time.
                ts = tarTime - oriTime;

                return tarTime;
            }
            catch (TimeZoneNotFoundException exp)
            {
                CMsgSrv.SysMsg("Invalid IANA name! Use local timezone instead.\r\n" + exp.Message,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "Live Data Adapter");
                // Zero here means callers that add ts leave times unchanged when the zone cannot
                // be resolved.
                ts = TimeSpan.Zero;
                return oriTime;
            }
            catch (Exception exp)
            {
                CMsgSrv.SysMsg("Conversion failed! Use local timezone instead.\r\n" + exp.Message,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "Live Data Adapter");
                ts = TimeSpan.Zero;
                return oriTime;
            }
        }

        /// <summary>
        /// convert time local to model's time zone in iana
        /// </summary>
        public DateTime ConvertTimeToIANATimezone(DateTime oriTime, string iana, TimeZoneInfo oriTzInfo, out TimeSpan ts)
        {
            // The reverse of ConvertTimeFromIANA. oriTime is read in oriTzInfo and converted to
            // the IANA zone, and ts is target minus original. For example, 15:00 UTC becomes 08:00
            // at UTC-7, with ts = -7h. Failures show an error, return oriTime, and set ts to zero.
            try
            {
                TimeZoneInfo cstZone = TZConvert.GetTimeZoneInfo(iana);
                // oriTime keeps its own Kind here. With oriTzInfo set to UTC, as
                // FetchLiveDataAsync passes, a Utc or Unspecified value is accepted by
                // ConvertTime.
                DateTime tarTime = TimeZoneInfo.ConvertTime(oriTime, oriTzInfo, cstZone);
                // FetchLiveDataAsync uses only this difference for each sample. For example, a
                // sample at 15:00 UTC in summer and one in winter can get different offsets across
                // a daylight saving change.
                ts = tarTime - oriTime;

                return tarTime;
            }
            catch (TimeZoneNotFoundException exp)
            {
                CMsgSrv.SysMsg("Invalid IANA name! Use local timezone instead.\r\n" + exp.Message,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "Live Data Adapter");

                ts = TimeSpan.Zero;

                return oriTime;
            }
            catch (Exception exp)
            {
                CMsgSrv.SysMsg("Conversion failed! Use local timezone instead.\r\n" + exp.Message,
                    CHaMsgInfo.MsgType.MT_ERROR,
                    CHaMsgInfo.MsgPlace.MP_STATUS_DLG,
                    MsgBoxStyle.ApplicationModal,
                    false,
                    true,
                    "Live Data Adapter");
                ts = TimeSpan.Zero;
                return oriTime;
            }
        }

        /// <summary>
        /// An empty name matches any open window of type T. Otherwise a window must also have
        /// exactly that Name, compared case-sensitively with string.Equals.
        /// </summary>
        public bool IsWindowOpen<T>(string name = "") where T : Window
        {
            return string.IsNullOrEmpty(name) ? Application.Current.Windows.OfType<T>().Any() : Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }

        /// <summary>
        /// Launch Info360 Result
        /// </summary>
        public bool LaunchInfo360Result(string input)
        {
            // Scripting entry point for command 1007. It deserializes the view model with
            // System.Text.Json and CHaDateTimeConverter and shows it in a modal result window.
            // Only when the dialog returns true is the model serialized again with the same
            // options and its pointer written to model.Buffer. Null JSON or any other result gives
            // false, and exceptions reach the caller.
            try
            {
                // Deserialize the input JSON into a CHaWindowInfo360ResultViewModel object
                var options = new JsonSerializerOptions
                {
                    Converters = { new CHaDateTimeConverter() }
                };
                // The JSON literal null deserializes to a null model, which is handled below;
                // malformed JSON throws instead.
                CHaWindowInfo360ResultViewModel model = System.Text.Json.JsonSerializer.Deserialize<CHaWindowInfo360ResultViewModel>(input,options);
                if (model == null)
                {
                    return false;
                }

                // Show the Info360 Result window
                CHaWindowInfo360Result window = new CHaWindowInfo360Result(model);
                // The window receives the same model object, so what is serialized after OK
                // reflects what the window left in it.
                bool? result = window.ShowDialog();

                // If the window was closed with OK, write the model to the buffer
                if (result == true)
                {
                    // The same options are used for both reading and writing, so dates go back out
                    // in the format CHaDateTimeConverter reads. The ANSI copy is left allocated
                    // for the reader of Buffer.
                    IntPtr ptr = Marshal.StringToHGlobalAnsi(System.Text.Json.JsonSerializer.Serialize(model, options));
                    Marshal.WriteIntPtr(new IntPtr(model.Buffer), ptr);
                    return true;
                }
                else
                {
                    // Return false if the window was closed without OK
                    return false;
                }
            }
            catch (Exception)
            {
                // Rethrow
                throw;
            }
        }
    }
}
