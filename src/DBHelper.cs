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

    public DataSet ExeDataSet(string sql, SqlParameter[] parms = null, CommandType type = CommandType.Text)
    {
        DataSet ds = new DataSet();
        using (SqlCommand cmd = CreateCommand(sql, parms, type))
        using (cmd.Connection)
        {
            new SqlDataAdapter(cmd).Fill(ds);
            cmd.Parameters.Clear();
        }
        return ds;
    }

    public object ExeScalar(string sql, SqlParameter[] parms = null, CommandType type = CommandType.Text)
    {
        using (SqlCommand cmd = CreateCommand(sql, parms, type))
        using (cmd.Connection)
        {
            object o = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return o;
        }
    }

    public int ExeNonquery(string sql, SqlParameter[] parms = null, CommandType type = CommandType.Text)
    {
        using (SqlCommand cmd = CreateCommand(sql, parms, type))
        using (cmd.Connection)
        {
            int n = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return n;
        }
    }

    public SqlDataReader ExeDataReader(string sql, SqlParameter[] parms = null)
    {
        return CreateCommand(sql, parms, CommandType.Text).ExecuteReader(CommandBehavior.CloseConnection);
    }
}
