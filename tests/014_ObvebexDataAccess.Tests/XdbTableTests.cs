/*
 * Tests XDBTable against a DBF file created in a temp folder for each test. CreatePipeTable
 * defines a four-field PIPE table through the shared static XDBSrv, Open binds a new XDBTable to
 * that file, and Append fills a blank record and appends it. Tests call Reset on a table before
 * reopening the same file with Open, so the later checks read what was written. Ids turns a record
 * set into "ID/SEQ" strings, so assertions check both membership and order.
 */
using System.IO;
using Obvebex.DataAccess;
using Xunit;
using static Obvebex.DataAccess.DBConst;

public class XdbTableTests : IDisposable
{
	// One engine for the whole run, shared by every XDBSrv.
	static readonly XDBSrv Srv = new XDBSrv();
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own folder and no files are
	/// shared. Dispose removes the folder with everything in it.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "xdb" + Guid.NewGuid().ToString("N"));

	public void Dispose() => Directory.Delete(dir, true);

	XDBTable CreatePipeTable()
	{
		Directory.CreateDirectory(dir);
		var info = new HnTableInfo { m_sName = "PIPE" };
		// The order of the Add calls sets the item numbers that Append and Ids use: ID is item 1,
		// SEQ 2, DIAM 3 and ACTIVE 4.
		info.Add("ID", "ID", XDBFieldType.XDBFieldTypeString, 32, 0);
		info.Add("SEQ", "Seq", XDBFieldType.XDBFieldTypeLong, 5, 0);
		info.Add("DIAM", "Diameter", XDBFieldType.XDBFieldTypeDouble, 12, 3);
		info.Add("ACTIVE", "Active", XDBFieldType.XDBFieldTypeBoolean, 1, 0);
		// This is set after all four fields are added, so it holds 4.
		info.m_nTotalFields = info.FieldCount;
		Assert.True(Srv.CreateDBFTable(info, dir, ""));
		return Open();
	}

	XDBTable Open()
	{
		var t = new XDBTable { CBPointer = Srv };
		// The table is opened by its base path, without an extension.
		Assert.True(t.Init(Path.Combine(dir, "PIPE")));
		return t;
	}

	static void Append(XDBTable t, string id, int seq, double diam, bool active = true)
	{
		var rec = new HnRecord();
		// BlankRecord shapes the record to the table's fields before any item is assigned.
		Assert.True(t.BlankRecord(rec));
		rec.Item(1).Value = id;
		rec.Item(2).Value = seq;
		rec.Item(3).Value = diam;
		rec.Item(4).Value = active;
		Assert.True(t.AppendRecord(rec));
	}

	/// <summary>
	/// Items are numbered from 1. For example, a record with ID "A1" and SEQ 3 becomes "A1/3".
	/// </summary>
	static string[] Ids(HnRecSet set) => Enumerable.Range(1, set.Count).Select(i => set.Item(i).GetID().Trim() + "/" + set.Item(i).Item(2).ToInt32).ToArray();

	[Fact]
	public void RecordsAreAppendedFoundAndUpdatedInTheDbfFile()
	{
		var t = CreatePipeTable();
		Append(t, "P10", 1, 150.5);
		Append(t, "P1", 2, 80.25, false);
		t.Reset();

		t = Open();
		Assert.Equal(2, t.RecCount());
		var rec = new HnRecord();
		// A lowercase key still finds "P1", and it is not matched to "P10", which was appended
		// first.
		Assert.True(t.SeekRecord("p1", rec));
		Assert.Equal("P1", rec.GetID().Trim());
		Assert.Equal(80.25, rec.Item(3).ToDouble);
		Assert.False(rec.Item(4).ToBool);
		rec.Item(3).Value = 200.0;
		Assert.True(t.UpdateRecord(rec));
		Assert.False(t.SeekRecord("P2", new HnRecord()));
		t.Reset();

		// Reopening the file shows that UpdateRecord wrote the new diameter to disk.
		t = Open();
		Assert.True(t.SeekRecord("P1", rec));
		Assert.Equal(200.0, rec.Item(3).ToDouble);
		t.Reset();
	}

	[Fact]
	public void QueryFiltersAndSortsRecords()
	{
		var t = CreatePipeTable();
		Append(t, "A1", 3, 300);
		Append(t, "A10", 1, 100);
		Append(t, "B2", 2, 250, false);
		Append(t, "A1", 4, 50);
		var set = new HnRecSet();

		// The trailing space in 'A1 ' keeps "A10" out, so only the two A1 rows match, sorted by
		// SEQ as 3 then 4.
		Assert.Equal(2, t.Query("ID='A1 '", "SEQ", set));
		Assert.Equal(new[] { "A1/3", "A1/4" }, Ids(set));
		// A1/3 (300, active), A10/1 (100, active) and B2/2 (250, inactive, but ID='B' matches its
		// start) pass. A1/4 fails on DIAM 50. Sorting by DIAM gives 100, 250, 300.
		Assert.Equal(3, t.Query("DIAM>=100 .AND. (ACTIVE .OR. ID='B')", "DIAM", set));
		Assert.Equal(new[] { "A10/1", "B2/2", "A1/3" }, Ids(set));
		Assert.True(t.RecSeek("B2"));
		// This deletes the record that RecSeek positioned on.
		t.DeleteRec(0);
		Assert.Equal(3, t.Query("ID<>' '", "SEQ", set));
		// A malformed expression makes Query return -1 instead of a count.
		Assert.Equal(-1, t.Query("DIAM>", "", set));
		t.Reset();
	}

