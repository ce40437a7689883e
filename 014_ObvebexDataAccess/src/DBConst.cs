using System;

namespace Obvebex.DataAccess {
	public class DBConst
	{
		/// <summary>
		/// Kinds of lookup list a field's value can be picked from; stored per field in
		/// HnFieldInfoEx.
		/// </summary>
		public enum DBFieldLookUpFlag
		{
			DBFieldLookUpFlagNone = 0,
			DBFieldLookUpFlagBoolean,
			DBFieldLookUpFlagType,
			DBFieldLookUpFlagPattern,
			DBFieldLookupFlagCurve,
			DBFieldLookupFlagStorageCurve,
			DBFieldLookupFlagDivisionCurve,
			DBFieldLookupFlagTidalCurve,
			DBFieldLookupFlagRatingCurve,
			DBFieldLookupFlagPumpCurve,
			DBFieldLookUpFlagTimeSeries,
			DBFieldLookUpFlagRaingage,
			DBFieldLookUpFlagSnowPack,
			DBFieldLookUpFlagTransect,
			DBFieldLookUpFlagShape,
			DBFieldLookupFlagHydrograph,
			// Other names the table definitions use
			NONE = DBFieldLookUpFlagNone, cfg_rtNone = DBFieldLookUpFlagNone,
			cfg_rtInList = DBFieldLookUpFlagType, ENUM_STRING = DBFieldLookUpFlagType, AUTO_INDEX = DBFieldLookupFlagCurve,
			ENUM_INDEX = DBFieldLookUpFlagBoolean, FLD_LOOKUP_BODY = DBFieldLookUpFlagType, PATTERN_INDEX = DBFieldLookUpFlagPattern,
			FLD_LOOKUP_GIS = DBFieldLookUpFlagPattern, FLD_LOOKUP_EI = DBFieldLookupFlagCurve, FLD_LOOKUP_COLLECTION = DBFieldLookupFlagHydrograph,
			// Names the flushing tools use
			lfNone = DBFieldLookUpFlagNone, lfUser = DBFieldLookUpFlagType, FieldLookUpAssocValue = DBFieldLookUpFlagBoolean, FieldOptionValuesExt = DBFieldLookUpFlagType,
			// Names the map service uses; the pipe material lists follow the flags above
			XDB_BYBOOL = DBFieldLookUpFlagBoolean, XDB_BYTABLEFIXED = DBFieldLookUpFlagType, DB_LOOKUP_COMBOEDIT = DBFieldLookUpFlagType,
			XDB_BYTEXTFIXED = DBFieldLookUpFlagPattern, DBFieldLookEditablePatternSynax = DBFieldLookUpFlagPattern, lFillPatMultiplier = DBFieldLookUpFlagPattern,
			XDB_BYTEXTCHANGE = DBFieldLookupFlagCurve, DBFieldLookEditableCurveSynax = DBFieldLookupFlagCurve, lFillCurveName = DBFieldLookupFlagCurve,
			ePipeMaterialLook = DBFieldLookupFlagHydrograph + 1, eServiceConnectionPipeMaterialLook
		};

