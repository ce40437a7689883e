/*
 * Holds the per-project settings of the protector tool as public fields and moves them between
 * memory and the project database folder. The settings cover contamination, isolation, breakdown,
 * fire, event trace, vulnerability, notification, alert and CityWatch. The constructor fills in
 * defaults. ReadIniFile then overwrites them from the "Protector" section of Project.ini, where
 * each group is one pipe-separated entry, and SaveIniFile writes them back in the same token
 * order. The free-text alert description is kept apart in AlertMessage.txt in the same folder,
 * read and written through two private helpers. Both public methods return false when Project.ini
 * does not exist.
 */
namespace NorvaTix.HaProtectSrv;

using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Obvebex.HaTools;
using Obvebex.Common.Core;

public class CHaProtectInfo
{

	#region 公用变數

	/// <summary>
	/// Not read or written by the INI methods; CHaProtectSrv sets it after each project load to
	/// Help\Protector.chm under the application home directory.
	/// </summary>
	public string m_sHelpFile;
	public bool m_bUnloaded;
	/// <summary>
	/// Cleared on construction; neither SaveIniFile nor ReadIniFile sets or checks it.
	/// </summary>
	public bool m_bDirty;
	/// <summary>
	/// Reset to 0 by Class_Initialize_Renamed and not stored in Project.ini.
	/// </summary>
	public int m_nTabIndex;
	public bool m_bFullNetwork;
    #endregion

    #region Contamination

    /// <summary>
    /// The Contamination entry holds seven tokens in this order: source color, affected color, time
    /// text, time step, duration, source, then this affected SS string last, and ReadIniFile
    /// consumes them by position.
    /// </summary>
    public string m_sConAffectedSS;
	public int m_nConSourceColor;
	public int m_nConAffectedColor;
	public string m_sConTime;
	public int m_nConTimeStep;
	public double m_rConDuration;

	// 以後為 10/2/2001 新增
	public string m_sConSource = "";
	#endregion

	#region Isolation

	public bool m_bIsoIncludeValves;
	public bool m_bIsoIncludePumps;
	/// <summary>
	/// Not part of the Isolation entry, so it is never restored from Project.ini and starts at 0 on
	/// every new instance.
	/// </summary>
	public int m_nIsoClosablePipesOpt;
	public string m_sIsoAffectedSS;
	public string m_sIsoClosedSS;
	public int m_nIsoSourceColor;
	public int m_nIsoAffectedColor;
	public int m_nIsoClosedColor;
	public bool m_bIsoExtentAffected;

	// 以後為 10/2/2001 新增
	public string m_sIsoSource = "";
	#endregion

	#region Breakdown

	public bool m_bBreakIncludeValves;
	public bool m_bBreakIncludePumps;
	/// <summary>
	/// Like the isolation option, this is outside the Breakdown entry and starts at 0.
	/// </summary>
	public int m_nBreakClosablePipesOpt;
	public string m_sBreakAffectedSS;
	public string m_sBreakClosedSS;
	public int m_nBreakSourceColor;
	public int m_nBreakAffectedColor;
	public int m_nBreakClosedColor;
	public bool m_bBreakExtentAffected;

	// 以後為 10/2/2001 新增
	public string m_sBreakSource = "";
	#endregion

	#region Fire

	/// <summary>
	/// Last of the seven Fire tokens; no default is assigned, so it starts at 0 until a Fire entry
	/// is read.
	/// </summary>
	public int m_nFireNodes;
	public double m_rFireFlowDemand;
	public double m_rFirePressure;
	public double m_rFireAccuracy;
	public int m_nFireIteration;
	/// <summary>
	/// Not stored in the Fire entry, so it starts at 0 on every new instance.
	/// </summary>
	public int m_nFireSearchingRange;
	public string m_sFireTime;
	public int m_nFireTimeStep;
	/// <summary>
	/// The low-pressure SS and color are not part of the Fire entry and get no defaults, so they
	/// start as null and 0.
	/// </summary>
	public string m_sFireLowPressSS;
	public int m_nFireLowPressColor;
	#endregion

	#region Event_Trace

	/// <summary>
	/// Not part of the Event_Trace entry, which holds only time step, time text, affected color and
	/// affected SS.
	/// </summary>
	public int m_nEventLocate;
	public string m_sEventTime;
	public int m_nEventTimeStep;
	public string m_sEventAffectedSS;
	public int m_nEventAffectedColor;

