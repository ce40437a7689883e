/*
 * Builds and fills the VCM DBF tables under the project's Module\VCM folder, renders valve-bearing
 * junctions or valves by UDFTYPE, highlights listed elements on the map, and assesses how close
 * point features lie to pipes and model nodes. Table filling follows one pattern: open an
 * XDBTable, optionally empty it, blank one HnRecord, walk a RowCursor, and append when a feature's
 * ID is found in a lookup table. Handles are then Reset and cursors disposed in finally blocks.
 * The proximity assessment is a chain of steps, each gated on the previous one, that pass results
 * through NEAR_ and HX_ fields on the point layer.
 */
using System;
using Microsoft.VisualBasic;
using ArcGIS.Core.Data.DDL;
using System.Threading.Tasks;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.Raster;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Geometry;
using System.Windows.Forms;
using Obvebex.DataAccess;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using Obvebex.Common;
using Obvebex.Common.ProUI;
using ZentaRio.HaMapSrv.Properties;
using static ZentaRio.Common.HxDll;
using Obvebex.HaSrvReg;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZentaRio.HaServices;

namespace ZentaRio.HaMapSrv
{
	/// <summary>
	/// Has only static members; all state lives in the opened tables, the map layers and
	/// CHaMapSrv.Instance.
	/// </summary>
	internal sealed class mdlVCMSrv
	{
		/// VCM Initialization
		/// 
		public static bool CreateVCMTables()
		{
			// Each of the five definitions sets m_nTotalFields and m_nReservedFields to the number
			// of Add3 calls that follow it (10, 2, 3, 2, 2), so keep them equal when adding or
			// removing a field. Only the result of the last CreateDBFTable call, for V_LIST, is
			// returned, so a failure on an earlier table does not change the return value.
			HnTableInfo oTableInfo;
			oTableInfo = new HnTableInfo();
			oTableInfo.m_nTotalFields = 10;
			oTableInfo.m_nReservedFields = 10;
			oTableInfo.m_nAssocTable = (int)DBConst.HnAssocdEleTableType.HnPipe;
			oTableInfo.m_bUniqueID = false;
			oTableInfo.m_sName = "V_PIPE";
			oTableInfo.m_sTitle = "VCM Pipe";
			oTableInfo.Add3("ID", "ID", DBConst.XDBFieldType.XDB_CHARACTER, 32, 0, "", -1, false, "", -1, 0, "Pipe's ID", -1);
			oTableInfo.Add3("SEQ", "SEQ", DBConst.XDBFieldType.XDB_NUMERIC, 4, 0, 0.ToString(), -1, false, "", -1, 0, "", -1);
			oTableInfo.Add3("FROM", "From", DBConst.XDBFieldType.XDB_CHARACTER, 32, 0, "", -1, false, "", -1, 0, "", -1);
			oTableInfo.Add3("TO", "To", DBConst.XDBFieldType.XDB_CHARACTER, 32, 0, "", -1, false, "", -1, 0, "", -1);
			oTableInfo.Add3("SPLIT_ID", "ID", DBConst.XDBFieldType.XDB_CHARACTER, 32, 0, "", -1, false, "", -1, 0, "", -1);
			oTableInfo.Add3("DIAMETER", "Diameter", DBConst.XDBFieldType.XDB_DOUBLE, 20, 9, "", -1, false, "", -1, 0, "", -1);
			oTableInfo.Add3("LENGTH", "Length", DBConst.XDBFieldType.XDB_DOUBLE, 20, 9, "", -1, false, "", -1, 0, "", -1);
			oTableInfo.Add3("ROUGHNESS", "Roughness", DBConst.XDBFieldType.XDB_DOUBLE, 20, 9, "", -1, false, "", -1, 0, "", -1);
			oTableInfo.Add3("FROM_ELV", "From Elevation", DBConst.XDBFieldType.XDB_DOUBLE, 20, 9, "", -1, false, "", -1, 0, "", -1);
			oTableInfo.Add3("TO_ELV", "To Elevation", DBConst.XDBFieldType.XDB_DOUBLE, 20, 9, "", -1, false, "", -1, 0, "", -1);
			CHaXDBSrv.Instance.CreateDBFTable(oTableInfo, CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "V_PIPE");

			// CLOSE_V, V_HYD and V_LIST share a two-field layout, a 32-character ID followed by a
			// numeric field, which matches how the populate methods write field 1 and field 2.
			oTableInfo = new HnTableInfo();
			oTableInfo.m_nTotalFields = 2;
			oTableInfo.m_nReservedFields = 2;
			oTableInfo.m_nAssocTable = (int)DBConst.HnAssocdEleTableType.HnPipe;
			oTableInfo.m_bUniqueID = false;
			oTableInfo.m_sName = "CLOSE_V";
			oTableInfo.m_sTitle = "Closable Vavle";
			oTableInfo.Add3("ID", "ID", DBConst.XDBFieldType.XDB_CHARACTER, 32, 0, "", -1, false, "", -1, 0, "Valve's ID", -1);
			oTableInfo.Add3("TYPE", "Type", DBConst.XDBFieldType.XDB_NUMERIC, 4, 0, 0.ToString(), -1, false, "", -1, 0, "", -1);
			CHaXDBSrv.Instance.CreateDBFTable(oTableInfo, CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "CLOSE_V");

			oTableInfo = new HnTableInfo();
			oTableInfo.m_nTotalFields = 3;
			oTableInfo.m_nReservedFields = 3;
			oTableInfo.m_nAssocTable = (int)DBConst.HnAssocdEleTableType.HnPipe;
			oTableInfo.m_bUniqueID = false;
			oTableInfo.m_sName = "ASSESS_V";
			oTableInfo.m_sTitle = "Assessing Vavle";
			oTableInfo.Add3("ID", "ID", DBConst.XDBFieldType.XDB_CHARACTER, 32, 0, "", -1, false, "", -1, 0, "Valve's ID", -1);
			oTableInfo.Add3("TYPE", "Type", DBConst.XDBFieldType.XDB_NUMERIC, 4, 0, 0.ToString(), -1, false, "", -1, 0, "", -1);
			// FLAG is the only logical field, which is why ASSESS_V needs three field slots
			// instead of two.
			oTableInfo.Add3("FLAG", "Flag", DBConst.XDBFieldType.XDB_LOGICAL, 1, 0, "", -1, false, "", -1, 0, "", -1);
			CHaXDBSrv.Instance.CreateDBFTable(oTableInfo, CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "ASSESS_V");

			oTableInfo = new HnTableInfo();
			oTableInfo.m_nTotalFields = 2;
			oTableInfo.m_nReservedFields = 2;
			oTableInfo.m_nAssocTable = (int)DBConst.HnAssocdEleTableType.HnPipe;
			oTableInfo.m_bUniqueID = false;
			oTableInfo.m_sName = "V_HYD";
			oTableInfo.m_sTitle = "VCM Hydrant";
			oTableInfo.Add3("ID", "ID", DBConst.XDBFieldType.XDB_CHARACTER, 32, 0, "", -1, false, "", -1, 0, "Hydrant's ID", -1);
			// Count is wider than the TYPE fields (11 instead of 4); PopulateVCMHydrantDataToTable
			// increments field 2 of its target table, which fits this layout.
			oTableInfo.Add3("Count", "Count", DBConst.XDBFieldType.XDB_NUMERIC, 11, 0, 0.ToString(), -1, false, "", -1, 0, "", -1);
			CHaXDBSrv.Instance.CreateDBFTable(oTableInfo, CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "V_HYD");

			oTableInfo = new HnTableInfo();
			oTableInfo.m_nTotalFields = 2;
			oTableInfo.m_nReservedFields = 2;
			oTableInfo.m_nAssocTable = (int)DBConst.HnAssocdEleTableType.HnPipe;
			oTableInfo.m_bUniqueID = false;
			oTableInfo.m_sName = "V_LIST";
			oTableInfo.m_sTitle = "VCM Pipe List";
			oTableInfo.Add3("ID", "ID", DBConst.XDBFieldType.XDB_CHARACTER, 32, 0, "", -1, false, "", -1, 0, "Pipe's ID", -1);
			oTableInfo.Add3("TYPE", "Type", DBConst.XDBFieldType.XDB_NUMERIC, 4, 0, 0.ToString(), -1, false, "", -1, 0, "", -1);
			return CHaXDBSrv.Instance.CreateDBFTable(oTableInfo, CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "V_LIST");
		}

