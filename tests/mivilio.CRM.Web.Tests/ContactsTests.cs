/*
 * Tests contact pages against the running site as an administrator, reading the contacts table to
 * confirm each save. Most tests first create an account with CRMSite.AddAccount, then add a
 * contact to it through AddContact. AddContact posts fixed salutation, first name, street and lead
 * source values, so later assertions can expect "Mr.", "Carl", "1 Main Street" and "Web". Contacts
 * are found again by their last name.
 */
using System;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Contacts through the running test copy of the site: add (from an account), edit, view, list, quick-create, delete.
	/// </summary>
	public class ContactsTests
	{
		/// <summary>Adds a contact of the account through addeditcontact.aspx?accid= and returns its id.</summary>
		static string AddContact(SiteClient site, string accountID, string lastName)
		{
			// The accid query string ties the new contact to the account. The test below shows the
			// account's name filled into the form.
			site.Get("/addeditcontact.aspx?accid=" + accountID);
			CRMSite.Submit(site, CRMSite.Form("_ddlSalutation", "Mr.", "_txtFirstName", "Carl", "_txtLastName", lastName,
				"_txtMailingStreet", "1 Main Street", "ddlLeadSource", "Web", "_btnSave", "Save"));
			// The row is looked up by last name, so it is null if the save was refused.
			return (string)CRMSite.Scalar("SELECT uniqueID FROM contacts WHERE lastName = @p", lastName);
		}

		[Fact]
		public void ContactIsAddedToAnAccount()
		{
			SiteClient site = CRMSite.Administrator();
			string accountName = CRMSite.Unique("Contacts of");
			string accountID = CRMSite.AddAccount(site, accountName);
			site.Get("/addeditcontact.aspx?accid=" + accountID);
			// Before anything is saved, the add form already shows the account's name as a field
			// value.
			Assert.Contains("value=\"" + accountName + "\"", site.Html);

			string lastName = CRMSite.Unique("Contact");
			string id = AddContact(site, accountID, lastName);

			Assert.NotNull(id);
			Assert.Equal(accountID, CRMSite.Scalar("SELECT accountID FROM contacts WHERE uniqueID = @p", id));
			// The posted mailing street is stored in the address column.
			Assert.Equal("1 Main Street", CRMSite.Scalar("SELECT address FROM contacts WHERE uniqueID = @p", id));
			Assert.Equal("Mr.", CRMSite.Scalar("SELECT salutation FROM contacts WHERE uniqueID = @p", id));
		}

		[Fact]
		public void ContactIsEdited()
		{
			SiteClient site = CRMSite.Administrator();
			string accountID = CRMSite.AddAccount(site, CRMSite.Unique("Employer"));
			string id = AddContact(site, accountID, CRMSite.Unique("Edited"));

			site.Get("/addeditcontact.aspx?id=" + id);
			// The edit form reloads the stored street.
			Assert.Contains("value=\"1 Main Street\"", site.Html);
			// Only the e-mail and Save are posted.
			CRMSite.Submit(site, CRMSite.Form("_txtEmail", "carl@example.com", "_btnSave", "Save"));

			Assert.Equal("carl@example.com", CRMSite.Scalar("SELECT email FROM contacts WHERE uniqueID = @p", id));
		}

		[Fact]
		public void ContactIsShown()
		{
			SiteClient site = CRMSite.Administrator();
			string accountName = CRMSite.Unique("Shown at");
			string accountID = CRMSite.AddAccount(site, accountName);
			string lastName = CRMSite.Unique("Shown");
			string id = AddContact(site, accountID, lastName);

			site.Get("/viewcontact.aspx?id=" + id);
			// The name label joins salutation, first name and last name, and ends with a trailing
			// space. For example, "Mr. Carl " followed by the last name and a space.
			Assert.Contains("<span id=\"_lblContactName\">Mr. Carl " + lastName + " </span>", site.Html);
			// The view page links the account's name to its view page.
			Assert.Contains("href=\"./viewaccount.aspx?id=" + accountID + "\">" + accountName + "</a>", site.Html);
			Assert.Contains("<span id=\"_lblLeadSource\">Web</span>", site.Html);
		}

		[Fact]
		public void ContactsAreListedAndQuickCreated()
		{
			SiteClient site = CRMSite.Administrator();
			string listed = CRMSite.Unique("Listed");
			AddContact(site, CRMSite.AddAccount(site, CRMSite.Unique("Lister")), listed);
			// CRMSite.OpenList receives the list URL together with the same type and column pair
			// that AddView takes.
			CRMSite.OpenList(site, "/contacts.aspx", "Contact", "LastName");
			Assert.Contains(listed, site.Html);

			string quick = CRMSite.Unique("Quick");
			// The quick-create form on the list page stores the e-mail along with the last name.
			CRMSite.Submit(site, CRMSite.Form("quickContact$txtLastName", quick, "quickContact$txtEmail", "quick@example.com", "quickContact$btnSave", "Save"));
			Assert.Equal("quick@example.com", CRMSite.Scalar("SELECT email FROM contacts WHERE lastName = @p", quick));
			Assert.Contains(quick, site.Html);
		}

		[Fact]
		public void ContactIsDeletedFromItsAccount()
		{
			SiteClient site = CRMSite.Administrator();
			string accountID = CRMSite.AddAccount(site, CRMSite.Unique("Former employer"));
			string lastName = CRMSite.Unique("Leaving");
			string id = AddContact(site, accountID, lastName);

			site.Get("/viewaccount.aspx?id=" + accountID);
			// The new account has just this one contact, so the delete image button of row ctl01
			// is that contact's. The .x and .y fields make the post look like an image-button
			// click.
			CRMSite.Submit(site, CRMSite.Form("_assignedContacts$_dgContacts$ctl01$_ibtDel.x", "5", "_assignedContacts$_dgContacts$ctl01$_ibtDel.y", "5"));

			Assert.Equal("/viewaccount.aspx", site.Url.AbsolutePath);
			// Convert.ToBoolean accepts the flag whether it comes back as a bool or a number.
			Assert.True(Convert.ToBoolean(CRMSite.Scalar("SELECT isDeleted FROM contacts WHERE uniqueID = @p", id)));
			// The account page, shown again after the delete, no longer lists the contact.
			Assert.DoesNotContain(lastName, site.Html);
		}

		[Fact]
		public void ContactWithoutLastNameIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/addeditcontact.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtFirstName", "Nameless", "_txtLastName", "", "_btnSave", "Save"));

			Assert.Equal("/addeditcontact.aspx", site.Url.AbsolutePath);
			Assert.Contains("The last name is required.", site.Html);
			// The check looks for any contact with first name "Nameless", not just one made by
			// this run.
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM contacts WHERE firstName = @p", "Nameless"));
		}
	}
}
