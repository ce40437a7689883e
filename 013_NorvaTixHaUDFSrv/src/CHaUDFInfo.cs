/*
 * Holds the UDF service's settings (layer paths, ID field names, highlight colors and sizes,
 * labeling and search options) as public fields and keeps them in the project's Project.ini under
 * section InfoUDF. The constructor fills in defaults. LoadData then overwrites them from three
 * layer keys and one pipe-delimited UDF key, and SaveData writes the same keys back. SaveData and
 * LoadData walk the UDF fields in one fixed order, so the two lists must stay in step. Some
 * fields, such as the text symbols, the sequence manager position and the help file path, are
 * never read from or written to the file.
 */
using System;
using System.Linq;
using System.Text;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data.Raster;
using Obvebex.Common.Core;
using ZentaRio.Common;
using Obvebex.HaTools;
using Microsoft.VisualBasic;
using Obvebex.Common;

namespace NorvaTix.HaUDFSrv
{
    //-----------------------------------------------------------------
    // define class to store the information about the UDF service
    // and member function that store and load
    //-----------------------------------------------------------------


    public class CHaUDFInfo
    //----------------------------------------------------------------------------------------------------
    // for field name etc.
    //----------------------------------------------------------------------------------------------------
    {
        /// <summary>
        /// Full path of the hydrant layer; SaveData stores it in the Hydrant Layer key in the form
        /// CHaCommonMapUtl.GetRelativePath returns, and LoadData turns it back with
        /// GetAbsolutePath.
        /// </summary>
        public string m_sHydrantLayer = "";
        /// <summary>
        /// First token of the saved UDF string.
        /// </summary>
        public string m_sHydrantIDFld = "";
        /// <summary>
        /// Not part of the saved UDF string, so LoadData leaves it at the constructor value
        /// HX_PIPEID unless it was changed at run time.
        /// </summary>
        public string m_sHydrantPipeIDFld = "";
        public string m_sHydrantSelSetID = "";
        public bool m_bJunctionHydrant; //FALSE if it is node, otherwise it is link
        public string m_sValveLayer = "";
        public string m_sValveIDFld = "";
        /// <summary>
        /// Like m_sHydrantPipeIDFld, this is not written to Project.ini.
        /// </summary>
        public string m_sValvePipeIDFld = "";
        /// <summary>
        /// Saved as token 15 and read back through GetLong, then cast to int.
        /// </summary>
        public int m_nValveOption; // NodeValve = 0, PipeValve = 1
        public bool m_bPipeValve;
        public string m_sJunctionValveSelSet = "";
        public string m_sControlValveSelSet = "";
        public bool m_bAutoRunPrevious; //TRUE if we automatically run the previous flush list
        public bool m_bAutoZoomActiveSeq; // auto zoom to active sequence when navigating
        public bool m_bHighlightFlushedPipesOnly;
        public bool m_bHighlightJunctions;
        public bool m_bShowFlowArrow; // show the direction of flow on highlighted pipes
        public double m_rFlowArrowSize;
        /// <summary>
        /// Color fields hold RGB integers and are written to the UDF string as plain decimal
        /// numbers.
        /// </summary>
        public int m_nFlushingColor;
        public double m_rFlushingWidth;
        public int m_nFlushedColor;
        public double m_rFlushedWidth;
        public int m_nHydrantColor;
        public double m_rHydrantSize;
        public int m_nHydrantSym; // marker style of the hydrant symbol; no setting changes it
        /// <summary>
        /// Token 8; together with m_nActiveSequence (token 9) it brings back the zone and sequence
        /// held at the last save.
        /// </summary>
        public string m_sActiveZone = "";
        public int m_nActiveSequence;
        public double m_rMinVelocity; // minimum velocity by flow arrow color
        public bool m_nActiveSeqStatus;
        /// <summary>
        /// Saved as token 11; defaults to 100.
        /// </summary>
        public int m_nSteppingDelay;
        public bool m_bScaleText;
        /// <summary>
        /// The three text symbols start null and are neither saved nor loaded; the finalizer only
        /// drops the references.
        /// </summary>
        public CIMSymbol m_pHydrantTextSymbol;
        public CIMSymbol m_pValveTextSymbol;
        public CIMSymbol m_pPipeTextSymbol;
        public bool m_bHydrantLabel;  // label object on highlighted
        public bool m_bVavleLabel;
        public bool m_bPipeLabel;
        public int m_nHydrantSeqLabelOpt;   //0: ID ,1: Sequence number, 2: All
        /// <summary>
        /// Saved as token 26; defaults to 1, like the hydrant option.
        /// </summary>
        public int m_nPipeSeqLabelOpt;
        /// <summary>
        /// Both coordinates start at -1 and SaveData does not write them, so each new instance
        /// begins at -1.
        /// </summary>
        public float m_nSeqMgrPosX;
        public float m_nSeqMgrPosY;
        public bool m_bHideSeqMgrDuringSelection;

        //supplementary option page variable
        public double m_rNotificationDistance;
        /// <summary>
        /// Saved through the Notification Layer key in the same way as the hydrant and valve
        /// layers.
        /// </summary>
        public string m_sNotificationLayer = "";
        public bool m_bNotifyActiveZone;
        /// <summary>
        /// The flag and the scale are saved side by side as tokens 31 and 32; the scale defaults to
        /// 1000.
        /// </summary>
        public bool m_bMinZoomScale;
        public double m_rMinZoomScale;
        public string m_sHydrantIDLabelingFld = "";
        public string m_sValveIDLabelingFld = "";
        /// <summary>
        /// Tokens 35 and 36; the defaults are 200 for hydrants and 5 for valves.
        /// </summary>
        public double m_rHydrantSearchDistance;
        public double m_rValveSearchDistance;
        public bool m_bAssociateDomainPipe;  // Search junction related pipe as domain when right click

        /// <summary>
        /// Tokens 38 and 39; the minor loss defaults to 5.
        /// </summary>
        public bool m_bDechloDevice;
        public double m_rDechloMinorLoss;

        /// <summary>
        /// Valve highlight style, color and size are tokens 40 to 42.
        /// </summary>
        public int m_nValveHighlightSymbol;
        public int m_nValveHighlightColor;
        public double m_rValveHighLightSize;

        /// <summary>
        /// Tokens 46 and 47, the last two fields of the UDF string.
        /// </summary>
        public bool m_bHighlightClosingValve;
        public int m_nClosingValveColor;

        public bool m_bFieldJournalListLabelID;

        public bool m_bUseFixFlowUnit;  // UDF only supports LPS by default. We have to ask user to reset output unit in LPS
        public bool m_bUseGallon; //Only in effective if m_bUseFixFlowUnit = true

        /// <summary>
        /// Not read from Project.ini; CHaUDFSrv fills it at SAP_SU_INIT after LoadData has run.
        /// </summary>
        public string m_sHelpFile = "";

        /// <summary>
        /// Sets the defaults that apply before any load. A project whose ini has no UDF key keeps
        /// all of these, because LoadData skips parsing when the key is empty. Fields not set here
        /// keep their C# defaults (false, 0, null) or their "" initializers.
        /// </summary>
        public CHaUDFInfo()
        {
            m_bJunctionHydrant = false;
            m_sHydrantIDFld = "HX_HYDID";
            m_sHydrantPipeIDFld = "HX_PIPEID";
            m_sHydrantSelSetID = "";

            m_nValveOption = 0; // DEFAULT_VALVE_OPTION=NodeValve
            m_sValveIDFld = "HX_VLVID";
            m_sValvePipeIDFld = "HX_PIPEID";

            m_bAutoRunPrevious = false;
            m_bAutoZoomActiveSeq = false;
            m_bHighlightFlushedPipesOnly = false;
            m_bHighlightJunctions = true;
            m_bShowFlowArrow = false;
            m_rFlowArrowSize = 20;
            // Information.RGB packs red into the low byte: 255 + 128*256 + 64*65536 = 4227327.
            m_nFlushingColor = Information.RGB(255, 128, 64);
            m_rFlushingWidth = 2;
            m_nFlushedColor = Information.RGB(0, 128, 255);
            m_rFlushedWidth = 2;
            m_nHydrantColor = Information.RGB(0, 255, 0);
            m_rHydrantSize = 20;
            m_sActiveZone = "";
            m_nActiveSequence = 1;
            m_rMinVelocity = 3;
            m_nActiveSeqStatus = true;
            m_nSteppingDelay = 100;
            m_bScaleText = false;
            m_bHydrantLabel = true;
            m_bVavleLabel = true;
            m_bPipeLabel = true;
            m_nHydrantSeqLabelOpt = 1; // LabelHydrantSequenceNo
            m_nPipeSeqLabelOpt = 1; // LabelHydrantSequenceNo
            m_nSeqMgrPosX = -1;
            m_nSeqMgrPosY = -1;
            m_bHideSeqMgrDuringSelection = false;
            m_sNotificationLayer = "";
            m_rNotificationDistance = 500;
            m_bNotifyActiveZone = true;
            m_bMinZoomScale = false;
            m_rMinZoomScale = 1000;
            m_sHydrantIDLabelingFld = "";
            m_sValveIDLabelingFld = "";
            m_rHydrantSearchDistance = 200;
            m_rValveSearchDistance = 5;
            m_bAssociateDomainPipe = false;
            m_bDechloDevice = false;
            m_rDechloMinorLoss = 5;
            m_nValveHighlightSymbol = 0; // ciValveHighlightCircle;
            m_nValveHighlightColor = 255; // RGB(255,0,0);
            m_rValveHighLightSize = 20;
            m_bHighlightClosingValve = false;
            // 33023 = 255 + 128*256, which is red 255 and green 128 with blue 0.
            m_nClosingValveColor = 33023; // RGB(255,128,0)
            m_bFieldJournalListLabelID = false;
            m_bUseFixFlowUnit = false;
            m_bUseGallon = false;
        }

        /// <summary>
        /// Nothing is saved here; settings reach the file only through an explicit SaveData call,
        /// such as the one CHaUDFSrv makes at SAP_SU_QUIT.
        /// </summary>
        ~CHaUDFInfo()
        {
            m_pHydrantTextSymbol = null;
            m_pPipeTextSymbol = null;
            m_pValveTextSymbol = null;
        }

        /// <summary>
        /// Writes the settings to Project.ini in the project database folder and returns true only
        /// when every write has run. It returns false without writing when the file does not exist,
        /// and it also returns false when an exception is swallowed.
        /// </summary>
        public bool SaveData()
        //Attempt to store the data in ini file
        {
            bool rc;
            rc = false;
            
            try
            {
                CHaWinAPI WinAPI = new CHaWinAPI();
                String sIniPath = "";
                string sData = "";

                //get ini file path
                sIniPath = CHaPrjSrv.GetPrjDBPath() + "\\Project.ini";
                // SaveData never creates the file, so a project without Project.ini keeps nothing.
                if (!WinAPI.FileExists(sIniPath))
                    return rc;

                //save layer param
                sData = CHaCommonMapUtl.GetRelativePath(m_sHydrantLayer);
                // An empty relative path skips the write, so the key keeps whatever it held before
                // instead of being cleared.
                if (sData.Length > 0)
                    WinAPI.WriteIniString(sIniPath, "InfoUDF", "Hydrant Layer", sData);

                sData = CHaCommonMapUtl.GetRelativePath(m_sValveLayer);
                if (sData.Length > 0)
                    WinAPI.WriteIniString(sIniPath, "InfoUDF", "Valve Layer", sData);

                sData = CHaCommonMapUtl.GetRelativePath(m_sNotificationLayer);
                if (sData.Length > 0)
                    WinAPI.WriteIniString(sIniPath, "InfoUDF", "Notification Layer", sData);

                //save UDF param
                sData = m_sHydrantIDFld + "|" + m_sValveIDFld + "|" + m_bAutoRunPrevious.ToString() + "|" +
                        m_bAutoZoomActiveSeq.ToString() + "|" + m_bHighlightFlushedPipesOnly.ToString() + "|" +
                        m_bShowFlowArrow.ToString() + "|" + m_rFlowArrowSize.ToString() + "|" + m_sActiveZone + "|" +
                        m_nActiveSequence.ToString() + "|" + m_bHighlightJunctions.ToString() + "|" +
                        m_nSteppingDelay.ToString() + "|" + m_sHydrantSelSetID + "|" + m_bJunctionHydrant.ToString() + "|" +
                        m_nHydrantSeqLabelOpt.ToString() + "|" + m_nValveOption.ToString() + "|" + m_sJunctionValveSelSet + "|" +
                        m_sControlValveSelSet + "|" + m_nFlushingColor.ToString() + "|" + m_nFlushedColor.ToString() + "|" +
                        m_nHydrantColor.ToString() + "|" + m_rFlushingWidth.ToString() + "|" + m_rFlushedWidth.ToString() + "|" +
                        m_rHydrantSize.ToString() + "|" + m_bHideSeqMgrDuringSelection.ToString() + "|" +
                        m_rNotificationDistance.ToString() + "|" + m_nPipeSeqLabelOpt.ToString() + "|" +
                        m_bHydrantLabel.ToString() + "|" + m_bVavleLabel.ToString() + "|" + m_bPipeLabel.ToString() + "|" +
                        m_bNotifyActiveZone.ToString() + "|" + m_bMinZoomScale.ToString() + "|" + m_rMinZoomScale.ToString() + "|" +
                        m_sHydrantIDLabelingFld + "|" + m_sValveIDLabelingFld + "|" + m_rHydrantSearchDistance.ToString() + "|" +
                        m_rValveSearchDistance.ToString() + "|" + m_bAssociateDomainPipe.ToString() + "|" +
                        m_bDechloDevice.ToString() + "|" + m_rDechloMinorLoss.ToString() + "|" + m_nValveHighlightSymbol.ToString() + "|" +
                        m_nValveHighlightColor.ToString() + "|" + m_rValveHighLightSize.ToString() + "|" + m_bFieldJournalListLabelID.ToString() + "|" +
                        m_bUseFixFlowUnit.ToString() + "|" + m_bUseGallon.ToString() + "|" + m_bHighlightClosingValve.ToString() + "|" +
                        m_nClosingValveColor.ToString();

                // The UDF value is 47 fields joined by '|' in a fixed order that LoadData reads
                // back token by token. Booleans are written as True or False and numbers with
                // ToString; the defaults give HX_HYDID|HX_VLVID|False|False|False|False|20|... A
                // new field must be appended at the end here and in LoadData, or every later token
                // lands on the wrong field.
                if (sData.Length > 0)
                    WinAPI.WriteIniString(sIniPath, "InfoUDF", "UDF", sData);

                rc = true;
            }
            catch { }
            // Keys written before an exception stay in the file even though false is returned.
            return rc;
        }

        /// <summary>
        /// Reads the keys SaveData writes and overwrites the matching fields. It returns false if
        /// Project.ini is missing or any step throws; fields assigned before the failure keep their
        /// new values.
        /// </summary>
        public bool LoadData()
        //Attempt to load the data from ini file
        {
            bool rc;
            
            rc = false;
            
            try
            {
                String sIniPath = "";
                CHaWinAPI WinAPI = new CHaWinAPI();
                // Same path as SaveData.
                sIniPath = CHaPrjSrv.GetPrjDBPath() + "\\Project.ini";
                if (!WinAPI.FileExists(sIniPath))
                    return rc;
                string sData = "";
                CHaStrHandle strHandle = new CHaStrHandle();
                              
                //retrieve layer name
                m_sHydrantLayer = CHaCommonMapUtl.GetAbsolutePath(WinAPI.GetIniStr(sIniPath, "InfoUDF", "Hydrant Layer", 1024, ""));
                // Like the hydrant layer, these keys are read unconditionally. A missing key gives
                // the empty default, which goes through GetAbsolutePath and replaces the in-memory
                // path.
                m_sValveLayer = CHaCommonMapUtl.GetAbsolutePath(WinAPI.GetIniStr(sIniPath, "InfoUDF", "Valve Layer", 1024, ""));
                m_sNotificationLayer = CHaCommonMapUtl.GetAbsolutePath(WinAPI.GetIniStr(sIniPath, "InfoUDF", "Notification Layer", 1024, ""));

                //retrieve UDF param
                sData = WinAPI.GetIniStr(sIniPath, "InfoUDF", "UDF", 1024, "");
                // With no UDF key, every field below keeps its current value, which is the
                // constructor default on a fresh instance.
                if (sData.Length > 0)
                {
                    // Each pair of lines takes the text before the first '|' as one field's token
                    // and keeps only the rest. With HX_HYDID|HX_VLVID|False|..., the token is
                    // HX_HYDID and the remainder starts at HX_VLVID. The two ID fields are the
                    // only ones that pass "" rather than the current value as the second argument.
                    m_sHydrantIDFld = strHandle.GetString(strHandle.GetFirstToken(sData, "|"), "");
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_sValveIDFld = strHandle.GetString(strHandle.GetFirstToken(sData, "|"), "");
                    sData = strHandle.AfterFirstToken(sData, "|");

                    // Booleans were written as True or False; GetBoolean receives the field's
                    // current value as its default, as the later typed readers do too.
                    m_bAutoRunPrevious = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bAutoRunPrevious);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bAutoZoomActiveSeq = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bAutoZoomActiveSeq);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bHighlightFlushedPipesOnly = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bHighlightFlushedPipesOnly);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bShowFlowArrow = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bShowFlowArrow);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_rFlowArrowSize = strHandle.GetDouble(strHandle.GetFirstToken(sData, "|"), m_rFlowArrowSize);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_sActiveZone = strHandle.GetString(strHandle.GetFirstToken(sData, "|"), m_sActiveZone);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    // Integers go through GetLong and are cast to int.
                    m_nActiveSequence = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nActiveSequence);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bHighlightJunctions = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bHighlightJunctions);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_nSteppingDelay = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nSteppingDelay);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_sHydrantSelSetID = strHandle.GetString(strHandle.GetFirstToken(sData, "|"), m_sHydrantSelSetID);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bJunctionHydrant = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bJunctionHydrant);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_nHydrantSeqLabelOpt = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nHydrantSeqLabelOpt);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_nValveOption = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nValveOption);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_sJunctionValveSelSet = strHandle.GetString(strHandle.GetFirstToken(sData, "|"), m_sJunctionValveSelSet);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_sControlValveSelSet = strHandle.GetString(strHandle.GetFirstToken(sData, "|"), m_sControlValveSelSet);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    // Colors round-trip as the decimal RGB integers that SaveData wrote, for
                    // example 4227327 for the default flushing color.
                    m_nFlushingColor = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nFlushingColor);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_nFlushedColor = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nFlushedColor);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_nHydrantColor = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nHydrantColor);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_rFlushingWidth = strHandle.GetDouble(strHandle.GetFirstToken(sData, "|"), m_rFlushingWidth);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_rFlushedWidth = strHandle.GetDouble(strHandle.GetFirstToken(sData, "|"), m_rFlushedWidth);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_rHydrantSize = strHandle.GetDouble(strHandle.GetFirstToken(sData, "|"), m_rHydrantSize);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bHideSeqMgrDuringSelection = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bHideSeqMgrDuringSelection);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_rNotificationDistance = strHandle.GetDouble(strHandle.GetFirstToken(sData, "|"), m_rNotificationDistance);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_nPipeSeqLabelOpt = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nPipeSeqLabelOpt);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bHydrantLabel = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bHydrantLabel);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bVavleLabel = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bVavleLabel);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bPipeLabel = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bPipeLabel);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bNotifyActiveZone = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bNotifyActiveZone);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bMinZoomScale = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bMinZoomScale);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_rMinZoomScale = strHandle.GetDouble(strHandle.GetFirstToken(sData, "|"), m_rMinZoomScale);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_sHydrantIDLabelingFld = strHandle.GetString(strHandle.GetFirstToken(sData, "|"), m_sHydrantIDLabelingFld);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_sValveIDLabelingFld = strHandle.GetString(strHandle.GetFirstToken(sData, "|"), m_sValveIDLabelingFld);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_rHydrantSearchDistance = strHandle.GetDouble(strHandle.GetFirstToken(sData, "|"), m_rHydrantSearchDistance);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_rValveSearchDistance = strHandle.GetDouble(strHandle.GetFirstToken(sData, "|"), m_rValveSearchDistance);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bAssociateDomainPipe = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bAssociateDomainPipe);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bDechloDevice = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bDechloDevice);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_rDechloMinorLoss = strHandle.GetDouble(strHandle.GetFirstToken(sData, "|"), m_rDechloMinorLoss);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_nValveHighlightSymbol = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nValveHighlightSymbol);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_nValveHighlightColor = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nValveHighlightColor);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_rValveHighLightSize = strHandle.GetDouble(strHandle.GetFirstToken(sData, "|"), m_rValveHighLightSize);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bFieldJournalListLabelID = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bFieldJournalListLabelID);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bUseFixFlowUnit = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bUseFixFlowUnit);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bUseGallon = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bUseGallon);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    m_bHighlightClosingValve = strHandle.GetBoolean(strHandle.GetFirstToken(sData, "|"), m_bHighlightClosingValve);
                    sData = strHandle.AfterFirstToken(sData, "|");

                    // This is the last token, so no AfterFirstToken follows; a field appended to
                    // SaveData needs its read added after this one.
                    m_nClosingValveColor = (int)strHandle.GetLong(strHandle.GetFirstToken(sData, "|"), m_nClosingValveColor);
                }

                // True means the file was read, even when the UDF key was absent.
                rc = true;
            } //try

            catch { }
            return rc;
        }
    }
}
