/*
 * Supplies the SQL Server parts that Database needs: a new connection from ConnectionString, a
 * SqlDataAdapter, and commands wrapped with '@' as the parameter token.
 */
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace mivilio.CRM.Data.Utilities.MSSQL
{
	/// <summary>
	/// Microsoft SQL Server client (System.Data.SqlClient)
	/// </summary>
	public class SQLDatabase : Database
	{
		public SQLDatabase()
		{
		}

		public override char ParameterToken
		{
			get { return '@'; }
		}

		protected override IDbConnection GetConnection()
		{
			// The SqlConnection is created unopened on every call.
			return new SqlConnection(ConnectionString);
		}

		protected override DbDataAdapter GetDataAdapter()
		{
			return new SqlDataAdapter();
		}

		public override DBCommandWrapper GetDBStringCommandWrapper(string query)
		{
			return new DBCommandWrapper(new SqlCommand(query), ParameterToken);
		}
	}
}
