/*
 * Stores e-mail templates in the MailTemplates table, keyed by a GUID string in templateID. Create
 * and Update stamp the caller's first row with the current user and time and write it through
 * QueryBuilder and QueryRunner, and Create reads the new row back by its GUID. GetData looks a
 * template up only by that GUID, and GetEmailTemplates lists the templates a user owns.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.DAO;

namespace mivilio.CRM.Mail.DAO
{
	/// <summary>
	/// Summary description for EmailTemplateMSADAO.
	/// </summary>
	class EmailTemplateMSADAO : IEmailTemplateDAO
	{
		/// <summary>
		/// Connection string passed to every QueryRunner call.
		/// </summary>
		protected string _connectionStr;
		/// <summary>
		/// Current user whose UniqueID fills ownerID and the audit columns.
		/// </summary>
		protected ICRMUser _user;
		protected EmailTemplateMSADAO()
		{
		}
		internal EmailTemplateMSADAO(string connectionString, ICRMUser user)
		{
			// Both arguments are required; a null one throws NoNullAllowedException.
			if (connectionString == null) throw new System.Data.NoNullAllowedException();
			_connectionStr = connectionString;
			if (user == null) throw new System.Data.NoNullAllowedException();
			_user = user;
		}
		/// <summary>
		/// Doubles single quotes so values stay inside their quoted literal; null passes through.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		#region IDataObject Members
		public DataSet Create(DataSet data)
		{
			// A new GUID is generated and set into the the templateID column.
			// Time stamps are also set here
			string newGUID = Guid.NewGuid().ToString();
			
			string currentUserID;
			DataRow dr;
			try
			{
				currentUserID = this._user.UniqueID;
				// The first row of the first table is stamped in place, so the caller's DataSet
				// holds the new templateID afterwards.
				dr = data.Tables[0].Rows[0];
				dr["templateID"] = newGUID;
				dr["ownerID"] = currentUserID;
				dr["createDate"] = DateTime.Now;
				dr["createdByID"] = currentUserID;
				dr["updateDate"] = DateTime.Now;
				dr["updatedByID"] = currentUserID;

				QueryRunner.ExecuteBatch(_connectionStr,
					QueryBuilder.BuildInsertString("MailTemplates", dr));
			}
			catch (Exception e)
			{
				throw e;
			}
			// Reads the template back by its new GUID; throws unless exactly one row matches.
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
					QueryBuilder.BuildUpdateString("MailTemplates",dr,"#templateID#createDate#createdByID#ownerID#")
					);
				sqlStr.Append(" WHERE templateID = '");
				// Convert.ToString accepts any column type, so a DBNull templateID becomes an
				// empty string here instead of throwing as a cast would.
				sqlStr.Append(EscapeSql(Convert.ToString(dr["templateID"])) + "'");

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
		}

		public DataSet GetData(string id)
		{
			// Only the GUID key is accepted; there is no numeric fallback as in the data DAOs.
			string query = "SELECT * FROM MailTemplates WHERE templateID = '" + EscapeSql(id) + "'";

			try
			{
				DataSet ds = QueryRunner.ExecuteBatch(_connectionStr,query, "EmailTemplates");
				// Zero matches and several matches both throw "Invalid MailTemplate ID!".
				if (ds.Tables["EmailTemplates"].Rows.Count != 1) throw new Exception("Invalid MailTemplate ID!");
				return ds;				
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region IEmailTemplateDAO Members
		public DataSet GetEmailTemplates(string userID)
		{
			// Returns the id, name and description of each template whose ownerID equals userID; a
			// user with no templates gets an empty table.
			string query = "SELECT templateID, templateName, templateDescription FROM MailTemplates WHERE ownerID = '" + EscapeSql(userID) + "'";
			try
			{
				return QueryRunner.ExecuteBatch(_connectionStr,query, "EmailTemplates");
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region IFindOperations Members

		public DataSet Find()
		{
			return null;
		}

		public DataSet Find(string findXml)
		{
			return null;
		}

		#endregion
	}
}
