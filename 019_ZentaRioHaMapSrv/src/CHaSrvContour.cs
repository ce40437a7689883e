/*
 * Holds one contour definition's settings, reads and writes them as a row of the contour table
 * keyed by ID, and builds a contour polyline shapefile and map layer from them. Init and SaveToDB
 * move the public fields to and from that row. CreateContour runs the build in order: it creates
 * temporary grid and level DBF tables, fills grid points from map features (PopulateGrid) and
 * their Z values (FillGridValue), optionally copies manual levels (PopulateLevelValue), recreates
 * the shapefile, and runs the native contour routine. It then copies automatically chosen levels
 * back (FetchLevelValue), adds the layer if needed, and styles it through UpdateContour. The
 * contour-data table rows for m_sID carry the level values and colours that FetchLevelValue,
 * PopulateLevelValue and AddValueRender share. Work that touches map objects runs inside
 * QueuedTask.Run.
 */
#region Imported Types
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

using AviFile;
using Obvebex.Common;
using Obvebex.Common.Core;
using Microsoft.VisualBasic;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using Obvebex.DataAccess;
using ZentaRio.HaServices;
#endregion

namespace ZentaRio.HaMapSrv
{
	/// <summary>
	/// The public fields are the whole state. Reset supplies defaults, Init overwrites them from
	/// the database, and callers may change them before calling SaveToDB or CreateContour.
	/// </summary>
	public class CHaSrvContour
	{
		#region member variables
		/// <summary>
		/// Map searched for the contour layer and given the new layer. Reset sets it to null, so
		/// callers must assign it before CreateContour or UpdateContour.
		/// </summary>
		public ArcGIS.Desktop.Mapping.Map m_pMap;
		/// <summary>
		/// Text symbol for contour labels. AddLabel applies it only when it is non-null, and
		/// neither Reset nor Init assigns it.
		/// </summary>
		public ArcGIS.Core.CIM.CIMSymbol m_pTxtSym;
		public string m_sID;
		public string m_sDescript;
		public string m_sTitle;
		public string m_sTextField;
		public string m_sFieldTag;
		public string m_sFontName;
		public float m_nFontSize;
		public bool m_bFontBold;
		public bool m_bFontItalic;
		public int m_nFontColor;
		public bool m_bUnit;
		public string m_sPrefix;
		public string m_sSurfix;
		/// <summary>
		/// Filled by FillGridValue as a space plus the native unit tag, only for source type 1 when
		/// m_bUnit is set. CreateContour then uses it as the label suffix.
		/// </summary>
		public string m_sUnit;
		public int m_nTextPlace;
		/// <summary>
		/// A value of 1 takes Z values from native junction contour data chosen by m_sFieldTag. Any
		/// other value copies m_sFieldTag from the demand or junction DBF.
		/// </summary>
		public int m_nSrcType;
		public int m_nOutputSrc;
		/// <summary>
		/// Time step passed to the native data call when CreateContour receives nTimeStep = -1.
		/// </summary>
		public int m_nTime;
		public bool m_bScaleText;
		public double m_nTextSize;
		public bool m_bShowLabel;
		/// <summary>
		/// 0, 1 and 2 select the Level, Value and Label fields for labels. Any other value falls
		/// back to Label.
		/// </summary>
		public int m_nLabelField;
		/// <summary>
		/// 0 places labels on the line, 1 above it and 2 below it. Any other value sets only
		/// Parallel in the standard placement and leaves the Maplex method unchanged.
		/// </summary>
		public int m_nLabelPlace;
		public bool m_bApplyDomain;
		public double m_rMaximun;
		public double m_rMinimun;
		public double m_rStep;
		public int m_nFromColor;
		public int m_nToColor;
		public bool m_bRampColor;
		/// <summary>
		/// CreateContour returns false while this is below 1. Neither Reset nor Init assigns it.
		/// With auto levels it is passed as the level count; otherwise 0 is passed.
		/// </summary>
		public int m_nTotalLevels;
		/// <summary>
		/// When true, the native routine chooses the levels and FetchLevelValue stores them. When
		/// false, stored levels are copied into the level table first.
		/// </summary>
		public bool m_bAutoLevel;
		public double m_nLineWidth;
		public double m_rTolerance;
		public int m_nDecimal;
		public int m_nResolution;
		public int m_nSmoothType;
		/// <summary>
		/// Only Reset assigns this, setting it to -1.
		/// </summary>
		public int m_nMapLyrIndex;
		#endregion
		// initialize class
		private void InitClass()
		{
			Reset();
		}

		public CHaSrvContour()
		{
			InitClass();
		}
		// terminate class
		private void TerminateClass()
		{
			Reset();
		}

		/// <summary>
		/// The finalizer resets the fields, including setting m_pMap to null, on the finalizer
		/// thread.
		/// </summary>
		~CHaSrvContour()
		{
			TerminateClass();
		}

		private void LocateMapIndex()
		{
		}

