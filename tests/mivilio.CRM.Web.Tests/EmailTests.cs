/*
 * Tests the site's e-mail features end to end against a real SMTP server. MailServer is used as an
 * xUnit class fixture, so it is built once before the EmailTests run and disposed after them. It
 * starts a local aiosmtpd process on a free port, points the administrator's SMTP profile at it,
 * and reads the maildir that process fills, so the tests can see what was actually delivered. The
 * tests create templates through the admin pages and insert contacts, accounts and a view straight
 * into the database with Execute. They then drive the send-e-mail and mass e-mail pages, reposting
 * hidden fields gathered by WithHidden, and check the delivered messages and the tasks stored as
 * activities.
 */
using System;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Test-only: an SMTP server on 127.0.0.1 (Debian's python3-aiosmtpd) that keeps each message it receives as a
	/// file of a maildir, and the administrator's profile naming it as his SMTP server.
	/// </summary>
	public class MailServer : IDisposable
	{
		/// <summary>
		/// The same CRM_TEST_SITE folder the other tests use; Execute reads web.config from it.
		/// </summary>
		static readonly string SiteFolder = Environment.GetEnvironmentVariable("CRM_TEST_SITE");
		/// <summary>
		/// User id of the administrator. The SMTP profile and the rows inserted by the tests are
		/// written for this id.
		/// </summary>
		const string AdminID = "13672fee-155a-4c2e-91e5-d61f6e9de8f4";
		/// <summary>
		/// The SMTP process, kept so Dispose can stop it. _folder below is the maildir root, made
		/// unique per fixture by a GUID and deleted in Dispose.
		/// </summary>
		readonly Process _server;
		readonly string _folder;

		public MailServer()
		{
			_folder = Path.Combine(Path.GetTempPath(), "mivilio-mail-" + Guid.NewGuid().ToString("N"));
			// A maildir needs tmp, new and cur before anything can be delivered into it. Delivered
			// messages end up in new, which MessagesTo reads.
			foreach (string sub in new string[] { "tmp", "new", "cur" })
				Directory.CreateDirectory(Path.Combine(_folder, sub));
			// Binding to port 0 lets the OS pick a free loopback port. The port is read and the
			// listener released so the SMTP server can take that port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			// -n skips the setuid step and -l sets the listen address. -c names the Mailbox
			// handler with the maildir as its argument, so each received message becomes one file.
			ProcessStartInfo start = new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + _folder);
			start.UseShellExecute = false;
			_server = Process.Start(start);
			// Polls up to 100 times, 100 ms apart (about ten seconds), until a connection
			// succeeds. If none does, the loop simply ends and setup carries on.
			for (int i = 0; i < 100; i++)
			{
				try { using (new TcpClient("127.0.0.1", port)) break; }
				catch (SocketException) { Thread.Sleep(100); }
			}
			// Deleting first lets the insert work whether or not a profile row already exists, so
			// each fixture run replaces it.
			Execute("DELETE FROM securityUserProfile WHERE userID = @id", "@id", AdminID);
			// Empty credentials with authentication off make the site send unauthenticated mail to
			// the local server on the chosen port.
			Execute("INSERT INTO securityUserProfile (userID, SMTPServer, SMTPPort, SMTPUsername, SMTPPassword, UseSMTPAuthentication) " +
				"VALUES (@id, N'127.0.0.1', @port, N'', N'', 0)", "@id", AdminID, "@port", port);
		}

		/// <summary>The messages received for an address (To, Cc or Bcc), as the server stored them.</summary>
		public string[] MessagesTo(string address)
		{
			System.Collections.ArrayList found = new System.Collections.ArrayList();
			foreach (string file in Directory.GetFiles(Path.Combine(_folder, "new")))
			{
				string message = File.ReadAllText(file);
				// Multiline makes ^ and $ match per line. With CRLF line ends the capture keeps
				// the trailing \r, which Trim removes below.
				Match rcpt = Regex.Match(message, "^X-RcptTo: (.*)$", RegexOptions.Multiline);
				if (Array.IndexOf(rcpt.Groups[1].Value.Trim().Split(new string[] { ", " }, StringSplitOptions.None), address) >= 0)
					found.Add(message);
			}
			return (string[])found.ToArray(typeof(string));
		}

		/// <summary>Runs a statement on the site's database.</summary>
		public static void Execute(string sql, params object[] parameters)
		{
			// The connection string is read afresh from the site's web.config on every call, taken
			// from the appSettings entry with key ConnectionString.
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(SiteFolder, "web.config"));
			using (SqlConnection connection = new SqlConnection(config.SelectSingleNode("//appSettings/add[@key='ConnectionString']/@value").Value))
			{
				connection.Open();
				SqlCommand command = new SqlCommand(sql, connection);
				// Parameters come in name/value pairs: ("@id", id, "@port", port) adds @id and
				// @port. An odd count makes parameters[i + 1] throw IndexOutOfRangeException.
				for (int i = 0; i < parameters.Length; i += 2)
					command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
				command.ExecuteNonQuery();
			}
		}

		public void Dispose()
		{
			// The process is killed only while it is still running. The maildir and everything in
			// it is then removed.
			if (!_server.HasExited) _server.Kill();
			_server.Dispose();
			Directory.Delete(_folder, true);
		}
	}

	/// <summary>
	/// E-mail through the running test copy of the site: templates (add, view, list, edit, clone, delete, pick),
	/// an e-mail to a contact with a template and an attachment kept as an activity, and a mass e-mail to a view's records.
	/// </summary>
	public class EmailTests : IClassFixture<MailServer>
	{
		/// <summary>
		/// The same administrator id the fixture uses. It is used to check template owners and as
		/// the owner of inserted rows.
		/// </summary>
		const string AdminID = "13672fee-155a-4c2e-91e5-d61f6e9de8f4";
		readonly MailServer _mail;

		/// <summary>
		/// xUnit passes in the one MailServer shared by all tests of this class.
		/// </summary>
		public EmailTests(MailServer mail)
		{
			_mail = mail;
		}

		#region Helpers
		/// <summary>Adds a text template through aeemailt.aspx and returns its id.</summary>
		internal static string AddTemplate(SiteClient site, string name, string subject, string body)
		{
			// Visibility "_rdbMeOnly" makes the administrator the owner, as
			// TemplateIsAddedShownAndListed checks. The lookup by the unique name then returns the
			// new id.
			site.Get("/admin/email/aeemailt.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtTemplateName", name, "_txtDescription", "For tests", "_txtSubject", subject,
				"_ddlEmailFormat", "text", "Visibility", "_rdbMeOnly", "_txtBody", body, "_btnSave", "Save"));
			return (string)CRMSite.Scalar("SELECT templateID FROM MSCRMEMAILTEMPLATES WHERE templateName = @p", name);
		}

		/// <summary>A contact of the administrator, stored as the add page stores it.</summary>
		static string AddContact(string firstName, string email, bool acceptsEmail)
		{
			// The row is written directly, bypassing the contact pages. lastName is always Tester,
			// which the template test expects in the filled-out text. acceptsEmail decides whether
			// a mass e-mail may reach the contact.
			string id = Guid.NewGuid().ToString();
			MailServer.Execute("INSERT INTO contacts (uniqueID, firstName, lastName, email, acceptsEmail, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@id, @first, N'Tester', @email, @accepts, 0, @owner, @now, @owner, @now, @owner)",
				"@id", id, "@first", firstName, "@email", email, "@accepts", acceptsEmail, "@owner", AdminID, "@now", DateTime.Now);
			return id;
		}

		/// <summary>The page's hidden inputs (any attribute order) with the given changes, as a browser posts them.</summary>
		static NameValueCollection WithHidden(SiteClient site, NameValueCollection changes)
		{
			NameValueCollection form = new NameValueCollection();
			// Each hidden input is matched whole, then its name and value separately, so attribute
			// order does not matter. Names starting with __ are skipped. Values are HTML-decoded,
			// so value="a&amp;b" posts a&b, and a missing value posts an empty string.
			foreach (Match m in Regex.Matches(site.Html, "<input [^>]*type=\"hidden\"[^>]*>"))
			{
				Match name = Regex.Match(m.Value, " name=\"([^\"]*)\"");
				Match value = Regex.Match(m.Value, " value=\"([^\"]*)\"");
				if (name.Success && !name.Groups[1].Value.StartsWith("__"))
					form[name.Groups[1].Value] = value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : "";
			}
			// Changes are applied last, so they override hidden fields of the same name.
			foreach (string key in changes.Keys) form[key] = changes[key];
			return form;
		}
		#endregion

		[Fact]
		public void TemplateIsAddedShownAndListed()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Welcome");
			string id = AddTemplate(site, name, "Hello", "Dear customer");

			Assert.NotNull(id);
			Assert.Equal("/admin/email/vemailt.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblName\">" + name + "</span>", site.Html);
			Assert.Contains("<span id=\"_lblType\">text</span>", site.Html);
			// mailType 0 is stored for the text format; the edit test sees 1 after switching to
			// html.
			Assert.Equal(0, Convert.ToInt32(CRMSite.Scalar("SELECT mailType FROM MSCRMEMAILTEMPLATES WHERE templateID = @p", id)));
			Assert.Equal(AdminID, CRMSite.Scalar("SELECT ownerID FROM MSCRMEMAILTEMPLATES WHERE templateID = @p", id));

			site.Get("/admin/email/emailtemplates.aspx");
			Assert.Contains(">" + name + "</a>", site.Html);
		}

		[Fact]
		public void TemplateForAllUsersHasNoOwner()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Shared");
			site.Get("/admin/email/aeemailt.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtTemplateName", name, "_txtSubject", "Shared", "Visibility", "_rdbAllUsers", "_btnSave", "Save"));

			// A template for all users stores NULL as its owner, which comes back as DBNull.Value
			// rather than null. It still shows in the administrator's list.
			Assert.Equal(DBNull.Value, CRMSite.Scalar("SELECT ownerID FROM MSCRMEMAILTEMPLATES WHERE templateName = @p", name));
			site.Get("/admin/email/emailtemplates.aspx");
			Assert.Contains(">" + name + "</a>", site.Html);
		}

		[Fact]
		public void TemplateWithoutNameIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/admin/email/aeemailt.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtTemplateName", "", "_txtSubject", "No name", "_btnSave", "Save"));

			Assert.Equal("/admin/email/aeemailt.aspx", site.Url.AbsolutePath);
			Assert.Contains("Please enter the template name.", site.Html);
			Assert.Null(CRMSite.Scalar("SELECT templateID FROM MSCRMEMAILTEMPLATES WHERE mailSubject = @p", "No name"));
		}

		[Fact]
		public void TemplateIsEditedAndCloned()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Edited");
			string id = AddTemplate(site, name, "Old subject", "Body");

			site.Get("/admin/email/aeemailt.aspx?id=" + id);
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", "New subject", "_ddlEmailFormat", "html", "_txtBody", "<b>Body</b>", "_btnSave", "Save"));
			Assert.Equal("New subject", CRMSite.Scalar("SELECT mailSubject FROM MSCRMEMAILTEMPLATES WHERE templateID = @p", id));
			Assert.Equal(1, Convert.ToInt32(CRMSite.Scalar("SELECT mailType FROM MSCRMEMAILTEMPLATES WHERE templateID = @p", id)));
			Assert.Contains("<span id=\"_lblEmailBody\"><b>Body</b></span>", site.Html);

			// Clone leads to an edit form filled from this template. Saving it under a new name
			// adds a second row with the same subject, and the original keeps its name.
			CRMSite.Submit(site, CRMSite.Form("_btnClone", "Clone"));
			string copy = CRMSite.Unique("Copy");
			CRMSite.Submit(site, CRMSite.Form("_txtTemplateName", copy, "_btnSave", "Save"));
			Assert.Equal("New subject", CRMSite.Scalar("SELECT mailSubject FROM MSCRMEMAILTEMPLATES WHERE templateName = @p", copy));
			Assert.Equal(name, CRMSite.Scalar("SELECT templateName FROM MSCRMEMAILTEMPLATES WHERE templateID = @p", id));
		}

		[Fact]
		public void TemplateIsDeletedFromTheListAndFromItsPage()
		{
			SiteClient site = CRMSite.Administrator();
			string first = AddTemplate(site, CRMSite.Unique("Listed"), "S", "B");
			string second = AddTemplate(site, CRMSite.Unique("Viewed"), "S", "B");

			site.Get("/admin/email/emailtemplates.aspx");
			// The delete link's AsyncRequest call carries the template id as its argument.
			// Replaying it as __EVENTTARGET and __EVENTARGUMENT deletes that template, and the id
			// vanishes from the returned list.
			Match delete = Regex.Match(site.Html, "AsyncRequest\\(&#39;([^&]*_hlkDelete)&#39;,&#39;" + first + "&#39;");
			site.PostBack(CRMSite.Form("__EVENTTARGET", delete.Groups[1].Value, "__EVENTARGUMENT", first));
			Assert.Null(CRMSite.Scalar("SELECT templateID FROM MSCRMEMAILTEMPLATES WHERE templateID = @p", first));
			Assert.DoesNotContain(first, site.Html);

			site.Get("/admin/email/vemailt.aspx?id=" + second);
			CRMSite.Submit(site, CRMSite.Form("_btnDelete", "Delete"));
			Assert.Equal("/admin/email/emailtemplates.aspx", site.Url.AbsolutePath);
			Assert.Null(CRMSite.Scalar("SELECT templateID FROM MSCRMEMAILTEMPLATES WHERE templateID = @p", second));
		}

		[Fact]
		public void PickedTemplateIsFilledOutForTheContact()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Picked");
			string id = AddTemplate(site, name, "Offer", "Dear $Contact_FirstName $Contact_LastName,\nhere it is.");
			string contact = AddContact("Picky", "picky@example.org", true);

			// Opening the contact first follows a user's path to the send page. The final
			// assertion expects the send to return to the contact's page.
			site.Get("/viewcontact.aspx?id=" + contact);
			site.Get("/tools/sendanemail.aspx?bot=Contact&boid=" + contact);
			// The send page's URL and HTML are kept because opening the picker replaces the
			// client's current page.
			Uri sendPage = site.Url;
			string sendHtml = site.Html;
			site.Get("/tools/templatepicker.aspx?keepAttach=1");
			Assert.Contains("SelectTemplate(&quot;" + id + "&quot;)'>" + name + "</a>", site.Html);

			// the picker is a popup: the message window posts its own form back
			site.Url = sendPage;
			site.Html = sendHtml;
			// Setting _hdnTemplateID stands in for the picker's SelectTemplate. The postback fills
			// in the subject and body for this contact, so "$Contact_FirstName $Contact_LastName"
			// becomes "Picky Tester".
			CRMSite.Submit(site, WithHidden(site, CRMSite.Form("_hdnTemplateID", id)));
			Assert.Contains("value=\"Offer\"", site.Html);
			Assert.Contains("Dear Picky Tester,", site.Html);
			// The filled-out message is sent as text with an empty Bcc.
			CRMSite.Submit(site, WithHidden(site, CRMSite.Form("_ddlMailFormat", "text", "_txtBcc", "", "_btnSend", "Send")));
			Assert.Equal("/viewcontact.aspx", site.Url.AbsolutePath);
		}

		[Fact]
		public void EmailWithAttachmentIsSentToTheContactAndKeptAsActivity()
		{
			SiteClient site = CRMSite.Administrator();
			string contact = AddContact("Mailed", "mailed@example.org", true);
			// The account is inserted directly so the message can be related to it as a second
			// record.
			string account = Guid.NewGuid().ToString();
			string accountName = CRMSite.Unique("Mailed account");
			MailServer.Execute("INSERT INTO accounts (uniqueID, name, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@id, @name, 0, @owner, @now, @owner, @now, @owner)", "@id", account, "@name", accountName, "@owner", AdminID, "@now", DateTime.Now);
			string subject = CRMSite.Unique("Offer");

			site.Get("/viewcontact.aspx?id=" + contact);
			site.Get("/tools/sendanemail.aspx?bot=Contact&boid=" + contact);
			// The message fields are built now but posted only after the attachment round trip,
			// together with the relation fields added below.
			NameValueCollection message = CRMSite.Form("_txtSubject", subject, "_ddlMailFormat", "text", "_txtBody", "See the file.", "_txtBcc", "");
			// Attach Files carries the subject along and leads to AttachFilesToEmail.aspx. The
			// file goes into the first upload slot, and Continue returns to the send page, which
			// then lists the attached file name.
			CRMSite.Submit(site, WithHidden(site, CRMSite.Form("_txtSubject", subject, "btnAttachFiles", "Attach Files")));
			Assert.Equal("/tools/AttachFilesToEmail.aspx", site.Url.AbsolutePath);
			site.PostBackFile(CRMSite.Form("btnContinueToMessage", "Continue"), "attachFiles$flUpload0", "offer.txt", "the offer");
			Assert.Equal("/tools/sendanemail.aspx", site.Url.AbsolutePath);
			Assert.Contains(">offer.txt</span>", site.Html);

			// related to the account as well
			message["_ddlBOs2"] = "Account";
			message["_hdn_BO2"] = "Account";
			message["_boCtrl__txtBO2$_ID"] = account;
			message["_boCtrl__txtBO2$_txtName"] = accountName;
			message["_btnSend"] = "Send";
			// WithHidden reads the send page as it came back from attaching, so that page's hidden
			// fields go along with the send.
			CRMSite.Submit(site, WithHidden(site, message));
			Assert.Equal("/viewcontact.aspx", site.Url.AbsolutePath);

			string[] sent = _mail.MessagesTo("mailed@example.org");
			// Exactly one message reaches the contact. Its raw text shows the subject header, the
			// body and the attachment's filename parameter.
			Assert.Equal(1, sent.Length);
			Assert.Contains("Subject: " + subject, sent[0]);
			Assert.Contains("See the file.", sent[0]);
			Assert.Contains("filename=offer.txt", sent[0]);
			// The sent e-mail is kept as a completed task of type Email, linked in bo2bo as the
			// slave of both the contact and the account.
			string task = (string)CRMSite.Scalar("SELECT uniqueID FROM tasks WHERE subject = @p", subject);
			Assert.Equal("Email", CRMSite.Scalar("SELECT type FROM tasks WHERE uniqueID = @p", task));
			Assert.True(Convert.ToBoolean(CRMSite.Scalar("SELECT isCompleted FROM tasks WHERE uniqueID = @p", task)));
			Assert.Equal(contact, CRMSite.Scalar("SELECT masterBOGUID FROM bo2bo WHERE masterBOType = 'mivilio.CRM.Data.Contact' AND slaveBOGUID = @p", task));
			Assert.Equal(account, CRMSite.Scalar("SELECT masterBOGUID FROM bo2bo WHERE masterBOType = 'mivilio.CRM.Data.Account' AND slaveBOGUID = @p", task));
		}

		[Fact]
		public void EmailWithoutSubjectIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string contact = AddContact("Unsent", "unsent@example.org", true);

			site.Get("/tools/sendanemail.aspx?bot=Contact&boid=" + contact);
			CRMSite.Submit(site, WithHidden(site, CRMSite.Form("_txtSubject", "", "_ddlMailFormat", "text", "_txtBody", "No subject", "_btnSend", "Send")));

			Assert.Equal("/tools/sendanemail.aspx", site.Url.AbsolutePath);
			Assert.Contains("Please enter the subject.", site.Html);
			// A refused e-mail delivers nothing to the server.
			Assert.Equal(0, _mail.MessagesTo("unsent@example.org").Length);
		}

		[Fact]
		public void MassEmailGoesToTheCheckedRecordsThatAcceptEmail()
		{
			SiteClient site = CRMSite.Administrator();
			string template = AddTemplate(site, CRMSite.Unique("Newsletter"), "News for $Contact_FirstName", "Hello $Contact_FirstName");
			// A random six-character suffix makes each first name unique, so the page regex and
			// MessagesTo find only this run's contacts.
			string first = "Reader" + Guid.NewGuid().ToString("N").Substring(0, 6);
			AddContact(first, first + "@example.org", true);
			string skipped = "Skipped" + Guid.NewGuid().ToString("N").Substring(0, 6);
			AddContact(skipped, skipped + "@example.org", true);
			string optedOut = "OptedOut" + Guid.NewGuid().ToString("N").Substring(0, 6);
			AddContact(optedOut, optedOut + "@example.org", false);
			string view = Guid.NewGuid().ToString();
			// A contact view (isDataReport 0), inserted directly, gives the wizard's first step
			// something to pick.
			MailServer.Execute("INSERT INTO MSCRMREPORTS (uniqueID, name, boType, isDataReport, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@id, @name, N'mivilio.CRM.Data.Contact', 0, @owner, @now, @owner, @now, @owner)",
				"@id", view, "@name", CRMSite.Unique("All contacts"), "@owner", AdminID, "@now", DateTime.Now);

			site.Get("/admin/email/massemail.aspx?bot=Contact");
			CRMSite.Submit(site, CRMSite.Form("_rdlStep1Views", view, "_btnNext", "Next >"));
			Assert.Contains(first + " Tester", site.Html);
			// Finds the target grid's checkbox whose next cell starts with the skipped contact's
			// name. That checkbox is then posted with a null value so this one contact is left
			// out.
			Match row = Regex.Match(site.Html, "name=\"(_dgTargets\\$Item\\d+\\$_chkSelTarget)\"[^>]*>\\s*</td><td>\\s*" + skipped);
			CRMSite.Submit(site, CRMSite.Form(row.Groups[1].Value, null, "_btnNext", "Next >"));
			// Step 3 picks the template with BCC unchecked. The next two posts pass the last step
			// and send.
			CRMSite.Submit(site, CRMSite.Form("_rdlStep3Templates", template, "_chkStep3BCC", null, "_btnNext", "Next >"));
			CRMSite.Submit(site, CRMSite.Form("_btnNext", "Next >"));
			CRMSite.Submit(site, CRMSite.Form("_btnSend", "Send"));
			Assert.Contains("The e-mails have been sent.", site.Html);

			string[] sent = _mail.MessagesTo(first + "@example.org");
			Assert.Equal(1, sent.Length);
			Assert.Contains("Hello " + first, sent[0]);
			// Neither the unchecked contact nor the one with acceptsEmail false receives anything.
			Assert.Equal(0, _mail.MessagesTo(skipped + "@example.org").Length);
			Assert.Equal(0, _mail.MessagesTo(optedOut + "@example.org").Length);
			// One task is stored per delivered e-mail, with the filled-out body "Hello <first
			// name>" as its description.
			Assert.Equal(1, Convert.ToInt32(CRMSite.Scalar("SELECT COUNT(*) FROM tasks WHERE description = @p", "Hello " + first)));
		}
	}
}
