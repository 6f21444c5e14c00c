using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace mivilio.CRM.Data.Utilities
{
	/// <summary>
	/// Base class of the database clients: builds command wrappers and runs them,
	/// loads and updates DataSets, inside a transaction when one is given.
	/// </summary>
	public abstract class Database
	{
		#region Abstract members
		/// <summary>
		/// Prefix of the parameter names in the SQL text
		/// </summary>
		public abstract char ParameterToken { get; }

		/// <summary>
		/// Returns a new (closed) connection to the database
		/// </summary>
		protected abstract IDbConnection GetConnection();

		/// <summary>
		/// Returns a new data adapter of the database client
		/// </summary>
		protected abstract DbDataAdapter GetDataAdapter();

		/// <summary>
		/// Returns a wrapper around a text command of the database client
		/// </summary>
		/// <param name="query">the SQL text, it may be set later</param>
		public abstract DBCommandWrapper GetDBStringCommandWrapper(string query);
		#endregion

		#region Settings
		/// <summary>
		/// The connection string, from the appSettings key ConnectionString
		/// </summary>
		protected static string ConnectionString
		{
			// This is read on every call. A missing key gives null.
			get { return ConfigurationSettings.AppSettings["ConnectionString"]; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Returns a new open connection; the caller closes it
		/// </summary>
		public IDbConnection OpenConnection()
		{
			// GetConnection returns a closed connection. It is opened here, and the caller
			// disposes it.
			IDbConnection conn = GetConnection();
			conn.Open();
			return conn;
		}

		public void LoadDataSet(DBCommandWrapper command, DataSet dataSet, string tableName)
		{
			// The connection is disposed when the block ends, so the command keeps a reference to
			// a closed connection.
			using (IDbConnection conn = OpenConnection())
			{
				command.Command.Connection = conn;
				Fill(command, dataSet, tableName);
			}
		}

		public void LoadDataSet(DBCommandWrapper command, DataSet dataSet, string tableName, IDbTransaction transaction)
		{
			// This runs on the transaction's connection, which must already be open, and leaves it
			// open.
			PrepareCommand(command, transaction);
			Fill(command, dataSet, tableName);
		}

		public object ExecuteScalar(DBCommandWrapper command)
		{
			using (IDbConnection conn = OpenConnection())
			{
				command.Command.Connection = conn;
				// The result is read before the connection is disposed.
				return command.Command.ExecuteScalar();
			}
		}

		public object ExecuteScalar(DBCommandWrapper command, IDbTransaction transaction)
		{
			PrepareCommand(command, transaction);
			return command.Command.ExecuteScalar();
		}

		public int ExecuteNonQuery(DBCommandWrapper command)
		{
			using (IDbConnection conn = OpenConnection())
			{
				command.Command.Connection = conn;
				return command.Command.ExecuteNonQuery();
			}
		}

		public int UpdateDataSet(DataSet dataSet, string tableName, DBCommandWrapper insertCommand, DBCommandWrapper updateCommand, DBCommandWrapper deleteCommand)
		{
			return UpdateDataSet(dataSet, tableName, insertCommand, updateCommand, deleteCommand, UpdateBehavior.Standard);
		}

		public int UpdateDataSet(DataSet dataSet, string tableName, DBCommandWrapper insertCommand, DBCommandWrapper updateCommand, DBCommandWrapper deleteCommand, UpdateBehavior updateBehavior)
		{
			using (IDbConnection conn = OpenConnection())
			{
				// Standard stops at the first failing row. Continue lets the adapter mark failing
				// rows and carry on. Neither uses a transaction, so rows already sent stay
				// written.
				if (updateBehavior != UpdateBehavior.Transactional)
					return Update(dataSet, tableName, insertCommand, updateCommand, deleteCommand, conn, null, updateBehavior == UpdateBehavior.Continue);

				// In Transactional mode every row goes through one transaction. Any exception
				// rolls back all of them and is rethrown.
				IDbTransaction tran = conn.BeginTransaction();
				try
				{
					// Errors must not be continued past here, so the first one reaches the catch
					// and causes the rollback.
					int rows = Update(dataSet, tableName, insertCommand, updateCommand, deleteCommand, conn, tran, false);
					tran.Commit();
					return rows;
				}
				catch
				{
					tran.Rollback();
					throw;
				}
			}
		}

		public int UpdateDataSet(DataSet dataSet, string tableName, DBCommandWrapper insertCommand, DBCommandWrapper updateCommand, DBCommandWrapper deleteCommand, IDbTransaction transaction)
		{
			// The caller owns this transaction and its open connection. Nothing here commits,
			// rolls back or closes them.
			return Update(dataSet, tableName, insertCommand, updateCommand, deleteCommand, transaction.Connection, transaction, false);
		}
		#endregion

		#region Implementation
		private static void PrepareCommand(DBCommandWrapper command, IDbTransaction transaction)
		{
			command.Command.Connection = transaction.Connection;
			command.Command.Transaction = transaction;
		}

		private void Fill(DBCommandWrapper command, DataSet dataSet, string tableName)
		{
			DbDataAdapter adapter = GetDataAdapter();
			((IDbDataAdapter)adapter).SelectCommand = command.Command;
			adapter.Fill(dataSet, tableName);
		}

		private int Update(DataSet dataSet, string tableName, DBCommandWrapper insertCommand, DBCommandWrapper updateCommand, DBCommandWrapper deleteCommand,
			IDbConnection conn, IDbTransaction transaction, bool continueOnError)
		{
			DbDataAdapter adapter = GetDataAdapter();
			IDbDataAdapter dbAdapter = adapter;
			dbAdapter.InsertCommand = Attach(insertCommand, conn, transaction);
			dbAdapter.UpdateCommand = Attach(updateCommand, conn, transaction);
			dbAdapter.DeleteCommand = Attach(deleteCommand, conn, transaction);
			adapter.ContinueUpdateOnError = continueOnError;
			return adapter.Update(dataSet, tableName);
		}

		private static IDbCommand Attach(DBCommandWrapper command, IDbConnection conn, IDbTransaction transaction)
		{
			// A null wrapper leaves that adapter command null. Update then fails only if the table
			// holds rows needing it.
			if (command == null) return null;
			command.Command.Connection = conn;
			command.Command.Transaction = transaction;
			return command.Command;
		}
		#endregion
	}
}
