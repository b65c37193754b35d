// Part of the SQL Server stand-in (see Program.cs): TDS tokens written to the client (TdsOut) and
// RPC parameter values read from it (TdsIn), with the SQL Server types mapped to and from .NET values.
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Text;
using Npgsql;

namespace SqlServerStandIn
{
    public class TdsOut
    {
        // Chinese_PRC_CI_AS: code page 936 for varchar values.
        public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
        static readonly DateTime Day1 = new DateTime(1, 1, 1);
        readonly MemoryStream ms = new MemoryStream();

        public int Length => (int)ms.Length;
        public byte[] ToArray() => ms.ToArray();
        public void Byte(byte b) => ms.WriteByte(b);
        public void Bytes(byte[] b) => ms.Write(b, 0, b.Length);
        public void UShort(int v) => Bytes(BitConverter.GetBytes((ushort)v));
        public void Int(int v) => Bytes(BitConverter.GetBytes(v));
        public void Long(long v) => Bytes(BitConverter.GetBytes(v));

        public static byte[] BVarChar(string s)
        {
            var b = new byte[1 + s.Length * 2];
            b[0] = (byte)s.Length;
            Encoding.Unicode.GetBytes(s, 0, s.Length, b, 1);
            return b;
        }

        public static byte[] BVarByte(byte[] v)
        {
            var b = new byte[1 + v.Length];
            b[0] = (byte)v.Length;
            Buffer.BlockCopy(v, 0, b, 1, v.Length);
            return b;
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            Byte(0xE3); UShort(1 + newValue.Length + oldValue.Length); Byte(type);
            Bytes(newValue); Bytes(oldValue);
        }

        public void Done(byte token, ushort status, ushort command, long count)
        {
            Byte(token); UShort(status); UShort(command); Long(count);
        }

        public void Error(int number, string message, byte severity)
        {
            if (message.Length > 4000) message = message.Substring(0, 4000);
            byte[] server = BVarChar("standin"), proc = BVarChar("");
            Byte(0xAA);
            UShort(4 + 1 + 1 + 2 + message.Length * 2 + server.Length + proc.Length + 4);
            Int(number); Byte(1); Byte(severity);
            UShort(message.Length); Bytes(Encoding.Unicode.GetBytes(message));
            Bytes(server); Bytes(proc); Int(1);
        }

        enum Kind { Bit, Int, Float, Decimal, DateTime, Date, Guid, Text, Binary }

        /// <summary>COLMETADATA and one ROW for each row. Column names take the spelling of the statement's text.</summary>
        public void Result(NpgsqlDataReader r, List<object[]> rows, Dictionary<string, string> names)
        {
            int n = r.FieldCount;
            var kinds = new Kind[n];
            var sizes = new int[n];
            Byte(0x81); UShort(n);
            for (int i = 0; i < n; i++)
            {
                Type t = r.GetFieldType(i);
                Kind k; int size = 0;
                if (t == typeof(bool)) { k = Kind.Bit; size = 1; }
                else if (t == typeof(short) || t == typeof(int) || t == typeof(long) || t == typeof(byte))
                { k = Kind.Int; size = t == typeof(short) ? 2 : t == typeof(int) ? 4 : t == typeof(long) ? 8 : 1; }
                else if (t == typeof(float) || t == typeof(double)) { k = Kind.Float; size = t == typeof(float) ? 4 : 8; }
                else if (t == typeof(decimal))
                {
                    k = Kind.Decimal;
                    foreach (var row in rows)
                        if (row[i] is decimal d) size = Math.Max(size, (decimal.GetBits(d)[3] >> 16) & 0xFF);
                }
                else if (t == typeof(DateTime)) k = r.GetDataTypeName(i) == "date" ? Kind.Date : Kind.DateTime;
                else if (t == typeof(Guid)) k = Kind.Guid;
                else if (t == typeof(byte[])) k = Kind.Binary;
                else k = Kind.Text;
                kinds[i] = k; sizes[i] = size;
                Int(0); UShort(1);
                switch (k)
                {
                    case Kind.Bit: Byte(0x68); Byte(1); break;
                    case Kind.Int: Byte(0x26); Byte((byte)size); break;
                    case Kind.Float: Byte(0x6D); Byte((byte)size); break;
                    case Kind.Decimal: Byte(0x6A); Byte(17); Byte(38); Byte((byte)size); break;
                    case Kind.DateTime: Byte(0x2A); Byte(7); break;
                    case Kind.Date: Byte(0x28); break;
                    case Kind.Guid: Byte(0x24); Byte(16); break;
                    case Kind.Binary: Byte(0xA5); UShort(0xFFFF); break;
                    default: Byte(0xE7); UShort(0xFFFF); Bytes(Collation); break;
                }
                string name = r.GetName(i), spelled;
                if (name == "?column?") name = "";
                if (names != null && names.TryGetValue(name.ToLowerInvariant(), out spelled)) name = spelled;
                Bytes(BVarChar(name));
            }
            foreach (var row in rows)
            {
                Byte(0xD1);
                for (int i = 0; i < n; i++) Value(kinds[i], sizes[i], row[i]);
            }
        }

