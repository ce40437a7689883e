/*
 * Saves the settings of the preferences form and handles its buttons and checkboxes. cmdOK_Click
 * first runs InputValified and then SaveData. SaveData writes each control's value to the project
 * INI file, to HxDll system variables and data-bag entries, and to fields of the renderer
 * m_oRenderer. While it does so it raises the flags m_bResetDisplay, m_bRefreshMap,
 * m_bRedrawDomain and m_bResetInitStatus when a display setting changes. After the form closes,
 * cmdOK_Click reads m_bResetDisplay, m_bRedrawDomain and m_bRefreshMap to decide which map updates
 * to await. The placement, text-symbol and labeling buttons change m_oRenderer at once, without
 * waiting for OK.
 */
using System;
using System.Drawing;
using Microsoft.VisualBasic;

namespace ZentaRio.HaMapSrv
{
    public partial class frmPreferences : System.Windows.Forms.Form
    {
        /// <summary>
        /// Copies every control on the form into its store, in a fixed order: INI file, system
        /// variables, data bag, renderer fields, selection settings, ID suggestions, symbol sizes,
        /// then ArcGIS Online info. An exception part-way leaves the earlier stores already
        /// written; cmdOK_Click's catch reports it.
        /// </summary>
        private bool SaveData()
        {
            var pStrHand = new Obvebex.HaTools.CHaStrHandle();
            var pWinAPI = new Obvebex.HaTools.CHaWinAPI();
            Obvebex.Common.Interfaces.IHaApplication pApp = CHaMapSrv.Instance.AoApp;
            if (pApp is not null)
            {
                var pMap = pApp.FocusMap;
            }

            // The project INI file sits in the folder returned by GetPrjDBPath. The two batch
            // options are written as the strings TRUE or FALSE under the Setting section.
            string sPrjDBFile = Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath() + "\\Project.ini";

            pWinAPI.WriteIniString(sPrjDBFile, "Setting", "Batch Import", chkBatchImport.CheckState == System.Windows.Forms.CheckState.Checked ? "TRUE" : "FALSE");
            pWinAPI.WriteIniString(sPrjDBFile, "Setting", "Batch Export", chkBatchExport.CheckState == System.Windows.Forms.CheckState.Checked ? "TRUE" : "FALSE");
            m_oRenderer.m_nPreferenceTabIndex = sstab.SelectedIndex;
            bool bAutoLength = chkAutoLength.CheckState == System.Windows.Forms.CheckState.Checked;
            // For each boolean system variable, the checkbox state goes in the last argument and
            // the string, integer and double arguments are empty or zero. The numeric and text
            // settings further down fill the argument they need and pass true as the last one.
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoLength, "", 0, 0.0, bAutoLength));
            bool bAutoSave = chkAutoSaving.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoRecSave, "", 0, 0.0, bAutoSave));
            bool bAutoPack = chkAutoPack.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoPack, "", 0, 0.0, bAutoPack));
            bool bCfmDel = chkDeleteConfirm.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVConfirmDelete, "", 0, 0.0, bCfmDel));
            bool bAutoSet = chkAutoDemandSet.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoDemandReset, "", 0, 0.0, bAutoSet));
            bool bAutoInc = chkAutoLinkNodeInclude.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoLinkNodeInclude, "", 0, 0.0, bAutoInc));
            bool bAutoUpdate = chkAutoRelateUpdate.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoRelateUpdate, "", 0, 0.0, bAutoUpdate));
            bool bAutoOpen = chkAutoOuputOpen.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoOutputOpen, "", 0, 0.0, bAutoOpen));
            bool bAutoRecall = chkAutoOutputRemenber.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoOutputRemember, "", 0, 0.0, bAutoRecall));
            bool bSaveAs = chkSaveAsOutput.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVSaveAsOutput, "", 0, 0.0, bSaveAs));
            bool bAutoLinkDel = chkAutoLinkDelete.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoLinkDeletion, "", 0, 0.0, bAutoLinkDel));
            bool bVirtualDB = chkVirtualDB.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVUseVirtualDB, "", 0, 0.0, bVirtualDB));
            bool bNoOverWrite = chkSingleOutput.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVOpenSingleReport, "", 0, 0.0, bNoOverWrite));
            bool bExportSimulationSummary = chkExportSimulation.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVExportRunResults, "", 0, 0.0, bExportSimulationSummary));
            bool bOptimizeSpeed = chkOptimizeSpeed.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVOptimizeRun, "", 0, 0.0, bOptimizeSpeed));


            // This flag is inverted: an unchecked chkDuplicateReport stores true under "No
            // Duplicate Output Report", and a checked one stores false.
            bool bNoDupReport = chkDuplicateReport.CheckState == System.Windows.Forms.CheckState.Unchecked;
            ZentaRio.Common.HxDll.Hx_DataBagSaveBool(1, "General", "No Duplicate Output Report", bNoDupReport);
            bool bSaveScenario = chkSuffixScenarioID.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.Hx_DataBagSaveBool(1, "General", "Suffix Scenario in Printing Graph", bSaveScenario);
            bool bHtmlHelpDllWindows = chkMultipleHelpWindows.CheckState == System.Windows.Forms.CheckState.Checked;

            // These three entries and Display Description pass 0 as the first data-bag argument,
            // while the entries above and the Network Trace entries pass 1.
            ZentaRio.Common.HxDll.Hx_DataBagSaveBool(0, "General", "Multiple Window Help", bHtmlHelpDllWindows);
            bool bWarnReset = chkWarnReset.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.Hx_DataBagSaveBool(0, "General", "Warn Reset", bWarnReset);
            bool y0 = chkYOrigin0.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.Hx_DataBagSaveBool(0, "General", "Y Axis Zero Origin", y0);
            // Display Description is saved as a long, not a bool: 1 when checked and 0 otherwise.
            int nDisplayDescription = 0;
            if (chkDisplayDescription.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                nDisplayDescription = 1;
            }

            ZentaRio.Common.HxDll.Hx_DataBagSaveLong(0, "General", "Display Description", nDisplayDescription);
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVLengthScale, "", 0, pStrHand.Str2Dbl(txtLengthScale.Text), true));
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAppTextEditor, txtTextEditor.Text, 0, 0.0, true));
            // Set on every call, before any of the comparisons below. The later conditional sets
            // of this flag therefore change nothing, and it is always true when SaveData returns.
            m_bResetDisplay = true;
            // Read-modify-write of system variable 6004 so that only bit 64 changes and every
            // other bit is kept. For example, 5 becomes 69 when chkDispSurgeScen is checked, and
            // 69 becomes 5 when it is cleared.
            int nSurgeDisplay = ZentaRio.Common.HxDll.Hx_GetSysLong(6004);
            nSurgeDisplay = chkDispSurgeScen.Checked ? nSurgeDisplay | 64 : nSurgeDisplay & ~64;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar(6004, "", nSurgeDisplay, 0.0, true));

            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVNodeZoomInScale, "", 0, pStrHand.Str2Dbl(txtNodeZoomFactor.Text), true));
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVLinkZoomInScale, "", 0, pStrHand.Str2Dbl(txtLinkZoomFactor.Text), true));
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVDecimalPlace, "", pStrHand.Str2Lng(txtDecimalPlace.Text), 0.0, true));


            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVMinSearchDist, "", 0, pStrHand.Str2Dbl(txtMinSearchDist.Text), true));
            // Colors are compared and stored as OLE integers from ColorTranslator.ToOle. The
            // renderer field is overwritten, and the reset flag raised, only when the picked color
            // differs from the stored one.
            if (m_oRenderer.m_nDomainColor != ColorTranslator.ToOle(picDomainColor.BackColor))
            {
                m_bResetDisplay = true;
                m_oRenderer.m_nDomainColor = ColorTranslator.ToOle(picDomainColor.BackColor);
            }

            // The selection color is stored without comparison and raises no flag, so a change to
            // it alone asks for no map update.
            m_oRenderer.m_nHighlightColor = ColorTranslator.ToOle(picSelectionColor.BackColor);
            if (m_oRenderer.m_nInactiveColor != ColorTranslator.ToOle(picFacilityColor.BackColor))
            {
                m_bResetDisplay = true;
                m_oRenderer.m_nInactiveColor = ColorTranslator.ToOle(picFacilityColor.BackColor);
            }

            // Each renderer option below follows the same pattern: it is compared with its
            // checkbox and, only on a difference, updated and a flag raised. Inactive display
            // raises m_bResetDisplay; the flow-direction, check-valve and arrow options raise
            // m_bRefreshMap.
            if (m_oRenderer.m_bShowInactive != (chkShowUnactive.CheckState == System.Windows.Forms.CheckState.Checked))
            {
                m_bResetDisplay = true;
                m_oRenderer.m_bShowInactive = chkShowUnactive.CheckState == System.Windows.Forms.CheckState.Checked;
            }

            if (m_oRenderer.m_bShowFlowDirection != (chkShowFlowDirection.CheckState == System.Windows.Forms.CheckState.Checked))
            {
                m_bRefreshMap = true;
                m_oRenderer.m_bShowFlowDirection = chkShowFlowDirection.CheckState == System.Windows.Forms.CheckState.Checked;
            }

            if (m_oRenderer.m_bApplyFlowDirectionDomain != (chkApplyFlowArrowDomain.CheckState == System.Windows.Forms.CheckState.Checked))
            {
                m_bRefreshMap = true;
                m_oRenderer.m_bApplyFlowDirectionDomain = chkApplyFlowArrowDomain.CheckState == System.Windows.Forms.CheckState.Checked;
            }

            if (m_oRenderer.m_bShowCVDirection != (chkShowChkValveDir.CheckState == System.Windows.Forms.CheckState.Checked))
            {
                m_bRefreshMap = true;
                m_oRenderer.m_bShowCVDirection = chkShowChkValveDir.CheckState == System.Windows.Forms.CheckState.Checked;
            }

            // Domain highlighting also raises m_bRedrawDomain, which cmdOK_Click uses to call
            // UpdateMap when no full reset is requested.
            if (m_oRenderer.m_bHighlightDomain != (chkHighlightDomain.CheckState == System.Windows.Forms.CheckState.Checked))
            {
                m_bRefreshMap = true;
                m_bRedrawDomain = true;
                m_oRenderer.m_bHighlightDomain = chkHighlightDomain.CheckState == System.Windows.Forms.CheckState.Checked;
            }

            // Stored inverted. m_bHighLighInactive becomes true when chkColorInactive is
            // unchecked, and a refresh is flagged only when that inverted value differs from the
            // stored one.
            if (m_oRenderer.m_bHighLighInactive != !(chkColorInactive.CheckState == System.Windows.Forms.CheckState.Checked))
            {
                m_bRefreshMap = true;
                m_oRenderer.m_bHighLighInactive = !(chkColorInactive.CheckState == System.Windows.Forms.CheckState.Checked);
            }

            if (m_oRenderer.m_bAutoScaleArrowSize != (chkAutoScale.CheckState == System.Windows.Forms.CheckState.Checked))
            {
                m_bRefreshMap = true;
                m_oRenderer.m_bAutoScaleArrowSize = chkAutoScale.CheckState == System.Windows.Forms.CheckState.Checked;
            }

            // The contour ID is taken as the GetFirstToken result of the combo text with a comma
            // separator. A changed, non-empty ID asks for a map refresh; changing it to empty
            // stores the empty ID but raises no flag.
            if (m_oRenderer.m_sContourID != pStrHand.GetFirstToken(cmbUpdateContour.Text, ","))
            {
                m_oRenderer.m_sContourID = pStrHand.GetFirstToken(cmbUpdateContour.Text, ",");
                if (m_oRenderer.m_sContourID.Length > 0)
                {
                    m_bRefreshMap = true;
                }
            }

            // The status symbol switch and the status color also raise m_bResetInitStatus as well
            // as m_bRefreshMap.
            if (m_oRenderer.m_bShowStatusSymbol != (chkShowStatus.CheckState == System.Windows.Forms.CheckState.Checked))
            {
                m_bResetInitStatus = true;
                m_bRefreshMap = true;
                m_oRenderer.m_bShowStatusSymbol = chkShowStatus.CheckState == System.Windows.Forms.CheckState.Checked;
            }

            if (m_oRenderer.m_nStatusColor != ColorTranslator.ToOle(picStatusColor.BackColor))
            {
                m_bResetInitStatus = true;
                m_bRefreshMap = true;
                m_oRenderer.m_nStatusColor = ColorTranslator.ToOle(picStatusColor.BackColor);
            }

            // SelectedIndex is -1 when nothing is chosen in the combo, and that -1 is saved as is.
            int nGoogleMapsIdx = cmbGoogleMapsLink.SelectedIndex;
            ZentaRio.Common.HxDll.Hx_DataBagSaveLong(1, "General", "Google Maps Link", nGoogleMapsIdx);

            if (pApp is not null)
            {
                // Convert.ToInt32 throws FormatException on text that is not an integer.
                // InputValified checks this text first when the call comes from cmdOK_Click.
                pApp.SearchTolerancePixels = Convert.ToInt32(txtSelectTolerance.Text);
            }

            // select option
            ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                if (pApp is not null)
                {
                    if (optSelWindow.Checked)
                    {
                        ArcGIS.Desktop.Mapping.SelectionEnvironment.SetSelectionMethod(ArcGIS.Desktop.Mapping.SelectionMethod.Contains);
                    }
                    else if (optSelCrossing.Checked)
                    {
                        ArcGIS.Desktop.Mapping.SelectionEnvironment.SetSelectionMethod(ArcGIS.Desktop.Mapping.SelectionMethod.Intersect);
                    }
                }
            });

            // The shape choice is stored on the CHaMapSrv singleton as 1 for polygon and 0 for any
            // other option, and only when Instance is not null.
            if (optPoly.Checked)
            {
                if (CHaMapSrv.Instance is not null)
                {
                    CHaMapSrv.Instance.SelectShape = 1;
                }
            }
            else
            {
                if (CHaMapSrv.Instance is not null)
                {
                    CHaMapSrv.Instance.SelectShape = 0;
                }
            }

            // The trace options go to the "Network Trace" data-bag section. The four combo entries
            // store the GetFirstToken result of their text with a comma separator, not the full
            // display text.
            bool isUseExtendOption = chkTraceOption.Checked;
            ZentaRio.Common.HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Use Extended Options", isUseExtendOption);
            bool isResetClsFacilitySS = chkTraceResetClosed.Checked;
            ZentaRio.Common.HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Reset Closed Facility SS", isResetClsFacilitySS);
            bool isResetVisitedFacilitySS = chkTraceResetVisited.Checked;
            ZentaRio.Common.HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Reset Visited Facility SS", isResetVisitedFacilitySS);
            bool isResetDomain = chkTraceResetDomain.Checked;
            ZentaRio.Common.HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Reset Domain", isResetDomain);
            bool isUseVisitedFacilitySS = radTraceVisitedSS.Checked;
            ZentaRio.Common.HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Use Visited Facility SS", isUseVisitedFacilitySS);
            ZentaRio.Common.HxDll.Hx_DataBagSaveString(1, "Network Trace", "Closeable Facility SS", pStrHand.GetFirstToken(cboTraceCloseable.Text, ","));
            ZentaRio.Common.HxDll.Hx_DataBagSaveString(1, "Network Trace", "Closed Facility SS", pStrHand.GetFirstToken(cboTraceClosed.Text, ","));
            ZentaRio.Common.HxDll.Hx_DataBagSaveString(1, "Network Trace", "Source Filter SS", pStrHand.GetFirstToken(cboTraceTargetSS.Text, ","));
            ZentaRio.Common.HxDll.Hx_DataBagSaveString(1, "Network Trace", "Visited Facility SS", pStrHand.GetFirstToken(cboTraceVisited.Text, ","));

            bool bIdSuggestion = chkIdSuggestion.CheckState == System.Windows.Forms.CheckState.Checked;
            ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_SetSysVar((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVSuggestID,
                "", 0, 0.0, bIdSuggestion));


            // Exactly 50 rows of the ID suggestion grid are written, each by its row index.
            // Convert.ToInt32 turns a null cell value into 0, and a value it cannot convert
            // throws. Column 0 is the type, 1 the ID, 2 the start value and 3 the description,
            // which is stored separately through CHaMapIDSuggest.
            for (int i = 0; i < 50; i++)
            {
                string sType = Obvebex.HaTools.CHaStrHandle.StrTrim(spdIdSuggestion.ActiveSheet.Cells[i, 0].Text);
                int nID = Convert.ToInt32(spdIdSuggestion.ActiveSheet.Cells[i, 1].Value);
                int nStart = Convert.ToInt32(spdIdSuggestion.ActiveSheet.Cells[i, 2].Value);
                ZentaRio.Common.HxDll.Hx_IDSetSuggestion(i, sType, nID, nStart);
                Obvebex.Common.Core.Classes.CHaMapIDSuggest.SetDescription(i, spdIdSuggestion.ActiveSheet.Cells[i, 3].Text);
            }

            if (m_oRenderer.m_rSymSizeJunction != pStrHand.Str2Dbl(lstSymSize[0].Text))
            {
                m_oRenderer.m_rSymSizeJunction = pStrHand.Str2Dbl(lstSymSize[0].Text);
                m_bResetDisplay = true;
            }

            if (m_oRenderer.m_rSymSizeTank != pStrHand.Str2Dbl(lstSymSize[1].Text))
            {
                m_oRenderer.m_rSymSizeTank = pStrHand.Str2Dbl(lstSymSize[1].Text);
                m_bResetDisplay = true;
            }

            if (m_oRenderer.m_rSymSizeReservoir != pStrHand.Str2Dbl(lstSymSize[2].Text))
            {
                m_oRenderer.m_rSymSizeReservoir = pStrHand.Str2Dbl(lstSymSize[2].Text);
                m_bResetDisplay = true;
            }

            if (m_oRenderer.m_rSymSizePump != pStrHand.Str2Dbl(lstSymSize[3].Text))
            {
                m_oRenderer.m_rSymSizePump = pStrHand.Str2Dbl(lstSymSize[3].Text);
                m_bResetDisplay = true;
            }

            if (m_oRenderer.m_rSymSizeValve != pStrHand.Str2Dbl(lstSymSize[4].Text))
            {
                m_oRenderer.m_rSymSizeValve = pStrHand.Str2Dbl(lstSymSize[4].Text);
                m_bResetDisplay = true;
            }

            if (m_oRenderer.m_rSymSizePipe != pStrHand.Str2Dbl(lstSymSize[5].Text))
            {
                m_oRenderer.m_rSymSizePipe = pStrHand.Str2Dbl(lstSymSize[5].Text);
                m_bResetDisplay = true;
            }

            if (m_oRenderer.m_rSymSizeArrow != pStrHand.Str2Dbl(lstSymSize[6].Text))
            {
                m_bRefreshMap = true;
                m_oRenderer.m_rSymSizeArrow = pStrHand.Str2Dbl(lstSymSize[6].Text);
            }

            m_oRenderer.m_bJctSymOutline = chkOutline.CheckState == System.Windows.Forms.CheckState.Checked;
            // All six default symbols, indexes 0 to 5, are handed to the renderer on every save,
            // whether or not they changed.
            for (int i = 0; i <= 5; i++)
            {
                m_oRenderer.SetDefaultSymbol(i, m_pDefaultSymbol[i]);
            }


            // *****************************************************
            // save arcgis online info
            // *****************************************************
            if (m_pArcGISOnlineInfo is not null)
            {
                // Name and URL are cleared first, so when no service row is selected, empty
                // strings are saved. When one is selected, the first selected row's text gives the
                // name and its second column gives the URL.
                m_pArcGISOnlineInfo.m_sArcGISOnlineServiceName = "";
                m_pArcGISOnlineInfo.m_sArcGISOnlineURL = "";
                if (lv_services.Items.Count > 0 &&
                    lv_services.SelectedItems.Count > 0)
                {
                    m_pArcGISOnlineInfo.m_sArcGISOnlineServiceName = lv_services.SelectedItems[0].Text;
                    m_pArcGISOnlineInfo.m_sArcGISOnlineURL = lv_services.SelectedItems[0].SubItems[1].Text;
                }

                m_pArcGISOnlineInfo.m_bArcGISOnlineAutoUpdate = chkAutoUpdateAGO.Checked;
                CHaArcGISOnline.SaveArcGISOnlineInfo(m_pArcGISOnlineInfo);
            }

            // Reached on every path that throws no exception.
            return true;
        }

        /// <summary>
        /// Checks the decimal-place box with bounds 0 and 9, then the selection-tolerance box. It
        /// stops at the first failure: it switches sstab to tab 1, focuses the failing text box and
        /// returns false.
        /// </summary>
        private bool InputValified()
        {
            bool functionReturnValue = false;
            if (!Obvebex.Common.Core.CHaEditingSrv.IsTextInputValid(txtDecimalPlace.Text.Trim(), false,
                ZentaRio.HaMapSrv.Properties.Resources.STR_PLEASE_ENTER_AN_INTEGER_BETWEEN_TO_FOR, true, true, 0, 9))
            {
                sstab.SelectedIndex = 1;
                txtDecimalPlace.Focus();
                return functionReturnValue;
            }

            if (!Obvebex.Common.Core.CHaEditingSrv.IsTextInputValid(txtSelectTolerance.Text.Trim(), false, ZentaRio.HaMapSrv.Properties.Resources.STR_PLEASE_ENTER_AN_POSITIVE_INTEGER_FOR, true, false, 0, null))
            {
                sstab.SelectedIndex = 1;
                txtSelectTolerance.Focus();
                return functionReturnValue;
            }

            return true;

        }

        public void chkShowFlowDirection_CheckStateChanged(Object eventSender, EventArgs eventArgs)
        {
            // The apply-to-domain option is enabled only while flow direction display is checked,
            // and the check runs on every state change.
            chkApplyFlowArrowDomain.Enabled = (chkShowFlowDirection.CheckState == System.Windows.Forms.CheckState.Checked);
        }

        public void chkVirtualDB_CheckStateChanged(Object eventSender, EventArgs eventArgs)
        {
            if (chkVirtualDB.CheckState == System.Windows.Forms.CheckState.Unchecked)
            {
                // Unchecking Virtual DB shows an OK/Cancel warning, and Cancel checks the box
                // again. Re-checking raises this event once more, but the Checked state skips the
                // prompt, so it does not loop.
                if (Obvebex.Common.Core.CMsgSrv.SysMsg(
                    "\r\n"
                    + ZentaRio.HaMapSrv.Properties.Resources.STR_VIRTUAL_DB_FOR_THIS_PROJECT_WILL_BE
                    + "\r\n"
                    + ZentaRio.HaMapSrv.Properties.Resources.STR_TURNING_OFF_VIRTUAL_DB_TO_ALLOW_DIRECT
                    + ZentaRio.HaMapSrv.Properties.Resources.STR_DOING_SO_WILL_INSTANTLY_FLUSH_ANY
                    + ZentaRio.HaMapSrv.Properties.Resources.STR_ABORTING_EDITING_SESSION_OF_THE
                    + ZentaRio.HaMapSrv.Properties.Resources.STR_OFTEN_REQUIRE_UPDATE_MAP_FROM_DB_TO
                    , Obvebex.Common.CHaMsgInfo.MsgType.Warning, Obvebex.Common.CHaMsgInfo.MsgPlace.PRE_ED, MsgBoxStyle.OkCancel, false, true, "") == MsgBoxResult.Cancel)
                {
                    chkVirtualDB.CheckState = System.Windows.Forms.CheckState.Checked;
                }
            }
        }

        public void cmdCancel_Click(Object eventSender, EventArgs eventArgs)
        {
            // Closes without calling SaveData. Changes made through the placement and text-symbol
            // buttons are already on m_oRenderer and stay there.
            Close();
        }

        public void cmdClearNodeLabel_Click(Object eventSender, EventArgs eventArgs)
        {
            // The first argument to ClearLabels is true here and false in the pipe handler below;
            // both pass true as the second.
            CHaMapSrv.Instance.SrvRenderer.ClearLabels(true, true);
        }

        public void cmdClearPipeLabel_Click(Object eventSender, EventArgs eventArgs)
        {
            CHaMapSrv.Instance.SrvRenderer.ClearLabels(false, true);
        }

        /// <summary>
        /// Asks the user for a polygon and sets txtNodeZoomFactor to the polygon's size as a
        /// percentage of the map's full extent. Each size is the mean of width and height.
        /// </summary>
        public async void cmdDistance_Click(Object eventSender, EventArgs eventArgs)
        {
            try
            {
                double rPolyDist;
                Obvebex.Common.Core.CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_PLEASE_SPECIFY_THE_DISTANCE_BY, Obvebex.Common.CHaMsgInfo.MsgType.Information, Obvebex.Common.CHaMsgInfo.MsgPlace.PRE_EN, MsgBoxStyle.Information, false, true, "");

                // Blocks on a hot selection in polygon mode with this form's handle. A null or
                // empty polygon leaves the text box unchanged.
                ArcGIS.Core.Geometry.Geometry pPolygon = Obvebex.Common.Core.CHaMapSelection.GetHotSelectObject(Obvebex.Common.GlobalEnum.HotSelMode.Polygon, Handle);

                if (pPolygon is not null && !pPolygon.IsEmpty)
                {
                    ArcGIS.Desktop.Mapping.Map pMap = ArcGIS.Desktop.Mapping.MapView.Active?.Map;
                    if (pMap is null)
                    {
                        return;
                    }

                    double rFullDist = 0d;
                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                    {
                        ArcGIS.Core.Geometry.Envelope pFullEnv = pMap.CalculateFullExtent();
                        if (pFullEnv is null)
                        {
                            return;
                        }
                        // rFullDist stays 0 when the full extent is null, and the check after the
                        // await then returns without writing anything.
                        rFullDist = (pFullEnv.Width + pFullEnv.Height) / 2;
                    });
                    if (rFullDist == 0d)
                    {
                        return;
                    }

                    rPolyDist = (pPolygon.Extent.Width + pPolygon.Extent.Height) / 2;
                    // Worked example: a polygon extent of 200 by 100 gives 150, and a full extent
                    // of 4000 by 2000 gives 3000, so the box is set to 100 * 150 / 3000 = 5.
                    txtNodeZoomFactor.Text = Convert.ToString(100 * rPolyDist / rFullDist);
                }
            }
            catch (Exception ex)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg("Get Polygon: " + ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.Information, Obvebex.Common.CHaMsgInfo.MsgPlace.PRE_EN, MsgBoxStyle.Information, false, true, "");
                // Re-enables the form's window only on this error path after showing the message.
                Obvebex.HaTools.CHaWinAPI.EnableWin(Handle, true);
            }
        }

        public void cmdLabelNode_Click(Object eventSender, EventArgs eventArgs)
        {
            // Labels node IDs with m_pNodeTxtSym. The pipe handler passes false and m_pPipeTxtSym
            // instead.
            m_oRenderer.IDLabeling(true, m_oRenderer, m_pNodeTxtSym);
        }

        public void cmdLabelPipe_Click(Object eventSender, EventArgs eventArgs)
        {
            m_oRenderer.IDLabeling(false, m_oRenderer, m_pPipeTxtSym);
        }

        public void cmdNodePlacement_Click(Object eventSender, EventArgs eventArgs)
        {
            // Opens the point placement dialog with the current option cast to short, and does not
            // open it when Init returns false. The option is copied back to m_oRenderer only when
            // the dialog sets m_bOk.
            var frmPointPlacement = new frmPointPlacement();
            if (frmPointPlacement.Init((short)m_oRenderer.m_nPointPlaceOption))
            {
                frmPointPlacement.ShowDialog();
                if (frmPointPlacement.m_bOk)
                {
                    m_oRenderer.m_nPointPlaceOption = frmPointPlacement.m_nPointPlaceOption;
                }
            }
            else
            {
                return;
            }

        }

        public async void cmdNodeTextSymbol_Click(Object eventSender, EventArgs eventArgs)
        {
            // Lets the user edit the node label symbol. It creates a default text symbol if none
            // exists, hands the selector a JSON round-trip copy of it, and replaces m_pNodeTxtSym
            // only when the selector returns OK.
            ArcGIS.Core.CIM.CIMSymbol pSym = null;
            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                if (m_pNodeTxtSym is null)
                {
                    m_pNodeTxtSym = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructTextSymbol();
                }

                // The JSON round trip gives the selector its own CIMTextSymbol, so edits that are
                // then cancelled never touch m_pNodeTxtSym.
                pSym = ArcGIS.Core.CIM.CIMTextSymbol.FromJson(m_pNodeTxtSym.ToJson());
            });

            var frmSymSel = new frmSymbolSelector();

            if (await frmSymSel.Init(pSym))
            {
                if (frmSymSel.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    ArcGIS.Core.CIM.CIMSymbol pDisplaySym = frmSymSel.Symbol;
                    ArcGIS.Desktop.Mapping.SymbolStyleItem si = null;
                    System.Drawing.Bitmap bmp = null;
                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                    {
                        // The preview patch is sized to picNodePreview and converted to a Bitmap
                        // on the queued thread. It is assigned to the picture box after the await
                        // returns.
                        si = new ArcGIS.Desktop.Mapping.SymbolStyleItem { Symbol = pDisplaySym };

                        si.PatchHeight = picNodePreview.Height;
                        si.PatchWidth = picNodePreview.Width;

                        bmp = Obvebex.Common.Core.CHaRenderer.BitmapSourceToBitmap((System.Windows.Media.Imaging.BitmapSource)si.PreviewImage);

                        m_pNodeTxtSym = pDisplaySym;
                    });
                    picNodePreview.Image = bmp;
                }
            }
        }

        /// <summary>
        /// The form is closed before the watcher reset and the awaited map updates, so those run
        /// after it is gone. Any exception from validation, saving or the updates is shown as a
        /// warning message.
        /// </summary>
        public async void cmdOK_Click(Object eventSender, EventArgs eventArgs)
        {
            try
            {
                if (InputValified())
                {
                    // save ini
                    if (SaveData())
                    {
                        Close();

                        // fix watcher after save
                        ZentaRio.HaMapSrv.Services.CHaSrvMapDisplay.Instance.ResetModelDataWatchers();
                        ZentaRio.HaMapSrv.Services.CHaSrvMapDisplay.Instance.InitModelDataWatchers();

                        // SaveData sets m_bResetDisplay on every call. After a successful save
                        // this branch therefore runs, and its return skips the status-layer and
                        // check-valve updates below.
                        if (m_bResetDisplay)
                        {
                            await CHaMapSrv.Instance.ResetDisplay();
                            return;
                        }
                        else if (m_bRedrawDomain)
                        {
                            // An empty list is passed to UpdateMap when only the domain highlight
                            // needs a redraw.
                            await CHaMapSrv.Instance.SrvRenderer.UpdateMap(new System.Collections.Generic.List<int>());
                        }

                        // Status layers are filled or cleared from the stored m_bShowStatusSymbol,
                        // whether or not that value changed.
                        if (m_oRenderer.m_bShowStatusSymbol)
                        {
                            await CHaMapSrv.Instance.PopulateClosedStatusLayers();
                        }
                        else
                        {
                            await CHaMapSrv.Instance.ClearStatusLayers();
                        }

                        if (m_bRefreshMap)
                        {
                            // The check-valve direction layer is rebuilt or cleared only when some
                            // setting raised m_bRefreshMap.
                            if (m_oRenderer.m_bShowCVDirection)
                            {
                                await CHaMapSrv.Instance.PopulateCVDirectionLayer();
                            }
                            else
                            {
                                await CHaMapSrv.Instance.ClearCVDirectionLayer();
                            }
                        }
                    }
                    else
                    {
                        Obvebex.Common.Core.CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_COULD_NOT_SAVE_DATA, Obvebex.Common.CHaMsgInfo.MsgType.Warning, Obvebex.Common.CHaMsgInfo.MsgPlace.PRE_ED, MsgBoxStyle.ApplicationModal, false, true, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg(ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.Warning, Obvebex.Common.CHaMsgInfo.MsgPlace.PRE_ED, MsgBoxStyle.ApplicationModal, false, true, "");
            }

        }

        public void cmdPipePlacement_Click(Object eventSender, EventArgs eventArgs)
        {
            // Works like the point placement handler, but also passes the Y offset to the dialog
            // and copies it back on OK. The dialog's m_rYOffset is stored into m_nYOffSet.
            var frmLinePlacement = new frmLinePlacement();
            if (frmLinePlacement.Init((short)m_oRenderer.m_nLinePlaceOption, m_oRenderer.m_nYOffSet))
            {
                frmLinePlacement.ShowDialog();
                if (frmLinePlacement.m_bOk)
                {
                    m_oRenderer.m_nLinePlaceOption = frmLinePlacement.m_nLinePlaceOption;
                    m_oRenderer.m_nYOffSet = frmLinePlacement.m_rYOffset;
                }
            }
            else
            {
                return;
            }

        }

    }
}
