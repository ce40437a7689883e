// Stand-in of DuckDB.NET's native layer (DuckDB.NET.Native) for building and running Program: the DuckDB C API calls the provider uses, on libduckdb.
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace DuckDB.NET.Native
{
    /// <summary>A duckdb_connection handle; releasing it disconnects.</summary>
    public class DuckDBNativeConnection : SafeHandleZeroOrMinusOneIsInvalid
    {
        public DuckDBNativeConnection() : base(true) { }
        protected override bool ReleaseHandle()
        {
            var h = handle;
            NativeMethods.duckdb_disconnect(ref h);
            return true;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DuckDBResult
    {
        long columnCount, rowCount, rowsChanged;
        IntPtr columns, errorMessage, internalData;
    }

    internal static class NativeMethods
    {
        const string Lib = "duckdb";
        [DllImport(Lib)] internal static extern int duckdb_create_config(out IntPtr config);
        [DllImport(Lib)] internal static extern int duckdb_set_config(IntPtr config, byte[] name, byte[] option);
        [DllImport(Lib)] internal static extern void duckdb_destroy_config(ref IntPtr config);
        [DllImport(Lib)] internal static extern int duckdb_open_ext(byte[] path, out IntPtr database, IntPtr config, out IntPtr error);
        [DllImport(Lib)] internal static extern void duckdb_close(ref IntPtr database);
        [DllImport(Lib)] internal static extern int duckdb_connect(IntPtr database, out IntPtr connection);
        [DllImport(Lib)] internal static extern void duckdb_disconnect(ref IntPtr connection);
        [DllImport(Lib)] internal static extern int duckdb_query(IntPtr connection, byte[] query, out DuckDBResult result);
        [DllImport(Lib)] internal static extern IntPtr duckdb_result_error(ref DuckDBResult result);
        [DllImport(Lib)] internal static extern void duckdb_destroy_result(ref DuckDBResult result);
        [DllImport(Lib)] internal static extern long duckdb_column_count(ref DuckDBResult result);
        [DllImport(Lib)] internal static extern long duckdb_row_count(ref DuckDBResult result);
        [DllImport(Lib)] internal static extern long duckdb_rows_changed(ref DuckDBResult result);
        [DllImport(Lib)] internal static extern IntPtr duckdb_column_name(ref DuckDBResult result, long column);
        [DllImport(Lib)] internal static extern int duckdb_column_type(ref DuckDBResult result, long column);
        [DllImport(Lib)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool duckdb_value_is_null(ref DuckDBResult result, long column, long row);
        [DllImport(Lib)] internal static extern IntPtr duckdb_value_varchar(ref DuckDBResult result, long column, long row);
        [DllImport(Lib)] internal static extern void duckdb_free(IntPtr pointer);
        [DllImport(Lib)] internal static extern int duckdb_prepare(IntPtr connection, byte[] query, out IntPtr statement);
        [DllImport(Lib)] internal static extern IntPtr duckdb_prepare_error(IntPtr statement);
        [DllImport(Lib)] internal static extern void duckdb_destroy_prepare(ref IntPtr statement);
        [DllImport(Lib)] internal static extern int duckdb_bind_parameter_index(IntPtr statement, out long index, byte[] name);
        [DllImport(Lib)] internal static extern int duckdb_bind_null(IntPtr statement, long index);
        [DllImport(Lib)] internal static extern int duckdb_bind_boolean(IntPtr statement, long index, [MarshalAs(UnmanagedType.I1)] bool value);
        [DllImport(Lib)] internal static extern int duckdb_bind_int64(IntPtr statement, long index, long value);
        [DllImport(Lib)] internal static extern int duckdb_bind_double(IntPtr statement, long index, double value);
        [DllImport(Lib)] internal static extern int duckdb_bind_varchar(IntPtr statement, long index, byte[] value);
        [DllImport(Lib)] internal static extern int duckdb_execute_prepared(IntPtr statement, out DuckDBResult result);
        // DuckDB's spatial extension cannot be loaded here: its stand-in (stubs/native/duckdb_spatial.c) adds ST_Read.
        [DllImport("duckdb_spatial")] internal static extern int spatial_register(IntPtr connection);

        internal static byte[] ToUtf8(string s) => s == null ? null : Encoding.UTF8.GetBytes(s + "\0");

        internal static string FromUtf8(IntPtr p)
        {
            if (p == IntPtr.Zero) return null;
            var n = 0;
            while (Marshal.ReadByte(p, n) != 0) n++;
            var bytes = new byte[n];
            Marshal.Copy(p, bytes, 0, n);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
