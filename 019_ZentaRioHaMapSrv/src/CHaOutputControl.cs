/*
 * Presents hydraulic scenarios and output results in WinForms controls and keeps them in step with
 * the external output service and the ArcGIS Pro map. UpdateCmbScenario reads the scenario table
 * and builds a tree rooted at BASE through recursive queries on the parent column. It then marks
 * the path to the active scenario and selects it; picking another node switches the scenario
 * through the service and re-reads the tree. FillOutputSrc lists the outputs that support panel
 * data and keeps a map from combo position to output index, and ActiveOutputChanged loads that
 * output's time tags into cmbTime and sizes scbTime to match. Changing time or output goes through
 * UpdateOutDB, which redraws the map layers when forced or when the output index, stamp codes or
 * time index differ from the snapshot kept in m_oSrvOutput. SetOutputSrv must supply m_oSrvOutput
 * first, and m_bPopultingScen blocks the scenario handler while the tree selection is set in code.
 */
using System;
using System.Collections.Generic;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Controls;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.DDL;
using ArcGIS.Core.CIM;
using IEditOperation = ArcGIS.Desktop.Editing.EditOperation;
using ArcGIS.Desktop.Editing.Attributes;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// Keeps the scenario tree, the output-source list, the time combo and the time scroll bar
    /// consistent with one another, and passes changes on to the map display.
    /// </summary>
    public class CHaOutputControl : CHaOutputControlBase
    {
        /// <summary>
        /// scbTime and cmbTime index the same panel time steps; the handlers below copy one
        /// position to the other so both always show the same step.
        /// </summary>
        public HScrollBar scbTime;
        public TreeCombo cmbScenario;
        public TextBox txtTime;
        public ComboBox cmbTime;
        public ComboBox cmbOutputSrc;
        public Button btnStatus;

        /// <summary>
        /// The getter creates the control on first access and casts the stored instance back to
        /// this type.
        /// </summary>
        public static CHaOutputControl Instance
        {
            get
            {
                if (m_instance == null) {
                    m_instance = new CHaOutputControl();
                }

                return (CHaOutputControl)m_instance;
            }
        }

        /// <summary>
        /// Resets the flags, rebuilds the scenario tree from scratch, then fills the output list.
        /// It returns whether the scenario table could be read; m_bInitializingProject is true only
        /// for the length of this call.
        /// </summary>
        public bool Init()
        {
            m_bInitializingProject = true;
            m_bPopultingScen = false;
            m_nActiveOutputType = 0L;
            m_bRefreshOutput = false;

            // Output sources are listed only when the scenario tree was built; after a failed read
            // cmbOutputSrc keeps its old items.
            bool bRet = UpdateCmbScenario(true);
            if (bRet) {
                // A negative index makes FillOutputSrc always re-fire the selection handler and
                // reload the times at the saved time index instead of step 0.
                FillOutputSrc(-1);
            }

            m_bInitializingProject = false;
            return bRet;
        }

        /// <summary>
        /// Clears both lists and drops the renderer; m_oSrvOutput is kept, so output state survives
        /// a reset.
        /// </summary>
        public void ResetForm()
        {
            cmbScenario.TreeDropDown.Nodes.Clear();
            cmbOutputSrc.Items.Clear();
            m_oRendSrv = null;
        }

        /// <summary>
        /// Number of outputs that support panel data, which is also the number of items
        /// FillOutputSrc puts into cmbOutputSrc.
        /// </summary>
        private int m_nAvlOutputCount;
        /// <summary>
        /// Maps a cmbOutputSrc position to the output service index, for example [0, 2, 5] when
        /// outputs 0, 2 and 5 support panel data; it has room for 201 entries.
        /// </summary>
        private int[] m_nAvlOutputSrcIndex = new int[201];
        
        private CHaSrvOutput m_oSrvOutput;
        /// <summary>
        /// True while UpdateCmbScenario sets the tree selection, so cmbScenario_ValueChanged
        /// returns at once instead of starting a scenario switch.
        /// </summary>
        private bool m_bPopultingScen;
        private CHaSrvRenderer m_oRendSrv;
        private int m_nScnLevel;

        /// <summary>
        /// One scenario entry; nLevel holds the depth from BASE as text ("0" for BASE), and
        /// nImgIndex is 1 on the active path and 0 elsewhere.
        /// </summary>
        private struct ScnList
        {
            public string sID;
            public string sDescript;
            public string sParent;
            public int nImgIndex;
            public string nLevel;
        }

        /// <summary>
        /// Builds the list of scenarios depth-first from BASE. It adds them to the tree when bReset
        /// is true and then marks and selects the active scenario. Returns false when the table,
        /// its columns or the BASE record are missing, or when an exception is logged; the guard
        /// flag is cleared and the table reset in every case.
        /// </summary>
        public bool UpdateCmbScenario(bool bReset = true) {
            bool returnValue = false;
            XDBTable xTable = null;
            HnField oFldID = new HnField();
            HnField oFldParent = new HnField();
            int i;
            bool bRet;
            int nIdx;
            string sVal;
            string sProjectScn;
            CHaStrHandle oHnStrHdl = new CHaStrHandle();
            // Slot 0 is never used; entries run from 1 to nCounter, so at most 1000 scenarios fit.
            ScnList[] sScnList = new ScnList[1001];
            int nCounter;
            HnRecord xRecBuf = new HnRecord();

            nCounter = 0;
            try {
                returnValue = false;
                m_nScnLevel = 0;
                bRet = true;
                if (bReset) {
                    cmbScenario.TreeDropDown.Nodes.Clear();
                    cmbScenario.TreeDropDown.ShowRootLines = false;
                }
                xTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoScenario, -999, -999);
                bRet = (xTable != null);

                if (bRet)
                {
                    var xIdField = xTable.FindField("ID");
                    nIdx = xTable.FindField("DESCRIPT");
                    // Field positions above 0 count as found, so both ID and DESCRIPT must exist
                    // before any record is read.
                    bRet = (xIdField > 0) && (nIdx > 0);
                }


                if (bRet) {
                    bRet = xTable.RecTop(1);
                }

                if (bRet) {
                    // BASE must exist as an exact ID match; without it bRet is false and the
                    // selection step below is skipped.
                    bRet = xTable.SeekRecord("BASE", xRecBuf, DBConst.XDBRecAccept.XDB_EXACTMATCH);
                    if (bRet) {
                        sScnList[1].sID = "BASE";
                        // Item 2 is the DESCRIPT column, the same position AddScnItem reads.
                        sScnList[1].sDescript = CHaStrHandle.StrTrim(xRecBuf.Item(2).Value);
                        sScnList[1].sParent = "";
                        sScnList[1].nLevel = 0.ToString();
                        sScnList[1].nImgIndex = 0;
                        nCounter = 1;

                        // start building scenario tree at the BASE scenario
                        AddScnItem(xTable, sScnList, ref nCounter, "BASE");

                        // With bReset false the existing nodes stay, and the fresh list is used
                        // only to recompute images and the selection.
                        if (bReset) {
                            // AddScnItem appends each child right after its parent is appended, so
                            // a parent's node already exists when its children are added here.
                            for (i = 1; i <= nCounter; i++) {
                                if (Strings.Len(sScnList[i].sDescript) > 0) {
                                    sVal = sScnList[i].sID + ", " + sScnList[i].sDescript;
                                } else {
                                    sVal = sScnList[i].sID;
                                }

                                if (sScnList[i].nLevel == "0") {
                                    cmbScenario.TreeDropDown.Nodes.Add(sScnList[i].sID, sVal, sScnList[i].nImgIndex);
                                } else {
                                    // Nodes are keyed by scenario ID and the search covers all
                                    // levels; an entry whose parent node is not found is placed at
                                    // the root.
                                    var parentNodes = cmbScenario.TreeDropDown.Nodes.Find(sScnList[i].sParent, true);
                                    if (parentNodes.GetLength(0) == 0) {
                                        cmbScenario.TreeDropDown.Nodes.Add(sScnList[i].sID, sVal, sScnList[i].nImgIndex);
                                    } else {
                                        parentNodes[0].Nodes.Add(sScnList[i].sID, sVal, sScnList[i].nImgIndex);
                                    }
                                }
                            }
                        }
                    }
                }

                if (bRet && cmbScenario.TreeDropDown.Nodes.Count > 0) {
                    sProjectScn = Obvebex.HaSrvReg.CHaBase.SysCallSrv.ScnGetActiveDataSet(Obvebex.HaSrvReg.CHaBase.SysCallSrv.GetScenDataSetEnum());
                    sProjectScn = sProjectScn.Trim();

                    m_bPopultingScen = true;
                    // Every entry starts with image 0 and FindScnActivePath sets 1 on the active
                    // scenario and its ancestors; for BASE > A > A1 with A1 active, all three get
                    // 1 and their siblings 0, which also clears marks left from an earlier active
                    // scenario.
                    FindScnActivePath(sScnList, sProjectScn, nCounter);
                    for (i = 1; i <= nCounter; i++) {
                        var scnNodes = cmbScenario.TreeDropDown.Nodes.Find(sScnList[i].sID, true);
                        if (scnNodes.GetLength(0) > 0) {
                            scnNodes[0].ImageIndex = sScnList[i].nImgIndex;
                        }
                    }

                    // The active data set is cut at its first comma and upper-cased before the
                    // lookup; if no node matches, the first root node is selected instead.
                    var nodesSearchResult =cmbScenario.TreeDropDown.Nodes.Find(oHnStrHdl.GetFirstToken(sProjectScn.ToUpper(), ","), true);
                    if (nodesSearchResult.GetLength(0) > 0)
                    {
                        // m_bPopultingScen is still true here, so setting the selection and Value
                        // does not start a scenario switch.
                        cmbScenario.TreeDropDown.SelectedNode = nodesSearchResult[0];
                        ((CustomCombo)cmbScenario).Value = cmbScenario.TreeDropDown.SelectedNode.Text;
                    }
                    else if (cmbScenario.TreeDropDown.Nodes.Count > 0)
                    {
                        cmbScenario.TreeDropDown.SelectedNode = cmbScenario.TreeDropDown.Nodes[0];
                        ((CustomCombo)cmbScenario).Value = cmbScenario.TreeDropDown.SelectedNode.Text;
                    }
                }

                cmbScenario.TreeDropDown.ExpandAll();
                returnValue = bRet;

            } catch (Exception Ex) {
                Trace.WriteLine(Ex.ToString());
            } finally {
                // Cleared in finally so a failed rebuild does not leave the scenario handler
                // blocked.
                m_bPopultingScen = false;
                xTable?.Reset();
            }

            return returnValue;
        }

        // recursive function to check all scenario items based on the implied heirarchy with tree view control,
        private bool AddScnItem(XDBTable oTable, CHaOutputControl.ScnList[] sScnList, ref int nCounter, string sParent) {
            bool returnValue = false;
            returnValue = false;
            HnRecSet xRecSetBuf = new HnRecSet();
            int nRecCount = oTable.Query("PARENT='" + sParent + " '", "ID", xRecSetBuf, 1);
            for (int i = 1; i <= nRecCount; i++) {
                var xRecBuf = xRecSetBuf.Item(i);
                string sIdValue = Convert.ToString(xRecBuf.Item(1).Value); // ID
                sIdValue = sIdValue.Trim();
                string sDescription = Convert.ToString(xRecBuf.Item(2).Value); // DESCRIPT
                sDescription = sDescription.Trim();
                nCounter += 1;
                sScnList[nCounter].sID = sIdValue;
                sScnList[nCounter].sDescript = sDescription;
                sScnList[nCounter].sParent = sParent;
                // The parent was appended before this call, so the lookup finds it and supplies
                // its level; a child whose parent is not found keeps no level and its own children
                // are not queried.
                var parentScenario = FindScnId(sScnList, sParent, nCounter);
                if (parentScenario.HasValue) {
                    sScnList[nCounter].nLevel = Convert.ToString(double.Parse(parentScenario.Value.nLevel) + 1.0);
                    if (!AddScnItem(oTable, sScnList, ref nCounter, sIdValue)) {
                        return returnValue;
                    }
                }
            }

            returnValue = true;
            return returnValue;
        }

        /// <summary>
        /// Runs on the ArcGIS Pro worker thread via QueuedTask. For element types 0 to 5 whose
        /// layer needs an index rebuild, it checks join categories 0 to 2 and walks the layer's
        /// join chain looking for the destination table configured for that category. On a match it
        /// calls BuildAttributeIndex on the table's DBF with key ID when the ID .atx file path
        /// exists.
        /// </summary>
        private async Task<bool> UpdateOutputTableIndex() {
            return await QueuedTask.Run(async () =>
            {
                bool returnValue = false;
                var dMap = CHaMapBaseSrv.Instance.AoApp;
                Map pMap = dMap.FocusMap;
                for (int nElmType = 0; nElmType <= 5; nElmType++) {
                    var pFeatLyr = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nElmType) as FeatureLayer;
                    if (await CHaFeatureTblSrv.NeedRebuildIndex(pFeatLyr)) {
                        using (FeatureClass pFeatCls = pFeatLyr.GetFeatureClass()) {
                            // multiple join tables allowed at each category

                            for (int nCatogory = 0; nCatogory <= 2; nCatogory++) {
                                int nTblInfoIndex = CHaXDBSrv.Instance.GetJoinTableInfo(nCatogory, nElmType);
                                if (nTblInfoIndex >= 0) {
                                    string sTableName = CHaXDBSrv.Instance.GetTableNameByTableInfo(nTblInfoIndex);

                                    Table joinedTable;
                                    //check if any joined table exists
                                    Table pTable = pFeatCls;

                                    // Each pass peels one join: its destination table is compared,
                                    // then its origin table becomes the next candidate until a
                                    // table without a join is left.
                                    while (pTable.IsJoinedTable()) {
                                        var pJoin = pTable.GetJoin();
                                        joinedTable = pJoin.GetDestinationTable();
                                        if (joinedTable.GetName().ToUpper() == sTableName.ToUpper()) {
                                            string sJoinKey = "ID";
                                            string sTblFullPath = CHaPrjSrv.GetPrjDBPath() + "\\" + sTableName + ".DBF";
                                            string sIndexFile = CHaPrjSrv.GetPrjDBPath() + "\\" + sTableName + "." + sJoinKey + ".atx";
                                            if (new CHaWinAPI().FileExists(sIndexFile)) {
                                                await CHaFeatureTblSrv.BuildAttributeIndex(sTblFullPath, sJoinKey);
                                            }

                                        }
                                        pTable = pJoin.GetOriginTable();
                                        pJoin?.Dispose();
                                        joinedTable?.Dispose();
                                    }



                                }
                            }
                        }
                    }
                }

                return returnValue;
            });
        }

        /// <summary>
        /// Linear search over entries 1 to nCount; returns a copy of the first matching entry, or
        /// null when none matches.
        /// </summary>
        private ScnList? FindScnId(ScnList[] sScnList, string sID, int nCount) {
            for (var i = 1; i <= nCount; i++) {
                if (sScnList[i].sID == sID) {
                    return sScnList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Marks the entry with ID sID and then recurses on its parent until it reaches BASE, whose
        /// parent is empty. An ID not in the list marks nothing, and the result is true in every
        /// case.
        /// </summary>
        private bool FindScnActivePath(ScnList[] sScnList, string sID, int nCount) {
            for (var i = 1; i <= nCount; i++) {
                if (sScnList[i].sID == sID) {
                    string sParent = sScnList[i].sParent;

                    // this ensures in the tree view only the levels containing the active scenario will be set
                    sScnList[i].nImgIndex = 1;
                    if ((sParent.Length) > 0) {
                        FindScnActivePath(sScnList, sParent, nCount);
                    }

                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Must be called before the output methods; FillOutputSrc and the selection handler return
        /// early, and GetActiveOutputIndex returns -1, while this is null.
        /// </summary>
        public void SetOutputSrv(CHaSrvOutput oOutputSrv) {
            m_oSrvOutput = oOutputSrv;
        }

        public void SetRndSettings(CHaSrvRenderer oRndSrv) {
            m_oRendSrv = oRndSrv;
        }

        /// <summary>
        /// Returns -1 when no output service is set.
        /// </summary>
        public int GetActiveOutputIndex() {
            var returnValue = 0;
            returnValue = -1;
            if (m_oSrvOutput != null) {
                returnValue = m_oSrvOutput.m_nActiveOutputIndex;
            }

            return returnValue;
        }

        public void SetActiveOutputIndex(int nIndex)
        {
            if (m_oSrvOutput != null) {
                m_oSrvOutput.m_nActiveOutputIndex = nIndex;
            }
        }

        /// <summary>
        /// The scroll bar position is the panel time step index.
        /// </summary>
        public int GetActiveTimeIndex()
        {
            return scbTime.Value;
        }

        /// <summary>
        /// Replaces the text at the same combo position, so m_nAvlOutputSrcIndex stays valid; an
        /// output that is not listed changes nothing.
        /// </summary>
        public void UpdateOutputSrcTag(int nOutputIdx, string sNewTag)
        {
            var nIdx = FindOutputSrcComboIdx(nOutputIdx);
            if ((nIdx >= 0) && (nIdx < cmbOutputSrc.Items.Count))
            {
                cmbOutputSrc.Items.RemoveAt(nIdx);
                cmbOutputSrc.Items.Insert(nIdx, sNewTag);
            }
        }

        /// <summary>
        /// Reverse lookup through m_nAvlOutputSrcIndex: with [0, 2, 5], output 5 gives position 2
        /// and output 1 gives -1.
        /// </summary>
        public int FindOutputSrcComboIdx(int nIdx)
        {
            var returnValue = 0;
            returnValue = -1;
            if (m_nAvlOutputCount > 0)
            {
                for (var i = 0; i < m_nAvlOutputCount; i++)
                {
                    if ((m_nAvlOutputSrcIndex[i] == nIdx))
                    {
                        returnValue = i;
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Rebuilds cmbOutputSrc from the service and tries to keep the previously active output
        /// selected. It reloads the time steps only when the output changed, its stamp codes differ
        /// or could not be read, or nIndex is negative. A negative nIndex restores
        /// m_nActiveTimeIndex; otherwise times restart at step 0.
        /// </summary>
        public void FillOutputSrc(int nIndex)
        {

            if ((m_oSrvOutput == null)) {
                return;
            }

            string sPrvOutName;
            var nPrvOutIdx = m_oSrvOutput.m_nActiveOutputIndex;
            bool bPrvStampOK = false;
            int nCreateTimeStamp1 = 0;
            int nCreateTimeStamp2 = 0;
            sPrvOutName = "";
            if (nPrvOutIdx >= 0) {
                // The previous output's stamp codes are kept so the end of this method can tell
                // whether the same-named output was recreated.
                var nOutputHandle = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputGetHandle(nPrvOutIdx);
                if (nOutputHandle != IntPtr.Zero) {
                    bPrvStampOK = Obvebex.HaSrvReg.CHaBase.SysCallSrv.IsHxfBool(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputGetStampCode(nOutputHandle, ref nCreateTimeStamp1, ref nCreateTimeStamp2));
                }

                var sOutputTag1 = Marshal.PtrToStringAnsi(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputTag(nPrvOutIdx));
                sPrvOutName = sOutputTag1;
            }

            var nTotalOutputs = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputCount();
            var nAvlIndex = 0;

            if (nTotalOutputs > 0) {
                CHaAddOn.IsSurgeEligible();
                
                int i;
                IntPtr nOutputHandle;
                bool bRet;
                // This first pass only counts the outputs that support panel data.
                for (i = 0; i <= nTotalOutputs - 1; i++) {
                    nOutputHandle = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputGetHandle(i);
                    bRet = true;
                    bRet = Obvebex.HaSrvReg.CHaBase.SysCallSrv.IsHxfBool(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputSupportPanelData(nOutputHandle));
                    if (bRet) {
                        nAvlIndex += 1;
                    }
                }
            }

            // The second pass fills the combo and the map in the same order, so combo position i
            // always maps to m_nAvlOutputSrcIndex[i].
            m_nAvlOutputCount = nAvlIndex;
            cmbOutputSrc.Items.Clear();
            nAvlIndex = 0;
            if (m_nAvlOutputCount > 0) {
                for (var i = 0; i <= nTotalOutputs - 1; i++) {
                    var nOutputHandle = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputGetHandle(i);
                    var bRet = true;
                    bRet = Obvebex.HaSrvReg.CHaBase.SysCallSrv.IsHxfBool(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputSupportPanelData(nOutputHandle));
                    if (bRet) {
                        var sOutputTag2 = Marshal.PtrToStringAnsi(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputTag(i));
                        cmbOutputSrc.Items.Add(sOutputTag2);
                        m_nAvlOutputSrcIndex[nAvlIndex] = i;
                        nAvlIndex += 1;
                    }
                }
            }

            CHaControl oHnControl = new CHaControl();
            // FindTextInCombo gives the position of the previous output's tag, or a negative value
            // when it is no longer listed.
            var nRes = oHnControl.FindTextInCombo(cmbOutputSrc, sPrvOutName);
            var bNameFound = nRes >= 0;
            if (bNameFound) {
                ZentaRio.HaMapSrv.Controls.conDocWin.Default.SetCmbOutputSrc(nRes, false);
                m_oSrvOutput.m_nActiveOutputIndex = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputFindIndex(sPrvOutName);
            } else if (cmbOutputSrc.Items.Count > 0) {
                m_oSrvOutput.m_nActiveOutputIndex = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputFindIndex(cmbOutputSrc.GetItemText(cmbOutputSrc.Items[0]));
                ZentaRio.HaMapSrv.Controls.conDocWin.Default.SetCmbOutputSrc(0, false);
            } else {
                m_oSrvOutput.m_nActiveOutputIndex = -1;
            }

            // Fires the selection handler when nIndex is negative, equals the new active index, or
            // the active index moved; for example, with previous 3, new 3 and nIndex 1 it is not
            // fired.
            if ((0 > nIndex) || (nIndex == m_oSrvOutput.m_nActiveOutputIndex) || (nPrvOutIdx != m_oSrvOutput.m_nActiveOutputIndex)) {
                cmbOutputSrc_SelectedIndexChanged(this, EventArgs.Empty);
            }

            // output file is the same as the previous, and the scenario timestamp has not changed
            if ((bNameFound) && (nPrvOutIdx != m_oSrvOutput.m_nActiveOutputIndex)) {
                bNameFound = false;
            }

            // A stamp that could not be read from the previous output counts as a change.
            if ((bNameFound) && (!bPrvStampOK)) {
                bNameFound = false;
            }

            if (bNameFound) {
                // nRes is a combo position, so it is mapped back to the output index before the
                // stamp codes are compared.
                IntPtr nNewOutputHandle = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputGetHandle(m_nAvlOutputSrcIndex[nRes]);
                bNameFound = Obvebex.HaSrvReg.CHaBase.SysCallSrv.IsHxfBool(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputCompareStampCode(nNewOutputHandle, nCreateTimeStamp1, nCreateTimeStamp2));
            }

            // Only a non-negative nIndex can skip the reload; Init passes -1 and so always reloads
            // the times.
            if ((bNameFound) && (-1 < nIndex)) {
                return;
            }

            if ((0 > nIndex)) {
                ActiveOutputChanged(m_oSrvOutput.m_nActiveTimeIndex);
            } else {
                ActiveOutputChanged(0);
            }
        }

        /// <summary>
        /// Checks that the active output is valid and makes it the service's output source, then
        /// loads its panel time tags into cmbTime. It sizes scbTime to the tag count and moves both
        /// controls to nTimeIndex when that index is in range. m_bOutputOK and btnStatus follow the
        /// result, and exceptions are reported through CMsgSrv.
        /// </summary>
        public void ActiveOutputChanged(int nTimeIndex)
        {
            try {
                int i;
                var nOutputHandle = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputGetHandle(m_oSrvOutput.m_nActiveOutputIndex);
                bool bRet = false;

                if (nOutputHandle != IntPtr.Zero)
                {
                    //' check if the output is valid
                    bRet = Obvebex.HaSrvReg.CHaBase.SysCallSrv.IsHxfBool(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputIsValid(nOutputHandle));
                }

                // m_bOutputOK comes from the validity check alone; scbTime_Scroll, ResetOutputData
                // and ForceRefreshMapDisplay test it before doing any work.
                m_oSrvOutput.m_bOutputOK = bRet;
                if (bRet) {
                    bRet = Obvebex.HaSrvReg.CHaBase.SysCallSrv.IsHxfBool(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_SetOutputSourceByIndex(m_oSrvOutput.m_nActiveOutputIndex));
                }

                scbTime.Enabled = bRet;

                //' save this for later testing
                var nSaveTimeIndex = nTimeIndex;

                // Value is set to 0 before Maximum changes, and the saved index is applied
                // afterwards only if it fits the new range.
                scbTime.Value = 0;
                int nPanelTimeCount;
                if ((bRet)) {
                    // Count minus one gives the last step index, so 24 tags give Maximum 23.
                    nPanelTimeCount = ZentaRio.Common.HxDll.Hx_GetPanelTimeCount() - 1;
                    cmbTime.Items.Clear();
                    for (i = 0; i <= nPanelTimeCount; i++) {
                        cmbTime.Items.Add(Marshal.PtrToStringAnsi(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(i)));
                    }
                }
                else {
                    nPanelTimeCount = 0;
                    cmbTime.Items.Clear();
                }
                // Maximum stays at least 1 even with one step or none, for example 1 for a single
                // tag; the Enabled rule below keeps the bar unusable then.
                if (nPanelTimeCount <= 0) {
                    nPanelTimeCount = 1;
                }

                scbTime.Maximum = nPanelTimeCount;
                if (((nSaveTimeIndex >= 0) && (nSaveTimeIndex <= scbTime.Maximum))) {
                    scbTime.Value = nSaveTimeIndex;
                }

                if ((bRet)) {
                    if (cmbTime.Items.Count > 1)
                    {
                        // The combo row is found by the tag at the scroll position, not by
                        // position alone.
                        var sTimeTag1 = Marshal.PtrToStringAnsi(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(scbTime.Value));
                        i = cmbTime.Items.IndexOf(sTimeTag1);
                        if (i >= 0)
                        {
                            cmbTime.SelectedIndex = i;
                        }

                        if ((scbTime.Maximum - scbTime.Minimum) > 4)
                        {
                            scbTime.LargeChange = 1;
                        }
                        else
                        {
                            scbTime.LargeChange = 1;
                        }
                    }
                    else if ((Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputType(nOutputHandle) == 1))
                    {
                        var sTimeTag2 = Marshal.PtrToStringAnsi(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(0));
                        cmbTime.Items.Clear();
                        cmbTime.Items.Add(sTimeTag2);
                        cmbTime.SelectedIndex = 0;
                    }
                    else
                    {
                        cmbTime.Items.Clear();
                        cmbTime.Items.Add("Steady State");
                        cmbTime.SelectedIndex = 0;
                    }
                    // A bar with one real step or none is disabled so the user cannot
                    // move to a step that does not exist.
                    scbTime.Enabled = cmbTime.Items.Count > 1;
                }
                else
                {
                    // An invalid output leaves a single "N/A" row and the bar stays disabled.
                    cmbTime.Items.Clear();
                    cmbTime.Items.Add("N/A");
                    cmbTime.SelectedIndex = 0;
                }

                btnStatus.Enabled = bRet;
            }
            catch (Exception Ex)
            {
                CMsgSrv.SysMsg(("ActiveOutputChanged: " + Ex.ToString()), (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both, MsgBoxStyle.Information, false, true, "");
            }
        }

        /// <summary>
        /// UpdateOutDB does nothing unless IsRefreshOutput is true, and this handler does not
        /// change that flag.
        /// </summary>
        public async void chkRefreshOutput_CheckStateChanged(object eventSender, EventArgs eventArgs)
        {
            await UpdateOutDB(false, true);
        }

        /// <summary>
        /// Takes the output by the selected text rather than by position, makes it active and
        /// reloads its times from step 0. It refreshes the document window, then updates the map
        /// when refresh is on. The output type is stored only after these steps.
        /// </summary>
        public async Task cmbOutputSrc_SelectedIndexChanged(object eventSender, EventArgs eventArgs) {
            if (m_oSrvOutput == null) {
                return;
            }

            int nIndex = cmbOutputSrc.SelectedIndex;
            int nOutputIndex;
            string sCurrentSelection = cmbOutputSrc.Text;
            nOutputIndex = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputFindIndex(sCurrentSelection);
            m_oSrvOutput.m_nActiveOutputIndex = nOutputIndex;
            int nOutputClassType = 0;
            var nOutputHandle = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputGetHandle(GetActiveOutputIndex());
            if (nOutputHandle != IntPtr.Zero) {
                nOutputClassType = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputType(nOutputHandle);
            }

            ActiveOutputChanged(0);
            ZentaRio.HaMapSrv.Controls.conDocWin.Default.RefreshOutput();

            if (IsRefreshOutput) {
                await UpdateOutDB(false, true);
            }

            m_nActiveOutputType = nOutputClassType;
        }

        /// <summary>
        /// Maps a combo position to the output index; positions outside 0 to m_nAvlOutputCount - 1
        /// give -1.
        /// </summary>
        private int GetAvlOutputIndex(int nComboIdx)
        {
            var returnValue = 0;
            returnValue = -1;
            if (nComboIdx < 0 || nComboIdx >= m_nAvlOutputCount)
            {
                return returnValue;
            }

            returnValue = m_nAvlOutputSrcIndex[nComboIdx];
            return returnValue;
        }


        /// <summary>
        /// Switches the project to the scenario picked in the tree. The node text is reduced to its
        /// ID and the switch is skipped when it names the active scenario. An extension is asked
        /// about the switch through a service message, and a reply of 2 or more stops it. On
        /// success the attribute indexes are rebuilt and the document window refreshed.
        /// </summary>
        public async Task cmbScenario_ValueChanged(object sender, EventArgs e) {
            // prevent re-entering this function due to V_Graph project behavior
            if (m_bPopultingScen) {
                return;
            }

            try {
                CHaStrHandle oHnStrHdl = new CHaStrHandle();

                if (cmbScenario.TreeDropDown.Nodes.Count < 1) {
                    return;
                }

                var sTempName = cmbScenario.TreeDropDown.SelectedNode.Text;
                // Node text is "ID, description", so the first comma token is the scenario ID.
                sTempName = Obvebex.HaTools.CHaStrHandle.StrTrim(oHnStrHdl.GetFirstToken(sTempName, ","));
                var sProjectScn = Obvebex.HaSrvReg.CHaBase.SysCallSrv.ScnGetActiveDataSet(Obvebex.HaSrvReg.CHaBase.SysCallSrv.GetScenDataSetEnum());
                sProjectScn = sProjectScn.Trim();
                if ((sTempName.ToUpper() == sProjectScn.ToUpper()) || (sTempName.Length < 1)) {
                    return;
                }

                // The ANSI copy of the ID lives only for this message and is freed right after it.
                IntPtr pStr = Marshal.StringToCoTaskMemAnsi(sTempName);
                int nRet = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_UtilSendSrvMsg("TelneNor H2O UI Extension Package #1", (IntPtr) CHaMsgCmd.HX_SPX_SCN_QUERY_SCEN_SETTINGS, pStr);
                Marshal.FreeCoTaskMem(pStr);
                if (nRet >= 2) {
                    return;
                }

                var pHwnd = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
                CHaWinAPI.SetForegroundWindow(pHwnd);
                // A reply of 0 asks the user first and is also passed as the last switch argument;
                // a reply of 1 switches without asking.
                if (nRet < 1)
                {
                    if (!CHaEditingSrv.GetComfirmed(Properties.Resources.STR_ABOUT_TO_SWITCH_SCENARIO_FROM + sProjectScn + " to " + sTempName + " ..."))
                    {
                        return;
                    }
                }

                // turn off enhanced notification on this function
                if (!Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_ScnSwitchScn(sTempName, true, true, (nRet == 0)))
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_SWITCH_SCENARIO, CHaMsgInfo.MsgType.Warning, (CHaMsgInfo.MsgPlace)3, MsgBoxStyle.ApplicationModal, false, true, "");
                    CHaWinAPI.SetForegroundWindow(pHwnd);
                }
                else
                {
                    await UpdateOutputTableIndex();
                    ZentaRio.HaMapSrv.Controls.conDocWin.Default.RefreshOutput();
                    CHaWinAPI.SetForegroundWindow(pHwnd);
                }
                
                // Runs whether or not the switch succeeded, so after a failure the tree selection
                // and marks return to the scenario that is still active.
                UpdateCmbScenario(false);

            } catch (Exception Ex) {
                Trace.WriteLine(Ex.ToString());
            }

            return;
        }

        /// <summary>
        /// Acts only when the two indexes differ; scbTime_Scroll sets cmbTime.SelectedIndex, which
        /// re-enters here with equal values and stops.
        /// </summary>
        public void cmbTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbTime.SelectedIndex >= 0 && scbTime.Value != cmbTime.SelectedIndex)
            {
                scbTime.Value = cmbTime.SelectedIndex;
                scbTime_Scroll(sender, e);  // since scbTime & cmbTime are linked synchronously.
            }
        }

        /// <summary>
        /// Returns false when the output is not valid or has no handle. On the worker thread it
        /// deletes the "&lt;type&gt; Display" layers for element types 0 to 5 from the "Map Theme"
        /// group and collects the types whose layer was removed. It then updates the simulation
        /// info in the current-scenario workflow and asks the renderer to rebuild the map for those
        /// types.
        /// </summary>
        public async Task<bool> ResetOutputData() {
            bool returnValue = false;
            returnValue = false;
            if (!m_oSrvOutput.m_bOutputOK) {
                return returnValue;
            }

            var nStep = scbTime.Value;

            var nOutputHandle = ZentaRio.Common.HxDll.Hx_OutputGetHandle(GetActiveOutputIndex());
            if (nOutputHandle == IntPtr.Zero) {
                return returnValue;
            }

            int nOutputClass = ZentaRio.Common.HxDll.Hx_OutputType(nOutputHandle);
            bool b2DOutput = false;

            System.Collections.Generic.IList<int> elemList = new System.Collections.Generic.List<int>();

            await QueuedTask.Run(() =>
            {
                var pMap = CHaMapSrv.Instance.GetAoFocusMap();
                if (pMap == null)
                {
                    return;
                }

                GroupLayer pGndLr = CHaLayerSrv.GetGroupLayer(pMap, "Map Theme");
                if (pGndLr != null)
                {
                    for (var nElmType = 0; nElmType <= 5; nElmType++)
                    {
                        var stringElemType = CHaModelBaseSrv.Instance.GetStringElmType(nElmType);
                        var pLyrName = stringElemType + " Display";

                        // Element type 5 is matched as a polyline layer; the other types are
                        // matched as point layers.
                        var geometryType = nElmType == 5 ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint;

                        var nRet = (CHaLayerSrv.DeleteLayerFromMap(pMap, pGndLr, pLyrName, geometryType));
                        if (nRet)
                        {
                            elemList.Add(nElmType);
                        }
                    }
                }
            });

            if (m_oSrvOutput.m_nActiveOutputIndex >= 0 && CHaMapSrv.Instance.GetMapDisplayWorkflow() == MapDisplayWorkflowType.CurrentScenario)
            {
                await CHaMapSrv.Instance.SrvGeodatabaseSync.UpdateSimulationInfo(m_oSrvOutput.m_nActiveOutputIndex);
            }

            await CHaMapSrv.Instance.SrvRenderer.UpdateMap(elemList);

            if (b2DOutput) {
                await Update2DOutput();
            }

            returnValue = true;

            return returnValue;
        }

        /// <summary>
        /// Asks the server manager, when one exists, to update the 2D output with command 21 and no
        /// value.
        /// </summary>
        private async Task Update2DOutput() { // let server know to update the 2D output
            Obvebex.HaSrvReg.CHaSrvMgr oHnSrvMgr = null;

            oHnSrvMgr = Obvebex.HaSrvReg.CHaSrvMgr.Instance;
            if ((oHnSrvMgr != null))
            {
                int nCmdMsg = 21;
                var sParam = "2D Service";
                var oValue = (object)null;
                int nVarSize = 0;

                await oHnSrvMgr.SendCmdMsg(nCmdMsg, sParam, oValue, nVarSize);
            }
        }

        /// <summary>
        /// Returns the selected output's text, or an empty string when nothing is selected.
        /// </summary>
        public string GetActiveOutputName()
        {
            string returnValue = "";
            returnValue = "";
            if (cmbOutputSrc.SelectedIndex > -1)
            {
                returnValue = cmbOutputSrc.GetItemText(cmbOutputSrc.Items[cmbOutputSrc.SelectedIndex]);
            }

            return returnValue;
        }

        private void frmControls_FormClosed(object eventSender, FormClosedEventArgs eventArgs)
        {
            try
            {
                m_oSrvOutput = null;
                m_oRendSrv = null;
            }
            catch (Exception Ex)
            {
                Trace.WriteLine(Ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing without a focus map or a valid output. The document window's controls are
        /// disabled while ResetOutputData runs and are re-enabled in finally, even when an error is
        /// reported.
        /// </summary>
        public async Task ForceRefreshMapDisplay(bool bResetTableJoin) {
            if (CHaMapSrv.Instance.GetAoFocusMap() == null) {
                return;
            }

            if (m_oSrvOutput.m_bOutputOK) {
                try {
                    ZentaRio.HaMapSrv.Controls.conDocWin.Default.EnableControls(false);
                    await ResetOutputData();
                } catch (Exception Ex) {
                    CMsgSrv.SysMsg("Error when refreshing map theme: " + Ex.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Both, MsgBoxStyle.Information, false, true, "");
                } finally {
                    ZentaRio.HaMapSrv.Controls.conDocWin.Default.EnableControls(true);
                }
            }
        }

        /// <summary>
        /// Maximum is kept at least 1, so this gives 24 for 24 tags and 2 for a single tag.
        /// </summary>
        public int GetTimeCount()
        {
            return scbTime.Maximum + 1;
        }

        public string GetActiveTimeTag()
        {
            return cmbTime.Text;
        }

        /// <summary>
        /// For a valid output, it moves cmbTime to the tag at the scroll position and updates the
        /// map through UpdateOutDB. It then sends the output index (message 4001) and time index
        /// (message 4002) to the output service. The document window is refreshed even when the
        /// output is not valid.
        /// </summary>
        public async void scbTime_Scroll(object eventSender, EventArgs eventArgs)
        {
            if (m_oSrvOutput.m_bOutputOK)
            {
                string sTimeTag = Marshal.PtrToStringAnsi(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(scbTime.Value));
                int nIndex = cmbTime.Items.IndexOf(sTimeTag);
                if (nIndex >= 0)
                {
                    cmbTime.SelectedIndex = nIndex;
                }
                await UpdateOutDB(false, false);

                string sOutName = cmbOutputSrc.Text;
                if ((sOutName.Length > 0))
                {
                    int nIndex2 = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputFindIndex(sOutName);
                    int nTimeIdx = scbTime.Value;
                    ZentaRio.Common.HxDll.Hx_UtilSendSrvMsg("Output Service", (IntPtr)4001, (IntPtr)nIndex2);
                    ZentaRio.Common.HxDll.Hx_UtilSendSrvMsg("Output Service", (IntPtr)4002, (IntPtr)nTimeIdx);
                }
            }
            ZentaRio.HaMapSrv.Controls.conDocWin.Default.RefreshOutput();
        }
        /// <summary>
        /// Sends the same two messages as scbTime_Scroll without touching the map; nothing is sent
        /// when no output service is set, the output is not valid or no output is selected.
        /// </summary>
        public void NotifyOutputInfo()
        {

            if (m_oSrvOutput != null) {
                if (m_oSrvOutput.m_bOutputOK)
                {
                    string sOutName = cmbOutputSrc.Text;
                    if ((sOutName.Length > 0))
                    {
                        int nIndex2 = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputFindIndex(sOutName);
                        int nTimeIdx = scbTime.Value;
                        ZentaRio.Common.HxDll.Hx_UtilSendSrvMsg("Output Service", (IntPtr)4001, (IntPtr)nIndex2);
                        ZentaRio.Common.HxDll.Hx_UtilSendSrvMsg("Output Service", (IntPtr)4002, (IntPtr)nTimeIdx);
                    }
                }
            }
        }

        public int GetScbTimeHandle()
        {
            var returnValue = 0;
            returnValue = scbTime.Handle.ToInt32();
            return returnValue;
        }

        /// <summary>
        /// Redraws the map when bEnforced is true. Otherwise it works only while IsRefreshOutput is
        /// true, and redraws when the output index, either stamp code or the time index differs
        /// from the snapshot in m_oSrvOutput. The snapshot is written only after
        /// ForceRefreshMapDisplay returns. For example, the same output with unchanged stamps
        /// moving from step 3 to 4 redraws, and a second call at step 4 does nothing.
        /// </summary>
        async public Task UpdateOutDB(bool bEnforced, bool bResetTableJoin)
        {
            if (cmbOutputSrc.SelectedIndex >= 0) {
                bool bRefresh = false;
                nint nOutHandle;
                int nStampCode1 = 0, nStampCode2 = 0;
                string sOutName = "";
                int nOutIndex = 0;

                sOutName = cmbOutputSrc.Text;
                if (sOutName.Length >= 1) {
                    nStampCode2 = 0;
                    nStampCode1 = 0;
                    nOutIndex = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputFindIndex(sOutName);
                    nOutHandle = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputGetHandle(nOutIndex);
                    // The stamp codes identify the current state of the output, so a re-run output
                    // under the same name also counts as a change.
                    Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_OutputGetStampCode(nOutHandle, ref nStampCode1, ref nStampCode2);
                    int nSaveTimeIdx = scbTime.Value;

                    if (bEnforced) {
                        bRefresh = true;
                    }
                    else if (!IsRefreshOutput) {
                        return;
                    }

                    if (!bRefresh) {
                        bRefresh = nOutIndex != m_oSrvOutput.m_nSaveOutputIndex || nStampCode1 != m_oSrvOutput.m_nSaveStampCode1 || nStampCode2 != m_oSrvOutput.m_nSaveStampCode2 || nSaveTimeIdx != m_oSrvOutput.m_nSaveTimeIndex;
                    }

                    if (bRefresh) {
                        CMsgSrv.SysMsg(Properties.Resources.STR_UPDATING_OUTPUT_DATA, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both, MsgBoxStyle.Information, false, true, "");
                        try {
                            await ForceRefreshMapDisplay(bResetTableJoin);
                            CMsgSrv.SysMsg(" Done.", (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both, MsgBoxStyle.Information, false, false, "");
                            m_oSrvOutput.m_nSaveOutputIndex = nOutIndex;
                            m_oSrvOutput.m_nSaveHandle = nOutHandle;
                            m_oSrvOutput.m_nSaveStampCode1 = nStampCode1;
                            m_oSrvOutput.m_nSaveStampCode2 = nStampCode2;
                            m_oSrvOutput.m_nSaveTimeIndex = nSaveTimeIdx;
                        }
                        catch { // nothing to process catched
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Moving forward needs a next step in both controls: with 24 items and Maximum 23, Value
        /// 23 stays. The Scroll handler is called directly because setting Value in code does not
        /// raise the Scroll event.
        /// </summary>
        public void MoveTimeIndex(bool bForward) {
            if(bForward) {
                if(scbTime.Value < scbTime.Maximum && scbTime.Value + 1 < cmbTime.Items.Count) {
                    scbTime.Value++;
                    scbTime_Scroll(scbTime, new EventArgs());
                }
            } else {
                // Stepping back needs more than a single step, matching the scroll bar being
                // disabled for one real step or none.
                if(scbTime.Value > 0 && cmbTime.Items.Count > 1) {
                    scbTime.Value--;
                    scbTime_Scroll(scbTime, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Read by UpdateOutDB and the output selection handler; Init resets it to false.
        /// </summary>
        public bool IsRefreshOutput
        {
            get { return m_bRefreshOutput; }
            set { m_bRefreshOutput = value; }
        }

        /// <summary>
        /// Reads the bar of the instance held by Instance, not of the object this is called on.
        /// </summary>
        public int GetOutputTimeIndex()
        {
            return Instance.scbTime.Value;
        }

        // like init, but for already initialized project
        private bool m_bInitializingProject;
        /// <summary>
        /// Set to 0 by Init and to the output's type by the output selection handler.
        /// </summary>
        private long m_nActiveOutputType;
        private bool m_bRefreshOutput;
    }
}
