using System.IO;
using System.Collections.Concurrent;
using System.Windows.Forms;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Xunit;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;

// The services are shared process-wide (the service manager, the map service, the table engine), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part that the add-in test projects share (each compiles this file): the services started once as the
/// host starts them, or the add-ins run as examples/ProHost runs them; the project folders made by the tests (under
/// Root, deleted when a test or fixture deriving from this ends), their tables and layers; dialogs and message boxes.
/// </summary>
public abstract class AddInTestHost : IDisposable
{
    /// <summary>The map's spatial reference (Web Mercator unless a test sets another).</summary>
    public static SpatialReference Sr { get; set; } = SpatialReferenceBuilder.CreateSpatialReference(3857);
    public static string Root { get; } = Path.Combine(Path.GetTempPath(), "addin" + Guid.NewGuid().ToString("N").Substring(0, 8));
    /// <summary>The project's database folder, and its map's geodatabase.</summary>
    public static string Dir { get; private set; }
    public static string Gdb => Path.Combine(Dir, "Map", "Map.gdb");

    public void Dispose() { if (Directory.Exists(Root)) Directory.Delete(Root, true); }

    public static MapPoint Pt(double x, double y) => MapPointBuilderEx.CreateMapPoint(x, y, Sr);

    // ---- The services as the host starts them.

    /// <summary>
    /// The service manager, kept referenced for the whole run: a dropped manager resets the shared services when it is
    /// finalized, and a second DB service would take the table engine's defaults.
    /// </summary>
    public static CHaSrvMgr Mgr { get; private set; }
    /// <summary>The host's message pane, where the services write their messages; emptied for each project.</summary>
    public static System.Windows.Controls.TextBox Messages { get; private set; }
    public static CHaPrjSrv Prj { get; private set; }
    /// <summary>Whether the map service has loaded the project (it is closed before the next one is made).</summary>
    protected static bool Loaded;

    /// <summary>The services the add-ins find registered (once a run), the message pane and the host application.</summary>
    public static void StartServices()
    {
        if (Mgr != null) return;
        if (System.Windows.Application.Current == null) new System.Windows.Application();
        CHaBase.AppType = GlobalEnum.ApplicationType.GarsaLor;
        Mgr = new CHaSrvMgr();
        CHaSrvMgr.SwitchContext(Mgr);
        CMsgSrv.Instance.MsgTextBox = Messages = new System.Windows.Controls.TextBox();
        Assert.True(CMsgSrv.Instance.Init(Mgr));
        Assert.True(CHaSysCallSrv.Instance.Init(Mgr));
        Assert.True(CHaModelSrv.Instance.InitData(CHaBase.AppType) && CHaModelSrv.Instance.Init(Mgr));
        Assert.True(new CHnTableInfoSrv().Init(Mgr));
        Assert.True(new CHaXDBSrv().Init(Mgr));
        Assert.True(CHaMapSrv.Instance.Init(Mgr));
        CHaMapSrv.Instance.AoApp = new HostApp();
    }

    /// <summary>The host application as the map service sees it: the active map, a white background, no tools.</summary>
    class HostApp : IHaApplication
    {
        public Map FocusMap => MapView.Active?.Map;
        public bool ChangeSelectStetchSettings(SketchGeometryType t, SketchOutputMode m, System.Windows.Input.Cursor c, string s) => false;
        public Layer SelectedLayer => null;
        public double SearchTolerance => 0;
        public int SearchTolerancePixels { get; set; }
        public void SetDirty() { }
        public bool RelativePaths { get; set; }
        public MapPoint CurrentLocation => null;
        public void RefreshContentsView(object item) { }
        public IntPtr hWnd => IntPtr.Zero;
        public bool IsWindowSelectEx() => false;
        public void OpenMxdDocument(string path) { }
        public void UpdateContents() { }
        public bool SetCurrentTool(string sUID) => false;
        public object CurrentTool => null;
        public bool IsSelectTool() => false;
        public int GetMapBackColor() => 0xFFFFFF;
        public object SetMouseCursor(int id) => null;
        public bool ActivateSelect() => false;
        public void DockCommandBar(string sProgID) { }
        public bool ExecuteCommand(string UID, int SubType) => false;
        public void RefreshCommand(string UID, int SubType) { }
    }

