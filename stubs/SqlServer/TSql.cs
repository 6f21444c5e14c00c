// Stands in for Microsoft SQL Server for the project's System.Data.SqlClient code: this part runs the project's
// T-SQL on SQLite (Microsoft.Data.Sqlite), rewriting only what SQLite does not take. See Program.cs.
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>An error that goes back to the client as a TDS ERROR token with SQL Server's number.</summary>
sealed class SqlError(int number, byte severity, string message) : Exception(message)
{
	public int Number { get; } = number;
	public byte Severity { get; } = severity;
}

/// <summary>Where the results of a batch go (the TDS session).</summary>
interface IResultSink
{
	long Rows(SqliteDataReader reader);
	void Done(ushort curCmd, long count, bool hasCount);
	void Transaction(byte envType, long descriptor);
}

enum K { Word, Str, Ident, Var, Num, Sym }

readonly record struct Tok(K Kind, string Text)
{
	public bool Is(string s) => (Kind == K.Word || Kind == K.Sym) && string.Equals(Text, s, StringComparison.OrdinalIgnoreCase);
	public string Bare => Kind == K.Ident ? Text[1..^1].Replace("]]", "]") : Text;
}

abstract record Stmt;
sealed record Simple(List<Tok> T) : Stmt;
sealed record Declare(List<(string Name, List<Tok> Init)> Vars) : Stmt;
sealed record Assign(List<(string Name, List<Tok> Expr)> Items, List<Tok> From) : Stmt;
sealed record If(List<Tok> Cond, Stmt Then, Stmt Else) : Stmt;
sealed record Block(List<Stmt> Body) : Stmt;
sealed record Tran(string Kind) : Stmt;
sealed record Nop : Stmt;

/// <summary>One connection's T-SQL interpreter over its own SQLite connection.</summary>
sealed class Engine(SqliteConnection db)
{
	static long _lastDescriptor;
	static readonly HashSet<string> Boundaries = new(StringComparer.OrdinalIgnoreCase)
		{ "SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "SET", "IF", "ELSE", "BEGIN", "END", "COMMIT", "ROLLBACK",
		  "CREATE", "ALTER", "DROP", "USE", "PRINT" };
	static readonly HashSet<string> TextTypes = new(StringComparer.OrdinalIgnoreCase)
		{ "char", "varchar", "nchar", "nvarchar", "text", "ntext", "sysname", "uniqueidentifier", "xml" };
	const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
	const string NewId = "(lower(hex(randomblob(4)))||'-'||lower(hex(randomblob(2)))||'-4'||substr(lower(hex(randomblob(2))),2)||'-'||"
		+ "substr('89ab',1+(abs(random())%4),1)||substr(lower(hex(randomblob(2))),2)||'-'||lower(hex(randomblob(6))))";

	static readonly System.Text.RegularExpressions.Regex IsoDate = new(@"^'\d{4}-\d\d-\d\dT\d\d:\d\d(:\d\d(\.\d{1,7})?)?'$");

	readonly Dictionary<string, object> _vars = new(StringComparer.OrdinalIgnoreCase);
	Dictionary<string, object> _params = new(StringComparer.OrdinalIgnoreCase);
	int _tranCount;
	long _descriptor;

	public static SqliteConnection Open(string connectionString)
	{
		var c = new SqliteConnection(connectionString);
		c.Open();
		using var cmd = c.CreateCommand();
		cmd.CommandText = "PRAGMA journal_mode=WAL; PRAGMA busy_timeout=10000;";
		cmd.ExecuteNonQuery();
		return c;
	}

	/// <summary>Runs one batch (SQL batch or sp_executesql statement) with its parameters.</summary>
	public void Execute(string sql, Dictionary<string, object> parameters, IResultSink sink)
	{
		_vars.Clear();
		_params = parameters ?? new(StringComparer.OrdinalIgnoreCase);
		try
		{
			foreach (var s in new Parser(Tokenize(sql)).ParseAll())
				Run(s, sink);
		}
		catch (SqliteException e)
		{
			if (_tranCount > 0 && SQLitePCL.raw.sqlite3_get_autocommit(db.Handle) != 0)
			{
				_tranCount = 0;
				sink.Transaction(10, _descriptor);
			}
			throw Translate(e);
		}
	}

