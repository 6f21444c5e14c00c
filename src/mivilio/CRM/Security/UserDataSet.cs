using System;
using System.Data;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// Data of a user: the securityUsers row and the user's securityUserRoles rows
	/// (the roles link table holds only the role, the DAO adds the user when saving)
	/// </summary>
	public class UserDataSet : DataSet
	{
		/// <summary>
		/// CRMUserDBDAO.Update never writes the password column. Password changes go through its
		/// SetPassword methods instead of Save.
		/// </summary>
		public UserDataSet() : base("UserDataSet")
		{
			DataTable users = Tables.Add("securityUsers");
			users.Columns.Add("userID", typeof(int));
			users.Columns.Add("firstName", typeof(string));
			users.Columns.Add("lastName", typeof(string));
			users.Columns.Add("logonID", typeof(string));
			users.Columns.Add("email", typeof(string));
			users.Columns.Add("uniqueID", typeof(string));
			users.Columns.Add("isActive", typeof(bool));
			users.Columns.Add("password", typeof(string));

			DataTable roles = Tables.Add("securityUserRoles");
			roles.Columns.Add("roleGUID", typeof(string));
		}
	}
}