	[Fact]
	public void UpdateRecSetExReusesAppendsAndDropsTheRowsOfOneID()
	{
		var t = CreatePipeTable();
		Append(t, "X", 1, 1);
		Append(t, "Y", 1, 1);
		Append(t, "X", 2, 1);
		// Builds replacement rows that all have the ID "X" and the given SEQ values, shaped by the
		// table.
		HnRecSet Rows(params int[] seqs)
		{
			var set = new HnRecSet();
			foreach (var s in seqs)
			{
				var rec = new HnRecord();
				t.BlankRecord(rec);
				rec.Item(1).Value = "X";
				rec.Item(2).Value = s;
				set.Add(rec);
			}
			return set;
		}

		// X had two rows. Two of the three new rows take those slots and one is appended, so the
		// file holds 4 rows in all.
		Assert.True(t.UpdateRecSetEx("X", Rows(7, 8, 9)));
		Assert.Equal(4, t.RecCount(XDBRecAccept.XDBRecAcceptAll));
		var set = new HnRecSet();
		Assert.Equal(3, t.SeekRecSet("X", set));
		Assert.Equal(new[] { "X/7", "X/8", "X/9" }, Ids(set));

		Assert.True(t.UpdateRecSetEx("X", Rows(5)));
		Assert.Equal(1, t.SeekRecSet("X", set));
		Assert.Equal(new[] { "X/5" }, Ids(set));
		// With one new row, one X slot is reused and the other is deleted. X/5 and Y count as 2,
		// while the file still holds all 4 rows.
		Assert.Equal(2, t.RecCount());
		Assert.Equal(4, t.RecCount(XDBRecAccept.XDBRecAcceptAll));
		t.Reset();
	}

	[Fact]
	public void ClosingAMiddleTableOfARelationMovesTheLaterTableDown()
	{
		// PIPE is created and released so that it can be copied twice.
		CreatePipeTable().Reset();
		Assert.True(Srv.CopyTable(Path.Combine(dir, "PIPE"), Path.Combine(dir, "P2"), true));
		Assert.True(Srv.CopyTable(Path.Combine(dir, "PIPE"), Path.Combine(dir, "P3"), true));
		var relate = new XDBRelate { CBPointer = Srv };
		Assert.True(relate.AddFile(Path.Combine(dir, "PIPE")));
		Assert.True(relate.AddFile(Path.Combine(dir, "P2")));
		Assert.True(relate.AddFile(Path.Combine(dir, "P3"), NewAlias: "THIRD"));
		// Files are numbered from 1 in the order they were added. Closing P2 moves THIRD from
		// position 3 to position 2.
		Assert.True(relate.CloseFile(2));
		Assert.Equal("THIRD", relate.GetDBF(2).alias);
		relate.Reset();
	}

	[Fact]
	public void ATableThatCannotBeOpenedIsNotValid()
	{
		Directory.CreateDirectory(dir);
		var t = new XDBTable { CBPointer = Srv };
		// The failed open is not reported in a message box here, and its engine error is cleared after.
		var msg = Srv.m_bErrorMsgOpenFile;
		Srv.m_bErrorMsgOpenFile = false;
		// The flag and the error state belong to the static engine that every test shares, so both
		// are put back even if the assertion fails.
		try { Assert.False(t.Init(Path.Combine(dir, "MISSING"))); }
		finally { Srv.m_bErrorMsgOpenFile = msg; Srv.ResetError(); }
		Assert.False(t.IsValid());
	}

	[Fact]
	public void DeleteAllStopsAtTheMaximumCount()
	{
		var t = CreatePipeTable();
		Append(t, "X", 1, 1);
		Append(t, "X", 2, 1);
		// The count of 1 stops the delete after one of the two X rows.
		t.DeleteAll("X", 1, 0);
		Assert.Equal(1, t.RecCount());
		t.Reset();
	}

	[Fact]
	public void RecallAllRestoresTheDeletedRecordsOfAnID()
	{
		var t = CreatePipeTable();
		Append(t, "X", 1, 1);
		Append(t, "X", 2, 1);
		// A count of -1 lets both X rows go.
		t.DeleteAll("X", -1, 0);
		Assert.Equal(0, t.RecCount());
		t.RecallAll("X");
		Assert.Equal(2, t.RecCount());
		t.Reset();
	}

	[Fact]
	public void CopyTableOfTheFormatReportsSuccessAndLeavesAnEmptyTable()
	{
		var t = CreatePipeTable();
		Append(t, "P1", 1, 100);
		t.Reset();
		// The copy opens with no records although the source held one, so only the table's format
		// is copied.
		Assert.True(Srv.CopyTable(dir + "\\PIPE", dir + "\\COPY", true));
		var copy = new XDBTable { CBPointer = Srv };
		Assert.True(copy.Init(Path.Combine(dir, "COPY")));
		Assert.Equal(0, copy.RecCount());
		copy.Reset();
	}
}
