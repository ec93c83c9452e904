// Part of the SQL Server stand-in: splits a T-SQL batch into its statements (no ';' needed between them),
// runs DECLARE, SELECT @var=..., IF ... BEGIN ... END ELSE ... itself and hands every other statement on to
// PostgreSQL, with @parameters and @variables passed as PostgreSQL parameters. LIKE goes on as ILIKE:
// SQL Server's default collation compares without case.
using Npgsql;
using NpgsqlTypes;

namespace SqlServer;

public class TSqlException : Exception
{
    public TSqlException(string message) : base(message) { }
}

public class TSqlBatch
{
    /// <summary>A string value: PostgreSQL infers its type from where it stands, as SQL Server converts it.</summary>
    public record Text(string Value);

    private class Node
    {
        public string Kind;
        public List<string> Tokens;
        public List<Node> Then, Else;
    }

    /// <summary>
    /// Only these keywords start a new statement. SET, EXEC, WHILE and RETURN, which SQL Server
    /// runs as statements of their own, are not among them. Without a ';' they stay inside the
    /// statement before them, and when they stand alone they go to PostgreSQL unchanged.
    /// </summary>
    private static readonly HashSet<string> StatementStart = new() { "select", "insert", "update", "delete", "declare", "if", "begin", "end", "else" };
    private readonly NpgsqlConnection _pg;
    private readonly Dictionary<string, object> _parameters;
    private readonly Dictionary<string, object> _variables = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, string> _variableTypes = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<StatementResult> _results = new();

    public TSqlBatch(NpgsqlConnection pg, Dictionary<string, object> parameters)
    {
        _pg = pg;
        _parameters = parameters;
    }

    public List<StatementResult> Run(string sql)
    {
        var tokens = Tokenize(sql);
        int pos = 0;
        var statements = new List<Node>();
        while (pos < tokens.Count)
        {
            if (tokens[pos] == ";") { pos++; continue; }
            statements.Add(ParseStatement(tokens, ref pos));
        }
        Execute(statements);
        return _results;
    }

