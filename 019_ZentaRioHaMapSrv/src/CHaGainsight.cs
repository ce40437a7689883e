/*
 * Sends usage analytics events to the Gainsight PX client and mirrors each one to CHaADPDesktop
 * whenever that reports itself active. Initialize has to succeed first: it takes identity values
 * from a supplied info object, or from an ini file in the application ini folder, then sets up the
 * client, identifies the user and account, and sets IsInitialized. TrackApplicationOpen and
 * TrackGISGatewayExchange each build a fixed parameter dictionary. Track instead takes a JSON
 * object whose "EventName" entry names the event and whose other entries become its parameters.
 * StatusSwitchItem and WarningItem are plain property holders with no logic here.
 */
using GainsightPX;
using GainsightPX.Model;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ZentaRio.HaMapSrv
{
    public class CHaGainsight
    {
        public bool IsInitialized { get; set; }

        /// <summary>
        /// Returns true only after the client is initialized and identified. Any exception is
        /// caught, reported through CMsgSrv.SysMsg, and gives false with IsInitialized unchanged. A
        /// null info means identity is read from the ini file, and a missing file returns false
        /// before the client is touched.
        /// </summary>
        public bool Initialize(CHaGainsightInfo info = null)
        {
            bool ret = false;
            try
            {
                if (info == null)
                {
                    info = new CHaGainsightInfo();
                    if (!ReadGainsightInfo(info))
                        return ret;
                }

                // The client is enabled, queues at most 1000 events, and has its session timeout
                // left at default(TimeSpan), which is zero.
                Config config = new Config.Builder()
                {
                    Enabled = true,
                    QueueLimit = 1000,
                    SessionTimeout = default(TimeSpan)
                }
                .Build();

                Gainsight.Initialize(info.APIKey, config);
                User user = new User(info.UserId)
                {
                    Email = info.Email,
                    FirstName = info.FirstName,
                    LastName = info.LastName,
                };
                Account account = new Account(info.AccountId) { Name = info.AccountName };
                // Identify runs only after Gainsight.Initialize, so an exception from
                // initialization skips identification and the flag below.
                Gainsight.Client.Identify(user, account);
                // IsInitialized is set only after Identify returns, so Track stays silent if any
                // earlier step threw.
                IsInitialized = true;
                ret = true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Failed to initialize Gainsight. " + ex.Message);
            }

            return ret;
        }

        public void TrackApplicationOpen()
        {
            var info = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
            string dllVersion = info.FileVersion;

            // A 4-byte unmanaged buffer receives the reply to the service message as one int,
            // which is read back below as a LicenseType and freed after the switch.
            IntPtr ptr = Marshal.AllocHGlobal(4);
            HxDll.Hx_UtilSendSrvMsg("TELNENOR License Extended Package",
                new IntPtr(2030), ptr);

            string license_type = "";
            switch ((LicenseType)(Marshal.ReadInt32(ptr)))
            {
                case LicenseType.kLicCLICv2:
                    license_type = "CLIC";
                    break;
                case LicenseType.kLicThales:
                    license_type = "Thales";
                    break;
                case LicenseType.kLicLegacy:
                    license_type = "Legacy";
                    break;
                // Any value other than the three known license types is reported as "No_License".
                default:
                    license_type = "No_License";
                    break;
            }
            Marshal.FreeHGlobal(ptr);

            // All four version parts come from system variables, not from the assembly's file
            // version read above.
            int major = CHaBase.SysCallSrv.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAppVersionMajor);
            int minor = CHaBase.SysCallSrv.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAppVersionMinor);
            int revision = CHaBase.SysCallSrv.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAppVersionPatch);
            int VersionMainBuild = CHaBase.SysCallSrv.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAppProductYear);
            // The application version puts the main build first and the release version puts
            // major first; both share minor and revision, so 7, 2 and 15 with main build 2024
            // give "2024.2.15" and "7.2.15".
            string applicationVersion = $"{VersionMainBuild}.{minor}." + $"{revision}";
            string releaseVersion = $"{major}.{minor}." + $"{revision}";

            // The same dictionary goes to both Gainsight and the ADP component tracker, so both
            // receive identical keys.
            var parameters = new Dictionary<string, object>
            {
                { "version", applicationVersion },
                { "release", releaseVersion },
                { "platform", "x64" },
                { "title", CHaPrjSrv.Instance.PrjName },
                { "arcgispro_version", dllVersion },
                { "license_type", license_type }
            };
            Gainsight.Client.Track("ApplicationOpen", parameters);

            if (CHaADPDesktop.IsActive())
            {
                CHaADPDesktop.TrackComponentEvent("ApplicationOpen", parameters);
            }
        }

        /// <summary>
        /// Builds two dictionaries from the same event values: PascalCase keys for Gainsight and
        /// snake_case keys for the ADP component tracker.
        /// </summary>
        public void TrackGISGatewayExchange(CHaGainsightGISGatewayEvent exchangeEvent)
        {
            var parameters = new Dictionary<string, object>
            {
                { "ExchangeDirection", exchangeEvent.Direction },
                { "ExchangeElementType", exchangeEvent.ElementType },
                { "RecordCount", exchangeEvent.RecordCount },
                { "ExchangeDataType", exchangeEvent.DataType },
                { "RelateType", exchangeEvent.RelateType },
                { "ExchangeMode", exchangeEvent.Mode }
            };
            Gainsight.Client.Track("GISGatewayExchange", parameters);

            if (CHaADPDesktop.IsActive())
            {
                var parametersADP = new Dictionary<string, object>
                {
                    { "exchange_direction", exchangeEvent.Direction },
                    { "exchange_element_type", exchangeEvent.ElementType },
                    { "record_count", exchangeEvent.RecordCount },
                    { "exchange_data_type", exchangeEvent.DataType },
                    { "reelate_type", exchangeEvent.RelateType },
                    { "exchange_mode", exchangeEvent.Mode }
                };
                CHaADPDesktop.TrackComponentEvent("GISGatewayExchange", parametersADP);
            }
        }

        /// <summary>
        /// Returns without sending when the input is null or empty or Initialize has not succeeded.
        /// The JSON must be an object; for example {"EventName":"Open","Count":3} is tracked as
        /// event "Open" with parameters {"Count":3}. Input without "EventName" is dropped, and
        /// parse or send errors are caught and reported.
        /// </summary>
        public void Track(string trackData)
        {
            if (string.IsNullOrEmpty(trackData))
                return;

            if (!IsInitialized)
                return;

            try
            {
                IDictionary<string, object> eventData = JsonConvert.DeserializeObject<Dictionary<string, object>>(trackData);
                if (!eventData.ContainsKey("EventName"))
                    return;

                string eventName = eventData["EventName"].ToString();
                // Removing the name keeps it out of the parameters, and the ADP tracker receives
                // this same trimmed dictionary.
                eventData.Remove("EventName");
                Gainsight.Client.Track(eventName, eventData);

                if (CHaADPDesktop.IsActive())
                {
                    CHaADPDesktop.TrackComponentEvent(eventName, eventData);
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Error when tracking Gainsight event. " + ex.Message);
            }
        }

        /// <summary>
        /// Fills info from fixed stage profiles plus the persisted user and account ids. Returns
        /// false only when the ini file does not exist.
        /// </summary>
        private bool ReadGainsightInfo(CHaGainsightInfo info)
        {
            bool ret = false;
            String iniFilename = "INFOWRPR.ini";
            String appFolder = CHaAppSrv.GetAppIniFolder();
            String iniFile = appFolder + "\\" + iniFilename;

            CHaWinAPI instWinAPI = new CHaWinAPI();
            if (!instWinAPI.FileExists(iniFile))
                return ret;

            // Only the exact, case-sensitive value "dev" selects the developer profile; a missing
            // or different Stage selects the other profile.
            string stage = instWinAPI.GetIniStr(iniFile, "General", "Stage", 1024, "");
            if (string.IsNullOrEmpty(stage) || !stage.Equals("dev"))
            {
                info.APIKey = "YOUR_GAINSIGHT_API_KEY";
                info.AccountName = "GarsaLor-Pro-User";
                info.Email = "user@analytics.example";
                info.LastName = "NorvaTix";
                info.FirstName = "User";
            }
            else
            {
                info.APIKey = "YOUR_GAINSIGHT_DEV_API_KEY";
                info.AccountName = "GarsaLor-Pro-Developer";
                info.Email = "developer@analytics.example";
                info.LastName = "NorvaTix";
                info.FirstName = "Developer";
            }

            string desk_analytics_user = instWinAPI.GetIniStr(iniFile, "General", "Desktop Analytics User", 1024, "");
            // A missing user id is replaced by a new GUID and written back to the ini file, so
            // later runs report the same user.
            if (string.IsNullOrEmpty(desk_analytics_user))
            {
                desk_analytics_user = Guid.NewGuid().ToString();
                instWinAPI.WriteIniString(iniFile, "General", "Desktop Analytics User", desk_analytics_user);
            }
            info.UserId = desk_analytics_user;

            string desk_analytics_account = instWinAPI.GetIniStr(iniFile, "General", "Desktop Analytics Account", 1024, "");
            // The account id is persisted the same way, independently of the user id.
            if (string.IsNullOrEmpty(desk_analytics_account))
            {
                desk_analytics_account = Guid.NewGuid().ToString();
                instWinAPI.WriteIniString(iniFile, "General", "Desktop Analytics Account", desk_analytics_account);
            }
            info.AccountId = desk_analytics_account;

            ret = true;
            return ret;
        }
    }

    /// <summary>
    /// Plain property holder with no behaviour of its own.
    /// </summary>
    public class StatusSwitchItem
    {
        public string ElemType { get; set; }
        public string ElemID { get; set; }
        public string ChangeType { get; set; }
        public int SwitchCount { get; set; }
    }

    /// <summary>
    /// Plain property holder; WarningType is a list that starts out null until assigned.
    /// </summary>
    public class WarningItem
    {
        public string ElemType { get; set; }
        public string ElemID { get; set; }
        public int WarningCount { get; set; }
        public IList<string> WarningType { get; set; }
    }
}
