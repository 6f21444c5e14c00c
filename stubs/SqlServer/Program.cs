// Stands in for Microsoft SQL Server for the project's System.Data.SqlClient code (008 mivilio.CRM.Data.DAO.MSSQL.Database,
// 005 SQLDatabase). It speaks enough TDS 7.4 for the SqlClient that Mono 6.8 ships (PRELOGIN without encryption, LOGIN7,
// SQL batches, sp_executesql RPC calls, transaction-manager requests) and runs each statement on one SQLite file.
// Usage: SqlServer <datafile> <port> [schema.sql]   (the schema script runs when the data file holds no table yet)
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

static class Program
{
	static int Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.Error.WriteLine("usage: SqlServer <datafile> <port> [schema.sql]");
			return 2;
		}
		string file = Path.GetFullPath(args[0]);
		int port = int.Parse(args[1]);
		string cs = new SqliteConnectionStringBuilder { DataSource = file, Pooling = false, DefaultTimeout = 10 }.ToString();
		using (var c = Engine.Open(cs))
		{
			using var count = c.CreateCommand();
			count.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'";
			if (args.Length > 2 && Convert.ToInt64(count.ExecuteScalar()) == 0)
			{
				try
				{
					new Engine(c).RunScript(File.ReadAllText(args[2]), new NullSink());
				}
				catch (SqlError e)
				{
					Console.Error.WriteLine($"SqlServer stand-in: schema {args[2]} failed: {e.Message}");
					return 1;
				}
				Console.WriteLine($"SqlServer stand-in: created the schema from {args[2]}");
			}
		}
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine($"SqlServer stand-in: listening on 127.0.0.1:{port}, data in {file}");
		while (true)
		{
			var client = listener.AcceptTcpClient();
			new Thread(() => new TdsSession(client, cs).Run()) { IsBackground = true }.Start();
		}
	}

	sealed class NullSink : IResultSink
	{
		public long Rows(SqliteDataReader reader) { long n = 0; while (reader.Read()) n++; return n; }
		public void Done(ushort curCmd, long count, bool hasCount) { }
		public void Transaction(byte envType, long descriptor) { }
	}
}
