/*
 * Holds the settings for importing a water network, importing service meter demands and extracting
 * elevations, and round-trips them through three sections of an INI file. The constructor calls
 * InitClass to fill defaults, and LoadData calls it again before reading, so any key missing from
 * the file falls back to a default because each read passes the current field value as its
 * fallback. SaveData writes the same keys back and turns the two integer method codes into words,
 * which LoadData maps back to codes. Per-element-type data lives in arrays indexed 0 to 5 and is
 * reached through the paired getter and setter methods, with field mappings stored 1-based.
 */
using ArcGIS.Core.Geometry;
using Microsoft.VisualBasic;
using System;
using System.Diagnostics;
using System.Linq;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaServices;
namespace ZentaRio.HaMapSrv
{
	/// <summary>
	/// Settings are plain public fields that callers read and change directly; only the
	/// per-element-type arrays are private and go through the indexed accessors below.
	/// </summary>
	public class CHaNetworkBuilderInfo
	{
		/// <summary>
		/// Indexed by element type 0 to 5. Neither SaveData nor LoadData reads or writes this array
		/// or m_sNetCategory, so their values come only from the setters, and InitClass clears them
		/// to "", including at the start of each LoadData.
		/// </summary>
		private string[] m_sNetDatabase = new string[6];
		/// <summary>
		/// Dataset name per element type; indexes 0 to 5 are stored under the Junction, Tank,
		/// Reservoir, Pump, Valve and Pipe Dataset keys, in that order.
		/// </summary>
		private string[] m_sNetDataset = new string[6];
		private string[] m_sNetCategory = new string[6];
		/// <summary>
		/// Field-name pairs per element type, with a 1-based second index. Slots 1 to
		/// m_nFieldMappingCount[type] are in use and LoadData never fills slot 0, so at most 100
		/// pairs fit per type; m_sSourceField[t,k] pairs with m_sDestField[t,k].
		/// </summary>
		private string[,] m_sSourceField = new string[6 , 101];
		private string[,] m_sDestField = new string[6 , 101];
		/// <summary>
		/// Number of mapping pairs per type. SaveData joins exactly this many slots, so it ignores
		/// slots beyond the count even if they are set.
		/// </summary>
		private int[] m_nFieldMappingCount = new int[6];
		// ========== InitClass Method ==========
		// Purpose: Initializes the CHaNetworkBuilderInfo class with default values
		private void InitClass()
		{
			// Defaults for the persisted settings, which LoadData relies on because each INI read
			// falls back to the current value. m_bWithinSelection and m_bServiceWithinSelection
			// are not set here, so they keep their previous value (false on a new instance) as the
			// fallback.
			m_sDatabase = "";
			m_sDBCategory = "";
			m_sPressureZoneDomain = "wDomainPressureZone";
			m_sPressureZoneField = "PRESSUREZONE";
			m_sIDField = "FacilityID";
			m_sDiameterField = "NOMINALDIAMETER";
			m_bWithinPressureZones = true;
			m_rSmallestDiameter = 0.0d;
			m_rSearchTolence = 0.001d;
			m_sServiceConnectString = "";
			m_sServiceZoneTable = "PRSZ";
			m_sServiceCoordinateTable = "SERV_VU";
			m_sServiceCoordinateIDField = "SERV_NU";
			m_sServiceXField = "NAD83_COORD_EAST_NU";
			m_sServiceYField = "NAD83_COORD_NORTH_NU";
			m_sServiceConsumeTable = "WTR_CONSM";
			m_sServiceConsumeIDField = "SERV_NU";
			m_sServicePressureZoneIDField = "PRSZ_CD";
			m_sSerciceMonthField = "WTR_CONSM_MM_NU";
			m_sServiceYearField = "WTR_CONSM_YR_NU";
			m_sServiceVolumeField = "WTR_CONSM_CCUFT_QT";
			m_sServiceBusinessClassField = "BUS_CLASS_CD";
			m_nServiceFromYear = 2007;
			m_nServiceFromMonth = 1;
			m_nServiceToYear = 2007;
			m_nServiceToMonth = 12;
			// Code 0 stands for Average; SaveData and LoadData map 1 to Maximum and 2 to Minimum.
			m_nServiceAccumulateMethod = 0;
			m_bServiceWithinPressureZones = true;
			m_sSelectedPressureZones = "";
			m_sServiceSelectedPressureZones = "";
			m_sPressureZoneSQL = "select plng_prsz_cd, plng_prsz_desc_tx from plng_prsz where plng_prsz_inactv_dt is null and prsz_cd is not null order by plng_prsz_cd";
			m_sMeterFile = "Meters";
			m_sElevationSource = "";
			// Code 0 is Raster; 1 and 2 map to CONTOUR and SPOT in SaveData and LoadData.
			m_nElevationExtractMethod = 0;
			m_sElevationField = "";
			// Clears only the three per-type name arrays and leaves the mapping arrays and counts
			// as they were.
			for (int i = 0; i < m_sNetDatabase.GetLength(0); i++)
			{
				m_sNetDatabase[i] = "";
				m_sNetDataset[i] = "";
				m_sNetCategory[i] = "";
			}
		}
		public string m_sDatabase;

