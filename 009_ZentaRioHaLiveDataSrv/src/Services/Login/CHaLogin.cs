/*
 * Obtains an access token for the live-data connection by sending service messages to the host
 * through HxDll, and closes that connection the same way. Login sends the connect message, reads
 * the reply string from an unmanaged buffer as the access token, takes its expiry from the token's
 * "exp" claim, and fills the user name and hub id from the tenant info. All results are written
 * onto the shared CHaLiveDataInfo360ConnectionInfo passed in at construction. Logout sends the
 * disconnect message, and the factory builds one login object per connection info.
 */
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Services.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using ZentaRio.Common;

namespace ZentaRio.HaLiveDataSrv.Services.Login
{
    /// <summary>
    /// Token fields are kept as strings; the expiration here is not parsed.
    /// </summary>
    public class AuthTokenDetails {
        public string? AccessToken { get; set; }
        public string? IdentityToken { get; set; }
        public string? RefreshToken { get; set; }
        public string? AccessTokenExpirationUtc { get; set; }
    }

    /// <summary>
    /// IsError marks a failed call, and Error holds a readable reason only when IsError is true.
    /// </summary>
    public class AuthResponse : AuthTokenDetails {
        public bool IsError { get; set; }
        public string? Error { get; set; }
    }

    public class AuthLoginResponse : AuthResponse {
        public string? AuthenticationTimeUtc { get; set; }
    }

    internal class CHaForgeLogin : IHaLogin
    {
        /// <summary>
        /// Message ids sent to Hx_UtilSendSrvMsg as pointer-sized values so the host knows which
        /// request is meant.
        /// </summary>
        const Int32 HNMSG_SWCPKG_ID_TOKEN = 33069;
        const Int32 HNMSG_SWCPKG_ID_CONNECT = 33070;
        const Int32 HNMSG_SWCPKG_ID_DISCONNECT = 33071;

        /// <summary>
        /// Name of the JWT claim that holds the expiry as seconds since the Unix epoch.
        /// </summary>
        const string EXPIRY_FIELD = "exp";

        public CHaForgeLogin(CHaLiveDataInfo360ConnectionInfo connInfo)
        {
            this.ConnectionInfo = connInfo;
        }

        public CHaLiveDataInfo360ConnectionInfo? ConnectionInfo { get; }

        /// <summary>
        /// Returns null when there is no connection info. Otherwise it returns a response whose
        /// IsError reflects whether any token came back. The token itself is stored on
        /// ConnectionInfo, not on the response.
        /// </summary>
        public AuthLoginResponse? Login()
        {
            if (ConnectionInfo == null)
            {
                return null;
            }

            // The host writes its reply into this 4096-byte buffer, and the reply is then read
            // back as a null-terminated ANSI string.
            IntPtr oMsg = Marshal.AllocHGlobal(4096);

            IntPtr oMsgId = new IntPtr(HNMSG_SWCPKG_ID_CONNECT);

            HxDll.Hx_UtilSendSrvMsg("Lanbevel External Data Source Extension Package", oMsgId, oMsg);

            string? strAccessToken = Marshal.PtrToStringAnsi(oMsg);

            AuthLoginResponse oResponse = new AuthLoginResponse();

            // A null or empty reply is the only failure signal; no other status comes back from
            // the send.
            oResponse.IsError = string.IsNullOrEmpty(strAccessToken);

            if (oResponse.IsError)
            {
                oResponse.Error = "Failed to connect to IDSDK.";
            }
            else
            {
                ConnectionInfo.AccessToken = strAccessToken;
                // ParsingExpirationTime returns a value on every path, so .Value does not throw;
                // an undecodable token stores DateTime.MinValue.
                ConnectionInfo.AccessTokenExpirationTime = ParsingExpirationTime(strAccessToken).Value;

                var tenantInfo = CHaLiveDataSrv.Instance.GetTenantInfo();

                // Username falls back to a fixed default name when the tenant has no
                // organizationName, and HubId is null when there is no organization key.
                ConnectionInfo.Username = tenantInfo.ContainsKey("organizationName") ? tenantInfo["organizationName"] : "JALRANIX";
                ConnectionInfo.HubId = tenantInfo.ContainsKey("organization") ? tenantInfo["organization"] : null;
            }

            return oResponse;
        }

        /// <summary>
        /// Returns UnknownError when there is no connection info or when sending the disconnect
        /// message throws, and Success otherwise.
        /// </summary>
        public AuthLogoutResult Logout()
        {
            if (ConnectionInfo == null)
            {
                return AuthLogoutResult.UnknownError;
            }

            bool blnRtn = true;
            try
            {
                IntPtr oMsgId = new IntPtr(HNMSG_SWCPKG_ID_DISCONNECT);

                HxDll.Hx_UtilSendSrvMsg("Lanbevel External Data Source Extension Package", oMsgId, IntPtr.Zero);
            }
            catch (Exception)
            {
                blnRtn = false;
            }

            if (!blnRtn)
            {
                return AuthLogoutResult.UnknownError;
            }

            return AuthLogoutResult.Success;
        }

        /// <summary>
        /// Gives DateTime.MinValue for an empty token, a token without "exp", or any parse failure,
        /// so callers always get a non-null result.
        /// </summary>
        public DateTime? ParsingExpirationTime(string? accessToken)
        {
            if (string.IsNullOrEmpty(accessToken))
            {
                return DateTime.MinValue;
            }
            try
            {
                DateTime accessTokenExpirationUtc = DateTime.MinValue;
                // This constructor only decodes the token and does not check its signature. A
                // malformed token throws here and is caught below.
                var jwtSecurityToken = new JwtSecurityToken(accessToken);

                var expiry = jwtSecurityToken.Claims?.FirstOrDefault(c => c.Type.Equals(EXPIRY_FIELD))?.Value;
                if (string.IsNullOrEmpty(expiry))
                {
                    return accessTokenExpirationUtc;
                }
                var decoded = DateTimeOffset.FromUnixTimeSeconds(long.Parse(expiry));

                // The epoch seconds are read as UTC, and the value returned is converted to local
                // time.
                accessTokenExpirationUtc = decoded.DateTime.ToLocalTime();

                return accessTokenExpirationUtc;
            }
            catch(Exception)
            {
                return DateTime.MinValue;
            }
        }
    }


    /// <summary>
    /// Creates a fresh CHaForgeLogin for each connection info it is given.
    /// </summary>
    internal class CHaForgeLoginFactory : IHaLoginFactory
    {
        public IHaLogin CreateLogin(CHaLiveDataInfo360ConnectionInfo connInfo)
        {
            return new CHaForgeLogin(connInfo);
        }
    }
}
