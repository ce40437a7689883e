/*
 * Fills a read-only two-column grid with summary figures for the flush zone that is currently
 * active. Init first runs InitControl, which builds the grid through the spdwrap wrapper and
 * writes the header row. It then runs ReadData, which reads the UDF node shapefile features for
 * that zone, a sequence table and a sequence-valve table. ReadData totals these sources and writes
 * eight label/value rows through the same wrapper, so InitControl must run first. A missing or
 * empty output shows an error box and gives false, and an exception is only traced and also gives
 * false.
 */
using ZentaRio.Common;
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Obvebex.HaTools;
using Obvebex.Common;
using Obvebex.DataAccess;
using ArcGIS.Core.Data;
using Obvebex.Common.Core;
using Microsoft.VisualBasic;

namespace NorvaTix.HaUDFSrv
{
    internal partial class frmZoneStatistics : System.Windows.Forms.Form
    {


        /// <summary>
        /// Created in InitControl and used by ReadData, which writes cells by first setting its Row
        /// and Col cursor and then its Text.
        /// </summary>
        Obvebex.Common.Core.Classes.FpSpreadWrap spdwrap;

        /// <summary>
        /// Gives true only when both steps succeed; if InitControl fails, ReadData is skipped.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> Init()
        {
            bool returnValue = false;
            if (InitControl())
            {
                returnValue = await ReadData();
            }
            return returnValue;
        }
        private bool InitControl()
        {
            // The inner width is split evenly between the two columns, so an inner width of 400
            // gives each column 200.
            double width = 0;
            //----------------------
            CHaSysMatrics SM = new CHaSysMatrics();
            //--------------------------
            spdwrap = new Obvebex.Common.Core.Classes.FpSpreadWrap(fpSpread1);
            spdwrap.Init(false);
            width = spdwrap.InnerWidth();
            spdwrap.set_ColWidth(1, width * 1.0 / 2.0);
            spdwrap.set_ColWidth(2, width * 1.0 / 2.0);
            //-----------------
            spdwrap.fpspd.ActiveSheet.LockBackColor = ColorTranslator.FromOle(0xFFFFFF);
            // Row 0's height times 1.5 (for example, 20 becomes 30) is applied with row index -1.
            spdwrap.set_RowHeight(-1, spdwrap.get_RowHeight(0) * 1.5);
            //-----------------
            spdwrap.MaxRows = 20;
            spdwrap.MaxCols = 2;
            //-----------------
            spdwrap.Col = 1;
            spdwrap.Row = 0;
            spdwrap.Text = NorvaTix.HaUDFSrv.Properties.Resources.STR_58685;
             //name
            spdwrap.Row = -1; //value for all cells in the row
            spdwrap.CellType = Obvebex.Common.Core.Classes.FpSpreadWrap.CellTypeStaticText;
            spdwrap.Font = new Font(spdwrap.Font, FontStyle.Bold);
            //------------
            spdwrap.Row = 0;
            spdwrap.Col = 2;
            spdwrap.Text = NorvaTix.HaUDFSrv.Properties.Resources.STR_58686;
            //value
            spdwrap.Row = -1; //value for all cells in the row
            spdwrap.CellType = Obvebex.Common.Core.Classes.FpSpreadWrap.CellTypeStaticText;
            //-----------------
            spdwrap.Col = -1; //value for all the columns
            spdwrap.Row = -1; //value for all the rows
            spdwrap.Lock = true;
            //-----------------

            return true;
        }
        /// <summary>
        /// The steps run in this order: check the shapefile, open the zone's features, count
        /// sequences, open the valve table, total the features, count valve states, then fill the
        /// grid. The finally block releases the cursor and the valve table on every exit.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> ReadData()
        {
            bool returnValue = false;
            XDBTable? oTableSeqValve = null;
            RowCursor? pFeatureCursor = null;
            Feature? pFeature;

            returnValue = false;
            try
            {
                string sZone = "";
                sZone = NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush();
                // Single quotes are doubled so the zone can sit inside a SQL string literal, for
                // example A'B becomes A''B.
                string sZoneSql = (sZone ?? "").Replace("'", "''");

                string sPrjKey = Obvebex.Common.Core.CHaPrjSrv.GetPrjKey();
                CHaWinAPI oWinAPI = new CHaWinAPI();
                CHaStrHandle oStrHandle = new CHaStrHandle();

                pFeature = null;

                // The node shapefile is expected under the project key path with ".OUT\UDF"
                // appended.
                if (!oWinAPI.FileExists(sPrjKey + ".OUT\\UDF\\UDFNODE.SHP"))
                {
                     Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_UDF_OUTPUT_IS_NOT_AVAILABLE, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Messagebox, MsgBoxStyle.ApplicationModal, false, true);
                    return returnValue;
                }

                //----------------------
                FeatureClass? pUDFMap = (FeatureClass?)await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF", "UDFNODE" //Name
                                                                                  , "Shapefile Feature Class" //Type
                                                                  , true);
                if (pUDFMap == null)
                {
                     Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_ACCESS_UDF_OUTPUT , Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Messagebox, MsgBoxStyle.ApplicationModal, false, true);
                    return returnValue;
                }

