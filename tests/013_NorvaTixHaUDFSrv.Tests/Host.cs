using System.IO;
using ArcGIS.Core.Geometry;
using Obvebex.Common.Core;

/// <summary>
/// The host's part as examples/ProHost does it (see AddInTestHost), with the flushing service installed as an add-on,
/// its database and a small network.
/// </summary>
class Host : AddInTestHost
{
    /// <summary>A project folder whose engine's home holds the flushing service, which the system settings start as an add-on.</summary>
    public static new string MakeProject()
    {
        var project = AddInTestHost.MakeProject("[InfoUDF]\nRUN=TRUE\nProg ID=NorvaTix.HaUDFSrv.CHaUDFSrv\nASMDLL=NorvaTixHaUDFSrv.dll\n");
        File.Copy(typeof(NorvaTix.HaUDFSrv.CHaUDFSrv).Assembly.Location, Path.Combine(Root, "Home", "bin", "NorvaTixHaUDFSrv.dll"));
        return project;
    }

    public static new void Click(string button, string addIn = "NorvaTix_HaUDFSrv_") => AddInTestHost.Click(button, addIn);

    /// <summary>
    /// The project's flushing database as the engine's UDF template has it: the tables the flushing
    /// tools define, at their current version, and the engine's work tables (its two dummy hydrants).
    /// </summary>
    public static void MakeUDF()
    {
        string udf = Path.Combine(Dir, "UDF");
        Directory.CreateDirectory(udf);
        var defs = new NorvaTix.HaUDFSrv.CHaUDFDBSrv();
        defs.Init();
        void Table(int n, string name, string fields) => CreateTable(defs.TableInfo(n), udf, name + ".dbf", fields);
        Table(1001, "UDFPIPE", ""); Table(1002, "UDFHYDR", ""); Table(1003, "UDFVALVE", "");
        Table(1004, "ISPPIPE", ""); Table(1005, "ISPHYDR", ""); Table(1006, "ISPVALVE", "");
        Table(1009, "UDFRUN", "ZONE_VALVE:C:254,STRESS:N:20:9,ZONE_SEQ:N:10:0,MAX_PRESS:N:20:9,MAX_VEL:N:20:9");
        Table(1010, "UDFSEQ", "NTU_BEFOR2:N:20:9,NTU_AFTER2:N:20:9,DIS_NAME2:C:32,DIS_BEFOR2:N:20:9,DIS_AFTER2:N:20:9,WQ_NAME2:C:32,WQ_BEFORE2:C:20,WQ_AFTER2:C:20,M_PRESS2:N:20:9,M_R_PRESS2:N:20:9,M_FLOW2:N:20:9,M_F_LEN2:N:20:9,M_F_VOL2:N:20:9,M_MIN_TIM2:N:20:9,PH:C:20,IRON:C:20,ODER:C:20,HPC:C:20,COLOR:C:20,PH2:C:20,IRON2:C:20,ODER2:C:20,HPC2:C:20,COLOR2:C:20,PRE_CLOSEV:C:254,PIPES2:C:254");
        Table(1007, "SEQHYDR", "ID:C:32");
        Table(1008, "SEQVALVE", "ID:C:32,ORDER:N:11:0,VALVE_ID:C:32,STATUS:N:4:0,SEQ:N:11:0");
        Table(1011, "CLOSEVLV", "ID:C:32");
        Table(1012, "PISTATUS", "ID:C:32,STATUS:N:4:0");
        Table(1013, "OUTNODE", "ID:C:32,DEMAND:N:20:9,HEAD:N:20:9,PRESSURE:N:20:9,QUALITY:N:20:9,AGE:N:20:9,TRACE:N:20:9,HGL:N:20:9,AV_FLOW:N:20:9,STA_PRESS:N:20:9,RES_PRESS:N:20:9,DIS_FLOW:N:20:9,AV_FLOW2:N:20:9,STA_PRESS2:N:20:9,RES_PRESS2:N:20:9,FLUSH_LEN:N:20:9,MIN_VOL:N:20:9,MIN_TIME:N:20:9,FLUSH_VOL:N:20:9,FLUSH_TIME:N:20:9");
        Table(1014, "OUTLINK", "ID:C:32,FLOW:N:20:9,VELOCITY:N:20:9,HEADLOSS:N:20:9,STATUS:N:4:0,STRESS:N:20:9");
        Table(1015, "FIRENODE", "ID:C:32,PIPE_ID:C:32,LENGTH:N:20:9,PRESS:N:20:9,FLOW_COEFF:N:20:9,HYD_ELEV:N:20:9,FIT_ELEV:N:20:9,CHK_PRESS:N:20:9,DURATION:N:20:9,LAT_LEN:N:20:9,LAT_DIA:N:20:9,LAT_ROUGH:N:20:9,LAT_MINOR:N:20:9,STA_PRESS:N:20:9,RES_PRESS:N:20:9,DIS_FLOW:N:20:9,AV_FLOW:N:20:9,FLUSH_LEN:N:20:9,MIN_VOL:N:20:9,MIN_TIME:N:20:9");
        foreach (var id in new[] { NorvaTix.HaUDFSrv.mdlHaUDFSrv.DUMMY_JUNCTION1, NorvaTix.HaUDFSrv.mdlHaUDFSrv.DUMMY_JUNCTION2 })
            AddRecord(CHaXDBSrv.Instance.OpenTable(Path.Combine(udf, "FIRENODE"), -999, -999), "ID", id);
    }

