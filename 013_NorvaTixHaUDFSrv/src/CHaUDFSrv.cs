/*
 * Plugs the UDF features into the service manager. Init creates one settings object and one UDF
 * database service and registers the service, and OnCmdMsg reacts to the manager's messages. At
 * SAP_SU_INIT it loads settings from Project.ini, prepares and upgrades the UDF database, and
 * hands the settings object to the dock pane control; at SAP_SU_QUIT it saves them back.
 * GetUDFInfo and GetUDFDBSrv give other code those same instances.
 */
using System;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using Obvebex.Common;
using Obvebex.Common.Interfaces;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.HaServices;


namespace NorvaTix.HaUDFSrv
{
    public class CHaUDFSrv : CHaSrv, CHaAddOnSrv
    {
        private CHaSrvMgr m_oSrvMgr;
        private CHaUDFInfo m_oUDFInfo;
        private CHaUDFDBSrv m_oUDFDBSrv;

        /// <summary>
        /// Only command type 1 does anything, which is opening the UDF dock pane. The ref arguments
        /// are left untouched, and true is returned for every type.
        /// </summary>
        public bool AddOnCmd(int nCmdType, ref int nData, ref string sData, ref double rData, ref object vaVar)
        {
            if (nCmdType == 1)
            {
                DocWinUDFViewModel.Show();
            }
            return true;
        }

        //Service Manager will call this function to initialize this service
        //Service manager will specify the start time for each service
        //return true if it completes successfully
        public override bool Init(CHaSrvMgr oSrvMgr)
        {
            bool rc;
            //return false if the interface is null
            if (oSrvMgr == null)
                return false;

            //save to member variable
            m_oSrvMgr = oSrvMgr;

            //The type and name for this service
            CHaSrv pInterface = this;

            // Both objects are created before AddSrv is called; with a null manager Init returns
            // before this point and they stay null.
            m_oUDFInfo = new CHaUDFInfo();

            m_oUDFDBSrv = new CHaUDFDBSrv();

            rc = m_oSrvMgr.AddSrv(pInterface);

            return rc;
        }

        public override bool IsValid()
        {
            return true;
        }

