// Stand-in for Microsoft SQL Server (no SQL Server runs or is served here): the T-SQL side.
// Splits T-SQL text into tokens and statements, and translates statements into the SQLite dialect
// that does the real work (see Engine.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Turns T-SQL text into tokens, splits scripts at GO lines, and breaks token lists into
    /// statement objects. It then rewrites each statement's tokens as SQLite text. Lexer.Lex feeds
    /// Parser, which ends each statement at a semicolon or at a word that starts another statement.
    /// Translator.Rewrite then removes dbo prefixes, renames temporary tables and table variables,
    /// and swaps T-SQL forms for SQLite ones, before Text joins the tokens with spaces. SqlType
    /// reads declared types and gives the type SQLite stores them as.
    /// </summary>
    public enum TokKind { Word, Quoted, Var, Number, String, Op }

    public class Tok
    {
        public TokKind Kind;
        public string Text;

        public Tok(TokKind kind, string text) { Kind = kind; Text = text; }

        public bool Is(string word) => Kind == TokKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        public bool IsOp(string op) => Kind == TokKind.Op && Text == op;
        public bool IsName => Kind == TokKind.Word || Kind == TokKind.Quoted;
        public string Upper => Text.ToUpperInvariant();

        public string Sql()
        {
            switch (Kind)
            {
                case TokKind.Quoted: return "[" + Text.Replace("]", "]]") + "]";
                case TokKind.String: return "'" + Text.Replace("'", "''") + "'";
                case TokKind.Var: return Text.StartsWith("@@") ? "@__" + Text.Substring(2) : Text;
                default: return Text;
            }
        }

        public override string ToString() => Sql();
    }

    public static class Lexer
    {
        public static List<Tok> Lex(string s)
        {
            var list = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2;
                    continue;
                }
                // The N prefix is dropped, so N'x' and 'x' give the same String token, while SQL
                // Server types the first as nvarchar and the second as varchar.
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
                if (c == '\'')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (s[i] == '\'')
                        {
                            if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(s[i++]);
                    }
                    list.Add(new Tok(TokKind.String, sb.ToString()));
                    continue;
                }
                // Double-quoted text is always read as an identifier, which SQL Server does only
                // with QUOTED_IDENTIFIER ON; with it OFF, SQL Server reads such text as a string.
                if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var sb = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (s[i] == close)
                        {
                            if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(s[i++]);
                    }
                    list.Add(new Tok(TokKind.Quoted, sb.ToString()));
                    continue;
                }
                if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    int st = i + 2;
                    i = st;
                    while (i < n && Uri.IsHexDigit(s[i])) i++;
                    list.Add(new Tok(TokKind.Number, "X'" + s.Substring(st, i - st) + "'"));
                    continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    int st = i;
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+'))
                    {
                        i += 2;
                        while (i < n && char.IsDigit(s[i])) i++;
                    }
                    list.Add(new Tok(TokKind.Number, s.Substring(st, i - st)));
                    continue;
                }
                if (c == '@')
                {
                    int st = i;
                    i++;
                    if (i < n && s[i] == '@') i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$')) i++;
                    list.Add(new Tok(TokKind.Var, s.Substring(st, i - st)));
                    continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    int st = i;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$')) i++;
                    list.Add(new Tok(TokKind.Word, s.Substring(st, i - st)));
                    continue;
                }
                string two = i + 1 < n ? s.Substring(i, 2) : null;
                if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||")
                {
                    list.Add(new Tok(TokKind.Op, two));
                    i += 2;
                    continue;
                }
                list.Add(new Tok(TokKind.Op, c.ToString()));
                i++;
            }
            return list;
        }

        /// <summary>Splits a script at lines that hold only GO.</summary>
        public static IEnumerable<string> SplitGo(string script)
        {
            var sb = new StringBuilder();
            foreach (var line in script.Replace("\r\n", "\n").Split('\n'))
            {
                if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
                {
                    yield return sb.ToString();
                    sb.Clear();
                }
                else sb.Append(line).Append('\n');
            }
            if (sb.ToString().Trim().Length > 0) yield return sb.ToString();
        }
    }

    /// <summary>A T-SQL type: name and length (-1 for max), precision and scale.</summary>
    public class SqlType
    {
        public string Name;
        public int Length;
        public byte Precision, Scale;
        public string TableType;

        public SqlType(string name, int length = 0, byte precision = 0, byte scale = 0)
        {
            Name = name.ToLowerInvariant();
            Length = length;
            Precision = precision;
            Scale = scale;
        }

        public static readonly SqlType Int = new SqlType("int"), BigInt = new SqlType("bigint"), Float = new SqlType("float"),
            NVarChar = new SqlType("nvarchar", 4000), NVarCharMax = new SqlType("nvarchar", -1), Bit = new SqlType("bit"),
            VarBinaryMax = new SqlType("varbinary", -1), DateTime = new SqlType("datetime");

        public bool IsString => Name.Contains("char") || Name == "text" || Name == "ntext" || Name == "xml" || Name == "sysname";
        public bool IsBinary => Name.Contains("binary") || Name == "image" || Name == "timestamp" || Name == "rowversion";
        public bool IsDate => Name.Contains("date") || Name == "time";

        /// <summary>The type SQLite stores it as: decimals as REAL, so that whole values keep their fraction in arithmetic.</summary>
        public string Storage => Name == "decimal" || Name == "numeric" ? "REAL" : ToString();

        /// <summary>Reads a type at tokens[i], moving i past it.</summary>
        public static SqlType Parse(List<Tok> t, ref int i)
        {
            string name = t[i].Text;
            i++;
            while (i + 1 < t.Count && t[i].IsOp(".") && t[i + 1].IsName) { name = t[i + 1].Text; i += 2; }
            var type = new SqlType(name);
            if (type.Name == "sysname") type = new SqlType("nvarchar", 128);
            if (i < t.Count && t[i].IsOp("("))
            {
                i++;
                if (t[i].Is("max")) type.Length = -1;
                else
                {
                    int a = int.Parse(t[i].Text, CultureInfo.InvariantCulture);
                    type.Length = a;
                    type.Precision = (byte)a;
                }
                i++;
                if (t[i].IsOp(",")) { type.Scale = byte.Parse(t[i + 1].Text, CultureInfo.InvariantCulture); i += 2; }
                i++;
            }
            // Decimals with no precision get 18, and strings with no length get 1. SQL Server uses
            // 1 only in declarations and 30 in CAST and CONVERT, where this stub still gives 1.
            if (type.Name == "decimal" || type.Name == "numeric")
            {
                if (type.Precision == 0) type.Precision = 18;
            }
            else if (type.Length == 0 && type.IsString) type.Length = 1;
            return type;
        }

        public static SqlType Parse(string text)
        {
            int i = 0;
            return Parse(Lexer.Lex(text), ref i);
        }

        /// <summary>The type as SQLite takes it: max becomes the largest length.</summary>
        public override string ToString() =>
            Name + (Name == "decimal" || Name == "numeric" ? "(" + Precision + "," + Scale + ")" : Length != 0 ? "(" + (Length < 0 ? int.MaxValue : Length) + ")" : "");
    }

    public abstract class Stmt { }
    public class BlockStmt : Stmt { public List<Stmt> Body = new List<Stmt>(); }
    public class IfStmt : Stmt { public List<Tok> Cond; public Stmt Then, Else; }
    public class DeclareStmt : Stmt { public string Name; public SqlType Type; public List<Tok> Init; public List<Tok> TableDef; }
    public class SetVarStmt : Stmt { public string Name; public List<Tok> Expr; }
    public class SetOptionStmt : Stmt { public string Option; public string Value; }
    public class ReturnStmt : Stmt { public List<Tok> Expr; }
    public class ExecStmt : Stmt { public string ReturnVar; public string Proc; public List<ExecArg> Args = new List<ExecArg>(); }
    public class ExecArg { public string Name; public List<Tok> Expr; public bool Output; }
    public class SelectAssignStmt : Stmt { public List<KeyValuePair<string, List<Tok>>> Items; public List<Tok> Rest; }
    public class TranStmt : Stmt { public string Kind; }
    public class SqlStmt : Stmt { public List<Tok> Toks; }
    public class NoOpStmt : Stmt { }
    public class WaitStmt : Stmt { public List<Tok> Delay; }

    /// <summary>Parses a batch of tokens into statements.</summary>
    public class Parser
    {
        static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "SET", "IF", "ELSE", "BEGIN", "END", "RETURN", "EXEC",
            "EXECUTE", "WITH", "CREATE", "COMMIT", "ROLLBACK", "WAITFOR"
        };

        readonly List<Tok> t;
        int i;

        public Parser(List<Tok> tokens) { t = tokens; }

        public static List<Stmt> ParseBatch(string text) => new Parser(Lexer.Lex(text)).ParseAll();

        public List<Stmt> ParseAll()
        {
            var list = new List<Stmt>();
            while (true)
            {
                while (i < t.Count && t[i].IsOp(";")) i++;
                if (i >= t.Count) break;
                list.Add(ParseStatement());
            }
            return list;
        }

        Tok Peek(int k = 0) => i + k < t.Count ? t[i + k] : null;

        Stmt ParseStatement()
        {
            while (i < t.Count && t[i].IsOp(";")) i++;
            Tok a = Peek();
            if (a == null) return new NoOpStmt();
            if (a.Is("BEGIN"))
            {
                Tok b = Peek(1);
                if (b != null && (b.Is("TRAN") || b.Is("TRANSACTION"))) { i += 2; SkipName(); return new TranStmt { Kind = "BEGIN" }; }
                i++;
                return ParseBlock();
            }
            if (a.Is("COMMIT") || a.Is("ROLLBACK"))
            {
                i++;
                if (Peek() != null && (Peek().Is("TRAN") || Peek().Is("TRANSACTION") || Peek().Is("WORK"))) { i++; SkipName(); }
                return new TranStmt { Kind = a.Upper };
            }
            if (a.Is("IF"))
            {
                i++;
                var st = new IfStmt { Cond = Until(true) };
                st.Then = ParseStatement();
                while (Peek() != null && Peek().IsOp(";")) i++;
                if (Peek() != null && Peek().Is("ELSE")) { i++; st.Else = ParseStatement(); }
                return st;
            }
            if (a.Is("DECLARE")) return ParseDeclare();
            if (a.Is("SET"))
            {
                Tok b = Peek(1);
                if (b != null && b.Kind == TokKind.Var)
                {
                    i += 3;
                    return new SetVarStmt { Name = b.Text, Expr = Until(false) };
                }
                i++;
                var words = Until(false);
                return new SetOptionStmt { Option = string.Join(" ", words.Take(Math.Max(1, words.Count - 1)).Select(w => w.Text.ToUpperInvariant())), Value = words.Count > 1 ? words.Last().Text.ToUpperInvariant() : "" };
            }
            if (a.Is("RETURN")) { i++; return new ReturnStmt { Expr = Until(false) }; }
            if (a.Is("EXEC") || a.Is("EXECUTE")) return ParseExec();
            if (a.Is("WAITFOR")) { i += 2; return new WaitStmt { Delay = Until(false) }; }
            if (a.Is("CREATE"))
            {
                Tok b = Peek(1);
                if (b != null && (b.Is("PROCEDURE") || b.Is("PROC") || b.Is("VIEW") || b.Is("FUNCTION") || b.Is("TRIGGER")))
                {
                    var rest = t.GetRange(i, t.Count - i);
                    i = t.Count;
                    return new SqlStmt { Toks = rest };
                }
            }
            if (a.Is("SELECT"))
            {
                var items = TryParseSelectAssign();
                if (items != null) return items;
            }
            return new SqlStmt { Toks = Until(false, true) };
        }

        void SkipName()
        {
            if (Peek() != null && (Peek().IsName || Peek().Kind == TokKind.Var) && !Starters.Contains(Peek().Text)) i++;
        }

        BlockStmt ParseBlock()
        {
            var block = new BlockStmt();
            while (true)
            {
                while (i < t.Count && t[i].IsOp(";")) i++;
                if (i >= t.Count) return block;
                if (t[i].Is("END"))
                {
                    i++;
                    return block;
                }
                block.Body.Add(ParseStatement());
            }
        }

        Stmt ParseDeclare()
        {
            i++;
            var block = new BlockStmt();
            while (true)
            {
                var d = new DeclareStmt { Name = t[i].Text };
                i++;
                if (Peek().Is("AS")) i++;
                if (Peek().Is("TABLE"))
                {
                    i++;
                    d.TableDef = Group();
                }
                else
                {
                    d.Type = SqlType.Parse(t, ref i);
                    if (Peek() != null && Peek().IsOp("=")) { i++; d.Init = UntilComma(); }
                }
                block.Body.Add(d);
                if (Peek() != null && Peek().IsOp(",")) { i++; continue; }
                break;
            }
            return block.Body.Count == 1 ? block.Body[0] : block;
        }

        Stmt ParseExec()
        {
            i++;
            var st = new ExecStmt();
            if (Peek().Kind == TokKind.Var && Peek(1) != null && Peek(1).IsOp("=")) { st.ReturnVar = Peek().Text; i += 2; }
            while (Peek() != null && (Peek().IsName || Peek().IsOp(".")))
            {
                bool name = Peek().IsName;
                if (name) st.Proc = Peek().Text;
                i++;
                if (name && Peek() != null && Peek().IsName) break;
            }
            // EXEC followed by parentheses, which SQL Server runs as dynamic SQL, is consumed here
            // and its contents are not kept.
            if (Peek() != null && Peek().IsOp("(")) { Group(); return st; }
            var rest = Until(false);
            int k = 0;
            while (k < rest.Count)
            {
                var arg = new ExecArg { Expr = new List<Tok>() };
                if (rest[k].Kind == TokKind.Var && k + 1 < rest.Count && rest[k + 1].IsOp("=")) { arg.Name = rest[k].Text; k += 2; }
                int depth = 0;
                while (k < rest.Count && !(depth == 0 && rest[k].IsOp(",")))
                {
                    if (rest[k].IsOp("(")) depth++;
                    if (rest[k].IsOp(")")) depth--;
                    if (depth == 0 && (rest[k].Is("OUTPUT") || rest[k].Is("OUT"))) arg.Output = true;
                    else arg.Expr.Add(rest[k]);
                    k++;
                }
                k++;
                st.Args.Add(arg);
            }
            return st;
        }

        Stmt TryParseSelectAssign()
        {
            if (!(Peek(1) != null && Peek(1).Kind == TokKind.Var && Peek(2) != null && (Peek(2).IsOp("=") && !Peek(1).Text.StartsWith("@@")))) return null;
            var all = Until(false, true);
            var items = new List<KeyValuePair<string, List<Tok>>>();
            int k = 1;
            while (true)
            {
                string name = all[k].Text;
                k += 2;
                var expr = new List<Tok>();
                int depth = 0;
                while (k < all.Count && !(depth == 0 && (all[k].IsOp(",") || all[k].Is("FROM") || all[k].Is("WHERE"))))
                {
                    if (all[k].IsOp("(")) depth++;
                    if (all[k].IsOp(")")) depth--;
                    expr.Add(all[k++]);
                }
                items.Add(new KeyValuePair<string, List<Tok>>(name, expr));
                if (k < all.Count && all[k].IsOp(",")) { k++; continue; }
                break;
            }
            return new SelectAssignStmt { Items = items, Rest = all.GetRange(k, all.Count - k) };
        }

        List<Tok> Group()
        {
            int start = i, depth = 0;
            do
            {
                if (t[i].IsOp("(")) depth++;
                if (t[i].IsOp(")")) depth--;
                i++;
            } while (depth > 0 && i < t.Count);
            return t.GetRange(start, i - start);
        }

        List<Tok> UntilComma()
        {
            int start = i, depth = 0;
            while (i < t.Count)
            {
                if (t[i].IsOp("(")) depth++;
                else if (t[i].IsOp(")")) depth--;
                else if (depth == 0 && (t[i].IsOp(",") || t[i].IsOp(";") || (Starters.Contains(t[i].Text) && t[i].Kind == TokKind.Word && !t[i].Is("SELECT")))) break;
                i++;
            }
            return t.GetRange(start, i - start);
        }

        /// <summary>
        /// Takes tokens up to the end of the statement: a ';' or, at parenthesis depth 0, a word that
        /// starts another statement (with the exceptions where that word belongs to this one).
        /// </summary>
        List<Tok> Until(bool condition, bool sql = false)
        {
            int start = i, depth = 0, caseDepth = 0;
            string head = sql && i < t.Count ? t[i].Upper : null;
            bool insertBody = false, updateSet = false, withMain = false;
            if (head == "CREATE" && Peek(1) != null && Peek(1).Is("TABLE")) head = "CREATE TABLE";
            while (i < t.Count)
            {
                Tok k = t[i];
                if (k.IsOp("(")) { depth++; i++; continue; }
                if (k.IsOp(")")) { depth--; i++; continue; }
                if (k.Is("CASE")) caseDepth++;
                if (depth == 0 && k.IsOp(";")) break;
                if (k.Is("END") && caseDepth > 0) { caseDepth--; i++; continue; }
                if (depth == 0 && caseDepth == 0 && i > start && k.Kind == TokKind.Word && Starters.Contains(k.Text))
                {
                    Tok prev = t[i - 1];
                    bool cont = false;
                    switch (k.Upper)
                    {
                        case "SELECT":
                            cont = prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT")
                                || (head == "INSERT" && !insertBody) || (head == "WITH" && !withMain);
                            if (head == "INSERT") insertBody = true;
                            if (head == "WITH") withMain = true;
                            break;
                        case "INSERT":
                        case "UPDATE":
                        case "DELETE":
                            cont = head == "WITH" && !withMain;
                            withMain = true;
                            if (cont) head = k.Upper;
                            break;
                        case "SET":
                            cont = head == "UPDATE" && !updateSet;
                            updateSet = true;
                            break;
                        case "EXEC":
                        case "EXECUTE":
                            cont = head == "INSERT" && !insertBody;
                            break;
                    }
                    if (!cont) break;
                }
                if (head == "INSERT" && depth == 0 && (k.Is("VALUES") || k.Is("DEFAULT"))) insertBody = true;
                i++;
            }
            return t.GetRange(start, i - start);
        }
    }

    /// <summary>Translates a T-SQL statement's tokens into SQLite text.</summary>
    public static class Translator
    {
        public static string ToSqlite(List<Tok> toks, Func<string, string> tableVar)
        {
            return Text(Rewrite(toks, tableVar));
        }

        /// <summary>The SQLite text of rewritten tokens; CAST(x AS decimal(p,s)) casts to the decimals' storage.</summary>
        public static string Text(List<Tok> t)
        {
            var parts = new List<string>();
            for (int i = 0; i < t.Count; i++)
            {
                if (i > 0 && t[i - 1].Is("AS") && (t[i].Is("decimal") || t[i].Is("numeric")))
                {
                    // decimal(p,s) in a CAST becomes REAL, a floating type, so results can round
                    // where SQL Server's exact decimal would not.
                    parts.Add(SqlType.Parse(t, ref i).Storage);
                    i--;
                }
                else parts.Add(t[i].Sql());
            }
            return string.Join(" ", parts);
        }

        public static List<Tok> Rewrite(List<Tok> input, Func<string, string> tableVar)
        {
            var t = new List<Tok>(input);
            // Schema and database prefixes: [db].[dbo].[x], dbo.x, ..x
            for (int i = 0; i < t.Count; i++)
            {
                // Only a dbo prefix is removed, along with an optional database part before it;
                // any other schema prefix stays in the text.
                if (t[i].IsName && t[i].Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < t.Count && t[i + 1].IsOp("."))
                {
                    int s = i;
                    if (i >= 2 && t[i - 1].IsOp(".") && t[i - 2].IsName) s = i - 2;
                    t.RemoveRange(s, i + 2 - s);
                    i = s - 1;
                }
                else if (t[i].IsOp(".") && i + 1 < t.Count && t[i + 1].IsOp(".") && (i == 0 || !t[i - 1].IsName))
                {
                    t.RemoveRange(i, 2);
                    i--;
                }
            }
            for (int i = 0; i < t.Count; i++)
            {
                Tok k = t[i];
                if (k.Kind == TokKind.Word && k.Text.StartsWith("#"))
                {
                    // Both #x and ##x become tmp_x, since every leading # is trimmed, whereas SQL
                    // Server keeps local and global temporary tables apart.
                    t[i] = new Tok(TokKind.Quoted, "tmp_" + k.Text.TrimStart('#'));
                    continue;
                }
                if (k.Kind == TokKind.Var && tableVar != null)
                {
                    string name = tableVar(k.Text);
                    if (name != null) { t[i] = new Tok(TokKind.Quoted, name); continue; }
                }
                if (k.Kind != TokKind.Word) continue;
                bool call = i + 1 < t.Count && t[i + 1].IsOp("(");
                switch (k.Upper)
                {
                    // Only a TOP directly after SELECT or DISTINCT is moved into a LIMIT. TOP in
                    // INSERT, UPDATE or DELETE stays as written, and a following PERCENT or WITH
                    // TIES is left in the tokens rather than applied.
                    case "TOP":
                        if (i > 0 && (t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT")))
                        {
                            var limit = new List<Tok>();
                            int j = i + 1;
                            if (t[j].IsOp("("))
                            {
                                int d = 0;
                                do { if (t[j].IsOp("(")) d++; if (t[j].IsOp(")")) d--; limit.Add(t[j]); j++; } while (d > 0);
                            }
                            else limit.Add(t[j++]);
                            t.RemoveRange(i, j - i);
                            int end = EndOfQuery(t, i);
                            t.Insert(end, new Tok(TokKind.Word, "LIMIT"));
                            t.InsertRange(end + 1, limit);
                            i--;
                        }
                        break;
                    case "CONVERT":
                        if (call)
                        {
                            // CONVERT(type, expr[, style]) -> CAST(expr AS type)
                            int j = i + 2;
                            var type = SqlType.Parse(t, ref j);
                            int d = 0, exprStart = j + 1, exprEnd = exprStart;
                            for (exprEnd = exprStart; exprEnd < t.Count; exprEnd++)
                            {
                                if (t[exprEnd].IsOp("(")) d++;
                                else if (t[exprEnd].IsOp(")")) { if (d == 0) break; d--; }
                                else if (d == 0 && t[exprEnd].IsOp(",")) break;
                            }
                            int close = exprEnd;
                            d = 0;
                            while (!(t[close].IsOp(")") && d == 0)) { if (t[close].IsOp("(")) d++; if (t[close].IsOp(")")) d--; close++; }
                            var expr = t.GetRange(exprStart, exprEnd - exprStart);
                            var repl = new List<Tok> { new Tok(TokKind.Word, "CAST"), new Tok(TokKind.Op, "(") };
                            repl.AddRange(expr);
                            repl.Add(new Tok(TokKind.Word, "AS"));
                            repl.AddRange(Lexer.Lex(type.ToString()));
                            repl.Add(new Tok(TokKind.Op, ")"));
                            // The optional style argument is removed along with the call, so
                            // CONVERT with a date or number style gives plain CAST output instead
                            // of SQL Server's styled format.
                            t.RemoveRange(i, close - i + 1);
                            t.InsertRange(i, repl);
                        }
                        break;
                    case "ISNULL":
                        if (call) t[i] = new Tok(TokKind.Word, "IFNULL");
                        break;
                    case "SCOPE_IDENTITY":
                        // SCOPE_IDENTITY() and @@IDENTITY both become last_insert_rowid(), the
                        // rowid of the connection's latest insert. In SQL Server, SCOPE_IDENTITY
                        // is limited to the current scope, so the two differ there when triggers
                        // insert rows.
                        if (call) t[i] = new Tok(TokKind.Word, "last_insert_rowid");
                        break;
                }
            }
            for (int i = 0; i < t.Count; i++)
            {
                // The + operator becomes || only next to a string literal. Between two string
                // columns or variables it stays +, which SQLite evaluates as numeric addition,
                // while SQL Server concatenates.
                if (t[i].IsOp("+") && i > 0 && i + 1 < t.Count && (t[i - 1].Kind == TokKind.String || t[i + 1].Kind == TokKind.String)) t[i] = new Tok(TokKind.Op, "||");
                if (t[i].Kind == TokKind.Var)
                {
                    string up = t[i].Text.ToUpperInvariant();
                    if (up == "@@IDENTITY") t[i] = new Tok(TokKind.Word, "last_insert_rowid()");
                }
            }
            return t;
        }

        /// <summary>Index where the query that has a token at index i ends (closing parenthesis or end).</summary>
        static int EndOfQuery(List<Tok> t, int i)
        {
            int d = 0;
            for (int j = i; j < t.Count; j++)
            {
                if (t[j].IsOp("(")) d++;
                else if (t[j].IsOp(")")) { if (d == 0) return j; d--; }
                else if (d == 0 && (t[j].IsOp(";") || t[j].Is("UNION") || t[j].Is("EXCEPT") || t[j].Is("INTERSECT"))) return j;
            }
            return t.Count;
        }

        /// <summary>
        /// Types that the outermost select list names for its expressions: CAST(x AS type) AS alias,
        /// COUNT(...) and variables.
        /// </summary>
        public static Dictionary<string, SqlType> SelectListTypes(List<Tok> t, Func<string, SqlType> varType)
        {
            var map = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
            int i = 0;
            while (i < t.Count && !t[i].Is("SELECT"))
            {
                if (t[i].IsOp("(")) { int d = 0; do { if (t[i].IsOp("(")) d++; if (t[i].IsOp(")")) d--; i++; } while (d > 0); continue; }
                i++;
            }
            if (i >= t.Count) return map;
            i++;
            if (i < t.Count && (t[i].Is("DISTINCT") || t[i].Is("ALL"))) i++;
            int itemNo = 0;
            while (i < t.Count)
            {
                int start = i, depth = 0;
                while (i < t.Count && !(depth == 0 && (t[i].IsOp(",") || t[i].Is("FROM") || t[i].Is("WHERE") || t[i].Is("UNION") || t[i].Is("ORDER") || t[i].Is("LIMIT") || t[i].IsOp(";"))))
                {
                    if (t[i].IsOp("(")) depth++;
                    if (t[i].IsOp(")")) depth--;
                    i++;
                }
                var item = t.GetRange(start, i - start);
                if (item.Count > 0 && item[item.Count - 1].IsOp("*")) break;
                string alias = null;
                int exprLen = item.Count;
                if (item.Count >= 2 && item[item.Count - 1].IsName && (item[item.Count - 2].Is("AS") || item[item.Count - 2].IsOp(")") || item[item.Count - 2].Kind == TokKind.Var || item[item.Count - 2].Kind == TokKind.Number || item[item.Count - 2].Kind == TokKind.String))
                {
                    alias = item[item.Count - 1].Text;
                    exprLen = item[item.Count - 2].Is("AS") ? item.Count - 2 : item.Count - 1;
                }
                else if (item.Count >= 3 && item[1].IsOp("=") && item[0].IsName)
                {
                    alias = item[0].Text;
                    item = item.GetRange(2, item.Count - 2);
                    exprLen = item.Count;
                }
                SqlType type = null;
                if (exprLen > 0)
                {
                    var e = item.GetRange(0, exprLen);
                    if (e.Count > 2 && e[0].IsOp("(") && e[e.Count - 1].IsOp(")")) e = e.GetRange(1, e.Count - 2);
                    if (e.Count > 3 && e[0].Is("CAST") && e[e.Count - 1].IsOp(")"))
                    {
                        int d = 0, k = 1;
                        for (; k < e.Count; k++)
                        {
                            if (e[k].IsOp("(")) d++;
                            else if (e[k].IsOp(")")) { d--; if (d == 0) break; }
                            else if (d == 1 && e[k].Is("AS")) break;
                        }
                        if (k < e.Count && e[k].Is("AS")) { int p = k + 1; type = SqlType.Parse(e, ref p); }
                    }
                    else if (e.Count > 1 && e[0].Is("COUNT")) type = SqlType.Int;
                    else if (e.Count == 3 && e[0].Is("GETDATE")) type = SqlType.DateTime;
                    else if (e.Count == 1 && e[0].Kind == TokKind.Var && varType != null) type = varType(e[0].Text);
                    else if (e.Count >= 4 && (e[0].Is("SUM") || e[0].Is("MIN") || e[0].Is("MAX") || e[0].Is("AVG")) && e[1].IsOp("(") && e[e.Count - 2].IsName && e[e.Count - 1].IsOp(")"))
                        map["agg#" + itemNo] = new SqlType(e[e.Count - 2].Text);
                    else if (e.Count == 1 && e[0].Kind == TokKind.String) type = SqlType.NVarChar;
                }
                if (type != null) map["#" + itemNo] = type;
                if (alias == null && !(exprLen > 0 && item[exprLen - 1].IsName && (exprLen == 1 || item[exprLen - 2].IsOp(".")))) map["unnamed#" + itemNo] = null;
                if (type != null && alias != null) map[alias] = type;
                itemNo++;
                if (i < t.Count && t[i].IsOp(",")) { i++; continue; }
                break;
            }
            return map;
        }
    }
}