		/// <summary>
		/// Returns false and leaves every field unchanged when the table cannot be opened or no row
		/// matches sID. Fields are not reset first, so a column absent from the row keeps its
		/// earlier value, either a Reset default or a value from a previous Init.
		/// </summary>
		public bool Init(string sID)
		{
			bool returnValue = false;
			XDBTable tabContourIDs = null;
            HnRecord oRec = new HnRecord();
			try
			{
				returnValue = false;
                tabContourIDs = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoContour, -999, -999);
                int nFldIndex;
				bool bOk = tabContourIDs != null;
				if (bOk)
                    bOk = tabContourIDs.SeekRecord(sID, oRec, DBConst.XDBRecAccept.xrcByAll, true);
				if (!bOk)
					return returnValue;

				// m_sID is set only after a successful seek, so a failed Init keeps the previous
				// ID.
				m_sID = sID;
                // FindField returns a 1-based index, and a value of 0 or less means the column is
                // absent, so that setting is skipped.
                nFldIndex = oRec.FindField("DESCRIPT", 1);
                if (nFldIndex > 0)
                    m_sDescript = Strings.RTrim(Convert.ToString(oRec.Item(nFldIndex).Value));
                nFldIndex = oRec.FindField("TITLE", 1);
                if (nFldIndex > 0)
                    m_sTitle = CHaStrHandle.StrTrim(oRec.Item(nFldIndex).Value);
                nFldIndex = oRec.FindField("SRC_TYPE", 1);
                if (nFldIndex > 0)
                    m_nSrcType = oRec.Item(nFldIndex).ToInt32;
                nFldIndex = oRec.FindField("OUTPUT_SRC", 1);
                if (nFldIndex > 0)
                    m_nOutputSrc = oRec.Item(nFldIndex).ToInt32;
                nFldIndex = oRec.FindField("FIELD_TAG", 1);
                if (nFldIndex > 0)
                    m_sFieldTag = CHaStrHandle.StrTrim((oRec.Item(nFldIndex).Value));
                nFldIndex = oRec.FindField("TIME", 1);
                if (nFldIndex > 0)
                    m_nTime = oRec.Item(nFldIndex).ToInt32;

				nFldIndex = oRec.FindField("FONT", 1);
                if (nFldIndex > 0)
                    m_sFontName = CHaStrHandle.StrTrim((oRec.Item(nFldIndex).Value));
                nFldIndex = oRec.FindField("FONTCOLOR", 1);
                if (nFldIndex > 0)
                    m_nFontColor = oRec.Item(nFldIndex).ToInt32;
                nFldIndex = oRec.FindField("FONTSIZE", 1);
                if (nFldIndex > 0)
                    m_nFontSize = Convert.ToSingle(oRec.Item(nFldIndex).Value);
                nFldIndex = oRec.FindField("BOLD", 1);
                if (nFldIndex > 0)
                    m_bFontBold = oRec.Item(nFldIndex).ToBool;
                nFldIndex = oRec.FindField("ITALIC", 1);
                if (nFldIndex > 0)
                    m_bFontItalic = oRec.Item(nFldIndex).ToBool;
                nFldIndex = oRec.FindField("SHOW_UNIT", 1);
                if (nFldIndex > 0)
                    m_bUnit = oRec.Item(nFldIndex).ToBool;
                nFldIndex = oRec.FindField("PREFIX", 1);
                // The prefix loses trailing whitespace and the suffix below loses leading
                // whitespace, so each keeps only the whitespace on its outer side.
                if (nFldIndex > 0)
                    m_sPrefix = Convert.ToString(oRec.Item(nFldIndex).Value).TrimEnd();
                nFldIndex = oRec.FindField("SURFIX", 1);
                if (nFldIndex > 0)
                    m_sSurfix = Convert.ToString(oRec.Item(nFldIndex).Value).TrimStart();
                nFldIndex = oRec.FindField("SCALETXT", 1);
                if (nFldIndex > 0)
                    m_bScaleText = oRec.Item(nFldIndex).ToBool;
                nFldIndex = oRec.FindField("TEXTSIZE", 1);
                if (nFldIndex > 0)
                    m_nTextSize = oRec.Item(nFldIndex).ToDouble;
                nFldIndex = oRec.FindField("LBLFIELD", 1);
                if (nFldIndex > 0)
                    m_nLabelField = oRec.Item(nFldIndex).ToInt32;
                nFldIndex = oRec.FindField("LBLPLACE", 1);
                if (nFldIndex > 0)
                    m_nLabelPlace = oRec.Item(nFldIndex).ToInt32;
                nFldIndex = oRec.FindField("DOMAIN", 1);
                if (nFldIndex > 0)
                    m_bApplyDomain = oRec.Item(nFldIndex).ToBool;

				nFldIndex = oRec.FindField("MAXIMUN", 1);
                if (nFldIndex > 0)
                    m_rMaximun = oRec.Item(nFldIndex).ToDouble;
                nFldIndex = oRec.FindField("MINIMUN", 1);
                if (nFldIndex > 0)
                    m_rMinimun = oRec.Item(nFldIndex).ToDouble;
                nFldIndex = oRec.FindField("STEP", 1);
                if (nFldIndex > 0)
                    m_rStep = oRec.Item(nFldIndex).ToDouble;
                // Column names are matched literally, so FROMCLOR and RAMPCLOR must be spelled the
                // same way here, in SaveToDB and in the table.
                nFldIndex = oRec.FindField("FROMCLOR", 1);
                if (nFldIndex > 0)
                    m_nFromColor = oRec.Item(nFldIndex).ToInt32;
                nFldIndex = oRec.FindField("TOCOLOR", 1);
                if (nFldIndex > 0)
                    m_nToColor = oRec.Item(nFldIndex).ToInt32;
                nFldIndex = oRec.FindField("RAMPCLOR", 1);
                if (nFldIndex > 0)
                    m_bRampColor = oRec.Item(nFldIndex).ToBool;
                nFldIndex = oRec.FindField("AUTOLVL", 1);
                if (nFldIndex > 0)
                    m_bAutoLevel = oRec.Item(nFldIndex).ToBool;
                nFldIndex = oRec.FindField("LINEWIDTH", 1);
                if (nFldIndex > 0)
                    m_nLineWidth = oRec.Item(nFldIndex).ToDouble;
                nFldIndex = oRec.FindField("TOLERANCE", 1);
                if (nFldIndex > 0)
                    m_rTolerance = oRec.Item(nFldIndex).ToDouble;
                nFldIndex = oRec.FindField("DECIMAL", 1);
                if (nFldIndex > 0)
                    m_nDecimal = oRec.Item(nFldIndex).ToInt32;
                nFldIndex = oRec.FindField("RESOLUTION", 1);
                if (nFldIndex > 0)
                    m_nResolution = oRec.Item(nFldIndex).ToInt32;
                nFldIndex = oRec.FindField("SHOW_LBL", 1);
                if (nFldIndex > 0)
                    m_bShowLabel = oRec.Item(nFldIndex).ToBool;
                nFldIndex = oRec.FindField("SMOOTHTYPE", 1);
                if (nFldIndex > 0)
                    m_nSmoothType = oRec.Item(nFldIndex).ToInt32;

				// An exception anywhere above is caught and logged, and Init returns false even if
				// some fields were already overwritten.
				LocateMapIndex();
				returnValue = bOk;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			finally
            {
                 // The finally block also runs on the early return after a failed seek, so the
                 // table handle is released on every exit path.
                 if (tabContourIDs != null) tabContourIDs.Reset();
                tabContourIDs = null;
                oRec = null;
            }
			return returnValue;
		}

