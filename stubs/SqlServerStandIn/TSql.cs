// Part of the SQL Server stand-in (see Program.cs): turns the T-SQL that the project sends into PostgreSQL.
// It splits a batch into statements (with or without ';'), keeps IF [NOT] EXISTS .. BEGIN .. END .. ELSE as
// statements that the stand-in runs itself, and rewrites what no PostgreSQL function can carry: [x], dbo.,
// WITH(NOLOCK), TOP n, N'..', CONVERT(type, x, style), the types of CAST, DELETE without FROM, @@spid and the
// date part of DATEADD/DATEDIFF. ISNULL, GETDATE, LEN, CHARINDEX, string + and the like are in tsql.sql.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    public static class TSql
    {
        public class Statement
        {
            public string Sql;                       // a statement for PostgreSQL, or
            public string Condition;                 // IF condition .. Then .. Else, or
            public List<Statement> Then, Else;       // (Sql and Condition null) a BEGIN .. END block
            public int Kind;                         // TDS CurCmd: 0xC1 select, 0xC3 insert, 0xC4 delete, 0xC5 update
            public Dictionary<string, string> Names; // result column names as the text spells them
        }

        class Tok
        {
            public bool Word, Str, Bracket;
            public string Text;
            public Tok(string text, bool word = false) { Text = text; Word = word; }
            public bool Is(params string[] words) => Word && words.Any(w => w.Equals(Text, StringComparison.OrdinalIgnoreCase));
            public override string ToString() => Text;
        }

        static readonly string[] Starters = { "SELECT", "INSERT", "UPDATE", "DELETE", "IF", "ELSE", "BEGIN", "END", "DECLARE", "SET", "EXEC", "EXECUTE", "RETURN", "PRINT", "TRUNCATE", "WHILE", "WITH" };
        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "SELECT", "FROM", "WHERE", "AND", "OR",
            "NOT", "IN", "IS", "NULL", "AS", "ON", "JOIN", "INNER", "LEFT", "RIGHT", "OUTER", "FULL", "CROSS", "GROUP", "BY", "ORDER", "ASC", "DESC",
            "HAVING", "UNION", "ALL", "DISTINCT", "CASE", "WHEN", "THEN", "ELSE", "END", "INSERT", "INTO", "VALUES", "UPDATE", "SET", "DELETE",
            "BETWEEN", "LIKE", "EXISTS", "OVER", "PARTITION", "CAST", "WITH", "IF", "BEGIN", "LIMIT" };
        static readonly string[] Hints = { "NOLOCK", "READPAST", "ROWLOCK", "UPDLOCK", "READUNCOMMITTED", "HOLDLOCK", "PAGLOCK", "TABLOCK" };

        [ThreadStatic] static Dictionary<string, string> spellings;

        /// <summary>The batch as statements. spellings: the database's mixed-case names by their lower case, quoted wherever the text names them.</summary>
        public static List<Statement> Parse(string sql, Dictionary<string, string> names)
        {
            spellings = names;
            var toks = Rewrite(Lex(sql));
            int pos = 0;
            var list = ParseList(toks, ref pos, false);
            if (pos < toks.Count) throw new FormatException("unexpected '" + toks[pos] + "'");
            return list;
        }

        static List<Tok> Lex(string s)
        {
            var toks = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
                int start = i;
                if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
                {
                    if (c != '\'') { i++; start++; }
                    i++;
                    while (i < n && !(s[i] == '\'' && (i + 1 >= n || s[i + 1] != '\''))) i += s[i] == '\'' ? 2 : 1;
                    i++;
                    toks.Add(new Tok(s.Substring(start, Math.Min(i, n) - start)) { Str = true });
                }
                else if (c == '[')
                {
                    int e = s.IndexOf(']', i);
                    string name = s.Substring(i + 1, e - i - 1);
                    i = e + 1;
                    toks.Add(Name(name));
                }
                else if (c == '"')
                {
                    int e = s.IndexOf('"', i + 1);
                    i = e + 1;
                    toks.Add(new Tok(s.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#' || c == '@')
                {
                    i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
                    toks.Add(new Tok(s.Substring(start, i - start), c != '@'));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    toks.Add(new Tok(s.Substring(start, i - start)));
                }
                else
                {
                    string two = i + 1 < n ? s.Substring(i, 2) : "";
                    bool pair = two == ">=" || two == "<=" || two == "<>" || two == "!=" || two == "::" || two == "||" || two == "=>";
                    i += pair ? 2 : 1;
                    toks.Add(new Tok(s.Substring(start, i - start)));
                }
            }
            return toks;
        }

        /// <summary>A name written as [name] or 'name': plain when it can be, else quoted.</summary>
        static Tok Name(string name)
        {
            bool plain = name.Length > 0 && name.All(ch => char.IsLetterOrDigit(ch) || ch == '_') && !char.IsDigit(name[0]);
            return plain ? new Tok(name, true) { Bracket = true } : new Tok("\"" + name + "\"");
        }

        static bool At(List<Tok> t, int i, string text) => i < t.Count && (t[i].Word ? t[i].Is(text) : t[i].Text == text);

        /// <summary>Rewrites that do not depend on statement bounds.</summary>
        static List<Tok> Rewrite(List<Tok> t)
        {
            var o = new List<Tok>();
            for (int i = 0; i < t.Count; i++)
            {
                Tok k = t[i];
                if (k.Is("dbo") && At(t, i + 1, ".")) { i++; continue; }
                if (k.Text == "(" && i + 2 < t.Count && t[i + 1].Is(Hints) && At(t, i + 2, ")"))
                {
                    if (o.Count > 0 && o[o.Count - 1].Is("WITH")) o.RemoveAt(o.Count - 1);
                    i += 2;
                    continue;
                }
                if (k.Text.StartsWith("@@"))
                {
                    string v = k.Text.ToLowerInvariant();
                    o.Add(new Tok(v == "@@spid" ? "pg_backend_pid()" : v == "@@identity" ? "scope_identity()" : throw new NotSupportedException(k.Text)));
                    continue;
                }
                if (k.Is("DATEADD", "DATEDIFF", "DATEPART", "DATENAME") && At(t, i + 1, "(") && i + 2 < t.Count && t[i + 2].Word)
                {
                    o.Add(k); o.Add(t[i + 1]); o.Add(new Tok("'" + t[i + 2].Text.ToLowerInvariant() + "'") { Str = true });
                    i += 2;
                    continue;
                }
                if (k.Is("CONVERT") && At(t, i + 1, "("))
                {
                    var args = Args(t, i + 1, out int close);
                    string type = MapType(args[0]) ?? throw new NotSupportedException("CONVERT to " + string.Concat(args[0]));
                    var expr = Rewrite(args[1]);
                    if (type.StartsWith("varchar") || type.StartsWith("char") || type == "text")
                    {
                        int p = type.IndexOf('(');
                        if (p > 0) { o.Add(new Tok("left")); o.Add(new Tok("(")); }
                        o.Add(new Tok("tsql_convert_str")); o.Add(new Tok("("));
                        o.AddRange(expr); o.Add(new Tok(","));
                        if (args.Count > 2) o.AddRange(args[2]); else o.Add(new Tok("NULL"));
                        o.Add(new Tok(")"));
                        if (p > 0) { o.Add(new Tok(",")); o.Add(new Tok(type.Substring(p + 1).TrimEnd(')'))); o.Add(new Tok(")")); }
                    }
                    else
                    {
                        o.Add(new Tok("CAST")); o.Add(new Tok("("));
                        o.AddRange(expr);
                        o.Add(new Tok("AS")); o.Add(new Tok(type)); o.Add(new Tok(")"));
                    }
                    i = close;
                    continue;
                }
                if (k.Is("AS") && i + 1 < t.Count && t[i + 1].Str)
                {
                    string alias = t[i + 1].Text.Trim('\'');
                    o.Add(k);
                    o.Add(Name(alias));
                    i++;
                    continue;
                }
                if (k.Is("AS") && i + 1 < t.Count && t[i + 1].Word)
                {
                    int after = i + 2;
                    if (At(t, after, "(")) { Args(t, after, out int shut); after = shut + 1; }
                    string mapped = At(t, after, ")") ? MapType(t.GetRange(i + 1, after - i - 1)) : null;
                    if (mapped != null && mapped != string.Concat(t.GetRange(i + 1, after - i - 1)).ToLowerInvariant())
                    {
                        o.Add(k); o.Add(new Tok(mapped));
                        i = after - 1;
                        continue;
                    }
                }
                o.Add(k);
            }
            return o;
        }

        /// <summary>The arguments of the call whose '(' is at open, split at its own commas.</summary>
        static List<List<Tok>> Args(List<Tok> t, int open, out int close)
        {
            var args = new List<List<Tok>> { new List<Tok>() };
            int depth = 0;
            for (close = open + 1; close < t.Count; close++)
            {
                string x = t[close].Text;
                if (x == "(") depth++;
                else if (x == ")") { if (depth == 0) return args; depth--; }
                else if (x == "," && depth == 0) { args.Add(new List<Tok>()); continue; }
                args[args.Count - 1].Add(t[close]);
            }
            throw new FormatException("unclosed '('");
        }

        static string MapType(List<Tok> type)
        {
            string name = type[0].Text.ToLowerInvariant();
            string size = string.Concat(type.Skip(1).Select(x => x.Text));
            if (size.Equals("(max)", StringComparison.OrdinalIgnoreCase)) return name.EndsWith("binary") ? "bytea" : "text";
            switch (name)
            {
                case "nvarchar": case "varchar": return "varchar" + size;
                case "nchar": case "char": return "char" + size;
                case "ntext": case "text": return "text";
                case "datetime": case "datetime2": return "timestamp";
                case "smalldatetime": return "timestamp(0)";
                case "date": case "time": case "int": case "bigint": case "smallint": case "real": return name;
                case "decimal": case "numeric": return name + size;
                case "tinyint": case "bit": return "smallint";
                case "money": return "numeric(19,4)";
                case "float": return "float8";
                case "uniqueidentifier": return "uuid";
                case "varbinary": case "binary": case "image": return "bytea";
            }
            return null;
        }

        static List<Statement> ParseList(List<Tok> t, ref int pos, bool untilEnd)
        {
            var list = new List<Statement>();
            while (pos < t.Count)
            {
                if (t[pos].Text == ";") { pos++; continue; }
                if (t[pos].Is("END")) { if (untilEnd) pos++; return list; }
                if (t[pos].Is("ELSE")) return list;
                list.Add(ParseOne(t, ref pos));
            }
            return list;
        }

        static Statement ParseOne(List<Tok> t, ref int pos)
        {
            if (t[pos].Is("BEGIN") && !At(t, pos + 1, "TRAN") && !At(t, pos + 1, "TRANSACTION"))
            {
                pos++;
                return new Statement { Then = ParseList(t, ref pos, true) };
            }
            if (t[pos].Is("IF"))
            {
                pos++;
                var cond = Take(t, ref pos, true);
                var s = new Statement { Condition = Render(cond, out _), Then = new List<Statement> { ParseOne(t, ref pos) }, Else = new List<Statement>() };
                while (At(t, pos, ";")) pos++;
                if (At(t, pos, "ELSE")) { pos++; s.Else.Add(ParseOne(t, ref pos)); }
                return s;
            }
            var toks = Take(t, ref pos, false);
            var st = new Statement { Sql = Render(toks, out var names), Names = names };
            st.Kind = toks[0].Is("INSERT") ? 0xC3 : toks[0].Is("DELETE") ? 0xC4 : toks[0].Is("UPDATE") ? 0xC5 : 0xC1;
            return st;
        }

        /// <summary>The tokens of one statement (or of an IF condition) up to the start of the next.</summary>
        static List<Tok> Take(List<Tok> t, ref int pos, bool condition)
        {
            var s = new List<Tok>();
            int depth = 0, cases = 0;
            bool select = false, set = false;
            for (; pos < t.Count; pos++)
            {
                Tok k = t[pos];
                if (k.Text == "(") depth++;
                else if (k.Text == ")") depth--;
                else if (k.Is("CASE")) cases++;
                else if (k.Is("END") && cases > 0) { cases--; s.Add(k); continue; }
                if (depth == 0 && cases == 0 && (s.Count > 0 || condition))
                {
                    if (k.Text == ";") break;
                    if (k.Word && k.Is(Starters))
                    {
                        Tok prev = s.Count > 0 ? s[s.Count - 1] : null;
                        bool goesOn = condition ? false
                            : k.Is("SELECT") ? (prev != null && prev.Is("UNION", "ALL", "EXCEPT", "INTERSECT")) || (!select && s[0].Is("INSERT", "WITH"))
                            : k.Is("SET") ? !set && s[0].Is("UPDATE")
                            : k.Is("WITH");
                        if (!goesOn) break;
                    }
                    if (k.Is("SELECT", "VALUES")) select = true;
                    if (k.Is("SET")) set = true;
                }
                s.Add(k);
            }
            if (s.Count == 0) throw new FormatException("empty statement");
            return s;
        }

        /// <summary>Writes the tokens as PostgreSQL text: TOP n becomes LIMIT n, DELETE gets its FROM.</summary>
        static string Render(List<Tok> t, out Dictionary<string, string> names)
        {
            names = new Dictionary<string, string>();
            var sb = new StringBuilder();
            var limits = new Dictionary<int, string>();
            int depth = 0;
            for (int i = 0; i < t.Count; i++)
            {
                Tok k = t[i];
                if (k.Is("TOP") && i > 0 && t[i - 1].Is("SELECT", "DISTINCT"))
                {
                    bool paren = At(t, i + 1, "(");
                    limits[depth] = t[i + (paren ? 2 : 1)].Text;
                    i += paren ? 3 : 1;
                    continue;
                }
                if (k.Text == ")" && limits.TryGetValue(depth, out string lim)) { sb.Append(" LIMIT ").Append(lim); limits.Remove(depth); }
                if (k.Text == "(") depth++;
                if (k.Text == ")") depth--;
                if (k.Word && !k.Str)
                {
                    string key = k.Text.ToLowerInvariant();
                    if (!names.ContainsKey(key) || (i > 0 && t[i - 1].Is("AS"))) names[key] = k.Text;
                }
                string text = k.Text;
                if (k.Word && (k.Bracket || !Keywords.Contains(k.Text)) && (!At(t, i + 1, "(") || (i > 0 && t[i - 1].Is("INTO"))) && spellings != null && spellings.TryGetValue(text.ToLowerInvariant(), out string spelled)) text = "\"" + spelled + "\"";
                if (sb.Length > 0 && k.Text != "." && !(i > 0 && t[i - 1].Text == ".")) sb.Append(' ');
                sb.Append(text);
                if (i == 0 && k.Is("DELETE") && !At(t, 1, "FROM")) sb.Append(" FROM");
            }
            if (limits.TryGetValue(0, out string last)) sb.Append(" LIMIT ").Append(last);
            return sb.ToString();
        }
    }
}
