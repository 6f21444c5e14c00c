using System;
using System.Data;

namespace mivilio.CRM.Data.Utilities
{
	/// <summary>
	/// Wraps a command of the database client and adds its parameters,
	/// named with the parameter token of the database.
	/// </summary>
	public class DBCommandWrapper
	{
		#region private vars
		private IDbCommand m_Command;
		private char m_ParameterToken;
		#endregion

		public DBCommandWrapper(IDbCommand command, char parameterToken)
		{
			m_Command = command;
			m_ParameterToken = parameterToken;
		}

		/// <summary>
		/// The wrapped command
		/// </summary>
		public IDbCommand Command
		{
			get { return m_Command; }
		}

		/// <summary>
		/// Adds an input parameter with a fixed value
		/// </summary>
		public void AddInParameter(string name, DbType dbType, object value)
		{
			IDbDataParameter param = CreateParameter(name, dbType);
			// A null Value leaves the parameter unsupplied, so null becomes DBNull.Value and the
			// database receives SQL NULL.
			param.Value = (value == null) ? DBNull.Value : value;
		}

		/// <summary>
		/// Adds an input parameter that takes its value from a column of the updated row
		/// </summary>
		public void AddInParameter(string name, DbType dbType, string sourceColumn, DataRowVersion sourceVersion)
		{
			IDbDataParameter param = CreateParameter(name, dbType);
			// The adapter reads this column from each row at update time. The version chooses
			// original or current values.
			param.SourceColumn = sourceColumn;
			param.SourceVersion = sourceVersion;
		}

		private IDbDataParameter CreateParameter(string name, DbType dbType)
		{
			IDbDataParameter param = m_Command.CreateParameter();
			// Callers pass bare names and the token is prepended: with '@', "Name" becomes
			// "@Name", which must match the SQL text.
			param.ParameterName = m_ParameterToken + name;
			param.DbType = dbType;
			param.Direction = ParameterDirection.Input;
			m_Command.Parameters.Add(param);
			return param;
		}
	}
}