                XDBTable? oTable = null;
                HnRecSet pRS;
                int nSegCount = 0;
                int nJ;
                bool bFound;
                string sTemp;

                // Selects only the features whose ZONE field equals the active zone.
                pFeatureCursor = await CHaMapSelection.SearchFeatures(pUDFMap, "ZONE='" + sZoneSql + "'" );
                if (pFeatureCursor == null)
                {
                    return returnValue;
                }
                // Cursor calls run inside QueuedTask.Run. If no feature matches, Current stays
                // null and the empty-output message below is shown.
                await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                {

                    pFeatureCursor.MoveNext();
                    pFeature = (Feature?)pFeatureCursor.Current;
                });
                if (pFeature == null)
                {
                     Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_UDF_OUTPUT_IS_EMPTY , Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Messagebox, MsgBoxStyle.ApplicationModal, false, true);
                    return returnValue;
                }

                oTable = null;
                pRS = new HnRecSet();

                //---------------------------
                oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                if (oTable == null)
                {
                    return false;
                }
                nSegCount = (int)oTable.Query("RUN='" + sZoneSql + " '",
                                           "SEQ", pRS, 1, true);

                if (oTable != null)
                {
                    oTable.Reset();
                }
                oTable = null;

                //---------------------------
                oTableSeqValve = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve, -999, -999);
                if (oTableSeqValve == null)
                {
                    return false;
                }

                //--------------------------------
                int nUnitType;
                int nQualityType;
                string sVolumeUnit, sLenUnit;

                double rTotalFlushLength = 0;
                double rTotalFlushVolume = 0;
                double rTotalFlushTime = 0;
                int nTotalHydrantOpen = 0;
                nUnitType = 0;
                nQualityType = 0;

                var oUDFCons = mdlHaUDFSrv.GetUDFInfo();
                double rVolConvertFactor;
                //----------------------
                mdlHaUDFSrv.GetOutputUnit(ref nUnitType, ref nQualityType);
                //---------------------
                rVolConvertFactor = mdlHaUDFSrv.GetVolumeConvertFactor(nUnitType, oUDFCons.m_bUseGallon);

                // Unit types up to 4 get feet, with gallons or cubic feet by the gallon setting.
                // Any higher type gets metres and cubic metres, so type 3 gives "ft" and type 5
                // gives "m".
                if (nUnitType <= 4)
                {
                    sLenUnit = "ft";
                    if (oUDFCons.m_bUseGallon)
                    {
                        sVolumeUnit = "gal";
                    }
                    else
                    {
                        sVolumeUnit = "ft^3";
                    }
                }
                else
                {
                    sLenUnit = "m";
                    sVolumeUnit = "m^3";
                }

                //--------------------
                mdlHaUDFSrv.GetFlowUnitConvertFactor(nUnitType, oUDFCons.m_bUseFixFlowUnit);
                //------------------

                CHaMaths oMath = new CHaMaths();
                //-------------------
                int[] nSeq = new int[10001];
                int nCounter = 0;

                nCounter = 0;

                while (pFeature != null)
                {
                    //-----------------
                    nSeq[++nCounter] = CHaStrHandle.Obj2Int(pFeature[4]);

                    bFound = false;
                    for (nJ = 1; nJ <= (nCounter - 1); nJ++)
                    {
                        if (nSeq[nCounter] == nSeq[nJ])
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        rTotalFlushLength = rTotalFlushLength + CHaStrHandle.Obj2Dbl(pFeature[10]);
                        rTotalFlushTime = rTotalFlushTime + CHaStrHandle.Obj2Dbl(pFeature[14]);
                    }

                    //-----------------------
                    rTotalFlushVolume = rTotalFlushVolume + CHaStrHandle.Obj2Dbl(pFeature[13]);
                    //---------------
                    nTotalHydrantOpen = nTotalHydrantOpen + 1;
                    //------------
                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                    {

                        // The loop ends when MoveNext leaves Current null after the last feature.
                        pFeatureCursor.MoveNext();
                        pFeature = (Feature?)pFeatureCursor.Current;
                    });
                }

                //-------------------
                HnField pRF = new HnField();
                int nJVal = 0;
                int nJClo = 0;
                // This is the length of the zone name plus one, for the prefix zone + "_". For
                // zone "Z1", nLen is 3. "Z1_4" counts, while "Z1_" (not longer than 3) and "Z10_2"
                // (prefix "Z10") do not.
                int nLen = sZone.Length+1;
                if (oTableSeqValve.RecTop(1))
                {
                    do
                    {
                        // Field 1 holds the name that is tested against the zone prefix. Field 4
                        // equal to 1 counts as a valve closing, and any other readable value
                        // counts as an opening.
                        if (oTableSeqValve.FetchField(1, pRF, false))
                        {
                            sTemp = CHaStrHandle.StrTrim(pRF.Value);
                            if ((sTemp.Length > nLen) && (sZone + "_" == Microsoft.VisualBasic.Strings.Left(sTemp, nLen)))
                            {
                                //-------------
                                if (oTableSeqValve.FetchField(4, pRF, false))
                                {
                                    if (pRF.ToInt32 == 1)
                                    {
                                        nJClo = nJClo + 1;
                                    }
                                    else
                                    {
                                        nJVal = nJVal + 1;
                                    }
                                }
                            }
                        }
                    } while (!(oTableSeqValve.RecSkip(1, 1) == false));
                }
                //------------
                spdwrap.Row = 1;
                spdwrap.Col = 1;
                spdwrap.Text = NorvaTix.HaUDFSrv.Properties.Resources.STR_FLUSH_ZONE;
                spdwrap.Col = 2;
                // The zone cell shows the flush combo box's text rather than the sZone string used
                // in the queries.
                spdwrap.Text = ((System.Windows.Forms.Control)NorvaTix.HaUDFSrv.Controls.conDocWin.Default.cmbFlush).Text;
                //---------------
                spdwrap.Row = 2;
                spdwrap.Col = 1;
                spdwrap.Text = NorvaTix.HaUDFSrv.Properties.Resources.STR_NUMBER_OF_FLUSH_SEQUENCES;
                spdwrap.Col = 2;
                spdwrap.Text = nSegCount.ToString();
                spdwrap.Row = 3;
                spdwrap.Col = 1;
                spdwrap.Text = NorvaTix.HaUDFSrv.Properties.Resources.STR_TOTAL_FLUSH_LENGTH;
                spdwrap.Col = 2;
                spdwrap.Text = oMath.ToDecimal(rTotalFlushLength, 1) + " " + sLenUnit;
                spdwrap.Row = 4;
                spdwrap.Col = 1;
                spdwrap.Text = NorvaTix.HaUDFSrv.Properties.Resources.STR_TOTAL_FLUSH_VOLUME;
                spdwrap.Col = 2;
                // The volume is multiplied by the unit factor before it is rounded to one decimal
                // place and given its unit label.
                spdwrap.Text = oMath.ToDecimal(rTotalFlushVolume * rVolConvertFactor, 1) + " " + sVolumeUnit;
                spdwrap.Row = 5;
                spdwrap.Col = 1;
                spdwrap.Text = NorvaTix.HaUDFSrv.Properties.Resources.STR_TOTAL_FLUSH_TIME;
                spdwrap.Col = 2;
                spdwrap.Text = oMath.ToDecimal(rTotalFlushTime, 1) + " min.";
                spdwrap.Row = 6;
                spdwrap.Col = 1;
                spdwrap.Text = NorvaTix.HaUDFSrv.Properties.Resources.STR_NUMBER_OF_HYDRANT_OPERATIONS;
                spdwrap.Col = 2;
                spdwrap.Text = nTotalHydrantOpen.ToString();
                spdwrap.Row = 7;
                spdwrap.Col = 1;
                spdwrap.Text = NorvaTix.HaUDFSrv.Properties.Resources.STR_NUMBER_OF_VALVE_CLOSING;
                spdwrap.Col = 2;
                spdwrap.Text = nJClo.ToString();
                spdwrap.Row = 8;
                spdwrap.Col = 1;
                spdwrap.Text = NorvaTix.HaUDFSrv.Properties.Resources.STR_NUMBER_OF_VALVE_OPENING;
                spdwrap.Col = 2;
                spdwrap.Text = nJVal.ToString();
                //------------
                returnValue = true;
            }
            catch (System.Exception exc)
            {
                // The exception is only traced, so returnValue stays false and the caller sees a
                // failed load.
                System.Diagnostics.Trace.WriteLine(exc.ToString());
            }
            finally
            {
                //---------------------
                if (pFeatureCursor != null)
                {
                    pFeatureCursor.Dispose();
                }
                pFeatureCursor = null;
                //---------------
                if (oTableSeqValve != null)
                {
                    oTableSeqValve.Reset();
                }
                oTableSeqValve = null;
            }

            return returnValue;

        }

        /// <summary>
        /// The designer also makes this button the form's CancelButton, so pressing Esc closes the
        /// form in the same way.
        /// </summary>
        public void cmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
		{ 
			this.Close();
  		}
		
		public void frmZoneStatistics_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			// 112 is the F1 key code. KeyPreview is enabled in the designer, so the form gets
			// KeyUp even when a child control has focus.
			short KeyCode = (short) eventArgs.KeyCode;
            if(KeyCode == 112)
            {
                ZentaRio.Common.HxDll.Hx_RunHelp(Handle, 15, 5008);
            }
        }
    }
}