    private static List<string> Tokenize(string sql)
    {
        var tokens = new List<string>();
        int i = 0, n = sql.Length;
        while (i < n)
        {
            char c = sql[i], next = i + 1 < n ? sql[i + 1] : '\0';
            if (char.IsWhiteSpace(c)) i++;
            else if (c == '-' && next == '-') { while (i < n && sql[i] != '\n') i++; }
            else if (c == '/' && next == '*') { int end = sql.IndexOf("*/", i + 2); i = end < 0 ? n : end + 2; }
            else if (c == '\'' || ((c == 'N' || c == 'n') && next == '\''))
            {
                if (c != '\'') i++;
                int start = i++;
                while (true)
                {
                    if (i >= n) throw new TSqlException("Unclosed quotation mark");
                    if (sql[i] == '\'' && i + 1 < n && sql[i + 1] == '\'') i += 2;
                    else if (sql[i++] == '\'') break;
                }
                tokens.Add(sql.Substring(start, i - start));
            }
            else if (c == '[')
            {
                int end = sql.IndexOf(']', i);
                tokens.Add(sql.Substring(i + 1, end - i - 1));
                i = end + 1;
            }
            else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#')
            {
                int start = i;
                bool number = char.IsDigit(c);
                while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || (number && sql[i] == '.'))) i++;
                tokens.Add(sql.Substring(start, i - start));
            }
            else if (i + 1 < n && new[] { "<>", ">=", "<=", "!=" }.Contains(sql.Substring(i, 2)))
            {
                tokens.Add(sql.Substring(i, 2));
                i += 2;
            }
            else tokens.Add(sql[i++].ToString());
        }
        return tokens;
    }

    private static Node ParseStatement(List<string> tokens, ref int pos)
    {
        string first = tokens[pos].ToLowerInvariant();
        if (first == "begin")
        {
            pos++;
            var block = new Node { Kind = "block", Then = new List<Node>() };
            while (true)
            {
                if (pos >= tokens.Count) throw new TSqlException("Incorrect syntax: BEGIN without END");
                if (tokens[pos] == ";") { pos++; continue; }
                if (tokens[pos].Equals("end", StringComparison.OrdinalIgnoreCase)) { pos++; return block; }
                block.Then.Add(ParseStatement(tokens, ref pos));
            }
        }
        if (first == "if")
        {
            pos++;
            var condition = new List<string>();
            for (int depth = 0; pos < tokens.Count; pos++)
            {
                string t = tokens[pos];
                if (depth == 0 && StatementStart.Contains(t.ToLowerInvariant())) break;
                depth += t == "(" ? 1 : t == ")" ? -1 : 0;
                condition.Add(t);
            }
            var node = new Node { Kind = "if", Tokens = condition, Then = new List<Node> { ParseStatement(tokens, ref pos) } };
            if (pos < tokens.Count && tokens[pos].Equals("else", StringComparison.OrdinalIgnoreCase))
            {
                pos++;
                node.Else = new List<Node> { ParseStatement(tokens, ref pos) };
            }
            return node;
        }
        var statement = new List<string>();
        int parens = 0, cases = 0;
        bool values = false;
        for (; pos < tokens.Count; pos++)
        {
            string t = tokens[pos], lower = t.ToLowerInvariant();
            if (parens == 0 && statement.Count > 0)
            {
                if (t == ";") break;
                if (cases == 0 && StatementStart.Contains(lower))
                {
                    if (!(first == "insert" && lower == "select" && !values)) break;
                }
            }
            parens += t == "(" ? 1 : t == ")" ? -1 : 0;
            if (lower == "case") cases++;
            else if (lower == "end" && cases > 0) cases--;
            else if (lower == "values") values = true;
            statement.Add(t);
        }
        return new Node { Kind = first == "declare" ? "declare" : "simple", Tokens = statement };
    }

    private void Execute(List<Node> statements)
    {
        foreach (var node in statements)
        {
            switch (node.Kind)
            {
                case "block":
                    Execute(node.Then);
                    break;
                case "if":
                    var test = new List<string> { "select", "case", "when" };
                    test.AddRange(node.Tokens);
                    test.AddRange(new[] { "then", "1", "else", "0", "end" });
                    bool holds = Convert.ToInt32(Query(test).Rows[0][0]) == 1;
                    if (holds) Execute(node.Then);
                    else if (node.Else != null) Execute(node.Else);
                    break;
                case "declare":
                    Declare(node.Tokens);
                    break;
                default:
                    if (node.Tokens.Count > 2 && node.Tokens[0].Equals("select", StringComparison.OrdinalIgnoreCase)
                        && node.Tokens[1].StartsWith("@") && node.Tokens[2] == "=")
                        AssignSelect(node.Tokens);
                    else
                        _results.Add(Query(node.Tokens));
                    break;
            }
        }
    }

    /// <summary>DECLARE @a type, @b type ...: the variables start as NULL.</summary>
    private void Declare(List<string> tokens)
    {
        for (int i = 1; i < tokens.Count - 1; i++)
        {
            if (!tokens[i].StartsWith("@")) continue;
            _variableTypes[tokens[i]] = tokens[i + 1].ToLowerInvariant();
            _variables[tokens[i]] = DBNull.Value;
        }
    }

    /// <summary>SELECT @a = expr, @b = expr FROM ...: the variables take the values of the last row.</summary>
    private void AssignSelect(List<string> tokens)
    {
        var names = new List<string>();
        var select = new List<string> { "select" };
        int i = 1, depth = 0;
        for (; i < tokens.Count; i++)
        {
            string t = tokens[i];
            if (depth == 0 && t.Equals("from", StringComparison.OrdinalIgnoreCase)) break;
            if (depth == 0 && (i == 1 || tokens[i - 1] == ",") && t.StartsWith("@") && tokens[i + 1] == "=")
            {
                names.Add(t);
                i++;
                continue;
            }
            depth += t == "(" ? 1 : t == ")" ? -1 : 0;
            select.Add(t);
        }
        select.AddRange(tokens.Skip(i));
        var result = Query(select);
        if (result.Rows.Count > 0)
            for (int k = 0; k < names.Count; k++) _variables[names[k]] = result.Rows[^1][k];
        _results.Add(new StatementResult { Count = result.Rows.Count });
    }

    private StatementResult Query(List<string> tokens)
    {
        using var cmd = new NpgsqlCommand { Connection = _pg };
        var numbers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        var sql = new System.Text.StringBuilder();
        string previous = null;
        foreach (string token in tokens)
        {
            string t = token;
            // Names starting with @@, such as @@IDENTITY or @@ROWCOUNT, are not bound as
            // parameters. They are sent to PostgreSQL as written, unlike SQL Server, which
            // supplies their values itself.
            if (t.StartsWith("@") && !t.StartsWith("@@"))
            {
                if (!numbers.TryGetValue(t, out int number))
                {
                    cmd.Parameters.Add(Parameter(t));
                    numbers[t] = number = cmd.Parameters.Count;
                }
                t = "$" + number;
            }
            else if (t.Equals("like", StringComparison.OrdinalIgnoreCase)) t = "ilike";
            if (previous != null && previous != "." && t != "." && t != ")" && t != "," && previous != "(") sql.Append(' ');
            sql.Append(t);
            previous = t;
        }
        cmd.CommandText = sql.ToString();
        using var reader = cmd.ExecuteReader();
        var result = new StatementResult { Rows = new List<object[]>() };
        if (reader.FieldCount > 0)
        {
            result.IsQuery = true;
            result.Names = new string[reader.FieldCount];
            result.Types = new string[reader.FieldCount];
            for (int c = 0; c < reader.FieldCount; c++)
            {
                result.Names[c] = reader.GetName(c) == "?column?" ? "" : reader.GetName(c);
                Type type = reader.GetFieldType(c);
                result.Types[c] = type == typeof(int) || type == typeof(short) ? "int4" : type == typeof(long) ? "int8"
                    : type == typeof(bool) ? "bool" : type == typeof(float) ? "float4" : type == typeof(double) ? "float8"
                    : type == typeof(decimal) ? "numeric" : type == typeof(DateTime) ? "timestamp" : type == typeof(byte[]) ? "bytea" : "text";
            }
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                result.Rows.Add(row);
            }
            result.Count = result.Rows.Count;
        }
        else result.Count = Math.Max(reader.RecordsAffected, 0);
        return result;
    }

    private NpgsqlParameter Parameter(string name)
    {
        if (_variables.TryGetValue(name, out object variable))
        {
            string type = _variableTypes[name];
            // A declared variable is bound as text if its type mentions char or text, as bigint if
            // it mentions int, and untyped otherwise. So a variable declared int reaches
            // PostgreSQL as bigint, whereas SQL Server keeps the declared type.
            var dbType = type.Contains("char") || type.Contains("text") ? NpgsqlDbType.Text
                : type.Contains("int") ? NpgsqlDbType.Bigint : NpgsqlDbType.Unknown;
            return new NpgsqlParameter { Value = variable ?? DBNull.Value, NpgsqlDbType = dbType };
        }
        if (!_parameters.TryGetValue(name.Trim(), out object value))
            throw new TSqlException("Must declare the scalar variable \"" + name + "\".");
        if (value is Text text) return new NpgsqlParameter { Value = text.Value, NpgsqlDbType = NpgsqlDbType.Unknown };
        if (value is DBNull) return new NpgsqlParameter { Value = DBNull.Value, NpgsqlDbType = NpgsqlDbType.Unknown };
        return new NpgsqlParameter { Value = value };
    }
}
