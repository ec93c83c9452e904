// Stand-in for SQL Server (none can be had here): a TDS 7.4 listener on 127.0.0.1 that takes what
// System.Data.SqlClient sends and hands each T-SQL statement on to PostgreSQL through Npgsql.
// Usage: SqlServer --port N --pg "Npgsql connection string" --schema path/to/edoc.sql
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServer;

public static class Program
{
    public static string PgConnection;

    public static void Main(string[] args)
    {
        int port = int.Parse(Arg(args, "--port"));
        PgConnection = Arg(args, "--pg");
        LoadSchema(Arg(args, "--schema"));
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsSession(client).Run()) { IsBackground = true }.Start();
        }
    }

    private static string Arg(string[] args, string name) => args[Array.IndexOf(args, name) + 1];

    // PostgreSQL's side of what T-SQL takes for granted: getdate(), scope_identity() and + joining strings.
    private const string Support = @"
create or replace function getdate() returns timestamp as 'select localtimestamp' language sql;
create or replace function scope_identity() returns numeric(38,0) as 'select lastval()::numeric(38,0)' language sql;
do $$ begin create operator + (leftarg = text, rightarg = text, procedure = textcat); exception when duplicate_function then null; end $$;";

    /// <summary>Loads the T-SQL schema into an empty database, translating the DDL it uses.</summary>
    private static void LoadSchema(string path)
    {
        using var pg = new NpgsqlConnection(PgConnection);
        pg.Open();
        new NpgsqlCommand(Support, pg).ExecuteNonQuery();
        if (new NpgsqlCommand("select to_regclass('edoc_folder') is not null", pg).ExecuteScalar() is true) return;
        string ddl = File.ReadAllText(path);
        ddl = Regex.Replace(ddl, @"\[(\w+)\]", "$1");
        ddl = Regex.Replace(ddl, @"\bint\s+identity\s*\(\s*1\s*,\s*1\s*\)", "serial", RegexOptions.IgnoreCase);
        ddl = Regex.Replace(ddl, @"\bnvarchar\s*\(\s*max\s*\)", "text", RegexOptions.IgnoreCase);
        ddl = Regex.Replace(ddl, @"\bnvarchar\b", "varchar", RegexOptions.IgnoreCase);
        ddl = Regex.Replace(ddl, @"\bimage\b", "bytea", RegexOptions.IgnoreCase);
        ddl = Regex.Replace(ddl, @"\bdatetime\b", "timestamp", RegexOptions.IgnoreCase);
        ddl = Regex.Replace(ddl, @"\bN'", "'");
        ddl = Regex.Replace(ddl, @"^\s*go\s*$", ";", RegexOptions.IgnoreCase | RegexOptions.Multiline);
        new NpgsqlCommand(ddl, pg).ExecuteNonQuery();
    }
}
