/*
 * Covers products and price lists through the site's pages, in the same Get, Submit, then
 * database-check pattern as the opportunity tests. Its public helpers are shared: AddProduct,
 * AddPriceList and AddView build fixtures, InRow finds generated control names in a grid by the
 * text of a row, and Price reads a stored price. Each test depends on the page that the previous
 * Submit left loaded in the client.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Products and price lists through the running test copy of the site: products added, edited, listed,
	/// quick-created and deleted; price lists added, edited and deleted; products put on price lists with their prices
	/// from either side; a page layout started.
	/// </summary>
	public class ProductsTests
	{
		#region Helpers
		/// <summary>Adds a product through addeditproduct.aspx and returns its id.</summary>
		public static string AddProduct(SiteClient site, string name)
		{
			// Every product gets the code C-1, which the view test expects to see.
			site.Get("/addeditproduct.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtName", name, "_txtCode", "C-1", "_btnSubmit", "Save"));
			// The id is found by the unique name after saving.
			return (string)CRMSite.Scalar("SELECT uniqueID FROM products WHERE name = @p", name);
		}

		/// <summary>Adds a price list through addeditpricelist.aspx and returns its id.</summary>
		public static string AddPriceList(SiteClient site, string name)
		{
			site.Get("/addeditpricelist.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtName", name, "_txtDescription", "Prices", "_btnSubmit", "Save"));
			return (string)CRMSite.Scalar("SELECT uniqueID FROM MSCRMPRICELISTS WHERE name = @p", name);
		}

		/// <summary>A saved view of a type with one column, newest first, as a user makes it in the view editor.</summary>
		public static void AddView(SiteClient site, string boType, string column)
		{
			site.Get("/addeditview.aspx?bot=" + boType);
			// The view is named uniquely, shows only the given column, is visible to its creator
			// alone and is sorted by createDate descending, so newly added rows come first.
			CRMSite.Submit(site, CRMSite.Form("_txtName", CRMSite.Unique("All"), "_ddlDisplayColumn1", column, "visibility", "_rdbMeOnly",
				"_ddlOrderByColumn1", "createDate", "_ddlOrderByDirection1", "Descendent", "_btnSave", "Save"));
		}

		/// <summary>The name of the control in the grid row that shows the given text.</summary>
		public static string InRow(string html, string rowText, string control)
		{
			// Scans each <tr>…</tr> pair, with Singleline so rows spanning lines match, and takes
			// the first row whose text contains rowText. From that row it returns the name
			// attribute ending in the control, such as a name ending in _chkSelect. It returns
			// null when no row contains the text, and an empty string when the row has no such
			// control.
			foreach (Match row in Regex.Matches(html, "<tr>(.*?)</tr>", RegexOptions.Singleline))
				if (row.Value.IndexOf(rowText) >= 0)
					return Regex.Match(row.Value, "name=\"([^\"]*" + Regex.Escape(control) + ")\"").Groups[1].Value;
			return null;
		}

		public static double Price(string priceListID, string productID)
		{
			return Convert.ToDouble(CRMSite.Scalar("SELECT price FROM MSCRMPRICE2PRODUCT WHERE pricelistID = @p AND productID = '" + productID + "'", priceListID));
		}
		#endregion

		[Fact]
		public void ProductIsAddedViewedAndEdited()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Widget");
			string id = AddProduct(site, name);

			Assert.Equal("/viewproduct.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblCode\">C-1</span>", site.Html);
			CRMSite.Submit(site, CRMSite.Form("_btnEdit", "Edit"));
			Assert.Equal("/addeditproduct.aspx", site.Url.AbsolutePath);
			// Passing null for _chkIsActive is how the test clears the box; the check below shows
			// isActive stored as false.
			CRMSite.Submit(site, CRMSite.Form("_txtCode", "C-2", "_chkIsActive", null, "_btnSubmit", "Save"));

			Assert.Equal("C-2", CRMSite.Scalar("SELECT code FROM products WHERE uniqueID = @p", id));
			Assert.False(Convert.ToBoolean(CRMSite.Scalar("SELECT isActive FROM products WHERE uniqueID = @p", id)));
		}

		[Fact]
		public void ProductWithoutNameIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/addeditproduct.aspx");
			string code = CRMSite.Unique("NoName");
			CRMSite.Submit(site, CRMSite.Form("_txtName", "", "_txtCode", code, "_btnSubmit", "Save"));

			Assert.Equal("/addeditproduct.aspx", site.Url.AbsolutePath);
			Assert.Contains("The product name is required.", site.Html);
			// The unique code shows that no product was stored.
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM products WHERE code = @p", code));
		}

		[Fact]
		public void StaleProductVersionIsReported()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Stale");
			string id = AddProduct(site, name);
			// This client loads the edit form first, and a second administrator session then saves
			// the same product.
			site.Get("/addeditproduct.aspx?id=" + id);

			SiteClient other = CRMSite.Administrator();
			other.Get("/addeditproduct.aspx?id=" + id);
			CRMSite.Submit(other, CRMSite.Form("_txtCode", "OTHER", "_btnSubmit", "Save"));

			// Saving from the now out-of-date form is refused, and the other session's code is
			// kept.
			CRMSite.Submit(site, CRMSite.Form("_txtCode", "MINE", "_btnSubmit", "Save"));
			Assert.Equal("/addeditproduct.aspx", site.Url.AbsolutePath);
			Assert.Contains(name + " was changed by another user", site.Html);
			Assert.Equal("OTHER", CRMSite.Scalar("SELECT code FROM products WHERE uniqueID = @p", id));
		}

		[Fact]
		public void ProductIsDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddProduct(site, CRMSite.Unique("Gone"));

			CRMSite.Submit(site, CRMSite.Form("_btnDelete", "Delete"));

			Assert.Equal("/products.aspx", site.Url.AbsolutePath);
			// Deleting only sets isDeleted on the product.
			Assert.True(Convert.ToBoolean(CRMSite.Scalar("SELECT isDeleted FROM products WHERE uniqueID = @p", id)));
		}

		[Fact]
		public void ProductsAreListedAndQuickCreated()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Listed");
			AddProduct(site, name);
			AddView(site, "Product", "Product.Name");

			site.Get("/products.aspx");
			Assert.Contains(">" + name + "</a>", site.Html);
			string quick = CRMSite.Unique("Quick");
			CRMSite.Submit(site, CRMSite.Form("quickProduct$txtName", quick, "quickProduct$txtCode", "Q-1", "quickProduct$btnSave", "Save"));

			Assert.Equal("Q-1", CRMSite.Scalar("SELECT code FROM products WHERE name = @p", quick));
			Assert.Contains(">" + quick + "</a>", site.Html);
		}

		[Fact]
		public void PriceListIsAddedEditedAndDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Retail");
			string id = AddPriceList(site, name);

			Assert.Equal("/viewpricelist.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblName\">" + name + "</span>", site.Html);
			CRMSite.Submit(site, CRMSite.Form("_btnEdit", "Edit"));
			CRMSite.Submit(site, CRMSite.Form("_txtDescription", "Shop prices", "_btnSubmit", "Save"));
			Assert.Equal("Shop prices", CRMSite.Scalar("SELECT description FROM MSCRMPRICELISTS WHERE uniqueID = @p", id));

			site.Get("/PriceLists.aspx");
			Assert.Contains(">" + name + "</a>", site.Html);
			site.Get("/viewpricelist.aspx?id=" + id);
			CRMSite.Submit(site, CRMSite.Form("_btnDelete", "Delete"));
			// A deleted price list is removed from the table outright, unlike products and
			// opportunities.
			Assert.Null(CRMSite.Scalar("SELECT name FROM MSCRMPRICELISTS WHERE uniqueID = @p", id));
		}

		[Fact]
		public void ProductIsPutOnPriceListsWithItsPrices()
		{
			SiteClient site = CRMSite.Administrator();
			string product = AddProduct(site, CRMSite.Unique("Bolt"));
			string listName = CRMSite.Unique("Hardware");
			string list = AddPriceList(site, listName);

			site.Get("/tools/Product2PriceLists.aspx?productID=" + product);
			// The product is added to the list from the product's side of the relation.
			CRMSite.Submit(site, CRMSite.Form(InRow(site.Html, listName, "_chkSelect"), "on", "_btnSubmit", "Add to Price Lists"));
			Assert.Equal("/tools/EditAllPriceLists2Product.aspx", site.Url.AbsolutePath);
			// The page holds a single price box, so the first _txtPrice name found is the one to
			// fill.
			CRMSite.Submit(site, CRMSite.Form(Regex.Match(site.Html, "name=\"([^\"]*_txtPrice)\"").Groups[1].Value, "4.5", "_btnSubmit", "Save"));

			Assert.Equal(4.5, Price(list, product));
		}

		[Fact]
		public void ProductsArePutOnAPriceListPricedAndRemoved()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Nut");
			string product = AddProduct(site, name);
			string list = AddPriceList(site, CRMSite.Unique("Fasteners"));

			site.Get("/tools/Products2PriceList.aspx?pricelistID=" + list);
			CRMSite.Submit(site, CRMSite.Form(InRow(site.Html, name, "_chkSelect"), "on", "_btnSubmit", "Add Products"));
			Assert.Equal("/tools/EditAllProducts2Pricelist.aspx", site.Url.AbsolutePath);
			// Only one product was added, so the first _txtPrice box belongs to it.
			CRMSite.Submit(site, CRMSite.Form(Regex.Match(site.Html, "name=\"([^\"]*_txtPrice)\"").Groups[1].Value, "0.75", "_btnSubmit", "Save"));
			Assert.Equal("/viewpricelist.aspx", site.Url.AbsolutePath);
			Assert.Equal(0.75, Price(list, product));

			site.Get("/tools/EditProduct2PriceList.aspx?pricelistID=" + list + "&productID=" + product);
			CRMSite.Submit(site, CRMSite.Form("_txtPrice", "0.8", "_btnSubmit", "Save"));
			Assert.Equal(0.8, Price(list, product));

			site.Get("/viewpricelist.aspx?id=" + list);
			Assert.Contains(">" + name + "</a>", site.Html);
			// The delete button is taken from the _products grid by its name prefix.
			string delete = Regex.Match(site.Html, "name=\"(_products\\$[^\"]*_ibtDel)\"").Groups[1].Value;
			CRMSite.Submit(site, CRMSite.Form(delete + ".x", "1", delete + ".y", "1"));
			// With the only product removed, the list has no price row left.
			Assert.Null(CRMSite.Scalar("SELECT price FROM MSCRMPRICE2PRODUCT WHERE pricelistID = @p", list));
		}

		[Fact]
		public void PriceThatIsNotANumberIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Washer");
			string product = AddProduct(site, name);
			string list = AddPriceList(site, CRMSite.Unique("Spares"));
			site.Get("/tools/Products2PriceList.aspx?pricelistID=" + list);
			CRMSite.Submit(site, CRMSite.Form(InRow(site.Html, name, "_chkSelect"), "on", "_btnSubmit", "Add Products"));

			site.Get("/tools/EditProduct2PriceList.aspx?pricelistID=" + list + "&productID=" + product);
			CRMSite.Submit(site, CRMSite.Form("_txtPrice", "cheap", "_btnSubmit", "Save"));

			Assert.Equal("/tools/EditProduct2PriceList.aspx", site.Url.AbsolutePath);
			Assert.Contains("The price must be a number.", site.Html);
			// The stored price stays 0 after the refused save.
			Assert.Equal(0, Price(list, product));
		}

		[Fact]
		public void PageLayoutIsStarted()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Layout");
			site.Get("/admin/layout/newpl.aspx?bot=Product");
			CRMSite.Submit(site, CRMSite.Form("_txtLayoutName", name, "_ddlLayoutType", "RelatedLists", "_btnSave", "Save"));

			// The layout stores the full type name for the bot=Product query value.
			Assert.Equal("mivilio.CRM.Data.Product", CRMSite.Scalar("SELECT boType FROM MSCRMPAGELAYOUTS WHERE name = @p", name));
		}
	}
}
