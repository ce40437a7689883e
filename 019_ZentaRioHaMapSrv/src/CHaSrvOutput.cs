/*
 * Keeps the state of the active output and a saved output snapshot, and stores it in one INI
 * section as a single pipe-separated value. SaveData and LoadData must keep the same token order,
 * because LoadData reads the tokens back purely by position. IsAOutputOk asks the native Hx layer
 * whether an output index has a valid output. ShowArrow combines the output-valid flag with the
 * user's arrow preference.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Controls;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Layouts;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Controls;
using ArcGIS.Desktop.Mapping.Events;
using System;
using System.Data;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.Common.ProUI;
using Obvebex.HaTools;
using GainsightPX;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZentaRio.HaMapSrv;
using ZentaRio.HaLiveDataSrv;
using ArcGIS.Desktop.Mapping.Location;
using System.Windows;
using Obvebex.DataAccess;
using System.ComponentModel.Design;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Data;

namespace ZentaRio.HaMapSrv
{
    public class CHaSrvOutput
    {
        public int m_nActiveOutputIndex;
        public int m_nActiveTimeIndex;
        public bool m_bOutputOK;
        public bool m_bShowArrow;
        public int m_nChangedOutputIndex;
        public bool m_bSkipOutputTableUpdate;
        public int m_nSaveOutputIndex;
        public System.IntPtr m_nSaveHandle;
        public int m_nSaveStampCode1;
        public int m_nSaveStampCode2;
        public int m_nSaveTimeIndex;
        public bool m_bSaveOutputData;

        const string SECTION_NAME = "Output Setting"; 

        /// <summary>
        /// Resets only the three flags. The integer fields and the handle keep whatever values they
        /// already hold, so LoadData overwrites them only when the INI value has tokens.
        /// </summary>
        private void InitClass()
        {
            m_bShowArrow = true;
            m_bSkipOutputTableUpdate = false;
            m_bSaveOutputData = true; // save Output Lisitng Data
        }

        public CHaSrvOutput()
        {
            InitClass();
        }

        public bool ShowArrow
        {
            // Arrows show only when the output is valid and the preference is on. The setter
            // changes the preference alone, so m_bOutputOK still controls the result.
            get { return m_bOutputOK && m_bShowArrow; }
            set { m_bShowArrow = value; }
        }

        public bool SaveData(string sIniFile)
        {
            string sValue;

            Obvebex.HaTools.CHaWinAPI API = new Obvebex.HaTools.CHaWinAPI();

            // The stored flag is taken from the output control's refresh setting at save time,
            // replacing this field's previous value.
            m_bSaveOutputData = ZentaRio.HaMapSrv.CHaOutputControl.Instance.IsRefreshOutput;

            // Token order is active output, time scrollbar value, saved output, saved handle,
            // stamp code 1, stamp code 2, saved time index, save flag. For example,
            // "2|5|1|0|3|4|5|True" restores the active output as 2 and the active time index as 5.
            sValue = m_nActiveOutputIndex.ToString() + "|" + CHaOutputControl.Instance.scbTime.Value.ToString() + "|" + m_nSaveOutputIndex.ToString() + "|" + m_nSaveHandle.ToString() + "|" +
                     m_nSaveStampCode1.ToString() + "|" + m_nSaveStampCode2.ToString() + "|" + m_nSaveTimeIndex.ToString() + "|" + m_bSaveOutputData.ToString();

            API.WriteIniString(sIniFile, SECTION_NAME, "Output Values", sValue);

            return true;
        }

        public bool LoadData(string sIniFile)
        {
            InitClass();

            Obvebex.HaTools.CHaWinAPI API = new Obvebex.HaTools.CHaWinAPI();
            string sValue;

            Obvebex.HaTools.CHaStrHandle STR = new Obvebex.HaTools.CHaStrHandle();

            // An empty result leaves every field at the value InitClass or earlier calls gave it.
            sValue = API.GetIniStr(sIniFile, SECTION_NAME, "Output Values", 1024, "");
            if (sValue.Length > 0)
            {
                // Each step parses the first token, passing the current field value as the
                // fallback argument, then drops that token so the next field reads the remainder.
                m_nActiveOutputIndex = STR.GetLong(STR.GetFirstToken(sValue, "|"), m_nActiveOutputIndex);
                sValue = STR.AfterFirstToken(sValue, "|");

                m_nActiveTimeIndex = STR.GetLong(STR.GetFirstToken(sValue, "|"), m_nActiveTimeIndex);
                sValue = STR.AfterFirstToken(sValue, "|");

                m_nSaveOutputIndex = STR.GetLong(STR.GetFirstToken(sValue, "|"), m_nSaveOutputIndex);
                sValue = STR.AfterFirstToken(sValue, "|");

                // Unlike the other fields, the handle falls back to 0 instead of its previous
                // value.
                m_nSaveHandle = (nint)STR.GetLong(STR.GetFirstToken(sValue, "|"), 0);
                sValue = STR.AfterFirstToken(sValue, "|");

                m_nSaveStampCode1 = STR.GetLong(STR.GetFirstToken(sValue, "|"), m_nSaveStampCode1);
                sValue = STR.AfterFirstToken(sValue, "|");

                m_nSaveStampCode2 = STR.GetLong(STR.GetFirstToken(sValue, "|"), m_nSaveStampCode2);
                sValue = STR.AfterFirstToken(sValue, "|");

                m_nSaveTimeIndex = STR.GetLong(STR.GetFirstToken(sValue, "|"), m_nSaveTimeIndex);
                sValue = STR.AfterFirstToken(sValue, "|");

                m_bSaveOutputData = STR.GetBoolean(STR.GetFirstToken(sValue, "|"), m_bSaveOutputData);
            }

            return true;
        }

        public bool IsAOutputOk(int nOutputIndex)
        {
            bool bOk = false;

            bOk = false;

            {
                // A zero handle means no output exists at that index, so the method returns false
                // without asking for validity.
                var withBlock = ZentaRio.Common.HxDll.Hx_OutputGetHandle(nOutputIndex);
                if (withBlock != System.IntPtr.Zero)
                {
                    //This function (Hx_OutputIsValid) indicates whether the current output is valid.
                    bOk = ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_OutputIsValid(withBlock));
                }
            }
            return bOk;
        }

    }
}
