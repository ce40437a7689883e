/*
 * Runs SQL against SQLite database files addressed by path. Each public method opens its own
 * connection through Connect, runs one command or several in one transaction, and closes it
 * through Close, so nothing is shared between calls. Parameters come as a name-to-value
 * dictionary: each name gets a "$" prefix, so the SQL must write them as $name, and each value is
 * converted by its exact runtime type before binding. The static constructor sets up the native
 * SQLite provider before any member runs, and exceptions are rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Obvebex.HaTools;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace ZentaRio.HaLiveDataSrv.Services.Helper;

/// <summary>
/// 描述：SQLite数据库帮助类
/// </summary>
public class SQLiteHelper
{
    #region SQLite

    /// <summary>
    /// 静态构造函数
    /// </summary>
    static SQLiteHelper()
    {
        // 初始化SQLiteProvider
        Batteries.Init();
    }

    /// <summary>
    /// 创建数据库
    /// </summary>
    /// <param name="sFullName">数据源的名称</param>
    public static bool CreateDatabase(string sFullName)
    {
        // Opening a connection to a missing file creates it, since the connection string sets no
        // Mode and Microsoft.Data.Sqlite defaults to read-write-create; the method therefore
        // returns true or throws, never false.
        try
        {
            // 实例化对象
            using (SqliteConnection sqliteConn = new SqliteConnection("Data Source=" + sFullName.Replace('\\', Path.DirectorySeparatorChar)))
            {
                sqliteConn.Open();
                sqliteConn.Close();
                return true;
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 执行SQL语句
    /// </summary>
    /// <param name="sSql">执行的SQL语句</param>
    /// <param name="sDbFullPath">数据库完整存放路径</param>
    /// <returns>受影响的行数</returns>
    public static int Execute(string sSql, string sDbFullPath, IDictionary<string, object> dicParameters = null)
    {
        // Each call opens and closes its own connection, so there is no shared state between
        // calls. If the command throws, Close is skipped but the connection is still disposed.
        try
        {
            int iRes = -1;
            // 打开连接
            using var conn = Connect(sDbFullPath);
            // 创建命令
            using (var command = conn.CreateCommand())
            {
                // 添加参数
                if (dicParameters != null)
                {
                    // Keys are used as given: key "id" fills $id. A placeholder in the SQL with no
                    // matching key makes the command throw when it runs.
                    foreach (string paramName in dicParameters.Keys)
                    {
                        // A null value throws here before the command runs. Type matching is
                        // exact, so a long, bool or decimal falls to the last branch and is bound
                        // as text: 5L binds as "5", true as "True".
                        Type type = dicParameters[paramName].GetType();
                        // DateTime values become text without fractional seconds or time zone, so
                        // columns compared against them need to hold the same format.
                        if (type == typeof(DateTime))
                            command.Parameters.AddWithValue("$" + paramName, ((DateTime)dicParameters[paramName]).ToString("yyyy-MM-dd HH:mm:ss"));
                        else if (type == typeof(double) || type == typeof(float)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Dbl(dicParameters[paramName]));
                        else if (type == typeof(int)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Int(dicParameters[paramName]));
                        else if (type == typeof(string)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Str(dicParameters[paramName]));
                        else command.Parameters.AddWithValue("$" + paramName, dicParameters[paramName].ToString());
                    }
                }

                command.CommandText = sSql;
                command.Prepare();
                // 执行SQL语句
                iRes = command.ExecuteNonQuery();
            }

            // 关闭连接
            Close(conn);
            return iRes;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 同时执行多条SQL语句，要么全部成功，要么全部失败。
    /// </summary>
    /// <param name="sqlList">执行的SQL语句</param>
    /// <param name="sDbFullPath">数据库完整存放路径</param>
    /// <returns>受影响的行数</returns>
    public static int ExecuteWithTransaction(IList<string> sqlList, string sDbFullPath, IList<IDictionary<string, object>> paramsList)
    {
        try
        {
            // Invalid input returns -1 without throwing: a null list, or lists of different
            // length. Each SQL needs its own slot in paramsList, and a null slot means no
            // parameters.
            if (sqlList == null || paramsList == null)
            {
                return -1;
            }

            if (sqlList.Count != paramsList.Count)
            {
                return -1;
            }

            // Sum of rows affected by all statements: an UPDATE touching 3 rows followed by one
            // INSERT returns 4. Empty lists commit an empty transaction and return 0.
            int iRes = 0;
            // 打开连接
            using SqliteConnection conn = Connect(sDbFullPath);
            // 创建命令
            using (var transaction = conn.BeginTransaction())
            {
                // Commands created from the connection take on its open transaction, so every
                // statement below runs inside it.
                for (int i = 0; i < sqlList.Count; i++)
                {
                    string sSql = sqlList[i];
                    IDictionary<string, object> dicParameters = paramsList[i];
                    // 创建命令
                    using (var command = conn.CreateCommand())
                    {
                        // 添加参数
                        if (dicParameters != null)
                        {
                            foreach (string paramName in dicParameters.Keys)
                            {
                                // Same type-based conversion as Execute; a null value throws here
                                // and so rolls back the whole batch.
                                Type type = dicParameters[paramName].GetType();
                                if (type == typeof(DateTime))
                                    command.Parameters.AddWithValue("$" + paramName, ((DateTime)dicParameters[paramName]).ToString("yyyy-MM-dd HH:mm:ss"));
                                else if (type == typeof(double) || type == typeof(float)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Dbl(dicParameters[paramName]));
                                else if (type == typeof(int)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Int(dicParameters[paramName]));
                                else if (type == typeof(string)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Str(dicParameters[paramName]));
                                else command.Parameters.AddWithValue("$" + paramName, dicParameters[paramName].ToString());
                            }
                        }

                        command.CommandText = sSql;
                        command.Prepare();
                        // 执行SQL语句
                        iRes += command.ExecuteNonQuery();
                    }
                }

                // If any statement throws, Commit is not reached and disposing the transaction
                // rolls back the earlier statements, so either all of them apply or none.
                transaction.Commit(); //事务提交
            }

            // 关闭连接
            Close(conn);
            return iRes;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 查询SQL语句，返回DataTable结果集
    /// </summary>
    /// <param name="sSql">查询的SQL语句</param>
    /// <param name="sDbFullPath">数据库完整存放路径</param>
    /// <param name="columns">结果集的列</param>
    /// <returns>查询结果</returns>
    public static DataTable Select(string sSql, string sDbFullPath, DataColumn[] columns, IDictionary<string, object> dicParameters = null)
    {
        try
        {
            DataTable dt = null;
            // 打开连接
            using SqliteConnection conn = Connect(sDbFullPath);
            // 创建命令
            using (var command = conn.CreateCommand())
            {
                command.CommandText = sSql;
                // 添加参数
                if (dicParameters != null)
                {
                    foreach (string paramName in dicParameters.Keys)
                    {
                        Type type = dicParameters[paramName].GetType();
                        if (type == typeof(DateTime))
                            command.Parameters.AddWithValue("$" + paramName, ((DateTime)dicParameters[paramName]).ToString("yyyy-MM-dd HH:mm:ss"));
                        else if (type == typeof(double) || type == typeof(float)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Dbl(dicParameters[paramName]));
                        else if (type == typeof(int)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Int(dicParameters[paramName]));
                        else if (type == typeof(string)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Str(dicParameters[paramName]));
                        else command.Parameters.AddWithValue("$" + paramName, dicParameters[paramName].ToString());
                    }
                }

                command.Prepare();
                // 查询
                using (var reader = command.ExecuteReader())
                {
                    dt = new DataTable();
                    // The caller's columns are added before Load, so values are read into those
                    // definitions. Load matches reader columns by name and adds any column the
                    // array lacks. A DataColumn can belong to only one table, so the same array
                    // cannot be passed to a second call.
                    dt.Columns.AddRange(columns);
                    dt.Load(reader);
                }
            }

            // 关闭连接
            Close(conn);
            // dt is always set when this line is reached, so a successful call never returns null;
            // a query with no rows gives an empty table with the given columns.
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 查询单个值
    /// </summary>
    /// <param name="sSql">执行的SQL语句</param>
    /// <param name="sDbFullPath">数据库完整存放路径</param>
    /// <returns>结果集第一行第一列的值</returns>
    public static object SelectScalar(string sSql, string sDbFullPath, IDictionary<string, object> dicParameters = null)
    {
        object oRes = null;

        try
        {
            // 打开连接
            using var conn = Connect(sDbFullPath);
            // 创建命令
            using (var command = conn.CreateCommand())
            {
                command.CommandText = sSql;
                // 添加参数
                if (dicParameters != null)
                {
                    foreach (string paramName in dicParameters.Keys)
                    {
                        Type type = dicParameters[paramName].GetType();
                        if (type == typeof(DateTime))
                            command.Parameters.AddWithValue("$" + paramName, ((DateTime)dicParameters[paramName]).ToString("yyyy-MM-dd HH:mm:ss"));
                        else if (type == typeof(double) || type == typeof(float)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Dbl(dicParameters[paramName]));
                        else if (type == typeof(int)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Int(dicParameters[paramName]));
                        else if (type == typeof(string)) command.Parameters.AddWithValue("$" + paramName, CHaStrHandle.Obj2Str(dicParameters[paramName]));
                        else command.Parameters.AddWithValue("$" + paramName, dicParameters[paramName].ToString());
                    }
                }

                // ExecuteScalar gives the first column of the first row. It gives null when the
                // query returns no rows and DBNull.Value when that value is SQL NULL, so callers
                // must test for both.
                command.Prepare();
                // 查询
                oRes = command.ExecuteScalar();
            }

            // 关闭连接
            Close(conn);

            return oRes;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 删除SQLite数据文件
    /// </summary>
    /// <param name="sDbFullPath">数据库完整存放路径</param>
    public static void DeleteDatabase(string sDbFullPath)
    {
        try
        {
            // A missing file is not an error; exceptions from File.Delete, such as a file still in
            // use, reach the caller.
            if (File.Exists(sDbFullPath)) File.Delete(sDbFullPath);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 连接数据库
    /// </summary>
    /// <param name="sDbFullPath">数据库完整存放路径</param>
    /// <returns>已打开的连接</returns>
    private static SqliteConnection Connect(string sDbFullPath)
    {
        // The path is concatenated into the connection string without escaping, so a path
        // containing ';' would be parsed as extra keywords.
        // The native library takes the path as it is, so Windows separators are made this system's.
        string sqliteCon = "Data Source=" + sDbFullPath.Replace('\\', Path.DirectorySeparatorChar);
        try
        {
            var conn = new SqliteConnection(sqliteCon);
            // The connection is returned already open; the caller owns it and must dispose it.
            conn.Open();
            return conn;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 关闭连接
    /// </summary>
    /// <param name="sqliteConn">要关闭的连接</param>
    private static bool Close(SqliteConnection sqliteConn)
    {
        try
        {
            // Close then Dispose; the callers' using declarations dispose the same connection
            // again at scope end, which has no further effect.
            sqliteConn.Close();
            sqliteConn.Dispose();
            return true;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    #endregion
}
