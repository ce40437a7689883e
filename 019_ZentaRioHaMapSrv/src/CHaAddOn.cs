/*
 * Answers eligibility checks for add-on features through native message calls, treating any
 * exception as not eligible. Each check starts from false and returns the converted reply only
 * when the call succeeds.
 */
using Microsoft.VisualBasic;
using FarPoint.Win.Spread;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using Obvebex.DataAccess;
using ZentaRio.Common;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.Raster;
using ArcGIS.Core.Data.Exceptions;

namespace ZentaRio.HaMapSrv
{
    public class CHaAddOn
    {
        public static bool IsMsxEligible()
        {
            var booResult = false;
            try
            {
                booResult = false;
                // Message code 4 is sent to the MSX channel and its reply is turned into a bool by
                // IsHxfBool; an exception leaves false.
                booResult = HxDll.IsHxfBool(HxDll.Hx_MSXSendMsg(4, 0, ""));
                return booResult;
            }
            catch
            {
            }

            return booResult;
        }
        public static bool IsSurgeEligible()
        {
            var booResult = false;

            try
            {
                booResult = false;

                booResult = HxDll.IsHxfBool(HxDll.Hx_SurgeSendMsg(Obvebex.Common.GlobalEnum.EMSurgeMsgType.Surge_SendMsg_IsSurgeEligible, 0, ""));

                return booResult;
            }
            catch
            {
            }
            // Clears any pending Visual Basic error state so it doesn't carry over to later calls.
            if (Information.Err().Number != 0)
            {
                Information.Err().Clear();
            }

            return booResult;
        }
        public static bool IsSAEligible()
        {
            var booResult = false;

            try
            {
                booResult = false;
                return booResult;
            }
            catch
            {
            }
            if (Information.Err().Number != 0)
            {
                Information.Err().Clear();
            }

            return booResult;
        }
        public static void SetPipeWorksPath(ArcGIS.Desktop.Mapping.Map pMap, string sDBPath, string sOriginalDBPath)
        {
        }
    }
}
