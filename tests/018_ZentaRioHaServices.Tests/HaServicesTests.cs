/*
 * Tests the model, table-info and system-call services. NewManager sets the static application
 * type and switches to a fresh service manager, and services register against it when their Init
 * runs. Tests run one at a time because that state is static. The model test writes JSON table
 * descriptions into a Map.gdb folder, opens the folder as a project and adds layers to the active
 * map. The project-init message then lets the model service find those layers. Other tests check
 * table numbers, table paths, ini defaults, system variables, project IDs and ID suggestions.
 */
using System.IO;
using System.Runtime.InteropServices;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Interfaces;
using Obvebex.HaSrvReg;
using Xunit;
using ZentaRio.HaServices;
using ZentaRio.Tools.EpanetLegacy;
using ZentaRio.Tools.SwmmLegacy;

// The services share static state (the application type, the current service manager).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HaServicesTests
{
	static CHaSrvMgr NewManager(GlobalEnum.ApplicationType appType)
	{
		// The type is set before the manager exists, so the InitData calls later in each test can
		// pass CHaBase.AppType.
		CHaBase.AppType = appType;
		var mgr = new CHaSrvMgr();
		CHaSrvMgr.SwitchContext(mgr);
		return mgr;
	}

	static string NewFolder()
	{
		var dir = Path.Combine(Path.GetTempPath(), "t018_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>
	/// Each table is a JSON file holding its geometry type, one MOID string field of length 20 and
	/// no features.
	/// </summary>
	static void WriteTable(string gdb, string name, string geometryType) =>
		File.WriteAllText(Path.Combine(gdb, name + ".json"),
			"{\"geometryType\":\"" + geometryType + "\",\"fields\":[{\"name\":\"MOID\",\"type\":\"esriFieldTypeString\",\"length\":20}],\"features\":[]}");

	[Fact]
	public async Task ModelServiceFindsTheElementLayersOfAProject()
	{
		var mgr = NewManager(GlobalEnum.ApplicationType.GarsaLor);
		var model = new CHaModelSrv();
		// InitData runs before Init, and Init makes this instance CHaBase.ModelSrv.
		Assert.True(model.InitData(CHaBase.AppType));
		Assert.True(model.Init(mgr));
		Assert.Same(model, CHaBase.ModelSrv);

		var gdb = Path.Combine(NewFolder(), "Map.gdb");
		Directory.CreateDirectory(gdb);
		WriteTable(gdb, "Junction", "esriGeometryPoint");
		WriteTable(gdb, "Pipe", "esriGeometryPolyline");
		var project = await Project.OpenAsync(Path.GetDirectoryName(gdb));
		var map = MapView.Active.Map;
		foreach (var name in new[] { "Junction", "Pipe" })
			LayerFactory.Instance.CreateLayer(new Uri(Path.Combine(gdb, name)), map);
		// The model service looks up the layers on the project's map only when it gets the
		// project-init message.
		Assert.True(await mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Model Service", project, 0, new Refer<object>()));

		IHaModelSrv srv = CHaBase.ModelSrv;
		Assert.Equal("Pipe", srv.GetLayer(map, (int)EpaNetworkIDType.IDTypePipe).Name);
		Assert.Equal("Junction", srv.GetLayerByElmType(map, srv.IDType2ElmType((int)EpaNetworkIDType.IDTypeJunction)).Name);
		// Element type 2 has no layer in this map, so the lookup returns null.
		Assert.Null(srv.GetLayerByElmType(map, 2));
		Assert.Equal(63, srv.IDType2TableInfo((int)EpaNetworkIDType.IDTypePipe, true));
		Assert.Equal(40, srv.IDType2TableInfo((int)EpaNetworkIDType.IDTypePipe));
		// An unknown ID type of -5 maps to table 0.
		Assert.Equal(0, srv.IDType2TableInfo(-5));
		Assert.False(srv.IsNodeIDType((int)EpaNetworkIDType.IDTypePipe));
		Assert.Equal("Pipe.MOTYPE=1", srv.GetDomainQueryFilter(5));
	}

	[Fact]
	public void ModelServiceFollowsTheStormAndSewerModel()
	{
		// Under InfoSWMM the same interface maps the storm and sewer element and ID types.
		var mgr = NewManager(GlobalEnum.ApplicationType.InfoSWMM);
		var model = new CHaModelSrv();
		model.InitData(CHaBase.AppType);
		model.Init(mgr);
		IHaModelSrv srv = CHaBase.ModelSrv;

		Assert.Equal("Subcatch", srv.ElmType2LayerName((int)SwmmElmType.Subcatch));
		Assert.Equal((int)SwmmElmType.Conduit, srv.IDType2ElmType((int)SwmmNetworkIDType.IDTypeConduit));
		Assert.Equal(125, srv.IDType2TableInfo((int)SwmmNetworkIDType.IDTypeConduit, true));
		Assert.True(srv.IsNodeElm((int)SwmmElmType.Storage));
		Assert.False(srv.IsNodeElm((int)SwmmElmType.Raingage));
		Assert.Equal("Soil", srv.GetIDTypeTitle((int)SwmmNetworkIDType.IDTypeSoil));
		// An unknown element type gives an empty layer name.
		Assert.Equal("", srv.ElmType2LayerName(42));
	}

	[Fact]
	public void TableInfoServiceDescribesTheModelTables()
	{
		var mgr = NewManager(GlobalEnum.ApplicationType.GarsaLor);
		// The model singleton is initialised for the application type before the table service
		// starts.
		CHaModelSrv.Instance.InitData(CHaBase.AppType);
		var tables = new CHnTableInfoSrv();
		Assert.True(tables.Init(mgr));
		IHnTableInfoSrv srv = CHaBase.TableInfoSrv;
		Assert.True(srv.Init());
		srv.PrjDBPath = @"C:\Prj";

		var pipe = srv.TableInfo(63);
		Assert.Equal("PIPE", pipe.m_sName);
		// The table path is PrjDBPath joined with the table name: "C:\Prj" and "PIPE" give
		// "C:\Prj\PIPE".
		Assert.Equal(@"C:\Prj\PIPE", srv.GetTablePath(63));
		var descript = pipe.Item(pipe.FindField("DESCRIPT"));
		Assert.Equal("Description", descript.m_sTitle);
		Assert.Equal(Obvebex.DataAccess.DBConst.XDBFieldType.XDBFieldTypeString, descript.m_nType);
		Assert.Equal("Junction", srv.DataBag(0).m_sName);
		var valveType = srv.TableInfo(107).ItemEx(srv.TableInfo(107).FindField("TYPE"));
		Assert.StartsWith("0: ", valveType.m_sComboTypeTags);

		srv.Reset();
		Assert.Null(srv.TableInfo(63));
		// After Reset the table info is null, and GetTablePath throws.
		Assert.Throws<NullReferenceException>(() => srv.GetTablePath(63));
	}

	[Fact]
	public void TableInfoServiceKeepsDefaultsInTheProjectIni()
	{
		NewManager(GlobalEnum.ApplicationType.GarsaLor);
		var srv = new CHnTableInfoSrv();
		srv.Init();
		var ini = Path.Combine(NewFolder(), "prj.ini");
		int elev = srv.TableInfo(35).FindField("ELEVATION");
		srv.TableInfo(35).SetFieldDefault(elev, "12.5");
		// The changed field default is written to the ini file.
		Assert.True(srv.WriteTableInfoData(ini));

		srv.Init();
		// Init puts the built-in default back, so the later 12.5 can only come from the ini file.
		Assert.NotEqual("12.5", srv.TableInfo(35).GetFieldDefault(elev));
		Assert.True(srv.ReadTableInfoData(ini));
		Assert.Equal("12.5", srv.TableInfo(35).GetFieldDefault(elev));
	}

	[Fact]
	public void ExtraLoadSetsAreStoredApartFromTheExtraLoads()
	{
		NewManager(GlobalEnum.ApplicationType.GarsaLor);
		var srv = new CHnTableInfoSrv();
		srv.Init();
		srv.PrjDBPath = @"C:\Prj";
		// Extra loads and extra load sets resolve to different table paths.
		Assert.NotEqual(srv.GetTablePath(GlobalEnum.TableInfo.TableInfoXLoad), srv.GetTablePath(GlobalEnum.TableInfo.TableInfoXLoadSet));
	}

	[Fact]
	public void SystemCallServiceRunsTheEngineSession()
	{
		var mgr = NewManager(GlobalEnum.ApplicationType.GarsaLor);
		// Init registers the singleton as CHaBase.SysCallSrv under the name "System Service".
		Assert.True(CHaSysCallSrv.Instance.Init(mgr));
		IHaSysCallSrv sys = CHaBase.SysCallSrv;
		Assert.Equal("System Service", ((CHaSrv)sys).SrvName);

		var prj = Path.Combine(NewFolder(), "Net.aprx");
		File.WriteAllText(prj, "");
		Assert.True(sys.Hx_AppInit(CHaBase.AppType, IntPtr.Zero, IntPtr.Zero));
		// A project file that does not exist makes project init fail. The next call succeeds on
		// the empty file.
		Assert.False(sys.Hx_PrjInit(prj + ".missing", false, ""));
		Assert.True(sys.Hx_PrjInit(prj, false, ""));

		Assert.True(sys.Hx_SetSysVar(GlobalEnum.EMSystemVarType.kSVProjectTitle, "Run 1", 0, 0, true));
		Assert.Equal("Run 1", sys.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVProjectTitle));
		// A numeric variable is passed through the third argument, with the string left empty.
		Assert.True(sys.Hx_SetSysVar(GlobalEnum.EMSystemVarType.kSVDecimalPlace, "", 3, 0, true));
		Assert.Equal(3, sys.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace));

		int id = sys.Hx_AppNewPrjID(prj);
		Assert.Equal(id, sys.Hx_AppFindPrjID(prj));
		// The folder comes back as a pointer to an ANSI string and is read with Marshal.
		Assert.Equal(Path.GetDirectoryName(prj), Marshal.PtrToStringAnsi(sys.Hx_AppGetPrjIDFolder(id)));

		// With ID suggestion on, a suggestion is the header and the next number.
		Assert.True(sys.Hx_SetSysVar(GlobalEnum.EMSystemVarType.kSVSuggestID, "", 1, 0, true));
		// With header "P-", 10 and 2, the first suggestion is "P-10". Consuming it moves the next
		// suggestion to "P-12".
		sys.Hx_IDSetSuggestion(5, "P-", 10, 2);
		Assert.Equal("P-10", Marshal.PtrToStringAnsi(sys.Hx_IDSuggest(5)));
		sys.Hx_IDConsumed(5, "P-10");
		Assert.Equal("P-12", Marshal.PtrToStringAnsi(sys.Hx_IDSuggest(5)));

		byte available = 1, eligible = 1;
		Assert.True(sys.Hx_AddOnQuery("Protector", ref available, ref eligible));
		// The query succeeds, but it sets both the available and eligible flags to 0.
		Assert.Equal(0, available + eligible);
	}
}
