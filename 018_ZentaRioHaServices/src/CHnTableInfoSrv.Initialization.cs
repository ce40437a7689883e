/*
 * Builds the in-memory schema for the service: one HnTableInfo per slot of m_oTableInfo, indexed
 * by GlobalEnum.TableInfo constants, plus names for the first six entries of m_oDataBag. Init
 * first replaces every slot of both arrays with new objects. It then configures one table at a
 * time by setting counts, flags, a short name and a caption, and adding fields in call order
 * through Add or Add3. Several tables take a different layout depending on CHaBase.AppType, and
 * for two edition values a further initializer runs near the end and can overwrite what came
 * before. Any exception stops the sequence part way, is reported through CMsgSrv.SysMsg, and makes
 * Init return false.
 */
using System;
using System.Resources;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using XDBFieldType = Obvebex.DataAccess.DBConst.XDBFieldType;
using DBFieldLookUpFlag = Obvebex.DataAccess.DBConst.DBFieldLookUpFlag;

namespace ZentaRio.HaServices
{
    /// <summary>
    /// Interface of handling table collection.
    /// </summary>
    public partial class CHnTableInfoSrv : CHaSrv, IHnTableInfoSrv
    {
        #region Initialization

        /// <summary>
        /// Builds every table definition in one pass. It fills m_oTableInfo by slot, names the
        /// element entries of m_oDataBag, and returns true. If any step throws, it reports the
        /// exception as a system message and returns false, so callers must check the result and
        /// not trust tables that were only partly set.
        /// </summary>
        public bool Init()
        {
            // A failure anywhere in the table setup leaves the slots after the failing one unset.
            // Nothing is rolled back, so a false result means the table set is incomplete.
            try
            {
                // Use UI thread culture for resource lookups
                Resource.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                // i is only used as the counter in the demand, pipe shape and data bag loops
                // further down. Its first value here is overwritten before it is read.
                int i = 0;
                // This single CHaDataType instance supplies the enum tag strings for every
                // ENUM_STRING lookup field below, such as control method, pipe type, pump type,
                // valve type, tank type, reservoir type and polygon layer type.
                var oFields = new ZentaRio.HaServices.Classes.CHaDataType();

                // Every slot up to the array's upper bound gets a fresh HnTableInfo before any
                // table is configured. Slots that no table below touches still exist as empty
                // definitions, and none of them is null.
                for (int j = 0, loopTo = m_oTableInfo.GetUpperBound(0); j <= loopTo; j++)
                    m_oTableInfo[j] = new HnTableInfo();

                // Resetting i does nothing for the loops, because each later loop sets i itself.
                i = 0;
                // Every data bag is created before the loop at the end of the method names the
                // first six, so that loop never reads an empty slot.
                for (int j = 0, loopTo1 = m_oDataBag.GetUpperBound(0); j <= loopTo1; j++)
                    m_oDataBag[j] = new CHaDataBag();

                // table ACTGROUP
                var lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoActGroup];
                // In each table block the field count set here matches the number of Add or Add3
                // calls that follow. When you add or remove a field, update m_nTotalFields and
                // m_nReservedFields in the same step.
                lbTbl.m_nTotalFields = 2;
                // Total and reserved are separate fields, so changing one does not change the
                // other. This block sets both to the same number, and that is the pattern to copy
                // when you add a new table.
                lbTbl.m_nReservedFields = 2;
                // m_bUniqueID is true for master tables where one row stands for one ID. The
                // detail tables such as ANNODATA, CNTRDATA, CUVDATA and ERUDATA set it to false,
                // because they hold several rows per ID.
                lbTbl.m_bUniqueID = true;
                // m_sName receives the short storage name, in upper case almost everywhere. At the
                // end of the method two slots receive a relative path instead. m_sTitle receives
                // the readable caption. The two strings are independent, so changing a caption
                // leaves the storage name untouched.
                lbTbl.m_sName = "ACTGROUP";
                lbTbl.m_sTitle = "Action Group";
                // In most tables ID is the first field and is a 20-character string. MAPDISP,
                // SURGESET and LEAKSET use 32 characters, and LEVEL, POLYREG and NAMEVIEW have no
                // ID field at all.
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // Here DATA_TYPE is a 20-character STRING. ACTION, PREMISE and RULE declare a
                // column with the same name as a 4-wide LONG. A shared column name therefore says
                // nothing about the column's type from one table to the next.
                lbTbl.Add("DATA_TYPE", "Data Type", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table ACTION
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoAction];
                // ACTION holds six columns, and its two code fields DATA_TYPE and ACT_TYPE are
                // plain LONGs. Each passes false in the eighth argument and flag NONE, so no enum
                // text list is attached to them here, unlike CONTROL's METHOD.
                lbTbl.m_nTotalFields = 6;
                lbTbl.m_nReservedFields = 6;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "ACTION";
                lbTbl.m_sTitle = "Action";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // Width 4 with 0 decimals is the shape used for most short LONG code fields in
                // this method. The wider LONGs, at 6, 8, 10 or 11, appear on TIME, TYPE, SEQ,
                // DECIMAL and colour fields.
                lbTbl.Add("DATA_TYPE", "Data Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DATA_ID", "Data ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("ACT_TYPE", "Action Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // Width 20 with 9 decimals is the common shape for DOUBLE measurements in these
                // tables. A setting such as 12.5 fits with room for nine places after the point.
                // Compare SIZE in the annotation table, which uses 11 and 2.
                lbTbl.Add("SETTING", "Setting", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("STATUS", "Status", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table ALINK
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoALink];
                // ALINK has only an ID, so both counts are 1. ANODE and the six output tables
                // JCTOUT, TANKOUT, RESOUT, PIPEOUT, PUMPOUT and VALVEOUT follow the same one-field
                // shape further down.
                lbTbl.m_nTotalFields = 1;
                lbTbl.m_nReservedFields = 1;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "ALINK";
                lbTbl.m_sTitle = "Active Link";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table IANNO/ANNO
                var tblAnno = m_oTableInfo[GlobalEnum.TableInfo.TableInfoAnno];
                // Both editions share the 23 fields below, and only the physical table name
                // depends on the edition. The total and reserved counts must stay at 23 to match
                // the Add calls.
                tblAnno.m_nTotalFields = 23;
                // Each block configures its slot through a local variable that refers to the array
                // element. The assignments reach the stored definition only because the element
                // was created as an object by new HnTableInfo() above. If HnTableInfo were a
                // struct, the local would hold a copy and every setting would be lost.
                tblAnno.m_nReservedFields = 23;
                tblAnno.m_bUniqueID = true;
                // CHaBase.AppType is read again at every edition-dependent table rather than once
                // into a local. Nothing in this method assigns it, so each check sees the same
                // value. If AppType is not AQUASUITE, the annotation table falls through to ANNO.
                if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.AQUASUITE)
                    tblAnno.m_sName = "IANNO";
                else
                    tblAnno.m_sName = "ANNO";
                // The caption is the same for both editions, and only m_sName differs. Display
                // code that reads m_sTitle sees "Annotation" either way.
                tblAnno.m_sTitle = "Annotation";
                tblAnno.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // DESCRIPT gets the literal default "New Annotation" through the sixth argument.
                // Most set-style tables below give their own "New ..." text in the same position.
                // FLDMAP, FLDSET, ERULE, PISPTSET and XLOADSET pass an empty string, so they start
                // with no description.
                tblAnno.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Annotation", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // The boolean defaults are built with Convert.ToString(false), which gives
                // "False". Elsewhere the same kind of value is written directly as "False" or
                // "True", so both spellings have to parse the same way.
                tblAnno.Add("IS_ON", "On", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(false), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // SRC_TYPE, ELM_TYPE and OUTPUT_SRC are LONG codes with empty defaults. FIELD,
                // just below, is the only code in this group that starts at "0".
                tblAnno.Add("SRC_TYPE", "Source Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblAnno.Add("ELM_TYPE", "Element Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblAnno.Add("OUTPUT_SRC", "Output Source", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // Convert.ToString(0) gives "0", and the other integer defaults in this table
                // become "7", "15", "20", "2" and "1" the same way. Every default therefore
                // reaches Add as text, whatever the field type.
                tblAnno.Add("FIELD", "Field", XDBFieldType.LONG, 4, 0, System.Convert.ToString(0), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TIME is a LONG of width 6 with no default, narrower than the 10- and 11-wide
                // LONGs elsewhere. The contour table declares its TIME field with the same shape.
                tblAnno.Add("TIME", "Time", XDBFieldType.LONG, 6, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // FONT stores a face name of up to 30 characters and defaults to "Arial". The
                // contour table uses the same width and default for its own FONT.
                tblAnno.Add("FONT", "Font", XDBFieldType.STRING, 30, 0, "Arial", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // COLOR is declared as DOUBLE with 10 digits and no decimals, which lets it hold a
                // whole colour value in a floating field. It defaults to 0.
                tblAnno.Add("COLOR", "Color", XDBFieldType.DOUBLE, 10, 0, System.Convert.ToString(0), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // SIZE, XOFFSET and YOFFSET share one numeric shape: width 11 with 2 decimals. The
                // default "7" is therefore held as 7.00. TEXTSIZE further down uses the wider 20
                // and 9 shape instead.
                tblAnno.Add("SIZE", "Size", XDBFieldType.DOUBLE, 11, 2, System.Convert.ToString(7), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // BOLD, ITALIC and UNIT all start as "False", which Convert.ToString(false)
                // produces. They differ from SCALETXT, which starts as "True".
                tblAnno.Add("BOLD", "Bold", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(false), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblAnno.Add("ITALIC", "Italic", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(false), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblAnno.Add("UNIT", "Show Unit", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(false), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // PREFIX and SUFFIX each allow 20 characters and start empty. The contour table
                // has the same pair with the same widths.
                tblAnno.Add("PREFIX", "Prefix", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblAnno.Add("SUFFIX", "Surfix", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // XOFFSET and YOFFSET both default to 15. With 2 decimals, a new annotation starts
                // offset by 15.00 on each axis.
                tblAnno.Add("XOFFSET", "X Offset", XDBFieldType.DOUBLE, 11, 2, System.Convert.ToString(15), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblAnno.Add("YOFFSET", "Y Offset", XDBFieldType.DOUBLE, 11, 2, System.Convert.ToString(15), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // SCALETXT defaults to true, unlike the other boolean style flags in this table,
                // which default to false.
                tblAnno.Add("SCALETXT", "Scable Text", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(true), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TEXTSIZE is a separate field from SIZE and uses width 20 with 9 decimals,
                // defaulting to 20. The contour table's TEXTSIZE has the same shape and default.
                tblAnno.Add("TEXTSIZE", "Text Size", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(20), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // DECIMAL is a LONG of width 10 that defaults to 2. The contour table's DECIMAL
                // uses width 11 with the same default of 2.
                tblAnno.Add("DECIMAL", "Decimal", XDBFieldType.LONG, 10, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // PTPLACE defaults to 2 and LNPLACE to 1. Both are plain LONG codes with no lookup
                // list attached, so the meaning of each code lives wherever these fields are read.
                tblAnno.Add("PTPLACE", "Point Place option", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblAnno.Add("LNPLACE", "Line Place Option", XDBFieldType.LONG, 4, 0, System.Convert.ToString(1), -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table ANNODATA
                var lbATbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoAnnoData];
                // ANNODATA has two columns, ID and TEXT. Because duplicate IDs are allowed, one
                // annotation ID can own several TEXT rows.
                lbATbl.m_nTotalFields = 2;
                lbATbl.m_nReservedFields = 2;
                lbATbl.m_bUniqueID = false;
                lbATbl.m_sName = "ANNODATA";
                lbATbl.m_sTitle = "Annotation Data";
                lbATbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TEXT allows 60 characters, the same width as the DESCRIPT fields of the master
                // tables.
                lbATbl.Add("TEXT", "Text", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table ANODE
                lbATbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoANode];
                // ANODE pairs with ALINK above. Both are single-column ID tables with unique IDs.
                lbATbl.m_nTotalFields = 1;
                lbATbl.m_nReservedFields = 1;
                lbATbl.m_bUniqueID = true;
                lbATbl.m_sName = "ANODE";
                lbATbl.m_sTitle = "Active Node";
                lbATbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table CBLINK
                lbATbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoCBLink];
                // CBLINK's TYPE is a LONG of width 8, while CBNODE's TYPE is width 11. Apart from
                // that width, the two tables share one layout.
                lbATbl.m_nTotalFields = 2;
                lbATbl.m_nReservedFields = 2;
                lbATbl.m_bUniqueID = true;
                lbATbl.m_sName = "CBLINK";
                lbATbl.m_sTitle = "Cobase Link";
                lbATbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbATbl.Add("TYPE", "Type", XDBFieldType.LONG, 8, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table CBNODE
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoCBNode];
                // CBNODE has the same two fields as CBLINK. Its TYPE is declared wider, at 11.
                lbTbl.m_nTotalFields = 2;
                lbTbl.m_nReservedFields = 2;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "CBNODE";
                lbTbl.m_sTitle = "Cobase Node";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("TYPE", "Type", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table ICONTOUR/CONTOUR
                var tblContour = m_oTableInfo[GlobalEnum.TableInfo.TableInfoContour];
                // Every one of the 33 Add calls below counts toward this total. Keep the count in
                // step with the list.
                tblContour.m_nTotalFields = 33;
                tblContour.m_nReservedFields = 33;
                tblContour.m_bUniqueID = true;
                // This follows the same edition rule as the annotation table: AQUASUITE uses
                // ICONTOUR and every other edition uses CONTOUR.
                if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.AQUASUITE)
                    tblContour.m_sName = "ICONTOUR";
                else
                    tblContour.m_sName = "CONTOUR";
                // The caption is "Contour" in both editions. Only m_sName, chosen just above,
                // depends on AppType.
                tblContour.m_sTitle = "Contour";
                tblContour.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Contour", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TITLE allows 40 characters, between the 20 of ID and the 60 of DESCRIPT.
                tblContour.Add("TITLE", "Title", XDBFieldType.STRING, 40, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("SRC_TYPE", "Source Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("OUTPUT_SRC", "Output Source", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // The contour table identifies its source field by a 20-character text tag. The
                // annotation table stores its FIELD as a LONG number.
                tblContour.Add("FIELD_TAG", "Field Tag", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("TIME", "Time", XDBFieldType.LONG, 6, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("FONT", "Font", XDBFieldType.STRING, 30, 0, "Arial", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // FONTCOLOR is a LONG of width 10. The annotation COLOR has the same width but is
                // declared DOUBLE, so the two tables hand colour values out through different
                // types.
                tblContour.Add("FONTCOLOR", "Font Color", XDBFieldType.LONG, 10, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // FONTSIZE copies the annotation SIZE shape of 11 and 2 decimals with default 7. A
                // new contour label and a new annotation therefore start at the same size.
                tblContour.Add("FONTSIZE", "Font Size", XDBFieldType.DOUBLE, 11, 2, System.Convert.ToString(7), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("BOLD", "Bold", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(false), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("ITALIC", "Italic", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(false), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("SHOW_UNIT", "Show Unit", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(false), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("PREFIX", "Prefix", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("SUFFIX", "Surfix", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("SCALETXT", "Scable Text", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(true), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("TEXTSIZE", "Text Size", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(20), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // LBLFIELD defaults to 2, while LBLPLACE just below starts empty. Both are plain
                // LONG codes with no lookup.
                tblContour.Add("LBLFIELD", "Label Field", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("LBLPLACE", "Label Place", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // DOMAIN is a boolean that defaults to "True", through Convert.ToString(true).
                tblContour.Add("DOMAIN", "Domain", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(true), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // MAXIMUN defaults to 120, MINIMUN to 0 and STEP to 6, so a new contour gets (120
                // - 0) / 6 = 20 intervals.
                tblContour.Add("MAXIMUN", "Maximun", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(120), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("MINIMUN", "Minimun", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("STEP", "Step", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(6), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // FROMCLOR and TOCOLOR hold numeric colour values as LONG fields with 10 digits.
                // These two defaults set the ends of the colour ramp.
                tblContour.Add("FROMCLOR", "From Color", XDBFieldType.LONG, 10, 0, System.Convert.ToString(12632319), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("TOCOLOR", "To Color", XDBFieldType.LONG, 10, 0, System.Convert.ToString(128), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // RAMPCLOR starts empty, while AUTOLVL below defaults to "True". A new contour
                // therefore has automatic levelling on, with no explicit value for the ramp
                // switch.
                tblContour.Add("RAMPCLOR", "Ramp Color", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("AUTOLVL", "Auto Leveling", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(true), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // LINEWIDTH is typed LONG but is given 9 decimals and the string default "2".
                // Whatever the field layer makes of a LONG with a scale is what governs this
                // field.
                tblContour.Add("LINEWIDTH", "Line Width", XDBFieldType.LONG, 20, 9, "2", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TOLERANCE defaults to 5, with the usual 20 and 9 DOUBLE shape.
                tblContour.Add("TOLERANCE", "Tolerance", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(5), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // In this table DECIMAL and RESOLUTION are LONGs of width 11, defaulting to 2 and
                // 20. SMOOTHTYPE below also uses width 11, defaulting to 3.
                tblContour.Add("DECIMAL", "Decimal", XDBFieldType.LONG, 11, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("RESOLUTION", "Resolution", XDBFieldType.LONG, 11, 0, System.Convert.ToString(20), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // SHOW_LBL defaults to "True", unlike the SHOW_UNIT switch, which defaults to
                // "False".
                tblContour.Add("SHOW_LBL", "Show Label", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(true), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("SMOOTHTYPE", "Smooth Type", XDBFieldType.LONG, 11, 0, System.Convert.ToString(3), -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table CONTROL
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoControl];
                // CONTROL allows duplicate IDs, so one control ID can have several rows.
                // m_bUniqueID is false for that reason.
                lbTbl.m_nTotalFields = 12;
                lbTbl.m_nReservedFields = 12;
                lbTbl.m_bUniqueID = false;
                lbTbl.m_sName = "CONTROL";
                lbTbl.m_sTitle = "Control";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // DISABLED is a boolean with an empty default, so a new control row carries no
                // explicit disabled value.
                lbTbl.Add("DISABLED", "Disabled", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // CONTROL's SEQ is a DOUBLE of width 11 with no decimals, the same shape used for
                // SEQ in GISFDATA and PATNDATA. ERUDATA and the hotlink tables declare SEQ as
                // LONG.
                lbTbl.Add("SEQ", "Sequence", XDBFieldType.DOUBLE, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("STATUS", "Status", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("SETTING", "Setting", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // METHOD is the first lookup field here. It is an enum list from
                // GetCtrlMethodTypeTag, stored as a LONG, with 0 passed as the lookup's default
                // argument.
                lbTbl.Add("METHOD", "Method", XDBFieldType.LONG, 4, 0, "", -1,
                    true, oFields.GetCtrlMethodTypeTag(-1, 9, true),
                    0, DBFieldLookUpFlag.ENUM_STRING);
                // CTRL_TIME is a DOUBLE, while CTRL_CLOCK below holds a clock value as a
                // 20-character string. The same control row can carry a time in either form.
                lbTbl.Add("CTRL_TIME", "Control Time", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("CTRL_ID", "Control ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // CONTEXT and CLOCK_FMT are plain LONG codes with empty defaults and no lookup
                // list. METHOD is the only field in CONTROL with enum text attached.
                lbTbl.Add("CONTEXT", "Context", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("CTRL_VAL", "Control Value", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("CLOCK_FMT", "Clock Format", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("CTRL_CLOCK", "Control Clock", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table COSTING
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoCosting];
                // COSTING holds an ID, a description and five DOUBLE parameters, PARAM_A to
                // PARAM_E. All five start empty and share the 20 and 9 shape.
                lbTbl.m_nTotalFields = 7;
                lbTbl.m_nReservedFields = 7;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "COSTING";
                lbTbl.m_sTitle = "Costing";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // The label "Desciption" is the text users will see for this field. Any change to
                // it is visible in the interface.
                lbTbl.Add("DESCRIPT", "Desciption", XDBFieldType.STRING, 60, 0, "New Costing", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // The five parameters are added in letter order. Code that reads them by position
                // depends on that order.
                lbTbl.Add("PARAM_A", "Parameter A", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("PARAM_B", "Parameter B", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("PARAM_C", "Parameter C", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("PARAM_D", "Parameter D", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("PARAM_E", "Parameter E", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table CNTRDATA
                var lbCtrIn = m_oTableInfo[GlobalEnum.TableInfo.TableInfoCtrData];
                // CNTRDATA allows several rows per contour ID. Each row holds a SEQ, a VALUE and a
                // COLOR, and SEQ is a LONG of width 11.
                lbCtrIn.m_nTotalFields = 4;
                lbCtrIn.m_nReservedFields = 4;
                lbCtrIn.m_bUniqueID = false;
                lbCtrIn.m_sName = "CNTRDATA";
                lbCtrIn.m_sTitle = "Contour Data";
                lbCtrIn.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbCtrIn.Add("SEQ", "Sequence", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // The column is named VALUE but shown with the caption "Level". Code must address
                // it by m_sName, VALUE, not by the caption.
                lbCtrIn.Add("VALUE", "Level", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // COLOR here is a LONG of width 11. The contour FONTCOLOR is width 10 and the
                // annotation COLOR is a DOUBLE.
                lbCtrIn.Add("COLOR", "Color", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table CTRLSET
                var lbCOut = m_oTableInfo[GlobalEnum.TableInfo.TableInfoCtrlSet];
                // CTRLSET has the plain set-table shape: a 20-character ID and a 60-character
                // DESCRIPT with a "New ..." default. DMDSET, ENGSET, FFSET, PIDGNSET, PIPESET,
                // PUMPSET, TANKSET, VALVESET, OPERSET, SDASET, LOGICSET and QUALSET follow the
                // same pattern.
                lbCOut.m_nTotalFields = 2;
                lbCOut.m_nReservedFields = 2;
                lbCOut.m_bUniqueID = true;
                lbCOut.m_sName = "CTRLSET";
                lbCOut.m_sTitle = "Control Set";
                lbCOut.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbCOut.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Control Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table CURVE
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoCurve];
                // CURVE is the header table with ID, DESCRIPT and a LONG TYPE, and it keeps unique
                // IDs. The point data lives in CUVDATA, configured next.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "CURVE";
                lbTbl.m_sTitle = "Curve";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Curve", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TYPE has no default and no lookup list, so a new curve starts with an empty
                // type.
                lbTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table CUVDATA
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoCuvData];
                // CUVDATA rows point back to CURVE in slot 14 through m_nAssocTable. The slot
                // numbers are positional, so moving CURVE to another slot would break this link.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = false;
                // 14 is the slot index of the CURVE table defined just above.
                lbTbl.m_nAssocTable = 14;
                lbTbl.m_sName = "CUVDATA";
                lbTbl.m_sTitle = "Curve Data";
                // Each CUVDATA row stores one X and Y pair, both DOUBLE with 20 and 9. Because
                // duplicate IDs are allowed, many rows can carry the same curve ID.
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("X", "X", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("Y", "Y", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table DEMAND
                var tblDemand = m_oTableInfo[GlobalEnum.TableInfo.TableInfoDemand];
                // The count is 1 for ID plus 10 pairs of DEMANDn and PATTERNn fields, so 1 + 10 ×
                // 2 = 21. If the loop bound changes, this count must change with it.
                tblDemand.m_nTotalFields = 21;
                tblDemand.m_nReservedFields = 21;
                // DEMAND keeps unique IDs even though each junction can carry ten demand values.
                // Those values sit side by side as columns, DEMAND1 to DEMAND10, not as separate
                // rows.
                tblDemand.m_bUniqueID = true;
                // DEMAND is linked to JUNCTION in slot 35, which is set up further down in this
                // method.
                tblDemand.m_nAssocTable = 35;
                // The storage name is DEMAND, while the caption reads "Junction Demand".
                tblDemand.m_sName = "DEMAND";
                tblDemand.m_sTitle = "Junction Demand";
                // ID goes in through plain Add, while the loop below uses Add3 for every DEMANDn
                // and PATTERNn field. Add3 takes two extra trailing arguments, a string and an
                // int.
                tblDemand.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // The loop adds its fields in pairs, so the order comes out as DEMAND1, PATTERN1,
                // DEMAND2, PATTERN2 and so on. Their field positions depend on this order.
                for (i = 1; i <= 10; i++)
                {
                    // The label combines the localized resource word with a number, so for i = 3
                    // it reads Resource.STR_Demand + " 3". This needs the Resource.Culture that
                    // was set at the top of the method.
                    tblDemand.Add3("DEMAND" + i.ToString(), Resource.STR_Demand + " " + i.ToString(), XDBFieldType.DOUBLE, 20, 9, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", 0);
                    // Each PATTERNn field is flagged PATTERN_INDEX, which ties it to pattern
                    // lookups. Its last Add3 argument is -1, while the demand fields above pass 0.
                    tblDemand.Add3("PATTERN" + i.ToString(), Resource.STR_Pattern + " " + i.ToString(), XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.PATTERN_INDEX, "", -1);
                }

                // table DMDSET
                var lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoDmdSet];
                // DMDSET follows the set-table shape, and its DESCRIPT defaults to "New Demand
                // Set".
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "DMDSET";
                lbSTbl.m_sTitle = "Demand Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Demand Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table DMLINK
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoDMLink];
                // DMLINK and DMNODE each pair an ID with a 4-wide LONG TYPE. CBLINK and CBNODE,
                // and the XNG tables, use wider TYPE fields of 8 or 11.
                lbTbl.m_nTotalFields = 2;
                lbTbl.m_nReservedFields = 2;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "DMLINK";
                lbTbl.m_sTitle = "Domain Link";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table DMNODE
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoDMNode];
                // DMNODE mirrors DMLINK exactly. A change to one layout usually belongs in the
                // other.
                lbTbl.m_nTotalFields = 2;
                lbTbl.m_nReservedFields = 2;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "DMNODE";
                lbTbl.m_sTitle = "Domain Node";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table EMITTER
                var lbETbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoEmitter];
                // EMITTER stores a single coefficient per ID as a DOUBLE with 20 and 9.
                lbETbl.m_nTotalFields = 2;
                lbETbl.m_nReservedFields = 2;
                lbETbl.m_bUniqueID = true;
                lbETbl.m_sName = "EMITTER";
                lbETbl.m_sTitle = "Emitter";
                lbETbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbETbl.Add("FLOW_COEFF", "Flow Coefficiency", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table ENERGY
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoEnergy];
                // ENERGY holds ENG_PATN and DMD_PATN as 20-character strings with flag NONE.
                // DEMAND's PATTERNn fields and the RESHYD and XLOAD PATTERN fields use
                // PATTERN_INDEX instead, so these two get no pattern lookup here.
                lbTbl.m_nTotalFields = 4;
                lbTbl.m_nReservedFields = 4;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "ENERGY";
                lbTbl.m_sTitle = "Energy";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("ENG_PATN", "Energy Pattern", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DMD_PATN", "Demand Pattern", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("ENG_RATE", "Energy Rate", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table ENGDATA
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoEngData];
                // ENGDATA allows several rows per ID. Its CURVE field is a plain string with flag
                // NONE, while the hydraulic tables mark CURVE with AUTO_INDEX.
                lbTbl.m_nTotalFields = 5;
                lbTbl.m_nReservedFields = 5;
                lbTbl.m_bUniqueID = false;
                lbTbl.m_sName = "ENGDATA";
                lbTbl.m_sTitle = "Energy Data";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("SPEED", "Speed", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("EFFICIENCY", "Efficiency", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // CURVE is the last of five fields and has no lookup flag. Any link to CURVE
                // records from this field is not declared here.
                lbTbl.Add("CURVE", "Curve", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table ENGSET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoEngSet];
                // ENGSET uses the set-table shape. Its caption "Descript" is the short form that
                // several other set tables also use.
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "ENGSET";
                lbSTbl.m_sTitle = "Energy Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 60, 0, "New Energy Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table ERULE
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoERule];
                // ERULE has a header with ID, DESCRIPT and a DOUBLE PRIORITY. Its rule clauses are
                // stored in ERUDATA, which allows several rows per ID.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "ERULE";
                lbTbl.m_sTitle = "EPA Rule";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // PRIORITY is a DOUBLE with 9 decimals rather than a LONG, so fractional
                // priorities such as 1.5 can be stored.
                lbTbl.Add("PRIORITY", "Priority", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table ERUDATA
                var lbRIn = m_oTableInfo[GlobalEnum.TableInfo.TableInfoEruData];
                // ERUDATA has fifteen columns. Clause parts such as KEYWORD, OBJECT, VAR_TYPE and
                // OPERATOR are LONG codes with no lookup list, and SEQ orders the rows within one
                // ID.
                lbRIn.m_nTotalFields = 15;
                lbRIn.m_nReservedFields = 15;
                lbRIn.m_bUniqueID = false;
                lbRIn.m_sName = "ERUDATA";
                lbRIn.m_sTitle = "EPA Rule Data";
                lbRIn.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("DISABLED", "Disable", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("SEQ", "Sequence", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("CLAUSETYPE", "Clause Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("KEYWORD", "Keyword", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("OBJECT", "Object", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("OBJECT_ID", "Object ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("VAR_TYPE", "Variable Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("OPERATOR", "Operator", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("VALUE", "Value", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("STATUS", "Status", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // CLOCKTIME stores a clock value as a 12-character string. The TIME table's step
                // and start fields use the same 12 width.
                lbRIn.Add("CLOCKTIME", "Clock Time", XDBFieldType.STRING, 12, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("TIMETAG", "Time Tag", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("VALUETAG", "Value Tag", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TARGET_ID is the last column, and like OBJECT_ID it is a 20-character string
                // that holds another record's ID.
                lbRIn.Add("TARGET_ID", "Target ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table FDMDATA
                lbRIn = m_oTableInfo[GlobalEnum.TableInfo.TableInfoFdmData];
                // FDMDATA rows pair FIELD1 with FIELD2, each up to 40 characters, under one ID.
                // SEQ is a LONG that gives each pair its place.
                lbRIn.m_nTotalFields = 4;
                lbRIn.m_nReservedFields = 4;
                lbRIn.m_bUniqueID = false;
                lbRIn.m_sName = "FDMDATA";
                lbRIn.m_sTitle = "Field Map Data";
                lbRIn.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("SEQ", "Sequence", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("FIELD1", "Field1", XDBFieldType.STRING, 40, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("FIELD2", "Field2", XDBFieldType.STRING, 40, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table FDSDATA
                lbRIn = m_oTableInfo[GlobalEnum.TableInfo.TableInfoFdsData];
                // FDSDATA is the one-column counterpart of FDMDATA. It lists single FIELD names of
                // up to 40 characters, ordered by SEQ.
                lbRIn.m_nTotalFields = 3;
                lbRIn.m_nReservedFields = 3;
                lbRIn.m_bUniqueID = false;
                lbRIn.m_sName = "FDSDATA";
                lbRIn.m_sTitle = "Field Set Data";
                lbRIn.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("SEQ", "Sequence", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRIn.Add("FIELD", "Field", XDBFieldType.STRING, 40, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table FFLOW
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoFFlow];
                // FFLOW holds a fire-flow value and a pattern ID per record. PATTERN here is a
                // plain string with flag NONE.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "FFLOW";
                lbTbl.m_sTitle = "Fireflow";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("FFLOW", "Fire Flow", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("PATTERN", "Pattern", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table FFSET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoFFSet];
                // FFSET uses the set-table shape with the default "New Fireflow Set".
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "FFSET";
                lbSTbl.m_sTitle = "Fireflow Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 60, 0, "New Fireflow Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table FLDMAP
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoFldMap];
                // FLDMAP and FLDSET are the headers for FDMDATA and FDSDATA. Both pass an empty
                // DESCRIPT default, so new records start without a description.
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "FLDMAP";
                lbSTbl.m_sTitle = "Field Map";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table FLDSET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoFldSet];
                // FLDSET matches FLDMAP field for field. Only the storage name and caption differ.
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "FLDSET";
                lbSTbl.m_sTitle = "Field Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table GRID
                var lbGTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoGrid];
                // The slots are not filled in index order. GRID is slot 34 but is set up before
                // slots 32 and 33, and that is fine only because each slot is assigned on its own.
                lbGTbl.m_nTotalFields = 4;
                lbGTbl.m_nReservedFields = 4;
                lbGTbl.m_bUniqueID = true;
                lbGTbl.m_sName = "GRID";
                lbGTbl.m_sTitle = "Grid";
                // GRID stores one point per ID as X, Y and Z, all DOUBLE with 9 decimals. VERTEX
                // keeps only 6.
                lbGTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("X", "X", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("Y", "Y", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("Z", "Z", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table GIS Exchange
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoGISGate];
                // The count of 15 matches the Add calls below. The table is named GISGATE even
                // though the section comment calls it GIS Exchange.
                lbTbl.m_nTotalFields = 15;
                lbTbl.m_nReservedFields = 15;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "GISGATE";
                lbTbl.m_sTitle = "GIS Gateway";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New GIS Exchange", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("SEQ", "Sequence", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // DATABASE allows 254 characters, the widest STRING width used in this method
                // apart from the 255-wide descriptions near the end.
                lbTbl.Add("DATABASE", "Database", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DATASET", "Dataset", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("CATEGORY", "Category", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DATATYPE", "Data Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("UPDATEDR", "Update Direction", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("RELATE", "Relate Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("IDFIELD", "ID Field", XDBFieldType.STRING, 30, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // NEWID starts as "False", while NEWREC and GEOMETRY have empty defaults. Only
                // NEWID has an explicit starting value among the three switches.
                lbTbl.Add("NEWID", "New ID", XDBFieldType.BOOLEAN, 1, 0, System.Convert.ToString(false), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("NEWREC", "New Record", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("GEOMETRY", "Geometry", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("TOPOTYPE", "Topology Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // DISTANCE defaults to the string "0.001" rather than a converted number.
                lbTbl.Add("DISTANCE", "Distance", XDBFieldType.DOUBLE, 20, 9, "0.001", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table GISFDATA
                var lbGFDTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoGISFdata];
                // GISFDATA allows several rows per ID and holds SEQ together with a pair of
                // 30-character field names.
                lbGFDTbl.m_nTotalFields = 4;
                lbGFDTbl.m_nReservedFields = 4;
                lbGFDTbl.m_bUniqueID = false;
                // GISFDATA takes 61 as its associated table, which is the PATTERN slot, the same
                // value PATNDATA uses. This is the slot number as written in the code.
                lbGFDTbl.m_nAssocTable = 61;
                lbGFDTbl.m_sName = "GISFDATA";
                lbGFDTbl.m_sTitle = "GIS Field Mapping Data";
                // m_bNoDefault is set only on GISFDATA, PATNDATA and RPTDATA.
                lbGFDTbl.m_bNoDefault = true;
                lbGFDTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // SEQ is a DOUBLE with 0 decimals, while the other SEQ fields in FDMDATA, LKHLINKS
                // and VERTEX are LONG. Code that reads SEQ across these tables must handle both
                // types.
                lbGFDTbl.Add("SEQ", "Sequence", XDBFieldType.DOUBLE, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGFDTbl.Add("IWFLD", "GarsaLor Field", XDBFieldType.STRING, 30, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // GISFLD and the field before it are both 30 characters, the same width as IDFIELD
                // in GISGATE.
                lbGFDTbl.Add("GISFLD", "GIS Field", XDBFieldType.STRING, 30, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table IMPORTTLK
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoImpLink];
                // The section comment says IMPORTTLK, but the physical name set here is IMPLINK.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "IMPLINK";
                lbTbl.m_sTitle = "Import Link";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // IMPLINK and IMPNODE share the same three fields: ID, a LONG FLAG and a boolean
                // VALID.
                lbTbl.Add("FLAG", "Flag", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("VALID", "Valid", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table IMPORTTND
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoImpNode];
                // IMPNODE mirrors IMPLINK, so a change to one layout usually belongs in the other.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "IMPNODE";
                lbTbl.m_sTitle = "Import Node";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("FLAG", "Flag", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("VALID", "Valid", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table LEVEL
                lbGTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLevel];
                // LEVEL has one field and no ID column, yet m_bUniqueID is true, so uniqueness for
                // this table rests on the LEVEL value itself.
                lbGTbl.m_nTotalFields = 1;
                lbGTbl.m_nReservedFields = 1;
                lbGTbl.m_bUniqueID = true;
                lbGTbl.m_sName = "LEVEL";
                lbGTbl.m_sTitle = "Level";
                // LEVEL is a DOUBLE with 20 and 9. It is the only column, so both counts are 1.
                lbGTbl.Add("LEVEL", "Level", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table LKHLINKS
                lbGTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLkHLinks];
                // LKHLINKS allows several rows per link ID, ordered by SEQ. HOTLINK and ARG each
                // take up to 254 characters. NDHLINKS further down has the identical field list.
                lbGTbl.m_nTotalFields = 6;
                lbGTbl.m_nReservedFields = 6;
                lbGTbl.m_bUniqueID = false;
                lbGTbl.m_sName = "LKHLINKS";
                lbGTbl.m_sTitle = "Link Multi Hotlinks";
                lbGTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("SEQ", "Sequence", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // HOTLINK and ARG are the two widest fields in this table, at 254 characters each.
                lbGTbl.Add("HOTLINK", "Hot Link", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("ARG", "Argument", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table LOGIC
                lbGTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLogic];
                // LOGIC stores one STATEMENT of up to 254 characters per ID. RULE further down
                // stores a STATEMENT of only 20 characters.
                lbGTbl.m_nTotalFields = 2;
                lbGTbl.m_nReservedFields = 2;
                lbGTbl.m_bUniqueID = true;
                lbGTbl.m_sName = "LOGIC";
                lbGTbl.m_sTitle = "Logic";
                lbGTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("STATEMENT", "Statement", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table LOGICSET
                lbGTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLogicSet];
                // LOGICSET uses the set-table shape. Its default text is "New Logical Set".
                lbGTbl.m_nTotalFields = 2;
                lbGTbl.m_nReservedFields = 2;
                lbGTbl.m_bUniqueID = true;
                lbGTbl.m_sName = "LOGICSET";
                lbGTbl.m_sTitle = "Logical Set";
                lbGTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 60, 0, "New Logical Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table LUCOEFF
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLUCoeff];
                // LUCOEFF has five fields: a land-use key, a description, a coefficient, a
                // demand-field name and an area. LUCOEFF2 near the end of the method has the same
                // layout and caption.
                lbSTbl.m_nTotalFields = 5;
                lbSTbl.m_nReservedFields = 5;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "LUCOEFF";
                lbSTbl.m_sTitle = "Landuse Coefficient";
                // In this table the ID field is labelled Landuse Code, so the key holds a land-use
                // code.
                lbSTbl.Add("ID", "Landuse Code", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("COEFF", "Coefficient", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // DMDFLD holds a field name as a 20-character string, not a number.
                lbSTbl.Add("DMDFLD", "Demand Field", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("AREA", "Area", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table JUNCTION
                var lbJTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoJunction];
                // The JUNCTION name and title are the same in every edition. Only the field layout
                // below depends on the edition.
                lbJTbl.m_sName = "JUNCTION";
                // The JUNCTION caption is fixed here, before the edition branch, so both layouts
                // show the same title.
                lbJTbl.m_sTitle = "Junction Information";

                // AQUASUITE gets 7 fields and puts ELEVATION sixth. The other editions get 8
                // fields, with TAG third and ELEVATION fourth. Code that reads junction fields by
                // position has to take the edition into account.
                if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.AQUASUITE)
                {
                    // The AQUASUITE count of 7 matches the seven Add3 calls in this branch: ID,
                    // DESCRIPT, YR_INST, YR_RETIRE, ZONE, ELEVATION and PHASE.
                    lbJTbl.m_nTotalFields = 7;
                    lbJTbl.m_nReservedFields = 7;
                    // Junctions link to NODE in slot 51 for their geometry.
                    lbJTbl.m_nAssocTable = 51;
                    // Both junction branches set m_bUniqueID and m_bFieldEdTable to true.
                    // JUNCTION, PIPE, PUMP, RES, TANK and VALVE are the tables that set
                    // m_bFieldEdTable in this method.
                    lbJTbl.m_bUniqueID = true;
                    lbJTbl.m_bFieldEdTable = true;
                    // m_nDescriptField = 2 refers to DESCRIPT, the second field added in both
                    // branches.
                    lbJTbl.m_nDescriptField = 2;
                    // Every junction field is added through Add3 with an empty string and, except
                    // for ELEVATION, -1 as its last two arguments.
                    lbJTbl.Add3("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // Resource.STR_Description is read at this moment under the culture set at the
                    // top. The caption stays fixed for this definition even if the UI culture
                    // changes later.
                    lbJTbl.Add3("DESCRIPT", Resource.STR_Description, XDBFieldType.STRING, 60, 0, "New Junction", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    lbJTbl.Add3("YR_INST", Resource.STR_Installation_Year, XDBFieldType.LONG, 4, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    lbJTbl.Add3("YR_RETIRE", Resource.STR_Retirement_Year, XDBFieldType.LONG, 4, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // ZONE allows 32 characters in both junction layouts. The pipe, pump,
                    // reservoir, tank and valve tables use 32 too, except the INFOWORKS pump,
                    // which uses 20.
                    lbJTbl.Add3("ZONE", Resource.STR_Zone, XDBFieldType.STRING, 32, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // The last Add3 argument gives ELEVATION the value 2 in AQUASUITE and 6 in the
                    // other branch. The same field passes a different value depending on the
                    // edition.
                    lbJTbl.Add3("ELEVATION", Resource.STR_Elevation, XDBFieldType.DOUBLE, 20, 9, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", 2);
                    // PHASE is last in both junction layouts. Only TAG and ELEVATION change
                    // position between them.
                    lbJTbl.Add3("PHASE", Resource.STR_Phase, XDBFieldType.LONG, 4, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                }
                else
                {
                    // The non-AQUASUITE count is 8 because of the extra TAG field. Keep this in
                    // step with the Add3 calls in this branch.
                    lbJTbl.m_nTotalFields = 8;
                    lbJTbl.m_nReservedFields = 8;
                    // The literal 51 is not a GlobalEnum.TableInfo constant. If slot numbers
                    // change, it has to be updated by hand in both junction branches, in RES and
                    // in TANK.
                    lbJTbl.m_nAssocTable = 51;
                    lbJTbl.m_bUniqueID = true;
                    lbJTbl.m_bFieldEdTable = true;
                    lbJTbl.m_nDescriptField = 2;
                    lbJTbl.Add3("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    lbJTbl.Add3("DESCRIPT", Resource.STR_Description, XDBFieldType.STRING, 60, 0, "New Junction", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // TAG uses the fixed caption "Tag" rather than a Resource string, so it is the
                    // one junction caption that does not follow Resource.Culture.
                    lbJTbl.Add3("TAG", "Tag", XDBFieldType.STRING, 60, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    lbJTbl.Add3("ELEVATION", Resource.STR_Elevation, XDBFieldType.DOUBLE, 20, 9, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", 6);
                    lbJTbl.Add3("YR_INST", Resource.STR_Installation_Year, XDBFieldType.LONG, 4, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    lbJTbl.Add3("YR_RETIRE", Resource.STR_Retirement_Year, XDBFieldType.LONG, 4, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    lbJTbl.Add3("ZONE", Resource.STR_Zone, XDBFieldType.STRING, 32, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // PHASE again closes the list, so this branch makes eight Add3 calls, matching
                    // the count of 8 set above.
                    lbJTbl.Add3("PHASE", Resource.STR_Phase, XDBFieldType.LONG, 4, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                }

                // table LINK
                var lbLinkTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLink];
                // LINK has ten fields. FROM and TO hold two 20-character IDs, and the remaining
                // fields store display state such as selection, symbol and handles.
                lbLinkTbl.m_nTotalFields = 10;
                lbLinkTbl.m_nReservedFields = 10;
                lbLinkTbl.m_bUniqueID = true;
                lbLinkTbl.m_sName = "LINK";
                lbLinkTbl.m_sTitle = "Link Geometry";
                lbLinkTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbLinkTbl.Add("FROM", "From", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbLinkTbl.Add("TO", "To", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // CAL_LENGTH is the only field in this method declared with 7 decimals. A length
                // such as 123.4567891 is held to seven places.
                lbLinkTbl.Add("CAL_LENGTH", "Calculated Length", XDBFieldType.DOUBLE, 20, 7, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbLinkTbl.Add("SELECTED", "Selected", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbLinkTbl.Add("SYMBOL", "Symbol", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbLinkTbl.Add("SYMSIZE", "Symbol Size", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // HANDLE, SYMHANDLE and ANNOHNDL are stored as 20-character strings. NODE has
                // HANDLE and ANNOHNDL but no SYMHANDLE.
                lbLinkTbl.Add("HANDLE", "Handle", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbLinkTbl.Add("SYMHANDLE", "Symbol Handle", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbLinkTbl.Add("ANNOHNDL", "Annotation Handle", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table LINKQUAL
                var lbLinkWTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLinkQual];
                // LINKQUAL holds two DOUBLE coefficients per link ID, BULK and WALL. TANKQUAL has
                // only REACTION, and NODEQUAL only INITIAL.
                lbLinkWTbl.m_nTotalFields = 3;
                lbLinkWTbl.m_nReservedFields = 3;
                lbLinkWTbl.m_bUniqueID = true;
                lbLinkWTbl.m_sName = "LINKQUAL";
                lbLinkWTbl.m_sTitle = "Link Quality";
                lbLinkWTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbLinkWTbl.Add("BULK", "Bulk", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbLinkWTbl.Add("WALL", "Wall", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table MAPSSLK
                lbLinkWTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoMapssLk];
                lbLinkWTbl.m_nTotalFields = 7;
                lbLinkWTbl.m_nReservedFields = 7;
                lbLinkWTbl.m_bUniqueID = true;
                lbLinkWTbl.m_sName = "MAPSSLK";
                // The caption carries a " - Link" suffix. MAPSSND uses the matching " - Node"
                // suffix.
                lbLinkWTbl.m_sTitle = "Map Renderer - Link";
                lbLinkWTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // MAPSSLK declares 7 fields but adds only ID and S_FLOW. S_FLOW is a one-character
                // string that is also given 1 decimal.
                lbLinkWTbl.Add("S_FLOW", "Flow", XDBFieldType.STRING, 1, 1, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table MAPSSND
                var lbNodeWTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoMapssNd];
                // MAPSSND declares 5 fields but adds only ID.
                lbNodeWTbl.m_nTotalFields = 5;
                lbNodeWTbl.m_nReservedFields = 5;
                lbNodeWTbl.m_bUniqueID = true;
                lbNodeWTbl.m_sName = "MAPSSND";
                lbNodeWTbl.m_sTitle = "Map Renderer - Node";
                lbNodeWTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table MIXING
                var lbModel = m_oTableInfo[GlobalEnum.TableInfo.TableInfoMixing];
                // MIXING holds a LONG MODEL code with default "0" and a DOUBLE VOLUME with no
                // default, one record per ID.
                lbModel.m_nTotalFields = 3;
                lbModel.m_nReservedFields = 3;
                lbModel.m_bUniqueID = true;
                lbModel.m_sName = "MIXING";
                lbModel.m_sTitle = "Mixing";
                lbModel.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbModel.Add("MODEL", "Model", XDBFieldType.LONG, 4, 0, System.Convert.ToString(0), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbModel.Add("VOLUME", "Volume", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table MOLINK
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoMoLink];
                // MOLINK and MONODE each pair an ID with a LONG FLAG. They have the same shape as
                // the import tables, minus VALID.
                lbTbl.m_nTotalFields = 2;
                lbTbl.m_nReservedFields = 2;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "MOLINK";
                lbTbl.m_sTitle = "MapObjects Link";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("FLAG", "Flag", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table MONODE
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoMoNode];
                // MONODE mirrors MOLINK, so a change to one layout usually belongs in the other.
                lbTbl.m_nTotalFields = 2;
                lbTbl.m_nReservedFields = 2;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "MONODE";
                lbTbl.m_sTitle = "MapObjects Node";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("FLAG", "Flag", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table NODE HOTLINK
                lbGTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoNdHLinks];
                // NDHLINKS has the same six fields, widths and SEQ type as LKHLINKS. A new hotlink
                // column belongs in both.
                lbGTbl.m_nTotalFields = 6;
                lbGTbl.m_nReservedFields = 6;
                lbGTbl.m_bUniqueID = false;
                lbGTbl.m_sName = "NDHLINKS";
                lbGTbl.m_sTitle = "Node Multi Hotlinks";
                lbGTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("SEQ", "Sequence", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("HOTLINK", "Hot Link", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbGTbl.Add("ARG", "Argument", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table NODE
                var lbNodeTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoNode];
                // NODE has nine fields, with coordinates as X, Y and Z in DOUBLE 20 and 9.
                // SELECTED, SYMBOL, SYMSIZE and the handle strings mirror the display fields of
                // LINK.
                lbNodeTbl.m_nTotalFields = 9;
                lbNodeTbl.m_nReservedFields = 9;
                lbNodeTbl.m_bUniqueID = true;
                lbNodeTbl.m_sName = "NODE";
                lbNodeTbl.m_sTitle = "Node Geometry";
                lbNodeTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNodeTbl.Add("SELECTED", "Selected", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNodeTbl.Add("SYMBOL", "Symbol", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNodeTbl.Add("SYMSIZE", "Symbol Size", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNodeTbl.Add("HANDLE", "Handle", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNodeTbl.Add("ANNOHNDL", "Annotation Handle", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // X, Y and Z are the last three NODE fields, after the display and handle fields.
                lbNodeTbl.Add("X", "X", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNodeTbl.Add("Y", "Y", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNodeTbl.Add("Z", "Z", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table NODEQUAL
                var lbNWTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoNodeQual];
                // NODEQUAL stores one DOUBLE INITIAL value per node ID with no default.
                lbNWTbl.m_nTotalFields = 2;
                lbNWTbl.m_nReservedFields = 2;
                lbNWTbl.m_bUniqueID = true;
                lbNWTbl.m_sName = "NODEQUAL";
                lbNWTbl.m_sTitle = "Node Quality";
                lbNWTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNWTbl.Add("INITIAL", "Initial", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table OPERSET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoOperSet];
                // OPERSET uses the set-table shape with the default "New Operation Set".
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "OPERSET";
                lbSTbl.m_sTitle = "Operation Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Operation Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table JCTOUT
                var lbOJTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoJctOut];
                // JCTOUT is one of six single-ID output tables, for junction, tank, reservoir,
                // pipe, pump and valve. Each has counts of 1 and unique IDs.
                lbOJTbl.m_nTotalFields = 1;
                lbOJTbl.m_nReservedFields = 1;
                lbOJTbl.m_bUniqueID = true;
                lbOJTbl.m_sName = "JCTOUT";
                lbOJTbl.m_sTitle = "Output Junction";
                lbOJTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table TANKOUT
                var lbOTTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoTankOut];
                // TANKOUT has the same one-field layout as JCTOUT.
                lbOTTbl.m_nTotalFields = 1;
                lbOTTbl.m_nReservedFields = 1;
                lbOTTbl.m_bUniqueID = true;
                lbOTTbl.m_sName = "TANKOUT";
                lbOTTbl.m_sTitle = "Output Tank";
                lbOTTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table RESOUT
                var lbORTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoResOut];
                // RESOUT has the same one-field layout. Its storage name uses RES, like the
                // reservoir master table.
                lbORTbl.m_nTotalFields = 1;
                lbORTbl.m_nReservedFields = 1;
                lbORTbl.m_bUniqueID = true;
                lbORTbl.m_sName = "RESOUT";
                lbORTbl.m_sTitle = "Output Reservoir";
                lbORTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PIPEOUT
                var lbOPTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPipeOut];
                // PIPEOUT has the same one-field layout as the other output tables.
                lbOPTbl.m_nTotalFields = 1;
                lbOPTbl.m_nReservedFields = 1;
                lbOPTbl.m_bUniqueID = true;
                lbOPTbl.m_sName = "PIPEOUT";
                lbOPTbl.m_sTitle = "Output Pipe";
                lbOPTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PUMPOUT
                var lbOPUTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPumpOut];
                // PUMPOUT has the same one-field layout as the other output tables.
                lbOPUTbl.m_nTotalFields = 1;
                lbOPUTbl.m_nReservedFields = 1;
                lbOPUTbl.m_bUniqueID = true;
                lbOPUTbl.m_sName = "PUMPOUT";
                lbOPUTbl.m_sTitle = "Output Pump";
                lbOPUTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table VALVEOUT
                var lbOVTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoValveOut];
                // VALVEOUT is the last of the six output tables and has the same one-field layout.
                lbOVTbl.m_nTotalFields = 1;
                lbOVTbl.m_nReservedFields = 1;
                lbOVTbl.m_bUniqueID = true;
                lbOVTbl.m_sName = "VALVEOUT";
                lbOVTbl.m_sTitle = "Output Valve";
                lbOVTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PATNDATA
                var lbPIn = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPatnData];
                // PATNDATA allows several rows per pattern ID, ordered by SEQ, with a DOUBLE
                // FACTOR in each row. It also sets m_bNoDefault.
                lbPIn.m_nTotalFields = 3;
                lbPIn.m_nReservedFields = 3;
                lbPIn.m_bUniqueID = false;
                // The same literal 61 appears in GISFDATA. Both have to change together if the
                // slot numbering moves.
                lbPIn.m_nAssocTable = 61;
                lbPIn.m_sName = "PATNDATA";
                lbPIn.m_sTitle = "Pattern Data";
                lbPIn.m_bNoDefault = true;
                lbPIn.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPIn.Add("SEQ", "Sequence", XDBFieldType.DOUBLE, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // FACTOR has no default, so each row must be given its own value.
                lbPIn.Add("FACTOR", "Factor", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PATTERN
                var lbPTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPattern];
                // PATTERN is the header with ID, DESCRIPT and a LONG TYPE. Its rows live in
                // PATNDATA.
                lbPTbl.m_nTotalFields = 3;
                lbPTbl.m_nReservedFields = 3;
                lbPTbl.m_bUniqueID = true;
                lbPTbl.m_sName = "PATTERN";
                lbPTbl.m_sTitle = "Pattern";
                lbPTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Pattern", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PIDGNSET
                var lbSDTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPidgnSet];
                // PIDGNSET uses the set-table shape. Its local, lbSDTbl, is later reused for
                // RUNOPT.
                lbSDTbl.m_nTotalFields = 2;
                lbSDTbl.m_nReservedFields = 2;
                lbSDTbl.m_bUniqueID = true;
                lbSDTbl.m_sName = "PIDGNSET";
                lbSDTbl.m_sTitle = "Pipe Design Set";
                lbSDTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Pipe Design Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PIPE
                var lbPipeTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPipe];
                // PIPE's name and title are always set, but its fields are set only for AQUASUITE
                // and INFOWORKS. In any other edition the PIPE slot keeps zero fields here.
                lbPipeTbl.m_sName = "PIPE";
                // The caption "Pipe Information" applies in every edition, even where no fields
                // are added.
                lbPipeTbl.m_sTitle = "Pipe Information";

                // The AQUASUITE and INFOWORKS pipe layouts differ in ID type (5 against 2), in
                // field order, and in INFOWORKS having a TYPE enum field.
                if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.AQUASUITE)
                {
                    // The AQUASUITE count of 9 matches the nine Add calls that follow. The list
                    // runs through DESCRIPT, the asset fields, MATERIAL, LINING and COST_ID, and
                    // ends with PHASE.
                    lbPipeTbl.m_nTotalFields = 9;
                    lbPipeTbl.m_nReservedFields = 9;
                    lbPipeTbl.m_nIDType = 5;
                    // PIPE, PUMP and VALVE all use the literal 40 for m_nAssocTable. These
                    // literals have to be updated by hand if slots are renumbered.
                    lbPipeTbl.m_nAssocTable = 40;
                    lbPipeTbl.m_bUniqueID = true;
                    lbPipeTbl.m_bFieldEdTable = true;
                    // m_nDescriptField = 2 matches DESCRIPT as the second Add call when counting
                    // from 1. Inserting a field before DESCRIPT would require changing this value.
                    lbPipeTbl.m_nDescriptField = 2;
                    lbPipeTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("DESCRIPT", Resource.STR_Description, XDBFieldType.STRING, 60, 0, "New Pipe", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("YR_INST", Resource.STR_Installation_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("YR_RETIRE", Resource.STR_Retirement_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("ZONE", Resource.STR_Zone, XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    // MATERIAL and LINING allow 40 characters each. COST_ID, below, allows 32 in
                    // both pipe layouts.
                    lbPipeTbl.Add("MATERIAL", Resource.STR_Material, XDBFieldType.STRING, 40, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("LINING", Resource.STR_Lining, XDBFieldType.STRING, 40, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("COST_ID", Resource.STR_Cost_ID, XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("PHASE", Resource.STR_Phase, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                }
                else if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.INFOWORKS)
                {
                    // The INFOWORKS total of 10 counts ID, DESCRIPT, TYPE, YR_INST, YR_RETIRE,
                    // ZONE, PHASE, MATERIAL, LINING and COST_ID.
                    lbPipeTbl.m_nTotalFields = 10;
                    // INFOWORKS adds 10 fields but reserves only 9, so this is the one table where
                    // the reserved count is smaller than the total.
                    lbPipeTbl.m_nReservedFields = 9;
                    lbPipeTbl.m_nIDType = 2;
                    lbPipeTbl.m_nAssocTable = 40;
                    lbPipeTbl.m_bUniqueID = true;
                    lbPipeTbl.m_bFieldEdTable = true;
                    lbPipeTbl.m_nDescriptField = 2;
                    lbPipeTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("DESCRIPT", Resource.STR_Description, XDBFieldType.STRING, 60, 0, "New Pipe", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    // TYPE defaults to "0" and takes its enum strings from GetPipeTypeTag.
                    lbPipeTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "0", -1,
                        true, oFields.GetPipeTypeTag(-1, 9, true), -1, DBFieldLookUpFlag.ENUM_STRING);
                    lbPipeTbl.Add("YR_INST", Resource.STR_Installation_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("YR_RETIRE", Resource.STR_Retirement_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("ZONE", Resource.STR_Zone, XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    // In this branch PHASE comes seventh, before MATERIAL. In the AQUASUITE branch
                    // it is last. Code that reads pipe fields by position gets different columns
                    // depending on the edition.
                    lbPipeTbl.Add("PHASE", Resource.STR_Phase, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("MATERIAL", Resource.STR_Material, XDBFieldType.STRING, 40, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("LINING", Resource.STR_Lining, XDBFieldType.STRING, 40, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPipeTbl.Add("COST_ID", Resource.STR_Cost_ID, XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                }

                // table PIPECNST
                lbPipeTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPipeCnSt];
                // PIPECNST stores a maximum and minimum velocity per ID as DOUBLE values with no
                // defaults.
                lbPipeTbl.m_nTotalFields = 3;
                lbPipeTbl.m_nReservedFields = 3;
                lbPipeTbl.m_bUniqueID = true;
                lbPipeTbl.m_sName = "PIPECNST";
                lbPipeTbl.m_sTitle = "Pipe Constraints";
                lbPipeTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPipeTbl.Add("V_MAX", "Maximum Velocity", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPipeTbl.Add("V_MIN", "Minimum Velocity", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PIPEDGN
                lbPipeTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPipeDgn];
                // PIPEDGN's two curve fields are plain strings with flag NONE. Only the two cost
                // fields below carry AUTO_INDEX.
                lbPipeTbl.m_nTotalFields = 5;
                lbPipeTbl.m_nReservedFields = 5;
                lbPipeTbl.m_bUniqueID = true;
                lbPipeTbl.m_sName = "PIPEDGN";
                lbPipeTbl.m_sTitle = "Pipe Design";
                lbPipeTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPipeTbl.Add("CURVE_DGN", "Design Curve", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPipeTbl.Add("CURVE_ANA", "Analysis Curve", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // The two cost fields use AUTO_INDEX lookups, so they hold IDs of other records as
                // strings, not numbers.
                lbPipeTbl.Add("COST_REPL", "Replacement Cost", XDBFieldType.STRING, 20, 0, "", -1,
                    false, "", -1, DBFieldLookUpFlag.AUTO_INDEX);
                lbPipeTbl.Add("COST_PARA", "Duplication Cost", XDBFieldType.STRING, 20, 0, "", -1,
                    false, "", -1, DBFieldLookUpFlag.AUTO_INDEX);

                // table PIPEHYD
                var lbPipeHTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPipeHyd];
                // PIPEHYD is set up only for AQUASUITE and INFOWORKS. In other editions it keeps
                // just its name and title.
                lbPipeHTbl.m_sName = "PIPEHYD";
                // Naming happens before the edition check. For an edition other than AQUASUITE or
                // INFOWORKS, the PIPEHYD slot keeps only this name and caption.
                lbPipeHTbl.m_sTitle = "Pipe Modeling";

                if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.AQUASUITE)
                {
                    // The AQUASUITE count of 7 matches ID, LENGTH, DIAMETER, ROUGHNESS, MINORLOSS,
                    // TOTALIZER and CHK_VALVE.
                    lbPipeHTbl.m_nTotalFields = 7;
                    lbPipeHTbl.m_nReservedFields = 7;
                    lbPipeHTbl.m_bUniqueID = true;
                    // The literal 63 is shared by both PIPEHYD branches, so a renumbering has to
                    // change it in two places.
                    lbPipeHTbl.m_nAssocTable = 63;
                    lbPipeHTbl.Add3("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // In AQUASUITE, a new pipe defaults to length 100, diameter 12 and roughness
                    // 100.
                    lbPipeHTbl.Add3("LENGTH", Resource.STR_Length, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(100), -1, false, "", -1,
                        DBFieldLookUpFlag.NONE, "", 5);
                    // Convert.ToString(12) gives "12". LENGTH and DIAMETER pass 5 and 6 as their
                    // last Add3 argument, while ROUGHNESS, MINORLOSS and the two switches pass -1.
                    lbPipeHTbl.Add3("DIAMETER", Resource.STR_Diameter, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(12), -1, false, "", -1,
                        DBFieldLookUpFlag.NONE, "", 6);
                    lbPipeHTbl.Add3("ROUGHNESS", Resource.STR_Roughness, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(100), -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // MINORLOSS defaults to 0, through Convert.ToString(0), so new pipes start
                    // with "0" rather than an empty value.
                    lbPipeHTbl.Add3("MINORLOSS", Resource.STR_Minor_Loss, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // TOTALIZER and CHK_VALVE are booleans flagged ENUM_INDEX and default to the
                    // literal string "False".
                    lbPipeHTbl.Add3("TOTALIZER", Resource.STR_Flow_Totalizer, XDBFieldType.BOOLEAN, 1, 0, "False", -1,
                        false, "", -1, DBFieldLookUpFlag.ENUM_INDEX, "", -1);
                    // CHK_VALVE has the same shape as TOTALIZER. Both are booleans defaulting to
                    // "False" with flag ENUM_INDEX.
                    lbPipeHTbl.Add3("CHK_VALVE", Resource.STR_Check_Valve, XDBFieldType.BOOLEAN, 1, 0, "False", -1,
                        false, "", -1, DBFieldLookUpFlag.ENUM_INDEX, "", -1);
                }
                else if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.INFOWORKS)
                {
                    // The INFOWORKS count of 7 matches ID, FROM_INV, TO_INV, LENGTH, DIAMETER,
                    // COEFF and PARALLEL.
                    lbPipeHTbl.m_nTotalFields = 7;
                    lbPipeHTbl.m_nReservedFields = 7;
                    lbPipeHTbl.m_bUniqueID = true;
                    lbPipeHTbl.m_nAssocTable = 63;
                    // This repeats the name and title that were already set before the edition
                    // branch, so it has no effect.
                    lbPipeHTbl.m_sName = "PIPEHYD";
                    lbPipeHTbl.m_sTitle = "Pipe Modeling";
                    // This branch uses plain Add for every field, while the AQUASUITE branch uses
                    // Add3. None of these fields passes the two extra Add3 arguments.
                    lbPipeHTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE);
                    // The INFOWORKS layout replaces roughness and minor loss with invert levels
                    // and a coefficient, and it adds PARALLEL.
                    lbPipeHTbl.Add("FROM_INV", "From Invert", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1,
                        DBFieldLookUpFlag.NONE);
                    // Captions in this branch are fixed English strings such as "To Invert" and
                    // "Length". Unlike the AQUASUITE branch, they do not follow Resource.Culture.
                    lbPipeHTbl.Add("TO_INV", "To Invert", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1,
                        DBFieldLookUpFlag.NONE);
                    lbPipeHTbl.Add("LENGTH", "Length", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1,
                        DBFieldLookUpFlag.NONE);
                    // LENGTH and DIAMETER start empty here, while the AQUASUITE branch gives them
                    // "100" and "12".
                    lbPipeHTbl.Add("DIAMETER", "Diameter", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1,
                        DBFieldLookUpFlag.NONE);
                    lbPipeHTbl.Add("COEFF", "Coefficient", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1,
                        DBFieldLookUpFlag.NONE);
                    // PARALLEL is a LONG of width 11 with no decimals. The INFOWORKS PUMPHYD
                    // declares its own PARALLEL as width 20 with 9.
                    lbPipeHTbl.Add("PARALLEL", "Parallel", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                }

                // table PIPESET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPipeSet];
                // PIPESET uses the set-table shape with the default "New Pipe Set".
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "PIPESET";
                lbSTbl.m_sTitle = "Pipe Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Pipe Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PIPESHP
                var lbCTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPipeShp];
                // The count is 2 (ID and TYPE) plus the six PARAM fields from the loop, so 2 + 6 =
                // 8.
                lbCTbl.m_nTotalFields = 8;
                lbCTbl.m_nReservedFields = 8;
                lbCTbl.m_bUniqueID = true;
                lbCTbl.m_sName = "PIPESHP";
                lbCTbl.m_sTitle = "Pipe Shape";
                // ID and TYPE come first, and the PARAM loop that follows appends the six shape
                // parameters after them.
                lbCTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TYPE is a plain LONG code with no default and no lookup list.
                lbCTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // This gives PARAM1 to PARAM6 with labels Parameter1 to Parameter6, with no space
                // before the number.
                for (i = 1; i <= 6; i++)
                    lbCTbl.Add("PARAM" + i.ToString(), "Parameter" + i.ToString(), XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PIPESPLT
                lbModel = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPipeSplt];
                // PIPESPLT has four fields: ID, a LONG TYPE, a DOUBLE FIXED percentage and a CURVE
                // reference.
                lbModel.m_nTotalFields = 4;
                lbModel.m_nReservedFields = 4;
                lbModel.m_bUniqueID = true;
                lbModel.m_sName = "PIPESPLT";
                lbModel.m_sTitle = "Pipe Flow Split";
                lbModel.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbModel.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // The caption ends in "%", but the value is stored as a plain DOUBLE. Nothing here
                // converts between percent and fraction.
                lbModel.Add("FIXED", "Fixed Flow Split %", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbModel.Add("CURVE", "Flow Split Curve ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1,
                    DBFieldLookUpFlag.AUTO_INDEX);

                // table PISPTSET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPiSptSet];
                // PISPTSET passes an empty DESCRIPT default, unlike most set tables.
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "PISPTSET";
                lbSTbl.m_sTitle = "Flow Split Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table POLYREG
                var lbRTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPolyReg];
                // POLYREG never sets m_bUniqueID and has no ID field, so it keeps whatever default
                // HnTableInfo gives it.
                lbRTbl.m_nTotalFields = 4;
                lbRTbl.m_nReservedFields = 4;
                lbRTbl.m_sName = "POLYREG";
                lbRTbl.m_sTitle = "Polygon Registration";
                // FILE allows 254 characters and comes first, ahead of TYPE, so POLYREG rows are
                // ordered by file rather than by an ID.
                lbRTbl.Add("FILE", "File", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TYPE passes 0 in the seventh argument, where nearly every other field passes -1,
                // and it uses the enum tag for slot 44 from GetPolygonLayerTypeTag.
                lbRTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, System.Convert.ToString(0), 0, true, oFields.GetPolygonLayerTypeTag(-1, 44, true), 0, DBFieldLookUpFlag.ENUM_STRING);
                // JNTIDFLD and USAGEFLD each hold a field name of up to 20 characters.
                lbRTbl.Add("JNTIDFLD", "Junction ID Field", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRTbl.Add("USAGEFLD", "Usage Type Field", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PREMISE
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPremise];
                // PREMISE has ten fields mixing LONG codes, such as TIME_QUAL, DATA_TYPE,
                // VAR_TYPE, OPERATION and COMP_STAT, with DOUBLE values. None of the codes has a
                // lookup list.
                lbTbl.m_nTotalFields = 10;
                lbTbl.m_nReservedFields = 10;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "PREMISE";
                lbTbl.m_sTitle = "Premise";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("TIME_QUAL", "Time Quality", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("QUAL_TIME", "Quality Time", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // DATA_TYPE here is a 4-wide LONG, the same shape ACTION uses and different from
                // ACTGROUP's string.
                lbTbl.Add("DATA_TYPE", "Data Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DATA_ID", "Data ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("VAR_TYPE", "Variable Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("HYD_QUAL", "Hydralic Quality", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("OPERATION", "Operation", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("COMP_VALUE", "Compute Value", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("COMP_STAT", "Compute Status", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PRESSDEM
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPressDem];
                // PRESSDEM stores a DOUBLE FACTOR and a 20-character CURVE_ID per ID. CURVE_ID has
                // flag NONE, so no curve lookup is attached.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "PRESSDEM";
                lbTbl.m_sTitle = "Press Dem";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("FACTOR", "Factor", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("CURVE_ID", "Curve ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PUMP
                var lbPumpTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPump];
                // PUMP has separate layouts for AQUASUITE, INFOSWMM and INFOWORKS. Any other
                // edition keeps it with no fields.
                lbPumpTbl.m_sName = "PUMP";
                // The caption is set once for every edition. An edition that matches none of the
                // three branches gets a named PUMP slot with no fields.
                lbPumpTbl.m_sTitle = "Pump Information";
                if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.AQUASUITE)
                {
                    // The AQUASUITE count of 8 matches ID, DESCRIPT, YR_INST, YR_RETIRE, ZONE,
                    // RATED_PWR, COST_ID and PHASE.
                    lbPumpTbl.m_nTotalFields = 8;
                    lbPumpTbl.m_nReservedFields = 8;
                    // m_nIDType 3 is shared by the AQUASUITE and INFOWORKS pump layouts. PIPE uses
                    // 5 or 2, TANK and RES use 1, and VALVE sets none.
                    lbPumpTbl.m_nIDType = 3;
                    lbPumpTbl.m_nAssocTable = 40;
                    lbPumpTbl.m_bUniqueID = true;
                    lbPumpTbl.m_bFieldEdTable = true;
                    lbPumpTbl.m_nDescriptField = 2;
                    lbPumpTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("DESCRIPT", Resource.STR_Description, XDBFieldType.STRING, 60, 0, "New Pump", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("YR_INST", Resource.STR_Installation_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("YR_RETIRE", Resource.STR_Retirement_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("ZONE", Resource.STR_Zone, XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("RATED_PWR", Resource.STR_Rated_Power, XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    // The pump's COST_ID allows 20 characters, while both pipe layouts allow 32
                    // for the same column name.
                    lbPumpTbl.Add("COST_ID", Resource.STR_Cost_ID, XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("PHASE", Resource.STR_Phase, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                }
                else if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.INFOSWMM)
                {
                    // The INFOSWMM count of 7 matches ID, DESCRIPT, TAG, YR_INST, YR_RETIRE, ZONE
                    // and PHASE. This layout has neither RATED_PWR nor COST_ID.
                    lbPumpTbl.m_nTotalFields = 7;
                    lbPumpTbl.m_nReservedFields = 7;
                    // INFOSWMM gives pumps ID type 43, while AQUASUITE and INFOWORKS use 3.
                    lbPumpTbl.m_nIDType = 43;
                    lbPumpTbl.m_nAssocTable = 40;
                    lbPumpTbl.m_bUniqueID = true;
                    lbPumpTbl.m_bFieldEdTable = true;
                    lbPumpTbl.m_nDescriptField = 2;
                    lbPumpTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("DESCRIPT", Resource.STR_Description, XDBFieldType.STRING, 60, 0, "New Pump", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    // TAG is third, as in the non-AQUASUITE junction layout, with a fixed caption
                    // and 60 characters.
                    lbPumpTbl.Add("TAG", "Tag", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("YR_INST", Resource.STR_Installation_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("YR_RETIRE", Resource.STR_Retirement_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("ZONE", Resource.STR_Zone, XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    // PHASE is last here too, so the only positional difference from AQUASUITE is
                    // TAG taking the place of the power and cost fields.
                    lbPumpTbl.Add("PHASE", Resource.STR_Phase, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                }
                else if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.INFOWORKS)
                {
                    // The INFOWORKS count of 8 lists the same fields as AQUASUITE, but with fixed
                    // English captions and a narrower ZONE.
                    lbPumpTbl.m_nTotalFields = 8;
                    lbPumpTbl.m_nReservedFields = 8;
                    lbPumpTbl.m_nIDType = 3;
                    lbPumpTbl.m_nAssocTable = 40;
                    lbPumpTbl.m_bUniqueID = true;
                    lbPumpTbl.m_bFieldEdTable = true;
                    lbPumpTbl.m_nDescriptField = 2;
                    lbPumpTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    // These captions are literal strings and are not read from Resource, so they
                    // stay in English whatever Resource.Culture is.
                    lbPumpTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Pump", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("YR_INST", "Installation Year", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("YR_RETIRE", "Retirement Year", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    // INFOWORKS uses plain English labels and a 20-character ZONE. The AQUASUITE
                    // branch uses resource labels and 32 characters.
                    lbPumpTbl.Add("ZONE", "Zone", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("RATED_PWR", "Rated Power", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("COST_ID", "Cost ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpTbl.Add("PHASE", "Phase", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                }

                // table PUMPHYD
                var lbPumpHTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPumpHyd];
                // PUMPHYD gets its name and caption before the branch. If none of the three
                // editions matches, the slot keeps no fields, as PUMP does.
                lbPumpHTbl.m_sName = "PUMPHYD";
                lbPumpHTbl.m_sTitle = "Pump Modeling";

                // Each edition gets its own PUMPHYD field list: 12 fields for AQUASUITE, 5 for
                // INFOSWMM and 9 for INFOWORKS.
                if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.AQUASUITE)
                {
                    // The AQUASUITE count of 12 runs from ID through TYPE, ELEVATION, DIAMETER,
                    // HP, the three head fields, the two flow fields, CURVE and NPSH_CURVE.
                    lbPumpHTbl.m_nTotalFields = 12;
                    lbPumpHTbl.m_nReservedFields = 12;
                    lbPumpHTbl.m_bUniqueID = true;
                    // All three PUMPHYD branches use the literal 74, so renumbering slots means
                    // editing it three times.
                    lbPumpHTbl.m_nAssocTable = 74;
                    lbPumpHTbl.Add3("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // In AQUASUITE, TYPE defaults to 1 and passes 1 as its lookup argument, while
                    // the other branches pass -1.
                    lbPumpHTbl.Add3("TYPE", Resource.STR_Type, XDBFieldType.LONG, 4, 0, System.Convert.ToString(1), -1,
                        true, oFields.GetPumpTypeTag(-1, 9, true), 1, DBFieldLookUpFlag.ENUM_STRING, "", -1);
                    // ELEVATION passes 2 as its last Add3 argument, as it does in the AQUASUITE
                    // junction, TANKHYD and VALVEHYD. The other junction branch passes 6.
                    lbPumpHTbl.Add3("ELEVATION", Resource.STR_Elevation, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(100), -1, false, "", -1,
                        DBFieldLookUpFlag.NONE, "", 2);
                    // DIAMETER passes 6 here, as it does in PIPEHYD and VALVEHYD. TANKHYD's
                    // DIAMETER passes 8.
                    lbPumpHTbl.Add3("DIAMETER", Resource.STR_Diameter, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(12), -1, false, "", -1,
                        DBFieldLookUpFlag.NONE, "", 6);
                    // HP passes 9 as its last argument, the only field in this method that does.
                    lbPumpHTbl.Add3("HP", Resource.STR_Constant_Power, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", 9);
                    // The three head fields pass 3 as their last argument, as do RESHYD HEAD and
                    // the VALVEHYD UCL and LCL. All start at "0".
                    lbPumpHTbl.Add3("SHUT_HEAD", Resource.STR_Shutoff_Head, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", 3);
                    lbPumpHTbl.Add3("DSGN_HEAD", Resource.STR_Design_Head, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", 3);
                    // The two flow fields pass 0 as their last argument, the value DEMANDn also
                    // uses. PATTERNn and the ID fields pass -1.
                    lbPumpHTbl.Add3("DSGN_FLOW", Resource.STR_Design_Flow, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", 0);
                    lbPumpHTbl.Add3("HIGH_HEAD", Resource.STR_High_Head, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", 3);
                    lbPumpHTbl.Add3("HIGH_FLOW", Resource.STR_High_Flow, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", 0);
                    // CURVE and NPSH_CURVE both use AUTO_INDEX and start empty. They hold record
                    // IDs as strings, like the CURVE fields of TANKHYD and VALVEHYD.
                    lbPumpHTbl.Add3("CURVE", Resource.STR_Curve, XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.AUTO_INDEX, "", -1);
                    lbPumpHTbl.Add3("NPSH_CURVE", Resource.STR_NPSH_Curve, XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.AUTO_INDEX, "", -1);
                }
                else if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.INFOSWMM)
                {
                    // The INFOSWMM count of 5 matches ID, CURVE, IDEAL_PUMP, ON_DEPTH and
                    // OFF_DEPTH. This branch has no TYPE field.
                    lbPumpHTbl.m_nTotalFields = 5;
                    lbPumpHTbl.m_nReservedFields = 5;
                    lbPumpHTbl.m_bUniqueID = true;
                    lbPumpHTbl.m_nAssocTable = 74;
                    lbPumpHTbl.Add3("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // CURVE is the second field here, whereas the AQUASUITE layout puts it second
                    // to last.
                    lbPumpHTbl.Add3("CURVE", Resource.STR_Curve, XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.AUTO_INDEX, "", -1);
                    // IDEAL_PUMP is a boolean with an empty default, so a new pump carries no
                    // explicit value for it.
                    lbPumpHTbl.Add3("IDEAL_PUMP", "Ideal Pump", XDBFieldType.BOOLEAN, 1, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                    // ON_DEPTH and OFF_DEPTH both default to "100" and pass 6 as their last
                    // argument.
                    lbPumpHTbl.Add3("ON_DEPTH", "Startup Depth", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(100), -1, false, "", -1,
                        DBFieldLookUpFlag.NONE, "", 6);
                    lbPumpHTbl.Add3("OFF_DEPTH", "Shutoff Depth", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(100), -1, false, "", -1,
                        DBFieldLookUpFlag.NONE, "", 6);
                }
                else if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.INFOWORKS)
                {
                    // The INFOWORKS count of 9 matches ID, TYPE, PARALLEL, CAPACITY and the five
                    // head and flow fields.
                    lbPumpHTbl.m_nTotalFields = 9;
                    lbPumpHTbl.m_nReservedFields = 9;
                    lbPumpHTbl.m_bUniqueID = true;
                    lbPumpHTbl.m_nAssocTable = 74;
                    lbPumpHTbl.m_sName = "PUMPHYD";
                    lbPumpHTbl.m_sTitle = "Pump Modeling";
                    lbPumpHTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1,
                        false, "", -1, DBFieldLookUpFlag.NONE);
                    // This TYPE draws its list from GetSewerPumpTypeTag and defaults to "0". The
                    // AQUASUITE TYPE uses GetPumpTypeTag with default "1", so the same column
                    // holds codes from different lists depending on the edition.
                    lbPumpHTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, System.Convert.ToString(0), -1,
                        true, oFields.GetSewerPumpTypeTag(-1, 9, true), -1, DBFieldLookUpFlag.ENUM_STRING);
                    // PARALLEL is a LONG that is also given 9 decimals, the same pattern seen in
                    // other LONG fields here.
                    lbPumpHTbl.Add("PARALLEL", "Parallel", XDBFieldType.LONG, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    // CAPACITY and the head and flow fields that follow start empty here, while
                    // the AQUASUITE branch starts them at "0".
                    lbPumpHTbl.Add("CAPACITY", "Capacity", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpHTbl.Add("SHUT_HEAD", "Shutoff Head", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpHTbl.Add("DSGN_HEAD", "Design Head", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpHTbl.Add("DSGN_FLOW", "Design Flow", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpHTbl.Add("HIGH_HEAD", "High Head", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                    lbPumpHTbl.Add("HIGH_FLOW", "High Flow", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                }

                // table PUMPSET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoPumpSet];
                // PUMPSET uses the set-table shape with the default "New Pump Set".
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "PUMPSET";
                lbSTbl.m_sTitle = "Pump Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Pump Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table QRYSET
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoQrySet];
                // QRYSET has three boolean switches, USE_COLOR, USE_LTYPE and USE_LWIDTH. Their
                // names run parallel to the COLOR, LINE_TYPE and LINE_WIDTH columns of QSETDATA,
                // and none has a default.
                lbTbl.m_nTotalFields = 6;
                lbTbl.m_nReservedFields = 6;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "QRYSET";
                lbTbl.m_sTitle = "Query Set";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Query Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("SCOPE", "Scope", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("USE_COLOR", "Use Color", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("USE_LTYPE", "Use Line Type", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("USE_LWIDTH", "Use Line Width", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table QSETDATA
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoQSetData];
                // QSETDATA allows several rows per set ID. Each row ties a QUERY_ID to a colour, a
                // line type of up to 40 characters and a width.
                lbTbl.m_nTotalFields = 5;
                lbTbl.m_nReservedFields = 5;
                lbTbl.m_bUniqueID = false;
                lbTbl.m_sName = "QSETDATA";
                lbTbl.m_sTitle = "Query Set Data";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("QUERY_ID", "Query ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // COLOR here is a DOUBLE of width 10 with a fixed numeric default, the same shape
                // as the annotation COLOR.
                lbTbl.Add("COLOR", "Color", XDBFieldType.DOUBLE, 10, 0, System.Convert.ToString(65535), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("LINE_TYPE", "Line Type", XDBFieldType.STRING, 40, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("LINE_WIDTH", "Line Width", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table QSSSLK
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoQsssLk];
                // QSSSLK declares 5 fields and QSSSND declares 4, but each adds only ID.
                lbTbl.m_nTotalFields = 5;
                lbTbl.m_nReservedFields = 5;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "QSSSLK";
                lbTbl.m_sTitle = "Query Set - Link";
                // ID is the only field added to this table.
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table QSSSND
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoQsssNd];
                lbTbl.m_nTotalFields = 4;
                lbTbl.m_nReservedFields = 4;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "QSSSND";
                lbTbl.m_sTitle = "Query Set - Node";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table QUALSET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoQualSet];
                // QUALSET sets no m_nTotalFields, unlike the other set tables. It keeps the
                // default value while having two Add calls.
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                // The storage name is QUALSET, and the default description is "New Quality Set".
                lbSTbl.m_sName = "QUALSET";
                lbSTbl.m_sTitle = "Quality Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 60, 0, "New Quality Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table QUERY
                var lbQTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoQuery];
                // QUERY has seven fields. QUERY and QUERY2 each allow 254 characters, and
                // RELATE_IDS is another 254-wide string.
                lbQTbl.m_nTotalFields = 7;
                lbQTbl.m_nReservedFields = 7;
                lbQTbl.m_bUniqueID = true;
                lbQTbl.m_sName = "QUERY";
                lbQTbl.m_sTitle = "DB Query";
                lbQTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbQTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New DB Query", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // ELEMENT and NO_RELATE take literal defaults, "0" and "True", rather than values
                // built with Convert.ToString. Both forms give the same text.
                lbQTbl.Add("ELEMENT", "Element", XDBFieldType.LONG, 4, 0, "0", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbQTbl.Add("NO_RELATE", "No Relate", XDBFieldType.BOOLEAN, 1, 0, "True", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbQTbl.Add("RELATE_IDS", "Relate IDs", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbQTbl.Add("QUERY", "Query", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbQTbl.Add("QUERY2", "Query2", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table RELATE
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoRelate];
                // RELATE has eight fields. AUTO defaults to "True", and PAGE is a DOUBLE of width
                // 11 with no decimals.
                lbTbl.m_nTotalFields = 8;
                lbTbl.m_nReservedFields = 8;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "RELATE";
                lbTbl.m_sTitle = "Output Relate";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Output Relate", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("AUTO", "Auto", XDBFieldType.BOOLEAN, 1, 0, "True", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("SCENARIO", "Scenario", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("SIMULATION", "Simulation", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("REPORT", "Report", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("PAGE", "Page", XDBFieldType.DOUBLE, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("EXTERNAL", "External", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table REPORT
                tblContour = m_oTableInfo[GlobalEnum.TableInfo.TableInfoReport];
                // tblContour is reused here and now refers to the REPORT slot, not the contour
                // slot. Any code added below that still uses tblContour changes REPORT.
                tblContour.m_nTotalFields = 13;
                tblContour.m_nReservedFields = 13;
                tblContour.m_bUniqueID = true;
                tblContour.m_sName = "REPORT";
                tblContour.m_sTitle = "Report";
                tblContour.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Report", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TITLE1 to TITLE3 each allow 80 characters, the widest caption-style text in this
                // method.
                tblContour.Add("TITLE1", "Title1", XDBFieldType.STRING, 80, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("TITLE2", "Title2", XDBFieldType.STRING, 80, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("TITLE3", "Title3", XDBFieldType.STRING, 80, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("FILE", "File", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("PAGESIZE", "Page Size", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("STATUS", "Status", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("NODE", "Node", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("LINK", "Link", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("SUMMARY", "Summary", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("MESSAGE", "Message", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                tblContour.Add("STATISTIC", "Statistic", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table RESERVOIR
                var lbRsrvTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoRes];
                // RES uses m_nIDType 1 and the literal 51, the same values TANK uses.
                lbRsrvTbl.m_nTotalFields = 7;
                lbRsrvTbl.m_nReservedFields = 7;
                lbRsrvTbl.m_nIDType = 1;
                lbRsrvTbl.m_nAssocTable = 51;
                lbRsrvTbl.m_bUniqueID = true;
                lbRsrvTbl.m_bFieldEdTable = true;
                lbRsrvTbl.m_nDescriptField = 2;
                // The reservoir table's physical name is RES, not RESERVOIR.
                lbRsrvTbl.m_sName = "RES";
                lbRsrvTbl.m_sTitle = "Reservoir Information";
                lbRsrvTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // All RES captions come from Resource strings read under the culture set at the
                // top of Init. TANK uses fixed English captions for the same columns.
                lbRsrvTbl.Add("DESCRIPT", Resource.STR_Description, XDBFieldType.STRING, 60, 0, "New Reservoir", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRsrvTbl.Add("YR_INST", Resource.STR_Installation_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRsrvTbl.Add("YR_RETIRE", Resource.STR_Retirement_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRsrvTbl.Add("ZONE", Resource.STR_Zone, XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRsrvTbl.Add("COST_ID", Resource.STR_Cost_ID, XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRsrvTbl.Add("PHASE", Resource.STR_Phase, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table RESHYD
                var lbRTbl2 = m_oTableInfo[GlobalEnum.TableInfo.TableInfoResHyd];
                // RESHYD has four fields and uses the literal 85 as its associated table.
                lbRTbl2.m_nTotalFields = 4;
                lbRTbl2.m_nReservedFields = 4;
                lbRTbl2.m_bUniqueID = true;
                lbRTbl2.m_nAssocTable = 85;
                lbRTbl2.m_sName = "RESHYD";
                lbRTbl2.m_sTitle = "Reservoir Modeling";
                lbRTbl2.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TYPE defaults to "2", takes its list from GetReservoirTypeTag, and passes -1 in
                // the lookup position. VALVEHYD passes 0 there, and the AQUASUITE PUMPHYD passes
                // 1.
                lbRTbl2.Add("TYPE", Resource.STR_Type, XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1,
                    true, oFields.GetReservoirTypeTag(-1, 9, true), -1, DBFieldLookUpFlag.ENUM_STRING);
                // HEAD is a DOUBLE with 0 decimals, unlike the 9 used by the other numeric
                // hydraulic fields.
                lbRTbl2.Add3("HEAD", Resource.STR_Head, XDBFieldType.DOUBLE, 20, 0, "", -1,
                    false, "", -1, DBFieldLookUpFlag.NONE, "", 3);
                // PATTERN is added with plain Add but carries PATTERN_INDEX, while HEAD just above
                // uses Add3. Plain Add and Add3 are mixed within one table.
                lbRTbl2.Add("PATTERN", Resource.STR_Pattern, XDBFieldType.STRING, 20, 0, "", -1,
                    false, "", -1, DBFieldLookUpFlag.PATTERN_INDEX);

                // table RPTDATA
                var lbRpIn = m_oTableInfo[GlobalEnum.TableInfo.TableInfoRptData];
                // RPTDATA allows several rows per ID and sets m_bNoDefault. Each row holds an
                // OPTION and a VARIABLE code, an ELEM_ID and a DOUBLE VALUE.
                lbRpIn.m_nTotalFields = 5;
                lbRpIn.m_nReservedFields = 5;
                lbRpIn.m_bUniqueID = false;
                lbRpIn.m_bNoDefault = true;
                lbRpIn.m_sName = "RPTDATA";
                lbRpIn.m_sTitle = "Report Data";
                lbRpIn.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRpIn.Add("OPTION", "Option", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRpIn.Add("VARIABLE", "Variable", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRpIn.Add("ELEM_ID", "Element ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRpIn.Add("VALUE", "Value", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table RULE
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoRule];
                // RULE has three fields and uses a 20-character STATEMENT, far shorter than
                // LOGIC's 254.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "RULE";
                lbTbl.m_sTitle = "Rule";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DATA_TYPE", "Data Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("STATEMENT", "Statement", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table RUNOPT
                lbSDTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoRunOpt];
                // lbSDTbl, first used for PIDGNSET, now refers to RUNOPT. The count of 21 matches
                // the Add calls that follow.
                lbSDTbl.m_nTotalFields = 21;
                lbSDTbl.m_nReservedFields = 21;
                lbSDTbl.m_bUniqueID = true;
                lbSDTbl.m_sName = "RUNOPT";
                lbSDTbl.m_sTitle = "Simulation Options";
                lbSDTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Simulation Option", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("FLOW_UNIT", "Flow Unit", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("LOAD_PATN", "Load Pattern", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("LOAD_SCALE", "Load Scale", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("ACCURACY", "Accuracy", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("MIN_TRAVEL", "Minimum Travel Distance", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // Several RUNOPT fields use their column name as the caption, such as LD_PATN_TP,
                // COST_REPL and the PF_ fields. The user sees those raw names.
                lbSDTbl.Add("LD_PATN_TP", "LD_PATN_TP", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("MAX_VEL", "Maximum Velocity", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("MIN_VEL", "Minimum Velocity", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("MANNING", "Manning", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("DGN_CURVE", "Design Curve", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("ANA_CURVE", "Analysis Curve", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // COST_REPL here has flag NONE, while PIPEDGN's COST_REPL uses AUTO_INDEX. The
                // same column name carries different lookup behaviour in the two tables.
                lbSDTbl.Add("COST_REPL", "COST_REPL", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("COST_DUP", "COST_DUP", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("PF_K", "PF_K", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("PF_P", "PF_P", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("PF_A", "PF_A", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("PF_B", "PF_B", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("PF_C", "PF_C", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSDTbl.Add("PF_D", "PF_D", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table SCENARIO
                lbPTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoScenario];
                // lbPTbl, first used for PATTERN, now refers to SCENARIO.
                lbPTbl.m_nTotalFields = 22;
                lbPTbl.m_nReservedFields = 22;
                lbPTbl.m_bUniqueID = true;
                lbPTbl.m_sName = "SCENARIO";
                lbPTbl.m_sTitle = "Scenario";
                lbPTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Scenario", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("PARENT", "Parent", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // FAC_TYPE is the only SCENARIO field with a non-empty numeric default, "1".
                lbPTbl.Add("FAC_TYPE", "Facility Type", XDBFieldType.LONG, 4, 0, System.Convert.ToString(1), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // Each *_SET field stores another record's ID as a 20-character string with flag
                // NONE. No lookup ties them to the set tables here.
                lbPTbl.Add("QUERY_SET", "Query Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("USE_TIME", "Use Time", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("TIME_SET", "Time Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("USE_REPORT", "Use Report", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("REPORT_SET", "Report Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("USE_OPTION", "Use Option", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("OPTION_SET", "Option Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("MH_SET", "Manhole Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("WELL_SET", "Wet Well Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("PIPE_SET", "Pipe Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("PUMP_SET", "Pump Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("XLOAD_SET", "Extra Loading Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("PIDGN_SET", "Pipe Design Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("CTRL_SET", "Control Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPTbl.Add("OPER_SET", "Operation Set", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table SCADASYS
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoSCADASys];
                // SCADASYS declares 3 fields but adds 4.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "SCADASYS";
                lbTbl.m_sTitle = "SCADA System";
                // SCADASYS rows hold a meter name, a DOUBLE scale factor and a LONG flow unit.
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("METER_NAME", "Meter Name", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("SCALE_FACT", "Scale Fact", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("FLOW_UNIT", "Flow Unit", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table SDALINK
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoSDALink];
                // SDALINK sets SCALE_FACT to "1" and FLOW_UNIT to "0" with literal strings, so a
                // new link mapping starts unscaled.
                lbTbl.m_nTotalFields = 6;
                lbTbl.m_nReservedFields = 6;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "SDALINK";
                lbTbl.m_sTitle = "SCADA Link";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("METER_NAME", "Meter Name", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("SCALE_FACT", "Scale Factor", XDBFieldType.DOUBLE, 20, 9, "1", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("FLOW_UNIT", "Flow Unit", XDBFieldType.LONG, 4, 0, "0", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("UPPER_LVL", "Upper Level", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("OFFSET", "Offset", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table SDANODE
                var lbSJTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoSDANode];
                // SDANODE swaps FLOW_UNIT for PRESS_UNIT and adds LOWER_LVL. Its scale factor
                // defaults to "1", as in SDALINK.
                lbSJTbl.m_nTotalFields = 7;
                lbSJTbl.m_nReservedFields = 7;
                lbSJTbl.m_bUniqueID = true;
                lbSJTbl.m_sName = "SDANODE";
                lbSJTbl.m_sTitle = "SCADA Node";
                lbSJTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSJTbl.Add("METER_NAME", "Meter Name", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSJTbl.Add("SCALE_FACT", "Scale Factor", XDBFieldType.DOUBLE, 20, 9, "1", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSJTbl.Add("PRESS_UNIT", "Press Unit", XDBFieldType.LONG, 4, 0, "0", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSJTbl.Add("LOWER_LVL", "Lower Level", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSJTbl.Add("UPPER_LVL", "Upper Level", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSJTbl.Add("OFFSET", "Offset", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table SDAPUMP
                var lbRPTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoSDAPump];
                // SDAPUMP gives both FLOW_FACT and SPEED_FACT the literal default "1", and
                // STAT_TYPE starts at "0".
                lbRPTbl.m_nTotalFields = 8;
                lbRPTbl.m_nReservedFields = 8;
                lbRPTbl.m_bUniqueID = true;
                lbRPTbl.m_sName = "SDAPUMP";
                lbRPTbl.m_sTitle = "SCADA Pump";
                lbRPTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRPTbl.Add("METER_NAME", "Meter Name", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRPTbl.Add("STAT_TYPE", "Stastic Type", XDBFieldType.LONG, 4, 0, "0", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRPTbl.Add("CUTOFF_VAL", "Cutoff Value", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRPTbl.Add("FLOW_FACT", "Flow Factor", XDBFieldType.DOUBLE, 20, 9, "1", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRPTbl.Add("NOM_SPEED", "Normal Speed", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRPTbl.Add("SPEED_FACT", "Speed Factor", XDBFieldType.DOUBLE, 20, 9, "1", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbRPTbl.Add("OFFSET", "Offset", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table SDASET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoSDASet];
                // SDASET uses the set-table shape with the default "New SCADA Set".
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "SDASET";
                lbSTbl.m_sTitle = "SCADA Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 60, 0, "New SCADA Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table SDATANK
                var lbSNTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoSDATank];
                // SDATANK has two unit codes, LEVEL_TYPE and LEVEL_UNIT, both starting at "0",
                // plus lower and upper levels and an offset.
                lbSNTbl.m_nTotalFields = 8;
                lbSNTbl.m_nReservedFields = 8;
                lbSNTbl.m_bUniqueID = true;
                lbSNTbl.m_sName = "SDATANK";
                lbSNTbl.m_sTitle = "SCADA Tank";
                lbSNTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSNTbl.Add("METER_NAME", "Meter Name", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSNTbl.Add("SCALE_FACT", "Scale Factor", XDBFieldType.DOUBLE, 20, 9, "1", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSNTbl.Add("LEVEL_TYPE", "Level Type", XDBFieldType.LONG, 4, 0, "0", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSNTbl.Add("LEVEL_UNIT", "Level Unit", XDBFieldType.LONG, 4, 0, "0", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSNTbl.Add("LOWER_LVL", "Lower Level", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSNTbl.Add("UPPER_LVL", "Upper Level", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSNTbl.Add("OFFSET", "Offset", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table SDAVALVE
                var lbXTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoSDAValve];
                // In SDAVALVE, METER_NAME allows 60 characters where the other SCADA tables allow
                // 20, and SCALE_FACT has no default.
                lbXTbl.m_nTotalFields = 6;
                lbXTbl.m_nReservedFields = 6;
                lbXTbl.m_bUniqueID = true;
                lbXTbl.m_sName = "SDAVALVE";
                lbXTbl.m_sTitle = "SCADA Valve";
                lbXTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbXTbl.Add("METER_NAME", "Meter Name", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbXTbl.Add("SCALE_FACT", "Scale Factor", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbXTbl.Add("FLOW_UNIT", "Flow Unit", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbXTbl.Add("PRESS_UNIT", "Press Unit", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbXTbl.Add("OFFSET", "Offset", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table SELSET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoSelSet];
                // SELSET adds a DOUBLE COLOR of width 10, with no default, to the set-table shape.
                lbSTbl.m_nTotalFields = 3;
                lbSTbl.m_nReservedFields = 3;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "SELSET";
                lbSTbl.m_sTitle = "Selection Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Selection Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("COLOR", "Color", XDBFieldType.DOUBLE, 10, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table SOURCE
                var lbInTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoSource];
                // SOURCE holds a LONG TYPE, a DOUBLE SOURCE value and a pattern ID as a plain
                // string, one record per ID.
                lbInTbl.m_nTotalFields = 4;
                lbInTbl.m_nReservedFields = 4;
                lbInTbl.m_bUniqueID = true;
                lbInTbl.m_sName = "SOURCE";
                lbInTbl.m_sTitle = "Source";
                lbInTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbInTbl.Add("TYPE", "Type", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbInTbl.Add("SOURCE", "Source", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbInTbl.Add("PATTERN", "Pattern", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table LKSTATUS
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoStatus];
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "LKSTATUS";
                lbTbl.m_sTitle = "Status Set";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // STATUS starts at the literal "0", and SETTING has no default.
                lbTbl.Add("STATUS", "Status", XDBFieldType.LONG, 4, 0, "0", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // SETTING is a LONG that is also given 9 decimals, and the same pattern appears in
                // NDSTATUS and the Link Status table.
                lbTbl.Add("SETTING", "Setting", XDBFieldType.LONG, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table TANK
                var lbTankTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoTank];
                // TANK shares m_nIDType 1 and the literal 51 with RES, and sets the same edit and
                // description flags as the other master element tables.
                lbTankTbl.m_nTotalFields = 7;
                lbTankTbl.m_nReservedFields = 7;
                lbTankTbl.m_nIDType = 1;
                lbTankTbl.m_nAssocTable = 51;
                lbTankTbl.m_bUniqueID = true;
                lbTankTbl.m_bFieldEdTable = true;
                lbTankTbl.m_nDescriptField = 2;
                lbTankTbl.m_sName = "TANK";
                lbTankTbl.m_sTitle = "Tank Information";
                lbTankTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // TANK uses fixed English captions. VALVE and RES use Resource strings for the
                // same columns, so only their captions follow the culture.
                lbTankTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Tank", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTankTbl.Add("YR_INST", "Installation Year", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTankTbl.Add("YR_RETIRE", "Retirement Year", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTankTbl.Add("ZONE", "Zone", XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTankTbl.Add("COST_ID", "Cost ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTankTbl.Add("PHASE", "Phase", XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table TANKHYD
                var lbTank2Tbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoTankHyd];
                // The count of 10 matches the ten fields that follow: nine added with Add3 and
                // OVERFLOW added with plain Add.
                lbTank2Tbl.m_nTotalFields = 10;
                lbTank2Tbl.m_nReservedFields = 10;
                lbTank2Tbl.m_bUniqueID = true;
                // TANKHYD links to TANK in slot 101.
                lbTank2Tbl.m_nAssocTable = 101;
                lbTank2Tbl.m_sName = "TANKHYD";
                lbTank2Tbl.m_sTitle = "Tank Modeling";
                lbTank2Tbl.Add3("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1,
                    false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                // TYPE defaults to "2" and takes its list from GetTankTypeTag, passing -1 in the
                // lookup position.
                lbTank2Tbl.Add3("TYPE", "Type", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1,
                    true, oFields.GetTankTypeTag(-1, 9, true), -1, DBFieldLookUpFlag.ENUM_STRING, "", -1);
                // ELEVATION defaults to "0" here, while PUMPHYD and VALVEHYD start it at "100".
                lbTank2Tbl.Add3("ELEVATION", "Elevation", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1, false, "", -1,
                    DBFieldLookUpFlag.NONE, "", 2);
                lbTank2Tbl.Add3("MIN_LEVEL", "Minimum Level", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1, false, "", -1,
                    DBFieldLookUpFlag.NONE, "", 2);
                lbTank2Tbl.Add3("MAX_LEVEL", "Maximum Level", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1, false, "", -1,
                    DBFieldLookUpFlag.NONE, "", 2);
                lbTank2Tbl.Add3("INIT_LEVEL", "Initial Level", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1, false, "", -1,
                    DBFieldLookUpFlag.NONE, "", 2);
                // DIAMETER passes 8 and MIN_VOLUME passes 7 as their last Add3 argument. The level
                // fields pass 2.
                lbTank2Tbl.Add3("DIAMETER", "Diameter", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1, false, "", -1,
                    DBFieldLookUpFlag.NONE, "", 8);
                lbTank2Tbl.Add3("MIN_VOLUME", "Minimum Volume", XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(0), -1, false, "", -1,
                    DBFieldLookUpFlag.NONE, "", 7);
                // CURVE uses AUTO_INDEX and starts empty, like the curve fields in PUMPHYD and
                // VALVEHYD.
                lbTank2Tbl.Add3("CURVE", "Curve", XDBFieldType.STRING, 20, 0, "", -1,
                    false, "", -1, DBFieldLookUpFlag.AUTO_INDEX, "", -1);
                // The last field uses plain Add instead of Add3, so it passes no extra values.
                lbTank2Tbl.Add("OVERFLOW", "Allow Overflow", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table TANKQUAL
                var lbTankWTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoTankQual];
                // TANKQUAL stores one DOUBLE REACTION per tank ID with no default.
                lbTankWTbl.m_nTotalFields = 2;
                lbTankWTbl.m_nReservedFields = 2;
                lbTankWTbl.m_bUniqueID = true;
                lbTankWTbl.m_sName = "TANKQUAL";
                lbTankWTbl.m_sTitle = "Tank Quality";
                lbTankWTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTankWTbl.Add("REACTION", "Reaction", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table TANKSET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoTankSet];
                // TANKSET uses the set-table shape with the default "New Tank Set".
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "TANKSET";
                lbSTbl.m_sTitle = "Tank Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 60, 0, "New Tank Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table TIME
                var lbSGTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoTime];
                // The count is ID, DESCRIPT and STEADY plus 9 value and unit pairs, so 3 + 9 × 2 =
                // 21.
                lbSGTbl.m_nTotalFields = 21;
                lbSGTbl.m_nReservedFields = 21;
                lbSGTbl.m_bUniqueID = true;
                lbSGTbl.m_sName = "TIME";
                // The caption equals the storage name, "TIME", where most tables give a separate
                // readable title.
                lbSGTbl.m_sTitle = "TIME";
                lbSGTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "New Time", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("STEADY", "Steady Status", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // DUR and each later time value are 12-character strings, and each is followed by
                // its own LONG unit field. The pairs must stay adjacent to keep the count of 21.
                lbSGTbl.Add("DUR", "Duration", XDBFieldType.STRING, 12, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // Every _UNIT field defaults to 2, so new time records start with the same unit on
                // every step and start value.
                lbSGTbl.Add("DUR_UNIT", "Duration Unit", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("HYSP", "Hydraulic Timestep", XDBFieldType.STRING, 12, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("HYSP_UNIT", "Hydraulic TimestepUnit", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("PNSP", "Pattern Timestep", XDBFieldType.STRING, 12, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("PNSP_UNIT", "Pattern Timestep Unit", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("PNST", "Pattern Start", XDBFieldType.STRING, 12, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("PNST_UNIT", "Pattern Start Unit", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("QASP", "Quality Timestep", XDBFieldType.STRING, 12, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("QASP_UNIT", "Quality Timestep Unit", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("RPSP", "Report Timestep", XDBFieldType.STRING, 12, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("RPSP_UNIT", "Report Timestep Unit", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("RPST", "Report Start", XDBFieldType.STRING, 12, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("RPST_UNIT", "Report Start Unit", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("RUSP", "Rule Timestep", XDBFieldType.STRING, 12, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("RUSP_UNIT", "Rule Timestep Unit", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // RUNST and RUNST_UNIT form the last pair, giving nine value and unit pairs after
                // ID, DESCRIPT and STEADY.
                lbSGTbl.Add("RUNST", "Start Clocktime", XDBFieldType.STRING, 12, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSGTbl.Add("RUNST_UNIT", "Start Clocktime Unit", XDBFieldType.LONG, 4, 0, System.Convert.ToString(2), -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table VALVE
                var lbValveTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoValve];
                // VALVE sets no m_nIDType, unlike TANK, RES, PIPE and PUMP, so it keeps
                // HnTableInfo's default for that field.
                lbValveTbl.m_nTotalFields = 7;
                lbValveTbl.m_nReservedFields = 7;
                // The literal 40 matches PIPE and PUMP and has to be updated by hand if slots
                // move.
                lbValveTbl.m_nAssocTable = 40;
                lbValveTbl.m_bUniqueID = true;
                lbValveTbl.m_bFieldEdTable = true;
                lbValveTbl.m_nDescriptField = 2;
                lbValveTbl.m_sName = "VALVE";
                lbValveTbl.m_sTitle = "Valve Information";
                lbValveTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbValveTbl.Add("DESCRIPT", Resource.STR_Description, XDBFieldType.STRING, 60, 0, "New Valve", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbValveTbl.Add("YR_INST", Resource.STR_Installation_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbValveTbl.Add("YR_RETIRE", Resource.STR_Retirement_Year, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbValveTbl.Add("ZONE", Resource.STR_Zone, XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbValveTbl.Add("COST_ID", Resource.STR_Cost_ID, XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbValveTbl.Add("PHASE", Resource.STR_Phase, XDBFieldType.LONG, 4, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table VALVEHYD
                var lbValve2Tbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoValveHyd];
                // The count of 10 matches ID, TYPE, ELEVATION, DIAMETER, SETTING, MINORLOSS,
                // CURVE, PID, UCL and LCL.
                lbValve2Tbl.m_nTotalFields = 10;
                lbValve2Tbl.m_nReservedFields = 10;
                lbValve2Tbl.m_bUniqueID = true;
                // VALVEHYD links to VALVE in slot 106.
                lbValve2Tbl.m_nAssocTable = 106;
                lbValve2Tbl.m_sName = "VALVEHYD";
                lbValve2Tbl.m_sTitle = "Valve Modeling";
                lbValve2Tbl.Add3("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1,
                    false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                // TYPE defaults to "0", passes 0 in the lookup position, and takes its list from
                // GetValveTypeTag.
                lbValve2Tbl.Add3("TYPE", Resource.STR_Type, XDBFieldType.LONG, 4, 0, System.Convert.ToString(0), -1,
                    true, oFields.GetValveTypeTag(-1, 9, true), 0, DBFieldLookUpFlag.ENUM_STRING, "", -1);
                // ELEVATION defaults to "100" and DIAMETER to "12", the same starting values as
                // the AQUASUITE pipe and pump hydraulics.
                lbValve2Tbl.Add3("ELEVATION", Resource.STR_Elevation, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(100), -1, false, "", -1,
                    DBFieldLookUpFlag.NONE, "", 2);
                lbValve2Tbl.Add3("DIAMETER", Resource.STR_Diameter, XDBFieldType.DOUBLE, 20, 9, System.Convert.ToString(12), -1, false, "", -1,
                    DBFieldLookUpFlag.NONE, "", 6);
                // SETTING and MINORLOSS have no defaults and pass -1 as their last argument.
                lbValve2Tbl.Add3("SETTING", Resource.STR_Setting, XDBFieldType.DOUBLE, 20, 9, "", -1,
                    false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                lbValve2Tbl.Add3("MINORLOSS", Resource.STR_Minor_Loss, XDBFieldType.DOUBLE, 20, 9, "", -1,
                    false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                lbValve2Tbl.Add3("CURVE", Resource.STR_Curve, XDBFieldType.STRING, 20, 0, "", -1,
                    false, "", -1, DBFieldLookUpFlag.AUTO_INDEX, "", -1);
                // PID holds a control ID as a 20-character string with flag NONE.
                lbValve2Tbl.Add3("PID", Resource.STR_Control_ID, XDBFieldType.STRING, 20, 0, "", -1,
                    false, "", -1, DBFieldLookUpFlag.NONE, "", -1);
                // UCL and LCL both pass 3 as their last argument, like the head fields, and start
                // empty.
                lbValve2Tbl.Add3("UCL", Resource.STR_Upper_Level, XDBFieldType.DOUBLE, 20, 9, "", -1,
                    false, "", -1, DBFieldLookUpFlag.NONE, "", 3);
                lbValve2Tbl.Add3("LCL", Resource.STR_Lower_Level, XDBFieldType.DOUBLE, 20, 9, "", -1,
                    false, "", -1, DBFieldLookUpFlag.NONE, "", 3);

                // table VALVESET
                lbSTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoValveSet];
                // VALVESET uses the set-table shape with the default "New Valve Set".
                lbSTbl.m_nTotalFields = 2;
                lbSTbl.m_nReservedFields = 2;
                lbSTbl.m_bUniqueID = true;
                lbSTbl.m_sName = "VALVESET";
                lbSTbl.m_sTitle = "Valve Set";
                lbSTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 60, 0, "New Valve Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table VERTEX
                var lbVTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoVertex];
                // VERTEX allows several rows per ID. Each row holds a LONG SEQ, a DOUBLE BULGE and
                // a point.
                lbVTbl.m_nTotalFields = 6;
                lbVTbl.m_nReservedFields = 6;
                lbVTbl.m_bUniqueID = false;
                lbVTbl.m_sName = "VERTEX";
                lbVTbl.m_sTitle = "Vertex";
                lbVTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbVTbl.Add("SEQ", "Sequence", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // BULGE uses 9 decimals, while the coordinates that follow use 6.
                lbVTbl.Add("BULGE", "Bulge", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // Vertex coordinates keep 6 decimals, while NODE and GRID keep 9.
                lbVTbl.Add("X", "X", XDBFieldType.DOUBLE, 20, 6, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbVTbl.Add("Y", "Y", XDBFieldType.DOUBLE, 20, 6, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbVTbl.Add("Z", "Z", XDBFieldType.DOUBLE, 20, 6, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table EXTRA LOAD
                var lbEXTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoXLoad];
                lbEXTbl.m_nTotalFields = 6;
                lbEXTbl.m_nReservedFields = 6;
                // XLOAD allows several rows per ID, each with a DISABLED switch, a LOAD, a PATTERN
                // and a COVERAGE.
                lbEXTbl.m_bUniqueID = false;
                lbEXTbl.m_sName = "XLOAD";
                lbEXTbl.m_sTitle = "Extra Load";
                lbEXTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbEXTbl.Add("DISABLED", "Disabled", XDBFieldType.BOOLEAN, 1, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbEXTbl.Add("LOAD", "Load", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // PATTERN carries PATTERN_INDEX, like DEMAND's PATTERNn and RESHYD's PATTERN.
                lbEXTbl.Add("PATTERN", "Pattern", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.PATTERN_INDEX);
                lbEXTbl.Add("COVERAGE", "Coverage", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table EXTRA LOAD SET
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoXLoadSet];
                // XLOADSET passes an empty DESCRIPT default, unlike most set tables.
                lbTbl.m_nTotalFields = 2;
                lbTbl.m_nReservedFields = 2;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "XLOADSET";
                lbTbl.m_sTitle = "Extra Load Set";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table EXCHANGE - LINK
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoXngLink];
                // XNGlink and XNGNODE each pair an ID with a LONG TYPE of width 11.
                lbTbl.m_nTotalFields = 2;
                lbTbl.m_nReservedFields = 2;
                lbTbl.m_bUniqueID = true;
                // The name XNGlink is written in mixed case, unlike XNGNODE and every other table
                // name.
                lbTbl.m_sName = "XNGlink";
                lbTbl.m_sTitle = "Exchange - Link";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("TYPE", "Type", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table EXCHANGE - NODE
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoXngNode];
                // XNGNODE mirrors the link table, except that its storage name is entirely upper
                // case.
                lbTbl.m_nTotalFields = 2;
                lbTbl.m_nReservedFields = 2;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "XNGNODE";
                lbTbl.m_sTitle = "Exchange - Node";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("TYPE", "Type", XDBFieldType.LONG, 11, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table NAMEVIEW
                var lbNViewTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoNameView];
                // NAMEVIEW stores one rectangle per NAME as LEFT, BOTTOM, RIGHT and TOP, all
                // DOUBLE 20 and 9. NAME allows 254 characters.
                lbNViewTbl.m_nTotalFields = 5;
                lbNViewTbl.m_nReservedFields = 5;
                // NAMEVIEW never sets m_bUniqueID and is keyed by NAME rather than ID.
                lbNViewTbl.m_sName = "NAMEVIEW";
                lbNViewTbl.m_sTitle = "Named Views";
                lbNViewTbl.Add("NAME", "Name", XDBFieldType.STRING, 254, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNViewTbl.Add("LEFT", "Left", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNViewTbl.Add("BOTTOM", "Bottom", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNViewTbl.Add("RIGHT", "Right", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbNViewTbl.Add("TOP", "Top", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PIPE CONTROL
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLkCtrl];
                // LKCTRL and NDCTRL each declare 12 fields but add only ID.
                lbTbl.m_nTotalFields = 12;
                lbTbl.m_nReservedFields = 12;
                lbTbl.m_bUniqueID = false;
                lbTbl.m_sName = "LKCTRL";
                lbTbl.m_sTitle = "Pipe Control";
                // ID is the only field added to LKCTRL. NDCTRL below follows the same pattern.
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table NODE CONTROL
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoNdCtrl];
                lbTbl.m_nTotalFields = 12;
                lbTbl.m_nReservedFields = 12;
                lbTbl.m_bUniqueID = false;
                lbTbl.m_sName = "NDCTRL";
                lbTbl.m_sTitle = "Node Control";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table NODE STATUS
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoNdStatus];
                // NDSTATUS has three fields. STATUS starts at "0", and SETTING is declared as LONG
                // 20 with 9 decimals.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "NDSTATUS";
                lbTbl.m_sTitle = "Node Status";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("STATUS", "Status", XDBFieldType.LONG, 4, 0, "0", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("SETTING", "Setting", XDBFieldType.LONG, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table LINK STATUS
                lbTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLkStatus];
                // The link status block repeats the three-field layout of the node status table.
                lbTbl.m_nTotalFields = 3;
                lbTbl.m_nReservedFields = 3;
                lbTbl.m_bUniqueID = true;
                lbTbl.m_sName = "LKSTATUS";
                lbTbl.m_sTitle = "Link Status";
                lbTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("STATUS", "Status", XDBFieldType.LONG, 4, 0, "0", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbTbl.Add("SETTING", "Setting", XDBFieldType.LONG, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table PROTMSG
                var lbPrMsgTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoProtectorMsg];
                // PROTMSG does not set m_bUniqueID, so it keeps HnTableInfo's default. MSGDATE is
                // kept as a 20-character string, not a date type.
                lbPrMsgTbl.m_nTotalFields = 4;
                lbPrMsgTbl.m_nReservedFields = 4;
                lbPrMsgTbl.m_sName = "PROTMSG";
                lbPrMsgTbl.m_sTitle = "Protector Message";
                lbPrMsgTbl.Add("ID", "ID", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPrMsgTbl.Add("DESCRIPT", "Description", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbPrMsgTbl.Add("STATUS", "STATUS", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                // STATUS and MSGDATE use their column names as captions.
                lbPrMsgTbl.Add("MSGDATE", "MSGDATE", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // Slots 120 and 121 get only a name. They have no fields, no title and no counts.
                m_oTableInfo[GlobalEnum.TableInfo.TableInfoMRRule].m_sName = "MRRULE";
                // MRRULE and MRWARN get only m_sName. Every other property keeps what the fresh
                // HnTableInfo holds.
                m_oTableInfo[GlobalEnum.TableInfo.TableInfoMRWarn].m_sName = "MRWARN";

                // Landuse Coeff II
                var lbSTbl2 = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLUCoeff2];
                // LUCOEFF2 repeats LUCOEFF's five fields and caption exactly. Only the storage
                // name and slot differ, so a change to one layout usually belongs in both.
                lbSTbl2.m_nTotalFields = 5;
                lbSTbl2.m_nReservedFields = 5;
                lbSTbl2.m_bUniqueID = true;
                lbSTbl2.m_sName = "LUCOEFF2";
                lbSTbl2.m_sTitle = "Landuse Coefficient";
                lbSTbl2.Add("ID", "Landuse Code", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl2.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 60, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl2.Add("COEFF", "Coefficient", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl2.Add("DMDFLD", "Demand Field", XDBFieldType.STRING, 20, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSTbl2.Add("AREA", "Area", XDBFieldType.DOUBLE, 20, 9, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table IW Map Display
                var lbMapDisTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoMapDisplay];
                // Map display, surge and leakage sets sit at slots 216 to 218, well above the
                // slots filled earlier. The array has to reach at least index 218 for these lines
                // to run.
                lbMapDisTbl.m_nTotalFields = 2;
                // MAPDISP uses a 32-character ID and a 100-character DESCRIPT, wider than the 20
                // and 60 used by most tables.
                lbMapDisTbl.m_nReservedFields = 2;
                lbMapDisTbl.m_bUniqueID = true;
                lbMapDisTbl.m_sName = "MAPDISP";
                lbMapDisTbl.m_sTitle = "Map Display";
                // ID here is 32 characters wide, and SURGESET and LEAKSET use the same width.
                lbMapDisTbl.Add("ID", "ID", XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbMapDisTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 100, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table IW_SURGESET
                var lbSurgSetTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoSurgeSet];
                lbSurgSetTbl.m_nTotalFields = 2;
                lbSurgSetTbl.m_nReservedFields = 2;
                lbSurgSetTbl.m_bUniqueID = true;
                lbSurgSetTbl.m_sName = "SURGESET";
                lbSurgSetTbl.m_sTitle = "Surge Set";
                // SURGESET allows a 255-character DESCRIPT with the default "New Surge Set".
                // LEAKSET below has the same shape.
                lbSurgSetTbl.Add("ID", "ID", XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbSurgSetTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 255, 0, "New Surge Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // table IW_LEAKSET
                var lbLeakSetTbl = m_oTableInfo[GlobalEnum.TableInfo.TableInfoLeakageSet];
                lbLeakSetTbl.m_nTotalFields = 2;
                lbLeakSetTbl.m_nReservedFields = 2;
                lbLeakSetTbl.m_bUniqueID = true;
                lbLeakSetTbl.m_sName = "LEAKSET";
                lbLeakSetTbl.m_sTitle = "Leakage Set";
                // LEAKSET mirrors SURGESET, with "New Leakage Set" as its default description.
                lbLeakSetTbl.Add("ID", "ID", XDBFieldType.STRING, 32, 0, "", -1, false, "", -1, DBFieldLookUpFlag.NONE);
                lbLeakSetTbl.Add("DESCRIPT", "Descript", XDBFieldType.STRING, 255, 0, "New Leakage Set", -1, false, "", -1, DBFieldLookUpFlag.NONE);

                // The valve criticality tables get only their path in the project database (Module\VCM), where the map service keeps them.
                m_oTableInfo[(int)DBConst.HnTableType.HnPipeVCM].m_sName = @"Module\VCM\V_PIPE";
                // These two slots are indexed through DBConst.HnTableType cast to int, not through
                // GlobalEnum.TableInfo. Both numbering schemes must point into the same
                // m_oTableInfo array.
                m_oTableInfo[(int)DBConst.HnTableType.HnValveVCM].m_sName = @"Module\VCM\V_LIST";

                // Each edition-specific initializer runs last, so it can overwrite any slot set
                // above for INFOSWMM or INFOWORKS.
                if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.INFOSWMM)
                    InitInfoSWMMTableInfo();
                // AppType can equal only one value, so at most one of these two initializers runs.
                // For AQUASUITE neither runs, and the slots keep the values set above.
                if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.INFOWORKS)
                    InitInfoSewerTableInfo();

                // Initialize data bag for different kinds of Element names
                for (i = 0; i <= 5; i++)
                    m_oDataBag[i].m_sName = CHaModelSrv.Instance.GetStringElmType(i);

                // Reaching this line means every table in the sequence was set without an
                // exception.
                return true;
            }

            catch (Exception ex)
            {
                // Exceptions are reported through the system message channel and not rethrown. The
                // caller sees only the false return value.
                CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.SRV_ERR, CHaMsgInfo.MsgPlace.SYS_MSG);
                // Returning false leaves m_oTableInfo partly rebuilt: slots reset at the start but
                // not reached before the exception stay empty. Callers should not read the tables
                // after a false result.
                return false;
            }
        }
        #endregion
    }
}
