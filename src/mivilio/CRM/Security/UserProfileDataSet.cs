/*
 * Builds the empty schema of a user profile: a single securityUserProfile table with its column
 * names and types. SecurityObject.Load adds any of these tables or columns that the DAO's data
 * lacks, so the names must match the database's columns, compared without regard to case.
 */
using System;
using System.Data;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// Data of a user's profile: the securityUserProfile row, keyed on the user's unique ID
	/// </summary>
	public class UserProfileDataSet : DataSet
	{
		public UserProfileDataSet() : base("UserProfileDataSet")
		{
			DataTable profile = Tables.Add("securityUserProfile");
			// This is a string holding the user's unique ID, unlike securityUsers.userID, which is
			// an int.
			profile.Columns.Add("userID", typeof(string));
			profile.Columns.Add("SMTPServer", typeof(string));
			// This is an int; MassEmail sets the transport port from it only when it differs from
			// 25.
			profile.Columns.Add("SMTPPort", typeof(int));
			profile.Columns.Add("SMTPUsername", typeof(string));
			profile.Columns.Add("SMTPPassword", typeof(string));
			profile.Columns.Add("UseSMTPAuthentication", typeof(bool));
			profile.Columns.Add("company", typeof(string));
			profile.Columns.Add("department", typeof(string));
			profile.Columns.Add("birthdate", typeof(DateTime));
			profile.Columns.Add("street", typeof(string));
			profile.Columns.Add("city", typeof(string));
			profile.Columns.Add("state", typeof(string));
			profile.Columns.Add("zip", typeof(string));
			profile.Columns.Add("country", typeof(string));
			profile.Columns.Add("phone", typeof(string));
			profile.Columns.Add("mobile", typeof(string));
			profile.Columns.Add("fax", typeof(string));
			profile.Columns.Add("employeeNr", typeof(string));
			profile.Columns.Add("title", typeof(string));
		}
	}
}
