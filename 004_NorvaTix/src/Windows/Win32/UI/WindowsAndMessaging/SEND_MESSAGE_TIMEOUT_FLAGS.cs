using System;
using System.Runtime.CompilerServices;
using Windows.Win32.Foundation;

namespace Windows.Win32.UI.WindowsAndMessaging;

/// <summary>
/// Bit flags; SMTO_NORMAL is zero, so it adds nothing when combined with other flags.
/// </summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.269+368685089b.RR")]
internal enum SEND_MESSAGE_TIMEOUT_FLAGS : uint
{
    /// <summary>Prevents the calling thread from processing any other requests until the function returns.</summary>
    SMTO_BLOCK = 0x1,
    /// <summary>The calling thread is not prevented from processing other requests while waiting for the function to return.</summary>
    SMTO_NORMAL = 0x0,
    /// <summary>
    /// 
    /// Return without waiting for the time-out period to elapse if the receiving thread appears to not respond or "hangs."
    /// However, if the receiving thread does not respond or hangs while it is processing the message sent, then we have to wait
    /// for the time-out period to elapse. One such scenario of the receiving thread failing to respond while processing the
    /// message sent is if it invokes a modal dialog, because the user has not responded to the modal dialog can take an
    /// indefinite time. <c>SMTO_ABORTIFHUNG</c> causes process reference counting to not work.
    /// 
    /// </summary>
    SMTO_ABORTIFHUNG = 0x00000002,
    /// <summary>The function does not enforce the time-out period as long as the receiving thread is processing messages.</summary>
    SMTO_NOTIMEOUTIFNOTHUNG = 0x00000008,
    /// <summary>
    /// Makes the call return if the receiving thread's process ends while the message is being
    /// processed, rather than waiting on a receiver that will not reply.
    /// </summary>
    SMTO_ERRORONEXIT = 0x00000020,
}
