/*
 * Reads and saves a user's role links in a table that pairs userGUID with roleGUID. Reads select
 * roleGUID rows for one userGUID into a DataSet, either a new one or one the caller supplies.
 * Saving takes the user id from the first row of the user table in the same DataSet, then applies
 * the role table's changes through insert and delete commands only, passing no update command.
 */
using System;
using System.Data;

using mivilio.CRM.Data.Utilities;


namespace mivilio.CRM.Security.DB
{
	/// <summary>
	/// Summary description for CRMUserRolesDBDAO.
	/// </summary>
	internal class CRMUserRolesDBDAO : CRMSecurityDBDAO
	{
		internal CRMUserRolesDBDAO()
		{
		}

		protected override string COLUMNS
		{
			get
			{
				return "userGUID,roleGUID";
			}
		}

		protected override string TableName
		{
			get
			{
				return GetTableName();
			}
		}

		public static string GetTableName()
		{
			return "securityUserRoles";
		}

		protected DBCommandWrapper UserRolesCommand(string UserID)
		{
			// An empty string is rejected the same as null, and both raise ArgumentNullException.
			if (UserID == null || UserID.Length == 0)
				throw new ArgumentNullException("UserID");

			DBCommandWrapper dbCommandWrapper = CommandBuilder.GetSelectCommand(TableName, new string[] {"roleGUID"}, "userGUID", UserID);

			return dbCommandWrapper;
		}

		public DataSet GetUserRoles(string UserID)
		{
			DataSet ds = new DataSet();

			GetUserRoles(UserID, ds);

			return ds;
		}

		/// <summary>
		/// Rows are added to the passed DataSet, so the caller can gather the roles alongside
		/// tables it already holds.
		/// </summary>
		public void GetUserRoles(string UserID, DataSet data)
		{
			ExecuteQuery(UserRolesCommand(UserID), data);
		}

		public void UpdateUserRoles(DataSet dsUser)
		{
			if (dsUser == null)
				throw new ArgumentNullException("dsUser");

			// The DataSet must hold the user table with at least one row, or this indexing throws
			// before anything is saved.
			string userID = (string) dsUser.Tables[CRMUserDBDAO.GetTableName()].Rows[0]["uniqueID"];
			DataTable tblUserRoles = dsUser.Tables[TableName];

			// Role rows are saved with a Delete and Insert instead of an Update
			// to avoid raising flags with @@rowcount

			SecurityDB.UpdateDataSet(dsUser, 
				TableName,  
				CommandBuilder.GetInsertCommand(tblUserRoles, new string[] {}, new string[] {"userGUID"}, new DbType[] {DbType.String}, new object[] {userID}),
				null,
				CommandBuilder.GetDeleteCommand(tblUserRoles, new string[] {"roleGUID"}, new string[] {"userGUID"}, new DbType[] {DbType.String}, new object[] {userID})
				);
		}
	}
}
