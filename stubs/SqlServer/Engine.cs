// Stand-in for Microsoft SQL Server (no SQL Server runs or is served here): the engine side.
// Each database is a SQLite file (Mono.Data.Sqlite); this file keeps the T-SQL catalog (tables with
// their declared types, table types, procedures), runs T-SQL statements and procedure bodies, and
// types every result column as SQL Server would.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public class Column
    {
        public string Name;
        public SqlType Type;
        public bool Nullable = true, Identity, Key;
        public string BaseTable, BaseColumn;
        public List<Tok> Default;
    }

    public class ResultSet
    {
        public List<Column> Columns = new List<Column>();
        public List<object[]> Rows = new List<object[]>();
        public bool Browse;
    }

    public class RowCount
    {
        public byte Cmd;
        public long Count;
    }

    public class ProcParam
    {
        public string Name;
        public SqlType Type;
        public List<Tok> Default;
        public bool Output;
    }

    public class ProcDef
    {
        public string Name;
        public List<ProcParam> Params = new List<ProcParam>();
        public List<Stmt> Body;
    }

    public class SqlError : Exception
    {
        public int Number;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }

    public class Variable
    {
        public SqlType Type;
        public object Value = DBNull.Value;
        public bool Output;
    }

    class ReturnSignal : Exception { public int Status; }

    public class Frame
    {
        public Dictionary<string, Variable> Vars = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> TableVars = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public long RowCount;
    }

    /// <summary>One database: a SQLite file and the T-SQL catalog of its objects.</summary>
    public class Database
    {
        public readonly string Name, File;
        public readonly Dictionary<string, List<Column>> Tables = new Dictionary<string, List<Column>>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, List<Column>> TableTypes = new Dictionary<string, List<Column>>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, ProcDef> Procs = new Dictionary<string, ProcDef>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> Synonyms = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public bool HasForeignKeys;

        public string Resolve(string name)
        {
            string target;
            return Synonyms.TryGetValue(name, out target) ? target : name;
        }

        public Database(string name, string file)
        {
            Name = name;
            File = file;
        }

        public SqliteConnection Connect()
        {
            // WAL: readers and a writer do not block each other.
            var c = new SqliteConnection("Data Source=" + File + ";Default Timeout=30;Journal Mode=Wal");
            c.Open();
            return c;
        }
    }

    /// <summary>The databases of one server, created from the scripts folder at start.</summary>
    public class Catalog
    {
        readonly string dataDir;
        readonly Dictionary<string, Database> dbs = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);

        public Catalog(string dataDir)
        {
            this.dataDir = dataDir;
            Directory.CreateDirectory(dataDir);
            Functions.Register();
        }

        public Database Get(string name)
        {
            if (string.IsNullOrEmpty(name)) name = "master";
            lock (dbs)
            {
                Database db;
                if (!dbs.TryGetValue(name, out db))
                {
                    string file = Path.Combine(dataDir, name + ".db");
                    // Any file left from an earlier run is deleted when a database is first asked
                    // for, so each database starts empty every run, unlike SQL Server, which keeps
                    // its data across restarts.
                    foreach (var f in new[] { file, file + "-wal", file + "-shm" }) if (System.IO.File.Exists(f)) System.IO.File.Delete(f);
                    db = new Database(name, file);
                    dbs[name] = db;
                }
                return db;
            }
        }

        /// <summary>Runs every NAME.sql of the folder as the batches (split at GO) of database NAME.</summary>
        public void LoadScripts(string dir)
        {
            if (dir == null || !Directory.Exists(dir)) return;
            foreach (var file in Directory.GetFiles(dir, "*.sql").OrderBy(f => f))
            {
                var db = Get(Path.GetFileNameWithoutExtension(file).Split('.')[0]);
                using (var session = new Executor(db))
                {
                    foreach (var batch in Lexer.SplitGo(System.IO.File.ReadAllText(file)))
                    {
                        try { session.RunBatch(batch, new Frame()); }
                        catch (SqlError e) { throw new Exception(Path.GetFileName(file) + ": " + e.Message + "\n" + batch, e); }
                    }
                }
                Console.WriteLine("loaded " + Path.GetFileName(file) + " into " + db.Name);
            }
        }
    }

    /// <summary>Runs T-SQL on one connection of one database and collects what it gives back.</summary>
    public class Executor : IDisposable
    {
        public Database Db;
        public SqliteConnection Conn;
        public List<object> Output = new List<object>();
        public bool FmtOnly, Browse;
        public int TranCount;
        int tempNo;

        public Executor(Database db)
        {
            Db = db;
            Conn = db.Connect();
        }

        public void Dispose()
        {
            Conn.Dispose();
        }

        public void Reset()
        {
            if (TranCount > 0) Sql("ROLLBACK");
            TranCount = 0;
            FmtOnly = false;
            Browse = false;
        }

        public void RunBatch(string text, Frame frame)
        {
            try { RunAll(Parser.ParseBatch(text), frame); }
            catch (ReturnSignal) { }
        }

        void RunAll(List<Stmt> list, Frame f)
        {
            foreach (var s in list) Run(s, f);
        }

        void Run(Stmt s, Frame f)
        {
            switch (s)
            {
                case BlockStmt b: RunAll(b.Body, f); break;
                case IfStmt c:
                    if (Truth(c.Cond, f)) Run(c.Then, f);
                    else if (c.Else != null) Run(c.Else, f);
                    break;
                case DeclareStmt d:
                    if (d.TableDef != null)
                    {
                        // A table variable becomes a SQLite temp table named tv_N_name and lives
                        // as long as the connection, unlike SQL Server, which drops it at the end
                        // of its batch or procedure.
                        string name = "tv_" + (++tempNo) + "_" + d.Name.TrimStart('@');
                        CreateTempTable(name, ParseColumns(d.TableDef.GetRange(1, d.TableDef.Count - 2)));
                        f.TableVars[d.Name] = name;
                        break;
                    }
                    var v = new Variable { Type = d.Type };
                    f.Vars[d.Name] = v;
                    if (d.Init != null) v.Value = Values.To(Scalar(d.Init, f), d.Type);
                    break;
                case SetVarStmt sv:
                    {
                        var target = Var(f, sv.Name);
                        target.Value = Values.To(Scalar(sv.Expr, f), target.Type);
                        break;
                    }
                case SetOptionStmt so:
                    if (so.Option == "FMTONLY") FmtOnly = so.Value == "ON";
                    if (so.Option == "NO_BROWSETABLE") Browse = so.Value == "ON";
                    break;
                case ReturnStmt r:
                    throw new ReturnSignal { Status = r.Expr.Count == 0 ? 0 : Convert.ToInt32(Scalar(r.Expr, f)) };
                case ExecStmt e: Exec(e, f); break;
                case SelectAssignStmt sa:
                    {
                        var toks = new List<Tok> { new Tok(TokKind.Word, "SELECT") };
                        for (int k = 0; k < sa.Items.Count; k++)
                        {
                            if (k > 0) toks.Add(new Tok(TokKind.Op, ","));
                            toks.AddRange(sa.Items[k].Value);
                        }
                        toks.AddRange(sa.Rest);
                        var rs = Query(toks, f);
                        f.RowCount = rs.Rows.Count;
                        if (rs.Rows.Count > 0)
                        {
                            var row = rs.Rows[rs.Rows.Count - 1];
                            for (int k = 0; k < sa.Items.Count; k++)
                            {
                                var target = Var(f, sa.Items[k].Key);
                                target.Value = Values.To(row[k], target.Type);
                            }
                        }
                        break;
                    }
                case TranStmt tr:
                    // A COMMIT with no open transaction is ignored here, unlike SQL Server, which
                    // raises error 3902.
                    if (tr.Kind == "BEGIN") { if (TranCount++ == 0) Sql("BEGIN IMMEDIATE"); }
                    else if (tr.Kind == "COMMIT") { if (TranCount > 0 && --TranCount == 0) Sql("COMMIT"); }
                    else { if (TranCount > 0) Sql("ROLLBACK"); TranCount = 0; }
                    break;
                case SqlStmt q: RunSql(q.Toks, f); break;
                case WaitStmt w: System.Threading.Thread.Sleep(TimeSpan.Parse(Convert.ToString(Scalar(w.Delay, f), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); break;
            }
        }

        static Variable Var(Frame f, string name)
        {
            Variable v;
            if (!f.Vars.TryGetValue(name, out v)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
            return v;
        }

        static List<List<Tok>> SplitArgs(List<Tok> t)
        {
            var list = new List<List<Tok>>();
            var cur = new List<Tok>();
            int d = 0;
            foreach (var k in t)
            {
                if (k.IsOp("(")) d++;
                if (k.IsOp(")")) d--;
                if (d == 0 && k.IsOp(",")) { list.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(k);
            }
            if (cur.Count > 0) list.Add(cur);
            return list;
        }

        bool Truth(List<Tok> cond, Frame f)
        {
            var toks = new List<Tok> { new Tok(TokKind.Word, "SELECT"), new Tok(TokKind.Word, "CASE"), new Tok(TokKind.Word, "WHEN") };
            toks.AddRange(cond);
            toks.AddRange(Lexer.Lex("THEN 1 ELSE 0 END"));
            return Convert.ToInt64(Scalar(toks, f, false)) == 1;
        }

        object Scalar(List<Tok> expr, Frame f, bool wrap = true)
        {
            var toks = expr;
            if (wrap)
            {
                toks = new List<Tok> { new Tok(TokKind.Word, "SELECT") };
                toks.AddRange(expr);
            }
            var rs = Query(toks, f);
            return rs.Rows.Count == 0 ? DBNull.Value : rs.Rows[0][0];
        }

        void Sql(string text)
        {
            using (var cmd = Conn.CreateCommand())
            {
                cmd.CommandText = text;
                cmd.ExecuteNonQuery();
            }
        }

        void RunSql(List<Tok> t, Frame f)
        {
            Tok head = t[0];
            if (head.Is("CREATE")) { Ddl(t, f); return; }
            t = Prepare(t, f);
            string verb = head.Upper;
            if (verb == "WITH")
            {
                int d = 0;
                foreach (var k in t)
                {
                    if (k.IsOp("(")) d++;
                    else if (k.IsOp(")")) d--;
                    else if (d == 0 && (k.Is("SELECT") || k.Is("INSERT") || k.Is("UPDATE") || k.Is("DELETE"))) { verb = k.Upper; break; }
                }
            }
            if (verb == "SELECT")
            {
                var rs = Query(t, f);
                f.RowCount = rs.Rows.Count;
                // Under SET FMTONLY ON, the query still runs and only its rows are dropped, unlike
                // SQL Server, which returns the column metadata without executing the query.
                if (FmtOnly) rs.Rows.Clear();
                rs.Browse = Browse;
                Output.Add(rs);
                Output.Add(new RowCount { Cmd = 0xC1, Count = rs.Rows.Count });
                return;
            }
            if (FmtOnly && (verb == "INSERT" || verb == "UPDATE" || verb == "DELETE")) return;
            string text = Translator.ToSqlite(t, n => Lookup(f.TableVars, n));
            using (var cmd = Command(text, t, f))
            {
                int n;
                bool guard = Db.HasForeignKeys, own = guard && TranCount == 0, done = false;
                if (guard) Sql(own ? "BEGIN IMMEDIATE" : "SAVEPOINT fk");
                try
                {
                    try { n = cmd.ExecuteNonQuery(); }
                    catch (SqliteException e) { throw Translate(e); }
                    string violation = guard ? ForeignKeyViolation(verb) : null;
                    if (violation != null) throw new SqlError(547, violation);
                    if (guard) Sql(own ? "COMMIT" : "RELEASE fk");
                    done = true;
                }
                finally
                {
                    if (guard && !done) Sql(own ? "ROLLBACK" : "ROLLBACK TO fk; RELEASE fk");
                }
                f.RowCount = n;
                byte code = verb == "INSERT" ? (byte)0xC3 : verb == "DELETE" ? (byte)0xC4 : verb == "UPDATE" ? (byte)0xC5 : (byte)0;
                if (code != 0) Output.Add(new RowCount { Cmd = code, Count = n });
            }
        }

        /// <summary>
        /// Resolves synonyms, and turns each @xml.nodes('path') AS a(c) into a table of the selected
        /// elements, whose a.c.value('xpath', 'type') reads a value of each.
        /// </summary>
        List<Tok> Prepare(List<Tok> input, Frame f)
        {
            var t = new List<Tok>(input);
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].IsName && (i == 0 || !t[i - 1].IsOp(".")) && Db.Synonyms.ContainsKey(t[i].Text))
                    t[i] = new Tok(TokKind.Quoted, Db.Resolve(t[i].Text));
                if (t[i].Kind == TokKind.Var && i + 7 < t.Count && t[i + 1].IsOp(".") && t[i + 2].Is("nodes") && t[i + 3].IsOp("("))
                {
                    string path = t[i + 4].Text;
                    int j = i + 6;
                    if (t[j].Is("AS")) j++;
                    string alias = t[j].Text, col = t[j + 2].Text;
                    string table = "xn_" + (++tempNo);
                    Sql("CREATE TEMP TABLE [" + table + "] (node TEXT)");
                    Db.Tables[table] = new List<Column> { new Column { Name = "node", Type = SqlType.NVarCharMax } };
                    object xml = Var(f, t[i].Text).Value;
                    if (!(xml is DBNull))
                        foreach (var e in System.Xml.XPath.Extensions.XPathSelectElements(System.Xml.Linq.XDocument.Parse((string)xml), path))
                            using (var cmd = Conn.CreateCommand())
                            {
                                cmd.CommandText = "INSERT INTO [" + table + "] VALUES (@n)";
                                cmd.Parameters.Add(new SqliteParameter("@n", e.ToString()));
                                cmd.ExecuteNonQuery();
                            }
                    t.RemoveRange(i, j + 4 - i);
                    t.InsertRange(i, new[] { new Tok(TokKind.Quoted, table), new Tok(TokKind.Word, "AS"), new Tok(TokKind.Word, alias) });
                    for (int k = 0; k + 9 < t.Count; k++)
                    {
                        if (t[k].Is(alias) && t[k + 1].IsOp(".") && t[k + 2].Is(col) && t[k + 3].IsOp(".") && t[k + 4].Is("value") && t[k + 5].IsOp("("))
                        {
                            var repl = Lexer.Lex("CAST(XMLVALUE(" + alias + ".node, '" + t[k + 6].Text.Replace("'", "''") + "') AS " + t[k + 8].Text + ")");
                            t.RemoveRange(k, 10);
                            t.InsertRange(k, repl);
                        }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// SQL Server's error 547 when the statement left a row without its parent (or a parent without a row its
        /// children need); the caller then undoes the statement.
        /// </summary>
        string ForeignKeyViolation(string verb)
        {
            string child = null, parent = null, from = null, to = null;
            using (var cmd = Conn.CreateCommand())
            {
                cmd.CommandText = "PRAGMA foreign_key_check";
                using (var r = cmd.ExecuteReader())
                    if (r.Read()) { child = r.GetString(0); parent = r.GetString(2); from = Convert.ToString(r.GetValue(3)); }
            }
            if (child == null) return null;
            using (var cmd = Conn.CreateCommand())
            {
                cmd.CommandText = "PRAGMA foreign_key_list([" + child + "])";
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) if (Convert.ToString(r.GetValue(0)) == from) { from = r.GetString(3); to = r.GetString(4); break; }
            }
            // The constraint name is built as FK_child_parent, and only the first violation found
            // is reported, unlike SQL Server, whose message names the constraint as it was
            // declared.
            return verb == "DELETE"
                ? "The DELETE statement conflicted with the REFERENCE constraint \"FK_" + child + "_" + parent + "\". The conflict occurred in database \"" + Db.Name + "\", table \"dbo." + child + "\", column '" + from + "'."
                : "The " + verb + " statement conflicted with the FOREIGN KEY constraint \"FK_" + child + "_" + parent + "\". The conflict occurred in database \"" + Db.Name + "\", table \"dbo." + parent + "\", column '" + to + "'.";
        }

        static string Lookup(Dictionary<string, string> map, string key)
        {
            string v;
            return map.TryGetValue(key, out v) ? v : null;
        }

        public static SqlError Translate(SqliteException e)
        {
            string m = e.Message.Replace("SQLite error\r\n", "").Replace("SQLite error\n", "").Trim();
            // Every SQLite UNIQUE failure becomes 2627, including one on a unique index, where SQL
            // Server gives 2601, and the message text is SQLite's rather than SQL Server's. Other
            // SQLite errors become 50000.
            if (m.Contains("UNIQUE constraint failed")) return new SqlError(2627, "Violation of PRIMARY KEY or UNIQUE constraint: " + m);
            if (m.Contains("NOT NULL constraint failed")) return new SqlError(515, "Cannot insert the value NULL: " + m);
            return new SqlError(50000, m);
        }

        SqliteCommand Command(string sql, List<Tok> toks, Frame f)
        {
            var cmd = Conn.CreateCommand();
            cmd.CommandText = sql;
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (var k in toks)
            {
                if (k.Kind != TokKind.Var || f.TableVars.ContainsKey(k.Text)) continue;
                string name = k.Sql();
                if (!seen.Add(name)) continue;
                object value;
                if (k.Text.StartsWith("@@"))
                {
                    string up = k.Text.ToUpperInvariant();
                    // Only @@ROWCOUNT and @@TRANCOUNT have values. Any other @@ name, such as
                    // @@IDENTITY or @@ERROR, gives NULL, unlike SQL Server.
                    value = up == "@@ROWCOUNT" ? f.RowCount : up == "@@TRANCOUNT" ? (object)TranCount : (object)DBNull.Value;
                }
                else value = Var(f, k.Text).Value;
                cmd.Parameters.Add(new SqliteParameter(name, Values.ToSqlite(value)));
            }
            return cmd;
        }

        /// <summary>Runs a query and types its columns from the catalog, the select list or the values.</summary>
        public ResultSet Query(List<Tok> t, Frame f)
        {
            t = Prepare(t, f);
            var rewritten = Translator.Rewrite(t, n => Lookup(f.TableVars, n));
            string sql = Translator.Text(rewritten);
            var declared = Translator.SelectListTypes(rewritten, n => { Variable v; return f.Vars.TryGetValue(n, out v) ? v.Type : null; });
            var rs = new ResultSet();
            using (var cmd = Command(sql, t, f))
            {
                SqliteDataReader r;
                try { r = cmd.ExecuteReader(); }
                catch (SqliteException e) { throw Translate(e); }
                using (r)
                {
                    DataTable schema = null;
                    try { schema = r.GetSchemaTable(); } catch (Exception) { }
                    var raw = new List<object[]>();
                    try
                    {
                        while (r.Read())
                        {
                            var row = new object[r.FieldCount];
                            for (int i = 0; i < row.Length; i++) row[i] = RawValue(r, i);
                            raw.Add(row);
                        }
                    }
                    catch (SqliteException e) { throw Translate(e); }
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        var col = new Column { Name = declared.ContainsKey("unnamed#" + i) ? "" : r.GetName(i) };
                        string bt = null, bc = null;
                        if (schema != null && i < schema.Rows.Count)
                        {
                            bt = schema.Rows[i]["BaseTableName"] as string;
                            bc = schema.Rows[i]["BaseColumnName"] as string;
                        }
                        List<Column> table;
                        Column def = null;
                        if (!string.IsNullOrEmpty(bt) && Db.Tables.TryGetValue(bt, out table))
                            def = table.FirstOrDefault(c => string.Equals(c.Name, bc, StringComparison.OrdinalIgnoreCase));
                        SqlType type;
                        if (def != null)
                        {
                            type = def.Type;
                            // A base column is reported as nullable whenever any returned row
                            // holds NULL in it, even if the column is declared NOT NULL. This is
                            // how the outer side of a join is covered.
                            col.Nullable = def.Nullable || raw.Any(x => x[i] is DBNull); // the outer side of a join
                            col.Identity = def.Identity;
                            col.Key = def.Key;
                            col.BaseTable = bt;
                            col.BaseColumn = def.Name;
                        }
                        else if (declared.TryGetValue("agg#" + i, out type) && (type = AggregateType(rewritten, type.Name)) != null) { }
                        else if (declared.TryGetValue("#" + i, out type) || (col.Name != "" && declared.TryGetValue(col.Name, out type) && type != null)) { }
                        else
                        {
                            string decl = r.GetDataTypeName(i);
                            type = !string.IsNullOrEmpty(decl) && !decl.Equals("INTEGER", StringComparison.OrdinalIgnoreCase) ? SqlType.Parse(decl) : Values.Infer(raw.Select(x => x[i]));
                        }
                        col.Type = type;
                        rs.Columns.Add(col);
                    }
                    foreach (var row in raw)
                    {
                        for (int i = 0; i < row.Length; i++) row[i] = Values.To(row[i], rs.Columns[i].Type);
                        rs.Rows.Add(row);
                    }
                }
            }
            return rs;
        }

        /// <summary>SUM, MIN, MAX and AVG of a column have the type of that column in the tables the query names.</summary>
        SqlType AggregateType(List<Tok> t, string column)
        {
            for (int k = 1; k < t.Count; k++)
            {
                List<Column> cols;
                if (t[k].IsName && (t[k - 1].Is("FROM") || t[k - 1].Is("JOIN")) && Db.Tables.TryGetValue(t[k].Text, out cols))
                {
                    var c = cols.FirstOrDefault(x => string.Equals(x.Name, column, StringComparison.OrdinalIgnoreCase));
                    if (c != null) return c.Type.Name == "decimal" || c.Type.Name == "numeric" ? new SqlType(c.Type.Name, 0, 38, c.Type.Scale) : c.Type;
                }
            }
            return null;
        }

        static object RawValue(SqliteDataReader r, int i)
        {
            if (r.IsDBNull(i)) return DBNull.Value;
            try { return r.GetValue(i); }
            catch (Exception) { return r.GetString(i); }
        }

        void CreateTempTable(string name, List<Column> cols)
        {
            // COLLATE NOCASE folds only ASCII letters, so accented and other non-ASCII letters
            // compare case-sensitively, unlike SQL_Latin1_General_CP1_CI_AS.
            Sql("CREATE TEMP TABLE [" + name + "] (" + string.Join(", ", cols.Select(c => "[" + c.Name + "] " + c.Type.Storage + (c.Type.IsString || c.Type.Name == "uniqueidentifier" ? " COLLATE NOCASE" : ""))) + ")");
            Db.Tables[name] = cols;
        }

        public string LoadTable(string typeName, DataTable rows)
        {
            List<Column> cols;
            if (!Db.TableTypes.TryGetValue(typeName, out cols)) throw new SqlError(2715, "Column, parameter, or variable: cannot find data type " + typeName + ".");
            string name = "tvp_" + (++tempNo);
            CreateTempTable(name, cols);
            foreach (DataRow row in rows.Rows)
            {
                using (var cmd = Conn.CreateCommand())
                {
                    cmd.CommandText = "INSERT INTO [" + name + "] VALUES (" + string.Join(", ", cols.Select((c, k) => "@c" + k)) + ")";
                    for (int k = 0; k < cols.Count; k++) cmd.Parameters.Add(new SqliteParameter("@c" + k, Values.ToSqlite(row[k])));
                    cmd.ExecuteNonQuery();
                }
            }
            return name;
        }

        #region Procedures
        public int Call(ProcDef p, List<KeyValuePair<string, object>> args, Dictionary<string, object> outputs)
        {
            var f = new Frame();
            for (int k = 0; k < p.Params.Count; k++)
            {
                var pp = p.Params[k];
                var v = new Variable { Type = pp.Type, Output = pp.Output };
                int idx = args.FindIndex(a => string.Equals(a.Key, pp.Name, StringComparison.OrdinalIgnoreCase));
                if (idx < 0 && k < args.Count && args[k].Key == null) idx = k;
                object value;
                if (idx >= 0) value = args[idx].Value;
                else if (pp.Default != null) value = Scalar(pp.Default, new Frame());
                else throw new SqlError(201, "Procedure or function '" + p.Name + "' expects parameter '" + pp.Name + "', which was not supplied.");
                if (value is DataTable dt)
                {
                    f.TableVars[pp.Name] = LoadTable(pp.Type.TableType, dt);
                    continue;
                }
                v.Value = Values.To(value, pp.Type);
                f.Vars[pp.Name] = v;
            }
            int status = 0;
            try { RunAll(p.Body, f); }
            catch (ReturnSignal r) { status = r.Status; }
            foreach (var pp in p.Params.Where(x => x.Output)) outputs[pp.Name] = f.Vars[pp.Name].Value;
            return status;
        }

        void Exec(ExecStmt e, Frame f)
        {
            ProcDef p;
            if (e.Proc.Equals("sp_tablecollations_100", StringComparison.OrdinalIgnoreCase))
            {
                Output.Add(TableCollations(Convert.ToString(Scalar(e.Args[0].Expr, f))));
                return;
            }
            if (!Db.Procs.TryGetValue(e.Proc, out p)) throw new SqlError(2812, "Could not find stored procedure '" + e.Proc + "'.");
            var args = new List<KeyValuePair<string, object>>();
            foreach (var a in e.Args)
            {
                object val = a.Expr.Count == 1 && a.Expr[0].Kind == TokKind.Var && f.TableVars.ContainsKey(a.Expr[0].Text)
                    ? (object)null : a.Expr.Count == 1 && a.Expr[0].Is("DEFAULT") ? null : Scalar(a.Expr, f);
                args.Add(new KeyValuePair<string, object>(a.Name, val));
            }
            var outs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            int status = Call(p, args, outs);
            for (int k = 0; k < e.Args.Count; k++)
            {
                var a = e.Args[k];
                if (!a.Output) continue;
                string pname = a.Name ?? p.Params[k].Name;
                var target = Var(f, a.Expr[0].Text);
                target.Value = Values.To(outs[pname], target.Type);
            }
            if (e.ReturnVar != null) Var(f, e.ReturnVar).Value = status;
        }

        public ResultSet TableCollations(string table)
        {
            List<Column> cols;
            var rs = new ResultSet();
            rs.Columns.Add(new Column { Name = "colid", Type = SqlType.Int });
            rs.Columns.Add(new Column { Name = "name", Type = new SqlType("nvarchar", 128) });
            rs.Columns.Add(new Column { Name = "tds_collation_100", Type = new SqlType("binary", 5) });
            // Every string column reports the same collation, whatever its declaration says.
            rs.Columns.Add(new Column { Name = "collation_name", Type = new SqlType("nvarchar", 128) });
            table = Db.Resolve(table.Split('.').Last().Trim('[', ']'));
            if (Db.Tables.TryGetValue(table, out cols))
            {
                for (int k = 0; k < cols.Count; k++)
                    rs.Rows.Add(new object[] { k + 1, cols[k].Name, cols[k].Type.IsString ? (object)Tds.Collation : DBNull.Value,
                        cols[k].Type.IsString ? (object)"SQL_Latin1_General_CP1_CI_AS" : DBNull.Value });
            }
            return rs;
        }
        #endregion

        #region DDL
        void Ddl(List<Tok> t, Frame f)
        {
            int i = 1;
            bool unique = false;
            while (t[i].Is("UNIQUE") || t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED"))
            {
                if (t[i].Is("UNIQUE")) unique = true;
                i++;
            }
            string what = t[i].Upper;
            i++;
            switch (what)
            {
                case "TABLE":
                    {
                        string name = NameAt(t, ref i);
                        var group = GroupAt(t, i);
                        var columns = ParseColumns(group, out List<string> keys, out List<string> uniques);
                        foreach (var c in columns) if (keys.Contains(c.Name, StringComparer.OrdinalIgnoreCase)) c.Key = true;
                        // IDENTITY numbering exists only when the identity column is the table's
                        // sole key, through SQLite's INTEGER PRIMARY KEY AUTOINCREMENT. Any other
                        // identity column is stored as a plain column that gets no automatic
                        // values.
                        bool rowid = columns.Count(c => c.Key) == 1 && columns.Any(c => c.Key && c.Identity);
                        var parts = columns.Select(c => ColumnSql(c, rowid)).ToList();
                        if (!rowid && keys.Count > 0) parts.Add("PRIMARY KEY (" + string.Join(", ", keys.Select(k => "[" + k + "]")) + ")");
                        parts.AddRange(uniques);
                        bool temp = name.StartsWith("#");
                        if (temp) name = "tmp_" + name.TrimStart('#');
                        Sql("CREATE " + (temp ? "TEMP " : "") + "TABLE [" + name + "] (" + string.Join(", ", parts) + ")");
                        Db.Tables[name] = columns;
                        return;
                    }
                case "TYPE":
                    {
                        string name = NameAt(t, ref i);
                        i += 2; // AS TABLE
                        Db.TableTypes[name] = ParseColumns(GroupAt(t, i));
                        return;
                    }
                case "VIEW":
                    {
                        string name = NameAt(t, ref i);
                        string cols = "";
                        if (t[i].IsOp("(")) { var g = GroupAt(t, i); cols = "(" + string.Join(" ", g.Select(x => x.Sql())) + ")"; i += g.Count + 2; }
                        while (!t[i].Is("AS")) i++;
                        var body = t.GetRange(i + 1, t.Count - i - 1);
                        Sql("CREATE VIEW [" + name + "] " + cols + " AS " + Translator.ToSqlite(body, null));
                        return;
                    }
                case "PROCEDURE":
                case "PROC":
                    {
                        var p = new ProcDef { Name = NameAt(t, ref i) };
                        if (t[i].IsOp("(")) i++;
                        while (t[i].Kind == TokKind.Var)
                        {
                            var pp = new ProcParam { Name = t[i].Text };
                            i++;
                            if (t[i].Is("AS")) i++;
                            string typeName = t[i].Text;
                            pp.Type = SqlType.Parse(t, ref i);
                            if (Db.TableTypes.ContainsKey(pp.Type.Name)) pp.Type.TableType = pp.Type.Name;
                            if (t[i].IsOp("=")) { i++; pp.Default = new List<Tok>(); while (!t[i].IsOp(",") && !t[i].IsOp(")") && !t[i].Is("AS") && !t[i].Is("OUTPUT") && !t[i].Is("OUT") && !t[i].Is("READONLY")) pp.Default.Add(t[i++]); }
                            while (t[i].Is("OUTPUT") || t[i].Is("OUT") || t[i].Is("READONLY")) { if (!t[i].Is("READONLY")) pp.Output = true; i++; }
                            p.Params.Add(pp);
                            if (t[i].IsOp(",")) i++;
                        }
                        if (t[i].IsOp(")")) i++;
                        while (!t[i].Is("AS")) i++;
                        p.Body = new Parser(t.GetRange(i + 1, t.Count - i - 1)).ParseAll();
                        Db.Procs[p.Name] = p;
                        return;
                    }
                case "SYNONYM":
                    {
                        string name = NameAt(t, ref i);
                        i++; // FOR
                        Db.Synonyms[name] = NameAt(t, ref i);
                        return;
                    }
                case "INDEX":
                    {
                        string name = NameAt(t, ref i);
                        i++; // ON
                        string table = NameAt(t, ref i);
                        var cols = GroupAt(t, i).Where(x => x.IsName && !x.Is("ASC") && !x.Is("DESC")).Select(x => "[" + x.Text + "]");
                        // IF NOT EXISTS makes a second CREATE INDEX with the same name do nothing,
                        // unlike SQL Server, which raises an error.
                        Sql("CREATE " + (unique ? "UNIQUE " : "") + "INDEX IF NOT EXISTS [" + name + "] ON [" + table + "] (" + string.Join(", ", cols) + ")");
                        return;
                    }
            }
            // CREATE forms other than TABLE, TYPE, VIEW, PROCEDURE, SYNONYM and INDEX (functions
            // and triggers, for example) are refused with error 50000.
            throw new SqlError(50000, "The stand-in does not take " + string.Join(" ", t.Take(3)));
        }

        static string NameAt(List<Tok> t, ref int i)
        {
            string name = t[i].Text;
            i++;
            while (i + 1 < t.Count && t[i].IsOp(".") && t[i + 1].IsName) { name = t[i + 1].Text; i += 2; }
            return name;
        }

        static List<Tok> GroupAt(List<Tok> t, int i)
        {
            int d = 0, s = i;
            do { if (t[i].IsOp("(")) d++; if (t[i].IsOp(")")) d--; i++; } while (d > 0);
            return t.GetRange(s + 1, i - s - 2);
        }

        static string ColumnSql(Column c, bool rowid)
        {
            if (rowid && c.Key) return "[" + c.Name + "] INTEGER PRIMARY KEY AUTOINCREMENT";
            string sql = "[" + c.Name + "] " + c.Type.Storage + (c.Type.IsString || c.Type.Name == "uniqueidentifier" ? " COLLATE NOCASE" : "");
            if (!c.Nullable) sql += " NOT NULL";
            if (c.Default != null) sql += " DEFAULT (" + Translator.ToSqlite(c.Default, null) + ")";
            return sql;
        }

        List<Column> ParseColumns(List<Tok> t) => ParseColumns(t, out _, out _);

        /// <summary>"REFERENCES parent (column)" from the parent's name at t[i].</summary>
        string References(List<Tok> t, int i)
        {
            string parent = NameAt(t, ref i);
            Db.HasForeignKeys = true;
            return "REFERENCES [" + parent + "] (" + string.Join(", ", GroupAt(t, i).Where(x => x.IsName).Select(x => "[" + x.Text + "]")) + ")";
        }

        List<Column> ParseColumns(List<Tok> t, out List<string> keys, out List<string> uniques)
        {
            keys = new List<string>();
            uniques = new List<string>();
            var cols = new List<Column>();
            foreach (var item in SplitArgs(t))
            {
                int i = 0;
                if (item[0].Is("CONSTRAINT")) i = 2;
                if (item[i].Is("PRIMARY") || item[i].Is("UNIQUE"))
                {
                    bool pk = item[i].Is("PRIMARY");
                    while (!item[i].IsOp("(")) i++;
                    var names = GroupAt(item, i).Where(x => x.IsName && !x.Is("ASC") && !x.Is("DESC")).Select(x => x.Text).ToList();
                    if (pk) keys.AddRange(names);
                    else uniques.Add("UNIQUE (" + string.Join(", ", names.Select(n => "[" + n + "]")) + ")");
                    continue;
                }
                if (item[i].Is("FOREIGN"))
                {
                    var from = GroupAt(item, i + 2);
                    int r = i + 2 + from.Count + 2;
                    uniques.Add("FOREIGN KEY (" + string.Join(", ", from.Where(x => x.IsName).Select(x => "[" + x.Text + "]")) + ") " + References(item, r + 1));
                    continue;
                }
                // CHECK constraints and inline INDEX clauses are dropped, so CHECK constraints are
                // never enforced, unlike SQL Server.
                if (item[i].Is("CHECK") || item[i].Is("INDEX")) continue;
                var c = new Column { Name = item[0].Text };
                i = 1;
                c.Type = SqlType.Parse(item, ref i);
                while (i < item.Count)
                {
                    var k = item[i];
                    if (k.Is("IDENTITY")) { c.Identity = true; c.Nullable = false; i++; if (i < item.Count && item[i].IsOp("(")) i += GroupAt(item, i).Count + 2; continue; }
                    if (k.Is("NOT") && item[i + 1].Is("NULL")) { c.Nullable = false; i += 2; continue; }
                    if (k.Is("PRIMARY")) { keys.Add(c.Name); c.Nullable = false; i += 2; continue; }
                    if (k.Is("UNIQUE")) { uniques.Add("UNIQUE ([" + c.Name + "])"); i++; continue; }
                    if (k.Is("DEFAULT"))
                    {
                        i++;
                        if (item[i].IsOp("(")) { c.Default = GroupAt(item, i); i += c.Default.Count + 2; }
                        else c.Default = new List<Tok> { item[i++] };
                        continue;
                    }
                    if (k.Is("REFERENCES"))
                    {
                        uniques.Add("FOREIGN KEY ([" + c.Name + "]) " + References(item, i + 1));
                        i += 2;
                        while (i < item.Count && (item[i].IsOp(".") || item[i].IsName) && !item[i].Is("NOT") && !item[i].Is("NULL") && !item[i].Is("DEFAULT")) i++;
                        if (i < item.Count && item[i].IsOp("(")) i += GroupAt(item, i).Count + 2;
                        continue;
                    }
                    i++;
                }
                cols.Add(c);
            }
            return cols;
        }
        #endregion
    }

    /// <summary>Conversions between .NET values, SQLite's storage and the T-SQL types.</summary>
    public static class Values
    {
        const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        public static object ToSqlite(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                // Every DateTime parameter is rounded to datetime's 1/300-second steps, even one
                // bound for a datetime2 column, where SQL Server keeps 100-nanosecond precision.
                case DateTime d: return d.Date.AddMilliseconds(Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3) / 0.3).ToString(DateFormat, CultureInfo.InvariantCulture);
                case DateTimeOffset o: return o.DateTime.ToString(DateFormat, CultureInfo.InvariantCulture);
                case Guid g: return g.ToString().ToUpperInvariant();
                case bool b: return b ? 1L : 0L;
                // Decimals are stored as double, so values with more than about 15 significant
                // digits lose precision, unlike SQL Server's exact decimal.
                case decimal m: return (double)m;
                case TimeSpan s: return s.ToString();
                case char c: return c.ToString();
                default: return v;
            }
        }

        public static SqlType Infer(IEnumerable<object> values)
        {
            SqlType type = null;
            foreach (var v in values)
            {
                if (v == null || v is DBNull) continue;
                SqlType t;
                if (v is long l) t = l > int.MaxValue || l < int.MinValue ? SqlType.BigInt : SqlType.Int;
                else if (v is int || v is short || v is byte) t = SqlType.Int;
                else if (v is double || v is float) t = SqlType.Float;
                else if (v is decimal) t = new SqlType("decimal", 0, 38, 10);
                else if (v is byte[]) t = SqlType.VarBinaryMax;
                else if (v is bool) t = SqlType.Bit;
                else if (v is DateTime) t = SqlType.DateTime;
                else if (v is Guid) t = new SqlType("uniqueidentifier");
                else t = Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000 ? SqlType.NVarCharMax : SqlType.NVarChar;
                if (type == null || (type == SqlType.Int && t == SqlType.BigInt) || (type.Name == "int" && t == SqlType.Float)) type = t;
                else if (type.Name != t.Name && !(type == SqlType.BigInt && t == SqlType.Int) && !(type == SqlType.Float && t.Name == "int")) type = SqlType.NVarChar;
            }
            return type ?? SqlType.Int;
        }

        /// <summary>Converts a value to the .NET type that SqlClient gives for the T-SQL type.</summary>
        public static object To(object v, SqlType type)
        {
            if (v == null || v is DBNull || type == null) return v ?? DBNull.Value;
            var inv = CultureInfo.InvariantCulture;
            switch (type.Name)
            {
                case "tinyint": return Convert.ToByte(Number(v), inv);
                case "smallint": return Convert.ToInt16(Number(v), inv);
                case "int": return Convert.ToInt32(Number(v), inv);
                case "bigint": return Convert.ToInt64(Number(v), inv);
                case "bit": return v is string s ? (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase)) : Convert.ToDecimal(v, inv) != 0;
                case "float": return Convert.ToDouble(v, inv);
                case "real": return Convert.ToSingle(v, inv);
                case "decimal":
                case "numeric":
                case "money":
                case "smallmoney":
                    return Math.Round(Convert.ToDecimal(v, inv), type.Name.Contains("money") ? 4 : type.Scale);
                case "uniqueidentifier":
                    if (v is Guid) return v;
                    if (v is byte[] b) return new Guid(b);
                    return Guid.Parse(Convert.ToString(v, inv));
                case "datetime":
                case "smalldatetime":
                case "datetime2":
                case "date":
                case "datetimeoffset":
                    if (v is DateTime) return v;
                    if (v is DateTimeOffset dto) return dto.DateTime;
                    if (v is string ds) return DateTime.Parse(ds, inv);
                    return DateTime.FromOADate(Convert.ToDouble(v, inv));
                case "time":
                    return v is TimeSpan ? v : TimeSpan.Parse(Convert.ToString(v, inv), inv);
            }
            if (type.IsBinary) return v is byte[] ? v : v is Guid g ? g.ToByteArray() : Encoding.UTF8.GetBytes(Convert.ToString(v, inv));
            if (v is DateTime dt) return dt.ToString(DateFormat, inv);
            if (v is bool bo) return bo ? "1" : "0";
            if (v is double dd) return dd.ToString("R", inv);
            string str = v is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(v, inv);
            if (type.Length > 0 && str.Length > type.Length && type.Name.Contains("char")) str = str.Substring(0, type.Length);
            return str;
        }

        static object Number(object v)
        {
            if (v is bool b) return b ? 1 : 0;
            if (v is string s && s.Contains(".")) return decimal.Parse(s, CultureInfo.InvariantCulture);
            if (v is double d) return Math.Truncate(d);
            if (v is decimal m) return Math.Truncate(m);
            return v;
        }
    }

    /// <summary>T-SQL functions that SQLite lacks, registered for every connection.</summary>
    public static class Functions
    {
        public static void Register()
        {
            foreach (var t in typeof(Functions).GetNestedTypes()) SqliteFunction.RegisterFunction(t);
        }

        [SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
        public class GetDate : SqliteFunction { public override object Invoke(object[] a) => Values.ToSqlite(DateTime.Now); }

        [SqliteFunction(Name = "LEN", Arguments = 1, FuncType = FunctionType.Scalar)]
        public class Len : SqliteFunction
        {
            public override object Invoke(object[] a) => a[0] == null || a[0] is DBNull ? (object)DBNull.Value : (long)Convert.ToString(a[0], CultureInfo.InvariantCulture).TrimEnd(' ').Length;
        }

        [SqliteFunction(Name = "CONCAT", Arguments = -1, FuncType = FunctionType.Scalar)]
        public class Concat : SqliteFunction
        {
            public override object Invoke(object[] a) => string.Concat(a.Select(x => x is DBNull ? "" : Convert.ToString(x, CultureInfo.InvariantCulture)));
        }

        [SqliteFunction(Name = "CHARINDEX", Arguments = 2, FuncType = FunctionType.Scalar)]
        public class CharIndex : SqliteFunction
        {
            /// <summary>
            /// CHARINDEX takes only two arguments here, so SQL Server's optional third
            /// start-position argument is not accepted, and it always compares case-insensitively.
            /// </summary>
            public override object Invoke(object[] a) => (long)Convert.ToString(a[1]).IndexOf(Convert.ToString(a[0]), StringComparison.OrdinalIgnoreCase) + 1;
        }

        /// <summary>XMLVALUE(element, xpath): the value of an attribute (@name), of the element itself (.), or of a child element.</summary>
        [SqliteFunction(Name = "XMLVALUE", Arguments = 2, FuncType = FunctionType.Scalar)]
        public class XmlValue : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                var e = System.Xml.Linq.XElement.Parse(Convert.ToString(a[0]));
                string path = Convert.ToString(a[1]);
                if (path.StartsWith("@")) { var at = e.Attribute(path.Substring(1)); return at == null ? (object)DBNull.Value : at.Value; }
                if (path == ".") return e.Value;
                var c = System.Xml.XPath.Extensions.XPathSelectElement(e, path);
                return c == null ? (object)DBNull.Value : c.Value;
            }
        }
    }
}
