/*
 * Runs SQL against the connection string that Helper.GetCon() returns, opening a new SqlConnection
 * for each call. ExeDataSet, ExeScalar and ExeNonquery go through Run, which disposes the command
 * and connection before returning. ExeDataReader instead leaves its connection open for as long as
 * the reader is open.
 */
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// 数据库访问：the site's SQL Server connection (Helper.GetCon()) through System.Data.SqlClient
/// </summary>
public class DBHelper
{
    public static readonly DBHelper Instance = new DBHelper();

    private SqlCommand CreateCommand(string sql, SqlParameter[] parms, CommandType type)
    {
        SqlCommand cmd = new SqlCommand(sql, new SqlConnection(Helper.GetCon()));
        cmd.CommandType = type;
        if (parms != null) cmd.Parameters.AddRange(parms);
        cmd.Connection.Open();
        return cmd;
    }

    /// <summary>
    /// The two using blocks dispose the command and then its connection, even when the action
    /// throws.
    /// </summary>
    private T Run<T>(string sql, SqlParameter[] parms, CommandType type, System.Func<SqlCommand, T> action)
    {
        using (SqlCommand cmd = CreateCommand(sql, parms, type))
        using (cmd.Connection)
        {
            T result = action(cmd);
            // This detaches the caller's SqlParameter objects from the disposed command, so the
            // same array can be passed to a later call. A parameter still held by one command's
            // collection cannot be added to another.
            cmd.Parameters.Clear();
            return result;
        }
    }

    public DataSet ExeDataSet(string sql, SqlParameter[] parms = null, CommandType type = CommandType.Text)
    {
        return Run(sql, parms, type, cmd =>
        {
            DataSet ds = new DataSet();
            new SqlDataAdapter(cmd).Fill(ds);
            return ds;
        });
    }

    public object ExeScalar(string sql, SqlParameter[] parms = null, CommandType type = CommandType.Text)
    {
        return Run(sql, parms, type, cmd => cmd.ExecuteScalar());
    }

    public int ExeNonquery(string sql, SqlParameter[] parms = null, CommandType type = CommandType.Text)
    {
        return Run(sql, parms, type, cmd => cmd.ExecuteNonQuery());
    }

    public SqlDataReader ExeDataReader(string sql, SqlParameter[] parms = null)
    {
        // With CloseConnection, closing the reader also closes its connection. The caller must
        // dispose the reader, or the connection stays open.
        return CreateCommand(sql, parms, CommandType.Text).ExecuteReader(CommandBehavior.CloseConnection);
    }
}

namespace DNHelper
{
}
