/*
 * Dialog that adds or edits one sensor and its mapping, binding to itself and raising
 * PropertyChanged by hand. On load it reads connections from the Live Data Service, names a new
 * sensor in Add mode and picks a default connection. Choosing a connection builds a
 * CHaLiveDataAdapter that fills empty table, field and where values with suggestions. Table and
 * column lists are fetched from the adapter when their dropdown first opens and cached until the
 * connection or table changes. OK saves the sensor, then the mapping with the sensor's new id, and
 * closing passes Owner, Sensor, Mapping and Mode to ParseSensorInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualBasic;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using ZentaRio.HaServices;
using ZentaRio.HaLiveDataSrv.Services;
using ZentaRio.HaLiveDataSrv.Models;


namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// CHaWindow_Sensor.xaml 的交互逻辑
    /// </summary>
    public partial class CHaWindowSensor : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the same reference as Sensor when an existing sensor is edited, not a copy.
        /// </summary>
        CHaLiveDataSensorInfo _defaultSensor;
        public CHaLiveDataConnectionInfo[] Connections { get; set; }

        /// <summary>
        /// The setter also raises Units, because Units is derived from Sensor.Type and a bound unit
        /// list must reload when the type changes.
        /// </summary>
        public string Type
        {
            get { return Sensor.Type; }
            set
            {
                Sensor.Type = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Type"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Units"));
            }
        }
        /// <summary>
        /// Returns null for a null or unknown type, e.g. "Head" gives {"ft","m"} while "Speed"
        /// gives null.
        /// </summary>
        public string[] Units
        {
            get
            {
                if (Sensor.Type == null) return null;
                if (!TypeUnits.ContainsKey(Sensor.Type)) return null;
                return TypeUnits[Sensor.Type];
            }
        }
        public string[] Tables { get; set; }
        public string[] Columns { get; set; }

        /// <summary>
        /// Compared with "Add" on load and handed back unchanged through ParseSensorInfo on close.
        /// </summary>
        public string Mode { get; set; }

        public CHaLiveDataAdapter LiveDataAdapter { get; set; }
        public CHaLiveDataSensorInfo Sensor { get; set; } = new CHaLiveDataSensorInfo();
        public CHaLiveDataMappingInfo Mapping { get; set; } = new CHaLiveDataMappingInfo();
        /// <summary>
        /// Keys must match Sensor.Type strings exactly. The first unit in each array is the
        /// fallback that ComboBox_SelectionChanged assigns when the current unit does not belong to
        /// the type.
        /// </summary>
        public Dictionary<string, string[]> TypeUnits { get; } = new Dictionary<string, string[]>
        {
            {"Flow",new string[]{
                "cfs","gpm","mgd","Imgd","a-f/d","L/s","Lpm","ML/d","m3/h","m3/d"
            }},{ "Pressure",new string[]{
                "psi","kPa","bar","m"
            }},{"Volume",new string[]{
                "ft3","MG","acre-ft","ML","us gallon","liter","m3"
            }},{"Head",new string[]{
                "ft","m"
            }},{"Level",new string[]{
                "ft","m"
            }},{"% Full",new string[]{
                "%"
            }},{"Velocity",new string[]{
                "ft/s","m/s"
            }}
        };
        public int[] NetworkElements { get; set; } = new int[] { 0, 1, 2, 3, 4, 5 };
        /// <summary>
        /// With DataContext set to the window, bindings such as Sensor.Name or Connections resolve
        /// to these properties. In Add mode the fresh Sensor and Mapping instances created by the
        /// initializers are edited.
        /// </summary>
        public CHaWindowSensor(string mode)
        {
            InitializeComponent();
            this.DataContext = this;
            this.Mode = mode;
        }

        /// <summary>
        /// Sensor and Mapping reference the caller's objects rather than copies. Mapping comes from
        /// sensor.MappingInfo, so this constructor needs a non-null sensor.
        /// </summary>
        public CHaWindowSensor(CHaLiveDataSensorInfo sensor, string mode) : this(mode)
        {
            Sensor = sensor;
            Mapping = sensor.MappingInfo;
            _defaultSensor = sensor;
        }
        /// <summary>
        /// Set by the opener. It runs from the Closed handler, so it fires however the window
        /// closes, saved or not.
        /// </summary>
        public Action<Window, CHaLiveDataSensorInfo, CHaLiveDataMappingInfo, string> ParseSensorInfo;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Resetting SizeToContent to Height after each size change keeps the height following the
        /// content, for example when an expander opens, while the width stays as set.
        /// </summary>
        private void CHaWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SizeToContent = SizeToContent.Height;
        }

        private void CHaWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // All service-dependent defaults are skipped when the service is not registered; the
            // quotes checkbox below is still synced.
            CHaLiveDataSrv srv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            if (srv != null)
            {
                Connections = srv.GetAllConnectionInfo().ToArray();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Connections"));
                if (Mode == "Add")
                {
                    // The new sensor gets a generated name, e.g. SENSOR12 when the service returns
                    // 12.
                    this.Sensor.Name = "SENSOR" + srv.GetSensorIDIncremant().ToString();
                }
                if (String.IsNullOrWhiteSpace(Sensor.Connection))
                {
                    // An empty connection defaults to the first one whose upper-cased Server
                    // differs from the excluded name. If none qualifies, Connection stays null.
                    Sensor.Connection = Connections.Where(c => !c.Server.ToUpper().Equals("INFO360COM"))?.FirstOrDefault()?.Id;
                    // Raising Sensor makes bindings re-read nested values that were assigned
                    // directly on the object.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Sensor"));
                }
            }
            // The box starts checked when the tag value contains a double quote anywhere, not only
            // at its ends.
            if (!String.IsNullOrWhiteSpace(Sensor.TagValue) && Sensor.TagValue.IndexOf("\"") != -1)
                this.CheckboxAddQuotes.IsChecked = true;
            else
                this.CheckboxAddQuotes.IsChecked = false;
        }

        private void ComboBoxConnection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SingleOrDefault gives null when no id matches and throws when two connections share
            // the id.
            var connection = Connections.SingleOrDefault(c => Sensor.Connection == c.Id);
            LiveDataAdapter = CHaLiveDataAdapter.Create(connection);
            // Each field is filled only while empty, so an edited sensor keeps its own values
            // across a connection change. The date, time, value and id suggestions all use the
            // table settled just above.
            if (String.IsNullOrWhiteSpace(Sensor.Table))
            {
                Sensor.Table = LiveDataAdapter.GetSuggestedTable();
            }
            if (String.IsNullOrWhiteSpace(Sensor.DateField))
            {
                Sensor.DateField = LiveDataAdapter.GetSuggestedDateColumn(Sensor.Table);
            }
            if (String.IsNullOrWhiteSpace(Sensor.TimeField))
            {
                Sensor.TimeField = LiveDataAdapter.GetSuggestedTimeColumn(Sensor.Table);
            }
            if (String.IsNullOrWhiteSpace(Sensor.ChannelField))
            {
                Sensor.ChannelField = LiveDataAdapter.GetSuggestedValueColumn(Sensor.Table);
            }
            if (String.IsNullOrWhiteSpace(Sensor.TagField))
            {
                Sensor.TagField = LiveDataAdapter.GetSuggestedIdColumn(Sensor.Table);
            }
            // The where clause is checked for null only, so an empty string counts as a deliberate
            // choice and is kept.
            if (Sensor.WhereClause == null)
            {
                Sensor.WhereClause = LiveDataAdapter.GetSuggestedWhereClause(Sensor.Table);
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Sensor"));

            // Clearing the caches makes the next dropdown open query the new adapter. No
            // notification is raised here, so bound lists keep their old items until then.
            Tables = null;
            Columns = null;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps a unit that is valid for the type, otherwise takes the first one, e.g. type
            // Pressure with unit "ft" becomes "psi".
            if (Sensor == null || Sensor.Type == null) return;
            if (!TypeUnits.ContainsKey(Sensor.Type)) return;
            if (TypeUnits[Sensor.Type].Contains(Sensor.Unit)) return;
            Sensor.Unit = TypeUnits[Sensor.Type][0];
        }

        /// <summary>
        /// The query runs only on the first open after the cache was cleared; later opens reuse
        /// Tables.
        /// </summary>
        private async void ComboBoxTable_DropDownOpened(object sender, EventArgs e)
        {
            if (LiveDataAdapter == null) return;
            if (Tables == null)
            {
                Tables = await LiveDataAdapter.GetTablesAsync();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Tables"));
            }
        }

        private void ComboBoxTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Dropping the cached columns makes the next column dropdown query the newly chosen
            // table.
            Columns = null;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Columns"));
        }

        private async void ComboBoxColumn_DropDownOpened(object sender, EventArgs e)
        {
            if (LiveDataAdapter == null) return;
            if (Columns == null)
            {
                // Columns are loaded for whatever Sensor.Table holds at the moment the dropdown
                // opens.
                Columns = await LiveDataAdapter.GetColumnsAsync(Sensor.Table);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Columns"));
            }
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            // ElmType -1 means no element type is chosen, and the map pick below needs one to
            // choose the network type.
            if (Mapping == null || Mapping.ElmType == -1)
            {
                CMsgSrv.SysMsg("Please specify an element type!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return;
            }
            // The main window is activated, and this dialog and each owner up to, but not
            // including, the main window are hidden, so the map can be clicked. The same chain is
            // shown again afterwards.
            Application.Current.MainWindow.Activate();
            for (Window window = this; window != null && Application.Current.MainWindow != window; window = window.Owner)
            {
                window.Hide();
            }
            var elmName = CHaMapSelection.GetHotSelectID(CHaModelSrv.Instance.ElmType2NetworkType(Mapping.ElmType), IntPtr.Zero, true);
            // An empty pick keeps the previous ElmName.
            if (!string.IsNullOrEmpty(elmName))
            {
                Mapping.ElmName = elmName;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Mapping"));
            }
            for (Window window = this; window != null && Application.Current.MainWindow != window; window = window.Owner)
            {
                window.Show();
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Order matters: the sensor is saved first because its returned id becomes
                // Mapping.SensorId. The mapping is saved only after a successful sensor save with
                // a non-empty id.
                var haveResult = false;
                var srv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
                // With no service, the method returns without any message.
                if (srv == null) return;
                var sensorId = string.Empty;
                var mappingId = string.Empty;
                haveResult = srv.ValidateConnection(null);

                if (!haveResult)
                {
                    // Validation failures are thrown so the catch shows them with the shared
                    // "Failed to update sensor:" prefix.
                    throw new Exception("Connection is not valid!");
                }
                if (string.IsNullOrEmpty(Sensor.Name))
                {
                    throw new Exception("Sensor name cannot be null!");
                }
                haveResult = srv.UpdateSensorInfo(Sensor, out sensorId);
                if (haveResult && !string.IsNullOrEmpty(sensorId))
                {
                    Sensor.Id = sensorId;
                    Mapping.SensorId = Sensor.Id;
                    haveResult = srv.UpdateMappingInfo(Mapping, out mappingId);
                }
                if (haveResult)
                {
                    // The window closes only on success, so after a failure the user can correct
                    // the input and press OK again.
                    Mapping.Id = mappingId;
                    CMsgSrv.SysMsg("Successfully updated sensor.", CHaMsgInfo.MsgType.Info, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                    this.Close();
                }
                else
                {
                    CMsgSrv.SysMsg("Failed to update sensor.", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Failed to update sensor: " + ex.Message, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MessageBox, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
        }

        private void CHaWindow_Closed(object sender, EventArgs e)
        {
            // Relies on the opener having set Owner, which is dereferenced here and passed to the
            // callback.
            Owner.Activate();
            ParseSensorInfo?.Invoke(Owner, Sensor, Mapping, Mode);
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // Expanding or collapsing changes the content height, and reusing the size handler
            // restores height auto-sizing.
            CHaWindow_SizeChanged(null, null);
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            CHaWindow_SizeChanged(null, null);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Checking wraps the tag in quotes unless it already contains one, e.g. TAG1 becomes
        /// "TAG1" and an empty tag becomes "". Unchecking strips every double quote, e.g. "A"B"
        /// becomes AB, and turns whitespace-only text into "".
        /// </summary>
        private void CheckboxAddQuotes_Checked(object sender, RoutedEventArgs e)
        {
            var currentCheckBox = (CheckBox)sender;
            if (currentCheckBox.IsChecked.HasValue)
            {
                if (currentCheckBox.IsChecked.Value)
                {
                    if (String.IsNullOrWhiteSpace(Sensor.TagValue))
                    {
                        Sensor.TagValue = "\"\"";
                    }
                    else
                    {
                        if (Sensor.TagValue.IndexOf("\"") == -1)
                        {
                            Sensor.TagValue = "\"" + Sensor.TagValue + "\"";
                        }
                    }
                }
                else
                {
                    if (currentCheckBox.IsChecked.HasValue)
                    {
                        if (!currentCheckBox.IsChecked.Value)
                        {
                            Sensor.TagValue = String.IsNullOrWhiteSpace(Sensor.TagValue) ? "" : Sensor.TagValue.Replace("\"", "");
                        }
                    }
                }
            }
        }
    }
}
