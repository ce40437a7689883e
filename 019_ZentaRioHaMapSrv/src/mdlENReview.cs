/*
 * Static helpers for the model review tools, sharing the system message ListView held by
 * CMsgSrv.Instance. Review checks walk the pipe or junction feature class of the focused map and
 * run spatial or length tests. Each hit becomes a row in that list view through ShowValidateMsgEx,
 * and when bDomain is set its label is also written to a domain link or node table. SetRangeValue,
 * GetRangeMinMax and GetRangeStatement convert between range filter text such as "10 <= Value <
 * 20" and separate bound flags and values. ReviewManager hooks a double-click handler onto the
 * list view before showing the review dialog, so a listed element can be located on the map.
 */
using ZentaRio.HaServices;
using Obvebex.Common.Core;
using System.Windows.Controls;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using Obvebex.HaTools;
using Obvebex.DataAccess;
using Obvebex.Common;
using Obvebex.Common.ProUI;
using ArcGIS.Core.Data;
using System.Threading.Tasks;
using Obvebex.Common.Core.Classes;
using ArcGIS.Core.Geometry;
using Microsoft.VisualBasic;


namespace ZentaRio.HaMapSrv
{
	public class mdlENReview
	{
		// Create a instance of CHaStrHandle class
		// To show validate message in the system message window
		public static bool ShowValidateMsg(string sMsg)
		{
			// Returns false and adds nothing when sMsg is empty. Otherwise sMsg is consumed field
			// by field, each GetFirstToken/AfterFirstToken pair taking the next "|" field. The
			// fields are rule ID, warning level, numeric network type, element ID, one skipped
			// field, field name, and the rest as message text. For example
			// "R1|2|32|P10|x|LENGTH|too long" gives rule R1, level 2, type "Pipe", ID P10, field
			// LENGTH and message "too long".
			bool ShowValidateMsgRet = default;
			ShowValidateMsgRet = false;
			if (sMsg.Length < 1)
			{
				return ShowValidateMsgRet;
			}
			
			CHaStrHandle oStr = new CHaStrHandle();
			string sRuleID = oStr.GetFirstToken(sMsg, "|");
			sMsg = oStr.AfterFirstToken(sMsg, "|");

			// Convert.ToInt32 throws on a non-numeric level token, and nothing in this method
			// catches it.
			int nLevel = Convert.ToInt32(oStr.GetFirstToken(sMsg, "|"));
			sMsg = oStr.AfterFirstToken(sMsg, "|");

			// The numeric type is turned into a display tag here; an unknown code gives an empty
			// tag, not an error.
			string sType = GetNetworktypeTag(Convert.ToInt32(oStr.GetFirstToken(sMsg, "|")));
			sMsg = oStr.AfterFirstToken(sMsg, "|");

			string sID = oStr.GetFirstToken(sMsg, "|");
			sMsg = oStr.AfterFirstToken(sMsg, "|");
			// The fifth field is dropped without being read, so the field name is taken from the
			// sixth.
			sMsg = oStr.AfterFirstToken(sMsg, "|");

			string sField = oStr.GetFirstToken(sMsg, "|");
			sMsg = oStr.AfterFirstToken(sMsg, "|");

			// Whatever is left after the sixth "|" becomes the message text, so that text may
			// itself contain "|" characters.
			ShowValidateMsgRet = ShowValidateMsgEx(sRuleID,  nLevel, sType, sID, sField, sMsg);
			return ShowValidateMsgRet;
		}

		/// <summary>
		/// Maps the numeric element type used in messages to the text shown in the Type column; any
		/// code not listed returns an empty string.
		/// </summary>
		private static string GetNetworktypeTag(int nNetWorkType)
		{
			string GetNetworktypeTagRet = default;
			string nRetint = "";
			switch (nNetWorkType)
			{
				case 1:
					nRetint = "Junction";
					break;
				case 4:
					nRetint = "Reservoir";
					break;
				case 2:
					nRetint = "Tank";
					break;
				case 32:
					nRetint = "Pipe";
					break;
				case 8:
					nRetint = "Pump";
					break;
				case 16:
					nRetint = "Valve";
					break;
				// 31 is the sum 1+2+4+8+16 of the junction, tank, reservoir, pump and valve codes,
				// and it is shown as the general "Node" tag.
				case 31:
					nRetint = "Node";
					break;
			}
			GetNetworktypeTagRet = nRetint;
			return GetNetworktypeTagRet;
		}

