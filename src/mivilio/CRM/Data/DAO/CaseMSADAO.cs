/*
 * Reads and writes rows of the Cases table through OLE DB. Each method builds SQL text, runs it
 * through QueryRunner with the stored connection string, and returns a DataSet. Create stamps the
 * caller's first row with a new GUID and audit values, inserts it, and reads it back through
 * GetData. Update finds its row by the numeric caseID, while Remove works by uniqueID and deletes
 * the case and its task and event links in one transaction.
 */
using System;
using System.Data;
using System.Text;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for CaseMSADAO.
	/// </summary>
	class CaseMSADAO : ICaseDAO
	{
		/// <summary>
		/// Connection string used by every query, including the connection that Remove opens
		/// itself.
		/// </summary>
		protected string _connectionStr;
		/// <summary>
		/// Current user whose UniqueID fills ownerID and the audit columns.
		/// </summary>
		protected ICRMUser _user;
		protected CaseMSADAO()
		{
		}
		internal CaseMSADAO(string connectionString, ICRMUser user)
		{
			// Both arguments are required; a null one throws NoNullAllowedException.
			if (connectionString == null) throw new System.Data.NoNullAllowedException();
			_connectionStr = connectionString;
			if (user == null) throw new System.Data.NoNullAllowedException();
			_user = user;
		}
		/// <summary>
		/// Doubles single quotes in values pasted into quoted literals, e.g. ab'c becomes ab''c;
		/// null passes through.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
		#region IDataObject Members
		public DataSet Create(DataSet data)
		{
			// A new GUID is generated and set into the the uniqueID column.
			// Time stamps are also set here
			string newGUID = Guid.NewGuid().ToString();
			
			string currentUserID;
			DataRow dr;
			try
			{
				currentUserID = this._user.UniqueID;
				// The first row of the first table is stamped in place, so the caller's DataSet
				// holds the new uniqueID and audit values afterwards.
				dr = data.Tables[0].Rows[0];
				dr["uniqueID"] = newGUID;
				dr["ownerID"] = currentUserID;
				dr["createDate"] = DateTime.Now;
				dr["createdByID"] = currentUserID;
				dr["updateDate"] = DateTime.Now;
				dr["updatedByID"] = currentUserID;

				QueryRunner.ExecuteBatch(_connectionStr,
					QueryBuilder.BuildInsertString("Cases", dr));
			}
			catch (Exception e)
			{
				throw e;
			}
			// Reads the row back by GUID; throws unless exactly one row matches.
			return this.GetData(newGUID);
		}

		public DateTime Update(DataSet data)
		{
			try
			{
				string currentUserID = this._user.UniqueID;
				DataRow dr = data.Tables[0].Rows[0];
				// Set update audit details to this
				dr["updateDate"] = DateTime.Now;
				dr["updatedByID"] = currentUserID;

				StringBuilder sqlStr = new StringBuilder(
					QueryBuilder.BuildUpdateString("Cases",dr,"#caseID#")
					);
				// caseID is appended without quotes through its ToString, so the row must hold the
				// numeric caseID, e.g. 17 gives WHERE caseID = 17.
				sqlStr.Append(" WHERE caseID = ");
				sqlStr.Append(dr["caseID"]);

				QueryRunner.ExecuteBatch(this._connectionStr, sqlStr.ToString());
			}
			catch (Exception e)
			{
				throw e;
			}
			// Read after the update has run, so it is later than the updateDate written to the
			// row.
			return DateTime.Now;
		}

		public void Remove(string id)
		{
			// OLE-DB transaction example...
			System.Data.OleDb.OleDbConnection conn = null;
			System.Data.OleDb.OleDbTransaction trans = null;
			try
			{
				// One explicit connection lets the three deletes share a transaction; any failure
				// rolls all of them back and rethrows.
				conn = new System.Data.OleDb.OleDbConnection(_connectionStr);
				conn.Open();
				trans = conn.BeginTransaction();
				string query = string.Empty;
				// Matched on uniqueID, so id must be the case's GUID string; task and event links
				// use the same GUID in boGUID.
				query = "DELETE FROM cases WHERE uniqueID = '" + EscapeSql(id) + "'";
				QueryRunner.ExecuteBatch(conn,trans,query);
				query = "DELETE FROM tasks2bo WHERE boGUID = '" + EscapeSql(id) + "'";
				QueryRunner.ExecuteBatch(conn,trans,query);
				query = "DELETE FROM events2bo WHERE boGUID = '" + EscapeSql(id) + "'";
				QueryRunner.ExecuteBatch(conn,trans,query);
				trans.Commit();
			}
			catch (Exception e)
			{
				// Roll back transaction
				if (trans != null) trans.Rollback();
				throw e;
			}
			finally
			{
				// Closes the connection only if it actually opened.
				if (conn != null && conn.State == ConnectionState.Open) conn.Close();
			}
		}

		public DataSet GetData(string id)
		{
			string query = string.Empty;
			try
			{
				// Text that is not a GUID raises FormatException and switches to the numeric
				// caseID lookup; an accepted GUID is rewritten in lowercase hyphenated form.
				System.Guid guid = new System.Guid(id);
				query = "SELECT * FROM Cases WHERE uniqueID = '" + guid.ToString() + "'";
			}
			catch (FormatException)
			{
				// Text that is neither a GUID nor a whole number makes long.Parse throw, and that
				// exception leaves GetData.
				query = "SELECT * FROM Cases WHERE caseID = " + long.Parse(id);
			}
			try
			{
				DataSet ds = QueryRunner.ExecuteBatch(_connectionStr,query, "Case");
				// Zero matches and several matches both throw "Invalid Case ID!".
				if (ds.Tables["Case"].Rows.Count != 1) throw new Exception("Invalid Case ID!");
				return ds;
				
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region IFindOperations
		public DataSet Find()
		{
			
			try
			{
				// Lists the uniqueID of every case, highest caseID first.
				string query = QueryBuilder.Select().Column("uniqueID").From("Cases").OrderBy("caseID DESC").QueryString;
				return QueryRunner.ExecuteBatch(_connectionStr,query, "CasesGUIDs");
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		public DataSet Find(string findXml)
		{
			// Utils turns the find XML into where and order-by clauses; errors from these steps
			// are thrown outside the try.
			string where = Utils.FindXMLToWhereXML(findXml);
			string orderBy = Utils.FindXMLToOrderByXML(findXml);
			string query = QueryBuilder
					.Select().Column("uniqueID").From("Cases")
					.Where(Utils.FindXML2SQMLWhereClause(where))
					.OrderBy(Utils.FindXML2SQMLOrderByClause(orderBy))
					.QueryString;
			try
			{
				return QueryRunner.ExecuteBatch(_connectionStr,query, "CasesGUIDs");
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region IActivityOperations Members
		public System.Data.DataSet GetCompletedActivities(string id)
		{
			return ActivityOperations.GetCompletedActivities (id,_connectionStr);
		}

		public System.Data.DataSet GetOpenActivities(string id)
		{
			return ActivityOperations.GetOpenActivities (id,_connectionStr);
		}

		public System.Data.DataSet GetNotes(string id)
		{
			return ActivityOperations.GetNotes (id,_connectionStr);
		}
		#endregion

		#region IAttachmentsSupport Members

		public System.Data.DataSet GetAttachments(string id)
		{
			return null;
		}

		#endregion

	}
}
