// The GIS host's part for the add-ins: ProHost <projectFolder> [file=<path>]... [layer=<name>]... [add=<path>]... [ButtonOrToolClass [x,y x,y ...] | ComboBoxClass=Item]...
// creates the add-ins' modules (assemblies beside it that use the host API), opens the project folder,
// clicks the button or activates the tool and hands it the sketch, picks the combo box's item, and prints what the host was asked to show.
// Its file dialogs take the files named as file=<path> before, and at the end it closes as the host does.
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using Assembly = System.Reflection.Assembly;
using ReflectionTypeLoadException = System.Reflection.ReflectionTypeLoadException;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Mapping;

static class ProHost
{
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: ProHost <projectFolder> [file=<path>]... [layer=<name>]... [add=<path>]... [ButtonOrToolClass [x,y x,y ...] | ComboBoxClass=Item]...");
            return 2;
        }
        // The add-ins' async void handlers run on this one thread; the host waits until they are all done.
        var context = new HostContext();
        // A WinForms form that an add-in opens must not replace the host's context (Mono's WinForms installs its own).
        System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
        SynchronizationContext.SetSynchronizationContext(context);
        // While an add-in's modal dialog runs its own message loop, the add-ins' posted work goes on, as under the host's dispatcher.
        // It runs as a message of that loop, not inside the timer's tick: a WinForms timer does not tick again until its tick
        // returns, so a message box or dialog that the work opens would never be answered.
        var loop = new System.Windows.Forms.WindowsFormsSynchronizationContext();
        var pump = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
        pump.Tick += (s, e) => loop.Post(_ =>
        {
            bool busy = context.Drain();
            // The forms the add-ins show are kept for the host's end, which disposes them (Mono's finalizer would, on its own thread, where GDI+ fails).
            _forms.AddRange(System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Except(_forms).ToList());
            // A message box is printed and answered with its default button, as the host's own are.
            bool answered = false;
            foreach (var box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
            {
                answered = true;
                Console.WriteLine("[message box] " + box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(box));
                if (box.AcceptButton != null) box.AcceptButton.PerformClick(); else box.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            // Each pick given after a button goes to the map, with the current tool, once the button waits for a pick there:
            // the pick before is drawn, no dialog is shown (one hidden for the pick waits) and the add-ins have had nothing to do for two ticks.
            bool ready = !busy && !answered && _picks.Count > 0 && (_pick == null || _pick.IsCompleted) && FrameworkApplication.ActiveTool is MapTool
                && !System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Any(f => f.Modal && f.Visible);
            if (ready && _ready)
            {
                _pick = Draw((MapTool)FrameworkApplication.ActiveTool, _picks[0].Split(';').ToList());
                _picks.RemoveAt(0);
                ready = false;
            }
            _ready = ready;
            // A button that still waits on the map once its picks are used up (a pick of several shapes) waits for the user's
            // next button, as the host's ribbon stays usable during a pick: the next name, a button, is clicked then.
            bool waiting = !busy && !answered && _clicking > 0 && _picks.Count == 0 && (_pick == null || _pick.IsCompleted) && FrameworkApplication.ActiveTool is MapTool
                && !System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Any(f => f.Modal);
            if (waiting && _waiting && _arg + 1 < _args.Length && FrameworkApplication.FindType(_args[_arg + 1], typeof(PlugIn)) is Type next && typeof(Button).IsAssignableFrom(next))
            {
                ((System.Windows.Input.ICommand)FrameworkApplication.GetPlugInWrapper(_args[++_arg], true)).Execute(null);
                waiting = false;
            }
            _waiting = waiting;
        }, null);
        var run = Run(args);
        context.RunUntilIdle(run);
        // Work that the add-ins' shutdown left running on the thread pool (the assistant's server stopping) ends before the
        // process does, as Mono fails when the process ends under it.
        for (var end = DateTime.Now.AddSeconds(5); DateTime.Now < end && PoolBusy(); ) Thread.Sleep(10);
        if (run.IsFaulted)
        {
            Console.WriteLine("[host] failed: " + run.Exception.GetBaseException().Message);
            // The assistant's server, not stopped without the shutdown, sets the exit code to 0 as the process ends.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Environment.ExitCode = 1;
            return 1;
        }
        return 0;
    }

    static bool PoolBusy()
    {
        ThreadPool.GetMaxThreads(out var workers, out var io);
        ThreadPool.GetAvailableThreads(out var freeWorkers, out var freeIo);
        return workers - freeWorkers + io - freeIo > 0;
    }

    static async Task Run(string[] args)
    {
        StartApplication();
        var addIns = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll").Select(Load)
            .Where(a => a != null && a.GetReferencedAssemblies().Any(r => r.Name == "ArcGIS")).ToList();
        Console.WriteLine("[host] add-ins: " + (addIns.Count == 0 ? "none" : string.Join(", ", addIns.Select(a => a.GetName().Name))));
        foreach (var t in addIns.SelectMany(Types).Where(t => FrameworkApplication.Is(typeof(Module), t)))
        {
            try { FrameworkApplication.Get(t, true); }
            catch (Exception e) { Console.WriteLine("[host] module " + t.FullName + " failed to initialize: " + e.GetBaseException().Message); }
        }
        Console.WriteLine("[host] modules created: " + FrameworkApplication.Modules.Count);

        await Project.OpenAsync(args[0]);
        // Each name clicks a button or runs a tool, in order; the x,y arguments after a tool's name are its clicks,
        // after a button's name the picks on the map that it waits for; file= names a file for the next file dialogs,
        // layer= selects a layer in the map's contents, add= adds a data file to the map.
        _args = args;
        for (_arg = 1; _arg < args.Length; _arg++)
        {
            if (args[_arg].StartsWith("file="))
            {
                // The dialogs of the host (and of the engine) take their user's choices from this list, the first first.
                var files = Environment.GetEnvironmentVariable("HOST_DIALOG_FILES");
                var file = Path.GetFullPath(args[_arg].Substring(5));
                Environment.SetEnvironmentVariable("HOST_DIALOG_FILES", string.IsNullOrEmpty(files) ? file : files + Path.PathSeparator + file);
                continue;
            }
            if (args[_arg].StartsWith("layer="))
            {
                // The user selects the named layer in the map's contents, where buttons that work on a layer take it from.
                var layerName = args[_arg].Substring(6);
                var layer = MapView.Active.Map.GetLayersAsFlattenedList().FirstOrDefault(l => l.Name == layerName) ?? throw new ArgumentException("No layer " + layerName + " in the map.");
                MapView.Active.SelectLayers(new[] { layer });
                Console.WriteLine("[host] layer " + layerName + " selected in the contents");
                continue;
            }
            if (args[_arg].StartsWith("add="))
            {
                // The host's Add Data: the data file (an ASCII grid, a shapefile, a geodatabase table) becomes a layer of the active map.
                var layer = LayerFactory.Instance.CreateLayer(new Uri(Path.GetFullPath(args[_arg].Substring(4))), MapView.Active.Map);
                Console.WriteLine("[host] layer " + layer.Name + " added to the map");
                continue;
            }
            var name = args[_arg];
            // Picks are x,y; the name=value options (file=, layer=, add=) are none.
            var coords = args.Skip(_arg + 1).TakeWhile(a => a.Contains(',') && !a.Contains('=')).ToList();
            _arg += coords.Count;
            await RunPlugIn(name, coords);
        }
        await Shutdown();
    }

    /// <summary>
    /// The host's shutdown: when every module can unload, the project is saved if it has changes (the host's question
    /// answered with its default, Yes) and its maps are kept in its file, the modules are uninitialized and the application exits.
    /// </summary>
    static async Task Shutdown()
    {
        var keeping = FrameworkApplication.Modules.FirstOrDefault(m => !m.CanUnload());
        if (keeping != null) { Console.WriteLine("[host] " + keeping.GetType().FullName + " cannot unload: the host stays open"); return; }
        if (Project.Current is Project project)
        {
            if (project.IsDirty) { Console.WriteLine("[message box] Save changes to " + project.Name + "? Yes"); await project.SaveAsync(); }
            else project.SaveMaps();
        }
        foreach (var m in FrameworkApplication.Modules) m.Uninitialize();
        try { ExitApplication(); } catch (Exception) { }
        // The windows go with the host: the forms the add-ins left undisposed are disposed here, the last shown first.
        foreach (var f in Enumerable.Reverse(_forms)) f.Dispose();
        Console.WriteLine("[host] closed");
    }

    static async Task RunPlugIn(string name, List<string> coords)
    {
        // A combo box is named with the item the user picks: ComboBoxClass=Item.
        string item = name.Contains('=') ? name.Substring(name.IndexOf('=') + 1) : null;
        if (item != null) name = name.Substring(0, name.IndexOf('='));
        var type = FrameworkApplication.FindType(name, typeof(PlugIn)) ?? throw new ArgumentException("No button or tool " + name + " in the add-ins.");
        if (typeof(Button).IsAssignableFrom(type))
        {
            _picks = coords.ToList();
            _ready = false;
            _clicking++;
            ((System.Windows.Input.ICommand)FrameworkApplication.GetPlugInWrapper(name, true)).Execute(null);
            _clicking--;
        }
        else if (typeof(MapTool).IsAssignableFrom(type))
        {
            // A tool that is already current keeps its state and takes the next sketch, as when the user draws again.
            if (FrameworkApplication.CurrentTool != name) await FrameworkApplication.SetCurrentToolAsync(name);
            var tool = (MapTool)FrameworkApplication.ActiveTool;
            await Draw(tool, coords);
            // The tool's async work on the sketch (and on a sketch it finished itself) ends before the next name runs.
            await tool.Completing;
        }
        else if (typeof(ComboBox).IsAssignableFrom(type) && item != null)
        {
            // The user opens the list, which the add-in fills, and picks the item.
            var combo = (ComboBox)FrameworkApplication.Get(type, true);
            combo.OnDropDownOpened();
            Console.WriteLine("[host] combo box " + type.FullName + " lists " + string.Join(", ", combo.ItemCollection.Select(i => i.Text))
                + " (" + ((combo.SelectedItem as ComboBoxItem)?.Text ?? "none") + " selected)");
            combo.SelectedItem = combo.ItemCollection.FirstOrDefault(i => i.Text == item) ?? throw new ArgumentException("No item " + item + " in " + name + ".");
        }
        else throw new ArgumentException(name + " is neither a button, a map tool nor a combo box with its item.");
        // The click's, sketch's or choice's async work ends before the next name runs; a button's unused picks go with it.
        while (((HostContext)SynchronizationContext.Current).Pending) await Task.Yield();
        _picks = new List<string>();
    }

    /// <summary>The picks a button still waits for (the points of one, x,y;x,y, drawn as one sketch), and the one being drawn.</summary>
    static List<string> _picks = new List<string>();
    static Task _pick;
    static bool _ready;
    /// <summary>The command line and the name it has come to; how many button clicks are still running (waiting in a pick).</summary>
    static string[] _args;
    static int _arg, _clicking;
    static bool _waiting;
    static readonly List<System.Windows.Forms.Form> _forms = new List<System.Windows.Forms.Form>();

    /// <summary>The user's clicks on the map at the given points with the tool, and the sketch they draw.</summary>
    static async Task Draw(MapTool tool, List<string> coords)
    {
        var view = MapView.Active;
        var points = coords.Select(a => a.Split(',')).Select(p => MapPointBuilderEx.CreateMapPoint(double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture), view.Map.SpatialReference)).ToList();
        if (points.Count == 0) return;
        // The tool starts without a sketch; each click adds its point to a sketch tool's sketch before the tool
        // hears it (a rectangle or circle is one drag: down at the first point, up at the last).
        await view.ClearSketchAsync();
        bool drag = tool.IsSketchTool && (tool.SketchType == SketchGeometryType.Rectangle || tool.SketchType == SketchGeometryType.Circle);
        var drawn = new List<MapPoint>();
        Geometry last = null;
        for (int i = 0; i < points.Count; i++)
        {
            var p = points[i];
            if (tool.IsSketchTool)
            {
                // A sketch the tool cleared starts again; one it set itself is drawn on.
                var current = await view.GetCurrentSketchAsync();
                if (current == null || tool.SketchType == SketchGeometryType.Point) drawn.Clear();
                else if (current != last) drawn = current is Multipart m ? m.Points.Select(q => MapPointBuilderEx.CreateMapPoint(q.X, q.Y, view.Map.SpatialReference)).ToList() : new List<MapPoint> { (MapPoint)current };
                drawn.Add(p);
                await view.SetCurrentSketchAsync(last = Sketch(tool.SketchType, drawn));
            }
            var e = new MapViewMouseButtonEventArgs(view, view.MapToClient(p));
            if (!drag || i == 0) { tool.OnToolMouseDown(e); if (e.Handled) await tool.HandleMouseDownAsync(e); }
            if (!drag || i == points.Count - 1) tool.OnToolMouseUp(new MapViewMouseButtonEventArgs(view, view.MapToClient(p)));
        }
        // A line or polygon is ended with a double-click on its last point.
        if (tool.IsSketchTool && !drag && points.Count > 1) tool.OnToolDoubleClick(new MapViewMouseButtonEventArgs(view, view.MapToClient(points[points.Count - 1])));
        // The sketch is finished unless the tool already finished or cleared it.
        if (tool.IsSketchTool && await view.GetCurrentSketchAsync() is Geometry sketch)
        {
            await view.ClearSketchAsync();
            Console.WriteLine("[host] sketch " + sketch.ToJson() + " completed: " + await tool.OnSketchCompleteAsync(sketch));
        }
    }

    /// <summary>The geometry the user would have drawn with the tool's sketch type through the given points.</summary>
    static Geometry Sketch(SketchGeometryType type, List<MapPoint> p)
    {
        switch (type)
        {
            case SketchGeometryType.Point: return p[0];
            case SketchGeometryType.Multipoint: return MultipointBuilderEx.CreateMultipoint(p);
            case SketchGeometryType.Line: return PolylineBuilderEx.CreatePolyline(p);
            case SketchGeometryType.Rectangle: return PolygonBuilderEx.CreatePolygon(EnvelopeBuilderEx.CreateEnvelope(p[0], p[p.Count - 1]));
            case SketchGeometryType.Circle: return GeometryEngine.Instance.Buffer(p[0], GeometryEngine.Instance.Distance(p[0], p[p.Count - 1]));
            default: return PolygonBuilderEx.CreatePolygon(p);
        }
    }

    static Assembly Load(string file)
    {
        try { return Assembly.LoadFrom(file); } catch (Exception) { return null; }
    }

    static IEnumerable<Type> Types(Assembly a)
    {
        try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
    }

    /// <summary>The host is a WPF application; where the runtime has no WPF the add-ins run without one.</summary>
    static void StartApplication()
    {
        try { NewApplication(); } catch (Exception e) { Console.WriteLine("[host] no WPF application on this runtime: " + e.GetBaseException().Message); }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static void NewApplication()
    {
        // The host's main window, whose size the add-ins read (it is never shown).
        if (System.Windows.Application.Current == null) new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown, MainWindow = new System.Windows.Window { Title = "ProHost", Width = 1024, Height = 768 } };
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static void ExitApplication() => System.Windows.Application.Current?.Shutdown();

    /// <summary>Runs posted continuations on the calling thread until the main task and every async void call have finished.</summary>
    sealed class HostContext : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int _pending;
        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public bool Pending => Volatile.Read(ref _pending) > 0;
        /// <summary>Runs the work posted before it starts (work that posts itself again runs the next time); whether there was any.</summary>
        public bool Drain() { bool ran = false; for (int n = _queue.Count; n > 0 && _queue.TryTake(out var item); n--) { Invoke(item); ran = true; } return ran; }
        public override void OperationStarted() => Interlocked.Increment(ref _pending);
        public override void OperationCompleted() { if (Interlocked.Decrement(ref _pending) == 0) _queue.Add((_ => { }, null)); }
        /// <summary>A failed add-in call is reported and ends the wait for it; the host stops at once when its own work fails.</summary>
        public void RunUntilIdle(Task main)
        {
            main.ContinueWith(_ => _queue.Add((s => { }, null)), TaskScheduler.Default);
            while (!main.IsFaulted && !(main.IsCompleted && Volatile.Read(ref _pending) == 0 && _queue.Count == 0))
            {
                if (_queue.TryTake(out var item, 100)) Invoke(item);
            }
        }
        static void Invoke((SendOrPostCallback, object) item)
        {
            try { item.Item1(item.Item2); }
            catch (Exception e) { Console.WriteLine("[host] add-in failed: " + e.GetBaseException().Message); }
        }
    }
}