	// 以後為 10/2/2001 新增
	public string m_sEventSources = "";
	#endregion

	#region Vulnerability

	public bool m_bVulDomain;
	public bool m_bVulNoDeadEnds;
	public bool m_bVulNoValveNodes;
	public bool m_bVulNoPumpNodes;
	/// <summary>
	/// Not stored in the Vulnerability entry, so it starts at 0.
	/// </summary>
	public int m_nVulPipeSelect;
	public string m_sVulTime;
	public int m_nVulTimeStep;
	public string m_sVulCriticalPipeSS;
	public string m_sVulNonCriticalPipeSS;
	public int m_nVulCriticalPipeColor;
	public int m_nVulNonCriticalPipeColor;
	#endregion

	#region Notification

	/// <summary>
	/// The alert point and radius form their own three-token Alert entry; ReadIniFile passes 0.0
	/// rather than the current value as the fallback for these, unlike the other groups.
	/// </summary>
	public double m_rAlertX;
	public double m_rAlertY;
	public double m_rAlertRadius;
	/// <summary>
	/// Kept out of Project.ini; it is the whole content of AlertMessage.txt, so it may span several
	/// lines.
	/// </summary>
	public string m_sAlertDescript;
	/// <summary>
	/// Saved as a single untokenized Notify Layer entry and trimmed of surrounding spaces when read
	/// back.
	/// </summary>
	public string m_sNotifyLayer;
	public int m_nNotifyMethod;
	public double m_rNotifyDistance;
	public double m_rNotifyBufferPercentage;
	public string m_sNotifyAssociatedFld;
	public bool m_bNotifyAssociatedNode;
	// 05/12/2001
	public bool m_bAutoZoom;
    #endregion

    #region CityWatch

    /// <summary>
    /// The City Watch entry holds twelve tokens starting with this flag and ending with the
    /// security code; the custom MDB path is stored apart under its own key.
    /// </summary>
    public bool m_bUseCityWatch;
	/// <summary>
	/// Only m_sCWPort gets a default, so the other CityWatch strings start as null; C# string
	/// concatenation in SaveIniFile writes a null as an empty token.
	/// </summary>
	public string m_sCWNameField;
	public string m_sCWPhoneField;
	public string m_sCWEmailField;
	public string m_sCWFaxField;
	public string m_sCWPagerField;
	public string m_sCWCustomeMDBPath;
	public string m_sCWListNumber;
	public string m_sCWSenderMailBox;
	public string m_sCWServer;
	public string m_sCWPort;
	public string m_sCWUserClass;
	public string m_sCWSecurityCode;
    #endregion

    /// <summary>
    /// Sets the defaults that ReadIniFile falls back on, because it passes each field's current
    /// value as the fallback for most tokens; fields not set here keep their type default of 0,
    /// false or null.
    /// </summary>
    private void Class_Initialize_Renamed()
	{
		m_bDirty = false;
		m_nTabIndex = 0;

		// Contamination
		m_nConSourceColor = 65535; // yellow
		m_nConAffectedColor = 255; // red
		// Time values are kept twice, as display text in this form and as a separate numeric step,
		// and each form is its own token in the INI entry.
		m_sConTime = "00:00 hrs";
		m_nConTimeStep = 0;
		m_rConDuration = 1.0D;

		// 以後為 10/2/2001 新增
		m_sConSource = "";
		m_sConAffectedSS = "";

		// Isolation
		m_bIsoIncludeValves = true;
		m_bIsoIncludePumps = true;
		m_nIsoSourceColor = 65535;
		m_nIsoAffectedColor = 255;
		m_nIsoClosedColor = 0x808080;
		m_bIsoExtentAffected = false;

		// Breakdown
		m_bBreakIncludeValves = true;
		m_bBreakIncludePumps = true;
		m_nBreakSourceColor = 65535;
		m_nBreakAffectedColor = 255;
		m_nBreakClosedColor = 0x808080;
		m_bBreakExtentAffected = false;

		// Fire
		m_rFireFlowDemand = 0.0D;
		m_rFirePressure = 20.0D;
		m_rFireAccuracy = 0.0001D;
		m_nFireIteration = 20;
		m_nFireTimeStep = 0;
		m_sFireTime = "00:00 hrs";

		// Event_Trace
		m_nEventTimeStep = 0;
		m_sEventTime = "00:00 hrs";
		m_nEventAffectedColor = 255;

		// Vulnerability
		m_bVulDomain = true;
		m_bVulNoDeadEnds = true;
		m_bVulNoValveNodes = true;
		m_bVulNoPumpNodes = true;
		m_nVulCriticalPipeColor = 255;
		m_nVulNonCriticalPipeColor = 65280;
		m_sVulTime = "00:00 hrs";
		m_nVulTimeStep = 0;

		// Notification
		m_nNotifyMethod = 0;
		m_rNotifyDistance = 10.0D;
		m_rNotifyBufferPercentage = 2.0D;
		m_sNotifyAssociatedFld = "HX_PIPE";
		m_bNotifyAssociatedNode = false;
		m_bAutoZoom = false; // 05/12/2001

		// CityWatch
		m_bUseCityWatch = false;
		// The port is kept as text, so it is written and read back as a string token.
		m_sCWPort = "1001";

	}

