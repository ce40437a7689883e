/*
 * Builds an .sda boundary-condition file for the active SCADA event from Info360 data.
 * PullTimeSeriesData reads settings from the data bag and then either reuses an existing file or
 * deletes it and builds it again. WritePatternInfo appends the pattern lines first. Each sensor's
 * paged 5-minute averages are then grouped by WriteSDAInfo into a dictionary keyed by time of day
 * and day index, and WriteSDAFile appends that dictionary as [TIME]/DAY blocks. Both writers
 * append to the same path, so the call order sets the file layout. On success the path is saved as
 * the input data file setting.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Services.Helper;
using ZentaRio.HaLiveDataSrv.Services.Pattern;
using ZentaRio.HaLiveDataSrv.Services.SCADAEvent;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using System.IO;
using System.Data;
using System.Dynamic;
using ZentaRio.HaLiveDataSrv.Models.Pattern;

namespace ZentaRio.HaLiveDataSrv.Services.Info360
{
    /// <summary>
    /// Has no fields. Each method fetches the Live Data Service from the registry when it runs, so
    /// instances keep no state between calls.
    /// </summary>
    public class CHaInfo360SCADASrv
    {
        /// <summary>
        /// Pull time series data from Info360, and converst them into sda fomat file
        /// </summary>
        /// <returns>whether the files have been generated successfully</returns>
        public async Task<bool> PullTimeSeriesData()
        {
            // Use try-finally to ensure ProgressDialog.Hide()
            ProgressDialog progressDialog = null;

            // Every return inside this block still runs the finally block. The catch below turns
            // any exception into a dialog and a false result.
            try
            {
                progressDialog = new ProgressDialog("Pulling data from Info360...", false);
                progressDialog.Show();

                // The 'as' cast gives null both when the service is not registered and when it has
                // another type, and either case returns false without a message.
                CHaLiveDataSrv srv = Obvebex.HaSrvReg.CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
                if (srv == null)
                    return false;

                //set the input file name based on current SCADA event name
                string dir = Obvebex.Common.Core.CHaPrjSrv.GetPrjKey() + ".OUT\\Info360\\SCADAEvent";
                // The event name names the output file and is also the key used later to look up
                // the event's time range. An empty name stops the method before any file is
                // touched.
                string eventName = HxDll.DataBagGetString(1, "SCADA Options", "LDA Active SCADA Event", "");
                if (string.IsNullOrEmpty(eventName))
                {
                    CMsgSrv.SysMsg("There is no active event! Please set one in SCADA Event Manager", CHaMsgInfo.MsgType.Critical, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                    return false;
                }

                // When this flag is false and the file exists, the method returns true at once
                // without any network call. When it is true, the file is always rebuilt.
                bool isRefresh = HxDll.Hx_DataBagGetBool(1, "SCADA Options", "LDA Refresh from Info360", false);
                // For example, event "Run1" gives the path "<project
                // key>.OUT\Info360\SCADAEvent\Run1.sda".
                string filePath = dir + "\\" + eventName + ".sda";
                if (!isRefresh)
                {
                    if (File.Exists(filePath))
                    {
                        //set the corresponding sda file as input file
                        HxDll.Hx_DataBagSaveString(1, "SCADA Options", "LDA Input Data File", filePath);
                        return true;
                    }
                    else if (CMsgSrv.SysMsg("No boundary condition file found. A new file will be populated from Info360 data. Do you want to proceed?", CHaMsgInfo.MsgType.Query, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.OkCancel, false, true, "Live Data Adapter") == MsgBoxResult.Cancel)
                    {
                        // Cancel on the confirmation stops here. OK falls through to the same
                        // rebuild path that a refresh takes.
                        return false;
                    }
                }

                // The connection info supplies the pattern, sensor-data and historian base URLs
                // that every request below uses.
                CHaLiveDataInfo360ConnectionInfo conn = srv.GetLoginSrv().ConnInfo;
                if (conn == null)
                    return false;

                // Both writers open the file in append mode, so deleting it first keeps lines from
                // an earlier run out of the new file.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                // write pattern info into sda file
                await WritePatternInfo(filePath, conn);

                //Check if event name exists
                CHaSCADAEventSrv eventSrv = new CHaSCADAEventSrv();
                // The event is looked up only after the pattern block has been written. Its start
                // and end times bound both the historian queries here and the sensor-based pattern
                // queries in WritePatternInfo.
                var eventItem = eventSrv.GetEventItemByName(eventName);
                if (eventItem == null)
                {
                    CMsgSrv.SysMsg("There is no active event! Please set one in SCADA Event Manager", CHaMsgInfo.MsgType.Critical, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                    return false;
                }

                //Get all channel info
                IList<CHaLiveDataSensorInfo> allSensors = srv.GetSensors(null);
                // A "timezone" entry that is present and not blank is treated as an IANA zone
                // name. It is used to convert event times to UTC and readings back to local time.
                IDictionary<string, string> tenantInfo = srv.GetTenantInfo();

                // Each request asks for at most 1000 aggregates through the limit parameter. The
                // paging loop below keeps requesting pages until one comes back empty.
                var sensorDataBlockSize = 1000;

                // get start and end time of sda file from SCADA event configuration
                var startTime = eventItem.StartTime;
                var endTime = eventItem.EndTime;

                // convert time to timezone time
                TimeSpan offset = TimeSpan.Zero;
                // Event times are taken as tenant-local and converted to UTC before they are put
                // in the query. Without a timezone entry they are sent unchanged.
                if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                {
                    startTime = srv.ConvertTimeFromIANA(startTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out offset);
                    endTime = srv.ConvertTimeFromIANA(endTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out offset);
                }

                IDictionary<string, IList<string>> sdaDict = new Dictionary<string, IList<string>>();

                // The 'Z' is a literal character in the format. It is not derived from the
                // DateTime's Kind.
                var startDateStr = startTime.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'");
                var endDateStr = endTime.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'");

                IEnumerator<CHaLiveDataSensorInfo> enumerator = allSensors.GetEnumerator();
                // Sensors are handled one at a time, each paged to the end before the next starts.
                // All of them share sdaDict, so readings from different sensors in the same time
                // slot land in the same block.
                while (enumerator.MoveNext())
                {
                    var sensor = enumerator.Current;

                    // ignore the sensors whose mode influence is no
                    if (sensor.ModelInfluence == 0)
                    {
                        continue;
                    }

                    // if there's no SCADA keyword for node info, do not retrieve 
                    // the data from Info360
                    if (string.IsNullOrEmpty(GetSCADAKeyword(sensor)))
                    {
                        continue;
                    }

                    // Pages are numbered from 1, and the number is appended to the base URL on
                    // each request.
                    int page = 1;
                    // use tagValue (Info360 ID)
                    string url = $"{conn.HistorianUrl}/v2/sensors/{sensor.TagValue}/aggregates?sensorId={sensor.TagValue}&types=AVERAGE&resolutionValue=5&resolutionUnit=m&startDate={startDateStr}&endDate={endDateStr}&limit={sensorDataBlockSize.ToString()}";
                    var sensorData = new List<CHaDateTimeValue>();
                    // The loop ends only on a page with no aggregates. A result that is not a
                    // JObject, or that lacks an "aggregates" array, also counts as the end, and
                    // whatever has been gathered so far is written.
                    while (true)
                    {
                        var result = await CHaHttpHelper.GetAsync($"{url}&page={page.ToString()}");
                        var jArray = (result as JObject)?["aggregates"]?.Children().ToList();
                        if (jArray is not null && jArray.Count() > 0)
                        {
                            foreach (JToken item in jArray)
                            {
                                // Each UTC timestamp is shifted back into the tenant's zone. That
                                // way the HH:mm and day index computed later are local times, like
                                // the event start that WriteSDAInfo compares them against.
                                var dt = Convert.ToDateTime(item["timestamp"]);
                                // convert time to timezone time
                                if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                                {
                                    dt = srv.ConvertTimeToIANATimezone(dt, tenantInfo["timezone"], TimeZoneInfo.Utc, out offset);
                                }
                                // The reading is the "average" field under "value", converted with
                                // Obj2Dbl.
                                var value = new CHaDateTimeValue()
                                {
                                    DateTime = dt,
                                    Value = CHaStrHandle.Obj2Dbl(item?["value"]?["average"])
                                };
                                sensorData.Add(value);
                            }
                            // The page counter advances only after a non-empty page.
                            page++;
                        }
                        else
                        {
                            // Pages are joined in request order. Sorting here makes the first
                            // element the earliest reading, which is the only one written when
                            // ModelInfluence is 1.
                            sensorData.Sort((a, b) => a.DateTime.CompareTo(b.DateTime));
                            // The unconverted event start is passed, not the UTC startTime, so day
                            // indexes are counted in the same local time as the converted
                            // readings.
                            WriteSDAInfo(sensor, sensorData, eventItem.StartTime, sdaDict, sensor.ModelInfluence == 1);
                            break;
                        }
                    }
                }

                // An empty dictionary only produces a warning. The file is still completed and
                // registered, holding at most the pattern block.
                if (sdaDict.Count() == 0)
                {
                    CMsgSrv.SysMsg("Warning: No telemetry data found at given time range!", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                }

                //write current sda string data to file
                WriteSDAFile(filePath, sdaDict);

                // Stores the generated path under the same key that the reuse branch above sets.
                HxDll.Hx_DataBagSaveString(1, "SCADA Options", "LDA Input Data File", filePath);
                return true;
            }
            catch (Exception ex)
            {
                // The message includes the stack trace. The finally block still hides the dialog
                // afterwards.
                CMsgSrv.SysMsg("Generate sda file error!\r\n" + ex.Message + "\r\n" + ex.StackTrace, CHaMsgInfo.MsgType.Critical, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return false;
            }
            finally
            {
                // The null check also covers an exception thrown before or inside the dialog's
                // construction.
                if (progressDialog != null)
                {
                    progressDialog.Hide();
                    progressDialog.Dispose();
                    progressDialog = null;
                }
            }
        }

        /// <summary>
        /// Adds one sensor's readings to sdaDict under keys of the form "HH:mm_day". Each entry is
        /// a line "&lt;keyword&gt; &lt;element name&gt; &lt;value&gt;". With isZeroTimeOnly true,
        /// which is also the default, only the first reading is added.
        /// </summary>
        private void WriteSDAInfo(CHaLiveDataSensorInfo sensor, IList<CHaDateTimeValue> sensorData, DateTime startDate, IDictionary<string, IList<string>> sdaDict, bool isZeroTimeOnly = true)
        {
            string keyword = GetSCADAKeyword(sensor);
            if (string.IsNullOrEmpty(keyword))
                return;

            bool isFirst = true;
            foreach (CHaDateTimeValue dtValue in sensorData)
            {
                // Only the first reading gets past this check when isZeroTimeOnly is set, so
                // callers must sort the list first for that reading to be the earliest.
                if (isZeroTimeOnly && !isFirst)
                    return;

                string timeStr = dtValue.DateTime.ToString("HH:mm");
                // TimeSpan.Days counts whole days and truncates toward zero. With a start at
                // 08:00, a reading at 07:55 the next day is 23h55 later, giving day "1". A reading
                // at 08:00 that next day gives "2".
                string dayIdx = ((dtValue.DateTime - startDate).Days + 1).ToString();
                // Seconds are dropped, so readings within the same minute and day share a key. The
                // key always contains exactly one underscore, which is what WriteSDAFile splits
                // on.
                string keyStr = timeStr + "_" + dayIdx;
                // WriteSDAFile writes blocks in the dictionary's key enumeration order. It does
                // not sort them by time.
                if (!sdaDict.ContainsKey(keyStr))
                {
                    sdaDict.Add(keyStr, new List<string>());
                }
                // Example: raw 12.34567 with factor 2 and offset 1 gives 25.69134, which rounds to
                // 25.6913.
                double value = Math.Round((dtValue.Value * sensor.Factor + sensor.Offset), 4);
                // Example: keyword K, element P1 and value 25.6913 give "K P1 25.6913".
                string node = keyword + " " + sensor.MappingInfo.ElmName + " " + value.ToString();
                sdaDict[keyStr].Add(node);

                isFirst = false;
            }
        }

        /// <summary>
        /// Appends one line per mapped pattern in the form "&lt;keyword&gt; &lt;model pattern
        /// id&gt; &lt;time step&gt; &lt;multipliers...&gt;" and then a blank line. Pattern
        /// definitions come from a single request. Sensor-based patterns also fetch their sensor's
        /// series over the event's time range.
        /// </summary>
        private async Task WritePatternInfo(string file, CHaLiveDataInfo360ConnectionInfo conn)
        {
            var patternMappings = new List<CHaPatternMapping>();
            // This throws instead of returning, so PullTimeSeriesData's catch reports the failure
            // and returns false.
            CHaLiveDataSrv srv = Obvebex.HaSrvReg.CHaSrvMgr.Instance.GetSrv("Live Data Service") as CHaLiveDataSrv;
            if (srv == null)
                throw new Exception("Live Data Adapter module not loaded.");

            var patternSrv = new CHaPatternSrv();
            patternMappings = patternSrv.GetPatternMappings().ToList();
            // Write pattern info to sda file
            using (StreamWriter sw = new StreamWriter(file, true))
            {
                // Collects every mapped ID into one comma-separated query. IDs a, b and c give
                // "a,b,c,", and the trailing comma is trimmed below.
                var patternIdStringBuilder = new StringBuilder();
                foreach (var item in patternMappings)
                {
                    patternIdStringBuilder.Append(item.Info360Pattern.Id + ",");
                }
                // With no mappings, the method returns before any line or the blank separator is
                // written. The append-mode writer has still created the file, empty.
                if (patternIdStringBuilder.Length == 0)
                    return;

                string patternIdStr = patternIdStringBuilder.ToString(0, patternIdStringBuilder.Length - 1);
                // Example request: "<PatternUrl>/pattern/patternData?q=patternId:a,b,c".
                var result = await CHaHttpHelper.GetAsync($"{conn.PatternUrl + "/pattern"}/patternData?q=patternId:{patternIdStr}");

                var patternDataList = (result as JObject)?["patterns"]?.Children().ToList();
                // Without a "patterns" array nothing is written, not even the trailing blank line.
                if (patternDataList is null)
                    return;

                foreach (var patternData in patternDataList)
                {
                    var patternId = patternData.Value<string>("_id");
                    // Both lookups take the first mapping whose Info360 ID matches. A returned
                    // pattern that no mapping matches, or whose model pattern is null, is skipped.
                    var info360Pattern = patternMappings.Where(m => m.Info360Pattern.Id.Equals(patternId)).FirstOrDefault()?.Info360Pattern;
                    var garsaLorPattern = patternMappings.Where(m => m.Info360Pattern.Id.Equals(patternId)).FirstOrDefault()?.GarsaLorPattern;
                    if (info360Pattern is null || garsaLorPattern is null)
                        continue;

                    // The time step is in minutes, as the AddMinutes call below uses it. The
                    // default of 60 applies only when the response has no "type".
                    var timeStep = 60; // default time step is 1 hour
                    string patternType = patternData?.Value<string>("type");
                    if (patternType != null)
                    {
                        timeStep = patternSrv.ParsePatternTimeStep(patternType);
                    }
                    var resolution = patternSrv.ParseTimeSeriesResolution(patternType);
                    
                    // The trailing space separates the keyword from the pattern ID.
                    var keyword = "Pattern_Change ";
                    if (info360Pattern.ScaleDemand)
                        keyword = "Pattern_To_Zone_Demand ";

                    var multipliers = new List<double>();
                    double meanValue = 0.0;
                    var stringBuilder = new StringBuilder();
                    // Example header: "Pattern_Change P7 60". Each multiplier is appended later
                    // with a leading space.
                    stringBuilder.Append(keyword).Append(garsaLorPattern.Id).Append(" " + timeStep.ToString());

                    // Sensor-based patterns take their multipliers from a sensor's time series.
                    // Other patterns use the "patternData" values stored in the definition.
                    if (info360Pattern.UseSensorAsPattern)
                    {
                        // if use sensor as pattern, the sensorData will be in each patternData
                        result = await CHaHttpHelper.GetAsync($"{conn.PatternUrl}/pattern/{patternId}");
                        var sensorList = (result as JObject)?["sensors"]?.Children().ToList();
                        if (sensorList is null || sensorList.Count == 0)
                            continue;

                        string sensorId = string.Empty;
                        int virCount = 0;
                        // Keeps the sensorId of the first channel whose type is "virtual",
                        // ignoring case, and counts all virtual channels.
                        foreach (var sensor in sensorList)
                        {
                            if (sensor["channelType"]?.ToString().ToLower() == "virtual" && sensor["channelType"] != null)
                            {
                                if (string.IsNullOrEmpty(sensorId))
                                {
                                    sensorId = sensor["sensorId"]?.ToString();
                                }
                                virCount++;
                            }
                        }

                        if (string.IsNullOrEmpty(sensorId))
                        {
                            CMsgSrv.SysMsg($"There is no virtual sensor under pattern {info360Pattern.Name}.", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                            continue;
                        }
                        // With several virtual channels the first one found is used after a
                        // warning.
                        if (virCount > 1)
                        {
                            CMsgSrv.SysMsg($"More than 1 virtual sensor found under pattern {info360Pattern.Name}. Use sensor {sensorId} as SCADA Event", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                        }

                        // Only the presence of startDate and endDate is checked. Their values are
                        // not used, and the event's times set the range instead.
                        if (result is JObject obj && ((obj["startDate"] == null) || (obj["endDate"] == null)))
                        {
                            CMsgSrv.SysMsg("The time information of pattern is incorrect.", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                            continue;
                        }

                        // The event is read again here instead of being passed in. A missing event
                        // skips only this pattern.
                        var eventName = HxDll.DataBagGetString(1, "SCADA Options", "LDA Active SCADA Event", "");
                        if (string.IsNullOrEmpty(eventName))
                        {
                            CMsgSrv.SysMsg("There is no active event! Please set one in SCADA Event Manager", CHaMsgInfo.MsgType.Critical, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                            continue;
                        }
                        CHaSCADAEventSrv eventSrv = new CHaSCADAEventSrv();
                        var eventItem = eventSrv.GetEventItemByName(eventName);
                        if (eventItem == null)
                        {
                            CMsgSrv.SysMsg("There is no active event! Please set one in SCADA Event Manager", CHaMsgInfo.MsgType.Critical, CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                            continue;
                        }

                        srv.GetSensors(null);
                        var tenantInfo = srv.GetTenantInfo();
                        DateTime startDate = eventItem.StartTime;
                        DateTime endDate = eventItem.EndTime;
                        var offset = TimeSpan.Zero;
                        // Same tenant-to-UTC conversion as in PullTimeSeriesData.
                        if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                        {
                            startDate = srv.ConvertTimeFromIANA(startDate, tenantInfo["timezone"], TimeZoneInfo.Utc, out offset);
                            endDate = srv.ConvertTimeFromIANA(endDate, tenantInfo["timezone"], TimeZoneInfo.Utc, out offset);
                        }
                        // DateTimeOffset(DateTime) takes its offset from the value's Kind. A UTC
                        // Kind gives offset zero, and any other Kind gets the machine's local
                        // offset, so the Kind the conversion returns decides these epoch
                        // milliseconds.
                        var startDateUtcMilliseconds = new DateTimeOffset(startDate).ToUnixTimeMilliseconds();
                        var endDateUtcMilliseconds = new DateTimeOffset(endDate).ToUnixTimeMilliseconds();

                        var requestUrl = $"{conn.SensorDataUrl}/v2/series/time?type=data";
                        // Requests one source, this sensor at the pattern's resolution, with at
                        // most 10000 points counted from the start. The range is given in epoch
                        // milliseconds.
                        string payload = $"{{\"sources\":[{{\"sensorId\":\"{sensorId}\",\"resolution\":\"{resolution}\"}}]," +
                            $"\"limit\":{{\"from\":\"start\",\"amount\":{10000}}}," +
                            $"\"timeSelection\":{{\"type\":\"range\",\"start\":{startDateUtcMilliseconds},\"end\":{endDateUtcMilliseconds}}}}}";

                        var jsonObject = (await CHaHttpHelper.PostAsync(requestUrl, null, payload)) as JObject;

                        // Builds the expected grid from start to end inclusive. For example, 00:00
                        // to 03:00 with a 60-minute step gives 4 timestamps.
                        var timestamps = new List<long>();
                        var timestamp = startDate;
                        while (timestamp <= endDate)
                        {
                            timestamps.Add(new DateTimeOffset(timestamp).ToUnixTimeMilliseconds());
                            timestamp = timestamp.AddMinutes(timeStep);
                        }

                        // The response groups series under "entries" by the key
                        // "<sensorId>,<resolution>".
                        string key = $"{sensorId},{resolution}";
                        if (jsonObject != null && jsonObject["entries"] != null && jsonObject["entries"][key] != null)
                        {
                            var sensorTimeSeries = (JArray)jsonObject["entries"][key]["data"];
                            int dataCount = 0;
                            for (int i = 0; i < sensorTimeSeries?.Count; i++)
                            {
                                // Each point is a two-element array of epoch milliseconds and
                                // value.
                                var data = (JArray)sensorTimeSeries[i];
                                var ts = (data[0].ToObject<Int64>());
                                // Points off the grid are dropped. A series with different spacing
                                // can therefore give few or no multipliers, and with none no line
                                // is written.
                                if (timestamps.Contains(ts))
                                {
                                    var dValue = Math.Round(data[1].ToObject<Double>(), 6);
                                    meanValue += dValue;
                                    multipliers.Add(dValue);
                                    dataCount++;
                                }
                            }

                            // Normalization divides by the mean of the kept points. For example,
                            // 2, 4 and 6 have mean 4 and become 0.5, 1 and 1.5.
                            if (dataCount > 0 && info360Pattern.IsNormalized)
                            {
                                meanValue /= dataCount;
                                for (int i = 0; i < multipliers.Count; i++)
                                {
                                    multipliers[i] /= meanValue;
                                    multipliers[i] = Math.Round(multipliers[i], 6);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Each entry of the stored "patternData" array supplies one multiplier
                        // from its "value" field.
                        var patternDataDetails = (patternData?["patternData"])?.Children().ToList();
                        int count = patternDataDetails?.Count() ?? 0;
                        if (count > 0)
                        {
                            foreach (var patterDataDetail in patternDataDetails)
                            {
                                // Each value is rounded to 6 places before it is summed and
                                // stored.
                                var dplValue = Math.Round(CHaStrHandle.Obj2Dbl(patterDataDetail["value"]), 6);
                                meanValue += Math.Round(dplValue, 6);
                                multipliers.Add(dplValue);
                            }
                            // The mean is computed whether or not normalization is on, but it is
                            // only used when it is on.
                            meanValue /= count;

                            if (info360Pattern.IsNormalized)
                            {
                                for (int i = 0; i < multipliers.Count; i++)
                                {
                                    multipliers[i] /= meanValue;
                                    multipliers[i] = Math.Round(multipliers[i], 6);
                                }
                            }
                        }
                    }

                    foreach (var d in multipliers)
                    {
                        stringBuilder.Append(" " + d.ToString());
                    }
                    // A pattern with no multipliers writes nothing, so a header never appears on
                    // its own.
                    if (multipliers.Count > 0)
                    {
                        sw.WriteLine(stringBuilder.ToString());
                    }
                }
                // The blank line separates the pattern block from the [TIME] blocks that
                // PullTimeSeriesData appends after it.
                sw.WriteLine();
            }
        }

        /// <summary>
        /// Appends each key as a block: "[TIME] 07:55", then "DAY 1", then that slot's node lines,
        /// then a blank line.
        /// </summary>
        private void WriteSDAFile(string file, IDictionary<string, IList<string>> sdaDict)
        {
            using (StreamWriter sw = new StreamWriter(file, true))
            {
                foreach (var key in sdaDict.Keys)
                {
                    // Keys without exactly one underscore are skipped, as are slots with no lines.
                    var strings = key.Split('_');
                    if (strings == null || strings.Length != 2)
                        continue;

                    var nodeInfos = sdaDict[key];
                    if (nodeInfos == null || nodeInfos.Count() == 0)
                        continue;

                    var time = strings[0];
                    var day = strings[1];

                    sw.WriteLine("[TIME] " + time);
                    sw.WriteLine("DAY " + day);

                    foreach (var item in nodeInfos)
                    {
                        sw.WriteLine(item);
                    }
                    sw.WriteLine();
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the sensor or its mapping is null, when no element item
        /// matches the sensor type and element type, or when that item has no SCADA keyword.
        /// PullTimeSeriesData uses the empty result as a filter, and WriteSDAInfo uses a non-empty
        /// one as the line prefix.
        /// </summary>
        private string GetSCADAKeyword(CHaLiveDataSensorInfo sensor)
        {
            string keyword = string.Empty;
            if (sensor == null || sensor.MappingInfo == null)
                return keyword;

            // This uses the static CHaLiveDataSrv.Instance rather than the registry lookup used
            // elsewhere in this class.
            var item = CHaLiveDataSrv.Instance.LiveDataInfo.GetElementItem(sensor.Type, sensor.MappingInfo.ElmType);
            if (item == null)
                return keyword;

            if (item.SCADAItem == null || string.IsNullOrEmpty(item.SCADAItem.Keyword))
                return keyword;

            return item.SCADAItem.Keyword;
        }
    }

}
