/*
 * Exercises the running site's saved list views, data reports, print previews, CSV export, search
 * and related-record lists, logged on as the administrator. Records are made either through pages
 * (RecordPagesTests.AddAccount, or the view editor in AddView) or directly in the database with
 * RecordPagesTests.Execute, whose @p0, @p1 and later parameters take the following arguments in
 * order. Views and reports share the MSCRMREPORTS table: AddView reads its id back from there by
 * name, and AddReport inserts a serialized View row directly. Names come from CRMSite.Unique, so
 * each filter and text check meets only the test's own records.
 */
using System;
using System.Text.RegularExpressions;
using mivilio.CRM.Data.View;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// List pages with saved views (vbos.aspx), the view editor (addeditview.aspx), reports, print previews and the
	/// CSV export, through the running test copy of the site behind the licence check.
	/// </summary>
	public class ListViewsTests
	{
		/// <summary>
		/// Written as ownerID, createdByID and updatedByID of the inserted rows; the home page test
		/// expects only tasks owned by this id to appear for the user CRMSite.Administrator logs
		/// on.
		/// </summary>
		const string AdminID = "13672fee-155a-4c2e-91e5-d61f6e9de8f4";

		#region Helpers
		/// <summary>
		/// Makes a view of the accounts whose name starts with the prefix, with the view editor, and returns its id.
		/// </summary>
		static string AddView(SiteClient site, string name, string prefix)
		{
			// The filter column is posted first, on its own, as a postback of that drop-down; only
			// the second post sets the name, display columns, operator, value and Save.
			site.Get("/addeditview.aspx?bot=Account");
			CRMSite.Submit(site, CRMSite.Form("_ddlFilterColumn1", "name", "__EVENTTARGET", "_ddlFilterColumn1"));
			CRMSite.Submit(site, CRMSite.Form("_txtName", name, "_ddlDisplayColumn1", "Account.Name", "_ddlDisplayColumn2", "Account.Phone",
				"_ddlOperators1", "STARTS WITH", "_txtValue1", prefix, "_btnSave", "Save"));
			// A saved view is a row of MSCRMREPORTS; null comes back when the editor refused to
			// save.
			return (string)CRMSite.Scalar("SELECT uniqueID FROM MSCRMREPORTS WHERE name = @p", name);
		}

		/// <summary>Opens the account list on the named view.</summary>
		static void OpenList(SiteClient site, string view)
		{
			site.Get("/vbos.aspx?bot=Account");
			// Switching views is a postback of the views drop-down. The selected option is then
			// checked, so a view name that matched nothing fails here rather than in the caller's
			// asserts.
			CRMSite.Submit(site, CRMSite.Form("_reports$_ddlViews", view, "__EVENTTARGET", "_reports$_ddlViews", "_search$_btnSearch", null));
			Assert.Contains("<option value=\"" + view + "\" selected=\"selected\"", site.Html);
		}

		/// <summary>A data report listing the names of the accounts that start with the prefix; returns its id.</summary>
		static string AddReport(string name, string prefix)
		{
			View view = new View();
			view.Grid.ShowHeader = true;
			view.Grid.ShowPager = true;
			view.Grid.ShowExportMenu = true;
			// The grid's single column is bound with Account|uniqueID, the query selects name and
			// uniqueID, and the filter keeps accounts whose name starts with the prefix.
			view.Grid.Add(new GridColumn("name", "Name", GridColumnType.BindTo, "Account|uniqueID"));
			view.Query.Select.Add(new SelectColumn("accounts", "name"));
			view.Query.Select.Add(new SelectColumn("accounts", "uniqueID"));
			view.Query.Where.Add(new Filter("accounts", "name", Operator.StartsWith, prefix));
			string id = Guid.NewGuid().ToString();
			// The report is written directly to MSCRMREPORTS as the View's XML from ToString,
			// marked as a data report of the Account type with an empty ownerID; @p0 to @p2 take
			// the id, the name and the XML.
			RecordPagesTests.Execute("INSERT INTO MSCRMREPORTS (uniqueID, name, description, xml, boType, isDataReport, ownerID) VALUES (@p0, @p1, N'Accounts by name', @p2, N'mivilio.CRM.Data.Account', 1, N'')",
				id, name, view.ToString());
			return id;
		}
		#endregion

		[Fact]
		public void ListShowsTheRecordsOfTheChosenView()
		{
			SiteClient site = CRMSite.Administrator();
			string prefix = CRMSite.Unique("Zed");
			string inView = RecordPagesTests.AddAccount(site, prefix + " One");
			RecordPagesTests.AddAccount(site, CRMSite.Unique("Other"));
			string view = CRMSite.Unique("View");

			Assert.NotNull(AddView(site, view, prefix));
			OpenList(site, view);

			Assert.Contains(">" + prefix + " One</a>", site.Html);
			// Only the account named prefix + " One" starts with the unique prefix, so the view
			// reads 1 records and its row links to that account's id.
			Assert.Contains("1 records", site.Html);
			Assert.Contains("id=" + inView, site.Html);
		}

		[Fact]
		public void FirstStartListsAndEditsThroughTheSeededViewAndLayout()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("First start");
			CRMSite.AddAccount(site, name);
			// All accounts is a view already present in the database, not one the test creates.
			OpenList(site, "All accounts");
			Assert.Contains(">" + name + "</a>", site.Html);

			// the admin's own account layouts of RecordPagesTests win over the default one: the lead's default layout
			site.Get("/aebo.aspx?bot=Lead");
			Assert.Contains("Lead Information", site.Html);
			Assert.Contains("*&nbsp;LastName:&nbsp;", site.Html);
			Assert.Contains("name=\"_aeBO$_boCtrl_CompanyName\"", site.Html);
		}

		[Fact]
		public void HomePageListsTheUsersOpenTasksThroughTheSeededView()
		{
			SiteClient site = CRMSite.Administrator();
			string open = CRMSite.Unique("Call back"), done = CRMSite.Unique("Called"), others = CRMSite.Unique("Not mine");
			// @p2 is isCompleted, @p3 serves as due, create and update date, and @p4 as owner,
			// creator and updater. Of the three tasks below, only the open task owned by AdminID
			// may show.
			string insert = "INSERT INTO tasks (uniqueID, subject, status, isCompleted, priority, dateDue, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@p0, @p1, N'Not Started', @p2, N'Normal', @p3, 0, @p4, @p3, @p4, @p3, @p4)";
			RecordPagesTests.Execute(insert, Guid.NewGuid().ToString(), open, false, DateTime.Now, AdminID);
			RecordPagesTests.Execute(insert, Guid.NewGuid().ToString(), done, true, DateTime.Now, AdminID);
			RecordPagesTests.Execute(insert, Guid.NewGuid().ToString(), others, false, DateTime.Now, Guid.NewGuid().ToString());

			site.Get("/default.aspx");

			// The home page's view list must already have the seeded open-tasks view selected.
			Assert.Contains("selected=\"selected\" value=\"4df0456e-8ea7-4013-9a13-a0836abcad6f\">My open tasks", site.Html);
			Assert.Contains(">" + open + "</a>", site.Html);
			Assert.DoesNotContain(done, site.Html);
			Assert.DoesNotContain(others, site.Html);
		}

		[Fact]
		public void ViewIsEdited()
		{
			SiteClient site = CRMSite.Administrator();
			// The prefix B is enough here, because the test checks only the editor and the stored
			// name.
			string id = AddView(site, CRMSite.Unique("Before"), "B");
			string name = CRMSite.Unique("After");

			site.Get("/addeditview.aspx?id=" + id);
			Assert.Contains("<option value=\"Account.Name\" selected=\"selected\"", site.Html);
			// Only the name and Save are posted; the row keeps its id and only the name is
			// checked.
			CRMSite.Submit(site, CRMSite.Form("_txtName", name, "_btnSave", "Save"));

			Assert.Equal(name, CRMSite.Scalar("SELECT name FROM MSCRMREPORTS WHERE uniqueID = @p", id));
		}

		[Fact]
		public void ViewEditorIsOpenedFromTheListAndDeletesTheView()
		{
			SiteClient site = CRMSite.Administrator();
			string view = CRMSite.Unique("Short lived");
			string id = AddView(site, view, "S");
			OpenList(site, view);

			// The create button opens an empty editor for the list's type. The list is opened
			// again before the edit button so that this button acts on the chosen view.
			site.Click("_reports$_btnCreateView", CRMSite.Form());
			Assert.Equal("/addeditview.aspx?bot=Account", site.Url.PathAndQuery);

			OpenList(site, view);
			site.Click("_reports$_btnEditView", CRMSite.Form());
			Assert.Equal("/addeditview.aspx?id=" + id, site.Url.PathAndQuery);
			CRMSite.Submit(site, CRMSite.Form("_btnDelete", "Delete"));

			// Deleting from the view editor removes the row outright, unlike records, which are
			// only flagged.
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM MSCRMREPORTS WHERE uniqueID = @p", id));
		}

		[Fact]
		public void FilterValueNotFittingItsColumnIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Employees");
			site.Get("/addeditview.aspx?bot=Account");
			CRMSite.Submit(site, CRMSite.Form("_ddlFilterColumn1", "noOfEmployees", "__EVENTTARGET", "_ddlFilterColumn1"));
			// noOfEmployees is chosen first, so the text many is checked against that column and
			// refused, and nothing is saved under the name.
			CRMSite.Submit(site, CRMSite.Form("_txtName", name, "_ddlDisplayColumn1", "Account.Name", "_ddlOperators1", "EQUAL",
				"_txtValue1", "many", "_btnSave", "Save"));

			Assert.Equal("/addeditview.aspx", site.Url.AbsolutePath);
			Assert.Contains("The value of filter 1 does not fit its column.", site.Html);
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM MSCRMREPORTS WHERE name = @p", name));
		}

		[Fact]
		public void ListIsExportedToCSV()
		{
			SiteClient site = CRMSite.Administrator();
			string prefix = CRMSite.Unique("Csv");
			RecordPagesTests.AddAccount(site, prefix + " Export");
			string view = CRMSite.Unique("Export view");
			AddView(site, view, prefix);
			OpenList(site, view);

			// The export action is a __doPostBack call in the page's script next to the
			// ExportAllFromView entry; its two quoted arguments are captured and replayed as event
			// target and event argument.
			Match export = Regex.Match(site.Html, "\"ExportAllFromView\" \\)\\{__doPostBack \\( '([^']*)', '([^']*)' \\)");
			site.PostBack(CRMSite.Form("__EVENTTARGET", export.Groups[1].Value, "__EVENTARGUMENT", export.Groups[2].Value));

			// The response is the CSV text itself: it starts with the account's accountID value
			// and a comma, holds the name between commas and contains no HTML.
			Assert.StartsWith(CRMSite.Scalar("SELECT accountID FROM accounts WHERE name = @p", prefix + " Export") + ",", site.Html);
			Assert.Contains("," + prefix + " Export,", site.Html);
			Assert.DoesNotContain("<html", site.Html);
		}

		[Fact]
		public void ReportIsListedAndRun()
		{
			SiteClient site = CRMSite.Administrator();
			string prefix = CRMSite.Unique("Rpt");
			RecordPagesTests.AddAccount(site, prefix + " Alpha");
			string name = CRMSite.Unique("Accounts report");
			string id = AddReport(name, prefix);

			site.Get("/rep/reports.aspx");
			// The reports page links each report as vrep.aspx?id= followed by its id.
			Assert.Contains("href=\"vrep.aspx?id=" + id + "\"", site.Html);

			site.Get("/rep/vrep.aspx?id=" + id);
			Assert.Contains("<span id=\"_lblTitle\">" + name + "</span>", site.Html);
			Assert.Contains(prefix + " Alpha", site.Html);
		}

		[Fact]
		public void ReportIsPrintPreviewed()
		{
			SiteClient site = CRMSite.Administrator();
			string prefix = CRMSite.Unique("Print");
			RecordPagesTests.AddAccount(site, prefix + " Beta");
			string id = AddReport(CRMSite.Unique("Printed report"), prefix);

			site.Get("/tools/PrintPreviewReport.aspx?ID=" + id);

			Assert.Contains(prefix + " Beta", site.Html);
			// The preview shows the logged-on user's name and leaves out the grid's export menu.
			Assert.Contains("System Administrator", site.Html);
			Assert.DoesNotContain("ExportAllFromView", site.Html);
		}

		[Fact]
		public void ReportRunsWithTheParameterTheUserGives()
		{
			SiteClient site = CRMSite.Administrator();
			string wanted = CRMSite.Unique("Wanted");
			RecordPagesTests.AddAccount(site, wanted);
			RecordPagesTests.AddAccount(site, CRMSite.Unique("Unwanted"));
			View view = new View();
			view.Grid.ShowHeader = true;
			view.Grid.Add(new GridColumn("name", "Name", GridColumnType.BindTo, "Account|uniqueID"));
			view.Query.Select.Add(new SelectColumn("accounts", "name"));
			view.Query.Select.Add(new SelectColumn("accounts", "uniqueID"));
			// The filter value [AccountName] refers to the parameter of the same name. Running the
			// report therefore asks for it: the page renders an input named AccountName, and the
			// posted value filters the rows.
			view.Query.Where.Add(new Filter("accounts", "name", Operator.Equal, "[AccountName]"));
			view.Query.Parameters.Add(new Parameter("AccountName", typeof(string)));
			string id = Guid.NewGuid().ToString();
			RecordPagesTests.Execute("INSERT INTO MSCRMREPORTS (uniqueID, name, xml, boType, isDataReport, ownerID) VALUES (@p0, @p1, @p2, N'mivilio.CRM.Data.Account', 1, N'')",
				id, CRMSite.Unique("Account by name"), view.ToString());

			site.Get("/rep/vrep.aspx?id=" + id);
			Assert.Contains("name=\"AccountName\"", site.Html);
			CRMSite.Submit(site, CRMSite.Form("AccountName", wanted, "_btnExecuteReport", "Run"));

			Assert.Contains(">" + wanted + "</a>", site.Html);
			Assert.DoesNotContain("Unwanted", site.Html);
			site.Get("/tools/PrintPreviewReport.aspx?ID=" + id);
			Assert.Contains(wanted, site.Html);
		}

		/// <summary>The data reports shipped in db/mivilio.sql: each under its heading; the accounts' one asks for the name.</summary>
		[Fact]
		public void SeededDataReportsAreListedAndRun()
		{
			SiteClient site = CRMSite.Administrator();
			string wanted = CRMSite.Unique("Seeded");
			string unwanted = CRMSite.Unique("Unseeded");
			RecordPagesTests.AddAccount(site, wanted);
			RecordPagesTests.AddAccount(site, unwanted);
			string task = CRMSite.Unique("Reported task");
			string deleted = CRMSite.Unique("Deleted task");
			// Both tasks are completed and due today; @p3 is true only for the second subject, so
			// that task is stored as deleted.
			foreach (string subject in new string[] { task, deleted })
				RecordPagesTests.Execute("INSERT INTO tasks (uniqueID, subject, status, isCompleted, priority, dateDue, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID) " +
					"VALUES (@p0, @p1, N'Completed', 1, N'Normal', @p2, @p3, @p4, @p2, @p4, @p2, @p4)", Guid.NewGuid().ToString(), subject, DateTime.Today, subject == deleted, AdminID);

			site.Get("/rep/reports.aspx");
			// The entries are pairs: headings[i] names the table _tbl{headings[i]}Reports and
			// headings[i+1] is a report link expected inside it. The 14 entries give seven checks;
			// for example, i = 0 expects Account by name inside _tblAccountReports.
			string[] headings = { "Account", "Account by name", "Contact", "Contacts", "Lead", "Leads", "Opportunity", "Opportunities",
				"Order", "Orders", "Case", "Cases", "Activity", "Tasks" };
			// (?:(?!</table>)[\s\S])* crosses any text except a closing table tag, so the link
			// must lie in the same table as the id.
			for (int i = 0; i < headings.Length; i += 2)
				Assert.Matches("id=\"_tbl" + headings[i] + "Reports\"(?:(?!</table>)[\\s\\S])*>" + headings[i + 1] + "</a>", site.Html);

			site.Get("/rep/vrep.aspx?id=8d1e5a40-7c1b-4f0e-9a6e-3b2d1c0a0101");
			// This seeded report takes its parameter in a field named Name, and only the account
			// with exactly that name is listed.
			CRMSite.Submit(site, CRMSite.Form("Name", wanted, "_btnExecuteReport", "Run"));
			Assert.Contains(">" + wanted + "</a>", site.Html);
			Assert.DoesNotContain(unwanted, site.Html);
			// This seeded report lists the completed task but not the one flagged deleted,
			// although both are due today.
			site.Get("/rep/vrep.aspx?id=8d1e5a40-7c1b-4f0e-9a6e-3b2d1c0a0107");
			Assert.Contains(">" + task + "</a>", site.Html);
			Assert.DoesNotContain(deleted, site.Html);
		}

		[Fact]
		public void RecordIsPrintPreviewed()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Preview");
			string id = RecordPagesTests.AddAccount(site, name);

			// The preview shows the account's name and the phone 555-0300 but no Edit button or
			// New Contact link.
			site.Get("/ppbo.aspx?bot=Account&id=" + id);

			Assert.Contains(name, site.Html);
			Assert.Contains("555-0300", site.Html);
			Assert.DoesNotContain("value=\"Edit\"", site.Html);
			Assert.DoesNotContain("New Contact", site.Html);
		}

		[Fact]
		public void OpenEventIsDeletedFromTheViewAllList()
		{
			SiteClient site = CRMSite.Administrator();
			string contactID = Guid.NewGuid().ToString();
			string eventID = Guid.NewGuid().ToString();
			string subject = CRMSite.Unique("Meeting");
			RecordPagesTests.Execute("INSERT INTO contacts (uniqueID, firstName, lastName, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@p0, N'Eve', N'Planner', 0, @p1, @p2, @p1, @p2, @p1)", contactID, AdminID, DateTime.Now);
			RecordPagesTests.Execute("INSERT INTO events (uniqueID, subject, isPrivate, is24hEvent, dateDue, duration, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@p0, @p1, 0, 0, @p2, 0, 0, @p3, @p4, @p3, @p4, @p3)", eventID, subject, DateTime.Now.AddDays(2), AdminID, DateTime.Now);
			// The event is tied to the contact by a bo2bo row with the contact as master and the
			// event as slave, and the contact's open activities list then shows it.
			RecordPagesTests.Execute("INSERT INTO bo2bo (masterBOGUID, masterBOType, slaveBOGUID, slaveBOType) VALUES (@p0, N'mivilio.CRM.Data.Contact', @p1, N'mivilio.CRM.Data.Event')",
				contactID, eventID);

			site.Get("/ViewAssignedBOs.aspx?bot=Contact&boid=" + contactID + "&at=openActivities");
			Assert.Contains(subject, site.Html);
			// The delete link's quotes are HTML-encoded as &#39;. The two captured values are the
			// AsyncRequest target and argument, replayed as a postback with an empty selected-ids
			// field.
			Match delete = Regex.Match(site.Html, "AsyncRequest\\(&#39;([^&]*)&#39;,&#39;([^&]*)&#39;");
			site.PostBack(CRMSite.Form("__EVENTTARGET", delete.Groups[1].Value, "__EVENTARGUMENT", delete.Groups[2].Value, "_dgBOs__SelectedIDs", ""));

			Assert.True(Convert.ToBoolean(CRMSite.Scalar("SELECT isDeleted FROM events WHERE uniqueID = @p", eventID)));
			Assert.DoesNotContain(subject, site.Html);
		}

		[Fact]
		public void SearchBoxFindsRecordsOfEveryType()
		{
			SiteClient site = CRMSite.Administrator();
			// Qz plus the first 8 of a new GUID's 32 hex digits makes a 10-character word unlikely
			// to occur in any other record.
			string word = "Qz" + Guid.NewGuid().ToString("N").Substring(0, 8);
			RecordPagesTests.AddAccount(site, word + " Holdings");
			RecordPagesTests.Execute("INSERT INTO contacts (uniqueID, firstName, lastName, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@p0, N'Zoe', @p1, 0, @p2, @p3, @p2, @p3, @p2)", Guid.NewGuid().ToString(), word, AdminID, DateTime.Now);

			site.Get("/vbos.aspx?bot=Account");
			// The search is a postback of the list page's search button and ends on
			// SearchResults.aspx. That page must show the account hit and a contacts section, but
			// no leads section, since no lead holds the word.
			site.PostBack(CRMSite.Form("_search$_txtSearchText", word, "__EVENTTARGET", "_search$_btnSearch"));

			Assert.Equal("/SearchResults.aspx", site.Url.AbsolutePath);
			Assert.Contains("Search results for \"" + word + "\"", site.Html);
			Assert.Contains(">" + word + " Holdings</a>", site.Html);
			Assert.Contains("id=\"_Contacts\"", site.Html);
			Assert.DoesNotContain("id=\"_Leads\"", site.Html);
		}

		[Fact]
		public void TooShortSearchTextIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			// One character is below the 2 the page asks for, so it yields the message and no
			// result sections.
			site.Get("/SearchResults.aspx?stxt=a");

			Assert.Contains("Please enter at least 2 characters to search.", site.Html);
			Assert.DoesNotContain("id=\"_Accounts\"", site.Html);
		}

		[Fact]
		public void AllOpenCasesOfAContactAreListed()
		{
			SiteClient site = CRMSite.Administrator();
			string contactID = Guid.NewGuid().ToString();
			string subject = CRMSite.Unique("Printer jam");
			RecordPagesTests.Execute("INSERT INTO contacts (uniqueID, firstName, lastName, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@p0, N'Cas', N'Owner', 0, @p1, @p2, @p1, @p2, @p1)", contactID, AdminID, DateTime.Now);
			// The case points to the contact only through its contactID column, with no bo2bo row,
			// and the contact's cases list still shows it with the contact's name.
			RecordPagesTests.Execute("INSERT INTO cases (uniqueID, subject, contactID, status, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@p0, @p1, @p2, N'Open', 0, @p3, @p4, @p3, @p4, @p3)", Guid.NewGuid().ToString(), subject, contactID, AdminID, DateTime.Now);

			site.Get("/ViewAssignedBOs.aspx?bot=Contact&boid=" + contactID + "&at=cases");

			Assert.Contains(subject, site.Html);
			Assert.Contains("Cas Owner", site.Html);
		}
	}
}
