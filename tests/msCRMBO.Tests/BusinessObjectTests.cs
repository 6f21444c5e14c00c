/*
 * Checks the CRM business objects and page layouts against the database by creating records as the
 * admin user, saving them, loading them again by unique id, and asserting the stored values,
 * related collections and what Find returns. The constructor marks the licence as passed and logs
 * in the seeded admin before each test, and Dispose resets the licence state afterwards. The
 * "Licence" collection keeps these tests from running in parallel with other tests that share that
 * state. Two helpers build the query string that Find takes and count how often an id appears in a
 * result.
 */
using System;
using System.Collections;
using mivilio.CRM.Data;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Data.View;
using mivilio.CRM.UO;
using mivilio.CRM.Security;
using Xunit;

namespace mivilio.CRM.Tests
{
	/// <summary>
	/// The business objects of 006 and the page layouts of 014 against the SQL Server stand-in,
	/// behind the licence check, as the seeded administrator.
	/// </summary>
	[Collection("Licence")]
	public class BusinessObjectTests : IDisposable
	{
		/// <summary>
		/// The user passed to every call. xUnit builds a new instance for each test, so this is
		/// fetched again each time.
		/// </summary>
		ICRMUser _admin;

		public BusinessObjectTests()
		{
			// Marked before any save, so every test starts behind a passing licence check unless
			// it sets its own limits, as the lead limit test does.
			LicenceState.Passed();
			_admin = CRMUser.GetCRMUser("admin", "admin");
		}

		public void Dispose()
		{
			// Resets the licence state so the next test in the collection does not inherit the
			// limits one test set, such as those of the lead limit test.
			LicenceState.None();
		}

		#region Helpers

		/// <summary>The query a view page passes to BusinessObject.Find: the records whose column has the value.</summary>
		static string FindXml(string column, object value)
		{
			// Builds a query with a single equality filter. ToString gives the string form that
			// Find parses, so FindXml("description", "Task x") matches only records whose
			// description is exactly "Task x".
			Query query = new Query();
			query.Where.Add(new Filter(column, Operator.Equal, value));
			return query.ToString();
		}

		/// <summary>
		/// Counts the elements whose UniqueID equals id, giving 0 for an empty collection. Each
		/// element is cast to BusinessObject, so the collection must hold only business objects.
		/// Counting by id ignores records left by other tests or earlier runs.
		/// </summary>
		static int CountOf(ICollection collection, string id)
		{
			int n = 0;
			foreach (BusinessObject bo in collection)
				if (bo.UniqueID == id)
					n++;
			return n;
		}

		#endregion

		[Theory]
		[InlineData("Account"), InlineData("Contact"), InlineData("Lead"), InlineData("Opportunity"), InlineData("Case")]
		[InlineData("Task"), InlineData("Event"), InlineData("Note"), InlineData("Document"), InlineData("Campaign")]
		[InlineData("Product"), InlineData("PriceList"), InlineData("Order"), InlineData("Solution")]
		[InlineData("Survey"), InlineData("SurveyQuestion")]
		public void BusinessObjectRoundTrip(string typeName)
		{
			// Maps the type name given by InlineData to the business object type that all the
			// static calls below take.
			Type type = BusinessObject.GetBOType(typeName);
			// The "N" format gives 32 hex digits with no dashes, so both descriptions are unique
			// and the Find calls can hit only this record.
			string first = typeName + " " + Guid.NewGuid().ToString("N");
			string second = typeName + " " + Guid.NewGuid().ToString("N");

			// create as the add pages do
			BusinessObject bo = BusinessObject.CreateBusinessObject(_admin, type);
			// Sets Description through the same name-based setter the pages use, so each of the
			// listed types must expose a Description property.
			BusinessObject.SetProperty(bo, "Description", false, first);
			bo.Save();
			string id = bo.UniqueID;
			// Save assigns the UniqueID read just above and clears IsNew.
			Assert.False(bo.IsNew);

			// load by id, change and save
			BusinessObject loaded = BusinessObject.GetBusinessObject(_admin, type, id);
			Assert.Equal(first, BusinessObject.InvokeProperty(loaded, "Description", false));
			BusinessObject.SetProperty(loaded, "Description", false, second);
			loaded.Save();
			// Reads from a fresh load, not from the object just saved, so the assertion checks
			// what the store holds.
			Assert.Equal(second, BusinessObject.InvokeProperty(BusinessObject.GetBusinessObject(_admin, type, id), "Description", false));

			// find by the changed value, as the list pages do
			Assert.Equal(1, CountOf(BusinessObject.Find(_admin, type, FindXml("description", second)), id));
			// The old value must no longer match once the record has been saved with the new one.
			Assert.Equal(0, CountOf(BusinessObject.Find(_admin, type, FindXml("description", first)), id));

			// remove
			BusinessObject.Remove(_admin, type, id);
			// A removed record drops out of a plain Find.
			Assert.Equal(0, CountOf(BusinessObject.Find(_admin, type, FindXml("description", second)), id));
			// kept as deleted (all but price lists and surveys), it is found where the deleted ones are asked for
			bool kept = typeName != "PriceList" && !typeName.StartsWith("Survey");
			// The extra true argument makes Find include deleted records.
			Assert.Equal(kept ? 1 : 0, CountOf(BusinessObject.Find(_admin, type, FindXml("description", second), true), id));
		}