		public string m_sDBCategory;

		public string m_sIDField;

		public string m_sDiameterField;

		public string m_sPressureZoneField;

		public string m_sPressureZoneDomain;

		public string m_sSelectedPressureZones;

		public bool m_bWithinSelection;

		public bool m_bWithinPressureZones;

		public double m_rSmallestDiameter;

		public double m_rSearchTolence;

		public string m_sServiceConnectString;

		public string m_sServiceZoneTable;

		public string m_sServiceCoordinateTable;

		public string m_sServiceCoordinateIDField;

		public string m_sServiceXField;

		public string m_sServiceYField;

		public string m_sServiceConsumeTable;

		public string m_sServiceConsumeIDField;

		public string m_sServicePressureZoneIDField;

		public string m_sSerciceMonthField;

		public string m_sServiceYearField;

		public string m_sServiceVolumeField;

		public string m_sServiceBusinessClassField;

		public string m_sServiceSelectedPressureZones;

		public bool m_bServiceWithinSelection;

		public bool m_bServiceWithinPressureZones;

		public int m_nServiceFromYear;

		public int m_nServiceFromMonth;

		public int m_nServiceToYear;

		public int m_nServiceToMonth;

		public int m_nServiceAccumulateMethod;

		public string m_sPressureZoneSQL;

		public string m_sMeterFile;

		public string m_sElevationSource;

		public int m_nElevationExtractMethod;

		public string m_sElevationField;

