using System;
using System.Data;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// Data of a role: the securityRoles row, its permissions as XML
	/// </summary>
	public class RoleDataSet : DataSet
	{
		/// <summary>
		/// Builds an empty securityRoles table. builtin is a boolean column, so a row where it is
		/// never set holds DBNull rather than false.
		/// </summary>
		public RoleDataSet() : base("RoleDataSet")
		{
			DataTable roles = Tables.Add("securityRoles");
			roles.Columns.Add("roleID", typeof(int));
			roles.Columns.Add("uniqueID", typeof(string));
			roles.Columns.Add("name", typeof(string));
			roles.Columns.Add("description", typeof(string));
			roles.Columns.Add("builtin", typeof(bool));
			roles.Columns.Add("permissions", typeof(string));
		}
	}
}
