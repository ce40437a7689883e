/*
 * Starts the service host, then loads add-on services listed in a generated ini file and checks
 * which services end up registered. TestAddOnSrv is the add-on the ini points to, inside this same
 * test assembly. Load failures come up in modal message boxes, so each test runs a WinForms timer
 * that records each open modal form's message text and closes the form, letting InitAddOnSrv
 * return. Services are looked up through the shared CHaSrvMgr.Instance.
 */
using System.IO;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using ZentaRio.HaServiceController;
using Xunit;

/// <summary>An add-on service as an add-on assembly brings it: named, registered by the ini file.</summary>
public class TestAddOnSrv : CHaSrv, CHaAddOnSrv
{
    /// <summary>
    /// The name set here is the one the tests use to look the add-on up after loading.
    /// </summary>
    public TestAddOnSrv() { SrvName = "Test Add-On"; }
    /// <summary>
    /// Accepts any command and reports success, leaving every ref argument unchanged.
    /// </summary>
    public bool AddOnCmd(int nCmdType, ref int nData, ref string sData, ref double rData, ref object vaVar) => true;
}

public class ServicesTests
{
    [Fact]
    public void InitStartsTheServicesAndTheIniAddsTheAddOns()
    {
        var srv = new CHaServices();
        srv.Init();
        srv.SwitchContext();
        // Init followed by SwitchContext should leave exactly these nine built-in services, in
        // this order.
        Assert.Equal(new[] { "Message Service", "TableInfo Service", "DB Service", "Map Service", "Application Service", "System Service",
            "Model Service", "PZM Service", "Live Data Service" }, CHaSrvMgr.Instance.Services.Keys.Cast<string>());

        // The sections whose RUN is set are loaded from the named assembly; a type it lacks is reported and skipped.
        var bin = AppDomain.CurrentDomain.BaseDirectory;
        // A unique name in the temp folder keeps each run's ini file separate.
        var ini = Path.Combine(Path.GetTempPath(), "AddOns" + Guid.NewGuid().ToString("N") + ".ini");
        // Only the file name goes into the ini. The folder is passed separately to InitAddOnSrv.
        var dll = Path.GetFileName(typeof(TestAddOnSrv).Assembly.Location);
        // Section Test should load, Off has RUN=FALSE and must be skipped, and Missing names a
        // type the assembly does not contain.
        File.WriteAllText(ini, "[Test]\nRUN=TRUE\nProg ID=TestAddOnSrv\nASMDLL=" + dll + "\n[Off]\nRUN=FALSE\nProg ID=TestAddOnSrv\nASMDLL=" + dll
            + "\n[Missing]\nRUN=TRUE\nProg ID=No.Such.Srv\nASMDLL=" + dll + "\n");
        var shown = new List<string>();
        // The timer ticks on the UI thread while a message box's modal loop runs. The handler
        // reads a non-public field named msgbox_text (null if the form has no such field) and
        // closes the form.
        using (var answer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            // The failure is shown in a message box, which its user closes.
            answer.Tick += (s, e) =>
            {
                foreach (var f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
                {
                    shown.Add((string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f));
                    f.Close();
                }
            };
            answer.Start();
            // TrimEnd drops the trailing separator from the base directory. The call is expected
            // to return true even though one section failed.
            Assert.True(srv.InitAddOnSrv(ini, bin.TrimEnd(Path.DirectorySeparatorChar)));
        }

        Assert.IsType<TestAddOnSrv>(CHaSrvMgr.Instance.GetSrv("Test Add-On"));
        // Nine built-in services plus the one add-on that loaded gives 10.
        Assert.Equal(10, CHaSrvMgr.Instance.Services.Count);
        // One failing section produces two messages: the first names the Prog ID, the second the
        // section.
        Assert.Equal(new[] { "could not initialize AddOn module 'No.Such.Srv'.", "could not initialize AddOn module 'Missing'." }, shown);
    }

    [Fact]
    public void AnAddOnOfAnotherTypeIsReportedAndTheAddOnsAfterItStillLoad()
    {
        var srv = new CHaServices();
        // Init is not called here, so only the add-ons from the ini are checked.
        srv.SwitchContext();
        var bin = AppDomain.CurrentDomain.BaseDirectory;
        var ini = Path.Combine(Path.GetTempPath(), "AddOns" + Guid.NewGuid().ToString("N") + ".ini");
        var dll = Path.GetFileName(typeof(TestAddOnSrv).Assembly.Location);
        // The first section names a class that is no service.
        File.WriteAllText(ini, "[Other]\nRUN=TRUE\nProg ID=ServicesTests\nASMDLL=" + dll + "\n[Test]\nRUN=TRUE\nProg ID=TestAddOnSrv\nASMDLL=" + dll + "\n");
        var shown = new List<string>();
        using (var answer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            answer.Tick += (s, e) =>
            {
                foreach (var f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
                {
                    shown.Add((string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f));
                    f.Close();
                }
            };
            answer.Start();
            Assert.True(srv.InitAddOnSrv(ini, bin.TrimEnd(Path.DirectorySeparatorChar)));
        }

        Assert.IsType<TestAddOnSrv>(CHaSrvMgr.Instance.GetSrv("Test Add-On"));
        // The section naming a class that is not a service is reported under its section name, and
        // the Test section after it still loads.
        Assert.Equal(new[] { "could not initialize AddOn module 'Other'." }, shown);
    }
}
