#nullable disable
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using ZentaRio.HaMapSrv.Services;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZentaRio.HaMapSrv
{
    public class CHaSrvRenderer : CHaSrvRendererBase
    {
        /// <summary>
        /// Current elem type for represent map display Dialog between Map Display and Map Color
        /// </summary>
        public int m_nMapDisplayTab;

        /// <summary>
        /// symbol size for renderering junction in map color
        /// </summary>
        public double m_rSymSizeJunction;

        /// <summary>
        ///  symbol size for renderering tank in map color
        /// </summary>
        public double m_rSymSizeTank;

        /// <summary>
        ///  symbol size for renderering reservoir in map color
        /// </summary>
        public double m_rSymSizeReservoir;

        /// <summary>
        ///  symbol size for renderering pump in map color
        /// </summary>
        public double m_rSymSizePump;

        /// <summary>
        ///  symbol size for renderering valve in map color
        /// </summary>
        public double m_rSymSizeValve;

        /// <summary>
        ///  symbol size for renderering pipe in map color
        /// </summary>
        public double m_rSymSizePipe;

        /// <summary>
        ///  symbol size for renderering raingage in map color
        /// </summary>
        public double m_rSymSizeRaingage;

        /// <summary>
        ///  symbol size for renderering outfall in map color
        /// </summary>
        public double m_rSymSizeOutfall;

        /// <summary>
        ///  symbol size for renderering divider in map color
        /// </summary>
        public double m_rSymSizeDivider;

        /// <summary>
        ///  symbol size for renderering storage in map color
        /// </summary>
        public double m_rSymSizeStorage;

        /// <summary>
        /// // symbol "Conduit" line width for renderering conduit in map color
        /// </summary>
        public double m_rSymLineWidthConduit;

        /// <summary>
        /// symbol "Pump" line width for renderering pump in map color
        /// </summary>
        public double m_rSymLineWidthPump;

        /// <summary>
        /// symbol "Orifice" line width for renderering orifice in map color
        /// </summary>
        public double m_rSymLineWidthOrifice;

        /// <summary>
        /// symbol "Weir" line width for renderering weir in map color
        /// </summary>
        public double m_rSymLineWidthWeir;

        /// <summary>
        /// symbol "Outlet" line width for renderering outlet in map color
        /// </summary>
        public double m_rSymLineWidthOutlet;

        /// <summary>
        ///  symbol size for renderering Manhole in map color
        /// </summary>
        public double m_rSymSizeManhole;

        /// <summary>
        ///  symbol size for renderering Chamber in map color
        /// </summary>
        public double m_rSymSizeChamber;

        /// <summary>
        ///  symbol size for renderering Outlet in map color
        /// </summary>
        public double m_rSymSizeOutlet;

        /// <summary>
        ///  symbol size for renderering Wetwell in map color
        /// </summary>
        public double m_rSymSizeWetwell;

        /// <summary>
        /// symbol line width for renderering force main in map color
        /// </summary>
        public double m_rSymLineWidthForceman;

        public bool m_bJctSymOutline;

        public int m_nPreferenceTabIndex;
        public string m_sContourID;
        public string m_sVCMValveLayer;
        public string m_sVCMHydrantLayer;

        public string m_sVCMClosableValveQuery;

        /// <summary>
        /// valve option to show valve symbol in visual close model. 
        /// 0 - SearchQuery, 1 - Use closable valve selection set, 2 - Use assessing valve selection set, including closable & assessing valve selection set
        /// </summary>
        public int m_nVCMValveOption;

        public string m_sVCMValveIDField;
        public string m_sVCMValvePipeIDField;
        public string m_sVCMClosableValveSS = "";
        public string m_sVCMAssessingValveSS = "";
        public string m_sVCMHydrantIDField;
        public string m_sVCMHydrantPipeIDField;
        public bool m_bVCMUseClosableValveQuery;
        public bool m_bVCMUseAssessingValveSel;
        public double m_rVCMSearchDist;
        public bool m_bGISGateLogUpdate;
        public string m_sGISGateLogfile;
        public string m_sGISGateUpdateSelSet;
        public string m_sGISGateNewSelSet;

        public bool m_bShowCVDirection;
        public bool m_bAutoScaleArrowSize;
        public MapTheme ActiveMapTheme { get; set; }
        private const string SECTION_NAME = "Renderer Setting";

        /// <summary>
        ///  Save all renderering options in the ini file
        /// </summary>
        /// <param name="sIniFile">Full name of initialization file</param>
        /// <returns>"succeed True,fail false"</returns>
        /// <remarks></remarks>
        public bool SaveData(string sIniFile)
        {
            string sTemp;
            CHaWinAPI pWAPI;
            int i;

            // Save Map DisplayData
            pWAPI = new CHaWinAPI();
            // The fields are joined with "|" and read back by LoadData in exactly this order. A
            // new field must be appended at the end in both places, so that older files, which
            // lack the trailing tokens, still load.
            sTemp = m_nElmType.ToString() + "|";
            sTemp += m_nSrcType.ToString() + "|";
            sTemp += m_nRendererMethod.ToString() + "|";
            sTemp += m_nFromColor.ToString() + "|";
            sTemp += m_nToColor.ToString() + "|";
            sTemp += m_rFromSymSize.ToString() + "|";
            sTemp += m_rToSymSize.ToString() + "|";
            sTemp += m_sField + "|";
            sTemp += m_bShowFlowDirection.ToString() + "|";
            sTemp += m_bShowLabel.ToString() + "|";
            sTemp += m_nLinePlaceOption.ToString() + "|";
            sTemp += m_nPointPlaceOption.ToString() + "|";
            sTemp += m_nYOffSet.ToString() + "|";
            sTemp += m_nClass.ToString() + "|";
            // NEW -TO ADD ITEMS - DO NOT REMOVE THIS COMMENT
            sTemp += this.m_sContourID + "|";
            sTemp += this.m_bShowCVDirection + "|";
            sTemp += this.m_bAutoScaleArrowSize;
            pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Map Display", sTemp);

            // Save Map Color
            sTemp = m_nDomainColor.ToString() + "|";
            sTemp += m_nHighlightColor.ToString() + "|";
            sTemp += m_nInactiveColor.ToString() + "|";
            sTemp += m_nPointHighlightingColor.ToString() + "|";
            sTemp += m_rPointHighlightingSize.ToString() + "|";
            sTemp += m_bShowInactive.ToString() + "|";
            sTemp += m_bApplyFlowDirectionDomain.ToString() + "|";
            sTemp += m_bHighlightDomain.ToString() + "|";
            sTemp += m_bHighLighInactive.ToString() + "|";
            sTemp += m_nPointHighlightingSymbol.ToString() + "|";
            sTemp += m_bRenderDomainOnly.ToString() + "|";
            sTemp += m_bShowStatusSymbol.ToString() + "|";
            sTemp += m_nStatusColor.ToString();
            pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Map Color", sTemp);

            // Save Symbol Size
            sTemp = m_rSymSizeJunction.ToString() + "|";
            sTemp += m_rSymSizeTank.ToString() + "|";
            sTemp += m_rSymSizeReservoir.ToString() + "|";
            sTemp += m_rSymSizePump.ToString() + "|";
            sTemp += m_rSymSizeValve.ToString() + "|";
            sTemp += m_rSymSizePipe.ToString() + "|";
            sTemp += m_rSymSizeArrow.ToString() + "|";
            sTemp += m_bJctSymOutline.ToString();
            pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Symbole Size", sTemp);

            // Save Map Display Tab option result
            CHaRenderSetting oRenderSetting;
            CHaDataBag pDataBag;
            // Six render-setting slots are saved, one per element type from 0 to 5. Null slots are
            // skipped, so their "Map Display n" key keeps whatever value the file already had.
            for (i = 0; i <= 5; i++)
            {
                oRenderSetting = m_RenderSetting[i];
                if (oRenderSetting != null)
                {
                    sTemp = oRenderSetting.m_nElmType.ToString() + "|";
                    sTemp += oRenderSetting.m_nSrcType.ToString() + "|";
                    sTemp += oRenderSetting.m_nRendererMethod.ToString() + "|";
                    sTemp += oRenderSetting.m_nFromColor.ToString() + "|";
                    sTemp += oRenderSetting.m_nToColor.ToString() + "|";
                    sTemp += oRenderSetting.m_sField + "|";
                    sTemp += oRenderSetting.m_bShowLabel.ToString() + "|";
                    sTemp += oRenderSetting.m_nLinePlaceOption.ToString() + "|";
                    sTemp += oRenderSetting.m_nPointPlaceOption.ToString() + "|";
                    sTemp += oRenderSetting.m_nYOffSet.ToString() + "|";
                    sTemp += oRenderSetting.m_nClass.ToString();
                    pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Map Display " + i.ToString(), sTemp);
                }

                // Each element type's data bag is saved into the same INI file alongside its
                // render setting.
                pDataBag = CHaXDBSrv.Instance.DataBag(i);
                if (pDataBag is not null)
                    pDataBag.SaveData(sIniFile);
            }

            // VCM Settings
            pWAPI.WriteIniString(sIniFile, SECTION_NAME, "VCM Valve Layer", m_sVCMValveLayer);
            pWAPI.WriteIniString(sIniFile, SECTION_NAME, "VCM Hydrant Layer", m_sVCMHydrantLayer);
            pWAPI.WriteIniString(sIniFile, SECTION_NAME, "VCM Closable Valve Query", m_sVCMClosableValveQuery);
            // LoadData reads these fields by position, so the field order written here has to
            // match the order it reads them in.
            sTemp = m_nVCMValveOption.ToString() + "|";
            sTemp += m_sVCMValveIDField + "|";
            sTemp += m_sVCMValvePipeIDField + "|";
            sTemp += m_sVCMClosableValveSS + "|";
            sTemp += m_sVCMAssessingValveSS + "|";
            sTemp += m_sVCMHydrantIDField + "||";
            sTemp += m_sVCMHydrantPipeIDField + "|";
            sTemp += m_bVCMUseClosableValveQuery.ToString() + "|";
            sTemp += m_bVCMUseAssessingValveSel.ToString();
            pWAPI.WriteIniString(sIniFile, SECTION_NAME, "VCM Settings", sTemp);


            //GIS Gateway Settings
            sTemp = m_bGISGateLogUpdate.ToString() + "|";
            sTemp += m_sGISGateUpdateSelSet + "|";
            sTemp += m_sGISGateNewSelSet;
            pWAPI.WriteIniString(sIniFile, SECTION_NAME, "GIS Gateway Settings", sTemp);
            pWAPI.WriteIniString(sIniFile, SECTION_NAME, "GIS Gateway Logfile", m_sGISGateLogfile);

            // Flow Animation Settings
            sTemp = FlowAniOn.ToString() + "|" + FlowAniBreakCount.ToString();
            pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Flow Animation Settings", sTemp);
            if (FlowAniBreakCount > 0)
            {
                string sFlow = FlowAniCutOffFlow[0].ToString();
                string sSymbol = FlowAniSymbolSize[0].ToString();
                string sColor = FlowAniColor[0].ToString();
                // For example, 3 breaks with flows 50, 300 and 0 produce "50|300|0". Each list has
                // exactly FlowAniBreakCount entries.
                for (i = 1; i < FlowAniBreakCount; i++)
                {
                    sFlow = sFlow + "|" + FlowAniCutOffFlow[i].ToString();
                    sSymbol = sSymbol + "|" + FlowAniSymbolSize[i].ToString();
                    sColor = sColor + "|" + FlowAniColor[i].ToString();
                }
                pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Flow Animation Flow", sFlow);
                pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Flow Animation Symbol", sSymbol);
                pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Flow Animation Color", sColor);
            }

            return true;
        }

        /// <summary>
        /// Load all renderering options in the ini file
        /// </summary>
        /// <param name="sIniFile">Full name of initialization file</param>
        /// <returns>"succeed True,fail false"</returns>
        /// <remarks></remarks>
        public bool LoadData(string sIniFile)
        {
            string sTemp;
            CHaWinAPI pWAPI = new CHaWinAPI();
            CHaStrHandle pStrH = new CHaStrHandle();

            // Load Map DisplayData
            if (CHaBase.AppType != GlobalEnum.ApplicationType.g_enumGarsaLor)
                return true;

            sTemp = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "Map Display", 1024, "");
            // An empty or missing key leaves every field in this group unchanged. A missing
            // trailing token falls back to the default passed to the getter.
            if (sTemp.Length > 0)
            {
                // Each step reads the token before the first "|" and then drops it, so the order
                // of the tokens must match SaveData exactly.
                m_nElmType = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nElmType);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nSrcType = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nSrcType);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nRendererMethod = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nRendererMethod);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nFromColor = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nFromColor);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nToColor = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nToColor);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_rFromSymSize = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_rFromSymSize);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_rToSymSize = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_rToSymSize);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_sField = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), m_sField);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bShowFlowDirection = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bShowFlowDirection);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bShowLabel = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bShowLabel);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nLinePlaceOption = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nLinePlaceOption);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nPointPlaceOption = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nPointPlaceOption);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nYOffSet = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_nYOffSet);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nClass = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nClass);
                // NEW - TO ADD ITEMS - DO NOT DELETE THIS COMMENT
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                this.m_sContourID = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), "");
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                this.m_bShowCVDirection = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), false);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bAutoScaleArrowSize = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), true);
            }

            // Load Map Color
            sTemp = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "Map Color", 1024, "");
            if (sTemp.Length > 0)
            {
                // m_nDomainColor is assigned without the (int) cast that the other colours use.
                m_nDomainColor = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nDomainColor);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nHighlightColor = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nHighlightColor);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nInactiveColor = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nInactiveColor);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nPointHighlightingColor = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nPointHighlightingColor);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_rPointHighlightingSize = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_rPointHighlightingSize);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bShowInactive = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bShowInactive);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bApplyFlowDirectionDomain = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bApplyFlowDirectionDomain);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bHighlightDomain = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bHighlightDomain);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bHighLighInactive = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bHighLighInactive);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nPointHighlightingSymbol = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nPointHighlightingSymbol);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bRenderDomainOnly = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bRenderDomainOnly);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bShowStatusSymbol = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bShowStatusSymbol);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_nStatusColor = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nStatusColor);
            }

            // Load Symbol Size
            sTemp = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "Symbole Size", 1024, "");
            if (sTemp.Length > 0)
            {
                m_rSymSizeJunction = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_rSymSizeJunction);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_rSymSizeTank = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_rSymSizeTank);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_rSymSizeReservoir = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_rSymSizeReservoir);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_rSymSizePump = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_rSymSizePump);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_rSymSizeValve = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_rSymSizeValve);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_rSymSizePipe = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_rSymSizePipe);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_rSymSizeArrow = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_rSymSizeArrow);
                // An arrow size of 40 or more is divided by 5 as it loads, so 50 becomes 10 and 45
                // becomes 9, while 39 stays 39. Any arrow size saved at 40 or above will come back
                // smaller on the next load.
                if (m_rSymSizeArrow >= 40)
                {
                    m_rSymSizeArrow = m_rSymSizeArrow / 5;  // ONLY FOR CONVERT 2009 TO 2013
                }

                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bJctSymOutline = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bJctSymOutline);
            }

            // Load Map Display Tab option result
            CHaRenderSetting oRenderSetting;
            CHaDataBag pDataBag;
            int i;
            for (i = 0; i <= 5; i++)
            {
                oRenderSetting = m_RenderSetting[i];
                sTemp = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "Map Display " + i.ToString(), 1024, "");
                if (!string.IsNullOrEmpty(sTemp))
                {
                    // A new setting object replaces the slot only when its key is present. Slots
                    // with no key keep their current object, which may be null.
                    oRenderSetting = new CHaRenderSetting();
                    m_RenderSetting[i] = oRenderSetting;

                    // Missing tokens in a per-layer line take the matching value from the main Map
                    // Display settings loaded above, not the setting's own default.
                    oRenderSetting.m_nElmType = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nElmType);
                    sTemp = pStrH.AfterFirstToken(sTemp, "|");
                    oRenderSetting.m_nSrcType = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nSrcType);
                    sTemp = pStrH.AfterFirstToken(sTemp, "|");
                    oRenderSetting.m_nRendererMethod = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nRendererMethod);
                    sTemp = pStrH.AfterFirstToken(sTemp, "|");
                    oRenderSetting.m_nFromColor = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nFromColor);
                    sTemp = pStrH.AfterFirstToken(sTemp, "|");
                    oRenderSetting.m_nToColor = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nToColor);
                    sTemp = pStrH.AfterFirstToken(sTemp, "|");
                    oRenderSetting.m_sField = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), m_sField);
                    sTemp = pStrH.AfterFirstToken(sTemp, "|");
                    oRenderSetting.m_bShowLabel = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bShowLabel);
                    sTemp = pStrH.AfterFirstToken(sTemp, "|");
                    oRenderSetting.m_nLinePlaceOption = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nLinePlaceOption);
                    sTemp = pStrH.AfterFirstToken(sTemp, "|");
                    oRenderSetting.m_nPointPlaceOption = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nPointPlaceOption);
                    sTemp = pStrH.AfterFirstToken(sTemp, "|");
                    oRenderSetting.m_nYOffSet = pStrH.GetDouble(pStrH.GetFirstToken(sTemp, "|"), m_nYOffSet);
                    sTemp = pStrH.AfterFirstToken(sTemp, "|");
                    oRenderSetting.m_nClass = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nClass);
                }

                pDataBag = CHaXDBSrv.Instance.DataBag(i);
                if (pDataBag is not null)
                {
                    // The bag's name is set from the layer name for element type i before it
                    // loads, so each bag reads its own part of the file.
                    pDataBag.m_sName = CHaModelSrv.Instance.ElmType2LayerName(i);
                    pDataBag.LoadData(sIniFile);
                }
            }

            // VCM Settings
            m_sVCMValveLayer = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "VCM Valve Layer", 1024, "");
            m_sVCMHydrantLayer = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "VCM Hydrant Layer", 1024, "");
            m_sVCMClosableValveQuery = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "VCM Closable Valve Query", 1024, "");
            sTemp = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "VCM Settings", 1024, "");
            if (Strings.Len(sTemp) > 0)
            {
                m_nVCMValveOption = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), m_nVCMValveOption);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_sVCMValveIDField = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), m_sVCMValveIDField);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_sVCMValvePipeIDField = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), m_sVCMValvePipeIDField);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_sVCMClosableValveSS = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), m_sVCMClosableValveSS);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_sVCMAssessingValveSS = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), m_sVCMAssessingValveSS);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_sVCMHydrantIDField = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), m_sVCMHydrantIDField);
                // The hydrant ID field is saved with "||" after it, so the empty token is skipped.
                sTemp = pStrH.AfterFirstToken(sTemp, "||");
                m_sVCMHydrantPipeIDField = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), m_sVCMHydrantPipeIDField);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bVCMUseClosableValveQuery = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bVCMUseClosableValveQuery);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_bVCMUseAssessingValveSel = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bVCMUseAssessingValveSel);
            }


            // GIS Gateway Settings
            sTemp = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "GIS Gateway Settings", 1024, "");
            if (Strings.Len(sTemp) > 0)
            {
                m_bGISGateLogUpdate = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), m_bGISGateLogUpdate);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                // The selection-set names reset to empty when their token is missing, not to the
                // current value.
                m_sGISGateUpdateSelSet = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), "");
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                m_sGISGateNewSelSet = pStrH.GetString(pStrH.GetFirstToken(sTemp, "|"), "");
            }

            m_sGISGateLogfile = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "GIS Gateway Logfile", 1024, "");

            // Flow Animation Settings - this must be at last to be compatible with the old version
            sTemp = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "Flow Animation Settings", 1024, "");
            if (Strings.Len(sTemp) > 0)
            {
                FlowAniOn = pStrH.GetBoolean(pStrH.GetFirstToken(sTemp, "|"), FlowAniOn);
                sTemp = pStrH.AfterFirstToken(sTemp, "|");
                // A missing or non-positive count sends the load to the 3-break default below.
                FlowAniBreakCount = pStrH.GetLong(pStrH.GetFirstToken(sTemp, "|"), 0);
                if (FlowAniBreakCount > 0)
                {
                    FlowAniCutOffFlow = new double[FlowAniBreakCount];
                    FlowAniSymbolSize = new double[FlowAniBreakCount];
                    FlowAniColor = new int[FlowAniBreakCount];
                    string sFlow = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "Flow Animation Flow", 1024, "");
                    string sSymbol = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "Flow Animation Symbol", 1024, "");
                    string sColor = pWAPI.GetIniStr(sIniFile, SECTION_NAME, "Flow Animation Color", 1024, "");
                    // Each list is read only while it still has text. When a list is shorter than
                    // the count, the remaining entries keep their array default of 0, with no
                    // fallback of 4 for size.
                    for (i = 0; i < FlowAniBreakCount; i++)
                    {
                        if (Strings.Len(sFlow) > 0)
                        {
                            FlowAniCutOffFlow[i] = pStrH.GetDouble(pStrH.GetFirstToken(sFlow, "|"), 0d);
                            sFlow = pStrH.AfterFirstToken(sFlow, "|");
                        }

                        if (Strings.Len(sSymbol) > 0)
                        {
                            FlowAniSymbolSize[i] = pStrH.GetDouble(pStrH.GetFirstToken(sSymbol, "|"), 4d);
                            sSymbol = pStrH.AfterFirstToken(sSymbol, "|");
                        }

                        if (Strings.Len(sColor) > 0)
                        {
                            FlowAniColor[i] = pStrH.GetLong(pStrH.GetFirstToken(sColor, "|"), 0);
                            sColor = pStrH.AfterFirstToken(sColor, "|");
                        }
                    }
                }
                else
                {
                    // set default
                    FlowAniBreakCount = 3;
                    FlowAniCutOffFlow = new double[3];
                    FlowAniCutOffFlow[0] = 50;
                    FlowAniCutOffFlow[1] = 300;
                    FlowAniSymbolSize = new double[3];
                    FlowAniSymbolSize[0] = 4;
                    FlowAniSymbolSize[1] = 8;
                    FlowAniSymbolSize[2] = 12;
                    FlowAniColor = new int[3];
                    // RGB(0, 0, 225) packs as red plus green times 256 plus blue times 65536,
                    // which is 225 × 65536 = 14745600.
                    FlowAniColor[0] = Information.RGB(0, 0, 225);
                    FlowAniColor[1] = Information.RGB(0, 0, 225);
                    FlowAniColor[2] = Information.RGB(0, 0, 225);
                }
            }

            // The break lists are written back after loading, so the file always ends up holding
            // lists that match the count now in memory.
            if (FlowAniBreakCount > 0)
            {
                string sFlow = FlowAniCutOffFlow[0].ToString();
                string sSymbol = FlowAniSymbolSize[0].ToString();
                string sColor = FlowAniColor[0].ToString();
                for (i = 1; i < FlowAniBreakCount; i++)
                {
                    sFlow = sFlow + "|" + FlowAniCutOffFlow[i].ToString();
                    sSymbol = sSymbol + "|" + FlowAniSymbolSize[i].ToString();
                    sColor = sColor + "|" + FlowAniColor[i].ToString();
                }

                pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Flow Animation Flow", sFlow);
                pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Flow Animation Symbol", sSymbol);
                pWAPI.WriteIniString(sIniFile, SECTION_NAME, "Flow Animation Color", sColor);
            }

            return true;
        }

        /// <summary>
        /// Initialize the default renderering options
        /// </summary>
        /// <remarks></remarks>
        private void InitClass()
        {
            m_nElmType = 0;
            m_nSrcType = 0;
            // Colours are packed RGB integers, with red in the low byte: 65535 is yellow and 255
            // is red.
            m_nFromColor = 65535;
            m_nToColor = 255;
            m_rFromSymSize = 1;
            m_rToSymSize = 10;
            m_bShowFlowDirection = false;
            m_bApplyFlowDirectionDomain = false;
            m_bAutoScaleArrowSize = true;
            m_bShowLabel = false;
            m_nLinePlaceOption = 2;
            m_nPointPlaceOption = 2;
            m_nYOffSet = 10;
            m_nClass = 5;
            // Map Display Tab
            m_nMapDisplayTab = 0;
            // Six null slots, one per element type from 0 to 5. LoadData fills only those that
            // have a saved line.
            m_RenderSetting = new CHaRenderSetting[6];
            // Map color
            m_nDomainColor = 255;
            m_nHighlightColor = 65535;
            // RGB(187, 187, 187) = 187 + 187 × 256 + 187 × 65536 = 12303291.
            m_nInactiveColor = Information.RGB(187, 187, 187);
            m_bShowInactive = true;
            m_bShowStatusSymbol = false;
            m_nStatusColor = 0;
            m_bHighlightDomain = false;
            m_bHighLighInactive = false;
            m_nPointHighlightingSymbol = 0;
            m_nPointHighlightingColor = 255;
            m_rPointHighlightingSize = 20.0;
            m_nLineHighlightingColor = 33023;
            // Symbol size
            m_rSymSizeJunction = 4;
            m_rSymSizeTank = 16;
            m_rSymSizeReservoir = 16;
            m_rSymSizePump = 16;
            m_rSymSizeValve = 14;
            m_rSymSizePipe = 1;
            // m_rSymSizeArrow is assigned 5 twice in this method.
            m_rSymSizeArrow = 5;
            m_rSymSizeRaingage = 16;
            m_rSymSizeOutfall = 8;
            m_rSymSizeDivider = 8;
            m_rSymSizeStorage = 16;
            m_rSymSizeArrow = 5;
            // Symbol line width
            m_rSymLineWidthPump = 2;
            m_rSymLineWidthConduit = 2;
            m_rSymLineWidthOrifice = 2;
            m_rSymLineWidthWeir = 2;
            m_rSymLineWidthOutlet = 2;
            // Data mangagement
            m_sContourID = "";
            m_bJctSymOutline = true;
            m_nPreferenceTabIndex = 0;
            m_bRenderDomainOnly = false;
            // VCM Settings
            m_rVCMSearchDist = 100;
            m_bGISGateLogUpdate = false;
            m_sGISGateLogfile = "";
            // Flow animation
            FlowAniOn = false;
            // These defaults match the fallback LoadData uses when the break count is not
            // positive.
            FlowAniBreakCount = 3;
            FlowAniCutOffFlow = new double[3];
            FlowAniCutOffFlow[0] = 50;
            FlowAniCutOffFlow[1] = 300;
            FlowAniSymbolSize = new double[3];
            FlowAniSymbolSize[0] = 4;
            FlowAniSymbolSize[1] = 8;
            FlowAniSymbolSize[2] = 12;
            FlowAniColor = new int[3];
            FlowAniColor[0] = Information.RGB(0, 0, 225);
            FlowAniColor[1] = Information.RGB(0, 0, 225);
            FlowAniColor[2] = Information.RGB(0, 0, 225);
            FlowAniSpacingDistance = 10;
            FlowAniDelayTime = 500;
            FlowAniDomain = true;

        }

        /// <summary>
        ///  Create CHaSrvRenderer
        /// </summary>
        /// <remarks></remarks>
        public CHaSrvRenderer()
        {
            // The newest instance becomes the shared Instance. The finalizer clears Instance even
            // if a newer renderer has replaced it since.
            Instance = this;
            InitClass();
        }

        /// <summary>
        /// Release CHaSrvRenderer
        /// </summary>
        /// <remarks></remarks>
        ~CHaSrvRenderer()
        {

            Instance = null;
            // The finalizer only clears references. The slot count of 6 matches the arrays built
            // in InitDefaultSymbol.
            for (int i = 0; i <= 5; i++)
            {
                if (m_pDefaultSymbol != null)
                    m_pDefaultSymbol[i] = null;
            }

        }

        /// <summary>
        /// Add all the using setting  into the renderers for each element layer, for default symbol is used, set m_bResetDefaultSymbol to true
        /// </summary>
        /// <param name="pMap">the map for rendering</param>
        /// <param name="bResetDefaultSymbol">true: reset default first</param>
        /// <returns>True - default renderers were successfully re-set; otherwise, False</returns>
        public async Task<bool> ResetDefaultRenderers(Map pMap, bool bResetDefaultSymbol, GlobalEnum.ApplicationType nAppType)
        {
            bool returnValue = false;
            returnValue = false;
            try
            {
                if (bResetDefaultSymbol)
                {
                    // When bResetDefaultSymbol is true, the symbols are reloaded from
                    // DEFAULTSYMBOL.json, or rebuilt, before any renderer asks GetDefaultSymbol
                    // for them.
                    await InitDefaultSymbol();
                }

                int i;
                //Used to create the default renderers for each element layer.
                short nFirstElmType = 0;
                short nLastElmType = 5;
                // Element types run from 0 to 5. That is six layers, matching the six slots in
                // m_pDefaultRenderer and m_pDefaultSymbol.
                var pUVRend = new ArcGIS.Core.CIM.CIMUniqueValueRenderer[nLastElmType + 1];
                for (i = nFirstElmType; i <= nLastElmType; i++)
                {
                    // Index 0 is the active symbol, 1 the domain symbol and 2 the inactive symbol.
                    // These match the Active, Domain and Inactive classes below.
                    var pSym = await GetDefaultSymbol(i, 0);
                    var pDomainSym = await GetDefaultSymbol(i, 1);
                    var pInactiveSym = await GetDefaultSymbol(i, 2);
                    bool bTableJoined;
                    FeatureLayer pFeatureLayer;
                    FeatureClass pFeatureClass;

                    // we had to wrap this method call using this method to avoid a "CannotRunOnCIMThreadException"
                    await QueuedTask.Run(() =>
                    {
                        // The renderer is created inside the queued task for each element type.
                        // The class and value arrays are built fresh every time, so nothing is
                        // shared between layers.
                        pUVRend[i] = new ArcGIS.Core.CIM.CIMUniqueValueRenderer();
                        bTableJoined = false;
                        // Get the element layer from the active map
                        pFeatureLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, i);
                        if ((pFeatureLayer is not null))
                        {
                            pFeatureClass = pFeatureLayer.GetFeatureClass();
                            if (pFeatureClass is null)
                            {
                                // if the layer is created from the templates, repair the data source if needed
                                CHaMapSrv.Instance.ResetElmLayerDataSource(pFeatureLayer, i);
                                pFeatureClass = pFeatureLayer.GetFeatureClass();
                            }

                            //If the change is not needed, the GetFeatureClass will return null.
                            if (pFeatureClass != null)
                            {
                                // Check if the featureclass is a joined table - if so, then we need to include the table name in the field names
                                if (pFeatureClass.IsJoinedTable())
                                {
                                    bTableJoined = true;
                                }

                                // Create a new unique value renderer
                                var pUniqueValue = pUVRend[i];

                                // If we are rendering a joined table that is denormalized, we need to explicitly include the table name
                                if (bTableJoined)
                                {
                                    pUniqueValue.Fields = new string[] { CHaModelSrv.Instance.ElmType2LayerName(i) + ".MOTYPE" };
                                }
                                else
                                {
                                    pUniqueValue.Fields = new string[] { "MOTYPE" };
                                }
                                // two important properties are the fields and column header for the renderer
                                //     (this create an active layer attibute)
                                var pUVClasses = new List<ArcGIS.Core.CIM.CIMUniqueValueClass>(); // Active unique value,Domain unique value,Inactive unique value
                                                                                                   //     active values
                                var pClass1Values = new List<ArcGIS.Core.CIM.CIMUniqueValue>();
                                var pClassValues1 = new ArcGIS.Core.CIM.CIMUniqueValue();
                                pClassValues1.FieldValues = new string[] { Obvebex.Common.GlobalConst.TYPE_ACTIVE(CHaBase.AppType) };
                                pClass1Values.Add(pClassValues1);
                                //     add the Active values and symbol to the first Class
                                var pUVClass = new ArcGIS.Core.CIM.CIMUniqueValueClass() { Values = pClass1Values.ToArray(), Label = "Active", Visible = true, Editable = true, Symbol = new ArcGIS.Core.CIM.CIMSymbolReference() { Symbol = pSym } };
                                pUVClasses.Add(pUVClass);

                                //     domain values are added to the renderer value as well
                                var pClass2Values = new List<ArcGIS.Core.CIM.CIMUniqueValue>();
                                var pClassValues2 = new ArcGIS.Core.CIM.CIMUniqueValue();
                                pClassValues2.FieldValues = new string[] { Obvebex.Common.GlobalConst.TYPE_DOMAIN(CHaBase.AppType) };
                                pClass2Values.Add(pClassValues2);
                                //     add the Domain values and symbol to the second Class
                                var pUVClassDM = new ArcGIS.Core.CIM.CIMUniqueValueClass() { Values = pClass2Values.ToArray(), Label = "Domain", Visible = true, Editable = true, Symbol = new ArcGIS.Core.CIM.CIMSymbolReference() { Symbol = pDomainSym } };
                                //         add the class to the list of classes
                                pUVClasses.Add(pUVClassDM);

                                //     Inactive values
                                if (m_bShowInactive)
                                {
                                    //       the map needs to show inactive element, the layer display filter would be cleared
                                    var pNewFLayerDef = (pFeatureLayer.GetDefinition()) as ArcGIS.Core.CIM.CIMFeatureLayer;
                                    pNewFLayerDef.EnableDisplayFilters = false;
                                    pFeatureLayer.SetDefinition(pNewFLayerDef);

                                    //       the map needs to show inactive element, the inactive vlaue are added to the renderer value as well
                                    var pClass3Values = new List<ArcGIS.Core.CIM.CIMUniqueValue>();
                                    var pClassValues3 = new ArcGIS.Core.CIM.CIMUniqueValue();
                                    pClassValues3.FieldValues = new string[] { Obvebex.Common.GlobalConst.TYPE_INACTIVE(CHaBase.AppType) };
                                    pClass3Values.Add(pClassValues3);
                                    //         add the active values and symbol to the third Class
                                    var pUVClassInactive = new ArcGIS.Core.CIM.CIMUniqueValueClass() { Values = pClass3Values.ToArray(), Label = "Inactive", Visible = true, Editable = true, Symbol = new ArcGIS.Core.CIM.CIMSymbolReference() { Symbol = pInactiveSym } };
                                    //         add the class to the list of classes
                                    pUVClasses.Add(pUVClassInactive);
                                }
                                else
                                {
                                    //       the map don't need to show inactive element, but we still want to show the color, so do not use the default symbol
                                    pUniqueValue.UseDefaultSymbol = false;
                                }

                                // one group is used - add the Classes to it; add group to the renderer
                                var pUVGroup = new ArcGIS.Core.CIM.CIMUniqueValueGroup();
                                pUVGroup.Heading = "Type";
                                pUVGroup.Classes = pUVClasses.ToArray();
                                pUniqueValue.Groups = new ArcGIS.Core.CIM.CIMUniqueValueGroup[] { pUVGroup };

                                // render valves and pumps with dynamic rotation
                                if (i == CHaModelBaseSrv.glBaseValveElm || i == CHaModelBaseSrv.glBasePumpElm)
                                {
                                    // The "Dynamic Rotation" flag defaults to true when it has
                                    // never been stored. ResetDefaultSymbolToSystemDefined sets it
                                    // back to true whenever it rebuilds the pump or valve symbol.
                                    if (ZentaRio.Common.HxDll.Hx_DataBagGetBool(0, "General", "Dynamic Rotation " + i.ToString(), true))
                                    {
                                        // rotate the symbol based on an attribute field
                                        var visual = new ArcGIS.Core.CIM.CIMRotationVisualVariable();
                                        // The rotation angle is LDMTYPE plus 90, using arithmetic
                                        // rotation, and falls back to 0 when the field is null.
                                        // For example, an LDMTYPE of 45 draws the symbol at 135.
                                        visual.VisualVariableInfoZ = new ArcGIS.Core.CIM.CIMVisualVariableInfo()
                                        {
                                            VisualVariableInfoType = ArcGIS.Core.CIM.VisualVariableInfoType.Expression,
                                            Expression = "DefaultValue($feature.LDMTYPE + 90, 0)",
                                            ValueExpressionInfo = new ArcGIS.Core.CIM.CIMExpressionInfo()
                                            {
                                                Expression = "DefaultValue($feature.LDMTYPE + 90, 0)",
                                                Name = "Custom",
                                                ReturnType = ArcGIS.Core.CIM.ExpressionReturnType.Numeric,
                                                Title = "Custom"
                                            }
                                        };
                                        visual.RotationTypeZ = ArcGIS.Core.CIM.SymbolRotationType.Arithmetic;
                                        // One rotation variable is repeated once per class so that
                                        // the array length matches the class count: 2 without the
                                        // inactive class, 3 with it.
                                        pUniqueValue.VisualVariables = Enumerable.Repeat(visual, pUVClasses.Count()).ToArray();
                                    }
                                    else
                                    {
                                        pUniqueValue.VisualVariables = null;
                                    }
                                }

                                ////the renderer will be rest to symbology property - so save it in the default renderer
                                m_pDefaultRenderer[i] = pUVRend[i];

                                // set the renderer on the layer
                                pFeatureLayer.SetRenderer(pUVRend[i]);
                            }
                        }
                    });
                }
                returnValue = true;
            }
            catch (Exception E)
            {
                // Any failure shows a message box and returns false. Layers already processed
                // before the failure keep their new renderer.
                MessageBox.Show("ResetDefaultRenderers - " + E.ToString(), "GarsaLor");
            }
            return returnValue;
        }

        /// <summary>
        /// Remove the display layer of an element type from the map
        /// </summary>
        /// <param name="pMap">the map holding the display layer</param>
        /// <param name="elmType">Element type of each map layer</param>
        /// <returns>True - the display layer was removed; otherwise, False</returns>
        public async Task<bool> ResetDefaultRendererNew(Map pMap, int elmType)
        {
            FeatureLayer pFL;
            bool bOK = false;
            try
            {
                // A null map, or no display layer for this element type, returns false without
                // touching the map.
                if (pMap is null) return bOK;
                pFL = GetDisplayLayer(elmType, pMap);
                if (pFL is null)
                    return bOK;
                // we had to wrap this method call using this method to avoid a "CannotRunOnCIMThreadException"
                await QueuedTask.Run(() =>
                   {
                       pMap.RemoveLayer(pFL);
                   });
                bOK = true;
                return bOK;
            }
            catch
            {
                return bOK;
            }
        }

        /// <summary>
        /// Reset default symbol to the symbol saved in file
        /// </summary>
        /// <returns></returns>
        public async Task<bool> InitDefaultSymbol()
        {
            bool returnValue = false;
            // we had to wrap this method call using this method to avoid a "CannotRunOnCIMThreadException"
            await QueuedTask.Run(async () =>
               {
                   // The renderer and symbol arrays are recreated on every call, so renderers
                   // stored earlier are dropped before the new symbols are loaded.
                   m_pDefaultRenderer = new ArcGIS.Core.CIM.CIMUniqueValueRenderer[6];
                   m_pDefaultSymbol = new ArcGIS.Core.CIM.CIMSymbol[6];
                   m_pNodeTxtSymbol = new ArcGIS.Core.CIM.CIMTextSymbol();
                   m_pPipeTxtSymbol = new ArcGIS.Core.CIM.CIMTextSymbol();

                   // Load default symbol from file
                   string sFilePath = CHaPrjSrv.GetPrjDBPath() + "\\" + "DEFAULTSYMBOL.json";
                   if (System.IO.File.Exists(sFilePath))
                   {
                       try
                       {
                           using (StreamReader sr = System.IO.File.OpenText(sFilePath))
                           using (JsonTextReader jr = new JsonTextReader(sr))
                           {
                               var jsonDefSymbol = (JObject)JToken.ReadFrom(jr);

                               // Element symbols
                               var jsonDefElmSymbole = jsonDefSymbol.SelectToken("..ElementSymbols");
                               if (jsonDefElmSymbole != null)
                               {
                                   var jjsonDefElmSymboleContent = ((JObject)jsonDefElmSymbole).Children().ToList();
                                   for (int i = 0; i < jjsonDefElmSymboleContent.Count(); i++)
                                   {
                                       // Index 5 is read as a line symbol and every other index as
                                       // a point symbol. This relies on the ElementSymbols
                                       // children being in element-type order 0 to 5, which is the
                                       // order SaveDefaultSymbol writes them in. If the stored
                                       // order changed, symbols would land on the wrong element
                                       // type or fail to parse.
                                       if (i != 5)
                                           m_pDefaultSymbol[i] = CIMPointSymbol.FromJson(jjsonDefElmSymboleContent[i].First().ToString());
                                       else
                                           m_pDefaultSymbol[i] = CIMLineSymbol.FromJson(jjsonDefElmSymboleContent[i].First().ToString());
                                   }
                               }

                               // Text Symbols
                               var jsonNodeTextSymbol = jsonDefSymbol.SelectToken("..NodeTextSymbol");
                               if (jsonNodeTextSymbol != null)
                                   m_pNodeTxtSymbol = CIMTextSymbol.FromJson(jsonNodeTextSymbol.ToString());

                               var jsonLinkTextSymbol = jsonDefSymbol.SelectToken("..PipeTextSymbol");
                               if (jsonLinkTextSymbol != null)
                                   m_pPipeTxtSymbol = CIMTextSymbol.FromJson(jsonLinkTextSymbol.ToString());
                           }
                       }
                       catch (Exception)
                       {
                           if (System.IO.File.Exists(sFilePath))
                               System.IO.File.Delete(sFilePath);

                           await ResetDefaultSymbolToSystemDefined();
                       }
                   }
                   else
                   {
                       await ResetDefaultSymbolToSystemDefined();
                   }

                   // The result is always true, whether the symbols came from the file or were
                   // rebuilt.
                   returnValue = true;
               });
            return returnValue;
        }

        public async Task<bool> SaveDefaultSymbol()
        {
            var returnValue = await QueuedTask.Run(() =>
            {
                string sFilePath = CHaPrjSrv.GetPrjDBPath() + "\\" + "DEFAULTSYMBOL.json";
                try
                {
                    var jsonMasterObject = new JObject();

                    var jsonElmSymbolobj = new JObject();
                    // Every slot from 0 to 5 is serialised, so all six default symbols must
                    // already exist. A null slot throws, and the catch then deletes the file.
                    for (int elmType = 0; elmType <= 5; elmType++)
                    {
                        var jsonContent = JObject.Parse((m_pDefaultSymbol[elmType]).ToJson());
                        // Property names are the layer name plus "Symbol". The loader ignores the
                        // names and relies only on the order of the properties.
                        jsonElmSymbolobj.Add(new JProperty(CHaModelBaseSrv.Instance.ElmType2LayerName(elmType) + "Symbol", jsonContent));
                    }

                    jsonMasterObject["ElementSymbols"] = jsonElmSymbolobj;

                    var jsonContent1 = JObject.Parse((m_pNodeTxtSymbol).ToJson());
                    jsonMasterObject["NodeTextSymbol"] = jsonContent1;

                    var jsonContent2 = JObject.Parse((m_pPipeTxtSymbol).ToJson());
                    jsonMasterObject["PipeTextSymbol"] = jsonContent2;

                    // false overwrites the whole file rather than appending to it.
                    using (StreamWriter sw = new StreamWriter(sFilePath, false))
                    using (JsonTextWriter jw = new JsonTextWriter(sw))
                    {
                        jsonMasterObject.WriteTo(jw);
                    }
                }
                catch (Exception)
                {
                    if (System.IO.File.Exists(sFilePath))
                        System.IO.File.Delete(sFilePath);
                }

                return true;
            });

            return returnValue;
        }
               

        /// <summary>
        /// resets the default symbol
        /// </summary>
        /// <param name="elementTypesToReset"></param>
        /// <returns></returns>
        public async Task<bool> ResetDefaultSymbolToSystemDefined(List<int> elementTypesToReset = null)
        {

            bool returnValue = false;
            // we had to wrap this method call using this method to avoid a "CannotRunOnCIMThreadException"
            await QueuedTask.Run(() =>
            {
                // The arrays are created only when missing, so a partial reset keeps the symbols
                // of the other element types.
                if (m_pDefaultRenderer == null)
                    m_pDefaultRenderer = new ArcGIS.Core.CIM.CIMUniqueValueRenderer[6];
                if (m_pDefaultSymbol == null)
                    m_pDefaultSymbol = new ArcGIS.Core.CIM.CIMSymbol[6];

                // A null or empty list resets every element type and both text symbols.
                bool bResetAll = elementTypesToReset == null || elementTypesToReset.Count == 0;

                #region Junction Symbol

                // setting the junction symbol to a circle with a green color
                if (bResetAll || elementTypesToReset.Contains(CHaModelBaseSrv.glBaseJctElm))
                {
                    // Alpha is on a 0 to 100 scale here, so 100 is fully opaque.
                    var pColor = ArcGIS.Core.CIM.CIMColor.CreateRGBColor(146, 212, 0, 100);
                    var pSym = SymbolFactory.Instance.ConstructPointSymbol(pColor, 4.0, SimpleMarkerStyle.Circle);
                    m_pDefaultSymbol[CHaModelBaseSrv.glBaseJctElm] = pSym;
                }

                #endregion

                #region Tank Symbol

                // setting the tank symbol to a custom character marker (from ESRI AMFM Water font) with a fill color of blue and an outline color of white
                if (bResetAll || elementTypesToReset.Contains(CHaModelBaseSrv.glBaseTankElm))
                {
                    var pColor = ArcGIS.Core.CIM.CIMColor.CreateRGBColor(0, 112, 255, 100);
                    var pOutlineColor = ArcGIS.Core.CIM.CIMColor.CreateRGBColor(255, 255, 255, 70);

                    // create a character marker for the symbol
                    // construct the symbol composition now
                    //  Character index, font family name, font style, size, color, not specifying optional ColorLocked
                    var pCharMarker = SymbolFactory.Instance.ConstructMarker(94, "ESRI AMFM Water", "Regular", 18, pColor) as ArcGIS.Core.CIM.CIMCharacterMarker;
                    pCharMarker.RotateClockwise = false;
                    pCharMarker.ColorLocked = false;

                    //Set the color of the symbol layer outline
                    var pPolySymbol = pCharMarker.Symbol; // get the polygon symbol composition of the character marker
                    // The character marker's polygon symbol holds the stroke at layer 0 and the
                    // fill at layer 1. The casts rely on that layout.
                    var pStroke = pPolySymbol.SymbolLayers[0] as CIMSolidStroke; // first symbol layer is the outline, which is stroke
                    // A stroke width of 0 hides the outline, so only the glyph fill shows.
                    pStroke.Width = 0;
                    pPolySymbol.SymbolLayers[0] = pStroke;

                    //Set the symbol fill color
                    var pFill = pPolySymbol.SymbolLayers[1] as CIMSolidFill; // second symbol layer is the glyph, which is fill
                    pFill.Color = pColor;
                    pPolySymbol.SymbolLayers[1] = pFill;

                    //Create a new point symbol and add the character marker
                    var pTankCharSym = SymbolFactory.Instance.ConstructPointSymbol(pCharMarker);

                    // Create another circle marker and add it to a symbol  
                    // First, create a circle marker 
                    var pLookupMarker = SymbolFactory.Instance.ConstructPointSymbol(pOutlineColor, 16.0, SimpleMarkerStyle.Circle);

                    // Construct the symbol layers composition
                    // This class takes building blocks as parameters, the first layer is the outline, second layer is the fill
                    // The fill should be defined within the marker symbol
                    var pBackGrdMarker = pLookupMarker.SymbolLayers[0] as ArcGIS.Core.CIM.CIMVectorMarker; // Background circle marker
                    // The background circle is colour-locked, so recolouring the symbol changes
                    // the glyph and leaves the circle white.
                    pBackGrdMarker.ColorLocked = true;
                    // Define the marker symbol
                    var pColorSymComposition = pBackGrdMarker.MarkerGraphics[0].Symbol as ArcGIS.Core.CIM.CIMPolygonSymbol; // marker symbol
                    pColorSymComposition.SymbolLayers[0] = SymbolFactory.Instance.ConstructStroke(pColor, 0.3, SimpleLineStyle.Solid); // stroke symbol layer
                    pColorSymComposition.SymbolLayers[1] = SymbolFactory.Instance.ConstructSolidFill(pOutlineColor); // fill symbol layer

                    //Assign the symbol layers to one point symbol
                    pTankCharSym.SymbolLayers = new ArcGIS.Core.CIM.CIMSymbolLayer[] { pTankCharSym.SymbolLayers[0], pLookupMarker.SymbolLayers[0] };

                    // Assign the new symbol to the map
                    m_pDefaultSymbol[CHaModelBaseSrv.glBaseTankElm] = pTankCharSym;
                }

                #endregion

                #region Reservoir Symbol

                // setting the reservoir symbol to a custom character marker (from ESRI Enviro Hazard font) with a fill color of blue and an outline color of white
                if (bResetAll || elementTypesToReset.Contains(CHaModelBaseSrv.glBaseReservoirElm))
                {
                    var pColor = ArcGIS.Core.CIM.CIMColor.CreateRGBColor(0, 112, 255, 100);
                    var pOutlineColor = ArcGIS.Core.CIM.CIMColor.CreateRGBColor(255, 255, 255, 70);

                    // create a character marker for the symbol
                    // construct the symbol composition now
                    //  Character index, font family name, font style, size, color, not specifying optional ColorLocked
                    var pCharMarker = SymbolFactory.Instance.ConstructMarker(63, "ESRI Enviro Hazard Sites", "Regular", 12, pColor) as ArcGIS.Core.CIM.CIMCharacterMarker;
                    pCharMarker.RotateClockwise = false;
                    pCharMarker.ColorLocked = false;

                    //Set the color of the symbol layer outline
                    var pPolySymbol = pCharMarker.Symbol; // get the polygon symbol composition of the character marker
                    var pStroke = pPolySymbol.SymbolLayers[0] as CIMSolidStroke; // first symbol layer is the outline, which is stroke
                    pStroke.Width = 0;
                    pPolySymbol.SymbolLayers[0] = pStroke;

                    //Set the symbol fill color
                    var pFill = pPolySymbol.SymbolLayers[1] as CIMSolidFill; // second symbol layer is the glyph, which is fill
                    pFill.Color = pColor;
                    pPolySymbol.SymbolLayers[1] = pFill;

                    //Create a new point symbol and add the character marker
                    var pReservoirCharSym = SymbolFactory.Instance.ConstructPointSymbol(pCharMarker);

                    // Create another circle marker and add it to a symbol  
                    // First, create a circle marker 
                    var pLookupMarker = SymbolFactory.Instance.ConstructPointSymbol(pOutlineColor, 16.0, SimpleMarkerStyle.Circle);

                    // Construct the symbol layers composition
                    // This class takes building blocks as parameters, the first layer is the outline, second layer is the fill
                    // The fill should be defined within the marker symbol
                    var pBackGrdMarker = pLookupMarker.SymbolLayers[0] as ArcGIS.Core.CIM.CIMVectorMarker; // Background circle marker
                    pBackGrdMarker.ColorLocked = true;
                    // Define the marker symbol
                    var pColorSymComposition = pBackGrdMarker.MarkerGraphics[0].Symbol as ArcGIS.Core.CIM.CIMPolygonSymbol; // marker symbol
                    pColorSymComposition.SymbolLayers[0] = SymbolFactory.Instance.ConstructStroke(pColor, 0.3, SimpleLineStyle.Solid); // stroke symbol layer
                    pColorSymComposition.SymbolLayers[1] = SymbolFactory.Instance.ConstructSolidFill(pOutlineColor); // fill symbol layer

                    //Assign the symbol layers to one point symbol
                    pReservoirCharSym.SymbolLayers = new ArcGIS.Core.CIM.CIMSymbolLayer[] { pReservoirCharSym.SymbolLayers[0], pLookupMarker.SymbolLayers[0] };

                    // Assign the new symbol to the map
                    m_pDefaultSymbol[CHaModelBaseSrv.glBaseReservoirElm] = pReservoirCharSym;
                }

                #endregion

                #region Pump Symbol

                // setting the symbol for pumps
                //  - a white character marker (ESRI Fire Incident NFPA) is drawn over a purple character marker from the AMFM font.
                //  - a purple marker from the AMFM font is drawn beside it.
                if (bResetAll || elementTypesToReset.Contains(CHaModelBaseSrv.glBasePumpElm))
                {
                    // colors
                    var pwhite = ArcGIS.Desktop.Mapping.ColorFactory.Instance.WhiteRGB;
                    var pPurple = ArcGIS.Core.CIM.CIMColor.CreateRGBColor(190, 41, 190, 100);

                    // generate symbol to be used by the renderer
                    // create the character marker
                    var pPumpChar = SymbolFactory.Instance.ConstructMarker(218, "ESRI Fire Incident NFPA", "Regular", 11, pwhite) as ArcGIS.Core.CIM.CIMCharacterMarker;
                    pPumpChar.ColorLocked = true;
                    pPumpChar.RotateClockwise = false;
                    // The white glyph is shifted down by one point to sit inside the purple body
                    // marker.
                    pPumpChar.OffsetY = -1;

                    // set the symbol layers for the outline and fill
                    var pPolySymbol = pPumpChar.Symbol;
                    var pStroke = pPolySymbol.SymbolLayers[0] as CIMSolidStroke;
                    pStroke.Width = 0.6;
                    pStroke.Color = pwhite;
                    pPolySymbol.SymbolLayers[0] = pStroke;

                    var pFill = pPolySymbol.SymbolLayers[1] as CIMSolidFill;
                    pFill.Color = pwhite;
                    pPolySymbol.SymbolLayers[1] = pFill;

                    //Create a new point symbol and add the character marker
                    var pPumpCharSym = SymbolFactory.Instance.ConstructPointSymbol(pPumpChar);

                    //  Create the marker symbol
                    var pPumpMarker = SymbolFactory.Instance.ConstructMarker(38, "ESRI AMFM Water", "Regular", 18, pPurple) as ArcGIS.Core.CIM.CIMCharacterMarker;
                    pPumpMarker.ColorLocked = false;

                    //Set the color of the symbol layer outline
                    pPolySymbol = pPumpMarker.Symbol;
                    pStroke = pPolySymbol.SymbolLayers[0] as CIMSolidStroke;
                    pStroke.Width = 0;
                    pPolySymbol.SymbolLayers[0] = pStroke;

                    //Set the symbol fill color
                    pFill = pPolySymbol.SymbolLayers[1] as CIMSolidFill;
                    pFill.Color = pPurple;
                    pPolySymbol.SymbolLayers[1] = pFill;

                    // create the marker for "lookup" symbol for the background symbol
                    var pLookupMarker = SymbolFactory.Instance.ConstructPointSymbol(pPumpMarker);  // background marker symbol
                    var pLookupCharacterMarker = SymbolFactory.Instance.ConstructMarker(97, "ESRI AMFM Water", "Regular", 12, pPurple) as ArcGIS.Core.CIM.CIMCharacterMarker;
                    pLookupCharacterMarker.ColorLocked = false;
                    pLookupCharacterMarker.RotateClockwise = false;
                    // The small marker is offset 6.75 points to the right, so it draws beside the
                    // main marker.
                    pLookupCharacterMarker.OffsetX = 6.75;

                    //Set the color of the symbol layer outline
                    pPolySymbol = pLookupCharacterMarker.Symbol;
                    pStroke = pPolySymbol.SymbolLayers[0] as CIMSolidStroke;
                    pStroke.Width = 0;
                    pPolySymbol.SymbolLayers[0] = pStroke;

                    //Set the symbol fill color
                    pFill = pPolySymbol.SymbolLayers[1] as CIMSolidFill;
                    pFill.Color = pPurple;
                    pPolySymbol.SymbolLayers[1] = pFill;

                    // Create a marker symbol for the lookup character symbol
                    var pLookupCharacterSymbol = SymbolFactory.Instance.ConstructPointSymbol(pLookupCharacterMarker);

                    //  Create the point symbol from the symbol layers built from:
                    //    - the main dynamic marker symbol
                    //    - Standard marker symbol from the AMFM font
                    pPumpCharSym.SymbolLayers = new ArcGIS.Core.CIM.CIMSymbolLayer[] { pPumpCharSym.SymbolLayers[0],
                                                                                    pLookupMarker.SymbolLayers[0],
                                                                                    pLookupCharacterSymbol.SymbolLayers[0] };
                    // Assign the new symbol to the map
                    m_pDefaultSymbol[CHaModelBaseSrv.glBasePumpElm] = pPumpCharSym;
                    // The pump symbol gets rotation turned back on, so a later
                    // ResetDefaultRenderers rotates it again.
                    ZentaRio.Common.HxDll.Hx_DataBagSaveBool(0, "General", "Dynamic Rotation " + CHaModelBaseSrv.glBasePumpElm.ToString(), true);
                }

                #endregion

                #region Valve Symbol

                // setting the valve symbol to a custom character marker (from AMFM Water font) with a gold fill color over a white background marker
                if (bResetAll || elementTypesToReset.Contains(CHaModelBaseSrv.glBaseValveElm))
                {
                    // colors
                    var pWhiteLookupColor = ArcGIS.Desktop.Mapping.ColorFactory.Instance.WhiteRGB;
                    // valve color
                    var pValvesColor = ArcGIS.Core.CIM.CIMColor.CreateRGBColor(203, 173, 5, 100);


                    // create the valve character marker symbol
                    var pValveSym = SymbolFactory.Instance.ConstructMarker(39, "ESRI AMFM Water", "Regular", 18, pValvesColor) as ArcGIS.Core.CIM.CIMCharacterMarker;
                    pValveSym.ColorLocked = false;
                    pValveSym.RotateClockwise = false;

                    //Set the color of the symbol layer outline
                    var pPolySymbol = pValveSym.Symbol;
                    var pStroke = pPolySymbol.SymbolLayers[0] as CIMSolidStroke;
                    pStroke.Width = 0;
                    pPolySymbol.SymbolLayers[0] = pStroke;

                    //Set the symbol fill color
                    var pFill = pPolySymbol.SymbolLayers[1] as CIMSolidFill;
                    pFill.Color = pValvesColor;
                    pPolySymbol.SymbolLayers[1] = pFill;

                    //Create a new point symbol and add the character marker
                    var pValveCharSym = SymbolFactory.Instance.ConstructPointSymbol(pValveSym);

                    // create the lookup character marker symbol
                    var pLookUpCharSym = SymbolFactory.Instance.ConstructMarker(38, "ESRI AMFM Water", "Regular", 18, pWhiteLookupColor) as ArcGIS.Core.CIM.CIMCharacterMarker;
                    // The white backing glyph is colour-locked, so a colour change recolours only
                    // the valve glyph and the side marker.
                    pLookUpCharSym.ColorLocked = true;

                    //Set the color of the symbol layer outline
                    pPolySymbol = pLookUpCharSym.Symbol;
                    pStroke = pPolySymbol.SymbolLayers[0] as CIMSolidStroke;
                    pStroke.Width = 0;
                    pPolySymbol.SymbolLayers[0] = pStroke;

                    //Set the symbol fill color
                    pFill = pPolySymbol.SymbolLayers[1] as CIMSolidFill;
                    pFill.Color = pWhiteLookupColor;
                    pPolySymbol.SymbolLayers[1] = pFill;

                    var pLookupCharSymbol = SymbolFactory.Instance.ConstructPointSymbol(pLookUpCharSym);

                    // create a character marker for the symbol
                    // construct the symbol composition now
                    //  Character index, font family name, font style, size, color, not specifying optional ColorLocked
                    var pCharMarker = SymbolFactory.Instance.ConstructMarker(97, "ESRI AMFM Water", "Regular", 12, pWhiteLookupColor) as ArcGIS.Core.CIM.CIMCharacterMarker;
                    pCharMarker.ColorLocked = false;
                    pCharMarker.RotateClockwise = false;
                    pCharMarker.OffsetX = 6.75;

                    //Set the color of the symbol layer outline
                    pPolySymbol = pCharMarker.Symbol; // get the polygon symbol composition of the character marker
                    pStroke = pPolySymbol.SymbolLayers[0] as CIMSolidStroke; // first symbol layer is the outline, which is stroke
                    pStroke.Width = 0;
                    pPolySymbol.SymbolLayers[0] = pStroke;

                    //Set the symbol fill color
                    pFill = pPolySymbol.SymbolLayers[1] as CIMSolidFill; // second symbol layer is the fill
                    pFill.Color = pValvesColor;
                    pPolySymbol.SymbolLayers[1] = pFill;

                    //Create a new point symbol and add the character marker
                    var pCharMarkerSym = SymbolFactory.Instance.ConstructPointSymbol(pCharMarker);

                    //Assign the symbol layers to one point symbol
                    pValveCharSym.SymbolLayers = new ArcGIS.Core.CIM.CIMSymbolLayer[] { pValveCharSym.SymbolLayers[0],
                                                                                     pLookupCharSymbol.SymbolLayers[0],
                                                                                     pCharMarkerSym.SymbolLayers[0] };

                    // Assign the new symbol to the map
                    m_pDefaultSymbol[CHaModelBaseSrv.glBaseValveElm] = pValveCharSym;
                    // As with pumps, rebuilding the valve symbol restores dynamic rotation to on.
                    ZentaRio.Common.HxDll.Hx_DataBagSaveBool(0, "General", "Dynamic Rotation " + CHaModelBaseSrv.glBaseValveElm.ToString(), true);
                }

                #endregion

                #region Pipe Symbol

                // setting the pipe symbol to a line with a custom color and size
                if (bResetAll || elementTypesToReset.Contains(CHaModelBaseSrv.glBasePipeElm))
                {
                    var pColor = ArcGIS.Core.CIM.CIMColor.CreateRGBColor(0, 120, 175, 100);
                    // A width of 1 matches the default pipe symbol size set in InitClass.
                    var pSym = SymbolFactory.Instance.ConstructLineSymbol(pColor, 1, SimpleLineStyle.Solid);

                    // Assign the new symbol to the map
                    m_pDefaultSymbol[CHaModelBaseSrv.glBasePipeElm] = pSym;
                }

                #endregion

                #region Default Text Symbols

                // Any node type in the list rebuilds the shared node text symbol, because
                // junctions, tanks, reservoirs, pumps and valves all use that one symbol. An empty
                // or null list already counts as reset-all through bResetAll, so the null checks
                // here only matter when the list is non-empty.
                if (bResetAll || elementTypesToReset != null &&
                   (elementTypesToReset.Contains(CHaModelBaseSrv.glBaseJctElm) ||
                    elementTypesToReset.Contains(CHaModelBaseSrv.glBaseTankElm) ||
                    elementTypesToReset.Contains(CHaModelBaseSrv.glBaseReservoirElm) ||
                    elementTypesToReset.Contains(CHaModelBaseSrv.glBasePumpElm) ||
                    elementTypesToReset.Contains(CHaModelBaseSrv.glBaseValveElm)))
                {
                    //Junction symbol for now
                    ArcGIS.Core.CIM.CIMColor textColor = ArcGIS.Desktop.Mapping.ColorFactory.Instance.BlackRGB;
                    ArcGIS.Core.CIM.CIMTextSymbol textSym = SymbolFactory.Instance.ConstructTextSymbol(textColor, 8, "Arial", "Regular");
                    m_pNodeTxtSymbol = textSym;
                }
                if (bResetAll || elementTypesToReset != null &&
                   (elementTypesToReset.Contains(CHaModelBaseSrv.glBasePipeElm)))
                {
                    //Pipe symbol for now
                    ArcGIS.Core.CIM.CIMColor textColor = ArcGIS.Desktop.Mapping.ColorFactory.Instance.BlackRGB;
                    ArcGIS.Core.CIM.CIMTextSymbol textSym = SymbolFactory.Instance.ConstructTextSymbol(textColor, 8, "Arial", "Regular");
                    m_pPipeTxtSymbol = textSym;
                }
                #endregion

                returnValue = true;
            });

            return returnValue;
        }


        /// <summary>
        /// Return the display type index of default map theme
        /// </summary>
        /// <returns></returns>
        public int GetMapDisplayType()
        {
            return (int)CHaMapSrv.Instance.GetMapDisplayWorkflow();
        }

        /// <summary>
        /// Updates the map with the specified element list.
        /// </summary>
        /// <param name="elemList">The element list.</param>
        public async Task UpdateMap(IList<int> elemList)
        {
            var map = CHaMapSrv.Instance.GetAoFocusMap();
            if (map is null) return;

            var tt = CHaSrvMapDisplay.Instance.LoadActiveSubThemes();
            if (tt == null || tt.Count == 0)
                return;

            var newList = new List<SubTheme>();
            foreach (SubTheme t in tt)
            {
                // A sub-theme is kept when its display layer already exists on the map or its
                // element type is in elemList. An empty elemList therefore only refreshes layers
                // that are already present.
                if ((CHaMapSrv.Instance.SrvRenderer.GetDisplayLayer(t.ElementType, map) is not null) || elemList.Contains(t.ElementType))
                {
                    newList.Add(t);
                }
            }

            var mapThemeList = CHaSrvMapDisplay.Instance.LoadAllMapThemes();
            if (mapThemeList == null)
                return;
            MapTheme theme = null;
            // The last used map theme is matched by name without regard to case. If it is not
            // found, the first theme is used, and a list with no themes passes null on.
            var themeName = HxDll.DataBagGetString(1, "General", "Last Map Theme", "");
            if (!string.IsNullOrEmpty(themeName))
            {
                theme = mapThemeList.Where(t => t.Name.ToUpper() == themeName.ToUpper()).FirstOrDefault();
            }
            // check again if we can't find the theme
            if (theme == null)
            {
                theme = mapThemeList != null ? mapThemeList.FirstOrDefault() : null;
            }

            await CHaSrvMapDisplay.Instance.UpdateMapDisplayWithMapTheme(theme, newList);
        }

        public async Task UpdateMap(MapTheme theme)
        {
            if (theme == null)
                return;

            // This overload uses the theme's own active sub-themes without filtering them against
            // the map.
            await CHaSrvMapDisplay.Instance.UpdateMapDisplayWithMapTheme(theme, theme.ActiveSubThemes);
        }

        public FeatureLayer GetDisplayLayer(int elmType, Map map)
        {
            if (map is null)
            {
                return null;
            }

            // Types 0 to 5 map to "<type> Display" layers and type 6 to the "Flow Direction"
            // polyline layer.
            if ((elmType < 0 || elmType > 6))
                return null;

            // Display layers are looked up only inside the group layer named "Map Theme", without
            // regard to case. Without that group, the result is null.
            var themeGroup = map.GetLayersAsFlattenedList().OfType<GroupLayer>().Where(gl => gl.Name.ToUpper() == "Map Theme".ToUpper()).FirstOrDefault();
            if (themeGroup == null)
                return null;
            FeatureLayer pFeatureLayer = null;
            if (elmType == 6)
            {
                pFeatureLayer = CHaLayerSrv.GetFeatureLayerByLayerTitle(map, "Flow Direction", themeGroup, ArcGIS.Core.CIM.esriGeometryType.esriGeometryPolyline);
            }
            else
            {
                // Only the pipe type is looked up as a polyline layer; every other element type is
                // looked up as a point layer.
                pFeatureLayer = CHaLayerSrv.GetFeatureLayerByLayerTitle(map, CHaModelBaseSrv.Instance.GetStringElmType(elmType) + " Display",
                                                                        themeGroup, elmType == CHaModelBaseSrv.glBasePipeElm ? ArcGIS.Core.CIM.esriGeometryType.esriGeometryPolyline : ArcGIS.Core.CIM.esriGeometryType.esriGeometryPoint);
            }

            return pFeatureLayer;
        }

        public FeatureLayer GetDisplayLayer(int elmType)
        {
            if (MapView.Active is null || MapView.Active.Map is null)
                return null;

            return GetDisplayLayer(elmType, MapView.Active.Map);
        }
    }
}
