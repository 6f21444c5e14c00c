/*
 * Drives the campaign pages as a logged-on administrator and checks two things for each action:
 * the HTML the site returns and the row in alsaLixCampaigns. A campaign is created either through
 * AddCampaign or through the list's quick-create form. It is then found again by its name with
 * CRMSite.Scalar, and later steps use its uniqueID. Deleting sets isDeleted to true rather than
 * removing the row, so the tests read that flag afterwards. The list test borrows AddView and
 * DeleteSelected from CasesTests.
 */
using System;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Campaigns through the running test copy of the site: add, view, edit, delete, the list with quick-create.
	/// </summary>
	public class CampaignsTests
	{
		/// <summary>Adds a campaign through addeditcampaign.aspx and returns its id.</summary>
		static string AddCampaign(SiteClient site, string name)
		{
			// The add page is loaded first so that Submit posts from it. The _btnSave key names
			// the button that makes the page save.
			site.Get("/addeditcampaign.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtName", name, "_ddlCampaignType", "Trade Show", "_ddlCampaignStatus", "Planned",
				"_chkIsActive", "on", "_txtBudget", "5000", "_startDate$_txtDate", "03/01/2027", "_btnSave", "Save"));
			// CRMSite.Scalar yields null when no row matches, as the refusal test relies on. A
			// refused save therefore makes this method return null.
			return (string)CRMSite.Scalar("SELECT uniqueID FROM alsaLixCampaigns WHERE name = @p", name);
		}

		[Fact]
		public void CampaignIsAddedAndShown()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/addeditcampaign.aspx");
			// Before any save, the empty add form shows the placeholder title.
			Assert.Contains("<span id=\"_lblCampaignName\">New Campaign</span>", site.Html);
			string name = CRMSite.Unique("Spring fair");
			string id = AddCampaign(site, name);

			// A successful save moves the client on to the view page of the new campaign.
			Assert.Equal("/viewcampaign.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblCampaignName\">" + name + "</span>", site.Html);
			Assert.Contains("<span id=\"_lblBudget\">5000</span>", site.Html);
			// This boxed comparison passes only if the budget column comes back as an Int32
			// holding 5000.
			Assert.Equal(5000, CRMSite.Scalar("SELECT budget FROM alsaLixCampaigns WHERE uniqueID = @p", id));
			Assert.Equal(true, CRMSite.Scalar("SELECT isActive FROM alsaLixCampaigns WHERE uniqueID = @p", id));
		}

		[Fact]
		public void CampaignIsEditedAndDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddCampaign(site, CRMSite.Unique("Mailing"));

			// AddCampaign leaves the client on the view page, so this postback presses its Edit
			// button.
			site.PostBack(CRMSite.Form("_btnEdit", "Edit"));
			Assert.Equal("/addeditcampaign.aspx", site.Url.AbsolutePath);
			// Only the status, the actual cost and Save are posted here.
			CRMSite.Submit(site, CRMSite.Form("_ddlCampaignStatus", "Active", "_txtActualCost", "1200", "_btnSave", "Save"));
			Assert.Equal("Active", CRMSite.Scalar("SELECT status FROM alsaLixCampaigns WHERE uniqueID = @p", id));
			Assert.Equal(1200, CRMSite.Scalar("SELECT actualCost FROM alsaLixCampaigns WHERE uniqueID = @p", id));

			// The save has returned the client to the view page, and its Delete button sends the
			// client back to the list.
			site.PostBack(CRMSite.Form("_btnDelete", "Delete"));
			Assert.Equal("/campaigns.aspx", site.Url.AbsolutePath);
			Assert.Equal(true, CRMSite.Scalar("SELECT isDeleted FROM alsaLixCampaigns WHERE uniqueID = @p", id));
		}

		[Fact]
		public void CampaignWithoutNameOrWithTextBudgetIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string objectives = CRMSite.Unique("Refused");
			site.Get("/addeditcampaign.aspx");
			// The unique objectives text lets the final check look for a row even though the name
			// is empty.
			CRMSite.Submit(site, CRMSite.Form("_txtName", "", "_txtObjectives", objectives, "_btnSave", "Save"));
			Assert.Equal("/addeditcampaign.aspx", site.Url.AbsolutePath);
			Assert.Contains("The campaign name is required.", site.Html);

			// The second attempt is posted from the refused page. It has a valid name but a budget
			// that is not a number.
			CRMSite.Submit(site, CRMSite.Form("_txtName", objectives, "_txtBudget", "a lot", "_btnSave", "Save"));
			Assert.Equal("/addeditcampaign.aspx", site.Url.AbsolutePath);
			Assert.Contains("The budget must be a whole number.", site.Html);
			// No row carries the objectives text, so neither refused post saved anything.
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM alsaLixCampaigns WHERE objectives = @p", objectives));
		}

		[Fact]
		public void CampaignsListQuickCreatesAndDeletes()
		{
			SiteClient site = CRMSite.Administrator();
			// The campaign list shows a grid only after a view with a column exists.
			CasesTests.AddView(site, "Campaign", "Name");
			site.Get("/campaigns.aspx");
			string name = CRMSite.Unique("Quick campaign");
			CRMSite.Submit(site, CRMSite.Form("quickCampaign$txtName", name, "quickCampaign$ddlCampaignTypes", "Webinar", "quickCampaign$btnSave", "Save"));
			string id = (string)CRMSite.Scalar("SELECT uniqueID FROM alsaLixCampaigns WHERE name = @p", name);
			Assert.Equal("Webinar", CRMSite.Scalar("SELECT type FROM alsaLixCampaigns WHERE uniqueID = @p", id));
			Assert.Contains(name, site.Html);

			// The new campaign's id is posted as the grid's only selected record.
			CasesTests.DeleteSelected(site, "_dgCampaigns", id);
			Assert.Equal(true, CRMSite.Scalar("SELECT isDeleted FROM alsaLixCampaigns WHERE uniqueID = @p", id));
		}
	}
}