	/// <summary>Runs a T-SQL script whose batches are separated by lines holding only GO, in one transaction.</summary>
	public void RunScript(string script, IResultSink sink)
	{
		Exec("BEGIN");
		foreach (var batch in System.Text.RegularExpressions.Regex.Split(script, @"^\s*GO\s*$",
			System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
			try
			{
				if (batch.Trim().Length > 0)
					Execute(batch, null, sink);
			}
			catch (SqlError e)
			{
				throw new SqlError(e.Number, e.Severity, e.Message + "\nin the batch:\n" + batch.Trim());
			}
		Exec("COMMIT");
	}

	public void Begin(IResultSink sink)
	{
		if (_tranCount++ > 0)
			return;
		Exec("BEGIN");
		_descriptor = Interlocked.Increment(ref _lastDescriptor);
		sink.Transaction(8, _descriptor);
	}

	public void Commit(IResultSink sink)
	{
		if (_tranCount == 0)
			throw new SqlError(3902, 16, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
		if (--_tranCount > 0)
			return;
		Exec("COMMIT");
		sink.Transaction(9, _descriptor);
	}

	public void Rollback(IResultSink sink)
	{
		if (_tranCount == 0)
			throw new SqlError(3903, 16, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
		_tranCount = 0;
		Exec("ROLLBACK");
		sink.Transaction(10, _descriptor);
	}

	/// <summary>A pooled connection is handed to a new user: what the last one left open is rolled back.</summary>
	public void Reset()
	{
		if (_tranCount > 0)
		{
			_tranCount = 0;
			Exec("ROLLBACK");
		}
	}

	void Exec(string sql)
	{
		using var cmd = db.CreateCommand();
		cmd.CommandText = sql;
		cmd.ExecuteNonQuery();
	}

	static SqlError Translate(SqliteException e)
	{
		string m = e.Message.Replace("SQLite Error " + e.SqliteErrorCode + ": ", "");
		// Only unique index, primary key, NOT NULL and foreign key failures and missing tables or
		// columns get SQL Server's error numbers; every other SQLite error becomes number 50000
		// with SQLite's message, where SQL Server would report its own number.
		return e.SqliteExtendedErrorCode switch
		{
			2067 => new SqlError(2601, 14, "Cannot insert duplicate key row with unique index. " + m),
			1555 => new SqlError(2627, 14, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key. " + m),
			1299 => new SqlError(515, 16, "Cannot insert the value NULL into a column that does not allow nulls. " + m),
			787 => new SqlError(547, 16, "The statement conflicted with a FOREIGN KEY constraint. " + m),
			_ when m.Contains("no such table") => new SqlError(208, 16, "Invalid object name. " + m),
			_ when m.Contains("no such column") => new SqlError(207, 16, "Invalid column name. " + m),
			_ => new SqlError(50000, 16, m),
		};
	}

	#region Running statements

	void Run(Stmt s, IResultSink sink)
	{
		switch (s)
		{
			case Simple x:
				RunSimple(x.T, sink);
				break;
			case Declare x:
				foreach (var (name, init) in x.Vars)
					_vars[name] = init == null ? DBNull.Value : Scalar(init);
				break;
			case Assign x when x.From == null:
				_vars[x.Items[0].Name] = Scalar(x.Items[0].Expr);
				break;
			case Assign x:
				var sel = new List<Tok> { new(K.Word, "SELECT") };
				for (int i = 0; i < x.Items.Count; i++)
				{
					if (i > 0) sel.Add(new(K.Sym, ","));
					sel.AddRange(x.Items[i].Expr);
				}
				sel.AddRange(x.From);
				using (var r = Command(sel).ExecuteReader())
					while (r.Read())
						for (int i = 0; i < x.Items.Count; i++)
							_vars[x.Items[i].Name] = ToSqlite(r.GetValue(i));
				break;
			case If x:
				var cond = new List<Tok> { new(K.Word, "CASE"), new(K.Word, "WHEN") };
				cond.AddRange(x.Cond);
				cond.AddRange(Tokenize("THEN 1 ELSE 0 END"));
				if (Convert.ToInt64(Scalar(cond)) == 1)
					Run(x.Then, sink);
				else if (x.Else != null)
					Run(x.Else, sink);
				break;
			case Block x:
				foreach (var b in x.Body)
					Run(b, sink);
				break;
			case Tran x:
				if (x.Kind == "BEGIN") Begin(sink);
				else if (x.Kind == "COMMIT") Commit(sink);
				else Rollback(sink);
				break;
		}
	}

	/// <summary>
	/// Decimal values are stored and compared as double here, unlike SQL Server, which keeps
	/// decimal and numeric values exact, so digits beyond double precision are lost.
	/// </summary>
	static object ToSqlite(object v) => v is decimal d ? (double)d : v;

	object Scalar(List<Tok> expr)
	{
		var t = new List<Tok> { new(K.Word, "SELECT") };
		t.AddRange(expr);
		return ToSqlite(Command(t).ExecuteScalar() ?? DBNull.Value);
	}

	void RunSimple(List<Tok> t, IResultSink sink)
	{
		string first = t[0].Text.ToUpperInvariant();
		// USE does not switch databases and PRINT sends no informational message to the client
		// here, unlike SQL Server; both statements are dropped without any output.
		if (first is "USE" or "PRINT" or "GO")
			return;
		// ALTER statements only log a line to standard error and change nothing, unlike SQL
		// Server, which applies them to the schema.
		if (first is "ALTER")
		{
			Console.Error.WriteLine("SqlServer stand-in: ignored " + string.Join(" ", t.Select(x => x.Text)));
			return;
		}
		using var cmd = first == "CREATE" ? CreateCommand(TranslateCreate(t)) : Command(t);
		using var r = cmd.ExecuteReader();
		if (r.FieldCount > 0)
		{
			long n = sink.Rows(r);
			sink.Done(0xC1, n, true);
			return;
		}
		ushort cur = first switch { "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
		sink.Done(cur, Math.Max(r.RecordsAffected, 0), cur != 0);
	}

	SqliteCommand CreateCommand(string sql)
	{
		var cmd = db.CreateCommand();
		cmd.CommandText = sql;
		return cmd;
	}

	/// <summary>The SQLite command for a statement: rewritten text, with its variables and parameters bound.</summary>
	SqliteCommand Command(List<Tok> t)
	{
		var cmd = CreateCommand(Rewrite(t));
		foreach (var tok in t)
		{
			if (tok.Kind != K.Var || tok.Text.StartsWith("@@") || cmd.Parameters.Contains(tok.Text))
				continue;
			if (!_vars.TryGetValue(tok.Text, out var v) && !_params.TryGetValue(tok.Text, out v))
				throw new SqlError(137, 15, $"Must declare the scalar variable \"{tok.Text}\".");
			cmd.Parameters.AddWithValue(tok.Text, v ?? DBNull.Value);
		}
		return cmd;
	}

	/// <summary>T-SQL to SQLite: only what SQLite does not take.</summary>
	static string Rewrite(List<Tok> t)
	{
		var o = new List<string>();
		string limit = null;
		for (int k = 0; k < t.Count; k++)
		{
			var tok = t[k];
			bool call = k + 1 < t.Count && t[k + 1].Is("(");
			bool emptyCall = call && k + 2 < t.Count && t[k + 2].Is(")");
			if (tok.Bare.Equals("dbo", StringComparison.OrdinalIgnoreCase) && k + 1 < t.Count && t[k + 1].Is("."))
				k++;
			else if (k == 0 && tok.Is("DELETE") && t.Count > 1 && !t[1].Is("FROM"))
				o.Add("DELETE FROM");
			else if (tok.Is("TOP") && k > 0 && (t[k - 1].Is("SELECT") || t[k - 1].Is("DISTINCT")) && t[0].Is("SELECT") && limit == null)
			{
				bool paren = t[k + 1].Is("(");
				limit = t[paren ? k + 2 : k + 1].Text;
				k += paren ? 3 : 1;
			}
			else if (emptyCall && (tok.Is("GETDATE") || tok.Is("CURRENT_TIMESTAMP")))
			{ o.Add(Now); k += 2; }
			else if (emptyCall && tok.Is("GETUTCDATE"))
			{ o.Add("strftime('%Y-%m-%d %H:%M:%f','now')"); k += 2; }
			else if (emptyCall && tok.Is("NEWID"))
			{ o.Add(NewId); k += 2; }
			else if (emptyCall && tok.Is("SCOPE_IDENTITY") || tok.Kind == K.Var && tok.Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase))
			{ o.Add("last_insert_rowid()"); k += tok.Kind == K.Var ? 0 : 2; }
			else if (tok.Kind == K.Str && IsoDate.IsMatch(tok.Text))
				o.Add("'" + DateTime.Parse(tok.Text[1..^1], CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'");
			else if (call && tok.Is("ISNULL"))
				o.Add("IFNULL");
			else if (call && tok.Is("LEN"))
				o.Add("LENGTH");
			else
				o.Add(tok.Text);
		}
		if (limit != null)
			o.Add("LIMIT " + limit);
		return string.Join(" ", o);
	}

	#endregion

	#region Schema: CREATE TABLE / CREATE INDEX

	/// <summary>CREATE TABLE and CREATE INDEX in SQLite's form; IDENTITY becomes INTEGER PRIMARY KEY AUTOINCREMENT
	/// and text columns compare without case, as SQL Server's default collation does.</summary>
	static string TranslateCreate(List<Tok> t)
	{
		int k = 1;
		bool unique = t[k].Is("UNIQUE");
		if (unique) k++;
		if (t[k].Is("CLUSTERED") || t[k].Is("NONCLUSTERED")) k++;
		if (t[k].Is("INDEX"))
		{
			string name = t[k + 1].Bare;
			k += 3;
			string table = SkipDbo(t, ref k);
			var cols = Group(t, ref k);
			return $"CREATE {(unique ? "UNIQUE " : "")}INDEX [{table}_{name}] ON [{table}] ({Rewrite(cols)})";
		}
		if (!t[k].Is("TABLE"))
			return Rewrite(t);
		k++;
		string tableName = SkipDbo(t, ref k);
		var items = SplitCommas(Group(t, ref k));
		string identity = null;
		foreach (var it in items)
			if (it.Any(x => x.Is("IDENTITY")) && !IsConstraint(it))
				identity = it[0].Bare;
		var defs = new List<string>();
		foreach (var it in items)
		{
			if (IsConstraint(it))
			{
				int j = 0;
				if (it[0].Is("CONSTRAINT")) j = 2;
				if (it[j].Is("PRIMARY") || it[j].Is("UNIQUE"))
				{
					bool pk = it[j].Is("PRIMARY");
					while (!it[j].Is("(")) j++;
					var cols = Group(it, ref j);
					if (pk && identity != null && cols.Count(c => c.Kind != K.Sym && !c.Is("ASC") && !c.Is("DESC")) == 1 && cols[0].Bare == identity)
						continue;
					defs.Add((pk && identity == null ? "PRIMARY KEY (" : "UNIQUE (") + Rewrite(cols) + ")");
				}
				else if (it[j].Is("CHECK"))
					defs.Add(Rewrite(it.Skip(j).ToList()));
				continue;
			}
			defs.Add(ColumnDef(it, identity));
		}
		return $"CREATE TABLE [{tableName}] (\n  {string.Join(",\n  ", defs)}\n)";
	}

	static string ColumnDef(List<Tok> it, string identity)
	{
		string type = it[1].Bare.ToLowerInvariant();
		int k = 2;
		string args = "";
		if (k < it.Count && it[k].Is("("))
		{
			var g = Group(it, ref k);
			if (!g.Any(x => x.Is("max")))
				args = "(" + Rewrite(g) + ")";
		}
		var rest = new List<Tok>();
		bool isIdentity = false;
		for (; k < it.Count; k++)
		{
			if (it[k].Is("IDENTITY"))
			{
				isIdentity = true;
				if (k + 1 < it.Count && it[k + 1].Is("(")) { k++; Group(it, ref k); k--; }
			}
			else if (it[k].Is("COLLATE")) k++;
			else if (it[k].Is("CLUSTERED") || it[k].Is("NONCLUSTERED") || it[k].Is("ROWGUIDCOL")) { }
			else if (it[k].Is("PRIMARY") && (isIdentity || identity != null))
			{
				k++;
				if (!isIdentity) rest.Add(new(K.Word, "UNIQUE"));
			}
			else if (it[k].Is("DEFAULT") && k + 2 < it.Count && it[k + 1].Kind == K.Word && it[k + 2].Is("("))
			{
				int j = k + 2;
				var g = Group(it, ref j);
				rest.Add(it[k]);
				rest.Add(new(K.Sym, "("));
				rest.Add(it[k + 1]);
				rest.Add(new(K.Sym, "("));
				rest.AddRange(g);
				rest.Add(new(K.Sym, ")"));
				rest.Add(new(K.Sym, ")"));
				k = j - 1;
			}
			else rest.Add(it[k]);
		}
		string r = rest.Count > 0 ? " " + Rewrite(rest) : "";
		if (isIdentity)
			return $"[{it[0].Bare}] INTEGER PRIMARY KEY AUTOINCREMENT{r}";
		return $"[{it[0].Bare}] {type}{args}{(TextTypes.Contains(type) ? " COLLATE NOCASE" : "")}{r}";
	}

	static bool IsConstraint(List<Tok> it) =>
		it[0].Is("CONSTRAINT") || it[0].Is("PRIMARY") || it[0].Is("UNIQUE") || it[0].Is("FOREIGN") || it[0].Is("CHECK");

	static string SkipDbo(List<Tok> t, ref int k)
	{
		if (k + 1 < t.Count && t[k + 1].Is(".")) k += 2;
		return t[k++].Bare;
	}

	/// <summary>The tokens inside the parenthesis at t[k]; k moves past its closing one.</summary>
	static List<Tok> Group(List<Tok> t, ref int k)
	{
		int start = ++k, depth = 1;
		for (; k < t.Count; k++)
		{
			if (t[k].Is("(")) depth++;
			else if (t[k].Is(")") && --depth == 0) break;
		}
		return t.GetRange(start, k++ - start);
	}

	static List<List<Tok>> SplitCommas(List<Tok> t)
	{
		var parts = new List<List<Tok>> { new() };
		int depth = 0;
		foreach (var x in t)
		{
			if (x.Is("(")) depth++;
			else if (x.Is(")")) depth--;
			if (depth == 0 && x.Is(",")) parts.Add(new());
			else parts[^1].Add(x);
		}
		return parts.Where(p => p.Count > 0).ToList();
	}

	#endregion

	#region Tokens and statements

	public static List<Tok> Tokenize(string s)
	{
		var t = new List<Tok>();
		int i = 0;
		while (i < s.Length)
		{
			char c = s[i];
			int st = i;
			if (char.IsWhiteSpace(c)) { i++; continue; }
			if (c == '-' && i + 1 < s.Length && s[i + 1] == '-') { while (i < s.Length && s[i] != '\n') i++; continue; }
			if (c == '/' && i + 1 < s.Length && s[i + 1] == '*') { i = s.IndexOf("*/", i + 2) is var e && e < 0 ? s.Length : e + 2; continue; }
			if ((c == 'N' || c == 'n') && i + 1 < s.Length && s[i + 1] == '\'') { i++; st = i; c = '\''; }
			if (c == '\'' || c == '[' || c == '"')
			{
				char close = c == '[' ? ']' : c;
				i++;
				while (i < s.Length && !(s[i] == close && !(i + 1 < s.Length && s[i + 1] == close))) i += s[i] == close ? 2 : 1;
				i++;
				string text = s[st..Math.Min(i, s.Length)];
				t.Add(c == '\'' ? new(K.Str, text) : new(K.Ident, c == '"' ? "[" + text[1..^1] + "]" : text));
				continue;
			}
			if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
			{
				i++;
				while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '@' or '#' or '$')) i++;
				t.Add(new(c == '@' ? K.Var : K.Word, s[st..i]));
				continue;
			}
			if (char.IsDigit(c) || c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1]))
			{
				while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
				if (i < s.Length && s[i] is 'e' or 'E') { i++; if (i < s.Length && s[i] is '+' or '-') i++; while (i < s.Length && char.IsDigit(s[i])) i++; }
				t.Add(new(K.Num, s[st..i]));
				continue;
			}
			string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
			if (two is "<=" or ">=" or "<>" or "!=" or "||") { t.Add(new(K.Sym, two)); i += 2; continue; }
			t.Add(new(K.Sym, c.ToString()));
			i++;
		}
		return t;
	}

	sealed class Parser(List<Tok> t)
	{
		int i;

		public List<Stmt> ParseAll()
		{
			var l = new List<Stmt>();
			while (i < t.Count)
				if (Parse() is { } s) l.Add(s);
			return l;
		}

		Tok Peek(int n) => i + n < t.Count ? t[i + n] : new(K.Sym, "");

		Stmt Parse()
		{
			var w = t[i];
			if (w.Is(";")) { i++; return null; }
			if (w.Is("BEGIN") && (Peek(1).Is("TRAN") || Peek(1).Is("TRANSACTION")))
			{
				i += 2;
				SkipName();
				return new Tran("BEGIN");
			}
			if (w.Is("BEGIN"))
			{
				i++;
				var body = new List<Stmt>();
				while (i < t.Count && !t[i].Is("END"))
					if (Parse() is { } s) body.Add(s);
				i++;
				return new Block(body);
			}
			if (w.Is("COMMIT") || w.Is("ROLLBACK"))
			{
				i++;
				if (Peek(0).Is("TRAN") || Peek(0).Is("TRANSACTION") || Peek(0).Is("WORK")) i++;
				SkipName();
				return new Tran(w.Text.ToUpperInvariant());
			}
			if (w.Is("IF"))
			{
				i++;
				var cond = Until(w);
				var then = ParseOne();
				while (Peek(0).Is(";")) i++;
				Stmt els = null;
				if (Peek(0).Is("ELSE")) { i++; els = ParseOne(); }
				return new If(cond, then, els);
			}
			if (w.Is("DECLARE"))
			{
				i++;
				var vars = new List<(string, List<Tok>)>();
				foreach (var part in SplitCommas(Until(w)))
				{
					int eq = part.FindIndex(x => x.Is("="));
					vars.Add((part[0].Text, eq < 0 ? null : part.Skip(eq + 1).ToList()));
				}
				return new Declare(vars);
			}
			if (w.Is("SET") && Peek(1).Kind == K.Var)
			{
				i++;
				var x = Until(w);
				return new Assign([(x[0].Text, x.Skip(2).ToList())], null);
			}
			// SET options such as SET NOCOUNT ON are parsed and dropped, unlike SQL Server, which
			// applies them; so row counts still arrive in each DONE token.
			if (w.Is("SET"))
			{
				i++;
				Until(w);
				return new Nop();
			}
			if (w.Is("SELECT") && Peek(1).Kind == K.Var && Peek(2).Is("="))
			{
				i++;
				var x = Until(w);
				int from = 0, depth = 0;
				for (; from < x.Count; from++)
				{
					if (x[from].Is("(")) depth++;
					else if (x[from].Is(")")) depth--;
					else if (depth == 0 && x[from].Is("FROM")) break;
				}
				var items = SplitCommas(x.GetRange(0, from)).Select(p => (p[0].Text, p.Skip(2).ToList())).ToList();
				return new Assign(items, x.Skip(from).ToList());
			}
			i++;
			var rest = Until(w);
			rest.Insert(0, w);
			return new Simple(rest);
		}

		Stmt ParseOne()
		{
			Stmt s;
			while ((s = Parse()) == null && i < t.Count) { }
			return s ?? new Nop();
		}

		void SkipName()
		{
			if (i < t.Count && (t[i].Kind == K.Ident || t[i].Kind == K.Word && !Boundaries.Contains(t[i].Text))) i++;
		}

		/// <summary>The tokens up to the start of the next statement.</summary>
		List<Tok> Until(Tok first)
		{
			var l = new List<Tok>();
			int depth = 0, cases = 0;
			bool seenValues = false, seenSet = false;
			Tok prev = first;
			for (; i < t.Count; i++)
			{
				var x = t[i];
				if (depth == 0 && x.Is(";")) break;
				if (depth == 0 && x.Kind == K.Word && Boundaries.Contains(x.Text))
				{
					bool cont = cases > 0 && (x.Is("ELSE") || x.Is("END"))
						|| prev.Is("ON")
						|| x.Is("SET") && (prev.Is("DELETE") || prev.Is("UPDATE"))
						|| x.Is("SELECT") && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || first.Is("INSERT") && !seenValues)
						|| x.Is("SET") && first.Is("UPDATE") && !seenSet;
					if (!cont) break;
				}
				if (x.Is("(")) depth++;
				else if (x.Is(")")) depth--;
				else if (x.Is("CASE")) cases++;
				else if (x.Is("END") && cases > 0) cases--;
				else if (x.Is("VALUES")) seenValues = true;
				else if (x.Is("SET")) seenSet = true;
				l.Add(x);
				prev = x;
			}
			return l;
		}
	}

	#endregion
}
