/*
 * Builds grey character-marker symbols for hydrants and valves and applies them to the matching
 * UDF layers of the focus map. For each requested kind, it either sets a simple renderer or loads
 * a selection set through PopulateUDFNodeData and passes the symbol to a kind-specific setter.
 * Missing layers or sets are reported in message boxes while a progress bar steps toward 100. When
 * both kinds use junction symbology, the separate setters are skipped and one combined call draws
 * both symbols at the end.
 */
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using ZentaRio.HaMapSrv;
using NorvaTix.HaUDFSrv.Properties;
using Microsoft.VisualBasic;

namespace NorvaTix.HaUDFSrv
{
	public partial class mdlHaUDFSrv
	{
		public enum UDFElmType
		{
			UDFTypeValve,
			UDFTypeHydrant,
			UDFTypeBlowoff,
			UDFTypePipe
		}

		/// <summary>
		/// 0xF is 1|2|4|8, the valve, hydrant, blowoff and pipe bits; emitter 6 is 2|4 and node 7
		/// is 1|2|4.
		/// </summary>
		public enum UDFNetworkType
		{
			UDFNetworkTypeValve = 1,
			UDFNetworkTypeHydrant = 2,
			UDFNetworkTypeBlowoff = 4,
			UDFNetworkTypeEmitter = 6,
			UDFNetworkTypeNode = 7,
			UDFNetworkTypePipe = 8,
			UDFNetworkTypeAll = 0xF
		}

		/// <summary>
		/// Pairs a UDF element id with a model element and the distance between them.
		/// </summary>
		private struct NearElemMapping
		{
			public string UDFElemID;

			public ModelElementInfo ModelElemInfo;

			public double Distance;
		}

		private struct ModelElementInfo
		{
			public long ObjectID;

			public string MOID;
		}

