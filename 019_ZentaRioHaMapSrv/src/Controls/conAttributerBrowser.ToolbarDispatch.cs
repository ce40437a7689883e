/*
 * Routes each toolbar button of the attribute browser to its action by matching the clicked item's
 * Name against fixed names and prefixes in one if/else chain, so the first match wins. The actions
 * cover map selection and zoom, spreadsheet save and reset, per-element-type property dialogs run
 * through RunAdditionalDialog, MSX messages, database table maintenance, history navigation and ID
 * tools. Most element actions first read the active element's type with GetActiveElmType and treat
 * -1 as "nothing active". The owning toolstrip is disabled for the whole dispatch, including every
 * await, and re-enabled in finally. A branch that finishes without throwing marks the application
 * dirty; an exception is reported to the dock area instead.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using ZentaRio.Common;


namespace ZentaRio.HaMapSrv.Controls
{
    public partial class conAttributerBrowser : UserControl
    {

        #region "Event handlers"

        /// <summary>
        /// Dispatches one toolbar click: the item's Name chooses the action, the item's Owner is
        /// disabled until the chosen action (awaited if async) finishes, and errors are shown as
        /// system messages rather than rethrown.
        /// </summary>
        private async Task DoTask(ToolStripItem oToolItem)
        {
            string sToolName;

            // Dispatch uses the item's Name, not its caption. A name that matches no branch does
            // nothing, but it still reaches SetDirty at the end of the try.
            sToolName = oToolItem.Name;
            // Only the PipeMinorLoss branch uses this helper, to turn cell text into a double.
            CHaStrHandle oStr = new CHaStrHandle();

            try
            {
                // Disable the toolstrip when user pick any function
                var _with1 = oToolItem.Owner;
                // Turns off the whole owning strip, not just the clicked item, so none of its
                // buttons can start a second action while this one awaits. The finally block turns
                // it back on even if the action throws.
                _with1.Enabled = false;

                //-------- Map Tools -------
                if (sToolName == "Select" || sToolName.StartsWith("SelectCommand"))
                {
                    // "Select" and any name starting with "SelectCommand" do the same as
                    // "SelectAll" below: select mode with a filter that adds together all six
                    // element layers.
                    CHaMapSelection.ActivateSelect();
                    SetSelectFilter(HaMapSrv.enumSelectLayer.Junction + HaMapSrv.enumSelectLayer.Tank + HaMapSrv.enumSelectLayer.Reservoir + HaMapSrv.enumSelectLayer.Pump + HaMapSrv.enumSelectLayer.Valve + HaMapSrv.enumSelectLayer.Pipe);

                }
                else if (sToolName.StartsWith("SelectElements"))
                {
                    // Prefix match, so any item whose name begins with "SelectElements" lands
                    // here. A new name must not begin with an earlier prefix, or it is caught by
                    // that earlier branch.
                    SelectElementsToHistory();
                }

                else if (sToolName.StartsWith("SelectDomain"))
                {
                    SelectDomainToHistory();

                }
                else if (sToolName == "Find")
                {
                    await FindElm();

                }
                else if (sToolName == "ZoomActive")
                {
                    // Zooms the map to the active element. Both flags are passed as true.
                    CHaZoom.ZoomToActiveElm(true, true);

                }
                else if (sToolName == "OpenDefault")
                {
                    OpenDefaultRecord();

                }

                else if (sToolName == "SaveAsDefault")
                {
                    SaveSpdAsDefault();


                    //-------- Table Action -------
                }
                else if (sToolName == "Save")
                {
                    // Awaited, so the strip stays disabled until the save completes. Passes true,
                    // unlike other callers of the save path in this control.
                    await SaveSpd(true);


                }
                else if (sToolName == "Reset")
                {
                    // Reset re-runs UpdateSpd rather than undoing cell edits one by one.
                    UpdateSpd();


                }
                else if (sToolName == "Report")
                {
                    // Report and Graph share GetReportGraph; true selects the report and false the
                    // graph.
                    GetReportGraph(true);

                }
                else if (sToolName == "Graph")
                {
                    GetReportGraph(false);

                }
                else if (sToolName == "HotLink")
                {
                    DefineHotLink();
                }


                //-------- Element Action -------
                else if (sToolName == "Delete")
                {
                    // Delete works on whichever element type is active. The ID is read for that
                    // same type, so type and ID stay paired.
                    var iType = GetActiveElmType();
                    CHaMapEditNetwork.Instance.DeleteElementEx(iType, GetActiveElmID(iType), true);
                    // The undo button is refreshed after the deletion has been recorded. The map
                    // redraw is awaited last so it shows the network without the deleted element.
                    RefreshUndoBotton();
                    await CHaCommonMapUtl.RefreshMapEx(false);

                }
                else if (sToolName == "StoredGraph")
                {
                    var iType = GetActiveElmType();
                    // Passes the active spreadsheet ID, not the element ID from GetActiveElmID, to
                    // dialog 26. No window handle is given as owner.
                    string sID = GetActiveSpdID(iType);
                    HxDll.Hx_RunDialog(IntPtr.Zero, 26, 0, sID);

                    //-------- Junction Action -------

                }
                else if (sToolName == "JntInitCon")
                {
                    // Junction buttons each open one numbered dialog through RunAdditionalDialog
                    // with the junction type. The same number can serve several element types, for
                    // example 406 is also used for tanks and reservoirs below.
                    RunAdditionalDialog(406, HaMapSrv.enumElementType.Junction);


                }
                else if (sToolName == "JntQualitySource")
                {
                    RunAdditionalDialog(407, HaMapSrv.enumElementType.Junction);


                }
                else if (sToolName == "JntEmitter")
                {
                    RunAdditionalDialog(402, HaMapSrv.enumElementType.Junction);


                }
                else if (sToolName == "JntFireflow")
                {
                    RunAdditionalDialog(403, HaMapSrv.enumElementType.Junction);


                }
                else if (sToolName == "JntPDD")
                {
                    RunAdditionalDialog(425, HaMapSrv.enumElementType.Junction);


                }
                else if (sToolName == "JntLeakage")
                {
                    RunAdditionalDialog(426, HaMapSrv.enumElementType.Junction);


                }
                else if (sToolName == "JntSCADAPress")
                {
                    RunAdditionalDialog(419, HaMapSrv.enumElementType.Junction);


                    //-------- Tank Action -------

                }
                else if (sToolName == "TankInitCon")
                {
                    // Tank buttons reuse 406 and 407 from the junction group with the tank type.
                    // 410, 409 and 415 appear only here.
                    RunAdditionalDialog(406, HaMapSrv.enumElementType.Tank);


                }
                else if (sToolName == "TankQualitySource")
                {
                    RunAdditionalDialog(407, HaMapSrv.enumElementType.Tank);


                }
                else if (sToolName == "TankMixing")
                {
                    RunAdditionalDialog(410, HaMapSrv.enumElementType.Tank);


                }
                else if (sToolName == "TankReaction")
                {
                    RunAdditionalDialog(409, HaMapSrv.enumElementType.Tank);


                }
                else if (sToolName == "TankSCADA")
                {
                    RunAdditionalDialog(415, HaMapSrv.enumElementType.Tank);


                    //-------- Reservoir -------

                }
                else if (sToolName == "ResInitCon")
                {
                    // Reservoir buttons reuse 406 and 407 and add their own 416.
                    RunAdditionalDialog(406, HaMapSrv.enumElementType.Reservoir);


                }
                else if (sToolName == "ResQualitySource")
                {
                    RunAdditionalDialog(407, HaMapSrv.enumElementType.Reservoir);


                }
                else if (sToolName == "ResSCADA")
                {
                    RunAdditionalDialog(416, HaMapSrv.enumElementType.Reservoir);


                    //-------- Pump Action -------

                }
                else if (sToolName == "PumpInitStatus")
                {
                    // Status dialogs (411 for pumps and valves, 412 for pipes) are the only ones
                    // followed by RefreshStatus, so the shown status matches the value just
                    // edited.
                    RunAdditionalDialog(411, HaMapSrv.enumElementType.Pump);

                    await RefreshStatus();


                }
                else if (sToolName == "PumpControl")
                {
                    // Pump control uses 413, which the valve group also uses. 404, 405, 420 and
                    // 417 follow for the other pump buttons.
                    RunAdditionalDialog(413, HaMapSrv.enumElementType.Pump);


                }
                else if (sToolName == "PumpPattern")
                {
                    RunAdditionalDialog(404, HaMapSrv.enumElementType.Pump);


                }
                else if (sToolName == "PumpEfficiency")
                {
                    RunAdditionalDialog(405, HaMapSrv.enumElementType.Pump);


                }
                else if (sToolName == "PumpSCADAFlow")
                {
                    RunAdditionalDialog(420, HaMapSrv.enumElementType.Pump);


                }
                else if (sToolName == "PumpSCADAControl")
                {
                    RunAdditionalDialog(417, HaMapSrv.enumElementType.Pump);


                }
                else if (sToolName == "VSPControl" || sToolName == "PumpVSP")
                {
                    // Two item names, "VSPControl" and "PumpVSP", lead to the same dialog 423.
                    RunAdditionalDialog(423, HaMapSrv.enumElementType.Pump);


                    //-------- Valve Action -------

                }
                else if (sToolName == "RemoteValveControl")
                {
                    // Valve buttons share 411, 413 and 420 with pumps. 424 and 418 are used only
                    // for valves.
                    RunAdditionalDialog(424, HaMapSrv.enumElementType.Valve);


                }
                else if (sToolName == "ValveInitStatus")
                {
                    RunAdditionalDialog(411, HaMapSrv.enumElementType.Valve);

                    // Same status refresh as for pumps and pipes after the initial status dialog.
                    await RefreshStatus();


                }
                else if (sToolName == "ValveControl")
                {
                    RunAdditionalDialog(413, HaMapSrv.enumElementType.Valve);


                }
                else if (sToolName == "ValveSCADAFlow")
                {
                    RunAdditionalDialog(420, HaMapSrv.enumElementType.Valve);


                }
                else if (sToolName == "ValveSCADAControl")
                {
                    RunAdditionalDialog(418, HaMapSrv.enumElementType.Valve);


                    //-------- Pipe Action -------

                }
                else if (sToolName == "PipeInitStatus")
                {
                    // Pipes use their own status (412) and control (414) dialogs rather than the
                    // 411/413 pair used by pumps and valves.
                    RunAdditionalDialog(412, HaMapSrv.enumElementType.Pipe);

                    await RefreshStatus();


                }
                else if (sToolName == "PipeControl")
                {
                    RunAdditionalDialog(414, HaMapSrv.enumElementType.Pipe);


                }
                else if (sToolName == "PipeReaction")
                {
                    RunAdditionalDialog(408, HaMapSrv.enumElementType.Pipe);


                }
                else if (sToolName == "PipeMinorLoss")
                {
                    // Unlike the other pipe buttons, this one edits a spreadsheet cell directly
                    // instead of opening a dialog through RunAdditionalDialog.
                    int iCol = 1;
                    // The row is 4 past the pipe section's start stored at [Pipe, 1]. For example,
                    // a start of 10 targets row 14, column 1.
                    int iRow = m_nSectionStartIndex[HaMapSrv.enumElementType.Pipe, 1] + 4;
                    // The cell text is converted with the shared helper before the edit dialog
                    // sees it.
                    double rX = oStr.Str2Dbl(spdEdit[HaMapSrv.enumElementType.Pipe].ActiveSheet.Cells[iRow, iCol].Text);
                    // rX goes in by reference: the dialog shows the current value and returns the
                    // edited one in rX. The return code is tested with IsHxfBool.
                    if (HxDll.IsHxfBool(HxDll.Hx_RunEditValue(IntPtr.Zero, 503, ref rX)))
                    {
                        // Written back only when the dialog reports success, so a cancelled edit
                        // leaves the cell text unchanged. The new text comes from double.ToString
                        // with the current culture.
                        spdEdit[HaMapSrv.enumElementType.Pipe].ActiveSheet.Cells[iRow, iCol].Text = rX.ToString();
                    }


                }
                else if (sToolName == "PipeLeakage")
                {
                    RunAdditionalDialog(427, HaMapSrv.enumElementType.Pipe);


                }
                else if (sToolName == "PipeSCADAFlow")
                {
                    RunAdditionalDialog(421, HaMapSrv.enumElementType.Pipe);


                    // Common
                }
                else if (sToolName == "InitialStatus")
                {
                    // Generic buttons choose the dialog from the active type. Here pipes get 412,
                    // pumps and valves 411.
                    var iType = GetActiveElmType();
                    if (iType == HaMapSrv.enumElementType.Pipe)
                    {
                        RunAdditionalDialog(412, HaMapSrv.enumElementType.Pipe);
                    }
                    else if (iType == HaMapSrv.enumElementType.Pump)
                    {
                        RunAdditionalDialog(411, HaMapSrv.enumElementType.Pump);
                    }
                    else if (iType == HaMapSrv.enumElementType.Valve)
                    {
                        RunAdditionalDialog(411, HaMapSrv.enumElementType.Valve);
                    }

                    // RefreshStatus runs even when the active type is a junction, tank, reservoir
                    // or none, in which case no dialog was shown.
                    await RefreshStatus();


                }
                else if (sToolName == "Control")
                {
                    // Same routing as above with the control dialogs: 414 for pipes, 413 for pumps
                    // and valves. Other types do nothing.
                    var iType = GetActiveElmType();
                    if (iType == HaMapSrv.enumElementType.Pipe)
                    {
                        RunAdditionalDialog(414, HaMapSrv.enumElementType.Pipe);
                    }
                    else if (iType == HaMapSrv.enumElementType.Pump)
                    {
                        RunAdditionalDialog(413, HaMapSrv.enumElementType.Pump);
                    }
                    else if (iType == HaMapSrv.enumElementType.Valve)
                    {
                        RunAdditionalDialog(413, HaMapSrv.enumElementType.Valve);
                    }

                }
                else if (sToolName == "InitialWaterQuality")
                {
                    // Only node types are handled, and all three open 406, the same dialog as the
                    // per-type InitCon buttons. Links do nothing.
                    var iType = GetActiveElmType();
                    if (iType == HaMapSrv.enumElementType.Junction)
                    {
                        RunAdditionalDialog(406, HaMapSrv.enumElementType.Junction);
                    }
                    else if (iType == HaMapSrv.enumElementType.Reservoir)
                    {
                        RunAdditionalDialog(406, HaMapSrv.enumElementType.Reservoir);
                    }
                    else if (iType == HaMapSrv.enumElementType.Tank)
                    {
                        RunAdditionalDialog(406, HaMapSrv.enumElementType.Tank);
                    }

                }

                else if (sToolName == "Msx_Quality")
                {
                    // -1 from GetActiveElmType means no active element, and an empty ID also stops
                    // the call. Pipes send code 3,3 and every other type 3,2, with the element's
                    // ID as the message text.
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        string sID = GetActiveSpdID(iType);
                        if (sID.Length > 0)
                        {
                            if (iType == HaMapSrv.enumElementType.Pipe)
                            {
                                // Pipe branch: sends code 3,3 with the active ID.
                                HxDll.Hx_MSXSendMsg(3, 3, sID);
                            }
                            else
                            {
                                // Non-pipe branch: sends code 3,2 with the active ID.
                                HxDll.Hx_MSXSendMsg(3, 2, sID);
                            }

                        }
                    }

                }
                else if (sToolName == "EditMSXQualAll")
                {
                    // Needs an active element with a non-empty ID, but sends the wildcard "*ALL*"
                    // in place of that ID. The pipe versus non-pipe code split is the same as in
                    // Msx_Quality.
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        string sID = GetActiveSpdID(iType);
                        if (sID.Length > 0)
                        {
                            if (iType == HaMapSrv.enumElementType.Pipe)
                            {
                                // Pipe branch: code 3,3 with the "*ALL*" wildcard.
                                HxDll.Hx_MSXSendMsg(3, 3, "*ALL*");
                            }
                            else
                            {
                                // Non-pipe branch: code 3,2 with the "*ALL*" wildcard.
                                HxDll.Hx_MSXSendMsg(3, 2, "*ALL*");
                            }
                        }
                    }
                }
                else if (sToolName == "EditMSXQualDomain")
                {
                    // Same checks and code split as the "*ALL*" branch, with the wildcard
                    // "*DOMAIN*".
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        string sID = GetActiveSpdID(iType);
                        if (sID.Length > 0)
                        {
                            if (iType == HaMapSrv.enumElementType.Pipe)
                            {
                                HxDll.Hx_MSXSendMsg(3, 3, "*DOMAIN*");
                            }
                            else
                            {
                                HxDll.Hx_MSXSendMsg(3, 2, "*DOMAIN*");
                            }
                        }
                    }
                }
                else if (sToolName == "EditMSXQualSelection")
                {
                    // Same again, with the wildcard "*SELECTION*".
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        string sID = GetActiveSpdID(iType);
                        if (sID.Length > 0)
                        {
                            if (iType == HaMapSrv.enumElementType.Pipe)
                            {
                                HxDll.Hx_MSXSendMsg(3, 3, "*SELECTION*");
                            }
                            else
                            {
                                HxDll.Hx_MSXSendMsg(3, 2, "*SELECTION*");
                            }
                        }
                    }
                }
                else if (sToolName == "Msx_TankParam")
                {
                    // Sends code 3,5 with the active ID whatever the active element type is. Only
                    // a missing element or an empty ID stops it.
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        string sID = GetActiveSpdID(iType);
                        if (sID.Length > 0)
                        {
                            HxDll.Hx_MSXSendMsg(3, 5, sID);
                        }
                    }
                }
                else if (sToolName == "EditMSXTankAll")
                {
                    // The tank wildcard variants send 3,5 without checking for an active element.
                    HxDll.Hx_MSXSendMsg(3, 5, "*ALL*");
                }
                else if (sToolName == "EditMSXTankDomain")
                {
                    HxDll.Hx_MSXSendMsg(3, 5, "*DOMAIN*");
                }
                else if (sToolName == "EditMSXTankSelection")
                {
                    HxDll.Hx_MSXSendMsg(3, 5, "*SELECTION*");
                }
                else if (sToolName == "Msx_LinkParam")
                {
                    // Link parameters use code 3,4, with the same active-ID checks as the tank
                    // version.
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        string sID = GetActiveSpdID(iType);
                        if (sID.Length > 0)
                        {
                            HxDll.Hx_MSXSendMsg(3, 4, sID);
                        }
                    }
                }
                else if (sToolName == "EditMSXLinkAll")
                {
                    // As with tanks, the link wildcard variants send 3,4 without checking for an
                    // active element.
                    HxDll.Hx_MSXSendMsg(3, 4, "*ALL*");
                }
                else if (sToolName == "EditMSXLinkDomain")
                {
                    HxDll.Hx_MSXSendMsg(3, 4, "*DOMAIN*");
                }

                else if (sToolName == "EditMSXLinkSelection")
                {
                    HxDll.Hx_MSXSendMsg(3, 4, "*SELECTION*");
                }

                else if (sToolName.StartsWith("EditFields"))
                {
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        // Pending spreadsheet changes are saved and awaited before the field
                        // editor opens, so it works on the stored table.
                        await SaveChange();

                        // The table file name is the join table name for the active type plus
                        // ".DBF". The document window's handle is passed as the editor's owner.
                        HxDll.Hx_DBEditField(Obvebex.Common.Core.CHaXDBSrv.Instance.GetJoinTableName(0, iType) + ".DBF", conDocWin.Default.Handle.ToInt32(), false);
                        // Element info is read again only when UpdateTableInfo reports true.
                        // ReReadElmInfo(true) reloads the browser so added or removed fields
                        // appear.
                        if (Obvebex.Common.Core.CHaXDBSrv.Instance.UpdateTableInfo())
                        {
                            ReReadElmInfo(true);
                        }
                    }

                    //-------- Debug tools -------

                }
                else if (sToolName.StartsWith("MarkConnect"))
                {
                    var iType = GetActiveElmType();
                    // Pipes and the "no element" value are excluded; any other active element has
                    // its connected pipes marked.
                    if (iType >= 0 && iType != HaMapSrv.enumElementType.Pipe)
                    {
                        CHaMapDBUtl.Instance.MarkConnectedPipes(GetActiveElmID(iType), true);
                    }

                }
                else if (sToolName.StartsWith("RefreshMap"))
                {
                    CHaMapSelection.ClearMap(true);

                }
                else if (sToolName == "InvertDirection")
                {

                    var iType = GetActiveElmType();
                    if (iType == HaMapSrv.enumElementType.Pump || iType == HaMapSrv.enumElementType.Valve)
                    {
                        // Only pumps and valves can be inverted. Connected pipes are marked again
                        // only when the inversion reports success, so a failed call leaves the map
                        // marks unchanged.
                        if (HxDll.IsHxfBool(HxDll.Hx_UtilInvertNode(GetActiveElmID(iType))))
                        {
                            CHaMapDBUtl.Instance.MarkConnectedPipes(GetActiveElmID(iType), true);
                        }
                    }
                }
                else if (sToolName.StartsWith("IDCounter"))
                {
                    // No check for an active element here: the element type is converted to an ID
                    // type and passed to dialog 218 with an empty string.
                    int iIndex = HaServices.CHaModelSrv.Instance.ElmType2IDType(GetActiveElmType());
                    HxDll.Hx_RunDialog(IntPtr.Zero, 218, iIndex, "");

                    // editing tools
                }
                else if (sToolName == "GoogleMapsLink")
                {
                    // Awaited like the other async actions, so the toolbar stays disabled until it
                    // returns.
                    await LaunchGoogleMapsLink();

                    // navigation
                }
                else if (sToolName == "Back")
                {
                    // false steps back and true steps forward through the same history that the
                    // SelectElements and SelectDomain buttons add to.
                    NavigateHistory(false);
                }
                else if (sToolName == "Forward")
                {
                    NavigateHistory(true);
                }
                else if (sToolName == "ClearHist")
                {
                    ClearHistory();
                }
                else if (sToolName == "SelectJunction")
                {
                    // Each single-layer select button turns on select mode, then limits the filter
                    // to its own layer.
                    CHaMapSelection.ActivateSelect();
                    SetSelectFilter(HaMapSrv.enumSelectLayer.Junction);
                }
                else if (sToolName == "SelectTank")
                {
                    CHaMapSelection.ActivateSelect();
                    SetSelectFilter(HaMapSrv.enumSelectLayer.Tank);
                }
                else if (sToolName == "SelectReservoir")
                {
                    CHaMapSelection.ActivateSelect();
                    SetSelectFilter(HaMapSrv.enumSelectLayer.Reservoir);
                }
                else if (sToolName == "SelectPump")
                {
                    CHaMapSelection.ActivateSelect();
                    SetSelectFilter(HaMapSrv.enumSelectLayer.Pump);
                }
                else if (sToolName == "SelectValve")
                {
                    CHaMapSelection.ActivateSelect();
                    SetSelectFilter(HaMapSrv.enumSelectLayer.Valve);
                }
                else if (sToolName == "SelectPipe")
                {
                    CHaMapSelection.ActivateSelect();
                    SetSelectFilter(HaMapSrv.enumSelectLayer.Pipe);
                }
                else if (sToolName == "SelectAll")
                {
                    CHaMapSelection.ActivateSelect();
                    SetSelectFilter(HaMapSrv.enumSelectLayer.Junction + HaMapSrv.enumSelectLayer.Tank + HaMapSrv.enumSelectLayer.Reservoir + HaMapSrv.enumSelectLayer.Pump + HaMapSrv.enumSelectLayer.Valve + HaMapSrv.enumSelectLayer.Pipe);

                    // help tools
                }
                else if (sToolName == "Help")
                {
                    // Opens help with fixed numeric arguments and no owner window.
                    HxDll.Hx_RunHelp(IntPtr.Zero, 15, 601);

                    // ID Renaming
                }
                else if (sToolName.StartsWith("ChangeID"))
                {
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        string sID = GetActiveSpdID(iType);
                        if (sID.Length > 0)
                        {
                            // Renaming needs both an active element and a non-empty spreadsheet
                            // ID. The old ID is passed on with the type.
                            ChangeElmID(iType, sID);
                        }
                    }

                    // db tools
                }
                else if (sToolName.StartsWith("Recall"))
                {
                    Recall();
                }
                else if (sToolName.StartsWith("Clean"))
                {
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        // Clean, Pack and Reindex each map the element type to a network type
                        // index before calling the database routine. Unlike the table edits below,
                        // they do not re-read element info afterward.
                        int iIndex = HaServices.CHaModelSrv.Instance.ElmType2NetworkType(iType);
                        HxDll.Hx_DBClean(iIndex);
                    }
                }
                else if (sToolName.StartsWith("Pack"))
                {
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        int iIndex = HaServices.CHaModelSrv.Instance.ElmType2NetworkType(iType);
                        HxDll.Hx_DBPack(iIndex);
                    }
                }
                else if (sToolName.StartsWith("Reindex"))
                {
                    int iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        int iIndex = HaServices.CHaModelSrv.Instance.ElmType2NetworkType(iType);
                        HxDll.Hx_DBReindex(iIndex);
                    }
                }
                else if (sToolName.StartsWith("EditAllTables"))
                {
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        int iIndex = HaServices.CHaModelSrv.Instance.ElmType2NetworkType(iType);
                        // The fourth argument is 0 here, 1 in the domain branch and 2 in the
                        // selection branch. Only the selection branch passes table paths.
                        HxDll.Hx_DBEditElmTable(0, iIndex, true, 0, "", "");


                        // update the database
                        if (Obvebex.Common.Core.CHaXDBSrv.Instance.UpdateTableInfo())
                        {
                            ReReadElmInfo(true);
                        }
                    }
                }
                else if (sToolName.StartsWith("EditDomainTables"))
                {
                    int iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        int iIndex = HaServices.CHaModelSrv.Instance.ElmType2NetworkType(iType);
                        // Same flow as EditAllTables with scope value 1; element info is re-read
                        // only if the table info changed.
                        HxDll.Hx_DBEditElmTable(0, iIndex, true, 1, "", "");

                        // update the database
                        if (Obvebex.Common.Core.CHaXDBSrv.Instance.UpdateTableInfo())
                        {
                            ReReadElmInfo(true);
                        }
                    }
                }
                else if (sToolName.StartsWith("EditSelectionTables"))
                {
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        int iIndex = HaServices.CHaModelSrv.Instance.ElmType2NetworkType(iType);
                        // The user is told to pick elements first, because the hot-select call
                        // below waits for that selection.
                        Obvebex.Common.Core.CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_SELECT_THE_DESIRED_ELEMENTS_TO_EDIT, Obvebex.Common.CHaMsgInfo.MsgType.Information, Obvebex.Common.CHaMsgInfo.MsgPlace.DockArea, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
                        // The clipboard selection table is cleared first, so that add-mode
                        // selection starts from an empty list.
                        Obvebex.Common.Core.CHaMapSelection.ZapCBTable();
                        // The table editor opens only if the hot selection returns true. If the
                        // user does not select, nothing is edited or refreshed.
                        if (Obvebex.Common.Core.CHaMapSelection.ExcuteHotSelect(IntPtr.Zero, iIndex, Obvebex.Common.GlobalEnum.HotSelMode.HolMode_Add, false))
                        {
                            // The editor gets the hot-selection list as its input and the temp
                            // list path as its second table.
                            HxDll.Hx_DBEditElmTable(0, iIndex, true, 2, Obvebex.Common.Core.CHaXDBSrv.Instance.GetTablePath(Obvebex.Common.Core.CHaXDBSrv.eCBList.list_hotSelection), Obvebex.Common.Core.CHaXDBSrv.Instance.GetTablePath(Obvebex.Common.Core.CHaXDBSrv.eCBList.list_temp));

                            // once finish edit, we need to reset the selection in the field
                            Obvebex.Common.Core.CHaMapSelection.ResetSelection(true);
                            // Runs after the selection reset, so a re-read happens only when the
                            // edit changed the table info.
                            if (Obvebex.Common.Core.CHaXDBSrv.Instance.UpdateTableInfo())
                            {
                                ReReadElmInfo(true);
                            }
                        }
                    }

                }
                else if (sToolName == "SAPattern")
                {
                    var iType = GetActiveElmType();
                    if (iType > -1)
                    {
                        string sID = GetActiveSpdID(iType);
                        if (sID.Length > 0)
                        {
                            // Only pumps open dialog 422. Other types with a valid ID do nothing.
                            if (iType == HaMapSrv.enumElementType.Pump)
                            {
                                HxDll.Hx_RunDialog(IntPtr.Zero, 422, 0, sID);
                            }
                        }
                    }
                }
                // Reached by every branch that does not throw, including navigation, help and
                // unmatched names. If AoApp is null the call is skipped.
                CHaMapSrv.Instance.AoApp?.SetDirty();
            }
            catch (Exception ex)
            {
                // ex.ToString() includes the stack trace in the message. The exception is not
                // rethrown, so a failed action also skips SetDirty above.
                Obvebex.Common.Core.CMsgSrv.SysMsg(ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.DockArea, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
            }
            finally
            {
                {
                    // Runs on success and on error alike, so the toolstrip disabled at the start
                    // never stays disabled.
                    var _with2 = oToolItem.Owner;
                    _with2.Enabled = true;
                }
            }
        }

        #endregion

    }
}
