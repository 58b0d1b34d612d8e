// Stand-in for SQL Server: a small TDS server that forwards stored-procedure calls to MariaDB (stub, not part of VELDEVIA)
// This file: the byte level of MS-TDS - a packet writer with the server tokens, a message reader, and the data types.
using System;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace TdsServer;

/// <summary>Builds a server response and sends it as type-0x04 packets (the last one carries EOM).</summary>
sealed class TdsWriter
{
    /// <summary>
    /// Fixed at 4096 whatever packet size the client asks for in LOGIN7, while SQL Server honours
    /// the requested size.
    /// </summary>
    public const int PacketSize = 4096;                 // announced to the client in the login ENVCHANGE
    // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, flags 0xD0, version 0, sort id 52 (code page 1252)
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    readonly Stream net;
    readonly int spid;
    readonly MemoryStream ms = new MemoryStream();
    int mark;                                           // end of the last complete token
    byte packetId = 1;

    public TdsWriter(Stream net, int spid) { this.net = net; this.spid = spid; }

    public void U8(int v) => ms.WriteByte((byte)v);
    public void U16(int v) { U8(v); U8(v >> 8); }
    public void U32(long v) { U16((int)(v & 0xFFFF)); U16((int)((v >> 16) & 0xFFFF)); }
    public void U64(ulong v) { U32((long)(v & 0xFFFFFFFF)); U32((long)(v >> 32)); }
    public void Bytes(byte[] b) => ms.Write(b, 0, b.Length);
    public void BVarChar(string s) { if (s.Length > 255) s = s.Substring(0, 255); U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    /// <summary>Writes a placeholder USHORT length; EndLength fills it with the number of bytes written since.</summary>
    public int BeginLength() { int p = (int)ms.Position; U16(0); return p; }
    public void EndLength(int p)
    {
        int n = (int)ms.Position - p - 2;
        byte[] buf = ms.GetBuffer();
        buf[p] = (byte)n; buf[p + 1] = (byte)(n >> 8);
    }

    /// <summary>Call after each complete token: big responses go out in full packets as they are built.</summary>
    public void Mark()
    {
        if (ms.Length >= 8 * PacketSize) Flush(false);
        mark = (int)ms.Length;
    }
    /// <summary>Drops a half-written token (an exception occurred while writing it).</summary>
    public void Rollback() { ms.SetLength(mark); ms.Position = mark; }
    public void Send() { Flush(true); mark = 0; }

    void Flush(bool last)
    {
        byte[] data = ms.GetBuffer();
        int len = (int)ms.Length, off = 0, max = PacketSize - 8;
        while (true)
        {
            int n = Math.Min(max, len - off);
            bool eom = last && off + n == len;
            if (!eom && n < max) break;                 // keep a partial packet for later
            byte[] packet = new byte[n + 8];        // one write per packet (with NoDelay: no Nagle/delayed-ACK stalls)
            byte[] h = { 0x04, (byte)(eom ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(spid >> 8), (byte)spid, packetId++, 0 };
            h.CopyTo(packet, 0);
            Array.Copy(data, off, packet, 8, n);
            net.Write(packet, 0, packet.Length);
            off += n;
            if (eom) break;
        }
        byte[] rest = new byte[len - off];
        Array.Copy(data, off, rest, 0, rest.Length);
        ms.SetLength(0);
        ms.Write(rest, 0, rest.Length);
        if (last) net.Flush();
    }

    // ---- tokens ----
    public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
    public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;

    public void DoneToken(byte token, int status, int curCmd, long rows)
    {
        U8(token); U16(status); U16(curCmd); U64((ulong)rows);
        Mark();
    }

    public void EnvChange(int type, string newValue, string oldValue)
    {
        U8(0xE3); int p = BeginLength();
        U8(type); BVarChar(newValue); BVarChar(oldValue);
        EndLength(p); Mark();
    }

    public void EnvChangeCollation()
    {
        U8(0xE3); int p = BeginLength();
        U8(7); U8(Collation.Length); Bytes(Collation); U8(0);
        EndLength(p); Mark();
    }

    public void LoginAck()
    {
        U8(0xAD); int p = BeginLength();
        U8(1);                                          // interface: SQL_TSQL
        Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });   // TDS 7.4, big-endian
        BVarChar("Microsoft SQL Server");
        Bytes(new byte[] { 13, 0, 0x13, 0x88 });        // "13.00.5000"
        EndLength(p); Mark();
    }

    public void Error(int number, string message, string proc)
    {
        U8(0xAA); int p = BeginLength();
        U32(number); U8(1); U8(16);                     // number, state, class 16
        if (message.Length > 4000) message = message.Substring(0, 4000);
        UsVarChar(message); BVarChar("TdsServer"); BVarChar(proc ?? ""); U32(1);
        EndLength(p); Mark();
    }

    public void ReturnStatus(int value) { U8(0x79); U32(value); Mark(); }

    public void ColMetadata(Column[] cols)
    {
        U8(0x81); U16(cols.Length);
        foreach (Column c in cols)
        {
            U32(0);                                     // user type
            // Every column is marked nullable, whatever MariaDB reports about it.
            U16(0x0001);                                // flags: nullable
            c.WriteTypeInfo(this);
            BVarChar(c.Name);
        }
        Mark();
    }
}

