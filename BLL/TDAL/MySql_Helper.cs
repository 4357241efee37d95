/*
 * Wraps MySql.Data so that each call opens a fresh connection from the given connection string,
 * then runs plain SQL or a stored procedure and returns an affected-row count, a scalar or an open
 * reader. getConn gates every call. It returns null instead of throwing when no connection can be
 * made, and each public method turns that null into 0 or null. Command failures are appended to
 * sqllog.rar and rethrown as a plain Exception carrying only the message. Reader-returning methods
 * hand the connection over to the reader, so the caller must close the reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using System.IO;
using Models;

namespace BLL.TDAL
{
    public class MySql_Helper
    {
        private static MySqlConnection getConn(string connString)
        {
            if (connString.IndexOf("127.0.0.1") < 0)
            {
                if (Common.FileSystemOperation.isRemote == 0 && !CommonData.isSerTeacher) return null;
            }
            MySqlConnection conn = new MySqlConnection(connString);
            try
            {
                conn.Open();
                if (conn.State == ConnectionState.Open)
                {
                    return conn;
                }
                return null;
            }
            catch (Exception ex)
            {
                string log = "连续失败" + ex.Message;
                if (!CommonData.isSerTeacher)
                {
                    Common.FileSystemOperation.isRemote = 0;
                }
                WriteLog(log);
                return null;
            }
        }
        //可用于 insert update delete
        public static int Update(string connString, string sql, MySqlParameter[] param = null)
        {
            MySqlConnection conn = getConn(connString);
            if (conn == null)
            {
                // A missing connection yields 0, the same as a statement that touched no rows, so
                // callers cannot tell the two apart from the result.
                return 0;
            }
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            try
            {

                if (param != null)
                {
                    cmd.Parameters.AddRange(param);
                }
                return cmd.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                string log = "调用 Update时发生错误" + ex.Message;
                WriteLog(log);
                // Only the message text survives; the original exception type and stack trace are
                // not carried into the new Exception.
                throw new Exception(log);
            }
            finally
            {
                // Runs after both a return and a throw, so an opened connection is closed on every
                // path.
                conn.Close();
            }
        }
        public static object GetSingleResult(string connString, string sql, MySqlParameter[] param = null)
        {
            MySqlConnection conn = getConn(connString);
            if (conn == null)
            {
                return null;
            }
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            try
            {
                if (param != null)
                {
                    cmd.Parameters.AddRange(param);
                }
                return cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                string log = "调用带参数GetSingleResult时发生错误" + ex.Message;
                WriteLog(log);
                throw new Exception(log);
            }
            finally
            {
                conn.Close();
            }
        }
        public static MySqlDataReader GetReader(string connString, string sql, MySqlParameter[] param = null)
        {
            MySqlConnection conn = getConn(connString);
            if (conn == null)
            {
                return null;
            }
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            try
            {
                if (param != null)
                {
                    cmd.Parameters.AddRange(param);
                }
                // CommandBehavior.CloseConnection ties the connection to the reader: closing the
                // reader closes the connection. There is no finally here because the connection
                // must stay open while the caller reads.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                // On failure no reader reaches the caller, so the connection is closed here before
                // rethrowing.
                conn.Close();
                string log = "调用带参数GetReader时发生错误" + ex.Message;
                WriteLog(log);
                throw new Exception(log);
            }
        }

        public static int UpdateByProcedure(string connString, string spName, MySqlParameter[] param = null)
        {
            MySqlConnection conn = getConn(connString);
            if (conn == null)
            {
                return 0;
            }
            MySqlCommand cmd = new MySqlCommand(spName, conn);
            try
            {
                // spName is a procedure name rather than SQL text, and the parameter names must
                // match those the procedure declares.
                cmd.CommandType = CommandType.StoredProcedure;
                if (param != null)
                {
                    cmd.Parameters.AddRange(param);
                }
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                string log = "调用存储过程Update时发生错误" + ex.Message;
                WriteLog(log);
                throw new Exception(log);
            }
            finally
            {
                conn.Close();
            }
        }
        public static object GetSingleResultByProcedure(string connString, string spName, MySqlParameter[] param = null)
        {
            MySqlConnection conn = getConn(connString);
            if (conn == null)
            {
                return null;
            }
            MySqlCommand cmd = new MySqlCommand(spName, conn);
            try
            {
                cmd.CommandType = CommandType.StoredProcedure;
                if (param != null)
                {
                    cmd.Parameters.AddRange(param);
                }
                return cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                string log = "调用存储过程GetSingleResult时发生错误" + ex.Message;
                WriteLog(log);
                throw new Exception(log);
            }
            finally
            {
                conn.Close();
            }
        }
        public static MySqlDataReader GetReaderByProcedure(string connString, string spName, MySqlParameter[] param = null)
        {
            MySqlConnection conn = getConn(connString);
            if (conn == null)
            {
                return null;
            }
            MySqlCommand cmd = new MySqlCommand(spName, conn);
            if (spName == "getConStat")
            {
                // Only the connection-status procedure gets a 10-second command timeout; every
                // other command keeps the library default.
                cmd.CommandTimeout = 10;
            }
            try
            {
                if (!(conn.State == ConnectionState.Open))
                {
                    conn.Close();
                    return null;
                }
                 cmd.CommandType = CommandType.StoredProcedure;
                if (param != null)
                {
                    cmd.Parameters.AddRange(param);
                }
                 return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                conn.Close();
                string log = "调用存储过程GetReader时发生错误" + ex.Message;
                WriteLog(log);
                throw new Exception(log);
            }
        }
        private static void WriteLog(string log)
        {
            // The log path is relative, so the file lands in the process's current working
            // directory. FileMode.Append creates the file if it is missing, and each line starts
            // with the local time from DateTime.Now.
            FileStream fs = new FileStream("sqllog.rar", FileMode.Append);
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine(DateTime.Now.ToString() + " " + log);
            sw.Close();
            fs.Close();
        }
    }
}
