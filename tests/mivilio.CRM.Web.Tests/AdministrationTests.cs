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
			string marker = Path.Combine(Environment.GetEnvironmentVariable("CRM_TEST_SITE"), Path.Combine("App_Data", "licence.passed"));
			if (usersLimit != null) File.WriteAllText(marker, usersLimit);
			else if (File.Exists(marker)) File.Delete(marker);
		}

		public static SiteClient LogOn(string user, string password)
		{
			SiteClient site = new SiteClient(Environment.GetEnvironmentVariable("CRM_TEST_URL"));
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
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(Environment.GetEnvironmentVariable("CRM_TEST_SITE"), "web.config"));
			using (SqlConnection connection = new SqlConnection(config.SelectSingleNode("//appSettings/add[@key='ConnectionString']/@value").Value))
			{
				connection.Open();
				SqlCommand command = new SqlCommand(sql, connection);
				for (int i = 0; i < values.Length; i++)
					command.Parameters.AddWithValue("@p" + i, values[i]);
				object value = command.ExecuteScalar();
				return value == DBNull.Value ? null : value;
			}
		}

		/// <summary>The form of aeuser.aspx for a new user.</summary>
		static NameValueCollection NewUser(string logon, string lastName)
		{
			NameValueCollection form = new NameValueCollection();
			form["_txtFirstName"] = "Nora";
			form["_txtLastName"] = lastName;
			form["_txtUsername"] = logon;
			form["_txtEmail"] = logon + "@localhost";
			form["_ddlRole"] = AdminRoleID;
			form["_chkIsActive"] = "on";
			form["_txtCompany"] = "Acme";
			form["_txtPhone"] = "555-0100";
			form["_txtCity"] = "Springfield";
			form["_btnSave"] = "Save";
			return form;
		}

		/// <summary>The name of a permission drop-down of the role page's row for the object ("Contact", "_ddlView").</summary>
		static string Permission(string html, string objectName, string dropDown)
		{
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
		}

		[Fact]
		public void AdministratorAddsAUserWithRoleAndProfile()
		{
			Licence("-1");
			SiteClient site = LogOn("admin", "admin");
			site.Get("/user/users.aspx");
			site.Click("_btnNewUser", new NameValueCollection());
			Assert.Equal("/user/aeuser.aspx", site.Url.AbsolutePath);
			site.PostBack(NewUser("nora", "North"));

			string id = (string)Scalar("SELECT uniqueID FROM securityUsers WHERE logonID = N'nora'");
			Assert.NotNull(id);
			Assert.Equal("/user/viewuser.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblName\">Nora North</span>", site.Html);
			Assert.Contains("<span id=\"_lblCompanyName\">Acme</span>", site.Html);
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
			site.Click("_btnEdit", new NameValueCollection());
			Assert.Equal("/user/aeuser.aspx", site.Url.AbsolutePath);
			Assert.Contains("value=\"Door\"", site.Html);

			NameValueCollection form = NewUser("dora", "Door");
			form.Remove("_chkIsActive");
			form["_txtDepartment"] = "Sales";
			site.PostBack(form);
			Assert.Equal("/user/viewuser.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblDepartment\">Sales</span>", site.Html);
			Assert.Equal(false, Scalar("SELECT isActive FROM securityUsers WHERE uniqueID = @p0", id));
			Assert.Equal("Door", Scalar("SELECT lastName FROM securityUsers WHERE uniqueID = @p0", id));
		}
	}
}
