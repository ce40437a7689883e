/*
 * Wraps the ADP desktop analytics SDK behind static methods and shared static state for the map
 * service. Initialize builds the product record from system version values, opens an SDK session
 * whose id later calls reuse, and creates the MCP server that CreateAssistant requires.
 * UnInitialize disposes that server and ends the session. Analytics opt-in is read from and
 * written to the app's INFOWRPR.ini, and command events go to the session only while it is
 * initialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

using Autodesk.ADPDesktopSDK;
using Autodesk.ADPDesktopSDK.Facets;

using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Dialogs;

using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaTools;

using ZentaRio.Common;

namespace ZentaRio.HaMapSrv
{
    public class CHaADPDesktop
    {
        /// <summary>
        /// Set only by Initialize and cleared by UnInitialize, so it guards every call that needs
        /// an open SDK session.
        /// </summary>
        private static bool m_initialized = false;
        /// <summary>
        /// Filled by the SDK's out parameter in Initialize and passed to all later session calls.
        /// </summary>
        private static string m_sessionID;
        /// <summary>
        /// Defaults to true and is recomputed on every ReadDesktopAnalyticsEntry call.
        /// </summary>
        private static bool m_sendUsageData = true;
        /// <summary>
        /// Replaced on each successful Initialize and disposed in UnInitialize; CreateAssistant
        /// returns early while it is null.
        /// </summary>
        public static Assistant.CHaMcpServer McpServer { get; set; }

        #region Functions
        /// <summary>
        /// Allocates a 4-byte unmanaged buffer for the message call to write an int into, reads it
        /// back, frees it and casts the value to LicenseType.
        /// </summary>
        public static LicenseType GetLicenseType()
        {
            const int HX_GETARCGISEXT = 2030;

            nint hPtr = Marshal.AllocHGlobal(sizeof(int));
            HxDll.Hx_UtilSendSrvMsg("TELNENOR License Extended Package", new IntPtr(HX_GETARCGISEXT), hPtr);
            int licenseType = Marshal.ReadInt32(hPtr);
            Marshal.FreeHGlobal(hPtr);

            return (LicenseType)licenseType;
        }
        /// <summary>
        /// Returns the raw ini value, but only a case-insensitive "FALSE" disables sending; an
        /// empty or missing entry leaves usage data enabled.
        /// </summary>
        public static string ReadDesktopAnalyticsEntry()
        {
            CHaWinAPI cWin = new CHaWinAPI();
            String sIniFile = CHaAppSrv.GetAppIniFolder() + "\\INFOWRPR.ini";
            String sOptInOption = cWin.GetIniStr(sIniFile, "General", "Desktop Analytics", 1024, "");

            m_sendUsageData = true;
            if ("FALSE" == sOptInOption.ToUpper())
            {
                m_sendUsageData = false;
            }

            return sOptInOption;
        }
        /// <summary>
        /// Writes "TRUE" or "FALSE", which ReadDesktopAnalyticsEntry reads back case-insensitively.
        /// </summary>
        public static void WriteDesktopAnalyticsEntry(bool optIn)
        {
            CHaWinAPI cWin = new CHaWinAPI();
            String sIniFile = CHaAppSrv.GetAppIniFolder() + "\\INFOWRPR.ini";
            cWin.WriteIniString(sIniFile, "General", "Desktop Analytics", optIn.ToString().ToUpper());
        }
        public static bool ReadySendUsageData()
        {
            return m_sendUsageData;
        }
        /// <summary>
        /// Returns at once once a session is open, so repeated calls don't open a second session or
        /// replace the MCP server.
        /// </summary>
        public static bool Initialize()
        {
            if (m_initialized)
            {
                return m_initialized;
            }

            int iPRDMajor = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVAppProductYear);
            int iPRDMinor = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVAppVersionMinor);
            int iPRDMinor2 = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVAppVersionPatch);
            int iPRDMinor3 = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVAppVersionBuild);

            Product prod = new Product();
            prod.ProductLineName = "INFWP";
            prod.ProductReleaseId = Convert.ToString(iPRDMajor);
            prod.ProductMasterId = "Win64";
            prod.ProductBuildId = $"{Convert.ToString(iPRDMajor)}.{Convert.ToString(iPRDMinor)}.{Convert.ToString(iPRDMinor2)}.{Convert.ToString(iPRDMinor3)}";
            prod.ProductBuildTag = "FCS";
            prod.ProductIdProvider = "upi1";

            // An SDK result of 0 means success; any other value leaves the class uninitialized.
            m_initialized = ADPDesktopSDKAPI.Initialize(prod, out m_sessionID) == 0;

            // Create MCP server when SDK initializes successfully
            if (m_initialized)
            {
                McpServer?.Dispose(); // Clean up any existing server
                McpServer = new Assistant.CHaMcpServer();
            }

            return m_initialized;
        }
        /// <summary>
        /// Returns an empty string when no MCP server exists, otherwise whatever panel id the SDK
        /// writes into panelId, which starts as null.
        /// </summary>
        public static string CreateAssistant(IntPtr hWnd)
        {
            // Ensure MCP server is initialized before creating panel
            if (McpServer == null)
            {
                return string.Empty;
            }

            JsonValue options = new JsonValue();
            options["embedded"] = true;
            options["color"] = FrameworkApplication.ApplicationTheme switch
            {
                ApplicationTheme.Dark => "dark-blue",
                ApplicationTheme.DarkGrey => "dark-gray",
                _ => "light-gray"
            };

            options["density"] = "high";
            options["notitle"] = "true";

            CHaWinAPI cWin = new CHaWinAPI();
            string sIniFile = System.IO.Path.Combine(CHaAppSrv.GetAppIniFolder(), "INFOWRPR.ini");
            string sStage = cWin.GetIniStr(sIniFile, "General", "Stage", 1024, "prod");

            // Any Stage value other than "prod", in any letter case, sends the panel to the
            // staging environment; a missing entry defaults to "prod".
            if (string.Compare("prod", sStage, true) != 0)  // 0 means the two strings are equal
            {
                options["env"] = "stg";
            }

            string panelId = null;
            ADPDesktopSDKAPI.PanelCreateAssistant(ref panelId, options, hWnd);

            return panelId;
        }
        /// <summary>
        /// Skips null, empty or whitespace ids, so the empty string CreateAssistant returns without
        /// a server can be passed back without an SDK call.
        /// </summary>
        public static void DestroyAssistant(string panelId)
        {
            if (!string.IsNullOrWhiteSpace(panelId))
            {
                ADPDesktopSDKAPI.PanelDestroy(panelId);
            }
        }
        public static bool IsActive()
        {
            return m_initialized;
        }
        /// <summary>
        /// Disposes the MCP server before ending the SDK session, then clears the flag so
        /// Initialize can open a new session.
        /// </summary>
        public static void UnInitialize()
        {
            if (m_initialized)
            {
                // Clean up MCP server
                McpServer?.Dispose();
                McpServer = null;

                ADPDesktopSDKAPI.UnInitialize(m_sessionID);
                m_initialized = false;
            }
        }
        public static bool GetOptIn()
        {
            // The SDK reports opt-in with a return of 0.
            return ADPDesktopSDKAPI.IsOptedIn(m_sessionID) == 0;
        }
        /// <summary>
        /// Does nothing until Initialize succeeds; otherwise sends one DESIGN_UPDATE event whose
        /// component facet records the command name and the given attributes.
        /// </summary>
        public static void TrackComponentEvent(string eventName, IDictionary<string, object> attributes)
        {
            if (!m_initialized) { return; }

            Core coreEvent = new Core(null)
            {
                Type = Core.TypeEnum.DESIGN_UPDATE,
                Scope = Core.ScopeEnum.ALL
            };

            Autodesk.ADPDesktopSDK.Facets.Component componentEvent = coreEvent.Facet<Autodesk.ADPDesktopSDK.Facets.Component>();
            componentEvent.ComponentId = "";
            componentEvent.ComponentType = "command";
            componentEvent.ComponentName = "COMMON.COMMAND_INVOKED";
            componentEvent.SetComponentAttribute("COMMON.COMMAND_NAME", eventName);

            if (attributes != null)
            {
                foreach (var attribute in attributes)
                {
                    string key = attribute.Key;
                    // This key is mapped by hand because the regex would turn it into
                    // "job_fire_node_count".
                    if (key == "JobFireNodeCount")
                    {
                        key = "job_firenode_count";
                    }

                    // Convert camelCase keys to snake_case
                    string snakeCaseKey = System.Text.RegularExpressions.Regex.Replace(
                        key,
                        @"(?<=[a-z0-9])[A-Z]|(?<=[A-Z])[A-Z][a-z]",
                        "_$0").ToLower();
                    // The regex adds an underscore before a capital that follows a lowercase
                    // letter or digit, or before a capital plus lowercase that follows a capital,
                    // so "NodeCount" becomes "node_count" and "XMLFile" becomes "xml_file". A null
                    // attribute value throws here.
                    componentEvent.SetComponentAttribute(snakeCaseKey, attribute.Value.ToString());
                }
            }

            ADPDesktopSDKAPI.TrackEvent(m_sessionID, coreEvent);
        }
        #endregion
    }

    /// <summary>
    /// Plain data holder for product details; Provider defaults to the same provider id Initialize
    /// gives the SDK.
    /// </summary>
    public class ProductInformation
    {
        public string Version { get; set; }
        public string Type { get; set; }
        public string Productline { get; set; }
        public string Release { get; set; }
        public string Master { get; set; }
        public string Build { get; set; }
        public string Provider = "upi1";
    }
}