		/// Set VCM Valve Symbol
		/// 
		/// <paramname="bJunctionSymbol">
		/// True: single symbol for valves on junction
		/// False: Graduated color for valves on pipe end
		/// </paramname>
		/// <paramname="sClosableVavleSS">
		/// Symbol for ClosableVavles
		/// </paramname>
		/// <paramname="sAssessingValveSS">
		/// Symbol for Assessing valves
		/// </paramname>
		public static void SetVCMValveSymbol(bool bJunctionSymbol, string sClosableVavleSS, string sAssessingValveSS)
		{
			// Returns silently when there is no application or focus map; only a missing layer is
			// reported to the user.
			var pHaApp = CHaMapSrv.Instance.AoApp;
			if (pHaApp == null)
			{
				return;
			}
			var pMap = pHaApp.FocusMap;
			if (pMap == null)
			{
				return;
			}
			CIMColor colorBlack = CIMColor.CreateRGBColor(0.0, 0.0, 0.0, 100.0);
			FeatureLayer pFeatLayer;
			// bJunctionSymbol selects which layer receives the renderer: the junction layer,
			// looked up by node type, or the valve layer, looked up by link type. The same choice
			// later picks SetJunctionValveSymbol or SetSystemValveSymbol.
			if (bJunctionSymbol)
			{
				pFeatLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, (short)HnNodeType.HnNTJunction, "");
			}
			else
			{
				pFeatLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, (short)HnLinkType.HnLTValve, "");
			}
			if (pFeatLayer == null)
			{
				CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_VALVE_LAYER, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.InformationCenter);
				return;
			}

			// Builds a black character marker, then sets its polygon symbol's first layer (a
			// stroke) to zero width and its second layer (a fill) to black, so the glyph draws as
			// a solid black shape without an outline. The casts rely on the factory returning
			// those two layer kinds in that order.
			CIMCharacterMarker characterMarker = SymbolFactory.Instance.ConstructMarker(65, "ESRI AMFM Water", "Regular", 14, colorBlack) as CIMCharacterMarker;
			CIMPolygonSymbol markerSymbol2 = characterMarker.Symbol;
			CIMSolidStroke oLayer0St = markerSymbol2.SymbolLayers[0] as CIMSolidStroke;
			oLayer0St.Width = 0;
			markerSymbol2.SymbolLayers[0] = oLayer0St;
			CIMSolidFill oLayer1F = markerSymbol2.SymbolLayers[1] as CIMSolidFill;
			oLayer1F.Color = colorBlack;
			markerSymbol2.SymbolLayers[1] = oLayer1F;
			CIMPointSymbol pointMarkerSym = SymbolFactory.Instance.ConstructPointSymbol(characterMarker);

			bool b;
			// The closable-valve selection set is loaded first. The assessing set is loaded only
			// when its ID differs ignoring case, so "set1" and "SET1" count as one set and are
			// loaded once. Each failure posts its own error to the Information Center.
			b = PopulateVCMNodeData(pFeatLayer, sClosableVavleSS, 2);
			if (b == true)
			{
				if (sClosableVavleSS.ToUpper() != sAssessingValveSS.ToUpper())
				{
					b = PopulateVCMNodeData(pFeatLayer, sAssessingValveSS, 2);
				}
				if (b == false)
				{
					CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOAD_ASSESSING_VALVE, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.InformationCenter);
				}
			}
			else
			{
				CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOAD_CLOSABLE_VALVE, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.InformationCenter);
			}

			// The closable set is populated again after the assessing one, and only this last
			// result decides whether a renderer is applied; on false the layer keeps its current
			// renderer.
			b = PopulateVCMNodeData(pFeatLayer, sClosableVavleSS, 2);
			if (b == true)
			{
				if (bJunctionSymbol)
				{
					// The renderer methods are async void, so this method goes on to refresh the
					// contents view without waiting for the renderer to be set on the queued
					// thread.
					SetJunctionValveSymbol(pFeatLayer, pointMarkerSym);
				}
				else
				{
					SetSystemValveSymbol(pFeatLayer, pointMarkerSym);
				}
			}
			pHaApp.RefreshContentsView(0);
		}

		/// Set symbol and caption for junction on which valves are located
		/// 
		/// <paramname="pGeoFeatureLayer"> Junction feature layer </paramname>
		/// <paramname="pValveSymbol"> Vavle symbol </paramname>
		private static async void SetJunctionValveSymbol(FeatureLayer pGeoFeatureLayer, CIMSymbol pValveSymbol)
		{
			// Renders the layer by Junction.UDFTYPE: the value "0" gets the service's default
			// junction symbol labelled "Junction", and "2" gets pValveSymbol labelled "System
			// Valve". UseDefaultSymbol is false, so features with any other UDFTYPE value draw no
			// symbol. The default symbol is fetched before QueuedTask.Run; the renderer is built
			// and set on the queued thread.
			var service = CHaMapSrv.Instance;
			if (service == null)
			{
				return;
			}
			CIMSymbol pJunctionSymbol = service.DefaultSymbol((int)HnNodeType.HnNTJunction);
			await QueuedTask.Run(() =>
			{
				CIMUniqueValueRenderer pUVR = new CIMUniqueValueRenderer();
				string[] pFld = { "Junction.UDFTYPE" };
				pUVR.Fields = pFld;

				List<CIMUniqueValueClass> pUnqValClsList = new List<CIMUniqueValueClass>();

				List<CIMUniqueValue> pUnqValList = new List<CIMUniqueValue>();
				var pUnqValue = new CIMUniqueValue();
				pUnqValue.FieldValues = new string[] { "0" };
				pUnqValList.Add(pUnqValue);

				CIMUniqueValueClass pUnqValClsJunction = new CIMUniqueValueClass { Values = pUnqValList.ToArray(), Label = "Junction", Visible = true, Editable = true, Symbol = new CIMSymbolReference { Symbol = pJunctionSymbol } };
				pUnqValClsList.Add(pUnqValClsJunction);

				List<CIMUniqueValue> pUnqValList2 = new List<CIMUniqueValue>();
				var pUnqValue2 = new CIMUniqueValue();
				pUnqValue2.FieldValues = new string[] { "2" };
				pUnqValList2.Add(pUnqValue2);

				CIMUniqueValueClass pUnqValClsValveOnPipe = new CIMUniqueValueClass { Values = pUnqValList2.ToArray(), Label = "System Valve", Visible = true, Editable = true, Symbol = new CIMSymbolReference { Symbol = pValveSymbol } };
				pUnqValClsList.Add(pUnqValClsValveOnPipe);

				CIMUniqueValueGroup pUnqValGroup = new CIMUniqueValueGroup();
				pUnqValGroup.Heading = "";
				pUnqValGroup.Classes = pUnqValClsList.ToArray();

				pUVR.Groups = new[] { pUnqValGroup };
				pUVR.UseDefaultSymbol = false;
				pGeoFeatureLayer.SetRenderer(pUVR);
				return;
			});
		}

		/// Set symbol and caption for junction on which valves/hydrant are located
		/// 
		/// <paramname="pGeoFeatureLayer"> Junction feature layer </paramname>
		/// <paramname="pHydrantSymbol">Hydrant symbol</paramname>
		/// <paramname="pValveSymbol"> Vavle symbol </paramname>
		private static async void SetJunctionHydrantValveSymbol(FeatureLayer pGeoFeatureLayer, CIMSymbol pHydrantSymbol, CIMSymbol pValveSymbol)
		{
			// Builds the same two-class Junction.UDFTYPE renderer as SetJunctionValveSymbol: "0"
			// draws the default junction symbol, "2" draws pValveSymbol, and other values draw
			// nothing.
			var service = CHaMapSrv.Instance;
			if (service == null)
			{
				return;
			}
			CIMSymbol pJunctionSymbol = service.DefaultSymbol((int)HnNodeType.HnNTJunction);
			await QueuedTask.Run(() =>
			{
				CIMUniqueValueRenderer pUVR = new CIMUniqueValueRenderer();
				string[] pFld = { "Junction.UDFTYPE" };
				pUVR.Fields = pFld;

				List<CIMUniqueValueClass> pUnqValClsList = new List<CIMUniqueValueClass>();

				List<CIMUniqueValue> pUnqValList = new List<CIMUniqueValue>();
				var pUnqValue = new CIMUniqueValue();
				pUnqValue.FieldValues = new string[] { "0" };
				pUnqValList.Add(pUnqValue);

				CIMUniqueValueClass pUnqValClsJunction = new CIMUniqueValueClass { Values = pUnqValList.ToArray(), Label = "Junction", Visible = true, Editable = true, Symbol = new CIMSymbolReference { Symbol = pJunctionSymbol } };
				pUnqValClsList.Add(pUnqValClsJunction);

				List<CIMUniqueValue> pUnqValList2 = new List<CIMUniqueValue>();
				var pUnqValue2 = new CIMUniqueValue();
				pUnqValue2.FieldValues = new string[] { "2" };
				pUnqValList2.Add(pUnqValue2);

				CIMUniqueValueClass pUnqValClsValveOnPipe = new CIMUniqueValueClass { Values = pUnqValList2.ToArray(), Label = "System Valve", Visible = true, Editable = true, Symbol = new CIMSymbolReference { Symbol = pValveSymbol } };
				pUnqValClsList.Add(pUnqValClsValveOnPipe);

				CIMUniqueValueGroup pUnqValGroup = new CIMUniqueValueGroup();
				pUnqValGroup.Heading = "";
				pUnqValGroup.Classes = pUnqValClsList.ToArray();

				pUVR.Groups = new[] { pUnqValGroup };
				pUVR.UseDefaultSymbol = false;
				pGeoFeatureLayer.SetRenderer(pUVR);
				return;
			});
		}

		/// Set symbol and caption for system valves on the valve layer
		/// 
		/// <paramname="pGeoFeatureLayer"> Valve feature layer </paramname>
		/// <paramname="pValveSymbol"> Vavle symbol </paramname>
		private static async void SetSystemValveSymbol(FeatureLayer pGeoFeatureLayer, CIMSymbol pValveSymbol)
		{
			// Uses the same pattern on the valve layer's Valve.UDFTYPE field: "0" keeps the
			// default valve symbol under "Control Valve", and "2" gets pValveSymbol as "System
			// Valve". The local named pJunctionSymbol holds the default symbol for the valve link
			// type.
			var service = CHaMapSrv.Instance;
			if (service == null)
			{
				return;
			}
			CIMSymbol pJunctionSymbol = service.DefaultSymbol((int)HnLinkType.HnLTValve);
			await QueuedTask.Run(() =>
			{
				CIMUniqueValueRenderer pUVR = new CIMUniqueValueRenderer();
				string[] pFld = { "Valve.UDFTYPE" };
				pUVR.Fields = pFld;

				List<CIMUniqueValueClass> pUnqValClsList = new List<CIMUniqueValueClass>();

				List<CIMUniqueValue> pUnqValList = new List<CIMUniqueValue>();
				var pUnqValue = new CIMUniqueValue();
				pUnqValue.FieldValues = new string[] { "0" };
				pUnqValList.Add(pUnqValue);

				CIMUniqueValueClass pUnqValClsJunction = new CIMUniqueValueClass { Values = pUnqValList.ToArray(), Label = "Control Valve", Visible = true, Editable = true, Symbol = new CIMSymbolReference { Symbol = pJunctionSymbol } };
				pUnqValClsList.Add(pUnqValClsJunction);

				List<CIMUniqueValue> pUnqValList2 = new List<CIMUniqueValue>();
				var pUnqValue2 = new CIMUniqueValue();
				pUnqValue2.FieldValues = new string[] { "2" };
				pUnqValList2.Add(pUnqValue2);

				CIMUniqueValueClass pUnqValClsValveOnPipe = new CIMUniqueValueClass { Values = pUnqValList2.ToArray(), Label = "System Valve", Visible = true, Editable = true, Symbol = new CIMSymbolReference { Symbol = pValveSymbol } };
				pUnqValClsList.Add(pUnqValClsValveOnPipe);

				CIMUniqueValueGroup pUnqValGroup = new CIMUniqueValueGroup();
				pUnqValGroup.Heading = "";
				pUnqValGroup.Classes = pUnqValClsList.ToArray();

				pUVR.Groups = new[] { pUnqValGroup };
				pUVR.UseDefaultSymbol = false;
				pGeoFeatureLayer.SetRenderer(pUVR);
				return;
			});
		}

		/// <summary>
		/// Returns false without reading its arguments, so callers such as SetVCMValveSymbol take
		/// their failure branch.
		/// </summary>
		public static bool PopulateVCMNodeData(FeatureLayer pJunctionFeatureLayer, string sSelSetID, int nType, bool bResetValue = true)
		{
			return false;
		}

		/// Create VCM valves
		/// 
		/// <paramname="pJunctionFeatureLayer"> Junction feature layer </paramname>
		/// <paramname="sSelSetID"> Selection ID </paramname>
		/// <paramname="nType"> HNWType </paramname>
		/// <paramname="sTable"> VCM table </paramname>
		/// <paramname="bResetValue"> Reset value flag </paramname>
		/// <returns>Return true if success.</returns>
		public async static Task<bool> PopulateVCMNodeDataToTable(FeatureLayer pJunctionFeatureLayer, string sSelSetID, long nType, string sTable, bool bResetValue = true)
		{
			// Requires a non-empty selection set ID. The set's ANODE table under <project
			// DB>\SELECT\<id> is the membership list that each layer feature is tested against.
			if (sSelSetID.Length < 1)
			{
				return false;
			}
			var sProjectPath = CHaPrjSrv.GetPrjDBPath();
			var oTable = CHaXDBSrv.Instance.OpenTable(sProjectPath + @"\SELECT\" + sSelSetID + @"\ANODE", -999, -999);
			if (oTable == null)
			{
				return false;
			}
			RowCursor pFeatureCursor = null;
			XDBTable oTableValve = null;
			try
			{
				oTableValve = CHaXDBSrv.Instance.OpenTable(sTable, -999, -999);
				if (oTableValve == null)
				{
					return false;
				}
				// With bResetValue true the target is emptied first, so the new records replace
				// its contents. With false, records are appended after the existing ones, and an
				// ID already present gets a second record.
				if (bResetValue == true)
				{
					oTableValve.Zap(1, 0);
				}
				// One HnRecord is blanked against the target table's layout and reused for every
				// append; only fields 1 and 2 are overwritten each time.
				HnRecord oRec = new HnRecord();
				oTableValve.BlankRecord(oRec);
				var pFeatureClass = await CHaLayerSrv.GetFeatureClass(pJunctionFeatureLayer);
				// The search has no filter, so every feature in the class is read. The cursor is
				// advanced once before the loop, and Current becomes null past the last row, which
				// ends the loop.
				pFeatureCursor = pFeatureClass.Search(null, false);
				pFeatureCursor.MoveNext();
				var pFeature = (Feature)pFeatureCursor.Current;
				while (pFeature != null)
				{
					// Field index 2 of the feature is taken as the element ID, and the feature is
					// written only when RecSeek finds that ID in ANODE. Example: features J1, J2
					// and J3, with only J2 in the selection, give one record (J2, nType).
					string sElemID = Convert.ToString(pFeature[2]);
					if (oTable.RecSeek(sElemID, 1) == true)
					{
						oRec.Item(1).Value = sElemID;
						oRec.Item(2).Value = nType;
						oTableValve.AppendRecord(oRec);
					}
					pFeatureCursor.MoveNext();
					pFeature = (Feature)pFeatureCursor.Current;
				}
				return true;
			}
			finally
			{
				// oTable cannot be null here because the method returns before the try when it
				// fails to open; the other handles are checked because the try can exit before
				// they are set.
				oTable.Reset();
				oTable = null;
				if (oTableValve != null)
				{
					oTableValve.Reset();
				}
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
			}
		}

		/// Populate data to VCM Valve Table
		/// 
		/// <paramname="pFeatureCursor"> RowCursor </paramname>
		/// <paramname="nValveIDFld"> Valve ID field </paramname>
		/// <paramname="nPipeIDFldIndex"> Pipe ID field </paramname>
		/// <paramname="nType"> HnNodeType/HnLinkType </paramname>
		/// <paramname="sTable"> VCM table name </paramname>
		/// <paramname="bResetValue"> Reset value flag </paramname>
		/// <returns></returns>
		public static bool PopulateGISValveToTable(RowCursor pFeatureCursor, int nValveIDFld, int nPipeIDFldIndex, int nType, string sTable, bool bResetValue)
		{
			// Writes one record per cursor feature whose pipe ID exists in V_PIPE. The caller owns
			// the cursor: it is read to the end here but not disposed. A null cursor skips the
			// loop and still returns true, after the optional Zap.
			bool returnValue = false;
			var sProjectPath = CHaPrjSrv.GetPrjDBPath();
			XDBTable oTable = null;
			XDBTable oTablePipe = null;
			try
			{
				oTable = CHaXDBSrv.Instance.OpenTable(sTable, -999, -999);
				if (oTable == null)
				{
					return returnValue;
				}
				if (bResetValue == true)
				{
					oTable.Zap(1, 0);
				}
				// V_PIPE is opened from a fixed project path whatever sTable is, and it serves
				// only as the lookup for pipe IDs.
				oTablePipe = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\V_PIPE", -999, -999);
				if (oTablePipe == null)
				{
					return returnValue;
				}

				HnRecord oRecord = new HnRecord();
				oTable.BlankRecord(oRecord);
				Feature pFeature = null;
				if (pFeatureCursor != null)
				{
					pFeatureCursor.MoveNext();
					pFeature = (Feature)pFeatureCursor.Current;
				}
				while (pFeature != null)
				{
					// The valve's own ID is stored, but the lookup uses the pipe ID read from
					// nPipeIDFldIndex; the local named sValveID holds that pipe ID. Both fields
					// are cast straight to string, so they must hold text.
					string sElemID = (string)pFeature[nValveIDFld]; // The first field is element ID.
					string sValveID = (string)pFeature[nPipeIDFldIndex]; // The second field is ID on which valves are located.
					if (oTablePipe.RecSeek(sValveID, 1) == true)
					{
						oRecord.Item(1).Value = sElemID;
						oRecord.Item(2).Value = nType;
						oTable.AppendRecord(oRecord);
					}
					pFeatureCursor.MoveNext();
					pFeature = (Feature)pFeatureCursor.Current;
				}
				// The method reaches true only after every feature has been read; an early exit on
				// a missing table returns the initial false.
				returnValue = true;
			}
			finally
			{
				if (oTable != null)
				{
					oTable.Reset();
				}
				if (oTablePipe != null)
				{
					oTablePipe.Reset();
				}
			}
			return returnValue;
		}

		/// Populate hydrant counts per pipe to VCM table
		/// 
		/// <paramname="sLayer"> Hydrant layer </paramname>
		/// <paramname="sPipeIDField"> Pipe ID field </paramname>
		/// <paramname="nType"> HnNodeType/HnLinkType </paramname>
		/// <paramname="sTable"> VCM table name </paramname>
		/// <paramname="bResetValue"> Reset value flag </paramname>
		/// <returns></returns>
		public static async Task<bool> PopulateVCMHydrantDataToTable(string sLayer, string sPipeIDField, long nType, string sTable, bool bResetValue = true)
		{
			// Counts features per pipe ID into sTable: the first feature for a pipe appends (ID,
			// 1), and each later one increments field 2. Example: rows that reference P1, P2 and
			// P1 yield P1 = 2 and P2 = 1.
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return false;
			}
			// The layer is found by name together with the pipe layer type constant; a miss is
			// shown in a message box that includes the layer name.
			int nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, (int)DBConst.HnLayerType.LAYER_PIPE, "");
			if (nIndex < 0)
			{
				CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_LAYER + sLayer + "'.", CHaMsgInfo.MsgType.WRN, CHaMsgInfo.MsgPlace.MsgBox);
				return false;
			}

			var pFeatLayer = (FeatureLayer)pMap.Layers[nIndex];
			if (pFeatLayer == null)
			{
				return false;
			}
			FeatureClass pFeatClass = await CHaLayerSrv.GetFeatureClass(pFeatLayer);
			// An empty feature class returns false before the table is touched, which also ensures
			// the first cursor row used by FindField below is not null.
			if (pFeatClass.GetCount() < 1)
			{
				return false;
			}
			XDBTable oTable = null;
			RowCursor pFeatureCursor = null;
			try
			{
				oTable = CHaXDBSrv.Instance.OpenTable(sTable, -999, -999);
				if (oTable == null)
				{
					return false;
				}
				// The table is emptied on every call, independent of bResetValue, so counts always
				// start from zero.
				oTable.Zap(1, 0);
				HnRecord pRec = new HnRecord();
				oTable.BlankRecord(pRec);
				pFeatureCursor = pFeatClass.Search(null, false);
				pFeatureCursor.MoveNext();
				Feature pFeature = (Feature)pFeatureCursor.Current;
				// The field index is resolved once from the first feature and reused for every row
				// of the same class.
				int nPipeIDFld = pFeature.FindField(sPipeIDField);
				if (nPipeIDFld < 0)
				{
					CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_PIPE_ID_FIELD1, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.InformationCenter);
					return false;
				}
				HnField pFld = new HnField();
				string sID;
				while (pFeature != null)
				{
					sID = Convert.ToString(pFeature[nPipeIDFld]);
					// RecSeek locates the existing record for the pipe, and FetchField and
					// UpdateField then read and rewrite its field 2.
					if (oTable.RecSeek(sID, 1) == true)
					{
						if (oTable.FetchField(2, pFld) == true)
						{
							// pFld.ToInt32 gives the current count; adding 1 and writing field 2
							// back keeps the running tally.
							pFld.Value = pFld.ToInt32 + 1;
							oTable.UpdateField(2, pFld);
						}
					}
					else
					{
						pRec.Item(1).Value = sID;
						pRec.Item(2).Value = 1;
						oTable.AppendRecord(pRec);
					}
					pFeatureCursor.MoveNext();
					pFeature = (Feature)pFeatureCursor.Current;
				}
				return true;
			}
			finally
			{
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
				if (oTable != null)
				{
					oTable.Reset();
				}
				oTable = null;
			}
		}

		/// Assess VCM Valve
		/// 
		/// <returns></returns>
		public static async Task<bool> SetVCMValve()
		{
			// Opens the VCM valves dialog modally, owned by the attribute browser form. When Init
			// with the current renderer fails, no dialog is shown and the method returns false.
			var windowObj = new CHaWinAPI();
			var frm = new frmVCMValves();
			if (!(await frm.Init(CHaMapSrv.Instance.SrvRenderer)))
			{
				return false;
			}
			frm.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
			return true;
		}

		/// Update VCM Map
		/// 
		/// <paramname="nVCMElmType"> HnLinkType </paramname>
		/// <paramname="nHighlightColor"> Color number </paramname>
		public async static void UpdateVCMMap(int nVCMElmType, int nHighlightColor)
		{
			// Nothing happens when the map service or its renderer is missing.
			if (CHaMapSrv.Instance == null || CHaMapSrv.Instance.SrvRenderer == null)
			{
				return;
			}
			var pRenderer = CHaMapSrv.Instance.SrvRenderer;
			string sTable;
			// Element types 0 and 2 read the valve list table; every other type reads the pipe
			// table.
			if (nVCMElmType == 0 || nVCMElmType == 2)
			{
				sTable = CHaXDBSrv.Instance.GetTablePath((int)DBConst.HnTableType.HnValveVCM); // V_LIST
			}
			else
			{
				sTable = CHaXDBSrv.Instance.GetTablePath((int)DBConst.HnTableType.HnPipeVCM); // V_PIPE
			}

			// When the renderer's valve option is positive, or the type is 2, only model features
			// are highlighted: no GIS class is passed, and the fixed value 65535 replaces
			// nHighlightColor.
			if (pRenderer.m_nVCMValveOption > 0 || nVCMElmType == 2)
			{
				await ColorCodeVCMData(nVCMElmType, sTable, null, "", 65535, false);
			}
			else
			{
				FeatureClass pGISFtrCls = null;
				string sIDField = "";
				// Type 0 highlights the configured GIS valve layer through its configured ID
				// field, and type 1 highlights the VCMPIPE shapefile through SP_P_ID. Either type
				// also stores the colour on the renderer as the point or line highlighting colour.
				// Any other type passes a null class, so only the model pass runs.
				if (nVCMElmType == 0)
				{
					pGISFtrCls = await GetVCMValveLayer(pRenderer.m_sVCMValveLayer);
					sIDField = pRenderer.m_sVCMValveIDField;
					if (pRenderer != null)
					{
						pRenderer.m_nPointHighlightingColor = nHighlightColor;
					}
				}
				else if (nVCMElmType == 1)
				{
					// Pipe layer
					pGISFtrCls = (FeatureClass)await CHaCommonMapUtl.GetITable(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "VCMPIPE", "Shapefile Feature Class", true);
					sIDField = "SP_P_ID";
					if (pRenderer != null)
					{
						pRenderer.m_nLineHighlightingColor = nHighlightColor;
					}
				}
				await ColorCodeVCMData(nVCMElmType, sTable, pGISFtrCls, sIDField, nHighlightColor, false);
			}
		}

		/// Color code VCM Data from Table
		/// 
		/// <paramname="nVCMElmType"> HnElementType </paramname>
		/// <paramname="sTable"> VCM table </paramname>
		/// <paramname="pGISFeatureClass">GIS feature class </paramname>
		/// <paramname="sIDField"> ID Field</paramname>
		/// <paramname="nHighlightColor">Color</paramname>
		/// <paramname="bReset">Reset</paramname>
		/// <returns></returns>
		public async static Task<bool> ColorCodeVCMData(int nVCMElmType, string sTable, FeatureClass pGISFeatureClass, string sIDField, int nHighlightColor, bool bReset)
		{
			// Works in two passes. First, model features of the element types chosen by
			// nVCMElmType get an event graphic in the highlight colour when their field-2 ID is in
			// the table. Then, when a GIS class is given and the type is not 2, each table record
			// with a positive field 2 is matched to GIS features by sIDField. Exceptions are
			// posted to the Information Center and give false.
			XDBTable oTable = null;
			HnField oFld = new HnField();
			string sID;
			int i;
			RowCursor pFeatureCursor = null;
			RowCursor pGISFeatureCursor = null;
			int nElmType;

			bool returnValue = false;
			try
			{
				// Display mode
				var pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
				{
					return returnValue;
				}

				oTable = CHaXDBSrv.Instance.OpenTable(sTable, -999, -999);
				if (oTable == null)
				{
					return returnValue;
				}
				// A table with no records ends with true and nothing drawn.
				if (Convert.ToInt32(oTable.RecCount()) < 1)
				{
					return true;
				}
				HnField pFldX = new HnField();
				HnField pFldY = new HnField();
				await QueuedTask.Run(async () =>
				{
					FeatureClass pFeatureClass;
					Feature pFeature;
					// i runs over model element types 0 to 5. nVCMElmType 0 uses types 0, 1 and 2;
					// type 1 uses 5; type 2 uses 3 and 4. Any other nVCMElmType draws nothing in
					// this pass.
					for (i = 0; i <= 5; i++)
					{
						if ((nVCMElmType == 0 && (i == 0 || i == 1 || i == 2)) || ((nVCMElmType == 1 && i == 5) || (nVCMElmType == 2 && (i == 3 || i == 4))))
						{
							pFeatureClass = await CHaModelSrv.Instance.GetFeatureClassByElmType(pMap, i);
							pFeatureCursor = pFeatureClass.Search(null, false);
							pFeatureCursor.MoveNext();
							pFeature = (Feature)pFeatureCursor.Current;
							// Each chosen type draws with a copy of its default symbol that is
							// recoloured to nHighlightColor.
							var pSym = await CHaRenderer.CopySymbol(CHaSrvRendererBase.Instance.DefaultSymbol(i));
							pSym.SetColor(CHaRenderer.GetCIMColor2(nHighlightColor));
							while (pFeature != null)
							{
								sID = (string)pFeature[2];
								if (oTable.RecSeek(sID, 1) == true)
								{
									await CHaMapBaseSrv.Instance.AddEventGeometry(pFeature.GetShape(), pSym);
								}
								pFeatureCursor.MoveNext();
								pFeature = (Feature)pFeatureCursor.Current;
							}

							// The per-type cursor is disposed and cleared inside the loop; the
							// finally block only handles one left open by an exception.
							if (pFeatureCursor != null)
							{
								pFeatureCursor.Dispose();
							}
							pFeatureCursor = null;
						}
					}
					return;
				});

				// For display selected element
				if (pGISFeatureClass == null || nVCMElmType == 2)
				{
					return true;
				}

				// RecTop positions on the first record, and RecSkip moves on until it returns
				// false, so each record is visited once. Records whose field 2 is 0 or negative
				// are passed over.
				if (oTable.RecTop(1) == true)
				{
					await QueuedTask.Run(async () =>
					{
						Feature pFeature;
						do
						{
							if (oTable.FetchField(2, oFld) == true)
							{
								nElmType = Convert.ToInt32(oFld.Value);
								if (nElmType > 0)
								{
									oTable.FetchField(1, oFld);
									sID = CHaStrHandle.StrTrim(oFld.Value);
									// The ID is trimmed and its single quotes are doubled for the
									// SQL literal; for example, the ID A'1 produces the clause
									// <field>='A''1'.
									pGISFeatureCursor = await CHaMapSelection.SearchFeatures(pGISFeatureClass, sIDField + "='" + sID.Replace("'", "''") + "'", "", true);
									if (pGISFeatureCursor != null)
									{
										// Only the first matching GIS feature is drawn, and its
										// cursor is disposed before the next record is read.
										pGISFeatureCursor.MoveNext();
										pFeature = (Feature)pGISFeatureCursor.Current;
										if (pFeature != null)
										{
											if (nVCMElmType == 0 && nElmType == 2)
											{
												await CHaMapSrv.Instance.AddEventGeometry(pFeature.GetShape(), null);
											}
											else
											{
												await CHaMapSrv.Instance.AddEventGeometry(pFeature.GetShape(), null);
											}
										}
										pGISFeatureCursor.Dispose();
										pGISFeatureCursor = null;
									}
								}
							}
						}
						while (oTable.RecSkip(1, 1) == true);
						return;
					});
				}
				returnValue = true;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.InformationCenter, MsgBoxStyle.Information);
			}
			finally
			{
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
				if (oTable != null)
				{
					oTable.Reset();
				}
			}
			return returnValue;
		}



		/// Get VCM valve layer
		/// 
		/// <paramname="sLayer">Layer name to the valve</paramname>
		/// <returns>Feature class</returns>
		private async static Task<FeatureClass> GetVCMValveLayer(string sLayer)
		{
			// Returns null for an empty layer name, a missing focus map, or a layer not found by
			// name with the valve link type.
			FeatureClass returnValue = null;
			if (sLayer.Length < 1)
			{
				return returnValue;
			}
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return returnValue;
			}
			int nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, (int)DBConst.HnPipeLinkType.HnLTValve, "");
			if (nIndex < 0)
			{
				return returnValue;
			}
			returnValue = await CHaLayerSrv.GetFeatureClass((FeatureLayer)pMap.Layers[nIndex]);
			return returnValue;
		}






		/// Assess closest VCM Hydrant or Valve
		/// 
		/// 
		/// <paramname="sLayerName"> KeyMain layer name </paramname>
		/// <paramname="oVCMInfo">Renderer info for GV_RND_VCM_VAL_ON flag </paramname>
		/// <returns> If success =true, else =false </returns>
		/// 
		public static async Task<bool> VCMAssessProximityToNode(String sLayerName, CHaSrvRenderer oVCMInfo)
		{
			// Steps run in a fixed order, each only if the one before returned true: drop old
			// result fields, add the HX_ fields, run Near to pipes, copy the pipe distance, match
			// the nearest model nodes with their pipe counts, then report suspect valves. The
			// first false ends the chain and is returned.
			bool returnValue = false;
			FeatureLayer pPntFeatLayer = null;
			if (MapView.Active == null || MapView.Active.Map == null)
			{
				return returnValue;
			}
			Map pMap = MapView.Active.Map;
			// Only a point layer with this name is accepted; anything else returns false.
			var layer = await CHaLayerSrv.GetMapLayerByName(pMap, sLayerName, esriGeometryType.esriGeometryPoint);
			pPntFeatLayer = layer as FeatureLayer;
			if (pPntFeatLayer == null)
			{
				return returnValue;
			}
			FeatureClass pPntFeatCls = await QueuedTask.Run(async () =>
			{
				var pFeatClass = await CHaLayerSrv.GetFeatureClass(pPntFeatLayer);
				if (pFeatClass == null)
					return null;
				// For a file-system datastore the layer name gets ".shp" appended inside the
				// queued lambda. Because that lambda is awaited first, every later step uses the
				// extended name; for example, "Valves" becomes "Valves.shp".
				if (pFeatClass.GetDatastore() is FileSystemDatastore)
				{
					if (!sLayerName.EndsWith(".shp"))
					{
						sLayerName = sLayerName + ".shp";
					}
				}
				return pFeatClass;
			});
			var pPipeFeatCls = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, (int)HnLinkType.HnLTPipe, ""));

			/* Define parameters */
			double minSearchDist = Hx_GetSysDouble((int)GlobalEnum.EMSystemVarType.kSVMinSearchDist) == 0 ? 1 : Hx_GetSysDouble((int)GlobalEnum.EMSystemVarType.kSVMinSearchDist);
			// minSearchDist falls back to 1 when the system value is 0, so 0 gives 1 and 2.5 stays
			// 2.5. maxSearchDist bounds the Near search, and minSearchDist bounds node matching
			// and the final review.
			double maxSearchDist = oVCMInfo.m_rVCMSearchDist; // maximum search distance (meter)
			var sIDField = oVCMInfo.m_sVCMValveIDField;
			returnValue = await ClearPreviousResults(sLayerName);
			if (returnValue)
				returnValue = await AddAssociationFields(sLayerName);
			if (returnValue)
				returnValue = await FindNearestPipes(pMap, pPntFeatCls, pPipeFeatCls, sLayerName, maxSearchDist);
			if (returnValue)
				returnValue = await UpdateConnectivityFields(pPntFeatCls, pPipeFeatCls);
			if (returnValue)
				returnValue = await CalculateConnectedNodeDistance(pPntFeatCls, sIDField, minSearchDist, maxSearchDist);
			if (returnValue)
				returnValue = await ConnectivityReview(pPntFeatCls, sIDField, minSearchDist);

			return returnValue;
		}

		/// <summary>
		/// Deletes the six result fields so a rerun starts from the layer's own attributes. Any
		/// exception is shown in a message box and stops the chain with false.
		/// </summary>
		private static async Task<bool> ClearPreviousResults(string sLayerName)
		{
			try
			{
				await CHaProGeoDBSrv.DeleteField(sLayerName, "NEAR_FID");
				await CHaProGeoDBSrv.DeleteField(sLayerName, "NEAR_DIST");
				await CHaProGeoDBSrv.DeleteField(sLayerName, "HX_DIST2PI");
				await CHaProGeoDBSrv.DeleteField(sLayerName, "HX_NEARND");
				await CHaProGeoDBSrv.DeleteField(sLayerName, "HX_DIST2ND");
				await CHaProGeoDBSrv.DeleteField(sLayerName, "HX_PIPECNT");
				return true;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Clear previous results failed: \r\n" + ex.Message, CHaMsgInfo.MsgType.WRN, nPlacementType: CHaMsgInfo.MsgPlace.MsgBox);
				return false;
			}
		}

		/// <summary>
		/// Adds the four HX_ fields in order and stops at the first failure; NEAR_FID and NEAR_DIST
		/// are not added here because the Near step produces them. HX_NEARND is text of length 32,
		/// the same width as the IDs in the VCM tables.
		/// </summary>
		private static async Task<bool> AddAssociationFields(string sLayerName)
		{
			bool result = false;
			try
			{
				result = await CHaProGeoDBSrv.AddField(sLayerName, "HX_DIST2PI", "DOUBLE", "", "", "10");
				if (result)
					result = await CHaProGeoDBSrv.AddField(sLayerName, "HX_NEARND", "TEXT", "", "", "32");
				if (result)
					result = await CHaProGeoDBSrv.AddField(sLayerName, "HX_DIST2ND", "DOUBLE", "", "", "10");
				if (result)
					result = await CHaProGeoDBSrv.AddField(sLayerName, "HX_PIPECNT", "LONG", "", "", "10");
				return result;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Connectivity review process failed: \r\n" + ex.Message, CHaMsgInfo.MsgType.WRN, nPlacementType: CHaMsgInfo.MsgPlace.MsgBox);
				return result;
			}
		}

		private static async Task<bool> FindNearestPipes(Map pMap, FeatureClass pPntFeatCls, FeatureClass pPipeFeatCls, string sLayerFullPath, double rMaxDist)
		{
			bool result = false;
			try
			{
				// Validate input classes
				if (pPntFeatCls == null || pPipeFeatCls == null)
					return result;
				// Near runs against the Pipe class in the project's Map.gdb, and the class
				// arguments serve only the null check. Distances use the current map unit, and the
				// output dictionary maps the Near result fields to same-named fields on the point
				// layer.
				string sToLyrFullPath = CHaPrjSrv.GetPrjDBPath() + @"\Map\Map.gdb\Pipe";
				string sUnit = CHaMapExtent.GetMapUnit();
				IDictionary<string, string> output = new Dictionary<string, string>()
				{
					{"NEAR_FID","NEAR_FID"},
					{"NEAR_DIST","NEAR_DIST"}
				};
				result = await CHaSpatialAnalysis.Near(sLayerFullPath, sToLyrFullPath, rMaxDist, sUnit, output);
				return result;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Failed to find nearest pipes : \r\n" + ex.Message, CHaMsgInfo.MsgType.WRN, nPlacementType: CHaMsgInfo.MsgPlace.MsgBox);
				return result;
			}
		}

		private static async Task<bool> UpdateConnectivityFields(FeatureClass pPntFeatCls, FeatureClass pPipeFeatCls)
		{
			bool result = false;
			try
			{
				// Requires the model pipe layer in the active map; without it the method returns
				// false.
				FeatureLayer pPipeFeatLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(MapView.Active.Map, (int)HnLinkType.HnLTPipe, "") as FeatureLayer;
				if (pPipeFeatLayer == null)
					return false;
				List<NearElemMapping> nearMappings = new List<NearElemMapping>();
				result = await QueuedTask.Run(() =>
				{
					QueryFilter pTblQryFilter = new QueryFilter();
					// Rows whose NEAR_FID is -1 had no pipe within the search distance and are
					// skipped.
					pTblQryFilter.WhereClause = "NEAR_FID <> -1";
					RowCursor pTblRowCursor = pPntFeatCls.Search(pTblQryFilter, false);
					while (pTblRowCursor.MoveNext())
					{
						Feature pPntRow = pTblRowCursor.Current as Feature;
						double dist = Convert.ToDouble(pPntRow["NEAR_DIST"]);
						long pipeFID = Convert.ToInt64(pPntRow["NEAR_FID"]);
						// Update [HX_DIST2PI]
						QueryFilter pTblQryFilter2 = new QueryFilter();
						// The pipe is looked up by ObjectID. HX_DIST2PI is written from NEAR_DIST
						// only when that pipe exists in pPipeFeatCls, and each row is stored on
						// its own through the non-recycling cursor.
						pTblQryFilter2.ObjectIDs = new List<long>() { pipeFID };
						RowCursor pTblFeaCursor2 = pPipeFeatCls.Search(pTblQryFilter2, true);
						if (pTblFeaCursor2.MoveNext())
						{
							var pipeRow = pTblFeaCursor2.Current;
							pPntRow["HX_DIST2PI"] = dist;
							pPntRow.Store();
						}
					}
					if (pTblRowCursor != null)
						pTblRowCursor.Dispose();
					pTblRowCursor = null;
					return true;
				});
				return result;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Failed to update connectivity fields: \r\n" + ex.Message, CHaMsgInfo.MsgType.WRN, nPlacementType: CHaMsgInfo.MsgPlace.MsgBox);
				return result;
			}
		}

		private static async Task<bool> CalculateConnectedNodeDistance(FeatureClass pPntFeatCls, string sIDField, double rMinDist, double rMaxDist)
		{
			bool result = false;
			XDBTable oLinkTable = null;
			try
			{
				// Assign matching boundary
				double rMinConnDist = rMinDist;
				// The matching distance is capped at the search distance: for example, min 5 and
				// max 3 uses 3 and posts a warning. Only points already closer than this to a pipe
				// are considered, and the number is formatted with the invariant culture so 0.5
				// stays "0.5" in the where clause.
				if (rMinDist > rMaxDist)
				{
					rMinConnDist = rMaxDist;
					CMsgSrv.SysMsg("Minimum connectivity distance is greater than search distance. The value is changed equal to search distance temporarily. ", CHaMsgInfo.MsgType.WRN, CHaMsgInfo.MsgPlace.InformationCenter, MsgBoxStyle.Information, sForceTitle: "GarsaLor Pro");
				}
				var pSP = MapView.Active.Map.SpatialReference;
				QueryFilter pQryFilter = new QueryFilter();
				pQryFilter.WhereClause = "NEAR_FID <> -1 AND NEAR_DIST < " + rMinConnDist.ToString(System.Globalization.CultureInfo.InvariantCulture);
				List<NearElemMapping?> nearMappings = new List<NearElemMapping?>();
				IList<string> modelElemList = new List<string>();
				IDictionary<string, int> pipeCountMapping = new Dictionary<string, int>();
				result = await QueuedTask.Run(async () =>
				{
					// Find the closest model node for each VCM element within the connectivity distance
					RowCursor pTblRowCursor = pPntFeatCls.Search(pQryFilter, false);
					while (pTblRowCursor.MoveNext())
					{
						Feature pPntRow = pTblRowCursor.Current as Feature;
						if (pPntRow[sIDField] == null)
							continue;
						string sPntElemID = pPntRow[sIDField].ToString();
						Geometry pPntGeom = pPntRow.GetShape();
						if (pSP != null)
							pPntGeom = CHaGeometry.Project(pPntGeom, pSP);
						// Each point is projected to the map's spatial reference and buffered by
						// the matching distance. Model element types 0 to 4 are then searched for
						// features contained in the buffer, and the closest across all types is
						// kept by the distance GetClosestFeature returns; the winner's MOID is
						// recorded. If any of those layers is missing, the lambda returns false.
						Geometry pBuffer = await CHaCommonMapUtl.GetBuffer(pPntGeom, rMinConnDist);
						double rClosestDist = double.MaxValue;
						string sClosestID = string.Empty;
						for (int nElmType = 0; nElmType <= 4; nElmType++)
						{
							FeatureLayer pElemLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(MapView.Active.Map, nElmType, "") as FeatureLayer;
							if (pElemLayer == null)
								return false;
							FeatureClass pElemFeatCls = await CHaLayerSrv.GetFeatureClass(pElemLayer);
							RowCursor pElemCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pElemFeatCls, pBuffer, SpatialRelationship.Contains, false, "", false, 3);
							if (pElemCursor != null)
							{
								double rDist = 0;
								Feature pClosest = CHaMapSelection.GetClosestFeature(pElemCursor, pPntGeom, out rDist);
								if (pClosest != null && rDist >= 0 && rDist < rClosestDist)
								{
									rClosestDist = rDist;
									sClosestID = pClosest["MOID"].ToString();
								}
								pElemCursor.Dispose();
								pElemCursor = null;
								pElemFeatCls.Dispose();
							}
						}
						if (rClosestDist < double.MaxValue && !string.IsNullOrEmpty(sClosestID))
						{
							nearMappings.Add(new NearElemMapping { VCMElemID = sPntElemID, Distance = rClosestDist, ModelElemInfo = new ModelElementInfo { MOID = sClosestID } });
							modelElemList.Add(sClosestID);
							// -1 is a placeholder that the pipe count replaces after the queued
							// pass. Several points can match the same node, so modelElemList may
							// repeat an MOID, and its count is then queried again with the same
							// result.
							pipeCountMapping[sClosestID] = -1;
						}
					}
					if (pTblRowCursor != null)
						pTblRowCursor.Dispose();
					pTblRowCursor = null;
					return true;
				});
				// Count pipes connected to each matched model element.
				oLinkTable = CHaXDBSrv.Instance.OpenTableEx((int)DBConst.HnTableType.HnPipeTable);
				if (oLinkTable == null)
					return result;
				foreach (var elem in modelElemList)
				{
					// Counts pipe-table records whose FROM or TO field holds the node MOID, using
					// the table's .or. expression syntax. The count becomes HX_PIPECNT for every
					// point matched to that node.
					string sCond = $"FROM = '{elem} ' .or. TO = '{elem} '";
					var recSet = new HnRecSet();
					var nCount = oLinkTable.Query(sCond, "ID", recSet, 1, true);
					pipeCountMapping[elem] = nCount;
				}
				result = await QueuedTask.Run(() =>
				{
					// Validate QT
					int nNAIndex = pPntFeatCls.GetDefinition().FindField("HX_NEARND");
					int nDIndex = pPntFeatCls.GetDefinition().FindField("HX_DIST2ND");
					int nPCIndex = pPntFeatCls.GetDefinition().FindField("HX_PIPECNT");
					if (nNAIndex < 0 || nDIndex < 0 || nPCIndex < 0)
						return false;
					if (nearMappings.Count == 0)
						return false;
					// Read VCM elements in memory
					RowCursor pTblRowCursor = pPntFeatCls.Search(pQryFilter, false);
					while (pTblRowCursor.MoveNext())
					{
						Feature pPntRow = pTblRowCursor.Current as Feature;
						if (pPntRow[sIDField] != null)
						{
							string sPntElemID = pPntRow[sIDField].ToString();
							// nearMappings holds nullable structs, so List.Find returns null when
							// nothing matches. A match writes the node MOID, the distance to it,
							// and the node's pipe count, or 0 when the MOID has no count entry.
							var find = nearMappings.Find(m => m.Value.VCMElemID.Equals(sPntElemID));
							if (find != null)
							{
								// Assign CONN_NODE
								pPntRow[nNAIndex] = find.Value.ModelElemInfo.MOID;
								// Update distance
								pPntRow[nDIndex] = find.Value.Distance;
								// Update VCM field [HX_PIPECNT]
								pPntRow[nPCIndex] = pipeCountMapping.ContainsKey(find.Value.ModelElemInfo.MOID) ? pipeCountMapping[find.Value.ModelElemInfo.MOID] : 0;
								pPntRow.Store();
							}
						}
					}
					if (pTblRowCursor != null)
						pTblRowCursor.Dispose();
					pTblRowCursor = null;
					return true;
				});
				result = true;
				return result;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Unable to calculate connectivity nodes: \r\n" + ex.Message, CHaMsgInfo.MsgType.WRN, nPlacementType: CHaMsgInfo.MsgPlace.MsgBox);
				return result;
			}
			finally
			{
				// The pipe table is reset whether the method returns normally or after an
				// exception.
				if (oLinkTable != null)
					oLinkTable.Reset();
				oLinkTable = null;
			}
		}

		/// <summary>
		/// Reports points whose matched node has more than two connected pipes and lies closer than
		/// rMinSearchDist, excluding a distance of 0. Example with rMinSearchDist 1: a valve 0.4
		/// from a node with 3 pipes is listed, while one at distance 0 or with 2 pipes is not. A
		/// null class or a non-positive distance returns false before any query.
		/// </summary>
		private static async Task<bool> ConnectivityReview(FeatureClass pPntFeatCls, string sIDField, double rMinSearchDist)
		{
			bool result = false;
			if (pPntFeatCls == null)
				return result;
			if (rMinSearchDist <= 0)
				return result;
			QueryFilter pQryFilter = new QueryFilter();
			pQryFilter.WhereClause = "HX_PIPECNT > 2 AND HX_DIST2ND < " + rMinSearchDist.ToString(System.Globalization.CultureInfo.InvariantCulture);
			IList<string> matchValves = new List<string>();
			await QueuedTask.Run(() =>
			{
				var cursor = pPntFeatCls.Search(pQryFilter, false);
				while (cursor.MoveNext())
				{
					Feature pFeature = cursor.Current as Feature;
					if (pFeature["HX_PIPECNT"] != null && pFeature["HX_DIST2ND"] != null && pFeature[sIDField] != null)
					{
						string sID = pFeature[sIDField].ToString();

						// The where clause already bounds HX_DIST2ND from above; this check also
						// drops rows whose distance is 0 or less.
						if (Convert.ToDouble(pFeature["HX_DIST2ND"]) > 0 && Convert.ToDouble(pFeature["HX_DIST2ND"]) < rMinSearchDist)
						{
							matchValves.Add(sID);
						}
					}
				}
			});
			// The count message is posted even when it is 0; the matching IDs follow as one
			// comma-joined message.
			CMsgSrv.SysMsg(matchValves.Count.ToString() + " possibly invalid valve location: ", CHaMsgInfo.MsgType.ERR, nPlacementType: CHaMsgInfo.MsgPlace.InformationCenter);
			if (matchValves.Count > 0)
			{
				StringBuilder pMsgSb = new StringBuilder();
				pMsgSb.Append(String.Join(",", matchValves));
				CMsgSrv.SysMsg(pMsgSb.ToString(), CHaMsgInfo.MsgType.ERR, nPlacementType: CHaMsgInfo.MsgPlace.InformationCenter);
			}
			result = true;
			return result;
		}


		/// <summary>
		/// Carries the MOID of the model element matched to a point.
		/// </summary>
		private struct ModelElementInfo
		{
			public string MOID;
		}

		/// <summary>
		/// Represents one matched point: its value from sIDField, the nearest model element, and
		/// the distance to it. It is stored as Nullable&lt;NearElemMapping&gt; so that lookups can
		/// return null.
		/// </summary>
		private struct NearElemMapping
		{
			public string VCMElemID;
			public ModelElementInfo ModelElemInfo;
			public double Distance;
		}
	}
}