		public static async Task SetSymbologyValveHydrant(bool bSetHydrantSymbol = true, bool bSetValveSymbol = true)
		{
			Map pFocusMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pFocusMap == null)
			{
				return;
			}
			CIMColor pGreyColor = ColorFactory.Instance.GreyRGB;
			CIMCharacterMarker pHydrantMarker = SymbolFactory.Instance.ConstructMarker(215, "ESRI Default Marker", "Regular", 16, pGreyColor) as CIMCharacterMarker;
			CIMPolygonSymbol pHydrantPolygon = pHydrantMarker.Symbol;
			// A stroke width of 0 and a grey fill make the glyph render as a solid grey shape with
			// no outline.
			CIMSolidStroke pHydrantStroke = pHydrantPolygon.SymbolLayers[0] as CIMSolidStroke;
			pHydrantStroke.Width = 0.0;
			pHydrantPolygon.SymbolLayers[0] = pHydrantStroke;
			CIMSolidFill pHydrantFill = pHydrantPolygon.SymbolLayers[1] as CIMSolidFill;
			pHydrantFill.Color = pGreyColor;
			pHydrantPolygon.SymbolLayers[1] = pHydrantFill;
			CIMPointSymbol pHydrantSymbol = SymbolFactory.Instance.ConstructPointSymbol(pHydrantMarker);
			FeatureLayer pUDFLayer = null;
			CHaUDFInfo oUDFInfo = GetUDFInfo();
			// Returning before InitProBar means no progress bar is left open on these exits.
			if (oUDFInfo == null)
			{
				return;
			}
			CHaProgressBarSrv.Instance.InitProBar("Setting Hydrant/Valve Symbol...", 0, 100, 0, 0, 100, null, 1);
			bool bJunctionHydrantValve = false;
			// Combined mode needs both kinds requested, junction hydrants and valve option 1; it
			// suppresses the separate junction setters below.
			if (bSetHydrantSymbol && bSetValveSymbol && oUDFInfo.m_bJunctionHydrant && oUDFInfo.m_nValveOption == 1)
			{
				bJunctionHydrantValve = true;
			}
			if (bSetHydrantSymbol)
			{
				Layer pLayer = await GetUDFLayer(pFocusMap, UDFElmType.UDFTypeHydrant);
				pUDFLayer = (FeatureLayer)pLayer;
				if (pUDFLayer == null)
				{
					CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_HYDRANT_LAYER, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
				}
				else if (oUDFInfo.m_bJunctionHydrant)
				{
					CHaProgressBarSrv.Instance.StepProBar(20, false);
					// In combined mode the hydrant selection set is still loaded, but drawing
					// waits for the final combined call.
					if (await PopulateUDFNodeData(pUDFLayer, oUDFInfo.m_sHydrantSelSetID, 1, true))
					{
						if (!bJunctionHydrantValve)
						{
							await SetJunctionHydrantSymbol(pUDFLayer, pHydrantSymbol);
						}
					}
					else
					{
						CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOAD_HYDRANT_SELECTION_SET, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
					}
					CHaProgressBarSrv.Instance.StepProBar(40, false);
				}
				else
				{
					await CHaLayerSrv.CreateSimpleRenderer(pUDFLayer, pHydrantSymbol);
				}
			}
			CIMSymbol pValveSymbol = null;
			if (bSetValveSymbol)
			{
				Layer pLayer = await GetUDFLayer(pFocusMap, UDFElmType.UDFTypeValve);
				pUDFLayer = (FeatureLayer)pLayer;
				if (pUDFLayer == null)
				{
					CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_VALVE_LAYER, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
				}
				else
				{
					CIMCharacterMarker pValveMarker = SymbolFactory.Instance.ConstructMarker(63, "ESRI Default Marker", "Regular", 10, pGreyColor) as CIMCharacterMarker;
					CIMPolygonSymbol pValvePolygon = pValveMarker.Symbol;
					CIMSolidStroke pValveStroke = pValvePolygon.SymbolLayers[0] as CIMSolidStroke;
					pValveStroke.Width = 0.0;
					pValvePolygon.SymbolLayers[0] = pValveStroke;
					CIMSolidFill pValveFill = pValvePolygon.SymbolLayers[1] as CIMSolidFill;
					pValveFill.Color = pGreyColor;
					pValvePolygon.SymbolLayers[1] = pValveFill;
					pValveSymbol = SymbolFactory.Instance.ConstructPointSymbol(pValveMarker);
					// Valve option 0 uses a simple renderer. Option 1 loads the junction valve set
					// and any other value loads the control valve set, with the last argument
					// false in combined mode.
					if (oUDFInfo.m_nValveOption == 0)
					{
						await CHaLayerSrv.CreateSimpleRenderer(pUDFLayer, pValveSymbol);
					}
					else if (await PopulateUDFNodeData(pUDFLayer, (oUDFInfo.m_nValveOption == 1) ? oUDFInfo.m_sJunctionValveSelSet : oUDFInfo.m_sControlValveSelSet, 2, !bJunctionHydrantValve))
					{
						CHaProgressBarSrv.Instance.StepProBar(60, false);
						if (oUDFInfo.m_nValveOption == 1)
						{
							if (!bJunctionHydrantValve)
							{
								await SetJunctionValveSymbol(pUDFLayer, pValveSymbol);
							}
						}
						else
						{
							await SetSystemValveSymbol(pUDFLayer, pValveSymbol);
						}
						CHaProgressBarSrv.Instance.StepProBar(80, false);
					}
					else
					{
						CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOAD_VALVE_SELECTION_SET, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
					}
				}
			}
			// pUDFLayer now holds the valve layer, because combined mode always runs the valve
			// block after the hydrant block; if that layer was missing, the combined call is
			// skipped.
			if (bJunctionHydrantValve && pUDFLayer != null && pHydrantSymbol != null && pValveSymbol != null)
			{
				await SetJunctionHydrantValveSymbol(pUDFLayer, pHydrantSymbol, pValveSymbol);
				CHaProgressBarSrv.Instance.StepProBar(100, false);
			}
			// Clears the bar on every normal path after InitProBar.
			CHaProgressBarSrv.Instance.ResetProBar();
		}
	}
}