		// To show validate messages
		public static bool ShowValidateMsgEx(string sRuleID, int nWarningLevel, string sElmType, string sElmID, string sField, string sMessage)
		{
			// Adds one CHnMsgItemInfo row to the shared message list view and returns true, or
			// returns false without change when the list view is not available.
			bool ShowValidateMsgExRet = false;
			ShowValidateMsgExRet = false;
			System.Windows.Controls.ListView pLView = (ListView)CMsgSrv.Instance.MsgListView;
			if (pLView == null)
			{
				return ShowValidateMsgExRet;
			}
			// The message pane is brought forward only if the dock pane manager finds it; the item
			// is still added when it is not found.
			DockPane oPane = FrameworkApplication.DockPaneManager.Find("Obvebex_Common_ProUI_DocWinSysMsg");
			if (oPane != null)
			{
				oPane.Activate();
			}

			CHnMsgItemInfo pMsginfo = new CHnMsgItemInfo();
			pMsginfo.RuleID = sRuleID;
			pMsginfo.WarningLevel = nWarningLevel;
			pMsginfo.Type = sElmType;
			pMsginfo.ElementID = sElmID;
			pMsginfo.Field = sField;
			pMsginfo.Msg = sMessage;
			
			// Items are appended in call order, so the check methods list hits in the order their
			// cursors return them.
			pLView.Items.Add(pMsginfo);
			CMsgSrv.Instance.MsgTab = 1;
			ShowValidateMsgExRet = true;
			return ShowValidateMsgExRet;
		}

		// To locate the review element
		private static void Item_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Handler attached by ReviewManager; it re-reads the list view from CMsgSrv rather
			// than using sender.
			System.Windows.Controls.ListView oListView = (System.Windows.Controls.ListView)CMsgSrv.Instance.MsgListView;
			if (oListView.SelectedIndex == -1)
			{
				return;
			}
				
			// Rows added by ShowValidateMsgEx are CHnMsgItemInfo, which supplies Type and
			// ElementID here.
			CHnMsgItemInfo oGridItem = oListView.Items[oListView.SelectedIndex] as CHnMsgItemInfo;
				
			// The Type text is compared case-insensitively. "Pipe" rows map to 32 and every other
			// tag falls back to 31, matching the Pipe and Node codes in GetNetworktypeTag.
			int nElmType = 31;
			if (oGridItem.Type.ToUpper() == "PIPE")
			{
				nElmType = 32;
			}
			CHaActElm.ActivateElm(nElmType, oGridItem.ElementID, true, true, true);
		}

		// To clear all message
		public static void ClearValidateMsg()
		{
			// Removes every row from the shared list view; with no list view it does nothing.
			System.Windows.Controls.ListView pLView = (ListView)CMsgSrv.Instance.MsgListView;
			if (pLView == null)
			{
				return;
			}
			pLView.Items.Clear();
		}

		// To set range filter values
		public static bool SetRangeValue(string sFilter, ref bool bGT, ref double rGT, ref bool bGE, ref double rGE, ref bool bLT, ref double rLT, ref bool bLE, ref double rLE)
		{
			// All four flags are cleared first, so an empty filter returns true with no bound set.
			// The rGT/rGE/rLT/rLE values are left untouched unless their flag is set.
			bool SetRangeValueRet = default;
			bGT = false;
			bGE = false;
			bLT = false;
			bLE = false;
			if (sFilter.Length < 1)
			{
				SetRangeValueRet = true;
				return SetRangeValueRet;
			}

			string sTemp = sFilter;
			CHaStrHandle oStr = new CHaStrHandle();
			// Text before the first "V" (of "Value") holds the lower bound, and text after the
			// first "e" holds the upper bound.
			string sFirRange = oStr.GetFirstToken(sTemp, "V");
			string sSecRange = oStr.AfterFirstToken(sTemp, "e");
			if (sFirRange.Length > 0)
			{
				// IndexOf(...) + 1 > 0 just means "contains". "<=" is tested before "<" because
				// "<" also matches inside "<=". A lower part "10 <= " therefore sets bGE, since
				// "10 <= Value" means Value is at least 10.
				if (sFirRange.IndexOf("<=") + 1 > 0)
				{
					bGE = true;
					// The number is the text before "<" with any "%" cut off, so "10% <= " gives
					// 10.
					rGE = oStr.Str2Dbl(oStr.GetFirstToken(oStr.GetFirstToken(sFirRange, "<"), "%"));
				}
				else if (sFirRange.IndexOf("<") + 1 > 0)
				{
					bGT = true;
					rGT = oStr.Str2Dbl(oStr.GetFirstToken(oStr.GetFirstToken(sFirRange, "<"), "%"));
				}
			}
			if (sSecRange.Length > 0)
			{
				// For the upper part, "<=" sets bLE and the number follows "=". For "10 <= Value <
				// 20" the upper part is " < 20", which sets bLT with rLT 20.
				if (sSecRange.IndexOf("<=") + 1 > 0)
				{
					bLE = true;
					rLE = oStr.Str2Dbl(oStr.GetFirstToken(oStr.AfterFirstToken(sSecRange, "="), "%"));
				}
				else if (sSecRange.IndexOf("<") + 1 > 0)
				{
					bLT = true;
					rLT = oStr.Str2Dbl(oStr.GetFirstToken(oStr.AfterFirstToken(sSecRange, "<"), "%"));
				}
			}
			SetRangeValueRet = true;
			return SetRangeValueRet;
		}

