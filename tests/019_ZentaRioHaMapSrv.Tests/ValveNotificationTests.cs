using System.Windows.Forms;
using ArcGIS.Core.Geometry;
using Xunit;
using ZentaRio.HaMapSrv;

/// <summary>The customer notification of a valve closure, which the engine's valve criticality opens with its callback 1011.</summary>
[Collection("Host")]
public class ValveNotificationTests
{
    [Fact]
    public async Task NotifyingWithoutValveCriticalityResultsFindsNoEntry()
    {
        await Host.Project(("Junction", "J1", Host.Pt(0, 0)));
        await Host.Load();
        await Host.Layer("Customers", GeometryType.Point, new[] { "NAME" }, new object[] { Host.Pt(10, 0), "C1" });

        // The user picks the customers as the notification layer and notifies, then closes the dialog once answered.
        var boxes = new List<string>();
        using var answering = Host.Answering(boxes);
        using var user = new System.Windows.Forms.Timer { Interval = 50 };
        bool notified = false;
        user.Tick += (s, e) =>
        {
            var frm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Name == "frmVCMNotification");
            if (frm == null) return;
            if (notified) { if (boxes.Contains("Unable to find any entry to notify")) Host.Find<Button>(frm, "cmdClose").PerformClick(); return; }
            notified = true;
            var layers = Host.Find<ComboBox>(frm, "cmbNotifyLayer");
            layers.SelectedIndex = layers.Items.Cast<string>().ToList().FindIndex(l => l.EndsWith("Customers"));
            Host.Find<Button>(frm, "cmdNotify").PerformClick();
        };
        user.Start();
        var callBack = typeof(CHaMapSrv).Assembly.GetType("ZentaRio.HaMapSrv.mdlHaCallBack").GetMethod("AppCommand");
        callBack.Invoke(null, new object[] { 1011, 0, 0 });
        Assert.True(notified);

        // The valve criticality's pipe table, which its run writes, is not there.
        Assert.Equal(new[] { "unable to access '" + Host.Dir + @"\Module\VCM\V_PIPE'. (DB Error: -60)", "Unable to find any entry to notify" }, boxes);
    }
}
