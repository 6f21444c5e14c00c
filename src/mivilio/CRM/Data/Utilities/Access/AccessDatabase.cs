/*
 * Supplies the OleDb connection, adapter and text commands through which Database talks to
 * Microsoft Access, using the appSettings connection string.
 */
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace mivilio.CRM.Data.Utilities.Access
{
	/// <summary>
	/// Microsoft Access client (System.Data.OleDb); the parameters are bound by position
	/// </summary>
	public class AccessDatabase : Database
	{
		public AccessDatabase()
		{
		}

		public override char ParameterToken
		{
			// DBCommandWrapper puts this token before each parameter name. Because OleDb binds
			// parameters by position, they must be added in the order they appear in the SQL.
			get { return '@'; }
		}

		protected override IDbConnection GetConnection()
		{
			return new OleDbConnection(ConnectionString);
		}

		protected override DbDataAdapter GetDataAdapter()
		{
			return new OleDbDataAdapter();
		}

		public override DBCommandWrapper GetDBStringCommandWrapper(string query)
		{
			return new DBCommandWrapper(new OleDbCommand(query), ParameterToken);
		}
	}
}