        //called by a service to pass command to the service manager
        public async override Task<bool> OnCmdMsg(CmdMsg nCmdMsg, string sTargetService, object vaData1, int nData2, Refer<object> vaOut)
        {
            bool rc;
            bool bCmdMsg = false;

            vaOut = null;

            try
            {
                //By default we expect to clear out the message queue, so true is returned for most sub-calls below.
                //If we subsequently determine that we shouldn't clear the queue, we have will have to explicitly return false
                bCmdMsg = false;  
                // bCmdMsg becomes the return value, so any case that leaves it false makes the
                // call return false.
                switch (nCmdMsg) // command message
                {
                    case CmdMsg.SAP_SU_INIT:
                        // If Init never ran, this whole step is skipped and false is returned.
                        if (m_oUDFInfo != null)
                        {
                            mdlHaUDFSrv.m_bUDFEligible = HxDll.IsUDFEligible();
                            mdlHaUDFSrv.m_bUDFSuite = HxDll.IsUDFSuite();

                            // The LoadData result is not checked. The help file path is filled
                            // afterwards because LoadData does not read it.
                            m_oUDFInfo.LoadData();
                            m_oUDFInfo.m_sHelpFile = HxDll.GetSysStr(3005) + "\\Help\\UDF.chm";
                            
                            rc = m_oUDFDBSrv.Init(); 
                            
                            // Each step runs only if the one before succeeded: a failed database
                            // Init skips the upgrade, and a failed upgrade skips unloading
                            // duplicate layers. The forms are updated and true is returned either
                            // way.
                            if (rc)
                                rc = mdlHaUDFSrv.UpgradeUDFDB();
                                
                            if (rc)
                                mdlHaUDFSrv.UnloadDuplcatedUDFLayers();

                            NorvaTix.HaUDFSrv.Controls.conDocWinUDF.Default.UpdateForm();
                            
                            NorvaTix.HaUDFSrv.Controls.conDocWin.Default.UpdateForm(false);
                            // conDocWin receives this same CHaUDFInfo instance, so settings
                            // changed through it are the ones SaveData writes at SAP_SU_QUIT.
                            NorvaTix.HaUDFSrv.Controls.conDocWin.Default.Init(m_oUDFInfo);

                            bCmdMsg = true;
                        }
                        break;

                    case CmdMsg.SAP_SU_QUIT:
                        if (m_oUDFInfo != null)
                        {
                            // The SaveData result is ignored; quitting returns true either way.
                            m_oUDFInfo.SaveData();
                        }
                        bCmdMsg = true;
                        break;

                    case CmdMsg.SAP_PROJECT_CLOSED:
                        NorvaTix.HaUDFSrv.Controls.conDocWinUDF.Default.ResetForm();
                        NorvaTix.HaUDFSrv.Controls.conDocWinUDF.Default.ResetForm();
                        NorvaTix.HaUDFSrv.Controls.conDocWin.Default.Reset();
                        bCmdMsg = true;
                        break;

                    case CmdMsg.SAP_PROJECT_DESC_CHANGED:
                        // When nData2 is 99, the eligibility flags are not refreshed and false is
                        // returned.
                        if (nData2 != 99)
                        {
                            mdlHaUDFSrv.m_bUDFEligible = HxDll.IsUDFEligible();
                            mdlHaUDFSrv.m_bUDFSuite = HxDll.IsUDFSuite();
                            bCmdMsg = true;
                        }
                        break;
                    case CmdMsg.SUI_MAP_REFRESHING:
                        // Only nData2 == 1 sets the UDF layers; this message always returns false.
                        if (nData2 == 1)
                            mdlHaUDFSrv.SetUDFLayers();

                        break;

                    default:
                        bCmdMsg = true;
                        break;

                }//switch (nCmdMsg)
            } //try

            catch (Exception ex)
            {
                // Every case sets bCmdMsg to true only after its calls, so an exception returns
                // false. An init failure gets the extra could-not-initialize text in its message.
                if (nCmdMsg == CmdMsg.SAP_SU_INIT)

                    CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_INITIALIZE_UDF_PROJECT + " " + ex.ToString(), CHaMsgInfo.MsgType.MtError, CHaMsgInfo.MsgPlace.MpGarsaLor, MsgBoxStyle.ApplicationModal, false, true, "");
                else
                {
                    CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.MtError, CHaMsgInfo.MsgPlace.MpGarsaLor, MsgBoxStyle.ApplicationModal, false, true, "");
                }
            }

            return bCmdMsg;
        }

        //reset this service to initial status (if necessary)
        public override void Reset()
        {
        }

        //Service name : must return
        public override string SrvName
        {
            get
            {
                return "UDF Service";
            }
            set
            {
            }
        }

        public override int SrvType
        {
            get
            {
                return (int)CmdSrvType.ciUSER_SRV;
            }
            set
            {
            }

        }

        /// <summary>
        /// Returns the instance created in Init, or null before Init has run.
        /// </summary>
        public CHaUDFInfo GetUDFInfo()
        {
            return m_oUDFInfo;
        }

        public CHaUDFDBSrv GetUDFDBSrv()
        {
            return m_oUDFDBSrv;
        }

        /// <summary>
        /// Delegates to the UDF database service and returns null when that service does not exist.
        /// </summary>
        public HnTableInfo TableInfo(int nTableInfo)
        {
            HnTableInfo TableInfoRet = null;

            if (m_oUDFDBSrv != null)
                return m_oUDFDBSrv.TableInfo(nTableInfo);
            return TableInfoRet;

        }

        /// <summary>
        /// On finalization, the database service is reset before its reference is dropped.
        /// </summary>
        ~CHaUDFSrv()
        {
            m_oUDFInfo = null;
            if (m_oUDFDBSrv != null)
                m_oUDFDBSrv.Reset();
            m_oUDFDBSrv = null;
        }
    }

}
