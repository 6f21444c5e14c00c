/*
 * Exercises opportunities and orders end to end: each test loads a page with site.Get, posts a
 * form built by CRMSite.Form through CRMSite.Submit, then checks site.Url, site.Html and the rows
 * that CRMSite.Scalar reads from the database. Every Submit acts on whatever page the last Get or
 * Submit left in site, so the steps within a test must run in the order written. The helpers build
 * the fixtures: one shared account per run, opportunities added through their page, a price list
 * of two priced products, and orders written straight into the database. Names come from
 * CRMSite.Unique so that looking a row up by name finds the one the test made.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Opportunities and orders with their products through the running test copy of the site: opportunities
	/// added, edited, viewed, listed, quick-created and deleted; products put on an opportunity or an order from a price
	/// list, their quantities and prices edited all at once or one by one, and removed.
	/// Account creation stops at the licence check: these tests run behind it.
	/// </summary>
	public class OpportunitiesTests
	{
		#region Helpers
		/// <summary>
		/// Shared by every test in this class within one process; null until Account first runs, so
		/// tests that read it directly call Account before using it.
		/// </summary>
		static string _accountName;

		/// <summary>The account of these tests' opportunities, added once per test run.</summary>
		static string Account(SiteClient site)
		{
			// Only the first call adds the account; later calls reuse the stored name.
			if (_accountName == null)
			{
				_accountName = CRMSite.Unique("Customer");
				CRMSite.AddAccount(site, _accountName);
			}
			// The id is looked up by name on every call rather than stored, which works because
			// the name is unique.
			return (string)CRMSite.Scalar("SELECT uniqueID FROM accounts WHERE name = @p", _accountName);
		}

		/// <summary>Adds an opportunity of the tests' account through addeditopportunity.aspx and returns its id.</summary>
		static string AddOpportunity(SiteClient site, string name)
		{
			string account = Account(site);
			// The accid query value ties the new opportunity to the shared account.
			site.Get("/addeditopportunity.aspx?accid=" + account);
			// The amount 1500.5 set here is what the view, edit and amount tests later expect to
			// find.
			CRMSite.Submit(site, CRMSite.Form("_txtName", name, "_txtAmount", "1500.5", "_txtProbability", "40", "_btnSave", "Save"));
			return (string)CRMSite.Scalar("SELECT uniqueID FROM opportunities WHERE name = @p", name);
		}

		/// <summary>A price list with two products priced 2.5 and 0.75; returns the list's id.</summary>
		static string PriceListOfTwo(SiteClient site, string first, string second)
		{
			ProductsTests.AddProduct(site, first);
			ProductsTests.AddProduct(site, second);
			string list = ProductsTests.AddPriceList(site, CRMSite.Unique("Hardware"));
			// The page lists every product, so the two new ones are found by the text of their
			// grid rows.
			site.Get("/tools/Products2PriceList.aspx?pricelistID=" + list);
			CRMSite.Submit(site, CRMSite.Form(ProductsTests.InRow(site.Html, first, "_chkSelect"), "on",
				ProductsTests.InRow(site.Html, second, "_chkSelect"), "on", "_btnSubmit", "Add Products"));
			// This posts to the page the previous submit led to, which shows a _txtPrice box per
			// selected product, so the bolt gets 2.5 and the nut 0.75.
			CRMSite.Submit(site, CRMSite.Form(ProductsTests.InRow(site.Html, first, "_txtPrice"), "2.5",
				ProductsTests.InRow(site.Html, second, "_txtPrice"), "0.75", "_btnSubmit", "Save"));
			return list;
		}

		/// <summary>Ticks every product of the price list on pro2opp.aspx or pro2ord.aspx and adds them.</summary>
		static void AddProducts(SiteClient site, string page, string id, string priceList)
		{
			site.Get("/tools/" + page + "?id=" + id);
			// Posting the price list with __EVENTTARGET set to the drop-down acts as the change
			// postback that reloads the page with that list's products. The _chkSelect boxes read
			// below exist only after this reload.
			CRMSite.Submit(site, CRMSite.Form("_ddlPriceLists", priceList, "__EVENTTARGET", "_ddlPriceLists"));
			System.Collections.Specialized.NameValueCollection form = CRMSite.Form("_btnSubmit", "Add Products");
			// Every checkbox whose name ends in _chkSelect is ticked, so all products of the
			// chosen list are added in one submit.
			foreach (Match m in Regex.Matches(site.Html, "name=\"([^\"]*_chkSelect)\""))
				form[m.Groups[1].Value] = "on";
			CRMSite.Submit(site, form);
		}

		/// <summary>
		/// Reads one column of the line that joins the named product to its opportunity or order.
		/// Convert.ToString turns a missing row into an empty string, which the removal check
		/// relies on, and values are compared as text such as "2.5".
		/// </summary>
		static string Line(string table, string column, string ownerColumn, string ownerID, string productName)
		{
			return Convert.ToString(CRMSite.Scalar("SELECT l." + column + " FROM " + table + " l JOIN products p ON p.uniqueID = l.productID" +
				" WHERE l." + ownerColumn + " = @p AND p.name = '" + productName + "'", ownerID));
		}

		/// <summary>An order of the administrator, as the generic add page (aebo) stores it.</summary>
		static string InsertOrder(string name)
		{
			// Writes the order row directly instead of going through a page, using the
			// ConnectionString appSetting from web.config in the folder named by CRM_TEST_SITE.
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(Environment.GetEnvironmentVariable("CRM_TEST_SITE"), "web.config"));
			// The id is made here and returned, so no lookup by name is needed afterwards.
			string id = Guid.NewGuid().ToString();
			using (SqlConnection connection = new SqlConnection(config.SelectSingleNode("//appSettings/add[@key='ConnectionString']/@value").Value))
			{
				connection.Open();
				// The row is stored as not deleted, with one fixed id used as owner, creator and
				// updater, and the current time as both create and update date.
				SqlCommand command = new SqlCommand("INSERT INTO MSCRMORDERS (uniqueID, name, isDeleted, ownerID, createDate, createdByID, updateDate, updatedByID)" +
					" VALUES (@id, @name, 0, @owner, @now, @owner, @now, @owner)", connection);
				command.Parameters.AddWithValue("@id", id);
				command.Parameters.AddWithValue("@name", name);
				command.Parameters.AddWithValue("@owner", "13672fee-155a-4c2e-91e5-d61f6e9de8f4");
				command.Parameters.AddWithValue("@now", DateTime.Now);
				command.ExecuteNonQuery();
			}
			return id;
		}
		#endregion

		[Fact]
		public void OpportunityIsAddedViewedAndEdited()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Deal");
			string id = AddOpportunity(site, name);

			// A successful save leads to the opportunity's view page.
			Assert.Equal("/viewopportunity.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblName\">" + name + "</span>", site.Html);
			Assert.Equal(1500.5, Convert.ToDouble(CRMSite.Scalar("SELECT amount FROM opportunities WHERE uniqueID = @p", id)));

			// The view page's Edit button leads back to the edit form, where the amount and next
			// step are then changed.
			CRMSite.Submit(site, CRMSite.Form("_btnEdit", "Edit"));
			Assert.Equal("/addeditopportunity.aspx", site.Url.AbsolutePath);
			CRMSite.Submit(site, CRMSite.Form("_txtAmount", "2000", "_txtNextStep", "Call back", "_btnSave", "Save"));
			Assert.Equal(2000, Convert.ToDouble(CRMSite.Scalar("SELECT amount FROM opportunities WHERE uniqueID = @p", id)));
			Assert.Equal("Call back", CRMSite.Scalar("SELECT nextStep FROM opportunities WHERE uniqueID = @p", id));
		}

		[Fact]
		public void OpportunityWithoutNameIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/addeditopportunity.aspx?accid=" + Account(site));
			string nextStep = CRMSite.Unique("Step");
			// The name is left empty, and a unique next step marks the attempt so the final check
			// can show that no row was stored.
			CRMSite.Submit(site, CRMSite.Form("_txtName", "", "_txtNextStep", nextStep, "_btnSave", "Save"));

			Assert.Equal("/addeditopportunity.aspx", site.Url.AbsolutePath);
			Assert.Contains("The opportunity name is required.", site.Html);
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM opportunities WHERE nextStep = @p", nextStep));
		}

		[Fact]
		public void OpportunityIsDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddOpportunity(site, CRMSite.Unique("Lost"));

			CRMSite.Submit(site, CRMSite.Form("_btnDelete", "Delete"));

			Assert.Equal("/opportunities.aspx", site.Url.AbsolutePath);
			// Deleting only sets isDeleted; the row stays in the table.
			Assert.True(Convert.ToBoolean(CRMSite.Scalar("SELECT isDeleted FROM opportunities WHERE uniqueID = @p", id)));
		}

		[Fact]
		public void OpportunitiesAreListedAndQuickCreated()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Listed");
			AddOpportunity(site, name);
			string account = Account(site);
			// The saved view shows Opportunity.Name, which is what makes each name appear as a
			// link in the list.
			ProductsTests.AddView(site, "Opportunity", "Opportunity.Name");

			site.Get("/opportunities.aspx");
			Assert.Contains(">" + name + "</a>", site.Html);
			string quick = CRMSite.Unique("Quick");
			// The quick-create form posts the account picker's id and its displayed name together
			// with the name and amount.
			CRMSite.Submit(site, CRMSite.Form("quickOpportunity$txtName", quick, "quickOpportunity$_boPicker$_ID", account,
				"quickOpportunity$_boPicker$_txtName", _accountName,
				"quickOpportunity$txtAmmount", "300", "quickOpportunity$btnSave", "Save"));

			Assert.Equal(account, CRMSite.Scalar("SELECT accountID FROM opportunities WHERE name = @p", quick));
			Assert.Equal(300, Convert.ToDouble(CRMSite.Scalar("SELECT amount FROM opportunities WHERE name = @p", quick)));
			Assert.Contains(">" + quick + "</a>", site.Html);
		}

		[Fact]
		public void QuickCreatedAmountThatIsNotANumberIsNotTaken()
		{
			SiteClient site = CRMSite.Administrator();
			string account = Account(site);
			site.Get("/opportunities.aspx");
			string quick = CRMSite.Unique("Letters");
			CRMSite.Submit(site, CRMSite.Form("quickOpportunity$txtName", quick, "quickOpportunity$_boPicker$_ID", account,
				"quickOpportunity$_boPicker$_txtName", _accountName, "quickOpportunity$txtAmmount", "five thousand", "quickOpportunity$btnSave", "Save"));

			// DBNull, rather than null, shows that the row was saved and only its amount was left
			// empty.
			Assert.Equal(DBNull.Value, CRMSite.Scalar("SELECT amount FROM opportunities WHERE name = @p", quick));
		}

		[Fact]
		public void OpportunityAmountIsShown()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddOpportunity(site, CRMSite.Unique("Amount"));

			site.Get("/vbo.aspx?bot=Opportunity&id=" + id);
			Assert.Contains("1500.5", site.Html);

			// the edit form keeps the cents
			site.Get("/aebo.aspx?bot=Opportunity&id=" + id);
			// The generic edit form shows the amount with two decimals, and saving it unchanged
			// must still store 1500.5.
			Assert.Contains("value=\"1500.50\"", site.Html);
			CRMSite.Submit(site, CRMSite.Form("_aeBO$_btnSave", "Save"));
			Assert.Equal(1500.5, Convert.ToDouble(CRMSite.Scalar("SELECT amount FROM opportunities WHERE uniqueID = @p", id)));
		}

		[Fact]
		public void OpportunityProductsAreAddedEditedAndRemoved()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddOpportunity(site, CRMSite.Unique("Deal"));
			string bolt = CRMSite.Unique("Bolt"), nut = CRMSite.Unique("Nut");
			string list = PriceListOfTwo(site, bolt, nut);

			// Adding products leads to the page that edits all lines at once, where each line
			// starts at its list price.
			AddProducts(site, "pro2opp.aspx", id, list);
			Assert.Equal("/tools/epros2opp.aspx", site.Url.AbsolutePath);
			Assert.Equal("2.5", Line("MSCRMPRODUCT2OPPORTUNITY", "salesPrice", "opportunityID", id, bolt));
			// Bolt is set to 4 × 2.4 and nut to 10 × 0.7.
			CRMSite.Submit(site, CRMSite.Form(ProductsTests.InRow(site.Html, bolt, "_txtQuantity"), "4", ProductsTests.InRow(site.Html, bolt, "_txtSalesPrice"), "2.4",
				ProductsTests.InRow(site.Html, nut, "_txtQuantity"), "10", ProductsTests.InRow(site.Html, nut, "_txtSalesPrice"), "0.7", "_btnSubmit", "Save"));
			Assert.Equal("4", Line("MSCRMPRODUCT2OPPORTUNITY", "quantity", "opportunityID", id, bolt));
			Assert.Equal("0.7", Line("MSCRMPRODUCT2OPPORTUNITY", "salesPrice", "opportunityID", id, nut));

			string boltID = (string)CRMSite.Scalar("SELECT uniqueID FROM products WHERE name = @p", bolt);
			site.Get("/tools/EditProduct2Opportunity.aspx?opportunityID=" + id + "&productID=" + boltID);
			// The single-line editor shows 4 × 2.4 = 9.6 for the bolt.
			Assert.Contains("<span id=\"_lblTotalValue\">9.6</span>", site.Html);
			CRMSite.Submit(site, CRMSite.Form("_txtQuantity", "5", "_btnSubmit", "Save"));
			Assert.Equal("5", Line("MSCRMPRODUCT2OPPORTUNITY", "quantity", "opportunityID", id, bolt));

			// the amount is the sum of the lines and can no longer be typed in
			site.Get("/addeditopportunity.aspx?id=" + id);
			Assert.Contains("<span id=\"_lblStaticAmount\">19</span>", site.Html);
			Assert.DoesNotContain("name=\"_txtAmount\"", site.Html);

			site.Get("/viewopportunity.aspx?id=" + id);
			Assert.Contains(">" + nut + "</a>", site.Html);
			string delete = ProductsTests.InRow(site.Html, nut, "_ibtDel");
			// An image button is posted as its name with .x and .y click coordinates, as a browser
			// sends it.
			CRMSite.Submit(site, CRMSite.Form(delete + ".x", "1", delete + ".y", "1"));
			// The removed line no longer exists, so Line reads an empty string; the amount left is
			// the bolt line alone, 12.
			Assert.Equal("", Line("MSCRMPRODUCT2OPPORTUNITY", "quantity", "opportunityID", id, nut));
			Assert.Equal(12, Convert.ToDouble(CRMSite.Scalar("SELECT amount FROM opportunities WHERE uniqueID = @p", id)));
		}

		[Fact]
		public void AddingProductsWithoutAPriceListIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			// Each pair holds a page and the id of a fresh opportunity or order, so both pages get
			// the same check.
			string[][] pages = { new string[] { "pro2opp.aspx", AddOpportunity(site, CRMSite.Unique("Unpriced")) },
				new string[] { "pro2ord.aspx", InsertOrder(CRMSite.Unique("Unpriced")) } };
			foreach (string[] page in pages)
			{
				site.Get("/tools/" + page[0] + "?id=" + page[1]);
				// No price list has been chosen before Add Products is pressed.
				CRMSite.Submit(site, CRMSite.Form("_btnSubmit", "Add Products"));
				Assert.Equal("/tools/" + page[0], site.Url.AbsolutePath);
				Assert.Contains("Please choose a price list.", site.Html);
			}
		}

		[Fact]
		public void QuantityThatIsNotANumberIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddOpportunity(site, CRMSite.Unique("Deal"));
			string bolt = CRMSite.Unique("Bolt");
			AddProducts(site, "pro2opp.aspx", id, PriceListOfTwo(site, bolt, CRMSite.Unique("Nut")));

			CRMSite.Submit(site, CRMSite.Form(ProductsTests.InRow(site.Html, bolt, "_txtQuantity"), "many", "_btnSubmit", "Save"));

			Assert.Equal("/tools/epros2opp.aspx", site.Url.AbsolutePath);
			Assert.Contains("The quantity must be a number.", site.Html);
			// The line stays at quantity 0, the value it was added with.
			Assert.Equal("0", Line("MSCRMPRODUCT2OPPORTUNITY", "quantity", "opportunityID", id, bolt));
		}

		[Fact]
		public void OrderIsQuickCreatedFromTheOrderList()
		{
			SiteClient site = CRMSite.Administrator();
			string account = Account(site);
			string name = CRMSite.Unique("Quick order");
			site.Get("/vbos.aspx?bot=Order");
			CRMSite.Submit(site, CRMSite.Form("quickOrder$txtName", name, "quickOrder$_boPickerAccount$_ID", account,
				"quickOrder$_boPickerAccount$_txtName", _accountName, "quickOrder$btnSave", "Save", "_search$_btnSearch", null));

			Assert.Equal(account, CRMSite.Scalar("SELECT accountID FROM MSCRMORDERS WHERE name = @p", name));
			Assert.Contains(">" + name + "</a>", site.Html);
		}

		[Fact]
		public void OrderProductsAreAddedAndEdited()
		{
			SiteClient site = CRMSite.Administrator();
			// The order is inserted directly rather than made through a page.
			string id = InsertOrder(CRMSite.Unique("Order"));
			string bolt = CRMSite.Unique("Bolt"), nut = CRMSite.Unique("Nut");
			string list = PriceListOfTwo(site, bolt, nut);

			AddProducts(site, "pro2ord.aspx", id, list);
			Assert.Equal("/tools/epros2ord.aspx", site.Url.AbsolutePath);
			// Bolt is set to 3 × 2 and nut to 6 × 1; saving leads to the order's generic view
			// page.
			CRMSite.Submit(site, CRMSite.Form(ProductsTests.InRow(site.Html, bolt, "_txtQuantity"), "3", ProductsTests.InRow(site.Html, bolt, "_txtSalesPrice"), "2",
				ProductsTests.InRow(site.Html, nut, "_txtQuantity"), "6", ProductsTests.InRow(site.Html, nut, "_txtSalesPrice"), "1", "_btnSubmit", "Save"));
			Assert.Equal("/vbo.aspx", site.Url.AbsolutePath);
			Assert.Equal("?bot=Order&id=" + id, site.Url.Query);
			Assert.Equal("6", Line("MSCRMPRODUCT2ORDER", "quantity", "orderID", id, nut));

			string boltID = (string)CRMSite.Scalar("SELECT uniqueID FROM products WHERE name = @p", bolt);
			site.Get("/tools/EditProduct2Order.aspx?orderID=" + id + "&productID=" + boltID);
			// Only the bolt's sales price is changed through the single-line order editor.
			CRMSite.Submit(site, CRMSite.Form("_txtSalesPrice", "2.2", "_btnSubmit", "Save"));
			Assert.Equal("2.2", Line("MSCRMPRODUCT2ORDER", "salesPrice", "orderID", id, bolt));
		}
	}
}
