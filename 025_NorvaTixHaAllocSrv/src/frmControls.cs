/*
 * Keeps a drop-down of registered polyline layer paths in step with the map in focus, and passes
 * field names for the chosen layer into a shared CHaAllocInfo. Init stores that info object and
 * fills the list through ResetActivePolyLyr, which reads the register table, can delete rows whose
 * path is not in the focus map, and then picks a selection. Each selection change overwrites the
 * info object's junction and usage field names with values from mdlHaAllocSrv. Reset and closing
 * the form detach the info object, and the lazily created default instance is cleared when it
 * closes.
 */
using Microsoft.VisualBasic;
using System;
using System.Windows.Forms;

namespace NorvaTix.HaAllocSrv
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmControls : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared allocation settings given to Init. When this is null the selection handler
        /// changes nothing.
        /// </summary>
        private CHaAllocInfo m_oAllocInfo;

        #region Default Instance
        private static frmControls defaultInstance;

        public static frmControls Default
        {
            get
            {
                if (defaultInstance is null)
                {
                    defaultInstance = new frmControls();
                    // Clearing the cached instance on close makes the next Default call build a
                    // new form instead of handing back the closed one.
                    defaultInstance.FormClosed += defaultInstance_FormClosed;
                }
                return defaultInstance;
            }
        }

        private static void defaultInstance_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            defaultInstance = null;
        }
        #endregion

        public async System.Threading.Tasks.Task<bool> Init(CHaAllocInfo oAllocInfo)
        {
            m_oAllocInfo = oAllocInfo;
            // An empty file name makes the selection fall back to the saved active layer, and true
            // deletes register rows whose layers are not in the focus map.
            await ResetActivePolyLyr("", true);
            return true;
        }

        public void Reset()
        {
            cmbActivePolyLyr.Items.Clear();
            m_oAllocInfo = null;
        }

        public async System.Threading.Tasks.Task ResetActivePolyLyr(string sFile, bool bFindBackLayer)
        {
            // Without a focus map the list and the register are left unchanged.
            ArcGIS.Desktop.Mapping.Map pMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap is null)
            {
                return;
            }

            Obvebex.DataAccess.XDBTable oTable = null;
            Obvebex.DataAccess.HnField oFld = new Obvebex.DataAccess.HnField();
            string sItem;
            try
            {
                cmbActivePolyLyr.Items.Clear();
                oTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoPolyReg, -999, -999);
                if (oTable is not null && oTable.RecTop())
                {
                    do
                    {
                        // Field 1 holds the layer path. The item shows only the file name part,
                        // while its value keeps the full path used for matching.
                        if (oTable.FetchField(1, oFld) == true)
                        {
                            sItem = Obvebex.HaTools.CHaStrHandle.StrTrim(oFld.Value);
                            if (bFindBackLayer)
                            {
                                // A map index below 0 means the path is not in the focus map. The
                                // item is blanked so its register row is deleted below.
                                if ((await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sItem, 4)) < 0)
                                {
                                    sItem = "";
                                }
                            }
                            if (sItem.Length > 0)
                            {
                                var fi = new System.IO.FileInfo(sItem);
                                cmbActivePolyLyr.Items.Add(new Obvebex.Common.NameValue(fi.Name, sItem));
                            }
                            else
                            {
                                // A row is deleted when its path is empty or, while pruning, is
                                // not found in the focus map.
                                oTable.DeleteRec();
                            }
                        }
                    }
                    while (oTable.RecSkip());
                }

                // The list was just cleared and refilled, so no item is selected yet. A saved
                // active layer is used only if it is still listed. Otherwise the fallback yields
                // an empty string and the first item stays selected.
                if (sFile.Length < 1)
                {
                    if (IsPolyLyrValid(m_oAllocInfo.m_sActiveLayer))
                    {
                        sFile = m_oAllocInfo.m_sActiveLayer;
                    }
                    else
                    {
                        sFile = GetActivePolyLyr();
                    }
                }
                sFile = sFile.Trim();

                oFld = null;
                oTable.Reset();
                oTable = null;

                if (cmbActivePolyLyr.Items.Count > 0)
                {
                    // Start at the first entry. The loop below moves the selection to a path that
                    // matches regardless of case, and if there are duplicates the last match wins.
                    cmbActivePolyLyr.SelectedIndex = 0;
                }

                // Active polyline layer
                if (sFile.Length > 0)
                {
                    for (int i = 0, loopTo = cmbActivePolyLyr.Items.Count - 1; i <= loopTo; i++)
                    {
                        var nv = cmbActivePolyLyr.Items[i] as Obvebex.Common.NameValue;
                        if ((sFile.ToUpper() ?? "") == (nv.NamedValue.ToString().ToUpper() ?? ""))
                        {
                            // Setting SelectedIndex raises SelectedIndexChanged, so the field
                            // names are refreshed for each change made here.
                            cmbActivePolyLyr.SelectedIndex = i;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // On success the table was already reset and set to null, so this only matters
                // when an exception left it open.
                if (oTable is not null)
                    oTable.Reset();
                oTable = null;
            }
        }

        public bool IsPolyLyrValid(string polyLyrName)
        {
            for (int i = 0, loopTo = cmbActivePolyLyr.Items.Count - 1; i <= loopTo; i++)
            {
                var nv = cmbActivePolyLyr.Items[i] as Obvebex.Common.NameValue;
                // The comparison ignores case and is made against the full stored paths, not the
                // displayed file names.
                if ((polyLyrName.ToUpper() ?? "") == (nv.NamedValue.ToString().ToUpper() ?? ""))
                    return true;
            }
            return false;
        }

        public string GetActivePolyLyr()
        {
            var sFile = "";
            if (cmbActivePolyLyr.Items.Count > 0 && cmbActivePolyLyr.SelectedIndex >= 0)
            {
                // The full path of the selected item is returned. With no selection the result is
                // an empty string.
                sFile = (cmbActivePolyLyr.SelectedItem as Obvebex.Common.NameValue).NamedValue.ToString();
            }
            return sFile;
        }

        public void cmbActivePolyLyr_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
        {
            if (m_oAllocInfo is null)
                return;
            m_oAllocInfo.m_sJunctionField = "";
            m_oAllocInfo.m_sUsageField = "";
            // The field names are looked up again on every change, including changes made in code.
            m_oAllocInfo.m_sJunctionField = mdlHaAllocSrv.GetActiveRegPolyJntFld();
            m_oAllocInfo.m_sUsageField = mdlHaAllocSrv.GetActiveRegPolyUsageFld();
        }

        private void frmControls_FormClosed(object eventSender, FormClosedEventArgs eventArgs)
        {
            // Once detached, later selection events leave the shared settings untouched.
            m_oAllocInfo = null;
        }
    }
}
