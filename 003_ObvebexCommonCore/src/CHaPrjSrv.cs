/*
 * Manages the lifecycle of a single open project: it resolves the project's folder and name from a
 * document path, opens or creates the project through the system call service, and tells the other
 * services about each stage through the service manager. InitPrj runs the chain Init, InitVar,
 * ResetVar, InitVCProj, then sends create and init messages in that order. SavePrj and ClosePrj
 * wrap Save and CloseProject between service messages. The last constructed object is kept in a
 * static slot that the static path getters read. Each getter returns an empty string, or true for
 * IsVirtualDB, when no project is open.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading.Tasks;
using ErrSupport;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using Obvebex.Common.Core.Properties;
using Obvebex.Common.Core;
using Microsoft.VisualBasic;
using static Obvebex.HaSrvReg.CHaBase;
using static Obvebex.Common.GlobalEnum;

namespace Obvebex.Common.Core
{
    public class CHaPrjSrv : CHaSrv
    {
        public const string PROJECT_EXTENSION = "aprx";
        public const string FOLDER_EXT = "IWDB";

        /// <summary>
        /// Set only by InitPrj, to false at the start and to the final result at the end.
        /// </summary>
        private bool m_bPrjReady = false;
        private string m_sLogFile = "";
        /// <summary>
        /// Shared slot read by every static getter. The constructor sets it, and CloseProject
        /// clears it.
        /// </summary>
        private static CHaPrjSrv m_Instance = null;

        public string m_sTitle = "";
        public string m_sDescript = "";
        public string m_sAuthor = "";
        public string m_sNotes = "";
        public bool m_bInit = false;
        public bool m_bDirty = false;
        public int m_nID = 0;
        private string m_sPrjName = "";
        public string m_sOriLocation = "";
        public string m_sWorkLocation = "";
        /// <summary>
        /// True only after the system call service has opened the project. The failure paths check
        /// it so they call Hx_PrjReset only when there is an open project to reset.
        /// </summary>
        public bool m_bPrjVCInit = false;

        private string m_sIniFileName = "";
        /// <summary>
        /// Project folder plus project name without extension, for example "C:\Work" and "Pipes"
        /// give "C:\Work\Pipes". Save and the output path getter build on this value.
        /// </summary>
        private string m_sKey = "";
        private string m_sDBPath = "";
        private bool m_bNewProject = false;

        public bool m_bPrjBeingUsed = false;
        public int m_nUpgradeCode = 0;

        public CHaPrjSrv() : base()
        {
            // default
            m_bInit = false;
            m_bDirty = false;
            // The newest object replaces any earlier one as the shared instance.
            m_Instance = this;

            // set up a temporary file name to store log
            m_sLogFile = Path.GetTempPath() + GlobalConst.APP_TITLE + ".log";
        }

        public static CHaPrjSrv Instance
        {
            get { return m_Instance; }
            set { m_Instance = value; }
        }

        public bool PrjReady
        {
            get { return m_bPrjReady; }
            set { m_bPrjReady = value; }
        }

        /// <summary>
        /// The getter returns the fixed text whatever the setter stores in m_sName.
        /// </summary>
        public override String SrvName
        {
            get { return "Project Service"; }
            set { m_sName = value; }
        }

        public string IniFileName
        {
            get { return m_sIniFileName; }
            set { m_sIniFileName = value; }
        }

        public string PrjName
        {
            get { return m_sPrjName; }
            set { m_sPrjName = value; }
        }
        public string Key
        {
            get { return m_sKey; }
            set { m_sKey = value; }
        }
        public string DBPath
        {
            get { return m_sDBPath; }
            set { m_sDBPath = value; }
        }

        public bool IsNewProject
        {
            get { return m_bNewProject; }
            set { m_bNewProject = value; }
        }

        private bool Init(string sDocFile, string TemplateName = "")
        {
            bool bReturn = false;

            // Registers with the service manager before any project state is read, so later
            // SendCmdMsg calls can use m_oSrvMgr.
            base.Init(CHaSrvMgr.Instance);

            bReturn = InitVar(sDocFile);
            if (bReturn == true)
            {
                bReturn = InitVCProj(TemplateName);
            }

            m_bInit = bReturn;
            // A new project starts out dirty, and an opened existing one starts clean.
            m_bDirty = m_bNewProject;

            return bReturn;
        }

        public bool IsDirty
        {
            get { return m_bDirty; }
            set { m_bDirty = value; }
        }

        private bool InitVar(string sDocFile)
        {
            CHaWinAPI oHaWinAPI = new CHaWinAPI();

            m_sOriLocation = oHaWinAPI.CurrentPath();

            // Defaults used when sDocFile is empty or names no existing project: the current
            // directory and "Untitled".
            m_sPrjName = "Untitled";
            m_bNewProject = true;

            return ResetVar(ref sDocFile);
        }

        private bool ResetVar(ref string sDocFile)
        {
            var Path = "";
            var oName = "";
            CHaStrHandle oHaStrHandle = new CHaStrHandle();
            CHaWinAPI oHaWinAPI = new CHaWinAPI();

            // With an empty path nothing changes, so the defaults stay and the project is treated
            // as new.
            if (sDocFile.Length > 0)
            {
                bool bExtIncluded = true;
                oHaStrHandle.SplitPath(sDocFile, ref Path, ref oName, bExtIncluded);

                FileInfo Info = new FileInfo(sDocFile);
                // The extension check ignores case because both sides are compared upper-cased.
                // Files with other extensions leave the project as new.
                if (string.Compare(Strings.UCase(Info.Extension), ".APRX") == 0 || string.Compare(Strings.UCase(Info.Extension), ".MXT") == 0)
                {
                    // if project file exists
                    if (oHaWinAPI.FileExists(Path + "\\" + oName.Replace(Info.Extension, "") + "." + GlobalConst.PRJ_FOLDEREXT(CHaBase.AppType)) == true)
                    {
                        m_bNewProject = false;
                    }
                }

                // Here m_bNewProject is only ever turned off, never back on. InitVar must set it
                // to true before calling, or a stale value from an earlier call would carry over.
                if (!m_bNewProject)
                {
                    m_sOriLocation = Path;
                    // Set the Project Name
                    m_sPrjName = oName.Replace(Info.Extension, "");
                    m_sKey = m_sOriLocation + "\\" + m_sPrjName;
                }
            }

            return true;
        }

        private bool InitVCProj(string sTemplateName)
        {

            bool bReturn = false;

            var sVCProjectFullName = "";
            object vTmp = null;
            CHaWinAPI oHaWinAPI = new CHaWinAPI();

            try
            {
                // VC project
                Lib.ClearErrorObject();

                bReturn = false;
                m_bPrjVCInit = false;

                // An existing project gets its key rebuilt and the placeholder ID -1 until the
                // system call service reports the real ID.
                if (!m_bNewProject)
                {
                    // Set the project's ID
                    m_sKey = m_sOriLocation + "\\" + m_sPrjName;

                    // Set the project's ID
                    m_nID = -1;

                }

                // For a new project this is the current directory plus "Untitled.aprx". For an
                // existing one it is the original file's folder, name and extension.
                sVCProjectFullName = m_sOriLocation + "\\" + m_sPrjName + "." + PROJECT_EXTENSION;

                // Show starting info in Log File
                string sMsg = "Initialize project DB...";
                oHaWinAPI.LogMsg(sMsg, m_sLogFile);
                sMsg = "project: " + sVCProjectFullName;
                oHaWinAPI.LogMsg(sMsg, m_sLogFile);

                // Open a new database or associate with an existing one
                bool bPrjInit;

                // The same call either creates a project, using sTemplateName, or opens an
                // existing one, depending on m_bNewProject.
                bPrjInit = CHaBase.SysCallSrv.Hx_PrjInit(sVCProjectFullName, m_bNewProject, sTemplateName);

                if (bPrjInit == true)
                {

                    // With a real database, the folder and ID are read here before the success is
                    // logged. They are read again below whether or not the database is virtual.
                    if (VirtualDB() == false)
                    {

                        // Get Project's Database path
                        if (CHaBase.AppType == ApplicationType.InfoSewer) // QGIS
                        {
                            vTmp = CHaBase.SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarTypeInfoSewer.kSVProjectDBFolder);
                        }
                        else // non-QGIS
                        {
                            vTmp = CHaBase.SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVProjectDBFolder);
                        }

                        m_sDBPath = CHaStrHandle.StrTrim(Convert.ToString(vTmp));

                        // Recalculate the INI file path for the project
                        m_sIniFileName = m_sDBPath + "\\Project.ini";

                        //VC Update the project's ID
                        if (CHaBase.AppType == ApplicationType.InfoSewer) // QGIS
                        {
                            m_nID = CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarTypeInfoSewer.kSVProjectID);
                        }
                        else // non-QGIS
                        {
                            m_nID = CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVProjectID);
                        }

                    }

                    sMsg = "Succeeded.";
                    oHaWinAPI.LogMsg(sMsg, m_sLogFile);

                }
                else // succeeded?
                {
                    //Message

                    CMsgSrv.Instance.Msg(
                        Resources.STR_Project_initialization_failed,
                        CHaMsgInfo.MsgType.WARNING,
                        CHaMsgInfo.MsgPlace.STATUSBAR_AND_WINDOW,
                        MsgBoxStyle.ApplicationModal);

                }

                // From here on m_bPrjVCInit is true, so an exception after this point makes the
                // catch block reset the project.
                if (bPrjInit == true)
                {
                    //succeed
                    m_bPrjVCInit = true;

                    // Get Project's Database path
                    if (CHaBase.AppType == ApplicationType.InfoSewer) // QGIS
                    {
                        vTmp = CHaBase.SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarTypeInfoSewer.kSVProjectDBFolder);
                    }
                    else // non-QGIS
                    {
                        vTmp = CHaBase.SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVProjectDBFolder);
                    }

                    m_sDBPath = CHaStrHandle.StrTrim(Convert.ToString(vTmp));

                    // Recalculate the INI file path for the project
                    m_sIniFileName = m_sDBPath + "\\Project.ini";

                    // Update the project's ID
                    if (CHaBase.AppType == ApplicationType.InfoSewer) // QGIS
                    {
                        m_nID = CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarTypeInfoSewer.kSVProjectID);
                    }
                    else // non-QGIS
                    {
                        m_nID = CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVProjectID);
                    }

                }

                bReturn = bPrjInit;

                return bReturn;

            }
            catch (Exception e)
            {
                Lib.SetErrorObject(e);
                MessageBox.Show(
                    Resources.STR_Could_not_initialize_the_project + Information.Err().Description + ")",
                    "", MessageBoxButtons.OK);

                // An exception thrown before the project was opened skips the reset. The method
                // then returns the false that bReturn still holds.
                if (m_bPrjVCInit == true)
                {
                    CHaBase.SysCallSrv.Hx_PrjReset(m_sKey);
                    m_bPrjVCInit = false;
                }
            }

            return bReturn;
        }

        private bool Save(string sFile)
        {
            var sProjFile = "";
            var bReturn = false;

            sProjFile = sFile;
            if (sProjFile.Length < 1)
            {
                // With no file name given, the save goes to the key plus the project extension,
                // for example "C:\Work\Pipes.aprx".
                sProjFile = m_sKey + "." + PROJECT_EXTENSION;
            }

            // The raw result of Hx_PrjSave is turned into a bool by IsHxfBool before it is tested.
            bReturn = SysCallSrv.IsHxfBool(
                SysCallSrv.Hx_PrjSave(sProjFile));

            if (bReturn == true)
            {
                // The original argument is passed on, so a save to the default name, with an empty
                // sFile, leaves the name, key and location unchanged. Saving under a new .aprx
                // name can switch them to that file's folder and name.
                bReturn = ResetVar(ref sFile);
            }

            return bReturn;

        }

        private void CloseProject()
        {
            // The shared instance is cleared first, so the static getters return their empty
            // defaults from now on.
            Instance = null;

            if (m_bPrjVCInit == true)
            {
                // Unlike the reset calls on the failure paths, this one passes an empty key rather
                // than the project key.
                CHaBase.SysCallSrv.Hx_PrjReset("");
                m_bPrjVCInit = false;
            }
            m_oSrvMgr.RemoveSrv(this);
        }

        public bool VirtualDB()
        {
            return CHaBase.SysCallSrv.Hx_GetSysBool(GlobalEnum.EMSystemVarType.kSVUseVirtualDB);
        }
        public async Task<bool> InitPrj(string sFileName, string TemplateName = "")
        {
            bool InitPrj = false;

            var bReturn = false;

            CHaWinAPI oHaWinAPI = new CHaWinAPI();

            try
            {
                // init the project
                Lib.ClearErrorObject();

                // Marked not ready while initialization runs, so a failure leaves it false.
                m_bPrjReady = false;

                bReturn = Init(sFileName, TemplateName);
                string sMsg = "Initialize project " + ((bReturn == true) ? "OK" : "Failed");
                oHaWinAPI.LogMsg(sMsg, m_sLogFile);

                if (bReturn == true) // init the project
                {
                    // The project's database is set up (table infos of its folder) before the services load the project.
                    bReturn = await m_oSrvMgr.SendCmdMsg(Convert.ToInt32(CmdMsg.CmdMsgOnPrjCreate), "", this, 0);
                }
                // The init message goes out only if both Init and the create message succeeded.
                if (bReturn == true)
                {
                    bReturn = await m_oSrvMgr.SendCmdMsg(
                        Convert.ToInt32(CmdMsg.CmdMsgOnPrjInit),
                        "",
                        this, 0);
                   
                }
                m_bPrjReady = bReturn;

                // If the project was opened but a later step failed, it is reset so that no
                // half-initialized project stays open.
                if ((bReturn == false) && (m_bPrjVCInit == true))
                {
                    CHaBase.SysCallSrv.Hx_PrjReset(Key);
                }

                InitPrj = m_bPrjReady;

                return InitPrj;
            }
            catch (Exception)
            {
                // An exception returns false, because InitPrj is only set after every step has
                // run.
                CMsgSrv.Instance.Msg(
                    Resources.STR_Initialize_Project + Information.Err().Description,
                    Convert.ToInt32(CHaMsgInfo.MsgType.WARNING),
                    Convert.ToInt32(CHaMsgInfo.MsgPlace.STATUSBAR_AND_WINDOW),
                    -1, false, true, "");

                if (m_bPrjVCInit == true)
                {
                    CHaBase.SysCallSrv.Hx_PrjReset(Key);
                }

            }
            return InitPrj;
        }

        /// <summary>
        /// Save runs only if every pre-save handler agrees, and only a Save that succeeds clears
        /// the dirty flag. The post-save message is still sent, and its result alone is returned,
        /// so a failed Save can still report success.
        /// </summary>
        public async Task<bool> SavePrj(string sFileName)
        {
            var bReturn = false;
            var bResult = false;

            try
            {
                Lib.ClearErrorObject();

                bResult = await m_oSrvMgr.SendCmdMsg(
                    Convert.ToInt32(CmdMsg.CmdMsgOnPrjSave),
                    "",
                    this, 0);
              
                if (bResult == true)
                {
                    // Save is skipped when any pre-save handler returns false.
                    bResult = Save(sFileName);
                }

                // Only a save that was made clears the dirty flag; a refused or failed save, or
                // an exception, keeps it.
                if (bResult == true)
                {
                    IsDirty = false;
                }

                // Sent whether the save succeeded or not. It passes "DB Service" where the other
                // messages pass an empty string.
                bResult = await m_oSrvMgr.SendCmdMsg(
                    Convert.ToInt32(CmdMsg.CmdMsgOnAfterSave),
                    "DB Service",
                    this, 0);

                bReturn = bResult;

            }
            catch (Exception e)
            {
                // An exception stops the method before bReturn is set, so the result is false.
                Lib.SetErrorObject(e);
            }

            return bReturn;
        }

        public async Task ClosePrj()
        {
            
                // Services are told before the project is reset, while the shared instance and key
                // can still be read. Nothing here catches exceptions, so a failure in a handler
                // reaches the caller and skips the rest of the close.
                await m_oSrvMgr.SendCmdMsg(
                    Convert.ToInt32(CmdMsg.CmdMsgOnPrjClose),
                    "",
                    this, 0);

                CloseProject();

                CMsgSrv.Instance.ClearMessage();

                // A full garbage collection is forced after the project's objects are released.
                GC.Collect();  

        }

        public static string GetPrjDBPath()
        {
            var sPath = "";

            if (Instance != null)
            {
                sPath = Instance.DBPath;
            }

            return sPath;
        }

        public static string GetPrjMapPath()
        {
            var sPath = "";
            var sProjectPath = "";

            sProjectPath = GetPrjDBPath();
            if (sProjectPath.Length < 1)
            {
                return sPath;
            }
            // For example, "D:\Db" gives "D:\Db\Map\Map.gdb". An empty or unset database path
            // gives an empty string.
            sPath = sProjectPath + "\\Map\\Map.gdb";
            return sPath;
        }

        public static string GetPrjReferencePath()
        {
            var sPath = "";

            var sProjectPath = GetPrjDBPath();

            if (sProjectPath.Length > 0)
            {
                // Same rule as the map path, for example "D:\Db\Map\Reference.gdb".
                sPath = sProjectPath + "\\Map\\Reference.gdb";
            }

            return sPath;
        }

        public static string GetPrjOriLocation()
        {
            var sLoc = "";

            if (Instance != null)
            {
                sLoc = Instance.m_sOriLocation;
            }

            return sLoc;
        }

        public static string GetPrjOutputPath()
        {
            var sPath = "";

            if (Instance != null)
            {
                // For example, the key "C:\Work\Pipes" gives "C:\Work\Pipes.Out". An open instance
                // with an empty key gives just ".Out".
                sPath = Instance.Key + ".Out";
            }

            return sPath;
        }
        public static string GetPrjKey()
        {
            var sKey = "";

            if (Instance != null)
            {
                sKey = Instance.Key;
            }

            return sKey;
        }

        public static bool IsVirtualDB()
        {
            var bVirtual = false;
            // With no open project this returns true. With an open project it asks the system call
            // service.
            bVirtual = true;

            if (Instance != null)
            {
                bVirtual = Instance.VirtualDB();
            }

            return bVirtual;
        }
    }
}
