using System.Windows.Forms;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Xunit;
using ZentaRio.HaMapSrv;
using ZentaRio.HaMapSrv.Controls;

[CollectionDefinition("Host")]
public class HostCollection : ICollectionFixture<Host> { }

/// <summary>
/// The host's part for the whole run (the fixture of the "Host" collection): the services started once (see
/// AddInTestHost), the plug-in data source add-in (031) loaded, the map service's document window and the project loaded by it. The run's folders are deleted at its end.
/// </summary>
public sealed class Host : AddInTestHost
{
    /// <summary>The map service's document window, made by the first load.</summary>
    public static conDocWin Doc { get; private set; }

    public Host()
    {
        StartServices();
        System.Reflection.Assembly.Load("ZentaRio");
        CHaMapSrv.Instance.InitializeGainsightInfo();
    }

    /// <summary>
    /// The project loaded by the map service (its model tables made). The first load makes the map service's document
    /// window, docked in a window of its own as in the host's pane, and starts the map service's application part.
    /// </summary>
    public static async Task Load()
    {
        if (Doc == null)
        {
            Doc = new conDocWin { Dock = DockStyle.Fill };
            new Form { ClientSize = new System.Drawing.Size(400, 700) }.Controls.Add(Doc);
            Doc.conDocWin_Load(null, null);
            Assert.True(await Mgr.SendCmdMsg(CmdMsg.APP_INIT, "Map Service", null, (int)CHaBase.AppType, new Refer<object>()));
        }
        var boxes = new List<string>();
        using (Answering(boxes))
            Assert.True(await Mgr.SendCmdMsg(CmdMsg.PRJ_LOAD, "Map Service", Prj, 0, new Refer<object>()), Messages.Text);
        Assert.Empty(boxes);
        Loaded = true;
    }

    /// <summary>A number of the record with the ID in a model table.</summary>
    public static double Value(int nTableInfo, string id, string field)
    {
        var rec = Record(nTableInfo, id);
        return rec.Item(rec.FindField(field)).ToDouble;
    }

    /// <summary>Sets fields (field, value, field, value...) of the record with the ID in a model table.</summary>
    public static void Update(int nTableInfo, string id, params object[] values)
    {
        var t = CHaXDBSrv.Instance.OpenTableEx(nTableInfo);
        var rec = new HnRecord();
        Assert.True(t.SeekRecord(id, rec));
        for (int i = 0; i < values.Length; i += 2) rec.Item(rec.FindField((string)values[i])).Value = values[i + 1];
        Assert.True(t.UpdateRecord(rec, true));
        t.Reset();
    }
}
