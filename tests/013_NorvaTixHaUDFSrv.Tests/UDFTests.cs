/*
 * Drives the flushing add-on end to end inside the test host. A shared collection fixture builds
 * the project, the flushing database, a four-junction network and the named hydrant and valve
 * layers once. The UDFTests jobs then run sorted by method name, each acting on the tables, files
 * and map that earlier jobs left behind. A typical job sets Host.Answer to fill in and click the
 * dialog that a ribbon button opens, clicks the button, restores an answer that handles no form,
 * and reads the results back through Udf and Field, or through Ids for layers. The two jobs whose
 * names begin with A and B test a form and unit factors on their own.
 */
using System.IO;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using NorvaTix.HaUDFSrv;
using Obvebex.DataAccess;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

public class ModuleFixture
{
    /// <summary>
    /// Runs once for the whole collection. The host is started on the new project before its
    /// tables, flushing database and network are written, and the GUI add-on is initialized before
    /// the Hydrant and Valves layers are added to the active map.
    /// </summary>
    public ModuleFixture()
    {
        Host.Start(Host.MakeProject());
        Host.MakeTables(NorvaTix.HaGUI.mdlHaGUI.SwitchContext);
        Host.MakeUDF();
        Host.MakeNetwork();
        Host.Click("ButtonInitialize", "NorvaTix_HaGUI_");
        Host.Run(async () =>
        {
            foreach (var layer in new[] { "Hydrant", "Valves" }) await CHaLayerSrv.AddGeoDBLayer(MapView.Active.Map, Host.Gdb, layer);
        });
        // The user names the flushing layers.
        Host.Answer = f =>
        {
            // Answer is offered each form the host shows; returning false means this answer does
            // not handle that form.
            if (!(f is frmSetLayers d)) return false;
            // Single needs exactly one combo item ending in Hydrant, and below one ending in
            // Valves; any other count throws and fails the fixture.
            d.cmbHydrantLayer.SelectedItem = d.cmbHydrantLayer.Items.Cast<string>().Single(i => i.EndsWith("Hydrant"));
            d.cmbValveLayer.SelectedItem = d.cmbValveLayer.Items.Cast<string>().Single(i => i.EndsWith("Valves"));
            d.cmdOK.PerformClick();
            return true;
        };
        // The finally block puts back an answer that handles no form, so later dialogs are not
        // answered by this one even if the click throws.
        try { Host.Click("ButtonsUDFSetLayer"); }
        finally { Host.Answer = f => false; }
    }
}

/// <summary>
/// Every class marked Collection("Module") shares one ModuleFixture instance, so the setup above
/// runs once for all of them.
/// </summary>
[CollectionDefinition("Module")]
public class ModuleCollection : ICollectionFixture<ModuleFixture> { }

/// <summary>The jobs run in the order of their names, each on what the ones before left in the project.</summary>
public class ByName : ITestCaseOrderer
{
    /// <summary>
    /// Sorting by name puts J1_ before J1b_ and J2b_ before J3_. The jobs rely on this order: for
    /// example, J2_ associates the hydrants that J1_ imported.
    /// </summary>
    public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        => testCases.OrderBy(t => t.TestMethod.Method.Name);
}

[Collection("Module")]
[TestCaseOrderer("ByName", "013_NorvaTixHaUDFSrv.Tests")]
public class UDFTests
{
    [Fact]
    public void TheFlushingServiceStartsAsAnAddOn()
    {
        // Passes when the system settings written by Host.MakeProject have loaded the flushing
        // service under the name "UDF Service".
        Assert.NotNull(CHaSrvMgr.Instance.GetSrv("UDF Service"));
        Assert.NotNull(mdlHaUDFSrv.GetUDFInfo());
    }

