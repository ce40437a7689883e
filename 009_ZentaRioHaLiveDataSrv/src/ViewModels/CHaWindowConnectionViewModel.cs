/*
 * Backs a dialog for choosing how the live-data service gets its data: either an Info360 login or
 * a database (historian) connection. The result is handed to the owning sensor-list window. The
 * constructor takes the most recently saved connection from the "Live Data Service", snapshots
 * some of its fields for change detection, and wires the commands. Database choices cascade: a
 * server name creates a CHaConnectionBuilder, which lists connection types, and the current type
 * lists providers. Each of these steps does nothing unless the mode is Database. Saving first
 * proves the connection opens, then stores it through the service and reports the outcome as JSON
 * to the "Map Service".
 */
using static Obvebex.Common.CHaMsgInfo;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv.MVVMBase;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Services;
using ZentaRio.HaLiveDataSrv.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZentaRio.HaLiveDataSrv.ViewModels
{
    /// <summary>
    /// Most properties raise change notifications by literal name, so renaming one needs its string
    /// changed too; Info360ConnInfo and Hours raise none.
    /// </summary>
    public class CHaWindowConnectionViewModel : CHaViewModelBase
    {
        /// <summary>
        /// Stays null until PopulateConnectionType runs in Database mode, and is null again when
        /// CHaConnectionBuilder.Create returns null for the server; TestConnection and
        /// GetDatabaseList check for that.
        /// </summary>
        public CHaConnectionBuilder ConnectionBuilder { get; set; }
        private CHaLiveDataConnectionInfo _connInfo;
        /// <summary>
        /// Snapshot made by DeepCopyConnInfo when the dialog opens; ValidateConnInfoChange compares
        /// the edited ConnInfo against it.
        /// </summary>
        private CHaLiveDataConnectionInfo _originConnInfo;

        private CHaLiveDataInfo360ConnectionInfo _info360ConnInfo;
        /// <summary>
        /// These names reach PopulateConnectionType through the server load and change commands,
        /// which pass them to CHaConnectionBuilder.Create.
        /// </summary>
        private ObservableCollection<string> _servers = new ObservableCollection<string> { "ClearSCADA", "PI", "SQL Server", "Oracle" };
        private ObservableCollection<string> _types = new ObservableCollection<string>();
        private ObservableCollection<CHaConnectionProvider> _providers;
        private ObservableCollection<string> _databases;

        /// <summary>
        /// Replaced by the constructor's argument and later by ChangeConnectionType; the populate
        /// and database-list methods return early unless it is Database.
        /// </summary>
        private LiveDataConnectionMode _connMode = LiveDataConnectionMode.None;
        private bool _isInfo360Checked;
        private bool _isDatabaseChecked;
        private bool _isLoggedIn;

        public CHaWindowConnectionViewModel(LiveDataConnectionMode mode)
        {
            // The service is found by its registered name; if it is missing, the constructor
            // returns before ConnInfo, Hours or any command is set.
            CHaLiveDataSrv srv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            if (srv == null)
            {
                return;
            }
            IList<CHaLiveDataConnectionInfo> connInfos = srv.GetAllConnectionInfo();
            // With no saved connection a blank one is edited; otherwise the last in the list is,
            // e.g. index 2 of three.
            if (connInfos.Count == 0)
            {
                _connInfo = new CHaLiveDataConnectionInfo();
            }
            else
            {
                _connInfo = connInfos[connInfos.Count - 1];
            }
            Hours = new ObservableCollection<TimeSpan>();
            // Yields 25 whole-hour offsets from -12:00 to +12:00 inclusive; i = -5 gives
            // -05:00:00.
            for (int i = -12; i <= 12; i++)
            {
                TimeSpan offset = new TimeSpan(i, 0, 0);
                Hours.Add(offset);
            }


            _connMode = mode;
            // The two radio flags are derived from the mode here; the ConnMode setter does not
            // change them afterwards.
            _isDatabaseChecked = _connMode == LiveDataConnectionMode.Database;
            _isInfo360Checked = _connMode == LiveDataConnectionMode.Info360;
            _info360ConnInfo = srv.GetLoginSrv().ConnInfo;
            // Counts as logged in when the login service already holds Info360 connection info.
            _isLoggedIn = _info360ConnInfo != null;

            SaveConnectionCommand = new RelayCommand(SaveConnection);
            ServerLoadCommand = new RelayCommand(ServerLoad);
            ServerChangeCommand = new RelayCommand(ServerChange);
            TypeLoadCommand = new RelayCommand(TypeLoad);
            TypeChangeCommand = new RelayCommand(TypeChange);
            PasswordChangeCommand = new RelayCommand(PasswordChange);
            TestDatabaseConnectionCommand = new RelayCommand(TestConnection);
            InitialDatabaseListCommand = new RelayCommand(InitialDatabaseList);
            GetDatabaseListCommand = new RelayCommand(GetDatabaseList);
            ConnectionTypeChangedCommand = new RelayCommand(ChangeConnectionType);
            // Must run after _connInfo is chosen so the snapshot reflects the connection as the
            // dialog opened.
            DeepCopyConnInfo();
        }

        public CHaLiveDataConnectionInfo ConnInfo
        {
            get
            {
                return _connInfo;
            }
            set
            {
                _connInfo = value;
                RaisePropertyChanged("ConnInfo");
            }
        }

        public CHaLiveDataInfo360ConnectionInfo Info360ConnInfo
        {
            get
            {
                return _info360ConnInfo;
            }
            set
            {
                _info360ConnInfo = value;
            }
        }

        public ObservableCollection<string> Servers
        {
            get
            {
                return _servers;
            }
            set
            {
                _servers = value;
                RaisePropertyChanged("Servers");
            }
        }

        public ObservableCollection<string> Types
        {
            get
            {
                return _types;
            }
            set
            {
                _types = value;
                RaisePropertyChanged("Types");
            }
        }

        public ObservableCollection<CHaConnectionProvider> Providers
        {
            get
            {
                return _providers;
            }
            set
            {
                _providers = value;
                RaisePropertyChanged("Providers");
            }
        }


        public ObservableCollection<TimeSpan> Hours { get; set; }

        public ObservableCollection<string> Databases
        {
            get
            {
                return _databases;
            }
            set
            {
                _databases = value;
                RaisePropertyChanged("Databases");
            }
        }

        public bool IsInfo360Checked
        {
            get
            {
                return _isInfo360Checked;
            }
            set
            {
                _isInfo360Checked = value;
                RaisePropertyChanged("IsInfo360Checked");
            }
        }

        public bool IsDatabaseChecked
        {
            get
            {
                return _isDatabaseChecked;
            }
            set
            {
                _isDatabaseChecked = value;
                RaisePropertyChanged("IsDatabaseChecked");
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                return _isLoggedIn;
            }
            set
            {
                _isLoggedIn = value;
                RaisePropertyChanged("IsLoggedIn");
            }
        }

        public LiveDataConnectionMode ConnMode
        {
            get
            {
                return _connMode;
            }
            set
            {
                _connMode = value;
                RaisePropertyChanged("ConnMode");
            }
        }
        public RelayCommand PasswordChangeCommand { get; set; }
        public RelayCommand SaveConnectionCommand { get; set; }
        public RelayCommand ServerChangeCommand { get; set; }
        public RelayCommand ServerLoadCommand { get; set; }
        public RelayCommand TypeChangeCommand { get; set; }
        public RelayCommand TypeLoadCommand { get; set; }
        public RelayCommand TestDatabaseConnectionCommand { get; set; }
        public RelayCommand GetDatabaseListCommand { get; set; }
        public RelayCommand InitialDatabaseListCommand { get; set; }
        public RelayCommand ConnectionTypeChangedCommand { get; set; }
        /// <summary>
        /// The PasswordBox itself is passed because WPF does not allow binding to its Password; any
        /// other argument is ignored.
        /// </summary>
        private void PasswordChange(object parameter)
        {
            if (parameter == null || !(parameter is PasswordBox))
            {
                return;
            }
            PasswordBox passwordBox = (PasswordBox)parameter;
            ConnInfo.Password = passwordBox.Password;
        }
        /// <summary>
        /// The parameter must be this dialog's Window, whose Owner has a
        /// CHaWindowSensorListViewModel as DataContext. The window is disabled during the work and
        /// re-enabled in finally, including after an error is reported.
        /// </summary>
        private void SaveConnection(object parameter)
        {
            ArcGIS.Desktop.Framework.Threading.Tasks.ProgressDialog progressDialog = null;
            try
            {
                CHaLiveDataSrv? srv = (CHaLiveDataSrv?)CHaSrvMgr.Instance.GetSrv("Live Data Service");
                if (srv == null)
                {
                    return;
                }
                ((Window)parameter).IsEnabled = false;

                if (IsDatabaseChecked)
                {
                    progressDialog = new ArcGIS.Desktop.Framework.Threading.Tasks.ProgressDialog("Connecting to database...", false);
                    progressDialog.Show();
                    CHaSrv mapService = CHaSrvMgr.Instance.GetSrv("Map Service");
                    IDictionary<string, object> message = new Dictionary<string, object>();
                    message.Add("EventName", "LiveDataAdapterConnection");
                    message.Add("ConnectionType", "historian");
                    //连接
                    string source = ConnectionBuilder.BuildConnectionString(ConnInfo.Type, ConnInfo.Provider, ConnInfo.Source, ConnInfo.Username, ConnInfo.Password);
                    // Opening and then closing proves the settings work before anything is stored.
                    // A failure jumps to catch, so nothing is saved and no JSON is sent; the
                    // closed connection stays on srv.DatabaseConnection.
                    srv.DatabaseConnection = ConnectionBuilder.BuildConnection(ConnInfo.Type, source);
                    srv.DatabaseConnection.Open();
                    srv.DatabaseConnection.Close();
                    // When no compared field differs from the snapshot, the owner still gets
                    // ConnInfo and the window closes, but nothing is stored and Map Service
                    // receives LoginStatus "login_failed".
                    if (!ValidateConnInfoChange())
                    {
                        ((CHaWindowSensorListViewModel)((Window)parameter).Owner.DataContext).CurrentConnectionInfo = ConnInfo;
                        ((Window)parameter).Close();
                        message.Add("LoginStatus", "login_failed");
                        string json = JsonConvert.SerializeObject(message);
                        mapService.OnCmdMsg(CmdMsg.CMD_DB_QUERY_RESULT, "Map Service", json);
                        return;
                    }
                    string Id = string.Empty;
                    // Storing must succeed and return a non-blank Id; otherwise the window stays
                    // open, is re-enabled in finally, and an error is shown.
                    if (!srv.UpdateConnectionInfo(ConnInfo, out Id) || string.IsNullOrWhiteSpace(Id))
                    {
                        message.Add("LoginStatus", "login_failed");
                        string json = JsonConvert.SerializeObject(message);
                        mapService.OnCmdMsg(CmdMsg.CMD_DB_QUERY_RESULT, "Map Service", json);
                        CMsgSrv.SysMsg("Failed to update connection.", MsgType.MSG_TYPE_ERROR);
                        return;
                    }
                    // The returned Id is written back so the owner receives the stored identifier.
                    ConnInfo.Id = Id;
                    CMsgSrv.SysMsg("Successfully updated connection.", MsgType.MSG_TYPE_INFORMATION);
                    ((Window)parameter).Close();
                    ((CHaWindowSensorListViewModel)((Window)parameter).Owner.DataContext).ConnMode = LiveDataConnectionMode.Database;
                    ((CHaWindowSensorListViewModel)((Window)parameter).Owner.DataContext).CurrentConnectionInfo = ConnInfo;
                    // The message then serializes as
                    // {"EventName":"LiveDataAdapterConnection","ConnectionType":"historian","LoginStatus":"login"}.
                    message.Add("LoginStatus", "login");
                    string json2 = JsonConvert.SerializeObject(message);
                    mapService.OnCmdMsg(CmdMsg.CMD_DB_QUERY_RESULT, "Map Service", json2);
                    // Written only after a successful database save.
                    HxDll.Hx_DataBagSaveString(1, "LDA Options", "Connection Mode", "0");
                }
                else if (IsInfo360Checked)
                {
                    // Blocks on the Map Service's Info360 login status. If logged in, the owner
                    // gets Info360 mode and the login info loaded from file; otherwise the owner
                    // is reset to None with no connection. This branch leaves the window open.
                    if (CHaSrvMgr.Instance.GetSrv("Map Service").OnCmdMsg(CmdMsg.CMD_INFO360_LOGIN_STATUS, "Map Service").Result)
                    {
                        ((CHaWindowSensorListViewModel)((Window)parameter).Owner.DataContext).ConnMode = LiveDataConnectionMode.Info360;
                        ((CHaWindowSensorListViewModel)((Window)parameter).Owner.DataContext).CurrentConnectionInfo = CHaLiveDataSrv.Instance.LoadLoginInfoFromFile();
                    }
                    else
                    {
                        ((CHaWindowSensorListViewModel)((Window)parameter).Owner.DataContext).ConnMode = LiveDataConnectionMode.None;
                        ((CHaWindowSensorListViewModel)((Window)parameter).Owner.DataContext).CurrentConnectionInfo = null;
                    }
                }
            }
            catch (Exception e)
            {
                // Catches any failure above, including the open test and the casts of the window
                // and its owner.
                CMsgSrv.SysMsg("Failed to update connection: " + e.Message, MsgType.MSG_TYPE_ERROR);
            }
            finally
            {
                // Only the database branch creates a progress dialog, so it may be null here.
                if (progressDialog != null)
                {
                    progressDialog.Hide();
                    progressDialog.Dispose();
                }
                ((Window)parameter).IsEnabled = true;
            }
        }

        /// <summary>
        /// Unlike ServerChange, this only refills the type list and keeps the saved field values,
        /// fitting the first load of a stored connection.
        /// </summary>
        private void ServerLoad(object parameter)
        {
            if (parameter == null || !(parameter is string))
            {
                return;
            }

            string server = (string)parameter;
            PopulateConnectionType(server);
        }

        private void ServerChange(object parameter)
        {
            try
            {
                if (parameter == null || !(parameter is string))
                {
                    return;
                }
                string server = (string)parameter;
                PopulateConnectionType(server);
                // A new server selects its first type and clears credentials, source, database and
                // the database list. If no types came back, the fields are left unchanged.
                if (Types.Count > 0)
                {
                    ConnInfo.Type = Types[0];
                    ConnInfo.Username = "";
                    ConnInfo.Password = "";
                    ConnInfo.Source = "";
                    ConnInfo.Database = "";
                    Databases = new ObservableCollection<string>();
                }
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Loading server information error: " + e.Message, MsgType.MSG_TYPE_ERROR);
            }
        }

        /// <summary>
        /// Refills providers without touching ConnInfo.Provider, so a loaded connection keeps its
        /// saved provider.
        /// </summary>
        private void TypeLoad(object parameter)
        {
            if (parameter == null || !(parameter is string))
            {
                return;
            }
            string type = (string)parameter;
            PopulateConnectionProvider(type);
        }

        private void TypeChange(object parameter)
        {
            try
            {
                // A missing or non-string argument becomes an empty string; providers are looked
                // up from ConnInfo.Type, not from this argument.
                if (parameter == null || !(parameter is string))
                {
                    parameter = string.Empty;
                }

                string type = (string)parameter;
                PopulateConnectionProvider(type);
                if (Providers.Count > 0)
                {
                    // A new type selects the first provider's name.
                    ConnInfo.Provider = Providers[0].Name;
                }

            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Loading database providers error: " + e.Message, MsgType.MSG_TYPE_ERROR);
            }
        }

        /// <summary>
        /// Builds the connection string from the current fields, opens the connection and disposes
        /// it; nothing is stored, and success or the exception text is shown.
        /// </summary>
        private void TestConnection(object parameter)
        {
            try
            {
                if (ConnectionBuilder == null)
                {
                    CMsgSrv.SysMsg("Please select the server!", MsgType.MSG_TYPE_ERROR);
                    return;
                }
                string source = ConnectionBuilder.BuildConnectionString(ConnInfo.Type, ConnInfo.Provider, ConnInfo.Source, ConnInfo.Username, ConnInfo.Password);
                using (DbConnection connection = ConnectionBuilder.BuildConnection(ConnInfo.Type, source))
                {
                    connection.Open();
                }
                CMsgSrv.SysMsg("Connection was successful!", MsgType.MSG_TYPE_INFORMATION);
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Connection failed: \r\n" + e.Message, MsgType.MSG_TYPE_ERROR);
            }
        }

        /// <summary>
        /// Guarded the same way as GetDatabaseList and then delegates to it.
        /// </summary>
        private void InitialDatabaseList(object parameter)
        {
            if (ConnMode != LiveDataConnectionMode.Database)
            {
                return;
            }
            GetDatabaseList(parameter);
        }

        /// <summary>
        /// Lists the databases reachable with the current fields. It returns quietly without a
        /// builder or with a blank connection string. A null or empty result keeps the previous
        /// list.
        /// </summary>
        private void GetDatabaseList(object parameter)
        {
            if (ConnMode != LiveDataConnectionMode.Database)
            {
                return;
            }
            if (ConnectionBuilder == null)
            {
                return;
            }
            string connectionString = ConnectionBuilder.BuildConnectionString(ConnInfo.Type, ConnInfo.Provider, ConnInfo.Source, ConnInfo.Username, ConnInfo.Password);
            if (String.IsNullOrWhiteSpace(connectionString))
            {
                return;
            }
            using (DbConnection connection = ConnectionBuilder.BuildConnection(ConnInfo.Type, connectionString))
            {
                string[] databases = ConnectionBuilder.GetDatabases(connection);
                if (databases == null || databases.Length == 0)
                {
                    return;
                }
                Databases = new ObservableCollection<string>(databases);
            }
        }

        /// <summary>
        /// The parameter is an object array whose second element is the type name; a name other
        /// than "Info360" or "Database" leaves the mode unchanged.
        /// </summary>
        private void ChangeConnectionType(object parameter)
        {
            object[] paras = (object[])parameter;
            string type = (string)paras[1];
            if (type == "Info360")
            {
                ConnMode = LiveDataConnectionMode.Info360;
                return;
            }
            if (type == "Database")
            {
                ConnMode = LiveDataConnectionMode.Database;
                return;
            }
        }



        /// <summary>
        /// Each call replaces the builder for the given server. A null builder empties the type
        /// list and clears ConnInfo.Type, which in turn makes PopulateConnectionProvider empty the
        /// providers.
        /// </summary>
        private void PopulateConnectionType(string server)
        {
            if (ConnMode != LiveDataConnectionMode.Database)
            {
                return;
            }
            this.ConnectionBuilder = CHaConnectionBuilder.Create(server);
            if (ConnectionBuilder != null)
            {
                Types = new ObservableCollection<string>(ConnectionBuilder.GetTypes());
            }
            else
            {
                Types = new ObservableCollection<string>();
                ConnInfo.Type = string.Empty;
            }
        }

        /// <summary>
        /// An empty ConnInfo.Type empties the providers and clears ConnInfo.Provider. A type with
        /// no providers keeps the previous list.
        /// </summary>
        private void PopulateConnectionProvider(string type)
        {
            if (ConnMode != LiveDataConnectionMode.Database)
            {
                return;
            }
            if (ConnInfo == null || string.IsNullOrEmpty(ConnInfo.Type))
            {
                Providers = new ObservableCollection<CHaConnectionProvider>();
                ConnInfo.Provider = string.Empty;
                return;
            }
            CHaConnectionProvider[] providers = ConnectionBuilder.GetProviders(ConnInfo.Type);
            if (providers == null || providers.Length == 0)
            {
                return;
            }
            Providers = new ObservableCollection<CHaConnectionProvider>(providers.ToList());
        }

        /// <summary>
        /// Copies only Name, Description, Type, Provider and Server; Username, Password, Source and
        /// Database are not copied.
        /// </summary>
        private void DeepCopyConnInfo()
        {
            if (_connInfo == null)
            {
                return;
            }
            _originConnInfo = new CHaLiveDataConnectionInfo();
            _originConnInfo.Name = _connInfo.Name;
            _originConnInfo.Description = _connInfo.Description;
            _originConnInfo.Type = _connInfo.Type;
            _originConnInfo.Provider = _connInfo.Provider;
            _originConnInfo.Server = _connInfo.Server;
        }
        /// <summary>
        /// True when any of the seven compared fields differs from the snapshot, e.g. Name "A"
        /// changed to "B". False when either object is null.
        /// </summary>
        public bool ValidateConnInfoChange()
        {
            bool flag = false;
            if (_originConnInfo == null || _connInfo == null) return flag;
            flag = _originConnInfo.Name != _connInfo.Name
                || _originConnInfo.Description != _connInfo.Description
                || _originConnInfo.Type != _connInfo.Type
                || _originConnInfo.Provider != _connInfo.Provider
                || _originConnInfo.Server != _connInfo.Server
                || _originConnInfo.Password != _connInfo.Password
                || _originConnInfo.Source != _connInfo.Source
                ;
            return flag;
        }
    }
}
