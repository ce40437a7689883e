/*
 * Holds the demand allocator's settings as public fields, gives them defaults in the constructor,
 * and saves or restores them through NetworkBuilder.ini in the project database folder. The
 * constructor stores the section name and then calls InitClass, so the defaults are in place
 * before ReadIniFile runs. ReadIniFile passes most fields' current values as the default argument
 * to the ini readers. Both methods use the same section and key names, and fourteen fields share
 * one pipe-separated "Settings" value whose token order must match in both. Each method returns
 * false when the ini file is absent or when its body throws.
 */
using Obvebex.HaTools;
using System;
using Obvebex.Common.Core;

namespace NorvaTix.HaAllocSrv
{
    /// <summary>
    /// Callers set and read the fields directly; nothing in the class checks their ranges or
    /// contents.
    /// </summary>
    public class CHaAllocInfo
    {
        /// <summary>
        /// Filled only by ReadIniFile from the "Active Layer" key, and InitClass leaves it null
        /// until then.
        /// </summary>
        public string m_sActiveLayer;
        public double m_rScaleFactor;
        public bool m_bOverwriteJnt;
        public bool m_bOverwriteDmd;
        public bool m_bEditPolyAttribute;
        public bool m_bConsiderLateral;
        public bool m_bDistributeDemand;
        public string m_sDemandSet;
        public string m_sJunctionField;
        public string m_sUsageField;
        public double m_rDefaultDuty;
        public string m_sDefaultDmdFld;
        public string m_sDefaultPtnFld;
        public int m_nAllocateMethod;

        //Import Building and Meter Parcel Data
        public string m_sMeterDemandFld;
        public string m_sMeterUsageFld;
        public string m_sMeterFile;
        public string m_sLateralFile;
        public string m_sPrimaryFile;
        public string m_sSecondaryFile;
        public string m_sIntersectedFile;
        public string m_sBuildoutFld;
        public string m_sPopulationFld;
        public double m_rMeterLateralSearchDistance;
        public int m_nLastMethod;
        public double m_rDefaultArea;
        public string m_sHelpFile;
        public int m_nThiessenMethod;
        public double m_rBufferPercentage;
        public bool m_bThiessenDomain;
        public bool m_bJntID;  //Assign demand juncion/Pipe Id 
        public bool m_bDomain;  //Apply domain
        public string m_sMeterJntFld;
        public string m_sMeterPipeFld;
        public bool m_bNodeDomain; // apply junction domain
        public int m_nMeterAllocateOpt;
        public bool m_bMeterAssignRedraw;

        // Add New for Water Duty
        public string m_sWDMeterLyr;
        public string m_sWDDemandFld;
        public string m_sWDLanduseLyr;
        public string m_sWDWaterDutyFld;
        public double m_rWDScalingFactor;
        public Int32 m_nWDDemandSource;

        public int m_nAllocateBasis;
        public int m_nMeterAssignmentMethod;
        public double m_rMeterSearchDistance;