		[Fact]
		public void ReportsOfATypeAreTheViewsTheUserChoosesFrom()
		{
			Report report = new Report(_admin);
			report.Name = "Accounts " + Guid.NewGuid().ToString("N");
			// BOType holds the type's full name as a string. IsDataReport false is the kind that
			// Find with false returns below.
			report.BOType = typeof(Account).ToString();
			report.IsDataReport = false;
			report.Save();

			// as the views list of a list page reads them
			mivilio.CRM.Data.View.Collections.ReportsCollection reports = Report.Find(_admin, typeof(Account), false);
			// Linear search by index. If the loop ends with i equal to Count, the report was not
			// listed.
			int i = 0;
			while (i < reports.Count && reports.UniqueID(i) != report.UniqueID)
				i++;
			Assert.True(i < reports.Count);
			Assert.Equal(report.Name, reports.GetName(i));
			// The collection's indexer yields a Report, which is then changed and saved like any
			// other.
			Report loaded = reports[i];
			Assert.Equal(report.Name, loaded.Name);
			loaded.Description = "Renamed";
			loaded.Save();
			// A new Report built from the id loads from the store, confirming the saved
			// description.
			Assert.Equal("Renamed", new Report(_admin, report.UniqueID).Description);
			// A report of Account is not listed for Contact.
			Assert.Equal(0, CountOf(Report.Find(_admin, typeof(Contact), false), report.UniqueID));
			// With true, Find returns data reports only, so this one is absent.
			Assert.Equal(0, CountOf(Report.Find(_admin, typeof(Account), true), report.UniqueID));

			// After removal the report is gone from the list its type shows.
			Report.Remove(_admin, report.UniqueID);
			Assert.Equal(0, CountOf(Report.Find(_admin, typeof(Account), false), report.UniqueID));
		}

		[Fact]
		public void AccountListsItsContactsAndActivitiesAndContactItsCases()
		{
			Account account = new Account(_admin);
			account.Name = "Account " + Guid.NewGuid().ToString("N");
			account.Save();
			Contact contact = new Contact(_admin);
			contact.LastName = "Contact";
			contact.Account = account;
			contact.Save();
			Case first = new Case(_admin);
			first.Subject = "First case";
			first.Contact = contact;
			first.Save();
			Case other = new Case(_admin);
			other.Subject = "Other case";
			// A case with no contact, so contact.Cases must not pick it up.
			other.Save();
			Task task = new Task(_admin);
			task.Subject = "Call back";
			// Due today at 10:00, so Task.Find for today's date includes it and the account lists
			// it as open.
			task.DateDue = DateTime.Today.AddHours(10);
			task.RelatedTo.Add(account);
			task.Save();

			// Reloaded so that Contacts and OpenActivities come from the store rather than from
			// the objects built above.
			account = new Account(_admin, account.UniqueID);
			Assert.Equal(1, account.Contacts.Count);
			Assert.Equal("Contact", account.Contacts[0].LastName);
			Assert.Equal(1, account.OpenActivities.Count);
			Assert.Equal(task.UniqueID, account.OpenActivities[0].UniqueID);
			Assert.Equal(1, CountOf(Task.Find(_admin, DateTime.Today), task.UniqueID));
			contact = new Contact(_admin, contact.UniqueID);
			Assert.Equal(account.UniqueID, contact.Account.UniqueID);
			Assert.Equal(1, contact.Cases.Count);
			Assert.Equal("First case", contact.Cases[0].Subject);
		}

