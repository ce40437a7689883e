/*
 * Checks the live data service against project tables built in a fresh temp folder per test. It
 * covers saving and loading a historian connection through the connection dialog's view model, and
 * reading sensor values from a SQLite file through a saved sensor and mapping. It also covers
 * converting cloud readings by the tenant's time zone, SCADA events, gap statistics and the SQLite
 * cache of gap data. The service manager, XDB service and project service are built once and kept
 * in static fields, while each test's constructor points them at its own folder and recreates the
 * three live data tables. Test parallelization is off for the assembly, so the shared services
 * serve one test at a time.
 */
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Xunit;
using ZentaRio.HaLiveDataSrv;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.GapAnalysis;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Services.GapAnalysis;
using ZentaRio.HaLiveDataSrv.Services.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaLiveDataSrv.ViewModels;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A project made by the test: its Module\LiveData tables (CONNECTIONS, SENSORS, MAPPINGS), the
/// project key beside them, and the service manager with the XDB, project and live data services.
/// A SQLite file stands for the historian's SQL Server database.
/// </summary>
public class LiveDataTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "lda" + Guid.NewGuid().ToString("N"));
    string Historian => Path.Combine(dir, "historian.sqlite");
    /// <summary>
    /// The live data service is one shared instance that every test works through.
    /// </summary>
    readonly CHaLiveDataSrv srv = CHaLiveDataSrv.Instance;

    /// <summary>
    /// Minimal table info service: table paths are T plus the table number under PrjDBPath. It
    /// knows no table info or data bags, and every read, write and update reports success.
    /// </summary>
    sealed class TableInfoSrv : IHnTableInfoSrv
    {
        public string PrjDBPath { get; set; }
        public string GetTablePath(int nTableInfo) => Path.Combine(PrjDBPath, "T" + nTableInfo);
        public CHaDataBag DataBag(int nElmType) => null;
        public CHaDataBag[] DataBags => new CHaDataBag[0];
        public bool Init() => true;
        public bool ReadTableInfoData(string sFileName) => true;
        public void Reset() { }
        public HnTableInfo TableInfo(int nTableInfo) => null;
        public bool UpdateTableInfo() => true;
        public bool WriteTableInfoData(string sFileName) => true;
        public int GetJoinTableInfo(int nCatogery, int nElmType) => -1;
    }

    sealed class XdbSrv : CHaXDBSrv
    {
        /// <summary>
        /// Setting the folder replaces the table info service, so table paths resolve under the
        /// test's folder.
        /// </summary>
        public string Dir { set => m_oTableInfoSrv = new TableInfoSrv { PrjDBPath = value }; }
    }

    /// <summary>
    /// Static so the engine and manager outlive each test instance.
    /// </summary>
    static XdbSrv xdb;
    static CHaPrjSrv prj;

    /// <summary>One manager and one XDB engine serve the whole run; each test points them at its folder.</summary>
    public LiveDataTests()
    {
        var liveData = Path.Combine(dir, "Module", "LiveData");
        Directory.CreateDirectory(liveData);
        // Only the first test builds the manager and services; later tests reuse them.
        if (xdb == null)
        {
            var mgr = new CHaSrvMgr();
            // The new manager becomes the current context before the XDB and live data services
            // are initialised on it.
            CHaSrvMgr.SwitchContext(mgr);
            (xdb = new XdbSrv()).Init(mgr);
            prj = new CHaPrjSrv();
            srv.Init(mgr);
        }
        // Each test retargets the XDB service and project key to its own folder, so the tables
        // below and the files the services open stay within it.
        xdb.Dir = dir;
        prj.Key = Path.Combine(dir, "model");
        var S = DBConst.XDBFieldType.XDBFieldTypeString;
        // These are the three tables the service reads: connections, sensors, and the mappings of
        // sensors to model elements.
        Table(xdb, liveData, "CONNECTIONS", ("ID", S, 38), ("NAME", S, 64), ("DESCRIPT", S, 64), ("SERVER", S, 32), ("TYPE", S, 32), ("PROVIDER", S, 64),
            ("SOURCE", S, 200), ("USERNAME", S, 32), ("PASSWORD", S, 32), ("DATABASE", S, 64), ("OFFSET", DBConst.XDBFieldType.XDBFieldTypeDouble, 8), ("CONNECT", S, 200));
        Table(xdb, liveData, "SENSORS", ("ID", S, 38), ("NAME", S, 64), ("DESCRIPT", S, 64), ("TYPE", S, 32), ("CONNECT", S, 38), ("TABLE", S, 64), ("DATEFIELD", S, 32),
            ("TIMEFIELD", S, 32), ("CHANNEL", S, 32), ("UNIT", S, 16), ("TAGFIELD", S, 32), ("TAGVALUE", S, 64), ("WHERE", S, 200), ("ABSOLUTE", S, 8),
            ("FACTOR", DBConst.XDBFieldType.XDBFieldTypeDouble, 12), ("OFFSET", DBConst.XDBFieldType.XDBFieldTypeDouble, 12), ("INFLUENCE", DBConst.XDBFieldType.XDBFieldTypeLong, 4));
        Table(xdb, liveData, "MAPPINGS", ("ID", S, 38), ("SENSOR", S, 38), ("ELMTYPE", DBConst.XDBFieldType.XDBFieldTypeLong, 4), ("ELMNAME", S, 64));
    }

    /// <summary>
    /// Double fields get 3 decimals and all others none, and every field counts as both total and
    /// reserved.
    /// </summary>
    static void Table(CHaXDBSrv xdb, string folder, string name, params (string name, DBConst.XDBFieldType type, int width)[] fields)
    {
        var info = new HnTableInfo { m_nTotalFields = fields.Length, m_nReservedFields = fields.Length, m_bUniqueID = true, m_sName = name, m_sTitle = name };
        foreach (var f in fields)
            info.Add(f.name, f.name, f.type, f.width, f.type == DBConst.XDBFieldType.XDBFieldTypeDouble ? 3 : 0);
        Assert.True(xdb.CreateDBFTable(info, folder, name));
    }

    /// <summary>
    /// The shared service is reset after each test, as it outlives the test's instance.
    /// </summary>
    public void Dispose() => srv.Reset();

    /// <summary>The connection dialog's choices for a SQL Server historian kept in a SQLite file.</summary>
    CHaWindowConnectionViewModel ConnectionDialog()
    {
        // The server change and type change commands run in the dialog's order. The type list and
        // provider asserted later come from them, since neither is set directly.
        var vm = new CHaWindowConnectionViewModel(LiveDataConnectionMode.Database);
        vm.ConnInfo.Name = "Plant";
        vm.ServerChangeCommand.Execute("SQL Server");
        vm.ConnInfo.Server = "SQL Server";
        vm.ConnInfo.Type = "SQLite";
        vm.TypeChangeCommand.Execute("SQLite");
        vm.ConnInfo.Source = Historian;
        // Minus three hours thirty minutes, read back below as -3.5 hours.
        vm.ConnInfo.TimeOffset = new TimeSpan(-3, -30, 0);
        return vm;
    }

    [Fact]
    public void ConnectionIsSavedAndLoadedByTheDialog()
    {
        var vm = ConnectionDialog();
        Assert.Equal(new[] { "SQL Server", "SQLite" }, vm.Types);
        Assert.Equal("Microsoft.Data.Sqlite", vm.ConnInfo.Provider);
        // Saving gives back the id the stored connection received.
        Assert.True(srv.UpdateConnectionInfo(vm.ConnInfo, out string id));

        // A new dialog in database mode loads the saved connection by itself, and it must match
        // the one saved.
        var loaded = new CHaWindowConnectionViewModel(LiveDataConnectionMode.Database).ConnInfo;
        Assert.Equal(id, loaded.Id);
        Assert.Equal(("Plant", "SQL Server", "SQLite", Historian), (loaded.Name, loaded.Server, loaded.Type, loaded.Source));
        Assert.Equal(-3.5, loaded.TimeOffset.TotalHours);
    }

    [Fact]
    public async Task SensorsAreReadFromTheHistorianAndMappedToModelElements()
    {
        using (var db = new SqliteConnection("Data Source=" + Historian))
        {
            db.Open();
            var cmd = db.CreateCommand();
            // P1 has two readings in the requested range, P2 one at the same hour, and P1 a later
            // one beyond the To bound.
            cmd.CommandText = "CREATE TABLE readings (Time TEXT, Tag TEXT, Value REAL);" +
                "INSERT INTO readings VALUES ('2024-01-01 01:00:00', 'P1', 50), ('2024-01-01 02:00:00', 'P1', 52), ('2024-01-01 02:00:00', 'P2', 9), ('2024-01-03 00:00:00', 'P1', 99);";
            cmd.ExecuteNonQuery();
        }
        var vm = ConnectionDialog();
        Assert.True(srv.UpdateConnectionInfo(vm.ConnInfo, out string connId));
        // As the dialog's OK does: the connection is built from its settings and kept by the service.
        srv.DatabaseConnection = vm.ConnectionBuilder.BuildConnection(vm.ConnInfo.Type,
            vm.ConnectionBuilder.BuildConnectionString(vm.ConnInfo.Type, vm.ConnInfo.Provider, vm.ConnInfo.Source, vm.ConnInfo.Username, vm.ConnInfo.Password));
        // Readings are filtered to Tag 'P1' and scaled by Factor and Offset: 50 * 2 + 1 = 101 and
        // 52 * 2 + 1 = 105.
        var sensor = new CHaLiveDataSensorInfo { Name = "PS1", Type = "Pressure", Connection = connId, Table = "readings", DateField = "Time", ChannelField = "Value", TagField = "Tag", TagValue = "'P1'", Factor = 2, Offset = 1 };
        Assert.True(srv.UpdateSensorInfo(sensor, out string sensorId));
        // Maps the sensor to element J1 of type 0. The next two assertions find it from the
        // element and from the sensor.
        Assert.True(srv.UpdateMappingInfo(new CHaLiveDataMappingInfo { SensorId = sensorId, ElmType = 0, ElmName = "J1" }, out _));

        Assert.Equal(new[] { "PS1" }, srv.LoadSensorsByNetworkElement("J1", 0).Select(s => s.Name));
        Assert.Equal("J1", srv.GetSensors().Single().MappingInfo.ElmName);

        // This is one pointer-sized slot. The service writes into it a pointer to an ANSI JSON
        // string of the fetched data, which is read and parsed below.
        IntPtr buffer = Marshal.AllocHGlobal(IntPtr.Size);
        try
        {
            var config = new CHaSensorConfig { Sensors = new[] { sensorId }, From = new DateTime(2024, 1, 1), To = new DateTime(2024, 1, 2), Buffer = buffer };
            Assert.True(await srv.FetchLiveDataAsync(JsonConvert.SerializeObject(config)));
            var data = JsonConvert.DeserializeObject<CHaSensorData[]>(Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(buffer))).Single();
            Assert.Equal(sensorId, data.Id);
            // P2's reading is dropped by the tag filter and P1's late reading by the range,
            // leaving 101 and 105.
            Assert.Equal(new[] { 101.0, 105.0 }, data.Data.Select(d => d.Value));
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }

    [Fact]
    public async Task ReadingsAcrossADaylightSavingChangeTakeTheTenantOffsetOfTheirOwnTime()
    {
        using (var db = new SqliteConnection("Data Source=" + Historian))
        {
            db.Open();
            var cmd = db.CreateCommand();
            cmd.CommandText = "CREATE TABLE readings (Time TEXT, Value REAL);" +
                "INSERT INTO readings VALUES ('2024-03-09 12:00:00', 1), ('2024-03-10 12:00:00', 2);";
            cmd.ExecuteNonQuery();
        }
        // An Info360 session whose tenant clock is New York's, where daylight saving starts on 2024-03-10.
        using var cloud = new PatternCloud { TimeZone = "America/New_York" };
        // The session file is encrypted into the project's output folder. It points the auth URL
        // at the local cloud and carries a token valid for an hour after now.
        var folder = Path.Combine(CHaPrjSrv.GetPrjKey() + ".OUT", "Info360");
        Directory.CreateDirectory(folder);
        CHaCryptographySrv.EncryptStringDataToFile(JsonConvert.SerializeObject(new CHaLiveDataInfo360ConnectionInfo { Stage = "prod", AuthUrl = cloud.Url,
            HubId = "hub1", AccessToken = PatternCloud.Token, AccessTokenExpirationTime = DateTime.Now.AddHours(1) }), Path.Combine(folder, "info360conn.dat"));
        var vm = ConnectionDialog();
        Assert.True(srv.UpdateConnectionInfo(vm.ConnInfo, out string connId));
        srv.DatabaseConnection = vm.ConnectionBuilder.BuildConnection(vm.ConnInfo.Type,
            vm.ConnectionBuilder.BuildConnectionString(vm.ConnInfo.Type, vm.ConnInfo.Provider, vm.ConnInfo.Source, vm.ConnInfo.Username, vm.ConnInfo.Password));
        // With no tag field, both rows of the table fall within the requested range.
        Assert.True(srv.UpdateSensorInfo(new CHaLiveDataSensorInfo { Name = "PS1", Type = "Pressure", Connection = connId, Table = "readings", DateField = "Time", ChannelField = "Value" }, out string sensorId));

        IntPtr buffer = Marshal.AllocHGlobal(IntPtr.Size);
        try
        {
            var config = new CHaSensorConfig { Sensors = new[] { sensorId }, From = new DateTime(2024, 3, 9), To = new DateTime(2024, 3, 11), Buffer = buffer };
            Assert.True(await srv.FetchLiveDataAsync(JsonConvert.SerializeObject(config)));
            var data = JsonConvert.DeserializeObject<CHaSensorData[]>(Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(buffer))).Single();
            // 12:00 UTC is 07:00 in New York before the change (UTC-5) and 08:00 after it (UTC-4).
            Assert.Equal(new[] { new DateTime(2024, 3, 9, 7, 0, 0), new DateTime(2024, 3, 10, 8, 0, 0) }, data.Data.Select(d => d.DateTime));
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
            // Clearing the login's connection info keeps this session from carrying into the next
            // test.
            ZentaRio.HaLiveDataSrv.Services.Login.CHaLoginSrv.Instance.ConnInfo = null;
        }
    }

    [Fact]
    public async Task SCADAEventReadingsAcrossADaylightSavingChangeAreStoredInTheirOwnLocalTime()
    {
        using var cloud = new PatternCloud { TimeZone = "America/New_York" };
        // These are readings for tag i1, which the sensor below names, at noon UTC on either side
        // of the clock change.
        cloud.Readings["i1"] = new[] { (new DateTimeOffset(2024, 3, 9, 12, 0, 0, TimeSpan.Zero), 1.0), (new DateTimeOffset(2024, 3, 10, 12, 0, 0, TimeSpan.Zero), 2.0) };
        var folder = Path.Combine(CHaPrjSrv.GetPrjKey() + ".OUT", "Info360");
        Directory.CreateDirectory(folder);
        CHaCryptographySrv.EncryptStringDataToFile(JsonConvert.SerializeObject(new CHaLiveDataInfo360ConnectionInfo { Stage = "prod", AuthUrl = cloud.Url, HistorianUrl = cloud.Url,
            HubId = "hub1", AccessToken = PatternCloud.Token, AccessTokenExpirationTime = DateTime.Now.AddHours(1) }), Path.Combine(folder, "info360conn.dat"));
        // The sensor's connection is the literal id given here, not an id from a saved connection.
        Assert.True(srv.UpdateSensorInfo(new CHaLiveDataSensorInfo { Name = "PS1", Type = "Pressure", Connection = "info360com", TagValue = "i1", Factor = 1 }, out string sensorId));
        var events = new CHaSCADAEventSrv();
        var item = new CHaSCADAEventItem { Name = "Spring", StartTime = new DateTime(2024, 3, 9), EndTime = new DateTime(2024, 3, 11) };
        Assert.Equal("Spring", events.CreateSCADAEvent(item));
        try
        {
            // Pulling fetches and stores the readings for the event's range. LoadEventData then
            // reads them back for the service's sensors.
            Assert.True(await events.PullEventData(item));
            // 12:00 UTC is 07:00 in New York before the change (UTC-5) and 08:00 after it (UTC-4).
            Assert.Equal(new[] { new DateTime(2024, 3, 9, 7, 0, 0), new DateTime(2024, 3, 10, 8, 0, 0) },
                events.LoadEventData(srv.GetSensors(), item).Single().Data.Select(d => d.DateTime));
        }
        finally
        {
            ZentaRio.HaLiveDataSrv.Services.Login.CHaLoginSrv.Instance.ConnInfo = null;
        }
    }

    [Fact]
    public void SCADAEventIsCreatedAndUpdated()
    {
        var events = new CHaSCADAEventSrv();
        var item = new CHaSCADAEventItem { Name = "Fire flow", StartTime = new DateTime(2024, 1, 1), EndTime = new DateTime(2024, 1, 2) };
        Assert.Equal("Fire flow", events.CreateSCADAEvent(item));

        var renamed = new CHaSCADAEventItem { Name = "Fire flow test", StartTime = item.StartTime, EndTime = new DateTime(2024, 1, 3) };
        // The update is addressed by the old name and returns the new one. Afterwards only the
        // renamed event is stored.
        Assert.Equal("Fire flow test", events.UpdateSCADAEvent(renamed, "Fire flow"));

        var stored = events.LoadEventItems().Single();
        Assert.Equal(("Fire flow test", new DateTime(2024, 1, 3)), (stored.Name, stored.EndTime));
        Assert.Null(events.GetEventItemByName("Fire flow"));
    }

    [Fact]
    public void GapStatisticsCompareSensorAndModelReadings()
    {
        var t = new DateTime(2024, 1, 1);
        var summary = new CHaGapSummaryInfo
        {
            SensorData = new CHaSensorData { Data = new[] { new CHaDateTimeValue { DateTime = t, Value = 10 }, new CHaDateTimeValue { DateTime = t.AddHours(1), Value = 30 } } },
            ModelData = new CHaModelData { Data = new[] { new CHaDateTimeValue { DateTime = t, Value = 11 }, new CHaDateTimeValue { DateTime = t.AddHours(1), Value = 27 } } },
        };
        // Model minus sensor gives 11 - 10 = 1 and 27 - 30 = -3, taken as 1 and 3. That makes min
        // 1, max 3 and mean 2, and both lie 1 from the mean, so the standard deviation is 1.
        new CHaGapAnalysisStatistics().GapStatistics(summary);

        Assert.Equal((1.0, 3.0, 2.0, 1.0), (summary.Min, summary.Max, summary.Avg, summary.StdDev));
        // As shares of the sensor readings, 1 / 10 and 3 / 30 are both 10%, so the maximum and the
        // average are both 10.
        Assert.Equal(10.0, summary.PercentMax, 6);
        Assert.Equal(10.0, summary.PercentAvg, 6);
        // RMSD is sqrt((1 + 9) / 2) = sqrt(5). NRMSD divides it by the sensor range, 30 - 10 = 20,
        // and scales to percent.
        Assert.Equal(Math.Sqrt(5), summary.RMSD, 6);
        Assert.Equal(Math.Sqrt(5) / 20 * 100, summary.NRMSD, 6);
    }

    [Fact]
    public void GapStatisticsGiveTheRatioOfRootMeanSquaredDifferenceToSensorSpread()
    {
        var t = new DateTime(2024, 1, 1);
        var summary = new CHaGapSummaryInfo
        {
            SensorData = new CHaSensorData { Data = new[] { new CHaDateTimeValue { DateTime = t, Value = 10 }, new CHaDateTimeValue { DateTime = t.AddHours(1), Value = 30 } } },
            ModelData = new CHaModelData { Data = new[] { new CHaDateTimeValue { DateTime = t, Value = 11 }, new CHaDateTimeValue { DateTime = t.AddHours(1), Value = 27 } } },
        };
        new CHaGapAnalysisStatistics().GapStatistics(summary);

        // Differences 1 and 3 against sensor deviations -10 and 10: sqrt(1 + 9) / sqrt(100 + 100).
        Assert.Equal(Math.Sqrt(10) / Math.Sqrt(200), summary.RSR, 6);
    }

    [Fact]
    public async Task SensorReadingsAreCachedInSqliteAndReadBack()
    {
        var cache = new CHaGapDatabaseSrv();
        DateTime from = new DateTime(2024, 1, 1), to = new DateTime(2024, 1, 2);
        // The cache table is named by the range's bounds to the hour.
        var table = "sensor_data_" + from.ToString("yyyyMMddHH") + "_" + to.ToString("yyyyMMddHH");
        var sensors = new List<CHaLiveDataSensorInfo> { new CHaLiveDataSensorInfo { Id = "S1", Name = "PS1", Connection = "info360com" } };
        // Before anything is cached, the order lookup gives -1.
        Assert.Equal(-1, cache.GetGapDataOrder(table));
        // The order is first stored as -1, and after the data is written the lookup gives 1.
        cache.UpdateGapDataOrder(table, -1);
        await cache.UpdateGapData(sensors, from, to, new List<CHaSensorData> { new CHaSensorData { Id = "S1", Data = new[] { new CHaDateTimeValue { DateTime = from.AddHours(1), Value = 4.5 } } } });

        Assert.Equal(1, cache.GetGapDataOrder(table));
        // The sensor counts as cached for the exact range written. Loading returns one item
        // holding its single reading at its own time.
        Assert.True(cache.IsSensorCached(sensors[0], from, to));
        var item = cache.LoadGapData(sensors, from, to).Single();
        Assert.Equal(4.5, item.SensorData.Data.Single().Value);
        Assert.Equal(from.AddHours(1), item.SensorData.Data.Single().DateTime);
    }
}