		/// <summary>
		/// Leaves m_sTitle, m_sUnit, m_nTotalLevels, m_nDecimal, m_nResolution, m_rTolerance and
		/// m_pTxtSym as they are.
		/// </summary>
		public void Reset()
		{
			m_sID = "";
			m_sDescript = "";
			m_sTextField = "";
			m_sFieldTag = "";
			m_sFontName = "Arial";
			m_nFontSize = 8;
			m_bFontBold = false;
			m_bFontItalic = false;
			m_nFontColor = 0;
			m_bUnit = false;
			m_sPrefix = "";
			m_sSurfix = "";
			m_nTextPlace = 0;
			m_nSrcType = 0;
			m_nOutputSrc = 0;
			m_nTime = 0;
			m_bScaleText = true;
			m_nTextSize = 20;
			m_bShowLabel = true;
			m_nLabelField = 2;
			m_nLabelPlace = 0;
			m_bApplyDomain = true;
			m_rMaximun = 0;
			m_rMinimun = 0;
			m_rStep = 0;
			// Information.RGB packs red + green*256 + blue*65536, so RGB(255, 205, 225) becomes
			// 255 + 52480 + 14745600 = 14798335.
			m_nFromColor = Information.RGB(255, 205, 225);
			m_nToColor = Information.RGB(92, 5, 92);
			m_bRampColor = true;
			m_nSmoothType = 3;
			m_nLineWidth = 2;
			m_nMapLyrIndex = -1;
			m_bAutoLevel = true;
			m_pMap = null;
		}

