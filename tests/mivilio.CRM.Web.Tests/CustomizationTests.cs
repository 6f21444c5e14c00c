/*
 * Exercises the customization pages over HTTP: value lists, user-defined fields built through the
 * multi-step addeditudf.aspx wizard, and page layouts edited through the layout editor's AJAX
 * panel. Licensing, logon and database reads are reused from AdministrationTests. The wizard
 * helpers repost the fields of every step on each post, and press one button per post. The layout
 * tests seed a user and a layout straight into the database through RecordPagesTests.Execute. They
 * then edit the layout with post-backs whose arguments name cells by paths such as "1|1|2", and
 * read the stored layout XML afterwards.
 */
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using mivilio.CRM.Data;
using mivilio.CRM.UO;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Value lists (~/admin/ev.aspx, eev.aspx, aev.aspx), the fields of a record type with their user-defined fields
	/// (~/admin/metadata.aspx, addeditudf.aspx) and the page layouts (~/admin/layout/...) through the running test copy
	/// of the site behind the licence check.
	/// </summary>
	public class CustomizationTests
	{
		#region Helpers
		/// <summary>
		/// Sets the licence to unlimited and logs on as the built-in administrator. Each call
		/// returns a new client.
		/// </summary>
		static SiteClient Administrator()
		{
			AdministrationTests.Licence("-1");
			return AdministrationTests.LogOn("admin", "admin");
		}

		static object Scalar(string sql, params object[] values)
		{
			return AdministrationTests.Scalar(sql, values);
		}

		/// <summary>
		/// Steps through the custom field wizard of addeditudf.aspx as a browser does (each post carries the fields of
		/// every step): the data type, the step's fields, save on the summary.
		/// </summary>
		static void AddField(SiteClient site, string type, string step, NameValueCollection fields)
		{
			NameValueCollection form = new NameValueCollection();
			// The first post chooses the data type with the start step's Next button.
			// CheckboxDefault is always sent, as a browser posts the checked radio button of a
			// group.
			form["UDFType"] = type;
			form["CheckboxDefault"] = "_rdoCheckboxUncheked";
			form["_btnStartNext"] = "Next";
			site.PostBack(form);
			// Only one button may be in a post, so the start step's Next is removed before the
			// step's own Next is added. The caller's fields are copied in, and the caller's
			// collection stays unchanged.
			form.Remove("_btnStartNext");
			form.Add(fields);
			SaveField(site, type, step, form);
		}

		/// <summary>Saves the field from the step that addeditudf.aspx shows (with ?key= the step of the field's type): its Next, then save on the summary.</summary>
		static void SaveField(SiteClient site, string type, string step, NameValueCollection fields)
		{
			// The type and checkbox default are set again because, on an edit (?key=), the
			// caller's collection may lack them; for example, it may come from Selects.
			fields["UDFType"] = type;
			fields["CheckboxDefault"] = "_rdoCheckboxUncheked";
			// The button name is built from the step: for example, "Text" gives "_btnTextNext".
			// That Next button is removed before the save post. This leaves UDFType,
			// CheckboxDefault and _btnFinishSave in the caller's collection.
			fields["_btn" + step + "Next"] = "Next";
			site.PostBack(fields);
			fields.Remove("_btn" + step + "Next");
			fields["_btnFinishSave"] = "Save";
			site.PostBack(fields);
		}

		/// <summary>
		/// A new administrator (the password is the logon) with a contact add/edit layout of one group: last name
		/// (mandatory) and first name. Returns the layout's id.
		/// </summary>
		static string LayoutDesigner(out string logon)
		{
			string user = Guid.NewGuid().ToString(), id = Guid.NewGuid().ToString();
			// The logon is "lay" plus the first 8 characters of a fresh GUID, so each call makes a
			// distinct user. That logon is also the password, stored as the Base64 SHA-1 hash of
			// its UTF-16 bytes.
			logon = "lay" + id.Substring(0, 8);
			RecordPagesTests.Execute("INSERT INTO securityUsers (firstName, lastName, logonID, email, uniqueID, isActive, password) VALUES (N'Lay', N'Out', @p0, N'', @p1, 1, @p2); " +
				"INSERT INTO securityUserRoles (userGUID, roleGUID) VALUES (@p1, N'721cbc0e-3086-4ce3-9740-3b7fcfae1cc6')", logon, user,
				Convert.ToBase64String(new System.Security.Cryptography.SHA1CryptoServiceProvider().ComputeHash(System.Text.Encoding.Unicode.GetBytes(logon))));
			Layout layout = new Layout();
			layout.BOType = typeof(Contact);
			LayoutGroup group = new LayoutGroup();
			group.Title = "Name";
			LayoutColumn column = new LayoutColumn();
			LayoutProperty property = new LayoutProperty();
			property.Name = "LastName";
			property.IsMandatory = true;
			column.ColumnItems.Add(property);
			// LastName is item 1 and FirstName item 2 of column 1 in group 1, which the tests
			// address as cell "1|1|2". Deleting that cell removes FirstName and keeps LastName.
			property = new LayoutProperty();
			property.Name = "FirstName";
			column.ColumnItems.Add(property);
			group.Columns.Add(column);
			layout.Groups.Add(group);
			// layout.ToString() is stored as the layout XML. The row is owned, created and updated
			// by the new user, is not a default layout, and is assigned to that user through
			// MSCRMPAGELAYOUTS2USERS.
			RecordPagesTests.Execute("INSERT INTO MSCRMPAGELAYOUTS (uniqueID, name, botype, layouttype, isDefault, xml, ownerID, createDate, createdByID, updateDate, updatedByID) " +
				"VALUES (@p0, @p1, @p2, N'AddEdit', 0, @p3, @p4, @p5, @p4, @p5, @p4); INSERT INTO MSCRMPAGELAYOUTS2USERS (layoutID, userID) VALUES (@p0, @p4)",
				id, logon + " contacts", typeof(Contact).FullName, layout.ToString(), user, DateTime.Now);
			return id;
		}

		/// <summary>Sends a request of the layout editor's scripts to its panel ("Edit?newGroup?Title?1?2").</summary>
		static void LayoutRequest(SiteClient site, string argument)
		{
			NameValueCollection form = new NameValueCollection();
			// Requests go to the editor's AJAX panel as a post-back. The argument is an action and
			// its values separated by "?".
			form["__EVENTTARGET"] = "_editor$_editorAjaxPanel";
			form["__EVENTARGUMENT"] = argument;
			site.PostBack(form);
		}
		#endregion

		[Fact]
		public void AdministratorAddsRenamesAndDeletesValuesOfAList()
		{
			SiteClient site = Administrator();
			site.Get("/admin/metadata.aspx?bot=Account");
			Assert.Contains("href=\"ev.aspx?mngr=AccountType\"", site.Html);
			site.Get("/admin/ev.aspx?mngr=AccountType");
			// Tabs and newlines are stripped because the cell's text is not on the same line as
			// its tag.
			Assert.Contains(">Competitor</td>", site.Html.Replace("\t", "").Replace("\n", ""));

			site.Click("_btnNew", new NameValueCollection());
			Assert.Equal("/admin/aev.aspx", site.Url.AbsolutePath);
			NameValueCollection form = new NameValueCollection();
			// Two values are sent in one text box, one per line, with an empty line between them.
			// The assertions below expect each value exactly once.
			form["_txtValues"] = "Broker\r\n\r\nAgency\r\n";
			form["_btnSave"] = "Save";
			site.PostBack(form);
			Assert.Equal("/admin/ev.aspx", site.Url.AbsolutePath);
			Assert.Equal(1, Scalar("SELECT COUNT(*) FROM metaAccountTypes WHERE accountTypeName = N'Broker'"));
			Assert.Equal(1, Scalar("SELECT COUNT(*) FROM metaAccountTypes WHERE accountTypeName = N'Agency'"));

			// The tempered (?:(?!</tr>).)* keeps the edit link in the same table row as Broker.
			// The &amp; is decoded before the link is requested.
			Match edit = Regex.Match(site.Html, "href=\"(eev.aspx\\?mngr=AccountType&amp;id=[^\"]+)\"(?:(?!</tr>).)*Broker", RegexOptions.Singleline);
			Assert.True(edit.Success);
			site.Get("/admin/" + edit.Groups[1].Value.Replace("&amp;", "&"));
			Assert.Contains("value=\"Broker\"", site.Html);
			form = new NameValueCollection();
			form["_txtName"] = "Trader";
			form["_chkDefault"] = "on";
			form["_btnSave"] = "Save";
			site.PostBack(form);
			Assert.Equal("/admin/ev.aspx", site.Url.AbsolutePath);
			Assert.Equal(true, Scalar("SELECT isDefault FROM metaAccountTypes WHERE accountTypeName = N'Trader'"));
			// Broker no longer exists, so the save renamed the value rather than adding another.
			Assert.Equal(0, Scalar("SELECT COUNT(*) FROM metaAccountTypes WHERE accountTypeName = N'Broker'"));

			Match delete = Regex.Match(site.Html, "name=\"(_dgValues\\$[^\"]+\\$_ibtDel)\"(?:(?!</tr>).)*>Agency<", RegexOptions.Singleline);
			Assert.True(delete.Success);
			form = new NameValueCollection();
			// An image button posts the click coordinates as name.x and name.y, as a browser does,
			// and that is what is sent here.
			form[delete.Groups[1].Value + ".x"] = "1";
			form[delete.Groups[1].Value + ".y"] = "1";
			site.PostBack(form);
			Assert.Equal(0, Scalar("SELECT COUNT(*) FROM metaAccountTypes WHERE accountTypeName = N'Agency'"));
			Assert.DoesNotContain(">Agency<", site.Html);
		}

		[Fact]
		public void AValueWithoutNameIsRefused()
		{
			SiteClient site = Administrator();
			site.Get("/admin/ev.aspx?mngr=Industry");
			// The first value's edit link in the Industry list is used; which value it is does not
			// matter here.
			Match edit = Regex.Match(site.Html, "href=\"(eev.aspx\\?mngr=Industry&amp;id=[^\"]+)\"");
			site.Get("/admin/" + edit.Groups[1].Value.Replace("&amp;", "&"));
			NameValueCollection form = new NameValueCollection();
			form["_txtName"] = "";
			form["_btnSave"] = "Save";
			site.PostBack(form);
			Assert.Equal("/admin/eev.aspx", site.Url.AbsolutePath);
			Assert.Contains("Please enter the value.", site.Html);
		}

		[Fact]
		public void AdministratorAddsEditsAndDeletesATextField()
		{
			SiteClient site = Administrator();
			site.Get("/admin/metadata.aspx?bot=Account");
			site.Click("_btnNew", new NameValueCollection());
			Assert.Equal("/admin/addeditudf.aspx", site.Url.AbsolutePath);
			NameValueCollection fields = new NameValueCollection();
			fields["_txtTextFieldLabel"] = "Ticker symbol";
			fields["_txtTextFieldName"] = "ticker";
			fields["_txtTextMaxLength"] = "12";
			fields["_txtTextDescription"] = "Stock exchange symbol";
			// The type is picked with _chkText, and the field is saved through the "Text" step.
			AddField(site, "_chkText", "Text", fields);

			Assert.Equal("string", Scalar("SELECT datatype FROM msbaseproperties WHERE [key] = N'ticker'"));
			Assert.Equal("Ticker symbol", Scalar("SELECT displayName FROM msbaseproperties WHERE [key] = N'ticker'"));
			// Facets are stored as text rows joined to the property by pid, so maxLength reads
			// back as the string "12".
			Assert.Equal("12", Scalar("SELECT f.value FROM msbasepropertyfacets f INNER JOIN msbaseproperties p ON p.id = f.pid WHERE p.[key] = N'ticker' AND f.facet = N'maxLength'"));
			Assert.Equal("Account", Scalar("SELECT t.type FROM msbasepropertytypes t INNER JOIN msbaseproperties p ON p.id = t.pid WHERE p.[key] = N'ticker'"));

			site.Get("/admin/metadata.aspx?bot=Account");
			Assert.Contains(">Ticker symbol</span>", site.Html);
			// With ?key= the wizard opens on the field's step, so SaveField is used without the
			// start step.
			site.Get("/admin/addeditudf.aspx?bot=Account&key=ticker");
			Assert.Contains("value=\"Ticker symbol\"", site.Html);
			Assert.Contains("value=\"12\"", site.Html);
			fields = new NameValueCollection();
			fields["_txtTextFieldLabel"] = "Ticker";
			fields["_txtTextFieldName"] = "ticker";
			fields["_txtTextMaxLength"] = "10";
			SaveField(site, "_chkText", "Text", fields);
			Assert.Equal("Ticker", Scalar("SELECT displayName FROM msbaseproperties WHERE [key] = N'ticker'"));
			Assert.Equal("10", Scalar("SELECT f.value FROM msbasepropertyfacets f INNER JOIN msbaseproperties p ON p.id = f.pid WHERE p.[key] = N'ticker' AND f.facet = N'maxLength'"));

			site.Get("/admin/metadata.aspx?bot=Account");
			NameValueCollection form = new NameValueCollection();
			// The delete button is found in the same table row as the field's new label, Ticker.
			Match delete = Regex.Match(site.Html, "name=\"(_dgDynamicProperties\\$[^\"]+\\$_ibtDynamicDel)\"(?:(?!</tr>).)*>Ticker<", RegexOptions.Singleline);
			Assert.True(delete.Success);
			form[delete.Groups[1].Value + ".x"] = "1";
			form[delete.Groups[1].Value + ".y"] = "1";
			site.PostBack(form);
			Assert.Null(Scalar("SELECT id FROM msbaseproperties WHERE [key] = N'ticker'"));
		}

		[Fact]
		public void APicklistFieldKeepsItsValuesSorted()
		{
			SiteClient site = Administrator();
			site.Get("/admin/addeditudf.aspx?bot=Lead");
			NameValueCollection fields = new NameValueCollection();
			fields["_txtPicklistFieldLabel"] = "Region";
			fields["_txtPicklistFieldName"] = "region";
			fields["_txtPicklistValues"] = "West\r\nEast\r\nNorth";
			fields["_chkPicklistSort"] = "on";
			fields["_chkPicklistDefaultValue"] = "on";
			AddField(site, "_chkPicklist", "Picklist", fields);

			Assert.Equal(true, Scalar("SELECT isEnumeration FROM msbaseproperties WHERE [key] = N'region'"));
			// With sorting on, the values become East, North, West. The default option is expected
			// to take the first of them, East.
			Assert.Equal("East", Scalar("SELECT defaultValue FROM msbaseproperties WHERE [key] = N'region'"));
			// Positions count from 0, so position 1 after sorting is North.
			Assert.Equal("North", Scalar("SELECT v.value FROM msbasewellknownvalues v INNER JOIN msbaseproperties p ON p.id = v.pid WHERE p.[key] = N'region' AND v.position = 1"));
			site.Get("/admin/metadata.aspx?bot=Lead");
			Assert.Matches(">Region</span></td><td><span id=\"[^\"]*\">Picklist</span>", site.Html);
		}

		[Fact]
		public void AnEmailFieldIsAStringWithTheEmailFacet()
		{
			SiteClient site = Administrator();
			site.Get("/admin/addeditudf.aspx?bot=Contact");
			NameValueCollection fields = new NameValueCollection();
			fields["_txtGenericFieldLabel"] = "Private e-mail";
			fields["_txtGenericFieldName"] = "privateEmail";
			// An e-mail field goes through the "Generic" step and is expected to be stored as a
			// string with an isEmail facet.
			AddField(site, "_chkEmail", "Generic", fields);

			Assert.Equal("string", Scalar("SELECT datatype FROM msbaseproperties WHERE [key] = N'privateEmail'"));
			Assert.NotNull(Scalar("SELECT f.value FROM msbasepropertyfacets f INNER JOIN msbaseproperties p ON p.id = f.pid WHERE p.[key] = N'privateEmail' AND f.facet = N'isEmail'"));
			site.Get("/admin/metadata.aspx?bot=Contact");
			Assert.Contains(">E-mail(", site.Html);
		}

		[Fact]
		public void AnEditedPercentFieldStaysAPercent()
		{
			SiteClient site = Administrator();
			site.Get("/admin/addeditudf.aspx?bot=Opportunity");
			NameValueCollection fields = new NameValueCollection();
			fields["_txtNumberFieldLabel"] = "Discount";
			fields["_txtNumberFieldName"] = "discount";
			fields["_txtNumberDecimals"] = "2";
			AddField(site, "_chkPercent", "Number", fields);
			string facet = "SELECT COUNT(*) FROM msbasepropertyfacets f INNER JOIN msbaseproperties p ON p.id = f.pid WHERE p.[key] = N'discount' AND f.facet = N'isPercent'";
			// The facet is counted, not just found, so an edit that duplicated or dropped it would
			// change the count of 1.
			Assert.Equal(1, Scalar(facet));

			site.Get("/admin/addeditudf.aspx?bot=Opportunity&key=discount");
			// The checked attribute may come before or after the id, so both orders are accepted.
			Assert.Matches("id=\"_chkPercent\"[^>]*checked=\"checked\"|checked=\"checked\"[^>]*id=\"_chkPercent\"", site.Html);
			// The same collection is reused, so the number step's other fields are posted again
			// unchanged.
			fields["_txtNumberFieldLabel"] = "Discount rate";
			SaveField(site, "_chkPercent", "Number", fields);
			Assert.Equal("Discount rate", Scalar("SELECT displayName FROM msbaseproperties WHERE [key] = N'discount'"));
			Assert.Equal(1, Scalar(facet));
		}

		[Fact]
		public void AnEditedRelationshipFieldKeepsItsRelatedType()
		{
			SiteClient site = Administrator();
			site.Get("/admin/addeditudf.aspx?bot=Contact");
			NameValueCollection fields = new NameValueCollection();
			fields["_txtRelationshipFieldLabel"] = "Origin";
			fields["_txtRelationshipFieldName"] = "originCampaign";
			fields["_ddlRelationshipRelatedTo"] = "Campaign";
			AddField(site, "_chkRelationship", "Relationship", fields);
			string typeOf = "SELECT f.value FROM msbasepropertyfacets f INNER JOIN msbaseproperties p ON p.id = f.pid WHERE p.[key] = N'originCampaign' AND f.facet = N'typeOf'";
			// The related type is stored as a type name followed by a comma and its assembly, so
			// only the start is compared.
			Assert.StartsWith("mivilio.CRM.Data.Campaign,", (string)Scalar(typeOf));

			// The edit page's drop-downs, including the related type, are posted back with their
			// shown values, as a browser would.
			fields = AdministrationTests.Selects(site.Get("/admin/addeditudf.aspx?bot=Contact&key=originCampaign"));
			fields["_txtRelationshipFieldLabel"] = "Origin campaign";
			SaveField(site, "_chkRelationship", "Relationship", fields);
			Assert.Equal("Origin campaign", Scalar("SELECT displayName FROM msbaseproperties WHERE [key] = N'originCampaign'"));
			Assert.StartsWith("mivilio.CRM.Data.Campaign,", (string)Scalar(typeOf));
		}

		[Fact]
		public void AFieldWithoutLabelStaysOnItsStep()
		{
			SiteClient site = Administrator();
			site.Get("/admin/addeditudf.aspx?bot=Contact");
			NameValueCollection form = new NameValueCollection();
			form["UDFType"] = "_chkPicklist";
			form["CheckboxDefault"] = "_rdoCheckboxUncheked";
			form["_btnStartNext"] = "Next";
			site.PostBack(form);
			form.Remove("_btnStartNext");
			form["_txtPicklistFieldName"] = "nolabel";
			form["_txtPicklistValues"] = "A\r\nB";
			// The label is left out on the picklist step, so the step should refuse to move on.
			form["_btnPicklistNext"] = "Next";
			site.PostBack(form);
			Assert.Contains("Please enter the field label.", site.Html);
			// The values box is still rendered, which shows the page stayed on the picklist step.
			Assert.Contains("id=\"_txtPicklistValues\"", site.Html);
			Assert.Null(Scalar("SELECT id FROM msbaseproperties WHERE [key] = N'nolabel'"));
		}

		[Fact]
		public void NextWithoutATypeAsksForOne()
		{
			SiteClient site = Administrator();
			site.Get("/admin/addeditudf.aspx?bot=Contact");
			// Only the start step's Next is posted, with no UDFType.
			site.PostBack(CRMSite.Form("_btnStartNext", "Next"));
			Assert.Contains("Please select the type of the field.", site.Html);
		}
	
		[Fact]
		public void AdministratorEditsAPageLayoutWhichTheAddEditPageFollows()
		{
			string logon;
			string id = LayoutDesigner(out logon);
			AdministrationTests.Licence("-1");
			// The layout's owner and assignee is the seeded user, so the test logs on as that user
			// (the password is the logon).
			SiteClient site = AdministrationTests.LogOn(logon, logon);
			site.Get("/admin/layout/layouts.aspx?bot=Contact");
			Assert.Contains("aepl.aspx?id=" + id + "\">" + logon + " contacts</a>", site.Html);
			site.Get("/admin/layout/aepl.aspx?id=" + id);
			Assert.Contains("value=\"" + logon + " contacts\"", site.Html);
			// Cell "1|1|2" is the seeded FirstName entry, which the next request renames.
			Assert.Contains("editCell(&quot;1|1|2&quot;", site.Html);

			LayoutRequest(site, "Edit?Property_1|1|2?Given name?True?False");
			Assert.Contains(">Given name</span>", site.Html);
			// The new group becomes group 2, whose first cell "2|1|1" receives the dropped field
			// below.
			LayoutRequest(site, "Edit?newGroup?Contact details?1?1");
			Assert.Contains(">Contact details</td>", site.Html);

			// the e-mail field of the field list dropped on the new group's cell: its zone names the field, the field asks to dock
			NameValueCollection form = new NameValueCollection();
			// A drop is posted as a browser would send it: the target cell's hidden docking field
			// names the dragged field, and the event argument asks that field to dock.
			form[Regex.Match(site.Html, "name=\"([^\"]*DockingCell_2\\|1\\|1[^\"]*:Hidden)\"").Groups[1].Value] = "PropertiesGridDock_Email";
			form["__EVENTTARGET"] = "_editor$_editorAjaxPanel";
			form["__EVENTARGUMENT"] = "Dock?" + Regex.Match(site.Html, "<div id=\"([^\"]*PropertiesGridDock_Email[^\"]*)\"").Groups[1].Value;
			site.PostBack(form);
			Assert.Contains("editCell(&quot;2|1|1&quot;", site.Html);
			form = new NameValueCollection();
			form["_editor$_btnSave"] = "Save";
			// Only the save button writes the edited layout to the database; the requests before
			// it change the editor's copy.
			site.PostBack(form);

			string xml = (string)Scalar("SELECT xml FROM MSCRMPAGELAYOUTS WHERE uniqueID = @p0", id);
			Assert.Contains("Given name", xml);
			Assert.Contains("Contact details", xml);
			Assert.Contains("Name=\"Email\"", xml);
			// The add page for contacts is expected to follow the saved layout, showing the new
			// label and the FirstName and Email controls.
			site.Get("/aebo.aspx?bot=Contact");
			Assert.Contains("Given name", site.Html);
			Assert.Contains("name=\"_aeBO$_boCtrl_FirstName\"", site.Html);
			Assert.Contains("name=\"_aeBO$_boCtrl_Email\"", site.Html);
		}

		[Fact]
		public void AdministratorClearsACellAndDeletesAGroupOfALayout()
		{
			string logon;
			string id = LayoutDesigner(out logon);
			AdministrationTests.Licence("-1");
			// The administrator edits the layout of a user created by LayoutDesigner.
			SiteClient site = AdministrationTests.LogOn("admin", "admin");
			site.Get("/admin/layout/aepl.aspx?id=" + id);
			// The new group becomes group 2, so "Delete?Group?2" below removes it and keeps group
			// 1.
			LayoutRequest(site, "Edit?newGroup?Extra?1?1");
			LayoutRequest(site, "Delete?Cell?1|1|2");
			Assert.DoesNotContain("editCell(&quot;1|1|2&quot;", site.Html);
			LayoutRequest(site, "Delete?Group?2");
			Assert.DoesNotContain(">Extra</td>", site.Html);
			NameValueCollection form = new NameValueCollection();
			form["_editor$_btnSave"] = "Save";
			site.PostBack(form);

			string xml = (string)Scalar("SELECT xml FROM MSCRMPAGELAYOUTS WHERE uniqueID = @p0", id);
			Assert.Contains("LastName", xml);
			Assert.DoesNotContain("FirstName", xml);
			Assert.DoesNotContain("Extra", xml);
		}
	}
}
