/*
 * Wraps exports of the native HiOutSvr.dll that create Access databases, run SQL against them and
 * write simulation output into tables. The constructor resolves the file of the active output
 * through HxDll and opens a native handle on it, held in Output. The instance methods pass that
 * handle, together with Path as the target database, to the matching native export. Dispose frees
 * the handle once. The static constructor uses reflection to look up a non-public Geodatabase
 * object of ArcGIS Interop and its Geodatabase_ExecuteSQL method.
 */
using ArcGIS.Core.Internal;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ZentaRio.Common;
using System.Reflection;
using Obvebex.DataAccess;

namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// Owns one native output handle per instance, so each instance should be disposed to release
    /// it.
    /// </summary>
    public class CHaOutputSource : IDisposable
    {
        #region Define DLL

        [DllImport("HiOutSvr.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern bool HxCreateDatabase(string sPath);

        [DllImport("HiOutSvr.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern bool HxExecuteSQL(string sPath, string sStatement);

        // Use in Result DBF
        [DllImport("HiOutSvr.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true )]
        public static extern bool HxSetActiveElementType(nint pOutput, int nType);

        /// <summary>
        /// The native function returns a SAFEARRAY of BSTR, which the marshaller turns into a
        /// managed string array.
        /// </summary>
        [DllImport("HiOutSvr.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true )]
        [return:  MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_BSTR)]
        public static extern string[] HxGetElementFieldNames(nint pOutput);

        [DllImport("HiOutSvr.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern bool HxCreateOutputTable(nint pOutput, string sPath, string sTable, bool bDirection, bool bAlias = true);

        [DllImport("HiOutSvr.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern bool HxInsertOutputData(nint pOutput, string sFilename, string sTable, int nTime, bool bDirection);

        [DllImport("HiOutSvr.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern bool HxFreeOutputHandle(nint pOutput);

        [DllImport("HiOutSvr.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern nint HxInitOutputHandle(string sFilename);

        /// <summary>
        /// Create table structure in Microsoft Access *.mdb format.
        /// If you need copu table from other source, you need to create porject information from other data source.
        /// then, you call this funcion to create table. This function is high performance
        /// </summary>
        /// <param name="sPathDst">HydroIOR*.mdb format target</param>
        /// <param name="sNameDst">Target table name</param>
        /// <param name="sPathSrc">HydroIOR*.mdb format target</param>
        /// <param name="sNameSrc">Source table name</param>
        /// <param name="bAlias">Not Use</param>
        /// <returns>true : Successful,otherwise failed</returns>
        [DllImport("HiOutSvr.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern bool HxCopyTable(string sPathDst, string sNameDst, string sPathSrc, string sNameSrc, bool bAlias=true);

        /// <summary>
        /// Runs once before first use of the type and fills the two static reflection properties.
        /// </summary>
        static CHaOutputSource()
        {
            // The lookup is by name on a non-public static property, so if ArcGIS does not expose
            // it the result is null.
            var siGeodatabase = typeof(Interop).GetProperty("Geodatabase", BindingFlags.NonPublic | BindingFlags.Static);

            // The null-conditional operator leaves Geodatabase and ExecuteSQL null when the
            // property was not found, instead of throwing.
            Geodatabase = siGeodatabase?.GetValue(null);
            ExecuteSQL = siGeodatabase?.PropertyType.GetMethod("Geodatabase_ExecuteSQL");
        }

        #endregion

        #region Attributes and Properties
        public static object Geodatabase { get; }
        public static MethodInfo ExecuteSQL { get; }

        public ArcGIS.Core.Data.Database Database { get; protected set; }
        public int Type { get; }
        public string Path { get; }
        public string Schema { get; } = "aux1";

        /// <summary>
        /// Zero marks "no handle"; Dispose relies on this to skip freeing and to make repeated
        /// calls harmless.
        /// </summary>
        public nint Output { get; set; } = IntPtr.Zero;
        #endregion

        #region Public Method and Steps

        public static bool CreateDatabase(string sPath)
        {
            return HxCreateDatabase(sPath);
        }

        /// <summary>
        /// Interpolates the names into the SQL unquoted and names the index after the field plus
        /// "x"; for example sTable "Pipe" and sField "MOID" give "CREATE INDEX MOIDx ON
        /// Pipe(MOID)".
        /// </summary>
        public static bool CreateIndex(string sPath, string sTable, string sField)
        {
            return HxExecuteSQL(sPath, $"CREATE INDEX {sField}x ON {sTable}({sField})");
        }

        public CHaOutputSource(string sPath)
        {
            Path = sPath;
            // Takes the index of the active output from the CHaOutputControl singleton and turns
            // it into a native handle, whose file name pointer is read as an ANSI string; a null
            // pointer gives an empty file name.
            var pOut = HxDll.Hx_OutputGetHandle(CHaOutputControl.Instance.GetActiveOutputIndex());
            string sFilename = Marshal.PtrToStringAnsi(HxDll.Hx_OutputFileName(pOut)) ?? string.Empty;

            // The handle opened here is separate from the one owned by HxDll, so this instance is
            // responsible for freeing it.
            Output = HxInitOutputHandle(sFilename);
        }

        public bool SetActiveElementType(int nType)
        {
            return HxSetActiveElementType(Output, nType);
        }

        public string[] GetElementFieldNames()
        {
            return HxGetElementFieldNames(Output);
        }

        public bool CreateTable(string sTable)
        {
            // Always creates the table with both the direction and alias flags set to true.
            return HxCreateOutputTable(Output, Path, sTable, true, true);
        }

        /// <summary>
        /// nTime defaults to -1 when the caller gives no time; the value is passed through to the
        /// native insert unchanged.
        /// </summary>
        public bool InsertData(string sTable, int nTime=-1)
        {
            return HxInsertOutputData(Output, Path, sTable, nTime, true);
        }

        /// <summary>
        /// After Dispose, Output is zero, and any later instance call passes that zero handle to
        /// the native library.
        /// </summary>
        public void Dispose()
        {
            if (IntPtr.Zero != Output)
            {
                HxFreeOutputHandle(Output);
                Output = IntPtr.Zero;
            }
        }
        #endregion
    }
}