		[Fact]
		public void OpportunityOrderAndPriceListListTheirProducts()
		{
			Product product = new Product(_admin);
			product.Name = "Product " + Guid.NewGuid().ToString("N");
			product.Save();
			// its price in the default price list, which does not hold it yet
			Assert.Equal(-1, product.Price);
			product.Price = 9.5;
			product.Save();
			// Setting Price and saving puts the product into the default price list at that price.
			Assert.Equal(9.5, PriceList.GetDefaultPriceList(_admin).GetProductPrice(product.UniqueID));
			PriceList priceList = new PriceList(_admin);
			priceList.Name = "Price list";
			priceList.Products.Add(product);
			// Each list keeps its own price, so this list's 12.5 is separate from the default
			// list's 9.5.
			priceList.SetProductPrice(product.UniqueID, 12.5);
			priceList.Save();

			priceList = new PriceList(_admin, priceList.UniqueID);
			Assert.Equal(1, priceList.Products.Count);
			Assert.Equal(product.Name, priceList.Products[0].Name);
			Assert.Equal(12.5, priceList.GetProductPrice(product.UniqueID));

			Opportunity opportunity = new Opportunity(_admin);
			opportunity.Name = "Opportunity";
			opportunity.Products.Add(product);
			// Quantity, sales price and price list are kept per product id on the opportunity; the
			// sales price of 10 is independent of the list price of 12.5.
			opportunity.SetProductPriceList(product.UniqueID, priceList);
			opportunity.SetProductSalesQuantity(product.UniqueID, 3);
			opportunity.SetProductSalesPrice(product.UniqueID, 10);
			opportunity.Save();

			opportunity = new Opportunity(_admin, opportunity.UniqueID);
			Assert.Equal(1, opportunity.Products.Count);
			Assert.Equal(product.UniqueID, opportunity.Products[0].UniqueID);
			Assert.Equal(3, opportunity.GetProductSalesQuantity(product.UniqueID));
			Assert.Equal(10, opportunity.GetProductSalesPrice(product.UniqueID));
			Assert.Equal(priceList.UniqueID, opportunity.GetProductPriceList(product.UniqueID).UniqueID);

			Order order = new Order(_admin);
			order.Name = "Order";
			order.Products.Add(product);
			// The order keeps the same per-product values as the opportunity, checked below with 2
			// and 11.
			order.SetProductPriceList(product.UniqueID, priceList);
			order.SetProductSalesQuantity(product.UniqueID, 2);
			order.SetProductSalesPrice(product.UniqueID, 11);
			order.Save();

			order = new Order(_admin, order.UniqueID);
			Assert.Equal(1, order.Products.Count);
			Assert.Equal(product.UniqueID, order.Products[0].UniqueID);
			Assert.Equal(2, order.GetProductSalesQuantity(product.UniqueID));
			Assert.Equal(11, order.GetProductSalesPrice(product.UniqueID));
			priceList = new PriceList(_admin, priceList.UniqueID);
			// Saving the list after changing only its description must keep its product prices, so
			// 12.5 is read back.
			priceList.Description = "Changed";
			priceList.Save();
			Assert.Equal(12.5, new PriceList(_admin, priceList.UniqueID).GetProductPrice(product.UniqueID));
		}

		[Fact]
		public void SurveyListsItsQuestionsAndResponses()
		{
			Survey survey = new Survey(_admin);
			survey.Name = "Survey " + Guid.NewGuid().ToString("N");
			survey.Save();
			Survey other = new Survey(_admin);
			other.Name = "Other survey";
			other.Save();
			SurveyQuestion question = new SurveyQuestion(_admin);
			question.Subject = "How good?";
			question.Survey = survey;
			question.Save();
			SurveyResponse response = new SurveyResponse(_admin);
			// Saved first under the other survey so that moving it can be checked.
			response.Survey = other;
			response.Save();

			// the response round trip: load, move to the survey, find, remove
			response = new SurveyResponse(_admin, response.UniqueID);
			Assert.Equal(other.UniqueID, response.Survey.UniqueID);
			response.Survey = survey;
			response.Save();
			// SurveyResponse is not among the round-trip types above, so its Find by surveyID is
			// checked here.
			Assert.Equal(1, CountOf(BusinessObject.Find(_admin, typeof(SurveyResponse), FindXml("surveyID", survey.UniqueID)), response.UniqueID));

			survey = new Survey(_admin, survey.UniqueID);
			Assert.Equal(1, survey.Questions.Count);
			Assert.Equal("How good?", survey.Questions[0].Subject);
			Assert.Equal(1, survey.Responses.Count);
			Assert.Equal(response.UniqueID, survey.Responses[0].UniqueID);
			// After the move, the other survey no longer lists the response.
			Assert.Equal(0, new Survey(_admin, other.UniqueID).Responses.Count);

			// After removal, the survey's Responses no longer holds it.
			SurveyResponse.Remove(_admin, response.UniqueID);
			Assert.Equal(0, new Survey(_admin, survey.UniqueID).Responses.Count);
		}

