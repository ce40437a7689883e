/*
 * Keeps sensor time series in SQLite files under the project's output folder, with a shared event
 * database that holds one data table per requested time range. GetGapDatabase() opens or creates
 * that shared file and its sensor_metadata and cache_order tables on first use, and the other
 * members take the file path from it. UpdateGapDataOrder keeps cache_order as a most-recently-used
 * list of at most ten range tables, and creates a table when a new range enters the list.
 * UpdateGapData then fills that table and records which sensors it holds, and IsSensorCached and
 * LoadGapData read those records back. CreateGapDatabase, GetGapDatabase(from, to) and
 * GetAllGapDatabases work with separate per-range files named from their dates.
 */
using Obvebex.HaSrvReg;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Services.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace ZentaRio.HaLiveDataSrv.Services.SCADAEvent
{
    public class CHaGapDatabaseSrv
    {
        public CHaGapDatabase CreateGapDatabase(DateTime fromDate, DateTime toDate, bool overwrite = false)
        {
            // The project key is joined directly to ".OUT", so the folder sits beside the project
            // key path rather than inside it.
            var database = Obvebex.Common.Core.CHaPrjSrv.GetPrjKey() +
                           ".OUT\\Info360\\SCADAEvent";
            if (!Directory.Exists(database))
            {
                Directory.CreateDirectory(database);
            }
            // Only the day is encoded, e.g. 3 Mar 2024 to 5 Mar 2024 gives
            // event_03032024_03052024.sqlite, so two ranges falling on the same days share one
            // file.
            var fileName = "event_" + fromDate.ToString("MMddyyyy") + "_" + toDate.ToString("MMddyyyy") + ".sqlite";
            var filePath = database + "\\" + fileName;
            bool createDB = false;
            // An existing file is reused unless overwrite is set; only then is it deleted and
            // recreated.
            if (File.Exists(filePath))
            {
                if (overwrite)
                {
                    File.Delete(filePath);
                    createDB = true;
                }
            }
            else
            {
                createDB = true;
            }
            if (createDB)
            {
                SQLiteHelper.CreateDatabase(filePath);
            }
            // Runs on every call, so a reused file that lacks sensor_data still gets it, and an
            // existing table is left as it is.
            string sql = "CREATE TABLE IF NOT EXISTS sensor_data (id TEXT NOT NULL,datetime DATETIME NOT NULL,value DOUBLE,PRIMARY KEY (id, datetime));";
            SQLiteHelper.Execute(sql, filePath, null);
            return new CHaGapDatabase()
            {
                CacheFile = filePath,
                FromDate = fromDate,
                ToDate = toDate
            };
        }

        public CHaGapDatabase GetGapDatabase()
        {
            var database = Obvebex.Common.Core.CHaPrjSrv.GetPrjKey() +
                               ".OUT\\Info360\\Event";
            if (!Directory.Exists(database))
            {
                Directory.CreateDirectory(database);
            }
            // A single fixed file serves every range; ranges are told apart by table name inside
            // it.
            var filePath = database + "\\event.sqlite";
            if (!File.Exists(filePath))
            {
                SQLiteHelper.CreateDatabase(filePath);
                // The file already exists at this point, so the GetGapDatabase call inside
                // InitialGapMetadata takes the existing-file path and does not come back here.
                InitialGapMetadata();
            }
            return new CHaGapDatabase()
            {
                CacheFile = filePath,
            };
        }

        /// <summary>
        /// Returns null when no cache file exists for these dates, and never creates one; the
        /// folder is not created either.
        /// </summary>
        public CHaGapDatabase GetGapDatabase(DateTime fromDate, DateTime toDate)
        {
            var cacheFolder = Obvebex.Common.Core.CHaPrjSrv.GetPrjKey() +
                                    ".OUT\\Info360\\Cache";
            var fileName = "cache_" + fromDate.ToString("MMddyyyy") + "_" + toDate.ToString("MMddyyyy") + ".sqlite";
            var filePath = cacheFolder + "\\" + fileName;
            if (!File.Exists(filePath))
            {
                return null;
            }
            return new CHaGapDatabase()
            {
                CacheFile = filePath,
                FromDate = fromDate,
                ToDate = toDate,
            };
        }
        public IList<CHaGapDatabase> GetAllGapDatabases()
        {
            IList<CHaGapDatabase> databases = new List<CHaGapDatabase>();

            var cacheFolder = Obvebex.Common.Core.CHaPrjSrv.GetPrjKey() +
                                    ".OUT\\Info360\\Cache";
            if (!Directory.Exists(cacheFolder))
            {
                return databases;
            }
            DirectoryInfo di = new DirectoryInfo(cacheFolder);
            // Names follow the layout cache_MMddyyyy_MMddyyyy.sqlite, so characters 6 to 13 hold
            // the start date and 15 to 22 the end date, with the underscore at 14.
            FileInfo[] files = di.GetFiles("cache_*.sqlite");
            foreach (FileInfo file in files)
            {
               var database = new CHaGapDatabase();
               database.CacheFile = file.FullName;
                var curDate = DateTime.Today;
                // When a date part does not parse, the matching property keeps its default value;
                // curDate is reset only to supply the out argument.
                if (DateTime.TryParseExact(file.Name.Substring(6, 8), "MMddyyyy", null, DateTimeStyles.None, out curDate))
                {
                    database.FromDate = curDate;
                }
                curDate = DateTime.Today;
                if (DateTime.TryParseExact(file.Name.Substring(15, 8), "MMddyyyy", null, DateTimeStyles.None, out curDate))
                {
                    database.ToDate = curDate;
                }
                databases.Add(database);
            }
            return databases;
        }

        public IList<CHaGapDataItem> LoadGapData(IList<CHaLiveDataSensorInfo> sensors, DateTime fromDate, DateTime toDate)
        {
            // Reads from the shared event database, not from the per-range cache files.
            var cacheDb = GetGapDatabase();
            if(cacheDb == null || !File.Exists(cacheDb.CacheFile))
            {
                return null;
            }

            if(sensors == null || sensors.Count==0)
            {
                return null;
            }
            IList<CHaGapDataItem> dataItems;
            try
            {
                // Hour granularity, e.g. 5 Mar 2024 14:00 to 6 Mar 2024 08:00 gives
                // sensor_data_2024030514_2024030608; UpdateGapData and IsSensorCached build the
                // same name.
                var cacheTable = "sensor_data_" + fromDate.ToString("yyyyMMddHH") + "_" + toDate.ToString("yyyyMMddHH");
                // The range table is queried only if cache_order lists it, which gives null
                // instead of a failing query for a range that was never registered.
                var sql = "SELECT cache_table FROM cache_order WHERE cache_table = $cache_table";
                var parms = new Dictionary<string, object> { { "cache_table", cacheTable } };
                var result = SQLiteHelper.SelectScalar(sql, cacheDb.CacheFile, parms);
                if (result == null || string.IsNullOrEmpty(result.ToString()))
                {
                    return null;
                }
                var filterStr = "WHERE ";
                var strBuilder = new StringBuilder();
                var idParms = new Dictionary<string, object>();
                var index = 0;
                // Each id gets its own parameter ($id0, $id1, ...), so ids are never spliced into
                // the SQL text; a null id is bound as an empty string.
                foreach (var tag in sensors)
                {
                    var parmName = "id" + index++;
                    strBuilder.Append("$" + parmName + ",");
                    idParms[parmName] = tag.Id ?? string.Empty;
                }
                if (strBuilder.Length > 0)
                {
                    filterStr += "id IN(" + strBuilder.ToString(0, strBuilder.Length - 1) + ") ";
                }
                // Sensors are non-empty here, so the IN clause is always present and the time
                // filter is joined with AND.
                if (!filterStr.Equals("WHERE "))
                {
                    filterStr += " AND ";
                }
                filterStr += "datetime >= $from_time AND datetime <= $to_time";
                sql = "SELECT id, datetime, value FROM " + cacheTable + " " + filterStr;
                parms = new Dictionary<string, object>(idParms) { { "from_time", fromDate }, { "to_time", toDate } };
                var dcs = new[] { new DataColumn("id", typeof(string)),
                 new DataColumn("datetime", typeof(DateTime)),
                 new DataColumn("value", typeof(double)) };
                var data = SQLiteHelper.Select(sql, cacheDb.CacheFile, dcs, parms).AsEnumerable();
                dataItems = new List<CHaGapDataItem>();
               // Every requested sensor gets an item, even with no rows, in which case its Data
               // array is empty; rows are matched in memory by scanning the whole result once per
               // sensor.
               foreach (var sensor in sensors)
                {
                    var curDataItem = new CHaGapDataItem();
                    curDataItem.DataSource = cacheDb;
                    curDataItem.SensorInfo = sensor;
                    var curSensorData = data.Where(d => d["id"].Equals(sensor.Id));
                    var datetimeValues = new List<CHaDateTimeValue>();
                    foreach (var d in curSensorData)
                    {
                        datetimeValues.Add(new CHaDateTimeValue {
                            DateTime = (DateTime)d["datetime"],
                            Value = Convert.ToDouble(d["value"]),
                        });
                    }
                    curDataItem.SensorData = new CHaSensorData
                    {
                        Id = sensor.Id,
                        Data = datetimeValues.ToArray(),
                    };
                    dataItems.Add(curDataItem);
                }
            }
            catch(Exception ex)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg("Load caching data error!\r\n"+ex.Message, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.AppliationForm, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return null;
            }
            return dataItems;
        }

        public async Task UpdateGapData(IList<CHaLiveDataSensorInfo> sensors, DateTime fromDate, DateTime toDate, IList<CHaSensorData>? sensorData = null)
        {
            var cacheDb = GetGapDatabase();
            if (sensors == null || sensors.Count == 0)
            {
                return;
            }
            // The service is looked up by its registered name; without it the method returns
            // before touching the database.
            var srv = ((CHaLiveDataSrv)Obvebex.HaSrvReg.CHaSrvMgr.Instance.GetSrv(
              "Live Data Service"))!;
            if (srv == null)
            {
                return;
            }
            var cacheTable = "sensor_data_" + fromDate.ToString("yyyyMMddHH") + "_" + toDate.ToString("yyyyMMddHH");
            // Without supplied data, only sensors whose Connection is "info360com" are fetched,
            // and the progress bar moves one step for each progress callback from the adapter.
            if (sensorData == null)
            {
                var adapter = CHaLiveDataAdapter.Create(srv.GetLoginSrv().ConnInfo);
                var queryTags = sensors.Where(s => s.Connection.Equals("info360com")).ToArray();
                var fetchedData = await adapter.FetchDataAsync(queryTags, fromDate, toDate, new Action(() =>
                {
                    Obvebex.Common.Core.CHaProgressBarSrv.Instance.StepProBar(1, false);
                }));
                sensorData = fetchedData.ToList();
            }

            // A metadata row is written for every sensor, even one that ends up with no data, so
            // IsSensorCached reports it as cached for this range.
            foreach (var sensor in sensors) {
                var sql = "INSERT OR IGNORE INTO sensor_metadata(sensor_id, cache_table) VALUES($id, $cache_table)";
                var paras = new Dictionary<string, object> {
                        {"id", sensor.Id},
                        {"cache_table", cacheTable}
                    };
                SQLiteHelper.Execute(sql, cacheDb.CacheFile, paras);

                // Only the first data set whose Id matches is written; others with the same Id are
                // skipped.
                var data = sensorData.Where(d => d.Id.Equals(sensor.Id)).FirstOrDefault();
                if (data != null)
                {
                    IList<string> sqls = new List<string>();
                    IList<IDictionary<string, object>> paramLst = new List<IDictionary<string, object>>();

                    foreach (var pair in data.Data)
                    {
                        // The range table must already exist, and in this class only
                        // UpdateGapDataOrder creates one. Insert-or-ignore followed by update acts
                        // as an upsert: a new point gets a row, an existing point gets its value
                        // overwritten. The repeated metadata insert is ignored by the primary key.
                        sql = "INSERT OR IGNORE INTO " + cacheTable + " (id, datetime) VALUES ($id, $datetime); " +
                        "\r\nUPDATE " + cacheTable + " SET value = $value WHERE id = $id AND datetime = $datetime; " +
                        "\r\nINSERT OR IGNORE INTO sensor_metadata (sensor_id, cache_table) VALUES ($id, $cache_table);";
                        paras = new Dictionary<string, object> {
                            {"id", sensor.Id},
                            {"datetime", pair.DateTime},
                            {"value", pair.Value},
                            {"cache_table", cacheTable}
                        };
                        sqls.Add(sql);
                        paramLst.Add(paras);
                    }
                    // All points of one sensor are written in one transaction, one statement batch
                    // per point.
                    SQLiteHelper.ExecuteWithTransaction(sqls, cacheDb.CacheFile, paramLst);
                }
            }
        }

        /// <summary>
        /// Answers from sensor_metadata only, so it does not check that the range table holds any
        /// rows.
        /// </summary>
        public bool IsSensorCached(CHaLiveDataSensorInfo sensor, DateTime fromDate, DateTime toDate)
        {
            var db = GetGapDatabase();
            var cacheTable = "sensor_data_" + fromDate.ToString("yyyyMMddHH") + "_" + toDate.ToString("yyyyMMddHH");
            var sql = "SELECT sensor_id FROM sensor_metadata WHERE sensor_id = $sensor_id AND cache_table = $cache_table";
            var parms = new Dictionary<string, object> { { "sensor_id", sensor.Id }, { "cache_table", cacheTable } };
            var data = SQLiteHelper.SelectScalar(sql, db.CacheFile, parms);
            return data != null && !string.IsNullOrEmpty(data.ToString());
        }

        private void InitialGapMetadata()
        {
            var cacheDb = GetGapDatabase();
            var sql = "CREATE TABLE IF NOT EXISTS sensor_metadata (sensor_id TEXT NOT NULL,cache_table TEXT NOT NULL,PRIMARY KEY (sensor_id, cache_table));";
            SQLiteHelper.Execute(sql, cacheDb.CacheFile, null);

            // cache_order has no key; UpdateGapDataOrder keeps each range at a position from 1 to
            // 10.
            sql = "CREATE TABLE IF NOT EXISTS cache_order (cache_table TEXT NOT NULL,order_index INT NOT NULL);";
            SQLiteHelper.Execute(sql, cacheDb.CacheFile, null);
        }

        public int GetGapDataOrder(string tableName)
        {
            var cacheDb = GetGapDatabase();
            var sql = "SELECT order_index FROM cache_order WHERE cache_table = $table_name";
            var parms = new Dictionary<string, object> { { "table_name", tableName } };
            var result = SQLiteHelper.SelectScalar(sql, cacheDb.CacheFile, parms);
            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                return Convert.ToInt32(result);
            }
            // -1 means the table is not in the list, which callers can pass to UpdateGapDataOrder
            // as a new range.
            return -1;
        }

        public void UpdateGapDataOrder(string tableName, int curOrder)
        {
            try
            {
                var cacheDb = GetGapDatabase();
                var parms = new Dictionary<string, object> { { "table_name", tableName } };
                // A zero or negative order adds a new range at position 1. Whatever sits at
                // position 10 is dropped first, because the shift below would push it to 11, and
                // rows above 10 are then deleted. Example: with ten ranges, the one at 10 is
                // dropped and the others move to positions 2 to 10.
                if (curOrder <= 0)
                {
                    var result = SQLiteHelper.SelectScalar("SELECT cache_table FROM cache_order WHERE order_index = 10",
                       cacheDb.CacheFile, null);
                    if (result != null && !string.IsNullOrEmpty(result.ToString()))
                    {
                        SQLiteHelper.Execute("DROP TABLE " + QuoteIdentifier(result.ToString()), cacheDb.CacheFile, null);
                    }
                    // Old metadata rows for this table name are removed before it is recreated, so
                    // sensors are not reported as cached in a table that is empty.
                    SQLiteHelper.Execute(""
                     + "UPDATE cache_order SET order_index = order_index + 1;"
                     + "DELETE FROM cache_order WHERE order_index > 10;"
                     + "DELETE FROM sensor_metadata WHERE cache_table = $table_name;"
                     + "INSERT INTO cache_order (cache_table, order_index) VALUES ($table_name, 1);"
                     + "CREATE TABLE IF NOT EXISTS " + QuoteIdentifier(tableName) +
                     " (id TEXT NOT NULL,datetime DATETIME NOT NULL,value DOUBLE,PRIMARY KEY (id, datetime));",
                     cacheDb.CacheFile,
                     parms);

                }
                else
                {
                    // Moves an existing range to the front: with curOrder 4, positions 1 to 3
                    // become 2 to 4, this table becomes 1, and positions 5 to 10 stay as they
                    // were.
                    SQLiteHelper.Execute(""
                     + "UPDATE cache_order SET order_index = order_index + 1 WHERE order_index < " + curOrder.ToString() + ";"
                     + "UPDATE cache_order SET order_index = 1 WHERE cache_table = $table_name",
                     cacheDb.CacheFile,
                     parms);
                }

            }
            catch (Exception ex) { 
                // Errors are passed on to the caller, not reported here.
                throw ex; 
            }
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any quote inside it, e.g. a"b becomes
        /// "a""b"; null becomes the empty identifier "".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
