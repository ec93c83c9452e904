// Part of the SQL Server stand-in: one client connection speaking TDS 7.4 (PRELOGIN, LOGIN7, SQL batch,
// RPC sp_executesql), answered with the results that PostgreSQL gives (see TSqlBatch.cs).
using System.Net.Sockets;
using System.Text;
using Npgsql;

namespace SqlServer;

/// <summary>One statement's answer: a result set (Columns, Rows) and/or a count of rows affected.</summary>
public class StatementResult
{
    public string[] Names;
    public string[] Types;
    public List<object[]> Rows;
    public long Count;
    public bool IsQuery;
}

public class TdsSession
{
    private readonly TcpClient _client;
    private readonly NetworkStream _net;
    private NpgsqlConnection _pg;
    private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public TdsSession(TcpClient client)
    {
        _client = client;
        _net = client.GetStream();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, data) = ReadMessage();
                if (type < 0) break;
                var r = new BinaryReader(new MemoryStream(data), Encoding.Unicode);
                var w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                switch (type)
                {
                    case 0x12: PreLogin(w); break;
                    case 0x10: Login(w); break;
                    case 0x01: SkipHeaders(r); Batch(w, Encoding.Unicode.GetString(data, (int)r.BaseStream.Position, data.Length - (int)r.BaseStream.Position), new(), false); break;
                    case 0x03: SkipHeaders(r); Rpc(r, w); break;
                    case 0x06: Done(w, 0xFD, 0x20, 0, 0); break;
                    default: Done(w, 0xFD, 0, 0, 0); break;
                }
                Send(((MemoryStream)w.BaseStream).ToArray());
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is EndOfStreamException) { }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
        finally
        {
            _pg?.Dispose();
            _client.Dispose();
        }
    }

    private (int, byte[]) ReadMessage()
    {
        var message = new MemoryStream();
        var header = new byte[8];
        int type;
        while (true)
        {
            if (!ReadExactly(header)) return (-1, null);
            type = header[0];
            var body = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadExactly(body)) return (-1, null);
            message.Write(body);
            if ((header[1] & 0x01) != 0) return (type, message.ToArray());
        }
    }

    private bool ReadExactly(byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = _net.Read(buffer, read, buffer.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    private void Send(byte[] payload)
    {
        const int max = 4096 - 8;
        byte packetId = 1;
        for (int offset = 0; offset < payload.Length || offset == 0; offset += max)
        {
            int len = Math.Min(max, payload.Length - offset);
            bool last = offset + len >= payload.Length;
            var packet = new byte[len + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((len + 8) >> 8);
            packet[3] = (byte)(len + 8);
            packet[6] = packetId++;
            Array.Copy(payload, offset, packet, 8, len);
            _net.Write(packet);
            if (last) break;
        }
    }

    private static void SkipHeaders(BinaryReader r)
    {
        uint total = r.ReadUInt32();
        r.BaseStream.Position = total;
    }

    private static void PreLogin(BinaryWriter w)
    {
        // options: VERSION, ENCRYPTION (not supported), INSTOPT, MARS (off)
        byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[] { 0x00 } };
        byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
        int offset = tokens.Length * 5 + 1;
        for (int i = 0; i < tokens.Length; i++)
        {
            w.Write(tokens[i]);
            w.Write((byte)(offset >> 8)); w.Write((byte)offset);
            w.Write((byte)0); w.Write((byte)values[i].Length);
            offset += values[i].Length;
        }
        w.Write((byte)0xFF);
        foreach (var v in values) w.Write(v);
    }

    private void Login(BinaryWriter w)
    {
        // The LOGIN7 body is never read, so any user name, password, database and packet size are
        // accepted. The session always reports database edoc and 4096-byte packets, whereas SQL
        // Server checks the login and uses the values asked for.
        _pg = new NpgsqlConnection(Program.PgConnection);
        _pg.Open();
        var ack = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
        ack.Write((byte)1);
        ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarChar(ack, "Microsoft SQL Server");
        ack.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        Token(w, 0xAD, ack);
        EnvChange(w, 1, "edoc", "master");
        EnvChange(w, 2, "us_english", "");
        EnvChange(w, 4, "4096", "4096");
        var coll = new BinaryWriter(new MemoryStream());
        coll.Write((byte)7); coll.Write((byte)5); coll.Write(Collation); coll.Write((byte)0);
        Token(w, 0xE3, coll);
        Done(w, 0xFD, 0, 0, 0);
    }

    private static void EnvChange(BinaryWriter w, byte type, string newValue, string oldValue)
    {
        var e = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
        e.Write(type);
        BVarChar(e, newValue);
        BVarChar(e, oldValue);
        Token(w, 0xE3, e);
    }

    private static void Token(BinaryWriter w, byte token, BinaryWriter body)
    {
        var bytes = ((MemoryStream)body.BaseStream).ToArray();
        w.Write(token);
        w.Write((ushort)bytes.Length);
        w.Write(bytes);
    }

    private static void BVarChar(BinaryWriter w, string s)
    {
        w.Write((byte)s.Length);
        w.Write(Encoding.Unicode.GetBytes(s));
    }

    private static void Done(BinaryWriter w, byte token, ushort status, ushort command, long count)
    {
        w.Write(token);
        w.Write(status);
        w.Write(command);
        w.Write(count);
    }

    // ---- RPC: sp_executesql with typed parameters ----

    private void Rpc(BinaryReader r, BinaryWriter w)
    {
        ushort nameLen = r.ReadUInt16();
        // The procedure name or id is skipped, and every RPC is run as sp_executesql. The first
        // parameter is taken as the statement text, and the second, the declarations, is dropped.
        // SQL Server would run whichever procedure is named.
        if (nameLen != 0xFFFF) r.ReadBytes(nameLen * 2);
        else r.ReadUInt16();
        r.ReadUInt16();
        var values = new List<(string Name, object Value, bool Output)>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            byte status = r.ReadByte();
            values.Add((name, ReadValue(r), (status & 0x01) != 0));
        }
        var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (var p in values.Skip(2)) parameters[p.Name.Trim()] = p.Value;
        var outputs = values.Select((p, i) => (p.Name, Ordinal: i, p.Output)).Where(p => p.Output).ToList();
        Batch(w, ((TSqlBatch.Text)values[0].Value).Value, parameters, true);
        // the output parameters, which no statement here assigns, come back as NULL (RETURNVALUE) before DONEPROC
        foreach (var (name, ordinal, _) in outputs)
        {
            w.Write((byte)0xAC); w.Write((ushort)ordinal); BVarChar(w, name);
            w.Write((byte)0x01); w.Write(0); w.Write((ushort)0); w.Write((byte)0x26); w.Write((byte)4); w.Write((byte)0);
        }
        Done(w, 0xFE, 0, 0, 0);
    }

    /// <summary>Reads a parameter's TYPE_INFO and value; strings come back as TSqlBatch.Text.</summary>
    private static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F:
            {
                r.ReadByte();
                int len = r.ReadByte();
                if (len == 0) return DBNull.Value;
                if (type == 0x6F) return ReadDateTime(r);
                if (type == 0x6D) return len == 4 ? r.ReadSingle() : r.ReadDouble();
                if (type == 0x68) return (int)r.ReadByte();
                return len == 1 ? r.ReadByte() : len == 2 ? r.ReadInt16() : len == 4 ? r.ReadInt32() : (object)r.ReadInt64();
            }
            case 0x6A: case 0x6C:
            {
                r.ReadByte(); r.ReadByte();
                byte scale = r.ReadByte();
                int len = r.ReadByte();
                if (len == 0) return DBNull.Value;
                bool positive = r.ReadByte() == 1;
                var mag = new byte[16];
                r.ReadBytes(len - 1).CopyTo(mag, 0);
                var d = new decimal(BitConverter.ToInt32(mag, 0), BitConverter.ToInt32(mag, 4), BitConverter.ToInt32(mag, 8), !positive, scale);
                return d;
            }
            case 0xE7: case 0xA5:
            {
                ushort max = r.ReadUInt16();
                bool binary = type == 0xA5;
                if (!binary) r.ReadBytes(5);
                byte[] bytes;
                if (max == 0xFFFF) bytes = ReadPlp(r);
                else
                {
                    ushort len = r.ReadUInt16();
                    bytes = len == 0xFFFF ? null : r.ReadBytes(len);
                }
                if (bytes == null) return DBNull.Value;
                if (binary) return bytes;
                return new TSqlBatch.Text(Encoding.Unicode.GetString(bytes));
            }
            case 0x22:
            {
                r.ReadInt32();
                int len = r.ReadInt32();
                return len == -1 ? DBNull.Value : r.ReadBytes(len);
            }
            // Parameter types outside these, such as uniqueidentifier, date, datetime2 or money,
            // are rejected here. The exception escapes Batch and ends the whole session, whereas
            // SQL Server accepts these types.
            default: throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }
    }

    private static byte[] ReadPlp(BinaryReader r)
    {
        ulong total = r.ReadUInt64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (uint chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32()) ms.Write(r.ReadBytes((int)chunk));
        return ms.ToArray();
    }

    private static DateTime ReadDateTime(BinaryReader r)
    {
        int days = r.ReadInt32();
        uint ticks = r.ReadUInt32();
        return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(ticks * 10 / 3.0);
    }

    // ---- running a batch and writing its results ----

    private void Batch(BinaryWriter w, string sql, Dictionary<string, object> parameters, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        try
        {
            foreach (var result in new TSqlBatch(_pg, parameters).Run(sql))
            {
                if (result.IsQuery) WriteResultSet(w, result);
                Done(w, done, (ushort)(0x01 | 0x10), (ushort)(result.IsQuery ? 0xC1 : 0xC5), result.Count);
            }
        }
        catch (Exception e) when (e is NpgsqlException || e is TSqlException || e is InvalidCastException || e is FormatException)
        {
            var err = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            err.Write(50000); err.Write((byte)1); err.Write((byte)16);
            string msg = e.Message.Length > 2000 ? e.Message.Substring(0, 2000) : e.Message;
            err.Write((ushort)msg.Length); err.Write(Encoding.Unicode.GetBytes(msg));
            BVarChar(err, "edoc"); BVarChar(err, ""); err.Write(1);
            Token(w, 0xAA, err);
            Done(w, done, 0x02 | 0x01, 0, 0);
        }
        if (rpc) { w.Write((byte)0x79); w.Write(0); }
        else Done(w, 0xFD, 0, 0, 0);
    }

    private static void WriteResultSet(BinaryWriter w, StatementResult result)
    {
        int n = result.Names.Length;
        // A numeric column is described with precision 38 and the largest scale found among its
        // values. For example, values 1.5 and 2.25 give scale 2. SQL Server would report the
        // declared precision and scale.
        var scales = new byte[n];
        for (int c = 0; c < n; c++)
            if (result.Types[c] == "numeric")
                foreach (var row in result.Rows)
                    if (row[c] is decimal d) scales[c] = Math.Max(scales[c], (byte)((decimal.GetBits(d)[3] >> 16) & 0xFF));
        w.Write((byte)0x81);
        w.Write((ushort)n);
        for (int c = 0; c < n; c++)
        {
            w.Write(0); w.Write((ushort)0x0001);
            switch (result.Types[c])
            {
                case "int2": case "int4": w.Write((byte)0x26); w.Write((byte)4); break;
                case "int8": w.Write((byte)0x26); w.Write((byte)8); break;
                case "bool": w.Write((byte)0x68); w.Write((byte)1); break;
                case "float4": w.Write((byte)0x6D); w.Write((byte)4); break;
                case "float8": w.Write((byte)0x6D); w.Write((byte)8); break;
                case "numeric": w.Write((byte)0x6C); w.Write((byte)17); w.Write((byte)38); w.Write(scales[c]); break;
                case "timestamp": case "timestamptz": case "date": w.Write((byte)0x6F); w.Write((byte)8); break;
                case "bytea": w.Write((byte)0xA5); w.Write((ushort)0xFFFF); break;
                // Every column that is not an integer, bool, float, numeric, date or binary type
                // is described as nvarchar(max), whatever its PostgreSQL type. SQL Server would
                // describe it with its declared type and length.
                default: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); break;
            }
            BVarChar(w, result.Names[c]);
        }
        foreach (var row in result.Rows)
        {
            w.Write((byte)0xD1);
            for (int c = 0; c < n; c++) WriteCell(w, result.Types[c], row[c], scales[c]);
        }
    }

    private static void WriteCell(BinaryWriter w, string type, object v, byte scale)
    {
        bool isNull = v == null || v is DBNull;
        switch (type)
        {
            case "int2": case "int4":
                if (isNull) w.Write((byte)0); else { w.Write((byte)4); w.Write(Convert.ToInt32(v)); }
                return;
            case "int8":
                if (isNull) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToInt64(v)); }
                return;
            case "bool":
                if (isNull) w.Write((byte)0); else { w.Write((byte)1); w.Write((bool)v ? (byte)1 : (byte)0); }
                return;
            case "float4":
                if (isNull) w.Write((byte)0); else { w.Write((byte)4); w.Write(Convert.ToSingle(v)); }
                return;
            case "float8":
                if (isNull) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToDouble(v)); }
                return;
            case "numeric":
                if (isNull) { w.Write((byte)0); return; }
                decimal d = decimal.Round((decimal)v, scale);
                decimal unscaled = Math.Abs(d);
                for (int i = 0; i < scale; i++) unscaled *= 10;
                var mag = new byte[16];
                new System.Numerics.BigInteger(decimal.Truncate(unscaled)).ToByteArray().CopyTo(mag, 0);
                w.Write((byte)17); w.Write((byte)(d < 0 ? 0 : 1)); w.Write(mag);
                return;
            case "timestamp": case "timestamptz": case "date":
                if (isNull) { w.Write((byte)0); return; }
                DateTime t = (DateTime)v;
                w.Write((byte)8);
                w.Write((int)(t.Date - new DateTime(1900, 1, 1)).TotalDays);
                w.Write((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
                return;
            case "bytea":
                WritePlp(w, isNull ? null : (byte[])v);
                return;
            default:
                WritePlp(w, isNull ? null : Encoding.Unicode.GetBytes(v is bool b ? (b ? "1" : "0") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
                return;
        }
    }

    private static void WritePlp(BinaryWriter w, byte[] bytes)
    {
        if (bytes == null) { w.Write(ulong.MaxValue); return; }
        w.Write((ulong)bytes.Length);
        if (bytes.Length > 0) { w.Write((uint)bytes.Length); w.Write(bytes); }
        w.Write(0u);
    }
}
