using System.IO;
using NorvaTix.HaProtectSrv;
using Obvebex.HaSrvReg;
using Xunit;

/// <summary>
/// The Protector service on a project made by the test: its settings go to the project's ini file when the
/// project is saved and come back when it is opened, and its dialog opens on them.
/// </summary>
public class ProtectorTests : AddInTestHost
{
    static async Task MakeProject()
    {
        await Project();
        File.WriteAllText(Path.Combine(Dir, "Project.ini"), "");
        // The facility's active node and link tables, which the dialog keeps a copy of.
        Table(6);
        Table(3);
    }

    static T Setting<T>(CHaProtectInfo info, string name) => (T)typeof(CHaProtectInfo).GetField(name).GetValue(info);

    [Fact]
    public async Task SettingsGoToTheProjectIniAndBackAndTheDialogOpensOnThem()
    {
        await MakeProject();
        var srv = new CHaProtectSrv();
        Assert.True(srv.Init(Mgr));
        var info = (CHaProtectInfo)typeof(CHaProtectSrv).GetField("m_oProtectInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(srv);
        info.m_rFireFlowDemand = 750;
        info.m_rFirePressure = 20;
        info.m_nFireIteration = 7;
        info.m_sConTime = "06:00 hrs";

        // Saving the project writes every tool's line under [Protector].
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjSave, "Protector Service", null, 0, new Refer<object>()));
        var ini = File.ReadAllText(Path.Combine(Dir, "Project.ini"));
        Assert.Contains("[Protector]", ini);
        Assert.Contains("Fire=750|20|", ini);
        Assert.Contains("|06:00 hrs|", ini);

        // Opening it again reads them back over whatever the settings held.
        info.m_nFireIteration = 1;
        info.m_rFirePressure = 0;
        info.m_sConTime = "";
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Protector Service", null, 0, new Refer<object>()));
        Assert.Equal((7, 20.0, "06:00 hrs"), (info.m_nFireIteration, info.m_rFirePressure, info.m_sConTime));

        // The add-on command opens the dialog on the settings; it is checked, then closed.
        string iteration = null, flow = null;
        int n = 0; string sData = ""; double r = 0; object va = null;
        Dialog<frmAddOnProtector>(() => Assert.True(srv.AddOnCmd(1, ref n, ref sData, ref r, ref va)), frm => (iteration, flow) = (frm.txtIteration.Text, frm.txtFlowDemand.Text));
        Assert.Equal(("7", "750"), (iteration, flow));
    }

    [Fact]
    public async Task TheBreakTabsClosablePipesChoiceIsKeptOnClose()
    {
        await MakeProject();
        // One service of a name is registered at a time: any earlier one makes way, and this one does after the test.
        Mgr.RemoveSrv(Mgr.GetSrv("Protector Service"));
        var srv = new CHaProtectSrv();
        Assert.True(srv.Init(Mgr));
        var info = (CHaProtectInfo)typeof(CHaProtectSrv).GetField("m_oProtectInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(srv);

        // The user picks the second closable-pipes option on the break tab only, then closes the dialog.
        int n = 0; string sData = ""; double r = 0; object va = null;
        Dialog<frmAddOnProtector>(() => Assert.True(srv.AddOnCmd(1, ref n, ref sData, ref r, ref va)), frm =>
        {
            frm.optBreakClosablePipes1.Checked = true;
            frm.cmdClose.PerformClick();
        });
        Mgr.RemoveSrv(srv);
        Assert.Equal((0, 1), (info.m_nIsoClosablePipesOpt, info.m_nBreakClosablePipesOpt));
    }

    [Fact]
    public async Task ResetFacilityPutsBackTheNodeTableSavedWhenTheDialogOpened()
    {
        await MakeProject();
        Mgr.RemoveSrv(Mgr.GetSrv("Protector Service"));
        var srv = new CHaProtectSrv();
        Assert.True(srv.Init(Mgr));
        // Opening the dialog on a partial network keeps a copy of the facility tables; a node added later goes when the user resets.
        int n = 0; string sData = ""; double r = 0; object va = null;
        byte[] saved = null, reset = null;
        Dialog<frmAddOnProtector>(() => Assert.True(srv.AddOnCmd(1, ref n, ref sData, ref r, ref va)), frm =>
        {
            saved = File.ReadAllBytes(Path.Combine(Dir, "SavedFacility", "ANODE.DBF"));
            AddRecord(Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(6), "ID", "J9");
            frm.cmdResetFacility_Click(frm.cmdResetFacility, EventArgs.Empty);
            reset = File.ReadAllBytes(Path.Combine(Dir, "ANODE.DBF"));
        });
        Mgr.RemoveSrv(srv);
        Assert.Equal(saved, reset);
    }

    [Fact]
    public void TheNotificationServersReplyComesBackWhileItKeepsTheConnectionOpen()
    {
        // A notification server that answers the request and keeps the connection open, as a persistent socket does.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        System.Net.Sockets.Socket client = null;
        var server = Task.Run(() =>
        {
            client = listener.AcceptSocket();
            client.Receive(new byte[4096]);
            client.Send(System.Text.Encoding.ASCII.GetBytes("THE NOTIFICATION ID IS 4521."));
        });
        var sock = Activator.CreateInstance(typeof(CHaProtectSrv).Assembly.GetType("NorvaTix.HaProtectSrv.HnWinSock"), true);
        try
        {
            Assert.True((bool)sock.GetType().GetMethod("WSConnect").Invoke(sock, new object[] { "127.0.0.1", port, 200, 2000 }));
            var reply = Task.Run(() => (string)sock.GetType().GetMethod("WSSendData").Invoke(sock, new object[] { "WEBINITIATE1><Record></Record>", 200, 2000 }));
            Assert.True(reply.Wait(30000), "WSSendData did not return");
            Assert.Equal("THE NOTIFICATION ID IS 4521.", reply.Result);
        }
        finally
        {
            server.Wait(5000);
            client?.Close();
            listener.Stop();
            sock.GetType().GetMethod("WSCloseConnection").Invoke(sock, null);
        }
    }
}