		// ========== CHaNetworkBuilderInfo Constructor ==========
		// Purpose: Initializes a new instance of the CHaNetworkBuilderInfo class
		public CHaNetworkBuilderInfo()
		{
			// Without this call the string fields would start as null rather than with their
			// defaults.
			InitClass();
		}
		// ========== SaveData Method ==========
		// Purpose: Saves network builder information to an INI file
		// Parameters: sIniFile - The INI file path to save to
		// Returns: True if save was successful, False otherwise
		public bool SaveData(string sIniFile)
		{
			bool SaveData = false;
			try
			{
				// The flag becomes true only after every key is written. An exception from the API
				// or from the layer name lookup is traced and the method returns false, and keys
				// written before the failure stay in the file.
				SaveData = false;
				string sSection, sBuff;
				var api = new CHaWinAPI();
				sSection = "Import Network";
				api.WriteIniString(sIniFile, sSection, "Database", m_sDatabase);
				api.WriteIniString(sIniFile, sSection, "DB Category", m_sDBCategory);
				api.WriteIniString(sIniFile, sSection, "ID Field", m_sIDField);
				api.WriteIniString(sIniFile, sSection, "Pipe Diameter Field", m_sDiameterField);
				api.WriteIniString(sIniFile, sSection, "Junction Dataset", m_sNetDataset[0]);
				api.WriteIniString(sIniFile, sSection, "Tank Dataset", m_sNetDataset[1]);
				api.WriteIniString(sIniFile, sSection, "Reservoir Dataset", m_sNetDataset[2]);
				api.WriteIniString(sIniFile, sSection, "Pump Dataset", m_sNetDataset[3]);
				api.WriteIniString(sIniFile, sSection, "Valve Dataset", m_sNetDataset[4]);
				api.WriteIniString(sIniFile, sSection, "Pipe Dataset", m_sNetDataset[5]);
				api.WriteIniString(sIniFile, sSection, "Pipe Pressure Zone Field", m_sPressureZoneField);
				api.WriteIniString(sIniFile, sSection, "Pipe Pressure Zone Domain", m_sPressureZoneDomain);
				api.WriteIniString(sIniFile, sSection, "Selected Pressure Zones", m_sSelectedPressureZones);
				// Booleans are written with bool.ToString, giving "True" or "False", which
				// LoadData reads back with GetIniBoolean.
				string argsb = m_bWithinSelection.ToString();
				api.WriteIniString(sIniFile, sSection, "Within Selection Areas", argsb);
				string argsb1 = m_bWithinPressureZones.ToString();
				api.WriteIniString(sIniFile, sSection, "Within Pressure Zones", argsb1);
				// double.ToString uses the current culture's number format, so the same value may
				// be written differently under different regional settings.
				string argsb2 = m_rSmallestDiameter.ToString();
				api.WriteIniString(sIniFile, sSection, "Smallest Diameter", argsb2);
				string argsb3 = m_rSearchTolence.ToString();
				// The search tolerance is stored under the "Stroking Tolerance" key, and LoadData
				// reads that same key, so a rename must change both methods.
				api.WriteIniString(sIniFile, sSection, "Stroking Tolerance", argsb3);
				// Writes two keys per element type, named from ElmType2LayerName(i) plus " GIS
				// Fields" and " GarsaLor Fields", each holding a "|"-joined list. Example: a count
				// of 2 with sources "ID","DIAM" and destinations "Label","Diameter" gives
				// "ID|DIAM" and "Label|Diameter".
				for (int i = 0; i <= 5; i++)
				{
					int j;
					string sSourceFields = "";
					string sDestFields = "";
					// Starts at 1 to match the 1-based slots that LoadData fills; a count of 0
					// writes empty strings for both keys.
					for (j = 1; j <= m_nFieldMappingCount[i]; j++)
					{
						// The separator goes only between names, so the stored list has no leading
						// or trailing "|".
						if (sSourceFields.Length > 0)
						{
							sSourceFields = sSourceFields + "|" + m_sSourceField[i , j];
						}
						else
						{
							sSourceFields = m_sSourceField[i , j];
						}
						if (sDestFields.Length > 0)
						{
							sDestFields = sDestFields + "|" + m_sDestField[i , j];
						}
						else
						{
							sDestFields = m_sDestField[i , j];
						}

					}

					api.WriteIniString(sIniFile, sSection, CHaModelSrv.Instance.ElmType2LayerName(i) + " GIS Fields", sSourceFields);
					api.WriteIniString(sIniFile, sSection, CHaModelSrv.Instance.ElmType2LayerName(i) + " GarsaLor Fields", sDestFields);
				}

				sSection = "Import Services";
				api.WriteIniString(sIniFile, sSection, "Database Connection String", m_sServiceConnectString);
				api.WriteIniString(sIniFile, sSection, "Pressure Zone Table", m_sServiceZoneTable);
				api.WriteIniString(sIniFile, sSection, "Meter Coordinate Table", m_sServiceCoordinateTable);
				api.WriteIniString(sIniFile, sSection, "ID Field of Meter Coordinate Table", m_sServiceCoordinateIDField);
				api.WriteIniString(sIniFile, sSection, "X Field of Meter Coordinate Table", m_sServiceXField);
				api.WriteIniString(sIniFile, sSection, "Y Field of Meter Coordinate Table", m_sServiceYField);
				api.WriteIniString(sIniFile, sSection, "Meter Demand Table", m_sServiceConsumeTable);
				api.WriteIniString(sIniFile, sSection, "ID Field of Meter Demand Table", m_sServiceConsumeIDField);
				api.WriteIniString(sIniFile, sSection, "Pressure Zone Field of Meter Demand Table", m_sServicePressureZoneIDField);
				api.WriteIniString(sIniFile, sSection, "Month Field of Meter Demand Table", m_sSerciceMonthField);
				api.WriteIniString(sIniFile, sSection, "Year Field of Meter Demand Table", m_sServiceYearField);
				api.WriteIniString(sIniFile, sSection, "Volume Field of Meter Demand Table", m_sServiceVolumeField);
				api.WriteIniString(sIniFile, sSection, "Business Class Field of Meter Demand Table", m_sServiceBusinessClassField);
				api.WriteIniString(sIniFile, sSection, "Selected Pressure Zones", m_sServiceSelectedPressureZones);
				string argsb4 = m_bServiceWithinSelection.ToString();
				api.WriteIniString(sIniFile, sSection, "Within Selection Areas", argsb4);
				string argsb5 = m_bServiceWithinPressureZones.ToString();
				api.WriteIniString(sIniFile, sSection, "Within Pressure Zones", argsb5);
				string argsb6 = m_nServiceFromYear.ToString();
				api.WriteIniString(sIniFile, sSection, "Start Year", argsb6);
				string argsb7 = m_nServiceFromMonth.ToString();
				api.WriteIniString(sIniFile, sSection, "Start Month", argsb7);
				string argsb8 = m_nServiceToYear.ToString();
				api.WriteIniString(sIniFile, sSection, "End Year", argsb8);
				string argsb9 = m_nServiceToMonth.ToString();
				api.WriteIniString(sIniFile, sSection, "End Month", argsb9);
				// Unknown codes are written as "Average", so LoadData reads them back as 0.
				switch (m_nServiceAccumulateMethod)
				{
					case 0:
					{
						sBuff = "Average";
						break;
					}
					case 1:
					{
						sBuff = "Maximum";
						break;
					}
					case 2:
					{
						sBuff = "Minimum";
						break;
					}
					default:
					{
						sBuff = "Average";
						break;
					}
				}
				api.WriteIniString(sIniFile, sSection, "Accumulation Method", sBuff);
				api.WriteIniString(sIniFile, sSection, "Meter Shapefile", m_sMeterFile);
				api.WriteIniString(sIniFile, sSection, "Pressure Zone SQL", m_sPressureZoneSQL);
				sSection = "Elevation Extractor";
				api.WriteIniString(sIniFile, sSection, "Elevation Data Source", m_sElevationSource);
				api.WriteIniString(sIniFile, sSection, "Elevation Field", m_sElevationField);
				// Codes outside 0 to 2 are written as "Raster" and load back as 0.
				switch (m_nElevationExtractMethod)
				{
					case 0:
					{
						sBuff = "Raster";
						break;
					}
					case 1:
					{
						sBuff = "CONTOUR";
						break;
					}
					case 2:
					{
						sBuff = "SPOT";
						break;
					}
					default:
					{
						sBuff = "Raster";
						break;
					}
				}
				api.WriteIniString(sIniFile, sSection, "Elevation Data Format", sBuff);
				SaveData = true;
			}

			catch (Exception exc)
			{

				Trace.WriteLine(exc.ToString());
			}

			return SaveData;
		}
		// ========== LoadData Method ==========
		// Purpose: Loads network builder information from an INI file
		// Parameters: sIniFile - The INI file path to load from
		// Returns: True if load was successful, False otherwise
		public bool LoadData(string sIniFile)
		{
			bool LoadData = false;
			try
			{
				LoadData = false;
				// Resetting first means a key missing from the file yields the InitClass default
				// instead of a value left over from an earlier load.
				InitClass();
				string sSection;
				var api = new CHaWinAPI();
				var tokenHandle = new CHaStrHandle();
				// The two import sections are read only when the file exists; the Elevation
				// Extractor section below is read in either case.
				if (api.FileExists(sIniFile))
				{
					sSection = "Import Network";
					// The number after the key name is the read buffer size: 1024 for the database
					// path, connection string, mapping lists, meter file and SQL, 100 for names,
					// and 25 or 20 for booleans and numbers, so longer stored values come back
					// shortened.
					m_sDatabase = api.GetIniStr(sIniFile, sSection, "Database", 1024, m_sDatabase);
					m_sDBCategory = api.GetIniStr(sIniFile, sSection, "DB Category", 100, m_sDBCategory);
					m_sIDField = api.GetIniStr(sIniFile, sSection, "ID Field", 100, m_sIDField);
					m_sDiameterField = api.GetIniStr(sIniFile, sSection, "Pipe Diameter Field", 100, m_sDiameterField);
					m_sNetDataset[0] = api.GetIniStr(sIniFile, sSection, "Junction Dataset", 100, m_sNetDataset[0]);
					m_sNetDataset[1] = api.GetIniStr(sIniFile, sSection, "Tank Dataset", 100, m_sNetDataset[1]);
					m_sNetDataset[2] = api.GetIniStr(sIniFile, sSection, "Reservoir Dataset", 100, m_sNetDataset[2]);
					m_sNetDataset[3] = api.GetIniStr(sIniFile, sSection, "Pump Dataset", 100, m_sNetDataset[3]);
					m_sNetDataset[4] = api.GetIniStr(sIniFile, sSection, "Valve Dataset", 100, m_sNetDataset[4]);
					m_sNetDataset[5] = api.GetIniStr(sIniFile, sSection, "Pipe Dataset", 100, m_sNetDataset[5]);
					m_sPressureZoneField = api.GetIniStr(sIniFile, sSection, "Pipe Pressure Zone Field", 100, m_sPressureZoneField);
					m_sPressureZoneDomain = api.GetIniStr(sIniFile, sSection, "Pipe Pressure Zone Domain", 100, m_sPressureZoneDomain);
					m_sSelectedPressureZones = api.GetIniStr(sIniFile, sSection, "Selected Pressure Zones", 100, m_sSelectedPressureZones);
					// Only the two selected-zone strings get this null guard after reading.
					if (m_sSelectedPressureZones is null)
					{
						m_sSelectedPressureZones = "";
					}

					m_bWithinSelection = api.GetIniBoolean(sIniFile, sSection, "Within Selection Areas", 25, m_bWithinSelection);
					m_bWithinPressureZones = api.GetIniBoolean(sIniFile, sSection, "Within Pressure Zones", 25, m_bWithinPressureZones);
					m_rSmallestDiameter = api.GetIniDouble(sIniFile, sSection, "Smallest Diameter", 25, m_rSmallestDiameter);
					m_rSearchTolence = api.GetIniDouble(sIniFile, sSection, "Stroking Tolerance", 25, m_rSearchTolence);
					for (int i = 0; i <= 5; i++)
					{
						// These values are read with a 1024-character buffer, so a longer saved
						// mapping string comes back cut short. The last name may then be partial,
						// and later names are lost.
						string sSourceFields = api.GetIniStr(sIniFile, sSection, CHaModelSrv.Instance.ElmType2LayerName(i) + " GIS Fields", 1024, "");
						string sDestFields = api.GetIniStr(sIniFile, sSection, CHaModelSrv.Instance.ElmType2LayerName(i) + " GarsaLor Fields", 1024, "");
						// Reset before parsing, so a type whose keys are empty ends with zero
						// mappings.
						m_nFieldMappingCount[i] = 0;

						// Each pass takes one name from each list, and the loop stops as soon as
						// either list is empty, so extra names on the longer list are dropped.
						// Example: "A|B|C" and "X|Y" give a count of 2 with pairs A-X and B-Y. A
						// 101st pair would index past the array bound; the catch below turns that
						// exception into a false result.
						while (sSourceFields.Length > 0 && sDestFields.Length > 0)
						{
							m_nFieldMappingCount[i] = m_nFieldMappingCount[i] + 1;
							m_sSourceField[i , m_nFieldMappingCount[i]] = tokenHandle.GetFirstToken(sSourceFields, "|");
							m_sDestField[i , m_nFieldMappingCount[i]] = tokenHandle.GetFirstToken(sDestFields, "|");
							sSourceFields = tokenHandle.AfterFirstToken(sSourceFields, "|");
							sDestFields = tokenHandle.AfterFirstToken(sDestFields, "|");
						}
					}


					sSection = "Import Services";
					m_sServiceConnectString = api.GetIniStr(sIniFile, sSection, "Database Connection String", 1024, m_sServiceConnectString);
					m_sServiceZoneTable = api.GetIniStr(sIniFile, sSection, "Pressure Zone Table", 100, m_sServiceZoneTable);
					m_sServiceCoordinateTable = api.GetIniStr(sIniFile, sSection, "Meter Coordinate Table", 100, m_sServiceCoordinateTable);
					m_sServiceCoordinateIDField = api.GetIniStr(sIniFile, sSection, "ID Field of Meter Coordinate Table", 100, m_sServiceCoordinateIDField);
					m_sServiceXField = api.GetIniStr(sIniFile, sSection, "X Field of Meter Coordinate Table", 100, m_sServiceXField);
					m_sServiceYField = api.GetIniStr(sIniFile, sSection, "Y Field of Meter Coordinate Table", 100, m_sServiceYField);
					m_sServiceConsumeTable = api.GetIniStr(sIniFile, sSection, "Meter Demand Table", 100, m_sServiceConsumeTable);
					m_sServiceConsumeIDField = api.GetIniStr(sIniFile, sSection, "ID Field of Meter Demand Table", 100, m_sServiceConsumeIDField);
					m_sServicePressureZoneIDField = api.GetIniStr(sIniFile, sSection, "Pressure Zone Field of Meter Demand Table", 100, m_sServicePressureZoneIDField);
					m_sSerciceMonthField = api.GetIniStr(sIniFile, sSection, "Month Field of Meter Demand Table", 100, m_sSerciceMonthField);
					m_sServiceYearField = api.GetIniStr(sIniFile, sSection, "Year Field of Meter Demand Table", 100, m_sServiceYearField);
					m_sServiceVolumeField = api.GetIniStr(sIniFile, sSection, "Volume Field of Meter Demand Table", 100, m_sServiceVolumeField);
					m_sServiceBusinessClassField = api.GetIniStr(sIniFile, sSection, "Business Class Field of Meter Demand Table", 100, m_sServiceBusinessClassField);
					m_sServiceSelectedPressureZones = api.GetIniStr(sIniFile, sSection, "Selected Pressure Zones", 100, m_sServiceSelectedPressureZones);
					if (m_sServiceSelectedPressureZones is null)
					{
						m_sServiceSelectedPressureZones = "";
					}

					m_bServiceWithinSelection = api.GetIniBoolean(sIniFile, sSection, "Within Selection Areas", 25, m_bServiceWithinSelection);
					m_bServiceWithinPressureZones = api.GetIniBoolean(sIniFile, sSection, "Within Pressure Zones", 25, m_bServiceWithinPressureZones);
					m_nServiceFromYear = api.GetIniLong(sIniFile, sSection, "Start Year", 20, m_nServiceFromYear);
					m_nServiceFromMonth = api.GetIniLong(sIniFile, sSection, "Start Month", 20, m_nServiceFromMonth);
					m_nServiceToYear = api.GetIniLong(sIniFile, sSection, "End Year", 20, m_nServiceToYear);
					m_nServiceToMonth = api.GetIniLong(sIniFile, sSection, "End Month", 20, m_nServiceToMonth);
					// Matching ignores case through UCase: SaveData's "Maximum" becomes "MAXIMUM"
					// and code 1. Any text not listed, including an empty value, falls to code 0.
					switch (Strings.UCase(api.GetIniStr(sIniFile, sSection, "Accumulation Method", 100, "Average")))
					{
						case "MAXIMUM":
						case "MAX":
						case "MAX.":
						{
							m_nServiceAccumulateMethod = 1;
							break;
						}
						case "MINIMUM":
						case "MIN":
						case "MIN.":
						{
							m_nServiceAccumulateMethod = 2;
							break;
						}
						case "AVGERAGE":
						case "AVG":
						case "AVG.":
						default:
						{
							m_nServiceAccumulateMethod = 0;
							break;
						}
					}

					m_sMeterFile = api.GetIniStr(sIniFile, sSection, "Meter Shapefile", 1024, m_sMeterFile);
					m_sPressureZoneSQL = api.GetIniStr(sIniFile, sSection, "Pressure Zone SQL", 1024, m_sPressureZoneSQL);
				}

				// Unlike the sections above, this runs even when FileExists returned false, with
				// the current values as fallbacks.
				sSection = "Elevation Extractor";
				m_sElevationSource = api.GetIniStr(sIniFile, sSection, "Elevation Data Source", 1024, m_sElevationSource);
				m_sElevationField = api.GetIniStr(sIniFile, sSection, "Elevation Field", 100, m_sElevationField);
				// "CONTOUR" and "LINE" give 1; "SPOT", "POINT" and "SPOT ELEVATION" give 2;
				// anything else gives 0.
				switch (Strings.UCase(api.GetIniStr(sIniFile, sSection, "Elevation Data Format", 100, "Raster")))
				{
					case "CONTOUR":
					case "LINE":
					{
						m_nElevationExtractMethod = 1;
						break;
					}
					case "SPOT":
					case "POINT":
					case "SPOT ELEVATION":
					{
						m_nElevationExtractMethod = 2;
						break;
					}
					case "RASTER":
					default:
					{
						m_nElevationExtractMethod = 0;
						break;
					}
				}

				// Also reached when the file does not exist, so a true result does not mean any
				// value came from the file.
				LoadData = true;
			}

			catch (Exception exc)
			{

				Trace.WriteLine(exc.ToString());
            }

            return LoadData;
		}
		// ========== NetDatabase Method ==========
		// Purpose: Gets the database path for a specific element type
		// Parameters: nElmType - The element type index
		// Returns: The database path
		public string NetDatabase(int nElmType)
		{
			// Valid element types are 0 to 5; any other value throws IndexOutOfRangeException from
			// the array access, as in every accessor below.
			return m_sNetDatabase[nElmType];
		}
		// ========== SetNetDatabase Method ==========
		// Purpose: Sets the database path for a specific element type
		// Parameters: nElmType - The element type index, Value - The database path to set
		public void SetNetDatabase(int nElmType, string Value)
		{
			m_sNetDatabase[nElmType] = Value;
		}
		public string NetDataset(int nElmType)
		{
			return m_sNetDataset[nElmType];
		}