		// ** XBaseDB Engine Constants
		// Field data types:
		public enum XDBFieldType
		{
			XDBFieldTypNone = -1,
			XDBFieldTypeLong = 0,
			XDBFieldTypeDouble,
			XDBFieldTypeBoolean,
			XDBFieldTypeDate,
			XDBFieldTypeString,
			XDBFieldTypeBinary,
			XDBFieldTypeUser1,
			XDBFieldTypeUser2,
			// Other names the table definitions use
			LONG = XDBFieldTypeLong, type_integer = XDBFieldTypeLong, type_int = XDBFieldTypeLong, DB_INTEGER = XDBFieldTypeLong,
			DOUBLE = XDBFieldTypeDouble, type_double = XDBFieldTypeDouble, DB_FLOAT = XDBFieldTypeDouble,
			BOOLEAN = XDBFieldTypeBoolean, type_bool = XDBFieldTypeBoolean,
			STRING = XDBFieldTypeString, type_string = XDBFieldTypeString, DB_ASCIINOCASE = XDBFieldTypeString,
			// Names the flushing tools use
			ftString = XDBFieldTypeString, FT_String = XDBFieldTypeString, XDB_CHARACTER = XDBFieldTypeString, FTMemo = XDBFieldTypeString,
			ftDouble = XDBFieldTypeDouble, FTFloat = XDBFieldTypeDouble, FT_Float = XDBFieldTypeDouble, XDB_FLOAT = XDBFieldTypeDouble, XDB_NUMERIC = XDBFieldTypeDouble, A_DOUBLE = XDBFieldTypeDouble,
			ftInteger = XDBFieldTypeLong, FT_Integer = XDBFieldTypeLong, FTByte = XDBFieldTypeLong, A_LONGINT = XDBFieldTypeLong,
			ftBoolean = XDBFieldTypeBoolean, FTBoolean = XDBFieldTypeBoolean, FT_Logical = XDBFieldTypeBoolean, XDB_LOGICAL = XDBFieldTypeBoolean, A_YESNO = XDBFieldTypeBoolean,
			FTDateTime = XDBFieldTypeDate, DBFieldLog = XDBFieldTypeBoolean, DBFieldNum = XDBFieldTypeDouble, DBFieldChar = XDBFieldTypeString, DBFieldTime = XDBFieldTypeDate,
			// Names the map service uses
			Boolean = XDBFieldTypeBoolean, XDB_BOOL = XDBFieldTypeBoolean, XDB_Bool = XDBFieldTypeBoolean, eBoolean = XDBFieldTypeBoolean, emXDBBoolean = XDBFieldTypeBoolean,
			Double = XDBFieldTypeDouble, FLOAT = XDBFieldTypeDouble, Float = XDBFieldTypeDouble, XDB_DOUBLE = XDBFieldTypeDouble, XDB_REAL = XDBFieldTypeDouble, XDB_FIELD_TYPE_REAL = XDBFieldTypeDouble,
			XFT_Float = XDBFieldTypeDouble, eSingle = XDBFieldTypeDouble, emXDBDouble = XDBFieldTypeDouble, DB_FIELD_TYPE_DECIMAL = XDBFieldTypeDouble, XDB_Number = XDBFieldTypeDouble, eTypeNumeric = XDBFieldTypeDouble,
			INT = XDBFieldTypeLong, Int = XDBFieldTypeLong, XDB_INT = XDBFieldTypeLong, XDB_Int = XDBFieldTypeLong, DB_FIELD_TYPE_INTEGER = XDBFieldTypeLong, XDB_FIELD_TYPE_INTEGER = XDBFieldTypeLong,
			eLong = XDBFieldTypeLong, emXDBLong = XDBFieldTypeLong,
			String = XDBFieldTypeString, XDB_STR = XDBFieldTypeString, XDB_STRING = XDBFieldTypeString, XDB_CSTRING = XDBFieldTypeString, eString = XDBFieldTypeString, emXDBString = XDBFieldTypeString,
			XDB_DATETIME = XDBFieldTypeDate, XDB_TIME = XDBFieldTypeDate, eDate = XDBFieldTypeDate,
			XDB_LOOKUP2 = XDBFieldTypeUser1, XDB_TABLELKP = XDBFieldTypeUser1, XDB_NUM = XDBFieldTypeLong, XDB_DATE = XDBFieldTypeDate
		};

		// Record access criteria:
		public enum XDBRecAccept
		{
			XDBRecAcceptAll = 0,
			XDBRecAcceptNormal = 1,
			XDBRecAcceptDeleted = 2,
			// Names the flushing tools use
			DBREC_ACCEPT_TRUE = XDBRecAcceptNormal, RA_COMPLETE = XDBRecAcceptNormal, ACCEPT_FORWARD = XDBRecAcceptNormal, XBNormal = XDBRecAcceptNormal, REC_LOCK = XDBRecAcceptNormal, XRecExact = XDBRecAcceptNormal,
			REC_ALL = XDBRecAcceptAll, XDB_ALL = XDBRecAcceptAll, XBOptionAll = XDBRecAcceptAll, RECACCEPT_ALWAYS = XDBRecAcceptAll,
			REC_NEW = XDBRecAcceptNormal, XDBAccept_RecUpdate = XDBRecAcceptNormal, XDBAccept_Include_Blank = XDBRecAcceptAll,
			// Names the map service uses
			Normal = XDBRecAcceptNormal, Exact = XDBRecAcceptNormal, XDB_EXACTMATCH = XDBRecAcceptNormal, XCP_EQUAL = XDBRecAcceptNormal, ACCEPT_XDBTable = XDBRecAcceptNormal,
			XDB_ACCEPT = XDBRecAcceptNormal, AcceptEnableOnly = XDBRecAcceptNormal, DBMarkEdit = XDBRecAcceptNormal, DBRecExist_ExitForSuccess = XDBRecAcceptNormal,
			FILTERED_RECORD = XDBRecAcceptNormal, READNEXT = XDBRecAcceptNormal, XDB_REC_AFTER = XDBRecAcceptNormal, XREC_ACCEPT_EDIT = XDBRecAcceptNormal,
			XREC_ACCEPT_NEWEST = XDBRecAcceptNormal, rcaTrim = XDBRecAcceptNormal, XDB_USERDELETED = XDBRecAcceptNormal,
			ACCEPT_ALL = XDBRecAcceptAll, ACP_ANY = XDBRecAcceptAll, XDBFullAccept = XDBRecAcceptAll, XDBRecEither = XDBRecAcceptAll, xrcByAll = XDBRecAcceptAll,
			XDB_REC_ACPT_DELETED = XDBRecAcceptDeleted,
			// Name the pressure zone service uses
			RECCONST_EQUAL = XDBRecAcceptNormal,
			// Names the live data adapter uses
			XDB_EXACT_ONLY = XDBRecAcceptNormal, XDB_ALIKE_EXPR_NULL = XDBRecAcceptNormal, XREC_SHOW_DEFAULT = XDBRecAcceptNormal,
			// Name the attribute editor uses
			RecBufUpd = XDBRecAcceptNormal, MATCH_EQUAL = XDBRecAcceptNormal,
			// Names the NetView, Protector and allocator tools use
			XDB_CHK_ALWAYS = XDBRecAcceptAll, XDB_REC_ACCEPT_ENTIRE = XDBRecAcceptAll, RECACCEPT_SIMILAR = XDBRecAcceptNormal, XDB_RecEqual = XDBRecAcceptNormal
		};

