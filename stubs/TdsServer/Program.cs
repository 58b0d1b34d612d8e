// Stand-in for SQL Server: a small TDS server that forwards stored-procedure calls to MariaDB (stub, not part of VELDEVIA)
// This file: the listener and one session per client connection (PRELOGIN, LOGIN7, RPC -> CALL on MariaDB).
// Usage: dotnet TdsServer.dll <listen-port> "<MySqlConnector connection string>"
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MySqlConnector;

namespace TdsServer;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: dotnet TdsServer.dll <listen-port> \"<MySqlConnector connection string>\"");
            return 2;
        }
        string database = new MySqlConnectionStringBuilder(args[1]).Database;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Log($"listening on 127.0.0.1:{port}, forwarding stored procedures to MariaDB database '{database}'");
        for (int spid = 51; ; spid = spid >= 32000 ? 51 : spid + 1)
        {
            TcpClient client = listener.AcceptTcpClient();
            var session = new Session(client, args[1], database, spid);
            new Thread(session.Run) { IsBackground = true }.Start();
        }
    }

    static readonly object logLock = new object();
    public static void Log(string s)
    {
        lock (logLock) Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {s}");
    }
}

sealed class Session
{
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly string connectionString, database;
    readonly int spid;
    readonly TdsWriter w;

    public Session(TcpClient client, string connectionString, string database, int spid)
    {
        this.client = client;
        client.NoDelay = true;
        net = client.GetStream();
        this.connectionString = connectionString;
        this.database = string.IsNullOrEmpty(database) ? "master" : database;
        this.spid = spid;
        w = new TdsWriter(net, spid);
    }

    public void Run()
    {
        try
        {
            using (client)
            {
                while (ReadMessage(out int type, out byte[] msg))
                {
                    switch (type)
                    {
                        // PRELOGIN always answers ENCRYPTION=NOT_SUP, so the connection never
                        // moves to TLS, whereas SQL Server can negotiate encryption at this step.
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(); break;
                        case 0x03: Rpc(msg); break;
                        case 0x06:                      // ATTENTION
                            // Acknowledged at once: each request runs to completion before the
                            // next read, so nothing is cancelled, unlike SQL Server, which stops
                            // the running request.
                            w.DoneToken(TdsWriter.Done, TdsWriter.DoneAttn, 0, 0); w.Send();
                            break;
                        // SQL batches (type 0x01) and every other unlisted message type end the
                        // session here, while SQL Server executes batches.
                        default:
                            Program.Log($"[{spid}] unsupported packet type 0x{type:X2}, closing");
                            return;
                    }
                }
            }
        }
        catch (IOException) { }                         // client went away
        catch (Exception e) { Program.Log($"[{spid}] session failed: {e}"); client.Dispose(); }
    }