		public void SetNetDataset(int nElmType, string Value)
		{
			m_sNetDataset[nElmType] = Value;
		}

		public string NetCategory(int nElmType)
		{
			return m_sNetCategory[nElmType];
		}

		public void SetNetCategory(int nElmType, string Value)
		{
			m_sNetCategory[nElmType] = Value;
		}

		/// <summary>
		/// nIndex follows the 1-based mapping slots and is valid up to 100; slot 0 exists, but
		/// LoadData never writes it and SaveData never reads it.
		/// </summary>
		public string SourceField(int nElmType, int nIndex)
		{
			return m_sSourceField[nElmType , nIndex];
		}

		public void SetSourceField(int nElmType, int nIndex, string Value)
		{
			m_sSourceField[nElmType , nIndex] = Value;
		}

		public string DestField(int nElmType, int nIndex)
		{
			return m_sDestField[nElmType , nIndex];
		}

		public void SetDestField(int nElmType, int nIndex, string Value)
		{
			m_sDestField[nElmType , nIndex] = Value;
		}

		/// <summary>
		/// After LoadData this is the number of pairs parsed, so valid SourceField and DestField
		/// indexes for the type run from 1 to this value.
		/// </summary>
		public int FieldMappingCount(int nElmType)
		{
			return m_nFieldMappingCount[nElmType];
		}

		/// <summary>
		/// Changing the count does not fill any slots; set slots 1 to Value with SetSourceField and
		/// SetDestField so that SaveData joins real names.
		/// </summary>
		public void SetFieldMappingCount(int nElmType, int Value)
		{
			m_nFieldMappingCount[nElmType] = Value;
		}
	}
}
