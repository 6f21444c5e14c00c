#region Using directives

using System;
using System.Collections;

using mivilio.CRM.Data;
using mivilio.CRM.Licensing;
using mivilio.CRM.Security;

#endregion

namespace mivilio.CRM.Mail
{
	#region MassEmail

	/// <summary>
	/// Sends one mail to many records: to each its own copy, with the placeholders filled out from it.
	/// </summary>
	public sealed class MassEmail
	{
		private MassEmail() { }

		/// <summary>
		/// Sends the mail to every record (contact information) that has an address and accepts e-mail,
		/// through the user's SMTP server; with storeActivities each sent mail is kept as an activity of its record.
		/// </summary>
		public static void Send(ICRMUser user, ICollection businessObjects, CRMMail mail, bool storeActivities)
		{
			// The licence is read once per send; in demo mode every copy gets the advertisement
			// line.
			bool isDemo = LicenseUtility.GetLicenseInfo().IsDemo;

			ICRMUserProfile profile = user.Profile;
			SmtpMailTransport transport = new SmtpMailTransport(profile.SMTPServer, profile.SMTPUsername, profile.SMTPPassword);
			// The transport already defaults to 25.
			if (profile.SMTPPort != 25)
				transport.ServerPort = profile.SMTPPort;

			foreach (object o in businessObjects)
			{
				IContactInformation ci = o as IContactInformation;
				BusinessObject bo = o as BusinessObject;
				// Records are skipped silently if they are not both contact information and a
				// business object, lack an address, or decline e-mail.
				if (ci == null || bo == null || ci.Email == null || ci.Email.Trim().Length == 0 || !ci.AcceptsEmail)
					continue;

				// Filled out from the original on each pass, so one record's values never reach
				// the next.
				string subject = mail.Subject;
				string body = mail.Body;
				CRMMail.FillOutPlaceholders(ref subject, bo);
				CRMMail.FillOutPlaceholders(ref body, bo);

				// Cc and Bcc go with every copy.
				CRMMail single = new CRMMail(mail.From, ci.Email.Trim(), subject, mail.Cc, mail.Bcc, body);
				single.BodyFormat = mail.BodyFormat;
				// The copy gets its own list of the same paths; the advertisement changes only the
				// copy.
				single.Attachments.AddRange(mail.Attachments);
				if (isDemo)
					CRMMail.InsertAdvertisement(ref single);

				// A failing send throws and ends the loop; copies sent before it stay sent and
				// stored.
				CRMMail.SendMail(single, transport);

				if (storeActivities)
					CRMMail.StoreMailAsActivity(user, single, new BusinessObject[] { bo });
			}
		}
	}

	#endregion
}