        /// <summary>
        /// Updates only an existing row found by m_sID and never inserts one, so an ID absent from
        /// the table gives false. Columns missing from the row are skipped, and the result is that
        /// of UpdateRecord.
        /// </summary>
        public bool SaveToDB()
        {
            bool returnValue = false;
            XDBTable tabContourIDs = null;
            HnRecord oRec = new HnRecord();
            try
            {
                returnValue = false;
                tabContourIDs = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoContour, -999, -999);
                int nFldIndex;
                bool bOk = tabContourIDs != null;
                if (bOk)
                    bOk = tabContourIDs.SeekRecord(m_sID, oRec, DBConst.XDBRecAccept.xrcByAll, true);
                if (!bOk)
                    return returnValue;
                nFldIndex = oRec.FindField("DESCRIPT", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_sDescript;
                nFldIndex = oRec.FindField("TITLE", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_sTitle;
                nFldIndex = oRec.FindField("SRC_TYPE", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nSrcType;
                nFldIndex = oRec.FindField("OUTPUT_SRC", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nOutputSrc;
                nFldIndex = oRec.FindField("FIELD_TAG", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_sFieldTag;
                nFldIndex = oRec.FindField("TIME", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nTime;
                nFldIndex = oRec.FindField("FONT", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_sFontName;
                nFldIndex = oRec.FindField("FONTCOLOR", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nFontColor;
                nFldIndex = oRec.FindField("FONTSIZE", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nFontSize;
                nFldIndex = oRec.FindField("BOLD", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_bFontBold;
                nFldIndex = oRec.FindField("ITALIC", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_bFontItalic;
                nFldIndex = oRec.FindField("SHOW_UNIT", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_bUnit;
                nFldIndex = oRec.FindField("PREFIX", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_sPrefix;
                nFldIndex = oRec.FindField("SURFIX", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_sSurfix;
                nFldIndex = oRec.FindField("SCALETXT", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_bScaleText;
                nFldIndex = oRec.FindField("TEXTSIZE", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nTextSize;
                nFldIndex = oRec.FindField("LBLFIELD", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nLabelField;
                nFldIndex = oRec.FindField("LBLPLACE", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nLabelPlace;
                nFldIndex = oRec.FindField("DOMAIN", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_bApplyDomain;
                nFldIndex = oRec.FindField("MAXIMUN", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_rMaximun;
                nFldIndex = oRec.FindField("MINIMUN", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_rMinimun;
                nFldIndex = oRec.FindField("STEP", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_rStep;
                nFldIndex = oRec.FindField("FROMCLOR", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nFromColor;
                nFldIndex = oRec.FindField("TOCOLOR", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nToColor;
                nFldIndex = oRec.FindField("RAMPCLOR", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_bRampColor;
                nFldIndex = oRec.FindField("AUTOLVL", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_bAutoLevel;
                nFldIndex = oRec.FindField("LINEWIDTH", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nLineWidth;
                nFldIndex = oRec.FindField("TOLERANCE", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_rTolerance;
                nFldIndex = oRec.FindField("DECIMAL", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nDecimal;
                nFldIndex = oRec.FindField("RESOLUTION", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nResolution;
                nFldIndex = oRec.FindField("SHOW_LBL", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_bShowLabel;
                nFldIndex = oRec.FindField("SMOOTHTYPE", 1);
                if (nFldIndex > 0)
                    oRec.Item(nFldIndex).Value = m_nSmoothType;

                bOk = tabContourIDs.UpdateRecord(oRec, true);
                returnValue = bOk;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                if (tabContourIDs != null) tabContourIDs.Reset();
                tabContourIDs = null;
                oRec = null;
            }
            return returnValue;
        }

        /// <summary>
        /// Each stage runs only when every earlier stage succeeded, and failures in the data stages
        /// show a message. It returns false before creating any table when m_nTotalLevels is below
        /// 1.
        /// </summary>
        public async Task<bool> CreateContour(bool bRefresh = false, int nTimeStep = -1)
		{
			bool returnValue = false;
			string sSuffix = "";
            HnTableInfo tableInfoGrid = null;
            HnTableInfo tableInfoLevel = null;
            string sShapeFileName, sShapeFilePath;

			try
			{
				returnValue = false;
				if (m_nTotalLevels < 1)
					return returnValue;
				tableInfoGrid = CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoGrid);
				// GetTempFileName creates a .tmp file and returns its path. Removing the last four
				// characters turns C:\Temp\tmpA1B2.tmp into C:\Temp\tmpA1B2, which becomes the DBF
				// table name.
				tableInfoGrid.m_sName = Path.GetTempFileName();
				tableInfoGrid.m_sName = tableInfoGrid.m_sName.Remove(tableInfoGrid.m_sName.Length - 4, 4);
				if (!CHaXDBSrv.Instance.CreateDBFTable(tableInfoGrid, "", ""))
					return returnValue;

				tableInfoLevel = CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoLevel);
				tableInfoLevel.m_sName = Path.GetTempFileName();
				tableInfoLevel.m_sName = tableInfoLevel.m_sName.Remove(tableInfoLevel.m_sName.Length - 4, 4);
				if (!CHaXDBSrv.Instance.CreateDBFTable(tableInfoLevel, "", ""))
					return returnValue;

				//  get shape file
				sShapeFilePath = CHaPrjSrv.GetPrjOutputPath() + "\\Contour";
				// Used only to build the output path given to the native contour routine. The
				// other calls use m_sID directly.
				sShapeFileName = m_sID + ".shp";

				//  populate grid table
				bool bOk = await PopulateGrid(tableInfoGrid.m_sName);
				if (!bOk)
				{
					// message
					CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_FAILED_TO_POPULATE_CONTOUR_GRID_DATA,
						CHaMsgInfo.MsgType.RM_DB_OP_ERROR, CHaMsgInfo.MsgPlace.Log_MsgBox, MsgBoxStyle.Information);
				}

				//  fill grid value
				if (bOk)
				{
					// nTimeStep = -1 makes FillGridValue use m_nTime.
					bOk = FillGridValue(tableInfoGrid.m_sName, nTimeStep);
					if (!bOk)
					{
						// message
						CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_FAILED_TO_FILL_CONTOUR_GRID_DATA,
							CHaMsgInfo.MsgType.RM_DB_OP_ERROR, CHaMsgInfo.MsgPlace.Log_MsgBox, MsgBoxStyle.Information);
					}
				}

				//  populate level table
				if (bOk == true && m_bAutoLevel == false)
				{
					// With manual levels, the stored levels must be in the level table before the
					// native routine runs, because it receives a level count of 0.
					bOk = PopulateLevelValue(tableInfoLevel.m_sName);
				}

				//  delete contour
				if (bOk == true)
				{
					CHaWinAPI winApiTools = new CHaWinAPI();
					string sFullPath = sShapeFilePath + "\\" + m_sID + ".shp";
					// An existing shapefile for this ID is deleted so that CreateFeatureClass can
					// create it again.
					if (winApiTools.FileExists(sFullPath))
					{
                        await CHaProGeoDBSrv.DeleteFeatureClass(sFullPath);
					}
					//  create shape file
					bOk = await CreateContourShapeFile(sShapeFilePath, m_sID);
				}

				// reopen shape file to update feature layer
				if (bOk)
				{
                    // Reopening the feature class confirms the shapefile exists before the native
                    // routine writes into it.
                    ArcGIS.Core.Data.FeatureClass fcContourShape = await CHaProGeoDBSrv.OpenShapefile(sShapeFilePath, m_sID);
                    bOk = fcContourShape != null;
					if (!bOk)
					{
						CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_FAILED_TO_CREATE_SHAPE_FILE1,
						CHaMsgInfo.MsgType.RM_DB_OP_ERROR, CHaMsgInfo.MsgPlace.Log_MsgBox, MsgBoxStyle.Information);
					}
				}
				//  get suffix
				if (bOk == true)
				{
					sSuffix = "";
					// For source type 1, the suffix is the unit string only when m_bUnit is set,
					// otherwise it is empty. Other source types use m_sSurfix.
					if (m_nSrcType == 1)
					{
						if (m_bUnit == true)
						{
							sSuffix = m_sUnit;
						}
					}
					else
					{
						sSuffix = m_sSurfix;
					}
				}

                //  run contour analysis
                if (bOk)
                {
                    // The level count is m_nTotalLevels with auto levels and 0 otherwise. The
                    // result code is converted by IsHxfBool.
                    var nResult = ZentaRio.Common.HxDll.Hx_RunContour(sShapeFilePath + "\\" + sShapeFileName, tableInfoGrid.m_sName, tableInfoLevel.m_sName,
                        m_sPrefix, sSuffix, m_bAutoLevel ? m_nTotalLevels : 0, m_nDecimal, m_nSmoothType, m_nResolution, m_rTolerance);
                    bOk = ZentaRio.Common.HxDll.IsHxfBool(nResult);
                    if (!bOk)
                    {
                        // message
                        CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_FAILED_TO_CREATE_CONTOUR_LINES,
                            CHaMsgInfo.MsgType.RM_ERR_INFO, CHaMsgInfo.MsgPlace.Log_MsgBox,
                            MsgBoxStyle.OkOnly | MsgBoxStyle.ApplicationModal);
                    }
                }

				//  fetch contour lavel back
				if (bOk && m_bAutoLevel)
				{
					// Copies the levels the native routine wrote into the level table back into
					// the contour-data rows, where AddValueRender reads their colours.
					bOk = FetchLevelValue(tableInfoLevel.m_sName);
				}

				if (bOk == true)
				{
					//  add contour if not already in
					if (await CHaLayerSrv.GetLayerPathMapIndex(m_pMap, sShapeFilePath, m_sID) < 0)
					{
						bOk = await CHaLayerSrv.AddShapeFile(m_pMap, sShapeFilePath, m_sID, (int)CHaMapSrv.emLayerType.EditAttribute, (short)0);
					}
				}

				if (bOk == true)
				{
					bOk = await UpdateContour();
				}

				returnValue = bOk;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
            // Deletes both temporary DBF tables once the pipeline completes or an exception is
            // caught.
            if (tableInfoGrid != null)
                ZentaRio.Common.HxDll.Hx_UtilKillDBFTable(tableInfoGrid.m_sName);
            if (tableInfoLevel != null)
                ZentaRio.Common.HxDll.Hx_UtilKillDBFTable(tableInfoLevel.m_sName);

			return returnValue;
		}

        /// <summary>
        /// Looks up the layer by its output path in m_pMap. If found, it applies labels and then
        /// the renderer. The results of AddLabel and AddValueRender are not checked, and the method
        /// returns true even when no layer is found.
        /// </summary>
        public async Task<bool> UpdateContour()
		{
			int nMapIndex = await CHaLayerSrv.GetLayerPathMapIndex(m_pMap, CHaPrjSrv.GetPrjOutputPath() + "\\Contour", m_sID);

			if (nMapIndex > -1)
			{
                // The cast assumes the layer at that index is a FeatureLayer.
                ArcGIS.Desktop.Mapping.FeatureLayer pGeoFeatureLayer = (ArcGIS.Desktop.Mapping.FeatureLayer)m_pMap.Layers[nMapIndex];
				//  add label
                await AddLabel(pGeoFeatureLayer);
				//  add value range type render
                await AddValueRender(pGeoFeatureLayer);
			}
            return true;
		}

		/// <summary>
		/// Copies the first field of each level-table record, in table order, into the VALUE field
		/// of this contour's data rows in SEQ order. It reuses existing rows by position, appends
		/// new rows and removes surplus ones, then writes the set back with UpdateRecSetEx. An
		/// empty level table returns true and changes nothing.
		/// </summary>
		private bool FetchLevelValue(string sLevelTable)
		{
			bool returnValue = false;
			XDBTable tabContourLevel = null;
			XDBTable tabContourLevelSet = null;
			HnRecSet oRecSetLevel = new HnRecSet();
			HnRecord oRecLevel = new HnRecord();
			HnField oFldLevel = new HnField();
			bool bOk;
			int nFldIndex = 0;
            int i = 0;
			int nRecCount = 0;
			try
			{
				returnValue = false;
				tabContourLevel = CHaXDBSrv.Instance.OpenTable(sLevelTable, -999, -999);
				bOk = tabContourLevel != null;
				if (bOk)
				{
					nRecCount = tabContourLevel.RecCount(1);
					if (nRecCount < 1)
					{
						returnValue = true;
						return returnValue;
					}
					bOk = tabContourLevel.RecTop(1);
				}
				if (bOk)
				{
					tabContourLevelSet = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCtrData, -999, -999);
					bOk = tabContourLevelSet != null;
				}
				if (bOk)
				{
					nFldIndex = tabContourLevelSet.FindField("VALUE");
					bOk = nFldIndex > 0;
				}
				if (bOk)
					i = tabContourLevelSet.SeekRecSet(m_sID, oRecSetLevel, 1, true);
				// With no existing rows, a blank record becomes the template for every new row.
				// Otherwise rows are ordered by SEQ so that position n matches level n.
				if (bOk && i < 1)
					bOk = tabContourLevelSet.BlankRecord(oRecLevel);
				else
					bOk = oRecSetLevel.OrderBy("SEQ");
				if (!bOk)
					return returnValue;

				// assign value
				for (int n = 1; n <= nRecCount; n++)
				{
					bOk = tabContourLevel.FetchField(1, oFldLevel);
					if (bOk)
					{
						// Example with i = 3 and nRecCount = 5: levels 1 to 3 overwrite VALUE in
						// the existing rows, and levels 4 and 5 are added with SEQ 3 and 4.
						if (i >= n)
						{
                            oRecLevel = oRecSetLevel.Item(n);
                            oRecLevel.Item(nFldIndex).Value = oFldLevel.Value;
						}
						else
						{
							// At n = i + 1, oRecLevel still references the last existing row. A
							// fresh blank record keeps that row from being overwritten.
							if (i > 0 && n == i + 1)
							{
								oRecLevel = new HnRecord();
								tabContourLevelSet.BlankRecord(oRecLevel);
							}
							oRecLevel.Item(nFldIndex).Value = oFldLevel.Value;
							oRecLevel.Item(1).Value = m_sID;
							// SEQ is zero-based, so level n = 1 is stored as SEQ 0.
							oRecLevel.Item(2).Value = n - 1;
							oRecSetLevel.Add(oRecLevel, true); // must add in case there are more records than in level rec set
						}
						// The cursor advances only after a successful fetch. A failed FetchField
						// leaves bOk false for the final result.
						tabContourLevel.RecSkip(1, 1);
					}
				} // populate from tabContourLevel to tabContourLevelSet
				// Example with i = 6 and nRecCount = 4: items 6 and 5 are removed. Going downward
				// keeps the lower indexes valid during removal.
				if (i > nRecCount)
				{
					for (int n = i; n > nRecCount; n--)
					{
						oRecSetLevel.Remove(n);
					}
				}
				if (nRecCount > 0)
				{
					bOk = tabContourLevelSet.UpdateRecSetEx(m_sID, oRecSetLevel, true, false, true);
				}
				returnValue = bOk;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			finally
			{
				if (tabContourLevelSet != null)
					tabContourLevelSet.Reset();
				tabContourLevelSet = null;
				if (tabContourLevel != null)
					tabContourLevel.Reset();
				tabContourLevel = null;

				oRecSetLevel = null;
			}
			return returnValue;
		}

		/// <summary>
		/// Puts Z values into the grid table created by PopulateGrid. For source type 1 it asks the
		/// native side for junction data at a time step and saves it into the table. Otherwise it
		/// copies a DBF field by matching ID.
		/// </summary>
		private bool FillGridValue(string sGridTable, int nTimeStep)
		{
			bool returnValue = false;
			int nIndex, vnFieldCount, n;
			bool bOk = false;
			double xMin = 0;
			double xMax = 0;
			double zMin = 0;
			returnValue = false;
			//  from demand
			if (m_nSrcType == 1)
			{
				nIndex = -1;
                vnFieldCount = CHaSysCallSrv.Instance.Hx_GetContourJunctionDataFieldCount();
				for (n = 0;n <= vnFieldCount - 1; n++)
				{
					// The tag comparison is exact and case-sensitive. When no tag matches, nIndex
					// stays -1 and the method returns false.
					if (m_sFieldTag == Marshal.PtrToStringAnsi(CHaSysCallSrv.Instance.Hx_GetContourJunctionDataTypeTag(n)))
					{
						nIndex = n;
						break;
					}
				}
				if (nIndex < 0)
					return returnValue;
				if (nTimeStep > -1)
				{
					bOk = ZentaRio.Common.HxDll.IsHxfBool(CHaSysCallSrv.Instance.Hx_SetContourData(nIndex, nTimeStep));
				}
				else
				{
					bOk = ZentaRio.Common.HxDll.IsHxfBool(CHaSysCallSrv.Instance.Hx_SetContourData(nIndex, m_nTime));
				}
				if (bOk)
				{
                    // The native call also reports zMin, xMax and xMin through these ref
                    // variables, which this method does not use further.
                    bOk = ZentaRio.Common.HxDll.IsHxfBool(CHaSysCallSrv.Instance.Hx_SaveContourTableData(sGridTable, ref zMin, ref xMax, ref xMin));
				}
						
				if (bOk && m_bUnit)
				{
                    m_sUnit = Marshal.PtrToStringAnsi(CHaSysCallSrv.Instance.Hx_GetContourJunctionDataUnitTag(nIndex));
					// The leading space separates the unit from the number when the unit is used
					// as the label suffix.
					m_sUnit = " " + m_sUnit;
				}
			}
			else
			{
				String sDBFPath = CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoDemand);
				// use data from junction table
				if (!m_sFieldTag.ToUpper().StartsWith("DEMAND", StringComparison.Ordinal))
				{
					sDBFPath = CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoJunction);
				}
				if (sDBFPath.Length < 1)
					return returnValue;
				// Copies m_sFieldTag values into field 4 of the grid table for records with
				// matching IDs.
				bOk = ZentaRio.Common.HxDll.Hx_DBCopyFieldByID(sDBFPath, m_sFieldTag, sGridTable, 4); // 4 - field Z
			}
			returnValue = bOk;
			return returnValue;
		}

		/// <summary>
		/// Runs on the QueuedTask thread. Each point feature of element type 0 becomes one grid
		/// row: field 1 holds the feature's attribute at index 2, and fields 2 and 3 hold X and Y.
		/// Fewer than three rows gives false.
		/// </summary>
		private async Task<bool> PopulateGrid(string sGridTable)
		{
			return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () => {
			bool returnValue = false;
			int nLyrType;
			nLyrType = 0;
			ArcGIS.Core.Data.FeatureClass fCurFeatureClass = await CHaModelSrv.Instance.GetFeatureClassByElmType(m_pMap, nLyrType);
			if (fCurFeatureClass == null)
				return returnValue;

			XDBTable tabGrid = null;

            HnRecord oRec = new HnRecord();
			string sQuery;

            ArcGIS.Core.Data.RowCursor pGeoFeaCursor = null;
            ArcGIS.Core.Data.Feature pGeoFeature = null;
            try
			{
				tabGrid = CHaXDBSrv.Instance.OpenTable(sGridTable, -999, -999);
				bool bOk = tabGrid != null;
				if (bOk)
				{
					if (m_bApplyDomain)
					{
						// 1.ToString() is "1", so the filter reads MOTYPE=1 and keeps only those
						// features when m_bApplyDomain is set.
						sQuery = "MOTYPE=" + 1.ToString();
					}
					else
						sQuery = "";
					pGeoFeaCursor = await CHaMapSelection.SearchFeatures(fCurFeatureClass, sQuery, "", true);
					// The grid table is cleared only after the cursor yields a first feature. An
					// empty search leaves the old rows in place and returns false.
					bOk = pGeoFeaCursor.MoveNext();
				}
				if (bOk)
				{
                    tabGrid.Zap(1, 0);
					bOk = tabGrid.BlankRecord(oRec);
				}
				if (bOk)
				{
					ArcGIS.Core.Geometry.MapPoint pGeoPoint;
					do
					{
                        pGeoFeature = (ArcGIS.Core.Data.Feature)pGeoFeaCursor.Current;
                        // The cast requires point geometry. Any other shape throws, which the
                        // catch below reports in a message box and turns into false.
                        pGeoPoint = (ArcGIS.Core.Geometry.MapPoint)pGeoFeature.GetShape();
                        oRec.Item(1).Value = pGeoFeature[2];
                        oRec.Item(2).Value = pGeoPoint.X;
                        oRec.Item(3).Value = pGeoPoint.Y;
						// The same record object is reused. Each append writes the values
						// currently in oRec.
						tabGrid.AppendRecord(oRec, true, true);
					} while (pGeoFeaCursor.MoveNext());
					// make sure we have enough grid
					if (tabGrid.RecCount(1) < 3)
					{
						bOk = false;
					}
				}
				returnValue = bOk;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.RM_DB_OP_ERROR, CHaMsgInfo.MsgPlace.Log_MsgBox, MsgBoxStyle.Information);
			}
			finally
			{
				if (tabGrid != null)
					tabGrid.Reset();
				tabGrid = null;
                
			}
			return returnValue;
			}
			);
		}

		/// <summary>
		/// Copies field 3 of this contour's data rows, in SEQ order, into field 1 of the level
		/// table. When there are no such rows, the level table is left as it is and the result is
		/// true from BlankRecord. Otherwise the result is that of the last append.
		/// </summary>
		public bool PopulateLevelValue(string sLevelTable)
		{
			bool returnValue = false;
			XDBTable tabContourLevel = null;
			XDBTable tabContourLevelSet = null;
			HnRecSet oRecSetLevel = new HnRecSet();
            HnRecord oRecLevel = new HnRecord();
			int nRecCount;
			try
			{
                tabContourLevel = CHaXDBSrv.Instance.OpenTable(sLevelTable, -999, -999);
				bool bOk = tabContourLevel != null;
				if (bOk)
                    tabContourLevelSet = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCtrData, -999, -999);
				bOk = tabContourLevelSet != null;
				if (bOk)
                    bOk = tabContourLevel.BlankRecord(oRecLevel);
				if (!bOk)
					return returnValue;
                // Single quotes in the ID are doubled, so A'B becomes 'A''B ' in the filter. The
                // literal keeps the space written before its closing quote.
                nRecCount = tabContourLevelSet.Query("ID='" + (m_sID ?? "").Replace("'", "''") + " '", "SEQ", oRecSetLevel, 1, true);
				if (nRecCount > 0)
				{
					// The level table is cleared only when stored levels exist to replace its
					// contents.
					tabContourLevel.Zap(1, 0);
					for (int i = 1; i <= nRecCount; i++)
					{
						//   only populate level
                        oRecLevel.Item(1).Value = oRecSetLevel.Item(i).Item(3).Value;
                        bOk = tabContourLevel.AppendRecord(oRecLevel, true, true);
					}
				}
				returnValue = bOk;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			finally
			{
				if (tabContourLevel != null)
					tabContourLevel.Reset();
				tabContourLevel = null;
				if (tabContourLevelSet != null)
					tabContourLevelSet.Reset();
				tabContourLevelSet = null;
                oRecLevel = null;
			}
			return returnValue;
		}

        /// <summary>
        /// Creates the folder, then a POLYLINE feature class using the CONTOUR.shp template from
        /// the application template directory. Its spatial reference comes from the active map
        /// view's map, not m_pMap. Any exception, including one raised when no map view is active,
        /// returns false.
        /// </summary>
        private async Task<bool> CreateContourShapeFile(string sShapeFilePath, string sShapeFileName)
		{
			Obvebex.HaTools.CHaWinAPI winApiTools = new Obvebex.HaTools.CHaWinAPI();
			try
			{
				winApiTools.MakeDir(sShapeFilePath + "\\");

                string sGeoType = "POLYLINE";
                ArcGIS.Desktop.Mapping.Map pMap = ArcGIS.Desktop.Mapping.MapView.Active.Map;
                ArcGIS.Core.Geometry.SpatialReference pGeoRef = await CHaMapSrv.Instance.GetActiveMapSpatialReference(pMap);

                string sSchemaIni = CHaBase.SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVAppTemplateHomeDir) + "\\CONTOUR.shp";
                return await CHaProGeoDBSrv.CreateFeatureClass(sShapeFilePath, sShapeFileName, sGeoType, sSchemaIni, pGeoRef);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Builds a unique-value renderer on the VALUE field whose fixed colour ramp lists the
		/// colour column (item 4) of this contour's data rows in SEQ order. With no rows, the layer
		/// keeps its current renderer and the method still returns true.
		/// </summary>
		private async Task<bool> AddValueRender(ArcGIS.Desktop.Mapping.FeatureLayer pGeoFeatureLayer)
		{
			bool returnValue = false;
			return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() => {
					XDBTable tabContourLevelSet = null;
					HnRecSet oRecSetLevel = new HnRecSet();
					try
					{
						returnValue = false;
                        tabContourLevelSet = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCtrData, -999, -999);
						int i, nRecCount;
						bool bOk = tabContourLevelSet != null;
						if (!bOk)
							return returnValue;
						// populate color rambol
                        ArcGIS.Core.CIM.CIMFixedColorRamp pFixedColorRamp = new ArcGIS.Core.CIM.CIMFixedColorRamp();
						IList<ArcGIS.Core.CIM.CIMColor> colorListStore = new List<ArcGIS.Core.CIM.CIMColor>();
                        nRecCount = tabContourLevelSet.Query("ID='" + (m_sID ?? "").Replace("'", "''") + " '", "SEQ", oRecSetLevel, 1, true);
						if (nRecCount > 0)
						{
							ArcGIS.Core.CIM.CIMColor pColor;
							for (i = 1; i <= nRecCount; i++) // set 0 to left, level 1 color
							{
                                // Colour i is added in the same SEQ order in which FetchLevelValue
                                // writes level i, so ramp position and level stay paired.
                                pColor = Obvebex.Common.Core.CHaRenderer.GetCIMColor(oRecSetLevel.Item(i).Item(4).ToInt32);
								//  swap red(index 0) and blue (index 2)
								double oldRed = 0;
								oldRed = pColor.Values[0];
								pColor.Values[0] = pColor.Values[2];
								pColor.Values[2] = oldRed;
								colorListStore.Add(pColor);
							}
							// The ramp holds exactly one colour per stored level row.
							pFixedColorRamp.Colors = colorListStore.ToArray();
							//  create unique render
							ArcGIS.Desktop.Mapping.UniqueValueRendererDefinition uniqueRenderer = new ArcGIS.Desktop.Mapping.UniqueValueRendererDefinition()
							{
								ValueFields = new List<string> { "VALUE" },
								ColorRamp = pFixedColorRamp
							};
							//  create renderter
                            ArcGIS.Core.CIM.CIMRenderer pGeoFeatureRender = pGeoFeatureLayer.CreateRenderer(uniqueRenderer);
                            //  apply
                            pGeoFeatureLayer.SetRenderer(pGeoFeatureRender);
						}	
						returnValue = bOk;
						return returnValue;
					}
					catch (Exception ex)
					{
						Trace.WriteLine(ex.ToString());
						return returnValue;
					}
					finally
					{
						if (tabContourLevelSet != null)
							tabContourLevelSet.Reset();
						tabContourLevelSet = null;
						oRecSetLevel = null;
					}
				});
		}

		/// <summary>
		/// Runs on the QueuedTask thread and edits the first label class of the layer's CIM
		/// definition. A layer with no label classes makes FirstOrDefault return null, and the
		/// resulting exception is shown in a message box and returns false.
		/// </summary>
		private async Task<bool> AddLabel(ArcGIS.Desktop.Mapping.FeatureLayer oGeoFeatureLayer)
		{
			return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() => {
			bool returnValue = false;
			try
			{
				returnValue = false;
				String sTextField;
				ArcGIS.Core.CIM.CIMLabelClass pLabelClass;
				switch (m_nLabelField)
				{
					case 0: // level
						sTextField = "Level";
						break;
					case 1: // Value
						sTextField = "Value";
						break;
					case 2:  // label
						sTextField = "Label";
						break;
					default:
						sTextField = "Label";
						break;
				}
                ArcGIS.Core.CIM.CIMFeatureLayer pLayerDefinition = oGeoFeatureLayer.GetDefinition() as ArcGIS.Core.CIM.CIMFeatureLayer;
                var pLabelClasses = pLayerDefinition.LabelClasses.ToList();
				pLabelClass = pLabelClasses.FirstOrDefault();
                pLabelClass.ExpressionEngine = ArcGIS.Core.CIM.LabelExpressionEngine.VBScript;
                // With VBScript, a field is written in brackets, so the default choice gives the
                // expression [Label].
                pLabelClass.Expression = "[" + sTextField + "]";
				// apply symbol to label class
                if (m_pTxtSym != null)
                    pLabelClass.TextSymbol.Symbol = m_pTxtSym;

                ArcGIS.Core.CIM.CIMStandardLineLabelPosition oLineLabelPosition = new ArcGIS.Core.CIM.CIMStandardLineLabelPosition();
				// Above is cleared and Parallel is set first. The switch then sets one of OnTop,
				// Above or Below.
				oLineLabelPosition.Above = false;
				oLineLabelPosition.Parallel = true;
				switch (m_nLabelPlace)
				{
					case 0: // on line
						oLineLabelPosition.OnTop = true;
						break;
					case 1: // above
						oLineLabelPosition.Above = true;
						break;
					case 2:// below
						oLineLabelPosition.Below = true;
						break;
				}
				pLabelClass.StandardLabelPlacementProperties.LineLabelPosition = oLineLabelPosition;
				pLabelClass.MaplexLabelPlacementProperties.ThinDuplicateLabels = false;
				// Example: m_nLabelPlace = 1 gives Maplex CenteredPerpendicularOnLine with the
				// offset constrained to AboveLine.
				switch (m_nLabelPlace)
				{
					case 0: // on line
						pLabelClass.MaplexLabelPlacementProperties.LinePlacementMethod = ArcGIS.Core.CIM.MaplexLinePlacementMethod.OffsetStraightFromLine;
                        pLabelClass.MaplexLabelPlacementProperties.ConstrainOffset = ArcGIS.Core.CIM.MaplexConstrainOffset.NoConstraint;
						break;
					case 1: // above
						pLabelClass.MaplexLabelPlacementProperties.LinePlacementMethod = ArcGIS.Core.CIM.MaplexLinePlacementMethod.CenteredPerpendicularOnLine;
                        pLabelClass.MaplexLabelPlacementProperties.ConstrainOffset = ArcGIS.Core.CIM.MaplexConstrainOffset.AboveLine;
						break;
					case 2:// below
						pLabelClass.MaplexLabelPlacementProperties.LinePlacementMethod = ArcGIS.Core.CIM.MaplexLinePlacementMethod.CenteredPerpendicularOnLine;
                        pLabelClass.MaplexLabelPlacementProperties.ConstrainOffset = ArcGIS.Core.CIM.MaplexConstrainOffset.BelowLine;
						break;
				}
                // The edited label classes are put back into the definition, and SetDefinition
                // applies the definition to the layer. Edits to the definition object alone do not
                // change the displayed layer.
                pLayerDefinition.LabelClasses = pLabelClasses.ToArray();
				// Apply the changes by calling SetDefinition.
                oGeoFeatureLayer.SetDefinition(pLayerDefinition);
				// show/hide label
                oGeoFeatureLayer.SetLabelVisibility(m_bShowLabel);
				returnValue = true;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg(HaMapSrv.Properties.Resources.STR_ADD_LABEL + ex.ToString(), CHaMsgInfo.MsgType.RM_DB_OP_ERROR, CHaMsgInfo.MsgPlace.Log_MsgBox, MsgBoxStyle.Information);
			}
			return returnValue;
            });
		}

		/// <summary>
		/// Clears the combo only after the table opens, adds an empty first item, then one entry
		/// per row whose field 1 is not blank. Example: field 1 Pressure and field 2 Peak give
		/// Pressure, Peak; an empty field 2 gives Pressure alone. Exceptions are swallowed,
		/// returning false and possibly leaving a partly filled list.
		/// </summary>
		public static bool UpdateContourCombo(ComboBox oComboBox)
		{
			bool returnValue = false;
            XDBTable tabContourIDs = null;
            returnValue = false;
			try
			{
                tabContourIDs = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoContour, -999, -999);
				if (tabContourIDs == null)
					return returnValue;
				oComboBox.Items.Clear();
				oComboBox.Items.Add("");
                HnRecord oRec = new HnRecord();
				string sText, sDescript, sTitle;
                if (tabContourIDs.RecTop(1))
				{
					do
					{
						sText = "";
                        if (tabContourIDs.FetchRecord(oRec))
						{
                            sDescript = CHaStrHandle.StrTrim(oRec.Item(1).Value);
							if (sDescript.Length > 0)
							{
                                sTitle = CHaStrHandle.StrTrim(oRec.Item(2).Value);
								if (sTitle.Length > 0)
								{
									sText = sDescript + ", " + sTitle;
								}
								else
								{
									sText = sDescript;
								}
								oComboBox.Items.Add(sText);

							}
						}
					} while (tabContourIDs.RecSkip(1, 1));
				}
				returnValue = true;
			}
			catch
			{
			}
			if (tabContourIDs != null)
				tabContourIDs.Reset(); tabContourIDs = null;
			return returnValue;

		}

		/// <summary>
		/// Searches the demand table's field titles and then the junction table's, starting at
		/// field 2. On the first exact title match it sets sField to that field's name and leaves
		/// nTableInfo at the matching table. With no match it returns false and leaves nTableInfo
		/// at the junction table value.
		/// </summary>
		private bool LocateContourField(string sFieldTitle, ref int nTableInfo, ref string sField)
		{
			bool returnValue = false;
			for (Int16 i = 1; i <= 2; i++)
			{
				if (i == 1)
				{
					nTableInfo = 195; // demand table '(emTablePathID)
				}
				else
				{
					nTableInfo = 194; // junction table
				}
                HnTableInfo oTableInfo = Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(nTableInfo);
				if (oTableInfo != null)
				{
					for (Int16 j = 2; j <= oTableInfo.FieldCount; j++)
					{
						if (sFieldTitle == oTableInfo.@field(j, 1).m_sTitle)
						{
							sField = oTableInfo.@field(j, 1).m_strName;
							returnValue = true;
							return returnValue;
						}
					}
				}
			}
			return returnValue;
		}
	}
}
