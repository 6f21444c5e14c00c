/*
 * Drives the running test copy of the CRM site over HTTP and checks its answers against its pages
 * and its SQL Server database. Helpers seed the database directly (tasks, events, a user with a
 * role) and toggle the licence marker file, then each test logs on through SiteClient and follows
 * the resulting URL and HTML. Tests share the site's database, the licence marker and the
 * admin/admin account, so each test sets the licence state it needs first. The password test
 * restores the old password in a finally block so later logons as admin/admin still work.
 */
using System;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Logon, home page, logoff and password change through the running test copy of the site (build/test.sh starts it).
	/// </summary>
	public class LogonTests
	{
		/// <summary>
		/// Both locations come from the environment; if CRM_TEST_SITE is unset, Path.Combine in
		/// Licence and ConnectionString throws ArgumentNullException.
		/// </summary>
		static readonly string SiteUrl = Environment.GetEnvironmentVariable("CRM_TEST_URL");
		static readonly string SiteFolder = Environment.GetEnvironmentVariable("CRM_TEST_SITE");
		/// <summary>
		/// Owner, creator and updater of every task and event the helpers insert, so these records
		/// belong to the administrator who logs on in the tests.
		/// </summary>
		const string AdminID = "13672fee-155a-4c2e-91e5-d61f6e9de8f4";

		#region Helpers
		/// <summary>Behind the licence check (LicenceModule in the test copy) or not.</summary>
		static void Licence(bool passed)
		{
			// The marker lives in the site's App_Data folder; its presence, not its content, is
			// what the helper controls.
			string marker = Path.Combine(SiteFolder, Path.Combine("App_Data", "licence.passed"));
			// WriteAllText creates the marker as an empty file, or empties it if it already
			// exists.
			if (passed) File.WriteAllText(marker, "");
			else if (File.Exists(marker)) File.Delete(marker);
		}

		/// <summary>
		/// Returns the client after the logon postback, so callers judge success by the path it
		/// ended on: /default.aspx when accepted, /user/logon.aspx when refused.
		/// </summary>
		static SiteClient LogOn(string user, string password)
		{
			SiteClient site = new SiteClient(SiteUrl);
			// The logon page is loaded first so the postback below is made from that page with its
			// fields filled in.
			site.Get("/user/logon.aspx");
			NameValueCollection form = new NameValueCollection();
			form["_txtUserID"] = user;
			form["_txtPassword"] = password;
			form["_btnLogon"] = "Log on";
			site.PostBack(form);
			return site;
		}

		/// <summary>
		/// Leaves the client on whatever page the save leads to;
		/// ChangedPasswordLogsOnAndTheOldOneNot relies on staying on /user/changepassword.aspx when
		/// the confirmation differs.
		/// </summary>
		static void ChangePassword(SiteClient site, string oldPassword, string newPassword, string confirmation = null)
		{
			site.Get("/user/changepassword.aspx");
			NameValueCollection form = new NameValueCollection();
			form["_txtOldPassword"] = oldPassword;
			form["_txtNewPassword"] = newPassword;
			// Only null falls back to the new password; an empty string is posted as an empty
			// confirmation.
			form["_txtConfirmNewPassword"] = confirmation ?? newPassword;
			form["_btnSave"] = "Save";
			site.PostBack(form);
		}

		/// <summary>The site's database.</summary>
		static string ConnectionString
		{
			get
			{
				XmlDocument config = new XmlDocument();
				config.Load(Path.Combine(SiteFolder, "web.config"));
				// The XPath takes the value attribute of the appSettings entry keyed
				// ConnectionString; if that entry is missing, SelectSingleNode returns null and
				// .Value throws. The file is reread on every access.
				return config.SelectSingleNode("//appSettings/add[@key='ConnectionString']/@value").Value;
			}
		}

		/// <summary>Runs a statement on the site's database with the parameters @id, @subject, @due, @owner, @now.</summary>
		static string Insert(string sql, string subject, DateTime dateDue)
		{
			// A fresh GUID for each row, returned so tests can find the row again in the page HTML
			// or the database.
			string id = Guid.NewGuid().ToString();
			using (SqlConnection connection = new SqlConnection(ConnectionString))
			{
				connection.Open();
				SqlCommand command = new SqlCommand(sql, connection);
				command.Parameters.AddWithValue("@id", id);
				command.Parameters.AddWithValue("@subject", subject);
				command.Parameters.AddWithValue("@due", dateDue);
				command.Parameters.AddWithValue("@owner", AdminID);
				command.Parameters.AddWithValue("@now", DateTime.Now);
				command.ExecuteNonQuery();
			}
			return id;
		}

		/// <summary>An open task of the administrator.</summary>
		static string AddTask(string subject, DateTime dateDue)
		{
			return Insert("INSERT INTO tasks (uniqueID, subject, status, isCompleted, priority, dateDue, isDeleted, ownerID, createDate, createdByID, " +
				"updateDate, updatedByID) VALUES (@id, @subject, N'Not Started', 0, N'Normal', @due, 0, @owner, @now, @owner, @now, @owner)", subject, dateDue);
		}

		/// <summary>A one-hour meeting of the administrator.</summary>
		static string AddEvent(string subject, DateTime dateDue)
		{
			return Insert("INSERT INTO events (uniqueID, subject, type, isPrivate, is24hEvent, dateDue, duration, isDeleted, ownerID, createDate, createdByID, " +
				"updateDate, updatedByID) VALUES (@id, @subject, N'Meeting', 0, 0, @due, " + TimeSpan.FromHours(1).Ticks + ", 0, @owner, @now, @owner, @now, @owner)", subject, dateDue);
		}
		/// <summary>A user in a role with the given permissions ("Contact=Access", ...); the password is the logon.</summary>
		static void AddUser(string logon, params string[] permissions)
		{
			// New GUIDs for both the role and the user, so calling this twice with the same logon
			// still gives distinct keys.
			string role = Guid.NewGuid().ToString(), user = Guid.NewGuid().ToString();
			StringBuilder xml = new StringBuilder("<MSCRMROLE STRUCTURE_VERSION=\"1.0\" NAME=\"" + logon + "\"><DESCRIPTION VALUE=\"\" />");
			foreach (string permission in permissions)
			{
				// Each permission must contain '='; "Contact=Add" gives NAME="Contact"
				// VALUE="Add", while a string without '=' makes nameValue[1] throw
				// IndexOutOfRangeException.
				string[] nameValue = permission.Split('=');
				xml.AppendFormat("<PERMISSION CLASS=\"mivilio.CRM.Security.CRMPermission\" NAME=\"{0}\" VALUE=\"{1}\" />", nameValue[0], nameValue[1]);
			}
			xml.Append("</MSCRMROLE>");
			// Stored password is Base64 of the SHA-1 of the logon's UTF-16 bytes: a 20-byte
			// digest, so 28 characters. This is why the user logs on with the logon as password.
			string password = Convert.ToBase64String(new SHA1CryptoServiceProvider().ComputeHash(Encoding.Unicode.GetBytes(logon)));
			using (SqlConnection connection = new SqlConnection(ConnectionString))
			{
				connection.Open();
				// One batch creates the role, the active user and the link row between them; the
				// user is tied to the role only through securityUserRoles.
				SqlCommand command = new SqlCommand("INSERT INTO securityRoles (uniqueID, name, description, builtin, permissions) VALUES (@role, @logon, N'', 0, @xml); " +
					"INSERT INTO securityUsers (firstName, lastName, logonID, email, uniqueID, isActive, password) VALUES (N'Sales', N'Clerk', @logon, N'clerk@localhost', @user, 1, @password); " +
					"INSERT INTO securityUserRoles (userGUID, roleGUID) VALUES (@user, @role)", connection);
				command.Parameters.AddWithValue("@role", role);
				command.Parameters.AddWithValue("@user", user);
				command.Parameters.AddWithValue("@logon", logon);
				command.Parameters.AddWithValue("@xml", xml.ToString());
				command.Parameters.AddWithValue("@password", password);
				command.ExecuteNonQuery();
			}
		}
		#endregion

		[Fact]
		public void LogonPageRenders()
		{
			SiteClient site = new SiteClient(SiteUrl);
			site.Get("/user/logon.aspx");
			Assert.Contains("Welcome to mivilio CRM", site.Html);
			Assert.Contains("name=\"_txtUserID\"", site.Html);
			Assert.Contains("name=\"_txtPassword\"", site.Html);
		}

		/// <summary>
		/// The web server answers a missing static file (the browser's favicon.ico) and the hidden folders itself, so
		/// ASP.NET's error page never enters the session's page history; pages say they are UTF-8.
		/// </summary>
		[Fact]
		public void MissingFilesAreNotFoundAndPagesSayUtf8()
		{
			// Both a missing file and a file under bin must come back as 404.
			foreach (string path in new string[] { "/favicon.ico", "/bin/msCRMBO.dll" })
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SiteUrl + path);
				// With redirects off, a redirect to an error page would surface as a 3xx here
				// instead of being followed.
				request.AllowAutoRedirect = false;
				// GetResponse throws WebException for a 404; its Response holds the server's
				// status code.
				WebException missing = Assert.Throws<WebException>(delegate { request.GetResponse(); });
				Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)missing.Response).StatusCode);
			}
			using (WebResponse page = WebRequest.Create(SiteUrl + "/user/logon.aspx").GetResponse())
				Assert.Equal("text/html; charset=utf-8", page.ContentType);
		}

		[Fact]
		public void LogonIsRefusedWithoutLicence()
		{
			// Removes the marker so the licence check blocks the logon.
			Licence(false);
			SiteClient site = LogOn("admin", "admin");
			Assert.Equal("/user/logon.aspx", site.Url.AbsolutePath);
			// The refusal leaves the message label empty, unlike a wrong password.
			Assert.Contains("<span id=\"_lblMessage\" class=\"errorMessage\"></span>", site.Html);
			// Without a licensed logon, the home page sends the client back to the logon page.
			site.Get("/default.aspx");
			Assert.Equal("/user/logon.aspx", site.Url.AbsolutePath);
		}

		[Fact]
		public void AdministratorReachesTodaysTasksAndLogsOff()
		{
			Licence(true);
			AddTask("Call the customer back", DateTime.Today.AddHours(17));
			AddEvent("Team meeting", DateTime.Today.AddHours(10));
			SiteClient site = LogOn("admin", "admin");
			Assert.Equal("/default.aspx", site.Url.AbsolutePath);
			Assert.Contains("class=\"userName\">System Administrator</span>", site.Html);
			Assert.Contains(">Call the customer back</a>", site.Html);
			// The short date is formatted with the test process's culture, so it only matches if
			// the site renders dates the same way.
			Assert.Contains(DateTime.Today.ToShortDateString(), site.Html);
			Assert.Contains(">Team meeting</a>", site.Html);
			// Group 1 is the href of the help link that opens in a new window; it is resolved
			// against the current page URL before requesting it.
			Match help = Regex.Match(site.Html, "href=\"([^\"]*/help/[^\"]*)\" target=\"_blank\"");
			using (WebResponse guide = WebRequest.Create(new Uri(site.Url, help.Groups[1].Value)).GetResponse())
				Assert.Equal("application/pdf", guide.ContentType);

			// Posts back as the user-info sign-out link with no extra fields; afterwards the home
			// page must be refused again.
			site.Click("_userInfo$_lnkSignOut", new NameValueCollection());
			Assert.Equal("/user/logon.aspx", site.Url.AbsolutePath);
			site.Get("/default.aspx");
			Assert.Equal("/user/logon.aspx", site.Url.AbsolutePath);
		}

		[Fact]
		public void TheHomePageOffersOnlyWhatTheUsersRolesAllow()
		{
			Licence(true);
			// Contacts get access and add, leads only access, accounts nothing; the assertions
			// below expect the toolbox rows to follow that split differently from the footer
			// cells.
			AddUser("clerk", "Contact=Access", "Contact=Add", "Lead=Access");
			SiteClient site = LogOn("clerk", "clerk");
			Assert.Equal("/default.aspx", site.Url.AbsolutePath);
			Assert.Contains("id=\"_toolbox__rowContact\"", site.Html);
			Assert.DoesNotContain("id=\"_toolbox__rowLead\"", site.Html);
			Assert.DoesNotContain("id=\"_toolbox__rowAccount\"", site.Html);
			Assert.Contains("id=\"_footer__cellContacts\"", site.Html);
			Assert.Contains("id=\"_footer__cellLeads\"", site.Html);
			Assert.DoesNotContain("id=\"_footer__cellAccounts\"", site.Html);
		}

		[Fact]
		public void ClosingATaskOnTheHomePageCompletesIt()
		{
			Licence(true);
			string id = AddTask("Send the offer", DateTime.Today.AddHours(12));
			SiteClient site = LogOn("admin", "admin");
			// Single-line mode lets '.' cross line breaks, while (?:(?!</tr>).)* keeps the match
			// inside one table row. Group 1 is the postback target of that row's Close link, such
			// as _dgTasks$ctl03$_lbtClose, and &#39; is the HTML-encoded apostrophe.
			Match close = Regex.Match(site.Html, "__doPostBack\\(&#39;(_dgTasks\\$ctl\\d+\\$_lbtClose)&#39;,&#39;&#39;\\)\">Close</a>(?:(?!</tr>).)*viewtask\\.aspx\\?id=" + id, RegexOptions.Singleline);
			Assert.True(close.Success);
			site.Click(close.Groups[1].Value, new NameValueCollection());

			using (SqlConnection connection = new SqlConnection(ConnectionString))
			{
				connection.Open();
				SqlCommand command = new SqlCommand("SELECT status FROM tasks WHERE uniqueID = @id", connection);
				command.Parameters.AddWithValue("@id", id);
				// Checks the stored status column directly rather than the page.
				Assert.Equal("Completed", command.ExecuteScalar());
			}
			// After the postback, that task's row must no longer offer a Close link.
			Assert.False(Regex.IsMatch(site.Html, ">Close</a>(?:(?!</tr>).)*viewtask\\.aspx\\?id=" + id, RegexOptions.Singleline));
		}

		[Fact]
		public void AnErrorOfAPageIsShownOnTheErrorPage()
		{
			Licence(true);
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/changepassword.aspx");
			NameValueCollection form = new NameValueCollection();
			// A value that is not a view state is posted with the save button; the test expects
			// the site to land on ErrorPage.aspx with some error text.
			form["__VIEWSTATE"] = "not a view state";
			form["_btnSave"] = "Save";
			site.PostBack(form);
			Assert.Equal("/ErrorPage.aspx", site.Url.AbsolutePath);
			// \S after the inner div demands at least one non-space character, so an empty error
			// block fails.
			Assert.Matches("<div id=\"_errControl\" class=\"errorMessage\">\\s*<div>\\s*\\S", site.Html);
		}

		[Fact]
		public void WrongPasswordShowsBadLogonMessage()
		{
			Licence(true);
			SiteClient site = LogOn("admin", "wrong");
			Assert.Equal("/user/logon.aspx", site.Url.AbsolutePath);
			Assert.Contains("Wrong user name or password.", site.Html);
		}

		[Fact]
		public void ChangedPasswordLogsOnAndTheOldOneNot()
		{
			Licence(true);
			SiteClient differing = LogOn("admin", "admin");
			// The confirmation lacks the last character, so the save must be refused and the page
			// kept.
			ChangePassword(differing, "admin", "n3w-Secret", "n3w-Secre");
			Assert.Equal("/user/changepassword.aspx", differing.Url.AbsolutePath);

			// A new logon session does the real change; the old session is not reused.
			ChangePassword(LogOn("admin", "admin"), "admin", "n3w-Secret");
			try
			{
				Assert.Equal("/default.aspx", LogOn("admin", "n3w-Secret").Url.AbsolutePath);
				SiteClient old = LogOn("admin", "admin");
				Assert.Equal("/user/logon.aspx", old.Url.AbsolutePath);
				Assert.Contains("Wrong user name or password.", old.Html);
			}
			finally
			{
				// Restores admin/admin even when an assertion above fails, since the other tests
				// log on with it.
				ChangePassword(LogOn("admin", "n3w-Secret"), "n3w-Secret", "admin");
			}
		}
	}
}
