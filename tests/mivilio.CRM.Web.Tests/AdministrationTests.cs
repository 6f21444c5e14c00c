/*
 * Drives the site's user and role administration pages over HTTP, as a logged-on browser would,
 * and checks the outcome both in the returned HTML and in the site's database. Each test first
 * calls Licence to write a marker file into the site's App_Data folder. It then logs on through
 * LogOn, posts forms built by NewUser or Selects, and reads stored rows back through Scalar. The
 * licence tests change the marker between fetching a page and posting it, and restore the
 * unlimited marker in a finally block so that later tests are not left unlicensed. Scalar and
 * Selects are public and are also used by CustomizationTests.
 */
using System;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Administration of users and roles (users.aspx, viewuser.aspx, aeuser.aspx, roles.aspx, vrole.aspx, aerole.aspx in ~/user,
	/// ~/admin/admin.aspx with the admin toolbox) through the running test copy of the site behind the licence check.
	/// </summary>
	public class AdministrationTests
	{
		const string AdminID = "13672fee-155a-4c2e-91e5-d61f6e9de8f4";
		const string AdminRoleID = "721cbc0e-3086-4ce3-9740-3b7fcfae1cc6";

		#region Helpers
		/// <summary>Behind the licence check with the given users limit (-1 = none), or not (null).</summary>
		public static void Licence(string usersLimit)
		{
			// The marker lives in the site's own directory, taken from CRM_TEST_SITE. Its text is
			// the users limit: "-1" for none, or a count. Passing null deletes it, and the licence
			// tests expect the site to refuse saves while the file is missing.
			string marker = Path.Combine(Environment.GetEnvironmentVariable("CRM_TEST_SITE"), Path.Combine("App_Data", "licence.passed"));
			if (usersLimit != null) File.WriteAllText(marker, usersLimit);
			else if (File.Exists(marker)) File.Delete(marker);
		}

		/// <summary>
		/// Each call builds a new client and so starts a new session, which is how a test switches
		/// from one user to another.
		/// </summary>
		public static SiteClient LogOn(string user, string password)
		{
			SiteClient site = new SiteClient(Environment.GetEnvironmentVariable("CRM_TEST_URL"));
			// The logon page is fetched first, because every PostBack in these tests follows a Get
			// or post of the page it posts to.
			site.Get("/user/logon.aspx");
			NameValueCollection form = new NameValueCollection();
			form["_txtUserID"] = user;
			form["_txtPassword"] = password;
			form["_btnLogon"] = "Log on";
			site.PostBack(form);
			return site;
		}

		/// <summary>The first value the query gives on the site's database (parameters @p0, @p1 ...), or null.</summary>
		public static object Scalar(string sql, params object[] values)
		{
			// The connection string is read again from the site's web.config on each call, so the
			// tests query the same database the running site uses.
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(Environment.GetEnvironmentVariable("CRM_TEST_SITE"), "web.config"));
			using (SqlConnection connection = new SqlConnection(config.SelectSingleNode("//appSettings/add[@key='ConnectionString']/@value").Value))
			{
				connection.Open();
				SqlCommand command = new SqlCommand(sql, connection);
				// Parameters are bound by position: the first value becomes @p0, the second @p1,
				// and so on. For example, Scalar("... WHERE uniqueID = @p0", id) binds id to @p0.
				for (int i = 0; i < values.Length; i++)
					command.Parameters.AddWithValue("@p" + i, values[i]);
				// ExecuteScalar gives null when the query returns no row, and a database NULL is
				// mapped to null below. Callers therefore cannot tell a missing row from a NULL
				// column, and the tests use Assert.Null for both.
				object value = command.ExecuteScalar();
				return value == DBNull.Value ? null : value;
			}
		}

		/// <summary>The form of aeuser.aspx for a new user.</summary>
		static NameValueCollection NewUser(string logon, string lastName)
		{
			// Every new user gets the same profile and the role AdminRoleID. Only the logon, the
			// e-mail derived from it (logon@localhost) and the last name vary.
			NameValueCollection form = new NameValueCollection();
			form["_txtFirstName"] = "Nora";
			form["_txtLastName"] = lastName;
			form["_txtUsername"] = logon;
			form["_txtEmail"] = logon + "@localhost";
			form["_ddlRole"] = AdminRoleID;
			// "on" is what a browser sends for a ticked box. AdministratorEditsAndDeactivatesAUser
			// removes this key to post the box unticked.
			form["_chkIsActive"] = "on";
			form["_txtCompany"] = "Acme";
			form["_txtPhone"] = "555-0100";
			form["_txtCity"] = "Springfield";
			form["_btnSave"] = "Save";
			return form;
		}

		/// <summary>The drop-downs of the last page with their selected values (a post sends them all, as a browser does).</summary>
		public static NameValueCollection Selects(string html)
		{
			NameValueCollection form = new NameValueCollection();
			// The pattern only matches a select whose name is its first attribute. Singleline lets
			// the options span several lines.
			foreach (Match select in Regex.Matches(html, "<select name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
			{
				// The option marked selected wins; otherwise the first option is taken, as a
				// browser posts. The selected attribute must come before value. If a select has no
				// option at all, the failed match posts an empty string.
				Match selected = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				if (!selected.Success) selected = Regex.Match(select.Groups[2].Value, "<option value=\"([^\"]*)\"");
				form[select.Groups[1].Value] = selected.Groups[1].Value;
			}
			return form;
		}

		/// <summary>The role of the given name and its permissions as stored.</summary>
		static string StoredPermissions(string name)
		{
			// Returns the role's permissions as XML text, or null when no role has that name.
			return (string)Scalar("SELECT permissions FROM securityRoles WHERE name = @p0", name);
		}

		/// <summary>Opens a node of the admin toolbox's tree (its path of indexes, "3_0").</summary>
		static void ExpandNode(SiteClient site, string path)
		{
			NameValueCollection form = new NameValueCollection();
			// The post-back is addressed to the toolbox tree control, and the argument is the
			// node's index path.
			form["__EVENTTARGET"] = "_adminToolbox$_radTree";
			form["__EVENTARGUMENT"] = path;
			site.PostBack(form);
		}

		/// <summary>The name of a permission drop-down of the role page's row for the object ("Contact", "_ddlView").</summary>
		static string Permission(string html, string objectName, string dropDown)
		{
			// The row is found by its hidden name field whose value is objectName, which goes into
			// the pattern unescaped. For example, a row named "_dgPermissions$ctl05" with dropDown
			// "_ddlView" gives "_dgPermissions$ctl05$_ddlView".
			Match row = Regex.Match(html, "name=\"(_dgPermissions\\$[^$\"]+)\\$_permissionName\"[^>]*value=\"" + objectName + "\"");
			Assert.True(row.Success, objectName);
			return row.Groups[1].Value + "$" + dropDown;
		}
		#endregion

		[Fact]
		public void AdministratorListsTheUsersAndViewsOne()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/users.aspx");
			Assert.Contains("href='viewuser.aspx?id=" + AdminID + "'>System Administrator</a>", site.Html);
			site.Get("/user/viewuser.aspx?id=" + AdminID);
			Assert.Contains("<span id=\"_lblUsername\">admin</span>", site.Html);
			Assert.Contains("<span id=\"_lblRole\">Administrator</span>", site.Html);
			// [./]* accepts the image path whether it is written relative or from the root.
			Assert.Matches("<img id=\"_imgIsActive\" src=\"[./]*styles/default/media/checked.gif\"", site.Html);
			Assert.DoesNotContain("_imgSMTPAuthentication", site.Html);
			site.Get("/user/vrole.aspx?id=" + AdminRoleID);
			Assert.Matches("<img id=\"_imgIsAdministrative\" src=\"[./]*styles/default/media/checked.gif\"", site.Html);
		}

		[Fact]
		public void AdministratorAddsAUserWithRoleAndProfile()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/users.aspx");
			site.Click("_btnNewUser", new NameValueCollection());
			Assert.Equal("/user/aeuser.aspx", site.Url.AbsolutePath);
			// Saving is expected to redirect to the new user's view page, which the assertions
			// below read.
			site.PostBack(NewUser("nora", "North"));

			string id = (string)Scalar("SELECT uniqueID FROM securityUsers WHERE logonID = N'nora'");
			Assert.NotNull(id);
			Assert.Equal("/user/viewuser.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblName\">Nora North</span>", site.Html);
			Assert.Contains("<span id=\"_lblCompanyName\">Acme</span>", site.Html);
			// The role link and the profile city are checked in their own tables, so the save must
			// have written all three rows.
			Assert.Equal(AdminRoleID, Scalar("SELECT roleGUID FROM securityUserRoles WHERE userGUID = @p0", id));
			Assert.Equal("Springfield", Scalar("SELECT city FROM securityUserProfile WHERE userID = @p0", id));
		}

		[Fact]
		public void AUserWithoutLastNameIsRefused()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/aeuser.aspx");
			site.PostBack(NewUser("nolast", ""));
			Assert.Equal("/user/aeuser.aspx", site.Url.AbsolutePath);
			Assert.Contains("Please enter the last name.", site.Html);
			Assert.Null(Scalar("SELECT uniqueID FROM securityUsers WHERE logonID = N'nolast'"));
		}

		[Fact]
		public void UserCreationStopsAtTheLicenceCheck()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/aeuser.aspx");
			// The marker is removed after the page was loaded and before it is posted, so it is
			// the check made on save that refuses the user.
			Licence(null);
			try
			{
				site.PostBack(NewUser("unlicensed", "Nobody"));
			}
			finally
			{
				Licence("-1");
			}
			Assert.Equal("/user/aeuser.aspx", site.Url.AbsolutePath);
			Assert.Contains("No license available!", site.Html);
			Assert.Null(Scalar("SELECT uniqueID FROM securityUsers WHERE logonID = N'unlicensed'"));
		}

		[Fact]
		public void TheLicencesUsersLimitStopsANewUser()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/aeuser.aspx");
			// The limit is set to the current user count, so one more user would exceed it. For
			// example, 5 users give the marker "5", and the sixth is refused.
			Licence(Convert.ToString(Scalar("SELECT COUNT(*) FROM securityUsers")));
			try
			{
				site.PostBack(NewUser("toomany", "Many"));
			}
			finally
			{
				Licence("-1");
			}
			Assert.Equal("/user/aeuser.aspx", site.Url.AbsolutePath);
			Assert.Contains("Your licence does not allow more records of this kind.", site.Html);
			Assert.Null(Scalar("SELECT uniqueID FROM securityUsers WHERE logonID = N'toomany'"));
		}

		[Fact]
		public void AdministratorEditsAndDeactivatesAUser()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/aeuser.aspx");
			site.PostBack(NewUser("dora", "Door"));
			string id = (string)Scalar("SELECT uniqueID FROM securityUsers WHERE logonID = N'dora'");
			// The click is made on the view page that the save redirected to.
			site.Click("_btnEdit", new NameValueCollection());
			Assert.Equal("/user/aeuser.aspx", site.Url.AbsolutePath);
			Assert.Contains("value=\"Door\"", site.Html);

			NameValueCollection form = NewUser("dora", "Door");
			// Leaving the key out posts the checkbox unticked, and the test expects isActive to
			// become false.
			form.Remove("_chkIsActive");
			form["_txtDepartment"] = "Sales";
			site.PostBack(form);
			Assert.Equal("/user/viewuser.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblDepartment\">Sales</span>", site.Html);
			Assert.Equal(false, Scalar("SELECT isActive FROM securityUsers WHERE uniqueID = @p0", id));
			Assert.Equal("Door", Scalar("SELECT lastName FROM securityUsers WHERE uniqueID = @p0", id));
		}
	
		[Fact]
		public void AdministratorAddsARoleWithItsPermissionMatrix()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/roles.aspx");
			Assert.Contains("href='vrole.aspx?id=" + AdminRoleID + "'>Administrator</a>", site.Html);
			site.Click("_btnNew", new NameValueCollection());
			Assert.Equal("/user/aerole.aspx", site.Url.AbsolutePath);

			// Every drop-down of the permission matrix is sent with its current value, then the
			// Contact row is overridden. Without the other selects the post would not match what a
			// browser sends.
			NameValueCollection form = Selects(site.Html);
			form["_txtName"] = "Sales";
			form["_txtDescription"] = "Sales team";
			form[Permission(site.Html, "Contact", "_ddlAccess")] = "all";
			form[Permission(site.Html, "Contact", "_ddlView")] = "own";
			form[Permission(site.Html, "Contact", "_ddlEdit")] = "all";
			form["_btnSubmit"] = "Save";
			site.PostBack(form);

			Assert.Equal("/user/vrole.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblName\">Sales</span>", site.Html);
			// Each (?:(?!</tr>).)* step may not cross a row end, so all four labels must sit in
			// the same table row as Contacts. Add was not set and is expected as None.
			Assert.Matches(">Contacts</span>(?:(?!</tr>).)*_lblAccess_\\d+\">Enabled</span>(?:(?!</tr>).)*_lblView_\\d+\">Own</span>" +
				"(?:(?!</tr>).)*_lblAdd_\\d+\">None</span>(?:(?!</tr>).)*_lblEdit_\\d+\">All</span>", site.Html);
			string permissions = StoredPermissions("Sales");
			Assert.Contains("NAME=\"Contact\" VALUE=\"ViewOwn\"", permissions);
			Assert.Contains("NAME=\"Contact\" VALUE=\"EditAll\"", permissions);
			// The Lead row kept its defaults, which are expected to store nothing for Lead.
			Assert.DoesNotContain("NAME=\"Lead\"", permissions);
		}

		[Fact]
		public void ARoleWithoutNameIsRefused()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/aerole.aspx");
			NameValueCollection form = Selects(site.Html);
			form["_txtDescription"] = "Nameless";
			form["_btnSubmit"] = "Save";
			site.PostBack(form);
			Assert.Equal("/user/aerole.aspx", site.Url.AbsolutePath);
			Assert.Contains("Please enter the role name.", site.Html);
			// The role has no name, so the description is used to look it up.
			Assert.Null(Scalar("SELECT name FROM securityRoles WHERE description = N'Nameless'"));
		}

		[Fact]
		public void AdministratorEditsClonesAndDeletesARole()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/aerole.aspx");
			NameValueCollection form = Selects(site.Html);
			form["_txtName"] = "Support";
			form[Permission(site.Html, "Case", "_ddlAccess")] = "all";
			form["_btnSubmit"] = "Save";
			site.PostBack(form);
			string id = (string)Scalar("SELECT uniqueID FROM securityRoles WHERE name = N'Support'");

			site.Click("_btnEdit", new NameValueCollection());
			Assert.Equal("/user/aerole.aspx", site.Url.AbsolutePath);
			Assert.Contains("value=\"Support\"", site.Html);
			form = Selects(site.Html);
			// The edit form is posted in full again, so the name is sent back even though it is
			// unchanged.
			form["_txtName"] = "Support";
			form["_txtDescription"] = "Help desk";
			form["_chkIsTeamLeader"] = "on";
			form[Permission(site.Html, "Case", "_ddlDelete")] = "own";
			form["_btnSubmit"] = "Save";
			site.PostBack(form);
			Assert.Equal("Help desk", Scalar("SELECT description FROM securityRoles WHERE uniqueID = @p0", id));
			Assert.Contains("NAME=\"Case\" VALUE=\"Access\"", StoredPermissions("Support"));
			Assert.Contains("NAME=\"Case\" VALUE=\"DeleteOwn\"", StoredPermissions("Support"));
			// The team-leader flag is stored inside the permissions XML rather than in its own
			// column.
			Assert.Contains("NAME=\"isTeamLeader\" VALUE=\"true\"", StoredPermissions("Support"));

			// A new client logs on again and walks from the role list to the role's view page
			// before cloning.
			site = LogOn("admin", "admin");
			site.Get("/user/roles.aspx");
			site.Get("/user/vrole.aspx?id=" + id);
			site.Click("_btnClone", new NameValueCollection());
			Assert.Equal("/user/aerole.aspx", site.Url.AbsolutePath);
			// The clone form comes prefilled with the source role's name, which the test then
			// changes.
			Assert.Contains("value=\"Support\"", site.Html);
			form = Selects(site.Html);
			form["_txtName"] = "Support copy";
			form["_txtDescription"] = "Help desk";
			form["_chkIsTeamLeader"] = "on";
			form["_btnSubmit"] = "Save";
			site.PostBack(form);
			string copy = (string)Scalar("SELECT uniqueID FROM securityRoles WHERE name = N'Support copy'");
			Assert.NotEqual(id, copy);
			Assert.Contains("NAME=\"Case\" VALUE=\"DeleteOwn\"", StoredPermissions("Support copy"));

			// After saving the clone, the client is on the copy's view page, so Delete removes the
			// copy and the original "Support" stays.
			Assert.Equal("?id=" + copy, site.Url.Query);
			site.Click("_btnDelete", new NameValueCollection());
			Assert.Equal("/user/roles.aspx", site.Url.AbsolutePath);
			Assert.Null(Scalar("SELECT name FROM securityRoles WHERE uniqueID = @p0", copy));
			Assert.Equal("Support", Scalar("SELECT name FROM securityRoles WHERE uniqueID = @p0", id));
		}

		[Fact]
		public void TheAdministrationPageOffersUsersAndRolesToAdministratorsOnly()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/admin/admin.aspx");
			Assert.Contains("href=\"/user/users.aspx\"", site.Html);
			Assert.Contains("user/roles.aspx\">Roles</a>", site.Html);
			ExpandNode(site, "1");
			Assert.Contains("href=\"/user/users.aspx\">Users</a></li>", site.Html);
			ExpandNode(site, "3");
			// The tree's expand links carry the child's path in HTML-encoded quotes (&#39;). The
			// path of the Account node under node 3 is read from that link, not assumed.
			ExpandNode(site, Regex.Match(site.Html, "&#39;(3_\\d+)&#39;\\)\">\\+</a> Account</li>").Groups[1].Value);
			Assert.Contains("href=\"/admin/metadata.aspx?bot=Account\"", site.Html);
			Assert.Contains("href=\"/admin/layout/layouts.aspx?bot=Account\"", site.Html);

			string role = Guid.NewGuid().ToString(), user = Guid.NewGuid().ToString();
			// The role's permissions XML grants nothing. The password is stored as the Base64
			// SHA-1 hash of the UTF-16 bytes of "cleo", so LogOn("cleo", "cleo") is expected to
			// succeed.
			RecordPagesTests.Execute("INSERT INTO securityRoles (uniqueID, name, description, builtin, permissions) VALUES (@p0, N'Clerks', N'', 0, " +
				"N'<MSCRMROLE STRUCTURE_VERSION=\"1.0\" NAME=\"Clerks\"><DESCRIPTION VALUE=\"\" /></MSCRMROLE>'); " +
				"INSERT INTO securityUsers (firstName, lastName, logonID, email, uniqueID, isActive, password) VALUES (N'Cleo', N'Clerk', N'cleo', N'cleo@localhost', @p1, 1, @p2); " +
				"INSERT INTO securityUserRoles (userGUID, roleGUID) VALUES (@p1, @p0)", role, user,
				Convert.ToBase64String(new System.Security.Cryptography.SHA1CryptoServiceProvider().ComputeHash(System.Text.Encoding.Unicode.GetBytes("cleo"))));
			// Cleo is a user without administrative rights. The tree should offer only her own
			// pages, and direct URLs to admin pages should end on the error page.
			site = LogOn("cleo", "cleo");
			site.Get("/admin/admin.aspx");
			Assert.Contains("href=\"/user/viewuser.aspx\"", site.Html);
			ExpandNode(site, "1");
			Assert.Contains("href=\"/user/changepassword.aspx\">", site.Html);
			Assert.DoesNotContain("/user/users.aspx", site.Html);
			Assert.DoesNotContain("/user/roles.aspx", site.Html);
			site.Get("/user/users.aspx");
			Assert.Equal("/ErrorPage.aspx", site.Url.AbsolutePath);
			site.Get("/admin/layout/newpl.aspx?bot=Product");
			Assert.Equal("/ErrorPage.aspx", site.Url.AbsolutePath);
		}
	}
}