    /// <summary>Reads one request message, joining its packets until the EOM status bit.</summary>
    bool ReadMessage(out int type, out byte[] msg)
    {
        var body = new MemoryStream();
        byte[] header = new byte[8];
        type = 0; msg = null;
        while (true)
        {
            if (!ReadFull(header)) return false;
            type = header[0];
            byte[] payload = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadFull(payload)) return false;
            body.Write(payload, 0, payload.Length);
            if ((header[1] & 0x01) != 0) break;        // EOM (RESETCONNECTION 0x08 is ignored)
        }
        msg = body.ToArray();
        return true;
    }

    bool ReadFull(byte[] buf)
    {
        for (int off = 0; off < buf.Length;)
        {
            int n = net.Read(buf, off, buf.Length - off);
            if (n <= 0) return false;
            off += n;
        }
        return true;
    }

    void PreLogin()
    {
        // options: VERSION(6) ENCRYPTION(1)=NOT_SUP INSTOPT(1)=0 THREADID(0) MARS(1)=0, then the 0xFF terminator
        (int token, byte[] data)[] options =
        {
            (0x00, new byte[] { 13, 0, 0x13, 0x88, 0, 0 }), (0x01, new byte[] { 0x02 }),
            (0x02, new byte[] { 0x00 }), (0x03, new byte[0]), (0x04, new byte[] { 0x00 }),
        };
        int offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            w.U8(token); w.U8(offset >> 8); w.U8(offset); w.U8(data.Length >> 8); w.U8(data.Length);
            offset += data.Length;
        }
        w.U8(0xFF);
        foreach (var (_, data) in options) w.Bytes(data);
        w.Send();
    }

    /// <summary>
    /// The database named in LOGIN7 is not used: the ENVCHANGE always reports the connection
    /// string's database or master, whereas SQL Server switches to the one requested.
    /// </summary>
    void Login()
    {
        // LOGIN7 credentials are not checked; any FeatureExt request is left unacknowledged.
        w.EnvChange(1, database, "master");
        w.EnvChangeCollation();
        w.LoginAck();
        w.EnvChange(4, TdsWriter.PacketSize.ToString(), TdsWriter.PacketSize.ToString());
        w.DoneToken(TdsWriter.Done, 0, 0, 0);
        w.Send();
    }

    void Rpc(byte[] msg)
    {
        var calls = new List<(string name, List<string> args)>();
        string error = null;
        try
        {
            var r = new TdsReader(msg);
            r.Pos = r.I32();                            // skip ALL_HEADERS (its first DWORD is its total length)
            while (r.More)
            {
                int nameLength = r.U16();
                if (nameLength == 0xFFFF)
                    throw new NotSupportedException($"RPC by procedure id {r.U16()} (sp_executesql and friends) is not supported by the stub");
                string name = r.Ucs2(nameLength);
                r.U16();                                // option flags
                var args = new List<string>();
                while (r.More && r.Peek() != 0xFF && r.Peek() != 0x80 && r.Peek() != 0xFE)
                {
                    r.BVarChar();                       // parameter name: ignored, values are positional ("@Parameter1"... from Mono)
                    r.U8();                             // status flags (by-ref / default value)
                    args.Add(r.ReadTypedValue());
                }
                calls.Add((name, args));
                if (r.More) r.U8();                     // batch separator between RPCs
            }
        }
        catch (Exception e) { error = e.Message; }

        if (error != null)
        {
            Program.Log($"[{spid}] bad RPC request: {error}");
            w.Error(50000, error, null);
            w.DoneToken(TdsWriter.DoneProc, TdsWriter.DoneError, 0, 0);
        }
        for (int i = 0; i < calls.Count && error == null; i++)
            Call(calls[i].name, calls[i].args, i == calls.Count - 1);
        w.Send();
    }

    /// <summary>Runs CALL name(@p0, ...) on MariaDB and writes its result sets, then RETURNSTATUS and DONEPROC.</summary>
    void Call(string procName, List<string> args, bool last)
    {
        // "[dbo].[Sp_X]" -> `Sp_X`
        string name = procName.Split('.').Last().Trim('[', ']', '"', '`');
        string sql = $"CALL `{name.Replace("`", "``")}`({string.Join(", ", args.Select((_, i) => "@p" + i))})";
        int more = last ? 0 : TdsWriter.DoneMore;
        Program.Log($"[{spid}] {name}({string.Join(", ", args.Select(a => a == null ? "NULL" : $"'{Shorten(a)}'"))})");
        try
        {
            // Each call opens its own MariaDB connection, so temporary tables, variables and
            // transactions do not carry from one RPC to the next as they would within a SQL Server
            // session.
            using var conn = new MySqlConnection(connectionString);
            conn.Open();
            using var cmd = new MySqlCommand(sql, conn);
            for (int i = 0; i < args.Count; i++) cmd.Parameters.AddWithValue("@p" + i, (object)args[i] ?? DBNull.Value);
            bool anyResult = false;
            int affected;
            using (var reader = cmd.ExecuteReader())
            {
                do
                {
                    if (reader.FieldCount == 0) continue;
                    anyResult = true;
                    Column[] cols = Describe(reader);
                    w.ColMetadata(cols);
                    long rows = 0;
                    object[] values = new object[cols.Length];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        w.U8(0xD1);                     // ROW
                        for (int c = 0; c < cols.Length; c++) cols[c].WriteValue(w, values[c]);
                        w.Mark();
                        rows++;
                    }
                    w.DoneToken(TdsWriter.DoneInProc, TdsWriter.DoneMore | TdsWriter.DoneCount, 0xC1, rows);
                } while (reader.NextResult());
                reader.Close();
                affected = reader.RecordsAffected;
            }
            if (!anyResult && affected > 0)             // lets ExecuteNonQuery return MariaDB's affected-row count
                w.DoneToken(TdsWriter.DoneInProc, TdsWriter.DoneMore | TdsWriter.DoneCount, 0xC3, affected);
            // The return status is always 0, whereas SQL Server reports the procedure's RETURN
            // value.
            w.ReturnStatus(0);
            w.DoneToken(TdsWriter.DoneProc, more, 0xE0, 0);
        }
        catch (Exception e)
        {
            w.Rollback();                               // drop a half-written row
            // MariaDB error numbers are passed through unchanged and other failures get 50000,
            // rather than the numbers SQL Server itself would raise.
            int number = e is MySqlException me ? me.Number : 50000;
            Program.Log($"[{spid}] {name} failed: {number} {e.Message}");
            w.Error(number, e.Message, name);
            w.DoneToken(TdsWriter.DoneProc, more | TdsWriter.DoneError, 0xE0, 0);
        }
    }

    static string Shorten(string s) => s.Length > 60 ? s.Substring(0, 60) + "..." : s;

    /// <summary>Chooses the TDS type of each column from MariaDB's column schema.</summary>
    static Column[] Describe(MySqlDataReader reader)
    {
        var schema = reader.GetColumnSchema();
        var cols = new Column[schema.Count];
        for (int i = 0; i < cols.Length; i++)
        {
            var s = (MySqlDbColumn)schema[i];
            Type t = reader.GetFieldType(i);
            int size = s.ColumnSize ?? int.MaxValue;
            Kind kind =
                t == typeof(bool) || t == typeof(ulong) && s.ProviderType == MySqlDbType.Bit && size == 1 ? Kind.Bit :
                t == typeof(byte) || t == typeof(sbyte) || t == typeof(short) || t == typeof(ushort) || t == typeof(int) ? Kind.I4 :
                t == typeof(uint) || t == typeof(long) || t == typeof(ulong) ? Kind.I8 :
                t == typeof(float) || t == typeof(double) ? Kind.F8 :
                t == typeof(decimal) ? Kind.Dec :
                t == typeof(DateTime) || t == typeof(DateTimeOffset) || t == typeof(DateOnly) ? Kind.Date :
                size <= 2000 ? Kind.Str : Kind.StrMax;  // 2000 characters always fit NVARCHAR(4000)'s 8000 bytes
            int precision = Math.Clamp(s.NumericPrecision ?? 38, 1, 38);
            int scale = Math.Clamp(s.NumericScale ?? 0, 0, Math.Min(28, precision));   // SqlClient's decimal holds 28 at most
            cols[i] = new Column { Name = s.ColumnName ?? "", Kind = kind, Precision = (byte)precision, Scale = (byte)scale };
        }
        return cols;
    }
}