    /// <summary>
    /// A new project's folder (its key + ".IWDB"), made the DB service's project and opened as the host's project: Map\Map.gdb with the six
    /// element layers (MOID, MOTYPE, DSPCODE) holding the given features, and the layers holding features on the map.
    /// </summary>
    public static async Task<ArcGIS.Desktop.Core.Project> Project(params (string layer, string id, Geometry shape)[] features)
    {
        StartServices();
        // The project the map service loaded before is closed first, as the host does.
        if (Loaded) Assert.True(await Mgr.SendCmdMsg(CmdMsg.PRJ_CLOSE, "Map Service", Prj, 0, new Refer<object>()));
        Loaded = false;
        var key = Path.Combine(Root, "p" + Guid.NewGuid().ToString("N").Substring(0, 8));
        Dir = key + ".IWDB";
        Directory.CreateDirectory(Dir);
        Messages.Clear();
        Prj = new CHaPrjSrv { DBPath = Dir, Key = key };
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjCreate, "DB Service", Prj, 0, new Refer<object>()));
        for (int elm = 0; elm <= 5; elm++)
        {
            var layer = CHaModelSrv.Instance.ElmType2LayerName(elm);
            await FeatureClass(Gdb, layer, elm == 5 ? GeometryType.Polyline : GeometryType.Point, new[] { "MOID", "MOTYPE:integer", "DSPCODE:integer" },
                features.Where(f => f.layer == layer).Select(f => new object[] { f.shape, f.id, 0 }).ToArray());
        }
        var project = await ArcGIS.Desktop.Core.Project.OpenAsync(Dir);
        foreach (var layer in features.Select(f => f.layer).Distinct())
            Assert.True(await CHaLayerSrv.AddGeoDBLayer(MapView.Active.Map, Gdb, layer));
        return project;
    }

    /// <summary>
    /// A project of three junctions J1 (0,0), J2 (100,0), J3 (50,100) on the map and in the model tables (6, 16),
    /// opened by the model service, with the given usages (44) and no usage demands (122).
    /// </summary>
    public static async Task ThreeJunctions(params object[][] usages)
    {
        var project = await Project(("Junction", "J1", Pt(0, 0)), ("Junction", "J2", Pt(100, 0)), ("Junction", "J3", Pt(50, 100)));
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Model Service", project, 0, new Refer<object>()));
        var ids = new[] { "J1", "J2", "J3" }.Select(id => new object[] { "ID", id }).ToArray();
        Table(6, ids);
        Table(16, ids);
        Table(44, usages);
        Table(122);
    }

    // ---- Tables and layers.

    /// <summary>Fields of a new feature class: "NAME" is text (32 long), "NAME:type" of that type.</summary>
    static Dictionary<string, IDictionary<string, string>> Fields(params string[] specs) => specs.Select(s => s.Split(':')).ToDictionary(p => p[0],
        p => (IDictionary<string, string>)new Dictionary<string, string> { ["name"] = p[0], ["type"] = p.Length > 1 ? p[1] : "string", ["size"] = "32" });

    /// <summary>A new feature class of a geodatabase with the fields (see Fields) and features (see Features).</summary>
    public static async Task<FeatureClass> FeatureClass(string gdb, string name, GeometryType type, string[] fields, params object[][] rows)
    {
        Assert.True(await CHaProGeoDBSrv.CreateFeatureClass2(gdb, name, Fields(fields), Sr, type));
        return await Features(gdb, name, rows);
    }

    /// <summary>Features added to a feature class of a geodatabase: shape, then values of its fields in order.</summary>
    public static async Task<FeatureClass> Features(string gdb, string name, params object[][] rows)
    {
        var fc = (await CHaProGeoDBSrv.GetGeodatabase(gdb)).OpenDataset<FeatureClass>(name);
        var names = fc.GetDefinition().GetFields().Select(f => f.Name).Where(n => n != "OBJECTID" && n != "SHAPE").ToList();
        foreach (var row in rows)
        {
            using var buf = fc.CreateRowBuffer();
            buf["SHAPE"] = row[0];
            for (int i = 1; i < row.Length; i++) buf[names[i - 1]] = row[i];
            fc.CreateRow(buf).Dispose();
        }
        return fc;
    }

    /// <summary>A new feature class of the project's geodatabase (see FeatureClass), put on the map.</summary>
    public static async Task<FeatureClass> Layer(string name, GeometryType type, string[] fields, params object[][] rows)
    {
        var fc = await FeatureClass(Gdb, name, type, fields, rows);
        Assert.True(await CHaLayerSrv.AddGeoDBLayer(MapView.Active.Map, Gdb, name));
        return fc;
    }

    /// <summary>A model table of the project (by its table info) with the given rows (field, value, field, value...).</summary>
    public static void Table(int nTableInfo, params object[][] rows)
    {
        var info = CHaXDBSrv.Instance.TableInfo(nTableInfo);
        Assert.True(CHaXDBSrv.Instance.CreateDBFTable(info, CHaPrjSrv.GetPrjDBPath(), info.m_sName + ".DBF"));
        foreach (var row in rows) AddRecord(CHaXDBSrv.Instance.OpenTableEx(nTableInfo), row);
    }

    /// <summary>A table of the given definition with more fields, as NAME:C:width, NAME:L:1 or NAME:N:width:decimals.</summary>
    public static void CreateTable(HnTableInfo info, string folder, string file, string fields)
    {
        foreach (var f in fields.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split(':')))
            info.Add(f[0], f[0], f[1] == "C" ? DBConst.XDBFieldType.ftString : f[1] == "L" ? DBConst.XDBFieldType.ftBoolean : f.Length > 3 && f[3] != "0" ? DBConst.XDBFieldType.ftDouble : DBConst.XDBFieldType.ftInteger, int.Parse(f[2]), f.Length > 3 ? int.Parse(f[3]) : 0);
        info.m_nTotalFields = info.Count();
        Assert.True(CHaXDBSrv.Instance.CreateDBFTable(info, folder, file));
    }

    /// <summary>
    /// The GIS gateway's exchange table (32) of the project with the fields that the project's upgrade adds to it
    /// (CHaProjectDB.UpgradeGISGateTable), which the gateway reads and writes; its table info keeps its own fields.
    /// </summary>
    public static void GisGateTable()
    {
        var info = CHaXDBSrv.Instance.TableInfo(32);
        CreateTable(info, Dir, "GISGATE.DBF", "RELATEID:C:20,BATCHEX:L:1,DOMAIN:L:1,TYPE:N:4:0,ACTIVE:L:1,FMTGUID:L:1");
        while (info.Count() > 15) info.Remove(info.Count());
        info.m_nTotalFields = 15;
    }

    /// <summary>A record (field, value, field, value...) appended to an open table, which is then reset.</summary>
    public static void AddRecord(XDBTable t, params object[] values)
    {
        var rec = new HnRecord();
        t.BlankRecord(rec);
        for (int i = 0; i < values.Length; i += 2) rec.Item(rec.FindField((string)values[i])).Value = values[i + 1];
        Assert.True(t.AppendRecord(rec, true));
        t.Reset();
    }

    /// <summary>The record with the ID in a model table.</summary>
    public static HnRecord Record(int nTableInfo, string id)
    {
        var t = CHaXDBSrv.Instance.OpenTableEx(nTableInfo);
        var rec = new HnRecord();
        Assert.True(t.SeekRecord(id, rec));
        t.Reset();
        return rec;
    }

    // ---- Forms and message boxes.

    public static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true).Single();

    public static T Show<T>(T form) where T : Form
    {
        form.Show();
        Application.DoEvents();
        Assert.True(form.Visible);
        return form;
    }

    /// <summary>Pumps the forms' messages until done holds (their async handlers finish on this thread).</summary>
    public static void Until(Func<bool> done, string what = null)
    {
        for (var end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end; Thread.Sleep(10)) Application.DoEvents();
        Assert.True(done(), what);
    }

    /// <summary>
    /// Clicks the button as the user would (its tab page brought to the front first), answering each message box
    /// the click shows with OK; returns their texts.
    /// </summary>
    public static List<string> Click(Button button) => Click(() =>
    {
        for (var c = button.Parent; c != null; c = c.Parent)
            if (c is TabPage page) ((TabControl)page.Parent).SelectedTab = page;
        Application.DoEvents();
        button.PerformClick();
    });

    public static List<string> Click(Action click) => Dialog<Form>(click, null);

    /// <summary>
    /// Clicks, answering message boxes with OK, and hands the dialog of type T that the click opens to act; then
    /// presses the dialog's button named ok, if given, and closes the dialog if it is still open. Returns the
    /// message boxes' texts.
    /// </summary>
    public static List<string> Dialog<T>(Action click, Action<T> act, string ok = null) where T : Form
    {
        var boxes = new List<string>();
        Exception failed = null;
        bool done = act == null;
        using var timer = Answering(boxes);
        timer.Tick += (s, e) =>
        {
            var frm = done ? null : Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
            if (frm == null) return;
            done = true;
            try { act(frm); } catch (Exception x) { failed = x; }
            if (ok != null) Find<Button>(frm, ok).PerformClick();
            if (frm.DialogResult == DialogResult.None) frm.Close();
        };
        click();
        Until(() => done, typeof(T).Name + " was not shown");
        Application.DoEvents();
        if (failed != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
        return boxes;
    }

    /// <summary>A timer answering each message box shown with OK, while it runs; the boxes' texts are kept.</summary>
    public static System.Windows.Forms.Timer Answering(List<string> boxes)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
            {
                boxes.Add(BoxText(box));
                box.DialogResult = DialogResult.OK;
            }
        };
        timer.Start();
        return timer;
    }

    static string BoxText(Form box) => box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(box) as string;

    // ---- The add-ins as examples/ProHost runs them: the modules, the project, clicks, each run until the add-ins' async work is done.

    /// <summary>
    /// A project folder (returned) with the engine's home (its template folder as the sample's) and the settings files the
    /// add-ins read (the system settings given after [General]); its map has one feature class per element layer, as the
    /// engine's project template has them, with the fields the product writes into them (the GIS gateway's map field map).
    /// </summary>
    public static string MakeProject(string systemSettings = "")
    {
        Directory.CreateDirectory(Path.Combine(Root, "Lanbevel"));
        Directory.CreateDirectory(Path.Combine(Root, "Home", "bin"));
        Dir = Path.Combine(Root, "Net", "Net.IWDB");
        Directory.CreateDirectory(Path.Combine(Dir, "Map"));
        foreach (var f in new[] { "Home/bin/HxLoader.dll", "Home/bin/HiHxfSvr.dll", "Net/Net.aprx" }) File.WriteAllText(Path.Combine(Root, f), "");
        var template = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../examples/ProHost/Sample/Home/Template"));
        foreach (var f in Directory.GetFiles(template, "*", SearchOption.AllDirectories))
        {
            var to = Path.Combine(Root, "Home", "Template", f.Substring(template.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        File.WriteAllText(Path.Combine(Root, "Lanbevel", "INFOWRPR.ini"), "[General]\nHome=" + Path.Combine(Root, "Home") + "\nLoader=" + Path.Combine(Root, "Home", "bin", "HxLoader.dll") + "\n");
        File.WriteAllText(Path.Combine(Root, "Lanbevel", "INFOWRPRSYS.ini"), "[General]\n" + systemSettings);
        Environment.SetEnvironmentVariable("ALLUSERSPROFILE", Root);
        Run(async () =>
        {
            foreach (var layer in new[] { "Junction", "Tank", "Reservoir", "Pump", "Valve", "Pipe" })
                await FeatureClass(Gdb, layer, layer == "Pipe" ? GeometryType.Polyline : GeometryType.Point, new[] { "MOID", "MOTYPE:integer", "SELCODE:integer", "DSPCODE:integer", "UDFTYPE:integer", "LDMTYPE:integer" });
        });
        return Path.Combine(Root, "Net");
    }

    /// <summary>
    /// The engine's tables of the project database as its template has them (every table the table-info service
    /// describes, empty, the GIS gateway's with its upgrade's fields, and the field map), with the BASE scenario and
    /// the review rules; switchContext makes the add-in's services current.
    /// </summary>
    public static void MakeTables(Action switchContext)
    {
        switchContext();
        CHaBase.AppType = GlobalEnum.ApplicationType.HYDROXYPRO_TYPE; // the template's product
        Run(async () => await CHaSrvMgr.Instance.SendCmdMsg(CmdMsg.CmdMsgOnPrjCreate, "DB Service", new CHaPrjSrv { DBPath = Dir }, 0, new Refer<object>()));
        GisGateTable();
        for (int n = 0; ; n++)
        {
            HnTableInfo info;
            try { info = CHaXDBSrv.Instance.TableInfo(n); } catch (IndexOutOfRangeException) { break; }
            if (info == null || info.FieldCount == 0 || info.m_sName == "FLDMAP" || File.Exists(Path.Combine(Dir, info.m_sName + ".DBF"))) continue;
            // A table has the fields its info defines, which some infos count differently.
            int nDeclared = info.m_nTotalFields;
            info.m_nTotalFields = info.Count();
            CHaXDBSrv.Instance.CreateDBFTable(info, Dir, info.m_sName + ".DBF");
            info.m_nTotalFields = nDeclared;
        }
        // The field map (field titles by element table) as the template has it (its info lacks SEQ), empty.
        CreateTable(new HnTableInfo(), Dir, "FLDMAP.DBF", "ID:C:32,SEQ:N:11:0,FIELD:C:32,TITLE:C:60,HELP:C:254");
        AddRecord(CHaXDBSrv.Instance.OpenTableEx(91), "ID", "BASE", "DESCRIPT", "Base scenario");
        // The review rules (table info 120 names the table only) in the field order the review manager reads: ID,
        // description, turn-off, execution type, warning level, nine fields it leaves alone, the lower/upper range
        // flags and values, the rule's code; one rule, turned on, for each check the review code runs itself. The
        // distance rules flag what lies within their lower bound ("10 < Value" is valid).
        CreateTable(new HnTableInfo(), Dir, "MRRULE.DBF", "ID:C:20,DESCRIPT:C:200,TURNOFF:L:1,EXECTYPE:N:4:0,WARNLEVEL:N:4:0,"
            + string.Concat(Enumerable.Range(6, 9).Select(i => "RESERVED" + i + ":C:20,"))
            + "EXLOWER:L:1,EXLOWERVAL:N:20:9,EXUPPER:L:1,EXUPPERVAL:N:20:9,EMITTEMPER:L:1,EMITTERVAL:N:20:9,PIPETEMPER:L:1,PIPEVAL:N:20:9,LANGCODE:N:4:0");
        void Rule(string id, string text, double distance = 0) => AddRecord(CHaXDBSrv.Instance.OpenTableEx(120), "ID", id, "DESCRIPT", text,
            "TURNOFF", false, "EXECTYPE", 1, "WARNLEVEL", 1, "EXLOWER", distance > 0, "EXLOWERVAL", distance > 0 ? (object)distance : null, "EXUPPER", false,
            "EMITTEMPER", false, "PIPETEMPER", false, "LANGCODE", 0);
        Rule("ER-2001", "Pipe identical to another pipe");
        Rule("ER-1105", "Junction close to another junction", 10);
        Rule("ER-1106", "Junction close to a pipe not joined to it", 50);
        Rule("ER-2112", "Pipe crossing another pipe");
    }

    /// <summary>The texts of the message boxes shown; a test may answer a dialog itself (true when it did).</summary>
    public static readonly List<string> Shown = new List<string>();
    public static Func<Form, bool> Answer = f => false;

    /// <summary>A modal WinForms dialog is answered as its user would, with OK; its text is printed (by a timer of each thread that runs add-in work).</summary>
    [ThreadStatic] static System.Windows.Forms.Timer _dismiss;
    static void DismissDialogs()
    {
        foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
        {
            if (Answer(f)) continue;
            var text = BoxText(f);
            Console.WriteLine("[dialog] " + f.Text + ": " + (text ?? string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text))));
            Shown.Add(text ?? f.Text);
            f.DialogResult = DialogResult.OK;
            f.Close();
        }
    }

    public static void Run(Func<Task> work)
    {
        if (_dismiss == null) { _dismiss = new System.Windows.Forms.Timer { Interval = 200 }; _dismiss.Tick += (s, e) => DismissDialogs(); _dismiss.Start(); }
        var old = SynchronizationContext.Current;
        var context = new HostContext();
        SynchronizationContext.SetSynchronizationContext(context);
        try
        {
            var task = work();
            context.RunUntilIdle(task);
            task.GetAwaiter().GetResult();
        }
        finally { SynchronizationContext.SetSynchronizationContext(old); }
    }

    /// <summary>The add-ins beside the host are loaded and the main module and the others named created, as ProHost does; then the project opens.</summary>
    public static void Start(string project, params string[] modules) => Run(async () =>
    {
        if (System.Windows.Application.Current == null) new System.Windows.Application();
        foreach (var f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            try { System.Reflection.Assembly.LoadFrom(f); } catch (Exception) { }
        foreach (var module in modules.Prepend("NorvaTix.HaGUI_Module")) ArcGIS.Desktop.Framework.FrameworkApplication.FindModule(module);
        await ArcGIS.Desktop.Core.Project.OpenAsync(project);
    });

    public static void Click(string button, string addIn = "NorvaTix_HaGUI_") => Run(() =>
    {
        ((System.Windows.Input.ICommand)ArcGIS.Desktop.Framework.FrameworkApplication.GetPlugInWrapper(addIn + button, true)).Execute(null);
        return Task.CompletedTask;
    });

    sealed class HostContext : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int _pending;
        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override void OperationStarted() => Interlocked.Increment(ref _pending);
        public override void OperationCompleted() { if (Interlocked.Decrement(ref _pending) == 0) _queue.Add((_ => { }, null)); }
        public void RunUntilIdle(Task main)
        {
            main.ContinueWith(_ => _queue.Add((s => { }, null)), TaskScheduler.Default);
            while (!main.IsFaulted && !(main.IsCompleted && Volatile.Read(ref _pending) == 0 && _queue.Count == 0))
                if (_queue.TryTake(out var item, 100)) item.Item1(item.Item2);
        }
    }
}
