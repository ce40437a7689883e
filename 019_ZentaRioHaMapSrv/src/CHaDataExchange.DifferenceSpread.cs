/*
 * Builds and fills a grid that compares mapped database field values with the values of a GIS row,
 * and reports GIS exchange usage events. SetFieldMappingSpdHeader lays out the columns: column 0
 * holds the ID, then either one column per mapping or a pair of columns per mapping (database
 * value, then GIS value). UpdateDifferenceSpd fills one row of that layout. It reads each mapped
 * GIS field, compares it through DBFieldValueChanged with the record that the mapping's table name
 * selects, and colours changed GIS cells red. GetMapFieldType picks each column's cell type from
 * the database field type, and WriteGainsightGISExchangeEvent turns an exchange record's coded
 * settings into labels for a tracking event.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Editing.Attributes;
using ArcGIS.Desktop.Editing.Events;
using ArcGIS.Desktop.Framework.Events;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.UndoRedo;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaServices;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Xml.Serialization;
using Newtonsoft.Json;
using ZentaRio.HaMapSrv.Properties;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Internal.Mapping.EditOperations;
using ArcGIS.Desktop.Editing.Templates;
using static Obvebex.Common.CHaMsgInfo;
using GainsightPX;
using XDBFieldType = Obvebex.DataAccess.DBConst.XDBFieldType;

namespace ZentaRio.HaMapSrv

{
   internal sealed partial class CHaDataExchange : CHaDataExchangeBase, IHaDataExchange

   {

      #region Methods

      /// <summary>
      /// Sets up grid behaviour and column headers for oMapList, with GIS names taken from oGISList
      /// at the same 1-based position. With bIncludeGISField, mapping i uses columns 2i-1
      /// (database) and 2i (GIS); without it, mapping i uses column i. For example, 3 mappings with
      /// GIS fields give 7 columns: ID in 0, database fields in 1, 3 and 5, GIS fields in 2, 4 and
      /// 6. It always returns true.
      /// </summary>
      private bool SetFieldMappingSpdHeader(FpSpread spd, HnStrList oMapList, HnStrList oGISList, ref HnRecord oGeoRec, ref HnRecord oInfoRec, ref HnRecord oHydOrec, bool bIncludeGISField)

      {
         int nFldIndex;

         // Decimal places for double columns come from a system-wide setting, so all double
         // columns share one precision.
         int nDecDigits = Convert.ToInt32(HxDll.Hx_GetSysLong(Convert.ToInt32(GlobalEnum.EMSystemVarType.emSysLong_SysDecDigits)));

         var spdActiveSheet = spd;
         // Tab and Shift+Tab move across columns and wrap onto the next or previous row, instead
         // of leaving the grid.
         spdActiveSheet.GetInputMap(InputMapMode.WhenFocused).Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextColumnWrap);
         spdActiveSheet.GetInputMap(InputMapMode.WhenFocused).Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);
         spdActiveSheet.GetInputMap(InputMapMode.WhenFocused).Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);
         spdActiveSheet.EditModeReplace = true;
         spdActiveSheet.EditModePermanent = true;
         spdActiveSheet.ButtonDrawMode = ButtonDrawModes.CurrentCell;

         spdActiveSheet.ActiveSheet.Protect = false;
         // Edit-mode flags are set above, but the sheet is read-only, so cells are for viewing
         // only.
         spdActiveSheet.ActiveSheet.OperationMode = OperationMode.ReadOnly;
         spdActiveSheet.ActiveSheet.ColumnHeader.Rows[0].Height = spdActiveSheet.ActiveSheet.ColumnHeader.Rows[0].GetPreferredHeight();
         spdActiveSheet.ActiveSheet.AlternatingRows.Count = 2;
         spdActiveSheet.ActiveSheet.AlternatingRows[1].BackColor = System.Drawing.Color.LightBlue;
         spdActiveSheet.ActiveSheet.AlternatingRows[1].ForeColor = System.Drawing.Color.Black;
         spdActiveSheet.ActiveSheet.AlternatingRows[0].BackColor = System.Drawing.Color.White;
         spdActiveSheet.ActiveSheet.AlternatingRows[0].ForeColor = System.Drawing.Color.Black;
         spdActiveSheet.ActiveSheet.GrayAreaBackColor = System.Drawing.Color.LightGray;

         // Two frozen columns keep the ID and the first mapped column visible while the rest
         // scroll.
         spdActiveSheet.ActiveSheet.FrozenColumnCount = 2;

         spdActiveSheet.ActiveSheet.ColumnHeader.Cells[0, 0].Text = "ID";

         int nFldCount = 1;
         if (bIncludeGISField)
         {
            nFldCount = 2;
         }

         // One column per mapping, or two when GIS fields are included, plus the ID column.
         spdActiveSheet.ActiveSheet.ColumnCount = oMapList.Count * nFldCount + 1;

         int i;
         var loopTo = oMapList.Count;
         for (i = 1; i <= loopTo; i++)
         {
            if (bIncludeGISField)
            {
               // Worked through: with two fields per mapping, mapping 1 lands in column 1 and
               // mapping 2 in column 3; the GIS partner of each is the next column.
               nFldIndex = i * nFldCount - 1;
            }
            else
            {
               nFldIndex = i;
            }

            int nRow = 0;
            spdActiveSheet.ActiveSheet.ColumnHeader.Cells[nRow, nFldIndex].Text = oMapList.Item(i).Str;

            // Returns -1 when no record has the field. No case matches -1, so the column keeps its
            // default cell type.
            var nFldType = (XDBFieldType)GetMapFieldType(oMapList.Item(i).Str, oGeoRec, oInfoRec, oHydOrec);
            switch (nFldType)
            {
               case XDBFieldType.emXDBDouble:
                  {
                     var cb = new NumberCellType();
                     cb.DecimalPlaces = nDecDigits;
                     spdActiveSheet.ActiveSheet.Columns[nFldIndex].CellType = cb;
                     break;
                  }

               case XDBFieldType.emXDBLong:
                  {
                     NumberCellType cb = new NumberCellType();
                     cb.DecimalPlaces = 0;
                     spdActiveSheet.ActiveSheet.Columns[nFldIndex].CellType = cb;
                     break;
                  }

               case XDBFieldType.emXDBBoolean:
                  {
                     ComboBoxCellType cb = new ComboBoxCellType();
                     // These Yes/No items match the strings UpdateDifferenceSpd writes for boolean
                     // values.
                     cb.Items = new[] { "Yes", "No" };
                     spdActiveSheet.ActiveSheet.Columns[nFldIndex].CellType = cb;
                     break;
                  }
            }

            if (bIncludeGISField)
            {
               nFldIndex = i * nFldCount;
               nRow = 0;
               spdActiveSheet.ActiveSheet.ColumnHeader.Cells[nRow, nFldIndex].Text = oGISList.Item(i).Str;

               // The GIS column takes its type from the mapped database field, so both columns of
               // a pair format alike.
               nFldType = (XDBFieldType)GetMapFieldType(oMapList.Item(i).Str, oGeoRec, oInfoRec, oHydOrec);
               switch (nFldType)
               {
                  case XDBFieldType.emXDBDouble:
                     {
                        var cb = new NumberCellType();
                        cb.DecimalPlaces = nDecDigits;
                        spdActiveSheet.ActiveSheet.Columns[nFldIndex].CellType = cb;
                        break;
                     }

                  case XDBFieldType.emXDBLong:
                     {
                        NumberCellType cb = new NumberCellType();
                        cb.DecimalPlaces = 0;
                        spdActiveSheet.ActiveSheet.Columns[nFldIndex].CellType = cb;
                        break;
                     }

                  case XDBFieldType.emXDBBoolean:
                     {
                        ComboBoxCellType cb = new ComboBoxCellType();
                        cb.Items = new[] { "Yes", "No" };
                        spdActiveSheet.ActiveSheet.Columns[nFldIndex].CellType = cb;
                        break;
                     }
               }
            }
         }

         return true;
      }

      /// <summary>
      /// Reads every mapped field of pRow and, if bUpdateSpd, writes them into grid row nCurrentRow
      /// using the column layout that SetFieldMappingSpdHeader builds. With bCheckDifference, each
      /// GIS value is compared with the database record for its table. The old value goes in column
      /// 2i-1 and the GIS value in column 2i, in red when they differ. Without it, only the GIS
      /// value is written, in column i. Returns (success, any value changed); any exception ends
      /// the loop and returns success false, with the changed flag as it stood.
      /// </summary>
      public async Task<Tuple<bool, bool>> UpdateDifferenceSpd(string sID,
                                                               ArcGIS.Core.Data.Row pRow,
                                                               HnStrList oMapList,
                                                               HnStrList oGISList,
                                                               XDBTable oGeoTable,
                                                               XDBTable oInfoTable,
                                                               XDBTable oHydTable,
                                                               HnRecord oGeoRec,
                                                               HnRecord oInfoRec,
                                                               HnRecord oHydRec,
                                                               bool bUpdateSpd,
                                                               FpSpread spd,
                                                               int nCurrentRow,
                                                               bool bCheckDifference)

      {
         int nGISFld;

         bool bSuccess = false;
         bool bValueChanged = false;
         int nRow = nCurrentRow;
         try
         {
            CHaStrHandle oStr = new CHaStrHandle();

            // map to GIS
            nGISFld = -1;
            int nCount = oMapList.Count;
            bool bDataChanged = false;
            string sTableName;
            if (bUpdateSpd)
            {
               var spdActiveSheet = spd;
               // Column 0 holds the element ID, matching the "ID" header.
               spdActiveSheet.ActiveSheet.Cells[nRow, 0].Text = sID;
            }

            object vaOldValue = null;
            XDBFieldType valueType = XDBFieldType.emXDBLong;
            if (nCount > 0)
            {
               short i = 1;
               // Mapping lists are 1-based, so i runs from 1 to the count inclusive.
               while (i <= nCount)
               {

                  string sMap = oMapList.Item(Convert.ToInt32(i)).Str;
                  // The table name is the first token before "-", upper-cased. The database field
                  // name is whatever follows the first ">".
                  sTableName = oStr.GetFirstToken(sMap, "-").ToUpper();
                  string sMapField = oStr.AfterFirstToken(sMap, ">");

                  string sGISField = oGISList.Item(Convert.ToInt32(i)).Str;

                  object vaValue = "";
                  // FindField runs on the ArcGIS worker thread via QueuedTask; it yields -1 when
                  // the GIS row lacks the field.
                  await QueuedTask.Run(() =>
                  {
                     nGISFld = Convert.ToInt32(pRow.FindField(sGISField));
                  });
                  if (nGISFld >= 0)
                  {
                     // A missing field or a DBNull value leaves vaValue as an empty string, which
                     // DBFieldValueChanged treats as "no GIS value".
                     if (!Convert.IsDBNull(pRow[nGISFld]))
                     {
                        vaValue = pRow[nGISFld];
                     }
                  }

                  if (bCheckDifference)
                  {
                     // The table name chooses which record to compare: geometry tables use
                     // oGeoRec, element tables use oInfoRec, and hydraulic tables use oHydRec.
                     if (sTableName == "NODE" ||
                         sTableName == "LINK")
                     {
                        // vaValue is passed by reference and comes back converted to the database
                        // field's type, for example a bool or a double.
                        bDataChanged = DBFieldValueChanged(oGeoRec, sMapField, ref vaValue, out vaOldValue, out valueType);
                     }
                     else if (sTableName == "JUNCTION" ||
                              sTableName == "TANK" ||
                              sTableName == "RES" ||
                              sTableName == "PIPE" ||
                              sTableName == "PUMP" ||
                              sTableName == "VALVE")
                     {
                        bDataChanged = DBFieldValueChanged(oInfoRec, sMapField, ref vaValue, out vaOldValue, out valueType);
                     }
                     else if (sTableName == "DEMAND" ||
                              sTableName == "TANKHYD" ||
                              sTableName == "RESHYD" ||
                              sTableName == "PIPEHYD" ||
                              sTableName == "PUMPHYD" ||
                              sTableName == "VALVEHYD")
                     {
                        bDataChanged = DBFieldValueChanged(oHydRec, sMapField, ref vaValue, out vaOldValue, out valueType);
                     }
                     if (bDataChanged)
                     {
                        bValueChanged = true;
                     }
                     if (bUpdateSpd)
                     {
                        var spdActiveSheet = spd;
                        // Each mapping owns a pair of columns: for i = 2, the old value goes to
                        // column 3 and the GIS value to column 4.
                        int nCol = i * 2 - 1;
                        // Booleans are shown as "Yes"/"No" on both sides, so the pair displays the
                        // same way as the combo box cells.
                        if (valueType == XDBFieldType.emXDBBoolean)
                        {
                           if (vaOldValue != null)
                           {
                              if ((bool)vaOldValue)
                              {
                                 vaOldValue = "Yes";
                              }
                              else
                              {
                                 vaOldValue = "No";
                              }
                           }

                           if (vaValue is bool)
                           {
                              if ((bool)vaValue)
                              {
                                 vaValue = "Yes";
                              }
                              else
                              {
                                 vaValue = "No";
                              }
                           }
                        }

                        spdActiveSheet.ActiveSheet.Cells[nRow, nCol].Value = CHaStrHandle.StrTrim(vaOldValue);
                        nCol = i * 2;
                        spdActiveSheet.ActiveSheet.Cells[nRow, nCol].Value = CHaStrHandle.StrTrim(vaValue);
                        if (bDataChanged)
                        {
                           spdActiveSheet.ActiveSheet.Cells[nRow, nCol].ForeColor = System.Drawing.Color.Red;
                        }
                     }
                  }
                  else
                  {
                     if (bUpdateSpd)
                     {
                        var spdActiveSheet = spd;
                        // The single-column layout puts mapping i in column i, which matches the
                        // header built without GIS fields.
                        spdActiveSheet.ActiveSheet.Cells[nRow, Convert.ToInt32(i)].Value = CHaStrHandle.StrTrim(vaValue);
                     }
                  }
                  i += 1;
               }
            }

            bSuccess = true;
         }
         catch
         {
         }

         return new Tuple<bool, bool>(bSuccess, bValueChanged);

      }


      /// <summary>
      /// Finds the database type of a mapped field by its name after "&gt;". It searches the info,
      /// hydraulic and geometry records in that order, whatever table the mapping names, and the
      /// first record that has the field wins. A FindField result above zero counts as found.
      /// Returns -1 when no record has the field.
      /// </summary>
      private int GetMapFieldType(string sField,
                                  HnRecord oGeoRec,
                                  HnRecord oInfoRec,
                                  HnRecord oHydOrec)
      {

         int nFldType = -1;

          sField = new CHaStrHandle().AfterFirstToken(sField, ">");

         /*
            Look for matching field name in all tables
            regardless of which table the mapping is
            allocated to.
         */
         short nFld = Convert.ToInt16(oInfoRec.FindField(sField));
         if (nFld > 0)
         {
            nFldType = System.Convert.ToInt32(oInfoRec.Item(nFld).m_nType);
            return nFldType;
         }

         nFld = Convert.ToInt16(oHydOrec.FindField(sField));
         if (nFld > 0)
         {
            nFldType = System.Convert.ToInt32(oHydOrec.Item(nFld).m_nType);
            return nFldType;
         }

         nFld = Convert.ToInt16(oGeoRec.FindField(sField));
         if (nFld > 0)
         {
            nFldType = System.Convert.ToInt32(oGeoRec.Item(nFld).m_nType);
            return nFldType;
         }

         return nFldType;

      }

      /// <summary>
      /// Compares a GIS value with field sField of oRec and reports whether they differ. It also
      /// returns the stored database value and the type used for the comparison. When the GIS value
      /// is non-empty, it is converted to the field's type, compared, and written back into vaValue
      /// in that type. A null record or a missing field returns false with vaOldValue null and
      /// valueType XDBFieldTypNone.
      /// </summary>
      private bool DBFieldValueChanged(HnRecord oRec,
                                       string sField,
                                       ref object vaValue,
                                       out object vaOldValue,
                                       out XDBFieldType valueType)

      {
         bool bValueChanged = false;
         vaOldValue = null;
         valueType = XDBFieldType.XDBFieldTypNone;
         if (oRec == null)
         {
            return bValueChanged;
         }
         try
         {
            short nFld;
            CHaStrHandle oStr = new CHaStrHandle();
               
               nFld = Convert.ToInt16(oRec.FindField(sField));
               if (nFld > 0)
               {
               vaOldValue = oRec.Item(nFld).Value;
               // A non-empty GIS value is converted to the database field's type before comparing;
               // an empty one takes the branch below.
               if (vaValue.ToString().Length > 0)
                  {
                     if (oRec.Item(nFld).m_nType == XDBFieldType.emXDBBoolean)
                     {
                        // Convert.ToBoolean accepts "True"/"False" text or a bool. Other text such
                        // as "1" throws FormatException, which the catch below swallows, so the
                        // result is false.
                        bool bValue = Convert.ToBoolean(vaValue);
                        if (oRec.Item(nFld).ToBool != bValue)
                        {
                           bValueChanged = true;
                        }

                        vaValue = bValue;
                        valueType = XDBFieldType.emXDBBoolean;
                     }
                     else if (oRec.Item(nFld).m_nType == XDBFieldType.emXDBDouble)
                     {
                        // Doubles are compared with exact equality after conversion, so any
                        // difference in the converted value counts as a change.
                        var dValue = oStr.Str2Dbl(vaValue.ToString());
                        if ((oRec.Item(nFld).ToDouble) != dValue)
                        {
                           bValueChanged = true;
                        }

                        vaValue = dValue;
                        valueType = XDBFieldType.emXDBDouble;
                     }
                     else if (oRec.Item(nFld).m_nType == XDBFieldType.emXDBLong)
                     {
                        int lValue;

                        // For YR_INST, a DateTime from GIS contributes only its Year, so it can be
                        // compared with an integer year stored in the database.
                        if (sField == "YR_INST" && vaValue.GetType() == typeof(DateTime))
                        {
                           lValue = ((DateTime)vaValue).Year;
                        }
                        else
                        {
                           lValue = oStr.Str2Lng(vaValue.ToString());
                        }
                        if (oRec.Item(nFld).ToInt32 != lValue)
                        {
                           bValueChanged = true;
                        }

                        vaValue = lValue;
                        valueType = XDBFieldType.emXDBLong;
                     }
                     else
                     {
                        string sValue = vaValue.ToString().Trim();

                        // Strings are compared after trimming both sides, so leading or trailing
                        // spaces alone never count as a change.
                        if (Microsoft.VisualBasic.Strings.Trim((string)oRec.Item(nFld).Value) != vaValue.ToString().Trim())
                        {
                           bValueChanged = true;
                        }

                        vaValue = sValue;
                        valueType = XDBFieldType.emXDBString;
                     }
                  }
                  else if (oRec.Item(nFld).m_bBlank == false)
                  {
                     if (oRec.Item(nFld).m_nType == XDBFieldType.emXDBBoolean)
                     {
                        if (oRec.Item(nFld).ToBool)
                        {
                           bValueChanged = true;
                        }
                        valueType = XDBFieldType.emXDBBoolean;
                     }
                     else if (oRec.Item(nFld).m_nType == XDBFieldType.emXDBDouble)
                     {
                        if (oRec.Item(nFld).ToDouble != 0d)
                        {
                           bValueChanged = true;
                        }
                        valueType = XDBFieldType.emXDBDouble;
                     }
                     else if (oRec.Item(nFld).m_nType == XDBFieldType.emXDBLong)
                     {
                        if (oRec.Item(nFld).ToInt32 != 0)
                        {
                           bValueChanged = true;
                        }
                        valueType = XDBFieldType.emXDBLong;
                     }
                     else
                     {
                        if (Microsoft.VisualBasic.Strings.Trim((string)oRec.Item(nFld).Value).Length > 0)
                        {
                           bValueChanged = true;
                        }
                        valueType = XDBFieldType.emXDBString;
                     }
                  }
                  else
                  {
                     // Both sides are empty, so there is no change, and valueType stays
                     // XDBFieldTypNone.
                     bValueChanged = false;
                  }
               }
         }
         catch
         {
         }

         return bValueChanged;
      }



      /// <summary>
      /// Returns the first field of geometry type in the row buffer, or null if the buffer has no
      /// such field.
      /// </summary>
      private Field GetShapeField(RowBuffer rowBuf)
      {

         Field oShape = null;

         foreach (Field f in rowBuf.GetFields())
         {
            if (f.FieldType == FieldType.Geometry)
            {
               oShape = f;
               break;
            }
         }

         return oShape;
      }




      /// <summary>
      /// Builds a usage event for a GIS exchange and sends it only when usage data may be sent.
      /// bLoad picks "Load" or "Save" as the direction. The CATEGORY, RELATE, TYPE and DATATYPE
      /// fields of oExgRec supply the other attributes. A missing field, or a code outside the
      /// known cases, leaves an empty label.
      /// </summary>
      private async Task WriteGainsightGISExchangeEvent(bool bLoad, HnRecord oExgRec, CHaExgDataSource[] oDataSource, IList<int> counts)
      {
         var mode = bLoad ? "Load" : "Save";

         var dataType = "";
         int iFld = oExgRec.FindField("CATEGORY");
         if (iFld > 0)
         {
            dataType = CHaStrHandle.StrTrim(oExgRec.Item(iFld).Value);
         }
         var relateType = "";
         int relateMode = -1;
         iFld = oExgRec.FindField("RELATE");
         if (iFld > 0)
         {
            relateMode = oExgRec.Item(iFld).ToInt32;
         }
         // RELATE codes: 0 is a table join and 1 is a spatial join. Any other value leaves
         // relateType empty.
         switch (relateMode)
         {
            case 0:
               relateType = "Table Join";
               break;
            case 1:
               relateType = "Spatial Join";
               break;
         }

         var modeType = "";
         int iMode = -1;
         iFld = oExgRec.FindField("TYPE");
         if (iFld > 0)
         {
            iMode = oExgRec.Item(iFld).ToInt32;
         }

         // TYPE codes 0, 1 and 2 map to New, Update and Delete.
         switch (iMode)
         {
            case 0:
               modeType = "New";
               break;
            case 1:
               modeType = "Update";
               break;
            case 2:
               modeType = "Delete";
               break;
         }

         // Only the first count is reported; an empty list reports 0.
         int recordCount = counts.Count == 0 ? 0 : counts[0];


         int iType = -1;
         iFld = oExgRec.FindField("DATATYPE");
         if (iFld > 0)
         {
            iType = oExgRec.Item(iFld).ToInt32;
         }

         var elementType = "";
         // DATATYPE values above 5 index the data sources from zero: a value of 6 uses
         // oDataSource[0] and 7 uses oDataSource[1]. Values up to 5 get their name from the model
         // service.
         if (iType > 5)
         {
            elementType = oDataSource[iType - 5 - 1].m_sTitle;
         }
         else
         {
            elementType = CHaModelSrv.Instance.GetStringElmType(iType);
         }

         var gisEvent = new CHaGainsightGISGatewayEvent()
         {
            Mode = modeType,
            Direction = mode,
            ElementType = elementType,
            RecordCount = recordCount,
            DataType = dataType,
            RelateType = relateType
         };
         // The event object is always built, but it is sent only when ReadySendUsageData allows
         // it.
         if (CHaADPDesktop.ReadySendUsageData())
         {
            CHaMapSrv.Instance.TrackGainsightEvents(GainsightEventType.GainsightEventGISGatewayExchange, gisEvent);
         }
      }


      #endregion
   }
}