		// Table pack setting
		public enum XDBTablePack
		{
			/// <summary>
			/// Packing modes for a table; always is -1, never is 0 and automatic is 1.
			/// </summary>
			XDBTablePackAlways = -1,
			XDBTablePackNo = 0,
			XDBTablePackAuto = 1,
			// Names the flushing tools use
			TABLE_PACK = XDBTablePackAlways, TABLE_NOT_PACK = XDBTablePackNo
		};
		// Codes the flushing tools use: the pipe element type, the wait cursor, the run options table
		public enum ElmType { ELM_PIPE = 5 };
		public enum MapMouseCursor { HOURGLASS = 2 };
		public enum XDBTableAccept { XDBTable_Ini = 89 };

		// Open arguments: -999 keeps the engine's own setting.
		public enum XDBDefArg
		{
			XDBDefAccessMode = -999,
			XDBDefAutoOpen = -999
		};

		// Skip directions
		public enum XDBRelationSkip
		{
			XDBRelationSkipBackward = -1,
			XDBRelationSkipForward = 1
		};

		// Names the map service uses. Open mode and auto-open go to the engine's OpenDBF (-999 keeps
		// its setting; read-only opens deny none); the access method is the master index of a relate.
		public enum XDBOpenMode { xdbUnknown = -999, xdbOpenReadOnly = 0 };
		public enum XDBAutoOpenness { xdbUnknown = -999, xdbNotOpenIfClosed = 0 };
		public enum XDBAccessMethod { REC_BROWSE_TABLE = 0, REC_INDEX_ORDER = 1 };
		public enum XDBFileCommitAction { DBC_FullCommit = 1 };
		// Table-info numbers (as GlobalEnum.TableInfo) of the tables the map service opens
		public enum XDBTableType
		{
			Annotation = 4, GisGate = 32, HotLink = 50, TankTable = 101, ReservoirTable = 85, ProtectorMsgTableType = 119,
			Allocator_LUCoeff_Table = 122, ExServiceCoverage = 127, MapDisplay = 216
		};
		// The valve criticality tables (Module\VCM), the map service's own: the table list holds them past the engine's tables (TableInfoCeiling)
		public enum HnTableType { HnPipeTable = 63, HnPipeVCM = 230, HnValveVCM = 231 };
		public enum HnAssocdEleTableType { HnPipe = 63 };
		// Layer shape types (esriGeometryType): pipes are polylines, valves points
		public enum HnLayerType { LAYER_PIPE = 3 };
		public enum HnPipeLinkType { HnLTValve = 1 };
		// Pipe table fields
		public const string FIELD_ID = "ID", FIELD_FROM = "FROM", FIELD_TO = "TO", FIELD_STATUS = "STATUS",
			FIELD_OPENING = "OPENING", FIELD_SETTING = "SETTING", FIELD_SUP_ID = "SUP_ID";
		// The map location of the domain-drawing point: project ini section and keys
		public const string LDGF_SHORT = "LDGF", LONGITUDE_KEYWORD = "LONGITUDE", LATITUDE_KEYWORD = "LATITUDE";

		// Max characater length of a field that can be defined as an
		// ID field in a table.
		/// <summary>
		/// This is the max size limit for a field that is to be specified as an ID field in a table
		/// </summary>
		public const int XDB_FIELD_SIZE_ID = 32;

		// Reserved Field Names:
		/// <summary>
		/// The name of a reserved ID field
		/// </summary>
		public const string XDB_TAG_ID = "ID";
		/// <summary>
		/// The name of a reserved SEQ field
		/// </summary>
		public const string XDB_TAG_SEQ = "SEQ";
		/// <summary>
		/// The name of a reserved UID field
		/// </summary>
		public const string XDB_TAG_UID = "UID";


		// Built-in Index Key Expressions:
		/// <summary>
		/// The index key expression which picks the reserved ID field
		/// </summary>
		public const string XDB_TAG_ID_EXPR = "UPPER(ID)";
		/// <summary>
		/// The index key expression which picks the reserved SEQ field
		/// </summary>
		public const string XDB_TAG_ID_SEQ = "SEQ";
		/// <summary>
		/// The index key expression which picks the reserved UID field
		/// </summary>
		public const string XDB_TAG_ID_UID = "UPPER(ID)+STR(SEQ)";
	}
}
