/*
 * Drives the generic add/edit and view pages, the record and user pickers and the owner change
 * over HTTP with SiteClient. Each test then checks the outcome in the returned HTML and directly
 * in the site's database through CRMSite.Scalar. Execute reads the connection string from the test
 * site's web.config and seeds rows the tests do not make through pages: page layouts, contacts and
 * users. AccountLayouts and ContactLayout must run before any page whose posted field names come
 * from the fields those layouts place, and each inserts its rows once per process behind a static
 * flag. AddAccount is the shared setup most tests build on: it saves an account and returns the id
 * parsed from the view page's address.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using mivilio.CRM.Data;
using mivilio.CRM.UO;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// The generic record pages (aebo.aspx, vbo.aspx), the record and user pickers and the owner change, through
	/// the running test copy of the site behind the licence check.
	/// </summary>
	public class RecordPagesTests
	{
		/// <summary>
		/// The administrator's user id: it owns the seeded layouts and is the value the user
		/// pickers and the email lookup are expected to return.
		/// </summary>
		const string AdminID = "13672fee-155a-4c2e-91e5-d61f6e9de8f4";
		/// <summary>
		/// Set once AccountLayouts has inserted its rows; being static, it keeps the inserts to one
		/// per process however many tests call it.
		/// </summary>
		static bool _layouts;
		/// <summary>
		/// Same once-per-process guard for ContactLayout.
		/// </summary>
		static bool _contactLayout;

		#region Helpers
		/// <summary>Runs a statement on the site's database with the parameters @p0, @p1 ...</summary>
		public static void Execute(string sql, params object[] values)
		{
			// The connection string is read again from the site's web.config on every call, so the
			// statements reach the database the running site uses; if CRM_TEST_SITE is unset,
			// Path.Combine throws ArgumentNullException.
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(Environment.GetEnvironmentVariable("CRM_TEST_SITE"), "web.config"));
			using (SqlConnection connection = new SqlConnection(config.SelectSingleNode("//appSettings/add[@key='ConnectionString']/@value").Value))
			{
				connection.Open();
				SqlCommand command = new SqlCommand(sql, connection);
				// Parameters are bound by position: the first value to @p0, the second to @p1, and
				// so on, so the SQL must use exactly these names in argument order.
				for (int i = 0; i < values.Length; i++)
					command.Parameters.AddWithValue("@p" + i, values[i]);
				// The affected-row count is ignored; a failing statement throws SqlException out
				// of the calling test.
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Builds one layout field entry; a mandatory one is what makes the page refuse an empty
		/// value, as MissingMandatoryFieldIsRefused checks for Name.
		/// </summary>
		static LayoutProperty Property(string name, bool mandatory)
		{
			LayoutProperty property = new LayoutProperty();
			property.Name = name;
			property.IsMandatory = mandatory;
			return property;
		}

		/// <summary>
		/// The administrator's account layouts, as the layout editor stores them: name (mandatory), phone and code;
		/// the view layout also lists the account's contacts.
		/// </summary>
		public static void AccountLayouts()
		{
			if (_layouts) return;
			// The same account group is built twice, stored once as the AddEdit layout and once as
			// the View layout, so both pages show Name, Phone and Code.
			foreach (string layoutType in new string[] { "AddEdit", "View" })
			{
				Layout layout = new Layout();
				layout.BOType = typeof(Account);
				LayoutGroup group = new LayoutGroup();
				group.Title = "Account Information";
				LayoutColumn column = new LayoutColumn();
				column.ColumnItems.Add(Property("Name", true));
				column.ColumnItems.Add(Property("Phone", false));
				group.Columns.Add(column);
				// Second column of the group: Code, then a LayoutEmpty placeholder cell.
				column = new LayoutColumn();
				column.ColumnItems.Add(Property("Code", false));
				column.ColumnItems.Add(new LayoutEmpty());
				group.Columns.Add(column);
				layout.Groups.Add(group);
				// Only the View layout gets the related-lists group; its Contacts entry puts the
				// contacts list and its New Contact button on vbo.aspx, which
				// ViewPageListsRelatedRecords and RelatedRecordIsAddedFromTheViewPage rely on.
				if (layoutType == "View")
				{
					group = new LayoutGroup();
					group.Title = "Related";
					group.IsRelatedListsGroup = true;
					column = new LayoutColumn();
					column.ColumnItems.Add(Property("Contacts", false));
					group.Columns.Add(column);
					layout.Groups.Add(group);
				}
				// Each layout row gets a fresh id; isDefault is 0, so the layout reaches the
				// administrator through the MSCRMPAGELAYOUTS2USERS row inserted next.
				string id = Guid.NewGuid().ToString();
				// The xml column holds the Layout's string form, keyed by the type's full name and
				// the layout type.
				Execute("INSERT INTO MSCRMPAGELAYOUTS (uniqueID, name, botype, layouttype, isDefault, xml, ownerID) VALUES (@p0, @p1, @p2, @p3, 0, @p4, @p5)",
					id, "Account " + layoutType, typeof(Account).FullName, layoutType, layout.ToString(), AdminID);
				Execute("INSERT INTO MSCRMPAGELAYOUTS2USERS (layoutID, userID) VALUES (@p0, @p1)", id, AdminID);
			}
			// The flag is set only after both layouts are inserted; if an insert throws, the next
			// call starts again from the first layout, and any rows already inserted stay.
			_layouts = true;
		}

		/// <summary>The administrator's contact edit layout: first name, last name (mandatory) and account.</summary>
		static void ContactLayout()
		{
			if (_contactLayout) return;
			Layout layout = new Layout();
			layout.BOType = typeof(Contact);
			LayoutGroup group = new LayoutGroup();
			group.Title = "Contact Information";
			LayoutColumn column = new LayoutColumn();
			column.ColumnItems.Add(Property("FirstName", false));
			column.ColumnItems.Add(Property("LastName", true));
			// Account is a picker field; its hidden id input posts as _aeBO$_boCtrl_Account$_ID,
			// which PickedRecordIsSaved fills directly.
			column.ColumnItems.Add(Property("Account", false));
			group.Columns.Add(column);
			layout.Groups.Add(group);
			string id = Guid.NewGuid().ToString();
			// Name and layout type are literals in the SQL here, so only the id, type name, XML
			// and owner are bound.
			Execute("INSERT INTO MSCRMPAGELAYOUTS (uniqueID, name, botype, layouttype, isDefault, xml, ownerID) VALUES (@p0, N'Contact edit', @p1, N'AddEdit', 0, @p2, @p3)",
				id, typeof(Contact).FullName, layout.ToString(), AdminID);
			Execute("INSERT INTO MSCRMPAGELAYOUTS2USERS (layoutID, userID) VALUES (@p0, @p1)", id, AdminID);
			_contactLayout = true;
		}

		/// <summary>Adds an account through the generic page and returns its id (read from the view page it opens).</summary>
		public static string AddAccount(SiteClient site, string name)
		{
			// Layouts first, otherwise the Name and Phone fields posted below would not be on the
			// page.
			AccountLayouts();
			site.Get("/aebo.aspx?bot=Account");
			// The phone is always 555-0300, so callers can check that it was saved, shown on the
			// edit page or copied by a clone.
			CRMSite.Submit(site, CRMSite.Form("_aeBO$_boCtrl_Name", name, "_aeBO$_boCtrl_Phone", "555-0300", "_aeBO$_btnSave", "Save"));
			// A successful save redirects to the view page; staying on aebo.aspx would mean
			// validation failed.
			Assert.Equal("/vbo.aspx", site.Url.AbsolutePath);
			// Takes the run of hex digits and dashes after the first id= in the query, e.g.
			// ?bot=Account&id=abc-12 gives abc-12; with no id, an empty string is returned.
			return Regex.Match(site.Url.Query, "id=([0-9a-f-]+)").Groups[1].Value;
		}
		#endregion

		[Fact]
		public void RecordIsAddedAndShownOnItsViewPage()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Generic");
			string id = AddAccount(site, name);

			// The phone is stored in the telefon column.
			Assert.Equal(name, CRMSite.Scalar("SELECT name FROM accounts WHERE uniqueID = @p", id));
			Assert.Equal("555-0300", CRMSite.Scalar("SELECT telefon FROM accounts WHERE uniqueID = @p", id));
			// The view page renders the record name in the _lblBOName label.
			Assert.Contains("<span id=\"_vBO__lblBOName\">" + name + "</span>", site.Html);
			Assert.Contains("555-0300", site.Html);
		}

		[Fact]
		public void RecordIsEdited()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddAccount(site, CRMSite.Unique("Before"));
			string name = CRMSite.Unique("After");

			// Opening with an id loads the record, so the phone saved by AddAccount must appear as
			// a field value.
			site.Get("/aebo.aspx?bot=Account&id=" + id);
			Assert.Contains("value=\"555-0300\"", site.Html);
			CRMSite.Submit(site, CRMSite.Form("_aeBO$_boCtrl_Name", name, "_aeBO$_btnSave", "Save"));

			Assert.Equal("/vbo.aspx", site.Url.AbsolutePath);
			Assert.Equal(name, CRMSite.Scalar("SELECT name FROM accounts WHERE uniqueID = @p", id));
		}

		[Fact]
		public void MultiLineTextIsStoredAsTyped()
		{
			SiteClient site = CRMSite.Administrator();
			// Runs once with a line break and once with empty text, each on its own campaign; the
			// empty case must come back as an empty string, not null.
			foreach (string description in new string[] { "Line one\r\nLine two", "" })
			{
				string name = CRMSite.Unique("Described");
				site.Get("/aebo.aspx?bot=Campaign");
				CRMSite.Submit(site, CRMSite.Form("_aeBO$_boCtrl_Name", name, "_aeBO$_boCtrl_Description", description, "_aeBO$_btnSave", "Save"));
				// Reopens the saved campaign with the id from the view page's query and saves it
				// again untouched, so the check covers a value that went through a load and a
				// second save.
				site.Get("/aebo.aspx?bot=Campaign&" + Regex.Match(site.Url.Query, "id=[0-9a-f-]+").Value);
				CRMSite.Submit(site, CRMSite.Form("_aeBO$_btnSave", "Save"));
				Assert.Equal(description, CRMSite.Scalar("SELECT description FROM alsaLixCampaigns WHERE name = @p", name));
			}
		}

		[Fact]
		public void RecordIsCloned()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddAccount(site, CRMSite.Unique("Original"));
			string name = CRMSite.Unique("Copy");

			// clone=1 opens the edit page filled from the existing record, but its save makes a
			// new record.
			site.Get("/aebo.aspx?bot=Account&id=" + id + "&clone=1");
			CRMSite.Submit(site, CRMSite.Form("_aeBO$_boCtrl_Name", name, "_aeBO$_btnSave", "Save"));

			// The copy is found by its new unique name.
			string copy = (string)CRMSite.Scalar("SELECT uniqueID FROM accounts WHERE name = @p", name);
			Assert.NotEqual(id, copy);
			Assert.Equal("555-0300", CRMSite.Scalar("SELECT telefon FROM accounts WHERE uniqueID = @p", copy));
			// After the clone's save, the view page opens on the copy's id, not the original's.
			Assert.Equal("/vbo.aspx?bot=Account&id=" + copy, site.Url.PathAndQuery);
		}

		[Fact]
		public void MissingMandatoryFieldIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			AccountLayouts();
			site.Get("/aebo.aspx?bot=Account");
			// Name is mandatory in AccountLayouts; phone 555-0301 marks this attempt so the
			// database check below can look for it.
			CRMSite.Submit(site, CRMSite.Form("_aeBO$_boCtrl_Name", "", "_aeBO$_boCtrl_Phone", "555-0301", "_aeBO$_btnSave", "Save"));

			// There is no redirect: the page stays on aebo.aspx and shows the validation message.
			Assert.Equal("/aebo.aspx", site.Url.AbsolutePath);
			Assert.Contains("Name is required.", site.Html);
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM accounts WHERE telefon = @p", "555-0301"));
		}

		[Fact]
		public void StaleVersionIsReported()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Stale");
			string id = AddAccount(site, name);
			site.Get("/aebo.aspx?bot=Account&id=" + id);

			// A second administrator session with its own cookies opens the same record; it saves
			// first, so the first client's later save starts from an older version.
			SiteClient other = CRMSite.Administrator();
			other.Get("/aebo.aspx?bot=Account&id=" + id);
			CRMSite.Submit(other, CRMSite.Form("_aeBO$_boCtrl_Phone", "555-0311", "_aeBO$_btnSave", "Save"));

			CRMSite.Submit(site, CRMSite.Form("_aeBO$_boCtrl_Phone", "555-0322", "_aeBO$_btnSave", "Save"));
			Assert.Equal("/aebo.aspx", site.Url.AbsolutePath);
			Assert.Contains(name + " was changed by another user", site.Html);
			// The other client's phone is kept; the refused save wrote nothing.
			Assert.Equal("555-0311", CRMSite.Scalar("SELECT telefon FROM accounts WHERE uniqueID = @p", id));
		}

		[Fact]
		public void RecordIsDeletedFromItsViewPage()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddAccount(site, CRMSite.Unique("Delete me"));

			// Posts the view page's Delete button; AddAccount left the client on that page.
			CRMSite.Submit(site, CRMSite.Form("_vBO$_btnDelete", "Delete"));

			Assert.Equal("/vbos.aspx", site.Url.AbsolutePath);
			// Deletion sets a flag: the row stays with isDeleted set.
			Assert.True(Convert.ToBoolean(CRMSite.Scalar("SELECT isDeleted FROM accounts WHERE uniqueID = @p", id)));
		}

		[Fact]
		public void ViewPageListsRelatedRecords()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddAccount(site, CRMSite.Unique("Parent"));
			string lastName = CRMSite.Unique("Related"), contact = Guid.NewGuid().ToString();
			// The contact is inserted directly, with owner, creator and updater all the
			// administrator (@p3) and both dates now (@p4), so the view page has a related row to
			// list.
			Execute("INSERT INTO contacts (uniqueID, accountID, firstName, lastName, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@p0, @p1, N'Ann', @p2, 0, @p3, @p4, @p3, @p4, @p3)", contact, id, lastName, AdminID, DateTime.Now);

			site.Get("/vbo.aspx?bot=Account&id=" + id);

			Assert.Contains(lastName, site.Html);
			Assert.Contains("value=\"New Contact\"", site.Html);
			// The contact's link goes to its edit page; &amp; is how the & appears in the HTML.
			Assert.Contains("href=\"/aebo.aspx?bot=Contact&amp;id=" + contact + "\"", site.Html);
		}

		[Fact]
		public void RelatedRecordIsAddedFromTheViewPage()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Employer");
			string id = AddAccount(site, name);
			ContactLayout();
			site.Get("/vbo.aspx?bot=Account&id=" + id);
			// The New Contact button's generated name is read from the page and posted as the
			// clicked button.
			string button = Regex.Match(site.Html, "name=\"([^\"]+)\" value=\"New Contact\"").Groups[1].Value;

			CRMSite.Submit(site, CRMSite.Form(button, "New Contact"));
			Assert.Equal("/aebo.aspx", site.Url.AbsolutePath);
			// The new contact's form comes prefilled with the parent account's name.
			Assert.Contains("value=\"" + name + "\"", site.Html);
			string lastName = CRMSite.Unique("Worker");
			CRMSite.Submit(site, CRMSite.Form("_aeBO$_boCtrl_LastName", lastName, "_aeBO$_btnSave", "Save"));

			Assert.Equal("/vbo.aspx", site.Url.AbsolutePath);
			// The saved contact is linked to the account whose view page it was started from.
			Assert.Equal(id, CRMSite.Scalar("SELECT accountID FROM contacts WHERE lastName = @p", lastName));
		}

		[Fact]
		public void PickedRecordIsSaved()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddAccount(site, CRMSite.Unique("Picked"));
			ContactLayout();
			string lastName = CRMSite.Unique("Picker");

			site.Get("/aebo.aspx?bot=Contact");
			// The picker's hidden id field is posted directly, without opening the picker.
			CRMSite.Submit(site, CRMSite.Form("_aeBO$_boCtrl_LastName", lastName, "_aeBO$_boCtrl_Account$_ID", id, "_aeBO$_btnSave", "Save"));

			Assert.Equal(id, CRMSite.Scalar("SELECT accountID FROM contacts WHERE lastName = @p", lastName));
		}

		[Fact]
		public void RecordPickerFindsRecordsAndReturnsTheChosenOne()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Pick");
			string id = AddAccount(site, name);

			// idCtrl and nameCtrl name the opener's fields that the picker writes into; the
			// returned script must refer to owner_ID.
			site.Get("/tools/bopicker.aspx?bot=Account&idCtrl=owner_ID&nameCtrl=owner_txtName");
			CRMSite.Submit(site, CRMSite.Form("txtSearchText", name, "btnSearch", "Search"));

			Assert.Contains("getElementById('owner_ID')", site.Html);
			Assert.Contains("selectBO(\"" + id + "\", \"" + name + "\")", site.Html);
			// Exactly one selectBO call means the search matched only this uniquely named account.
			Assert.Equal(1, Regex.Matches(site.Html, "selectBO\\(\"").Count);
		}

		[Fact]
		public void UserPickerReturnsTheChosenUser()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/SelectUser.aspx?IDCtrl=owner_txtName&IDHidden=owner_ID");
			// Takes the first __doPostBack target on the page, whose quotes are encoded as &#39;;
			// the assertions below require it to select the administrator.
			Match select = Regex.Match(site.Html, "__doPostBack\\(&#39;([^&]*)&#39;");

			// Posts back as that link would, with no other fields.
			site.Click(select.Groups[1].Value, CRMSite.Form());

			Assert.Contains("window.opener.document.forms[0]['owner_ID'].value='" + AdminID + "'", site.Html);
			Assert.Contains("window.opener.document.forms[0]['owner_txtName'].value= 'System Administrator'", site.Html);
		}

		[Fact]
		public void UsersAreChosenForAnEmail()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/tools/SelectUsers.aspx?IDCtrl=_txtCC&IDUsers=_hdnCCUsers&Users=");
			// The first check box whose name ends in chkUser is ticked by posting it as on.
			string box = Regex.Match(site.Html, "name=\"([^\"]*chkUser)\"").Groups[1].Value;

			CRMSite.Submit(site, CRMSite.Form(box, "on", "btnReturn", "OK"));

			// The reply script adds the chosen user's email to the opener's CC field and stores
			// the id,email pair in the hidden users field.
			Assert.Contains("updateEmailsList( window.opener.document.forms[0]['_txtCC'].value,'admin@localhost',''", site.Html);
			Assert.Contains("window.opener.document.forms[0]['_hdnCCUsers'].value='" + AdminID + ",admin@localhost'", site.Html);
		}

		[Fact]
		public void OwnerIsChanged()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddAccount(site, CRMSite.Unique("Owned"));
			string userID = Guid.NewGuid().ToString();
			// A new active user to hand the account to; the logon and email use the first eight
			// characters of the new id, so each run uses new values.
			Execute("INSERT INTO securityUsers (firstName, lastName, logonID, email, uniqueID, isActive, password) VALUES (N'Sam', N'Seller', @p0, @p1, @p2, 1, N'')",
				"sam" + userID.Substring(0, 8), "sam" + userID.Substring(0, 8) + "@localhost", userID);

			site.Get("/viewaccount.aspx?id=" + id);
			// The user picker's hidden id and shown name are posted as if chosen in the picker,
			// together with the change owner button.
			CRMSite.Submit(site, CRMSite.Form("changeOwner$_userPicker$_ID", userID, "changeOwner$_userPicker$_txtName", "Sam Seller",
				"changeOwner$_btnChangeOwner", "Change"));

			Assert.Equal(userID, CRMSite.Scalar("SELECT ownerID FROM accounts WHERE uniqueID = @p", id));
			// The page returned after the change shows the new owner's name.
			Assert.Contains("Sam Seller", site.Html);
		}

		[Fact]
		public void UserIDsAreFoundByEmail()
		{
			SiteClient site = CRMSite.Administrator();
			// Addresses are separated by a semicolon; the unknown one adds nothing, so the trimmed
			// body must be exactly the administrator's id.
			site.Get("/tools/GetUserIDFromEmail.aspx?emails=nobody@localhost;admin@localhost");
			Assert.Equal(AdminID, site.Html.Trim());
		}
	}
}
