// Stand-in for Microsoft SQL Server (which cannot be had on these machines).
// It listens on 127.0.0.1 and speaks TDS 7.4 to System.Data.SqlClient: PRELOGIN (no encryption), LOGIN7,
// SQL batches, RPC (sp_executesql and stored procedures), transactions, errors. Every statement is rewritten
// from T-SQL (TSql.cs) and run on PostgreSQL through Npgsql; the login's database names the PostgreSQL database.
// Usage: SqlServerStandIn [port] [--pg "Host=...;Username=...;Password=..."]   (default port 1433;
// the PostgreSQL settings also come from the environment variable SQLSTANDIN_PG).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static string PgSettings = "Host=127.0.0.1;Port=5432;Username=pos;Password=pos;Pooling=false";
        static readonly object Lock = new object();
        static int nextSpid = 51;

        public static void Main(string[] args)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            int port = 1433;
            PgSettings = Environment.GetEnvironmentVariable("SQLSTANDIN_PG") ?? PgSettings;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--pg" && i + 1 < args.Length) PgSettings = args[++i];
                else port = int.Parse(args[i]);
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                var session = new Session(client, Interlocked.Increment(ref nextSpid));
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }

        /// <summary>Opens a PostgreSQL connection to the named database, and makes the T-SQL functions there if they are missing.</summary>
        public static NpgsqlConnection Open(string database)
        {
            var b = new NpgsqlConnectionStringBuilder(PgSettings);
            if (!string.IsNullOrEmpty(database)) b.Database = database;
            var conn = new NpgsqlConnection(b.ConnectionString);
            conn.Open();
            lock (Lock)
            {
                using (var check = new NpgsqlCommand("select to_regprocedure('tsql_convert_str(text,int)') is null", conn))
                    if ((bool)check.ExecuteScalar())
                    {
                        string file = Path.Combine(AppContext.BaseDirectory, "tsql.sql");
                        using (var cmd = new NpgsqlCommand(File.ReadAllText(file), conn)) cmd.ExecuteNonQuery();
                    }
            }
            return conn;
        }

        /// <summary>The tables and columns whose names were written in mixed case (quoted), by their lower case.
        /// A name spelled in more than one way is left out.</summary>
        public static Dictionary<string, string> Spellings(NpgsqlConnection conn)
        {
            var names = new Dictionary<string, string>();
            const string sql = @"with x as (select relname::text n from pg_class where relnamespace = 'public'::regnamespace and relkind in ('r', 'v', 'm', 'p')
                union select attname::text from pg_attribute a join pg_class c on c.oid = a.attrelid
                where c.relnamespace = 'public'::regnamespace and c.relkind in ('r', 'v', 'm', 'p') and a.attnum > 0 and not a.attisdropped)
                select min(n) from x group by lower(n) having count(*) = 1 and min(n) <> lower(min(n))";
            using (var cmd = new NpgsqlCommand(sql, conn))
            using (var r = cmd.ExecuteReader())
                while (r.Read()) names[r.GetString(0).ToLowerInvariant()] = r.GetString(0);
            return names;
        }
    }

    /// <summary>One client connection: reads TDS messages and answers them.</summary>
    public class Session
    {
        readonly TcpClient client;
        readonly Stream stream;
        readonly int spid;
        int packetSize = 4096;
        NpgsqlConnection pg;
        bool inTransaction;
        Dictionary<string, string> spellings;
        int resetFlags;
        string database;

        public Session(TcpClient client, int spid)
        {
            this.client = client;
            this.spid = spid;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type;
                    byte[] msg = ReadMessage(out type);
                    if (msg == null) break;
                    var o = new TdsOut();
                    if (resetFlags != 0 && inTransaction) { Exec("ROLLBACK"); inTransaction = false; }
                    switch (type)
                    {
                        case 0x12: PreLogin(o); break;
                        case 0x10: Login(msg, o); break;
                        case 0x01: Batch(msg, o); break;
                        case 0x03: Rpc(msg, o); break;
                        case 0x0E: TransactionRequest(msg, o); break;
                        case 0x06: o.Done(0xFD, 0x20, 0, 0); break;
                        default: throw new NotSupportedException("TDS message type " + type);
                    }
                    Send(o.ToArray());
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException) { }
            catch (Exception e) { Console.WriteLine("session " + spid + ": " + e); }
            finally
            {
                pg?.Dispose();
                client.Close();
            }
        }

        byte[] ReadMessage(out byte type)
        {
            type = 0;
            var ms = new MemoryStream();
            bool first = true;
            while (true)
            {
                byte[] h = ReadExact(8);
                if (h == null) return null;
                type = h[0];
                if (first) resetFlags = h[1] & 0x18;
                first = false;
                int len = (h[2] << 8) | h[3];
                byte[] body = ReadExact(len - 8);
                if (body == null) return null;
                ms.Write(body, 0, body.Length);
                if ((h[1] & 1) != 0) return ms.ToArray();
            }
        }

        byte[] ReadExact(int n)
        {
            var b = new byte[n];
            int got = 0;
            while (got < n)
            {
                int r = stream.Read(b, got, n - got);
                if (r <= 0) return null;
                got += r;
            }
            return b;
        }

        void Send(byte[] data)
        {
            int max = packetSize - 8, pos = 0;
            byte packetId = 1;
            do
            {
                int len = Math.Min(max, data.Length - pos);
                bool last = pos + len >= data.Length;
                var p = new byte[len + 8];
                p[0] = 0x04; p[1] = (byte)(last ? 1 : 0);
                p[2] = (byte)((len + 8) >> 8); p[3] = (byte)(len + 8);
                p[4] = (byte)(spid >> 8); p[5] = (byte)spid; p[6] = packetId++;
                Buffer.BlockCopy(data, pos, p, 8, len);
                stream.Write(p, 0, p.Length);
                pos += len;
            } while (pos < data.Length);
            stream.Flush();
        }

        // PRELOGIN answer: version 11.0, encryption not supported, no instance, no MARS.
        void PreLogin(TdsOut o)
        {
            byte[][] options = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                o.Byte((byte)i); o.Byte((byte)(offset >> 8)); o.Byte((byte)offset);
                o.Byte((byte)(options[i].Length >> 8)); o.Byte((byte)options[i].Length);
                offset += options[i].Length;
            }
            o.Byte(0xFF);
            foreach (var opt in options) o.Bytes(opt);
        }

        static string LoginString(byte[] m, int at)
        {
            int ib = BitConverter.ToUInt16(m, at), cch = BitConverter.ToUInt16(m, at + 2);
            return Encoding.Unicode.GetString(m, ib, cch * 2);
        }

        void Login(byte[] m, TdsOut o)
        {
            packetSize = Math.Max(512, BitConverter.ToInt32(m, 8));
            string user = LoginString(m, 40);
            database = LoginString(m, 68);
            try
            {
                pg = Program.Open(database);
                spellings = Program.Spellings(pg);
            }
            catch (Exception e)
            {
                o.Error(18456, "Login failed for user '" + user + "': " + e.Message, 14);
                o.Done(0xFD, 0x02, 0, 0);
                return;
            }
            o.EnvChange(1, TdsOut.BVarChar(pg.Database), TdsOut.BVarChar(""));
            o.EnvChange(7, TdsOut.BVarByte(TdsOut.Collation), TdsOut.BVarByte(new byte[0]));
            o.EnvChange(2, TdsOut.BVarChar("us_english"), TdsOut.BVarChar(""));
            var ack = new TdsOut();
            ack.Byte(1); ack.Bytes(new byte[] { 0x74, 0, 0, 4 });
            ack.Bytes(TdsOut.BVarChar("Microsoft SQL Server")); ack.Bytes(new byte[] { 11, 0, 0, 0 });
            o.Byte(0xAD); o.UShort(ack.Length); o.Bytes(ack.ToArray());
            o.EnvChange(4, TdsOut.BVarChar(packetSize.ToString()), TdsOut.BVarChar("4096"));
            o.Done(0xFD, 0, 0, 0);
        }

        static int SkipHeaders(byte[] m) => m.Length >= 4 ? BitConverter.ToInt32(m, 0) : 0;

        void Batch(byte[] m, TdsOut o)
        {
            int start = SkipHeaders(m);
            string sql = Encoding.Unicode.GetString(m, start, m.Length - start);
            Run(sql, new Dictionary<string, object>(), o, false);
        }

        void Rpc(byte[] m, TdsOut o)
        {
            var r = new TdsIn(m, SkipHeaders(m));
            int nameLen = r.UShort();
            string proc = nameLen == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "?") : r.Unicode(nameLen);
            r.UShort();
            var names = new List<string>();
            var values = new List<object>();
            while (r.More)
            {
                string name = r.Unicode(r.Byte());
                r.Byte();
                names.Add(name.TrimStart('@'));
                values.Add(r.Value());
            }
            proc = proc.Replace("[", "").Replace("]", "");
            if (proc.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase)) proc = proc.Substring(4);
            var ps = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            string sql;
            if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                sql = (string)values[0];
                for (int i = 2; i < values.Count; i++) ps[names[i]] = values[i];
            }
            else
            {
                var args = new List<string>();
                for (int i = 0; i < values.Count; i++) { ps[names[i]] = values[i]; args.Add(names[i] + " => @" + names[i]); }
                sql = "select * from " + proc + "(" + string.Join(", ", args) + ")";
            }
            Run(sql, ps, o, true, !proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase));
        }

        void TransactionRequest(byte[] m, TdsOut o)
        {
            int at = SkipHeaders(m);
            int request = BitConverter.ToUInt16(m, at);
            byte[] descriptor = BitConverter.GetBytes((long)spid);
            try
            {
                if (request == 5)
                {
                    Exec("BEGIN");
                    inTransaction = true;
                    o.EnvChange(8, TdsOut.BVarByte(descriptor), TdsOut.BVarByte(new byte[0]));
                }
                else if (request == 7 || request == 8)
                {
                    Exec(request == 7 ? "COMMIT" : "ROLLBACK");
                    inTransaction = false;
                    o.EnvChange((byte)(request == 7 ? 9 : 10), TdsOut.BVarByte(new byte[0]), TdsOut.BVarByte(descriptor));
                }
                o.Done(0xFD, 0, 0, 0);
            }
            catch (PostgresException e)
            {
                o.Error(50000, e.MessageText, 16);
                o.Done(0xFD, 0x02, 0, 0);
            }
        }

        /// <summary>After a failure before any result: reopens a broken PostgreSQL connection (the database
        /// was made anew), or reloads the names when a table or column was missing. True when it is worth a retry.</summary>
        bool Refresh(Exception e)
        {
            bool reopen = pg.FullState.HasFlag(System.Data.ConnectionState.Broken) || pg.State == System.Data.ConnectionState.Closed;
            if (reopen)
            {
                pg.Dispose();
                pg = Program.Open(database);
            }
            else if (!(e is PostgresException pe && (pe.SqlState == "42P01" || pe.SqlState == "42703"))) return false;
            var fresh = Program.Spellings(pg);
            bool changed = fresh.Count != spellings.Count || fresh.Any(kv => !spellings.TryGetValue(kv.Key, out string v) || v != kv.Value);
            spellings = fresh;
            return reopen || changed;
        }

        void Exec(string sql)
        {
            using (var cmd = new NpgsqlCommand(sql, pg)) cmd.ExecuteNonQuery();
        }

        /// <summary>Runs a T-SQL batch: every statement goes to PostgreSQL, its results go back as TDS tokens.</summary>
        void Run(string sql, Dictionary<string, object> ps, TdsOut o, bool rpc, bool isProc = false, bool retried = false)
        {
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            int mark = o.Length;
            try
            {
                var statements = isProc ? new List<TSql.Statement> { new TSql.Statement { Sql = sql, Kind = 0xC1 } } : TSql.Parse(sql, spellings);
                RunList(statements, ps, o, done);
            }
            catch (Exception e)
            {
                if (!retried && o.Length == mark && !inTransaction && Refresh(e))
                {
                    Run(sql, ps, o, rpc, isProc, true);
                    return;
                }
                string message = e is PostgresException pe ? pe.MessageText : e.Message;
                Console.WriteLine("error: " + message + "\n  in: " + sql);
                o.Error(e is PostgresException p2 && p2.SqlState == "23505" ? 2627 : 50000, message, 16);
                if (rpc) { o.Done(0xFE, 0x02, 0, 0); return; }
                o.Done(0xFD, 0x02, 0, 0);
                return;
            }
            if (rpc)
            {
                o.Byte(0x79); o.Int(0);
                o.Done(0xFE, 0, 0, 0);
            }
            else o.Done(0xFD, 0, 0, 0);
        }

        void RunList(List<TSql.Statement> list, Dictionary<string, object> ps, TdsOut o, byte done)
        {
            foreach (var s in list)
            {
                if (s.Sql == null && s.Condition == null) RunList(s.Then, ps, o, done);
                else if (s.Condition != null)
                {
                    object c = Query("select case when " + s.Condition + " then 1 else 0 end", ps, null, null);
                    RunList(Convert.ToInt32(c) == 1 ? s.Then : s.Else, ps, o, done);
                }
                else Query(s.Sql, ps, o, s, done);
            }
        }

        /// <summary>Runs one statement; with no output it returns the first value, else it writes the result and DONE.</summary>
        object Query(string sql, Dictionary<string, object> ps, TdsOut o, TSql.Statement s, byte done = 0xFD)
        {
            if (inTransaction) Exec("SAVEPOINT standin");
            try
            {
                using (var cmd = new NpgsqlCommand(sql, pg))
                {
                    // Fractional numbers go typed; every other value goes as text of no type, so that PostgreSQL reads it
                    // as the type its place needs, as SQL Server converts a parameter to the column's type.
                    foreach (var p in ps)
                        cmd.Parameters.Add(p.Value is decimal || p.Value is double || p.Value is float ? new NpgsqlParameter(p.Key, p.Value)
                            : new NpgsqlParameter(p.Key, NpgsqlTypes.NpgsqlDbType.Unknown) { Value = (object)TdsIn.ToText(p.Value) ?? DBNull.Value });
                    using (var r = cmd.ExecuteReader())
                    {
                        if (o == null) return r.Read() ? r.GetValue(0) : null;
                        long count;
                        bool voidResult = r.FieldCount == 1 && r.GetDataTypeName(0) == "void";
                        if (r.FieldCount > 0 && !voidResult)
                        {
                            var rows = new List<object[]>();
                            while (r.Read())
                            {
                                var row = new object[r.FieldCount];
                                r.GetValues(row);
                                rows.Add(row);
                            }
                            o.Result(r, rows, s.Names);
                            count = rows.Count;
                        }
                        else count = Math.Max(0, r.RecordsAffected);
                        o.Done(done, (ushort)(0x01 | 0x10), (ushort)s.Kind, count);
                    }
                }
                if (inTransaction) Exec("RELEASE SAVEPOINT standin");
                return null;
            }
            catch (PostgresException)
            {
                if (inTransaction) Exec("ROLLBACK TO SAVEPOINT standin");
                throw;
            }
        }
    }
}