	/// <summary>
	/// Builds an object with defaults only; project values appear only after ReadIniFile is called.
	/// </summary>
	public CHaProtectInfo()
	{
		Class_Initialize_Renamed();
	}

	// ------------------
	public bool SaveIniFile()
	{
		// Becomes true only after every INI entry and AlertMessage.txt are written; any exception
		// is caught and leaves it false.
		bool result = false;
		try
		{
			// ------------------
			CHaWinAPI oAPI = new CHaWinAPI();

			string sPath = CHaPrjSrv.GetPrjDBPath() + @"\Project.ini";
			// Nothing is written unless Project.ini already exists, so this method never creates
			// it and returns false in that case.
			if (!oAPI.FileExists(sPath))
            {
				return result;
            }

			string sStr;
			// ------------------
			// Contamination
			sStr = m_nConSourceColor.ToString() + "|" + m_nConAffectedColor.ToString() + "|" + m_sConTime + "|" + m_nConTimeStep.ToString() + "|" + m_rConDuration.ToString() + "|" + m_sConSource + "|" + m_sConAffectedSS;
			// Token order must match the order the Contamination block of ReadIniFile consumes;
			// with defaults and empty strings the entry is 65535|255|00:00 hrs|0|1|| since 1.0
			// prints as 1.
			if (sStr.Length > 0)
            {
				oAPI.WriteIniString(sPath, "Protector", "Contamination", sStr);
            }

			// ------------------
			// 10/2/2001 修改
			sStr = m_bIsoIncludeValves.ToString() + "|" + m_bIsoIncludePumps.ToString() + "|" + m_nIsoSourceColor.ToString() + "|" + m_nIsoAffectedColor.ToString() + "|" + m_nIsoClosedColor.ToString() + "|" + m_sIsoSource + "|" + m_sIsoAffectedSS + "|" + m_sIsoClosedSS + "|" + m_bIsoExtentAffected.ToString();
			// Booleans are written as True or False by bool.ToString; the nine tokens follow the
			// order read back in the Isolation block.
			if (sStr.Length > 0)
            {
				oAPI.WriteIniString(sPath, "Protector", "Isolation", sStr);
            }

			// ------------------
			// 10/2/2001 修改
			sStr = m_bBreakIncludeValves.ToString() + "|" + m_bBreakIncludePumps.ToString() + "|" + m_nBreakSourceColor.ToString() + "|" + m_nBreakAffectedColor.ToString() + "|" + m_nBreakClosedColor.ToString() + "|" + m_sBreakSource + "|" + m_sBreakAffectedSS + "|" + m_sBreakClosedSS + "|" + m_bBreakExtentAffected.ToString();
			// Same nine-token layout as Isolation, taken from the Breakdown fields.
			if (sStr.Length > 0)
            {
				oAPI.WriteIniString(sPath, "Protector", "Breakdown", sStr);
            }

			// ------------------
			// Fire
			sStr = m_rFireFlowDemand.ToString() + "|" + m_rFirePressure.ToString() + "|" + m_rFireAccuracy.ToString() + "|" + m_nFireIteration.ToString() + "|" + m_nFireTimeStep.ToString() + "|" + m_sFireTime + "|" + m_nFireNodes.ToString();
			// Seven tokens, with the node count last, matching the Fire read order.
			if (sStr.Length > 0)
            {
				oAPI.WriteIniString(sPath, "Protector", "Fire", sStr);
            }

			// ------------------
			// 10/2/2001 修改
			sStr = m_nEventTimeStep.ToString() + "|" + m_sEventTime + "|" + m_nEventAffectedColor.ToString() + "|" + m_sEventAffectedSS;
			if (sStr.Length > 0)
            {
				oAPI.WriteIniString(sPath, "Protector", "Event_Trace", sStr);
            }

			// ------------------
			sStr = m_bVulDomain.ToString() + "|" + m_bVulNoDeadEnds.ToString() + "|" + m_bVulNoValveNodes.ToString() + "|" + m_bVulNoPumpNodes.ToString() + "|" + m_nVulCriticalPipeColor.ToString() + "|" + m_nVulNonCriticalPipeColor.ToString() + "|" + m_sVulTime + "|" + m_nVulTimeStep.ToString() + "|" + m_sVulCriticalPipeSS + "|" + m_sVulNonCriticalPipeSS;
			// Ten tokens: four flags, two colors, time text, time step, then the critical and
			// non-critical SS strings.
			if (sStr.Length > 0)
            {
				oAPI.WriteIniString(sPath, "Protector", "Vulnerability", sStr);
            }

			// ------------------
			sStr = m_nNotifyMethod.ToString() + "|" + m_rNotifyDistance.ToString() + "|" + m_rNotifyBufferPercentage.ToString() + "|" + m_sNotifyAssociatedFld + "|" + m_bNotifyAssociatedNode.ToString() + "|" + m_bAutoZoom.ToString(); // 05/12/2001
			// Six tokens with m_bAutoZoom last, matching the Notification read order.
			if (sStr.Length > 0)
            {
				oAPI.WriteIniString(sPath, "Protector", "Notification", sStr);
            }

			// ------------------
			sStr = m_rAlertX.ToString() + "|" + m_rAlertY.ToString() + "|" + m_rAlertRadius.ToString();
			// Written without the length check, then the description goes to its own file; if that
			// file write throws, the method returns false although the entries before it are
			// already in Project.ini.
			oAPI.WriteIniString(sPath, "Protector", "Alert", sStr);
			SaveAlertDescript();

			// ------------------
			sStr = m_sNotifyLayer;
			// The layer name is written whole, with no token splitting.
			oAPI.WriteIniString(sPath, "Protector", "Notify Layer", sStr);

			// ------------------
			sStr = m_bUseCityWatch.ToString() + "|" + m_sCWNameField + "|" + m_sCWPhoneField + "|" + m_sCWEmailField + "|" + m_sCWFaxField + "|" + m_sCWPagerField + "|" + m_sCWListNumber + "|" + m_sCWSenderMailBox + "|" + m_sCWServer + "|" + m_sCWPort + "|" + m_sCWUserClass + "|" + m_sCWSecurityCode;
			oAPI.WriteIniString(sPath, "Protector", "City Watch", sStr);

            // ------------------
            oAPI.WriteIniString(sPath, "Protector", "City Watch Custome MDB", m_sCWCustomeMDBPath);

			result = true;
		}
        catch
        {
        }
        finally
        {
        }
        return result;
	}