        public string m_sPolygonUsageLayer;
        public string m_sPolygonUsageFld;
        public string m_sMeterIDFld;
        public bool m_bDirty;
        /// <summary>
        /// Section under which every key is written and read, so instances built with different
        /// section names keep separate settings in the same ini file.
        /// </summary>
        public string m_sectionName;
        /// <summary>
        /// Gives each field it sets a default, with text fields set to empty strings rather than
        /// null. m_sActiveLayer and m_nWDDemandSource are not set here.
        /// </summary>
        private void InitClass()
        {
            m_rScaleFactor = 1;
            m_bOverwriteJnt = true;
            m_bOverwriteDmd = true;
            m_bEditPolyAttribute = true;
            m_bConsiderLateral = false;
            m_bDistributeDemand = false;
            m_sDemandSet = "*Active Demand Set*";
            m_sJunctionField = "";
            m_sUsageField = "";
            m_rDefaultDuty = 1.0;
            m_sDefaultDmdFld = "DEMAND1";
            m_sDefaultPtnFld = "";  // reset the pattern assginment option to be none
            m_nAllocateMethod = 0; // 0 = normal, 1=water duty
            m_sMeterDemandFld = "HX_DMD";
            m_sMeterUsageFld = "HX_USAGE";
            m_sMeterFile = "";
            m_sLateralFile = "";
            m_sPrimaryFile = "";
            m_sSecondaryFile = "";
            m_sIntersectedFile = "";
            m_sBuildoutFld = "HX_BLDOUT";
            m_sPopulationFld = "";
            m_rMeterLateralSearchDistance = 20;
            m_sWDMeterLyr = "";
            m_sWDLanduseLyr = "";
            m_nLastMethod = -1; // first time
            m_rDefaultArea = 0;
            m_sHelpFile = "";
            m_nThiessenMethod = 0;
            m_rBufferPercentage = 2;
            m_bDomain = true; //apply domain
            m_bJntID = true;  //assign demand to junction/pipe ID
            m_sMeterJntFld = "HX_JNT";  //MeterJunctionField;
            m_sMeterPipeFld = "HX_PIPE";   //MeterPipeField 
            m_bNodeDomain = false; //apply junction domain
            m_nMeterAllocateOpt = 2;  //Apply to junction of meter
            m_bMeterAssignRedraw = true;

            // Initialize Water Duty Option
            m_rWDScalingFactor = 1;
            m_sWDDemandFld = "HX_DMD";
            m_sWDWaterDutyFld = "HX_WD";

            m_nAllocateBasis = 0;   //Allocation Basis am or pm
            m_nMeterAssignmentMethod = 1;  // k-nearest polyggon neighbor
            m_rMeterSearchDistance = 200;   // search distance in feet
            m_sPolygonUsageLayer = "";
            m_sPolygonUsageFld = "";
            m_sMeterIDFld = "";

            m_bDirty = false;  // changes made in this class
        }

        /// <summary>
        /// Constructing only applies defaults; nothing is read from disk until ReadIniFile is
        /// called.
        /// </summary>
        public CHaAllocInfo(string sectionName="Allocator")
        {
            m_sectionName = sectionName;
            InitClass();
        }

        /// <summary>
        /// Writes one key per value under m_sectionName, except the fourteen values packed into
        /// "Settings". It returns true only when the body reaches its end without an exception, and
        /// it does not create a missing ini file.
        /// </summary>
        public bool SaveIniFile()
        {
            bool brc = false;
            try
            {
                CHaWinAPI pHaWinAPI = new CHaWinAPI();
                // The backslash is added here between the project database folder and the file
                // name.
                string ini_file = CHaPrjSrv.GetPrjDBPath() + "\\" + "NetworkBuilder.ini";
                /// Check ini file is exist?
                if (!pHaWinAPI.FileExists(ini_file))
                    return brc;

                string sBuf;
                // Numbers and booleans are stored as their ToString text, for example "0" or
                // "True", and read back with the typed ini readers.
                sBuf = m_nAllocateMethod.ToString();
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Allocation Method", sBuf);

                ////Write last demand allocation related info
                sBuf = frmControls.Default.GetActivePolyLyr();
                // This key takes the polygon layer currently active in frmControls, not the value
                // held in m_sActiveLayer.
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Active Layer", sBuf);

                sBuf = m_sPrimaryFile;
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Primary File", sBuf);

                sBuf = m_sSecondaryFile;
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Secondary File", sBuf);

                sBuf = m_sIntersectedFile;
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Intersected File", sBuf);

                sBuf = m_sMeterFile;
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Meter File", sBuf);

                sBuf = m_sLateralFile;
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Lateral File", sBuf);

                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Meter Demand Field", m_sMeterDemandFld);
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Meter Usage Type Field", m_sMeterUsageFld);


                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Meter Junction ID Field", m_sMeterJntFld);
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Meter Pipe ID Field", m_sMeterPipeFld);

                sBuf = m_nMeterAllocateOpt.ToString();
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Meter Assign Option", sBuf);


                sBuf = m_rScaleFactor.ToString();
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Scaling Factor", sBuf);

                sBuf = m_rDefaultDuty.ToString();
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Default Water Duty", sBuf);

                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Default Demand Field", m_sDefaultDmdFld);

                sBuf = m_bDomain.ToString();
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Apply Domain", sBuf);
                sBuf = m_bNodeDomain.ToString();
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Apply Junction Domain", sBuf);

                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Build Out Field", m_sBuildoutFld);
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Population Field", m_sPopulationFld);
                //Write polygon demand settings
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Target Demand Set", m_sDemandSet);

                // Token order here must match the parse order in ReadIniFile. With InitClass
                // defaults the value is "True|True|False|True|-1|0|0|2|True|0||1|200|20": the
                // empty pattern field leaves two adjacent pipes, and that field must not contain
                // "|" or every later token shifts.
                sBuf = m_bOverwriteJnt.ToString() + "|" + m_bEditPolyAttribute.ToString() + "|" + m_bDistributeDemand.ToString()
                    + "|" + m_bJntID.ToString() + "|" + m_nLastMethod.ToString() + "|" + m_rDefaultArea.ToString() + "|" + m_nThiessenMethod.ToString()
                + "|" + m_rBufferPercentage.ToString() + "|" + m_bMeterAssignRedraw.ToString() + "|" + m_nAllocateBasis.ToString() + "|" + m_sDefaultPtnFld + "|" +
                m_nMeterAssignmentMethod.ToString() + "|" + m_rMeterSearchDistance.ToString() + "|" + m_rMeterLateralSearchDistance.ToString();
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Settings", sBuf);

                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Polygon Usage Layer", m_sPolygonUsageLayer);
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Polygon Usage Field", m_sPolygonUsageFld);
                pHaWinAPI.WriteIniString(ini_file, m_sectionName, "Meter ID Field", m_sMeterIDFld);

                // Reached only after every write has run; any exception before this point leaves
                // the result false.
                brc = true;
            }
            catch
            {
            }//end of try


            return brc;
        }

