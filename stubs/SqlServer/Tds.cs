// Stand-in for Microsoft SQL Server (no SQL Server runs or is served here): the TDS side.
// Speaks enough of the TDS 7.4 protocol on 127.0.0.1 for SqlClient, LINQ to SQL, SqlDataAdapter,
// SqlCommandBuilder and SqlBulkCopy to run unchanged, and hands the SQL to the Executor.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// Accepts TDS connections on the loopback address only, on port 14330 unless --port is given
    /// (SQL Server's default is 1433), and serves each connection on its own background thread, all
    /// of them sharing one Catalog loaded from the --data folder and the --scripts. TdsSession
    /// joins packets into messages and answers prelogin and login. It decodes SQL batches, RPC
    /// calls, transaction requests and bulk-load rows with TdsReader and hands the SQL to an
    /// Executor backed by SQLite. TdsWriter builds the reply token stream, which Send splits into
    /// packets of the negotiated size. Unlike SQL Server, it checks no login name or password.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 14330;
            string data = "data", scripts = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--scripts") scripts = args[i + 1];
            }
            var catalog = new Catalog(data);
            catalog.LoadScripts(scripts);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                var t = new Thread(() => new TdsSession(client, catalog).Run()) { IsBackground = true };
                t.Start();
            }
        }
    }

    public static class Tds
    {
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    }

    /// <summary>Builds a token stream.</summary>
    public class TdsWriter
    {
        public readonly MemoryStream S = new MemoryStream();

        public TdsWriter B(int v) { S.WriteByte((byte)v); return this; }
        public TdsWriter U16(int v) { B(v & 0xFF); return B((v >> 8) & 0xFF); }
        public TdsWriter I32(int v) { S.Write(BitConverter.GetBytes(v), 0, 4); return this; }
        public TdsWriter I64(long v) { S.Write(BitConverter.GetBytes(v), 0, 8); return this; }
        public TdsWriter Raw(byte[] b) { S.Write(b, 0, b.Length); return this; }
        public TdsWriter BVar(string s) { s = s ?? ""; B(s.Length); return Raw(Encoding.Unicode.GetBytes(s)); }
        public TdsWriter UsVar(string s) { s = s ?? ""; U16(s.Length); return Raw(Encoding.Unicode.GetBytes(s)); }
        public long Pos => S.Length;

        /// <summary>Writes a token whose 2-byte length follows its type byte.</summary>
        public void Token(int type, Action<TdsWriter> body)
        {
            var inner = new TdsWriter();
            body(inner);
            B(type).U16((int)inner.S.Length).Raw(inner.S.ToArray());
        }

        public void Done(int token, int status, int cmd, long count) { B(token).U16(status).U16(cmd).I64(count); }

        public void Error(int number, string message, string proc = "")
        {
            Token(0xAA, w => w.I32(number).B(1).B(16).UsVar(message).BVar("STANDIN").BVar(proc).I32(1));
        }

        static readonly Dictionary<string, int> FixedCodes = new Dictionary<string, int>
        {
            { "tinyint", 0x30 }, { "smallint", 0x34 }, { "int", 0x38 }, { "bigint", 0x7F }, { "bit", 0x32 }, { "float", 0x3E },
            { "real", 0x3B }, { "money", 0x3C }, { "smallmoney", 0x7A }, { "datetime", 0x3D }
        };

        /// <summary>Non-nullable columns of fixed-size types travel as the fixed types, without a length byte.</summary>
        public static bool IsFixed(SqlType t, bool nullable) => !nullable && FixedCodes.ContainsKey(FixedName(t));

        /// <summary>
        /// Every type for which IsDate holds, other than time, is described and sent as the 8-byte
        /// datetime format: days since 1900-01-01, then 1/300-second ticks. So a datetime2 loses
        /// precision past about 3 ms. SQL Server sends date, datetime2 and datetimeoffset in their
        /// own formats.
        /// </summary>
        static string FixedName(SqlType t) => t.IsDate && t.Name != "time" ? "datetime" : t.Name;

        public void TypeInfo(SqlType t, bool nullable = true)
        {
            if (IsFixed(t, nullable)) { B(FixedCodes[FixedName(t)]); return; }
            switch (t.Name)
            {
                case "tinyint": B(0x26).B(1); return;
                case "smallint": B(0x26).B(2); return;
                case "int": B(0x26).B(4); return;
                case "bigint": B(0x26).B(8); return;
                case "bit": B(0x68).B(1); return;
                case "float": B(0x6D).B(8); return;
                case "real": B(0x6D).B(4); return;
                case "decimal": B(0x6A).B(17).B(t.Precision).B(t.Scale); return;
                case "numeric": B(0x6C).B(17).B(t.Precision).B(t.Scale); return;
                case "money": B(0x6E).B(8); return;
                case "smallmoney": B(0x6E).B(4); return;
                case "uniqueidentifier": B(0x24).B(16); return;
            }
            if (t.Name == "time") { B(0x29).B(7); return; }
            if (t.IsDate && t.Name != "time") { B(0x6F).B(8); return; }
            if (t.IsBinary) { B(0xA5).U16(t.Length < 0 || t.Length > 8000 || t.Name == "image" ? 0xFFFF : Math.Max(1, t.Length)); return; }
            B(0xE7).U16(Plp(t) ? 0xFFFF : Math.Max(1, t.Length) * 2).Raw(Tds.Collation);
        }

        static bool Plp(SqlType t) => t.Length < 0 || t.Length > 4000 || t.Name == "ntext" || t.Name == "text" || t.Name == "xml";

        public void Value(SqlType t, object v, bool nullable = true)
        {
            bool nul = v == null || v is DBNull;
            v = nul ? null : Values.To(v, t);
            if (IsFixed(t, nullable) && !nul)
            {
                var w = new TdsWriter();
                w.Value(t, v);
                var bytes = w.S.ToArray();
                S.Write(bytes, 1, bytes.Length - 1);
                return;
            }
            switch (t.Name)
            {
                case "tinyint": if (nul) B(0); else B(1).B((byte)v); return;
                case "smallint": if (nul) B(0); else B(2).U16((short)v); return;
                case "int": if (nul) B(0); else B(4).I32((int)v); return;
                case "bigint": if (nul) B(0); else B(8).I64((long)v); return;
                case "bit": if (nul) B(0); else B(1).B((bool)v ? 1 : 0); return;
                case "float": if (nul) B(0); else B(8).Raw(BitConverter.GetBytes((double)v)); return;
                case "real": if (nul) B(0); else B(4).Raw(BitConverter.GetBytes((float)v)); return;
                case "decimal":
                case "numeric":
                    if (nul) { B(0); return; }
                    {
                        decimal m = (decimal)v;
                        for (int k = 0; k < t.Scale; k++) m *= 10;
                        int[] bits = decimal.GetBits(Math.Round(m));
                        B(17).B(m < 0 ? 0 : 1).I32(bits[0]).I32(bits[1]).I32(bits[2]).I32(0);
                        return;
                    }
                case "money":
                case "smallmoney":
                    if (nul) { B(0); return; }
                    {
                        long x = (long)Math.Round((decimal)v * 10000m);
                        if (t.Name == "smallmoney") B(4).I32((int)x);
                        else B(8).I32((int)(x >> 32)).I32((int)(x & 0xFFFFFFFF));
                        return;
                    }
                case "uniqueidentifier": if (nul) B(0); else B(16).Raw(((Guid)v).ToByteArray()); return;
            }
            if (t.Name == "time")
            {
                if (nul) B(0); else B(5).Raw(BitConverter.GetBytes(((TimeSpan)v).Ticks).Take(5).ToArray());
                return;
            }
            if (t.IsDate && t.Name != "time")
            {
                if (nul) { B(0); return; }
                var d = (DateTime)v;
                var days = (d.Date - new DateTime(1900, 1, 1)).Days;
                var ticks = (int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                B(8).I32(days).I32(ticks);
                return;
            }
            byte[] data = nul ? null : t.IsBinary ? (byte[])v : Encoding.Unicode.GetBytes((string)v);
            if (t.IsBinary ? (t.Length < 0 || t.Length > 8000 || t.Name == "image") : Plp(t))
            {
                if (nul) { I64(-1); return; }
                I64(data.Length);
                if (data.Length > 0) I32(data.Length).Raw(data);
                I32(0);
                return;
            }
            if (nul) { U16(0xFFFF); return; }
            U16(data.Length).Raw(data);
        }

        public void ResultSet(ResultSet rs, bool browse)
        {
            B(0x81).U16(rs.Columns.Count);
            foreach (var c in rs.Columns)
            {
                int flags = (c.Nullable ? 1 : 0) | (c.BaseTable != null && !c.Identity ? 0x08 : 0) | (c.Identity ? 0x10 : 0);
                I32(0).U16(flags);
                TypeInfo(c.Type, c.Nullable);
                BVar(c.Name);
            }
            if (browse)
            {
                var tables = rs.Columns.Where(c => c.BaseTable != null).Select(c => c.BaseTable).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                Token(0xA4, w => { foreach (var tn in tables) { w.B(1); w.UsVar(tn); } });
                Token(0xA5, w =>
                {
                    for (int k = 0; k < rs.Columns.Count; k++)
                    {
                        var c = rs.Columns[k];
                        int tab = c.BaseTable == null ? 0 : tables.FindIndex(x => string.Equals(x, c.BaseTable, StringComparison.OrdinalIgnoreCase)) + 1;
                        bool diff = c.BaseColumn != null && c.BaseColumn != c.Name;
                        w.B(k + 1).B(tab).B((tab == 0 ? 0x04 : 0) | (c.Key ? 0x08 : 0) | (diff ? 0x20 : 0));
                        if (diff) w.BVar(c.BaseColumn);
                    }
                });
            }
            foreach (var row in rs.Rows)
            {
                B(0xD1);
                for (int k = 0; k < row.Length; k++) Value(rs.Columns[k].Type, row[k], rs.Columns[k].Nullable);
            }
        }
    }

    /// <summary>Reads the fields of a client message.</summary>
    public class TdsReader
    {
        readonly byte[] b;
        public int P;

        public TdsReader(byte[] data, int pos = 0) { b = data; P = pos; }

        public bool End => P >= b.Length;
        public byte B() => b[P++];
        public int U16() { int v = b[P] | (b[P + 1] << 8); P += 2; return v; }
        public int I32() { int v = BitConverter.ToInt32(b, P); P += 4; return v; }
        public long I64() { long v = BitConverter.ToInt64(b, P); P += 8; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(b, P, r, 0, n); P += n; return r; }
        public string Str(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
        public string BVar() => Str(B());

        public void SkipAllHeaders() { P += BitConverter.ToInt32(b, P); }

        /// <summary>Reads a TYPE_INFO into a T-SQL type and a reader for its values.</summary>
        public TypeInfoRead TypeInfo()
        {
            byte type = B();
            var ti = new TypeInfoRead { Code = type };
            switch (type)
            {
                case 0x30: ti.Type = new SqlType("tinyint"); ti.Fixed = 1; break;
                case 0x34: ti.Type = new SqlType("smallint"); ti.Fixed = 2; break;
                case 0x38: ti.Type = SqlType.Int; ti.Fixed = 4; break;
                case 0x7F: ti.Type = SqlType.BigInt; ti.Fixed = 8; break;
                case 0x32: ti.Type = SqlType.Bit; ti.Fixed = 1; break;
                case 0x3B: ti.Type = new SqlType("real"); ti.Fixed = 4; break;
                case 0x3E: ti.Type = SqlType.Float; ti.Fixed = 8; break;
                case 0x3D: ti.Type = SqlType.DateTime; ti.Fixed = 8; break;
                case 0x3A: ti.Type = new SqlType("smalldatetime"); ti.Fixed = 4; break;
                case 0x3C: ti.Type = new SqlType("money"); ti.Fixed = 8; break;
                case 0x7A: ti.Type = new SqlType("smallmoney"); ti.Fixed = 4; break;
                case 0x26:
                    {
                        int len = B();
                        ti.Type = len == 1 ? new SqlType("tinyint") : len == 2 ? new SqlType("smallint") : len == 4 ? SqlType.Int : SqlType.BigInt;
                        break;
                    }
                case 0x68: B(); ti.Type = SqlType.Bit; break;
                case 0x6D: ti.Type = B() == 4 ? new SqlType("real") : SqlType.Float; break;
                case 0x6E: ti.Type = B() == 4 ? new SqlType("smallmoney") : new SqlType("money"); break;
                case 0x6F: ti.Type = B() == 4 ? new SqlType("smalldatetime") : SqlType.DateTime; break;
                case 0x24: B(); ti.Type = new SqlType("uniqueidentifier"); break;
                case 0x6A:
                case 0x6C:
                    B();
                    ti.Type = new SqlType(type == 0x6A ? "decimal" : "numeric", 0, B(), B());
                    break;
                case 0x28: ti.Type = new SqlType("date"); break;
                case 0x29: ti.Scale = B(); ti.Type = new SqlType("time"); break;
                case 0x2A: ti.Scale = B(); ti.Type = new SqlType("datetime2"); break;
                case 0x2B: ti.Scale = B(); ti.Type = new SqlType("datetimeoffset"); break;
                case 0xA7:
                case 0xAF:
                case 0xE7:
                case 0xEF:
                    {
                        int max = U16();
                        Bytes(5);
                        bool wide = type == 0xE7 || type == 0xEF;
                        ti.Type = new SqlType(wide ? "nvarchar" : "varchar", max == 0xFFFF ? -1 : wide ? max / 2 : max);
                        ti.Plp = max == 0xFFFF;
                        break;
                    }
                case 0xA5:
                case 0xAD:
                    {
                        int max = U16();
                        ti.Type = new SqlType("varbinary", max == 0xFFFF ? -1 : max);
                        ti.Plp = max == 0xFFFF;
                        break;
                    }
                case 0x23:
                case 0x63:
                case 0x22:
                    I32();
                    if (type != 0x22) Bytes(5);
                    ti.Type = type == 0x22 ? SqlType.VarBinaryMax : type == 0x63 ? new SqlType("ntext", -1) : new SqlType("text", -1);
                    ti.Long = true;
                    break;
                case 0xF1:
                    if (B() != 0) { BVar(); BVar(); Str(U16()); }
                    ti.Type = new SqlType("xml", -1);
                    ti.Plp = true;
                    break;
                case 0x62: I32(); ti.Type = new SqlType("sql_variant"); break;
                case 0xF3:
                    {
                        BVar();
                        BVar();
                        string typeName = BVar();
                        ti.Type = new SqlType("table") { TableType = typeName };
                        int count = U16();
                        ti.Columns = new List<TypeInfoRead>();
                        if (count != 0xFFFF)
                            for (int k = 0; k < count; k++)
                            {
                                I32();
                                U16();
                                var c = TypeInfo();
                                BVar();
                                ti.Columns.Add(c);
                            }
                        while (b[P] == 0x10 || b[P] == 0x11)
                        {
                            byte tok = B();
                            int n = U16();
                            P += n * (tok == 0x10 ? 2 : 3);
                        }
                        B(); // TVP_END_TOKEN
                        break;
                    }
                default:
                    // Types missing from the switch above, user-defined CLR types among them, fail
                    // here with error 50000, where SQL Server reads them.
                    throw new SqlError(50000, "The stand-in does not read TDS type 0x" + type.ToString("X2"));
            }
            return ti;
        }

        public object Value(TypeInfoRead ti)
        {
            switch (ti.Code)
            {
                case 0x62: return Variant();
                case 0xF3:
                    {
                        var dt = new DataTable();
                        for (int k = 0; k < ti.Columns.Count; k++) dt.Columns.Add("c" + k, typeof(object));
                        while (B() == 0x01)
                        {
                            var row = dt.NewRow();
                            for (int k = 0; k < ti.Columns.Count; k++) row[k] = Value(ti.Columns[k]);
                            dt.Rows.Add(row);
                        }
                        return dt;
                    }
            }
            int len;
            if (ti.Plp)
            {
                long total = I64();
                if (total == -1) return DBNull.Value;
                var ms = new MemoryStream();
                int chunk;
                while ((chunk = I32()) != 0) ms.Write(Bytes(chunk), 0, chunk);
                return Decode(ti, ms.ToArray());
            }
            if (ti.Long)
            {
                len = I32();
                if (len == -1) return DBNull.Value;
                return Decode(ti, Bytes(len));
            }
            if (ti.Fixed > 0) len = ti.Fixed;
            else if (ti.Code == 0xA7 || ti.Code == 0xAF || ti.Code == 0xE7 || ti.Code == 0xEF || ti.Code == 0xA5 || ti.Code == 0xAD)
            {
                len = U16();
                if (len == 0xFFFF) return DBNull.Value;
            }
            else
            {
                len = B();
                if (len == 0) return DBNull.Value;
            }
            return Decode(ti, Bytes(len));
        }

        static object Decode(TypeInfoRead ti, byte[] d)
        {
            switch (ti.Type.Name)
            {
                case "tinyint": return d[0];
                case "smallint": return BitConverter.ToInt16(d, 0);
                case "int": return BitConverter.ToInt32(d, 0);
                case "bigint": return BitConverter.ToInt64(d, 0);
                case "bit": return d[0] != 0;
                case "real": return BitConverter.ToSingle(d, 0);
                case "float": return BitConverter.ToDouble(d, 0);
                case "money": return ((long)BitConverter.ToInt32(d, 0) << 32 | (uint)BitConverter.ToInt32(d, 4)) / 10000m;
                case "smallmoney": return BitConverter.ToInt32(d, 0) / 10000m;
                case "uniqueidentifier": return new Guid(d);
                case "decimal":
                case "numeric":
                    {
                        var m = new decimal(BitConverter.ToInt32(d, 1), d.Length > 5 ? BitConverter.ToInt32(d, 5) : 0, d.Length > 9 ? BitConverter.ToInt32(d, 9) : 0, d[0] == 0, ti.Type.Scale);
                        return m;
                    }
                case "datetime":
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, 0)).AddMilliseconds(BitConverter.ToUInt32(d, 4) / 0.3);
                case "smalldatetime":
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(d, 0)).AddMinutes(BitConverter.ToUInt16(d, 2));
                case "date": return new DateTime(1, 1, 1).AddDays(d[0] | d[1] << 8 | d[2] << 16);
                case "time":
                case "datetime2":
                case "datetimeoffset":
                    {
                        int tlen = ti.Scale <= 2 ? 3 : ti.Scale <= 4 ? 4 : 5;
                        long units = 0;
                        for (int k = tlen - 1; k >= 0; k--) units = units << 8 | d[k];
                        for (int k = ti.Scale; k < 7; k++) units *= 10;
                        var time = new TimeSpan(units);
                        if (ti.Type.Name == "time") return time;
                        var date = new DateTime(1, 1, 1).AddDays(d[tlen] | d[tlen + 1] << 8 | d[tlen + 2] << 16).Add(time);
                        if (ti.Type.Name == "datetimeoffset") date = date.AddMinutes(BitConverter.ToInt16(d, tlen + 3));
                        return date;
                    }
            }
            if (ti.Type.IsBinary) return d;
            bool wide = ti.Code == 0xE7 || ti.Code == 0xEF || ti.Code == 0x63 || ti.Code == 0xF1;
            string text = wide ? Encoding.Unicode.GetString(d) : Encoding.GetEncoding(1252).GetString(d);
            return ti.Code == 0xF1 ? text.TrimStart('\uFEFF') : text;
        }

        object Variant()
        {
            int len = I32();
            if (len == 0) return DBNull.Value;
            int end = P + len;
            byte baseType = B();
            int props = B();
            var ti = new TypeInfoRead { Code = baseType };
            var sub = new TdsReader(new byte[] { baseType }.Concat(Bytes(props)).ToArray());
            switch (baseType)
            {
                case 0x30: case 0x34: case 0x38: case 0x7F: case 0x32: case 0x3B: case 0x3E: case 0x3D: case 0x3A: case 0x3C: case 0x7A:
                    ti = sub.TypeInfo();
                    break;
                case 0x24: ti.Type = new SqlType("uniqueidentifier"); break;
                case 0x6A: case 0x6C: ti.Type = new SqlType("decimal", 0, sub.b[1], sub.b[2]); break;
                case 0x28: ti.Type = new SqlType("date"); break;
                case 0x29: case 0x2A: case 0x2B: ti.Scale = sub.b[1]; ti.Type = new SqlType(baseType == 0x29 ? "time" : baseType == 0x2A ? "datetime2" : "datetimeoffset"); break;
                case 0xA7: case 0xAF: ti.Type = new SqlType("varchar", -1); break;
                case 0xE7: case 0xEF: ti.Type = new SqlType("nvarchar", -1); break;
                case 0xA5: case 0xAD: ti.Type = SqlType.VarBinaryMax; break;
                default: throw new SqlError(50000, "The stand-in does not read sql_variant base type 0x" + baseType.ToString("X2"));
            }
            var data = Bytes(end - P);
            return Decode(ti, data);
        }
    }

    public class TypeInfoRead
    {
        public byte Code;
        public SqlType Type;
        public int Fixed;
        public byte Scale;
        public bool Plp, Long;
        public List<TypeInfoRead> Columns;
    }

    /// <summary>One client connection.</summary>
    public class TdsSession
    {
        readonly TcpClient client;
        readonly Catalog catalog;
        readonly NetworkStream net;
        Executor ex;
        int packetSize = 4096;
        string bulkTable;
        List<string> bulkColumns;
        long tranId;

        public TdsSession(TcpClient client, Catalog catalog)
        {
            this.client = client;
            this.catalog = catalog;
            net = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    int type, status;
                    var msg = ReadMessage(out type, out status);
                    if (msg == null) break;
                    if ((status & 0x08) != 0 && ex != null) { ex.Reset(); }
                    var w = new TdsWriter();
                    if (Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE") != null) Console.Error.WriteLine("message " + type + ", " + msg.Length + " bytes, status " + status);
                    try { Handle(type, msg, w); }
                    catch (Exception e) when (!(e is IOException || e is SocketException))
                    {
                        // Any failure that is neither a SqlError nor a SQLite error is reported as
                        // number 245, carrying the .NET exception message, rather than the error
                        // SQL Server would raise.
                        var err = e as SqlError ?? (e is Mono.Data.Sqlite.SqliteException se ? Executor.Translate(se) : new SqlError(245, e.Message));
                        if (!(e is SqlError)) Console.Error.WriteLine(e);
                        w = new TdsWriter();
                        w.Error(err.Number, err.Message);
                        w.Done(type == 0x03 ? 0xFE : 0xFD, 0x02, 0, 0);
                    }
                    if (w.Pos > 0) Send(w.S.ToArray());
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (Exception e) { Console.Error.WriteLine("session failed: " + e); }
            finally
            {
                if (ex != null) ex.Dispose();
                client.Close();
            }
        }

        byte[] ReadMessage(out int type, out int status)
        {
            var ms = new MemoryStream();
            type = 0;
            status = 0;
            bool first = true;
            while (true)
            {
                var h = ReadExactly(8);
                if (h == null) return null;
                type = h[0];
                if (first) status = h[1];
                first = false;
                int len = (h[2] << 8) | h[3];
                var body = ReadExactly(len - 8);
                if (body == null) return null;
                ms.Write(body, 0, body.Length);
                if ((h[1] & 0x01) != 0) return ms.ToArray();
            }
        }

        byte[] ReadExactly(int n)
        {
            var buf = new byte[n];
            int got = 0;
            while (got < n)
            {
                int r = net.Read(buf, got, n - got);
                if (r <= 0) return null;
                got += r;
            }
            return buf;
        }

        void Send(byte[] data)
        {
            if (Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE") != null) Console.Error.WriteLine(BitConverter.ToString(data));
            int max = packetSize - 8, off = 0, id = 1;
            do
            {
                int n = Math.Min(max, data.Length - off);
                var p = new byte[n + 8];
                p[0] = 0x04;
                p[1] = (byte)(off + n >= data.Length ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8);
                p[3] = (byte)(n + 8);
                p[5] = 51;
                p[6] = (byte)id++;
                Array.Copy(data, off, p, 8, n);
                net.Write(p, 0, p.Length);
                off += n;
            } while (off < data.Length);
        }

        void Handle(int type, byte[] msg, TdsWriter w)
        {
            switch (type)
            {
                case 0x12: PreLogin(w); break;
                case 0x10: Login(msg, w); break;
                case 0x01:
                    {
                        var r = new TdsReader(msg);
                        r.SkipAllHeaders();
                        Batch(Encoding.Unicode.GetString(msg, r.P, msg.Length - r.P), w);
                        break;
                    }
                case 0x03: Rpc(msg, w); break;
                case 0x0E: Transaction(msg, w); break;
                // An attention signal is only acknowledged with a DONE carrying the attention
                // flag. Each session handles one message at a time, so no running batch is
                // interrupted, as it would be on SQL Server.
                case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
                case 0x07: BulkLoad(msg, w); break;
                default: throw new SqlError(50000, "The stand-in does not take TDS message type " + type);
            }
        }

        void PreLogin(TdsWriter w)
        {
            var opts = new List<KeyValuePair<byte, byte[]>>
            {
                new KeyValuePair<byte, byte[]>(0, new byte[] { 11, 0, 0x08, 0x34, 0, 0 }),
                new KeyValuePair<byte, byte[]>(1, new byte[] { 2 }),
                new KeyValuePair<byte, byte[]>(2, new byte[] { 0 }),
                new KeyValuePair<byte, byte[]>(3, new byte[4]),
                new KeyValuePair<byte, byte[]>(4, new byte[] { 0 }),
            };
            int off = opts.Count * 5 + 1;
            foreach (var o in opts)
            {
                w.B(o.Key).B(off >> 8).B(off & 0xFF).B(o.Value.Length >> 8).B(o.Value.Length & 0xFF);
                off += o.Value.Length;
            }
            w.B(0xFF);
            foreach (var o in opts) w.Raw(o.Value);
        }

        /// <summary>
        /// Only the requested packet size and the database name are read from the login record. The
        /// TDS version, user name, password and the other fields are ignored, so any credentials
        /// succeed.
        /// </summary>
        void Login(byte[] msg, TdsWriter w)
        {
            int requested = BitConverter.ToInt32(msg, 8);
            int dbOff = BitConverter.ToUInt16(msg, 68), dbLen = BitConverter.ToUInt16(msg, 70);
            string db = Encoding.Unicode.GetString(msg, dbOff, dbLen * 2);
            var database = catalog.Get(db);
            ex = new Executor(database);
            if (requested >= 512 && requested <= 32767) packetSize = requested;
            // The reply always reports a fixed collation, the language us_english and a fixed
            // product name and version, whatever the client asked for.
            w.Token(0xE3, x => x.B(1).BVar(database.Name).BVar("master"));
            w.Token(0xE3, x => x.B(7).B(5).Raw(Tds.Collation).B(0));
            w.Token(0xE3, x => x.B(2).BVar("us_english").BVar(""));
            w.Token(0xAD, x => x.B(1).B(0x74).B(0).B(0).B(4).BVar("Microsoft SQL Server").B(11).B(0).B(0x08).B(0x34));
            w.Token(0xE3, x => x.B(4).BVar(packetSize.ToString()).BVar("4096"));
            w.Done(0xFD, 0, 0, 0);
        }

        void Batch(string text, TdsWriter w)
        {
            if (Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE") != null) Console.Error.WriteLine("batch: " + text);
            var trimmed = text.TrimStart();
            if (trimmed.StartsWith("insert bulk", StringComparison.OrdinalIgnoreCase))
            {
                // Only the table name and the column names of INSERT BULK are taken. Column types
                // and any WITH options, such as CHECK_CONSTRAINTS or FIRE_TRIGGERS, are ignored,
                // which SQL Server would honour.
                var toks = Lexer.Lex(trimmed);
                int i = 2;
                while (i + 1 < toks.Count && toks[i + 1].IsOp(".")) i += 2;
                bulkTable = ex.Db.Resolve(toks[i].Text);
                bulkColumns = new List<string>();
                int depth = 0;
                for (int k = i + 1; k < toks.Count; k++)
                {
                    if (toks[k].IsOp("(")) depth++;
                    else if (toks[k].IsOp(")")) depth--;
                    else if (depth == 1 && toks[k].IsName && (toks[k - 1].IsOp("(") || toks[k - 1].IsOp(","))) bulkColumns.Add(toks[k].Text);
                }
                w.Done(0xFD, 0, 0xF0, 0);
                return;
            }
            ex.Output.Clear();
            var frame = new Frame();
            SqlError error = null;
            try { ex.RunBatch(text, frame); }
            catch (SqlError e) { error = e; }
            WriteOutput(w, 0xFD, error == null);
            if (error != null)
            {
                w.Error(error.Number, error.Message);
                w.Done(0xFD, 0x02, 0, 0);
            }
        }

        void WriteOutput(TdsWriter w, int doneToken, bool final)
        {
            var items = ex.Output;
            for (int k = 0; k < items.Count; k++)
            {
                bool last = final && k == items.Count - 1;
                if (items[k] is ResultSet rs) { w.ResultSet(rs, rs.Browse); continue; }
                var rc = (RowCount)items[k];
                w.Done(doneToken, (last ? 0 : 1) | 0x10, rc.Cmd, rc.Count);
            }
            if (final && (items.Count == 0 || !(items[items.Count - 1] is RowCount))) w.Done(doneToken, 0, 0, 0);
            ex.Output.Clear();
        }

        void Rpc(byte[] msg, TdsWriter w)
        {
            var r = new TdsReader(msg);
            r.SkipAllHeaders();
            int nameLen = r.U16();
            // Of the procedures the client names by number, only sp_executesql (10) is known. Any
            // other number becomes "?" and fails with error 2812, where SQL Server runs its other
            // numbered system procedures such as sp_prepexec.
            string proc = nameLen == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "?") : r.Str(nameLen);
            r.U16();
            var ps = new List<RpcParam>();
            while (!r.End && msg[r.P] != 0x80 && msg[r.P] != 0xFF)
            {
                var p = new RpcParam { Name = r.BVar() };
                p.Status = r.B();
                p.Info = r.TypeInfo();
                p.Value = r.Value(p.Info);
                ps.Add(p);
            }
            proc = proc.Split('.').Last().Trim('[', ']');
            if (Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE") != null)
                Console.Error.WriteLine("rpc: " + proc + " " + string.Join(", ", ps.Select(p => p.Name + "=" + p.Value + " (" + p.Info.Type + ", " + p.Status + ")")));
            ex.Output.Clear();
            int status = 0;
            var outs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var frame = new Frame();
                foreach (var p in ps.Skip(2))
                    frame.Vars[p.Name] = new Variable { Type = p.Info.Type, Value = p.Value is DataTable ? DBNull.Value : Values.To(p.Value, p.Info.Type), Output = (p.Status & 1) != 0 };
                foreach (var p in ps.Skip(2).Where(p => p.Value is DataTable))
                    frame.Vars.Remove(p.Name);
                foreach (var p in ps.Skip(2).Where(p => p.Value is DataTable))
                    frame.TableVars[p.Name] = ex.LoadTable(p.Info.Type.TableType, (DataTable)p.Value);
                ex.RunBatch((string)ps[0].Value, frame);
                foreach (var p in ps.Skip(2).Where(p => (p.Status & 1) != 0)) outs[p.Name] = frame.Vars[p.Name].Value;
            }
            else
            {
                ProcDef def;
                if (!ex.Db.Procs.TryGetValue(proc, out def)) throw new SqlError(2812, "Could not find stored procedure '" + proc + "'.");
                var args = ps.Select(p => new KeyValuePair<string, object>(string.IsNullOrEmpty(p.Name) ? null : p.Name.StartsWith("@") ? p.Name : "@" + p.Name, p.Value)).ToList();
                status = ex.Call(def, args, outs);
            }
            WriteOutput(w, 0xFF, false);
            w.B(0x79).I32(status);
            for (int k = 0; k < ps.Count; k++)
            {
                var p = ps[k];
                if ((p.Status & 1) == 0) continue;
                string key = p.Name.StartsWith("@") ? p.Name : "@" + p.Name;
                object v;
                if (!outs.TryGetValue(key, out v)) v = DBNull.Value;
                w.B(0xAC).U16(k).BVar(key).B(1).I32(0).U16(1);
                w.TypeInfo(p.Info.Type);
                w.Value(p.Info.Type, v);
            }
            w.Done(0xFE, 0, 0xE0, 0);
        }

        class RpcParam
        {
            public string Name;
            public int Status;
            public TypeInfoRead Info;
            public object Value;
        }

        void Transaction(byte[] msg, TdsWriter w)
        {
            var r = new TdsReader(msg);
            r.SkipAllHeaders();
            int req = r.U16();
            var desc = BitConverter.GetBytes(tranId);
            // Only three transaction-manager requests are taken, and any other gives error 50000.
            // Commit ends every open nesting level at once.
            switch (req)
            {
                case 5:
                    ex.RunBatch("BEGIN TRAN", new Frame());
                    desc = BitConverter.GetBytes(++tranId);
                    w.Token(0xE3, x => x.B(8).B(8).Raw(desc).B(0));
                    break;
                case 7:
                    while (ex.TranCount > 0) ex.RunBatch("COMMIT", new Frame());
                    w.Token(0xE3, x => x.B(9).B(0).B(8).Raw(desc));
                    break;
                case 8:
                    ex.RunBatch("ROLLBACK", new Frame());
                    w.Token(0xE3, x => x.B(10).B(0).B(8).Raw(desc));
                    break;
                default:
                    throw new SqlError(50000, "The stand-in does not take transaction request " + req);
            }
            w.Done(0xFD, 0, 0, 0);
        }

        void BulkLoad(byte[] msg, TdsWriter w)
        {
            var r = new TdsReader(msg);
            if (r.B() != 0x81) throw new SqlError(4804, "Bulk load: COLMETADATA expected");
            int count = r.U16();
            var cols = new List<TypeInfoRead>();
            var names = new List<string>();
            for (int k = 0; k < count; k++)
            {
                r.I32();
                r.U16();
                var ti = r.TypeInfo();
                if (ti.Long) { int parts = r.B(); for (int q = 0; q < parts; q++) r.Str(r.U16()); }
                names.Add(r.BVar());
                cols.Add(ti);
            }
            if (bulkColumns != null && bulkColumns.Count == count) names = bulkColumns;
            var rows = new List<object[]>();
            while (!r.End && msg[r.P] == 0xD1)
            {
                r.B();
                rows.Add(cols.Select(c => r.Value(c)).ToArray());
            }
            var sql = "INSERT INTO [" + bulkTable + "] (" + string.Join(", ", names.Select(n => "[" + n + "]")) + ") VALUES (" + string.Join(", ", names.Select((n, k) => "@b" + k)) + ")";
            bool own = ex.TranCount == 0;
            if (own) ex.RunBatch("BEGIN TRAN", new Frame());
            try
            {
                foreach (var row in rows)
                {
                    using (var cmd = ex.Conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        for (int k = 0; k < row.Length; k++) cmd.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@b" + k, Values.ToSqlite(row[k])));
                        cmd.ExecuteNonQuery();
                    }
                }
                if (own) ex.RunBatch("COMMIT", new Frame());
            }
            catch (Exception)
            {
                if (own) ex.RunBatch("ROLLBACK", new Frame());
                throw;
            }
            w.Done(0xFD, 0x10, 0, rows.Count);
        }
    }
}
