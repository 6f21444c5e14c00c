/*
 * Runs one SQL text over OleDb and, when a result name is given, returns its rows in a DataSet.
 * Each overload passes its arguments, with nulls for the ones it lacks, down to the overload that
 * takes a connection, transaction, batch, result name and target DataSet, and that overload does
 * the work. The connection-string overloads open their own connection first and close it when
 * done.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for QueryRunner.
	/// </summary>
	internal class QueryRunner
	{
		#region ExecBatch

		public static void ExecuteBatch(string connectionString, string batch)
		{
			ExecuteBatch(connectionString, batch, null);
		}

		public static void ExecuteBatch(IDbConnection connection, string batch)
		{
			ExecuteBatch(connection, batch, null);
		}

		public static void ExecuteBatch(IDbConnection connection, IDbTransaction transaction, string batch)
		{
			ExecuteBatch(connection, transaction, batch, null);
		}

		public static DataSet ExecuteBatch(string connectionString, string batch, string resultName)
		{
			return ExecuteBatch(connectionString, batch, resultName, null);
		}

		/// <summary>
		/// Opens a new OleDbConnection for this one call and closes it in finally. By then Fill has
		/// already read every row, so the returned DataSet is still usable.
		/// </summary>
		public static DataSet ExecuteBatch(string connectionString, string batch, string resultName, DataSet ds)
		{
			OleDbConnection connection = null;

			try
			{
				connection = new OleDbConnection(connectionString);
				connection.Open();
				return ExecuteBatch(connection, batch, resultName, ds);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (connection != null)
					connection.Close();
			}
		}

		public static DataSet ExecuteBatch(IDbConnection connection, string batch, string resultName)
		{
			return ExecuteBatch(connection, null, batch, resultName);
		}

		public static DataSet ExecuteBatch(IDbConnection connection, string batch, string resultName, DataSet ds)
		{
			return ExecuteBatch(connection, null, batch, resultName, ds); 
		}

		public static DataSet ExecuteBatch(IDbConnection connection, IDbTransaction transaction, string batch, string resultName)
		{
			return ExecuteBatch(connection, transaction, batch, resultName, null);
		}

		/// <summary>
		/// The connection and transaction are cast to their OleDb types, so any other IDbConnection
		/// implementation throws InvalidCastException. ExecuteNonQuery needs the connection to be
		/// open already.
		/// </summary>
		public static DataSet ExecuteBatch(IDbConnection connection, IDbTransaction transaction, string batch, string resultName, DataSet ds)
		{
			try
			{
				OleDbCommand cmd;
				if (transaction != null)
					cmd = new OleDbCommand(batch, (OleDbConnection)connection, (OleDbTransaction)transaction);
				else
					cmd = new OleDbCommand(batch, (OleDbConnection)connection);

				cmd.CommandType = CommandType.Text;

				//Use a resultName to check whether to execute ExecuteNonQuery or ExecuteDataSet
				if (resultName != null && resultName.Trim().Length > 0)
				{
					OleDbDataAdapter adapter = new OleDbDataAdapter();
					adapter.SelectCommand = cmd;
					DataSet data = null;
					if (ds == null)
						data = new DataSet();
					else
						data = ds;
					// Rows go into a table named after the trimmed resultName, so " Notes " fills
					// "Notes". Passing a ds lets several calls collect their tables in one
					// DataSet.
					adapter.Fill(data, resultName.Trim());
					return data;
				}
				else
				{
					cmd.ExecuteNonQuery();
					return null;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion
	}
}