        void Value(Kind k, int size, object v)
        {
            bool isNull = v == null || v is DBNull;
            switch (k)
            {
                case Kind.Text:
                case Kind.Binary:
                    if (isNull) { Long(-1); return; }
                    byte[] data = k == Kind.Binary ? (byte[])v : Encoding.Unicode.GetBytes(TextOf(v));
                    Long(data.Length);
                    if (data.Length > 0) { Int(data.Length); Bytes(data); }
                    Int(0);
                    return;
                case Kind.Date:
                    if (isNull) { Byte(0); return; }
                    int days = (((DateTime)v).Date - Day1).Days;
                    Byte(3); Byte((byte)days); Byte((byte)(days >> 8)); Byte((byte)(days >> 16));
                    return;
            }
            if (isNull) { Byte(0); return; }
            switch (k)
            {
                case Kind.Bit: Byte(1); Byte((byte)((bool)v ? 1 : 0)); break;
                case Kind.Int:
                    Byte((byte)size);
                    long l = Convert.ToInt64(v);
                    for (int i = 0; i < size; i++) Byte((byte)(l >> (8 * i)));
                    break;
                case Kind.Float:
                    Byte((byte)size);
                    if (size == 4) Bytes(BitConverter.GetBytes((float)v)); else Bytes(BitConverter.GetBytes((double)v));
                    break;
                case Kind.Decimal:
                    var sd = SqlDecimal.ConvertToPrecScale(new SqlDecimal((decimal)v), 38, size);
                    Byte(17); Byte((byte)(sd.IsPositive ? 1 : 0));
                    foreach (int part in sd.Data) Int(part);
                    break;
                case Kind.DateTime:
                    DateTime dt = (DateTime)v;
                    if (dt.Kind == DateTimeKind.Utc) dt = dt.ToLocalTime();
                    long ticks = dt.TimeOfDay.Ticks, d = (dt.Date - Day1).Days;
                    Byte(8);
                    for (int i = 0; i < 5; i++) Byte((byte)(ticks >> (8 * i)));
                    for (int i = 0; i < 3; i++) Byte((byte)(d >> (8 * i)));
                    break;
                case Kind.Guid: Byte(16); Bytes(((Guid)v).ToByteArray()); break;
            }
        }

        static string TextOf(object v)
        {
            if (v is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            if (v is Array a) { var parts = new List<string>(); foreach (var x in a) parts.Add(TextOf(x)); return string.Join(",", parts); }
            return v.ToString();
        }
    }

    /// <summary>Reads an RPC request: parameter type information and values.</summary>
    public class TdsIn
    {
        static readonly DateTime Day1900 = new DateTime(1900, 1, 1), Day1 = new DateTime(1, 1, 1);
        readonly byte[] m;
        int at;

