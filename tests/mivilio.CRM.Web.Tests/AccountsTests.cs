using System;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using Xunit;

// The tests share one site whose licence state they switch (LicenceModule): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// The administrator's session behind the licence check and the rows the pages store (accounts, contacts, leads).
	/// </summary>
	public class CRMSite
	{
		static readonly string SiteUrl = Environment.GetEnvironmentVariable("CRM_TEST_URL");
		static readonly string SiteFolder = Environment.GetEnvironmentVariable("CRM_TEST_SITE");

		/// <summary>Logs the administrator on behind the licence check (LicenceModule of the test copy).</summary>
		public static SiteClient Administrator()
		{
			// The marker is written before the first request so that the logon itself goes through
			// the licence check. It is left empty, whereas AdministrationTests.Licence writes a
			// users limit into it.
			File.WriteAllText(Path.Combine(SiteFolder, Path.Combine("App_Data", "licence.passed")), "");
			SiteClient site = new SiteClient(SiteUrl);
			// Loads the logon form that the postback below answers.
			site.Get("/user/logon.aspx");
			NameValueCollection form = new NameValueCollection();
			form["_txtUserID"] = "admin";
			form["_txtPassword"] = "admin";
			form["_btnLogon"] = "Log on";
			site.PostBack(form);
			// A good logon ends on /default.aspx. Any other path means every later step would run
			// without a session.
			Assert.Equal("/default.aspx", site.Url.AbsolutePath);
			return site;
		}

		/// <summary>The first column of the first row of a query on the site's database, null when there is none.</summary>
		public static object Scalar(string sql, string parameter)
		{
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(SiteFolder, "web.config"));
			// Read from the site's own web.config on every call, so the queries always reach the
			// database the pages write to.
			string connectionString = config.SelectSingleNode("//appSettings/add[@key='ConnectionString']/@value").Value;
			using (SqlConnection connection = new SqlConnection(connectionString))
			{
				connection.Open();
				SqlCommand command = new SqlCommand(sql, connection);
				// The query must name its one parameter @p. The value is always sent as a string.
				command.Parameters.AddWithValue("@p", parameter);
				// No row gives null. A row whose first column is NULL gives DBNull.Value, not
				// null.
				return command.ExecuteScalar();
			}
		}

		/// <summary>A name no other test uses.</summary>
		public static string Unique(string prefix)
		{
			// Eight hex digits of a new GUID, as in "Acme 1a2b3c4d". The tests add rows and never
			// remove them, so a fixed name would also match rows from earlier runs in the lookups
			// by name.
			return prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		public static NameValueCollection Form(params string[] pairs)
		{
			NameValueCollection form = new NameValueCollection();
			// Arguments go name, value, name, value. An odd count throws IndexOutOfRangeException
			// on the last name.
			for (int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
			return form;
		}

		/// <summary>
		/// Posts the page's form back as a browser does: the values of its text boxes (a text area's without the line
		/// break that begins it), checked boxes and selected options, changed by the given ones (a null value unchecks a box).
		/// </summary>
		public static string Submit(SiteClient site, NameValueCollection changes)
		{
			NameValueCollection form = new NameValueCollection();
			foreach (Match m in Regex.Matches(site.Html, "<input [^>]*>"))
			{
				string name = Attribute(m.Value, "name");
				string type = Attribute(m.Value, "type");
				// Buttons are left out, so only the one named in the changes is sent, as a browser
				// sends only the clicked one.
				if (name == null || type == "hidden" || type == "submit" || type == "image") continue;
				// An unchecked box sends nothing, as in a browser.
				if (type == "checkbox" && m.Value.IndexOf("checked") < 0) continue;
				string value = Attribute(m.Value, "value");
				// A checkbox with no value attribute sends "on", the browser default. A text box
				// with none sends "".
				form[name] = value != null ? value : (type == "checkbox" ? "on" : "");
			}
			foreach (Match m in Regex.Matches(site.Html, "<select [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
			{
				Match option = Regex.Match(m.Groups[2].Value, "<option [^>]*selected=\"selected\"[^>]*>");
				// With no option marked selected, the first one is sent, as a browser does for a
				// single select.
				if (!option.Success) option = Regex.Match(m.Groups[2].Value, "<option [^>]*>");
				form[m.Groups[1].Value] = Attribute(option.Value, "value");
			}
			// Browsers drop the line break right after <textarea>. Without the optional \r?\n,
			// each save would add a leading line break to the text.
			foreach (Match m in Regex.Matches(site.Html, "<textarea [^>]*name=\"([^\"]*)\"[^>]*>(?:\r?\n)?(.*?)</textarea>", RegexOptions.Singleline))
				form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			// The changes are applied last so that they override what the page holds.
			foreach (string key in changes.Keys)
			{
				if (changes[key] == null) form.Remove(key);
				else form[key] = changes[key];
			}
			return site.PostBack(form);
		}

		static string Attribute(string tag, string name)
		{
			// Only finds double-quoted attributes that follow a space. A missing one gives null.
			Match m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		/// <summary>
		/// Opens a list page (accounts.aspx ...) on a view of all records of the type, made with the view editor
		/// (addeditview.aspx) the first time and chosen in the page's view list.
		/// </summary>
		public static void OpenList(SiteClient site, string page, string boType, string column)
		{
			string view = "All " + boType + " records";
			// The view is made once per database and reused later. Looking it up by name keeps
			// later runs from adding a duplicate.
			if (Scalar("SELECT uniqueID FROM MSCRMREPORTS WHERE name = @p", view) == null)
			{
				site.Get("/addeditview.aspx?bot=" + boType);
				// Ordered newest first, so a record just added shows near the top of the list.
				Submit(site, Form("_txtName", view, "_ddlDisplayColumn1", boType + "." + column,
					"_ddlOrderByColumn1", "createDate", "_ddlOrderByDirection1", "Descendent", "_btnSave", "Save"));
			}
			site.Get(page);
			// The view list posts back by itself, so its own name is the event target. Its value
			// is the view's name.
			Submit(site, Form("_reports$_ddlViews", view, "__EVENTTARGET", "_reports$_ddlViews"));
			Assert.Contains("value=\"" + view + "\" selected=\"selected\"", site.Html);
		}

		/// <summary>Adds an account through addeditaccount.aspx and returns its id.</summary>
		public static string AddAccount(SiteClient site, string name)
		{
			site.Get("/addeditaccount.aspx");
			// 555-0100 is the phone that the later checks read back as the unchanged value.
			CRMSite.Submit(site, Form("_txtName", name, "_txtPhone", "555-0100", "_ddlAccountType", "Customer", "_txtNoOfEmployees", "12", "_btnSave", "Save"));
			// Null when the page refused the save.
			return (string)Scalar("SELECT uniqueID FROM accounts WHERE name = @p", name);
		}
	}

	/// <summary>
	/// Accounts through the running test copy of the site: add, edit, view (full and brief), list, quick-create, delete.
	/// </summary>
	public class AccountsTests
	{
		[Fact]
		public void AccountIsAddedAndShownBrief()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Acme");
			string id = CRMSite.AddAccount(site, name);

			Assert.NotNull(id);
			Assert.Equal("555-0100", CRMSite.Scalar("SELECT telefon FROM accounts WHERE uniqueID = @p", id));
			Assert.Equal("Customer", CRMSite.Scalar("SELECT type FROM accounts WHERE uniqueID = @p", id));
			site.Get("/viewaccountbrief.aspx?id=" + id);
			Assert.Contains("<span id=\"_lblAccountName\">" + name + "</span>", site.Html);
			Assert.Contains("<span id=\"_lblPhone\">555-0100</span>", site.Html);
		}

		[Fact]
		public void AccountIsEdited()
		{
			SiteClient site = CRMSite.Administrator();
			string id = CRMSite.AddAccount(site, CRMSite.Unique("Edit me"));

			site.Get("/addeditaccount.aspx?id=" + id);
			Assert.Contains("value=\"555-0100\"", site.Html);
			// Only the phone is changed. Every other field goes back as the page loaded it.
			CRMSite.Submit(site, CRMSite.Form("_txtPhone", "555-0199", "_btnSave", "Save"));

			Assert.Equal("555-0199", CRMSite.Scalar("SELECT telefon FROM accounts WHERE uniqueID = @p", id));
		}

		[Fact]
		public void AccountEditedBesideAnotherIsSavedToItself()
		{
			SiteClient site = CRMSite.Administrator();
			string first = CRMSite.AddAccount(site, CRMSite.Unique("First tab"));
			string second = CRMSite.AddAccount(site, CRMSite.Unique("Second tab"));
			// This acts like two browser tabs. The first account's form is kept, the second
			// account is opened, and then the first form is posted. The save must go to the id in
			// that form, not to the record the session opened last.
			site.Get("/addeditaccount.aspx?id=" + first);
			Uri url = site.Url;
			string html = site.Html;
			site.Get("/addeditaccount.aspx?id=" + second);

			site.Url = url;
			site.Html = html;
			CRMSite.Submit(site, CRMSite.Form("_txtPhone", "555-0133", "_btnSave", "Save"));

			Assert.Equal("555-0133", CRMSite.Scalar("SELECT telefon FROM accounts WHERE uniqueID = @p", first));
			// The second account keeps the phone AddAccount gave it.
			Assert.Equal("555-0100", CRMSite.Scalar("SELECT telefon FROM accounts WHERE uniqueID = @p", second));
		}

		[Fact]
		public void AccountIsShownWithItsContacts()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Viewed");
			string id = CRMSite.AddAccount(site, name);
			site.Get("/viewaccount.aspx?id=" + id);
			CRMSite.Submit(site, CRMSite.Form("_assignedContacts$_btnAddContact", "New Contact"));
			Assert.Equal("/addeditcontact.aspx", site.Url.AbsolutePath);
			string lastName = CRMSite.Unique("Employee");
			CRMSite.Submit(site, CRMSite.Form("_txtLastName", lastName, "_btnSave", "Save"));

			string contact = (string)CRMSite.Scalar("SELECT uniqueID FROM contacts WHERE lastName = @p", lastName);
			site.Get("/viewaccount.aspx?id=" + id);
			Assert.Contains("<span id=\"_lblViewAccount\">" + name + "</span>", site.Html);
			// The contact was added from the account's page, so it is listed under that account.
			Assert.Contains("href=\"viewcontact.aspx?id=" + contact + "\">" + lastName + " </a>", site.Html);
			Assert.Contains("href=\"addeditcontact.aspx?id=" + contact + "\">Edit</a>", site.Html);
			Assert.Contains("<span id=\"_lblPhone\">555-0100</span>", site.Html);
		}

		[Fact]
		public void AccountsAreListedAndQuickCreated()
		{
			SiteClient site = CRMSite.Administrator();
			string listed = CRMSite.Unique("Listed");
			CRMSite.AddAccount(site, listed);
			CRMSite.OpenList(site, "/accounts.aspx", "Account", "Name");
			Assert.Contains(">" + listed + "</a>", site.Html);

			string quick = CRMSite.Unique("Quick");
			// The quick-create fields belong to the quickAccount control on the list page itself.
			CRMSite.Submit(site, CRMSite.Form("quickAccount$txtName", quick, "quickAccount$txtPhone", "555-0400", "quickAccount$btnSave", "Save"));
			Assert.Equal("555-0400", CRMSite.Scalar("SELECT telefon FROM accounts WHERE name = @p", quick));
			Assert.Contains(">" + quick + "</a>", site.Html);
		}

		[Fact]
		public void AccountIsDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string id = CRMSite.AddAccount(site, CRMSite.Unique("O'Deleted"));
			site.Get("/viewaccount.aspx?id=" + id);
			Assert.Contains("delete O\\u0027Deleted", site.Html);
			CRMSite.Submit(site, CRMSite.Form("_btnDelete", "Delete"));

			Assert.Equal("/accounts.aspx", site.Url.AbsolutePath);
			// Deleting only marks the row, so the row is still found by its id.
			Assert.True(Convert.ToBoolean(CRMSite.Scalar("SELECT isDeleted FROM accounts WHERE uniqueID = @p", id)));
		}

		[Fact]
		public void AccountWithoutNameIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/addeditaccount.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtName", "", "_txtPhone", "555-0123", "_btnSave", "Save"));

			Assert.Equal("/addeditaccount.aspx", site.Url.AbsolutePath);
			Assert.Contains("The account name is required.", site.Html);
			// With no name, the phone is the only way to find a wrongly saved row. This test alone
			// posts 555-0123.
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM accounts WHERE telefon = @p", "555-0123"));
		}

		[Fact]
		public void DuplicateAccountNameIsReported()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Twice");
			CRMSite.AddAccount(site, name);

			site.Get("/addeditaccount.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtName", name, "_btnSave", "Save"));

			Assert.Equal("/addeditaccount.aspx", site.Url.AbsolutePath);
			Assert.Contains("An account named " + name + " already exists.", site.Html);
			// Still one row, so the second save was refused.
			Assert.Equal(1, Convert.ToInt32(CRMSite.Scalar("SELECT COUNT(*) FROM accounts WHERE name = @p", name)));
		}

		[Fact]
		public void StaleAccountVersionIsReported()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Stale");
			string id = CRMSite.AddAccount(site, name);
			site.Get("/addeditaccount.aspx?id=" + id);

			SiteClient other = CRMSite.Administrator();
			other.Get("/addeditaccount.aspx?id=" + id);
			// The other session saves first, so the form in site now carries an older version of
			// the account.
			CRMSite.Submit(other, CRMSite.Form("_txtPhone", "555-0111", "_btnSave", "Save"));

			CRMSite.Submit(site, CRMSite.Form("_txtPhone", "555-0222", "_btnSave", "Save"));
			Assert.Equal("/addeditaccount.aspx", site.Url.AbsolutePath);
			Assert.Contains(name + " was changed by another user", site.Html);
			// The first save stands and the stale one is dropped.
			Assert.Equal("555-0111", CRMSite.Scalar("SELECT telefon FROM accounts WHERE uniqueID = @p", id));
		}
	}
}
