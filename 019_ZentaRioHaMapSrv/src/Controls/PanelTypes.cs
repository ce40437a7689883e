// Small names the map service's panels (attribute browser, command center, document window) use.
namespace ZentaRio.HaMapSrv
{
    public partial class CHaMapSrv
    {
        /// <summary>The character that separates the items of the diameters list (a tab, where the combo splits it).</summary>
        public enum OBVEBEX_STD_DIAMS_TABLE_FIELDS { OBVEBEX_Diam = 9 }
    }
}

namespace ZentaRio.HaMapSrv.Controls
{
    /// <summary>Hx_UtilSendSrvMsg: what the first data word asks of the service.</summary>
    public enum SendSrvMsg { SENDSRVMSG_SENDCOMMAND = 1 }

    /// <summary>Hx_UtilSendSrvMsg: the command sent to the service.</summary>
    public enum SrvMsg { HMC_SCADAOPERATION = 1 }

    /// <summary>Hx_UtilShowParallel: label the parallel pipes by ID, or put them in the domain.</summary>
    public enum SelectorType : byte { PS_ID_LABEL = 0, PS_ASING_DOMAIN = 1 }

    /// <summary>Hx_RunHelp commands (the help contents and the search page).</summary>
    public enum HelpIndexType { HELPINDEX_CONTENTS = 3, HELPINDEX_HELPSEARCH = 11 }

    /// <summary>Engine dialogs the document window asks for.</summary>
    public enum wh_eventRequestFromMap { THx_OpenScenarioManager = Obvebex.Common.GlobalEnum.Hx_EMRunDialogType.kRunDialogScnMgr }

    /// <summary>Hx_MSXSendMsg operations.</summary>
    public static class CHaMsxExchange
    {
        public enum OperationType { HMC_MSXEDITOR = Obvebex.Common.GlobalEnum.eMSXCmdType.MSX_CMD_SHOW_MSX_MODELER_FROM_ARCMAP }
    }

    /// <summary>The display DPI of a control (Control.DeviceDpi, .NET 4.7, is missing from Mono's WinForms).</summary>
    internal static class ControlDpi
    {
        public static int Dpi(this System.Windows.Forms.Control c) { using (var g = c.CreateGraphics()) return (int)g.DpiX; }
    }

    public static class InfoHelperUtils
    {
        public static bool IsMapPrjReady() => CHaMapSrv.Instance != null && CHaMapSrv.Instance.IsMapPrjReady;
    }
}
