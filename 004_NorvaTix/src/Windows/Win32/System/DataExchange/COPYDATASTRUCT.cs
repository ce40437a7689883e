using System;
using System.Runtime.CompilerServices;
using Windows.Win32.Foundation;

namespace Windows.Win32.System.DataExchange;


[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.269+368685089b.RR")]
internal partial struct COPYDATASTRUCT
{
    /// <summary>
    /// Type: <c>DWORD_PTR</c>
    /// <para>
    /// Integer value that is sent to the destination application. This member can contain any value that is convenient to
    /// the sending and receiving applications.
    /// </para>
    /// </summary>
    internal nuint dwData;

    /// <summary>
    /// Type: <c>DWORD</c>
    /// <para>The size, in bytes, of the data pointed to by the <c>lpData</c> member.</para>
    /// </summary>
    internal uint cbData;

    /// <summary>
    /// Type: <c>PVOID</c>
    /// <para>
    /// Pointer to data to be passed to the receiving application. This member can be NULL.
    /// </para>
    /// </summary>
    internal unsafe void* lpData;
}
