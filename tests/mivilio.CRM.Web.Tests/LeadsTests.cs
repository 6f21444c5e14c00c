/*
 * Drives the lead pages of the running site as the administrator and checks each outcome both in
 * the returned HTML and directly in the leads, accounts, contacts and opportunities tables.
 * AddLead is the shared setup: it posts the add form with a fixed first name, phone, web page and
 * rating, then reads the new row's uniqueID back by last name. Every caller passes a last name
 * from CRMSite.Unique, which keeps that lookup to one row. Each test then reopens the lead by that
 * id on the edit, view or convert page and posts one form there.
 */
using System;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Leads through the running test copy of the site: add, edit, view, list, quick-create, delete, convert.
	/// </summary>
	public class LeadsTests
	{
		/// <summary>Adds a lead through addeditlead.aspx and returns its id.</summary>
		static string AddLead(SiteClient site, string lastName, string company)
		{
			site.Get("/addeditlead.aspx");
			// The rating Hot and the web page lead.example set here are what later tests expect on
			// the view page and on the converted account.
			CRMSite.Submit(site, CRMSite.Form("_txtFirstName", "Lena", "_txtLastName", lastName, "_txtCompanyName", company,
				"_txtPhone", "555-0300", "_txtWebPage", "lead.example", "_ddlRating", "Hot", "_btnSave", "Save"));
			// The saved lead has no other handle, so its id is found by last name; if no row was
			// written, Scalar gives null and so does the returned id.
			return (string)CRMSite.Scalar("SELECT uniqueID FROM leads WHERE lastName = @p", lastName);
		}

		[Fact]
		public void LeadIsAddedWithTheDefaultStatus()
		{
			SiteClient site = CRMSite.Administrator();
			string lastName = CRMSite.Unique("Lead");
			string id = AddLead(site, lastName, "Lead company");

			Assert.NotNull(id);
			Assert.Equal("Hot", CRMSite.Scalar("SELECT rating FROM leads WHERE uniqueID = @p", id));
			// AddLead posts no status field, so Open is the value the site supplies when none is
			// given.
			Assert.Equal("Open", CRMSite.Scalar("SELECT status FROM leads WHERE uniqueID = @p", id));
		}

		[Fact]
		public void LeadIsEdited()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddLead(site, CRMSite.Unique("Edited lead"), "Lead company");

			site.Get("/addeditlead.aspx?id=" + id);
			// The phone from AddLead appears as a field value, which shows the edit page loaded
			// the stored lead before only the status is posted.
			Assert.Contains("value=\"555-0300\"", site.Html);
			CRMSite.Submit(site, CRMSite.Form("_ddlLeadStatuses", "Qualified", "_btnSave", "Save"));

			Assert.Equal("Qualified", CRMSite.Scalar("SELECT status FROM leads WHERE uniqueID = @p", id));
		}

		[Fact]
		public void LeadIsShown()
		{
			SiteClient site = CRMSite.Administrator();
			string lastName = CRMSite.Unique("Shown lead");
			string id = AddLead(site, lastName, "Shown company");

			site.Get("/viewlead.aspx?id=" + id);
			// The rendered name span holds the first name, a space, the last name and a trailing
			// space, so the expected text includes that trailing space.
			Assert.Contains("<span id=\"_lblLeadName\">Lena " + lastName + " </span>", site.Html);
			Assert.Contains("<span id=\"_lblCompanyName\">Shown company</span>", site.Html);
			Assert.Contains("<span id=\"_lblRating\">Hot</span>", site.Html);
			// The view page's convert button must lead to convertlead.aspx, the page the convert
			// tests post to.
			CRMSite.Submit(site, CRMSite.Form("_btnConvert", "Convert"));
			Assert.Equal("/convertlead.aspx", site.Url.AbsolutePath);
		}

		[Fact]
		public void LeadsAreListedAndQuickCreated()
		{
			SiteClient site = CRMSite.Administrator();
			string listed = CRMSite.Unique("Listed lead");
			AddLead(site, listed, "Listed company");
			CRMSite.OpenList(site, "/leads.aspx", "Lead", "LastName");
			Assert.Contains(listed, site.Html);

			string quick = CRMSite.Unique("Quick lead");
			// The quick-create box on the list page names its controls with the quickLead$ prefix;
			// the new lead is checked both in the table and in the refreshed list.
			CRMSite.Submit(site, CRMSite.Form("quickLead$txtLastName", quick, "quickLead$txtCompanyName", "Quick company", "quickLead$btnSave", "Save"));
			Assert.Equal("Quick company", CRMSite.Scalar("SELECT companyName FROM leads WHERE lastName = @p", quick));
			Assert.Contains(quick, site.Html);
		}

		[Fact]
		public void LeadIsDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddLead(site, CRMSite.Unique("Deleted lead"), "Gone company");
			site.Get("/viewlead.aspx?id=" + id);
			CRMSite.Submit(site, CRMSite.Form("_btnDelete", "Delete"));

			Assert.Equal("/leads.aspx", site.Url.AbsolutePath);
			// Deleting only flags the row: after the page returns to the list, the row is still
			// found by id, with isDeleted true.
			Assert.True(Convert.ToBoolean(CRMSite.Scalar("SELECT isDeleted FROM leads WHERE uniqueID = @p", id)));
		}

		[Fact]
		public void LeadWithoutLastNameIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/addeditlead.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtFirstName", "Nameless lead", "_txtLastName", "", "_btnSave", "Save"));

			Assert.Equal("/addeditlead.aspx", site.Url.AbsolutePath);
			Assert.Contains("The last name is required.", site.Html);
			// The lookup uses the first name because the refused lead has no last name; null means
			// no row was written.
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM leads WHERE firstName = @p", "Nameless lead"));
		}

		[Fact]
		public void LeadIsConvertedIntoContactAccountAndOpportunity()
		{
			SiteClient site = CRMSite.Administrator();
			string company = CRMSite.Unique("Converted company");
			string lastName = CRMSite.Unique("Converted");
			string id = AddLead(site, lastName, company);

			site.Get("/convertlead.aspx?id=" + id);
			Assert.Contains("value=\"" + company + "\"", site.Html);
			// Checking chkNewOpportunity and giving a name, the amount 1500 and a close date asks
			// the convert page for all three records; txtAmmount is the field name as the page has
			// it.
			CRMSite.Submit(site, CRMSite.Form("chkNewOpportunity", "on", "txtOpportunityName", company + " deal", "txtAmmount", "1500",
				"closeDate$_txtDate", "12/31/2026", "btnConvert", "Convert"));
			Assert.Equal("/vbo.aspx", site.Url.AbsolutePath);
			Assert.Contains("Lena " + lastName, site.Html);

			string accountID = (string)CRMSite.Scalar("SELECT uniqueID FROM accounts WHERE name = @p", company);
			Assert.NotNull(accountID);
			// The account takes the lead's company as its name and the lead's web page, so the
			// unique company text finds it.
			Assert.Equal("lead.example", CRMSite.Scalar("SELECT webpage FROM accounts WHERE uniqueID = @p", accountID));
			Assert.Equal(accountID, CRMSite.Scalar("SELECT accountID FROM contacts WHERE lastName = @p", lastName));
			Assert.Equal(accountID, CRMSite.Scalar("SELECT accountID FROM opportunities WHERE name = @p", company + " deal"));
			Assert.Equal(1500m, Convert.ToDecimal(CRMSite.Scalar("SELECT amount FROM opportunities WHERE name = @p", company + " deal")));
			site.Get("/viewaccount.aspx?id=" + accountID);
			Assert.Contains(">" + company + " deal</a>", site.Html);
			// The stored amount 1500 is shown on the account page with a thousands separator and
			// two decimals, 1,500.00.
			Assert.Contains(">1,500.00<", site.Html);
		}

		[Fact]
		public void LeadIsConvertedIntoAContactOnly()
		{
			SiteClient site = CRMSite.Administrator();
			string company = CRMSite.Unique("No account");
			string lastName = CRMSite.Unique("Contact only");
			string id = AddLead(site, lastName, company);

			site.Get("/convertlead.aspx?id=" + id);
			// chkNewAccount is passed as null; the asserts below show the result, which is a
			// contact and no account.
			CRMSite.Submit(site, CRMSite.Form("chkNewAccount", null, "btnConvert", "Convert"));

			Assert.NotNull(CRMSite.Scalar("SELECT uniqueID FROM contacts WHERE lastName = @p", lastName));
			// Scalar gives DBNull.Value when the row exists but the column is NULL, and null when
			// there is no row, so this confirms the contact exists without an account.
			Assert.Equal(DBNull.Value, CRMSite.Scalar("SELECT accountID FROM contacts WHERE lastName = @p", lastName));
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM accounts WHERE name = @p", company));
		}

		[Fact]
		public void ConvertingWithAnUnnamedOpportunityShowsItsFields()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddLead(site, CRMSite.Unique("Unnamed deal"), "Deal company");

			site.Get("/convertlead.aspx?id=" + id);
			// An opportunity checked without a name keeps the convert page open, shows the
			// opportunity panel and shows its required-name message.
			CRMSite.Submit(site, CRMSite.Form("chkNewOpportunity", "on", "btnConvert", "Convert"));
			Assert.Equal("/convertlead.aspx", site.Url.AbsolutePath);
			Assert.Contains("<div id=\"pnlOpportunityData\">", site.Html);
			Assert.Contains(">The opportunity name is required.</span>", site.Html);
		}
	}
}