	// ------------------
	public bool ReadIniFile()
	{
		// Each group is optional: an empty or missing entry leaves that group's fields unchanged,
		// so the defaults or earlier values stay in place.
		bool result = false;
		try
		{
			// -----------------------
			string sPath;

			// -----------------------
			CHaWinAPI oAPI = new CHaWinAPI();
			sPath = CHaPrjSrv.GetPrjDBPath() + @"\Project.ini";
			// Returns false without touching any field, including the alert description.
			if (!oAPI.FileExists(sPath))
            {
				return result;
            }

			// -----------------------
			string sStr;
			CHaStrHandle strH = new CHaStrHandle();

			// ------------------------------------
			// Contamination
			sStr = oAPI.GetIniStr(sPath, "Protector", "Contamination", 1024, "");
			if (sStr.Length > 0)
            {
				// Pattern used for every token: parse the text before the first '|' with the
				// field's current value as the fallback argument, then drop that token with
				// AfterFirstToken so the next field reads the next one.
				m_nConSourceColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nConSourceColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nConAffectedColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nConAffectedColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sConTime = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sConTime);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nConTimeStep = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nConTimeStep);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_rConDuration = strH.GetDouble(strH.GetFirstToken(sStr, "|"), m_rConDuration);
				sStr = strH.AfterFirstToken(sStr, "|");

				// 10/2/2001 併入
				m_sConSource = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sConAffectedSS = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
			}

