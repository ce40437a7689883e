/*
 * Connects a native host library, reached through HxDll, to an ArcGIS Pro add-in. SetupCallBacks
 * registers managed stdcall handlers in numbered callback slots, and CancelCallBacks clears the
 * same slots. Each handler decodes ANSI pointers and byte flags, then forwards the work to
 * singleton services for progress, selection, output, map, document and service-manager tasks.
 * Results go back through buffers the caller allocates, via WriteAnsiString. Handlers that need
 * async work start a task and poll it while pumping WinForms messages, so the native caller gets a
 * synchronous bool.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.Controls;
using Microsoft.VisualBasic;

namespace ZentaRio.HaMapSrv
{
	/// <summary>
	/// Static-only holder for the callback delegates, the command and slot enumerations, and the
	/// handlers registered with the native host.
	/// </summary>
	internal sealed class mdlHaCallBack
	{

		/// <summary>
		/// Element command codes that ElmCommandAsync switches on; values it does not list fall
		/// through and return false.
		/// </summary>
		public enum ElmCBCmdType
		{
			kElmCBCmdBase = 0,
			kElmCBCmdHighlight = 1,
			kElmCBCmdUnhighlight = 2,
			kElmCBCmdFlash = 3,
			kElmCBCmdMakeCurrent = 4,
			kElmCBCmdZoomIn = 5,
			kElmCBCmdLocate = 6,
			kElmCBCmdRefreshAttribute = 7,
			kElmCBCmdRedrawGraphics = 8,
			kElmCBCmdRetrieveGeo = 9,
			kElmCBCmdTypeChanged = 10,
			kElmCBCmdAttrChanged = 11,
			kElmCBCmdRemoveGraphics = 12,
			kElmCBCmdRefreshDomain = 13,
			kElmCBCmdRefreshFacility = 14,
			kElmCBCmdCeiling = 15

		}
		/// <summary>
		/// Application command codes for AppCommandAync and AppCommandExAync. The VCM codes 1001 to
		/// 1011 are matched as plain integers and are not listed here.
		/// </summary>
		public enum AppCBCmdType
		{
			kAppCBCmdBase = 0,
			kAppCBCmdRefreshMap = 1,
			kAppCBCmdUpdateDomain = 2,
			kAppCBCmdRefreshDomain = 3,
			kAppCBCmdUpdateFacility = 4,
			kAppCBCmdRefreshFacility = 5,
			kAppCBCmdDataChanged = 6,
			kAppCBCmdTableChanged = 7,
			kAppCBCmdColorMap = 8,
			kAppCBCmdColorMapClear = 9,
			kAppCBCmdCleanCBNode = 10,
			kAppCBCmdCleanCBLink = 11,
			kAppCBCmdCleanMONode = 12,
			kAppCBCmdCleanMOLink = 13,
			kAppCBCmdRefreshNodeTypes = 14,
			kAppCBCmdRefreshLinkTypes = 15,
			kAppCBCmdRefreshElmTypes = 16,

			kAppCBCmdOneClickStatus = 400,

			kAppCBCmdUpdateArcGISOnline = 2000,

			kAppCBCmdLiveDataFetchData = 3000,
			kAppCBCmdLiveDataSensorSelection = 3001,
			kAppCBCmdLiveDataPullTimeSeries = 3002,
			kAppCBCmdLiveDataConnectionWin = 3003,
			kAppCBCmdLiveDataEventManagerWin = 3004,
			kAppCBCmdLiveDataInfo360TenantWin = 3005,
			kAppCBCmdLiveDataInfo360SensorConfig = 3006,
			kAppCBCmdLiveDataInfo360Result = 3007,


			kAppCBCmdGainsight = 4000,
			kAppCBCmdCeiling = 4001
		}

		/// <summary>
		/// Data selectors for MapGetVar; only kAppCBDataElementInfo (5) and kMapVarSpatialReference
		/// (6) are handled there.
		/// </summary>
		public enum EMAppCBDataType
		{
			kAppCBDataBase = 0,
			kAppCBDataMapExtentX0 = 1,
			kAppCBDataMapExtentY0 = 2,
			kAppCBDataMapExtentX1 = 3,
			kAppCBDataMapExtentY1 = 4,
			kAppCBDataElementInfo = 5,
			kMapVarSpatialReference = 6,
			kAppCBDataCeiling = 7


		}

		/// <summary>
		/// Reason codes passed to OutputChanged as nReasonOfChange; any other value skips the
		/// switch but still runs the shared tail of that method.
		/// </summary>
		public enum EMOutputChangeReasonType
		{
			kOutputMsgInserted = 0,
			kOutputMsgRemoved = 1,
			kOutputMsgmDataChanged = 2,
			kOutputMsgTagChanged = 3
		}
		/// <summary>
		/// Signature for slot 200. The handler reads the message pointer with
		/// Marshal.PtrToStringAnsi rather than relying on string marshalling.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public delegate bool CB_InitProBar(IntPtr Msg, int nMinValue, int nMaxValue, int nInitValue, int nMinPercent, int nMaxPercent, int nStep);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void CB_StepProBar(int nValue, byte bytOffSet);

		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public delegate void CB_ResetProBar();

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void CB_SetProBarMsg(IntPtr vaMsg);

		/// <summary>
		/// idva is a caller buffer of idvaLen bytes that receives the chosen ID as an ANSI,
		/// zero-terminated string; btyForced is a host byte flag decoded by HxDll.IsHxfBool.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_SelectElement(int nElmType, IntPtr idva, int idvaLen, IntPtr Msg, byte btyForced);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_SelectElements(int nElmType, IntPtr idsva, int idsvaLen, IntPtr Msg);

		/// <summary>
		/// nodeTable and linkTable are ANSI table names into which the current map selection is
		/// copied.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_SelectSS(int nElmType, IntPtr nodeTable, IntPtr linkTable, IntPtr Msg);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void CB_OutputChanged(int nReasonOfChange, int nOutputIndex);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_ShowMsg(string Msg, byte bytNewLine, int nMsgType);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_AppCommand(int nCmd, int nCmdData1, int nCmdData2);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_AppCommandEx(int nCmd, string vaCmdData1, string vaCmdData2);


		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_ElmCommand(byte bytIsNode, string vaId, int nCmd, int nCmdData1, int nCmdData2);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_ChangeID(byte bytIsNode, string vaId, string vaNewId);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_RealizeXng(byte bytUpdateNode, byte bytUpdateLink, int iXngReason);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void CB_NotifyDataChange(int nIDType, int nReason, IntPtr vaId);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void CB_ZoomPoint(double rX, double rY, double rRadius);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void CB_ZoomBox(double rX1, double rY1, double rX2, double rY2, bool byteBuffer);

		/// <summary>
		/// nData and rData are in-out values; vaData is a caller buffer of vaDataLen bytes for text
		/// results.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_MapGetVar(int nDataType, ref int nData, ref double rData, System.IntPtr vaData, int vaDataLen);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_ExcuteAddOnCmd(string vaModule, int nCmdIdx, string vaCmdData);

		/// <summary>
		/// Slot 303 signature; the handler does not read pSize.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate bool CB_AddOnQueryRegKey(IntPtr vaModule, IntPtr vaRegKey, IntPtr pSize);

		/// <summary>
		/// NotifyDataChange ignores reason 4, which lies just past these four values.
		/// </summary>
		public enum emDataChangeReason
		{
			kDataChangeReasonInsert = 0,
			kDataChangeReasonDelete,
			kDataChangeReasonSave,
			kDataChangeReasonLoad
		}

		/// <summary>
		/// Slot numbers as the GarsaLor host numbers them; SetupCallBacks registers by literal
		/// numbers, and the existing notes there compare them with these tables.
		/// </summary>
		public enum GarsaLorCallBackType
		{
			kCBBase = 0,
			kCBShowMsg = 11,
			kCBAppCommand    = 101,
            kCBAppCommandEx  = 102,
            kCBElmCommandEx  = 103,
            kCBElmCommand    = 104,
            kCBElmQuery      = 105,
            kCBSelectElement = 106,
            kCBSelectElements= 107,
			kCBSelectSS      = 108,
			kCBZoomPoint     = 109,
			kCBZoomBox       = 110,
			kCBGetPoint      = 111,
			kCBCreateNode    = 112,
			kCBCreateLink    = 113,
			kCBMoveNode      = 114,
			kCBMoveLink      = 115,
			kCBGetNode       = 116,
            kCBGetLink       = 117,
			kCBChangeID      = 118,
			kCBRealizeXng    = 119,
			kCBOutputChanged = 120,
			kCBUpdateSS      = 121,
		    kCBAppGetData    = 122,
		    kCBAppSetData    = 123,
			kCBInitMeter     = 200,
			kCBSetMeterPos   = 201,
			kCBSetMeterMsg   = 202,
			kCBResetMeter    = 203,
			kSysCBDataChanged= 204,
		    kCBSysCallWatch    = 300, 
            kCBUIModuleRunCmd  = 301, 
            kCBUIModuleQueryIcon = 302, 
            kCBUIModuleQueryRegKey = 303
		}

		/// <summary>
		/// Slot numbering for InfoSewer, which differs from the other two tables at 102, 103 and
		/// 121.
		/// </summary>
		public enum InfoSewerCallBackType
		{
			kCBBase = 0,
			kCBShowMsg = 11,
            kCBAppCommand = 101, 
            kCBAppGetData = 102, 
            kCBAppSetData = 103, 
            kCBElmCommand  = 104, 
            kCBElmQuery    = 105, 
            kCBSelectElement  = 106, 
            kCBSelectElements = 107, 
            kCBSelectSS       = 108, 
            kCBZoomPoint      = 109, 
            kCBZoomBox        = 110, 
            kCBGetPoint       = 111, 
            kCBCreateNode     = 112, 
            kCBCreateLink     = 113, 
            kCBMoveNode       = 114, 
            kCBMoveLink       = 115, 
            kCBGetNode        = 116, 
            kCBGetLink        = 117, 
            kCBChangeID       = 118, 
            kCBRealizeXng     = 119, 
            kCBOutputChanged  = 120, 
		    kCBAppCommandEx   = 121,
			kCBInitMeter     = 200,
			kCBSetMeterPos   = 201,
			kCBSetMeterMsg   = 202,
			kCBResetMeter    = 203,
		    kCBSysCallWatch    = 300, 
            kCBUIModuleRunCmd  = 301, 
            kCBUIModuleQueryIcon = 302, 
            kCBUIModuleQueryRegKey = 303
		}

		/// <summary>
		/// Slot numbering for InfoSWMM; it shares 11, 101, 102 and the 200-range meter slots with
		/// GarsaLor but shifts most element slots by two.
		/// </summary>
		public enum InfoSWMMCallBackType
		{
            kCBBase = 0,
            kCBShowMsg = 11,
            kCBAppCommand = 101,
            kCBAppCommandEx = 102,
            kCBElmCommand = 103,
            kCBElmCommandEx = 104,
            kCBMapGetVar = 105,
            kCBMapSetVar = 106,
            kCBElmQuery = 107,
            kCBSelectElement = 108,
            kCBSelectElements = 109,
            kCBSelectSS = 110,
            kCBZoomPoint = 111,
            kCBZoomBox = 112,
            kCBGetPoint = 113,
            kCBCreateNode = 114,
            kCBCreateLink = 115,
            kCBMoveNode = 116,
            kCBMoveLink = 117,
            kCBGetNode = 118,
            kCBGetLink = 119,
            kCBChangeID = 120,
            kCBRealizeXng = 121,
            kCBOutputChanged = 122,
            kCBUpdateSS = 123,
            kCBInitMeter = 200,
            kCBSetMeterPos = 201,
            kCBSetMeterMsg = 202,
            kCBResetMeter = 203,
            kCBDataChanged = 204,
            kCBSysCallWatch = 300,
            kCBUIModuleRunCmd = 301,
            kCBUIModuleQueryIcon = 302,
            kCBUIModuleQueryRegKey = 303
		}

		/// <summary>
		/// Optional hook run after a one-click results update (command 400 with nCmdData1 equal to
		/// 1), so an open form can refresh.
		/// </summary>
		public static Action RunStatusAction;
		/// <summary>
		/// Each delegate is held in a static field so it stays reachable for as long as native code
		/// holds its marshalled function pointer; a delegate kept only in a local could be
		/// collected, leaving the host to call into freed memory.
		/// </summary>
		private static CB_InitProBar del;
		private static CB_StepProBar del2;
		private static CB_ResetProBar del3;
		private static CB_SetProBarMsg del4;
		private static CB_SelectElement del5;
		private static CB_SelectElements del6;
		private static CB_SelectSS del7;
		private static CB_OutputChanged del8;
		private static CB_ShowMsg del9;
		private static CB_AppCommand del10;
		private static CB_AppCommandEx del11;
		private static CB_ElmCommand del12;
		private static CB_ChangeID del13;
		private static CB_RealizeXng del14;
		private static CB_NotifyDataChange del15;
		private static CB_ZoomPoint del16;
		private static CB_ZoomBox del17;
		private static CB_MapGetVar del18;
		private static CB_ExcuteAddOnCmd del19;
		private static CB_AddOnQueryRegKey del20;


		/// <summary>
		/// Binds all twenty handlers to their slots. This must run before the host fires any
		/// callback, and SetupCallBacks must run again after CancelCallBacks if callbacks are
		/// needed.
		/// </summary>
		public static void SetupCallBacks(GlobalEnum.ApplicationType nAppType)
		{
			//    GarsaLor & InfoSWMM is using the same interface set
			del = InitProBar;
			// The numeric slots match the shared values of GarsaLorCallBackType and
			// InfoSWMMCallBackType (200 init meter, 201 set meter position, 203 reset, 202 meter
			// message), not InfoSewerCallBackType, whose 102 and 121 differ.
			HxDll.Hx_SetCallBack(200, del);

			del2 = StepProBar;
			HxDll.Hx_SetCallBack(201, del2);

			del3 = ResetProBar;
			HxDll.Hx_SetCallBack(203, del3);

			del4 = SetProBarMsg;
			HxDll.Hx_SetCallBack(202, del4);

			del5 = SelectElement;
			HxDll.Hx_SetCallBack(106, del5);

			del6 = SelectElements;
			HxDll.Hx_SetCallBack(107, del6);

			del7 = SelectSS;
			HxDll.Hx_SetCallBack(108, del7);

			del8 = OutputChanged;
			HxDll.Hx_SetCallBack(120, del8);

			del9 = ShowMsg;
			HxDll.Hx_SetCallBack(11, del9);

			// Slot 102 is AppCommandEx in the GarsaLor and InfoSWMM tables; under the InfoSewer
			// numbering it would be AppGetData, so nAppType does not change the registration here.
			del10 = AppCommand;
			HxDll.Hx_SetCallBack(101, del10);

			del11 = AppCommandEx;
			HxDll.Hx_SetCallBack(102, del11);

			del12 = ElmCommand;
			// Registered at 104, which GarsaLor numbers kCBElmCommand; InfoSWMM's 104 is
			// kCBElmCommandEx, whose signature may differ.
			HxDll.Hx_SetCallBack(104, del12);

			del13 = ChangeID;
			HxDll.Hx_SetCallBack(118, del13);

			del14 = RealizeXng;
			HxDll.Hx_SetCallBack(119, del14);

			del15 = NotifyDataChange;
			HxDll.Hx_SetCallBack(204, del15);
        
			del16 = ZoomPoint;
			HxDll.Hx_SetCallBack(109, del16);
			del17 = ZoomBox;
			HxDll.Hx_SetCallBack(110, del17);

			del18 = MapGetVar;
			// Slot 122 is kCBAppGetData in the GarsaLor table but kCBOutputChanged in InfoSWMM,
			// while OutputChanged itself is registered at 120 above.
			HxDll.Hx_SetCallBack(122, del18);

			// UIModule
			del19 = ExcuteAddOnCmd;
			HxDll.Hx_SetCallBack(301, del19);

			del20 = AddOnQueryRegKey;
			HxDll.Hx_SetCallBack(303, del20);

		}

		public static void CancelCallBacks(GlobalEnum.ApplicationType nAppType)
		{
			// Clears exactly the twenty slots SetupCallBacks fills. It does nothing when the app
			// service is missing or not ready, and any error is only traced.
			try
			{
				//  HaGUI initialize CallBack so later than HaCalc. It will have vaule initialized.
				if (CHaAppSrv.Instance == null || (CHaAppSrv.Instance.AppReady == false))
				{
					return;
				}
				HxDll.Hx_SetCallBack(200, null);
				HxDll.Hx_SetCallBack(201, null);
				HxDll.Hx_SetCallBack(202, null);
				HxDll.Hx_SetCallBack(203, null);

				HxDll.Hx_SetCallBack(106, null);
				HxDll.Hx_SetCallBack(107, null);
				HxDll.Hx_SetCallBack(108, null);
				HxDll.Hx_SetCallBack(120, null);

				HxDll.Hx_SetCallBack(11, null);
				HxDll.Hx_SetCallBack(101, null);
				HxDll.Hx_SetCallBack(102, null);
				HxDll.Hx_SetCallBack(104, null);
				HxDll.Hx_SetCallBack(118, null);
				HxDll.Hx_SetCallBack(119, null);
				HxDll.Hx_SetCallBack(204, null);
				HxDll.Hx_SetCallBack(109, null);
				HxDll.Hx_SetCallBack(110, null);

				HxDll.Hx_SetCallBack(122, null);
				HxDll.Hx_SetCallBack(301, null);
				HxDll.Hx_SetCallBack(303, null);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Decodes the ANSI message and forwards the range and percent bounds to the progress-bar
		/// service, returning its result to the host.
		/// </summary>
		public static bool InitProBar(IntPtr ptMsg, int nMinValue, int nMaxValue, int nInitValue, int nMinPercent, int nMaxPercent, int nStep)
		{
			string sMsg = Marshal.PtrToStringAnsi(ptMsg);
			return CHaProgressBarSrv.Instance.InitProBar(sMsg, nMinValue, nMaxValue, nInitValue, nMinPercent, nMaxPercent, null, 1);
		}

		/// <summary>
		/// The host passes its boolean as a byte, so it is converted with IsHxfBool before stepping
		/// the bar.
		/// </summary>
		public static void StepProBar(int nValue, byte bytOffSet)
		{
			bool bOffSet = HxDll.IsHxfBool(bytOffSet);
			CHaProgressBarSrv.Instance.StepProBar(nValue, bOffSet);
		}

		public static void ResetProBar()
		{
			CHaProgressBarSrv.Instance.ResetProBar();
		}

		public static void SetProBarMsg(IntPtr vaMsg)
		{
			string sMsg = Marshal.PtrToStringAnsi(vaMsg);
			CHaProgressBarSrv.Instance.SetProBarMsg(sMsg);
		}

		/// <summary>
		/// Shows the host's prompt, asks the map selection for the current hot ID, and copies it
		/// into the host buffer. Returns true only for a non-empty ID.
		/// </summary>
		public static bool SelectElement(int nElmType, IntPtr idva, int idvaLen, IntPtr Msg, byte btyForced)
		{
			Debug.Print("input_element callback");
			bool bForced = HxDll.IsHxfBool(btyForced);


			//  New mothod use the SelectIn Map to do the job
			CMsgSrv.SysMsg(Marshal.PtrToStringAnsi(Msg), CHaMsgInfo.MsgType.kMCPrompt,
				CHaMsgInfo.MsgPlace.kMsgContentAndMsgbox);

			// The window handle argument is always IntPtr.Zero here.
			string Id = CHaMapSelection.GetHotSelectID(nElmType, IntPtr.Zero, bForced);

			WriteAnsiString(Id, idva, idvaLen);

			return (Id.Length > 0);
		}

		/// <summary>
		/// Same flow as SelectElement for several IDs, except that the IDs are read before the
		/// prompt is shown.
		/// </summary>
		public static bool SelectElements(int nElmType, IntPtr idsva, int idsvaLen, System.IntPtr Msg)
		{
			Debug.Print("input_elements callback");

			string Ids = CHaMapSelection.GetHotSelectIDs(nElmType, IntPtr.Zero);

			CMsgSrv.SysMsg(Marshal.PtrToStringAnsi(Msg), CHaMsgInfo.MsgType.kMCPrompt,
				CHaMsgInfo.MsgPlace.kMsgContentAndMsgbox);

			WriteAnsiString(Ids, idsva, idsvaLen);
			return (Ids.Length > 0);
		}

		/// <summary>
		/// Copies the current selection into the node and link tables named by the host, then
		/// clears the map selection whether or not the copy succeeded.
		/// </summary>
		public static bool SelectSS(int nElmType, IntPtr nodeTable, IntPtr linkTable, IntPtr Msg)
		{
			string sNodeTable = Marshal.PtrToStringAnsi(nodeTable);
			string sLinkTable = Marshal.PtrToStringAnsi(linkTable);

			CMsgSrv.SysMsg(Marshal.PtrToStringAnsi(Msg), CHaMsgInfo.MsgType.kMCPrompt,
				CHaMsgInfo.MsgPlace.kMsgContentAndMsgbox);

			bool flag = CHaMapSelection.SelectToTables(nElmType, sNodeTable, sLinkTable, IntPtr.Zero,
				true, true);
			CHaMapSelection.ResetSelection();
			return flag;
		}

		/// <summary>
		/// Keeps the output list in step with the host. Nothing happens unless the map service
		/// exists and its project is ready.
		/// </summary>
		public static void OutputChanged(int nReasonOfChange, int nOutputIndex)
		{
			var mapSrv = CHaMapSrv.Instance;
			if (mapSrv == null || !mapSrv.IsMapPrjReady)
			{
				return;
			}
			CHaSrvOutput oSrvOutput = mapSrv.OutputSrv;

			// Insert and remove refill the entry on the calling thread. A data change is
			// marshalled to the WPF dispatcher, and re-activates the output when it is the active
			// one. A tag change reads the new tag from Hx_OutputTag.
			switch ((EMOutputChangeReasonType)nReasonOfChange)
			{
				case EMOutputChangeReasonType.kOutputMsgInserted:
					CHaOutputControl.Instance.FillOutputSrc(nOutputIndex);
					break;
				case EMOutputChangeReasonType.kOutputMsgRemoved:
					CHaOutputControl.Instance.FillOutputSrc(nOutputIndex);
					break;
				case EMOutputChangeReasonType.kOutputMsgmDataChanged:
					System.Windows.Application.Current.Dispatcher.Invoke(() => {
						CHaOutputControl.Instance.FillOutputSrc(nOutputIndex);
						if (nOutputIndex == oSrvOutput.m_nActiveOutputIndex)
						{
							CHaOutputControl.Instance.ActiveOutputChanged(0);
						}
					});
					break;
				case EMOutputChangeReasonType.kOutputMsgTagChanged:
					CHaOutputControl.Instance.UpdateOutputSrcTag(nOutputIndex,
						Marshal.PtrToStringAnsi(HxDll.Hx_OutputTag(nOutputIndex)));
					break;
			}

			// The changed index is recorded even for unknown reason codes.
			if (oSrvOutput != null)
			{
				oSrvOutput.m_nChangedOutputIndex = nOutputIndex;
			}

			// Troubleshooting data is reloaded on the UI thread after every output change.
			System.Windows.Application.Current.Dispatcher.Invoke(() => {
				CHaMapSrv.Instance.LoadTroubleshootingData();
			});

			// Fire-flow diagnostics are reloaded only when output index 1 changes.
			if (nOutputIndex == 1)
			{
				CHaMapSrv.Instance.LoadFireflowDiagnosticsData();
			}
		}

		/// <summary>
		/// Routes host messages by type: type 0 goes to the message content area and a message box
		/// as an information prompt, and any other type goes to the validation window. An exception
		/// returns false.
		/// </summary>
		public static bool ShowMsg(string Msg, byte bytNewLine, int nMsgType)
		{
			bool flag = false;
			try
			{
				bool bNewLine = HxDll.IsHxfBool(bytNewLine);

				string s = Msg;
				if (nMsgType == 0)
				{
					CMsgSrv.SysMsg(s, CHaMsgInfo.MsgType.kMCPrompt, CHaMsgInfo.MsgPlace.kMsgContentAndMsgbox, MsgBoxStyle.Information, false, bNewLine);
					flag = true;
				}
				else
				{
					// Not on output window, data validation windown
					flag = mdlENReview.ShowValidateMsg(s);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			return flag;
		}


		/// <summary>
		/// Synchronous wrapper for the host. Polling Wait every 100 ms while calling DoEvents keeps
		/// UI messages flowing, so work the task awaits on this thread can finish. A faulted task
		/// makes Wait throw, and that becomes false.
		/// </summary>
		public static bool AppCommand(int nCmd, int nCmdData1, int nCmdData2)
		{
			try
			{
				var task = AppCommandAync(nCmd, nCmdData1, nCmdData2);
				
				while (!task.Wait(100))
				{
					System.Windows.Forms.Application.DoEvents();
				}
				return task.Result;
			}

            catch (Exception)
			{
				return false;
			}

		}

		/// <summary>
		/// While the map service reports SuspendCallBack, every command is acknowledged with true
		/// and ignored. Commands not listed below return false.
		/// </summary>
		public static async Task<bool> AppCommandAync(int nCmd, int nCmdData1, int nCmdData2)
		{
			bool returnValue = false;
			if (CHaMapSrv.Instance != null)
			{
				// Suppress CB when re-configuring.
				if (CHaMapSrv.Instance.SuspendCallBack)
				{
					return true;
				}
			}

			returnValue = false;
			switch (nCmd)
			{
				case (int)AppCBCmdType.kAppCBCmdDataChanged:
					{
						// nCmdData1 is the ID type; OnDataChanged forwards it with reason -1 and
						// an empty ID.
						OnDataChanged(nCmdData1);
						returnValue = true;
						break;
					}

				case (int)AppCBCmdType.kAppCBCmdRefreshDomain:
					{
						// After the refresh, the "GarsaLor_Project_HasDomain" state is switched on
						// or off to match HasDomain, and is only changed when it differs.
						await CHaFacilityDomainSrv.Instance.RefreshDomain();
						if (CHaFacilityDomainSrv.Instance.HasDomain())
						{
							if (!FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain"))
							{
								FrameworkApplication.State.Activate("GarsaLor_Project_HasDomain");
							}
						}
						else
						{
							if (FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain"))
							{
								FrameworkApplication.State.Deactivate("GarsaLor_Project_HasDomain");
							}

						}
						returnValue = true;
						break;
					}

				case (int)AppCBCmdType.kAppCBCmdRefreshFacility:
					{
						await CHaFacilityDomainSrv.Instance.RefreshFacility();
						returnValue = true;
						break;
					}

				case (int)AppCBCmdType.kAppCBCmdCleanCBNode: // cleanup color coding node
					{
						returnValue = await CHaMapSelection.CleanTable(true);
						break;
					}

				case (int)AppCBCmdType.kAppCBCmdCleanCBLink: // cleanup color coding link
					{
						returnValue = await CHaMapSelection.CleanTable(false);
						break;
					}
				// nCmdData1 equal to 1 loads the node color-coding table into the selection, and
				// nCmdData2 equal to 1 loads the link table; either, both or neither may run. This
				// case and ColorMapClear leave the result false.
				case (int)AppCBCmdType.kAppCBCmdColorMap: {

						if (nCmdData1 == 1)
						{
							await CHaMapSelection.CBTable2Selection(true,
								CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoCBNode),false);
						}

						if (nCmdData2 == 1)
						{
							await CHaMapSelection.CBTable2Selection(false,
								CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoCBLink),false);
						}
						break;
					}
				case (int)AppCBCmdType.kAppCBCmdColorMapClear:
				{
					CHaMapBaseSrv.Instance.ClearEventGeometry();
					CHaMapSelection.ResetSelection();
					break;
					}

				// With nCmdData1 set to 0, nCmdData2 turns the one-click ready state off (0) or on
				// (non-zero). With nCmdData1 set to 1, the results state is set and the result
				// button images are swapped. Other nCmdData1 values do nothing.
				case (int)AppCBCmdType.kAppCBCmdOneClickStatus://  400: // OutputChanged
					if (nCmdData1 == 0) {
						if (nCmdData2 == 0) {
							FrameworkApplication.State.Deactivate("GarsaLor_OneClickRun_Ready");
						} else {
							FrameworkApplication.State.Activate("GarsaLor_OneClickRun_Ready");
						}
					}
					else if (nCmdData1 == 1)
					{
						DispatcherObject di = System.Windows.Application.Current;
						di.Dispatcher.Invoke(() => {
							if (!FrameworkApplication.State.Contains("GarsaLor_OneClickResults_Ready"))
							{
								FrameworkApplication.State.Activate("GarsaLor_OneClickResults_Ready");
							}

							// Grab the button that's associated with this command then change its image.
							// (IMPORTANT: You cannot use the command returned from the command ID obtained
							//             through the tool's parameter because it is a clone of the command
							//             stored in the Framework's state.)
							var buttonWrapper = FrameworkApplication.GetPlugInWrapper("NorvaTix_HaGUI_ButtonsStandard_OneClickResult", true);


							// nCmdData2 equal to 0 selects the plain images; any other value
							// selects the sparks images.
							if (nCmdData2 == 0)
							{
								// If there were no troubles, then just use the plain result images.
								buttonWrapper.SmallImage = new BitmapImage(new Uri("pack://application:,,,/NorvaTix.HaGUI;component/Images/OneClickResult16.png", UriKind.Absolute));
								buttonWrapper.LargeImage = new BitmapImage(new Uri("pack://application:,,,/NorvaTix.HaGUI;component/Images/OneClickResult32.png", UriKind.Absolute));
							}
							else
							{
								buttonWrapper.SmallImage = new BitmapImage(new Uri("pack://application:,,,/NorvaTix.HaGUI;component/Images/OneClickResultSparks16.png", UriKind.Absolute));
								buttonWrapper.LargeImage = new BitmapImage(new Uri("pack://application:,,,/NorvaTix.HaGUI;component/Images/OneClickResultSparks16.png", UriKind.Absolute));
							}
						});

						// we need to update the form!
						if (RunStatusAction != null)
						{
							mdlHaCallBack.RunStatusAction();
						}

					}
					break;

				case (int)AppCBCmdType.kAppCBCmdUpdateFacility:  //  4): // No used inplemented, defer to InfoWorks solution for GarsaLor Pro
					break;

				case (int)AppCBCmdType.kAppCBCmdTableChanged:
					break;

				// VCM management GUI          
				case 1001: // VCM_InitDisplay
					// The valve setup runs only when the map service exists.
					if (CHaMapSrv.Instance != null)
					{
						await mdlVCMSrv.SetVCMValve();
					}
						
					break;

				case 1002: // VCM_UpdateValveStatus
					// The first argument picks the element kind for the VCM map: 0 for valve, 1
					// for tank, 2 for pump; nCmdData1 is passed through.
					mdlVCMSrv.UpdateVCMMap(0, nCmdData1);
					break;

				case 1003: // VCM_UpdateTankStatus
					mdlVCMSrv.UpdateVCMMap(1, nCmdData1);
					break;

				case 1004: // VCM_UpdatePumpStatus
					mdlVCMSrv.UpdateVCMMap(2, nCmdData1);
					break;
				case 1005: // VCM_DiscardModification:
					CHaMapBaseSrv.Instance.ClearEventGeometry();
					CHaMapSelection.ResetSelection();
					break;

				case 1006:
				case 1007:
				case 1008:
				case 1009:
				case 1010:
					break;

				// The notification dialog opens only if its Init succeeds, and the command still
				// returns false.
				case 1011: // VCM_UpdateValveStatusEX
					// for valve, only change setting
					var frm = new frmVCMNotification();

					// for tge Hist data is needed before any VCM
					if (await frm.Init())
					{
						frm.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
					}
					break;
			}
			return returnValue;
		}

		/// <summary>
		/// Same pumping wait as AppCommand. A null vaCmdData1 faults the task at its ToString call,
		/// and the wrapper turns that into false.
		/// </summary>
		public static bool AppCommandEx(int nCmd, string vaCmdData1, string vaCmdData2)
		{
			try
			{
				var task = AppCommandExAync(nCmd, vaCmdData1, vaCmdData2);
				while (!task.Wait(100))
				{
					System.Windows.Forms.Application.DoEvents();
				}
				return task.Result;
			}
			catch (Exception)
			{
				return false;
			}

		}
		/// <summary>
		/// Forwards string commands to named services through CHaSrvMgr. Each forwarding case
		/// returns the SendCmdMsg result, or false when the manager is absent. Unlisted commands
		/// return false.
		/// </summary>
		public static async Task<bool> AppCommandExAync(int nCmd, string vaCmdData1, string vaCmdData2)
		{
			var returnValue = false;
			returnValue = false;

			string sVarData = vaCmdData1.ToString();

			switch (nCmd)
			{
				// vaCmdData1 is the target file path for the dump.
				case 100: // save and dump messages
					returnValue = DumpMessage(sVarData);
					break;
			  case 1000:
			    returnValue = true;
			    break;
				case 1001:
					returnValue = true;

					break;

				// Forwarded to "PZM Service", but the send result is not kept, so this case
				// returns false.
				case 2001:
					if (CHaSrvMgr.Instance != null)
					{
						await CHaSrvMgr.Instance.SendCmdMsg(1001, "PZM Service", sVarData,
							1);
					}
					break;
				case (int)AppCBCmdType.kAppCBCmdLiveDataFetchData: // 3000
					if (CHaSrvMgr.Instance != null)
					{
						returnValue = await CHaSrvMgr.Instance.SendCmdMsg(
							1001,
							"Live Data Service", sVarData,
							1);
					}
					break;
				case (int)AppCBCmdType.kAppCBCmdLiveDataSensorSelection: // 3001
					if (CHaSrvMgr.Instance != null)
					{
						returnValue = await CHaSrvMgr.Instance.SendCmdMsg(
						  1002,
						  "Live Data Service", sVarData,
						  1);
					}
					break;
				case (int)AppCBCmdType.kAppCBCmdLiveDataPullTimeSeries: // 3002
					if (CHaSrvMgr.Instance != null)
					{
						returnValue = await CHaSrvMgr.Instance.SendCmdMsg(
							1003,
							"Live Data Service", sVarData,
							1);
					}
					break;
				// The connection and event-manager windows take no data, so null is sent.
				case (int)AppCBCmdType.kAppCBCmdLiveDataConnectionWin: // 3003
					if (CHaSrvMgr.Instance != null)
					{
						returnValue = await CHaSrvMgr.Instance.SendCmdMsg(
						  1004,
						  "Live Data Service", null,
						  1);
					}
					break;
				case (int)AppCBCmdType.kAppCBCmdLiveDataEventManagerWin: // 3004
					if (CHaSrvMgr.Instance != null)
					{
						returnValue = await CHaSrvMgr.Instance.SendCmdMsg(
							1005,
							"Live Data Service", null,
							1);
					}
					break;
				// This case and 3005 pass the raw vaCmdData1 as an object to "Map Service".
				case (int)AppCBCmdType.kAppCBCmdGainsight: // 4000
					if (CHaSrvMgr.Instance != null)
					{
						returnValue = await CHaSrvMgr.Instance.SendCmdMsg(
							23,
							"Map Service", (object)vaCmdData1,
							1);
					}
					break;
				case (int)AppCBCmdType.kAppCBCmdLiveDataInfo360TenantWin: // 3005
					if (CHaSrvMgr.Instance != null)
					{
						returnValue = await CHaSrvMgr.Instance.SendCmdMsg(
							24,
							"Map Service", (object)vaCmdData1,
							1);
					}
					break;	
				case (int)AppCBCmdType.kAppCBCmdLiveDataInfo360SensorConfig: // 3006
					if (CHaSrvMgr.Instance != null)
					{
						returnValue = await CHaSrvMgr.Instance.SendCmdMsg(
							1006,
							"Live Data Service", sVarData,
							1);
					}
					break;
				case (int)AppCBCmdType.kAppCBCmdLiveDataInfo360Result: // 3007
					if (CHaSrvMgr.Instance != null)
					{
						returnValue = await CHaSrvMgr.Instance.SendCmdMsg(
							1007,
							"Live Data Service", sVarData,
							1);
					}
					break;

			}

			return returnValue;

		}
        public static bool ElmCommand(byte bytIsNode, string vaId, int nCmd, int nCmdData1, int nCmdData2)
        {
			// Same pumping wait as AppCommand; a fault in the task is returned as false.
			try
			{
				var task = ElmCommandAsync(bytIsNode, vaId, nCmd, nCmdData1, nCmdData2);
				while (!task.Wait(100))
				{
					System.Windows.Forms.Application.DoEvents();
				}
				return task.Result;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// While SuspendCallBack is set, every element command is acknowledged with true. bIsNode
		/// chooses between node and pipe network types in each case below.
		/// </summary>
		public static async Task<bool> ElmCommandAsync(byte bytIsNode, string vaId, int nCmd, int nCmdData1, int nCmdData2)
		{
			var bIsNode = false;
			var returnValue  = false;


			// suppress callback when re-configuring model - InfoPlugged
			if (CHaMapSrv.Instance != null)
			{
				if (CHaMapSrv.Instance.SuspendCallBack)
				{
					return true;
				}
			}


			returnValue = false;
			bIsNode = HxDll.IsHxfBool(bytIsNode);
			string sID=vaId.ToString();

			// Do something for these querry
			switch (nCmd)
			{
				// Flash reports success without checking the element exists.
				case (int)ElmCBCmdType.kElmCBCmdFlash:
					CHaCommonMapUtl.FlashElm(bIsNode, sID);
					returnValue = true;
					break;
				case (int)ElmCBCmdType.kElmCBCmdMakeCurrent:
					var elementType = bIsNode ?
						CHaBase.NetworkType.NetworkTypeNode :
						CHaBase.NetworkType.NetworkTypePipe;

					// Blocks on Result instead of awaiting; this runs inside the pumping wait of
					// ElmCommand.
					var taskResult = CHaActElm.ActivateElm(elementType, sID, true, false, true);
					returnValue = taskResult.Result;	
					break;

				 // ZoomIn and Locate differ only in the second ActivateElm argument (true versus
				 // false). Both zoom only after activation succeeds.
				 case (int)ElmCBCmdType.kElmCBCmdZoomIn:
					var elementTypeZoomIn = bIsNode ?
					  CHaBase.NetworkType.NetworkTypeNode :
					  CHaBase.NetworkType.NetworkTypePipe;
					if (await CHaActElm.ActivateElm(elementTypeZoomIn, sID, true, false, true))
					{
						CHaZoom.ZoomToActiveElm();
						returnValue = true;
					}
					break;


				 case (int)ElmCBCmdType.kElmCBCmdLocate:
					var elementType1 = bIsNode ?
					 CHaBase.NetworkType.NetworkTypeNode :
					 CHaBase.NetworkType.NetworkTypePipe;
					if (await CHaActElm.ActivateElm(elementType1, sID, false, false, true))
					{
						CHaZoom.ZoomToActiveElm();
						returnValue = true;
					}
					break;

				 case (int)ElmCBCmdType.kElmCBCmdRefreshAttribute:
					var elementType2 = bIsNode ?
						CHaBase.NetworkType.NetworkTypeNode :
						CHaBase.NetworkType.NetworkTypePipe;
					// On successful activation the document window's spreadsheet view is updated.
					if (CHaActElm.ActivateElm(elementType2, sID, false, false, true).Result)
					{
						conDocWin.Default.UpdateSpd();
						returnValue = true;
					}
					break;

				 case (int)ElmCBCmdType.kElmCBCmdRedrawGraphics:
					  // Both branches make the same call with the node flag as a literal; the
					  // result is true only if the redraw reports success.
					  if (bIsNode)
					  {
						  if(await CHaDataExchange.Instance.RedrawSingleElmFromDB(true,sID)){
							  returnValue = true;
						  }
					  }
					  else
					  {
						  if (await CHaDataExchange.Instance.RedrawSingleElmFromDB(false, sID))
						  {
							  returnValue = true;
						  }
					  }
					  break;
					case (int)ElmCBCmdType.kElmCBCmdRemoveGraphics:
						returnValue = await CHaMapEditNetwork.Instance.ElmCmdRemove(bIsNode, sID);
						break;

				// Highlight and unhighlight are accepted but do nothing and return false.
				case (int)ElmCBCmdType.kElmCBCmdHighlight:
					break;

				case (int)ElmCBCmdType.kElmCBCmdUnhighlight:
					break;
			}
			return returnValue;
		}
		/// <summary>
		/// Pumping wait like the others, but without a catch; the inner lambda traps its own
		/// exceptions and returns false instead.
		/// </summary>
		public static bool ChangeID(byte bytIsNode, string vaId, string vaNewId)
		{
			var task = ChangeIDAync(bytIsNode, vaId, vaNewId);
			while (!task.Wait(100))
			{
				System.Windows.Forms.Application.DoEvents();
			}
			return task.Result;
		}
		/// <summary>
		/// Renames a map feature on the ArcGIS Pro worker thread via QueuedTask.Run. It returns
		/// false for an empty old or new ID, a missing focus map, or an unknown element; otherwise
		/// it renames in the document window and saves the project edits.
		/// </summary>
		public static async Task<bool> ChangeIDAync(byte bytIsNode, string vaId, string vaNewId)
		{
			var returnValue=false;
			return await QueuedTask.Run(async () => {
				try
				{
					returnValue = false;


					var bIsNode = HxDll.IsHxfBool(bytIsNode);
					var sOldID = vaId.ToString();
					var sNewID = vaNewId.ToString();

					if (sOldID.Length < 1 || sNewID.Length < 1)
					{
						return returnValue;
					}

					var aoFocusMap = CHaMapSrv.Instance.GetAoFocusMap();
					if (aoFocusMap == null)
					{
						return returnValue;
					}

					RowCursor pFeatureCursor = null;

					var elType = bIsNode ?
					CHaBase.NetworkType.NetworkTypeNode :
					CHaBase.NetworkType.NetworkTypePipe;

					var pFeature = await CHaMapSelection.SelectElementByID(aoFocusMap, elType, sOldID, false, false);

					if (pFeature == null) {
						return returnValue;
					}

					// The new ID is written into field index 2 of the found feature and then
					// stored.
					pFeature[2] = sNewID;

					pFeature.Store();

					if (pFeatureCursor != null)
					{
						pFeatureCursor.Dispose();
					}
					pFeatureCursor = null;


					// The document window is renamed only after the feature store succeeds, and
					// before the edits are saved.
					conDocWin.Default.ChangeID(ref bIsNode, ref sOldID, ref sNewID);

					await Project.Current.SaveEditsAsync();

					returnValue = true;


				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.ToString());
				}
				return returnValue;
			});
		}

		/// <summary>
		/// Reason 4 is dropped. Other reasons are forwarded with the ID decoded from ANSI.
		/// </summary>
		public static void NotifyDataChange(int nIDType, int nReason,IntPtr vaId)
		{
			if (nReason == 4) { return; }
			string sID = Marshal.PtrToStringAnsi(vaId);
			conDocWin.Default.OnDataChanged(nIDType,nReason,sID);
		}
		/// <param name="pSize">Caller's responsibility to allocate the enough size for the buffer </param>
		public static bool AddOnQueryRegKey(IntPtr vaModule, IntPtr vaRegKey, IntPtr pSize)
		{
			bool bRet = false;
			string moduleName = Marshal.PtrToStringAnsi(vaModule);

			string regName = "";
			bRet = false;
			switch (moduleName)
			{
				case "Allocator":
					regName = "GarsaLor Demand Allocator";
					bRet = true;
					break;
				case "Protector":
					regName = "GarsaLor Protector";
					bRet = true;
					break;
			}

			if (bRet)
			{
				// Because the length passed is regName.Length + 1, the size check in WriteAnsiString
				// always passes, so the buffer must hold the name plus its terminator.
				WriteAnsiString(regName, vaRegKey,regName.Length + 1);
			}
			return bRet;
		}

		/// <summary>
		/// Maps a module name to a service name and help file. Unknown modules do nothing. The
		/// return value is true in every case.
		/// </summary>
		public static bool ExcuteAddOnCmd(string vaModule, int nCmdIdx, string vaCmdData)
		{

			// keep the tool window in memory
			string svc = vaModule.ToString();

			// vaCmdData don't have used for now.
			string help = "";
			string svcName = "";
			switch (svc) {
				case "Allocator":
					svcName = "Allocator Service";
					help = "Infodmdallctr.chm";
					break;
				case "Protector":
					svcName = "Protector Service";
					help = "InfoProtector.chm";
					break;
				case "NetVIEW":
					svcName = "NetView Service";
					help = "NetView.chm";
					break;
				case "DemandAnalyst":
					svcName = "GarsaLor DMA Service";
					help = "DemandAnalyst.chm";
					break;
				case "UDF":
					svcName = "UDF Service";
					help = "UDF.chm";
					break;

			}

			if (svcName.Length > 0) {
				// Index 0 sends command 1 to the add-on service with zeroed in-out values. Index 1
				// opens the module's help file. Other indices do nothing.
				if (nCmdIdx == 0) {
					CHaAddOnSrv addOn = CHaSrvMgr.Instance.GetAddOnSrv(svcName);
					if (addOn != null) {

						// NV GarsaLor version use cmd 1 and 2 
						int nData = 0;
						double rData = 0;
						string vaData = "";
						object addInObj = null;

						addOn.AddOnCmd(1, ref nData, ref vaData, ref rData, ref addInObj);
					}
				} else {
					// no cmd is right now 
					if (nCmdIdx == 1 && help.Length > 0) {
						// The help path is the system help directory, then "\Help\", then the file
						// name, opened as a context-topic request.
						help = HxDll.GetSysStr((int)faceUIModule.eSysStrIndex.kHaHelpDir) + @"\Help\" + help;
						HxDll.Hx_RunHelpEx(IntPtr.Zero, help, (int)faceUIModule.HelpCmd.kHelpCtxTopic, 0);
					}
				
				}
			}
			return true;
		}

		/// <summary>
		/// Pumping wait like AppCommand, without a catch; RealizeXngAsyc handles its own errors.
		/// </summary>
		public static bool RealizeXng(byte bytUpdateNode, byte bytUpdateLink, int iXngReason)
		{
			var task = RealizeXngAsyc(bytUpdateNode, bytUpdateLink, iXngReason);
			while (!task.Wait(100))
			{
				System.Windows.Forms.Application.DoEvents();
			}
			return task.Result;
		}
		/// <summary>
		/// Applies host data exchange to node and link tables on the ArcGIS Pro worker thread and
		/// saves edits. For auto or manual updates it then resets table joins and refreshes the
		/// map. Any exception is reported as a Data Exchange prompt and returns false.
		/// </summary>
		public static async Task<bool> RealizeXngAsyc(byte bytUpdateNode, byte bytUpdateLink, int iXngReason)
		{
			bool bUpdateNode;
			bool bUpdateLink;
			GlobalEnum.XngReason nXngReason;
			int nElmType;

			var returnValue = false;

			try
			{
				nXngReason = (GlobalEnum.XngReason)iXngReason;

				bUpdateNode = HxDll.IsHxfBool(bytUpdateNode);
				bUpdateLink = HxDll.IsHxfBool(bytUpdateLink);
				returnValue = false;

				// -1 means all element tables; the value is not changed later, so the reset below
				// takes the nElmType == -1 branch.
				nElmType = -1;

				await QueuedTask.Run(async () => {
					//   nElmType <=0, all tables updated

					if (bUpdateNode)
					{
						await CHaDataExchange.Instance.RealizeXngNode(113, nXngReason, nElmType);
					}

					if (bUpdateLink)
					{
						await CHaDataExchange.Instance.RealizeXngLink(112, nXngReason, false);
					}

					await Project.Current.SaveEditsAsync();

					return;
				});
		        // bReset is set only by a full ResetTableJoin, which also covers links and so
		        // skips the separate link reset.
		        bool bReset = false;
		        //  A simple update of XNG Id should not use UpdateTableJoin
				if (nXngReason == GlobalEnum.XngReason.kAutoUpdate || nXngReason ==  GlobalEnum.XngReason.kManualUpdate)
				{
					if (bUpdateNode)
					{
						// Worked trace with nElmType at -1: node updates run ResetTableJoinEx(0,
						// false), and because bReset stays false, link updates run
						// ResetTableJoinEx(5, false).
						if (nElmType > -1 & nElmType <= 4)
						{
							CHaFeatureTblSrv.ResetTableJoinEx(nElmType, false);
						  
						}
						else if (nElmType > 4)
						{
							await CHaFeatureTblSrv.ResetTableJoin(false,false);
							bReset = true;
						}
						else if (nElmType == -1)
						{
							 CHaFeatureTblSrv.ResetTableJoinEx(0, false);
						    
						}
					}

					if (bUpdateLink && !bReset)
					{
						  CHaFeatureTblSrv.ResetTableJoinEx(5, false);
					}
				}

				// The map is refreshed for every reason, not only auto or manual updates.
				await CHaCommonMapUtl.RefreshMap();

				returnValue = true;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Data Exchange: " + ex.ToString(), CHaMsgInfo.MsgType.kMCPrompt,
					CHaMsgInfo.MsgPlace.kMsgContentAndMsgbox);
			}
			return returnValue;
		}

		/// <summary>
		/// GIS Map Zoom Callback
		/// Zoom Point
		/// </summary>
		public static void ZoomPoint(double rX, double rY, double rRadius)
		{

		}
		/// <param name="byteBuffer"> 0= no; OtherWise Yes</param>
		public static void ZoomBox(double rX1, double rY1, double rX2, double rY2, bool byteBuffer)
		{
			try {
			  
				var bBuff = byteBuffer;


				CHaZoom.ZoomToBox(rX1, rY1, rX2, rY2, bBuff,true);
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.kMCPrompt,
					CHaMsgInfo.MsgPlace.kMsgContentAndMsgbox);
			}
		}

		/// <summary>
		/// Some cheaper way to implement this
		///  Extent x0  (1)
		///  extent y0  (2)
		///  extent x1  (3)
		///  extent y1  (4)
		///  Element//Last Select Element (5)(
		///  (6) long value SpatialReferernce
		///  
		/// Element Info is separated by Tab
		/// </summary>
		public static bool MapGetVar(int nDataType, ref int nData, ref double rData, System.IntPtr vaData, int vaDataLen)
		{


			bool returnValue = false;

			switch (nDataType)
			{

				// GetSelectElmInfo returns true without filling the builder, so when vaDataLen is
				// at least 1 just a terminating zero byte is written.
				case (int)EMAppCBDataType.kAppCBDataElementInfo:
					StringBuilder strElmInfo = new StringBuilder(200);
					returnValue = GetSelectElmInfo(ref nData, strElmInfo);
						WriteAnsiString(strElmInfo.ToString(), vaData, vaDataLen);
					break;

				// nData is passed as the element type whose layer supplies the spatial reference.
				// The call blocks on Result without pumping messages.
				case (int)EMAppCBDataType.kMapVarSpatialReference:
					using (var task = GetMapSpatialReferenceString(nData, vaData, vaDataLen))
					{
						returnValue = (task.Result);
					}
					break;
			
			}
			return returnValue;
		}

		/// <summary>
		/// Looks up the layer for the element type in the focus map and writes its spatial
		/// reference WKT into the host buffer. A missing layer or blank WKT returns false.
		/// </summary>
		private static async Task<bool> GetMapSpatialReferenceString(int nElmType, IntPtr vaData, int vaDataLen)
		{
			var aoMap = CHaMapBaseSrv.Instance.GetAoFocusMap();
			var pLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(aoMap, nElmType);
			if (pLayer == null)
			{
				return false;
			}

			// ConfigureAwait(false) lets the continuation resume off the captured context, which
			// MapGetVar is blocking on with Result; without it that wait could deadlock.
			var spatialReferenceString = await QueuedTask.Run(() => pLayer.GetSpatialReference().Wkt).ConfigureAwait(false);
			if (string.IsNullOrWhiteSpace(spatialReferenceString))
			{
				return false;
			}

			WriteAnsiString(spatialReferenceString, vaData, vaDataLen);

			return true;
		}

		private static bool GetSelectElmInfo(ref int nData, StringBuilder vaData)
		{
		  return true;
		}


		private static void WriteAnsiString(string s, IntPtr ptrUnManaged, int ptrlen)
		{
			// Strings that do not fit in the buffer with their terminator are dropped silently
			// rather than cut short. Example: a 10-character ID writes 11 bytes, so it needs a
			// ptrlen of at least 11.
			if (ptrlen <= s.Length)
			{
				return;
			}
			// The string is converted to ANSI in unmanaged memory, s.Length bytes are copied into
			// buf, and buf is copied to the caller; the HGlobal copy is freed afterwards.
			IntPtr ptrManaged = Marshal.StringToHGlobalAnsi(s);
			// The extra byte stays zero, giving the caller its terminator.
			byte[] buf = new byte[s.Length + 1];
			Marshal.Copy(ptrManaged, buf, 0, s.Length);
			Marshal.Copy(buf, 0, ptrUnManaged, buf.Length);

			Marshal.FreeHGlobal(ptrManaged);
		}
		/// <summary>
		/// Uses reason -1 and an empty ID to mark a change reported by ID type alone.
		/// </summary>
		public static void OnDataChanged(int nIDType)
		{
			conDocWin.Default.OnDataChanged(nIDType, -1, "");
		}

		/// <summary>
		/// Writes the message text box contents between a timestamped header and a footer to sFile,
		/// creating or overwriting it, then clears the box. Returns false only when there is no
		/// text box; file errors propagate to the AppCommandEx wrapper, which returns false.
		/// </summary>
		private static bool DumpMessage(string sFile)
		{
			var returnType = false;

			returnType = false;
			var txt = (TextBox)CMsgSrv.Instance.MsgTextBox;
			if (txt == null)
			{
				return returnType;
			}

			string strDateTime = DateTime.Now.ToString();

			StreamWriter sw = new StreamWriter(new FileStream(sFile, FileMode.Create, FileAccess.Write));
			sw.WriteLine("*** Model Message Dump @ " + strDateTime + " ***");
			sw.WriteLine(txt.Text);
			sw.WriteLine("******************************************************************");



			if (sw != null)
			{
				sw.Close();
			}
			// The box is cleared only after the file is written and closed, so a failed write
			// leaves the messages in place.
			txt.Text = "";
			returnType = true;
			return returnType;
		}
	}


}
