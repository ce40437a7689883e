/*
 * Holds a service name constant and a shared license flag.
 */
namespace NorvaTix.HaGoogleSrv
{
    internal sealed class mdlHaGoogleSrv
    {
        public const string SRV_NAME_GOOGLE = "NetView Service";

        /// <summary>
        /// Defaults to false until some code assigns it.
        /// </summary>
        public static bool g_bLicenseOK;
    }
}
