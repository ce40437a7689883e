/*
 * Compares measured sensor readings with simulated model output over a time window and builds one
 * gap summary per sensor. Readings come from database connections, from the adapter behind
 * FetchSensorDataFromInfo360, from a SCADA event, or from weekly cache databases, while model
 * values come from the current simulation result set read through CHaLiveDataSrv and HxDll. Each
 * summary pairs a sensor's readings, scaled by a unit ratio, with model values timed at a start
 * time plus each output offset in hours. Both series then go to CHaGapAnalysisStatistics,
 * Interpolation first and GapStatistics second. The cache helpers split a range into weeks that
 * start on Sunday and open, create or delete the matching cache databases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obvebex.HaSrvReg;
using Obvebex.DataAccess;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Services.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaLiveDataSrv.Models.GapAnalysis;
using ZentaRio.Common;
using Obvebex.Common.Core;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Services.Helper;
using System.Text;
using System.Collections;
using System.Data;

namespace ZentaRio.HaLiveDataSrv.Services.GapAnalysis
{
    /// <summary>
    /// Holds no fields, so each method builds its own helper services and reads the shared
    /// simulation result set on every call.
    /// </summary>
    public class CHaGapAnalysisSrv
    {
        /// <summary>
        /// Builds summaries for a date window, using the connection mode to choose where readings
        /// come from. A sensor is left out when its element type has no gap analysis field, whether
        /// or not it has readings.
        /// </summary>
        public async Task<List<CHaGapSummaryInfo>> GetGapAnalysisSummary(IList<CHaLiveDataSensorInfo> sensors,
            DateTime fromTime, DateTime toTime,LiveDataConnectionMode connMode)
        {
            var sensorSummaryList = new List<CHaGapSummaryInfo>();
            // None returns an empty list before any data is fetched or any result set is read.
            if (connMode == LiveDataConnectionMode.None)
                return sensorSummaryList;

             XDBTable oConnectionTable = null;

            try
            {
                var sensorData = new List<CHaSensorData>();

                nint resultSet;
                int timeCount;
                double[] timeValues;

                if (connMode == LiveDataConnectionMode.Database)
                {
                    // A null result leaves sensorData empty, so every sensor with a gap field is
                    // still compared against the model with no readings. That happens when the
                    // service, the connections table or every connection id is missing.
                    var dbData = await FetchSensorDataFromDatabase(sensors, fromTime, toTime);
                    if (dbData != null)
                        sensorData.AddRange(dbData);
                }
                else
                {
                    // Every mode other than None and Database is served here, and the cache is not
                    // updated.
                    var info360 = await FetchSensorDataFromInfo360(sensors, fromTime, toTime, false);
                    if (info360 != null)
                        sensorData.AddRange(info360);
                }

                // The result set is read only after the fetch, and timeCount sizes both the shared
                // time array and each sensor's pattern array.
                resultSet = CHaLiveDataSrv.Hx_LDGetOutput(-1);
                timeCount = HxDll.Hx_OutputTimeCount(resultSet);

                timeValues = new double[timeCount];

                // If the output times cannot be read, the fetched readings are discarded and an
                // empty list is returned.
                if (!CHaLiveDataSrv.Hx_LDGetOutputTime(timeValues, resultSet))
                    return sensorSummaryList;

                foreach (var sensor in sensors)
                {

                    var item = new CHaGapSummaryInfo();
                    item.SensorInfo = sensor;

                    // Only the first block with a matching Id is used, so later duplicates for the
                    // same sensor are ignored.
                    var sensorRes = sensorData.Where(s => s.Id == sensor.Id);

                    if (sensorRes.Count() > 0)
                    {
                        item.SensorData = sensorRes.First();

                        // convert unit if sensor data unit is different to model data unit 
                        var ratio = 1.0;
                        // The buffer starts with the sensor's own unit and is passed with ratio to
                        // the unit lookup. Ratio starts at 1.0 and is applied only when the lookup
                        // returns true, so with a ratio of 0.001 a reading of 2500 becomes 2.5.
                        StringBuilder szName = new StringBuilder(sensor.Unit);

                        var element = CHaLiveDataSrv.Instance.LiveDataInfo.GetElementItem(sensor.Type, sensor.MappingInfo.ElmType);

                        // This skips the sensor entirely, including the model lookup below, so it
                        // gets no summary.
                        if (element == null || string.IsNullOrEmpty(element.GapAnalysisField))
                            continue;

                        if (CHaLiveDataSrv.Hx_LDGetOutputUnit(element.GapAnalysisField, szName, ref ratio))
                        {
                            item.SensorData.Data.ToList().ForEach(sd => { sd.Value = sd.Value * ratio; });
                        }
                    }
                    else
                    {
                        // A sensor with no readings gets an empty array rather than null, so the
                        // statistics step still receives both series.
                        item.SensorData = new CHaSensorData()
                        {
                            Id = sensor.Id,
                            Data = new CHaDateTimeValue[0]
                        };
                    }

                    double[] patternValues = new double[timeCount];

                    // For sensors that have readings this repeats the check above. For sensors
                    // without readings it is the only check, so those without a gap field are
                    // skipped here.
                    var element2 = CHaLiveDataSrv.Instance.LiveDataInfo.GetElementItem(sensor.Type, sensor.MappingInfo.ElmType);
                    if (element2 != null && !string.IsNullOrEmpty(element2.GapAnalysisField))
                    {
                        // Fills patternValues with one model value per output time for the mapped
                        // element and the field used for gap analysis.
                        CHaLiveDataSrv.Hx_LDGetOutputData(
                        sensor.MappingInfo.ElmType, sensor.MappingInfo.ElmName, element2.GapAnalysisField, patternValues, resultSet);


                        var modelData = new CHaModelData();
                        modelData.Id = sensor.MappingInfo.ElmName;

                        var modelDataList = new List<CHaDateTimeValue>();
                        // Each offset is in hours from fromTime, so with fromTime at 08:00 an
                        // offset of 1.5 gives 09:30. The loop stops at the first time after
                        // toTime, keeps a time exactly equal to toTime, and assumes the offsets
                        // rise.
                        for (int i = 0; i < timeCount; i++)
                        {
                            if (fromTime.AddHours(timeValues[i]) > toTime)
                                break;

                            var t = new CHaDateTimeValue();
                            t.DateTime = fromTime.AddHours(timeValues[i]);
                            t.Value = patternValues[i];
                            modelDataList.Add(t);
                        }

                        modelData.Data = modelDataList.ToArray();
                        item.ModelData = modelData;

                        // Interpolation must run before GapStatistics, which works on the item
                        // after both series have been paired.
                        var statistics = new CHaGapAnalysisStatistics();
                        if (item.SensorData != null && item.ModelData != null)
                        {
                            statistics.Interpolation(item.SensorData, item.ModelData);
                            statistics.GapStatistics(item);

                            sensorSummaryList.Add(item);
                        }
                    }
                }

                return sensorSummaryList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                oConnectionTable?.Reset();
            }
        }

        /// <summary>
        /// Works like GetGapAnalysisSummary, but takes readings from a SCADA event and anchors
        /// model times on the event's StartTime and EndTime. It runs synchronously and needs a
        /// simulation result to exist.
        /// </summary>
        public IList<CHaGapSummaryInfo> GapAnalysisSummary(IList<CHaLiveDataSensorInfo> sensors, CHaSCADAEventItem eventItem)
        {
            var sensorSummaryList = new List<CHaGapSummaryInfo>();
            try
            {
                var sensorService = new CHaSCADAEventSrv();
                // Readings come from the event loader instead of a connection, so the connection
                // mode plays no part here.
                var sensorData = sensorService.LoadEventData(sensors, eventItem);

                nint resultSet = CHaLiveDataSrv.Hx_LDGetOutput(-1);
                int timeCount = HxDll.Hx_OutputTimeCount(resultSet);

                var timeValues = new Double[timeCount];
                if (!CHaLiveDataSrv.Hx_LDGetOutputTime(timeValues, resultSet))
                    return sensorSummaryList;

                foreach (var sensor in sensors)
                {
                    var item = new CHaGapSummaryInfo();
                    item.SensorInfo = sensor;

                    var sensorRes = sensorData.Where(s => s.Id == sensor.Id);
                    var element = CHaLiveDataSrv.Instance.LiveDataInfo.GetElementItem(sensor.Type, sensor.MappingInfo.ElmType);
                    // The element is checked once before the readings, so a sensor without a gap
                    // analysis field is skipped whether or not it has data.
                    if (element != null && !string.IsNullOrEmpty(element.GapAnalysisField))
                    {
                        // As in the window version, a missing sensor keeps an empty reading array
                        // and is still compared with the model.
                        if (sensorRes.Count() > 0)
                        {
                            item.SensorData = sensorRes.First();
                            var ratio = 1.0;
                            StringBuilder szName = new StringBuilder(sensor.Unit);
                            if (CHaLiveDataSrv.Hx_LDGetOutputUnit(element.GapAnalysisField, szName, ref ratio))
                            {
                                item.SensorData.Data.ToList().ForEach(sd => { sd.Value = sd.Value * ratio; });
                            }
                        }
                        else
                        {
                            item.SensorData = new CHaSensorData()
                            {
                                Id = sensor.Id,
                                Data = new CHaDateTimeValue[0]
                            };
                        }

                        double[] patternValues = new double[timeCount];
                        CHaLiveDataSrv.Hx_LDGetOutputData(
                        sensor.MappingInfo.ElmType, sensor.MappingInfo.ElmName, element.GapAnalysisField, patternValues, resultSet);

                        var modelData = new CHaModelData();
                        modelData.Id = sensor.MappingInfo.ElmName;

                        var modelDataList = new List<CHaDateTimeValue>();
                        for (int i = 0; i < timeCount; i++)
                        {
                            // Offsets are added to the event start. With a start at 14:00 and an
                            // offset of 2, the time is 16:00, and the loop stops at the first time
                            // after EndTime.
                            if (eventItem.StartTime.AddHours(timeValues[i]) > eventItem.EndTime)
                                break;

                            var t = new CHaDateTimeValue();
                            t.DateTime = eventItem.StartTime.AddHours(timeValues[i]);
                            t.Value = patternValues[i];
                            modelDataList.Add(t);
                        }

                        modelData.Data = modelDataList.ToArray();
                        item.ModelData = modelData;

                        var statistics = new CHaGapAnalysisStatistics();
                        if (item.SensorData != null && item.ModelData != null)
                        {
                            statistics.Interpolation(item.SensorData, item.ModelData);
                            statistics.GapStatistics(item);
                            sensorSummaryList.Add(item);
                        }
                    }
                }

                return sensorSummaryList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Groups the sensors by connection id, reads each connection record from the CONNECTIONS
        /// table, and asks one adapter per connection for that connection's sensors. It returns
        /// null when the service, the table or every connection record is missing, and otherwise
        /// returns all adapter results joined in connection order.
        /// </summary>
        public async Task<IList<CHaSensorData>> FetchSensorDataFromDatabase(IList<CHaLiveDataSensorInfo> sensors, DateTime fromTime, DateTime toTime)
        {
            var sensorData = new List<CHaSensorData>();
            XDBTable oConnectionTable = null;

            try
            {
                var service = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");

                if (service == null)
                    return null;

                oConnectionTable = CHaLiveDataSrv.OpenLiveDataTable("CONNECTIONS", -999, -999);
                if (oConnectionTable == null)
                    return null;

                HnRecord row = new HnRecord();
                var connections = new List<CHaLiveDataConnectionInfo>();

                // Distinct ids mean each connection record is read and fetched only once, however
                // many sensors share it.
                var distinctConnections = sensors.Select(s => s.Connection).Distinct();
                foreach (string id in distinctConnections)
                {
                    // Clearing the shared row before each seek keeps fields from the previous
                    // record from carrying into the next one.
                    row.Reset();

                    // Ids that are not found are skipped, so their sensors get no readings and no
                    // error is raised.
                    if (oConnectionTable.SeekRecord(id, row, 0, true))
                    {
                        connections.Add(service.ReadConnection(row));
                    }
                }

                if (connections.Count == 0)
                    return null;


                // fetch sensor data via adapter 
                foreach (var connection in connections)
                {
                    var adapter = CHaLiveDataAdapter.Create(connection);

                    CHaLiveDataSensorInfo[] connSensorInfoArr = null;
                    // Only sensors whose Connection equals this connection's Id are sent to its
                    // adapter.
                    connSensorInfoArr = sensors.Where(s => s.Connection == connection.Id).ToArray();

                    // The callback steps the shared progress bar by one each time the adapter
                    // invokes it.
                    var dataArr = await adapter.FetchDataAsync(connSensorInfoArr, fromTime, toTime, () =>
                    {
                        CHaProgressBarSrv.Instance.StepProBar(1, false);
                    });

                    sensorData.AddRange(dataArr);
                }

                return sensorData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on return, early return and exception alike, so the opened table is always
                // reset.
                oConnectionTable?.Reset();
                oConnectionTable = null;
            }
        }

        /// <summary>
        /// Fetches readings for the sensors whose connection is "info360com". When the tenant has a
        /// non-blank time zone, the window is converted to UTC for the request and back afterwards.
        /// Readings are then shifted, and the cache is written only when isUpdateCache is true.
        /// </summary>
        public async Task<IList<CHaSensorData>> FetchSensorDataFromInfo360(IList<CHaLiveDataSensorInfo> sensors, DateTime fromTime, DateTime toTime, bool isUpdateCache)
        {
            var sensorData = new List<CHaSensorData>();
            try
            {
                var service = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");

                if (service == null)
                    return null;

                ZentaRio.HaLiveDataSrv.Services.SCADAEvent.CHaGapDatabaseSrv cacheService = new CHaGapDatabaseSrv();
                // Falls back to the login settings in the configuration when there is no live
                // connection info, and sets the server name on that copy.
                var info360Info = service.GetLoginSrv().ConnInfo;
                if (info360Info == null)
                {
                    info360Info = service.LoadLoginInfoFromConfig();
                    info360Info.Server = "Info360com";
                }

                var tenantInfo = service.GetTenantInfo();
                TimeSpan ts = TimeSpan.Zero;
                // The tenant time zone is used only when the key exists and its value is not
                // blank, otherwise both ends of the window pass through unchanged.
                if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                {
                    fromTime = service.ConvertTimeFromIANA(fromTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out ts);
                    toTime = service.ConvertTimeFromIANA(toTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out ts);
                }

                var adapter = CHaLiveDataAdapter.Create(info360Info);

                // The match is an exact, case-sensitive comparison with "info360com", and all
                // other sensors are left out of this fetch.
                var info360Sensors = sensors.Where(s => s.Connection.Equals("info360com")).ToArray();
                var dataArr = await adapter.FetchDataAsync(info360Sensors, fromTime, toTime, () =>
                {
                    CHaProgressBarSrv.Instance.StepProBar(1, false);
                });

                if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                {

                    // Converts the window back to tenant time, so the cache update below receives
                    // the caller's window rather than the UTC one.
                    fromTime = service.ConvertTimeToIANATimezone(fromTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out ts);
                    toTime = service.ConvertTimeToIANATimezone(toTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out ts);
                }

                sensorData.AddRange(dataArr);
                foreach (var sensor in sensorData)
                {
                    foreach (var sData in sensor.Data)
                    {
                        // Shifts each reading by the zone offset in effect at that reading. When
                        // the tenant has no time zone, ts stays zero and readings keep the times
                        // returned by the adapter.
                        TimeSpan readingTs = ts;
                        if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                            service.ConvertTimeToIANATimezone(sData.DateTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out readingTs);
                        sData.DateTime = sData.DateTime.AddHours(readingTs.TotalHours);
                    }
                }

                // The cache is written after the readings have been shifted, so it stores the
                // adjusted times with the tenant-time window.
                if (isUpdateCache)
                {
                    // The database is fetched on this service instance before UpdateGapData is
                    // called, the same order FetchSensorDataFromCache uses before loading.
                    cacheService.GetGapDatabase();
                    await cacheService.UpdateGapData(sensors, fromTime, toTime, sensorData);
                }

                return sensorData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads the sensors' stored readings for the window from the cache. It returns null when
        /// the service is missing or the cache load gives null, and leaves out entries with no
        /// readings.
        /// </summary>
        public IList<CHaSensorData> FetchSensorDataFromCache(IList<CHaLiveDataSensorInfo> sensors, DateTime fromTime, DateTime toTime)
        {
            var sensorData = new List<CHaSensorData>();
            try
            {
                var service = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
                if (service == null)
                    return null;

                var cacheService = new CHaGapDatabaseSrv();
                cacheService.GetGapDatabase();
                var gapDatabase = cacheService.LoadGapData(sensors, fromTime, toTime);

                if (gapDatabase == null)
                    return null;

                foreach(var item in gapDatabase)
                {
                    if(item.SensorData.Data.Length > 0)
                        sensorData.Add(item.SensorData);
                }

                return sensorData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Derives a display window from the last output time offset of the current simulation
        /// result. It throws a fixed message if reading the result set throws, and returns null
        /// when there are no times or they cannot be read.
        /// </summary>
        public Tuple<DateTime,DateTime> GetDataTime(DateTime startTime, bool isLatestTime)
        {
            var results = IntPtr.Zero;
            int count = -1;
            try
            {
                results = CHaLiveDataSrv.Hx_LDGetOutput(-1);
                count = HxDll.Hx_OutputTimeCount(results);
            }
            catch (Exception)
            {
                throw new Exception("No simulation result exists.");
            }

            if (count <= 0)
                return null;

            double[] resultsTimes = new double[count];
            Array.Sort(resultsTimes);
            var ret = CHaLiveDataSrv.Hx_LDGetOutputTime(resultsTimes, results);

            if (ret == false)
                return null;

            Tuple<DateTime, DateTime> fromTo = null;
            if (!isLatestTime)
            {
                // The last element is taken as the largest offset. With a start at midnight and a
                // last offset of 48, the end is two days later, capped at the current time.
                DateTime endTime = startTime.AddHours(resultsTimes[resultsTimes.Length - 1]);
                if (endTime > DateTime.Now)
                    fromTo = Tuple.Create(startTime, DateTime.Now);
                else
                    fromTo = Tuple.Create(startTime, endTime);
            }
            else
            {
                // The value counts whole days back from today so that the run ends near today.
                // With a last offset of 24 at 10:00, the result is ceil(14 / 24) = 1, so the
                // window starts at yesterday's midnight and ends at today's midnight.
                int toWeek = Convert.ToInt32(Math.Ceiling(((resultsTimes[resultsTimes.Length - 1] - DateTime.Now.Hour) * 1.0 / 24.0)));
                startTime = DateTime.Today.AddDays(toWeek * -1);
                fromTo = Tuple.Create(startTime, startTime.AddHours(resultsTimes[resultsTimes.Length - 1]));
            }

            return fromTo;
        }

        /// <summary>
        /// Walks weeks from the Sunday on or before fromTime, each running from Sunday to the
        /// Saturday six days later, until a week start reaches toTime. If any week has no cache
        /// database, null is returned and the weeks already found are dropped.
        /// </summary>
        public IList<CHaGapDatabase> GetCacheDatabases(DateTime fromTime, DateTime toTime)
        {
            var cacheService = new CHaGapDatabaseSrv();
            // DayOfWeek counts from Sunday as 0, so a Wednesday moves back three days to the
            // Sunday before it.
            var weekStartDt = fromTime.Date.AddDays((int)fromTime.DayOfWeek * -1);
            var cacheDbList = new List<CHaGapDatabase>();
            // When toTime falls exactly on a Sunday midnight, that week is not included.
            while (weekStartDt < toTime)
            {
                var weekEndDt = weekStartDt.AddDays(6);
                var cacheDb = cacheService.GetGapDatabase(weekStartDt, weekEndDt);
                if (cacheDb == null)
                    return null;
                cacheDbList.Add(cacheDb);
                weekStartDt = weekStartDt.AddDays(7);
            }

            return cacheDbList;
        }

        /// <summary>
        /// Uses the same Sunday-based weeks as GetCacheDatabases, but creates each week's database
        /// and passes isOverwrite through. Whatever CreateGapDatabase returns is added to the list
        /// without a null check.
        /// </summary>
        public IList<CHaGapDatabase> CreateCacheDatabases(DateTime fromTime, DateTime toTime, bool isOverwrite)
        {
            var cacheService = new CHaGapDatabaseSrv();
            var cacheDbList = new List<CHaGapDatabase>();
            var weekStartDt = fromTime.Date.AddDays((int)fromTime.DayOfWeek * -1);
            while (weekStartDt < toTime)
            {
                var weekEndDt = weekStartDt.AddDays(6);
                var cacheDb = cacheService.CreateGapDatabase(weekStartDt, weekEndDt, isOverwrite);
                cacheDbList.Add(cacheDb);
                weekStartDt = weekStartDt.AddDays(7);
            }

            return cacheDbList;
        }

        public void ClearAllCache()
        {
            try
            {
                var cacheService = new CHaGapDatabaseSrv();
                // The file to delete is read from the database returned by the parameterless
                // GetGapDatabase.
                var cacheFile = cacheService.GetGapDatabase().CacheFile;
                SQLiteHelper.DeleteDatabase(cacheFile);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
