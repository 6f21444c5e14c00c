using System;
using mivilio.CRM.Security.Collections;
using mivilio.CRM.Security;
using System.Text;

namespace mivilio.CRM.Web.utils
{
	/// <summary>
	/// Small helpers shared by the pages: the icons of the business object types, shortened texts.
	/// </summary>
	public class CommonFunctions
	{
		private const string _mediaFolder = "~/styles/default/media/";

		private CommonFunctions()
		{
		}

		/// <summary>
		/// The small icon of a business object type (as in the toolbox), null without a type.
		/// </summary>
		public static string getBOImageSmall(Type boType)
		{
			if (boType == null) return null;
			// The file name is the type name in lower case, e.g. a type named Order gives
			// "~/styles/default/media/but_order.gif".
			return _mediaFolder + "but_" + boType.Name.ToLower() + ".gif";
		}

		/// <summary>
		/// The big icon of a business object type (page titles), null without a type.
		/// </summary>
		public static string getBOImageBig(Type boType)
		{
			if (boType == null) return null;
			return _mediaFolder + "but_" + boType.Name.ToLower() + "_big.gif";
		}

		/// <summary>
		/// The text cut to the given length, ending in "..." when it was longer.
		/// </summary>
		public static string TruncateString(string text, int length)
		{
			// length must not be negative; a cut result is length + 3 characters, e.g. "abcdef"
			// with 4 gives "abcd...".
			if (text == null || text.Length <= length) return text;
			return text.Substring(0, length) + "...";
		}
	

		/// <summary>
		/// The ids of the users whose e-mail address is in the list (addresses separated by ';' or ','),
		/// separated by ';'.
		/// </summary>
		public static string getCRMUsersFromEmails(ICRMUser user, string emails)
		{
			StringBuilder ids = new StringBuilder();
			ICRMUserCollection users = CRMUser.GetUsers(user);
			// emails must not be null; Split on a null string throws NullReferenceException.
			foreach (string email in emails.Split(';', ','))
			{
				if (email.Trim().Length == 0)
					continue;
				foreach (ICRMUser u in users)
				{
					// Matching ignores case and surrounding spaces; unknown addresses are skipped,
					// and an address given twice gives its id twice.
					if (u.Email != null && string.Compare(u.Email.Trim(), email.Trim(), true) == 0)
					{
						if (ids.Length > 0)
							ids.Append(';');
						ids.Append(u.UniqueID);
						// Only the first user with that address is taken.
						break;
					}
				}
			}
			return ids.ToString();
		}
	
}
}