		[Fact]
		public void LeadConvertsIntoContactAndAccount()
		{
			Lead lead = new Lead(_admin);
			lead.FirstName = "Lena";
			lead.LastName = "Lead";
			lead.CompanyName = "Lead company " + Guid.NewGuid().ToString("N");
			lead.Save();

			Contact contact = null;
			Account account = null;
			// Contact and account go in as null and come back filled through ref. The company name
			// is passed as the new account's name.
			lead.Convert(ref contact, lead.CompanyName, ref account);

			contact = new Contact(_admin, contact.UniqueID);
			Assert.Equal("Lena", contact.FirstName);
			Assert.Equal("Lead", contact.LastName);
			account = new Account(_admin, account.UniqueID);
			Assert.Equal(lead.CompanyName, account.Name);
			Assert.Equal(account.UniqueID, contact.Account.UniqueID);
		}

		[Fact]
		public void PageLayoutIsSavedAndLoadedForAUser()
		{
			// with no default layout the user gets another one; once there is a default, the default
			PageLayout other = new PageLayout(_admin, PageLayoutType.AddEdit, typeof(Solution), "Other");
			other.Save();
			// The non-default layout is returned while no default exists for the type.
			Assert.Equal(other.UniqueID, PageLayout.GetLayout(_admin, typeof(Solution), PageLayoutType.AddEdit).UniqueID);
			PageLayout layout = new PageLayout(_admin, PageLayoutType.AddEdit, typeof(Solution), "Solution edit " + Guid.NewGuid().ToString("N"));
			layout.IsDefault = true;
			LayoutGroup group = new LayoutGroup();
			group.Title = "General";
			LayoutColumn column = new LayoutColumn();
			LayoutProperty name = new LayoutProperty();
			name.Name = "Name";
			name.Title = "Account name";
			name.IsMandatory = true;
			column.ColumnItems.Add(name);
			// An empty cell keeps its place in the column, and it is read back below as
			// LayoutEmpty at index 1.
			column.ColumnItems.Add(new LayoutEmpty());
			group.Columns.Add(column);
			layout.Groups.Add(group);
			layout.Save();

			// as the add/edit page reads it
			PageLayout loaded = PageLayout.GetLayout(_admin, typeof(Solution), PageLayoutType.AddEdit);
			Assert.Equal(layout.UniqueID, loaded.UniqueID);
			Assert.Equal(PageLayoutType.AddEdit, loaded.LayoutType);
			Assert.Equal(typeof(Solution), loaded.BOType);
			Assert.Equal("General", loaded.Groups[0].Title);
			LayoutProperty property = (LayoutProperty)loaded.Groups[0].Columns[0].ColumnItems[0];
			Assert.Equal("Account name", property.Title);
			Assert.True(property.IsMandatory);
			Assert.True(loaded.Groups[0].Columns[0].ColumnItems[1] is LayoutEmpty);
			// IsPropertyUsed looks at the properties placed in the groups, so "Name" is found and
			// "Code", which was never placed, is not.
			Assert.True(loaded.IsPropertyUsed("Name"));
			Assert.False(loaded.IsPropertyUsed("Code"));
			// A type with no saved layout gives null.
			Assert.Null(PageLayout.GetLayout(_admin, typeof(Document), PageLayoutType.AddEdit));

			// a layout given to the user wins over the default one
			PageLayout mine = new PageLayout(_admin, PageLayoutType.AddEdit, typeof(Solution), "Mine");
			mine.Save();
			// The link between the layout and the user is written straight into
			// MSCRMPAGELAYOUTS2USERS through the DAO manager's database.
			NonQuery assign = new NonQuery();
			assign.Insert = "MSCRMPAGELAYOUTS2USERS";
			assign.Values.Add("layoutID", mine.UniqueID);
			assign.Values.Add("userID", _admin.UniqueID);
			DAOManager.GetInstance().Database.ExecuteNonQuery(assign);
			Assert.Equal(mine.UniqueID, PageLayout.GetLayout(_admin, typeof(Solution), PageLayoutType.AddEdit).UniqueID);
		}

		[Fact]
		public void LeadPastTheLicenceLimitIsRefused()
		{
			// The licence is marked passed again with other arguments, under which saving a new
			// lead throws. Dispose resets the state afterwards.
			LicenceState.Passed(-1, -1, 0, false);
			Lead lead = new Lead(_admin);
			lead.LastName = "Over the limit";
			Assert.Throws<BusinessObjectsLimitReachedException>(delegate { lead.Save(); });
		}
	}
}