			// ------------------------------------
			// Isolation
			sStr = oAPI.GetIniStr(sPath, "Protector", "Isolation", 1024, "");
			if (sStr.Length > 0)
			{
				// 10/2/2001 修改
				m_bIsoIncludeValves = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bIsoIncludeValves);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_bIsoIncludePumps = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bIsoIncludePumps);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nIsoSourceColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nIsoSourceColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nIsoAffectedColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nIsoAffectedColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nIsoClosedColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nIsoClosedColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sIsoSource = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sIsoAffectedSS = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sIsoClosedSS = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
				sStr = strH.AfterFirstToken(sStr, "|");

				m_bIsoExtentAffected = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bIsoExtentAffected);
			}

			// ------------------------------------
			// Breakdown
			sStr = oAPI.GetIniStr(sPath, "Protector", "Breakdown", 1024, "");
			if (sStr.Length > 0)
			{
				m_bBreakIncludeValves = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bBreakIncludeValves);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_bBreakIncludePumps = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bBreakIncludePumps);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nBreakSourceColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nBreakSourceColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nBreakAffectedColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nBreakAffectedColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nBreakClosedColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nBreakClosedColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sBreakSource = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sBreakAffectedSS = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sBreakClosedSS = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
				sStr = strH.AfterFirstToken(sStr, "|");

				m_bBreakExtentAffected = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bBreakExtentAffected);
			}

			// ------------------------------------
			// Fire
			sStr = oAPI.GetIniStr(sPath, "Protector", "Fire", 1024, "");
			if (sStr.Length > 0)
			{
				m_rFireFlowDemand = strH.GetDouble(strH.GetFirstToken(sStr, "|"), m_rFireFlowDemand);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_rFirePressure = strH.GetDouble(strH.GetFirstToken(sStr, "|"), m_rFirePressure);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_rFireAccuracy = strH.GetDouble(strH.GetFirstToken(sStr, "|"), m_rFireAccuracy);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nFireIteration = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nFireIteration);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nFireTimeStep = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nFireTimeStep);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sFireTime = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sFireTime);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nFireNodes = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nFireNodes);
			}

			// ------------------------------------
			// Event_Trace
			sStr = oAPI.GetIniStr(sPath, "Protector", "Event_Trace", 1024, "");
			if (sStr.Length > 0)
			{
				// 10/2/2001 修改
				m_nEventTimeStep = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nEventTimeStep);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sEventTime = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sEventTime);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nEventAffectedColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nEventAffectedColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sEventAffectedSS = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
			}

			// ------------------------------------
			// Vulnerability
			sStr = oAPI.GetIniStr(sPath, "Protector", "Vulnerability", 1024, "");
			if (sStr.Length > 0)
			{
				m_bVulDomain = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bVulDomain);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_bVulNoDeadEnds = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bVulNoDeadEnds);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_bVulNoValveNodes = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bVulNoValveNodes);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_bVulNoPumpNodes = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bVulNoPumpNodes);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nVulCriticalPipeColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nVulCriticalPipeColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nVulNonCriticalPipeColor = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nVulNonCriticalPipeColor);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sVulTime = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sVulTime);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_nVulTimeStep = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nVulTimeStep);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sVulCriticalPipeSS = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sVulNonCriticalPipeSS = strH.GetString(strH.GetFirstToken(sStr, "|"), "");
			}

			// ------------------------------------
			// Notification
			sStr = oAPI.GetIniStr(sPath, "Protector", "Notification", 1024, "");
			if (sStr.Length > 0)
			{
				// 05/12/2001 修改
				m_nNotifyMethod = strH.GetLong(strH.GetFirstToken(sStr, "|"), m_nNotifyMethod);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_rNotifyDistance = strH.GetDouble(strH.GetFirstToken(sStr, "|"), m_rNotifyDistance);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_rNotifyBufferPercentage = strH.GetDouble(strH.GetFirstToken(sStr, "|"), m_rNotifyBufferPercentage);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sNotifyAssociatedFld = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sNotifyAssociatedFld);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_bNotifyAssociatedNode = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bNotifyAssociatedNode);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_bAutoZoom = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bAutoZoom);
			}

			// ------------------------------------
			sStr = oAPI.GetIniStr(sPath, "Protector", "Alert", 1024, "");
			if (sStr.Length > 0)
			{
				m_rAlertX = strH.GetDouble(strH.GetFirstToken(sStr, "|"), 0.0D);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_rAlertY = strH.GetDouble(strH.GetFirstToken(sStr, "|"), 0.0D);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_rAlertRadius = strH.GetDouble(strH.GetFirstToken(sStr, "|"), 0.0D);
			}

			// Runs even when the Alert entry is empty, and replaces m_sAlertDescript with empty
			// text when AlertMessage.txt is absent.
			ReadAlertDescript();

			// ------------------------------------
			m_sNotifyLayer = Strings.Trim(oAPI.GetIniStr(sPath, "Protector", "Notify Layer", 1024, ""));

			// ------------------------------------
			sStr = oAPI.GetIniStr(sPath, "Protector", "City Watch", 1024, "");
			if (sStr.Length > 0)
			{
				m_bUseCityWatch = strH.GetBoolean(strH.GetFirstToken(sStr, "|"), m_bUseCityWatch);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWNameField = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWNameField);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWPhoneField = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWPhoneField);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWEmailField = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWEmailField);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWFaxField = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWFaxField);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWPagerField = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWPagerField);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWListNumber = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWListNumber);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWSenderMailBox = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWSenderMailBox);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWServer = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWServer);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWPort = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWPort);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWUserClass = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWUserClass);
				sStr = strH.AfterFirstToken(sStr, "|");

				m_sCWSecurityCode = strH.GetString(strH.GetFirstToken(sStr, "|"), m_sCWSecurityCode);
			}

            // ------------------------------------
            m_sCWCustomeMDBPath = oAPI.GetIniStr(sPath, "Protector", "City Watch Custome MDB", 1024, "");
			// Set only when no step threw; a failure part-way leaves the groups read before it
			// already updated.
			result = true;
		}
        catch
        {
        }
        finally
        {
        }
        return result;
	}

	// ------------------
	private void ReadAlertDescript()
	{
		// Cleared first, so a missing file yields an empty description.
		m_sAlertDescript = "";

		// ---------------------
		string sPath;
		string sStr;
		int nFileNumber;

		// ---------------------
		CHaWinAPI oAPI = new CHaWinAPI();
		sPath = CHaPrjSrv.GetPrjDBPath() + @"\AlertMessage.txt";
		if (!oAPI.FileExists(sPath))
        {
			return;
        }

		sStr = "";

		// FreeFile gives an unused VB file number that the FileSystem calls below share until
		// FileClose releases it.
		nFileNumber = FileSystem.FreeFile();
		FileSystem.FileOpen(nFileNumber, sPath, OpenMode.Input);
		while (!FileSystem.EOF(nFileNumber))
		{
			string sTemp = FileSystem.LineInput(nFileNumber);
			// Lines are rejoined with CR LF after LineInput strips their terminators; for example,
			// file lines A and B give "A" + CRLF + "B".
			if (sStr.Length > 0)
            {
				sStr = sStr + Constants.vbCrLf + sTemp;
            }
			else
            {
				sStr = sTemp;
            }
		}
		FileSystem.FileClose(nFileNumber);

		m_sAlertDescript = sStr;
	}

	// ------------------
	private void SaveAlertDescript()
	{
		int nFileNumber;

		// -----------------
		string sPath = CHaPrjSrv.GetPrjDBPath() + @"\AlertMessage.txt";
		// Writes with no existence check, creating or overwriting AlertMessage.txt; PrintLine adds
		// a terminator after the text, which LineInput drops again, so a saved "A" + CRLF + "B"
		// reads back unchanged.
		string sStr = m_sAlertDescript;

		nFileNumber = FileSystem.FreeFile();
		FileSystem.FileOpen(nFileNumber, sPath, OpenMode.Output);
		FileSystem.PrintLine(nFileNumber, sStr);
		FileSystem.FileClose(nFileNumber);
	}

}
