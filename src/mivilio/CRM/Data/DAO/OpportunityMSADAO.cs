/*
 * Reads and writes opportunity records through an OleDb connection string, acting for one user
 * whose UniqueID fills the owner and audit columns. Create and Update work on the first row of the
 * first table in the supplied DataSet and change it in place before the SQL runs. Create inserts
 * under a fresh GUID and reads the record back through GetData, which accepts either that GUID or
 * the numeric key. Remove clears the opportunity and its task and event links in one transaction,
 * and both Find overloads return only uniqueID values.
 */
using System;
using System.Data;

using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Data access for opportunities.
	/// </summary>
	internal class OpportunityMSADAO : IOpportunityDAO
	{
		protected string _connectionStr;
		protected ICRMUser _user;
		
		protected string _tableName = "Opportunities";
		protected string _pKey = "opportunityID";
		/// <summary>
		/// _boType names the DataTable that GetData fills and checks, so callers find the record in
		/// table "Opportunity".
		/// </summary>
		protected string _boType = "Opportunity";
		
		protected OpportunityMSADAO() {}

		#region DAO Constructor
		/// <summary>
		/// Initialization.
		/// </summary>
		/// <param name="connectionString">Connection string.</param>
		/// <param name="user">User.</param>
		internal OpportunityMSADAO(string connectionString, ICRMUser user)
		{
			if (connectionString == null)
				throw new System.Data.NoNullAllowedException();
			_connectionStr = connectionString;
			if (user == null)
				throw new System.Data.NoNullAllowedException();
			_user = user;
		}
		#endregion

		/// <summary>
		/// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
		/// becomes O''Neil; null stays null.
		/// </summary>
		private static string EscapeQuotes(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		#region IOpportunityDAO Members

		public System.Data.DataSet Create(System.Data.DataSet data)
		{
			string uniqueID = Guid.NewGuid().ToString();

			try
			{
				string ownerID = _user.UniqueID;
				// Owner, creator and updater are all set to the current user, overwriting anything
				// the caller put in the row.
				System.Data.DataRow row = data.Tables[0].Rows[0];
				row["uniqueID"] = uniqueID;
				row["ownerID"] = ownerID;
				row["createDate"] = System.DateTime.Now;
				row["createdByID"] = ownerID;
				row["updateDate"] = System.DateTime.Now;
				row["updatedByID"] = ownerID;

				QueryRunner.ExecuteBatch(_connectionStr, QueryBuilder.BuildInsertString(_tableName, row));
			}
			catch(Exception ex)
			{
				throw ex;
			}
			// Reads the new row back by its GUID; GetData throws unless exactly one row matches.
			return GetData(uniqueID);
		}

		public System.DateTime Update(System.Data.DataSet data)
		{
			string query = " UPDATE " + _tableName + " SET ";
			string separator = string.Empty;

			System.Data.DataRow row = data.Tables[0].Rows[0];
			row["updateDate"] = System.DateTime.Now;
			row["updatedByID"] = _user.UniqueID;

			for(int i =0; i< data.Tables[0].Columns.Count; i ++)
			{
				string columnName = data.Tables[0].Columns[i].ColumnName;
				// Skips the key and every DBNull column, so this method cannot set a column to
				// NULL, and writes each remaining value as a quoted string. Example: opportunityID
				// 7, name "A's", amount DBNull gives SET [name] = 'A''s' (plus the audit columns)
				// WHERE opportunityID = 7.
				if(columnName != _pKey && row[columnName] != System.DBNull.Value)
				{
					query += separator + "[" + columnName.Replace("]", "]]") + "] = '" + EscapeQuotes(row[columnName].ToString()) + "'";
					separator = ",";
				}
			}

			// The key goes in unquoted after Convert.ToInt64, which throws before any SQL runs if
			// the value is not numeric.
			query += " WHERE " + _pKey + " = " + Convert.ToInt64(row[_pKey]).ToString();	

			try
			{
				QueryRunner.ExecuteBatch(_connectionStr, query.ToString());
			}
			catch(Exception ex)
			{
				throw ex;
			}

			return System.DateTime.Now;
		}

		public void Remove(string id)
		{
			System.Data.OleDb.OleDbConnection cn = null;
			System.Data.OleDb.OleDbTransaction transRmv = null;

			try
			{
				cn = new System.Data.OleDb.OleDbConnection(_connectionStr);
				cn.Open();
				// All three deletes share this transaction, so a failure in any of them undoes the
				// others.
				transRmv = cn.BeginTransaction();

				string sql = string.Empty;
	
				sql = "DELETE FROM opportunities WHERE uniqueID = '" + EscapeQuotes(id) + "'";
				QueryRunner.ExecuteBatch(cn, transRmv, sql);

				sql = "DELETE FROM tasks2bo WHERE boGUID = '" + EscapeQuotes(id) + "'";
				QueryRunner.ExecuteBatch(cn, transRmv, sql);

				sql = "DELETE FROM events2bo WHERE boGUID = '" + EscapeQuotes(id) + "'";
				QueryRunner.ExecuteBatch(cn, transRmv, sql);

				transRmv.Commit();
			}
			catch(Exception ex)
			{
				// transRmv is still null when Open or BeginTransaction failed, leaving nothing to
				// roll back.
				if(transRmv != null)
					transRmv.Rollback();
				throw ex;
			}
			finally
			{
				if(cn != null && cn.State == System.Data.ConnectionState.Open)
					cn.Close();
			}
		}

		public System.Data.DataSet GetData(string id)
		{
			string query = string.Empty;
			try
			{
				// A GUID id selects by uniqueID in its normalized form; other text must parse as a
				// long, e.g. "42" gives WHERE opportunityID = 42. A null id throws from the Guid
				// constructor, which this catch does not handle.
				Guid g = new Guid(id);
				query = "SELECT * FROM " + _tableName + " WHERE uniqueID = '" + g.ToString() + "'";
			}
			catch(FormatException)
			{
				query = "SELECT * FROM " + _tableName + " WHERE " + _pKey + " = " + long.Parse(id);
			}
			
			try
			{
				System.Data.DataSet ds = QueryRunner.ExecuteBatch(_connectionStr, query, _boType);
				if(ds.Tables[_boType].Rows.Count != 1)
					throw new System.Exception("Invalid " + _boType + " ID!");
				return ds;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public System.Data.DataSet Find()
		{
			string query = QueryBuilder.Select().Column("uniqueID").From(_tableName).OrderBy(_pKey + " DESC").QueryString;
			try
			{
				return QueryRunner.ExecuteBatch(_connectionStr, query, _tableName + "GUIDs");
			}
			catch(Exception ex)
			{
				throw ex;
			}
 		}

		public System.Data.DataSet Find(string findXml)
		{
			// The find XML is split into filter and sort parts, each converted to an SQL clause
			// before the query is built.
			string whereXml = Utils.FindXMLToWhereXML(findXml);
			string orderByXml = Utils.FindXMLToOrderByXML(findXml);
			string query = QueryBuilder.Select().Column("uniqueID").From(_tableName).Where(Utils.FindXML2SQMLWhereClause(whereXml)).OrderBy(Utils.FindXML2SQMLOrderByClause(orderByXml)).QueryString;
			try
			{
				return QueryRunner.ExecuteBatch(_connectionStr, query, _tableName + "GUIDs");
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public System.Data.DataSet GetCompletedActivities(string id)
		{
			return ActivityOperations.GetCompletedActivities(id, this._connectionStr);
		}

		public System.Data.DataSet GetOpenActivities(string id)
		{
			return ActivityOperations.GetOpenActivities(id, this._connectionStr);
		}

		public System.Data.DataSet GetNotes(string id)
		{
			return ActivityOperations.GetNotes(id, _connectionStr);
		}

		public System.Data.DataSet GetAttachments(string id)
		{
			return null;
		}
		#endregion
	}
}
