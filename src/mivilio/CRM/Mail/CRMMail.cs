#region Using directives

using System;
using System.Collections;
using System.Net;
using System.Reflection;
using System.Web.Mail;

using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;

#endregion

namespace mivilio.CRM.Mail
{
	#region CRMMail

	/// <summary>
	/// An e-mail of the CRM: written from a template or by hand, sent through the user's SMTP server
	/// and kept as a completed e-mail task of the records it was sent to.
	/// </summary>
	public class CRMMail
	{
		#region Fields

		private string _from;
		private string _to;
		private string _subject;
		private string _cc;
		private string _bcc;
		private string _body;
		private MailFormat _bodyFormat = MailFormat.Text;
		/// <summary>
		/// Paths of the files to attach; each file is opened only when the mail is sent.
		/// </summary>
		private ArrayList _attachments = new ArrayList();

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a mail; to, cc and bcc may list several addresses separated by ';' or ','.
		/// </summary>
		public CRMMail(string from, string to, string subject, string cc, string bcc, string body)
		{
			_from = from;
			_to = to;
			_subject = subject;
			_cc = cc;
			_bcc = bcc;
			_body = body;
		}

		#endregion

		#region Properties

		public string From
		{
			get { return _from; }
		}

		public string To
		{
			get { return _to; }
		}

		public string Subject
		{
			get { return _subject; }
		}

		public string Cc
		{
			get { return _cc; }
		}

		public string Bcc
		{
			get { return _bcc; }
			set { _bcc = value; }
		}

		public string Body
		{
			get { return _body; }
		}

		/// <summary>
		/// Whether the body is HTML or plain text.
		/// </summary>
		public MailFormat BodyFormat
		{
			get { return _bodyFormat; }
			set { _bodyFormat = value; }
		}

		/// <summary>
		/// The paths of the files sent with the mail.
		/// </summary>
		public ArrayList Attachments
		{
			get { return _attachments; }
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Sends the mail through the SMTP server of the transport.
		/// </summary>
		public static void SendMail(CRMMail mail, SmtpMailTransport transport)
		{
			System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage();
			try
			{
				// MailAddress throws on a null or malformed sender before anything is sent.
				message.From = new System.Net.Mail.MailAddress(mail.From);
				AddAddresses(message.To, mail.To);
				AddAddresses(message.CC, mail.Cc);
				AddAddresses(message.Bcc, mail.Bcc);
				message.Subject = mail.Subject;
				message.Body = mail.Body;
				message.IsBodyHtml = (mail.BodyFormat == MailFormat.Html);
				// Each Attachment opens its file; disposing the message in finally closes them,
				// also when sending fails.
				foreach (string path in mail.Attachments)
					message.Attachments.Add(new System.Net.Mail.Attachment(path));

				System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(transport.Server, (int)transport.ServerPort);
				// Credentials are set only for a non-empty user name; otherwise the client sends
				// without logging on.
				if (transport.Username != null && transport.Username.Length > 0)
					client.Credentials = new NetworkCredential(transport.Username, transport.Password);
				client.Send(message);
			}
			finally
			{
				message.Dispose();
			}
		}

		/// <summary>
		/// Adds the line a mail sent with a demo licence carries.
		/// </summary>
		public static void InsertAdvertisement(ref CRMMail mail)
		{
			// Appends on every call, so call it once per mail. HTML gets <br> breaks, text gets
			// CRLFs.
			if (mail.BodyFormat == MailFormat.Html)
				mail._body += "<br><br>Sent with mivilio CRM (demo version).";
			else
				mail._body += "\r\n\r\nSent with mivilio CRM (demo version).";
		}

		/// <summary>
		/// Replaces the placeholders of the record's properties ($&lt;Type&gt;_&lt;Property&gt;, as the template
		/// editor inserts them) in the text with the record's values.
		/// </summary>
		public static void FillOutPlaceholders(ref string text, BusinessObject bo)
		{
			if (text == null || bo == null)
				return;

			// The prefix uses the runtime type's name, e.g. "$Contact_" for a Contact. Text
			// without it needs no work.
			string prefix = "$" + bo.GetType().Name + "_";
			if (text.IndexOf(prefix) < 0)
				return;

			// longest names first, so that $Contact_Name does not eat $Contact_NameX
			PropertyInfo[] properties = bo.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			// The sort key is (1000 - name length) as four digits, then the name. Name gives
			// "0996Name" and NameX gives "0995NameX", so longer names come first and equal lengths
			// sort by name. Indexers and write-only properties are left out.
			SortedList sorted = new SortedList();
			foreach (PropertyInfo info in properties)
				if (info.CanRead && info.GetIndexParameters().Length == 0)
					sorted[string.Format("{0:D4}{1}", 1000 - info.Name.Length, info.Name)] = info;

			foreach (PropertyInfo info in sorted.Values)
			{
				string placeholder = prefix + info.Name;
				if (text.IndexOf(placeholder) < 0)
					continue;

				// The getter runs only for placeholders present in the text.
				object value = info.GetValue(bo, null);
				string s;
				// Null and DateTime.MinValue (no date) become empty. Records show their
				// DisplayName and users their Name; other values go through Convert.ToString in
				// the current culture.
				if (value == null || (value is DateTime && (DateTime)value == DateTime.MinValue))
					s = string.Empty;
				else if (value is IBusinessObject)
					s = ((IBusinessObject)value).DisplayName;
				else if (value is ICRMUser)
					s = ((ICRMUser)value).Name;
				else
					s = Convert.ToString(value);
				// Replaces every occurrence of the placeholder.
				text = text.Replace(placeholder, s);
			}
		}

		/// <summary>
		/// Keeps the sent mail as a completed e-mail task of the user, related to the records.
		/// </summary>
		public static void StoreMailAsActivity(ICRMUser user, CRMMail mail, BusinessObject[] relatedTo)
		{
			// The task belongs to and is assigned to the sender, marked completed and due now.
			Task task = new Task(user);
			task.AssignedTo = user;
			task.Subject = mail.Subject;
			task.Description = mail.Body;
			task.DescriptionFormat = (mail.BodyFormat == MailFormat.Html) ? DescriptionFormat.Html : DescriptionFormat.Text;
			task.Type = TaskTypeValuesManager.EmailValue;
			task.Priority = TaskPriorityValuesManager.PriorityMediumValue;
			task.Status = TaskStatusValuesManager.CompletedValue;
			task.DateDue = DateTime.Now;
			// A null array or null entries only leave the task with fewer relations; Save runs at
			// once.
			if (relatedTo != null)
				foreach (BusinessObject bo in relatedTo)
					if (bo != null)
						task.RelatedTo.Add(bo);
			task.Save();
		}

		#endregion

		#region Helpers

		private static void AddAddresses(System.Net.Mail.MailAddressCollection addresses, string list)
		{
			// Splits on ';' and ','; entries are trimmed and blank ones skipped, so "x; y," adds
			// two. A null list adds nothing.
			if (list == null)
				return;
			foreach (string address in list.Split(';', ','))
				if (address.Trim().Length > 0)
					addresses.Add(address.Trim());
		}

		#endregion
	}

	#endregion
}
