using ArcGIS.Core.Geometry;
using NorvaTix.HaAllocSrv;
using NorvaTix.HaDMASrv;
using System.Windows.Forms;
using Obvebex.DataAccess;
using Xunit;

/// <summary>
/// The demand mapping add-on on a project made by the test: three junctions J1 (0,0), J2 (100,0), J3 (50,100) on the
/// map and in the model tables, and two meters beside them.
/// </summary>
public class DemandMappingTests : AddInTestHost
{
    [Fact]
    public async Task DemandMappingIsSavedAndApplied()
    {
        await ThreeJunctions();
        var meters = await Layer("Meters", GeometryType.Point, new[] { "MID", "USE", "HX_JNT" },
            new object[] { Pt(55, 90), "M1", "RES", "" }, new object[] { Pt(10, 5), "M2", "COM", "" });
        var srv = new CHaDMASrv();
        Assert.True(srv.Init(Mgr));
        var info = new CHaAllocInfo
        {
            m_nAllocateMethod = 3, m_sMeterFile = Gdb + "\\Meters", m_sMeterIDFld = "MID", m_sMeterUsageFld = "USE", m_sMeterJntFld = "HX_JNT",
        };

        using var frm = new frmDemandMapping();
        Assert.True(await frm.Init(info));
        frm.Show();
        Application.DoEvents();

        // Running gives each meter its closest junction, writes the mapping and opens it for editing: the second meter's
        // usage is changed there and the mapping saved.
        string[][] shown = null;
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            var edit = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "frmEditMapping");
            if (edit == null || shown != null) return;
            var sheet = Find<FarPoint.Win.Spread.FpSpread>(edit, "oSpd").ActiveSheet;
            shown = Enumerable.Range(0, sheet.RowCount).Select(r => new[] { sheet.Cells[r, 0].Text, sheet.Cells[r, 1].Text, sheet.Cells[r, 2].Text }).ToArray();
            sheet.Cells[1, 2].Text = "IND";
            edit.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => (string)i.Tag == "Save").PerformClick();
            edit.Close();
        };
        // The messages of the run and of the save are answered (by a timer of their own: the first one's tick is busy).
        var boxes = Answering(new List<string>());
        timer.Start();
        Find<System.Windows.Forms.Button>(frm, "btnRun").PerformClick();
        Until(() => shown != null && !Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.GetType().Name == "frmEditMapping"));
        timer.Dispose();
        boxes.Dispose();

        Assert.Equal(new[] { new[] { "M1", "J3", "RES" }, new[] { "M2", "J1", "COM" } }, shown);
        using (var c = meters.Search(null, false))
        {
            var assigned = new List<string>();
            while (c.MoveNext()) assigned.Add((string)c.Current["HX_JNT"]);
            Assert.Equal(new[] { "J3", "J1" }, assigned);
        }
        var map = srv.OpenDMATable(CHaDMASrv.EMDMATableType.kDMATableMeterMapping);
        var rec = new HnRecord();
        Assert.True(map.SeekRecord("M2", rec));
        Assert.Equal(("IND", "J1"), (rec.Item(2).ToString().Trim(), rec.Item(3).ToString().Trim()));
        map.Reset();
    }

    [Fact]
    public async Task SavingARowAddedBlankKeepsTheStoredMapping()
    {
        await ThreeJunctions();
        await Layer("Meters", GeometryType.Point, new[] { "MID", "USE", "HX_JNT" },
            new object[] { Pt(55, 90), "M1", "RES", "" }, new object[] { Pt(10, 5), "M2", "COM", "" });
        var srv = new CHaDMASrv();
        // The service is registered once at a time: the other test of the class may have left it registered.
        Mgr.RemoveSrv(srv);
        Assert.True(srv.Init(Mgr));
        var info = new CHaAllocInfo
        {
            m_nAllocateMethod = 3, m_sMeterFile = Gdb + "\\Meters", m_sMeterIDFld = "MID", m_sMeterUsageFld = "USE", m_sMeterJntFld = "HX_JNT",
        };

        using var frm = new frmDemandMapping();
        Assert.True(await frm.Init(info));
        frm.Show();
        Application.DoEvents();

        // The user adds a row with the toolbar and saves before filling it in, then closes the editor.
        bool saved = false;
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            var edit = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "frmEditMapping");
            if (edit == null || saved) return;
            saved = true;
            var items = edit.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).ToList();
            items.First(i => (string)i.Tag == "AddRow").PerformClick();
            items.First(i => (string)i.Tag == "Save").PerformClick();
            edit.Close();
        };
        var boxes = Answering(new List<string>());
        timer.Start();
        Find<System.Windows.Forms.Button>(frm, "btnRun").PerformClick();
        Until(() => saved && !Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.GetType().Name == "frmEditMapping"));
        timer.Dispose();
        boxes.Dispose();

        var map = srv.OpenDMATable(CHaDMASrv.EMDMATableType.kDMATableMeterMapping);
        var rec = new HnRecord();
        Assert.True(map.SeekRecord("M1", rec));
        Assert.True(map.SeekRecord("M2", rec));
        map.Reset();
        Mgr.RemoveSrv(srv);
    }
}
