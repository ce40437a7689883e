/*
 * Map-side database helpers built on CHaMapDBUtlBase, sharing its m_instance as a singleton.
 * LocateElementEx asks for an element ID, activates the matching node or link and zooms to it, or
 * reports that it was not found. EditAnimation checks that output exists and that a time step is
 * active before opening the animation dialog. GetOutputUnit reads flow and pressure unit codes
 * from the run option table.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraExport;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Forms;
using Obvebex.DataAccess;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.Forms;
using Microsoft.VisualBasic;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using static ZentaRio.HaMapSrv.CHaOutputControl;

namespace ZentaRio.HaMapSrv
{
    public class CHaMapDBUtl : CHaMapDBUtlBase
    {
        /// <summary>
        /// Returns the base class's shared m_instance cast to this type. The constructor also sets
        /// it, so the most recently built instance is the one returned.
        /// </summary>
        public static new CHaMapDBUtl Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new CHaMapDBUtl();
                }

                return ((CHaMapDBUtl)m_instance);
            }
        }

        public CHaMapDBUtl() : base()
        {
            m_instance = this;
        }

        public async Task LocateElementEx(int nType)
        {
            // Type 0 selects a node and any other value selects a link; this choice sets the
            // dialog title, the element type code passed to ActivateElm and the not-found message.
            bool bIsNode = nType == 0;
            frmGetID frm = new();
            frm.Text = "Locate " + (bIsNode ? "Node" : "Link");
            frm.ShowDialog();
            if (frm.m_bOk)
            {
                bool bOK = await Obvebex.Common.Core.CHaActElm.ActivateElm(
                    bIsNode ? 31 : 32,
                    frm.m_sID,
                    true,
                    false,
                    true
                    );
                // If activation fails, a not-found message box is shown; if it succeeds, the view
                // zooms to the active element.
                if (!bOK)
                {
                    CMsgSrv.SysMsg((bIsNode ? "Node '" : "Link '") + frm.m_sID + ZentaRio.HaMapSrv.Properties.Resources.STR_NOT_FOUND,
                        CHaMsgInfo.MsgType.TogEnd,
                        CHaMsgInfo.MsgPlace.MessageBox
                        );
                }
                else
                {
                    Obvebex.Common.Core.CHaZoom.ZoomToActiveElm(true, true);
                }
            }
        }

        public static async Task EditAnimation()
        {
            if (!CHaMapSrv.Instance.OutputOK())
            {
                System.Windows.Forms.MessageBox.Show(ZentaRio.HaMapSrv.Properties.Resources.STR_Output_is_not_available__);
                return;
            }
            var tc = CHaOutputControl.Instance.GetTimeCount();
            var ai = CHaOutputControl.Instance.GetActiveTimeIndex();
            if (tc < 1)
            {
                System.Windows.Forms.MessageBox.Show(ZentaRio.HaMapSrv.Properties.Resources.STR_Output_type_can_not_produce_animation__);
                return;
            }
            // The active index must lie in [0, tc). For example, with tc 5, indexes 0 to 4 open
            // the dialog, while -1 or 5 show the message.
            if (ai < 0 || ai >= tc)
            {
                System.Windows.Forms.MessageBox.Show(ZentaRio.HaMapSrv.Properties.Resources.STR_Output_type_can_not_produce_animation__);
                return;
            }
            frmAnimation frm = new();
            // The dialog is shown only when its asynchronous Init reports success.
            if (await frm.Init())
            {
                _ = frm.ShowDialog();
            }
        }

        /// <summary>
        /// The ref arguments are written only for fields that are found, so callers keep their own
        /// values otherwise. The method returns true whenever the record matching the run option
        /// set is found, even if neither unit field exists, and false on any exception.
        /// </summary>
        public static bool GetOutputUnit(ref int nFlowUnit, ref int nPressureUnit)
        {
            bool bOK = false;
            XDBTable? tbModel = null;
            try
            {
                bOK = false;
                tbModel = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoRunOpt, -999, -999);
                if (tbModel == null)
                {
                    return false;
                }

                string sCond = ""; // Default Model OUT.
                // The seek condition is the run option set system string and replaces the empty default.
                sCond = HxDll.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVRunOptionSet);
                HnRecord rcd = new();
                if (tbModel.SeekRecord(sCond, rcd, DBConst.XDBRecAccept.XCP_EQUAL, true))
                {
                    int nFldOfst = 0;
                    nFldOfst = rcd.FindField("FLOW_UNIT", 1);
                    // FindField results above zero count as found; an offset of 0 is treated as
                    // missing.
                    if (nFldOfst > 0)
                    {
                        nFlowUnit = rcd.Item(nFldOfst).ToInt32;
                    }

                    nFldOfst = rcd.FindField("PRESS_UNIT", 1);
                    if (nFldOfst > 0)
                    {
                        nPressureUnit = rcd.Item(nFldOfst).ToInt32;
                    }

                    bOK = true;
                }
            }
            catch
            {
                bOK = false;
            }

            // The table is reset on both the success and the exception paths. The early return
            // above happens only when no table was opened.
            if (tbModel != null)
            {
                tbModel.Reset();
            }

            tbModel = null;
            return bOK;
        }
    }
}