    static List<string> Ids(string layer, string field)
    {
        var ids = new List<string>();
        // Single needs one feature layer with exactly this name in the active map. The unfiltered
        // search walks every feature, and Convert.ToString turns a null value into an empty
        // string.
        var fl = MapView.Active.Map.GetLayersAsFlattenedList().OfType<FeatureLayer>().Single(l => l.Name == layer);
        using (var c = fl.Search()) while (c.MoveNext()) ids.Add(Convert.ToString(c.Current[field]));
        return ids;
    }

    static HnRecord Udf(CHaUDFDBSrv.UDFTableInfo table, string id)
    {
        var t = mdlHaUDFSrv.OpenUDFTable(table);
        var rec = new HnRecord();
        // SeekRecord fills rec only when the ID is found. Reset runs either way, and a missing ID
        // returns null, which makes Field throw.
        bool found = t.SeekRecord(id, rec);
        t.Reset();
        return found ? rec : null;
    }

    /// <summary>
    /// Looks the field up by name and returns its raw value; callers convert it, and trim text
    /// values.
    /// </summary>
    static object Field(HnRecord rec, string name) => rec.Item(rec.FindField(name)).Value;

    [Fact]
    public void J1_ImportHydrantDataAddsTheHydrantsToTheLayerAndTheFlushingTables()
    {
        string src = Path.Combine(Host.Root, "Source.gdb");
        // The source hydrants H1 (50,5) and H2 (250,5) lie 5 ft off P1 (x 0 to 100) and P3 (x 200
        // to 300); the association jobs rely on these offsets.
        Host.Run(() => Host.FeatureClass(src, "Hydrants", GeometryType.Point, new[] { "HYD_ID:string", "MAKE:string", "FLOW_COEFF:double" },
            new object[] { Host.Pt(50, 5), "H1", "Mueller", 150.0 }, new object[] { Host.Pt(250, 5), "H2", "Clow", 120.0 }));
        // The user chooses the source feature class in the host's file dialog.
        Environment.SetEnvironmentVariable("HOST_DIALOG_FILES", Path.Combine(src, "Hydrants"));
        // Chooses the file named in the environment variable, takes HYD_ID as the ID field and
        // lets auto-mapping match the other fields (MAKE is read back below). It then imports and
        // closes.
        Host.Answer = f =>
        {
            if (!(f is frmImportUDFData d)) return false;
            d.cmdChooseFile.PerformClick();
            d.cmbGISIDField.SelectedItem = "HYD_ID";
            d.cmdAutoMap.PerformClick();
            d.cmdImport.PerformClick();
            d.cmdClose.PerformClick();
            return true;
        };
        try { Host.Click("ButtonsUDFImportDataHydrant"); }
        finally { Host.Answer = f => false; }
        // The IDs are sorted before comparing, so the layer's search order does not matter.
        Assert.Equal(new[] { "H1", "H2" }, Ids("Hydrant", "HX_HYDID").OrderBy(x => x));
        Assert.Equal("Mueller", Convert.ToString(Field(Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, "H1"), "MAKE")).Trim());
    }

    [Fact]
    public void J2_AutoAssociateLinksEachHydrantAndValveToTheNearestPipe()
    {
        // V1 at (150,3) lies 3 ft off the middle of P2, which spans x 100 to 200.
        Host.Run(() => Host.Features(Host.Gdb, "Valves", new object[] { Host.Pt(150, 3), "V1", "" }));
        // The project closed and opened again: the flushing layers' paths are kept in its settings and read back.
        File.AppendAllText(Path.Combine(Host.Dir, "Project.ini"), "");
        // SaveData must report success; LoadData then reads the layer settings back before
        // association uses them.
        Assert.True(mdlHaUDFSrv.GetUDFInfo().SaveData());
        mdlHaUDFSrv.GetUDFInfo().LoadData();
        Host.Answer = f =>
        {
            if (!(f is frmAutoAssociate d)) return false;
            // A 20 ft search distance covers the 5 ft and 3 ft offsets of the points.
            d.txtDistance.Text = "20";
            d.cmdAutoAssociate.PerformClick();
            d.cmdClose.PerformClick();
            return true;
        };
        try
        {
            Host.Click("ButtonsUDFAutoAssociateHydrant");
            Host.Click("ButtonsUDFAutoAssociateValve");
        }
        finally { Host.Answer = f => false; }
        string Pipe(CHaUDFDBSrv.UDFTableInfo t, string id) => Convert.ToString(Field(Udf(t, id), "PIPE_ID")).Trim();
        // Each point takes the pipe it lies beside: H1 P1, H2 P3, V1 P2. HX_DIST2PI is the
        // perpendicular offset: 5 for both hydrants and 3 for V1.
        Assert.Equal("P1", Pipe(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, "H1"));
        Assert.Equal("P3", Pipe(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, "H2"));
        Assert.Equal("P2", Pipe(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, "V1"));
        // The connectivity review that follows keeps each point's distance to its pipe.
        Assert.Equal(5.0, Convert.ToDouble(Field(Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, "H1"), "HX_DIST2PI")));
        Assert.Equal(5.0, Convert.ToDouble(Field(Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, "H2"), "HX_DIST2PI")));
        Assert.Equal(3.0, Convert.ToDouble(Field(Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, "V1"), "HX_DIST2PI")));
    }

    [Fact]
    public void J2b_LateralLengthsAreTheHydrantsDistancesToTheirPipes()
    {
        // The lateral length is the hydrant's distance to its pipe found in J2, so both H1 and H2
        // come out at 5.0.
        Host.Click("ButtonsUDFCalculateHydrantLength");
        double Length(string id) => Convert.ToDouble(Field(Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, id), "LAT_LEN"));
        Assert.Equal((5.0, 5.0), (Length("H1"), Length("H2")));
    }

    [Fact]
    public void J2c_TheHydrantPipeLinkDrawnAgainRedrawsTheLateralsInTheirLayer()
    {
        // Auto-association drew the laterals; drawn again, they are drawn anew in the lateral shapefile and its one layer.
        Host.Click("ButtonsUDFHydrantPipeLink");
        // Board holds all message text so far, so this check also covers messages from earlier
        // jobs.
        Assert.DoesNotContain(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_CREATE_LATERAL_SHAPEFILE, Host.Board);
        Assert.Equal(new[] { "H1", "H2" }, Ids("Hydrant Lateral", "ID").OrderBy(x => x));
    }

    static object Call(object form, string method, params object[] args)
    {
        // Reaches public or private instance methods by name. If no method matches, GetMethod
        // returns null and the Invoke call throws.
        return form.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Invoke(form, args);
    }

    [Fact]
    public void J3_AZoneSequenceFromHydrantH1RunsInABatchThroughTheEngine()
    {
        // The zone manager makes a zone with the suggested ID and a minimum flushing velocity.
        string zone = null;
        // Handles two forms: it accepts the ID suggestion dialog as proposed and drives the run
        // manager once.
        Host.Answer = f =>
        {
            if (f is Obvebex.Common.Core.Forms.frmIDSuggestion id) { id.AcceptButton.PerformClick(); return true; }
            if (!(f is frmUDFRunManager m)) return false;
            // zone becomes "" before the work is queued, so the work is not queued again if the
            // manager is shown more than once. The queued work then sets zone to the new zone's
            // ID.
            if (zone == null)
            {
                zone = "";
                // The user's clicks go through the form's own queue, so that the dialogs they open are answered in turn.
                m.BeginInvoke(new Action(() =>
                {
                    // DoTask New creates the zone. Its ID is read from the selected list item
                    // after the minimum velocity 2.5 is typed, and before OK.
                    Call(m, "DoTask", "New");
                    m.txtMinAllowedValocity.Text = "2.5";
                    zone = m.lstView.SelectedItems[0].Text;
                    Call(m, "DoTask", "OK");
                }));
            }
            return true;
        };
        try { Host.Click("ButtonsUDFZoneManager"); }
        finally { Host.Answer = f => false; }
        // The zone just made must be the flushing window's active zone.
        Assert.Equal(zone, NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush());

        // The sequence manager adds sequence 1, flushing from hydrant H1, and runs the zone in a batch.
        Host.Answer = f => f is frmBatchRun b && b.cmdOK.Enabled && Click(b.cmdOK);
        try
        {
            Host.Run(async () =>
            {
                await mdlHaUDFSrv.UDFRunSequence();
                var seq = frmUDFSequence.Instance;
                // Each DoTask call returns a Task that is awaited, so New, Save and BatchRun
                // finish in turn before the form is closed.
                await (Task)Call(seq, "DoTask", "New");
                seq.txtHydrant1.Text = "H1";
                await (Task)Call(seq, "DoTask", "Save");
                await (Task)Call(seq, "DoTask", "BatchRun");
                seq.Close();
            });
        }
        finally { Host.Answer = f => false; }
        // The sequence record's ID is the zone ID followed by "_1", the sequence number.
        var seqRec = Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, zone + "_1");
        Assert.Equal("H1", Convert.ToString(Field(seqRec, "HYDRANT1")).Trim());
        Assert.Equal(zone, Convert.ToString(Field(seqRec, "RUN")).Trim());
        // The engine's input: the flushing hydrant on its pipe, with the emitter coefficient imported for H1.
        var fire = Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoFireNode, mdlHaUDFSrv.DUMMY_JUNCTION1);
        Assert.Equal("P1", Convert.ToString(Field(fire, "PIPE_ID")).Trim());
        Assert.Equal(150.0, Convert.ToDouble(Field(fire, "FLOW_COEFF")));
        // The engine stand-in runs and computes nothing: the step's result layers are made from the engine's template
        // shapefiles, with the flushing hydrant and no results.
        Assert.Contains("Running UDF sequence: 1", Host.Board);
        // Results are read as shapefiles from the network's output folder.
        var results = new FileSystemDatastore(new FileSystemConnectionPath(new Uri(Path.Combine(Host.Root, "Net", "Net.OUT", "UDF")), FileSystemDatastoreType.Shapefile));
        // There are no link results, and the first node record is H1 with a null STA_PRESS.
        Assert.Equal(0, results.OpenDataset<FeatureClass>("UDFLINK").GetCount());
        using var node = results.OpenDataset<FeatureClass>("UDFNODE").Search(null, false);
        Assert.True(node.MoveNext());
        Assert.Equal(("H1", null), ((string)node.Current["ID"], node.Current["STA_PRESS"]));
    }

    [Fact]
    public void J3b_TheFlushingWindowOffersTheOneSequenceOfTheZone()
    {
        // The zone made above has one sequence; the flushing window's sequence list and slider are set again for it.
        var win = NorvaTix.HaUDFSrv.Controls.conDocWin.Default;
        Host.Run(() => { win.ResetSlider(1, false); return Task.CompletedTask; });
        // cmbSeq is a private field, so it is read through reflection; the zone's single sequence
        // gives one entry, "Seq 1".
        var seqs = (System.Windows.Forms.ComboBox)win.GetType().GetField("cmbSeq", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(win);
        Assert.Equal(new[] { "Seq 1" }, seqs.Items.Cast<string>());
        Assert.True(win.scbSeq.Enabled);
        Assert.Equal(1, win.scbSeq.Value);
    }

    [Fact]
    public void J3c_PreviouslyClosedValvesAreNotReportedDrawnWhenTheSequenceValveTableCannotBeRead()
    {
        // The sequence valve table cannot be read while the zone's previously closed valves are drawn.
        string seq = Path.Combine(Host.Dir, "UDF", "SEQVALVE.dbf");
        // drawn starts true, so the assertion passes only if DrawClosingValves returns false.
        bool drawn = true;
        // Renaming the file makes the table unreadable; the finally block renames it back for
        // later jobs, even if drawing throws.
        File.Move(seq, seq + ".off");
        try { Host.Run(async () => drawn = await mdlHaUDFSrv.DrawClosingValves(MapView.Active.Map, NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush(), 1)); }
        finally { File.Move(seq + ".off", seq); }
        Assert.False(drawn);
    }

    [Fact]
    public void J4_ZoneStatisticsReportThatTheZoneHasNoFlushingOutput()
    {
        // The zone's flushing output is cleared: the result layers of its run are deleted.
        foreach (var f in Directory.GetFiles(Path.Combine(Host.Root, "Net", "Net.OUT", "UDF"), "UDF*.*")) File.Delete(f);
        // Shown is cleared so that only messages from this job are checked.
        Host.Shown.Clear();
        Host.Run(mdlHaUDFSrv.ZoneStatistics);
        Assert.Contains(Host.Shown, t => t.Contains(NorvaTix.HaUDFSrv.Properties.Resources.STR_UDF_OUTPUT_IS_NOT_AVAILABLE));
    }

    [Fact]
    public void J5_TheFieldJournalIsRefusedWithoutFlushingOutput()
    {
        Host.Shown.Clear();
        // The output is gone since J4, so printing the journal reports that the files cannot be
        // accessed.
        Host.Click("ButtonsUDFPrintFieldJournal");
        Assert.Contains(Host.Shown, t => t.Contains(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_ACCESS_UDF_OUTPUT_FILES));
    }

    /// <summary>In an attribute editor's first sheet the user types the text into the element's cell under the column so titled.</summary>
    static void Type(System.Windows.Forms.Form editor, string id, string title, string text)
    {
        // fpSpread1 is private. The typing goes into the DataGridView hosted inside the spread
        // control.
        var spread = (FarPoint.Win.Spread.FpSpread)editor.GetType().GetField("fpSpread1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(editor);
        var sheet = spread.ActiveSheet;
        // The row is found by the ID in column 1 and the column by its label; each must match
        // exactly once or Single throws.
        int row = Enumerable.Range(0, sheet.RowCount).Single(r => sheet.Cells[r, 1].Text == id);
        int col = Enumerable.Range(0, sheet.ColumnCount).Single(c => sheet.Columns[c].Label == title);
        var grid = spread.Controls.OfType<System.Windows.Forms.DataGridView>().Single();
        // Making the cell current, editing the control's text and ending the edit commit the text
        // through the grid's own edit path.
        grid.CurrentCell = grid[col, row];
        grid.BeginEdit(true);
        grid.EditingControl.Text = text;
        grid.EndEdit();
    }

    [Fact]
    public void J6_TheHydrantEditorSavesTheStreetTypedIn()
    {
        Host.Answer = f =>
        {
            if (!(f is frmHydrantAttribute d)) return false;
            Type(d, "H2", NorvaTix.HaUDFSrv.Properties.Resources.STR_STREET, "Cedar St");
            // The first toolbar button's handler is called directly. STREET is then read back from
            // the hydrant table to check that the text was stored.
            d.tBar_ButtonClick(d._tBar_Button1, EventArgs.Empty);
            d.cmdClose.PerformClick();
            return true;
        };
        try { Host.Click("ButtonsUDFEditHydrantAttribute"); }
        finally { Host.Answer = f => false; }
        Assert.Equal("Cedar St", Convert.ToString(Field(Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, "H2"), "STREET")).Trim());
    }

    [Fact]
    public void J6a_TheHydrantEditorKeepsTheInspectionRecords()
    {
        // The inspection record that the hydrant import made for H1 is filled in.
        var isp = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr);
        var rec = new HnRecord();
        Assert.True(isp.SeekRecord("H1", rec));
        // The inspection record is edited straight in the table. The editor is then opened and
        // saved with no typing, and both values must still be there afterwards.
        rec.Item(rec.FindField("INPCT_DATE")).Value = "2024-05-01";
        rec.Item(rec.FindField("OBSERV")).Value = "Cap missing";
        isp.UpdateRecord(rec, true);
        isp.Reset();
        Host.Answer = f =>
        {
            if (!(f is frmHydrantAttribute d)) return false;
            d.tBar_ButtonClick(d._tBar_Button1, EventArgs.Empty);
            d.cmdClose.PerformClick();
            return true;
        };
        try { Host.Click("ButtonsUDFEditHydrantAttribute"); }
        finally { Host.Answer = f => false; }
        rec = Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr, "H1");
        Assert.Equal(("2024-05-01", "Cap missing"), (Convert.ToString(Field(rec, "INPCT_DATE")).Trim(), Convert.ToString(Field(rec, "OBSERV")).Trim()));
    }

    [Fact]
    public void J6b_ThePipeEditorSavesTheMaterialTypedIn()
    {
        // The user inserts the pipes' default records, then types a material.
        Host.Answer = f =>
        {
            if (!(f is frmPipeAttribute d)) return false;
            // Button 6 is pressed before any typing, so that the pipes' default records exist and
            // P2 can be found in the sheet.
            d.tBar_ButtonClick(d._tBar_Button6, EventArgs.Empty);
            Type(d, "P2", NorvaTix.HaUDFSrv.Properties.Resources.STR_MATERIAL, "CI");
            d.tBar_ButtonClick(d._tBar_Button1, EventArgs.Empty);
            d.cmdClose.PerformClick();
            return true;
        };
        try { Host.Click("ButtonsUDFEditPipeAttribute"); }
        finally { Host.Answer = f => false; }
        Assert.Equal("CI", Convert.ToString(Field(Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFPipe, "P2"), "MATERIAL")).Trim());
    }

    [Fact]
    public void J6c_ThePipeEditorStaysOpenWhenSavingOnCloseFails()
    {
        // The user types a material and closes, answering Yes to saving while the inspection table cannot be opened.
        string isp = Path.Combine(Host.Dir, "UDF", "ISPPIPE.dbf");
        bool started = false, open = false;
        Host.Answer = f =>
        {
            // The save question is answered Yes by setting the message box's result directly.
            if (f.GetType().Name == "MessageBoxForm") { f.DialogResult = System.Windows.Forms.DialogResult.Yes; return true; }
            if (!(f is frmPipeAttribute d)) return false;
            // The clicks go through the form's own queue, so that the question they raise is answered in turn.
            if (!started) d.BeginInvoke(new Action(() =>
            {
                Type(d, "P3", NorvaTix.HaUDFSrv.Properties.Resources.STR_MATERIAL, "DI");
                // ISPPIPE.dbf is renamed so the inspection table cannot be opened while the close
                // saves; the finally block renames it back.
                File.Move(isp, isp + ".off");
                try { d.cmdClose.PerformClick(); }
                finally { File.Move(isp + ".off", isp); }
                // open records whether the editor stayed visible after the failed close. The
                // second close shuts it, and the material DI is expected in the table afterwards.
                open = d.Visible;
                d.cmdClose.PerformClick();
            }));
            started = true;
            return true;
        };
        try { Host.Click("ButtonsUDFEditPipeAttribute"); }
        finally { Host.Answer = f => false; }
        Assert.True(open);
        Assert.Equal("DI", Convert.ToString(Field(Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFPipe, "P3"), "MATERIAL")).Trim());
    }

    [Fact]
    public void J7_TheRibbonZoneListMakesTheChosenZoneActive()
    {
        // A second zone beside the one the zone manager made, as the zone manager writes it.
        string first = NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush();
        // Z2 is written straight into UDFRUN with ZONE_SEQ 2; the drop-down is expected to list it
        // after the first zone.
        Host.Add(Path.Combine("UDF", "UDFRUN"), "ID", "Z2", "ZONE_SEQ", 2);
        var combo = (ArcGIS.Desktop.Framework.Contracts.ComboBox)ArcGIS.Desktop.Framework.FrameworkApplication.Get(typeof(ComboBoxFlushZone), true);
        // Opening the drop-down fills the items from the zone table; the selection must still show
        // the active zone.
        combo.OnDropDownOpened();
        Assert.Equal(new[] { first, "Z2" }, combo.ItemCollection.Select(i => i.Text));
        Assert.Equal(first, (combo.SelectedItem as ArcGIS.Desktop.Framework.Contracts.ComboBoxItem)?.Text);
        // Choosing the second item must change both the window's active zone and m_sActiveZone in
        // the flushing settings.
        Host.Run(() => { combo.SelectedItem = combo.ItemCollection[1]; return Task.CompletedTask; });
        Assert.Equal("Z2", NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush());
        Assert.Equal("Z2", mdlHaUDFSrv.GetUDFInfo().m_sActiveZone);
    }

    [Fact]
    public void J8_TheConnectivityReviewKeepsTheNodeNearAValve()
    {
        // Valve V2 lies 3 ft off junction J2, where pipes P1 and P2 meet, within the connectivity distance of 10 ft.
        ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVMinSearchDist, "", 0, 10, false);
        // V2 at (101,3) is 1 ft along and 3 ft off J2 at (100,0), so its distance to the node is
        // sqrt(1 + 9) = sqrt(10), about 3.162.
        Host.Run(() => Host.Features(Host.Gdb, "Valves", new object[] { Host.Pt(101, 3), "V2", "" }));
        Host.Answer = f =>
        {
            if (!(f is frmAutoAssociate d)) return false;
            d.txtDistance.Text = "20";
            d.cmdAutoAssociate.PerformClick();
            d.cmdClose.PerformClick();
            return true;
        };
        try { Host.Click("ButtonsUDFAutoAssociateValve"); }
        finally
        {
            Host.Answer = f => false;
            ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVMinSearchDist, "", 0, 0, false);
        }
        var rec = Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, "V2");
        Assert.Equal("J2", Convert.ToString(Field(rec, "HX_NEARND")).Trim());
        Assert.Equal(Math.Sqrt(10), Convert.ToDouble(Field(rec, "HX_DIST2ND")), 6);
        // Two pipes, P1 and P2, meet at J2.
        Assert.Equal(2, Convert.ToInt32(Field(rec, "HX_PIPECNT")));
    }

    [Fact]
    public void J9_InterpolationLeavesAHydrantWhosePipeEndsAtNoJunction()
    {
        // P3, H2's pipe, is made to end at a tank: its TO node is no junction.
        var link = CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoLink);
        var rec = new HnRecord();
        Assert.True(link.SeekRecord("P3", rec));
        // Setting P3's TO node to T1 leaves H2's pipe with an end that is not a junction.
        rec.Item(rec.FindField("TO")).Value = "T1";
        link.UpdateRecord(rec, true);
        link.Reset();
        Host.Answer = f =>
        {
            if (!(f is frmInterperateHydrantElevation d)) return false;
            // Only the flushing database is updated, not the hydrant layer.
            d.chkUpdateHydrantLayer.CheckState = System.Windows.Forms.CheckState.Unchecked;
            d.chkUpdateUDFDB.CheckState = System.Windows.Forms.CheckState.Checked;
            d.cmdInterpolate.PerformClick();
            d.cmdClose.PerformClick();
            return true;
        };
        try { Host.Click("ButtonsUDFInterpolateHydrantElevation"); }
        finally { Host.Answer = f => false; }
        double Elevation(string id) => Convert.ToDouble(Field(Udf(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, id), "ELEVATION"));
        // H1 on P1, whose junctions both have elevation 10, gets 10. H2 gets 0 because its pipe no
        // longer ends at a junction.
        Assert.Equal((10.0, 0.0), (Elevation("H1"), Elevation("H2")));
    }

    [Fact]
    public void J1b_ReimportingAHydrantIdAddsNoSecondHydrant()
    {
        // Imports from the same source as J1_, so both IDs are already present.
        Environment.SetEnvironmentVariable("HOST_DIALOG_FILES", Path.Combine(Host.Root, "Source.gdb", "Hydrants"));
        Host.Answer = f =>
        {
            if (!(f is frmImportUDFData d)) return false;
            d.cmdChooseFile.PerformClick();
            d.cmbGISIDField.SelectedItem = "HYD_ID";
            // No auto-mapping this time: only the ID field is chosen before importing.
            d.cmdImport.PerformClick();
            d.cmdClose.PerformClick();
            return true;
        };
        try { Host.Click("ButtonsUDFImportDataHydrant"); }
        finally { Host.Answer = f => false; }
        Assert.Equal(new[] { "H1", "H2" }, Ids("Hydrant", "HX_HYDID").OrderBy(x => x));
        // The board names H2 in the message saying the ID is already in the database, and the
        // layer still holds one feature each.
        Assert.Contains("ID 'H2" + NorvaTix.HaUDFSrv.Properties.Resources.STR_IS_ALREADY_IN_DATABASE, Host.Board);
    }

    [Fact]
    public void BatchRunRangeMustLieWithinTheZonesSequences()
    {
        string Run(string from, string to)
        {
            // m_nSeqCount sets the zone's sequence count to 3. The cases give an accepted 2 to 3,
            // and refuse a reversed range, an end past 3 and an empty start.
            using var f = new frmBatchRun { m_nSeqCount = 3 };
            f.Init();
            f.txtFromSeq.Text = from;
            f.txtToSeq.Text = to;
            f.cmdOK_Click(f.cmdOK, EventArgs.Empty);
            // m_bOk tells whether OK accepted the range; an accepted range is reported as
            // "from-to".
            return f.m_bOk ? f.m_nFromSeq + "-" + f.m_nToSeq : "refused";
        }
        Assert.Equal("2-3", Run("2", "3"));
        Assert.Equal("refused", Run("3", "2"));
        Assert.Equal("refused", Run("1", "4"));
        Assert.Equal("refused", Run("", "2"));
    }

    [Fact]
    public void AFixedFlowUnitConvertsEachModelUnitToGpmOrLitresPerSecond()
    {
        // The second argument true asks for the fixed-flow factor. GPM gives 1, CFS 448.8, LPM
        // 1/60 and CMH 1/3.6, and CMD is one thousandth of MLD.
        double Factor(Obvebex.Common.GlobalEnum.FlowUnitType unit) => mdlHaUDFSrv.GetFlowUnitConvertFactor((int)unit, true);
        Assert.Equal(1.0, Factor(Obvebex.Common.GlobalEnum.FlowUnitType.GPM));
        Assert.Equal(448.8, Factor(Obvebex.Common.GlobalEnum.FlowUnitType.CFS));
        Assert.Equal(1.0 / 60, Factor(Obvebex.Common.GlobalEnum.FlowUnitType.LPM), 4);
        Assert.Equal(1.0 / 3.6, Factor(Obvebex.Common.GlobalEnum.FlowUnitType.CMH), 4);
        Assert.Equal(Factor(Obvebex.Common.GlobalEnum.FlowUnitType.MLD) / 1000, Factor(Obvebex.Common.GlobalEnum.FlowUnitType.CMD), 6);
    }

    /// <summary>
    /// Clicks the button and returns true, so the click can end a boolean Answer expression.
    /// </summary>
    static bool Click(System.Windows.Forms.Button b) { b.PerformClick(); return true; }
}
