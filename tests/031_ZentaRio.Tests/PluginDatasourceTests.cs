/*
 * Creates a small DuckDB file with three rows, then reads it in two ways: through the host's
 * PluginDatastore by the data source's registered id, and directly through
 * DuckDBPluginDatasourceTemplate. Both paths check which rows a where clause returns. The direct
 * path also checks field types, row count, column placement and failure on an unknown field.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.PluginDatastore;
using DuckDB.NET.Data;
using Xunit;
using ZentaRio.PluginDatasource;

public class PluginDatasourceTests
{
	/// <summary>
	/// Each call writes a new database under a GUID name in the temp folder. The using declarations
	/// close the connection when the method returns, before the path is handed on.
	/// </summary>
	static string MakeDatabase()
	{
		var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".duckdb");
		using var connection = new DuckDBConnection("Data Source=" + path);
		connection.Open();
		using var command = connection.CreateCommand();
		command.CommandText = "CREATE TABLE hydraulic_results(ID VARCHAR, Pressure DOUBLE, Zone INTEGER);" +
			"INSERT INTO hydraulic_results VALUES ('J1', 42.5, 1), ('J2', 30.0, 2), ('J3', 55.25, 1);";
		command.ExecuteNonQuery();
		return path;
	}

	[Fact]
	public void HostOpensTheDuckDBFileThroughThePluginDatastore()
	{
		var path = MakeDatabase();
		// Loads the add-in assembly so that the datastore can find the data source named
		// "ZentaRio_PluginDatasource".
		System.Reflection.Assembly.Load("ZentaRio"); // the host has the add-in loaded
		using var store = new PluginDatastore(new PluginDatasourceConnectionPath("ZentaRio_PluginDatasource", new Uri(path)));
		Assert.Equal(new[] { "hydraulic_results" }, store.GetTableNames());
		using var table = store.OpenTable("hydraulic_results");
		using var cursor = table.Search(new QueryFilter { WhereClause = "Zone = 1" }, false);
		var rows = new List<string>();
		while (cursor.MoveNext())
			rows.Add(cursor.Current["ID"] + "=" + cursor.Current["Pressure"]);
		Assert.Equal(new[] { "J1=42.5", "J3=55.25" }, rows);
	}

	[Fact]
	public void SearchPassesTheFilterAndPlacesSelectedColumnsByField()
	{
		var source = new DuckDBPluginDatasourceTemplate();
		source.Open(new Uri(MakeDatabase()));
		var table = source.OpenTable("hydraulic_results");
		Assert.Equal(new[] { FieldType.String, FieldType.Double, FieldType.Integer }, table.GetFields().Select(f => f.FieldType).ToArray());
		Assert.Equal(3, table.GetNativeRowCount());
		// Of the Zone 1 rows, sorting by Pressure descending puts J3 (55.25) before J1 (42.5).
		var cursor = table.Search(new QueryFilter { SubFields = "Pressure, ID", WhereClause = "Zone = 1", PostfixClause = "ORDER BY Pressure DESC" });
		Assert.True(cursor.MoveNext());
		// Values follow the table's field order (ID, Pressure, Zone) rather than the SubFields
		// order. Zone was not selected, so it comes back null.
		Assert.Equal(new object[] { "J3", 55.25, null }, cursor.GetCurrentRow().Values);
		Assert.True(cursor.MoveNext());
		Assert.False(cursor.MoveNext());
		// After MoveNext returns false, there is no current row.
		Assert.Null(cursor.GetCurrentRow());
		// A where clause naming an unknown column must fail.
		Assert.ThrowsAny<Exception>(() => table.Search(new QueryFilter { WhereClause = "NoSuchField = 1" }));
		source.Close();
	}
}
