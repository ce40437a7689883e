/*
 * Moves contour settings between the contour table and CHaContourInfo objects. ReadData seeks a
 * row by ID and copies each column it finds into a new CHaContourInfo, converting it to the
 * member's type. SaveData goes the other way: it updates the matching row, or blanks a new one
 * keyed by the ID and appends it. Both methods use the same column names and probe each one with
 * FindField, so a column the table lacks is skipped rather than failing. A new setting must be
 * added to both methods, or it will be saved but never read back, or read but never saved.
 */
using System;

using Obvebex.Common;
using Obvebex.Common.Core;

using Obvebex.HaTools;
using Obvebex.DataAccess;
using Microsoft.VisualBasic;

namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// Database service for contour entries, hooked into CHaBaseInfoDBSrv through the ReadData and
    /// SaveData overrides.
    /// </summary>
    public class CHaCountourData : CHaBaseInfoDBSrv
    {
        /// <summary>
        /// Returns null only when the contour table cannot be opened. In every other case it
        /// returns a CHaContourInfo whose ID is sID, whether or not a row was found.
        /// </summary>
        public override CHaBaseInfo ReadData(string sID)
        {
            CHaContourInfo pContour = new CHaContourInfo();

            // A null table means the table is unavailable, and no message is shown for that case,
            // unlike a failed seek.
            XDBTable tabContour = OpenTableEx(GlobalEnum.TableInfo.TableInfoContour);
            if (tabContour == null)
                return null;

            HnRecord recData = new HnRecord();
            // When no row matches, a failure message box is raised but execution goes on. The
            // field reads below then run against recData as it stands after the failed seek, and
            // the contour is still returned.
            if (!tabContour.SeekRecord(sID, recData, DBConst.XDBRecAccept.rcaTrim, true))
            {
                pContour.ID = sID;
                CMsgSrv.SysMsg("Could not locate contour in database.", CHaMsgInfo.MsgType.Fail, CHaMsgInfo.MsgPlace.MessageBox);
            }

            pContour.ID = sID;
            int iField;

            // Each column is copied only when FindField gives a positive index. Otherwise the
            // member keeps the value it had when this CHaContourInfo was constructed.
            iField = recData.FindField("DESCRIPT");
            if (iField > 0)
                pContour.Description = Strings.RTrim(Convert.ToString(recData.Item(iField).Value));

            iField = recData.FindField("TITLE");
            if (iField > 0)
                pContour.m_sTitle = CHaStrHandle.StrTrim(recData.Item(iField).Value);

            iField = recData.FindField("SRC_TYPE");
            if (iField > 0)
                pContour.m_nSrcType = recData.Item(iField).ToInt32;

            iField = recData.FindField("OUTPUT_SRC");
            if (iField > 0)
                pContour.m_nOutputSrc = recData.Item(iField).ToInt32;

            iField = recData.FindField("FIELD_TAG");
            if (iField > 0)
                pContour.m_sFieldTag = CHaStrHandle.StrTrim(recData.Item(iField).Value);

            iField = recData.FindField("TIME");
            if (iField > 0)
                pContour.m_nTime = recData.Item(iField).ToInt32;

            iField = recData.FindField("FONT");
            if (iField > 0)
                pContour.m_sFontName = CHaStrHandle.StrTrim(recData.Item(iField).Value);

            iField = recData.FindField("FONTCOLOR");
            if (iField > 0)
                pContour.m_nFontColor = recData.Item(iField).ToInt32;

            iField = recData.FindField("FONTSIZE");
            if (iField > 0)
                pContour.m_nFontSize = Convert.ToSingle(recData.Item(iField).Value);

            iField = recData.FindField("BOLD");
            if (iField > 0)
                pContour.m_bFontBold = recData.Item(iField).ToBool;

            iField = recData.FindField("ITALIC");
            if (iField > 0)
                pContour.m_bFontItalic = recData.Item(iField).ToBool;

            iField = recData.FindField("SHOW_UNIT");
            if (iField > 0)
                pContour.m_bUnit = recData.Item(iField).ToBool;

            iField = recData.FindField("PREFIX");
            // The prefix keeps leading spaces and drops trailing ones, so " m " becomes " m". The
            // suffix below is trimmed the other way, so " m " becomes "m ".
            if (iField > 0)
                pContour.m_sPrefix = Convert.ToString(recData.Item(iField).Value).TrimEnd();

            iField = recData.FindField("SURFIX");
            if (iField > 0)
                pContour.m_sSurfix = Convert.ToString(recData.Item(iField).Value).TrimStart();

            iField = recData.FindField("SCALETXT");
            if (iField > 0)
                pContour.m_bScaleText = recData.Item(iField).ToBool;

            iField = recData.FindField("TEXTSIZE");
            if (iField > 0)
                pContour.m_nTextSize = recData.Item(iField).ToDouble;

            iField = recData.FindField("LBLFIELD");
            if (iField > 0)
                pContour.m_nLabelField = recData.Item(iField).ToInt32;

            iField = recData.FindField("LBLPLACE");
            if (iField > 0)
                pContour.m_nLabelPlace = recData.Item(iField).ToInt32;

            iField = recData.FindField("DOMAIN");
            if (iField > 0)
                pContour.m_bApplyDomain = recData.Item(iField).ToBool;

            // MAXIMUN and MINIMUN are the exact strings looked up, and SaveData uses the same
            // spellings, so renaming one side breaks the round trip.
            iField = recData.FindField("MAXIMUN");
            if (iField > 0)
                pContour.m_rMaximun = recData.Item(iField).ToDouble;

            iField = recData.FindField("MINIMUN");
            if (iField > 0)
                pContour.m_rMinimun = recData.Item(iField).ToDouble;

            iField = recData.FindField("STEP");
            if (iField > 0)
                pContour.m_rStep = recData.Item(iField).ToDouble;

            // FROMCLOR and RAMPCLOR are likewise matched by these exact spellings in both methods.
            iField = recData.FindField("FROMCLOR");
            if (iField > 0)
                pContour.m_nFromColor = recData.Item(iField).ToInt32;

            iField = recData.FindField("TOCOLOR");
            if (iField > 0)
                pContour.m_nToColor = recData.Item(iField).ToInt32;

            iField = recData.FindField("RAMPCLOR");
            if (iField > 0)
                pContour.m_bRampColor = recData.Item(iField).ToBool;

            iField = recData.FindField("AUTOLVL");
            if (iField > 0)
                pContour.m_bAutoLevel = recData.Item(iField).ToBool;

            iField = recData.FindField("LINEWIDTH");
            if (iField > 0)
                pContour.m_nLineWidth = recData.Item(iField).ToDouble;

            iField = recData.FindField("TOLERANCE");
            if (iField > 0)
                pContour.m_rTolerance = recData.Item(iField).ToDouble;

            iField = recData.FindField("DECIMAL");
            if (iField > 0)
                pContour.m_nDecimal = recData.Item(iField).ToInt32;

            iField = recData.FindField("RESOLUTION");
            if (iField > 0)
                pContour.m_nResolution = recData.Item(iField).ToInt32;

            iField = recData.FindField("SHOW_LBL");
            if (iField > 0)
                pContour.m_bShowLabel = recData.Item(iField).ToBool;

            iField = recData.FindField("SMOOTHTYPE");
            if (iField > 0)
                pContour.m_nSmoothType = recData.Item(iField).ToInt32;

            // Every column lookup has run by this point, and each member without a matching column
            // still holds its constructed value.
            return pContour;
        }

        /// <summary>
        /// Writes the contour back and returns false only if the table cannot be opened.
        /// </summary>
        public override bool SaveData(CHaBaseInfo pDataInfo)
        {
            // pDataInfo must be a CHaContourInfo, because the explicit cast throws
            // InvalidCastException for any other CHaBaseInfo subtype.
            CHaContourInfo pContour = (CHaContourInfo)pDataInfo;
            XDBTable tabContour = OpenTableEx(GlobalEnum.TableInfo.TableInfoContour);
            if (tabContour == null)
                return false;

            HnRecord recData = new HnRecord();
            bool bNewRecord = false;
            // A missing row is not an error here. The record is blanked, field 1 is set to the ID
            // so the new row is keyed by it, and bNewRecord later decides between append and
            // update.
            if (!tabContour.SeekRecord(pContour.ID, recData, DBConst.XDBRecAccept.rcaTrim, true))
            {
                tabContour.BlankRecord(recData);
                recData.Item(1).Value = pDataInfo.ID;
                bNewRecord = true;
            }

            int iField;

            // As in ReadData, only columns that FindField finds are written, so a member with no
            // column is not stored. Values are assigned as they stand, with no trimming.
            iField = recData.FindField("DESCRIPT");
            if (iField > 0)
                recData.Item(iField).Value = pContour.Description;

            iField = recData.FindField("TITLE");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_sTitle;

            iField = recData.FindField("SRC_TYPE");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nSrcType;

            iField = recData.FindField("OUTPUT_SRC");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nOutputSrc;

            iField = recData.FindField("FIELD_TAG");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_sFieldTag;

            iField = recData.FindField("TIME");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nTime;

            iField = recData.FindField("FONT");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_sFontName;

            iField = recData.FindField("FONTCOLOR");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nFontColor;

            iField = recData.FindField("FONTSIZE");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nFontSize;

            iField = recData.FindField("BOLD");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_bFontBold;

            iField = recData.FindField("ITALIC");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_bFontItalic;

            iField = recData.FindField("SHOW_UNIT");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_bUnit;

            iField = recData.FindField("PREFIX");
            // The prefix and suffix are written untrimmed, but ReadData trims them on the way
            // back. A prefix saved as " m " therefore reads back as " m", and a suffix saved the
            // same way reads back as "m ".
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_sPrefix;

            iField = recData.FindField("SURFIX");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_sSurfix;

            iField = recData.FindField("SCALETXT");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_bScaleText;

            iField = recData.FindField("TEXTSIZE");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nTextSize;

            iField = recData.FindField("LBLFIELD");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nLabelField;

            iField = recData.FindField("LBLPLACE");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nLabelPlace;

            iField = recData.FindField("DOMAIN");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_bApplyDomain;

            iField = recData.FindField("MAXIMUN");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_rMaximun;

            iField = recData.FindField("MINIMUN");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_rMinimun;

            iField = recData.FindField("STEP");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_rStep;

            iField = recData.FindField("FROMCLOR");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nFromColor;

            iField = recData.FindField("TOCOLOR");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nToColor;

            iField = recData.FindField("RAMPCLOR");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_bRampColor;

            iField = recData.FindField("AUTOLVL");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_bAutoLevel;

            iField = recData.FindField("LINEWIDTH");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nLineWidth;

            iField = recData.FindField("TOLERANCE");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_rTolerance;

            iField = recData.FindField("DECIMAL");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nDecimal;

            iField = recData.FindField("RESOLUTION");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nResolution;

            iField = recData.FindField("SHOW_LBL");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_bShowLabel;

            iField = recData.FindField("SMOOTHTYPE");
            if (iField > 0)
                recData.Item(iField).Value = pContour.m_nSmoothType;

            // The seek result above decides the write: rows it did not find are appended, and rows
            // it found are updated in place.
            if (bNewRecord)
                tabContour.AppendRecord(recData, true, true);
            else
                tabContour.UpdateRecord(recData, true, false, false);

            // Reaching here means the table opened and the append or update call returned without
            // throwing.
            return true;
        }
    }
}