		// To get max and min value validate rules
		public static bool GetRangeMinMax(ref string sFilter, ref double rMin, ref double rMax)
		{
			// Reduces a range filter to plain min/max values. A bound missing from the filter
			// leaves the caller's rMin or rMax unchanged, and whether a bound is inclusive is
			// lost. For example "Value <= 5" has an empty lower part, so only rMax becomes 5.
			bool GetRangeMinMaxRet = default;
			GetRangeMinMaxRet = false;
			try
			{
				bool bRangeLT = false;
				bool bRangeGT = false;
				bool bRangeLE = false;
				bool bRangeGE = false;
				double rRangeLT = 0.0;
				double rRangeGT = 0.0;
				double rRangeLE = 0.0;
				double rRangeGE = 0.0;
				if (SetRangeValue(sFilter, ref bRangeGT, ref rRangeGT, ref bRangeGE, ref rRangeGE, ref bRangeLT, ref rRangeLT, ref bRangeLE, ref rRangeLE))
				{
					if (bRangeGT)
					{
						rMin = rRangeGT;
					}
					// SetRangeValue sets at most one of GT/GE, so at most one assignment to rMin
					// runs.
					if (bRangeGE)
					{
						rMin = rRangeGE;
					}
					if (bRangeLT)
					{
						rMax = rRangeLT;
					}
					if (bRangeLE)
					{
						rMax = rRangeLE;
					}
					GetRangeMinMaxRet = true;
				}
				return GetRangeMinMaxRet;
			}
			catch
			{
			}
			// An exception reaches here with the result still false; a message box appears only
			// when the Visual Basic Err object holds a non-zero number.
			if (Information.Err().Number != 0)
			{
				{
					CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.MsgError, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.Information);
				}
			}
			return GetRangeMinMaxRet;
		}

		//  To create range rule SQL statement
		public static string GetRangeStatement(bool bGT, double rGT, bool bGE, double rGE, bool bLT, double rLT, bool bLE, double rLE, bool bPercent)
		{
			// Builds filter text in the same shape SetRangeValue parses. For example bGE with 10
			// and bLT with 20 gives "10 <= Value < 20", and only bLE with 5 gives "Value <= 5".
			// With bPercent a "%" follows each number.
			string GetRangeStatementRet = default;
			string sTemp = "";
			if (bGT)
			{
				sTemp =rGT.ToString() + (bPercent?"%":"") + " < Value";
			}
			if (bGE)
			{
				// If both GT and GE are set, the GE text replaces the GT text.
				sTemp =rGE.ToString() + (bPercent?"%":"") + " <= Value";
			}
			if (bLT)
			{
				// An upper bound is appended after an existing lower part; with no lower part it
				// starts a new "Value ..." expression.
				if (sTemp.Length > 0)
				{
					sTemp = sTemp + " < "+ rLT.ToString() + (bPercent?"%":"");
				}
				else
				{
					sTemp ="Value < "+ rLT.ToString() + (bPercent?"%":"");
				}
			}
			if (bLE)
			{
				if (sTemp.Length > 0)
				{
					sTemp = sTemp + " <= "+ rLE.ToString() + (bPercent?"%":"");
				}
				else
				{
					sTemp ="Value <= "+ rLE.ToString() + (bPercent?"%":"");
				}
			}
			GetRangeStatementRet = sTemp;
			return GetRangeStatementRet;
		}

		// To locate identical pipes
		public async static Task LocateIdenticalPipes(string sRuleID, int nWarningLevel, string sMsg, bool bDomain)
		{
			// Opened only when bDomain is set; the finally block resets it on every exit,
			// including the early returns.
			XDBTable oTableDM = null;
			
			try
			{
				// Without a focused map nothing is searched and no message is added.
				ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
				{
					return;
				}
					// Open pipe table
				FeatureClass pFeatureClasss = await CHaLayerSrv.GetFeatureClass((CHaModelSrv.Instance.GetLayerByElmType(pMap, 5, "") as ArcGIS.Desktop.Mapping.FeatureLayer));
				ArcGIS.Core.Data.RowCursor pFeatureCursor = pFeatureClasss.Search(null, false);
				pFeatureCursor.MoveNext();
				// An empty pipe layer returns here, before the domain table is opened.
				Feature pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				if (pFeature == null)
				{
					return;
				}
									
				HnRecord oRecDM = new HnRecord();
				ArcGIS.Core.Data.RowCursor pCursor = null;
				// Open the domain link table
				if (bDomain)
				{
					oTableDM = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink, -999, -999);
					if (oTableDM == null)
					{
						return;
					}
					if (oTableDM.BlankRecord(oRecDM) == false)
					{
						return;
					}
				}
									
				while (pFeature != null)
				{
					// Field 2 holds the label used both to exclude the pipe itself from its own
					// search and as the reported element ID. Single quotes are doubled to keep the
					// value a valid SQL literal.
					string oIndex = Convert.ToString(pFeature[2]);
					string sWhere = "MOID<>'" + oIndex.Replace("'", "''") + "'";
					// Finds other pipes whose geometry lies within this pipe's geometry. Two
					// identical pipes are each within the other, so both end up reported, once
					// from each side.
					pCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClasss, pFeature.GetShape(), ArcGIS.Core.Data.SpatialRelationship.Within, false, sWhere);
					if (pCursor != null)
					{
						pCursor.MoveNext();
						Feature oFeature = pCursor.Current as Feature;
						while (oFeature != null)
						{
							// Convert.ToString gives an empty string for null or DBNull, and such
							// features are skipped.
							string sLabel = Convert.ToString(oFeature[2]);
							if (sLabel.Length > 0)
							{
								// A pipe found inside several others is reported and inserted once
								// per container, so duplicates are possible.
								ShowValidateMsgEx(sRuleID,  nWarningLevel, "Pipe", sLabel, "", sMsg);
								if (bDomain)
								{
									// The same blank record is reused for every insert; only field
									// 1 is overwritten with the label before each InsertRecEx.
									oRecDM.Item(1).Value = sLabel;
									CHaXDBSrv.Instance.InsertRecEx(sLabel, oRecDM, oTableDM);
								}
							}
							pCursor.MoveNext();
							oFeature = pCursor.Current as Feature;
						}
						pCursor = null;
					}

					pFeatureCursor.MoveNext();
					pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				}
				
				pFeatureCursor.Dispose();
				
				return;
			}
			catch
			{
				// Any exception ends the scan silently; messages already added stay in the list.
				return;
			}
			finally
			{
				if (oTableDM != null)
				{
					oTableDM.Reset();
				}
			}
		}

		// To locate nodes in a proximity distance range
		public async static Task LocateProximityNodes(double rDistance, string sRuleID, int nWarningLevel, string sMsg, bool bDomain)
		{
			// Same scan pattern as LocateIdenticalPipes, but over the junction layer with a
			// distance search, writing to the node domain table.
			XDBTable oTableDM = null;
			
			try
			{
				ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
				{
					return;
				}
					// open the junction table
				FeatureClass pFeatureClasss =  await CHaLayerSrv.GetFeatureClass((CHaModelSrv.Instance.GetLayerByElmType(pMap, 0, "") as ArcGIS.Desktop.Mapping.FeatureLayer));
				ArcGIS.Core.Data.RowCursor pFeatureCursor = pFeatureClasss.Search(null, false);
				pFeatureCursor.MoveNext();
				Feature pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				if (null == pFeature)
				{
					return;
				}
				HnRecord oRecDM = new HnRecord();
				
				// Open the domain link table
				if (bDomain)
				{
					oTableDM = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMNode, -999, -999);
					if (oTableDM == null)
					{
						return;
					}
					if (oTableDM.BlankRecord(oRecDM) == false)
					{
						return;
					}
				}

				while (pFeature != null)
				{
					string oIndex = Convert.ToString(pFeature[2]);
					string sWhere = "MOID<>'" + oIndex.Replace("'", "''") + "'";
					
					// Returns other junctions within rDistance of this one. A close pair therefore
					// produces two messages, one for each junction.
					ArcGIS.Core.Data.RowCursor pCursor = await CHaMapSelection.WithinDistanceFeatures(pFeatureClasss, pFeature.GetShape(), rDistance, false, sWhere);
					if (pCursor != null)
					{
						pCursor.MoveNext();
						Feature oFeature = pCursor.Current as Feature;
						while (oFeature != null)
						{
							string sLabel = Convert.ToString(oFeature[2]);
							if (sLabel.Length > 0)
							{
								ShowValidateMsgEx(sRuleID,  nWarningLevel, "Junction", sLabel, "", sMsg);
								if (bDomain)
								{
									oRecDM.Item(1).Value = sLabel;
									CHaXDBSrv.Instance.InsertRecEx(sLabel, oRecDM, oTableDM);
								}
							}
							pCursor.MoveNext();
							oFeature = pCursor.Current as Feature;
						}

						// Release the cursor
						pCursor.Dispose();
					}
					
					pFeatureCursor.MoveNext();
					pFeature = pFeatureCursor.Current as Feature;
				}

				// Release the cursor
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
				return;
			}
			catch
			{
				return;
			}
			finally
			{
				if (oTableDM != null)
				{
					oTableDM.Reset();
				}
			}
		}

		// To locate pipes with crossings
		public static async Task LocateCrossingPipes(string sRuleID, int nWarningLevel, string sMsg, bool bDomain)
		{
			// Pipe-crossing check; the outer cursor is declared outside the try so the finally
			// block can dispose it on every exit.
			XDBTable oTableDM = null;

			ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
			
			try
			{
				ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
				{
					return;
				}
					// Open pipe table
				FeatureClass pFeatureClasss =  await CHaLayerSrv.GetFeatureClass((CHaModelSrv.Instance.GetLayerByElmType(pMap, 5, "") as ArcGIS.Desktop.Mapping.FeatureLayer));
				pFeatureCursor = pFeatureClasss.Search(null, false);
				pFeatureCursor.MoveNext();
				Feature pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				if (pFeature == null)
				{
					return;
				}
					
				HnRecord oRecDM = new HnRecord();
				
				// open the domain link table
				if (bDomain)
				{
					oTableDM = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink, -999, -999);
					if (oTableDM == null)
					{
						return;
					}
					if (oTableDM.BlankRecord(oRecDM) == false)
					{
						return;
					}
				}
					
				while (pFeature != null)
				{
					string oIndex = Convert.ToString(pFeature[2]);
					string sWhere = "MOID<>'" + oIndex.Replace("'", "''") + "'";
					// Crosses selects other pipes whose lines cross this pipe. A crossing pair is
					// found from both sides, so each pipe in the pair is reported.
					ArcGIS.Core.Data.RowCursor pCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClasss, pFeature.GetShape(), ArcGIS.Core.Data.SpatialRelationship.Crosses, false, sWhere);
					if (pCursor != null)
					{
						pCursor.MoveNext();
						Feature oFeature = pCursor.Current as Feature;
						while (oFeature != null)
						{
							string sLabel = Convert.ToString(oFeature[2]);
							if (sLabel.Length > 0)
							{
								ShowValidateMsgEx(sRuleID,  nWarningLevel, "Pipe", sLabel, "", sMsg);
								if (bDomain)
								{
									oRecDM.Item(1).Value = sLabel;
									CHaXDBSrv.Instance.InsertRecEx(sLabel, oRecDM, oTableDM);
								}
							}
							pCursor.MoveNext();
							oFeature = pCursor.Current as Feature;
						}
					}
					pFeatureCursor.MoveNext();
					pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				}
				
				return;
			}
			catch
			{
				return;
			}
			finally
			{
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
				if (oTableDM != null)
				{
					oTableDM.Reset();
				}
			}
		}

		// To locate split junctions to pipes
		public static async Task LocateSplitJunctions(double rDistance, string sRuleID, int nWarningLevel, string sMsg, bool bDomain)
		{
			// Reports junctions lying within rDistance of a pipe other than that pipe's own end
			// nodes. oTableDM is the node domain table because the reported items are junctions.
			XDBTable oTableDM = null;
			XDBTable oTableLink = null;

			try
			{
				ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
				{
					return;
				}
					// Open pipe table
				FeatureClass pFeatureClasss =  await CHaLayerSrv.GetFeatureClass((CHaModelSrv.Instance.GetLayerByElmType(pMap, 5, "") as ArcGIS.Desktop.Mapping.FeatureLayer));
				ArcGIS.Core.Data.RowCursor pFeatureCursor = pFeatureClasss.Search(null, false);
				pFeatureCursor.MoveNext();
				Feature pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				if (pFeature == null)
				{
					return;
				}
					
					// Open junction table
				FeatureClass pCloseFeatureClasss = await CHaLayerSrv.GetFeatureClass((CHaModelSrv.Instance.GetLayerByElmType(pMap, 0, "") as ArcGIS.Desktop.Mapping.FeatureLayer));
				HnRecord oRecDM = new HnRecord();
				if (bDomain)
				{
						//Open the domain link table
					oTableDM = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMNode, -999, -999);
					if (oTableDM == null)
					{
						return;
					}
					if (oTableDM.BlankRecord(oRecDM) == false)
					{
						return;
					}
				}
					
				int nFromFld = 0;
				int nToFld = 0;
				string sFromID = "";
				string sToID = "";
				oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
				nFromFld = oTableLink.FindField("FROM");
				nToFld = oTableLink.FindField("TO");
				// A field index below 1 is treated as not found, and the check returns without
				// scanning.
				if ((nFromFld < 1) || (nToFld < 1))
				{
					return;
				}
				HnField oFld = new HnField();
				while (pFeature != null)
				{
					string sLabel = Convert.ToString(pFeature[2]);
					string sWhere = "";
					
					// The pipe label is looked up in the link table to read its FROM and TO node
					// IDs, which are then excluded from the search.
					if (oTableLink.RecSeek(sLabel, 1))
					{
						if (oTableLink.FetchField(nFromFld, oFld, false))
						{
							sFromID = CHaStrHandle.StrTrim(oFld.Value);
						}
						if (oTableLink.FetchField(nToFld, oFld, false))
						{
							sToID = CHaStrHandle.StrTrim(oFld.Value);
						}
						// When the pipe has no link record, sWhere stays empty and every nearby
						// junction is reported, including its end nodes.
						sWhere = "MOID<>'" + sFromID.Replace("'", "''") + "' and MOID<>'" + sToID.Replace("'", "''") + "'";
					}

					// Distance search from the pipe geometry into the junction feature class.
					ArcGIS.Core.Data.RowCursor pCursor = await CHaMapSelection.WithinDistanceFeatures(pCloseFeatureClasss, pFeature.GetShape(), rDistance, false, sWhere);
					if (pCursor != null)
					{
						pCursor.MoveNext();
						Feature oFeature = pCursor.Current as Feature;
						while (oFeature != null)
						{
							string sJunLabel = Convert.ToString(oFeature[2]);
							if (sJunLabel.Length > 0)
							{
								ShowValidateMsgEx(sRuleID,  nWarningLevel, "Junction", sJunLabel, "", sMsg);
								if (bDomain)
								{
									oRecDM.Item(1).Value = sJunLabel;
									CHaXDBSrv.Instance.InsertRecEx(sJunLabel, oRecDM, oTableDM);
								}
							}
							pCursor.MoveNext();
							oFeature = pCursor.Current as Feature;
						}
						
						// Release the cursor
						if (pCursor != null)
						{
							pCursor.Dispose();
						}
					}
					pFeatureCursor.MoveNext();
					pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				}
				// Release the cursor
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
					
			}
			catch
			{
			}
			finally
			{
				if (oTableDM != null)
				{
					oTableDM.Reset();
				}
				if (oTableLink != null)
				{
					oTableLink.Reset();
				}
			}
		}

		// To locate the shorter or longer pipes
		public static void LocateShortPipes(string sRuleID, int nWarningLevel, string sMsg, bool bMutiple, double rMin, double rMax, bool bDomain)
		{
			// Runs synchronously, so .Result below blocks the calling thread until the feature
			// class is loaded. There is no catch, so exceptions reach the caller after the finally
			// block resets the tables and disposes the cursor.
			XDBTable oTableLink = null;
			XDBTable oTableLen = null;
			XDBTable oTableNodes = null;
			
			ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}
				// Open pipe table
			FeatureClass pFeatureClasss = CHaLayerSrv.GetFeatureClass((CHaModelSrv.Instance.GetLayerByElmType(pMap, 5, "") as ArcGIS.Desktop.Mapping.FeatureLayer)).Result;
			ArcGIS.Core.Data.RowCursor pFeatureCursor = pFeatureClasss.Search(null, false);
			pFeatureCursor.MoveNext();
			Feature pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
			if (pFeature == null)
			{
				return;
			}
				
			XDBTable oTableDM = null;
			HnRecord oRecDM = new HnRecord();

			try
			{
				// Open the domain link table
				if (bDomain)
				{
					oTableDM = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink, -999, -999);
					if (oTableDM == null)
					{
						return;
					}
					if (oTableDM.BlankRecord(oRecDM) == false)
					{
						return;
					}
				}

				// Each table is opened only after the previous table and its fields were found; a
				// missing table or field ends the method with no messages.
				oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
				if (oTableLink != null)
				{
					int nFirNodeFld = oTableLink.FindField("FROM");
					int nSecNodeFld = oTableLink.FindField("TO");
					if ((nFirNodeFld >= 1) && (nSecNodeFld >= 1))
					{
						oTableLen = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipeHyd, -999, -999);
						if (oTableLen != null)
						{
							int nLenFld = oTableLen.FindField("LENGTH");
							if (nLenFld >= 1)
							{
								oTableNodes = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode, -999, -999);
								if (oTableNodes != null)
								{
									int nNodeXFld = oTableNodes.FindField("X");
									int nNodeYFld = oTableNodes.FindField("Y");
									if ((nNodeXFld >= 1) && (nNodeYFld >= 1))
									{
										string oIndex;
										string sFirIndex;
										string sSecIndex;
										HnField oFld = new HnField();
										double lLen;
										double rRealLen;
										MapPoint pFirPoint = null;
										MapPoint pSecPoint = null;
										while (pFeature != null)
										{
											oIndex = Convert.ToString(pFeature[2]);
											// bFind chains the lookups: length row, link row, FROM
											// node, TO node. The first failure skips this pipe and
											// moves to the next feature.
											bool bFind = oTableLen.RecSeek(oIndex, 1);
											if (bFind)
											{
												if (oTableLen.FetchField(nLenFld, oFld, false))
												{
													lLen = Convert.ToDouble(oFld.Value);
												}
											}
											if (bFind)
											{
												bFind = oTableLink.RecSeek(oIndex, 1);
											}
											if (bFind)
											{
												bFind = oTableLink.FetchField(nFirNodeFld, oFld, false);
											}
											if (bFind)
											{
												sFirIndex = CHaStrHandle.StrTrim(oFld.Value);
												// Node X/Y come from the node table, not from the
												// pipe geometry, so the endpoints used are the nodes
												// recorded in the link table.
												bFind = oTableNodes.RecSeek(sFirIndex, 1);
												if (bFind)
												{
													oTableNodes.FetchField(nNodeXFld, oFld, false);
													double x = Convert.ToDouble(oFld.Value);
													oTableNodes.FetchField(nNodeYFld, oFld, false);
													double y = Convert.ToDouble(oFld.Value);
													pFirPoint = MapPointBuilderEx.CreateMapPoint(x, y, null);
												}
											}
											if (bFind)
											{
												bFind = oTableLink.FetchField(nSecNodeFld, oFld, false);
											}
											if (bFind)
											{
												sSecIndex = CHaStrHandle.StrTrim(oFld.Value);
												bFind = oTableNodes.RecSeek(sSecIndex, 1);
												if (bFind)
												{
													oTableNodes.FetchField(nNodeXFld, oFld, false);
													double x = Convert.ToDouble(oFld.Value);
													oTableNodes.FetchField(nNodeYFld, oFld, false);
													double y = Convert.ToDouble(oFld.Value);
													pSecPoint = MapPointBuilderEx.CreateMapPoint(x, y, null);
												}
											}
											if (bFind)
											{
												// lLen is the drawn polyline length here; rRealLen
												// is the straight distance between the two end
												// nodes.
												lLen = CHaGeometry.GetLineLen((Polyline)pFeature.GetShape());
												rRealLen = CHaCommonMapUtl.GetDistance(pFirPoint, pSecPoint, true);
												if (bMutiple)
												{
													// In multiple mode the bounds are factors. With
													// rRealLen 100, rMin 0.9 and rMax 1.5, a pipe
													// shorter than 90 or longer than 150 is flagged.
													if (lLen < rRealLen * rMin || lLen > rRealLen * rMax)
													{
														ShowValidateMsgEx(sRuleID,  nWarningLevel, "Pipe", oIndex, "LENGTH", sMsg);
														if (bDomain)
														{
															oRecDM.Item(1).Value = oIndex;
															CHaXDBSrv.Instance.InsertRecEx(oIndex, oRecDM, oTableDM);
														}
													}
												}
												else
												{
													// Otherwise the bounds are offsets. With rRealLen
													// 100, rMin 5 and rMax 20, a pipe shorter than 95 or
													// longer than 120 is flagged.
													if (lLen < rRealLen - rMin || lLen > rRealLen + rMax)
													{
														ShowValidateMsgEx(sRuleID,  nWarningLevel, "Pipe", oIndex, "LENGTH", sMsg);
														if (bDomain)
														{
															oRecDM.Item(1).Value = oIndex;
															CHaXDBSrv.Instance.InsertRecEx(oIndex, oRecDM, oTableDM);
														}
													}
												}
											}
											pFeatureCursor.MoveNext();
											pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
										}
											
									}
								}
							}
						}
					}
				}
			}
			finally
			{
				if (oTableDM != null)
				{
					oTableDM.Reset();
				}
				oTableDM = null;
				if (oTableLink != null)
				{
					oTableLink.Reset();
				}
				oTableLink = null;
				if (oTableLen != null)
				{
					oTableLen.Reset();
				}
				oTableLen = null;
				if (oTableNodes != null)
				{
					oTableNodes.Reset();
				}
				oTableNodes = null;
				// Release the cursor
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
			}
		}

		// Save review messages
		public static void SaveValidateResult()
		{
			// Opens the review warning table and prepares a blank record from it.
			XDBTable oTable = null;
			try
			{
				oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoMRWarn, -999, -999);
				if (oTable == null)
				{
					return;
				}
				// Zap is called before the list view is checked, so it runs even when there are no
				// messages to save.
				oTable.Zap(1, 0);
					
				System.Windows.Controls.ListView pLView = (ListView)CMsgSrv.Instance.MsgListView;
				if (pLView == null)
				{
					return;
				}
				if (pLView.Items.Count < 1)
				{
					return;
				}

			HnRecord oRecDM = new HnRecord();
			if (oTable.BlankRecord(oRecDM) == false)
			{
				return;
			}
			}
			catch
			{
			}
				
			if (oTable != null)
			{
				oTable.Reset();
			}
			oTable = null;
		}

		// Read review messages
		public static void ReadValidateResult()
		{
			// Walks the review warning table from its first record; an empty or missing table
			// returns at once.
			XDBTable oTable = null;
			
			try
			{
				System.Windows.Controls.ListView pLView = (ListView)CMsgSrv.Instance.MsgListView;
				if (pLView == null)
				{
					return;
				}
					
				oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoMRWarn, -999, -999);
				if (oTable == null)
				{
					return;
				}
				if (oTable.RecTop(1) == false)
				{
					return;
				}
				HnRecord oRecDM = new HnRecord();
				do
				{
					// Each record is fetched into the same HnRecord, and its fields are read into
					// locals inside the loop.
					if (oTable.FetchRecord(oRecDM, true))
					{
						int nType = oRecDM.Item(3).ToInt32;
						string sID = CHaStrHandle.StrTrim(oRecDM.Item(1).Value);
					}
				}
				while (oTable.RecSkip(1, 1));
				return;
			}
			catch
			{
				return;
			}
			finally
			{
				if (oTable != null)
				{
					oTable.Reset();
				}
			}
		}

		// To open review manager
		public static void ReviewManager(int nReviewType, CHaMapSettings oMapSettings)
		{
			// The handler is removed before it is added, so repeated calls leave exactly one
			// subscription; removing a handler that is not attached does nothing.
			System.Windows.Controls.ListView pLView = (ListView)CMsgSrv.Instance.MsgListView;
			// Just make sure do not duplicate the event assignment
			pLView.MouseDoubleClick -= Item_MouseDoubleClick;

			frmReviewManager oReviewManager = new frmReviewManager();
			// if there is no valid project then show the model maintenance manager
			if (oReviewManager.Init(nReviewType, oMapSettings) == false)
			{
				return;
			}

			pLView.MouseDoubleClick += Item_MouseDoubleClick;
			// Show the model review manager
			oReviewManager.ShowDialog();
		}
	}
}
