/*
 * Reads time-stamped sensor values from a database through the shared connection held by
 * CHaLiveDataSrv.Instance, and lists its tables and columns. A query is built per sensor by
 * FormatQueryClause and BuildQueryCommand, run by FetchDataAsync, turned into a time-sorted array
 * by ReadDataAsync and scaled by ProcessData. Create picks a concrete subclass, which can override
 * quoting, query building and the Suggested hooks; in this base class every Suggested hook returns
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZentaRio.HaLiveDataSrv.Models;

namespace ZentaRio.HaLiveDataSrv.Services
{
    public abstract class CHaLiveDataAdapter
    {
        public CHaLiveDataConnectionInfo Connection { get; }

        public static CHaLiveDataAdapter Create(CHaLiveDataConnectionInfo connection)
        {
            // The builder is chosen from connection.Server, and it creates the adapter that holds
            // this connection info.
            return CHaConnectionBuilder.Create(connection.Server).CreateAdapater(connection);
        }

        public CHaLiveDataAdapter(CHaLiveDataConnectionInfo connection)
        {
            this.Connection = connection;
        }

        public async Task<DbConnection> OpenConnectionAsync()
        {
            // A missing service instance or connection gives null instead of an exception, so
            // every caller checks for null.
            if (null == CHaLiveDataSrv.Instance || null == CHaLiveDataSrv.Instance.DatabaseConnection)
                return null;

            // Every adapter gets the same DbConnection object, so the caller must close it after
            // use.
            var connection = CHaLiveDataSrv.Instance.DatabaseConnection;

            await connection.OpenAsync();

            // Without a database name the connection stays on its default database.
            if (!string.IsNullOrWhiteSpace(Connection.Database))
                connection.ChangeDatabase(Connection.Database);

            return connection;
        }

        public virtual async Task<string[]> GetTablesAsync()
        {
            var connection = await OpenConnectionAsync();

            if(null == connection)
                return null;

            using (var tables = connection.GetSchema("Tables"))
            {
                // The TABLE_NAME column of each schema row is read as text.
                var result = tables.AsEnumerable().Select(r => r["TABLE_NAME"].ToString()).ToArray();
                connection.Close();
                return result;
            }
        }

        public virtual async Task<string[]> GetColumnsAsync(string tableName)
        {
            var connection = await OpenConnectionAsync();

            if(null == connection)
                return null;

                // The third restriction slot limits the Columns schema to one table.
                var restrictions = new string[4];

                restrictions[2] = tableName;

                using(var columns = connection.GetSchema("Columns", restrictions))
                {
                    // Rows are filtered again with a DataTable expression; doubling apostrophes
                    // keeps a name such as O'Hara inside the quoted literal.
                    var result = columns.Select($"TABLE_NAME = '{tableName?.Replace("'", "''")}'").Select(r => r["COLUMN_NAME"].ToString()).ToArray();
                    connection.Close();
                    return result;
                }
        }

        /// <summary>
        /// Subclasses override these hooks to propose a table, columns or a filter for a server
        /// type.
        /// </summary>
        public virtual string GetSuggestedTable()
        {
            return null;
        }

        public virtual string GetSuggestedDateColumn(string table)
        {
            return null;
        }

        public virtual string GetSuggestedTimeColumn(string table)
        {
            return null;
        }

        public virtual string GetSuggestedValueColumn(string table)
        {
            return null;
        }

        public virtual string GetSuggestedIdColumn(string table)
        {
            return null;
        }

        public virtual string GetSuggestedWhereClause(string table)
        {
            return null;
        }

        public virtual string Table(string name)
        {
            // Wraps the name in double quotes and doubles any inner quote, so my"tab becomes
            // "my""tab"; a null name gives "".
            return $"\"{name?.Replace("\"", "\"\"")}\"";
        }

        public virtual string Column(string name)
        {
            return $"\"{name?.Replace("\"", "\"\"")}\"";
        }

        public virtual string FormatQueryClause(CHaLiveDataSensorInfo sensor)
        {
            StringBuilder sql = new StringBuilder();

            // Doubled braces survive this step as {0} and {1}: fields D and V in table T give
            // SELECT "D", "V" FROM "T" WHERE ("D" >= {0} AND "D" <= {1}).
            if(string.IsNullOrWhiteSpace(sensor.TimeField))
                sql.AppendFormat(@"SELECT {0}, {1} FROM {2} WHERE ({0} >= {{0}} AND {0} <= {{1}})", Column(sensor.DateField), Column(sensor.ChannelField), Table(sensor.Table));
            else
                sql.AppendFormat(@"SELECT {0}, {1}, {2} FROM {3} WHERE ({0} >= {{0}} AND {0} <= {{1}})", Column(sensor.DateField), Column(sensor.TimeField), Column(sensor.ChannelField), Table(sensor.Table));

            // TagValue is appended exactly as given, so a text value must bring its own SQL
            // quotes.
            if(!string.IsNullOrWhiteSpace(sensor.TagField) && !string.IsNullOrWhiteSpace(sensor.TagValue))
                sql.AppendFormat(@" AND ({0} = {1})", Column(sensor.TagField), sensor.TagValue);

            if(!string.IsNullOrWhiteSpace(sensor.WhereClause))
                sql.AppendFormat(@" AND ({0})", sensor.WhereClause);

            return sql.ToString();
        }

        public virtual void BuildQueryCommand(DbCommand command, CHaLiveDataSensorInfo sensor, DateTime from, DateTime to)
        {
            // Both placeholders become positional "?" markers, so the parameters must be added in
            // order: from, then to.
            command.CommandText = string.Format(FormatQueryClause(sensor), "?", "?");

            if(string.IsNullOrWhiteSpace(sensor.TimeField))
            {
                var fromParameter = command.CreateParameter();
                fromParameter.Value = from;
                command.Parameters.Add(fromParameter);

                var toParameter = command.CreateParameter();
                toParameter.Value = to;
                command.Parameters.Add(toParameter);
            }
            else
            {
                // With a separate time column the date column is compared by whole days, from
                // from.Date up to the midnight after to.Date. If to is 14:30, the whole last day
                // is fetched, and ReadDataAsync later removes rows after 14:30.
                var fromParameter = command.CreateParameter();
                fromParameter.Value = from.Date;
                command.Parameters.Add(fromParameter);

                var toParameter = command.CreateParameter();
                toParameter.Value = to.Date.AddDays(1);
                command.Parameters.Add(toParameter);
            }
        }

        public virtual async Task<CHaDateTimeValue[]> ReadDataAsync(DbDataReader reader, DateTime from, DateTime to)
        {
            var data = new List<CHaDateTimeValue>();

            while(await reader.ReadAsync())
            {
                var item = new CHaDateTimeValue();

                // Rows with a null in either of the first two columns are skipped.
                if(0 < reader.FieldCount && !await reader.IsDBNullAsync(0) && !await reader.IsDBNullAsync(1))
                {
                    // A third column means the date/time/value layout built when TimeField is set.
                    if(2 < reader.FieldCount)
                    {
                        if(await reader.IsDBNullAsync(2))
                            continue;

                        item.DateTime = Convert.ToDateTime(reader.GetValue(0));
                        var time = Convert.ToDateTime(reader.GetValue(1));
                        // The result joins the date of column 0 with the time of day of column 1.
                        item.DateTime = item.DateTime.Date + time.TimeOfDay;
                        item.Value = Convert.ToDouble(reader.GetValue(2));
                    }
                    else
                    {
                        item.DateTime = Convert.ToDateTime(reader.GetValue(0));
                        item.Value = Convert.ToDouble(reader.GetValue(1));
                    }

                    // The range is inclusive at both ends. It removes the extra rows that the
                    // whole-day query returns.
                    if(from <= item.DateTime && to >= item.DateTime)
                        data.Add(item);
                }
            }

            // The query has no ORDER BY, so the results are sorted here into ascending time order.
            data.Sort((x, y) => DateTime.Compare(x.DateTime, y.DateTime));

            return data.ToArray();
        }

        public virtual void ProcessData(CHaDateTimeValue[] data, CHaLiveDataSensorInfo sensor)
        {
            // Values change in place as value * Factor + Offset; 10 with factor 2 and offset 3
            // becomes 23.
            foreach (var value in data)
            {
                if(1 != sensor.Factor)
                    value.Value *= sensor.Factor;

                if(0 != sensor.Offset)
                    value.Value += sensor.Offset;
            }
        }

        public virtual async Task<CHaDateTimeValue[]> FetchDataAsync(DbConnection connection, CHaLiveDataSensorInfo sensor, DateTime from, DateTime to)
        {
            // The command and the reader are disposed here, but the connection stays open for the
            // caller to manage.
            using (DbCommand command = connection.CreateCommand())
            {
                BuildQueryCommand(command, sensor, from, to);

                using (DbDataReader reader = await command.ExecuteReaderAsync())
                {
                    var result = await ReadDataAsync(reader, from, to);
                    ProcessData(result, sensor);
                    return result;
                }
            }
        }

        public virtual async Task<CHaSensorData[]> FetchDataAsync(CHaLiveDataSensorInfo[] sensors, DateTime from, DateTime to, Action step)
        {
            // One opened connection serves all sensors. The finally block closes it even if a
            // sensor's query throws.
            var connection = await OpenConnectionAsync();

            if(null == connection)
                return null;

                List<CHaSensorData> resultList = new List<CHaSensorData>();

                try
                {
                    foreach (var sensor in sensors)
                    {
                        // Results keep the order of sensors, and step is called once after each
                        // sensor is finished.
                        resultList.Add(new CHaSensorData { Id = sensor.Id, Data = await FetchDataAsync(connection, sensor, from, to) });
                        step();
                    }
                }
                finally
                {
                    connection.Close();
                }

                return resultList.ToArray();
        }
    }
}