/// <summary>Reads a TDS request message (already joined from its packets).</summary>
sealed class TdsReader
{
    readonly byte[] b;
    public int Pos;
    public TdsReader(byte[] b, int pos = 0) { this.b = b; Pos = pos; }
    public bool More => Pos < b.Length;
    public int Peek() => b[Pos];
    public int U8() => b[Pos++];
    public int U16() { int v = b[Pos] | b[Pos + 1] << 8; Pos += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(b, Pos); Pos += 4; return v; }
    public ulong U64() { ulong v = BitConverter.ToUInt64(b, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { byte[] r = new byte[n]; Array.Copy(b, Pos, r, 0, n); Pos += n; return r; }
    public string Ucs2(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
    public string BVarChar() => Ucs2(U8());

    /// <summary>Reads one RPC parameter, a (N)VARCHAR as the site sends them: TYPE_INFO then its value; null for NULL.</summary>
    public string ReadTypedValue()
    {
        int t = U8();
        // Only (N)VARCHAR and (N)CHAR parameters are accepted here, while SQL Server takes
        // parameters of every TDS type.
        if (t != 0xA7 && t != 0xAF && t != 0xE7 && t != 0xEF)
            throw new NotSupportedException($"RPC parameter of TDS type 0x{t:X2} is not supported by the stub");
        int max = U16();
        Bytes(5);                                                       // collation
        byte[] data;
        if (max == 0xFFFF) data = ReadPlp();
        else { int n = U16(); data = n == 0xFFFF ? null : Bytes(n); }
        if (data == null) return null;
        // Non-Unicode values are read as Latin-1 whatever collation was sent, while SQL Server
        // uses that collation's code page.
        return t == 0xE7 || t == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
    }

    byte[] ReadPlp()
    {
        ulong total = U64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (int n = I32(); n != 0; n = I32()) ms.Write(Bytes(n), 0, n);
        return ms.ToArray();
    }
}

enum Kind { Str, StrMax, Bit, I4, I8, F8, Dec, Date }

/// <summary>A result column as sent to the client, and how its values are encoded.</summary>
sealed class Column
{
    public string Name;
    public Kind Kind;
    public byte Precision, Scale;

    public void WriteTypeInfo(TdsWriter w)
    {
        switch (Kind)
        {
            // Every short string column goes out as NVARCHAR(4000) in the fixed collation, not
            // with its own declared length.
            case Kind.Str: w.U8(0xE7); w.U16(8000); w.Bytes(TdsWriter.Collation); break;
            case Kind.StrMax: w.U8(0xE7); w.U16(0xFFFF); w.Bytes(TdsWriter.Collation); break;
            case Kind.Bit: w.U8(0x68); w.U8(1); break;
            case Kind.I4: w.U8(0x26); w.U8(4); break;
            case Kind.I8: w.U8(0x26); w.U8(8); break;
            // Single-precision values are widened and sent as 8-byte FLOAT as well.
            case Kind.F8: w.U8(0x6D); w.U8(8); break;
            case Kind.Dec: w.U8(0x6A); w.U8(17); w.U8(Precision); w.U8(Scale); break;
            // All date and time kinds, including date-only values, are sent as legacy DATETIME, so
            // they arrive with 1/300-second precision rather than as DATE or DATETIME2.
            case Kind.Date: w.U8(0x6F); w.U8(8); break;
        }
    }

    public void WriteValue(TdsWriter w, object v)
    {
        if (v == null || v is DBNull)
        {
            if (Kind == Kind.StrMax) w.U64(ulong.MaxValue);
            else if (Kind == Kind.Str) w.U16(0xFFFF);
            else w.U8(0);
            return;
        }
        switch (Kind)
        {
            case Kind.Str:
            {
                byte[] b = Encoding.Unicode.GetBytes(AsString(v));
                if (b.Length > 8000) throw new InvalidOperationException($"value of column '{Name}' is longer than its declared size");
                w.U16(b.Length); w.Bytes(b);
                break;
            }
            case Kind.StrMax:
            {
                byte[] b = Encoding.Unicode.GetBytes(AsString(v));
                w.U64((ulong)b.Length);
                if (b.Length > 0) { w.U32(b.Length); w.Bytes(b); }
                w.U32(0);                               // PLP terminator
                break;
            }
            case Kind.Bit: w.U8(1); w.U8(Convert.ToBoolean(v) ? 1 : 0); break;
            case Kind.I4: w.U8(4); w.U32(Convert.ToInt32(v)); break;
            case Kind.I8: w.U8(8); w.U64(unchecked((ulong)Convert.ToInt64(v))); break;
            case Kind.F8: w.U8(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); break;
            case Kind.Date:
            {
                DateTime dt = v switch
                {
                    DateTime d => d, DateTimeOffset o => o.DateTime, DateOnly d => d.ToDateTime(TimeOnly.MinValue),
                    _ => Convert.ToDateTime(v, CultureInfo.InvariantCulture)
                };
                long ticks = (dt.TimeOfDay.Ticks * 3 + 50000) / 100000;        // 1/300 s
                int days = (dt.Date - new DateTime(1900, 1, 1)).Days;
                if (ticks >= 300L * 86400) { ticks -= 300L * 86400; days++; }
                w.U8(8); w.U32(days); w.U32(ticks);
                break;
            }
            case Kind.Dec:
            {
                decimal d = Convert.ToDecimal(v);
                int[] bits = decimal.GetBits(d);
                int scale = (bits[3] >> 16) & 0xFF;
                var m = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
                if (scale < Scale) m *= BigInteger.Pow(10, Scale - scale);
                else if (scale > Scale) m = BigInteger.Divide(m, BigInteger.Pow(10, scale - Scale));
                byte[] mb = new byte[16];
                byte[] raw = m.ToByteArray(isUnsigned: true, isBigEndian: false);
                Array.Copy(raw, mb, Math.Min(16, raw.Length));
                w.U8(17); w.U8(d < 0 ? 0 : 1); w.Bytes(mb);
                break;
            }
        }
    }

    static string AsString(object v) => v switch
    {
        string s => s,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture),
        _ => Convert.ToString(v, CultureInfo.InvariantCulture)
    };
}
