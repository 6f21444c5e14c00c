using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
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
			form["UDFType"] = type;
			form["CheckboxDefault"] = "_rdoCheckboxUncheked";
			form["_btnStartNext"] = "Next";
			site.PostBack(form);
			form.Remove("_btnStartNext");
			form.Add(fields);
			form["_btn" + step + "Next"] = "Next";
			site.PostBack(form);
			form.Remove("_btn" + step + "Next");
			form["_btnFinishSave"] = "Save";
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
			Assert.Contains(">Competitor</td>", site.Html.Replace("\t", "").Replace("\n", ""));

			site.Click("_btnNew", new NameValueCollection());
			Assert.Equal("/admin/aev.aspx", site.Url.AbsolutePath);
			NameValueCollection form = new NameValueCollection();
			form["_txtValues"] = "Broker\r\n\r\nAgency\r\n";
			form["_btnSave"] = "Save";
			site.PostBack(form);
			Assert.Equal("/admin/ev.aspx", site.Url.AbsolutePath);
			Assert.Equal(1, Scalar("SELECT COUNT(*) FROM metaAccountTypes WHERE accountTypeName = N'Broker'"));
			Assert.Equal(1, Scalar("SELECT COUNT(*) FROM metaAccountTypes WHERE accountTypeName = N'Agency'"));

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
			Assert.Equal(0, Scalar("SELECT COUNT(*) FROM metaAccountTypes WHERE accountTypeName = N'Broker'"));

			Match delete = Regex.Match(site.Html, "name=\"(_dgValues\\$[^\"]+\\$_ibtDel)\"(?:(?!</tr>).)*>Agency<", RegexOptions.Singleline);
			Assert.True(delete.Success);
			form = new NameValueCollection();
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
			AddField(site, "_chkText", "Text", fields);

			Assert.Equal("string", Scalar("SELECT datatype FROM msbaseproperties WHERE [key] = N'ticker'"));
			Assert.Equal("Ticker symbol", Scalar("SELECT displayName FROM msbaseproperties WHERE [key] = N'ticker'"));
			Assert.Equal("12", Scalar("SELECT f.value FROM msbasepropertyfacets f INNER JOIN msbaseproperties p ON p.id = f.pid WHERE p.[key] = N'ticker' AND f.facet = N'maxLength'"));
			Assert.Equal("Account", Scalar("SELECT t.type FROM msbasepropertytypes t INNER JOIN msbaseproperties p ON p.id = t.pid WHERE p.[key] = N'ticker'"));

			site.Get("/admin/metadata.aspx?bot=Account");
			Assert.Contains(">Ticker symbol</span>", site.Html);
			site.Get("/admin/addeditudf.aspx?bot=Account&key=ticker");
			Assert.Contains("value=\"Ticker symbol\"", site.Html);
			Assert.Contains("value=\"12\"", site.Html);
			fields = new NameValueCollection();
			fields["UDFType"] = "_chkText";
			fields["CheckboxDefault"] = "_rdoCheckboxUncheked";
			fields["_txtTextFieldLabel"] = "Ticker";
			fields["_txtTextFieldName"] = "ticker";
			fields["_txtTextMaxLength"] = "10";
			fields["_btnTextNext"] = "Next";
			site.PostBack(fields);
			fields.Remove("_btnTextNext");
			fields["_btnFinishSave"] = "Save";
			site.PostBack(fields);
			Assert.Equal("Ticker", Scalar("SELECT displayName FROM msbaseproperties WHERE [key] = N'ticker'"));
			Assert.Equal("10", Scalar("SELECT f.value FROM msbasepropertyfacets f INNER JOIN msbaseproperties p ON p.id = f.pid WHERE p.[key] = N'ticker' AND f.facet = N'maxLength'"));

			site.Get("/admin/metadata.aspx?bot=Account");
			NameValueCollection form = new NameValueCollection();
			Match delete = Regex.Match(site.Html, "name=\"(_dgDynamicProperties\\$[^\"]+\\$_ibtDynamicDel)\"(?:(?!</tr>).)*>Ticker<", RegexOptions.Singleline);
			Assert.True(delete.Success);
			form[delete.Groups[1].Value + ".x"] = "1";
			form[delete.Groups[1].Value + ".y"] = "1";
			site.PostBack(form);
			Assert.Null(Scalar("SELECT id FROM msbaseproperties WHERE [key] = N'ticker'"));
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
			form["_btnPicklistNext"] = "Next";
			site.PostBack(form);
			Assert.Contains("Please enter the field label.", site.Html);
			Assert.Contains("id=\"_txtPicklistValues\"", site.Html);
			Assert.Null(Scalar("SELECT id FROM msbaseproperties WHERE [key] = N'nolabel'"));
		}
	}
}