        public TdsIn(byte[] message, int offset) { m = message; at = offset; }
        public bool More => at < m.Length && m[at] != 0x80 && m[at] != 0xFF;
        public byte Byte() => m[at++];
        public int UShort() { int v = BitConverter.ToUInt16(m, at); at += 2; return v; }
        int Int() { int v = BitConverter.ToInt32(m, at); at += 4; return v; }
        byte[] Take(int n) { var b = new byte[n]; Buffer.BlockCopy(m, at, b, 0, n); at += n; return b; }
        public string Unicode(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

        static long LittleEndian(byte[] b, int from, int count)
        {
            long v = 0;
            for (int i = count - 1; i >= 0; i--) v = (v << 8) | b[from + i];
            return v;
        }

        /// <summary>One parameter: TYPE_INFO then its value (null for NULL).</summary>
        public object Value()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x1F: return null;
                case 0x30: return Byte();
                case 0x32: return Byte() != 0;
                case 0x34: return (short)UShort();
                case 0x38: return Int();
                case 0x7F: return BitConverter.ToInt64(Take(8), 0);
                case 0x3B: return BitConverter.ToSingle(Take(4), 0);
                case 0x3E: return BitConverter.ToDouble(Take(8), 0);
                case 0x3C: return Fixed(type, 8);
                case 0x3D: return Fixed(type, 8);
                case 0x7A: return Fixed(type, 4);
                case 0x3A: return Fixed(type, 4);
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
                    {
                        Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        if (type == 0x26) return len == 1 ? Byte() : len == 2 ? (short)UShort() : len == 4 ? (object)Int() : BitConverter.ToInt64(Take(8), 0);
                        if (type == 0x68) return Byte() != 0;
                        if (type == 0x24) return new Guid(Take(16));
                        if (type == 0x6D) return len == 4 ? (object)BitConverter.ToSingle(Take(4), 0) : BitConverter.ToDouble(Take(8), 0);
                        return Fixed(type == 0x6E ? (byte)(len == 8 ? 0x3C : 0x7A) : (byte)(len == 8 ? 0x3D : 0x3A), len);
                    }
                case 0x6A: case 0x6C:
                    {
                        Byte(); byte precision = Byte(), scale = Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        bool positive = Byte() == 1;
                        var data = new int[4];
                        var mag = Take(len - 1);
                        for (int i = 0; i < mag.Length; i++) data[i / 4] |= mag[i] << (8 * (i % 4));
                        return new SqlDecimal(precision, scale, positive, data).Value;
                    }
                case 0x28: case 0x29: case 0x2A: case 0x2B:
                    {
                        int scale = type == 0x28 ? 0 : Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        byte[] b = Take(len);
                        int timeLen = type == 0x28 ? 0 : type == 0x2B ? len - 5 : type == 0x2A ? len - 3 : len;
                        long units = LittleEndian(b, 0, timeLen);
                        var time = new TimeSpan(units * (long)Math.Pow(10, 7 - scale));
                        if (type == 0x29) return time;
                        DateTime date = Day1.AddDays(LittleEndian(b, timeLen, 3)) + time;
                        if (type == 0x2B) return new DateTimeOffset(date, TimeSpan.Zero).ToOffset(TimeSpan.FromMinutes((short)LittleEndian(b, len - 2, 2)));
                        return date;
                    }
                case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    {
                        int max = UShort();
                        bool text = type == 0xA7 || type == 0xAF || type == 0xE7 || type == 0xEF;
                        byte[] collation = text ? Take(5) : null;
                        byte[] data;
                        if (max == 0xFFFF) data = Plp();
                        else { int len = UShort(); data = len == 0xFFFF ? null : Take(len); }
                        return Decode(type, collation, data);
                    }
                case 0x22: case 0x23: case 0x63:
                    {
                        Int();
                        byte[] collation = type == 0x22 ? null : Take(5);
                        int len = Int();
                        return Decode(type, collation, len == -1 ? null : Take(len));
                    }
            }
            throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }

        object Fixed(byte type, int len)
        {
            byte[] b = Take(len);
            switch (type)
            {
                case 0x3C: return (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
                case 0x7A: return BitConverter.ToInt32(b, 0) / 10000m;
                case 0x3D: return Day1900.AddDays(BitConverter.ToInt32(b, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(b, 4) * (TimeSpan.TicksPerSecond / 300.0)));
                default: return Day1900.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
            }
        }

        byte[] Plp()
        {
            long total = BitConverter.ToInt64(m, at); at += 8;
            if (total == -1) return null;
            var ms = new MemoryStream();
            for (int len = Int(); len != 0; len = Int()) ms.Write(Take(len), 0, len);
            return ms.ToArray();
        }

        static object Decode(byte type, byte[] collation, byte[] data)
        {
            if (data == null) return null;
            if (collation == null) return data;
            if (type == 0xE7 || type == 0xEF || type == 0x63) return Encoding.Unicode.GetString(data);
            int lcid = collation[0] | (collation[1] << 8) | ((collation[2] & 0x0F) << 16);
            return Encoding.GetEncoding(lcid == 0x0804 ? 936 : lcid == 0x0404 ? 950 : 1252).GetString(data);
        }

        /// <summary>The text that PostgreSQL reads for a parameter sent with no type, so it takes the type its place needs.</summary>
        public static string ToText(object v)
        {
            switch (v)
            {
                case null: return null;
                case bool b: return b ? "1" : "0";
                case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
                case DateTimeOffset d: return d.ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", CultureInfo.InvariantCulture);
                case TimeSpan t: return t.ToString(@"hh\:mm\:ss\.ffffff", CultureInfo.InvariantCulture);
                case byte[] b: return "\\x" + Convert.ToHexString(b);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return v.ToString();
            }
        }
    }
}
