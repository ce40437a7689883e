/*
 * Loads, edits and saves one flushing sequence record at a time for the sequences shown in
 * lstView. A click on a list item first saves the item whose data the controls currently show
 * (m_oActLstItem) through SaveItem, then calls ReadSequenceData for the clicked item.
 * ReadSequenceData fills the text boxes, option buttons and the two parameter spreads (index 0 for
 * the primary hydrant, index 1 for the secondary) from the UDF sequence table, then loads notes,
 * valve status, output and a status icon. A counter, _sequenceLoadStamp, is incremented on each
 * click, and only the load holding the current value re-enables the list. The other handlers
 * switch which controls are enabled or visible, locate or flash map elements clicked in the result
 * spreads, and keep notes as text files under the project database's UDF folder.
 */
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using DevExpress.XtraEditors.DXErrorProvider;
using FarPoint.Win.Spread;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using NorvaTix.HaUDFPublisher;


namespace NorvaTix.HaUDFSrv
{
	internal partial class frmUDFSequence : Form
	{
        /// <summary>
        /// Fills the editing controls from the sequence record keyed by sID, using nSeq and the
        /// record's RUN value to fetch output and status. loadStamp is the counter value
        /// lstView_ItemClick assigned to this load; it is compared with _sequenceLoadStamp at the
        /// start and again in finally.
        /// </summary>
        private async Task ReadSequenceData(string sID, int nSeq, ListViewItem Item, int loadStamp)
		{
			XDBTable oTable = null;

			// The list stays disabled while the awaits below run, so no second item can be clicked
			// mid-load; finally re-enables it.
			this.lstView.Enabled = false;

			try
			{
				if (loadStamp != _sequenceLoadStamp)
				{
					return;
				}

				// The pipe list is cleared before the seek, so it stays empty when the record is
				// not found, while other controls keep the previous item's values.
				this.lstPipe.Items.Clear();

				HnRecord oRec = new HnRecord();

				int ii = 0;
				string sPipes = "";
				string sToken = "";
				string sZone = "";

				oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);

				int lMinTime = 0;

				CHaStrHandle oHandle = new CHaStrHandle();

				// Every field below is looked up by name and skipped when FindField returns 0 or
				// less, so a table without that column leaves its control unchanged.
				if (oTable != null && oTable.SeekRecord(sID, oRec, XDBRecAccept.XDBAccept_RecUpdate | XDBRecAccept.XDBAccept_Include_Blank))
				{
					ii = oRec.FindField("RUN");

					if (ii > 0)
					{
						// sZone keeps the RUN value for ReadUDFOutput and QuerySeqStatus after the
						// record block; it stays empty when the record or field is missing.
						sZone = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
						this.txtRunID.Text = sZone;
					}

					ii = oRec.FindField("DATE");

					if (ii > 0)
					{
						this.txtDate.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("START_TIME");

					if (ii > 0)
					{
						this.txtStartTime.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("DURATION");

					if (ii > 0)
					{
						this.txtDuration.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("MIN_TIME");

					if (ii > 0)
					{
						lMinTime = oHandle.Str2Lng(CHaStrHandle.StrTrim(oRec.Item(ii).Value));
					}

					// Only a stored MIN_TIME of 1 selects the total-time option; any other value,
					// including a missing field that leaves lMinTime at 0, selects the turnover
					// option.
					if (lMinTime == 1)
					{
						this.optFlushTimeTotal.Checked = true;
					}
					else
					{
						this.optFlushTimeTurnover.Checked = true;
					}

					ii = oRec.FindField("LENGTH");

					if (ii > 0)
					{
						// A blank LENGTH shows the default of 3 turnovers instead of an empty box.
						if (oRec.Item(ii).m_bBlank)
						{
							this.txtTurnovers.Text = 3.ToString();
						}
						else
						{
							this.txtTurnovers.Text = (oRec.Item(ii)).ToString();
						}
					}

					ii = oRec.FindField("PIPES");

					if (ii > 0)
					{
						// PIPES and PIPES2 are joined with no separator added, so a list split
						// across the two columns only parses right if the comma sits at the join,
						// e.g. "P1,P2," + "P3" gives P1, P2, P3.
						sPipes = oRec.Item(ii).ToString();
						ii = oRec.FindField("PIPES2");

						if (ii > 0)
						{
							sPipes = sPipes + oRec.Item(ii).ToString();
						}

						// Each pass adds the text before the first comma and continues with the
						// text after it; empty tokens from doubled commas are skipped, and the
						// loop ends when the remainder is empty.
						while (sPipes.Length > 0)
						{
							sToken = oHandle.GetFirstToken(sPipes, ",");

							if (sToken.Length > 0)
							{
								this.lstPipe.Items.Add(sToken);
							}

							sPipes = oHandle.AfterFirstToken(sPipes, ",");
						}
					}

					ii = oRec.FindField("ZOOMOPT");

					if (ii > 0)
					{
						if (oHandle.Str2Lng(CHaStrHandle.StrTrim(oRec.Item(ii).Value)) == 1)
						{
							this.optZoomExtent1.Checked = true;
						}
						else
						{
							this.optZoomExtent0.Checked = true;
						}
					}

					// The extent members are zeroed first so a missing column does not keep the
					// previous sequence's extent.
					m_rMinX = 0;
					m_rMaxX = 0;
					m_rMinY = 0;
					m_rMaxY = 0;
					ii = oRec.FindField("X_MIN");

					if (ii > 0)
					{
						m_rMinX = oHandle.Str2Dbl(CHaStrHandle.StrTrim(oRec.Item(ii).Value));
					}

					ii = oRec.FindField("X_MAX");

					if (ii > 0)
					{
						m_rMaxX = oHandle.Str2Dbl(CHaStrHandle.StrTrim(oRec.Item(ii).Value));
					}

					ii = oRec.FindField("Y_MIN");

					if (ii > 0)
					{
						m_rMinY = oHandle.Str2Dbl(CHaStrHandle.StrTrim(oRec.Item(ii).Value));
					}

					ii = oRec.FindField("Y_MAX");

					if (ii > 0)
					{
						m_rMaxY = oHandle.Str2Dbl(CHaStrHandle.StrTrim(oRec.Item(ii).Value));
					}

					ii = oRec.FindField("HYDRANT1");

					if (ii > 0)
					{
						this.txtHydrant1.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("EMIT_MULT");

					if (ii > 0)
					{
						// A zero or negative multiplier is shown as 1, e.g. a stored 0 displays
						// "1".
						double rMult = System.Convert.ToDouble(oRec.Item(ii).Value);

						if (rMult <= 0)
						{
							rMult = 1;
						}

						this.txtEmitterCoeffMult.Text = rMult.ToString();
					}

					ii = oRec.FindField("HYDRANT2");

					if (ii > 0)
					{
						this.txtHydrant2.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("EMIT_MULT2");

					if (ii > 0)
					{
						double rMult = System.Convert.ToDouble(oRec.Item(ii).Value);

						if (rMult <= 0)
						{
							rMult = 1;
						}

						this.txtEmitterCoeffMult2.Text = rMult.ToString();
					}
					ii = oRec.FindField("NTU_BEFORE");

					if (ii > 0)
					{
						this.txtNTUBefore0.Text = (oRec.Item(ii)).ToString();
					}

					ii = oRec.FindField("NTU_AFTER");

					if (ii > 0)
					{
						this.txtNTUAfter0.Text = (oRec.Item(ii)).ToString();
					}

					ii = oRec.FindField("DIS_NAME");

					if (ii > 0)
					{
						this.txtDISName0.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("DIS_BEFORE");

					if (ii > 0)
					{
						this.txtDISBefore0.Text = (oRec.Item(ii)).ToString();
					}

					ii = oRec.FindField("DIS_AFTER");

					if (ii > 0)
					{
						this.txtDISAfter0.Text = (oRec.Item(ii)).ToString();
					}

					ii = oRec.FindField("WQ_NAME");

					if (ii > 0)
					{
						this.txtWQName0.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("WQ_BEFORE");

					if (ii > 0)
					{
						this.txtWQBefore0.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("WQ_AFTER");

					if (ii > 0)
					{
						this.txtWQAfter0.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}
					// Column 3 of spdParameter[0] holds the primary hydrant's measurements; rows
					// 1, 2, 3, 5, 8 and 9 take pressure, residual pressure, flow, length, volume
					// and minimum time. Row is set before each write because the wrapper's Row and
					// Col select the target cell.
					FpSpreadWrap spdTemp;
                    spdTemp = spdParameter[0];
					spdTemp.Col = 3;
					ii = oRec.FindField("M_PRESS");

					if (ii > 0)
					{
						spdTemp.Row = 1;

						// A blank value clears the cell rather than leaving the previous
						// sequence's number in it.
						if (oRec.Item(ii).m_bBlank)
						{
							spdTemp.Text = "";
						}
						else
						{
							spdTemp.Value = oRec.Item(ii).ToString();
						}
					}

					ii = oRec.FindField("M_R_PRESS");

					if (ii > 0)
					{
						spdTemp.Row = 2;

						if (oRec.Item(ii).m_bBlank)
						{
							spdTemp.Text = "";
						}
						else
						{
							spdTemp.Value = oRec.Item(ii).ToString();
						}
					}

					ii = oRec.FindField("M_FLOW");

					if (ii > 0)
					{
						spdTemp.Row = 3;

						if (oRec.Item(ii).m_bBlank)
						{
							spdTemp.Text = "";
						}
						else
						{
							spdTemp.Value = oRec.Item(ii).ToString();
						}
					}

					ii = oRec.FindField("M_F_LEN");

					if (ii > 0)
					{
						spdTemp.Row = 5;

						if (oRec.Item(ii).m_bBlank)
						{
							spdTemp.Text = "";
						}
						else
						{
							spdTemp.Value = oRec.Item(ii).ToString();
						}
					}

					ii = oRec.FindField("M_F_VOL");

					if (ii > 0)
					{
						spdTemp.Row = 8;

						if (oRec.Item(ii).m_bBlank)
						{
							spdTemp.Text = "";
						}
						else
						{
							spdTemp.Value = oRec.Item(ii).ToString();
						}
					}

					ii = oRec.FindField("M_MIN_TIME");

					if (ii > 0)
					{
						spdTemp.Row = 9;

						if (oRec.Item(ii).m_bBlank)
						{
							spdTemp.Text = "";
						}
						else
						{
							spdTemp.Value = oRec.Item(ii).ToString();
						}
					}

					// Fields ending in 2 (some truncated, such as NTU_BEFOR2) fill the secondary
					// hydrant's controls, the ones ending in 1.
					ii = oRec.FindField("NTU_BEFOR2");

					if (ii > 0)
					{
						this.txtNTUBefore1.Text = (oRec.Item(ii)).ToString();
					}

					ii = oRec.FindField("NTU_AFTER2");

					if (ii > 0)
					{
						this.txtNTUAfter1.Text = (oRec.Item(ii)).ToString();
					}

					ii = oRec.FindField("DIS_NAME2");

					if (ii > 0)
					{
						this.txtDISName1.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("DIS_BEFOR2");

					if (ii > 0)
					{
						this.txtDISBefore1.Text = (oRec.Item(ii)).ToString();
					}

					ii = oRec.FindField("DIS_AFTER2");

					if (ii > 0)
					{
						this.txtDISAfter1.Text = (oRec.Item(ii)).ToString();
					}

					ii = oRec.FindField("WQ_NAME2");

					if (ii > 0)
					{
						this.txtWQName1.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("WQ_BEFORE2");

					if (ii > 0)
					{
						this.txtWQBefore1.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					ii = oRec.FindField("WQ_AFTER2");

					if (ii > 0)
					{
						this.txtWQAfter1.Text = CHaStrHandle.StrTrim(oRec.Item(ii).Value);
					}

					// The secondary hydrant's spread uses the same column and row layout as the
					// primary one above.
					spdTemp =spdParameter[1];
					spdTemp.Col =3;
					ii = oRec.FindField("M_PRESS2");

					if (ii > 0)
					{
						spdTemp.Row= 1;

						if (oRec.Item(ii).m_bBlank)
						{
							spdTemp.Text= "";
						}
						else
						{
							spdTemp.Value =oRec.Item(ii).ToString();
						}
					}

					ii = oRec.FindField("M_R_PRESS2");

					if (ii > 0)
					{
                        spdTemp.Row= 2;

						if (oRec.Item(ii).m_bBlank)
						{
                            spdTemp.Text= "";
						}
						else
						{
                            spdTemp.Value =oRec.Item(ii).ToString();
						}
					}

					ii = oRec.FindField("M_FLOW2");

					if (ii > 0)
					{
                        spdTemp.Row= 3;

						if (oRec.Item(ii).m_bBlank)
						{
                            spdTemp.Text= "";
						}
						else
						{
                            spdTemp.Value =oRec.Item(ii).ToString();
						}
					}

					ii = oRec.FindField("M_F_LEN2");

					if (ii > 0)
					{
                        spdTemp.Row=5;

						if (oRec.Item(ii).m_bBlank)
						{
                            spdTemp.Text= "";
						}
						else
						{
                            spdTemp.Value =oRec.Item(ii).ToString();
						}
					}

					ii = oRec.FindField("M_F_VOL2");

					if (ii > 0)
					{
                        spdTemp.Row =8;

						if (oRec.Item(ii).m_bBlank)
						{
                            spdTemp.Text= "";
						}
						else
						{
                            spdTemp.Value =oRec.Item(ii).ToString();
						}
					}

					ii = oRec.FindField("M_MIN_TIM2");

					if (ii > 0)
					{
                        spdTemp.Row= 9;

						if (oRec.Item(ii).m_bBlank)
						{
                            spdTemp.Text= "";
						}
						else
						{
                            spdTemp.Value =oRec.Item(ii).ToString();
						}
					}
					ii = oRec.FindField("SHOW_PREV");

					if (ii > 0)
					{
						// Any nonzero SHOW_PREV checks the box.
						this.chkShowPrev.Checked = CHaStrHandle.Obj2Int(oRec.Item(ii).Value) != 0;
					}
				}

				// Notes, valve status and output are loaded whether or not the record was found.
				this.txtNote.Text = mdlHaUDFSrv.GetNoteText(sID);
				ReadValveStatus(sID);
				await ReadUDFOutput(sZone, nSeq);

				// The table is reset once its record has been read so it is not held during the
				// map query.
				if (oTable != null)
				{
					oTable.Reset();
				}

				oTable = null;

				int iStatusImageIndex = 0;

				Map oMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();

                iStatusImageIndex = await mdlHaUDFSrv.QuerySeqStatus(oMap, sZone, nSeq);

				// Status values 0, 1 and 2 pick toolbar images 12, 13 and 14; any other value
				// leaves the current image unchanged.
				switch (iStatusImageIndex)
				{
					case 0:
						this.tBar.Items["_tBar_Status"].ImageIndex = 12;
						break;
					case 1:
						this.tBar.Items["_tBar_Status"].ImageIndex = 13;
						break;
					case 2:
						this.tBar.Items["_tBar_Status"].ImageIndex = 14;
						break;
				}

				// m_oActLstItem is set only after a load succeeds. After an exception it is
				// cleared, so partly filled controls are not saved into any item on the next switch.
				m_oActLstItem = Item;
				this.sstab.Enabled = true;

				// Called directly so the secondary hydrant option reflects the txtHydrant2 value
				// just loaded.
				sstab_SelectedIndexChanged(sstab, new EventArgs());
			}
			catch (System.Exception excep)
			{
				// The full exception text is shown, then the table is released as on the success
				// path.
				CMsgSrv.SysMsg(excep.ToString());
				m_oActLstItem = null;

				if (oTable != null)
				{
					oTable.Reset();
				}

				oTable = null;
			}
			finally
			{
				// Only the load whose stamp still matches the counter re-enables and focuses the
				// list.
				if (!(loadStamp != _sequenceLoadStamp))
				{
					this.lstView.Enabled = true;
					lstView.Focus();
				}
			}
        }

		/// <summary>
		/// Switches the form to Item: skipped while m_bBeingEdit is set and when Item is already
		/// active; a failed save of the active item cancels the switch, leaving that item active
		/// and the controls untouched.
		/// </summary>
		private async Task lstView_ItemClick(ListViewItem Item)
		{
            try
			{
				if (m_bBeingEdit)
				{
				}
				else
				{
					ListViewItem tempLVItem = Item;

                    if (tempLVItem == null)
					{
						return;
					}

					// Items whose Tag is blank are ignored, because the Tag supplies the record
					// key.
					string sID = Obvebex.HaTools.CHaStrHandle.StrTrim(tempLVItem.Tag);

					if (sID.Length < 1)
					{
						return;
					}

					// A non-numeric item text makes int.Parse throw; the catch below discards it.
					int nSeq = int.Parse(tempLVItem.Text);

                    if (Item == m_oActLstItem)
					{
						return;
					}

					if (m_oActLstItem != null)
					{
						if (!SaveItem(m_oActLstItem))
						{
							return;
						}
					}

					string sSeqID = sID;
					int iSeq = nSeq;
					ListViewItem clickedItem = Item;
					// unchecked lets the counter wrap at int.MaxValue instead of throwing in a
					// checked build.
					int loadStamp = unchecked(++_sequenceLoadStamp);
					await ReadSequenceData(sSeqID, iSeq, clickedItem, loadStamp);

				}
			}
			catch (Exception)
			{
			}

			// The catch discards the .NET exception; only an error recorded in the Visual Basic
			// Err object is reported here.
			if (Microsoft.VisualBasic.Information.Err().Number != 0)
			{
				CMsgSrv.SysMsg(Microsoft.VisualBasic.Information.Err().Description);
			}
		}


		/// <summary>
		/// Enables/disables "Turnovers" and "Duration (minutes)" textboxes
		/// depending on which "Stop Criterion" (or "optFlushTime") is selected.
		/// </summary>
		/// <param name="eventSender">
		/// This object contains the value of "optFlushTime". "0" = Turnover.
		/// </param>
		/// <param name="eventArgs">
		/// </param>
		public void optFlushTime_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Tag 0 enables the turnover box and Tag 1 the duration box; only the button becoming
			// checked acts, so the uncheck event of the other button is ignored.
			RadioButton RadioButton = (RadioButton)eventSender;

			if (RadioButton.Checked)
			{
				short Index = Convert.ToInt16(RadioButton.Tag);

				txtTurnovers.Enabled = Index == 0;
				txtDuration.Enabled = Index == 1;
			}
		}


		/// <summary>
		/// Adjusts fields in "Parameters" tab depending on which "Flushing at Hydrant" (or "optSecHydrant") is selected.
		/// </summary>
		/// <param name="eventSender">
		/// This object contains the value of "optSecHydrant". "0" = Primary Hydrant.
		/// </param>
		/// <param name="eventArgs">
		/// </param>
		public void optSelectedHydrant_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Tag 0 shows the primary hydrant's spread and text boxes and hides the secondary set,
			// Tag 1 the reverse; any other Tag value hides both sets.
			RadioButton RadioButton = (RadioButton)eventSender;

			if (RadioButton.Checked)
			{
				short Index = Convert.ToInt16(RadioButton.Tag);

				spdParameter[0].Visible = Index == 0;
				spdParameter[1].Visible = Index == 1;

				txtNTUBefore0.Visible = Index == 0;
				txtNTUBefore1.Visible = Index == 1;
				txtNTUAfter0.Visible = Index == 0;
				txtNTUAfter1.Visible = Index == 1;
				txtDISName0.Visible = Index == 0;
				txtDISName1.Visible = Index == 1;
				txtDISBefore0.Visible = Index == 0;
				txtDISBefore1.Visible = Index == 1;
				txtDISAfter0.Visible = Index == 0;
				txtDISAfter1.Visible = Index == 1;
				txtWQName0.Visible = Index == 0;
				txtWQName1.Visible = Index == 1;
				txtWQBefore0.Visible = Index == 0;
				txtWQBefore1.Visible = Index == 1;
				txtWQAfter0.Visible = Index == 0;
				txtWQAfter1.Visible = Index == 1;
			}
		}

		/// <summary>
		/// When the user clicks on an item in the "Critical Junctions Input" results spread,
		/// the corresponding Junction element is looked up on the map.
		/// </summary>
		/// <param name="eventSender"></param>
		/// <param name="e"></param>
        public async void spdCriticalJunctions_ClickEvent(System.Object eventSender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
			// Row 0 and below are ignored, as is a clicked cell whose text is blank.
			if (e.Row <= 0)
			{
				return;
			}
			string sID = Obvebex.HaTools.CHaStrHandle.StrTrim(spdWrapJunct.fpspd.ActiveSheet.Cells[e.Row, e.Column].Text);

			if (sID.Length < 1)
			{
				return;
			}
			
			await CHaMapSelection.GetFeatureByID(1, sID);

        }



        /// <summary>
        /// When the user clicks an item in the spread "spdPipeResults," the corresponding
		/// pipe element is flashed on the map.
		/// </summary>
        /// <param name="eventSender"></param>
        /// <param name="e"></param>
        public void spdPipeResults_ClickEvent(System.Object eventSender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
			if (e.Row <= 0)
			{
				return;
			}

			string sID = "";
			CHaStrHandle oHandle = new CHaStrHandle();
			// The clicked cell's own text is used, whichever column was clicked.
			sID = CHaStrHandle.StrTrim(spdWrapResult.fpspd.ActiveSheet.Cells[e.Row, e.Column].Text);
			
			if (sID.Length > 0)
			{
				// Only the text before the first "(" is used as the pipe ID, e.g. "P12(8)" gives
				// "P12".
				sID = oHandle.GetFirstToken(sID, "(");

				mdlHaUDFSrv.FlashUDFElement(mdlHaUDFSrv.UDFElmType.UDFTypePipe, sID, false);
			}
		}


		private void spd_ClickEvent(System.Object sender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
			// Unlike the other spreads, row 0 is accepted here; only negative rows are ignored.
			if (e.Row < 0)
			{
				return;
			}

			string sID = "";

			sID = CHaStrHandle.StrTrim(spdValveOp.fpspd.ActiveSheet.Cells[e.Row, e.Column].Text);

			if (sID.Length > 0)
			{
                mdlHaUDFSrv.FlashUDFElement(mdlHaUDFSrv.UDFElmType.UDFTypeValve, sID, false);
            }
		}
            /// <summary>
            /// Updates the status of the valve in the changed row of the valve operation spread.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
		private void fpSpdValveOp_Change(object sender, FarPoint.Win.Spread.ChangeEventArgs e)
        {
			if (e.Row < 0 || e.Column < 0)
			{
				return;
			}

			// The wrapper's Row is set one above the event's row index, and column 1 of that row
			// supplies the valve ID.
			spdValveOp.Row = e.Row + 1;
			spdValveOp.Col = 1;
			string sID = CHaStrHandle.StrTrim(spdValveOp.Text);


			UpdateValveStatus(sID, true);
        }


        /// <summary>
        /// Enables/disables the secondary hydrant option based on whether the secondary hydrant text box
		/// has contents, and selects the primary hydrant when no other option applies.
		/// </summary>
		/// <param name="eventSender"></param>
		/// <param name="eventArgs"></param>
		public void sstab_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// The secondary option is enabled only when txtHydrant2 holds non-blank text; when it
			// is blank the primary option is forced on.
			optSelectedHydrantSecondary.Enabled = txtHydrant2.Text.Trim().Length > 0;

			if (txtHydrant2.Text.Trim().Length < 1)
			{
				optSelectedHydrantPrimary.Checked = true;
			}

			// Guarantees one hydrant option is selected even when txtHydrant2 has text but neither
			// option is checked.
			if (!(optSelectedHydrantPrimary.Checked || optSelectedHydrantSecondary.Checked))
			{
				optSelectedHydrantPrimary.Checked = true;
			}
		}


		/// <summary>
		/// Each toolbar button passes its Tag string to DoTask; buttons without a Tag do nothing.
		/// </summary>
		public async void tBar_ButtonClick(System.Object eventSender, System.EventArgs eventArgs)
		{
            ToolStripItem Button = (ToolStripItem)eventSender;
			if (Button.Tag != null)
			{
				await DoTask(Button.Tag.ToString());
			}
		}

		/// <summary>
		/// Saves the controls into the record for oItem and returns the result of SaveValveStatus;
		/// a null item, invalid input, blank Tag or unopened table returns false, which makes
		/// lstView_ItemClick cancel the switch.
		/// </summary>
		private bool SaveItem(ListViewItem oItem)
		{
			bool result = false;
			XDBTable oTable = null;

			try
			{
				result = false;

				if (oItem == null)
				{
					return result;
				}

				if (IsInputValid() == false)
				{
					return result;
				}

				string sID = "";
				int nSeq = 0;
				// A null Tag throws here; the catch turns that into a message and a false result.
				sID = oItem.Tag.ToString();

				if (sID.Length < 1)
				{
					return result;
				}

				nSeq = int.Parse(oItem.Text);

				oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);

				if (oTable == null)
				{
					return result;
				}

				CHaStrHandle sHandle = new CHaStrHandle();
				HnRecord oRec = new HnRecord();

				// The record is updated only if it is found and SaveItemRec returns true, but
				// notes and valve status are saved either way.
				if (oTable.SeekRecord(sID, oRec, XDBRecAccept.XDBAccept_RecUpdate | XDBRecAccept.XDBAccept_Include_Blank))
				{
					if (SaveItemRec(oRec))
					{
						oTable.UpdateRecord(oRec);
					}
				}

				SaveNotes(sID);
				result = SaveValveStatus(sID, nSeq);
			}
			catch (Exception excep)
			{
				result = false;
				CMsgSrv.SysMsg(excep.Message);
			}

			// Placed after the catch so the table is reset on success and on exception alike; the
			// earlier returns happen before the table is open.
			if (oTable != null)
			{
				oTable.Reset();
			}

			oTable = null;

			return result;
		}


		/// <summary>
		/// Saves the text in txtNote control in a text file in the UDF folder
		/// of the project database using the specified ID (or sID).
		/// If the note is empty, an existing note file is deleted.
		/// </summary>
		/// <param name="sID">The ID associated with the user notes.</param>
		private void SaveNotes(string sID)
		{
			try
			{
                CHaWinAPI oAPI = new CHaWinAPI();

				// The note file is named after the record ID in the UDF folder, the same path
				// DeleteNote uses.
				string sPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\" + sID + ".txt";

				string sNote = "";
				sNote = txtNote.Text.Trim();

				// An empty or whitespace-only note removes any existing file instead of writing an
				// empty one.
				if (sNote.Length < 1)
				{
					if (oAPI.FileExists(sPath))
					{
						System.IO.File.Delete(sPath);
					}

					return;
				}

				// FreeFile gives an unused file number; Output mode creates or overwrites the
				// file, and PrintLine writes the note followed by a line break.
				int hFile = Microsoft.VisualBasic.FileSystem.FreeFile();
				Microsoft.VisualBasic.FileSystem.FileOpen(hFile, sPath, Microsoft.VisualBasic.OpenMode.Output,
				Microsoft.VisualBasic.OpenAccess.Default, Microsoft.VisualBasic.OpenShare.Default, -1);
				Microsoft.VisualBasic.FileSystem.PrintLine(hFile, sNote);
				Microsoft.VisualBasic.FileSystem.FileClose(hFile);
			}
			catch (Exception excep1)
			{
				// Errors are only traced, so a failed note save does not change SaveItem's result.
				System.Diagnostics.Trace.WriteLine(excep1.ToString());
			}
		}


		/// <summary>
		/// This method deletes the file that contains the text corresponding to the note data on the "Notes" tab
		/// for the specified ID.
		/// </summary>
		/// <param name="sID">The ID associated with the custom notes.</param>
		private void DeleteNote(string sID)
		{
			// Any error, such as a locked file, is discarded and the file is left in place.
			try
			{
				string filepath = "";

				filepath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\" + sID + ".txt";

				CHaWinAPI oAPI = new CHaWinAPI();

				if (oAPI.FileExists(filepath))
				{
					System.IO.File.Delete(filepath);
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
