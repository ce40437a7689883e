/*
 * Exposes one DuckDB table or view to the ArcGIS plugin datastore as a table without geometry. The
 * constructor runs DESCRIBE once to build the field list and a name-to-ordinal map, and each
 * search passes that map to the cursor it returns. Searches turn an ArcGIS query filter into SQL
 * that runs on the shared connection, and row counts come from a COUNT query. The shape type is
 * reported as unknown and the extent as null.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.PluginDatastore;
using ArcGIS.Core.Geometry;

namespace ZentaRio.PluginDatasource {
  public class DuckDBPluginTableTemplate : PluginTableTemplate
  {
    protected DbConnection Connection { get; }

    protected string Name { get; }

    protected List<PluginField> FieldList { get; } = new List<PluginField>();

    protected Dictionary<string, int> FieldDict { get; } = new Dictionary<string, int>();

    /// <summary>
    /// Wraps the name in double quotes and doubles any quote inside it, so my"tab becomes "my""tab"
    /// and is read as one identifier.
    /// </summary>
    protected string QuotedName => "\"" + Name?.Replace("\"", "\"\"") + "\"";

    public DuckDBPluginTableTemplate(DbConnection connection, string name)
    {
      Connection = connection;
      Name = name;
      try
      {
        using var command = Connection.CreateCommand();
        command.CommandText = "DESCRIBE " + QuotedName + ";";
        using var reader = command.ExecuteReader();
        // Ordinals follow the row order of DESCRIBE, which is the table's column order.
        var index = 0;
        while (reader.Read())
        {
          var fieldName = reader.GetString(0);
          FieldList.Add(new PluginField(fieldName, fieldName, MapFieldType(reader.GetString(1))));
          FieldDict.Add(fieldName, index);
          index++;
        }
      }
      catch
      {
        // If DESCRIBE fails, for example because the table does not exist, the table falls back to
        // a single string field named ID so it still has a schema.
        FieldList = new List<PluginField> { new PluginField("ID", "ID", FieldType.String) };
        FieldDict = new Dictionary<string, int> { { "ID", 0 } };
      }
    }

    private static FieldType MapFieldType(string columnType)
    {
      // Any DECIMAL(p,s) type string is reduced to DECIMAL before matching, and types not listed
      // map to String.
      switch (columnType.StartsWith("DECIMAL") ? "DECIMAL" : columnType)
      {
        case "BOOLEAN":
        case "TINYINT":
        case "UTINYINT":
        case "SMALLINT":
        case "USMALLINT":
          return FieldType.SmallInteger;
        case "INTEGER":
        case "UINTEGER":
        case "UBIGINT":
        case "BIGINT":
        case "HUGEINT":
        case "UHUGEINT":
          return FieldType.Integer;
        case "FLOAT":
          return FieldType.Single;
        case "DECIMAL":
        case "DOUBLE":
          return FieldType.Double;
        case "TIMESTAMP":
        case "DATE":
        case "TIME":
        case "INTERVAL":
        case "TIMESTAMP_S":
        case "TIMESTAMP_MS":
        case "TIMESTAMP_NS":
        case "TIME_TZ":
        case "TIMESTAMP_TZ":
          return FieldType.Date;
        case "BLOB":
          return FieldType.Blob;
        case "UUID":
          return FieldType.GUID;
        default:
          return FieldType.String;
      }
    }

    public override IReadOnlyList<PluginField> GetFields()
    {
      return FieldList;
    }

    public override string GetName()
    {
      return Name;
    }

    public override PluginCursorTemplate Search(QueryFilter queryFilter)
    {
      try
      {
        using var command = Connection.CreateCommand();
        if (queryFilter is null)
        {
          // A null filter reads every column using DuckDB's FROM-first shorthand.
          command.CommandText = "FROM " + QuotedName + ";";
        }
        else
        {
          // The parts are appended in this order: prefix, sub fields or *, FROM, WHERE, postfix.
          // For example, SubFields "a,b" and WhereClause "a>1" give SELECT a,b FROM "t" WHERE a>1;
          var sql = new StringBuilder("SELECT");
          if (!string.IsNullOrWhiteSpace(queryFilter.PrefixClause))
          {
            sql.Append($" {queryFilter.PrefixClause}");
          }
          sql.Append(string.IsNullOrWhiteSpace(queryFilter.SubFields) ? " *" : $" {queryFilter.SubFields}");
          sql.Append($" FROM {QuotedName}");
          if (!string.IsNullOrWhiteSpace(queryFilter.WhereClause))
          {
            sql.Append($" WHERE {queryFilter.WhereClause}");
          }
          if (!string.IsNullOrWhiteSpace(queryFilter.PostfixClause))
          {
            sql.Append($" {queryFilter.PostfixClause}");
          }
          sql.Append(';');
          command.CommandText = sql.ToString();
        }
        return new DuckDBPluginCursorTemplate(command.ExecuteReader(), FieldDict);
      }
      catch
      {
        throw;
      }
    }

    public override PluginCursorTemplate Search(SpatialQueryFilter spatialQueryFilter)
    {
      // A spatial filter is handled as a plain query filter, so its geometry never reaches the
      // SQL.
      return Search((QueryFilter)spatialQueryFilter);
    }

    public override GeometryType GetShapeType()
    {
      return GeometryType.Unknown;
    }

    public override Envelope GetExtent()
    {
      return null;
    }

    public override bool IsNativeRowCountSupported()
    {
      return true;
    }

    public override long GetNativeRowCount()
    {
      // A new COUNT query runs on every call, and nothing is cached.
      using var command = Connection.CreateCommand();
      command.CommandText = "SELECT COUNT(*) FROM " + QuotedName + ";";
      return (long)command.ExecuteScalar();
    }
  }
}