        /// <summary>
        /// Loads the same keys back into the fields. Because most reads pass the field's current
        /// value as the default argument, call it on an instance whose InitClass defaults are
        /// already set.
        /// </summary>
        public bool ReadIniFile()
        {
            bool brc = false;
            try
            {
                CHaWinAPI pHaWinAPI = new CHaWinAPI();
                CHaStrHandle pStrHandle = new CHaStrHandle();
                string ini_file = CHaPrjSrv.GetPrjDBPath() + "\\" + "NetworkBuilder.ini";
                /// Check ini file is exist?
                if (!pHaWinAPI.FileExists(ini_file))
                    return brc;

                string sBuf;

                // The numeric argument before each default is a length passed to the reader: 1024
                // for paths, layer and Settings, 255 for the polygon layer, and 100 or 20
                // elsewhere.
                m_nAllocateMethod = pHaWinAPI.GetIniLong(ini_file, m_sectionName, "Allocation Method", 20, m_nAllocateMethod);

                // These layer and file-path keys pass an empty string as the default, not the
                // field's current value.
                m_sActiveLayer = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Active Layer", 1024, "");
                m_sPrimaryFile = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Primary File", 1024, "");
                m_sSecondaryFile = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Secondary File", 1024, "");
                m_sIntersectedFile = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Intersected File", 1024, "");
                m_sMeterFile = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Meter File", 1024, "");
                m_sLateralFile = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Lateral File", 1024, "");
                m_sMeterDemandFld = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Meter Demand Field", 100, m_sMeterDemandFld);
                m_sMeterUsageFld = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Meter Usage Type Field", 100, m_sMeterUsageFld);

                m_sMeterJntFld = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Meter Junction ID Field", 100, m_sMeterJntFld);
                m_sMeterPipeFld = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Meter Pipe ID Field", 100, m_sMeterPipeFld);


                m_nMeterAllocateOpt = pHaWinAPI.GetIniLong(ini_file, m_sectionName, "Meter Assign Option", 100, m_nMeterAllocateOpt);
                m_rScaleFactor = pHaWinAPI.GetIniDouble(ini_file, m_sectionName, "Scaling Factor", 100, m_rScaleFactor);
                m_rDefaultDuty = pHaWinAPI.GetIniDouble(ini_file, m_sectionName, "Default Water Duty", 100, m_rDefaultDuty);
                m_sDefaultDmdFld = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Default Demand Field", 100, m_sDefaultDmdFld);
                m_bDomain = pHaWinAPI.GetIniBoolean(ini_file, m_sectionName, "Apply Domain", 100, m_bDomain);
                m_bNodeDomain = pHaWinAPI.GetIniBoolean(ini_file, m_sectionName, "Apply Junction Domain", 100, m_bNodeDomain);

                m_sBuildoutFld = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Build Out Field", 100, m_sBuildoutFld);
                m_sPopulationFld = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Population Field", 100, m_sPopulationFld);
                m_sDemandSet = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Target Demand Set", 100, m_sDemandSet);


                // "Settings" is read as one string and parsed only when it is non-empty, so an
                // empty value skips all fourteen packed fields.
                sBuf = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Settings", 1024, "");
                if (sBuf.Length > 0)
                {
                    // Each pair of lines takes the text before the first "|" for one field and
                    // then drops that token with AfterFirstToken. Swapping or removing a pair
                    // misaligns every field after it.
                    m_bOverwriteJnt = pStrHandle.GetBoolean(pStrHandle.GetFirstToken(sBuf, "|"), m_bOverwriteJnt);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_bEditPolyAttribute = pStrHandle.GetBoolean(pStrHandle.GetFirstToken(sBuf, "|"), m_bEditPolyAttribute);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_bDistributeDemand = pStrHandle.GetBoolean(pStrHandle.GetFirstToken(sBuf, "|"), m_bDistributeDemand);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_bJntID = pStrHandle.GetBoolean(pStrHandle.GetFirstToken(sBuf, "|"), m_bJntID);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_nLastMethod = pStrHandle.GetLong(pStrHandle.GetFirstToken(sBuf, "|"), m_nLastMethod);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_rDefaultArea = pStrHandle.GetDouble(pStrHandle.GetFirstToken(sBuf, "|"), m_rDefaultArea);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_nThiessenMethod = pStrHandle.GetLong(pStrHandle.GetFirstToken(sBuf, "|"), m_nThiessenMethod);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_rBufferPercentage = pStrHandle.GetDouble(pStrHandle.GetFirstToken(sBuf, "|"), m_rBufferPercentage);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_bMeterAssignRedraw = pStrHandle.GetBoolean(pStrHandle.GetFirstToken(sBuf, "|"), m_bMeterAssignRedraw);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_nAllocateBasis = pStrHandle.GetLong(pStrHandle.GetFirstToken(sBuf, "|"), m_nAllocateBasis);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    // This token is empty when no pattern field is set, because the saved value
                    // has two adjacent pipes at this position.
                    m_sDefaultPtnFld = pStrHandle.GetString(pStrHandle.GetFirstToken(sBuf, "|"), m_sDefaultPtnFld);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_nMeterAssignmentMethod = pStrHandle.GetLong(pStrHandle.GetFirstToken(sBuf, "|"), m_nMeterAssignmentMethod);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    m_rMeterSearchDistance = pStrHandle.GetDouble(pStrHandle.GetFirstToken(sBuf, "|"), m_rMeterSearchDistance);
                    sBuf = pStrHandle.AfterFirstToken(sBuf, "|");
                    // Last token; the saved string has no pipe after it.
                    m_rMeterLateralSearchDistance = pStrHandle.GetDouble(pStrHandle.GetFirstToken(sBuf, "|"), m_rMeterLateralSearchDistance);
                } //end of if
                // These three keys sit outside the Settings block, so they are read even when
                // "Settings" is empty.
                m_sPolygonUsageLayer = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Polygon Usage Layer", 255, m_sPolygonUsageLayer);
                m_sPolygonUsageFld = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Polygon Usage Field", 100, m_sPolygonUsageFld);
                m_sMeterIDFld = pHaWinAPI.GetIniStr(ini_file, m_sectionName, "Meter ID Field", 100, m_sMeterIDFld);

                brc = true;

            }   //end of try
            catch
            {
            }   //end of catch

            return brc;

        }
    }
}
