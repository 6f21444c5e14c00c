using System;
using System.Text;
using mivilio.CRM.Security;
using mivilio.CRM.Security.Collections;

namespace mivilio.CRM.Web.utils
{
	/// <summary>
	/// Look-up of CRM users by their e-mail addresses.
	/// </summary>
	public partial class CommonFunctions
	{
		/// <summary>
		/// The ids of the users whose e-mail address is in the list (addresses separated by ';' or ','),
		/// separated by ';'.
		/// </summary>
		public static string getCRMUsersFromEmails(ICRMUser user, string emails)
		{
			StringBuilder ids = new StringBuilder();
			ICRMUserCollection users = CRMUser.GetUsers(user);
			foreach (string email in emails.Split(';', ','))
			{
				if (email.Trim().Length == 0)
					continue;
				foreach (ICRMUser u in users)
				{
					if (u.Email != null && string.Compare(u.Email.Trim(), email.Trim(), true) == 0)
					{
						if (ids.Length > 0)
							ids.Append(';');
						ids.Append(u.UniqueID);
						break;
					}
				}
			}
			return ids.ToString();
		}
	}
}
