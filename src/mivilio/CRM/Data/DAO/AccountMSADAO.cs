/*
 * Reads and writes account rows in the Accounts table through OLE DB. Each method builds SQL text,
 * runs it through QueryRunner with the stored connection string, and returns the resulting DataSet
 * of full rows or uniqueID lists. Create and Update stamp audit columns on the caller's first row
 * before writing it, and Create then reads the new row back through GetData. Remove deletes an
 * account and the rows that refer to it in one transaction. Activity lookups are handed to
 * ActivityOperations.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for AccountMSADAO.
	/// </summary>
	class AccountMSADAO : IAccountDAO
	{
		/// <summary>
		/// Connection string used by every QueryRunner call and by the connection that Remove opens
		/// itself.
		/// </summary>
		protected string _connectionStr;
		/// <summary>
		/// Current user; its UniqueID fills ownerID and the created-by and updated-by columns.
		/// </summary>
		protected ICRMUser _user;
		protected AccountMSADAO()
		{
		}
		internal AccountMSADAO(string connectionString, ICRMUser user)
		{
			// Both arguments are required, and either being null throws NoNullAllowedException
			// before an instance exists.
			if (connectionString == null) throw new System.Data.NoNullAllowedException();
			_connectionStr = connectionString;
			if (user == null) throw new System.Data.NoNullAllowedException();
			_user = user;
		}
		/// <summary>
		/// Doubles each single quote so the value stays inside the quoted literal it is pasted
		/// into, e.g. O'Neil becomes O''Neil; null stays null and then concatenates as an empty
		/// string.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
		#region IAccountDAO members
		public DataSet GetContacts(string id)
		{
			try
			{
				// Contacts point to their account through the account's uniqueID string stored in
				// accountID; the result table is named AccountContactsGUIDs.
				string query = "SELECT uniqueID FROM Contacts WHERE accountID = '" + EscapeSql(id) + "'";
				DataSet ds = QueryRunner.ExecuteBatch(_connectionStr,query, "AccountContactsGUIDs");
				return ds;
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		public DataSet GetOpportunities(string id)
		{
			try
			{
				string query = "SELECT uniqueID FROM Opportunities WHERE accountID = '" + EscapeSql(id) + "'";
				DataSet ds = QueryRunner.ExecuteBatch(_connectionStr,query, "AccountOpportunitiesGUIDs");
				return ds;
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion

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
				// Only the first row of the first table is used, and it is changed in place, so
				// the caller's DataSet holds the new uniqueID and audit values afterwards; an
				// empty table throws here.
				dr = data.Tables[0].Rows[0];
				dr["uniqueID"] = newGUID;
				dr["ownerID"] = currentUserID;
				// createDate and updateDate come from two separate DateTime.Now reads, so they can
				// differ slightly.
				dr["createDate"] = DateTime.Now;
				dr["createdByID"] = currentUserID;
				dr["updateDate"] = DateTime.Now;
				dr["updatedByID"] = currentUserID;

				QueryRunner.ExecuteBatch(_connectionStr,
					QueryBuilder.BuildInsertString("Accounts", dr));
			}
			catch (Exception e)
			{
				throw e;
			}
			// Reading the row back by its GUID returns it as stored, and GetData throws unless
			// exactly one row matches.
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
					QueryBuilder.BuildUpdateString("Accounts",dr,"#accountID#")
					);
				sqlStr.Append(" WHERE uniqueID = '");
				// The cast needs uniqueID to hold a string; a DBNull value throws
				// InvalidCastException before any SQL runs.
				sqlStr.Append(EscapeSql((string) dr["uniqueID"]));
				sqlStr.Append("'");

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
			OleDbConnection conn = null;
			OleDbTransaction trans = null;
			try
			{
				// The connection is opened here rather than by QueryRunner so that all four
				// deletes share one transaction and either all commit or none do.
				conn = new OleDbConnection(_connectionStr);
				conn.Open();
				trans = conn.BeginTransaction();
				string query = string.Empty;
				query = "DELETE FROM accounts WHERE uniqueID = '" + EscapeSql(id) + "'";
				QueryRunner.ExecuteBatch(conn,trans,query);
				// Contacts are matched on accountID, so id must be the account's uniqueID GUID
				// string, not its numeric accountID.
				query = "DELETE FROM contacts WHERE accountID = '" + EscapeSql(id) + "'";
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
				// Closes only a connection that opened; if Open throws, trans is still null and no
				// rollback is tried.
				if (conn != null && conn.State == ConnectionState.Open) conn.Close();
			}
		}
		public DataSet GetData(string id)
		{
			string query = string.Empty;
			try
			{
				// new Guid throws FormatException for text that is not a GUID, which switches to
				// the numeric lookup below; an accepted GUID is rewritten in lowercase hyphenated
				// form. Example: "42" is not a GUID, so the query becomes SELECT * FROM Accounts
				// WHERE accountID = 42.
				System.Guid guid = new System.Guid(id);
				query = "SELECT * FROM Accounts WHERE uniqueID = '" + guid.ToString() + "'";
			}
			catch (FormatException)
			{
				// Text that is neither a GUID nor a whole number makes long.Parse throw, and that
				// exception leaves GetData.
				query = "SELECT * FROM Accounts WHERE accountID = " + long.Parse(id);
			}
			try
			{
				DataSet ds = QueryRunner.ExecuteBatch(_connectionStr,query, "Account");
				// Zero matches and several matches both throw, so a returned DataSet always has
				// exactly one row in its Account table.
				if (ds.Tables["Account"].Rows.Count != 1) throw new Exception("Invalid Account ID!");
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
				// Lists the uniqueID of every account, highest accountID first.
				string query = QueryBuilder.Select().Column("uniqueID").From("Accounts").OrderBy("accountID DESC").QueryString;
				return QueryRunner.ExecuteBatch(_connectionStr,query, "AccountsGUIDs");
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		public DataSet Find(string findXml)
		{
			// Utils first splits the find XML into where and order-by parts, then turns each into
			// an SQL clause; errors from these steps are thrown outside the try.
			string where = Utils.FindXMLToWhereXML(findXml);
			string orderBy = Utils.FindXMLToOrderByXML(findXml);
			string query = QueryBuilder
					.Select().Column("uniqueID").From("Accounts")
					.Where(Utils.FindXML2SQMLWhereClause(where))
					.OrderBy(Utils.FindXML2SQMLOrderByClause(orderBy))
					.QueryString;
			try
			{
				return QueryRunner.ExecuteBatch(_connectionStr,query, "AccountsGUIDs");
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
