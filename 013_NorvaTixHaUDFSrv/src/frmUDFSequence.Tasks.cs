/*
 * Copies the flushing-sequence dialog's inputs into database records and dispatches the dialog's
 * toolbar commands. SaveItemRec writes form controls and two parameter grids into an HnRecord,
 * field by field by name, and SaveItemDefault applies it to the sequence table's default record.
 * Valve operations for a sequence move between the spdValveOp grid and the sequence-valve table,
 * and UpdateValveStatus checks earlier sequences of the same zone before a status is accepted.
 * RunSeq reads the zone's limits from the run table, runs the model and then sets a status icon.
 * The methods share m_oActLstItem, whose text is the sequence number, and the conDocWin
 * singleton's active flush and slider.
 */
using System.Collections.Generic;

using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Obvebex.DataAccess;
using Obvebex.Common;
using Obvebex.HaTools;
using Obvebex.Common.Core;

using ArcGIS.Desktop.Framework.Dialogs;


namespace NorvaTix.HaUDFSrv
{
	internal partial class frmUDFSequence : System.Windows.Forms.Form
	{

		#region Methods

		//**********************************************************************************
		//Save one item to udf file:
		bool SaveItemRec (Obvebex.DataAccess.HnRecord oRec)
		{
			// String helper used below for the Str2Dbl text-to-double conversions.
			Obvebex.HaTools.CHaStrHandle oCStr = new Obvebex.HaTools.CHaStrHandle();

			int iField, m;
			string strPipes, strPipe1, strPipes2 = "", s;
			bool bFlushByTime;
			bool bZoom;

			// Each column is looked up by name and only a positive index counts as found, so a
			// table without a given column is skipped and nothing else changes.
			iField= oRec.FindField("DATE", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = txtDate.Text.Trim();
			}
			iField= oRec.FindField("START_TIME", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = txtStartTime.Text.Trim();
			}
			iField= oRec.FindField("DURATION", 1);
			if (iField > 0)
            {
                oRec.Item(iField).Value = txtDuration.Text.Trim();

            }
			iField= oRec.FindField("MIN_TIME", 1);
			if (iField > 0)
			{
                // MIN_TIME stores 1 when the total-time flush option is checked and 0 otherwise.
                bFlushByTime = optFlushTimeTotal.Checked;
				if (bFlushByTime)
				{
					oRec.Item(iField).Value = 1;
				}
				else
				{
					oRec.Item(iField).Value = 0;
				}
			}
			iField= oRec.FindField("LENGTH", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = txtTurnovers.Text.Trim();
			}

			//Map ZOOM EXTENT options:;
			iField= oRec.FindField("ZOOMOPT", 1);
			if (iField > 0)
			{
				// ZOOMOPT stores 1 when the first zoom-extent option is checked and 0 otherwise.
				bZoom = optZoomExtent1.Checked;
				if (bZoom)
				{
					oRec.Item(iField).Value = 1;
				}
				else
				{
					oRec.Item(iField).Value = 0;
				}
			}

			//save current bounding box;
			iField= oRec.FindField("X_MIN", 1);
			if (iField > 0)
			{
				// The bounding box is taken from the form's m_rMin/m_rMax fields as they stand,
				// not from the controls.
				oRec.Item(iField).Value = m_rMinX;
			}
			iField= oRec.FindField("X_MAX", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = m_rMaxX;
			}
			iField= oRec.FindField("Y_MIN", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = m_rMinY;
			}
			iField= oRec.FindField("Y_MAX", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = m_rMaxY;
			}
			//Hydrant 1;
			iField= oRec.FindField("HYDRANT1", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = txtHydrant1.Text.Trim();
			}
			//Hydrant 1 Emitter Coef. Mult.;
			iField= oRec.FindField("EMIT_MULT", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = txtEmitterCoeffMult.Text.Trim();
			}
			//Hydrant 2;
			iField= oRec.FindField("HYDRANT2", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = txtHydrant2.Text.Trim();
			}
			//Hydrant 2 Emitter Coef. Mult.
			iField= oRec.FindField("EMIT_MULT2", 1);
			if (iField > 0)
			{
				// Unlike EMIT_MULT, which is stored as trimmed text, the second multiplier is
				// converted to a double first.
				oRec.Item(iField).Value = oCStr.Str2Dbl((txtEmitterCoeffMult2.Text.Trim()));
			}

            //water quality;
            iField = oRec.FindField("NTU_BEFORE", 1);
            if (iField > 0)
            {
                // Empty text sets m_bBlank instead of storing a number, so an empty box stays
                // distinct from an entered 0; the same pattern repeats for every numeric
                // water-quality and grid value below.
                if (CHaStrHandle.StrTrim(txtNTUBefore0.Text).Length > 0)
                    oRec.Item(iField).Value = oCStr.Str2Dbl(txtNTUBefore0.Text);
                else
                    oRec.Item(iField).m_bBlank = true;
            }

            iField = oRec.FindField("NTU_AFTER", 1);
            if (iField > 0)
            {
                if (CHaStrHandle.StrTrim(txtNTUAfter0.Text).Length > 0)
                    oRec.Item(iField).Value = oCStr.Str2Dbl(txtNTUAfter0.Text);
                else
                    oRec.Item(iField).m_bBlank = true;
            }

            iField = oRec.FindField("DIS_NAME", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = CHaStrHandle.StrTrim (txtDISName0.Text);
			}
			iField= oRec.FindField("DIS_BEFORE", 1);
			if (iField > 0)
            {
                if (CHaStrHandle.StrTrim(txtDISBefore0.Text).Length > 0)
                    oRec.Item(iField).Value = oCStr.Str2Dbl(txtDISBefore0.Text);
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("DIS_AFTER", 1);
			if (iField > 0)
            {
                if (CHaStrHandle.StrTrim(txtDISAfter0.Text).Length > 0)
                    oRec.Item(iField).Value = oCStr.Str2Dbl(txtDISAfter0.Text);
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			
            iField= oRec.FindField("WQ_NAME", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = CHaStrHandle.StrTrim (txtWQName0.Text);
			}
			iField= oRec.FindField("WQ_BEFORE", 1);
			if (iField > 0)
			{
				// The WQ before and after values are stored as trimmed text, while the NTU and DIS
				// values are converted to doubles.
				oRec.Item(iField).Value = CHaStrHandle.StrTrim (txtWQBefore0.Text);
			}
			iField= oRec.FindField("WQ_AFTER", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = CHaStrHandle.StrTrim (txtWQAfter0.Text);
			}
			//update PIPE SECTION*******************;
			strPipe1 = "";
			strPipes = "";
			string strAppend="";
			// Joins all pipe list entries with commas; for example, entries "P1" and "P2" give
			// "P1,P2". With an empty list, PIPES and PIPES2 are both written as empty strings.
			if (lstPipe.Items.Count > 0)
			{
				for (m = 0; m <= lstPipe.Items.Count - 1; m++)
				{
					strAppend = lstPipe.GetItemText(lstPipe.Items[m]).Trim();
					if (strPipe1.Length < 1)
					{
						strPipe1 = strAppend;
					}
					else
					{
						strPipe1 = strPipe1 + "," + strAppend;
					}
				}

				strPipes = strPipe1;
				// Text longer than 254 characters is split across two fields. For example, 300
				// characters give the first 254 to PIPES and the remaining 46 to PIPES2; at 254 or
				// fewer, PIPES2 stays empty.
				if (strPipe1.Length > 254)
				{
					strPipes = strPipe1.Substring(0, Math.Min(254, strPipe1.Length));
					strPipes2 = strPipe1.Substring(254, Math.Min(strPipe1.Length - 254, strPipe1.Length));
				}
			}
			iField= oRec.FindField("PIPES", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = strPipes;
			}
			iField= oRec.FindField("PIPES2", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = strPipes2;
			}


			//Primary setting;
			Obvebex.Common.Core.Classes.FpSpreadWrap oSpPrime = spdParameter[0];
			// Values are read from column 3 of the first parameter grid. Rows 1, 2, 3, 5, 8 and 9
			// map to the M_ fields; rows 4, 6 and 7 are not saved.
			oSpPrime .Col = 3;
            
			iField= oRec.FindField("M_PRESS", 1);
			if (iField > 0)
			{
                oSpPrime.Row = 1;
                // Blankness is tested on the cell's Text, while the stored value is the cell's
                // Value.
                if (CHaStrHandle.StrTrim(oSpPrime.Text).Length > 0)
                    oRec.Item(iField).Value = oSpPrime.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("M_R_PRESS", 1);
			if (iField > 0)
			{
                oSpPrime.Row = 2;
                if (CHaStrHandle.StrTrim(oSpPrime.Text).Length > 0)
                    oRec.Item(iField).Value = oSpPrime.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("M_FLOW", 1);
			if (iField > 0)
			{
                oSpPrime.Row = 3;
                if (CHaStrHandle.StrTrim(oSpPrime.Text).Length > 0)
                    oRec.Item(iField).Value = oSpPrime.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("M_F_LEN", 1);
			if (iField > 0)
			{
                oSpPrime.Row = 5;
                if (CHaStrHandle.StrTrim(oSpPrime.Text).Length > 0)
                    oRec.Item(iField).Value = oSpPrime.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("M_F_VOL", 1);
			if (iField > 0)
			{
                oSpPrime.Row = 8;
                if (CHaStrHandle.StrTrim(oSpPrime.Text).Length > 0)
                    oRec.Item(iField).Value = oSpPrime.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("M_MIN_TIME", 1);
			if (iField > 0)
			{
                oSpPrime.Row = 9;
                if (CHaStrHandle.StrTrim(oSpPrime.Text).Length > 0)
                    oRec.Item(iField).Value = oSpPrime.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }

            //water quality: 2;
            iField = oRec.FindField("NTU_BEFOR2", 1);
            if (iField > 0)
            {
                if (CHaStrHandle.StrTrim(txtNTUBefore1.Text).Length > 0)
                    oRec.Item(iField).Value = oCStr.Str2Dbl(txtNTUBefore1.Text);
                else
                    oRec.Item(iField).m_bBlank = true;
            }

            iField = oRec.FindField("NTU_AFTER2", 1);
            if (iField > 0)
            {
                if (CHaStrHandle.StrTrim(txtNTUAfter1.Text).Length > 0)
                    oRec.Item(iField).Value = oCStr.Str2Dbl(txtNTUAfter1.Text);
                else
                    oRec.Item(iField).m_bBlank = true;
            }

            iField = oRec.FindField("DIS_NAME2", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = CHaStrHandle.StrTrim (txtDISName1.Text);
			}
			iField= oRec.FindField("DIS_BEFOR2", 1);
			if (iField > 0)
            {
                if (CHaStrHandle.StrTrim(txtDISBefore1.Text).Length > 0)
                    oRec.Item(iField).Value = oCStr.Str2Dbl(txtDISBefore1.Text);
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("DIS_AFTER2", 1);
			if (iField > 0)
            {
                if (CHaStrHandle.StrTrim(txtDISAfter1.Text).Length > 0)
                    oRec.Item(iField).Value = oCStr.Str2Dbl(txtDISAfter1.Text);
                else
                    oRec.Item(iField).m_bBlank = true;
            }
            
            iField= oRec.FindField("WQ_NAME2", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = CHaStrHandle.StrTrim (txtWQName1.Text);
			}
			iField= oRec.FindField("WQ_BEFORE2", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = CHaStrHandle.StrTrim (txtWQBefore1.Text);
			}
			iField= oRec.FindField("WQ_AFTER2", 1);
			if (iField > 0)
			{
				oRec.Item(iField).Value = CHaStrHandle.StrTrim (txtWQAfter1.Text);
			}

			//Secondary setting;
			Obvebex.Common.Core.Classes.FpSpreadWrap oSpSecond = spdParameter[1];
			// The second grid uses the same column and row layout as the first, and its values go
			// to the fields with a 2 suffix.
			oSpSecond.Col = 3;
            iField= oRec.FindField("M_PRESS2", 1);
			if (iField > 0)
			{
                oSpSecond.Row = 1;
                if (CHaStrHandle.StrTrim(oSpSecond.Text).Length > 0)
                    oRec.Item(iField).Value = oSpSecond.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("M_R_PRESS2", 1);
			if (iField > 0)
			{
                oSpSecond.Row = 2;
                if (CHaStrHandle.StrTrim(oSpSecond.Text).Length > 0)
                    oRec.Item(iField).Value = oSpSecond.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("M_FLOW2", 1);
			if (iField > 0)
			{
                oSpSecond.Row = 3;
                if (CHaStrHandle.StrTrim(oSpSecond.Text).Length > 0)
                    oRec.Item(iField).Value = oSpSecond.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("M_F_LEN2", 1);
			if (iField > 0)
			{
                oSpSecond.Row = 5;
                if (CHaStrHandle.StrTrim(oSpSecond.Text).Length > 0)
                    oRec.Item(iField).Value = oSpSecond.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("M_F_VOL2", 1);
			if (iField > 0)
			{
                oSpSecond.Row = 8;
                if (CHaStrHandle.StrTrim(oSpSecond.Text).Length > 0)
                    oRec.Item(iField).Value = oSpSecond.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }
			iField= oRec.FindField("M_MIN_TIM2", 1);
			if (iField > 0)
			{
                oSpSecond.Row = 9;
                if (CHaStrHandle.StrTrim(oSpSecond.Text).Length > 0)
                    oRec.Item(iField).Value = oSpSecond.Value;
                else
                    oRec.Item(iField).m_bBlank = true;
            }

			iField= oRec.FindField("SHOW_PREV", 1);
			if (iField > 0)
			{
				// Convert.ToInt32 on a bool gives 1 for checked and 0 for unchecked.
				int iValue = Convert.ToInt32(chkShowPrev.Checked);
				oRec.Item(iField).Value = iValue;
			}

			// Reaches here on every path, so this method's result is always true.
			return true;
			
		}


		//**********************************************************************************
		//Save the settings to the default record of the sequence table:
		bool SaveItemDefault()
		{
			bool returnValue= false;
			Obvebex.DataAccess.HnRecord oRec;

			returnValue= false;

			// Returns false when the sequence table info or its default record cannot be obtained;
			// otherwise returns the result of filling that record through SaveItemRec.
			Obvebex.DataAccess.HnTableInfo oTableInfo = mdlHaUDFSrv.GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);

			if (oTableInfo == null)		//table not found!;
			{
				return returnValue;
			}
			oRec = oTableInfo.GetDefaultRec();
			if (oRec == null)
			{
				return returnValue;
			}

			returnValue= SaveItemRec (oRec);
			;
			oTableInfo = null;
			oRec = null;

			return returnValue;
		}

		//*****************************************************************
		//THIS IS ASYNC: AFTER RUNNING MODELS, WHEN WE START OPENING FORMS LIKE concoutdlg: WE DON'T WANT TO WAIT UNTIL THAT FORM IS CLOSED...;
		private async System.Threading.Tasks.Task DoTask(string sTask)
		{
			// Command strings not listed here fall through and do nothing.
			switch (sTask)
			{
				case "New":
					CreateSeq();
					break;
				case "Insert":
					await InsertSeq();
					break;
				case "Description":
					EditDescription();
					break;

				case "Delete":
					DeleteSeq();
					break;
				case "OK":
					// The || short-circuits, so SaveData runs only after SaveItem succeeds; on
					// either failure the form stays open.
					if (!SaveItem(m_oActLstItem) || !SaveData())
					{
						return;
					}
					//recalculate colors with scbSeq=m_oActLstItem: (after save):;
					if ((m_oActLstItem != null) && (m_oUDFInfo.m_nActiveSequence != NorvaTix.HaUDFSrv.Controls.conDocWin.Default.scbSeq.Value))
					{
						NorvaTix.HaUDFSrv.Controls.conDocWin.Default.ResetSlider(m_oUDFInfo.m_nActiveSequence, true);
					}

					// m_bOk marks an accepted close; Cancel closes without setting it.
					m_bOk = true;
					this.Close();
					break;
				case "Save":
					SaveItem (m_oActLstItem);
					break;
				case "ExportToExcel":
					mdlHaUDFSrv.ExportToExcel (NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush());
					break;
				case "IsolatePipes":
					cmdActUDF_Click(null, EventArgs.Empty);
					break;
				case "ZoomSeq":
					ZoomSeq();
					break;
				case "Run":
					//run can not be disabled;
					if (!SaveItem(m_oActLstItem))
					{
						break;
					}
					await RunSeq(m_oActLstItem);
					break;
				case "BatchRun":
					BatchRun();
					break;
				case "SaveDefault":
					SaveItemDefault();
					break;
				case "Cancel":
					this.Close();
					break;
			}
		}

		//*****************************************************************
		private async System.Threading.Tasks.Task ZoomSeq ()
		{//
			if (m_oActLstItem == null)
			{
				return;
			}

			int nSeq= 0;
			// The list item's text is the sequence number; int.Parse throws on text that is not
			// numeric.
			nSeq = int.Parse(m_oActLstItem.Text);

			// Sequence numbers below 1 are ignored.
			if (nSeq < 1)
			{
				return;
			}
			
			//Active sequence is that one highlighted on the zone flush list;
			string sZone = "";
			// Zooming needs an active flush zone; with none, nothing is saved or moved.
			sZone = NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush();
			if (sZone.Length < 1)
			{
				return;
			}
			
			//Update Current M-Origin record to database:
			SaveItem (m_oActLstItem);

			//update slider value;
			if ((nSeq != NorvaTix.HaUDFSrv.Controls.conDocWin.Default.scbSeq.Value) && (NorvaTix.HaUDFSrv.Controls.conDocWin.Default.scbSeq.Maximum > 1) && (nSeq <= NorvaTix.HaUDFSrv.Controls.conDocWin.Default.scbSeq.Maximum))
			{
				// The slider moves only when it differs from nSeq, has a maximum above 1 and nSeq
				// is within that maximum. For example, nSeq 3 with slider value 1 and maximum 5
				// sets the slider to 3 and redisplays before the zoom.
				NorvaTix.HaUDFSrv.Controls.conDocWin.Default.scbSeq.Value = nSeq;
				await NorvaTix.HaUDFSrv.Controls.conDocWin.Default.DisplayUDFSequence(false);
			}

            // The zoom runs whether or not the slider was updated.
            await mdlHaUDFSrv.ZoomSequence(sZone, nSeq );

		}

		//*****************************************************************
		//Retrive Valve status from the database for the Current flush.;
		bool ReadValveStatus(string sID)
		{
			bool returnValue=false;
			returnValue= false;
			Obvebex.DataAccess.XDBTable oTable=null;

			oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve);

			if (oTable == null)
			{
				return returnValue;
			}

			// Setting MaxRows to 0 and then 200 empties the grid and leaves 200 blank rows to
			// fill.
			spdValveOp.MaxRows = 0;
			spdValveOp.MaxRows = 200;

			Obvebex.DataAccess.HnRecSet oRecSet = new Obvebex.DataAccess.HnRecSet();

			// Fetches the valve records for this ID sorted by SEQ; the record set is 1-based.
			int num = oTable.Query("ID='" + sID + " '", "SEQ", oRecSet, 1, true);
			if (num > 0)
			{
				// Row i receives record i: field 3, the valve ID, goes to column 1, and field 4,
				// the status index, goes to the combo in column 2.
				for (int i = 1; i <= num; i++)
				{
					spdValveOp.Row = i;
					spdValveOp.Col = 1;
					spdValveOp.Text = Obvebex.HaTools.CHaStrHandle.StrTrim(oRecSet.Item(i).Item(3).Value);
					spdValveOp.Col = 2;
					spdValveOp.TypeComboBoxCurSel = System.Convert.ToInt16(oRecSet.Item(i).Item(4).ToInt32);
				}
			}

			oTable.Reset();
			oTable = null;

			// Returns true even when no records match; false comes only from a table that could
			// not be opened.
			returnValue= true;
			return returnValue;
		}

		//*****************************************************************
		//Added a new seq field:SEQ:Changes in flushing order will upset valve operation orders!;
		bool SaveValveStatus(string sID, int nSeq)
		{
			bool returnValue = false;

			Obvebex.DataAccess.XDBTable oTable = null;

			try
			{
				returnValue= false;
				// An empty ID returns false before the table is opened.
				if (sID.Length < 1)
				{
					return returnValue;
				}
				oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve);
				if (oTable == null)
				{
					return returnValue;
				}

				Obvebex.DataAccess.HnRecord oRecord = new Obvebex.DataAccess.HnRecord();
				// BlankRecord prepares an empty record with the table's layout, which each grid
				// row reuses.
				if (!oTable.BlankRecord(oRecord))
				{
					return returnValue;
				}

				Obvebex.HaTools.CHaStrHandle oCStr = new Obvebex.HaTools.CHaStrHandle();

				bool bNew = false;
				bool bRunTime = false;

				// bNew is true when no record with this ID exists; otherwise RecSeek leaves the
				// table on the first match.
				bNew = !oTable.RecSeek(sID, 0);
				int m=0;
				string s="";

				// bRunTime stays true until the first non-empty row. That row overwrites the
				// record RecSeek found, and each later row advances with RecSeekNext.
				bRunTime=true;
				for (m = 1; m <= spdValveOp.MaxRows; m++)
				{
					spdValveOp.Row = m;
					spdValveOp.Col = 1;
					// Only the first comma-separated token of the column-1 text is saved as the
					// valve.
					s = oCStr.GetFirstToken(CHaStrHandle.StrTrim(spdValveOp.Value), ",");
					if (s.Length > 0)
					{
						bool bFirstRow = bRunTime;
						bRunTime= false;

						oRecord.Item(1).Value = sID;
						// Field 2 stores the grid row number itself, so if rows 1 and 3 are
						// filled, their records get 1 and 3.
						oRecord.Item(2).Value = m;
						oRecord.Item(3).Value = s;
						
					    spdValveOp.Col = 2;

						oRecord.Item(4).Value = spdValveOp.TypeComboBoxCurSel;

						oRecord.Item(5).Value = nSeq;

						// Existing records are overwritten in order, and a deleted one is recalled
						// first. Once RecSeekNext finds no further match, bNew stays true and
						// every remaining row is appended.
						if (!bNew)
						{
							if (!bFirstRow)
							{
								bNew = !oTable.RecSeekNext(sID, 0);
							}
							if (!bNew)
							{
								if (oTable.IsRecDeleted())
								{
									oTable.RecallRec();
								}
								oTable.UpdateRecord(oRecord, false, false);
							}
						}
						if (bNew)
						{
							oTable.AppendRecord(oRecord, false, true);
						}
					}
				}

				// Old records left over after the rows are written are deleted. If the grid had no
				// valve at all, bRunTime is still true and the record RecSeek found is deleted
				// too. For example, 4 stored records and 2 filled rows give 2 updates and 2
				// deletions.
				if (!bNew)
				{
					if (bRunTime)
					{
	                    oTable.DeleteRec(1);
					}
					while (oTable.RecSeekNext(sID, 1))
					{
	                    oTable.DeleteRec(1);
					}
				}

				returnValue= true;
			}
			catch
			{
			}
			
			// The table is reset whether or not an exception occurred; an exception leaves the
			// result false.
			if (oTable != null)
			{
				oTable.Reset();
			}
			oTable = null;

			return returnValue;

		}

		//*****************************************************************
		// IN: valveID = The ID of the valve
		//     isNew = Default and New are True, when from Selection (Assumed in Saving Valve Status function that if added from selection then will be added/updated as last order);
		// This function does the following functions
		// Checks if the selected valveID has previous curretn iteration's opposite status for the selected valveID: If yes User will get wanring message
		// If valve ID is in selected status, we change its status
		// If valve is in open status, we leave it (if selection) unchecked for Open option;
		private bool UpdateValveStatus(string valveID, bool isNew)
		{
			//Returns True if operation according to second warning selection
			//It will return False if user chooses NO:

			// Empty or null valveID won't be updated.
			if (string.IsNullOrEmpty(valveID))
				return false;

			// The comparison needs the active flush zone; without one the valve is not accepted.
			string currentZone = NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush();

			if (string.IsNullOrEmpty(currentZone))
				return false;

			int currentOrder = -1;

			// The current order is parsed from the active list item's text; missing or non-numeric
			// text rejects the valve.
			if (m_oActLstItem == null || string.IsNullOrEmpty(m_oActLstItem.Text) || !int.TryParse(m_oActLstItem.Text, out currentOrder))
				return false;

			// Read the current state of the selected valve
			spdValveOp.Col = 2;
			// Reads the status of whichever row spdValveOp.Row already points to, so the caller
			// must position the grid row first.
			int selectedStatus = spdValveOp.TypeComboBoxCurSel;

			if (spdValveOp.Value == null || selectedStatus < 0)
				return false;

			// Finds the last status this valve had in an earlier sequence of the same zone.
			int valveLastOperation = GetValveLastOperation(currentZone, valveID, currentOrder);

			// With no earlier operation there is nothing to compare, so the valve is accepted.
			if (valveLastOperation == -1)//not found
				return true;

			// Check if valve has been operated and same status information message for Saving using selection
			if (valveLastOperation == selectedStatus)
			{
				// Status 0 reads as open, and any other value as closed.
				string sStatus = valveLastOperation == 0 ? "open" : "closed";
				if (CMsgSrv.SysMsg(Properties.Resources.STR_VALVE1 + valveID + " is already " + sStatus + ". Do you want to continue?", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MsgPlaceModal, MsgBoxStyle.YesNo) == MsgBoxResult.No)
				{
					// The incoming isNew is replaced here: it is true when the valve is not
					// already saved for the current sequence. A new valve has its row cleared;
					// otherwise the status is flipped (0 becomes 1, anything else becomes 0), and
					// false is returned.
					isNew = !GetCurrentSeqValves(currentZone, currentOrder).Contains(valveID);

					if (isNew)
					{
						spdValveOp.Col = 1;
						spdValveOp.Value = "";
						spdValveOp.Col = 2;
						spdValveOp.TypeComboBoxCurSel = -1;
					}
					else
					{
						spdValveOp.Col = 2;
						spdValveOp.TypeComboBoxCurSel = selectedStatus == 0 ? 1 : 0;
					}
					return false;
				}
			}

			return true;
		}

		private int GetValveLastOperation(string zoneId, string valveID, int order, bool includeCurrent = false)
		{
			int nRet = -1;												// The function's return value
			// A missing zone or valve, or an order below 1, returns -1 at once, the same value as
			// not found.
			if (string.IsNullOrEmpty(zoneId) ||	string.IsNullOrEmpty(valveID) ||	order < 1)
				return nRet;

			Obvebex.DataAccess.XDBTable pTable = null;

			// Fetch valve operation from the database
			/***********************************************************************/
			try
			{
				pTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve);

				int currentOrder = -1, lastValveStatus = -1;

				// By default only earlier sequences count; for example, order 4 considers orders
				// up to 3, while includeCurrent also includes 4.
				int queryOrder = includeCurrent ? order : order - 1;

                // Execute query to get all operations, so that we can see if any opposite operation has been processed
                // or if the same operation has been applied more than once
                string sQry = "VALVE_ID = '" + valveID + " '";

				Obvebex.DataAccess.HnRecSet oRecSet = new Obvebex.DataAccess.HnRecSet();
				// The query matches the valve across all zones, so records from other zones are
				// filtered out below.
				int nRecs = pTable.Query(sQry, "ORDER", oRecSet, 1, true);

                int idField = pTable.FindField("ID");
                int valveIdField = pTable.FindField("VALVE_ID");
                int statusField = pTable.FindField("STATUS");
                int orderField = pTable.FindField("ORDER");

                currentOrder = -1;
                for (int iRec = 1; iRec <= nRecs; iRec++)
				{
                    // Make sure that the zoneId from the ID field (zoneId_SEq) matches with the active flush
                    string operationId = Obvebex.HaTools.CHaStrHandle.StrTrim(oRecSet.Item(iRec).Item(idField).Value);

                    // The ID has the form zone_sequence. The text before the last underscore is
                    // compared to the zone, ignoring case; for example, "North_A_3" yields
                    // "North_A".
                    if (string.IsNullOrEmpty(operationId) || operationId.IndexOf('_') < 0 || zoneId.ToLower() != operationId.Substring(0, operationId.LastIndexOf('_')).ToLower())
                        continue;

					int tempStatus = Obvebex.HaTools.CHaStrHandle.Obj2Int(oRecSet.Item(iRec).Item(statusField).Value);
					int tempOrder = Obvebex.HaTools.CHaStrHandle.Obj2Int(oRecSet.Item(iRec).Item(orderField).Value);

					// Keeps the status of the highest order not above queryOrder. For example,
					// order 1 with status 1 and order 3 with status 0, with queryOrder 3, yields
					// 0.
					if (tempOrder <= queryOrder && tempOrder > currentOrder)
					{
						currentOrder = tempOrder;
						lastValveStatus = tempStatus;
					}					
				}

				return lastValveStatus;
			}
			catch(Exception ex)
			{				
				// Any failure reads as -1, indistinguishable from a valve with no earlier
				// operation.
				nRet = -1;
				return nRet;				
			}
			finally
			{
				if (pTable != null)
				{
					pTable.Reset();
				}
				pTable = null;
			}
		}

		private IList<string> GetCurrentSeqValves(string zoneId, int order)
		{
			IList<string> valveIds = new List<string>();
			Obvebex.DataAccess.XDBTable pTable = null;
			try
			{
				pTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve);

				// Execute query to get all sequence valves from the current sequence, so that we can check if the user has selected a valve
				// from the valve selection that already exists in the Valve Sequence Operation before saving it.
				string sQry = string.Format("{0} = '{1}_{2} ' .and. ORDER = {2}", "ID", zoneId, order);

				Obvebex.DataAccess.HnRecSet oRecSet = new Obvebex.DataAccess.HnRecSet();
				int nRecs = pTable.Query(sQry, "ORDER", oRecSet, 1, true);

				int valveIdField = pTable.FindField("VALVE_ID");

				//Loop all the valves and retrieve the valve ids to the list
				for (int iRec = 1; iRec <= nRecs; iRec++)
				{
					string valveId = Obvebex.HaTools.CHaStrHandle.StrTrim(oRecSet.Item(iRec).Item(valveIdField).Value);
					valveIds.Add(valveId);
				}

				return valveIds;
			}
			catch (Exception ex)
			{
				// On failure the IDs collected so far are returned, possibly none.
				return valveIds;
			}
			finally
			{
				if (pTable != null)
				{
					pTable.Reset();
				}
				pTable = null;
			}
		}
		//*****************************************************************
		private bool IsInputValid()
		{
			bool returnValue= false;

			string sVal = "";
			int i=0;
			Obvebex.HaTools.CHaStrHandle oCStr = new Obvebex.HaTools.CHaStrHandle();

			returnValue= false;
		
			//check if any valve id has valve operation missing setting;
			for (i = 1; i <= spdValveOp.MaxRows; i++)
			{
				spdValveOp.Row = i;
				spdValveOp.Col = 1;
				sVal = CHaStrHandle.StrTrim(spdValveOp.Value);
				if (sVal.Length > 0)
				{
					spdValveOp.Col = 2;
					if (spdValveOp.TypeComboBoxCurSel == -1)
					{
						//'Tab1;
						sstab.SelectedIndex = 1;
						CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SELECT_STATUS_FOR_VALVE + sVal + "'.");
						return returnValue;
					}
				}
			}

			// Reached only when every row with a valve also has a status.
			returnValue = true;


			return returnValue;
		}

		//*****************************************************************
		//RUN ONE Sequence ONLY!;
		async System.Threading.Tasks.Task<bool> RunSeq(System.Windows.Forms.ListViewItem oItem)
		{
			bool returnValue=false;

			Obvebex.DataAccess.HnRecord oRec = new Obvebex.DataAccess.HnRecord();

			int i = 0, iModelStatus = 0;
			double rMaxDemandVelocity = 0, rMinCheckPress=0, rMinDemandPress=0, rMaxVelocity=0, rLeadTime=60;
			string sJct = "";

			Obvebex.DataAccess.XDBTable oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun);
			try
			{
				// The form is disabled for the run, and the finally block re-enables it, including
				// after early returns.
				this.Enabled = false;

				returnValue= false;

				if (oItem == null)
				{
					return returnValue;
				}

				int nSeq = 0;
				// As in ZoomSeq, the item text is the sequence number.
				nSeq = int.Parse(oItem.Text);

				string sZone ="";

				sZone = NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush();
				if (sZone.Length < 1)
				{
					return returnValue;
				}

				// The run settings are the run-table record keyed by the active zone; without that
				// record the run stops with a message.
				if (!oTable.SeekRecord(sZone, oRec, 1, true))
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_LOCATE_ZONE_INFORMATION);
					return returnValue;
				}

				//Check MIN_VELOCITY
				double minVelocity = 0;
				i = oRec.FindField("MIN_VELOC", 1);
				if (i > 0)
				{
					minVelocity = oRec.Item(i).ToDouble;
					// A minimum velocity of zero or less stops the run; if the column is absent,
					// the value stays 0 and the run continues.
					if (minVelocity <= 0)
					{
						CMsgSrv.SysMsg(Properties.Resources.STR_MINIMUM_ALLOWED_FLUSH_VELOCITY);
						return returnValue;
					}
				}

				// All limits start at 0, so a column missing from the record passes 0 to
				// RunSequence.
				rMinCheckPress = 0;
				rMinDemandPress = 0;
				rMaxVelocity = 0;
				rMaxDemandVelocity = 0;
				rLeadTime = 0;

				sJct = "";
				i = oRec.FindField("MIN_PRESS", 1);
				if (i > 0)
				{
					rMinDemandPress = oRec.Item(i).ToDouble;

				}
				i = oRec.FindField("CHK_PRESS", 1);
				if (i > 0)
				{
					rMinCheckPress = oRec.Item(i).ToDouble;

				}
				i = oRec.FindField("MAX_PRESS", 1);
				if (i > 0)
				{
					rMaxVelocity = oRec.Item(i).ToDouble;

				}
				i = oRec.FindField("MAX_VEL", 1);
				if (i > 0)
				{
					rMaxDemandVelocity = oRec.Item(i).ToDouble;

				}
				i = oRec.FindField("JCT_SELSET", 1);
				if (i > 0)
				{
					sJct = CHaStrHandle.StrTrim(oRec.Item(i).Value); //If it is previously built by Merge Sequences, it is so long that it won't fit the 80 field;
				}

				// The table is released before the model run; the finally block then finds it null
				// and skips the reset.
				if (oTable != null)
				{
					oTable.Reset();
				}
				oTable = null;

				//this is defined as function using RUN TIME Flush from DB so that user could not save another display values from another sequence after running;
				if (await mdlHaUDFSrv.RunSequence(sZone, nSeq, true, minVelocity, rMinDemandPress, rMinCheckPress, sJct, Obvebex.Common.CHaMsgInfo.MsgPlace.MsgPlaceModal, true, true, rMaxVelocity, rMaxDemandVelocity))
				{
                    
					// After a successful run, the outputs are read before the sequence status is
					// queried.
					await ReadUDFOutput(sZone, nSeq);

					Obvebex.Common.Core.CHaMapBaseSrv oMapSrv = ZentaRio.HaMapSrv.CHaMapSrv.Instance;
					iModelStatus = await mdlHaUDFSrv.QuerySeqStatus(oMapSrv.GetAoFocusMap(), sZone, nSeq, true);
					// Status 0, 1 and 2 select images 12, 13 and 14; any other value leaves the
					// icon unchanged.
					switch (iModelStatus) //update button image indicator: 100% OK, partial, not running:
					{
						case 0: //100%;
                            tBar.Items["_tBar_Status"].ImageIndex = 12;
							break;
						case 1: //partial:
							tBar.Items["_tBar_Status"].ImageIndex = 13;
							break;
						case 2: //not running:
							tBar.Items["_tBar_Status"].ImageIndex = 14;
							break;
					}

					returnValue = true;
				}
				return returnValue;
			}
			catch
			{
				// Any exception ends the run with false, and the finally block still re-enables
				// the form.
				return false;
			}
			finally
			{
				if (oTable != null)
				{
					oTable.Reset();
				}
				oTable = null;

				this.Enabled = true;
			}
		}

		//*****************************************************************
		double GetConvertData(object vaValue, double rFactor)
		{
			// Null converts to 0; otherwise the value is converted to a double and scaled, so 2.5
			// with factor 0.3048 gives 0.762.
			if (vaValue == null)
				return 0;
			return System.Convert.ToDouble(vaValue) * rFactor;
		}

		#endregion Methods
	}
}