    /// <summary>A record in a project table, by file name.</summary>
    public static void Add(string table, params object[] values) => AddRecord(CHaXDBSrv.Instance.OpenTable(Path.Combine(Dir, table), -999, -999), values);

    /// <summary>
    /// The model: junctions J1 (0,0), J2 (100,0), J3 (200,0), J4 (300,0) joined by pipes P1, P2, P3 of
    /// 100 ft, 8 in, in the map and the model tables.
    /// </summary>
    public static void MakeNetwork()
    {
        var ids = new[] { "J1", "J2", "J3", "J4" };
        Run(async () =>
        {
            await Features(Gdb, "Junction", ids.Select((id, i) => new object[] { Pt(100 * i, 0), id, 1 }).ToArray());
            await Features(Gdb, "Pipe", Enumerable.Range(1, 3).Select(i => new object[] { PolylineBuilderEx.CreatePolyline(new[] { Pt(100 * i - 100, 0), Pt(100 * i, 0) }, Sr), "P" + i, 1 }).ToArray());
            // The flushing layers the project's settings name: hydrants and valves by their own IDs.
            await FeatureClass(Gdb, "Hydrant", GeometryType.Point, new[] { "HX_HYDID:string", "HX_PIPEID:string" });
            await FeatureClass(Gdb, "Valves", GeometryType.Point, new[] { "HX_VLVID:string", "HX_PIPEID:string" });
        });
        for (int i = 0; i < 4; i++)
        {
            Add("NODE", "ID", ids[i], "X", 100.0 * i, "Y", 0.0);
            Add("JUNCTION", "ID", ids[i], "ELEVATION", 10.0);
            Add("ANODE", "ID", ids[i]);
        }
        for (int i = 1; i <= 3; i++)
        {
            Add("LINK", "ID", "P" + i, "FROM", ids[i - 1], "TO", ids[i]);
            Add("PIPE", "ID", "P" + i);
            Add("PIPEHYD", "ID", "P" + i, "LENGTH", 100.0, "DIAMETER", 8.0, "ROUGHNESS", 120.0);
            Add("ALINK", "ID", "P" + i);
        }
    }

    /// <summary>The message board's text.</summary>
    public static string Board => ((System.Windows.Controls.TextBox)CMsgSrv.Instance.MsgTextBox)?.Text ?? "";
}
