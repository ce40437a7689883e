/*
 * Keeps named SCADA events in a SQLite file, where each event is one row in scada_event plus its
 * own data table named after the event. GetEventDbPath finds that file on every call. It uses the
 * active entry in metadata.sqlite under the project's .OUT\Info360\SCADAEvent folder, or falls
 * back to events.sqlite there, and it creates the file and the scada_event table when they are
 * missing. Create, update and delete keep the event row and its table in step. PullEventData fills
 * the table from the historian's aggregates API, and LoadEventData reads it back per sensor. The
 * active event's name is kept in the data bag under "SCADA Options", and the edit dialog reports
 * changes back through ParseEventInfo.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Services.Helper;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaLiveDataSrv.ViewModels;
using ZentaRio.HaLiveDataSrv.Views;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace ZentaRio.HaLiveDataSrv.Services.SCADAEvent
{
    /// <summary>
    /// Has no fields. All state lives in the SQLite files and the data bag, so every method
    /// resolves the database path again on each call.
    /// </summary>
    public class CHaSCADAEventSrv
    {
        /// <summary>
        /// Creates the event's data table first, then inserts its scada_event row. Returns the name
        /// on success, or an empty string after showing a message. A name already in scada_event
        /// makes the INSERT fail on the primary key, and the table, created with IF NOT EXISTS, is
        /// left as it was.
        /// </summary>
        public string CreateSCADAEvent(CHaSCADAEventItem eventItem)
        {
            try
            {
                string dbPath = GetEventDbPath();
                // The table's key is (sensor_id, datetime), so PullEventData's INSERT OR REPLACE
                // overwrites a timestamp that is pulled again. The name is quoted, so a name such
                // as Storm "A" becomes the identifier "Storm ""A""".
                string sCreateTableQuery = $"CREATE TABLE IF NOT EXISTS {QuoteIdentifier(eventItem.Name)} (" +
                                          $"sensor_id TEXT NOT NULL," +
                                          $"sensor_name TEXT NOT NULL," +
                                          $"sensor_type TEXT NOT NULL," +
                                          $"datetime DATETIME,value DOUBLE,PRIMARY KEY (sensor_id, datetime));";
                SQLiteHelper.Execute(sCreateTableQuery, dbPath);

                string sUpsertEventQuery = "INSERT INTO scada_event (name, start_time, end_time) VALUES($name, $start_time, $end_time);";
                var parameters = new Dictionary<string, object>
                {
                    {"name", eventItem.Name},
                    {"start_time", eventItem.StartTime},
                    {"end_time", eventItem.EndTime }
                };
                SQLiteHelper.Execute(sUpsertEventQuery, dbPath, parameters);

                return eventItem.Name;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg($"Update event error!\r\n{e.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.NavInfoPanel, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");

                return string.Empty;
            }
        }

        /// <summary>
        /// Finds the stored row by originalEventName, or by the new name when originalEventName is
        /// null or empty. It then rewrites that row and renames the data table if the name changed.
        /// An empty string means no such row was found or an error was shown.
        /// </summary>
        public string UpdateSCADAEvent(CHaSCADAEventItem eventItem, string originalEventName)
        {
            try
            {
                string dbPath = GetEventDbPath();

                string searchQuery = $"SELECT name FROM scada_event WHERE name = $name";
                var searchParams = new Dictionary<string, object>
                    {
                        {"name", string.IsNullOrEmpty(originalEventName)?eventItem.Name:originalEventName }
                    };
                //search event by name
                string sQueryScalar = CHaStrHandle.StrTrim(SQLiteHelper.SelectScalar(searchQuery, dbPath, searchParams));
                // When no row matches, the method returns before anything is written.
                if (string.IsNullOrEmpty(sQueryScalar))
                {
                    return string.Empty;
                }

                // The WHERE clause keys on the trimmed name read back from the database, not on
                // the caller's string.
                string sUpdateEventQuery = $"UPDATE scada_event SET name = $new_name, start_time = $start_time, end_time = $end_time WHERE name = $old_name";
                var parameters = new Dictionary<string, object>
                    {
                        {"old_name", sQueryScalar },
                        {"new_name", eventItem.Name},
                        {"start_time", eventItem.StartTime},
                        {"end_time", eventItem.EndTime }
                    };
                // The row update and the table rename are separate statements with no shared
                // transaction. If the rename throws, the row already carries the new name and the
                // method returns an empty string.
                SQLiteHelper.Execute(sUpdateEventQuery, dbPath, parameters);

                //rename event table
                if (!sQueryScalar.Equals(eventItem.Name))
                {
                    // Runs only when the stored name and the new name differ under case-sensitive
                    // comparison.
                    SQLiteHelper.Execute($"ALTER TABLE {QuoteIdentifier(sQueryScalar)} RENAME TO {QuoteIdentifier(eventItem.Name)}", dbPath);
                }
                return eventItem.Name;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg($"Get events error!\r\n{e.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.NavInfoPanel, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns every stored event. It has no try/catch, so database errors reach the caller.
        /// </summary>
        public IList<CHaSCADAEventItem> LoadEventItems()
        {
            string dbPath = GetEventDbPath();
            string sQuery = $"SELECT name, start_time, end_time, retrieval_time FROM scada_event";

            IList<CHaSCADAEventItem> eventItems = new List<CHaSCADAEventItem>();
            // Names the four selected fields with the types that the casts below read them as.
            DataColumn[] dataColumns =
                {
                    new DataColumn("name", typeof(string)),
                    new DataColumn("start_time", typeof(DateTime)),
                    new DataColumn("end_time", typeof(DateTime)),
                    new DataColumn("retrieval_time", typeof(DateTime)),
                };

            DataTable dtEvents = SQLiteHelper.Select(sQuery, dbPath, dataColumns);
            foreach (DataRow row in dtEvents.Rows)
            {
                // RetrievalTime falls back to DateTime.MinValue when the column is NULL. Only
                // PullEventData sets that column, so MinValue marks an event whose data was never
                // pulled.
                CHaSCADAEventItem eventItem = new CHaSCADAEventItem
                {
                    Name = row["name"].ToString(),
                    StartTime = row["start_time"]!=null ? (DateTime)row["start_time"] : DateTime.Now,
                    EndTime = row["end_time"] != null ? (DateTime)row["end_time"] : DateTime.Now,
                    RetrievalTime = row["retrieval_time"]==DBNull.Value ? DateTime.MinValue : (DateTime)row["retrieval_time"]
                };
                eventItems.Add(eventItem);
            }
            return eventItems;
        }

        /// <summary>
        /// The name is the primary key, so at most one row matches. Returns null when there is no
        /// match, or after showing a message on an error.
        /// </summary>
        public CHaSCADAEventItem GetEventItemByName(string name)
        {
            try
            {
                string dbPath = GetEventDbPath();
                string sQuery = $"SELECT name, start_time, end_time, retrieval_time FROM scada_event WHERE name = $name";
                var parameters = new Dictionary<string, object>
                {
                    {"name", name}
                };
                DataColumn[] dataColumns =
                    {
                    new DataColumn("name", typeof(string)),
                    new DataColumn("start_time", typeof(DateTime)),
                    new DataColumn("end_time", typeof(DateTime)),
                    new DataColumn("retrieval_time", typeof(DateTime)),
                };

                // Uses the same column layout and mapping as LoadEventItems, with the name passed
                // as a bound parameter.
                DataTable dtEvents = SQLiteHelper.Select(sQuery, dbPath, dataColumns, parameters);
                if (dtEvents.Rows.Count > 0)
                {
                    var row = dtEvents.Rows[0];
                    CHaSCADAEventItem eventItem = new CHaSCADAEventItem
                    {
                        Name = row["name"].ToString(),
                        StartTime = row["start_time"] != null ? (DateTime)row["start_time"] : DateTime.Now,
                        EndTime = row["end_time"] != null ? (DateTime)row["end_time"] : DateTime.Now,
                        RetrievalTime = row["retrieval_time"] == DBNull.Value ? DateTime.MinValue : (DateTime)row["retrieval_time"]
                    };
                    return eventItem;
                }
                return null;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg($"Get event error!\r\n{e.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.InfoPanel, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");

                return null;
            }
        }

        /// <summary>
        /// Deletes the event row and drops its data table in one transaction, then clears the
        /// stored active event if it named this event. It has no try/catch.
        /// </summary>
        public void DeleteEventItem(CHaSCADAEventItem eventItem)
        {
            string dbPath = GetEventDbPath();
            IList<IDictionary<string, object>> parameters = new List<IDictionary<string, object>>();

            var queries = new List<string>();
            string sDeleteEventQuery = $"DELETE FROM scada_event WHERE name = $name";
            queries.Add(sDeleteEventQuery);

            var dictionary = new Dictionary<string, object>
            {
                {"name", eventItem.Name}
            };
            // The parameter list matches the query list by index, so entry 0 goes with the DELETE.
            parameters.Add(dictionary);

            var dropTableQuery = $"DROP TABLE IF EXISTS {QuoteIdentifier(eventItem.Name)}";
            queries.Add(dropTableQuery);
            // The DROP statement takes no parameters, so a null keeps entry 1 aligned with it.
            parameters.Add(null);

            SQLiteHelper.ExecuteWithTransaction(queries, dbPath, parameters);

            // The comparison is case-sensitive, so an active name that differs only in case is
            // left in place.
            string sActiveEvent = HxDll.DataBagGetString(1, "SCADA Options", "LDA Active SCADA Event");
            if (sActiveEvent.Equals(eventItem.Name))
            {
                HxDll.Hx_DataBagSaveString(1, "SCADA Options", "LDA Active SCADA Event", "");
            }
        }

        /// <summary>
        /// Returns false without pulling when the service is missing, the user is not logged in,
        /// there is no connection info, or the range is longer than 60 days. On success it writes
        /// rows for each sensor, stamps retrieval_time and returns true. Other errors are shown and
        /// then rethrown to the awaiting caller.
        /// </summary>
        public async Task<bool> PullEventData(CHaSCADAEventItem eventItem)
        {
            var srv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            if (srv == null || srv.CheckLogin(true) != Info360LoginStatus.LoggedIn)
            {
                return false;
            }
            var connInfo = srv.GetLoginSrv().ConnInfo;
            if (connInfo == null)
            {
                return false;
            }

            try
            {
                var dbPath = GetEventDbPath();

                //check event duration time range
                if ((eventItem.EndTime - eventItem.StartTime).CompareTo(TimeSpan.FromDays(60)) > 0)
                {
                    CMsgSrv.SysMsg($"Unable to pull event data with a time range larger than 60 days!\r\n", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.InfoPanel, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");

                    return false;
                }

                // convert time
                IDictionary<string, string> tenantInfo = srv.GetTenantInfo();
                TimeSpan offset = TimeSpan.Zero;

                var eventStartTime = eventItem.StartTime;
                var eventEndTime = eventItem.EndTime;
                // Converts from the tenant's IANA zone to UTC only when a non-blank timezone is
                // known. Otherwise the stored times are sent as they are, still marked with a
                // literal Z.
                if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                {
                    eventStartTime = srv.ConvertTimeFromIANA(eventStartTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out offset);
                    eventEndTime = srv.ConvertTimeFromIANA(eventEndTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out offset);
                }

                // Sends millisecond-precision ISO timestamps ending in Z, which is the form the
                // query string below embeds.
                string sStartTimeStamp = eventStartTime.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'");
                string sEndTimeStamp = eventEndTime.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'");

                var sensors = srv.GetSensors();
                // Each sensor is saved in its own transaction. Sensors finished before an
                // exception keep their rows.
                foreach (var sensor in sensors)
                {
                    // Requests pages of up to 1000 five-minute averages. A full 60-day range has
                    // 60×24×12 = 17,280 points, so pages 1 to 18 return data and the 19th request
                    // comes back empty and ends the loop.
                    int limit = 1000;
                    int page = 1;
                    string apiUrl = $"{connInfo.HistorianUrl}/v2/sensors/{sensor.TagValue}/aggregates?" +
                                    $"sensorId={sensor.TagValue}&types=AVERAGE" +
                                    $"&resolutionValue=5&resolutionUnit=m&limit={limit}" +
                                    $"&startDate={sStartTimeStamp}&endDate={sEndTimeStamp}";

                    var aggregates = new List<JToken>();
                    while (true)
                    {
                        var response = await CHaHttpHelper.GetAsync($"{apiUrl}&page={page}") as JObject;
                        // A response that is not a JSON object, or that has no "aggregates" array,
                        // ends paging just as an empty page does.
                        var aggregatesToken = response?["aggregates"]?.Children().ToList();
                        if (aggregatesToken != null && aggregatesToken.Count() > 0)
                        {
                            aggregates.AddRange(aggregatesToken);
                            page++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // save aggregates to SQLite DB
                    var queries = new List<string>();
                    var tableSchemas = new List<IDictionary<string, object>>();
                    foreach (var aggreateToken in aggregates)
                    {
                        // Times returned by the API are read here and, when a timezone is known,
                        // converted back out of UTC before storing.
                        var dateTime = Convert.ToDateTime(aggreateToken["timestamp"]);
                        // Stored times are converted to the tenant's local time at each timestamp,
                        // so rows on either side of a daylight-saving change keep their own offset.
                        // Example: 12:00 UTC is stored as 07:00 in New York in winter, 08:00 in summer.
                        if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                        {
                            dateTime = srv.ConvertTimeToIANATimezone(dateTime, tenantInfo["timezone"], TimeZoneInfo.Utc, out offset);
                        }
                        var value = CHaStrHandle.Obj2Dbl(aggreateToken["value"]["average"]);
                        // Applies the sensor's linear scaling. For example, factor 2 and offset 1
                        // turn an average of 3.5 into 8.
                        value = sensor.Factor * value + sensor.Offset;
                        // Every row uses the same statement text. Only the matching parameter set
                        // at the same index changes.
                        string sInsertQuery = $"INSERT OR REPLACE INTO {QuoteIdentifier(eventItem.Name)}" +
                                              $"(sensor_id, sensor_name, sensor_type, datetime, value) " +
                                              $"VALUES($sensor_id, $sensor_name, $sensor_type, $datetime, $value)";
                        queries.Add(sInsertQuery);

                        // sensor_id holds the sensor's Id, which LoadEventData filters on, and
                        // sensor_name holds its TagValue.
                        IDictionary<string, object> parameters = new Dictionary<string, object>
                            {
                                {"sensor_id", sensor.Id},
                                {"sensor_name", sensor.TagValue},
                                {"sensor_type", sensor.Type},
                                {"datetime", dateTime },
                                {"value", value }
                            };
                        tableSchemas.Add(parameters);
                    }
                    SQLiteHelper.ExecuteWithTransaction(queries, dbPath, tableSchemas);
                }

                //update retrieval time
               string sUpdateEventQuery = $"UPDATE scada_event SET retrieval_time = $retrieval_time WHERE name = $name";
                // retrieval_time is the machine's local DateTime.Now and is not converted to the
                // tenant zone.
                var parameters2 = new Dictionary<string, object>
                    {
                        {"name", eventItem.Name},
                        {"retrieval_time", DateTime.Now }
                    };
                SQLiteHelper.Execute(sUpdateEventQuery, dbPath, parameters2);

                return true;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg($"Unable to get event data from Info360!\r\n{e.Message}\r\n{e.StackTrace}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.NavInfoPanel, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                // The message includes the stack trace. The exception is then rethrown, so the
                // caller's task faults instead of returning false.
                throw e;
            }
        }

        /// <summary>
        /// Empties the event's data table but keeps the table and the scada_event row, including
        /// retrieval_time. Errors are shown and not rethrown.
        /// </summary>
        public void PurgeEventData(CHaSCADAEventItem eventItem)
        {
            try
            {
                var sDeleteQuery = $"DELETE FROM {QuoteIdentifier(eventItem.Name)}";
                string dbPath = GetEventDbPath();
                SQLiteHelper.Execute(sDeleteQuery, dbPath);
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg($"Purge event data error!\r\n{e.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.InfoPanel, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
        }

        /// <summary>
        /// Returns one entry per requested sensor, in the input order. A sensor with no stored rows
        /// gets an empty Data array. A null or empty sensor list gives an empty list, and an error
        /// gives null after a message.
        /// </summary>
        public IList<CHaSensorData> LoadEventData(IList<CHaLiveDataSensorInfo> sensors, CHaSCADAEventItem eventItem)
        {
            IList<CHaSensorData> eventData = new List<CHaSensorData>();
            if (sensors == null || sensors.Count == 0)
            {
                return eventData;
            }

            try
            {
                var ids = new StringBuilder();
                foreach (var item in sensors)
                {
                    // The ids are inlined as SQL string literals with single quotes doubled, so
                    // O'Brien becomes 'O''Brien'.
                    string sId = Convert.ToString(item.Id)?.Replace("'", "''");
                    ids.Append($"'{sId}',");
                }
                string sWhere = " WHERE ";
                // The sensor list is non-empty here, so there is always a trailing comma, and
                // ToString(0, Length - 1) drops it.
                sWhere += $"sensor_id IN({ids.ToString(0, ids.Length - 1)}) ";

                string sQuery = $"SELECT sensor_id, sensor_name, datetime, value FROM {QuoteIdentifier(eventItem.Name)}" + sWhere;

                string dbPath = GetEventDbPath();
                DataColumn[] dataColumns =
                    {
                    new DataColumn("sensor_id", typeof(string)),
                    new DataColumn("sensor_name", typeof(string)),
                    new DataColumn("datetime", typeof(DateTime)),
                    new DataColumn("value", typeof(double)),
                };

                var result = SQLiteHelper.Select(sQuery, dbPath, dataColumns).AsEnumerable();
                foreach (var sensor in sensors)
                {
                    // Scans every returned row once per sensor, so the work grows with rows times
                    // sensors.
                    var sensorData = result.Where(d => d["sensor_id"].Equals(sensor.Id));
                    var list = new List<CHaDateTimeValue>();
                    foreach (var sensorRow in sensorData)
                    {
                        list.Add(new CHaDateTimeValue
                        {
                            DateTime = (DateTime)sensorRow["datetime"],
                            Value = Convert.ToDouble(sensorRow["value"])
                        });
                    }

                    var sensorInfo = new CHaSensorData
                    {
                        Id = sensor.Id,
                        Data = list.ToArray()
                    };

                    eventData.Add(sensorInfo);
                }

                return eventData;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg($"Load event data error!\r\n{e.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.InfoPanel, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return null;
            }
        }

        /// <summary>
        /// Opens the add/update dialog modally: "Update" mode when an item is given, "Add" with
        /// null otherwise. ParseEventInfo is wired into the view model before ShowDialog, so the
        /// dialog can call it while it is open.
        /// </summary>
        public void LaunchEventUpdate(Window owner = null, CHaSCADAEventItem eventItem = null)
        {
            CHaWindowSCADAEventUpdate eventUpdateWindow = null;
            try
            {
                if (eventItem != null)
                {
                    eventUpdateWindow = new CHaWindowSCADAEventUpdate(eventItem, "Update");
                }
                else
                {
                    eventUpdateWindow = new CHaWindowSCADAEventUpdate(null, "Add");
                }

                if (owner!=null)
                {
                    eventUpdateWindow.Owner = owner;
                }

                ((CHaWindowSCADAEventUpdateViewModel)eventUpdateWindow.DataContext).ParseEventInfo = ParseEventInfo;
                eventUpdateWindow.ShowDialog();
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg($"Add event error!\r\n{e.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.InfoPanel, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
        }

        /// <summary>
        /// Acts only when the owner is the event manager window and the new item has a name. "Add"
        /// appends to the manager's list. Any other mode replaces the entry whose name equals the
        /// new name.
        /// </summary>
        public void ParseEventInfo(Window owner, CHaSCADAEventItem newEventItem, CHaSCADAEventItem originEventItem, string mode)
        {
            if (owner is CHaWindowSCADAEventManager && newEventItem != null && !string.IsNullOrEmpty(newEventItem.Name))
            {
                if(mode == "Add")
                {
                    ((CHaWindowSCADAEventManagerViewModel)owner.DataContext).EventItems.Add(newEventItem);
                }
                else
                {
                    var events = ((CHaWindowSCADAEventManagerViewModel)owner.DataContext).EventItems;
                    // The dialog edits the list's own item, so after a rename the entry already
                    // carries the new name and is found by it.
                    var originalEvent = events.FirstOrDefault(s => s.Name == newEventItem.Name);
                    int iIndex = events.IndexOf(originalEvent);
                    // Assigning by index replaces the entry in place, so the item keeps its
                    // position in the list.
                    events[iIndex] = newEventItem;
                }
            }
        }

        /// <summary>
        /// Stores only the name in the data bag and does not check that the event exists in the
        /// database. A null item or an empty name is ignored.
        /// </summary>
        public void SetActiveEvent(CHaSCADAEventItem eventItem)
        {
            if (eventItem == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(eventItem.Name))
            {
                return;
            }

            HxDll.Hx_DataBagSaveString(1, "SCADA Options", "LDA Active SCADA Event", eventItem.Name);
        }

        /// <summary>
        /// Returns null when no name is stored or when the stored name no longer matches a
        /// scada_event row.
        /// </summary>
        public CHaSCADAEventItem GetActiveEvent()
        {
            string sActiveEvent = HxDll.DataBagGetString(1, "SCADA Options", "LDA Active SCADA Event");
            if (string.IsNullOrEmpty(sActiveEvent))
            {
                return null;
            }
            return GetEventItemByName(sActiveEvent);
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any embedded quotes, so a table name can be
        /// built into SQL text. Null or empty input is returned unchanged.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        #region SQLITE METADATABASE
        /// <summary>
        /// Runs on every public operation. It reads the active location from metadata, creates the
        /// file if it is missing, and issues CREATE TABLE IF NOT EXISTS for scada_event each time.
        /// </summary>
        private string GetEventDbPath()
        {
            string sEventDbPath = string.Empty;

            // Get database path from metadata database
            string metaDbPath = GetMetadataDb();
            object oEventDbPath = SQLiteHelper.SelectScalar("SELECT location FROM eventfile WHERE is_active = 1", metaDbPath);
            // The active location is used only when its extension is exactly ".sqlite".
            // Path.GetExtension keeps the original case, so "events.SQLITE" falls back to the
            // default path.
            if (oEventDbPath!=null && !string.IsNullOrEmpty(oEventDbPath.ToString()) && Path.GetExtension(oEventDbPath.ToString()) == ".sqlite")
            {
                sEventDbPath=oEventDbPath.ToString();
            }

            // default path
            if (string.IsNullOrEmpty(sEventDbPath))
            {
                // Falls back to events.sqlite in the same folder. GetMetadataDb has already
                // created that folder earlier in this call.
                string sProjectFolder = CHaPrjSrv.GetPrjKey();
                sEventDbPath = $"{sProjectFolder}.OUT\\Info360\\SCADAEvent" + "\\events.sqlite";
            }

            // create event DB, if not exists
            if (!File.Exists(sEventDbPath))
            {
                SQLiteHelper.CreateDatabase(sEventDbPath);
            }

            //create event table
            var sQuery = $"CREATE TABLE IF NOT EXISTS scada_event (" +
                         $"name TEXT NOT NULL," +
                         $"start_time DATETIME,end_time DATETIME,retrieval_time DATETIME,PRIMARY KEY (name));";
            SQLiteHelper.Execute(sQuery, sEventDbPath);

            return sEventDbPath;
        }

        /// <summary>
        /// Creates the SCADAEvent folder and the metadata database on first use, then returns the
        /// database path.
        /// </summary>
        private string GetMetadataDb()
        {
            string sProjectFolder = CHaPrjSrv.GetPrjKey();
            string metaDbFolder = $"{sProjectFolder}.OUT\\Info360\\SCADAEvent";
            if (!Directory.Exists(metaDbFolder))
            {
                Directory.CreateDirectory(metaDbFolder);
            }

            string metaDbPath = metaDbFolder + "\\metadata.sqlite";
            if (!File.Exists(metaDbPath))
            {
                InitialMetadataDb(metaDbPath);
            }

            return metaDbPath;
        }

        /// <summary>
        /// Returns true when the file exists or was created and the eventfile table statement
        /// returned zero or more. A failed create or an exception returns false, and an exception
        /// also shows a message.
        /// </summary>
        private bool InitialMetadataDb(string sMetaDbPath)
        {
            try
            {
                bool bRtn = true;

                if (!File.Exists(sMetaDbPath))
                {
                    bRtn = SQLiteHelper.CreateDatabase(sMetaDbPath);
                }

                if (bRtn)
                {
                    // is_active is the flag that GetEventDbPath filters on to find the location of
                    // the events database.
                    string sEventFileQuery = $"CREATE TABLE IF NOT EXISTS eventfile (" +
                                                                $"id TEXT NOT NULL," +
                                                                $"db_name TEXT NOT NULL," +
                                                                $"location TEXT NOT NULL," +
                                                                $"create_time DATETIME," +
                                                                $"is_active INT NOT NULL," +
                                                                $"PRIMARY KEY (id));";
                    bRtn = SQLiteHelper.Execute(sEventFileQuery,sMetaDbPath)>=0;
                }

                return bRtn;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"Initialize event metadata database error!\r\n{ex.Message}", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.InfoPanel, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return false;
            }
        }
        #endregion
    }
}
