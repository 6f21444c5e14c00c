/*
 * Exercises case pages over HTTP as an administrator, checking the HTML and the cases table after
 * each step. AddCase creates a case with fixed status, priority, origin and type, and leaves the
 * client on its view page. Later postbacks press that page's buttons, so the order of calls
 * matters. AddView and DeleteSelected are internal so that other test classes can reuse them for
 * their lists. StaleCaseIsReported uses two separate logged-on clients to edit the same record.
 */
using System;
using System.Collections.Specialized;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Cases through the running test copy of the site: add, view, edit, clone, delete, the list with its view and
	/// quick-create, the cases of a contact.
	/// </summary>
	public class CasesTests
	{
		/// <summary>Adds a case through addeditcase.aspx and returns its id.</summary>
		static string AddCase(SiteClient site, string subject)
		{
			// The add page must be loaded before Submit so that the post starts from its form.
			site.Get("/addeditcase.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", subject, "_ddlCaseStatuses", "New", "_ddlPriority", "High",
				"_ddlCaseOrigin", "Phone", "_ddlCaseTypes", "Problem", "_btnSave", "Save"));
			// The case is found by its subject. A refused save gives null.
			return (string)CRMSite.Scalar("SELECT uniqueID FROM cases WHERE subject = @p", subject);
		}

		/// <summary>Saves a view of the type with one column (addeditview.aspx), so that its list shows a grid.</summary>
		internal static void AddView(SiteClient site, string bot, string column)
		{
			// The type name is used twice. For example, bot "Case" with column "Subject" loads
			// addeditview.aspx?bot=Case and selects "Case.Subject" as the view's first column.
			site.Get("/addeditview.aspx?bot=" + bot);
			CRMSite.Submit(site, CRMSite.Form("_txtName", CRMSite.Unique("All"), "_ddlDisplayColumn1", bot + "." + column, "_btnSave", "Save"));
		}

		/// <summary>Deletes the selected records of a list page's grid through its pager menu.</summary>
		internal static void DeleteSelected(SiteClient site, string grid, string id)
		{
			// This imitates the pager menu's client-side postback. For grid "_dgCases" it targets
			// "_dgCases$Pager$ctl02", names the menu item in the argument, and sends the id in the
			// hidden field "_dgCases__SelectedIDs". Only one id is ever selected.
			site.PostBack(CRMSite.Form("__EVENTTARGET", grid + "$Pager$ctl02", "__EVENTARGUMENT", grid + "$Pager$ctl02$ctl00$ctl00",
				grid + "__SelectedIDs", id));
		}

		[Fact]
		public void CaseIsAddedAndShown()
		{
			SiteClient site = CRMSite.Administrator();
			string subject = CRMSite.Unique("Printer jams");
			string id = AddCase(site, subject);

			// After saving, the client is on the view page of the new case.
			Assert.Equal("/viewcase.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblSubject\">" + subject + "</span>", site.Html);
			Assert.Contains("<span id=\"_lblPriority\">High</span>", site.Html);
			Assert.Equal("High", CRMSite.Scalar("SELECT priority FROM cases WHERE uniqueID = @p", id));
			Assert.Equal("Phone", CRMSite.Scalar("SELECT origin FROM cases WHERE uniqueID = @p", id));
		}

		[Fact]
		public void CaseIsEditedAndCancelReturnsToIt()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddCase(site, CRMSite.Unique("Slow network"));

			site.Get("/addeditcase.aspx?id=" + id);
			// The edit page reloads the stored priority as the selected option.
			Assert.Contains("<option selected=\"selected\" value=\"High\">", site.Html);
			// Priority is not posted, and the check below shows the save keeps its stored value
			// High.
			CRMSite.Submit(site, CRMSite.Form("_ddlCaseStatuses", "Working", "_txtResolution", "Switch replaced", "_btnSave", "Save"));
			Assert.Equal("Working", CRMSite.Scalar("SELECT status FROM cases WHERE uniqueID = @p", id));
			Assert.Equal("High", CRMSite.Scalar("SELECT priority FROM cases WHERE uniqueID = @p", id));

			site.Get("/addeditcase.aspx?id=" + id);
			// Cancel on the edit page leads back to the same case's view page, with the id kept in
			// the query string.
			site.PostBack(CRMSite.Form("_btnCancel", "Cancel"));
			Assert.Equal("/viewcase.aspx", site.Url.AbsolutePath);
			Assert.Equal("?id=" + id, site.Url.Query);
		}

		[Fact]
		public void CaseWithoutSubjectIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string description = CRMSite.Unique("No subject");
			site.Get("/addeditcase.aspx");
			// The description is unique, so the check below can tell whether a row was saved
			// despite the empty subject.
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", "", "_txtDescription", description, "_btnSave", "Save"));

			Assert.Equal("/addeditcase.aspx", site.Url.AbsolutePath);
			Assert.Contains("The subject is required.", site.Html);
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM cases WHERE description = @p", description));
		}

		[Fact]
		public void StaleCaseIsReported()
		{
			SiteClient first = CRMSite.Administrator();
			string id = AddCase(first, CRMSite.Unique("Two editors"));
			// The first client loads the edit page before the second client saves, so its form
			// holds the older state.
			first.Get("/addeditcase.aspx?id=" + id);

			SiteClient second = CRMSite.Administrator();
			second.Get("/addeditcase.aspx?id=" + id);
			// The second client saves first and its resolution is stored.
			CRMSite.Submit(second, CRMSite.Form("_txtResolution", "second", "_btnSave", "Save"));

			// The first client's save, made from the page loaded before the second save, is
			// refused. The client stays on the edit page with the message, and the stored
			// resolution is still "second".
			CRMSite.Submit(first, CRMSite.Form("_txtResolution", "first", "_btnSave", "Save"));
			Assert.Equal("/addeditcase.aspx", first.Url.AbsolutePath);
			Assert.Contains("was changed by another user", first.Html);
			Assert.Equal("second", CRMSite.Scalar("SELECT resolution FROM cases WHERE uniqueID = @p", id));
		}

		[Fact]
		public void CaseIsClonedAndDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string subject = CRMSite.Unique("Original");
			string id = AddCase(site, subject);

			// Clone is pressed on the view page that AddCase left open. The copy is then saved
			// under a new subject.
			site.PostBack(CRMSite.Form("_btnClone", "Clone"));
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", subject + " copy", "_btnSave", "Save"));
			string copy = (string)CRMSite.Scalar("SELECT uniqueID FROM cases WHERE subject = @p", subject + " copy");
			Assert.NotEqual(id, copy);
			// The copy has its own id and carries over the original's priority High.
			Assert.Equal("High", CRMSite.Scalar("SELECT priority FROM cases WHERE uniqueID = @p", copy));

			// The original is reloaded before Delete because the client is now on the copy's page.
			site.Get("/viewcase.aspx?id=" + id);
			site.PostBack(CRMSite.Form("_btnDelete", "Delete"));
			Assert.Equal("/cases.aspx", site.Url.AbsolutePath);
			Assert.Equal(true, CRMSite.Scalar("SELECT isDeleted FROM cases WHERE uniqueID = @p", id));
		}

		[Fact]
		public void CasesListQuickCreatesAndDeletes()
		{
			SiteClient site = CRMSite.Administrator();
			AddView(site, "Case", "Subject");
			site.Get("/cases.aspx");
			string subject = CRMSite.Unique("Quick");
			CRMSite.Submit(site, CRMSite.Form("quickCase$txtSubject", subject, "quickCase$btnSave", "Save"));
			string id = (string)CRMSite.Scalar("SELECT uniqueID FROM cases WHERE subject = @p", subject);
			Assert.NotNull(id);
			Assert.Contains(subject, site.Html);

			// The number of cases with an empty subject is counted before a blank quick-create, so
			// the rows added by other tests do not matter.
			object count = CRMSite.Scalar("SELECT COUNT(*) FROM cases WHERE subject = @p", "");
			CRMSite.Submit(site, CRMSite.Form("quickCase$txtSubject", "", "quickCase$btnSave", "Save"));
			// The count is unchanged, so a quick-create with an empty subject stores nothing.
			Assert.Equal(count, CRMSite.Scalar("SELECT COUNT(*) FROM cases WHERE subject = @p", ""));

			DeleteSelected(site, "_dgCases", id);
			Assert.Equal(true, CRMSite.Scalar("SELECT isDeleted FROM cases WHERE uniqueID = @p", id));
			// After the delete, the list no longer shows the case.
			Assert.DoesNotContain(subject, site.Html);
		}

		[Fact]
		public void CasesOfAContactAreAddedAndDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string lastName = CRMSite.Unique("Caller");
			site.Get("/addeditcontact.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtLastName", lastName, "_btnSave", "Save"));
			string contactID = (string)CRMSite.Scalar("SELECT uniqueID FROM contacts WHERE lastName = @p", lastName);

			site.Get("/viewcontact.aspx?id=" + contactID);
			// The contact's embedded case list has a New Case button that opens the add page.
			site.PostBack(CRMSite.Form("_assignedCases$_btnAddCase", "New Case"));
			Assert.Equal("/addeditcase.aspx", site.Url.AbsolutePath);
			string subject = CRMSite.Unique("Contact case");
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", subject, "_btnSave", "Save"));
			string id = (string)CRMSite.Scalar("SELECT uniqueID FROM cases WHERE subject = @p", subject);
			// A case created from the contact page is linked to that contact through contactID.
			Assert.Equal(contactID, CRMSite.Scalar("SELECT contactID FROM cases WHERE uniqueID = @p", id));

			site.Get("/viewcontact.aspx?id=" + contactID);
			Assert.Contains(">" + subject + "</a>", site.Html);
			// Image buttons post their click position as .x and .y fields. ctl02 addresses the
			// grid's row that holds the contact's only case.
			site.PostBack(CRMSite.Form("_assignedCases$_dgCases$ctl02$_ibtDel.x", "1", "_assignedCases$_dgCases$ctl02$_ibtDel.y", "1"));
			Assert.Equal(true, CRMSite.Scalar("SELECT isDeleted FROM cases WHERE uniqueID = @p", id));
			// Deleting the case only flags the case. The contact stays undeleted.
			Assert.Equal(false, CRMSite.Scalar("SELECT isDeleted FROM contacts WHERE uniqueID = @p", contactID));
		}
	}
}
